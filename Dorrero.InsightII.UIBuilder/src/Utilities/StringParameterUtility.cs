using System;
using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.UIBuilder.Utilities
{
    /// <summary>
    /// String parameter constraint primarily determines values based
    /// on application revision level. Thils utility always works with
    /// the latest resolution.
    /// </summary>
    internal static class StringParameterUtility
    {
        /// <summary>
        /// Gets the string max length by latest resolution
        /// </summary>
        /// <param name="parameter">the parameter object under procedssing</param>
        /// <returns></returns>
        public static int GetStringMaxLength(Parameter parameter)
        {
            int max_length = 0;

            ParameterStringConstraint pscRequired = parameter.Constraint as ParameterStringConstraint;

            if (pscRequired != null)
            {
                // Convert.ToInt32 throws on values above Int32.MaxValue, so larger limits cannot
                // be returned.
                max_length = Convert.ToInt32(pscRequired.MaxLength);
            }
            
            // Zero when the parameter has no string constraint; callers treat zero as "no limit
            // set".
            return max_length;
        }
    }
}
