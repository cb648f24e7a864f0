using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// The files the BST logged from one actuator in one mission (same mission start time).
    /// </summary>
    public class BSTFileInfo
    {
        #region VARIABLES

        private List<BSTFile> _bstFiles = new List<BSTFile>();
        private BSTConfigurationHandlerSingleton.BSTPacketType _packetType;
        private ConfigurationHeader _configHeader;
        private BSTConfigMetaData _bstConfigMetaData;
        private IConfigurationClient _configClient;

        #endregion //VARIABLES

        #region CONSTRUCTORS

        /// <param name="serialNumber">Serial number of the actuator.</param>
        /// <param name="packetType">Packet type of the first file of the package.</param>
        /// <param name="missionTime">Mission start as DateTime ticks.</param>
        /// <param name="configHeader">Device type and software version of the actuator.</param>
        /// <param name="bstConfigMetaData">The device type group the package belongs to.</param>
        public BSTFileInfo(string serialNumber, BSTConfigurationHandlerSingleton.BSTPacketType packetType, long missionTime,
            ConfigurationHeader configHeader, BSTConfigMetaData bstConfigMetaData)
        {
            DeviceSerialNumber = serialNumber;
            _packetType = packetType;
            MissionTime = missionTime;
            _configHeader = configHeader;
            _bstConfigMetaData = bstConfigMetaData;
        }

        #endregion //CONSTRUCTORS

        #region PROPERTIES

        /// <summary>
        /// Device name, set from the ADFs by the data client.
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// Device sub type, set from the ADFs by the data client.
        /// </summary>
        public string DeviceSubType { get; set; }

        public string DeviceSerialNumber { get; private set; }

        /// <summary>
        /// Mission start time in DateTime ticks.
        /// </summary>
        public long MissionTime { get; private set; }

        public ReadOnlyCollection<BSTFile> BSTFiles
        {
            get { return _bstFiles.AsReadOnly(); }
        }

        /// <summary>
        /// Client reading this package from the BST: the IQ2 client for IQ2 packages, the BST
        /// client otherwise. Created on first use.
        /// </summary>
        public IConfigurationClient ConfigClient
        {
            get
            {
                if (_configClient == null)
                {
                    if (_packetType == BSTConfigurationHandlerSingleton.BSTPacketType.IQ2_CONFIG ||
                        _packetType == BSTConfigurationHandlerSingleton.BSTPacketType.IQ2_DATALOG)
                    {
                        _configClient = new BSTIQ2ConfigurationClient(this, _configHeader);
                    }
                    else
                    {
                        _configClient = new BSTConfigurationClient(this, _configHeader);
                    }
                }
                return _configClient;
            }
        }

        #endregion //PROPERTIES

        #region METHODS

        internal void AddBSTFile(BSTFile bstFile)
        {
            LogWriter.Write(LogWriter.Level.Trace, "IN: BSTFileInfo - AddBSTFile");
            _bstFiles.Add(bstFile);
        }

        /// <summary>
        /// Deletes the package's files from the BST and drops the package from its group.
        /// </summary>
        public void Delete()
        {
            _bstConfigMetaData.RemoveBSTFileInfo(this);
        }

        #endregion //METHODS
    }
}
