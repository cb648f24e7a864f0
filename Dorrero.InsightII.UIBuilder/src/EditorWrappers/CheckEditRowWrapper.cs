/*
 * Binds a vertical-grid check box row to a Parameter and converts its value to a bool in both
 * directions. User clicks flow from RowEdit_EditValueChanged into the parameter and then out as
 * dirty and relation notifications. Index updates flow back through OnIndexValueChanged into
 * ChnageValueIndex, marshalled to the UI thread when SYNC_INVOKER requires it. Each programmatic
 * write to the row detaches the stored handler first, so the write is not taken for a user edit.
 */
using System;
using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.DataClient.ParamDefinition;

namespace Dorrero.InsightII.UIBuilder.EditorWrappers
{
    internal class CheckEditRowWrapper : BaseEditRowWrapper
    {
        private EditorRow _baseRow;
        /// <summary>
        /// Kept in a field so the same delegate added in the constructor can be removed and
        /// re-added around programmatic writes and removed again on Dispose.
        /// </summary>
        EventHandler _rowEdit_ValueChanged;
        
        public CheckEditRowWrapper(EditorRow editorRow,
            Parameter parameter) : base(parameter)
        {
            _baseRow = editorRow;
            _baseRow.Properties.Caption = BuildCaptionString();
            if (parameter.Value != null)
            {
                _baseRow.Properties.Value = Convert.ToBoolean(parameter.Value);
            }
            _rowEdit_ValueChanged = new EventHandler(RowEdit_EditValueChanged);
            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
            _baseRow.Properties.ReadOnly = _isPermanentReadOnly;
            // Recorded before any error appearance is applied, so it holds the row's own
            // background colour.
            _defaultRowColor = _baseRow.Appearance.BackColor;
            if (_parameter.HasErrorState)
                SetErrorAppearance();
        }

        public override DevExpress.XtraVerticalGrid.Rows.BaseRow GetBaseEditorRow()
        {
            return _baseRow;
        }

        public override void OnIndexValueChanged(string indexName, byte indexID, ushort objectID, object newValue)
        {
            if (UIBuilderConstants.SYNC_INVOKER != null && UIBuilderConstants.SYNC_INVOKER.InvokeRequired)
            {
                // BeginInvoke queues the update and returns at once; when no invoker is set or the
                // caller is already on its thread, the update runs synchronously instead.
                UIBuilderConstants.SYNC_INVOKER.BeginInvoke((System.Windows.Forms.MethodInvoker)(() =>
                {
                    ChnageValueIndex(indexName, indexID, indexID, newValue);
                }), null);
            }
            else
            {
                ChnageValueIndex(indexName, indexID, indexID, newValue);
            }
        }

        void ChnageValueIndex(string indexName, byte indexID, ushort objectID, object newValue)
        {
            if (_baseRow.Properties.RowEdit != null)
            {
                // The row value is set with the handler detached, so the update is not written
                // back to the parameter or marked dirty. The value comes from the parameter rather
                // than newValue, and a null value converts to false.
                _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;
                _parameter.DisplayErrorStateIfExisting = false;
                _baseRow.Properties.Value = Convert.ToBoolean(_parameter.Value);
                _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
            }
        }

        protected override void Parameter_OnUnitSystemValueToggle(object sender, EventArgs e)
        {
            // Does not have any unit handling.
            // Not required to do anything
        }

        protected override void SetDefaultValues()
        {
            _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;
            _baseRow.Properties.Value = false;
            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
        }

        void RowEdit_EditValueChanged(object sender, EventArgs e)
        {
            // Commits the check box state to the row before the parameter is written.
            _baseRow.Grid.PostEditor();
            UnSubscribeIndex();
            Boolean value = Convert.ToBoolean(
                (sender as DevExpress.XtraEditors.CheckEdit).Checked);
            _parameter.Value = value;
            SubscribeIndex();
            SignalDirtyAppearance();
            NotifyEditorValueDirty();
            // Listeners of the editor relation receive the new checked state in
            // BooleanEditorEventArgs.
            if (IsMappedWithEditorRelation)
            {
                NotifyBooleanStateChange(new BooleanEditorEventArgs(
                _parameter, value));
            }
            if (IsExtraDisplayShown)
            {
                NotifyShowExtraDisplay();
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (_baseRow.Properties.RowEdit != null)
                    _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;
            }
        }
    }
}
