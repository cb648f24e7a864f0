using System.Windows.Forms;
using DevExpress.XtraVerticalGrid;

namespace Dorrero.InsightII.UIBuilder
{
    /// <summary>
    /// The parameter view shown for a configuration node: one vertical grid filling the control,
    /// holding a category row per parameter group.
    /// </summary>
    internal class ParameterGroupsControl : UserControl
    {
        /// <summary>
        /// Filled by ParameterViewController.
        /// </summary>
        public VGridControl vGridParameterView;

        public ParameterGroupsControl()
        {
            InitializeComponent();
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.vGridParameterView = new VGridControl();
            this.SuspendLayout();
            this.vGridParameterView.Dock = DockStyle.Fill;
            this.vGridParameterView.Name = "vGridParameterView";
            this.vGridParameterView.RowHeaderWidth = 250;
            this.Controls.Add(this.vGridParameterView);
            this.Name = "ParameterGroupsControl";
            this.Size = new System.Drawing.Size(600, 400);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
