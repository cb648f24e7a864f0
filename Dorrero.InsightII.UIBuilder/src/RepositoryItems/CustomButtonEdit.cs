/*
 * A ButtonEdit that reports the custom editor name and exposes its properties as the repository
 * item registered by CustomRepositoryItemButtonEdit.
 */
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace Dorrero.InsightII.UIBuilder.RepositoryItems
{
    internal class CustomButtonEdit : ButtonEdit
    {
        public CustomButtonEdit()
        {

        }

        /// <summary>
        /// Runs once, before the first instance or static use, so the editor name is registered
        /// before any editor is created.
        /// </summary>
        static CustomButtonEdit()
        {
            CustomRepositoryItemButtonEdit.Register();
        }

        public override string EditorTypeName
        {
            get { return CustomRepositoryItemButtonEdit.EditorName; }
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public new CustomRepositoryItemButtonEdit Properties
        {
            // The as cast gives null if the underlying properties object is not the custom type.
            get { return base.Properties as CustomRepositoryItemButtonEdit; }
        }

        protected virtual void ShowPopupForm()
        {
            using (Form popupForm = new Form())
            {
                popupForm.StartPosition = FormStartPosition.Manual;
                // Places the modal form at the control's bottom-left corner in screen coordinates.
                // The using block disposes the form once ShowDialog returns.
                popupForm.Location = this.PointToScreen(new System.Drawing.Point(0, this.Height));
                popupForm.ShowDialog();
            }
        }
    }
}
