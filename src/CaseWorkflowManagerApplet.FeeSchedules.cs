/*
 * Builds the fee schedule branch of the process manager tree and handles the fee group and fee
 * type dialogs for code enforcement case workflows. The tree methods queue page commands (add
 * node, context menu, no-more-children, replace, reset) against m_PROCESSMANAGER_TREE_ID, and fee
 * group nodes are keyed by group code plus "@FS". OnUpdateFeeType saves the fee type key in state,
 * puts a loaded FeeType and a CaseType component in the component list and opens a modal page.
 * OnSaveFeeType validates that FeeType, and UpdateFeeType reads the same list entries and state to
 * write, commit and reload the case type's fee types. OnDeleteFeeType checks usage through
 * IsFeeTypeInUse, then deletes in a transaction and removes the matching access group.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using System.Collections.Generic;
using CDRCommonApplet;
namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Adds one tree node per fee group from a full FeeGroupCollection load and returns that
        /// load's result. The nodes are added even when the load reports a failure.
        /// </summary>
        private Result LoadFeeSchedules(string NodeId)
        {
            Result res = Result.Success;
            IFeeGroupCollection groups = (IFeeGroupCollection)this.NewComponent("Welririx.CDR.CodeEnforcement.FeeGroupCollection");
            res = groups.Load();
            foreach (IFeeGroup group in groups)
            {
                // The label is "Code - Description", for example "G1 - General". When the
                // description is empty, the label is just the code, so it never ends in a dangling
                // " - ".
                AddFeeGroupTreeCommands(group.Description.Length > 0 ? group.Code + " - " + group.Description : group.Code, group.Code);
            }
            return res;
        }
        #region Fee Type  

        /// <summary>
        /// Returns true only when a FeeTypeCollection is created and its Load succeeds with data.
        /// It returns false when the component can't be created, when the load fails or finds
        /// nothing, and when an exception is raised. The exception is shown in an error box, not
        /// rethrown.
        /// </summary>
        private bool CheckFeeNodes(string sGroupCode)
        {
            bool result = false;
            Result res = Result.Success;
            try
            {
                IFeeTypeCollection FTC = (IFeeTypeCollection)this.NewComponent("Welririx.CDR.CodeEnforcement.FeeTypeCollection", base.CurrentUser);
                if (FTC == null)
                {
                    this.OpenMessageBox("Failed to create FeeTypeCollection component.");
                    return result;
                }

                res = FTC.Load();
                // NoDataFound can count as a success result, so it is excluded on its own. An
                // empty collection therefore leaves the node unexpandable.
                if (res.IsSuccess && res != Result.NoDataFound)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        private void AddFeeGroupTreeCommands(string strGroup, string sNodeId)
        {
            // see if node is able to expand
            bool bHasChild = CheckFeeNodes(sNodeId);
            MenuCommandCollection mCmdColl = new MenuCommandCollection();
            AddPopupMenuCommand(ref mCmdColl, "Create a Fee Group", "OnAddFeeGroup", 1471);
            AddPopupMenuCommand(ref mCmdColl, "Open Fee Group", "OnUpdateFeeGroup", 1472);
            AddPopupMenuCommand(ref mCmdColl, "Delete Fee Group", "OnDeleteFeeGroup", 1473);
            // A group with no fee types also gets a Rename entry. It uses the same handler as Open
            // Fee Group. Both branches add Create a Fee Type.
            if (!bHasChild)
            {
                AddPopupMenuCommand(ref mCmdColl, "Rename Fee Group", "OnUpdateFeeGroup", 1472);
                AddPopupMenuCommand(ref mCmdColl, "Create a Fee Type", "OnAddFeeType", 1471);
            }
            else
            {
                AddPopupMenuCommand(ref mCmdColl, "Create a Fee Type", "OnAddFeeType", 1471);
            }
            // The context menu command is built here, but it is queued only after the node itself,
            // because the node has to exist before a menu can attach to it.
            CmdAddTreeContextMenuCommands contextCmd = new CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, sNodeId + "@FS", true, mCmdColl);
            this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, m_FEESCHEDULES_ID, sNodeId + "@FS", strGroup, "none"));
            this.Page.AddCommand(contextCmd);
            // Marking the node as having no more children keeps the tree from offering to expand
            // an empty group.
            if (!bHasChild)
                this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sNodeId + "@FS"));
        }

        /// <summary>
        /// Queues a fee type leaf under the group node strGroup. The fee type key, as a string, is
        /// the node id, so the Open and Delete handlers can work from the key. The node is always
        /// closed off as a leaf.
        /// </summary>
        private void AddFeeTypeTreeCommands(string strGroup, string strFeeTypeDesc, int nFeeTypeKey)
        {
            string sFeeTypeKey = nFeeTypeKey.ToString();
            MenuCommandCollection mCmdColl = new MenuCommandCollection();
            AddPopupMenuCommand(ref mCmdColl, "Open Fee Type", "OnUpdateFeeType", 1475);
            AddPopupMenuCommand(ref mCmdColl, "Delete Fee Type", "OnDeleteFeeType", 1476);
             CmdAddTreeContextMenuCommands contextCmd = new CmdAddTreeContextMenuCommands(
                m_PROCESSMANAGER_TREE_ID, sFeeTypeKey, true, mCmdColl);
            Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, strGroup, sFeeTypeKey, strFeeTypeDesc, "none"));
            Page.AddCommand(contextCmd);
            Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sFeeTypeKey));
        }

        //This function is called while expanding the Fee schedule group node to view
        //the fee schedule types child nodes
        private Result GetFeeScheduleChildNodes(string strNodeId)
        {
            Result res = Result.Success;
            try
            {
                // The node is reset before anything is loaded, so an expansion that fails or
                // returns no rows leaves the node empty rather than showing stale children.
                this.Page.AddCommand(new CmdResetNode(m_PROCESSMANAGER_TREE_ID, strNodeId));
                IFeeTypeCollection FTC = (IFeeTypeCollection)this.NewComponent("Welririx.CDR.CodeEnforcement.FeeTypeCollection", base.CurrentUser);
                if (FTC == null)
                {
                    this.OpenMessageBox("Failed to create FeeTypeCollection component.");
                    return res;
                }
                DataSet dataSet = null;
                // Takes the text between the first three characters and the last '@'. For example,
                // in "XYZ12@FS" the last '@' is at index 5, so Substring(3, 2) gives "12". An id
                // shorter than three characters, or one with no '@' past index 3, throws, and the
                // catch below shows the error.
                string strFeeSchedule = strNodeId.Substring(3, strNodeId.LastIndexOf("@") - 3);
                IFeeGroup FG = (IFeeGroup)this.NewComponent("Welririx.CDR.CodeEnforcement.FeeGroup");
                if (FG != null)
                {

                    res = FG.GetFeeGroupsByApplicationType(ref dataSet, strFeeSchedule);
                    // The dataset is read only on success with data and a non-null dataset.
                    // Otherwise the method returns the load result with no rows processed.
                    if (res.IsSuccess && res != Result.NoDataFound && dataSet != null)
                    {
                        DataTable table = dataSet.Tables[0];
                        foreach (DataRow row in table.Rows)
                        {
                            string sGroup = null;
                            // Column 0 and column 1 may hold DBNull. Such values stay null instead
                            // of failing the string cast.
                            if (row[0] != DBNull.Value)
                                sGroup = (string)row[0];

                            string sDesc = null;
                            if (row[1] != DBNull.Value)
                                sDesc = (string)row[1];

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Is the fee type in use by something in the CDR system ?
        /// </summary>
        /// <param name="TypeKey"></param>
        /// <param name="ProductFamily"></param>
        private Result IsFeeTypeInUse(int TypeKey, int ProductFamily, out string message)
        {
            Result res = Result.Success;
            bool CannotDelete = false;
            string whereUsed = "";
            message = "";
            IFeeCollection fees = (IFeeCollection)this.NewComponent("Welririx.CDR.FeeCollection");
            // The fee count is tested regardless of this load's result. The result only gates the
            // later checks.
            res = fees.LoadByFeeType(TypeKey, ProductFamily);
            if (fees.Count > 0)
            {
                whereUsed = base.LoadLocalString("Fees");
                CannotDelete = true;
            }
            // if there are no fees than check status check
            if (res.IsSuccess && (CannotDelete == false))
            {
                // Status checks are filtered by fee type key before loading.
                IProcessStateFeeStatusCheckCollection psfc = this.NewComponent<IProcessStateFeeStatusCheckCollection>();
                psfc.FeeType = TypeKey;
                res = psfc.Load();
                if (psfc.Count > 0)
                {
                    whereUsed = base.LoadLocalString("FeeStatusChecks");
                    CannotDelete = true;
                }
            }
            // if there are no status check then check inspection types
            if (res.IsSuccess && (CannotDelete == false))
            {
                IInspectionTypeCollection ITC = this.NewComponent<IInspectionTypeCollection>();
                // Inspection types are filtered by setting the fee type key into
                // MaximumInspectionFee before loading.
                ITC.MaximumInspectionFee = TypeKey;
                res = ITC.Load();
                if (ITC.Count > 0)
                {
                    whereUsed = base.LoadLocalString("InspectionTypes");
                    CannotDelete = true;
                }
            }

            // The message is built only when every load that ran succeeded. On a failed load the
            // caller gets the failure result with an empty message.
            if (res.IsSuccess)
            {
                if (CannotDelete)
                {
                    // whereUsed holds the localized name of the kind of item found, and it is
                    // passed as the single argument of the localized message.
                    message = base.LoadLocalString("CannotDeleteFeeTypeMessage",
                        new string[] { whereUsed });
                }

            }
            return res;
        }
        /// <summary>
        /// OnDeleteFeeType
        /// </summary>
        public Result OnDeleteFeeType()
        {
            Result res = Result.Success;
            try
            {
                // See if focus is on any of grids or on fee type schedules node
                Welririx.UI.Web.Controls.GridState MyGridSt =
                    (GridState)GetControlValueContaining("gridFeeTypes");
                // Nothing happens unless the grid state exists and has a deleted key. Only the
                // first deleted key is handled on each call.
                if (MyGridSt != null && MyGridSt.DeletedKeys.Count > 0)
                {
                    IFeeType FT = (IFeeType)NewComponent(
                                                "Welririx.CDR.CodeEnforcement.FeeType");
                    if (FT != null)
                    {
                        FT.FeeTypeKey = (int)MyGridSt.DeletedKeys[0];
                        res = FT.LoadByKey();
                        // NoDataFound is handled as a load failure, and the user is told the fee
                        // type could not be loaded.
                        if (res.IsSuccess && res != Result.NoDataFound)
                        {
                            string itemsWhereUsed = "";
                            res = IsFeeTypeInUse(FT.FeeTypeKey, (int)CDRProductFamily.CodeEnforcement, out itemsWhereUsed);
                            if (res.IsSuccess)
                            {
                                if (itemsWhereUsed.Length == 0)
                                {
                                    // The case type name, the "Code - Description" text and the
                                    // key are read from the loaded component before Delete. The
                                    // access path and the duplicate test below use these values as
                                    // they were loaded.
                                    string caseType = FT.CaseType.CaseType;
                                    string delFeeCode = string.Format("{0} - {1}", FT.FeeLibraryType.FeeCode, FT.FeeLibraryType.FeeDescription);

                                    // Only the fee type row delete is inside this transaction. The
                                    // cache update and access group delete run after the commit.
                                    FT.BeginTransaction();

                                    int FeeTypeKey = FT.FeeTypeKey;
                                    res = FT.Delete();
                                    if (res.IsSuccess)
                                    {
                                        FT.CommitTransaction();
                                        // while ApplType component present in component list, remove the deleted item from the 
                                        // FeeTypes collection of this component
                                        ICaseType caseTypeComp = (ICaseType)CompList.GetByID(m_AppTypeCompId);
                                        // The case type component exists only if OnUpdateFeeType
                                        // or another handler put it in the component list. When it
                                        // is absent, there is no cache to update.
                                        if (caseTypeComp != null)
                                        {
                                            foreach (IFeeType aFeeType in caseTypeComp.FeeTypes)
                                            {
                                                if (aFeeType.FeeTypeKey == FeeTypeKey)
                                                {
                                                    caseTypeComp.FeeTypes.Remove(aFeeType);
                                                    // The loop stops right after Remove, so enumeration
                                                    // does not continue over the changed collection.
                                                    break;
                                                }
                                            }
                                        }

                                        // at this point verify that there are no other same Fee Types with same Fee Library Types under the same Case Type.
                                        // if there are any then do not delete the Access Group Structure otherwise delete it under Access Rights - CDR - Fees.

                                        bool noOtherMatchingFeeType = true;

                                        // This scans the fee types reached through the deleted
                                        // component's own case type, not the cached list. Keys
                                        // equal to the deleted key are skipped.
                                        foreach (IFeeType xxFT in FT.CaseType.FeeTypes)
                                        {
                                            string xxFeeCode = string.Format("{0} - {1}",
                                                xxFT.FeeLibraryType.FeeCode, xxFT.FeeLibraryType.FeeDescription);
                                            // The match is an exact ordinal comparison of the
                                            // formatted "Code - Description" strings. A match
                                            // under a different key keeps the shared access group.
                                            if (xxFeeCode.CompareTo(delFeeCode) == 0 && xxFT.FeeTypeKey != FeeTypeKey)
                                            {
                                                noOtherMatchingFeeType = false;
                                            }
                                        }




                                        if (noOtherMatchingFeeType)
                                        {
                                            // For example, case type "ABC" and fee "F1 - Filing"
                                            // give "CDR/Code Enforcement/Case Types/ABC/Fee/F1 -
                                            // Filing".
                                            string path = "CDR/Code Enforcement/Case Types/" + caseType + "/Fee/" + delFeeCode;
                                            // GetGroupId may replace res, so its outcome can
                                            // become this method's return value.
                                            int accGroup = CurrentUser.GetGroupId(path, ref res);

                                            // Only ids above 1 are deleted. Any other id shows a
                                            // message naming the fee code and description instead.
                                            if (accGroup > 1)
                                            {
                                                IAccessGroup accGrp = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
                                                res = accGrp.DeleteAccessGrp(accGroup);
                                            }
                                            else
                                            {
                                                string trashMessage = LoadLocalString("FeeTypeDeletedNoAccessGroupFound", new string[] { FT.FeeCode, FT.FeeDescription });
                                                OpenMessageBox(trashMessage);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A failed delete is rolled back, and the grid is
                                        // refreshed so it is rebuilt from the stored data.
                                        FT.RollBackTransaction();
                                        MyGridSt.Refresh(true);
                                    }
                                }
                                else
                                {
                                    // itemsWhereUsed holds the localized "cannot delete" text. The
                                    // grid is refreshed after it is shown.
                                    this.OpenMessageBox(itemsWhereUsed);
                                    MyGridSt.Refresh(true);
                                }
                            }
                        }
                        else
                        {
                            //unable to load fee type
                            string unableToloadMessage = LoadLocalString("UnableToLoadFeeType");
                            OpenMessageBox(unableToloadMessage);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// OnUpdateFeeType
        /// </summary>
        public Result OnUpdateFeeType(int FeeTypeKey)
        {
            Result res = Result.Success;
            int iIndex = 0;
            this.SaveStateValue(m_FeeTypeKey, FeeTypeKey);
            TreeSelectionState treeSelection = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (treeSelection != null)
            {
                string current_tree_node = "";
                Welririx.UI.Web.Controls.GridState mGridState =
                   (GridState)GetControlValueContaining("gridFeeTypes");
                if (mGridState != null)
                {
                    string sGrid = "";
                    // The bind text picks which prefix identifies the grid. The tests run in this
                    // order and the first match wins. A match at position 0 does not count,
                    // because IndexOf must be greater than 0.
                    if (mGridState.Bind.IndexOf("DepositFee") > 0)
                    {
                        sGrid = m_INITIALDEPOSITPREFIX;
                    }
                    else if (mGridState.Bind.IndexOf("AtCost") > 0)
                    {
                        sGrid = m_ATCOSTPREFIX;
                    }
                    else if (mGridState.Bind.IndexOf("AdditionalDeposit") > 0)
                    {
                        sGrid = m_ADDITIONALDEPOSITPREFIX;
                    }
                    else
                    {
                        sGrid = m_REGULARPREFIX;
                    }

                    // if the node is location directly under fee types node, retrieve the content here
                    bool nodeLocated = false;
                    // When the selected node sits directly under the fee types node, its id is
                    // used. Otherwise the id stored under "FeeTypeNode" is used, which covers
                    // process state nodes.
                    res = NodeTypeMatch(treeSelection, "gridFeeTypes", "gcProcess1", sGrid, out nodeLocated);
                    if (res.IsSuccess)
                    {
                        if (nodeLocated)
                        {
                            current_tree_node = treeSelection.ActionNodeId;
                        }
                        else
                        {
                            if (base.GetStateValue("FeeTypeNode") != null)
                            {
                                // it's a process state 
                                current_tree_node = this.GetStateValue("FeeTypeNode").ToString();
                            }

                        }
                        if (current_tree_node.Length == 0)
                        {
                            // Without a node id the key and prefix cannot be parsed, so an Error
                            // result with code 21 is added and returned before any component is
                            // loaded.
                            res += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
                            return res;
                        }
                        try
                        {
                            IFeeType FT = (IFeeType)Welririx.Core.ServerApplication.NewComponent(
                                                "Welririx.CDR.CodeEnforcement.FeeType", null, base.CurrentUser);
                            // Any FeeType already under m_FeeType is replaced. OnSaveFeeType and
                            // UpdateFeeType read this entry.
                            CompList.RemoveByID(m_FeeType);
                            base.CompList.Add(FT, m_FeeType);
                            if (FT != null)
                            {
                                FT.FeeTypeKey = FeeTypeKey;
                                res = FT.LoadByKey();

                                // get the case type component from the component list
                                ICaseType appType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
                                if (appType == null)
                                {
                                    // create a case type component if none exists
                                    appType = (ICaseType)NewComponent(CaseTypeMoniker);
                                    CompList.Add(appType, m_AppTypeCompId);
                                }

                                // Stores "Fees" under PROCESSSTATE in state.
                                this.SaveStateValue("PROCESSSTATE", "Fees");

                                // milestone fee nodes end with PROCESSSTATE
                                if (current_tree_node.EndsWith("PROCESSSTATE"))
                                {
                                    // Milestone nodes, which end in PROCESSSTATE, carry the case
                                    // type key after '*'. Other nodes carry it after '_'. Both
                                    // forms read up to the first '@'.
                                    iIndex = (current_tree_node.IndexOf("*") + 1);
                                }
                                else
                                {
                                    iIndex = (current_tree_node.IndexOf("_") + 1);
                                }

                                // For example, "ab_42@x" gives iIndex 3 and '@' at 5, so
                                // Substring(3, 2) parses 42. If the '@' is missing or the text is
                                // not a number, the method throws into the catch below. The key is
                                // set even when the fee type load failed.
                                appType.CaseTypeKey = int.Parse(current_tree_node.Substring(iIndex,
                                    current_tree_node.IndexOf("@") - iIndex));

                                if (res.IsSuccess && res != Result.NoDataFound)
                                {

                                    // IsMileStone is set here and later read by UpdateFeeType to
                                    // filter the reloaded fee types by process state.
                                    if (current_tree_node.EndsWith("PROCESSSTATE"))
                                    {
                                        IsMileStone = true;
                                    }
                                    else
                                    {
                                        IsMileStone = false;
                                    }

                                    // Each prefix is tested on its own rather than in an else
                                    // chain. res holds the result of the last window opened, and a
                                    // node matching none of the prefixes opens nothing.
                                    if (current_tree_node.StartsWith(m_ATCOSTPREFIX))
                                    {
                                        SaveStateValue("CurrentPage", "CaseFeeAtCost.aspx");
                                        SaveStateValue("CurrentMode", "Update");
                                        res = OpenModalWindow(PagePath + "/CaseFeeAtCost.aspx", 570, 496, "At Cost Fee Type");
                                    }
                                    if (current_tree_node.StartsWith(m_ADDITIONALDEPOSITPREFIX))
                                    {
                                        SaveStateValue("CurrentPage", "CaseFeeAdditionalDeposit.aspx");
                                        SaveStateValue("CurrentMode", "Update");
                                        res = OpenModalWindow(PagePath + "/CaseFeeAdditionalDeposit.aspx", 590, 406, "Additional Deposit Fee Type");
                                    }
                                    if (current_tree_node.StartsWith(m_INITIALDEPOSITPREFIX))
                                    {
                                        SaveStateValue("CurrentPage", "CaseFeeInitialDeposit.aspx");
                                        SaveStateValue("CurrentMode", "Update");
                                        res = OpenModalWindow(PagePath + "/CaseFeeInitialDeposit.aspx", 590, 436, "Initial Deposit Fee Type");
                                    }
                                    // Regular fee nodes open the standard fee page with the same
                                    // size and title, whether or not they are milestone nodes.
                                    if (current_tree_node.StartsWith(m_REGULARPREFIX))
                                    {
                                        if (current_tree_node.EndsWith("PROCESSSTATE"))
                                        {
                                            SaveStateValue("CurrentPage", "CaseFeeStandard.aspx");
                                            SaveStateValue("CurrentMode", "Update");
                                            res = OpenModalWindow(PagePath + "/CaseFeeStandard.aspx", 590, 386, "Fee Type");

                                        }
                                        else
                                        {
                                            SaveStateValue("CurrentPage", "CaseFeeStandard.aspx");
                                            SaveStateValue("CurrentMode", "Update");
                                            res = OpenModalWindow(PagePath + "/CaseFeeStandard.aspx", 590, 386, "Fee Type");
                                        }
                                    }
                                }
                                else
                                {
                                    base.OpenMessageBox("Failed to load the selected fee type");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            base.OpenErrorBox(ex);
                        }

                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Validates the fee type dialog against the FeeType held under m_FeeType. Update mode
        /// closes the modal as "UpdateFeeType". Add mode first checks whether a fee type with the
        /// same case type, add-on process state and library fee type already exists, and closes as
        /// "SaveFeeType" only when none is found.
        /// </summary>
        public Result OnSaveFeeType()
        {
            Result res = Result.Success;
            bool FeeTypeExists = false;
            int nCaseTypeKey = 1;
            try
            {
                // get the fee type from the component list
                IFeeType FT = (IFeeType)CompList.GetByID(CaseWorkflowManagerApplet.m_FeeType);
                if (FT != null)
                {
                    string eventHandlerName = (string)GetControlValueContaining("ebConditionFormula");
                    // A condition formula box that is present but blank clears the formula. A box
                    // that is missing leaves the formula as it is.
                    if (eventHandlerName != null && eventHandlerName.Trim().Length == 0)
                    {
                        FT.AddOnConditionFormula.Clear();
                    }

                    // get case typ key from fee type component
                    nCaseTypeKey = FT.CaseType.CaseTypeKey;

                    // see if Fee library type foud
                    Result checkRes = Result.Success;
                    FT.FeeLibraryType.CDRProductFamily = CDRProductFamily.CodeEnforcement;
                    checkRes = FT.FeeLibraryType.LoadByID();
                    // The library type counts as found only when it loads with data and its fee
                    // class equals GetFeeTypeClass(). Any other case leaves FeeTypeExists false.
                    if (checkRes.IsSuccess && !checkRes.IsNoDataFound)
                    {
                        ApplicationFeeType appType = GetFeeTypeClass();
                        if ((ApplicationFeeType)FT.FeeLibraryType.FeeClass == appType)
                        {
                            FeeTypeExists = true;
                        }
                    }
                    if (!FeeTypeExists)
                    {
                        string strInvalidMessage = base.LoadLocalString("InvalidFeeLibraryTypeMsg", typeof(CaseWorkflowManagerApplet));
                        // The validation message is placed on ebFeeCode, and the dialog stays open
                        // because the final check below fails.
                        this.SetValidationMessage("ebFeeCode", strInvalidMessage);
                    }

                    #region -- verify fee status, additional deposit and pay fee milestones --

                    // verify case type of add-on process state
                    if (FT.AddOnProcessState.Code.Trim() != "")
                    {
                        // Each milestone that has a code gets the fee type's case type key before
                        // reloading, so the lookup runs within that case type. The load results
                        // are not checked here.
                        FT.AddOnProcessState.CaseType.CaseTypeKey = nCaseTypeKey;
                        FT.AddOnProcessState.LoadByID();
                    }

                    // verify case type of additional deposit milestone
                    if (FT.AdditionalDepositMilestone.Code.Trim() != "")
                    {
                        FT.AdditionalDepositMilestone.CaseType.CaseTypeKey = nCaseTypeKey;
                        FT.AdditionalDepositMilestone.LoadByID();
                    }

                    // verify case type of pay fee milestone 
                    if (FT.PayFeeMilestone.Code.Trim() != "")
                    {
                        FT.PayFeeMilestone.CaseType.CaseTypeKey = nCaseTypeKey;
                        FT.PayFeeMilestone.LoadByID();
                    }
                    #endregion

                    if (FT.InitialDepositFeeLibraryType.FeeDescription.Trim() != "")
                    {
                        // load the fee library type
                        FT.InitialDepositFeeLibraryType.LoadByID();
                    }
                }
                // ValidatePageControls runs only when the library type passed, because of the &&
                // short-circuit. When no FeeType is listed, FeeTypeExists stays false and nothing
                // closes.
                if (FeeTypeExists && ValidatePageControls())
                {
                    // The "CurrentMode" state value was set to "Update" by OnUpdateFeeType. Other
                    // modes fall through to the duplicate check.
                    string sMode = (string)GetStateValue("CurrentMode");
                    if (sMode == "Update")
                    {
                        return this.CloseModalView("UpdateFeeType");
                    }

                    string strFeeTypeDesc =
                        ((string)GetControlValue("ebFeeDescription")).Trim();
                    // ebProcessState is trimmed so that surrounding spaces do not cause a mismatch
                    // in the lookup.
                    string sProcessState = (string)GetControlValue("ebProcessState");
                    sProcessState = sProcessState.Trim();

                    // load fee type to check for name conflicts
                    IFeeType nFT = (IFeeType)Welririx.Core.ServerApplication.NewComponent(
                                                "Welririx.CDR.CodeEnforcement.FeeType", null, base.CurrentUser);
                    if (nFT != null)
                    {
                        nFT.CaseType.CaseTypeKey = nCaseTypeKey;

                        nFT.AddOnProcessState.Code = sProcessState;
                        nFT.AddOnProcessState.CaseType.CaseTypeKey = nCaseTypeKey;

                        nFT.FeeLibraryType.FeeTypeKey = FT.FeeLibraryType.FeeTypeKey;

                        res = nFT.LoadByID();
                        // A successful load with data means the combination already exists. The
                        // dialog stays open, and that load's result is returned.
                        if (res.IsSuccess && res != Result.NoDataFound)
                        {
                            base.OpenMessageBox("Fee Type " + strFeeTypeDesc + " already exists.");
                            return res;
                        }
                    }
                    res = this.CloseModalView("SaveFeeType");
                }
            }
            catch (Exception x)
            {
                base.OpenErrorBox(x);
            }
            return res;
        }


        /// <summary>
        /// OnSaveFeeGroup
        /// </summary>
        public Result OnSaveFeeGroup()
        {
            Result res = Result.Success;
            try
            {
                string sMode = (string)GetStateValue("CurrentMode");
                if (sMode == "Update")
                {
                    return this.CloseModalView("UpdateFeeGroup");
                }

                string strCDRFeeGroupDesc = ((string)GetControlValue("ebFeeGroup")).Trim();

                // load fee group to check for name conflicts
                IFeeGroup FG = (IFeeGroup)Welririx.Core.ServerApplication.NewComponent(
                                                "Welririx.CDR.CodeEnforcement.FeeGroup", null, base.CurrentUser);
                if (FG != null)
                {
                    FG.Code = strCDRFeeGroupDesc;
                    // A group loaded with data means the code is taken. A message is shown and the
                    // dialog stays open.
                    res = FG.LoadByID();
                    if (res.IsSuccess && res != Result.NoDataFound)
                    {
                        base.OpenMessageBox("Fee Group " + strCDRFeeGroupDesc + " already exists.");
                        return res;
                    }
                }
                res = this.CloseModalView("SaveFeeGroup");
            }
            catch (Exception x)
            {
                base.OpenErrorBox(x);
            }
            return res;
        }

        /// <summary>
        /// Updates the Fee Type
        /// </summary>
        public Result UpdateFeeType()
        {
            Result res = Result.Success;
            IFeeType FT = (IFeeType)CompList.GetByID(CaseWorkflowManagerApplet.m_FeeType);
            try
            {
                if (FT != null)
                {
                    // make sure component has a valid fee type key
                    if (FT.FeeTypeKey <= 1)
                        FT.FeeTypeKey = int.Parse(GetStateValue(m_FeeTypeKey).ToString());

                    // A display name that is empty or a single space means the user cleared the
                    // handler, so the formula is cleared.
                    if (FT.AddOnConditionFormula.HandlerDisplayName.Length == 0 ||
                        FT.AddOnConditionFormula.HandlerDisplayName.CompareTo(" ") == 0)
                    {
                        // user can clear event handler here
                        FT.AddOnConditionFormula.Clear();
                    }

                    // The add-on process state is handled the same way. A non-blank code is
                    // reloaded under the fee type's own case type, so the key and case type match.
                    if (FT.AddOnProcessState.Code.Length == 0
                        || FT.AddOnProcessState.Code.CompareTo(" ") == 0)
                    {
                        FT.AddOnProcessState.Clear();
                    }
                    else if (FT.AddOnProcessState.Code.Length > 0)
                    {
                        // make sure consistent case type keys are being passed
                        FT.AddOnProcessState.CaseType.CaseTypeKey = FT.CaseType.CaseTypeKey;
                        FT.AddOnProcessState.CaseType.LoadByKey();
                        // cycle the process state collection
                        FT.AddOnProcessState.Load();
                    }
                    // ProcessCollectionsRecursively is set to true before Update.
                    FT.ProcessCollectionsRecursively = true;

                    FT.BeginTransaction("CaseFeeType");
                    // The access group is updated before the row. If it fails, the row is not
                    // written and the transaction is rolled back below.
                    res += UpdateFeeTypeAccessGroup(ref FT);
                    if (res.IsSuccess)
                    {
                        res += FT.Update();
                        if (res.IsSuccess)
                        {
                            // retrieve the updated case type component from component list
                            // update the feet type business collection so the tree can be updated properly
                            res = FT.CommitTransaction("CaseFeeType");
                            if (res.IsSuccess)
                            {
                                // This relies on OnUpdateFeeType having put a CaseType component
                                // under m_AppTypeCompId.
                                ICaseType appType = (ICaseType)CompList.GetByID(CaseWorkflowManagerApplet.m_AppTypeCompId);



                                // make sure the collection is empty
                                appType.FeeTypes.Clear();
                                // update the fee type collection
                                appType.FeeTypes.CaseType = FT.CaseType.CaseTypeKey;

                                // Milestone fee types are further filtered by their add-on process
                                // state. Others load every fee type of the case type.
                                if (IsMileStone)
                                {
                                    appType.FeeTypes.AddOnProcessState = FT.AddOnProcessState.ProcessStateKey;
                                }

                                res += appType.FeeTypes.Load();

                                #region Refresh Grids
                                Welririx.UI.Web.Controls.GridState MyGridSt = (GridState)GetControlValueContaining("gridFeeTypes");
                                if (MyGridSt != null)
                                {
                                    MyGridSt.Refresh(true);
                                }
                                #endregion
                            }
                        }
                        else
                        {
                            res += FT.RollBackTransaction("CaseFeeType");
                        }
                    }
                    else
                    {
                        FT.RollBackTransaction("CaseFeeType");
                        OpenMessageBox("Failed to update the fee type");
                    }
                }
                this.SaveStateValue("CurrentPage", "CaseFeeScheduleTree.aspx");
            }
            catch (Exception x)
            {
                // Rolls back the same named transaction after any exception.
                res += FT.RollBackTransaction("CaseFeeType");
                this.OpenErrorBox(x);
            }
            return res;
        }

        //This function is called on add/update of a fee type
        private void ReplaceNodeFeeTypeTreeCommands(string sNodeId, string strGroup, string strFeeTypeDesc, int nFeeTypeKey)
        {
            string sFeeTypeKey = nFeeTypeKey.ToString();
            TreeNodeWeb currNode = new TreeNodeWeb(sNodeId, strFeeTypeDesc);
            currNode.IconUrl = "none";

            MenuCommand mCmd = new MenuCommand("Open Fee Type", "OnUpdateFeeType");
            // The view access ids match those used by AddFeeTypeTreeCommands for the same two
            // entries, so both ways of building the node give the same menu.
            mCmd.ViewAccessId = 1475;
            currNode.ContextMenu.Add(mCmd);

            mCmd = new MenuCommand("Delete Fee Type", "OnDeleteFeeType");
            mCmd.ViewAccessId = 1476;
            currNode.ContextMenu.Add(mCmd);

            Page.AddCommand(new CmdTreeReplaceNode(m_PROCESSMANAGER_TREE_ID, sNodeId, currNode));
            Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sFeeTypeKey));
        }
        #endregion
    }

}
