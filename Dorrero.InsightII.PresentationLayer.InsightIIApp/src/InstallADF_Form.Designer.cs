namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    partial class InstallADF_Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button browse_btn;
        private System.Windows.Forms.Button install_btn;
        private System.Windows.Forms.TextBox txtFilePath;
        private System.Windows.Forms.OpenFileDialog openEadfZipDlg;
        private System.Windows.Forms.Button cancel_btn;
        private System.Windows.Forms.Label label1;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallADF_Form));
            this.browse_btn = new System.Windows.Forms.Button();
            this.install_btn = new System.Windows.Forms.Button();
            this.txtFilePath = new System.Windows.Forms.TextBox();
            this.openEadfZipDlg = new System.Windows.Forms.OpenFileDialog();
            this.cancel_btn = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // browse_btn
            // 
            resources.ApplyResources(this.browse_btn, "browse_btn");
            this.browse_btn.Name = "browse_btn";
            this.browse_btn.UseVisualStyleBackColor = true;
            this.browse_btn.Click += new System.EventHandler(this.browse_btn_Click);
            // 
            // install_btn
            // 
            resources.ApplyResources(this.install_btn, "install_btn");
            this.install_btn.Name = "install_btn";
            this.install_btn.UseVisualStyleBackColor = true;
            this.install_btn.Click += new System.EventHandler(this.install_btn_Click);
            // 
            // txtFilePath
            // 
            resources.ApplyResources(this.txtFilePath, "txtFilePath");
            this.txtFilePath.Name = "txtFilePath";
            this.txtFilePath.TextChanged += new System.EventHandler(this.txtFilePath_TextChanged);
            // 
            // openEadfZipDlg
            // 
            resources.ApplyResources(this.openEadfZipDlg, "openEadfZipDlg");
            // 
            // cancel_btn
            // 
            resources.ApplyResources(this.cancel_btn, "cancel_btn");
            this.cancel_btn.Name = "cancel_btn";
            this.cancel_btn.UseVisualStyleBackColor = true;
            this.cancel_btn.Click += new System.EventHandler(this.cancel_btn_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // InstallADF_Form
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cancel_btn);
            this.Controls.Add(this.txtFilePath);
            this.Controls.Add(this.install_btn);
            this.Controls.Add(this.browse_btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstallADF_Form";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
