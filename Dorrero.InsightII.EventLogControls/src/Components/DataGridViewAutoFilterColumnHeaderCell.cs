using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Dorrero.InsightII.EventLogControls.Components
{
    /// <summary>
    /// Column header cell with a drop-down button. The button opens a <see cref="FilterControl"/>
    /// listing <see cref="FilterItems"/>; the items checked there are the column's filter, passed on
    /// by <see cref="FilterChanged"/> (no item checked: no filter).
    /// </summary>
    public class DataGridViewAutoFilterColumnHeaderCell : DataGridViewColumnHeaderCell
    {
        private const int BUTTON_WIDTH = 16;

        private object[] _filterItems = new object[0];
        private List<object> _checkedItems = new List<object>();
        private FilterControl _filterPopup;

        public DataGridViewAutoFilterColumnHeaderCell()
        {
            Style.Padding = new Padding(0, 0, BUTTON_WIDTH + 2, 0);
        }

        /// <summary>
        /// Raised when the filter of the column changes; FilterItems holds the checked items.
        /// </summary>
        public event EventHandler<ColumnFilterEditEventArgs> FilterChanged;

        /// <summary>
        /// Gets or sets the values offered in the drop-down list.
        /// </summary>
        public object[] FilterItems
        {
            get { return _filterItems; }
            set { _filterItems = value ?? new object[0]; }
        }

        /// <summary>
        /// Gets whether items are checked, i.e. the column is filtered.
        /// </summary>
        public bool IsFiltered
        {
            get { return _checkedItems.Count > 0; }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex, DataGridViewElementStates dataGridViewElementState, object value,
            object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value,
                formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            Rectangle button = GetButtonBounds(cellBounds);
            ControlPaint.DrawComboButton(graphics, button, IsFiltered ? ButtonState.Pushed : ButtonState.Normal);
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            Rectangle cellBounds = DataGridView.GetCellDisplayRectangle(e.ColumnIndex, -1, false);
            if (e.Button == MouseButtons.Left && e.X >= GetButtonBounds(cellBounds).Left - cellBounds.Left)
            {
                ShowFilterPopup(cellBounds);
                return;
            }
            base.OnMouseDown(e);
        }

        private static Rectangle GetButtonBounds(Rectangle cellBounds)
        {
            int height = Math.Min(BUTTON_WIDTH, cellBounds.Height - 4);
            return new Rectangle(cellBounds.Right - BUTTON_WIDTH - 2,
                cellBounds.Top + (cellBounds.Height - height) / 2, BUTTON_WIDTH, height);
        }

        private void ShowFilterPopup(Rectangle cellBounds)
        {
            FilterControl popup = new FilterControl();
            foreach (object item in _filterItems)
            {
                popup.FilterCheckListBox.Items.Add(item, _checkedItems.Contains(item));
            }
            popup.ClearFilterButton.Enabled = IsFiltered;
            popup.Location = new Point(cellBounds.Left, cellBounds.Bottom);
            popup.Width = Math.Max(popup.Width, cellBounds.Width);

            popup.ClearFilterButton.Click += delegate
            {
                for (int i = 0; i < popup.FilterCheckListBox.Items.Count; i++)
                {
                    popup.FilterCheckListBox.SetItemChecked(i, false);
                }
                CloseFilterPopup(true);
            };
            popup.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Enter)
                {
                    CloseFilterPopup(e.KeyCode == Keys.Enter);
                }
            };
            popup.Leave += delegate { CloseFilterPopup(true); };

            _filterPopup = popup;
            DataGridView.Controls.Add(popup);
            popup.Visible = true;
            popup.BringToFront();
            popup.FilterCheckListBox.Focus();
        }

        private void CloseFilterPopup(bool applyFilter)
        {
            FilterControl popup = _filterPopup;
            if (popup == null)
            {
                return;
            }
            _filterPopup = null;

            if (applyFilter)
            {
                _checkedItems = new List<object>();
                foreach (object item in popup.FilterCheckListBox.CheckedItems)
                {
                    _checkedItems.Add(item);
                }
            }
            popup.Parent.Controls.Remove(popup);
            popup.Dispose();

            if (applyFilter && FilterChanged != null)
            {
                FilterChanged(this, new ColumnFilterEditEventArgs(_checkedItems.ToArray(), ColumnIndex));
            }
        }
    }
}
