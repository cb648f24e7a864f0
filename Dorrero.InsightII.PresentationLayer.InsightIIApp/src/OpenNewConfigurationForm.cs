#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Utilities;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Starts a new offline configuration: either from an actuator definition of the ADF store,
    /// whose default configuration is written where the user chooses (IsAdfFile; the caller then
    /// packs it into an IDF there), or from an existing configuration file the user browses for.
    /// </summary>
    public class OpenNewConfigurationForm : Form
    {
        #region Class Variables

        private ReadOnlyCollection<ADFMetaData> _adfList;
        private ListBox lstAdfs;

        #endregion

        #region Constructors

        /// <summary>
        /// Lists the actuator definitions of the ADF store.
        /// </summary>
        public OpenNewConfigurationForm()
        {
            ConfigurationPath = string.Empty;
            InitializeComponent();
            _adfList = UIControllerSingleton.Instance.GetAvailableActuatorTypes();
            foreach (ADFMetaData adf in _adfList)
            {
                lstAdfs.Items.Add(string.Format("{0} {1} (V{2})", adf.ActuatorType, adf.ActuatorSubType, adf.SoftwareVersion));
            }
            if (lstAdfs.Items.Count > 0)
            {
                lstAdfs.SelectedIndex = 0;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The configuration file to open; empty until one is made or chosen.
        /// </summary>
        public string ConfigurationPath { get; private set; }

        /// <summary>
        /// True when ConfigurationPath was made from an actuator definition.
        /// </summary>
        public bool IsAdfFile { get; private set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Writes the chosen definition's default configuration as an .icf beside the IDF the user
        /// names.
        /// </summary>
        private void BtnCreate_Click(object sender, EventArgs e)
        {
            LogWriter.Write(LogWriter.Level.WrkFlw, "IN: OpenNewConfigurationForm -> BtnCreate_Click");
            if (lstAdfs.SelectedIndex < 0)
            {
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "New Configuration";
                dialog.Filter = "Insight II data file (*.idf)|*.idf";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ConfigurationPath = Path.ChangeExtension(dialog.FileName, ".icf");
                    File.Copy(_adfList[lstAdfs.SelectedIndex].DefaultACFName, ConfigurationPath, true);
                    IsAdfFile = true;
                    DialogResult = DialogResult.OK;
                }
            }
            LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: OpenNewConfigurationForm -> BtnCreate_Click");
        }

        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Open Configuration";
                dialog.Filter = "Insight II configuration (*.icf)|*.icf";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ConfigurationPath = dialog.FileName;
                    IsAdfFile = false;
                    DialogResult = DialogResult.OK;
                }
            }
        }

        #endregion

        #region Layout

        private void InitializeComponent()
        {
            TableLayoutPanel table = DialogLayout.Create(this, "New Configuration - " + AppResources.INSIGHT_II, false);
            Label lblPrompt = new Label();
            lblPrompt.AutoSize = true;
            lblPrompt.Text = "Actuator definition:";
            lstAdfs = new ListBox();
            lstAdfs.Height = 140;
            lstAdfs.DoubleClick += new EventHandler(BtnCreate_Click);
            Button btnBrowse = new Button();
            btnBrowse.AutoSize = true;
            btnBrowse.Text = "From file...";
            btnBrowse.Click += new EventHandler(BtnBrowse_Click);
            DialogLayout.AddRow(table, null, lblPrompt);
            DialogLayout.AddRow(table, null, lstAdfs);
            DialogLayout.AddRow(table, null, btnBrowse);
            DialogLayout.AddButtons(this, table, "Create...", BtnCreate_Click, "Cancel");
        }

        #endregion
    }
}
