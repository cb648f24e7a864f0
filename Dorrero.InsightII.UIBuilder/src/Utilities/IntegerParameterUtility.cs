using System;
using Dorrero.InsightII.DataClient.ParamDefinition;

namespace Dorrero.InsightII.UIBuilder.Utilities
{
    /// <summary>
    /// Reads the minimum and maximum from a parameter's numeric range for slider editors.
    /// </summary>
    static class IntegerParameterUtility
    {

        /// <summary>
        /// Get the integer range for binding onto the editor.
        /// </summary>
        /// <param name="parameter">Integer parameter to bind onto editor</param>
        /// <param name="min">Output min value for specifying the editor range</param>
        /// <param name="max">Output max value for specifying the editor range</param>
        /// <param name="scalingFactorIfNeeded">If the range exceeds the limits of int, the scaling factor used to map
        /// the range onto the slider and back again.
        /// </param>
        /// <returns>True if the range exceeds the limits of int</returns>
        public static bool GetIntegerRangeForSlider(Parameter parameter, out long min, out long max, out float? scalingFactorIfNeeded)
        {
            long minValue = 0;
            long maxValue = 0;
            bool needsExponentialSlider = false;
            scalingFactorIfNeeded = null;

            // The cast assumes a ParameterNumericRangeConstraint; another constraint type gives
            // null and the next line throws.
            ParameterNumericRangeConstraint numericConstraint = parameter.Constraint as ParameterNumericRangeConstraint;
            minValue = Convert.ToInt64(numericConstraint.MinValue);
            maxValue = Convert.ToInt64(numericConstraint.MaxValue);

            // Ranges reaching within one of int.MaxValue are flagged for the scaled slider.
            // Callers divide by the factor; 4 brings any 32-bit range, even rounded to float,
            // inside int. Only the upper bound is checked, so very negative minimums are not
            // flagged.
            if (minValue >= int.MaxValue - 1 || maxValue >= int.MaxValue - 1)
            {
                needsExponentialSlider = true;
                scalingFactorIfNeeded = 4f;
            }

            // The outputs are the unscaled bounds; applying the factor is left to the caller.
            min = minValue;
            max = maxValue;

            return needsExponentialSlider;
        }

        /// <summary>
        /// Get the float range for #GetIntegerRangeForSlider
        /// </summary>
        public static bool GetFloatRange(Parameter parameter, out float min, out float max, out float? scalingFactorIfNeeded)
        {
            ParameterNumericRangeConstraint numericConstraint = parameter.Constraint as ParameterNumericRangeConstraint;
            long minValue = 0;
            long maxValue = 0;
            bool needsExponentialSlider = false;

            // These long conversions serve only the size test; the outputs below take the
            // constraint values directly as floats.
            minValue = Convert.ToInt64(numericConstraint.MinValue);
            maxValue = Convert.ToInt64(numericConstraint.MaxValue);

            // Same test and factor as GetIntegerRangeForSlider.
            if (minValue >= int.MaxValue - 1 || maxValue >= int.MaxValue - 1)
            {
                needsExponentialSlider = true;
                //Just use a global for now as taking the scalling factor out of the designer doesn;t make sense if everything else is being pumped in as coded.
                scalingFactorIfNeeded = 4f;
            }
            else
            {
                scalingFactorIfNeeded = null;
            }

            min = numericConstraint.MinValue;
            max = numericConstraint.MaxValue;

            return needsExponentialSlider;
        }
    }
}
