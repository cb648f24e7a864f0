/*
 * Binds a vertical-grid radio group row to a parameter whose value selects one of the group's
 * items. The item values are copied once, as Int64, into _listRadioGroupIntegerItems. Both the
 * constructor and ChnageValueIndex show a parameter value only when it matches one of those items.
 * A user's selection flows from RowEdit_EditValueChanged into the parameter and out as dirty and
 * relation notifications. Index updates come back through OnIndexValueChanged, on the UI thread
 * when SYNC_INVOKER requires it.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.DataClient.ParamDefinition;
using DevExpress.XtraEditors.Repository;

namespace Dorrero.InsightII.UIBuilder.EditorWrappers
{
    internal class RadioGroupEditorRowWrapper : BaseEditRowWrapper
    {
        private BaseRow _baseRow;
        /// <summary>
        /// Holds boxed Int64 values. Contains compares boxed objects with Equals, so a lookup value
        /// must also be boxed as Int64: a boxed int 1 does not equal a boxed long 1.
        /// </summary>
        List<Object> _listRadioGroupIntegerItems = new List<object>();
        EventHandler _rowEdit_ValueChanged;

        public RadioGroupEditorRowWrapper(EditorRow editorRow, Parameter parameter)
            : base(parameter)
        {
            _baseRow = editorRow;
            _baseRow.Properties.Caption = BuildCaptionString();
            foreach (DevExpress.XtraEditors.Controls.RadioGroupItem radioGroupItem
                in (editorRow.Properties.RowEdit as RepositoryItemRadioGroup).Items)
            {
                _listRadioGroupIntegerItems.Add(Convert.ToInt64(radioGroupItem.Value));
            }
            if (parameter.Value != null)
            {
                Object value = Convert.ToInt64(parameter.Value);
                // A value with no matching item, such as 7 against items 0, 1 and 2, leaves the
                // row unset.
                if (_listRadioGroupIntegerItems.Contains(value))
                {
                    _baseRow.Properties.Value = value;
                }
            }
            _rowEdit_ValueChanged = new EventHandler(RowEdit_EditValueChanged);
            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
            _baseRow.Properties.ReadOnly = _isPermanentReadOnly;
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
            // A read offline would have happened
            if (_parameter.Value == null)
                return;
            // As in the constructor, the value comes from the parameter rather than newValue. It
            // is shown with the handler detached, so the update is not written back or marked
            // dirty.
            Object value = Convert.ToInt64(_parameter.Value);
            if (_listRadioGroupIntegerItems.Contains(value))
            {
                if (_baseRow.Properties.RowEdit != null)
                {
                    _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;
                    _parameter.DisplayErrorStateIfExisting = false;
                    _baseRow.Properties.Value = value;
                    _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
                }
            }
        }

        protected override void SetDefaultValues()
        {
            _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;
            // A null value leaves no item selected.
            _baseRow.Properties.Value = null;
            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
        }

        protected override void Parameter_OnUnitSystemValueToggle(object sender, EventArgs e)
        {
            // Does not have any unit handling.
            // Not required to do anything
        }

        void RowEdit_EditValueChanged(object sender, EventArgs e)
        {
            _baseRow.Grid.PostEditor();
            UnSubscribeIndex();
            // After PostEditor, the row's value is stored as the item holds it, without the Int64
            // conversion used for matching.
            _parameter.Value = _baseRow.Properties.Value;
            SubscribeIndex();
            SignalDirtyAppearance();
            NotifyEditorValueDirty();

            if (IsMappedWithEditorRelation)
            {
                // Convert.ToBoolean maps a nonzero item value to true and zero to false, so items
                // 0, 1 and 2 give false, true and true.
                NotifyBooleanStateChange(new BooleanEditorEventArgs(
                _parameter, Convert.ToBoolean(_parameter.Value)));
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
