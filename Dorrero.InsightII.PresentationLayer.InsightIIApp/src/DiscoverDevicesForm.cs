using System.ComponentModel;
using System.Windows.Forms;
using Dorrero.InsightII.PresentationLayer.UIController;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Discovers the Dorrero Bluetooth devices in range in the background. The result is a
    /// BluetoothDeviceInfo array; on failure the caller shows ErrorString.
    /// </summary>
    public class DiscoverDevicesForm : BackGroundWorkerBaseForm
    {
        #region Constructor

        /// <param name="ownerWindow">Window the form is shown over.</param>
        public DiscoverDevicesForm(IWin32Window ownerWindow) : base(ownerWindow)
        {
            InitializeWaitLayout("Discovering devices...", false);
            InitializeBackgoundWorker();
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Sets the medium discovery runs over (the program's only one, Bluetooth), then discovers.
        /// </summary>
        protected override void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            UIControllerSingleton.DeviceManagement.SetCommunicationType(Dorrero.InsightII.Interfaces.CommunicationType.Bluetooth);
            e.Result = UIControllerSingleton.DeviceManagement.DiscoverDorreroDevices();
        }

        #endregion
    }
}
