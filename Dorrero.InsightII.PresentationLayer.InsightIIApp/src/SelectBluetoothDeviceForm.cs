#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dorrero.Resources;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Chooses the device a firmware file is uploaded to, from the discovered devices that accept
    /// it.
    /// </summary>
    public class SelectBluetoothDeviceForm : Form
    {
        #region Class Variables

        private ListBox lstDevices;
        private Button btnOk;

        #endregion

        #region Constructors

        /// <param name="deviceNames">Names of the devices to choose from.</param>
        public SelectBluetoothDeviceForm(List<string> deviceNames)
        {
            SelectedDevice = string.Empty;
            InitializeComponent(deviceNames.Count == 0 ? CommonAppResources.NO_DEVICE_AVAILABLE_UPLOAD : "Select the device to upload to:");
            lstDevices.Items.AddRange(deviceNames.ToArray());
            btnOk.Enabled = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name of the chosen device; empty until one is chosen.
        /// </summary>
        public string SelectedDevice { get; private set; }

        #endregion

        #region Event Handlers

        private void LstDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnOk.Enabled = lstDevices.SelectedIndex >= 0;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            if (lstDevices.SelectedIndex >= 0)
            {
                SelectedDevice = (string)lstDevices.SelectedItem;
                DialogResult = DialogResult.OK;
            }
        }

        #endregion

        #region Layout

        private void InitializeComponent(string prompt)
        {
            TableLayoutPanel table = DialogLayout.Create(this, CommonAppResources.UPLOAD_FIRMWARE_TITLE, false);
            Label lblPrompt = new Label();
            lblPrompt.AutoSize = true;
            lblPrompt.Text = prompt;
            lstDevices = new ListBox();
            lstDevices.Height = 120;
            lstDevices.SelectedIndexChanged += new EventHandler(LstDevices_SelectedIndexChanged);
            lstDevices.DoubleClick += new EventHandler(BtnOk_Click);
            DialogLayout.AddRow(table, null, lblPrompt);
            DialogLayout.AddRow(table, null, lstDevices);
            btnOk = DialogLayout.AddButtons(this, table, "OK", BtnOk_Click, "Cancel");
        }

        #endregion
    }
}
