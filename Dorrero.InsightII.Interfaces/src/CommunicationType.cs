namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Device communication port.
    /// </summary>
    public enum CommunicationType
    {
        /// <summary>
        /// Bluetooth connection.
        /// </summary>
        Bluetooth,

        /// <summary>
        /// IrDa port connection
        /// </summary>
        IrDA,

        /// <summary>
        /// No communication type chosen yet
        /// </summary>
        NotConfigured
    }
}
