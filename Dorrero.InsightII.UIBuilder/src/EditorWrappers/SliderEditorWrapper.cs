using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.UIBuilder.Utilities;
using Dorrero.InsightII.Utilities;
using System;


namespace Dorrero.InsightII.UIBuilder.EditorWrappers
{
    /// <summary>
    /// Wrapper class responsible for creating the editor sliders.
    /// </summary>
    internal class SliderEditorWrapper : BaseEditRowWrapper
    {
        #region Private Fields

            private BaseRow _baseRow;
            private RepositoryItemZoomTrackBar _repItemZoomTrackBar;
            private int _sliderMin;           
            private int _sliderMax;
            private int _offsetManipulateScale;
            private EventHandler _rowEdit_ValueChanged;
            private float? _additionalScalingFactor = null;

        #endregion

        /// <summary>
        /// Constructor for the <see cref="SliderEditorWrapper"/> class.
        /// </summary>
        /// <param name="editorRow">Editor row.</param>
        /// <param name="parameter">Parameter.</param>
        public SliderEditorWrapper(EditorRow editorRow, Parameter parameter)
            : base(parameter)
        {
            _baseRow = editorRow;
            _repItemZoomTrackBar = editorRow.Properties.RowEdit as RepositoryItemZoomTrackBar;             
            _repItemZoomTrackBar.ShowValueToolTip = true;
            _repItemZoomTrackBar.BeforeShowValueToolTip += new DevExpress.XtraEditors.TrackBarValueToolTipEventHandler(RepItemZoomTrackBar_BeforeShowValueToolTip);

            float lowerVal = 0f, upperValue = 0f;
            // The return value indicates that a scaling factor was produced. In that case
            // _additionalScalingFactor holds a value.
            bool needsExponentialSlider = IntegerParameterUtility.GetFloatRange(parameter, out lowerVal, out upperValue, out _additionalScalingFactor);

            // These are the defaults when the value has no decimal places. With decimal places,
            // the track bar works in units of 10^-n; for example, 0.0..2.5 with 2 places becomes
            // 0..250.
            _sliderMin = Convert.ToInt32(lowerVal);
            _sliderMax = Convert.ToInt32(upperValue);            

            if (_parameter.NumberOfDecimalPlaces != null)
            {
                _offsetManipulateScale = _parameter.NumberOfDecimalPlaces.Value;
                _sliderMin = Convert.ToInt32(lowerVal * Math.Pow(10, _parameter.NumberOfDecimalPlaces.Value));
                _sliderMax = Convert.ToInt32(upperValue * Math.Pow(10, _parameter.NumberOfDecimalPlaces.Value));
            }
            // When the scaling factor applies, the bounds are scaled by 10^n and then divided
            // by the factor, in the same order as the value.
            if (needsExponentialSlider)
            {
                // This division needs _additionalScalingFactor to have a value whenever
                // needsExponentialSlider is true.
                var lValue = lowerVal * Math.Pow(10, _offsetManipulateScale) / _additionalScalingFactor.Value;
                var uValue = upperValue * Math.Pow(10, _offsetManipulateScale) / _additionalScalingFactor.Value;

                _sliderMin = Convert.ToInt32(lValue);
                _sliderMax = Convert.ToInt32(uValue);
            }

            // Minimum is first reset to 0, then Maximum is set before the real Minimum, so the
            // track bar never holds a minimum greater than its maximum, whichever way the range
            // moved.
            _repItemZoomTrackBar.Minimum = 0; // Always 0
            _repItemZoomTrackBar.Maximum = _sliderMax;
            _repItemZoomTrackBar.Minimum = _sliderMin;
            _repItemZoomTrackBar.SmallChange = 1; // Increment by 1.

            if (parameter.Value != null)
            {
                var value = Convert.ToSingle(_parameter.Value);
                // The value is scaled into track bar units in the same order as the bounds: first
                // by 10^decimalPlaces, then divided by the factor. For example, 1.23 with 2 places
                // gives 123.
                if (_offsetManipulateScale != 0) value = (float)(value * Math.Pow(10, _offsetManipulateScale));
                // Like the bounds above, the value gets both the decimal scaling and the factor
                // division when both apply.
                if (needsExponentialSlider) value /= _additionalScalingFactor.Value;

                _baseRow.Properties.Value = Convert.ToInt32(value); 
            }

            _baseRow.Properties.Caption = BuildCaptionString();
            _rowEdit_ValueChanged = new EventHandler(RowEdit_EditValueChanged);
            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
            _baseRow.Properties.ReadOnly = _isPermanentReadOnly;
            _defaultRowColor = _baseRow.Appearance.BackColor;
            
            if (_parameter.HasErrorState)
            {
                SetErrorAppearance();
            }            
        }

        /// <summary>
        /// Returns the base editor row.
        /// </summary>
        /// <returns></returns>
        public override BaseRow GetBaseEditorRow()
        {
            return _baseRow;
        }

        /// <summary>
        /// Layer function triggered by deriving classes when a data index's value is changed.
        /// </summary>
        /// <param name="indexName">Index name.</param>
        /// <param name="indexID">Index ID.</param>
        /// <param name="objectID">Object ID.</param>
        /// <param name="newValue">New value.</param>
        public override void OnIndexValueChanged(string indexName, byte indexID, ushort objectID, object newValue)
        {
            _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;

            if (_parameter.Value != null)
            {
                float value = Convert.ToSingle(_parameter.Value);
                if (_offsetManipulateScale != 0) value = (float)(value * Math.Pow(10, _offsetManipulateScale));
                // This checks HasValue rather than needsExponentialSlider, so it depends on GetFloatRange
                // having left the factor null when no scaling applies.
                if (_additionalScalingFactor.HasValue) value = (value / _additionalScalingFactor.Value); 
                
                _parameter.DisplayErrorStateIfExisting = false;                
                _baseRow.Properties.Value = Convert.ToInt32(value);
            }
            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
        }

        /// <summary>
        /// Sets the default value approriate for the editor created.
        /// </summary>
        protected override void SetDefaultValues()
        {
            _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;

            // The default is the slider's lower bound, not null as in the spin edit, because the
            // track bar always needs a position.
            _baseRow.Properties.Value = _sliderMin;

            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
        }

        /// <summary>
        /// Invoked when the unit system is toggled via a softkey action.
        /// </summary>
        /// <param name="sender">Caller object.</param>
        /// <param name="e">Event data.</param>
        protected override void Parameter_OnUnitSystemValueToggle(object sender, EventArgs e)
        {
            _baseRow.Properties.Caption = BuildCaptionString();
            _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;

            float lowerVal = 0f, upperValue = 0f;            
            bool needsExponentialSlider = IntegerParameterUtility.GetFloatRange(_parameter, out lowerVal, out upperValue, out _additionalScalingFactor);

            _sliderMin = Convert.ToInt32(lowerVal);
            _sliderMax = Convert.ToInt32(upperValue);

            if (_parameter.NumberOfDecimalPlaces != null)
            {
                _offsetManipulateScale = _parameter.NumberOfDecimalPlaces.Value;
                _sliderMin = Convert.ToInt32(lowerVal * Math.Pow(10, _parameter.NumberOfDecimalPlaces.Value));
                _sliderMax = Convert.ToInt32(upperValue * Math.Pow(10, _parameter.NumberOfDecimalPlaces.Value));
            }
            if (needsExponentialSlider)
            {
                var lValue = lowerVal * Math.Pow(10, _offsetManipulateScale) / _additionalScalingFactor.Value;
                var uValue = upperValue * Math.Pow(10, _offsetManipulateScale) / _additionalScalingFactor.Value;

                _sliderMin = Convert.ToInt32(lValue);
                _sliderMax = Convert.ToInt32(uValue);
            }

            _repItemZoomTrackBar.Minimum = 0; // Always 0
            _repItemZoomTrackBar.Maximum = _sliderMax;
            _repItemZoomTrackBar.Minimum = _sliderMin;
            _repItemZoomTrackBar.SmallChange = 1; // Increment by 1.

            if (_parameter.Value != null)
            {
                var value = Convert.ToSingle(_parameter.Value);
                if (_offsetManipulateScale != 0) value = (float)(value * Math.Pow(10, _offsetManipulateScale));
                if (needsExponentialSlider) value /= _additionalScalingFactor.Value;

                _baseRow.Properties.Value = Convert.ToInt32(value);
            }
            // The grid is refreshed so that the new range and value are redrawn after the unit
            // change.
            _baseRow.Grid.Refresh();
            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
        }

        /// <summary>
        /// Event triggered when mouse hovered over track slider.
        /// Displays the current parameter value as tip text.
        /// </summary>
        /// <param name="sender">Caller object.</param>
        /// <param name="e">Event arguments.</param>
        private void RepItemZoomTrackBar_BeforeShowValueToolTip(object sender, DevExpress.XtraEditors.TrackBarValueToolTipEventArgs e)
        {
            if (_parameter.Value != null)
            {
                // The tooltip shows the parameter's real value rather than the scaled track bar
                // position.
                e.ShowArgs.ToolTip = _parameter.Value.ToString();
            }
        }      

        /// <summary>
        /// Event triggered when the editor value is changed.
        /// </summary>
        /// <param name="sender">Caller object.</param>
        /// <param name="e">Event data.</param>
        private void RowEdit_EditValueChanged(object sender, EventArgs e)
        {
            _baseRow.Grid.PostEditor();
            UnSubscribeIndex();
            
            object value = _baseRow.Properties.Value;
            // This reverses the display scaling: the position is multiplied by 10^-n and then by
            // the factor. For example, position 123 with 2 places gives 1.23, stored as a double.
            if (_offsetManipulateScale != 0) value = Convert.ToSingle(value) * Math.Pow(10, -1 * _offsetManipulateScale);
            if (_additionalScalingFactor.HasValue) value = Convert.ToSingle(value) * _additionalScalingFactor.Value;

            _parameter.Value = value;

            // Put the row in a dirty state. This will turn the color orange/dark yellow, until the test/send operation is completed.
            SignalDirtyAppearance();

            SubscribeIndex();
            NotifyEditorValueDirty();

            if (IsExtraDisplayShown)
            {
                NotifyShowExtraDisplay();
            }
        }

        /// <summary>
        /// Dispose member method.
        /// </summary>
        /// <param name="isDisposing">States whether the object is being disposed or finalised.</param>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Dispose any resources
                if (_baseRow.Properties.RowEdit != null)
                {
                    _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;
                }

                // A new delegate built from the same method and target compares equal, so this
                // removes the handler attached in the constructor.
                _repItemZoomTrackBar.BeforeShowValueToolTip -= new DevExpress.XtraEditors.TrackBarValueToolTipEventHandler(RepItemZoomTrackBar_BeforeShowValueToolTip);
            }
        }
    }
}
