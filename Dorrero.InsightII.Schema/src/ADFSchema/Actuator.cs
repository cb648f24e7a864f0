using System.Xml.Serialization;

namespace Dorrero.InsightII.Schema.ADFSchema
{
    #region Root and device information

    /// <summary>
    /// Root of an actuator definition file (ADF). The data client reads the third and fourth
    /// attributes of this element by position (ADF version and default configuration file name),
    /// so an ADF starts with the xmlns:xsi and xmlns:xsd declarations, as XmlSerializer writes them.
    /// </summary>
    [XmlRoot("Actuator")]
    public class Actuator
    {
        public ActuatorDeviceInfo DeviceInfo { get; set; }
        public ActuatorDataDefinition DataDefinition { get; set; }
        public ActuatorUIDefinition UIDefinition { get; set; }
        [XmlAttribute]
        public string ADFVersion { get; set; }
        [XmlAttribute]
        public string DefaultACFName { get; set; }
    }

    /// <summary>
    /// Device header: type, serial number and valve tag references, product images, help.
    /// </summary>
    public class ActuatorDeviceInfo
    {
        public string ProductLogo { get; set; }
        public string ProductImagePath { get; set; }
        public ActuatorDeviceInfoDeviceTypeDesc DeviceTypeDesc { get; set; }
        public ActuatorDeviceInfoIndexEntry SerialNo { get; set; }
        public ActuatorDeviceInfoIndexEntry ValveTag { get; set; }
        public ActuatorDeviceInfoLanguageSlots LanguageSlots { get; set; }
        public string HelpPath { get; set; }
        public string FirmwareIdentifier { get; set; }
    }

    public class ActuatorDeviceInfoDeviceTypeDesc
    {
        public CultureNeutralString CS_DEVICE_TYPE_HEADER_NAME { get; set; }
        public ActuatorDeviceInfoDeviceTypeDescDeviceDetails DeviceDetails { get; set; }
        public byte DeviceTypeCode { get; set; }
        public byte DeviceBootTypeCode { get; set; }
        public uint SwVersion { get; set; }
    }

    public class ActuatorDeviceInfoDeviceTypeDescDeviceDetails
    {
        public string DeviceType { get; set; }
        public string DeviceSubCategory { get; set; }
    }

    /// <summary>
    /// A header field shown from an index of the data model (serial number, valve tag).
    /// </summary>
    public class ActuatorDeviceInfoIndexEntry
    {
        public string IndexReference { get; set; }
        public CultureNeutralString CS_DISPLAY_ID { get; set; }
    }

    public class ActuatorDeviceInfoLanguageSlots
    {
        public ushort MainLanguageSlots { get; set; }
        public ushort AuxiliaryLanguageSlots { get; set; }
    }

    /// <summary>
    /// A text with its resource key: Key names the ActuatorResources entry, Value is the fallback.
    /// </summary>
    public class CultureNeutralString
    {
        [XmlAttribute]
        public string Key { get; set; }
        [XmlAttribute]
        public string Value { get; set; }
    }

    #endregion Root and device information

    #region Data definition

    public class ActuatorDataDefinition
    {
        [XmlArrayItem("Asset")]
        public ActuatorDataDefinitionAsset[] AssetCollection { get; set; }
    }

    public class ActuatorDataDefinitionAsset
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ID { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] FirmwareUpgradeFileID { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] DataLoggerFileID { get; set; }
        public string Name { get; set; }
        public ushort AssetDeviceBootTypeCode { get; set; }
        public ushort AssetDeviceTypeCode { get; set; }
        public uint AssetSwVersion { get; set; }
        public string AssetFirmwareIdentifier { get; set; }
        public ActuatorDataDefinitionAssetFirmwareUpgradeFlags FirmwareUpgradeFlags { get; set; }
        [XmlArrayItem("File")]
        public ActuatorDataDefinitionAssetFile[] FileCollection { get; set; }
    }

    public class ActuatorDataDefinitionAssetFirmwareUpgradeFlags
    {
        public bool IsReconnectRequired { get; set; }
        public bool IsAuthenticationRequired { get; set; }
    }

    public class ActuatorDataDefinitionAssetFile
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ID { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] CalibrationFileID { get; set; }
        [XmlArrayItem("Object")]
        public ActuatorDataDefinitionAssetFileObject[] ObjectCollection { get; set; }
    }

    public class ActuatorDataDefinitionAssetFileObject
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ID { get; set; }
        [XmlArrayItem("Index")]
        public ActuatorDataDefinitionAssetFileObjectIndex[] IndexCollection { get; set; }
    }

    public class ActuatorDataDefinitionAssetFileObjectIndex
    {
        public byte ID { get; set; }
        public string NAME { get; set; }
        public byte NoOfBytes { get; set; }
        public DataType DataType { get; set; }
        public ActuatorDataDefinitionAssetFileObjectIndexIndexBehaviour IndexBehaviour { get; set; }
    }

    /// <summary>
    /// One boolean whose element name says what it sets: dynamic (data logger bit) or read-only.
    /// </summary>
    public class ActuatorDataDefinitionAssetFileObjectIndexIndexBehaviour
    {
        [XmlElement("hasDataLoggerBitIndex", typeof(bool))]
        [XmlElement("isReadOnly", typeof(bool))]
        [XmlChoiceIdentifier("ItemElementName")]
        public bool Item { get; set; }
        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        hasDataLoggerBitIndex,
        isReadOnly
    }

    /// <summary>
    /// Data type of an index or data-log entry: one of the five kinds below.
    /// </summary>
    public class DataType
    {
        [XmlElement("BooleanDataType", typeof(DataTypeBooleanDataType))]
        [XmlElement("StringDataType", typeof(DataTypeStringDataType))]
        [XmlElement("HexStringDataType", typeof(DataTypeHexStringDataType))]
        [XmlElement("IntegerDataType", typeof(DataTypeIntegerDataType))]
        [XmlElement("UnsignedIntegerDataType", typeof(DataTypeUnsignedIntegerDataType))]
        public object Item { get; set; }
    }

    public class DataTypeBooleanDataType
    {
        [XmlArrayItem("BooleanEntry")]
        public DataTypeBooleanDataTypeBooleanEntry[] BooleanCollection { get; set; }
    }

    public class DataTypeBooleanDataTypeBooleanEntry
    {
        public int ByteIndex { get; set; }
        public int BitIndex { get; set; }
        public string INDEX_BIT_NAME { get; set; }
    }

    public class DataTypeStringDataType
    {
        public DataTypeStringDataTypeConstraints Constraints { get; set; }
    }

    public class DataTypeStringDataTypeConstraints
    {
        [XmlElement("StringConstraint")]
        public DataTypeStringDataTypeConstraintsStringConstraint Item { get; set; }
    }

    public class DataTypeStringDataTypeConstraintsStringConstraint
    {
        public string InvalidCharacters { get; set; }
        public bool IsNullAllowed { get; set; }
    }

    public class DataTypeHexStringDataType
    {
        public DataTypeHexStringDataTypeConstraints Constraints { get; set; }
    }

    public class DataTypeHexStringDataTypeConstraints
    {
        [XmlElement("HexStringConstraint")]
        public DataTypeHexStringDataTypeConstraintsHexStringConstraint Item { get; set; }
    }

    public class DataTypeHexStringDataTypeConstraintsHexStringConstraint
    {
        public bool IsNullAllowed { get; set; }
    }

    public class DataTypeIntegerDataType
    {
        public DataTypeIntegerDataTypeConstraints Constraints { get; set; }
    }

    public class DataTypeIntegerDataTypeConstraints
    {
        [XmlElement("IntegerRange")]
        public DataTypeIntegerDataTypeConstraintsIntegerRange Item { get; set; }
    }

    public class DataTypeIntegerDataTypeConstraintsIntegerRange
    {
        public int Min { get; set; }
        public int Max { get; set; }
    }

    public class DataTypeUnsignedIntegerDataType
    {
        public DataTypeUnsignedIntegerDataTypeConstraints Constraints { get; set; }
    }

    public class DataTypeUnsignedIntegerDataTypeConstraints
    {
        [XmlElement("UnsignedIntegerRange")]
        public DataTypeUnsignedIntegerDataTypeConstraintsUnsignedIntegerRange Item { get; set; }
    }

    public class DataTypeUnsignedIntegerDataTypeConstraintsUnsignedIntegerRange
    {
        public uint Min { get; set; }
        public uint Max { get; set; }
    }

    #endregion Data definition
}
