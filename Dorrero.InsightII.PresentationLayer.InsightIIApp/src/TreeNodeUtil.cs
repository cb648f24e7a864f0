using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.DataClient.Models.DataLoggers;
using Dorrero.InsightII.FirmwareManager;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.UIController;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Builds the tree nodes of the main window from configuration hierarchies, firmware files and
    /// device types. A configuration node's depth below its root node is its configuration level;
    /// the root (level 1) is identified by rootNodeID, like its configuration. The data loggers
    /// hang under one header node after the configuration nodes, one node per data logger section
    /// (AssetRootNodeIdentifier) holding one node per data logger.
    /// </summary>
    internal static class TreeNodeUtil
    {
        #region Public Methods

        /// <summary>
        /// Gets the tree of an offline configuration file.
        /// </summary>
        /// <param name="configHierarchy">Configuration hierarchy of the file.</param>
        /// <param name="rootNodeID">Path of the file, the key of the configuration.</param>
        public static TreeNode GetOfflineConfigurationNode(ConfigurationHierarchy configHierarchy, string rootNodeID)
        {
            ConfigNodeIdentifier rootIdentifier = new ConfigNodeIdentifier(ConfigurationType.Offline, rootNodeID, rootNodeID) { IsRootNode = true };
            return GetConfigurationNode(configHierarchy, ConfigurationType.Offline, rootNodeID, rootIdentifier, null);
        }

        /// <summary>
        /// Gets the tree of an online actuator's configuration; the node keeps the serial number as
        /// its text.
        /// </summary>
        /// <param name="onlineActuator">The actuator the configuration was read from.</param>
        /// <param name="configHierarchy">Configuration hierarchy read from the actuator.</param>
        /// <param name="rootNodeID">Serial number of the actuator, the key of the configuration.</param>
        /// <param name="assetRootNodes">The data logger section nodes, whose logs can be reloaded.</param>
        public static TreeNode GetOnlineConfigurationNode(Actuator onlineActuator, ConfigurationHierarchy configHierarchy, string rootNodeID, out List<TreeNode> assetRootNodes)
        {
            assetRootNodes = new List<TreeNode>();
            OnlineActuatorConfigNodeIdentifier rootIdentifier = new OnlineActuatorConfigNodeIdentifier(onlineActuator, ConfigurationType.OnlineActuator, rootNodeID, rootNodeID) { IsRootNode = true };
            TreeNode rootNode = GetConfigurationNode(configHierarchy, ConfigurationType.OnlineActuator, rootNodeID, rootIdentifier, assetRootNodes);
            rootNode.Text = rootNodeID;
            return rootNode;
        }

        /// <summary>
        /// Gets the tree of a configuration file read from a BST.
        /// </summary>
        /// <param name="bstFileInfo">The BST file the configuration was read from.</param>
        /// <param name="configHierarchy">Configuration hierarchy of the file.</param>
        /// <param name="rootNodeID">"BST name~mission time", the key of the configuration.</param>
        public static TreeNode GetBSTConfigurationNode(BSTFileInfo bstFileInfo, ConfigurationHierarchy configHierarchy, string rootNodeID)
        {
            BSTConfigFileIdentifier rootIdentifier = new BSTConfigFileIdentifier(bstFileInfo, ConfigurationType.BST, rootNodeID, rootNodeID) { IsRootNode = true };
            return GetConfigurationNode(configHierarchy, ConfigurationType.BST, rootNodeID, rootIdentifier, null);
        }

        /// <summary>
        /// Gets the node of an opened firmware file.
        /// </summary>
        public static TreeNode GetFirmwareNode(FirmwareDetails firmwareDetails, string nodeText)
        {
            return new TreeNode(nodeText) { Tag = new FirmwareNodeIdentifier() { FWDetails = firmwareDetails } };
        }

        /// <summary>
        /// Gets one header node per device type, named and captioned with the type.
        /// </summary>
        public static TreeNode[] GetDeviceTypeNodeList(ReadOnlyCollection<string> deviceTypes)
        {
            TreeNode[] deviceTypeNodes = new TreeNode[deviceTypes.Count];
            for (int i = 0; i < deviceTypes.Count; i++)
            {
                deviceTypeNodes[i] = new TreeNode(deviceTypes[i]) { Name = deviceTypes[i] };
            }
            return deviceTypeNodes;
        }

        #endregion

        #region Private Methods

        private static TreeNode GetConfigurationNode(ConfigurationHierarchy configHierarchy, ConfigurationType configType, string rootNodeID, ConfigNodeIdentifier rootIdentifier, List<TreeNode> assetRootNodes)
        {
            TreeNode rootNode = new TreeNode(configHierarchy.ConfigHeadData.NodeDisplayName) { Name = rootNodeID, Tag = rootIdentifier };
            AddConfigNodes(rootNode.Nodes, configHierarchy.ConfigHeadData.SubConfigData, configType, rootNodeID);

            if (configHierarchy.DataLoggerSections != null && configHierarchy.DataLoggerSections.Count > 0)
            {
                TreeNode dataLoggersNode = new TreeNode(configHierarchy.DataLoggerNodeDisplayName);
                foreach (DataLoggerSection section in configHierarchy.DataLoggerSections)
                {
                    TreeNode sectionNode = new TreeNode(section.DisplayName) { Name = section.ID, Tag = new AssetRootNodeIdentifier(section.ID) };
                    foreach (DataLoggerBaseModel dataLogger in section.GetDefinedDataLoggerModels())
                    {
                        DataLoggerEntry entry = dataLogger.DataLogEntry;
                        // The misc/maintenance log is data for other views and has no viewer of its own.
                        if (entry.LogType == DataLoggerType.MiscData)
                        {
                            continue;
                        }

                        sectionNode.Nodes.Add(new TreeNode(entry.DataLoggerDisplayName)
                        {
                            Name = entry.DataLoggerID,
                            Tag = new DataLoggerIdentifier(configType, rootNodeID, section.ID, entry.DataLoggerID)
                        });
                    }
                    dataLoggersNode.Nodes.Add(sectionNode);
                    if (assetRootNodes != null)
                    {
                        assetRootNodes.Add(sectionNode);
                    }
                }
                rootNode.Nodes.Add(dataLoggersNode);
            }
            return rootNode;
        }

        private static void AddConfigNodes(TreeNodeCollection nodes, ReadOnlyCollection<ConfigData> configDataList, ConfigurationType configType, string rootNodeID)
        {
            if (configDataList == null)
            {
                return;
            }
            foreach (ConfigData configData in configDataList)
            {
                TreeNode node = new TreeNode(configData.NodeDisplayName)
                {
                    Name = configData.NodeID,
                    Tag = new ConfigNodeIdentifier(configType, rootNodeID, configData.NodeID)
                };
                AddConfigNodes(node.Nodes, configData.SubConfigData, configType, rootNodeID);
                nodes.Add(node);
            }
        }

        #endregion
    }
}
