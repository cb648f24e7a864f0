using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when an XML file does not validate against its schema.
    /// </summary>
    [Serializable]
    public class SchemaValidationFailedException : Exception
    {
        public SchemaValidationFailedException() { }
        public SchemaValidationFailedException(string message) : base(message) { }
        public SchemaValidationFailedException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Constructor that also keeps the name of the file that failed.
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="fileName">The file that failed validation, or null</param>
        public SchemaValidationFailedException(string message, string fileName) : base(message) { FileName = fileName; }

        protected SchemaValidationFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The file that failed validation, or null.
        /// </summary>
        public string FileName { get; private set; }
    }
}
