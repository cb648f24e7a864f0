/*
 * An exception type with the standard constructors: none, a message, or a message plus inner
 * exception, marked serializable.
 */
namespace Dorrero.InsightII.DataClient.Exceptions
{
    [System.Serializable]
    public class InvalidParameterDefinitionException : System.Exception
    {
        public InvalidParameterDefinitionException() { }
        public InvalidParameterDefinitionException(string message) : base(message) { }
        public InvalidParameterDefinitionException(string message, System.Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds the exception from serialized data; the base constructor restores the message
        /// and inner exception.
        /// </summary>
        protected InvalidParameterDefinitionException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
