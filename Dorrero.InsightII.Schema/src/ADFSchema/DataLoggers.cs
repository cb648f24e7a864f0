using System.Xml.Serialization;

namespace Dorrero.InsightII.Schema.ADFSchema
{
    #region Sections

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollection
    {
        public CultureNeutralString CS_DATA_LOGGER_SECTION_COLLECTION_HEADER { get; set; }
        [XmlElement("DataLoggerSection")]
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSection[] DataLoggerSection { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSection
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] AssetReference { get; set; }
        public CultureNeutralString CS_DATA_LOGGER_SECTION_HEADER { get; set; }
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinition UIDefinition { get; set; }
    }

    /// <summary>
    /// The data loggers of one asset, by viewer kind.
    /// </summary>
    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinition
    {
        [XmlElement("EventLog")]
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLog[] EventLog { get; set; }
        [XmlArrayItem("FieldReferenceID")]
        public ushort[] EventLogAvailableDigitalFieldRefIDs { get; set; }
        [XmlElement("DataLogViewer")]
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionDataLogViewer[] DataLogViewer { get; set; }
        [XmlElement("SettingsLog")]
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionSettingsLog[] SettingsLog { get; set; }
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionBluetoothLog BluetoothLog { get; set; }
        [XmlElement("MiscellaneousAndMaintenanceLog")]
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLog[] MiscellaneousAndMaintenanceLog { get; set; }
    }

    /// <summary>
    /// Name and data-log module of a logger.
    /// </summary>
    public class DataLoggerDetails
    {
        public CultureNeutralString CS_DISPLAY_ID { get; set; }
        public ushort ModuleID { get; set; }
    }

    #endregion Sections

    #region Event log

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLog
    {
        public DataLoggerDetails DataLoggerDetails { get; set; }
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerData EventLoggerData { get; set; }
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshot EventSnapshot { get; set; }
        public short TimeIncorrectBitPosition { get; set; }
        [XmlIgnore]
        public bool TimeIncorrectBitPositionSpecified { get; set; }
        public ushort TimeIncorrectFieldID { get; set; }
        [XmlIgnore]
        public bool TimeIncorrectFieldIDSpecified { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerData
    {
        [XmlArrayItem("Event")]
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataEvent[] DigitalData { get; set; }
        [XmlArrayItem("Field")]
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataField[] AnalogData { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataEvent
    {
        public CultureNeutralString CS_EVENT_DISPLAY_ID { get; set; }
        public int BitPosition { get; set; }
        public int FieldReferenceID { get; set; }
        [XmlIgnore]
        public bool FieldReferenceIDSpecified { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataField
    {
        public CultureNeutralString CS_FIELD_DISPLAY_ID { get; set; }
        public ushort FieldReferenceID { get; set; }
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataFieldRange Range { get; set; }
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataFieldScalingInformation ScalingInformation { get; set; }
        public PlotType PlotType { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataFieldRange
    {
        public float Min { get; set; }
        public float Max { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataFieldScalingInformation
    {
        public float ScalingFactor { get; set; }
        public int NumberOfDecimalPlaces { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshot
    {
        [XmlArrayItem("EventParameterGroup")]
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroup[] EventParameterGroupCollection { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroup
    {
        public CultureNeutralString CS_EVENT_GROUP_DISPLAY_ID { get; set; }
        public int ViewID { get; set; }
        [XmlElement("AnalogEventReference", typeof(ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroupAnalogEventReference))]
        [XmlElement("DigitalEventReference", typeof(ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroupDigitalEventReference))]
        public object[] Items { get; set; }
    }

    /// <summary>
    /// Event holds the CS key of an analog field defined in EventLoggerData.
    /// </summary>
    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroupAnalogEventReference
    {
        public CultureNeutralString CS_DISPLAY_ID { get; set; }
        public string Event { get; set; }
    }

    /// <summary>
    /// Event holds the CS key of a digital event defined in EventLoggerData.
    /// </summary>
    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroupDigitalEventReference
    {
        public CultureNeutralString CS_DISPLAY_ID { get; set; }
        public string Event { get; set; }
    }

    #endregion Event log

    #region Generic graph log

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionDataLogViewer
    {
        public DataLoggerDetails DataLoggerDetails { get; set; }
        [XmlElement("DataLogView")]
        public GenericGraph[] DataLogView { get; set; }
    }

    public class GenericGraph
    {
        public PlotType PlotType { get; set; }
        public GenericGraphXAxes XAxes { get; set; }
        [XmlArrayItem("YAxis")]
        public GenericGraphYAxis[] YAxes { get; set; }
        public CultureNeutralString GraphName { get; set; }
    }

    public class PlotType
    {
        [XmlElement("BarChart", typeof(BarChartPlot))]
        [XmlElement("LineChart", typeof(LineChartPlot))]
        [XmlElement("SPLineChart", typeof(SPLineChartPlot))]
        [XmlElement("PointChart", typeof(PointChartPlot))]
        public object Item { get; set; }
    }

    public class BarChartPlot
    {
        public int BarWidth { get; set; }
    }

    public class LineChartPlot
    {
        public int LineWidth { get; set; }
        public int MarkerSize { get; set; }
        public PlotMarkerStyle MarkerStyle { get; set; }
        [XmlIgnore]
        public bool MarkerStyleSpecified { get; set; }
    }

    public class SPLineChartPlot
    {
        public int LineWidth { get; set; }
        public int MarkerSize { get; set; }
        public PlotMarkerStyle MarkerStyle { get; set; }
        [XmlIgnore]
        public bool MarkerStyleSpecified { get; set; }
    }

    public class PointChartPlot
    {
        public int MarkerSize { get; set; }
        public PlotMarkerStyle MarkerStyle { get; set; }
        [XmlIgnore]
        public bool MarkerStyleSpecified { get; set; }
    }

    public class GenericGraphXAxes
    {
        public GenericGraphXAxesXAxis XAxis { get; set; }
    }

    public class GenericGraphXAxesXAxis
    {
        public GenericAxisDefinition GenericAxisDefinition { get; set; }
        public float ScalingFactor { get; set; }
        [XmlIgnore]
        public bool ScalingFactorSpecified { get; set; }
        public bool IsUnsigned { get; set; }
        [XmlIgnore]
        public bool IsUnsignedSpecified { get; set; }
        public GenericGraphXAxesXAxisAxisBreakup AxisBreakup { get; set; }
    }

    /// <summary>
    /// X values come from a data-log field (its ID) or step by a fixed increment.
    /// </summary>
    public class GenericGraphXAxesXAxisAxisBreakup
    {
        [XmlElement("FieldReferenceID", typeof(ushort))]
        [XmlElement("IncrementalValue", typeof(float))]
        public object Item { get; set; }
    }

    public class GenericGraphYAxis
    {
        public GenericAxisDefinition GenericAxisDefinition { get; set; }
        public int MaxFieldsOnAxis { get; set; }
        [XmlArrayItem("PlotField")]
        public GenericGraphYAxisPlotField[] PlotFieldCollection { get; set; }
    }

    public class GenericGraphYAxisPlotField
    {
        public GenericGraphYAxisPlotFieldColor Color { get; set; }
        public CultureNeutralString CS_FIELD_DISPLAY_NAME { get; set; }
        public ushort FieldReferenceID { get; set; }
        public float ScalingFactor { get; set; }
        [XmlIgnore]
        public bool ScalingFactorSpecified { get; set; }
        public bool IsUnsigned { get; set; }
        [XmlIgnore]
        public bool IsUnsignedSpecified { get; set; }
        public int PlotLineWidth { get; set; }
        [XmlIgnore]
        public bool PlotLineWidthSpecified { get; set; }
        public PlotMarkerStyle PlotMarkerStyle { get; set; }
        [XmlIgnore]
        public bool PlotMarkerStyleSpecified { get; set; }
        public int PlotMarkerSize { get; set; }
        [XmlIgnore]
        public bool PlotMarkerSizeSpecified { get; set; }
        public GenericGraphYAxisPlotFieldXField XField { get; set; }
    }

    public class GenericGraphYAxisPlotFieldXField
    {
        public ushort X_FieldReferenceID { get; set; }
        public float X_ScalingFactor { get; set; }
        public bool X_IsUnsigned { get; set; }
        [XmlIgnore]
        public bool X_IsUnsignedSpecified { get; set; }
    }

    public class GenericAxisDefinition
    {
        public CultureNeutralString CS_LABEL { get; set; }
        public GenericAxisDefinitionRange Range { get; set; }
        public float Interval { get; set; }
        [XmlIgnore]
        public bool IntervalSpecified { get; set; }
    }

    public class GenericAxisDefinitionRange
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; }
    }

    /// <summary>
    /// Member names follow Interfaces.MarkerStyle.
    /// </summary>
    public enum PlotMarkerStyle
    {
        None,
        Square,
        Circle,
        Diamond,
        Triangle,
        Cross
    }

    /// <summary>
    /// Member names follow Interfaces.FieldColor.
    /// </summary>
    public enum GenericGraphYAxisPlotFieldColor
    {
        Aqua,
        Blue,
        DarkBlue,
        Green,
        GreenYellow,
        LemonChiffon,
        LightBlue,
        LightGreen,
        Lime,
        Purple,
        Red,
        SkyBlue,
        Teal,
        Violet,
        White,
        Yellow
    }

    #endregion Generic graph log

    #region Settings, Bluetooth, miscellaneous and maintenance logs

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionSettingsLog
    {
        public DataLoggerDetails DataLoggerDetails { get; set; }
        [XmlElement("SettingsParameter")]
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionSettingsLogSettingsParameter[] SettingsParameter { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionSettingsLogSettingsParameter
    {
        public CultureNeutralString CS_DISPLAY_NAME { get; set; }
        public IndexReferencing IndexReferencing { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionBluetoothLog
    {
        public DataLoggerDetails DataLoggerDetails { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLog
    {
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLogUIDefinition UIDefinition { get; set; }
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLogDataDefinition DataDefinition { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLogUIDefinition
    {
        public CultureNeutralString CS_CONFIG_NODE_ID { get; set; }
        [XmlArrayItem("MiscLogParameterGroup")]
        public MiscLogParameterGroupCollectionMiscLogParameterGroup[] MiscLogParameterGroupCollection { get; set; }
    }

    public class MiscLogParameterGroupCollectionMiscLogParameterGroup
    {
        public CultureNeutralString CS_GROUP_NAME_ID { get; set; }
        [XmlArrayItem("Parameter")]
        public MiscLogParameterGroupCollectionMiscLogParameterGroupParameter[] ParameterCollection { get; set; }
    }

    public class MiscLogParameterGroupCollectionMiscLogParameterGroupParameter
    {
        public CultureNeutralString CS_DISPLAY_NAME_ID { get; set; }
        public UserLoginLevel ViewLoginLevel { get; set; }
        public string MiscLogParameterDataReference { get; set; }
        public float ScalingFactor { get; set; }
        [XmlIgnore]
        public bool ScalingFactorSpecified { get; set; }
        public byte NumberOfDecimalPlaces { get; set; }
        [XmlIgnore]
        public bool NumberOfDecimalPlacesSpecified { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLogDataDefinition
    {
        [XmlArrayItem("DataEntry")]
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLogDataDefinitionDataEntry[] DataEntryCollection { get; set; }
    }

    /// <summary>
    /// One field of the maintenance data log; Name is what the parameters refer to.
    /// </summary>
    public class ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLogDataDefinitionDataEntry
    {
        public DataType DataType { get; set; }
        public byte NoOfBytes { get; set; }
        public ushort DataFieldID { get; set; }
        public ushort ModuleID { get; set; }
        public string Name { get; set; }
    }

    #endregion Settings, Bluetooth, miscellaneous and maintenance logs
}
