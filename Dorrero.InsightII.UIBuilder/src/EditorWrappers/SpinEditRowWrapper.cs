using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.UIBuilder.Utilities;
using System;
using DevExpress.XtraEditors.Repository;

namespace Dorrero.InsightII.UIBuilder.EditorWrappers
{
    /// <summary>
    /// Wrapper class responsible for creating the spin edit boxes.
    /// </summary>
    internal class SpinEditRowWrapper : BaseEditRowWrapper
    {
        #region Private Fields

            private BaseRow _baseRow;
            private RepositoryItemSpinEdit _repItemSpinEdit;
            private int _spinEditMin;
            private int _spinEditMax;
            private EventHandler _rowEdit_ValueChanged;
            private float? _additionalScalingFactor = null;

        #endregion

        /// <summary>
        /// Constructor for the <see cref="SpinEditRowWrapper"/> class.
        /// </summary>
        /// <param name="editorRow">Editor row.</param>
        /// <param name="parameter">Parameter.</param>
        public SpinEditRowWrapper(EditorRow editorRow, Parameter parameter)
            : base(parameter)
        {
            _baseRow = editorRow;
            _repItemSpinEdit = editorRow.Properties.RowEdit as RepositoryItemSpinEdit;

            long lowerValue = 0, upperValue = 0;
            if (IntegerParameterUtility.GetIntegerRangeForSlider(parameter, out lowerValue, out upperValue, out _additionalScalingFactor))
            {
                // Range bounds are in raw parameter units; dividing by the scaling factor gives
                // editor units. For example, a range of 0..5000 with a factor of 10 gives a spin
                // range of 0..500.
                var lValue = (float)lowerValue / _additionalScalingFactor.Value;
                var uValue = (float)upperValue / _additionalScalingFactor.Value;

                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // value, so a bound such as 12.5 becomes 12, not 13.
                _spinEditMin = Convert.ToInt32(lValue);
                _spinEditMax = Convert.ToInt32(uValue);
            }
            else
            {
                _spinEditMin = Convert.ToInt32(lowerValue);
                _spinEditMax = Convert.ToInt32(upperValue);
            }

            // The maximum is set before the minimum, so a raised range is never briefly inverted
            // against the old maximum.
            _repItemSpinEdit.MaxValue = _spinEditMax;
            _repItemSpinEdit.MinValue = _spinEditMin;
            _baseRow.Properties.Caption = BuildCaptionString();

            if (parameter.Value != null)
            {
                if (_additionalScalingFactor.HasValue)
                {
                    // The stored value is divided by the same factor as the bounds, so it lands
                    // inside the spin range. For example, 2500 with a factor of 10 shows as 250.
                    _baseRow.Properties.Value = Convert.ToInt32(Convert.ToSingle(parameter.Value) / _additionalScalingFactor.Value);
                }
                else
                {
                    _baseRow.Properties.Value = Convert.ToInt32(parameter.Value);
                }
            }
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
            // The handler is detached while the row is filled from the device. Otherwise this
            // write would raise EditValueChanged and echo the value back as a user edit, marking
            // the row dirty.
            _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;

            if (_parameter.Value != null)
            {
                if (_additionalScalingFactor.HasValue)
                {
                    _baseRow.Properties.Value = Convert.ToInt32(Convert.ToSingle(_parameter.Value) / _additionalScalingFactor.Value);
                }
                else
                {
                   _baseRow.Properties.Value = Convert.ToInt32(_parameter.Value);
                }
                // A fresh value from the device replaces whatever the error display was reporting.
                _parameter.DisplayErrorStateIfExisting = false;                
            }
            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
        }

        /// <summary>
        /// Sets the default value approriate for the editor created.
        /// </summary>
        protected override void SetDefaultValues()
        {
            // The row is cleared without raising an edit, so the parameter itself is left
            // unchanged.
            _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;
            _baseRow.Properties.Value = null;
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

            long lowerValue = 0, upperValue = 0;
            // The unit toggle can change both the range and whether a scaling factor applies, so
            // the factor field is recomputed here as well.
            if (IntegerParameterUtility.GetIntegerRangeForSlider(_parameter, out lowerValue, out upperValue, out _additionalScalingFactor))
            {
                var lValue = (float)lowerValue / _additionalScalingFactor.Value;
                var uValue = (float)upperValue / _additionalScalingFactor.Value;

                _spinEditMin = Convert.ToInt32(lValue);
                _spinEditMax = Convert.ToInt32(uValue);
            }
            else
            {
                _spinEditMin = Convert.ToInt32(lowerValue);
                _spinEditMax = Convert.ToInt32(upperValue);
            }
            _repItemSpinEdit.MaxValue = _spinEditMax;
            _repItemSpinEdit.MinValue = _spinEditMin;           

            // This write applies the same scaling factor and null check as the constructor and
            // OnIndexValueChanged.
            if (_parameter.Value != null)
            {
                if (_additionalScalingFactor.HasValue)
                {
                    _baseRow.Properties.Value = Convert.ToInt32(Convert.ToSingle(_parameter.Value) / _additionalScalingFactor.Value);
                }
                else
                {
                    _baseRow.Properties.Value = Convert.ToInt32(_parameter.Value);
                }
            }
            _baseRow.Properties.RowEdit.EditValueChanged += _rowEdit_ValueChanged;
        }

        /// <summary>
        /// Event triggered when the editor value is changed.
        /// </summary>
        /// <param name="sender">Caller object.</param>
        /// <param name="e">Event data.</param>
        private void RowEdit_EditValueChanged(object sender, EventArgs e)
        {
            // PostEditor commits the active editor's text into the row value, so the
            // Properties.Value read below is current.
            _baseRow.Grid.PostEditor();
            // Index updates are suspended while the parameter is written, so OnIndexValueChanged
            // does not run for this edit and overwrite the row.
            UnSubscribeIndex();

            if (_additionalScalingFactor.HasValue)
            {
                // Editor units are converted back to raw units by multiplying by the factor. For
                // example, 250 with a factor of 10 is stored as 2500.0f, a float.
                _parameter.Value = (Convert.ToSingle(_baseRow.Properties.Value) * _additionalScalingFactor.Value);
            }
            else
            {
                _parameter.Value = _baseRow.Properties.Value;
            }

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
                    // Only this instance's handler is removed. The repository item can outlive the
                    // wrapper.
                    _baseRow.Properties.RowEdit.EditValueChanged -= _rowEdit_ValueChanged;
                }
            }
        }
    }
}
