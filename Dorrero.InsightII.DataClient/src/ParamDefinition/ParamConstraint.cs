using System;

using Dorrero.InsightII.DataClient.Exceptions;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.DataClient.ParamDefinition
{
    /// <summary>
    /// Parent class for all constraint's available for a parameter editor so as to constraint
    /// the input value if necessary.
    /// </summary>
    [Serializable]
    public abstract class ParamConstraint
    {
        /// <summary>
        /// Returns the constraint name.
        /// </summary>
        public abstract string ConstraintName { get; }

        /// <summary>
        /// Implementation to validate the value passed whether it satisfies the constraint
        /// to suite the input.
        /// </summary>
        /// <param name="valueToValidate">Value which needs to be validated.</param>
        /// <returns>Throws an instance of (@ConstraintException) class if 
        ///     value passed doesnt satisfies the constraint.
        /// </returns>
        public abstract object Validate(object valueToValidate);

        /// <summary>
        /// Constructed only by derived constraint types.
        /// </summary>
        protected ParamConstraint()
        {
            
        }
        
        /// <summary>
        /// Does nothing by default; only constraints that hold unit-dependent limits override it.
        /// </summary>
        internal virtual void OnUnitSystemToggle(IUnitConverter unitConverter)
        {
            
        }
        
    }
}
