using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when an actuator password cannot be changed.
    /// </summary>
    [Serializable]
    public class OnlineActuatorChangePasswordFailedException : Exception
    {
        public OnlineActuatorChangePasswordFailedException() { }
        public OnlineActuatorChangePasswordFailedException(string message) : base(message) { }
        public OnlineActuatorChangePasswordFailedException(string message, Exception inner) : base(message, inner) { }
        protected OnlineActuatorChangePasswordFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
