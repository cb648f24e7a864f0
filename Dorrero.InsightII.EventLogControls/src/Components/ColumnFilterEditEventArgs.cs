/*
 * Event data pairing a column index with an array of filter items; both are set once by the
 * constructor and exposed read-only.
 */
using System;
using System.Windows.Forms;

namespace Dorrero.InsightII.EventLogControls.Components
{
    public class ColumnFilterEditEventArgs : EventArgs
    {
        private object[] _filterItems;
        /// <summary>
        /// The -1 default is always replaced by the constructor argument.
        /// </summary>
        private int _columnIndex = -1;
        public ColumnFilterEditEventArgs(object[] filterItems, int columnIndex )
        {
            _columnIndex = columnIndex;
            _filterItems = filterItems;
        }

        public object[] FilterItems { get { return _filterItems; } }
        public int ColumnIndex { get { return _columnIndex; } }
    }
}
