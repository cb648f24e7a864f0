/*
 * Drives a firmware upload to a Bluetooth-connected device, and reads and caches firmware file
 * headers. UpdateFirmware runs a loop over FirmwareUpdateUploadStatus values. Each step calls a
 * private helper that builds a command, subscribes Command_OnCmdCompleteEventHandler and runs it
 * through the shared CommunicationManagerSingleton client. Helpers that report success read
 * boolWriteSuccess: they clear it before the command and the completion handler sets it, so these
 * steps must not overlap. Header checks go through GetFirmwareDetails, which validates, parses and
 * caches by file name. Progress reaches callers through OnFirmwareUpdateProgressEventHandler, and
 * AbortUpload stops the loop through shared fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.FirmwareManager
{
    using Resources = Dorrero.Resources;

    /// <summary>
    /// Picks the branches taken during an upload. Only CVA and BST are compared by name in this
    /// class, so IQ, ACT, SMU and OTHER all follow the general non-CVA, non-BST paths.
    /// </summary>
    public enum FirmwareDeviceType
    {
        CVA,
        BST,
        OTHER,
        // Spellings used by callers: IQ actuators, the default ACT, and SMU (no authentication).
        IQ,
        ACT,
        SMU
    };

    public class FirmwareManager
    {
        //Singleton
        private static FirmwareManager _instance = null;

        /// <summary>
        /// Packet size used for a CVA main board instead of asking the device, as ReadMaxPacketSize
        /// shows.
        /// </summary>
        private const int CVA_MAX_PACKET_SIZE = 2048;
        private const Byte CVA_TYPE1 = 0x0C;
        private const Byte CVA_TYPE2 = 0x0D;
        private const Byte ROM_TYPE = 0x0E;
        private const Byte BST_TYPE = 0x08;


        /// <summary>
        /// Loop-exit flag for UpdateFirmware, set by a failing or final step or by AbortUpload.
        /// </summary>
        private bool boolStateMachineCompleted = false;
        /// <summary>
        /// Result of the most recent command, cleared by each helper before it executes and set by
        /// Command_OnCmdCompleteEventHandler.
        /// </summary>
        private bool boolWriteSuccess = false;
        /// <summary>
        /// Current step of the upload. It is also the value UpdateFirmware returns, so after a
        /// failure it names the step that failed.
        /// </summary>
        private FirmwareUpdateUploadStatus _firmwareStatus;
        /// <summary>
        /// Cache of parsed headers keyed by the exact file name string; only files that passed
        /// IsValidFirmware are stored.
        /// </summary>
        private Dictionary<string, FirmwareDetails> _dictFirmware = new Dictionary<string, FirmwareDetails>();

        private FirmwareManager()
        {

        }


        public static FirmwareManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FirmwareManager();
                }
                return _instance;
            }
        }

        public Dictionary<string, FirmwareDetails> FirmwareCollection
        {
            get { return _dictFirmware; }
            set { _dictFirmware = value; }
        }

        /// <summary>
        /// Returns the DeviceName of every entry in listAvlblDevices, in list order; duplicates are
        /// kept.
        /// </summary>
        public List<string> GetDeviceListToUploadFirmware(string firmwareFileName, List<BluetoothDeviceInfo> listAvlblDevices)
        {
            BluetoothDeviceInfo[] devices = listAvlblDevices.ToArray();
            List<String> deviceCollection = new List<String>();
            foreach (BluetoothDeviceInfo device in devices)
            {
                deviceCollection.Add(device.DeviceName);
            }
            return deviceCollection;
        }

        /// <summary>
        /// A cached entry is returned without touching the disk, so a file changed after its first
        /// read still yields the old header. Invalid files are not cached and are revalidated on
        /// each call, returning null each time.
        /// </summary>
        public FirmwareDetails GetFirmwareDetails(string firmwareFileName)
        {
            if (_dictFirmware.ContainsKey(firmwareFileName))
            {
                return _dictFirmware[firmwareFileName];
            }
            else
            {
                if (IsValidFirmware(firmwareFileName))
                {
                    FirmwareDetails firmware = ParseFirmwareHeader(firmwareFileName);
                    _dictFirmware.Add(firmwareFileName, firmware);
                    return firmware;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Compares the parsed DeviceType with the requested type after trimming both and ignoring
        /// case, so " cva" matches "CVA"; an invalid or missing file gives false.
        /// </summary>
        public bool IsFirmwareCompatible(string firmwareFileName, string firmwareDeviceType)
        {
            bool ret = false;
            FirmwareDetails objFirmware = GetFirmwareDetails(firmwareFileName);
            if (objFirmware == null)
            {
                return ret;
            }
            else if (String.Compare(objFirmware.DeviceType.Trim(), firmwareDeviceType.Trim(), true) == 0)
            {
                ret = true;
            }
            return ret;
        }

        public FirmwareDetails OpenFirmware(string firmwareFileName)
        {
            return GetFirmwareDetails(firmwareFileName);
        }

        /// <summary>
        /// Runs the upload as a state machine and returns the last status: COMPLETED on success,
        /// otherwise the step that stopped it, or ERROR if AbortUpload ran last. The Bluetooth
        /// client is closed in the finally block on every exit.
        /// </summary>
        public FirmwareUpdateUploadStatus UpdateFirmware(string firmwareFileName, BluetoothDeviceInfo deviceName, ushort assetID, ushort firmwareFileID, FirmwareDeviceType firmwareDeviceType, bool isInBootloaderMode, byte bootLoaderDeviceTypeCode, Byte byteLevelLoginIndex, byte[] password, bool bFirmwareUpgrade_IsReconnectRequired, bool bFirmwareUpgrade_IsAuthenticationRequired )
        {
            BluetoothEndPoint remoteEndPoint;
            int iMaxPacketSize = 0;
            uint uiFileSize = 0;
            bool isMainBoard = false;
            try
            {
                LogWriter.Write(LogWriter.Level.Error, "In: Upload Firmware");
                // Reset here so an earlier run or abort does not end this run; an AbortUpload made
                // before this line has no effect on it.
                boolStateMachineCompleted = false;

                if (!File.Exists(firmwareFileName))
                {
                    LogWriter.Write(LogWriter.Level.Error, "Exception: Upload Firmware: FileNotFoundException");
                    throw new FileNotFoundException(Resources.CommonAppResources.FILE_NOT_FOUND, firmwareFileName);
                }

                FirmwareDetails objFirmware = GetFirmwareDetails(firmwareFileName);
                // Start state: BST always begins by confirming the bootloader. Other types skip
                // straight to the bootloader check if already in bootloader mode, and otherwise
                // start by reading the knob.
                if (firmwareDeviceType != FirmwareDeviceType.BST)
                {
                    if (isInBootloaderMode == true)
                    {
                        _firmwareStatus = FirmwareUpdateUploadStatus.DOWNLOAD_FIRMWARE;
                    }
                    else
                    {
                        _firmwareStatus = FirmwareUpdateUploadStatus.ENTER_BOOTLOADER;
                    }
                }
                else
                {
                    _firmwareStatus = FirmwareUpdateUploadStatus.CONFIRM_BOOTLOADER;
                }
                FileStream fileReader = null;
                // Opened only to read the length, which is later written to the device by
                // WriteFileSize.
                fileReader = new FileStream(firmwareFileName, FileMode.Open);
                uiFileSize = (uint)fileReader.Length;
                fileReader.Close();

                // The asset ID counts as the main board when it equals the first two bytes of
                // ACTUATOR_CONNECTION_OBJECT_ID read as a UInt16. This choice drives the wait
                // time, the packet size and the command kinds below.
                if(CustomBitConverter.ToUInt16( GlobalConstants.ACTUATOR_CONNECTION_OBJECT_ID , 0) == assetID)
                {
                    isMainBoard = true;
                }
                else
                {
                    isMainBoard = false;
                }

                // Normal order is ENTER_BOOTLOADER, CONFIRM_BOOTLOADER, optional CONNECT,
                // DOWNLOAD_FIRMWARE, UPLOAD, READ_MAX_PACKET_SIZE, DOWNLOAD_COMMAND,
                // UPLOAD_FIRMWARE, COMPLETED. Any failing step sets the exit flag and leaves
                // _firmwareStatus at that step.
                do
                {
                    switch (_firmwareStatus)
                    {
                        case FirmwareUpdateUploadStatus.ENTER_BOOTLOADER:
                            // Stays in this state until the read returns 0x03, polling again on
                            // each pass with no delay and raising a progress event each time.
                            if (CheckKnobPosition())
                            {
                                _firmwareStatus = FirmwareUpdateUploadStatus.CONFIRM_BOOTLOADER;
                            }
                            else
                            {
                                _firmwareStatus = FirmwareUpdateUploadStatus.ENTER_BOOTLOADER;
                            }
                            break;
                        case FirmwareUpdateUploadStatus.CONFIRM_BOOTLOADER:
                            // wait for status from actuator regarding accepting bootload request
                            if (EnterBootloader(firmwareFileID) == true)
                            {
                                // Wait after requesting the bootloader. For example, a main-board
                                // asset of an IQ or ACT device, or any BST, waits 25 s; a CVA main
                                // board or any non-main-board asset waits 5 s.
                                if ((firmwareDeviceType != FirmwareDeviceType.CVA && isMainBoard) || firmwareDeviceType == FirmwareDeviceType.BST)
                                {
                                    System.Threading.Thread.Sleep(25000);
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(5000);
                                }
                                // With reconnect required, the session is reopened before the
                                // bootloader check; otherwise the existing connection is reused.
                                if (bFirmwareUpgrade_IsReconnectRequired)
                                {
                                    _firmwareStatus = FirmwareUpdateUploadStatus.CONNECT;
                                }
                                else
                                {
                                    _firmwareStatus = FirmwareUpdateUploadStatus.DOWNLOAD_FIRMWARE;
                                }
                            }
                            else
                            {
                                boolStateMachineCompleted = true;
                            }
                            break;
                        case FirmwareUpdateUploadStatus.CONNECT:
                            // connect to again
                            ((BluetoothCommunicationClient)CommunicationManagerSingleton.Instance.CommunicationClient).Close();
                            // Reconnects to the same device address over the SerialPort service,
                            // then waits 2 s before checking Connected.
                            remoteEndPoint = new BluetoothEndPoint(deviceName.DeviceAddress, BluetoothService.SerialPort);
                            ((BluetoothCommunicationClient)CommunicationManagerSingleton.Instance.CommunicationClient).Connect(remoteEndPoint);
                            System.Threading.Thread.Sleep(2000);

                            if (((BluetoothCommunicationClient)CommunicationManagerSingleton.Instance.CommunicationClient).Connected)
                            {
                                // A failed login is only logged, and the machine still moves on to
                                // DOWNLOAD_FIRMWARE; a later step then fails if the device refuses
                                // the commands.
                                if( bFirmwareUpgrade_IsAuthenticationRequired )
                                {
                                    try
                                    {
                                        // Start a login session
                                        CommunicationManagerSingleton.Instance.AuthenticateActuator(byteLevelLoginIndex, password, new OnCmdComplete(Command_OnCmdCompleteEventHandler));
                                    }
                                    catch (Exception exceptions)
                                    {
                                        LogWriter.Write(LogWriter.Level.Error, exceptions.Message);
                                    }
                                }
                                _firmwareStatus = FirmwareUpdateUploadStatus.DOWNLOAD_FIRMWARE;                                   
                            }
                            else
                            {
                                boolStateMachineCompleted = true;
                            }
                            break;
                        case FirmwareUpdateUploadStatus.DOWNLOAD_FIRMWARE:
                            if (ConfirmBootloaderMode(firmwareDeviceType, assetID, bootLoaderDeviceTypeCode))
                            {
                                _firmwareStatus = FirmwareUpdateUploadStatus.UPLOAD;
                            }
                            else
                            {
                                boolStateMachineCompleted = true;
                            }
                            break;
                        case FirmwareUpdateUploadStatus.UPLOAD:
                            // The file size must be written before the packet size is read and the
                            // download command is issued, matching the order the device is driven
                            // through here.
                            if (WriteFileSize(uiFileSize, firmwareDeviceType, firmwareFileID, assetID))
                            {
                                _firmwareStatus = FirmwareUpdateUploadStatus.READ_MAX_PACKET_SIZE;
                            }
                            else
                            {
                                boolStateMachineCompleted = true;
                            }
                            break;

                        case FirmwareUpdateUploadStatus.READ_MAX_PACKET_SIZE:
                            if (ReadMaxPacketSize(ref iMaxPacketSize, firmwareDeviceType, firmwareFileID, isMainBoard))
                            {
                                _firmwareStatus = FirmwareUpdateUploadStatus.DOWNLOAD_COMMAND;
                            }
                            else
                            {
                                boolStateMachineCompleted = true;
                            }

                            break;
                        case FirmwareUpdateUploadStatus.DOWNLOAD_COMMAND:
                            if (IssueDownloadCommand(firmwareDeviceType, firmwareFileID, isMainBoard))
                            {
                                _firmwareStatus = FirmwareUpdateUploadStatus.UPLOAD_FIRMWARE;
                            }
                            else
                            {
                                boolStateMachineCompleted = true;
                            }
                            break;
                        case FirmwareUpdateUploadStatus.UPLOAD_FIRMWARE:
                            // Uses the packet size found in READ_MAX_PACKET_SIZE; both success and
                            // failure end the loop, and only success sets COMPLETED.
                            if (UploadFirmware(firmwareFileName, iMaxPacketSize, firmwareFileID))
                            {
                                _firmwareStatus = FirmwareUpdateUploadStatus.COMPLETED;
                                boolStateMachineCompleted = true;
                            }
                            else
                            {
                                boolStateMachineCompleted = true;
                            }

                            break;
                    }
                    // Raised once per pass with no command progress attached, so subscribers see
                    // each state change, including repeated ENTER_BOOTLOADER polls.
                    if (OnFirmwareUpdateProgressEventHandler != null)
                    {
                        FirmwareUpdateProgressEventArgs eventArgs = 
                            new FirmwareUpdateProgressEventArgs(_firmwareStatus, null);
                        OnFirmwareUpdateProgressEventHandler(this, eventArgs);
                        LogWriter.Write(LogWriter.Level.Error, String.Concat("Progress: Upload Firmware: ", eventArgs.Status));
                    }
                } while (boolStateMachineCompleted == false);
                LogWriter.Write(LogWriter.Level.Error, "Out: Upload Firmware");
                return _firmwareStatus;
            }
            catch (Exception exception)
            {
                LogWriter.Write(LogWriter.Level.Error, "Exception Block: Upload Firmware: " + exception.Message);
                // Logged and rethrown; the finally block still closes the client.
                throw exception;
            }
            finally
            {
                ((BluetoothCommunicationClient)CommunicationManagerSingleton.Instance.CommunicationClient).Close();
            }
        }

        private bool CheckKnobPosition()
        {  
                // Reads one byte at offset 0 of the fixed index { 0x01, 0x62 }. The result depends
                // only on the returned byte, not on boolWriteSuccess.
                var iCommand = new ReadIndex(new byte[] { 0x01, 0x62 }, 0, 1);
                iCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(iCommand);
                if (iCommand.IndexData[0] == 0x03)
                    return true;
                return false;
        }

        /// <summary>
        /// Reads the device's reply from the asset ID object to decide whether it is in bootloader
        /// mode, using a different read and test per device type.
        /// </summary>
        private bool ConfirmBootloaderMode(FirmwareDeviceType firmwareDeviceType, ushort assetID, byte bootLoaderDeviceTypeCode)
        {
            bool ret = false;
            //For CVA Only
            if ((firmwareDeviceType == FirmwareDeviceType.CVA) && assetID  == CustomBitConverter.ToUInt16( GlobalConstants.ACTUATOR_CONNECTION_OBJECT_ID , 0))
            {
                var iCommand = new ReadBlock(CustomBitConverter.GetBytes(assetID), 0, 10);
                iCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(iCommand);
                if( iCommand.BlockData[0] ==  bootLoaderDeviceTypeCode)
                {
                    ret = true;
                }
                else
                {
                    ret =false;
                }
            }
            else if (firmwareDeviceType == FirmwareDeviceType.BST)
            {
                var iCommand = new ReadIndex(CustomBitConverter.GetBytes(assetID), 0, 1);
                iCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(iCommand);
                // BST ignores bootLoaderDeviceTypeCode and accepts any nonzero low seven bits; for
                // example 0x80 gives 0 and fails, while 0x81 gives 1 and passes.
                if ((iCommand.IndexData[0] & 0x7F) > 0)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }

            else
            {
                // All other types, and CVA on a non-main-board asset, compare one index byte with
                // bootLoaderDeviceTypeCode.
                var iCommand = new ReadIndex(CustomBitConverter.GetBytes(assetID), 0, 1);
                iCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(iCommand);
                if (iCommand.IndexData[0] == bootLoaderDeviceTypeCode)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes the two-byte value { 0xAA, 0x55 } at offset 0 of the firmware file object. It
        /// returns true on every path, even when the command throws, so the caller always moves on
        /// to its wait.
        /// </summary>
        private bool EnterBootloader(ushort firmwareFileID)
        {
            try
            {
                boolWriteSuccess = false;
                var writeindex = new WriteIndex(CustomBitConverter.GetBytes(firmwareFileID), 0, 2, new byte[2] { 0xAA, 0x55});//byte[] value -> {0xAA,0x55}
                writeindex.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(writeindex);
                return true;
            }
            catch (Exception)
            {
            }
            return true;
        }
        /// <summary>
        /// Writes { 0x55, 0xAA } at offset 0 of the firmware file object and returns the completion
        /// handler's result.
        /// </summary>
        private bool IssueDownloadCommand(FirmwareDeviceType firmwareDeviceType, ushort firmwareFileID, bool isMainBoard)
        {
            boolWriteSuccess = false;
            //For the CVA main board only
            if (firmwareDeviceType == FirmwareDeviceType.CVA &&  isMainBoard == true)
            {
                var writevalue = new WriteValue(
                    CustomBitConverter.GetBytes(firmwareFileID),
                    0,
                    2,
                    new byte[] {
                        0x55,
                        0xaa}
                    );
                writevalue.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(writevalue);
            }
            else
            {
                var writeindex = new WriteIndex(
                    CustomBitConverter.GetBytes(firmwareFileID),
                    0,
                    2,
                    new byte[] {
                        0x55,
                        0xaa}
                    );
                writeindex.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(writeindex);
            }
            return boolWriteSuccess;
        }
        /// <summary>
        /// Checks the fixed header layout. It reads a 5-byte key, a 3-byte separator, a 4-byte
        /// customer code, a 3-byte separator and 49 bytes of manufacture info. Only the two
        /// separators are tested, and each must be " - " or "_-_".
        /// </summary>
        public bool IsValidFirmware(string firmwareFileName)
        {
            bool bRet = true;
            FileStream fileStream = null;
            BinaryReader binaryReader = null;
            try
            {
                if (File.Exists(firmwareFileName))
                {
                    fileStream = new FileStream(firmwareFileName, FileMode.Open);
                    binaryReader = new BinaryReader(fileStream);
                    string binaryKey = Encoding.ASCII.GetString(binaryReader.ReadBytes(5));
                    string binarySeparator = Encoding.ASCII.GetString(binaryReader.ReadBytes(3));
                    string binaryCustomerCode = Encoding.ASCII.GetString(binaryReader.ReadBytes(4));
                    string binaryCustomerSeparator = Encoding.ASCII.GetString(binaryReader.ReadBytes(3));
                    string binaryManufactureInfo = Encoding.ASCII.GetString(binaryReader.ReadBytes(49));

                    // A file shorter than the header yields short strings from ReadBytes, which
                    // cannot equal a 3-character separator, so it fails here rather than throwing.
                    if ((binarySeparator != " - ") && (binarySeparator != "_-_"))
                    {
                        bRet = false;
                    }
                    if ((binaryCustomerSeparator != " - ") && (binaryCustomerSeparator != "_-_"))
                    {
                        bRet = false;
                    }
                }
                else
                {
                    bRet = false;
                }
            }
            catch (UnauthorizedAccessException)
            {
                throw;
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                bRet = false;
            }
            finally
            {
                if (binaryReader != null)
                {
                    binaryReader.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Reads the same leading fields as IsValidFirmware but splits the rest differently. After
        /// the customer separator come 5 bytes of manufacture info, a 3-byte separator and an
        /// 8-byte version, so the version sits at bytes 23 to 30. The key, customer code,
        /// manufacture info and version go to FirmwareDetails; the manufacture separator is read
        /// but not checked.
        /// </summary>
        private FirmwareDetails ParseFirmwareHeader(string firmwareFileName)
        {
            FileStream fileStream = null;
            BinaryReader binaryReader = null;
            try
            {
                fileStream = new FileStream(firmwareFileName, FileMode.Open);
                binaryReader = new BinaryReader(fileStream);
                string binaryKey = Encoding.ASCII.GetString(binaryReader.ReadBytes(5));
                string binarySeparator = Encoding.ASCII.GetString(binaryReader.ReadBytes(3));
                string binaryCustomerCode = Encoding.ASCII.GetString(binaryReader.ReadBytes(4));
                string binaryCustomerSeparator = Encoding.ASCII.GetString(binaryReader.ReadBytes(3));
                string binaryManufactureInfo = Encoding.ASCII.GetString(binaryReader.ReadBytes(5));
                string binaryManufactureSeparator = Encoding.ASCII.GetString(binaryReader.ReadBytes(3));
                string binaryFirmwareVersion = Encoding.ASCII.GetString(binaryReader.ReadBytes(8));

                FirmwareDetails firmware = new FirmwareDetails(firmwareFileName, binaryKey, binaryCustomerCode, binaryManufactureInfo, binaryFirmwareVersion);
                return firmware;
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                throw exception;
            }
            finally
            {
                if (binaryReader != null)
                {
                    binaryReader.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Always returns true; the size is passed back through the ref parameter.
        /// </summary>
        private bool ReadMaxPacketSize(ref int iMaxPacketSize, FirmwareDeviceType firmwareDeviceType, ushort firmwareFileID, bool isMainBoard)
        {
            //For the CVA main board only
            if (firmwareDeviceType == FirmwareDeviceType.CVA && isMainBoard == true)
            {
                iMaxPacketSize = CVA_MAX_PACKET_SIZE;
            }
            else
            {
                // Reads 4 bytes at offset 2 of the firmware file object, most significant byte
                // first.
                var iCommand = new ReadIndex(
                    CustomBitConverter.GetBytes(firmwareFileID),
                    2,
                    4,
                    true);
                iCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
                CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(iCommand);
                // Reversed before BitConverter, which reads little-endian on the usual platforms.
                // For example, received 00 00 08 00 becomes 00 08 00 00 and decodes to 0x800 =
                // 2048.
                Array.Reverse(iCommand.IndexData);
                iMaxPacketSize = BitConverter.ToInt32(iCommand.IndexData, 0);

                // For a non-main-board asset, the device's value is capped at the client's
                // BufferSize; a main board keeps whatever the device reported.
                if ((!isMainBoard) && (iMaxPacketSize > CommunicationManagerSingleton.Instance.CommunicationClient.BufferSize))
                {
                    iMaxPacketSize = CommunicationManagerSingleton.Instance.CommunicationClient.BufferSize;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the whole file into memory and sends it as one WriteFirmware command split into
        /// packets of the given size. Progress events are relayed while it runs, and the result
        /// comes from the completion handler.
        /// </summary>
        private bool UploadFirmware(string firmFileName, int uiMaxPacketSize, ushort firmwareFileID)
        {
            boolWriteSuccess = false;

            FileStream fileReader;
            BinaryReader binaryReader;

            fileReader = new FileStream(firmFileName, FileMode.Open);
            binaryReader = new BinaryReader(fileReader);

            byte[] firmwareFile;
            firmwareFile = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);

            binaryReader.Close();
            fileReader.Close();


            var firmware = new WriteFirmware(CustomBitConverter.GetBytes(firmwareFileID), firmwareFile.Length, firmwareFile, uiMaxPacketSize);
            firmware.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
            firmware.OnCmdProgressEventHandler += new OnCmdProgress(firmware_OnCmdProgressEventHandler);
            CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(firmware);
            return boolWriteSuccess;
        }

        /// <summary>
        /// Repackages the command's progress as an UPLOAD_FIRMWARE progress event so callers can
        /// track packet transfer.
        /// </summary>
        void firmware_OnCmdProgressEventHandler(object sender, CmdProgressEventArgs e)
        {
            if ( OnFirmwareUpdateProgressEventHandler != null )
            {
                FirmwareUpdateProgressEventArgs eventArgs = new FirmwareUpdateProgressEventArgs(FirmwareUpdateUploadStatus.UPLOAD_FIRMWARE, e);
                OnFirmwareUpdateProgressEventHandler(this, eventArgs);
                LogWriter.Write(LogWriter.Level.Error, String.Concat("Progress: Upload Firmware: ", FirmwareUpdateUploadStatus.UPLOAD_FIRMWARE));
            }
        }

        public event OnFirmwareUpdateProgress OnFirmwareUpdateProgressEventHandler;

        /// <summary>
        /// Shared completion callback for every command here. It unsubscribes itself from the
        /// sender, so each subscription fires at most once per command.
        /// </summary>
        private void Command_OnCmdCompleteEventHandler(object sender, CmdEventArgs e)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Error, "IN: FirmwareManager - Command_OnCmdCompleteEventHandler(...)");

                ((CommandBase)sender).OnCmdCompleteEventHandler -= new OnCmdComplete(Command_OnCmdCompleteEventHandler);

                string message = string.Format("Command completion call. Result : {0}, ErrorCode : {1}.", e.Result, e.ErrorCode);
                LogWriter.Write(LogWriter.Level.Error, message);

                //Check for the return code here.
                if  (e.Result != CmdResult.PASSED)
                {
                    // Device busy, unknown error, port timeout and write failure throw
                    // CommandFailedException before the flag is set, so boolWriteSuccess keeps the
                    // false value its helper set. Any other non-PASSED result falls through
                    // without throwing.
                    switch (e.Result)
                    {
                        case CmdResult.FAILED_DEVICE_BUSY:
                            throw new Interfaces.CommandFailedException(string.Format(Resources.CommonAppResources.COMMAND_FAILURE, "Device Busy"), null);
                        case CmdResult.FAILED_UNKNOWN:
                            throw new Interfaces.CommandFailedException(string.Format(Resources.CommonAppResources.COMMAND_FAILURE, string.Format("Unknown Error [Code : {0}]", (int)e.ErrorCode)), null);
                        case CmdResult.FAILED_COM_PORT_TIMEOUT:
                            throw new Interfaces.CommandFailedException(string.Format(Resources.CommonAppResources.COMMAND_FAILURE, "Communication channel timeout"), null);
                        case CmdResult.FAILED_WRITING:
                            throw new Interfaces.CommandFailedException(string.Format(Resources.CommonAppResources.COMMAND_FAILURE, "Communication failed."), e.Result);
                    }
                }
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Error, "OUT: FirmwareManager - Command_OnCmdCompleteEventHandler(...)");
            }

            // Success needs both PASSED and NO_ERROR; a PASSED result that carries an error code
            // still counts as failure.
            if (e.Result == CmdResult.PASSED && e.ErrorCode == ErrorCode.NO_ERROR)
            {
                boolWriteSuccess = true;
            }
            else
            {
                boolWriteSuccess = false;
            }
        }

        /// <summary>
        /// Sends the file size as 4 big-endian bytes at offset 1 of the firmware file object and
        /// returns the completion handler's result.
        /// </summary>
        private bool WriteFileSize(uint uiFileSize, FirmwareDeviceType firmwareDeviceType, ushort firmwareFileID, ushort assetID)
        {
            boolWriteSuccess = false;
            // On a little-endian machine, a size of 0x00012345 gives 45 23 01 00, and the reversal
            // makes it 00 01 23 45.
            byte[] value = BitConverter.GetBytes(uiFileSize);
            Array.Reverse(value);

            WriteIndex writeindex = null;

            // Non-CVA types use length 4 with the last flag false. A CVA main board uses length 5
            // and any other CVA asset uses length 4, both with the flag true.
            if (firmwareDeviceType != FirmwareDeviceType.CVA)
            {
                writeindex = new WriteIndex(CustomBitConverter.GetBytes(firmwareFileID), 1, 4, value, false);
            }
            else
            {
                if (CustomBitConverter.ToUInt16( GlobalConstants.ACTUATOR_CONNECTION_OBJECT_ID , 0) == assetID)
                {
                    writeindex = new WriteIndex(CustomBitConverter.GetBytes(firmwareFileID), 1, 5, value, true);
                }
                else
                {
                    writeindex = new WriteIndex(CustomBitConverter.GetBytes(firmwareFileID), 1, 4, value, true);
                }
            }
            writeindex.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);
            CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(writeindex);
            return boolWriteSuccess;
        }
        /// <summary>
        /// Asks a running UpdateFirmware to stop; the loop ends after its current step. That step
        /// can still overwrite _firmwareStatus before the method returns it.
        /// </summary>
        public void AbortUpload()
        {
            boolStateMachineCompleted = true;
            _firmwareStatus = FirmwareUpdateUploadStatus.ERROR;
        }
    }
}
