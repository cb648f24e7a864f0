// Stand-in for a Dorrero actuator reached over Bluetooth SPP (and the base of the simulated BST).
// It keeps objects and indexes (a tick counter among them that runs on), blocks, files, login passwords
// and firmware in memory, seeded from a text file (see data/Actuator.seed), and answers every frame of
// the communication layer from that state: [0x02][sequence][length u16][CP packet][CRC_Modbus u16],
// CP request [object u16][function][operands], CP response [object u16][function][MsgStatus][ErrorCode]
// [data]; all numbers big-endian.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Stubs.Bluetooth
{
    /// <summary>
    /// A simulated device answering the communication layer's frames from its own state.
    /// </summary>
    public class SimulatedDevice
    {
        #region Private Fields

        private const int RESPONSE_OVERHEAD = 16;

        /// <summary>Objects: object ID to its indexes and their values.</summary>
        protected readonly Dictionary<ushort, SortedDictionary<byte, byte[]>> Objects = new Dictionary<ushort, SortedDictionary<byte, byte[]>>();

        /// <summary>Guards the whole state; held while a frame is answered.</summary>
        protected readonly object SyncRoot = new object();

        private readonly Dictionary<int, byte[]> _blocks = new Dictionary<int, byte[]>();
        private readonly Dictionary<ushort, byte[]> _rawFiles = new Dictionary<ushort, byte[]>();
        private readonly Dictionary<ushort, ushort[]> _configFiles = new Dictionary<ushort, ushort[]>();
        private readonly Dictionary<ushort, SortedDictionary<int, byte[]>> _calibrationFiles = new Dictionary<ushort, SortedDictionary<int, byte[]>>();
        private readonly Dictionary<byte, byte> _loginPasswords = new Dictionary<byte, byte>();
        private readonly Random _random = new Random();
        private ushort _loginObject;
        private byte _seedIndex;
        private ushort _bufferObject;
        private byte _bufferIndex;

        private ushort _clockObject;
        private byte _clockIndex;
        private int _clockRate;
        private uint _clockStart;
        private readonly Stopwatch _clock = new Stopwatch();

        private bool _hasFirmware;
        private ushort _firmwareFileID;
        private int _firmwarePacketSize;
        private byte _bootTypeCode;
        private int[] _versionIndex;
        private uint _firmwareSize;
        private MemoryStream _firmwareReceived;
        private int _nextFirmwarePacket;

        private FunctionCodes _writeCode;
        private ushort _writeObject;
        private byte[] _writeSelector;
        private uint _writeTotal;
        private int _writePackets;
        private MemoryStream _writeBuffer;

        private DuplexPipeStream _link;
        private byte _lastSequence;
        private byte[] _lastRequest;
        private byte[] _lastResponse;

        #endregion

        #region Constructor

        /// <summary>Constructor</summary>
        public SimulatedDevice(ulong address, string name)
        {
            Address = address;
            Name = name;
        }

        #endregion

        #region Properties

        /// <summary>48-bit address.</summary>
        public ulong Address { get; private set; }

        /// <summary>Name reported to discovery: type prefix, space, serial.</summary>
        public string Name { get; private set; }

        /// <summary>True between the boot-loader request and the end of a firmware download.</summary>
        public bool InBootloader { get; private set; }

        /// <summary>Version text (bytes 23-30 of the header) of the last firmware received.</summary>
        public string FirmwareVersion { get; private set; }

        /// <summary>Login index of the level logged in on the current link; 0 for none.</summary>
        public byte LoginIndex { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>Value of an index, or null.</summary>
        public byte[] GetIndex(ushort objectID, byte index)
        {
            lock (SyncRoot)
            {
                SortedDictionary<byte, byte[]> indexes;
                byte[] value;
                return Objects.TryGetValue(objectID, out indexes) && indexes.TryGetValue(index, out value) ? (byte[])value.Clone() : null;
            }
        }

        /// <summary>Sets the value of an index, adding it when missing.</summary>
        public void SetIndex(ushort objectID, byte index, byte[] value)
        {
            lock (SyncRoot)
            {
                if (!Objects.ContainsKey(objectID))
                {
                    Objects[objectID] = new SortedDictionary<byte, byte[]>();
                }
                Objects[objectID][index] = (byte[])value.Clone();
                if (_clockRate > 0 && objectID == _clockObject && index == _clockIndex)
                {
                    _clockStart = CustomBitConverter.ToUInt32(value, 0);
                    _clock.Restart();
                }
            }
        }

        /// <summary>Closes the current link, if any.</summary>
        public void Disconnect()
        {
            DuplexPipeStream link = Interlocked.Exchange(ref _link, null);
            if (link != null)
            {
                link.Dispose();
            }
        }

        /// <summary>
        /// Reads the seed file. Lines: <c>index OBJ IDX TYPE VALUE</c> (TYPE u8, u16, u32, hex or asciiN),
        /// <c>block OBJ BLOCK HEX</c>, <c>file ID hex HEX</c>, <c>file ID objects OBJ...</c>,
        /// <c>login OBJ SEEDIDX LOGINIDX=PASSWORDIDX...</c>, <c>buffer OBJ IDX</c>,
        /// <c>firmware FILEID PACKETSIZE BOOTCODE [VERSIONOBJ VERSIONIDX]</c>, <c>clock OBJ IDX RATE</c> (the u32
        /// index counts on from its value at RATE per second), <c>file ID calibration CONFIGFILEID</c>. IDs are hex; HEX is hex
        /// byte tokens, <c>XX*N</c> repeating a token N times; '#' starts a comment. Hex lines of one
        /// file add to it.
        /// </summary>
        public void LoadSeed(string path)
        {
            lock (SyncRoot)
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] t = line.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (t.Length > 0)
                    {
                        ApplySeed(t[0].ToLowerInvariant(), t.Skip(1).ToArray());
                    }
                }
            }
        }

        #endregion

        #region Link

        internal void Connect(DuplexPipeStream deviceEnd)
        {
            Disconnect();
            lock (SyncRoot)
            {
                _link = deviceEnd;
                LoginIndex = 0;
                _lastRequest = null;
                _writeBuffer = null;
            }
            Thread server = new Thread(() => Serve(deviceEnd));
            server.IsBackground = true;
            server.Start();
        }

        private void Serve(DuplexPipeStream link)
        {
            try
            {
                while (true)
                {
                    byte sequence;
                    byte[] request = ReadFrame(link, out sequence);
                    byte[] response;
                    lock (SyncRoot)
                    {
                        if (request == null)
                        {
                            response = Reply(0xFFFF, 0xFF, MsgStatus.RETRANSMIT, ErrorCode.RETRANSMIT_ERR_CODE, null);
                        }
                        else if (_lastRequest != null && sequence == _lastSequence && request.SequenceEqual(_lastRequest))
                        {
                            response = _lastResponse;
                        }
                        else
                        {
                            response = Handle(request);
                            _lastSequence = sequence;
                            _lastRequest = request;
                            _lastResponse = response;
                        }
                    }
                    WriteFrame(link, sequence, response);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private static byte[] ReadFrame(Stream link, out byte sequence)
        {
            while (ReadBytes(link, 1)[0] != 0x02)
            {
            }
            byte[] head = ReadBytes(link, 3);
            byte[] body = ReadBytes(link, CustomBitConverter.ToUInt16(head, 1) + 2);
            sequence = head[0];
            byte[] covered = head.Concat(body.Take(body.Length - 2)).ToArray();
            if ((ushort)new CRC_Modbus().CRC16(covered, covered.Length) != CustomBitConverter.ToUInt16(body, body.Length - 2))
            {
                return null;
            }
            return body.Take(body.Length - 2).ToArray();
        }

        private static void WriteFrame(Stream link, byte sequence, byte[] packet)
        {
            byte[] covered = new[] { sequence }.Concat(CustomBitConverter.GetBytes((ushort)packet.Length)).Concat(packet).ToArray();
            byte[] frame = new byte[] { 0x02 }.Concat(covered)
                .Concat(CustomBitConverter.GetBytes((ushort)new CRC_Modbus().CRC16(covered, covered.Length))).ToArray();
            link.Write(frame, 0, frame.Length);
        }

        private static byte[] ReadBytes(Stream link, int count)
        {
            byte[] buffer = new byte[count];
            for (int offset = 0; offset < count;)
            {
                int read = link.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    throw new IOException("The link was closed.");
                }
                offset += read;
            }
            return buffer;
        }

        #endregion

        #region Requests

        /// <summary>
        /// Answers one CP request packet.
        /// </summary>
        protected byte[] Handle(byte[] request)
        {
            if (_clockRate > 0)
            {
                // The tick counter has run on since it was set, at its rate.
                Objects[_clockObject][_clockIndex] = CustomBitConverter.GetBytes(unchecked(_clockStart + (uint)(_clock.Elapsed.TotalSeconds * _clockRate)));
            }
            ushort objectID = request.Length >= 2 ? CustomBitConverter.ToUInt16(request, 0) : (ushort)0xFFFF;
            byte code = request.Length >= 3 ? request[2] : (byte)0xFF;
            byte[] op = request.Skip(3).ToArray();
            byte[] data = null;
            MsgStatus status = MsgStatus.ACK_OK;
            ErrorCode error;
            try
            {
                switch ((FunctionCodes)code)
                {
                    case FunctionCodes.READ_VALUE:
                    case FunctionCodes.READ_INDEX:
                        error = ReadIndexValue(objectID, op[0], out data);
                        if (error == ErrorCode.OK_ERR_CODE && op[1] != 0 && op[1] != 0xFF)
                        {
                            error = op[1] > data.Length ? ErrorCode.WRONG_NO_BYTES : ErrorCode.OK_ERR_CODE;
                            data = data.Take(op[1]).ToArray();
                        }
                        break;

                    case FunctionCodes.WRITE_VALUE:
                    case FunctionCodes.WRITE_INDEX:
                        error = WriteIndexValue(objectID, op[0], op.Skip(2).ToArray());
                        break;

                    case FunctionCodes.READ_BLOCK:
                    case FunctionCodes.READ_OBJECT_ODD:
                    case FunctionCodes.READ_OBJECT_EVEN:
                    case FunctionCodes.READ_FILE_ODD:
                    case FunctionCodes.READ_FILE_EVEN:
                        error = ReadPacket((FunctionCodes)code, objectID, op, out data, out status);
                        break;

                    case FunctionCodes.WRITE_OBJECT:
                    case FunctionCodes.WRITE_FILE:
                    case FunctionCodes.WRITE_OBJECT_ODD:
                    case FunctionCodes.WRITE_OBJECT_EVEN:
                    case FunctionCodes.WRITE_FILE_ODD:
                    case FunctionCodes.WRITE_FILE_EVEN:
                        error = WritePacket((FunctionCodes)code, objectID, op, out status);
                        break;

                    case FunctionCodes.WRITE_FIRMWARE:
                        error = ReceiveFirmware(objectID, CustomBitConverter.ToUInt16(op, 0), op.Skip(2).ToArray(), out status);
                        break;

                    default:
                        error = ErrorCode.UNSUPPORTED_FUNC_ERR_CODE;
                        break;
                }
            }
            catch (ArgumentException)
            {
                error = ErrorCode.MSG_ERROR_ERR_CODE;
            }
            catch (IndexOutOfRangeException)
            {
                error = ErrorCode.MSG_ERROR_ERR_CODE;
            }

            if (error != ErrorCode.OK_ERR_CODE)
            {
                return Reply(objectID, code, StatusOf(error), error, null);
            }
            return Reply(objectID, code, status, error, data);
        }

        private ErrorCode ReadPacket(FunctionCodes code, ushort objectID, byte[] op, out byte[] data, out MsgStatus status)
        {
            data = null;
            status = MsgStatus.ACK_OK;
            int selectorLength = code == FunctionCodes.READ_BLOCK ? 1 : 2;
            byte length = op[selectorLength];
            int packet = CustomBitConverter.ToUInt16(op, selectorLength + 1);
            bool odd = code == FunctionCodes.READ_OBJECT_ODD || code == FunctionCodes.READ_FILE_ODD;
            if (code != FunctionCodes.READ_BLOCK && odd != (packet % 2 == 0))
            {
                return ErrorCode.OUT_OF_SYNC;
            }
            FunctionCodes kind = code == FunctionCodes.READ_BLOCK ? code
                : (code == FunctionCodes.READ_OBJECT_ODD || code == FunctionCodes.READ_OBJECT_EVEN) ? FunctionCodes.READ_OBJECT_ODD : FunctionCodes.READ_FILE_ODD;
            byte[] whole;
            ErrorCode error = ReadItem(kind, objectID, op.Take(selectorLength).ToArray(), out whole);
            if (error != ErrorCode.OK_ERR_CODE)
            {
                return error;
            }
            if (length != 0 && length < whole.Length)
            {
                whole = whole.Take(length).ToArray();
            }
            int chunk = ChunkSize;
            if (packet > 0 && packet * chunk >= whole.Length)
            {
                return ErrorCode.DATA_OUT_OF_BOUNDS;
            }
            data = whole.Skip(packet * chunk).Take(chunk).ToArray();
            status = (packet + 1) * chunk < whole.Length ? MsgStatus.NEXT_MSG : MsgStatus.ACK_OK;
            return ErrorCode.OK_ERR_CODE;
        }

        private ErrorCode WritePacket(FunctionCodes code, ushort objectID, byte[] op, out MsgStatus status)
        {
            status = MsgStatus.ACK_OK;
            byte[] chunk;
            if (code == FunctionCodes.WRITE_OBJECT || code == FunctionCodes.WRITE_FILE)
            {
                _writeCode = code;
                _writeObject = objectID;
                _writeSelector = op.Take(2).ToArray();
                _writeTotal = CustomBitConverter.ToUInt32(op, 2);
                _writePackets = 0;
                _writeBuffer = new MemoryStream();
                chunk = op.Skip(6).ToArray();
            }
            else
            {
                FunctionCodes odd = _writeCode == FunctionCodes.WRITE_OBJECT ? FunctionCodes.WRITE_OBJECT_ODD : FunctionCodes.WRITE_FILE_ODD;
                FunctionCodes even = _writeCode == FunctionCodes.WRITE_OBJECT ? FunctionCodes.WRITE_OBJECT_EVEN : FunctionCodes.WRITE_FILE_EVEN;
                if (_writeBuffer == null || objectID != _writeObject || code != ((_writePackets % 2 == 1) ? odd : even))
                {
                    _writeBuffer = null;
                    return ErrorCode.OUT_OF_SYNC;
                }
                chunk = op.Skip(2).ToArray();
            }

            _writeBuffer.Write(chunk, 0, chunk.Length);
            _writePackets++;
            if (_writeBuffer.Length < _writeTotal)
            {
                status = MsgStatus.WRITE_MORE_DATA;
                return ErrorCode.OK_ERR_CODE;
            }
            byte[] whole = _writeBuffer.ToArray();
            _writeBuffer = null;
            return whole.Length > _writeTotal ? ErrorCode.DATA_OUT_OF_BOUNDS : WriteItem(_writeCode, objectID, _writeSelector, whole);
        }

        private ErrorCode ReceiveFirmware(ushort objectID, int packet, byte[] chunk, out MsgStatus status)
        {
            status = MsgStatus.WRITE_MORE_DATA;
            if (!_hasFirmware || objectID != _firmwareFileID)
            {
                return ErrorCode.UNSUPPORTED_OBJECT_ERR_CODE;
            }
            if (_firmwareReceived == null)
            {
                return ErrorCode.UNABLE_TO_WRITE_ERR_CODE;
            }
            if (packet != _nextFirmwarePacket)
            {
                return ErrorCode.OUT_OF_SYNC;
            }
            if (chunk.Length == 0 || chunk.Length > _firmwarePacketSize)
            {
                return ErrorCode.WRONG_NO_BYTES;
            }
            if (_firmwareReceived.Length + chunk.Length > _firmwareSize)
            {
                return ErrorCode.DATA_OUT_OF_BOUNDS;
            }
            _firmwareReceived.Write(chunk, 0, chunk.Length);
            _nextFirmwarePacket++;
            if (_firmwareReceived.Length == _firmwareSize)
            {
                byte[] image = _firmwareReceived.ToArray();
                _firmwareReceived = null;
                FirmwareVersion = image.Length >= 31 ? Encoding.ASCII.GetString(image, 23, 8).Trim() : String.Empty;
                if (_versionIndex != null)
                {
                    byte[] stored = GetIndex((ushort)_versionIndex[0], (byte)_versionIndex[1]) ?? new byte[8];
                    SetIndex((ushort)_versionIndex[0], (byte)_versionIndex[1], Padded(FirmwareVersion, stored.Length));
                }
                InBootloader = false;
                status = MsgStatus.ACK_OK;
            }
            return ErrorCode.OK_ERR_CODE;
        }

        #endregion

        #region State

        /// <summary>Bytes of data a response packet carries at most.</summary>
        protected int ChunkSize
        {
            get
            {
                byte[] buffer = GetIndex(_bufferObject, _bufferIndex);
                int size = buffer != null && buffer.Length == 2 ? CustomBitConverter.ToUInt16(buffer, 0) : 64;
                return Math.Max(16, size - RESPONSE_OVERHEAD);
            }
        }

        /// <summary>Reads an index (or value).</summary>
        protected virtual ErrorCode ReadIndexValue(ushort objectID, byte index, out byte[] data)
        {
            data = null;
            if (InBootloader && index == 0)
            {
                data = new[] { _bootTypeCode };
                return ErrorCode.OK_ERR_CODE;
            }
            if (_hasFirmware && objectID == _firmwareFileID && (index == 1 || index == 2))
            {
                data = CustomBitConverter.GetBytes(index == 1 ? _firmwareSize : (uint)_firmwarePacketSize);
                return ErrorCode.OK_ERR_CODE;
            }
            if (!Objects.ContainsKey(objectID))
            {
                return ErrorCode.UNSUPPORTED_OBJECT_ERR_CODE;
            }
            data = GetIndex(objectID, index);
            return data == null ? ErrorCode.UNSUPPORTED_INDEX : ErrorCode.OK_ERR_CODE;
        }

        /// <summary>Writes an index (or value): firmware control, login, or a stored value of the same length.</summary>
        protected virtual ErrorCode WriteIndexValue(ushort objectID, byte index, byte[] data)
        {
            if (_hasFirmware && objectID == _firmwareFileID)
            {
                return FirmwareControl(index, data);
            }
            if (objectID == _loginObject && _loginPasswords.ContainsKey(index))
            {
                return Login(index, data);
            }
            if (objectID == _loginObject && index == 0 && data.Length == 4)
            {
                // The viewer level has no password: its login (to the heartbeat index) takes any answer.
                LoginIndex = 0;
                return ErrorCode.OK_ERR_CODE;
            }
            if (!Objects.ContainsKey(objectID))
            {
                return ErrorCode.UNSUPPORTED_OBJECT_ERR_CODE;
            }
            byte[] stored = GetIndex(objectID, index);
            if (stored == null)
            {
                return ErrorCode.UNSUPPORTED_INDEX;
            }
            if (stored.Length != data.Length)
            {
                return ErrorCode.WRONG_NO_BYTES;
            }
            SetIndex(objectID, index, data);
            return ErrorCode.OK_ERR_CODE;
        }

        /// <summary>
        /// Reads a whole block (READ_BLOCK), object (READ_OBJECT_ODD: [index][length][value] of each index)
        /// or file (READ_FILE_ODD: raw, or for a configuration file a u32 length then [object u16][index][length][value]...).
        /// </summary>
        protected virtual ErrorCode ReadItem(FunctionCodes kind, ushort objectID, byte[] selector, out byte[] data)
        {
            data = null;
            if (kind == FunctionCodes.READ_BLOCK)
            {
                if (InBootloader && selector[0] == 0)
                {
                    data = new[] { _bootTypeCode };
                }
                else if (!_blocks.TryGetValue((objectID << 8) | selector[0], out data))
                {
                    return Objects.ContainsKey(objectID) ? ErrorCode.UNSUPPORTED_BLOCK : ErrorCode.UNSUPPORTED_OBJECT_ERR_CODE;
                }
            }
            else if (kind == FunctionCodes.READ_OBJECT_ODD && Objects.ContainsKey(objectID))
            {
                data = Objects[objectID].SelectMany(i => new[] { i.Key, (byte)i.Value.Length }.Concat(i.Value)).ToArray();
            }
            else if (kind == FunctionCodes.READ_FILE_ODD && _rawFiles.ContainsKey(objectID))
            {
                data = _rawFiles[objectID];
            }
            else if (kind == FunctionCodes.READ_FILE_ODD && _configFiles.ContainsKey(objectID))
            {
                byte[] body = FileEntries(objectID).SelectMany(e => CustomBitConverter.GetBytes((ushort)(e.Key >> 8))
                    .Concat(new[] { (byte)e.Key, (byte)e.Value.Length }).Concat(e.Value)).ToArray();
                data = CustomBitConverter.GetBytes((uint)body.Length).Concat(body).ToArray();
            }
            else
            {
                return ErrorCode.UNSUPPORTED_OBJECT_ERR_CODE;
            }
            data = (byte[])data.Clone();
            return ErrorCode.OK_ERR_CODE;
        }

        /// <summary>
        /// Stores a whole object (WRITE_OBJECT, as ReadItem lays it out) or file (WRITE_FILE); a calibration
        /// file's values go to its objects and its own copy.
        /// </summary>
        protected virtual ErrorCode WriteItem(FunctionCodes kind, ushort objectID, byte[] selector, byte[] data)
        {
            if (kind == FunctionCodes.WRITE_FILE && _rawFiles.ContainsKey(objectID))
            {
                _rawFiles[objectID] = data;
                return ErrorCode.OK_ERR_CODE;
            }
            bool configFile = kind == FunctionCodes.WRITE_FILE && _configFiles.ContainsKey(objectID);
            SortedDictionary<int, byte[]> calibration;
            _calibrationFiles.TryGetValue(objectID, out calibration);
            if (!configFile && (kind != FunctionCodes.WRITE_OBJECT || !Objects.ContainsKey(objectID)))
            {
                return ErrorCode.UNSUPPORTED_OBJECT_ERR_CODE;
            }
            for (int offset = configFile ? 4 : 0; offset < data.Length;)
            {
                ushort target = objectID;
                if (configFile)
                {
                    target = CustomBitConverter.ToUInt16(data, offset);
                    offset += 2;
                }
                byte index = data[offset];
                byte[] value = data.Skip(offset + 2).Take(data[offset + 1]).ToArray();
                offset += 2 + value.Length;
                ErrorCode error = WriteIndexValue(target, index, value);
                if (error != ErrorCode.OK_ERR_CODE)
                {
                    return error;
                }
                if (configFile && calibration != null && calibration.ContainsKey((target << 8) | index))
                {
                    calibration[(target << 8) | index] = value;
                }
            }
            return ErrorCode.OK_ERR_CODE;
        }

        /// <summary>
        /// Entries ((object &lt;&lt; 8) | index, value) of a configuration file: its calibration copy, else the current values of its objects.
        /// </summary>
        private IEnumerable<KeyValuePair<int, byte[]>> FileEntries(ushort fileID)
        {
            SortedDictionary<int, byte[]> calibration;
            if (_calibrationFiles.TryGetValue(fileID, out calibration))
            {
                return calibration;
            }
            return _configFiles[fileID].Where(Objects.ContainsKey)
                .SelectMany(o => Objects[o].Select(i => new KeyValuePair<int, byte[]>((o << 8) | i.Key, i.Value)));
        }

        private ErrorCode FirmwareControl(byte index, byte[] data)
        {
            if (index == 0 && data.SequenceEqual(new byte[] { 0xAA, 0x55 }))
            {
                InBootloader = true;
                _firmwareSize = 0;
                _firmwareReceived = null;
                return ErrorCode.OK_ERR_CODE;
            }
            if (!InBootloader)
            {
                return ErrorCode.UNABLE_TO_WRITE_ERR_CODE;
            }
            if (index == 1)
            {
                if (data.Length < 4)
                {
                    return ErrorCode.WRONG_NO_BYTES;
                }
                _firmwareSize = CustomBitConverter.ToUInt32(data, 0);
                return ErrorCode.OK_ERR_CODE;
            }
            if (index == 0 && data.SequenceEqual(new byte[] { 0x55, 0xAA }))
            {
                if (_firmwareSize == 0)
                {
                    return ErrorCode.UNABLE_TO_WRITE_ERR_CODE;
                }
                _firmwareReceived = new MemoryStream();
                _nextFirmwarePacket = 0;
                return ErrorCode.OK_ERR_CODE;
            }
            return index == 0 ? ErrorCode.UNSUPPORTED_DATA_ERR_CODE : ErrorCode.UNSUPPORTED_INDEX;
        }

        /// <summary>
        /// Checks the answer to the password seed: with P the level's 8-byte password, hi/lo its
        /// big-endian halves and S the seed, the answer is ((hi + 0xC62B9578) * S mod 2^32) XOR lo.
        /// A right answer logs the level in and draws a new seed.
        /// </summary>
        private ErrorCode Login(byte loginIndex, byte[] answer)
        {
            if (answer.Length != 4)
            {
                return ErrorCode.WRONG_NO_BYTES;
            }
            byte[] password = GetIndex(_loginObject, _loginPasswords[loginIndex]);
            uint seed = CustomBitConverter.ToUInt32(GetIndex(_loginObject, _seedIndex), 0);
            uint expected = unchecked(((CustomBitConverter.ToUInt32(password, 0) + 0xC62B9578u) * seed) ^ CustomBitConverter.ToUInt32(password, 4));
            if (CustomBitConverter.ToUInt32(answer, 0) != expected)
            {
                LoginIndex = 0;
                return ErrorCode.NOT_AUTHENTICATED;
            }
            LoginIndex = loginIndex;
            SetIndex(_loginObject, _seedIndex, CustomBitConverter.GetBytes((uint)_random.Next(1, int.MaxValue)));
            return ErrorCode.OK_ERR_CODE;
        }

        private static byte[] Reply(ushort objectID, byte code, MsgStatus status, ErrorCode error, byte[] data)
        {
            return CustomBitConverter.GetBytes(objectID).Concat(new[] { code, (byte)status, (byte)error }).Concat(data ?? new byte[0]).ToArray();
        }

        private static MsgStatus StatusOf(ErrorCode error)
        {
            switch (error)
            {
                case ErrorCode.NOT_AUTHENTICATED: return MsgStatus.NOT_AUTHENTICATED;
                case ErrorCode.BUSY_ERR_CODE: return MsgStatus.BUSY;
                case ErrorCode.UNSUPPORTED_OBJECT_ERR_CODE: return MsgStatus.UNSUPPORTED_OBJECT;
                case ErrorCode.UNSUPPORTED_INDEX: return MsgStatus.UNSUPPORTED_INDEX;
                case ErrorCode.UNSUPPORTED_BLOCK: return MsgStatus.UNSUPPORTED_BLOCK;
                case ErrorCode.UNSUPPORTED_FUNC_ERR_CODE: return MsgStatus.UNSUPPORTED_FUNCTION;
                case ErrorCode.UNSUPPORTED_DATA_ERR_CODE: return MsgStatus.UNSUPPORTED_DATA;
                case ErrorCode.WRONG_NO_BYTES: return MsgStatus.WRONG_NO_BYTES;
                case ErrorCode.DATA_OUT_OF_BOUNDS: return MsgStatus.DATA_OUT_BOUNDS;
                case ErrorCode.OUT_OF_SYNC: return MsgStatus.OUT_OF_SYNC;
                case ErrorCode.UNABLE_TO_WRITE_ERR_CODE: return MsgStatus.WRITE_FAILED;
                default: return MsgStatus.UNKNOWN_ERROR;
            }
        }

        #endregion

        #region Seed

        /// <summary>Applies one seed line.</summary>
        protected virtual void ApplySeed(string directive, string[] args)
        {
            switch (directive)
            {
                case "index":
                    SetIndex(Hex16(args[0]), (byte)Hex16(args[1]), ParseValue(args[2], args.Skip(3).ToArray()));
                    break;
                case "block":
                    _blocks[(Hex16(args[0]) << 8) | Hex16(args[1])] = ParseHex(args.Skip(2));
                    break;
                case "file":
                    if (args[1] == "objects")
                    {
                        _configFiles[Hex16(args[0])] = args.Skip(2).Select(Hex16).ToArray();
                    }
                    else if (args[1] == "calibration")
                    {
                        _configFiles[Hex16(args[0])] = _configFiles[Hex16(args[2])];
                        _calibrationFiles[Hex16(args[0])] = new SortedDictionary<int, byte[]>(FileEntries(Hex16(args[2])).ToDictionary(e => e.Key, e => e.Value));
                    }
                    else
                    {
                        byte[] earlier;
                        _rawFiles.TryGetValue(Hex16(args[0]), out earlier);
                        _rawFiles[Hex16(args[0])] = (earlier ?? new byte[0]).Concat(ParseHex(args.Skip(2))).ToArray();
                    }
                    break;
                case "login":
                    _loginObject = Hex16(args[0]);
                    _seedIndex = (byte)Hex16(args[1]);
                    foreach (string pair in args.Skip(2))
                    {
                        _loginPasswords[(byte)Hex16(pair.Split('=')[0])] = (byte)Hex16(pair.Split('=')[1]);
                    }
                    break;
                case "buffer":
                    _bufferObject = Hex16(args[0]);
                    _bufferIndex = (byte)Hex16(args[1]);
                    break;
                case "clock":
                    _clockObject = Hex16(args[0]);
                    _clockIndex = (byte)Hex16(args[1]);
                    _clockRate = int.Parse(args[2], CultureInfo.InvariantCulture);
                    SetIndex(_clockObject, _clockIndex, GetIndex(_clockObject, _clockIndex));
                    break;
                case "firmware":
                    _hasFirmware = true;
                    _firmwareFileID = Hex16(args[0]);
                    _firmwarePacketSize = int.Parse(args[1], CultureInfo.InvariantCulture);
                    _bootTypeCode = (byte)Hex16(args[2]);
                    _versionIndex = args.Length > 4 ? new int[] { Hex16(args[3]), Hex16(args[4]) } : null;
                    break;
                default:
                    throw new InvalidDataException("Unknown seed line: " + directive);
            }
        }

        /// <summary>A hex number such as 0700 or 1E.</summary>
        protected static ushort Hex16(string text)
        {
            return ushort.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        /// <summary>Hex byte tokens; "XX*N" repeats a token N times.</summary>
        protected static byte[] ParseHex(IEnumerable<string> tokens)
        {
            List<byte> bytes = new List<byte>();
            foreach (string token in tokens)
            {
                string[] parts = token.Split('*');
                int count = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 1;
                for (int n = 0; n < count; n++)
                {
                    for (int i = 0; i + 1 < parts[0].Length; i += 2)
                    {
                        bytes.Add(byte.Parse(parts[0].Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                    }
                }
            }
            return bytes.ToArray();
        }

        private static byte[] ParseValue(string type, string[] value)
        {
            switch (type)
            {
                case "u8": return new[] { byte.Parse(value[0], CultureInfo.InvariantCulture) };
                case "u16": return CustomBitConverter.GetBytes(ushort.Parse(value[0], CultureInfo.InvariantCulture));
                case "u32": return CustomBitConverter.GetBytes(uint.Parse(value[0], CultureInfo.InvariantCulture));
                case "hex": return ParseHex(value);
                default:
                    if (type.StartsWith("ascii", StringComparison.Ordinal))
                    {
                        return Padded(String.Join(" ", value), int.Parse(type.Substring(5), CultureInfo.InvariantCulture));
                    }
                    throw new InvalidDataException("Unknown value type: " + type);
            }
        }

        private static byte[] Padded(string text, int length)
        {
            byte[] bytes = Enumerable.Repeat((byte)0x20, length).ToArray();
            byte[] ascii = Encoding.ASCII.GetBytes(text);
            Array.Copy(ascii, bytes, Math.Min(length, ascii.Length));
            return bytes;
        }

        #endregion
    }
}
