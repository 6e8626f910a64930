/*
 * Handles the fee and review-detail actions of a case workflow tree: adding and saving fee types,
 * managing fee groups, picking a library fee, choosing the grid for a clicked node, and adding,
 * editing and deleting review detail types. Most handlers read keys out of the ActionNodeId of the
 * process manager tree's TreeSelectionState, so the layout of node ids ties them together.
 * Components persist between requests in CompList under fixed ids, and values such as CurrentPage,
 * CurrentMode, FeeTypeNode and DtlTypeNode persist in saved state. An On... handler fills these
 * and opens a window or child applet; a save method or callback later reads them back and writes
 * in a transaction.
 */
using System.Web;
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using System.Web.UI.WebControls;
using System.Collections;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.CDR.CodeEnforcement;
using CDRCommonApplet;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
    {
        #region Public Methods
        /// <summary>Opens the fee type window for the selected case type or process state.</summary>
        /// <events guid="{02ED1CF4-E3AE-4B28-A0DB-6A8FACB52DC3}">
        ///  <register name="SGAdd" on="OnAddFeeType" />
        /// </events>
        public Result OnAddFeeType()
        {
            // Prepares a new fee type for the fee dialog, keyed from the clicked node; the branch
            // taken sets IsMileStone, which SaveFeeType later reads to choose how to reload the
            // case type's fee list.
            Result oRes = Result.Success;
            try
            {
                // Without a tree selection nothing is prepared and Success is returned.
                TreeSelectionState oTss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (oTss != null)
                {
                    // The case type component is reused across calls; it is created and registered
                    // under m_AppTypeCompId only when none is stored, so SaveFeeType can later
                    // find it there.
                    ICaseType oApplType = CompList.GetByID(m_AppTypeCompId) as ICaseType;

                    if (oApplType == null)
                    {
                        oApplType = NewComponent(CaseTypeMoniker) as ICaseType;
                        CompList.Add(oApplType, m_AppTypeCompId);
                    }

                    if (oTss.ActionNodeId.StartsWith("AF_"))
                    {
                        // Nodes starting with "AF_" carry only a case type key, the text between
                        // the three-character prefix and the first "@". For "AF_12@X",
                        // IndexOf("@") is 5, so Substring(3, 2) gives 12.
                        oApplType.CaseTypeKey = int.Parse(oTss.ActionNodeId.Substring(3, oTss.ActionNodeId.IndexOf("@") - 3));

                        IFeeType oFeeType = NewComponent("Welririx.CDR.CodeEnforcement.FeeType") as IFeeType;
                        // Any earlier fee type under m_FeeType is removed first, so the dialog and
                        // SaveFeeType work on this fresh component.
                        CompList.RemoveByID(m_FeeType);
                        CompList.Add(oFeeType, m_FeeType);

                        // assign applicationtype value
                        oFeeType.CaseType.CaseTypeKey = int.Parse(oTss.ActionNodeId.Substring(3, oTss.ActionNodeId.IndexOf("@") - 3));

                        SaveStateValue("PROCESSSTATE", "Fees");

                        // IsMileStone false means SaveFeeType reloads the fee list filtered by
                        // case type only.
                        IsMileStone = false;
                        // CurrentPage "CaseFeeStandard.aspx" is what GetFeeTypeClass maps to
                        // STANDARD when the fee library popup is opened from this dialog.
                        SaveStateValue("CurrentPage", "CaseFeeStandard.aspx");
                        SaveStateValue("CurrentMode", "Add");

                        oRes = OpenModalWindow(PagePath + "/CaseFeeStandard.aspx", 590, 386, "Fee Type");
                    }
                    else // need to get milestone key
                    {
                        // Other nodes carry two keys as "<3 chars><process state key>*<case type
                        // key>@...". For "XX_7*12@Y", IndexOf("*") is 4 so Substring(3, 1) gives
                        // 7; nCurrPosRef is 5 and IndexOf("@") is 7, so Substring(5, 2) gives 12.
                        int nProcessStateKey = int.Parse(oTss.ActionNodeId.Substring(3, oTss.ActionNodeId.IndexOf("*") - 3));

                        int nCurrPosRef = oTss.ActionNodeId.IndexOf("*") + 1;
                        int nApplTypeKey = int.Parse(oTss.ActionNodeId.Substring(nCurrPosRef, oTss.ActionNodeId.IndexOf("@") - nCurrPosRef));

                        oApplType.CaseTypeKey = nApplTypeKey;
                        // The fee type collection is filtered by both keys before Load, so it
                        // holds only this case type's fees added on that process state.
                        oApplType.FeeTypes.CaseType = nApplTypeKey;
                        oApplType.FeeTypes.AddOnProcessState = nProcessStateKey;
                        oRes = oApplType.FeeTypes.Load();

                        IFeeType oFeeType = NewComponent("Welririx.CDR.CodeEnforcement.FeeType") as IFeeType;
                        CompList.RemoveByID(m_FeeType);
                        CompList.Add(oFeeType, m_FeeType);
                        oFeeType.Clear();

                        oFeeType.AddOnProcessState.ProcessStateKey = nProcessStateKey;
                        oFeeType.CaseType.CaseTypeKey = nApplTypeKey;
                        oFeeType.FeeTypeKey = 1;
                        oFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.CodeEnforcement;
                        // The process state is loaded by key; if that load fails the window is not
                        // opened and the failed Result is returned.
                        oRes = oFeeType.AddOnProcessState.LoadByKey();

                        if (oRes.IsSuccess)
                        {
                            // IsMileStone true makes SaveFeeType also filter the reloaded fee list
                            // by this process state.
                            IsMileStone = true;
                            SaveStateValue("PROCESSSTATE", "Fees");

                            SaveStateValue("CurrentPage", "CaseFeeStandard.aspx");
                            SaveStateValue("CurrentMode", "Add");

                            oRes = OpenModalWindow(PagePath + "/CaseFeeStandard.aspx", 590, 386, "Fee Type");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown in an error box; oRes then still holds whatever the last
                // completed step returned.
                OpenErrorBox(ex);
            }
            return oRes;
        }

        /// <summary>
        /// save the fee type and reload the fee types of the case type.
        /// </summary>
        public Result SaveFeeType()
        {
            // Writes the fee type built in the fee dialog and reloads the case type's fee list;
            // both components must already be in CompList, as OnAddFeeType leaves them, otherwise
            // nothing happens and Success is returned.
            Result oRes = Result.Success;
            try
            {

                ICaseType oApplType = CompList.GetByID(m_AppTypeCompId) as ICaseType;
                if (oApplType != null)
                {
                    IFeeType oFeeType = CompList.GetByID(m_FeeType) as IFeeType;
                    if (oFeeType != null)
                    {

                        // The case type key is copied from the case type component onto the fee
                        // type before saving.
                        oFeeType.CaseType.CaseTypeKey = oApplType.CaseTypeKey;

                        // A blank or single-space process state code means the fee is not tied to
                        // a process state, so the reference is cleared; otherwise the process
                        // state and its case type are loaded so the saved fee refers to loaded
                        // records.
                        if (oFeeType.AddOnProcessState.Code.Length == 0 || oFeeType.AddOnProcessState.Code.CompareTo(" ") == 0)
                        {
                            oFeeType.AddOnProcessState.Clear();
                        }
                        else
                        {
                            oFeeType.AddOnProcessState.CaseType.CaseTypeKey = oApplType.CaseTypeKey;
                            oFeeType.AddOnProcessState.CaseType.LoadByKey();
                            oFeeType.AddOnProcessState.Load();
                        }

                        oFeeType.ProcessCollectionsRecursively = true;

                        // Likewise a blank or single-space handler name clears the condition
                        // formula, so no formula is stored with the fee.
                        if (oFeeType.AddOnConditionFormula.HandlerDisplayName.Length == 0 || oFeeType.AddOnConditionFormula.HandlerDisplayName.CompareTo(" ") == 0)
                            oFeeType.AddOnConditionFormula.Clear();

                        // The add and the access group creation share one transaction named
                        // "SaveFeeType"; if either step fails the transaction is rolled back, so
                        // the fee type is not kept without its access group.
                        oFeeType.BeginTransaction("SaveFeeType");
                        oRes = oFeeType.Add();

                        if (oRes.IsSuccess)
                        {
                            // CreateFeeTypeAccessGroup receives the variable by ref and its Result
                            // is folded into oRes, which is checked again before the commit.
                            oRes += CreateFeeTypeAccessGroup(ref oFeeType);
                            if (oRes.IsSuccess)
                            {
                                oRes += oFeeType.CommitTransaction("SaveFeeType");

                                if (oRes.IsSuccess)
                                {
                                    // After the commit the collection is cleared and refiltered
                                    // the same way OnAddFeeType filtered it: by case type, and
                                    // also by process state when IsMileStone was set.
                                    oApplType.FeeTypes.Clear();
                                    oApplType.FeeTypes.CaseType = oFeeType.CaseType.CaseTypeKey;
                                    if (IsMileStone)
                                    {
                                        oApplType.FeeTypes.AddOnProcessState = oFeeType.AddOnProcessState.ProcessStateKey;
                                    }
                                    oRes += oApplType.FeeTypes.Load();

                                    // The grid is found by a partial control id and refreshed to
                                    // show the reloaded collection; IsClean is set only on this
                                    // fully successful path.
                                    GridState control = GetControlValueContaining("gridFeeTypes") as GridState;
                                    if (control != null)
                                        control.Refresh(true);

                                    IsClean = true;
                                }
                            }
                            else
                            {
                                oFeeType.RollBackTransaction("SaveFeeType");
                            }
                        }
                        else
                        {
                            oFeeType.RollBackTransaction("SaveFeeType");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return oRes;

        }
        /// <events guid="{2BE8DE92-04BF-4219-8C8B-EA406A6E62E3}">
        ///  <register name="SGMAdd" on="OnAddFeeGroup" />
        /// </events>
        public Result OnAddFeeGroup()
        {
            // Starts the add-fee-group dialog with a fresh FeeGroup component in CompList under
            // m_FeeGroup, replacing any earlier one; SaveFeeGroup later writes that same
            // component.
            Result oRes = Result.Success;
            try
            {
                IFeeGroup oFeeGrp = CompList.GetByID(m_FeeGroup) as IFeeGroup;
                if (oFeeGrp != null)
                    CompList.Remove(oFeeGrp, m_FeeGroup);

                // The component is created through ServerApplication with the current user and is
                // stored only when creation returned an IFeeGroup; the window is opened in either
                // case.
                oFeeGrp = ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.FeeGroup", null, CurrentUser) as IFeeGroup;
                if (oFeeGrp != null)
                {
                    CompList.Add(oFeeGrp, m_FeeGroup);
                }
                // CurrentPage and CurrentMode record which dialog is open and in which mode;
                // SaveFeeGroup and UpdateFeeGroup set CurrentPage back to the tree page.
                this.SaveStateValue("CurrentPage", "CaseFeeGroup.aspx");
                this.SaveStateValue("CurrentMode", "Add");
                oRes = OpenModalWindow(PagePath + "/CaseFeeGroup.aspx", 800, 636, "Fee Group");

            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return oRes;
        }

        public Result SaveFeeGroup()
        {
            // Writes the fee group filled in by the dialog that OnAddFeeGroup opened; a tree
            // selection is required, although only the fixed fee schedules node is refreshed
            // afterwards.
            Result oRes = Result.Success;
            try
            {
                TreeSelectionState oTss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (oTss == null)
                {
                    return oRes;
                }

                string sFeeGroupNode = m_FEESCHEDULES_ID;

                IFeeGroup oFeeGrp = CompList.GetByID(m_FeeGroup) as IFeeGroup;
                if (oFeeGrp != null)
                {
                    // Add runs in a transaction; on success it is committed and the children of
                    // the fee schedules node are rebuilt so the new group appears, on failure it
                    // is rolled back and a message is shown.
                    oFeeGrp.BeginTransaction();
                    oRes = oFeeGrp.Add();
                    if (oRes.IsSuccess)
                    {
                        oFeeGrp.CommitTransaction();
                        oRes = PopulateChildNodes(sFeeGroupNode);
                        IsClean = true;
                    }
                    else
                    {
                        oFeeGrp.RollBackTransaction();
                        OpenMessageBox("Failed to add a new fee group.");
                    }
                }
                // CurrentPage is reset to the tree page whether or not the add succeeded, but not
                // when an exception is thrown.
                SaveStateValue("CurrentPage", "CaseFeeScheduleTree.aspx");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return oRes;
        }
        /// <events guid="{5AC29878-564B-4C7C-AE2F-8DC040AF7B33}">
        ///  <register name="SGMDelete" on="OnDeleteFeeGroup" />
        /// </events>
        public Result OnDeleteFeeGroup()
        {
            // Deletes the fee group behind the clicked tree node, refusing while the node still
            // has child fee nodes.
            Result oRes = Result.Success;
            try
            {
                TreeSelectionState oTss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (oTss == null)
                {
                    return oRes;
                }

                string sFeeGroupCode = oTss.ActionNodeId;

                // CheckFeeNodes is given the full node id; when it reports children the user is
                // told to remove them and Success is returned without deleting.
                if (CheckFeeNodes(sFeeGroupCode))
                {
                    OpenMessageBox("Remove the child nodes before deleting this fee group.");
                    return oRes;
                }

                // A fresh component is used here rather than the one stored in CompList.
                IFeeGroup oFeeGrp = NewComponent("Welririx.CDR.CodeEnforcement.FeeGroup") as IFeeGroup;
                if (oFeeGrp != null)
                {
                    // The group code is the node id up to the last "@FS", so the id must contain
                    // "@FS"; for "GRP1@FS" the code is "GRP1".
                    oFeeGrp.Code = sFeeGroupCode.Substring(0, sFeeGroupCode.LastIndexOf("@FS"));
                    oRes = oFeeGrp.LoadByID();
                    // IsSuccess alone is not taken as proof that the row exists; NoDataFound is
                    // excluded separately, and either failure leads to the not-found message.
                    if (oRes.IsSuccess && oRes != Result.NoDataFound)
                    {
                        oFeeGrp.BeginTransaction();
                        oRes = oFeeGrp.Delete();
                        if (oRes.IsSuccess)
                        {
                            oFeeGrp.CommitTransaction();
                            // After the commit the node is removed from the tree on the page by a
                            // CmdTreeDeleteNode command keyed by the same node id.
                            Page.AddCommand(new CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID, sFeeGroupCode));
                        }
                        else
                        {
                            oFeeGrp.RollBackTransaction();
                            OpenMessageBox("Failed to delete the selected fee group.");
                        }
                    }
                    else
                    {
                        OpenMessageBox("Couldn't find the selected fee group in the system.");
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return oRes;
        }

        /// <events guid="{3C4E452B-36AF-48FA-8050-8B895F6124A0}">
        ///  <register name="SGMUpdate" on="OnUpdateFeeGroup" />
        /// </events>
        public Result OnUpdateFeeGroup()
        {
            // Opens the fee group dialog in Update mode for the clicked group, using the FeeGroup
            // component already in CompList; if none is stored there, nothing is opened.
            Result oRes = Result.Success;
            try
            {
                TreeSelectionState oTss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (oTss == null)
                {
                    return oRes;
                }

                string sFeeGroupCode = oTss.ActionNodeId;

                // As with deletion, an update is blocked while the group has child fee nodes.
                if (CheckFeeNodes(sFeeGroupCode))
                {
                    OpenMessageBox("The selected fee group has fee(s)");
                    return oRes;
                }

                IFeeGroup oFeeGrp = CompList.GetByID(m_FeeGroup) as IFeeGroup;
                if (oFeeGrp != null)
                {
                    // Same code extraction as in OnDeleteFeeGroup: the text before the last "@FS"
                    // of the node id.
                    oFeeGrp.Code = sFeeGroupCode.Substring(0, sFeeGroupCode.LastIndexOf("@FS"));
                    oRes = oFeeGrp.LoadByID();
                    // The dialog opens only when the group was found; UpdateFeeGroup then writes
                    // this loaded component.
                    if (oRes.IsSuccess && oRes != Result.NoDataFound)
                    {
                        SaveStateValue("CurrentPage", "CaseFeeGroup.aspx");
                        SaveStateValue("CurrentMode", "Update");
                        oRes = OpenModalWindow(PagePath + "/CaseFeeGroup.aspx", 800, 636, "Fee Group");
                    }
                    else
                    {
                        OpenMessageBox("Failed to load the selected fee group");
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return oRes;
        }

        public Result UpdateFeeGroup()
        {
            // Writes the edited fee group from CompList and rebuilds its tree node so the label
            // reflects the saved code and description.
            Result oRes = Result.Success;
            try
            {
                TreeSelectionState oTss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (oTss == null)
                {
                    return oRes;
                }

                // The node id is read before the update because the old node is deleted by this id
                // after the commit.
                string sFeeGroupCode = oTss.ActionNodeId;

                IFeeGroup oFeeGrp = CompList.GetByID(m_FeeGroup) as IFeeGroup;
                if (oFeeGrp != null)
                {
                    oFeeGrp.BeginTransaction();
                    oRes = oFeeGrp.Update();
                    if (oRes.IsSuccess)
                    {
                        oFeeGrp.CommitTransaction();
                        // The tree node is deleted and added back rather than relabelled;
                        // AddFeeGroupTreeCommands receives the display text and the code.
                        Page.AddCommand(new CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID, sFeeGroupCode));

                        // The label is "Code - Description", or the code alone when the
                        // description is empty; for code "GRP1" and description "Permits" it is
                        // "GRP1 - Permits".
                        string sFeeGroupDisplay = "";
                        if (oFeeGrp.Description.Length > 0)
                        {
                            sFeeGroupDisplay = oFeeGrp.Code + " - " + oFeeGrp.Description;
                        }
                        else
                        {
                            sFeeGroupDisplay = oFeeGrp.Code;
                        }

                        AddFeeGroupTreeCommands(sFeeGroupDisplay, oFeeGrp.Code);

                        IsClean = true;
                    }
                    else
                    {
                        oFeeGrp.RollBackTransaction();
                        OpenMessageBox("Failed to update the fee group");
                    }
                }
                // As in SaveFeeGroup, CurrentPage returns to the tree page after either outcome.
                SaveStateValue("CurrentPage", "CaseFeeScheduleTree.aspx");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return oRes;
        }

        /// <summary>
        /// Based on the current page return the appropiate Fee Type Class.
        /// </summary>
        /// <returns>ApplicationFeeType</returns>
        ApplicationFeeType GetFeeTypeClass()
        {
            //assign the appropiate fee type
            ApplicationFeeType oFeeType = ApplicationFeeType.BLANK;
            // Maps the CurrentPage value saved when a fee dialog was opened to the fee class; any
            // other page name leaves BLANK. CurrentPage must already be saved as a string, since
            // CompareTo is called on it.
            string sCurrentPage = (string)GetStateValue("CurrentPage");
            if (sCurrentPage.CompareTo("CaseFeeStandard.aspx") == 0)
            {
                oFeeType = ApplicationFeeType.STANDARD;
            }
            else if (sCurrentPage.CompareTo("CaseFeeAtCost.aspx") == 0)
            {
                oFeeType = ApplicationFeeType.ATCOST;
            }
            else if (sCurrentPage.CompareTo("CaseFeeInitialDeposit.aspx") == 0)
            {
                oFeeType = ApplicationFeeType.INITIALDEPOSIT;
            }
            else if (sCurrentPage.CompareTo("CaseFeeAdditionalDeposit.aspx") == 0)
            {
                oFeeType = ApplicationFeeType.ADDITIONALDEPOSIT;
            }
            return oFeeType;
        }


        /// <events guid="{9FFDEF2B-EB69-4800-973B-33F189A1EFAF}">
        ///  <register name="SGMFeeLibPopup" on="OnFeeLibraryPopup" />
        /// </events>
        public Result OnFeeLibraryPopup()
        {
            // Opens the fee library picker for the fee dialog that is currently open, passing the
            // product family, the fee class derived from CurrentPage, and the code and description
            // currently typed into the dialog.
            Result oRes = Result.Success;

            string sCode = "";
            string sDescription = "";

            ApplicationFeeType oFeeType = GetFeeTypeClass();

            sCode = (string)GetControlValueContaining("ebFeeCode");
            sDescription = (string)GetControlValueContaining("ebFeeDescription");

            // OnFeeLibraryPopupClosed is registered as the callback that receives the picker's
            // result.
            oRes = CallChildApplet("Welririx.CDR.FeeLibraryPopupApplet", new EventDelegate(OnFeeLibraryPopupClosed), new object[] { CDRProductFamily.CodeEnforcement, oFeeType, sCode, sDescription });

            return oRes;
        }

        /// <summary>
        /// Load the slected Fee Type from the libary and move into a FeeType record
        /// </summary>
        public Result OnFeeLibraryPopupClosed(params object[] val)
        {
            // Copies the fee chosen in the library picker into the open fee dialog and onto the
            // fee type in CompList; both the m_FeeTypeLib and m_FeeType components must already be
            // stored there.
            Result oRes = Result.Success;
            Welririx.CDR.IFeeType oFeeTypeLib = CompList.GetByID(m_FeeTypeLib) as Welririx.CDR.IFeeType;
            IFeeType oFeeType = CompList.GetByID(m_FeeType) as IFeeType;

            // The popup source entry is taken out of the session each time the picker closes.
            if (VContext.Session[SessionPopupSource] != null)
            {
                String browseSource = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            // Only a first argument that is a GridState with a selected key is acted on; a null or
            // empty array or any other value leaves the dialog unchanged and returns Success.
            if (val != null)
            {
                if (val.Length > 0)
                {
                    if (val[0] is GridState)
                    {
                        GridState oGrd = val[0] as GridState;

                        if (oGrd != null)
                        {
                            if (oGrd.SelectedKey != null)
                            {
                                // The selected key is turned into an int through its string form,
                                // and the library fee type is loaded by that key.
                                oFeeTypeLib.FeeTypeKey = int.Parse(oGrd.SelectedKey.ToString());
                                oFeeTypeLib.LoadByKey();
                                oRes += SetControlValue("ebFeeCode", oFeeTypeLib.FeeCode);
                                // The description box is filled only if setting the code box
                                // succeeded.
                                if (oRes.IsSuccess)
                                {
                                    oRes += SetControlValue("ebFeeDescription", oFeeTypeLib.FeeDescription);
                                }

                                // The library record is attached to the fee type whatever the
                                // control updates returned; at-cost fees then also go through
                                // SwapAtCostSetup.
                                oFeeType.FeeLibraryType = oFeeTypeLib;
                                if (oFeeType.FeeClass == ApplicationFeeType.ATCOST)
                                {
                                    oRes += SwapAtCostSetup();
                                }
                            }
                        }
                    }
                }
            }

            return oRes;

        }

        /// <summary>
        /// Checks whether the clicked Node is of the given type.
        /// </summary>
        /// <param name="tss">Node that was clicked</param>
        /// <param name="sGridName">the Grid control name to examine to determine the node type</param>
        /// <param name="sColID">the column in which the type is checked</param>
        /// <param name="sPrefix">type to compare</param>
        /// <param name="bMatch">return to tell you if the node is correct type or not</param>
        public Result NodeTypeMatch(TreeSelectionState tss, string sGridName, string sColID, string sPrefix, out bool bMatch)
        {
            // Reports through bMatch whether the clicked node is of the kind named by sPrefix,
            // using the visibility of a grid column to tell nodes ending in
            // m_ProcessStateNodeSuffix from other nodes.
            Result oRes = Result.Success;
            bMatch = false;

            // A null selection or grid name is an error with code 21; a node without the prefix is
            // not an error and simply leaves bMatch false.
            if (tss != null && sGridName != null)
            {
                string currentNode = tss.ActionNodeId;
                if (currentNode.StartsWith(sPrefix))
                {
                    GridState oGridState = (GridState)GetControlValueContaining(sGridName);
                    if (oGridState != null)
                    {
                        // Only the first column whose ID equals sColID is checked; if none does,
                        // bMatch stays false.
                        for (int i = 0; i < oGridState.Columns.Count; i++)
                        {
                            if (oGridState.Columns[i].ID == sColID)
                            {
                                // The node matches when visibility and suffix disagree: a visible
                                // column with a node not ending in m_ProcessStateNodeSuffix, or a
                                // hidden column with a node that does. A visible column with a
                                // suffixed node gives false.
                                if (oGridState.Columns[i].Visible && (!currentNode.EndsWith(m_ProcessStateNodeSuffix))
                                    || (!oGridState.Columns[i].Visible && currentNode.EndsWith(m_ProcessStateNodeSuffix)))
                                {
                                    bMatch = true;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        oRes = new Result(21, ResultSeverity.Error, "Node selection failed");
                    }
                }
            }
            else
            {
                oRes = new Result(21, ResultSeverity.Error, "Node selection failed");
            }
            return oRes;
        }

        /// <summary>
        /// Display the approprite Node Grid for all types of nodes
        /// </summary>
        public void DisplayNodeGrid()
        {
            // Chooses the control shown in the uccTypes area for the clicked node by testing its
            // id against fixed prefixes and suffixes; each loader reports through bRowSelected
            // whether it showed its own grid.
            Result oRes = Result.Success;
            bool bRowSelected = false;
            try
            {
                TreeSelectionState oSs = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (oSs == null)
                {
                    return;
                }
                string sActionNode = oSs.ActionNodeId;

                if (sActionNode != null)
                {
                    // The "@AT" test stands apart from the else-if chain, so a node ending in
                    // "@AT" still goes through the prefix tests below as well.
                    if (sActionNode.EndsWith("@AT"))
                    {
                        bRowSelected = LoadCaseTypes(sActionNode);
                    }

                    // In the chain only the first matching test runs, so the order of these tests
                    // decides which loader handles a node that fits more than one.
                    if (sActionNode.StartsWith("PSAPTYPE_"))
                    {
                        LoadCaseTypesForProcessState(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith("PSSTACHK_"))
                    {
                        LoadStatusChecksForProcessState(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.EndsWith("@PS"))
                    {
                        // This branch and the next leave bRowSelected false, so the generic types
                        // grid swap at the end also runs for them.
                        this.SwapView("uccTypes", PagePath + "/CaseWorkflowProcessManagerCheckTypeGridEmpty.ascx");
                    }
                    else if (sActionNode.CompareTo(m_ProcessState_ID) == 0)
                    {
                        this.SwapView("uccTypes", PagePath + "/CaseWorkflowProcessManagerCheckTypeGridEmpty.ascx");
                    }
                    else if (sActionNode.StartsWith("PSI_"))
                    {
                        LoadInspectionsGrid(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith("PSR_"))
                    {
                        LoadReviewsGrid(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith("PSC_"))
                    {
                        LoadConditionsGrid(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith(m_REGULARPREFIX))
                    {
                        // Fee nodes are recorded in FeeTypeNode state and detail nodes in
                        // DtlTypeNode; OnCreateReviewDetailType falls back to DtlTypeNode when the
                        // clicked node does not match.
                        SaveStateValue("FeeTypeNode", sActionNode);
                        LoadRegularFeeGrid(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith(m_ATCOSTPREFIX))
                    {
                        SaveStateValue("FeeTypeNode", sActionNode);
                        LoadAtCostFeeGrid(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith(m_ADDITIONALDEPOSITPREFIX))
                    {
                        SaveStateValue("FeeTypeNode", sActionNode);
                        LoadAdditionalDepositFeeGrid(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith(m_INITIALDEPOSITPREFIX))
                    {
                        SaveStateValue("FeeTypeNode", sActionNode);
                        LoadInitialDepositFeeGrid(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith("PSH_"))
                    {
                        // The hearing type loader returns a Result instead of an out flag, and its
                        // success counts as a selected row.
                        oRes = LoadHearingTypeListForPS(sActionNode);
                        if (oRes.IsSuccess)
                            bRowSelected = true;
                    }
                    else if (sActionNode.StartsWith(m_CaseDetailsNodePrefix))
                    {
                        SaveStateValue("DtlTypeNode", sActionNode);
                        LoadCaseDetailsGrid(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith(m_HearingDetailsNodePrefix))
                    {
                        SaveStateValue("DtlTypeNode", sActionNode);
                        LoadHearingDetailsGrid(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith(m_ReviewDetailsNodePrefix))
                    {
                        SaveStateValue("DtlTypeNode", sActionNode);
                        LoadReviewDetailsGrid(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith(m_InspectionDetailsNodePrefix))
                    {
                        SaveStateValue("DtlTypeNode", sActionNode);
                        LoadInspectionDetailsGrid(sActionNode, out bRowSelected);
                    }
                    else if (sActionNode.StartsWith("PSCS_"))
                    {
                        LoadConstraintsGrid(sActionNode, true, out bRowSelected);
                    }
                    //when no row is selected, display the generic types grid
                    if (!bRowSelected)
                    {
                        this.SwapView("uccTypes", PagePath + "/CaseWorkflowTypesGrid.ascx");
                    }
                }
            }
            catch (System.Exception e)
            {
                OpenErrorBox(e);
            }
        }

        /// <summary>
        /// Load the child nodes of the selected tree node
        /// </summary>
        /// <events guid="{eb15b1dc-6d78-49fa-88a0-b0027d3cdaa2}">
        ///  <register name="PLTPostLoad" on="LoadChildNodes" />
        /// </events>
        public Result LoadChildNodes()
        {
            // Runs on the PLTPostLoad event and builds the children of the clicked node; with no
            // selection nothing is loaded and Success is returned.
            Result oRes = Result.Success;

            try
            {
                TreeSelectionState oTss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (oTss != null)
                {
                    string nodeID = oTss.ActionNodeId;
                    oRes = PopulateChildNodes(nodeID);
                }
            }
            catch (System.Exception e)
            {
                OpenErrorBox(e);
            }

            return oRes;
        }

        /// <summary>
        /// Clear the component list and close the applet.
        /// </summary>
        public Result OnValidate()
        {
            // Every component in CompList is dropped before the view closes.
            CompList.Clear();
            return CloseView();
        }

        /// <summary>
        /// opens the applet to Add a detail type
        /// </summary>
        public Result OnCreateReviewDetailType()
        {
            // Opens the review detail applet in Add mode with a new review detail type tied to the
            // case type or process state whose key is in the node id.
            Result oRes = Result.Success;

            // add mode
            SaveStateValue("CurrentMode", "Add");

            TreeSelectionState oTss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (oTss != null)
            {
                string sActionNode = "";
                bool bMatch = false;

                // The clicked node is used only when NodeTypeMatch accepts it for the review
                // details grid; otherwise the detail node saved by DisplayNodeGrid is used, and if
                // neither exists an "Invalid Node Selection" error is returned.
                oRes = NodeTypeMatch(oTss, "gridReviewDetails", "gridColumn5", m_ReviewDetailsNodePrefix, out bMatch);
                if (oRes.IsSuccess)
                {
                    if (bMatch)
                    {
                        sActionNode = oTss.ActionNodeId;
                    }
                    else
                    {
                        if (GetStateValue("DtlTypeNode") != null)
                        {
                            sActionNode = GetStateValue("DtlTypeNode").ToString();
                        }
                    }

                    if (sActionNode.Length == 0)
                    {
                        oRes += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
                    }
                    else
                    {
                        // Nothing opens unless the review detail type collection is already in
                        // CompList.
                        IReviewDetailTypeCollection oReviewDetailTypeCol = CompList.GetByID(m_REVIEWDETAILTYPECOLLECTION_ID) as IReviewDetailTypeCollection;

                        if (oReviewDetailTypeCol != null)
                        {
                            // Any earlier detail type under m_REVIEWDETAILTYPE_ID is removed so
                            // the new one can be stored under that id.
                            if (CompList.GetByID(m_REVIEWDETAILTYPE_ID) != null)
                            {
                                CompList.RemoveByID(m_REVIEWDETAILTYPE_ID);
                            }
                            IReviewDetailType oReviewDetailType = NewComponent(ReviewDetailTypeMoniker) as IReviewDetailType;

                            if (oReviewDetailType != null)
                            {
                                CompList.Add(oReviewDetailType, m_REVIEWDETAILTYPE_ID);

                                // The child applet receives one ArrayList holding the collection,
                                // the new detail type and the mode string, in that order.
                                ArrayList al = new ArrayList();
                                al.Add(oReviewDetailTypeCol);
                                al.Add(oReviewDetailType);
                                al.Add("Add");

                                if (sActionNode.EndsWith(m_ProcessStateNodeSuffix)) // created from process state
                                {
                                    // The key lies between the prefix and the suffix: with a
                                    // 4-character prefix and a 3-character suffix, a 9-character
                                    // node id gives Substring(4, 9 - 4 - 3), the two characters in
                                    // the middle.
                                    int nProcessStateKey = int.Parse(sActionNode.Substring(m_ReviewDetailsNodePrefix.Length,
                                        sActionNode.Length - m_ReviewDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));
                                    // For a process state node the key goes to the review type's
                                    // add-on process state, which is loaded by key before the
                                    // applet opens.
                                    oReviewDetailType.ReviewType.AddOnProcessState.ProcessStateKey = nProcessStateKey;
                                    oRes += oReviewDetailType.ReviewType.AddOnProcessState.LoadByKey();

                                    CallChildApplet(ReviewDetailAppletMoniker, new EventDelegate(UpdateReviewDetailsGrid), new object[] { al });
                                }
                                else // created from case type
                                {
                                    // For other nodes the same arithmetic uses
                                    // m_CaseTypeNodeSuffix, and the key is loaded as the review
                                    // type's case type.
                                    int nCaseTypeKey = int.Parse(sActionNode.Substring(m_ReviewDetailsNodePrefix.Length,
                                        sActionNode.Length - m_ReviewDetailsNodePrefix.Length - m_CaseTypeNodeSuffix.Length));
                                    oReviewDetailType.ReviewType.CaseType.CaseTypeKey = nCaseTypeKey;
                                    oRes += oReviewDetailType.ReviewType.CaseType.LoadByKey();

                                    // UpdateReviewDetailsGrid is registered as the callback for
                                    // when the applet closes.
                                    oRes += CallChildApplet(ReviewDetailAppletMoniker, new EventDelegate(UpdateReviewDetailsGrid), new object[] { al });
                                }
                            }
                        }
                    }
                }
            }
            return oRes;
        }

        /// <summary>
        /// delete the selected detail type
        /// </summary>
        public Result OnDeleteReviewDetailType(params object[] obj)
        {
            // Deletes the rows marked for deletion in the review details grid, then the access
            // group of each deleted detail type.
            Result oRes = Result.Success;
            GridState oGridState = (GridState)GetControlValueContaining("gridReviewDetails");
            if (oGridState != null)
            {
                IReviewDetailType oReviewDetailType = NewComponent(ReviewDetailTypeMoniker) as IReviewDetailType;
                IAccessGroup oGroup = NewComponent("Welririx.Core.AccessControl.AccessGroup") as IAccessGroup;

                if (oReviewDetailType != null && oGroup != null)
                {
                    // The access group keys are read before the rows are deleted, because the
                    // records cannot be loaded once they are removed.
                    int[] nKeys = new int[oGridState.DeletedKeys.Count];
                    for (int i = 0; i < nKeys.Length; i++)
                    {
                        // One component is reused: each deleted key is loaded into it in turn and
                        // its access group key copied out. For DeletedKeys 5 and 9, nKeys gets the
                        // access group key of record 5, then that of record 9.
                        oReviewDetailType.PrimaryKey = oGridState.DeletedKeys[i];
                        oReviewDetailType.LoadByKey();
                        nKeys[i] = oReviewDetailType.AccessItem.AccessGroup.AccessGroupKey;
                    }

                    oRes = DeleteGridRows(oGridState, m_REVIEWDETAILTYPECOLLECTION_ID);
                    // Once any deletion fails, oRes stays failed and the remaining access groups
                    // are skipped.
                    foreach (int nKey in nKeys)
                    {
                        // The access groups are deleted only after the grid rows are deleted
                        // successfully.
                        if (oRes.IsSuccess)
                            oRes = oGroup.DeleteAccessGrp(nKey);
                    }
                }
            }
            return oRes;
        }

        /// <summary>
        /// edit the selected detail type
        /// </summary>
        /// <param name="reviewDetailTypeKey"></param>
        public Result OnEditReviewDetailType(int reviewDetailTypeKey)
        {
            // Opens the review detail applet in Update mode for the detail type with the given
            // key, found by a linear search of the collection in CompList.
            Result oRes = Result.Success;
            bool bRowSelected = false;

            SaveStateValue("CurrentMode", "Update");

            IReviewDetailTypeCollection oReviewDetailTypeCol = CompList.GetByID(m_REVIEWDETAILTYPECOLLECTION_ID) as IReviewDetailTypeCollection;
            if (oReviewDetailTypeCol != null)
            {
                // get the detail type
                IReviewDetailType oReviewDetailType = null;
                foreach (IReviewDetailType oDetailType in oReviewDetailTypeCol)
                {
                    if (oDetailType.ReviewDetailTypeKey == reviewDetailTypeKey)
                    {
                        oReviewDetailType = oDetailType;
                        bRowSelected = true;
                        break;
                    }
                }

                // If no item has that key, nothing opens and Success is returned.
                if (bRowSelected)
                {
                    ArrayList al = new ArrayList();
                    al.Add(oReviewDetailTypeCol);
                    al.Add(oReviewDetailType);
                    // Same argument layout as in OnCreateReviewDetailType with "Update" as the
                    // mode; the found item itself is passed, so the applet receives the
                    // collection's own item.
                    al.Add("Update");
                    oRes += CallChildApplet(ReviewDetailAppletMoniker, new EventDelegate(UpdateReviewDetailsGrid), new object[] { al });
                }
            }
            return oRes;
        }

        /// <summary>
        /// refresh the review details grid
        /// </summary>
        public Result UpdateReviewDetailsGrid(params object[] val)
        {
            // Callback for the review detail applet; its arguments are ignored and the review
            // details grid is refreshed to show the collection's current contents.
            Result oRes = Result.Success;
            GridState control = FindGridState("gridReviewDetails");
            if (control != null)
                control.Refresh(true);

            return oRes;
        }
        #endregion
    }
}
