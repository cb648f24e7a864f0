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

        /// <summary>
        /// The knob is not in the position the upload needs
        /// </summary>
        KnobPositionError,

        /// <summary>
        /// The boot code of the device does not match the firmware
        /// </summary>
        BootCodeMismatch,

        /// <summary>
        /// A data packet read back differs from the one written
        /// </summary>
        DataPacketReadMismatch,

        /// <summary>
        /// The packet size read back differs from the one written
        /// </summary>
        DataPacketReadSizeMismatch,

        /// <summary>
        /// The user must be warned before entering the bootloader
        /// </summary>
        RequestForBootloaderWarning,

        // Spellings used by callers (the firmware manager names each state by the step it runs).
        ENTER_BOOTLOADER = CheckingKnobPosition,
        CONFIRM_BOOTLOADER = EnteringBootloader,
        CONNECT = Reconnecting,
        DOWNLOAD_FIRMWARE = ConfirmBootloaderMode,
        UPLOAD = WriteFileSize,
        READ_MAX_PACKET_SIZE = ReadMaxPacketSize,
        DOWNLOAD_COMMAND = IssueDownloadCommand,
        UPLOAD_FIRMWARE = UploadingFirmware,
        COMPLETED = UpdateComplete,
        Completed = UpdateComplete,
        UpgradFWSuccess = UpdateComplete,
        ERROR = UpdateFailed,
        UpdateFWFailed = UpdateFailed,
        ReconnectToDevice = Reconnecting
    }
}
