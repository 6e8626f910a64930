// Stand-in for the framework: the grid control and its columns.
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Welririx.Core;
    using Welririx.UI.Web;

    /// <summary>
    /// A column of a grid. Markup: Caption, Bind ("Item.Property.Path"), Format, MaxSize,
    /// HideAlways, ReadOnly, and PopupEvent (a "..." link in the cell that raises the applet event
    /// with SourceID "gridId!columnId" and the row as the grid's "_EDITOR_RECORD_").
    /// </summary>
    public class GridColumn : Control
    {
        public GridColumn()
        {
        }

        public GridColumn(string id, string caption, string bind)
        {
            ID = id;
            Caption = caption;
            Bind = bind;
        }

        public string Caption { get; set; }
        public string Bind { get; set; }
        public EditBox.TextFormats Format { get; set; }
        public int MaxSize { get; set; }
        public bool HideAlways { get; set; }
        public bool ReadOnly { get; set; }
        public string PopupEvent { get; set; }

        internal GridColumn Copy()
        {
            return new GridColumn(ID, Caption, Bind)
            {
                Format = Format,
                MaxSize = MaxSize,
                HideAlways = HideAlways,
                ReadOnly = ReadOnly,
                PopupEvent = PopupEvent,
                Visible = Visible
            };
        }
    }

    /// <summary>
    /// A grid shown as a table: a selector per row, editable cells, an empty row to add and a
    /// delete box when Editable. Its value (GridState) lives in the applet's control values.
    /// Markup: Bind, KeyColumn, Editable, SelectEvent (row selected), OnDoubleClickRuleId (row
    /// opened, with its key), and the events of the Apply link: DeleteEvent, AddEvent, UpdateEvent
    /// (without them the applet's DeleteGridRows, BindAddedGridRows, BindUpdatedGridRows run); a grid
    /// that is not Editable shows an Add link for its AddEvent (the applet opens its add dialog).
    /// </summary>
    [ParseChildren(false)]
    public class Grid : WebControl, IPostBackEventHandler
    {
        private GridState m_state = new GridState(null);

        public Grid()
            : base(HtmlTextWriterTag.Table)
        {
        }

        public GridState State { get { return m_state; } }

        public string Bind { get { return m_state.Bind; } set { m_state.Bind = value; } }
        public string KeyColumn { get { return m_state.KeyColumn; } set { m_state.KeyColumn = value; } }
        public bool UseBindForId { get { return m_state.UseBindForId; } set { m_state.UseBindForId = value; } }
        public bool SendSelectedRow { get { return m_state.SendSelectedRow; } set { m_state.SendSelectedRow = value; } }
        public string OnDoubleClickRuleId { get { return m_state.OnDoubleClickRuleId; } set { m_state.OnDoubleClickRuleId = value; } }
        public string SortColumn { get { return m_state.SortColumn; } set { m_state.SortColumn = value; } }
        public bool SortAscending { get { return m_state.SortAscending; } set { m_state.SortAscending = value; } }
        public GridColumnCollection Columns { get { return m_state.Columns; } }

        public bool Editable { get; set; }
        /// <summary>An Editable grid whose rows are only changed: no empty row to add, no delete box.</summary>
        public bool UpdateOnly { get; set; }
        public string SelectEvent { get; set; }
        public string AddEvent { get; set; }
        public string UpdateEvent { get; set; }
        public string DeleteEvent { get; set; }

        public void AddData(DataTable table)
        {
            m_state.AddData(table);
        }

        public void ClearData()
        {
            m_state.ClearData();
        }

        public string AddRow()
        {
            return m_state.AddRow();
        }

        public void SetCellData(string rowId, string columnId, object value)
        {
            m_state.SetCellData(rowId, columnId, value);
        }

        public void SetCellValueList(string rowId, string columnId, IDictionary choices, string value)
        {
            m_state.SetCellValueList(rowId, columnId, choices, value);
        }

        /// <summary>Takes over the grid's value kept by the applet (when it fits this grid) or keeps a new one there.</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            m_state.ID = ID;
            foreach (GridColumn column in Controls.OfType<GridColumn>())
                if (m_state.Columns[column.ID] == null)
                    m_state.Columns.Add(column.Copy());
            VisualContext context = ((Page)Page).AppletContext;
            if (context == null)
                return;
            GridState kept = context.ControlValues[ID] as GridState;
            if (kept != null && !((Page)Page).LoadingNewSwap && kept.Bind == m_state.Bind && m_state.Columns.Cast<GridColumn>().All(c => kept.Columns[c.ID] != null))
                m_state = kept;
            else
                context.ControlValues[ID] = m_state;
        }

        /// <summary>Reads the posted cells, new row, delete boxes and selection into the grid's value.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            NameValueCollection form = Page.Request.Form;
            if (!Page.IsPostBack || form[UniqueID + "$rows"] == null)
                return;
            GridState.GridRow[] pending = m_state.UpdatedRows.Cast<GridState.GridRow>().Where(r => r.SetByApplet).ToArray();
            GridState.GridRow picked = m_state.NewRowEdit != null && m_state.NewRowEdit.SetByApplet ? m_state.NewRowEdit : null;
            m_state.AcceptEdits();
            m_state.SelectedRows.Clear();
            string selected = form[UniqueID + "$sel"];
            foreach (GridState.GridRow row in m_state.Rows)
            {
                if (row.RowId == selected)
                    m_state.SelectedRows.Add(row);
                if (form[UniqueID + "$d$" + row.RowId] != null && row.Key != null)
                    m_state.DeletedKeys.Add(row.Key);
                bool changed = pending.Contains(row);
                // A cell set from a popup still waits for Apply.
                row.SetByApplet = changed;
                for (int i = 0; i < Columns.Count; i++)
                {
                    string posted = form[UniqueID + "$c$" + row.RowId + "$" + i];
                    if (posted != null && posted != CellText(row.Cells[Columns[i].ID]))
                    {
                        row.Cells.Set(Columns[i], posted);
                        changed = true;
                    }
                }
                if (changed)
                    m_state.UpdatedRows.Add(row);
            }
            // The new row has a cell for each input of the empty row; it is added when one was typed in.
            // A new row a popup filled is kept, with the cells the popup set, while it waits for Apply.
            GridState.GridRow added = m_state.NewRowEdit = picked ?? new GridState.GridRow(m_state, GridState.NewRowId) { IsNew = true };
            bool typed = false;
            for (int i = 0; i < Columns.Count; i++)
            {
                string posted = form[UniqueID + "$n$" + i];
                if (posted != null)
                    added.Cells.Set(Columns[i], posted);
                typed |= !string.IsNullOrEmpty(posted);
            }
            if (typed)
                m_state.AddedRows.Add(added);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            VisualContext context = ((Page)Page).AppletContext;
            if (context == null || string.IsNullOrEmpty(m_state.Bind) || (m_state.HasData && !m_state.BoundDataUpdated))
                return;
            IEnumerable collection = BoundCollection(context, m_state.Bind);
            if (collection != null)
                m_state.BindTo(collection);
        }

        /// <summary>The collection a Bind names: a CompList ID, or "&lt;CompList id&gt;.&lt;property path&gt;" (a child collection of a component).</summary>
        internal static IEnumerable BoundCollection(VisualContext context, string bind)
        {
            object bound = context.CompList.GetByID(bind);
            int dot = bind == null ? -1 : bind.IndexOf('.');
            if (bound == null && dot > 0 && context.CompList.GetByID(bind.Substring(0, dot)) != null)
                bound = GridState.Evaluate(context.CompList.GetByID(bind.Substring(0, dot)), bind.Substring(dot + 1));
            return bound as IEnumerable;
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            string[] parts = eventArgument.Split('|');
            Page page = (Page)Page;
            GridState.GridRow row = parts.Length > 1 ? m_state.FindRow(parts[1]) : null;
            switch (parts[0])
            {
                case "select":
                    m_state.SelectedRows.Clear();
                    if (row != null)
                        m_state.SelectedRows.Add(row);
                    page.RaiseAppletEvent(SelectEvent, ID);
                    break;
                case "open":
                    m_state.SelectedRows.Clear();
                    if (row != null)
                        m_state.SelectedRows.Add(row);
                    page.RaiseAppletEvent(OnDoubleClickRuleId, ID, row == null ? null : row.Key);
                    break;
                case "popup":
                    m_state.EditorRowId = parts[1];
                    GridColumn column = Columns[int.Parse(parts[2], CultureInfo.InvariantCulture)];
                    page.RaiseAppletEvent(column.PopupEvent, ID + "!" + column.ID);
                    break;
                case "add":
                    page.RaiseAppletEvent(AddEvent, ID);
                    break;
                case "apply":
                    // The delete and the add may accept the edits; the rows added and updated (e.g. picked) beside them still wait for theirs.
                    GridState.GridRow[] added = m_state.AddedRows.Cast<GridState.GridRow>().ToArray();
                    GridState.GridRow[] updated = m_state.UpdatedRows.Cast<GridState.GridRow>().ToArray();
                    if (m_state.DeletedKeys.Count > 0)
                    {
                        page.RaiseGridEdits(this, DeleteEvent, applet => applet.DeleteGridRows(m_state));
                        // Deleted rows leave the screen as they leave the bound collection.
                        m_state.BoundDataUpdated = true;
                        Wait(m_state.AddedRows, added);
                    }
                    if (m_state.AddedRows.Count > 0)
                        page.RaiseGridEdits(this, AddEvent, applet => applet.BindGridEdits(m_state, true));
                    Wait(m_state.UpdatedRows, updated);
                    if (m_state.UpdatedRows.Count > 0)
                        page.RaiseGridEdits(this, UpdateEvent, applet => applet.BindGridEdits(m_state, false));
                    break;
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            GridColumn[] shown = Columns.Cast<GridColumn>().Where(c => c.Visible && !c.HideAlways).ToArray();
            bool deletable = (Editable && !UpdateOnly) || !string.IsNullOrEmpty(DeleteEvent);
            writer.Write("<tr><th></th>");
            foreach (GridColumn column in shown)
                writer.Write("<th>{0}</th>", HttpUtility.HtmlEncode(column.Caption ?? column.ID));
            writer.Write(deletable ? "<th>Delete</th></tr>" : "</tr>");
            foreach (GridState.GridRow row in m_state.Rows)
            {
                string open = string.IsNullOrEmpty(OnDoubleClickRuleId) ? string.Empty
                    : " ondblclick=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackEventReference(this, "open|" + row.RowId)) + "\"";
                writer.Write("<tr{0}><td><input type=\"radio\" name=\"{1}$sel\" value=\"{2}\"{3}{4}/></td>", open, UniqueID, row.RowId,
                    m_state.SelectedRows.Contains(row) ? " checked=\"checked\"" : string.Empty,
                    string.IsNullOrEmpty(SelectEvent) ? string.Empty : " onclick=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackEventReference(this, "select|" + row.RowId)) + "\"");
                foreach (GridColumn column in shown)
                {
                    GridState.GridCell cell = row.Cells[column.ID];
                    writer.Write("<td>");
                    RenderCell(writer, UniqueID + "$c$" + row.RowId + "$" + Columns.IndexOf(column), column, cell);
                    RenderPopupLink(writer, row.RowId, column);
                    writer.Write("</td>");
                }
                if (deletable)
                    writer.Write("<td><input type=\"checkbox\" name=\"{0}$d${1}\"/></td>", UniqueID, row.RowId);
                writer.Write("</tr>");
            }
            if (Editable && !UpdateOnly)
            {
                GridState.GridRow added = m_state.NewRowEdit != null && m_state.NewRowEdit.SetByApplet ? m_state.NewRowEdit : null;
                writer.Write("<tr><td>+</td>");
                foreach (GridColumn column in shown)
                {
                    writer.Write("<td>");
                    RenderCell(writer, UniqueID + "$n$" + Columns.IndexOf(column), column, added == null ? null : added.Cells[column.ID]);
                    RenderPopupLink(writer, GridState.NewRowId, column);
                    writer.Write("</td>");
                }
                writer.Write(deletable ? "<td></td></tr>" : "</tr>");
            }
            writer.Write("<tr><td colspan=\"{0}\"><input type=\"hidden\" name=\"{1}$rows\" value=\"1\"/>", shown.Length + 2, UniqueID);
            if (Editable || deletable)
                writer.Write("<a href=\"{0}\">Apply</a>", HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, "apply")));
            if (!Editable && !string.IsNullOrEmpty(AddEvent))
                writer.Write(" <a href=\"{0}\">Add</a>", HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, "add")));
            writer.Write("</td></tr>");
        }

        private void RenderPopupLink(HtmlTextWriter writer, string rowId, GridColumn column)
        {
            if (!string.IsNullOrEmpty(column.PopupEvent))
                writer.Write(" <a href=\"{0}\">...</a>", HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, "popup|" + rowId + "|" + Columns.IndexOf(column))));
        }

        /// <summary>Puts back the rows of this post that a handler's accepted edits took from the list.</summary>
        private static void Wait(GridState.GridRowCollection list, GridState.GridRow[] rows)
        {
            foreach (GridState.GridRow row in rows.Where(r => !list.Contains(r)))
                list.Add(row);
        }

        /// <summary>The text a cell shows, and a post is compared with: a date as a short date, an empty date as nothing.</summary>
        private static string CellText(GridState.GridCell cell)
        {
            object value = cell == null ? null : cell.Value;
            return value is DateTime ? ((DateTime)value == DateTime.MinValue ? string.Empty : ((DateTime)value).ToString("d", CultureInfo.CurrentCulture))
                : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        private void RenderCell(HtmlTextWriter writer, string name, GridColumn column, GridState.GridCell cell)
        {
            string text = CellText(cell);
            if (cell != null && cell.Choices != null && Editable && !column.ReadOnly)
            {
                writer.Write("<select name=\"{0}\">", name);
                foreach (var choice in cell.Choices)
                    writer.Write("<option value=\"{0}\"{1}>{2}</option>", HttpUtility.HtmlAttributeEncode(choice.Key),
                        choice.Key == text ? " selected=\"selected\"" : string.Empty, HttpUtility.HtmlEncode(choice.Value));
                writer.Write("</select>");
            }
            else if (Editable && !column.ReadOnly)
                writer.Write("<input type=\"text\" name=\"{0}\" value=\"{1}\"/>", name, HttpUtility.HtmlAttributeEncode(text));
            else
                writer.WriteEncodedText(text ?? string.Empty);
        }
    }
}
