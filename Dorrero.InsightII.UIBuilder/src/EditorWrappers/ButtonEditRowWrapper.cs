/*
 * Binds a grid row to an action button: clicking the row's editor runs the button's action and
 * reports the outcome in a message box. The row caption comes from the button's display name. The
 * row's starting back color is stored for the base wrapper's appearance handling.
 */
using System;
using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.DataClient.ParamDefinition;
using System.Windows.Forms;
using Dorrero.InsightII.DataClient;
using Dorrero.Resources;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.UIBuilder.EditorWrappers
{
    class ButtonEditRowWrapper : BaseEditRowWrapper
    {
        private DevExpress.XtraVerticalGrid.Rows.EditorRow _baseRow;
        private EventHandler _rowEdit_ValueChanged;

        public ButtonEditRowWrapper(EditorRow editorRow, ActionButton actionButton)
            : base(actionButton)
        {
            _baseRow = editorRow;

            _baseRow.Properties.Caption = actionButton.DisplayName;

            _baseRow.Properties.RowEdit.Click += new EventHandler(RowEdit_Click);

            // Captured after the caption and click handler are set, so it is the row's plain back
            // color before any error or dirty styling.
            _defaultRowColor = _baseRow.Appearance.BackColor;
        }

        void RowEdit_Click(object sender, EventArgs e)
        {
            // Only ActionCommandFailedException is caught and shown as an error box, using the
            // exception's message. Any other exception from the action leaves this handler. The
            // success box appears only when ExecuteAction returns normally.
            try
            {
                _actionButton.ExecuteAction();
                // The success text fills the resource format with the button's Caption, while the
                // row caption uses DisplayName.
                MessageBox.Show(string.Format(CommonAppResources.ACTION_BUTTON_EXECUTION_SUCCESS, _actionButton.Caption), AppResources.INSIGHT_II, MessageBoxButtons.OK);

            }
            catch (ActionCommandFailedException ex)
            {
                MessageBox.Show(ex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public override BaseRow GetBaseEditorRow()
        {
            return _baseRow;
        }

        public override void OnIndexValueChanged(string indexName, byte indexID, ushort objectID, Object newValue)
        {

        }

        private void ChnageValueIndex(string indexName, byte indexID, ushort objectID, Object newValue)
        {

        }

        protected override void Parameter_OnUnitSystemValueToggle(object sender, EventArgs e)
        {

        }

        protected override void SetDefaultValues()
        {
            _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;

            // The row's default value is false.
            _baseRow.Properties.Value = false;

            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
        }

        private void RowEdit_EditValueChanged(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool isDisposing)
        {

        }
    }

}
