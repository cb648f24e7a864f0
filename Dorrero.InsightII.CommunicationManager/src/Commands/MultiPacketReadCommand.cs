using System.IO;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.CommunicationManager.Commands
{
    /// <summary>
    /// A read that may span several response packets: request operands [selector][length][packet number u16],
    /// where length 0 asks for the whole item. The device answers NEXT_MSG while more packets follow
    /// and ACK_OK with the last one. Object and file reads alternate their odd/even function codes,
    /// the first packet being odd.
    /// </summary>
    public abstract class MultiPacketReadCommand : CommandBase
    {
        #region Private Fields

        private readonly FunctionCodes _oddCode;
        private readonly FunctionCodes _evenCode;
        private readonly byte[] _selector;
        private readonly byte _length;
        private readonly MemoryStream _received = new MemoryStream();
        private ushort _packetNumber;
        private byte[] _data;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        protected MultiPacketReadCommand(byte[] objectID, FunctionCodes oddCode, FunctionCodes evenCode, byte[] selector, byte length)
            : base(objectID)
        {
            _oddCode = oddCode;
            _evenCode = evenCode;
            _selector = selector;
            _length = length;
        }

        #endregion

        #region Properties

        /// <summary>The whole data once the last packet has arrived; null before.</summary>
        protected byte[] Data
        {
            get { return _data; }
        }

        /// <inheritdoc/>
        protected override int BytesTransferred
        {
            get { return (int)_received.Length; }
        }

        #endregion

        #region Overrides

        /// <inheritdoc/>
        public override byte[] CreateMessage()
        {
            FunctionCodes code = (_packetNumber % 2 == 0) ? _oddCode : _evenCode;
            return CreateRequest(code, _selector, new byte[] { _length }, CustomBitConverter.GetBytes(_packetNumber));
        }

        /// <inheritdoc/>
        protected override MsgStatus DataReceived(MsgStatus status, byte[] data)
        {
            _received.Write(data, 0, data.Length);
            _packetNumber++;
            if (status != MsgStatus.NEXT_MSG)
            {
                _data = _received.ToArray();
            }
            return status;
        }

        #endregion
    }

    /// <summary>
    /// Reads a block (e.g. a data-log block) of an object.
    /// </summary>
    public class ReadBlock : MultiPacketReadCommand
    {
        /// <summary>Constructor</summary>
        public ReadBlock(byte[] objectID, byte blockID, byte length)
            : base(objectID, FunctionCodes.READ_BLOCK, FunctionCodes.READ_BLOCK, new byte[] { blockID }, length)
        {
        }

        /// <summary>Bytes of the block.</summary>
        public byte[] BlockData
        {
            get { return Data; }
        }
    }

    /// <summary>
    /// Reads a whole object; the two-byte index names the requester or part.
    /// </summary>
    public class ReadObject : MultiPacketReadCommand
    {
        /// <summary>Constructor</summary>
        public ReadObject(byte[] objectID, byte[] index, byte length)
            : base(objectID, FunctionCodes.READ_OBJECT_ODD, FunctionCodes.READ_OBJECT_EVEN, index, length)
        {
        }

        /// <summary>Bytes of the object.</summary>
        public byte[] ObjectData
        {
            get { return Data; }
        }
    }

    /// <summary>
    /// Reads a whole file; the two-byte index names the requester or part.
    /// </summary>
    public class ReadFile : MultiPacketReadCommand
    {
        /// <summary>Constructor</summary>
        public ReadFile(byte[] objectID, byte[] index, byte length)
            : base(objectID, FunctionCodes.READ_FILE_ODD, FunctionCodes.READ_FILE_EVEN, index, length)
        {
        }

        /// <summary>Bytes of the file.</summary>
        public byte[] FileData
        {
            get { return Data; }
        }
    }
}
