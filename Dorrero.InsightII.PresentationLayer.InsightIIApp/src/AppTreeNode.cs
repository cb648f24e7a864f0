/*
 * Defines identifier objects that each report a fixed AppNodeType, so callers can tell what kind
 * of node they hold and reach its payload. ConfigNodeIdentifier carries the root ID and node ID of
 * a configuration entry. Two subclasses add a file info or an actuator, and hide
 * RootConfigNodeType and NodeType with constants. The other identifiers wrap a mission operation,
 * a Bluetooth device, firmware details or a data logger entry.
 */
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    internal class ConfigNodeIdentifier : IAppNodeIdentifier
    {
        /// <summary>
        /// IsRootNode starts false for every instance, subclasses included, so callers must set it
        /// afterwards through its public setter.
        /// </summary>
        public ConfigNodeIdentifier(ConfigurationType configType, string rootNodeID, string configNodeID)
        {
            RootConfigNodeType = configType;
            RootNodeID = rootNodeID;
            ConfigNodeID = configNodeID;

            IsRootNode = false;
        }

        public ConfigurationType RootConfigNodeType { get; private set; }
        public bool IsRootNode { get; set; }

        public string ConfigNodeID { get; private set; }

        public string RootNodeID { get; private set; }

        #region IAppNodeIdentifier Members

        public AppNodeType NodeType
        {
            get { return AppNodeType.Configuration; }
        }

        #endregion
    }

    class BSTConfigFileIdentifier : ConfigNodeIdentifier
    {
        public BSTConfigFileIdentifier(BSTFileInfo bstFileInfo, ConfigurationType configType, string rootNodeID, string configNodeID) : base(configType, rootNodeID, configNodeID) 
        {
            FileInfo = bstFileInfo;
        }

        //The file info to be used to load the file
        public BSTFileInfo FileInfo { get; set; }

        /// <summary>
        /// This hides the base property with a constant. The base still stores the configType
        /// passed to the constructor, so code holding this object as ConfigNodeIdentifier reads
        /// that passed value instead of BST.
        /// </summary>
        public new ConfigurationType RootConfigNodeType
        {
            get { return ConfigurationType.BST; }
        }

        /// <summary>
        /// This hides the base member rather than re-implementing it. Reading NodeType through
        /// ConfigNodeIdentifier or IAppNodeIdentifier therefore still yields Configuration, and
        /// only a reference typed as BSTConfigFileIdentifier sees BSTConfigFile.
        /// </summary>
        public new AppNodeType NodeType
        {
            get { return AppNodeType.BSTConfigFile; }
        }

        public bool IsFileRetrieved { get; set; }
    }

    class MissionOperationIdentifier : IAppNodeIdentifier
    {
        private MissionOperation _BSTMissionOperation;
        /// <summary>
        /// The identifier keeps whatever missionOperation.Clone() returns, cast with as, rather
        /// than the passed reference. A null argument throws here.
        /// </summary>
        public MissionOperationIdentifier(MissionOperation missionOperation)
        {
            _BSTMissionOperation = missionOperation.Clone() as MissionOperation;
        }

        public MissionOperation BSTMissionOperation
        {
            get { return _BSTMissionOperation; }
            private set { }
        }

        #region IAppNodeIdentifier Members

        public ConfigurationType RootConfigNodeType
        {
            get { return ConfigurationType.BST; }
        }

        public AppNodeType NodeType
        {
            get { return AppNodeType.MissionOperation; }
        }

        #endregion
    }

    class BTDeviceNodeIdentifier : IAppNodeIdentifier
    {
        public BlueToothDevice Device { get; set; }

        #region IAppNodeIdentifier Members

        public AppNodeType NodeType
        {
            get { return AppNodeType.BTDevice; }
        }

        #endregion
    }

    class FirmwareNodeIdentifier : IAppNodeIdentifier
    {
        public FirmwareManager.FirmwareDetails FWDetails { get; set; }

        #region IAppNodeIdentifier Members

        public AppNodeType NodeType
        {
            get { return AppNodeType.Firmware; }
        }

        #endregion
    }

    class OnlineActuatorConfigNodeIdentifier : ConfigNodeIdentifier
    {
        public OnlineActuatorConfigNodeIdentifier(Actuator actuator, ConfigurationType configType, string rootNodeID, string configNodeID)
            : base(configType, rootNodeID, configNodeID)
        {
            OnlineActuator = actuator;
        }

        public Actuator OnlineActuator { get; private set; }

        public new ConfigurationType RootConfigNodeType
        {
            get { return ConfigurationType.OnlineActuator; }
        }

        /// <summary>
        /// As in BSTConfigFileIdentifier, these members hide the base ones. OnlineConfiguration and
        /// the OnlineActuator root type are seen only through a reference of this type.
        /// </summary>
        public new AppNodeType NodeType
        {
            get { return AppNodeType.OnlineConfiguration; }
        }
    }

    class DataLoggerIdentifier : IAppNodeIdentifier
    {
        /// <summary>
        /// Unlike ConfigNodeIdentifier, this type takes a section ID and a logger ID instead of a
        /// single node ID. All four values are fixed after construction.
        /// </summary>
        public DataLoggerIdentifier(ConfigurationType configType, string rootNodeID, string dataLoggerSectionID, string dataLoggerID)
        {
            RootConfigNodeType = configType;
            RootNodeID = rootNodeID;
            DataLoggerSectionID = dataLoggerSectionID;
            DataLoggerID = dataLoggerID;
        }

        public ConfigurationType RootConfigNodeType { get; private set; }

        public string RootNodeID { get; private set; }

        public string DataLoggerSectionID { get; private set; }

        public string DataLoggerID { get; private set; }

        #region IAppNodeIdentifier Members

        public AppNodeType NodeType
        {
            get { return AppNodeType.DataLoggerEntry; }
        }

        #endregion
    }
}
