using System;
using System.Collections.Generic;

using Dorrero.InsightII.DataClient.Exceptions;

namespace Dorrero.InsightII.DataClient.ParamDefinition
{

    /// <summary>
    /// Constraint class for parameter enum parameter based constraint.
    /// </summary>
    [Serializable]
    public sealed class EnumParamConstraint : ParamConstraint
    {
        /// <summary>
        /// Keyed by literal value; a repeated value keeps the last literal, while EnumCollection
        /// still holds every one.
        /// </summary>
        private Dictionary<int, EnumLiteral> _enumMap1 = new Dictionary<int, EnumLiteral>();

        internal EnumParamConstraint(ICollection<EnumLiteral> enumLiterals)
        {
            // The caller's collection is stored by reference, not copied; a null collection throws
            // in the loop below.
            this.EnumCollection = enumLiterals;

            foreach (var literal in enumLiterals)
            {
                _enumMap1[literal.LiteralValue] = literal;
            }
        }

        /// <summary>
        /// Gets an enumerable collection of literals/values.
        /// </summary>
        public ICollection<EnumLiteral> EnumCollection { get; private set; }

        /// <summary>
        /// Constraint name.
        /// </summary>
        public override string ConstraintName
        {
            get { return "Enum constraint - Parameter."; }
        }

        /// <summary>
        /// Performs validation operation for the parameter editor based on the passed
        /// value.
        /// </summary>
        /// <param name="valueToValidate">Corresponding value which needs to be validated.</param>
        /// <returns></returns>
        public override object Validate(object valueToValidate)
        {
            object validValue = valueToValidate;

            if (valueToValidate == null)
            {
                throw new ArgumentNullException("valueToValidate", "Value cannot be null for a parameter.");
            }

            string s = valueToValidate.ToString();
            float value = 0f;

            if (!float.TryParse(s, out value))
            {
                throw new ConstraintFailedException(this.ConstraintName, string.Format(Dorrero.Resources.CommonAppResources.REC_VALUE_NOT_NUMERIC, valueToValidate));
            }

            // Convert.ToInt32 rounds to the nearest integer with halves going to the even number,
            // so 2.5 is checked as 2 and 3.5 as 4. Values outside the Int32 range throw
            // OverflowException.
            int intValue = Convert.ToInt32(value);

            if (!_enumMap1.ContainsKey(intValue))
            {
                throw new ConstraintFailedException(this.ConstraintName, string.Format(Dorrero.Resources.CommonAppResources.REC_VALUE_NOT_IN_ENUM_RANGE, intValue), null);
            }

            // The original object is returned unchanged, not the converted integer.
            return validValue;
        }
    }
}
