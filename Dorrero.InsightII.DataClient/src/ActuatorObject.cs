using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.DataClient
{
    [Serializable]
    [DebuggerDisplay("ID = {Id}")]
    public sealed class ActuatorObject : IEnumerable<ActuatorIndex>, IDeserializationCallback
    {
        /// <summary>
        /// These three fields are NonSerialized. The two maps are rebuilt in OnDeserialization. The
        /// dynamic list arrives null and is recomputed on the next call.
        /// </summary>
        [NonSerialized]
        ReadOnlyCollection<ActuatorIndex> _dynamicIndexList = null;

        [NonSerialized]
        Dictionary<string, ActuatorIndex> _indexNameMap = new Dictionary<string, ActuatorIndex>();

        [NonSerialized]
        Dictionary<byte, List<ActuatorIndex>> _indexIDCollectionMap = new Dictionary<byte, List<ActuatorIndex>>();

        /// <summary>
        /// Authoritative list of indexes; both maps are derived from it.
        /// </summary>
        List<ActuatorIndex> _indexList = new List<ActuatorIndex>();

        private readonly object _syncRoot = new object();

        internal ActuatorObject()
        {
        }

        internal ActuatorObject(ushort objectID)
        {
            this.Id = objectID;
        }

        /// <summary>
        /// Used to identify the group of IDs i.e., Function ID or ObjectID. 
        /// </summary>
        public ushort Id { get; internal set; }

        /// <summary>
        /// Represents a unique identifier tied to the device type in use.
        /// </summary>
        public ushort AssetID { get; internal set; }

        /// <summary>
        /// Represents the underlying data logger's file id. 
        /// </summary>
        public ushort FileID { get; internal set; }

        /// <summary>
        /// Retrieves a read only list of actuator index instances
        /// </summary>
        public ReadOnlyCollection<ActuatorIndex> IndexCollection
        {
            get
            {
                return _indexList.AsReadOnly();
            }
        }

        /// <summary>
        /// Performs a querry for a collection of actuator index objects from a given unique index id
        /// and returns a read only collection.
        /// </summary>
        /// <param name="indexID"></param>
        /// <returns></returns>
        public List<ActuatorIndex> this[byte indexID]
        {
            // Returns the live internal list, not a copy, or null when the ID is unknown.
            get
            {
                List<ActuatorIndex> actuatorIndexes = null;

                lock (_syncRoot)
                {
                    actuatorIndexes = null;
                    _indexIDCollectionMap.TryGetValue(indexID, out actuatorIndexes);
                    return actuatorIndexes;
                }
            }
        }

        /// <summary>
        /// Represents a querying function in which an actuator index object which contains a 
        /// reference to the index name is returned as an actuator index object instance.
        /// </summary>
        /// <param name="indexName"></param>
        /// <returns></returns>
        public ActuatorIndex this[string indexName]
        {
            get
            {
                lock (_syncRoot)
                {
                    ActuatorIndex actuatorIndex = null;

                    _indexNameMap.TryGetValue(indexName, out actuatorIndex);

                    return actuatorIndex;
                }
            }
        }

        /// <summary>
        /// Gets a collection of readyonly set of actuator indexes that are flagged as dynamic in the 
        /// actuator index database.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<ActuatorIndex> GetDynamicIndexes()
        {
            // Cached after the first call. AddIndex and RemoveIndexCollection clear it, so it is
            // recomputed after either.
            lock (_syncRoot)
            {
                if (_dynamicIndexList == null)
                {
                    List<ActuatorIndex> dynamicIndexList = new List<ActuatorIndex>();

                    foreach (ActuatorIndex actuatorIndex in _indexList)
                    {
                        // Read-only indexes are left out even when they are flagged dynamic.
                        if (actuatorIndex.IsDynamic && !actuatorIndex.IsReadOnly)
                        {
                            dynamicIndexList.Add(actuatorIndex);
                        }
                    }

                    _dynamicIndexList = dynamicIndexList.AsReadOnly();
                }

                return _dynamicIndexList;
            }
        }

        #region Internal Methods

        internal void AddIndex(ActuatorIndex actuatorIndex)
        {
            lock (_syncRoot)
            {
                _dynamicIndexList = null;
                _indexList.Add(actuatorIndex);
                // Names are assumed unique; a repeated name overwrites the map entry, but both indexes
                // stay in the list.
                _indexNameMap[actuatorIndex.Name] = actuatorIndex;

                if (!_indexIDCollectionMap.ContainsKey(actuatorIndex.ID))
                {
                    _indexIDCollectionMap[actuatorIndex.ID] = new List<ActuatorIndex>();
                }

                _indexIDCollectionMap[actuatorIndex.ID].Add(actuatorIndex);
            }
        }

        internal void RemoveIndexCollection(byte indexID)
        {
            lock (_syncRoot)
            {
                _dynamicIndexList = null;
                if (_indexIDCollectionMap.ContainsKey(indexID))
                {
                    List<ActuatorIndex> indexCollection = _indexIDCollectionMap[indexID];

                    foreach(ActuatorIndex index in indexCollection )
                    {
                        string indexName = index.Name;
                        _indexNameMap.Remove(indexName);
                        _indexList.Remove(index);
                    }
                }

                // Removing an unknown ID does nothing.
                _indexIDCollectionMap.Remove(indexID);
            }
        }

        #endregion

        #region IEnumerable<ActuatorIndex> Members

        /// <summary>
        /// Only creating the enumerator is locked; changing the list while enumerating throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<ActuatorIndex> GetEnumerator()
        {
            lock (_syncRoot)
            {
                return _indexList.GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (_syncRoot)
            {
                return _indexList.GetEnumerator();
            }
        }

        #endregion

        /// <summary>
        /// The hash uses only Id, while equality is not overridden here.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        #region IDeserializationCallback Members

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            //reconstitute the state of the following member variables.
            _indexIDCollectionMap = new Dictionary<byte, List<ActuatorIndex>>();
            _indexNameMap = new Dictionary<string, ActuatorIndex>();

            foreach (ActuatorIndex index in _indexList)
            {
                if (!_indexIDCollectionMap.ContainsKey(index.ID))
                {
                    _indexIDCollectionMap[index.ID] = new List<ActuatorIndex>();
                }
                _indexIDCollectionMap[index.ID].Add(index);

                _indexNameMap[index.Name] = index;
            }
        }

        #endregion
    }
}
