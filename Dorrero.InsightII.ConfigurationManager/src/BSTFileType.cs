namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Type of a file held on the BST or expected by a mission operation. The values are the BST
    /// packet types (BSTConfigurationHandlerSingleton.BSTPacketType), so a file type and a packet
    /// type share one byte on the wire. The mixed-case names are the same members as the
    /// presentation layer spells them.
    /// </summary>
    public enum BSTFileType : byte
    {
        NONE = 0,
        CUSTOM_MISSION = 1,
        DATALOG = 2,
        LANGUAGE = 3,
        CONFIG = 4,
        IQ2_DATALOG = 5,
        IQ2_CONFIG = 6,

        CustomMission = CUSTOM_MISSION,
        Mis = CUSTOM_MISSION,
        BSTUpdateFile = LANGUAGE,
        BSTConfigFile = CONFIG,
        Configuration = IQ2_CONFIG,
        Config = IQ2_CONFIG,
        Log = IQ2_DATALOG
    }
}
