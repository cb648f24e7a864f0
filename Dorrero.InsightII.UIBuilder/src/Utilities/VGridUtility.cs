using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.DataClient.ConfigurationBlocks;
using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.UIBuilder.EditorWrappers;
using Dorrero.InsightII.UIBuilder.RepositoryItems;

namespace Dorrero.InsightII.UIBuilder.Utilities
{
    /// <summary>
    /// Builds the vertical grid rows of a parameter view: a category row per group and an editor
    /// row, wrapped, per parameter or action button, with the editor its ADF entry asks for.
    /// </summary>
    internal static class VGridUtility
    {
        /// <summary>
        /// A category row captioned with the group's display name and named by its ID.
        /// </summary>
        public static BaseRow GetCategoryRow(ParameterGroup parameterGroup)
        {
            CategoryRow categoryRow = new CategoryRow(parameterGroup.DisplayName);
            categoryRow.Name = parameterGroup.ParameterGroupID;
            return categoryRow;
        }

        public static BaseRow GetCategoryRow(ActionButtonGroup actionButtonGroup)
        {
            CategoryRow categoryRow = new CategoryRow(actionButtonGroup.DisplayName);
            categoryRow.Name = actionButtonGroup.ID;
            return categoryRow;
        }

        /// <summary>
        /// An editor row named by the parameter ID. A text box on a numeric parameter checks the
        /// typed number against its range; a numeric text box is a spin edit.
        /// </summary>
        public static BaseEditRowWrapper GetEditorRow(Parameter parameter)
        {
            EditorRow editorRow = new EditorRow(parameter.ParameterID);
            switch (parameter.EditorType)
            {
                case ParamEditorType.ComboBox:
                    editorRow.Properties.RowEdit = new RepositoryItemComboBox();
                    return new ComboEditorRowWrapper(editorRow, parameter);
                case ParamEditorType.CheckBox:
                    editorRow.Properties.RowEdit = new CustomRepositoryItemCheckEdit();
                    return new CheckEditRowWrapper(editorRow, parameter);
                case ParamEditorType.RadioGroup:
                    editorRow.Properties.RowEdit = GetRadioGroupItem(parameter);
                    return new RadioGroupEditorRowWrapper(editorRow, parameter);
                case ParamEditorType.Slider:
                    editorRow.Properties.RowEdit = new CustomRepositoryItemZoomTrackBar();
                    return new SliderEditorWrapper(editorRow, parameter);
                case ParamEditorType.SliderWithTextBox:
                case ParamEditorType.SliderWithReadOnlyTextBox:
                    MultiEditorRow multiEditorRow = new MultiEditorRow();
                    multiEditorRow.Name = parameter.ParameterID;
                    return new SliderTextBoxEditorWrapper(multiEditorRow, parameter,
                        parameter.EditorType == ParamEditorType.SliderWithReadOnlyTextBox);
                case ParamEditorType.NumericTextBox:
                    editorRow.Properties.RowEdit = new RepositoryItemSpinEdit();
                    return new SpinEditRowWrapper(editorRow, parameter);
                default:
                    editorRow.Properties.RowEdit = new RepositoryItemTextEdit();
                    if (parameter.Constraint is ParameterNumericRangeConstraint)
                        return new IntTextEditorRowWrapper(editorRow, parameter);
                    return new TextEditorRowWrapper(editorRow, parameter);
            }
        }

        /// <summary>
        /// A button row captioned with the button's display name; the cell shows its caption.
        /// </summary>
        public static BaseEditRowWrapper GetEditorRow(ActionButton actionButton)
        {
            EditorRow editorRow = new EditorRow();
            editorRow.Name = actionButton.DisplayName;
            editorRow.Properties.RowEdit = new CustomRepositoryItemButtonEdit();
            editorRow.Properties.Value = actionButton.Caption;
            return new ButtonEditRowWrapper(editorRow, actionButton);
        }

        /// <summary>
        /// One radio item per enum literal; a boolean without literals gets False (0) and True (1).
        /// </summary>
        private static RepositoryItemRadioGroup GetRadioGroupItem(Parameter parameter)
        {
            RepositoryItemRadioGroup radioGroupItem = new CustomRepositoryItemRadioGroup();
            EnumParamConstraint constraint = parameter.Constraint as EnumParamConstraint;
            if (constraint != null)
            {
                foreach (EnumLiteral literal in constraint.EnumCollection)
                    radioGroupItem.Items.Add(new RadioGroupItem(literal.LiteralValue, literal.DisplayString));
            }
            else
            {
                radioGroupItem.Items.Add(new RadioGroupItem(0, Boolean.FalseString));
                radioGroupItem.Items.Add(new RadioGroupItem(1, Boolean.TrueString));
            }
            return radioGroupItem;
        }
    }
}
