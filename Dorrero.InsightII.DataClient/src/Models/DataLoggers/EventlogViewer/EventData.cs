using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer
{
    /// <summary>
    /// Represents the information contained with in the eventlog.
    /// </summary>
    public class EventData
    {
        /// <summary>
        /// Leaves EventID null, EventType at its default and Data at zero.
        /// </summary>
        internal EventData()
        {

        }

        /// <summary>
        /// Plain holder for one event-log record; it is not marked Serializable, unlike the other
        /// log model types.
        /// </summary>
        internal EventData(string eventID, EventType eventType, int data)
        {
            this.EventID = eventID;
            this.EventType = eventType;
            this.Data = data;
        }

        /// <summary>
        /// Gets or sets the event ID.
        /// </summary>
        public string EventID { get; set; }

        /// <summary>
        /// Gets or sets the event type.
        /// </summary>
        public EventType EventType { get; set; }

        /// <summary>
        /// Gets or sets the event data.
        /// </summary>
        public int Data { get; set; }
    }
}
