namespace Dorrero.InsightII.CommunicationManager.Commands
{
    /// <summary>
    /// Index IDs the program addresses by name. Connection object (GlobalConstants.BT_CONNECTION_OBJECT_ID):
    /// 0 heartbeat, AssetID, 2 serial, PasswordSeed, StackController_BufferSize, 5 tick counter,
    /// 6/7/MaintLevel_2 the login of each level (answer written there), 9/10/11 the passwords of those levels.
    /// Actuator connection object: ActuatorAssetID. Calibration object 0x0220: the thrust and torque indexes.
    /// </summary>
    public enum Index : byte
    {
        AssetID = 1,
        PasswordSeed = 3,
        StackController_BufferSize = 4,
        MaintLevel_2 = 8,

        ActuatorAssetID = 0,

        Thrust_Base = 1,
        ClosedThrustZeroOffset = 2,
        OpenThrustZeroOffset = 3,
        Torque_Base = 4,
        ClosedTorqueZeroOffset = 5,
        OpenTorqueZeroOffset = 6,
        Torque_OpenTorqueZeroOffset = 7,
        Torque_ClosedTorqueZeroOffset = 8,
        Torque_OpenTorqueScale = 9,
        Torque_ClosedTorqueScale = 10,
        Torque_TorqueShift = 11,
        Torque_CalibGainIdx = 12
    }

    /// <summary>
    /// Generic maintenance commands written to an index of the BST object (0x0700).
    /// </summary>
    public enum MandEPPFunctionGenericCommand : byte
    {
        Format_Flash = 1
    }
}
