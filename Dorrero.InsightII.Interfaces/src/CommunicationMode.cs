namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// The connection type
    /// </summary>
    public enum CommunicationMode
    {
        /// <summary>
        /// No communications port selected.
        /// </summary>
        NONE,

        /// <summary>
        /// Serial connection.
        /// </summary>
        COM,

        /// <summary>
        /// Socket connection
        /// </summary>
        SOCKET
    }
}
