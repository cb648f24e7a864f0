using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when the login to an actuator fails.
    /// </summary>
    [Serializable]
    public class ActuatorAuthenticationFailedException : Exception
    {
        public ActuatorAuthenticationFailedException() { }
        public ActuatorAuthenticationFailedException(string message) : base(message) { }
        public ActuatorAuthenticationFailedException(string message, Exception inner) : base(message, inner) { }
        protected ActuatorAuthenticationFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
