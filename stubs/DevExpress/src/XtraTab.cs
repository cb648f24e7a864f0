// Stand-in for DevExpress WinForms (DevExpress.XtraTab and .XtraTab.ViewInfo), written on plain WinForms.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
    }

    public class XtraTabControl : TabControl
    {
        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set { SelectedTab = value; }
        }

        public XtraTabHitInfo CalcHitInfo(Point point)
        {
            for (int i = 0; i < TabCount; i++)
                if (GetTabRect(i).Contains(point)) return new XtraTabHitInfo(TabPages[i] as XtraTabPage);
            return new XtraTabHitInfo(null);
        }
    }
}

namespace DevExpress.XtraTab.ViewInfo
{
    /// <summary>The tab page whose header lies at a point, or null.</summary>
    public class XtraTabHitInfo
    {
        internal XtraTabHitInfo(XtraTabPage page)
        {
            Page = page;
        }

        public XtraTabPage Page { get; private set; }
    }
}
