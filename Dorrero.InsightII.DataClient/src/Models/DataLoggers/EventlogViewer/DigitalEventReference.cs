using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer
{
    /// <summary>
    /// Represents an instance of <see cref="DigitalEvent"/> which is referenced by 
    /// an 'Event byte'.
    /// </summary>
    [System.Serializable]
    public class DigitalEventReference : EventReference
    {
        #region Constructor

        internal DigitalEventReference(string displayHeaderName, DigitalEvent digitalEvent)
            : base(displayHeaderName)
        {
            // ReferenceID reads Event.ID, so a null digitalEvent makes ReferenceID throw
            // NullReferenceException.
            Event = digitalEvent;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the event ID.
        /// </summary>
        public override string ReferenceID
        {
            get { return Event.ID; }
        }

        /// <summary>
        /// Gets the event type.
        /// </summary>
        public override EventType EventType
        {
            // Fixed to Digital, whatever the referenced event holds.
            get { return EventType.Digital; }
        }        

        /// <summary>
        /// Gets the instance of <see cref="DigitalEvent"/>.
        /// </summary>
        public DigitalEvent Event { get; internal set; }

        #endregion Properties
    }
}
