using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models
{
    /// <summary>
    /// Represents the model for the data logger entry which is retrieved from the configuration
    /// block for the different datalog types. 
    /// </summary>
    [Serializable]
    public class DataLoggerEntry
    {
        #region Constructor

        /// <summary>
        /// Leaves both strings null and ModuleID 0.
        /// </summary>
        internal DataLoggerEntry() { }

        /// <summary>
        /// dataLoggerID and dataLoggerName are both strings, so swapping them at a call site
        /// compiles without error. The argument order is id, then display name.
        /// </summary>
        internal DataLoggerEntry(DataLoggerType dataLogType, UInt16 moduleID, string dataLoggerID, string dataLoggerName)
        {
            ModuleID = moduleID;
            LogType = dataLogType;
            DataLoggerDisplayName = dataLoggerName;
            DataLoggerID = dataLoggerID;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the type of datalogger which this instance represents.
        /// </summary>
        public DataLoggerType LogType { get; internal set; }

        /// <summary>
        /// Gets the module id of the datalogger as defined in the Datalogger-Identification 
        /// property file.
        /// </summary>
        public UInt16 ModuleID { get; internal set; }

        /// <summary>
        /// Gets the Datalogger display name.
        /// </summary>
        public string DataLoggerDisplayName { get; internal set; }

        /// <summary>
        /// Gets the ID of the datalogger as defined in the ADF file.
        /// </summary>
        public string DataLoggerID { get; internal set; }

        #endregion Properties
    }
}
