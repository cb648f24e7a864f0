using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.DataClient.Exceptions
{
    /// <summary>
    /// An exception that is thrown if an add, update or delete operation which requires knowledge of the type is presented an unknown type.
    /// </summary>
    [Serializable()]
    public class UnKnownDataTypeException : Exception
    {
        /// <summary>
        /// Creates an empty instance of the unknown data type exception.
        /// </summary>
        public UnKnownDataTypeException() { }
        /// <summary>
        /// Creates an instance of the exception using the message supplied.
        /// </summary>
        /// <param name="message">The exceptions message</param>
        public UnKnownDataTypeException(string message) : base(message) { }
        /// <summary>
        /// Creates an instance of the exception using the message and inner exception supplied.
        /// </summary>
        /// <param name="message">The exception's message</param>
        /// <param name="inner">The inner exception</param>
        public UnKnownDataTypeException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Creates an instance of the exception using the serialization information and context supplied.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected UnKnownDataTypeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
