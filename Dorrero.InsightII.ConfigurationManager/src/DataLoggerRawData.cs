using System;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// One entry of the data-log directory: module ID, start pointer and length, as raw bytes.
    /// </summary>
    public struct DataloggerHeaderEntry
    {
        public byte[] ModuleID;
        public byte[] StartPntr;
        public byte[] Length;
    }

    /// <summary>
    /// Raw data of one data-log module.
    /// </summary>
    internal class ModuleRawDataWrapper
    {
        public UInt16 ModuleID { get; set; }
        public byte[] ModuleIDRawLevel { get; set; }
        public byte[] ModuleRawData { get; set; }
    }

    /// <summary>
    /// Raw data of one data-log field: its records, each NoBytes long.
    /// </summary>
    internal class FieldRawDataWrapper
    {
        public UInt16 FieldID { get; set; }
        public byte[] FieldIDRawLevel { get; set; }
        public int NoOfRecords { get; set; }
        public byte NoBytes { get; set; }
        public byte[] FieldRawData { get; set; }
    }
}
