namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Progress status events
    /// </summary>
    public enum FirmwareUpdateUploadStatus
    {
        /// <summary>
        /// Event to allow the UI to reset and start
        /// </summary>
        Start,

        /// <summary>
        /// An event at the start of the identification operation
        /// </summary>
        IdentifyActuator,

        /// <summary>
        /// an event at the start of the authentication
        /// </summary>
        Authenticate,
        /// <summary>
        /// Knob and bootloader checks fall between authentication and the file size write.
        /// </summary>
        CheckingKnobPosition,
        ConfirmBootloaderMode,

        /// <summary>
        /// Start of Message sequence to write file size to device
        /// </summary>
        WriteFileSize,

        /// <summary>
        /// Start of Message sequence to read maximum bytes that can be handled by 
        /// the device in a single Message
        /// </summary>
        ReadMaxPacketSize,

        /// <summary>
        /// Eevent sent just before Actuator is changed from application mode to 
        /// Bootloader mode too download the HEX file.
        /// </summary>
        IssueDownloadCommand,

        /// <summary>
        /// Events sent after the necessary messages have been sent relating to the 
        /// operation success or otherwise.
        /// </summary>
        UpdateComplete,
        /// <summary>
        /// UpdateComplete and UpdateFailed are the two end states of an upload.
        /// </summary>
        UpdateFailed,

        /// <summary>
        /// These stages come after the documented ones, so their numbers follow UpdateFailed.
        /// Inserting members earlier would renumber them.
        /// </summary>
        Reconnecting,
        EnteringBootloader,
        UploadingFirmware,
        /// <summary>
        /// Retry of CheckingKnobPosition, kept as a separate stage so the two can be reported
        /// apart.
        /// </summary>
        RetryCheckingKnobPosition,
    }
}
