namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Type of event being logged.
    /// </summary>
    public enum EventType
    {
        /// <summary>
        /// Digital event.
        /// </summary>
        Digital,

        /// <summary>
        /// Analog event.
        /// </summary>
        Analog,

        /// <summary>
        /// Not an event
        /// </summary>
        None
    }
}
