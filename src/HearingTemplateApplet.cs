namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.Core.Business;

	/// <summary>
	/// Description for the HearingTemplateApplet.
	/// </summary> 
	public class HearingTemplateApplet : ChildVisualApplet
	{
		/// <summary>
		/// Description for the HearingTypeApplet constant.
		/// </summary>
		private const		string m_HEARINGTYPE = "CaseHearingType";
		
		/// <summary>
		/// Description for the HearingTypeAttendeeApplet constant.
		/// </summary>
		private const		string m_ATTENDEE = "CaseHearingTypeAttendee";

		/// <summary>
		/// Description for the HearingTypeAttendee Grid ID constant.
		/// </summary>
		private const		string m_ATTENDEE_GRID_ID = "gdAttendee";

		/// <summary>
		/// Constant for the CaseHearingType object moniker.
		/// </summary>
		private const		string m_Moniker_HearingType = "Welririx.CDR.CodeEnforcement.CaseHearingType";

		/// <summary>
		/// Constant for the CaseHearingTypeCollection object moniker.
		/// </summary>
		private const		string m_Moniker_HearingTypeCollection = "Welririx.CDR.CodeEnforcement.CaseHearingTypeCollection";

		/// <summary>
		/// Constant for the CaseHearingTypeAttendee object moniker.
		/// </summary>
		private const		string m_Moniker_HearingTypeAttendee = "Welririx.CDR.CodeEnforcement.CaseHearingTypeAttendee";

		/// <summary>
		/// Constant for the CaseHearingTypeAttendeeCollection object moniker.
		/// </summary>
		private const		string m_Moniker_HearingTypeAttendeeCollection = "Welririx.CDR.CodeEnforcement.CaseHearingTypeAttendeeCollection";

		/// <summary>
		/// The source Access Group Key used as template for new hearing type access groups.
		/// </summary>
		private const		int m_HearingTypeSourceAccessGroupKey = 1642;

		/// <summary>
        /// Url to the default page in this applet under the view
        /// </summary>
        protected override string PageUrl
        {
            // Returns the page opened by InitView; InitialLoad only applies its control rules when
            // the "CurrentPage" state value is "HearingTemplate.aspx".
            get
            {
                return PagePath + "/HearingTemplate.aspx";
            }
        }

		/// <summary>
		/// Function to set the default values in the object's properties
		/// </summary>
		/// <returns>The result class</returns>
		protected override Result SetDefaultValues()
		{
			Result rs = Result.Success;
		
			try
			{			
				// The base defaults run first, and the component list is only cleared and refilled
				// if they succeed.
				rs = base.SetDefaultValues();
				
				if(rs.IsSuccess)
				{
					rs = CompList.Clear();

					if (rs.IsSuccess)
					{
						// The hearing type is registered under m_HEARINGTYPE; InitView,
						// InitialLoad, OnSaveHearingType and the popup handlers all fetch it by
						// that ID, so the two must stay in step.
						ICaseHearingType oCaseHearingType = (ICaseHearingType)NewComponent(m_Moniker_HearingType, CurrentUser);
						if(oCaseHearingType != null)
						{ 
							//HH60010736-15273 - No need to load all the existing hearing types
							oCaseHearingType.AutoLoad = false;
							CompList.Add (oCaseHearingType,m_HEARINGTYPE);
						}

						ICaseHearingTypeAttendee oCaseHearingTypeAttendee = (ICaseHearingTypeAttendee)NewComponent(m_Moniker_HearingTypeAttendee, CurrentUser);
						if(oCaseHearingTypeAttendee != null)
						{
							CompList.Add (oCaseHearingTypeAttendee, m_ATTENDEE);
						}
					}
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			
			return rs;
		}
		/// <summary>
		/// This function makes the state stored in the Applet session
		/// free of unnecessary resource consumption.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			ClearStateValue("CaseTypeKey");
			ClearStateValue("AddOnProcessStateKey");
			ClearStateValue("CurrentPage");
			ClearStateValue("FixedProcessState");
		}
        
		/// <summary>
		/// This is the InitView function for the Hearing Type Applet.
		/// This function receives the primary key of a hearing type, loads
		/// the CaseHearingType object, and opens the 
		/// HearingTemplate.aspx page to display the hearing type information.
		/// </summary>
		/// <param name="oTypeKey">This variable contains the primary key 
		/// of the hearing type that is to be viewed.</param>
		/// <param name="oCaseTypeKey">Key value of the parent case type</param>
		/// <param name="oProcessSateKey">Key value of the parent process state</param>
		/// <param name="bFixedPS">Indicator of whether or not the process state is fixed.</param>
		/// <returns> <see cref="Result">Result</see></returns>
		public Result InitView(object oTypeKey, object oCaseTypeKey, object oProcessSateKey, bool bFixedPS)
		{
			Result rs = Result.Success;
		
			try 
			{
				// Keys of 1 or less are treated as "no record" throughout this class, so 1 is the
				// default when no key is passed in.
				int nCaseTypeKey = 1;
				int nProcessStateKey = 1;
				ICaseHearingType oHearingType = (ICaseHearingType)CompList.GetByID(m_HEARINGTYPE);
				if(oHearingType != null)
				{
					if (oTypeKey != null)
					{
						// When oTypeKey is given it must be a boxed int or the cast throws;
						// editing an existing type takes its case type from the loaded record and
						// ignores oCaseTypeKey.
						oHearingType.HearingTypeKey = (int)oTypeKey;
						rs = oHearingType.LoadByKey();
						if (rs.HasFailed)
						{							
							return rs;
						}
						nCaseTypeKey = oHearingType.CaseType.CaseTypeKey;
					}
					else
					{
                        if (oCaseTypeKey!=null)
                        {
							nCaseTypeKey = (int)oCaseTypeKey;
                            oHearingType.CaseType.CaseTypeKey = nCaseTypeKey;
							// The add-on process state must point at the same case type, because
							// process state codes are looked up within a case type when saving.
							oHearingType.AddOnProcessState.CaseType.CaseTypeKey = nCaseTypeKey;
                            rs = oHearingType.CaseType.LoadByKey();
                        }
                        // The process state is only loaded if loading the case type did not fail,
                        // so the first error is the one returned.
                        if (rs.IsSuccess && oProcessSateKey!=null)
                        {
					        nProcessStateKey = (int)oProcessSateKey;
                            oHearingType.AddOnProcessState.ProcessStateKey = nProcessStateKey;
                            rs = oHearingType.AddOnProcessState.LoadByKey();
                        }
					}

					if (rs.IsSuccess)
					{
						// These state values are read later by InitialLoad, OnSaveHearingType and
						// OnProcessStatePopup; CleanUpStateSettings clears the same four keys.
						SaveStateValue("CaseTypeKey", nCaseTypeKey);
						SaveStateValue("AddOnProcessStateKey", nProcessStateKey);
						SaveStateValue("FixedProcessState", bFixedPS);
						SaveStateValue("CurrentPage", "HearingTemplate.aspx");

						//Open the new window.
						rs = OpenModalWindow(PageUrl, 836, 836, "Hearing Type");
					}
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			
			return rs;
		}
		/// <summary>
		/// Function is called after a page has com loaded.
		/// </summary>
		/// <returns><see cref="Result">Result</see> - Result.Success if successful,
		/// otherwise the Result object contains error information.</returns>
		protected override Result InitialLoad()
		{
			Result rs = base.InitialLoad();
			
			if(rs.IsSuccess)
			{
				//call this function to determine whnich page should be displayed, 
				// based on the state pages
				string strCurrentPage;
				strCurrentPage = (string)GetStateValue("CurrentPage");

				// This throws if "CurrentPage" was never saved, so the page is expected to be
				// opened through InitView.
				if (strCurrentPage.CompareTo("HearingTemplate.aspx")==0)
				{
					ICaseHearingType oCaseHearingType = (ICaseHearingType)CompList.GetByID(m_HEARINGTYPE);
					// An existing hearing type (key greater than 1) keeps its code, because the
					// code is part of the duplicate check and the name of its access group.
					if (oCaseHearingType != null && oCaseHearingType.HearingTypeKey > 1)
					{
						//Disable Hearing Type code for Edit
						EditBox ebHearingType = (EditBox)FindControl("ebHearingType");
						if (ebHearingType != null)
						{
							ebHearingType.Enabled = false;
						}
					}
					
					//if it's a fixed process state, disable the add on process state code field.
					bool bFixedPS = (bool) GetStateValue("FixedProcessState");
					if (bFixedPS)
					{
						EditBox ebAddOnProcessState = (EditBox)FindControl("ebAddOnState");
						if (ebAddOnProcessState != null)
						{
							ebAddOnProcessState.Enabled = false;
						}
					}
				}
			}
			return rs;
		}
		/// <summary>
		/// This is the OnSaveHearingType function.
		/// This function loads the add-on process state and the
		/// add-on condition formula into the CaseHearingType object,
		/// validates the page controls and, for a new hearing type,
		/// checks whether a hearing type with the same type and name
		/// already exists. It then saves the time schedule and adds
		/// or updates the hearing type before closing the view.
		/// </summary>
		/// <returns> <see cref="Result">Result</see></returns>
		public Result OnSaveHearingType()
		{
			Result rs = Result.Success;
			try 
			{
				ICaseHearingType oHearingType = (ICaseHearingType)CompList.GetByID(m_HEARINGTYPE);
				if(oHearingType != null)
				{
					#region Load Add On Case ProcessState
					string sAddOnProcessState = (string)GetControlValue("ebAddOnState");
					// This assumes the control returns a non-null string; an empty box clears the
					// add-on state rather than keeping the old one.
					if (sAddOnProcessState.Length>0)
					{
						oHearingType.AddOnProcessState.Code = sAddOnProcessState;
						oHearingType.AddOnProcessState.CaseType.CaseTypeKey = oHearingType.CaseType.CaseTypeKey;//Comes from state
						rs = oHearingType.AddOnProcessState.Load();
					}
					else
					{
						oHearingType.AddOnProcessState.Clear();
					}
					#endregion
					#region Load Add-On Condition Formula
					string sCondFormulaName;
					sCondFormulaName = (string)GetControlValue("ebCondFormula");
					if (sCondFormulaName.Length>0)
					{
						oHearingType.AddOnConditionFormula.HandlerDisplayName = sCondFormulaName;
						oHearingType.AddOnConditionFormula.Event.ProductFamilyName = "CDR.CodeEnforcement";
						oHearingType.AddOnConditionFormula.Event.BusinessObjectName = "Case";
						oHearingType.AddOnConditionFormula.Event.Name = "AddOnCondition";
						// With += an earlier add-on state failure is kept, so the formula is only
						// loaded when both lookups succeed.
						rs += oHearingType.AddOnConditionFormula.Event.LoadByID();
						if (rs.IsSuccess)
						{
							rs += oHearingType.AddOnConditionFormula.LoadByID();
						}
					}
					else
					{
						oHearingType.AddOnConditionFormula.Clear();
					}
					#endregion
					// A validation failure returns the current result, which may be Success,
					// without saving anything.
					if (!ValidatePageControls())
					{
						return rs;
					}
					//Check hearing type name uniqueness						
					if(rs.IsSuccess)
					{
						// The duplicate check runs only for new hearing types; an edit can never
						// collide because its code field is disabled.
						if (oHearingType.HearingTypeKey <= 1)
						{
								ICaseHearingTypeCollection collHearingType = (ICaseHearingTypeCollection)NewComponent(m_Moniker_HearingTypeCollection, CurrentUser);
								if(collHearingType != null)
								{
										int nCaseTypeKey = Converter.CastToInt(GetStateValue("CaseTypeKey"));
										collHearingType.CaseType = nCaseTypeKey;
										rs = collHearingType.Load();
										// NoDataFound counts as success but means there is nothing
										// to compare against, so the loop is skipped.
										if (rs.IsSuccess && rs.Code != Result.NoDataFound.Code)
										{
											foreach(ICaseHearingType oCurrentHearingType in collHearingType)
											{
												// A duplicate means the same code and the same
												// description; the same code with a different name
												// is allowed.
												if ((oCurrentHearingType.HearingType == oHearingType.HearingType) &&
													(oCurrentHearingType.Description == oHearingType.Description))
												{
													string sMsg= "The record with the same hearing type and name already exists.";
													rs = OpenMessageBox(sMsg);
													//dupliacte record
													return rs;
												}
											}
										}
							}
						}
						// The time schedule child applet is validated and saved first, because its
						// primary key is written onto the hearing type before the add or update.
						rs = SaveTimeSchedule();
						if(rs.IsSuccess)
						{
							oHearingType.TimeSchedule.TimeScheduleKey = GetTimeScheduleKey();
							int nHearingTypeKey = oHearingType.HearingTypeKey;
							if(nHearingTypeKey > 1)
							{
								// Only updates process child collections recursively; adds are not
								// recursive.
								oHearingType.ProcessCollectionsRecursively = true;
								rs = UpdateCaseHearingType(oHearingType);
							}
							else
							{
								oHearingType.ProcessCollectionsRecursively = false;
								rs = AddCaseHearingType(oHearingType);
							}

                            if(rs.IsSuccess)
							{
								bool bFixedPS = (bool) GetStateValue("FixedProcessState");
								// Unless the process state is fixed, 1 ("none") is passed back to
								// the parent view.
								int nCurrentPSKey = 1;
								if (bFixedPS && oHearingType.AddOnProcessState!=null)
								{
									nCurrentPSKey = oHearingType.AddOnProcessState.ProcessStateKey;
								}
                                rs = CloseModalView(true, oHearingType.CaseType.CaseTypeKey, nCurrentPSKey);
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			
			return rs;
		}

        /// <summary>
        /// Creates Hearing type validation access group based for a hearing type. Not automatically done by the OOTB code.   
        /// </summary>
        /// <param name="nParentGroupKey">The Parent group key.</param>
        /// <param name="nSourceGroupKey">The source group key the new group.</param>
        /// <param name="sGroupName">The new group group name.</param>
        /// <returns><see cref="Result">Result</see></returns>
        private Result AddTypeAccessGroup(int nParentGroupKey, int nSourceGroupKey, string sGroupName) 
        {
            Result rs = Result.Success;

            try 
            {
                // A new access group is created under the given parent and is then filled with a
                // copy of the items and links of the source group.
                Welririx.Core.AccessControl.IAccessGroup oNewAccessGroup = (Welririx.Core.AccessControl.IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");

                if (oNewAccessGroup != null) 
                {                    
                    int intNewGrpKey = 0;
                    
                    // Get the access group information
                    oNewAccessGroup.AccessGroupParent.AccessGroupKey = nParentGroupKey;
                    rs += ((IComponent)oNewAccessGroup.AccessGroupParent).LoadByKey();

                    // No group is added when the parent group key does not load, including when
                    // nothing is found.
                    if (rs.IsSuccess && !rs.IsNoDataFound) 
                    {                        
                        oNewAccessGroup.AccessGroupName = sGroupName;
                        oNewAccessGroup.SourceGroupKey = nSourceGroupKey;
						oNewAccessGroup.Display = true;  

                        // Insert the new access group
                        rs += oNewAccessGroup.addAccessGrp(ref intNewGrpKey);

                        if (rs.IsSuccess) 
                        {
                            Welririx.Core.AccessControl.IAccessGroupCollection oAccessGroupCollection = 
                                (Welririx.Core.AccessControl.IAccessGroupCollection)NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");                            
                            if (oAccessGroupCollection != null)
                            {                                          
                                int intCount = 0;                               
                                // Copy over the accessItem, accessLink from the Template group 
                                rs += oAccessGroupCollection.CopyGroups(nSourceGroupKey, oNewAccessGroup.AccessGroupKey, ref intCount);                                 
                            }                            
                        }
                    }
                }
            }
            catch(Exception e)
            {
                OpenErrorBox(e);
            }
            
            return rs;
        }

		/// <summary>
		/// Creates Hearing type validation access group based for a hearing type. Not automatically done by the OOTB code.   
		/// </summary>
		/// <param name="oHearingType">The hearing type object.</param>
		/// <returns><see cref="Result">Result</see></returns>
		public Result CreateHearingTypeAccessGroup(ICaseHearingType oHearingType)
		{
			try
			{
				return CreateHearingTypeAccessGroup(ref oHearingType);
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return Result.Success;
		}

        /// <summary>
        /// Creates Hearing type validation access group based for a hearing type. Not automatically done by the OOTB code.   
        /// </summary>
        /// <param name="oHearingType">Reference to the hearing type object.</param>
        /// <returns><see cref="Result">Result</see></returns>
        private Result CreateHearingTypeAccessGroup(ref ICaseHearingType oHearingType) 
		{
            Result rs = Result.Success;

            try 
            {
                Result rsGroup = Result.Success;
                int nAccessId = 0;

				// If the case type collection hasnt been loaded, then, load the case type
				if (!oHearingType.CaseType.IsLoaded)
				{
					oHearingType.CaseType.LoadByKey();
				}

                //Check if the validation group already exists
                nAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/"+ oHearingType.CaseType.CaseType 
                    + "/Hearing/" + oHearingType.HearingType+"/" + oHearingType.HearingType, ref rsGroup);

                if (nAccessId == 0) // Doesnt exist so create a new one
                {
                    // Get the generic Access Group
                    int nAccessItemKey = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/"+ oHearingType.CaseType.CaseType + "/Hearing/Hearing", ref rsGroup);
                    if (rsGroup.IsSuccess && nAccessItemKey > 0) 
                    {
                        Welririx.Core.AccessControl.IAccessItem oAccessItem = (Welririx.Core.AccessControl.IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                        if (oAccessItem != null) 
                        {
                            oAccessItem.AccessId = nAccessItemKey;
                            oAccessItem.LoadByKey();
                            oAccessItem.AccessGroup.LoadByKey();
                            // create a new access group under the generic Access Group
                            rs = AddTypeAccessGroup(oAccessItem.AccessGroup.AccessGroupKey, m_HearingTypeSourceAccessGroupKey, oHearingType.HearingType);
                        }
                    }
                }            
            }
            catch(Exception)
            {
                throw;
            }
            
            return rs;
        }
        /// <summary>
		/// This is the AddCaseHearingType function.
		/// This function will begin a transaction and attempt to add the
		/// CaseHearingType object to the database and create its access group.
		/// If successful, the transaction will be committed.
		/// If not, the transaction will be rolled back.
		/// </summary>
		/// <param name="oType">This variable contains the CaseHearingType object 
		/// that will be added to the database.</param>
		/// <returns> <see cref="Result">Result</see></returns>
		public Result AddCaseHearingType(ICaseHearingType oType)
		{
			Result rs = Result.Success;

			try 
			{
				if (oType != null)
				{
					// The record insert and the access group creation share one transaction, so a
					// failure in either one rolls back both.
					rs = oType.BeginTransaction("Add Hearing Type");

					if (rs.IsSuccess)
					{
						rs = oType.Add();
					}
				
					//Create a validation access group in the Access Control tree
					if(rs.IsSuccess)
					{
						rs += CreateHearingTypeAccessGroup(ref oType);
					}

					if (rs.IsSuccess)
					{
						rs += oType.CommitTransaction("Add Hearing Type");
					}
					else
					{
						rs += oType.RollBackTransaction("Add Hearing Type");
					}
				}
			}
			catch(Exception e)
			{
				// If BeginTransaction itself threw, this rollback runs with no transaction open;
				// if oType is null no exception can reach here.
				rs += oType.RollBackTransaction("Add Hearing Type");
				OpenErrorBox(e);
			}

			return rs;
		}

		/// <summary>
		/// This is the UpdateCaseHearingType function.
		/// This function will call the update() function of the 
		/// hearing type object held by the applet to update the database with
		/// the new data.
		/// </summary>
		/// <param name="oType">The CaseHearingType object to update.</param>
		/// <returns> <see cref="Result">Result</see></returns>
		public Result UpdateCaseHearingType(ICaseHearingType oType)
		{
			Result rs = Result.Success;

			try 
			{
				// The update uses the hearing type held in the component list, not oType;
				// OnSaveHearingType passes that same object.
				ICaseHearingType oHearingType = (ICaseHearingType)CompList.GetByID(m_HEARINGTYPE);
				if(oHearingType != null)
				{
					rs = oHearingType.Update();
				}			
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return rs;
		}
		/// <summary>
		/// Function is called by UserActionDataRow when user clicks the Close
		/// button in the screen. 
		/// Here we call the functions that are required to close the view.
		/// </summary>
		/// <returns> <see cref="Result">Result</see></returns>
		public Result OnCloseHearingType()
		{
			return CloseModalView();
		}

		#region time schedule item
		/// <summary>
		/// This function persist changes to the Time Schedule Item
		/// </summary>
		/// <returns><see cref="Result">Result</see></returns>
		private Result SaveTimeSchedule()
		{
			Result rs = Result.Success;
		
			try
			{			
				//get TimeScheduling controls and validate
				VisualDelegate oChildView = FindChild("Welririx.Resources.TimeSchedulingApplet");
				if(oChildView != null)
				{
					// Passes false to OnValidate and returns the child's result; if the time
					// schedule child is missing, this returns Success.
					return CallChildApplet (oChildView, "OnValidate", new object[1]{false});
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			
			return rs;
		}
		/// <summary>
		/// This function grabs the time Schedule Key from the applet.
		/// </summary>
		/// <returns> int.  Time Schedule Key</returns>
		private int GetTimeScheduleKey()
		{
			int retVal = 0;
			Result rs = Result.Success;
			try
			{
				//get TimeScheduling Primary Key
				VisualDelegate oChildView = FindChild("Welririx.Resources.TimeSchedulingApplet");
				if(oChildView != null)
				{
					object oKey = GetDelegateProperty (oChildView, "PrimaryKey");
					if(oKey != null)
					{
						// Returns 0 when the child or its key is missing, and that 0 is then
						// stored as the time schedule key.
						retVal = (int) oKey;
					}
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return retVal;
		}
		#endregion
		#region Popup Functions
        /// <summary>
        /// This is the OnProcessStatePopup function
        /// This function pops up a process state popup applet
        /// so the user can select a process state.
        /// </summary>
        /// <returns><see cref="Result">Result</see></returns>
        public Result OnProcessStatePopup()
        {
            Result rs = Result.Success;

            object oCaseTypeKey = GetStateValue("CaseTypeKey");
            // The process state popup is only offered once a case type key is in state; otherwise
            // the call does nothing.
            if (oCaseTypeKey!=null)
			{
				rs = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(OnHearingTypeAddOnPopupClosed), true, oCaseTypeKey);
			}
            return rs;
        }

        /// <summary>
        /// This function is an EventDelegate for when the process state popup window
        /// closes.  This function will then set the process state code
        /// in the add-on state field to the process state code that was 
        /// selected in the popup.
        /// </summary>
        /// <param name="info"><see cref="Result">Result</see></param>
        /// <returns><see cref="Result">Result</see></returns>
        public Result OnHearingTypeAddOnPopupClosed(params object[] info)
        {
            Result rs = Result.Success;

            try 
            {
                string sCode = "";
                if (info != null && info.Length > 0 && info[0] is GridState) 
                {
                    GridState gs = info[0] as GridState;

                    if (gs != null && gs.SelectedRows.Count > 0) 
                    {
                        foreach (GridState.GridCell gc in gs.SelectedRows[0].Cells) 
                        {
                            // Only the first selected row is read, and the code is taken from the
                            // column bound to "CaseProcessState.Code".
                            if (gc.Column.ID != null && gc.Column.Bind.CompareTo("CaseProcessState.Code")==0) 
                            {
                                sCode = gc.Value.ToString();
                                break;
                            }
                        }
                    }
                    if (sCode != "")
                    {
                        rs = SetControlValue ("ebAddOnState", sCode);
                    }
                }
            }
            catch (Exception e) 
            {
                #region Log Error
                OpenErrorBox(e);
                #endregion
            }
            return rs;
        }
		#endregion
		#region PopupCode
		#region ConditionFormula
		/// <summary>
		/// This function opens a popup applet and gets a condition formula 
		/// </summary>
		/// <returns><see cref="Result">Result</see></returns>
		public Result OnConditionFormulaPopup()
        { 
            Result rs = Result.Success;
            rs = CallChildApplet	("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet", new EventDelegate(ConditionFormulaPopupClosed),
                                             true,"Welririx.CDR.CodeEnforcement.Case", "AddOnCondition",-1, "Formula Popup", 2906, 2908, 2907);
			return rs;

		}
		/// <summary>
		/// This function retrieves the condition formula name 
		/// </summary>
		/// <param name="val">The function arguments</param>
		/// <returns><see cref="Result">Result</see></returns>
		public Result ConditionFormulaPopupClosed(params object[] val)
		{  
			Result rs = Result.Success;
			try
			{  
				if(val != null && val.Length > 0 && val[0] is GridState)
				{
					GridState gs = val[0] as GridState;
					if(gs != null)
					{
						if(gs.SelectedKey != null)
						{
							// int.Parse throws on a key that is not numeric, and the exception is
							// shown by the catch block; keys of 1 or less are ignored as "no
							// selection".
							int nFeeCalcID = int.Parse(gs.SelectedKey.ToString());
							if(nFeeCalcID > 1)
							{
								ICaseHearingType oCaseFeeSetup = (ICaseHearingType)CompList.GetByID(m_HEARINGTYPE);
								if (oCaseFeeSetup != null)
								{
									oCaseFeeSetup.AddOnConditionFormula.HandlerKey = nFeeCalcID;
								}
								// This assumes the selected key comes with a selected row that has
								// a "FormulaName" column.
								rs = SetControlValue("ebCondFormula", gs.SelectedRows[0].Cells.GetByInternalColumnID("FormulaName").Value);	
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox (e);
			}
			return rs;
		}
		#endregion
		#endregion
	}
}
