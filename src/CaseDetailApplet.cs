/*
 * Drives the dialogs that create or edit a case detail type. InitView stores the type collection,
 * the type and the Add or edit mode, then opens the add-on window. Lookup popups record the
 * calling control's id in the session, and their close handlers write the chosen value back to it.
 * Saving an existing type updates it in a transaction. A new type, or one with an access id of 1
 * or less, goes on to the access group page, whose save creates the group and then adds or updates
 * the type.
 */
using System;
using System.Collections;
using Welririx.UI.Web;
using Welririx.UI.Web.Events; 
using Welririx.UI.Web.Controls; 
using Welririx.Core;
using Welririx.Core.AccessControl;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Welririx.CDR.CodeEnforcement
{
#region APPLET

	/// <summary>
	/// Handlers pass their data to each other through CompList entries keyed by the constants below
	/// and through applet state values, so they depend on InitView having run first.
	/// </summary>
	public class CaseDetailApplet : ChildVisualApplet
	{
		#region Constants
		private const string m_PROCESSMANAGER_TREE_ID = "trProcessManagerTree";
		private const string m_CREATEPAGETITLE = "Create Case Type Detail Page";
		private const string m_EDITPAGETITLE = "Edit Case Type Detail Page";
		/// <summary>
		/// Key of the blank CaseDetail component that SetDefaultValues places in CompList.
		/// </summary>
		private const string m_CaseDetail = "Detail";
		private const string m_CaseDetails = "Details";
		/// <summary>
		/// CompList key for the type collection that InitView stores; OnSaveDetailAccessGroup adds
		/// a new type to it.
		/// </summary>
		private const string m_DETAILTYPECOLLECTION_ID = "CaseDetailTypes";
		/// <summary>
		/// CompList key for the case detail type being edited; nearly every handler fetches it by
		/// this id and does nothing if it is absent.
		/// </summary>
		private const string m_DETAILTYPE_ID = "CaseDetailType";
		/// <summary>
		/// State key: true when InitView got the mode "Add". It decides whether cancel uses
		/// CloseModalView or CloseView, and whether the access group save calls Add or Update.
		/// </summary>
		private const string m_IsNew = "IsNew";
		/// <summary>
		/// State key for the page class name; InitView sets it empty for a new type and to the
		/// type's ClassName otherwise.
		/// </summary>
		private const string m_CLASSNAME = "ClassName";
		#endregion

		public CaseDetailApplet()
		{
		}

		/// <summary>
		/// Session variable used for holding the popup window
		/// which caused the popup applet to retrieve.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				// Prefixing with the instance id keeps each applet instance's source control id
				// apart within the same session.
				return VContext.InstanceId + "_SOURCE";
			}
		}
		#region Dynamic State Values
		/// <summary>
		/// Kept in applet state, so it survives postbacks; an unset value reads as false. When
		/// true, DisableAddOn turns off the process state box.
		/// </summary>
		protected bool IsMileStone
		{
			get
			{
				if(GetStateValue("IsMileStone") != null)
					return (bool)GetStateValue("IsMileStone");
				else
					return false;
			}
			set
			{
				SaveStateValue("IsMileStone", value);
			}
		}
		#endregion

		#region Overridden Applet State Functions
		protected override Result RetrieveStateSettings()
		{
			Result retResult = base.RetrieveStateSettings();
			return retResult;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings (final);
		}

		/// <summary>
		/// Clears the state values set by InitView, CaseDetailWizardClosed and
		/// GetDetailTypeAccessGroupName, so the next use of the applet starts without them.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			ClearStateValue("IsPageDeleted");
			ClearStateValue(m_CLASSNAME);
			ClearStateValue(m_IsNew);
			ClearStateValue("CurrentPage");
		}

		/// <summary>
		/// Replaces whatever CompList held with one new CaseDetail component; an exception is shown
		/// in an error box and the base result is still returned.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			try
			{
				result = base.SetDefaultValues ();

				if(CompList != null)
				{
					CompList.Clear();
				}
				ICaseDetail detail= (ICaseDetail)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseDetail", null, CurrentUser);

				if (detail!=null)
				{
					CompList.Add(detail, m_CaseDetail);
				}
			}
			catch(Exception exc)
			{
				this.OpenErrorBox(exc);
			}

			return result;
		}
		#endregion

#region Disable SaveBtn
		
		#region DisableSaveButton
		
		/// <summary>
		/// Looks for the page stored in state under CaseDetailsPage, then its first top-level
		/// HtmlForm, then the first navigation bar inside that form. The Enable argument is passed
		/// unchanged as the flag of CmdSetInternalButtonDisabled.
		/// </summary>
		private void DisableSaveButton(bool Enable)
		{
			System.Web.UI.Page aPage = (System.Web.UI.Page)GetStateValue("CaseDetailsPage");

			if(aPage != null && aPage.Controls.Count > 0)
			{
				NavigationBar nb;
				System.Web.UI.HtmlControls.HtmlForm frm = null;
				// Only direct children of the page are checked for the form; findNavBar then
				// searches inside it.
				foreach(object o in aPage.Controls)
				{
					frm = o as System.Web.UI.HtmlControls.HtmlForm;
					if(frm != null)
						break;

				}
				if(frm != null)
				{
					nb = findNavBar(frm);
					if(nb != null)
					{
						Welririx.UI.Web.Controls.Button bt = null;
						// The first button of the Save predefined type is taken.
						foreach(Welririx.UI.Web.Controls.Button bButton in nb.Items)
						{
							if(bButton.PredefinedType == Welririx.UI.Web.Controls.Button.PredefinedButtons.Save)
							{
								bt = bButton;
								break;
							}
						}
						// The change is queued as a page command that names the bar nbDetail and
						// the button by its ID.
						Page.AddCommand(new CmdSetInternalButtonDisabled("nbDetail", bt.ID, Enable));
						
						
					}

				}
				//Find the Button Click and disable it:

			}
		}
		#endregion

		#region Find NavBar
		/// <summary>
		/// Depth-first search that checks a control before its children, in order, and returns the
		/// first NavigationBar found, or null when there is none.
		/// </summary>
		private NavigationBar findNavBar(Control cont)
		{
			if(cont is NavigationBar)
			{
				return cont as NavigationBar;
			}
			if(cont.HasControls())
			{
				for(int i = 0; i < cont.Controls.Count; i++)
				{
					NavigationBar nb = findNavBar(cont.Controls[i]);
					if(nb != null)
					{
						return nb;
					}
				}

			}
			return null;
		}
		#endregion
#endregion

		#region Event Functions
		/// <summary>
		/// vals must be an ArrayList of exactly three items: the type collection, the type, and a
		/// mode string. With any other count, nothing is stored, no window opens and Success is
		/// returned; a cast failure goes to the error box.
		/// </summary>
		public Result InitView(object vals, bool isMileStone)
		{
			Result res = Result.Success;

			// Reset on every open, so a page deletion reported by an earlier wizard run does not
			// carry over.
			SaveStateValue("IsPageDeleted", false);

			try
			{
				if(((ArrayList)vals).Count == 3)
				{
					ICaseDetailTypeCollection coll = (ICaseDetailTypeCollection)((ArrayList)vals)[0];
					ICaseDetailType type = (ICaseDetailType)((ArrayList)vals)[1];

					CompList.Add(coll, m_DETAILTYPECOLLECTION_ID);
					CompList.Add(type, m_DETAILTYPE_ID);

					// Only the exact string "Add" starts a new type; any other value is treated as
					// an edit of the given type.
					if((string)((ArrayList)vals)[2] == "Add")
					{
						SaveStateValue(m_CLASSNAME, "");
						SaveStateValue(m_IsNew, true);
					}
					else
					{
						SaveStateValue(m_CLASSNAME, type.ClassName);
						SaveStateValue(m_IsNew, false);
					}
					IsMileStone = isMileStone;
					res = OpenModalWindow(PagePath + "/CaseDetailsAddOn.aspx", 740, 396, "Case Details");

				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc); 
			}
			return res;
		}

		#region Overriden Events
		/// <summary>
		/// After a successful base load, runs InitialLoadAccessGroup when the current page is the
		/// access group page, then applies DisableAddOn on every load.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result = base.InitialLoad();

			if(result.IsSuccess)
			{
				// CurrentPage is set by GetDetailTypeAccessGroupName; when it is missing, only
				// DisableAddOn runs.
				object o = GetStateValue("CurrentPage");
				if(o is string)
				{
					string PageClass = (string)GetStateValue("CurrentPage");
					if(PageClass.CompareTo("CaseDetailAccessGroup.aspx") == 0)
						result = InitialLoadAccessGroup();
				}

				DisableAddOn();
			}

			return result;
		}
		#endregion

		#region DisableAddOn
		/// <summary>
		/// For milestone details, the process state box is disabled, and only if a control named
		/// ebProcessState is found.
		/// </summary>
		private Result DisableAddOn()
		{
			Result res = Result.Success;
			if(IsMileStone)
			{
				EditBox ebState = (EditBox)FindControl("ebProcessState");
				if(ebState != null)
					ebState.Enabled = false;
			}

			return res;
		}
		#endregion

		#region InitialLoadAccessGroup
		private Result InitialLoadAccessGroup()
		{
			Result res = Result.Success;

			PerformToWindow = true;
			return res;
		}
		#endregion

		#region OnTest
		public Result OnTest()
		{
			Result res = Result.Success;
			res = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseDetailsPopupApplet");
			return res;
		}
		#endregion

		#region OnPage
		/// <summary>
		/// Hands the current detail type to the wizard; its result comes back through
		/// CaseDetailWizardClosed.
		/// </summary>
		public void OnPage()
		{
			ICaseDetailType detail = (ICaseDetailType)CompList.GetByID(m_DETAILTYPE_ID);		
			CallChildApplet("Welririx.CDR.CodeEnforcement.CaseDetailWiz", new EventDelegate(CaseDetailWizardClosed), detail);
		}

		#region CaseDetailWizardClosed
		/// <summary>
		/// Needs at least two values: val[0] becomes the type's ClassName, and val[1] is an int
		/// code. When the code is 4, val[2] is also read and stored as the class name in state, and
		/// the page is marked deleted. For example, ("", 4, "X.aspx") sets ClassName to "" and
		/// saves "X.aspx".
		/// </summary>
		public Result CaseDetailWizardClosed(params object[] val)
		{
			Result res = Result.Success;

			if(val != null && val.Length > 1)
			{
				ICaseDetailType detail = (ICaseDetailType)CompList.GetByID(m_DETAILTYPE_ID);		

				if(detail != null)
				{
					if((int)val[1] == 4)
					{
						SaveStateValue("IsPageDeleted", true);
						SaveStateValue(m_CLASSNAME, (string)val[2]);

					}
					detail.ClassName = (string)val[0];
				}
			}
			return res;
		}
		#endregion

		#endregion

		#region OnTest
		
		/// <summary>
		/// Represents an event handler for the RecordResultCancel.
		/// </summary>
		public void OnRecordResultCancel()
		{
			// Components are dropped before closing. The IsNew state must have been set by
			// InitView, because the unboxing cast throws if the value is null.
			CompList.Clear();
			if((bool)GetStateValue(m_IsNew))
			{
				CloseModalView();
			}
			else
			{
				CloseView();	
			}
		}


		#endregion

		#region ProcessStatePopup
		/// <summary>
		/// Opens the process state lookup with true and the collection's case type (null when no
		/// collection is stored); the choice returns through DetailsAddOnPopupClosed.
		/// </summary>
		public Result ProcessStatePopup()
		{
			Result res = Result.Success;

			object[] vals = new object[2];
			vals[0] = true;

			ICaseDetailTypeCollection detailCollection = (ICaseDetailTypeCollection)CompList.GetByID(m_DETAILTYPECOLLECTION_ID);
			if(detailCollection != null)
			{
				vals[1] = detailCollection.CaseType;
			}

			// Records the control that raised the event so the close handler knows which control
			// to fill.
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			res = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(DetailsAddOnPopupClosed), vals);
		
			return res;
		}

		#endregion

		#region RemoveAgencyPageExtension
		[Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
			Result result = Result.Success;

			return result;
		}
		#endregion

		#region DetailsAddOnPopupClosed
		/// <summary>
		/// Acts only when the first argument is a GridState and a source id was recorded. The
		/// session entry is removed before the value is written, so a later popup cannot reuse it.
		/// The selected key is written as a string; otherwise Success is returned with no change.
		/// </summary>
		public Result DetailsAddOnPopupClosed(params object[] info)
		{
			if(info != null && info.Length > 0 && (info[0] is GridState))
			{
				if(VContext.Session[SessionPopupSource] != null)
				{
					string returnId = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);

					GridState gState = info[0] as GridState;

					if(gState.SelectedKey!=null)
					{
						return SetControlValue(returnId, Welririx.Core.Converter.CastToString(gState.SelectedKey));
					}
				}
			}
			return Result.Success;
		}
		#endregion

		#region DetailConditionFormulaPopupClosed
		/// <summary>
		/// The recorded source id is taken out of the session even if nothing was selected.
		/// </summary>
		public Result DetailConditionFormulaPopupClosed(params object[] val)
		{
			string ret_id = "";
			ICaseDetailType detail = (ICaseDetailType)CompList.GetByID(m_DETAILTYPE_ID);
			
			if(VContext.Session[SessionPopupSource] != null)
			{
				ret_id = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}

			if(val != null && val.Length > 0)
			{
				if(val[0] is GridState)
				{
					GridState gs = val[0] as GridState;
					
					if(gs != null && gs.SelectedKey != null)												
					{
						// The selected key must parse as an int; int.Parse throws on other text
						// and nothing here catches it.
						int detailKey = int.Parse(gs.SelectedKey.ToString());

						// For example, key 7 becomes the formula's HandlerKey, while key 1 or less
						// leaves it unchanged; the display name is still written in both cases.
						if(detailKey > 1)
						{
							if(detail != null)
							{
								detail.AddOnConditionFormula.HandlerKey = detailKey;
							}
						}

						if (ret_id != null)
						{
							// The text shown comes from the dispName cell of the first selected
							// row.
							return SetControlValue(ret_id, gs.SelectedRows[0].Cells["dispName"].Value.ToString());
						}
						else
							return Result.Success;
					}
				}
			}
			return Result.Success;
		}
		#endregion

		#region OnDetailConditionFormulaPopup
		public Result OnDetailConditionFormulaPopup()
		{
			Result res = Result.Success;

			// The trailing arguments are passed to the popup applet unchanged;
			// DetailConditionFormulaPopupClosed receives its result.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			
			res = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet", new EventDelegate(DetailConditionFormulaPopupClosed),
				true, CaseSchema.BUSINESSPACKAGE, CaseSchema.AddOnCondition, -1, "Formula Popup", 0, 0, 0);
		
			return res;
		}
		#endregion

		#region OnSaveDetailType
		/// <summary>
		/// First resolves the process state from the ebProcessState box. If the page then
		/// validates, a new type is handed on to the access group page without being saved here. An
		/// existing type has its formula and state reloaded from the controls and is updated in a
		/// transaction.
		/// </summary>
		public Result OnSaveDetailType()
		{
			Result result = Result.Success;

			ICaseDetailType detail = (ICaseDetailType)CompList.GetByID(m_DETAILTYPE_ID);
			if(detail!=null)
			{
				if(GetControlValue("ebProcessState").ToString().Length>0)
				{
					// The chosen milestone is looked up by its code within the case type.
					detail.AddOnProcessState.CaseType = detail.CaseType;
					detail.AddOnProcessState.LoadByID();
				}
				else
				{
					// With the box empty, a stored process state key above 1 is reset, together
					// with its case type key, to 1.
					if(detail.AddOnProcessState.ProcessStateKey > 1)
					{
						detail.AddOnProcessState.ProcessStateKey = 1;
						detail.AddOnProcessState.CaseType.CaseTypeKey= 1;
					}
				}
			}

			if(ValidatePageControls())
			{
				if((bool)GetStateValue(m_IsNew))
				{
					// The name GetDetailTypeAccessGroupName is passed to CloseModalView; the type
					// is saved later by OnSaveDetailAccessGroup.
					CloseModalView("GetDetailTypeAccessGroupName", false);
				}
				else if (detail != null)
				{
					try
					{
						string tempCondFormula = (string)GetControlValue("ebConditionFormula");
						detail.AddOnConditionFormula.HandlerDisplayName = tempCondFormula;

						// An empty formula box clears the formula; otherwise it is loaded by the
						// display name just assigned.
						if (tempCondFormula.Length == 0)
						{
							detail.AddOnConditionFormula.Clear();                            
						}
						else
						{
							result = detail.AddOnConditionFormula.LoadByID();
						}

						string tempProcState = (string)GetControlValue("ebProcessState");

						detail.AddOnProcessState.Code = tempProcState;

						// An empty state box clears the process state and sets its key to 1, the
						// same value used for no selection above.
						if (tempProcState.Length == 0)
						{
							detail.AddOnProcessState.Clear();
							detail.AddOnProcessState.PrimaryKey = 1;
						}
						else
						{
							detail.AddOnProcessState.LoadByID();
						}

						// Commit happens only when Update succeeds; any other result rolls back.
						detail.BeginTransaction();
						result = detail.Update();

						if(result.IsSuccess)
						{
							detail.CommitTransaction();

							string PageClass = (string)GetControlValue(m_CLASSNAME);

							if(PageClass.Length == 0 && (bool)GetStateValue("IsPageDeleted"))
							{
								RemoveAgencyPageExtension((string)GetStateValue(m_CLASSNAME));
							}
						}
						else
						{
							detail.RollBackTransaction();
						}

						// Results are combined with +=. An access id of 1 or less continues to the
						// access group page, and a larger id just closes the dialog.
						if(detail.AccessItem.AccessId <= 1)
						{
							result += CloseModalView("GetDetailTypeAccessGroupName", false);
						}
						else
						{
							result += CloseModalView();
						}

					}
					catch (Exception ex)
					{
						OpenErrorBox(ex);
					}
				}
				
			}
			return result;
		}
		#endregion

		#region GetDetailTypeAccessGroupName
		/// <summary>
		/// Prefills the access name from the description, cut to the column length; for example, a
		/// 50-character description with a limit of 40 keeps its first 40 characters.
		/// </summary>
		public Result GetDetailTypeAccessGroupName()
		{
			Result result = Result.Success;

			ICaseDetailType detail = (ICaseDetailType)CompList.GetByID(m_DETAILTYPE_ID);

			if(detail != null)
			{
				if(detail.Description.Length > detail.AccessItem.AccessNameColumnLength)
				{
					detail.AccessItem.AccessName = detail.Description.Substring(0, detail.AccessItem.AccessNameColumnLength);
				}
				else
				{
					detail.AccessItem.AccessName = detail.Description;
				}

				// Setting CurrentPage makes InitialLoad run InitialLoadAccessGroup when this page
				// loads.
				SaveStateValue("CurrentPage", "CaseDetailAccessGroup.aspx");
				result = OpenModalWindow(PagePath + "/CaseDetailAccessGroup.aspx", 470, 211, "Access Group Name");
			}

			return result;
		}
		#endregion

		#region OnSaveDetailAccessGroup
		public Result OnSaveDetailAccessGroup()
		{
			Result result = Result.Success;

			ICaseDetailType detail = (ICaseDetailType)CompList.GetByID(m_DETAILTYPE_ID);

			if(detail != null)
			{
				int i = 0;
				Result res = Result.Success;

				// The case type is loaded first, because its CaseType text forms part of the path.
				detail.CaseType.LoadByKey();

				// The path ends with the access name twice; any id above zero means the name is
				// already in use for this case type.
				i = CurrentUser.GetAccessId(CaseAccessSchema.ACCESSGROUPPATH + "/" + CaseAccessSchema.CASETYPES + 
					"/" + detail.CaseType.CaseType + "/"+ CaseAccessSchema.CASEDETAIL + "/" + detail.AccessItem.AccessName + 
					"/" + detail.AccessItem.AccessName, ref res);

				if(i > 0)
				{
					SetValidationMessage("ebAccessGroupName", "The access group name already exists for another case detail type for this case type.");
				}
				else
				{
					// The group is created first; the type is saved only if that succeeds.
					result = CreateCaseDetailTypeAccessGroup(ref detail);

					if(result.IsSuccess)
					{
						if((bool)GetStateValue(m_IsNew))
						{
							// For a new type, Add and the insert into the collection share one
							// transaction. The commit and close happen only if both succeed; a
							// missing collection also rolls back.
							detail.BeginTransaction();
							result = detail.Add();

							if(result.IsSuccess)
							{
								ICaseDetailTypeCollection detailTypeColl = (ICaseDetailTypeCollection)CompList.GetByID(m_DETAILTYPECOLLECTION_ID);

								if(detailTypeColl != null)
								{
									result = detailTypeColl.Add(detail);
									if(result.IsSuccess)
									{
										detail.CommitTransaction();
										CloseModalView();
									}
									else
									{
										detail.RollBackTransaction();
									}
								}
								else
								{
									detail.RollBackTransaction();
								}
							}
							else
							{
								detail.RollBackTransaction();
							}
						}
						else
						{
							detail.BeginTransaction();
							result = detail.Update();

							if(result.IsSuccess)
							{
								detail.CommitTransaction();
								CloseModalView();
							}
							else
							{
								detail.RollBackTransaction();
							}
						}
					}
				}
			}
			return result;
		}
		#endregion

		#endregion

		#region CreateCaseDetailTypeAccessGroup
		/// <summary>
		/// Public form that forwards to the ref overload; any reassignment of the reference stays
		/// local to this call.
		/// </summary>
		public Result CreateCaseDetailTypeAccessGroup(ICaseDetailType CaseDetailType)
		{
			return CreateCaseDetailTypeAccessGroup(ref CaseDetailType);
		}

		/// <summary>
		/// Creates an access group for the type only when none exists at its name path, and only
		/// when the parent case-detail group for the case type resolves to an id above zero.
		/// Otherwise it returns Success without changes. Exceptions go to the error box.
		/// </summary>
		private Result CreateCaseDetailTypeAccessGroup(ref ICaseDetailType CaseDetailType)
		{
			Result result = Result.Success;

			try
			{
				if(CaseDetailType != null)
				{
					Result res = Result.Success;
					int i = 0;

					// The case type is loaded so its CaseType text can be placed in the path.
					CaseDetailType.CaseType.LoadByKey();

					i = CurrentUser.GetAccessId(CaseAccessSchema.ACCESSGROUPPATH + "/" + CaseAccessSchema.CASETYPES + 
						"/" + CaseDetailType.CaseType.CaseType + "/"+ CaseAccessSchema.CASEDETAIL + "/" + CaseDetailType.AccessItem.AccessName + 
						"/" + CaseDetailType.AccessItem.AccessName, ref res);

					if(i == 0)
					{
						// The path ending in CASEDETAIL twice locates the parent item whose group
						// becomes the new group's parent.
						int typeID = CurrentUser.GetAccessId(CaseAccessSchema.ACCESSGROUPPATH + "/" + CaseAccessSchema.CASETYPES + 
							"/" + CaseDetailType.CaseType.CaseType + "/"+ CaseAccessSchema.CASEDETAIL + "/" + CaseAccessSchema.CASEDETAIL, ref res);

						if(res.IsSuccess == true && typeID > 0)
						{
							IAccessItem item = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");

							if(item != null)
							{
								int grpID = 0;
								item.AccessId = typeID;
								item.LoadByKey();
								item.AccessGroup.LoadByKey();

								CaseDetailType.AccessItem.AccessGroup.AccessGroupParent.AccessGroupKey = item.AccessGroup.AccessGroupKey;
								result += CaseDetailType.AccessItem.AccessGroup.AccessGroupParent.LoadByKey();

								// The new group is added only if the parent group was actually
								// found, not just loaded without error.
								if(result.IsSuccess && !result.IsNoDataFound)
								{
									CaseDetailType.AccessItem.AccessGroup.AccessGroupName = CaseDetailType.AccessItem.AccessName;
									// The new group records NEW_CASE_DETAIL_TYPE as its source,
									// and the template's groups are copied under it.
									CaseDetailType.AccessItem.AccessGroup.SourceGroupKey = DefaultAccessGroups.NEW_CASE_DETAIL_TYPE.Key;
									CaseDetailType.AccessItem.AccessGroup.Display = true;
									result += CaseDetailType.AccessItem.AccessGroup.addAccessGrp(ref grpID);

									if(result.IsSuccess)
									{
										IAccessGroupCollection accessColl = (IAccessGroupCollection)NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");

										if(accessColl != null)
										{
											int ret = 0;
											result += accessColl.CopyGroups(DefaultAccessGroups.NEW_CASE_DETAIL_TYPE.Key, CaseDetailType.AccessItem.AccessGroup.AccessGroupKey,ref ret);
										}

										// The id returned by addAccessGrp becomes the item's
										// AccessId, and the item is reloaded from it.
										CaseDetailType.AccessItem.AccessId = grpID;
										CaseDetailType.AccessItem.LoadByKey();
									}

								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}
		#endregion
	}

	#endregion
}
