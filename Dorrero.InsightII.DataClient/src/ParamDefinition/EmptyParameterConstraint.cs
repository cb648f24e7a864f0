/*
 * Parameter constraint that imposes nothing: Validate hands back whatever it receives, null
 * included, and ConstraintName is a fixed string.
 */
using System;
namespace Dorrero.InsightII.DataClient.ParamDefinition
{
    [Serializable]
    public class EmptyParameterConstraint : ParamConstraint
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyParameterConstraint" /> class.
        /// </summary>
        internal EmptyParameterConstraint()
        {
        }
        #endregion

        #region ParamConstraint Methods

        public override string ConstraintName
        {
            get { return "Empty Parameter constraint"; }
        }

        public override object Validate(object valueToValidate)
        {
                // The same object comes back with no check or conversion.
                return valueToValidate;
        }
        #endregion
    }
}
