using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a configuration file cannot be generated.
    /// </summary>
    [Serializable]
    public class InvalidACFFileGenerationException : Exception
    {
        public InvalidACFFileGenerationException() { }
        public InvalidACFFileGenerationException(string message) : base(message) { }
        public InvalidACFFileGenerationException(string message, Exception inner) : base(message, inner) { }
        protected InvalidACFFileGenerationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
