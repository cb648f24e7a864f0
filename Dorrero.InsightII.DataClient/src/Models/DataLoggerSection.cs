/*
 * Holds the data logger models of one section, with its ID, asset ID and display name, and serves
 * them both in their given order and by data logger ID. The constructor copies the models into a
 * list and builds a lookup dictionary keyed by each model's DataLogEntry.DataLoggerID. Only the
 * list is serialized, so OnDeserialization rebuilds the dictionary from it after deserialization.
 */
using System;
using System.Collections.Generic;
using Dorrero.InsightII.Interfaces;
using System.Runtime.Serialization;
using Dorrero.InsightII.DataClient.Models.DataLoggers;

namespace Dorrero.InsightII.DataClient.Models
{
    /// <summary>
    /// Our collection object which will contain data logger models defined in configuration
    /// </summary>
    [Serializable]
    public class DataLoggerSection : IEnumerable<DataLoggerBaseModel> ,IDeserializationCallback 
    {

        /// <summary>
        /// Ordered store of the models; enumeration and the rebuild of the lookup both read from
        /// it.
        /// </summary>
        List<DataLoggerBaseModel> _listDataLoggerModels = new List<DataLoggerBaseModel>();
        /// <summary>
        /// Excluded from serialization, so field initializers do not run for it on deserialization
        /// and it stays null until OnDeserialization recreates it.
        /// </summary>
        [NonSerialized]
        Dictionary<string, DataLoggerBaseModel> _mapDataLoggerIdToBaseModel = new Dictionary<string, DataLoggerBaseModel>();
        private readonly Object _syncRoot = new Object();

        /// <summary>
        /// internal use only for repository
        /// </summary>
        /// <param name="dataLoggerSectionId"></param>
        /// <param name="assetID"></param>
        /// <param name="displayName"></param>
        /// <param name="dataLoggerModels"></param>
        internal DataLoggerSection(string dataLoggerSectionId ,ushort assetID ,string displayName ,
            ICollection<DataLoggerBaseModel> dataLoggerModels)
        {
            this.ID = dataLoggerSectionId;
            this.AssetID = assetID;
            this.DisplayName = displayName;

            // Copies the given collection, so later changes to the caller's collection are not
            // seen here; a null collection throws ArgumentNullException.
            _listDataLoggerModels = new List<DataLoggerBaseModel>(dataLoggerModels);

            foreach (DataLoggerBaseModel baseModel in _listDataLoggerModels)
            {
                // Uses indexer assignment rather than Add, so a duplicate DataLoggerID overwrites
                // the earlier model in the lookup without throwing, while both models remain in
                // the list.
                _mapDataLoggerIdToBaseModel[baseModel.DataLogEntry.DataLoggerID] = baseModel;
            }

        }

        public DataLoggerBaseModel this[string dataLoggerID]
        {
            get
            {

                DataLoggerBaseModel baseModelFound = null;
                // An unknown ID yields null rather than an exception; a null ID throws
                // ArgumentNullException.
                _mapDataLoggerIdToBaseModel.TryGetValue(dataLoggerID, out baseModelFound);
                return baseModelFound;
            }
        }

        #region  Properties

        public ushort AssetID
        {
            get; 
            internal set;
                               
        }


        public string ID
        {
            get; 
            internal set;
        }


        public string DisplayName
        {
            get; 
            internal set;
        }
        #endregion




        /// <summary>
        /// Returns a read-only wrapper over the live list, not a copy.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<DataLoggerBaseModel> GetDefinedDataLoggerModels()
        {
            return _listDataLoggerModels.AsReadOnly();
        }


        #region IEnumerable<DataLoggerBasemodel> Members

        public IEnumerator<DataLoggerBaseModel> GetEnumerator()
        {
            lock (_syncRoot)
            {
                // The lock covers only creating the enumerator, not the iteration that follows.
                return _listDataLoggerModels.GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (_syncRoot)
            {
                return  _listDataLoggerModels.GetEnumerator();
            }
        }

        #endregion

        #region IDeserializationCallback Members

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            _mapDataLoggerIdToBaseModel = new Dictionary<string, DataLoggerBaseModel>();
            foreach (DataLoggerBaseModel baseModel in _listDataLoggerModels)
            {
                // Applies the same rule as the constructor: the last model with a given ID wins
                // the lookup.
                _mapDataLoggerIdToBaseModel[baseModel.DataLogEntry.DataLoggerID] = baseModel;
            }
        }

        #endregion
    }
}
