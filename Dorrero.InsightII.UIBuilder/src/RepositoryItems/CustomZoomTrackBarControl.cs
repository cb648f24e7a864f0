/*
 * A zoom track bar control that reports the custom editor name and exposes its properties as
 * CustomRepositoryItemZoomTrackBar. It registers that editor from its static constructor.
 */
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace Dorrero.InsightII.UIBuilder.RepositoryItems
{
    class CustomZoomTrackBarControl : ZoomTrackBarControl
    {
        public CustomZoomTrackBarControl()
        {
        }

        static CustomZoomTrackBarControl()
        {
            CustomRepositoryItemZoomTrackBar.Register();
        }

        public override string EditorTypeName
        {
            get { return CustomRepositoryItemZoomTrackBar.EditorName; }
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public new CustomRepositoryItemZoomTrackBar Properties
        {
            // Null if the underlying properties object is some other repository item type.
            get { return base.Properties as CustomRepositoryItemZoomTrackBar; }
        }

        protected virtual void ShowPopupForm()
        {
            using (Form popupForm = new Form())
            {
                popupForm.StartPosition = FormStartPosition.Manual;
                // The empty modal form opens just below the control and is disposed after it
                // closes.
                popupForm.Location = this.PointToScreen(new System.Drawing.Point(0, this.Height));
                popupForm.ShowDialog();
            }
        }
    }
}
