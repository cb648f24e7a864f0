using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using System.Drawing;
using DevExpress.Accessibility;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using System.ComponentModel;
using DevExpress.Utils;
using System.Windows.Forms;
using DevExpress.Utils.Serializing;
using DevExpress.Data.Filtering;
using DevExpress.XtraPrinting;
using DevExpress.Utils.Drawing;

namespace Dorrero.InsightII.UIBuilder.RepositoryItems
{
    /// <summary>
    /// Adjusted source code obtained from 
    /// http://www.supportcenter.devexpress.com/ticket/details/T106765
    /// for the XtraEditors and simplified according to rest of
    /// our DataLogTool database solution.
    /// </summary>
    [UserRepositoryItem("Register")]
    class CustomRepositoryItemCheckEdit : RepositoryItemCheckEdit {

        // The custom editor Decorator requires an editor name which is unique within all registered editors.
        // We declared a constant for our control's name and use it within the Decorator class and within the 
        // registration code: 
        internal const string EditorName = "CustomCheckEdit";

        public CustomRepositoryItemCheckEdit() {
        }

        //Before a new editor can be used, it's Decorator and RepositoryItemDecorator components should
        //be registered via the EditorRegistrationInfo class. This can be accomplished in the RepositoryItemDecorator's 
        //static constructor. You can call the Register method there for this
        static CustomRepositoryItemCheckEdit() {
            // The type initializer registers the editor before any instance is built, so the
            // editor name resolves as soon as the type is touched.
            Register();
        }

        /// <summary>
        /// Registers the editor name.
        /// </summary>
        public static void Register() {
            // Register is called from the static constructors of both this item and
            // CustomCheckEdit, so it can run more than once; each call adds another entry under
            // the same name.
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(EditorName, typeof(CustomCheckEdit),
               typeof(CustomRepositoryItemCheckEdit), typeof(CheckEditViewInfo),
               new CheckEditPainter(), true, null,
               typeof(CheckEditAccessible)));
        }
          /// <summary>
        /// Gets the editor type name.
        /// </summary>
        /// <value>The name of the editor type.</value>
        public override string EditorTypeName {
            get {
                return EditorName;
            }
        }

        /// <summary>
        /// Gets the brick.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <returns></returns>
        public override IVisualBrick GetBrick(PrintCellHelperInfo info) {
            // The print view info is given the cell's value, so the image shows the checked state
            // of the printed row and not of the live editor.
            CheckEditViewInfo checkItemVi = PreparePrintViewInfo(info) as CheckEditViewInfo;
            checkItemVi.EditValue = info.EditValue;
            ImageBrick imageBrick = new ImageBrick();
            // AutoSize lets the brick take the bitmap's own size inside the cell rectangle.
            imageBrick.SizeMode = ImageSizeMode.AutoSize;
            imageBrick.Rect = info.Rectangle;
            imageBrick.Image = GetBrickImage(checkItemVi, info);
            return imageBrick;
        }
        /// <summary>
        /// Creates the repository item.
        /// </summary>
        /// <returns></returns>
        protected override RepositoryItem CreateRepositoryItem() {
            // Returns this subclass so that copies made by the grid keep the custom print
            // behaviour.
            return new CustomRepositoryItemCheckEdit();
        }
        /// <summary>
        /// Gets the brick image.
        /// </summary>
        /// <param name="itemVi">The item vi.</param>
        /// <param name="info">The info.</param>
        /// <returns></returns>
        protected Bitmap GetBrickImage(CheckEditViewInfo itemVi, PrintCellHelperInfo info) {
            // The size is read before Bounds is moved to the origin below, so the bitmap matches
            // the laid-out editor.
            Rectangle viewInfoBounds = itemVi.Bounds;
            Bitmap result;
            using(BitmapGraphicsHelper gh = new BitmapGraphicsHelper(viewInfoBounds.Width, itemVi.Bounds.Height)) {
                // The bounds are reset to the bitmap origin so the check box is drawn inside the
                // bitmap and not at the grid offset.
                itemVi.Bounds = new Rectangle(Point.Empty, gh.Bitmap.Size);
                itemVi.CalcViewInfo(gh.Graphics);
                CheckEditPainter painter = new CheckEditPainter();
                Rectangle actualBounds = new Rectangle(Point.Empty, gh.Bitmap.Size);
                using(XtraBufferedGraphics xg = XtraBufferedGraphicsManager.Current.Allocate(gh.Graphics, actualBounds)) {
                    using(GraphicsCache gcache = new GraphicsCache(xg.Graphics)) {
                        // A white fill first gives the printed image a solid background instead of
                        // transparent pixels.
                        gcache.FillRectangle(Brushes.White, actualBounds);
                        ControlGraphicsInfoArgs graphicsInfoArgs = new ControlGraphicsInfoArgs(itemVi, gcache, actualBounds);
                        painter.Draw(graphicsInfoArgs);
                    }
                    // Render copies the buffered drawing into the bitmap's graphics and must run
                    // before the buffer is disposed.
                    xg.Render();
                }
                // Taken inside the using block, before the helper and its bitmap are disposed.
                result = gh.MemSafeBitmap;
            }
            return result;
        }
    }
    /// <summary>
    /// Custom implementation of DevEx builtin readynow\CheckEdit
    /// editor control in order to overcome DevEx XtraPrinting issues
    /// (see www.supportcenter.devexpress.com/ticket/details/T106765).
    /// </summary>
    class CustomCheckEdit : CheckEdit {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomCheckEdit"/> class.
        /// </summary>
        public CustomCheckEdit() {
        }

        /// <summary>
        /// Initializes the <see cref="CustomCheckEdit"/> class.
        /// </summary>
        static CustomCheckEdit() {
            // Touching the control type also registers the editor, even if the repository item
            // type has not been used yet.
            CustomRepositoryItemCheckEdit.Register();
        }
        /// <summary>
        /// When overridden in a derived class, gets a string value which uniquely identifies the editor's type.
        /// </summary>
        /// <value></value>
        /// <returns> A string which uniquely identifies the editor's type.
        /// </returns>
        ///<remarks>
        /// This property is used, for example, by a <see cref="T:DevExpress.XtraVerticalGrid.VGridControl"/> to obtain 
        /// the types of editors currently being shown, which allows the control to save 
        /// and restore the layout of its Rows.
        ///</remarks>
        public override string EditorTypeName {
            get {
                return CustomRepositoryItemCheckEdit.EditorName;
            }
        }
        /// <summary>
        /// Gets the inplace editor repository item.
        /// </summary>
        /// <value>The Properties.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new CustomRepositoryItemCheckEdit Properties {
            get {
                // The "as" cast gives null when the control holds an item of another type.
                return base.Properties as CustomRepositoryItemCheckEdit;
            }
        }
        /// <summary>
        /// Shows the popup form.
        /// </summary>
        protected virtual void ShowPopupForm() {
            using(Form form = new Form()) {
                form.StartPosition = FormStartPosition.Manual;
                // Places the modal form just under the control, in screen coordinates.
                form.Location = this.PointToScreen(new Point(0, this.Height));
                form.ShowDialog();
            }
        }
    }
}
