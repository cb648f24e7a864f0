/*
 * Fetches IQ2 configuration or data-log files from a BST device through the communication client,
 * slices their bytes into named fields and numbered data-log blocks, and passes itself to a file
 * formatter that reads them back through GetFieldData and GetDataLogBlock. SaveConfiguration
 * drives the flow: it parses the raw bytes into the two dictionaries with ParseIQ2ConfigFile or
 * ParseIq2DataLogFile (the latter calls the former first), then calls the formatter, so parsing
 * must come before any field lookup. Device commands pair a select-file WriteIndex with a read or
 * erase, and a shared completion handler turns failed results into CommandFailedException. The
 * asset-ID list is computed once and cached.
 */
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using Dorrero.InsightII.Schema.DLFSchema;
using Dorrero.InsightII.Schema.MDFSchema;
using Dorrero.InsightII.Schema.ADFSchema;
using System.Text;
using Dorrero.InsightII.Schema.ACFSchema;


using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.CommunicationManager.Commands;
using INSIGHTII = Dorrero.InsightII.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Dorrero.InsightII.ConfigurationManager
{
    public partial class BSTIQ2ConfigurationClient : ConfigClient, IConfigurationClient
    {
        #region DECLARATIONS

        #region ENUMERATIONS
        #endregion //ENUMERATIONS

        #region VARIABLES
        /// <summary>
        /// Set only by ParseIq2DataLogFile from the software version string, so it stays false
        /// until a data-log file has been parsed.
        /// </summary>
        private bool _bisIQ2Pro = false;
        /// <summary>
        /// Null until the first GetAvaliableAssetIDs call; after that, the same list is returned
        /// whatever argument is passed.
        /// </summary>
        private List<ushort> _availableAssetIDs = null;
        private ConfigurationHeader _configHeader = null;
        private ConfigDataProvider _configDataProvider = null;
        public bool IsIQ2Pro
        {
            get { return _bisIQ2Pro; }
        }

        /// <summary>
        /// Maps field names to raw bytes. ParseIQ2ConfigFile clears and refills it, and
        /// ParseIq2DataLogFile then adds RTC, SYNC and further entries, so Add would throw on a
        /// repeated name if the clear were skipped.
        /// </summary>
        Dictionary<string, byte[]> _dataFieldProvider = new Dictionary<string, byte[]>();
        /// <summary>
        /// Maps a data-log block ID (the first byte of each block) to that block's bytes; a later
        /// block with the same ID replaces the earlier one.
        /// </summary>
        Dictionary<byte, byte[]> _dataLogBlockProvider = new Dictionary<byte, byte[]>();

        #endregion //VARIABLES

        #region CONSTRUCTORS / DESTRUCTORS


        #region PUBLIC
        /// <summary>
        /// constructor of BSTConfigurationClient.
        /// </summary>
        /// <param name="bstFileInfo">BST file information</param>
        /// <param name="configHeader">available Configuration header of device</param>
        public BSTIQ2ConfigurationClient(BSTFileInfo bstFileInfo, ConfigurationHeader configHeader) : base()
        {
            //validate the argument
            if (bstFileInfo == null)
            {
                throw new ArgumentNullException("bstFileInfo");
            }
            if (configHeader == null)
            {
                throw new ArgumentNullException("configHeader");
            }

            this.BSTFileInfo = bstFileInfo;
            _configHeader = configHeader;
        }
        #endregion


        #endregion //CONSTRUCTORS / DESTRUCTORS

        #endregion DECLARATIONS

        #region IMPLEMENTATIONS

        #region IConfigurationClient Members

        #region PROPERTIES
        /// <summary>
        /// BST file information
        /// </summary>
        public BSTFileInfo BSTFileInfo
        {
            get;
            private set;
        }




        #endregion //PROPERTIES

        #region METHODS
        private void Command_OnCmdCompleteEventHandler(object sender, INSIGHTII.CmdEventArgs e)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Trace, "IN: BSTConfigurationClient - Command_OnCmdCompleteEventHandler(...)");
                //Unsubscribe the event handler.
                CommandBase command = (CommandBase)sender;
                // Detaching first means this handler runs at most once per command object.
                command.OnCmdCompleteEventHandler -= Command_OnCmdCompleteEventHandler;

                string msg = String.Format("Command completion call. Result : {0}, ErrorCode : {1}.", e.Result, e.ErrorCode);
                LogWriter.Write(LogWriter.Level.Trace, msg);

                // Success leaves without throwing. Each listed failure becomes a
                // CommandFailedException with a readable reason, and any other result reaches the
                // default case and is ignored.
                if (e.Result != CmdResult.Success)
                {
                    switch (e.Result)
                    {
                        case CmdResult.BusyError:
                            {
                                throw new CommandFailedException(string.Format(Dorrero.Resources.CommonAppResources.COMMAND_FAILURE, "Device Busy"), null);
                            }
                        case CmdResult.UnkownError:
                            {
                                throw new CommandFailedException(string.Format(Dorrero.Resources.CommonAppResources.COMMAND_FAILURE, string.Format("Unknown Error [Code : {0}]", (int)e.ErrorCode)), null);
                            }
                        case CmdResult.TimeOutError:
                            {
                                throw new CommandFailedException(string.Format(Dorrero.Resources.CommonAppResources.COMMAND_FAILURE, "Communication channel timeout"), null);
                            }
                        case CmdResult.Fail:
                            {
                                // Only the Fail case passes the result itself as the exception's
                                // second argument; the other cases pass null.
                                throw new CommandFailedException(string.Format(Dorrero.Resources.CommonAppResources.COMMAND_FAILURE, "Communication failed."), e.Result);
                            }
                        default:
                            break;
                    }
                }
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Trace, "OUT: BSTConfigurationClient - Command_OnCmdCompleteEventHandler(...)");
            }

        }

        /// <summary>
        /// Turns the time elapsed since the BST file was written into a device clock value. The raw
        /// delta is optionally scaled by 1.024 and truncated to uint, added to the main-board
        /// connection timestamp, and divided by 4 with integer division. Example: current 5000,
        /// write 3000, ASIC true and connection 100 give a delta of 2000, scaled to 2048, a sum of
        /// 2148 and a result of 537.
        /// </summary>
        private UInt32 GetRTC(bool bIsIQ2Asic, uint u32CurrentTimestamp, uint u32BTSTFileWriteTimestamp, uint u32MainBoardConnectionTimestamp)
        {
            UInt32 syncedRTCDeltaDouble;
            UInt32 syncedRTC;

            // This is unsigned subtraction: if the current timestamp is smaller than the write
            // timestamp, the result wraps around instead of going negative.
            uint ui32UnsyncedRTCDelta = u32CurrentTimestamp - u32BTSTFileWriteTimestamp;
            if (bIsIQ2Asic)
            {
                ui32UnsyncedRTCDelta = (uint)(1024 / 1000.0 * ui32UnsyncedRTCDelta);
            }

            syncedRTCDeltaDouble = u32MainBoardConnectionTimestamp + ui32UnsyncedRTCDelta;
            syncedRTC = syncedRTCDeltaDouble / 4;

            return syncedRTC;

        }

        /// <summary>
        /// Parse the IQ2 configuration received from bst.
        /// </summary>
        /// <param name="buffer">buffer</param>
        private void ParseIQ2ConfigFile(byte[] buffer, string swVersion)
        {
            try
            {
                // Clearing first lets the method run repeatedly without Add throwing on duplicate
                // keys.
                _dataFieldProvider.Clear();

                //skip 4 bytes
                var rawData = buffer.Skip(4).ToArray();

                // This is the local time of parsing, not a value from the buffer, and the format
                // string ends with a space.
                _dataFieldProvider.Add("DATIM", ASCIIEncoding.ASCII.GetBytes(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss ")));
                _dataFieldProvider.Add("CUR_SLEEP", rawData.Skip(0).Take(6).ToArray());
                _dataFieldProvider.Add("BACKUP_SLEEP", rawData.Skip(6).Take(6).ToArray());
                _dataFieldProvider.Add("ID_MAIN", rawData.Skip(12).Take(16).ToArray());
                _dataFieldProvider.Add("ID_LOCAL", rawData.Skip(28).Take(16).ToArray());
                _dataFieldProvider.Add("ID_RESOLVE", rawData.Skip(44).Take(16).ToArray());
                _dataFieldProvider.Add("ID_POWER", rawData.Skip(60).Take(16).ToArray());
                _dataFieldProvider.Add("ID_OPTION1", rawData.Skip(76).Take(16).ToArray());
                _dataFieldProvider.Add("ID_OPTION2", rawData.Skip(92).Take(16).ToArray());
                _dataFieldProvider.Add("ID_OPTION3", rawData.Skip(108).Take(16).ToArray());
                // ID_OPTION4 joins rawData bytes 124–127 and 130–141 and leaves out 128 and 129,
                // giving 16 bytes like the other ID fields.
                List<byte> id_option4 = new List<byte>();
                id_option4.AddRange(rawData.Skip(124).Take(4).ToArray());
                id_option4.AddRange(rawData.Skip(130).Take(12).ToArray());
                _dataFieldProvider.Add("ID_OPTION4", id_option4.ToArray());
                _dataFieldProvider.Add("ID_MANU", rawData.Skip(142).Take(48).ToArray());
                _dataFieldProvider.Add("NOTES", rawData.Skip( 190).Take(67).ToArray());
                // GetRange throws ArgumentException on a buffer that is too short, while Skip/Take
                // just return fewer bytes; the catch then logs it, and fields after this point
                // stay missing. 189 + 68 = 257, the byte right after NOTES (190–256).
                _dataFieldProvider.Add("ID_CSUM", rawData.ToList().GetRange(189 + 68, 1).ToArray());
                // From here on, offsets carry +70: OLD_SLEEP starts at 260, MANU_CFIG covers
                // 266–300, MANU_CSUM 301, CUST_CFIG 302–343, CUST_CSUM 344, DEF_CFIG 345–370 and
                // DEF_CSUM 371. Bytes 258 and 259 belong to no field.
                _dataFieldProvider.Add("OLD_SLEEP", rawData.Skip(190 + 70).Take(6).ToArray());
                _dataFieldProvider.Add("MANU_CFIG", rawData.Skip(196 + 70).Take(35).ToArray());
                _dataFieldProvider.Add("MANU_CSUM", rawData.ToList().GetRange(231 + 70, 1).ToArray());
                _dataFieldProvider.Add("CUST_CFIG", rawData.Skip(232 + 70).Take(42).ToArray());
                _dataFieldProvider.Add("CUST_CSUM", rawData.ToList().GetRange(274 + 70, 1).ToArray());
                _dataFieldProvider.Add("DEF_CFIG", rawData.Skip(275 + 70).Take(26).ToArray());
                _dataFieldProvider.Add("DEF_CSUM", rawData.ToList().GetRange(301 + 70, 1).ToArray());
                // UNUSED1 joins 372–387 with 390–453 (80 bytes) and skips 388 and 389; UNUSED2
                // covers 454–517.
                List<byte> unused1 = new List<byte>();
                unused1.AddRange(rawData.Skip(302 + 70).Take(16).ToArray());
                unused1.AddRange(rawData.Skip(320 + 70).Take(64).ToArray());
                _dataFieldProvider.Add("UNUSED1", unused1.ToArray());
                _dataFieldProvider.Add("UNUSED2", rawData.Skip(384 + 70).Take(64).ToArray());
                // This comes from the caller's version string, not from the buffer; a null string
                // makes GetBytes throw, and the catch logs it.
                _dataFieldProvider.Add("MAIN_SW", ASCIIEncoding.ASCII.GetBytes(swVersion));


            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown. Fields added before the failure remain, and
                // absent ones make GetFieldData throw later.
                LogWriter.Write(ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Trace, "BSTIQ2ConfigurationClient ---> ParseIQ2ConfigFile");
            }
        }

        /// <summary>
        /// Parse the IQ2 DataLog Configuration received from bst.
        /// </summary>
        /// <param name="rawData">buffer</param>
        private void ParseIq2DataLogFile(byte[] rawData, string swVersion, UInt32 uCurrentTimestamp, UInt32 uBSTFileWriteTimestamp, UInt32 uMainBoardConnectionTimestamp)
        {
            try
            {
                // Offsets below index fileData, which starts 4 bytes into rawData. Its first 524
                // bytes are the configuration block, which ParseIQ2ConfigFile skips 4 more bytes
                // of, so configuration field offsets sit 8 bytes into rawData.
                var fileData = rawData.Skip(4).ToArray();
                byte[] IQ2Config = new byte[524];

                //parse the IQ2 config file data
                Array.Copy(fileData, 0, IQ2Config, 0, 524);
                // This must run before the Adds below, because it clears the field dictionary. The
                // Array.Copy above throws into the catch if fileData has fewer than 524 bytes.
                ParseIQ2ConfigFile(IQ2Config, swVersion);

                // The second character of the version string decides this: any character other
                // than '1' counts as Pro, and a string shorter than two characters throws into the
                // catch.
                _bisIQ2Pro = swVersion[1] != '1';

                // Non-Pro devices get the 1.024 scaling inside GetRTC.
                UInt32 syncedRTC = GetRTC(!IsIQ2Pro, uCurrentTimestamp, uBSTFileWriteTimestamp, uMainBoardConnectionTimestamp);

                _dataFieldProvider.Add("RTC", BitConverter.GetBytes(syncedRTC));

                // This counts seconds since a fixed local epoch, scaled by 1.024 for non-Pro
                // devices in the same way as the RTC.
                TimeSpan t = DateTime.Now.Subtract(new DateTime(1989, 1, 1, 0, 0, 0, DateTimeKind.Local));
                double tTimestamp = t.TotalSeconds;

                if (!IsIQ2Pro)
                {
                    tTimestamp = 1024 / 1000.0 * tTimestamp;
                }

                // The double is truncated to UInt32 before the unsigned subtraction, so SYNC is
                // the host count minus the device clock value, wrapping around if the RTC is
                // larger.
                UInt32 _sync = (UInt32)tTimestamp - syncedRTC;

                _dataFieldProvider.Add("SYNC", BitConverter.GetBytes(_sync));


                //Relay Configuration
                //Relay1_Config  =  Relay2_Config  = Relay3_Config  = Relay3_Config  = Relay4_Config  = Relay5_Config  = Relay6_Config  = Relay7_Config =  Relay8_Config 
                //= Relay9_Config  =  Relay10_Config  = Relay11_Config  = Relay12_Config  = Relay13_Config  = Relay14_Config  = Relay15_Config  = Relay16_Config  = 2b    = RELAY_CONFIG
                byte[] relayConfiguration = new byte[16];
                // The 16 bytes come from fileData 307–322.
                Array.Copy(fileData,307,relayConfiguration,0,16);
                _dataFieldProvider.Add("RELAY_CONFIG", relayConfiguration);

                //AutoMode_Configuration   =  0x00
                //Command_Mode_Configuration   =  0x00 =  ACTUATORConFIG_DATA
                byte[] actBuffer = new byte[2];
                // The 2 bytes come from fileData 328–329.
                Array.Copy(fileData, 328, actBuffer, 0, 2);
                _dataFieldProvider.Add("ACTUATOR_CONFIG_DATA", actBuffer);

                //_stroke_constraint =  0x00  =  STROKE_CONSTRANT
                byte[] constraintBuffer = new byte[1];
                // A single byte at 298 is kept as a one-element array, so every field is stored as
                // a byte array.
                constraintBuffer[0] = fileData[298];
                _dataFieldProvider.Add("STROKE_CONSTRANT", constraintBuffer);

                //Resolver Amplitude_Reference  =  30 Special Option  =  2b Resolver_Phase_Offset  =  10 R2D_Excitation_Frequency   =  84 R2D_Input_Filter_Bandwidth   =  95 R2D_Tracking_Interval   =  b2
                //R2D_Tracking_Filter_Bandwidth   =  b5 R2D_System_Fault_Reporting_Threshold   =  99 R2D_DC_Output_Filter_Bandwidth   =  b2 Open_Loop_Reference_Offset   =  00 Open_Loop_Demand_Position  
                //=  86 Closed_Loop_Gain_Constant   =  00 Derivative_High_Pass_Filter   =  00 Position_Limit_Wide_Open_End   =  30 Position_Limit_Close_End   =  00 Stroke_Limit_Wide_Open_End  =  30 
                //Stroke_Limit_Close_End  =  00     RESOLVER_COUNT
                byte[] resolverCount = new byte[40];
                // Only 3 bytes (331–333) come from the file; the other 37 bytes of the 40-byte
                // field are filled with ASCII spaces.
                Array.Copy(fileData,331,resolverCount,0,3);// 0x00 value not used
                byte[] fillBuffer = Enumerable.Repeat(Convert.ToByte(' '), 37).ToArray();
                Array.Copy(fillBuffer, 0, resolverCount, 3, 37);
                _dataFieldProvider.Add("RESOLVER_COUNT", resolverCount);


                //Datalog block
                _dataLogBlockProvider.Clear();
                // Blocks follow the 524-byte configuration block. Each is 131 bytes long and keyed
                // by its first byte, and reading the first ID throws into the catch if fileData
                // has no byte at 524.
                int startIndex = 524;
                byte blockID = fileData[startIndex];
                // The do-while stores at least one block. It stops after storing a block whose ID
                // is 0xF0, or when the next start passes the end. Example: a fileData length of
                // 786 holds blocks at 524 and 655; after the second, startIndex is 786 and the
                // loop ends. A final partial block is stored with fewer than 131 bytes.
                do
                {
                    blockID = fileData[startIndex];
                    _dataLogBlockProvider[blockID] = fileData.Skip(startIndex).Take(131).ToArray();
                    startIndex = startIndex + 131;
                } while (blockID != 0xF0 && startIndex < fileData.Length);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Trace, "BSTIQ2ConfigurationClient ---> ParseIq2DataLogFile");
            }
        }

        #endregion //METHODS
        #region IConfigClient Members
        public byte[] GetAvailableDataBlockIDs()
        {
            // The order follows dictionary enumeration, and the array is empty until a data-log
            // file has been parsed.
            return _dataLogBlockProvider.Keys.ToArray();
        }

        public byte[] GetDataLogBlock(byte blockID)
        {
            byte[] dataLogBlock = null;
            if (_dataLogBlockProvider.ContainsKey(blockID))
            {
                dataLogBlock = _dataLogBlockProvider[blockID];
            }
            else
            {
                // A missing ID throws a plain Exception instead of returning null.
                throw new Exception("Block: " + blockID + " Not Found!");
            }

            return dataLogBlock;
        }

        public byte[] GetFieldData(string fieldID)
        {
            byte[] fieldData = null;
            // Field lookup works the same way: an unknown name throws rather than returning null.
            if (_dataFieldProvider.ContainsKey(fieldID))
            {
                fieldData = _dataFieldProvider[fieldID];
            }
            else
            {
                throw new Exception("Field: " + fieldID + " Not Found!");
            }

            return fieldData;
        }

        /// <summary>
        /// Finds the BST file whose unique ID, as text, equals the argument. If that file is an IQ2
        /// config or data-log file, the method selects it on the device, reads its header object,
        /// then reads its file data and returns that data. It returns null when no file matches,
        /// the match is of another type, or the read yields no data.
        /// </summary>
        public byte[] GetRawIQ2Configurations(string uniqueIQ2FileId)
        {
            byte[] rawData = null;
            try
            {
                LogWriter.Write(LogWriter.Level.Trace, "IN: BSTIQ2ConfigurationClient - RawConfigurations");

                CommunicationClient cmClient = CommunicationManagerSingleton.Instance.CommunicationClient;


                foreach (BSTFile bstFile in this.BSTFileInfo.BSTFiles)
                {
                    // This is a string comparison, so the argument must match ToString() of the ID
                    // exactly.
                    if (bstFile._uniqueFileID.ToString() == uniqueIQ2FileId)
                    {
                        if (bstFile._bstFileType == BSTFileType.IQ2_CONFIG || bstFile._bstFileType == BSTFileType.IQ2_DATALOG)
                        {
                            byte[] fileId = CustomBitConverter.GetBytes(bstFile._uniqueFileID);
                            // Each command is built, given the completion handler and executed in
                            // turn. A CommandFailedException from the handler, if it propagates,
                            // is caught below, logged and rethrown.
                            WriteIndex writeIndex = new WriteIndex(BSTConstants.BST_ID, BSTConstants.INDEX_SELECT_SPECIFIC_FILE, 2, fileId);
                            writeIndex.OnCmdCompleteEventHandler += Command_OnCmdCompleteEventHandler;
                            cmClient.ExecuteCommand(writeIndex);

                            ReadObject readObjectHeaderInfoCmd = new ReadObject(BSTConstants.BST_HEADER_INFO, GlobalConstants.REQUESTER_ID, (byte)0);
                            readObjectHeaderInfoCmd.OnCmdCompleteEventHandler += Command_OnCmdCompleteEventHandler;
                            cmClient.ExecuteCommand(readObjectHeaderInfoCmd);

                            ReadFile readFileDataCmd = new ReadFile(BSTConstants.BST_FILE_INFO, GlobalConstants.REQUESTER_ID, (byte)0);
                            readFileDataCmd.OnCmdCompleteEventHandler += Command_OnCmdCompleteEventHandler;
                            cmClient.ExecuteCommand(readFileDataCmd);

                            if (readFileDataCmd.FileData != null)
                            {
                                rawData = readFileDataCmd.FileData;
                            }
                            else
                            {
                                // This also clears the stored data provider, and the method then
                                // returns null.
                                _configDataProvider = null;
                                string errMessage = string.Format("No configuration data can be retrieved from FileID {0}", uniqueIQ2FileId.ToString());
                                LogWriter.Write(LogWriter.Level.Error, errMessage);
                            }
                            // The search stops at the first matching IQ2 file.
                            break;
                        }
                    }
                }
                return rawData;
            }
            catch (CommandCreationFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.Fatal, ex.Message);
                throw;
            }
            catch (CommandFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.Fatal, ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is logged and wrapped in a generic Exception, with the
                // original as the inner exception.
                LogWriter.Write(ex);
                string errMsg = "Configurations can't be retrieved from the BST";
                throw new Exception(errMsg, ex);
            }
            finally
            {

                LogWriter.Write(LogWriter.Level.Trace, "IN: BSTIQ2ConfigurationClient - RawConfigurations");

            }
        }

        /// <summary>
        /// Maps each file ID listed in the ADF file to its asset, then collects the distinct asset
        /// IDs, in first-seen order, whose files appear in this client's Configurations. A null
        /// adfMetaData yields an empty list. The result is computed once: later calls return the
        /// same cached list object and ignore their argument, and changes a caller makes to that
        /// list persist.
        /// </summary>
        public List<ushort> GetAvaliableAssetIDs(INSIGHTII.ADFMetaData adfMetaData)
        {
            if (_availableAssetIDs == null)
            {
                List<ushort> availabileAssets = new List<ushort>();
                Dictionary<ushort, ushort> assetFileMapper = new Dictionary<ushort, ushort>();

                if (adfMetaData != null)
                {

                    Actuator adf = Dorrero.InsightII.Schema.ADFSchema.ADFDataProvider.GetADFData(adfMetaData.ADFFileName);
                    foreach (ActuatorDataDefinitionAsset assetItem in adf.DataDefinition.AssetCollection)
                    {
                        UInt16 assetID = CustomBitConverter.ToUInt16(assetItem.ID, 0);
                        foreach (ActuatorDataDefinitionAssetFile file in assetItem.FileCollection)
                        {
                            UInt16 fileID = CustomBitConverter.ToUInt16(file.ID, 0);
                            // If two assets list the same file ID, the first asset read keeps it.
                            if (!assetFileMapper.ContainsKey(fileID))
                            {
                                assetFileMapper.Add(fileID, assetID);
                            }

                        }
                    }

                    foreach (ConfigFileMetaData files in this.Configurations.Files)
                    {
                        if (assetFileMapper.ContainsKey(files.ID))
                        {

                            UInt16 assetId = assetFileMapper[files.ID];
                            if (!availabileAssets.Contains(assetId))
                            {
                                availabileAssets.Add(assetId);
                            }

                        }
                    }
                }
                _availableAssetIDs = availabileAssets;

            }

            return _availableAssetIDs;
        }

        #endregion
        #endregion

        #region METHODS

        #region IConfigurationClient Members


        /// <summary>
        /// For every BST file in BSTFileInfo, sends two WriteIndex commands with the same file ID,
        /// a select followed by an erase. Command failures are rethrown as BSTFileRemoveException.
        /// </summary>
        public void Remove()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Trace, "IN: BSTIQ2ConfigurationClient - Remove()");

                CommunicationClient client = CommunicationManagerSingleton.Instance.CommunicationClient;

                foreach (BSTFile bstFile in this.BSTFileInfo.BSTFiles)
                {
                    byte[] fileId = CustomBitConverter.GetBytes(bstFile._uniqueFileID);
                    WriteIndex writeIndex = new WriteIndex(BSTConstants.BST_ID, BSTConstants.INDEX_SELECT_SPECIFIC_FILE, 2, fileId);

                    writeIndex.OnCmdCompleteEventHandler += Command_OnCmdCompleteEventHandler;
                    client.ExecuteCommand(writeIndex);

                    writeIndex = new WriteIndex(BSTConstants.BST_ID, BSTConstants.INDEX_ERASE_SPECIFIC_FILE, 2, fileId);

                    writeIndex.OnCmdCompleteEventHandler += Command_OnCmdCompleteEventHandler;
                    client.ExecuteCommand(writeIndex);
                }
            }
            catch (BSTFileRemoveException)
            {
                // An existing BSTFileRemoveException passes through unchanged, so it is not
                // wrapped twice.
                throw;
            }
            catch (CommandCreationFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.Fatal, ex.Message);
                throw new BSTFileRemoveException(string.Format(Dorrero.Resources.CommonAppResources.BST_FILE_REMOVE_ERROR, ex.Message), ex);
            }
            catch (CommandFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.Fatal, ex.Message);
                throw new BSTFileRemoveException(string.Format(Dorrero.Resources.CommonAppResources.BST_FILE_REMOVE_ERROR, ex.Message), ex);
            }
            catch (Exception ex)
            {
                // Other failures are wrapped in a generic Exception without being logged here.
                throw new Exception("Error occured while deleting BST file.", ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Trace, "OUT: BSTIQ2ConfigurationClient - Remove()");
            }
        }

        /// <summary>
        /// IQ2_CONFIG files take the configuration path, and every other file type is parsed as a
        /// data log. The data-log path uses the BST timestamp together with the file's write and
        /// main-board connection timestamps to produce the RTC and SYNC fields. Both paths fill
        /// this client's dictionaries first and then pass this client to the formatter, which reads
        /// the fields back.
        /// </summary>
        public void SaveConfiguration(string fileName, byte[] rawConfiguration, BSTFile bstFile, IQ2FormatterType TargetFormat)
        {
            if (bstFile._bstFileType == BSTFileType.IQ2_CONFIG)
            {


                ParseIQ2ConfigFile(rawConfiguration, bstFile._swVersion);

                IFileFormatter iQ2Formatter = IQ2FileFormatterClient.GetIQ2Formatter(IQ2FormatterType.Insight1_Formatter);

                iQ2Formatter.FormatAndSaveConfigFile(fileName, this);
            }
            else
            {
                 BSTConfigurationHandlerSingleton bstConfigHandler = BSTConfigurationHandlerSingleton.Instance;
                // The timestamp is fetched at save time and serves as the current timestamp inside
                // GetRTC.
                UInt32 BSTTimeStamp = bstConfigHandler.GetBstTimeStamp();
                
                ParseIq2DataLogFile(rawConfiguration, bstFile._swVersion, BSTTimeStamp, bstFile._uiBTSTFileWriteTimestamp, bstFile._uiMainBoardConnectionTimestamp);

                IFileFormatter iQ2Formatter = IQ2FileFormatterClient.GetIQ2Formatter(IQ2FormatterType.Insight1_Formatter);
                iQ2Formatter.FormatAndSaveDataLogFile(fileName, this);
            }
        }

        #endregion
        #endregion //METHODS

        #endregion IMPLEMENTATIONS
    }
}
