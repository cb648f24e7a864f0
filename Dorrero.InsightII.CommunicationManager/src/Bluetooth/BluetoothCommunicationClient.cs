using System;
using System.Configuration;
using System.IO;
using System.Threading;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.CommunicationManager.MessageHandler;
using Dorrero.InsightII.CommunicationManager.ProtocolLayer;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Stubs.Bluetooth;

namespace Dorrero.InsightII.CommunicationManager.Bluetooth
{
    /// <summary>
    /// Client for devices reached over Bluetooth SPP. The radio behind it is chosen by the
    /// application setting BLUETOOTH_RADIO (a type name implementing IBluetoothRadio); without
    /// it the simulated radio of stubs/Bluetooth is used.
    /// </summary>
    public class BluetoothCommunicationClient : CommunicationClient
    {
        #region Constants

        /// <summary>Bytes of a request CP packet around its data at most.</summary>
        private const int CP_HEADER_SIZE = 9;

        private const string RADIO_SETTING = "BLUETOOTH_RADIO";

        #endregion

        #region Private Fields

        private readonly IBluetoothRadio _radio;
        private readonly object _commandLock = new object();
        private Stream _stream;
        private CommandMessageHandler _messageHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor; uses the radio named by the application settings.
        /// </summary>
        public BluetoothCommunicationClient()
            : this(CreateRadio())
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="radio">The radio to discover and connect with</param>
        public BluetoothCommunicationClient(IBluetoothRadio radio)
        {
            _radio = radio;
        }

        #endregion

        #region Properties

        /// <summary>True while a link to a device is open.</summary>
        public bool Connected
        {
            get { return _stream != null; }
        }

        /// <summary>True when a Bluetooth adapter is present.</summary>
        public bool IsAdapterConnected
        {
            get { return _radio.IsPresent; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Discovers the devices in range.
        /// </summary>
        public BluetoothDeviceInfo[] DiscoverDevices()
        {
            LogWriter.Write(LogWriter.Level.Verbose, "In: DiscoverDevices");
            RadioDevice[] found = _radio.DiscoverDevices();
            BluetoothDeviceInfo[] devices = new BluetoothDeviceInfo[found.Length];
            for (int i = 0; i < found.Length; i++)
            {
                devices[i] = new BluetoothDeviceInfo(new BluetoothAddress(found[i].Address), found[i].Name);
            }
            LogWriter.Write(LogWriter.Level.Verbose, "Out: DiscoverDevices");
            return devices;
        }

        /// <summary>
        /// Opens a link to the device; an open link is closed first.
        /// </summary>
        public void Connect(BluetoothEndPoint remoteEndPoint)
        {
            LogWriter.Write(LogWriter.Level.Verbose, "In: Connect");
            Close();
            Stream stream = _radio.Connect(remoteEndPoint.Address.ToUInt64(), remoteEndPoint.Service);
            lock (_commandLock)
            {
                _messageHandler = new CommandMessageHandler(stream);
                _stream = stream;
            }
            LogWriter.Write(LogWriter.Level.Verbose, "Out: Connect");
        }

        /// <summary>
        /// Closes the link, if open. A command running on it fails as a communication failure.
        /// </summary>
        public void Close()
        {
            Stream stream = Interlocked.Exchange(ref _stream, null);
            if (stream != null)
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Runs the command and returns once its completion event has been raised. On a closed
        /// link the command completes as CommunicationFailed.
        /// </summary>
        public override void ExecuteCommand(CommandBase command)
        {
            lock (_commandLock)
            {
                Stream stream = _stream;
                if (stream == null)
                {
                    command.CommandFinished(CmdResult.CommunicationFailed, ErrorCode.UNKNOWN_ERROR);
                    return;
                }

                command.PacketDataSize = Math.Max(1, BufferSize - TransportFrame.FRAME_OVERHEAD - CP_HEADER_SIZE);
                if (!_messageHandler.Execute(command))
                {
                    Interlocked.CompareExchange(ref _stream, null, stream);
                    stream.Close();
                }
            }
        }

        #endregion

        #region Private Methods

        private static IBluetoothRadio CreateRadio()
        {
            string radioType = ConfigurationManager.AppSettings[RADIO_SETTING];
            if (String.IsNullOrEmpty(radioType))
            {
                return new SimulatedRadio();
            }
            return (IBluetoothRadio)Activator.CreateInstance(Type.GetType(radioType, true));
        }

        #endregion
    }
}
