namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    partial class FirmwareUploadProgress
    {
        private System.Windows.Forms.ProgressBar progressBarFirmwareUpload;
        private System.Windows.Forms.Label lblFirmwareStatus;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblFWSize;
        private System.Windows.Forms.Label lblFWSizeTitle;
        private System.Windows.Forms.Label lblFWUpload;
        private System.Windows.Forms.Label lblFWUploadTitle;
        private System.Windows.Forms.Label lblBytes1;
        private System.Windows.Forms.Label lblBytes2;
        private System.Windows.Forms.Label lblPercent;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.progressBarFirmwareUpload = new System.Windows.Forms.ProgressBar();
            this.lblFirmwareStatus = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblFWSize = new System.Windows.Forms.Label();
            this.lblFWSizeTitle = new System.Windows.Forms.Label();
            this.lblFWUpload = new System.Windows.Forms.Label();
            this.lblFWUploadTitle = new System.Windows.Forms.Label();
            this.lblBytes1 = new System.Windows.Forms.Label();
            this.lblBytes2 = new System.Windows.Forms.Label();
            this.lblPercent = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBarFirmwareUpload
            // 
            this.progressBarFirmwareUpload.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBarFirmwareUpload.Location = new System.Drawing.Point(0, 119);
            this.progressBarFirmwareUpload.Name = "progressBarFirmwareUpload";
            this.progressBarFirmwareUpload.Size = new System.Drawing.Size(349, 23);
            this.progressBarFirmwareUpload.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBarFirmwareUpload.TabIndex = 0;
            this.progressBarFirmwareUpload.Visible = false;
            // 
            // lblFirmwareStatus
            // 
            this.lblFirmwareStatus.AutoSize = true;
            this.lblFirmwareStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblFirmwareStatus.Location = new System.Drawing.Point(163, 20);
            this.lblFirmwareStatus.Name = "lblFirmwareStatus";
            this.lblFirmwareStatus.Size = new System.Drawing.Size(107, 13);
            this.lblFirmwareStatus.TabIndex = 3;
            this.lblFirmwareStatus.Text = "(Loading Status..)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(14, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(143, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Firmware upload status:";
            // 
            // lblFWSize
            // 
            this.lblFWSize.AutoSize = true;
            this.lblFWSize.Location = new System.Drawing.Point(163, 77);
            this.lblFWSize.Name = "lblFWSize";
            this.lblFWSize.Size = new System.Drawing.Size(35, 13);
            this.lblFWSize.TabIndex = 5;
            this.lblFWSize.Text = "label2";
            this.lblFWSize.Visible = false;
            // 
            // lblFWSizeTitle
            // 
            this.lblFWSizeTitle.AutoSize = true;
            this.lblFWSizeTitle.Location = new System.Drawing.Point(14, 77);
            this.lblFWSizeTitle.Name = "lblFWSizeTitle";
            this.lblFWSizeTitle.Size = new System.Drawing.Size(93, 13);
            this.lblFWSizeTitle.TabIndex = 4;
            this.lblFWSizeTitle.Text = "Firmware file size:";
            this.lblFWSizeTitle.Visible = false;
            // 
            // lblFWUpload
            // 
            this.lblFWUpload.AutoSize = true;
            this.lblFWUpload.Location = new System.Drawing.Point(163, 51);
            this.lblFWUpload.Name = "lblFWUpload";
            this.lblFWUpload.Size = new System.Drawing.Size(35, 13);
            this.lblFWUpload.TabIndex = 7;
            this.lblFWUpload.Text = "label2";
            this.lblFWUpload.Visible = false;
            // 
            // lblFWUploadTitle
            // 
            this.lblFWUploadTitle.AutoSize = true;
            this.lblFWUploadTitle.Location = new System.Drawing.Point(14, 51);
            this.lblFWUploadTitle.Name = "lblFWUploadTitle";
            this.lblFWUploadTitle.Size = new System.Drawing.Size(102, 13);
            this.lblFWUploadTitle.TabIndex = 6;
            this.lblFWUploadTitle.Text = "Firmware uploaded:";
            this.lblFWUploadTitle.Visible = false;
            // 
            // lblBytes1
            // 
            this.lblBytes1.AutoSize = true;
            this.lblBytes1.Location = new System.Drawing.Point(215, 51);
            this.lblBytes1.Name = "lblBytes1";
            this.lblBytes1.Size = new System.Drawing.Size(42, 13);
            this.lblBytes1.TabIndex = 8;
            this.lblBytes1.Text = "(bytes)";
            this.lblBytes1.Visible = false;
            // 
            // lblBytes2
            // 
            this.lblBytes2.AutoSize = true;
            this.lblBytes2.Location = new System.Drawing.Point(215, 77);
            this.lblBytes2.Name = "lblBytes2";
            this.lblBytes2.Size = new System.Drawing.Size(42, 13);
            this.lblBytes2.TabIndex = 9;
            this.lblBytes2.Text = "(bytes)";
            this.lblBytes2.Visible = false;
            // 
            // lblPercent
            // 
            this.lblPercent.AutoSize = true;
            this.lblPercent.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblPercent.Location = new System.Drawing.Point(286, 20);
            this.lblPercent.Name = "lblPercent";
            this.lblPercent.Size = new System.Drawing.Size(49, 13);
            this.lblPercent.TabIndex = 10;
            this.lblPercent.Text = "(bytes)";
            this.lblPercent.Visible = false;
            // 
            // FirmwareUploadProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(349, 142);
            this.Controls.Add(this.lblPercent);
            this.Controls.Add(this.lblBytes2);
            this.Controls.Add(this.lblBytes1);
            this.Controls.Add(this.lblFWUpload);
            this.Controls.Add(this.lblFWUploadTitle);
            this.Controls.Add(this.lblFWSize);
            this.Controls.Add(this.lblFWSizeTitle);
            this.Controls.Add(this.lblFirmwareStatus);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBarFirmwareUpload);
            this.Name = "FirmwareUploadProgress";
            this.Text = "Firmware Upload Progress";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
