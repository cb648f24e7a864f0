/*
 * Describes a Y axis that scales automatically. It stores an axis range and the up- and
 * down-scaling percentages given at construction, and reports itself as an Automatic provider.
 */
using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    [Serializable]
    public class YAxisDataProviderAutomatic : IYAxisDataProvider
    {
        #region Class declarations
        /// <summary>
        /// Both percentages are stored exactly as passed to the constructor, with no conversion.
        /// </summary>
        int _percentageUpScaling;
        int _percentageDownScaling;
        AxisRange _axisRange;
        #endregion

        #region Constructors

        internal YAxisDataProviderAutomatic(AxisRange axisRange, int percentageUpscaling, int percentageDownscaling)
        {
            _axisRange = axisRange;
            _percentageUpScaling = percentageUpscaling;
            _percentageDownScaling = percentageDownscaling;
        }
        #endregion

        #region IDataProvide members

        public AxisDataProviderType DataProviderType
        {
            get { return AxisDataProviderType.Automatic; }
        }
        #endregion
    }
}
