using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when the ADF store cannot be found.
    /// </summary>
    [Serializable]
    public class ADFStoreNotFoundException : Exception
    {
        public ADFStoreNotFoundException() { }
        public ADFStoreNotFoundException(string message) : base(message) { }
        public ADFStoreNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected ADFStoreNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
