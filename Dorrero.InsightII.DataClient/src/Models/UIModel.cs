/*
 * UI model that ties the root of the configuration tree to the list of data logger sections and
 * their header text. The constructor copies the sections into a list and indexes them by ID in a
 * map that is not serialized. After deserialization, OnDeserialization rebuilds the map from the
 * list, so the list is the only serialized copy of the sections. GetDataLoggerSection looks
 * sections up in the map; the other accessors return the root node, the header text and a
 * read-only view of the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dorrero.InsightII.DataClient.ConfigurationBlocks;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.DataClient.Models
{
    [Serializable]
    public class UIModel : System.Runtime.Serialization.IDeserializationCallback
    {
        #region Class declarations

        ConfigurationLevel1Node _configRootNode;
        List<DataLoggerSection> _listDataLoggerSections = new List<DataLoggerSection>();
        /// <summary>
        /// Excluded from serialization, and binary deserialization does not run field initializers,
        /// so this map stays unset until OnDeserialization rebuilds it.
        /// </summary>
        [NonSerialized]
        Dictionary<string, DataLoggerSection> _mapDataLoggerSections = new Dictionary<string, DataLoggerSection>();
        string _dataLoggerSectionCollectionHeaderName = "Data logger sections";

        #endregion

        #region Constructors
        internal UIModel(ConfigurationLevel1Node configHeadNode, string dataLoggerSectionCollectionHeaderName,
            ICollection<DataLoggerSection> dataLoggerSections)
        {
            _configRootNode = configHeadNode;
            _dataLoggerSectionCollectionHeaderName = dataLoggerSectionCollectionHeaderName;
            _listDataLoggerSections = new List<DataLoggerSection>(dataLoggerSections);
            foreach (DataLoggerSection dataLoggerSection in _listDataLoggerSections)
            {
                // The indexer overwrites existing keys, so with duplicate IDs the list keeps every
                // section, but the map, and thus GetDataLoggerSection, returns the last one.
                _mapDataLoggerSections[dataLoggerSection.ID] = dataLoggerSection;
            }
        }
        #endregion

        #region public methods

        public ConfigurationLevel1Node GetConfigurationNode()
        {
            return _configRootNode;
        }

        public string DataLoggersSectionHeader
        {
            get { return _dataLoggerSectionCollectionHeaderName;    }
        }

        public ReadOnlyCollection<DataLoggerSection> GetDefinedDataLoggerSections()
        {
            return _listDataLoggerSections.AsReadOnly();
        }
        #endregion

        #region IDeserializationCallback members

        /// <summary>
        /// Used to rebuild the data logger section map since a dictionary cannot be serialized.
        /// </summary>
        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            _mapDataLoggerSections = new Dictionary<string, DataLoggerSection>();
            foreach (DataLoggerSection dataLoggerSection in _listDataLoggerSections)
            {
                _mapDataLoggerSections[dataLoggerSection.ID] = dataLoggerSection;
            }
        }
      
        #endregion

        #region Public methods
        /// <summary>
        /// Gets the datalogger model from the datalogger section
        /// </summary>
        /// <param name="dataLoggerSectionID">data logger section id</param>
        public DataLoggerSection GetDataLoggerSection(string dataLoggerSectionID)
        {
            LogWriter.Write(LogWriter.Level.Tracking, "Entering UIModel=>GetDataLoggerSection(..).");
            DataLoggerSection dataLoggerSection = null;
            // An unknown ID leaves the result null, so callers get null rather than an exception;
            // a null ID makes TryGetValue throw ArgumentNullException.
            _mapDataLoggerSections.TryGetValue(dataLoggerSectionID, out dataLoggerSection);
            LogWriter.Write(LogWriter.Level.Tracking, "Exit UIModel=>GetDataLoggerSection(..).");
            return dataLoggerSection;
        }

        #endregion
    }
}
