using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dorrero.InsightII.EventLogControls.Components;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.Utilities.MemoryMappedIO;

namespace Dorrero.InsightII.EventLogControls
{
    /// <summary>
    /// Logical View - the event list: one row per displayed event of a record (all set events or
    /// only the changed ones, as the host built the rows), with the record's analog values. The
    /// event and state columns can be filtered from their headers; selecting a row makes its record
    /// the current one.
    /// </summary>
    internal class ListView : UserControl, IEventLogView
    {
        private const string SET_TEXT = "Set";
        private const string CLEARED_TEXT = "Cleared";
        private const int EVENT_COLUMN = 3;
        private const int STATE_COLUMN = 4;

        private readonly IEventLogViewController _controller;
        private GenericMemoryMappedArray<ListViewRowEntry> _dataSource;
        private int _dataSourceLength;

        /// <summary>
        /// Data source index of each grid row.
        /// </summary>
        private List<int> _visibleRows = new List<int>();
        private Dictionary<int, List<object>> _columnFilters = new Dictionary<int, List<object>>();
        private List<int> _analogColumnFields = new List<int>();
        private int _cachedIndex = -1;
        private ListViewRowEntry _cachedEntry;

        private DataGridView _eventGrid;

        ///Constructor for ListView
        public ListView(IEventLogViewController controller,
            GenericMemoryMappedArray<ListViewRowEntry> dataSource, int dataSourceLength)
        {
            _controller = controller;
            InitializeComponent();
            HandleDisplayModeChange(dataSource, dataSourceLength);
        }

        private void InitializeComponent()
        {
            _eventGrid = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(_eventGrid)).BeginInit();
            SuspendLayout();

            _eventGrid.Dock = DockStyle.Fill;
            _eventGrid.VirtualMode = true;
            _eventGrid.ReadOnly = true;
            _eventGrid.AllowUserToAddRows = false;
            _eventGrid.AllowUserToDeleteRows = false;
            _eventGrid.AllowUserToResizeRows = false;
            _eventGrid.MultiSelect = false;
            _eventGrid.RowHeadersVisible = false;
            _eventGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _eventGrid.BackgroundColor = Color.White;
            _eventGrid.AlternatingRowsDefaultCellStyle.BackColor = GlobalConstants.ROW_HEADER_PANEL_BACKCOLOR;
            _eventGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _eventGrid.Name = "_eventGrid";

            AddColumn(new DataGridViewTextBoxColumn(), "Record");
            AddColumn(new DataGridViewTextBoxColumn(), "Date");
            AddColumn(new DataGridViewTextBoxColumn(), "Time");
            AddColumn(new DataGridViewAutoFilterTextBoxColumn(), "Event");
            AddColumn(new DataGridViewAutoFilterTextBoxColumn(), "State");
            _eventGrid.Columns[STATE_COLUMN].MinimumWidth = 70;
            _eventGrid.Columns[EVENT_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            EventLogMetaData metaData = _controller.GetEventLogConstants();
            List<object> eventNames = new List<object>();
            foreach (Dictionary<int, string> bitNames in metaData.FieldID_BitNameMap.Values)
            {
                foreach (string name in bitNames.Values)
                {
                    if (!eventNames.Contains(name))
                    {
                        eventNames.Add(name);
                    }
                }
            }
            SetFilterItems(EVENT_COLUMN, eventNames.ToArray());
            SetFilterItems(STATE_COLUMN, new object[] { SET_TEXT, CLEARED_TEXT });

            for (int fieldIndex = 0; fieldIndex < 6; fieldIndex++)
            {
                if (metaData.IsAnalogFieldDefined[fieldIndex])
                {
                    AddColumn(new DataGridViewTextBoxColumn(), metaData.AnalogFieldNameMap[fieldIndex]);
                    _analogColumnFields.Add(fieldIndex);
                }
            }

            _eventGrid.CellValueNeeded += EventGrid_CellValueNeeded;
            _eventGrid.CellFormatting += EventGrid_CellFormatting;
            _eventGrid.CellClick += delegate { ShowSelectedRecord(); };
            _eventGrid.KeyUp += delegate { ShowSelectedRecord(); };
            _eventGrid.VisibleChanged += EventGrid_VisibleChanged;

            Controls.Add(_eventGrid);
            Name = "ListView";
            BackColor = Color.White;
            ((System.ComponentModel.ISupportInitialize)(_eventGrid)).EndInit();
            ResumeLayout(false);
        }

        private void AddColumn(DataGridViewColumn column, string headerText)
        {
            column.HeaderText = headerText;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            _eventGrid.Columns.Add(column);
        }

        private void SetFilterItems(int columnIndex, object[] filterItems)
        {
            // Set explicitly: not every WinForms creates the header cell from DefaultHeaderCellType.
            DataGridViewAutoFilterColumnHeaderCell headerCell = new DataGridViewAutoFilterColumnHeaderCell();
            headerCell.Value = _eventGrid.Columns[columnIndex].HeaderText;
            _eventGrid.Columns[columnIndex].HeaderCell = headerCell;
            headerCell.FilterItems = filterItems;
            headerCell.FilterChanged += HeaderCell_FilterChanged;
        }

        /// <summary>
        /// Shows the rows the host rebuilt after a change of the set/changed events mode.
        /// </summary>
        public void HandleDisplayModeChange(GenericMemoryMappedArray<ListViewRowEntry> dataSource, int dataSourceLength)
        {
            _dataSource = dataSource;
            _dataSourceLength = dataSourceLength;
            ApplyFilters();
        }

        /// <summary>
        /// Selects the first row of the current record when moving forward, its last row when
        /// moving backward; for a record without rows, the nearest row in that direction.
        /// </summary>
        public void UpdateView(bool updateForward)
        {
            int current = _controller.CurrentZeroBasedIndex;

            // Rows are in record order: find the first row at or after the current record.
            int low = 0;
            int high = _visibleRows.Count;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (GetEntry(_visibleRows[mid]).ZeroBasedTickIndex < current)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }

            int row = low;
            if (!updateForward)
            {
                while (row < _visibleRows.Count && GetEntry(_visibleRows[row]).ZeroBasedTickIndex == current)
                {
                    row++;
                }
                row--;
            }
            SelectRow(row >= 0 && row < _visibleRows.Count ? row : -1);
        }

        private void SelectRow(int row)
        {
            _eventGrid.ClearSelection();
            if (row >= 0)
            {
                _eventGrid.CurrentCell = _eventGrid.Rows[row].Cells[0];
                _eventGrid.Rows[row].Selected = true;
            }
        }

        private ListViewRowEntry GetEntry(int dataSourceIndex)
        {
            if (dataSourceIndex != _cachedIndex)
            {
                _cachedEntry = _dataSource[dataSourceIndex];
                _cachedIndex = dataSourceIndex;
            }
            return _cachedEntry;
        }

        private string GetEventName(ListViewRowEntry entry)
        {
            Dictionary<int, string> bitNames;
            string name;
            if (_controller.GetEventLogConstants().FieldID_BitNameMap.TryGetValue(entry.FieldID, out bitNames)
                && bitNames.TryGetValue(entry.EventBitID, out name))
            {
                return name;
            }
            return string.Empty;
        }

        private static double GetAnalogField(ListViewRowEntry entry, int fieldIndex)
        {
            switch (fieldIndex)
            {
                case 0: return entry.AnalogField1;
                case 1: return entry.AnalogField2;
                case 2: return entry.AnalogField3;
                case 3: return entry.AnalogField4;
                case 4: return entry.AnalogField5;
                default: return entry.AnalogField6;
            }
        }

        private object GetCellValue(ListViewRowEntry entry, int columnIndex)
        {
            switch (columnIndex)
            {
                case 0:
                    return entry.ZeroBasedTickIndex + 1;
                case 1:
                    return entry.TickTimeStamp.ToString("dd/MM/yyyy", GlobalConstants.FORMAT_PROVIDER_EN_US);
                case 2:
                    return entry.TickTimeStamp.ToString("HH:mm:ss.fff", GlobalConstants.FORMAT_PROVIDER_EN_US);
                case EVENT_COLUMN:
                    return GetEventName(entry);
                case STATE_COLUMN:
                    return entry.EventValue ? SET_TEXT : CLEARED_TEXT;
                default:
                    return GetAnalogField(entry, _analogColumnFields[columnIndex - STATE_COLUMN - 1]);
            }
        }

        /// <summary>
        /// Rebuilds the grid rows from the data source, keeping the rows every column filter
        /// accepts.
        /// </summary>
        private void ApplyFilters()
        {
            _cachedIndex = -1;
            _visibleRows = new List<int>(_dataSourceLength);
            for (int index = 0; index < _dataSourceLength; index++)
            {
                ListViewRowEntry entry = GetEntry(index);
                bool isVisible = true;
                foreach (KeyValuePair<int, List<object>> filter in _columnFilters)
                {
                    isVisible &= filter.Value.Contains(GetCellValue(entry, filter.Key));
                }
                if (isVisible)
                {
                    _visibleRows.Add(index);
                }
            }

            _eventGrid.RowCount = 0;
            _eventGrid.RowCount = _visibleRows.Count;
            UpdateView(true);
        }

        private void HeaderCell_FilterChanged(object sender, ColumnFilterEditEventArgs e)
        {
            if (e.FilterItems.Length == 0)
            {
                _columnFilters.Remove(e.ColumnIndex);
            }
            else
            {
                _columnFilters[e.ColumnIndex] = new List<object>(e.FilterItems);
            }
            ApplyFilters();
        }

        private void EventGrid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex < _visibleRows.Count)
            {
                e.Value = GetCellValue(GetEntry(_visibleRows[e.RowIndex]), e.ColumnIndex);
            }
        }

        private void EventGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Rows of records with a possibly invalid time stamp are shown in red, like the host's
            // date and time boxes.
            if (e.RowIndex >= 0 && e.RowIndex < _visibleRows.Count
                && !GetEntry(_visibleRows[e.RowIndex]).IsValidTimeStamp)
            {
                e.CellStyle.ForeColor = Color.Red;
            }
        }

        private void EventGrid_VisibleChanged(object sender, EventArgs e)
        {
            // The grid selects its first row when it is first shown: select the current record's
            // row again once that is done.
            if (_eventGrid.Visible && _eventGrid.IsHandleCreated)
            {
                BeginInvoke(new Action(delegate { UpdateView(true); }));
            }
        }

        /// <summary>
        /// Makes the record of the row the user selected the current one.
        /// </summary>
        private void ShowSelectedRecord()
        {
            if (_eventGrid.CurrentRow == null || _eventGrid.CurrentRow.Index >= _visibleRows.Count)
            {
                return;
            }
            int record = GetEntry(_visibleRows[_eventGrid.CurrentRow.Index]).ZeroBasedTickIndex;
            if (record != _controller.CurrentZeroBasedIndex)
            {
                _controller.UpdateZeroBasedIndex(record, this);
            }
        }
    }
}
