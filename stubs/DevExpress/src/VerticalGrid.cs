// Stand-in for DevExpress WinForms (DevExpress.XtraVerticalGrid and its Rows, Events and ViewInfo
// namespaces), written on plain WinForms: a scrolling control that lays out one line per row, a
// caption label and a live editor control per cell, category rows as collapsible headers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid.ViewInfo;

namespace DevExpress.XtraVerticalGrid
{
    /// <summary>
    /// A vertical grid. A user's change in a cell editor raises CellValueChanging; the value
    /// reaches the row when the editor is posted (PostEditor, Enter, or leaving a validated editor),
    /// which raises CellValueChanged. RecordCellStyle sets each cell's colours on every Refresh.
    /// </summary>
    public class VGridControl : ScrollableControl
    {
        private const int Indent = 12;
        private readonly VGridRows _rows;
        private BaseRow _focusedRow;
        private BaseEdit _activeEditor;
        private bool _inLayout;

        public event CellValueChangedEventHandler CellValueChanging;
        public event CellValueChangedEventHandler CellValueChanged;
        public event GetCustomRowCellStyleEventHandler RecordCellStyle;

        public VGridControl()
        {
            _rows = new VGridRows(this, null);
            AutoScroll = true;
            BackColor = SystemColors.Control;
            RowHeaderWidth = 180;
        }

        public VGridRows Rows { get { return _rows; } }

        /// <summary>Width of the caption column.</summary>
        public int RowHeaderWidth { get; set; }

        /// <summary>The editor of the cell being edited, or null.</summary>
        public BaseEdit ActiveEditor { get { return _activeEditor; } }

        public BaseRow FocusedRow
        {
            get { return _focusedRow; }
            set
            {
                Activate(null);
                _focusedRow = value;
                if (value == null) return;
                IList<RowProperties> cells = value.Cells;
                if (cells.Count > 0 && cells[0].Editor != null)
                {
                    Activate(cells[0].Editor);
                    if (cells[0].Editor.Controls.Count > 0) cells[0].Editor.Controls[0].Focus();
                }
            }
        }

        /// <summary>Validates the active editor and, if accepted, gives its value to the row.</summary>
        public void PostEditor()
        {
            if (_activeEditor != null && _activeEditor.DoValidate()) Commit(_activeEditor);
        }

        public VGridHitInfo CalcHitInfo(Point point)
        {
            BaseRow hit = null;
            Walk(_rows, 0, true, (row, indent, visible) => { if (visible && row.Bounds.Contains(point)) hit = row; });
            return new VGridHitInfo(hit);
        }

        public override void Refresh()
        {
            ApplyStyles();
            base.Refresh();
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            LayoutRows();
        }

        private void Activate(BaseEdit editor)
        {
            if (_activeEditor != null && _activeEditor != editor) _activeEditor.EndSession();
            _activeEditor = editor;
            if (editor != null) _focusedRow = editor.Cell.Row;
        }

        private void Commit(BaseEdit editor)
        {
            RowProperties cell = editor.Cell;
            if (Equals(cell.Value, editor.EditValue)) return;
            cell.SetValueFromEditor(editor.EditValue);
            Activate(editor);
            if (CellValueChanged != null) CellValueChanged(this, new CellValueChangedEventArgs(cell.Row, editor.EditValue));
            ApplyStyles();
        }

        internal void RowsChanged()
        {
            LayoutRows();
            ApplyStyles();
        }

        internal void AttachRow(BaseRow row)
        {
            row.Grid = this;
            if (row is CategoryRow)
            {
                Label header = NewLabel(row.Properties);
                header.Font = new Font(Font, FontStyle.Bold);
                header.BackColor = SystemColors.ControlLight;
                header.Click += (s, e) => row.Expanded = !row.Expanded;
            }
            else
            {
                foreach (RowProperties cell in row.Cells) AttachCell(cell);
            }
            foreach (BaseRow child in row.ChildRows) AttachRow(child);
        }

        internal void AttachCell(RowProperties cell)
        {
            NewLabel(cell);
            CreateEditor(cell);
        }

        private Label NewLabel(RowProperties cell)
        {
            Label label = new Label();
            label.Text = cell.Caption;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.AutoEllipsis = true;
            cell.CaptionLabel = label;
            Controls.Add(label);
            HookMouse(label);
            return label;
        }

        /// <summary>(Re)creates the editor control of a cell from its RowEdit.</summary>
        internal void CreateEditor(RowProperties cell)
        {
            if (cell.Editor != null)
            {
                if (_activeEditor == cell.Editor) _activeEditor = null;
                Controls.Remove(cell.Editor);
                cell.Editor.Dispose();
            }
            BaseEdit editor = cell.Item.CreateEditor();
            editor.Cell = cell;
            editor.RowReadOnly = cell.ReadOnly;
            editor.SetValueSilently(cell.Value);
            editor.EditValueChanged += (s, e) =>
            {
                Activate(editor);
                if (CellValueChanging != null) CellValueChanging(this, new CellValueChangedEventArgs(cell.Row, editor.EditValue));
            };
            editor.InnerEnter += (s, e) => Activate(editor);
            editor.Posted += (s, e) => Commit(editor);
            cell.Editor = editor;
            Controls.Add(editor);
            HookMouse(editor);
        }

        /// <summary>Mouse presses on a row's controls reach the grid's MouseDown in grid coordinates.</summary>
        private void HookMouse(Control control)
        {
            control.MouseDown += (s, e) =>
            {
                Point point = PointToClient(control.PointToScreen(e.Location));
                OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta));
            };
            control.ControlAdded += (s, e) => HookMouse(e.Control);
            foreach (Control child in control.Controls) HookMouse(child);
        }

        private static void Walk(VGridRows rows, int indent, bool shown, Action<BaseRow, int, bool> visit)
        {
            foreach (BaseRow row in rows)
            {
                bool visible = shown && row.Visible;
                visit(row, indent, visible);
                Walk(row.ChildRows, indent + Indent, visible && row.Expanded, visit);
            }
        }

        private static int RowHeight(BaseRow row)
        {
            int height = row is CategoryRow ? 20 : 22;
            foreach (RowProperties cell in row.Cells) height = Math.Max(height, cell.Item.RowHeight);
            return height;
        }

        /// <summary>The caption and editor rectangles of each cell of a row.</summary>
        private void ForEachCell(BaseRow row, int y, int height, int indent, int width, Action<RowProperties, Rectangle, Rectangle> use)
        {
            IList<RowProperties> cells = row.Cells;
            int header = Math.Min(RowHeaderWidth, width / 2);
            int captionWidth = Math.Max(0, header - indent);
            if (cells.Count == 0) return;
            if (!(row is MultiEditorRow))
            {
                use(cells[0], new Rectangle(indent, y, captionWidth, height), new Rectangle(header, y, width - header, height));
                return;
            }
            float total = 0;
            for (int i = 0; i < cells.Count; i++)
            {
                MultiEditorRowProperties cell = (MultiEditorRowProperties)cells[i];
                total += cell.CellWidth + (i > 0 ? cell.Width : 0);
            }
            float rest = (width - header) / Math.Max(1f, total);
            float x = header;
            for (int i = 0; i < cells.Count; i++)
            {
                MultiEditorRowProperties cell = (MultiEditorRowProperties)cells[i];
                Rectangle caption = new Rectangle(indent, y, captionWidth, height);
                if (i > 0)
                {
                    caption = new Rectangle((int)x, y, (int)(rest * cell.Width), height);
                    x += rest * cell.Width;
                }
                int right = i == cells.Count - 1 ? width : (int)(x + rest * cell.CellWidth);
                use(cell, caption, new Rectangle((int)x, y, right - (int)x, height));
                x += rest * cell.CellWidth;
            }
        }

        internal void LayoutRows()
        {
            if (_inLayout) return;
            _inLayout = true;
            int width;
            try
            {
                SuspendLayout();
                width = ClientSize.Width;
                int y = AutoScrollPosition.Y;
                Walk(_rows, 0, true, (row, indent, visible) =>
                {
                    int height = RowHeight(row);
                    row.Bounds = visible ? new Rectangle(0, y, width, height) : Rectangle.Empty;
                    if (row is CategoryRow)
                        Place(row.Properties.CaptionLabel, visible, new Rectangle(indent, y, width - indent, height));
                    else
                        ForEachCell(row, y, height, indent, width, (cell, caption, edit) =>
                        {
                            Place(cell.CaptionLabel, visible, caption);
                            Place(cell.Editor, visible, edit);
                        });
                    if (visible) y += height + 1;
                });
                AutoScrollMinSize = new Size(0, y - AutoScrollPosition.Y);
                ResumeLayout();
            }
            finally
            {
                _inLayout = false;
            }
            // A scroll bar shown or hidden by the new height changes the width once more.
            if (width != ClientSize.Width) LayoutRows();
        }

        private static void Place(Control control, bool visible, Rectangle bounds)
        {
            if (control == null) return;
            control.Visible = visible;
            if (visible) control.Bounds = bounds;
        }

        /// <summary>Asks RecordCellStyle for each cell's appearance and applies it.</summary>
        internal void ApplyStyles()
        {
            Walk(_rows, 0, true, (row, indent, visible) =>
            {
                IList<RowProperties> cells = row.Cells;
                for (int i = 0; i < cells.Count; i++)
                {
                    RowProperties cell = cells[i];
                    if (cell.Editor == null) continue;
                    AppearanceObject appearance = new AppearanceObject();
                    appearance.BackColor = row.Appearance.BackColor;
                    if (RecordCellStyle != null) RecordCellStyle(this, new GetCustomRowCellStyleEventArgs(row, i, appearance));
                    cell.Editor.CellStyle = appearance;
                    cell.Editor.RefreshEditor();
                    cell.CaptionLabel.BackColor = row.Appearance.BackColor.IsEmpty ? SystemColors.Control : row.Appearance.BackColor;
                }
            });
        }

        /// <summary>The rows as printed: captions as text, values through each item's GetBrick.</summary>
        internal Bitmap CreatePrintImage()
        {
            int width = Math.Max(ClientSize.Width, 400);
            int total = 0;
            Walk(_rows, 0, true, (row, indent, visible) => { if (visible) total += RowHeight(row) + 1; });
            Bitmap bitmap = new Bitmap(width, Math.Max(1, total));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                int y = 0;
                Walk(_rows, 0, true, (row, indent, visible) =>
                {
                    if (!visible) return;
                    int height = RowHeight(row);
                    if (row is CategoryRow)
                    {
                        g.FillRectangle(Brushes.LightGray, 0, y, width, height);
                        BaseEditPainter.DrawText(g, row.Properties.Caption, new Rectangle(indent + 2, y, width - indent, height));
                    }
                    else
                    {
                        ForEachCell(row, y, height, indent, width, (cell, caption, edit) =>
                        {
                            BaseEditPainter.DrawText(g, cell.Caption, caption);
                            cell.Item.GetBrick(new PrintCellHelperInfo(cell.Value, edit)).Draw(g);
                        });
                    }
                    g.DrawLine(Pens.Gray, 0, y + height, width, y + height);
                    y += height + 1;
                });
            }
            return bitmap;
        }
    }
}

namespace DevExpress.XtraVerticalGrid.Rows
{
    /// <summary>How the cells of a multi-editor row are separated.</summary>
    public enum SeparatorKind { VertLine, String, ShortEnd }

    /// <summary>One cell of a row: caption, value, editor kind and read-only state.</summary>
    public class RowProperties
    {
        private string _caption;
        private object _value;
        private RepositoryItem _rowEdit;
        private RepositoryItem _defaultEdit;
        private bool _readOnly;
        internal BaseRow Row;
        internal Label CaptionLabel;
        internal BaseEdit Editor;

        public RowProperties() { }

        public RowProperties(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; set; }

        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                if (CaptionLabel != null) CaptionLabel.Text = value;
            }
        }

        /// <summary>The cell's value; setting it shows it in the editor without raising edit events.</summary>
        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (Editor != null) Editor.SetValueSilently(value);
            }
        }

        public RepositoryItem RowEdit
        {
            get { return _rowEdit; }
            set
            {
                _rowEdit = value;
                if (Editor != null)
                {
                    Row.Grid.CreateEditor(this);
                    Row.Grid.RowsChanged();
                }
            }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                if (Editor == null) return;
                Editor.RowReadOnly = value;
                Editor.RefreshEditor();
            }
        }

        /// <summary>RowEdit, or a text editor when none is set.</summary>
        internal RepositoryItem Item
        {
            get { return _rowEdit ?? (_defaultEdit ?? (_defaultEdit = new RepositoryItemTextEdit())); }
        }

        internal void SetValueFromEditor(object value)
        {
            _value = value;
        }
    }

    /// <summary>One cell of a MultiEditorRow, with its caption and editor widths as layout weights.</summary>
    public class MultiEditorRowProperties : RowProperties
    {
        private int _width = 100;
        private int _cellWidth = 100;

        public int Width { get { return _width; } }

        public int CellWidth { get { return _cellWidth; } }

        internal void SetWidth(int width)
        {
            _width = width;
            if (Row != null && Row.Grid != null) Row.Grid.LayoutRows();
        }

        internal void SetCellWidth(int cellWidth)
        {
            _cellWidth = cellWidth;
            if (Row != null && Row.Grid != null) Row.Grid.LayoutRows();
        }
    }

    /// <summary>A list of rows: the grid's top rows or a row's children.</summary>
    public class VGridRows : IEnumerable<BaseRow>
    {
        private readonly List<BaseRow> _rows = new List<BaseRow>();
        private readonly VGridControl _grid;
        private readonly BaseRow _parent;

        internal VGridRows(VGridControl grid, BaseRow parent)
        {
            _grid = grid;
            _parent = parent;
        }

        public int Count { get { return _rows.Count; } }

        public BaseRow this[int index] { get { return _rows[index]; } }

        private VGridControl Grid { get { return _grid ?? (_parent == null ? null : _parent.Grid); } }

        public void Add(BaseRow row)
        {
            AddRange(new[] { row });
        }

        public void AddRange(BaseRow[] rows)
        {
            foreach (BaseRow row in rows)
            {
                row.ParentRow = _parent;
                _rows.Add(row);
                if (Grid != null) Grid.AttachRow(row);
            }
            if (Grid != null) Grid.RowsChanged();
        }

        public IEnumerator<BaseRow> GetEnumerator() { return _rows.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return _rows.GetEnumerator(); }
    }

    public abstract class BaseRow
    {
        private readonly AppearanceObject _appearance = new AppearanceObject();
        private readonly VGridRows _childRows;
        private bool _visible = true;
        private bool _expanded = true;
        internal Rectangle Bounds;

        protected BaseRow()
        {
            _childRows = new VGridRows(null, this);
            _appearance.Changed += (s, e) => { if (Grid != null) Grid.ApplyStyles(); };
        }

        public string Name { get; set; }

        public abstract RowProperties Properties { get; }

        public AppearanceObject Appearance { get { return _appearance; } }

        public VGridControl Grid { get; internal set; }

        public BaseRow ParentRow { get; internal set; }

        public VGridRows ChildRows { get { return _childRows; } }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; if (Grid != null) Grid.LayoutRows(); }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; if (Grid != null) Grid.LayoutRows(); }
        }

        /// <summary>The cells shown on the row's line.</summary>
        internal abstract IList<RowProperties> Cells { get; }
    }

    /// <summary>A header row grouping its child rows; clicking it folds them.</summary>
    public class CategoryRow : BaseRow
    {
        private readonly RowProperties _properties = new RowProperties();

        public CategoryRow()
        {
            _properties.Row = this;
        }

        public CategoryRow(string caption) : this()
        {
            _properties.Caption = caption;
        }

        public override RowProperties Properties { get { return _properties; } }

        internal override IList<RowProperties> Cells { get { return new RowProperties[0]; } }
    }

    /// <summary>A row with one caption and one editor.</summary>
    public class EditorRow : BaseRow
    {
        private readonly RowProperties _properties;

        public EditorRow() : this(null) { }

        public EditorRow(string fieldName)
        {
            _properties = new RowProperties(fieldName);
            _properties.Row = this;
            Name = fieldName;
        }

        public override RowProperties Properties { get { return _properties; } }

        internal override IList<RowProperties> Cells { get { return new[] { _properties }; } }
    }

    public class MultiEditorRowPropertiesCollection : Collection<MultiEditorRowProperties>
    {
        private readonly MultiEditorRow _row;

        internal MultiEditorRowPropertiesCollection(MultiEditorRow row)
        {
            _row = row;
        }

        public void AddRange(MultiEditorRowProperties[] properties)
        {
            foreach (MultiEditorRowProperties item in properties) Add(item);
        }

        protected override void InsertItem(int index, MultiEditorRowProperties item)
        {
            base.InsertItem(index, item);
            item.Row = _row;
            if (_row.Grid == null) return;
            _row.Grid.AttachCell(item);
            _row.Grid.RowsChanged();
        }
    }

    /// <summary>A row with several caption/editor cells side by side.</summary>
    public class MultiEditorRow : BaseRow
    {
        private readonly MultiEditorRowPropertiesCollection _propertiesCollection;

        public MultiEditorRow()
        {
            _propertiesCollection = new MultiEditorRowPropertiesCollection(this);
        }

        public MultiEditorRowPropertiesCollection PropertiesCollection { get { return _propertiesCollection; } }

        /// <summary>The first cell.</summary>
        public override RowProperties Properties
        {
            get { return _propertiesCollection.Count > 0 ? _propertiesCollection[0] : null; }
        }

        public SeparatorKind SeparatorKind { get; set; }

        public string SeparatorString { get; set; }

        internal override IList<RowProperties> Cells { get { return new List<RowProperties>(_propertiesCollection); } }
    }
}

namespace DevExpress.XtraVerticalGrid.Events
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(BaseRow row, object value)
        {
            Row = row;
            Value = value;
        }

        public BaseRow Row { get; private set; }
        public object Value { get; private set; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class GetCustomRowCellStyleEventArgs : EventArgs
    {
        public GetCustomRowCellStyleEventArgs(BaseRow row, int cellIndex, AppearanceObject appearance)
        {
            Row = row;
            CellIndex = cellIndex;
            Appearance = appearance;
        }

        public BaseRow Row { get; private set; }
        public int CellIndex { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }

    public delegate void GetCustomRowCellStyleEventHandler(object sender, GetCustomRowCellStyleEventArgs e);
}

namespace DevExpress.XtraVerticalGrid.ViewInfo
{
    /// <summary>What lies at a point of the grid.</summary>
    public class VGridHitInfo
    {
        internal VGridHitInfo(BaseRow row)
        {
            Row = row;
        }

        public BaseRow Row { get; private set; }
    }
}
