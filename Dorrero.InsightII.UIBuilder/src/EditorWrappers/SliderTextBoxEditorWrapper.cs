/*
 * Ties one numeric parameter to a grid row with two linked cells, an integer slider and a
 * free-text box, and keeps both cells in step with the parameter. ConstructEditors gets the slider
 * bounds from the parameter's float range. It multiplies the bounds by 10^NumberOfDecimalPlaces
 * and divides them by any extra scaling factor. Parameter_OnUnitSystemValueToggle repeats that
 * work when units are toggled. A slider move runs the inverse transform into the parameter and
 * copies the result into the text cell, while validated text is range-checked in unscaled units,
 * stored, and pushed forward onto the slider. Each time the code sets the slider itself, it
 * detaches the slider's change handler first, so the value is not echoed back into the parameter.
 */
using System;
using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.DataClient.ParamDefinition;
using DevExpress.XtraEditors.Repository;
using System.ComponentModel;
using DevExpress.XtraEditors;
using System.Reflection;
using Dorrero.InsightII.UIBuilder.RepositoryItems;
using Dorrero.InsightII.UIBuilder.Utilities;

namespace Dorrero.InsightII.UIBuilder.EditorWrappers
{
    class SliderTextBoxEditorWrapper: BaseEditRowWrapper
    {
        // Don't show the Scaling Factor on UI, just use internally
        private float? _additionalScalingFactor = null;

        MultiEditorRow _multiEditorRow;
        RepositoryItemZoomTrackBar _repItemZoomTrackBarEdit;
        RepositoryItemTextEdit _repItemTextEdit;
        MultiEditorRowProperties _multiEditorPropTrackBar;
        MultiEditorRowProperties _multiEditorPropText;
        /// <summary>
        /// Parameter range in its own units as returned by GetFloatRange; typed text must lie
        /// within it, bounds inclusive, and the slider bounds are derived from it.
        /// </summary>
        float _intParameterMinForText;
        float _intParameterMaxForText;
        /// <summary>
        /// Integer track bar bounds after the decimal shift and scaling; a 0..5.5 range with two
        /// decimal places gives 0..550.
        /// </summary>
        int _sliderMin;
        int _sliderMax;
        /// <summary>
        /// Power of ten applied to parameter values before they reach the slider; it stays 0 unless
        /// NumberOfDecimalPlaces has a value.
        /// </summary>
        int _offsetManipulateScale;
        bool _isTextBoxReadOnly;
        /// <summary>
        /// The one delegate instance attached to and detached from the slider's EditValueChanged;
        /// it is null until ConstructEditors creates it.
        /// </summary>
        EventHandler _rowEdit_ValueChanged;

        public SliderTextBoxEditorWrapper(MultiEditorRow multiEditorRow, Parameter parameter,
            bool isTextBoxReadOnly)
            : base(parameter)
        {


            multiEditorRow.SeparatorKind = DevExpress.XtraVerticalGrid.Rows.SeparatorKind.ShortEnd;
            multiEditorRow.SeparatorString = string.Empty;


            // The row and the read-only flag are stored before ConstructEditors because it reads
            // both, and the widths below are adjusted only after it has created the two cell
            // property sets.
            _multiEditorRow = multiEditorRow;
            _isTextBoxReadOnly = isTextBoxReadOnly;
            ConstructEditors();

            // SetWidth and SetCellWidth are non-public members of MultiEditorRowProperties, so
            // they are reached through reflection.
            MethodInfo methodInfo = typeof(MultiEditorRowProperties).GetMethod(
                "SetWidth", BindingFlags.Instance | BindingFlags.NonPublic);

            // Set Actual Widths to 0 if a caption is missing
            if (string.IsNullOrEmpty(_multiEditorPropText.Caption))
            {
                methodInfo.Invoke(_multiEditorPropText, new object[] { 0});

            }
            // The text cell gets one eighth of the two cells' combined width, using integer
            // division: 400 + 400 gives 100.
            int myCellwidth = (_multiEditorPropTrackBar.CellWidth + _multiEditorPropText.CellWidth) / 8;
            methodInfo = typeof(MultiEditorRowProperties).GetMethod(
            "SetCellWidth", BindingFlags.Instance | BindingFlags.NonPublic);

            methodInfo.Invoke(_multiEditorPropText, new object[] { myCellwidth });
            // The row colour is read before the error branch below can apply an error appearance.
            _defaultRowColor = _multiEditorRow.Appearance.BackColor;

            if (_parameter.HasErrorState)
            {
                SetErrorAppearance();
            }

        }

        public override bool IsReadOnly
        {
            get
            {
                return base.IsReadOnly;
            }
            // Does nothing while the wrapper is permanently read-only; otherwise every cell editor
            // follows value, and the text editor also stays read-only when the wrapper was built
            // with isTextBoxReadOnly.
            set
            {
                // if CM1 and there is no read write level then "_isPermanentReadOnly" will be true.
                if ( !_isPermanentReadOnly )
                {
                    foreach (MultiEditorRowProperties prop in _multiEditorRow.PropertiesCollection)
                    {
                        // This sets ReadOnly on the repository items that edit the cells, not on
                        // the row properties.
                        prop.RowEdit.ReadOnly = value;
                    }
                    _multiEditorPropText.RowEdit.ReadOnly = value || _isTextBoxReadOnly || _isPermanentReadOnly;
                }
            }
        }

        public override BaseRow GetBaseEditorRow()
        {
            return _multiEditorRow;
        }

        /// <summary>
        /// The index arguments are not used; both cells are refreshed from the current parameter
        /// value with the forward transform: 1.25 with two decimal places becomes 125, and with a
        /// scaling factor of 5 it becomes 25. A null value converts to slider position 0.
        /// </summary>
        public override void OnIndexValueChanged(string indexName, byte indexID, ushort objectID, object newValue)
        {
            // Detached so that placing the value on the slider here does not run the slider
            // handler, which would write the value back to the parameter and mark the row dirty.
            _repItemZoomTrackBarEdit.EditValueChanged -= _rowEdit_ValueChanged;

            object val = _parameter.Value;
            if(_offsetManipulateScale != 0)
            {
                val = Convert.ToSingle(_parameter.Value) * Math.Pow(10, _offsetManipulateScale);
            }

            if (_additionalScalingFactor.HasValue)
            {
                // Convert.ToInt32 rounds to the nearest integer and sends halves to the even
                // neighbour, so 12.5 becomes 12.
                _multiEditorPropTrackBar.Value = Convert.ToInt32(Convert.ToSingle(val) / _additionalScalingFactor.Value);
            }
            else
            {
                _multiEditorPropTrackBar.Value = Convert.ToInt32(val);
            }
            
            _multiEditorPropText.Value = _parameter.Value;

            _parameter.DisplayErrorStateIfExisting = false;

            _repItemZoomTrackBarEdit.EditValueChanged += _rowEdit_ValueChanged;
        }

        /// <summary>
        /// Clears both cells with the slider handler detached, so resetting the slider to its
        /// minimum does not write that minimum into the parameter.
        /// </summary>
        protected override void SetDefaultValues()
        {
            _repItemZoomTrackBarEdit.EditValueChanged -= _rowEdit_ValueChanged;
            _multiEditorPropTrackBar.Value = _sliderMin;
            _multiEditorPropText.Value = string.Empty;
            _repItemZoomTrackBarEdit.EditValueChanged += _rowEdit_ValueChanged;

        }

        /// <summary>
        /// Repeats the range and bounds derivation from ConstructEditors against the toggled units
        /// and rebuilds the caption. If the parameter value is null, both cells keep their previous
        /// contents.
        /// </summary>
        protected override void Parameter_OnUnitSystemValueToggle(object sender, EventArgs e)
        {
            // change the caption if the there is a change in the units caption
            _multiEditorPropTrackBar.Caption = BuildCaptionString();
            _repItemZoomTrackBarEdit.EditValueChanged -= _rowEdit_ValueChanged;

            //On making changes in check box status.
            bool needsExponentialSlider = IntegerParameterUtility.GetFloatRange(_parameter, out _intParameterMinForText, out _intParameterMaxForText, out _additionalScalingFactor);

            _sliderMin = Convert.ToInt32(_intParameterMinForText);
            _sliderMax = Convert.ToInt32(_intParameterMaxForText);



            if ( _parameter.NumberOfDecimalPlaces != null)
            {
                _offsetManipulateScale = _parameter.NumberOfDecimalPlaces.Value;
                _sliderMin = Convert.ToInt32(_intParameterMinForText * Math.Pow(10,_parameter.NumberOfDecimalPlaces.Value));
                _sliderMax = Convert.ToInt32(_intParameterMaxForText * Math.Pow(10, _parameter.NumberOfDecimalPlaces.Value));
            }

            // The bounds are divided only when GetFloatRange reports an exponential slider;
            // 0..1000 with a factor of 10 gives 0..100.
            if(needsExponentialSlider)
            {
                var result = (float) _sliderMin / _additionalScalingFactor.Value;
                var result2 = (float) _sliderMax / _additionalScalingFactor.Value;

                _sliderMin = Convert.ToInt32(result);
                _sliderMax = Convert.ToInt32(result2);
            }
            // Setting max value in seperate steps - If the settings are directly applied then those are not updated.
            _repItemZoomTrackBarEdit.Minimum = 0;
            _repItemZoomTrackBarEdit.Maximum = _sliderMax;
            _repItemZoomTrackBarEdit.Minimum = _sliderMin;
            _repItemZoomTrackBarEdit.SmallChange = 1;

            if (_parameter.Value != null)
            {

                var multiplyvalue = Convert.ToSingle(_parameter.Value);
                
                if (_offsetManipulateScale != 0)
                {
                    multiplyvalue = Convert.ToSingle(multiplyvalue * Math.Pow(10, _offsetManipulateScale));
                }
                if(needsExponentialSlider)
                {    
                    // The shifted value is rounded to an integer before the division, so 1234.6
                    // with a factor of 10 becomes 1235 / 10 = 123.5, which the next step rounds to
                    // 124.
                    multiplyvalue = Convert.ToInt32(multiplyvalue) / (float) _additionalScalingFactor.Value;
                    
                }

                _multiEditorPropTrackBar.Value = Convert.ToInt32(multiplyvalue);
                _multiEditorPropText.Value = _parameter.Value;
            }

            // Redraws the grid so that the new caption, bounds and values are shown.
            _multiEditorRow.Grid.Refresh();
            _repItemZoomTrackBarEdit.EditValueChanged += _rowEdit_ValueChanged;
           

        }

        /// <summary>
        /// Builds the slider and text repository items, sets the slider bounds, creates the two
        /// cell property sets and adds them to the row with the slider first. It attaches the
        /// slider handler only at the end.
        /// </summary>
        private void ConstructEditors()
        {
            // Note: Cannot use .NET Binding, because of unit change requirements.
            _repItemZoomTrackBarEdit = new CustomRepositoryItemZoomTrackBar();
            _repItemZoomTrackBarEdit.ShowValueToolTip = true;
            _repItemZoomTrackBarEdit.BeforeShowValueToolTip += new TrackBarValueToolTipEventHandler(RepItemZoomTrackBarEdit_BeforeShowValueToolTip);

            _repItemTextEdit = new RepositoryItemTextEdit();


            // Must run before the bounds are set; it also fills _additionalScalingFactor, which
            // every later transform reads.
            bool needsExponentialSlider = IntegerParameterUtility.GetFloatRange(_parameter, out _intParameterMinForText, out _intParameterMaxForText, out _additionalScalingFactor);

            _sliderMin = Convert.ToInt32(_intParameterMinForText);
            _sliderMax = Convert.ToInt32(_intParameterMaxForText);



            if ( _parameter.NumberOfDecimalPlaces != null)
            {
                _offsetManipulateScale = _parameter.NumberOfDecimalPlaces.Value;
                _sliderMin = Convert.ToInt32(_intParameterMinForText * Math.Pow(10,_parameter.NumberOfDecimalPlaces.Value));
                _sliderMax = Convert.ToInt32(_intParameterMaxForText * Math.Pow(10, _parameter.NumberOfDecimalPlaces.Value));
            }

            if(needsExponentialSlider)
            {
                var result = (float) _sliderMin / _additionalScalingFactor.Value;
                var result2 = (float) _sliderMax / _additionalScalingFactor.Value;

                _sliderMin = Convert.ToInt32(result);
                _sliderMax = Convert.ToInt32(result2);
            }

            // Setting max value in seperate steps - If the settings are directly applied then those are not updated.
            _repItemZoomTrackBarEdit.Minimum = 0;
            _repItemZoomTrackBarEdit.Maximum = _sliderMax;
            _repItemZoomTrackBarEdit.Minimum = _sliderMin;
            _repItemZoomTrackBarEdit.SmallChange = 1;
            
            _repItemTextEdit = new RepositoryItemTextEdit();
            _repItemTextEdit.ValidateOnEnterKey = true;
            _repItemTextEdit.NullValuePromptShowForEmptyValue = true; 

            _multiEditorPropTrackBar = new MultiEditorRowProperties();
            _multiEditorPropTrackBar.Caption = BuildCaptionString() ;
            _multiEditorPropTrackBar.RowEdit = _repItemZoomTrackBarEdit;
            //if its CM1, one has to read the value from parameter and only display it as a readonly control. On the other hand for CM2 the parameter IsReadonly will be false
            _multiEditorPropTrackBar.ReadOnly = _isPermanentReadOnly;

            _multiEditorPropText = new MultiEditorRowProperties();
            _multiEditorPropText.Caption = string.Empty;
            _multiEditorPropText.RowEdit = _repItemTextEdit;

            // Typed text reaches the parameter only through this handler, which also runs on Enter
            // because ValidateOnEnterKey is set.
            _repItemTextEdit.Validating += TextEditRepItem_Validating;


            if (_parameter.Value != null)
            {

                var multiplyvalue = Convert.ToSingle(_parameter.Value);
                
                if (_offsetManipulateScale != 0)
                {
                    multiplyvalue = Convert.ToSingle(multiplyvalue * Math.Pow(10, _offsetManipulateScale));
                }
                
                if(needsExponentialSlider)
                {   
                    multiplyvalue = Convert.ToInt32(multiplyvalue) / (float) _additionalScalingFactor.Value;
                   
                }

                _multiEditorPropTrackBar.Value = Convert.ToInt32(multiplyvalue);
                _multiEditorPropText.Value = _parameter.Value;
            }
            //if its CM1, one has to read the value from parameter and only display it as a readonly control. On the other hand for CM2 the parameter IsReadonly will be false
            _multiEditorPropText.ReadOnly = _isTextBoxReadOnly || _isPermanentReadOnly;

            _multiEditorRow.PropertiesCollection.AddRange(new MultiEditorRowProperties[] 
            { _multiEditorPropTrackBar, _multiEditorPropText });

            // Attached only after the initial value is on the slider, so construction does not
            // write back to the parameter or mark the row dirty.
            _rowEdit_ValueChanged = new EventHandler(RepItemZoomTrackBarEdit_EditValueChanged);
            _repItemZoomTrackBarEdit.EditValueChanged += _rowEdit_ValueChanged;

        }

        /// <summary>
        /// Shows the parameter value rather than the scaled slider integer, so position 125 with
        /// two decimal places shows as 1.25; with a null value the default tooltip text is left
        /// unchanged.
        /// </summary>
        private void RepItemZoomTrackBarEdit_BeforeShowValueToolTip(object sender, TrackBarValueToolTipEventArgs e)
        {
            if (_parameter.Value != null)
            {
                e.ShowArgs.ToolTip = _parameter.Value.ToString();
            }
        }

        /// <summary>
        /// Cancels validation and leaves the parameter unchanged when the text is empty, when
        /// float.TryParse rejects it in the current culture, or when the number lies outside the
        /// inclusive text range. With a range of 0..5.5, "6" is rejected and "1.25" is accepted.
        /// </summary>
        private void TextEditRepItem_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TextEdit editor = sender as TextEdit;
            string text = editor.Text;

            if (!String.IsNullOrEmpty(text))
            {
                float val = 0.0f;
                if (float.TryParse(text, out val))
                {
                    if (val <= _intParameterMaxForText && val >= _intParameterMinForText)
                    {
                        UnSubscribeIndex();
                        _parameter.Value = val;
                        SubscribeIndex();

                       // The slider is then moved to match, with its handler detached so the value
                       // is not converted back and stored again.
                       _repItemZoomTrackBarEdit.EditValueChanged -= _rowEdit_ValueChanged;

                        var value = Convert.ToSingle(_parameter.Value);
                        if(_offsetManipulateScale != 0)
                        {
                            value = Convert.ToSingle(value * Math.Pow(10, _offsetManipulateScale));
                        }

                        if (_additionalScalingFactor.HasValue)
                        {
                            value = Convert.ToInt32(value) / _additionalScalingFactor.Value;
                        }
                        
                        _multiEditorPropTrackBar.Value = Convert.ToInt32(value);
                        _repItemZoomTrackBarEdit.EditValueChanged += _rowEdit_ValueChanged;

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

                        return;
                    }
                        
                }
                else
                {
                        e.Cancel = true;

                        return;
                }
                
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs the inverse of the forward transform, decimal shift first and then the scaling
        /// factor: position 25 with two decimal places and a factor of 5 gives 25 × 10^-2 × 5 =
        /// 1.25. The text cell then copies the stored parameter value.
        /// </summary>
        private void RepItemZoomTrackBarEdit_EditValueChanged(object sender, EventArgs e)
        {
            
            // Commits the slider's current edit to the row, so the next lines read the new
            // position.
            _multiEditorRow.Grid.PostEditor();
            UnSubscribeIndex();
            // With no decimal places and no scaling factor, the slider's own value object is
            // stored unchanged.
            object val = _multiEditorPropTrackBar.Value;

            if(_offsetManipulateScale != 0)
            {
                val = Convert.ToSingle(val) * Math.Pow(10, (_offsetManipulateScale * -1));
            }

            if (_additionalScalingFactor.HasValue)
            {
                val = Convert.ToSingle(val) * _additionalScalingFactor.Value;
            }
            _parameter.Value = val;
            SubscribeIndex();
            _multiEditorPropText.Value = _parameter.Value;
            SignalDirtyAppearance();
            NotifyEditorValueDirty();

            if (IsExtraDisplayShown)
            {
                NotifyShowExtraDisplay();
            }



        }

        /// <summary>
        /// Detaches the three handlers this wrapper attached; removing the tooltip handler with a
        /// new delegate works because delegates to the same method and target compare equal.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _repItemZoomTrackBarEdit.EditValueChanged -= _rowEdit_ValueChanged;
                _repItemTextEdit.Validating -= TextEditRepItem_Validating;

                _repItemZoomTrackBarEdit.BeforeShowValueToolTip -= new TrackBarValueToolTipEventHandler(RepItemZoomTrackBarEdit_BeforeShowValueToolTip);
            }
        }
    }
}
