using System.Xml.Serialization;

namespace Dorrero.InsightII.Schema.MDFSchema
{
    /// <summary>
    /// Root of the mission definition file (Missions.emsf once encrypted): the missions a BST
    /// can be set up with.
    /// </summary>
    [XmlRoot("BST")]
    public class BST
    {
        [XmlArrayItem("MissionOperation")]
        public BSTMissionOperation[] MissionOperations { get; set; }
    }

    public class BSTMissionOperation
    {
        public ushort OperationID { get; set; }
        public string OperationShortDescription { get; set; }
        public string OperationDescription { get; set; }
        public bool IsFatal { get; set; }
        public BSTMissionOperationMissionExecutionPermission MissionExecutionPermission { get; set; }
        public MissionFileType ExpectedFileType { get; set; }
        [XmlIgnore]
        public bool ExpectedFileTypeSpecified { get; set; }
        [XmlArrayItem("Mission_Command")]
        public BSTMissionOperationMission_Command[] MissionCommands { get; set; }
    }

    public class BSTMissionOperationMission_Command
    {
        public BSTMissionOperationMission_CommandCommandDetails CommandDetails { get; set; }
    }

    public class BSTMissionOperationMission_CommandCommandDetails
    {
        [XmlElement("CMD_ReadFileDoubleIndirect", typeof(BSTMissionOperationMission_CommandCommandDetailsCMD_ReadFileDoubleIndirect))]
        [XmlElement("CMD_UpdateFirmware", typeof(BSTMissionOperationMission_CommandCommandDetailsCMD_UpdateFirmware))]
        [XmlElement("CMD_Wait", typeof(BSTMissionOperationMission_CommandCommandDetailsCMD_Wait))]
        [XmlElement("CMD_WriteFileToObjectID", typeof(BSTMissionOperationMission_CommandCommandDetailsCMD_WriteFileToObjectID))]
        [XmlElement("CMD_WriteValueToIndex", typeof(BSTMissionOperationMission_CommandCommandDetailsCMD_WriteValueToIndex))]
        public object Item { get; set; }
    }

    public class BSTMissionOperationMission_CommandCommandDetailsCMD_ReadFileDoubleIndirect
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ObjectId { get; set; }
        public byte PrimaryIndex { get; set; }
        public byte SecondaryIndex { get; set; }
        public MissionFileType FileType { get; set; }
    }

    public class BSTMissionOperationMission_CommandCommandDetailsCMD_UpdateFirmware
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] Asset_ID { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] FirmwareAsset_ID { get; set; }
    }

    public class BSTMissionOperationMission_CommandCommandDetailsCMD_Wait
    {
        public uint Delay { get; set; }
    }

    public class BSTMissionOperationMission_CommandCommandDetailsCMD_WriteFileToObjectID
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ObjectID { get; set; }
    }

    public class BSTMissionOperationMission_CommandCommandDetailsCMD_WriteValueToIndex
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ObjectID { get; set; }
        public byte IndexID { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] IndexData { get; set; }
    }

    /// <summary>
    /// Member names follow ConfigurationManager.MissionExecutionPermission.
    /// </summary>
    public enum BSTMissionOperationMissionExecutionPermission
    {
        READONLY,
        MODIFY,
        DORRERO
    }

    /// <summary>
    /// Member names follow ConfigurationManager.BSTFileType.
    /// </summary>
    public enum MissionFileType
    {
        CONFIG,
        DATALOG,
        IQ2_CONFIG,
        IQ2_DATALOG,
        LANGUAGE,
        CUSTOM_MISSION
    }
}
