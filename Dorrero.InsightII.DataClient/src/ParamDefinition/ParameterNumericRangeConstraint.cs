using System;

using Dorrero.InsightII.DataClient.Exceptions;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

namespace Dorrero.InsightII.DataClient.ParamDefinition
{
    /// <summary>
    /// Constraint class for Numeric based parameter input validation.
    /// </summary>
    [Serializable]
    public class ParameterNumericRangeConstraint : ParamConstraint
    {
        /// <summary>
        /// The limits as given at construction, kept so a toggle back can restore them exactly
        /// rather than reverse a conversion.
        /// </summary>
        private float _tempSIValueMinimum;
        private float _tempSIValueMaximum;

        internal ParameterNumericRangeConstraint(float minValue, float maxValue)
        {
            // Equal limits are rejected, so the allowed range always has a nonzero width.
            if (minValue == maxValue)
            {
                throw new InvalidConstraintDefinitionException(string.Format("Min : {0}, value for constraint cannot be equal to Max value : {1}", minValue, maxValue));
            }

            if (minValue > maxValue)
            {
                throw new InvalidConstraintDefinitionException(string.Format("Min : {0}, value for constraint cannot be equal to Max value : {1}", minValue, maxValue));
            }

            this.MinValue = minValue;
            this.MaxValue = maxValue;

            _tempSIValueMinimum = this.MinValue;
            _tempSIValueMaximum = this.MaxValue;
        }

        /// <summary>
        /// Returns minimum value for parameter.
        /// </summary>
        public float MinValue { get; internal set; }

        /// <summary>
        /// Returns maximum value for parameter.
        /// </summary>
        public float MaxValue { get; internal set; }

        /// <summary>
        /// Constraint name.
        /// </summary>
        public override string ConstraintName
        {
            get { return "Parmeter - Numeric range constraint."; }
        }

        /// <summary>
        /// Validation operation to perform to check whether limits imposed to the 
        /// parameter value input is being satisified.
        /// </summary>
        /// <param name="valueToValidate">Value to input.</param>
        /// <returns>Throws new instance of the @ConstraintException class is value is set to parameter
        ///     doesnt fulfil the input validation or else simply return the value casted to the uint.</returns>
        public override object Validate(object valueToValidate)
        {
            if (valueToValidate == null)
            {
                throw new ArgumentNullException("valueToValidate", "Value cannot be null for an index.");
            }

            string s = valueToValidate.ToString();
            float value = 0f;

            // Parses the input's ToString with the current culture, so a value such as 1.5 can
            // fail where the decimal separator differs.
            if (!float.TryParse(s, out value))
            {
                throw new ConstraintFailedException(this.ConstraintName, string.Format(CommonAppResources.REC_VALUE_NOT_NUMERIC, valueToValidate));
            }

            // Both limits are inclusive: with 0..100, both 0 and 100 pass and 100.5 fails.
            if (value < this.MinValue || value > this.MaxValue)
            {
                string errorMessage = string.Format(CommonAppResources.REC_VALUE_NOT_IN_RANGE, valueToValidate, this.MinValue, this.MaxValue);
                throw new ConstraintFailedException(this.ConstraintName, errorMessage);
            }

            // A value exactly on a limit comes back as the parsed float; any other valid value
            // comes back as the caller's original object.
            if (value == this.MinValue || value == this.MaxValue)
            {
                return value;
            }

            return valueToValidate;

        }


        #region Overriden methods

        internal override void OnUnitSystemToggle(IUnitConverter unitConverter)
        {
            // isImperial is true when the current unit system is imperial. In that case the stored
            // limits are converted from the saved originals each time, never chained. Example:
            // 10..20 with factor 2 become 20..40.
            bool isImperial = GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM == UnitSystem.IMPERIAL;

            if (isImperial)
            {
                this.MinValue = unitConverter.Convert(_tempSIValueMinimum);
                this.MaxValue = unitConverter.Convert(_tempSIValueMaximum);
            }
            else
            {
                this.MinValue = _tempSIValueMinimum;
                this.MaxValue = _tempSIValueMaximum;
            }
        }

        #endregion
    }
}
