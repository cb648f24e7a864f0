/*
 * Validates values for a string parameter against a wrapped index string constraint. That
 * constraint supplies the null rule, the maximum length and a pattern of invalid characters.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Dorrero.InsightII.DataClient.Exceptions;

namespace Dorrero.InsightII.DataClient.ParamDefinition
{
    /// <summary>
    /// Represents the 'String' constraint for the given parameter.
    /// </summary>
    [Serializable]
    public class ParameterStringConstraint:ParamConstraint
    {
        #region Instance Fields

        private IndexStringConstraint _stringConstraint;

        #endregion Instance Fields

        #region Constructor

        internal ParameterStringConstraint(IndexStringConstraint indexStringConstraint)
        {
            _stringConstraint = indexStringConstraint;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the String constraint name.
        /// </summary>
        public override string ConstraintName
        {
            get { return "String constraint - Paramter"; }
        }

        /// <summary>
        /// Gets the maximum length of the given string.
        /// </summary>
        public int MaxLength
        {
            get
            {
                return _stringConstraint.MaxLength;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns the input unchanged when every rule passes. Null becomes an empty string where the
        /// constraint allows null and otherwise throws ArgumentNullException, a non-string throws
        /// DataTypeMismatchException, and a broken rule throws ConstraintFailedException.
        /// </summary>
        public override object Validate(object valueToValidate)
        {
            // When null is allowed it becomes an empty string first, so the null check below
            // throws only when the constraint forbids null.
            if (_stringConstraint.IsNullAllowed && valueToValidate == null)
            {
                valueToValidate = String.Empty;
            }

            if (valueToValidate == null)
            {
                throw new ArgumentNullException("valueToValidate", "Value cannot be null for an index.");
            }

            // Only a System.String passes this check; an int or a char, for example, throws even
            // when its text would fit.
            if (valueToValidate.GetType() != typeof(string))
            {
                throw new DataTypeMismatchException(String.Format("Received value data type : {0} is invalid. Expected data type is 'String'", valueToValidate.GetType().Name));
            }

            String validationMessage = String.Empty;

            bool invalidDataReceived = false;

            if (!_stringConstraint.IsNullAllowed && valueToValidate == null)
            {
                validationMessage = Dorrero.Resources.CommonAppResources.REC_STR_VALUE_NULL;
                invalidDataReceived = true;
            }
            else if (Encoding.ASCII.GetBytes((string)valueToValidate).Length > _stringConstraint.MaxLength)
            {
                // Length is counted in ASCII bytes, one per character. For example, "ABCDE" with
                // MaxLength 4 gives 5 bytes and fails.
                validationMessage = String.Format(Dorrero.Resources.CommonAppResources.REC_STR_VALUE_LENGTH_EXCEED, valueToValidate, _stringConstraint.MaxLength);
                invalidDataReceived = true;
            }
            else if (!String.IsNullOrEmpty(_stringConstraint.InvalidCharacters) && Regex.IsMatch((string)valueToValidate, _stringConstraint.InvalidCharacters))
            {
                // InvalidCharacters is used as a regular expression, and a match anywhere fails
                // the value, so the pattern [#;] rejects "a#b". A null or empty pattern skips this
                // rule.
                validationMessage = String.Format(Dorrero.Resources.CommonAppResources.REC_STR_VALUE_INV_CHARCTERS, valueToValidate, _stringConstraint.InvalidCharacters);
                invalidDataReceived = true;
            }

            // The rules are tried in order and stop at the first failure, so only one message is
            // reported; a value that is too long and holds invalid characters reports the length.
            if (invalidDataReceived)
            {
                throw new ConstraintFailedException(ConstraintName, validationMessage);
            }

            return valueToValidate;
        }

        #endregion Methods
    }
}
