using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a connection to a device cannot be made.
    /// </summary>
    [Serializable]
    public class ConnectionFailedException : Exception
    {
        public ConnectionFailedException() { }
        public ConnectionFailedException(string message) : base(message) { }
        public ConnectionFailedException(string message, Exception inner) : base(message, inner) { }
        protected ConnectionFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
