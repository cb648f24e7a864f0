using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when the communication channel to a device fails.
    /// </summary>
    [Serializable]
    public class CommunicationFailedException : Exception
    {
        public CommunicationFailedException() { }
        public CommunicationFailedException(string message) : base(message) { }
        public CommunicationFailedException(string message, Exception inner) : base(message, inner) { }
        protected CommunicationFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
