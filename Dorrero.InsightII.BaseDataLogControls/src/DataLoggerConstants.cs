using System.Collections.ObjectModel;
using Dorrero.InsightII.Interfaces.DataLog;

namespace Dorrero.InsightII.BaseDataLogControls
{
    /// <summary>
    /// Constants shared by the data-log viewers.
    /// </summary>
    public static class DataLoggerConstants
    {
        /// <summary>
        /// Field (block) IDs whose 4-byte rows are actuator ticks, turned into time stamps: the
        /// event record tick and the settings change tick.
        /// </summary>
        public static readonly ReadOnlyCollection<ushort> TIMESTAMP_FIELDS =
            new ReadOnlyCollection<ushort>(new ushort[] { (ushort)FieldRefIDs.ActuatorTick, 30 });
    }
}
