using System;
using Dorrero.InsightII.Interfaces;
using System.IO;

namespace Dorrero.InsightII.DataClient.Models
{
    /// <summary>
    /// Provides basic information (i.e. type of device, description etc.) about the device that you are currently connected to.
    /// </summary>
    [Serializable]
    public class DeviceInfo
    {
        // v 5.0.8 - Update for dynamic Serial No and Valve Tag settings
        private ActuatorIndex _serialNoIndex;
        /// <summary>
        /// Either index may be null, in which case its property reads as an empty string and no
        /// observer is created for it.
        /// </summary>
        private ActuatorIndex _valveTagIndex;
        /// <summary>
        /// The observers are held in fields so they stay referenced for as long as this object
        /// lives, which keeps their refresh events wired up.
        /// </summary>
        private SerialNumberIndexObserver _serialNumverObserver;
        private ValveTagIndexObserver _valveTagObserver;

        public event EventHandler OnDeviceInfoRefreshed;

        /// <summary>
        /// Leaves both index fields null, so SerialNumber and ValveTag return empty strings and
        /// SubscribeIndexData does nothing.
        /// </summary>
        internal DeviceInfo() { }

        /// <summary>
        /// Only stores the indexes. Change notification is off until SubscribeIndexData is called.
        /// </summary>
        internal DeviceInfo
            (
            ADFMetaData adfMetaData,
            string deviceTypeDesc,
            string helpPath,
            ActuatorIndex serialNoIndex,
            ActuatorIndex valveTagIndex,
            byte deviceTypeCode,
            int deviceSoftwareVersion,
            ushort usTotalMainLanguageSlots,
            ushort usTotalAuxLanguageSlots
            )
        {
            DeviceTypeDesc = deviceTypeDesc;
            // adfMetaData is dereferenced here without a check, so a null argument throws a
            // NullReferenceException.
            DeviceType = adfMetaData.ActuatorType;
            ProductLogoPath = adfMetaData.ActuatorLogoPath;
            ProductImagePath = adfMetaData.ActuatorImagePath;
            HelpPath = helpPath;
            DeviceTypeCode = deviceTypeCode;
            DeviceSoftwareVersion = deviceSoftwareVersion;
            _serialNoIndex = serialNoIndex;
            _valveTagIndex = valveTagIndex;
            TotalMainLanguageSlots = usTotalMainLanguageSlots;
            TotalAuxLanguageSlots = usTotalAuxLanguageSlots;
        }

        /// <summary>
        /// The SoftwareVersion of the connected device as it is currently running.
        /// </summary>
        public int DeviceSoftwareVersion
        {
            get;
            internal set;
        }

        /// <summary>
        /// The device type code as stored in the devices metadata.
        /// </summary>
        public byte DeviceTypeCode
        {
            get;
            internal set;
        }

        /// <summary>
        /// The devices description as stored in the devices metadata.
        /// </summary>
        public string DeviceTypeDesc
        {
            get;
            internal set;
        }

        /// <summary>
        /// Path to the devices help file.
        /// </summary>
        public string HelpPath
        {
            get;
            internal set;
        }

        /// <summary>
        /// Path to the devices product image.
        /// </summary>
        public string ProductImagePath
        {
            get;
            internal set;
        }

        /// <summary>
        /// Path to the devices product logo image.
        /// </summary>
        public string ProductLogoPath
        {
            get;
            internal set;
        }

        /// <summary>
        /// The device type for example AMI, AME, ROM, MDn etc.
        /// </summary>
        public string DeviceType
        {
            get;
            internal set;
        }

        /// <summary>
        /// The serial number of the connected device as it is stored on the device itself.
        /// </summary>
        public string SerialNumber
        {
            // Read live from the index on every access rather than cached, so it always reflects
            // the latest value on the device.
            get
            {
                String serialNumber = String.Empty;
                if(_serialNoIndex != null)
                {
                    serialNumber = Convert.ToString(_serialNoIndex.Value);
                }

                // Guards against a null from Convert.ToString so callers never receive null.
                return serialNumber ?? String.Empty;
            }
        }

        /// <summary>
        /// The valve tag/ module tag of the connected device as it is stored on the device itself.
        /// </summary>
        public string ValveTag
        {
            get
            {
                String valveTag = String.Empty;
                if (_valveTagIndex != null)
                {
                    valveTag = Convert.ToString(_valveTagIndex.Value);
                }

                // Same null guard as SerialNumber, so an unset tag comes back as an empty string.
                return valveTag ?? String.Empty;
            }
        }

        /// <summary>
        /// The firmware identifier of the current firmware loaded onto the connected device.
        /// </summary>
        public string FirmwareIdentifier
        {
            get;
            internal set;
        }

        /// <summary>
        /// The maximun number of valid user-language slots.
        /// </summary>
        public ushort TotalMainLanguageSlots
        {
            get;
            internal set;
        }

        /// <summary>
        /// The maximun number of valid user-aux-language slots.
        /// </summary>
        public ushort TotalAuxLanguageSlots
        {
            get;
            internal set;
        }

        /// <summary>
        /// Each call creates new observers and registers them again with the index, so calling it
        /// twice raises OnDeviceInfoRefreshed twice for each change.
        /// </summary>
        internal void SubscribeIndexData()
        {
            if (_serialNoIndex != null)
            {
                _serialNumverObserver = new SerialNumberIndexObserver(_serialNoIndex);
                _serialNumverObserver.OnSerialNumberRefreshed += SerialNumverObserver_OnSerialNumberRefreshed;
            }

            if (_valveTagIndex != null)
            {
                _valveTagObserver = new ValveTagIndexObserver(_valveTagIndex);
                _valveTagObserver.OnValveTagRefreshed += ValveTagObserver_OnValveTagRefreshed;
            }
        }

        /// <summary>
        /// Serial number and valve tag changes both raise the same event with empty arguments, so
        /// handlers must re-read both properties.
        /// </summary>
        void ValveTagObserver_OnValveTagRefreshed(object sender, EventArgs e)
        {
            if (OnDeviceInfoRefreshed != null)
            {
                OnDeviceInfoRefreshed(this, EventArgs.Empty);
            }
        }

        void SerialNumverObserver_OnSerialNumberRefreshed(object sender, EventArgs e)
        {
            if (OnDeviceInfoRefreshed != null)
            {
                OnDeviceInfoRefreshed(this, EventArgs.Empty);
            }
        }

        [Serializable]
        private class SerialNumberIndexObserver : IIndexDataObserver
        {
            /// <summary>
            /// The handler list is left out of serialization, so a deserialized observer has no
            /// subscribers until it is wired up again.
            /// </summary>
            [field: NonSerialized]
            public event EventHandler OnSerialNumberRefreshed;
            
            public SerialNumberIndexObserver(ActuatorIndex serialNumberIndex)
            {
                serialNumberIndex.AddObserver(this);
            }

            /// <summary>
            /// Fires on every notification from the index. The new value and the index identifiers
            /// are ignored.
            /// </summary>
            public void OnIndexValueChanged(string indexName, byte indexID, ushort objectID, object newValue)
            {
                if (OnSerialNumberRefreshed != null)
                {
                    OnSerialNumberRefreshed(this, EventArgs.Empty);
                }
            }
        }

        [Serializable]
        private class ValveTagIndexObserver : IIndexDataObserver
        {
            [field: NonSerialized]
            public event EventHandler OnValveTagRefreshed; 

            public ValveTagIndexObserver(ActuatorIndex valveTagIndex)
            {
                valveTagIndex.AddObserver(this);
            }

            /// <summary>
            /// Same as the serial number observer: it ignores the arguments and only signals that a
            /// refresh is needed.
            /// </summary>
            public void OnIndexValueChanged(string indexName, byte indexID, ushort objectID, object newValue)
            {
                if (OnValveTagRefreshed != null)
                {
                    OnValveTagRefreshed(this, EventArgs.Empty);
                }
            }
        }
    }
}
