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
        CommunicationFailed = 4,

        // Spellings used by callers.
        SUCCESS = Success,
        PASSED = Success,
        CommandSucceeded = Success,
        UnkownError = Error,
        UnknownError = Error,
        INSIGHT_ERROR = Error,
        FAILED_UNKNOWN = Error,
        Failed = Error,
        Failure = Error,
        BusyError = Busy,
        DeviceBusy = Busy,
        INSIGHT_BUSY = Busy,
        FAILED_DEVICE_BUSY = Busy,
        TimeOutError = Timeout,
        ChannelTimeout = Timeout,
        TIMEOUT_OCCURRED = Timeout,
        FAILED_COM_PORT_TIMEOUT = Timeout,
        CommunicationTimeout = Timeout,
        Fail = CommunicationFailed,
        CommunicationError = CommunicationFailed,
        COMM_CHANNEL_ERROR = CommunicationFailed,
        WritesDisabled = CommunicationFailed,
        FAILED_WRITING = CommunicationFailed,
        NoCommunication = CommunicationFailed
    }
}
