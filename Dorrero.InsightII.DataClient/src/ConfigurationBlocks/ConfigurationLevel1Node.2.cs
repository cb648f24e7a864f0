/*
 * Models the top of a layered configuration tree: a named header that holds an ordered list of
 * level-2 nodes. The nodes come either all at once through the constructor or one at a time
 * through AddLevel2Node, and callers see them only through a read-only view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace Dorrero.InsightII.DataClient.ConfigurationBlocks
{
    [Serializable]
    public class ConfigurationLevel1Node
    {
        #region Class declarations

        List<ConfigurationLevel2Node> _level2NodeList = new List<ConfigurationLevel2Node>();
        #endregion

        #region Constructors
        internal ConfigurationLevel1Node()
        {
        }

        internal ConfigurationLevel1Node(string headerName, ICollection<ConfigurationLevel2Node> level2CollectionNode)
        {
            Name = headerName;
            // The incoming collection is copied, so later changes to the caller's collection do
            // not reach this node, and a null argument makes the List constructor throw
            // ArgumentNullException.
            _level2NodeList = new List<ConfigurationLevel2Node>(level2CollectionNode);
           
        }
        #endregion

        public string Name { get; internal set; }

        public ReadOnlyCollection<ConfigurationLevel2Node> ConfigLevel2NodeCollection
        {
            // AsReadOnly wraps the live list rather than copying it, so nodes added later through
            // AddLevel2Node also show up in a view obtained earlier.
            get { return _level2NodeList.AsReadOnly(); }
        }

        public bool HasSubNodes
        {
            get
            {
                return ((_level2NodeList != null) && (_level2NodeList.Count != 0));
            }
        }

        #region Private Methods
        
        internal void AddLevel2Node(ConfigurationLevel2Node configLevel2Node)
        {
            _level2NodeList.Add(configLevel2Node);
        }
        #endregion
    }
}
