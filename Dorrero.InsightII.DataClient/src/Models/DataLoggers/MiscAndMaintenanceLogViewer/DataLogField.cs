/*
 * Holds one data log field as both a raw byte array and a decoded object, and keeps the two in
 * step by converting whichever side is set. Raw bytes come in through the constructor,
 * SetValue(byte[]) or SetInternalValue(byte[]) and are decoded by UpdateObjectRepresentation. An
 * object comes in through SetValue(object) or SetInternalValue(object) and is encoded by
 * UpdateByteArrayRepresentation. Both conversions switch on FieldDataType, and the Boolean case
 * also reads Length and an IndexBooleanConstraint. The public setters and readers share one lock,
 * and the internal setters also copy the decoded value into a snapshot field.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.DataClient.Exceptions;
using Dorrero.InsightII.Interfaces;
using Dorrero.Resources;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer
{
    /// <summary>
    /// Represents a datafield as defined in the caliberation block configuration node.
    /// </summary>
    [Serializable]
    public sealed class DataLogField : ICloneable
    {
        #region Instance Fields

        /// <summary>
        /// After decoding this holds a string, sbyte, byte, Int16, UInt16, Int32, UInt32, a hex
        /// string, or an int 0 or 1 for Boolean fields. It is not serialized, so it is null after
        /// deserialization until a setter runs.
        /// </summary>
        [NonSerialized]
        private object _objectValue;

        /// <summary>
        /// This snapshot of _objectValue is written by the internal setters and by Synchronize, but
        /// not by either public SetValue overload.
        /// </summary>
        [NonSerialized]
        private object _tempObjectValue;

        /// <summary>
        /// This is not serialized, so a deserialized or cloned field has no raw bytes until a
        /// setter runs.
        /// </summary>
        [NonSerialized]
        private byte[] _rawDataValue;

        private readonly object _syncRoot = new object();

        #endregion Instance Fields

        #region Constructor

        internal DataLogField() { }

        internal DataLogField(string dataFieldName, byte id, ushort moduleID, int length, DataTypeDefinition dataType, byte[] DataFieldValue, IIndexConstraint baseDataTypeConstraint)
        {
            if (String.IsNullOrEmpty(dataFieldName))
            {
                throw new ArgumentNullException("dataFieldName", "DataField name cannot be empty.");
            }

            // Only null or zero-length data is rejected here; unlike SetValue(byte[]), the
            // constructor does not check the data length against length.
            if (DataFieldValue == null || DataFieldValue.Length == 0)
            {
                throw new ArgumentException("Index value cannot be null.", "indexValue");
            }

            this.Name = dataFieldName;
            this.ID = id;
            this.ModuleID = moduleID;
            this.Length = length;
            this.FieldDataType = dataType;
            this.BaseDataTypeConstraint = baseDataTypeConstraint;

            // Name, Length, FieldDataType and the constraint must be assigned first, because decoding
            // switches on FieldDataType and the Boolean case reads the constraint and indexes by Length.
            _rawDataValue = DataFieldValue;
            UpdateObjectRepresentation();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the name of the data field.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the ID of the data field.
        /// </summary>
        public UInt16 ID { get; internal set; }     

        /// <summary>
        /// Gets the module ID of the data field.
        /// </summary>
        public UInt16 ModuleID { get; internal set; }

        /// <summary>
        /// Gets the length of the raw data.
        /// </summary>
        public int Length { get; internal set; }

        /// <summary>
        /// Gets the datatype of the datafield as mentioned in the ADF schema.
        /// </summary>
        public DataTypeDefinition FieldDataType { get; internal set; }

        /// <summary>
        /// Gets or sets whether the index is readonly.
        /// </summary>
        public bool IsReadOnly { get; internal set; }

        /// <summary>
        /// Gets the value of the index.
        /// </summary>
        public object Value
        {
            get
            {
                //Gets the translated value.
                lock (_syncRoot)
                {
                    // Returns the value last decoded or set; a decoded Boolean field yields an int
                    // 0 or 1 rather than a bool.
                    return _objectValue;
                }
            }
        }       

        /// <summary>
        /// Gets the constraint specific to the data type as defined in the ADF schema.
        /// </summary>
        internal IIndexConstraint BaseDataTypeConstraint { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Retrieves the raw representation for the data field.
        /// </summary>
        /// <returns>Returns the raw representation for the data field.</returns>
        public byte[] GetByteArray()
        {
            lock (_syncRoot)
            {
                // Returns the stored array itself, not a copy, so a caller's writes to it change
                // the stored bytes without updating Value.
                return _rawDataValue;
            }
        }

        /// <summary>
        /// Sets the corrosponding <see cref="Object"/> representation of this raw data byte[]
        /// array.
        /// </summary>
        /// <param name="rawData"></param>
        public void SetValue(byte[] rawData)
        {
            lock (_syncRoot)
            {
                LogWriter.Write(LogWriter.Level.Information, "Enter function 'SetValue => RawData '.");
                if (rawData == null)
                {
                    throw new ArgumentNullException("rawData", "Index data cannot be null.");
                }

                // The length check runs before anything is stored, so a mismatch leaves both
                // representations as they were.
                if (Length != rawData.Length)
                {
                    throw new InvalidOperationException(String.Format("The data length : {0} is not equal to the length : {1} of the index [Name : {2}, Id : {3}, ObjectId : {4}] as defined in the ADF file.", rawData.Length, this.Length, Name, ID, ModuleID));
                }

                // The caller's array is stored directly before decoding; if decoding throws, the
                // new bytes stay paired with the previous decoded value.
                _rawDataValue = rawData;
                UpdateObjectRepresentation();

                LogWriter.Write(LogWriter.Level.Information, "Exit function 'SetValue => RawData '.");
            }
        }

        /// <summary>
        /// Sets the object value and also prepares the raw data representation for the given
        /// index.
        /// </summary>
        /// <param name="data"></param>
        public void SetValue(object data)
        {
            lock (_syncRoot)
            {
                LogWriter.Write(LogWriter.Level.Information, "Enter function 'SetValue => Object '.");
                if (data == null)
                {
                    throw new ArgumentNullException("data", "Index data cannot be null.");
                }

                // No type check is made here. The encoder casts strings and uses Convert for
                // numbers, so a wrong type throws InvalidCastException, or 300 for a byte field
                // throws OverflowException, after _objectValue is already replaced.
                _objectValue = data;
                UpdateByteArrayRepresentation();
                LogWriter.Write(LogWriter.Level.Information, "Exit function 'SetValue => Object '.");
            }
        }

        /// <summary>
        /// Works like SetValue(byte[]) but takes no lock and writes no log entries, and it then
        /// copies the decoded value into the snapshot.
        /// </summary>
        internal void SetInternalValue(byte[] rawData)
        {
            if (rawData == null)
            {
                throw new ArgumentNullException("rawData", "Index data cannot be null.");
            }

            if (this.Length != rawData.Length)
            {
                throw new InvalidOperationException("The data length is not equal to the length of the index as defined in the ADF file.");
            }

            _rawDataValue = rawData;
            UpdateObjectRepresentation();
            _tempObjectValue = _objectValue;
        }

        internal void SetInternalValue(object data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data", "Index data cannot be null.");
            }

            _objectValue = data;
            // The snapshot takes the new object before encoding, so it is updated even if encoding
            // then throws.
            _tempObjectValue = _objectValue;

            UpdateByteArrayRepresentation();
        }

        internal void Synchronize()
        {
            lock (_syncRoot)
            {
                _tempObjectValue = _objectValue;
            }
        }

        /// <summary>
        /// Numeric and text types replace the whole array, while Boolean changes one bit in place
        /// in the existing array and keeps every other bit.
        /// </summary>
        private void UpdateByteArrayRepresentation()
        {
            switch (FieldDataType)
            {
                case DataTypeDefinition.Boolean:
                    IndexBooleanConstraint booleanConstraint = BaseDataTypeConstraint as IndexBooleanConstraint;
                    byte[] newData = new byte[1];

                    // Constraint byte indexes count from the end of the array. For example, with
                    // Length 4, ByteIndex 0 maps to position 3 and ByteIndex 3 maps to position 0.
                    int reversedByteIndex = Length - 1 - booleanConstraint.ByteIndex;
                    if (_rawDataValue == null)
                    {
                        // A field with no raw bytes yet, such as a clone, gets an all-zero array
                        // of Length bytes to set the bit in.
                        _rawDataValue = new byte[Length];
                    }
                    // BitArray index 0 is the least significant bit of the byte. For example, byte
                    // 0x05 with BitIndex 1 set to true becomes 0x07.
                    BitArray booleanData = new BitArray(new byte[] { _rawDataValue[reversedByteIndex] });

                    booleanData[booleanConstraint.BitIndex] = Convert.ToBoolean(_objectValue);
                    booleanData.CopyTo(newData, 0);

                    _rawDataValue[reversedByteIndex] = newData[0];
                    Array.Clear(newData, 0, newData.Length);
                    break;
                case DataTypeDefinition.String:
                    string value = (string)_objectValue;
                    // Pads with NUL characters up to Length, so "AB" with Length 4 becomes the
                    // bytes 41 42 00 00. A string already at or over Length is encoded unchanged.
                    while (value.Length < Length)
                    {
                        value += "\0";
                    }
                    _rawDataValue = Encoding.ASCII.GetBytes(value);
                    break;
                case DataTypeDefinition.HexFormat:
                    string hexStringData = (string)_objectValue;
                    StringBuilder sb = new StringBuilder(hexStringData);
                    // Dashes are removed, so "0A-1B" becomes "0A1B" before it is padded to Length
                    // characters and passed to HexEncoding.GetBytes.
                    sb.Replace("-", "");                    
                    string hexData = sb.ToString();

                    while (hexData.Length < Length)
                    {
                        hexData += "\0";
                    }

                    int dataLength;
                    _rawDataValue = HexEncoding.GetBytes(hexData, out dataLength);
                    break;
                case DataTypeDefinition.SignedByte:
                    sbyte signedByteValue = Convert.ToSByte(_objectValue);
                    // Casting to Int16 and taking byte 0 of BitConverter's output gives the
                    // two's-complement byte on a little-endian machine, so -1 becomes 0xFF.
                    _rawDataValue = new List<byte>(new byte[] { BitConverter.GetBytes((Int16)signedByteValue)[0] }).ToArray();
                    break;
                case DataTypeDefinition.UnsignedByte:
                    byte unsignedByteValue = Convert.ToByte(_objectValue);
                    _rawDataValue = new List<byte>(new byte[] { unsignedByteValue }).ToArray();
                    break;
                case DataTypeDefinition.SignedNativeInt16:
                    Int16 signedInt16Value = Convert.ToInt16(_objectValue);
                    // The 16- and 32-bit cases rely on CustomBitConverter for byte order, and the
                    // decoder uses the same helper, so each pair must change together.
                    _rawDataValue = CustomBitConverter.GetBytes(signedInt16Value);
                    break;
                case DataTypeDefinition.UnsignedNativeInt16:
                    UInt16 unsignedInt16Value = Convert.ToUInt16(_objectValue);
                    _rawDataValue = CustomBitConverter.GetBytes(unsignedInt16Value);
                    break;
                case DataTypeDefinition.SignedNativeInt32:
                    Int32 signedInt32Value = Convert.ToInt32(_objectValue);
                    _rawDataValue = CustomBitConverter.GetBytes(signedInt32Value);
                    break;
                case DataTypeDefinition.UnsignedNativeInt32:
                    UInt32 unsignedInt32Value = Convert.ToUInt32(_objectValue);
                    _rawDataValue = CustomBitConverter.GetBytes(unsignedInt32Value);
                    break;
                default:
                    throw new UnKnownDataTypeException(String.Format("Unknown data type : {0} encountered.", FieldDataType));
            }
        }

        private void UpdateObjectRepresentation()
        {
            switch (FieldDataType)
            {
                case DataTypeDefinition.String:
                    // The trim removes the NUL padding added by the encoder, so the bytes 41 42 00
                    // 00 decode back to "AB".
                    _objectValue = Encoding.ASCII.GetString(_rawDataValue).Trim('\t', '\0', ' ');
                    break;
                case DataTypeDefinition.Boolean:
                    IndexBooleanConstraint booleanConstraint = BaseDataTypeConstraint as IndexBooleanConstraint;
                    int reversedByteIndex = Length - 1 - booleanConstraint.ByteIndex;
                    BitArray booleanData = new BitArray(new byte[] { _rawDataValue[reversedByteIndex] });

                    // The bit is stored as an int 1 or 0; the encoder accepts either form because
                    // it uses Convert.ToBoolean.
                    _objectValue = Convert.ToInt32(booleanData[booleanConstraint.BitIndex]);
                    break;
                case DataTypeDefinition.SignedByte:
                    // Single-byte types read only the first byte, and the cast to sbyte
                    // reinterprets it, so 0xFF decodes as -1.
                    _objectValue = (sbyte)_rawDataValue[0];
                    break;
                case DataTypeDefinition.UnsignedByte:
                    _objectValue = (byte)_rawDataValue[0];
                    break;
                case DataTypeDefinition.SignedNativeInt16:
                    _objectValue = CustomBitConverter.ToInt16(_rawDataValue, 0);
                    break;
                case DataTypeDefinition.UnsignedNativeInt16:
                    _objectValue = CustomBitConverter.ToUInt16(_rawDataValue, 0);
                    break;
                case DataTypeDefinition.SignedNativeInt32:
                    _objectValue = CustomBitConverter.ToInt32(_rawDataValue, 0);
                    break;
                case DataTypeDefinition.UnsignedNativeInt32:
                    _objectValue = CustomBitConverter.ToUInt32(_rawDataValue, 0);
                    break;
                case DataTypeDefinition.HexFormat:
                    _objectValue = HexEncoding.ToHexFormatString(_rawDataValue);
                    break;
                default:
                    throw new UnKnownDataTypeException(String.Format("Unknown data type : {0} encountered.", FieldDataType));
            }
        }

        #endregion Methods

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        /// <returns>Returns a copy of the object.</returns>
        public object Clone()
        {
            // The clone copies the field's description but no value, so both representations stay
            // null until a setter is called. The constraint object is shared with the original,
            // not copied.
            DataLogField clone = new DataLogField();
            clone.Name = Name;
            clone.ID = ID;
            clone.ModuleID = ModuleID;
            clone.Length = Length;
            clone.FieldDataType = FieldDataType;
            clone.IsReadOnly = IsReadOnly;
            clone.BaseDataTypeConstraint = BaseDataTypeConstraint;
            return clone;
        }

        #endregion ICloneable Members
    }
}
