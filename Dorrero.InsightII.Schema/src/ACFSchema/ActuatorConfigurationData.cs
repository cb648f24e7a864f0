using System.Xml.Serialization;

namespace Dorrero.InsightII.Schema.ACFSchema
{
    /// <summary>
    /// Root of an actuator configuration file (ACF, saved as .icf): the index values of each file
    /// and object, with the parts the ADF does not know kept as unused.
    /// </summary>
    [XmlRoot("ActuatorConfigurationData")]
    public class ActuatorConfigurationData
    {
        public Header Header { get; set; }
        [XmlElement("File", typeof(ActuatorConfigurationDataFile))]
        [XmlElement("UnusedFile", typeof(ActuatorConfigurationDataUnusedFile))]
        public object[] Items { get; set; }
    }

    public class Header
    {
        public uint SwVersion { get; set; }
        public byte DeviceTypeCode { get; set; }
    }

    public class ActuatorConfigurationDataFile
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] FileID { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] CalibrationFileID { get; set; }
        [XmlElement("Object", typeof(ActuatorConfigurationDataFileObject))]
        [XmlElement("UnusedObject", typeof(UnusedObject))]
        public object[] Items { get; set; }
    }

    public class ActuatorConfigurationDataUnusedFile
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] FileID { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] CalibrationFileID { get; set; }
        [XmlElement("UnidentifiedObject")]
        public UnusedObject[] UnidentifiedObject { get; set; }
    }

    public class ActuatorConfigurationDataFileObject
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ObjectID { get; set; }
        public ActuatorConfigurationDataFileObjectIndices Indices { get; set; }
    }

    /// <summary>
    /// The indexes of an object; the element name of each says whether the ADF uses it.
    /// </summary>
    public class ActuatorConfigurationDataFileObjectIndices
    {
        [XmlElement("usedData", typeof(Index))]
        [XmlElement("unusedData", typeof(Index))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public Index[] Items { get; set; }
        [XmlIgnore]
        public ItemsChoiceType[] ItemsElementName { get; set; }
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        usedData,
        unusedData
    }

    public class UnusedObject
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ObjectID { get; set; }
        [XmlArrayItem("Index")]
        public Index[] Indices { get; set; }
    }

    public class Index
    {
        public byte IndexID { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] Value { get; set; }
    }
}
