using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when an ACF file is invalid (empty).
    /// </summary>
    [Serializable]
    public class InvalidACFFileException : Exception
    {
        public InvalidACFFileException() { }
        public InvalidACFFileException(string message) : base(message) { }
        public InvalidACFFileException(string message, Exception inner) : base(message, inner) { }
        protected InvalidACFFileException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
