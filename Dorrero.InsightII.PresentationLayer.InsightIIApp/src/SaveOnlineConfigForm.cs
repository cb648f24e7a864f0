using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Saves a configuration to an .icf file in the background. The result is true when saved;
    /// a failure is logged and gives false, which the caller reports.
    /// </summary>
    public class SaveOnlineConfigForm : BackGroundWorkerBaseForm
    {
        #region Private Members

        private readonly string _fileName;
        private readonly ConfigurationHierarchy _configHierarchy;

        #endregion

        #region Constructor

        /// <param name="fileName">Full path of the .icf file to write.</param>
        /// <param name="configHierarchy">The configuration to save.</param>
        /// <param name="ownerWindow">Window the form is shown over.</param>
        public SaveOnlineConfigForm(string fileName, ConfigurationHierarchy configHierarchy, IWin32Window ownerWindow) : base(ownerWindow)
        {
            _fileName = fileName;
            _configHierarchy = configHierarchy;
            InitializeWaitLayout("Saving " + Path.GetFileName(fileName) + "...", false);
            InitializeBackgoundWorker();
        }

        #endregion

        #region Override Methods

        protected override void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                e.Result = UIControllerSingleton.Instance.SaveAsConfiguration(_fileName, _configHierarchy);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                e.Result = false;
            }
        }

        #endregion
    }
}
