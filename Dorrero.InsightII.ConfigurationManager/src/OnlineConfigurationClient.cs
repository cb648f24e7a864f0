using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Schema.ADFSchema;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// OnlineConfigurationClient is a realization of IConfigurationClient for the connected
    /// actuator. The header comes from the actuator connection object; the configuration files
    /// are those the ADF of that device type lists for its assets, each read as a file with the
    /// file ID as object ID (the same file format the BST stores).
    /// </summary>
    public class OnlineConfigurationClient : ConfigClient, IConfigurationClient
    {
        #region Constants

        /// <summary>Index of the actuator connection object holding the device type code (1 byte).</summary>
        public const byte DEVICE_TYPE_INDEX = 3;

        /// <summary>Index of the actuator connection object holding the software version (4 bytes).</summary>
        public const byte SOFTWARE_VERSION_INDEX = 4;

        /// <summary>Index of the connection object holding the running tick counter (4 bytes).</summary>
        public const byte TICK_COUNTER_INDEX = 5;

        #endregion

        #region Member Variable Declarations

        private ConfigDataProvider _configDataProvider;
        private ConfigurationHeader _configHeader;
        private List<UInt16> _availableAssetIDs;
        private CommunicationManagerSingleton commManager = CommunicationManagerSingleton.Instance;

        #endregion

        #region IConfigurationClient Members

        /// <summary>
        /// Reads the configuration files of the actuator once and caches them. A file the
        /// actuator does not have is skipped; an asset with at least one file read is available.
        /// </summary>
        public ConfigDataProvider Configurations
        {
            get
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.Debug, "IN: OnlineConfigurationClient - Configurations");
                    if (_configDataProvider == null)
                    {
                        ConfigurationHeader header = GetConfigHeader();
                        Actuator adf = GetADF(header);
                        if (adf == null)
                        {
                            throw new ConfigProviderCreationFailedException(string.Format(CommonAppResources.CONFIG_CREATION_FAILED,
                                string.Format("No ADF for device type {0}", header.DeviceType)));
                        }

                        ConfigDataProvider provider = new ConfigDataProvider();
                        provider.DeviceType = header.DeviceType;
                        provider.SWVersion = header.SwVersion;
                        List<UInt16> assetIDs = new List<UInt16>();
                        foreach (ActuatorDataDefinitionAsset asset in adf.DataDefinition.AssetCollection)
                        {
                            foreach (ActuatorDataDefinitionAssetFile file in asset.FileCollection)
                            {
                                if (provider[CustomBitConverter.ToUInt16(file.ID, 0)] != null)
                                {
                                    continue;
                                }
                                byte[] fileData = ReadFileData(file.ID);
                                if (fileData == null)
                                {
                                    continue;
                                }
                                CreateConfigDataProvider(ref provider, file.ID, fileData);
                                UInt16 assetID = CustomBitConverter.ToUInt16(asset.ID, 0);
                                if (!assetIDs.Contains(assetID))
                                {
                                    assetIDs.Add(assetID);
                                }
                            }
                        }
                        if (provider.Files.Count == 0)
                        {
                            throw new ConfigProviderCreationFailedException(string.Format(CommonAppResources.CONFIG_CREATION_FAILED, "No configuration file can be read from the actuator"));
                        }
                        _availableAssetIDs = assetIDs;
                        _configDataProvider = provider;
                    }
                    return _configDataProvider;
                }
                catch (ConfigProviderCreationFailedException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    LogWriter.Write(exception);
                    throw new ConfigProviderCreationFailedException(string.Format(CommonAppResources.CONFIG_CREATION_FAILED, exception.Message), exception);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Debug, "OUT: OnlineConfigurationClient - Configurations");
                }
            }
        }

        /// <summary>
        /// Writes a value to an index of the actuator, e.g. to start a calibration procedure. A
        /// failure throws CommandFailedException.
        /// </summary>
        public void executeActionCommand(byte[] objectID, byte indexID, byte indexLength, byte[] indexData)
        {
            Execute(new WriteIndex(objectID, indexID, indexLength, indexData));
        }

        public byte[] GetRawIQ2Configurations(string uniqueIQ2FileId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads the data-log file of an asset, timed by the device tick counter read with it.
        /// </summary>
        public DataLoggerDataProvider GetDataLoggerConfig(ushort dataLoggerFileID, ushort assetID)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: OnlineConfigurationClient - GetDataLoggerConfig(...)");
                ReadIndex readTickIndex = new ReadIndex(GlobalConstants.BT_CONNECTION_OBJECT_ID, TICK_COUNTER_INDEX, 4);
                Execute(readTickIndex);
                uint deviceTick = CustomBitConverter.ToUInt32(readTickIndex.IndexData, 0);

                byte[] fileData = ReadFileData(CustomBitConverter.GetBytes(dataLoggerFileID));
                if (fileData == null)
                {
                    throw new DataLogProviderCreationFailedException(CommonAppResources.DATA_LOG_HEADER_NOT_FOUND);
                }
                DataLoggerDataProvider dataLogProvider = CreateDataLoggerDataProvider(CustomBitConverter.GetBytes(dataLoggerFileID),
                    CustomBitConverter.GetBytes(assetID), deviceTick, DateTime.Now, fileData);
                ConfigurationHeader header = GetConfigHeader();
                dataLogProvider.DeviceType = header.DeviceType;
                dataLogProvider.SWVersion = header.SwVersion;
                _assetIDToDataLoggerMap[assetID] = dataLogProvider;
                return dataLogProvider;
            }
            catch (DataLogProviderCreationFailedException)
            {
                throw;
            }
            catch (Exception exception)
            {
                LogWriter.Write(LogWriter.Level.Error, exception.Message);
                throw new DataLogProviderCreationFailedException(string.Format(CommonAppResources.DATA_LOG_CREATION_FAILED, exception.Message), exception);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Debug, "OUT: OnlineConfigurationClient - GetDataLoggerConfig(...)");
            }
        }

        /// <summary>
        /// Writes the changed indexes to the actuator and into the cached configuration.
        /// </summary>
        public void UpdateConfiguration(ReadOnlyCollection<IndexMetaData> indexCollection)
        {
            if (indexCollection == null)
            {
                throw new ArgumentNullException("indexCollection");
            }
            try
            {
                foreach (IndexMetaData index in indexCollection)
                {
                    Execute(new WriteIndex(CustomBitConverter.GetBytes(index.ObjectID), index.ID, (byte)index.Value.Length, index.Value));
                    IndexMetaData cached = FindIndex(index);
                    if (cached != null)
                    {
                        cached.Value = index.Value;
                    }
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(LogWriter.Level.Error, exception.Message);
                throw new OnlineActuatorUpdateFailedException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Saves the configuration read from the actuator as ACF (and the data logs read as DLF).
        /// </summary>
        public void SaveConfiguration(string saveFileName)
        {
            if (String.IsNullOrEmpty(saveFileName))
            {
                throw new ArgumentNullException("saveFileName");
            }
            SaveConfiguration(Configurations, saveFileName);
        }

        /// <summary>
        /// Saves the configuration with the current values of the dynamic indexes.
        /// </summary>
        public void SaveConfiguration(string acfFileName, ReadOnlyCollection<IndexMetaData> dynamicIndexMetadata, ADFMetaData adfMetadata)
        {
            if (dynamicIndexMetadata != null)
            {
                foreach (IndexMetaData index in dynamicIndexMetadata)
                {
                    IndexMetaData cached = FindIndex(index);
                    if (cached != null)
                    {
                        cached.Value = index.Value;
                    }
                }
            }
            SaveConfiguration(acfFileName);
        }

        public void SaveConfiguration(string fileName, byte[] rawConfiguration, BSTFile bstFile, IQ2FormatterType targetFormat)
        {
            throw new NotImplementedException();
        }

        public void UploadConfiguration(ConfigDataProvider configDataProvider)
        {
            UploadFiles(configDataProvider, null, null, null, false);
        }

        public void UploadConfiguration(ConfigDataProvider configDataProvider, Dictionary<UInt16, Dictionary<UInt16, List<UInt16>>> readOnly_Dynamic_File_Object_Index, ReadOnlyCollection<UInt16> selectedAssetIDs, ADFMetaData adfMetadata)
        {
            UploadFiles(configDataProvider, readOnly_Dynamic_File_Object_Index, selectedAssetIDs, adfMetadata, false);
        }

        public void UploadConfigurationAndCalibration(ConfigDataProvider configDataProvider)
        {
            UploadFiles(configDataProvider, null, null, null, true);
        }

        public void UploadConfigurationAndCalibration(ConfigDataProvider configDataProvider, Dictionary<UInt16, Dictionary<UInt16, List<UInt16>>> readOnly_Dynamic_File_Object_Index, ReadOnlyCollection<UInt16> selectedAssetIDs, ADFMetaData adfMetadata)
        {
            UploadFiles(configDataProvider, readOnly_Dynamic_File_Object_Index, selectedAssetIDs, adfMetadata, true);
        }

        /// <summary>
        /// Writes a language file to an object of the actuator. Returns false if the transfer fails.
        /// </summary>
        public bool UploadLanguageFileToActuator(ushort objectID, string filePath)
        {
            try
            {
                byte[] fileData = File.ReadAllBytes(filePath);
                Execute(new WriteFile(CustomBitConverter.GetBytes(objectID), GlobalConstants.REQUESTER_ID, fileData.Length, fileData));
                return true;
            }
            catch (CommandFailedException exception)
            {
                LogWriter.Write(LogWriter.Level.Error, exception.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads the device type code and software version of the actuator (cached).
        /// </summary>
        public ConfigurationHeader GetConfigHeader()
        {
            if (_configHeader == null)
            {
                try
                {
                    ConfigurationHeader header = new ConfigurationHeader();
                    header.DeviceType = ReadHeaderIndex(DEVICE_TYPE_INDEX, 1)[0];
                    header.SwVersion = CustomBitConverter.ToUInt32(ReadHeaderIndex(SOFTWARE_VERSION_INDEX, 4), 0);
                    _configHeader = header;
                }
                catch (Exception exception)
                {
                    LogWriter.Write(LogWriter.Level.Error, exception.Message);
                    throw new ConfigHeaderCreationFailedException(string.Format(CommonAppResources.CONFIG_HEADER_RETREIVE_FAILED, exception.Message), exception);
                }
            }
            return _configHeader;
        }

        /// <summary>
        /// Reads the boot-loader type code of an actuator in boot-loader mode (first byte of block
        /// 0 of the main board, as the firmware manager reads it) as its device type.
        /// </summary>
        public ConfigurationHeader GetConfigHeaderinBootLoadeMode()
        {
            try
            {
                ReadBlock readBlock = new ReadBlock(GlobalConstants.ACTUATOR_CONNECTION_OBJECT_ID, 0, 10);
                Execute(readBlock);
                ConfigurationHeader header = new ConfigurationHeader();
                header.DeviceType = readBlock.BlockData[0];
                return header;
            }
            catch (Exception exception)
            {
                LogWriter.Write(LogWriter.Level.Error, exception.Message);
                throw new ConfigHeaderCreationFailedException(string.Format(CommonAppResources.CONFIG_HEADER_RETREIVE_FAILED, exception.Message), exception);
            }
        }

        /// <summary>
        /// Reads the live value of an index; null when it cannot be read.
        /// </summary>
        public byte[] GetRawDynamicIndexData(UInt16 objectID, UInt16 indexID, int indexLength)
        {
            try
            {
                ReadIndex readIndex = new ReadIndex(CustomBitConverter.GetBytes(objectID), (byte)indexID, (byte)indexLength);
                Execute(readIndex);
                return readIndex.IndexData;
            }
            catch (Exception exception)
            {
                LogWriter.Write(LogWriter.Level.Error, exception.Message);
                return null;
            }
        }

        /// <summary>
        /// Assets of which the actuator has at least one configuration file.
        /// </summary>
        public List<UInt16> GetAvaliableAssetIDs()
        {
            if (_availableAssetIDs == null)
            {
                ConfigDataProvider configurations = Configurations;
            }
            return _availableAssetIDs;
        }

        /// <summary>
        /// Assets of the given ADF of which the configuration read holds a file.
        /// </summary>
        public List<UInt16> GetAvaliableAssetIDs(ADFMetaData adfMetaData)
        {
            List<UInt16> assetIDs = new List<UInt16>();
            if (adfMetaData != null)
            {
                Actuator adf = ADFDataProvider.GetADFData(adfMetaData.ADFFileName);
                foreach (ActuatorDataDefinitionAsset asset in adf.DataDefinition.AssetCollection)
                {
                    UInt16 assetID = CustomBitConverter.ToUInt16(asset.ID, 0);
                    foreach (ActuatorDataDefinitionAssetFile file in asset.FileCollection)
                    {
                        if (Configurations[CustomBitConverter.ToUInt16(file.ID, 0)] != null && !assetIDs.Contains(assetID))
                        {
                            assetIDs.Add(assetID);
                        }
                    }
                }
            }
            return assetIDs;
        }

        public void Remove()
        {
            throw new NotImplementedException("Remove is not supported for an online actuator.");
        }

        public byte[] GetAvailableDataBlockIDs()
        {
            throw new NotImplementedException();
        }

        public byte[] GetDataLogBlock(byte blockID)
        {
            throw new NotImplementedException();
        }

        public byte[] GetFieldData(string fieldID)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs a command on the current communication client; a failed command throws
        /// CommandFailedException from the completion handler.
        /// </summary>
        private void Execute(CommandBase command)
        {
            command.OnCmdCompleteEventHandler += Command_OnCmdCompleteEventHandler;
            commManager.CommunicationClient.ExecuteCommand(command);
        }

        void Command_OnCmdCompleteEventHandler(object sender, CmdEventArgs e)
        {
            ((CommandBase)sender).OnCmdCompleteEventHandler -= Command_OnCmdCompleteEventHandler;
            LogWriter.Write(LogWriter.Level.Debug, String.Format("Command completion call. Result : {0}, ErrorCode : {1}.", e.Result, e.ErrorCode));
            switch (e.Result)
            {
                case CmdResult.Success:
                    break;
                case CmdResult.Busy:
                    throw new CommandFailedException(string.Format(CommonAppResources.COMMAND_FAILURE, "Device Busy"));
                case CmdResult.Timeout:
                    throw new CommandFailedException(string.Format(CommonAppResources.COMMAND_FAILURE, "Communication channel timeout"));
                case CmdResult.CommunicationFailed:
                    throw new CommandFailedException(string.Format(CommonAppResources.COMMAND_FAILURE, "Communication failed."), e.Result);
                default:
                    throw new CommandFailedException(string.Format(CommonAppResources.COMMAND_FAILURE, "Unknown Error [Code : " + (int)e.ErrorCode + "]"));
            }
        }

        private byte[] ReadHeaderIndex(byte indexID, byte length)
        {
            ReadIndex readIndex = new ReadIndex(GlobalConstants.ACTUATOR_CONNECTION_OBJECT_ID, indexID, length);
            Execute(readIndex);
            return readIndex.IndexData;
        }

        /// <summary>
        /// Reads a whole file of the actuator; null when the actuator does not have it.
        /// </summary>
        private byte[] ReadFileData(byte[] fileID)
        {
            try
            {
                ReadFile readFile = new ReadFile(fileID, GlobalConstants.REQUESTER_ID, 0);
                Execute(readFile);
                return readFile.FileData;
            }
            catch (CommandFailedException exception)
            {
                LogWriter.Write(LogWriter.Level.Warning, string.Format("File {0} not read: {1}", CustomBitConverter.ToString(fileID), exception.Message));
                return null;
            }
        }

        /// <summary>
        /// The ADF of the header's device type: the one of its software version, else the highest
        /// version loaded. Null when no ADF has that device type.
        /// </summary>
        private static Actuator GetADF(ConfigurationHeader header)
        {
            ReadOnlyCollection<InvalidAdfNotification> invalidADFs;
            Actuator bestMatch = null;
            foreach (string adfFile in ConfigurationManagerSingleton.Instance.GetADFsList(out invalidADFs))
            {
                Actuator adf = ADFDataProvider.GetADFData(adfFile);
                if (adf.DeviceInfo.DeviceTypeDesc.DeviceTypeCode != header.DeviceType)
                {
                    continue;
                }
                if (adf.DeviceInfo.DeviceTypeDesc.SwVersion == header.SwVersion)
                {
                    return adf;
                }
                if (bestMatch == null || adf.DeviceInfo.DeviceTypeDesc.SwVersion > bestMatch.DeviceInfo.DeviceTypeDesc.SwVersion)
                {
                    bestMatch = adf;
                }
            }
            return bestMatch;
        }

        /// <summary>
        /// The index of the cached configuration with the same file, object and index ID.
        /// </summary>
        private IndexMetaData FindIndex(IndexMetaData index)
        {
            ConfigFileMetaData file = _configDataProvider == null ? null : _configDataProvider[index.FileID];
            ObjectMetaData obj = file == null ? null : file[index.ObjectID];
            return obj == null ? null : obj[index.ID];
        }

        /// <summary>
        /// Writes each file of the configuration to the actuator; with assets selected only their
        /// files; with calibration to the file's calibration file ID.
        /// </summary>
        private void UploadFiles(ConfigDataProvider configDataProvider, Dictionary<UInt16, Dictionary<UInt16, List<UInt16>>> readOnly_Dynamic_File_Object_Index,
            ReadOnlyCollection<UInt16> selectedAssetIDs, ADFMetaData adfMetadata, bool withCalibration)
        {
            if (configDataProvider == null)
            {
                throw new ArgumentNullException("configDataProvider");
            }
            string failureMessage = withCalibration ? CommonAppResources.UPLOAD_CONFIG_CALIB_FAILED : CommonAppResources.UPLOAD_FAILED;
            try
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: OnlineConfigurationClient - UploadFiles(...)");
                List<UInt16> fileIDs = null;
                if (selectedAssetIDs != null && adfMetadata != null)
                {
                    fileIDs = new List<UInt16>();
                    Actuator adf = ADFDataProvider.GetADFData(adfMetadata.ADFFileName);
                    foreach (ActuatorDataDefinitionAsset asset in adf.DataDefinition.AssetCollection)
                    {
                        if (selectedAssetIDs.Contains(CustomBitConverter.ToUInt16(asset.ID, 0)))
                        {
                            foreach (ActuatorDataDefinitionAssetFile file in asset.FileCollection)
                            {
                                fileIDs.Add(CustomBitConverter.ToUInt16(file.ID, 0));
                            }
                        }
                    }
                }

                foreach (KeyValuePair<UInt16, byte[]> file in configDataProvider.GetRawConfigurations(readOnly_Dynamic_File_Object_Index))
                {
                    if (fileIDs != null && !fileIDs.Contains(file.Key))
                    {
                        continue;
                    }
                    UInt16 targetFileID = withCalibration ? configDataProvider[file.Key].CalID : file.Key;
                    Execute(new WriteFile(CustomBitConverter.GetBytes(targetFileID), GlobalConstants.REQUESTER_ID, file.Value.Length, file.Value));
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                throw new OnlineActuatorUploadFailedException(failureMessage + exception.Message, exception);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Debug, "OUT: OnlineConfigurationClient - UploadFiles(...)");
            }
        }

        #endregion
    }
}
