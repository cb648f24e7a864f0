using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers
{
    /// <summary>
    /// Represents the base data model for the data loggers.
    /// </summary>
    [Serializable]
    public abstract class DataLoggerBaseModel
    {
        #region Instance Fields

        /// <summary>
        /// NonSerialized, so FieldDataProvider is null after deserialization until it is assigned
        /// again.
        /// </summary>
        [NonSerialized]
        private IFieldDataProvider _fieldDataProvider;
        #endregion Instance Fields

        #region Constructor

        protected DataLoggerBaseModel(DataLoggerEntry dataLoggerEntry)
        {
            // Stored by reference without a null check.
            DataLogEntry = dataLoggerEntry;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the datalogger entry.
        /// </summary>
        public DataLoggerEntry DataLogEntry { get; internal set; }

        /// <summary>
        /// Gets or sets the instance of <see cref="IFieldDataProvider"/> which is used to provide
        /// reference to the field present in a record.
        /// </summary>
        public IFieldDataProvider FieldDataProvider
        {
            get
            {
                return _fieldDataProvider;
            }
            set
            {
                _fieldDataProvider = value;
            }
        }
        #endregion Properties
    }
}
