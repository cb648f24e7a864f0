/*
 * Value type for one event-log record. It holds tick counters, a timestamp, a main 64-bit event
 * word, six analog values, and up to three field ID/64-bit word pairs kept in fixed slots, where
 * -1 marks an unused slot. FieldID_eventData rebuilds a dictionary from the filled slots on each
 * read, and the per-field lookup and bit helpers go through it. The bit helpers turn a 64-bit word
 * into a 64-entry BitArray after reversing the bytes from CustomBitConverter, then filter
 * positions against EventLogMetaData maps or the model's defined digital events. Equality, hashing
 * and IsEmpty use a subset of the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.DataClient.Models.DataLoggers;

namespace Dorrero.InsightII.EventLogControls
{
    [Serializable()]
    public struct EventDataEntry
    {
        private Double _analogField1;
        private Double _analogField2;
        private Double _analogField3;
        private Double _analogField4;
        private Double _analogField5;
        private Double _analogField6;
        private Int32 _zeroBasedTickValue;
        private UInt64 _eventData;
        private Int16 _fieldID1;
        private Int16 _fieldID2;
        private Int16 _fieldID3;
        private UInt64 _fieldID1_eventData;
        private UInt64 _fieldID2_eventData;
        private UInt64 _fieldID3_eventData;
        private UInt32 _tickValue;
        private DateTime _timeStamp;
        /// <summary>
        /// Set true by the constructor, but false in default values such as Empty.
        /// </summary>
        private Boolean _isValidTimeStamp;
        /// <summary>
        /// Never assigned, so it holds the default value: all numbers zero, DateTime's default, and
        /// field slots of 0 rather than -1.
        /// </summary>
        public static readonly EventDataEntry Empty;

        /// <summary>
        /// fieldID_eventData must not be null, because its Count is read. An empty dictionary
        /// leaves all three slots unused.
        /// </summary>
        public EventDataEntry(Int32 zeroBasedtickValue, DateTime timeStamp,
                                UInt32 tickValue, UInt64 eventData, Dictionary<UInt16, UInt64> fieldID_eventData,
                                Double analogField1, Double analogField2, Double analogField3,
                                Double analogField4, Double analogField5, Double analogField6)
        {
            _zeroBasedTickValue = zeroBasedtickValue;
            _timeStamp = timeStamp;
            _eventData = eventData;
            _analogField1 = analogField1;
            _analogField2 = analogField2;
            _analogField3 = analogField3;
            _analogField4 = analogField4;
            _analogField5 = analogField5;
            _analogField6 = analogField6;
            _tickValue = tickValue;
             
            _isValidTimeStamp = true;
                        
            // -1 marks an unused slot. FieldID_eventData skips any slot that is not positive.
            _fieldID1 = -1;
            _fieldID2 = -1;
            _fieldID1_eventData = UInt64.MinValue;
            _fieldID2_eventData = UInt64.MinValue;
            _fieldID3 = -1;
            _fieldID3_eventData = UInt64.MinValue;
            
            // Only the first three entries in enumeration order are stored, and later ones are
            // ignored. Keys above 32767 turn negative in the Int16 cast and are then dropped by
            // FieldID_eventData.
            if (fieldID_eventData.Count > 0)
            {
                Int16 foreachCounter = 0;
                foreach (KeyValuePair<UInt16, UInt64> i in fieldID_eventData)
                {
                    switch(foreachCounter)
                    {
                        case 0:
                            _fieldID1 = (Int16)i.Key;
                            _fieldID1_eventData = i.Value;
                            break;
                        case 1:
                            _fieldID2 = (Int16)i.Key;
                            _fieldID2_eventData = i.Value;
                            break;
                        case 2:
                            _fieldID3 = (Int16)i.Key;
                            _fieldID3_eventData = i.Value;
                            break;
                        default:
                            break;
                    }
                    foreachCounter ++;
                }
            }
        }        

        /// <summary>
        /// True for any entry whose compared fields (see ==) all match the default. An entry built
        /// with zero values and a default timestamp therefore also counts as empty.
        /// </summary>
        public Boolean IsEmpty 
        {
            get { return this == Empty; }
        }

        public Double AnalogField1
        {
            get { return _analogField1; }
            set { _analogField1 = value; }
        }

        public Double AnalogField2
        {
            get { return _analogField2; }
            set { _analogField2 = value; }
        }

        public Double AnalogField3
        {
            get { return _analogField3; }
            set { _analogField3 = value; }
        }

        public Double AnalogField4
        {
            get { return _analogField4; }
            set { _analogField4 = value; }
        }

        public Double AnalogField5
        {
            get { return _analogField5; }
            set { _analogField5 = value; }
        }

        public Double AnalogField6
        {
            get { return _analogField6; }
            set { _analogField6 = value; }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        public Int32 ZeroBasedTickValue
        {
            get { return _zeroBasedTickValue;  }
            set { _zeroBasedTickValue = value; }
        }

        public UInt32 TickValue
        {
            get { return _tickValue; }
            set { _tickValue = value; }
        }

        public UInt64 EventData
        {
            get { return _eventData; }
            set { _eventData = value; }
        }

        public Boolean IsValidTimeStamp
        {
            get { return _isValidTimeStamp; }
            set { _isValidTimeStamp = value; }
        }

        /// <summary>
        /// A new dictionary is built on every read, so changing it has no effect on the struct, and
        /// callers that read it twice build it twice. Example: slots holding 5, 12 and -1 give keys
        /// 5 and 12. A slot holding 0 is left out just like -1.
        /// </summary>
        public Dictionary<UInt16, UInt64> FieldID_eventData 
        {
            get 
            {
                Dictionary<UInt16, UInt64> output = new Dictionary<UInt16,UInt64>();
                if(_fieldID1 > 0)
                {
                    output.Add((UInt16)_fieldID1, _fieldID1_eventData);
                }
                if(_fieldID2 > 0)
                {
                    output.Add((UInt16)_fieldID2, _fieldID2_eventData);
                }
                if (_fieldID3 > 0)
                {
                    output.Add((UInt16)_fieldID3, _fieldID3_eventData);
                }
                
                return output;
            }
        }

        /// <summary>
        /// Returns 64 bits per stored field, grouped by field in slot order and numbered 0 to 63
        /// within each field. Two stored fields give 128 entries, and an entry with no fields gives
        /// an empty collection.
        /// </summary>
        public ICollection<DigitalEventBit> ToBitCollection() 
        {            
            List<DigitalEventBit> collection = new List<DigitalEventBit>();

            foreach (KeyValuePair<UInt16, UInt64> kvp in FieldID_eventData)
            {
                //Reversed the bit order so the numbering scheme matches the alarm HMI
                byte[] eventBytes = CustomBitConverter.GetBytes(kvp.Value);
                Array.Reverse(eventBytes);
                // BitArray numbers bits from the lowest bit of its first byte, so the byte
                // reversal decides which byte supplies positions 0 to 7.
                BitArray bitArray = new BitArray(eventBytes);              

                for (Int32 i = 0; i < 64; i++)
                {
                    DigitalEventBit bit = new DigitalEventBit();
                    bit.ZeroBasedBitPosition = i;
                    bit.BitStatus = bitArray[i];
                    bit.FieldID = kvp.Key;
                    collection.Add(bit);
                }
            }
            return collection;
        }

        /// <summary>
        /// Reads the main event word, not a field slot. It keeps each set position that appears as
        /// a key in the metadata's bit map for field ID 7.
        /// </summary>
        public List<Int32> GetHighStateBits(Boolean onlyDefInADF, EventLogMetaData eventLogMetaData)
        {
            List<Int32> outList = new List<Int32>();

            byte[] eventBytes = CustomBitConverter.GetBytes(_eventData);
            Array.Reverse(eventBytes);
            BitArray bitArray = new BitArray(eventBytes);

            for (Int32 i = 0; i < 64; i++)
            {
                if (bitArray[i] == true)
                {
                    if (eventLogMetaData.FieldID_BitIDMap[7].ContainsKey(i) == true)
                    {
                        outList.Add(i);
                    }
                }
            }

            return outList;
        }


        /// <summary>
        /// Returns an empty list when the field is not stored. Otherwise it returns the set
        /// positions that the metadata map for that field defines.
        /// </summary>
        public List<Int32> GetHighStateBits(Boolean onlyDefInADF, EventLogMetaData eventLogMetaData, UInt16 fieldID)
        {
            List<Int32> outList = new List<Int32>();

            if (this.FieldID_eventData.ContainsKey(fieldID) == true)
            {
                byte[] eventBytes = CustomBitConverter.GetBytes(this.FieldID_eventData[fieldID]);
                Array.Reverse(eventBytes);
                BitArray bitArray = new BitArray(eventBytes);

                for (Int32 i = 0; i < 64; i++)
                {
                    if (bitArray[i] == true)
                    {
                        if (eventLogMetaData.FieldID_BitIDMap[fieldID].ContainsKey(i) == true)
                        {
                            outList.Add(i);
                        }
                    }
                }
            }
            return outList;
        }

        /// <summary>
        /// Mirror of the per-field GetHighStateBits that keeps clear positions instead. Undefined
        /// positions and an absent field add nothing.
        /// </summary>
        public List<Int32> GetLowStateBits(Boolean onlyDefInADF, EventLogMetaData eventLogMetaData, UInt16 fieldID)
        {
            List<Int32> outList = new List<Int32>();

            if (this.FieldID_eventData.ContainsKey(fieldID) == true)
            {
                byte[] eventBytes = CustomBitConverter.GetBytes(this.FieldID_eventData[fieldID]);
                Array.Reverse(eventBytes);
                BitArray bitArray = new BitArray(eventBytes);

                for (Int32 i = 0; i < 64; i++)
                {
                    if (bitArray[i] == false)
                    {
                        if (eventLogMetaData.FieldID_BitIDMap[fieldID].ContainsKey(i) == true)
                        {
                            outList.Add(i);
                        }
                    }
                }
            }
            return outList;
        }

        /// <summary>
        /// Comparing the raw words first skips the bit scan when nothing changed. Both arrays have
        /// 64 bits, so the loop covers positions 0 to 63. A field missing from either entry reads
        /// as 0, so a field present only in the previous entry reports each of its set bits as
        /// changed. Example: previous word with position 3 set, current word 0, and a defined event
        /// for this field at position 3 gives [3].
        /// </summary>
        public List<Int32> GetChangedStateBits(UInt16 fieldID, EventDataEntry prevDataEntry, Dorrero.InsightII.DataClient.Models.DataLoggers.EventDataLoggerBaseModel _eventLogModel)
        {
            List<Int32> outList = new List<Int32>();

            UInt16 theFieldID = fieldID;

            if (prevDataEntry.GetEventData(theFieldID) != GetEventData(theFieldID))
            {
                BitArray currentBitArray = GetBitArray(theFieldID);
                BitArray previousBitArray = prevDataEntry.GetBitArray(theFieldID);

                for (Int32 i = 0; i < currentBitArray.Length && i < previousBitArray.Length; i++)
                {
                    if (currentBitArray[i] != previousBitArray[i])
                    {
                        // Any scans DefinedDigitalEvents in full for each differing bit.
                        if (_eventLogModel.DefinedDigitalEvents.Any(de => de.FieldID == theFieldID && de.BitPosition == i))
                        {
                            outList.Add(i);
                        }
                    }
                }
            }            
            return outList;
        }

        /// <summary>
        /// An absent field and a stored word of 0 both return 0.
        /// </summary>
        public UInt64 GetEventData(UInt16 fieldID)
        {
            if (this.FieldID_eventData.ContainsKey(fieldID) == true)
            {
                return this.FieldID_eventData[fieldID];
            }
            return (UInt64)0;
        }

        public BitArray GetBitArray(UInt16 fieldID)
        {
            byte[] eventBytes = CustomBitConverter.GetBytes(GetEventData(fieldID));
            Array.Reverse(eventBytes);
            return new BitArray(eventBytes);
        }

        /// <summary>
        /// bitIndex must be 0 to 63, or BitArray throws ArgumentOutOfRangeException.
        /// </summary>
        public bool GetBitValue(UInt16 fieldID, Int32 bitIndex)
        {
            byte[] eventBytes = CustomBitConverter.GetBytes(GetEventData(fieldID));
            Array.Reverse(eventBytes);
            BitArray bitArray = new BitArray(eventBytes);

            return bitArray[bitIndex];
        }

        /// <summary>
        /// Compares analog fields 1 to 3, the zero-based tick, the main event word and the
        /// timestamp. Entries that differ only in other fields compare equal.
        /// </summary>
        public static Boolean operator == (EventDataEntry a, EventDataEntry b)
        {            
            return ((a.AnalogField1 == b.AnalogField1) 
                    && (a.AnalogField2 == b.AnalogField2) 
                    && (a.AnalogField3 == b.AnalogField3)
                    && (a.ZeroBasedTickValue == b.ZeroBasedTickValue)
                    && (a.EventData == b.EventData)
                    && (a.TimeStamp == b.TimeStamp));
        }

        public static Boolean operator !=(EventDataEntry a, EventDataEntry b)
        {
            return !(a == b);
        }

        public override Boolean Equals(Object obj)
        {
            EventDataEntry b;
            // Null and boxed values of other types are never equal to an entry.
            if (obj is EventDataEntry)
            {
                b = (EventDataEntry)obj;
                return (this == b); 
            }
            return false;
        }

        /// <summary>
        /// Uses only fields that == also compares, so equal entries get equal hashes.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return TimeStamp.GetHashCode() ^ EventData.GetHashCode();
        }

        public override String ToString()
        {
            return String.Format("Event entry struct for tick {0}", ZeroBasedTickValue);
        }



    }
}
