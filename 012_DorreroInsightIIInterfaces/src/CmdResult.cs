namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Summary description for CmdResult.
    /// </summary>
    public enum CmdResult
    {
        /// <summary> Command complete. </summary>
        Success = 0,

        /// <summary>Command Error.</summary>
        Error = 1,

        /// <summary>Communication thread busy.</summary>
        Busy = 2,

        /// <summary> Command Timed out.. </summary>
        Timeout = 3,

        /// <summary>Failed to communicate with hardware.</summary>
        CommunicationFailed = 4
    }
}
