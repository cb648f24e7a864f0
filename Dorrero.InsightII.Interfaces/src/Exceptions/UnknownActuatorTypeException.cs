using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when no ADF is installed for an actuator type.
    /// </summary>
    [Serializable]
    public class UnknownActuatorTypeException : Exception
    {
        public UnknownActuatorTypeException() { }
        public UnknownActuatorTypeException(string message) : base(message) { }
        public UnknownActuatorTypeException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Constructor that also keeps the unknown type code.
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="actuatorTypeCode">The actuator type code that has no ADF</param>
        public UnknownActuatorTypeException(string message, string actuatorTypeCode) : base(message) { ActuatorTypeCode = actuatorTypeCode; }

        protected UnknownActuatorTypeException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The actuator type code that has no ADF.
        /// </summary>
        public string ActuatorTypeCode { get; private set; }
    }
}
