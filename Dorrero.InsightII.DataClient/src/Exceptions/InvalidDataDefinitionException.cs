/*
 * Defines an exception type carrying an optional message and inner exception, with the usual
 * constructor set plus one for serialization.
 */
using System;

namespace Dorrero.InsightII.DataClient.Exceptions
{
    [Serializable]
    public class InvalidDataDefinitionException : Exception
    {
        public InvalidDataDefinitionException()
        {
        }

        public InvalidDataDefinitionException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Stores the causing exception as InnerException, so its details survive the wrap.
        /// </summary>
        public InvalidDataDefinitionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Deserialization constructor; it only forwards to the base class, so no extra fields are
        /// restored.
        /// </summary>
        protected InvalidDataDefinitionException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
}
