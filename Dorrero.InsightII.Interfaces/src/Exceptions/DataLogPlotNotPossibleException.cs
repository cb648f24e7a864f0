using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a data-log viewer cannot show its data.
    /// </summary>
    [Serializable]
    public class DataLogPlotNotPossibleException : Exception
    {
        public DataLogPlotNotPossibleException() { }
        public DataLogPlotNotPossibleException(string message) : base(message) { }
        public DataLogPlotNotPossibleException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Constructor that also keeps the kind of viewer that failed.
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="dataLogType">The kind of data-log viewer</param>
        public DataLogPlotNotPossibleException(string message, DataLoggerType dataLogType) : base(message) { DataLogType = dataLogType; }

        protected DataLogPlotNotPossibleException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The kind of data-log viewer that failed.
        /// </summary>
        public DataLoggerType DataLogType { get; private set; }
    }
}
