/*
 * Validates the status-check rows of a case process state (reviews, inspections, open-case
 * statuses, hearings) and the case type of a process state before they are added or updated, and
 * opens and handles the popups that pick fee types, fee groups and milestones. The validators
 * return a Result and also put messages on grid cells, whose IDs are built by GetGridName from
 * VContext.ControlValues plus "!" and a column ID. Each popup opener stores the calling control's
 * ID (VContext.SourceID) in session under SessionPopupSource and passes a close delegate to the
 * child applet or search window. Most close handlers read that ID back, remove it from session and
 * write the chosen value into that control.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Collections;
using System.Web;
using System.Web.UI;

namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseWorkflowManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
	{
        #region Helper Methods

        /// <summary>
        /// Runs three steps in order, each only if the previous one left a success that is not
        /// NoDataFound: validate the review type, confirm the review result exists in the database,
        /// then scan the status check's existing review checks for a duplicate. When bAdd is false
        /// the row being edited is skipped during the scan. Returns Result.Success, the failing
        /// result of a lookup, or code 21 with Error severity for a duplicate.
        /// </summary>
        private Result ValidateReviews(IProcessStateReviewStatusCheck oReview, IProcessStateStatusCheck obj, bool bAdd)
        {
            Result oResult = Result.Success;

            // A missing or empty review type skips the type step, so oResult stays Success and the
            // later steps still run.
            if (oReview.ReviewType != null && oReview.ReviewType.Code.Length > 0)
            {
                // The new component is only tested for null here; oType is then pointed at the
                // row's own review type, and ValidateReviewType may replace it through ref.
                IReviewType oType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ReviewType", null, this.CurrentUser);
                if (oType != null)
                {
                    oType = oReview.ReviewType;

                    string sGridName = GetGridName("gCheckTypeReview");
                    string sReviewTypeID = sGridName + "!gcReviewType";

                    // On success the instance that came back through ref replaces the row's review
                    // type, so later steps and the caller see that object.
                    oResult = ValidateReviewType(ref oType, oReview.ReviewType.CaseType, true, sReviewTypeID);
                    if (oResult.IsSuccess)
                    {
                        oReview.ReviewType = (IReviewType)oType;
                    }
                }
            }

            // A type failure or NoDataFound stops here, so the result lookup runs only for a valid
            // type and a non-empty result code.
            if (oResult.IsSuccess && !oResult.IsNoDataFound && oReview.ReviewResult.Code != null && oReview.ReviewResult.Code.Length > 0)
            {
                oResult = ((IComponent)oReview.ReviewResult).CheckInDatabase();
                // oResult keeps the failed or NoDataFound value, which also stops the duplicate
                // scan below.
                if (oResult.HasFailed || oResult.IsNoDataFound)
                {
                    string sGridName = GetGridName("gCheckTypeReview");
                    string sReviewResultId = sGridName + "!gcReviewResult";

                    base.SetValidationMessage(sReviewResultId, "Invalid value for Review Result");
                }
            }

            // The scan runs against every check already held by obj, including rows added earlier
            // in the same edit.
            if (oResult.IsSuccess && !oResult.IsNoDataFound)
            {
                foreach (IProcessStateReviewStatusCheck sCheck in obj.ProcessStateReviewStatusChecks)
                {
                    if (!bAdd)
                    {
                        // On update the row compares against its own saved copy; skipping the
                        // matching key keeps it from being reported as its own duplicate.
                        if (sCheck.ProcessStateReviewStatusCheckKey == oReview.ProcessStateReviewStatusCheckKey)
                        {
                            continue;
                        }
                    }

                    // Only rows with the same review type key are compared on their results.
                    if (sCheck.ReviewType.ReviewTypeKey == oReview.ReviewType.ReviewTypeKey)
                    {
                        // Because && binds tighter than ||, a duplicate is either both results
                        // empty (the existing one may also be a single space) or equal codes
                        // ignoring case. For example, "" against " " matches, "abc" against "ABC"
                        // matches, and "" against "ABC" does not.
                        if (oReview.ReviewResult.Code.Length == 0 && (sCheck.ReviewResult.Code.Length == 0 || sCheck.ReviewResult.Code.CompareTo(" ") == 0) ||
                            oReview.ReviewResult.Code.Length > 0 && sCheck.ReviewResult.Code.ToUpper() == oReview.ReviewResult.Code.ToUpper())
                        {
                            // Code 21 with Error severity marks a duplicate, and the message is
                            // also shown on the review-type column of the review grid.
                            oResult = new Result(21L, ResultSeverity.Error, "Found existing Review Type and Review Result check");

                            string sGridName = GetGridName("gCheckTypeReview");
                            string sReviewTypeCodeId = sGridName + "!gcReviewType";

                            base.SetValidationMessage(sReviewTypeCodeId, "Found existing Review Type and Review Result check");

                            // Stops at the first duplicate found.
                            break;
                        }
                    }
                }
            }

            return oResult;

        }

        /// <summary>
        /// Follows the same three steps as ValidateReviews for inspection checks: validate the
        /// inspection type, confirm the inspection result exists, then look for a duplicate among
        /// obj's inspection checks. Types are matched by CaseInspTypeKey, and the edited row is
        /// skipped when bAdd is false.
        /// </summary>
        private Result ValidateInspections(IProcessStateInspectionStatusCheck oInsp, IProcessStateStatusCheck obj, bool bAdd)
        {
            Result oResult = Result.Success;

            // Without an inspection type code the type step is skipped and the later steps still
            // run from Success.
            if (oInsp.InspectionType != null && oInsp.InspectionType.Code.Length > 0)
            {
                // The created component only gates the block; oType is then set to the row's own
                // inspection type so ValidateInspectionType can swap it through ref.
                IInspectionType oType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionType", null, this.CurrentUser);
                if (oType != null)
                {
                    oType = oInsp.InspectionType;

                    string sGridName = GetGridName("gCheckTypeInspection");
                    string sInspTpeCodeId = sGridName + "!gcInspectionType";

                    oResult = ValidateInspectionType(ref oType, oInsp.InspectionType.CaseType, true, sInspTpeCodeId);
                    if (oResult.IsSuccess)
                    {
                        oInsp.InspectionType = (IInspectionType)oType;
                    }
                }
            }

            // The result lookup runs only after a passing type step and only for a non-empty
            // result code.
            if (oResult.IsSuccess && !oResult.IsNoDataFound && oInsp.InspectionResult.Code != null && oInsp.InspectionResult.Code.Length > 0)
            {
                oResult = ((IComponent)oInsp.InspectionResult).CheckInDatabase();
                if (oResult.HasFailed || oResult.IsNoDataFound)
                {
                    string sGridName = GetGridName("gCheckTypeInspection");
                    string sInspResultId = sGridName + "!gcInspectionResult";

                    base.SetValidationMessage(sInspResultId, "Invalid value for Inspection Result");
                }
            }

            // Any failure or NoDataFound above skips the duplicate scan and is returned as it is.
            if (oResult.IsSuccess && !oResult.IsNoDataFound)
            {
                foreach (IProcessStateInspectionStatusCheck sCheck in obj.ProcessStateInspStatusChecks)
                {
                    if (!bAdd)
                    {
                        // Skipping the row's own key on update keeps an unchanged row from
                        // matching itself.
                        if (sCheck.ProcessStateInspectionStatusCheckKey == oInsp.ProcessStateInspectionStatusCheckKey)
                        {
                            continue;
                        }
                    }

                    // Only rows with the same inspection type key are compared on their results.
                    if (sCheck.InspectionType.CaseInspTypeKey == oInsp.InspectionType.CaseInspTypeKey)
                    {
                        // Same rule as for reviews: both results empty (the existing one may be a
                        // single space), or equal codes ignoring case. For example, "" against " "
                        // is a duplicate, and "" against "PASS" is not.
                        if (oInsp.InspectionResult.Code.Length == 0 && (sCheck.InspectionResult.Code.Length == 0 || sCheck.InspectionResult.Code.CompareTo(" ") == 0) ||
                            oInsp.InspectionResult.Code.Length > 0 && sCheck.InspectionResult.Code.ToUpper() == oInsp.InspectionResult.Code.ToUpper())
                        {
                            // The duplicate is returned as code 21 with Error severity and flagged
                            // on the inspection-type column; the loop then ends.
                            oResult = new Result(21L, ResultSeverity.Error,
                                "Found existing Inspection Type and Inspection Result check");

                            string sGridName = GetGridName("gCheckTypeInspection");
                            string sInspTpeCodeId = sGridName + "!gcInspectionType";

                            base.SetValidationMessage(sInspTpeCodeId, "Found existing Inspection Type and Inspection Result check");

                            break;
                        }
                    }
                }
            }

            return oResult;

        }

        /// <summary>
        /// Checks an open-case status row in two steps: if a status code is given, confirm it
        /// exists in the database; then look for the same status among obj's case status checks,
        /// skipping the edited row when bAdd is false. Returns the lookup's failing result or code
        /// 21 with Error severity for a duplicate.
        /// </summary>
        private Result ValidateOpenCases(IProcessStateCaseStatusCheck oOpen, IProcessStateStatusCheck obj, bool bAdd)
        {
            Result oResult = Result.Success;

            // An empty status code skips the database lookup but still goes through the duplicate
            // scan.
            if (oOpen.CaseInfoStatus.Code.Length > 0)
            {
                oResult = ((IComponent)oOpen.CaseInfoStatus).CheckInDatabase();
                // The failing or NoDataFound result is kept, so the duplicate scan below does not
                // run.
                if (oResult.HasFailed || oResult.IsNoDataFound)
                {
                    string sGridName = GetGridName("gOpenCheckTypeStatus");
                    string sOpenCaseStatusId = sGridName + "!gcStatus";

                    base.SetValidationMessage(sOpenCaseStatusId, "Invalid value for Status Code");
                }
            }

            // A valid code or an empty one continues into the duplicate scan.
            if (oResult.IsSuccess && !oResult.IsNoDataFound)
            {
                foreach (IProcessStateCaseStatusCheck sStatus in obj.ProcessStateCaseStatusCheckStatus)
                {
                    if (!bAdd)
                    {
                        // On update the row's own saved copy is skipped so it does not match
                        // itself.
                        if (sStatus.ProcessStateCaseStatusCheckKey == oOpen.ProcessStateCaseStatusCheckKey)
                        {
                            continue;
                        }
                    }

                    // Two empty codes count as a duplicate, and unlike the review and inspection
                    // checks a single-space code is not treated as empty here. Non-empty codes
                    // match ignoring case: "open" against "OPEN" is a duplicate.
                    if (oOpen.CaseInfoStatus.Code.Length == 0 && sStatus.CaseInfoStatus.Code.Length == 0 ||
                        oOpen.CaseInfoStatus.Code.Length > 0 && sStatus.CaseInfoStatus.Code.ToUpper() == oOpen.CaseInfoStatus.Code.ToUpper())
                    {
                        // The Result message and the grid message differ in wording; both belong
                        // to the same duplicate case.
                        oResult = new Result(21L, ResultSeverity.Error, "Found existing Open Case Status Check");

                        string sGridName = GetGridName("gOpenCheckTypeStatus");
                        string sOpenCaseStatusId = sGridName + "!gcStatus";

                        base.SetValidationMessage(sOpenCaseStatusId, "Found existing Open Case Status Code");
                        break;
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Validates a hearing status check only when it has unsaved changes, through the check's
        /// own ValidateHearingStatusCheck. The returned code is mapped to a grid column and a
        /// message. Each failure is reported as Result.NoDataFound rather than the code-21 error
        /// used by the other validators.
        /// </summary>
        private Result ValidateHearingStatusCheck(IProcessStateHearingStatusCheck oHearingStatusCheck, IProcessStateStatusCheck oPSStatusCheck)
        {
            Result oResult = Result.Success;

            // A row that is not dirty returns Success without any check.
            if (oHearingStatusCheck.IsDirty())
            {
                string hearingGridName = GetGridName("gdCheckHearing");

                // The long code is compared with constants on ProcessStateHearingStatusCheck; any
                // value other than the three handled below leaves Success.
                long sResult = oHearingStatusCheck.ValidateHearingStatusCheck(oPSStatusCheck);

                if (sResult == ProcessStateHearingStatusCheck.InvalidHearingType)
                {
                    string sGridName = hearingGridName + "!gcHearingType";
                    base.SetValidationMessage(sGridName, "Invalid value for hearing type.");
                    // The type error and the duplicate are both shown on the hearing-type column,
                    // and the result error on the hearing-result column.
                    oResult = Result.NoDataFound;
                }
                else if (sResult == ProcessStateHearingStatusCheck.InvalidHearingResult)
                {
                    string sGridName = hearingGridName + "!gcHearingResult";
                    base.SetValidationMessage(sGridName, "Invalid value for hearing Result");
                    oResult = Result.NoDataFound;
                }
                else if (sResult == ProcessStateHearingStatusCheck.DuplicateCheck)
                {
                    string sGridName = hearingGridName + "!gcHearingType";
                    base.SetValidationMessage(sGridName, "Found existing Hearing Type and Hearing Result check");
                    oResult = Result.NoDataFound;

                }

            }

            return oResult;

        }


        #endregion

        #region Applet Event Wrappers...

        /// <summary>
        /// Looks up the status check being edited and passes its CheckType to CheckTypeSwap.
        /// </summary>
        public void OnStatusCheckOptionSelect()
        {
            IProcessStateStatusCheck oStatusCheck = (IProcessStateStatusCheck)base.CompList.GetByID(m_CaseProcessStateStatusCheck);
            if (oStatusCheck != null)
            {
                // Runs only when the status check exists in CompList under
                // m_CaseProcessStateStatusCheck.
                CheckTypeSwap(oStatusCheck.CheckType);
            }
            // Set whether or not a status check was found.
            base.PerformToWindow = true;
        }

        /// <summary>
        /// Opens the fee description popup with a new FeeType component; FeeTypePopupClosed handles
        /// the selection. Returns Success without opening anything when the component cannot be
        /// created.
        /// </summary>
        public Result OnFeeTypePopup()
        {
            Result oResult = Result.Success;

            // The component is only handed to the popup as its argument.
            IFeeType oFeeType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.FeeType", null, this.CurrentUser);

            if (oFeeType != null)
            {

                IProcessStateStatusCheck oStatusCheck = (IProcessStateStatusCheck)base.CompList.GetByID(m_CaseProcessStateStatusCheck);

                if (oStatusCheck != null)
                {
                    // When a status check is being edited, the fee type carries the case type key
                    // of its process state; otherwise the key is left as the new component has it.
                    oFeeType.CaseType.CaseTypeKey = oStatusCheck.ProcessState.CaseType.CaseTypeKey;
                }

                // The calling control's ID is saved for the popup, although FeeTypePopupClosed
                // writes into fixed fee grid columns instead of reading it back.
                VContext.Session[this.SessionPopupSource] = VContext.SourceID;
                // The fee type is passed to the child applet as its only argument.
                oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeDescPopupApplet", new EventDelegate(FeeTypePopupClosed), new object[] { oFeeType });
            }

            return oResult;
        }

        /// <summary>
        /// Copies the selected popup rows into the editor record of the fee grid found by
        /// FindGridState("gCheckTypeFee"). Cells are matched by their column's Bind path: the fee
        /// type key goes to gcFeeTypeKey, the description to gcFeeType and the code to gcFeeCode.
        /// Every selected row writes into the same editor record, and the method always returns
        /// Success.
        /// </summary>
        public Result FeeTypePopupClosed(params object[] val)
        {
            // Looked up before the selection is read; when null, the loop still runs but nothing
            // is written.
            GridState gridState = FindGridState("gCheckTypeFee");

            if (val != null && val.Length > 0 && val[0] is GridState)
            {

                GridState oState = val[0] as GridState;
                if (oState != null && oState.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow oRow in oState.SelectedRows)
                    {
                        foreach (GridState.GridCell oCell in oRow.Cells)
                        {
                            if (oCell.Column.ID != null)
                            {

                                // The matches are exact and case-sensitive, since CompareTo
                                // returns 0 only on equal strings.
                                if (oCell.Column.Bind.CompareTo("FeeType.FeeTypeKey") == 0)
                                {
                                    // int.Parse throws if the cell text is not an integer.
                                    int nFeeTypeKey = int.Parse(oCell.Value.ToString());
                                    // Only keys above 1 are copied, so a key of 0 or 1 leaves
                                    // gcFeeTypeKey unchanged while the description and code are
                                    // still copied.
                                    if (nFeeTypeKey > 1)
                                    {

                                        if (gridState != null)
                                            gridState.SetCellValue("_EDITOR_RECORD_", gridState.Columns["gcFeeTypeKey"], nFeeTypeKey);
                                    }
                                }
                                else if (oCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeDescription") == 0)
                                {
                                    // The result of ToString() is checked for null before being
                                    // written to gcFeeType.
                                    string sFeeType = oCell.Value.ToString();
                                    if (sFeeType != null)
                                    {

                                        if (gridState != null)
                                            gridState.SetCellValue("_EDITOR_RECORD_", gridState.Columns["gcFeeType"], sFeeType);

                                    }
                                }
                                else if (oCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeCode") == 0)
                                {
                                    // Same as the description: the code text goes to gcFeeCode of
                                    // the editor record.
                                    string sFeeCode = oCell.Value.ToString();
                                    if (sFeeCode != null)
                                    {
                                        if (gridState != null)
                                             gridState.SetCellValue("_EDITOR_RECORD_", gridState.Columns["gcFeeCode"], sFeeCode);
                                                  
                                    }
                                }


                            }
                        }
                    }
                }
            }

            // The caller gets Success whether or not anything was copied.
            return Result.Success;
        }

        /// <summary>
        /// Returns the first GridState in VContext.ControlValues whose key equals sGridID or
        /// contains "_" + sGridID, or null if there is none. Whichever match the enumerator yields
        /// first wins.
        /// </summary>
        private GridState FindGridState(string sGridID)
        {
            // The "_" prefix lets a key such as "panel_gCheckTypeFee" match the plain grid ID.
            string sGridValue = "_" + sGridID;

            IDictionaryEnumerator en = this.VContext.ControlValues.GetEnumerator();
            while (en.MoveNext())
            {
                if (en.Key.ToString() == sGridID || en.Key.ToString().IndexOf(sGridValue) != -1)
                {
                    // The test compares the exact full type name, so only values whose runtime
                    // type is GridState itself are returned.
                    if (en.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        return (GridState)en.Value;
                    }
                }
            }
            // No matching key or no GridState value gives null, which callers test before use.
            return null;
        }

        /// <summary>
        /// Saves the calling control's ID, then opens the generic search for the FeeGroup component
        /// keyed on "FeeGroup.Code"; FeeGroupPopupClosed receives the selection.
        /// </summary>
        public void OnFeeGroupPopup()
        {
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;
            base.OpenGenericSearchWindow(this.FeeGroupPopupClosed, true, true, "Welririx.CDR.CodeEnforcement.FeeGroup", "FeeGroup.Code");
        }

        /// <summary>
        /// Writes the key selected in the fee group search into the control saved by
        /// OnFeeGroupPopup, then returns Success whatever happened.
        /// </summary>
        public Result FeeGroupPopupClosed(params object[] val)
        {
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState oState = val[0] as GridState;
                if (oState != null)
                {
                    string sValue = "";
                    // A null SelectedKey leaves sValue null, so the check below skips the update.
                    sValue = oState.SelectedKey != null ? oState.SelectedKey.ToString() : null;

                    if (sValue != null)
                    {
                        // The saved control ID is read and removed only when a key was selected,
                        // so a search closed without a selection leaves it in session.
                        string sControl = (string)(VContext.Session[this.SessionPopupSource]);

                        VContext.Session.Remove(this.SessionPopupSource);
                        this.SetControlValue(sControl, sValue);

                    }

                }
            }

            return Result.Success;

        }


        /// <summary>
        /// Returns the first key in VContext.ControlValues that ends with sName, or "" when none
        /// does. For example, "main_gCheckTypeReview" is returned for "gCheckTypeReview".
        /// Validators append "!" and a column ID to the result, so an empty return gives IDs such
        /// as "!gcReviewType".
        /// </summary>
        string GetGridName(string sName)
        {
            string sReturnValue = "";
            string sKey = "";
            IDictionaryEnumerator en = this.VContext.ControlValues.GetEnumerator();
            if (en != null)
            {
                while (en.MoveNext())
                {
                    sKey = en.Key.ToString();
                    // Matches on the suffix only, so any key ending in sName can be returned,
                    // depending on enumeration order.
                    if (sKey.EndsWith(sName))
                    {
                        sReturnValue = sKey;
                        break;
                    }
                }
            }

            // Stays "" if the enumerator is null or no key matches.
            return sReturnValue;
        }

        /// <summary>
        /// Returns true on error: when the stored process state (m_ApProcessState) is marked as the
        /// initial state but its case type already names a different initial state. In that case a
        /// message is set on the case-type column and the stored process state's
        /// IsInitialProcessState is cleared as a side effect.
        /// </summary>
        bool OnCaseApTypeIsInitialCheck()
        {
            Result oResult = Result.Success;
            bool bError = false;

            string sGridCaseTypes = GetGridName("gCaseTypes");
            string sCaseTypeId_Complist = sGridCaseTypes + "!gcType";

            ICaseProcessState oCaseProcessState = (ICaseProcessState)base.CompList.GetByID(m_CaseProcessState);

            ICaseProcessState oExistingCaseProcessState = (ICaseProcessState)CompList.GetByID(m_ApProcessState);

            
            // Runs only when the edited process state has a code that is neither empty nor a
            // single space and a stored process state exists; otherwise it returns false.
            if (oCaseProcessState != null && oCaseProcessState.Code.Length > 0 && oCaseProcessState.Code.CompareTo(" ") != 0 && oExistingCaseProcessState != null)
            {

                ICaseType oCaseType = (ICaseType)NewComponent(CaseTypeMoniker, CurrentUser);
                if (oCaseType != null)
                {

                    oCaseType.CaseTypeKey = oExistingCaseProcessState.CaseType.CaseTypeKey;
                    // Case type keys of 0 or 1 and process states not marked initial skip the
                    // check. For example, with key 5 and the flag set, the case type is loaded.
                    if (oCaseType.CaseTypeKey > 1 && oExistingCaseProcessState.IsInitialProcessState)
                    {
                        oResult = oCaseType.LoadByKey();

                        if (oResult.IsSuccess)
                        {
                            string sInitProcessState = "";
                            // CheckInitialState returns through ref the code of the case type's
                            // current initial state; when it returns false there is no conflict.
                            if (oCaseType.CheckInitialState(ref sInitProcessState))
                            {
                                // For example, an initial state "OPEN" against a stored code
                                // "CLOSED" is a conflict, while "OPEN" against "OPEN" is the same
                                // milestone and passes.
                                if (sInitProcessState.CompareTo(oExistingCaseProcessState.Code) != 0)
                                {
                                    SetValidationMessage(sCaseTypeId_Complist, "Another milestone is already an initial state for this Case Type");
                                    // The flag is cleared on the object held in CompList, so the
                                    // conflicting setting does not remain on it.
                                    oExistingCaseProcessState.IsInitialProcessState = false;
                                    bError = true;
                                }
                            }
                        }

                    }

                }
            }

            return bError;
        }

        /// <summary>
        /// Returns true when obj may be saved. Three checks run in order and each needs the
        /// previous one to pass: the case type text must load by ID, no other process state of the
        /// edited one's case type may use the same case type key, and OnCaseApTypeIsInitialCheck
        /// must report no conflict. Messages are set on the case-type column of the case types
        /// grid.
        /// </summary>
        private bool CheckBeforeAddOrUpdate(ICaseProcessState obj, bool bUpdate)
        {
            Result oResult = Result.Success;
            bool bValid = true;

            string sGridCaseTypes = GetGridName("gCaseTypes");
            string sCaseTypeId_Complist = sGridCaseTypes + "!gcType";

            // An empty case type text skips the load, and validation moves on to the duplicate
            // check.
            if (obj != null && obj.CaseType.CaseType.Length > 0)
            {
                oResult = obj.CaseType.LoadByID();
                // Only NoDataFound is treated as an invalid case type; other outcomes of LoadByID
                // pass.
                if (oResult.IsNoDataFound)
                {
                    SetValidationMessage(sCaseTypeId_Complist, "Invalid value for Case Type");
                    bValid = false;
                }

            }

            // The duplicate check walks the process states of the case type of the process state
            // in CompList under m_CaseProcessState.
            if (bValid)
            {
                ICaseProcessState oCaseProcessState = (ICaseProcessState)base.CompList.GetByID(m_CaseProcessState);

                if (oCaseProcessState != null)
                {
                    // Every branch that finds a matching case type key breaks, so only the first
                    // such entry decides the outcome.
                    foreach (ICaseProcessState caseApProcessState in oCaseProcessState.CaseType.CaseProcessStates)
                    {

                        if (caseApProcessState.CaseType.CaseTypeKey == obj.CaseType.CaseTypeKey)
                        {

                            // On add, any entry with the same case type key is a duplicate.
                            if (bUpdate)
                            {
                                // On update, a first match with the same ProcessStateKey is obj
                                // itself and passes.
                                if (caseApProcessState.ProcessStateKey == obj.ProcessStateKey)
                                {
                                    break;
                                }
                                else
                                {
                                    SetValidationMessage(sCaseTypeId_Complist, "Found existing Case Type");
                                    bValid = false;
                                    break;
                                }
                            }
                            else
                            {
                                SetValidationMessage(sCaseTypeId_Complist, "Found existing Case Type");
                                bValid = false;
                                break;
                            }
                        }
                    }
                }
            }

            // The initial-state check is negated because it returns true on error.
            if (bValid)
            {
                bValid = !OnCaseApTypeIsInitialCheck();
            }

            return bValid;
        }

        /// <summary>
        /// Opens the milestone popup for the current case type and picks the close handler from the
        /// PROCESSSTATE state value. The case type held under m_AppTypeCompId is reloaded with the
        /// key taken from the edited process state before the popup opens.
        /// </summary>
        public Result OnProcessDefultMileStone()
        {
            Result oResult = Result.Success;
            // arrParams[0] is always true; arrParams[1] holds the case type key, and stays null
            // when either component is missing from CompList.
            object[] arrParams = new object[2];
            arrParams[0] = true;

            ICaseType oExistingCaseType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
            ICaseProcessState oCaseProcessState = (ICaseProcessState)base.CompList.GetByID(m_CaseProcessState);

            // The load runs only when both the edited process state and the stored case type are
            // present.
            if (oCaseProcessState != null && oExistingCaseType != null)
            {
                oExistingCaseType.CaseTypeKey = oCaseProcessState.CaseType.CaseTypeKey;
                // The key is captured before LoadByKey, so the popup gets the key that was set
                // even if the load changes nothing.
                arrParams[1] = oExistingCaseType.CaseTypeKey;
                oExistingCaseType.LoadByKey();
                oExistingCaseType.CaseProcessStates.CaseType = oCaseProcessState.CaseType.CaseTypeKey;
            }

            // The close handlers read this ID back to know which control receives the chosen code
            // or key.
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            // PROCESSSTATE chooses the close handler; an unrecognised value gets the plain one.
            string sProcessType = (string)this.GetStateValue("PROCESSSTATE");

            if (sProcessType != null)
            {
                switch (sProcessType)
                {
                    case "Inspections":
                        oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(InspectionAddOnPopupClosed), arrParams);
                        break;

                    case "Reviews":
                        oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(ReviewAddOnPopupClosed), arrParams);
                        break;

                    case "Conditions":
                        oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(ConditionAddOnPopupClosed), arrParams);
                        break;

                    case "Fees":
                        oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(FeeAddOnPopupClosed), arrParams);
                        break;

                    default:
                        // Values of other nodes (details, code violation groups) have no close
                        // handler of their own: the plain milestone lookup serves them.
                        oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(ProcessStatePopupClosed), arrParams);
                        break;
                }
            }
            else
            {
                // With no PROCESSSTATE value the same load is done here before the plain milestone
                // popup is opened.
                if (oCaseProcessState != null && oExistingCaseType != null)
                {
                    oExistingCaseType.CaseTypeKey = oCaseProcessState.CaseType.CaseTypeKey;
                    arrParams[1] = oExistingCaseType.CaseTypeKey;
                    oExistingCaseType.LoadByKey();
                    oExistingCaseType.CaseProcessStates.CaseType = oCaseProcessState.CaseType.CaseTypeKey;
                }

                oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(ProcessStatePopupClosed), arrParams);
            }

            return oResult;
        }

        /// <summary>
        /// Opens the milestone popup through ProcessStatePopup; its Result is not passed on.
        /// </summary>
        public void OnApTypePopup()
        {
            this.ProcessStatePopup();
        }

        /// <summary>
        /// Opens the milestone popup with arrParams[0] true and arrParams[1] the case type key.
        /// When PROCESSSTATE is set, the case type held in CompList is used as it is, loading it
        /// first if needed. When PROCESSSTATE is null, the case type is reset to the edited process
        /// state's case type key.
        /// </summary>
        public Result ProcessStatePopup()
        {
            Result oResult = Result.Success;
            object[] arrParams = new object[2];
            arrParams[0] = true;

            ICaseType oExistingCaseType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
            if (oExistingCaseType != null)
            {
                // LoadByKey runs only for a case type that is not yet loaded, so an already loaded
                // one keeps its current state.
                if (!oExistingCaseType.IsLoaded)
                {
                    oExistingCaseType.LoadByKey();
                }

                arrParams[1] = oExistingCaseType.CaseTypeKey;

            }

            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            // Only the four listed node values open a popup; any other non-null value returns
            // Success without one, and the saved source ID stays in session.
            string sProcessType = (string)this.GetStateValue("PROCESSSTATE");

            if (sProcessType != null)
            {
                switch (sProcessType)
                {
                    case "Inspections":
                        oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(InspectionAddOnPopupClosed), arrParams);
                        break;
                    case "Reviews":
                        oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(ReviewAddOnPopupClosed), arrParams);
                        break;
                    case "Conditions":
                        oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(ConditionAddOnPopupClosed), arrParams);
                        break;
                    case "Fees":
                        oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(FeeAddOnPopupClosed), arrParams);
                        break;
                }
            }
            else
            {
                // With PROCESSSTATE null, the key comes from the edited process state instead of
                // the case type already held.
                ICaseProcessState oCaseProcessState = (ICaseProcessState)base.CompList.GetByID(m_CaseProcessState);

                if (oCaseProcessState != null && oExistingCaseType != null)
                {
                    oExistingCaseType.CaseTypeKey = oCaseProcessState.CaseType.CaseTypeKey;
                    arrParams[1] = oExistingCaseType.CaseTypeKey;
                    oExistingCaseType.LoadByKey();
                    oExistingCaseType.CaseProcessStates.CaseType = oCaseProcessState.CaseType.CaseTypeKey;
                }

                oResult = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(ProcessStatePopupClosed), arrParams);
            }

            return oResult;
        }

        /// <summary>
        /// Writes the code of the chosen milestone into the control saved in session. It reads the
        /// cell bound to "CaseProcessState.Code" in each selected row. It acts only when the first
        /// argument is a GridState and a source ID is in session, and returns Success when nothing
        /// is written.
        /// </summary>
        public Result InspectionAddOnPopupClosed(params object[] info)
        {
            string strCode = "";
            if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[SessionPopupSource] != null)
            {
                string TargetControl = (string)(VContext.Session[SessionPopupSource]);
                // The source ID is removed before the selection is read, so it is cleared even
                // when nothing is selected.
                VContext.Session.Remove(SessionPopupSource);

                GridState oState = info[0] as GridState;
                if (oState != null && oState.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow oRow in oState.SelectedRows)
                    {
                        foreach (GridState.GridCell oCell in oRow.Cells)
                        {
                            if (oCell.Column.ID != null)
                            {
                                if (oCell.Column.Bind.CompareTo("CaseProcessState.Code") == 0)
                                {
                                    strCode = oCell.Value.ToString();
                                    // The break leaves only the cell loop, so with several
                                    // selected rows the code of the last row wins.
                                    break;
                                }

                            }
                        }
                    }
                }

                // An empty code, or no selection, writes nothing.
                if (strCode != "")
                {
                    return base.SetControlValue(TargetControl, strCode);
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Writes the selected key of the review milestone popup, as a string, into the control
        /// saved in session. The entry is removed from session first.
        /// </summary>
        public Result ReviewAddOnPopupClosed(params object[] info)
        {
            Result oResult = Result.Success;
            try
            {
                // Both a GridState argument and a saved source ID are needed; otherwise nothing is
                // written.
                if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[this.SessionPopupSource] != null)
                {
                    string sTargetControl = (string)(VContext.Session[this.SessionPopupSource]);
                    VContext.Session.Remove(this.SessionPopupSource);

                    GridState gridState = info[0] as GridState;
                    if (gridState != null && gridState.SelectedKey != null)
                    {
                        // Results are added together with +=, so the outcome of SetControlValue is
                        // merged into oResult.
                        oResult += base.SetControlValue(sTargetControl, Converter.CastToString(gridState.SelectedKey));
                    }
                }
            }
            catch (Exception oException)
            {
                // An exception from the session access or the control update is caught and
                // recorded in oResult as FAILEDOperation with Critical severity.
                oResult += new Result((long)CDRCommonApplet.CDRProcessManagerAppletBase.AppletResultCodes.FAILEDOperation, ResultSeverity.Critical, "Error in ReviewAddOnPopupClosed() method.", oException);
            }

            return Result.Success;

        }

        /// <summary>
        /// Writes the selected key of the plain milestone popup, as a string, into the control
        /// saved in session. It needs a GridState argument and a saved source ID, and returns
        /// Success when there is no selection.
        /// </summary>
        public Result ProcessStatePopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[SessionPopupSource] != null)
            {
                string TargetControl = (string)(VContext.Session[SessionPopupSource]);
                // Removed before the key is checked, so closing without a selection also clears
                // the saved control ID.
                VContext.Session.Remove(SessionPopupSource);

                GridState oState = info[0] as GridState;

                // The key is converted with Converter.CastToString before it is written to the
                // control.
                if (oState.SelectedKey != null)
                {
                    return base.SetControlValue(TargetControl, Converter.CastToString(oState.SelectedKey));
                }

            }
            return Result.Success;
        }

        /// <summary>
        /// Same handling as ProcessStatePopupClosed for the popup opened from the conditions node:
        /// the selected key goes to the saved control, and the session entry is removed either way.
        /// </summary>
        public Result ConditionAddOnPopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[SessionPopupSource] != null)
            {
                string TargetControl = (string)(VContext.Session[SessionPopupSource]);
                VContext.Session.Remove(SessionPopupSource);

                GridState oState = info[0] as GridState;
                if (oState.SelectedKey != null)
                {
                    return base.SetControlValue(TargetControl, Converter.CastToString(oState.SelectedKey));
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Same handling as ProcessStatePopupClosed for the popup opened from the fees node: the
        /// selected key goes to the saved control, and the session entry is removed either way.
        /// </summary>
        public Result FeeAddOnPopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[SessionPopupSource] != null)
            {
                string TargetControl = (string)(VContext.Session[SessionPopupSource]);
                VContext.Session.Remove(SessionPopupSource);

                GridState oState = info[0] as GridState;
                if (oState.SelectedKey != null)
                {
                    return base.SetControlValue(TargetControl, Converter.CastToString(oState.SelectedKey));
                }
            }
            return Result.Success;
        }

        #endregion

    }
}
