using System;

namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// Raised when a command of an action button could not be sent to the actuator; the message
    /// is shown to the user.
    /// </summary>
    [Serializable]
    public class ActionCommandFailedException : Exception
    {
        public ActionCommandFailedException(string message, Exception inner) : base(message, inner) { }
        protected ActionCommandFailedException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
