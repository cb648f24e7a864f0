namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Form type enumerated values for optionally supported data editors
    /// </summary>
    public enum ParamEditorType
    {
        /// <summary>
        /// Order sets each editor's number, so add new editors at the end.
        /// </summary>
        TextBox,
        
        ComboBox,
        
        CheckBox,
        
        RadioGroup,
        
        Slider,
        
        SliderWithTextBox,
        
        SliderWithReadOnlyTextBox,
        
        NumericTextBox,

        StaticText,

        // Spellings used by callers (ADF editor names).
        STRING_EDITOR = TextBox,
        HEX_STRING_EDITOR = TextBox,
        COMBOBOX_EDITOR = ComboBox,
        CHOICE_EDITOR = RadioGroup,
        CHECKBOX_EDITOR = CheckBox,
        AnalogText = StaticText
    }
}
