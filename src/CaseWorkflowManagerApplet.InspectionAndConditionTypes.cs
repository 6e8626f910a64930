using System;
using System.Web;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;
using Welririx.CDR.CodeEnforcement;
using CDRCommonApplet;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// This is the Process Manager Applet for the Case Workflow product.
	/// </summary>
	public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
	{
		/// <summary>
		/// Add a new Inspection Type
		/// </summary>
		/// <returns></returns>
		public Result OnCreateInspectionType() 
		{
			Result result = Result.Success;
			string defaultFeeCode = "";
			string defaultFeeDesc = "";
			string followUpFeeCode = "";
			string followUpFeeDesc = "";

			try 
			{
				IInspectionTypeCollection inspectionTypes = (IInspectionTypeCollection)this.CompList.GetByID(m_InspTypeCollCompId);
				if( inspectionTypes == null )
				{
					// Could not get the collection.
					return new Result(100, ResultSeverity.Error, "Could not load Inspection Type Collection from component list.");
				}

				int caseType = inspectionTypes.CaseType;
				IInspectionType inspectionType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionType", null, CurrentUser);
				if (inspectionType != null )
				{
					GridState gs = (GridState)this.GetControlValueContaining("gridInspectionTypes");
					if( gs == null || gs.AddedRows.Count == 0)
					{
						return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
					}

					try
					{
						foreach (GridState.GridRow row in gs.AddedRows)
						{
							// Once a row fails (for example SetProperty rejects a value), every
							// later row is skipped. The grid is still refreshed afterwards.
							if( result.IsSuccess )
							{
								inspectionType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionType", null, CurrentUser);
								if( result.IsSuccess )
								{
									foreach (GridState.GridCell cell in row.Cells)
									{
										// Formula and fee binds are matched by suffix because they
										// address properties of subcomponents. Any bind that no
										// branch matches is passed to SetProperty as it stands.
										string bind = cell.Column.Bind;

										// The bind may be to a subcomponent column. 
										// The bind is of the form 'subcomponent.column'.
										if(bind.EndsWith("AddOnConditionFormula.HandlerDisplayName"))
										{
											inspectionType.AddOnConditionFormula.HandlerDisplayName = (string)cell.Value;
										}
										else if(bind.EndsWith("AddOnConditionFormula.HandlerKey"))
										{
											// An empty key cell leaves the default key alone.
											// Non-numeric text makes int.Parse throw, and the
											// outer catch shows that as an error box.
											if(cell.Value.ToString().Length>0)
											{
												inspectionType.AddOnConditionFormula.HandlerKey = int.Parse(cell.Value.ToString()) ;
											}
										
										}
											      
										else if(bind.EndsWith("FollowUpInspectionFeeFormula.HandlerDisplayName"))
										{
											inspectionType.FollowUpInspectionFeeFormula.HandlerDisplayName = (string)cell.Value;
										}
										else if(bind.EndsWith("FollowUpInspectionFeeFormula.HandlerKey"))
										{
											if(cell.Value.ToString().Length>0)
											{
												inspectionType.FollowUpInspectionFeeFormula.HandlerKey = int.Parse(cell.Value.ToString());
											}
										
										}
											   
										else if(bind == "AddOnProcessState.Code")
										{
											inspectionType.AddOnProcessState.Code = (string)cell.Value;
										}
				
										else if(bind.EndsWith("MaximumInspectionFormula.HandlerKey"))
										{
											if(cell.Value.ToString().Length>0)
											{
												inspectionType.MaximumInspectionFormula.HandlerKey = int.Parse(cell.Value.ToString());
											}
										}
										else if(bind.EndsWith("MaximumInspectionFormula.HandlerDisplayName"))
										{
											inspectionType.MaximumInspectionFormula.HandlerDisplayName = (string)cell.Value;
										}
										else if(bind.EndsWith("MaximumInspectionFee.FeeTypeKey"))
										{
											if(cell.Value.ToString().Length>0)
											{
												inspectionType.MaximumInspectionFee.FeeTypeKey = int.Parse(cell.Value.ToString()) ;
											}			
										}
										else if(bind.EndsWith("MaximumInspectionFee.FeeDescription"))
										{
											inspectionType.MaximumInspectionFee.FeeLibraryType.FeeDescription = (string)cell.Value;
											// The fee code and description are also kept in
											// locals, because the fee is looked up again from
											// these values after the duplicate check.
											defaultFeeDesc = (string)cell.Value;
										}
										else if(bind.EndsWith("MaximumInspectionFee.FeeCode"))
										{
											inspectionType.MaximumInspectionFee.FeeLibraryType.FeeCode = (string)cell.Value;
											defaultFeeCode = (string)cell.Value;
										}
										
										else if(bind.EndsWith("ScheduleConditionFormula.HandlerDisplayName"))
										{
											inspectionType.ScheduleConditionFormula.HandlerDisplayName = (string )cell.Value;
										}
										else if(bind.EndsWith("ScheduleConditionFormula.HandlerKey"))
										{
											if(cell.Value.ToString().Length>0)
											{
												inspectionType.ScheduleConditionFormula.HandlerKey = int.Parse(cell.Value.ToString()) ;
											}
										}
										else if(bind.EndsWith("FollowUpInspectionFee.FeeDescription"))
										{
											inspectionType.FollowUpInspectionFee.FeeLibraryType.FeeDescription = (string)cell.Value;
											followUpFeeDesc = (string)cell.Value;
										}
										else if(bind.EndsWith("FollowUpInspectionFee.FeeCode"))
										{
											inspectionType.FollowUpInspectionFee.FeeLibraryType.FeeCode = (string)cell.Value;
											followUpFeeCode= (string)cell.Value;
										}
										else if(bind.EndsWith("FollowUpInspectionFee.FeeTypeKey"))
										{
											if(cell.Value.ToString().Length > 0)
											{
												inspectionType.FollowUpInspectionFee.FeeTypeKey = int.Parse(cell.Value.ToString());
											}
										}
										else
										{
											result = inspectionType.SetProperty(bind, cell.Value);
										}
									}

									// A formula with a blank display name falls back to handler
									// key 1.
									if(inspectionType.AssignmentGroupFormula.HandlerDisplayName.Trim()=="")
										inspectionType.AssignmentGroupFormula.HandlerKey =1;
									if(inspectionType.ScheduleConditionFormula.HandlerDisplayName.Trim()=="")
										inspectionType.ScheduleConditionFormula.HandlerKey =1;
									// A collection-level process state above 1 overrides
									// whatever the grid row supplied.
									if(inspectionTypes.AddOnProcessState >1)
										inspectionType.AddOnProcessState.ProcessStateKey = inspectionTypes.AddOnProcessState;
										
									if(inspectionType.AddOnProcessState.Code.Length >0 && (caseType>0))
										inspectionType.CaseType.CaseTypeKey = caseType;

									inspectionType.AddOnProcessState.CaseType.CaseTypeKey = caseType;
									// The case type is read again from the collection, so every
									// row uses the collection's case type whatever earlier steps
									// set.
									caseType = inspectionTypes.CaseType;
									inspectionType.CaseType.CaseTypeKey = caseType;
									inspectionType.CaseType.LoadByKey();

									// Any row found by ID means this code already exists for the
									// case type. The user is told, and this row is not added.
									result = inspectionType.LoadByID();

									if (result.IsNoDataFound == false )
									{
										OpenMessageBox("Inspection type " + inspectionType.Code + " with Case type " + inspectionType.CaseType.CaseType + " already exists.");
									}
									else
									{
										// If the inspectionType add on process state contains a value set the case type on it prior to loading it.
										if(inspectionType.AddOnProcessState.Code.Length > 0 )
										{
											inspectionType.AddOnProcessState.CaseType.CaseTypeKey = caseType;
											inspectionType.AddOnProcessState.CaseType.LoadByKey();
											inspectionType.AddOnProcessState.Load();
										}
										else if(inspectionTypes.AddOnProcessState <= 1)
										{
											inspectionType.AddOnProcessState.Clear();
										}
										// A maximum fee is looked up only when both its code and
										// its description were entered. Otherwise it is cleared
										// further down.
										if(defaultFeeCode.Length>0 && defaultFeeDesc.Length > 0)
										{
											inspectionType.MaximumInspectionFee.CaseType.CaseTypeKey = caseType;
											inspectionType.MaximumInspectionFee.CaseType.LoadByKey();
											inspectionType.MaximumInspectionFee.FeeLibraryType.CDRProductFamily = CDRProductFamily.CodeEnforcement;
											inspectionType.MaximumInspectionFee.FeeLibraryType.FeeCode = defaultFeeCode;
											inspectionType.MaximumInspectionFee.FeeLibraryType.FeeDescription = defaultFeeDesc;
											// The fee type key is reset to 0 so that LoadByID
											// finds the library fee by product family, code and
											// description.
											inspectionType.MaximumInspectionFee.FeeLibraryType.FeeTypeKey = 0;		
											inspectionType.MaximumInspectionFee.FeeLibraryType.LoadByID();
											inspectionType.MaximumInspectionFee.LoadByID();
										}
										
										// This check reads the fee's own properties, while the
										// matching clear further down checks the local copies.
										if(inspectionType.FollowUpInspectionFee.FeeCode.Length>0 && inspectionType.FollowUpInspectionFee.FeeDescription.Length>0)
										{
											inspectionType.FollowUpInspectionFee.CaseType.CaseTypeKey = caseType;		 
											inspectionType.FollowUpInspectionFee.CaseType.LoadByKey();
											inspectionType.FollowUpInspectionFee.FeeLibraryType.CDRProductFamily = CDRProductFamily.CodeEnforcement;
											inspectionType.FollowUpInspectionFee.FeeLibraryType.FeeCode = followUpFeeCode;
											inspectionType.FollowUpInspectionFee.FeeLibraryType.FeeDescription = followUpFeeDesc;
											inspectionType.FollowUpInspectionFee.FeeLibraryType.FeeTypeKey = 0;		
											inspectionType.FollowUpInspectionFee.FeeLibraryType.LoadByID();
											inspectionType.FollowUpInspectionFee.LoadByID();
										}
										// Formulas with no display name are cleared before the
										// add, so empty formula records are not stored.
										if(inspectionType.AddOnConditionFormula.HandlerDisplayName.Length == 0)
										{
											inspectionType.AddOnConditionFormula.Clear();
										}
										if(inspectionType.MaximumInspectionFormula.HandlerDisplayName.Length == 0)
										{
											inspectionType.MaximumInspectionFormula.Clear();
										}
										if(defaultFeeCode.Length == 0 ||
											defaultFeeDesc.Length == 0)
										{
											inspectionType.MaximumInspectionFee.Clear();
										}
										if(followUpFeeCode.Length == 0 ||
											followUpFeeDesc.Length == 0)
										{
											inspectionType.FollowUpInspectionFee.Clear();
										}

										// The add and the access group creation share one
										// transaction. If either fails, both are rolled back.
										result = inspectionType.BeginTransaction("OnCreateInspectionType");
										result = inspectionType.Add( );

										if (result.IsSuccess)
										{
											// The access group result is combined with the add
											// result, so a failure there stops the commit.
											result += CreateInspectionTypeAccessGroup(ref inspectionType);
											if (result.IsSuccess)
											{
												result = inspectionType.CommitTransaction("OnCreateInspectionType");
												if( result.IsSuccess )
												{
													// The in-memory collection is updated only after a
													// successful commit, so it never holds an inspection
													// type that was rolled back.
													this.IsClean = true;
													inspectionTypes.Add( inspectionType );
												}
											}
											else
											{
												inspectionType.RollBackTransaction("OnCreateInspectionType");
											}
										}
										else
										{
											inspectionType.RollBackTransaction("OnCreateInspectionType");
										}
									}
								}

							}
						}
						// The grid is refreshed once, after all added rows have been processed.
						gs.Refresh(true);  

					}
					catch(Exception e)
					{
						OpenErrorBox(e);
					}

			
				}
			}
			catch( Exception e )
			{
				OpenErrorBox(e);
			}

			return result;
		}

		/// <summary>
		/// Creates an Access Group for the inspection type.
		/// </summary>
		/// <param name="InspectionType"></param>
		/// <returns></returns>
		private Result CreateInspectionTypeAccessGroup( ref IInspectionType InspectionType )
		{
			Result result = Result.Success;

			try
			{
				if( InspectionType != null )
				{
					Result rst = Result.Success;
					int accessId = 0;

					// The case type name is part of the access path, so it must be loaded before
					// the path is built.
					InspectionType.CaseType.LoadByKey();

					//Is there an existing access group for this inspection type
					accessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" +
						InspectionType.CaseType.CaseType + "/Inspection/" + InspectionType.Code +
						"/" + InspectionType.Code, ref rst );
					
					// A new group is created only when none exists for this code, so codes shared
					// by several inspection types share one group.
					if( accessId == 0 )
					{
						//Get the "Inspection" inspection type's access group		
						int inspAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + InspectionType.CaseType.CaseType + 
							"/Inspection/Inspection", ref rst );

						//We have an access group for the inspection parent inspection
						//so we can copy it to this new folder
						if( rst.IsSuccess && inspAccessId > 0 )
						{
							IAccessItem ai = (IAccessItem)NewComponent( "Welririx.Core.AccessControl.AccessItem" );
							if( ai != null )
							{		
								ai.AccessId = inspAccessId;
								ai.LoadByKey();
								ai.AccessGroup.LoadByKey();

								// Add this access group to this inspection type
								// (Add all copies the records from another group to this group.)
								result = AddTypeAccessGroup( ai.AccessGroup.AccessGroupKey, (int)m_InspTypeSourceAccessGroupKey, InspectionType.Code );
							}
						}
						
					}
			
				}
			}
			catch( Exception e )
			{
				OpenErrorBox(e); 
			}
			return result;
		}

		/// <summary>
		/// Updates an Access Group for an inspection type
		/// if the code is changed
		/// </summary>
		/// <param name="InspectionType"></param>
		/// <returns></returns>
		private Result UpdateInspectionTypeAccessGroup( ref IInspectionType InspectionType )
		{
			Result result = Result.Success;
			
			Result rst = Result.Success ;

			try
			{
				if( InspectionType != null )
				{
					// Both the stored and the edited inspection type are needed: the old code
					// finds the current group, and the new code finds any existing target group.
					int currentAccessId = 0, newAccessId = 0, count = 0;
					

					//Get the InspectionType that's in the database
					IInspectionType inspTypeOrig = (IInspectionType)NewComponent( "Welririx.CDR.CodeEnforcement.InspectionType" );
					if( inspTypeOrig != null )
					{
						inspTypeOrig.CaseInspTypeKey = InspectionType.CaseInspTypeKey;
						inspTypeOrig.LoadByKey();

						//Get the original access id
						currentAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + 
							inspTypeOrig.CaseType.CaseType + "/Inspection/" + inspTypeOrig.Code + 
							"/" + inspTypeOrig.Code, ref rst );

						newAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + 
							InspectionType.CaseType.CaseType + "/Inspection/" + InspectionType.Code + 
							"/" + InspectionType.Code, ref rst );
					
						//Find all of the inspection types with the same code
						//We only want to update the access group if there is one of this type
						foreach (IInspectionType it in inspTypeOrig.CaseType.InspectionTypes)
						{
							if( it.Code.CompareTo(inspTypeOrig.Code) == 0 )
							{
								count++;
							}
						}

						//
						//Now that we have the information we need; decide what to do.
						//
						if( inspTypeOrig.Code.CompareTo( InspectionType.Code ) != 0 )
						{
							//We have an existing Access Group to remove
							//The code has changed so we need to delete the 
							//current access group
							if( newAccessId > 0 )
							{
								//We need to remove the old Access Group
								//since there are not more inspection types
								//with same code
								if( count == 1 )
								{
									result += DeleteTypeAccessGroup( currentAccessId );
								}
							}
							//The code changed and the new code doesn't have an
							//existing access group.
							//if there are more than one with the same old code then we
							//needs to create a new access group based off the inspection
							//and change this access group to reflect the new code
							else if( currentAccessId > 0 )
							{
								// When this is the only type with the old code, its group is
								// renamed in place. Otherwise the old group is left for the other
								// types, and a new one is copied from the parent "Inspection"
								// group.
								if( count == 1 )
								{
									result += UpdateTypeAccessGroup( currentAccessId, InspectionType.Code );
								}
								else
								{
									//Create the new access group
									//Get the "Inspection" inspection type's access group		
									int inspAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + 
										InspectionType.CaseType.CaseType + "/Inspection/Inspection", ref rst );

									//We have an access group for the inspection parent inspection
									//so we can copy it to this new folder
									IAccessItem ai = (IAccessItem)NewComponent( "Welririx.Core.AccessControl.AccessItem" );
									if( ai != null )
									{		
										ai.AccessId = inspAccessId;
										ai.LoadByKey();
										ai.AccessGroup.LoadByKey();
										// Add this access group to this inspection type
										// (Add all copies the records from another group to this group.)
										result += AddTypeAccessGroup( ai.AccessGroup.AccessGroupKey, (int)m_InspTypeSourceAccessGroupKey, InspectionType.Code );
									}
						
								}
							}
							//There is neither an existing access group for
							//the original code nor the new code so we need
							//create an access group for the new code
							else
							{
								//Create the new access group
								//Get the "Inspection" inspection type's access group		
								int inspAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + 
									InspectionType.CaseType.CaseType + "/Inspection/Inspection", ref rst );

								//We have an access group for the inspection parent inspection
								//so we can copy it to this new folder
								IAccessItem ai = (IAccessItem)NewComponent( "Welririx.Core.AccessControl.AccessItem" );
								if( ai != null )
								{		
									ai.AccessId = inspAccessId;
									ai.LoadByKey();
									ai.AccessGroup.LoadByKey();
									// Add this access group to this inspection type
									// (Add all copies the records from another group to this group.)
									result += AddTypeAccessGroup( ai.AccessGroup.AccessGroupKey, (int)m_InspTypeSourceAccessGroupKey, InspectionType.Code );
								}
							}
						}
						//This code or description did change, but there is not an
						//existing access group for the new code
						//We need to create an access group for the new code.
						else if( rst.Code == 2934002 && newAccessId == 0 )
						{
							//Create the new access group
							//Get the "Inspection" inspection type's access group		
							int inspAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + 
								InspectionType.CaseType.CaseType + "/Inspection/Inspection", ref rst );

							//We have an access group for the inspection parent inspection
							//so we can copy it to this new folder
							IAccessItem ai = (IAccessItem)NewComponent( "Welririx.Core.AccessControl.AccessItem" );
							if( ai != null )
							{		
								ai.AccessId = inspAccessId;
								ai.LoadByKey();
								ai.AccessGroup.LoadByKey();
								// Add this access group to this inspection type
								// (Add all copies the records from another group to this group.)
								result += AddTypeAccessGroup( ai.AccessGroup.AccessGroupKey, (int)m_InspTypeSourceAccessGroupKey, InspectionType.Code );
							}
						
						}
			
					}
				}
			}
			catch( Exception e )
			{
				OpenErrorBox(e); 
			}

			return result;
		}

			/// <summary>
			/// Deletes a condition type
			/// </summary>
			/// <returns></returns>
		public Result OnDeleteConditionType()
		{
			Result result = Result.Success; 

			try
			{
				GridState gs = (GridState)this.GetControlValueContaining("gridConditionTypes");
				if( gs == null || gs.DeletedKeys.Count == 0)
				{
					return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
				}

				// Only the first deleted key is handled. Any other deleted rows in the grid are
				// ignored here.
				int key = (int) gs.DeletedKeys[0];

				IConditionType conditionType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionType", null, CurrentUser);
				IConditionCollection conditionCollection = (IConditionCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionCollection", null, CurrentUser);
				IProcessStateConditionStatusCheckCollection ProcessStateConditionStatusCheckCollection = (IProcessStateConditionStatusCheckCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateConditionStatusCheckCollection", null, CurrentUser);
				bool isDelete = false;
				if (conditionType != null && conditionCollection != null && ProcessStateConditionStatusCheckCollection != null)
				{
					// setup the keys for the component
					conditionType.CaseConditionTypeKey	= key;

					result = conditionType.LoadByKey(); 
					// A condition type that cannot be loaded is reported as not found, and nothing
					// is deleted.
					if( result.IsSuccess && result != Result.NoDataFound )
					{
						conditionCollection.ConditionType = conditionType.CaseConditionTypeKey;

						result = conditionCollection.Load();

						// Any loaded condition means the type is in use, so it is not deleted.
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							isDelete = true;
						}
						else if (result.IsSuccess)
						{
							// Process-state status checks are searched only when no condition uses
							// the type.
							ProcessStateConditionStatusCheckCollection.ConditionType = conditionType.CaseConditionTypeKey;

							result = ProcessStateConditionStatusCheckCollection.Load();

							if (result.IsSuccess && !result.IsNoDataFound)
							{
								isDelete = true;
							}
						}
						// Deletion needs both that nothing references the type and that every
						// lookup succeeded.
						if (!isDelete && result.IsSuccess)
						{
							result = conditionType.BeginTransaction(); 
							if (result.IsSuccess)
							{
								try
								{
									result = conditionType.Delete();
									if (result.IsSuccess)
									{
										// The collection entry is removed only after a successful
										// commit, so the grid stays in step with the database.
										result = conditionType.CommitTransaction();
										IConditionTypeCollection conditionTypes = (IConditionTypeCollection)this.CompList.GetByID( m_ConditionTypeCollCompId );
										if( conditionTypes != null )
										{
											this.IsClean = true;
											// Delete from collection
											result = conditionTypes.RemoveByKey( key );
										}
									}
									else
									{
										conditionType.RollBackTransaction();
									}
								}
								catch (Exception e)
								{
									conditionType.RollBackTransaction();
									OpenErrorBox(e);
								}
							}
						}
						else
						{
							// This branch also runs when one of the usage lookups failed, so it is
							// not only the in-use case. The grid refresh puts the deleted row
							// back.
							OpenMessageBox(conditionType.Code + " is In Use.");
							gs.Refresh(true);
						}
					}
					else
					{
						OpenMessageBox( "Couldn't find the selected condition type in the system.");
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}
		/// <summary>
		/// Gets the condition formula from a popup.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result ConditionFormulaPopupClosed(params object [] val )
		{
			string popupSource = "";
			IConditionTypeCollection conditionTypes = (IConditionTypeCollection)this.CompList.GetByID( m_ConditionTypeCollCompId );
			Result result = Result.Success;

			// Get the control id from session
			if(VContext.Session[SessionPopupSource] != null )
			{
				popupSource = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}
			
			if( val!=null && val.Length > 0 && val[0] is GridState)
			{
				GridState gsPopup = val[0] as GridState;
				if( gsPopup != null && gsPopup.SelectedKey != null )
				{
					int key = int.Parse(gsPopup.SelectedKey.ToString());
					// Keys of 1 or less are ignored, so the default handler key is never written
					// back from the popup.
					if( popupSource != null && key > 1)
					{
						// The formula name is shown in the control that opened the popup.
						this.SetControlValue(popupSource, gsPopup.SelectedRows[0].Cells.GetByInternalColumnID("FormulaName").Value);

						// Set hidden column value for condition type - will be saved with list.
						GridState gs = this.FindGridState("gridConditionTypes");
						if( gs != null )
						{
							// The key is written into the hidden column of the row being edited,
							// so it is saved when the list is saved.
							gs.SetCellValue("_EDITOR_RECORD_", gs.Columns["gcConditionKey"], key );
						}
					}					
				}		
			}

			// This always returns Success, even when no selection was applied.
			return Result.Success; 
		}

		/// <summary>
		/// Calls the CaseFeeSetupCalcIDPopupApplet.
		/// </summary>
		/// <returns></returns>
		public Result OnConditionFormulaRule()
		{
			Result rst = Result.Success;

			// The calling control's id is stored in session before the popup opens, because the
			// close callback needs it to know which control to fill.
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			rst = CallChildApplet( "Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet", new EventDelegate(this.ConditionFormulaPopupClosed), true, "Welririx.CDR.CodeEnforcement.Case", "AddOnCondition", -1, "Formula Popup", 2906, 2908, 2907 );

			return rst;
		}
	}
}
