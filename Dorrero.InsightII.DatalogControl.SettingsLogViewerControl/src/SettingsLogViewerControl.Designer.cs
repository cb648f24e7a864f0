namespace Dorrero.InsightII.DatalogControl.SettingsLogViewerControl
{
    public partial class SettingsLogViewerControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this._SettingLogControl = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this._SettingLogControl)).BeginInit();
            this.SuspendLayout();
            // 
            // _SettingLogControl
            // 
            this._SettingLogControl.AllowUserToAddRows = false;
            this._SettingLogControl.AllowUserToDeleteRows = false;
            this._SettingLogControl.AllowUserToResizeColumns = false;
            this._SettingLogControl.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightSkyBlue;
            this._SettingLogControl.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this._SettingLogControl.BackgroundColor = System.Drawing.Color.White;
            this._SettingLogControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.LightSkyBlue;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._SettingLogControl.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this._SettingLogControl.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._SettingLogControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._SettingLogControl.EnableHeadersVisualStyles = false;
            this._SettingLogControl.Location = new System.Drawing.Point(20, 0);
            this._SettingLogControl.Margin = new System.Windows.Forms.Padding(20, 3, 20, 3);
            this._SettingLogControl.MultiSelect = false;
            this._SettingLogControl.Name = "_SettingLogControl";
            this._SettingLogControl.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._SettingLogControl.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this._SettingLogControl.RowHeadersVisible = false;
            this._SettingLogControl.RowHeadersWidth = 15;
            this._SettingLogControl.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
            this._SettingLogControl.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this._SettingLogControl.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._SettingLogControl.Size = new System.Drawing.Size(752, 391);
            this._SettingLogControl.TabIndex = 8;
            this._SettingLogControl.VirtualMode = true;
            // 
            // SettingsLogViewerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._SettingLogControl);
            this.Name = "SettingsLogViewerControl";
            this.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.Size = new System.Drawing.Size(792, 391);
            ((System.ComponentModel.ISupportInitialize)(this._SettingLogControl)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Control Declarations

        private System.Windows.Forms.DataGridView _SettingLogControl;

        #endregion
    }
}
