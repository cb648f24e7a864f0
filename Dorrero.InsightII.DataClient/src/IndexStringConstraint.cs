using System;

namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// Holds the settings loaded from XML for a string index value.
    /// </summary>
    [Serializable]
    internal class IndexStringConstraint : IIndexConstraint
    {
        #region IIndexConstraint Members

        #region XML Load Attributes

        public bool IsNullAllowed
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum length in ASCII bytes (the index size).
        /// </summary>
        public int MaxLength
        {
            get;
            set;
        }

        /// <summary>
        /// Regular expression; a value matching it anywhere is refused.
        /// </summary>
        public string InvalidCharacters
        {
            get;
            set;
        }
        #endregion

        public IndexConstraintType ConstraintType
        {
            get { return IndexConstraintType.String; }
        }

        #endregion
    }
}
