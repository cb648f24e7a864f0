/*
 * Numeric error codes passed with a CmdResult in CmdEventArgs. Values 8 to 0xB and 0x17 to 0xFC
 * have no member, so casting such a number gives an unnamed value.
 */
namespace Dorrero.InsightII.Interfaces
{
    public enum ErrorCode
    {
        /// <summary>
        /// Zero is also default(ErrorCode), so an unset code reads as OK. NO_ERROR is the same
        /// value.
        /// </summary>
        OK_ERR_CODE = 0,
        MSG_ERROR_ERR_CODE = 0x1,
        UNABLE_TO_READ_ERR_CODE = 0x2,
        UNABLE_TO_WRITE_ERR_CODE = 0x3,
        BUSY_ERR_CODE = 0x4,
        UNSUPPORTED_DATA_ERR_CODE = 0x5,
        DATA_OUT_OF_BOUNDS = 6,
        WRONG_NO_BYTES = 7,
        
        OUT_OF_SYNC = 0xC,
        UNSUPPORTED_OBJECT_ERR_CODE = 0xD,
        UNSUPPORTED_FUNC_ERR_CODE = 0xE,
        UNSUPPORTED_INDEX = 0xF,
        UNSUPPORTED_BLOCK = 0x10,
        WRITE_MORE_DATA_ERR_CODE = 0x11,
        STALL_NOTIFICATION_ERR_CODE = 0x12,
        RETRANSMIT_ERR_CODE = 0x13,
        
        TIMEOUT_ERR_CODE = 0x14,
        
        NOT_AUTHENTICATED = 0x15,
        INVALID_RESPONSE = 0x16,

        /* Private messages above this waterm  */
        TOO_MANY_STALL = 0xFD,
        BOOTLOADER_NAK = 0xFE,
        UNKNOWN_ERROR = 0xFF,

        // Spelling used by callers.
        NO_ERROR = OK_ERR_CODE
    }
}
