// Stand-in for the framework: the generic search popup over the rows of a component class.
namespace Welririx.UI.Web
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Lists the rows of a component class (its collection is the class name + "Collection") in the
    /// grid gResults of SystemSearch.aspx and closes with the grid's state; the selected key is the
    /// value of the key bind ("Class.Property") of the chosen row.
    /// </summary>
    public class SystemSearchApplet : ChildVisualApplet
    {
        private const string ResultsId = "SearchResults";
        private const string GridId = "gResults";

        protected override string PageUrl { get { return PagePath + "/SystemSearch.aspx"; } }

        public Result InitView(string moniker, string keyBind, bool searchAtOnce)
        {
            Result result = CompList.Add(moniker + "Collection", ResultsId);
            if (!result.IsSuccess)
                return result;
            SaveStateValue("KeyBind", keyBind);
            SaveStateValue("SearchAtOnce", searchAtOnce);
            return OpenModalWindow(PageUrl, 500, 400, "Search");
        }

        protected override Result InitialLoad()
        {
            return (bool)GetStateValue("SearchAtOnce") ? OnSearch() : Result.Success;
        }

        /// <summary>Loads every row and shows its public scalar properties, one column each ("Class.Property").</summary>
        public Result OnSearch()
        {
            IComponentCollection rows = (IComponentCollection)CompList.GetByID(ResultsId);
            Result result = rows.Load();
            if (!result.IsSuccess)
                return result;
            GridState grid = GetControlValue(GridId) as GridState ?? new GridState(GridId);
            SetControlValue(GridId, grid);
            grid.ClearData();
            grid.KeyColumn = (string)GetStateValue("KeyBind");
            DataTable table = new DataTable();
            PropertyInfo[] properties = null;
            foreach (object item in rows)
            {
                if (properties == null)
                {
                    properties = ComponentStore.Persisted(item.GetType()).Where(p => !ComponentStore.IsReference(p)).ToArray();
                    foreach (PropertyInfo property in properties)
                        table.Columns.Add(item.GetType().Name + "." + property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
                }
                table.Rows.Add(properties.Select(p => p.GetValue(item, null) ?? DBNull.Value).ToArray());
            }
            grid.AddData(table);
            return result;
        }

        public Result OnSelect()
        {
            GridState grid = GetControlValue(GridId) as GridState;
            if (grid == null || grid.SelectedRows.Count == 0)
                return OpenMessageBox("Select a row.");
            return CloseModalView(grid);
        }

        public Result OnCancel()
        {
            return CloseModalView();
        }
    }
}
