using System;
using Dorrero.InsightII.ConfigurationManager;

namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// Class for retrieving and holding the value of a list of data logger objects.
    /// </summary>
    public class AssetDataLoggerInfo
    {
        private Asset _asset;
        private DataLoggerDataProvider _dataLoggers;

        /// <summary>
        /// Raised by LoadDataLogger; whoever handles it is expected to assign DataLoggers.
        /// </summary>
        internal event EventHandler OnDataLoggerFetchRequest;

        /// <summary>
        /// Creates a new instance of the Asset Data Logger Info class object.
        /// </summary>
        /// <param name="asset"></param>
        internal AssetDataLoggerInfo(Asset asset)
        {
            if (asset == null)
            {
                throw new ArgumentNullException("asset");
            }

            _asset = asset;
        }

        public bool IsDataLoggerDefined
        {
            get
            {
                // Assumes DataLoggerFileID is a nullable value; only null counts as undefined.
                return this._asset.DataLoggerFileID != null;
            }
        }

        public Asset AssetObject
        {
            get
            {
                return this._asset;
            }
        }

        /// <summary>
        /// Holds a collection of datalogger view type for an asset.
        /// </summary>
        public DataLoggerDataProvider DataLoggers
        {
            get
            {
                return this._dataLoggers;
            }
            internal set
            {
                _dataLoggers = value;
            }
        }

        /// <summary>
        /// Requests for the underlying DataLogger to be loaded. This
        /// is a call synchronous operation.
        /// </summary>
        public void LoadDataLogger(bool reloadIfExisting)
        {

            // Once DataLoggers is set, later calls return early unless a reload is requested.
            if (!reloadIfExisting && this.AreDataLoggersFetched)
            {
                return;
            }

            //LET ASSET FETCH US THE DATALOGGERS.
            if (OnDataLoggerFetchRequest != null)
            {
                // Runs synchronously on the caller's thread. With no subscriber nothing is loaded
                // and DataLoggers stays null.
                OnDataLoggerFetchRequest(this, EventArgs.Empty);
            }
        }

        public bool AreDataLoggersFetched
        {
            get
            {
                return this._dataLoggers != null;
            }
        }

        public override string ToString()
        {
            return this._asset.Name;
        }
    }
}
