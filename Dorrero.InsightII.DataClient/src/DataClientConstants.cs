/*
 * Gathers fixed name strings and two byte counts as const members of an internal class that cannot
 * be instantiated, since its only constructor is private; callers reach each value through the
 * type name. The strings are grouped as event references, axis kinds, chart kinds, data types,
 * constraints, logger kinds, unit suffixes, editor relation targets and index reference kinds.
 */
namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// This class contains all the constants used by DataClient API.
    /// </summary>
    internal class DataClientConstants
    {
        #region Constructor

        /// <summary>
        /// Private constructor. No instances allowed.
        /// </summary>
        private DataClientConstants()
        {
        }

        #endregion Constructor

        // Below all values kept public for read availability.

        #region XML Element / Attribute Name Constants

        public const string DIGITAL_EVT_REF_INDICATOR = "DigitalEventReference";
        /// <summary>
        /// Because these are const fields, each value is copied into every place that uses it when
        /// that code is compiled. Editing a string here changes every use in this assembly on the
        /// next build, and each value must match its counterpart character for character.
        /// </summary>
        public const string ANALOG_EVT_REF_INDICATOR = "AnalogEventReference";
        public const string INCREMENTAL_X_AXIS_INDICATOR = "IncrementalValue";
        public const string FIELD_REF_X_AXIS_INDICATOR = "FieldReferenceID";
        public const string LINE_PLOT_TYPE_ENTRY = "LineChart";
        public const string BAR_PLOT_TYPE_ENTRY = "BarChart";
        public const string BOOL_DATA_TYPE_ENTRY = "BooleanDataType";
        public const string STRING_DATA_TYPE_ENTRY = "StringDataType";
        public const string INTEGER_DATA_TYPE_ENTRY = "IntegerDataType";
        public const string UN_INTEGER_DATA_TYPE_ENTRY = "UnsignedIntegerDataType";
        public const string CULTURE_INVARIANT_ENTRY = "CultureSpecificString";
        public const string ADD_CONSTRAINT_INTEGER_ENTRY = "IntegerRange";
        public const string ADD_CONSTRAINT_ENUMERATION_ENTRY = "EnumDataType";
        public const string EVENT_LOG_ENTRY = "EventLog";
        public const string BLUETOOTH_LOG_ENTRY = "BluetoothLog";
        public const string SETTINGS_LOG_ENTRY = "SettingsLog";
        public const string MISC_LOG_ENTRY = "MiscLogViewer";
        public const string GENERIC_LOG_ENTRY = "DataLogViewer";

        public const string METRIC_UNIT_INDICATOR = "MetricUnitSuffixString";
        public const string NEUTRAL_UNIT_INDICATOR = "NeutralUnitSuffixString";
     
        public const string EDITOR_RELATION_PARAM_TARGET = "TargetParameterReference";
        public const string EDITOR_RELATION_PARAMGROUP_TARGET = "TargetParameterGroupReference";

        public const string INDEX_REF_NORMAL_ENTRY = "NormalIndexReference";
        public const string INDEX_REF_BOOLEAN_ENTRY = "BooleanIndexReference";

        #endregion

        #region Length Of Data

        /// <summary>
        /// Four is the byte size of an Int32 and two the byte size of an Int16, the same as
        /// sizeof(int) and sizeof(short).
        /// </summary>
        public const int INTEGER_BYTES_LENGTH = 4;
        public const int SHORT_BYTES_LENGTH = 2;

        #endregion
    }
}
