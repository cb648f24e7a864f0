namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// 'abs'     use the field values, normally  a slave station or the 'RM' block
    /// 'inc'     use the incremental values normally local to the actuator board
    /// </summary>
    public enum AxisDataProviderType
    {
        /// <summary>
        /// 'abs'     use the field values, normally  a slave station or the 'RM' block
        /// </summary>
        FieldBased,
        /// <summary>
        /// 'inc'     use the incremental values normally local to the actuator board
        /// </summary>
        Incremental,

        /// <summary>
        /// Axis range computed from the data
        /// </summary>
        Automatic,
        /// <summary>
        /// Axis range given by the definition
        /// </summary>
        Manual,

        // Spelling used by callers.
        Field = FieldBased
    }
}
