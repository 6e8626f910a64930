// Stand-in for the framework: the value of a grid control (columns, rows, edits and selection).
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>
    /// What a grid shows and what the user did with it. The rows come from the collection the grid
    /// is bound to (Bind = its ID in CompList, column Bind = "Item.Property.Path") or from data the
    /// applet adds; a post fills AddedRows, UpdatedRows, DeletedKeys and SelectedRows.
    /// </summary>
    public class GridState
    {
        /// <summary>Row key that names the row whose cell opened the current popup.</summary>
        public const string EditorRecord = "_EDITOR_RECORD_";

        /// <summary>Row ID of the grid's empty row to add.</summary>
        public const string NewRowId = "new";

        private int m_nextRowId;

        public GridState(string id)
        {
            ID = id;
            Columns = new GridColumnCollection();
            Rows = new GridRowCollection();
            AddedRows = new GridRowCollection();
            UpdatedRows = new GridRowCollection();
            SelectedRows = new GridRowCollection();
            DeletedKeys = new ArrayList();
        }

        public string ID { get; set; }
        public string Bind { get; set; }
        public string KeyColumn { get; set; }
        public bool UseBindForId { get; set; }
        public bool SendSelectedRow { get; set; }
        public string OnDoubleClickRuleId { get; set; }
        public string SortColumn { get; set; }
        public bool SortAscending { get; set; }

        public GridColumnCollection Columns { get; private set; }
        public GridRowCollection Rows { get; private set; }
        public GridRowCollection AddedRows { get; private set; }
        public GridRowCollection UpdatedRows { get; private set; }
        public GridRowCollection SelectedRows { get; private set; }
        public ArrayList DeletedKeys { get; private set; }

        /// <summary>Key of the row whose cell popup is open (the "_EDITOR_RECORD_" row).</summary>
        public string EditorRowId { get; set; }

        /// <summary>The empty row to add as last posted; a popup opened from it fills it.</summary>
        internal GridRow NewRowEdit { get; set; }

        /// <summary>Set when the bound collection changed: the rows are read again before the grid is shown.</summary>
        public bool BoundDataUpdated { get; set; }

        /// <summary>True once rows were read from the bound collection or given by the applet.</summary>
        public bool HasData { get; private set; }

        public object SelectedKey
        {
            get { return SelectedRows.Count == 0 ? null : SelectedRows[0].Key; }
        }

        #region Edits

        /// <summary>Reads the rows again from the bound collection before the grid is next shown.</summary>
        public Result Refresh(bool reload)
        {
            AcceptEdits();
            if (reload)
                BoundDataUpdated = true;
            return Result.Success;
        }

        /// <summary>The edits of the last post are taken as done.</summary>
        public Result AcceptEdits()
        {
            foreach (GridRow row in UpdatedRows)
                row.SetByApplet = false;
            // New lists, so that an applet may accept the edits while it goes through them.
            AddedRows = new GridRowCollection();
            UpdatedRows = new GridRowCollection();
            DeletedKeys.Clear();
            NewRowEdit = null;
            return Result.Success;
        }

        public void SetCellValue(string rowKey, GridColumn column, object value)
        {
            GridRow row = rowKey == EditorRecord ? FindRow(EditorRowId) : FindRow(rowKey);
            if (row == null || column == null)
                return;
            row.Cells.Set(column, value);
            row.SetByApplet = true;
            if (!UpdatedRows.Contains(row) && !AddedRows.Contains(row) && !row.IsNew)
                UpdatedRows.Add(row);
        }

        /// <summary>The item of the collection whose key is the given one.</summary>
        public Result FindSelectedComponent(object key, IEnumerable collection, out IComponent component)
        {
            component = null;
            if (collection == null || key == null)
                return Result.NoDataFound;
            foreach (object item in collection)
            {
                Component candidate = item as Component;
                if (candidate != null && Equals(Convert.ToString(candidate.PrimaryKeyValue), Convert.ToString(key)))
                {
                    component = candidate;
                    return Result.Success;
                }
            }
            return Result.NoDataFound;
        }

        #endregion

        #region Data given by the applet

        public void ClearData()
        {
            Rows.Clear();
            SelectedRows.Clear();
            AcceptEdits();
            HasData = true;
        }

        /// <summary>Adds an empty row and returns its ID.</summary>
        public string AddRow()
        {
            GridRow row = NewRow();
            Rows.Add(row);
            HasData = true;
            return row.RowId;
        }

        public void SetCellData(string rowId, string columnId, object value)
        {
            GridRow row = FindRow(rowId);
            GridColumn column = Columns[columnId];
            if (row != null && column != null)
                row.Cells.Set(column, value);
        }

        /// <summary>Sets the choices of a cell (shown text -> value) and its chosen value.</summary>
        public void SetCellValueList(string rowId, string columnId, IDictionary choices, string value)
        {
            GridRow row = FindRow(rowId);
            GridColumn column = Columns[columnId];
            if (row == null || column == null)
                return;
            GridCell cell = row.Cells.Set(column, value);
            cell.Choices = new Dictionary<string, string>();
            foreach (DictionaryEntry entry in choices)
                cell.Choices[Convert.ToString(entry.Value)] = Convert.ToString(entry.Key);
        }

        /// <summary>Adds the rows of a table; its columns are matched to the grid's by ID or Bind, against the column's name or caption (its common id), and added when missing.</summary>
        public void AddData(DataTable table)
        {
            HasData = true;
            foreach (DataColumn dataColumn in table.Columns)
                if (ColumnFor(dataColumn) == null)
                    Columns.Add(new GridColumn(dataColumn.ColumnName, dataColumn.ColumnName, dataColumn.ColumnName));
            foreach (DataRow dataRow in table.Rows)
            {
                GridRow row = NewRow();
                foreach (DataColumn dataColumn in table.Columns)
                    row.Cells.Set(ColumnFor(dataColumn), dataRow[dataColumn] == DBNull.Value ? null : dataRow[dataColumn]);
                if (KeyColumn == null)
                    row.BoundKey = dataRow[0] == DBNull.Value ? null : dataRow[0];
                Rows.Add(row);
            }
        }

        private GridColumn ColumnFor(DataColumn column)
        {
            return ColumnFor(column.ColumnName) ?? ColumnFor(column.Caption);
        }

        private GridColumn ColumnFor(string name)
        {
            return Columns.Cast<GridColumn>().FirstOrDefault(c => string.Equals(c.ID, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(c.Bind, name, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region Binding

        /// <summary>Reads the rows from the bound collection (an enumerable of components).</summary>
        public void BindTo(IEnumerable collection)
        {
            object selected = SelectedKey;
            Rows.Clear();
            SelectedRows.Clear();
            AcceptEdits();
            foreach (object item in collection)
            {
                GridRow row = NewRow();
                Component component = item as Component;
                row.BoundKey = component == null ? null : component.PrimaryKeyValue;
                foreach (GridColumn column in Columns)
                    if (!string.IsNullOrEmpty(column.Bind))
                        row.Cells.Set(column, Evaluate(item, column.Bind));
                Rows.Add(row);
                if (selected != null && Equals(Convert.ToString(row.Key), Convert.ToString(selected)))
                    SelectedRows.Add(row);
            }
            if (!string.IsNullOrEmpty(SortColumn) && Columns[SortColumn] != null)
            {
                List<GridRow> sorted = Rows.Cast<GridRow>().OrderBy(r => Convert.ToString(r.Cells[SortColumn] == null ? null : r.Cells[SortColumn].Value)).ToList();
                if (!SortAscending)
                    sorted.Reverse();
                Rows.Clear();
                sorted.ForEach(r => Rows.Add(r));
            }
            HasData = true;
            BoundDataUpdated = false;
        }

        /// <summary>Value of a bind path on an item: "Item.Ref.Property" (the leading item name is optional; a property may be an interface's).</summary>
        public static object Evaluate(object item, string path)
        {
            string[] parts = path.Split('.');
            int start = parts.Length > 1 && item.GetType().GetProperty(parts[0]) == null ? 1 : 0;
            object value = item;
            for (int i = start; i < parts.Length && value != null; i++)
            {
                PropertyInfo property = value.GetType().GetProperty(parts[i])
                    ?? value.GetType().GetInterfaces().Select(t => t.GetProperty(parts[i])).FirstOrDefault(p => p != null);
                if (property == null)
                    return null;
                value = property.GetValue(value, null);
            }
            return value;
        }

        /// <summary>Sets the property at a bind path on an item (as Evaluate reads it), converting the value.</summary>
        internal static void Assign(object item, string path, object value)
        {
            string[] parts = path.Split('.');
            int start = parts.Length > 1 && item.GetType().GetProperty(parts[0]) == null ? 1 : 0;
            object target = item;
            for (int i = start; i < parts.Length - 1 && target != null; i++)
            {
                PropertyInfo step = target.GetType().GetProperty(parts[i]);
                target = step == null ? null : step.GetValue(target, null);
            }
            PropertyInfo property = target == null ? null : target.GetType().GetProperty(parts[parts.Length - 1]);
            if (property != null && property.CanWrite)
                property.SetValue(target, ConvertTo(value, property.PropertyType), null);
        }

        internal GridRow NewRow()
        {
            return new GridRow(this, (++m_nextRowId).ToString());
        }

        public GridRow FindRow(string rowIdOrKey)
        {
            if (rowIdOrKey == null)
                return null;
            return Rows.Cast<GridRow>().FirstOrDefault(r => r.RowId == rowIdOrKey)
                ?? Rows.Cast<GridRow>().FirstOrDefault(r => Convert.ToString(r.Key) == rowIdOrKey)
                ?? (rowIdOrKey == NewRowId ? NewRowEdit : null);
        }

        #endregion

        #region Row and cell types

        public class GridRowCollection : CollectionBase
        {
            public GridRow this[int index] { get { return (GridRow)List[index]; } }
            public void Add(GridRow row) { List.Add(row); }
            public bool Contains(GridRow row) { return List.Contains(row); }
            public void Remove(GridRow row) { List.Remove(row); }
        }

        public class GridRow
        {
            private readonly GridState m_owner;

            internal GridRow(GridState owner, string rowId)
            {
                m_owner = owner;
                RowId = rowId;
                Cells = new GridCellCollection();
            }

            /// <summary>ID of the row within the grid.</summary>
            public string RowId { get; private set; }

            /// <summary>True for a row the user typed into the grid's empty row.</summary>
            public bool IsNew { get; internal set; }

            /// <summary>True while cells the applet set (e.g. from a popup) wait for the user to apply them.</summary>
            internal bool SetByApplet { get; set; }

            internal object BoundKey { get; set; }

            /// <summary>The key of the row: its key column's value, else the bound item's key, else its row ID.</summary>
            public object Key
            {
                get
                {
                    if (m_owner.KeyColumn != null && Cells[m_owner.KeyColumn] != null && Cells[m_owner.KeyColumn].Value != null)
                        return Cells[m_owner.KeyColumn].Value;
                    return BoundKey ?? (IsNew ? null : RowId);
                }
            }

            public GridCellCollection Cells { get; private set; }

            /// <summary>Writes the cells with a Bind into the item's properties of the same path.</summary>
            public void CopyTo(object item)
            {
                foreach (GridCell cell in Cells)
                    if (!string.IsNullOrEmpty(cell.Column.Bind))
                        Assign(item, cell.Column.Bind, cell.Value);
            }
        }

        public class GridCellCollection : CollectionBase
        {
            public GridCell this[int index] { get { return (GridCell)List[index]; } }

            /// <summary>The cell of the column with this ID (or, failing that, this Bind).</summary>
            public GridCell this[string name]
            {
                get
                {
                    return List.Cast<GridCell>().FirstOrDefault(c => c.Column.ID == name)
                        ?? List.Cast<GridCell>().FirstOrDefault(c => c.Column.Bind == name);
                }
            }

            public GridCell GetByInternalColumnID(string id)
            {
                return this[id];
            }

            internal GridCell Set(GridColumn column, object value)
            {
                GridCell cell = List.Cast<GridCell>().FirstOrDefault(c => ReferenceEquals(c.Column, column));
                if (cell == null)
                {
                    cell = new GridCell(column);
                    List.Add(cell);
                }
                cell.Value = value;
                return cell;
            }
        }

        public class GridCell
        {
            internal GridCell(GridColumn column)
            {
                Column = column;
            }

            public GridColumn Column { get; private set; }
            public object Value { get; set; }

            /// <summary>The choices of a drop-down cell (value -> text), if any.</summary>
            public Dictionary<string, string> Choices { get; internal set; }
        }

        #endregion

        internal static object ConvertTo(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || (value is string && ((string)value).Length == 0 && target != typeof(string)))
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(value))
                return value;
            if (target.IsEnum)
                return Enum.Parse(target, Convert.ToString(value));
            if (target == typeof(bool) && value is string)
                return ((string)value).Length > 0 && (string)value != "0" && !string.Equals((string)value, "false", StringComparison.OrdinalIgnoreCase);
            return Convert.ChangeType(value, target, System.Globalization.CultureInfo.CurrentCulture);
        }
    }

    /// <summary>The columns of a grid; a column is found by index or by ID.</summary>
    public class GridColumnCollection : CollectionBase
    {
        public GridColumn this[int index] { get { return (GridColumn)List[index]; } }

        public GridColumn this[string id]
        {
            get { return List.Cast<GridColumn>().FirstOrDefault(c => c.ID == id); }
        }

        public void Add(GridColumn column)
        {
            List.Add(column);
        }

        public int IndexOf(GridColumn column)
        {
            return List.IndexOf(column);
        }
    }
}
