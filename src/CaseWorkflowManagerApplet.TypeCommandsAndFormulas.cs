/*
 * Handles grid and popup events of the case workflow manager for condition, inspection and review
 * types and for bill type, fee and formula choices. The condition type edit and insert handlers
 * read the changed rows of the gridConditionTypes grid state. Each row's cells are copied by
 * column binding into a new condition type component, its add-on process state is resolved within
 * the case type held by the collection in CompList, and the row is saved in its own transaction.
 * The inspection and review deletes remove the record under the first deleted key inside one named
 * transaction, drop the matching access group when no other type of the case type shares its code,
 * and then update the in-memory collection. The formula and fee openers store the calling
 * control's ID in the session under SessionPopupSource before starting a child applet, so each
 * opener must run before its close handler, and those close handlers write the picked values into
 * the grid's _EDITOR_RECORD_ row.
 */
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Billing;
using CDRCommonApplet;

namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
	{
	    #region ConditionTypeCollection - Custom methods 
		/// <summary>
		/// Saves every updated row of the condition type grid in grid order and returns the result
		/// of the last step run, or a Critical result 100 when the collection or the updated rows
		/// are missing. Once any row's load or save fails, the later rows are skipped, yet the
		/// collection is still reloaded and the grid refreshed.
		/// </summary>
		public Result OnEditConditionType()
		{
			Result lRes = Result.Success;
			try
			{
				// The collection registered under m_ConditionTypeCollCompId supplies the case type
				// key that every saved row is tied to.
				IConditionTypeCollection lConditionTypeCollection = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);
				if (lConditionTypeCollection == null)
				{
					return new Result(100, ResultSeverity.Critical, "Could not load Condition Type Collection from component list.");
				}
				else
				{
					int lCaseType = lConditionTypeCollection.CaseType;
						
					// This instance only serves the null check; the loop creates a new instance
					// for each row before using it.
					IConditionType lConditionType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionType", null, CurrentUser);
					if (lConditionType != null)
					{
						GridState lGridState = (GridState)GetControlValueContaining("gridConditionTypes");
						// With no updated rows nothing is saved and the critical result is
						// returned.
						if (lGridState == null || lGridState.UpdatedRows.Count == 0)
						{
							return new Result(100, ResultSeverity.Critical, "Could not find grid or updated rows in control list");
						}
						else
						{
							try
							{
								foreach (GridState.GridRow lUpdatedRow in lGridState.UpdatedRows)
								{
									bool hasEditRequirement=false;
									//no point continuing while the update doesn't work
									if (lRes.IsSuccess)
									{
										// Creating the component again per row means each row
										// starts from the component's initial values rather than
										// from the previous row's.
										lConditionType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionType", null, CurrentUser);
										if (lRes.IsSuccess)
										{
											// The gcKey and gcProcessStateKey cells are parsed
											// before the row is loaded; int.Parse throws on an
											// empty or non-numeric cell, and the catch below then
											// ends the loop and skips the collection reload.
											int vKey = int.Parse(lUpdatedRow.Cells["gcKey"].Value.ToString());
											lConditionType.Code = lUpdatedRow.Cells["gcType"].Value.ToString();
											lConditionType.AddOnProcessState.ProcessStateKey = int.Parse(lUpdatedRow.Cells["gcProcessStateKey"].Value.ToString());
											lConditionType.CaseType.CaseTypeKey = lCaseType;
											// The case type is loaded before LoadByID and the key
											// is set before LoadByKey; LoadByKey's result replaces
											// LoadByID's, so only the key lookup decides whether
											// the row is edited.
											lConditionType.CaseType.LoadByKey();
											lRes = lConditionType.LoadByID();
											lConditionType.CaseConditionTypeKey = vKey;
											lRes = lConditionType.LoadByKey();
											if (lRes.IsSuccess)
											{
												lConditionType.Description = lUpdatedRow.Cells["gcDescription"].Value.ToString();
												foreach (GridState.GridCell lUpdatedRowCell in lUpdatedRow.Cells)
												{
													// Column.Bind is the property path a cell maps to;
													// formula, add-on state code and state key columns
													// are routed specially, and every other path goes to
													// SetProperty.
													string vProperty = lUpdatedRowCell.Column.Bind;
													// A blank handler name flags the row so that the
													// add-on formula is cleared after the loop, even if
													// a HandlerKey column set a key.
													if (vProperty.EndsWith("HandlerDisplayName"))
													{
														if(lUpdatedRowCell.Value.ToString().Trim()!="")
														{
															lConditionType.AddOnConditionFormula.HandlerDisplayName = (string)lUpdatedRowCell.Value;
														}
														else
														{
															hasEditRequirement=true;
														}
													}
													else if (vProperty.EndsWith("HandlerKey"))
													{
														// An empty handler key cell leaves the formula key
														// as it was loaded.
														if(lUpdatedRowCell.Value.ToString().Length>0){
														    lConditionType.AddOnConditionFormula.HandlerKey = int.Parse(lUpdatedRowCell.Value.ToString());
														}
													}
													else if (vProperty == "AddOnProcessState.Code")
													{
														if (string.IsNullOrEmpty(lUpdatedRowCell.Value.ToString().Trim()))
														{
															// A blank process-state code marks the condition as
															// having no add-on state. The key-1 value also stops
															// the ProcessStateKey column below from overwriting
															// it, and the emptied code keeps the stored state from
															// being looked up again below.
															lConditionType.AddOnProcessState.ProcessStateKey = 1;
															lConditionType.AddOnProcessState.Code = "";
														}
														else
														{
															lConditionType.AddOnProcessState.Code = (string)lUpdatedRowCell.Value;
														}
													}
													else if (vProperty.EndsWith("AddOnProcessState.ProcessStateKey"))
													{
														// A key set here does not reach the save: a
														// non-empty code resets the key to 1 before the
														// state is loaded, and an empty code leads to
														// AddOnProcessState.Clear().
														if (lConditionType.AddOnProcessState.ProcessStateKey != 1 &&
															lUpdatedRowCell.Value.ToString().Length>0)
														{
															lConditionType.AddOnProcessState.ProcessStateKey = int.Parse(lUpdatedRowCell.Value.ToString());
														}
													}
													else
													{
														// The result of SetProperty is not kept, so a failed
														// SetProperty does not stop the row from being
														// saved.
														lConditionType.SetProperty(vProperty, lUpdatedRowCell.Value);
													}
												}
												// Example: a row whose HandlerDisplayName cell is a
												// single space sets hasEditRequirement, so the
												// formula loaded for the row is cleared before
												// Update.
												if(hasEditRequirement)
												{
													lConditionType.AddOnConditionFormula.Clear();
												}
												// With a code, the key is forced to 1 and the case
												// type is set before Load runs. Load's result is
												// then replaced by BeginTransaction's, so a failed
												// state load does not stop the save.
												if (lConditionType.AddOnProcessState.Code.Length > 0)
												{
													lConditionType.AddOnProcessState.ProcessStateKey = 1;
													lConditionType.AddOnProcessState.CaseType.CaseTypeKey = lCaseType;

													lConditionType.AddOnProcessState.CaseType.LoadByKey();
													lRes = lConditionType.AddOnProcessState.Load();
												}
												else
												{
													lConditionType.AddOnProcessState.Clear();
												}
												// Each row gets its own transaction.
												// BeginTransaction's result is replaced by Update's,
												// so only Update and CommitTransaction decide
												// success; after a rollback lRes stays failed and
												// the remaining rows are skipped.
												lRes = lConditionType.BeginTransaction();
												lRes = lConditionType.Update();
												if (lRes.IsSuccess)
												{
													// IsClean is set before the commit, so it stays true
													// even if CommitTransaction then fails.
													IsClean = true;
													lRes = lConditionType.CommitTransaction();
												}
												else
												{
													lConditionType.RollBackTransaction();
													OpenMessageBox(lRes.Description);
												}
											}
										}
									}
								}

								// The collection is reloaded once after all rows, not per row; an
								// exception thrown in the loop jumps past this reload and the
								// refresh.
								lRes = lConditionTypeCollection.Load();
								lGridState.Refresh(true);
							}
							catch (System.Exception ex)
							{
								// Exceptions are shown to the user rather than rethrown, and lRes
								// keeps whatever the last finished step returned.
								OpenErrorBox(ex);
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				OpenErrorBox(ex);
			}

			return lRes;
		}

		/// <summary>
		/// Inserts every added row of the condition type grid, each in its own transaction, and
		/// appends each committed type to the in-memory collection instead of reloading it. It
		/// returns the last step's result, or a Critical result 100 when the collection or added
		/// rows are missing; a failed add or commit skips the later rows.
		/// </summary>
		public Result OnCreateConditionType()
		{
			Result lRes=Result.Success;
			try
			{
				IConditionTypeCollection lConditionTypeCollection = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);
				if (lConditionTypeCollection == null)
				{
					return new Result(100, ResultSeverity.Critical, "Could not load Condition Type Collection from component list.");
				}
				else
				{
					int lCaseType = lConditionTypeCollection.CaseType;
					IConditionType lConditionType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionType", null, CurrentUser);
					if (lConditionType != null)
					{
						GridState lGridState = (GridState)GetControlValueContaining("gridConditionTypes");
						if (lGridState == null || lGridState.AddedRows.Count == 0)
						{
							return new Result(100, ResultSeverity.Critical, "Could not find grid or grids added rows in control list");
						}
						else
						{
							try
							{
								foreach (GridState.GridRow lInsertedRow in lGridState.AddedRows)
								{
									//no point continuing while the update doesn't work
									if (lRes.IsSuccess)
									{
										lConditionType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionType", null, CurrentUser);
										if (lRes.IsSuccess)
										{
											// Unlike the edit handler, a blank handler name or
											// state code is copied as it is. Other columns go
											// through SetProperty, and its result stays in lRes
											// only until LoadByID replaces it.
											foreach (GridState.GridCell lInsertedRowCell in lInsertedRow.Cells)
											{
												string vProperty = lInsertedRowCell.Column.Bind;
												if (vProperty.EndsWith("HandlerDisplayName"))
												{
													lConditionType.AddOnConditionFormula.HandlerDisplayName = (string)lInsertedRowCell.Value;
												}
												else if (vProperty.EndsWith("HandlerKey"))
												{
													if(lInsertedRowCell.Value.ToString().Length>0){
														lConditionType.AddOnConditionFormula.HandlerKey = int.Parse(lInsertedRowCell.Value.ToString());
													}
												}
												else if (vProperty == "AddOnProcessState.Code")
												{
													lConditionType.AddOnProcessState.Code = (string)lInsertedRowCell.Value;
												}
												else
												{
													lRes = lConditionType.SetProperty(vProperty, lInsertedRowCell.Value);
												}
											}
											// A collection-level AddOnProcessState above 1 becomes
											// the state key of every new row; a value of 1 or less
											// sets no key here.
											if (lConditionTypeCollection.AddOnProcessState > 1)
											{
												lConditionType.AddOnProcessState.ProcessStateKey = lConditionTypeCollection.AddOnProcessState;
											}
											// The case type key is set after the cell loop, so a
											// grid column bound to CaseType.CaseTypeKey is
											// overridden by the collection's case type.
											lConditionType.CaseType.CaseTypeKey = lCaseType;
											lConditionType.CaseType.LoadByKey();

											lRes = lConditionType.LoadByID();
											// A state code entered in the row is resolved inside
											// this case type. Otherwise, unless the collection's
											// milestone was set above, the add-on state is
											// cleared so no partial reference is stored.
											if (lConditionType.AddOnProcessState.Code.Length > 0)
											{
												lConditionType.AddOnProcessState.CaseType.CaseTypeKey = lCaseType;
												lConditionType.AddOnProcessState.CaseType.LoadByKey();
												lConditionType.AddOnProcessState.Load();
											}
											else if (lConditionTypeCollection.AddOnProcessState <= 1)
											{
												// Example: with the collection's AddOnProcessState
												// at 4 and an empty code, the key stays 4 and Clear
												// is skipped; with 1 and an empty code, the state is
												// cleared.
												lConditionType.AddOnProcessState.Clear();
											}

											// The collection gains only rows whose add and commit
											// both succeeded; unlike the edit handler, no message
											// is shown on failure.
											lRes = lConditionType.BeginTransaction();
											lRes = lConditionType.Add();
											if (lRes.IsSuccess)
											{
												lRes = lConditionType.CommitTransaction();
												if (lRes.IsSuccess)
												{
													IsClean = true;
													lConditionTypeCollection.Add(lConditionType);
												}
											}
											else
											{
												lConditionType.RollBackTransaction();
											}
										}
									}
								}
								// Only the grid is refreshed here, because the Add calls above
								// kept the collection current.
								lGridState.Refresh(true);
							}
							catch (System.Exception ex)
							{
								OpenErrorBox(ex);
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				OpenErrorBox(ex);
			}

			return lRes;
		} 
		#endregion

		#region Inspection Types, Grid Methods 
		/// <summary>
		/// Deletes one inspection type, the one under the first deleted key of gridInspectionTypes;
		/// further deleted keys in the same grid state are not handled by this call.
		/// </summary>
		public Result OnDeleteInspectionType()
		{
			Result lResult = Result.Success;
			try
			{
				GridState lGridState = (GridState)GetControlValueContaining("gridInspectionTypes");
				if (lGridState == null || lGridState.DeletedKeys.Count == 0)
				{
					return new Result(100, ResultSeverity.Critical, "Could not find grid or grids deleted keys in control list");
				}

				// The key is cast straight from the grid state, so it must already be a boxed int
				// or the cast throws into the outer catch.
				int lEditKey = (int) lGridState.DeletedKeys[0];

				IInspectionType lInspectionType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionType", null, CurrentUser);
				if (lInspectionType != null)
				{
					lInspectionType.CaseInspTypeKey = lEditKey;
					lResult = lInspectionType.LoadByKey();
					// NoDataFound is tested besides IsSuccess so that a lookup that found nothing
					// goes to the not-found message rather than to the delete.
					if (lResult.IsSuccess && lResult != Result.NoDataFound)
					{
						// A null, empty or single-space result means no dependents; any other text
						// is shown, the grid is refreshed and nothing is deleted.
						string lError = lInspectionType.CheckCollectionConstraints();

						//check if we found some dependents
						if ((lError != null) && (lError.Length > 0) && (lError != " "))
						{
							OpenMessageBox(lError);
							lGridState.Refresh(true);
						}
						else
						{
							lResult = lInspectionType.BeginTransaction("OnDeleteInspectionType");
							if (lResult.IsSuccess)
							{
								try
								{
									// Case type name and code are captured before Delete and used
									// afterwards to build the access group path.
									string caseType = lInspectionType.CaseType.CaseType;
									string code = lInspectionType.Code;

									//Delete the master
									lResult = lInspectionType.Delete();
									if (lResult.IsSuccess)
									{
										bool deleteAccessGroup = true;
										// The scan ignores the deleted key itself, and any other
										// inspection type of the case type with the same code
										// keeps the shared group.
										foreach (IInspectionType inspType in lInspectionType.CaseType.InspectionTypes)
										{
											if (inspType.Code.CompareTo(code) == 0 && 
												inspType.CaseInspTypeKey != lEditKey)
											{
												deleteAccessGroup = false;
											}
										}
										//Let us check if there is not some other Inspection type that 
										//uses the same access control group
										if (deleteAccessGroup)
										{
											//Delete access group							
											string accessGroupName = "CDR/Code Enforcement/Case Types/"
												+caseType+"/Inspection/"
												+code;

											//get the accesscontrol of the group first
											int accessGroupId = CurrentUser.GetGroupId(accessGroupName, ref lResult);
											// Example: case type A and code X give the group path
											// CDR/Code Enforcement/Case Types/A/Inspection/X.
											// GetGroupId reports through lResult by ref, and a
											// failure there skips DeleteAccessGrp and rolls the
											// whole delete back.
											if (lResult.IsSuccess)
											{
												IAccessGroup iaccessGroup = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
												lResult = iaccessGroup.DeleteAccessGrp(accessGroupId);
											}
										}

										if (lResult.IsSuccess)
										{
											// The commit result is replaced by RemoveByKey's when
											// the collection is found, and IsClean is set only in
											// that case.
											lResult = lInspectionType.CommitTransaction("OnDeleteInspectionType");

											IInspectionTypeCollection lInspectionTypeCollection = (IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);

											if (lInspectionTypeCollection != null)
											{
												IsClean = true;
												//Update the current collection
												lResult = lInspectionTypeCollection.RemoveByKey(lEditKey);
											}
										}
										else
										{
											lInspectionType.RollBackTransaction("OnDeleteInspectionType");
											OpenMessageBox("Failed to delete the selected Inspection type.");
										}
									}
									else
									{
										lInspectionType.RollBackTransaction("OnDeleteInspectionType");
										OpenMessageBox("Failed to delete the selected Inspection type.");
									}
								}
								catch (System.Exception exp)
								{
									// An exception after BeginTransaction rolls back here;
									// failures before the transaction began go to the outer catch.
									lInspectionType.RollBackTransaction("OnDeleteInspectionType");
									OpenErrorBox(exp);
								}
							}
						}
					}
					else
					{
						OpenMessageBox("Couldn't find the selected inspection type in the system.");
					}
				}
			}
			catch (System.Exception exp)
			{
				OpenErrorBox(exp);
			}

			return lResult;
		}


		/// <summary>
		/// Opens the bill type picker with a single true argument; the selection comes back through
		/// OnBillTypePopupClose.
		/// </summary>
		public Result OnBillTypePopup()
		{
			Result lRes = Result.Success;
			lRes = CallChildApplet("Welririx.CDR.BillTypePopupApplet", new EventDelegate(OnBillTypePopupClose),
				new object[] { true });
			return lRes;
		}

		/// <summary>
		/// Applies a bill type picked in the popup to the case type component. Keys of 1 or less
		/// are ignored, and with several selected rows the last valid key wins; the result is
		/// always Success.
		/// </summary>
		public Result OnBillTypePopupClose(params object[] val)
		{
			Result lRes = Result.Success;

            if (val != null && val.Length > 0 && val[0] is GridState)
			{
                GridState lGridState = val[0] as GridState;
				if (lGridState != null && lGridState.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow lRow in lGridState.SelectedRows)
					{
						foreach (GridState.GridCell lCell in lRow.Cells)
						{
							// Only a cell bound to BillType.BillTypeKey with a non-null column ID
							// is read, and its value must parse as an int or int.Parse throws.
							if (lCell.Column.ID != null && lCell.Column.Bind.CompareTo("BillType.BillTypeKey") == 0)
							{
								int vBillTypeKey = int.Parse(lCell.Value.ToString());

								if (vBillTypeKey > 1)
								{
									// The bill type component is loaded by the picked key only
									// when the case type component exists, and the case type's
									// BillTypeKey is set to the same key.
									ICaseType lCaseType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
                                    IBillType lBillType = (IBillType)CompList.GetByID(m_BillTypeCompId);
							
									if (lCaseType != null)
									{
										lBillType.BillTypeKey = vBillTypeKey;
										lBillType.LoadByKey();

										lCaseType.BillTypeKey = vBillTypeKey;
									}
								}
							}
						}
					}
				}
			}

			return lRes;
		}
		#endregion

		#region Condition, Inspections - Formula related
		//Called when a Formula value has been selected from the popup
		public Result InspectionConditionFormulaPopupClosed(params object[] val)
		{
			// HandlerKeyCall holds the ID of the control that opened the popup, stored in the
			// session by OnInspectionConditionRule. It is removed as it is read, so a later popup
			// cannot find this source.
			string HandlerKeyCall = "";

			IInspectionTypeCollection lInspectionTypeCollection =
				(IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);
			Result lResult = Result.Success;

			if (VContext.Session[SessionPopupSource] != null)
			{
				HandlerKeyCall = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}

			if (val != null && val.Length > 0 && val[0] is GridState)
			{

				GridState lGridState = val[0] as GridState;
				if (lGridState != null && lGridState.SelectedKey != null)
				{
					// SelectedKey is parsed as the formula handler key. Only keys above 1 are
					// applied, both to the source control as the first selected row's FormulaName
					// and to the grid's editor record as gcConditionKey.
					int HandlerKey = int.Parse(lGridState.SelectedKey.ToString());

					if (HandlerKeyCall != null && HandlerKey > 1)
					{
						SetControlValue(HandlerKeyCall, lGridState.SelectedRows[0].Cells.GetByInternalColumnID("FormulaName").Value);

						//also update Grid
						GridState resultGrid = FindGridState("gridInspectionTypes");

						if (resultGrid != null)
						{
							resultGrid.SetCellValue("_EDITOR_RECORD_", resultGrid.Columns["gcConditionKey"],HandlerKey);
						}
					}
				}
			}

			// Success is returned even when no key was selected or the key was 1 or less.
			return Result.Success;
		}


		/// <summary>
		/// Opens the fee picker for follow-up inspection fees, passing a fee type whose CaseTypeKey
		/// comes from the inspection collection. If the collection is missing, the fee type is
		/// passed without a case type key.
		/// </summary>
		public Result OnFollowUpInspectionFeePopup()
		{
			Result lRes = Result.Success;
			IFeeType lFeeType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.FeeType", null, CurrentUser);

			if (lFeeType != null)
			{
				IInspectionTypeCollection lInspectionTypeCollection =
					(IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);
				if (lInspectionTypeCollection != null)
				{
					lFeeType.CaseType.CaseTypeKey = lInspectionTypeCollection.CaseType;
				}

				VContext.Session[SessionPopupSource] = VContext.SourceID;
				lRes = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeDescPopupApplet", new EventDelegate(ReInspectionFeePopupClosed), new object[] { lFeeType });
			}
			return lRes;
		}

		//Called when a Fee has been selected from the popup
		public Result ReInspectionFeePopupClosed(params object[] val)
		{
			// With several selected rows the last row's values win; a fee key of 1 or less is not
			// written, while the description and code still are.
			Result lResult = Result.Success;

			GridState resultGrid = FindGridState("gridInspectionTypes");

			IInspectionTypeCollection lInspectionTypeCollection =
				(IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);

			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState lGridState = val[0] as GridState;
				if (lGridState != null && lGridState.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow lRow in lGridState.SelectedRows)
					{
						foreach (GridState.GridCell lCell in lRow.Cells)
						{
							// Cells with a null column ID are skipped even if their binding
							// matches.
							if (lCell.Column.ID != null)
							{
								if (lCell.Column.Bind.CompareTo("FeeType.FeeTypeKey") == 0)
								{
									int selValue = int.Parse(lCell.Value.ToString());

									if (selValue > 1 && resultGrid!=null)
									{
										//store the FeeKey
										resultGrid.SetCellValue("_EDITOR_RECORD_", resultGrid.Columns["gcFollowUpInspectionFeeKey"], selValue);
									}
								}
								else if (lCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeDescription") == 0)
								{
									string selValue = lCell.Value.ToString();

									if (selValue != null && resultGrid != null)
									{
										resultGrid.SetCellValue("_EDITOR_RECORD_", resultGrid.Columns["gcFollowUpInspectionFee"], selValue);
									}
								}
								else if (lCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeCode") == 0)
								{
									string selValue = lCell.Value.ToString();

									if (selValue != null && resultGrid != null)
									{
										resultGrid.SetCellValue("_EDITOR_RECORD_", resultGrid.Columns["gcFollowUpInspectionFeeCode"], selValue);
									}
								}
							}
						}
					}
				}
			}

			return Result.Success;
		}

		/// <summary>
		/// Opens the formula picker for an inspection add-on condition; the arguments name the case
		/// component and AddOnCondition with three message values, and the choice returns through
		/// InspectionConditionFormulaPopupClosed.
		/// </summary>
		public Result OnInspectionConditionRule()
		{
			Result lResult = Result.Success;


			// The calling control's ID is stored before the popup opens because the close handler
			// reads it and removes it.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			lResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet", new EventDelegate(InspectionConditionFormulaPopupClosed),
				new object[] { true,"Welririx.CDR.CodeEnforcement.Case"
				, "AddOnCondition"
				, -1
				, "Formula Popup"
				, (int)Welririx.Messages.CodeEnforcement.Pair1867
				, (int)Welririx.Messages.CodeEnforcement.Pair1868
				, (int)Welririx.Messages.CodeEnforcement.Pair1869
				});

			return lResult;
		}


		/// <summary>
		/// Uses the same picker and arguments as the inspection opener, except for the three
		/// message values, and routes the choice to ReviewConditionFormulaPopupClosed.
		/// </summary>
		public Result OnReviewConditionRule()
		{
			Result lResult = Result.Success;


			VContext.Session[SessionPopupSource] = VContext.SourceID;
			lResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet", new EventDelegate(ReviewConditionFormulaPopupClosed),
				new object[] { true,"Welririx.CDR.CodeEnforcement.Case"
				, "AddOnCondition"
				, -1
				, "Formula Popup"
				, (int)Welririx.Messages.CodeEnforcement.Pair29010
				, (int)Welririx.Messages.CodeEnforcement.Pair29011
				, (int)Welririx.Messages.CodeEnforcement.Pair29012				
				});

			return lResult;
		}

		//Called when a Formula value has been selected from the popup
		public Result ReviewConditionFormulaPopupClosed(params object[] val)
		{
			// Mirrors the inspection formula close handler, but it reads the display name from the
			// dispName cell and writes the key into gridReviewTypes.
			IReviewTypeCollection lReviewTypeCollection =
				(IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);
			Result lResult = Result.Success;

			string HandlerKeyCall ="";

			if (VContext.Session[SessionPopupSource] != null)
			{
				HandlerKeyCall = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}

			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState lGridState = val[0] as GridState;
				if (lGridState != null && lGridState.SelectedKey != null)
				{
					int HandlerKey = int.Parse(lGridState.SelectedKey.ToString());
					
					if (HandlerKeyCall != null && HandlerKey > 1)
					{
						SetControlValue(HandlerKeyCall, lGridState.SelectedRows[0].Cells[ "dispName"].Value);

						//also update Grid
						GridState resultGrid = FindGridState("gridReviewTypes");
						if (resultGrid != null)
						{
							resultGrid.SetCellValue("_EDITOR_RECORD_", resultGrid.Columns["gcConditionKey"],HandlerKey);
						}
					}
				}
			}

			return Result.Success;
		}
		#endregion

		#region Review Types, Grid Methods 
		/// <summary>
		/// Deletes the review type under the first deleted key of gridReviewTypes with the same
		/// steps as the inspection delete. These are the dependent check, a named transaction, the
		/// record delete, removal of the Review access group when no other review type shares the
		/// code, and then removal from the collection.
		/// </summary>
		public Result OnDeleteReviewType()
		{
			Result lResult = Result.Success;
			try
			{
				GridState lGridState = (GridState)GetControlValueContaining("gridReviewTypes");
				if (lGridState == null || lGridState.DeletedKeys.Count == 0)
				{
					return new Result(100, ResultSeverity.Critical, "Could not find grid or deleted keys in control list");
				}

				int lEditKey = (int) lGridState.DeletedKeys[0];

				IReviewType lReviewType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ReviewType", null, CurrentUser);
				if (lReviewType != null)
				{
					lReviewType.ReviewTypeKey = lEditKey;
					lResult = lReviewType.LoadByKey();
					if (lResult.IsSuccess && lResult != Result.NoDataFound)
					{
						string lError = lReviewType.CheckCollectionConstraints();

						//check if we found some dependents
						if ((lError != null) && (lError.Length > 0) && (lError != " "))
						{
							OpenMessageBox(lError);
							lGridState.Refresh(true);
						}
						else
						{
							lResult = lReviewType.BeginTransaction("OnDeleteReviewType");
							if (lResult.IsSuccess)
							{
								try
								{
									string caseType = lReviewType.CaseType.CaseType;
									string code = lReviewType.Code;

									//Delete the master
									lResult = lReviewType.Delete();
									if (lResult.IsSuccess)
									{
										bool deleteAccessGroup = true;
										// Example: with review types coded X under keys 5 and 8 on
										// case type A, deleting key 5 finds key 8 and keeps the
										// group CDR/Code Enforcement/Case Types/A/Review/X.
										foreach (IReviewType rewType in lReviewType.CaseType.ReviewTypes)
										{
											if (rewType.Code.CompareTo(code) == 0 && 
												rewType.ReviewTypeKey != lEditKey)
											{
												deleteAccessGroup = false;
											}
										}
										//Let us check if there is not some other review type that 
										//uses the same access control group
										if (deleteAccessGroup)
										{
											//Delete access group							
											string accessGroupName = "CDR/Code Enforcement/Case Types/"
												+caseType+"/Review/"
												+code;

											//get the accesscontrol of the group first
											int accessGroupId = CurrentUser.GetGroupId(accessGroupName, ref lResult);
											if (lResult.IsSuccess)
											{
												IAccessGroup iaccessGroup = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
												lResult = iaccessGroup.DeleteAccessGrp(accessGroupId);
											}
										}

										if (lResult.IsSuccess)
										{
											lResult = lReviewType.CommitTransaction("OnDeleteReviewType");

											IReviewTypeCollection lReviewTypeCollection = (IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);

											if (lReviewTypeCollection != null)
											{
												IsClean = true;
												//Update the current collection
												lResult = lReviewTypeCollection.RemoveByKey(lEditKey);
											}
										}	
										else
										{
											lReviewType.RollBackTransaction("OnDeleteReviewType");
											OpenMessageBox("Failed to delete the selected Review type.");
										}
									}
									else
									{
										lReviewType.RollBackTransaction("OnDeleteReviewType");
										OpenMessageBox("Failed to delete the selected Review type.");
									}
								}
								catch (System.Exception exp)
								{
									// An exception inside the transaction rolls it back, and
									// lResult keeps the last value set before the throw.
									lReviewType.RollBackTransaction("OnDeleteReviewType");
									OpenErrorBox(exp);
								}
							}
						}
					}
					else
					{
						OpenMessageBox("Couldn't find the selected review type in the system.");
					}
				}
			}
			catch (System.Exception exp)
			{
				// Errors before the transaction, such as a failed cast of the deleted key, are
				// shown to the user and lResult is returned as it stood.
				OpenErrorBox(exp);
			}

			return lResult;
			
			
		} 
		#endregion
	
	
	
	}
}
