using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Product information above the view: the product image and the device type, serial number,
    /// valve tag and software version of a configuration, or only the name of a device (BST).
    /// Serial number and valve tag follow the device while its configuration is online.
    /// </summary>
    public class UCActuatorHeaderControl : UserControl
    {
        private DeviceInfo _deviceInfo;
        private System.Windows.Forms.PictureBox picProduct;
        private System.Windows.Forms.Label lblDeviceType;
        private System.Windows.Forms.Label lblDetails;

        #region Constructors

        /// <summary>
        /// Header of a configuration.
        /// </summary>
        public UCActuatorHeaderControl(ConfigurationModel configurationModel)
        {
            InitializeComponent();
            _deviceInfo = configurationModel.GetDeviceInfo();
            lblDeviceType.Text = string.Format("{0} ({1})", _deviceInfo.DeviceTypeDesc, configurationModel.ADFInfo.ActuatorType);
            ShowDeviceDetails();
            string imagePath = string.IsNullOrEmpty(_deviceInfo.ProductImagePath) ? string.Empty : Path.Combine(GlobalConstants.ADF_STORE_PATH, _deviceInfo.ProductImagePath);
            if (File.Exists(imagePath))
            {
                picProduct.Image = Image.FromFile(imagePath);
            }
            _deviceInfo.OnDeviceInfoRefreshed += DeviceInfo_OnDeviceInfoRefreshed;
        }

        /// <summary>
        /// Header of a device shown by its name only.
        /// </summary>
        public UCActuatorHeaderControl(string deviceName)
        {
            InitializeComponent();
            lblDeviceType.Text = deviceName.Trim();
        }

        #endregion

        #region Private Methods

        private void ShowDeviceDetails()
        {
            lblDetails.Text = string.Format("Serial number: {0}{4}Valve tag: {1}{4}Software version: {2}{4}Firmware: {3}",
                _deviceInfo.SerialNumber.Trim(), _deviceInfo.ValveTag.Trim(), _deviceInfo.DeviceSoftwareVersion, _deviceInfo.FirmwareIdentifier, Environment.NewLine);
        }

        /// <summary>
        /// Raised on the device's thread when the serial number or valve tag changes.
        /// </summary>
        private void DeviceInfo_OnDeviceInfoRefreshed(object sender, EventArgs e)
        {
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }
            BeginInvoke(new MethodInvoker(ShowDeviceDetails));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _deviceInfo != null)
            {
                _deviceInfo.OnDeviceInfoRefreshed -= DeviceInfo_OnDeviceInfoRefreshed;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.picProduct = new System.Windows.Forms.PictureBox();
            this.lblDeviceType = new System.Windows.Forms.Label();
            this.lblDetails = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picProduct)).BeginInit();
            this.SuspendLayout();
            // 
            // picProduct
            // 
            this.picProduct.Dock = System.Windows.Forms.DockStyle.Left;
            this.picProduct.Name = "picProduct";
            this.picProduct.Size = new System.Drawing.Size(110, 115);
            this.picProduct.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lblDeviceType
            // 
            this.lblDeviceType.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDeviceType.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold);
            this.lblDeviceType.Name = "lblDeviceType";
            this.lblDeviceType.Padding = new System.Windows.Forms.Padding(6, 6, 0, 0);
            this.lblDeviceType.Size = new System.Drawing.Size(500, 30);
            // 
            // lblDetails
            // 
            this.lblDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDetails.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblDetails.Name = "lblDetails";
            this.lblDetails.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            // 
            // UCActuatorHeaderControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblDetails);
            this.Controls.Add(this.lblDeviceType);
            this.Controls.Add(this.picProduct);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "UCActuatorHeaderControl";
            ((System.ComponentModel.ISupportInitialize)(this.picProduct)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
