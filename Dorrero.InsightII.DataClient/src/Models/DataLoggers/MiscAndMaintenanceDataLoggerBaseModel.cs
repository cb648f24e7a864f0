/*
 * Data logger model for miscellaneous and maintenance logs. At construction it takes the log field
 * collection and indexes every field by its Name, so GetDataLogRef can find a field by reference
 * ID. Parameter groups are attached afterwards through SetParamGoupsCollection and read back
 * through ParamGroups, which stays null until then. The current login level is a plain property
 * set by the caller.
 */
using System;
using System.Collections.Generic;
using Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers
{
    [Serializable]
    public class MiscAndMaintenanceDataLoggerBaseModel : DataLoggerBaseModel
    {
        #region Class declarations
        private ICollection<DataLogField> _dataLogFieldCollection;
        private Dictionary<string, DataLogField> _mapdataLogFiledCollection;
        private MiscAndMaintenanceParameterGroups _paramGroups;
        #endregion

        #region public methods

        /// <summary>
        /// Get the Data Log ReferenceID for the corrosponding log field
        /// </summary>
        public DataLogField GetDataLogRef(string refID)
        {
            // This uses the dictionary indexer, so an ID that matches no field Name throws
            // KeyNotFoundException rather than returning null.
            return _mapdataLogFiledCollection[refID];
        }

        public MiscAndMaintenanceParameterGroups ParamGroups
        {
            get
            {
                return _paramGroups;
            }
        }

        /// <summary>
        /// Sets the miscellaneous and maintenance parameter groups.
        /// </summary>
        /// <param name="paramGroups">MiscAndMaintenanceParameterGroups</param>
        public void SetParamGoupsCollection(MiscAndMaintenanceParameterGroups paramGroups)
        {
            _paramGroups = paramGroups;
        }

        public LoginLevel CurrLoginLevel { get; set; }

        #endregion
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MiscAndMaintenanceDataLoggerBaseModel" /> class.
        /// </summary>
        /// <param name="dataLoggerEntry">data log entry</param>
        internal MiscAndMaintenanceDataLoggerBaseModel(DataLoggerEntry dataLoggerEntry, ICollection<DataLogField> dataLogFieldCollection)
            : base(dataLoggerEntry)
        {
            _mapdataLogFiledCollection = new Dictionary<string, DataLogField>();
            this._dataLogFieldCollection = dataLogFieldCollection;

            foreach (var item in _dataLogFieldCollection)
            {
                // Add rejects repeated keys, so two fields with the same Name make the constructor
                // throw ArgumentException, and a null Name throws ArgumentNullException.
                _mapdataLogFiledCollection.Add(item.Name, item);
            }
        }
        #endregion
    }
}
