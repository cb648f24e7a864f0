using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.UnitConversions
{
    /// <summary>
    /// Multiplies the factor referenced to actual value to get the original value.
    /// </summary>
    internal class MultFactorConverter : IUnitConverter
    {
        /// <summary>
        /// Gets the conversion factor.
        /// </summary>
        public float ConversionFactor
        {
            get;
            internal set;
        }

        /// <summary>
        /// Converts the input value into the appropriate unit system value.
        /// </summary>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        public float Convert(float inputValue)
        {
            // Example: with factor 2.5, Convert(4) returns 10 and Reverse(10) returns 4.
            return this.ConversionFactor * inputValue;
        }

        /// <summary>
        /// Converts the input value into the appropriate unit system value.
        /// </summary>
        /// <param name="convertValue"></param>
        /// <returns></returns>
        public float Reverse(float convertValue)
        {
            // A factor of zero gives an infinite multiplier here, so the result is infinite or NaN
            // rather than an exception.
            return (1 / this.ConversionFactor)*convertValue;
        }
    }
}
