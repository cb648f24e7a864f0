using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dorrero.InsightII.DataClient.ConfigurationBlocks
{
    /// <summary>
    /// Represents a configuration node in level 3 of the configuration block.
    /// </summary>
    [Serializable]
    public class ConfigurationLevel3Node
    {
        private List<ConfigurationLevel4Node> _listLevel4Nodes = new List<ConfigurationLevel4Node>();

        /// <summary>
        /// Leaves ConfigNode null and the level-4 list empty.
        /// </summary>
        internal ConfigurationLevel3Node() { }

        internal ConfigurationLevel3Node(ConfigurationNode configNode, ICollection<ConfigurationLevel4Node> level4Nodes)
        {
            ConfigNode = configNode;
            // Copies the collection. A null collection throws ArgumentNullException.
            _listLevel4Nodes = new List<ConfigurationLevel4Node>(level4Nodes);
        }

        /// <summary>
        /// Gets the instance of <see cref="ConfigurationNode"/> for this node.
        /// </summary>
        public ConfigurationNode ConfigNode { get; internal set; }

        /// <summary>
        /// Gets the level 4 <see cref="ConfigurationLevel4Node"/> instances associated with this node.
        /// </summary>
        public ReadOnlyCollection<ConfigurationLevel4Node> ConfigLevel4NodeCollection
        {
            get
            {
                return _listLevel4Nodes.AsReadOnly();
            }
        }

        public bool HasSubNodes
        {
            get
            {
                // True only when at least one level-4 node is present.
                return (_listLevel4Nodes != null && _listLevel4Nodes.Count != 0);
            }
        }

        public string ConfigNodeID { get; internal set; }

        public string DisplayName { get; internal set; }

        internal void AddLevel4Node(ConfigurationLevel4Node level4Node)
        {
            // Appends without a duplicate check. ConfigLevel4NodeCollection wraps the live list,
            // so existing views show the new node.
            _listLevel4Nodes.Add(level4Node);
        }
    }
}
