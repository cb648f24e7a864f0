using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.DataClient.Exceptions
{
    /// <summary>
    /// An exception raised if a constraint on the attribute fails in a set operation.
    /// </summary>
    [Serializable()]
    public class ConstraintFailedException : Exception
    {
        /// <summary>
        /// The name of the constraint that failed.
        /// </summary>
        public string ConstraintName { get; internal set; }
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ConstraintFailedException() { }
        /// <summary>
        /// Constructor that takes the constraint name and message.
        /// </summary>
        /// <param name="constraintName">The name of the constraint</param>
        /// <param name="message">The message to be associated with this exception.</param>
        public ConstraintFailedException(string constraintName, string message) : base(message) { ConstraintName = constraintName; }
        /// <summary>
        /// Constructor that takes the constraint name, message and an inner exception.
        /// </summary>
        /// <param name="constraintName">The name of the constraint.</param>
        /// <param name="message">The message to be associated with this exception.</param>
        /// <param name="inner">The inner exception for wrapping</param>
        public ConstraintFailedException(string constraintName, string message, Exception inner) : base(message, inner) { ConstraintName = constraintName; }
        /// <summary>
        /// Constructor that takes serialization information and context.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The serialization context.</param>
        protected ConstraintFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
