using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    /// <summary>
    /// X axis data provider that always reports Incremental. The step is read through
    /// IncrementalValue.
    /// </summary>
    [Serializable]
    public class XAxisDataProviderIncremental : IXAxisDataProvider
    {
        #region Class declarations

        AxisRange _axisRange;
        float _incrementalValue;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XAxisDataProviderIncremental" /> class.
        /// </summary>
        /// <param name="axisRange">The axis range.</param>
        /// <param name="incrementalValue">The incremental value.</param>
        public XAxisDataProviderIncremental(AxisRange axisRange, float incrementalValue)
        {
            // Both values are stored as given, with no check on the range or on the sign or size
            // of the increment.
            _axisRange = axisRange;
            _incrementalValue = incrementalValue;
        }
        #endregion

        /// <summary>
        /// Gets the value of the incremental.
        /// </summary>
        /// <value>The incremental value.</value>
        public float IncrementalValue
        {
            get { return _incrementalValue; }
        }

        #region IDataProvider members

        /// <summary>
        /// Gets the type of the data provider.
        /// </summary>
        /// <value>The type of the data provider.</value>
        public AxisDataProviderType DataProviderType
        {
            get { return AxisDataProviderType.Incremental; }
        }
        #endregion
    }
}
