/*
 * Stores the assets, asset files and actuator objects of a data model, each in a serialized list
 * paired with an ID dictionary that is rebuilt after deserialization. The internal Add and Remove
 * methods keep each list and its dictionary in step, and removing an asset also removes its files.
 * Assigning DataSource walks the provider's config files and pushes each stored index value into
 * the matching actuator indexes, marking files, objects and indexes with no match as unused. For
 * that reason, assets and objects must be added before the provider is assigned. Index lookups by
 * name and the list of dynamic indexes are cached after the first query.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using System.Runtime.Serialization;
#endregion

namespace Dorrero.InsightII.DataClient.Models
{
    [Serializable]
    public sealed class DataModel : IEnumerable<Asset>, IEnumerable<ActuatorObject>, IDeserializationCallback
    {
        /// <summary>
        /// Not serialized, so it is null after deserialization until DataSource is assigned again.
        /// </summary>
        [NonSerialized]
        private ConfigDataProvider _configDataProvider;
        /// <summary>
        /// Each serialized list here is paired with an ID dictionary; Add and Remove update both,
        /// and OnDeserialization rebuilds the dictionaries from the lists.
        /// </summary>
        private List<Asset> _assetList = new List<Asset>();
        [NonSerialized]
        private Dictionary<UInt16, Asset> _assetMap = new Dictionary<UInt16, Asset>();
        private List<AssetFile> _assetFileList = new List<AssetFile>();
        [NonSerialized]
        private Dictionary<UInt16, AssetFile> _assetFileMap = new Dictionary<UInt16, AssetFile>();
        [NonSerialized]
        private Dictionary<UInt16, ActuatorObject> _objectIdMap = new Dictionary<UInt16, ActuatorObject>();
        private List<ActuatorObject> _objectList = new List<ActuatorObject>();
        [NonSerialized]
        private Dictionary<string, ActuatorIndex> _indexQueryCache = new Dictionary<string, ActuatorIndex>();
        /// <summary>
        /// Built on the first GetDynamicIndexes call and reused afterwards; it is serialized, so it
        /// comes back after deserialization exactly as it was built.
        /// </summary>
        private ReadOnlyCollection<ActuatorIndex> _dynamicIndexList;
        private readonly object _syncRoot = new object();

        #region constructors
        internal DataModel()
        {
        }
        #endregion constructors

        public ReadOnlyCollection<ActuatorObject> ObjectCollection
        {
            // AsReadOnly wraps the live list, so later AddObject and RemoveObject calls show
            // through a collection already handed out.
            get { return _objectList.AsReadOnly(); }
        }

        public ReadOnlyCollection<Asset> AssetCollection
        {
            get { return _assetList.AsReadOnly(); }
        }

        public ActuatorObject this[UInt16 objectID]
        {
            get
            {
                lock (_syncRoot)
                {
                    LogWriter.Write(LogWriter.Level.Debug, "Entering ActuatorObject[object id ].");
                    ActuatorObject act = null;
                    // An unknown ID returns null; the DataSource setter relies on this to find
                    // config objects with no matching actuator object.
                    _objectIdMap.TryGetValue(objectID, out act);
                    LogWriter.Write(LogWriter.Level.Debug, "Exit ActuatorObject[object id ].");
                    return act;
                }
            }          
        }

        internal ConfigDataProvider DataSource
        {
            get { return _configDataProvider; }
            set
            {
                // The check runs before assignment, so a rejected null leaves the previous
                // provider in place.
                if (value == null)
                {
                    throw new ArgumentNullException("Config data provider for a data model cannot be null.");
                }
                // All matching below uses the maps as they are at this moment, so assets and
                // objects added afterwards get no config values until the provider is assigned
                // again.
                _configDataProvider = value;

                var usageDictionary = new Dictionary<UInt16, List<Byte>>();
                foreach (ConfigFileMetaData configFile in _configDataProvider)
                {
                    // Only config files whose ID matches a registered asset file are applied;
                    // every other file is marked unused in the else branch.
                    if (_assetFileMap.ContainsKey(configFile.ID))
                    {
                        // The calibration file ID is taken from the asset file and written onto
                        // the config file.
                        configFile.CalID = _assetFileMap[configFile.ID].CalibrationFileID;

                        foreach (ObjectMetaData configObject in configFile)
                        {
                            ActuatorObject actuatorObject = this[configObject.ID];
                            if (actuatorObject == null)
                            {
                                configObject.IsUnUsed = true;
                                continue;
                            }
                            usageDictionary[configObject.ID] = new List<byte>();

                            foreach (IndexMetaData indexNode in configObject)
                            {
                                // The object's indexer returns every actuator index fed by this
                                // config index node, so one node can set several indexes; null
                                // means none use it, and the node is marked unused.
                                List<ActuatorIndex> actuatorIndexCollection = this[configObject.ID][indexNode.ID];
                                if (actuatorIndexCollection == null)
                                {
                                    indexNode.IsUnUsed = true;
                                    continue;
                                }
                                var configIndexValueCopy = new Byte[indexNode.Value.Length];
                                //Copy because sometimes ActuatorIndex trims the block.
                                Array.Copy(indexNode.Value, configIndexValueCopy, configIndexValueCopy.Length);
                                // Every index in the collection receives the same copied array.
                                foreach (ActuatorIndex usedActuatorIndex in actuatorIndexCollection)
                                {
                                    try
                                    {
                                        usedActuatorIndex.SetInternalValue(configIndexValueCopy);
                                        if (!usageDictionary[configObject.ID].Contains(usedActuatorIndex.ID))
                                        {
                                            usageDictionary[configObject.ID].Add(indexNode.ID);
                                        }
                                    }
                                    catch (InvalidOperationException ex)
                                    {
                                        // A rejected value marks the whole config index node
                                        // unused and stops at this index; indexes earlier in the
                                        // collection keep the value already set on them.
                                        LogWriter.Write(LogWriter.Level.Fatal, ex.Message);
                                        if (usageDictionary[configObject.ID].Contains(usedActuatorIndex.ID))
                                        {
                                            usageDictionary[configObject.ID].Remove(usedActuatorIndex.ID);
                                        }
                                        indexNode.IsUnUsed = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        configFile.IsUnUsed = true;
                    }
                }
            }
        }

        #region Public Methods
        
        public ReadOnlyCollection<ActuatorIndex> GetDynamicIndexes()
        {
            // Built once; objects or indexes added or removed after the first call do not appear
            // in the returned list.
            if (_dynamicIndexList == null)
            {
                var dynamicIndexCollection = new List<ActuatorIndex>();
                foreach (ActuatorObject actuatorObject in _objectList)
                {
                    foreach (ActuatorIndex actuatorIndex in actuatorObject)
                    {
                        if (actuatorIndex.IsDynamic)
                        {
                            dynamicIndexCollection.Add(actuatorIndex);
                        }
                    }
                }
                _dynamicIndexList = dynamicIndexCollection.AsReadOnly();
            }
            return _dynamicIndexList;
        }

        public ActuatorIndex GetIndex(string indexName)
        {
            LogWriter.Write(LogWriter.Level.Debug, "Entering ActuatorObject=>GetIndex(..).");
            // A cache hit returns at once without scanning the objects.
            if (_indexQueryCache.ContainsKey(indexName))
            {
                return _indexQueryCache[indexName];
            }

            ActuatorIndex toRet = null;
            foreach (ActuatorObject actuatorObject in _objectList)
            {
                foreach (ActuatorIndex actuatorIndex in actuatorObject)
                {
                    if (actuatorIndex.Name == indexName)
                    {
                        toRet = actuatorIndex;
                        _indexQueryCache[indexName] = toRet;
                        // The break ends only the scan of the current object; later objects are
                        // still scanned, and a later index with the same name replaces both toRet
                        // and the cache entry.
                        break;
                    }
                }
            }

            LogWriter.Write(LogWriter.Level.Debug, "Exit ActuatorObject=>GetIndex(..).");
            return toRet;
        }

        public Asset GetAsset(UInt16 assetID)
        {
            LogWriter.Write(LogWriter.Level.Debug, "Entering ActuatorObject=>GetAsset(..).");
            Asset toRet = null;
            _assetMap.TryGetValue(assetID, out toRet);
            LogWriter.Write(LogWriter.Level.Debug, "Exit ActuatorObject=>GetAsset(..).");
            return toRet;
        }

        #endregion Public Methods

        #region Internal Methods
        #region Asset
        internal void AddAsset(Asset asset)
        {
            LogWriter.Write(LogWriter.Level.Debug, "Entering ActuatorObject=>AddAsset(..).");
            _assetList.Add(asset);
            // A duplicate ID adds a second list entry but replaces the map entry, so GetAsset
            // returns the newest asset with that ID.
            _assetMap[asset.ID] = asset;

            // Each of the asset's files is registered as well, which is what lets DataSource match
            // config files to this asset.
            foreach (AssetFile node in asset)
            {
                AddAssetFile(node);
            }
            LogWriter.Write(LogWriter.Level.Debug, "Exit ActuatorObject=>AddAsset(..).");
        }

        internal void RemoveAsset(UInt16 assetID)
        {
            LogWriter.Write(LogWriter.Level.Debug, "Entering ActuatorObject=>RemoveAsset(..).");
            // An unknown ID is ignored.
            if (_assetMap.ContainsKey(assetID))
            {
                Asset key = _assetMap[assetID];
                foreach (AssetFile assetFile in key)
                {
                    // Files are removed by ID, so a file registered under the same ID by another
                    // asset is removed too.
                    RemoveAssetFile(assetFile.ID);
                }
                _assetList.Remove(key);
                _assetMap.Remove(assetID);
            }
            LogWriter.Write(LogWriter.Level.Debug, "Exit ActuatorObject=>RemoveAsset(..).");
        }

        internal void AddAssetFile(AssetFile assetFile)
        {
            LogWriter.Write(LogWriter.Level.Debug, "Entering ActuatorObject=>AddAssetFile(..).");
            _assetFileList.Add(assetFile);
            _assetFileMap[assetFile.ID] = assetFile;
            LogWriter.Write(LogWriter.Level.Debug, "Exit ActuatorObject=>AddAssetFile(..).");
        }

        internal void RemoveAssetFile(UInt16 assetFileID)
        {
            LogWriter.Write(LogWriter.Level.Debug, "Entering ActuatorObject=>RemoveAssetFile(..).");
            if (_assetFileMap.ContainsKey(assetFileID))
            {
                AssetFile key = _assetFileMap[assetFileID];
                // List.Remove drops only the first matching entry.
                _assetFileList.Remove(key);
                _assetFileMap.Remove(assetFileID);
            }
            LogWriter.Write(LogWriter.Level.Debug, "Exit ActuatorObject=>RemoveAssetFile(..).");
        }
        #endregion Asset

        #region Object
        internal void AddObject(ActuatorObject actuatorObject)
        {
            LogWriter.Write(LogWriter.Level.Debug, "Entering ActuatorObject=>AddObject(..).");
            _objectList.Add(actuatorObject);
            // An object has to be added before DataSource is assigned for its indexes to receive
            // config values.
            _objectIdMap[actuatorObject.Id] = actuatorObject;
            LogWriter.Write(LogWriter.Level.Debug, "Exit ActuatorObject=>AddObject(..).");
        }

        internal void RemoveObject(UInt16 objectID)
        {
            LogWriter.Write(LogWriter.Level.Debug, "Entering ActuatorObject=>RemoveObject(..).");
            if (_objectIdMap.ContainsKey(objectID))
            {
                ActuatorObject actuatorObject = _objectIdMap[objectID];
                _objectList.Remove(actuatorObject);
                _objectIdMap.Remove(objectID);
            }
            LogWriter.Write(LogWriter.Level.Debug, "Exit ActuatorObject=>RemoveObject(..).");
        }
        #endregion Object
        #endregion Internal Methods

        #region IEnumerable<ActuatorObject> Members

        public IEnumerator<ActuatorObject> GetEnumerator()
        {
            lock (_syncRoot)
            {
                // This public enumerator makes foreach over a DataModel yield ActuatorObjects;
                // changing the list while it is being iterated makes the List enumerator throw
                // InvalidOperationException.
                return _objectList.GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (_syncRoot)
            {
                return _objectList.GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable<Asset> Members

        /// <summary>
        /// Explicit implementation, so assets are reached by casting the model to
        /// IEnumerable&lt;Asset&gt; or through AssetCollection.
        /// </summary>
        System.Collections.Generic.IEnumerator<Asset> System.Collections.Generic.IEnumerable<Asset>.GetEnumerator()
        {
            lock (_syncRoot)
            {
                return _assetList.GetEnumerator();
            }
        }

        #endregion

        #region IDeserializationCallback Members

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // The three dictionaries are not serialized and are rebuilt here from the serialized
            // lists; duplicate IDs resolve to the last entry in each list.
            _objectIdMap = new Dictionary<ushort, ActuatorObject>();
            foreach (var actuatorObject in _objectList)
            {
                _objectIdMap[actuatorObject.Id] = actuatorObject;
            }
            _assetMap = new Dictionary<UInt16, Asset>();
            foreach (var asset in _assetList)
            {
                _assetMap[asset.ID] = asset;
            }
            _assetFileMap = new Dictionary<UInt16, AssetFile>();
            foreach(var assetFile in _assetFileList)
            {
                _assetFileMap[assetFile.ID] = assetFile;
            }
            // The name cache starts empty; _configDataProvider stays null until DataSource is
            // assigned again.
            _indexQueryCache = new Dictionary<string, ActuatorIndex>();
        }

        #endregion
    }
}
