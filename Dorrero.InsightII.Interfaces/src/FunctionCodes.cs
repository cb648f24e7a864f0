namespace Dorrero.InsightII.Interfaces
{
    ///<summary>
    /// Function codes used in the device messages
    /// </summary>
    ///
    public enum FunctionCodes
    {
        /// <summary>
        /// ACK uses 0xFF, the top byte value, above every request code.
        /// </summary>
        ACK_MSG = 0xFF,

        //Standard Msg        msg
        READ_VALUE = 0x01,
        /// <summary>
        /// Values are explicit and not in numeric order, so look up a code by name rather than by
        /// position.
        /// </summary>
        WRITE_VALUE = 0x02,

        // Object Ref Msg   msg
        READ_INDEX = 0x07,
        WRITE_INDEX = 0x08,
        READ_BLOCK = 0x0B,
        OBJECT_LENGTH = 0x12,
        /// <summary>
        /// The odd and even read codes are 0x19 and 0x1B.
        /// </summary>
        READ_OBJECT_ODD = 0x19,
        READ_OBJECT_EVEN = 0x1B,
        WRITE_OBJECT = 0x1A,
        // handshake messages
        WRITE_OBJECT_ODD = 0x13,
        WRITE_OBJECT_EVEN = 0x17,

        // File messages
        READ_FILE_ODD = 0x14,
        READ_FILE_EVEN = 0x1C,
        WRITE_FILE = 0x15,
        WRITE_FILE_ODD = 0x16,
        WRITE_FILE_EVEN = 0x18,
        /// <summary>
        /// 0x0F sits apart from the file codes.
        /// </summary>
        WRITE_FIRMWARE = 0x0F,

        // Spellings used by CP chat. The odd/even codes of one transfer share a name pair.
        ReadValue = READ_VALUE,
        WriteValue = WRITE_VALUE,
        ReadIndex = READ_INDEX,
        WriteIndex = WRITE_INDEX,
        ReadBlock = READ_BLOCK,
        ReadObject = READ_OBJECT_ODD,
        ReadObjectInfo = READ_OBJECT_EVEN,
        ReadFile = READ_FILE_ODD,
        ReadFileInfo = READ_FILE_EVEN,

        /// <summary>
        /// Logger information request; CP chat sends no command for it
        /// </summary>
        ReadLoggerInfo = 0x1D,

        /// <summary>
        /// Log file request; CP chat sends no command for it
        /// </summary>
        ReadLogFile = 0x1E
    }
}
