/*
 * Binds an AnalogEvent to a display header so it can stand wherever an EventReference is expected.
 * It reports the Analog event type and takes its ID from the event itself.
 */
using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer
{
    [Serializable]
    public class AnalogEventReference : EventReference
    {
        #region Constructors
        internal AnalogEventReference(string displayHeaderName,AnalogEvent analogEvent)
            :base(displayHeaderName)
        {
            Event = analogEvent;
        }

        #endregion

        #region EventReference methods

        public override EventType EventType
        {
            get
            {
                return EventType.Analog;
            }
        }
        #endregion
        #region public methods

        public override string ReferenceID
        {
            // Reads through Event, so Event must be non-null whenever ReferenceID is read.
            get { return Event.ID; }
        }

       
        #endregion

        public AnalogEvent Event { get; internal set; }
      
    }
}
