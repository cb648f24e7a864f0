using System;

namespace Dorrero.InsightII.EventLogControls
{
    /// <summary>
    /// One row of the event list: one displayed event bit of one record, with the record's analog
    /// values. A value type without references, kept in a memory mapped array.
    /// </summary>
    [Serializable]
    public struct ListViewRowEntry
    {
        public double AnalogField1 { get; set; }
        public double AnalogField2 { get; set; }
        public double AnalogField3 { get; set; }
        public double AnalogField4 { get; set; }
        public double AnalogField5 { get; set; }
        public double AnalogField6 { get; set; }

        /// <summary>
        /// Bit position of the event within its field.
        /// </summary>
        public int EventBitID { get; set; }

        public DateTime TickTimeStamp { get; set; }

        /// <summary>
        /// Index of the record (EventDataEntry) the row belongs to.
        /// </summary>
        public int ZeroBasedTickIndex { get; set; }

        public bool IsValidTimeStamp { get; set; }

        /// <summary>
        /// Field (block) ID holding the event bit.
        /// </summary>
        public ushort FieldID { get; set; }

        /// <summary>
        /// State of the event bit in the record: true when set.
        /// </summary>
        public bool EventValue { get; set; }

        public uint EventTickValue { get; set; }
    }
}
