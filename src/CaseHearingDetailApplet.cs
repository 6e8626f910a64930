using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Content.Editor;

namespace Welririx.CDR.CodeEnforcement{
	/// <summary>
	/// Child applet behind the hearing detail type screens. It keeps the edited type in CompList
	/// under m_HEARINGDETAILTYPE_ID and routes popup results back through session keys.
	/// </summary>
	public  class CaseHearingDetailApplet: Welririx.UI.Web.ChildVisualApplet{

		#region CONSTANTS
		private const string m_PROCESSMANAGER_TREE_ID="trProcessManagerTree";

		// Title of Page to Create a new HearingDetailType
		private const string m_CREATEPAGETITLE="Create Hearing Detail Type Page";
		// Title of Page to Edit a Exsisting HearingDetailType
		private const string m_EDITPAGETITLE="Edit Hearing Detail Type Page";
		// State Variable to store reference of stored HearingDetailType
		private const string m_CaseDetail="RevewDetail";
		// State Variable to store reference of stored HearingDetailTypes 
		private const string m_CaseDetails="HearingDetails";
		// Modal window Title
		private const string DialogTitle="Hearing Details";
		// Title of the window calling Field Calculation ID Popup Applet
		private const string FeeCalcPopupTitle="Formula Popup";

		//Fromer Items
		// Name Of the Collection State Variable
		private const string m_HEARINGDETAILTYPECOLLECTION_ID="HearingDetailTypes";
		// Name Of the Component State Variable
		private const string m_HEARINGDETAILTYPE_ID="HearingDetailType";
		// State Variable to mark whether this is a Newly created HearingDetailType or an existing HearingDetailType
		private const string m_IsNew="IsNew";
		// State Variable to store the ClassName associated with the CaseProcess
		private const string m_CLASSNAME="ClassName";
		
		// Named of Source page to call modal window
		private const string HearingDetailEditPage="/CaseHearingDetailsAddOn.aspx";
		private const string DetailPageWizardAppletMoniker="Welririx.Core.AgencyUtils.CreateDetailPageWizard";

		// Child applets monikers
		private const string FeeCalcPopupAppletMoniker="Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet";
		private const string PageEditorAppletMoniker="Welririx.Content.Editor.PageEditorApplet";
		private const string ProcessStatePopupAppletMoniker="Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet";
		private const string HearingDetailPopupAppletMoniker="Welririx.CDR.CodeEnforcement.CaseHearingDetailsPopupApplet";
		private const string HearingTypePopupAppletMoniker="Welririx.CDR.CodeEnforcement.CaseHearingTypePopupApplet";

		// Editbox name used for Condition formula
		private const string ConditionFormulaEditBoxID="ebConditionFormula";		
		// ControlID of Detail Page EditBox;
		private const string DetailPageEditBoxID="DetailPageEditBox";
		// ControlID of Page Path EditBox;
		private const string PagePathEditBoxID="PagePathEditBox";		
		// Monikers for Components
		private const string CodeEnforcementApplicationMoniker="Welririx.CDR.CodeEnforcement.Case";
		private const string HearingDetailMoniker="Welririx.CDR.CodeEnforcement.HearingDetail";
		private const string HearingTypeClassExtension = ".CDR.CodeEnforcement.HearingType";
		private const string HearingTypeMoniker = "Welririx.CDR.CodeEnforcement.CaseHearingType";
		#endregion

		#region  Properties
		// each popup that this applet creates should have it's own ID for storing the popup results
		// so that events firing after closing the popup can handle processing any results the popup may have
		protected string SessionPopupSource
		{
			get
			{
				// One key per applet instance, so concurrent popups from different instances do
				// not overwrite each other's source control ID.
				return ((Context)this.VContext).InstanceId + "_SOURCE";
			}
		}
		#endregion //Properties

		#region State Settings
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			return result;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}

		protected override void CleanUpStateSettings()
		{
			// Clears the per-edit flags, so a later edit does not inherit IsNew, IsPageDeleted or
			// a stale popup source.
			base.CleanUpStateSettings();

			// Clear Temporary Variables
			this.ClearStateValue("IsPageDeleted");
			this.ClearStateValue(m_IsNew);
			this.ClearStateValue(this.SessionPopupSource);
			this.ClearStateValue("CurrentPage");
		}
		#endregion //State Settings

		/// <summary>
		/// Method to be called on the Initialization of the applet, this method creates an instance of HearingDetail(Bussiness entity) and Add it to the component list
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			try
			{
				result = base.SetDefaultValues();

				// clear all components from list
				if(this.CompList != null)
				{
					// Empties the list first, so the placeholder below is the only component when
					// the applet starts.
					this.CompList.Clear();
				}

				// the below creation is different than "NewComponent"
				// we don't want to actually create the item yet, because
				// the user may cancel their actions before saving, and
				// we only want to create it when (1) the did a fresh create
				// action, or (2) are retrieved an existing item from the database
				IHearingDetail NewHearing = (IHearingDetail)Welririx.Core.ServerApplication.NewComponent(HearingDetailMoniker,null,this.CurrentUser);

				if(NewHearing != null)
				{
					this.CompList.Add(NewHearing,m_CaseDetail);  
				}			
			}
			catch(Exception ex)
			{
				// if any internal exception occurs there is no need to continue
				this.OpenErrorBox(ex);
			}
              
			return result;
		}


		/// <summary>
		/// To find the NavigationBar from the current page
		/// </summary>
		/// <param name="cont"></param>
		/// <returns></returns>
		private NavigationBar findNavBar(System.Web.UI.Control cont)
		{
			if(cont is NavigationBar)
			{
				return cont as NavigationBar;
			}
			else
			{
				if(cont.HasControls())
				{
					for(int i = 0; i < cont.Controls.Count;i++)
					{
						NavigationBar f = findNavBar(cont.Controls[i]);
						if(f != null)
						{
							return f;
						}
					}
				}
			}
			return null;
		}

		#region Event Methods

		#region Nvagation Bar Buttons
		/// <summary>
		/// Method to open the Hearing Detail edit page for the passed collection and detail type
		/// </summary>
		public Result InitView(object parameters)
		{
			Result result = Result.Success;
			//Reset Detail Page Deleted
			this.SaveStateValue("IsPageDeleted", false);

			try
			{
				//We are receiving collection reference, and Component reference, and a String to check whether this is new or not
				if(((System.Collections.ArrayList)parameters).Count == 3)
				{
					//Set the reference of Collection State Variable
					IHearingDetailTypeCollection CaseDetailTypesColl = (IHearingDetailTypeCollection)(((System.Collections.ArrayList)parameters)[0]);
					//Set the reference of State Variable
					IHearingDetailType CaseDetailType = (IHearingDetailType)(((System.Collections.ArrayList)parameters)[1]);
					// Add the Collection, Component and Stop properties and pass a String if its a new hearing or not
			
					this.CompList.Add((IComponent)CaseDetailTypesColl,m_HEARINGDETAILTYPECOLLECTION_ID);
					this.CompList.Add((IComponent)CaseDetailType,m_HEARINGDETAILTYPE_ID);

					// Only the exact string "Add" marks a new item; every other value is treated
					// as an edit of an existing type.
					if("Add" == (string)(((System.Collections.ArrayList)parameters)[2]))
					{
						this.SaveStateValue(m_IsNew ,true);
					}
					else
					{
						this.SaveStateValue(m_IsNew,false);
					}
					// Open detail Edit Page
					result = this.OpenModalWindow(this.PagePath + CaseHearingDetailApplet.HearingDetailEditPage,740,396,DialogTitle);
				}
			}
			catch(Exception ex)
			{
				// if any internal exception occurs there is no need to continue
				this.OpenErrorBox(ex);
			}
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			return base.InitialLoad();
		}

		public Result OnTest()
		{
			Result result = Result.Success;
			result = this.CallChildApplet(HearingDetailPopupAppletMoniker);
			return result;
		}
		/// <summary>
		/// Method to Call the Wizard 
		/// </summary>
		public void OnPage()
		{
			IHearingDetailType case_RevDetType = (IHearingDetailType)this.CompList.GetByID(m_HEARINGDETAILTYPE_ID);

			//Call WizardApplet
			//CaseDetailWizardClosed will be fired once wizard is closed and process is completed
			this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseHearingDetailWiz",
				new Welririx.UI.Web.Events.EventDelegate(CaseDetailWizardClosed),
				new object[]{case_RevDetType});
		}

		/// <summary>
		/// Method called on completion of wizard with a result value
		/// </summary>
		/// <returns></returns>
		public Result CaseDetailWizardClosed(params object[] val)
		{
			Result result = Result.Success;

			// The wizard returns a class name at val[0] and a status at val[1]. val[2] is read
			// only when the status is 4, so it must be present in that case.
			if(val != null && val.Length > 1)
			{
				IHearingDetailType casedetailType = (IHearingDetailType)this.CompList.GetByID(m_HEARINGDETAILTYPE_ID);

				if(casedetailType != null)
				{
					// 4 is completed, 1 is skipped, 0 is cancelled, X is anything else is basically an error
					if((int)val[1] == 4)
					{
						this.SaveStateValue("IsPageDeleted",true);
						this.SaveStateValue(m_CLASSNAME,(string)(val[2]));
					}
					// Returned completed value onto HearingDetailType object
					casedetailType.ClassName = (string)(val[0]);
				}
			}
			return result;
		}

		/// <summary>
		/// Method to Close the current popup when cancel button of case fee detail type addon page is clicked
		/// </summary>
		public void OnRecordResultCancel()
		{
			this.CompList.Clear();
			// Throws if IsNew was never saved, as when InitView did not run first. The cast needs
			// a stored bool.
			if( (bool)this.GetStateValue(m_IsNew))
			{
				//For New - Call CloseModalView
				this.CloseModalView();
			}
			else
			{
				//For Existing - Call CloseView()
				this.CloseView();
			}
		}

		/// <summary>
		///  Method to call popup to select process state, when process button is clicked
		/// </summary>
		public Result ProcessStatePopup()
		{
			Result result = Result.Success;
			// Stays 1 when no detail type is held, and is then passed to the popup as the default
			// state.
			int predefinedState = 1;

			// The case type comes from the detail type's hearing type, loaded by its key.
			IHearingDetailType NewHearing = (IHearingDetailType)this.CompList.GetByID(m_HEARINGDETAILTYPE_ID);

			if(NewHearing != null)
			{
				ICaseHearingType aCaseHearingType = (ICaseHearingType)this.NewComponent(HearingTypeMoniker);
				aCaseHearingType.PrimaryKey = NewHearing.HearingType.PrimaryKey;
				result += aCaseHearingType.LoadByKey();
				predefinedState = aCaseHearingType.CaseType.CaseTypeKey;
			}

			// hold the id of the table that originated this call
			this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

			// Call Generic Popup
			result = this.CallChildApplet(ProcessStatePopupAppletMoniker,
				new Welririx.UI.Web.Events.EventDelegate(
					this.DetailsAddOnPopupClosed),
				new object[]{true, predefinedState});

			return result;

		}
		
		/// <summary>
		///  Method to call popup for selecting HearingType ,when more button of HearingTypes is clicked
		/// </summary>
		/// <returns></returns>
		public Result OnHearingTypePopup()
		{
			Result result = Result.Success;
			IHearingDetailType NewHearing = (IHearingDetailType)this.CompList.GetByID(m_HEARINGDETAILTYPE_ID);

			// hold the id of the table that originated this call
			this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

			// Call Generic Popup
			result = this.CallChildApplet(HearingTypePopupAppletMoniker,
				new Welririx.UI.Web.Events.EventDelegate(
					this.OnHearingTypePopupClosed),
				new object[]{this.GetControlValue("HearingTypeEditBox"),
								NewHearing.HearingType.CaseType.CaseTypeKey,
								NewHearing.HearingType.AddOnProcessState.ProcessStateKey});
			return result;

		}
		#endregion //Nvagation Bar Buttons

		/// <summary>
		/// This process is no longer required, it's now handled by
		/// the AgencyUtils Applet.
		/// </summary>
		/// <param name="PageClass"></param>
		/// <returns></returns>
		[Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
			Result result = Result.Success;

			return result;
		}

		/// <summary>
		/// Method is called on hearingType popup closes, checks whether the popup has been side by click on more
		/// </summary>
		public Result OnHearingTypePopupClosed(params object[] info)
		{
			Result result = Result.Success;
			// Get the popup state, and check if it has been closed from clicking on the more button, or on a row
			if(info != null && info.Length > 0 && info[0] is GridState
				&& this.VContext.Session[this.SessionPopupSource] != null)
			{				
				// The source key is removed before reading the selection, so a second close event
				// for the same popup is ignored.
				this.VContext.Session.Remove(this.SessionPopupSource);

				GridState gs = info[0] as GridState;
				// If popup is closed by clicking a row, check state data & save values to component
				if(gs != null && gs.SelectedRows.Count > 0)
				{
					IHearingDetailType NewHearing = (IHearingDetailType)this.CompList.GetByID(m_HEARINGDETAILTYPE_ID);

					NewHearing.HearingType.Description = (string)gs.SelectedRows[0].Cells["DESCRIPT"].Value;
					NewHearing.HearingType.HearingTypeKey = (int)gs.SelectedKey;
					
					// Only process state keys above 1 carry a case type over; 1 or less leaves the
					// current case type unchanged.
					if(NewHearing.HearingType.AddOnProcessState.ProcessStateKey > 1)
					{
						NewHearing.HearingType.CaseType.CaseTypeKey = NewHearing.HearingType.AddOnProcessState.CaseType.CaseTypeKey;
					}
					// load HearingType component after pk of selected row
					result = NewHearing.HearingType.LoadByKey();					
				}
			}
			return result;
		}



		/// <summary>
		/// Method to call when popup is closed
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public Result DetailsAddOnPopupClosed(params object[] info)
		{
			// get info[0] which should be gridstate and check that there is a valid session key for the id that called the popup
			if(info != null && info.Length > 0 && info[0] is GridState
				&& this.VContext.Session[this.SessionPopupSource] != null)
			{
				// get the id that the popup should return results to
				string caller = (string)this.VContext.Session[this.SessionPopupSource];
				// clear that session popup source since we are closing this popup
				this.VContext.Session.Remove(this.SessionPopupSource);

				GridState gridstate = info[0] as GridState;

				if(gridstate.SelectedKey != null)
				{
					// a row was selected and we need to transfer the process state key and displayname
					return this.SetControlValue(caller,Converter.CastToString(gridstate.SelectedKey));
				}
			}
			return Result.Success;
		}

	
		/// <summary>
		/// Method to be called when Condition Formula popup is closed
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result DetailConditionFormulaPopupClosed(params object[] val)
		{
			string caller = "";
			IHearingDetailType RevType = (IHearingDetailType)this.CompList.GetByID(m_HEARINGDETAILTYPE_ID);

			//Get reference to the ID where Calculation ID Popup call was originated from
			if(this.VContext.Session[this.SessionPopupSource] != null)
			{
				caller = (string)this.VContext.Session[this.SessionPopupSource];
				this.VContext.Session.Remove(this.SessionPopupSource);
			}

			if(val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState gridstate = val[0] as GridState;

				if(gridstate != null && gridstate.SelectedKey != null)
				{
					// a row was selected and we need to transfer the process state key and displayname
					int selectkey = int.Parse(gridstate.SelectedKey.ToString());
					// Keys of 1 or less are not stored on the formula, but their display name is
					// still written back to the caller.
					if( selectkey > 1 )
					{
						if(RevType!=null)
						{
							RevType.AddOnConditionFormula.HandlerKey = selectkey;
						}
					}
					// Get display name from gridstate and set it to the source object(Parameter val represent returned gridstate)
					if(caller!=null)
					{
						// Set the ConditionFormula DisplayName in CaseHearingDetails_Review Addon Page - Condition Formula Edit Box
						return this.SetControlValue(caller,gridstate.SelectedRows[0].Cells["dispName"].Value.ToString());
					}		
				}
			}
			return Result.Success;
		}

		/// <summary>
		/// Method to be called when Condition Formula popup is raied from Case HearingDetail Addon Page
		/// </summary>
		/// <returns></returns>
		public Result OnDetailConditionFormulaPopup()
		{
			Result result = Result.Success;
 
			// hold the id of the table that originated this call
			this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            
			// we expect info[0] to be a gridstate variable
			// open the field calc id popup and in the parameters object array pass 
			// component moniker, association, order by, filter criteria, caption
			// NOTE: the arguments specifying components and association should ONLY be
			// the child of the component you are searching, example: caseprocess looks for
			// casecalcid, and caseprocess is the child of casetype. therefore we pass casetype
			// as the component and association to retrieve the calcid's of the parent component
			result = this.CallChildApplet(
				FeeCalcPopupAppletMoniker,
				new Welririx.UI.Web.Events.EventDelegate(this.DetailConditionFormulaPopupClosed),
				new object[]{
								true,
								CaseHearingDetailApplet.CodeEnforcementApplicationMoniker,
								"AddOnCondition",
								-1,
								CaseHearingDetailApplet.FeeCalcPopupTitle,
								0,
								0,
								0
							}
				);
			
			return result;

		}

		/// <summary>
		/// Method is to be called when the save Button of Case Detail Type Addon Page is clicked
		/// </summary>
		/// <returns></returns>
		public Result OnSaveDetailType()
		{
			Result result = Result.Success;

			//Validate All edit Boxes - Mandatory Controls(HearingTypeEditBox,OrderNoEditBox,ProcessStateDisplayNameEditBox,ConditionFomulaKeyEditBox) 
			if(base.ValidatePageControls())
			{						
				// Are we Adding New Detail or updating existing Details, then return to the Detail Page Wizard
				if((bool)GetStateValue(m_IsNew))
				{
					// Newly Created Object will be saved after Access Group is created.
					CloseModalView("GetDetailTypeAccessGroupName",new object[]{false});					
				}
				else
				{
					//Update Item
					IHearingDetailType hearingDetailType = (IHearingDetailType)this.CompList.GetByID(m_HEARINGDETAILTYPE_ID);

					if(hearingDetailType !=null)
					{
						try
						{
                            String conditionFormulaName = (String)(this.GetControlValue(ConditionFormulaEditBoxID));
							hearingDetailType.AddOnConditionFormula.HandlerDisplayName = conditionFormulaName;

                            // An empty formula name clears the formula instead of looking one up
                            // by that name.
                            if (conditionFormulaName.Length == 0)
                            {
                                hearingDetailType.AddOnConditionFormula.Clear();
                            }
                            else
                            {
                                result = hearingDetailType.AddOnConditionFormula.LoadByID();
                            }

							// If we have a valid value for condition formula the loaded value would be != null && pk != null
							//Start a Transaction
							result += hearingDetailType.BeginTransaction();
							//Update the Detail type
							result += hearingDetailType.Update();
							// Check whether the opearions we succesfull
							if(result.IsSuccess)
							{								
								result += hearingDetailType.CommitTransaction();								
								// Delete the page if the page is deleted
								// Delete the detailpage in Agency Page if Detail Page is cleared
								string pageClass = (string)GetControlValue(m_CLASSNAME);
								if((pageClass.Length==0 && (bool)GetStateValue("IsPageDeleted")))
								{
									RemoveAgencyPageExtension((string)GetStateValue(m_CLASSNAME)); 
								}

							}
							else
							{
								result += hearingDetailType.RollBackTransaction();
							}

							//IMPORTANT: Always close the window. If an error is encountered then the error message would be displayed first.
							// As of now, we have no reason for openning this HearingDetail in a seperate windows, after the
							// creation of it's access group
							if(hearingDetailType.AccessItem.AccessId <= 1)
							{
								result += CloseModalView("GetDetailTypeAccessGroupName",new object[]{false});
							}
							else
							{
								result += CloseModalView();
							}
													
						}
						catch(Exception ex)
						{
							// if any internal exception occurs there is no need to continue
							this.OpenErrorBox(ex);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Method is to be called after Save button of Case Detail Type Addon Page is clicked, to Get Access Group Name
		/// </summary>
		/// <returns></returns>
		public Result GetDetailTypeAccessGroupName()
		{
			Result result = Result.Success;
			IHearingDetailType hearingType = (IHearingDetailType)this.CompList.GetByID(m_HEARINGDETAILTYPE_ID);
			// Add Access Group Name
			if (hearingType != null)
			{
				// Cuts the description to the column length. For example, a 60-character
				// description with a 50-character column keeps the first 50 characters.
				if(hearingType.Description.Length > hearingType.AccessItem.AccessNameColumnLength)
				{
					hearingType.AccessItem.AccessName = hearingType.Description.Substring(0, hearingType.AccessItem.AccessNameColumnLength);
				}
				else
				{
					hearingType.AccessItem.AccessName = hearingType.Description;
				}
				// Save the current page as State Value, used by Detail Access group page
				// to determine where to go after Access Group Name is saved.
				this.SaveStateValue("CurrentPage","CaseHearingDetailAccessGroup.aspx");
                result = OpenModalWindow(this.PagePath + "/CaseHearingDetailAccessGroup.aspx", 470, 211, "Access Group Name");
			}
			return result;
		}

	    /// <summary>
		/// Method will be called after Access Group is Created for a Detail Type.
		/// It will have both the Detail Type added and DetailType's Access Group Added.
		/// If MagicLink is used, then the specific MagicLink Access Group will be Added to the Detail Type as is and will not be copied.
		/// Else, a new Access Group will be Created with the specified Name as given in the popup and will be set to the Detail Type component.
		/// </summary>
		/// <returns></returns>
		public Result OnSaveDetailAccessGroup()
		{
			Result result = Result.Success;
			IHearingDetailType hearingDetailType =(IHearingDetailType)this.CompList.GetByID(m_HEARINGDETAILTYPE_ID);

			if(hearingDetailType !=null)
			{
				int accessId = 0;
				Result blankResult = Result.Success;
				
				// The path ends in the access name twice, so it matches the same path
				// CreateHearingDetailTypeAccessGroup checks.
				accessId = CurrentUser.GetAccessId(
					"CDR/Code Enforcement/Case Types/" + hearingDetailType.HearingType.CaseType.CaseType + "/Hearing/" 
					+ hearingDetailType.HearingType.HearingType + "/Hearing Detail/" + hearingDetailType.AccessItem.AccessName + "/" 
					+ hearingDetailType.AccessItem.AccessName, ref blankResult);
				
				// Ensure unique access names
				if(accessId > 0)
				{
					base.SetValidationMessage("ebAccessGroupName","The access group name already exists for another Hearing detail type for this Hearing type.");
				}
				else
				{
					// The group is created before the detail type is saved, so a failed Add or
					// Update can leave the new group in place.
					result = this.CreateHearingDetailTypeAccessGroup(ref hearingDetailType);

					if(result.IsSuccess)
					{
						// Check whether it's a Newly created Detail Type or Updating an existing Detail Type
						if ((bool)GetStateValue(m_IsNew))
						{
							// Save the Item, start a transaction before
							hearingDetailType.BeginTransaction();
							result = hearingDetailType.Add();
							if(result.IsSuccess)
							{
								IHearingDetailTypeCollection collection = (IHearingDetailTypeCollection) this.CompList.GetByID(m_HEARINGDETAILTYPECOLLECTION_ID);
								if(collection!=null)
								{
									result = collection.Add(hearingDetailType);
									// commit transaction if successful, rollback if not
									if(result.IsSuccess)
									{
										hearingDetailType.CommitTransaction();
										//Close the Wizard Window to return to the Page
										CloseModalView();
									}
									else
									{
										hearingDetailType.RollBackTransaction();
									}
								}
								else
								{
									hearingDetailType.RollBackTransaction();
								}
							}
							else
							{
								hearingDetailType.RollBackTransaction();
							}
						}
						else
						{
							hearingDetailType.BeginTransaction();
							result = hearingDetailType.Update();
							if(result.IsSuccess)
							{
								hearingDetailType.CommitTransaction();
								//Close the Wizard Window to return to the Page
								CloseModalView();
							}
							else
							{
								hearingDetailType.RollBackTransaction();
							}
						}
					}
				}
			}
			return result;
		}

		// Method to Create an Access group for Case Detail Type
		public Result CreateHearingDetailTypeAccessGroup(IHearingDetailType HearingDetailType)
		{
			// Public wrapper; the ref overload may swap the item's access ID, but the caller's
			// variable is not updated.
			return CreateHearingDetailTypeAccessGroup(ref HearingDetailType);
		}

        private Result CreateHearingDetailTypeAccessGroup(ref IHearingDetailType HearingDetailType)
        {
            Result result = Result.Success;
            try
            {
                if (HearingDetailType != null)
                {
                    Result blankResult = Result.Success;
                    int accessId = 0;
                    int hearingDetailTypeAccessId = 0;

                    // Load the access group of the detail type's case type
                    HearingDetailType.HearingType.CaseType.LoadByKey();

                    // The group is created only when this path is not found (ID 0); an existing
                    // group leaves the item unchanged and returns Success.
                    accessId = CurrentUser.GetAccessId(
                    "CDR/Code Enforcement/Case Types/" + HearingDetailType.HearingType.CaseType.CaseType + "/Hearing/" + HearingDetailType.HearingType.HearingType + "/Hearing Detail/" 
                    + HearingDetailType.AccessItem.AccessName + "/" + HearingDetailType.AccessItem.AccessName, ref blankResult);

                    if (accessId == 0)
                    {
                        // Template item shared by every detail type of this hearing type; its
                        // group becomes the parent of the new group.
                        hearingDetailTypeAccessId = CurrentUser.GetAccessId(
                        "CDR/Code Enforcement/Case Types/" + HearingDetailType.HearingType.CaseType.CaseType + "/Hearing/"
                        + HearingDetailType.HearingType.HearingType + "/Hearing Detail/Hearing Detail", ref blankResult);
                        // If accessId is valid, create the access group for the hearing detail type, otherwise, error messages will display as appropriate
                        if (blankResult.IsSuccess && hearingDetailTypeAccessId > 0)
                        {
                            IAccessItem def_AccessItem = null;
                            def_AccessItem = (IAccessItem)this.NewComponent("Welririx.Core.AccessControl.AccessItem");

                            if (def_AccessItem != null)
                            {
                                int newAccessId = 0;
                                def_AccessItem.AccessId = hearingDetailTypeAccessId;
                                def_AccessItem.LoadByKey();
                                // no need to check the result, the user has permission to the item because they used
                                // it as magic (because they could see it) so there is no need to waste time retrieving the group
                                def_AccessItem.AccessGroup.LoadByKey();
                                HearingDetailType.AccessItem.AccessGroup.AccessGroupParent.AccessGroupKey = def_AccessItem.AccessGroup.AccessGroupKey;

                                result += HearingDetailType.AccessItem.AccessGroup.AccessGroupParent.LoadByKey();

                                // The def_AccessItem.AccessGroup is the
                                // Selected Magic Access Group, and it's parent should
                                // be the Magic Access Group itself!
                                if(result.IsSuccess && !result.IsNoDataFound)
                                {
                                    HearingDetailType.AccessItem.AccessGroup.AccessGroupName = HearingDetailType.AccessItem.AccessName;
                                    // The same group key serves as source key here and as copy
                                    // source below, so both must stay in step.
                                    HearingDetailType.AccessItem.AccessGroup.SourceGroupKey = 6178; // Case Detail Type Access Group
                                    HearingDetailType.AccessItem.AccessGroup.Display = true; // Set the Display attribue on, since the scr val given is 0
                                    result += HearingDetailType.AccessItem.AccessGroup.addAccessGrp(ref newAccessId);

                                    if (result.IsSuccess)
                                    {
                                        // Copy the MagicLink access group into the newly created access group of the Detail Type.
                                        IAccessGroupCollection CopyAccessGroup = null;
                                        CopyAccessGroup = (IAccessGroupCollection)this.NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");

                                        if(CopyAccessGroup!=null)
                                        {
                                            int pkRet = 0;
                                            // Copies the template group's contents into the new
                                            // group. The result is added in, but the ID swap below
                                            // runs either way.
                                            result += CopyAccessGroup.CopyGroups(6178, // MagicLink Access Group for Case Detail Type - CaseFeeDetailType, CaseDetail
                                                HearingDetailType.AccessItem.AccessGroup.AccessGroupKey,
                                                ref pkRet);
                                        }

                                        // Since Magic Link Access Group is Copied into this current CaseDetailType Access Group, we are copying to the PK of the CaseFeeDetailType we got;
                                        HearingDetailType.AccessItem.AccessId = newAccessId;
                                        // Reloads so AccessItem reflects the new group; callers
                                        // then save the detail type with this access ID.
                                        HearingDetailType.AccessItem.LoadByKey();
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // if any internal exception occurs there is no need to continue
                this.OpenErrorBox(ex);
            }
            return result;
        }
        
		#endregion //Event Methods 

	}
}
