using System;
using System.Xml.Serialization;

namespace Dorrero.InsightII.Schema.DLFSchema
{
    /// <summary>
    /// Root of a data-log file (DLF): the raw data-log rows downloaded from each asset.
    /// </summary>
    [XmlRoot("AssetDataLoggers")]
    public class AssetDataLoggers
    {
        [XmlElement("DataLogger")]
        public AssetDataLoggersDataLogger[] DataLogger { get; set; }
    }

    public class AssetDataLoggersDataLogger
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] AssetID { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] FileID { get; set; }
        public AssetDataLoggersDataLoggerHeader Header { get; set; }
        [XmlElement("DataLoggerModule")]
        public AssetDataLoggersDataLoggerDataLoggerModule[] DataLoggerModule { get; set; }
    }

    public class AssetDataLoggersDataLoggerHeader
    {
        public byte DeviceTypeCode { get; set; }
        public uint SwVersion { get; set; }
        public uint TickTimeDataLogDownload { get; set; }
        public DateTime MachineTimeDataLogDownload { get; set; }
    }

    public class AssetDataLoggersDataLoggerDataLoggerModule
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ID { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] Version { get; set; }
        [XmlElement("DataBlock")]
        public AssetDataLoggersDataLoggerDataLoggerModuleDataBlock[] DataBlock { get; set; }
    }

    public class AssetDataLoggersDataLoggerDataLoggerModuleDataBlock
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ID { get; set; }
        [XmlElement("Row")]
        public AssetDataLoggersDataLoggerDataLoggerModuleDataBlockRow[] Row { get; set; }
    }

    public class AssetDataLoggersDataLoggerDataLoggerModuleDataBlockRow
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] Data { get; set; }
    }
}
