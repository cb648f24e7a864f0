using System;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer
{
    /// <summary>
    /// Description of an analog event. Its properties are set internally after construction.
    /// ToString returns DisplayName so list controls show it, and that is null when unset.
    /// </summary>
    [Serializable]
    public class AnalogEvent
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalogEvent" /> class.
        /// </summary>
        internal AnalogEvent()
        {
        }
        #endregion

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public string ID { get; internal set; }

        /// <summary>
        /// Gets the name of the ID.
        /// </summary>
        /// <value>The name of the ID.</value>
        public int FieldID { get; internal set; }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>The name of the display.</value>
        public string DisplayName { get; internal set; }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>Name of the Event to display.</returns>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
