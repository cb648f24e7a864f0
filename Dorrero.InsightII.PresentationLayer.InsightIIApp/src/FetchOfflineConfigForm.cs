using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Dorrero.InsightII.PresentationLayer.UIController;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Opens an offline configuration file in the background. The result is its
    /// ConfigurationHierarchy.
    /// </summary>
    public class FetchOfflineConfigForm : BackGroundWorkerBaseForm
    {
        #region Private Members

        private readonly string _configFilePath;

        #endregion

        #region Constructor

        /// <param name="configFilePath">Full path of the .icf file.</param>
        /// <param name="ownerWindow">Window the form is shown over.</param>
        public FetchOfflineConfigForm(string configFilePath, IWin32Window ownerWindow) : base(ownerWindow)
        {
            _configFilePath = configFilePath;
            InitializeWaitLayout("Opening " + Path.GetFileName(configFilePath) + "...", true);
            InitializeBackgoundWorker();
        }

        #endregion

        #region Override Methods

        protected override void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = UIControllerSingleton.Instance.OpenOfflineConfigurations(_configFilePath);
        }

        #endregion
    }
}
