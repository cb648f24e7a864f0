using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a configuration data provider cannot be created.
    /// </summary>
    [Serializable]
    public class ConfigProviderCreationFailedException : Exception
    {
        public ConfigProviderCreationFailedException() { }
        public ConfigProviderCreationFailedException(string message) : base(message) { }
        public ConfigProviderCreationFailedException(string message, Exception inner) : base(message, inner) { }
        protected ConfigProviderCreationFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
