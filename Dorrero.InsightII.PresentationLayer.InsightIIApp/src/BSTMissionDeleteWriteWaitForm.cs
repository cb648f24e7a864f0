using System.ComponentModel;
using System.Windows.Forms;
using Dorrero.InsightII.ConfigurationManager;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Removes a mission from the connected BST in the background: its files are deleted and
    /// the mission file is written again without it.
    /// </summary>
    public class BSTMissionDeleteWriteWaitForm : BackGroundWorkerBaseForm
    {
        #region Private Members

        private readonly MissionOperation _missionOperation;
        private readonly string _missionIdentity;
        private readonly bool _passwordChanged;

        #endregion

        #region Constructor

        /// <param name="missionOperation">The mission to remove.</param>
        /// <param name="missionIdentity">Operation ID, serial number and actuator types of the mission.</param>
        /// <param name="passwordChanged">True to remove it even when that combination is still defined.</param>
        /// <param name="ownerWindow">Window the form is shown over.</param>
        public BSTMissionDeleteWriteWaitForm(MissionOperation missionOperation, string missionIdentity, bool passwordChanged, IWin32Window ownerWindow) : base(ownerWindow)
        {
            _missionOperation = missionOperation;
            _missionIdentity = missionIdentity;
            _passwordChanged = passwordChanged;
            InitializeWaitLayout("Deleting the mission from the BST...", true);
            InitializeBackgoundWorker();
        }

        #endregion

        #region Override Methods

        protected override void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BSTConfigurationHandlerSingleton.Instance.RemoveOperation(_missionOperation, _missionIdentity, _passwordChanged);
        }

        #endregion
    }
}
