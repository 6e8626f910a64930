/*
 * Persists grid edits and builds the process-manager tree for case types in the case workflow
 * applet. CaseCVGrpAdd and CaseCVGrpUpdate read added or changed rows from the "grCaseTypeCVGrps"
 * grid. They write each row through one reused CaseTypeCodeViolationGroup component inside a
 * single transaction, use GetCaseLinkGroupKey to refuse a group already linked to the case type,
 * and then reload the collection held in CompList. GetCaseTypesChildNodes starts tree expansion:
 * the node ID prefix picks either PopulateCaseType, which queues an "Activities and Fees" node
 * with its child category nodes plus a "Milestones" node, or PopulateCaseCategory. The Load*Grid
 * methods parse the selected node ID to fill a shared type collection and swap the "uccTypes"
 * view, and LoadConstraintsGridData fills a constraints grid row by row.
 */
using System;
using System.Collections.Specialized;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using CDRCommonApplet;
using Welririx.CDR.CodeEnforcement;

namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseWorkflowManagerApplet: CDRProcessManagerAppletBase
	{
		#region ApplType Setup Panels
		/// <summary>
		/// Adds CaseCVGrp to the database and reloads the collection.
		/// </summary>
		/// <returns>Result</returns>
		public Result CaseCVGrpAdd()
		{
			// result starts as Success, so when the grid is missing or has no added rows the
			// method shows a message but still returns Success.
			Result result = Result.Success;
			// The collection is looked up in CompList by a stored ID; its CaseType key decides
			// which case type every new row is attached to, and it is reloaded afterwards so the
			// grid can rebind.
			ICaseTypeCodeViolationGroupCollection cvgs = (ICaseTypeCodeViolationGroupCollection)CompList.GetByID(m_CaseTypeCodeViolationGroupCollId);
			// One component is created and reused for every added row; it also carries the
			// transaction, so all rows written by Add are committed or rolled back together.
			ICaseTypeCodeViolationGroup cvg = (ICaseTypeCodeViolationGroup)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCodeViolationGroup", null, CurrentUser);
			if (cvgs != null && cvg != null)
			{
				int caseTypeKey = cvgs.CaseType;
				GridState grid = (GridState) this.GetControlValueContaining("grCaseTypeCVGrps");
				if (grid != null && grid.AddedRows.Count > 0)
				{
					cvg.BeginTransaction();
					try
					{
						string bindField;
						foreach(GridState.GridRow gridRow in grid.AddedRows)
						{
							// Clear resets the reused component so no value from the previous row
							// carries into this one.
							cvg.Clear();
							cvg.CaseType.CaseTypeKey = caseTypeKey;
							cvg.CaseType.Load();
							// The row's group code must name an existing Code Violation Group; if
							// Load fails or finds no data, the row is skipped with a message.
							cvg.CodeViolationGroup.Code = (string) gridRow.Cells["gcCVGrp"].Value;
							result = cvg.CodeViolationGroup.Load();
							if(result.IsSuccess && !result.IsNoDataFound)
							{
								// The grid column's Bind name is used as the property name, so
								// each date cell is written to whatever property its column is
								// bound to.
								bindField = gridRow.Cells["gcEffDate"].Column.Bind;
								result = cvg.SetProperty(bindField, gridRow.Cells["gcEffDate"].Value);
								if (result.IsSuccess)
								{
									bindField = gridRow.Cells["gcExpDate"].Column.Bind;
									result = cvg.SetProperty(bindField, gridRow.Cells["gcExpDate"].Value);
									if(result.IsSuccess)
									{
										//Check if the CVGcode is empty pr unique on the case type already
										int uniqueCheck = GetCaseLinkGroupKey(cvg.CaseType.CaseTypeKey, cvg.CodeViolationGroup.Code);
										// GetCaseLinkGroupKey returns the key of an existing link
										// for this case type and group; only a result of 0,
										// meaning no link, lets the row be added.
										if(uniqueCheck == 0)
										{
											result = cvg.Add();
										}
										else
										{
											// Refusing a duplicate shows a message but leaves
											// result as SetProperty set it, so this alone does not
											// roll back the other rows.
											OpenMessageBox("Unable to add Code Violation Group. The Case Type already exists in Code Violation Group "+((string) gridRow.Cells["gcCVGrp"].Value)+".");
										}
									}
									else
									{
										OpenMessageBox("Unable to set properties.");
									}
								}
								else
								{
									OpenMessageBox("Unable to set properties.");
								}
							}
							else
							{
								OpenMessageBox("Could not find Code Violation Group "+((string) gridRow.Cells["gcCVGrp"].Value)+".");
							}
						}
						// Commit or rollback is decided by result as the last processed row left
						// it; for instance a failed group lookup on the final row rolls back the
						// whole batch.
						if(result.IsSuccess && !result.IsNoDataFound)
						{
							cvg.CommitTransaction();
						}
						else
						{
							cvg.RollBackTransaction();
						}
						// The collection is reloaded whether the batch committed or not, and
						// BoundDataUpdated makes the grid rebind to it.
						cvgs.Clear();
						cvgs.CaseType = caseTypeKey;
						cvgs.Load();
						grid.BoundDataUpdated = true;
					}
					catch(Exception e)
					{
						// An exception thrown mid-loop rolls back every row written so far; result
						// keeps its last value and is returned.
						cvg.RollBackTransaction();
						OpenErrorBox(e);
					}
				}
				else
				{
					// This message also covers a grid that exists but has no added rows.
					OpenMessageBox("Could not find grid or new rows to add to grid.");
				}
			}
			else
			{
				OpenMessageBox("Could not load all components necessary to add the row.");
			}
			return result;
		}

		/// <summary>
		/// Updates all CaseCVGrp rows in the Constraints grid to the database and reloads the collection.
		/// </summary>
		/// <returns>Result</returns>
		public Result CaseCVGrpUpdate()
		{
			// Works like CaseCVGrpAdd, but each row is first loaded by its gcKey cell so Update
			// changes an existing link instead of creating one.
			Result result = Result.Success;
			ICaseTypeCodeViolationGroupCollection cvgs = (ICaseTypeCodeViolationGroupCollection)CompList.GetByID(m_CaseTypeCodeViolationGroupCollId);
			ICaseTypeCodeViolationGroup cvg = (ICaseTypeCodeViolationGroup)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCodeViolationGroup", null, CurrentUser);
			if (cvgs != null && cvg != null)
			{
				int caseTypeKey = cvgs.CaseType;
				GridState grid = (GridState) this.GetControlValueContaining("grCaseTypeCVGrps");
				if (grid != null && grid.UpdatedRows.Count > 0)
				{
					cvg.BeginTransaction();
					try
					{
						string bindField;
						foreach(GridState.GridRow gridRow in grid.UpdatedRows)
						{
							cvg.Clear();
							// gcKey holds the primary key of the link record; a key with no record
							// fails the load and the row is skipped with a message.
							cvg.CaseTypeCodeViolationGroupKey = (int)gridRow.Cells["gcKey"].Value;
							result = cvg.Load();
							if(result.IsSuccess && !result.IsNoDataFound)
							{
								// CaseType and CodeViolationGroup are cleared before being
								// reloaded so the values loaded with the record are replaced by
								// the grid's current values.
								cvg.CaseType.Clear();
								cvg.CaseType.CaseTypeKey = caseTypeKey;
								cvg.CaseType.Load();
								cvg.CodeViolationGroup.Clear();
								cvg.CodeViolationGroup.Code = (string) gridRow.Cells["gcCVGrp"].Value;
								result = cvg.CodeViolationGroup.Load();
								if(result.IsSuccess && !result.IsNoDataFound)
								{									
									bindField = gridRow.Cells["gcEffDate"].Column.Bind;
									result = cvg.SetProperty(bindField, gridRow.Cells["gcEffDate"].Value);
									if (result.IsSuccess)
									{
										bindField = gridRow.Cells["gcExpDate"].Column.Bind;
										result = cvg.SetProperty(bindField, gridRow.Cells["gcExpDate"].Value);
										if(result.IsSuccess)
										{
											//Check if the CVGcode is empty pr unique on the case type already
											int uniqueCheck = GetCaseLinkGroupKey(cvg.CaseType.CaseTypeKey, cvg.CodeViolationGroup.Code);
											// The group may already be linked under this row's own
											// key, as happens when the group code is unchanged.
											// Example: row key 40 and lookup returns 40, so the
											// update proceeds; lookup returns 41, so another
											// record already links this group and the row is
											// refused.
											if(uniqueCheck == 0 || uniqueCheck == (int)gridRow.Cells["gcKey"].Value )
											{
												result = cvg.Update();
											}
											else
											{
												OpenMessageBox("Unable to change Code Violation Group. The Case Type already exists in Code Violation Group "+((string) gridRow.Cells["gcCVGrp"].Value)+".");
											}
										}
										else
										{
											OpenMessageBox("Unable to set properties.");
										}
									}
									else
									{
										OpenMessageBox("Unable to set properties.");
									}
								}
								else
								{
									OpenMessageBox("Could not find Code Violation Group "+((string) gridRow.Cells["gcCVGrp"].Value)+".");
								}
							}
							else
							{
								OpenMessageBox("Unable to find CaseTypeCodeViolation with selected key.");
							}
						}
						// As in the add path, the result left by the last row decides whether the
						// transaction commits.
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							cvg.CommitTransaction();
						}
						else
						{
							cvg.RollBackTransaction();
						}
						cvgs.Clear();
						cvgs.CaseType = caseTypeKey;
						cvgs.Load();
						grid.BoundDataUpdated = true;
					}
					catch(Exception e)
					{
						cvg.RollBackTransaction();
						OpenErrorBox(e);
					}
				}
				else
				{
					OpenMessageBox("Could not find grid or new rows to add to grid.");
					
				}
			}
			else
			{
				OpenMessageBox("Could not load all components necessary to add the row.");
			}
			return result;
		}
		#endregion
		/// <summary>
		/// Uses a fresh component, sets the group code and case type key, assigns each child back
		/// to its own property, and loads by those IDs; the resulting CaseTypeCodeViolationGroupKey
		/// is returned, and both callers treat 0 as no existing link.
		/// </summary>
		public int GetCaseLinkGroupKey(int typeKey, string cvGroup)
		{
			ICaseTypeCodeViolationGroup cvg = (ICaseTypeCodeViolationGroup)NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCodeViolationGroup", CurrentUser);
			cvg.CodeViolationGroup.Code = cvGroup;
			cvg.CodeViolationGroup = cvg.CodeViolationGroup;
			cvg.CaseType.CaseTypeKey = typeKey;
			cvg.CaseType = cvg.CaseType;
			cvg.LoadByID();
			return cvg.CaseTypeCodeViolationGroupKey;
		}

		#region Tree nodes
		
		private Result AddCodeViolationCategoryNode (int dApTypeKey, int dProcStateKey, string nodeID)
		{
			Result result = Result.Success;
			
			try
			{	
				// Nothing is added when the access check fails, and the method still returns
				// Success.
				if (CurrentUser.HasAccess(2763))
				{
					// With process state key 1 the node hangs under a case-type category. Example:
					// nodeID "CAF_12@AT" gives "VCAT_12@AT", Substring(4) dropping the
					// four-character prefix.
					if (dProcStateKey == 1) // Don't show on process states
					{
						// add new CaseCodeViolationCategory node
						TreeNodeWeb nodeCVC = new TreeNodeWeb ("VCAT_" + nodeID.Substring (4), "Code Violation Groups");
						nodeCVC.IconUrl = "none";
						
						// The node is added and then marked as having no further child nodes, so
						// it appears as a leaf.
						Page.AddCommand (new CmdAddTreeNode (m_PROCESSMANAGER_TREE_ID, nodeID, nodeCVC, true));			
						Page.AddCommand (new CmdNoMoreTreeNodes (m_PROCESSMANAGER_TREE_ID, "VCAT_" + nodeID.Substring (4)));
					}
					else 
					{
						// Any other process state gets a node keyed by both values, e.g. case type
						// 12 and state 3 give "PSV_12@PS3".
						string nodeId = "PSV_" + dApTypeKey.ToString () + "@PS" + dProcStateKey.ToString	();
						TreeNodeWeb nodeCVC = new TreeNodeWeb (nodeId, "Code Violation Groups");
						nodeCVC.IconUrl = "none";
						
						Page.AddCommand (new CmdAddTreeNode (m_PROCESSMANAGER_TREE_ID, nodeID, nodeCVC, true));					
						Page.AddCommand (new CmdNoMoreTreeNodes (m_PROCESSMANAGER_TREE_ID, nodeId));
					}
				}
				
				return result;
			}
			catch (Exception exception)
			{
				OpenErrorBox (exception);
				return result;
			}
		}
		
		private Result AddConstraintsNode (int dApTypeKey, int dProcStateKey, string nodeID)
		{
			Result result = Result.Success;
			
			try
			{	
				// Same shape as AddCodeViolationCategoryNode; the node's text is
				// m_ConstriantsCollCompId rather than a literal label.
				if (CurrentUser.HasAccess(29556))
				{
					if (dProcStateKey == 1) // Don't show on process states
					{
						// add new ConstraintCategory node
						TreeNodeWeb nodeConstraint = new TreeNodeWeb ("CSCAT_" + nodeID.Substring (4), m_ConstriantsCollCompId);
						nodeConstraint.IconUrl = "none";
						
						Page.AddCommand (new CmdAddTreeNode (m_PROCESSMANAGER_TREE_ID, nodeID, nodeConstraint, true));			
						Page.AddCommand (new CmdNoMoreTreeNodes (m_PROCESSMANAGER_TREE_ID, "CSCAT_" + nodeID.Substring (4)));
					}
					else 
					{
						// This form differs from the code violation one: case type 12 and state 3
						// give "PSCS_12@3", with no "PS" after the "@".
						string nodeId = "PSCS_" + dApTypeKey.ToString () + "@" + dProcStateKey.ToString	();
						TreeNodeWeb nodeConstraint = new TreeNodeWeb (nodeId, m_ConstriantsCollCompId);
						nodeConstraint.IconUrl = "none";
						
						Page.AddCommand (new CmdAddTreeNode (m_PROCESSMANAGER_TREE_ID, nodeID, nodeConstraint, true));					
						Page.AddCommand (new CmdNoMoreTreeNodes (m_PROCESSMANAGER_TREE_ID, nodeId));
					}
				}
				
				return result;
			}
			catch (Exception exception)
			{
				OpenErrorBox (exception);
				return result;
			}
		}

		private Result AddStatusCodeNode (int dApTypeKey, string nodeID)
		{
			Result result = Result.Success;
			
			try
			{	
				if (CurrentUser.HasAccess(14931))
				{
					// add new status code node
					TreeNodeWeb statusCodeNode = new TreeNodeWeb ("SCAT_" + nodeID.Substring (4), "Status Codes");
					statusCodeNode.IconUrl = "none";
					
					Page.AddCommand (new CmdAddTreeNode (m_PROCESSMANAGER_TREE_ID, nodeID, statusCodeNode, true));				
					Page.AddCommand (new CmdNoMoreTreeNodes (m_PROCESSMANAGER_TREE_ID,"SCAT_" + nodeID.Substring (4)));
				}
				
				return result;
			}
			catch (Exception exception)
			{
				OpenErrorBox (exception);
				return result;
			}
		}
		
		private Result AddActivitiesFeesNode (int key, string nodeID)
		{
			Result result = Result.Success;
			try
			{
				//add node above view control
				string actFeeNodeID = "CAF_" + nodeID.Substring(5);
				TreeNodeWeb actFees = new TreeNodeWeb (actFeeNodeID, "Activities and Fees");
				actFees.IconUrl = "none";
				Page.AddCommand (new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, actFees, true));	
				//populate node below view control
				result = AddInspectionCategoryNode (key, 1, actFeeNodeID);
				if (result.IsSuccess)
				{
					result = AddReviewCategoryNode (key, 1, actFeeNodeID);
				}
				if (result.IsSuccess)
				{
					result = AddConditionCategoryNode (key, 1, actFeeNodeID);
				}
				if (result.IsSuccess)
				{
					result = AddFeesNode(key, actFeeNodeID, DetailsParentNodeType.CaseTypeNode);
				}
				if (result.IsSuccess)
				{
					result = AddConstraintsNode(key, 1, actFeeNodeID);
				}
				if (result.IsSuccess)
				{
					result = AddCodeViolationCategoryNode(key, 1, actFeeNodeID);
				}
				if (result.IsSuccess)
				{
					result = AddStatusCodeNode(key, actFeeNodeID);
				}
				if (result.IsSuccess)
				{
					result = AddDetailsGroupNode(key, DetailsParentNodeType.CaseTypeNode, actFeeNodeID);
				}

				if (result.IsSuccess)
				{
					result = AddHearingTypeNode (key, 1, actFeeNodeID);
				}
				// The "Activities and Fees" node itself is already queued, so it stays in the tree
				// even if a later category fails.
				return result;
			}
			catch (Exception exception)
			{
				OpenErrorBox (exception);
				return result;
			}
		}

		private Result AddProcessStatesNode(int key, string nodeID)
		{
			Result result = Result.Success;
			try
			{
				if (CurrentUser.HasAccess(2110))
				{
					// The case type key is taken from between "TYPE_" and the first "@":
					// "TYPE_12@AT" gives the node "IPS_12@PS".
					TreeNodeWeb procStatesNode = new TreeNodeWeb ("IPS_" + nodeID.Substring(5, nodeID.IndexOf("@")-5) + "@PS", "Milestones");
					procStatesNode.IconUrl = "none";			
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, procStatesNode, true));
					//Add node context menu for creating a milestone
					ICaseProcessStateCollection dProcStateColl =  (ICaseProcessStateCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseProcessStateCollection");
					dProcStateColl.CaseType = key;
					// The milestones are loaded only to learn whether any exist; with none the
					// node is marked as a leaf, but its context menu is still attached so a first
					// milestone can be created.
					result = dProcStateColl.Load();
					if (result.IsNoDataFound)
					{
						// change node to leaf
						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID,"IPS_" + nodeID.Substring(5, nodeID.IndexOf("@")-5) + "@PS"));				
					}
					MenuCommandCollection nodeMenu = new MenuCommandCollection ();
					nodeMenu.Add(new MenuCommand("Create a Milestone", "OnCreateProcessState"));
					CmdAddTreeContextMenuCommands cmdAssignNodemenu = new CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, "IPS_" + nodeID.Substring(5, nodeID.IndexOf("@")-5) + "@PS", true, nodeMenu);
					Page.AddCommand(cmdAssignNodemenu);
				}
			}
			catch (Exception exception)
			{
				OpenErrorBox (exception);
			}
			// The Load result is returned, so a case type without milestones reports NoDataFound
			// to the caller.
			return result;
		}
		
		private Result AddFeesNode (int key, string nodeID, DetailsParentNodeType FeeNodeType)
		{
			Result result = Result.Success;
			string feesNodeId = "";

			try
			{
				if (CurrentUser.HasAccess(1477))
				{
					// add new fee node
					if (nodeID.StartsWith ("CAF"))
					{
						feesNodeId = "AF_" + nodeID.Substring(4);
					}
					else 
					{
						feesNodeId = "PF_" + nodeID.Substring(3) + "*" + key.ToString() + "@AT";
					}
					TreeNodeWeb appTypeNode = new TreeNodeWeb (feesNodeId, "Fees");
					appTypeNode.IconUrl = "none";
					Page.AddCommand (new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, appTypeNode, true));
					Page.AddCommand (new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, feesNodeId));

					// Create local (virtual) category node containers
					result += AddInitialDepositNode(key, FeeNodeType, feesNodeId);
					result += AddAdditionalDepositNode(key, FeeNodeType, feesNodeId);
					result += AddAtCostNode(key, FeeNodeType, feesNodeId); 
					result += AddRegularNode (key, FeeNodeType, feesNodeId);					
				}
			}
			catch (Exception exception)
			{
				OpenErrorBox (exception);
			}
			return result;
		}

		private Result PopulateCaseType(string nodeID)
		{
			Result result = Result.Success;
			try
			{
				int key = -1;
				
				// nodeID must start with a five-character prefix and contain "@AT"; "TYPE_12@AT"
				// gives key 12. A missing "@AT" or a non-numeric key throws and is reported
				// through the error box.
				string detailOptionKeyStr = nodeID.Substring(5, nodeID.LastIndexOf("@AT") - 5);
				key = Int32.Parse(detailOptionKeyStr);
	
				ICaseType dApType =  (ICaseType)NewComponent(CaseTypeMoniker, CurrentUser);
				if (dApType == null)
				{
					throw new Exception ("Failed to create CaseType component.");
				}
				dApType.CaseTypeKey = key;
				result = dApType.Load();
				// Loading the case type first confirms the key names an existing record; otherwise
				// the ResultException is caught below, reported, and the failing load result is
				// returned.
				if (!result.IsSuccess || result == Result.NoDataFound)
				{
					throw new ResultException("Unable to load application type for node", result);
				}
				//always call add options first
				result = AddActivitiesFeesNode(key, nodeID);
				result = AddProcessStatesNode(key, nodeID);
				return result;
			}
			catch (Exception exception)
			{
				OpenErrorBox (exception);
				return result;
			}
		}

		private Result PopulateCaseTypesChildNodes (string nodeID)
		{
			Result result = Result.Success;
			try
			{
				// The node's existing children are reset before any are added, so each expansion
				// rebuilds them.
				Page.AddCommand(new CmdResetNode(m_PROCESSMANAGER_TREE_ID, nodeID));
				
				if (nodeID.StartsWith ("TYPE_"))
				{
					// Determine the parent node selected and group nodes accordingly
					return PopulateCaseType(nodeID);
				} 
				else
				{
					int caseTypeKey;
	
					// for "treeNodeCaseTypes" (the top node) offset is set to 1 (default detail options)
					if (nodeID == m_APPLICATIONTYPES_ID)
					{
						caseTypeKey = 1;
					} 
					else
					{
						// Other nodes carry the key before "@AT": "12@AT" gives 12.
						caseTypeKey = Int32.Parse(nodeID.Substring(0, nodeID.LastIndexOf("@AT")));
					}
					return PopulateCaseCategory (caseTypeKey, nodeID);
				}
			}
			catch (Exception exception)
			{
				// A parse failure lands here, and Success is still returned.
				OpenErrorBox (exception);
			}
			return result;
		}

		public Result GetCaseTypesChildNodes(string NodeId)
		{
			Result result = Result.Success;
			try
			{	
				// The NodeId argument is not read; the node to expand is the tree state's
				// ActionNodeId. Without a tree state nothing is populated and Success is returned.
				TreeSelectionState stateTreeValue = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;			
				if(stateTreeValue != null)
				{	
					string nodeId = stateTreeValue.ActionNodeId;					
					result = PopulateCaseTypesChildNodes(nodeId);
				}
			}
			catch (Exception exception)
			{
				OpenErrorBox (exception);
			}
			return result;
		}
		#endregion
		#region GetFormData
		public void LoadInspectionsGrid(string nodeID, out bool bHandled)
		{
			// bHandled is true on every path, including the fallback to the general types grid and
			// caught exceptions.
			bHandled = true;
			try
			{
				// Display inspection list applet
				if (nodeID.StartsWith("PSI_"))
				{				
					// cType is the case type component kept in CompList; its key is later set to
					// the parsed case type so it matches the collection.
					ICaseType cType = (ICaseType)CompList.GetByID (m_AppTypeCompId);
					IInspectionTypeCollection inspectionTypesCollection = (IInspectionTypeCollection) CompList.GetByID(m_InspTypeCollCompId);
					if(inspectionTypesCollection != null)
					{
						// An existing collection is cleared and reused; otherwise a new one is
						// created and registered under m_InspTypeCollCompId so later requests find
						// it.
						inspectionTypesCollection.Clear();
					}
					else 
					{
						inspectionTypesCollection = (IInspectionTypeCollection) Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionTypeCollection", null, CurrentUser);
						CompList.Add(inspectionTypesCollection, m_InspTypeCollCompId);
					}
	
					if (inspectionTypesCollection != null)
					{
						// Records in the saved PROCESSSTATE value which list is displayed.
						this.SaveStateValue("PROCESSSTATE", "Inspections");
						// IDs look like "PSI_12@PS3": the text between the four-character prefix
						// and the last "@" is the case type (12), and anything after "@PS" is the
						// process state (3). For "PSI_12@PS" the "@" at index 6 is not below
						// length 9 minus 3, so the state defaults to 1.
						inspectionTypesCollection.CaseType = Int32.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
						if (nodeID.LastIndexOf("@") < nodeID.Length - 3)
						{
							inspectionTypesCollection.AddOnProcessState = Int32.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 3));
						}
						else 
						{
							inspectionTypesCollection.AddOnProcessState = 1;
						}
						cType.CaseTypeKey = inspectionTypesCollection.CaseType;
						inspectionTypesCollection.Load();
						CmdSwapView swapView;
						this.SwapView("uccTypes", this.PagePath + "/CaseWorkflowInspectionTypesGrid.ascx", out swapView);
					}
					else
					{
						OpenMessageBox("Failed to create InspectionTypeCollection component.");
					}
				}
				else
				{
					// Any node without the "PSI_" prefix shows the general types grid instead.
					CmdSwapView swapView;
					this.SwapView("uccTypes", this.PagePath + "/CaseWorkflowTypesGrid.ascx", out swapView); 
				}
			}
			catch (Exception exception)
			{
				OpenErrorBox (exception);
			}
		}
		
		public void LoadReviewsGrid(string nodeID, out bool bHandled)
		{
			bHandled = true;
			try
			{
				// Display review list applet
				if (nodeID.StartsWith("PSR_"))
				{
					// Unlike the inspection path, a missing case type component skips everything
					// and leaves the view unchanged.
					ICaseType cType = (ICaseType)CompList.GetByID (m_AppTypeCompId);
					
					if (cType != null)
					{
						IReviewTypeCollection reviewTypeCollection = (IReviewTypeCollection) CompList.GetByID(m_ReviewTypeCollCompId);
						if(reviewTypeCollection != null)
						{
							reviewTypeCollection.Clear();
						}
						else 
						{	
							reviewTypeCollection = (IReviewTypeCollection) Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ReviewTypeCollection", null, CurrentUser);
							CompList.Add(reviewTypeCollection, m_ReviewTypeCollCompId);
						}
						if (reviewTypeCollection != null)
						{
							this.SaveStateValue("PROCESSSTATE", "Reviews");
							// Same ID layout as inspections, with "PSR_": "PSR_12@PS3" gives case
							// type 12 and process state 3; with nothing after "@PS" the state is
							// 1.
							reviewTypeCollection.CaseType = Int32.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
							if (nodeID.LastIndexOf("@") < nodeID.Length - 3)
							{
								reviewTypeCollection.AddOnProcessState = Int32.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 3));
							}
							else 
							{
								reviewTypeCollection.AddOnProcessState = 1;
							}
							cType.CaseTypeKey = reviewTypeCollection.CaseType;
							reviewTypeCollection.Load();
							CmdSwapView swapView;
							this.SwapView("uccTypes", this.PagePath + "/CaseWorkflowReviewTypesGrid.ascx", out swapView); 
						}
						else
						{
							OpenMessageBox("Failed to create ReviewTypeCollection component.");
						}
					}
				}
				else
				{
					CmdSwapView swapView;
					this.SwapView("uccTypes", this.PagePath + "/CaseWorkflowTypesGrid.ascx", out swapView); 
				}
			}
			catch (Exception exception)
			{
				OpenErrorBox (exception);
			}
		}
			
		public void LoadConditionsGrid(string nodeID, out bool bHandled)
		{
			bHandled = true;
			try
			{
				// Display condition list applet
				if (nodeID.StartsWith("PSC_"))
				{
					ICaseType cType = (ICaseType)CompList.GetByID (m_AppTypeCompId);
					IConditionTypeCollection conditionTypesCollection = (IConditionTypeCollection) CompList.GetByID(m_ConditionTypeCollCompId);
					if(conditionTypesCollection != null)
					{
						conditionTypesCollection.Clear();
					}
					else 
					{
						conditionTypesCollection = (IConditionTypeCollection) Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionTypeCollection", null, CurrentUser);
						CompList.Add(conditionTypesCollection, m_ConditionTypeCollCompId);
					}
	
					if (conditionTypesCollection != null)
					{
						this.SaveStateValue("PROCESSSTATE", "Conditions");
						// Same layout with "PSC_"; the condition collection is created and
						// registered under m_ConditionTypeCollCompId when CompList has none.
						conditionTypesCollection.CaseType = Int32.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
						if (nodeID.LastIndexOf("@") < nodeID.Length - 3)
						{
							conditionTypesCollection.AddOnProcessState = Int32.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 3));
						}
						else 
						{
							conditionTypesCollection.AddOnProcessState = 1;
						}
						cType.CaseTypeKey = conditionTypesCollection.CaseType;
						conditionTypesCollection.Load();
						CmdSwapView swapView;
						this.SwapView("uccTypes", this.PagePath + "/CaseWorkflowConditionTypesGrid.ascx", out swapView);
					}
					else
					{
						OpenMessageBox("Failed to create ConditionTypeCollection component.");
					}
				}
				else
				{
					CmdSwapView swapView;
					this.SwapView("uccTypes", this.PagePath + "/CaseWorkflowTypesGrid.ascx", out swapView); 
				}
			}
			catch (Exception exception)
			{
				OpenErrorBox (exception);
			}
		}

		#endregion
		#region Setup grid data
		/// <summary>
		/// Helper function to fill in the given Constraints grid with the given data
		/// </summary>
		/// <param name="gConstraints">The grid to load data into</param>
		/// <param name="constraintsToLoad">The Constraints business component to pull data from</param>
		private void LoadConstraintsGridData(Grid gConstraints, IConstraintCollection constraintsToLoad)
		{
			// Load Constraints data
			if (constraintsToLoad != null && gConstraints != null)
			{
				// Nothing is loaded when either argument is null; otherwise one row is appended
				// per constraint, and no existing rows are cleared first.
				ListDictionary cParameterMenuItems;
				// add a row for each Constraints on the component
				foreach (IConstraint constraint in constraintsToLoad)
				{
					// A new ListDictionary per row keeps each row's setting choices separate;
					// SetEditOptions fills it for this constraint.
					cParameterMenuItems = new ListDictionary();  
					string Constraintrow = gConstraints.AddRow();
					gConstraints.SetCellData(Constraintrow,"gcConstraint",constraint.ConstraintName);
					// The constraint, case type and milestone keys are stored in their own columns
					// next to the constraint name on each row.
					gConstraints.SetCellData(Constraintrow,"gcConstraintKey",constraint.ConstraintKey);
					gConstraints.SetCellData(Constraintrow,"gcApplTypeKey",constraint.CaseTypeKey.CaseTypeKey);
					gConstraints.SetCellData(Constraintrow,"gcMilestoneKey",constraint.Milestone.ProcessStateKey);
					SetEditOptions(ref cParameterMenuItems, constraint, false);
					// The constraint's current Setting, as a string, is passed as the selected
					// entry of the row's choice list.
					gConstraints.SetCellValueList(Constraintrow, "gcSetting", cParameterMenuItems, constraint.Setting.ToString());
				}
			}
		}
		#endregion
	}
}
