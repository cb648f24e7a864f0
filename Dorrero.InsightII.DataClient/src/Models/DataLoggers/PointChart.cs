/*
 * Settings for a point chart, whose Type is always ChartType.Point.
 */
using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers
{
    [Serializable]
    public class PointChart : IChart 
    {
        /// <summary>
        /// New charts start with cross markers of size 1; both properties can be changed later.
        /// </summary>
        internal PointChart()
        {
            MarkerStyle = MarkerStyle.Cross;
            MarkerSize = 1;
        }
        
        #region Chart Properties
        public MarkerStyle  MarkerStyle  {get;set;}
        public int MarkerSize  {get;set;}
        #endregion


        public Dorrero.InsightII.Interfaces.ChartType Type
        {
            get { return Interfaces.ChartType.Point; }
        }

    }
}
