using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when the mission description file cannot be found.
    /// </summary>
    [Serializable]
    public class MissionDescriptionFileNotFoundException : Exception
    {
        public MissionDescriptionFileNotFoundException() { }
        public MissionDescriptionFileNotFoundException(string message) : base(message) { }
        public MissionDescriptionFileNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected MissionDescriptionFileNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
