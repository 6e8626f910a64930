/*
 * Drives a modal wizard step that lets a user create, modify, select or delete the custom page of
 * a review detail type. InitView saves the detail type's class name, description, key and a
 * preselected radio choice in state, then opens the CaseDetail1.aspx modal. InitialLoad restores
 * the radio choice into rbaCaseDetail1. OnNext reads the chosen option. For delete it closes the
 * modal directly, after checking whether other detail types use the page. Otherwise it calls a
 * child applet, and that applet's close callback finishes the modal with a return array.
 * CleanUpStateSettings removes the four state values InitView saved.
 */
namespace Welririx.CDR.CodeEnforcement
{	
	#region Namespace(s) Imports
	
	using System;
	using System.ComponentModel;
	using System.Resources;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.SessionState;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.CDR.CodeEnforcement;
    using Welririx.Core.Business;
	
	#endregion Namespace(s) Imports
	
	public partial class CaseReviewDetailWiz : Welririx.UI.Web.ChildVisualApplet
	{
		#region Members
        /// <summary>
        /// Window titles passed to the create-page wizard and the page editor that OnNext starts.
        /// </summary>
        private const string m_CREATEPAGETITLE = "Create Review Detail Type Page";
        private const string m_EDITPAGETITLE = "Edit Review Detail Type Page";
        private const string m_DEFAULTPATH = "CDR/CodeEnforcementCase/";
        /// <summary>
        /// Header of the message IsPageInUse shows; each matching detail type appends a Review Type
        /// line and a Detail Type line, each ending in CRLF.
        /// </summary>
        private const string m_REVIEWTYPEFOUND = "Page is used by: \r\n\r\n";
        private const string m_REVIEWTYPE = "Review Type";
        private const string m_DETAILTYPE = "Detail Type";
        #endregion Members

        #region Methods
        /// <summary>
        /// Clears exactly the four state keys InitView saves, after the base cleanup.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("RadioBtnSetting");
            this.ClearStateValue("ClassName");
            this.ClearStateValue("Description");
            this.ClearStateValue("DetailTypeKey");
        }
        protected override Result InitialLoad()
        {
            Result rslt = Result.Success;
            // Pushes the saved radio choice into the control before the base load runs; the value
            // is the enum number InitView stored as a string.
            this.SetControlValue("rbaCaseDetail1", (string)this.GetStateValue("RadioBtnSetting"));
            rslt =  base.InitialLoad();
            return rslt;
        }

        public Result InitView(object val)
		{
			Result rslt = Result.Success;
            IReviewDetailType rdt = (IReviewDetailType)val;
            string className = rdt.ClassName;
            string description = rdt.Description;
            // A detail type with no class name gets Create preselected; any non-empty class name
            // preselects Modify instead.
            int radSettingVal = (int)CaseReviewDetailWiz.eDETAILPAGESELECTION.CREATE;
            if (className.Length > 0)
                radSettingVal = (int)CaseReviewDetailWiz.eDETAILPAGESELECTION.MODIFY;

            this.SaveStateValue("RadioBtnSetting", radSettingVal.ToString());
            this.SaveStateValue("ClassName", className);
            this.SaveStateValue("Description", description);
            this.SaveStateValue("DetailTypeKey", rdt.ReviewDetailTypeKey);
            //set component to proper state for drawing detail applet
            rslt += base.OpenModalWindow(this.PagePath + "/CaseDetail1.aspx",320, 236, "Review Details" );
            return rslt;
		}
        [Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
        private Result RemoveAgencyPageExtension(string PageClass)
        {
            Result rslt = Result.Success;
            return rslt;
        }

        /// <summary>
        /// This function will check if a page is currently being used to construct another review type
        /// </summary>
        /// <returns>bool</returns>
        private bool IsPageInUse(string page)
        {
            bool status = false;
            Result rslt = Result.Success;
            string message = String.Empty;
            try
            {
                // The current detail type's key is excluded below so that it does not count as a
                // user of its own page.
                int currentDetailPageKey = (int)this.GetStateValue("DetailTypeKey");

                IReviewDetailTypeCollection rdtc = (IReviewDetailTypeCollection)this.NewComponent("Welririx.CDR.CodeEnforcement.ReviewDetailTypeCollection");
                rslt = rdtc.Load();
                if (rslt.IsSuccess && rdtc != null)
                {
                    message = CaseReviewDetailWiz.m_REVIEWTYPEFOUND;
                    foreach (IReviewDetailType rdt in rdtc)
                    {
                        // Every other detail type whose ClassName equals the page adds its review
                        // type code and description. For example, two such types give four lines
                        // after the header and status true.
                        if (rdt.ClassName == page && rdt.ReviewDetailTypeKey != currentDetailPageKey)
                        {
                            message += CaseReviewDetailWiz.m_REVIEWTYPE + ":\t" + rdt.ReviewType.Code + "\r\n";
                            message += CaseReviewDetailWiz.m_DETAILTYPE+ ":\t" + rdt.Description + "\r\n";
                            status = true;
                        }
                    }
                }
                // The message box opens only when at least one other user was found; status is
                // returned either way.
                if (status)
                    this.OpenMessageBox(message);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception carrying only the original message.
                throw new Exception(ex.Message);
            }
            return status;
        }

		public Result OnNext() 
		{
			Result rslt = Result.Success;
            string path = CaseReviewDetailWiz.m_DEFAULTPATH;
            // The radio value is parsed as an integer and matched against eDETAILPAGESELECTION; a
            // value matching no case returns Success and leaves the modal open.
            int radSetting = int.Parse((string)this.GetControlValue(this.GetDecoratedName("rbaCaseDetail1")));
            string detailTypeName = (string)this.GetStateValue("ClassName");
            string detailDesc = (string)this.GetStateValue("Description");
            switch (radSetting)
            {
                    // create detail page
                case (int)CaseReviewDetailWiz.eDETAILPAGESELECTION.CREATE:
                    // The create wizard receives the detail class, the popup applet class and the
                    // default CDR path; its close callback DetailCreatePageClosed builds the
                    // modal's return value.
                    rslt += this.CallChildApplet("Welririx.Core.AgencyUtils.CreateDetailPageWizard",
                                        new EventDelegate(DetailCreatePageClosed), m_CREATEPAGETITLE, "Welririx.CDR.CodeEnforcement.ReviewDetail", "Welririx.CDR.CodeEnforcement.CaseReviewDetailsPopupApplet", path);
                    break;
                // modify exist custom page
                case (int)CaseReviewDetailWiz.eDETAILPAGESELECTION.MODIFY:
                    // With an empty class name, Modify does nothing and the modal stays open.
                    if (detailTypeName.Length > 0)
                        rslt += this.CallChildApplet("Welririx.Content.Editor.PageEditorApplet", new EventDelegate(this.DetailEditPageClosed), false, detailTypeName, m_EDITPAGETITLE, detailDesc);
                    break;
                //Select a page page
                case (int)CaseReviewDetailWiz.eDETAILPAGESELECTION.SELECT:
                    rslt += this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseReviewDetailsPopupApplet", new EventDelegate(this.SelectDetailPageClosed));
                    break;
                // delete exist custom page
                case (int)CaseReviewDetailWiz.eDETAILPAGESELECTION.DELETE:
                    if (detailTypeName.Length > 0)
                    {
                        // Slot 1 starts at 1. If the page is unused, slot 1 becomes the Delete
                        // value and slot 2 the class name, with slot 0 left empty. If it is in
                        // use, slot 0 holds the class name and slot 1 stays 1.
                        object[] returnVals = { "", 1, "" }; // 0 - class name of page to delete, 1 - dialog result for deleting page, 2-creation code for temp deletion
                        if (this.IsPageInUse(detailTypeName) == false)
                        {
                            returnVals[1] = (int)CaseReviewDetailWiz.eDETAILPAGESELECTION.DELETE;
                            returnVals[2] = detailTypeName;
                        }
                        else
                        {
                            returnVals[0] = detailTypeName;
                        }
                        rslt += this.CloseModalView(returnVals);
                    }
                    break;
            }
            return rslt;
		}

        /// <summary>
        /// The edit callback closes nothing and returns Success, so the wizard modal stays open
        /// after editing.
        /// </summary>
        public Result DetailEditPageClosed(params object[] val)
        {
            Result rslt = Result.Success;         

            return rslt;
        }
        public Result SelectDetailPageClosed(params object[] val)
        {
            Result rslt = Result.Success;
            // Same shape as DetailCreatePageClosed's return, but with 3 in slot 1 instead of 1.
            object[] returnVals = { "", 3 }; // return parameter for class and dialog result
            // check to make sure there is a page selected
            if (val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
            {
                // Joins the two returned parts with a dot, so {"A", "B"} gives "A.B". With fewer
                // than two values, or either one empty, the modal is not closed.
                returnVals[0] = val[0].ToString() + "." + val[1].ToString() ;
                rslt += this.CloseModalView(returnVals);
            }            
            return rslt;
        }
        public Result DetailCreatePageClosed(params object[] val)
        {
            Result rslt = Result.Success;
            object[] returnVals = { "", 1 }; // return parameter for class and dialog result          
            if (val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
            {
                // Same joining as in SelectDetailPageClosed, but the modal closes with dialog
                // result 1.
                returnVals[0] = val[0].ToString() + "." + val[1].ToString(); 
                rslt += this.CloseModalView(returnVals);
            }        
            return rslt;
        }
        #endregion Methods
	}
}
