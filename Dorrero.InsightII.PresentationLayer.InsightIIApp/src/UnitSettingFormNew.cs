#region Using Directives

using System;
using System.Windows.Forms;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Chooses the unit system values are shown in (GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM).
    /// Closes with OK once the choice is applied; the caller then converts the open configurations.
    /// </summary>
    public class UnitSettingFormNew : Form
    {
        #region Class Variables

        private RadioButton rbMetric;
        private RadioButton rbImperial;

        #endregion

        #region Constructors

        /// <summary>
        /// Shows the unit system in use selected.
        /// </summary>
        public UnitSettingFormNew()
        {
            InitializeComponent();
            rbMetric.Checked = GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM == UnitSystem.Metric;
            rbImperial.Checked = !rbMetric.Checked;
        }

        #endregion

        #region Event Handlers

        private void BtnOk_Click(object sender, EventArgs e)
        {
            LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UnitSettingFormNew -> BtnOk_Click");
            GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM = rbMetric.Checked ? UnitSystem.Metric : UnitSystem.Imperial;
            DialogResult = DialogResult.OK;
            LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UnitSettingFormNew -> BtnOk_Click");
        }

        #endregion

        #region Layout

        private void InitializeComponent()
        {
            TableLayoutPanel table = DialogLayout.Create(this, "Unit Settings", true);
            rbMetric = new RadioButton();
            rbMetric.Text = "Metric";
            rbMetric.AutoSize = true;
            rbImperial = new RadioButton();
            rbImperial.Text = "Imperial";
            rbImperial.AutoSize = true;
            DialogLayout.AddRow(table, "Unit system:", rbMetric);
            DialogLayout.AddRow(table, string.Empty, rbImperial);
            DialogLayout.AddButtons(this, table, "OK", BtnOk_Click, "Cancel");
        }

        #endregion
    }
}
