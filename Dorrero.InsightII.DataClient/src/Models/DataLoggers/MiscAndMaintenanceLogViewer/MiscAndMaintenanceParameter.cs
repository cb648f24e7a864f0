using System;
using System.ComponentModel;

using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer
{
    /// <summary>
    /// Represents an instance of Misc/Maintenance parameter.
    /// </summary>
    [Serializable]
    public class MiscAndMaintenanceParameter
    {

        /// <summary>
        /// Value reports null whenever this reference is null, whatever _paramValue holds.
        /// </summary>
        private DataLogField _dataBlockRef;
        private object _paramValue;
        private readonly string ERROR_STRING = CommonAppResources.PARAM_VALUE_CANNOT_DISPLAY;

        internal MiscAndMaintenanceParameter()
        {
            // The parameterless form sets only the pass-through constraint; DataBlockRef stays
            // null until set, so updates do nothing.
            this.Constraint = new EmptyParameterConstraint();
        }

        internal MiscAndMaintenanceParameter(DataLogField dataBlockRef,
                             string displayName,
                             LoginLevel viewLoginLevel,
                             float? scalingFactor, 
                             int? noOfDecimalPlaces)
        {
            DataBlockRef = dataBlockRef;
            EditorType = ParamEditorType.AnalogText;
            ScalingFactor = scalingFactor;
            NumberOfDecimalPlaces = noOfDecimalPlaces;
            DisplayName = displayName;
            this.ViewLoginLevel = viewLoginLevel;

            this.Constraint = new EmptyParameterConstraint();
        }

        /// <summary>
        /// Gets the actuator index reference.
        /// </summary>
        public DataLogField DataBlockRef
        {
            get
            {
                return _dataBlockRef;
            }
            internal set 
            {
                _dataBlockRef = value;
            }
        }

        /// <summary>
        /// Gets the display name for the parameter.
        /// </summary>
        public string DisplayName { get; internal set; }

        /// <summary>
        /// Gets or sets the login level to view this parameter.
        /// </summary>
        public LoginLevel ViewLoginLevel { get; internal set; }
        
        /// <summary>
        /// Gets or sets a reference to the constraints class.
        /// </summary>
        public ParamConstraint Constraint { get; internal set; }

        /// <summary>
        /// Gets the current value of the parameter.
        /// </summary>
        public object Value
        {
            get
            {
                lock (_syncRoot)
                {
                    if (this.DataBlockRef == null) return null;

                    return this._paramValue;
                }
            }
        }


        /// <summary>
        /// Gets or sets the type of editor that represents this parameter.
        /// </summary>
        public ParamEditorType EditorType { get; internal set; }

        /// <summary>
        /// Gets or sets the scaling factor for the parameter.
        /// </summary>
        public float? ScalingFactor { get; internal set; }

        /// <summary>
        /// Gets or sets the no of decimal places for the parameter.
        /// </summary>
        public int? NumberOfDecimalPlaces { get; internal set; }

        /// <summary>
        /// Updates and performs validation operation on the parameter.
        /// </summary>
        public void UpdateParameterValue()
        {
            if (this.DataBlockRef == null)
                return;

            // The value is scaled and rounded before validation, so the constraint sees display
            // units.
            object finalValue = this.DoScalingOperationsIfNeeded(this.DataBlockRef.Value);

            try
            {
                // When validation fails, _paramValue keeps its previous value and the error is
                // only logged. Other exception types propagate.
                this.Constraint.Validate(finalValue);
                _paramValue = finalValue;
            }
            catch (DataClient.Exceptions.ConstraintFailedException constrFailEx)
            {
                LogWriter.Write(LogWriter.Level.Error, string.Format("{0} constraint failed. Additional details -> [{1}]", constrFailEx.ConstraintName,constrFailEx.Message));
            }
            catch (DataClient.Exceptions.DataTypeMismatchException dataTypeMismatchException)
            {
                LogWriter.Write(LogWriter.Level.Error, dataTypeMismatchException.Message);
            }
        }

        private object DoScalingOperationsIfNeeded(object value)
        {
            // Boolean and string fields are never scaled.
            if (this.DataBlockRef.FieldDataType == DataTypeDefinition.Boolean || this.DataBlockRef.FieldDataType == DataTypeDefinition.String)
            {
                return value;
            }

            float tempValue;

            if (this.ScalingFactor == null)
            {
                return value;
            }

            // Example: a raw value of 123 with factor 0.1 and 1 decimal place gives 12.3. Rounding
            // goes through decimal, so the result is rounded to the given number of places before
            // being stored back as a float.
            tempValue = Convert.ToSingle(value);
            tempValue *= (float)this.ScalingFactor;

            if (this.NumberOfDecimalPlaces != null)
            {
                tempValue = (float) Math.Round(Convert.ToDecimal(tempValue), (int) this.NumberOfDecimalPlaces);
            }

            return tempValue;
        }


        private readonly object _syncRoot = new object();
    }
}
