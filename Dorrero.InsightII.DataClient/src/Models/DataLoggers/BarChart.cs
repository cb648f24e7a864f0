using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers
{
    /// <summary>
    /// Bar chart settings. The constructor does not set BarSpacing, so it starts at 0.
    /// </summary>
    [Serializable]
    public class BarChart : IChart
    {
        #region Constructors

        /// <summary>
        /// Constructor of a new chart.
        /// </summary>
        internal BarChart()
        {
        }
        #endregion

        #region Public accessors

        public int BarSpacing { get; set; }

        /// <summary>
        /// Type of the chart.
        /// </summary>
        public ChartType Type
        {
            get
            {
                return ChartType.BarChart;
            }
        }
        #endregion
    }
}
