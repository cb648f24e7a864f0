using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.CommunicationManager.Commands
{
    /// <summary>
    /// A read or write of one value or index in a single packet:
    /// request operands [index][length][data], response data the bytes read (none for a write).
    /// A read length of 0 or 0xFF asks for the whole item.
    /// </summary>
    public abstract class SinglePacketCommand : CommandBase
    {
        #region Private Fields

        private readonly FunctionCodes _functionCode;
        private readonly byte _index;
        private readonly byte _length;
        private readonly byte[] _data;
        private byte[] _responseData;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        protected SinglePacketCommand(byte[] objectID, FunctionCodes functionCode, byte index, byte length, byte[] data, bool isBootloaderCommand)
            : base(objectID)
        {
            _functionCode = functionCode;
            _index = index;
            _length = length;
            _data = data ?? new byte[0];
            IsBootloaderCommand = isBootloaderCommand;
        }

        #endregion

        #region Properties

        /// <summary>Data bytes of the response.</summary>
        protected byte[] ResponseData
        {
            get { return _responseData; }
        }

        /// <inheritdoc/>
        protected override int BytesTransferred
        {
            get { return _responseData != null ? _responseData.Length : _data.Length; }
        }

        #endregion

        #region Overrides

        /// <inheritdoc/>
        public override byte[] CreateMessage()
        {
            return CreateRequest(_functionCode, new byte[] { _index, _length }, _data);
        }

        /// <inheritdoc/>
        protected override MsgStatus DataReceived(MsgStatus status, byte[] data)
        {
            _responseData = data;
            return status;
        }

        #endregion
    }

    /// <summary>
    /// Reads one index of an object.
    /// </summary>
    public class ReadIndex : SinglePacketCommand
    {
        /// <summary>Constructor</summary>
        public ReadIndex(byte[] objectID, byte index, byte length)
            : this(objectID, index, length, false)
        {
        }

        /// <summary>Constructor; isBootloaderCommand marks a read from the boot-loader.</summary>
        public ReadIndex(byte[] objectID, byte index, byte length, bool isBootloaderCommand)
            : base(objectID, FunctionCodes.READ_INDEX, index, length, null, isBootloaderCommand)
        {
        }

        /// <summary>Bytes read, big-endian.</summary>
        public byte[] IndexData
        {
            get { return ResponseData; }
        }
    }

    /// <summary>
    /// Writes one index of an object.
    /// </summary>
    public class WriteIndex : SinglePacketCommand
    {
        /// <summary>Constructor</summary>
        public WriteIndex(byte[] objectID, byte index, byte length, byte[] data)
            : this(objectID, index, length, data, false)
        {
        }

        /// <summary>Constructor; isBootloaderCommand marks a write to the boot-loader.</summary>
        public WriteIndex(byte[] objectID, byte index, byte length, byte[] data, bool isBootloaderCommand)
            : base(objectID, FunctionCodes.WRITE_INDEX, index, length, data, isBootloaderCommand)
        {
        }
    }

    /// <summary>
    /// Reads one value of an object.
    /// </summary>
    public class ReadValue : SinglePacketCommand
    {
        /// <summary>Constructor</summary>
        public ReadValue(byte[] objectID, byte index, byte length)
            : base(objectID, FunctionCodes.READ_VALUE, index, length, null, false)
        {
        }

        /// <summary>Bytes read, big-endian.</summary>
        public byte[] ValueData
        {
            get { return ResponseData; }
        }
    }

    /// <summary>
    /// Writes one value of an object.
    /// </summary>
    public class WriteValue : SinglePacketCommand
    {
        /// <summary>Constructor</summary>
        public WriteValue(byte[] objectID, byte index, byte length, byte[] data)
            : base(objectID, FunctionCodes.WRITE_VALUE, index, length, data, false)
        {
        }
    }
}
