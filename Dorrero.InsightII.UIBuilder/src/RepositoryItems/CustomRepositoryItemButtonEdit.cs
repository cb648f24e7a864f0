/*
 * Registers a named variant of the library's button editor and supplies its printed image.
 * Register ties the name to CustomButtonEdit, this repository item type, and the standard
 * button-edit view info, painter and accessibility types. EditorTypeName returns that same name,
 * so instances match the registered entry. For printing, GetBrick prepares a print view info
 * holding the cell value and wraps the bitmap from GetBrickImage in a stretched image brick.
 */
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.Accessibility;
using DevExpress.XtraEditors.Drawing;

namespace Dorrero.InsightII.UIBuilder.RepositoryItems
{
    /// <summary>
    /// The attribute names the static Register method for the library's designer to call.
    /// </summary>
    [UserRepositoryItem("Register")]
    class CustomRepositoryItemButtonEdit : RepositoryItemButtonEdit
    {
        internal const string EditorName = "CustomButtonEdit";

        public CustomRepositoryItemButtonEdit()
        {
        }

        static CustomRepositoryItemButtonEdit()
        {
            Register();
        }

        public static void Register()
        {
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(EditorName, typeof(CustomButtonEdit),
                typeof(CustomRepositoryItemButtonEdit), typeof(DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo),
                new ButtonEditPainter(), true, null, typeof(ButtonEditAccessible)));
        }

        public override string EditorTypeName
        {
            get { return EditorName; }
        }

        public override DevExpress.XtraPrinting.IVisualBrick GetBrick(DevExpress.XtraEditors.PrintCellHelperInfo info)
        {
            DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo itemVi =
                PreparePrintViewInfo(info) as DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo;
            // The cell's value is placed on the view info so the drawn image shows it.
            itemVi.EditValue = info.EditValue;
            DevExpress.XtraPrinting.ImageBrick imgBrick = new DevExpress.XtraPrinting.ImageBrick();
            // The bitmap is drawn at the editor's own size and then stretched to the print
            // rectangle. Example: a 120 by 20 view drawn into a 240 by 40 cell is scaled by 2.
            imgBrick.SizeMode = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            imgBrick.Rect = info.Rectangle;
            imgBrick.Image = GetBrickImage(itemVi, info);
            return imgBrick;
        }

        protected override RepositoryItem CreateRepositoryItem()
        {
            return new CustomRepositoryItemButtonEdit();
        }

        /// <summary>
        /// Helper for printing
        /// </summary>
        protected System.Drawing.Bitmap GetBrickImage(DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo itemVi,
            DevExpress.XtraEditors.PrintCellHelperInfo info)
        {
            var bounds = itemVi.Bounds;
            System.Drawing.Bitmap bitmap;
            using (DevExpress.XtraEditors.Repository.BitmapGraphicsHelper graphics =
                new DevExpress.XtraEditors.Repository.BitmapGraphicsHelper(bounds.Width, itemVi.Bounds.Height))
            {
                // Bounds are moved to the bitmap's origin before CalcViewInfo, so the layout is
                // computed inside the bitmap. Only the width and height of the old bounds are
                // kept.
                itemVi.Bounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, graphics.Bitmap.Size);
                itemVi.CalcViewInfo(graphics.Graphics);
                var painter = new ButtonEditPainter();
                System.Drawing.Rectangle pRect = new System.Drawing.Rectangle(System.Drawing.Point.Empty, graphics.Bitmap.Size);
                using (
                    DevExpress.Utils.Drawing.XtraBufferedGraphics buffBounds = DevExpress.Utils.Drawing.XtraBufferedGraphicsManager.Current.Allocate(graphics.Graphics, pRect))
                {
                    using (DevExpress.Utils.Drawing.GraphicsCache cache = new DevExpress.Utils.Drawing.GraphicsCache(buffBounds.Graphics))
                    {
                        cache.FillRectangle(System.Drawing.Brushes.White, pRect);
                        DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs args = new DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs(itemVi, cache, pRect);
                        painter.Draw(args);
                    }
                    // Render copies the buffered drawing onto the bitmap's graphics, so it must
                    // run before the bitmap is read.
                    buffBounds.Render();
                }
                // Read inside the using block, before the helper is disposed.
                bitmap = graphics.MemSafeBitmap;
            }
            return bitmap;
        }
    }
}
