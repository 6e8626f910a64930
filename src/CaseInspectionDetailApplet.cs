using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
    // --------------------------------------------------------------------------------------------
	public class CaseInspectionDetailApplet : ChildVisualApplet
	{
		// ---------------------------------------------------------------------
		#region Constants and data members
		// ---------------------------------------------------------------------
		/// <summary>
		/// The process state tree identifier.
		/// </summary>
		private const	string				m_PROCESSMANAGER_TREE_ID			= "trProcessManagerTree";

		/// <summary>
		/// Name of Create Page Title page.
		/// </summary>
		private const string	m_CREATEPAGETITLE = "Create Inspection Detail Type Page";

		/// <summary>
		/// Name of Edit Page Title page.
		/// </summary>
		private const string	m_EDITPAGETITLE = "Edit Inspection Detail Type Page";

		/// <summary>
		/// Inspection Detail dataset identifier.
		/// </summary>
		private const	string				m_CaseDetail			= "InspectionewDetail";
		/// <summary>
		/// Inspection Detail Collection dataset identifier.
		/// </summary>
		private const	string				m_CaseDetails			= "InspectionDetails";
		/// <summary>
		/// Dialog title
		/// </summary>
		private const	string				DialogTitle			= "Inspection Details";
		/// <summary>
		/// Condition/Formula edit box identifier.
		/// </summary>
		private const string				FeeCalcPopupTitle	= "Formula Popup";

		/// <summary>
		/// Name of Inspection Type Collection object.
		/// </summary>
		private const	string	m_INSPECTIONDETAILTYPECOLLECTION_ID		= "InspectionDetailTypes";

		/// <summary>
		/// Name of Inspection Type object.
		/// </summary>
		private const	string	m_INSPECTIONDETAILTYPE_ID				= "InspectionDetailType";
		
		/// <summary>
		/// Indicates whether user is adding a new Inspection Detail type or editing existing.
		/// </summary>
		private const string	m_IsNew			= "IsNew";

		/// <summary>
		/// The creation of a custom detail page for an inspection type may require a prefix to be prepended to it's
		/// class name. This state variable retains a value of this prefix.
		/// </summary>
		private const string	m_CLASSNAME		= "ClassName";

		/// <summary>
		/// The applet relative URI for the CaseInspectionDetailsAddOn page.
		/// </summary>
		private const string InspectionDetailEditPage						= "/CaseInspectionDetailsAddOn.aspx";

		/// <summary>
		/// The moniker of a DetailPageWizard
		/// </summary>
		private const string DetailPageWizardAppletMoniker					= "Welririx.CDR.CodeEnforcement.CaseInspectionDetailWiz";
		/// <summary>
		/// The moniker of the familiar Fee Calc popup
		/// </summary>
		private const string FeeCalcPopupAppletMoniker						= "Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet";
		/// <summary>
		/// The mnkr
		/// </summary>
		private const string PageEditorAppletMoniker						= "Welririx.Content.Editor.PageEditorApplet";
		/// <summary>
		/// Process State popup moniker.
		/// </summary>
		private const string ProcessStatePopupAppletMoniker					= "Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet";
		/// <summary>
		/// Inspection Detail popup moniker.
		/// </summary>
		private const string InspectionDetailPopupAppletMoniker				= "Welririx.CDR.CodeEnforcement.CaseInspectionDetailsPopupApplet";
		/// <summary>
		/// Inspection type popup moniker.
		/// </summary>
		private const string InspectionTypePopupAppletMoniker				= "Welririx.CDR.CodeEnforcement.CaseInspectionTypePopupApplet";

		/// <summary>
		/// Condition Formula edit box ID in CaseInspectionDetailsAddOn.aspx.
		/// </summary>
		private const	string ConditionFormulaEditBoxID						= "ebConditionFormula";
		/// <summary>
		/// Detail page edit box ID in CaseInspectionDetailsAddOn.aspx.
		/// </summary>
		private const	string DetailPageEditBoxID							= "DetailPageEditBox";
		/// <summary>
		/// Inspection Detail Page edit box ID
		/// </summary>
		private const	string PagePathEditBoxID							= "PagePathEditBox";

		/// <summary>
		/// Component name for Code Enforcement object.
		/// </summary>
		private const	string CodeEnforcementApplicationMoniker			= "Welririx.CDR.CodeEnforcement.Case";

		/// <summary>
		/// Welririx.CDR.CodeEnforcement.InspectionDetail definition
		/// </summary>
		private const	string InspectionDetailMoniker						= "Welririx.CDR.CodeEnforcement.InspectionDetail";

		private const	string InspectionTypeClassExtension					= ".CDR.CodeEnforcement.InspectionType";

		/// <summary>
		/// Name of Inspection Type object.
		/// </summary>
		private const string InspectionTypeMoniker							= "Welririx.CDR.CodeEnforcement.InspectionType";

		#endregion Constants and data members
		
		// =========================================================================
		#region Constructors
		// =========================================================================

		/// <summary>
		/// Initializes a new instance of the <see cref="CaseInspectionDetailApplet"/> class.
		/// </summary>
		public CaseInspectionDetailApplet()
		{
		}

		#endregion Constructors
		
		// =========================================================================
		#region Properties
		// =========================================================================

		/// <summary>
		/// Gets name of session variable to hold client-side popup source line.
		/// </summary>
		/// <value>The session popup source name.</value>
		protected string SessionPopupSource
		{
			get
			{
				// The key carries the instance id so two instances in one session keep separate
				// popup sources; instance "A1" stores under "A1_SOURCE".
				return VContext.InstanceId + "_SOURCE";
			}
		}

		#endregion Properties
		
		#region CaseInspectionDetailApplet Base Class Overrides
		// =========================================================================
		#region CaseInspectionDetailApplet Base Class Overrides
		// =========================================================================

		/// <summary>
		/// Gets list of state settings for which values should be automatically retrieved from state.
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result	result		= base.RetrieveStateSettings();

			return result;
		}
		
		/// <summary>
		/// Saves list of state settings to state.
		/// </summary>
		/// <param name="final">True if this is the final (stop) save; false if just a checkpoint</param>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}

		/// <summary>
		/// Cleanups this instance.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			// Every state key this applet writes is cleared here; a new key belongs in this list
			// so it does not carry into the next run.
			ClearStateValue("IsPageDeleted");
			ClearStateValue(m_IsNew);
			ClearStateValue(m_CLASSNAME);
			ClearStateValue("CurrentPage");
			ClearStateValue(SessionPopupSource);
		}

		/// <summary>
		/// Sets applet default values.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result	result	= Result.Success;

			try
			{
				result	= base.SetDefaultValues();

				// clear component list
				if (CompList != null)
				{
					// Cleared after the base defaults so the list holds only the fresh detail
					// added below.
					CompList.Clear();
				}

				//Create new instance...
				IInspectionDetail newIDetail											= (IInspectionDetail)ServerApplication.NewComponent(InspectionDetailMoniker, null, CurrentUser);
				// NewComponent may return null; then nothing is stored under m_CaseDetail.
				if (newIDetail != null)
				{
					CompList.Add(newIDetail,											m_CaseDetail);
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}
		#endregion CaseInspectionDetailApplet Base Class Overrides

		#endregion CaseInspectionDetailApplet Base Class Overrides
		
		// =========================================================================
		#region Events Handling

		private NavigationBar findNavBar(Control cont)
		{
			// If this is a Navigation Bar object, return it as such
			if (cont is NavigationBar) return cont as NavigationBar;
			
			// Search through all Controls contained by this object
			//  This is a "Depth-First" algorithm
			if (cont.HasControls())
			{
				// Children are searched in order and the first match is returned, so a bar nested
				// in an earlier child wins over a later sibling. Null means no bar anywhere below.
				for (int i = 0; i < cont.Controls.Count; i++)
				{
					NavigationBar result = findNavBar(cont.Controls[i]);
					if (result != null) {return result;}
				}
			}
			
			// Not found, return null
			return null;
		}

		/// <summary>
		/// Initiates the inspection detail editor.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		public Result InitView(object parameters)
		{
			Result result = Result.Success;
			// Reset on every open so a page removal flagged in an earlier run is not acted on at
			// save. OnSaveDetailType casts this value to bool, so it must be set before any save.
			SaveStateValue("IsPageDeleted", false);
			try 
			{
				// check the number of parameters
				if ((parameters as ArrayList).Count == 3) 
				{
					// Expects an ArrayList of exactly three items: collection, detail type and
					// mode string. Any other count leaves the editor unopened and returns Success.
					// A non-ArrayList argument ends in the error box.
					IInspectionDetailTypeCollection	lcomInspectionDetailTypes = (IInspectionDetailTypeCollection)(parameters as ArrayList)[0];
					IInspectionDetailType			lcomInspectionDetailType  = (IInspectionDetailType)(parameters as ArrayList)[1];
						
					// Add Collection, Inspection Detail Type and variables to component list
					CompList.Add(lcomInspectionDetailTypes,		m_INSPECTIONDETAILTYPECOLLECTION_ID);
					CompList.Add(lcomInspectionDetailType,		m_INSPECTIONDETAILTYPE_ID);

					// Set state value for applet, indicates Add or Edit
					if ((string)(parameters as ArrayList)[2] ==  "Add")
					{
						// Only the exact, case-sensitive "Add" marks a new type; any other string
						// means edit. Cancel and save cast this value to bool, so InitView must
						// run first.
						SaveStateValue(m_IsNew,							true);
					}
					else
					{
						SaveStateValue(m_IsNew,							false);
					}

					//Opens the inspection detail editor
					result	= OpenModalWindow(PagePath + InspectionDetailEditPage, 740, 361, DialogTitle);
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// Handles any initial load events
		/// </summary>
		protected override Result InitialLoad()
		{
			Result			result			= Result.Success;
			result	= base.InitialLoad();
			
			if (result.IsSuccess)
			{
				// CurrentPage is set by GetDetailTypeAccessGroupName. Only the access group page
				// gets its own initial load.
				if(GetStateValue("CurrentPage") is string)
				{
					string strCurrentPage = (string)GetStateValue("CurrentPage");
					// Determine which page to do the initial load on
					if( strCurrentPage.CompareTo("CaseInspectionDetailAccessGroup.aspx") == 0 )
					{
						result = InitialLoadAccessGroup();
					}
				}
			}
			
			return result;
		}

		/// <summary>
		/// Initial Load of the Task Items
		/// </summary>
		private Result InitialLoadAccessGroup()
		{
			Result result = Result.Success;
			PerformToWindow			= true;
			return result;
		}

		/// <summary>
		/// Opens the inspection detail search applet
		/// </summary>
		public Result OnTest()
		{
			Result result	= Result.Success;
			result	= CallChildApplet(InspectionDetailPopupAppletMoniker);
			return result;
		}

		/// <summary>
		/// Opens the agency page wizard to create custom inspection detail page
		/// </summary>
		public void OnPage()
		{
			// retrieve the save Workflow Task
			IInspectionDetailType lcomInspectionDetailType				= (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);

			// open the detail page wizard
			CallChildApplet(DetailPageWizardAppletMoniker, new EventDelegate(InspectionDetailWizardClosed), new object[] { lcomInspectionDetailType });
		}

		/// <summary>
		/// Handles the <see cref="E:InspectionDetailWizardClosed"/> event.
		/// </summary>
		/// <param name="val">The val.</param>
		public Result InspectionDetailWizardClosed(params object[] val)
		{
			Result result	= Result.Success;

			// these values will be received from the agency page wizard
			if (val != null)
			{
				if (val.Length > 1)
				{
					// The wizard returns a class name and an int flag. With flag 4 (remove) the
					// removed name (the third value) is kept in state and the page is marked
					// deleted. The returned name is written to the type.
					IInspectionDetailType		lcomInspectionDetailType		= (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);
					//Check that inspection detail is real
					if (lcomInspectionDetailType != null)
					{
						//Check the value of the busy flag returned by the wizard
						if((int)val[1] == 4)
						{
							// remember that the custom page has been removed
							SaveStateValue("IsPageDeleted",			true);

							// if custom inspection page has been removed, we may no longer need the class prefix
							SaveStateValue(m_CLASSNAME,				val[2] as string);
						}
						// retain value for page class name
						lcomInspectionDetailType.ClassName		= (string)val[0];
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Called when [record result cancel].
		/// </summary>
		public void OnRecordResultCancel()
		{
			// The list is emptied before closing so nothing from this edit survives. IsNew chooses
			// modal or plain close.
			CompList.Clear();
			if ((bool)GetStateValue(m_IsNew))
			{
				CloseModalView();
			}
			else
			{
				CloseView();
			}
		}

		/// <summary>
		/// Opens the process state popup.
		/// </summary>
		public Result ProcessStatePopup()
		{
			Result					result			= Result.Success;

			// Retrieve Code Enforcement type for filtering
			int ceType						= 0;

			// ceType stays 0 when no detail type is loaded, and that 0 is passed to the popup.
			IInspectionDetailType	ldosInspectionDetailType	= (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);
			if (ldosInspectionDetailType != null)
			{
				IInspectionType ceInspectionType	= (IInspectionType)NewComponent(InspectionTypeMoniker);
				ceInspectionType.PrimaryKey			= ldosInspectionDetailType.InspectionType.PrimaryKey;

				result								+= ceInspectionType.LoadByKey();

				ceType								= ceInspectionType.CaseType.CaseTypeKey;
			}

			// Call process popup passing view id
			VContext.Session[SessionPopupSource]								= VContext.SourceID;
			// DetailsAddOnPopupClosed writes the selected key back to the source id stored just
			// above, so it must be stored before the popup opens.
			result																= CallChildApplet(ProcessStatePopupAppletMoniker, new EventDelegate(DetailsAddOnPopupClosed), new object[] { true, ceType });

			return result;
		}

		/// <summary>
		/// Called when [inspection type popup].
		/// </summary>
		public Result OnInspectionTypePopup()
		{
			Result result				= Result.Success;

			// The detail type is dereferenced without a null check, so InitView must already have
			// stored it.
			IInspectionDetailType		ldosInspectionDetailType				= (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);

			// Call inspection detail popup passing inspection and process state.
			VContext.Session[SessionPopupSource]								= VContext.SourceID;
			// Arguments are true, the case type key, then the add-on process state key.
			result																= CallChildApplet(InspectionTypePopupAppletMoniker
																											,	new EventDelegate(OnInspectionTypePopupClosed)
																											,	new object[] { true
																															,	ldosInspectionDetailType.InspectionType.CaseType.PrimaryKey
																															,	ldosInspectionDetailType.InspectionType.AddOnProcessState.ProcessStateKey });
			return result;
		}

		/// <summary>
		/// Removes the Agency page extension.
		/// </summary>
		/// <param name="pageClass">The page class.</param>
		[Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.", false)]
		private Result RemoveAgencyPageExtension(string pageClass)
		{
			// Returns Success and does nothing else. OnSaveDetailType still calls it, so removing
			// it means removing that call too.
			Result result												= Result.Success;

			return result;
		}

		/// <summary>
		/// Called when [inspection type popup closed].
		/// </summary>
		/// <param name="info">The info.</param>
		public Result OnInspectionTypePopupClosed(params object[] info)
		{
			Result result													= Result.Success;
			// Acts only on a GridState result with a stored source; anything else returns Success
			// untouched.
			if( info != null && info.Length > 0 
					&& info[0] is GridState && VContext.Session[SessionPopupSource] != null )
			{
				// The source is read and then removed, so a later popup close cannot write to this
				// control again.
				string	sessionPopupSource									= (string)VContext.Session[SessionPopupSource];

				// Leave the room
				VContext.Session.Remove(SessionPopupSource);

				GridState popupState										= info[0] as GridState;
				if( popupState != null && popupState.SelectedRows.Count > 0 )
				{
					// Obtain return values from popup state
					foreach( GridState.GridRow row in popupState.SelectedRows )
					{
						foreach( GridState.GridCell cell in row.Cells )
						{
							if( cell.Column.ID != null )
							{
								// Code and ApplicationNumber both write to the same source
								// control. If both columns are selected, the later cell wins.
								if( cell.Column.Bind.CompareTo("InspectionType.Code") == 0 )
								{
									// found a selected a inspection type code
									result										+= SetControlValue(sessionPopupSource, cell.Value.ToString());
								}
								else if( cell.Column.Bind.CompareTo("InspectionType.CaseInspTypeKey") == 0 )
								{
									// retrieve inspection type key
									int inspectionTypeKey					= int.Parse(cell.Value.ToString());
									// The cell value must parse as an int or int.Parse throws.
									// Keys of 0 and 1 are ignored; only keys above 1 reload the
									// inspection type.
									if( inspectionTypeKey > 1)
									{
										// found a selected inspection key
										IInspectionDetailType newIDetail	= (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);
										if ( newIDetail != null )
										{
											newIDetail.InspectionType.CaseInspTypeKey	= inspectionTypeKey;

											result								+= newIDetail.InspectionType.LoadByKey();
										}
									}
								}
								else if( cell.Column.Bind.CompareTo("CodeEnforcementApplication.ApplicationNumber") == 0 )
								{
									result										+= SetControlValue(sessionPopupSource, cell.Value.ToString());
								}
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Called when process state or intake detail popup closed.
		/// </summary>
		/// <param name="info">The info.</param>
		public Result DetailsAddOnPopupClosed(params object[] info)
		{
			if(	info != null && info.Length > 0 
				&& info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				string	sessionPopupSource	= (string)VContext.Session[SessionPopupSource];

				// Leave the room
				VContext.Session.Remove(SessionPopupSource);

				GridState popupState		= info[0] as GridState;
				// popupState cannot be null here because the "is" check above already passed.
				if(popupState.SelectedKey != null)
				{
					return SetControlValue(sessionPopupSource, Converter.CastToString(popupState.SelectedKey));
				}
			}

			return Result.Success;
		}

		/// <summary>
		/// Called when detail condition/formula popup was closed.
		/// </summary>
		/// <param name="val">The val.</param>
		public Result DetailConditionFormulaPopupClosed(params object[] val)
		{
			string					sessionPopupSource	= "";

			IInspectionDetailType detailType						= (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);
			// The source is removed even when no selection comes back, so a cancelled popup also
			// clears it.
			if (VContext.Session[SessionPopupSource] != null)
			{
				sessionPopupSource	= (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}

			if( val != null && val.Length > 0 && val[0] is GridState )
			{
				GridState popupState	= val[0] as GridState;
				if(	popupState != null && popupState.SelectedKey != null)
				{
					int	keyValue		= int.Parse(popupState.SelectedKey.ToString());

					// Keys of 1 or less are not stored, but the display name below is still
					// written to the control.
					if( keyValue > 1 && detailType != null )
					{
						detailType.AddOnConditionFormula.HandlerKey								= keyValue;
					}

					//Populate controls here
					if (sessionPopupSource != null)
					{
						// Assumes at least one selected row with a "dispName" cell.
						return	SetControlValue(sessionPopupSource, popupState.SelectedRows[0].Cells["dispName"].Value.ToString());
					}
				}
			}

			return Result.Success;
		}

		/// <summary>
		/// Opens the detail condition/formula popup.
		/// </summary>
		public Result OnDetailConditionFormulaPopup()
		{
			Result result						= Result.Success;

			VContext.Session[SessionPopupSource]= VContext.SourceID;
													// source
													// HandlerClass						HandlerId	Description	Title				cfKey	caseTypeId	processId	invKey
			result								= CallChildApplet(FeeCalcPopupAppletMoniker
																		,	new EventDelegate(DetailConditionFormulaPopupClosed)
																		,	new object[] {	true
																							,	CodeEnforcementApplicationMoniker
																							,	"AddOnCondition"
																							,	-1
																							,	FeeCalcPopupTitle
																							,	0
																							,	0
																							,	0 });
			return result;
		}

		/// <summary>
		/// Called when [save detail type].
		/// </summary>
		public Result OnSaveDetailType()
		{
			Result result		= Result.Success;

			if (ValidatePageControls()) 
			{
				// New types are not saved here. OnSaveDetailAccessGroup adds them only after their
				// access group exists.
				if ((bool)GetStateValue(m_IsNew))
				{
					// For a new workflow task, just pass back the component and task type.  It will be saved in the access group
					// page when the page is closed.
					CloseModalView("GetDetailTypeAccessGroupName", false);
				}
				else
				{
					// retrieve the saved Workflow Task
					IInspectionDetailType detailType			= (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);			

					if( detailType != null )
					{
						try
						{
							// Empty formula text clears the formula. Otherwise the formula is
							// looked up by the display name just set.
							string eventHandler					= (string)(GetControlValue(ConditionFormulaEditBoxID));
							detailType.AddOnConditionFormula.HandlerDisplayName
																= eventHandler;
							// load the key?
							if (eventHandler.Length == 0)
							{
								detailType.AddOnConditionFormula.Clear();
							}
							else
							{
								result							= detailType.AddOnConditionFormula.LoadByID();
							}
												
							// detail type transaction processing
							result								+= detailType.BeginTransaction();
							result								+= detailType.Update();
							
							// decide whether to deal with the Agency Page Extension
							if(result.IsSuccess)
							{
								// Commit only follows a successful update; any failure rolls the
								// transaction back.
								result	+= detailType.CommitTransaction();

								// The page extension step runs only after a commit, and only when
								// the page box is empty and the wizard flagged a removal.
								string pagePath					= (string)(GetControlValue(DetailPageEditBoxID));
								if( pagePath.Length == 0 && (bool)GetStateValue("IsPageDeleted"))
								{
									// retrieve the Agency Page class, typically: "Welririx.Workflow.AgencyPages.CDR_WebAppTesting.PermitPage"
									RemoveAgencyPageExtension((string)GetStateValue(m_CLASSNAME));
								}
							}
							else
							{
								result							+= detailType.RollBackTransaction();
							}

							// Determine whether the task type is a default type (i.e., Access ID <= 1)
							if (detailType.AccessItem.AccessId <= 1)
							{
								// Existing types with AccessId 0 or 1 go through the same naming
								// step as new ones, so they get their own group on this save.
								result							+= CloseModalView("GetDetailTypeAccessGroupName", false);
							}
							else
							{
								result							+= CloseModalView();
							}
						}
						catch (Exception exc)
						{
							OpenErrorBox(exc);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Used to name the Access Group for a new Workflow Task
		/// </summary>
		public Result GetDetailTypeAccessGroupName()
		{
			Result result			= Result.Success;

			// get the Workflow Task 
			IInspectionDetailType detailType	= (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);

			// if there is one
			if( detailType != null )
			{
				// set the Access Group Name to be the same as the Workflow Task Type Description
				if (detailType.Description.Length > detailType.AccessItem.AccessNameColumnLength)
				{
					// The name is truncated to the column length. A 60-character description with
					// length 50 keeps its first 50 characters.
					detailType.AccessItem.AccessName	= detailType.Description.Substring(0, detailType.AccessItem.AccessNameColumnLength);
				}
				else
				{
					detailType.AccessItem.AccessName	= detailType.Description;
				}
				
				// set the current page to the access group name entry page
				SaveStateValue("CurrentPage",  "CaseInspectionDetailAccessGroup.aspx");

				// Open the modal window to the access group configuration page
				result					= OpenModalWindow(PagePath + "/CaseInspectionDetailAccessGroup.aspx", 470, 211, "Access Group Name");
			}
			return result;
		}

		/// <summary>
		/// Called when [save detail access group].
		/// </summary>
		public Result OnSaveDetailAccessGroup() 
		{
			Result result							= Result.Success;


			// retrieve the save Workflow Task
			IInspectionDetailType	inspDetailType	= (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);				

			if( inspDetailType != null )
			{
				int nAccessId						= 0;
				Result hidden						= Result.Success;
				// This path must match the one built in CreateInspectionDetailTypeAccessGroup, or
				// the duplicate check and the lookup disagree. Case type "Zoning", code "INS1" and
				// name "Fence" give "CDR/Code Enforcement/Case
				// Types/Zoning/Inspection/INS1/Inspection Detail/Fence/Fence".
				nAccessId							= CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + inspDetailType.InspectionType.CaseType.CaseType +
																				  "/Inspection/" + inspDetailType.InspectionType.Code +
																				  "/Inspection Detail/" + inspDetailType.AccessItem.AccessName + "/" +
																				  inspDetailType.AccessItem.AccessName, ref hidden);
				// A nonzero id means the name is taken. Nothing is saved and the window stays
				// open.
				if (nAccessId > 0)
				{
					SetValidationMessage("ebAccessGroupName", "The access group name already exists for another inspection detail type for this inspection type.");
				}
				else
				{
					// The group is created before Add/Update so the type is saved with its new
					// AccessId.
					result						= CreateInspectionDetailTypeAccessGroup(ref inspDetailType);
					if (result.IsSuccess)
					{
						// determine our activity
						if ((bool)GetStateValue(m_IsNew))
						{
							// insert 
							inspDetailType.BeginTransaction();
							result				= inspDetailType.Add();

							if (result.IsSuccess)
							{
								// add to the collection and remove from list
								IInspectionDetailTypeCollection	inspDetailTypes
													= (IInspectionDetailTypeCollection)CompList.GetByID(m_INSPECTIONDETAILTYPECOLLECTION_ID);

								if (inspDetailTypes != null)
								{
									// Commit needs both the insert and the collection add to
									// succeed. On failure the window stays open.
									result			= inspDetailTypes.Add(inspDetailType);
									if (result.IsSuccess)
									{
										inspDetailType.CommitTransaction();
										CloseModalView();
									}
									else
									{
										inspDetailType.RollBackTransaction();
									}
								}
								else
								{
									// Without the collection the insert is rolled back.
									inspDetailType.RollBackTransaction();
								}
							}
							else
							{
								inspDetailType.RollBackTransaction();
							}
						}
						else
						{
							inspDetailType.BeginTransaction();
							result				= inspDetailType.Update();
							if (result.IsSuccess)
							{
								inspDetailType.CommitTransaction();
								CloseModalView();
							}
							else
							{
								inspDetailType.RollBackTransaction();
							}
						}
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Creates the inspection detail type access group.
		/// </summary>
		/// <param name="InspectionDetailType">Type of the inspection detail.</param>
		/// <returns>if successful, returns an applicable Result object; otherwise, return an 
		/// error Result object</returns>
		public Result CreateInspectionDetailTypeAccessGroup(IInspectionDetailType InspectionDetailType)
		{
			return CreateInspectionDetailTypeAccessGroup(ref InspectionDetailType);
		}

		/// <summary>
		/// Creates the inspection detail type access group by reference.
		/// </summary>
		/// <param name="InspectionDetailType">Type of the inspection detail.</param>
		/// <returns>if successful, returns an applicable Result object; otherwise, return an 
		/// error Result object</returns>
		private Result CreateInspectionDetailTypeAccessGroup(ref IInspectionDetailType InspectionDetailType)
		{
			Result result			= Result.Success;
			try
			{
				if (InspectionDetailType != null)
				{
					Result			hidden						= Result.Success;
					int				nAccessId					= 0;

					// load case type object
					InspectionDetailType.InspectionType.CaseType.LoadByKey();

					// find access group for inspection detail type
					nAccessId									= CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + InspectionDetailType.InspectionType.CaseType.CaseType +
																			"/Inspection/" + InspectionDetailType.InspectionType.Code +
																			"/Inspection Detail/" + InspectionDetailType.AccessItem.AccessName + "/" +
																			InspectionDetailType.AccessItem.AccessName, ref hidden);

					// new access group?
					if (nAccessId == 0)
					{
						// find inspection detail access group
						nAccessId								= CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + InspectionDetailType.InspectionType.CaseType.CaseType +
																			"/Inspection/" + InspectionDetailType.InspectionType.Code +
																			"/Inspection Detail/" + "Inspection Detail", ref hidden);

						// Reached only when the detail's own path has no group. If the shared
						// "Inspection Detail" group is missing too, nothing is created and Success
						// is returned, so the caller still saves the type.
						if (hidden.IsSuccess && nAccessId > 0)
						{
							// create a new access group using the inspection detail group as a template
							IAccessItem detailAccess			= (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
							if (detailAccess != null)
							{
								// load the parent access item
								int accessId					= 0;
								// The template item and its group are loaded only to learn the
								// parent group key.
								detailAccess.AccessId			= nAccessId;
								detailAccess.LoadByKey();
								detailAccess.AccessGroup.LoadByKey();
								// set the parent group for the new group - we'll determine its position upon group creation
								InspectionDetailType.AccessItem.AccessGroup.AccessGroupParent.AccessGroupKey		= detailAccess.AccessGroup.AccessGroupKey;

								result			+= InspectionDetailType.AccessItem.AccessGroup.AccessGroupParent.LoadByKey();
								// The parent must load with data; otherwise no group is created.
								if (result.IsSuccess && result.IsNoDataFound == false)
								{
									// create a new group and item
									InspectionDetailType.AccessItem.AccessGroup.AccessGroupName
																= InspectionDetailType.AccessItem.AccessName;
									// The same key is used as source group here and as copy source
									// below; change both together.
									InspectionDetailType.AccessItem.AccessGroup.SourceGroupKey = 2300;
									InspectionDetailType.AccessItem.AccessGroup.Display		= true;
									// addAccessGrp fills accessId, which becomes the type's
									// AccessId below.
									result			+= InspectionDetailType.AccessItem.AccessGroup.addAccessGrp(ref accessId);
									if (result.IsSuccess)
									{
										// get a reference to the real group and access id
										IAccessGroupCollection	groups	= (IAccessGroupCollection)NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");
										if (groups != null)
										{
											// copy all the groups from the initial group to the new group
											int				nItems		= 0;

											result			+= groups.CopyGroups(2300, InspectionDetailType.AccessItem.AccessGroup.AccessGroupKey, ref nItems);
										}
										InspectionDetailType.AccessItem.AccessId
																= accessId;
										InspectionDetailType.AccessItem.LoadByKey();
									}
								}
							}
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
		#endregion Events Handling
	}
}
