/*
 * Holds the app's model types: enums that classify configurations, tree nodes and upload choices,
 * an abstract Bluetooth device base with two concrete kinds, and a login record. Each device
 * subclass reports its kind through the DeviceType override. The login record encrypts both of its
 * strings when it is serialized and decrypts them when it is rebuilt.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using System.Runtime.Serialization;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Enumerator for Configuration...
    /// </summary>
    public enum ConfigurationType
    {
        Offline,
        OnlineActuator,
        BST
    }

    /// <summary>
    /// Each value is returned as a fixed constant by exactly one BlueToothDevice subclass below.
    /// </summary>
    enum BTDeviceType
    {
        BST,
        Actuator
    }

    public enum AppNodeType
    {
        BTDevice,
        OnlineConfiguration,
        Configuration,
        DataLoggerEntry,
        Firmware,
        BSTConfigFile,
        MissionOperation,
        ADFEntry,
        AssetRoot
    }

    /// <summary>
    /// Implementers expose a read-only AppNodeType so callers can branch on the node's kind.
    /// </summary>
    interface IAppNodeIdentifier
    {
        AppNodeType NodeType
        {
            get;
        }
    }

    /// <summary>
    /// Holds the state shared by both device kinds; DeviceType is abstract, so every concrete
    /// subclass must report its own kind.
    /// </summary>
    abstract class BlueToothDevice
    {
        public string Name
        {
            get;
            set;
        }

        public bool IsConnected
        {
            get; 
            set;
        }

        public BluetoothDeviceInfo DeviceInfo
        {
            get;set;
        }

        public abstract BTDeviceType DeviceType
        {
            get;
        }

        protected BlueToothDevice()
        {
            // A new device starts disconnected, while Name and DeviceInfo stay null until
            // assigned.
            IsConnected = false;          
        }


    }

    class Actuator:BlueToothDevice
    {
        public Actuator()
        {
        }
        
        public override BTDeviceType DeviceType
        {
            get
            {
                return BTDeviceType.Actuator;
            }
        }

        public string SerialNo
        {
            get; 
            set;
        }

        public string ActuatorType
        {
            get;
            set;
        }

        public string ActuatorSubType
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so an actuator can exist with no recorded login level.
        /// </summary>
        public Nullable<LoginLevel> LastLoginLevel
        {
            get; 
            set;
        }
    }

    class BST:BlueToothDevice
    {
        public BST()
        {
        }

        public override BTDeviceType DeviceType
        {
            get
            {
                return BTDeviceType.BST;
            }
        }

        /// <summary>
        /// UInt16 limits AssetID to the range 0 to 65535.
        /// </summary>
        public UInt16 AssetID
        {
            get; 
            set;
        }
    }

    /// <summary>
    /// Because of ISerializable, the formatter calls GetObjectData and the protected constructor
    /// instead of copying fields, so only the two encrypted strings are stored.
    /// </summary>
    [Serializable]
    class UserLoginInfo : ISerializable
    {
        /// <summary>
        /// The same passphrase is used for encryption and decryption, so data written with a
        /// different value will not decrypt to the original strings.
        /// </summary>
        private const string PassPhrase = "<PASSPHRASE>";

        public string LoginLevel 
        {
            get; 
            set;
        }

        public string LoginPassword 
        {
            get; 
            set;
        }

        public UserLoginInfo()
        {
            LoginLevel = string.Empty;
            LoginPassword = string.Empty;
        }

        /// <summary>
        /// Deserialization constructor; the key names must match those written in GetObjectData.
        /// </summary>
        protected UserLoginInfo(SerializationInfo info, StreamingContext context) 
        {
            LoginLevel = CryptoUtil.DecryptString(info.GetString("LOGIN_LEVEL"), PassPhrase);
            LoginPassword = CryptoUtil.DecryptString(info.GetString("LOGIN_PWD"), PassPhrase);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        { 
            info.AddValue("LOGIN_LEVEL", CryptoUtil.EncryptString(LoginLevel, PassPhrase));
            info.AddValue("LOGIN_PWD", CryptoUtil.EncryptString(LoginPassword, PassPhrase));
        }
    }

    public enum UploadConfigurationDataOption
    { 
        ConfigurationOnly,
        CalibrationOnly,
        Both,
        None
    }
}
