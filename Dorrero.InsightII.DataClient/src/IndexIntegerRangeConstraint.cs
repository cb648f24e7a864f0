/*
 * Integer-range index constraint storing a minimum and maximum that it can return scaled into
 * floats.
 */
using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient
{
    [Serializable]
    internal class IndexIntegerRangeConstraint : IIndexConstraint
    {
        #region IIndexConstraint Members
    
        #region XML Load Attributes
        public int MinValue
        {
            get;
            set;
        }

        public int MaxValue
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Each bound is multiplied separately and never swapped: bounds 0 and 100 with factor 0.5
        /// give 0 and 50, and with factor -1 give 0 and -100.
        /// </summary>
        public void Scale(float scalingFactor, out float minValue, out float maxValue)
        {
            minValue = this.MinValue * scalingFactor;
            maxValue = this.MaxValue * scalingFactor;
        }

        public IndexConstraintType ConstraintType
        {
            get { return IndexConstraintType.IntRange; }
        }
        
        #endregion
    }
}
