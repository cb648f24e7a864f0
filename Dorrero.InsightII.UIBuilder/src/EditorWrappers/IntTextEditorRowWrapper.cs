/*
 * Binds a vertical-grid text row to an integer parameter and keeps the typed number inside the
 * parameter's range, held as floats. The constructor fetches that range from
 * IntegerParameterUtility.GetFloatRange, and the unit toggle fetches it again because the limits
 * follow the unit system. User input reaches the parameter only through the Validating handler,
 * which rejects empty, non-numeric and out-of-range text. Index updates copy the parameter's value
 * straight back to the row.
 */
using System;
using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.Interfaces;
using DevExpress.XtraEditors.Repository;
using Dorrero.InsightII.DataClient.ParamDefinition;
using System.ComponentModel;
using Dorrero.InsightII.UIBuilder.Utilities;

namespace Dorrero.InsightII.UIBuilder.EditorWrappers
{
    internal class IntTextEditorRowWrapper : BaseEditRowWrapper
    {
        EditorRow _baseRow;
        RepositoryItemTextEdit _textEditRepItem;

        /// <summary>
        /// Inclusive limits that TextEditRepItem_Validating reads; the factor returned with them is
        /// not used here.
        /// </summary>
        float _intParameterMin;
        float _intParameterMax;

        public IntTextEditorRowWrapper(EditorRow editorRow,
            Parameter parameter)
            : base(parameter)
        {
            _baseRow = editorRow;
            // The row's editor must be a RepositoryItemTextEdit; otherwise the cast yields null
            // and the next line throws.
            _textEditRepItem = editorRow.Properties.RowEdit as RepositoryItemTextEdit;
            _textEditRepItem.AllowFocused = true;
            // Pressing Enter runs validation, so a value can be committed without leaving the
            // cell.
            _textEditRepItem.ValidateOnEnterKey = true;
            _textEditRepItem.NullValuePromptShowForEmptyValue = true;
            _textEditRepItem.Validating += new CancelEventHandler(TextEditRepItem_Validating);
            float? factorValue = null;
            IntegerParameterUtility.GetFloatRange(_parameter, out _intParameterMin, out _intParameterMax, out factorValue);
            _baseRow.Properties.Caption = BuildCaptionString();
            if (parameter.Value != null)
                _baseRow.Properties.Value = parameter.Value;
            _baseRow.Properties.ReadOnly = _isPermanentReadOnly;
            _defaultRowColor = _baseRow.Appearance.BackColor;
            if (_parameter.HasErrorState)
                SetErrorAppearance();
        }

        public override DevExpress.XtraVerticalGrid.Rows.BaseRow GetBaseEditorRow()
        {
            return _baseRow;
        }

        /// <summary>
        /// Runs on the calling thread with no marshalling and ignores newValue; when the parameter
        /// holds no value, the row keeps what it already shows.
        /// </summary>
        public override void OnIndexValueChanged(string indexName, byte indexID, ushort objectID, object newValue)
        {
            // A read offline would have happened
            if (_parameter.Value != null)
            {
                _parameter.DisplayErrorStateIfExisting = false;
                _baseRow.Properties.Value = _parameter.Value;
            }
        }

        protected override void SetDefaultValues()
        {
            _baseRow.Properties.Value = String.Empty;
        }

        protected override void Parameter_OnUnitSystemValueToggle(object sender, EventArgs e)
        {
            _baseRow.Properties.Caption = BuildCaptionString();
            float? factorValue = null;
            IntegerParameterUtility.GetFloatRange(_parameter, out _intParameterMin, out _intParameterMax, out factorValue);
            _baseRow.Properties.Value = _parameter.Value;
        }

        void TextEditRepItem_Validating(object sender, CancelEventArgs e)
        {
            DevExpress.XtraEditors.TextEdit textEdit = sender as DevExpress.XtraEditors.TextEdit;
            String strLength = textEdit.Text;
            // Bounds are inclusive. With a range of 0 to 100, "100" is stored, while "100.5",
            // "abc" or an empty box set Cancel and leave the parameter unchanged.
            if (!String.IsNullOrEmpty(strLength))
            {
                float value = 0;
                // float.TryParse follows the current culture's number format.
                if (float.TryParse(strLength, out value))
                {
                    // The typed value is range checked and stored as typed; the parameter rounds it
                    // to the index's whole-number type after scaling and unit conversion.
                    if (value < _intParameterMin || value > _intParameterMax)
                    {
                        e.Cancel = true;
                        return;
                    }

                    UnSubscribeIndex();
                    _parameter.Value = value;
                    SubscribeIndex();

                    SignalDirtyAppearance();
                    NotifyEditorValueDirty();
                    if (IsExtraDisplayShown)
                    {
                        NotifyShowExtraDisplay();
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // A fresh delegate still removes the one added in the constructor, because
                // delegates compare equal by target and method.
                _textEditRepItem.Validating -= new CancelEventHandler(TextEditRepItem_Validating);
            }
        }

    }
}
