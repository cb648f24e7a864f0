using System;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    /// <summary>
    /// Range of particular axis.
    /// </summary>
    [Serializable]
    public class AxisRange
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisRange" /> class.
        /// </summary>
        internal AxisRange()
        {
        }
        #endregion

        /// <summary>
        /// Gets the value of the maximum.
        /// </summary>
        /// <value>The maximum.</value>
        public int Maximum { get; internal set; }
    
        /// <summary>
        /// Gets the value of the minimum.
        /// </summary>
        /// <value>The minimum.</value>
	    public int Minimum { get; internal set; }
    }
}
