/*
 * Describes a Y axis whose bounds come from a fixed AxisRange that is stored at construction; the
 * provider reports itself as Manual.
 */
using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    [Serializable]
    public class YAxisDataProviderManual : IYAxisDataProvider
    {
        #region Class declarations
        AxisRange _axisRange;
        #endregion

        #region Constructors

        internal YAxisDataProviderManual(AxisRange axisRange)
        {
            // AxisRange is a class, so the range object is kept by reference, not copied.
            this._axisRange = axisRange;
        }
        #endregion

        #region IDataProvider members

        public AxisDataProviderType DataProviderType
        {
            get { return AxisDataProviderType.Manual; }
        }
        #endregion
    }
}
