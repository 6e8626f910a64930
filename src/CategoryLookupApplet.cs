namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.ComponentModel;

	using Welririx.Core;
	using Welririx.Core.Business;

	using Welririx.UI;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;



    /// <summary>
    ///		Summary description for CategoryLookupApplet.
    /// </summary>
    public class CategoryLookupApplet : ChildVisualApplet
    {
        #region Constructors
        #endregion Constructors
        #region Structure AppletResultCodes
        public struct AppletResultCodes
        {
            /// <summary>
            /// Result codes added to a Result when the tree state can't be read or a collection
            /// component can't be created.
            /// </summary>
            public static long NOTFOUNDTreeState = 1L;
            public static long NULLMemoryReference = 2L;
        }
        #endregion

        #region Constant Fields
        private const string m_AppCatImageFile = "CDR/ApplicationTypeCategories.gif";
        /// <summary>
        /// Same value as m_Root_ID.
        /// </summary>
        private const string m_CATEGORYTYPES_ID = "Root";
        // The ID of the Root node of the tree:
        private const string m_Root_ID = "Root";
        // The Key of the Root Node. Only Root Node has key 1.
        private const Int32 m_RootKey = 1;
        /// <summary>
        /// Must equal the ID of the Tree control on CategoryLookup.aspx. Every reset, add and
        /// no-more-nodes command targets it.
        /// </summary>
        private const string m_Category_Tree_ID = "trCategoryTree";
        #endregion Constant Fields
        #region Page Url
        protected override string PageUrl
        {
            get { return (PagePath + "/CategoryLookup.aspx"); }
        }
        #endregion

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        #region InitView()
        /// <summary>
        /// This function initializes the view when the applet is called in the interface.
        /// </summary>
        /// <returns></returns>
        public override Welririx.Core.Result InitView()
        {
            Result res = Result.Success;
            // Opens CategoryLookup.aspx as a 400 by 536 modal popup. The chosen category comes
            // back through CloseModalView in OnSelect.
            res += OpenModalWindow(PageUrl, 400, 536, "Category Popup");
            return res;
        } // InitView()
        #endregion 

        #region InitialLoad()
        /// <summary>
        /// Overriding ChildVisualApplet's InitialLoad() to load the category tree.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;

            // The tree is reset only when the base load succeeds. The reset queues a reload of the
            // root node's children.
            res = base.InitialLoad();
            if (res.IsSuccess)
                res += ResetTree();

            return res;
        } // InitialLoad()
        #endregion

        #region ResetTree()
        /// <summary>
        /// This function Resets the Treeview control.
        /// </summary>
        /// <returns></returns>
        public Result ResetTree()
        {
            Result res = Result.Success;
            // Resetting "Root" clears its children. They are repopulated when the tree asks for
            // them through LoadChildNodes.
            res = Page.AddCommand(new CmdResetNode(m_Category_Tree_ID, m_Root_ID));
            return res;
        } // ResetTree()
        #endregion

        #region OnSelect()
        public Result OnSelect()
        {
            Result res = Result.Success;
            // Get the current state
            TreeSelectionState tCurNode = GetControlValue(m_Category_Tree_ID) as TreeSelectionState;
            if (tCurNode != null)
            {
                // Get the current Node Id
                string strCurNodeId = tCurNode.ActionNodeId;
                // An empty ActionNodeId means nothing was picked. The popup stays open with a
                // message instead of returning a value.
                if (strCurNodeId != NullDefault.StringDefault)
                {
                    string strTemp = NullDefault.StringDefault;
                    if (strCurNodeId.Equals(m_Root_ID))
                    {
                        strTemp = strCurNodeId;
                    }
                    else
                    {
                        // Category node IDs have the form "<key>@AT", so this strips the suffix
                        // and returns the numeric key as a string. For example, "42@AT" gives
                        // "42". The root node returns "Root" unchanged. An ID with no "@AT" would
                        // make LastIndexOf return -1 and Substring throw.
                        strTemp = strCurNodeId.Substring(0, strCurNodeId.LastIndexOf("@AT"));
                    }

                    // Closes the popup and hands back a single-element array holding the selected
                    // key, or "Root".
                    res += CloseModalView(true, new object[1] { strTemp });            
                } // Valid Selection
                else
                {
                    // Error and do not close modal window.
                    res += OpenMessageBox("Select a Category from the tree.");
                }
            } // Valid ValueObject
            return res;
        }//OnSelect()
        #endregion

        public Result OnCloseChildWin()
        {
            Result res = Result.Success;
            // Closes the popup without passing a selection back.
            res += CloseModalView(true);            
            return res;
        }//OnCloseChildWin()

        #region LoadChildNodes()
        /// <summary>
        /// This function will populate the tree on node click.
        /// </summary>
        /// <returns></returns>
        public Result LoadChildNodes()
        {
            Result res = Result.Success;
            try
            {
                // Get the current state
                TreeSelectionState tCurNode = GetControlValue(m_Category_Tree_ID) as TreeSelectionState;
                if (tCurNode != null)
                {
                    // Clicked node too can have category types category
                    string strNodeId = tCurNode.ActionNodeId;
                    // The error branch below uses += but this call replaces res, so a failure is
                    // reported only through what PopulateChildNodes returns.
                    res = PopulateChildNodes(strNodeId);
                }
                else
                {
                    // Error:
                    res += new Result(AppletResultCodes.NOTFOUNDTreeState,
                        ResultSeverity.Error, "Failed to get TreeState in LoadChildNodes().");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown in an error box and not rethrown, so res may still read as
                // success.
                this.OpenErrorBox(ex);
            }
            return res;
        } // LoadChildNodes()
        #endregion

        #region PopulateChildNodes()
        /// <summary>
        /// This function will Populate Child Nodes of the specified nodeId.
        /// </summary>
        /// <param name="strNodeId">The node Id whose children to populate.</param>
        /// <returns>The result object to indicate success or failure.</returns>
        private Result PopulateChildNodes(string strNodeId)
        {
            Result res = Result.Success;
            try
            {
                // get ApplicationTypes Category details
                // Only Root node and Category nodes can have Category Type Category.
                if (strNodeId == m_Root_ID || strNodeId.EndsWith("@AT"))
                    res += GetCaseTypesChildNodes(strNodeId);
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return res;
        } // PopulateChildNodes()
        #endregion

        #region GetCaseTypesChildNodes()
        /// <summary>
        /// This function will get child nodes of the node with NodeId specified.
        /// </summary>
        /// <param name="NodeId">The node id whose childnodes need to be searched.</param>
        /// <returns>Returns Result type describing success or failure.</returns>
        public Result GetCaseTypesChildNodes(string NodeId)
        {
            Result res = Result.Success;
            try
            {
                // Get the current state
                TreeSelectionState tCurNode = GetControlValue(m_Category_Tree_ID) as TreeSelectionState;
                if (tCurNode != null)
                {
                    string strNodeId = tCurNode.ActionNodeId;
                    res += PopulateCaseTypesChildNodes(strNodeId);
                }
                else
                {
                    // Error:
                    res += new Result(AppletResultCodes.NOTFOUNDTreeState,
                        ResultSeverity.Error, "Failed to get TreeState in GetCaseTypesChildNodes().");
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return res;
        } // GetCaseTypesChildNodes()
        #endregion

        #region PopulateCaseTypesChildNodes()
        /// <summary>
        /// This function will get child nodes of the node with NodeId specified.
        /// </summary>
        /// <param name="nodeID">The node id whose childnodes need to be searched.</param>
        /// <returns>Returns Result type describing success or failure.</returns>
        private Result PopulateCaseTypesChildNodes(string nodeID)
        {
            Result res = Result.Success;
            try
            {
                // Clears the node's existing children first, so expanding the same node twice does
                // not duplicate them.
                Page.AddCommand(new CmdResetNode(m_Category_Tree_ID, nodeID));
                // Preference is the key. LookupParent is an optional field.
                Int32 ParentCategoryKey;
                if (nodeID == m_Root_ID)
                {
                    // The root node maps to category key 1. The collection loads categories whose
                    // ParentCategory is 1.
                    ParentCategoryKey = m_RootKey;
                }
                else
                {
                    // "17@AT" parses to 17. A non-numeric prefix throws FormatException, which the
                    // catch below turns into an error box.
                    ParentCategoryKey =
                        Int32.Parse(nodeID.Substring(0, nodeID.LastIndexOf("@AT")));
                }

                // Add the Types Tree
                return PopulateCaseCategory(ParentCategoryKey, nodeID);

            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return res;
        } // PopulateCaseTypesChildNodes()
        #endregion

        #region PopulateCaseCategory()
        private Result PopulateCaseCategory(int key, string nodeID)
        {
            Result res = Result.Success;

            try
            {
                // Get the AppTypes Categories
                res += AddAppCategoryNodes(key, nodeID);
                return res;
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
                return res;
            }
        } // PopulateCaseCategory
        #endregion

        #region AddAppCategoryNodes()
        private Result AddAppCategoryNodes(int key, string nodeID)
        {
            Result res = Result.Success;
            try
            {
                // Create the component.
                ICaseTypeCategoryCollection clsCaseTypeCategoryCollection = (ICaseTypeCategoryCollection) NewComponent(
                    "Welririx.CDR.CodeEnforcement.CaseTypeCategoryCollection", CurrentUser);
                if (clsCaseTypeCategoryCollection != null)
                {
                    // Load all Types.
                    clsCaseTypeCategoryCollection.ParentCategory = key;
                    res += clsCaseTypeCategoryCollection.Load();
                    // NoDataFound counts as success, but it means no child categories exist, so
                    // nothing is added.
                    if (res.IsSuccess && res != Result.NoDataFound)
                    {
                        foreach (ICaseTypeCategory clsCaseTypeCategory in clsCaseTypeCategoryCollection)
                        {
                            // Stops adding nodes after the first failed command or child check.
                            // Nodes already added stay in the tree.
                            if (!res.IsSuccess)
                                break;
                            Int32 nodeKey = clsCaseTypeCategory.CaseTypeCategoryKey;
                            string nodeName = clsCaseTypeCategory.CategoryName;

                            // The "@AT" suffix marks category nodes. OnSelect, PopulateChildNodes
                            // and PopulateCaseTypesChildNodes all parse and test for it.
                            string newNodeID = nodeKey.ToString() + "@AT";
                            TreeNodeWeb node = new TreeNodeWeb(newNodeID, nodeName);
                            node.IconUrl = "folder";
                            res += Page.AddCommand(new CmdAddTreeNode(m_Category_Tree_ID, nodeID, node));

                            // Now check if this has child nodes.
                            // If this doesnt have child notify tree server that no more child
                            // nodes are available. This removes the expansion node in the tree.
                            bool bHasChild = false;
                            // Costs one extra collection load per child. This lets childless
                            // categories be flagged now rather than on expand.
                            res += CategoryHasChildNodes(nodeKey, out bHasChild);
                            if (res.IsSuccess && bHasChild == false)
                            {
                                // Removes the expand marker from a category that has no
                                // subcategories.
                                Page.AddCommand(new CmdNoMoreTreeNodes(m_Category_Tree_ID, newNodeID));
                            }
                        } // Add all child nodes.
                    }
                }
                else 
                {
                    // Error:
                    res += new Result(AppletResultCodes.NULLMemoryReference, ResultSeverity.Error, "Failed to create CaseTypeCategoryCollection component in AddAppCategoryNodes().");
                }

                return res;
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
                return res;
            }
        } // AddAppCategoryNodes()
        #endregion

        #region CategoryHasChildNodes()
        private Result CategoryHasChildNodes(int nodeKey, out bool bHasChildren)
        {
            Result res = Result.Success;
            // Defaults to false, so a failed load or a null component reports no children.
            bHasChildren = false;
            ICaseTypeCategoryCollection clsCaseTypeCategoryCollection = (ICaseTypeCategoryCollection)NewComponent(
                                "Welririx.CDR.CodeEnforcement.CaseTypeCategoryCollection",
                                CurrentUser);
            if (clsCaseTypeCategoryCollection != null)
            {
                clsCaseTypeCategoryCollection.ParentCategory = nodeKey;
                // Only the NoDataFound versus found distinction matters here. The loaded items
                // themselves are not used.
                res = clsCaseTypeCategoryCollection.Load();
                if (res.IsSuccess)
                {
                    if (res != Result.NoDataFound)
                    {
                        // Found some records. 
                        bHasChildren = true;
                    }
                }
            } 
            else // valid componenet
            { 
                // Error:
                res += new Result(AppletResultCodes.NULLMemoryReference, ResultSeverity.Error, "Failed to create CaseTypeCategoryCollection component in CategoryHasChildNodes().");
            }
            return res;
        } // CategoryHasChildNodes()
        #endregion CategoryHasChildNodes()
    }
}
