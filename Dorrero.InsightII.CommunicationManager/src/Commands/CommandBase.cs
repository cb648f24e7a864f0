using System;
using System.IO;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.CommunicationManager.Commands
{
    /// <summary>
    /// Base of every device command. A request CP packet is [object id u16][function code][operands];
    /// its response is [object id u16][function code][MsgStatus][ErrorCode][data]. A command that
    /// needs several packets builds them one by one through CreateMessage.
    /// </summary>
    public abstract class CommandBase : ICommand
    {
        #region Private Fields

        private readonly byte[] _objectID;
        private ErrorCode _errorCode = ErrorCode.OK_ERR_CODE;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectID">Two-byte object ID, big-endian</param>
        protected CommandBase(byte[] objectID)
        {
            if (objectID == null || objectID.Length != 2)
            {
                throw new CommandCreationFailedException("A command needs a two-byte object ID.");
            }
            _objectID = objectID;
            PacketDataSize = 64;
        }

        #endregion

        #region Events

        /// <summary>Raised once the command completes or fails.</summary>
        public event OnCmdComplete OnCmdCompleteEventHandler;

        /// <summary>Raised after every response packet.</summary>
        public event OnCmdProgress OnCmdProgressEventHandler;

        #endregion

        #region Properties

        /// <summary>Object ID the command addresses.</summary>
        public byte[] ObjectID
        {
            get { return _objectID; }
        }

        /// <summary>Error code of the last response.</summary>
        public ErrorCode ErrorCode
        {
            get { return _errorCode; }
        }

        /// <summary>Last CP request packet sent.</summary>
        public byte[] CPRequestPacket { get; internal set; }

        /// <summary>Last CP response packet received.</summary>
        public byte[] CPResponsePacket { get; internal set; }

        /// <summary>Last TP request frame sent.</summary>
        public byte[] TPRequestPacket { get; internal set; }

        /// <summary>Last TP response frame received.</summary>
        public byte[] TPResponsePacket { get; internal set; }

        /// <summary>
        /// True for commands to a device in (or entering) its boot-loader, which answers slower:
        /// the message handler waits longer for their responses.
        /// </summary>
        public bool IsBootloaderCommand { get; protected set; }

        /// <summary>Most data bytes one request packet may carry; set by the client from its buffer size.</summary>
        internal int PacketDataSize { get; set; }

        /// <summary>Data bytes moved so far, for progress.</summary>
        protected virtual int BytesTransferred
        {
            get { return 0; }
        }

        /// <summary>Data bytes the command moves in all, for progress.</summary>
        protected virtual int TotalBytes
        {
            get { return BytesTransferred; }
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// Builds the next request CP packet; null when the command has nothing more to send.
        /// </summary>
        public abstract byte[] CreateMessage();

        /// <summary>
        /// Takes a response CP packet and tells the message handler how to go on.
        /// </summary>
        public MsgStatus MessageReceived(byte[] resMessage)
        {
            CPResponsePacket = resMessage;
            if (resMessage.Length >= 5 && resMessage[3] == (byte)MsgStatus.RETRANSMIT)
            {
                return MsgStatus.RETRANSMIT;
            }
            if (resMessage.Length < 5 || resMessage[0] != _objectID[0] || resMessage[1] != _objectID[1]
                || resMessage[2] != CPRequestPacket[2])
            {
                _errorCode = ErrorCode.INVALID_RESPONSE;
                return MsgStatus.INVALID_RESPONSE;
            }

            MsgStatus status = (MsgStatus)resMessage[3];
            _errorCode = (ErrorCode)resMessage[4];
            switch (status)
            {
                case MsgStatus.ACK_OK:
                case MsgStatus.ACK_BOOTLOADER:
                case MsgStatus.NEXT_MSG:
                case MsgStatus.WRITE_MORE_DATA:
                    byte[] data = new byte[resMessage.Length - 5];
                    Array.Copy(resMessage, 5, data, 0, data.Length);
                    return DataReceived(status, data);
                default:
                    return status;
            }
        }

        /// <summary>
        /// Raises the completion event. An exception thrown by a handler reaches the caller of
        /// ExecuteCommand.
        /// </summary>
        public void CommandFinished(CmdResult cmdResult, ErrorCode resultCode)
        {
            OnCmdComplete handler = OnCmdCompleteEventHandler;
            if (handler != null)
            {
                handler(this, new CmdEventArgs(cmdResult, resultCode));
            }
        }

        #endregion

        #region Internal and Protected Methods

        /// <summary>
        /// Raises the progress event after a response packet.
        /// </summary>
        internal void ReportProgress(int msgCount)
        {
            OnCmdProgress handler = OnCmdProgressEventHandler;
            if (handler != null)
            {
                handler(this, new CmdProgressEventArgs(msgCount, BytesTransferred, TotalBytes));
            }
        }

        /// <summary>
        /// Takes the data of an accepted response; returns the status the handler acts on.
        /// </summary>
        protected abstract MsgStatus DataReceived(MsgStatus status, byte[] data);

        /// <summary>
        /// Builds a request CP packet: object ID, function code, then the operands in order.
        /// </summary>
        protected byte[] CreateRequest(FunctionCodes functionCode, params byte[][] operands)
        {
            MemoryStream packet = new MemoryStream();
            packet.Write(_objectID, 0, 2);
            packet.WriteByte((byte)functionCode);
            foreach (byte[] operand in operands)
            {
                packet.Write(operand, 0, operand.Length);
            }
            return packet.ToArray();
        }

        #endregion
    }
}
