/*
 * A plain exception subclass with no state of its own; its constructors pass the message and inner
 * exception straight to Exception.
 */
using System;

namespace Dorrero.InsightII.DataClient.Exceptions
{
    [Serializable]
    public class DataTypeMismatchException : Exception
    {
        public DataTypeMismatchException() { }
        public DataTypeMismatchException(string message) : base(message) { }
        public DataTypeMismatchException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Deserialization constructor, which base uses to restore the message and inner exception
        /// from the SerializationInfo; [Serializable] exceptions need it.
        /// </summary>
        protected DataTypeMismatchException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
