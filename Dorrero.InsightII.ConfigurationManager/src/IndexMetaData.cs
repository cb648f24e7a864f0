/*
 * Holds one index entry: file, object and, optionally, calibration file IDs, each read as a UInt16
 * from the start of a byte array, plus a one-byte ID and a private copy of the value bytes. Every
 * entry starts out marked as used.
 */
using System;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager
{
    public sealed class IndexMetaData
    {
        byte[] _indexData;
        public IndexMetaData(Byte[] fileID, Byte[] objectID, byte id, byte[] value)
        {
            FileID = CustomBitConverter.ToUInt16(fileID,0);
            ObjectID = CustomBitConverter.ToUInt16(objectID,0);
            ID = id;
            // Copying the bytes keeps later changes to the caller's array out of this entry.
            _indexData = new byte[value.Length];
            Array.Copy(value, _indexData, value.Length);
            IsUnUsed = false;
        }

        /// <summary>
        /// Same as the constructor above, but also reads a calibration file ID; the other
        /// constructor leaves it at 0.
        /// </summary>
        public IndexMetaData(Byte[] fileID, Byte[] calFileID, Byte[] objectID, byte id, byte[] value)
        {
            FileID = CustomBitConverter.ToUInt16(fileID,0);
            CalibrationFileID = CustomBitConverter.ToUInt16(calFileID,0); 
            ObjectID = CustomBitConverter.ToUInt16(objectID,0);
            ID = id;
            _indexData = new byte[value.Length];
            Array.Copy(value, _indexData, value.Length);
            IsUnUsed = false;
        }

        public Byte ID
        {
            get;
            private set;
        }

        public Byte[] Value
        {
            get { return _indexData; }
            // Copies into the existing array, so its length never changes: a longer value makes
            // Array.Copy throw, and a shorter one leaves the old trailing bytes in place.
            set { Array.Copy(value, _indexData, value.Length); }
        }

        public bool IsUnUsed
        {
            get;
            set;
        }

        public UInt16 ObjectID
        {
            get;
            private set;
        }

        public UInt16 FileID
        {
            get;
            private set;
        }

        public UInt16 CalibrationFileID
        {
            get;
            private set;
        }
    }    
}
