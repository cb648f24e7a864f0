using System;
using Dorrero.Resources;
using Dorrero.InsightII.DataClient.Exceptions;

namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// Custom constraint class for the index with switch type such that on / off bits can be 
    /// tested for validation.
    /// </summary>
    [Serializable]
    internal class IndexBooleanConstraint : IIndexConstraint
    {
        /// <summary>
        /// Gets or sets the corresponding byte index position.
        /// </summary>
        public int ByteIndex { get; set; }

        /// <summary>
        /// Gets or sets the corresponding bit index position.
        /// </summary>
        public int BitIndex { get; set; }

        /// <summary>
        /// Gets the constraint type.
        /// </summary>
        public IndexConstraintType ConstraintType
        {
            // Always reports Boolean; ByteIndex and BitIndex are stored as set and not
            // range-checked here.
            get { return IndexConstraintType.Boolean; }
        }
    }
}
