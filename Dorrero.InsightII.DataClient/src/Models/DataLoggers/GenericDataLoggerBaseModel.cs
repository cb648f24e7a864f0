using System;
using Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers
{
    /// <summary>
    /// Represents the generic data logger data model.
    /// </summary>
    [Serializable]
    public sealed class GenericDataLoggerBaseModel : DataLoggerBaseModel
    {
        #region Constructor

        internal GenericDataLoggerBaseModel(DataLoggerEntry dataLoggerEntry, DataLogView dataLogViewModel)
            : base(dataLoggerEntry)
        {
            // Stored by reference without a null check. The entry is kept by the base class.
            ViewModel = dataLogViewModel;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the instance of <see cref="DataLogView"/>.
        /// </summary>
        public DataLogView ViewModel { get; internal set; }        

        #endregion Properties
    }
}
