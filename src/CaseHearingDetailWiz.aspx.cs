/*
 * Lets a user choose how a hearing detail type gets its page: create one, edit the current one,
 * pick an existing one, or detach it. InitView saves the type's class name, description and key,
 * plus a default radio choice, in state and opens CaseDetail1.aspx as a modal window. InitialLoad
 * then restores the radio choice from state. OnNext reads the choice and either starts a child
 * applet or closes the modal view. The applet callbacks close the modal view with an array holding
 * the chosen page and an option code, and CleanUpStateSettings clears the four state keys that
 * InitView set.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseHearingDetailWiz : Welririx.UI.Web.ChildVisualApplet
	{
		private const string m_CREATEPAGETITLE = "Create Hearing Detail Type Page";
		private const string m_EDITPAGETITLE = "Edit Hearing Detail Type Page";
		private const string m_DEFAULTPATH = "CDR/CodeEnforcementCase/";
		private const string m_HEARINGTYPEFOUND = "Page is used by: \r\n\r\n";
		private const string m_HEARINGTYPE = "Hearing Type";
		private const string m_DETAILTYPE = "Detail Type";

		public CaseHearingDetailWiz()
		{
		}

		/// <summary>
		/// Set the radio button selection based on a state variable.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result res	   = Result.Success;
			
			// The value comes from the "RadioBtnSetting" state key that InitView saves before it
			// opens the modal page, so this step depends on InitView having run first.
			SetControlValue("rbaCaseDetail1", (string)GetStateValue("RadioBtnSetting"));

			res = base.InitialLoad();

			return res;	
		}

		/// <summary>
		/// Deteremine Pathname for hearing detail to edit or not.
		/// </summary>
		/// <returns></returns>
		public Result InitView(object val)
		{ 
			Result res = Result.Success;
			try
			{
				IHearingDetailType hearingDetailType = (IHearingDetailType)val;
				string pathName = hearingDetailType.ClassName;
				string description = hearingDetailType.Description;

				// Defaults to 1 (create) when the type has no class name; a non-empty name such as
				// "Folder.Page" selects 2 (edit).
				int radioVal=1;
				
				if (pathName.Length>0)
				{
					radioVal = 2;
				}

				SaveStateValue("RadioBtnSetting", radioVal.ToString());
				SaveStateValue("ClassName", pathName);
				SaveStateValue("Description", description);
				SaveStateValue("DetailTypeKey", hearingDetailType.HearingDetailTypeKey);

				// Any exception above is swallowed, so the caller still gets Success and no window
				// is opened.
				res = OpenModalWindow(this.PagePath+ "/CaseDetail1.aspx", 320, 236, "Hearing Details");
			}
			catch (Exception)
			{
			}
			return res;
		}

		/// <summary>
		/// Removes or deletes the selected page from the Agency Pages folder.
		/// </summary>
		/// <returns></returns>
		[Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
			Result res					= Result.Success;

			return res;
		}

		/// <summary>
		/// Based on the Agency Code, code enforcement case , hearing detail
		/// </summary>
		/// <returns></returns>
		private bool IsPageInUse(string page)
		{						
			// Reports true when some other hearing detail type, with a key different from the one
			// in state, uses the same class name. It also reports true when the collection fails
			// to load or any exception is thrown. Whenever it reports true, it shows a message box
			// listing each hearing type and description that uses the page.
			bool inUse					= false;
			Result res					= Result.Success;
			string usedBy				= "";

			try
			{
				int DetailTypeKey			= (int)GetStateValue("DetailTypeKey");
				IHearingDetailTypeCollection hearingDetailCollection = (IHearingDetailTypeCollection)NewComponent("Welririx.CDR.CodeEnforcement.HearingDetailTypeCollection");
				res = hearingDetailCollection.Load();
				if (res.IsSuccess && hearingDetailCollection!=null)
				{
					usedBy = m_HEARINGTYPEFOUND;

					foreach (IHearingDetailType hearingDetail in hearingDetailCollection)
					{
						// Skipping the current key means a page that only this type uses is not
						// counted as in use.
						if ( (hearingDetail.ClassName == page) && (hearingDetail.HearingDetailTypeKey != DetailTypeKey)  )
						{
							usedBy += m_HEARINGTYPE + ":\t" + hearingDetail.HearingType.HearingType + "\r\n";
							usedBy += m_DETAILTYPE + ":\t" + hearingDetail.Description + "\r\n";
	
							inUse=true;
						}
					}
				}
				else
					inUse = true;

				if (inUse)
				{
					OpenMessageBox(usedBy);
				}
			}

			catch (Exception)
			{
				inUse = true;
			}

			return inUse;
		}

		/// <summary>
		/// Fire off wizard page based on value set in radio button
		/// </summary>
		/// <returns></returns>
		public Result OnNext()
		{
			Result res			  = Result.Success;
			string pageFolderPath		= m_DEFAULTPATH;

			// Gets the control through its decorated name and expects it to hold one of the
			// numbers 1 to 4.
			string radioOption			= (string)GetControlValue(GetDecoratedName("rbaCaseDetail1"));
			int radioVal				= int.Parse(radioOption);
			string pathName				= (string)GetStateValue("ClassName");
			string description			= (string)GetStateValue("Description");

			switch (radioVal)
			{
				case 1:
					// Option 1 starts the create-page wizard, which reports back through
					// DetailCreatePageClosed.
					res = CallChildApplet("Welririx.Core.AgencyUtils.CreateDetailPageWizard",new EventDelegate(DetailCreatePageClosed), m_CREATEPAGETITLE, "Welririx.CDR.CodeEnforcement.HearingDetail" , "Welririx.CDR.CodeEnforcement.CaseHearingDetailsPopupApplet", pageFolderPath);
					break;
				case 2:
					// Options 2 and 4 do nothing when no class name is stored.
					if (pathName.Length>0)
						res = CallChildApplet("Welririx.Content.Editor.PageEditorApplet", new EventDelegate(DetailEditPageClosed), false, pathName, m_EDITPAGETITLE, description); 

					break;
				case 3:
					res = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseHearingDetailsPopupApplet", new EventDelegate(SelectDetailPageClosed));
					break;
				case 4:
					if (pathName.Length>0)
					{
						// The default array {"",1,""} is returned when the page is still in use,
						// with pathName placed first. If the page is not in use, the result is
						// {"",4,pathName}, for example {"",4,"Folder.Page"}.
						object[] o = {"",1,""};


						if (!IsPageInUse(pathName))
						{
							o[1]			= 4;
							o[2]			= pathName;
						}
						else
							o[0]			= pathName;

						CloseModalView(o);
					}
					break;
				default:
					break;
			} 

			return res;
		}

		public Result DetailEditPageClosed(params object[] val)
		{
			Result res			  = Result.Success;
			return res;
		}

		public Result SelectDetailPageClosed(params object[] val)
		{
			Result res = Result.Success;
			
			// The second element, 3, marks a selected page. For example, val {"Folder","Page"}
			// closes the view with {"Folder.Page",3}.
			object[] o = {"",3};

			// If fewer than two values come back, or either value is empty, the modal view stays
			// open.
			if (val.Length>1)
			{
				
				if( (val[0].ToString().Length > 0) && (val[1].ToString().Length >0))
				{
					o[0] = val[0].ToString() + "." + val[1].ToString();
					CloseModalView(o);
				}
			}

			return res;
		}

		/// <summary>
		/// Check the length of the input parameter(s)
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result DetailCreatePageClosed(params object[] val)
		{
			Result res = Result.Success;			
			// This callback closes the view in the same way, but its code 1 marks a newly created
			// page.
			object[] o = {"",1};
						
			if (val.Length > 1)
			{
				if( (val[0].ToString().Length > 0) && (val[1].ToString().Length >0))
				{
					o[0] = val[0].ToString() + "." + val[1].ToString();
					CloseModalView(o);
				}
			}

			return res;
		}

		protected override void CleanUpStateSettings()
		{	
			base.CleanUpStateSettings ();	
			// These are the same four keys that InitView saves.
			ClearStateValue("RadioBtnSetting");
			ClearStateValue("ClassName");
			ClearStateValue("Description");
			ClearStateValue("DetailTypeKey");


		}	
	}
}
