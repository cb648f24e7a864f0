namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Summarizes the connection
    /// </summary>
    public interface IConnectionInfo
    {
        /// <summary>
        /// Get/ Sets the connection mode
        /// </summary>
        CommunicationMode ConnectionMode { get; set; }

        /// <summary>
        /// Gets/sets the connection parameters like address, speed
        /// </summary>        
        string ConnectionParams { get; set; }

        /// <summary>
        /// Gets/sets the result of connectio.
        /// </summary>
        ConnectionResult Result { get; set; }
    }
}
