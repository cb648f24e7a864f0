/*
 * Line chart settings for a datalog graph: line width and marker options are public, and the chart
 * type is fixed to LineChart.
 */
using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers
{
    [Serializable]
    public class LineChart : IChart
    {
         #region Constructors

        /// <summary>
        /// Constructor of a new chart.
        /// </summary>
        internal LineChart()
        {
            // Defaults are no markers, a line width of 1 and a marker size of 1; all three can be
            // changed afterwards through the public setters.
            MarkerStyle = MarkerStyle.None;
            LineWidth = 1;
            MarkerSize = 1;
        }
        #endregion

        #region Public accessors

        public int LineWidth { get; set; }

        public MarkerStyle MarkerStyle { get; set; }
       
        public int MarkerSize { get; set; }

        #endregion

        #region IChart members

        /// <summary>
        /// Type of the chart.
        /// </summary>
        public ChartType Type
        {
            get
            {
                return ChartType.LineChart;
            }
        }
        #endregion
    }
}
