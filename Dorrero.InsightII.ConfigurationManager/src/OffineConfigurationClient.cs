/*
 * Serves configuration and data-log data from files on disk instead of a device. Configurations
 * reads the ACF file once and turns each used and unused configuration file, object and index into
 * metadata held by a cached ConfigDataProvider. It also records every parsed Index in
 * _indexTraverseMap, keyed by file, object and index ID. UpdateConfiguration writes new values
 * through that map into the parsed data and the cached provider, then saves the parsed data back
 * to the ACF, so Configurations must be read first. GetDataLoggerConfig finds the newest matching
 * DLF next to the ACF, parses it once and caches one provider per asset ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Schema.ACFSchema;
using Dorrero.InsightII.Schema.ADFSchema;
using Dorrero.InsightII.Schema.DLFSchema;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

namespace Dorrero.InsightII.ConfigurationManager
{
    internal class OffineConfigurationClient : IConfigurationClient
    {
        #region Private Members

        /// <summary>
        /// Cached result of the first successful Configurations read. UpdateConfiguration also
        /// changes index values in it.
        /// </summary>
        ConfigDataProvider _configDataProvider;
        /// <summary>
        /// Parsed ACF content. UpdateConfiguration and SaveConfiguration write this object to disk,
        /// including any values applied through the index map.
        /// </summary>
        ActuatorConfigurationData _configurationData;

        string _acfFileName = string.Empty;
        /// <summary>
        /// Stays empty until CreateDataLoggerFileName finds a matching file.
        /// </summary>
        string _dlfFileName = string.Empty;

        /// <summary>
        /// Built on the first GetDataLoggerConfig call and reused afterwards. Keys are asset IDs
        /// read from the first two bytes of each logger's AssetID.
        /// </summary>
        Dictionary<ushort, DataLoggerDataProvider> _mapAssetIdToDataLogger;
        /// <summary>
        /// Mapping between index to configuration file object id and file id for getting original 
        /// configuration reference from CADataProvider.
        /// </summary>
        Dictionary<ushort, Dictionary<ushort, Dictionary<byte, Index>>> _indexTraverseMap = new Dictionary<ushort, Dictionary<ushort, Dictionary<byte, Index>>>();

        #endregion

        #region Constructor

        /// <summary>
        /// Only checks that a name was given; the file is not read until a member needs it.
        /// </summary>
        internal OffineConfigurationClient(string acfFileName)
        {
            if (string.IsNullOrEmpty(acfFileName))
            {
                throw new ArgumentNullException("acfFileName");
            }
            _acfFileName = acfFileName;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Picks the DLF named after the ACF base name with the largest tick count inside braces.
        /// For example, "cfg_{500}.dlf" beats "cfg_{200}.dlf" next to "cfg.acf".
        /// </summary>
        private void CreateDataLoggerFileName()
        {
            // Stays null when no candidate file exists, which leaves _dlfFileName unchanged.
            FileInfo fileInfo = null;

            FileInfo acfFileInfo = new FileInfo(_acfFileName);
            DirectoryInfo acfFileDirectory = acfFileInfo.Directory;

            //Validate whether directory exists or not
            if (!acfFileDirectory.Exists)
            {
                string strInvalidSourcePath = string.Format(CommonAppResources.INVALID_PATH, acfFileDirectory.FullName);
                throw new DataLogProviderCreationFailedException(string.Format(CommonAppResources.DATA_LOG_CREATION_FAILED, strInvalidSourcePath));
            }
            //search all data logger file in configuration file directory.
            string strFilePattern = string.Format("{0}_{{*}}.dlf", Path.GetFileNameWithoutExtension(acfFileInfo.Name));
            // The pattern is "<acf base name>_{*}.dlf", the name ConfigClient saves a log under, so
            // another configuration's logs do not match.
            FileInfo[] files = acfFileDirectory.GetFiles(strFilePattern);
            //search latest data logger file
            long dateTime = DateTime.MinValue.Ticks;
            // The strict comparison keeps the first file read when two carry the same tick count.
            // A file whose ticks are 0 or less is never picked, because the search starts from
            // DateTime.MinValue.Ticks, which is 0.
            foreach (FileInfo fileTmp in files)
            {
                //get the ticks present in file name
                int iStartIndex = fileTmp.Name.IndexOf('{');
                int iEndIndex = fileTmp.Name.IndexOf('}');
                // For "cfg_{500}.dlf", the start index is 4 and the end index is 8, so the
                // substring has length 3 and gives "500".
                string strTicks = fileTmp.Name.Substring((iStartIndex + 1), (iEndIndex - iStartIndex - 1));
                long fileTicks = long.Parse(strTicks);
                if (dateTime < fileTicks)
                {
                    fileInfo = fileTmp;
                    dateTime = fileTicks;
                }
            }
            if (fileInfo != null)
            {
                // Only a chosen file replaces the stored name. With no match, the caller sees an
                // empty name, and File.Exists returns false for it.
                _dlfFileName = fileInfo.FullName;
            }
        }

        #endregion

        #region IConfigurationClient Members
        /// <summary>
        /// Returns current configuration source.
        /// </summary>
        public string ConfigurationSource
        {
            // Returns the ACF path given at construction.
            get { return _acfFileName; }
        }

        public void executeActionCommand(byte[] objectID, byte indexID, byte indexLength, byte[] indexData)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the Get ConfigDataProvider.
        /// </summary>
        /// <returns>ConfigDataProvider object.</returns>
        public ConfigDataProvider Configurations
        {
            get
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.DEBUG, "IN: OfflineConfigurationClient - GetConfiguration()");
                    // Later calls return the cached provider without reading the file again, so
                    // changes made to the ACF on disk afterwards are not seen.
                    if (_configDataProvider != null)
                    {
                        return _configDataProvider;
                    }
                    ConfigDataProvider dataProvider = null;
                    try
                    {
                        // Kept in a field because UpdateConfiguration and SaveConfiguration save
                        // this same parsed object.
                        _configurationData = ACFDataProvider.GetConfigurationData(_acfFileName);

                        dataProvider = new ConfigDataProvider();
                        dataProvider.DeviceType = _configurationData.Header.DeviceTypeCode;
                        dataProvider.SWVersion = _configurationData.Header.SwVersion;

                        // Items mixes used configuration files and unused files; items of any
                        // other type are passed over.
                        foreach (object fileObject in _configurationData.Items)
                        {
                            if (fileObject is ActuatorConfigurationDataFile)
                            {
                                #region Configuration File
                                ActuatorConfigurationDataFile configFile = (ActuatorConfigurationDataFile)fileObject;
                                ConfigFileMetaData fileMatadata = new ConfigFileMetaData(configFile.FileID, configFile.CalibrationFileID);
                                //Local traversing cache for Indices
                                if (!_indexTraverseMap.ContainsKey(fileMatadata.ID))
                                {
                                    // When a file ID repeats, the existing inner map is reused, so
                                    // objects from both entries are merged under one key.
                                    _indexTraverseMap[fileMatadata.ID] = new Dictionary<ushort, Dictionary<byte, Index>>();
                                }
                                foreach (object objectItem in configFile.Items)
                                {
                                    if (objectItem is ActuatorConfigurationDataFileObject)
                                    {
                                        #region File Object
                                        ActuatorConfigurationDataFileObject fileObject1 = (ActuatorConfigurationDataFileObject)objectItem;
                                        ObjectMetaData objectMetadata = new ObjectMetaData(fileObject1.ObjectID);
                                        //Local traversing cache for Indices
                                        if (!_indexTraverseMap[fileMatadata.ID].ContainsKey(objectMetadata.ID))
                                        {
                                            _indexTraverseMap[fileMatadata.ID][objectMetadata.ID] = new Dictionary<byte, Index>();
                                        }
                                        fileMatadata.AddObjectMetaData(objectMetadata);
                                        foreach (Index index in fileObject1.Indices.Items)
                                        {
                                            IndexMetaData indexMetadata = new IndexMetaData(configFile.FileID, fileObject1.ObjectID, index.IndexID, index.Value);
                                            // The parsed Index is stored under file, object and
                                            // index ID; UpdateConfiguration sets values on what it
                                            // gets from this map. A repeated index ID replaces the
                                            // earlier entry.
                                            objectMetadata.AddIndexMetaData(indexMetadata);
                                            //Local traversing cache for Indices
                                            _indexTraverseMap[fileMatadata.ID][objectMetadata.ID][indexMetadata.ID] = index;
                                        }
                                        #endregion
                                    }
                                    else if (objectItem is UnusedObject)
                                    {
                                        #region Unused File Object
                                        // Unused objects inside a used file are handled like
                                        // normal objects, except that their index metadata also
                                        // receives the calibration file ID.
                                        UnusedObject unusedObject = (UnusedObject)objectItem;
                                        ObjectMetaData objectMetadata = new ObjectMetaData(unusedObject.ObjectID);
                                        //Local traversing cache for Indices
                                        if (!_indexTraverseMap[fileMatadata.ID].ContainsKey(objectMetadata.ID))
                                        {
                                            _indexTraverseMap[fileMatadata.ID][objectMetadata.ID] = new Dictionary<byte, Index>();
                                        }
                                        fileMatadata.AddObjectMetaData(objectMetadata);
                                        foreach (Index index in unusedObject.Indices)
                                        {
                                            IndexMetaData indexMetadata = new IndexMetaData(configFile.FileID, configFile.CalibrationFileID, unusedObject.ObjectID, index.IndexID, index.Value);
                                            objectMetadata.AddIndexMetaData(indexMetadata);
                                            //Local traversing cache for Indices
                                            _indexTraverseMap[fileMatadata.ID][objectMetadata.ID][indexMetadata.ID] = index;
                                        }
                                        #endregion
                                    }
                                }

                                dataProvider.AddFileMetaData(fileMatadata);
                                #endregion
                            }
                            else if (fileObject is ActuatorConfigurationDataUnusedFile)
                            {
                                #region Unused Configuration File
                                // A file kept as unused still gets metadata and map entries, so
                                // its values can be updated and saved like any other.
                                ActuatorConfigurationDataUnusedFile unusedConfigurationFile = (ActuatorConfigurationDataUnusedFile)fileObject;
                                ConfigFileMetaData fileMatadata = new ConfigFileMetaData(unusedConfigurationFile.FileID, unusedConfigurationFile.CalibrationFileID);
                                //Local traversing cache for Indices
                                if (!_indexTraverseMap.ContainsKey(fileMatadata.ID))
                                {
                                    _indexTraverseMap[fileMatadata.ID] = new Dictionary<ushort, Dictionary<byte, Index>>();
                                }
                                foreach (UnusedObject unusedObject in unusedConfigurationFile.UnidentifiedObject)
                                {
                                    ObjectMetaData objectMetadata = new ObjectMetaData(unusedObject.ObjectID);
                                    //Local traversing cache for Indices
                                    if (!_indexTraverseMap[fileMatadata.ID].ContainsKey(objectMetadata.ID))
                                    {
                                        _indexTraverseMap[fileMatadata.ID][objectMetadata.ID] = new Dictionary<byte, Index>();
                                    }
                                    fileMatadata.AddObjectMetaData(objectMetadata);
                                    foreach (Index index in unusedObject.Indices)
                                    {
                                        IndexMetaData indexMetadata = new IndexMetaData(unusedConfigurationFile.FileID, unusedObject.ObjectID, index.IndexID, index.Value);
                                        objectMetadata.AddIndexMetaData(indexMetadata);
                                        //Local traversing cache for Indices
                                        _indexTraverseMap[fileMatadata.ID][objectMetadata.ID][indexMetadata.ID] = index;
                                    }
                                }
                                dataProvider.AddFileMetaData(fileMatadata);
                                #endregion
                            }
                        }
                        // The provider is cached only after every item has been converted. If the
                        // read fails, the cache stays null and the next call parses the file
                        // again.
                        return _configDataProvider = dataProvider;
                    }
                    catch (SchemaValidationFailedException ex)
                    {
                        // Schema failures are logged with their inner message and rethrown as
                        // ConfigProviderCreationFailedException. Any other failure is logged and
                        // wrapped in a plain Exception with the same message format.
                        LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
                        LogWriter.Write(LogWriter.Level.ERROR, ex.InnerException.Message);
                        throw new ConfigProviderCreationFailedException(string.Format(CommonAppResources.CONFIG_CREATION_FAILED, ex.Message), ex);
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(ex);
                        throw new Exception(string.Format(CommonAppResources.CONFIG_CREATION_FAILED, ex.Message), ex);
                    }
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.DEBUG, "Out: OfflineConfigurationClient - GetConfiguration()");
                }
            }
        }

        /// <summary>
        /// Gets the Raw IQ2 Configurations.
        /// </summary>
        /// <returns>Configurations For IQ2.</returns>
        public byte[] GetRawIQ2Configurations(string uniqueIQ2FileId)
        {
            // Returns null for any ID in this client.
            return null;
        }

        /// <summary>
        /// Gets the DataLoggerDataProvider.
        /// </summary>
        /// <param name="dataLoggerFileID">Data Logger File ID.</param>
        /// <param name="assetID">Asset ID Of The Data Logger.</param>
        /// <returns>DataLoggerDataProvider object.</returns>
        public DataLoggerDataProvider GetDataLoggerConfig(ushort dataLoggerFileID, ushort assetID)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.DEBUG, "IN: OfflineConfigurationClient - GetDataLoggerConfig()");
                // The DLF is found and parsed only on the first call. Later calls reuse the map
                // even if a newer DLF appears.
                if (_mapAssetIdToDataLogger == null)
                {
                    CreateDataLoggerFileName();
                    // When no matching DLF was found the name is still empty, File.Exists returns
                    // false, and the not-present error is raised.
                    if (!File.Exists(_dlfFileName))
                    {
                        throw new DataLogProviderCreationFailedException(CommonAppResources.DLF_FILE_NOT_PRESENT);
                    }
                    AssetDataLoggers assetDataLoggers = DLFDataProvider.GetDataLoggerData(_dlfFileName);
                    _mapAssetIdToDataLogger = new Dictionary<ushort, DataLoggerDataProvider>();
                    foreach (AssetDataLoggersDataLogger dlTmp in assetDataLoggers.DataLogger)
                    {
                        DataLoggerDataProvider dataLoggerData = new DataLoggerDataProvider(dlTmp.FileID, dlTmp.Header.TickTimeDataLogDownload, dlTmp.Header.MachineTimeDataLogDownload, dlTmp.AssetID);
                        dataLoggerData.DeviceType = dlTmp.Header.DeviceTypeCode;
                        dataLoggerData.SWVersion = dlTmp.Header.SwVersion;
                        // Loggers without modules are kept with no modules, and blocks without
                        // rows get an empty value list.
                        if (dlTmp.DataLoggerModule != null)
                        {
                            foreach (AssetDataLoggersDataLoggerDataLoggerModule dlModuleTmp in dlTmp.DataLoggerModule)
                            {
                                Module moduleData = new Module(dlModuleTmp.ID, dlModuleTmp.Version);
                                foreach (AssetDataLoggersDataLoggerDataLoggerModuleDataBlock blockTmp in dlModuleTmp.DataBlock)
                                {
                                    List<byte[]> values = new List<byte[]>();
                                    if (blockTmp.Row != null)
                                    {
                                        foreach (AssetDataLoggersDataLoggerDataLoggerModuleDataBlockRow row in blockTmp.Row)
                                        {
                                            values.Add(row.Data);
                                        }
                                    }


                                    DataBlock blockData = new DataBlock(blockTmp.ID, values);
                                    moduleData.AddDataBlock(blockData);
                                }
                                dataLoggerData.AddModule(moduleData);
                            }
                        }
                        // A later logger with the same asset ID replaces the earlier one.
                        _mapAssetIdToDataLogger[CustomBitConverter.ToUInt16(dlTmp.AssetID, 0)] = dataLoggerData;
                    }
                }
                // Only the asset ID selects the result; dataLoggerFileID plays no part in the
                // lookup.
                if (!_mapAssetIdToDataLogger.ContainsKey(assetID))
                {
                    throw new DataLogProviderCreationFailedException(string.Format(CommonAppResources.ASSET_DATA_LOGGER_NOT_FOUND, assetID));
                }
                return _mapAssetIdToDataLogger[assetID];
            }
            catch (SchemaValidationFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
                LogWriter.Write(LogWriter.Level.ERROR, ex.InnerException.Message);
                throw new DataLogProviderCreationFailedException(string.Format(CommonAppResources.DATA_LOG_CREATION_FAILED, ex.Message), ex);
            }
            catch (DataLogProviderCreationFailedException)
            {
                // Rethrown unchanged so the missing-file and missing-asset errors are not wrapped
                // again by the general handler below.
                throw;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw new Exception(string.Format(CommonAppResources.DATA_LOG_CREATION_FAILED, ex.Message), ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DEBUG, "OUT: OfflineConfigurationClient - GetDataLoggerConfig()");
            }
        }

        /// <summary>
        /// Updates the index collection to respective file.
        /// </summary>
        /// <param name="indexCollection">ReadOnlyCollection of IndexMetaData.</param>
        public void UpdateConfiguration(ReadOnlyCollection<IndexMetaData> indexCollection)
        {
            if (indexCollection == null)
            {
                throw new ArgumentNullException("indexCollection");
            }
            try
            {
                LogWriter.Write(LogWriter.Level.DEBUG, "IN: OfflineConfigurationClient - UpdateConfiguration(...)");
                //Update value to index under _indexTraverseMap which shares same referance from IsClientManager cache class.
                foreach (IndexMetaData iMetaData in indexCollection)
                {
                    // Needs Configurations to have been read, because both the map and the cached
                    // provider are filled there. An ID missing from the map throws
                    // KeyNotFoundException, which is logged and rethrown.
                    Index indexData = _indexTraverseMap[iMetaData.FileID][iMetaData.ObjectID][iMetaData.ID];
                    indexData.Value = iMetaData.Value;
                    // The cached provider is updated as well, so a later Configurations call
                    // returns the new values without reading the file again.
                    _configDataProvider[iMetaData.FileID][iMetaData.ObjectID][iMetaData.ID].Value = iMetaData.Value;
                }
                // Values are changed in memory before this check. When the ACF is gone they stay
                // changed but unsaved, and FileNotFoundException is thrown.
                if (File.Exists(_acfFileName))
                {
                    ACFDataProvider.SaveConfigurationData(_acfFileName, _configurationData);
                }
                else
                {
                    throw new FileNotFoundException(String.Format(CommonAppResources.FILE_NOT_FOUND, _acfFileName));
                }
            }
            catch (UnauthorizedAccessException e)
            {
                LogWriter.Write(LogWriter.Level.ERROR, e.Message);
                throw;
            }
            catch (FileNotFoundException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DEBUG, "OUT: OfflineConfigurationClient - UpdateConfiguration(...)");
            }
        }

        /// <summary>
        /// Save configuration data to given file name.
        /// </summary>
        /// <param name="acfFileName">Configuration File Name</param>
        public void SaveConfiguration(string acfFileName)
        {
            if (string.IsNullOrEmpty(acfFileName))
            {
                throw new ArgumentNullException("acfFileName");
            }
            try
            {
                LogWriter.Write(LogWriter.Level.DEBUG, "IN: OffineConfigurationClient - SaveConfiguration()");
                // Writes the parsed ACF data, including values applied by UpdateConfiguration, to
                // the given path. The ACF named at construction changes only if it is that path.
                ACFDataProvider.SaveConfigurationData(acfFileName, _configurationData);
            }
            catch (UnauthorizedAccessException e)
            {
                LogWriter.Write(LogWriter.Level.ERROR, e.Message);
                throw;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DEBUG, "OUT: OffineConfigurationClient - SaveConfiguration()");
            }
        }

        /// <summary>
        /// Every upload overload throws NotImplementedException in this client.
        /// </summary>
        public void UploadConfiguration(ConfigDataProvider configDataProvider, Dictionary<ushort, Dictionary<ushort, List<ushort>>> readOnly_Dynamic_File_Object_Index, ReadOnlyCollection<ushort> selectedAssetIDs, ADFMetaData adfMetadata)
        {
            throw new NotImplementedException("Upload functionality is not implemented in Offline mode.");
        }

        public void UploadConfiguration(ConfigDataProvider configDataProvider)
        {
            throw new NotImplementedException("Upload functionality is not implemented in Offline mode.");
        }

        public ConfigurationHeader GetConfigHeader()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.DEBUG, "IN: OffineConfigurationClient - GetConfigHeader()");

                // Reads only the header from disk, on every call; it neither uses nor fills the
                // cached provider.
                Header header = ACFDataProvider.GetHeaderData(_acfFileName);

                ConfigurationHeader configHeader = new ConfigurationHeader();
                configHeader.DeviceType = header.DeviceTypeCode;
                configHeader.SwVersion = header.SwVersion;
                return configHeader;
            }
            catch (SchemaValidationFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
                LogWriter.Write(LogWriter.Level.ERROR, ex.InnerException.Message);
                throw new ConfigHeaderCreationFailedException(string.Format(CommonAppResources.CONFIG_HEADER_RETREIVE_FAILED, ex.Message), ex);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw new Exception(string.Format(CommonAppResources.CONFIG_HEADER_RETREIVE_FAILED, ex.Message), ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DEBUG, "OUT: OffineConfigurationClient - GetConfigHeader()");
            }
        }

        public void UploadConfigurationAndCalibration(ConfigDataProvider configDataProvider)
        {
            throw new NotImplementedException("Upload functionality is not implemented in Offline mode.");
        }

        public void UploadConfigurationAndCalibration(ConfigDataProvider configDataProvider, Dictionary<ushort, Dictionary<ushort, List<ushort>>> readOnly_Dynamic_File_Object_Index, ReadOnlyCollection<ushort> selectedAssetIDs, ADFMetaData adfMetadata)
        {
            throw new NotImplementedException("Upload functionality is not implemented in Offline mode.");
        }

        /// <summary>
        /// Returns null for any object and index in this client.
        /// </summary>
        public byte[] GetRawDynamicIndexData(ushort objectID, ushort indexID, int indexLength)
        {
            return null;
        }
        /// <summary>
        /// Returns the distinct assets that own at least one file of the loaded configuration, in
        /// the order those files appear; a null adfMetaData gives an empty list. For example, asset
        /// 1 with files 10 and 11 and asset 2 with file 11, against a configuration holding files
        /// 11 and 10, map both files to asset 1 and give [1].
        /// </summary>
        public List<ushort> GetAvaliableAssetIDs(ADFMetaData adfMetaData)
        {
            List<ushort> assetIDs = new List<ushort>();
            Dictionary<ushort, ushort> mapFileIdAssetID = new Dictionary<ushort, ushort>();
            if (adfMetaData != null)
            {

                Actuator adf = ADFDataProvider.GetADFData(adfMetaData.ADFFileName);
                foreach (ActuatorDataDefinitionAsset asset in adf.DataDefinition.AssetCollection)
                {
                    ushort assetID = CustomBitConverter.ToUInt16(asset.ID, 0);
                    foreach (ActuatorDataDefinitionAssetFile file in asset.FileCollection)
                    {
                        ushort fileID = CustomBitConverter.ToUInt16(file.ID, 0);
                        // The first asset listing a file ID owns it; later assets naming the same
                        // file are ignored.
                        if (!mapFileIdAssetID.ContainsKey(fileID))
                        {
                            mapFileIdAssetID.Add(fileID, assetID);
                        }
                    }
                }
                // Reading Configurations here loads and caches the ACF if that has not happened
                // yet.
                foreach (ConfigFileMetaData file in this.Configurations.Files)
                {
                    if (mapFileIdAssetID.ContainsKey(file.ID))
                    {
                        ushort assetID = mapFileIdAssetID[file.ID];
                        if (!assetIDs.Contains(assetID))
                        {
                            assetIDs.Add(assetID);
                        }
                    }
                }
            }
            return assetIDs;
        }

        /// <summary>
        /// Lists every file ID of the selected assets in ADF order, so a file shared by two
        /// selected assets appears twice. A null adfMetaData gives an empty list.
        /// </summary>
        private List<ushort> GetAvaliableFileIDs(ADFMetaData adfMetaData, ReadOnlyCollection<ushort> assetIDs)
        {
            List<ushort> fileIDs = new List<ushort>();
            if (adfMetaData != null)
            {
                Actuator adf = ADFDataProvider.GetADFData(adfMetaData.ADFFileName);
                foreach (ActuatorDataDefinitionAsset asset in adf.DataDefinition.AssetCollection)
                {
                    ushort assetID = CustomBitConverter.ToUInt16(asset.ID, 0);
                    if (assetIDs.Contains(assetID))
                    {
                        foreach (ActuatorDataDefinitionAssetFile file in asset.FileCollection)
                        {
                            fileIDs.Add(CustomBitConverter.ToUInt16(file.ID, 0));
                        }
                    }

                }

            }
            return fileIDs;
        }
        #endregion

        /// <summary>
        /// This overload throws; offline callers must use the overload that takes ADF metadata.
        /// </summary>
        public List<ushort> GetAvaliableAssetIDs()
        {
            throw new NotImplementedException("GetAvaliableAssetIDs function is not implemented in offliine mode.");
        }

        /// <summary>
        /// The dynamic index metadata and ADF metadata are ignored; only the parsed ACF data is
        /// saved.
        /// </summary>
        public void SaveConfiguration(string acfFileName, ReadOnlyCollection<IndexMetaData> dynamicIndexMetadata, ADFMetaData adfMetaData)
        {
            SaveConfiguration(acfFileName);
        }

        public ConfigurationHeader GetConfigHeaderinBootLoadeMode()
        {
            throw new NotImplementedException("GetConfigHeaderinBootLoadeMode function is not implemented in offliine mode.");
        }

        #region IConfigurationClient Members


        /// <summary>
        /// This member and the others below it throw NotImplementedException in this client.
        /// </summary>
        public bool UploadLanguageFileToActuator(ushort objectID, string filePath)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IConfigurationClient Members


        public void Remove()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IConfigurationClient Members


        public void SaveConfiguration(string fileName, byte[] rawConfiguration, BSTFile bstFile, IQ2FormatterType targetFormat)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IConfigurationClient Members


        public byte[] GetAvailableDataBlockIDs()
        {
            throw new NotImplementedException();
        }

        public byte[] GetDataLogBlock(byte blockID)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IConfigurationClient Members


        public byte[] GetFieldData(string fieldID)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
