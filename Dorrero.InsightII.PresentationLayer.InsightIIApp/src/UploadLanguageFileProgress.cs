using System.ComponentModel;
using System.Windows.Forms;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.Resources;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Writes a language file to a language slot of the connected actuator in the background and
    /// tells the user whether it worked. The result is true when the file was written.
    /// </summary>
    public class UploadLanguageFileProgress : BackGroundWorkerBaseForm
    {
        #region Private Members

        private readonly IConfigurationClient _configurationClient;
        private readonly ushort _languageSlot;
        private readonly string _filePath;

        #endregion

        #region Constructor

        /// <param name="configurationClient">Client of the actuator's online configuration.</param>
        /// <param name="languageSlot">Object ID of the language slot to write.</param>
        /// <param name="filePath">The language file.</param>
        /// <param name="ownerWindow">Window the form is shown over.</param>
        public UploadLanguageFileProgress(IConfigurationClient configurationClient, ushort languageSlot, string filePath, IWin32Window ownerWindow) : base(ownerWindow)
        {
            _configurationClient = configurationClient;
            _languageSlot = languageSlot;
            _filePath = filePath;
            InitializeWaitLayout("Uploading the language file...", true);
            InitializeBackgoundWorker();
        }

        #endregion

        #region Override Methods

        protected override void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = _configurationClient.UploadLanguageFileToActuator(_languageSlot, _filePath);
        }

        protected override void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                bool uploaded = (bool)e.Result;
                MessageBox.Show(this, uploaded ? "The language file was uploaded." : "The language file could not be uploaded.", AppResources.INSIGHT_II,
                    MessageBoxButtons.OK, uploaded ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            }
            base.BackgroundWorker_RunWorkerCompleted(sender, e);
        }

        #endregion
    }
}
