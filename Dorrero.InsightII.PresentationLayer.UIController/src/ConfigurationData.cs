/*
 * Models configuration as trees of nodes, and each hierarchy joins a root node with a data logger
 * name, its sections and a model.
 */
using System.Collections.ObjectModel;
using Dorrero.InsightII.DataClient.Models;

namespace Dorrero.InsightII.PresentationLayer.UIController
{
    public class ConfigData
    {
        public string NodeDisplayName { get; internal set; }
        public string NodeID { get; internal set; }
        /// <summary>
        /// Children are nodes of this same type, so the tree can nest to any depth.
        /// </summary>
        public ReadOnlyCollection<ConfigData> SubConfigData { get; internal set; }
    }

    public class ConfigurationHierarchy
    {
        public ConfigData ConfigHeadData { get; internal set; }
        public string DataLoggerNodeDisplayName { get; internal set; }
        public ReadOnlyCollection<DataLoggerSection> DataLoggerSections { get; internal set; }
        /// <summary>
        /// This is the only property here that code outside the assembly can set.
        /// </summary>
        public ConfigurationModel ConfigurationModel { get; set; }
    }
}
