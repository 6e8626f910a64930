using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
  /// <summary>
  /// Popup applet listing the case detail types.
  /// </summary>
  public class CaseDetailsPopupApplet : Welririx.UI.Web.ChildVisualApplet
  {
    #region Class Constants
    /// <summary>
    /// the popup window title
    /// </summary>
    private const string POPUPTITLE = "Case Detail Types";
    #endregion
    #region Class Member Declarations

    /// <summary>
    /// The Case Detail Type component name
    /// </summary>
    private const string m_DETAIL = "CaseDetailType";

    /// <summary>
    /// The grid control ID
    /// </summary>
    private const string DetailTypeGridID = "DetailTypeGrid";

    /// <summary>
    /// The select button control ID
    /// </summary>
    private const string NavigationBarSelectButtonID = "NavBarSelectButton";
    #endregion
    #region Constructors
    /// <summary>
    /// Default constructor
    /// </summary>
    public CaseDetailsPopupApplet() : base()
    {
    }
    #endregion
    #region Class Properties

    /// <summary>
    /// Gets the url of the popup page
    /// </summary>
    protected override string PageUrl
    {
      // The popup page lives under the applet's own page path, so moving the .aspx file means
      // changing this suffix.
      get { return base.PagePath + "/CaseDetailsPopup.aspx"; }
    }

    /// <summary>
    /// Get/Set restrict the results access
    /// </summary>
    protected bool RestrictResults
    {
      get  
      { 
        // A missing state value reads as false, so a fresh or cleaned-up applet never restricts
        // results.
        return (this.GetStateValue("RestrictResults") != null && (bool)this.GetStateValue("RestrictResults")); 
      }
      
      set 
      { 
        this.SaveStateValue("RestrictResults", value);
      }
    }

    /// <summary>
    /// Get/Set Showing some data by status code access
    /// </summary>
    protected bool StatusCodeAccess
    {
      get
      {
        // A missing state value reads as false; only the three-argument InitView turns this on.
        return (this.GetStateValue("StatusCodeAccess") != null && (bool)this.GetStateValue("StatusCodeAccess"));
      }

      set
      {
        this.SaveStateValue("StatusCodeAccess", value);
      }
    }

    /// <summary>
    /// release,true-set the btn disabled 
    /// release,false-set the btn enabled 
    /// </summary>
    protected bool SelectBtnDisabled
    {
      get 
      {
        // Missing state reads as enabled; InitialLoad sets it to true once the grid has loaded.
        return GetStateValue("SelectBtnDisabled") != null ? (bool)GetStateValue("SelectBtnDisabled") : false; 
      }

      set
      {
        SaveStateValue("SelectBtnDisabled", value);
      }
    }
    #endregion

    #region Class Methods

    /// <summary>
    /// This method overrides the base class and initially set the default value
    /// </summary>
    /// <returns></returns>
    protected override Result SetDefaultValues()
    {
      // The component is only registered when the base defaults succeed, so InitView and
      // InitialLoad may find no detail type component and skip their work.
      Result _result = base.SetDefaultValues();

      if (_result.IsSuccess)
        //add default case type component
        CompList.Add("Welririx.CDR.CodeEnforcement.CaseDetailType", m_DETAIL);

      return _result;
    }

    /// <summary>
    /// This method overrides the applet method and is used
    /// to set all state value to null
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();
      // CaseStatusCode has no property of its own but is cleared here with the others, so a later
      // popup never reuses an old status.
      this.ClearStateValue("RestrictResults");
      this.ClearStateValue("StatusCodeAccess");
      this.ClearStateValue("CaseStatusCode");
      this.ClearStateValue("SelectBtnDisabled");
    }

    /// <summary>
    /// Initializes the view
    /// </summary>
    /// <returns></returns>
    public override Welririx.Core.Result InitView()
    {
      Welririx.Core.Result result = Welririx.Core.Result.Success;
      try
      {
        result = base.OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
      }
      catch (Exception exception)
      {
        base.OpenErrorBox(exception);
      }
      return result;
    }

    /// <summary>
    /// Initialize the view by its key
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public override Welririx.Core.Result InitView(object key)
    {
      Welririx.Core.Result result = Welririx.Core.Result.Success;
      try
      {
        // The key must unbox to an int; any other boxed type throws and is reported through the
        // error box instead of opening the popup.
        ICaseDetailType detailType = (ICaseDetailType)CompList.GetByID(m_DETAIL);
        if (detailType !=null)
          detailType.CaseType.CaseTypeKey = (int)key;
        
        result = base.OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
      }
      catch (Exception exception)
      {
        base.OpenErrorBox(exception);
      }
      return result;
    }

    /// <summary>
    /// Initialize the view by its key, optionally restricting the results by access
    /// </summary>
    /// <param name="key"></param>
    /// <param name="restrictResults"></param>
    /// <returns></returns>
    public Result InitView(object key, bool restrictResults)
    {
      RestrictResults = restrictResults;
      return InitView(key);
    }

    /// <summary>
    /// Initialize the view by its key, checking access by case status code
    /// </summary>
    /// <param name="key"></param>
    /// <param name="statusCode"></param>
    /// <param name="restrictResults"></param>
    /// <returns></returns>
    public Result InitView(object key, string statusCode, bool restrictResults)
    {
      // This is set before the key and the restriction are stored; LoadDetailType reads the status
      // code only when this flag is true.
      StatusCodeAccess = true;
      SaveStateValue("CaseStatusCode", statusCode);
      return InitView(key, restrictResults);
    }

    /// <summary>
    /// Initializes all control values
    /// </summary>
    /// <returns></returns>
    protected override Result InitialLoad()
    {
      Result result = Result.Success;
      result += base.InitialLoad();
      

      ICaseDetailType detailType = (ICaseDetailType)CompList.GetByID(m_DETAIL);
      if (detailType != null)
        result += LoadDetailType(detailType);

      if (result.IsSuccess)
      {
        SelectBtnDisabled = true;
        // The select button starts disabled because no row is selected yet; OnRowSelected enables
        // it later.
        result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
      }

      return result;
    }

    /// <summary>
    /// Returns the selected detail type to the caller
    /// </summary>
    /// <returns></returns>
    public Result OnSelect()
    {
      // Default return: empty namespace and class and a key of 1. The caller gets these when no
      // row is selected.
      object[] _returnArgs = {"", "", 1 };
      GridState gridState = (GridState)base.GetControlValue(DetailTypeGridID);
      if (gridState.SelectedRows.Count > 0)
      {
        string value = gridState.SelectedRows[0].Cells["CaseDetailType.ClassName"].Value.ToString();
        if (value.Length > 0)
        {
          // The class name is split at its last dot, so "A.B.Page" returns "A.B" and "Page". A
          // value with no dot makes LastIndexOf return -1, and Substring(0, -1) throws.
          _returnArgs[0] = value.Substring(0, value.LastIndexOf("."));
          _returnArgs[1] = value.Substring(value.LastIndexOf(".") + 1);
        }
        _returnArgs[2] = gridState.SelectedKey;
      }
      return base.CloseModalView(_returnArgs);
    }

    /// <summary>
    /// When a user selects an item from the grid, return to the Wiz page
    /// </summary>
    /// <returns></returns>
    public Result OnGridSelect()
    {
      // This does the same split and return as OnSelect, so a change to one should be made in
      // both.
      object[] _returnArgs = { "", "", 1 };
      GridState gridState = (GridState)base.GetControlValue(DetailTypeGridID);
      if (gridState.SelectedRows.Count > 0)
      {
        string value = gridState.SelectedRows[0].Cells["CaseDetailType.ClassName"].Value.ToString();
        if (value.Length > 0)
        {
          _returnArgs[0] = value.Substring(0, value.LastIndexOf("."));
          _returnArgs[1] = value.Substring(value.LastIndexOf(".") + 1);
        }
        _returnArgs[2] = gridState.SelectedKey;
      }


      return base.CloseModalView(_returnArgs);
    }

    
    /// <summary>
    /// Load up the case detail type collection to populate the details grid
    /// </summary>
    /// <param name="dtlType"></param>
    /// <returns></returns>
    private Result LoadDetailType(ICaseDetailType dtlType)
    {
      Result result = Result.Success;
      SqlBuilder sql = new SqlBuilder(dtlType.UserInfo.UsersDefaultProvider);

      sql.InitializeQuery();

      DBOperativeCollection dbOpColl = new DBOperativeCollection();

      // A key greater than 1 filters by that case type. Key 1, the default, or lower lists every
      // type that has a class name.
      if (dtlType.CaseType.CaseTypeKey > 1)
      {
        dbOpColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
            "CaseDetailType.CaseType", ComparisonOperator.Eq, dtlType.CaseType.CaseTypeKey));
      }
      else
      {
        dbOpColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
            "CaseDetailType.ClassName", ComparisonOperator.IsNotNull, "null"));
      }

      DBOperativeCollection innerDBOpColl = new DBOperativeCollection();
      // Both effective-date tests go into one nested group, so a row matches when the date is null
      // or not after now.
      innerDBOpColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
        "CaseDetailType.EffectiveDate", ComparisonOperator.IsNull, "null"));

      innerDBOpColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
          "CaseDetailType.EffectiveDate", ComparisonOperator.LessThanOrEqualTo
        , ServerApplication.GetDateNow()));

      dbOpColl.Add(new IDOpNestCollection(innerDBOpColl,
        Concatinator.And,
        Concatinator.None));

      // Expiry works the same way: a null date or one after today keeps the row. Note that today
      // is used here and now for the effective date.
      DBOperativeCollection innerDBOpColl2 = new DBOperativeCollection();
      innerDBOpColl2.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
        "CaseDetailType.ExpireDate", ComparisonOperator.IsNull, "null"));

      innerDBOpColl2.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
          "CaseDetailType.ExpireDate", ComparisonOperator.GreaterThan ,
          ServerApplication.GetDateToday()));

      dbOpColl.Add(new IDOpNestCollection(innerDBOpColl2,
        Concatinator.And,
        Concatinator.None));

      if (dbOpColl.Count > 0)
      {
        sql.SetAllWhereOperatives(dbOpColl);
      }

      sql.AddTableToQuery("CDR.CodeEnforcement", m_DETAIL);
      sql.AddTableToQuery("CDR.CodeEnforcement", "CaseDetailType.CaseType");
      sql.AddTableToQuery("CDR.CodeEnforcement", "CaseDetailType.AddOnConditionFormula");
      sql.AddTableToQuery("CDR.CodeEnforcement", "CaseDetailType.AddOnProcessState");

      sql.AddSelectColumn("CDR.CodeEnforcement", "CaseDetailType.CaseDetailTypeKey");
      sql.AddSelectColumn("CDR.CodeEnforcement", "CaseDetailType.Description");
      sql.AddSelectColumn("CDR.CodeEnforcement", "CaseDetailType.AddOnConditionFormula.HandlerDisplayName");
      sql.AddSelectColumn("CDR.CodeEnforcement", "CaseDetailType.AddOnProcessState.Code");
      sql.AddSelectColumn("CDR.CodeEnforcement", "CaseDetailType.IsShownInStartCase");
      sql.AddSelectColumn("CDR.CodeEnforcement", "CaseDetailType.DisplayOrder");
      sql.AddSelectColumn("CDR.CodeEnforcement", "CaseDetailType.ClassName");
      sql.AddSelectColumn("CDR.CodeEnforcement", "CaseDetailType.AccessItem");

      sql.AddOrderBy("CDR.CodeEnforcement", "CaseDetailType.Description");

      // Execute the query and load the results into a dataset
      DataSetPager dse;
      result = sql.ExecuteSql(out dse);

      IList<string> access = null;
      if (result.IsSuccess && RestrictResults)
      {
        // Remove those that have security access issues
        ArrayList intArray = new ArrayList();
        DataTablePager table = dse.Tables[0];

        foreach (DataRow row in table.Rows)
        {
          // The column names read here are upper-case and ACCESSID is not one of the selected
          // columns, so they depend on how the provider names the result columns.
          int id = Converter.CastToInt(row["CASEDETAILTYPEKEY"]);

          int accessId = this.CurrentUser.GetProvider().GetInt( row["ACCESSID"]);
          // Access ids 0 and 1 count as no usable access item, so these rows are always hidden
          // when results are restricted.
          if (accessId != 0 && accessId != 1 )
          {
            result = CurrentUser.GetAccessPath(accessId, ref access) ;

            if (result.IsSuccess )
            {
              // The last element of the access path is replaced with "Add", so the check is for
              // add rights on that item rather than on the item itself.
              int last = access.Count - 1;
              access.RemoveAt(last);
              access.Add("Add");

              bool hasAccess = true;
              if (StatusCodeAccess)
              {
                if (GetStateValue("CaseStatusCode") != null)
                {
                  string statusCode = GetStateValue("CaseStatusCode").ToString();
                  // With status checks on, the user needs both add rights on the detail type and
                  // add rights for this status code.
                  hasAccess = CurrentUser.HasAccess(access) &&
                    CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", "Case Detail", "Add", "Status", statusCode });
                }
                else
                {
                  // Status checks were asked for but no code was saved, so the row is hidden.
                  hasAccess = false;
                }
              }
              else
              {
                hasAccess = CurrentUser.HasAccess(access);
              }

              if (hasAccess == false)
              {
                intArray.Add(id);
              }
            }
            else
            {
              intArray.Add(id);
            }
          }
          else
          {
            intArray.Add(id);
          }
        }

        // Rows to hide are removed by running the query again with NOT IN on their keys. A failed
        // access lookup leaves result failed, so the grid then stays empty.
        if (result.IsSuccess && intArray.Count > 0)
        {
          dbOpColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
            "CaseDetailType.CaseDetailTypeKey", ComparisonOperator.NOT_IN, intArray));
          sql.SetAllWhereOperatives(dbOpColl);
          result = sql.ExecuteSql(out dse);
        }
      }

      if (result.IsSuccess)
      {

        GridState gridState = (GridState)base.GetControlValue(DetailTypeGridID);
        if (dse.Tables.Count > 0)
        {
          DataTablePager table = dse.Tables[0];
          if (gridState != null)
          {
            gridState.AddData(table);
          }
          else if (gridState == null)
          {
            Grid grid = (Grid)FindControl(DetailTypeGridID);
            if (grid != null)
            {
              grid.AddData(table);
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Enables the select button when a grid row is selected
    /// </summary>
    /// <returns></returns>
    public Result OnRowSelected()
    {
      Result result = Result.Success;

      bool disable = false;
      GridState gridState = (GridState)base.GetControlValueContaining(DetailTypeGridID);
      if (gridState != null)
      {
        // The button is disabled when no row is selected, and also disabled when there is no grid
        // state.
        disable = (gridState.SelectedRows.Count > 0 ? false : true);
      }

      SelectBtnDisabled = disable;

      result += Page.AddCommand(new CmdSetInternalButtonDisabled (NavigationBarSelectButtonID, disable));

      return result;
    }

    #endregion
  }

}
