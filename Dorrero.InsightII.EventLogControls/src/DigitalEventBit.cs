using System;

namespace Dorrero.InsightII.EventLogControls
{
    /// <summary>
    /// The state of one bit of a digital event field in a record.
    /// </summary>
    public class DigitalEventBit
    {
        public int ZeroBasedBitPosition { get; set; }
        public bool BitStatus { get; set; }
        public UInt16 FieldID { get; set; }
    }
}
