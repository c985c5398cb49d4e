// Stand-in for the Welririx application framework (not part of this module): the grid, its
// columns and the posted grid state. Rows come from a table given to AddData or from the
// collection that the columns' Bind paths name in the applet's component list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    [ParseChildren(true, "Template"), PersistChildren(false)]
    public class GridColumn : WelririxControl
    {
        public GridColumn() { }
        public GridColumn(string id, string headerText, string bind) { ID = id; Text = headerText; Bind = bind; }

        public DataType DataType { get; set; }
        public string ColumnType { get; set; }
        public bool UseCurrentCulture { get; set; }
        public bool Wrap { get; set; }
        public string Secured { get; set; }
        public string ZoomColumn { get; set; }
        public string Zoom { get; set; }
        public string Moniker { get; set; }
        public int DecimalPlaces { get; set; }
        public string SourceMoniker { get; set; }
        public string SourceMode { get; set; }
        public bool HideAlways { get; set; }

        [TemplateContainer(typeof(GridColumn)), PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate Template { get; set; }

        protected override void Render(HtmlTextWriter w) { }
    }

    /// <summary>The class a GridColumn.SourceMoniker names: it makes the column's cells from their rows.</summary>
    public interface IGridColumnSource
    {
        object CellValue(GridColumn column, DataRow row);
    }

    public class GridState
    {
        public GridState()
        {
            Columns = new List<GridColumn>();
            Rows = new GridRowCollection();
            SelectedRows = new GridRowCollection();
            AddedRows = new GridRowCollection();
            UpdatedRows = new GridRowCollection();
            DeletedKeys = new ArrayList();
        }

        public string ID { get; set; }
        public List<GridColumn> Columns { get; private set; }
        public GridRowCollection Rows { get; private set; }
        public GridRowCollection SelectedRows { get; set; }
        public GridRowCollection AddedRows { get; internal set; }
        public GridRowCollection UpdatedRows { get; internal set; }
        public ArrayList DeletedKeys { get; private set; }
        public bool CanAdd { get; set; }
        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }
        internal DataTable Table { get; set; }
        internal string KeyColumn { get; set; }

        public object SelectedKey { get { return SelectedRows.Count == 0 ? null : SelectedRows[0].Key; } }
        public object[] SelectedKeys { get { return SelectedRows.All.Select(r => r.Key).ToArray(); } }

        public Result Refresh(bool rebind) { return Result.Success; }

        public Result AddData(DataTable table) { return AddData(table, false); }

        public Result AddData(DataTable table, bool append)
        {
            Table = table;
            return Result.Success;
        }

        public Result ClearSelections() { SelectedRows = new GridRowCollection(); return Result.Success; }

        public class GridRowCollection : IEnumerable
        {
            readonly List<GridRow> rows = new List<GridRow>();
            public int Count { get { return rows.Count; } }
            public GridRow this[int index] { get { return rows[index]; } }
            public void Add(GridRow row) { rows.Add(row); }
            public IEnumerator GetEnumerator() { return rows.GetEnumerator(); }
            internal IEnumerable<GridRow> All { get { return rows; } }
        }

        public class GridRow
        {
            public GridRow() { Cells = new GridCellCollection(); }
            public GridCellCollection Cells { get; private set; }
            public object Key { get; set; }
            /// <summary>The component the row shows, when the grid is bound to a collection.</summary>
            public object Item { get; set; }
            internal IChildCollection Owner { get; set; }
        }

        public class GridCellCollection : IEnumerable
        {
            readonly List<GridCell> cells = new List<GridCell>();
            public int Count { get { return cells.Count; } }
            public GridCell this[int index] { get { return cells[index]; } }
            public GridCell this[string idOrBind] { get { return cells.FirstOrDefault(c => c.Column.ID == idOrBind || c.Column.Bind == idOrBind); } }
            public GridCell GetByInternalColumnID(string id) { return this[id]; }
            public void Add(GridCell cell) { cells.Add(cell); }
            public IEnumerator GetEnumerator() { return cells.GetEnumerator(); }
        }

        public class GridCell
        {
            public GridCell(GridColumn column, object value) { Column = column; Value = value; }
            public GridColumn Column { get; private set; }
            public object Value { get; set; }
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public class Grid : WelririxControl, IValueControl, IEventControl
    {
        readonly GridColumnCollection columns = new GridColumnCollection();
        GridState state = new GridState();
        DataTable table;

        public GridColumnCollection Columns { get { return columns; } }
        public bool UseBindForId { get; set; }
        public bool MultiSelect { get; set; }
        public bool MultiRowSelect { get { return MultiSelect; } set { MultiSelect = value; } }
        public bool SelectEnabled { get; set; }
        public bool HighlightRow { get; set; }
        public bool AllowColumnSelections { get; set; }
        public string SortColumn { get; set; }
        public string KeyColumn { get; set; }
        public string EventName { get; set; }
        public int Rows { get; set; }
        public string GridLines { get; set; }
        /// <summary>The rights live in the grid's state; they start from those of its last show.</summary>
        public bool CanAdd { get { return state.CanAdd; } set { state.CanAdd = value; } }
        public bool CanEdit { get { return state.CanEdit; } set { state.CanEdit = value; } }
        public bool CanDelete { get { return state.CanDelete; } set { state.CanDelete = value; } }
        /// <summary>The events of the Add and Delete buttons (Delete defaults to DeleteGridRows).</summary>
        public string AddEventName { get; set; }
        public string DeleteEventName { get; set; }
        /// <summary>Edit in place: a row of boxes gives the added row, or the new values of the selected one.</summary>
        public bool InPlace { get; set; }
        public int ViewAccessID { get; set; }
        public int DeleteAccessID { get; set; }
        public int AddAccessID { get; set; }

        public class GridColumnCollection : List<GridColumn> { }

        protected override void AddParsedSubObject(object obj)
        {
            if (obj is GridColumn) columns.Add((GridColumn)obj);
        }

        public Result AddData(DataTable data) { table = data; state.AddData(data); return Result.Success; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            VisualApplet applet = WPage == null ? null : WPage.AppletFor(this);
            GridState shown = applet == null ? null : applet.GetControlValue(UniqueID) as GridState;
            if (shown != null) { CanAdd = shown.CanAdd; CanEdit = shown.CanEdit; CanDelete = shown.CanDelete; }
        }

        public object Value
        {
            get { return state; }
            set { if (value is GridState) state = (GridState)value; }
        }

        /// <summary>Reads the posted selection against the rows the grid last showed.</summary>
        public bool LoadPosted(NameValueCollection form)
        {
            VisualApplet applet = WPage == null ? null : WPage.AppletFor(this);
            GridState shown = applet == null ? null : applet.GetControlValue(UniqueID) as GridState;
            if (shown != null) state = shown;
            state.ID = UniqueID;
            string[] picked = form.GetValues(UniqueID + "$sel") ?? new string[0];
            state.SelectedRows = new GridState.GridRowCollection();
            foreach (string s in picked)
            {
                int i;
                if (int.TryParse(s, out i) && i >= 0 && i < state.Rows.Count) state.SelectedRows.Add(state.Rows[i]);
            }
            state.AddedRows = new GridState.GridRowCollection();
            state.UpdatedRows = new GridState.GridRowCollection();
            if (!InPlace) return true;
            GridState.GridRow added = new GridState.GridRow(), sel = state.SelectedRows.Count == 1 ? state.SelectedRows[0] : null;
            GridState.GridRow updated = new GridState.GridRow { Key = sel == null ? null : sel.Key };
            for (int c = 0; c < state.Columns.Count; c++)
            {
                string v = form[UniqueID + "$new$" + c] ?? "";
                added.Cells.Add(new GridState.GridCell(state.Columns[c], v));
                if (sel != null) updated.Cells.Add(new GridState.GridCell(state.Columns[c], v.Length > 0 ? v : Show(sel.Cells[c].Value)));
                if (v.Length > 0 && state.AddedRows.Count == 0) state.AddedRows.Add(added);
            }
            if (sel != null) state.UpdatedRows.Add(updated);
            return true;
        }

        public string PostedEvent(NameValueCollection form, out object argument)
        {
            argument = null;
            string zoom = form[UniqueID + "$zoom"];
            if (zoom != null)
            {
                string[] rc = zoom.Split(':');
                int r, c;
                if (rc.Length == 2 && int.TryParse(rc[0], out r) && int.TryParse(rc[1], out c) && r < state.Rows.Count && c < state.Columns.Count)
                {
                    GridColumn col = state.Columns[c];
                    GridState.GridCell keyCell = string.IsNullOrEmpty(col.ZoomColumn) ? null : state.Rows[r].Cells[col.ZoomColumn];
                    argument = new object[] { col.Zoom, keyCell != null ? keyCell.Value : state.Rows[r].Key };
                    return "__zoom";
                }
            }
            if (form[UniqueID + "$add"] != null) return AddEventName ?? "";
            if (form[UniqueID + "$edit"] != null && state.SelectedKey != null)
            {
                argument = state.SelectedKey;
                return EventName ?? "";
            }
            if (form[UniqueID + "$row"] != null) return EventName;
            if (form[UniqueID + "$list"] != null)
            {
                ComponentList list = new ComponentList();
                foreach (GridState.GridRow row in state.SelectedRows) list.Add(row.Item, list.Count.ToString());
                argument = list;
                return EventName;
            }
            if (form[UniqueID + "$delete"] != null)
            {
                state.DeletedKeys.Clear();
                foreach (GridState.GridRow row in state.SelectedRows) state.DeletedKeys.Add(row.Key);
                argument = state;
                return DeleteEventName ?? "DeleteGridRows";
            }
            return null;
        }

        /// <summary>Rebuilds the rows from the table or from the bound collection.</summary>
        internal void Fill(VisualApplet applet)
        {
            GridState old = applet.GetControlValue(UniqueID) as GridState;
            DataTable data = table ?? state.Table ?? (old == null ? null : old.Table);
            List<object> oldSelected = old == null ? new List<object>() : old.SelectedKeys.ToList();
            GridState s = new GridState { ID = UniqueID, Table = data, KeyColumn = KeyColumn, CanAdd = CanAdd, CanEdit = CanEdit, CanDelete = CanDelete };
            s.Columns.AddRange(columns);
            if (data != null)
            {
                IEnumerable<DataRow> rows = data.Rows.Cast<DataRow>();
                if (!string.IsNullOrEmpty(SortColumn) && data.Columns.Contains(SortColumn)) rows = rows.OrderBy(r => r[SortColumn] is DBNull ? null : r[SortColumn]);
                foreach (DataRow dr in rows)
                {
                    GridState.GridRow row = new GridState.GridRow();
                    foreach (GridColumn c in columns)
                    {
                        string name = UseBindForId && data.Columns.Contains(c.Bind ?? "") || !data.Columns.Contains(c.ID ?? "") ? c.Bind : c.ID;
                        // A flat select names a Bind path's column by its last property.
                        if (name != null && !data.Columns.Contains(name)) name = name.Substring(name.LastIndexOf('.') + 1);
                        IGridColumnSource source = string.IsNullOrEmpty(c.SourceMoniker) ? null : ServerApplication.NewComponent(c.SourceMoniker, null, null) as IGridColumnSource;
                        row.Cells.Add(new GridState.GridCell(c, source != null ? source.CellValue(c, dr)
                            : name != null && data.Columns.Contains(name) && !(dr[name] is DBNull) ? dr[name] : null));
                    }
                    row.Key = !string.IsNullOrEmpty(KeyColumn) && data.Columns.Contains(KeyColumn) ? dr[KeyColumn] : (data.Columns.Count > 0 ? dr[0] : null);
                    s.Rows.Add(row);
                }
            }
            else
            {
                foreach (object[] item in BoundItems(applet.CompList))
                {
                    GridState.GridRow row = new GridState.GridRow { Item = item[0], Owner = item[2] as IChildCollection };
                    foreach (GridColumn c in columns)
                        row.Cells.Add(new GridState.GridCell(c, string.IsNullOrEmpty(c.Bind) ? null : PathValue.Get(item[0], Rest(c.Bind, (int)item[1], (string)item[3]))));
                    GridState.GridCell keyCell = string.IsNullOrEmpty(KeyColumn) ? null : row.Cells[KeyColumn];
                    IComponent comp = item[0] as IComponent;
                    row.Key = keyCell != null ? keyCell.Value : comp != null ? comp.PrimaryKey : null;
                    s.Rows.Add(row);
                }
            }
            foreach (GridState.GridRow row in s.Rows)
                if (row.Key != null && oldSelected.Contains(row.Key)) s.SelectedRows.Add(row);
            state = s;
        }

        static string Rest(string bind, int depth, string root)
        {
            string[] parts = bind.Split('.');
            // A Bind without the path to the collection is read on the row's component.
            return parts.Length > depth && parts[0] == root ? string.Join(".", parts.Skip(depth)) : bind;
        }

        /// <summary>The elements of the first collection met along the grid's Bind path (else its first column's),
        /// with the number of path segments that lead to it.</summary>
        IEnumerable<object[]> BoundItems(ComponentList list)
        {
            string path = string.IsNullOrEmpty(Bind) ? columns.Select(c => c.Bind).FirstOrDefault(b => !string.IsNullOrEmpty(b)) : Bind;
            if (path == null) yield break;
            string[] parts = path.Split('.');
            object o = list.Find(parts[0]);
            int depth = 1;
            while (o != null && !(o is IEnumerable) && depth < parts.Length)
            {
                o = PathValue.Get(o, parts[depth]);
                depth++;
            }
            IEnumerable items = o as IEnumerable;
            if (items == null || o is string) yield break;
            foreach (object item in items) yield return new object[] { item, depth, items, parts[0] };
        }

        static string Show(object v)
        {
            if (v == null || v is DBNull) return "";
            if (v is DateTime) return EditBox.FormatDate((DateTime)v);
            if (v is bool) return (bool)v ? "Y" : "N";
            return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>A single-select grid with SelectEnabled raises its EventName when a row is picked.</summary>
        string RowEvent
        {
            get
            {
                return SelectEnabled && !MultiSelect && !string.IsNullOrEmpty(EventName) ? " onclick=\"var f=this.form,h=document.createElement('input');h.type='hidden';h.name='"
                    + UniqueID + "$row';f.appendChild(h);f.submit()\"" : "";
            }
        }

        /// <summary>A multi-select grid whose EventName takes a ComponentList raises it with the selected rows' components.</summary>
        bool ListEvent
        {
            get
            {
                VisualApplet applet = WPage == null ? null : WPage.AppletFor(this);
                return MultiSelect && applet != null && applet.GetType().GetMethods().Any(m => m.Name == EventName
                    && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(ComponentList) }));
            }
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (WPage != null && !WPage.IsShown(this)) return;
            List<GridColumn> shown = state.Columns.Count > 0 ? state.Columns : columns;
            w.Write("<table id=\"" + ClientID + "\" class=\"grid\" border=\"1\"><tr><th></th>");
            foreach (GridColumn c in shown)
                if (!c.HideAlways && c.Visible) w.Write("<th>" + Enc(c.Text) + "</th>");
            w.Write("</tr>\n");
            for (int i = 0; i < state.Rows.Count; i++)
            {
                GridState.GridRow row = state.Rows[i];
                bool selected = state.SelectedRows.All.Contains(row);
                w.Write("<tr><td><input type=\"" + (MultiSelect ? "checkbox" : "radio") + "\" name=\"" + UniqueID + "$sel\" value=\"" + i + "\"" + (selected ? " checked=\"checked\"" : "") + RowEvent + " /></td>");
                for (int c = 0; c < shown.Count; c++)
                {
                    if (shown[c].HideAlways || !shown[c].Visible) continue;
                    string text = Enc(Show(row.Cells[c].Value));
                    if (!string.IsNullOrEmpty(shown[c].Zoom) && text.Length > 0)
                        w.Write("<td><button type=\"submit\" name=\"" + UniqueID + "$zoom\" value=\"" + i + ":" + c + "\">" + text + "</button></td>");
                    else
                        w.Write("<td>" + text + "</td>");
                }
                w.Write("</tr>\n");
            }
            if (InPlace && (CanAdd || CanEdit))
            {
                w.Write("<tr class=\"new\"><td></td>");
                for (int c = 0; c < shown.Count; c++)
                    if (!shown[c].HideAlways && shown[c].Visible) w.Write("<td><input type=\"text\" name=\"" + UniqueID + "$new$" + c + "\" /></td>");
                w.Write("</tr>\n");
            }
            w.Write("</table>");
            if (CanAdd && !string.IsNullOrEmpty(AddEventName)) w.Write("<input type=\"submit\" name=\"" + UniqueID + "$add\" value=\"Add\" />");
            if (CanEdit && !string.IsNullOrEmpty(EventName) && state.Rows.Count > 0) w.Write("<input type=\"submit\" name=\"" + UniqueID + "$edit\" value=\"Change\" />");
            if (CanDelete && state.Rows.Count > 0) w.Write("<input type=\"submit\" name=\"" + UniqueID + "$delete\" value=\"Delete\" />");
            if (ListEvent) w.Write("<input type=\"submit\" name=\"" + UniqueID + "$list\" value=\"Open selected\" />");
            RenderValidation(w);
        }
    }
}
