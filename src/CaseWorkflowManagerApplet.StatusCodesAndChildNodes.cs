/*
 * Handles commands from the process manager tree and its grids. It adds initial-deposit fee types
 * from a case type or process state node, opens child popup applets, adds and deletes status code
 * links, and routes child-node population by the pattern of a node ID. It also validates review
 * and inspection type selections and builds hearing and review detail nodes and grids. Work is
 * shared through components registered in CompList by ID and through values passed with
 * SaveStateValue. A popup is opened only after VContext.Session[SessionPopupSource] is set to the
 * calling control, so its close handler knows which control receives the selected grid key.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using CDRCommonApplet;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Finds the node key and opens the Initial Deposit modal for it. If NodeTypeMatch reports
        /// that the tree's action node matches the fee type grid, the key is that action node's ID.
        /// Otherwise it falls back to the "FeeTypeNode" state value. The suffix of the key then
        /// picks the case type path or the process state path. Errors are added to the returned
        /// Result, and exceptions are shown in an error box.
        /// </summary>
        public Result OnAddInitialFeeType()
        {
            Result rsltStatus = Result.Success;
            try
            {
                TreeSelectionState oTSS = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (oTSS != null)
                {
                    string nodeKey = "";

                    // [1] Verify if the Action node is the currect type of node to recieive the "Add" command
                    bool actionNodeMatch = false;
                    // If the match check itself fails, no later step runs and its failing Result
                    // is returned.
                    rsltStatus = NodeTypeMatch(oTSS, "gridFeeTypes", "gcProcess1", m_INITIALDEPOSITPREFIX, out actionNodeMatch);
                    if (rsltStatus.IsSuccess)
                    {
                        // [2] Retrieve Key of selected Node
                        if (actionNodeMatch)
                        {
                            nodeKey = oTSS.ActionNodeId;
                        }
                        else
                        {
                            // Mileston fee management
                            if (GetStateValue("FeeTypeNode") != null)
                            {
                                // Used for milestone fees, when the action node is not a fee type
                                // node; if this state value is absent, nodeKey stays empty.
                                nodeKey = GetStateValue("FeeTypeNode").ToString();
                            }
                        }

                        // [1] Confirm that correct type of node is selected
                        if (nodeKey.Length == 0)
                        {
                            // The error is appended with += so an earlier successful status is
                            // kept alongside it.
                            rsltStatus += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
                        }
                        else
                        {

                            // [2] Get Handles to component lists
                            ICaseType componentType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
                            if (componentType == null)
                            {
                                // The case type component is created and registered when absent,
                                // so the process state branch below always has an instance to set
                                // keys on.
                                componentType = (ICaseType)NewComponent(CaseTypeMoniker);
                                CompList.Add(componentType, m_AppTypeCompId);
                            }

                            // [3] clear fee type component
                            SaveStateValue(m_FeeType, "Initial");

                            // [4] Check node type
                            // [4.1] Case Type node
                            if (nodeKey.EndsWith(m_CaseTypeNodeSuffix))
                            {
                                // [4.1.1] Load Fee Type component
                                IFeeType feeTypeType = (IFeeType)NewComponent("Welririx.CDR.CodeEnforcement.FeeType");

                                // The old fee type component is removed first so the ID refers
                                // only to the new one. The case type key is then parsed from the
                                // node key: it skips the first 15 characters and reads up to the
                                // '@'.
                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(feeTypeType, m_FeeType);

                                // Set case type of the fee type
                                feeTypeType.CaseType.CaseTypeKey = int.Parse(nodeKey.Substring(15, nodeKey.IndexOf("@") - 15));

                                // These state values tell the opened page that this is an add of
                                // fees. IsMileStone is false here and true in the process state
                                // branch.
                                SaveStateValue("PROCESSSTATE", "Fees");
                                IsMileStone = false;

                                SaveStateValue("CurrentMode", "Add");
                                SaveStateValue("CurrentPage", "CaseFeeInitialDeposit.aspx");

                                // The returned Result is replaced by the result of opening the 590
                                // x 436 modal.
                                rsltStatus = OpenModalWindow(PagePath + "/CaseFeeInitialDeposit.aspx", 590, 436, "Initial Deposit Fee Type");
                            }
                            // [4.2] Process state node
                            else if (nodeKey.EndsWith(m_ProcessStateNodeSuffix))
                            {
                                // [4.2.1] Process State Key
                                int addonProcessState = int.Parse(nodeKey.Substring(15, nodeKey.IndexOf("*") - 15));

                                // [4.2.2] Case Type Key
                                int caseType = int.Parse(nodeKey.Substring(nodeKey.IndexOf("*") + 1, nodeKey.IndexOf("@") - (nodeKey.IndexOf("*") + 1)));

                                // [4.2.3] Set values of the component
                                componentType.CaseTypeKey = caseType;

                                // [4.2.4] Get existing fee types for the case type.
                                componentType.FeeTypes.CaseType = caseType;
                                // The process state key sits between character 15 and '*', and the
                                // case type key sits between '*' and '@'. For example, a
                                // 15-character prefix followed by "12*7@..." gives process state
                                // 12 and case type 7.
                                componentType.FeeTypes.AddOnProcessState = addonProcessState;
                                // This load result is overwritten by the LoadByKey result further
                                // down, so a failed load here does not stop the modal from
                                // opening.
                                rsltStatus = componentType.FeeTypes.Load();

                                // [4.2.5] Load Fee Type component
                                IFeeType feeTypeType = (IFeeType)NewComponent("Welririx.CDR.CodeEnforcement.FeeType");

                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(feeTypeType, m_FeeType);
                                // The new component is cleared before its keys and product family
                                // are set, so it starts from an empty state.
                                feeTypeType.Clear();

                                feeTypeType.AddOnProcessState.ProcessStateKey = addonProcessState;
                                feeTypeType.CaseType.CaseTypeKey = caseType;
                                feeTypeType.FeeTypeKey = 1;
                                feeTypeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Codes;

                                // The modal opens only if the process state loads by key;
                                // otherwise that failing Result is returned and no state values
                                // are saved.
                                rsltStatus = feeTypeType.AddOnProcessState.LoadByKey();
                                if (rsltStatus.IsSuccess)
                                {
                                    IsMileStone = true;
                                    SaveStateValue("PROCESSSTATE", "Fees");
                                    SaveStateValue("CurrentMode", "Add");
                                    SaveStateValue("CurrentPage", "CaseFeeInitialDeposit.aspx");

                                    rsltStatus = OpenModalWindow(PagePath + "/CaseFeeInitialDeposit.aspx", 590, 436, "Initial Deposit Fee Type");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception, the Result returned is whatever had been assigned before the
                // throw.
                OpenErrorBox(ex);
            }

            return rsltStatus;
        }

        /// <summary>
        /// Opens the process state popup applet with parameters [true, case type key]. If no case
        /// type component is registered, the second parameter stays null.
        /// </summary>
        public Result OnProcessStateInitialFeePopup()
        {
            Result rsltStatus = Result.Success;
            object[] arrParams = new object[2];
            arrParams[0] = true;

            ICaseType oCaseType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
            if (oCaseType != null)
            {
                if (!oCaseType.IsLoaded)
                {
                    // The load result is ignored; loading is done only so CaseTypeKey is read from
                    // a loaded component.
                    oCaseType.LoadByKey();
                }

                arrParams[1] = oCaseType.CaseTypeKey;
            }

            // The caller's control ID is stored so FeeInitialMileStonePopupClose can write the
            // selection back into it.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            rsltStatus = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(FeeInitialMileStonePopupClose), arrParams);

            return rsltStatus;
        }

        /// <summary>
        /// Close handler for the process state popup. It acts only when the first argument is a
        /// GridState and a popup source is stored. The session entry is removed before use so a
        /// later popup cannot reuse it. The value written back is the grid's SelectedKey converted
        /// to a string.
        /// </summary>
        public Result FeeInitialMileStonePopupClose(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string sourceName = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                GridState grid = info[0] as GridState;
                if (grid != null && grid.SelectedRows.Count > 0)
                {
                    GridState.GridRow g = null;
                    foreach (GridState.GridRow r in grid.SelectedRows)
                    {
                        g = r;
                        foreach (GridState.GridCell c in g.Cells)
                        {
                            // Only the cell bound to ApplicationProcessState.ProcessStateKey is
                            // parsed. The break exits only this inner cell loop.
                            if (c.Column.ID != null && c.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
                            {
                                int nAddOnProcessStateKey = int.Parse(c.Value.ToString());
                                if (nAddOnProcessStateKey > 1)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                // With no selected key, the control is left unchanged and Success is returned.
                if (grid.SelectedKey != null)
                {
                    return SetControlValue(sourceName, Converter.CastToString(grid.SelectedKey));
                }
            }

            return Result.Success;
        }

        /// <summary>
        /// Opens the status code popup only when a case process state component is registered,
        /// passing [true, key of its case type]. Otherwise nothing opens and Success is returned.
        /// </summary>
        public Result OnRuleStatusSearch()
        {
            Result rsltStatus = Result.Success;
            object[] arrParams = new object[2];
            arrParams[0] = true;

            ICaseProcessState oCasePS = (ICaseProcessState)CompList.GetByID(m_CaseProcessState);
            if (oCasePS != null)
            {
                if (!oCasePS.IsLoaded)
                {
                    oCasePS.LoadByKey();
                }

                arrParams[1] = oCasePS.CaseType.CaseTypeKey;


                VContext.Session[SessionPopupSource] = VContext.SourceID;
                rsltStatus = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseStatusCodePopupApplet", new EventDelegate(OnRuleStatusSearchClose), arrParams);
            }

            return rsltStatus;
        }

        /// <summary>
        /// Same write-back pattern as FeeInitialMileStonePopupClose: checks the type and session
        /// source, consumes the session entry, and sets the caller's control to the selected key as
        /// a string.
        /// </summary>
        public Result OnRuleStatusSearchClose(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string sourceName = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                GridState grid = info[0] as GridState;

                if (grid.SelectedKey != null)
                {
                    return SetControlValue(sourceName, Converter.CastToString(grid.SelectedKey));
                }
            }

            return Result.Success;
        }


        /// <summary>
        /// Builds a new status code from the gcCode cell of the grid's first added row and loads
        /// it. It returns true only if the code exists and is not already linked in statusCodes.
        /// Messages go to the grid's gcCode column ID. The out component is returned whether or not
        /// the code is valid. If NewComponent returns null, the result is false and no message is
        /// set.
        /// </summary>
        private bool ValidateStatusCode(GridState grid, out IStatusCode oStatus, IStatusCodeLinkCollection statusCodes)
        {
            Result rsltStatus = Result.Success;
            bool bValid = false;
            string sErrMsgId = grid.ID + "!gcCode";
            oStatus = (IStatusCode)NewComponent("Welririx.CDR.CodeEnforcement.StatusCode");

            if (oStatus != null)
            {
                //set code
                oStatus.Code = (string)grid.AddedRows[0].Cells["gcCode"].Value;

                //load status code & chk if exists
                rsltStatus = oStatus.Load();
                // A successful load that finds no row counts as invalid, the same as a failed
                // load.
                if (rsltStatus.IsSuccess && !rsltStatus.IsNoDataFound)
                {
                    bValid = true;

                    //chk if status link already exists
                    foreach (IStatusCodeLink link in statusCodes)
                    {
                        // The string comparison is ordinal and case-sensitive, so "ab" and "AB"
                        // count as different codes.
                        if (link.StatusCode.Code == oStatus.Code)
                        {
                            bValid = false;
                            SetValidationMessage(sErrMsgId, STATUSCODEEXISTS);

                            break;
                        }
                    }
                }
                else
                {
                    //display invalid message
                    SetValidationMessage(sErrMsgId, INVALIDSTATUSCODE);
                }
            }

            return bValid;
        }

        /// <summary>
        /// Adds a link between the current case type and a validated status code. Because
        /// &amp;&amp; short-circuits, ValidateStatusCode runs only after the grid, the case type
        /// and the first status code component are found. The out parameter then replaces that
        /// first component.
        /// </summary>
        public Result OnAddStatusCode()
        {
            Result rsltStatus = Result.Success;

            //component states
            ICaseType caseType = (ICaseType)CompList.GetByID(m_CaseTypeCompId);
            IStatusCode statusCode = (IStatusCode)NewComponent("Welririx.CDR.CodeEnforcement.StatusCode");
            GridState grid = (GridState)GetControlValue(GetDecoratedName("gStatusCodes"));

            if (grid != null && caseType != null && statusCode != null &&
                ValidateStatusCode(grid, out statusCode, caseType.StatusCodes))
            {
                IStatusCodeLink newLink = (IStatusCodeLink)NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeLink");

                if (statusCode != null && newLink != null)
                {
                    statusCode.Code = (string)grid.AddedRows[0].Cells["gcCode"].Value;

                    newLink.CaseTypeKey = caseType;
                    newLink.StatusCode = statusCode;

                    // The link is written through AddStatusLink first. It is added to the
                    // in-memory collection only if that succeeds, and the grid refreshes only if
                    // both succeed.
                    rsltStatus += newLink.AddStatusLink();
                    if (rsltStatus.IsSuccess)
                    {
                        rsltStatus += caseType.StatusCodes.Add(newLink);
                        if (rsltStatus.IsSuccess)
                        {
                            grid.Refresh(true);
                        }
                    }
                }
            }

            return rsltStatus;
        }

        /// <summary>
        /// Removes the case type's link whose code equals the grid's first deleted key; any other
        /// deleted keys are not matched. The link is removed from the collection only after
        /// DeleteStatusLink succeeds.
        /// </summary>
        public Result OnDeleteStatusCode()
        {
            Result rsltStatus = Result.Success;

            //component states
            ICaseType caseType = (ICaseType)CompList.GetByID(m_CaseTypeCompId);
            GridState grid = (GridState)GetControlValue(GetDecoratedName("gStatusCodes"));
            IStatusCodeLink oSCLink = null;
            if (grid != null && caseType != null)
            {
                foreach (IStatusCodeLink link in caseType.StatusCodes)
                {
                    if (link.StatusCode.Code == (string)grid.DeletedKeys[0])
                    {
                        oSCLink = link;
                        break;
                    }
                }

                if (oSCLink != null)
                {
                    rsltStatus = oSCLink.DeleteStatusLink();
                    if (rsltStatus.IsSuccess)
                    {
                        rsltStatus = caseType.StatusCodes.Remove(oSCLink);
                    }
                }
            }

            // The refresh runs whether or not a matching link was found.
            grid.Refresh(true);

            return rsltStatus;
        }

        /// <summary>
        /// Writes a non-empty SelectedKey, as an object, to the control stored in the session.
        /// Unlike the other close handlers, this one leaves the session entry in place.
        /// </summary>
        public Result StatusCodePopupClosed(params object[] val)
        {
            Result rsltStatus = Result.Success;
            if (val.Length > 0)
            {
                GridState grid = (GridState)val[0];
                if (grid != null && grid.SelectedKey != null && grid.SelectedKey.ToString().Length > 0)
                {
                    SetControlValue((string)VContext.Session[SessionPopupSource], grid.SelectedKey);
                }
            }

            return rsltStatus;
        }

        /// <summary>
        /// Makes sure a "StatusCodes" collection is registered: it creates and adds one if missing,
        /// or clears the existing one. It then loads the collection if it is not loaded and opens
        /// the system search popup on StatusCode.Code.
        /// </summary>
        public Result OnStatusCodePopup()
        {
            Result rsltStatus = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            //Clear codes
            IStatusCodeCollection statusCodes = (IStatusCodeCollection)CompList.GetByID("StatusCodes");
            if (statusCodes == null)
            {
                statusCodes = (IStatusCodeCollection)NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeCollection");
                CompList.Add(statusCodes, "StatusCodes");
            }
            else
            {
                // A failed Clear keeps the search popup from opening, and that Result is returned.
                rsltStatus = statusCodes.Clear();
            }

            if (!statusCodes.IsLoaded)
            {
                // The load result is not checked.
                statusCodes.Load();
            }

            if (statusCodes != null && rsltStatus.IsSuccess)
            {
                rsltStatus = SystemPopupSearch("Welririx.CDR.CodeEnforcement.StatusCode", "StatusCode.Code", new EventDelegate(StatusCodePopupClosed));
            }

            return rsltStatus;
        }

        private Result PopulateChildNodes(string strNodeId)
        {
            Result b = Result.Success;

            try
            {
                if (strNodeId == m_ProcessState_ID || strNodeId.EndsWith("@PS"))
                {
                    //Child node of Process State Node or AdditonalProcessStage Node
                    b = PopulateProcessStates(strNodeId);
                }
                else if (strNodeId == m_FEESCHEDULES_ID)
                {
                    b = LoadFeeSchedules(strNodeId);
                }
                else if (strNodeId.StartsWith("AF_"))
                {
                    //Child node of FeeSchedule.

                    b = GetFeeScheduleChildNodes(strNodeId);
                }
                else if (strNodeId == m_APPLICATIONTYPES_ID || strNodeId.EndsWith("@AT"))
                {
                    b = GetCaseTypesChildNodes(strNodeId);
                }
                else if (strNodeId.StartsWith("PS@"))
                {
                    // Only after a process state node is populated successfully is the types grid
                    // view swapped in.
                    b = PopulateProcessStateNode(strNodeId);
                    if (b.IsSuccess)
                    {
                        SwapView("uccTypes", PagePath + "/CaseWorkflowTypesGrid.ascx");
                    }
                }
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
            }

            return b;
        }

        /// <summary>
        /// Appends a menu command with its display text, rule and view access ID. Any exception is
        /// shown in an error box instead of being thrown.
        /// </summary>
        private void AddPopupMenuCommand(ref MenuCommandCollection commands, string sDisplayText, string sRule, int nViewAccessId)
        {
            try
            {
                MenuCommand cmd = new MenuCommand(sDisplayText, sRule);
                cmd.ViewAccessId = nViewAccessId;
                commands.Add(cmd);
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
        }

        /// <summary>
        /// Checks a selected review type against the case type and may replace oReviewType. Nothing
        /// happens if no code is set. If validation fails or finds no data, oReviewType stays
        /// unchanged and an optional message is shown. The Result returned is the validation
        /// result; the LoadByKey results are not returned.
        /// </summary>
        private Result ValidateReviewType(ref IReviewType oReviewType, ICaseType oApType, bool bDisplayMessage, string sMsgID)
        {
            Result rsltStatus = Result.Success;

            // if a review type has been selected
            if (oReviewType != null && oReviewType.Code.Length > 0)
            {
                // create new review type for validation
                IReviewType oValReviewType = (IReviewType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ReviewType", null, CurrentUser);

                if (oValReviewType != null)
                {
                    // setup types to be validated
                    oValReviewType.Code = oReviewType.Code;
                    oValReviewType.CaseType = oApType;

                    rsltStatus = oValReviewType.ValidateReviewType();

                    if (rsltStatus.HasFailed || rsltStatus.IsNoDataFound)
                    {
                        // display message if requested
                        if (bDisplayMessage)
                        {
                            SetValidationMessage(sMsgID, "Invalid value for Review Type");
                        }
                    }
                    else if (oReviewType.ReviewTypeKey > 1)
                    {
                        // retrieve selected from the database
                        IReviewType oOldReviewType = (IReviewType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ReviewType", null, CurrentUser);

                        if (oOldReviewType != null)
                        {
                            oOldReviewType.ReviewTypeKey = oReviewType.ReviewTypeKey;
                            oOldReviewType.LoadByKey();

                            // if review type has not changed, use it to prevent unecessary calls to database
                            if (oReviewType.Code.ToUpper().Equals(oOldReviewType.Code.ToUpper()) && oReviewType.Description.ToUpper().Equals(oOldReviewType.Description.ToUpper()))
                            {
                                // Code and description are compared after ToUpper, so "abc"
                                // matches "ABC". In that case the stored record is kept and the
                                // validated component is not loaded.
                                oReviewType = oOldReviewType;
                            }
                            else
                            {
                                // load new selection
                                oValReviewType.LoadByKey();
                                // use new selection
                                oReviewType = oValReviewType;
                            }
                        }
                    }
                    else
                    {
                        // load new selection
                        oValReviewType.LoadByKey();
                        // use new selection
                        oReviewType = oValReviewType;
                    }
                }
            }

            return rsltStatus;
        }

        /// <summary>
        /// Mirrors ValidateReviewType for inspection types, keyed by CaseInspTypeKey. Only a failed
        /// or empty validation leaves oInspectionType unchanged. Otherwise it is replaced by either
        /// the stored record or the loaded validated component.
        /// </summary>
        private Result ValidateInspectionType(ref IInspectionType oInspectionType, ICaseType oCaseType, bool bDisplayMessage, string sMsgID)
        {
            Result rsltStatus = Result.Success;

            // if an inspection type has been selected
            if (oInspectionType != null && oInspectionType.Code.Length > 0)
            {
                // create new inspection type for validation
                IInspectionType oValInspectionType = (IInspectionType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionType", null, CurrentUser);

                if (oValInspectionType != null)
                {
                    // setup types to be validated
                    oValInspectionType.Code = oInspectionType.Code;
                    oValInspectionType.CaseType = oCaseType;

                    rsltStatus = oValInspectionType.ValidateInspectionType();

                    if (rsltStatus.HasFailed || rsltStatus.IsNoDataFound)
                    {
                        // display message if requested
                        if (bDisplayMessage)
                        {
                            SetValidationMessage(sMsgID, "Invalid value for Inspection Type");
                        }
                    }
                    else if (oInspectionType.CaseInspTypeKey > 1)
                    {
                        // retrieve selected from the database
                        IInspectionType oOldInspType = (IInspectionType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionType", null, CurrentUser);

                        if (oOldInspType != null)
                        {
                            oOldInspType.CaseInspTypeKey = oInspectionType.CaseInspTypeKey;
                            oOldInspType.LoadByKey();

                            // if inspection type has not changed, use it to prevent unecessary calls to database
                            if (oInspectionType.Code.ToUpper().Equals(oOldInspType.Code.ToUpper()) && oInspectionType.Description.ToUpper().Equals(oOldInspType.Description.ToUpper()))
                            {
                                oInspectionType = oOldInspType;
                            }
                            else
                            {
                                // load new selection
                                oValInspectionType.LoadByKey();
                                // use new selection
                                oInspectionType = oValInspectionType;
                            }
                        }
                    }
                    else
                    {
                        // load new selection
                        oValInspectionType.LoadByKey();
                        // use new selection
                        oInspectionType = oValInspectionType;
                    }
                }
            }

            return rsltStatus;
        }

        // The method to Add the Hearing Details Node
        private Result AddHearingDetailsNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
        {
            Result rsltStatus = Result.Success;

            try
            {
                // The node is added only for users with access 4622. Without it, nothing is added
                // and Success is still returned.
                if (this.CurrentUser.HasAccess(4622))
                {
                    string nodeID = null;
                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                    {
                        // Process State : HEARINGDETAILS_ + ProcessStateKey + @PROCESSSTATE
                        nodeID = m_HearingDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
                    }
                    else if (parentNodeType == DetailsParentNodeType.CaseTypeNode)
                    {
                        // Case Type : HEARINGDETAILS_ + CaseTypeKey + @APPLICATIONTYPE
                        nodeID = m_HearingDetailsNodePrefix + parentNodeKey.ToString() + m_CaseTypeNodeSuffix;
                    }
                    // The node ID is prefix, parent key and node type suffix. For example, case
                    // type key 42 gives m_HearingDetailsNodePrefix + "42" + m_CaseTypeNodeSuffix.
                    // For any other parent type, nodeID stays null.
                    TreeNodeWeb nodeWeb = new TreeNodeWeb(nodeID, m_HearingDetailsNodeDisplayText);
                    nodeWeb.IconUrl = "none";

                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, nodeWeb, false));
                    // The new node is added under the parent and then marked as having no further
                    // child nodes.
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nodeID));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return rsltStatus;
        }

        // Method to Load Hearing Details Grid
        private void LoadHearingDetailsGrid(string nodeID, out bool bHandled)
        {
            // bHandled is set to true first, so it stays true even when the suffix matches neither
            // branch or an exception is caught.
            bHandled = true;

            try
            {
                // The local starts as null, so a new collection is created and added to CompList
                // under the hearing detail collection ID on every call.
                IHearingDetailTypeCollection hearingDetailTypeCollection = null;

                if (nodeID.EndsWith(m_CaseTypeNodeSuffix))
                {
                    // get the black Hearing Details type collection
                    if (hearingDetailTypeCollection == null)
                    {
                        hearingDetailTypeCollection = (IHearingDetailTypeCollection)NewComponent(HearingDetailTypeCollectionMoniker);
                        if (hearingDetailTypeCollection != null)
                        {
                            CompList.Add(hearingDetailTypeCollection, m_HEARINGDETAILTYPECOLLECTION_ID);
                        }
                    }
                    // Clear any data currently in the collection
                    hearingDetailTypeCollection.Clear();

                    // The parent key is the text between the prefix and the suffix. For example,
                    // prefix + "42" + m_CaseTypeNodeSuffix parses to 42. Text that is not numeric
                    // throws, and the exception is shown by the catch.
                    int parentNodeKey = int.Parse(nodeID.Substring(m_HearingDetailsNodePrefix.Length, nodeID.Length - m_HearingDetailsNodePrefix.Length - m_CaseTypeNodeSuffix.Length));

                    // A new case type is loaded by key, and the detail types of every one of its
                    // hearing types are flattened into the one collection.
                    ICaseType caseType = (ICaseType)NewComponent(CaseTypeMoniker);
                    caseType.PrimaryKey = parentNodeKey;
                    caseType.LoadByKey();

                    // add to the collection each hearing detail type for all of the hearing types
                    foreach (ICaseHearingType hearingType in caseType.HearingTypes)
                    {
                        foreach (IHearingDetailType hearingDetailType in hearingType.HearingDetailTypes)
                        {
                            hearingDetailTypeCollection.Add(hearingDetailType);
                        }
                    }

                    // ...and switch to the grid
                    CmdSwapView swapCommand;
                    SwapView("uccTypes", PagePath + HearingDetailsATPage, out swapCommand);
                }
                else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                {
                    // save away for SWS code to determine which SP to call
                    SaveStateValue("PROCESSSTATE", m_DetailsGroupNodeDisplayText);

                    // get the black hearing detail type collection
                    if (hearingDetailTypeCollection == null)
                    {
                        hearingDetailTypeCollection = (IHearingDetailTypeCollection)NewComponent(HearingDetailTypeCollectionMoniker);
                        if (hearingDetailTypeCollection != null)
                        {
                            CompList.Add(hearingDetailTypeCollection, m_HEARINGDETAILTYPECOLLECTION_ID);
                        }
                    }
                    // Clear any data currently in the collection
                    hearingDetailTypeCollection.Clear();

                    // Same parsing as the case type branch, but it strips the process state suffix
                    // instead.
                    int parentNodeKey = int.Parse(nodeID.Substring(m_HearingDetailsNodePrefix.Length, nodeID.Length - m_HearingDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));

                    ICaseProcessState caseProcessState = (ICaseProcessState)NewComponent(ProcessStateMoniker);
                    caseProcessState.PrimaryKey = parentNodeKey;
                    caseProcessState.LoadByKey();

                    // update the collection with current hearing detail types
                    foreach (ICaseHearingType hearingType in caseProcessState.HearingTypes)
                    {
                        foreach (IHearingDetailType hearingDetailType in hearingType.HearingDetailTypes)
                        {
                            hearingDetailTypeCollection.Add(hearingDetailType);
                        }
                    }

                    // ...and switch to the grid
                    CmdSwapView swapCommand;
                    SwapView("uccTypes", PagePath + HearingDetailsPSPage, out swapCommand);
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
        }

        // Method to Load Review Details Grid
        private void LoadReviewDetailsGrid(string nodeID, out bool bHandled)
        {
            // Mirrors LoadHearingDetailsGrid for review detail types. It takes the key between
            // m_ReviewDetailsNodePrefix and the node type suffix, and swaps to the case type or
            // process state review page.
            bHandled = true;

            try
            {
                IReviewDetailTypeCollection reviewDetailTypeCollection = null;

                if (nodeID.EndsWith(m_CaseTypeNodeSuffix))
                {
                    // get the black Review Details type collection
                    if (reviewDetailTypeCollection == null)
                    {
                        reviewDetailTypeCollection = (IReviewDetailTypeCollection)NewComponent(ReviewDetailTypeCollectionMoniker);
                        if (reviewDetailTypeCollection != null)
                        {
                            CompList.Add(reviewDetailTypeCollection, m_REVIEWDETAILTYPECOLLECTION_ID);
                        }
                    }
                    // Clear any data currently in the collection
                    reviewDetailTypeCollection.Clear();

                    // For example, m_ReviewDetailsNodePrefix + "7" + m_CaseTypeNodeSuffix gives
                    // case type key 7.
                    int parentNodeKey = int.Parse(nodeID.Substring(m_ReviewDetailsNodePrefix.Length, nodeID.Length - m_ReviewDetailsNodePrefix.Length - m_CaseTypeNodeSuffix.Length));

                    ICaseType caseType = (ICaseType)NewComponent(CaseTypeMoniker);
                    caseType.PrimaryKey = parentNodeKey;
                    caseType.LoadByKey();

                    // add to the collection each review detail type for all of the review types
                    foreach (IReviewType reviewType in caseType.ReviewTypes)
                    {
                        foreach (IReviewDetailType reviewDetailType in reviewType.ReviewDetailTypes)
                        {
                            reviewDetailTypeCollection.Add(reviewDetailType);
                        }
                    }

                    // ...and switch to the grid
                    CmdSwapView swapCommand;
                    SwapView("uccTypes", PagePath + ReviewDetailsATPage, out swapCommand);
                }
                else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                {
                    // save away for SWS code to determine which SP to call
                    SaveStateValue("PROCESSSTATE", m_DetailsGroupNodeDisplayText);

                    // get the black review detail type collection
                    if (reviewDetailTypeCollection == null)
                    {
                        reviewDetailTypeCollection = (IReviewDetailTypeCollection)NewComponent(ReviewDetailTypeCollectionMoniker);
                        if (reviewDetailTypeCollection != null)
                        {
                            CompList.Add(reviewDetailTypeCollection, m_REVIEWDETAILTYPECOLLECTION_ID);
                        }
                    }
                    // Clear any data currently in the collection
                    reviewDetailTypeCollection.Clear();

                    // Here the process state suffix is stripped, and the key loads a case process
                    // state, not a case type.
                    int parentNodeKey = int.Parse(nodeID.Substring(m_ReviewDetailsNodePrefix.Length, nodeID.Length - m_ReviewDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));

                    ICaseProcessState caseProcessState = (ICaseProcessState)NewComponent(ProcessStateMoniker);
                    caseProcessState.PrimaryKey = parentNodeKey;
                    caseProcessState.LoadByKey();

                    // update the collection with current review detail types
                    foreach (IReviewType reviewType in caseProcessState.ReviewTypes)
                    {
                        foreach (IReviewDetailType reviewDetailType in reviewType.ReviewDetailTypes)
                        {
                            reviewDetailTypeCollection.Add(reviewDetailType);
                        }
                    }

                    // ...and switch to the grid
                    CmdSwapView swapCommand;
                    SwapView("uccTypes", PagePath + ReviewDetailsPSPage, out swapCommand);
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, loading or an uncreated collection ends up here, and
                // no view swap happens.
                OpenErrorBox(ex);
            }
        }
    }
}
