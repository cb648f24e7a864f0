/*
 * Hex-string index constraint that only stores whether null is allowed and a maximum length; it
 * performs no checking itself.
 */
using System;

namespace Dorrero.InsightII.DataClient
{
    [Serializable]
    internal class IndexHexStringConstraint : IIndexConstraint
    {
        #region IIndexConstraint Members

        #region XML Load Attributes

        public bool IsNullAllowed
        {
            get;
            set;
        }

        public int MaxLength
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Fixed to HexString, independent of the stored settings.
        /// </summary>
        public IndexConstraintType ConstraintType
        {
            get { return IndexConstraintType.HexString; }
        }
    
        #endregion
    }
}
