/*
 * Part of the case workflow manager applet that loads inspection detail types for a selected tree
 * node and lets the user pick a category for the case type being edited. LoadInspectionDetailsGrid
 * reads a key out of the node ID and loads either a case type or a process state. It copies the
 * detail types of each of that record's inspection types into a collection registered in the
 * component list, then swaps in the matching detail page. OnCategoryPopup starts the category
 * lookup child applet with OnCategoryPopupClose as its callback. That callback writes the chosen
 * category onto the case type that must already be in the component list under m_AppTypeCompId.
 */
#region Using Directives
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using CDRCommonApplet;

#endregion


namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase 
	{
        private enum CasePageMode
        {
            Add,
            Update,
            Delete
        }

        private enum DetailsParentNodeType
        {
            CaseTypeNode,
            ProcessStateNode
        }

        private enum CaseCurrentPage
        {
            CaseTree,
            CaseType,
            Category
        }

        /// <summary>
        /// Fills the inspection detail type collection for a Details node and swaps a detail page
        /// into the uccTypes container. bHandled is set to true before anything else, so callers
        /// see the node as handled even when parsing or loading throws. A node ID that ends with
        /// neither suffix leaves the collection and the view unchanged.
        /// </summary>
        private void LoadInspectionDetailsGrid(String nodeID, out bool bHandled)
		{
			bHandled = true;
			try
			{
                               
                IInspectionDetailTypeCollection idtc = null;

                if (nodeID.EndsWith(m_CaseTypeNodeSuffix))
                {
                    // Load all "Case Type" level inspection detail types
                    if(null == idtc)
                    {
                        // The collection is registered in CompList under
                        // m_INSPECTIONDETAILTYPECOLLECTION_ID so it can be found again by that ID.
                        idtc = (IInspectionDetailTypeCollection)this.NewComponent(InspectionDetailTypeCollectionMoniker);
                        if(idtc != null)
                        {	
							this.CompList.Add((IComponent)idtc,m_INSPECTIONDETAILTYPECOLLECTION_ID);
                        }
                    }

                    idtc.Clear();
                    
                    // The key is the text between the details prefix and the case type suffix. For
                    // an ID made of the prefix, then "42", then the suffix, the length is the
                    // total minus both affix lengths, leaving "42". Int32.Parse throws on
                    // non-numeric text, and the catch below reports that.
                    Int32 nAppTypeKey = Int32.Parse(nodeID.Substring(m_InspectionDetailsNodePrefix.Length, nodeID.Length - m_InspectionDetailsNodePrefix.Length - m_CaseTypeNodeSuffix.Length));
                    ICaseType caseType = (ICaseType)NewComponent(CaseTypeMoniker);
                    caseType.PrimaryKey = nAppTypeKey;
                    caseType.LoadByKey();

                    // Detail types are appended in inspection type order, flattening the two-level
                    // hierarchy into one list.
                    foreach (IInspectionType inspType in caseType.InspectionTypes)
                    {
                        // Search through this inspection type's inspection detail types and load them.
                        foreach (IInspectionDetailType inspDetailType in inspType.InspectionDetailTypes)
                        {
                            idtc.Add(inspDetailType);
                        }
                        
                    }

                    SwapView("uccTypes", PagePath + InspectionDetailsATPage, out CmdSwapView csv);
				}
                else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
				{
					// Save the fact that we got here through a Details node for global saving purposes
					this.SaveStateValue("PROCESSSTATE", m_DetailsGroupNodeDisplayText);
					
					// Load this tab's process state inspection detail types
					if(null == idtc)
                    {
                        idtc = (IInspectionDetailTypeCollection)this.NewComponent(InspectionDetailTypeCollectionMoniker);
                        if(idtc != null)
                        {	
							this.CompList.Add((IComponent)idtc,m_INSPECTIONDETAILTYPECOLLECTION_ID);
                        }
                    }

                    idtc.Clear();
                    
					// Same extraction as for case types, but the process state suffix length is
					// removed from the end.
					Int32 nProcessStateKey = Int32.Parse(nodeID.Substring(m_InspectionDetailsNodePrefix.Length, nodeID.Length - m_InspectionDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));
					ICaseProcessState bpmProcessState = (ICaseProcessState)this.NewComponent(ProcessStateMoniker);
					bpmProcessState.PrimaryKey = nProcessStateKey;
					bpmProcessState.LoadByKey();

                    foreach (IInspectionType inspType in bpmProcessState.InspectionTypes)
                    {
                        // Search through this inspection type's inspection detail types and load them.
                        foreach (IInspectionDetailType inspDetailType in inspType.InspectionDetailTypes)
                        {
                            idtc.Add(inspDetailType);
                        }
                        
                    }

                    // The process state branch shows InspectionDetailsPSPage, while the case type
                    // branch shows InspectionDetailsATPage.
                    SwapView("uccTypes", PagePath + InspectionDetailsPSPage, out CmdSwapView csv);
				}
				 
			}
			catch(Exception e)
			{
				// Any exception, including a parse or load failure, is shown in an error box
				// instead of being rethrown to the caller.
				this.OpenErrorBox(e);
			}	
		}

        /// <summary>
		/// This method will handle the event of clicking the picker of LookUpApplet
		/// On this method, the lookup applet gets started
		/// </summary>
        public Result OnCategoryPopup()
		{
			Result result = Result.Success;

			// The chosen value is delivered later to OnCategoryPopupClose; this method returns
			// only the result of starting the child applet.
			result += CallChildApplet("Welririx.CDR.CodeEnforcement.CategoryLookupApplet", 
										new EventDelegate(this.OnCategoryPopupClose),												
										true					// single selection by default
									 );
			return result;
		}

		/// <summary>
		/// Only a non-empty string in val[0] is acted on; null, empty or non-string input returns
		/// Success without touching the case type. The value is either m_ROOT_ID, which clears the
		/// category, or a numeric category key.
		/// </summary>
		public Result OnCategoryPopupClose(params object[] val)	
		{
			Result result = Result.Success;

			if (val != null && val.Length > 0 && val[0] is string)
			{
				string strVal = val[0] as string;

				if (strVal != null && strVal.Length > 0)
				{
					if(strVal.Equals(m_ROOT_ID))
					{
						// We are returning the root, clear out the hierarhy so that no hierarchy node is returned.
                        ICaseType caseType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
                        if (caseType != null)
                        {
                            caseType.CaseTypeCategory.CategoryName = NullDefault.StringDefault;
                            caseType.CaseTypeCategory.CaseTypeCategoryKey = 1; //Magic Number (I'm DYING inside) to make Exact CaseType.CaseTypeCategory.CategoryName equal '' not NULL, when CaseType.CaseTypeCategory.CaseTypeCategory = 0 or add NEW CaseType.
                        }
                        else
                        {
                            // Without the case type in the component list the selection cannot be
                            // applied, so an error result is returned instead.
                            return new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error, "Not able to retrive an CaseType object from a complist in function OnCategoryPopupClose()");
                        }
					}
					else // not root
					{
						// A separate category component is loaded by key only to read its name.
						// Int32.Parse throws on a non-numeric value, and that exception propagates
						// to the caller.
						ICaseTypeCategory caseTypeCategory = (ICaseTypeCategory)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCategory", null, this.CurrentUser);
						
                        if (caseTypeCategory != null)
                        {
                            caseTypeCategory.CaseTypeCategoryKey = Int32.Parse(strVal);
                            // The load result is folded into result, so a failed load is returned
                            // to the caller while the case type keeps its previous category.
                            result += caseTypeCategory.LoadByKey();

                            // If the caseTypeCategory's load failed we'll leave it empty
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                // retrieving an CaseType object from the complist
                                ICaseType caseType = (ICaseType)CompList.GetByID(m_AppTypeCompId);

                                if (caseType != null)
                                {
                                    // Name and key are both copied so the case type's category
                                    // matches the loaded record.
                                    caseType.CaseTypeCategory.CategoryName = caseTypeCategory.CategoryName;
                                    caseType.CaseTypeCategory.CaseTypeCategoryKey = caseTypeCategory.CaseTypeCategoryKey;
                                }
                                else
                                {
                                    return new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error, "Not able to retrive an CaseType object from a complist in function OnCategoryPopupClose()");
                                }
                            }
                        }
                        else
                        {
                            return new Result(AppletResultCodes.NULLMemoryReference, ResultSeverity.Error, "Not able to create a new object of CaseTypeCategory in function OnCategoryPopupClose()");
                        }


					} // if root
				} // if strVal != null
			} // if val != null

			return result;
		}
	}
}
