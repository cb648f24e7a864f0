using System.ComponentModel;
using System.Windows.Forms;
using Dorrero.InsightII.PresentationLayer.UIController;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Reads a data log and builds its view in the background. The result is the data log
    /// Control, taken from the offline, online or BST configuration the arguments name.
    /// </summary>
    public class DataLogControlFetchForm : BackGroundWorkerBaseForm
    {
        #region Private Members

        private readonly DataLogControlFetchArgs _args;

        #endregion

        #region Constructor

        /// <param name="args">Root node, data log section, data logger and configuration type.</param>
        /// <param name="ownerWindow">Window the form is shown over.</param>
        public DataLogControlFetchForm(DataLogControlFetchArgs args, IWin32Window ownerWindow) : base(ownerWindow)
        {
            _args = args;
            InitializeWaitLayout("Loading the data log...", true);
            InitializeBackgoundWorker();
        }

        #endregion

        #region Override Methods

        protected override void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            UIControllerSingleton controller = UIControllerSingleton.Instance;
            switch (_args.ConfigurationModelType)
            {
                case ConfigurationType.Offline:
                    e.Result = controller.GetOfflineDataLogControl(_args.RootNodeName, _args.DataLoggerSectionID, _args.DataLoggerID);
                    break;
                case ConfigurationType.OnlineActuator:
                    e.Result = controller.GetOnlineDataLogControl(_args.RootNodeName, _args.DataLoggerSectionID, _args.DataLoggerID);
                    break;
                case ConfigurationType.BST:
                    e.Result = controller.GetBSTDataLogControl(_args.RootNodeName, _args.DataLoggerSectionID, _args.DataLoggerID);
                    break;
            }
        }

        #endregion
    }
}
