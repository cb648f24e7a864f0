using System;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.CommunicationManager.Commands
{
    /// <summary>
    /// A write split into packets of at most PacketDataSize data bytes. The device answers
    /// WRITE_MORE_DATA for each packet but the last, which it answers ACK_OK.
    /// </summary>
    public abstract class MultiPacketWriteCommand : CommandBase
    {
        #region Private Fields

        private readonly byte[] _data;
        private int _offset;
        private int _pendingLength;
        private int _packetNumber;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        protected MultiPacketWriteCommand(byte[] objectID, byte[] data)
            : base(objectID)
        {
            _data = data ?? new byte[0];
        }

        #endregion

        #region Properties

        /// <summary>Data bytes each packet carries at most.</summary>
        protected virtual int ChunkSize
        {
            get { return PacketDataSize; }
        }

        /// <inheritdoc/>
        protected override int BytesTransferred
        {
            get { return _offset; }
        }

        /// <inheritdoc/>
        protected override int TotalBytes
        {
            get { return _data.Length; }
        }

        #endregion

        #region Overrides

        /// <inheritdoc/>
        public override byte[] CreateMessage()
        {
            if (_offset >= _data.Length && _packetNumber > 0)
            {
                return null;
            }
            _pendingLength = Math.Min(Math.Max(ChunkSize, 1), _data.Length - _offset);
            byte[] chunk = new byte[_pendingLength];
            Array.Copy(_data, _offset, chunk, 0, _pendingLength);
            return CreatePacket(_packetNumber, chunk);
        }

        /// <inheritdoc/>
        protected override MsgStatus DataReceived(MsgStatus status, byte[] data)
        {
            _offset += _pendingLength;
            _packetNumber++;
            return status;
        }

        /// <summary>
        /// Builds the request packet with the given number carrying the given chunk.
        /// </summary>
        protected abstract byte[] CreatePacket(int packetNumber, byte[] chunk);

        #endregion
    }

    /// <summary>
    /// Object and file writes: the first packet is [write code][index u16][total length u32][data],
    /// the next ones alternate odd/even codes (odd first) with [index u16][data].
    /// </summary>
    public abstract class ObjectFileWriteCommand : MultiPacketWriteCommand
    {
        private readonly FunctionCodes _firstCode;
        private readonly FunctionCodes _oddCode;
        private readonly FunctionCodes _evenCode;
        private readonly byte[] _index;
        private readonly int _length;

        /// <summary>
        /// Constructor
        /// </summary>
        protected ObjectFileWriteCommand(byte[] objectID, FunctionCodes firstCode, FunctionCodes oddCode, FunctionCodes evenCode, byte[] index, int length, byte[] data)
            : base(objectID, data)
        {
            _firstCode = firstCode;
            _oddCode = oddCode;
            _evenCode = evenCode;
            _index = index;
            _length = length;
        }

        /// <inheritdoc/>
        protected override byte[] CreatePacket(int packetNumber, byte[] chunk)
        {
            if (packetNumber == 0)
            {
                return CreateRequest(_firstCode, _index, CustomBitConverter.GetBytes((UInt32)_length), chunk);
            }
            return CreateRequest((packetNumber % 2 == 1) ? _oddCode : _evenCode, _index, chunk);
        }
    }

    /// <summary>
    /// Writes a whole object; the two-byte index names the requester or part.
    /// </summary>
    public class WriteObject : ObjectFileWriteCommand
    {
        /// <summary>Constructor</summary>
        public WriteObject(byte[] objectID, byte[] index, int length, byte[] data)
            : base(objectID, FunctionCodes.WRITE_OBJECT, FunctionCodes.WRITE_OBJECT_ODD, FunctionCodes.WRITE_OBJECT_EVEN, index, length, data)
        {
        }
    }

    /// <summary>
    /// Writes a whole file; the two-byte index names the requester or part.
    /// </summary>
    public class WriteFile : ObjectFileWriteCommand
    {
        /// <summary>Constructor</summary>
        public WriteFile(byte[] objectID, byte[] index, int length, byte[] data)
            : base(objectID, FunctionCodes.WRITE_FILE, FunctionCodes.WRITE_FILE_ODD, FunctionCodes.WRITE_FILE_EVEN, index, length, data)
        {
        }
    }

    /// <summary>
    /// Sends a firmware image to the file ID prepared by the boot-loader sequence, in packets of
    /// [WRITE_FIRMWARE][packet number u16][at most maxPacketSize data bytes].
    /// </summary>
    public class WriteFirmware : MultiPacketWriteCommand
    {
        private readonly int _maxPacketSize;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileID">Firmware file ID</param>
        /// <param name="totalLength">Bytes of the image to send</param>
        /// <param name="data">The whole firmware file, header included</param>
        /// <param name="maxPacketSize">Most data bytes per packet, as the device reported</param>
        public WriteFirmware(byte[] fileID, int totalLength, byte[] data, int maxPacketSize)
            : base(fileID, Take(data, totalLength))
        {
            _maxPacketSize = maxPacketSize;
            IsBootloaderCommand = true;
        }

        /// <inheritdoc/>
        protected override int ChunkSize
        {
            get { return _maxPacketSize; }
        }

        /// <inheritdoc/>
        protected override byte[] CreatePacket(int packetNumber, byte[] chunk)
        {
            return CreateRequest(FunctionCodes.WRITE_FIRMWARE, CustomBitConverter.GetBytes((UInt16)packetNumber), chunk);
        }

        private static byte[] Take(byte[] data, int length)
        {
            byte[] image = new byte[length];
            Array.Copy(data, image, length);
            return image;
        }
    }
}
