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
    class CustomRepositoryItemRadioGroup : RepositoryItemRadioGroup {
     
        // The custom editor Decorator requires an editor name which is unique within all registered editors.
        // We declared a constant for our control's name and use it within the Decorator class and within the 
        // registration code: 
        internal const string EditorName = "CustomRadioGroup";
        
        //Before a new editor can be used, it's Decorator and RepositoryItemDecorator components should
        //be registered via the EditorRegistrationInfo class. This can be accomplished in the RepositoryItemDecorator's 
        //static constructor. You can call the Register method there for this
        static CustomRepositoryItemRadioGroup() {
            // The type initializer registers the editor before any instance is built, so the
            // editor name resolves as soon as the type is touched.
            Register();
        }

        public CustomRepositoryItemRadioGroup() {
        }

        /// <summary>
        /// Registers the editor name.
        /// </summary>
        public static void Register() {
            // Register is called from the static constructors of both this item and
            // CustomRadioGroup, so it can run more than once; each call adds another entry under
            // the same name.
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(EditorName, typeof(CustomRadioGroup),
               typeof(CustomRepositoryItemRadioGroup), typeof(RadioGroupViewInfo),
               new RadioGroupPainter(), true, null,
               typeof(RadioGroupAccessible)));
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
        /// Creates the repository item.
        /// </summary>
        /// <returns></returns>
        protected override RepositoryItem CreateRepositoryItem() {
            // Returns this subclass so that copies made by the grid keep the custom print
            // behaviour.
            return new CustomRepositoryItemRadioGroup();
        }
        /// <summary>
        /// Gets the brick.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <returns></returns>
        public override IVisualBrick GetBrick(PrintCellHelperInfo info) {
            // The print view info is laid out for the print cell and then given the cell's value,
            // so the image shows the printed row's choice and not the live editor's state.
            RadioGroupViewInfo radioItemVi = PreparePrintViewInfo(info) as RadioGroupViewInfo;
            radioItemVi.EditValue = info.EditValue;
            ImageBrick imageBrick = new ImageBrick();
            // AutoSize lets the brick take the bitmap's own size inside the cell rectangle.
            imageBrick.SizeMode = ImageSizeMode.AutoSize;
            imageBrick.Rect = info.Rectangle;
            imageBrick.Image = GetBrickImage(radioItemVi, info);
            return imageBrick;
        }
        /// <summary>
        /// Gets the brick image.
        /// </summary>
        /// <param name="itemVi">The item vi.</param>
        /// <param name="info">The info.</param>
        /// <returns></returns>
        protected Bitmap GetBrickImage(RadioGroupViewInfo itemVi, PrintCellHelperInfo info) {
            // The size is read before Bounds is moved to the origin below, so the bitmap matches
            // the laid-out editor.
            Rectangle viewInfoBounds = itemVi.Bounds;
            Bitmap result;
            using (BitmapGraphicsHelper gh = new BitmapGraphicsHelper(viewInfoBounds.Width, itemVi.Bounds.Height)) {
                // The bounds are reset to the bitmap origin so the drawing lands inside the bitmap
                // and not at the grid offset.
                itemVi.Bounds = new Rectangle(Point.Empty, gh.Bitmap.Size);
                itemVi.CalcViewInfo(gh.Graphics);
                RadioGroupPainter painter = new RadioGroupPainter();
                Rectangle actualBounds = new Rectangle(Point.Empty, gh.Bitmap.Size);
                using (XtraBufferedGraphics xg = XtraBufferedGraphicsManager.Current.Allocate(gh.Graphics, actualBounds)) {
                    using (GraphicsCache gcache = new GraphicsCache(xg.Graphics)) {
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
    /// Custom implementation of DevEx builtin readynow\RadioGroup
    /// editor control in order to overcome DevEx XtraPrinting issues
    /// (see www.supportcenter.devexpress.com/ticket/details/T106765).
    /// </summary>
    class CustomRadioGroup : RadioGroup {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomRadioGroup"/> class.
        /// </summary>
        public CustomRadioGroup() {
        }

        /// <summary>
        /// Initializes the <see cref="CustomRadioGroup"/> class.
        /// </summary>
        static CustomRadioGroup() {
            // Touching the control type also registers the editor, even if the repository item
            // type has not been used yet.
            CustomRepositoryItemRadioGroup.Register();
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
                return CustomRepositoryItemRadioGroup.EditorName;
            }
        }
        /// <summary>
        /// Gets the inplace editor repository item.
        /// </summary>
        /// <value>The Properties.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new CustomRepositoryItemRadioGroup Properties {
            get {
                // The "as" cast gives null when the control holds an item of another type.
                return base.Properties as CustomRepositoryItemRadioGroup;
            }
        }
        /// <summary>
        /// Shows the popup form.
        /// </summary>
        protected virtual void ShowPopupForm() {
            // The form is shown modally and is disposed when the dialog closes.
            using(Form form= new Form()) {
                form.StartPosition = FormStartPosition.Manual;
                // Places the form just under the control, in screen coordinates.
                form.Location = this.PointToScreen(new Point(0, this.Height));
                form.ShowDialog();
            }
        }
    }
}
