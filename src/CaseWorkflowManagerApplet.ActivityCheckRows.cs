/*
 * Turns the added or updated rows of the inspection, review and hearing check grids into child
 * checks of the process state status check held in CompList, and validates condition and fee
 * checks. Each Add...CheckType method walks the grid's AddedRows or UpdatedRows, loads or finds
 * the existing child for an update, and copies every cell onto it by column binding. It then fills
 * or clears the type, validates, and stores the child. While the parent is not loaded, children
 * live only in its in-memory collections; once it is loaded, each row is written in its own
 * transaction.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using CDRCommonApplet;

namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
	{	
		#region Private Constants

		/// <summary>
		/// Error code for the fatal Result built when row processing throws, for example when
		/// int.Parse meets a gcKey cell that is not a number.
		/// </summary>
		private const long		m_ErrGenericRetrievingData			= 30138;
		/// <summary>
		/// Error code for the duplicate Condition Type results built in ValidateConditions.
		/// </summary>
		private const long		m_ErrGenericDuplicateCheck			= 21;
		/// <summary>
		/// Error code ValidateFeeType uses when the fee type key is 1 or less after loading, or
		/// when the fee status is None.
		/// </summary>
		private const long		m_ErrInvalidKey						= 3708004;

		#endregion

		/// <summary>
		/// bAdd true takes the inspection grid's AddedRows, false its UpdatedRows. Rows are handled
		/// in order until one leaves a failing result; a row that fails validation is skipped
		/// without changing result, so the next row still runs.
		/// </summary>
		private Result AddInspectionCheckType(bool bAdd)
		{
			Result result = Result.Success;
			Result valResult = Result.Success;

			// The parent comes from CompList under m_CaseProcessStateStatusCheck; if it or the
			// grid is missing, nothing is done and Success is returned.
			IProcessStateStatusCheck ProcessStateStatusCheck = (IProcessStateStatusCheck) CompList.GetByID(m_CaseProcessStateStatusCheck);
			GridState gridState = FindGridState("gCheckTypeInspection");
			if (ProcessStateStatusCheck != null && gridState != null && result.IsSuccess)
			{
				try
				{
					IEnumerator data;
					if (bAdd == true)
						data = gridState.AddedRows.GetEnumerator();
					else
						data = gridState.UpdatedRows.GetEnumerator();

					while (result.IsSuccess && data.MoveNext())
					{
						GridState.GridRow row = (GridState.GridRow)data.Current;

						// A fresh component per row; for updates it may be loaded or replaced
						// below, for adds it receives the row's values as a new check.
						IProcessStateInspectionStatusCheck processStateInspCheck = (IProcessStateInspectionStatusCheck)ServerApplication.NewComponent(@"Welririx.CDR.CodeEnforcement.ProcessStateInspectionStatusCheck", null, CurrentUser);

						if (result.IsSuccess && processStateInspCheck != null)
						{
							if( bAdd == false)
							{
								int Key = 0;
								GridState.GridCell cell = (GridState.GridCell) row.Cells["gcKey"];
								// The gcKey cell holds the child's key; a value that does not
								// parse throws, and the catch turns that into a fatal result for
								// the whole call.
								Key = int.Parse (cell.Value.ToString());

								// A key below 1 leaves the fresh component in place, so the row's
								// values go onto an empty check.
								if(Key >= 1)
								{
									// A loaded parent means the child is read by key from the
									// database; otherwise it is looked up by the same key in the
									// parent's in-memory collection.
									if(ProcessStateStatusCheck.IsLoaded  == true)
									{
										processStateInspCheck.ProcessStateInspectionStatusCheckKey = Key;
										result = processStateInspCheck.LoadByKey();
									}
									else
									{
										IComponent foundComp = null;
										result = gridState.FindSelectedComponent(Key, ProcessStateStatusCheck.ProcessStateInspStatusChecks, out foundComp);
										if (foundComp != null)
											processStateInspCheck = (IProcessStateInspectionStatusCheck)foundComp;
									}
								}
							}

							// Every cell is copied through its column's Bind name after any load,
							// so grid values overwrite stored ones; the first failing SetProperty
							// stops the copy.
							IEnumerator cells = row.Cells.GetEnumerator();
							while (result.IsSuccess && cells.MoveNext())
							{
								result = processStateInspCheck.SetProperty(((GridState.GridCell)cells.Current).Column.Bind, 
									((GridState.GridCell)cells.Current).Value);
							}

							if (result.IsSuccess)
							{
								//Only set the ProcessType if the InspectionTypeCode is not null!
								if (processStateInspCheck.InspectionType.Code.Length > 0 && processStateInspCheck.InspectionType.Code.CompareTo(" ") != 0)
								{
									processStateInspCheck.InspectionType.CaseType = ProcessStateStatusCheck.ProcessState.CaseType;
								}
								else
								{
									// A code that is empty or a single space counts as blank: the
									// type is cleared and its key set to 1.
									processStateInspCheck.InspectionType.Clear();
									processStateInspCheck.InspectionType.CaseInspTypeKey = 1;
								}

								// The validation result is kept apart from result; a failed or
								// no-data validation skips storing this row but leaves result as
								// it was.
								valResult = ValidateInspections (processStateInspCheck, ProcessStateStatusCheck, bAdd);
								if(result.IsSuccess && valResult.IsSuccess && !valResult.IsNoDataFound)
								{
									if (ProcessStateStatusCheck.IsLoaded == false)
									{
										if (bAdd == true)
										{
											// Unsaved parent: the new child takes a key from
											// NextProcessStateStatusCheckKey and is kept only in
											// the parent's collection; nothing is written to the
											// database here.
											processStateInspCheck.ProcessStateInspectionStatusCheckKey = NextProcessStateStatusCheckKey;
											result = ProcessStateStatusCheck.ProcessStateInspStatusChecks.Add(processStateInspCheck);
										}
										// Grid edits are accepted and the grid refreshed for both
										// adds and updates while the parent is unsaved; their
										// results are not checked.
										gridState.AcceptEdits();
										gridState.Refresh(true);
									}
									else
									{
										// Links the child to the saved parent's key before Add or
										// Update writes it.
										processStateInspCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = ProcessStateStatusCheck.ProcessStateStatusCheckKey;
										if (bAdd == true)
										{
											// Add runs in its own transaction; only after a
											// successful commit is the child appended to the
											// parent's collection and the grid accepted. A failed
											// Add is rolled back, and a failed commit leaves
											// collection and grid as they were.
											result = processStateInspCheck.BeginTransaction();
											if( result.IsSuccess)
											{
												result = processStateInspCheck.Add();
												if( result.IsSuccess)
												{
													result = processStateInspCheck.CommitTransaction();
													if( result.IsSuccess)
													{
														result = ProcessStateStatusCheck.ProcessStateInspStatusChecks.Add(processStateInspCheck);
														gridState.AcceptEdits();
														gridState.Refresh(true);
													}
												}
												else
												{
													processStateInspCheck.RollBackTransaction();
												}
											}
										}
										else
										{
											//Update it immediately since its already in the database for each grid update
											result = processStateInspCheck.BeginTransaction();
											if( result.IsSuccess)
											{
												result = processStateInspCheck.Update();
												if( result.IsSuccess)
												{
													result = processStateInspCheck.CommitTransaction();
													if( result.IsSuccess)
													{
														// After the update commits, the parent is reloaded
														// by its key before the grid edits are accepted.
														result = ProcessStateStatusCheck.LoadByKey();
														gridState.AcceptEdits();
														gridState.Refresh(true);
													}
												}
												else
												{
													processStateInspCheck.RollBackTransaction();
												}
											}
										}
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Any exception in the row loop, including a failed cast or parse, replaces
					// result with a fatal error; rows whose transactions already committed stay
					// saved.
					result = new Result (m_ErrGenericRetrievingData, ResultSeverity.Fatal,
						"Exception adding grid data", ex);
				}
			}

			return result;
		}

		/// <summary>
		/// Same flow as AddInspectionCheckType for the gCheckTypeReview grid, with ValidateReviews
		/// deciding whether each row is stored.
		/// </summary>
		private Result AddReviewCheckType(bool bAdd)
		{
			Result result = Result.Success;
			Result valResult = Result.Success;

			IProcessStateStatusCheck ProcessStateStatusCheck = (IProcessStateStatusCheck) CompList.GetByID(m_CaseProcessStateStatusCheck);
			GridState gridState = FindGridState ("gCheckTypeReview");
			if (ProcessStateStatusCheck != null && gridState != null && result.IsSuccess)
			{
				try
				{
					IEnumerator data;
					if (bAdd == true)
						data = gridState.AddedRows.GetEnumerator();
					else
						data = gridState.UpdatedRows.GetEnumerator();

					while (result.IsSuccess && data.MoveNext())
					{
						GridState.GridRow row = (GridState.GridRow)data.Current;

						IProcessStateReviewStatusCheck processStateReviewCheck = (IProcessStateReviewStatusCheck)ServerApplication.NewComponent(@"Welririx.CDR.CodeEnforcement.ProcessStateReviewStatusCheck", null, CurrentUser);

						if (result.IsSuccess && processStateReviewCheck != null)
						{
							if( bAdd == false)
							{
								int Key = 0;
								GridState.GridCell cell = (GridState.GridCell) row.Cells["gcKey"];
								Key = int.Parse (cell.Value.ToString());

								if(Key >= 1)
								{
									if(ProcessStateStatusCheck.IsLoaded  == true)
									{
										processStateReviewCheck.ProcessStateReviewStatusCheckKey = Key;
										result = processStateReviewCheck.LoadByKey();
									}
									else
									{
										IComponent foundComp = null;
										result = gridState.FindSelectedComponent(Key, ProcessStateStatusCheck.ProcessStateReviewStatusChecks, out foundComp);
										if (foundComp != null)
											processStateReviewCheck = (IProcessStateReviewStatusCheck)foundComp;
									}
								}
							}

							IEnumerator cells = row.Cells.GetEnumerator();
							while (result.IsSuccess && cells.MoveNext())
							{
								result = processStateReviewCheck.SetProperty(((GridState.GridCell)cells.Current).Column.Bind, 
									((GridState.GridCell)cells.Current).Value);
							}

							if (result.IsSuccess)
							{
								//Only set the ProcessType if the ReviewTypeCode is not null!
								if (processStateReviewCheck.ReviewType.Code.Length > 0 && processStateReviewCheck.ReviewType.Code.CompareTo(" ") != 0)
								{
									processStateReviewCheck.ReviewType.CaseType = ProcessStateStatusCheck.ProcessState.CaseType;
								}
								else
								{
									processStateReviewCheck.ReviewType.Clear();
									// A blank or single-space review type code clears the type and
									// sets its key to 1.
									processStateReviewCheck.ReviewType.ReviewTypeKey = 1;
								}

								valResult = ValidateReviews (processStateReviewCheck, ProcessStateStatusCheck, bAdd);
								if(result.IsSuccess && valResult.IsSuccess && !valResult.IsNoDataFound)
								{
									if (ProcessStateStatusCheck.IsLoaded == false)
									{
										if (bAdd == true)
										{
											processStateReviewCheck.ProcessStateReviewStatusCheckKey = NextProcessStateStatusCheckKey;
											result = ProcessStateStatusCheck.ProcessStateReviewStatusChecks.Add(processStateReviewCheck);
										}
										// Unlike the inspection and hearing methods, the
										// AcceptEdits and Refresh results are combined into result
										// with +=, so they take part in what the loop and caller
										// see.
										result += gridState.AcceptEdits();
										result += gridState.Refresh(true);
									}
									else
									{
										processStateReviewCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = ProcessStateStatusCheck.ProcessStateStatusCheckKey;
										if (bAdd == true)
										{
											result = processStateReviewCheck.BeginTransaction();
											if( result.IsSuccess)
											{
												result = processStateReviewCheck.Add();
												if( result.IsSuccess)
												{
													result = processStateReviewCheck.CommitTransaction();
													if( result.IsSuccess)
													{
														result = ProcessStateStatusCheck.ProcessStateReviewStatusChecks.Add(processStateReviewCheck);
														result += gridState.AcceptEdits();
														result += gridState.Refresh(true);
													}
												}
												else
												{
													processStateReviewCheck.RollBackTransaction();
												}
											}
										}
										else
										{
											//Update it immediately since its already in the database for each grid update
											result = processStateReviewCheck.BeginTransaction();
											if( result.IsSuccess)
											{
												result = processStateReviewCheck.Update();
												if( result.IsSuccess)
												{
													result = processStateReviewCheck.CommitTransaction();
													if( result.IsSuccess)
													{
														// Reloads the parent by its key after the committed
														// update; the grid results are added onto that
														// reload result.
														result = ProcessStateStatusCheck.LoadByKey();
														result += gridState.AcceptEdits();
														result += gridState.Refresh(true);
													}
												}
												else
												{
													processStateReviewCheck.RollBackTransaction();
												}
											}
										}
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					result = new Result (m_ErrGenericRetrievingData, ResultSeverity.Fatal,
						"Exception adding grid data", ex);
				}
			}

			return result;
		}

		/// <summary>
		/// Same flow as AddInspectionCheckType for the hearing grid; validation does not depend on
		/// bAdd.
		/// </summary>
		private Result AddHearingCheckType(bool bAdd)
		{
			Result result = Result.Success;
			Result valResult = Result.Success;

			IProcessStateStatusCheck ProcessStateStatusCheck = (IProcessStateStatusCheck) CompList.GetByID(m_CaseProcessStateStatusCheck);
			GridState gridState = FindGridState("gdCheckHearing");
			if (ProcessStateStatusCheck != null && gridState != null && result.IsSuccess)
			{
				try
				{
					IEnumerator data;
					if (bAdd == true)
						data = gridState.AddedRows.GetEnumerator();
					else
						data = gridState.UpdatedRows.GetEnumerator();

					while (result.IsSuccess && data.MoveNext())
					{
						GridState.GridRow row = (GridState.GridRow)data.Current;

						// Created through the applet's NewComponent rather than
						// ServerApplication.NewComponent as in the other two methods.
						IProcessStateHearingStatusCheck processStateHearingCheck = (IProcessStateHearingStatusCheck)NewComponent(@"Welririx.CDR.CodeEnforcement.ProcessStateHearingStatusCheck", CurrentUser);

						if (result.IsSuccess && processStateHearingCheck != null)
						{
							if (bAdd == false)
							{
								int Key = 0;
								GridState.GridCell cell = (GridState.GridCell) row.Cells["gcKey"];
								Key = int.Parse (cell.Value.ToString());

								if(Key >= 1)
								{
									if(ProcessStateStatusCheck.IsLoaded  == true)
									{
										processStateHearingCheck.ProcessStateHearingStatusCheckKey = Key;
										result = processStateHearingCheck.LoadByKey();
									}
									else
									{
										IComponent foundComp = null;
										result = gridState.FindSelectedComponent(Key, ProcessStateStatusCheck.ProcessStateHearingStatusChecks, out foundComp);
										if (foundComp != null)
											processStateHearingCheck = (IProcessStateHearingStatusCheck)foundComp;
									}
								}
							}

							IEnumerator cells = row.Cells.GetEnumerator();
							while (result.IsSuccess && cells.MoveNext())
							{
								result = processStateHearingCheck.SetProperty(((GridState.GridCell)cells.Current).Column.Bind, 
									((GridState.GridCell)cells.Current).Value);
							}

							if (result.IsSuccess)
							{
								//Only set the ProcessType if the HearingType is not null!
								if (processStateHearingCheck.HearingType.HearingType.Length > 0 && processStateHearingCheck.HearingType.HearingType.CompareTo(" ") != 0)
								{
									processStateHearingCheck.HearingType.CaseType = ProcessStateStatusCheck.ProcessState.CaseType;
								}
								else
								{
									processStateHearingCheck.HearingType.Clear();
									// A blank or single-space HearingType string clears the
									// hearing type and sets its key to 1.
									processStateHearingCheck.HearingType.HearingTypeKey = 1;
								}

								valResult = ValidateHearingStatusCheck (processStateHearingCheck, ProcessStateStatusCheck);
								if(result.IsSuccess && valResult.IsSuccess && !valResult.IsNoDataFound)
								{
									if (ProcessStateStatusCheck.IsLoaded == false)
									{
										if (bAdd == true)
										{
											// Unsaved parent: the hearing check is numbered from
											// NextProcessStateStatusCheckKey and only appended to
											// the in-memory collection.
											processStateHearingCheck.ProcessStateHearingStatusCheckKey = NextProcessStateStatusCheckKey;
											result = ProcessStateStatusCheck.ProcessStateHearingStatusChecks.Add(processStateHearingCheck);
										}
										gridState.AcceptEdits();
										gridState.Refresh(true);
									}
									else
									{
										processStateHearingCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = ProcessStateStatusCheck.ProcessStateStatusCheckKey;
										if (bAdd == true)
										{
											result = processStateHearingCheck.BeginTransaction();
											if( result.IsSuccess)
											{
												result = processStateHearingCheck.Add();
												if( result.IsSuccess)
												{
													result = processStateHearingCheck.CommitTransaction();
													if( result.IsSuccess)
													{
														result = ProcessStateStatusCheck.ProcessStateHearingStatusChecks.Add(processStateHearingCheck);
														gridState.AcceptEdits();
														gridState.Refresh(true);
													}
												}
												else
												{
													processStateHearingCheck.RollBackTransaction();
												}
											}
										}
										else
										{
											//Update it immediately since its already in the database for each grid update
											result = processStateHearingCheck.BeginTransaction();
											if( result.IsSuccess)
											{
												result = processStateHearingCheck.Update();
												if( result.IsSuccess)
												{
													result = processStateHearingCheck.CommitTransaction();
													if( result.IsSuccess)
													{
														result = ProcessStateStatusCheck.LoadByKey();
														gridState.AcceptEdits();
														gridState.Refresh(true);
													}
												}
												else
												{
													processStateHearingCheck.RollBackTransaction();
												}
											}
										}
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					result = new Result (m_ErrGenericRetrievingData, ResultSeverity.Fatal,
						"Exception adding grid data", ex);
				}
			}

			return result;
		}

		/// <summary>
		/// Checks a condition check against parent obj: the condition type must exist for its code
		/// and case type, a non-empty approval code must exist in the database, and the type must
		/// not duplicate one already in obj. Each failure puts a message on the gCheckTypeCond
		/// column involved, and a failed or no-data step skips the later steps.
		/// </summary>
		private Result ValidateConditions (IProcessStateConditionStatusCheck oCond,IProcessStateStatusCheck obj, bool bAdd)
		{
			Result result = Result.Success;	

			// A null condition type or an empty code skips type validation entirely.
			if (oCond.ConditionType != null && oCond.ConditionType.Code.Length > 0)
			{
				IConditionType conditionType = (IConditionType) ServerApplication.NewComponent(@"Welririx.CDR.CodeEnforcement.ConditionType", null, CurrentUser);
				if (conditionType != null)
				{
					conditionType.Code = oCond.ConditionType.Code;
					conditionType.CaseType = oCond.ConditionType.CaseType;
					result = conditionType.ValidateConditionType();
					if (result.HasFailed || result.IsNoDataFound)
					{
						string gridName = GetGridName("gCheckTypeCond");
						string gridRef = gridName + "!" + "gcConditionType";
						SetValidationMessage(gridRef, "Invalid value for Condition Type");
					}
					else if (oCond.ConditionType.CaseConditionTypeKey > 1)
					{
						// When the row already carries a key above 1, the type stored under that
						// key is kept only if its code and description match the grid's, ignoring
						// case; otherwise the type validated by code is loaded and used instead.
						IConditionType conditionTypeLoad = (IConditionType) ServerApplication.NewComponent(@"Welririx.CDR.CodeEnforcement.ConditionType",null, CurrentUser);
						if (conditionTypeLoad != null)
						{
							conditionTypeLoad.CaseConditionTypeKey = oCond.ConditionType.CaseConditionTypeKey;
							conditionTypeLoad.LoadByKey();
							if (oCond.ConditionType.Code.ToUpper().Equals(conditionTypeLoad.Code.ToUpper()) && oCond.ConditionType.Description.ToUpper().Equals(conditionTypeLoad.Description.ToUpper()))
								oCond.ConditionType = conditionTypeLoad;
							else
							{
								conditionType.LoadByKey();
								oCond.ConditionType = conditionType;
							}
						}
					}
					else
					{
						// A key of 1 or less: the type validated by code is loaded and replaces
						// the row's type.
						conditionType.LoadByKey();
						oCond.ConditionType = conditionType;
					}
				}
			}

			if (result.IsSuccess && result.IsNoDataFound == false && oCond.ApprovalCode.Code != null && oCond.ApprovalCode.Code.Length > 0)
			{
				// Only a non-empty approval code is checked, and only if the condition type step
				// succeeded with data.
				result = oCond.ApprovalCode.CheckInDatabase();
				if (result.HasFailed || result.IsNoDataFound)
				{
					string gridName = GetGridName("gCheckTypeCond");
					string gridRef = gridName + "!" + "gcApproval";
					SetValidationMessage(gridRef, "Invalid value for Approval Code");
				}
			}

			if (result.IsSuccess && result.IsNoDataFound == false)
			{
				// For an update the row's own entry, matched by
				// ProcessStateConditionStatusCheckKey, is skipped; for an add every entry is
				// compared. Under AllConditions, an entry with the same type and code abc blocks a
				// new row with ABC, and an entry with a single-space code blocks an empty one,
				// while code X passes. Other check types raise no duplicate here.
				foreach (IProcessStateConditionStatusCheck item in obj.ProcessStateConditionStatusChecks)
				{
					if ((bAdd == false && item.ProcessStateConditionStatusCheckKey != oCond.ProcessStateConditionStatusCheckKey) || bAdd == true)
					{
						if (item.ConditionType.CaseConditionTypeKey == oCond.ConditionType.CaseConditionTypeKey)
						{
							// For required approved conditions one check per condition type is
							// allowed. For all conditions the same type may repeat only with a
							// different approval code; blank matches blank or a single space, and
							// codes are compared case-insensitively.
							if (obj.CheckType == CodeEnforcementProcessStateCheckType.RequiredApprovedConditions)
							{
								// The duplicate comes back as an error result, so the row is not
								// saved, and the first one found ends the loop.
								result = new Result (m_ErrGenericDuplicateCheck, ResultSeverity.Error, "Found existing Condition Type check");
								string gridName = GetGridName("gCheckTypeCond");
								string gridRef = gridName + "!" + "gcConditionType";
								SetValidationMessage(gridRef, "Found existing Condition Type check");
								break;
							}
							else if (obj.CheckType == CodeEnforcementProcessStateCheckType.AllConditions)
							{
								if ((oCond.ApprovalCode.Code.Length == 0 && (item.ApprovalCode.Code.Length == 0 || item.ApprovalCode.Code.CompareTo(" ") == 0)) 
									||  (oCond.ApprovalCode.Code.Length > 0 && item.ApprovalCode.Code.ToUpper() == oCond.ApprovalCode.Code.ToUpper()))
								{
									result = new Result (m_ErrGenericDuplicateCheck, ResultSeverity.Error, "Found existing Condition Type and Approval Code check");
									string gridName = GetGridName("gCheckTypeCond");
									string gridRef = gridName + "!" + "gcConditionType";
									SetValidationMessage(gridRef, "Found existing Condition Type and Approval Code check");
									break;
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Trims the fee code and description in place and validates the fee type and status. Only
		/// both filled leads to a database lookup; one without the other adds NoDataFound with a
		/// message on the empty column, and both empty set FeeTypeKey to 1.
		/// </summary>
		private Result ValidateFeeType (IProcessStateFeeStatusCheck oFeeCheck)
		{
			Result result = Result.Success;
			
			// Skipped when either fee field is null, leaving the fee type untouched. Example: code
			// " 12 " and description "Permit " become "12" and "Permit" before the length tests.
			if (result.IsSuccess && result.IsNoDataFound == false && oFeeCheck.FeeType.FeeCode != null && oFeeCheck.FeeType.FeeDescription != null)
			{
				oFeeCheck.FeeType.FeeCode = oFeeCheck.FeeType.FeeCode.Trim();
				oFeeCheck.FeeType.FeeDescription = oFeeCheck.FeeType.FeeDescription.Trim();

				if (oFeeCheck.FeeType.FeeCode.Length > 0 && oFeeCheck.FeeType.FeeDescription.Length > 0)
				{
					// The fee library type must load first; the fee type itself is loaded only
					// when that succeeded with data.
					result += oFeeCheck.FeeType.FeeLibraryType.LoadByID();
					if(result.IsSuccess && !result.IsNoDataFound)
					{
						result += oFeeCheck.FeeType.LoadByID();
					}
					if (result.HasFailed || result.IsNoDataFound)
					{
						string gridName = GetGridName("gCheckTypeFee");				
						string gridRef = gridName + "!" + "gcFeeCode";
						SetValidationMessage(gridRef, "Invalid value for Fee Type");
						gridRef = gridName + "!" + "gcFeeType";
						SetValidationMessage(gridRef, "Invalid value for Fee Type");
					}
					else if (oFeeCheck.FeeType.FeeTypeKey <= 1)
					{
						// A load that succeeded but left FeeTypeKey at 1 or less is still
						// rejected, flagging both fee columns and returning an error with
						// m_ErrInvalidKey.
						string gridName = GetGridName("gCheckTypeFee");				
						string gridRef = gridName + "!" + "gcFeeCode";
						SetValidationMessage(gridRef, "Invalid value for Fee Type");
						gridRef = gridName + "!" + "gcFeeType";
						SetValidationMessage(gridRef, "Invalid value for Fee Type");

						result = new Result (m_ErrInvalidKey,
											ResultSeverity.Error, "Invalid value for Fee Type");
					}
				}
				else if (oFeeCheck.FeeType.FeeCode.Length == 0 && oFeeCheck.FeeType.FeeDescription.Length > 0)
				{
					string gridName = GetGridName("gCheckTypeFee");				
					string gridRef = gridName + "!" + "gcFeeCode";
					SetValidationMessage(gridRef, "Invalid value for Fee Type");
					// Only the description is filled: the code column is flagged and NoDataFound
					// is combined into result.
					result += Result.NoDataFound;
				}
				else if (oFeeCheck.FeeType.FeeCode.Length > 0 && oFeeCheck.FeeType.FeeDescription.Length == 0)
				{
					string gridName = GetGridName("gCheckTypeFee");				
					string gridRef = gridName + "!" + "gcFeeType";
					SetValidationMessage(gridRef, "Invalid value for Fee Type");
					result += Result.NoDataFound;
				}
				else
				{						  
					// Both fields blank means no fee type, recorded as key 1.
					oFeeCheck.FeeType.FeeTypeKey = 1;
				}
			}

			// FeeStatus.None is rejected whenever result.IsSuccess still holds after the fee type
			// step, including when either fee field was null.
			if (result.IsSuccess && oFeeCheck.FeeStatus == FeeStatus.None)
			{
				string gridName = GetGridName("gCheckTypeFee");				
				string gridRef = gridName + "!" + "gcFeeStatus";
				SetValidationMessage(gridRef, "Fee Status cannot be None");

				result = new Result (m_ErrInvalidKey, ResultSeverity.Error, "Fee Status cannnot be None");
			}

			return result;
		}
	}
}
