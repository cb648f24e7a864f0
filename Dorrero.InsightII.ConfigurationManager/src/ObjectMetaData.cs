using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Holds the index metadata of one configuration object in insertion order, with lookup by
    /// index ID.
    /// </summary>
    public sealed class ObjectMetaData : IEnumerable<IndexMetaData>
    {
        private List<IndexMetaData> _indexList = new List<IndexMetaData>();

        // Use a dictionary of index meta data to be able to access an index by ID without searching the whole list.
        private Dictionary<byte, IndexMetaData> _indexMap = new Dictionary<byte, IndexMetaData>();

        internal ObjectMetaData(byte[] objectID)
        {
            ID = CustomBitConverter.ToUInt16(objectID, 0);
            IsUnUsed = false;
        }

        public UInt16 ID { get; private set; }

        public bool IsUnUsed { get; set; }

        public ReadOnlyCollection<IndexMetaData> IndexCollection
        {
            get { return _indexList.AsReadOnly(); }
        }

        /// <summary>
        /// Returns null when no index has this ID.
        /// </summary>
        public IndexMetaData this[byte indexID]
        {
            get
            {
                IndexMetaData indexMetaData = null;
                _indexMap.TryGetValue(indexID, out indexMetaData);
                return indexMetaData;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _indexList.GetEnumerator();
        }

        public IEnumerator<IndexMetaData> GetEnumerator()
        {
            return _indexList.GetEnumerator();
        }

        internal void AddIndexMetaData(IndexMetaData indexMetaData)
        {
            _indexList.Add(indexMetaData);
            _indexMap[indexMetaData.ID] = indexMetaData;
        }

        internal void AddIndexMetaDataRange(ICollection<IndexMetaData> indexMetaDataRange)
        {
            foreach (IndexMetaData indexMetaData in indexMetaDataRange)
            {
                AddIndexMetaData(indexMetaData);
            }
        }
    }
}
