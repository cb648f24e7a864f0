using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Dorrero.InsightII.FirmwareManager;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// The header fields of an opened firmware file.
    /// </summary>
    public class FirmwareDetailsControl : UserControl
    {
        private System.Windows.Forms.Label lblDetails;

        public FirmwareDetailsControl(FirmwareDetails firmwareDetails)
        {
            InitializeComponent();
            lblDetails.Text = string.Format("File: {0}{5}Device type: {1}{5}Version: {2}{5}Customer code: {3}{5}Manufacture information: {4}",
                Path.GetFileName(firmwareDetails.Filename), firmwareDetails.DeviceType, firmwareDetails.Version, firmwareDetails.CustomerCode,
                firmwareDetails.ManufactureInfo, Environment.NewLine);
        }

        /// <summary>
        /// Gets an image of the control as it is shown; the page settings do not change it.
        /// </summary>
        public Bitmap GetPrintableBitmap(PageSettings pageSettings)
        {
            Bitmap bmp = new Bitmap(Width, Height);
            DrawToBitmap(bmp, ClientRectangle);
            return bmp;
        }

        private void InitializeComponent()
        {
            this.lblDetails = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblDetails
            // 
            this.lblDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDetails.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblDetails.Name = "lblDetails";
            this.lblDetails.Padding = new System.Windows.Forms.Padding(12);
            // 
            // FirmwareDetailsControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblDetails);
            this.Name = "FirmwareDetailsControl";
            this.ResumeLayout(false);
        }
    }
}
