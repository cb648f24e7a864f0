/*
 * Wraps a device's data model, UI model and device session information in one serializable object.
 * It also lazily loads data-logger providers for each asset through the configuration client. The
 * constructor builds one AssetDataLoggerInfo per asset and subscribes to its fetch request.
 * GetDataLogBaseModel and that event handler both load an asset's providers on demand and cache
 * them on the asset's entry. Unit-system toggling walks the configuration node tree and tells
 * every parameter to refresh its display value. Clone makes a deep copy by binary round-trip, and
 * the deserialization callback then rebuilds the data-logger state that is not serialized.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.DataClient.ConfigurationBlocks;

using Dorrero.Resources;

namespace Dorrero.InsightII.DataClient.Models
{ 
    /// <summary>
    /// [NOTE to DEVELOPER]: This class retains at most non-volatile information of the actuator.
    /// It doesnt keep dynamic value information of the actuator.
    /// </summary>
    [Serializable()]
    public class ConfigurationModel : ICloneable, System.Runtime.Serialization.IDeserializationCallback
    {
        #region **Attributes**
        /*
         * The ConfigurationModel class is a top level model class. This class encapsulates 
         * all the following model classes
         * 
         *  1) DataModel    --> This module parses the ADF and contains all the 'non-volatile' data.
         *  2) UIModel      --> This module contains all the UI specific details.
         *  3) DeviceInfo   --> This module contains the device specific information like device session details. 
         */
        private UnitSystem                                      _currentlyActiveUnitSystem;
        /// <summary>
        /// Holds the unit system the display values were last converted to; it starts at the enum's
        /// default value, so the first toggle converts whenever the application constant differs
        /// from that default.
        /// </summary>
        private DataModel                                       _dataModel                  = null;
        private DeviceInfo                                      _deviceInfo                 = null;
        private UIModel                                         _uiModel                    = null;
        /// <summary>
        /// The data-logger list and map are excluded from serialization; OnDeserialization rebuilds
        /// both from the data model's assets.
        /// </summary>
        [NonSerialized]
        private List<AssetDataLoggerInfo>                       _assetDataLoggers           = null;
        /// <summary>
        /// Maps asset ID to the same AssetDataLoggerInfo instances held in the list, so a provider
        /// cached through the map is also visible through AssetDataLoggerCollection.
        /// </summary>
        [NonSerialized]
        private Dictionary<UInt16, AssetDataLoggerInfo>         _mapAssetDataLoggers        = null;
        #endregion

        internal ConfigurationModel(DeviceInfo deviceInfo, DataModel dataModel, UIModel uiModel, ADFMetaData adfInfo)
        {
            _dataModel   = dataModel;
            _uiModel     = uiModel;
            _deviceInfo  = deviceInfo;
            ADFInfo      = adfInfo;

            // Both collections must exist before PopulateAssetDataLoggerCollection runs, because
            // it adds to them directly.
            _assetDataLoggers    = new List<AssetDataLoggerInfo>();
            _mapAssetDataLoggers = new Dictionary<ushort, AssetDataLoggerInfo>();

            PopulateAssetDataLoggerCollection();
        }

        //--- Setters ---//
        public IConfigurationClient     ConfigurationClient         { get; internal set; }
        public ModelCreationMode        CreationMode                { get; internal set; }
        public ADFMetaData              ADFInfo                     { get; internal set; }

        #region **Model Exposed Methods for data retrieval**

        /// <summary>
        /// This method returns the DeviceInfo Model object.
        /// </summary>
        /// <returns>DeviceInfo instance</returns>
        public DeviceInfo GetDeviceInfo()
        {
            return _deviceInfo;
        }

        /// <summary>
        /// This method returns the DataModel Model object.
        /// </summary>
        /// <returns>DataModel instance</returns>
        public DataModel GetDataModel()
        {
            return _dataModel;
        }

        /// <summary>
        /// This method returns the UIModel Model object.
        /// </summary>
        /// <returns>UIModel instance</returns>
        public UIModel GetUIModel()
        {
            return _uiModel;
        }

        /// <summary>
        /// Returns a read-only collection of the asset specific data-logger models.
        /// </summary>
        public ReadOnlyCollection<AssetDataLoggerInfo> AssetDataLoggerCollection
        {
            get
            {
                // AsReadOnly wraps the live list rather than copying it, so callers see later
                // changes but cannot add or remove entries.
                return _assetDataLoggers.AsReadOnly();
            }
        }

        /// <summary>
        /// This method returns the data provider instance prepared to retrieve the field data value.
        /// </summary>
        /// <returns>DataProvider instance</returns>
        public ConfigDataProvider GetConfigDataProvider()
        {
            return _dataModel.DataSource;
        }

        /// <summary>
        /// This method returns collection of IndexMetaData objects.
        /// Collection objects contains block id, object id, index id & raqw byte arrary data for each dynamic index.
        /// </summary>
        /// <returns>Collection object</returns>
        public ReadOnlyCollection<IndexMetaData> GetDynamicIndexMetadata()
        {
            // ConfigurationClient must be assigned before this call, because each dynamic index
            // triggers one GetRawDynamicIndexData request on it.
            List<IndexMetaData> dynamicIndexCollection = new List<IndexMetaData>();

            foreach (ActuatorIndex Index in _dataModel.GetDynamicIndexes())
            {
                byte[] rawBytes = ConfigurationClient.GetRawDynamicIndexData(Index.ObjectID, (ushort)Index.ID, Index.Length);

                // An index whose raw data comes back null is left out, so the result can hold
                // fewer entries than there are dynamic indexes.
                if (null != rawBytes)
                {
                    // FileID and ObjectID are passed as byte arrays from CustomBitConverter, while
                    // the index ID is passed as is.
                    IndexMetaData metadata = new IndexMetaData(CustomBitConverter.GetBytes(Index.FileID), CustomBitConverter.GetBytes(Index.ObjectID), Index.ID, rawBytes);
                    dynamicIndexCollection.Add(metadata);
                }
            }

            return new ReadOnlyCollection<IndexMetaData>(dynamicIndexCollection);
        }

        /// <summary>
        /// This method provides you with collection of dynamic fileids, objectids and indexids.
        /// </summary>
        /// <returns>Returns Collection</returns>
        public Dictionary<UInt16, Dictionary<UInt16, List<UInt16>>> GetReadonly_dynamic_File_Object_Indices(ReadOnlyCollection<ActuatorObject> objectCollection)
        {
            /*  The Dictionary collection is populated in the following manner.
                Dictionary<fileid, Dictionary<objectid, List<indexids>>>            */
            Dictionary<UInt16, Dictionary<UInt16, List<UInt16>>> indexCollection = new Dictionary<UInt16, Dictionary<UInt16, List<UInt16>>>();

            // Groups every read-only or dynamic index first by file ID and then by object ID. For
            // example, indexes (file 1, object 5, id 3), (1, 5, 4) and (2, 7, 1) give {1: {5: [3,
            // 4]}, 2: {7: [1]}}. Repeated index IDs are kept as repeated list entries.
            foreach (ActuatorObject ao in objectCollection)
            {
                foreach (ActuatorIndex index in ao.IndexCollection)
                {
                    if ((index.IsReadOnly) || (index.IsDynamic))
                    {
                        // Missing levels are created on first sight. The three branches differ
                        // only in how many of the file dictionary and object list have to be added
                        // before the ID is appended.
                        if (indexCollection.ContainsKey(index.FileID))
                        {
                            if (indexCollection[index.FileID].ContainsKey(index.ObjectID))
                            {
                                // The cast to UInt16 runs in the default unchecked context, so an
                                // ID above 65535 keeps only its low 16 bits.
                                indexCollection[index.FileID][index.ObjectID].Add((UInt16)index.ID);
                            }
                            else
                            {
                                indexCollection[index.FileID].Add(index.ObjectID, new List<UInt16>());
                                indexCollection[index.FileID][index.ObjectID].Add((UInt16)index.ID);
                            }
                        }
                        else
                        {
                            indexCollection.Add(index.FileID, new Dictionary<UInt16, List<UInt16>>());
                            indexCollection[index.FileID].Add(index.ObjectID, new List<UInt16>());
                            indexCollection[index.FileID][index.ObjectID].Add((UInt16)index.ID);
                        }
                    }
                }
            }

            return indexCollection;
        }

        /// <summary>
        /// This method gets the DataLogger model, given the DataLogger section key and the data logger key.
        /// </summary>
        /// <param name="dataLoggerSectionKey">DataLogs Section Key.</param>
        /// <param name="dataLoggerKey">DataLogger Key.</param>
        /// <returns>DataLogger model</returns>
        public DataLoggers.DataLoggerBaseModel GetDataLogBaseModel(string dataLoggerSectionKey, string dataLoggerKey)
        {
            // Both keys are checked before the try block, so these argument exceptions bypass the
            // logging and rethrow below.
            if (string.IsNullOrEmpty(dataLoggerSectionKey))
            {
                throw new ArgumentNullException("dataLoggerSectionKey", "DataLogger section key cannot be empty.");
            }

            if (string.IsNullOrEmpty(dataLoggerKey))
            {
                throw new ArgumentNullException("dataLoggerType", "DataLogger type specifier cannot be empty.");
            }

            try
            {
                LogWriter.Write(LogWriter.Level.Info, "Enter function 'GetDataLogBaseModel'.");

                // Get the dataLogger section and find the asset id its referencing.
                ushort assetID = _uiModel.GetDataLoggerSection(dataLoggerSectionKey).AssetID;

                // An asset without a data-logger definition is refused before any request reaches
                // the configuration client.
                if (!_mapAssetDataLoggers[assetID].IsDataLoggerDefined)
                {
                    throw new DataLogProviderCreationFailedException(CommonAppResources.DATA_LOGGER_FILE_NOT_EXISTS);
                }

                // Lazy loading of the Asset Channel Data Loggers.
                if (!_mapAssetDataLoggers[assetID].AreDataLoggersFetched)
                {
                    Asset asset = _dataModel.GetAsset(assetID);
                    // Value on the nullable DataLoggerFileID throws InvalidOperationException when
                    // it holds no value.
                    ushort dataLoggerFileID = asset.DataLoggerFileID.Value;
                    DataLoggerDataProvider dataLoggerProvider = ConfigurationClient.GetDataLoggerConfig(dataLoggerFileID, assetID);

                    _mapAssetDataLoggers[assetID].DataLoggers = dataLoggerProvider;
                }

                // Rebind the DataProvider every time when the GetDataLogBaseModel DataProvider is invoked. This is done to reduce server hits.
                DataLoggers.DataLoggerBaseModel dataLoggerBaseModel = _uiModel.GetDataLoggerSection(dataLoggerSectionKey)[dataLoggerKey];
                // The data logger model is taken from the UI section on every call and pointed at
                // the asset's cached provider. This keeps its field data source current without a
                // new request.
                dataLoggerBaseModel.FieldDataProvider = _mapAssetDataLoggers[assetID].DataLoggers;

                return dataLoggerBaseModel;
            }
            catch (DataLogProviderCreationFailedException exp)
            {
                LogWriter.Write(LogWriter.Level.Error, exp.Message);
                throw;
            }
            catch (Exception exp)
            {
                LogWriter.Write(exp);
                throw;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Info, "Exit function 'GetDataLogBaseModel'.");
            }
        }

        /// <summary>
        /// This method updates the dependent parameter values in terms of the new active unit system.
        /// </summary>
        public void ToggleDisplayValueForUnitSystem()
        {
            LogWriter.Write(LogWriter.Level.Info, "Entering function 'ToggleDisplayValueForUnitSystem'.");

            // If the application's active unit system has not changed since the last toggle,
            // nothing is converted. This keeps repeated calls from converting the same values
            // twice.
            if (_currentlyActiveUnitSystem == GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM)
            {
                return;
            }

            // The new unit system is recorded before the tree walk, so an exception during the
            // walk still leaves the model marked as converted.
            _currentlyActiveUnitSystem = GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM;

            // Walks up to four levels of configuration nodes. At each node whose configuration is
            // present, all of its parameter groups are toggled; level-4 nodes are not searched for
            // further sub-nodes.
            ConfigurationLevel1Node l1Node = GetUIModel().GetConfigurationNode();

            ConfigurationBlocks.ConfigurationNode configNode = l1Node.ConfigNode;
            if (configNode.IsConfigurationPresent)
            {
                ToggleDisplayValueForParameterGroupsSection(configNode.ParameterGroupsView);
            }

            // A level-1 node without sub-nodes ends the walk after its own parameters are handled.
            if (!l1Node.HasSubNodes)
            {
                return;
            }

            foreach (ConfigurationLevel2Node l2Node in l1Node.ConfigLevel2NodeCollection)
            {
                configNode = l2Node.ConfigNode;
                if (configNode.IsConfigurationPresent)
                {
                    ToggleDisplayValueForParameterGroupsSection(configNode.ParameterGroupsView);
                }

                if (l2Node.HasSubNodes)
                {
                    foreach (ConfigurationLevel3Node l3Node in l2Node.ConfigLevel3NodeCollection)
                    {
                        configNode = l3Node.ConfigNode;
                        if (configNode.IsConfigurationPresent)
                        {
                            ToggleDisplayValueForParameterGroupsSection(configNode.ParameterGroupsView);
                        }

                        if (l3Node.HasSubNodes)
                        {
                            foreach (ConfigurationLevel4Node l4Node in l3Node.ConfigLevel4NodeCollection)
                            {
                                configNode = l4Node.ConfigNode;
                                if (configNode.IsConfigurationPresent)
                                {
                                    ToggleDisplayValueForParameterGroupsSection(configNode.ParameterGroupsView);
                                }
                            }
                        }
                    }
                }
            }

            LogWriter.Write(LogWriter.Level.Info, "Exit function 'ToggleDisplayValueForUnitSystem'.");
        }
        #endregion

        #region **Utility Functions**

        /// <summary>
        /// Calls ToggleDisplayValueForUnitSystem on every parameter of every group in the given
        /// section. Each parameter does its own conversion.
        /// </summary>
        void ToggleDisplayValueForParameterGroupsSection(DataClient.ConfigurationBlocks.ParameterGroups parameterGroups)
        {
            LogWriter.Write(LogWriter.Level.Info, "Entering function 'ToggleDisplayValueForParameterGroupsSection'.");

            foreach (DataClient.ConfigurationBlocks.ParameterGroup pGroup in parameterGroups)
            {
                foreach (DataClient.ParamDefinition.Parameter p in pGroup)
                {
                    p.ToggleDisplayValueForUnitSystem();
                }
            }

            LogWriter.Write(LogWriter.Level.Info, "Exit function 'ToggleDisplayValueForParameterGroupsSection'.");
        }

        /// <summary>
        /// Creates one AssetDataLoggerInfo per asset and subscribes this model to its fetch
        /// request. The list gets every entry, while the map's indexer assignment lets a later
        /// asset with the same ID replace the earlier map entry.
        /// </summary>
        void PopulateAssetDataLoggerCollection()
        {
            AssetDataLoggerInfo dataLoggerInfo = null;
            foreach (Asset asset in _dataModel.AssetCollection)
            {
                dataLoggerInfo = new AssetDataLoggerInfo(asset);
                dataLoggerInfo.OnDataLoggerFetchRequest += new EventHandler(AssetDataLoggerInfo_OnDataLoggerFetchRequest);

                _assetDataLoggers.Add(dataLoggerInfo);
                _mapAssetDataLoggers[asset.ID] = dataLoggerInfo;
            }
        }

        /// <summary>
        /// Raised by an AssetDataLoggerInfo when it needs its providers. It performs the same
        /// definition check and client fetch as GetDataLogBaseModel, then stores the provider on
        /// the map entry.
        /// </summary>
        void AssetDataLoggerInfo_OnDataLoggerFetchRequest(object sender, EventArgs e)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Info, "Enter function 'AssetDataLoggerInfo_OnDataLoggerFetchRequest'.");

                // The sender must be an AssetDataLoggerInfo. With any other sender the cast yields
                // null, and the next member access throws, which the general catch logs and
                // rethrows.
                AssetDataLoggerInfo dataLoggerInfo = sender as AssetDataLoggerInfo;
                if (!dataLoggerInfo.IsDataLoggerDefined)
                {
                    throw new DataLogProviderCreationFailedException(CommonAppResources.DATA_LOGGER_FILE_NOT_EXISTS);
                }

                Asset asset = _dataModel.GetAsset(dataLoggerInfo.AssetObject.ID);
                ushort dataLoggerFileID = asset.DataLoggerFileID.Value;
                DataLoggerDataProvider dataLoggerProvider = ConfigurationClient.GetDataLoggerConfig(dataLoggerFileID, dataLoggerInfo.AssetObject.ID);

                // The provider is stored through the map by asset ID rather than on the sender.
                // The two are the same object unless a duplicate asset ID replaced the map entry.
                _mapAssetDataLoggers[dataLoggerInfo.AssetObject.ID].DataLoggers = dataLoggerProvider;
            }
            catch (DataLogProviderCreationFailedException exp)
            {
                LogWriter.Write(LogWriter.Level.Error, exp.Message);
                throw;
            }
            catch (Exception exp)
            {
                LogWriter.Write(exp);
                throw;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Info, "Exit function 'AssetDataLoggerInfo_OnDataLoggerFetchRequest'.");
            }
        }

        #endregion

        #region **ICloneable Members**

        /// <summary>
        /// Deep copies the model by serializing it to memory and reading it back. Fields marked
        /// NonSerialized are not copied; the copy rebuilds them in its deserialization callback, so
        /// any data-logger providers already fetched here are fetched again by the copy.
        /// </summary>
        public object Clone()
        {           
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Seek(0, SeekOrigin.Begin);
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, this);
                // Rewinding is required because Serialize leaves the position at the end of the
                // written data, and Deserialize reads from the current position.
                ms.Seek(0, SeekOrigin.Begin);

                return bf.Deserialize(ms);
            }
        }

        #endregion

        // The following method is a part of the IDeserializationCallback interface.
        #region **IDeserializationCallback Members**

        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            // Runs after the whole object graph has been deserialized, when _dataModel is
            // available again. It recreates the collections the constructor would have created and
            // subscribes the new instance to each new entry's fetch request.
            _assetDataLoggers = new List<AssetDataLoggerInfo>();
            _mapAssetDataLoggers = new Dictionary<ushort, AssetDataLoggerInfo>();

            PopulateAssetDataLoggerCollection();
        }

        #endregion
    }
}
