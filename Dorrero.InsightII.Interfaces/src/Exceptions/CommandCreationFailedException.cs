using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a device command cannot be built.
    /// </summary>
    [Serializable]
    public class CommandCreationFailedException : Exception
    {
        public CommandCreationFailedException() { }
        public CommandCreationFailedException(string message) : base(message) { }
        public CommandCreationFailedException(string message, Exception inner) : base(message, inner) { }
        protected CommandCreationFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
