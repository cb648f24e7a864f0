/*
 * Reads and writes the logging packages and the mission file held on a datalogger, using commands
 * sent through the shared communication client, and reads each command's result as soon as
 * ExecuteCommand returns. Reading walks the device's file headers, decodes each with
 * ParseBSTHeader and groups them by mission start tick into per-device-type metadata. The mission
 * file is decoded into MissionOperation objects plus string keys that AddOperation uses to reject
 * duplicate operations. Writing uploads each support file as a header object followed by its data,
 * then rewrites the whole mission file from the in-memory operation list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dorrero.InsightII.Utilities;
using System.IO;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.CommunicationManager.Commands;
using System.Collections.ObjectModel;
using Dorrero.Resources;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.ConfigurationManager
{
    public class BSTConfigurationHandlerSingleton
    {
        #region Enums

        /// <summary>
        /// Packet type codes held in the type byte of a file header. ReadBSTFileHeaders compares
        /// the parsed byte against these values, and the upload methods cast them back to a byte
        /// when building a header. When headers are read, only CONFIG, DATALOG, IQ2_CONFIG and
        /// IQ2_DATALOG produce a BSTFile and join a mission group; the other values are read but
        /// not grouped.
        /// </summary>
        public enum BSTPacketType
        {
            UNKNOWN = 0,
            MISSION = 1,
            DATALOG = 2,
            FIRMWARE_LANGUAGE = 3,
            CONFIG = 4,
            IQ2_DATALOG = 5,
            IQ2_CONFIG = 6
        }

        #endregion

        #region Private Member Variables

        /// <summary>
        /// Metadata objects in the order each device type was first seen. Every header read clears
        /// and rebuilds this list, and BSTConfigMetaDataList returns a read-only view of it.
        /// </summary>
        private List<BSTConfigMetaData> _bstMetaDataConfigList = new List<BSTConfigMetaData>();
        /// <summary>
        /// The same metadata keyed by device type byte, so the header loop and the indexer can find
        /// a type's entry directly. AddBSTConfigMetaData keeps it in step with the list.
        /// </summary>
        private Dictionary<byte, BSTConfigMetaData> _bstMetaDataMap = new Dictionary<byte, BSTConfigMetaData>();

        /// <summary>
        /// Groups headers by their raw mission start tick. The first header with a given tick
        /// creates the BSTFileInfo, and later headers with the same tick add their BSTFile to it.
        /// It is cleared at the start of each header read, so it holds only the groups from the
        /// latest read.
        /// </summary>
        private Dictionary<uint, BSTFileInfo> _dictFilesAtOneMissionTime = new Dictionary<uint, BSTFileInfo>();
        /// <summary>
        /// Operations decoded from the mission file, in file order. WriteMissionFile serializes
        /// exactly this list, so its order is the order written back to the device, and
        /// AddOperation and RemoveOperation edit it in place before rewriting.
        /// </summary>
        private List<MissionOperation> _lstDefinedMissionOperations = new List<MissionOperation>();

        /// <summary>
        /// Duplicate-detection keys, one per operation: the operation ID in decimal, then the
        /// serial number, then the actuator types as formatted by CustomBitConverter.ToString when
        /// there are any. For example, operation 12 with serial "AB" and no types gives "12AB".
        /// AddOperation rejects a key already present here, and RemoveOperation deletes one.
        /// </summary>
        private List<string> _definedMissionIDSerialNumberCombinations = new List<string>();

        /// <summary>
        /// Cached result of ReadBTSTDetails. It stays null until the first read, and each read of
        /// BSTMissionOperations replaces it.
        /// </summary>
        private OnlineBSTDetails _onlineBSTDetails;

        #endregion

        /// <summary>
        /// File identifiers referenced by parsed WRITE_FILE_TO_OBJECT_ID and UPDATE_FIRMWARE
        /// commands. The upload methods draw random identifiers until one is not in this list.
        /// Parsing appends to it without clearing it first, so entries from earlier mission file
        /// reads remain.
        /// </summary>
        private List<ushort> lstUsedFileIDsInBST = new List<ushort>();
        /// <summary>
        /// Position of the operation last located by RemoveOperation. AddOperation with isRemoved
        /// set inserts at this position, so for a replaced operation to keep its place
        /// RemoveOperation must run before AddOperation.
        /// </summary>
        private int indexOfMission;

        #region Private Members Methods
        /// <summary>
        /// Reads the BST File Headers from the Datalogger
        /// </summary>
        private void ReadBSTFileHeaders()
        {
            LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfigurationHandler - ReadBSTFileHeaders");
            // All three collections are cleared first, so each call rebuilds the grouping from the
            // device instead of adding to an earlier read. Metadata objects handed out before this
            // call stay as they were and are no longer in the list or the map.
            _dictFilesAtOneMissionTime.Clear();
            _bstMetaDataMap.Clear();
            _bstMetaDataConfigList.Clear();
            CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;
            // Read the running tick counter. This will be subsequently used to calculate the mission start time stamp of each BST File Package
            ReadIndex tickCounterIndex = new ReadIndex(BSTConstants.DEVICETICK_OBJECTID, (byte)5, 0);
            tickCounterIndex.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(tickCounterIndex);
            // The tick counter is decoded as an unsigned 32-bit value from the start of the
            // returned index data. This is the same raw value that GetBstTimeStamp returns.
            uint bstElapsedTickCount = CustomBitConverter.ToUInt32(tickCounterIndex.IndexData, 0);

            DateTime timeNow = DateTime.Now;
            long dateNowTicks = timeNow.Ticks;
            // Gives the present moment minus the device's elapsed time, in seconds counted from
            // DateTime's zero, which is the moment the device counter would have read zero. The
            // ticks are divided by 4 with integer division before the subtraction, so the code
            // counts four device ticks per second and drops the remainder. For example, a count of
            // 4002 subtracts 1000 seconds.
            double currentTimeStampInSeconds = (TimeSpan.FromTicks(dateNowTicks).TotalSeconds) - ((bstElapsedTickCount / 4u));

            #region Read The Details Of All The Individual Mini-BST Logging Packages From The Datalogger

            // Read the number of headers
            ReadIndex readBSTHeaderCountIndex = new ReadIndex(BSTConstants.BST_ID, BSTConstants.INDEX_NUMBER_OF_FILES, (byte)2);
            readBSTHeaderCountIndex.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(readBSTHeaderCountIndex);
            Int16 BSTHeaderCount = CustomBitConverter.ToInt16(readBSTHeaderCountIndex.IndexData, 0);
            // With no headers the method returns right after clearing, so BSTConfigMetaDataList
            // then comes back empty.
            if (BSTHeaderCount == 0)
            {
                return; // No logging packages. Increase the BST Header count by logging another mission operation.
            }

            // Read the details of the config or data logging packages
            ReadIndex readBSTPackageInfoIndex = new ReadIndex(BSTConstants.BST_ID, BSTConstants.INDEX_SELECT_FIRST_FILE, (byte)2);
            readBSTPackageInfoIndex.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            // Selects the first file on the device. In the loop, the header object is read after
            // this select-first command and after each select-next command, so the header read in
            // each pass is expected to belong to the file selected just before it.
            bluetoothCommunicationClient.ExecuteCommand(readBSTPackageInfoIndex);
            for (int indexCounter = 0; indexCounter < BSTHeaderCount; indexCounter++)
            {
                //read the data in the virtual file
                ReadObject readBSTFileHeaderObject = new ReadObject(BSTConstants.BST_HEADER_INFO, GlobalConstants.REQUESTER_ID, 0);
                readBSTFileHeaderObject.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
                bluetoothCommunicationClient.ExecuteCommand(readBSTFileHeaderObject);

                if (readBSTFileHeaderObject != null)
                {
                    // A header read that returns no data is not parsed and adds nothing to the
                    // groups.
                    if (readBSTFileHeaderObject.ObjectData == null || readBSTFileHeaderObject.ObjectData.Length == 0)
                    {
                        continue;
                    }
                    BSTFile bstFile = null;

                    BSTFileHeader objBSTFileHeader = ParseBSTHeader(readBSTFileHeaderObject.ObjectData);
                    // Only identifiers above 100, other than 65534, are treated as logging
                    // packages here. The upload methods in this class draw identifiers from 1 to
                    // 99, which fall below this threshold, so the files they upload are not
                    // grouped by this loop.
                    if (objBSTFileHeader.usIdentifier > 100 && objBSTFileHeader.usIdentifier != 65534)
                    {
                        // The first listed device type keys the metadata. A header with no device
                        // type list is grouped under type 0.
                        byte deviceType = 0;
                        if (objBSTFileHeader.arrDeviceTypes != null)
                        {
                            deviceType = objBSTFileHeader.arrDeviceTypes[0];
                        }

                        ConfigurationHeader configHeader = new ConfigurationHeader();
                        configHeader.DeviceType = deviceType;
                        // byteSoftwareVersion is the number parsed from characters 1 to 3 of the
                        // version string, or 0 when those characters do not parse; see
                        // ParseBSTHeader.
                        configHeader.SwVersion = objBSTFileHeader.byteSoftwareVersion;

                        // Metadata is created once per device type, and it has to exist before the
                        // grouping below calls this[deviceType], which returns null for a type
                        // that is not in the map.
                        if (!_bstMetaDataMap.ContainsKey(deviceType))
                        {
                            BSTConfigMetaData bstMetaData = new BSTConfigMetaData(deviceType);
                            AddBSTConfigMetaData(bstMetaData);
                        }

                        // Each of the four accepted packet types builds a BSTFile. The IQ2
                        // variants also carry the version string, and IQ2_DATALOG adds the
                        // file-write and main-board connection ticks. Any other packet type leaves
                        // bstFile null, and the condition below then skips grouping for it.
                        if (objBSTFileHeader.bytePacketType == (byte)BSTPacketType.CONFIG)
                        {
                            bstFile = new BSTFile(objBSTFileHeader.ActuatorSerialNum, objBSTFileHeader.usIdentifier, BSTFileType.CONFIG, objBSTFileHeader.usActuatorFileID, configHeader);
                        }
                        else if (objBSTFileHeader.bytePacketType == (byte)BSTPacketType.DATALOG)
                        {
                            bstFile = new BSTFile(objBSTFileHeader.ActuatorSerialNum, objBSTFileHeader.usIdentifier, BSTFileType.DATALOG, objBSTFileHeader.usActuatorFileID, configHeader);
                        }
                        else if (objBSTFileHeader.bytePacketType == (byte)BSTPacketType.IQ2_CONFIG)
                        {
                            bstFile = new BSTFile(objBSTFileHeader.ActuatorSerialNum, objBSTFileHeader.usIdentifier, BSTFileType.IQ2_CONFIG, objBSTFileHeader.usActuatorFileID, configHeader, objBSTFileHeader.swVersion);
                        }
                        else if (objBSTFileHeader.bytePacketType == (byte)BSTPacketType.IQ2_DATALOG)
                        {
                            bstFile = new BSTFile(objBSTFileHeader.ActuatorSerialNum, objBSTFileHeader.usIdentifier, BSTFileType.IQ2_DATALOG, objBSTFileHeader.usActuatorFileID, configHeader, objBSTFileHeader.swVersion, objBSTFileHeader.uiBTSTFileWriteTimestamp, objBSTFileHeader.uiMainBoardConnectionTimestamp);
                        }

                        if (objBSTFileHeader.bytePacketType == (byte)BSTPacketType.CONFIG ||
                            objBSTFileHeader.bytePacketType == (byte)BSTPacketType.DATALOG ||
                            objBSTFileHeader.bytePacketType == (byte)BSTPacketType.IQ2_CONFIG ||
                            objBSTFileHeader.bytePacketType == (byte)BSTPacketType.IQ2_DATALOG)
                        {
                            // The key is the raw tick value, so headers fall into the same group
                            // only when their mission start ticks match exactly.
                            if (!_dictFilesAtOneMissionTime.ContainsKey(objBSTFileHeader.uiBTSTMissionStartTimestamp))
                            {
                                // Offsets the zero-tick moment by the mission start tick, again at
                                // four ticks per second with integer division. For example, if the
                                // counter reads 4000 now and the header says 2000, the zero moment
                                // is now minus 1000 s and the mission started 500 s after it,
                                // which is 500 s before now.
                                double missionStartTimestamp = currentTimeStampInSeconds + (objBSTFileHeader.uiBTSTMissionStartTimestamp / 4u);
                                // Converts the seconds back into DateTime ticks at
                                // TimeSpan.TicksPerSecond (10,000,000). The cast drops any
                                // fraction of a tick, and the result is on the same clock as
                                // DateTime.Now, which was used above.
                                DateTime bstActuatorTime = new DateTime((long)(missionStartTimestamp * TimeSpan.TicksPerSecond));
                                // The BSTFileInfo records the serial number, packet type and
                                // config header of the first header in its group. Later headers
                                // with the same tick add files to the group but do not change
                                // these values.
                                BSTFileInfo bstFileInfo = new BSTFileInfo(objBSTFileHeader.ActuatorSerialNum, (BSTPacketType)objBSTFileHeader.bytePacketType, bstActuatorTime.Ticks, configHeader, this[deviceType]);
                                _dictFilesAtOneMissionTime.Add(objBSTFileHeader.uiBTSTMissionStartTimestamp, bstFileInfo);
                                this[deviceType].AddBSTFileInfo(bstFileInfo);
                            }

                            // This runs whether the group was created just above or already
                            // existed, so every accepted header adds exactly one file to its
                            // group.
                            _dictFilesAtOneMissionTime[objBSTFileHeader.uiBTSTMissionStartTimestamp].AddBSTFile(bstFile);
                        }
                    }
                }

                // The select-next command is sent after every pass except the last, so the device
                // is asked to move on BSTHeaderCount - 1 times.
                if (indexCounter < (BSTHeaderCount - 1))
                {
                    readBSTPackageInfoIndex = new ReadIndex(BSTConstants.BST_ID, BSTConstants.INDEX_SELECT_NEXT_FILE, (byte)2);
                    readBSTPackageInfoIndex.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
                    bluetoothCommunicationClient.ExecuteCommand(readBSTPackageInfoIndex);
                }
            }

            #endregion Read The Details Of All The Individual Mini-BST Logging Packages From The Datalogger

            LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfigurationHandler - ReadBSTFileHeaders");
        }

        /// <summary>
        /// Parse the bst file header data
        /// </summary>
        /// <param name="bytesHeaderData"></param>
        private BSTFileHeader ParseBSTHeader(byte[] bytesHeaderData)
        {
            // Decodes a run of optional fields. Each field is preceded by a one-byte presence flag
            // and is read only when that flag is non-zero, so absent fields keep the defaults of
            // BSTFileHeader. The field order below is fixed: reading a flag or a field out of turn
            // shifts every field after it. ReadByte throws when the data ends before the last
            // flag.
            BSTFileHeader objBSTFileHeader = new BSTFileHeader();
            using (MemoryStream packageStream = new MemoryStream(bytesHeaderData))
            {
                using (BinaryReader streamReader = new BinaryReader(packageStream))
                {
                    #region Skip the control tag and size

                    streamReader.ReadBytes(sizeof(uint)); // Skip the control and size field (BTST HEADER ObjectData Field contains only the header fields)
                    // One more byte after the four-byte prefix is discarded before the first
                    // presence flag.
                    streamReader.ReadByte();

                    #endregion Skip the control and size

                    #region List Of Metadata Tags
                    // This is to make sure that recording data format update in advance.
                    byte bytes = 0;
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        objBSTFileHeader.usIdentifier = CustomBitConverter.ToUInt16(streamReader.ReadBytes(sizeof(UInt16)), 0);
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        // The count of device types has to be read before the device type array,
                        // because it sizes that array and sets how many bytes are taken for it.
                        objBSTFileHeader.byteNumActuatorTypes = streamReader.ReadByte();
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        objBSTFileHeader.arrDeviceTypes = new byte[objBSTFileHeader.byteNumActuatorTypes];
                        Array.Copy(streamReader.ReadBytes(objBSTFileHeader.byteNumActuatorTypes), objBSTFileHeader.arrDeviceTypes, objBSTFileHeader.byteNumActuatorTypes);
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        objBSTFileHeader.byteDirection = streamReader.ReadByte();
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        objBSTFileHeader.uiBTSTFileWriteTimestamp = CustomBitConverter.ToUInt32(streamReader.ReadBytes(sizeof(UInt32)), 0);
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        objBSTFileHeader.uiMainBoardConnectionTimestamp = CustomBitConverter.ToUInt32(streamReader.ReadBytes(sizeof(UInt32)), 0);
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        objBSTFileHeader.bytePacketType = streamReader.ReadByte();
                    }
                    // This flag byte is consumed with no field read after it. The next byte is the
                    // presence flag for the data length.
                    bytes = streamReader.ReadByte();
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        objBSTFileHeader.uiDataLength = CustomBitConverter.ToUInt32(streamReader.ReadBytes(sizeof(UInt32)), 0);
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        objBSTFileHeader.byteSoftwareVersionLength = streamReader.ReadByte();
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        // The length comes from the previous field, and ASCII decoding turns each
                        // byte into one character, so the string has exactly that many characters.
                        String ver = Encoding.ASCII.GetString(streamReader.ReadBytes(objBSTFileHeader.byteSoftwareVersionLength), 0, objBSTFileHeader.byteSoftwareVersionLength);
                        objBSTFileHeader.swVersion = ver;
                        objBSTFileHeader.byteSoftwareVersion = 0;
                        // TryParse sets the value to 0 when the three characters do not form a
                        // number from 0 to 255. For example, "X045" gives 45 and "X300" gives 0.
                        // The full string stays available in swVersion for the IQ2 packet types.
                        Byte.TryParse(ver.Substring(1, 3), out objBSTFileHeader.byteSoftwareVersion); // this is to keep support to iQ
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        objBSTFileHeader.byteActuatorSerialNumLength = streamReader.ReadByte();
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        // The serial number uses the length read just before it, in the same way
                        // as the version string.
                        objBSTFileHeader.ActuatorSerialNum = Encoding.ASCII.GetString(streamReader.ReadBytes(objBSTFileHeader.byteActuatorSerialNumLength), 0, objBSTFileHeader.byteActuatorSerialNumLength);
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        objBSTFileHeader.uiBTSTConnectionTimestamp = CustomBitConverter.ToUInt32(streamReader.ReadBytes(sizeof(UInt32)), 0);
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        // This raw tick value becomes the grouping key in ReadBSTFileHeaders and
                        // is converted to a date there.
                        objBSTFileHeader.uiBTSTMissionStartTimestamp = CustomBitConverter.ToUInt32(streamReader.ReadBytes(sizeof(UInt32)), 0);
                    }
                    bytes = streamReader.ReadByte();
                    if (bytes > 0)
                    {
                        objBSTFileHeader.usActuatorFileID = CustomBitConverter.ToUInt16(streamReader.ReadBytes(sizeof(UInt16)), 0);
                    }

                    #endregion
                }
            }

            return objBSTFileHeader;
        }

        /// <summary>
        /// Completion callback for every command in this class except the mission file read. It
        /// removes itself from the sender, which works because a delegate built from the same
        /// target and method compares equal, then logs the result. It throws CommandFailedException
        /// for busy, device error, timeout and channel error results, while any other result that
        /// is not a success is only logged. Only the channel error passes the result code to the
        /// exception.
        /// </summary>
        void command_OnCmdCompleteEventHandler(object sender, CmdEventArgs e)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfigurationHandler - Command_OnCmdCompleteEventHandler(...)");
                ((CommandBase)sender).OnCmdCompleteEventHandler -= new OnCmdComplete(command_OnCmdCompleteEventHandler);
                String strCommandCompletionMessage = string.Format("Command completion call. Result : {0}, ErrorCode : {1}.", e.Result, e.ErrorCode);
                LogWriter.Write(LogWriter.Level.APPLICATION, strCommandCompletionMessage);
                if (e.Result != CmdResult.SUCCESS)
                {
                    switch (e.Result)
                    {
                        case CmdResult.INSIGHT_BUSY:
                            throw new Interfaces.CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, "Device Busy"));
                        case CmdResult.INSIGHT_ERROR:
                            throw new Interfaces.CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, String.Format("Unknown Error [Code : {0}]", (int)e.ErrorCode)));
                        case CmdResult.TIMEOUT_OCCURRED:
                            throw new Interfaces.CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, "Communication channel timeout"));
                        case CmdResult.COMM_CHANNEL_ERROR:
                            throw new Interfaces.CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, "Communication failed."), e.Result);
                    }
                }
            }
            finally
            {
                // The exit entry is written from finally, so it is logged even when one of the
                // exceptions above is thrown.
                LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfigurationHandler - Command_OnCmdCompleteEventHandler(...)");
            }
        }

        /// <summary>
        /// Reads the mission file from the Datalogger
        /// </summary>
        private void ReadMissionFile()
        {
            LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfigurationHandler - ReadMissionFile");
            CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;
            // Reads the whole mission file with its own completion handler, and the data is parsed
            // once ExecuteCommand has returned.
            ReadFile readMissionFile = new ReadFile(BSTConstants.BST_MISSION_ID, GlobalConstants.REQUESTER_ID, 0);
            readMissionFile.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(readMissionCommand_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(readMissionFile);
            // ParseMissionFile clears the operation list before it checks the data, so null or
            // empty data leaves no operations defined.
            ParseMissionFile(readMissionFile.FileData);
            LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfigurationHandler - ReadMissionFile");
        }

        /// <summary>
        /// Works like the shared completion handler, except that INSIGHT_ERROR has no case here, so
        /// that result is logged without an exception being thrown.
        /// </summary>
        void readMissionCommand_OnCmdCompleteEventHandler(object sender, CmdEventArgs e)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfigurationHandler - readMissionCommand_OnCmdCompleteEventHandler(...)");
                ((CommandBase)sender).OnCmdCompleteEventHandler -= new OnCmdComplete(readMissionCommand_OnCmdCompleteEventHandler);
                String strCommandCompletionMessage = string.Format("Command completion call. Result : {0}, ErrorCode : {1}.", e.Result, e.ErrorCode);
                LogWriter.Write(LogWriter.Level.APPLICATION, strCommandCompletionMessage);
                if (e.Result != CmdResult.SUCCESS)
                {
                    switch (e.Result)
                    {
                        case CmdResult.INSIGHT_BUSY:
                            throw new Interfaces.CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, "Device Busy"));
                        case CmdResult.TIMEOUT_OCCURRED:
                            throw new Interfaces.CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, "Communication channel timeout"));
                        case CmdResult.COMM_CHANNEL_ERROR:
                            throw new Interfaces.CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, "Communication failed."), e.Result);
                    }
                }
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfigurationHandler - readMissionCommand_OnCmdCompleteEventHandler(...)");
            }
        }

        /// <summary>
        /// Parses the mission file data into the defined mission operations
        /// </summary>
        /// <param name="missionFileData"></param>
        private void ParseMissionFile(byte[] missionFileData)
        {
            // Parsing starts after the file's first four bytes. Each record after that is a
            // two-byte length followed by that many bytes: the first length minus 2 bytes are the
            // command, with the opcode first, and the last two bytes are stepped over without
            // being read.
            int fileOffset = 4;
            ushort operationID = 0;
            // Both lists are cleared first, so the parsed file replaces everything held before.
            // lstUsedFileIDsInBST is not cleared here.
            _lstDefinedMissionOperations.Clear();
            _definedMissionIDSerialNumberCombinations.Clear();
            while (missionFileData != null && missionFileData.Length > 0 && fileOffset < missionFileData.Length)
            {
                if (!HasBytes(missionFileData, fileOffset, 2))
                {
                    break;
                }
                // For example, a WAIT record has length 7. The five command bytes are the opcode
                // and a four-byte wait time, two more bytes follow, and the record spans 9 bytes
                // counting the length field.
                ushort commandLength = CustomBitConverter.ToUInt16(missionFileData, fileOffset);
                fileOffset += 2;
                // A length below 3 leaves no room for an opcode, and a length running past the
                // buffer means the record is truncated. Either case ends parsing and keeps the
                // operations read so far.
                if (commandLength < 3 || !HasBytes(missionFileData, fileOffset, commandLength - 2))
                {
                    break;
                }
                // Copying the command out lets each case index from 0 without adding fileOffset,
                // and its bounds checks then apply to this record alone.
                byte[] commandData = new byte[commandLength - 2];
                Array.Copy(missionFileData, fileOffset, commandData, 0, commandLength - 2);
                int position;
                MissionFatality fatality;
                MissionCommand missionCommand;
                ushort objectID;
                ushort fileID;
                ushort fileCRC;

                // An unknown opcode, or a case that breaks out early on short data, falls through
                // to the offset step at the end of the loop. That record is skipped and parsing
                // goes on with the next one.
                switch ((MissionCommandsOpCodes)commandData[0])
                {
                    // Layout: opcode, two-byte operation ID, name length and name, actuator type
                    // count and types, serial length and serial, one fatality byte, eight password
                    // bytes and one permission byte. Each HasBytes check also covers the length
                    // byte that comes after the part it guards.
                    case MissionCommandsOpCodes.START_OPERATION:
                        {
                            position = 1;
                            if (!HasBytes(commandData, position, 3))
                            {
                                break;
                            }
                            operationID = CustomBitConverter.ToUInt16(commandData, position);
                            // The operation is looked up in the predefined list to get its file
                            // type and display name. An ID that is not found is treated below as a
                            // custom mission.
                            MissionOperation definedOperation = DefinedMissions.Instance.GetMissionOperation(operationID);
                            position += 2;
                            byte operationNameLength = commandData[position];
                            position++;
                            if (!HasBytes(commandData, position, operationNameLength + 1))
                            {
                                break;
                            }
                            String operationName = String.Empty;
                            if (operationNameLength > 0)
                            {
                                operationName = Encoding.ASCII.GetString(commandData, position, operationNameLength);
                                position += operationNameLength;
                            }
                            byte actuatorTypesCount = commandData[position];
                            position++;
                            if (!HasBytes(commandData, position, actuatorTypesCount + 1))
                            {
                                break;
                            }
                            byte[] actuatorTypes = null;
                            if (actuatorTypesCount > 0)
                            {
                                actuatorTypes = new byte[actuatorTypesCount];
                                Array.Copy(commandData, position, actuatorTypes, 0, actuatorTypesCount);
                                position += actuatorTypesCount;
                            }
                            byte serialNumberLength = commandData[position];
                            position++;
                            // serialNumberLength + 10 covers the serial, the fatality byte, the
                            // eight password bytes and the permission byte, so no later read in
                            // this case can run past the end. For example, a serial length of 6
                            // needs 16 bytes from position.
                            if (!HasBytes(commandData, position, serialNumberLength + 10))
                            {
                                break;
                            }
                            String serialNumber = String.Empty;
                            if (serialNumberLength > 0)
                            {
                                serialNumber = Encoding.ASCII.GetString(commandData, position, serialNumberLength);
                                position += serialNumberLength;
                            }
                            fatality = MissionFatality.NON_FATAL;
                            if (commandData[position] != 0)
                            {
                                fatality = MissionFatality.FATAL;
                            }
                            position++;
                            // The password is taken as eight ASCII bytes exactly as stored.
                            // AddOperation stores passwords after passing them through
                            // Rot13.Transform.
                            String password = Encoding.ASCII.GetString(commandData, position, 8);
                            position += 8;
                            // Permission byte 1, and any value other than 2 or 3, gives READONLY.
                            // The values 2 and 3 select the other two permissions.
                            MissionExecutionPermission permission = MissionExecutionPermission.READONLY;
                            if (commandData[position] == 1)
                            {
                                permission = MissionExecutionPermission.READONLY;
                            }
                            else if (commandData[position] == 2)
                            {
                                permission = MissionExecutionPermission.MODIFY;
                            }
                            else if (commandData[position] == 3)
                            {
                                permission = MissionExecutionPermission.DORRERO;
                            }
                            missionCommand = new MissionCommands.StartOperation(operationID, operationName, actuatorTypes, serialNumber, password, fatality, permission);
                            MissionOperation missionOperation;
                            // A custom mission uses its stored name as its display name and takes
                            // the CUSTOM_MISSION file type.
                            if (definedOperation != null)
                            {
                                missionOperation = new MissionOperation(operationID, operationName, fatality, permission, definedOperation.FileType, definedOperation.OperationDispalyName);
                            }
                            else
                            {
                                missionOperation = new MissionOperation(operationID, operationName, fatality, permission, BSTFileType.CUSTOM_MISSION, operationName);
                            }
                            // The StartOperation command is the first command of every operation
                            // built here, and RemoveOperation relies on this when it casts
                            // Commands[0].
                            missionOperation.AddCommand(missionCommand);
                            _lstDefinedMissionOperations.Add(missionOperation);
                            // Builds the duplicate key in the same format that AddOperation checks
                            // and RemoveOperation removes. The actuator types are appended only
                            // when there are any.
                            if (actuatorTypes != null)
                            {
                                _definedMissionIDSerialNumberCombinations.Add(missionOperation.OperationID.ToString() + (missionCommand as MissionCommands.StartOperation).SerialNumber + CustomBitConverter.ToString(actuatorTypes));
                            }
                            else
                            {
                                _definedMissionIDSerialNumberCombinations.Add(missionOperation.OperationID.ToString() + (missionCommand as MissionCommands.StartOperation).SerialNumber);
                            }
                        }
                        break;
                    // Fixed 8 bytes: opcode, fatality, then object ID, file ID and CRC at two
                    // bytes each. Like the cases below, it attaches to the most recent operation,
                    // so a command that comes before any START_OPERATION is dropped.
                    case MissionCommandsOpCodes.WRITE_FILE_TO_OBJECT_ID:
                        if (commandData.Length < 8 || _lstDefinedMissionOperations.Count == 0)
                        {
                            break;
                        }
                        position = 1;
                        fatality = MissionFatality.NON_FATAL;
                        if (commandData[position] != 0)
                        {
                            fatality = MissionFatality.FATAL;
                        }
                        position++;
                        objectID = CustomBitConverter.ToUInt16(commandData, position);
                        position += 2;
                        fileID = CustomBitConverter.ToUInt16(commandData, position);
                        position += 2;
                        // Recording the file ID stops later random upload identifiers from reusing
                        // it.
                        lstUsedFileIDsInBST.Add(fileID);
                        fileCRC = CustomBitConverter.ToUInt16(commandData, position);
                        position += 2;
                        missionCommand = new MissionCommands.WriteFileToObjectID(fatality, objectID, fileID, fileCRC);
                        _lstDefinedMissionOperations[_lstDefinedMissionOperations.Count - 1].AddCommand(missionCommand);
                        break;
                    // At least 11 bytes: opcode, fatality, file ID, two firmware values, CRC and a
                    // text length byte, followed by that many bytes of text. A zero text length
                    // leaves the text empty.
                    case MissionCommandsOpCodes.UPDATE_FIRMWARE:
                        {
                            if (commandData.Length < 11 || _lstDefinedMissionOperations.Count == 0)
                            {
                                break;
                            }
                            position = 1;
                            fatality = MissionFatality.NON_FATAL;
                            if (commandData[position] != 0)
                            {
                                fatality = MissionFatality.FATAL;
                            }
                            position++;
                            fileID = CustomBitConverter.ToUInt16(commandData, position);
                            position += 2;
                            lstUsedFileIDsInBST.Add(fileID);
                            ushort firstFirmwareValue = CustomBitConverter.ToUInt16(commandData, position);
                            position += 2;
                            ushort secondFirmwareValue = CustomBitConverter.ToUInt16(commandData, position);
                            position += 2;
                            fileCRC = CustomBitConverter.ToUInt16(commandData, position);
                            position += 2;
                            byte firmwareTextLength = commandData[position];
                            position++;
                            if (!HasBytes(commandData, position, firmwareTextLength))
                            {
                                break;
                            }
                            String firmwareText = String.Empty;
                            if (firmwareTextLength > 0)
                            {
                                firmwareText = Encoding.ASCII.GetString(commandData, position, firmwareTextLength);
                                position += firmwareTextLength;
                            }
                            missionCommand = new MissionCommands.UpdateFirmware(fatality, fileID, firstFirmwareValue, secondFirmwareValue, fileCRC, firmwareText);
                            _lstDefinedMissionOperations[_lstDefinedMissionOperations.Count - 1].AddCommand(missionCommand);
                        }
                        break;
                    // Five bytes: the opcode and a four-byte unsigned wait time.
                    case MissionCommandsOpCodes.WAIT:
                        {
                            if (commandData.Length < 5 || _lstDefinedMissionOperations.Count == 0)
                            {
                                break;
                            }
                            position = 1;
                            uint waitTime = CustomBitConverter.ToUInt32(commandData, position);
                            position += 4;
                            missionCommand = new MissionCommands.Wait(waitTime);
                            _lstDefinedMissionOperations[_lstDefinedMissionOperations.Count - 1].AddCommand(missionCommand);
                        }
                        break;
                    // Six fixed bytes: opcode, fatality, object ID, index and value length,
                    // followed by the value. A zero length leaves the value null rather than
                    // empty.
                    case MissionCommandsOpCodes.WRITE_INDEX:
                        {
                            if (commandData.Length < 6 || _lstDefinedMissionOperations.Count == 0)
                            {
                                break;
                            }
                            position = 1;
                            fatality = MissionFatality.NON_FATAL;
                            if (commandData[position] != 0)
                            {
                                fatality = MissionFatality.FATAL;
                            }
                            position++;
                            objectID = CustomBitConverter.ToUInt16(commandData, position);
                            position += 2;
                            byte objectIndex = commandData[position];
                            position++;
                            byte valueLength = commandData[position];
                            position++;
                            if (!HasBytes(commandData, position, valueLength))
                            {
                                break;
                            }
                            byte[] indexValue = null;
                            if (valueLength > 0)
                            {
                                indexValue = new byte[valueLength];
                                Array.Copy(commandData, position, indexValue, 0, valueLength);
                                position += valueLength;
                            }
                            missionCommand = new MissionCommands.WriteValueToIndex(fatality, objectID, objectIndex, indexValue);
                            _lstDefinedMissionOperations[_lstDefinedMissionOperations.Count - 1].AddCommand(missionCommand);
                        }
                        break;
                    // Seven fixed bytes: opcode, fatality, object ID, two index bytes and a file
                    // type byte that is cast directly to BSTFileType.
                    case MissionCommandsOpCodes.READ_FILE_DOUBLE_INDIRECT:
                        {
                            if (commandData.Length < 7 || _lstDefinedMissionOperations.Count == 0)
                            {
                                break;
                            }
                            position = 1;
                            fatality = MissionFatality.NON_FATAL;
                            if (commandData[position] != 0)
                            {
                                fatality = MissionFatality.FATAL;
                            }
                            position++;
                            objectID = CustomBitConverter.ToUInt16(commandData, position);
                            position += 2;
                            byte firstIndex = commandData[position];
                            position++;
                            byte secondIndex = commandData[position];
                            position++;
                            BSTFileType fileType = (BSTFileType)commandData[position];
                            position++;
                            missionCommand = new MissionCommands.ReadFileDoubleIndirect(fatality, objectID, firstIndex, secondIndex, fileType);
                            _lstDefinedMissionOperations[_lstDefinedMissionOperations.Count - 1].AddCommand(missionCommand);
                        }
                        break;
                }
                // The offset already passed the two length bytes, so adding the length lands on
                // the next record. This also runs for records that were skipped.
                fileOffset += commandLength;
            }
        }

        /// <summary>
        /// True when count bytes starting at position lie inside data. The test is written as
        /// position &lt;= Length - count so that no addition can overflow. For example, with length
        /// 10 and position 8, a count of 2 passes, a count of 3 fails, and any negative count
        /// fails.
        /// </summary>
        private static bool HasBytes(byte[] data, int position, int count)
        {
            return count >= 0 && position >= 0 && position <= data.Length - count;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Provides a map for the configurations
        /// </summary>
        public ReadOnlyCollection<BSTConfigMetaData> BSTConfigMetaDataList
        {
            // Each read queries the device again and rebuilds the metadata, so repeated reads
            // repeat the device traffic. The returned wrapper is a live view of the list, so a
            // later read changes what a collection returned earlier shows.
            get
            {
                LogWriter.Write(LogWriter.Level.APPLICATION, "BSTConfigurationHandler - BSTConfigMetaDataList");
                // Read the BST Files from the Datalogger
                // Dictionary Key : Mission Starting timestamp(Each mission is identified by starting timestamp)
                // Dictionary Value : List of all BST File that was logged during the particular mission.
                ReadBSTFileHeaders();
                return _bstMetaDataConfigList.AsReadOnly();
            }
        }

        public ReadOnlyCollection<MissionOperation> BSTMissionOperations
        {
            // Re-reads and re-parses the mission file and then refreshes the cached device details
            // before returning a live read-only view of the operation list. The file read comes
            // first, so a failure there leaves the details as they were.
            get
            {
                LogWriter.Write(LogWriter.Level.APPLICATION, "BSTConfigurationHandler - BSTMissionOperations");
                ReadMissionFile();
                ReadBTSTDetails();
                return _lstDefinedMissionOperations.AsReadOnly();
            }
        }

        public OnlineBSTDetails BTSTDetails
        {
            // Device details are read once and then cached here; reading BSTMissionOperations
            // refreshes them.
            get
            {
                if (_onlineBSTDetails == null)
                {
                    ReadBTSTDetails();
                }

                return _onlineBSTDetails;
            }
        }

        #endregion // Public Properties

        /// <summary>
        /// Collects device details into a new OnlineBSTDetails. The serial number read has no try
        /// block, so its failure propagates. Each later read is wrapped so that a command or
        /// creation failure is logged and the value stays at -1.
        /// </summary>
        private void ReadBTSTDetails()
        {
            #region Read BST Details

            String BSTSerialNum = String.Empty;
            int deviceTick = -1;
            int bstID = -1;
            int testTime = -1;
            int mainBoardTime = -1;

            CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            // Read BST Serial Num
            ReadIndex readIndexCommand = new ReadIndex(BSTConstants.DEVICETICK_OBJECTID, (byte)2, (byte)12);
            readIndexCommand.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(readIndexCommand);
            // Exactly 12 bytes are decoded as ASCII, which matches the length requested for this
            // index.
            BSTSerialNum = Encoding.ASCII.GetString(readIndexCommand.IndexData, 0, 12);

            // Read online device tick
            try
            {
                readIndexCommand = new ReadIndex(BSTConstants.DEVICETICK_OBJECTID, (byte)30, (byte)2);
                readIndexCommand.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
                bluetoothCommunicationClient.ExecuteCommand(readIndexCommand);
                // The value is decoded as a signed 16-bit number and widened, so raw values above
                // 32767 come out negative.
                deviceTick = CustomBitConverter.ToInt16(readIndexCommand.IndexData, 0);
            }
            catch (Interfaces.CommandFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
            }
            catch (Interfaces.CommandCreationFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
            }

            // Read BST id
            try
            {
                readIndexCommand = new ReadIndex(BSTConstants.BST_ID, BSTConstants.INDEX_NUMBER_OF_FILES, (byte)2);
                readIndexCommand.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
                bluetoothCommunicationClient.ExecuteCommand(readIndexCommand);
                bstID = CustomBitConverter.ToInt16(readIndexCommand.IndexData, 0);
            }
            catch (Interfaces.CommandFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
            }
            catch (Interfaces.CommandCreationFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
            }

            // Read current BST test time
            try
            {
                readIndexCommand = new ReadIndex(BSTConstants.BST_ID, (byte)5, (byte)4);
                readIndexCommand.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
                bluetoothCommunicationClient.ExecuteCommand(readIndexCommand);
                // The test time and the main-board time below are decoded as signed 32-bit values
                // from the start of the index data.
                testTime = CustomBitConverter.ToInt32(readIndexCommand.IndexData, 0);
            }
            catch (Interfaces.CommandFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
            }
            catch (Interfaces.CommandCreationFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
            }

            // Read BST mainboard connection time
            try
            {
                readIndexCommand = new ReadIndex(BSTConstants.BST_ID, (byte)0, (byte)4);
                readIndexCommand.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
                bluetoothCommunicationClient.ExecuteCommand(readIndexCommand);
                mainBoardTime = CustomBitConverter.ToInt32(readIndexCommand.IndexData, 0);
            }
            catch (Interfaces.CommandFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
            }
            catch (Interfaces.CommandCreationFailedException ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
            }
            #endregion

            // The cache is replaced even when some reads failed, so an entry of -1 marks a value
            // that could not be read.
            _onlineBSTDetails = new OnlineBSTDetails(BSTSerialNum, deviceTick, bstID, testTime, mainBoardTime);

        }


        #region Public Member Methods

        /// <summary>
        /// Builds an operation from the predefined template for usOperationID and fills in the
        /// uploaded file IDs and CRCs, plus the start command's actuator types, password and
        /// serial. It then adds the operation to the list and rewrites the mission file. A
        /// duplicate key throws BSTOperationAlreadyDefinedException before anything is uploaded,
        /// and support files reach the device before the mission file that refers to them.
        /// </summary>
        public void AddOperation(ushort usOperationID, byte[] arrActuatorTypes,
            Dictionary<ushort, Dictionary<ushort, List<UInt16>>> readOnly_Dynamic_File_Object_Index,
            String strFilePath, String serialNumber, String strPassword, bool isRemoved)
        {
            MissionOperation missionOperation = DefinedMissions.Instance.GetMissionOperation(usOperationID);
            List<MissionCommand> missionCommands = missionOperation.Commands;

            if (arrActuatorTypes != null)
            {
                // Uses the same key format as ParseMissionFile. These keys come from the last
                // mission file parse and any later removals, so duplicates are checked against
                // that state.
                if (_definedMissionIDSerialNumberCombinations.Contains((usOperationID.ToString() + serialNumber + CustomBitConverter.ToString(arrActuatorTypes))))
                {
                    throw new BSTOperationAlreadyDefinedException(string.Format(CommonAppResources.MISSION_ALREADY_DEFINED, missionOperation.OperationName + serialNumber));
                }
            }
            else
            {
                if (_definedMissionIDSerialNumberCombinations.Contains((usOperationID.ToString() + serialNumber)))
                {
                    throw new BSTOperationAlreadyDefinedException(string.Format(CommonAppResources.MISSION_ALREADY_DEFINED, missionOperation.OperationName + serialNumber));
                }
            }
            BSTConfigurationHandlerSingleton.BSTPacketType configFileType, firmwareFileType;

            foreach (MissionCommand command in missionCommands)
            {
                if (command is MissionCommands.UpdateFirmware)
                {
                    // An empty path leaves the template's file ID and CRC unchanged. Otherwise the
                    // new identifier from the upload and the CRC of the same file are stored on
                    // the command.
                    if (!String.IsNullOrEmpty(strFilePath))
                    {
                        ((MissionCommands.UpdateFirmware)command).FileID = UploadMissionRelatedFirmwareFileToBST(strFilePath, arrActuatorTypes, BSTConfigurationHandlerSingleton.BSTPacketType.FIRMWARE_LANGUAGE);
                        ((MissionCommands.UpdateFirmware)command).FileCRC = CalculateFileCRC(strFilePath);
                    }
                }
                else if (command is MissionCommands.WriteFileToObjectID)
                {
                    if (!String.IsNullOrEmpty(strFilePath))
                    {
                        // Config operations upload the parsed configuration data, and language
                        // operations upload the file bytes unchanged. For any other file type the
                        // command is left as it is.
                        if (missionOperation.FileType == BSTFileType.CONFIG)
                        {
                            configFileType = BSTConfigurationHandlerSingleton.BSTPacketType.CONFIG;
                            ((MissionCommands.WriteFileToObjectID)command).FileID = UploadMissionRelatedConfigFileToBST(strFilePath, arrActuatorTypes, readOnly_Dynamic_File_Object_Index, configFileType);
                            ((MissionCommands.WriteFileToObjectID)command).FileCRC = CalculateConfigFileCRC(strFilePath);
                        }
                        else if (missionOperation.FileType == BSTFileType.LANGUAGE)
                        {
                            firmwareFileType = BSTConfigurationHandlerSingleton.BSTPacketType.FIRMWARE_LANGUAGE;
                            ((MissionCommands.WriteFileToObjectID)command).FileID = UploadMissionRelatedLanguageFileToBST(strFilePath, arrActuatorTypes, firmwareFileType);
                            ((MissionCommands.WriteFileToObjectID)command).FileCRC = CalculateFileCRC(strFilePath);
                        }
                    }
                }
                else if (command is MissionCommands.StartOperation)
                {
                    ((MissionCommands.StartOperation)command).ActuatorTypes = arrActuatorTypes;
                    ((MissionCommands.StartOperation)command).Password = Rot13.Transform(strPassword);
                    ((MissionCommands.StartOperation)command).SerialNumber = serialNumber;
                }
            }

            // With isRemoved set, the operation goes back to the position that RemoveOperation
            // found, which keeps the mission order. Otherwise it is added at the end.
            if (isRemoved)
            {
                _lstDefinedMissionOperations.Insert(indexOfMission, missionOperation);//Adding the deleted mission to the right location
            }
            else
            {
                _lstDefinedMissionOperations.Add(missionOperation);
            }
            // Rewrites the whole mission file from the list, so the device's file matches memory,
            // including the newly added operation.
            WriteMissionFile();
        }

        /// <summary>
        /// Joins the raw configuration blocks in the dictionary's enumeration order and returns the
        /// CRC of the result through GetChecksumBytes. BinaryWriter.Write(byte[]) writes each array
        /// with no length prefix, so the blocks are simply placed end to end.
        /// </summary>
        private ushort CalculateConfigFileCRC(string strFilePath)
        {
            IConfigurationClient offlineConfigClient = new OffineConfigurationClient(strFilePath);
            Dictionary<ushort, byte[]> dictConfigaration = offlineConfigClient.Configurations.GetRawConfigurations();
            MemoryStream configData = new MemoryStream();
            BinaryWriter configWriter = new BinaryWriter(configData);
            foreach (byte[] config in dictConfigaration.Values.ToList())
            {
                //Write each config data into the memory stream
                configWriter.Write(config);
            }
            byte[] bytesConfigData = configData.ToArray();
            configWriter.Close();
            configData.Close();
            ushort CRC16 = CustomBitConverter.ToUInt16(GetChecksumBytes(bytesConfigData), 0);
            return CRC16;
        }

        /// <summary>
        /// Serializes the configuration data using the read-only and dynamic object index map and
        /// picks an identifier not in lstUsedFileIDsInBST. It writes a header carrying that
        /// identifier, the packet type, the data length and the device types, then writes the data,
        /// and returns the identifier for the mission command.
        /// </summary>
        private ushort UploadMissionRelatedConfigFileToBST(String strFilePath, byte[] arrActuatorTypes
            ,  Dictionary<ushort, Dictionary<ushort, List<UInt16>>> readOnly_Dynamic_File_Object_Index
            , BSTConfigurationHandlerSingleton.BSTPacketType bSTPacketType)
        {
            LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfiguraionHandler - UploadMissionRelatedConfigFileToBST (...)");

            IConfigurationClient offlineConfigClient = new OffineConfigurationClient(strFilePath);
            Dictionary<ushort, byte[]> dictConfigaration = offlineConfigClient.Configurations.GetRawConfigurations(readOnly_Dynamic_File_Object_Index);
            MemoryStream configData = new MemoryStream();
            BinaryWriter configWriter = new BinaryWriter(configData);
            foreach (byte[] config in dictConfigaration.Values.ToList())
            {
                //Write each config data into the memory stream
                configWriter.Write(config);
            }
            byte[] bytesConfigData = configData.ToArray();
            configWriter.Close();
            configData.Close();

            Random tempNumber = new Random();
            // Random.Next excludes its upper bound, so identifiers range from 1 to 99.
            ushort usIdentifier = (ushort)tempNumber.Next(1, 100);
            while (lstUsedFileIDsInBST.Contains(usIdentifier))
            {
                usIdentifier = (ushort)tempNumber.Next(1, 100);
            }

            CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            //Step 1 : Create the header information for file.
            BSTFileHeader bstFileHeader = new BSTFileHeader();
            bstFileHeader.usIdentifier = usIdentifier;
            bstFileHeader.bytePacketType = (byte)bSTPacketType;
            bstFileHeader.uiDataLength = (uint)bytesConfigData.Length;
            bstFileHeader.arrDeviceTypes = arrActuatorTypes;
            // A null type list is sent with a count of 0. Otherwise the count is the array length
            // cast to a byte.
            if (arrActuatorTypes == null)
            {
                bstFileHeader.byteNumActuatorTypes = 0;
            }
            else
            {
                bstFileHeader.byteNumActuatorTypes = (byte)arrActuatorTypes.Length;
            }
            byte[] bytesFileHeader = bstFileHeader.GetBytes();
            // The header object is written first and the data second, both through the shared
            // completion handler, so a failed header write throws before any data is sent.
            WriteObject writeHeaderObj = new WriteObject(BSTConstants.BST_HEADER_INFO, GlobalConstants.REQUESTER_ID, bytesFileHeader.Length, bytesFileHeader);
            writeHeaderObj.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(writeHeaderObj);

            //Step 2: Write the File Data
            WriteFile writeFile = new WriteFile(BSTConstants.BST_FILE_INFO, GlobalConstants.REQUESTER_ID, (int)bytesConfigData.Length, bytesConfigData);
            writeFile.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(writeFile);

            LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfiguraionHandler - UploadMissionRelatedConfigFileToBST (...)");
            return usIdentifier;
        }

        /// <summary>
        /// Performs the same header-then-data upload as UploadMissionRelatedConfigFileToBST. Here
        /// the identifier comes from the caller, taken from the support file name, no device types
        /// are sent, and the configuration data is taken from the parameterless
        /// GetRawConfigurations.
        /// </summary>
        private void UploadCustomMissionRelatedConfigFileToBST(String strFilePath, ushort fileID, BSTConfigurationHandlerSingleton.BSTPacketType bSTPacketType)
        {
            LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfiguraionHandler - UploadCustomMissionRelatedConfigFileToBST (...)");

            IConfigurationClient offlineConfigClient = new OffineConfigurationClient(strFilePath);
            Dictionary<ushort, byte[]> dictConfigaration = offlineConfigClient.Configurations.GetRawConfigurations();
            MemoryStream configData = new MemoryStream();
            BinaryWriter configWriter = new BinaryWriter(configData);
            foreach (byte[] config in dictConfigaration.Values.ToList())
            {
                //Write each config data into the memory stream
                configWriter.Write(config);
            }
            byte[] bytesConfigData = configData.ToArray();
            configWriter.Close();
            configData.Close();

            CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            //Step 1 : Create the header information for file.
            BSTFileHeader bstFileHeader = new BSTFileHeader();
            bstFileHeader.usIdentifier = fileID;
            bstFileHeader.bytePacketType = (byte)bSTPacketType;
            bstFileHeader.uiDataLength = (uint)bytesConfigData.Length;
            bstFileHeader.arrDeviceTypes = null;
            bstFileHeader.byteNumActuatorTypes = 0;
            
            byte[] bytesFileHeader = bstFileHeader.GetBytes();
            WriteObject writeHeaderObj = new WriteObject(BSTConstants.BST_HEADER_INFO, GlobalConstants.REQUESTER_ID, bytesFileHeader.Length, bytesFileHeader);
            writeHeaderObj.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(writeHeaderObj);

            //Step 2: Write the File Data
            WriteFile writeFile = new WriteFile(BSTConstants.BST_FILE_INFO, GlobalConstants.REQUESTER_ID, (int)bytesConfigData.Length, bytesConfigData);
            writeFile.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(writeFile);

            LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfiguraionHandler - UploadCustomMissionRelatedConfigFileToBST (...)");
        }

        /// <summary>
        /// Serializes every operation in list order by joining their GetBytes output, and sends the
        /// result as the whole mission file. An empty list instead sends the erase-specific-file
        /// index with a fixed two-byte value.
        /// </summary>
        private void WriteMissionFile()
        {
            LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfiguraionHandler - WriteMissionFile");
            CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            foreach (MissionOperation missionOperation in _lstDefinedMissionOperations)
            {
                writer.Write(missionOperation.GetBytes());
            }
            byte[] writeData = memoryStream.ToArray();
            if (writeData.Length == 0)
            {//For BST to create the mission file 
                WriteIndex writeClearIndex = new WriteIndex(BSTConstants.BST_ID, BSTConstants.INDEX_ERASE_SPECIFIC_FILE, (byte)2, new byte[] { 0xFF, 0xFE });
                writeClearIndex.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
                bluetoothCommunicationClient.ExecuteCommand(writeClearIndex);
            }
            else
            {
                WriteFile missionFileData = new WriteFile(BSTConstants.BST_MISSION_ID, GlobalConstants.REQUESTER_ID, (int)writeData.Length, writeData);
                missionFileData.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
                bluetoothCommunicationClient.ExecuteCommand(missionFileData);
            }
            // The writer and stream are closed after the send, which is fine because ToArray
            // already copied the data out.
            writer.Close();
            memoryStream.Close();
            LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfiguraionHandler - WriteMissionFile");
        }

        /// <summary>
        /// Keeps the caller's list itself as the new operation list, not a copy, so later
        /// AddOperation and RemoveOperation calls change that same list. The previous list is
        /// emptied before it is replaced.
        /// </summary>
        public void WriteMissionFile(List<MissionOperation> lstMissionOrder)
        {
            _lstDefinedMissionOperations.Clear();
            _lstDefinedMissionOperations = lstMissionOrder;
            WriteMissionFile();
        }

        /// <summary>
        /// Writes a prebuilt mission file from disk after uploading its support files. A support
        /// file name must have three dot-separated parts: a base name, "config" or "firmware" in
        /// any letter case, and four hex digits giving the file identifier. For example,
        /// "pump.config.00A1" uploads as a config file with identifier 0x00A1 (161). Names of
        /// another shape are logged and skipped, and any other type part is skipped without
        /// logging.
        /// </summary>
        public void WriteMissionFile(String binaryCustomMissionFilePath, string[] SupportedFilesPath)
        {
            LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfiguraionHandler - WriteMissionFile (...)");
            if (File.Exists(binaryCustomMissionFilePath))
            {
                CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;

                byte[] fileToBST = File.ReadAllBytes(binaryCustomMissionFilePath);
                // A missing or empty mission file sends nothing at all, support files included.
                if (fileToBST.Length > 0)
                {
                    if ((SupportedFilesPath != null) && (SupportedFilesPath.Length > 0))
                    {
                        foreach (String filePath in SupportedFilesPath)
                        {
                            if (File.Exists(filePath))
                            {
                                String[] filePathParts = Path.GetFileName(filePath).Split('.');
                                if (filePathParts.Length == 3 && filePathParts[2].Length == 4 && HexEncoding.InHexFormat(filePathParts[2]))
                                {
                                    ushort fileID = ushort.Parse(filePathParts[2], System.Globalization.NumberStyles.HexNumber);
                                    try
                                    {
                                        if (String.Compare(filePathParts[1], "config", true) == 0)
                                        {
                                            UploadCustomMissionRelatedConfigFileToBST(filePath, fileID, BSTConfigurationHandlerSingleton.BSTPacketType.CONFIG);
                                        }
                                        else if (String.Compare(filePathParts[1], "firmware", true) == 0)
                                        {
                                            UploadCustomMissionRelatedFirmwareFileToBST(filePath, fileID, BSTConfigurationHandlerSingleton.BSTPacketType.FIRMWARE_LANGUAGE);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogWriter.Write(LogWriter.Level.ERROR, String.Format(CommonAppResources.CUSTOM_MISSION_SUPPORT_FILE_UPLOAD_FAILED, filePath));
                                        // An upload failure is logged with the file name and
                                        // thrown again, so the mission file below is not written.
                                        throw ex;
                                    }
                                }
                                else
                                {
                                    LogWriter.Write(LogWriter.Level.ERROR, String.Format(CommonAppResources.CUSTOM_MISSION_SUPPORT_FILE_INVALID, filePath));
                                }
                            }
                        }
                    }

                    // The mission file is sent unchanged after all support files, so the
                    // identifiers taken from their names are already on the device.
                    WriteFile missionFileData = new WriteFile(BSTConstants.BST_MISSION_ID, GlobalConstants.REQUESTER_ID, (int)fileToBST.Length, fileToBST);
                    missionFileData.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
                    bluetoothCommunicationClient.ExecuteCommand(missionFileData);
                }
            }
            LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfiguraionHandler - WriteMissionFile (...)");
        }

        /// <summary>
        /// Finds the operation's position and keeps it in indexOfMission for a later re-add. It
        /// then deletes the operation's uploaded files from the device, drops its duplicate key,
        /// removes it from the list and rewrites the mission file. If newMissionOperation is
        /// already a defined key and passwordChanged is false, it returns after finding the
        /// position and changes nothing else.
        /// </summary>
        public void RemoveOperation(MissionOperation missionOperation, String newMissionOperation,bool passwordChanged)
        {
            LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfiguraionHandler - RemoveOperation (...)");
            indexOfMission = 0;
            foreach (MissionOperation definedOperation in _lstDefinedMissionOperations)
            {
                // Matching uses MissionOperation.Equals, and the counter stops at the first
                // operation that matches.
                if (definedOperation.Equals(missionOperation))
                {
                    break;
                }
                indexOfMission++;
            }
            if (missionOperation.ActuatorTypes != null)
            {
                if (_definedMissionIDSerialNumberCombinations.Contains(newMissionOperation)&& (!passwordChanged))
                {
                    return;
                }
            }
            else
            {
                if (_definedMissionIDSerialNumberCombinations.Contains(newMissionOperation) && (!passwordChanged))
                {
                    return;
                }
            }
            List<MissionCommand> missionCommands = missionOperation.Commands;
            foreach (MissionCommand command in missionCommands)
            {
                if (command is MissionCommands.UpdateFirmware)
                {
                    // Deletes each file the operation refers to by identifier. Commands of other
                    // kinds have no file on the device.
                    DeleteMissionRelatedFileFromBST(((MissionCommands.UpdateFirmware)command).FileID);
                }
                else if (command is MissionCommands.WriteFileToObjectID)
                {
                    DeleteMissionRelatedFileFromBST(((MissionCommands.WriteFileToObjectID)command).FileID);
                }
            }
            if (missionOperation.ActuatorTypes != null)
            {
                // Rebuilds the key in the same format used during parsing. Commands[0] is cast to
                // StartOperation, so the first command must be the start command, which is how
                // ParseMissionFile builds each operation.
                String checkCombo = String.Format(missionOperation.OperationID + ((MissionCommands.StartOperation)missionOperation.Commands[0]).SerialNumber + CustomBitConverter.ToString(missionOperation.ActuatorTypes));
                _definedMissionIDSerialNumberCombinations.Remove(checkCombo);
            }
            else
            {
                String checkCombo = String.Format(missionOperation.OperationID + ((MissionCommands.StartOperation)missionOperation.Commands[0]).SerialNumber);
                _definedMissionIDSerialNumberCombinations.Remove(checkCombo);
            }
            // Removes the operation at the position found above, then rewrites the mission file
            // without it.
            _lstDefinedMissionOperations.RemoveAt(indexOfMission);
            WriteMissionFile();
            LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfiguraionHandler - RemoveOperation (...)");
        }

        /// <summary>
        /// Performs the same header-then-data upload as the config upload and picks the identifier
        /// the same way, but sends the file's bytes unchanged.
        /// </summary>
        private ushort UploadMissionRelatedFirmwareFileToBST(String strFilePath, byte[] arrActuatorTypes, BSTConfigurationHandlerSingleton.BSTPacketType packetType)
        {
            LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfiguraionHandler - UploadMissionRelatedFirmwareFileToBST (...)");
            
            Random tempNumber = new Random();
            ushort usIdentifier = (ushort)tempNumber.Next(1, 100);
            while (lstUsedFileIDsInBST.Contains(usIdentifier))
            {
                usIdentifier = (ushort)tempNumber.Next(1, 100);
            }

            byte[] bytesConfigData = File.ReadAllBytes(strFilePath);
            CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            //Step 1 : Create the header information for file.
            BSTFileHeader bstFileHeader = new BSTFileHeader();
            bstFileHeader.usIdentifier = usIdentifier;
            bstFileHeader.bytePacketType = (byte)packetType;
            bstFileHeader.uiDataLength = (uint)bytesConfigData.Length;
            bstFileHeader.arrDeviceTypes = arrActuatorTypes;
            if (arrActuatorTypes == null)
            {
                bstFileHeader.byteNumActuatorTypes = 0;
            }
            else
            {
                bstFileHeader.byteNumActuatorTypes = (byte)arrActuatorTypes.Length;
            }
            byte[] bytesFileHeader = bstFileHeader.GetBytes();
            WriteObject writeHeaderObj = new WriteObject(BSTConstants.BST_HEADER_INFO, GlobalConstants.REQUESTER_ID, bytesFileHeader.Length, bytesFileHeader);
            writeHeaderObj.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(writeHeaderObj);

            //Step 2: Write the File Data
            WriteFile writeFile = new WriteFile(BSTConstants.BST_FILE_INFO, GlobalConstants.REQUESTER_ID, (int)bytesConfigData.Length, bytesConfigData);
            writeFile.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(writeFile);

            LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfiguraionHandler - UploadMissionRelatedFirmwareFileToBST (...)");
            return usIdentifier;
        }

        /// <summary>
        /// Performs the same upload as UploadMissionRelatedFirmwareFileToBST. The packet type is
        /// whatever the caller passes, which AddOperation sets to FIRMWARE_LANGUAGE.
        /// </summary>
        private ushort UploadMissionRelatedLanguageFileToBST(String strFilePath, byte[] arrActuatorTypes, BSTConfigurationHandlerSingleton.BSTPacketType packetType)
        {
            LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfiguraionHandler - UploadMissionRelatedLanguageFileToBST (...)");

            Random tempNumber = new Random();
            ushort usIdentifier = (ushort)tempNumber.Next(1, 100);
            while (lstUsedFileIDsInBST.Contains(usIdentifier))
            {
                usIdentifier = (ushort)tempNumber.Next(1, 100);
            }

            byte[] bytesConfigData = File.ReadAllBytes(strFilePath);
            CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            //Step 1 : Create the header information for file.
            BSTFileHeader bstFileHeader = new BSTFileHeader();
            bstFileHeader.usIdentifier = usIdentifier;
            bstFileHeader.bytePacketType = (byte)packetType;
            bstFileHeader.uiDataLength = (uint)bytesConfigData.Length;
            bstFileHeader.arrDeviceTypes = arrActuatorTypes;
            if (arrActuatorTypes == null)
            {
                bstFileHeader.byteNumActuatorTypes = 0;
            }
            else
            {
                bstFileHeader.byteNumActuatorTypes = (byte)arrActuatorTypes.Length;
            }

            byte[] bytesFileHeader = bstFileHeader.GetBytes();
            WriteObject writeHeaderObj = new WriteObject(BSTConstants.BST_HEADER_INFO, GlobalConstants.REQUESTER_ID, bytesFileHeader.Length, bytesFileHeader);
            writeHeaderObj.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(writeHeaderObj);

            //Step 2: Write the File Data
            WriteFile writeFile = new WriteFile(BSTConstants.BST_FILE_INFO, GlobalConstants.REQUESTER_ID, (int)bytesConfigData.Length, bytesConfigData);
            writeFile.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(writeFile);

            LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfiguraionHandler - UploadMissionRelatedLanguageFileToBST (...)");
            return usIdentifier;
        }

        /// <summary>
        /// Uploads the file bytes unchanged under the identifier given by the caller, with no
        /// device types in the header and nothing returned.
        /// </summary>
        private void UploadCustomMissionRelatedFirmwareFileToBST(String strFilePath, ushort fileID, BSTConfigurationHandlerSingleton.BSTPacketType packetType)
        {
            LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfiguraionHandler - UploadCustomMissionRelatedFirmwareFileToBST (...)");

            byte[] bytesConfigData = File.ReadAllBytes(strFilePath);
            CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            //Step 1 : Create the header information for file.
            BSTFileHeader bstFileHeader = new BSTFileHeader();
            bstFileHeader.usIdentifier = fileID;
            bstFileHeader.bytePacketType = (byte)packetType;
            bstFileHeader.uiDataLength = (uint)bytesConfigData.Length;
            bstFileHeader.arrDeviceTypes = null;
            bstFileHeader.byteNumActuatorTypes = 0;
            byte[] bytesFileHeader = bstFileHeader.GetBytes();
            WriteObject writeHeaderObj = new WriteObject(BSTConstants.BST_HEADER_INFO, GlobalConstants.REQUESTER_ID, bytesFileHeader.Length, bytesFileHeader);
            writeHeaderObj.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(writeHeaderObj);

            //Step 2: Write the File Data
            WriteFile writeFile = new WriteFile(BSTConstants.BST_FILE_INFO, GlobalConstants.REQUESTER_ID, (int)bytesConfigData.Length, bytesConfigData);
            writeFile.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(writeFile);

            LogWriter.Write(LogWriter.Level.APPLICATION, "OUT: BSTConfiguraionHandler - UploadCustomMissionRelatedFirmwareFileToBST (...)");
        }

        /// <summary>
        /// Erases one file by writing its identifier, encoded by CustomBitConverter.GetBytes, to
        /// the erase-specific-file index.
        /// </summary>
        private void DeleteMissionRelatedFileFromBST(ushort fileID)
        {
            CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;
            WriteIndex writeFileIDIndex = new WriteIndex(BSTConstants.BST_ID, BSTConstants.INDEX_ERASE_SPECIFIC_FILE, (byte)2, CustomBitConverter.GetBytes(fileID));
            writeFileIDIndex.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(writeFileIDIndex);
        }

        /// <summary>
        /// Reads the whole file and returns the CRC of its raw bytes, the same bytes the firmware
        /// and language uploads send.
        /// </summary>
        private ushort CalculateFileCRC(string strFilePath)
        {
            ushort CRC16 = CustomBitConverter.ToUInt16(GetChecksumBytes(File.ReadAllBytes(strFilePath)), 0);
            return CRC16;
        }

        /// <summary>
        /// Computes the CRC_Modbus value over the whole array and returns the 16-bit result as two
        /// bytes in BitConverter's platform byte order. The callers read those bytes back with
        /// CustomBitConverter.ToUInt16.
        /// </summary>
        private byte[] GetChecksumBytes(byte[] writeDataArray)
        {
            CRC_Modbus CRCmodbus = new CRC_Modbus();
            return (BitConverter.GetBytes((ushort)(CRCmodbus.CRC16(writeDataArray, writeDataArray.Length))));
        }
        #endregion // Public Member Methods

        #region Indexer

        /// <summary>
        /// Returns the BST meta datas associated with a particular device type
        /// </summary>
        /// <param name="deviceType">Device Type</param>
        /// <returns>BST Meta Data</returns>
        public BSTConfigMetaData this[byte deviceType]
        {
            // Returns null for a device type not seen in the last header read, because TryGetValue
            // leaves the out value null when the key is missing.
            get
            {
                LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfigurationHandler - Indexer");
                BSTConfigMetaData bstMetaData = null;
                _bstMetaDataMap.TryGetValue(deviceType, out bstMetaData);
                LogWriter.Write(LogWriter.Level.APPLICATION, "Out: BSTConfigurationHandler - Indexer");
                return bstMetaData;
            }
        }
        #endregion // Indexer

        /// <summary>
        /// Returns the raw running tick counter, the same value ReadBSTFileHeaders reads at its
        /// start, without converting it to seconds.
        /// </summary>
        public uint GetBstTimeStamp()
        {
            CommunicationClient bluetoothCommunicationClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            // Read the running tick counter. This will be subsequently used to calculate the mission start time stamp of each BST File Package
            ReadIndex tickCounterIndex = new ReadIndex(BSTConstants.DEVICETICK_OBJECTID, (byte)5, 0);
            tickCounterIndex.OnCmdCompleteEventHandler += new Interfaces.OnCmdComplete(command_OnCmdCompleteEventHandler);
            bluetoothCommunicationClient.ExecuteCommand(tickCounterIndex);
            uint bstElapsedTickCount = CustomBitConverter.ToUInt32(tickCounterIndex.IndexData, 0);
            return bstElapsedTickCount;
        }

        /// <summary>
        /// Appends the object to the ordered list and sets the map entry, replacing any entry
        /// already held for that device type, while the list keeps every object added.
        /// ReadBSTFileHeaders calls this only for types not yet mapped, so it adds one entry per
        /// type.
        /// </summary>
        internal void AddBSTConfigMetaData(BSTConfigMetaData bstConfigMetaData)
        {
            LogWriter.Write(LogWriter.Level.APPLICATION, "IN: BSTConfigurationHandler - AddBSTConfigMetaData");
            _bstMetaDataConfigList.Add(bstConfigMetaData);
            _bstMetaDataMap[bstConfigMetaData.DeviceType] = bstConfigMetaData;
            LogWriter.Write(LogWriter.Level.APPLICATION, "Out: BSTConfigurationHandler - AddBSTConfigMetaData");
        }

        #region Singleton Implementation
        private static BSTConfigurationHandlerSingleton _instance;
        public BSTConfigurationHandlerSingleton()
        {
        }
        /// <summary>
        /// Created on the first read of Instance and reused after that. The constructor is public,
        /// so other instances can also be created, each with its own lists and cache.
        /// </summary>
        public static BSTConfigurationHandlerSingleton Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BSTConfigurationHandlerSingleton();
                }
                return _instance;
            }
        }
        #endregion
    }
}
