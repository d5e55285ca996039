// Stand-in for the DevExpress ASP.NET grid (not served by any registry): an ordinary Web Forms
// control that binds its DataSource on demand and renders its data columns as a table, with only
// the members that Aurora's pages and markup use. Editing and callbacks run in DevExpress' client
// script, which this stand-in does not provide; their server events are declared for the markup.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.Data
{
    public class ASPxDataUpdatingEventArgs : System.ComponentModel.CancelEventArgs
    {
        private readonly OrderedDictionary keys = new OrderedDictionary();
        private readonly OrderedDictionary oldValues = new OrderedDictionary();
        private readonly OrderedDictionary newValues = new OrderedDictionary();

        public OrderedDictionary Keys { get { return keys; } }

        public OrderedDictionary OldValues { get { return oldValues; } }

        public OrderedDictionary NewValues { get { return newValues; } }
    }

    public class ASPxDataInsertingEventArgs : System.ComponentModel.CancelEventArgs
    {
        private readonly OrderedDictionary newValues = new OrderedDictionary();

        public OrderedDictionary NewValues { get { return newValues; } }
    }

    public class ASPxDataDeletingEventArgs : System.ComponentModel.CancelEventArgs
    {
        private readonly OrderedDictionary keys = new OrderedDictionary();

        public OrderedDictionary Keys { get { return keys; } }
    }

    public delegate void ASPxDataUpdatingEventHandler(object sender, ASPxDataUpdatingEventArgs e);

    public delegate void ASPxDataInsertingEventHandler(object sender, ASPxDataInsertingEventArgs e);

    public delegate void ASPxDataDeletingEventHandler(object sender, ASPxDataDeletingEventArgs e);
}

namespace DevExpress.Web.ASPxGridView
{
    using DevExpress.Web.Data;

    public class GridViewColumn
    {
        public GridViewColumn()
        {
            Visible = true;
        }

        public string Caption { get; set; }

        public bool Visible { get; set; }

        public int VisibleIndex { get; set; }

        public Unit Width { get; set; }
    }

    public class GridViewDataColumn : GridViewColumn
    {
        public string FieldName { get; set; }

        public bool ReadOnly { get; set; }

        public string HeaderText { get { return Caption ?? FieldName; } }
    }

    public class GridViewDataTextColumn : GridViewDataColumn { }

    public class GridViewDataDateColumn : GridViewDataColumn { }

    /// <summary>
    /// A column whose value is an image URL.
    /// </summary>
    public class GridViewDataImageColumn : GridViewDataColumn { }

    public class GridViewCommandColumnButton
    {
        public bool Visible { get; set; }
    }

    public class GridViewCommandColumn : GridViewColumn
    {
        private readonly GridViewCommandColumnButton newButton = new GridViewCommandColumnButton();
        private readonly GridViewCommandColumnButton editButton = new GridViewCommandColumnButton();
        private readonly GridViewCommandColumnButton deleteButton = new GridViewCommandColumnButton();

        public bool ShowSelectCheckbox { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewCommandColumnButton NewButton { get { return newButton; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewCommandColumnButton EditButton { get { return editButton; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewCommandColumnButton DeleteButton { get { return deleteButton; } }
    }

    public class GridViewColumnCollection : CollectionBase
    {
        public GridViewColumn this[int index] { get { return (GridViewColumn)List[index]; } }

        public void Add(GridViewColumn column)
        {
            List.Add(column);
        }
    }

    public class ASPxGridViewBehaviorSettings
    {
        public bool AllowSelectByRowClick { get; set; }

        public bool AllowFocusedRow { get; set; }

        public bool AllowMultiSelection { get; set; }

        public bool ConfirmDelete { get; set; }
    }

    public enum GridViewEditingMode
    {
        EditForm,
        Inline
    }

    public class ASPxGridViewEditingSettings
    {
        public GridViewEditingMode Mode { get; set; }
    }

    public class ASPxGridViewEditorEventArgs : EventArgs
    {
        public ASPxGridViewEditorEventArgs(GridViewDataColumn column, Control editor)
        {
            Column = column;
            Editor = editor;
        }

        public GridViewDataColumn Column { get; private set; }

        public Control Editor { get; private set; }
    }

    public class ASPxGridViewColumnDisplayTextEventArgs : EventArgs
    {
        public ASPxGridViewColumnDisplayTextEventArgs(GridViewDataColumn column, int visibleIndex, object value)
        {
            Column = column;
            VisibleIndex = visibleIndex;
            Value = value;
        }

        public GridViewDataColumn Column { get; private set; }

        public int VisibleIndex { get; private set; }

        public object Value { get; private set; }

        public string DisplayText { get; set; }
    }

    public class ASPxGridViewCustomCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters)
        {
            Parameters = parameters;
        }

        public string Parameters { get; private set; }
    }

    public class ASPxGridViewTableDataCellEventArgs : EventArgs
    {
        public ASPxGridViewTableDataCellEventArgs(TableCell cell, GridViewDataColumn dataColumn, int visibleIndex)
        {
            Cell = cell;
            DataColumn = dataColumn;
            VisibleIndex = visibleIndex;
        }

        public TableCell Cell { get; private set; }

        public GridViewDataColumn DataColumn { get; private set; }

        public int VisibleIndex { get; private set; }
    }

    public delegate void ASPxGridViewEditorEventHandler(object sender, ASPxGridViewEditorEventArgs e);

    public delegate void ASPxGridViewColumnDisplayTextEventHandler(object sender, ASPxGridViewColumnDisplayTextEventArgs e);

    public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);

    public delegate void ASPxGridViewTableDataCellEventHandler(object sender, ASPxGridViewTableDataCellEventArgs e);

    /// <summary>
    /// Binds on demand (DataBinding is raised when no DataSource is set) and renders one table row
    /// per data item, each cell's text from CustomColumnDisplayText and each cell handed to
    /// HtmlDataCellPrepared.
    /// </summary>
    public class ASPxGridView : ASPxWebControl
    {
        private readonly GridViewColumnCollection columns = new GridViewColumnCollection();
        private readonly ClientSideEvents clientSideEvents = new ClientSideEvents();
        private readonly ASPxGridViewBehaviorSettings settingsBehavior = new ASPxGridViewBehaviorSettings();
        private readonly ASPxGridViewEditingSettings settingsEditing = new ASPxGridViewEditingSettings();

        public event ASPxDataUpdatingEventHandler RowUpdating;
        public event ASPxDataInsertingEventHandler RowInserting;
        public event ASPxDataDeletingEventHandler RowDeleting;
        public event ASPxGridViewEditorEventHandler CellEditorInitialize;
        public event ASPxGridViewColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event ASPxGridViewCustomCallbackEventHandler CustomCallback;
        public event ASPxGridViewTableDataCellEventHandler HtmlDataCellPrepared;

        public object DataSource { get; set; }

        public string KeyFieldName { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewColumnCollection Columns { get { return columns; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ASPxGridViewBehaviorSettings SettingsBehavior { get { return settingsBehavior; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ASPxGridViewEditingSettings SettingsEditing { get { return settingsEditing; } }

        /// <summary>
        /// Leaves edit mode; the stand-in has no edit form, so there is nothing to close.
        /// </summary>
        public void CancelEdit()
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (DataSource == null)
                DataBind();
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            Table table = new Table();
            TableRow header = new TableRow();
            table.Rows.Add(header);
            foreach (GridViewColumn column in columns)
            {
                GridViewDataColumn dataColumn = column as GridViewDataColumn;
                if (dataColumn != null && dataColumn.Visible)
                    header.Cells.Add(new TableHeaderCell { Text = System.Web.HttpUtility.HtmlEncode(dataColumn.HeaderText) });
            }

            int visibleIndex = 0;
            foreach (object item in GetItems())
            {
                TableRow row = new TableRow();
                foreach (GridViewColumn column in columns)
                {
                    GridViewDataColumn dataColumn = column as GridViewDataColumn;
                    if (dataColumn == null || !dataColumn.Visible)
                        continue;
                    object value = DataBinder.GetPropertyValue(item, dataColumn.FieldName);
                    if (value == DBNull.Value)
                        value = null;
                    TableCell cell = new TableCell();
                    if (column is GridViewDataImageColumn)
                    {
                        cell.Controls.Add(new Image { ImageUrl = Convert.ToString(value) });
                    }
                    else
                    {
                        ASPxGridViewColumnDisplayTextEventArgs args = new ASPxGridViewColumnDisplayTextEventArgs(dataColumn, visibleIndex, value);
                        args.DisplayText = Convert.ToString(value);
                        if (CustomColumnDisplayText != null)
                            CustomColumnDisplayText(this, args);
                        cell.Text = System.Web.HttpUtility.HtmlEncode(args.DisplayText);
                    }
                    if (HtmlDataCellPrepared != null)
                        HtmlDataCellPrepared(this, new ASPxGridViewTableDataCellEventArgs(cell, dataColumn, visibleIndex));
                    row.Cells.Add(cell);
                }
                table.Rows.Add(row);
                visibleIndex++;
            }
            table.RenderControl(writer);
        }

        private IEnumerable GetItems()
        {
            DataTable dataTable = DataSource as DataTable;
            if (dataTable != null)
                return dataTable.DefaultView;
            return (DataSource as IEnumerable) ?? new object[0];
        }
    }
}
