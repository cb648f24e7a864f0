using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.UIBuilder.Utilities;
using System.ComponentModel;
using System.Windows.Forms;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.UIBuilder.EditorWrappers
{
    /// <summary>
    /// This is a general purpose editor which should be able to be
    /// used for any StringParameterConstraint or for the main edit
    /// field when an index is of type DateTime. It provides validation
    /// of text input.
    /// </summary>
    class TextEditorRowWrapper : BaseEditRowWrapper
    {
        private EditorRow _baseRow;
        private RepositoryItemTextEdit _textEditRepItem;
        /// <summary>
        /// Filled only when the constraint is an EnumParamConstraint; keys are the literal values,
        /// so a repeated literal or display string keeps the last entry seen.
        /// </summary>
        private Dictionary<int, string> _mapBaseIndexValueToStringValue = new Dictionary<int, string>();
        /// <summary>
        /// Reverse of the map above, keyed by display string.
        /// </summary>
        private Dictionary<string, int> _mapStringValToBaseIndexValue = new Dictionary<string, int>();

        /// <summary>
        /// The general constructor. Additional initialisation will be performed
        /// by the derived classes.
        /// </summary>
        /// <param name="editorRow">The base row of the editor</param>
        /// <param name="parameter">The parameter for which the editor was created</param>
        public TextEditorRowWrapper(EditorRow editorRow, Parameter parameter)
            : base(parameter)
        {
            _baseRow = editorRow;
            _textEditRepItem = editorRow.Properties.RowEdit as RepositoryItemTextEdit;

            // A max length of zero means the constraint is not a ParameterStringConstraint, so the
            // editor keeps its own MaxLength.
            if (StringParameterUtility.GetStringMaxLength(parameter) > 0)
            {
                _textEditRepItem.MaxLength = StringParameterUtility.GetStringMaxLength(parameter);
            }

            _textEditRepItem.ValidateOnEnterKey = true; 
            _textEditRepItem.NullValuePromptShowForEmptyValue = true;
            // Validating writes the typed text into the parameter; cancelling it keeps the editor
            // open with the rejected text.
            _textEditRepItem.Validating += new CancelEventHandler(TextEditRepItem_Validating);
            _baseRow.Properties.Caption = BuildCaptionString();
            // A null parameter value shows "?" so the row never appears blank before the first
            // read.
            _baseRow.Properties.Value = parameter.Value ?? (object)"?";
            _baseRow.Properties.ReadOnly = _isPermanentReadOnly;

            // Saved before any error appearance is applied, so the row can later go back to its
            // normal colour.
            _defaultRowColor = _baseRow.Appearance.BackColor;
            
            if (_parameter.HasErrorState)
            {
                SetErrorAppearance();
            }

            //This probably will never happen, but we need the mapping between the base index
            //value and the string enumeration value so we can convert the base index value to
            //the enum string.
            if (parameter.Constraint is EnumParamConstraint)
            {
                foreach (EnumLiteral rec in ((EnumParamConstraint)parameter.Constraint).EnumCollection)
                {
                    _mapBaseIndexValueToStringValue[rec.LiteralValue] = rec.DisplayString;
                    _mapStringValToBaseIndexValue[rec.DisplayString] = rec.LiteralValue;
                }
            }

            // Only for a dynamic index with an enum constraint and a known literal is the shown
            // value swapped for the display string. Int32.Parse throws if the value text is not an
            // integer.
            if (!(_parameter.IndexReference.IsDynamic && parameter.Value != null && parameter.Constraint is EnumParamConstraint &&
                   _mapBaseIndexValueToStringValue.ContainsKey(Int32.Parse(_parameter.Value.ToString()))))
            {
                return;
            }

            _baseRow.Properties.Value = _mapBaseIndexValueToStringValue[Int32.Parse(_parameter.Value.ToString())];
        }

        /// <summary>
        /// Validates the text edited. Checks empty value or length of
        /// text edited.
        /// </summary>
        /// <param name="sender">The senders instance</param>
        /// <param name="e">The cancel event</param>
        private void TextEditRepItem_Validating(Object sender, CancelEventArgs e)
        {
            TextEdit textEdit = sender as TextEdit;
            string textEntry = textEdit.Text;
            int textEntryLength = textEntry.Length;

            // For time indexes the length rule counts decoded bytes, not typed characters.
            if (_parameter.IndexReference.IndexDataType == DataTypeDefinition.InsightTime)
            {
                string untranslatedString = textEntry;
                //www.stackoverflow.com/questions/2003662/how-to-remove-a-character-from-a-string-in-c
                StringBuilder sb = new StringBuilder(untranslatedString);
                // Dashes are only separators; removing them leaves the hex digits, so "12-34" is
                // read as "1234".
                sb.Replace("-", "");
                string partialTranslateString = sb.ToString();
                // Pads with NUL characters up to two hex digits per byte of the index before
                // decoding, so a shorter entry is refused.
                while (partialTranslateString.Length < _parameter.IndexReference.Length * 2)
                {
                    partialTranslateString += "\0";
                }

                int offset;
                // A non-zero offset means some characters were not valid hex, and the entry is
                // rejected.
                byte[] byteTranslatedString = HexEncoding.GetBytes(partialTranslateString, out offset);
                if (offset != 0)
                {
                    e.Cancel = true; //invalid value
                    return;
                }
                else
                {
                    // For example, "1234" decodes to two bytes, so two is checked against the
                    // index length instead of four.
                    textEntryLength = byteTranslatedString.Length;
                }
            }

            // Empty text is always rejected, even when the index length would allow it.
            if (string.IsNullOrEmpty(textEntry) || textEntryLength > _parameter.IndexReference.Length)
            {
                e.Cancel = true;
                return;
            }

            // Parameter::set_Value() may throw an exception here if there is no Value
            // property defined
            //The validating check will fail if this exception is thrown.
            // We need to allow this.
            UnSubscribeIndex();
            _parameter.Value = textEntry;
            SubscribeIndex();
            SignalDirtyAppearance();
            NotifyEditorValueDirty();

            if (!IsExtraDisplayShown)
            {
                return;
            }
            
            NotifyShowExtraDisplay();

        }

        /// <summary>
        /// Sets the default values of the editor
        /// </summary>
        protected override void SetDefaultValues()
        {
            _baseRow.Properties.Value = string.Empty;
        }

        /// <summary>
        /// Event handler for Unit system change to metric or imperial outside
        /// of the editors context. Reassembles and reassigns the editors caption.
        /// </summary>
        /// <param name="sender">the instance of the sender</param>
        /// <param name="e">the event arguments</param>
        protected override void Parameter_OnUnitSystemValueToggle(object sender, EventArgs e)
        {
            _baseRow.Properties.Caption = BuildCaptionString();
        }

        /// <summary>
        /// Handles an external change of an index value.
        /// Assigns text representation of its value to the editor row/
        /// </summary>
        /// <param name="indexName"></param>
        /// <param name="indexID"></param>
        /// <param name="objectID"></param>
        /// <param name="newValue"></param>
        public override void OnIndexValueChanged(string indexName, byte indexID, UInt16 objectID, object newValue)
        {
            // Converts a numeric enum value back to its display string. Int32.Parse throws if the
            // value is not an integer.
            if (_parameter.Constraint is EnumParamConstraint && _parameter.Value != null && _mapBaseIndexValueToStringValue.ContainsKey(Int32.Parse(_parameter.Value.ToString())))
            {
                _baseRow.Properties.Value = _mapBaseIndexValueToStringValue[Int32.Parse(_parameter.Value.ToString())];
            }
            else
            {
                _baseRow.Properties.Value = _parameter.Value ?? (object)string.Empty;
            }

            // An external value replaces the user's entry, so any error shown for it is hidden.
            _parameter.DisplayErrorStateIfExisting = false;
        }

        /// <summary>
        /// Returns the base editor row of the editor for dynamic layout dialogs where
        /// the editors need to be rebuilt on external change events or internal editor value
        /// changes.
        /// </summary>
        /// <returns></returns>
        public override BaseRow GetBaseEditorRow()
        {
            return _baseRow;
        }

        protected override void Dispose(bool isDisposing)
        {
            if(isDisposing)
            {
                // Detaches the handler attached in the constructor, so the shared repository item
                // no longer calls back into this wrapper.
                _textEditRepItem.Validating -= new CancelEventHandler(TextEditRepItem_Validating);
            }
        }
    }
}
