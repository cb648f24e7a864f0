using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer;
using Dorrero.InsightII.EventLogControls.Components;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.EventLogControls
{
    /// <summary>
    /// Logical View - the time line: three grids, one above the other, one per view ID of the event parameter groups
    /// (1, 2 and 3). Each lists its groups and their events as rows and the records around the
    /// current one as columns, the current record highlighted. Clicking a column makes its record
    /// the current one; the context menu of a digital event finds its next or previous occurrence.
    /// </summary>
    internal class TimeLineView : UserControl, IEventLogView
    {
        private const int RECORDS_AROUND_CURRENT = 2;
        private const string SET_TEXT = "Set";
        private const string CLEARED_TEXT = "Cleared";
        private static readonly Color CURRENT_RECORD_BACKCOLOR = Color.LightSkyBlue;
        private static readonly Color SET_EVENT_BACKCOLOR = Color.LightSalmon;

        private readonly IEventLogViewController _controller;
        private readonly DataGridView[] _grids;
        private TableLayoutPanel _layoutPanel;
        private ContextMenuStrip _eventMenu;
        private DigitalEvent _menuEvent;

        ///Constructor for TimeLineView
        public TimeLineView(IEventLogViewController controller)
        {
            _controller = controller;
            InitializeComponent();
            _grids = new DataGridView[] { VGrid1, VGrid2, VGrid3 };

            foreach (EventParameterGroup group in _controller.EventParameterGroups)
            {
                DataGridView grid = _grids[Math.Max(0, Math.Min(2, group.ViewID - 1))];
                int row = grid.Rows.Add(group.DisplayName);
                grid.Rows[row].DefaultCellStyle.BackColor = GlobalConstants.CAT_BACKCOLOR;
                grid.Rows[row].DefaultCellStyle.SelectionBackColor = GlobalConstants.CAT_BACKCOLOR;
                grid.Rows[row].DefaultCellStyle.Font = GlobalConstants.CAT_FONT;
                foreach (EventReference eventReference in group)
                {
                    row = grid.Rows.Add("  " + eventReference.DisplayHeaderName);
                    grid.Rows[row].Tag = eventReference;
                }
            }
            UpdateView(true);
        }

        /// <summary>
        /// Grid of the groups with view ID 1.
        /// </summary>
        public DataGridView VGrid1 { get; private set; }

        /// <summary>
        /// Grid of the groups with view ID 2.
        /// </summary>
        public DataGridView VGrid2 { get; private set; }

        /// <summary>
        /// Grid of the groups with view ID 3.
        /// </summary>
        public DataGridView VGrid3 { get; private set; }

        private void InitializeComponent()
        {
            _layoutPanel = new TableLayoutPanel();
            _eventMenu = new ContextMenuStrip();
            VGrid1 = CreateGrid("VGrid1");
            VGrid2 = CreateGrid("VGrid2");
            VGrid3 = CreateGrid("VGrid3");
            SuspendLayout();

            _eventMenu.Items.Add("Find next occurrence", null, delegate { FindEvent(true); });
            _eventMenu.Items.Add("Find previous occurrence", null, delegate { FindEvent(false); });

            _layoutPanel.Dock = DockStyle.Fill;
            _layoutPanel.ColumnCount = 1;
            _layoutPanel.RowCount = 3;
            _layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            for (int row = 0; row < 3; row++)
            {
                _layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33F));
            }
            _layoutPanel.Controls.Add(VGrid1, 0, 0);
            _layoutPanel.Controls.Add(VGrid2, 0, 1);
            _layoutPanel.Controls.Add(VGrid3, 0, 2);

            Controls.Add(_layoutPanel);
            Name = "TimeLineView";
            BackColor = Color.White;
            ResumeLayout(false);
        }

        private DataGridView CreateGrid(string name)
        {
            DataGridView grid = new DataGridView();
            grid.Name = name;
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.MultiSelect = false;
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.FixedSingle;
            grid.ShowCellToolTips = true;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            // The time line shows no selection, only the current record.
            grid.DefaultCellStyle.SelectionBackColor = Color.White;
            grid.DefaultCellStyle.SelectionForeColor = Color.Black;

            DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
            nameColumn.HeaderText = "Event";
            nameColumn.Frozen = true;
            nameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            grid.Columns.Add(nameColumn);

            grid.CellClick += Grid_CellClick;
            grid.CellMouseDown += Grid_CellMouseDown;
            grid.CellToolTipTextNeeded += Grid_CellToolTipTextNeeded;
            return grid;
        }

        /// <summary>
        /// Shows the records around the current one.
        /// </summary>
        public void UpdateView(bool updateForward)
        {
            int current = _controller.CurrentZeroBasedIndex;
            int first = Math.Max(0, current - RECORDS_AROUND_CURRENT);
            int last = Math.Min(_controller.MaxZeroBasedIndex, current + RECORDS_AROUND_CURRENT);
            List<EventDataEntry> entries = new List<EventDataEntry>();
            for (int index = first; index <= last; index++)
            {
                entries.Add(_controller.GetEventEntry(index));
            }

            foreach (DataGridView grid in _grids)
            {
                while (grid.Columns.Count > entries.Count + 1)
                {
                    grid.Columns.RemoveAt(grid.Columns.Count - 1);
                }
                while (grid.Columns.Count < entries.Count + 1)
                {
                    DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                    column.SortMode = DataGridViewColumnSortMode.NotSortable;
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    grid.Columns.Add(column);
                }

                for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
                {
                    EventDataEntry entry = entries[entryIndex];
                    DataGridViewColumn column = grid.Columns[entryIndex + 1];
                    bool isCurrent = entry.ZeroBasedTickValue == current;
                    column.Tag = entry.ZeroBasedTickValue;
                    column.HeaderText = string.Format("{0}  {1}", entry.ZeroBasedTickValue + 1,
                        entry.TimeStamp.ToString("HH:mm:ss.fff", GlobalConstants.FORMAT_PROVIDER_EN_US));
                    column.HeaderCell.Style.ForeColor = entry.IsValidTimeStamp ? Color.Black : Color.Red;

                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        DataGridViewCell cell = row.Cells[entryIndex + 1];
                        cell.Value = GetEventValue(row.Tag as EventReference, entry);
                        cell.Style.BackColor = isCurrent ? CURRENT_RECORD_BACKCOLOR
                            : SET_TEXT.Equals(cell.Value) ? SET_EVENT_BACKCOLOR : Color.Empty;
                        cell.Style.SelectionBackColor = cell.Style.BackColor;
                    }
                }
            }
        }

        private string GetEventValue(EventReference eventReference, EventDataEntry entry)
        {
            DigitalEventReference digitalReference = eventReference as DigitalEventReference;
            if (digitalReference != null)
            {
                return entry.GetBitValue((ushort)digitalReference.Event.FieldID, digitalReference.Event.BitPosition)
                    ? SET_TEXT : CLEARED_TEXT;
            }

            AnalogEventReference analogReference = eventReference as AnalogEventReference;
            if (analogReference != null)
            {
                foreach (KeyValuePair<int, AnalogEvent> analogDefinition in _controller.GetEventLogConstants().AnalogEventDefinitionMap)
                {
                    if (analogDefinition.Value == analogReference.Event)
                    {
                        return GetAnalogField(entry, analogDefinition.Key).ToString(GlobalConstants.FORMAT_PROVIDER_EN_US);
                    }
                }
            }
            return string.Empty;
        }

        private static double GetAnalogField(EventDataEntry entry, int fieldIndex)
        {
            switch (fieldIndex)
            {
                case 0: return entry.AnalogField1;
                case 1: return entry.AnalogField2;
                case 2: return entry.AnalogField3;
                case 3: return entry.AnalogField4;
                case 4: return entry.AnalogField5;
                case 5: return entry.AnalogField6;
                default: return 0;
            }
        }

        private void ShowRecord(int zeroBasedTickIndex)
        {
            _controller.UpdateZeroBasedIndex(zeroBasedTickIndex, this);
            UpdateView(true);
        }

        private void Grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            if (e.ColumnIndex > 0 && grid.Columns[e.ColumnIndex].Tag is int)
            {
                ShowRecord((int)grid.Columns[e.ColumnIndex].Tag);
            }
        }

        private void Grid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || e.RowIndex < 0)
            {
                return;
            }
            DataGridView grid = (DataGridView)sender;
            DigitalEventReference digitalReference = grid.Rows[e.RowIndex].Tag as DigitalEventReference;
            if (digitalReference != null)
            {
                _menuEvent = digitalReference.Event;
                _eventMenu.Show(grid, grid.PointToClient(Cursor.Position));
            }
        }

        private void FindEvent(bool isSearchForNextEntry)
        {
            EventDataEntry found = _controller.GetEventEntry(_menuEvent, isSearchForNextEntry, -1);
            if (!found.IsEmpty)
            {
                ShowRecord(found.ZeroBasedTickValue);
            }
        }

        private void Grid_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            if (e.RowIndex < 0 || e.ColumnIndex <= 0 || !(grid.Columns[e.ColumnIndex].Tag is int))
            {
                return;
            }
            EventReference eventReference = grid.Rows[e.RowIndex].Tag as EventReference;
            if (eventReference == null)
            {
                return;
            }

            int record = (int)grid.Columns[e.ColumnIndex].Tag;
            DigitalEventReference digitalReference = eventReference as DigitalEventReference;
            AnalogEventReference analogReference = eventReference as AnalogEventReference;
            HighlightedGridCellData cellData = new HighlightedGridCellData
            {
                RecordIndex = record,
                EventLogTableColumnIndex = e.ColumnIndex,
                TimeStamp = _controller.GetEventEntry(record).TimeStamp,
                EventName = eventReference.DisplayHeaderName,
                EventDescription = digitalReference != null ? digitalReference.Event.DisplayName
                    : analogReference != null ? analogReference.Event.DisplayName : string.Empty
            };
            e.ToolTipText = cellData.FormatStringForToolTip();
        }
    }
}
