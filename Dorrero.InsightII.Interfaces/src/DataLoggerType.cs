namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Types of data logging
    /// </summary>
    public enum DataLoggerType
    {
        /// <summary>
        /// Event data logger
        /// </summary>
        Event,
        /// <summary>
        /// Settings data logger
        /// </summary>
        Settings,
        /// <summary>
        /// Bluetooth data logger
        /// </summary>
        Bluetooth,
        /// <summary>
        /// Generic data logger
        /// </summary>
        Generic,
        /// <summary>
        /// Miscellaneous data logger
        /// </summary>
        MiscData,

        // Spellings used by callers.
        EVENT_LOG = Event,
        EventLog = Event,
        SETTINGS_LOG = Settings,
        Config = Settings,
        BLUETOOTH_LOG = Bluetooth,
        BlueToothLog = Bluetooth,
        GENERIC_LOG = Generic,
        GenericDataLogViewer = Generic,
        MISC_MAINTENANCE_LOG = MiscData
    }

}
