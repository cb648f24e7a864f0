using System;

namespace Dorrero.InsightII.FirmwareManager
{
    /// <summary>
    /// Fields of a firmware file header, as read by FirmwareManager.ParseFirmwareHeader.
    /// The key names the device the firmware is built for.
    /// </summary>
    [Serializable]
    public class FirmwareDetails
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">Path of the firmware file</param>
        /// <param name="key">Header key (bytes 0-4): the device type</param>
        /// <param name="customerCode">Customer code (bytes 8-11)</param>
        /// <param name="manufactureInfo">Manufacture information (bytes 15-19)</param>
        /// <param name="version">Firmware version (bytes 23-30)</param>
        public FirmwareDetails(string fileName, string key, string customerCode, string manufactureInfo, string version)
        {
            Filename = fileName;
            Key = key;
            CustomerCode = customerCode;
            ManufactureInfo = manufactureInfo;
            Version = version;
        }

        #endregion

        #region Properties

        /// <summary>Path of the firmware file.</summary>
        public string Filename { get; private set; }

        /// <summary>Header key.</summary>
        public string Key { get; private set; }

        /// <summary>Customer code.</summary>
        public string CustomerCode { get; private set; }

        /// <summary>Manufacture information.</summary>
        public string ManufactureInfo { get; private set; }

        /// <summary>Firmware version.</summary>
        public string Version { get; private set; }

        /// <summary>
        /// Device type the firmware is for (the key without padding), compared with the asset's
        /// firmware identifier.
        /// </summary>
        public string DeviceType
        {
            get { return Key.Trim(); }
        }

        #endregion
    }
}
