using System;
using System.Collections.Generic;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Represents Data stored in BST as datablock
    /// No partial support forthis implementation
    /// </summary>
    public class DataBlock
    {
        /// <summary>
        /// Holds Row data in a list of byte array
        /// </summary>
        List<byte[]> _rowDataList;

        /// <summary>
        /// ID of Data block will be Asset id or Object id
        /// </summary>
        public UInt16 ID
        {
            // Built from the first two bytes of the ID array, so the array needs at least two
            // bytes.
            get; private set;
        }

        /// <summary>
        /// Gets the row data list.
        /// </summary>
        /// <value>The row data list.</value>
        public List<Byte[]> RowDataList
        {
            get { return _rowDataList; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataBlock"/> class.
        /// </summary>
        /// <param name="dataBlockID">The data block ID.</param>
        /// <param name="rowDataList">The row data list.</param>
        public DataBlock(byte[] dataBlockID, List<byte[]> rowDataList)
        {
            ID = CustomBitConverter.ToUInt16(dataBlockID, 0);
            // Keeps the caller's list itself, not a copy, so changes made through RowDataList or
            // by the caller are shared.
            _rowDataList = rowDataList;
        }
    }
}
