/*
 * Registers a named variant of the library's zoom track bar editor and renders it to an image for
 * printing. Register maps the name to CustomZoomTrackBarControl, this repository item type, and
 * the zoom track bar view info, painter and accessibility types; EditorTypeName returns the same
 * name. CreateRepositoryItem makes the library build this custom type instead of the base one.
 * GetBrick puts the cell value on a print view info and wraps the bitmap from GetBrickImage in an
 * image brick stretched over the cell.
 */
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.Accessibility;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using System.Drawing;
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace Dorrero.InsightII.UIBuilder.RepositoryItems
{
    /// <summary>
    /// The library designer finds Register through this attribute.
    /// </summary>
    [UserRepositoryItem("Register")]
    class CustomRepositoryItemZoomTrackBar : RepositoryItemZoomTrackBar
    {
        internal const string EditorName = "CustomZoomTrackBar";

        public CustomRepositoryItemZoomTrackBar()
        {
        }
        
        /// <summary>
        /// The static constructor registers the name the first time this type is used.
        /// </summary>
        static CustomRepositoryItemZoomTrackBar()
        {
            Register();
        }

        public static void Register()
        {
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(EditorName, typeof(CustomZoomTrackBarControl),
                typeof(CustomRepositoryItemZoomTrackBar), typeof(ZoomTrackBarViewInfo),
                new ZoomTrackBarPainter(), true, null, typeof(ZoomTrackBarAccessible)
                ));
        }

        public override string EditorTypeName
        {
            get { return EditorName; }
        }

        protected override RepositoryItem CreateRepositoryItem()
        {
            return new CustomRepositoryItemZoomTrackBar();
        }

        public override DevExpress.XtraPrinting.IVisualBrick GetBrick(DevExpress.XtraEditors.PrintCellHelperInfo info)
        {
            // The as cast expects the prepared view info to be a ZoomTrackBarViewInfo; any other
            // type makes the next line throw.
            DevExpress.XtraEditors.ViewInfo.ZoomTrackBarViewInfo itemVi = 
                PreparePrintViewInfo(info) as DevExpress.XtraEditors.ViewInfo.ZoomTrackBarViewInfo;
            itemVi.EditValue = info.EditValue;
            DevExpress.XtraPrinting.ImageBrick imgBrick = new DevExpress.XtraPrinting.ImageBrick();
            imgBrick.SizeMode = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            imgBrick.Rect = info.Rectangle;
            imgBrick.Image = this.GetBrickImage(itemVi, info);
            return imgBrick;
        }

        /// <summary>
        /// Helper for printing
        /// </summary>
        protected System.Drawing.Bitmap GetBrickImage(DevExpress.XtraEditors.ViewInfo.ZoomTrackBarViewInfo itemVi,
            DevExpress.XtraEditors.PrintCellHelperInfo info)
        {
            var bounds = itemVi.Bounds;
            System.Drawing.Bitmap bitmap;
            using (DevExpress.XtraEditors.Repository.BitmapGraphicsHelper graphics =
                new DevExpress.XtraEditors.Repository.BitmapGraphicsHelper(bounds.Width, itemVi.Bounds.Height))
            {
                // Example: a view info at (30, 5) sized 150 by 24 gets a 150 by 24 bitmap and is
                // moved to (0, 0) before CalcViewInfo lays it out.
                itemVi.Bounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, graphics.Bitmap.Size);
                itemVi.CalcViewInfo(graphics.Graphics);
                // Drawing here uses a TrackBarPainter, not the ZoomTrackBarPainter passed to
                // Register.
                var painter = new TrackBarPainter();
                System.Drawing.Rectangle pRect = new System.Drawing.Rectangle(System.Drawing.Point.Empty, graphics.Bitmap.Size);
                using (
                    DevExpress.Utils.Drawing.XtraBufferedGraphics buffBounds = DevExpress.Utils.Drawing.XtraBufferedGraphicsManager.Current.Allocate(graphics.Graphics, pRect))
                {
                    using (DevExpress.Utils.Drawing.GraphicsCache cache = new DevExpress.Utils.Drawing.GraphicsCache(buffBounds.Graphics))
                    {
                        // White is filled first, so any areas the painter leaves untouched print
                        // white.
                        cache.FillRectangle(System.Drawing.Brushes.White, pRect);
                        DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs args = new DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs(itemVi, cache, pRect);
                        painter.Draw(args);
                    }
                    buffBounds.Render();
                }
                bitmap = graphics.MemSafeBitmap;
            }
            return bitmap;
        }
    }
}
