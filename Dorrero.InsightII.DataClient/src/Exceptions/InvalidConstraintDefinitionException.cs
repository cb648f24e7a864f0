/*
 * An exception subclass that adds no state, so handlers can tell it apart only by its type; each
 * constructor forwards its message and inner exception unchanged.
 */
using System;

namespace Dorrero.InsightII.DataClient.Exceptions
{
    [Serializable]
    public class InvalidConstraintDefinitionException : Exception
    {
        public InvalidConstraintDefinitionException() { }
        public InvalidConstraintDefinitionException(string message) : base(message) { }
        public InvalidConstraintDefinitionException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Protected so that only subclasses and the serialization runtime call it; base rebuilds
        /// the stored state from SerializationInfo.
        /// </summary>
        protected InvalidConstraintDefinitionException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
