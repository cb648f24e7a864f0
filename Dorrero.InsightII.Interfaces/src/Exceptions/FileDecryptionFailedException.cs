using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a file cannot be decrypted.
    /// </summary>
    [Serializable]
    public class FileDecryptionFailedException : Exception
    {
        public FileDecryptionFailedException() { }
        public FileDecryptionFailedException(string message) : base(message) { }
        public FileDecryptionFailedException(string message, Exception inner) : base(message, inner) { }
        protected FileDecryptionFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
