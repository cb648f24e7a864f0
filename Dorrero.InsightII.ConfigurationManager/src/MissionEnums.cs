namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Whether a failing mission command aborts the mission (written as 1) or not (0).
    /// </summary>
    public enum MissionFatality
    {
        NON_FATAL = 0,
        FATAL = 1
    }

    /// <summary>
    /// What a mission operation lets the BST user do. Each value is the lowest application login level
    /// (LoginLevel: Viewer, User, Dorrero engineer) that may set up or delete the mission; the mission
    /// file numbers them 1 to 3.
    /// </summary>
    public enum MissionExecutionPermission
    {
        READONLY = 1,
        MODIFY = 2,
        DORRERO = 0x10
    }

    /// <summary>
    /// First byte of each mission command in the BST mission file.
    /// </summary>
    public enum MissionCommandsOpCodes : byte
    {
        START_OPERATION = 0x11,
        WRITE_FILE_TO_OBJECT_ID = 0x22,
        WRITE_INDEX = 0x33,
        READ_FILE_DOUBLE_INDIRECT = 0x44,
        UPDATE_FIRMWARE = 0x66,
        WAIT = 0x77
    }

    /// <summary>
    /// Output formats for IQ2 files downloaded from a BST.
    /// </summary>
    public enum IQ2FormatterType
    {
        Unknown = 0,
        Insight1_Formatter = 1
    }
}
