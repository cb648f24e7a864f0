using System;

namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// Represents the constraint which contains the minimum value and maximum value constraint on an index.
    /// This is read from the ADF file.
    /// </summary>
    [Serializable]
    internal class IndexUIntegerRangeConstraint : IIndexConstraint
    {
        #region Properties

        /// <summary>
        /// Gets the unscaled minimum value.
        /// </summary>
        public UInt32 MinValue { get; set; }

        /// <summary>
        /// Gets the unscaled maximum value.
        /// </summary>
        public UInt32 MaxValue { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Multiplies both bounds by the factor. MinValue 10 and MaxValue 200 with factor 0.5 give
        /// 5 and 100. A negative factor swaps their order (-10 and -200 for -1). Values above 2^24
        /// can lose precision as float.
        /// </summary>
        public void Scale(float scalingFactor, out float minValue, out float maxValue)
        {
            minValue = (float)this.MinValue * scalingFactor;
            maxValue = (float)this.MaxValue * scalingFactor;
        }

        #endregion Methods

        #region IIndexConstraint Members

        public IndexConstraintType ConstraintType
        {
            get { return IndexConstraintType.UIntRange; }
        }

        #endregion IIndexConstraint Members
    }
}
