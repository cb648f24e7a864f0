using System.ComponentModel;
using System.Windows.Forms;
using Dorrero.InsightII.DataClient;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Downloads the data loggers of one asset in the background.
    /// </summary>
    public class DataLoggerDownloadForm : BackGroundWorkerBaseForm
    {
        #region Private Members

        private readonly AssetDataLoggerInfo _assetDataLogger;
        private readonly bool _reloadIfExisting;

        #endregion

        #region Constructor

        /// <param name="assetDataLogger">The asset whose data loggers are downloaded.</param>
        /// <param name="reloadIfExisting">True to download again loggers already fetched.</param>
        /// <param name="ownerWindow">Window the form is shown over.</param>
        public DataLoggerDownloadForm(AssetDataLoggerInfo assetDataLogger, bool reloadIfExisting, IWin32Window ownerWindow) : base(ownerWindow)
        {
            _assetDataLogger = assetDataLogger;
            _reloadIfExisting = reloadIfExisting;
            InitializeWaitLayout("Downloading the data logs of " + assetDataLogger + "...", true);
            InitializeBackgoundWorker();
        }

        #endregion

        #region Override Methods

        protected override void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _assetDataLogger.LoadDataLogger(_reloadIfExisting);
        }

        #endregion
    }
}
