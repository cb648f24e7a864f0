// Stand-in for DevExpress WinForms (DevExpress.XtraPrinting), written on plain WinForms: a link
// renders its component to a bitmap, the printing system exports it as an image (fitted to the
// paper when asked) or shows it in a PrintPreviewDialog.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid;

namespace DevExpress.XtraPrinting
{
    /// <summary>A printed element that draws itself in Rect.</summary>
    public interface IVisualBrick
    {
        Rectangle Rect { get; set; }

        void Draw(Graphics graphics);
    }

    public enum ImageSizeMode { Normal, StretchImage, AutoSize }

    public enum PrintingSystemCommand { FitToPage }

    /// <summary>An image printed in Rect: stretched over it, or at its own size from its corner.</summary>
    public class ImageBrick : IVisualBrick
    {
        public Rectangle Rect { get; set; }
        public Image Image { get; set; }
        public ImageSizeMode SizeMode { get; set; }

        public void Draw(Graphics graphics)
        {
            if (Image == null) return;
            if (SizeMode == ImageSizeMode.StretchImage)
            {
                graphics.DrawImage(Image, Rect);
                return;
            }
            Region clip = graphics.Clip;
            graphics.SetClip(Rect);
            graphics.DrawImage(Image, new Rectangle(Rect.Location, Image.Size));
            graphics.Clip = clip;
        }
    }

    /// <summary>A text printed on one line in Rect.</summary>
    public class TextBrick : IVisualBrick
    {
        public Rectangle Rect { get; set; }
        public string Text { get; set; }

        public void Draw(Graphics graphics)
        {
            XtraEditors.Drawing.BaseEditPainter.DrawText(graphics, Text, new Rectangle(Rect.X + 2, Rect.Y, Rect.Width - 2, Rect.Height));
        }
    }

    /// <summary>Holds the rendered document and the page it goes on.</summary>
    public class PrintingSystem : Component
    {
        private Bitmap _content;
        private string _paperName;
        private bool _landscape;
        private bool _fitToPage;

        public void ExecCommand(PrintingSystemCommand command)
        {
            if (command == PrintingSystemCommand.FitToPage) _fitToPage = true;
        }

        internal bool HasDocument { get { return _content != null; } }

        internal void SetDocument(Bitmap content, string paperName, bool landscape)
        {
            if (_content != null) _content.Dispose();
            _content = content;
            _paperName = paperName;
            _landscape = landscape;
        }

        /// <summary>The document as one image: fitted onto the page with FitToPage, else as rendered.</summary>
        public void ExportToImage(Stream stream, ImageFormat format)
        {
            if (!_fitToPage)
            {
                _content.Save(stream, format);
                return;
            }
            Size page = PageSize();
            using (Bitmap bitmap = new Bitmap(page.Width, page.Height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                DrawFitted(g, new Rectangle(50, 50, page.Width - 100, page.Height - 100));
                bitmap.Save(stream, format);
            }
        }

        /// <summary>Draws the document into an area, shrunk to fit if larger.</summary>
        internal void DrawFitted(Graphics g, Rectangle area)
        {
            float scale = Math.Min(1f, Math.Min((float)area.Width / _content.Width, (float)area.Height / _content.Height));
            g.DrawImage(_content, area.X, area.Y, _content.Width * scale, _content.Height * scale);
        }

        /// <summary>Paper size in hundredths of an inch (one pixel each), A4 when the name is unknown.</summary>
        private Size PageSize()
        {
            string name = (_paperName ?? string.Empty).ToUpperInvariant();
            Size size = name.StartsWith("LETTER") ? new Size(850, 1100)
                : name.StartsWith("LEGAL") ? new Size(850, 1400)
                : name.StartsWith("A3") ? new Size(1169, 1654)
                : name.StartsWith("A5") ? new Size(583, 827) : new Size(827, 1169);
            return _landscape ? new Size(size.Height, size.Width) : size;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _content != null) _content.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Prints a component: a vertical grid through its cells' bricks, any other control as drawn.</summary>
    public class PrintableComponentLink : Component
    {
        public PrintingSystem PrintingSystem { get; set; }
        public IComponent Component { get; set; }
        public string PaperName { get; set; }
        public bool Landscape { get; set; }

        public void CreateDocument()
        {
            if (PrintingSystem == null) PrintingSystem = new PrintingSystem();
            Bitmap content;
            VGridControl grid = Component as VGridControl;
            if (grid != null)
            {
                content = grid.CreatePrintImage();
            }
            else
            {
                Control control = (Control)Component;
                content = new Bitmap(Math.Max(1, control.Width), Math.Max(1, control.Height));
                control.DrawToBitmap(content, new Rectangle(Point.Empty, content.Size));
            }
            PrintingSystem.SetDocument(content, PaperName, Landscape);
        }

        public void ShowPreviewDialog(IWin32Window owner)
        {
            if (PrintingSystem == null || !PrintingSystem.HasDocument) CreateDocument();
            using (PrintDocument document = new PrintDocument())
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                document.DefaultPageSettings.Landscape = Landscape;
                document.PrintPage += (s, e) => PrintingSystem.DrawFitted(e.Graphics, e.MarginBounds);
                dialog.Document = document;
                dialog.ShowDialog(owner);
            }
        }
    }
}
