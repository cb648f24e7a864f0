// Stand-in for a Dorrero BST (Bluetooth setting tool) unit: on top of the simulated device it keeps
// the BST file store and the mission file. Object 0x0700: index 1 number of files, 2/3 read selects the
// first/next file and gives its ID, 4 write selects a file by ID, 6 write erases a file by ID (FFFE the
// mission file), 7 write Format_Flash (1) erases all. 0x0702 is the header and 0x0704 the data of the
// selected file (a header write adds a file, its ID taken from the header), 0x0706 the mission file
// (read as its length u32, then the bytes written).
using System.Collections.Generic;
using System.Linq;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Stubs.Bluetooth
{
    /// <summary>
    /// A simulated BST unit.
    /// </summary>
    public class SimulatedBst : SimulatedDevice
    {
        #region Private Fields

        private const ushort BST_OBJECT = 0x0700;
        private const ushort HEADER_OBJECT = 0x0702;
        private const ushort DATA_OBJECT = 0x0704;
        private const ushort MISSION_OBJECT = 0x0706;
        private const ushort MISSION_FILE_ID = 0xFFFE;
        private const byte FORMAT_FLASH = 1;

        private readonly List<StoredFile> _files = new List<StoredFile>();
        private byte[] _missionFile = new byte[0];
        private int _selected = -1;

        private sealed class StoredFile
        {
            public ushort ID;
            public byte[] Header = new byte[0];
            public byte[] Data = new byte[0];
        }

        #endregion

        #region Constructor

        /// <summary>Constructor</summary>
        public SimulatedBst(ulong address, string name)
            : base(address, name)
        {
        }

        #endregion

        #region Properties

        /// <summary>IDs of the stored files, in order.</summary>
        public ushort[] FileIDs
        {
            get { lock (SyncRoot) { return _files.Select(f => f.ID).ToArray(); } }
        }

        /// <summary>The mission file.</summary>
        public byte[] MissionFile
        {
            get { lock (SyncRoot) { return (byte[])_missionFile.Clone(); } }
        }

        #endregion

        #region Overrides

        /// <inheritdoc/>
        protected override ErrorCode ReadIndexValue(ushort objectID, byte index, out byte[] data)
        {
            if (objectID == BST_OBJECT && index >= 1 && index <= 3)
            {
                if (index == 2 || index == 3)
                {
                    _selected = index == 2 ? 0 : _selected + 1;
                }
                bool valid = _selected >= 0 && _selected < _files.Count;
                data = CustomBitConverter.GetBytes(index == 1 ? (ushort)_files.Count : valid ? _files[_selected].ID : (ushort)0xFFFF);
                return ErrorCode.OK_ERR_CODE;
            }
            return base.ReadIndexValue(objectID, index, out data);
        }

        /// <inheritdoc/>
        protected override ErrorCode WriteIndexValue(ushort objectID, byte index, byte[] data)
        {
            if (objectID != BST_OBJECT || index < 4 || index == 5)
            {
                return base.WriteIndexValue(objectID, index, data);
            }
            if (index == 7)
            {
                if (data.Length != 1 || data[0] != FORMAT_FLASH)
                {
                    return ErrorCode.UNSUPPORTED_DATA_ERR_CODE;
                }
                _files.Clear();
                _missionFile = new byte[0];
                _selected = -1;
                return ErrorCode.OK_ERR_CODE;
            }
            if (data.Length != 2)
            {
                return ErrorCode.WRONG_NO_BYTES;
            }
            ushort id = CustomBitConverter.ToUInt16(data, 0);
            int found = _files.FindIndex(f => f.ID == id);
            if (index == 4)
            {
                _selected = found;
                return found < 0 ? ErrorCode.DATA_OUT_OF_BOUNDS : ErrorCode.OK_ERR_CODE;
            }
            if (index != 6)
            {
                return ErrorCode.UNSUPPORTED_INDEX;
            }
            if (id == MISSION_FILE_ID)
            {
                _missionFile = new byte[0];
            }
            else if (found < 0)
            {
                return ErrorCode.DATA_OUT_OF_BOUNDS;
            }
            else
            {
                _files.RemoveAt(found);
                _selected = -1;
            }
            return ErrorCode.OK_ERR_CODE;
        }

        /// <inheritdoc/>
        protected override ErrorCode ReadItem(FunctionCodes kind, ushort objectID, byte[] selector, out byte[] data)
        {
            data = null;
            if (objectID == MISSION_OBJECT && kind == FunctionCodes.READ_FILE_ODD)
            {
                data = CustomBitConverter.GetBytes((uint)_missionFile.Length).Concat(_missionFile).ToArray();
                return ErrorCode.OK_ERR_CODE;
            }
            if (objectID != HEADER_OBJECT && objectID != DATA_OBJECT)
            {
                return base.ReadItem(kind, objectID, selector, out data);
            }
            if (_selected < 0 || _selected >= _files.Count)
            {
                return ErrorCode.UNABLE_TO_READ_ERR_CODE;
            }
            data = (byte[])(objectID == HEADER_OBJECT ? _files[_selected].Header : _files[_selected].Data).Clone();
            return ErrorCode.OK_ERR_CODE;
        }

        /// <inheritdoc/>
        protected override ErrorCode WriteItem(FunctionCodes kind, ushort objectID, byte[] selector, byte[] data)
        {
            if (objectID == MISSION_OBJECT)
            {
                _missionFile = data;
            }
            else if (objectID == HEADER_OBJECT)
            {
                ushort id = HeaderID(data);
                _files.RemoveAll(f => f.ID == id);
                _files.Add(new StoredFile { ID = id, Header = data });
                _selected = _files.Count - 1;
            }
            else if (objectID == DATA_OBJECT && _selected >= 0 && _selected < _files.Count)
            {
                _files[_selected].Data = data;
            }
            else
            {
                return base.WriteItem(kind, objectID, selector, data);
            }
            return ErrorCode.OK_ERR_CODE;
        }

        /// <summary>Seed lines: <c>bstfile ID header HEX</c>, <c>bstfile ID data HEX</c> (lines of one file add to it), <c>mission HEX</c>.</summary>
        protected override void ApplySeed(string directive, string[] args)
        {
            if (directive == "bstfile")
            {
                ushort id = Hex16(args[0]);
                StoredFile file = _files.FirstOrDefault(f => f.ID == id);
                if (file == null)
                {
                    file = new StoredFile { ID = id };
                    _files.Add(file);
                }
                if (args[1] == "header")
                {
                    file.Header = file.Header.Concat(ParseHex(args.Skip(2))).ToArray();
                }
                else
                {
                    file.Data = file.Data.Concat(ParseHex(args.Skip(2))).ToArray();
                }
            }
            else if (directive == "mission")
            {
                _missionFile = ParseHex(args);
            }
            else
            {
                base.ApplySeed(directive, args);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The file ID a header carries (present flag at byte 5, ID at 6-7); else the next free ID above 100.
        /// </summary>
        private ushort HeaderID(byte[] header)
        {
            if (header.Length >= 8 && header[5] != 0)
            {
                return CustomBitConverter.ToUInt16(header, 6);
            }
            return (ushort)(_files.Select(f => (int)f.ID).Where(id => id < MISSION_FILE_ID).DefaultIfEmpty(100).Max() + 1);
        }

        #endregion
    }
}
