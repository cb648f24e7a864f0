using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Holds a configuration file's object metadata in insertion order, with lookup by object ID.
    /// </summary>
    public sealed class ConfigFileMetaData : IEnumerable<ObjectMetaData>
    {
        private List<ObjectMetaData> _objectsList = new List<ObjectMetaData>();

        // Use a dictionary of object meta data to be able to access object meta data by ID without searching the whole list.

        private Dictionary<UInt16, ObjectMetaData> _objectsMap = new Dictionary<UInt16, ObjectMetaData>();
        internal ConfigFileMetaData(byte[] fileID, byte[] calibrationFileID)
        {
            ID = CustomBitConverter.ToUInt16(fileID, 0);
            CalID = CustomBitConverter.ToUInt16(calibrationFileID, 0);
            IsUnUsed = false;
        }

        /// <summary>
        /// This constructor leaves CalID at 0.
        /// </summary>
        internal ConfigFileMetaData(byte[] fileID)
        {
            ID = CustomBitConverter.ToUInt16(fileID, 0);
            IsUnUsed = false;
        }

        /// <summary>
        /// Members for Properties
        /// <param type="UInt16">Gets the read only property of the file id</param>
        /// <param type="ReadOnlyCollection">Gets the read only property of the objects collection</param>
        /// <param type="Boolean">Gets the and sets the read write property of the is unused file</param> 
        /// </summary>
        public UInt16 ID { get; private set; }

        public UInt16 CalID { get; set; }
        public ReadOnlyCollection<ObjectMetaData> ObjectsCollection
        {
            get
            {
                return _objectsList.AsReadOnly(); 
            }
        }

        public bool IsUnUsed { get; set; }

        public ObjectMetaData this[UInt16 objectID]
        {
            get
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: FileMetaData - Indexer");
                ObjectMetaData objectMetaData = null;

                // Returns null when no object has this ID.
                _objectsMap.TryGetValue(objectID, out objectMetaData);

                LogWriter.Write(LogWriter.Level.Debug, "Out: FileMetaData - Indexer");
                return objectMetaData;
            }
        }

        /// <summary>
        /// Provide an interface to traverse through the list of objects in the file meta data and extracts a specific object meta data.
        /// </summary>
        /// <returns>Returns the IEnumerator interface</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _objectsList.GetEnumerator();
        }

        /// <summary>
        /// Provide an interface to traverse through the list of objects in the file meta data and extracts a specific object meta data.
        /// </summary>
        /// <returns>Returns a generic IEnumerator object where the underlying type is ObjectMetaData</returns>
        public IEnumerator<ObjectMetaData> GetEnumerator()
        {
            return _objectsList.GetEnumerator();
        }

        internal void AddObjectMetaData(ObjectMetaData objectMetaData)
        {
            LogWriter.Write(LogWriter.Level.Debug, "IN: FileMetaData - AddObjectMetaData");
            _objectsList.Add(objectMetaData);

            // With a duplicate ID, the list keeps both objects and the map holds the last one
            // added.
            _objectsMap[objectMetaData.ID] = objectMetaData;
            LogWriter.Write(LogWriter.Level.Debug, "Out: FileMetaData - AddObjectMetaData");
        }

        internal void AddObjectMetaDataRange(ICollection<ObjectMetaData> objectMetaDataRange)
        {
            LogWriter.Write(LogWriter.Level.Debug, "IN: FileMetaData - AddObjectMetaDataRange");
            _objectsList.AddRange(objectMetaDataRange.ToArray<ObjectMetaData>());

            // The map is rebuilt from the whole list. A duplicate ID throws ArgumentException
            // after the list has already grown.
            _objectsMap = _objectsList.ToDictionary(pKey => pKey.ID);
            LogWriter.Write(LogWriter.Level.Debug, "Out: FileMetaData - AddObjectMetaDataRange"); ;
        }

    }
}
