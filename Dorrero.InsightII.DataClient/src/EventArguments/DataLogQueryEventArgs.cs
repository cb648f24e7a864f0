/*
 * Carries a data log query as event data: the model creation mode, its creation parameters and a
 * data logger file ID are fixed at construction. DataLogInfoProvider is the only member that stays
 * settable afterwards.
 */
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.Interfaces;
using System;

namespace Dorrero.InsightII.DataClient.EventArguments
{
    public class DataLogQueryEventArgs : EventArgs
    {
        #region Constructor
        public DataLogQueryEventArgs(ModelCreationMode creationMode, string[] creationParams, int dataLoggerFileID)
        {
            ConfigModelCreationMode = creationMode;
            ConfigCreationParams = creationParams;
            DataLoggerFileID = dataLoggerFileID;
        }

        public string[] ConfigCreationParams
        { get; private set; }

        public ModelCreationMode ConfigModelCreationMode
        { get; private set; }

        public int DataLoggerFileID
        { get; private set; }

        public DataLoggerDataProvider DataLogInfoProvider
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Shared default instance with null creation parameters and file ID 0.
        /// </summary>
        public static readonly DataLogQueryEventArgs Empty = new DataLogQueryEventArgs(ModelCreationMode.ByAssetName, null, 0);
    }
}
