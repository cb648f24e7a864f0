using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dorrero.InsightII.DataClient.ConfigurationBlocks
{
    /// <summary>
    /// A top-level configuration menu node that holds its level 2 children in insertion order.
    /// </summary>
    [Serializable]
    public class ConfigurationLevel1Node
    {
        #region Constructors

        internal ConfigurationLevel1Node()
        {
        }

        internal ConfigurationLevel1Node(ConfigurationNode configNode, ICollection<ConfigurationLevel2Node> level2Nodes)
        {
            ConfigNode = configNode;
            // The children are copied, so later changes to the caller's collection do not reach
            // this node. A null collection throws.
            _listLevel2Nodes = new List<ConfigurationLevel2Node>(level2Nodes);
        }

        #endregion Constructors

        private List<ConfigurationLevel2Node> _listLevel2Nodes = new List<ConfigurationLevel2Node>();

        #region ConfigurationBlockViewer Members
        /// <summary>
        /// Get ConfigNodeID is used as key to identify a ConfigurationLevel1Nodes
        /// Added for XML Serelization support
        /// </summary>
        public string ConfigNodeID
        {
            get
            {
                // ConfigNodeID and DisplayName both come from the referenced index's current value
                // and follow it as it changes. They throw if IndexReference is unset.
                return Convert.ToString(IndexReference.Value)?? string.Empty;
            }
        }

        /// <summary>
        /// Gets the name of the configuration node
        /// </summary>
        public string DisplayName
        {
            get
            {
                return Convert.ToString(IndexReference.Value) ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets the underlying ADF configuration node.
        /// </summary>
        public ConfigurationNode ConfigNode { get; internal set; }

        /// <summary>
        /// Gets the collection of child nodes.
        /// </summary>
        public ReadOnlyCollection<ConfigurationLevel2Node> ConfigLevel2NodeCollection
        {
            // Callers get a read-only view; new children are added only through AddLevel2Node.
            get { return _listLevel2Nodes.AsReadOnly(); }
        }

        /// <summary>
        /// Gets a value indicating whether this configuration node has child nodes
        /// </summary>
        public bool HasSubNodes
        {
            get { return (_listLevel2Nodes != null) && (_listLevel2Nodes.Count != 0); }
        }
        
        #endregion

        #region Internal methods and Properties

        /// <summary>
        /// Gets or sets the actuator index specified in this configuration node.
        /// </summary>
        internal ActuatorIndex IndexReference { get; set; }

        /// <summary>
        /// Adds a child node to _listLevel2Nodes
        /// </summary>
        /// <param name="level2Node"></param>
        internal void AddLevel2Node(ConfigurationLevel2Node level2Node)
        {
            _listLevel2Nodes.Add(level2Node);
        }
        #endregion

    }
}
