using System.ComponentModel;
using System.Windows.Forms;
using Dorrero.InsightII.PresentationLayer.UIController;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Reads the configuration of the connected actuator in the background. The result is its
    /// ConfigurationHierarchy, opened under the actuator's serial number.
    /// </summary>
    public class FetchOnlineConfigForm : BackGroundWorkerBaseForm
    {
        #region Private Members

        private readonly string _serialNumber;
        private readonly bool _isInBootLoaderMode;

        #endregion

        #region Constructor

        /// <param name="serialNumber">Serial number of the actuator, the root node name.</param>
        /// <param name="isInBootLoaderMode">True to read the boot-loader configuration.</param>
        /// <param name="ownerWindow">Window the form is shown over.</param>
        public FetchOnlineConfigForm(string serialNumber, bool isInBootLoaderMode, IWin32Window ownerWindow) : base(ownerWindow)
        {
            _serialNumber = serialNumber;
            _isInBootLoaderMode = isInBootLoaderMode;
            InitializeWaitLayout("Reading the configuration of " + serialNumber + "...", true);
            InitializeBackgoundWorker();
        }

        #endregion

        #region Override Methods

        protected override void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (_isInBootLoaderMode)
            {
                e.Result = UIControllerSingleton.Instance.OpenBootLoaderConfigurations(_serialNumber);
            }
            else
            {
                e.Result = UIControllerSingleton.Instance.OpenOnlineConfigurations(_serialNumber);
            }
        }

        #endregion
    }
}
