using System;
using System.Collections;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.AccessControl;

using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

using CDRCommonApplet;


namespace Welririx.CDR.CodeEnforcement
{
	#region CaseWorkflowManagerApplet Applet Class

	/// <summary>
	/// Summary description for Applet class CaseWorkflowManagerApplet.
	/// </summary>
	public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
	{
		#region Event Handlers

		/// <summary>
		///  Selecting to Create a New Inspection Detail Type (CaseType, Inspection Type and Detail Type) from the context menu in the
		///  left panel of Case Workflow Manager. The associated Inspection Type and Detail
		///  Type are not loaded on the CaseTypes.aspx at this stage.At this stage only
		///  CaseType level node is selected (InspectionType and DetailType have yet to be selected)
		///  Case type info is loaded for the right-hand side
		/// </summary>
		/// <returns></returns>
		public Result OnCreateInspectionDetailType() 
		{

			Result l_Result = Result.Success;

			SaveStateValue( "CurrentMode", "Add" );

			TreeSelectionState l_TreeState = GetControlValue(m_PROCESSMANAGER_TREE_ID)
				as TreeSelectionState;
            
			if( l_TreeState != null )
			{
				String l_strNodeKey = "";
				bool l_bIsActionNode = false;
				// NodeTypeMatch decides whether the tree selection is an action node in the
				// inspection details grid. If it fails, nothing else in this method runs.
				l_Result = NodeTypeMatch(l_TreeState,"gridInspectionDetails","gridColumn5",m_InspectionDetailsNodePrefix,out l_bIsActionNode);

				if (l_Result.IsSuccess)
				{
					if(l_bIsActionNode) //A node had been clicked earlier
					{
						l_strNodeKey = l_TreeState.ActionNodeId; //Gets the ActionNode ID selected from the Treeview (Grid)
					}
					else if (GetStateValue("DtlTypeNode") != null )
					{
						l_strNodeKey = GetStateValue("DtlTypeNode").ToString(); //Get the CaseTypeKey from the ViewState
					}

					// An empty key means there was neither an action node nor a saved
					// "DtlTypeNode". The request is reported as an error rather than parsed.
					if (l_strNodeKey.Length == 0) //Shouldnt be in Action Node (Grid) level or CaseType level because valid Key would not have been retrieved
					{
						l_Result += new Result(21L, ResultSeverity.Error, "Invalid Node Selection");
					}
					else
					{
						IInspectionDetailTypeCollection l_colInspectionDtlType = (IInspectionDetailTypeCollection)CompList.GetByID(m_INSPECTIONDETAILTYPECOLLECTION_ID);

						//Remove the existing InspectionDetailType - If last selection was already Create New
						if ( CompList.GetByID(m_INSPECTIONDETAILTYPE_ID) != null )
						{
							CompList.RemoveByID(m_INSPECTIONDETAILTYPE_ID); 
						}

						IInspectionDetailType l_InspDeatilType = (IInspectionDetailType)NewComponent( InspectionDetailTypeMoniker );
						if ( l_InspDeatilType != null )
						{
							//Load the new InspectionDetailType in the CompList
							CompList.Add(l_InspDeatilType,m_INSPECTIONDETAILTYPE_ID);
						}

						//Call the inspection detail type applet passing the parameters for collection of InspectionDetailTypes and new IsnpectionDetailType
						ArrayList l_arrList = new ArrayList(3);

						l_arrList.Add(l_colInspectionDtlType);
						l_arrList.Add(l_InspDeatilType);
						l_arrList.Add("Add");

						if ( l_strNodeKey.EndsWith(m_ProcessStateNodeSuffix) )
						{
							// The node key has the form prefix + key + suffix, so the key is the
							// text between them. For example, with prefix "P_" and suffix "_S",
							// the key "P_42_S" yields 42. A non-numeric middle makes Int32.Parse
							// throw, and nothing in this method catches it.
							Int32 l_AddOnProcessStateKey = Int32.Parse(l_strNodeKey.Substring(m_InspectionDetailsNodePrefix.Length,
								l_strNodeKey.Length - m_InspectionDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));
							// If NewComponent returned null, l_InspDeatilType is null here and
							// this dereference throws.
							l_InspDeatilType.InspectionType.AddOnProcessState.ProcessStateKey = l_AddOnProcessStateKey;
							l_Result += l_InspDeatilType.InspectionType.AddOnProcessState.LoadByKey();
							CallChildApplet(InspectionDetailAppletMoniker, new EventDelegate(UpdateInspectionDetailsGrid), l_arrList);
						}
						else
						{
							// Any key that does not end with the process-state suffix is treated
							// as a case type node. Its length is then trimmed by
							// m_CaseTypeNodeSuffix.Length.
							Int32 l_CaseTypeKey = Int32.Parse(l_strNodeKey.Substring(m_InspectionDetailsNodePrefix.Length,
								l_strNodeKey.Length - m_InspectionDetailsNodePrefix.Length - m_CaseTypeNodeSuffix.Length));
							l_InspDeatilType.InspectionType.CaseType.CaseTypeKey = l_CaseTypeKey;
							l_Result += l_InspDeatilType.InspectionType.CaseType.LoadByKey();
							CallChildApplet(InspectionDetailAppletMoniker, new EventDelegate(UpdateInspectionDetailsGrid), l_arrList);
						}
					}
				}				
			}
			return l_Result;
		}

		/// <summary>
		///  Refresh the Inspection Detail Grid (on the CaseTypes.aspx) after adding a new Inspection Detail Type
		/// </summary>
		/// <param name="val"></param>
		public Result UpdateInspectionDetailsGrid (params Object[] val)
		{		
			Result l_Result = Result.Success;

			// The grid may be absent from the current view, and in that case the refresh is
			// skipped.
			GridState l_InspectionDtlsGrid = FindGridState("gridInspectionDetails");
			if(l_InspectionDtlsGrid != null)
			
				l_InspectionDtlsGrid.Refresh(true);
			 

			return l_Result;		
		}

		/// <summary>
		///  Refresh the Hearing Detail Grid (on the CaseTypes.aspx) after adding a new Hearing Detail Type
		/// </summary>
		/// <param name="val"></param>
		public Result UpdateHearingDetailsGrid (params Object[] val)
		{		
			Result l_Result = Result.Success;

			GridState l_HearingDtlsGrid = FindGridState("gridHearingDetails");
			
			if(l_HearingDtlsGrid != null)
			 
				l_HearingDtlsGrid.Refresh(true);

			return l_Result;		
		}


		/// <summary>
		///  Selecting an existing Inspection Detail Type (CaseType, Inspection Type and Detail Type) from the context menu in the
		///  left panel of Case Workflow Manager. The associated CaseType,  Inspection Type and Detail
		///  Type are loaded on the CaseTypes.aspx
		///  Case type info is loaded for the right-hand side
		/// </summary>
		/// <param name="inspectionDetailTypeKey"></param>
		/// <returns></returns>
		public Result OnEditInspectionDetailType(Int32 inspectionDetailTypeKey)
		{

			Result l_Result = Result.Success;
			bool bFound = false;

			SaveStateValue("CurrentMode","Update");

			IInspectionDetailTypeCollection l_colInspectionDtlType = (IInspectionDetailTypeCollection)CompList.GetByID(m_INSPECTIONDETAILTYPECOLLECTION_ID);

			IInspectionDetailType l_InspDeatilType = null;	// this is what I need to find

			// This is a linear search by key. If the key is not in the collection, nothing is
			// opened and Success is still returned.
			foreach (IInspectionDetailType l_typInspDt in l_colInspectionDtlType)
			{
				if(l_typInspDt.InspectionDetailTypeKey == inspectionDetailTypeKey)
				{
					l_InspDeatilType = l_typInspDt;
					bFound = true;
					break;
				}

			}
			if(bFound)
			{
				//Call the inspection detail type applet passing the parameters for collection of InspectionDetailTypes and the selected IsnpectionDetailTypes
				ArrayList l_arrList = new ArrayList(3);

				l_arrList.Add(l_colInspectionDtlType);
				l_arrList.Add(l_InspDeatilType);
				l_arrList.Add("Update");

				CallChildApplet(InspectionDetailAppletMoniker, new EventDelegate(UpdateInspectionDetailsGrid), l_arrList);
			}


			return l_Result;
		}

		/// <summary>
		///  Selecting an existing Hearing Detail Type (CaseType, Hearing Type and Detail Type) from the context menu in the
		///  left panel of Case Workflow Manager. The associated CaseType, Hearing Type and Detail
		///  Type are loaded on the CaseTypes.aspx
		///  Case type info is loaded for the right-hand side
		/// </summary>
		/// <param name="hearingDetailTypeKey"></param>
		/// <returns></returns>
		public Result OnEditHearingDetailType(Int32 hearingDetailTypeKey)
		{

			Result l_Result = Result.Success;
			bool bFound = false;

			SaveStateValue("CurrentMode","Update");

			IHearingDetailTypeCollection l_colHearingDtlType = (IHearingDetailTypeCollection)CompList.GetByID(m_HEARINGDETAILTYPECOLLECTION_ID);

			IHearingDetailType l_HearingDeatilType = null;	// this is what I need to find

			// A hearing detail type key that is not found leaves the child applet unopened, and
			// the method still returns Success.
			foreach (IHearingDetailType l_typHearingDt in l_colHearingDtlType)
			{
				if(l_typHearingDt.HearingDetailTypeKey == hearingDetailTypeKey)
				{
					l_HearingDeatilType = l_typHearingDt;
					bFound = true;
					break;
				}

			}
			if(bFound)
			{
				//Call the hearing detail type applet passing the parameters for collection of HearingDetailTypes and the selected HearingDetailType
				ArrayList l_arrList = new ArrayList(3);

				l_arrList.Add(l_colHearingDtlType);
				l_arrList.Add(l_HearingDeatilType);
				l_arrList.Add("Update");

				CallChildApplet(HearingDetailAppletMoniker, new EventDelegate(UpdateHearingDetailsGrid), l_arrList);
			}


			return l_Result;
		}


		/// <summary>
		///  Selecting to Create a New Hearing Detail Type (CaseType, Hearing Type and Detail Type) from the context menu in the
		///  left panel of Case Workflow Manager. The associated Hearing Type and Detail
		///  Type are not loaded on the CaseTypes.aspx at this stage.At this stage only
		///  CaseType level node is selected (HearingType and DetailType have yet to be selected)
		///  Case type info is loaded for the right-hand side
		/// </summary>
		/// <returns></returns>
		public Result OnCreateHearingDetailType() 
		{

			Result l_Result = Result.Success;

			SaveStateValue( "CurrentMode", "Add" );

			TreeSelectionState l_TreeState = GetControlValue(m_PROCESSMANAGER_TREE_ID)
				as TreeSelectionState;

			if( l_TreeState != null )
			{
				String l_strNodeKey = "";
				bool l_bIsActionNode = false;
				l_Result = NodeTypeMatch(l_TreeState,"gridHearingDetails","gridColumn5",m_HearingDetailsNodePrefix,out l_bIsActionNode); 

				if (l_Result.IsSuccess)
				{
					if(l_bIsActionNode) //A node had been clicked earlier
					{
						l_strNodeKey = l_TreeState.ActionNodeId; //Gets the ActionNode ID selected from the Treeview (Grid)
					}
					else if (GetStateValue("DtlTypeNode") != null )
					{
						l_strNodeKey = GetStateValue("DtlTypeNode").ToString(); //Get the CaseTypeKey from the ViewState
					}

					if (l_strNodeKey.Length == 0) //Shouldnt be in Action Node (Grid) level or CaseType level because valid Key would not have been retrieved
					{
						l_Result += new Result(21L, ResultSeverity.Error, "Invalid Node Selection");
					}
					else
					{
						IHearingDetailTypeCollection l_colHearingDtlType = (IHearingDetailTypeCollection)CompList.GetByID(m_HEARINGDETAILTYPECOLLECTION_ID);

						//Remove the existing HearingDetailType - If last selection was already Create New
						if ( CompList.GetByID(m_HEARINGDETAILTYPE_ID) != null )
						{
							CompList.RemoveByID(m_HEARINGDETAILTYPE_ID); 
						}

						IHearingDetailType l_HearingDeatilType = (IHearingDetailType)NewComponent( HearingDetailTypeMoniker );
						if ( l_HearingDeatilType != null )
						{
							//Load the new HearingDetailType in the CompList
							CompList.Add(l_HearingDeatilType,m_HEARINGDETAILTYPE_ID);
						}
					
						//Call the hearing detail type applet passing the parameters for collection of HearingDetailTypes and new HearingDetailType
						ArrayList l_arrList = new ArrayList(3);

						l_arrList.Add(l_colHearingDtlType);
						l_arrList.Add(l_HearingDeatilType);
						l_arrList.Add("Add");

						if ( l_strNodeKey.EndsWith(m_ProcessStateNodeSuffix) )
						{
							// Same key layout as the inspection case: the prefix and the
							// process-state suffix are stripped, and the middle is parsed as the
							// add-on process state key.
							Int32 l_AddOnProcessStateKey = Int32.Parse(l_strNodeKey.Substring(m_HearingDetailsNodePrefix.Length,
								l_strNodeKey.Length - m_HearingDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));
							l_HearingDeatilType.HearingType.AddOnProcessState.ProcessStateKey = l_AddOnProcessStateKey;
							l_Result += l_HearingDeatilType.HearingType.AddOnProcessState.LoadByKey();
							CallChildApplet(HearingDetailAppletMoniker, new EventDelegate(UpdateHearingDetailsGrid), l_arrList);
						}
						else
						{
							Int32 l_CaseTypeKey = Int32.Parse(l_strNodeKey.Substring(m_HearingDetailsNodePrefix.Length,
								l_strNodeKey.Length - m_HearingDetailsNodePrefix.Length - m_CaseTypeNodeSuffix.Length));
							l_HearingDeatilType.HearingType.CaseType.CaseTypeKey = l_CaseTypeKey;
							l_Result += l_HearingDeatilType.HearingType.CaseType.LoadByKey();
							CallChildApplet(HearingDetailAppletMoniker, new EventDelegate(UpdateHearingDetailsGrid), l_arrList);
						}
					}
				}				
			}
			return l_Result;
		}


		/// <summary>
		///  Deletes the selected hearing detail type row and its access group
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public Result OnDeleteHearingDetailType(params Object[] obj)
		{
			Result l_objResult = Result.Success;

			GridState l_objGridState = (GridState) GetControlValueContaining("gridHearingDetails");

			if(l_objGridState != null)
			{
				IHearingDetailType l_objHearingDetailType = 
					(IHearingDetailType)NewComponent(HearingDetailTypeMoniker);

				IAccessGroup l_objAccessGrp = 
					(IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");

				if (l_objHearingDetailType != null && l_objAccessGrp != null)
				{

					// The detail types are loaded before the rows are deleted, because the access
					// group keys can no longer be read once the rows are gone.
					int[] l_iAccessGrpKeys = new int[l_objGridState.DeletedKeys.Count];
					for (int i = 0; i < l_iAccessGrpKeys.Length; i++)
					{
						l_objHearingDetailType.PrimaryKey = l_objGridState.DeletedKeys[i];
						l_objHearingDetailType.LoadByKey();
						l_iAccessGrpKeys[i] = l_objHearingDetailType.AccessItem.AccessGroup.AccessGroupKey;
					}

					l_objResult = DeleteGridRows(l_objGridState, m_HEARINGDETAILTYPECOLLECTION_ID);

					foreach (int l_iAccessGrpKey in l_iAccessGrpKeys)
						if (l_objResult.IsSuccess)
							l_objResult = l_objAccessGrp.DeleteAccessGrp(l_iAccessGrpKey);
				}
			}
			return l_objResult;
		}


		/// <summary>
		/// Deletes the selected inspection detail type row and its access group
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public Result OnDeleteInspectionDetailType(params Object[] obj)
		{
			Result l_objResult = Result.Success;

			GridState l_objGridState = (GridState) GetControlValueContaining("gridInspectionDetails");

			if(l_objGridState != null)
			{
				IInspectionDetailType l_objInspectionDetailType = 
					(IInspectionDetailType)NewComponent(InspectionDetailTypeMoniker);
				
				IAccessGroup l_objAccessGrp = 
					(IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");

				if (l_objInspectionDetailType != null && l_objAccessGrp != null)
				{

					int[] l_iAccessGrpKeys = new int[l_objGridState.DeletedKeys.Count];
					for (int i = 0; i < l_iAccessGrpKeys.Length; i++)
					{
						l_objInspectionDetailType.PrimaryKey = l_objGridState.DeletedKeys[i];
						l_objInspectionDetailType.LoadByKey();
						l_iAccessGrpKeys[i] = l_objInspectionDetailType.AccessItem.AccessGroup.AccessGroupKey;
					}

					l_objResult = DeleteGridRows(l_objGridState, m_INSPECTIONDETAILTYPECOLLECTION_ID);

					foreach (int l_iAccessGrpKey in l_iAccessGrpKeys)
						if (l_objResult.IsSuccess)
							l_objResult = l_objAccessGrp.DeleteAccessGrp(l_iAccessGrpKey);
				}
			}
			return l_objResult;
		}

		/// <summary>
		///  Deletes the selected case detail type row and its access group
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public Result OnDeleteCaseDetailType(params Object[] obj)
		{
			Result l_objResult = Result.Success;

			GridState l_objGridState = (GridState) GetControlValueContaining("gridCaseDetails");

			if(l_objGridState != null)
			{
				ICaseDetailType l_objCaseDetailType = 
					(ICaseDetailType)NewComponent(CaseDetailTypeMoniker);
				
				IAccessGroup l_objAccessGrp = 
					(IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");

				if (l_objCaseDetailType != null && l_objAccessGrp != null)
				{

					// The case detail types are read before DeleteGridRows so that their access
					// group keys are still available afterwards.
					int[] l_iAccessGrpKeys = new int[l_objGridState.DeletedKeys.Count];
					for (int i = 0; i < l_iAccessGrpKeys.Length; i++)
					{
						l_objCaseDetailType.PrimaryKey = l_objGridState.DeletedKeys[i];
						l_objCaseDetailType.LoadByKey();
						l_iAccessGrpKeys[i] = l_objCaseDetailType.AccessItem.AccessGroup.AccessGroupKey;
					}

					l_objResult = DeleteGridRows(l_objGridState, m_CASEDETAILTYPECOLLECTION_ID);

					foreach (int l_iAccessGrpKey in l_iAccessGrpKeys)
						if (l_objResult.IsSuccess)
							l_objResult = l_objAccessGrp.DeleteAccessGrp(l_iAccessGrpKey);
				}
			}
			return l_objResult;
		}

		#endregion

		#region Processmanager Applet related controls. All these commands are executed for both Inspection and Case workflow Manager

		/// <summary>
		/// To add the new Initial Deposit Node
		/// </summary>
		private Result AddInitialDepositNode(int parentNodeKey,
			DetailsParentNodeType parentNodeType,string parentNodeID)
		{
			Result l_result = Result.Success;

			try
			{
				if (CurrentUser.HasAccess((int) ProcessManagerSecurity.AddImportApps))
				{
					string newNodeId = null;

					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						int l_iProcessStateKey;
						Int32 l_CaseTypeKey;

						// The process-state parent ID is parsed as three leading characters, then
						// the process state key up to "*", then the case type key up to "@". For
						// example "abc12*34@..." yields process state key 12 and case type key 34.
						// An ID without "*" or "@" makes Substring or Int32.Parse throw, which the
						// catch below reports through OpenErrorBox.
						l_iProcessStateKey = Int32.Parse(parentNodeID.Substring(3,parentNodeID.IndexOf("*") - 3));
						Int32 l_LabelStartPositionIndex = parentNodeID.IndexOf("*") + 1;				
						l_CaseTypeKey = Int32.Parse(parentNodeID.Substring(l_LabelStartPositionIndex,
							parentNodeID.IndexOf("@") - l_LabelStartPositionIndex));

						// The new node ID carries both keys as prefix + processStateKey + "*" +
						// caseTypeKey + process-state suffix, so LoadInitialDepositFeeGrid can
						// recover them when the node is selected. Keep the two formats in step.
						newNodeId = m_INITIALDEPOSITPREFIX + l_iProcessStateKey.ToString() + "*" + l_CaseTypeKey.ToString() + m_ProcessStateNodeSuffix;
					}
					else if(parentNodeType == DetailsParentNodeType.CaseTypeNode)
					{
						// Under a case type node only the case type key is embedded, between the
						// prefix and the case type suffix. LoadInitialDepositFeeGrid strips both
						// to parse it back.
						newNodeId = m_INITIALDEPOSITPREFIX + parentNodeKey + m_CaseTypeNodeSuffix;
					}
				
					// If parentNodeType is neither ProcessStateNode nor CaseTypeNode, newNodeId is
					// still null at this point and is passed on as the node ID.
					TreeNodeWeb newTreeNode = new TreeNodeWeb(newNodeId,
						m_InitialDeposit);

					newTreeNode.IconUrl = @"none";

					Page.AddCommand(new CmdAddTreeNode
						(m_PROCESSMANAGER_TREE_ID,
						parentNodeID,newTreeNode,false));
					// This marks the new node as a leaf, so the tree does not offer to expand it.
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID,
						newNodeId));
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return l_result;
		}


		/// <summary>
		/// To add the new Additional Deposit Node
		/// </summary>
		private Result AddAdditionalDepositNode(int parentNodeKey,
			DetailsParentNodeType parentNodeType,string parentNodeID)
		{
			Result l_result = Result.Success;

			try
			{
				if (CurrentUser.HasAccess((int) ProcessManagerSecurity.AddImportApps))
				{
					string newNodeId = null;

					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						int l_iProcessStateKey;
						Int32 l_CaseTypeKey;

						l_iProcessStateKey = Int32.Parse(parentNodeID.Substring(3,parentNodeID.IndexOf("*") - 3));
						Int32 l_LabelStartPositionIndex = parentNodeID.IndexOf("*") + 1;				
						l_CaseTypeKey = Int32.Parse(parentNodeID.Substring(l_LabelStartPositionIndex,
							parentNodeID.IndexOf("@") - l_LabelStartPositionIndex));

						newNodeId = m_ADDITIONALDEPOSITPREFIX + l_iProcessStateKey.ToString() + "*" + l_CaseTypeKey.ToString() + m_ProcessStateNodeSuffix;
					}
					else if(parentNodeType == DetailsParentNodeType.CaseTypeNode)
					{
						newNodeId = m_ADDITIONALDEPOSITPREFIX + parentNodeKey + m_CaseTypeNodeSuffix;
					}
				
					TreeNodeWeb newTreeNode = new TreeNodeWeb(newNodeId,
						m_AdditionalDeposit);

					newTreeNode.IconUrl = @"none";

					Page.AddCommand(new CmdAddTreeNode
						(m_PROCESSMANAGER_TREE_ID,
						parentNodeID,newTreeNode,false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID,
						newNodeId));
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return l_result;
		}

		/// <summary>
		/// To add the new At Cost Node
		/// </summary>
		private Result AddAtCostNode(int parentNodeKey,
			DetailsParentNodeType parentNodeType,string parentNodeID)
		{
			Result l_result = Result.Success;

			try
			{
				if (CurrentUser.HasAccess((int) ProcessManagerSecurity.AddImportApps))
				{
					string newNodeId = null;

					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						int l_iProcessStateKey;
						Int32 l_CaseTypeKey;

						l_iProcessStateKey = Int32.Parse(parentNodeID.Substring(3,parentNodeID.IndexOf("*") - 3));
						Int32 l_LabelStartPositionIndex = parentNodeID.IndexOf("*") + 1;				
						l_CaseTypeKey = Int32.Parse(parentNodeID.Substring(l_LabelStartPositionIndex,
							parentNodeID.IndexOf("@") - l_LabelStartPositionIndex));

						newNodeId = m_ATCOSTPREFIX + l_iProcessStateKey.ToString() + "*" + l_CaseTypeKey.ToString() + m_ProcessStateNodeSuffix;
					}
					else if(parentNodeType == DetailsParentNodeType.CaseTypeNode)
					{
						newNodeId = m_ATCOSTPREFIX + parentNodeKey + m_CaseTypeNodeSuffix;
					}
				
					TreeNodeWeb newTreeNode = new TreeNodeWeb(newNodeId,
						m_AtCost);

					newTreeNode.IconUrl = @"none";

					Page.AddCommand(new CmdAddTreeNode
						(m_PROCESSMANAGER_TREE_ID,
						parentNodeID,newTreeNode,false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID,
						newNodeId));
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return l_result;
		}

		/// <summary>
		/// To add the new Regular Fee Node
		/// </summary>
		private Result AddRegularNode(int parentNodeKey,
			DetailsParentNodeType parentNodeType,string parentNodeID)
		{
			Result l_result = Result.Success;

			try
			{
				if (CurrentUser.HasAccess((int) ProcessManagerSecurity.AddImportApps))
				{
					string newNodeId = null;

					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						int l_iProcessStateKey;
						Int32 l_CaseTypeKey;

						l_iProcessStateKey = Int32.Parse(parentNodeID.Substring(3,parentNodeID.IndexOf("*") - 3));
						Int32 l_LabelStartPositionIndex = parentNodeID.IndexOf("*") + 1;				
						l_CaseTypeKey = Int32.Parse(parentNodeID.Substring(l_LabelStartPositionIndex,
							parentNodeID.IndexOf("@") - l_LabelStartPositionIndex));

						newNodeId = m_REGULARPREFIX + l_iProcessStateKey.ToString() + "*" + l_CaseTypeKey.ToString() + m_ProcessStateNodeSuffix;
					}
					else if(parentNodeType == DetailsParentNodeType.CaseTypeNode)
					{
						newNodeId = m_REGULARPREFIX + parentNodeKey + m_CaseTypeNodeSuffix;
					}
				
					TreeNodeWeb newTreeNode = new TreeNodeWeb(newNodeId,
						m_Regular);

					newTreeNode.IconUrl = @"none";

					Page.AddCommand(new CmdAddTreeNode
						(m_PROCESSMANAGER_TREE_ID,
						parentNodeID,newTreeNode,false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID,
						newNodeId));
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return l_result;
		}

		/// <summary>
		/// loads the case type fee types and 
		/// embeds the initial deposit fee grid into the swap viewer
		/// </summary>
		private void LoadInitialDepositFeeGrid(string nodeID, out bool bHandled)
		{
			try
			{
				ICaseType l_InspectionType = null;

				l_InspectionType = (ICaseType)CompList.GetByID(m_AppTypeCompId);

				if (l_InspectionType != null)
				{
					l_InspectionType.Clear();
					if(nodeID.EndsWith(m_CaseTypeNodeSuffix))
					{			
						Int32 l_InspectionTypeKey = Int32.Parse(nodeID.Substring(m_INITIALDEPOSITPREFIX.Length,
							nodeID.Length - m_INITIALDEPOSITPREFIX.Length - m_CaseTypeNodeSuffix.Length));
						l_InspectionType.CaseTypeKey = l_InspectionTypeKey;
						l_InspectionType.LoadByKey();
						l_InspectionType.FeeTypes.Load();
						CmdSwapView l_cmdSwapView;
						SwapView ("uccTypes", PagePath + "/CaseInitialDepositTypesGrid.ascx", out l_cmdSwapView);
						bHandled = true;
					}
					else if(nodeID.EndsWith(m_ProcessStateNodeSuffix))
					{			
						// The process state key starts at a fixed offset of 15 rather than at
						// m_INITIALDEPOSITPREFIX.Length. This only parses correctly when the
						// prefix that AddInitialDepositNode wrote is exactly 15 characters long.
						Int32 l_iAddOnProcessStateKey = Int32.Parse(nodeID.Substring(15,
							nodeID.IndexOf("*") - 15));
					
						Int32 l_LabelStartPositionIndex = nodeID.IndexOf("*") + 1;				
						Int32 l_CaseTypeKey = Int32.Parse(nodeID.Substring(l_LabelStartPositionIndex,
							nodeID.IndexOf("@") - l_LabelStartPositionIndex));

						l_InspectionType.CaseTypeKey = l_CaseTypeKey;
						// Here Load() is used instead of LoadByKey(). AddOnProcessState is set
						// before FeeTypes.Load() so the grid shows the fee types for that process
						// state.
						l_InspectionType.Load();
						l_InspectionType.FeeTypes.AddOnProcessState = l_iAddOnProcessStateKey;
						l_InspectionType.FeeTypes.Load();
						CmdSwapView l_cmdSwapView;
						SwapView ("uccTypes", PagePath + "/CaseInitialDepositTypesGridMileStone.ascx", out l_cmdSwapView);
						bHandled = true;
					}
				}			
			}
			catch (Exception l_objException)
			{
				OpenErrorBox(l_objException);
			}

			// bHandled is set on every path, including the path where the case type component is
			// missing or an exception was caught. The caller therefore never goes on to try
			// another handler for this node.
			bHandled = true;
		}

		/// <summary>
		/// loads the case type fee types and 
		/// embeds the additional deposit fee grid into the swap viewer
		/// </summary>
		private void LoadAdditionalDepositFeeGrid(string nodeID, out bool bHandled)
		{
			try
			{
				ICaseType l_InspectionType = null;

				l_InspectionType = (ICaseType)CompList.GetByID(m_AppTypeCompId);

				if (l_InspectionType != null)
				{
					l_InspectionType.Clear();
					if(nodeID.EndsWith(m_CaseTypeNodeSuffix))
					{			
						Int32 l_InspectionTypeKey = Int32.Parse(nodeID.Substring(m_ADDITIONALDEPOSITPREFIX.Length,
							nodeID.Length - m_ADDITIONALDEPOSITPREFIX.Length - m_CaseTypeNodeSuffix.Length));
						l_InspectionType.CaseTypeKey = l_InspectionTypeKey;
						l_InspectionType.LoadByKey();
						l_InspectionType.FeeTypes.Load();
						CmdSwapView l_cmdSwapView;
						SwapView ("uccTypes", PagePath + "/CaseAdditionalDepositFeeTypeGrid.ascx", out l_cmdSwapView);
						bHandled = true;
					}
					else if(nodeID.EndsWith(m_ProcessStateNodeSuffix))
					{			
						// The fixed offset 18 must equal the length of the additional deposit
						// prefix, or the process state key will be misparsed.
						Int32 l_iAddOnProcessStateKey = Int32.Parse(nodeID.Substring(18,
							nodeID.IndexOf("*") - 18));
					
						Int32 l_LabelStartPositionIndex = nodeID.IndexOf("*") + 1;				
						Int32 l_CaseTypeKey = Int32.Parse(nodeID.Substring(l_LabelStartPositionIndex,
							nodeID.IndexOf("@") - l_LabelStartPositionIndex));

						l_InspectionType.CaseTypeKey = l_CaseTypeKey;
						l_InspectionType.Load();
						l_InspectionType.FeeTypes.AddOnProcessState = l_iAddOnProcessStateKey;
						l_InspectionType.FeeTypes.Load();
						CmdSwapView l_cmdSwapView;
						SwapView ("uccTypes", PagePath + "/CaseAdditionalDepositFeeTypeGridMileStone.ascx", out l_cmdSwapView);
						bHandled = true;
					}
				}			
			}
			catch (Exception l_objException)
			{
				OpenErrorBox(l_objException);
			}

			bHandled = true;
		}

		/// <summary>
		/// loads the case type fee types and 
		/// embeds the at cost fee grid into the swap viewer
		/// </summary>
		private void LoadAtCostFeeGrid(string nodeID, out bool bHandled)
		{
			try
			{
				ICaseType l_InspectionType = null;

				l_InspectionType = (ICaseType)CompList.GetByID(m_AppTypeCompId);

				if (l_InspectionType != null)
				{
					l_InspectionType.Clear();
					if(nodeID.EndsWith(m_CaseTypeNodeSuffix))
					{			
						Int32 l_InspectionTypeKey = Int32.Parse(nodeID.Substring(m_ATCOSTPREFIX.Length,
							nodeID.Length - m_ATCOSTPREFIX.Length - m_CaseTypeNodeSuffix.Length));
						l_InspectionType.CaseTypeKey = l_InspectionTypeKey;
						l_InspectionType.LoadByKey();
						l_InspectionType.FeeTypes.Load();
						CmdSwapView l_cmdSwapView;
						SwapView ("uccTypes", PagePath + "/CaseAtCostFeeTypeGrid.ascx", out l_cmdSwapView);
						bHandled = true;
					}
					else if(nodeID.EndsWith(m_ProcessStateNodeSuffix))
					{			
						// The fixed offset 7 must equal the length of the at-cost prefix.
						Int32 l_iAddOnProcessStateKey = Int32.Parse(nodeID.Substring(7,
							nodeID.IndexOf("*") - 7));
					
						Int32 l_LabelStartPositionIndex = nodeID.IndexOf("*") + 1;				
						Int32 l_CaseTypeKey = Int32.Parse(nodeID.Substring(l_LabelStartPositionIndex,
							nodeID.IndexOf("@") - l_LabelStartPositionIndex));

						l_InspectionType.CaseTypeKey = l_CaseTypeKey;
						l_InspectionType.Load();
						l_InspectionType.FeeTypes.AddOnProcessState = l_iAddOnProcessStateKey;
						l_InspectionType.FeeTypes.Load();
						CmdSwapView l_cmdSwapView;
						SwapView ("uccTypes", PagePath + "/CaseAtCostFeeTypeGridMileStone.ascx", out l_cmdSwapView);
						bHandled = true;
					}
				}			
			}
			catch (Exception l_objException)
			{
				OpenErrorBox(l_objException);
			}

			bHandled = true;
		}

		/// <summary>
		/// loads the case type fee types and 
		/// embeds the regular fee grid into the swap viewer
		/// </summary>
		private void LoadRegularFeeGrid(string nodeID, out bool bHandled)
		{
			try
			{
				ICaseType l_InspectionType = null;

				l_InspectionType = (ICaseType)CompList.GetByID(m_AppTypeCompId);

				if (l_InspectionType != null)
				{
					l_InspectionType.Clear();
					if(nodeID.EndsWith(m_CaseTypeNodeSuffix))
					{			
						Int32 l_InspectionTypeKey = Int32.Parse(nodeID.Substring(m_REGULARPREFIX.Length,
							nodeID.Length - m_REGULARPREFIX.Length - m_CaseTypeNodeSuffix.Length));
						l_InspectionType.CaseTypeKey = l_InspectionTypeKey;
						l_InspectionType.LoadByKey();
						l_InspectionType.FeeTypes.Load();
						CmdSwapView l_cmdSwapView;
						SwapView ("uccTypes", PagePath + "/CaseRegularFeeTypeGrid.ascx", out l_cmdSwapView);
						bHandled = true;
					}
					else if(nodeID.EndsWith(m_ProcessStateNodeSuffix))
					{			
						// The fixed offset 8 must equal the length of the regular fee prefix.
						Int32 l_iAddOnProcessStateKey = Int32.Parse(nodeID.Substring(8,
							nodeID.IndexOf("*") - 8));
					
						Int32 l_LabelStartPositionIndex = nodeID.IndexOf("*") + 1;				
						Int32 l_CaseTypeKey = Int32.Parse(nodeID.Substring(l_LabelStartPositionIndex,
							nodeID.IndexOf("@") - l_LabelStartPositionIndex));

						l_InspectionType.CaseTypeKey = l_CaseTypeKey;
						l_InspectionType.Load();
						l_InspectionType.FeeTypes.AddOnProcessState = l_iAddOnProcessStateKey;
						l_InspectionType.FeeTypes.Load();
						CmdSwapView l_cmdSwapView;
						SwapView ("uccTypes", PagePath + "/CaseRegularFeeTypeGridMileStone.ascx", out l_cmdSwapView);
						bHandled = true;
					}
				}			
			}
			catch (Exception l_objException)
			{
				OpenErrorBox(l_objException);
			}

			bHandled = true;
		}

		/// <summary>
		///  swaps the minimum balance view to the quantity or formula
		///  control depending on the selected minimum balance option
		/// </summary>
		public void OnFeeMinBalanceSelect()
		{
			string l_key = null;
			string l_val = null;

			IDictionaryEnumerator l_enumerator = VContext.ControlValues.GetEnumerator();
			if (l_enumerator != null)
			{
				while(l_enumerator.MoveNext()) 
				{
					l_key = l_enumerator.Key.ToString();
					// Control IDs are matched by suffix because the dropdown's full key carries
					// its container's prefix. Only the first matching "ddMinBalance" entry is
					// examined.
					if (l_key.EndsWith("ddMinBalance"))
					{
						l_val = l_enumerator.Value.ToString();
						if (l_val.CompareTo("QtyDecimalValue") == 0)
						{
							SwapView ("uccMinBal", PagePath + @"/CaseFeeInitialValueMinBalanceQty.ascx");
							return;
						}
						else if (l_val.CompareTo("QtyCalculationID") == 0)
						{
							SwapView ("uccMinBal", PagePath + @"/CaseFeeInitialValueMinBalanceFormula.ascx");
							return;
						}
						else 
							break;
					}
				}
			}
		}

		#endregion

		#region Initial deposit related controls
		/// <summary>
		/// Called from the OnLoad of the most of the case initial deposit aspx pages.
		/// sets certain properties of controls on these aspx pages based on whether AddOn Processes are configured
		/// </summary>
		/// <param name="bAddOn"></param>
		private Result InitialLoadInitialDepositFeeSetup(bool bAddOn)
		{
			Result result = Result.Success;

			result += DisableAddOn();
			
			// The delinquency-exempt checkbox is shown only when the "CDR Billing" server license
			// is purchased. Otherwise it keeps its default visibility.
			if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
			{
				// The "as" cast yields null when the page is not a CaseFeeInitialDeposit, and
				// FindControl would then throw.
				CaseFeeInitialDeposit l_CaseFeeInitialDeposit = Page as CaseFeeInitialDeposit;
				CheckBox l_objDelinquencyExempt =
					(CheckBox) l_CaseFeeInitialDeposit.FindControl("cbDelinquencyExempt");

				if (l_objDelinquencyExempt != null)
					l_objDelinquencyExempt.Visible = true;
			}
			
			return result;
				
		}
		#endregion

		#region Additional Fee Related Controls
		/// <summary>
		/// Called from the OnLoad of the most of the case Additional deposit aspx pages.
		/// sets certain properties of controls on these aspx pages based on whether AddOn Processes are configured
		/// </summary>
		/// <param name="bAddOn"></param>
		private Result InitialLoadAdditionalFeeSetup(bool bAddOn)
		{
			Result result = Result.Success;

			result += DisableAddOn();
			
			if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
			{
				// FindControl is called through an "as" cast. This assumes the current page is a
				// CaseFeeAdditionalDeposit.
				CaseFeeAdditionalDeposit l_CaseFeeAdditionalDeposit = Page as CaseFeeAdditionalDeposit;
				CheckBox l_objDelinquencyExempt =
					(CheckBox) l_CaseFeeAdditionalDeposit.FindControl("cbDelinquencyExempt");

				if (l_objDelinquencyExempt != null)
					l_objDelinquencyExempt.Visible = true;
			}
			
			return result;
				
		}
		#endregion

		#region At Cost Related Controls
		
		/// <summary>
		/// sets certain properties of controls on these aspx pages based on whether AddOn Processes are configured
		/// </summary>
		/// <returns></returns>
		private Result InitialLoadAtCostFeeSetup (bool bAddOn)
		{
			Result result = Result.Success;

			result += DisableAddOn();
			// The at-cost setup view is swapped in after the add-on controls are disabled. Both
			// results are accumulated into the returned result.
			result += SwapAtCostSetup();
			
			return result;
				
		}

		#endregion
	}

	#endregion
}
