#region Using Directives

using System.Reflection;
using System.Windows.Forms;
using Dorrero.InsightII.Resources;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// The About box: the program's name and version.
    /// </summary>
    public class AboutInsightII : Form
    {
        #region Constructors

        public AboutInsightII()
        {
            InitializeComponent();
        }

        #endregion

        #region Layout

        private void InitializeComponent()
        {
            TableLayoutPanel table = DialogLayout.Create(this, "About " + AppResources.INSIGHT_II, false);
            Label lblProduct = new Label();
            lblProduct.AutoSize = true;
            lblProduct.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
            lblProduct.Text = AppResources.INSIGHT_II;
            Label lblVersion = new Label();
            lblVersion.AutoSize = true;
            lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
            Label lblCompany = new Label();
            lblCompany.AutoSize = true;
            lblCompany.Text = "Dorrero Controls";
            DialogLayout.AddRow(table, null, lblProduct);
            DialogLayout.AddRow(table, null, lblVersion);
            DialogLayout.AddRow(table, null, lblCompany);
            DialogLayout.AddButtons(this, table, "OK", null, null);
        }

        #endregion
    }
}
