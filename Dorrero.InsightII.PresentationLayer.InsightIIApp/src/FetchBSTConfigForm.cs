using System.ComponentModel;
using System.Windows.Forms;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.PresentationLayer.UIController;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Retrieves a file from the connected BST in the background. The result is the raw file
    /// (byte[]) for an IQ2 file, otherwise the ConfigurationHierarchy of the configuration.
    /// </summary>
    public class FetchBSTConfigForm : BackGroundWorkerBaseForm
    {
        #region Private Members

        private readonly BSTFileInfo _fileInfo;
        private readonly string _rootNodeID;
        private readonly string _fileNodeName;

        #endregion

        #region Constructor

        /// <param name="fileInfo">The BST file info.</param>
        /// <param name="rootNodeID">Root node ID, "bstName~missionTime".</param>
        /// <param name="fileNodeName">Name of the file's tree node; the unique file ID for IQ2 files.</param>
        /// <param name="ownerWindow">Window the form is shown over.</param>
        public FetchBSTConfigForm(BSTFileInfo fileInfo, string rootNodeID, string fileNodeName, IWin32Window ownerWindow) : base(ownerWindow)
        {
            _fileInfo = fileInfo;
            _rootNodeID = rootNodeID;
            _fileNodeName = fileNodeName;
            InitializeWaitLayout("Retrieving the file from the BST...", true);
            InitializeBackgoundWorker();
        }

        #endregion

        #region Override Methods

        protected override void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (_fileInfo.DeviceType == "IQ2")
            {
                e.Result = UIControllerSingleton.Instance.GetBSTRawConfigurations(_fileInfo, _fileNodeName, _rootNodeID);
            }
            else
            {
                e.Result = UIControllerSingleton.Instance.OpenBSTConfigurations(_fileInfo, _rootNodeID);
            }
        }

        #endregion
    }
}
