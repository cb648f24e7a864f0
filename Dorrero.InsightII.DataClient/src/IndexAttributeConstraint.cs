using System;

namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// Kind of constraint an IIndexConstraint describes, read through ConstraintType.
    /// </summary>
    public enum IndexConstraintType
    {
        IntRange,
        UIntRange,
        String,
        Boolean,
        HexString
    }

    public interface IIndexConstraint
    {
        /// <summary>
        /// Specifies what type of constraint this class describes.
        /// </summary>
        IndexConstraintType ConstraintType { get; }
    }
}
