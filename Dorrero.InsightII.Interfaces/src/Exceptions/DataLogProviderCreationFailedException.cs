using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a data-log provider cannot be created.
    /// </summary>
    [Serializable]
    public class DataLogProviderCreationFailedException : Exception
    {
        public DataLogProviderCreationFailedException() { }
        public DataLogProviderCreationFailedException(string message) : base(message) { }
        public DataLogProviderCreationFailedException(string message, Exception inner) : base(message, inner) { }
        protected DataLogProviderCreationFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
