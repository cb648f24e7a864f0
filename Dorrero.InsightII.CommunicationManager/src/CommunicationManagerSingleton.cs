using System;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

namespace Dorrero.InsightII.CommunicationManager
{
    /// <summary>
    /// Holds the communication client of the chosen medium for the whole program.
    /// </summary>
    public sealed class CommunicationManagerSingleton
    {
        #region Private Fields

        private static readonly CommunicationManagerSingleton _instance = new CommunicationManagerSingleton();
        private readonly object _syncRoot = new object();
        private CommunicationType _communicationMedium = CommunicationType.Bluetooth;
        private CommunicationClient _communicationClient;

        #endregion

        #region Constructor

        private CommunicationManagerSingleton()
        {
        }

        #endregion

        #region Properties

        /// <summary>The single instance.</summary>
        public static CommunicationManagerSingleton Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Medium used to reach devices; changing it drops the client of the old medium.
        /// </summary>
        public CommunicationType CommunicationMedium
        {
            get { return _communicationMedium; }
            set
            {
                lock (_syncRoot)
                {
                    if (value != _communicationMedium)
                    {
                        BluetoothCommunicationClient bluetoothClient = _communicationClient as BluetoothCommunicationClient;
                        if (bluetoothClient != null)
                        {
                            bluetoothClient.Close();
                        }
                        _communicationClient = null;
                        _communicationMedium = value;
                    }
                }
            }
        }

        /// <summary>
        /// Client of the current medium, made on first use.
        /// </summary>
        public CommunicationClient CommunicationClient
        {
            get
            {
                lock (_syncRoot)
                {
                    if (_communicationClient == null)
                    {
                        if (_communicationMedium != CommunicationType.Bluetooth)
                        {
                            throw new NotSupportedException(CommonAppResources.COMMUNICATION_TYPE_NOT_SUPPORTED);
                        }
                        _communicationClient = new BluetoothCommunicationClient();
                    }
                    return _communicationClient;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Logs in to the connected actuator at a level: the 4-byte answer to the device's password
        /// seed is written to the level's login index of the connection object. A wrong answer
        /// completes as an error with ErrorCode.NOT_AUTHENTICATED.
        /// </summary>
        /// <param name="levelIndex">Login index of the level</param>
        /// <param name="response">Answer computed from the seed and the password</param>
        /// <param name="onCmdComplete">Completion handler</param>
        public void AuthenticateActuator(byte levelIndex, byte[] response, OnCmdComplete onCmdComplete)
        {
            LogWriter.Write(LogWriter.Level.Verbose, "In: AuthenticateActuator");
            WriteIndex loginCommand = new WriteIndex(GlobalConstants.BT_CONNECTION_OBJECT_ID, levelIndex, (byte)response.Length, response);
            loginCommand.OnCmdCompleteEventHandler += onCmdComplete;
            CommunicationClient.ExecuteCommand(loginCommand);
            LogWriter.Write(LogWriter.Level.Verbose, "Out: AuthenticateActuator");
        }

        #endregion
    }
}
