using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers
{
    /// <summary>
    /// Represents the data model for a setpoint line chart.
    /// </summary>
    [Serializable]
    public class SpLineChart : IChart
    {
        #region Constructor

        /// <summary>
        /// Defaults are point markers, a line width of 1 and a marker size of 1. Callers override
        /// them after construction.
        /// </summary>
        internal SpLineChart()
        {
            MarkerStyle = MarkerStyle.Point;
            LineWidth = 1;
            MarkerSize = 1;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the width of the line.
        /// </summary>
        public int LineWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the marker style.
        /// </summary>
        public MarkerStyle MarkerStyle
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the marker size.
        /// </summary>
        public int MarkerSize
        {
            get;
            set;
        }        

        /// <summary>
        /// Gets the chart type.
        /// </summary>
        public ChartType Type
        {
            // Fixed to LineSp with no setter, whatever the other properties hold.
            get { return ChartType.LineSp; }
        }        

        #endregion Properties
    }
}
