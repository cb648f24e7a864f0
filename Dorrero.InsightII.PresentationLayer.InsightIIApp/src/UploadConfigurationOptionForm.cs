#region Using Directives

using System;
using System.Windows.Forms;
using Dorrero.InsightII.Interfaces;
using Dorrero.Resources;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Chooses what a configuration upload writes to the actuator: the configuration only, or the
    /// configuration with its calibration (service engineer level and above).
    /// </summary>
    public class UploadConfigurationOptionForm : Form
    {
        #region Class Variables

        private RadioButton rbConfigurationOnly;
        private RadioButton rbConfigurationAndCalibration;

        #endregion

        #region Constructors

        /// <param name="loginLevel">The application login level.</param>
        public UploadConfigurationOptionForm(LoginLevel loginLevel)
        {
            UploadConfigDataOption = UploadConfigurationDataOption.ConfigurationOnly;
            InitializeComponent();
            rbConfigurationOnly.Checked = true;
            rbConfigurationAndCalibration.Enabled = loginLevel >= LoginLevel.ServiceEngineer;
        }

        #endregion

        #region Properties

        /// <summary>
        /// What is to be uploaded.
        /// </summary>
        public UploadConfigurationDataOption UploadConfigDataOption { get; private set; }

        #endregion

        #region Event Handlers

        private void BtnOk_Click(object sender, EventArgs e)
        {
            UploadConfigDataOption = rbConfigurationAndCalibration.Checked
                ? UploadConfigurationDataOption.Both : UploadConfigurationDataOption.ConfigurationOnly;
            DialogResult = DialogResult.OK;
        }

        #endregion

        #region Layout

        private void InitializeComponent()
        {
            TableLayoutPanel table = DialogLayout.Create(this, CommonAppResources.UPLOAD_CONFIG_TITLE, false);
            rbConfigurationOnly = new RadioButton();
            rbConfigurationOnly.AutoSize = true;
            rbConfigurationOnly.Text = "Configuration only";
            rbConfigurationAndCalibration = new RadioButton();
            rbConfigurationAndCalibration.AutoSize = true;
            rbConfigurationAndCalibration.Text = "Configuration and calibration";
            DialogLayout.AddRow(table, null, rbConfigurationOnly);
            DialogLayout.AddRow(table, null, rbConfigurationAndCalibration);
            DialogLayout.AddButtons(this, table, "Upload", BtnOk_Click, "Cancel");
        }

        #endregion
    }
}
