using System;
using System.Windows.Forms;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.PresentationLayer.UIController;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Details of the connected BST (setting tool), read from it when the control is made.
    /// </summary>
    public class OnlineBTSTDetailsControl : UserControl
    {
        private System.Windows.Forms.Label lblDetails;

        public OnlineBTSTDetailsControl()
        {
            InitializeComponent();
            OnlineBSTDetails bstDetails = UIControllerSingleton.Instance.GetOnlineBTSTDetails();
            if (bstDetails != null)
            {
                lblDetails.Text = string.Format("Serial number: {0}{5}BST ID: {1}{5}Device tick: {2}{5}Test time: {3}{5}Main board time: {4}",
                    bstDetails.SerialNumber.Trim('\t', '\0', ' '), bstDetails.BSTID, bstDetails.DeviceTick, bstDetails.TestTime, bstDetails.MainBoardTime, Environment.NewLine);
            }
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
            // OnlineBTSTDetailsControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblDetails);
            this.Name = "OnlineBTSTDetailsControl";
            this.ResumeLayout(false);
        }
    }
}
