/*
 * Edits a case workflow's process states and their status checks from a tree-and-grid page. The
 * tree handlers parse keys out of selected node ids, save a process state inside a transaction and
 * then rebuild the tree node. The status-check handlers open a modal page in "Add" or "Update"
 * mode, and the save handler reads that mode back from state to choose Add or Update. Shared
 * components are fetched from CompList by the ids in m_CaseProcessState and
 * m_CaseProcessStateStatusCheck, so popup callbacks and grid binders change the same objects the
 * save later writes. Popup openers store the calling control id in the session under
 * SessionPopupSource, and the matching close callback reads it, removes it and writes the picked
 * value into that control.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseWorkflowManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        #region Public Methods


        /// <summary>
        /// Adds the process state under the tree's action node. The case type key comes from the
        /// action node id, and the component is saved through AddConstraints and then Add in one
        /// transaction. On commit, the node's children are rebuilt. Exceptions inside the
        /// transaction roll it back and are shown in an error box rather than returned.
        /// </summary>
        public Result AddProcessState()
        {
            Result theResult = Result.Success;
            try
            {
                TreeSelectionState theTreeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (theTreeState == null)
                {
                    //nothing found
                    return theResult;
                }

                //process and commit the parent/child relationship
                ICaseProcessState theProcessState = (ICaseProcessState)CompList.GetByID(m_CaseProcessState);
                if (theProcessState != null)
                {
                    // Parses the digits between index 4 and the first "@". For "IPS_12@PS" the "@"
                    // is at index 6, so Substring(4, 2) gives "12" and the key is 12, which is the
                    // id shape UpdateProcessState builds. An id without "@" makes the length
                    // negative, so Substring throws; the outer catch then shows the error and the
                    // CurrentPage save is skipped.
                    theProcessState.CaseType.CaseTypeKey = Int32.Parse(theTreeState.ActionNodeId.Substring(4, theTreeState.ActionNodeId.IndexOf("@") - 4));
                    // The transaction opens only after the key has been parsed, so a malformed
                    // node id never leaves a transaction open.
                    theProcessState.BeginTransaction();
                    try
                    {
                        theProcessState.ProcessCollectionsRecursively = true;
                        if (theResult.IsSuccess)
                        {
                            // Each step runs only while the previous one succeeded. A failing
                            // AddConstraints skips Add and reaches the rollback below, with its
                            // failure kept in theResult.
                            theResult = theProcessState.AddConstraints();
                        }

                        if (theResult.IsSuccess)
                        {
                            theResult = theProcessState.Add();
                        }

                        if (theResult.IsSuccess)
                        {
                            // The commit comes before PopulateChildNodes, so the children are
                            // rebuilt after the new row is committed. PopulateChildNodes' result
                            // then replaces theResult, so a refresh failure is returned even
                            // though the data was saved. IsClean is set on this path only.
                            theProcessState.CommitTransaction();

                            theResult = PopulateChildNodes(theTreeState.ActionNodeId);
                            IsClean = true;
                        }
                        else
                        {
                            theProcessState.RollBackTransaction();
                        }
                    }
                    catch (Exception theException)
                    {
                        // Rolls back before the error box so no transaction stays open. theResult
                        // is not changed here, so the caller gets whatever the last component call
                        // returned.
                        theProcessState.RollBackTransaction();

                        OpenErrorBox(theException);
                    }
                }

                // Runs whenever a tree selection existed and nothing threw earlier, including when
                // no process state component was found or the add failed.
                SaveStateValue("CurrentPage", "CaseWorkflowProcessManagerTree.aspx");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return theResult;
        }

        /// <summary>
        /// Saves edits to the shared process state with Update in one transaction. On commit, it
        /// rebuilds the children of that process state's case type node. The node id is rebuilt
        /// from the component's case type key, not read from the tree selection.
        /// </summary>
        public Result UpdateProcessState()
        {
            Result theResult = Result.Success;

            try
            {
                TreeSelectionState theTreeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (theTreeState == null)
                {
                    //nothing found
                    return theResult;
                }
                string theSelectedId = theTreeState.ActionNodeId;
                //process and commit the parent/child relationship
                ICaseProcessState theProcessState = (ICaseProcessState)CompList.GetByID(m_CaseProcessState);
                if (theProcessState != null)
                {

                    theProcessState.BeginTransaction();
                    try
                    {
                        theResult = theProcessState.Update();

                        if (theResult.IsSuccess)
                        {
                            theProcessState.CommitTransaction();

                            // Builds the id shape that AddProcessState parses: case type key 12
                            // gives "IPS_12@PS".
                            string theId = "IPS_" + theProcessState.CaseType.CaseTypeKey.ToString() + "@PS";
                            // As in AddProcessState, the refresh result replaces the Update result
                            // once the commit is done.
                            theResult = PopulateChildNodes(theId);
                        }
                        else
                        {
                            // The failing Update result stays in theResult and is returned after
                            // the rollback.
                            theProcessState.RollBackTransaction();
                        }

                    }
                    catch (Exception theException)
                    {
                        theProcessState.RollBackTransaction();

                        OpenErrorBox(theException);
                    }
                }


                // Saved even when the update failed, as long as no exception escaped before this
                // point.
                SaveStateValue("CurrentPage", "CaseWorkflowProcessManagerTree.aspx");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return theResult;
        }

        #endregion

        #region Check Type Methods

        /// <summary>
        /// Prepares the shared status check for a new entry under the selected milestone node and
        /// opens the status check page in "Add" mode. There is no try block, so an empty selection
        /// or a non-numeric node id suffix throws to the caller.
        /// </summary>
        public Result OnCaseStatusCheckAdd()
        {
            Result theResult = Result.Success;

            TreeSelectionState theTreeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (theTreeState == null)
            {
                //nothing found
                return theResult;
            }

            // Only the first selected node is used.
            string theSelectedNode = theTreeState.SelectedNodeIds[0];

            ICaseProcessState theProcessState = (ICaseProcessState)CompList.GetByID(m_CaseProcessState);

            // Takes every character from index 9 to the end as the process state key; an
            // 11-character id ending in "57" gives 57.
            int nProcessStateKey = Int32.Parse(theSelectedNode.Substring(9, theSelectedNode.Length - 9));

            //check for valid process state key and status check
            if (nProcessStateKey > 1)
            {
                IProcessStateStatusCheck theProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);
                if (theProcessStateStatusCheck != null)
                {
                    // The shared component is cleared before the milestone key is assigned to it.
                    theProcessStateStatusCheck.Clear();
                    theProcessStateStatusCheck.ProcessState.ProcessStateKey = nProcessStateKey;
                    // The milestone is read, so that the rows of the new check find its case type.
                    theProcessStateStatusCheck.ProcessState.LoadByKey();

                    // OnProcessStateStatusCheckSave reads the mode saved here to choose Add over
                    // Update. CurrentPage records the modal page as the current one.
                    SaveStateValue("CurrentStatusCheckMode", "Add");
                    SaveStateValue("CurrentPage", "CaseWorkflowProcessManagerStatusCheck.aspx");

                    // Opens the modal status check page under PagePath with the sizes 600 and 836,
                    // the same page and sizes that OnCaseStatusCheckChange uses.
                    theResult = OpenModalWindow(PagePath + "/CaseWorkflowProcessManagerStatusCheck.aspx", 600, 836, "Status Check");

                }
            }

            return theResult;
        }



        /// <summary>
        /// Closes the modal view and asks for OnCaseProcessStateRefreshGrid to run with no
        /// arguments. It returns Success whatever CloseModalView reports, whereas the save handler
        /// returns that result.
        /// </summary>
        public Result OnStatusCheckClose()
        {
            Result theResult = Result.Success;

            CloseModalView("OnCaseProcessStateRefreshGrid", new object[0]);

            return theResult;
        }

        /// <summary>
        /// Loads the status check whose key the grid passed and opens the page in "Update" mode.
        /// The key is unboxed as int, so it must arrive as a boxed int. Keys of 1 or less are
        /// ignored and Success is returned.
        /// </summary>
        public Result OnCaseStatusCheckChange(object key)
        {
            Result theResult = Result.Success;

            IProcessStateStatusCheck theStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);

            if (theStatusCheck != null && (int)key > 1)
            {
                // Unlike the add path, the component is not cleared here; LoadByKey fills it from
                // the stored row.
                theStatusCheck.ProcessStateStatusCheckKey = (int)key;

                theResult = theStatusCheck.LoadByKey();
                // NoDataFound is excluded explicitly, so a missing row opens nothing and that
                // result is returned.
                if (theResult.IsSuccess && theResult != Result.NoDataFound)
                {
                    SaveStateValue("CurrentStatusCheckMode", "Update");
                    SaveStateValue("CurrentPage", "CaseWorkflowProcessManagerStatusCheck.aspx");

                    theResult = OpenModalWindow(PagePath + "/CaseWorkflowProcessManagerStatusCheck.aspx", 600, 836, "Status Check");
                }
            }

            return theResult;
        }

        /// <summary>
        /// Deletes the status check whose row was removed from the status check grid, in its own
        /// transaction, and drops it from the process state's in-memory collection. Failures inside
        /// the transaction roll back and show an error box; a row that does not load shows a
        /// message instead.
        /// </summary>
        public Result OnCaseStatusCheckDelete()
        {
            Result theResult = Result.Success;
            try
            {
                GridState theGridstate;



                // The grid state is found among the control values by a name that contains
                // "gCaseStatusChecks".
                theGridstate = (GridState)GetControlValueContaining("gCaseStatusChecks");


                if (theGridstate == null || theGridstate.DeletedKeys.Count == 0)
                {
                    // When the grid or its deleted keys are missing, nothing is deleted and error
                    // 100 with Error severity is returned.
                    return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                }

                // Only the first deleted key is processed, and the cast requires it to be a boxed
                // int.
                int key = (int)theGridstate.DeletedKeys[0];

                // A fresh component is created for the delete instead of the shared one from
                // CompList, so the status check loaded for editing is not reloaded or changed.
                IProcessStateStatusCheck theProcessStateStatusCheck = (IProcessStateStatusCheck)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateStatusCheck", null, CurrentUser);

                if (theProcessStateStatusCheck != null)
                {
                    theProcessStateStatusCheck.ProcessStateStatusCheckKey = key;

                    theResult = theProcessStateStatusCheck.LoadByKey();
                    // Same NoDataFound rule as in OnCaseStatusCheckChange. Any other outcome,
                    // including a load failure, shows the "Couldn't find" message.
                    if (theResult.IsSuccess && theResult != Result.NoDataFound)
                    {

                        // If BeginTransaction fails, nothing is deleted and its failing result is
                        // returned without a message.
                        theResult = theProcessStateStatusCheck.BeginTransaction();
                        if (theResult.IsSuccess)
                        {
                            try
                            {
                                theResult = theProcessStateStatusCheck.Delete();
                                if (theResult.IsSuccess)
                                {
                                    theResult = theProcessStateStatusCheck.CommitTransaction();
                                    //refresh grid values
                                    ICaseProcessState theProcessState = (ICaseProcessState)CompList.GetByID(m_CaseProcessState);
                                    if (theProcessState != null)
                                    {
                                        // Removing the key from ProcessStateStatusChecks keeps the
                                        // shared process state in step with the deleted row, so
                                        // its collection no longer lists it.
                                        theProcessState.ProcessStateStatusChecks.RemoveByKey(key);
                                    }
                                }
                                else
                                {
                                    theProcessStateStatusCheck.RollBackTransaction();
                                }
                            }
                            catch (Exception theException)
                            {
                                // The rollback runs before the error box so the transaction is
                                // closed; theResult keeps its last value.
                                theProcessStateStatusCheck.RollBackTransaction();

                                OpenErrorBox(theException);
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Couldn't find the selected status check in the system.");
                    }
                }

            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return theResult;
        }

        /// <summary>
        /// Writes the shared status check once page validation passes, using Update when the saved
        /// mode is "Update" and Add for anything else. An empty formula box clears the formula, and
        /// a filled box whose resolved handler key is above 1 switches the check type to Formula.
        /// On success the modal view closes and asks for OnCaseProcessStateRefreshGrid. A failing
        /// Add or Update rolls back and is raised as an exception so the outer catch shows it.
        /// </summary>
        public Result OnProcessStateStatusCheckSave()
        {
            Result theResult = Result.Success;

            try
            {
                // When validation fails, nothing is saved and Success is returned.
                if (ValidatePageControls())
                {
                    // OnCaseStatusCheckAdd or OnCaseStatusCheckChange sets this mode. The compare
                    // below calls a method on it, so a missing mode throws inside the inner try
                    // and is rolled back there.
                    string theSaveMode = (string)(GetStateValue("CurrentStatusCheckMode"));

                    IProcessStateStatusCheck theStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);
                    if (theStatusCheck != null)
                    {
                        // GetFormulaString reads the formula text from the raw control values by
                        // name suffix and returns "" when no control matches.
                        if (GetFormulaString("ebCaseCheckFormula") == "")
                        {
                            theStatusCheck.CheckFormula.Clear();
                        }
                        else if (theStatusCheck.CheckFormula.HandlerKey > 1)
                        {
                            // OnFormulaTextChange or NextStateFormulaPopupClosed fills HandlerKey.
                            // Text with no resolved handler (key 1 or less) leaves CheckType as it
                            // was.
                            theStatusCheck.CheckType = CodeEnforcementProcessStateCheckType.Formula;
                        }

                        theStatusCheck.ProcessCollectionsRecursively = true;

                        theResult = theStatusCheck.BeginTransaction();
                        if (theResult.IsSuccess)
                        {
                            try
                            {
                                if (theSaveMode.CompareTo("Update") == 0)
                                {
                                    theResult = theStatusCheck.Update();
                                }
                                else
                                {
                                    theResult = theStatusCheck.Add();
                                }
                            }
                            catch
                            {
                                // Rolls back and then rethrows, so the transaction is closed
                                // before the outer catch shows the error box.
                                theStatusCheck.RollBackTransaction();
                                throw;
                            }

                            if (theResult.IsSuccess)
                            {
                                // The commit result becomes the returned result.
                                theResult = theStatusCheck.CommitTransaction();

                                if (theResult.IsSuccess)
                                {
                                    theResult = CloseModalView("OnCaseProcessStateRefreshGrid", new object[0]);
                                }
                                else
                                {
                                    // A failed commit leaves the modal open and returns the commit
                                    // failure without an error box.
                                    theStatusCheck.RollBackTransaction();
                                }
                            }
                            else
                            {
                                theStatusCheck.RollBackTransaction();

                                // Throwing the description hands it to the outer catch, which
                                // shows it; theResult still holds the Add or Update failure and is
                                // returned.
                                throw new Exception(theResult.Description);
                            }

                        }
                    }
                }
            }
            catch (Exception theException)
            {
                OpenErrorBox(theException);
            }

            return theResult;
        }

        /// <summary>
        /// Opens the formula picker child applet for either the next state formula or the status
        /// check formula, chosen by the id of the control that raised the event. That id is stored
        /// in the session so NextStateFormulaPopupClosed knows which control and which formula to
        /// set.
        /// </summary>
        public Result OnNextStateFormulaPopup()
        {
            Result theResult = Result.Success;

            // Defaults for the next state formula. The source name and the three numbers go to the
            // child applet in the order listed below.
            string nSourceID = "NextStateFormula"; ;
            int nMessageLabel = 2112;
            int nParamLabel = 2113;
            int nParamDesc = 2114;

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // A source id ending in "CheckFormula" switches to the status check formula: the
            // source name "CheckFormula" and the values 2126 to 2128 replace all four defaults
            // together.
            if (VContext.SourceID.EndsWith("CheckFormula"))
            {
                nSourceID = "CheckFormula";
                nMessageLabel = 2126;
                nParamLabel = 2127;
                nParamDesc = 2128;
            }

            //call child applet popup
            theResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet", new EventDelegate(NextStateFormulaPopupClosed),
                                        new object[] {
                    "Welririx.CDR.CodeEnforcement.Case",
                    nSourceID,
                    "Formula Popup",
                    nMessageLabel,
                    nParamLabel,
                    nParamDesc,
                });

            return theResult;
        }

        /// <summary>
        /// Resolves typed formula text to an event handler key. It loads the "CheckFormula" event
        /// of the Case business object and compares each associated handler's display name with the
        /// text, ignoring case. The key of the first match is stored in the shared status check's
        /// CheckFormula when it is above 1. Text that matches nothing leaves the previous
        /// HandlerKey in place.
        /// </summary>
        public Result OnFormulaTextChange()
        {
            string sValue = "";
            Result theResult = Result.Success;
            int nEventKey = 0;
            string parentObject = "Welririx.CDR.CodeEnforcement.Case";
            string sSource = "CheckFormula";

            // Blank or whitespace-only text skips the lookup and returns Success. The value is
            // trimmed, so " Late Fee " can match a handler shown as "late fee".
            if (!string.IsNullOrEmpty(GetControlValue(GetDecoratedName("ebCaseCheckFormula")).ToString().Trim()))
            {
                sValue = GetControlValue(GetDecoratedName("ebCaseCheckFormula")).ToString().Trim();
                IWelririxEvent theWelririxEvent = (IWelririxEvent)ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, CurrentUser);
                //Fill generic data plus name
                theWelririxEvent.ProductFamilyName = Moniker.GetFamilyName(parentObject);
                // Moniker splits the Case moniker into family and component names, which together
                // with Name select the event to load.
                theWelririxEvent.BusinessObjectName = Moniker.GetCompName(parentObject);
                theWelririxEvent.Name = sSource;
                // If the event cannot be loaded, its result is returned and no key changes.
                theResult = theWelririxEvent.Load();
                if (theResult.IsSuccess)
                {
                    theWelririxEvent.AssociatedEvents.Load();
                    IEventHandlerCollection theCol = theWelririxEvent.AssociatedEvents;
                    foreach (IEventHandler theEvent in theCol)
                    {
                        // InvariantCultureIgnoreCase makes "ABC" equal "abc". The loop stops at
                        // the first match, so duplicate display names resolve to the earliest
                        // handler in the collection.
                        if (theEvent.HandlerDisplayName.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
                        {
                            nEventKey = theEvent.HandlerKey;
                            break;
                        }

                    }

                    // nEventKey stays 0 when nothing matched, so this test also covers the
                    // no-match case.
                    if (nEventKey > 1)
                    {
                        IProcessStateStatusCheck theProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);
                        if (theProcessStateStatusCheck != null)
                        {
                            theProcessStateStatusCheck.CheckFormula.HandlerKey = nEventKey;
                        }
                    }
                }


            }

            return theResult;
        }

        /// <summary>
        /// Receives the formula picker's result and consumes the stored source control id. A
        /// selected key above 1 becomes the handler key of the status check formula when the source
        /// id ends with "CheckFormula", and of the process state's next state formula otherwise.
        /// The row's dispName text is then written into the source control, and SetControlValue's
        /// result is returned in that case; otherwise the callback returns Success.
        /// </summary>
        public Result NextStateFormulaPopupClosed(params object[] val)
        {
            string sControlName = "";
            ICaseProcessState theProcessState = (ICaseProcessState)CompList.GetByID(m_CaseProcessState);

            // The session entry is removed as soon as it is read, so a second callback finds no
            // source and sControlName stays "".
            if (VContext.Session[SessionPopupSource] != null)
            {
                sControlName = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState theGridState = val[0] as GridState;

                if (theGridState != null && theGridState.SelectedKey != null)
                {
                    // SelectedKey is turned into a string and parsed, so it must print as an
                    // integer; a non-numeric key throws.
                    int key = Int32.Parse((theGridState.SelectedKey).ToString());
                    if (key > 1)
                    {
                        // A source id such as one ending in "ebCaseCheckFormula" sets the status
                        // check formula; any other id sets NextStateFormula, provided the process
                        // state exists.
                        if (sControlName.EndsWith("CheckFormula"))
                        {
                            IProcessStateStatusCheck theProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);
                            if (theProcessStateStatusCheck != null)
                            {
                                theProcessStateStatusCheck.CheckFormula.HandlerKey = key;
                            }
                        }
                        else if (theProcessState != null)
                        {
                            theProcessState.NextStateFormula.HandlerKey = key;
                        }
                    }
                    // sControlName starts as "" and is only ever replaced by a string, so this
                    // branch runs for every selected key, including keys of 1 or less.
                    if (sControlName != null)
                    {
                        // Uses the first selected row, so the grid state must hold a selected row
                        // with a "dispName" cell.
                        return SetControlValue(sControlName, theGridState.SelectedRows[0].Cells["dispName"].Value.ToString());
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Returns the value of the first control whose key ends with sID, or "" when none does.
        /// Suffix matching lets a short id such as "ebCaseCheckFormula" find a control whose full
        /// key ends with it. If several keys share the suffix, the one taken depends on the
        /// dictionary's enumeration order.
        /// </summary>
        private string GetFormulaString(string sID)
        {
            string sFormulaString = "";
            string key = null;
            string value = null;

            IDictionaryEnumerator myEnumerator = VContext.ControlValues.GetEnumerator();
            if (myEnumerator != null)
            {
                while (myEnumerator.MoveNext())
                {
                    key = myEnumerator.Key.ToString();
                    if (key.EndsWith(sID))
                    {
                        value = myEnumerator.Value.ToString();
                        sFormulaString = value;
                        break;
                    }
                }
            }

            return sFormulaString;
        }

        /// <summary>
        /// Opens the type picker that fits the shared status check's CheckType: condition types for
        /// both condition checks, or inspection, review or hearing types. The first three pass
        /// [true, case type key] and report to AllCheckTypePopupClosed; the hearing picker gets
        /// [case type key, true] and reports to HearingTypePopupClosed. Other check types open
        /// nothing.
        /// </summary>
        public Result OnCaseProcessStateCheckTypesPopup()
        {
            Result theResult = Result.Success;

            object[] oParms = new object[2];
            oParms[0] = true;
            ICaseProcessState theProcessState = (ICaseProcessState)CompList.GetByID(m_CaseProcessState);
            if (theProcessState != null)
            {
                // The key stays null when no process state component is found.
                oParms[1] = theProcessState.CaseType.CaseTypeKey;
            }

            // Stored before the check-type test, so it is set even when no picker opens.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            IProcessStateStatusCheck theProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);
            if (theProcessStateStatusCheck != null)
            {
                if (theProcessStateStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.RequiredApprovedConditions || theProcessStateStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.AllConditions)
                {
                    theResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseConditionTypePopupApplet", new EventDelegate(AllCheckTypePopupClosed), oParms);
                }
                else if (theProcessStateStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Inspection)
                {
                    theResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseInspectionTypePopupApplet", new EventDelegate(AllCheckTypePopupClosed), oParms);
                }
                else if (theProcessStateStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Review)
                {
                    theResult = CallChildApplet(ReviewTypePopupAppletMoniker, new EventDelegate(AllCheckTypePopupClosed), oParms);
                }
                else if (theProcessStateStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Hearing)
                {
                    theResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseHearingTypePopupApplet", new EventDelegate(HearingTypePopupClosed), new object[] { theProcessState.CaseType.CaseTypeKey, true });
                }
            }


            return theResult;
        }

        /// <summary>
        /// Writes the picked type back after a condition, inspection or review picker closes. The
        /// type code of the first selected row goes into the control that opened the picker. A
        /// selected key above 1 is written into the first column of the editor row of the matching
        /// check type grid. Always returns Success.
        /// </summary>
        public Result AllCheckTypePopupClosed(params object[] val)
        {
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState theGridState = val[0] as GridState;

                if (theGridState != null && theGridState.SelectedRows.Count > 0)
                {
                    // Removed right after reading so a later callback cannot reuse this source id.
                    string sControlName = (string)VContext.Session[SessionPopupSource];

                    VContext.Session.Remove(SessionPopupSource);

                    IProcessStateStatusCheck theStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);

                    if (theStatusCheck != null)
                    {

                        //find the description column
                        int i = 0;
                        // The loop leaves i at the index of the code column for the current check
                        // type. With columns Key, InspectionType.Code and Description on an
                        // inspection check, it stops at i = 1.
                        for (i = 0; i < theGridState.Columns.Count; i++)
                        {
                            if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.RequiredApprovedConditions || theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.AllConditions)
                            {
                                if (theGridState.Columns[i].ID == "ConditionType.Code")
                                {
                                    break;
                                }
                            }
                            else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Inspection)
                            {
                                if (theGridState.Columns[i].ID == "InspectionType.Code")
                                {
                                    break;
                                }
                            }
                            else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Review)
                            {
                                if (theGridState.Columns[i].ID == "ReviewType.Code")
                                {
                                    break;
                                }
                            }
                            else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Hearing)
                            {
                                if (theGridState.Columns[i].ID == "HearingType.Code")
                                {
                                    break;
                                }
                            }
                        }



                        // Converter.CastToString turns the picked code cell into text for the
                        // source control.
                        SetControlValue(sControlName, Converter.CastToString(theGridState.SelectedRows[0].Cells[i].Value));

                        // SelectedKey is parsed from its string form; keys of 1 or less update
                        // only the text control.
                        if (Int32.Parse(theGridState.SelectedKey.ToString()) > 1)
                        {

                            GridState gridState = null;
                            // Hearing checks have no branch here, so gridState stays null and no
                            // grid cell is set; their picker reports through
                            // HearingTypePopupClosed.
                            if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.RequiredApprovedConditions || theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.AllConditions)
                            {
                                gridState = FindGridState("gCheckTypeCond");
                            }
                            else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Inspection)
                            {
                                gridState = FindGridState("gCheckTypeInspection");
                            }
                            else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Review)
                            {
                                gridState = FindGridState("gCheckTypeReview");
                            }

                            if (gridState != null)
                            {
                                // The selected key goes into the first column of the row named
                                // "_EDITOR_RECORD_".
                                gridState.SetCellValue("_EDITOR_RECORD_", gridState.Columns[0], theGridState.SelectedKey);
                            }
                        }
                    }
                }
            }

            return Result.Success;
        }

        /// <summary>
        /// Handles the hearing type picker, whose first value is treated as a hearing type key. The
        /// key is loaded into a new hearing type component. When the type is found, its HearingType
        /// text goes into the source control and its Description into the gcHearingTypeDesc cell of
        /// the editor row of the "gdCheckHearing" grid. The load result is returned.
        /// </summary>
        public Result HearingTypePopupClosed(params object[] val)
        {
            Result theResult = Result.Success;
            // Looked up before the arguments are checked; a missing grid only skips the
            // description cell.
            GridState gridState = FindGridState("gdCheckHearing");
            if (val != null && val.Length > 0 && val[0] != null)
            {
                // The session entry is read and removed only when a value came back, so an empty
                // callback leaves it in place.
                string sControlName = (string)VContext.Session[SessionPopupSource];

                VContext.Session.Remove(SessionPopupSource);

                ICaseHearingType theHearingType = (ICaseHearingType)NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingType");
                if (theHearingType != null)
                {
                    // Parsed from the value's string form, so a boxed 7 and the text "7" both give
                    // key 7.
                    theHearingType.HearingTypeKey = Int32.Parse(val[0].ToString());
                    theResult = theHearingType.LoadByKey();
                    if (theResult.IsSuccess && !theResult.IsNoDataFound)
                    {
                        SetControlValue(sControlName, theHearingType.HearingType);
                        if (gridState != null)
                        {
                            gridState.SetCellValue("_EDITOR_RECORD_", gridState.Columns["gcHearingTypeDesc"], theHearingType.Description);
                        }
                    }
                }
            }

            return theResult;
        }

        /// <summary>
        /// Loads the user control for a check type into the "uccCheckTypeGridSwap" placeholder, one
        /// control for each listed type and an empty-grid control for any other value, and then
        /// sets PerformToWindow.
        /// </summary>
        private Result CheckTypeSwap(CodeEnforcementProcessStateCheckType nCheckType)
        {
            Result theResult = Result.Success;

            switch (nCheckType)
            {
                case CodeEnforcementProcessStateCheckType.AllConditions:
                    theResult = SwapView("uccCheckTypeGridSwap", PagePath + "/CaseWorkflowProcessManagerStatusCheckConditionApproval.ascx");
                    break;
                case CodeEnforcementProcessStateCheckType.RequiredApprovedConditions:
                    theResult = SwapView("uccCheckTypeGridSwap", PagePath + "/CaseWorkflowProcessManagerStatusCheckConditionUnapproved.ascx");
                    break;
                case CodeEnforcementProcessStateCheckType.RequiredFees:
                    theResult = SwapView("uccCheckTypeGridSwap", PagePath + "/CaseWorkflowProcessManagerStatusCheckFee.ascx");
                    break;
                case CodeEnforcementProcessStateCheckType.Inspection:
                    theResult = SwapView("uccCheckTypeGridSwap", PagePath + "/CaseWorkflowProcessManagerStatusCheckInspection.ascx");
                    break;
                case CodeEnforcementProcessStateCheckType.Review:
                    theResult = SwapView("uccCheckTypeGridSwap", PagePath + "/CaseWorkflowProcessManagerStatusCheckReview.ascx");
                    break;
                case CodeEnforcementProcessStateCheckType.Formula:
                    theResult = SwapView("uccCheckTypeGridSwap", PagePath + "/CaseWorkflowProcessManagerStatusCheckFormula.ascx");
                    break;
                case CodeEnforcementProcessStateCheckType.OpenCase:
                    theResult = SwapView("uccCheckTypeGridSwap", PagePath + "/CaseWorkflowProcessManagerStatusCheckOpenCase.ascx");
                    break;
                case CodeEnforcementProcessStateCheckType.Hearing:
                    IProcessStateStatusCheck theStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);
                    
                    if (theStatusCheck != null)
                    {
                        // Only the hearing case registers a component: the status check's hearing
                        // collection is added to CompList under m_HEARING_STATUSCHECK before the
                        // hearing view is swapped in.
                        CompList.Add(theStatusCheck.ProcessStateHearingStatusChecks, m_HEARING_STATUSCHECK);
                    }
                    theResult = SwapView("uccCheckTypeGridSwap", PagePath + "/StatusCheckHearing.ascx");
                    break;
                case CodeEnforcementProcessStateCheckType.None:
                    theResult = SwapView("uccCheckTypeGridSwap", PagePath + "/CaseWorkflowProcessManagerStatusCheckNoneMessage.ascx");
                    break;
                default:
                    //nothing, empty grid
                    theResult = SwapView("uccCheckTypeGridSwap", PagePath + "/CaseWorkflowProcessManagerCheckTypeGridEmpty.ascx");
                    break;
            }


            // Set after every case, including the default.
            PerformToWindow = true;

            return theResult;
        }

        #endregion

        #region Control Methods

        /// <summary>
        /// Binds added rows by delegating to AddGridRows with an empty component name, and always
        /// reports bContinue as true.
        /// </summary>
        protected override Result BindAddedGridRows(GridState grid, out bool bContinue)
        {
            bContinue = true;

            return AddGridRows(grid, "");
        }

        /// <summary>
        /// Binds updated rows by delegating to UpdateGridRows with an empty component name, and
        /// always reports bContinue as true.
        /// </summary>
        protected override Result BindUpdatedGridRows(GridState grid, out bool bContinue)
        {
            bContinue = true;

            return UpdateGridRows(grid, "");
        }

        /// <summary>
        /// Sends added grid rows to the helper for the shared status check's CheckType, passing
        /// true where UpdateGridRows passes false. Formula, None and any other type call no helper.
        /// The dispatch runs whichever grid raised the call.
        /// </summary>
        protected override Result AddGridRows(GridState grid, string comp)
        {
            Result theResult = Result.Success;

            IProcessStateStatusCheck theStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);
            if (theStatusCheck != null)
            {
                if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.RequiredApprovedConditions || theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.AllConditions)
                {
                    theResult = AddConditionCheckType(true);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.RequiredFees)
                {
                    theResult = AddFeeCheckType(true);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Inspection)
                {
                    theResult = AddInspectionCheckType(true);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Review)
                {
                    theResult = AddReviewCheckType(true);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Hearing)
                {
                    theResult = AddHearingCheckType(true);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.OpenCase)
                {
                    theResult = AddOpenCaseCheckType(true);
                }
            }

            // When the bound grid's path ends with m_ApProcessStateColl, this result replaces the
            // check-type helper's result, so only the later result is returned.
            if (grid.Bind.EndsWith(m_ApProcessStateColl))
            {
                theResult = OnCaseApTypeProcessStateAddUpdate(true);
            }

            return theResult;
        }

        /// <summary>
        /// Mirrors AddGridRows for updated rows, passing false to the same helpers.
        /// </summary>
        protected override Result UpdateGridRows(GridState grid, string comp)
        {
            Result theResult = Result.Success;

            IProcessStateStatusCheck theStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);
            if (theStatusCheck != null)
            {
                if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.RequiredApprovedConditions || theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.AllConditions)
                {
                    theResult = AddConditionCheckType(false);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.RequiredFees)
                {
                    theResult = AddFeeCheckType(false);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Inspection)
                {
                    theResult = AddInspectionCheckType(false);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Review)
                {
                    theResult = AddReviewCheckType(false);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Hearing)
                {
                    theResult = AddHearingCheckType(false);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.OpenCase)
                {
                    theResult = AddOpenCaseCheckType(false);
                }

            }

            // The result replaces the check-type helper's result here just as in AddGridRows.
            if (grid.Bind.EndsWith(m_ApProcessStateColl))
            {
                theResult = OnCaseApTypeProcessStateAddUpdate(false);
            }

            return theResult;
        }

        /// <summary>
        /// Deletes the first deleted key from the grid for the current check type. Most grids
        /// return error 100 when no key was deleted. The hearing grid instead does nothing, and
        /// also ignores rows without a key (below 1).
        /// </summary>
        public Result OnCheckTypeGridDelete()
        {
            Result theResult = Result.Success;

            IProcessStateStatusCheck theStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);
            if (theStatusCheck != null)
            {
                // Each branch looks up its grid state by a name containing the grid id and hands
                // only the first deleted key, unboxed as int, to the matching delete helper.
                if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.RequiredApprovedConditions || theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.AllConditions)
                {
                    GridState theGridstate = (GridState)GetControlValueContaining("gCheckTypeCond");


                    if (theGridstate == null || theGridstate.DeletedKeys.Count == 0)
                    {
                        return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }

                    int key = (int)theGridstate.DeletedKeys[0];

                    theResult = DeleteConditionStatusCheck(key);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.RequiredFees)
                {
                    GridState theGridstate = (GridState)GetControlValueContaining("gCheckTypeFee");


                    if (theGridstate == null || theGridstate.DeletedKeys.Count == 0)
                    {
                        return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }

                    int key = (int)theGridstate.DeletedKeys[0];

                    theResult = DeleteFeeStatusCheck(key);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Inspection)
                {
                    GridState theGridstate = (GridState)GetControlValueContaining("gCheckTypeInspection");


                    if (theGridstate == null || theGridstate.DeletedKeys.Count == 0)
                    {
                        return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }

                    int key = (int)theGridstate.DeletedKeys[0];

                    theResult = DeleteInspectionStatusCheck(key);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Review)
                {
                    GridState theGridstate = (GridState)GetControlValueContaining("gCheckTypeReview");


                    if (theGridstate == null || theGridstate.DeletedKeys.Count == 0)
                    {
                        return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }

                    int key = (int)theGridstate.DeletedKeys[0];

                    theResult = DeleteReviewStatusCheck(key);
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.Hearing)
                {
                    GridState theGridstate = (GridState)GetControlValueContaining("gdCheckHearing");

                    if (theGridstate != null && theGridstate.DeletedKeys.Count > 0)
                    {
                        int key = (int)theGridstate.DeletedKeys[0];

                        // The test is >= 1, so a key of exactly 1 is deleted here, while the other
                        // handlers in this file need keys above 1.
                        if (key >= 1)
                        {
                            theResult = DeleteHearingStatusCheck(key);
                        }
                    }
                    
                }
                else if (theStatusCheck.CheckType == CodeEnforcementProcessStateCheckType.OpenCase)
                {
                    GridState theGridstate = (GridState)GetControlValueContaining("gOpenCheckTypeStatus");

                    if (theGridstate == null || theGridstate.DeletedKeys.Count == 0)
                    {
                        return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }

                    int key = (int)theGridstate.DeletedKeys[0];

                    theResult = DeleteOpenCaseStatusCheck(key);
                }
            }
            // Formula and None check types, or a missing shared status check, fall through to
            // Success with nothing deleted.
            return theResult;
        }

        #endregion
    }
}
