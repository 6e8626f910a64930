/*
 * Runs a small modal wizard for choosing what to do with the page attached to an inspection detail
 * type. InitView takes the detail type, saves its class name, description, key and a default radio
 * choice in state, and opens the CaseDetail1 popup. InitialLoad then seeds the radio control from
 * that state. OnNext reads the chosen option and either starts a child applet to create, edit or
 * select a page, or, for delete, checks other detail types for the same page and closes straight
 * away. Each CloseModalView call here passes an array whose second element is a numeric code (1, 3
 * or 4).
 */
namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Summary description for CaseInspectionDetailWiz.
	/// </summary>
	public class CaseInspectionDetailWiz : ChildVisualApplet
	{

		private const string m_CREATEPAGETITLE = "Create Inspection Detail Type Page";
		private const string m_EDITPAGETITLE = "Edit Inspection Detail Type Page";
		private const string m_DEFAULTPATH = "CDR/CodeEnforcementCase/";
		/// <summary>
		/// Header of the message box built by IsPageInUse; each other detail type that uses the
		/// page adds an inspection type line and a detail type line.
		/// </summary>
		private const string m_INSPECTIONTYPEFOUND = "Page is used by: \r\n\r\n";
		private const string m_INSPECTIONTYPE = "Inspection Type";
		private const string m_DETAILTYPE = "Detail Type";

		#region Constructor/Destructor
		public CaseInspectionDetailWiz ()
        {
        }
		#endregion

		#region Initial Load
		protected override Result InitialLoad()
		{
			Result res = Result.Success;
			// Restores the choice saved by InitView before the base load runs, so the popup opens
			// on 2 when the detail type already names a page class and on 1 otherwise.
			SetControlValue("rbaCaseDetail1", GetStateValue("RadioBtnSetting"));
			res = base.InitialLoad();
			return res;
		}//End InitialLoad
		#endregion

		#region InitView
		public Result InitView(object val)
		{
			Result res = Result.Success;
			
			try
			{
				// The cast requires val to be an IInspectionDetailType; an exception anywhere in
				// the block leaves res as Success and no window is opened.
				IInspectionDetailType iDetailType = (IInspectionDetailType) val;
				string className = iDetailType.ClassName;
				string strDescription = iDetailType.Description;
				int nRadioBtn = 1;

				// A non-empty class name selects option 2 (edit); for example, ClassName "" keeps
				// 1 (create).
				if (className.Length > 0)
				{
					nRadioBtn = 2;
				}

				// These four state values are read back by InitialLoad, OnNext and IsPageInUse,
				// and CleanUpStateSettings clears them.
				SaveStateValue("RadioBtnSetting", nRadioBtn.ToString());
				SaveStateValue("ClassName", className);
				SaveStateValue("Description", strDescription);
				SaveStateValue("DetailTypeKey", iDetailType.InspectionDetailTypeKey);
				res = OpenModalWindow(PagePath + "/CaseDetail1.aspx", 320, 236, "Inspection Details");
			}
			catch(Exception ex)
			{
				ex.GetHashCode();
			}
		
			return res;
		}//End InitView
		#endregion

		#region RemoveAgencyPageExtension
		/// <summary>
		/// This method is no longer necessary. 
		/// Page Attachments were moved to the 
		/// Browse/InspectionType page.
		/// </summary>
		/// <param name="PageClass"></param>
		/// <returns></returns>
		[Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
			Result res = Result.Success;
			return res;
		}//End RemoveAgencyPageExtension
		#endregion

		#region IsPageInUse
		/// <summary>
		/// Determines of the page being edited or deleted is used by any other 
		/// inspection type.  This method should be called right away in the delete process.
		/// </summary>
		/// <returns></returns>
		private bool IsPageInUse(string page)
		{
			// Returns true only when some other detail type, with a different key, names the same
			// page class; the current detail type's own row is skipped by comparing against the
			// key InitView saved. When true, it also shows one message that lists each such
			// inspection type code and description.
			bool bInUse = false;
			Result res = Result.Success;
			string strMessage = "";
			try
			{
				int detailTypeKey = (int) GetStateValue("DetailTypeKey");
				IInspectionDetailTypeCollection inspDetailTypeCol = (IInspectionDetailTypeCollection) NewComponent("Welririx.CDR.CodeEnforcement.InspectionDetailTypeCollection");
				res = inspDetailTypeCol.Load();
				
				if(res.IsSuccess && inspDetailTypeCol != null)
				{
					strMessage = m_INSPECTIONTYPEFOUND;
					// For example, if page P is used by the current key 5 and by key 8, only key 8
					// adds lines and sets bInUse.
					foreach(IInspectionDetailType idt in inspDetailTypeCol)
					{
						//avoids multiple counts of the same entry.
						if(idt.ClassName == page && idt.InspectionDetailTypeKey != detailTypeKey)
						{
							strMessage += m_INSPECTIONTYPE + ":\t" + idt.InspectionType.Code + "\r\n";
							strMessage += m_DETAILTYPE + ":\t" + idt.Description + "\r\n";
							bInUse = true;
						}
					}
				}

				if(bInUse)
					OpenMessageBox(strMessage);
			}
			catch(Exception ex)
			{
				// Any exception ends the check, and the value of bInUse reached so far is
				// returned.
				ex.GetHashCode();
			}

			return bInUse;
		}//End IsPageInUse
		#endregion

		#region View -> OnNext
		public Result OnNext()
		{
			Result res = Result.Success;
			string strPageClassPath = m_DEFAULTPATH; //extended class path name by default
			// The radio value is parsed as an integer; values outside 1 to 4 match no case, and
			// OnNext returns Success without acting.
			int nRadioBtnChosen = int.Parse(((string) GetControlValue(GetDecoratedName("rbaCaseDetail1"))));
			string className =  (string) this.GetStateValue("ClassName");
			string description = (string) this.GetStateValue("Description");
			object[] param;

			switch(nRadioBtnChosen)
			{
				case 1: //Page create
					// On create, the child wizard gets the title, the component and popup applet
					// names, and the default class path; DetailCreatePageClosed handles its reply.
					res = CallChildApplet("Welririx.Core.AgencyUtils.CreateDetailPageWizard",
											new EventDelegate(DetailCreatePageClosed), 
											new object[]{m_CREATEPAGETITLE,
															"Welririx.CDR.CodeEnforcement.InspectionDetail",
															"Welririx.CDR.CodeEnforcement.CaseInspectionDetailsPopupApplet",
															strPageClassPath});
					break;
				case 2: //Page edit
					// Edit and delete need an existing page class; when the class name is empty
					// they do nothing and return Success.
					if(className.Length > 0)
					{
						bool isExtendable = false;  //for this we want to disable the Design Page button

						// DetailEditPageClosed only returns Success, so this wizard stays open
						// after the editor closes.
						res = CallChildApplet("Welririx.Content.Editor.PageEditorApplet",
												new EventDelegate(DetailEditPageClosed),
												new object[]{isExtendable,
																className,
																m_EDITPAGETITLE,
																description});
					}
					break;
				case 3: //Select Page
					res = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseInspectionDetailsPopupApplet",
											new EventDelegate(SelectDetailPageClosed), 
											new object[]{});
					break;
				case 4: //Delete Page
					if(className.Length > 0)
					{
						// The default reply is {"", 1, ""}. When the page is unused, it becomes
						// {"", 4, className}. When another detail type uses the page, slot 0 gets
						// the class name and the code stays 1.
						param = new object[]{"",1,"" }; //set to close by default
						if(!IsPageInUse(className))
						{
							param[1] = 4;
							param[2] = className;
						}
						else
							param[0] = className; 

						this.CloseModalView(param);
					}
					break;
			}
			return res;
		}//End OnNext
		#endregion

		#region DetailEditPageClosed
		public Result DetailEditPageClosed(params object[] val)
		{
			Result res = Result.Success;
			return res;
		}//End DetailEditPageClosed
		#endregion

		#region SelectDetailPageClosed
		public Result SelectDetailPageClosed(params object[] val)
		{
			Result res = Result.Success;
			// Builds {"namespace.class", 3} from the first two returned strings; for example,
			// "A.B" and "Page1" give "A.B.Page1". With fewer than two values, or an empty one, the
			// wizard stays open.
			object[] param = new object[]{"",3};
			if(val.Length > 1)
			{
				if(val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
				{
					param[0] = val[0].ToString() + "." + val[1].ToString();  //namespace + "." + class name
					this.CloseModalView(param);
				}
			}
			return res;
		}//End SelectDetailPageClosed
		#endregion

		#region DetailCreatePageClosed
		public Result DetailCreatePageClosed(params object[] val)
		{
			Result res = Result.Success;
			// Works the same way as SelectDetailPageClosed, but replies with code 1.
			object[] param = new object[]{"",1};
			if(val.Length > 0)
			{
				if(val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
				{
					param[0] = val[0].ToString() + "." + val[1].ToString();  //namespace + "." + class name
					this.CloseModalView(param);
				}
			}
			return res;
		}//End DetailCreatePageClosed
		#endregion


		#region CleanUpStateSettings
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Clears the state that InitView set, so the next run of the wizard starts without
			// stale values.
			ClearStateValue("RadioBtnSetting");
			ClearStateValue("ClassName");
			ClearStateValue("Description");
			ClearStateValue("DetailTypeKey");
		}//End CleanUpStateSettings
		#endregion

	}
}
