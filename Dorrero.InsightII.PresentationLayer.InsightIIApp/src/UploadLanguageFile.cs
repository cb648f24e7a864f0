#region Using Directives

using System;
using System.Windows.Forms;
using Dorrero.InsightII.Resources;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Chooses a language file and the actuator language slot it is uploaded to. Slots are
    /// numbered from 1 across the main slots and then the auxiliary slots: with 2 main and 1
    /// auxiliary slot, 1 and 2 are main and 3 is auxiliary.
    /// </summary>
    public class UploadLanguageFile : Form
    {
        #region Class Variables

        private ComboBox cmbSlots;
        private TextBox txtFilePath;

        #endregion

        #region Constructors

        /// <param name="mainLanguageSlots">Number of main language slots of the actuator.</param>
        /// <param name="auxLanguageSlots">Number of auxiliary language slots of the actuator.</param>
        public UploadLanguageFile(ushort mainLanguageSlots, ushort auxLanguageSlots)
        {
            FilePath = string.Empty;
            InitializeComponent();
            for (int slot = 1; slot <= mainLanguageSlots; slot++)
            {
                cmbSlots.Items.Add("Main language " + slot);
            }
            for (int slot = 1; slot <= auxLanguageSlots; slot++)
            {
                cmbSlots.Items.Add("Auxiliary language " + slot);
            }
            if (cmbSlots.Items.Count > 0)
            {
                cmbSlots.SelectedIndex = 0;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The chosen slot (see the class summary for the numbering).
        /// </summary>
        public ushort usLanguageSlot { get; private set; }

        /// <summary>
        /// Path of the chosen language file.
        /// </summary>
        public string FilePath { get; private set; }

        #endregion

        #region Event Handlers

        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Select Language File";
                dialog.Filter = "All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtFilePath.Text = dialog.FileName;
                }
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            if (cmbSlots.SelectedIndex < 0 || txtFilePath.Text.Length == 0)
            {
                MessageBox.Show("Please select a language slot and a file.", AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            usLanguageSlot = (ushort)(cmbSlots.SelectedIndex + 1);
            FilePath = txtFilePath.Text;
            DialogResult = DialogResult.OK;
        }

        #endregion

        #region Layout

        private void InitializeComponent()
        {
            TableLayoutPanel table = DialogLayout.Create(this, "Upload Language File", true);
            cmbSlots = new ComboBox();
            cmbSlots.DropDownStyle = ComboBoxStyle.DropDownList;
            txtFilePath = new TextBox();
            txtFilePath.ReadOnly = true;
            Button btnBrowse = new Button();
            btnBrowse.Text = "Browse...";
            btnBrowse.Click += new EventHandler(BtnBrowse_Click);
            DialogLayout.AddRow(table, "Language slot:", cmbSlots);
            DialogLayout.AddRow(table, "File:", txtFilePath);
            DialogLayout.AddRow(table, string.Empty, btnBrowse);
            DialogLayout.AddButtons(this, table, "Upload", BtnOk_Click, "Cancel");
        }

        #endregion
    }
}
