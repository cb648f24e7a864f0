using System;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer
{
    /// <summary>
    /// Description of a digital event.
    /// </summary>
    [Serializable]
    public class DigitalEvent
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalEvent" /> class.
        /// </summary>
        internal DigitalEvent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalEvent" /> class.
        /// </summary>
        /// <param name="bitPosition">The bit position.</param>
        /// <param name="id">The id.</param>
        /// <param name="displayName">Display name of the.</param>
        /// <param name="fieldID">The field ID.</param>
        internal DigitalEvent(int bitPosition, string id, string displayName, int fieldID)
        {
            // id and displayName are both strings and sit next to each other in the parameter
            // list, so swapping them still compiles.
            BitPosition = bitPosition;
            DisplayName = displayName;
            ID = id;
            FieldID = fieldID;
        }
        #endregion

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public string ID { get; internal set; }

        /// <summary>
        /// Gets the bit position.
        /// </summary>
        /// <value>The bit position.</value>
        public int BitPosition { get; internal set; }

        /// <summary>
        /// Get the Field ID.
        /// </summary>
        /// <value>The field ID.</value>
        public int FieldID { get; internal set; }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>The name of the display.</value>
        public string DisplayName { get; internal set; }

        /// <summary>
        /// Summary for the ToString.
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Lets list and combo controls show the display name. This is null when the event was
            // built with the parameterless constructor.
            return DisplayName;
        }
    }
}
