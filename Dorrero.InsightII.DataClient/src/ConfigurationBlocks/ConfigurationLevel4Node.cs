using System;

namespace Dorrero.InsightII.DataClient.ConfigurationBlocks
{
    /// <summary>
    /// A fourth-level configuration menu node. Its ID and display name are set directly rather than
    /// derived from an index.
    /// </summary>
    [Serializable]
    public class ConfigurationLevel4Node
    {
        internal ConfigurationLevel4Node()
        {
        }

        internal ConfigurationLevel4Node(ConfigurationNode configNode)
        {
            ConfigNode = configNode;
        }

        /// <summary>
        /// Gets the underlying ADF configuration node.
        /// </summary>
        public ConfigurationNode ConfigNode { get; internal set; }

        /// <summary>
        /// Get ConfigNodeID is used as key to identify a ConfigurationLevel4Node
        /// </summary>
        public string ConfigNodeID { get; internal set; }

        /// <summary>
        /// Defaults to null unless assigned after construction.
        /// </summary>
        public string DisplayName { get; internal set; }
    }
}
