using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer
{
    /// <summary>
    /// Refers to an Event instance.
    /// </summary>
    [Serializable]
    public class EventReference
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EventReference" /> class.
        /// </summary>
        /// <param name="displayHeaderName">Display name of the header.</param>
        public EventReference(string displayHeaderName)
        {
            // The header name is optional and may be null.
            DisplayHeaderName = displayHeaderName;
        }
        #endregion

        /// <summary>
        /// Returns the type of the event.
        /// </summary>
        /// <value>The type of the event.</value>
        public virtual EventType EventType
        {
            get
            {
                //default implementation should return None.
                return EventType.None;
            }
        }

        /// <summary>
        /// Returns the reference ID.
        /// </summary>
        /// <value>The reference ID.</value>
        public virtual string ReferenceID
        {
            get
            {
                // Every base instance returns this same string. References can only be told apart
                // by ID in subclasses that override it, such as AnalogEventReference.
                return "falseId";
            }
        }

        /// <summary>
        /// Gets an optional display name of the event field.
        /// </summary>
        /// <value>The name of the display header.</value>
        public string DisplayHeaderName { get; internal set; }
    }
}
