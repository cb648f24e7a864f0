using System.ComponentModel;
using System.Windows.Forms;
using Dorrero.InsightII.PresentationLayer.UIController;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Reads the list of files on the connected BST in the background. The result is a
    /// ReadOnlyCollection of BSTConfigMetaData.
    /// </summary>
    public class BSTFetchConfigMissionWaitForm : BackGroundWorkerBaseForm
    {
        #region Constructor

        /// <param name="bstName">Name of the BST, shown in the caption.</param>
        /// <param name="ownerWindow">Window the form is shown over.</param>
        public BSTFetchConfigMissionWaitForm(string bstName, IWin32Window ownerWindow) : base(ownerWindow)
        {
            InitializeWaitLayout("Reading the files of " + bstName.Trim() + "...", true);
            InitializeBackgoundWorker();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// True when reading the file list failed.
        /// </summary>
        public bool ErrorWhileFetchingFiles { get; private set; }

        #endregion

        #region Override Methods

        protected override void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = UIControllerSingleton.Instance.GetBSTConfigMetaData();
        }

        protected override void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ErrorWhileFetchingFiles = (e.Error != null);
            base.BackgroundWorker_RunWorkerCompleted(sender, e);
        }

        #endregion
    }
}
