/*
 * Holds the state an interrupter extra display reads: a start direction, opening and closing
 * positions with their slider ranges, and a moving-time percentage. ValidateParameters checks a
 * set of five parameters. The constructor takes the values and ranges from them and registers the
 * object on the direction parameter and both position parameters for index changes and unit
 * toggles. Index changes refresh the direction and the positions, unit toggles recompute a
 * position's value and range, and both update the fields under SyncRoot. The on and off time
 * parameters are not observed; CalculateSpeed reads them on each call.
 */
using System;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.UIBuilder.Utilities;
using System.Collections.ObjectModel;
using DevExpress.XtraVerticalGrid.Rows;

namespace Dorrero.InsightII.UIBuilder.ExtraDisplayObjects
{
    internal class InterrupterObject : IIndexDataObserver
    {
        /// <summary>
        /// Positions and ranges are held in slider units: divided by the slider factor when
        /// GetIntegerRangeForSlider returns one, and raw otherwise.
        /// </summary>
        private int _closingRangeMin;
        private int _closingRangeMax;
        private int _openingRangeMin;
        private int _openingRangeMax;
        private int _openingValue;
        private int _closingValue;
        /// <summary>
        /// Locked by the unit toggle and index handlers while they rewrite the fields. It is
        /// exposed through SyncRoot so readers can lock it and read a consistent set.
        /// </summary>
        private readonly object _syncRoot = new Object();
        private bool _isStartOpen;

        private Parameter _interrupterDirectionIndicatorParameter;
        private Parameter _closingPositionParameter;
        private Parameter _openingPositionParameter;
        private Parameter _onTimeIndicatorParameter;
        private Parameter _offTimeIndicatorParameter;

        public InterrupterObject(Parameter startStopIndicatorParameter,
            Parameter closingPositionParameter,
            Parameter openingPositionParameter,
            Parameter onTimeIndicatorParameter,
            Parameter offTimeIndicatorParameter)
        {
            _interrupterDirectionIndicatorParameter = startStopIndicatorParameter;
            _closingPositionParameter = closingPositionParameter;
            _openingPositionParameter = openingPositionParameter;
            _onTimeIndicatorParameter = onTimeIndicatorParameter;
            _offTimeIndicatorParameter = offTimeIndicatorParameter;

            long minValue = 0;
            long maxValue = 0;
            float? factorValue = null;

            // Convert.ToBoolean turns a null direction value into false.
            _isStartOpen = Convert.ToBoolean(_interrupterDirectionIndicatorParameter.Value);
            // When a factor is returned, value and range are divided by it so the slider works in
            // whole steps; e.g. a value of 20 with factor 4 gives 5, and a range 0..40 gives
            // 0..10.
            if (IntegerParameterUtility.GetIntegerRangeForSlider(_closingPositionParameter, out minValue, out maxValue, out factorValue))
            {
                // Convert.ToInt32 of a float rounds to the nearest whole number, with ties going
                // to the even one. With factor 4, a value of 22 gives 5.5 and stores 6, while 18
                // gives 4.5 and stores 4.
                _closingValue = Convert.ToInt32(Convert.ToSingle(_closingPositionParameter.Value) / factorValue.Value);
                _closingRangeMin = Convert.ToInt32(minValue / factorValue.Value);
                _closingRangeMax = Convert.ToInt32(maxValue / factorValue.Value);
            }
            else
            {
                // Without a factor, the helper's range is used unscaled.
                _closingValue = Convert.ToInt32(_closingPositionParameter.Value);
                _closingRangeMin = Convert.ToInt32(minValue);
                _closingRangeMax = Convert.ToInt32(maxValue);
            }

            // The locals are reset so nothing from the closing position's call carries over into
            // the opening position's.
            minValue = 0;
            maxValue = 0;
            factorValue = null;
            if (IntegerParameterUtility.GetIntegerRangeForSlider(_openingPositionParameter, out minValue, out maxValue, out factorValue))
            {
                _openingValue = Convert.ToInt32(Convert.ToSingle(_openingPositionParameter.Value) / factorValue.Value);
                _openingRangeMin = Convert.ToInt32(minValue / factorValue.Value);
                _openingRangeMax = Convert.ToInt32(maxValue / factorValue.Value);
            }
            else
            {
                _openingValue = Convert.ToInt32(_openingPositionParameter.Value);
                _openingRangeMin = Convert.ToInt32(minValue);
                _openingRangeMax = Convert.ToInt32(maxValue);
            }

            // Only these three parameters are observed. The direction parameter also gets the unit
            // toggle handler, which ignores it.
            AddReferences(_openingPositionParameter);
            AddReferences(_closingPositionParameter);
            AddReferences(_interrupterDirectionIndicatorParameter);
        }

        public object SyncRoot
        {
            get { return _syncRoot; }
        }

        /// <summary>
        /// True when the direction parameter's value converts to true; OnIndexValueChanged
        /// refreshes it.
        /// </summary>
        public bool IsStartOpen
        {
            get { return _isStartOpen; }
        }

        public int ClosingRangeMin
        {
            get { return _closingRangeMin; }
        }

        public int ClosingRangeMax
        {
            get { return _closingRangeMax; }
        }

        public int OpeningRangeMin
        {
            get { return _openingRangeMin; }
        }

        public int OpeningRangeMax
        {
            get { return _openingRangeMax; }
        }

        public int OpeningValue
        {
            get { return _openingValue; }
        }

        public int ClosingValue
        {
            get { return _closingValue; }
        }

        /// <summary>
        /// Gives the on time as a percentage of on plus off time, rounded to one decimal: on 1 and
        /// off 2 give 33.3, and on 3 and off 1 give 75. When both are zero, 0/0 is NaN as a float,
        /// and Math.Round returns NaN.
        /// </summary>
        public double CalculateSpeed()
        {
            float onTime = Convert.ToSingle(_onTimeIndicatorParameter.Value);
            float offTime = Convert.ToSingle(_offTimeIndicatorParameter.Value);
            float actuatorMovingTimePercentage = (onTime / (onTime + offTime)) * 100;
            return Math.Round(actuatorMovingTimePercentage, 1);
        }

        private static bool IsIntegerType(Parameter parameter)
        {
            // Only the six 8, 16 and 32-bit signed and unsigned types count as integer; any other
            // data type fails.
            return (parameter.IndexReference.IndexDataType == (DataTypeDefinition)DataTypeDefinition.Unsigned8 ||
                    parameter.IndexReference.IndexDataType == (DataTypeDefinition)DataTypeDefinition.Unsigned16 ||
                    parameter.IndexReference.IndexDataType == (DataTypeDefinition)DataTypeDefinition.Unsigned32 ||
                    parameter.IndexReference.IndexDataType == (DataTypeDefinition)DataTypeDefinition.Signed8 ||
                    parameter.IndexReference.IndexDataType == (DataTypeDefinition)DataTypeDefinition.Signed16 ||
                    parameter.IndexReference.IndexDataType == (DataTypeDefinition)DataTypeDefinition.Signed32);
        }

        private void AddReferences(Parameter parameter)
        {
            // Each call adds one more handler and one more observer registration; the constructor
            // calls this once per parameter.
            parameter.OnUnitSystemValueToggle += new EventHandler(Parameter_OnUnitSystemValueToggle);
            parameter.IndexReference.AddObserver(this);
        }

        private void Parameter_OnUnitSystemValueToggle(object sender, EventArgs e)
        {
            lock (SyncRoot)
            {
                Parameter unitParameter = sender as Parameter;
                // The sender is matched by ParameterID. A toggle from the direction parameter
                // matches neither branch and changes nothing.
                if (unitParameter.ParameterID == _closingPositionParameter.ParameterID)
                {
                    long minValue = 0;
                    long maxValue = 0;
                    float? factorValue = null;
                    // A unit change can alter both the value and the limits, so the range is
                    // recomputed here. OnIndexValueChanged refreshes only the value.
                    if (IntegerParameterUtility.GetIntegerRangeForSlider(_closingPositionParameter, out minValue, out maxValue, out factorValue))
                    {
                        _closingValue = Convert.ToInt32(Convert.ToSingle(_closingPositionParameter.Value) / factorValue.Value);
                        _closingRangeMin = Convert.ToInt32(minValue / factorValue.Value);
                        _closingRangeMax = Convert.ToInt32(maxValue / factorValue.Value);
                    }
                    else
                    {
                        _closingValue = Convert.ToInt32(_closingPositionParameter.Value);
                        _closingRangeMin = Convert.ToInt32(minValue);
                        _closingRangeMax = Convert.ToInt32(maxValue);
                    }
                }
                else if (unitParameter.ParameterID == _openingPositionParameter.ParameterID)
                {
                    long minValue = 0;
                    long maxValue = 0;
                    float? factorValue = null;
                    if (IntegerParameterUtility.GetIntegerRangeForSlider(_openingPositionParameter, out minValue, out maxValue, out factorValue))
                    {
                        _openingValue = Convert.ToInt32(Convert.ToSingle(_openingPositionParameter.Value) / factorValue.Value);
                        _openingRangeMin = Convert.ToInt32(minValue / factorValue.Value);
                        _openingRangeMax = Convert.ToInt32(maxValue / factorValue.Value);
                    }
                    else
                    {
                        _openingValue = Convert.ToInt32(_openingPositionParameter.Value);
                        _openingRangeMin = Convert.ToInt32(minValue);
                        _openingRangeMax = Convert.ToInt32(maxValue);
                    }
                }
            }
        }

        /// <summary>
        /// Expects exactly five parameters: the first must refer to a Bool index and the other four
        /// to integer indexes as IsIntegerType defines them. The first failure stops the check and
        /// leaves its message in errorMsgIfAny, which is empty on success.
        /// </summary>
        public static bool ValidateParameters(ReadOnlyCollection<Parameter> readOnlyCollection,
            out string errorMsgIfAny)
        {
            errorMsgIfAny = String.Empty;
            // A set of any other size is rejected before any element is read.
            if (readOnlyCollection.Count != 5)
            {
                errorMsgIfAny = "Invalid extra display parameters encountered. No of parameters that the extra display control expects is 5.";
                return false;
            }

            Parameter firstParameter = readOnlyCollection[0];
            if (firstParameter.IndexReference.IndexDataType != (DataTypeDefinition)(DataTypeDefinition.Bool))
            {
                errorMsgIfAny = String.Format("Invalid extra display parameter : {0} encountered. The first parameter to indicate interrupter time direction should always be a boolean.", firstParameter.ParameterID);
                return false;
            }

            // Starts at 1 because the first parameter was already checked as a Bool.
            for (int iter = 1; iter < readOnlyCollection.Count; iter++)
            {
                Parameter indexParameter = readOnlyCollection[iter];
                if (!IsIntegerType(indexParameter))
                {
                    errorMsgIfAny = String.Format("Invalid extra display parameter : {0} encountered. Expected parameter should refer an integer type.", indexParameter.ParameterID);
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// The position as the slider holds it: divided by the slider factor when one applies.
        /// </summary>
        private static int GetSliderValue(Parameter positionParameter)
        {
            long minValue;
            long maxValue;
            float? factorValue;
            if (IntegerParameterUtility.GetIntegerRangeForSlider(positionParameter, out minValue, out maxValue, out factorValue))
            {
                return Convert.ToInt32(Convert.ToSingle(positionParameter.Value) / factorValue.Value);
            }
            // Without a factor, the raw value is converted; Convert.ToInt32 of a null object
            // yields 0.
            return Convert.ToInt32(positionParameter.Value);
        }

        #region IIndexDataObserver Members

        /// <summary>
        /// Values are matched by index name. As in the constructor and unit toggle, the positions
        /// are stored scaled by the slider factor.
        /// </summary>
        public void OnIndexValueChanged(string indexName, byte indexID, ushort objectID, object newValue)
        {
            lock (SyncRoot)
            {
                // Each branch ignores newValue and re-reads the parameter, so the fields reflect
                // the parameter's value at the time of the call. If two parameters share an index
                // name, only the first matching branch runs.
                if (indexName == _interrupterDirectionIndicatorParameter.IndexReference.Name)
                {
                    _isStartOpen = Convert.ToBoolean(_interrupterDirectionIndicatorParameter.Value);
                }
                else if (indexName == _openingPositionParameter.IndexReference.Name)
                {
                    _openingValue = GetSliderValue(_openingPositionParameter);
                }
                else if (indexName == _closingPositionParameter.IndexReference.Name)
                {
                    _closingValue = GetSliderValue(_closingPositionParameter);
                }
            }
        }

        #endregion
    }
}
