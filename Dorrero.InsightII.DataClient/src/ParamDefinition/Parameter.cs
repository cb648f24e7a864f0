/*
 * Turns one actuator index value into a display value. The raw index value is multiplied by an
 * optional scaling factor, rounded to an optional number of decimals, converted from SI to
 * imperial when the display is imperial, and then checked against a constraint. Writes through
 * Value run those steps in reverse before calling SetValue on the index, then read the index back
 * so the held value matches what the index stored. As an index observer, the parameter recomputes
 * its value on each change notification, except for the one caused by its own write. Constraint
 * and type failures are logged and recorded instead of being thrown.
 */
#region Using directives 

using System;
using System.Linq;
using System.Text;
using System.Resources;
using Dorrero.Resources;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.DataClient.UnitConversions;
using Dorrero.InsightII.DataClient.Exceptions;
using System.Runtime.Serialization;
#endregion


namespace Dorrero.InsightII.DataClient.ParamDefinition
{
    /// <summary>
    /// Parameter is used as a wrapper around the ActuatorIndex and provides a commonly used property names in
    /// the configuration across all actuator client applications.
    /// e.g ToolTipText, ParameterID(metadata ID), DisplayName etc.
    /// </summary>
    [Serializable]
    public class Parameter : IIndexDataObserver , IDeserializationCallback
    {
        #region members

        /// <summary>
        /// The full constructor reads this index's value straight away, so the index must be
        /// non-null there.
        /// </summary>
        private ActuatorIndex _actuatorIndex;
        /// <summary>
        /// The display value: scaled, rounded and possibly converted to imperial; it keeps its last
        /// valid content when an update fails.
        /// </summary>
        private object _paramValue;
        /// <summary>
        /// Set on failed updates and read through HasErrorState, which also requires
        /// DisplayErrorStateIfExisting.
        /// </summary>
        private bool _hasErrorState;
        /// <summary>
        /// True only while the Value setter is inside SetValue, so the notification caused by that
        /// write is skipped.
        /// </summary>
        private bool _ignoreIndexNotification;
        /// <summary>
        /// Changed only by ToggleDisplayValueForUnitSystem; UpdateParameterValue uses it to decide
        /// on imperial conversion, while the Value setter checks the global unit system instead.
        /// </summary>
        private bool _isDisplayImperial;
        /// <summary>
        /// Never cleared on success, so it can still hold an older message while HasErrorState is
        /// false.
        /// </summary>
        private string _lastKnownErrorState = string.Empty;
        /// <summary>
        /// Used as a format string, with the failure message passed as its argument.
        /// </summary>
        private readonly string ERROR_STRING = CommonAppResources.PARAM_VALUE_CANNOT_DISPLAY;
        private readonly object _syncRoot = new object();

        #endregion

        #region events

        /// <summary>
        /// Event fields are not serialized, so every subscriber is lost after deserialization.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler OnUnitSystemValueToggle;
        [field: NonSerialized]
        public event EventHandler OnParameterValueUpdated;

        #endregion

        #region constructors
        /// <summary>
        /// Leaves IndexReference null; it must be set before Value, IsReadOnly or the scaling code
        /// is used.
        /// </summary>
        internal Parameter()
        {
            Constraint = new EmptyParameterConstraint();
            DisplayErrorStateIfExisting = false;
        }
        internal Parameter(ActuatorIndex indexReference, ParamEditorType paramEditorType, string toolTipText, float? scalingFactor,
                          int? noOfDecimalPlaces, string displayName, bool isMappedToUnitSystem,
                          ImperialUnit imperialUnitType, MetricUnit metricUnitType,
                          LoginLevel viewLoginLevel, LoginLevel editLoginLevel)
        {
            IndexReference = indexReference;
            EditorType = paramEditorType;
            ToolTipText = toolTipText;
            ScalingFactor = scalingFactor;
            NumberOfDecimalPlaces = noOfDecimalPlaces;
            IsMappedToUnitSystem = isMappedToUnitSystem;
            DisplayName = displayName;
            ViewLoginLevel = viewLoginLevel;
            EditLoginLevel = editLoginLevel;
            IsDirty = false;
            ImperialUnitType = imperialUnitType;
            MetricUnitType = metricUnitType;
            Constraint = new EmptyParameterConstraint();
            DisplayErrorStateIfExisting = false;
            // Runs last because it uses the scaling, decimals, unit mapping and Constraint set
            // above.
            UpdateParameterValue();
        }

        #endregion constructors

        #region properties

        public string LastKnownErrorState
        {
            get { return _lastKnownErrorState; }
        }

        public bool HasErrorState
        {
            get 
            {
                lock (_syncRoot)
                {
                    return _hasErrorState && DisplayErrorStateIfExisting;
                }
            }
            internal set
            {
                lock (_syncRoot)
                {
                    _hasErrorState = value;
                }
            }
        }

        public bool IsReadOnly
        {
            get { return IndexReference.IsReadOnly; }
        }

        public ActuatorIndex IndexReference
        {
            get { return _actuatorIndex; }
            internal set { _actuatorIndex = value; }
        }

        private void UpdateParameterValue()
        {
            // A null index value counts as an error state; _paramValue keeps its earlier content,
            // but the Value getter returns null while the index value is null.
            if (_actuatorIndex.Value == null)
            {
                var errMessage = String.Format(CommonAppResources.INDX_VALUE_NULL, _actuatorIndex.Name);
                _lastKnownErrorState = String.Format(ERROR_STRING, errMessage);
                _hasErrorState = true;
                return;
            }
            // Scaling is applied here, then imperial conversion once this parameter's display has
            // been toggled to imperial.
            object value = DoScalingOperationsIfNeeded(IndexReference.Value);
            if (_isDisplayImperial)
            {
                bool toggled;
                value = GetToggleDisplayParameterValue(this, value, true, out toggled);
            }
            try
            {
                // Validation runs on the value in display units, after scaling and any conversion.
                Constraint.Validate(value);
                _paramValue = value;
            }
            catch (ConstraintFailedException ex)
            {
                // On either failure _paramValue keeps its last valid value and
                // OnParameterValueUpdated is not raised.
                LogWriter.Write(LogWriter.Level.Error, String.Format(
                    "{0} constraint failed. Additional details -> [{1}]", ex.ConstraintName, ex.Message));
                _lastKnownErrorState = String.Format(ERROR_STRING, ex.Message);
                _hasErrorState = true;
                return;
            }
            catch (DataTypeMismatchException ex)
            {
                LogWriter.Write(LogWriter.Level.Error, ex.Message);
                _lastKnownErrorState = String.Format(ERROR_STRING, ex.Message);
                _hasErrorState = true;
                return;
            }
            // Reached only after validation succeeds; _lastKnownErrorState is left as it was.
            _hasErrorState = false;
            if (OnParameterValueUpdated != null)
            {
                OnParameterValueUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the value for the underlying actuator index and performs constraint validation on the value
        /// before accepting the user input
        /// </summary>
        public object Value
        {
            get
            {
                lock (_syncRoot)
                {
                    return IndexReference.Value == null ? null : _paramValue;
                }
            }
            set
            {
                lock (_syncRoot)
                {
                    try
                    {
                        // These two checks throw InvalidOperationException, which the catch blocks
                        // below do not handle, so it reaches the caller.
                        if (IndexReference.IsReadOnly)
                        {
                            throw new InvalidOperationException("Cannot assign value " +
                                "to the parameter as the referenced index is declared as read-only.");
                        }
                        if(value == null)
                        {
                            throw new InvalidOperationException("Parameter value cannot be null.");
                        }
                        object paramValue = value;
                        // The constraint sees the value in the unit the user entered, before any
                        // conversion back to SI.
                        Constraint.Validate(value);
                        bool toggled;
                        if(GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM == UnitSystem.Imperial)
                        {
                            // Passing false selects the converter's Reverse, turning the imperial
                            // entry back into SI.
                            paramValue = GetToggleDisplayParameterValue(this, paramValue, false, out toggled);
                        }
                        // A C# lock can be re-entered by the same thread, so a notification raised
                        // on this thread during SetValue would enter OnIndexValueChanged; this
                        // flag makes it return instead of recomputing mid-write, and the finally
                        // resets it even when SetValue throws.
                        _ignoreIndexNotification = true;
                        try
                        {
                            // Example: ScalingFactor 0.1, an INT index, SI system, and the user
                            // enters 12.34. Dividing gives about 123.4, Convert.ToInt32 rounds it
                            // to 123, and the read-back below gives about 12.3. A result outside
                            // the integer type's range raises OverflowException, which is not
                            // caught here.
                            IndexReference.SetValue(ReverseScalingOperationsIfNeeded(paramValue));
                        }
                        finally
                        {
                            _ignoreIndexNotification = false;
                        }
                        // Reading the index back, instead of keeping the entered value, makes
                        // _paramValue show any rounding the index type imposed.
                        object tempParamValue = DoScalingOperationsIfNeeded(IndexReference.Value);

                        if (GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM == UnitSystem.Imperial)
                        {
                            tempParamValue = GetToggleDisplayParameterValue(this, tempParamValue, true, out toggled);
                        }
                        _paramValue = tempParamValue;
                        _hasErrorState = false;
                        // IsDirty is set only on a successful write; clearing it is left to
                        // callers through its public setter.
                        IsDirty = true;
                        if(OnParameterValueUpdated != null)
                        {
                            OnParameterValueUpdated(this, EventArgs.Empty);
                        }
                    }
                    catch (ConstraintFailedException ex)
                    {
                        LogWriter.Write(LogWriter.Level.Error, String.Format(
                            "{0} constraint failed. Additional details [{1}]", ex.ConstraintName, ex.Message));
                    }
                    catch (DataTypeMismatchException ex)
                    {
                        LogWriter.Write(LogWriter.Level.Error, ex.Message);
                    }
                }
            }
        }

        public ParamEditorType EditorType
        {
            get;
            internal set;
        }

        public string ToolTipText
        {
            get;
            internal set;
        }

        /// <summary>
        /// Multiplier required for value scaling. Null scaling factor implies 
        /// actuator index doesn't need any scaling.
        /// </summary>
        public float? ScalingFactor
        {
            get; 
            internal set;     
        }

        /// <summary>
        /// No of decimals to be displayed (as EIPR1). Null value implies 
        /// actuator index doesn't allow limiting the decimal format
        /// </summary>
        public int? NumberOfDecimalPlaces
        {
            get; 
            internal set;   
        }
      
        public string ParameterID
        {
            get;
            internal set;
        }

        /// <summary>
        /// The name of the parameter that is visible on the GUI
        /// </summary>
        public string DisplayName
        {
            get; 
            internal set;
        }

        /// <summary>
        /// The minimum login level required for this parameter to be viewed or made readable
        /// </summary>
        public LoginLevel ViewLoginLevel
        {
            get; 
            internal set;
        }

        /// <summary>
        /// The minimum login level required for this parameter to be written / edited
        /// </summary>
        public LoginLevel EditLoginLevel
        {
            get; 
            internal set;
        }

        public ParamConstraint Constraint
        {
            get;
            internal set;
        }

        /// <summary>
        /// true if the parameter value is modified after assigning value but has not
        /// been transferred to Actuator
        /// </summary>
        public bool IsDirty
        {
            get;
            set;
        }

        /// <summary>
        /// Flag that specifies whether the error state to be displayed or not over the GUI control
        /// if in error state
        /// </summary>
        public bool DisplayErrorStateIfExisting
        {
            get;
            set;
        }

        internal ImperialUnit ImperialUnitType
        {
            get;
            set;
        }

        internal MetricUnit MetricUnitType
        {
            get;
            set;
        }

        internal NeutralUnit NeutralUnitType
        {
            get;
            set;
        }

        internal bool IsMappedToUnitSystem
        {
            get;
            set;
        }

        internal bool IsMappedToMetricUnit
        {
            get;
            set;
        }
        #endregion properties

        #region public methods

        public string GetPrefixString()
        {
            // Returns null when the parameter is not mapped to a unit system; neutral units ignore
            // the application unit system, while metric-mapped units follow it.
            if(IsMappedToUnitSystem)
            {
                if(!IsMappedToMetricUnit)
                {
                    return UnitSystemTable.GetNeutralUnitSuffixString(NeutralUnitType);
                }
                else
                {
                    if(GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM == UnitSystem.SI)
                    {
                        return UnitSystemTable.GetMetricUnitSuffixString(MetricUnitType);
                    }
                    else
                    {
                        return UnitSystemTable.GetImperialUnitSuffixString(ImperialUnitType);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Call this after the application unit system changes. When the system is now Imperial,
        /// the held value is treated as SI and converted; otherwise it is read again from the
        /// index. Nothing changes and no event fires unless a conversion applies, that is, when
        /// the value is non-null, numeric, and mapped to a metric unit.
        /// </summary>
        public void ToggleDisplayValueForUnitSystem()
        {
            bool toggled = false;
            // The held value is treated as SI when the system is now Imperial, and as imperial
            // otherwise.
            object toggledValue = GetToggleDisplayParameterValue(
                this, _paramValue, GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM == UnitSystem.Imperial, out toggled);
            if (toggled)
            {
                // Going back to SI rereads and rescales the index value instead of
                // reverse-converting, so repeated toggles do not pile up conversion rounding.
                _paramValue = GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM == UnitSystem.Imperial
                    ? toggledValue : DoScalingOperationsIfNeeded(IndexReference.Value);
                _isDisplayImperial = GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM == UnitSystem.Imperial;
                IUnitConverter metricConverter = UnitSystemTable.GetMetricConverter(MetricUnitType);
                // The constraint is notified with this parameter's metric converter, but only when
                // a conversion actually happened.
                Constraint.OnUnitSystemToggle(metricConverter);
                if (OnUnitSystemValueToggle != null)
                {
                    OnUnitSystemValueToggle(this, EventArgs.Empty);
                }
            }
        }       

        #endregion public methods

        #region private methods

        private object ReverseScalingOperationsIfNeeded(object value)
        {
            // Booleans and strings are never scaled.
            if (IndexReference.IndexDataType == DataTypeDefinition.BOOLEAN ||
                IndexReference.IndexDataType == DataTypeDefinition.STRING)
            {
                return value;
            }
            // A fractional value, such as one converted from imperial, still becomes the index's
            // integer type.
            if (ScalingFactor == null && !(value is float))
            {
                return value;
            }
            // Example: ScalingFactor 0.5, a BYTE index and value 10 give 10 / 0.5 = 20, returned
            // as byte 20; with no factor, a float such as 7.6 is divided by 1 and ToByte rounds it
            // to 8.
            float retVal = Convert.ToSingle(value);
            retVal /= ScalingFactor ?? 1f;
            switch (IndexReference.IndexDataType)
            {
                case DataTypeDefinition.SBYTE:
                    return Convert.ToSByte(retVal);
                case DataTypeDefinition.BYTE:
                    return Convert.ToByte(retVal);
                case DataTypeDefinition.SHORT:
                    return Convert.ToInt16(retVal);
                case DataTypeDefinition.USHORT:
                    return Convert.ToUInt16(retVal);
                case DataTypeDefinition.INT:
                    return Convert.ToInt32(retVal);
                case DataTypeDefinition.UINT:
                    return Convert.ToUInt32(retVal);
                default:
                    return value;
            }
        }

        private object DoScalingOperationsIfNeeded(object value)
        {
            if (IndexReference.IndexDataType == DataTypeDefinition.BOOLEAN ||
                IndexReference.IndexDataType == DataTypeDefinition.STRING)
            {
                return value;
            }
            // Without a factor no rounding is done either, even when NumberOfDecimalPlaces is set,
            // and the value keeps its original type.
            if (ScalingFactor == null)
            {
                return value;
            }         
            // Example: raw 1234, factor 0.01 and 1 decimal place give 12.34, rounded to 12.3 and
            // returned as a float; Math.Round on a decimal rounds halves to even by default.
            float retVal = Convert.ToSingle(value);
            retVal *= (float)ScalingFactor;

            if (NumberOfDecimalPlaces != null)
            {
                retVal = (float)Math.Round(Convert.ToDecimal(retVal), (int)NumberOfDecimalPlaces);
            }
            return retVal;
        }

        /// <summary>
        /// With isValueCreatedInSI true the value goes from SI to imperial through Convert; with
        /// false it comes back through Reverse. isToggleRequired becomes true only when a
        /// conversion actually ran.
        /// </summary>
        internal static object GetToggleDisplayParameterValue(Parameter parameter, object currentParameterValue,
            bool isValueCreatedInSI, out bool isToggleRequired)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter", "Parameter reference cannot be null.");
            }
            isToggleRequired = false;
            // A null input returns null with isToggleRequired left false.
            if (currentParameterValue == null)
            {
                return null;
            }
            DataTypeDefinition dataType = parameter.IndexReference.IndexDataType;
            if (dataType == DataTypeDefinition.BOOLEAN || dataType == DataTypeDefinition.STRING)
            {
                return currentParameterValue;
            }

            // Only parameters mapped to a metric unit are converted; neutral units and unmapped
            // parameters pass through unchanged.
            if (!(parameter.IsMappedToUnitSystem && parameter.IsMappedToMetricUnit))
            {
                return currentParameterValue;
            }

            IUnitConverter converter = UnitSystemTable.GetMetricConverter(parameter.MetricUnitType);
            float paramValue = Convert.ToSingle(currentParameterValue);
            if (isValueCreatedInSI)
            {
                paramValue = converter.Convert(paramValue);
            }
            else
            {
                paramValue = converter.Reverse(paramValue);
            }
            // The result is rounded again after conversion so the decimals limit still holds, and
            // it is returned as a float.
            if (parameter.NumberOfDecimalPlaces != null)
            {
                paramValue = (float)decimal.Round(new decimal(paramValue), (int)parameter.NumberOfDecimalPlaces);
            }
            isToggleRequired = true;
            return paramValue;
        }

        #endregion private methods

        #region IIndexDataObserver Members

        /// <summary>
        /// The arguments are not used; the value is always reread from IndexReference.
        /// </summary>
        public void OnIndexValueChanged(string indexName, byte indexID, ushort objectID, object newValue)
        {
            lock (_syncRoot)
            {
                // Set only while this parameter's own Value setter is writing; a notification from
                // another thread waits on the lock until that write ends and then recomputes.
                if (_ignoreIndexNotification)
                {
                    return;
                }
                UpdateParameterValue();
            }
        }

        #endregion

        #region IDeserializationCallback Members

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // Registers as an observer again after deserialization, so index notifications reach
            // OnIndexValueChanged once more.
            if(_actuatorIndex != null)
            {
                _actuatorIndex.AddObserver(this);
            }
        }

        #endregion  
    }
}
