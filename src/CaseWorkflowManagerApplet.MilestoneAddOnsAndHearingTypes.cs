/*
 * Maintains a case type's milestones (process states), its hearing templates and its
 * expiration-date formula. Most handlers fetch or build a business component, load it by key, run
 * Add, Update or Delete inside a transaction, commit or roll back, then refresh a grid or cached
 * collection. Shared state lives in CompList entries (m_CaseProcessState, the scratch
 * m_ApProcessState, m_HEARINGTYPECOL, m_AppTypeCompId), in state values such as CurrentMode,
 * CurrentGrid, HearingCaseTypeKey and HearingProcessStateKey, and in the session key
 * SessionPopupSource. Child applets and popups answer through EventDelegate callbacks, so a
 * handler that stores a key or popup source must run before the one that reads it.
 */
using System;
using System.Collections;

using Welririx;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using CDRCommonApplet;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
    {
        #region CaseProcessState Maintenance, business rules, load/add/update/delete

        // use popup source reference to let popup answer back to right applet function
        public Result ApTypePopupClosed(params object[] info)
        {
            // Only a GridState answer from the popup is handled; any other reply, or no reply at
            // all, falls through to plain success.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                // The session entry names the control that opened the popup, and it is removed as
                // soon as it is read so a later popup cannot pick up a stale target.
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string sTargetControl = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);

                    GridState oGridState = info[0] as GridState;
                    if (oGridState != null && oGridState.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow row in oGridState.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null)
                                {
                                    if (cell.Column.Bind.CompareTo("CaseProcessState.ProcessStateKey") == 0)
                                    {
                                        int iNewKey = int.Parse(cell.Value.ToString());
                                        if (iNewKey > 1)
                                            break;
                                    }
                                  }
                            }
                        }
                    }

                    // The selected key, turned into a string, becomes the value of the control
                    // that opened the popup, and that call's result is returned.
                    if (oGridState.SelectedKey != null)
                    {
                        return SetControlValue(sTargetControl,
                        Converter.CastToString(oGridState.SelectedKey));
                    }
                }
            }
            return Result.Success;		// always return at least success
        }

        /// <summary>
        /// Writes the added or updated rows of the gCaseTypes grid to the database one row at a
        /// time, filling the m_ApProcessState component from each row's cells. bAdd picks between
        /// AddedRows and UpdatedRows and between Add and Update. Any exception becomes a fatal
        /// result 30138 instead of propagating.
        /// </summary>
        private Result OnCaseApTypeProcessStateAddUpdate(bool bAdd)
        {
            bool bNoDuplicate = true;
            Result oResult = Result.Success;

            // The grid state's AddedRows or UpdatedRows list drives the row loop below.
            GridState oProcessStateGridControl = FindGridState("gCaseTypes");

            ICaseProcessState oProcessStateMaster;
            oProcessStateMaster = (ICaseProcessState)CompList.GetByID(m_CaseProcessState) as ICaseProcessState;
            // Nothing is written unless the master state has a real code; an empty code or a
            // single space counts as none, and the method then returns success without touching
            // the grid.
            if ((oProcessStateMaster != null) && (oProcessStateMaster.Code.Length > 0) &&
                (oProcessStateMaster.Code.CompareTo(" ") != 0) && oResult.IsSuccess)
            {
                try
                {
                    // go through grid and add or update it
                    IEnumerator iterRows;
                    if (bAdd == true)
                        iterRows = oProcessStateGridControl.AddedRows.GetEnumerator();
                    else
                        iterRows = oProcessStateGridControl.UpdatedRows.GetEnumerator();

                    // Checking oResult here makes the first failing row end the whole batch; rows
                    // committed before it stay committed.
                    while (oResult.IsSuccess && iterRows.MoveNext())
                    {
                        // The m_ApProcessState component is reused as scratch until a row is added.
                        // Clear() below wipes whatever the previous row left in it.
                        GridState.GridRow rowUpdate = (GridState.GridRow)iterRows.Current;
                        // create new state to hold new data
                        ICaseProcessState oNewState =
                                (ICaseProcessState)CompList.GetByID(m_ApProcessState) as ICaseProcessState;

                        // A missing scratch component skips the row without reporting an error.
                        if (oNewState != null)
                        {
                            oNewState.Clear();

                            // Set the Code the same as the Header, if the user doesn't set it
                            oNewState.Code = oProcessStateMaster.Code;

                            if (bAdd == false)
                            {
                                // find out whether update or add by checking key
                                int primaryKey = 0;
                                // For updates the gcKey cell holds the row's primary key. Only
                                // keys above 1 are loaded from the database first, so a key of 0
                                // or 1 leaves the cleared component holding just the cell values
                                // set below. A non-numeric cell makes int.Parse throw, which lands
                                // in the catch at the end.
                                GridState.GridCell key = rowUpdate.Cells["gcKey"] as GridState.GridCell;
                                primaryKey = int.Parse(key.Value.ToString());
                                if (primaryKey > 1)
                                {
                                    // load original values
                                    oNewState.ProcessStateKey = primaryKey;
                                    oResult = oNewState.LoadByKey();
                                }
                            }

                            // Each cell is written to the component property named by its column's
                            // Bind path; the first property the component rejects stops the row
                            // and the batch.
                            IEnumerator iterCells = rowUpdate.Cells.GetEnumerator();
                            while (oResult.IsSuccess && iterCells.MoveNext())
                            {
                                // set properties
                                oResult = oNewState.SetProperty(
                                    ((GridState.GridCell)iterCells.Current).Column.Bind,
                                    ((GridState.GridCell)iterCells.Current).Value);
                            }

                            if (oResult.IsSuccess)
                            {
                                // CheckBeforeAddOrUpdate gets !bAdd to know whether the row is an
                                // update. When it reports a duplicate the row is skipped without a
                                // message and, since oResult stays successful, the loop goes on to
                                // the next row.
                                bNoDuplicate = CheckBeforeAddOrUpdate(oNewState, !bAdd);

                                if (oResult.IsSuccess)
                                {
                                    if (bNoDuplicate == true)
                                    {
                                        if (bAdd == true)
                                        {
                                            // Add and commit run inside one transaction; a failed
                                            // Add rolls it back and stops the batch.
                                            oResult = oNewState.BeginTransaction();
                                            if (oResult.IsSuccess)
                                            {
                                                oResult = oNewState.Add();
                                                if (oResult.IsSuccess == true)
                                                {
                                                    oResult = oNewState.CommitTransaction();

                                                    if (oResult.IsSuccess == true)
                                                    {
                                                        // After the commit the new state joins the master
                                                        // case type's in-memory list, the same list
                                                        // OnCaseApTypeProcessStateSave scans for conflicts.
                                                        oProcessStateMaster.CaseType.CaseProcessStates.Add(oNewState);
                                                        // The list keeps this row: the next row gets a new scratch component.
                                                        CompList.RemoveByID(m_ApProcessState);
                                                        CompList.Add(NewComponent(ProcessStateMoniker), m_ApProcessState);
                                                        // The grid's pending edits are accepted and the grid
                                                        // redrawn after each committed row.
                                                        oProcessStateGridControl.AcceptEdits();
                                                        oProcessStateGridControl.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    oNewState.RollBackTransaction();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Update runs in its own transaction as well; a failed
                                            // Update rolls back and stops the batch.
                                            oResult = oNewState.BeginTransaction();
                                            if (oResult.IsSuccess)
                                            {
                                                // update any number of fields with the changed cells.
                                                oResult = oNewState.Update();
                                                if (oResult.IsSuccess == true)
                                                {
                                                    oResult = oNewState.CommitTransaction();

                                                    if (oResult.IsSuccess == true)
                                                    {
                                                        // After an update the master state is reloaded from
                                                        // its key rather than changed in memory.
                                                        oResult = oProcessStateMaster.LoadByKey();
                                                        oProcessStateGridControl.AcceptEdits();
                                                        oProcessStateGridControl.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    oNewState.RollBackTransaction();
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
                    // Any exception, including a failed int.Parse or cast, ends the batch with
                    // this fatal result.
                    oResult = new Result(30138L,
                        ResultSeverity.Fatal, "Exception adding grid data", ex);
                }
            }
            return oResult;
        }

        /// <summary>
        /// Closes the modal maintenance view without saving anything.
        /// </summary>
        public Result OnCaseApTypeProcessStateCancel()
        {
            // close modal view
            return CloseView();
        }

        /// <summary>
        /// Deletes the gCaseTypes row whose key comes first in DeletedKeys; one key is processed
        /// per call. The database delete runs in its own transaction, and the key is then also
        /// removed from the master case type's in-memory list of process states.
        /// </summary>
        public Result OnCaseApTypeProcessStateDelete()
        {
            Result oResult = Result.Success;
            try
            {
                GridState oProcessStateGridControl = (GridState)GetControlValueContaining("gCaseTypes");
                // A missing grid or an empty DeletedKeys list returns error 100 without touching
                // the database.
                if (oProcessStateGridControl == null || oProcessStateGridControl.DeletedKeys.Count == 0)
                {
                    return new Result(100L, ResultSeverity.Error,
                        "Could not find grid deleted keys in control list");
                }

                // The cast expects the grid to hold its keys as boxed int values.
                int primaryKey = (int)oProcessStateGridControl.DeletedKeys[0];

                // A fresh component, not the scratch m_ApProcessState, holds the state to delete,
                // so the edit view's record is left as it is.
                ICaseProcessState oDeletedState = (ICaseProcessState)NewComponent(ProcessStateMoniker, CurrentUser) as ICaseProcessState;
                if (oDeletedState != null)
                {
                    oDeletedState.ProcessStateKey = primaryKey;

                    oResult = oDeletedState.LoadByKey();
                    // NoDataFound is tested on its own besides IsSuccess; a state that is not
                    // found gets a message instead of a delete.
                    if (oResult.IsSuccess && oResult != Result.NoDataFound)
                    {
                        oResult = oDeletedState.BeginTransaction();
                        if (oResult.IsSuccess)
                        {
                            try
                            {
                                oResult = oDeletedState.Delete();

                                if (oResult.IsSuccess == true)
                                {
                                    oResult = oDeletedState.CommitTransaction();

                                    ICaseProcessState oProcessStateMaster =
                                        (ICaseProcessState)CompList.GetByID(m_CaseProcessState) as ICaseProcessState;
                                    if (oProcessStateMaster != null)
                                    {
                                        // Dropping the key from the cached list keeps later
                                        // conflict checks in OnCaseApTypeProcessStateSave from
                                        // seeing the deleted state.
                                        oProcessStateMaster.CaseType.CaseProcessStates.RemoveByKey(primaryKey);
                                    }
                                }
                                else
                                {
                                    oDeletedState.RollBackTransaction();
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception during delete or commit rolls back and is shown to
                                // the user; oResult keeps its last value.
                                oDeletedState.RollBackTransaction();

                                OpenErrorBox(ex);
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Couldn't find the selected application type milestone in the system.");
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return oResult;
        }

        /// <summary>
        /// Saves the one process state held in m_ApProcessState from the modal edit view, as an Add
        /// or an Update according to the CurrentMode state value. It first resolves a missing case
        /// type key from the case type name, then refuses the save if the master case type already
        /// lists a conflicting state. On success the modal view closes and OnCaseApTypeRefreshGrid
        /// is named for the parent to run.
        /// </summary>
        public Result OnCaseApTypeProcessStateSave()
        {
            Result oResult = Result.Success;
            try
            {
                // Invalid page controls end the method with success and nothing saved.
                if (ValidatePageControls())
                {
                    string CurrentMode = (string)GetStateValue("CurrentMode");

                    ICaseProcessState oProcessState = (ICaseProcessState)CompList.GetByID(m_ApProcessState) as ICaseProcessState;
                    if (oProcessState != null)
                    {
                        // find out key for AP Type code
                        if (oProcessState.CaseType.CaseType.Length > 0 &&
                            oProcessState.CaseType.CaseTypeKey <= 1)
                        {
                            // A key of 1 or less next to a non-empty name means the name was never
                            // resolved, so the case type is looked up by name through LoadByID.
                            // Only a found key above 1 is copied back; otherwise the key stays as
                            // it was.
                            ICaseType oAppType = (ICaseType)ServerApplication.NewComponent(CaseTypeMoniker,
                                null,
                                CurrentUser) as ICaseType;
                            if (oAppType != null)
                            {
                                oAppType.CaseType = oProcessState.CaseType.CaseType;
                                oResult = oAppType.LoadByID();
                                if (oResult.IsSuccess && oAppType.CaseTypeKey > 1)
                                {
                                    oProcessState.CaseType.CaseTypeKey = oAppType.CaseTypeKey;
                                }
                            }
                        }

                        if (oResult.IsSuccess)
                        {
                            // get existing list of process states for our AP Type
                            ICaseProcessState recCaseType =
                            (ICaseProcessState)CompList.GetByID(m_CaseProcessState) as ICaseProcessState;

                            if (recCaseType != null)
                            {
                                // In Add mode any existing state with the same case type key is a
                                // conflict. In other modes the first match ends the search: it
                                // passes when it is the state being edited and is a conflict
                                // otherwise. Example: editing state 7 while the list holds 9 and
                                // then 7 for the same case type stops at 9 and reports a conflict.
                                foreach (ICaseProcessState oState in recCaseType.CaseType.CaseProcessStates)
                                {
                                    if (oState.CaseType.CaseTypeKey == oProcessState.CaseType.CaseTypeKey)
                                    {
                                        if (CurrentMode == "Add")
                                        {
                                            // there is already a state by this type name
                                            oResult = Result.NoDataFound;
                                            OpenMessageBox("Found existing Case Type");
                                            break;
                                        }
                                        else
                                        {
                                            // then make sure it is the same state, otherwise it would result in dupe.
                                            if (oState.ProcessStateKey != oProcessState.ProcessStateKey)
                                            {
                                                // there is already a state by this type name
                                                oResult = Result.NoDataFound;
                                                OpenMessageBox("Found existing Case Type");
                                                break;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Result.NoDataFound, set by the conflict check above, is what blocks the
                        // save here, which is why it is compared besides IsSuccess.
                        if (oResult.IsSuccess && oResult != Result.NoDataFound)
                        {

                            // persist event
                            oResult = oProcessState.BeginTransaction();
                            if (oResult.IsSuccess)
                            {
                                // Any mode other than exactly "Update" saves through Add.
                                if (CurrentMode.CompareTo("Update") == 0)
                                {
                                    oResult = oProcessState.Update();
                                }
                                else
                                {
                                    oResult = oProcessState.Add();
                                }

                                if (oResult.IsSuccess)
                                {
                                    // CloseModalView follows the commit call whatever it returns,
                                    // and passes the name OnCaseApTypeRefreshGrid along with the
                                    // close.
                                    oResult = oProcessState.CommitTransaction();
                                    CloseModalView("OnCaseApTypeRefreshGrid");
                                }
                                else
                                {
                                    // The rollback's result becomes the method's return value.
                                    oResult = oProcessState.RollBackTransaction();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown in an error box and the last result held is returned.
                OpenErrorBox(ex);
            }

            return oResult;
        }

        /// <summary>
        /// Redraws the gCaseTypes grid and reloads the master process state from its key, but only
        /// when the master has a real code, neither empty nor a single space; otherwise it returns
        /// success and does nothing.
        /// </summary>
        public Result OnCaseApTypeRefreshGrid()
        {
            Result oResult = Result.Success;
            ICaseProcessState oProcessState = (ICaseProcessState)CompList.GetByID(m_CaseProcessState) as ICaseProcessState;
            if ((oProcessState != null) && (oProcessState.Code.Length > 0) && (oProcessState.Code.CompareTo(" ") != 0))
            {
                // The base grid ID goes through GetGridName before the control lookup, as in
                // LoadHearingTypeList.
                string sTarget = GetGridName("gCaseTypes");
                GridState oTarget = (GridState)GetControlValueContaining(sTarget);
                if (oTarget != null)
                    oTarget.Refresh(true);

                oResult = oProcessState.LoadByKey();
            }

            return oResult;
        }

        #endregion //CaseProcessState Maintenance, business rules, load/add/update/delete

        #region Hearing Template

        /// <summary>
        /// Adds a leaf node labeled Hearings, with no icon, under nodeID in the process manager
        /// tree for users holding access right 2909; others get no node and a success result. At
        /// case type level (dProcStateKey 1) the new ID is HCAT_ plus nodeID without its first four
        /// characters; under a process state it takes the PSH_ form that LoadHearingTypeListForPS
        /// parses back. CmdNoMoreTreeNodes is sent for each new node.
        /// </summary>
        private Result AddHearingTypeNode(int dApTypeKey, int dProcStateKey, string nodeID)
        {
            Result oResult = Result.Success;
            try
            {
                if (CurrentUser.HasAccess(2909))
                {
                    if (dProcStateKey == 1)
                    {
                        // Example: nodeID ABC_12 gives HCAT_12.
                        TreeNodeWeb subNode = new TreeNodeWeb("HCAT_" + nodeID.Substring(4), "Hearings");
                        subNode.IconUrl = "none";

                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, subNode, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "HCAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        // Example: case type key 12 and process state key 5 give PSH_12@PS5.
                        string sProcStateNode = "PSH_" + dApTypeKey.ToString() + "@" + "PS" + dProcStateKey.ToString();
                        TreeNodeWeb subNode = new TreeNodeWeb(sProcStateNode, "Hearings");
                        subNode.IconUrl = "none";

                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, subNode, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sProcStateNode));
                    }
                }

                return oResult;
            }
            catch (Exception ex)
            {
                // Errors are shown in an error box, yet the method still returns success.
                OpenErrorBox(ex);
                return oResult;
            }
        }

        /// <summary>
        /// Reloads the cached hearing type collection for a case type, and optionally one process
        /// state, then redraws the grid named by the CurrentGrid state value. It is the callback
        /// handed to HearingTemplateApplet by the add and edit handlers below; oParams[0] is read
        /// as the case type key and oParams[1] as the process state key. No parameters means
        /// nothing to reload, and success is returned.
        /// </summary>
        public Result LoadHearingTypeList(params object[] oParams)
        {
            Result oResult = Result.Success;

            try
            {
                if (oParams == null || oParams.Length == 0)
                {
                    return oResult;
                }

                ICaseHearingTypeCollection oHearingTypeList = (ICaseHearingTypeCollection)
                        CompList.GetByID(m_HEARINGTYPECOL) as ICaseHearingTypeCollection;
                // The collection lives in CompList under m_HEARINGTYPECOL and is reused across
                // calls: cleared before each reload, and created and registered only when absent.
                if (oHearingTypeList != null)
                {
                    oHearingTypeList.Clear();
                }
                else
                {
                    oHearingTypeList = (ICaseHearingTypeCollection)ServerApplication.NewComponent(
                        "Welririx.CDR.CodeEnforcement.CaseHearingTypeCollection",
                        null,
                        CurrentUser) as ICaseHearingTypeCollection;

                    if (oHearingTypeList != null)
                    {
                        CompList.Add(oHearingTypeList, m_HEARINGTYPECOL);
                    }
                }

                if (oHearingTypeList != null)
                {
                    // A null first parameter skips the reload, leaving the collection cleared.
                    if (oParams[0] != null)
                    {
                        int iAppType = (int)oParams[0];
                        
                        oHearingTypeList.CaseType = iAppType;

                        if (oParams[1] != null)
                        {
                            int iProcState = (int)oParams[1];
                            // Only process state keys above 1 narrow the list; a key of 1 or less
                            // leaves AddOnProcessState unset by this call.
                            if (iProcState > 1)
                            {
                                oHearingTypeList.AddOnProcessState = iProcState;
                            }
                        }

                        oResult = oHearingTypeList.Load();

                        if (oResult.IsSuccess)
                        {
                            // LoadHearingTypeListForPS is one writer of CurrentGrid, setting it to
                            // the hearing type grid before the list view opens.
                            string sGridName = GetStateValue("CurrentGrid").ToString();
                            // add state number to grid name
                            sGridName = GetGridName(sGridName);

                            GridState oHearingTypeGridControl = base.GetControlValue(sGridName) as GridState;
                            if (oHearingTypeGridControl != null)
                            {
                                oHearingTypeGridControl.Refresh(true);
                            }
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Failed to create HearingTypeCollection component.");
                }

            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return oResult;
        }

        /// <summary>
        /// Shows the hearing templates of one case type and process state for a tree node built by
        /// AddHearingTypeNode. The keys parsed from the node ID are stored as HearingCaseTypeKey
        /// and HearingProcessStateKey for OnAddHearingTypeFromPS, the cached collection is reloaded
        /// for them, and on success uccTypes is swapped to HearingTemplateList.ascx with the
        /// hearing type grid recorded as CurrentGrid.
        /// </summary>
        public Result LoadHearingTypeListForPS(string sNodeId)
        {
            Result oResult = Result.Success;
            try
            {
                // retrieve Case Type/Process State number to retrieve to corresponding Hearing Type List
                int dApType = int.Parse(sNodeId.Substring(4, (sNodeId.LastIndexOf("@")-4)));
                int dProcStateKey = 1;
                // Characters after @PS hold the process state key: in PSH_12@PS5 the @ at 6 is
                // below 10 - 3, so Substring(9) gives 5. When nothing follows @PS, as in
                // PSH_12@PS, the key stays 1.
                if (sNodeId.LastIndexOf("@") < (sNodeId.Length - 3))
                {
                    dProcStateKey = int.Parse(sNodeId.Substring(sNodeId.LastIndexOf("@") + 3));
                }

                SaveStateValue("HearingCaseTypeKey", dApType);
                SaveStateValue("HearingProcessStateKey", dProcStateKey);

                ICaseHearingTypeCollection oHearingTypeList = (ICaseHearingTypeCollection)
                        CompList.GetByID(m_HEARINGTYPECOL) as ICaseHearingTypeCollection;
                if (oHearingTypeList != null)
                {
                    oHearingTypeList.Clear();
                }
                else
                {
                    oHearingTypeList = (ICaseHearingTypeCollection)ServerApplication.NewComponent(
                        "Welririx.CDR.CodeEnforcement.CaseHearingTypeCollection",
                        null,
                        CurrentUser) as ICaseHearingTypeCollection;

                    if (oHearingTypeList != null)
                    {
                        CompList.Add(oHearingTypeList, m_HEARINGTYPECOL);
                    }
                }

                if (oHearingTypeList != null)
                {
                    oHearingTypeList.CaseType = dApType;
                    // Unlike LoadHearingTypeList, the process state key is set here even when it
                    // is 1.
                    oHearingTypeList.AddOnProcessState = dProcStateKey;

                    oResult = oHearingTypeList.Load();

                    if (oResult.IsSuccess)
                    {
                        SaveStateValue("CurrentGrid", m_HEARINGTYPE_GRID_ID);

                        CmdSwapView oCmd;
                        // The view swap happens only after a successful load, so the list view
                        // opens on freshly loaded data.
                        oResult = SwapView("uccTypes", PagePath + "/HearingTemplateList.ascx", out oCmd);
                    }
                }
                else
                {
                    OpenMessageBox("Failed to create HearingTypeCollection component.");
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return oResult;
        }

        /// <summary>
        /// Opens HearingTemplateApplet to add a template for the case type stored in
        /// HearingCaseTypeKey, with no template key and no process state; the applet's answer
        /// reloads the list through LoadHearingTypeList. With no stored case type key nothing opens
        /// and success is returned.
        /// </summary>
        public Result OnAddHearingType()
        {
            object oFileKey = GetStateValue("HearingCaseTypeKey");
            Result oResult = Result.Success;
            if (oFileKey != null)
            {
                oResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.HearingTemplateApplet",
                    new EventDelegate(LoadHearingTypeList),
                    null,
                    oFileKey,
                    null,
                    false);
            }
            return oResult;
        }

        /// <summary>
        /// Opens HearingTemplateApplet on the template whose key is keys[0]; the applet's answer
        /// reloads the list through LoadHearingTypeList. keys must hold at least one element, or
        /// indexing it throws.
        /// </summary>
        public Result OnEditHearingType(params object[] keys)
        {
            return this.CallChildApplet("Welririx.CDR.CodeEnforcement.HearingTemplateApplet",
                    new EventDelegate(LoadHearingTypeList),
                    keys[0],
                    null,
                    null,
                    false);
        }


        /// <summary>
        /// Deletes the first key in DeletedKeys of the add-on hearing type grid, refusing with a
        /// message when CheckCollectionConstraints returns text. The delete runs in the named
        /// transaction DeleteHearingType, which also covers removing the matching access group when
        /// no other hearing type of the case type shares the name. After the commit the key is
        /// removed from the cached collection.
        /// </summary>
        public Result OnDeleteHearingType()
        {
            Result oResult = Result.Success;

            try
            {
                GridState oHearingTypeControl = (GridState)GetControlValueContaining(m_HEARINGTYPE_ADDON_GRID_ID);
                if (oHearingTypeControl == null || oHearingTypeControl.DeletedKeys.Count == 0)
                {
                    return new Result(100L, ResultSeverity.Error,
                        "Could not find grid or grids deleted keys in control list");
                }

                int primaryKey = (int)oHearingTypeControl.DeletedKeys[0];

                ICaseHearingType oHearingType =
                    (ICaseHearingType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingType",
                    null, CurrentUser) as ICaseHearingType;

                if (oHearingType != null)
                {
                    oHearingType.HearingTypeKey = primaryKey;

                    oResult = oHearingType.LoadByKey();
                    if (oResult.IsSuccess && !oResult.IsNoDataFound)
                    {
                        string delCheck = oHearingType.CheckCollectionConstraints();
                        // A null, empty or single-space message means no constraint blocks the
                        // delete; any other text is shown and the grid redrawn instead.
                        if ((delCheck != null) && (delCheck.Length > 0) && (delCheck != " "))
                        {
                            OpenMessageBox(delCheck);
                            oHearingTypeControl.Refresh(true);
                        }
                        else
                        {
                            // The case type and hearing type names are read before the delete
                            // because they build the access group path below.
                            string sAppType = oHearingType.CaseType.CaseType;
                            string sHTGroup = oHearingType.HearingType;

                            oResult = oHearingType.BeginTransaction("DeleteHearingType");
                            if (oResult.IsSuccess)
                            {
                                oResult = oHearingType.DeleteHearingType();
                                // we also need to delete the access group associated with this if there are
                                // no more similar types associated with any other existing hearing type
                                bool bDeleteGrp = true;
                                // The scan walks the case type's HearingTypes list and skips the
                                // row being deleted by its key, so a name shared with any other
                                // template keeps the group.
                                foreach (ICaseHearingType oCheckHT in oHearingType.CaseType.HearingTypes)
                                {
                                    if (oCheckHT.HearingType.CompareTo(sHTGroup) == 0 &&
                                        oCheckHT.HearingTypeKey != primaryKey)
                                    {
                                        bDeleteGrp = false;
                                    }
                                }
                                if (bDeleteGrp == true)
                                {
                                    // Example: case type Residential with hearing type Appeal
                                    // gives CDR/Code Enforcement/Case
                                    // Types/Residential/Hearing/Appeal.
                                    string sGrpFullQName = 
                                        "CDR/Code Enforcement/Case Types/" + sAppType + "/Hearing/" +
                                        sHTGroup;
                                    // GetGroupId reports failure through oResult. A group that
                                    // cannot be found therefore fails the whole delete, which is
                                    // then rolled back.
                                    int iGrpId = CurrentUser.GetGroupId(sGrpFullQName, ref oResult);
                                    if (oResult.IsSuccess)
                                    {
                                        IAccessGroup iGrp = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");

                                        oResult = iGrp.DeleteAccessGrp(iGrpId);
                                    }
                                }
                            }

                            if (oResult.IsSuccess)
                            {
                                // The commit result is combined into oResult with the Result
                                // type's + operator; the rollback branch runs when the combined
                                // result is not a success.
                                oResult += oHearingType.CommitTransaction("DeleteHearingType");
                                if (oResult.IsSuccess)
                                {
                                    if (oResult.IsSuccess)
                                    {
                                        // then refresh our collection
                                        ICaseHearingTypeCollection oHearingTypeList = (ICaseHearingTypeCollection)
                                                CompList.GetByID(m_HEARINGTYPECOL) as ICaseHearingTypeCollection;
                                        if (oHearingTypeList != null)
                                        {
                                            // The deleted key also leaves the cached collection,
                                            // and that call's result becomes the method's return
                                            // value.
                                            oResult = oHearingTypeList.RemoveByKey(primaryKey);
                                        }
                                    }
                                }
                                else
                                {
                                    oResult += oHearingType.RollBackTransaction("DeleteHearingType");
                                }
                            }
                            else
                            {
                                // A failed delete or group removal is rolled back as well.
                                oHearingType.RollBackTransaction("DeleteHearingType");
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Couldn't find the selected hearing template in the system.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown in an error box and the last result held is returned.
                OpenErrorBox(ex);
            }


            return oResult;
        }

        /// <summary>
        /// Same as OnDeleteHearingType, but for the process-state grid.
        /// </summary>
        public Result OnDeleteHearingTypeFromPS()
        {
            Result oResult = Result.Success;

            try
            {
                // This variant reads m_HEARINGTYPE_GRID_ID, the grid LoadHearingTypeListForPS
                // records as CurrentGrid; only its first deleted key is handled.
                GridState oHearingTypeControl = (GridState)GetControlValueContaining(m_HEARINGTYPE_GRID_ID);
                if (oHearingTypeControl == null || oHearingTypeControl.DeletedKeys.Count == 0)
                {
                    return new Result(100L, ResultSeverity.Error,
                        "Could not find grid or grids deleted keys in control list");
                }

                int primaryKey = (int)oHearingTypeControl.DeletedKeys[0];

                ICaseHearingType oHearingType =
                    (ICaseHearingType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingType",
                    null, CurrentUser) as ICaseHearingType;

                if (oHearingType != null)
                {
                    oHearingType.HearingTypeKey = primaryKey;

                    oResult = oHearingType.LoadByKey();
                    if (oResult.IsSuccess && !oResult.IsNoDataFound)
                    {
                        string delCheck = oHearingType.CheckCollectionConstraints();
                        // Constraint text other than null, empty or a single space blocks the
                        // delete and is shown to the user.
                        if ((delCheck != null) && (delCheck.Length > 0) && (delCheck != " "))
                        {
                            OpenMessageBox(delCheck);
                            oHearingTypeControl.Refresh(true);
                        }
                        else
                        {
                            string sAppType = oHearingType.CaseType.CaseType;
                            string sHTGroup = oHearingType.HearingType;

                            oResult = oHearingType.BeginTransaction("DeleteHearingType");
                            if (oResult.IsSuccess)
                            {
                                oResult = oHearingType.DeleteHearingType();
                                bool bDeleteGrp = true;
                                // Any other template of this case type with the same hearing type
                                // name keeps the access group in place.
                                foreach (ICaseHearingType oCheckHT in oHearingType.CaseType.HearingTypes)
                                    if (oCheckHT.HearingType.CompareTo(sHTGroup) == 0 && oCheckHT.HearingTypeKey != primaryKey)
                                        bDeleteGrp = false;

                                // The group is removed only when the row delete succeeded and no
                                // other hearing type of the case type has its name. When the group
                                // lookup or delete fails, that failure sends the whole transaction
                                // to rollback.
                                if (oResult.IsSuccess == true && bDeleteGrp)
                                {
                                    // delete it here since we're not in the Case AP Type page
                                    string sGrpFullQName =
                                        "CDR/Code Enforcement/Case Types/" + sAppType + "/Hearing/" +
                                        sHTGroup;
                                    int iGrpId = CurrentUser.GetGroupId(sGrpFullQName, ref oResult);
                                    if (oResult.IsSuccess)
                                    {
                                        IAccessGroup iGrp = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");

                                        oResult = iGrp.DeleteAccessGrp(iGrpId);
                                    }
                                }

                                if (oResult.IsSuccess)
                                {
                                    // The commit is combined into oResult, and only a successful
                                    // combined result removes the key from the cached collection.
                                    oResult += oHearingType.CommitTransaction("DeleteHearingType");
                                    if (oResult.IsSuccess)
                                    {
                                        // then refresh our collection
                                        ICaseHearingTypeCollection oHearingTypeList = (ICaseHearingTypeCollection)
                                                CompList.GetByID(m_HEARINGTYPECOL) as ICaseHearingTypeCollection;
                                        if (oHearingTypeList != null)
                                        {
                                            oResult = oHearingTypeList.RemoveByKey(primaryKey);
                                        }
                                    }
                                }
                                else
                                {
                                    // The rollback result is combined into oResult with the same +
                                    // operator.
                                    oResult += oHearingType.RollBackTransaction("DeleteHearingType");
                                }
                                
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Couldn't find the selected hearing template in the system.");
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }


            return oResult;
        }


        /// <summary>
        /// Like OnAddHearingType, but it also passes the process state key stored by
        /// LoadHearingTypeListForPS and sets the last CallChildApplet argument to true; nothing
        /// opens until that method has stored a case type key.
        /// </summary>
        public Result OnAddHearingTypeFromPS()
        {
            object oCaseTypeKey = GetStateValue("HearingCaseTypeKey");
            object oProcessStateKey = GetStateValue("HearingProcessStateKey");
            Result oResult = Result.Success;
            if (oCaseTypeKey != null)
            {
                oResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.HearingTemplateApplet",
                    new EventDelegate(LoadHearingTypeList),
                    null,
                    oCaseTypeKey,
                    oProcessStateKey,
                    true);
            }
            return oResult;
        }

        /// <summary>
        /// Like OnEditHearingType, with the last CallChildApplet argument set to true; keys[0] is
        /// the template key.
        /// </summary>
        public Result OnEditHearingTypeFromPS(params object[] keys)
        {
            return this.CallChildApplet("Welririx.CDR.CodeEnforcement.HearingTemplateApplet",
                    new EventDelegate(LoadHearingTypeList),
                    keys[0],
                    null,
                    null,
                    true);
        }

        #endregion //Hearing Template

        #region General Case Type
        /// <summary>
        /// Opens the formula selection popup for the case type's ExpirationDateFormula, passing the
        /// component type name, the source component name, a title and three numeric arguments. The
        /// caller's SourceID is stored in the session first so OnExpireDateFormulaPopupClosed knows
        /// which control to fill.
        /// </summary>
        public Result OnExpireDateFormulaPopup()
        {
            Result oResult = Result.Success;
            string sSourceComponent = "ExpirationDateFormula";

            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // OnExpireDateFormulaPopupClosed is the answer callback, and CallChildApplet's result
            // is returned unchanged.
            oResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet",
                new EventDelegate(OnExpireDateFormulaPopupClosed),
                (object)"Welririx.CDR.CodeEnforcement.Case",
                (object)sSourceComponent,
                (object)"Formula Popup",
                (object)1859,
                (object)1860,
                (object)1861
                               );

            return oResult;
        }

        /// <summary>
        /// Handles the formula popup's answer: stores the chosen key as the case type's
        /// ExpirationDateFormula handler key and writes the chosen row's display name into the
        /// control that opened the popup.
        /// </summary>
        public Result OnExpireDateFormulaPopupClosed(params object[] val)
        {
            string controlName = "";

            // The case type being edited is the CompList entry m_AppTypeCompId.
            ICaseType oCaseType = (ICaseType)CompList.GetByID(m_AppTypeCompId) as ICaseType;

            // The session entry is read and removed even when the popup returns nothing, so no
            // stale source stays behind for the next popup.
            if (VContext.Session[SessionPopupSource] != null)
            {
                controlName = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState oGridState = val[0] as GridState;
                if (oGridState != null && oGridState.SelectedKey != null)
                {
                    int primaryKey = int.Parse(oGridState.SelectedKey.ToString());
                    // Only keys above 1 replace the handler key; a selection of 1 or less still
                    // fills the control text.
                    if (primaryKey > 1)
                        oCaseType.ExpirationDateFormula.HandlerKey = primaryKey;

                    if (controlName != null)
                    {
                        // The dispName cell of the first selected row supplies the text shown in
                        // the control, and that call's result is returned.
                        return SetControlValue(controlName,
                            oGridState.SelectedRows[0].Cells["dispName"].Value.ToString());
                    }
                }
            }

            // Any reply that is not a GridState with a selected key ends here with success and no
            // change.
            return Result.Success;
        }

        #endregion //General Case Type
    }
}
