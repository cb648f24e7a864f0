using System;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.SettingsLogViewer
{
    /// <summary>
    /// Represents the object holding the setting information as part of the {SettingsLog} instance.
    /// </summary>
    [Serializable]
    public class SettingsEntry
    {
        /// <summary>
        /// Holds the index reference and display name as given; null is not checked.
        /// </summary>
        internal SettingsEntry(ActuatorIndex indexReference, string entryDisplayName)
        {
            IndexReference = indexReference;
            EntryDisplayName = entryDisplayName;
        }

        /// <summary>
        /// Gets or sets the index reference.
        /// </summary>
        public ActuatorIndex IndexReference { get; internal set; }

        /// <summary>
        /// Gets or sets the display name of the entry.
        /// </summary>
        public string EntryDisplayName { get; internal set; }
    }
}
