namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Paging;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Base of the popups that list the detail types of one kind that have a detail page (the
    /// "select an existing page" step of the page wizards and the Test button of the detail type
    /// dialogs). Like CaseDetailsPopupApplet, it closes with { namespace, class, detail type key }.
    /// </summary>
    public abstract class CaseDetailTypesPopupApplet : ChildVisualApplet
    {
        #region Class Constants
        private const string Domain = "CDR.CodeEnforcement";
        private const string DetailTypeGridID = "DetailTypeGrid";
        private const string NavigationBarSelectButtonID = "NavBarSelectButton";
        #endregion

        #region Class Properties
        /// <summary>The detail type component listed, e.g. "HearingDetailType".</summary>
        protected abstract string DetailType { get; }

        /// <summary>The common id of the code of the type the detail type belongs to.</summary>
        protected abstract string ParentTypeColumn { get; }

        protected abstract string PopupTitle { get; }
        #endregion

        #region Class Methods
        public override Result InitView()
        {
            return OpenModalWindow(PageUrl, 625, 296, PopupTitle);
        }

        /// <summary>
        /// Lists the detail types with a page that are in effect now and not expired today; the
        /// select button waits for a row.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();

            SqlBuilder sql = new SqlBuilder(CurrentUser.GetProvider());
            sql.InitializeQuery();

            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID(Domain, DetailType + ".ClassName", ComparisonOperator.IsNotNull, "null"));

            DBOperativeCollection effective = new DBOperativeCollection();
            effective.Add(new IDOperativeByCommonID(Domain, DetailType + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
            effective.Add(new IDOperativeByCommonID(Domain, DetailType + ".EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateNow()));
            where.Add(new IDOpNestCollection(effective, Concatinator.And, Concatinator.None));

            DBOperativeCollection expire = new DBOperativeCollection();
            expire.Add(new IDOperativeByCommonID(Domain, DetailType + ".ExpireDate", ComparisonOperator.IsNull, "null"));
            expire.Add(new IDOperativeByCommonID(Domain, DetailType + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
            where.Add(new IDOpNestCollection(expire, Concatinator.And, Concatinator.None));

            sql.SetAllWhereOperatives(where);
            sql.AddTableToQuery(Domain, DetailType);
            sql.AddSelectColumn(Domain, DetailType + "." + DetailType + "Key");
            sql.AddSelectColumn(Domain, DetailType + ".Description");
            sql.AddSelectColumn(Domain, ParentTypeColumn);
            sql.AddSelectColumn(Domain, DetailType + ".ClassName");
            sql.AddOrderBy(Domain, DetailType + ".Description");

            DataSetPager data;
            result += sql.ExecuteSql(out data);

            GridState gridState = (GridState)GetControlValue(DetailTypeGridID);
            if (result.IsSuccess && gridState != null)
            {
                gridState.AddData(data.Tables[0]);
                result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
            }
            return result;
        }

        /// <summary>Enables the select button while a row is selected.</summary>
        public Result OnRowSelected()
        {
            GridState gridState = (GridState)GetControlValue(DetailTypeGridID);
            return Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, gridState == null || gridState.SelectedRows.Count == 0));
        }

        /// <summary>Returns the selected row's page split at its last dot, and its key; { "", "", 1 } without one.</summary>
        public Result OnSelect()
        {
            object[] returnArgs = { "", "", 1 };
            GridState gridState = (GridState)GetControlValue(DetailTypeGridID);
            if (gridState != null && gridState.SelectedRows.Count > 0)
            {
                string value = Converter.CastToString(gridState.SelectedRows[0].Cells["CLASSNAME"].Value);
                int dot = value.LastIndexOf('.');
                if (dot > 0)
                {
                    returnArgs[0] = value.Substring(0, dot);
                    returnArgs[1] = value.Substring(dot + 1);
                }
                returnArgs[2] = gridState.SelectedKey;
            }
            return CloseModalView(returnArgs);
        }
        #endregion
    }
}
