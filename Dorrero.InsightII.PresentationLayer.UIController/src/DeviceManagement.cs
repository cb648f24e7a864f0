/*
 * Manages a Bluetooth link to Dorrero devices through the shared CommunicationManagerSingleton,
 * then sends read and write commands over it for login, password changes, asset IDs, calibration
 * and flash maintenance. SetCommunicationType must set the medium to Bluetooth before any connect,
 * disconnect, discovery or adapter query, because each of those checks the medium and casts the
 * shared client to BluetoothCommunicationClient. Every device command follows one pattern: build a
 * ReadIndex, ReadBlock or WriteIndex, attach Command_OnCmdCompleteEventHandler, call
 * ExecuteCommand, then read IndexData or BlockData. DiscoverDorreroDevices filters scan results by
 * a three-character name prefix, using names remembered from earlier scans. It keeps those names
 * in an encrypted "address,name" history file under the UserData directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.Interfaces;
using Dorrero.Resources;
using Dorrero.InsightII.CommunicationManager.Commands;
using System.Threading;
using Dorrero.InsightII.EventLogControls;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Dorrero.InsightII.PresentationLayer.UIController
{
    /// <summary>
    /// Holds no connection of its own: every method reaches the device through
    /// CommunicationManagerSingleton.Instance, so all instances share one medium and one client.
    /// </summary>
    public class DeviceManagement
    {
        // dictionary repository for device devices which are browsed and connect recently
        private Dictionary<string, string> _historyDiscoveredDeviceDevices = null;

        /// <summary>
        /// These are three-character name prefixes accepted by DiscoverDorreroDevices in addition
        /// to CommonAppResources.BST_NAME. While this list is empty, only the BST_NAME prefix
        /// passes the filter.
        /// </summary>
        private List<string> _availableDeviceTypes = new List<string>();

        /// <summary>
        /// Passphrase from which EncryptFile and DecryptFile derive both the AES key and the IV;
        /// changing it makes an existing history file fail to decrypt, and
        /// ReadDiscovereDevicesHistoryFile then deletes it.
        /// </summary>
        private string _encryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
        
        /// <summary>
        /// This methods will set the communication type which needs to be used before starting the discovery of the devices
        /// </summary>
        /// <param name="commType">Defines the type of communication to be used</param>
        public void SetCommunicationType(CommunicationType commType)
        {
            // The medium is stored on the singleton rather than on this instance, so it affects
            // every DeviceManagement object and any other user of the singleton.
            try
            {
                LogWriter.Write(LogWriter.Level.Normal, "In: SetCommunicationType");

                CommunicationManagerSingleton _cmsingleton = CommunicationManagerSingleton.Instance;
                _cmsingleton.CommunicationMedium = commType;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Normal, "Out: SetCommunicationType");
            }
        }

        /// <summary>
        /// Replaces the extra prefix filter that DiscoverDorreroDevices applies. The List
        /// constructor copies the items, so later changes to the caller's collection do not change
        /// the filter. Matching with Contains is case-sensitive, unlike the BST_NAME check.
        /// </summary>
        public void SetAvailableDeviceTypes(ICollection<String> deviceTypes)
        {
            if (deviceTypes == null)
            {
                throw new ArgumentNullException("deviceTypes");
            }

            // An empty collection is accepted and leaves only the BST_NAME prefix in effect.
            _availableDeviceTypes = new List<String>(deviceTypes);
        }

        /// <summary>
        /// This method is used to connect with an actuator device with the provided device info.
        /// </summary>
        /// <param name="deviceInfo">Device to connect with</param>
        public bool ConnectDevice(BluetoothDeviceInfo deviceInfo)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Normal, "In: ConnectDevice");

                bool _success = false;

                CommunicationManagerSingleton _cmsingleton = CommunicationManagerSingleton.Instance;

                // Any medium other than Bluetooth throws here, and the general catch below wraps
                // that exception in BLUETOOTH_CONNECT_FAILED.
                if (_cmsingleton.CommunicationMedium == CommunicationType.Bluetooth)
                {
                    // Connects to the device's serial-port service on the given address; the cast
                    // below throws InvalidCastException if the singleton holds a different client
                    // type.
                    BluetoothEndPoint btEndPoint = new BluetoothEndPoint(
                        deviceInfo.DeviceAddress, BluetoothService.SerialPort);

                    ((BluetoothCommunicationClient)_cmsingleton.CommunicationClient).Connect(btEndPoint);

                    // Connected is sampled once, two seconds after Connect returns, so a link that
                    // is not up by then is reported as false rather than as an exception.
                    Thread.Sleep(2000);

                    _success = ((BluetoothCommunicationClient)_cmsingleton.CommunicationClient).Connected;
                }
                else
                {
                    throw new Exception(CommonAppResources.COMMUNICATION_TYPE_NOT_SUPPORTED);
                }

                return _success;
            }
            catch (PlatformNotSupportedException)
            {
                // PlatformNotSupportedException and ConnectionFailedException reach the caller
                // unwrapped, so the UI can tell them apart. Every other failure is logged and
                // wrapped below.
                throw;
            }
            catch (ConnectionFailedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogWriter.Write(LogWriter.Level.Error, ex.Message);
                throw new Exception(CommonAppResources.BLUETOOTH_CONNECT_FAILED, ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Normal, "OUT: ConnectDevice");
            }
        }

        /// <summary>
        /// Disconnects the device with the given device name
        /// </summary>
        /// <param name="deviceName">Name of the device to be connected</param>
        public bool DisconnectDevice(string deviceName)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Normal, "In: DisconnectDevice");

                CommunicationManagerSingleton _cmsingleton = CommunicationManagerSingleton.Instance;

                // Closes the one client held by the singleton, whatever device it is connected to;
                // true is returned only when Close does not throw.
                if (_cmsingleton.CommunicationMedium == CommunicationType.Bluetooth)
                {
                    ((BluetoothCommunicationClient)_cmsingleton.CommunicationClient).Close();
                }
                else
                {
                    throw new Exception(CommonAppResources.COMMUNICATION_TYPE_NOT_SUPPORTED);
                }

                return true;
            }
            catch (Exception ex)
            {
                // The unsupported-medium exception thrown above is also caught here and rethrown
                // as BLUETOOTH_DISCONNECT_FAILED.
                LogWriter.Write(ex);
                throw new Exception(CommonAppResources.BLUETOOTH_DISCONNECT_FAILED, ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Normal, "OUT: DisconnectDevice");
            }
        }

        /// <summary>
        /// This method is used to check the status of the Adapter device connection
        /// </summary>
        public bool IsAdapterConnected
        {
            get
            {
                LogWriter.Write(LogWriter.Level.Normal, "In: IsAdapterConnected");

                // This getter logs and may throw InvalidCastException or the unsupported-medium
                // exception, so reading the property is not free of side effects.
                CommunicationManagerSingleton _cmsingleton = CommunicationManagerSingleton.Instance;

                if (_cmsingleton.CommunicationMedium == CommunicationType.Bluetooth)
                {
                    //Cast Client (to allow comms thread to disconnect client if adapter removed from PC)
                    BluetoothCommunicationClient bluetoothCommClient = (BluetoothCommunicationClient)_cmsingleton.CommunicationClient;

                    // The value comes from the client at each read and is not cached.
                    bool adapterConnected = bluetoothCommClient.IsAdapterConnected;

                    LogWriter.Write(LogWriter.Level.Normal, "In: IsAdapterConnected - Path1");
                    return adapterConnected;
                }
                else
                {
                    LogWriter.Write(LogWriter.Level.Normal, "In: IsAdapterConnected - Path2");
                    throw new Exception(CommonAppResources.COMMUNICATION_TYPE_NOT_SUPPORTED);
                }
            }
        }
        
        /// <summary>
        /// This method is used to Discover devices in the network.
        /// </summary>
        public BluetoothDeviceInfo[] DiscoverDevices()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Normal, "In: DiscoverDevices");

                CommunicationManagerSingleton _cmsingleton = CommunicationManagerSingleton.Instance;
                
                // Unlike ConnectDevice, this method has no finally block; the Out messages are
                // logged on each branch before it returns or throws.
                if (_cmsingleton.CommunicationMedium == CommunicationType.Bluetooth)
                {
                    //Cast Client
                    BluetoothCommunicationClient bluetoothCommClient = (BluetoothCommunicationClient)_cmsingleton.CommunicationClient;

                    // The raw scan result is returned unfiltered; DiscoverDorreroDevices builds on
                    // it.
                    BluetoothDeviceInfo[] discoveredDevices = bluetoothCommClient.DiscoverDevices();

                    LogWriter.Write(LogWriter.Level.Normal, "Out: DiscoverDevices -- Path1 ");
                    return discoveredDevices;
                }
                else
                {
                    LogWriter.Write(LogWriter.Level.Normal, "Out: DiscoverDevices -- Path2 ");
                    throw new Exception(CommonAppResources.COMMUNICATION_TYPE_NOT_SUPPORTED);
                }
            }
            catch (PlatformNotSupportedException ex)
            {
                // Only PlatformNotSupportedException is rethrown as is; every other failure,
                // including the unsupported medium, becomes BLUETOOTH_DISCOVER_DEVICES_FAILED.
                LogWriter.Write(LogWriter.Level.Error, ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                LogWriter.Write(LogWriter.Level.Error, ex.Message);
                throw new Exception(CommonAppResources.BLUETOOTH_DISCOVER_DEVICES_FAILED, ex);
            }
        }

        /// <summary>
        /// Runs a scan, fixes each device name from the history file, keeps devices whose name
        /// starts with BST_NAME (case-insensitive) or with a prefix set through
        /// SetAvailableDeviceTypes, and writes the kept devices back to history. A null or empty
        /// scan is returned as is, and the history file is left untouched.
        /// </summary>
        public BluetoothDeviceInfo[] DiscoverDorreroDevices()
        {
            BluetoothDeviceInfo[] allDesvices = DiscoverDevices();
            if (allDesvices != null && allDesvices.Length > 0)
            {
                LogWriter.Write(LogWriter.Level.Normal,
                                String.Format("Total general devices discovered {0}", allDesvices.Length));

                List<BluetoothDeviceInfo> filteredDevices = new List<BluetoothDeviceInfo>();

                // Reloading the history at each scan means the file is decrypted and re-encrypted
                // once here and rewritten after filtering.
                _historyDiscoveredDeviceDevices = ReadDiscovereDevicesHistoryFile();

                foreach (BluetoothDeviceInfo deviceinfo in allDesvices)
                {
                    LogWriter.Write(LogWriter.Level.Normal,
                                    String.Format("Device Name:'{0}'  Device Address: '{1}'", deviceinfo.DeviceName, deviceinfo.DeviceAddress));

                    // Removing the colons lets a name that is only the device address be compared
                    // with DeviceAddress.ToString() below. For example, a name "00:11:22:33:44:55"
                    // becomes "001122334455", which matches only if the address formats without
                    // separators.
                    string []splitter=deviceinfo.DeviceName.Split(':');

                    var devicename = new StringBuilder();

                    foreach (string s in splitter)
                    {
                        devicename.Append(s);
                    }

                    LogWriter.Write(LogWriter.Level.Normal, "Trying to fetch BT Device Name from previously discovered devices...");

                    // A remembered name is used when the received name is just the address, or
                    // when it is shorter than the remembered one. When the received name is
                    // longer, it is kept and only logged.
                    if (_historyDiscoveredDeviceDevices.ContainsKey(deviceinfo.DeviceAddress.ToString()))
                    {
                        string newdevicename = _historyDiscoveredDeviceDevices[deviceinfo.DeviceAddress.ToString()];

                        if (String.Compare(devicename.ToString(), deviceinfo.DeviceAddress.ToString()) == 0)
                        {
                            deviceinfo.DeviceName = newdevicename;
                        }
                        else if (deviceinfo.DeviceName.Length > newdevicename.Length)
                        {
                            LogWriter.Write(LogWriter.Level.Normal,
                                            String.Format("Received Device Name  '{0}' is longer than History Name '{1}'",deviceinfo.DeviceName,newdevicename));
                        }
                        else if (deviceinfo.DeviceName.Length < newdevicename.Length)
                        {
                            LogWriter.Write(LogWriter.Level.Normal,
                                            String.Format("History Name  '{0}' is longer than Received Device Name '{1}'",newdevicename, deviceinfo.DeviceName));
                            // For example, a received name "BST" with history name "BST-Valve7" is
                            // replaced, because 3 characters is fewer than 10.
                            deviceinfo.DeviceName = newdevicename;
                        }

                        // The entry is taken out of the history whether or not the device passes
                        // the filter. Only devices that pass are added back, so a remembered
                        // device that now fails the filter is dropped from the file.
                        _historyDiscoveredDeviceDevices.Remove(deviceinfo.DeviceAddress.ToString());

                        LogWriter.Write(LogWriter.Level.Normal,
                                        String.Format("BT Device name found in Previously Discovered Devices :{0} ", deviceinfo.DeviceName));

                    }

                    // Names shorter than three characters have no prefix to test and are never
                    // returned.
                    if (deviceinfo.DeviceName.Length < 3)
                    {
                        LogWriter.Write(LogWriter.Level.Normal,
                                            String.Format("Device:{0} is skipped. Reason DeviceName is ",deviceinfo.DeviceName));

                        continue;
                    }

                    string identifier = deviceinfo.DeviceName.Substring(0, 3);

                    LogWriter.Write(LogWriter.Level.Normal,
                                            String.Format("Identifier:{0}",identifier));

                    // The BST_NAME comparison ignores case, while the extra device types must
                    // match exactly; "bst…" passes the first test, but a lower-case variant of
                    // another prefix does not.
                    if (identifier.Equals(CommonAppResources.BST_NAME, StringComparison.InvariantCultureIgnoreCase)
                        || _availableDeviceTypes.Contains(identifier))
                    {
                        LogWriter.Write(LogWriter.Level.Normal,
                                        "Device added in the Filtered List");

                        filteredDevices.Add(deviceinfo);
                    }
                }

                // Dictionary.Add throws ArgumentException if two kept devices report the same
                // address.
                Dictionary<string, string> currentDiscoveredDevicesList = new Dictionary<string, string>(); 

                foreach (BluetoothDeviceInfo deviceinfo in filteredDevices)
                {
                    currentDiscoveredDevicesList.Add(deviceinfo.DeviceAddress.ToString(), deviceinfo.DeviceName);
                }

                // Needs _historyDiscoveredDeviceDevices to be non-null; it was set by
                // ReadDiscovereDevicesHistoryFile earlier in this method.
                UpdateDiscovereDevicesHistoryFile(currentDiscoveredDevicesList);

                LogWriter.Write(LogWriter.Level.Normal,
                                        "No of filtered Devices:" + filteredDevices.Count);

                return filteredDevices.ToArray();
            }

            LogWriter.Write(LogWriter.Level.Normal,
                            "No Devices are discovered");
            
            // Reached only when the scan returned null or no devices, so this returns that same
            // null or empty array.
            return allDesvices;
        }

        /// <summary>
        /// This method will convert the given login level to proper byte.
        /// </summary>
        /// <param name="loginLevel">Login Level</param>
        public byte GetByteLevelIndexFromLoginLevel(LoginLevel loginLevel)
        {
            // Levels not listed below, including Developer, keep the value 0x00.
            byte byteLevelIndex = 0x00;

            switch (loginLevel)
            {
                case LoginLevel.Operator:
                    #region Operator

                    byteLevelIndex = 0x06;
                    
                    break;
                    #endregion Operator

                case LoginLevel.Engineer:
                    #region Engineer

                    byteLevelIndex = 0x07;

                    break;
                    #endregion Engineer

                case LoginLevel.Dorrero:
                    #region Dorrero


                    // Dorrero and Support share the same level byte taken from the Index
                    // enumeration.
                    byteLevelIndex = (byte)Index.MaintLevel_2;
                    break;
                #endregion Dorrero

                case LoginLevel.Support:
                    #region Support

                    byteLevelIndex = (byte)Index.MaintLevel_2;
                    break;
                #endregion Support
                
                // The default label shares its section with Developer, so any unlisted level
                // breaks out with 0x00.
                default :
                    #region Other

                case LoginLevel.Developer:
                    break;
                #endregion Other
            }

            return byteLevelIndex;
        }

        /// <summary>
        /// This method will used to login to open a particular authentication level
        /// </summary>
        /// <param name="desiredLoginLevel">Desired login level</param>
        /// <param name="password">Password to login</param>
        public bool LoginToActuator(LoginLevel desiredLoginLevel, string password)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Normal, "IN: LoginToActuator()");

                //Get comms instance
                CommunicationClient commsClient = CommunicationManagerSingleton.Instance.CommunicationClient;

                //Create command 
                ReadIndex readCommand = new ReadIndex(GlobalConstants.BT_CONNECTION_OBJECT_ID, (byte)Index.PasswordSeed, 4);
                // The handler detaches itself when the command completes. A new handler is
                // attached to each command, including the ones below.
                readCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

                //Call method to send command and wait for response
                commsClient.ExecuteCommand(readCommand);

                // Login is a two-step exchange: the 4-byte PasswordSeed is read first, and the
                // password sent is derived from that seed.
                byte byteLevelIndex = GetByteLevelIndexFromLoginLevel(desiredLoginLevel);

                //convert to 8 bytes fixed
                byte[] byteArrayPassword = { 32, 32, 32, 32, 32, 32, 32, 32 };
                // The password is padded with ASCII spaces (32) to exactly 8 bytes. A password
                // longer than 8 characters makes Array.Copy throw ArgumentException, which the
                // general catch logs and rethrows.
                Array.Copy(Encoding.ASCII.GetBytes(password), 0, byteArrayPassword, 0, password.Length); 

                // GeneratePassword reverses readCommand.IndexData and byteArrayPassword in place
                // while computing the 4-byte result.
                byte[] password4byte = GeneratePassword(readCommand.IndexData, byteArrayPassword);

                OnCmdComplete m = Command_OnCmdCompleteEventHandler;

                // The handler is passed to the singleton for the authentication command it issues.
                CommunicationManagerSingleton.Instance.AuthenticateActuator(byteLevelIndex, password4byte, m);

                //assign current logged in level login
                GlobalConstants.CURRENT_ACTUATOR_LOGIN_LEVEL = desiredLoginLevel;

                // The login level is recorded, and true is returned, only if AuthenticateActuator
                // returns without throwing; every failure ends in an exception, so this method
                // never returns false.
                return true;
            }
            catch (CommandCreationFailedException ex)
            {
                // Command creation and command failures are both turned into
                // ActuatorAuthenticationFailedException, with the original message formatted into
                // ACTUAOR_LOGIN_FAILED.
                throw new ActuatorAuthenticationFailedException(String.Format(CommonAppResources.ACTUAOR_LOGIN_FAILED, ex.Message));
            }
            catch (CommandFailedException cfEx)
            {
                throw new ActuatorAuthenticationFailedException(
                    String.Format(CommonAppResources.ACTUAOR_LOGIN_FAILED, cfEx.Message));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Normal, "OUT: LoginToActuator()");
            }
        }

        /// <summary>
        /// This method will write the buffer size in the setup buffer address after reading the current buffer size and comparing with the actuator buffer size before uploading configuration to
        /// and download configruation for actuator
        /// </summary>
        public void SetCommunicationBufferSize()
        {
            //Get comms instance
            CommunicationClient commsClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            //Create command (Index: RAMVar.StackController_BufferSize)
            ReadIndex readCommand = new ReadIndex(GlobalConstants.BT_CONNECTION_OBJECT_ID, (byte)Index.StackController_BufferSize, 2);

            //Assign callback
            readCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

            //Call method to send command and wait for response
            commsClient.ExecuteCommand(readCommand);

            // The two bytes read become the client's BufferSize. This must come after
            // ExecuteCommand, which sends the command and waits for the response that fills
            // IndexData.
            commsClient.BufferSize = CustomBitConverter.ToUInt16(readCommand.IndexData, 0);
                        
            // Then writes the fixed two bytes {4, 0} to index 4 of object {0x07, 0xA4}. This write
            // does not depend on the size read above.
            WriteIndex writeCommand = new WriteIndex(new byte[] { 0x07, 0xA4 }, (byte)4, (byte)2, new byte[] { 4, 0 });
            writeCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

            commsClient.ExecuteCommand(writeCommand);
        }
       
        /// <summary>
        /// Generates the Password which will be sent to the Authenticate Actuator Method
        /// </summary>
        public byte[] GeneratePassword(string password)
        {
            //Get comms instance
            CommunicationClient commsClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            //Create command 
            ReadIndex readCommand = new ReadIndex(GlobalConstants.BT_CONNECTION_OBJECT_ID, (byte)Index.PasswordSeed, 4);
            // Same seed read as in LoginToActuator. This overload only derives the 4-byte value
            // and does not authenticate.
            readCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

            //Call method to send command and wait for response
            commsClient.ExecuteCommand(readCommand);

            //convet to 8 bytes fixed
            byte[] passwordByte = { 32, 32, 32, 32, 32, 32, 32, 32 }; 

            // Pads to 8 bytes with spaces; a password longer than 8 characters makes Array.Copy
            // throw, and nothing here catches it.
            Array.Copy(Encoding.ASCII.GetBytes(password), 0, passwordByte, 0, password.Length); 
            byte[] generatedPassword = GeneratePassword(readCommand.IndexData, passwordByte);

            return generatedPassword;
        }

        /// <summary>
        /// This method will generate the 4 byte password from the seed value and the configured password.
        /// </summary>
        /// <returns>Generated password</returns>
        private byte[] GeneratePassword(byte[] SeedValue, byte[] CFGPassword)
        {
            // Derives a 4-byte response from an 8-byte password and a 4-byte seed. Both arrays are
            // reversed in place, so callers must not reuse them afterwards.
            LogWriter.Write(LogWriter.Level.Normal, "IN: GeneratePassword()");


            // After reversing, BitConverter on a little-endian host reads the 8 bytes as a
            // big-endian number. For example, "AB" padded to 41 42 20 20 20 20 20 20 gives
            // 0x4142202020202020.
            Array.Reverse(CFGPassword);
            UInt64 password64bitNumber = BitConverter.ToUInt64(CFGPassword, 0);

            // Continuing the example, the upper half is 0x41422020 and the lower half is
            // 0x20202020.
            UInt64 upperPassword32bitNumber = (password64bitNumber & 0xffffffff00000000) >> 32;
            UInt64 lowerPassword32bitNumber = (password64bitNumber & 0x00000000ffffffff);

            UInt64 magicNumber = 3324745080;
            // The sum can exceed 32 bits; it stays in a UInt64, so nothing is lost here.
            upperPassword32bitNumber = upperPassword32bitNumber + magicNumber;

            Array.Reverse(SeedValue);
            // The seed is also read as big-endian, so it must hold at least 4 bytes or ToUInt32
            // throws.
            UInt64 seedValue32bitNumber = BitConverter.ToUInt32(SeedValue, 0);

            // The product can pass 2^64 and wrap, because an unchecked context is the default. The
            // wrap does not change the low 32 bits kept on the next line.
            UInt64 multiplicationOf32BitNumbers = upperPassword32bitNumber * seedValue32bitNumber;

            multiplicationOf32BitNumbers = multiplicationOf32BitNumbers & 0x00000000ffffffff;
            // Only the low 32 bits of the product are mixed with the lower password half.
            multiplicationOf32BitNumbers = multiplicationOf32BitNumbers ^ lowerPassword32bitNumber;

            uint final32BitResult = (uint)multiplicationOf32BitNumbers;

            //convert to bye[]
            byte[] captchaPassword = BitConverter.GetBytes(final32BitResult);
            // Reversing makes the 4 returned bytes big-endian on a little-endian host, the same
            // order used to read the seed.
            Array.Reverse(captchaPassword);

            LogWriter.Write(LogWriter.Level.Normal, "OUT: GeneratePassword()");

            return captchaPassword;
        }
        #region Private Method

        /// <summary>
        /// This is the common sub for Committed data variables.
        /// </summary>
        /// <param name="sender">The Command which Invoked this method</param>
        /// <param name="e">Events related to the command.</param>
        private void Command_OnCmdCompleteEventHandler(object sender, CmdEventArgs e)
        {
            try
            {
                // Unsubscribing with a new delegate for the same method and target removes the
                // handler attached before sending, so each command invokes it once.
                LogWriter.Write(LogWriter.Level.Normal, "IN: OnlineConfigurationClient - Command_OnCmdCompleteEventHandler(...)");
                ((CommandBase)sender).OnCmdCompleteEventHandler -= new OnCmdComplete(Command_OnCmdCompleteEventHandler);

                String commandResultMessage = String.Format("Command completion call. Result : {0}, ErrorCode : {1}.",
                                                        e.Result,
                                                        e.ErrorCode);

                LogWriter.Write(LogWriter.Level.Normal, commandResultMessage);

                // Only DeviceBusy, Failure and CommunicationTimeout raise CommandFailedException.
                // Any other non-success result is logged above and otherwise ignored.
                if (e.Result != CmdResult.Success)
                {
                    if (e.Result == CmdResult.DeviceBusy)
                    {
                        throw new CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, "Device Busy"), null);
                    }
                    else if (e.Result == CmdResult.Failure)
                    {
                        if (e.Result == CmdResult.Failure)
                        {
                            // The numeric ErrorCode is put into the message only for a generic
                            // Failure.
                            throw new CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, String.Format("Unknown Error [Code : {0}]", ((int)e.ErrorCode))), null);
                        }
                    }
                    else if (e.Result == CmdResult.CommunicationTimeout)
                    {
                        throw new CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, "Communication channel timeout"), null);
                    }
                }
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Normal, "OUT: OnlineConfigurationClient - Command_OnCmdCompleteEventHandler(...)");
            }
        }
        /// <summary>
        /// This method will make the call to get the OnlineBST AssetID.
        /// </summary>
        /// <returns>Asset ID of the BST</returns>
        public UInt16 GetOnlineBSTAssetID()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Normal, "IN: GetOnlineBSTAssetID()");

                // AssetID is read from the connection object as 2 bytes and converted with
                // CustomBitConverter, without reversing.
                UInt16 bstAssetID;
                //Get comms instance
                CommunicationClient commsClient = CommunicationManagerSingleton.Instance.CommunicationClient;

                //Create command
                ReadIndex readCommand = new ReadIndex(GlobalConstants.BT_CONNECTION_OBJECT_ID, (byte)Index.AssetID, 2);

                //Assign callback
                readCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

                //Call method to send command and wait for response
                commsClient.ExecuteCommand(readCommand);

                bstAssetID = CustomBitConverter.ToUInt16(readCommand.IndexData, 0);

                return bstAssetID;

            }
            catch (Exception ex)
            {
                // Logged and rethrown unchanged, unlike GetOnlineBTDeviceAssetID, which turns
                // failures into 0.
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// This method will make the call to get the Online Actuator AssetID.
        /// </summary>
        /// <returns>Asset ID of the Actuator</returns>
        public byte GetOnlineBTDeviceAssetID()
        {
            // The actuator's object ID is passed to both probes below.
            byte[] AssetIDofDevice = GlobalConstants.ACTUATOR_CONNECTION_OBJECT_ID;

            byte assetID;
            try
            {

                // The single-byte ReadIndex is tried first; the 2-byte ReadBlock runs only if it
                // fails. Both helpers catch their own exceptions and return false.
                if (CheckWithReadIndex(AssetIDofDevice, out assetID))
                {
                    return assetID;
                }
                else if (CheckWithReadBlock(AssetIDofDevice, out assetID))
                {
                    return assetID;
                }

                // 0 means neither probe succeeded, but callers cannot tell it apart from a device
                // whose asset ID really is 0.
                assetID = 0;
                return assetID;
            }
            catch (Exception eX)
            {
                assetID = 0;
                LogWriter.Write(eX);
                return assetID;
            }
        }

        /// <summary>
        /// This method will check the AssetID result with ReadIndex
        /// </summary>
        /// <param name="AssetIDofDevice">AssetID</param>
        /// <param name="assetID">returns the asset ID read</param>
        public bool CheckWithReadIndex(byte[] AssetIDofDevice, out byte assetID)
        {
            bool output = false;
            try
            {
                LogWriter.Write(LogWriter.Level.Normal, "IN: CheckWithReadIndex()");

                //Get comms instance
                CommunicationClient commsClient = CommunicationManagerSingleton.Instance.CommunicationClient;

                //Create command
                ReadIndex readCommand = new ReadIndex(AssetIDofDevice, (byte)Index.ActuatorAssetID, 1);

                //Assign callback
                readCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

                //Call method to send command and wait for response
                commsClient.ExecuteCommand(readCommand);

                // Only the first byte of the 1-byte read is used; if IndexData is empty, the
                // IndexOutOfRangeException is caught below and reported as false.
                assetID = readCommand.IndexData[0];

                output = true;

                return output;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the completion handler's
                // CommandFailedException path, is logged and turned into false with assetID 0.
                output = false;
                assetID = 0;
                LogWriter.Write(ex);

                return output;
            }
        }

        /// <summary>
        /// This method will check the AssetID with ReadBlock
        /// </summary>
        /// <param name="AssetIDofDevice">AssetID</param>
        /// <param name="assetID">returns the asset ID read</param>
        public bool CheckWithReadBlock(byte[] AssetIDofDevice, out byte assetID)
        {
            bool output = false;
            try
            {
                // This probe logs the GetOnlineBSTAssetID entry text, so log lines from it read as
                // that method.
                LogWriter.Write(LogWriter.Level.Normal, "IN: GetOnlineBSTAssetID()");

                //Get comms instance
                CommunicationClient commsClient = CommunicationManagerSingleton.Instance.CommunicationClient;

                //Create command
                ReadBlock readCommand = new ReadBlock(AssetIDofDevice, (byte)Index.ActuatorAssetID, 2);

                //Assign callback
                readCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

                //Call method to send command and wait for response
                commsClient.ExecuteCommand(readCommand);

                // Two bytes are requested as a block, but only the first is returned as the asset
                // ID.
                assetID = readCommand.BlockData[0];

                output = true;

                return output;

            }
            catch (Exception ex)
            {
                assetID = 0;
                output = false;
                LogWriter.Write(ex);

                return output;
            }
        }

        /// <summary>
        /// This method will made the call to the actuator to change the password and on successful situation this is performed
        /// it will close the connection as the user will need to authenticat again with the new password.
        /// </summary>
        /// <param name="strNewPassword">New password which will be used for authentication</param>
        /// <param name="loginLevel">Authentication level for which password needs to be changed</param>
        public void ChangeActuatorPassword(string strNewPassword, LoginLevel loginLevel)
        {
            LogWriter.Write(LogWriter.Level.Normal, "IN: OnlineConfigurationClient - ChangeActuatorPassword");
            try
            {
                // Only Operator (parameter 9) and Engineer (parameter 10) passwords can be
                // written. Every other level logs a warning and returns without touching the
                // device.
                byte selectedParameter=0;
                switch (loginLevel)
                {
                    case LoginLevel.Operator:
                        selectedParameter = 9;
                        break;
                    case LoginLevel.Engineer:
                        selectedParameter = 10;
                        break;
                    default:
                        LogWriter.Write(LogWriter.Level.Warning, "Unable to change password for Engineer privilege level");

                        return;
                }

                byte[] byteArrayPassword = { 32, 32, 32, 32, 32, 32, 32, 32 };

                //Get comms instance
                CommunicationClient commsClient = CommunicationManagerSingleton.Instance.CommunicationClient;

                // Padded with spaces to 8 bytes like the login password. A longer password throws
                // ArgumentException, which the general catch wraps into a plain Exception.
                Array.Copy(Encoding.ASCII.GetBytes(strNewPassword), 0, byteArrayPassword, 0, strNewPassword.Length);

                // The padded password is written as plain bytes; unlike login, no seed-based
                // derivation is applied.
                WriteIndex command = new
                                        WriteIndex(GlobalConstants.BT_CONNECTION_OBJECT_ID,
                                                   selectedParameter,
                                                   (byte)byteArrayPassword.Length,
                                                   byteArrayPassword);

                command.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

                commsClient.ExecuteCommand(command);
            }
            catch (CommandFailedException ex)
            {
                // Command failures become OnlineActuatorChangePasswordFailedException, naming the
                // level; everything else becomes a generic Exception with the cause attached.
                LogWriter.Write(LogWriter.Level.Error, ex.Message);
                throw new OnlineActuatorChangePasswordFailedException(
                    String.Format(CommonAppResources.CHANGE_PASSWORD_FAILED, loginLevel, ex.Message), ex);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw new Exception("Password of the actuator could not be changed.", ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Normal, "OUT: OnlineConfigurationClient - ChangeActuatorPassword");
            }
        }

        /// <summary>
        /// Performing the Zero Thrust Calibration on the actuator.
        /// </summary>
        public void PerformZeroThrustCalibration()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.Normal, "OUT: PerformZeroThrustCalibration");

                //read current value
                byte[] byteArray = ReadCalibrationValue((byte)Index.Torque_Base);
                // Calibration values are reversed before CustomBitConverter reads them, and
                // WriteCalibrationValue reverses again before sending, so reads and writes use the
                // same byte order.
                Array.Reverse(byteArray);
                UInt16 baseTorque = CustomBitConverter.ToUInt16(byteArray, 0);

                byteArray = ReadCalibrationValue((byte)Index.ClosedThrustZeroOffset);
                Array.Reverse(byteArray);
                UInt16 savedClosedThrustZeroOffset = CustomBitConverter.ToUInt16(byteArray, 0);
                
                byteArray = ReadCalibrationValue((byte)Index.ClosedTorqueZeroOffset);
                Array.Reverse(byteArray);
                UInt16 savedClosedTorqueZeroOffset = CustomBitConverter.ToUInt16(byteArray, 0);

                byteArray = ReadCalibrationValue((byte)Index.OpenTorqueZeroOffset);
                Array.Reverse(byteArray);
                UInt16 savedOpenTorqueZeroOffset = CustomBitConverter.ToUInt16(byteArray, 0);

                byteArray = ReadCalibrationValue((byte)Index.OpenThrustZeroOffset);
                Array.Reverse(byteArray);
                UInt16 savedOpenThrustZeroOffset = CustomBitConverter.ToUInt16(byteArray, 0);

                byteArray = ReadCalibrationValue((byte)Index.Thrust_Base);
                Array.Reverse(byteArray);
                UInt16 thrustBase = CustomBitConverter.ToUInt16(byteArray, 0);

                //calculate changed value
                UInt16 diff = (UInt16)(baseTorque - savedClosedThrustZeroOffset);

                // After this line ClosedThrustZeroOffset equals baseTorque. The other four values
                // move by the same amount, modulo 65536. For example, base 600 and offset 550 give
                // diff 50, so each value rises by 50.
                savedClosedThrustZeroOffset += diff;
                savedOpenTorqueZeroOffset += diff;
                savedClosedTorqueZeroOffset += diff;
                savedOpenThrustZeroOffset += diff;
                thrustBase += diff;

                //write to the Actuator
                WriteCalibrationValue((byte)Index.ClosedThrustZeroOffset, savedClosedThrustZeroOffset);
                WriteCalibrationValue((byte)Index.ClosedTorqueZeroOffset, savedClosedTorqueZeroOffset);
                WriteCalibrationValue((byte)Index.OpenTorqueZeroOffset, savedOpenTorqueZeroOffset);
                WriteCalibrationValue((byte)Index.OpenThrustZeroOffset, savedOpenThrustZeroOffset);
                WriteCalibrationValue((byte)Index.Thrust_Base, thrustBase);
            }

            catch (Exception ex)
            {
                // Any failure is logged and rethrown; the finally block still logs the exit.
                LogWriter.Write(ex);
                throw ex;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Normal, "OUT: PerformZeroThrustCalibration");
            }
        }

        /// <summary>
        /// Performing Torque Sensor calibration on actuator.
        /// </summary>
        public bool PerformTorqueSensorCalibration(string txtOld, string txtNew)
        {
            // Each text must have at least 5 characters: two digits for the low value and three
            // for the high, both divided by 100. For example, "45450" gives low 0.45 and high
            // 4.50. Shorter text throws ArgumentOutOfRangeException, and Double.Parse uses the
            // current culture.
            double OldlowValue = Double.Parse(txtOld.Substring(0, 2));
            OldlowValue = (OldlowValue / 100);
            double OldhighValue = Double.Parse(txtOld.Substring(2, 3));
            OldhighValue = (OldhighValue / 100);
            double NewlowValue = Double.Parse(txtNew.Substring(0, 2));
            NewlowValue = (NewlowValue / 100);
            double NewhighValue = Double.Parse(txtNew.Substring(2, 3));
            NewhighValue = (NewhighValue / 100);


            // These starting values are all overwritten by the device reads below before use.
            UInt16 savedClosedTorqueOffset = 192;
            UInt16 savedOpenTorqueOffset = 192;
            UInt16 savedClosedTorqueScale = 93;
            UInt16 savedOpenTorqueScale = 94;
            UInt16 torqueShift = 9;
            double CalibGainIdx = 1;

            byte[] byteTemp = null;
            // Unlike PerformZeroThrustCalibration, these reads are converted without reversing
            // first.
            byteTemp = ReadCalibrationValue((byte)Index.Torque_OpenTorqueZeroOffset);
            UInt16 newSavedOpenTorqueOffset = CustomBitConverter.ToUInt16(byteTemp, 0);

            byteTemp = ReadCalibrationValue((byte)Index.Torque_ClosedTorqueZeroOffset);
            UInt16 newSavedClosedTorqueOffset = CustomBitConverter.ToUInt16(byteTemp, 0);

            byteTemp = ReadCalibrationValue((byte)Index.Torque_OpenTorqueScale);
            UInt16 newSavedOpenTorqueScale = CustomBitConverter.ToUInt16(byteTemp, 0);

            byteTemp = ReadCalibrationValue((byte)Index.Torque_ClosedTorqueScale);
            UInt16 newSavedClosedTorqueScale = CustomBitConverter.ToUInt16(byteTemp, 0);

            byteTemp = ReadCalibrationValue((byte)Index.Torque_TorqueShift);
            UInt16 newTorqueShift = CustomBitConverter.ToUInt16(byteTemp, 0);

            byteTemp = ReadCalibrationValue((byte)Index.Torque_CalibGainIdx);
            UInt16 newCalibGainIdx = CustomBitConverter.ToUInt16(byteTemp, 0);

            savedOpenTorqueOffset = newSavedOpenTorqueOffset;
            savedClosedTorqueOffset = newSavedClosedTorqueOffset;
            savedOpenTorqueScale = newSavedOpenTorqueScale;
            savedClosedTorqueScale = newSavedClosedTorqueScale;
            torqueShift = newTorqueShift;
            CalibGainIdx = newCalibGainIdx;

            // 100 times 2 to the power of the shift: with torqueShift 9, denom is 51200.
            UInt16 denom = (UInt16)(100 * (1 << torqueShift));

            // The open value comes from the closed-side scale and offset. The integer division
            // denom / scale runs first, then the value is converted using the gain index and
            // truncated to UInt16 at each step.
            UInt16 CalibOldOpenValue = (UInt16)(((denom / savedClosedTorqueScale) + savedClosedTorqueOffset));
            CalibOldOpenValue = (UInt16)(CalibOldOpenValue / (CalibGainIdx + 1) * 5 / 1024);
            // Each value is normalised against the old low/high range parsed from txtOld; the cast
            // truncates the double result toward zero.
            CalibOldOpenValue = (UInt16)((CalibOldOpenValue - OldlowValue) / (OldhighValue - OldlowValue));

            UInt16 CalibOldCloseValue = savedClosedTorqueOffset;
            CalibOldCloseValue = (UInt16)(CalibOldCloseValue / (CalibGainIdx + 1) * 5 / 1024);
            CalibOldCloseValue = (UInt16)((CalibOldCloseValue - OldlowValue) / (OldhighValue - OldlowValue));

            UInt16 CalibNewOpenValue = (UInt16)(((denom / savedOpenTorqueScale) + savedOpenTorqueOffset));
            CalibNewOpenValue = (UInt16)(CalibNewOpenValue / (CalibGainIdx + 1) * 5 / 1024);
            CalibNewOpenValue = (UInt16)((CalibNewOpenValue - OldlowValue) / (OldhighValue - OldlowValue));

            UInt16 CalibNewCloseValue = savedOpenTorqueOffset;
            CalibNewCloseValue = (UInt16)(CalibNewCloseValue / (CalibGainIdx + 1) * 5 / 1024);
            CalibNewCloseValue = (UInt16)((CalibNewCloseValue - OldlowValue) / (OldhighValue - OldlowValue));

            // Normalised open values are mapped into the new range from txtNew before the gain
            // index is chosen.
            CalibOldOpenValue = (UInt16)(CalibOldOpenValue * (NewhighValue - NewlowValue) + NewlowValue);
            CalibNewOpenValue = (UInt16)(CalibNewOpenValue * (NewhighValue - NewlowValue) + NewlowValue);

            // Searches downwards from 4 for the largest multiplier that keeps both open values at
            // or below 4.5. For example, values of 2 give 8 at 4, 6 at 3, and 4 at 2, so the
            // search stops at 2.
            UInt16 calibOldMaxValue = 4;
            do
            {
                if (CalibOldOpenValue * calibOldMaxValue <= 4.5 && CalibNewOpenValue * calibOldMaxValue <= 4.5)
                    break;

                calibOldMaxValue = (UInt16)(calibOldMaxValue - 1);
            } while (calibOldMaxValue != 1);

            // The multiplier minus one becomes the gain index, so it ranges from 0 to 3. The
            // example above gives 1, and values small enough to pass at 4 give 3.
            calibOldMaxValue = (UInt16)(calibOldMaxValue - 1);
            CalibGainIdx = calibOldMaxValue;

            // Open values are scaled up by the new gain index, reversing the earlier division by
            // gain + 1. Close values are mapped to the new range and scaled the same way below.
            CalibOldOpenValue = (UInt16)((CalibOldOpenValue * (CalibGainIdx + 1) * 1024) / 5);
            CalibNewOpenValue = (UInt16)((CalibNewOpenValue * (CalibGainIdx + 1) * 1024) / 5);
            CalibOldCloseValue = (UInt16)(CalibOldCloseValue * (NewhighValue - NewlowValue) + NewlowValue);
            CalibNewCloseValue = (UInt16)(CalibNewCloseValue * (NewhighValue - NewlowValue) + NewlowValue);
            CalibOldCloseValue = (UInt16)((CalibOldCloseValue * (CalibGainIdx + 1) * 1024) / 5);
            CalibNewCloseValue = (UInt16)((CalibNewCloseValue * (CalibGainIdx + 1) * 1024) / 5);

            // The shift search always restarts at 9, whatever value was read from the device.
            torqueShift = 9;
            UInt16 tempScale = 0;
            UInt16 scaleValue = 0;

            do
            {
                // 200 times 2 to the power of the shift, over the open-close difference. The
                // division uses integers, and equal open and close values throw
                // DivideByZeroException.
                tempScale = (UInt16)((200 << torqueShift) / (CalibOldOpenValue - CalibOldCloseValue));
                scaleValue = (UInt16)((200 << torqueShift) / (CalibNewOpenValue - CalibNewCloseValue));

                // Lowers the shift until both scales fit in a byte. For example, a difference of
                // 800 gives 102400 / 800 = 128 at shift 9. A difference of 200 gives 512 at shift
                // 9 and 256 at shift 8, then 128 at shift 7, where the loop stops.
                if (scaleValue >= (UInt16)256 || tempScale >= (UInt16)256)
                {
                    torqueShift -= (byte)1;
                }
                else
                    break;

            } while (torqueShift > 0);

            newTorqueShift = torqueShift;

            // The open offset takes the new close value and the closed offset takes the old close
            // value, matching how the scales above pair the new and old differences.
            savedOpenTorqueOffset = CalibNewCloseValue;
            savedClosedTorqueOffset = CalibOldCloseValue;

            savedOpenTorqueScale = scaleValue;
            savedClosedTorqueScale = tempScale;

            newSavedOpenTorqueOffset = savedOpenTorqueOffset;
            newSavedClosedTorqueOffset = savedClosedTorqueOffset;
            newSavedClosedTorqueScale = savedClosedTorqueScale;
            newSavedOpenTorqueScale = savedOpenTorqueScale;
            newTorqueShift = torqueShift;
            newCalibGainIdx = (UInt16)CalibGainIdx;

            // Six values are written in sequence; a failure partway leaves the earlier writes in
            // place. When no exception occurs, the method returns true.
            WriteCalibrationValue((byte)Index.Torque_OpenTorqueZeroOffset, newSavedOpenTorqueOffset);
            WriteCalibrationValue((byte)Index.Torque_ClosedTorqueZeroOffset, newSavedClosedTorqueOffset);
            WriteCalibrationValue((byte)Index.Torque_OpenTorqueScale, newSavedOpenTorqueScale);
            WriteCalibrationValue((byte)Index.Torque_ClosedTorqueScale, newSavedClosedTorqueScale);
            WriteCalibrationValue((byte)Index.Torque_TorqueShift, newTorqueShift);
            WriteCalibrationValue((byte)Index.Torque_CalibGainIdx, newCalibGainIdx);

            return true;
        }

        /// <summary>
        /// Write the given value in the given index
        /// </summary>
        /// <param name="index">Object ID of the value to write.</param>
        /// <param name="value">Value to write at given object ID</param>
        private void WriteCalibrationValue(byte index, UInt16 value)
        {
            //Get comms instance
            CommunicationClient commsClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            // The value is converted and then reversed, so it is sent in the opposite order to
            // CustomBitConverter's output. Callers that read values back reverse them to match.
            byte[] data = CustomBitConverter.GetBytes(value);

            Array.Reverse(data);

            //Create command 
            WriteIndex command = new WriteIndex(new byte[] { 0x02, 0x20 }, index, (byte)2, data);
            // Writes and reads both go to object {0x02, 0x20} with a 2-byte length, so index alone
            // selects the calibration value.
            command.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

            commsClient.ExecuteCommand(command);
        }

        /// <summary>
        /// Reads the value in the given index
        /// </summary>
        /// <param name="index">Object ID of the value to read.</param>
        /// <returns>Value of the Object ID passed</returns>
        private byte[] ReadCalibrationValue(byte index)
        {
            //Get comms instance
            CommunicationClient commsClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            //Create command
            ReadIndex readCommand = new ReadIndex(new byte[] { 0x02, 0x20 }, index, 2);

            //Assign callback
            readCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

            //Call method to send command and wait for response
            commsClient.ExecuteCommand(readCommand);


            // The raw bytes are returned without reversing; each caller decides whether to reverse
            // before converting.
            return readCommand.IndexData;
        }

        /// <summary>
        /// This method should be used to format the flash of the BST
        /// </summary>
        public void FormatBST()
        {
            LogWriter.Write(LogWriter.Level.Normal, "IN: DeviceManagement - FormatBST");
            //Get comms instance
            CommunicationClient commsClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            //Create command
            byte[] AssetIDToRead = CustomBitConverter.GetBytes((UInt16)0x0700);
            byte indexToRead = 7;
            // The whole payload is the single Format_Flash function byte.
            byte[] command = { (byte)MandEPPFunctionGenericCommand.Format_Flash };

            try
            {
                WriteIndex writeCommand = new WriteIndex(AssetIDToRead, indexToRead, (byte)command.Length, command);

                //Assign callback
                writeCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

                //Call method to send command and wait for response
                commsClient.ExecuteCommand(writeCommand);
            }
            catch (CommunicationFailedException cfEx)
            {
                // Communication failures and all other exceptions are both logged and wrapped with
                // FORMAT_BST_FAIL.
                LogWriter.Write(cfEx);
                throw new Exception(CommonAppResources.FORMAT_BST_FAIL, cfEx);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw new Exception(CommonAppResources.FORMAT_BST_FAIL, ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Normal, "OUT: DeviceManagement - FormatBST");
            }
        }
        /// <summary>
        /// This method should be used to delete the all the missions from the BST
        /// </summary>
        public void DeleteAllMissions()
        {
            LogWriter.Write(LogWriter.Level.Normal, "IN: DeviceManagement - DeleteAllMissions");
            //Get comms instance

            CommunicationClient commsClient = CommunicationManagerSingleton.Instance.CommunicationClient;

            //Create command

            byte[] AssetIDToRead = CustomBitConverter.GetBytes((UInt16)0x0700);
            // Index 6 of the same object receives a 2-byte mission number.
            byte indexToRead = 6;

            // 65534 is the value sent in place of a single mission number for this request.
            UInt16 missionToBeDeleted = 65534;
            byte[] commandByte = CustomBitConverter.GetBytes(missionToBeDeleted);

            try
            {
                WriteIndex writeCommand = new WriteIndex(AssetIDToRead, indexToRead, (byte)commandByte.Length, commandByte);

                //Assign callback
                writeCommand.OnCmdCompleteEventHandler += new OnCmdComplete(Command_OnCmdCompleteEventHandler);

                //Call method to send command and wait for response
                commsClient.ExecuteCommand(writeCommand);
            }
            catch (CommunicationFailedException cfEx)
            {
                // Failures here are reported with the same FORMAT_BST_FAIL resource message as
                // FormatBST.
                LogWriter.Write(cfEx);
                throw new Exception(CommonAppResources.FORMAT_BST_FAIL, cfEx);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw new Exception(CommonAppResources.FORMAT_BST_FAIL, ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Normal, "OUT: DeviceManagement - DeleteAllMissions");
            }
        }

        /// <summary>
        /// Merges the devices kept by the last scan into the in-memory history, caps it at
        /// GlobalConstants.MaxHistoryDevice, and rewrites BTDevices.bin as "address,name" lines
        /// before encrypting it in place. A null or empty input leaves both memory and the file
        /// untouched.
        /// </summary>
        private void UpdateDiscovereDevicesHistoryFile(Dictionary<string, string> discovereDevices)
        {
            if (discovereDevices != null && discovereDevices.Count > 0)
            {

                string saveLocation = GlobalConstants.GetFileCreationDirectory("UserData");

                string filePath = saveLocation + Path.DirectorySeparatorChar + "BTDevices.bin";

                StringBuilder content = new StringBuilder();

                
                foreach (KeyValuePair<string, string> pair in discovereDevices)
                {
                    // Addresses already in the history keep their stored name. Devices matched
                    // during the scan were removed from the history, so they are added back here
                    // with their current name.
                    if (_historyDiscoveredDeviceDevices.ContainsKey(pair.Key) == false)
                    {
                        // When full, the entry that the dictionary enumerates first is removed
                        // before the new one is added, so the count never grows past
                        // MaxHistoryDevice.
                        if (_historyDiscoveredDeviceDevices.Count >= GlobalConstants.MaxHistoryDevice)
                        {
                            _historyDiscoveredDeviceDevices.Remove(_historyDiscoveredDeviceDevices.First().Key);
                            _historyDiscoveredDeviceDevices.Add(pair.Key, pair.Value);
                        }
                        else
                        {
                            _historyDiscoveredDeviceDevices.Add(pair.Key, pair.Value);
                        }
                    }
                }

                foreach (KeyValuePair<string, string> pair in _historyDiscoveredDeviceDevices)
                {
                    // A name containing a comma is written as is but splits into more than two
                    // fields on reading, so ReadDiscovereDevicesHistoryFile skips that record.
                    content.AppendLine(String.Format("{0},{1}", pair.Key, pair.Value));
                }

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                // The file is first written as plain text and then encrypted in place by
                // EncryptFile.
                File.WriteAllText(filePath, content.ToString());

                EncryptFile(filePath);
            }
        }
      

        /// <summary>
        /// Encrypts the file in place with AES (RijndaelManaged with its default 256-bit key,
        /// 128-bit block, CBC mode and PKCS7 padding). The key and IV come from the passphrase and
        /// salt through PBKDF2.
        /// </summary>
        private void EncryptFile(string filePath)
        {
            byte[] salt = System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

            Rfc2898DeriveBytes secretKey = new Rfc2898DeriveBytes(_encryptionKey, salt);

            RijndaelManaged rm = new RijndaelManaged();
            // The key is drawn from the derivation stream before the IV; DecryptFile must draw
            // them in the same order to get the same bytes.
            rm.Key = secretKey.GetBytes(rm.KeySize / 8);
            rm.IV = secretKey.GetBytes(rm.BlockSize / 8);

            byte[] plainTextInByte = null;
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // The whole file is read into memory before it is reopened with FileMode.Create,
                // which truncates it.
                plainTextInByte = new byte[fs.Length];
                fs.Read(plainTextInByte, 0, (int)fs.Length);
                fs.Close();
            }

            ICryptoTransform encryptor = rm.CreateEncryptor();

            using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                CryptoStream cs = new CryptoStream(fs, encryptor, CryptoStreamMode.Write);
                cs.Write(plainTextInByte, 0, plainTextInByte.Length);
                // Closing the CryptoStream writes the final padded block; without this close the
                // last block would be missing from the file.
                cs.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Reverses EncryptFile in place, leaving the file as UTF-8 plain text for
        /// ReadDiscovereDevicesHistoryFile to parse. A wrong key or damaged data raises
        /// CryptographicException, which becomes FileDecryptionFailedException.
        /// </summary>
        private void DecryptFile(string filePath)
        {
            try
            {
                byte[] salt = System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
                // Must use the same passphrase, salt and key-then-IV order as EncryptFile.
                Rfc2898DeriveBytes secretKey = new Rfc2898DeriveBytes(_encryptionKey, salt);

                RijndaelManaged rm = new RijndaelManaged();
                rm.Key = secretKey.GetBytes(rm.KeySize / 8);
                rm.IV = secretKey.GetBytes(rm.BlockSize / 8);

                ICryptoTransform decryptor = rm.CreateDecryptor();

                byte[] plainTextInByte = null;

                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    CryptoStream cs = new CryptoStream(fs, decryptor, CryptoStreamMode.Read);
                    // The buffer is sized to the ciphertext length, which padding makes at least
                    // as long as the plaintext.
                    plainTextInByte = new byte[fs.Length];
                    cs.Read(plainTextInByte, 0, (int)fs.Length);
                    fs.Close();
                    cs.Close();
                }

                System.Text.UTF8Encoding decoder = new System.Text.UTF8Encoding();

                File.Delete(filePath);
                File.WriteAllText(filePath, decoder.GetString(plainTextInByte));

            }
            catch (CryptographicException cex)
            {
                LogWriter.Write(LogWriter.Level.Error, cex.Message);
                string message = String.Format("{0} file can not be decrypted", filePath);
                // Both exception paths propagate to ReadDiscovereDevicesHistoryFile, whose catch
                // then deletes the file.
                throw new FileDecryptionFailedException(message, cex);
            }
            catch (Exception ex)
            {
                LogWriter.Write(LogWriter.Level.Error, ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Loads the device history into _historyDiscoveredDeviceDevices and returns that same
        /// dictionary. The file is decrypted, parsed and then encrypted again. A missing file gives
        /// an empty dictionary.
        /// </summary>
        public Dictionary<string, string> ReadDiscovereDevicesHistoryFile()
        {
            // A new dictionary is assigned on every call, so earlier in-memory history is
            // discarded in favour of the file contents.
            _historyDiscoveredDeviceDevices = new Dictionary<string, string>();

            string saveLocation = GlobalConstants.GetFileCreationDirectory("UserData");

            string filePath = saveLocation + Path.DirectorySeparatorChar + "BTDevices.bin";

            if (File.Exists(filePath))
            {
                try
                {
                    DecryptFile(filePath);

                    string[] currentHistoryFile = File.ReadAllLines(filePath);

                    foreach (string record in currentHistoryFile)
                    {
                        string[] splitter = record.Split(',');

                        // Only lines that split into exactly two fields are kept, and for a
                        // repeated address the first line read wins.
                        if (splitter.Length == 2)
                        {
                            if (_historyDiscoveredDeviceDevices.ContainsKey(splitter[0]) == false)
                            {
                                _historyDiscoveredDeviceDevices.Add(splitter[0], splitter[1]);
                            }
                        }
                    }

                    // The file is encrypted again after parsing, so it is left plain only between
                    // the two steps.
                    EncryptFile(filePath);
                }
                catch (Exception)
                {
                    // On any failure the file is deleted. The dictionary keeps whatever records
                    // were parsed before the failure and is still returned.
                    File.Delete(filePath);
                    LogWriter.Write(LogWriter.Level.Normal,"Deleting corrupt File " + filePath);
                }
            }

            return _historyDiscoveredDeviceDevices;
        }

        /// <summary>
        /// Deletes the history file if it exists. A failed delete is logged as an error and not
        /// rethrown, and the in-memory history is left as it is.
        /// </summary>
        private void ClearDevicesHistoryFile()
        {
            string saveLocation = GlobalConstants.GetFileCreationDirectory("UserData");

            string filePath = saveLocation + Path.DirectorySeparatorChar + "BTDevices.bin";


            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception ex) 
                {
                    LogWriter.Write(LogWriter.Level.Error, "Unable to Clear BT Devices Hostory.Reason:" + ex.Message);
                
                }

            }
        }

        #endregion
    }
}
