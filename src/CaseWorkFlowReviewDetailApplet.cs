/*
 * Drives the dialog that creates or edits a review detail type in a code enforcement case
 * workflow. InitView stores the detail type collection and the detail type in CompList and opens
 * the edit page, and every later handler fetches the detail type back by its ID, so InitView must
 * run first. Before opening a child popup, the ellipsis handlers store the calling control's ID in
 * session under SessionPopupSource, and the matching closed-delegate reads and removes that entry
 * to write the selection back into the control. A new type, or an edited one whose access id is 1
 * or less, is saved through the access group page, which builds the access group and then adds or
 * updates the record inside a transaction. The state values IsNew, IsPageDeleted, ClassName and
 * CurrentPage carry the mode and wizard outcome between requests, and CleanUpStateSettings clears
 * them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.AccessControl;
using Welririx.Core.AgencyUtils;
using CDRCommonApplet;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// A class with util methods for the  ReviewDetailType details AddOn page.
    /// </summary>
    public class CaseWorkFlowReviewDetailApplet : Welririx.UI.Web.ChildVisualApplet
    {
        #region constants



        private const string m_CREATEPAGETITLE = "Create Review Detail Type Page";
        private const string m_EDITPAGETITLE = "Edit Review Detail Type Page";

        /// <summary>
        /// Key under which SetDefaultValues registers the freshly created review detail component
        /// in CompList.
        /// </summary>
        private const string m_CaseDetail = "RevewDetail";
        private const string m_CaseDetails = "ReviewDetails";
        private const string DialogTitle = "Review Details";
        private const string FeeCalcPopupTitle = "Formula Popup";


        /// <summary>
        /// CompList IDs under which InitView stores the collection and the detail type; every
        /// handler retrieves them by these same IDs.
        /// </summary>
        private const string m_REVIEWDETAILTYPECOLLECTION_ID = "ReviewDetailTypes";
        private const string m_REVIEWDETAILTYPE_ID = "ReviewDetailType";
        /// <summary>
        /// State key holding the Add/edit flag; handlers unbox it to bool, so it must have been
        /// saved by InitView first.
        /// </summary>
        private const string m_IsNew = "IsNew";
        /// <summary>
        /// State key for the page class name the detail page wizard reports after a delete.
        /// </summary>
        private const string m_CLASSNAME = "ClassName";

        /// <summary>
        /// Page paths appended to PagePath when opening the modal windows.
        /// </summary>
        private const string ReviewDetailEditPage = "/CaseWorkFlowReviewDetailsAddOn.aspx";
        private const string CaseReviewDetailAccessGroupPage = "/CaseReviewDetailAccessGroup.aspx";


        /// <summary>
        /// Monikers of the child applets started through CallChildApplet.
        /// </summary>
        private const string DetailPageWizardAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseReviewDetailWiz";
        private const string FeeCalcPopupAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet";
        private const string PageEditorAppletMoniker = "Welririx.Content.Editor.PageEditorApplet";
        private const string ProcessStatePopupAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet";
        private const string ReviewDetailPopupAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseReviewDetailsPopupApplet";
        private const string ReviewTypePopupAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseReviewTypePopupApplet";

        /// <summary>
        /// Control IDs whose values OnSaveDetailType reads from the edit page.
        /// </summary>
        private const string ConditionFormulaEditBoxID = "ebConditionFormula";
        private const string DetailPageEditBoxID = "DetailPageEditBox";
        private const string PagePathEditBoxID = "PagePathEditBox";

        /// <summary>
        /// Application moniker passed to the formula popup in OnDetailConditionFormulaPopup.
        /// </summary>
        private const string CodeEnforcementApplicationMoniker = "Welririx.CDR.CodeEnforcement.Case";

        private const string ReviewDetailMoniker = "Welririx.CDR.CodeEnforcement.ReviewDetail";
        private const string ReviewTypeClassExtension = ".CDR.CodeEnforcement.ReviewType";
        /// <summary>
        /// Used to create a separate review type component in ProcessStatePopup, so the detail
        /// type's own ReviewType is not reloaded there.
        /// </summary>
        private const string ReviewTypeMoniker = "Welririx.CDR.CodeEnforcement.ReviewType";

        /// <summary>
        /// Access group used both as the SourceGroupKey of a newly created group and as the group
        /// that CopyGroups copies from in CreateReviewDetailTypeAccessGroup.
        /// </summary>
        private const int m_ReviewDetailTypeSourceAccessGroupKey = 11215;
        #endregion

        /// <summary>
        /// Session key for the control that opened a popup; because it includes the instance ID
        /// (for example "A1" gives "A1_SOURCE"), two applet instances do not overwrite each other's
        /// pending source.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }

        #region Result Codes

        /// <summary>
        /// The struct to hold the applet result codes.
        /// </summary>
        public struct AppletResultCodes
        {
            /// <summary>
            /// The code when the complist is null
            /// </summary>
            public static int NULLComplist = 1;
        }
        #endregion
        #region State Settings

        /// <summary>
        ///  Retrieve saved state values.
        /// </summary>
        /// <returns></returns>
        protected override Result RetrieveStateSettings()
        {
            Result actionResult = base.RetrieveStateSettings();
            return actionResult;
        }

        /// <summary>
        ///  Save state values.
        /// </summary>
        /// <param name="final">true if the applet is processing a post back event
        /// false if the applet is sending a request to server and awaits for the server response</param>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }


        /// <summary>
        ///  Clean up session states.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Removes the mode and wizard values so a later dialog starts without a stale Add
            // flag, deleted-page marker or return page.
            this.ClearStateValue("IsPageDeleted");
            this.ClearStateValue(m_IsNew);
            this.ClearStateValue(m_CLASSNAME);
            this.ClearStateValue("CurrentPage");

            this.ClearStateValue(this.SessionPopupSource);
        }

        #endregion


        #region Utility Methods


        /// <summary>
        /// Override to set default values for the component list and comp IDs defined in applet.
        /// </summary>
        /// <returns>Result class</returns>
        protected override Result SetDefaultValues()
        {
            // Starts CompList over with a single new review detail component; an exception is
            // shown in an error box and the base result is still returned.
            Result result = Result.Success;
            try
            {
                result = base.SetDefaultValues();
                //recreate new components
                if (this.CompList != null)
                {
                    // Clearing first drops components left from an earlier use of the applet.
                    CompList.Clear();
                }
                // If NewComponent returns null, nothing is added and CompList stays empty.
                IReviewDetail RevetDetail = (IReviewDetail)Welririx.Core.ServerApplication.NewComponent(ReviewDetailMoniker, null, this.CurrentUser);
                if (RevetDetail != null)
                {
                    this.CompList.Add((Welririx.Core.Business.IComponent)RevetDetail, m_CaseDetail);
                }

            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;

        }
        #endregion
        #region InitView Methods

        /// <summary>
        /// Retrieve the Nav Bar for contorl
        /// </summary>
        /// <param name="cont">The Control you are trying to find</param>
        /// <returns></returns>
        private Welririx.UI.Web.Controls.NavigationBar findNavBar(System.Web.UI.Control cont)
        {
            // Depth-first search: returns the control itself if it is a navigation bar, otherwise
            // the first one found among its children in order, or null when none exists.
            if (cont is Welririx.UI.Web.Controls.NavigationBar)
                return cont as Welririx.UI.Web.Controls.NavigationBar;

            if (cont.HasControls())
            {
                for (int idx = 0; idx < cont.Controls.Count; idx++)
                {
                    Welririx.UI.Web.Controls.NavigationBar nav = findNavBar(cont.Controls[idx]);
                    if (nav != null)
                        return nav;
                }
            }
            return null;
        }
        /// <summary>
        /// Event to Initiate the Applet
        /// </summary>
        /// <param name="parameters">ArrayList where index= 0 contains the DetailType Collection, index=1 the DetailType, index=2 is the Flag for New/Edit</param>
        /// <returns></returns>
        public Result InitView(object parameters)
        {
            Result actionResult = Result.Success;
            // Reset on every open so a page deleted in an earlier dialog is not treated as deleted
            // in this one.
            this.SaveStateValue("IsPageDeleted", false);

            try
            {
                // Does nothing unless exactly three items arrive, and still returns Success; a
                // null or non-ArrayList argument throws, which the catch shows in an error box.
                if (((ArrayList)parameters).Count == 3)
                {
                    IReviewDetailTypeCollection RevetDetailCol = (IReviewDetailTypeCollection)((ArrayList)parameters)[0];
                    IReviewDetailType RevetDetail = (IReviewDetailType)((ArrayList)parameters)[1];


                    this.CompList.Add(RevetDetailCol, CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPECOLLECTION_ID);
                    this.CompList.Add(RevetDetail, CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPE_ID);

                    // Only the exact, case-sensitive string "Add" selects create mode; any other
                    // value means edit.
                    if ((string)((ArrayList)parameters)[2] == "Add")
                    {

                        this.SaveStateValue(CaseWorkFlowReviewDetailApplet.m_IsNew, true);
                    }
                    else
                    {
                        this.SaveStateValue(CaseWorkFlowReviewDetailApplet.m_IsNew, false);

                    }

                    // Opens the edit page as a 740 by 356 modal; the handlers below act on what
                    // the page sends back.
                    actionResult = this.OpenModalWindow(this.PagePath + ReviewDetailEditPage, 740, 356, DialogTitle);
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }


            return actionResult;
        }

        /// <summary>
        /// Loads the Applet. Sets the menu item state.
        /// </summary>
        /// <returns>actionResult</returns>
        protected override Result InitialLoad()
        {
            Result actionResult = Result.Success;

            actionResult = base.InitialLoad();
            if (actionResult.IsSuccess)
            {
                // First thing to figure out is if this is a return from a child window
                //   and which child window
                object value = GetStateValue("CurrentPage");
                // The type test also guards against CurrentPage never having been saved, where the
                // value is null.
                if (value is string)
                {
                    string page = (string)GetStateValue("CurrentPage");
                    // Matches the page name saved by GetDetailTypeAccessGroupName, meaning the
                    // applet is returning from the access group window.
                    if (page.CompareTo("CaseReviewDetailAccessGroup.aspx") == 0)
                    {
                        actionResult += InitialLoadAccessGroup();
                    }
                }
            }

            return actionResult;
        }
        private Result InitialLoadAccessGroup()
        {
            // Setting PerformToWindow keeps the access group window open while it is reloaded.
            Result actionResult = Result.Success;
            // Make sure the window stays open
            this.PerformToWindow = true;
            return actionResult;
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// The method called by the client to test this applet
        /// </summary>
        /// <returns>Result of test output</returns>
        public Result OnTest()
        {
            Result actionResult = Result.Success;

            // Opens the review detail popup without a close delegate, so no result comes back to
            // this applet.
            actionResult = CallChildApplet(ReviewDetailPopupAppletMoniker);

            return actionResult;
        }

        /// <summary>
        /// Event that Open the Page Detail Edit Boc
        /// </summary>
        public void OnPage()
        {
            // Passes the detail type to the wizard; the wizard's result returns through
            // ReviewDetailWizardClosed.
            IReviewDetailType DetailType = (IReviewDetailType)CompList.GetByID(CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPE_ID);
            //Call Create Detail Page Applet
            this.CallChildApplet(DetailPageWizardAppletMoniker, new EventDelegate(this.ReviewDetailWizardClosed), DetailType);
        }

        /// <summary>
        /// The event delegate to handle the closing of the Detail Page 
        /// </summary>
        /// <param name="val">Array containing results of Detail Page Wizard
        /// </br>Array[0] -Page class path, Array[1]- LoadDetailPage Index</param>
        /// <returns>Result</returns>
        public Result ReviewDetailWizardClosed(params object[] val)
        {
            Result actionResult = Result.Success;
            // Needs at least two items, the page class path and an int index; when the index is 4
            // the wizard is also expected to pass the deleted class name as a third item.
            if (val != null && val.Length > 1)
            {
                IReviewDetailType DetailType = (IReviewDetailType)CompList.GetByID(CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPE_ID);
                if (DetailType != null)
                {
                    // The wizard has returned from a delete operation
                    if ((int)val[1] == 4)
                    {
                        // Remember that the page has been delete for later use
                        SaveStateValue("IsPageDeleted", true);
                        // The saved class name is later handed to RemoveAgencyPageExtension by
                        // OnSaveDetailType when the page box is empty.
                        SaveStateValue(CaseWorkFlowReviewDetailApplet.m_CLASSNAME, (string)val[2]);
                    }
                    // save the name of the page class in the application object ("" after a delete)
                    DetailType.ClassName = (string)val[0];
                }
            }
            return actionResult;
        }


        /// <summary>
        /// Event dealing with Cancel button click
        /// </summary>
        public void OnRecordResultCancel()
        {
            // Drops the components so unsaved edits are not carried into the next use of the
            // applet.
            CompList.Clear();
            //verify if this is an Edit Mode
            if ((bool)GetStateValue(CaseWorkFlowReviewDetailApplet.m_IsNew))
            {
                CloseModalView();
            }
            else
            {
                CloseView();
            }
        }

        /// <summary>
        /// Called when Process State Ellipsis Button is cliced. Calls the Process State popup
        /// </summary>
        /// <returns>Result</returns>
        public Result ProcessStatePopup()
        {
            Result actionResult = Result.Success;
            // Stays 0 when the review type cannot be loaded, and the popup is still opened with 0.
            int CaseTypeKey = 0;
            IReviewDetailType DetailType = (IReviewDetailType)CompList.GetByID(CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPE_ID);
            if (DetailType != null)
            {
                IReviewType CETempReviewType = (IReviewType)NewComponent(CaseWorkFlowReviewDetailApplet.ReviewTypeMoniker);
                if (CETempReviewType != null)
                {
                    // Loads a separate review type by the detail type's review type key to reach
                    // its case type key.
                    CETempReviewType.PrimaryKey = DetailType.ReviewType.PrimaryKey;
                    actionResult += CETempReviewType.LoadByKey();
                    if (actionResult.IsSuccess)
                    {
                        CaseTypeKey = CETempReviewType.CaseType.CaseTypeKey;
                    }
                    // Remembers which control asked, so DetailsAddOnPopupClosed knows where to
                    // write the selected key.
                    VContext.Session[this.SessionPopupSource] = this.VContext.SourceID; 

                    // Assignment rather than +=, so the returned result reflects only the popup
                    // call and not the load at the LoadByKey step.
                    actionResult = this.CallChildApplet(ProcessStatePopupAppletMoniker, new EventDelegate(this.DetailsAddOnPopupClosed), true, CaseTypeKey);
                }
            }
            
            return actionResult;
        }

        /// <summary>
        /// Called when Review Type Ellipsis Button is cliced. Calls the Review Type popup
        /// </summary>
        /// <returns>Result</returns>
        public Result OnReviewTypePopup()
        {
            Result actionResult = Result.Success;
            IReviewDetailType DetailType = (IReviewDetailType)CompList.GetByID(CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPE_ID);
            if (DetailType != null)
            {
                // Stored for OnReviewTypePopupClosed, which writes the chosen code into this
                // control.
                this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
                // Passes the current case type primary key and add-on process state key to the
                // review type popup.
                actionResult += CallChildApplet(CaseWorkFlowReviewDetailApplet.ReviewTypePopupAppletMoniker, new EventDelegate(this.OnReviewTypePopupClosed), true, DetailType.ReviewType.CaseType.PrimaryKey, DetailType.ReviewType.AddOnProcessState.ProcessStateKey);
            }
            return actionResult;
        }

        /// <summary>
        /// Remove the Page Class Extension from the,indicated Class
        /// </summary>
        /// <param name="PageClass">The old page class to remove</param>
        /// <returns>Result</returns>
        [Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
        private Result RemoveAgencyPageExtension(String PageClass)
        {
            Result actionResult = Result.Success;

            return actionResult;
        }

        /// <summary>
        /// The event delegate to handle the closing of the Review Type Popup 
        /// </summary>
        /// <param name="info">Complist with Applet info</param>
        /// <returns>Result</returns>
        public Result OnReviewTypePopupClosed(params object[] info)
        {
            Result actionResult = Result.Success;
            // Can only select one type of view - so we don't need a loop - just set the control
            if (info != null && info.Length > 0 && info[0] is Welririx.UI.Web.Controls.GridState)
            {
                // Acts only if a source is still stored; removing it at once means a repeated
                // close event finds nothing to update.
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string source = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);

                    Welririx.UI.Web.Controls.GridState state = info[0] as Welririx.UI.Web.Controls.GridState;

                    if (state != null && state.SelectedRows.Count > 0)
                    {
                        // Every selected row and cell is visited, so with several rows selected
                        // the last one written to the source control wins.
                        foreach (GridState.GridRow row in state.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null)
                                {
                                    // The Code column fills the source control's text.
                                    if (cell.Column.Bind.CompareTo("ReviewType.Code") == 0)
                                    {
                                        actionResult += this.SetControlValue(source, cell.Value.ToString());
                                    }
                                    else if (cell.Column.Bind.CompareTo("ReviewType.ReviewTypeKey") == 0)
                                    {
                                        // Int32.Parse throws on a non-numeric cell and is not
                                        // caught here.
                                        int ReviewTypeKey = Int32.Parse(cell.Value.ToString());
                                        // Keys of 0 or 1 are ignored, so selecting a row with key
                                        // 1 leaves the detail's review type unchanged.
                                        if (ReviewTypeKey > 1)
                                        {
                                            // Save the key in the application object 
                                            IReviewDetailType DetailType = (IReviewDetailType)CompList.GetByID(CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPE_ID);
                                            if (DetailType != null)
                                            {
                                                DetailType.ReviewType.ReviewTypeKey = ReviewTypeKey;
                                                // Reloading by the new key refreshes the review
                                                // type's other fields, such as Code and CaseType,
                                                // which later handlers use in access paths.
                                                actionResult += DetailType.ReviewType.LoadByKey();
                                            }
                                        }
                                    }
                                    else if (cell.Column.Bind.CompareTo("UseApplication.ApplicationNumber") == 0)
                                    {
                                        // An application number selection is written to the same
                                        // source control as a review type code.
                                        actionResult += this.SetControlValue(source, cell.Value.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return actionResult;
        }
        /// <summary>
        /// The event delegate to handle the closing of the Process State Popup.
        /// </summary>
        /// <param name="info">Complist with Applet info</param>
        /// <returns>Result</returns>
        public Result DetailsAddOnPopupClosed(params object[] info)
        {
            
            // The type test also guarantees state is non-null below; with no GridState or no
            // stored source it returns Success and changes nothing.
            if (info != null && info.Length > 0 && info[0] is Welririx.UI.Web.Controls.GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string source = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);

                    Welririx.UI.Web.Controls.GridState state = info[0] as Welririx.UI.Web.Controls.GridState;
                    if (state.SelectedKey != null)
                    { 
                        // Writes the selected process state key, as a string, into the control
                        // recorded by ProcessStatePopup and returns that call's result.
                        return SetControlValue(source,Converter.CastToString(state.SelectedKey));
                    }


                }

            }
            return Result.Success;
        }

        /// <summary>
        /// The event delegate to for Detail Condition Formula Popup Closed, this delegagtes
        /// is for the  Formula Popup, thus updates the Condition formula Review Detail
        /// </summary>
        /// <param name="val">array containing gridstate</param>
        /// <returns>Result</returns>
        public Result DetailConditionFormulaPopupClosed(params object[] val)
        {
            Result actionResult = Result.Success;
            // Starts empty and remains empty if no source was stored in session.
            string source = "";
            IReviewDetailType DetailType = (IReviewDetailType)CompList.GetByID(CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPE_ID);
            if (DetailType != null)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    // The session entry is removed before the selection is checked, so it is
                    // consumed even when nothing was chosen.
                    source = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                }

                if (val != null && val.Length > 0 && val[0] is Welririx.UI.Web.Controls.GridState)
                {
                    Welririx.UI.Web.Controls.GridState state = val[0] as Welririx.UI.Web.Controls.GridState;

                    if (state != null && state.SelectedKey != null)
                    {
                        int key = Int32.Parse(state.SelectedKey.ToString());
                        // Only keys above 1 are stored as the formula handler key; the display
                        // name is still written to the control.
                        if (key > 1 && DetailType != null)
                        {
                            DetailType.AddOnConditionFormula.HandlerKey = key;
                        }
                        // there should only be one item selected and it should be the key
                        if (source != null)
                        {
                            // Takes the display name from the dispName cell of the first selected
                            // row.
                            return this.SetControlValue(source, state.SelectedRows[0].Cells["dispName"].Value.ToString());
                        }
                    }
                }
            }
            else
            {
                // Reported with AppletResultCodes.NULLComplist, which is 1, as an error severity
                // result.
                actionResult += new Result((long)CaseWorkFlowReviewDetailApplet.AppletResultCodes.NULLComplist, ResultSeverity.Error,
                    "Fails to retrieve  'ReviewDetailType'object from complist in 'DetailConditionFormulaPopupClosed()' ");
            }
            return actionResult;
        }

        /// <summary>
        /// Event to Call the FeeCalculation Popup
        /// </summary>
        /// <returns>Result</returns>
        public Result OnDetailConditionFormulaPopup()
        {
            Result actionResult = Result.Success;
            // Lets DetailConditionFormulaPopupClosed write the chosen formula name back into this
            // control.
            VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            // The popup's result is handled by DetailConditionFormulaPopupClosed, which sets
            // HandlerKey on the add-on condition formula.
            actionResult = CallChildApplet(CaseWorkFlowReviewDetailApplet.FeeCalcPopupAppletMoniker,
                new EventDelegate(this.DetailConditionFormulaPopupClosed), true, CaseWorkFlowReviewDetailApplet.CodeEnforcementApplicationMoniker,
                "AddOnCondition", -1, FeeCalcPopupTitle,
                29093, 29094, 29095);
            return actionResult;
        }


        /// <summary>
        /// Called when the Save button on the Detail Type Page is clicked.
        /// Calls Create Detail page applet.
        /// </summary>
        /// <returns>result</returns>
        public Result OnSaveDetailType()
        {
            Result actionResult = Result.Success;

            // When validation fails nothing is saved and Success is returned.
            if (ValidatePageControls()) // Validate the controls on the child page
            {

                // Check the new flag
                if ((bool)GetStateValue(CaseWorkFlowReviewDetailApplet.m_IsNew))
                {
                    // Create mode writes no record here; the record is only added in
                    // OnSaveDetailAccessGroup, and this call names GetDetailTypeAccessGroupName
                    // for the access group step.
                    CloseModalView("GetDetailTypeAccessGroupName", false);
                }
                else
                {
                    IReviewDetailType DetailType = (IReviewDetailType)CompList.GetByID(CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPE_ID);
                    if (DetailType != null)
                    {
                        try
                        {
                            // The edit box text becomes the formula display name; an empty box
                            // clears the formula instead of loading it.
                            string conditionFormula = (string)GetControlValue(ConditionFormulaEditBoxID);
                            DetailType.AddOnConditionFormula.HandlerDisplayName = conditionFormula;
                            if (conditionFormula.Length == 0)
                            {
                                DetailType.AddOnConditionFormula.Clear();
                            }
                            else actionResult = DetailType.AddOnConditionFormula.LoadByID();
                            // Update runs in a transaction and is committed only if LoadByID and
                            // Update both succeeded, so a failed formula lookup rolls back the
                            // whole save.
                            actionResult += DetailType.BeginTransaction();
                            actionResult += DetailType.Update();
                            if (actionResult.IsSuccess)
                            {
                                actionResult += DetailType.CommitTransaction();
                                string PageClass = (string)GetControlValue(DetailPageEditBoxID);
                                // The page extension is removed only when the page box is empty
                                // and the wizard reported a delete in this dialog.
                                if (PageClass.Length == 0 && (bool)GetStateValue("IsPageDeleted"))
                                {
                                    actionResult += RemoveAgencyPageExtension((string)GetStateValue(CaseWorkFlowReviewDetailApplet.m_CLASSNAME));
                                }
                            }
                            else
                            {
                                actionResult += DetailType.RollBackTransaction();
                            }

                            // An access id of 1 or less means no access item has been assigned, so
                            // even an edit goes on to the access group step.
                            if (DetailType.AccessItem.AccessId <= 1)
                            {
                                actionResult += CloseModalView("GetDetailTypeAccessGroupName", false);
                            }
                            else
                            {
                                actionResult += CloseModalView();
                            }
                            
                        }
                        catch (Exception ex)
                        {
                            this.OpenErrorBox(ex);
                        }
                    }
                }
            }
            return actionResult;
        }


        /// <summary>
        /// Get Access Group Name and display the access group dialog
        /// </summary>
        /// <returns>Result</returns>
        public Result GetDetailTypeAccessGroupName()
        {
            Result actionResult = Result.Success;

            IReviewDetailType DetailType = (IReviewDetailType)CompList.GetByID(CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPE_ID);
            if (DetailType != null)
            {
                // Truncates the description to the access name column width; for example, with a
                // width of 50 a 60 character description keeps only its first 50 characters.
                if (DetailType.Description.Length > DetailType.AccessItem.AccessNameColumnLength)
                {
                    DetailType.AccessItem.AccessName = DetailType.Description.Substring(0, DetailType.AccessItem.AccessNameColumnLength);
                }
                else
                {
                    DetailType.AccessItem.AccessName = DetailType.Description;
                }

                // Some where we need to set the return page
                this.SaveStateValue("CurrentPage", "CaseReviewDetailAccessGroup.aspx");

                // Opens the 470 by 211 access group window; InitialLoad recognises the return
                // through the CurrentPage value saved above.
                actionResult = this.OpenModalWindow(this.PagePath + CaseWorkFlowReviewDetailApplet.CaseReviewDetailAccessGroupPage, 470, 211, "Access Group Name");
            }

            return actionResult;
        }

        /// <summary>
        /// Called when the Save button on the details type access group page is clicked.
        /// Creates access group.
        /// </summary>
        /// <returns>result</returns>
        public Result OnSaveDetailAccessGroup()
        {
            Result actionResult = Result.Success;

            IReviewDetailType DetailType = (IReviewDetailType)CompList.GetByID(CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPE_ID);
            if (DetailType != null)
            {
                // First see if group already exists
                {
                    int existingAccessId = 0;

                    // All logic having to do with verification of previously existing groups needs to take into account
                    // access item removal defects.  If items are removed, they take up space, but do not get re-used until
                    // someone does something about the groups.  We will accept these groups as available.

                    DetailType.ReviewType.CaseType.Load();

                    // Must match the path CreateReviewDetailTypeAccessGroup builds; for case type
                    // "Nuisance", code "R1" and access name "Inspect" it is "CDR/Code
                    // Enforcement/Case Types/Nuisance/Review/R1/Review Detail/Inspect/Inspect".
                    string AppletClassName = "CDR/Code Enforcement/Case Types/" + DetailType.ReviewType.CaseType.CaseType + "/Review/" + DetailType.ReviewType.Code + "/Review Detail/" + DetailType.AccessItem.AccessName + "/" + DetailType.AccessItem.AccessName;

                    // Must pass in success result to accumulate real faults, else we erroneously accept null results as legit
                    
                    Result tempResult2 = Result.Success;
                    // Only the returned id is used here; errors gathered in tempResult2 do not
                    // affect the flow.
                    existingAccessId = this.CurrentUser.GetAccessId(AppletClassName, ref tempResult2);

                    // An id above 0 means the name is already taken, so a validation message is
                    // shown and nothing is saved.
                    if (existingAccessId > 0)
                    {
                        this.SetValidationMessage("ebAccessGroupName", 
                            "The access group name already exists for another review detail type for this review type.");
                    }
                    else
                    {
                        // Add the access item
                        actionResult = CreateReviewDetailTypeAccessGroup(ref DetailType);
                        if (actionResult.IsSuccess)
                        {
                            // An empty formula display name means no condition, so the formula is
                            // cleared before saving.
                            if (DetailType.AddOnConditionFormula.HandlerDisplayName.Length == 0)
                            {
                                actionResult += DetailType.AddOnConditionFormula.Clear();
                            }

                            if (actionResult.IsSuccess)
                            {

                                // Save the Application object.  Note the access group key will be set also.
                                if ((bool)GetStateValue(CaseWorkFlowReviewDetailApplet.m_IsNew))
                                {
                                    // Add and the collection insert share one transaction,
                                    // committed only when both succeed and rolled back otherwise,
                                    // including when the collection is missing.
                                    DetailType.BeginTransaction();
                                    actionResult = DetailType.Add();
                                    if (actionResult.IsSuccess)
                                    {

                                        IReviewDetailTypeCollection RevetDetailCol = (IReviewDetailTypeCollection)CompList.GetByID(CaseWorkFlowReviewDetailApplet.m_REVIEWDETAILTYPECOLLECTION_ID);
                                        if (RevetDetailCol != null)
                                        {
                                            // Puts the new type in the collection that InitView
                                            // received, keeping it in step with the stored record.
                                            actionResult = RevetDetailCol.Add(DetailType);
                                            if (actionResult.IsSuccess)
                                            {
                                                DetailType.CommitTransaction();
                                                // Now must close this window
                                                CloseModalView();
                                            }
                                            else
                                            {
                                                DetailType.RollBackTransaction();
                                            }
                                        }
                                        else
                                        {
                                            DetailType.RollBackTransaction();
                                        }
                                    }
                                    else
                                    {
                                        DetailType.RollBackTransaction();
                                    }
                                }
                                else
                                {
                                    // Edit mode updates the existing record, with the access group
                                    // key now set, and closes the window only on success.
                                    DetailType.BeginTransaction();
                                    actionResult = DetailType.Update();
                                    if (actionResult.IsSuccess)
                                    {
                                        DetailType.CommitTransaction();
                                        // Now must close this window
                                        CloseModalView();
                                    }
                                    else
                                    {
                                        DetailType.RollBackTransaction();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return actionResult;
        }

        /// <summary>
        /// Creates an Access Item and maps it to the Review Detail Type
        /// </summary>
        /// <param name="ReviewDetailType">The detail type record to be updated.</param>
        /// <returns>Result</returns>
        public Result CreateReviewDetailTypeAccessGroup(IReviewDetailType ReviewDetailType)
        {
            // Public entry point for callers without a ref variable; it forwards to the private
            // overload, so any reassignment there affects only this method's parameter.
            return CreateReviewDetailTypeAccessGroup(ref ReviewDetailType);
        }
        private Result CreateReviewDetailTypeAccessGroup(ref IReviewDetailType ReviewDetailType)
        {
            Result actionResult = Result.Success;

            try
            {

                if (ReviewDetailType != null)
                {
                    // tempResult chains the loads: the case type is loaded only if the review type
                    // loaded, and each step's result is also added to actionResult.
                    Result tempResult = Result.Success;
                    int accessId = 0;

                    tempResult += ReviewDetailType.ReviewType.Load();
                    actionResult += tempResult;
                    if (tempResult.IsSuccess)
                    {
                        tempResult += ReviewDetailType.ReviewType.CaseType.LoadByKey();
                        actionResult += tempResult;
                    }

                    if (tempResult.IsSuccess)
                    {

                        // Parent path for the review type; the detail's own item sits under
                        // "/Review Detail/<name>/<name>", the same format OnSaveDetailAccessGroup
                        // checks.
                        string ParentAppletClassName = "CDR/Code Enforcement/Case Types/" + ReviewDetailType.ReviewType.CaseType.CaseType + "/" + "Review" + "/" + ReviewDetailType.ReviewType.Code;
                        string AppletClassName = ParentAppletClassName + "/Review Detail" + "/" + ReviewDetailType.AccessItem.AccessName + "/" + ReviewDetailType.AccessItem.AccessName;
                        accessId = this.CurrentUser.GetAccessId(AppletClassName, ref tempResult);
                        // A nonzero id means the item already exists, and the method returns
                        // without creating anything.
                        if (accessId == 0)
                        {
                            // A parent item must exist at ".../Review Detail/Review Detail"; if it
                            // does not, nothing is created and the accumulated result, possibly
                            // Success, is returned.
                            int parentAccessId = CurrentUser.GetAccessId(ParentAppletClassName + "/Review Detail/Review Detail", ref tempResult);
                            if (parentAccessId > 0)
                            {
                                IAccessItem ParentAccessItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                                if (ParentAccessItem != null)
                                {
                                    int newAccessId = 0;
                                    ParentAccessItem.AccessId = parentAccessId;
                                    // Loads the parent access item and then its group to learn the
                                    // group key that becomes the new group's parent.
                                    ParentAccessItem.LoadByKey();
                                    ParentAccessItem.AccessGroup.LoadByKey();
                                    ReviewDetailType.AccessItem.AccessGroup.AccessGroupParent.AccessGroupKey = ParentAccessItem.AccessGroup.AccessGroupKey;
                                    actionResult += ReviewDetailType.AccessItem.AccessGroup.AccessGroupParent.LoadByKey();

                                    // Continues only when the parent group was found, not just
                                    // when the load reported no error.
                                    if (actionResult.IsSuccess && !actionResult.IsNoDataFound)
                                    {
                                        ReviewDetailType.AccessItem.AccessGroup.AccessGroupName = ReviewDetailType.AccessItem.AccessName;
                                        ReviewDetailType.AccessItem.AccessGroup.SourceGroupKey = CaseWorkFlowReviewDetailApplet.m_ReviewDetailTypeSourceAccessGroupKey;
                                        ReviewDetailType.AccessItem.AccessGroup.Display = true;
                                        // Creates the group named after the access name; the new
                                        // access id comes back through newAccessId.
                                        actionResult += ReviewDetailType.AccessItem.AccessGroup.addAccessGrp(ref newAccessId);
                                        if (actionResult.IsSuccess)
                                        {
                                            IAccessGroupCollection AccessGroupCollection = (IAccessGroupCollection)NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");
                                            if (AccessGroupCollection != null)
                                            {
                                                int count = 0;
                                                // Copies the groups under the source access group
                                                // into the new group; the number copied is returned
                                                // through count.
                                                actionResult += AccessGroupCollection.CopyGroups(CaseWorkFlowReviewDetailApplet.m_ReviewDetailTypeSourceAccessGroupKey,
                                                    ReviewDetailType.AccessItem.AccessGroup.AccessGroupKey, ref count);
                                            }
                                            // Points the detail type at the new access item and
                                            // reloads it, so the record saved afterwards refers to
                                            // that item.
                                            ReviewDetailType.AccessItem.AccessId = newAccessId;
                                            ReviewDetailType.AccessItem.LoadByKey();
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
                // An exception is shown in an error box and is not added to the returned result.
                this.OpenErrorBox(ex);
            }

            return actionResult;
        }

        #endregion

    }
}
