/*
 * Builds the milestone branch of the process manager tree and handles the commands that open, add,
 * edit, save, delete and refresh milestones. The tree methods do not draw anything themselves;
 * they queue commands on Page, and each node ID carries a key that a later handler parses back
 * out: "PS@" plus the milestone key, a details prefix plus key plus suffix, or "PSAPTYPE_" or
 * "PSSTACHK_" plus key. One ICaseProcessState is cached in CompList under m_CaseProcessState.
 * OnCreateProcessState and OnEditProcessState prepare it before opening the modal window, and
 * OnProcessStateSave, CheckProcessStateFlags and OnCaseProcessStateRefreshGrid read it afterwards.
 * Most methods catch exceptions and show them through OpenErrorBox instead of throwing.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using System.Web.UI.WebControls;

    using Welririx.CDR;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
	using CDRCommonApplet;

	public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
	{
		/// <summary>
		/// Builds the milestone node ID as "PS@" plus the key, so key 42 gives "PS@42", and labels
		/// the node with the milestone's Code. OnEditProcessState and OnDeleteProcessState split
		/// this ID on '@' and parse the second part, so the format must stay in step with them. The
		/// context menu wires Open and Delete to those two handlers, and the ID is returned to the
		/// caller.
		/// </summary>
		private string AddProcessStateCommands(ICaseProcessState oPS, string sNodeId)
		{
			string stateNode = "PS@" + oPS.ProcessStateKey.ToString();				
			MenuCommandCollection processStateMenu = new MenuCommandCollection();
			AddPopupMenuCommand(ref processStateMenu, "Open Milestone", "OnEditProcessState", 1431);
			AddPopupMenuCommand(ref processStateMenu, "Delete Milestone", "OnDeleteProcessState", 1432);		
			CmdAddTreeContextMenuCommands commands = new CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, stateNode, true, processStateMenu);											
			Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, stateNode, oPS.Code, "page"));			
			// The context-menu command is queued after the node it targets.
			Page.AddCommand(commands);
			return stateNode;
		}

		/// <summary>
		/// Adds a details leaf only for users who pass access check 4618. The ID is
		/// m_CaseDetailsNodePrefix, the key and a suffix chosen by parent type; LoadCaseDetailsGrid
		/// strips that prefix and suffix to get the key back. Exceptions go to OpenErrorBox and are
		/// not folded into the result, so this method always returns Success.
		/// </summary>
		private Result AddCaseDetailsNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result rc = Result.Success;
			try
			{
				if (CurrentUser.HasAccess(4618))
				{
					string sNodePrefix = null;
					// If parentNodeType is neither of the two handled values, sNodePrefix stays
					// null and the node is created with that null ID.
					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
						sNodePrefix = m_CaseDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
					else if(parentNodeType == DetailsParentNodeType.CaseTypeNode)
						sNodePrefix = m_CaseDetailsNodePrefix + parentNodeKey.ToString() + m_CaseTypeNodeSuffix;

					TreeNodeWeb caseNode = new TreeNodeWeb (sNodePrefix, m_CaseDetailsNodeDisplayText);
					caseNode.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, caseNode, false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sNodePrefix));
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rc;
		}

		/// <summary>
		/// The group node appears if any one of the three access checks passes. The child methods
		/// run their own checks, so a group can show only some of its children. Each child is
		/// attached under the group's ID, not under parentNodeID, and their results are combined
		/// into rc with +=.
		/// </summary>
		private Result AddDetailsGroupNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result rc = Result.Success;
			try
			{
				if (CurrentUser.HasAccess(4618) || CurrentUser.HasAccess(4626) || CurrentUser.HasAccess(4622))
				{
					string sNodePrefix = null;
					
					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
						sNodePrefix = m_DetailsGroupNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
					else if(parentNodeType == DetailsParentNodeType.CaseTypeNode)
						sNodePrefix = m_DetailsGroupNodePrefix + parentNodeKey.ToString() + m_CaseTypeNodeSuffix;

					TreeNodeWeb detailsNode = new TreeNodeWeb (sNodePrefix, m_DetailsGroupNodeDisplayText);
					detailsNode.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, detailsNode));
					rc += AddCaseDetailsNode(parentNodeKey, parentNodeType, sNodePrefix);
					rc += AddInspectionDetailsNode(parentNodeKey, parentNodeType, sNodePrefix);
					rc += AddHearingDetailsNode(parentNodeKey, parentNodeType, sNodePrefix);
					rc += AddReviewDetailsNode(parentNodeKey, parentNodeType, sNodePrefix);

				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rc;
		}

		/// <summary>
		/// Follows the same pattern as AddCaseDetailsNode, gated on ViewDtls_ReviewAccessID and
		/// using the review prefix and display text.
		/// </summary>
		private Result AddReviewDetailsNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result rc = Result.Success;
			try
			{
				if (CurrentUser.HasAccess(ViewDtls_ReviewAccessID))
				{
					string sNodePrefix = null;
					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
						sNodePrefix = m_ReviewDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
					else if (parentNodeType == DetailsParentNodeType.CaseTypeNode)
						sNodePrefix = m_ReviewDetailsNodePrefix + parentNodeKey.ToString() + m_CaseTypeNodeSuffix;

					TreeNodeWeb reviewDetailsNode = new TreeNodeWeb(sNodePrefix, m_ReviewDetailsNodeDisplayText);
					reviewDetailsNode.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, reviewDetailsNode, false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sNodePrefix));
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rc;
		}

		/// <summary>
		/// Follows the same pattern as AddCaseDetailsNode, gated on access check 4626 and using the
		/// inspection prefix.
		/// </summary>
		private Result AddInspectionDetailsNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result rc = Result.Success;
			try
			{
				if (CurrentUser.HasAccess(4626))
				{
					string sNodePrefix = null;
					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
						sNodePrefix = m_InspectionDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
					else if (parentNodeType == DetailsParentNodeType.CaseTypeNode)
						sNodePrefix = m_InspectionDetailsNodePrefix + parentNodeKey.ToString() + m_CaseTypeNodeSuffix;

					TreeNodeWeb inspectionDetailsNode = new TreeNodeWeb(sNodePrefix, m_InspectionDetailsNodeDisplayText);
					inspectionDetailsNode.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, inspectionDetailsNode, false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sNodePrefix));
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rc;
		}

		/// <summary>
		/// Expects a milestone node ID of the form "PS@&lt;key&gt;". An empty ID returns Success
		/// and adds nothing.
		/// </summary>
		private Result PopulateProcessStateNode(string strNodeId)
		{
			Result rc = Result.Success;

			if (strNodeId.Length > 0)
			{
				// Skips the three characters of "PS@", so "PS@42" yields 42. A non-numeric
				// remainder throws here, and this method has no try block to catch it.
				int intCaseStateKey = int.Parse(strNodeId.Substring(3, strNodeId.Length - 3));

				ICaseProcessState oCaseProcessState = NewComponent(ProcessStateMoniker) as ICaseProcessState;

				if (oCaseProcessState != null)
				{
					oCaseProcessState.ProcessStateKey  = intCaseStateKey;
					rc = oCaseProcessState.LoadByKey();
					// When the load fails, rc carries that failure and no child nodes are added.
					// When it succeeds, the child nodes are added in the order below and their
					// return values are ignored, so rc stays the load result.
					if (rc.IsSuccess)
					{
						AddInspectionCategoryNode(oCaseProcessState.CaseType.CaseTypeKey,
							oCaseProcessState.ProcessStateKey, strNodeId);
						AddReviewCategoryNode(oCaseProcessState.CaseType.CaseTypeKey,
							oCaseProcessState.ProcessStateKey, strNodeId);
						AddConditionCategoryNode(oCaseProcessState.CaseType.CaseTypeKey,
							oCaseProcessState.ProcessStateKey, strNodeId);
						AddFeesNode(oCaseProcessState.CaseType.CaseTypeKey,	strNodeId,
							DetailsParentNodeType.ProcessStateNode);
						AddConstraintsNode(oCaseProcessState.CaseType.CaseTypeKey,
							oCaseProcessState.ProcessStateKey, strNodeId);
						AddStatusChecksNode(oCaseProcessState.ProcessStateKey, strNodeId);
						AddDetailsGroupNode(oCaseProcessState.ProcessStateKey, DetailsParentNodeType.ProcessStateNode, strNodeId);
						//Added Hearing Node
						AddHearingTypeNode(oCaseProcessState.CaseType.CaseTypeKey,
							oCaseProcessState.ProcessStateKey, strNodeId);
					}
				}
			}
			return rc;
		}

        /// <summary>
        /// Rebuilds the children of a case-type node. The node is reset first, so the milestones
        /// added below replace any already shown instead of being added twice.
        /// </summary>
        private Result PopulateProcessStates(string strNodeId)
        {
            Result rc = Result.Success;
            try
            {
                Page.AddCommand(new CmdResetNode(m_PROCESSMANAGER_TREE_ID, strNodeId));

                // Loop thru each of the process states of the case type and add them to the tree.
                ICaseProcessStateCollection oCaseProceStates = (ICaseProcessStateCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseProcessStateCollection", this.CurrentUser);

                if (oCaseProceStates == null)
                {
                    OpenMessageBox("Failed to create CaseProcessStateCollection component.");
                }
                else
                {
                    // The case type key is the text from index 4 up to the first '@'. For example,
                    // four prefix characters, then "17", then '@' gives 17. An ID without '@'
                    // makes the length negative, and Substring then throws into the catch below.
                    oCaseProceStates.CaseType = int.Parse(strNodeId.Substring(4, strNodeId.IndexOf("@") - 4));
                    oCaseProceStates.SetOrderBy("DisplayOrder", OrderByDirection.Ascending);

                    rc = oCaseProceStates.Load();
                    // NoDataFound counts as success, so it is excluded explicitly, and an empty
                    // case type adds no nodes. Ordering by DisplayOrder sets the order in which
                    // the nodes appear.
                    if (rc.IsSuccess && rc != Result.NoDataFound)
                    {
                        foreach (ICaseProcessState oCaseProceState in oCaseProceStates)
                        {
                            // Each milestone is loaded on its own and skipped if its load fails.
                            // The returned rc is the result of the last milestone's load.
                            rc = oCaseProceState.Load();
                            if (rc.IsSuccess)
                            {                              
                                AddProcessStateCommands(oCaseProceState, strNodeId);                       
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return rc;
        }

		#region Case Detail Types
		
		
	
		/// <summary>
		/// Adds a "Case Types" leaf whose ID is "PSAPTYPE_" plus sNodeId.
		/// LoadCaseTypesForProcessState reads everything after that nine-character prefix as an
		/// integer key. Unlike the details nodes, this one has no access check.
		/// </summary>
		private Result AddCaseTypesNode(string sNodeId) 
		{
			Result rc = Result.Success;
			
			try
			{				
				TreeNodeWeb CaseTypesNode = new TreeNodeWeb("PSAPTYPE_" + sNodeId , "Case Types");
				CaseTypesNode.IconUrl = "page";
				Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, CaseTypesNode));			
				Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "PSAPTYPE_" + sNodeId));
				return rc ;
			}
			catch ( Exception e )
			{
				OpenErrorBox ( e );
				return rc ;
			}
		}

		/// <summary>
		/// Sets bHandled to true before any work, so the caller sees the node as handled even when
		/// neither suffix matches or an exception is caught. The suffix decides whether the grid is
		/// filtered by case type or by milestone.
		/// </summary>
		private void LoadCaseDetailsGrid(string nodeID, out bool bHandled)
		{
			bHandled = true;
			try
			{
				ICaseDetailTypeCollection comp = null;

				if(nodeID.EndsWith(m_CaseTypeNodeSuffix))
				{
					// Reuses the collection cached under m_CASEDETAILTYPECOLLECTION_ID, or creates
					// one and caches it. Clear() then drops the previous filter and rows before
					// the new key is set.
					comp = (ICaseDetailTypeCollection)this.CompList.GetByID(m_CASEDETAILTYPECOLLECTION_ID);
						
					if(comp == null)
					{
						comp = (ICaseDetailTypeCollection)NewComponent(CaseDetailTypeCollectionMoniker );
						if (comp != null)
							this.CompList.Add(comp, m_CASEDETAILTYPECOLLECTION_ID);
					}
					comp.Clear();

					// The key is whatever lies between the prefix and the suffix. For example,
					// with a 5-character prefix and 3-character suffix, a 10-character ID gives
					// the 2 characters at index 5.
					comp.CaseType = int.Parse(nodeID.Substring(m_CaseDetailsNodePrefix.Length, nodeID.Length - m_CaseDetailsNodePrefix.Length - m_CaseTypeNodeSuffix.Length));
					comp.Load();

					CmdSwapView viewCommand;
					SwapView("uccTypes", this.PagePath + CaseDetailsATPage, out viewCommand);


				}else if(nodeID.EndsWith(m_ProcessStateNodeSuffix))
				{
					// Saved only on the milestone branch, before the milestone-specific view is
					// shown.
					SaveStateValue("PROCESSSTATE", m_DetailsGroupNodeDisplayText);

					comp = (ICaseDetailTypeCollection)this.CompList.GetByID(m_CASEDETAILTYPECOLLECTION_ID);

					if (comp == null)
					{
						comp = (ICaseDetailTypeCollection)NewComponent(CaseDetailTypeCollectionMoniker);
						if (comp != null)
							this.CompList.Add(comp, m_CASEDETAILTYPECOLLECTION_ID);
					}
					comp.Clear();

					// Also strips m_CaseDetailsNodePrefix here, then filters by AddOnProcessState
					// instead of CaseType.
					comp.AddOnProcessState = int.Parse(nodeID.Substring(m_CaseDetailsNodePrefix.Length, nodeID.Length - m_CaseDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));
					comp.Load();

					CmdSwapView viewCommand;
					this.SwapView("uccTypes", this.PagePath + CaseDetailsPSPage, out viewCommand);
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
		}
		
		#endregion
		
		#region New Case Detail Type
		#endregion

		/// <summary>
		/// Reuses the cached milestone and clears it, or creates one and caches it. The cached
		/// object is then loaded with the milestone parsed from the node ID.
		/// </summary>
		private Result LoadCaseTypesForProcessState(string sProcessState, out bool bHandled)
		{
			Result result = Result.Success;
			bHandled = true;

			ICaseProcessState oPS = (ICaseProcessState) this.CompList.GetByID(m_CaseProcessState);
			if (oPS != null)
				oPS.Clear();
			else
			{
				oPS = (ICaseProcessState) ServerApplication.NewComponent(ProcessStateMoniker, null, base.CurrentUser);
				this.CompList.Add(oPS, m_CaseProcessState);
			}

			if (oPS != null)
			{
				int psKey = 1;
				// "PSAPTYPE_" is nine characters, so "PSAPTYPE_42" gives 42. Any other ID leaves
				// psKey at 1.
				if (sProcessState.StartsWith("PSAPTYPE_"))
					psKey = int.Parse(sProcessState.Substring(9));

				// A key of 1, whether it is the default or parsed, loads nothing, swaps no view
				// and returns Success.
				if(psKey != 1)
				{
					oPS.ProcessStateKey = psKey;
					result = oPS.LoadByKey();
					if (result.IsSuccess)
					{
						CmdSwapView viewCommand;
						SwapView("uccTypes", 
							this.PagePath + "/CaseWorkflowProcessManagerAppTypeGrid.ascx",
							out viewCommand);
					}
				}
			}
			return result;
		}

		#region Status Checks
		/// <summary>
		/// Adds a "Status Checks" leaf with ID "PSSTACHK_" plus the key, so 42 gives "PSSTACHK_42",
		/// gated on access check 2124. Unlike the details nodes, it folds the results of
		/// Page.AddCommand into rc.
		/// </summary>
		private Result AddStatusChecksNode(int ProcStateKey, string sNodeId) 
		{			
			Result rc = Result.Success;
			try
			{
				if (CurrentUser.HasAccess(2124))
				{
					TreeNodeWeb CaseTypesNode = new TreeNodeWeb("PSSTACHK_" + ProcStateKey.ToString() , "Status Checks");
					CaseTypesNode.IconUrl = "none";
					rc += Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, CaseTypesNode));			
					rc += Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "PSSTACHK_" + ProcStateKey.ToString()));
				}

			}
			catch ( Exception e )
			{
				OpenErrorBox ( e );
			}
			return rc ;			
		}

		/// <summary>
		/// Mirrors LoadCaseTypesForProcessState. The "PSSTACHK_" prefix is also nine characters, so
		/// the same Substring(9) applies, and key 1 again skips the load and the view swap.
		/// </summary>
		private Result LoadStatusChecksForProcessState(string sProcessState, out bool bHandled)
		{
			Result result = Result.Success;
			bHandled = true;

			ICaseProcessState oPS = (ICaseProcessState) this.CompList.GetByID(m_CaseProcessState);
			if (oPS != null)
				oPS.Clear();
			else
			{
				oPS = (ICaseProcessState) ServerApplication.NewComponent(ProcessStateMoniker, null, base.CurrentUser);
				this.CompList.Add(oPS, m_CaseProcessState);
			}

			if (oPS != null)
			{
				int psKey = 1;
				if (sProcessState.StartsWith("PSSTACHK_"))
					psKey = int.Parse(sProcessState.Substring(9));

				if(psKey != 1)
				{
					oPS.ProcessStateKey = psKey;
					result = oPS.LoadByKey();

					if (result.IsSuccess)
					{
						CmdSwapView viewCommand;
						SwapView("uccTypes", 
							PagePath + "/CaseWorkflowProcessManagerTabStatusCheck.ascx",
							out viewCommand);
					}
				}
			}
			return result;
		}

		#endregion

		#region Process State
		/// <summary>
		/// Prepares the cached milestone for an add and opens the modal window. With no tree
		/// selection it returns Success and does nothing.
		/// </summary>
		public Result OnCreateProcessState()
		{
			Result result = Result.Success;

			TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
			if(selectedNode == null)
				return result;			

			string oNodeName = selectedNode.ActionNodeId;	
				
			try
			{ 
				ICaseProcessState oPS = (ICaseProcessState) this.CompList.GetByID(m_CaseProcessState);
				if (oPS != null)
					oPS.Clear();
				else
				{
					oPS = (ICaseProcessState) Welririx.Core.ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
					this.CompList.Add(oPS, m_CaseProcessState);
				}
				// The case type key comes from the action node ID, with the same index-4-to-'@'
				// parse as PopulateProcessStates.
				oPS.CaseType.CaseTypeKey = int.Parse(oNodeName.Substring(4, oNodeName.IndexOf("@") - 4));									
				this.SaveStateValue("CurrentPage", "CaseWorkflowProcessManagerProcessState.aspx");
				// OnProcessStateSave reads this mode: "Add" makes it check for a duplicate code
				// before closing the window.
				this.SaveStateValue("CurrentMode", "Add");			
				result = OpenModalWindow(PagePath + "/CaseWorkflowProcessManagerProcessState.aspx", 800, 596, "Milestone");
			}
			catch ( Exception e )
			{
				OpenErrorBox ( e );
			}

			return result ;
		}

		/// <summary>
		/// Loads the selected milestone into the cached component and opens the same modal window
		/// in "Update" mode.
		/// </summary>
		public Result OnEditProcessState()
		{
			Result result = Result.Success;
			try
			{

				TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if(selectedNode == null)
					return result;			

				string oNodeName = selectedNode.ActionNodeId;

				ICaseProcessState oPS = (ICaseProcessState) this.CompList.GetByID(m_CaseProcessState);
				if (oPS == null)
				{
					oPS = (ICaseProcessState) ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
					if (oPS != null)
						this.CompList.Add(oPS, m_CaseProcessState);
				}
				if (oPS != null)
				{				
					string[] sPostion = oNodeName.Split('@');					
					oPS.Clear();

					// The ID is split on '@' as built by AddProcessStateCommands, so "PS@42" gives
					// key 42.
					oPS.ProcessStateKey	= int.Parse(sPostion[1]);

					result = oPS.LoadByKey();

					if(result.IsSuccess && result != Result.NoDataFound)
					{
						if (result.IsSuccess)
						{
							SaveStateValue("CurrentPage", "CaseWorkflowProcessManagerProcessState.aspx");
							SaveStateValue("CurrentMode", "Update");			
							result = this.OpenModalWindow(PagePath + "/CaseWorkflowProcessManagerProcessState.aspx", 800, 596, "Milestone");
						}

					}
					else
					{		
						// On a failed load or NoDataFound, the returned result keeps that load
						// outcome.
						this.OpenMessageBox("Failed to load the selected milestone");
					}
				}
			}
			catch ( Exception e )
			{
				OpenErrorBox ( e );
			}

			return result ;
		}


		/// <summary>
		/// Works on a new component, not the cached one, so a milestone open for editing is left
		/// untouched. The milestone is loaded first to confirm it exists.
		/// </summary>
		public Result OnDeleteProcessState()
		{
			Result result = Result.Success;
			try
			{
				TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if(selectedNode == null)
					return result;			

				string oNodeName = selectedNode.ActionNodeId;

				
				ICaseProcessState oPS = (ICaseProcessState) ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
				if (oPS != null)
				{
					string[] sPostion = oNodeName.Split('@');
					oPS.ProcessStateKey	= int.Parse(sPostion[1]);
					result = oPS.LoadByKey();

					if(result.IsSuccess && result != Result.NoDataFound)
					{
						// The delete runs inside a transaction. Only after the commit is the node
						// removed from the tree, so a failed delete leaves the tree as it was.
						oPS.BeginTransaction();
						result = oPS.Delete();
						if (result.IsSuccess)
						{
							oPS.CommitTransaction();
							Page.AddCommand(new CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID, oNodeName));
						}
						else
						{
							oPS.RollBackTransaction();
							if (result.Code == CaseProcessState.UsedAsDefaultNextState)	// Error Code for Fk constraint put in to stored procedure
							{
								OpenMessageBox("Milestone is being used as a default milestone.");
								// This case is reported to the user, and the method then returns
								// Success. Any other delete failure returns the failing result.
								result = Result.Success;
							}
							else
							{
								OpenMessageBox("Failed to delete the selected milestone.");
							}
						}
					}
					else
					{		
						OpenMessageBox("Milestone not found.");
					}
				}
			}
			catch ( Exception e )
			{
				OpenErrorBox ( e );
			}
		
			return result ;
		}
		
		/// <summary>
		/// Returns whatever CloseView reports.
		/// </summary>
		public Result OnProcessStateCancel()
		{
			// Cancel clears every cached component, not only the milestone being edited, and builds
			// fresh ones for the next action.
			this.CompList.Clear();
			SetDefaultValues();

			return CloseView();
		}

        /// <summary>
        /// Rejects a second Initial or Completed milestone within one case type, using the two
        /// checkboxes and the cached milestone. It returns true when there is no cached milestone,
        /// the case type component is null, or the case type has no data.
        /// </summary>
        private bool CheckProcessStateFlags()
        {
            bool rc = true;
            ICaseProcessState oPS = (ICaseProcessState)this.CompList.GetByID(m_CaseProcessState);
            if (oPS != null)
            {
                bool InitialProcessState = (bool)this.GetControlValue("cbInitialProcessState");
                bool CompletedProcessState = (bool)this.GetControlValue("cbCompletedProcessState");
                ICaseType CaseType = ServerApplication.NewComponent(CaseTypeMoniker, null, CurrentUser) as ICaseType;
                if (CaseType != null)
                {
                    Result result = Result.Success;
                    int iCT = oPS.CaseType.CaseTypeKey;
                    CaseType.CaseTypeKey = iCT;
                    CaseType.ProcessCollectionsRecursively = true;
                    // ProcessCollectionsRecursively is set before LoadByKey, and CaseProcessStates
                    // is iterated after it.
                    result = CaseType.LoadByKey();
                    if (!result.IsNoDataFound)
                    {
                        foreach (ICaseProcessState oCaseProcessState in CaseType.CaseProcessStates)
                        {
                            if (oCaseProcessState.IsCompletedProcessState)
                            {
                                // Comparing keys skips the milestone being saved. For example,
                                // saving key 7 as Completed passes if key 7 is the existing
                                // Completed milestone, but fails if key 9 is. The break stops at
                                // the first conflict, so only one message is shown.
                                if (CompletedProcessState && oCaseProcessState.ProcessStateKey != oPS.ProcessStateKey)
                                {
                                    OpenMessageBox("Case Type already has a Completed Milestone");
                                    rc = false;
                                    break;
                                }
                            }
                            if (oCaseProcessState.IsInitialProcessState)
                            {
                                if (InitialProcessState && oCaseProcessState.ProcessStateKey != oPS.ProcessStateKey)
                                {
                                    OpenMessageBox("Case Type already has an Initial Milestone");
                                    rc = false;
                                    break;
                                }
                            }

                        }
                    }
                }
            }
            return rc;

        }		

		/// <summary>
		/// Steps run in a fixed order: default next state, page validation, status code, flag
		/// check, next-state defaults, then the mode decision. Each early exit returns Success and
		/// leaves the modal window open.
		/// </summary>
		public Result OnProcessStateSave()
		{
			Result rc = Result.Success;
			Result chk = Result.Success;
			try
			{
				ICaseProcessState oPS = (ICaseProcessState)this.CompList.GetByID(m_CaseProcessState);
				if (oPS != null)
				{					
					// Next state
					oPS.DefaultNextState.CaseType = oPS.CaseType;
					oPS.DefaultNextState.LoadByID();
				}
				if (this.ValidatePageControls() && oPS != null)
				{
					// Status: cleared first, so that a changed code is looked up again
					oPS.CaseInfoStatus.Clear();
					oPS.CaseInfoStatus.Code = this.GetControlValue("ebCaseStatus").ToString();
					// Loaded only when not already loaded. An empty status code skips
					// ValidateStatusCode.
					if (! oPS.CaseInfoStatus.IsLoaded)
						oPS.CaseInfoStatus.Load();
					if (oPS.CaseInfoStatus.Code.Length > 0)
						chk = oPS.CaseType.ValidateStatusCode(oPS.CaseInfoStatus);

					if (!chk.IsSuccess)
					{
						// The message is shown against the status field, and rc is still Success
						// here.
						this.SetValidationMessage("ebCaseStatus", chk.Description);
						return rc;
					}


               if (CheckProcessStateFlags())
               {
                  if (oPS != null)
                  {
                     // Next state
                     if (this.GetFormulaString("ebNextStateFormula") == "")
                     {
                        oPS.NextStateFormula.Clear();
                        oPS.NextStateFormula.HandlerKey = 1;
                     }
                     if (((string)this.GetControlValue("ebDefaultNextState")) == "")
                     {
                        oPS.DefaultNextState.Clear();
                        oPS.DefaultNextState.ProcessStateKey = 1;
                     }
                  }

                  string sMode = (string)this.GetStateValue("CurrentMode");
                  // Update mode closes without the duplicate check below.
                  if (sMode == "Update")
                     return this.CloseModalView("UpdateProcessState");

                  string sProcessState = (string)this.GetControlValue("ebProcessState");
                  sProcessState = sProcessState.Trim();

                  ICaseProcessState oPS2 = (ICaseProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                  ICaseProcessState oPS3 = (ICaseProcessState)this.CompList.GetByID(m_CaseProcessState);

                  if (oPS2 != null && oPS3 != null)
                  {
                     oPS2.Code = sProcessState;
                     oPS2.CaseType.CaseTypeKey = oPS3.CaseType.CaseTypeKey;
                     // Looks for a milestone with the same trimmed code in the same case type.
                     // NoDataFound counts as success, so rc stays successful and the window closes
                     // as "AddProcessState". A found match shows a message and keeps the window
                     // open. Any other load failure is returned without closing.
                     rc = oPS2.Load();
                     if (rc.IsSuccess && rc != Result.NoDataFound)
                     {
                        this.OpenMessageBox("Milestone " + sProcessState + " already exists.");
                        return rc;
                     }
                  }

                  if (rc.IsSuccess)
                  {
                     rc = this.CloseModalView("AddProcessState");
                  }
               }
				}
			}
			catch ( Exception e )
			{
				OpenErrorBox ( e );
			}

			return rc;
		}

		/// <summary>
		/// Acts only when the cached milestone's Code is neither empty nor a single space and the
		/// grid name resolves.
		/// </summary>
		public Result OnCaseProcessStateRefreshGrid()
		{
			Result rc = Result.Success;

			ICaseProcessState	oPS = (ICaseProcessState) this.CompList.GetByID(m_CaseProcessState);
			if(oPS != null)
			{
				if (oPS.Code.Length > 0 && oPS.Code.CompareTo(" ") != 0)
				{
					string gridName = GetGridName("gCaseStatusChecks");
					if (gridName != null && gridName.Length > 0)
					{
						// Reloads the milestone and then its status checks. The grid is refreshed
						// even if a load fails, and rc reports the last load attempted.
						rc = oPS.LoadByKey();
						if (rc.IsSuccess)
							rc = oPS.ProcessStateStatusChecks.Load();

						GridState grid = (GridState) GetControlValueContaining(gridName);
						if (grid != null)
							grid.Refresh(true);
					}
				}
			}

			return rc;
		}

		#endregion
	}

}
