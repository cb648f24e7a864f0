namespace Dorrero.InsightII.Interfaces.DataLog
{
    /// <summary>
    /// Fixed field (block) IDs of the event data-log module.
    /// </summary>
    public enum FieldRefIDs : ushort
    {
        /// <summary>
        /// Actuator tick of each event record
        /// </summary>
        ActuatorTick = 2,

        /// <summary>
        /// Digital (bit) fields of each event record
        /// </summary>
        Misc = 7
    }
}
