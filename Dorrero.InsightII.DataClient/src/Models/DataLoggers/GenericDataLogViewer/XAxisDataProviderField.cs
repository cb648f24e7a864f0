/*
 * Describes an x axis whose values come from one record field. The field is named by a module ID
 * and a field reference ID, and a flag says whether it is read as unsigned. All three values are
 * fixed at construction and are exposed read-only.
 */
using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    /// <summary>
    /// Provides the X axis data provider.
    /// </summary>
    [Serializable]
    public class XAxisDataProviderField : IXAxisDataProvider
    {
        #region Instance Fields

        private ushort _moduleID;
        private ushort _fieldReferenceID;
        private bool _isUnsigned;

        #endregion Instance Fields

        #region Constructor

        public XAxisDataProviderField(ushort moduleID, ushort fieldReferenceID, bool isUnsigned)
        {
            _moduleID = moduleID;
            _fieldReferenceID = fieldReferenceID;
            _isUnsigned = isUnsigned;
        }

        #endregion Constructor

        #region Properties

        public ushort ModuleID
        {
            get { return _moduleID; }
        }

        public ushort FieldReferenceID
        {
            get { return _fieldReferenceID; }
        }

        public bool IsUnsigned
        {
            get { return _isUnsigned; }
        }

        #endregion Properties

        #region IXAxisDataProvider Members

        /// <summary>
        /// This value is constant for the class, so every instance reports
        /// AxisDataProviderType.Field.
        /// </summary>
        public AxisDataProviderType DataProviderType
        {
            get { return AxisDataProviderType.Field; }
        }

        #endregion
    }
}
