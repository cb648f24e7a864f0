using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a device command completes with a result other than success.
    /// </summary>
    [Serializable]
    public class CommandFailedException : Exception
    {
        public CommandFailedException() { }
        public CommandFailedException(string message) : base(message) { }
        public CommandFailedException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Constructor that also keeps the command result.
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="result">The result the command completed with</param>
        public CommandFailedException(string message, CmdResult result) : base(message) { Result = result; }

        protected CommandFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The result the command completed with (Error unless given).
        /// </summary>
        public CmdResult Result { get; private set; } = CmdResult.Error;
    }
}
