/*
 * Saves and navigates the code enforcement process manager's setup data: edited inspection type
 * grid rows, a schedule condition formula picker popup, and open, clone, category-change and
 * update actions on the case type chosen in the tree. The handlers share components kept in
 * CompList under m_InspTypeCollCompId and m_AppTypeCompId, so a popup page and the handler run
 * after it work on the same case type instance. The formula popup is a two-step exchange:
 * OnScheduleConditionFormulaPopup stores the calling control's id in session, and
 * ScheduleConditionFormulaPopupClosed reads and removes it when the child applet closes. Tree
 * actions find the case type key by cutting a tree node id between position 5 and its last "@AT".
 * They also save CurrentPage, CurrentMode and Action state values before opening a modal window.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using CDRCommonApplet;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseWorkflowManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Goes through every updated grid row and, for each one, builds a fresh inspection type
        /// and rejects it if its code already belongs to another record. Otherwise it reloads the
        /// stored record by key, copies the row's cells onto it, resolves process state, fees and
        /// formulas, then updates it inside a transaction. When the loop ends, the collection is
        /// reloaded and the grid refreshed. The return value is the last processed row's result
        /// combined with that reload.
        /// </summary>
        public Result OnEditInspectionType()
        {
            Result result = Result.Success;
            // Declared outside the row loop, so a fee code or description stored while handling
            // one row stays set for the next row unless that row's own cells overwrite it.
            string maximumInspectionFeeCode = "", maximumInspectionFeeDesc = "", folloUPInspectionFeeCode = "", folloUPInspectionFeeDesc = "";
            try
            {
                // The collection's CaseType key is used for every row, both to scope the duplicate
                // lookup and to load fees and process states.
                IInspectionTypeCollection inspColl = (IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);
                if (inspColl == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Inspection Type Collection from component list.");
                }
                else
                {
                    int casetype = inspColl.CaseType;
                    // This instance only decides whether saving can proceed; each row gets its own
                    // new component inside the loop.
                    IInspectionType inspType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionType", null, CurrentUser);
                    if (inspType != null)
                    {
                        //Get the grid.
                        Welririx.UI.Web.Controls.GridState gridInspectionTypes = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining("gridInspectionTypes");
                        // An empty UpdatedRows list means nothing was edited, so the method
                        // returns error code 100 without touching the collection or the grid.
                        if (gridInspectionTypes == null || gridInspectionTypes.UpdatedRows.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or updated rows in control list");
                        }

                        try
                        {
                            // Records whether the current row passed the duplicate check; it is
                            // reset to true at the start of each row.
                            bool isSecurityFlag = true;

                            //All the rows which are updated.
                            foreach (GridState.GridRow row in gridInspectionTypes.UpdatedRows)
                            {
                                isSecurityFlag = true;
                                // Each of these flags notes that the row left a formula or fee
                                // cell blank. Instead of assigning the blank value, the matching
                                // sub-object is cleared after the cell loop.
                                bool ConditionFormulaIsEmpty = false;
                                bool maximumInspectionFormulaIsEmpty = false;
                                bool followUpInspectionFormulaIsEmpty = false;
                                bool followUpInspectionFeeEmpty = false;
                                bool AssignmentGroupFormulaIsEmpty = false;
                                bool ScheduleConditionFormulaIsEmpty = false;
                                bool maximuminspFeeEmpty = false;
                                // result is shared across rows, so once a row leaves a failing
                                // result, every later row in this postback is skipped.
                                if (result.IsSuccess)
                                {
                                    //Get a new component.
                                    inspType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionType", null, this.CurrentUser);
                                    if (result.IsSuccess)
                                    {
                                        // gcKey holds the record's CaseInspTypeKey. int.Parse
                                        // throws on an empty or non-numeric value, and the inner
                                        // catch then ends the whole loop.
                                        int i = int.Parse(row.Cells["gcKey"].Value.ToString());
                                        // Code, description, process state and case type are
                                        // filled in first so that LoadByID can look up an existing
                                        // record by these identifying fields rather than by key.
                                        inspType.Code = row.Cells["gcType"].Value.ToString();
                                        inspType.Description = row.Cells["gcDescription"].Value.ToString();
                                        inspType.AddOnProcessState.ProcessStateKey = int.Parse(row.Cells["gcProcessStateKey"].Value.ToString());
                                        inspType.CaseType.CaseTypeKey = casetype;
                                        inspType.CaseType.LoadByKey();
                                        // This result is only used for the duplicate test below,
                                        // because the LoadByKey result replaces it when the row
                                        // goes on to be saved.
                                        result = inspType.LoadByID();

                                        /*Duplicate entries should not be allowed*/
                                        if (!result.IsNoDataFound && (i != inspType.CaseInspTypeKey))
                                        {
                                            OpenMessageBox("Inspection Type already exists");
                                            isSecurityFlag = false;
                                        }

                                        if (isSecurityFlag)
                                        {
                                            // Loading by the row's key replaces whatever LoadByID
                                            // put into the component, so the cell values below are
                                            // applied on top of the stored record.
                                            inspType.CaseInspTypeKey = i;
                                            result = inspType.LoadByKey();
                                            if (result.IsSuccess)
                                            {
                                                //Set values for the component.

                                                foreach (GridState.GridCell cell in row.Cells)
                                                {
                                                    string strbind = cell.Column.Bind;
                                                    if (strbind.EndsWith("AddOnConditionFormula.HandlerDisplayName"))
                                                    {
                                                        // Display names are tested after Trim, so a value
                                                        // made only of spaces counts as blank. The
                                                        // HandlerKey cells are tested by Length, so spaces
                                                        // would reach int.Parse and throw.
                                                        if (cell.Value.ToString().Trim() != "")
                                                            inspType.AddOnConditionFormula.HandlerDisplayName = (string)cell.Value;
                                                        else
                                                            ConditionFormulaIsEmpty = true;
                                                        continue;
                                                    }
                                                    if (strbind.EndsWith("AddOnConditionFormula.HandlerKey"))
                                                    {
                                                        if (cell.Value.ToString().Length > 0)
                                                            inspType.AddOnConditionFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                                        continue;
                                                    }
                                                    // An empty process state code sets ProcessStateKey
                                                    // to 1. The ProcessStateKey branch below then
                                                    // ignores its own cell, so the key stays 1 for this
                                                    // row.
                                                    if (strbind == "AddOnProcessState.Code")
                                                    {
                                                        if ((string)cell.Value == "")
                                                        {
                                                            inspType.AddOnProcessState.ProcessStateKey = 1;
                                                        }
                                                        else
                                                        {
                                                            inspType.AddOnProcessState.Code = (string)cell.Value;
                                                        }
                                                        continue;
                                                    }
                                                    // Blank key cells are skipped and keep the value
                                                    // loaded by key; only the display name branches
                                                    // raise an empty flag.
                                                    if (strbind.EndsWith("MaximumInspectionFormula.HandlerKey"))
                                                    {
                                                        if (cell.Value.ToString().Length > 0)
                                                            inspType.MaximumInspectionFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                                        continue;
                                                    }
                                                    if (strbind.EndsWith("MaximumInspectionFormula.HandlerDisplayName"))
                                                    {
                                                        if (cell.Value.ToString().Trim() != "")
                                                            inspType.MaximumInspectionFormula.HandlerDisplayName = (string)cell.Value;
                                                        else
                                                            maximumInspectionFormulaIsEmpty = true;
                                                        continue;
                                                    }
                                                    if (strbind.EndsWith("MaximumInspectionFee.FeeTypeKey"))
                                                    {
                                                        if (cell.Value.ToString().Length > 0)
                                                            inspType.MaximumInspectionFee.FeeTypeKey = int.Parse(cell.Value.ToString());
                                                        continue;
                                                    }

                                                    // The fee code is stored both on the component and
                                                    // in the outer variable, and the outer copy is what
                                                    // the fee library lookup uses after the cell loop. A
                                                    // blank code sets maximuminspFeeEmpty.
                                                    if (strbind.EndsWith("MaximumInspectionFee.FeeCode"))
                                                    {
                                                        if (cell.Value.ToString().Length > 0)
                                                        {
                                                            inspType.MaximumInspectionFee.FeeCode = (string)cell.Value;
                                                            maximumInspectionFeeCode = (string)cell.Value;
                                                        }
                                                        else
                                                            maximuminspFeeEmpty = true;
                                                        continue;
                                                    }

                                                    // A blank description also sets maximuminspFeeEmpty.
                                                    // Either blank field therefore clears the whole
                                                    // maximum fee at the end, even if the other field
                                                    // was filled.
                                                    if (strbind.EndsWith("MaximumInspectionFee.FeeDescription"))
                                                    {
                                                        if (cell.Value.ToString().Length > 0)
                                                        {
                                                            inspType.MaximumInspectionFee.FeeDescription = (string)cell.Value;
                                                            maximumInspectionFeeDesc = (string)cell.Value;
                                                        }
                                                        else
                                                            maximuminspFeeEmpty = true;
                                                        continue;
                                                    }

                                                    // The follow-up fee mirrors the maximum fee: its
                                                    // code and description feed folloUPInspectionFeeCode
                                                    // and folloUPInspectionFeeDesc, and a blank in
                                                    // either sets followUpInspectionFeeEmpty.
                                                    if (strbind.EndsWith("FollowUpInspectionFee.FeeCode"))
                                                    {
                                                        if (cell.Value.ToString().Length > 0)
                                                        {
                                                            inspType.FollowUpInspectionFee.FeeCode = (string)cell.Value;
                                                            folloUPInspectionFeeCode = (string)cell.Value;
                                                        }
                                                        else
                                                            followUpInspectionFeeEmpty = true;
                                                        continue;
                                                    }

                                                    if (strbind.EndsWith("FollowUpInspectionFee.FeeDescription"))
                                                    {
                                                        if (cell.Value.ToString().Length > 0)
                                                        {
                                                            inspType.FollowUpInspectionFee.FeeDescription = (string)cell.Value;
                                                            folloUPInspectionFeeDesc = (string)cell.Value;
                                                        }
                                                        else
                                                            followUpInspectionFeeEmpty = true;
                                                        continue;
                                                    }

                                                    if (strbind.EndsWith("FollowUpInspectionFee.FeeTypeKey"))
                                                    {
                                                        if (cell.Value.ToString().Length > 0)
                                                            inspType.FollowUpInspectionFee.FeeTypeKey = int.Parse(cell.Value.ToString());
                                                        continue;
                                                    }
                                                    if (strbind.EndsWith("AssignmentGroupFormula.HandlerDisplayName"))
                                                    {
                                                        if (cell.Value.ToString().Trim() != "")
                                                            inspType.AssignmentGroupFormula.HandlerDisplayName = (string)cell.Value;
                                                        else
                                                            AssignmentGroupFormulaIsEmpty = true;
                                                        continue;
                                                    }
                                                    if (strbind.EndsWith("AssignmentGroupFormula.HandlerKey"))
                                                    {
                                                        if (cell.Value.ToString().Length > 0)
                                                            inspType.AssignmentGroupFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                                        continue;
                                                    }
                                                    if (strbind.EndsWith("ScheduleConditionFormula.HandlerDisplayName"))
                                                    {
                                                        if (cell.Value.ToString().Trim() != "")
                                                            inspType.ScheduleConditionFormula.HandlerDisplayName = (string)cell.Value;
                                                        else
                                                            ScheduleConditionFormulaIsEmpty = true;
                                                        continue;
                                                    }
                                                    if (strbind.EndsWith("ScheduleConditionFormula.HandlerKey"))
                                                    {
                                                        if (cell.Value.ToString().Length > 0)
                                                        {
                                                            inspType.ScheduleConditionFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                                        }
                                                        continue;
                                                    }
                                                    // The key from the cell is applied only if the code
                                                    // branch did not already force it to 1, and only if
                                                    // the cell is not empty.
                                                    if (strbind.EndsWith("AddOnProcessState.ProcessStateKey"))
                                                    {
                                                        if (inspType.AddOnProcessState.ProcessStateKey != 1 && cell.Value.ToString().Length > 0)
                                                            inspType.AddOnProcessState.ProcessStateKey = int.Parse(cell.Value.ToString());
                                                        continue;
                                                    }
                                                    // Unlike the other formulas, a blank follow-up fee
                                                    // formula display name is not skipped. It still goes
                                                    // through SetProperty, and the formula is then
                                                    // cleared after the loop.
                                                    if (strbind.EndsWith("FollowUpInspectionFeeFormula.HandlerDisplayName") && cell.Value.ToString().Trim() == "")
                                                        followUpInspectionFormulaIsEmpty = true;
                                                    // Generic path: the value is assigned to the
                                                    // component property named by the column's bind
                                                    // path.
                                                    inspType.SetProperty(strbind, cell.Value);
                                                }
                                                // Clearing happens only after every cell has been
                                                // applied, so a blank display name wipes the formula
                                                // even if its HandlerKey cell held a number.
                                                if (AssignmentGroupFormulaIsEmpty)
                                                {
                                                    inspType.AssignmentGroupFormula.Clear();
                                                }
                                                if (ScheduleConditionFormulaIsEmpty)
                                                {
                                                    inspType.ScheduleConditionFormula.Clear();
                                                }

                                                // A non-empty code causes the process state to be
                                                // reloaded within the collection's case type. The
                                                // two load results are combined, and only a combined
                                                // NoDataFound sets the key to -1. Other outcomes are
                                                // overwritten by BeginTransaction below.
                                                if (inspType.AddOnProcessState.Code.Length > 0)
                                                {
                                                    inspType.AddOnProcessState.CaseType.CaseTypeKey = casetype;
                                                    result = inspType.AddOnProcessState.CaseType.LoadByKey();
                                                    result += inspType.AddOnProcessState.Load();
                                                    if (result == Result.NoDataFound)
                                                    {
                                                        inspType.AddOnProcessState.ProcessStateKey = -1;
                                                    }
                                                }
                                                else
                                                {
                                                    // With no code, the process state is cleared,
                                                    // including the key of 1 that may have been set
                                                    // during the cell loop.
                                                    inspType.AddOnProcessState.Clear();
                                                }
                                                // Both outer values must be non-empty. The fee
                                                // library entry is found by product family, code and
                                                // description with FeeTypeKey 0, and the case fee is
                                                // then loaded by ID. The results of these loads are
                                                // not checked.
                                                if (maximumInspectionFeeCode.Length > 0 && maximumInspectionFeeDesc.Length > 0)
                                                {
                                                    inspType.MaximumInspectionFee.CaseType.CaseTypeKey = casetype;
                                                    inspType.MaximumInspectionFee.CaseType.LoadByKey();
                                                    inspType.MaximumInspectionFee.FeeLibraryType.CDRProductFamily = Welririx.CDR.CDRProductFamily.CodeEnforcement;
                                                    inspType.MaximumInspectionFee.FeeLibraryType.FeeCode = maximumInspectionFeeCode;
                                                    inspType.MaximumInspectionFee.FeeLibraryType.FeeDescription = maximumInspectionFeeDesc;
                                                    inspType.MaximumInspectionFee.FeeLibraryType.FeeTypeKey = 0;
                                                    inspType.MaximumInspectionFee.FeeLibraryType.LoadByID();
                                                    inspType.MaximumInspectionFee.LoadByID();
                                                }
                                                // The test reads the component's own FeeCode and
                                                // FeeDescription, which may come from the stored
                                                // record, but the library lookup uses the outer
                                                // variables set from cells in this or an earlier
                                                // row.
                                                if (inspType.FollowUpInspectionFee.FeeCode.Length > 0 && inspType.FollowUpInspectionFee.FeeDescription.Length > 0)
                                                {
                                                    inspType.FollowUpInspectionFee.CaseType.CaseTypeKey = casetype;
                                                    inspType.FollowUpInspectionFee.CaseType.LoadByKey();
                                                    inspType.FollowUpInspectionFee.FeeLibraryType.CDRProductFamily = Welririx.CDR.CDRProductFamily.CodeEnforcement;
                                                    inspType.FollowUpInspectionFee.FeeLibraryType.FeeCode = folloUPInspectionFeeCode;
                                                    inspType.FollowUpInspectionFee.FeeLibraryType.FeeDescription = folloUPInspectionFeeDesc;
                                                    inspType.FollowUpInspectionFee.FeeLibraryType.FeeTypeKey = 0;
                                                    inspType.FollowUpInspectionFee.FeeLibraryType.LoadByID();
                                                    inspType.FollowUpInspectionFee.LoadByID();
                                                }
                                                // These clears run after the fee lookups, so a blank
                                                // fee cell wins over any fee the lookup just loaded.
                                                if (ConditionFormulaIsEmpty)
                                                {
                                                    inspType.AddOnConditionFormula.Clear();
                                                }
                                                if (maximumInspectionFormulaIsEmpty)
                                                {
                                                    inspType.MaximumInspectionFormula.Clear();
                                                }
                                                if (maximuminspFeeEmpty)
                                                {
                                                    inspType.MaximumInspectionFee.Clear();
                                                }
                                                if (followUpInspectionFormulaIsEmpty)
                                                {
                                                    inspType.FollowUpInspectionFeeFormula.Clear();
                                                }
                                                if (followUpInspectionFeeEmpty)
                                                {
                                                    inspType.FollowUpInspectionFee.Clear();
                                                }
                                                // The access group update and the inspection type
                                                // Update share one transaction. A failure in either
                                                // rolls back, and the rollback result is added to
                                                // the failing result.
                                                result = inspType.BeginTransaction("OnEditInspectionType");
                                                if (result.IsSuccess)
                                                {
                                                    result = UpdateInspectionTypeAccessGroup(ref inspType);
                                                    if (result.IsSuccess)
                                                    {
                                                        result = inspType.Update();
                                                        if (result.IsSuccess)
                                                        {
                                                            // The applet is marked clean as soon as Update
                                                            // succeeds, before the commit result is known.
                                                            this.IsClean = true; // clean the applet
                                                            result = inspType.CommitTransaction("OnEditInspectionType");
                                                        }
                                                        else
                                                        {
                                                            result = result + inspType.RollBackTransaction("OnEditInspectionType");
                                                        }
                                                    }
                                                    else
                                                        result += inspType.RollBackTransaction("OnEditInspectionType");
                                                }


                                            }
                                        }

                                    }
                                }
                            }
                            // After the loop, the collection is reloaded and its result added to
                            // the last row's result, then the grid is redrawn from it.
                            result += inspColl.Load();
                            gridInspectionTypes.Refresh(true);
                        }
                        catch (Exception ex)
                        {
                            // An exception in any row ends the loop here and skips the reload and
                            // the grid refresh.
                            OpenErrorBox(ex);
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Callback run when the formula popup closes; val[0] is expected to be the popup's grid
        /// state. It writes the chosen formula's display name into the control that opened the
        /// popup, and the chosen key into the ScheduleConditionFormula.HandlerKey column of the
        /// inspection type grid's edit row. It returns Success whether or not anything was written.
        /// </summary>
        public Result ScheduleConditionFormulaPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            string sessValue = "";
            // The source control id is read and then removed, so a later close with no matching
            // open finds an empty value and changes nothing.
            if (this.VContext.Session[SessionPopupSource] != null)
            {
                sessValue = (string)this.VContext.Session[SessionPopupSource];
                this.VContext.Session.Remove(SessionPopupSource);
            }

            // Nothing is written unless a grid state came back and a source control id was
            // recorded.
            if (val != null && val.Length > 0 && val[0] is GridState && sessValue != null && sessValue != "")
            {
                string gridId = "gridInspectionTypes";
                GridState modal = val[0] as GridState;
                if (modal != null && modal.SelectedKey != null)
                {
                    // For example, a selected key of 7 writes the row's dispName to the source
                    // control and 7 into the handler key cell. A key of 1 or less leaves both
                    // untouched.
                    int key = int.Parse(modal.SelectedKey.ToString());
                    if (key > 1)
                    {
                        // When SelectedKey is set, at least one selected row is expected to exist.
                        this.SetControlValue(sessValue, modal.SelectedRows[0].Cells["dispName"].Value);
                        GridState tempGrid = FindGridState(gridId);
                        if (tempGrid != null)
                        {
                            // The handler key column is found by a substring match on its bind
                            // path, and only the first matching column is written.
                            foreach (GridColumn column in tempGrid.Columns)
                            {
                                if (column.Bind.IndexOf("ScheduleConditionFormula.HandlerKey") != -1)
                                {
                                    // _EDITOR_RECORD_ is passed as the row to write to, so the key
                                    // goes into the grid's edit record rather than into a stored
                                    // row.
                                    tempGrid.SetCellValue("_EDITOR_RECORD_", tempGrid.Columns[column.ID], key);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return Result.Success;
        }
        public Result OnScheduleConditionFormulaPopup()
        {
            Result result = Result.Success;
            // The id of the control raising this event is stored first, so that
            // ScheduleConditionFormulaPopupClosed knows which control to fill when the child
            // applet returns.
            this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet",
                this.ScheduleConditionFormulaPopupClosed, true, "Welririx.CDR.CodeEnforcement.Case", "InspectionScheduleCondition", -1, "Formula Popup", 10031, 10032, 10033);
            return result;
        }

        /// <summary>
        /// Saves the case type held in CompList inside a transaction, together with its access
        /// groups. After a successful commit it rebuilds the tree part that shows the case type. An
        /// optional leading bool argument is read as isCategoryChanged.
        /// </summary>
        public Result UpdateCaseType(params object[] obj)
        {
            Result result = Result.Success;
            bool isCategoryChanged = false;
            try
            {
                // A missing or non-bool first argument leaves isCategoryChanged false.
                if (obj.Length > 0 && obj[0] is bool)
                {
                    isCategoryChanged = (bool)obj[0];
                }
                // Get the current case type ObjectSystem from component list
                ICaseType ICaseTypeLocal = (ICaseType)CompList.GetByID(m_AppTypeCompId);

                if (ICaseTypeLocal != null)
                {
                    // The result begins as Success, so += here only takes on BeginTransaction's
                    // outcome.
                    result += ICaseTypeLocal.BeginTransaction("UpdateCaseType");
                    if (result.IsSuccess)
                    {
                        result = UpdateCaseTypeAccessGroup(ref ICaseTypeLocal);
                        if (result.IsSuccess)
                        {
                            result = ICaseTypeLocal.Update();
                            if (result.IsSuccess)
                            {
                                // The tree is refreshed only when the commit succeeds.
                                result = ICaseTypeLocal.CommitTransaction("UpdateCaseType");
                                // get Case type category key of this case type
                                int caseTypeCategoryKey = ICaseTypeLocal.CaseTypeCategory.CaseTypeCategoryKey;
                                if (!result.IsSuccess)
                                {
                                    OpenMessageBox("Failed to update the specified Case type.");
                                }
                                else if (caseTypeCategoryKey == 1 || isCategoryChanged)
                                {
                                    result = PopulateCaseTypesChildNodes(m_APPLICATIONTYPES_ID);
                                }
                                else
                                {
                                    result = PopulateCaseTypesChildNodes(caseTypeCategoryKey.ToString() + "@AT");
                                }
                            }
                            else
                            {
                                // The rollback result is discarded, so the method returns the
                                // Update failure itself.
                                ICaseTypeLocal.RollBackTransaction("UpdateCaseType");
                                OpenMessageBox("Failed to update the specified Case type.");
                            }
                        }
                        else
                        {
                            ICaseTypeLocal.RollBackTransaction("UpdateCaseType");
                            OpenMessageBox("Failed to update the specified Case type.");
                        }
                    }
                    else
                    {
                        OpenMessageBox("Failed to update the specified Case type.");
                    }
                }
                // Runs whether the update succeeded, failed, or found no component, so the current
                // page is always recorded as the case type page.
                this.SaveStateValue("CurrentPage", "CaseTypeData.aspx");
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Loads the case type chosen in the tree and opens the case type page in update mode. If
        /// CompList has no case type component yet, one is created and registered.
        /// </summary>
        public Result OnOpenCaseType()
        {
            Result result = Result.Success;
            try
            {
                // get case type key
                TreeSelectionState state = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (state == null)
                {
                    return result;
                }
                string nodeID = state.ActionNodeId;
                // The key is the text between position 5 and the last "@AT". For example,
                // "ABCDE42@AT" has "@AT" at index 7, so the substring is 2 characters long and
                // gives 42. An id without "@AT" gives a negative length, which throws and is
                // reported by the catch.
                int casetypeKey = Int32.Parse(nodeID.Substring(5, nodeID.LastIndexOf("@AT") - 5));

                // Get the case type object from DB
                ICaseType ICaseTypeLocal = (ICaseType)CompList.GetByID(m_AppTypeCompId);
                // An existing component is cleared so that no field from the previously opened
                // case type remains before the new load.
                if (ICaseTypeLocal != null)
                {
                    ICaseTypeLocal.Clear();
                }
                else
                {
                    ICaseTypeLocal = (ICaseType)ServerApplication.NewComponent(CaseTypeMoniker, null, CurrentUser);
                    // add this to compliist for further use by popup windows
                    CompList.Add(ICaseTypeLocal, m_AppTypeCompId);
                }
                if (ICaseTypeLocal != null)
                {
                    ICaseTypeLocal.CaseTypeKey = casetypeKey;
                    result = ICaseTypeLocal.Load();

                    // Both tests are made so that a key with no stored record shows the failure
                    // message instead of opening the window.
                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        // The state values are saved before the window opens, for the page opened
                        // at CaseTypeData.aspx.
                        this.SaveStateValue("CurrentPage", "CaseTypeData.aspx");
                        this.SaveStateValue("CurrentMode", CasePageMode.Update);
                        this.SaveStateValue("Action", null);

                        // show popup window
                        result = OpenModalWindow(PagePath + "/CaseTypeData.aspx?Mode=Update",
                            635,
                            726,
                            "Case Type");
                    }
                    else
                    {
                        OpenMessageBox("Failed to open the selected application type.");
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Prepares a clone of the case type chosen in the tree. It loads the source record, blanks
        /// its name and description, and opens the case type page with Action set to Clone. Unlike
        /// OnOpenCaseType, it does not create a missing component; it returns a NULLComplist error
        /// instead.
        /// </summary>
        public Result OnCloneCaseType()
        {
            Result result = Result.Success;
            try
            {
                // get case type key
                TreeSelectionState state = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (state != null)
                {
                    string nodeID = state.ActionNodeId;
                    int casetypeKey = Int32.Parse(nodeID.Substring(5, nodeID.LastIndexOf("@AT") - 5));

                    // Get the case type object from DB
                    ICaseType ICaseTypeLocal = (ICaseType)CompList.GetByID(m_AppTypeCompId);
                    if (ICaseTypeLocal != null)
                    {
                        // A failing Clear skips the load and the window without any message,
                        // because the else branch is missing at this level.
                        result += ICaseTypeLocal.Clear();
                        if (result.IsSuccess)
                        {
                            ICaseTypeLocal.CaseTypeKey = casetypeKey;
                            result += ICaseTypeLocal.LoadByKey();
                            if (result.IsSuccess && result != Result.NoDataFound)
                            {
                                // Only the name and description are blanked. Everything else
                                // loaded from the source case type is carried into the clone, and
                                // the key is set again to the source key.
                                ICaseTypeLocal.CaseType = NullDefault.StringDefault;
                                ICaseTypeLocal.Description = NullDefault.StringDefault;
                                ICaseTypeLocal.CaseTypeKey = casetypeKey;

                                // save the current Category key
                                this.SaveStateValue("CategoryKey", ICaseTypeLocal.CaseTypeCategory.CaseTypeCategoryKey);
                                this.SaveStateValue("CurrentPage", "CaseTypeData.aspx");
                                this.SaveStateValue("CurrentMode", CasePageMode.Update);
                                this.SaveStateValue("Action", "Clone");

                                // show popup window
                                result = OpenModalWindow(PagePath + "/CaseTypeData.aspx?Mode=Update"
                                    , 635
                                    , 726
                                    , "Case Type");
                            }
                            else
                            {
                                OpenMessageBox("Failed to open the selected Case type.");
                            }
                        }
                    }
                    else
                    {
                        result += new Result((int)AppletResultCodes.NULLComplist, ResultSeverity.Error, "Failed to retrive Case object from Complist in OnCloneCaseType()");
                    }
                }
                else
                {
                    result += new Result((int)AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Error, "Failed to get Tree State in OnCloneCaseType()");
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Loads the case type chosen in the tree and opens the smaller category change window for
        /// it. The component is not cleared first, unlike OnOpenCaseType and OnCloneCaseType.
        /// </summary>
        public Result OnChangeCaseTypeCategory()
        {
            Result result = Result.Success;
            try
            {
                // get case type key
                TreeSelectionState state = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (state != null)
                {
                    string nodeID = state.ActionNodeId;
                    int casetypeKey = Int32.Parse(nodeID.Substring(5, nodeID.LastIndexOf("@AT") - 5));

                    // Get the case type object from DB
                    ICaseType ICaseTypeLocal = (ICaseType)CompList.GetByID(m_AppTypeCompId);
                    if (ICaseTypeLocal != null)
                    {
                        ICaseTypeLocal.CaseTypeKey = casetypeKey;
                        result += ICaseTypeLocal.LoadByKey();
                        if (result.IsSuccess && result != Result.NoDataFound)
                        {
                            this.SaveStateValue("CurrentPage", "CodeEnforcementChangeCaseTypeCategory.aspx");

                            // show popup window
                            result += OpenModalWindow(PagePath + "/CodeEnforcementChangeCaseTypeCategory.aspx?Mode=Update",
                                400,
                                236,
                                "Case Type Category");
                        }
                        else
                        {
                            OpenMessageBox("Failed to open the selected Category type.");
                        }
                    }
                    else
                    {
                        result += new Result((int)AppletResultCodes.NULLComplist, ResultSeverity.Error, "Failed to retrive CaseType object from Complist in OnChangeCaseTypeCategory()");
                    }
                }
                else
                {
                    result += new Result((int)AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Error, "Failed to get Tree State in OnChangeCaseTypeCategory()");
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }

        public Result OnSaveChangeCaseTypeCategory()
        {
            // UpdateCaseType in this file reads a leading bool argument as isCategoryChanged. When
            // it is true, the top-level case types node is repopulated rather than a single
            // category node.
            return CloseModalView("UpdateCaseType", true);
        }

        /// <summary>
        /// Reports whether a case type has dependent setup records. Inspection types are checked
        /// first, and condition types are loaded only when no inspection types are found. It throws
        /// if either collection component cannot be created.
        /// </summary>
        private bool AppTypeHasChildNodes(int nodeKey)
        {
            bool result = false;
            IInspectionTypeCollection inspTypeCol = (IInspectionTypeCollection)NewComponent("Welririx.CDR.CodeEnforcement.InspectionTypeCollection", CurrentUser);
            if (inspTypeCol == null)
            {
                throw new Exception("Failed to create InspectionTypeCollection component.");
            }
            inspTypeCol.CaseType = nodeKey;
            Result r = inspTypeCol.Load();
            // A failed load and a NoDataFound result are treated the same way: that collection
            // counts as having no children.
            if (r.IsSuccess && r != Result.NoDataFound)
            {
                result = true;
            }
            else
            {
                IConditionTypeCollection conditionTypeColl = (IConditionTypeCollection)NewComponent("Welririx.CDR.CodeEnforcement.ConditionTypeCollection", CurrentUser);
                if (conditionTypeColl == null)
                {
                    throw new Exception("Failed to create ConditionTypeCollection component.");
                }
                conditionTypeColl.CaseType = nodeKey;
                r = conditionTypeColl.Load();
                if (r.IsSuccess && r != Result.NoDataFound)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Check if the case type is already in use
        /// </summary>
        /// <param name="caseTypeKey">the key of the case type to check</param>
        /// <returns></returns>
        private bool CaseTypeInUse(int caseTypeKey)
        {
            bool caseTypeInUse = false;

            DBOperativeCollection selectWhatColl = new DBOperativeCollection();
            DBOperativeCollection whereConditionColl = new DBOperativeCollection();
            // Only Case.CaseKey is selected; the query is used to test whether rows exist, and its
            // data is not read.
            selectWhatColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.CaseKey"));
            whereConditionColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.CaseType.CaseTypeKey", ComparisonOperator.Eq, caseTypeKey));

            DataSource CheckCaseTypeData = new DataSource();
            if (CheckCaseTypeData != null)
            {
                Result CheckCaseTypeResult = Result.Success;
                SchemaLoader CheckCaseTypeSchemaLoader = ServerApplication.GetSchemaLoader(CurrentUser.GetProvider());
                CDBSchema CheckCaseTypeSchema = null;


                // A failed schema step only shows a message and does not stop the method; Init
                // below then runs with whatever schema was built.
                CheckCaseTypeResult = CheckCaseTypeSchemaLoader.GenerateSchemaByCommonID("CDR.CodeEnforcement", "Case.CaseType", out CheckCaseTypeSchema);
                if (!CheckCaseTypeResult.IsSuccess)
                {
                    OpenMessageBox("Unable to Generate Schema.");
                }

                // The schema built from Case.CaseType is extended with the common id held in
                // m_CaseDetailsNodeDisplayText, passed by ref so the same schema object grows.
                CheckCaseTypeResult = CheckCaseTypeSchemaLoader.AddToSchemaByCommonID("CDR.CodeEnforcement", m_CaseDetailsNodeDisplayText, ref CheckCaseTypeSchema);
                if (!CheckCaseTypeResult.IsSuccess)
                {
                    OpenMessageBox("Unable to Generate Schema.");
                }

                CheckCaseTypeResult = CheckCaseTypeData.Init(CheckCaseTypeSchema, CurrentUser.GetProvider());
                if (CheckCaseTypeResult.IsSuccess)
                {
                    DataSetPager pager = null;
                    CheckCaseTypeResult = CheckCaseTypeData.Select_AsSingleTable(selectWhatColl, whereConditionColl, null, out pager);

                    // The pager output is ignored, because only whether any row matched matters.
                    if (!CheckCaseTypeResult.IsNoDataFound)
                    {
                        caseTypeInUse = true;
                    }
                }
            }

            return caseTypeInUse;
        }
    }
}
