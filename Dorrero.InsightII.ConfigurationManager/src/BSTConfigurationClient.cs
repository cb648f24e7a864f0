using System;
using System.Collections.Generic;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.Utilities;
using System.Collections.ObjectModel;
using Dorrero.Resources;
using Dorrero.InsightII.Schema.ADFSchema;
using Dorrero.InsightII.Interfaces;
using System.IO;
using System.Text;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// BSTConfigurationClient is a realization of IConfigurationClient interface.
    /// It provides methods to manipulate with ACF files in BST mode (when communication with actuator 
    /// goes via BST file on a PC).
    /// </summary>
    public class BSTConfigurationClient : ConfigClient, IConfigurationClient
    {
        #region Member Variable Declarations


        /// <summary>
        /// BST file information read from the CSV file are passed as a parameter
        /// </summary>
        public BSTFileInfo BSTFileInfo { get; private set; }

        /// <summary>
        /// Field to hold the configuration header read from BST.
        /// </summary>
        private ConfigurationHeader _configHeader;

        /// <summary>
        /// Field to hold the configuration data provider instance
        /// </summary>
        private ConfigDataProvider _configDataProvider;

        /// <summary>
        /// Field to hold the identifier of the requester (this Insight).
        /// </summary>
        private byte[] REQUESTERID = GlobalConstants.REQUESTER_ID;

        /// <summary>
        /// Get the CommunicationManager single instance.
        /// </summary>
        private CommunicationManagerSingleton commManager = CommunicationManagerSingleton.Instance;

        /// <summary>
        /// Hold the reference to the asset list
        /// </summary>
        private List<UInt16> _availableAssetIDs;

        #endregion Member Variable Declarations


        #region Constructors


        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="bstFileInfo">Information about BST and associated BST files</param>
        /// <param name="configHeader">Configuration header read from BST</param>
        public BSTConfigurationClient(BSTFileInfo bstFileInfo, ConfigurationHeader configHeader)

        {
            // Both arguments are required because every later read depends on the file list and
            // the header.
            if (bstFileInfo == null)
            {
                throw new ArgumentNullException("bstFileInfo");
            }

            if (configHeader == null)
            {
                throw new ArgumentNullException("configHeader");
            }

            BSTFileInfo = bstFileInfo;
            // The header is kept as given and returned unchanged by GetConfigHeader.
            _configHeader = configHeader;
        }

        #endregion Constructors


        #region Public Methods

        /// <summary>
        /// Client needs to execute some action on the actuator.Eg : Calibrate Target Position procedure.
        /// </summary>
        /// <param name="objectID">object ID</param>
        /// <param name="indexID">index ID</param>
        /// <param name="indexLength">Length of index data</param>
        /// <param name="indexData">index data</param>
        public void executeActionCommand(byte[] objectID, byte indexID, byte indexLength, byte[] indexData)
        {
            // Action commands are not supported in BST mode and always throw.
            throw new NotImplementedException();
        }

        #endregion

        #region IConfigurationClient Members


        /// <summary>
        /// Creates the configurations from the BSTFile.
        /// </summary>
        /// <returns>The ConfigDataProvider that holds the configuration data and meta data</returns>
        public ConfigDataProvider Configurations
        {
            get
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.Debug, "IN: BSTConfigurationClient - GetConfigurations()");

                    // The provider is built once and cached. Later calls return the same instance
                    // without contacting the tool again.
                    if (_configDataProvider == null)
                    {

                        // Get the communication client from CommunicationManagerSingleton
                        CommunicationClient commClient =
                            CommunicationManagerSingleton.Instance.CommunicationClient;

                        #region Read All BST Configuration Files

                        // Retrieving the configurations from the actual file(s)
                        foreach (BSTFile bstFile in BSTFileInfo.BSTFiles)
                        {
                            // Create the Config Data Provider only if the bst file type is of a Config type
                            if (bstFile._bstFileType == BSTFileType.CONFIG)
                            {
                                // The unique file ID selects the file within the BST. It is
                                // written as 2 bytes at index 4 of the BST object, and the reads
                                // that follow act on whichever file is selected.
                                byte[] fileIdBytes = CustomBitConverter.GetBytes(bstFile._uniqueFileID);
                                // Set which file's info to Read this gives the files indentifier within the BST
                                WriteIndex setBSTFileInfoCmd = new WriteIndex(
                                    BSTConstants.BST_ID, BSTConstants.INDEX_SELECT_SPECIFIC_FILE, 2, fileIdBytes);
                                setBSTFileInfoCmd.OnCmdCompleteEventHandler +=
                                    new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                                commClient.ExecuteCommand(setBSTFileInfoCmd);

                                // Read the BST Header Info to determine what data is held within the File
                                ReadObject readBSTHeaderCmd =
                                    new ReadObject(BSTConstants.BST_HEADER_INFO, GlobalConstants.REQUESTER_ID, 0);
                                readBSTHeaderCmd.OnCmdCompleteEventHandler +=
                                    new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                                commClient.ExecuteCommand(readBSTHeaderCmd);

                                // The File Info is the file the ACF is held within it contains calibration data etc. 
                                ReadFile readFileInfo =
                                    new ReadFile(BSTConstants.BST_FILE_INFO, GlobalConstants.REQUESTER_ID, 0);
                                readFileInfo.OnCmdCompleteEventHandler +=
                                    new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                                commClient.ExecuteCommand(readFileInfo);

                                // A config file that returns no data aborts the whole read. The
                                // provider is discarded even if earlier files filled it.
                                if (readFileInfo.FileData != null)
                                {
                                    // One provider is shared across every CONFIG file. Each file
                                    // adds its data keyed by its actuator file ID, and device type
                                    // and software version come from the single header passed to
                                    // the constructor.
                                    if (_configDataProvider == null)
                                    {
                                        _configDataProvider = new ConfigDataProvider();
                                    }
                                    _configDataProvider.DeviceType = _configHeader.DeviceType;
                                    _configDataProvider.SWVersion = _configHeader.SwVersion;                                    
                                    CreateConfigDataProvider(ref _configDataProvider,
                                        CustomBitConverter.GetBytes(bstFile._actuatorFileID), readFileInfo.FileData);
                                }
                                else
                                {
                                    _configDataProvider = null;
                                    string message = string.Format("No configuration data can be retrieved from FileID {0}",bstFile._actuatorFileID.ToString());
                                    LogWriter.Write(LogWriter.Level.Warning, message);
                                    throw new ConfigProviderCreationFailedException(CommonAppResources.NO_CONFIG_FILES_IN_BST);
                                }
                            }
                        }


                        #endregion  Read All BST Configuration Files

                        // This is reached when the BST holds no CONFIG-type file at all.
                        if (_configDataProvider == null)
                        {
                            throw new ConfigProviderCreationFailedException(string.Format
                                                                                (
                                                                                    CommonAppResources.
                                                                                    CONFIG_CREATION_FAILED,
                                                                                    CommonAppResources.BST_NO_CONFIG
                                                                                ));
                        }
                    }

                    return _configDataProvider;
                }
                catch (ConfigProviderCreationFailedException)
                {
                    // No need to catch it if ConfigProviderCreationFailedException is received.
                    throw;
                }
                catch (CommandCreationFailedException cmdFailExcep)
                {
                    LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                    throw new ConfigProviderCreationFailedException(
                        string.Format(CommonAppResources.CONFIG_CREATION_FAILED, cmdFailExcep.Message),cmdFailExcep);
                }
                catch (CommandFailedException cmdFailExcep)
                {
                    LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                    throw new ConfigProviderCreationFailedException(
                        String.Format(CommonAppResources.CONFIG_CREATION_FAILED, cmdFailExcep.Message),cmdFailExcep);

                }
                catch (Exception exception)
                {
                    // Any other failure is logged in full and rethrown as a plain Exception that
                    // keeps the original as its inner exception.
                    LogWriter.Write(exception);
                    string errorMessage = "Configurations can't be retrieved from the BST";
                    throw new Exception(errorMessage, exception);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Debug, "OUT: BSTConfigurationClient - GetConfigurations()");
                }
            }
        }

        /// <summary>
        /// Get IQ2 configuration or The realization of this method is not appropriate for BST.
        /// </summary>
        /// <param name="uniqueIQ2FileId">Unique File Id that identifies file uniquely.</param>
        /// <returns>Raw bytes of IQ2 configuration data.</returns>
        public byte[] GetRawIQ2Configurations(string uniqueIQ2FileId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Creates the dataLogger configuration provider from the BST file.   
        /// </summary>            
        /// <param name="dataLoggerFileID">dataLoggerFileID</param>
        /// <param name="assetID">assetID</param>
        /// <returns>The DataLoggerConfigProvider that holds the information</returns>
        public DataLoggerDataProvider GetDataLoggerConfig(ushort dataLoggerFileID, UInt16 assetID)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: BSTConfigurationClient - GetDataLoggerConfig(...)");

                DataLoggerDataProvider dataLogProvider = null;

                foreach (BSTFile tmpBSTFile in this.BSTFileInfo.BSTFiles)
                {
                    // Files are matched by actuator file ID, not unique ID. If several BST files
                    // match, each is processed and only the last provider survives.
                    if (tmpBSTFile._actuatorFileID == dataLoggerFileID)
                    {
                        try
                        {
                            // Get the communication client from CommunicationManager
                            CommunicationClient commClient =
                                CommunicationManagerSingleton.Instance.CommunicationClient;

                            byte[] fileIdBytes = CustomBitConverter.GetBytes(tmpBSTFile._uniqueFileID);

                            // Set which file's info to Read this gives the files indentifier within the BST
                            WriteIndex setBSTFileInfoCmd = new WriteIndex(
                                BSTConstants.BST_ID, BSTConstants.INDEX_SELECT_SPECIFIC_FILE, 2, fileIdBytes);
                            setBSTFileInfoCmd.OnCmdCompleteEventHandler +=
                                new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                            commClient.ExecuteCommand(setBSTFileInfoCmd);

                            // Read the BST Header Info to determine what data is held within the File
                            ReadObject readBSTHeaderCmd =
                                new ReadObject(BSTConstants.BST_HEADER_INFO, GlobalConstants.REQUESTER_ID, 0);
                            readBSTHeaderCmd.OnCmdCompleteEventHandler +=
                                new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                            commClient.ExecuteCommand(readBSTHeaderCmd);

                            uint btSecDiff = 0;
                            // check if the datalogger BST file then create the data log provider
                            if (readBSTHeaderCmd.ObjectData != null)
                            {
                                // The header must be parsed before the file is read, because its
                                // timestamps feed the data-log date and btSecDiff below.
                                BSTFileHeader bstHeader = ParseBSTHeader(readBSTHeaderCmd.ObjectData);

                                // The File Info is the file the ACF is held within it contains calibration data etc. 
                                ReadFile readFileInfo =
                                    new ReadFile(BSTConstants.BST_FILE_INFO, GlobalConstants.REQUESTER_ID, 0);
                                readFileInfo.OnCmdCompleteEventHandler +=
                                    new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                                commClient.ExecuteCommand(readFileInfo);


                                // Read the ticks
                                ReadIndex readTickIndex =
                                    new ReadIndex(BSTConstants.DEVICETICK_OBJECTID, (byte)5,(byte) 0);
                                readTickIndex.OnCmdCompleteEventHandler +=
                                    new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                                commClient.ExecuteCommand(readTickIndex);

                                // The first four bytes of the returned index are read as the
                                // device tick counter. The read asks for index 5 of the tick
                                // object.
                                uint deviceTick = CustomBitConverter.ToUInt32(readTickIndex.IndexData, 0);


                                long tickNow = DateTime.Now.Ticks;
                                // deviceTick is an unsigned integer, so dividing by 4 truncates
                                // before the subtraction. The result is the device's zero point
                                // expressed in seconds since DateTime.MinValue. For example,
                                // deviceTick 4003 gives 1000 seconds subtracted from the PC's
                                // current seconds.
                                double deviceZeroSeconds = (double)TimeSpan.FromTicks(tickNow).TotalSeconds - (deviceTick / 4);
                                // The file-write timestamp is scaled by the same divide-by-4 as
                                // deviceTick, so both are on the same clock. The integer division
                                // drops up to three units. For example, a write timestamp of 8002
                                // adds 2000 seconds to deviceZeroSeconds.
                                double fileWriteSeconds = deviceZeroSeconds + (bstHeader.uiBTSTFileWriteTimestamp / 4);

                                // calculate the time difference between file saving and bootloaderboard connection time in seconds
                                btSecDiff = bstHeader.uiBTSTFileWriteTimestamp - bstHeader.uiBTSTConnectionTimestamp + bstHeader.uiMainBoardConnectionTimestamp;
                                // The seconds value is multiplied by TimeSpan.TicksPerSecond (1e7)
                                // because one DateTime tick is 100 ns. For example, 63,800,000,000
                                // seconds becomes 638,000,000,000,000,000 ticks.
                                dataLogProvider = CreateDataLoggerDataProvider
                                    (CustomBitConverter.GetBytes(dataLoggerFileID),
                                     CustomBitConverter.GetBytes(assetID), btSecDiff, new DateTime((long)(fileWriteSeconds * TimeSpan.TicksPerSecond)),
                                     readFileInfo.FileData);
                            }
                            else
                            {
                                throw new DataLogProviderCreationFailedException(CommonAppResources.DATA_LOG_HEADER_NOT_FOUND);
                            }
                        }
                        catch (DataLogProviderCreationFailedException)
                        {
                            // No need to catch it if DataLogProviderCreationFailedException is received.
                            throw;
                        }
                        catch (CommandCreationFailedException cmdFailExcep)
                        {
                            LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                            throw new DataLogProviderCreationFailedException(
                                string.Format(CommonAppResources.DATA_LOG_CREATION_FAILED, cmdFailExcep.Message),cmdFailExcep);
                        }
                        catch (CommandFailedException cmdFailExcep)
                        {
                            LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                            throw new DataLogProviderCreationFailedException(
                                String.Format(CommonAppResources.DATA_LOG_CREATION_FAILED, cmdFailExcep.Message),cmdFailExcep);
                        }
                        catch (Exception exception)
                        {
                            LogWriter.Write(LogWriter.Level.Error, exception.Message);

                            string errorMessage = "Datalogs can't be retrieved from the BST";
                            throw new Exception(errorMessage, exception);
                        }
                    }
                }

                // This is reached when no BST file carries the requested data-logger file ID.
                if (dataLogProvider == null)
                {
                    throw new DataLogProviderCreationFailedException(string.Format
                                                                        (
                                                                            CommonAppResources.
                                                                            DATA_LOG_CREATION_FAILED,
                                                                            CommonAppResources.BST_NO_DATALOG
                                                                        ));
                }

                // The provider is stored per asset, and a later call for the same asset overwrites
                // the entry.
                this._assetIDToDataLoggerMap[assetID] = dataLogProvider;
                return dataLogProvider;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Debug, "OUT: BSTConfigurationClient - GetDataLoggerConfig(...)");
            }
        }

        /// <summary>
        /// Parses the BST file and then returns the BST header
        /// </summary>   
        /// <param name="bytesHeaderData">Bytes of the data log bst file</param>
        /// <returns>The BST header</returns>
        private BSTFileHeader ParseBSTHeader(byte[] bytesHeaderData)
        {
            // The header is a fixed sequence of fields, and each optional field is preceded by a
            // one-byte presence flag. When a flag is zero, the field's bytes are not consumed and
            // the field keeps its default. The read order below must therefore match the stream
            // exactly; moving or dropping one read shifts every later field.
            BSTFileHeader bstHeader = new BSTFileHeader();
            MemoryStream memoryStream = new MemoryStream(bytesHeaderData);
            BinaryReader binaryStreamBSTData = new BinaryReader(memoryStream);
            //Read 4bytes of reserved data
            byte[] bytesReserved = binaryStreamBSTData.ReadBytes(4);
            //Read 1byte version number.
            binaryStreamBSTData.ReadByte();

            byte byteDatatype = 0;
            //Read Identifier Data
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.usIdentifier = CustomBitConverter.ToUInt16(binaryStreamBSTData.ReadBytes(2), 0);
            }

            //Read no of ActuatorTypes data
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.byteNumActuatorTypes = binaryStreamBSTData.ReadByte();
            }

            //Read Device Types Array
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                // The device-type array length comes from byteNumActuatorTypes. If the
                // actuator-count flag was zero, that value stays 0 and an empty array is read.
                bstHeader.arrDeviceTypes = new byte[bstHeader.byteNumActuatorTypes];
                Array.Copy(binaryStreamBSTData.ReadBytes(bstHeader.byteNumActuatorTypes), bstHeader.arrDeviceTypes,
                           bstHeader.byteNumActuatorTypes);
            }

            //Read Direction Data
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.byteDirection = binaryStreamBSTData.ReadByte();
            }

            //Read FileWriteTimestamp Data
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.uiBTSTFileWriteTimestamp = CustomBitConverter.ToUInt32(binaryStreamBSTData.ReadBytes(4), 0);
            }

            //Read ACTFileRequestedTimestamp Data
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.uiMainBoardConnectionTimestamp = CustomBitConverter.ToUInt32(binaryStreamBSTData.ReadBytes(4), 0);
            }

            //Read BST Record type Data
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.bytePacketType = binaryStreamBSTData.ReadByte();
            }

            //Padding byte
            byteDatatype = binaryStreamBSTData.ReadByte();

            //Read BST Record Data Length
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.uiDataLength = CustomBitConverter.ToUInt32(binaryStreamBSTData.ReadBytes(4), 0);
            }

            //Read Software Version Length
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.byteSoftwareVersionLength = binaryStreamBSTData.ReadByte();
            }

            //Read Software Version Data
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                // The version string length comes from byteSoftwareVersionLength, which stays 0
                // when its own flag was zero.
                string sVersion = Encoding.ASCII.GetString(binaryStreamBSTData.ReadBytes(bstHeader.byteSoftwareVersionLength), 0, bstHeader.byteSoftwareVersionLength);
                bstHeader.byteSoftwareVersion = 0;
                // Only characters 1 to 3 are parsed, skipping the first character; "V123" yields
                // 123. If parsing fails, byteSoftwareVersion is left at 0 by TryParse. A string
                // shorter than 4 characters makes Substring throw.
                Byte.TryParse(sVersion.Substring(1, 3), out bstHeader.byteSoftwareVersion);
            }

            //Read Serial Number Length
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.byteActuatorSerialNumLength = binaryStreamBSTData.ReadByte();
            }

            //Read Actuator Serial Number
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                // The serial number is read with the length taken from the preceding length field,
                // so a zero length gives an empty string.
                bstHeader.ActuatorSerialNum = Encoding.ASCII.GetString(binaryStreamBSTData.ReadBytes(bstHeader.byteActuatorSerialNumLength), 0, bstHeader.byteActuatorSerialNumLength);
            }

            //Read ConnectionTimestamp data
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.uiBTSTConnectionTimestamp = CustomBitConverter.ToUInt32(binaryStreamBSTData.ReadBytes(4), 0);
            }

            //Read Mission StartTimestamp data
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.uiBTSTMissionStartTimestamp = CustomBitConverter.ToUInt32(binaryStreamBSTData.ReadBytes(4), 0);
            }

            //Read Actuator Data
            byteDatatype = binaryStreamBSTData.ReadByte();
            if (byteDatatype > 0)
            {
                bstHeader.usActuatorFileID = CustomBitConverter.ToUInt16(binaryStreamBSTData.ReadBytes(2), 0);
            }

            // Both the reader and the stream are closed only on the normal path. An exception
            // while reading leaves closing to garbage collection.
            binaryStreamBSTData.Close();
            memoryStream.Close();
            return bstHeader;
        }


        /// <summary>
        /// Update the configurations based on the index meta data list provided.
        /// </summary>
        /// <param name="indexCollection">IndexMetaData</param>
        public void UpdateConfiguration(ReadOnlyCollection<IndexMetaData> indexCollection)
        {
            // BST configurations are read-only, so this always throws.
            throw new NotImplementedException("BST configurations are opened in read-only mode and cannot be edited.");
        }

        /// <summary>
        /// Saves the configurations to the specified by the path, sets all the content changes done prior to this call to the file.
        /// </summary>
        /// <param name="saveFileName">Path and filename of the configuration file</param>
        /// <exception cref=" System.ArgumentNullException">Raised when saveFileName string is null or empty</exception>
        /// <exception cref="System.UnauthorizedAccessException">Raised when file is readonly in the path</exception>   
        public void SaveConfiguration(string saveFileName)
        {
            // Empty strings are rejected the same way as null.
            if (String.IsNullOrEmpty(saveFileName))
            {
                throw new ArgumentNullException("saveFileName");
            }

            try
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: BSTConfigurationClient - SaveConfiguration(...)");

                // This writes the cached provider, which stays null until Configurations has been
                // read successfully.
                SaveConfiguration(_configDataProvider, saveFileName);

            }
            catch (UnauthorizedAccessException exception)
            {
                LogWriter.Write(LogWriter.Level.Error, exception.Message);
                // Access errors are rethrown unwrapped so callers can detect a read-only target
                // file.
                throw;
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                throw new Exception("Error while saving BST configurations to file.", exception);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Debug, "OUT: BSTConfigurationClient - SaveConfiguration(...)");
            }
        }

        /// <summary>
        /// Uploads the passed configuration data to the actual actuator. 
        /// </summary>
        /// <param name="configDataProvider">ConfigDataProvider instance which need to be uploaded to the Smart Actuator Board.</param>
        /// <param name="readOnly_Dynamic_File_Object_Index">Configuration data set information.</param>
        /// <param name="selectedAssetIDs">Read Only reference of list of asset ids selected.</param>
        /// <param name="adfMetadata">ADF Metadata</param>
        public void UploadConfiguration(ConfigDataProvider configDataProvider, Dictionary<UInt16, Dictionary<UInt16, List<UInt16>>> readOnly_Dynamic_File_Object_Index, ReadOnlyCollection<UInt16> selectedAssetIDs, Interfaces.ADFMetaData adfMetadata)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: OnlineConfigurationClient - UploadConfiguration(...)");

                if (configDataProvider == null)
                {
                    throw new ArgumentNullException("configDataProvider");
                }

                // Writing the ACF file on the smart actuator board will be done only when a valid
                // action command is received. In otherwords, the smart actuator board identifies
                // a write ACF file request.
                Dictionary<UInt16, byte[]> rawConfiguration = configDataProvider.GetRawConfigurations(readOnly_Dynamic_File_Object_Index);
                byte[] reqstIdBytes = this.REQUESTERID;

                // Get available file ids which we need to take care while uploading.
                List<ushort> avaliableFileIDList = GetAvaliableFileIDs(adfMetadata, selectedAssetIDs);

                foreach (KeyValuePair<UInt16, byte[]> file in rawConfiguration)
                {
                    // 1. Get the raw data and ID of the current file
                    UInt16 fileID = file.Key;

                    // Choose files only which are having available fileIDs.
                    if (avaliableFileIDList.Contains(fileID))
                    {
                        byte[] rawFileData = rawConfiguration[fileID];
                        // 2. Finally write the ACF file to the smart actuator board.
                        WriteFile writeFileCmd = new WriteFile(CustomBitConverter.GetBytes(fileID), reqstIdBytes, rawFileData.Length, rawFileData);
                        writeFileCmd.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                        // Each file is written in its own command, in dictionary order. A failure
                        // stops the loop, leaving earlier files already written.
                        commManager.CommunicationClient.ExecuteCommand(writeFileCmd);
                    }
                }

            }
            catch (OnlineActuatorUploadFailedException)
            {
                // No need to catch if already caught this exception.
                throw;
            }
            catch (CommandCreationFailedException cmdFailExcep)
            {
                LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                throw new OnlineActuatorUploadFailedException(CommonAppResources.UPLOAD_FAILED + cmdFailExcep.Message,cmdFailExcep);
            }
            catch (CommandFailedException cmdFailExcep)
            {
                LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                throw new OnlineActuatorUploadFailedException(CommonAppResources.UPLOAD_FAILED + cmdFailExcep.Message,cmdFailExcep);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                throw new Exception("Upload of configuration to the online actuator failed.", exception);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Debug, "OUT: BSTConfigurationClient - UploadConfiguration(...)");
            }
        }

        /// <summary>
        /// Uploads the passed configuration data to the actual actuator. 
        /// </summary>
        /// <param name="configDataProvider">ConfigDataProvider instance which need to be uploaded to the Smart Actuator Board.</param>
        public void UploadConfiguration(ConfigDataProvider configDataProvider)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: OnlineConfigurationClient - UploadConfiguration(...)");

                if (configDataProvider == null)
                {
                    throw new ArgumentNullException("configDataProvider");
                }

                // Writing the ACF file on the smart actuator board will be done only when a valid
                // action command is received. In otherwords, the smart actuator board identifies
                // a write ACF file request.
                Dictionary<UInt16, byte[]> rawConfiguration = configDataProvider.GetRawConfigurations();
                byte[] reqstIdBytes = this.REQUESTERID;

                foreach (KeyValuePair<UInt16, byte[]> file in rawConfiguration)
                {
                    // 1. Get the raw data and ID of the current file
                    UInt16 fileID = file.Key;
                    // Every file of the provider is written, with no asset filtering.
                    byte[] rawFileData = rawConfiguration[fileID];

                    // 2. Finally write the ACF file to the smart actuator board.
                    WriteFile writeFileCmd = new WriteFile(CustomBitConverter.GetBytes(fileID), reqstIdBytes, rawFileData.Length, rawFileData);
                    writeFileCmd.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                    commManager.CommunicationClient.ExecuteCommand(writeFileCmd);

                }
            }
            catch (OnlineActuatorUploadFailedException)
            {
                // No need to catch if already caught this exception.
                throw;
            }
            catch (CommandCreationFailedException cmdFailExcep)
            {
                LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                throw new OnlineActuatorUploadFailedException(CommonAppResources.UPLOAD_FAILED + cmdFailExcep.Message,cmdFailExcep);
            }
            catch (CommandFailedException cmdFailExcep)
            {
                LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                throw new OnlineActuatorUploadFailedException(CommonAppResources.UPLOAD_FAILED + cmdFailExcep.Message,cmdFailExcep);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                throw new Exception("Upload of configuration to the online actuator failed.", exception);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Debug, "OUT: BSTConfigurationClient - UploadConfiguration(...)");
            }
        }

        /// <summary>
        /// Uploads the configurations and the calibrations to the actuator
        /// </summary>
        /// <param name="configDataProvider">ConfigDataProvider instance to upload to the actuator</param> 
        public void UploadConfigurationAndCalibration(ConfigDataProvider configDataProvider)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: BSTConfigurationClient - UploadConfigurationAndCalibration(...)");

                if (configDataProvider == null)
                {
                    throw new ArgumentNullException("configDataProvider");
                }

                // Writing the ACF file on the smart actuator board will be done only when a valid
                // action command is received. In otherwords, the smart actuator board identifies
                // a write ACF file request.
                Dictionary<UInt16, byte[]> rawConfiguration = configDataProvider.GetRawConfigurations();
                byte[] reqstIdBytes = this.REQUESTERID;

                foreach (KeyValuePair<UInt16, byte[]> file in rawConfiguration)
                {
                    // ###### START: Implementation to upload the device Calibration also.

                    // Before writing ACF file, update CalID with the original value. In case if calibration is changed, it resets the same here.
                    UInt16 fileID = configDataProvider[file.Key].CalID;
                    byte[] rawFileData = rawConfiguration[file.Key];
                    // ###### END: Implementation to upload the device Calibration also.

                    // 2. Finally write the ACF file to the smart actuator board.
                    WriteFile writeFileCmd = new WriteFile(CustomBitConverter.GetBytes(fileID), reqstIdBytes, rawFileData.Length, rawFileData);
                    writeFileCmd.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                    commManager.CommunicationClient.ExecuteCommand(writeFileCmd);
                }
            }
            catch (OnlineActuatorUploadFailedException)
            {
                // No need to catch if already caught this exception.
                throw;
            }
            catch (CommandCreationFailedException cmdFailExcep)
            {
                LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                throw new OnlineActuatorUploadFailedException(CommonAppResources.UPLOAD_CONFIG_CALIB_FAILED + cmdFailExcep.Message,cmdFailExcep);
            }
            catch (CommandFailedException cmdFailExcep)
            {
                LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                throw new OnlineActuatorUploadFailedException(CommonAppResources.UPLOAD_CONFIG_CALIB_FAILED + cmdFailExcep.Message,cmdFailExcep);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                throw new System.Exception(CommonAppResources.UPLOAD_CONFIG_CALIB_FAILED, exception);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Debug, "OUT: BSTConfigurationClient - UploadConfigurationAndCalibration(...)");
            }
        }


        /// <summary>
        /// Uploads the configurations and the calibrations to the actuator
        /// </summary>
        /// <param name="configDataProvider">ConfigDataProvider instance to upload to the actuator</param> 
        /// <param name="readOnly_Dynamic_File_Object_Index">Configuration data set information.</param>
        /// <param name="selectedAssetIDs">Read Only reference of list of asset ids selected.</param>
        /// <param name="adfMetadata">ADF Metadata</param>
        public void UploadConfigurationAndCalibration(ConfigDataProvider configDataProvider, Dictionary<UInt16, Dictionary<UInt16, List<UInt16>>> readOnly_Dynamic_File_Object_Index, ReadOnlyCollection<UInt16> selectedAssetIDs, Interfaces.ADFMetaData adfMetadata)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: BSTConfigurationClient - UploadConfigurationAndCalibration(...)");

                if (configDataProvider == null)
                {
                    throw new ArgumentNullException("configDataProvider");
                }

                // Writing the ACF file on the smart actuator board will be done only when a valid
                // action command is received. In otherwords, the smart actuator board identifies
                // a write ACF file request.
                Dictionary<UInt16, byte[]> rawConfiguration = configDataProvider.GetRawConfigurations(readOnly_Dynamic_File_Object_Index);
                byte[] reqstIdBytes = this.REQUESTERID;
                List<ushort> avaliableFileIDList = GetAvaliableFileIDs(adfMetadata, selectedAssetIDs);

                foreach (KeyValuePair<UInt16, byte[]> file in rawConfiguration)
                {
                    // 1. Get the raw data and ID of the current file
                    UInt16 fileID = file.Key;

                    // Choose files only which are having available fileIDs.
                    if (avaliableFileIDList.Contains(fileID))
                    {

                        // ###### START: Implementation to upload the device Calibration also.

                        // Before writing ACF file, update CalID with the original value. In case if calibration is changed, it resets the same here.
                        fileID = configDataProvider[file.Key].CalID;
                        byte[] rawFileData = rawConfiguration[file.Key];
                        // ###### END: Implementation to upload the device Calibration also.

                        // 2. Finally write the ACF file to the smart actuator board.
                        WriteFile writeFileCmd = new WriteFile(CustomBitConverter.GetBytes(fileID), reqstIdBytes, rawFileData.Length, rawFileData);
                        writeFileCmd.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                        commManager.CommunicationClient.ExecuteCommand(writeFileCmd);
                    }
                }
            }
            catch (OnlineActuatorUploadFailedException)
            {
                // No need to catch if already caught this exception.
                throw;
            }
            catch (CommandCreationFailedException cmdFailExcep)
            {
                LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                throw new OnlineActuatorUploadFailedException(CommonAppResources.UPLOAD_CONFIG_CALIB_FAILED + cmdFailExcep.Message,cmdFailExcep);
            }
            catch (CommandFailedException cmdFailExcep)
            {
                LogWriter.Write(LogWriter.Level.Error, cmdFailExcep.Message);
                throw new OnlineActuatorUploadFailedException(CommonAppResources.UPLOAD_CONFIG_CALIB_FAILED + cmdFailExcep.Message,cmdFailExcep);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                throw new System.Exception(CommonAppResources.UPLOAD_CONFIG_CALIB_FAILED, exception);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Debug, "OUT: BSTConfigurationClient - UploadConfigurationAndCalibration(...)");
            }
        }


        /// <summary>
        /// Get the headers of the currently selected ACF file.
        /// </summary>
        /// <returns>ConfigurationHeader</returns>
        public ConfigurationHeader GetConfigHeader()
        {
            return _configHeader;
        }

        #endregion


        #region Internal Functions

        /// <summary>
        /// Called when Command completes execution or communication error occurs during command execution.
        /// </summary>
        void Command_OnCmdCompleteEventHandler(object sender, Dorrero.InsightII.Interfaces.CmdEventArgs e)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: BSTConfigurationClient - Command_OnCmdCompleteEventHandler(...)");

                // to prevent memory leaks, deregistered eventhandler for now has to be extended to be registered by command key
                ((CommandBase)sender).OnCmdCompleteEventHandler -= Command_OnCmdCompleteEventHandler;
                // Write the logs
                string message = String.Format(@"Command completion call. Result : {0}, ErrorCode : {1}.",
                                                e.Result, e.ErrorCode);
                LogWriter.Write(LogWriter.Level.Debug, message);

                // Results not listed in the switch, including Success, return without raising
                // anything.
                if (e.Result != CmdResult.Success)
                {
                    switch (e.Result)
                    {
                        case Interfaces.CmdResult.DeviceBusy:
                            throw new CommandFailedException(string.Format(
                                                            CommonAppResources.COMMAND_FAILURE, "Device Busy"));

                        case Interfaces.CmdResult.UnknownError:
                            throw new CommandFailedException(string.Format(
                                CommonAppResources.COMMAND_FAILURE, "Unknown Error [Code : " + (int)e.ErrorCode + "]"));

                        case Interfaces.CmdResult.ChannelTimeout:
                            throw new CommandFailedException(string.Format(
                                                            CommonAppResources.COMMAND_FAILURE, "Communication channel timeout"));

                        case Interfaces.CmdResult.CommunicationError:
                            // Only the communication-error case also passes the result code into
                            // the exception.
                            throw new CommandFailedException(string.Format(
                                                            CommonAppResources.COMMAND_FAILURE, "Communication failed."), e.Result);
                    }
                }
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Debug, "OUT: BSTConfigurationClient - Command_OnCmdCompleteEventHandler(...)");
            }
        }


        /// <summary>
        /// Each file is selected by its unique ID at index 4, then its entry is reset at index 6
        /// with the same ID bytes. The order matters because the reset acts on the selected file.
        /// </summary>
        public void Remove()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: BSTConfigurationClient - Remove()");

                // Get the communication client from CommunicationManager
                CommunicationClient commClient =
                    CommunicationManagerSingleton.Instance.CommunicationClient;

                // Every file in the BST info is cleared, whatever its type.
                foreach (BSTFile tmpBSTFile in BSTFileInfo.BSTFiles)
                {
                    byte[] fileIdBytes = CustomBitConverter.GetBytes(tmpBSTFile._uniqueFileID);

                    // Set which file's info to Read this gives the files indentifier within the BST
                    WriteIndex selectFileCmd = new WriteIndex(
                        BSTConstants.BST_ID, BSTConstants.INDEX_SELECT_SPECIFIC_FILE, 2, fileIdBytes);
                    selectFileCmd.OnCmdCompleteEventHandler +=
                        Command_OnCmdCompleteEventHandler;
                    commClient.ExecuteCommand(selectFileCmd);

                    // Reset the file info of this file within the BST
                    WriteIndex eraseFileCmd = new WriteIndex(
                        BSTConstants.BST_ID, BSTConstants.INDEX_ERASE_SPECIFIC_FILE, 2, fileIdBytes);
                    eraseFileCmd.OnCmdCompleteEventHandler +=
                        Command_OnCmdCompleteEventHandler;
                    commClient.ExecuteCommand(eraseFileCmd);
                }
            }
            catch (BSTFileRemoveException)
            {
                // No need to catch exception BSTFileRemoveException.
                throw;
            }
            catch (CommandCreationFailedException exception)
            {
                LogWriter.Write(LogWriter.Level.Error, exception.Message);
                throw new BSTFileRemoveException(String.Format(CommonAppResources.BST_FILE_REMOVE_ERROR, exception.Message), exception);
            }
            catch (CommandFailedException exception)
            {
                LogWriter.Write(LogWriter.Level.Error, exception.Message);
                throw new BSTFileRemoveException(String.Format(CommonAppResources.BST_FILE_REMOVE_ERROR, exception.Message), exception);
            }
            catch (Exception exception)
            {
                // Unlike the other catch blocks, this one does not log before wrapping.
                throw new Exception("Error occured while deleting BST file.", exception);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Debug, "OUT: BSTConfigurationClient - Remove()");
            }
        }


        /// <summary>
        /// Return Configuration Header in case Boot loader mode.
        /// </summary>
        /// <returns></returns>
        public ConfigurationHeader GetConfigHeaderinBootLoadeMode()
        {
            // Needs not to be implemented, because BST mode will not have bootloader mode to take care.
            throw new NotImplementedException("Not implemeted in case of BST");
        }


        /// <summary>
        /// Get available asset Ids.
        /// </summary>
        /// <returns>List<ushort></returns>
        public List<UInt16> GetAvaliableAssetIDs()
        {
            throw new NotImplementedException("GetAvaliableAssetIDs function is not implemented in BST mode.");
        }

        /// <summary>
        /// Gets available asset Ids.
        /// </summary>
        /// <param name="adfMetaData">ADF Metadata</param>
        /// <returns>List<ushort></returns>
        public List<UInt16> GetAvaliableAssetIDs(Interfaces.ADFMetaData adfMetaData)
        {
            // The result is cached on the first call. Later calls ignore the adfMetaData argument,
            // including a different ADF.
            if (_availableAssetIDs == null)
            {
                List<ushort> avaliableAssetIDsList = new List<ushort>();
                List<ushort> fileIDsList = new List<ushort>();
                // A file ID maps to the first asset that lists it. Later assets containing the
                // same file are ignored, because Add would throw on a duplicate key.
                Dictionary<UInt16, UInt16> actFileConMap = new Dictionary<ushort, ushort>();

                // With a null ADF the cached list is empty and stays empty.
                if (adfMetaData != null)
                {
                    // Create an act object with the selected ADF.
                    Actuator act = ADFDataProvider.GetADFData(adfMetaData.ADFFileName);

                    // Prepare a file connection container map which holds possibility of file/asset combination.  
                    foreach (ActuatorDataDefinitionAsset asset in act.DataDefinition.AssetCollection)
                    {
                        ushort assetID = CustomBitConverter.ToUInt16(asset.ID, 0);
                        foreach (ActuatorDataDefinitionAssetFile file in asset.FileCollection)
                        {
                            ushort fileID = CustomBitConverter.ToUInt16(file.ID, 0);
                            if (!(actFileConMap.ContainsKey(fileID)))
                            {
                                actFileConMap.Add(fileID, assetID);
                            }
                        }
                    }


                    // Now get the config meta data from available files.
                    foreach (ConfigFileMetaData cF in Configurations.Files)
                    {
                        // Check against file contains.
                        if (actFileConMap.ContainsKey(cF.ID))
                        {
                            // Get the asset ID and based on it update Asset Id list.
                            ushort tmpID = actFileConMap[cF.ID];
                            // An asset is added once even when several of its files are present.
                            if (!(avaliableAssetIDsList.Contains(tmpID)))
                            {
                                avaliableAssetIDsList.Add(tmpID);
                            }
                        }
                    }
                }
                _availableAssetIDs = avaliableAssetIDsList;
            }
            return _availableAssetIDs;
        }

        /// <summary>
        /// Gets Available File Ids
        /// </summary>
        /// <param name="adfMetaData">ADF Metadata</param>
        /// <param name="assetIDs">Readonly collection of Asset IDs</param>
        /// <returns>list of File Ids</returns>
        private List<ushort> GetAvaliableFileIDs(Interfaces.ADFMetaData adfMetaData, ReadOnlyCollection<ushort> assetIDs)
        {
            List<ushort> avaliableFileIDList = new List<ushort>();
            Dictionary<UInt16, UInt16> actFileConMap = new Dictionary<ushort, ushort>();

            // A null ADF yields an empty list, so the filtered uploads write nothing.
            if (adfMetaData != null)
            {
                // Create an act object with the selected ADF.
                Actuator act = ADFDataProvider.GetADFData(adfMetaData.ADFFileName);

                // Prepare a file connection container map which holds possibility of file/asset combination.  
                foreach (ActuatorDataDefinitionAsset asset in act.DataDefinition.AssetCollection)
                {
                    ushort assetID = CustomBitConverter.ToUInt16(asset.ID, 0);
                    // Assets that are not selected contribute no file IDs. Duplicate file IDs
                    // across selected assets are kept, which only affects Contains lookups.
                    if (assetIDs.Contains(assetID))
                    {
                        foreach (ActuatorDataDefinitionAssetFile file in asset.FileCollection)
                        {
                            ushort fileID = CustomBitConverter.ToUInt16(file.ID, 0);
                            avaliableFileIDList.Add(fileID);
                        }
                    }
                }
            }
            return avaliableFileIDList;
        }

        /// <summary>
        /// Get Raw Dynamic Index Value for devices. Its just supporting for IQ2. 
        /// </summary>
        /// <param name="objectID">TypeOfObject</param>
        /// <param name="indexID">IndexID Read actual data</param>
        /// <param name="indexLength">Length of the index.</param>
        /// <returns>Raw Value</returns>
        public byte[] GetRawDynamicIndexData(UInt16 objectID, UInt16 indexID, int indexLength)
        {
            // Always returns null in BST mode; callers must handle a null result.
            return null;
        }

        /// <summary>
        /// Logs current index information on the smart actuator to the specified file path. Non logged ACF file 
        /// information like ADF file info and user passed ACF details are added to the file.
        /// </summary>
        /// <param name="acfFileName">Path and filename of the configuration file</param>
        /// <param name="dynamicIndexMetadata">Index file which need to be logged.</param>
        /// <param name="adfMetadata">ADFMetaData instance based on which the ACF file need to be created.</param>
        public void SaveConfiguration(string acfFileName, ReadOnlyCollection<IndexMetaData> dynamicIndexMetadata, Interfaces.ADFMetaData adfMetadata)
        {
            // The index metadata and ADF arguments are ignored, and the cached configuration is
            // saved as is.
            SaveConfiguration(acfFileName);
        }

        /// <summary>
        /// Loads the languages file to the specified objectId.
        /// </summary>
        /// <param name="objectID">Object id to which the language file to be loaded.</param>
        /// <param name="filePath">File path of the language file to be uploaded.</param>
        /// <returns>Return true if language file uploaded successfully else returns false.</returns>
        public bool UploadLanguageFileToActuator(ushort objectID, string filePath)
        {
            throw new NotImplementedException();
        }

        
        public void SaveConfiguration(string fileName, byte[] rawConfiguration, BSTFile bstFile, IQ2FormatterType targetFormat)
        {
            throw new NotImplementedException();
        }

        #endregion Internal Functions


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
    }
}
