using System;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Content.Editor;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
  /// <summary>
  /// Summary description for CaseDetailWiz.
  /// </summary>
  public class CaseDetailWiz : Welririx.UI.Web.ChildVisualApplet
  {
    #region Class Constants

    /// <summary>
    /// Title for the create case detail page, used by popup window
    /// </summary>
    private const string m_CREATEPAGETITLE = "Create Case Detail Type Page";

    /// <summary>
    /// Title for the edit case detail page, used by popup window
    /// </summary>
    private const string m_EDITPAGETITLE = "Edit Case Detail Type Page";

    /// <summary>
    /// Default path used by the root screen in the Call Applet method
    /// Defined in older code so don't change it
    /// </summary>
    private const string m_DEFAULTPATH = "CDR/CodeEnforcementCase/";

    /// <summary>
    /// Text for when page is being used by another configuration
    /// </summary>
    private const string m_APPLICATIONTYPEFOUND = "Page is used by: \r\n\r\n";
    /// <summary>
    /// This label and the next one head the lines in the message listing the other users of a page.
    /// </summary>
    private const string m_APPLICATIONTYPE = "Case Type";
    private const string m_DETAILTYPE = "Detail Type";

    #endregion

    #region Constructors
    /// <summary>
    /// Applet constructor - this method has to exist
    /// </summary>
    /// 
    public CaseDetailWiz() : base()
    {
    }

    #endregion

    #region Class Methods

    /// <summary>
    /// The page is loading, so prepare the initial view
    /// </summary>
    /// <returns></returns>
    protected override Result InitialLoad()
    {
      Result result = Result.Success;

      // The radio choice saved by InitView is applied before the base load runs.
      SetControlValue("rbaCaseDetail1", (string)GetStateValue("RadioBtnSetting"));
      
      result = base.InitialLoad();

      return result;
    }

    /// <summary>
    /// Call the wizard starting with a particular question
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>

    public Result InitView(object val)
    {
      Result result = Result.Success;
      try
      {
        ICaseDetailType dType = (ICaseDetailType)val;

        string className = dType.ClassName;
        string description = dType.Description;
        int radioBtnSetting = 1;

        // A type that already has a page defaults to option 2, edit. A type without one defaults
        // to option 1, create. A null ClassName throws here, and the empty catch then returns
        // success without opening the window.
        if (className.Length > 0)
        {
          radioBtnSetting = 2;
        }
        
        SaveStateValue("RadioBtnSetting", radioBtnSetting.ToString());      

        SaveStateValue("ClassName", className);
        SaveStateValue("Description", description);
        SaveStateValue("DetailTypeKey", dType.CaseDetailTypeKey);

        // Display the form in modal mode

        result = base.OpenModalWindow(PagePath + "/CaseDetail1.aspx", 320, 236,"Case Details");
      }
      catch (Exception)
      {
      }
      return result;
    }

    /// <summary>
    /// No longer used; the process is handled by the AgencyUtils applet
    /// </summary>
    /// <param name="PageClass"></param>
    /// <returns></returns>
    [Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
    private Result RemoveAgencyPageExtension(String PageClass)
    {
      Result result = Result.Success;
      return result;
    }

    /// <summary>
    /// Check if a page is already in use by a config
    /// </summary>
    /// <param name="page"></param>
    /// <returns></returns>
    private bool IsPageInUse(string page)
    {
      bool result = false;
      Result rs = Result.Success;
      string msg = "";
      try
      {
        // This throws when no DetailTypeKey was saved; the catch then returns true, which counts
        // the page as in use so it is not removed.
        int pageKey = (int)GetStateValue("DetailTypeKey");
        ICaseDetailTypeCollection coll = (ICaseDetailTypeCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseDetailTypeCollection");

        rs = coll.Load();
        if (rs.IsSuccess && coll != null)
        {
          msg = m_APPLICATIONTYPEFOUND;

          foreach (ICaseDetailType dType in coll)
          {
            // The detail type being edited is skipped, so a page counts as shared only when
            // another type uses the same class.
            if (dType.ClassName == page &&
              dType.CaseDetailTypeKey != pageKey)
            {
              msg += m_APPLICATIONTYPE + ":\t" + dType.CaseType.CaseType + "\r\n";
              msg += m_DETAILTYPE + ":\t" + dType.Description + "\r\n";
              result = true;
            }
          }
        }
        else
        {
          result = true;
        }
        if (result)
        {
          OpenMessageBox(msg);
        }
      }
      catch (Exception)
      {
        result = true;
      }

      return result;
    }

    /// <summary>
    /// Move to the next step
    /// </summary>
    /// <returns></returns>

    public Result OnNext()
    {
      // The selection number matches the rbaCaseDetail1 radio values 1 to 4. int.Parse throws when
      // nothing is selected.
      Result result = Result.Success;

      // Set to Create Page as the initial root

      string rootPath = m_DEFAULTPATH;

      // Which question are we on?

      int selection = int.Parse((string)GetControlValue(GetDecoratedName("rbaCaseDetail1")));

      string className = (string)GetStateValue("ClassName");
      string description = (string)GetStateValue("Description");
      object[] returnArgs;
      if (selection == 1) // Create a new page
      {
        result = CallChildApplet("Welririx.Core.AgencyUtils.CreateDetailPageWizard", new
          EventDelegate(this.DetailCreatePageClosed), new object[] { m_CREATEPAGETITLE,
          "Welririx.CDR.CodeEnforcement.CaseDetail",
          "Welririx.CDR.CodeEnforcement.CaseDetailsPopupApplet", rootPath});
      }
      else if (selection == 2) // Edit an existing page
      {
        // Only edit if there is already a page selected
        if (className.Length > 0)
        {
          result = CallChildApplet("Welririx.Content.Editor.PageEditorApplet",
            new EventDelegate(this.DetailEditPageClosed),
            new object[] { false, className, m_EDITPAGETITLE,description});
        }

      }
      else if (selection == 3) // Don't need any new pages
      {

        result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseDetailsPopupApplet",
          new EventDelegate(this.SelectDetailPageClosed), new object[] {});
      }
      else if (selection == 4) // Remove the existing page
      {
        if (className.Length > 0)
        {
          // Now we need to build return string containing the appletName informaiton needed by the Applet

          returnArgs = new object[] { "", 1, "" };
           
          if (!IsPageInUse(className))
          {
            // Return layout is { class name if in use, action code, class name to remove }; code 4
            // asks the caller to remove the page.
            returnArgs[1] = 4; // RemoveSelectedDetailPage
            returnArgs[2] = className;
          }
          else // this case detail type is in use, so pass the class name back to wiz
            returnArgs[0] = className;

          // Just close the window
          CloseModalView(returnArgs);
        }
      }
      return result;
    }

    /// <summary>
    /// Handle the return from editing the page
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public Result DetailEditPageClosed(params object[] val)
    {
      // Editing needs no reply, so the wizard stays open after the editor closes.
      Result result = Result.Success;
      return result;
    }
    /// <summary>
    /// Page returns with name of the new page. Validates the name and passes back upon success.
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public Result SelectDetailPageClosed(params object[] val)
    {
      Result result = Result.Success;
      // Code 3 tells the caller an existing page was chosen. The window closes only when both the
      // namespace and the class are non-empty.
      object[] returnArgs = { "", 3 };


      if (val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
      {
        returnArgs[0] = val[0].ToString() + "." + val[1].ToString();
        CloseModalView(returnArgs);
      }
      return result;
    }

    /// <summary>
    /// Page returns with name of the new page. Validates the name and passes back upon success.
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public Result DetailCreatePageClosed(params object[] val)
    {
      Result result = Result.Success;

      // Now we need to build return string containing the appletName informaiton needed by the Applet
      object[] returnArgs = { "", 1 }; //1 means that a new page has been created

      // A cancelled or empty reply leaves the wizard open rather than returning an empty class
      // name.
      if (val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
      {
        returnArgs[0] = val[0].ToString() + "." + val[1].ToString();
        CloseModalView(returnArgs);
      }      
      return result;
    }

    /// <summary>
    /// This method overrides the applet method and is used
    /// to set all state value to null
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();
      ClearStateValue("RadioBtnSetting");
      ClearStateValue("ClassName");
      ClearStateValue("Description");
      ClearStateValue("DetailTypeKey");
    }

    #endregion
  }

}
