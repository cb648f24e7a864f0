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
        MiscData
    }

}
