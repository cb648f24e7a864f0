using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a configuration header cannot be created.
    /// </summary>
    [Serializable]
    public class ConfigHeaderCreationFailedException : Exception
    {
        public ConfigHeaderCreationFailedException() { }
        public ConfigHeaderCreationFailedException(string message) : base(message) { }
        public ConfigHeaderCreationFailedException(string message, Exception inner) : base(message, inner) { }
        protected ConfigHeaderCreationFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
