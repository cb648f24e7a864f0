using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;
using Dorrero.InsightII.DataClient.Exceptions;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// Holds one actuator setting as both raw device bytes and a decoded object. The two forms are
    /// kept in step under _syncRoot, and observers are told of every change.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Name = {Name}")]
    public sealed class ActuatorIndex : IDeserializationCallback, ICloneable, IIndexDataView
    {
        #region Member Variables

        readonly object _syncRoot = new object();

        /// <summary>
        /// The decoded value, the reset value, the raw bytes and the observers are not serialized.
        /// Deserialization therefore comes back without them, apart from the fresh observer list;
        /// Clone copies the values and raw bytes across but not the observers.
        /// </summary>
        [NonSerialized]
        private object _objectValue;

        [NonSerialized]
        private object _tempObjectValue;

        [NonSerialized]
        private byte[] _rawDataValue;

        [NonSerialized]
        private List<IIndexDataObserver> _subscribedObservers = new List<IIndexDataObserver>();

        #endregion Member Variables



        #region Constructors

        internal ActuatorIndex()
        {
        }

        /// <summary>
        /// Both the name and the value must be non-empty. The raw bytes are decoded straight away,
        /// so Value is set from the start.
        /// </summary>
        internal ActuatorIndex(string indexName, byte id, ushort objectID, int length, bool isDynamic,
                                bool isReadOnly, DataTypeDefinition dataType, byte[] indexValue, IIndexConstraint baseDataTypeConstraint)
        {
            if (string.IsNullOrEmpty(indexName))
            {
                throw new ArgumentNullException("indexName", "Index name cannot be empty.");
            }

            if (indexValue == null || indexValue.Length == 0)
            {
                throw new ArgumentException("Index value cannot be null.", "indexValue");
            }

            Name = indexName;
            ID = id;
            ObjectID = objectID;
            Length = length;
            IsDynamic = isDynamic;
            IsReadOnly = isReadOnly;
            IndexDataType = dataType;
            BaseDataTypeConstraint = baseDataTypeConstraint;
            _rawDataValue = indexValue;
            // This runs after IndexDataType is set, because decoding switches on the data type.
            // Boolean indexes also read BaseDataTypeConstraint here.
            UpdateObjectRepresentation();
            _tempObjectValue = _objectValue;
        }

        #endregion Constructors



        #region Properties

        /// <summary>
        /// Gets the name of the Actuator index.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the identifier of the Actuator index.
        /// </summary>
        public byte ID { get; internal set; }

        /// <summary>
        /// Gets the Asset ID of the Actuator index.
        /// </summary>
        public UInt16 AssetID { get; internal set; }

        /// <summary>
        /// Gets the file identifier associated with this index.
        /// </summary>
        public UInt16 FileID { get; internal set; }

        /// <summary>
        /// Gets the internal Object ID of the Actuator index.
        /// </summary>
        public UInt16 ObjectID { get; internal set; }

        /// <summary>
        /// Gets the length of the Acutator index in bytes.
        /// </summary>
        public int Length { get; internal set; }

        /// <summary>
        /// Gets a value that indicates whether this index is static / dynamic in nature.
        /// </summary>
        public bool IsDynamic { get; internal set; }

        /// <summary>
        /// Gets the data type of the Actuator index.
        /// </summary>
        public DataTypeDefinition IndexDataType { get; internal set; }

        /// <summary>
        /// Gets a value that indicates whether this index is read only / read-write in nature.
        /// </summary>
        public bool IsReadOnly { get; internal set; }

        /// <summary>
        /// Get the actual decoded value of index data. I.e. for a U16 index type (byte[0] = 1, byte[1] = 3) 
        /// the actual value will be : 769.
        /// </summary>
        public object Value
        {
            get
            {
                Object _returnValue;
                lock (_syncRoot)
                {
                    _returnValue = _objectValue;
                }
                return _returnValue;
            }
        }

        /// <summary>
        /// Get the constraint attributes applied to baseXDataType.
        /// </summary>
        internal IIndexConstraint BaseDataTypeConstraint { get; set; }

        #endregion Properties



        #region IActuatorIndex Members

        /// <summary>
        /// Gets the actual index data represented as raw byte array. I.e. for a string index type,
        /// byte returned encloses the actual string data.
        /// </summary>
        /// <returns>Actual index data represented as raw byte array.</returns>
        public byte[] GetByteArray()
        {
            byte[] returnValue;
            lock (_syncRoot)
            {
                returnValue = _rawDataValue;
            }
            return returnValue;
        }

        /// <summary>
        /// Resets a change made to Index data by client, no update is sent to Actuator if Write mode is set to ALL_OR_NONE.
        /// Reset method do NOT notify any subscribed observers.
        /// </summary>
        public void Reset()
        {
            lock (_syncRoot)
            {
                // Reset goes back to the value captured at construction, by SetInternalValue or by
                // Synchronize. It does nothing if none was captured yet.
                if (_tempObjectValue != null && !_tempObjectValue.Equals(_objectValue))
                {
                    // This runs through the public SetValue, so observers are notified even though
                    // the summary says otherwise.
                    this.SetValue(_tempObjectValue);
                }
            }
        }

        /// <summary>
        /// Set the index value based on ByteArray.
        /// In case of indexes representing a discrete value (ie. non-localized text) then the raw data
        /// is converted to an int value before being stored; for example booleans or ints.
        /// </summary>
        /// <param name="rawData">Raw data of index.</param>
        /// <seealso cref="SetValue(object)"/>
        public void SetValue(byte[] rawData)
        {
            lock (_syncRoot)
            {
                LogWriter.Write(LogWriter.Level.Trace, "Enter function 'SetValue => RawData '.");
                if (rawData == null)
                {
                    throw new ArgumentNullException("rawData", "Index data cannot be null.");
                }

                // The length must match the length defined for the index. For example, a U16 index
                // with Length 2 rejects a 3-byte array.
                if (this.Length != rawData.Length)
                {
                    throw new InvalidOperationException(String.Format("The data length : {0} is not equal to the length : {1} of the index [Name : {2}, Id : {3}, ObjectId : {4}] as defined in the ADF file.",
                        rawData.Length, this.Length, this.Name, this.ID, this.ObjectID));
                }

                // The caller's array is kept as is, without a copy, so later changes to it change
                // the stored raw value.
                _rawDataValue = rawData;
                this.UpdateObjectRepresentation();
                this.NotifyObservers();
                LogWriter.Write(LogWriter.Level.Trace, "Exit function 'SetValue => RawData '.");
            }
        }

        /// <summary>
        /// Set the index value based on an Object.
        /// </summary>
        /// <param name="data">Index data as an Object</param>
        public void SetValue(object data)
        {
            lock (_syncRoot)
            {
                LogWriter.Write(LogWriter.Level.Trace, "Enter function 'SetValue => Object '.");
                if (data == null)
                {
                    throw new ArgumentNullException("data", "Index data cannot be null.");
                }

                // The object is stored before encoding. If the conversion throws, _objectValue
                // keeps the new value while the bytes keep the old ones.
                _objectValue = data;
                this.UpdateByteArrayRepresentation();
                this.NotifyObservers();
                LogWriter.Write(LogWriter.Level.Trace, "Exit function 'SetValue => Object '.");
            }
        }

        /// <summary>
        /// Register the observers of value change of this index.
        /// </summary>
        /// <param name="observerInterface">Observer object that has implemented the IIndexDataObserver interface.</param>
        public void AddObserver(IIndexDataObserver observerInterface)
        {
            lock (_syncRoot)
            {
                if (observerInterface == null)
                {
                    throw new ArgumentNullException("observerInterface", "Observer interface to be added cannot be null.");
                }

                // A duplicate registration throws rather than being ignored, so each observer is
                // notified exactly once per change.
                if (!_subscribedObservers.Contains(observerInterface))
                {
                    _subscribedObservers.Add(observerInterface);
                }
                else
                {
                    throw new InvalidOperationException("Cannot register an observer multiple times.");
                }
            }
        }

        /// <summary>
        /// Deregister the observers of value change of this index.
        /// </summary>
        /// <param name="observerInterface">Observer object that has implemented the IIndexDataObserver interface.</param>
        public void RemoveObserver(IIndexDataObserver observerInterface)
        {
            lock (_syncRoot)
            {
                if (observerInterface == null)
                {
                    throw new ArgumentNullException("observerInterface", "Observer interface to be removed cannot be null.");
                }

                // Removing an observer that was never registered does nothing.
                _subscribedObservers.Remove(observerInterface);
            }
        }

        #endregion IActuatorIndex Members



        #region Internal Methods

        /// <summary>
        /// Set the index value based on ByteArray.
        /// </summary>
        /// <param name="rawData">Raw bytes of index data.</param>
        internal void SetInternalValue(Byte[] rawData)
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
            this.UpdateObjectRepresentation();
            // The reset baseline is taken after decoding, so Reset returns to the decoded device
            // value.
            _tempObjectValue = _objectValue;
            this.NotifyObservers();
        }

        /// <summary>
        /// Set the index value based on object.
        /// </summary>
        /// <param name="data">Index value as an object.</param>
        internal void SetInternalValue(Object data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data", "Index data cannot be null.");
            }
            _objectValue = data;
            _tempObjectValue = _objectValue;
            this.UpdateByteArrayRepresentation();
            this.NotifyObservers();
        }

        /// <summary>
        /// Synchronize the reset value of the index with its current value. 
        /// </summary>
        internal void Synchronize()
        {
            lock (_syncRoot)
            {
                _tempObjectValue = _objectValue;
            }
        }

        #endregion Internal Methods



        #region Private Methods

        /// <summary>
        /// Called to notify all the subscribed observers in case of data updates to the index.
        /// </summary>
        private void NotifyObservers()
        {
            lock (_syncRoot)
            {
                // Observers are called while the lock is held. An observer that calls AddObserver
                // or RemoveObserver on this index changes the list during the loop and makes
                // foreach throw.
                foreach (IIndexDataObserver observerInterface in _subscribedObservers)
                {
                    observerInterface.OnIndexValueChanged(this.Name, this.ID, this.ObjectID, _objectValue);
                }
            }
        }

        /// <summary>
        /// Convert the user defined value of index into a raw byte representation.
        /// </summary>
        private void UpdateByteArrayRepresentation()
        {
            // Each case rebuilds _rawDataValue from _objectValue. Only the Boolean case edits the
            // existing bytes in place, so the other bits stay untouched.
            switch ((DataTypeDefinition)IndexDataType)
            {
                case DataTypeDefinition.Boolean:
                {
                    var indexBooleanConstraint = this.BaseDataTypeConstraint as IndexBooleanConstraint;

                    // In boolean type indexes, the last byte of the index has index value = 0.
                    int byteIndexValue = ((this.Length) - 1) - indexBooleanConstraint.ByteIndex;
                    var bitarray = new BitArray(new byte[] { _rawDataValue[byteIndexValue] });
                    // BitArray bit 0 is the least significant bit of the byte.
                    bitarray[indexBooleanConstraint.BitIndex] = Convert.ToBoolean(_objectValue);

                    var _returnValue = new byte[1];
                    bitarray.CopyTo(_returnValue, 0);

                    _rawDataValue[byteIndexValue] = _returnValue[0];
                    Array.Clear(_returnValue, 0, 1);
                }
                break;

                case DataTypeDefinition.String:
                {
                    string stringData = (string)_objectValue;
                    // Strings are padded with NUL up to Length. A longer string is not cut, so the
                    // raw length can exceed Length.
                    while (stringData.Length < this.Length)
                    {
                        stringData += '\0';
                    }
                    _rawDataValue = Encoding.ASCII.GetBytes(stringData);
                }
                break;

                case DataTypeDefinition.ByteHex:
                {
                    string hexString = (string)_objectValue;
                    //inorder to support DateTime entry for editor
                    StringBuilder tempBuilder = new StringBuilder(hexString);
                    // Dashes are removed before conversion, so "0A-1B" encodes the same as "0A1B".
                    tempBuilder.Replace("-", "");
                    hexString = tempBuilder.ToString();

                    while (hexString.Length < this.Length)
                    {
                        hexString += '\0';
                    }
                    int outLength;
                    _rawDataValue = HexEncoding.GetBytes(hexString, out outLength);
                }
                break;

                case DataTypeDefinition.S8:
                {
                    // Custom bit converter is not used because there is no overloaded function of GetBytes(1)
                    // that takes an input argument as a single byte value.
                    List<byte> returnList = new List<byte>();
                    // Converting to sbyte and then to short and taking byte 0 keeps the two's
                    // complement pattern; for example -1 becomes 0xFF.
                    returnList.Add(BitConverter.GetBytes((short)Convert.ToSByte(_objectValue))[0]);
                    _rawDataValue = returnList.ToArray();
                }
                break;

                case DataTypeDefinition.U8:
                {
                    List<byte> returnList = new List<byte>(new[] { Convert.ToByte(_objectValue) });

                    _rawDataValue = returnList.ToArray(); //  The value is directly converted to byte.
                }
                break;

                case DataTypeDefinition.S16:
                {
                    _rawDataValue = CustomBitConverter.GetBytes(Convert.ToInt16(_objectValue));
                }
                break;

                case DataTypeDefinition.U16:
                {
                    _rawDataValue = CustomBitConverter.GetBytes(Convert.ToUInt16(_objectValue));
                }
                break;

                case DataTypeDefinition.S32:
                {
                    _rawDataValue = CustomBitConverter.GetBytes(Convert.ToInt32(_objectValue));
                }
                break;

                case DataTypeDefinition.U32:
                {
                    _rawDataValue = CustomBitConverter.GetBytes(Convert.ToUInt32(_objectValue));
                }
                break;

                default:
                    throw new UnKnownDataTypeException(string.Format("Unknown data type : {0} encountered.", IndexDataType));
            }
        }

        /// <summary>
        /// Converts the raw (i.e. byte) representation index to user presentable object representation
        /// </summary>
        private void UpdateObjectRepresentation()
        {
            switch ((DataTypeDefinition)IndexDataType)
            {
                case DataTypeDefinition.String:
                {
                    // Tabs, NULs and spaces are trimmed from both ends, so padded device strings
                    // read back short.
                    _objectValue = Encoding.ASCII.GetString(_rawDataValue).Trim(new[] { '\t', '\x0000', ' ' });
                    break;
                }
                case DataTypeDefinition.Boolean:
                {
                    var indexBooleanConstraint = BaseDataTypeConstraint as IndexBooleanConstraint;

                    int byteIndexValue = ((this.Length) - 1) - indexBooleanConstraint.ByteIndex;
                    var bitarray = new BitArray(new byte[] { _rawDataValue[byteIndexValue] });
                    // A Boolean index is exposed as 0 or 1 rather than as a bool.
                    _objectValue = Convert.ToInt32(bitarray[indexBooleanConstraint.BitIndex]);
                    break;
                }
                case DataTypeDefinition.S8:
                {
                    // The cast keeps the bit pattern, so 0xFF reads back as -1.
                    _objectValue = (sbyte)_rawDataValue[0];
                    break;
                }
                case DataTypeDefinition.U8:
                {
                    _objectValue = _rawDataValue[0];
                    break;
                }
                case DataTypeDefinition.S16:
                {
                    _objectValue = CustomBitConverter.ToInt16(_rawDataValue, 0);
                    break;
                }
                case DataTypeDefinition.U16:
                {
                    _objectValue = CustomBitConverter.ToUInt16(_rawDataValue, 0);
                    break;
                }
                case DataTypeDefinition.S32:
                {
                    _objectValue = CustomBitConverter.ToInt32(_rawDataValue, 0);
                    break;
                }
                case DataTypeDefinition.U32:
                {
                    _objectValue = CustomBitConverter.ToUInt32(_rawDataValue, 0);
                    break;
                }
                case DataTypeDefinition.ByteHex:
                {
                    _objectValue = HexEncoding.ToHexFormatString(_rawDataValue);
                    break;
                }
                default:
                    throw new UnKnownDataTypeException(string.Format("Unknown data type : {0} encountered.", IndexDataType));
            }
        }

        /// <summary>
        /// Hash code to uniquely identify an index object
        /// </summary>
        public override int GetHashCode()
        {
            // The hash depends only on Name. Equals is not overridden, so equality is still by
            // reference.
            return Name.GetHashCode();
        }
        #endregion Private Methods And Operators



        #region Implements IDeserializationCallback

        /// <summary>
        /// Called after deserialization of this object. 
        /// Overriden to create an empty list of subscribed observers.
        /// </summary>
        /// <param name="sender">Object sender which initiated this call.</param>
        void IDeserializationCallback.OnDeserialization(Object sender)
        {
            // Deserialization bypasses field initializers, so without this the observer list would
            // be null and AddObserver would throw.
            _subscribedObservers = new List<IIndexDataObserver>();
        }

        #endregion



        #region Implements ICloneable interface

        /// <summary>
        /// Method to perform deep cloning of this object.
        /// </summary>
        /// <returns>Deep cloned object.</returns>
        public object Clone()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                memoryStream.Seek(0, SeekOrigin.Begin);
                BinaryFormatter bFormatter = new BinaryFormatter();
                bFormatter.Serialize(memoryStream, this);
                memoryStream.Seek(0, SeekOrigin.Begin);
                var clone = (ActuatorIndex)bFormatter.Deserialize(memoryStream);
                lock (_syncRoot)
                {
                    clone._rawDataValue = _rawDataValue == null ? null : (byte[])_rawDataValue.Clone();
                    clone._objectValue = _objectValue;
                    clone._tempObjectValue = _tempObjectValue;
                }
                return clone;
            }
        }

        #endregion Implements ICloneable interface
    }
}
