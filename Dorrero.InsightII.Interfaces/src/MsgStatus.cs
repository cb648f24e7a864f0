/*
 * Status returned by ICommand.MessageReceived. Values are implicit, from ACK_OK = 0 up to SEND_ACK
 * = 28 in declaration order, so inserting a member renumbers every later one. They differ from
 * ErrorCode: BUSY is 2 here, while BUSY_ERR_CODE is 4.
 */
namespace Dorrero.InsightII.Interfaces
{
    public enum MsgStatus
    {
        ACK_OK = 0,
        ACK_BOOTLOADER,
        BUSY,
        STALL,
        UNSUPPORTED_DATA,
        UNSUPPORTED_FUNCTION,
        UNSUPPORTED_OBJECT,
        UNSUPPORTED_INDEX,
        UNSUPPORTED_BLOCK,
        INVALID_RESPONSE,
        WRITE_FAILED,
        WRITE_MORE_DATA,
        NEXT_MSG,
        RETRANSMIT,
        BOOTLOADER_INCOMPLETE,
        GET_NEXT_PACKET,
        INVALID_OBJECT_ID,
        INCORRECT_INDEX_RESPONSE,
        TRANSACTION_COMPLETED,
        CMD_INITIAL_REQ,
        UNKNOWN_ERROR,
        INCORRECT_SCALE_RESPONSE,
        TIMEOUT,
        UNABLE_READ,
        DATA_OUT_BOUNDS,
        WRONG_NO_BYTES,
        OUT_OF_SYNC,

        NOT_AUTHENTICATED,

        SEND_ACK
    }
}
