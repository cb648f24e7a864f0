using System.Drawing.Printing;
using System.Windows.Forms;

namespace Dorrero.InsightII.BaseDataLogControls
{
    /// <summary>
    /// The print preview of a data-log viewer: shows the given document anti-aliased in a
    /// maximised window.
    /// </summary>
    public class CustomPrintPreviewDialog : PrintPreviewDialog
    {
        /// <summary>
        /// Creates the preview of <paramref name="printDocument"/>.
        /// </summary>
        public CustomPrintPreviewDialog(PrintDocument printDocument)
        {
            Document = printDocument;
            UseAntiAlias = true;
            WindowState = FormWindowState.Maximized;
        }
    }
}
