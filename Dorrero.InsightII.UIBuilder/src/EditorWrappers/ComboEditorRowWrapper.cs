/*
 * Shows an enum parameter as a combo box row, translating in both directions between the
 * parameter's integer literal values and their display strings. The constructor fills two
 * dictionaries from the enum constraint, loads the combo items, and shows the current value if it
 * matches a literal. User picks go through RowEdit_EditValueChanged, which maps the chosen text
 * back to an integer, writes the parameter, and raises dirty, boolean-state and extra-display
 * notifications. Index changes flow the other way through OnIndexValueChanged, with the
 * value-changed handler detached while the row is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraEditors.Repository;
using Dorrero.InsightII.DataClient.ParamDefinition;
using System.Windows.Forms;

namespace Dorrero.InsightII.UIBuilder.EditorWrappers
{
    /// <summary>
    /// Wrapper class for Combo box editors in UI definitions.
    /// </summary>
    class ComboEditorRowWrapper : BaseEditRowWrapper
    {
        private DevExpress.XtraVerticalGrid.Rows.BaseRow _baseRow;
        private EventHandler _rowEdit_ValueChanged;
        /// <summary>
        /// Keyed by literal value. If a value repeats, the last display string wins, so only that
        /// string is offered in the combo.
        /// </summary>
        private Dictionary<int, string> _mapBaseIndexValueToStringValue = new Dictionary<int, string>();
        private Dictionary<string, int> _mapStringValToBaseIndexValue = new Dictionary<string, int>();

        public ComboEditorRowWrapper(EditorRow editorRow, Parameter parameter)
            : base(parameter)
        {
            _baseRow = editorRow;

            _baseRow.Properties.Caption = BuildCaptionString();

            // The constraint must be an EnumParamConstraint; any other type leaves constraint
            // null, and the loop throws.
            EnumParamConstraint constraint = parameter.Constraint as EnumParamConstraint;
            foreach (EnumLiteral literal in constraint.EnumCollection)
            {
                _mapBaseIndexValueToStringValue[literal.LiteralValue] = literal.DisplayString;
                _mapStringValToBaseIndexValue[literal.DisplayString] = literal.LiteralValue;
            }

            RepositoryItemComboBox comboBoxEdit = _baseRow.Properties.RowEdit as RepositoryItemComboBox;
            comboBoxEdit.Items.AddRange(_mapBaseIndexValueToStringValue.Values.ToArray<string>());

            // If there is a default value for the parameter, load it up.
            if (parameter.Value != null && _mapBaseIndexValueToStringValue.ContainsKey(Convert.ToInt32(parameter.Value)))
            {
                // Example: a Value of 2 with a literal 2 shown as "High" puts "High" in the row. A
                // value with no literal leaves the row's value unset.
                _baseRow.Properties.Value = _mapBaseIndexValueToStringValue[Convert.ToInt32(parameter.Value)];
            }

            _rowEdit_ValueChanged = new EventHandler(RowEdit_EditValueChanged);
            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;

            _baseRow.Properties.ReadOnly = _isPermanentReadOnly;

            _defaultRowColor = _baseRow.Appearance.BackColor;
            if (_parameter.HasErrorState)
                SetErrorAppearance();
        }

        public override BaseRow GetBaseEditorRow()
        {
            return _baseRow;
        }

        public override void OnIndexValueChanged(string indexName, byte indexID, ushort objectID, Object newValue)
        {
            // Detached so that writing the row value here is not handled as a user pick that would
            // write back to the parameter.
            _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;

            // A null parameter value, or one with no matching literal, leaves the shown value and
            // error display unchanged.
            if (_parameter.Value != null && _mapBaseIndexValueToStringValue.ContainsKey(Convert.ToInt32(_parameter.Value)))
            {
                _parameter.DisplayErrorStateIfExisting = false;
                _baseRow.Properties.Value = _mapBaseIndexValueToStringValue[Convert.ToInt32(_parameter.Value)];
            }

            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
        }

        protected override void SetDefaultValues()
        {
            _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;

            _baseRow.Properties.Value = null;

            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
        }

        protected override void Parameter_OnUnitSystemValueToggle(object sender, EventArgs e)
        {            
        }

        private void RowEdit_EditValueChanged(object sender, EventArgs e)
        {
            //Commit the value update to the grid control.
            _baseRow.Grid.PostEditor();
            UnSubscribeIndex();
            // The shown text must be one of the display strings. Any other text, or a null value,
            // makes this lookup throw.
            _parameter.Value = _mapStringValToBaseIndexValue[_baseRow.Properties.Value.ToString()];
            SubscribeIndex();
            SignalDirtyAppearance();
            NotifyEditorValueDirty();
            if (this.IsMappedWithEditorRelation)
            { 
                // Convert.ToBoolean on the integer gives false only for 0. Example: literal 0
                // sends false, while 1 or 2 sends true.
                NotifyBooleanStateChange(new BooleanEditorEventArgs(this._parameter, Convert.ToBoolean(_parameter.Value)));
            }
            //Are we in a flow where the extra display was required to be shown.
            if (IsExtraDisplayShown)
            {
                NotifyShowExtraDisplay();
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && this._baseRow != null && this._baseRow.Properties.RowEdit != null)
            {
                this._baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;
            }
        }
    }
}
