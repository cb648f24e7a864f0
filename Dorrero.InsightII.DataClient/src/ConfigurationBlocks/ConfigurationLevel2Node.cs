/*
 * Models the middle level of the configuration tree: a level-2 node pairs one ConfigurationNode
 * with its list of level-3 children, an ID that finds it among its siblings, and a display name.
 * Children come from the constructor or from AddLevel3Node, and callers read them through a
 * read-only view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace Dorrero.InsightII.DataClient.ConfigurationBlocks
{
    [Serializable]
    public class ConfigurationLevel2Node
    {
        #region private members

        List<ConfigurationLevel3Node> _listLevel3Nodes = new List<ConfigurationLevel3Node>();
        #endregion

        #region Constructors
        
        internal ConfigurationLevel2Node()
        {
        }

        internal ConfigurationLevel2Node(ConfigurationNode configNode,
            ICollection<ConfigurationLevel3Node> level3Nodes)
        {
            ConfigNode = configNode;
            // Copies the given collection so this node owns its own list; a null argument throws
            // ArgumentNullException.
            _listLevel3Nodes = new List<ConfigurationLevel3Node>(level3Nodes);
        }
        #endregion

        #region Public members

        public ConfigurationNode ConfigNode { get; internal set; }

        public ReadOnlyCollection<ConfigurationLevel3Node> ConfigLevel3NodeCollection
        {
            get
            {
                return _listLevel3Nodes.AsReadOnly();
            }
        }


        public bool HasSubNodes
        {
            get
            {
                // False both for a missing list and for an empty one, for example a node made by
                // the parameterless constructor with no AddLevel3Node calls yet.
                return ((_listLevel3Nodes != null) && (_listLevel3Nodes.Count != 0));
            }
        }

        //actuator configuratio level-2 node identifier. 
        //Required to identify a node inside the level-2 node collection
        public string ConfigNodeID { get; internal set; }
        //display name of the node
        public string DisplayName { get; internal set; }
        #endregion

        #region Private Methods

        internal void AddLevel3Node(ConfigurationLevel3Node level3Node)
        {
            _listLevel3Nodes.Add(level3Node);
        }
        #endregion

    }
}
