using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when an online actuator cannot be updated.
    /// </summary>
    [Serializable]
    public class OnlineActuatorUpdateFailedException : Exception
    {
        public OnlineActuatorUpdateFailedException() { }
        public OnlineActuatorUpdateFailedException(string message) : base(message) { }
        public OnlineActuatorUpdateFailedException(string message, Exception inner) : base(message, inner) { }
        protected OnlineActuatorUpdateFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
