using System;
namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    /// <summary>
    /// Label, range and grid interval of one axis. Range can be null if it was not set, and
    /// Interval is null when no line spacing is given.
    /// </summary>
    [Serializable]
    public class AxisDefinition
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisDefinition" /> class.
        /// </summary>
        internal AxisDefinition()
        {
        }
        #endregion

        /// <summary>
        /// Get sthe label.
        /// </summary>
        /// <value>The label.</value>
        public string Label { get; internal set; }

        /// <summary>
        /// Gets the axis range.
        /// </summary>
        /// <value>The axis range.</value>
        public AxisRange Range { get; internal set; }

        /// <summary>
        /// Gets the interval at which each line has to be drawn.
        /// </summary>
        /// <value>The interval.</value>
        public int? Interval { get; internal set; }
    }
}
