using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a configuration cannot be uploaded to a device.
    /// </summary>
    [Serializable]
    public class OnlineActuatorUploadFailedException : Exception
    {
        public OnlineActuatorUploadFailedException() { }
        public OnlineActuatorUploadFailedException(string message) : base(message) { }
        public OnlineActuatorUploadFailedException(string message, Exception inner) : base(message, inner) { }
        protected OnlineActuatorUploadFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
