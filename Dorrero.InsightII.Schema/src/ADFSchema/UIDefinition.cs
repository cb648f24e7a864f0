using System.Xml.Serialization;

namespace Dorrero.InsightII.Schema.ADFSchema
{
    #region Configuration nodes

    public class ActuatorUIDefinition
    {
        public ActuatorUIDefinitionConfigNodeLevel1 ConfigNodeLevel1 { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1
    {
        public string IndexReference { get; set; }
        public ConfigNodeContents ConfigNodeContents { get; set; }
        [XmlElement("ConfigNodeLevel2")]
        public ActuatorUIDefinitionConfigNodeLevel1ConfigNodeLevel2[] ConfigNodeLevel2 { get; set; }
        public ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollection DataLoggerSectionCollection { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1ConfigNodeLevel2
    {
        public CultureNeutralString CS_CONFIG_NODE_ID { get; set; }
        public ConfigNodeContents ConfigNodeContents { get; set; }
        [XmlElement("ConfigNodeLevel3")]
        public ActuatorUIDefinitionConfigNodeLevel1ConfigNodeLevel2ConfigNodeLevel3[] ConfigNodeLevel3 { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1ConfigNodeLevel2ConfigNodeLevel3
    {
        public CultureNeutralString CS_CONFIG_NODE_ID { get; set; }
        public ConfigNodeContents ConfigNodeContents { get; set; }
        [XmlElement("ConfigNodeLevel4")]
        public ActuatorUIDefinitionConfigNodeLevel1ConfigNodeLevel2ConfigNodeLevel3ConfigNodeLevel4[] ConfigNodeLevel4 { get; set; }
    }

    public class ActuatorUIDefinitionConfigNodeLevel1ConfigNodeLevel2ConfigNodeLevel3ConfigNodeLevel4
    {
        public CultureNeutralString CS_CONFIG_NODE_ID { get; set; }
        public ConfigNodeContents ConfigNodeContents { get; set; }
    }

    /// <summary>
    /// What a configuration node shows: parameter groups and/or an extra display.
    /// </summary>
    public class ConfigNodeContents
    {
        public UserLoginLevel Permission { get; set; }
        public string HelpID { get; set; }
        public ParameterGroupCollection ParameterGroupCollection { get; set; }
        public ConfigNodeContentsExtraDisplayConfigNode ExtraDisplayConfigNode { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] ConfigAssetReference { get; set; }
    }

    public class ConfigNodeContentsExtraDisplayConfigNode
    {
        public ConfigNodeContentsExtraDisplayConfigNodeDisplayStyle DisplayStyle { get; set; }
        public ConfigNodeContentsExtraDisplayConfigNodeDisplayUIType DisplayUIType { get; set; }
        [XmlArrayItem("Parameter")]
        public ConfigNodeContentsExtraDisplayConfigNodeParameter[] ExtraDisplayParameterInfo { get; set; }
    }

    public class ConfigNodeContentsExtraDisplayConfigNodeParameter
    {
        public IndexReferencing IndexReferencing { get; set; }
        public CultureNeutralString CS_DISPLAY_NAME_ID { get; set; }
        public CultureNeutralString CS_TOOL_TIP_KEY { get; set; }
        public float ScalingFactor { get; set; }
        [XmlIgnore]
        public bool ScalingFactorSpecified { get; set; }
    }

    /// <summary>
    /// Names a data-model index; the element name says whether it is a plain or a bit index.
    /// </summary>
    public class IndexReferencing
    {
        [XmlElement("NormalIndexReference", typeof(string))]
        [XmlElement("BooleanIndexReference", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }
        [XmlIgnore]
        public ItemChoiceType1 ItemElementName { get; set; }
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType1
    {
        NormalIndexReference,
        BooleanIndexReference
    }

    #endregion Configuration nodes

    #region Parameter groups

    public class ParameterGroupCollection
    {
        [XmlElement("ParameterGroup")]
        public ParameterGroupCollectionParameterGroup[] ParameterGroup { get; set; }
        public ParameterGroupCollectionActionButtonGroup ActionButtonGroup { get; set; }
        [XmlArrayItem("EditorRelation")]
        public ParameterGroupCollectionEditorRelation[] ParamEditorRelations { get; set; }
    }

    public class ParameterGroupCollectionParameterGroup
    {
        public CultureNeutralString CS_GROUP_NAME_ID { get; set; }
        public UserLoginLevel Permission { get; set; }
        [XmlArrayItem("Parameter")]
        public ParameterGroupCollectionParameterGroupParameter[] ParameterCollection { get; set; }
    }

    public class ParameterGroupCollectionParameterGroupParameter
    {
        public CultureNeutralString CS_DISPLAY_NAME_ID { get; set; }
        public CultureNeutralString CS_TOOL_TIP_KEY { get; set; }
        public IndexReferencing IndexReferencing { get; set; }
        public UserLoginLevel ViewLoginLevel { get; set; }
        public UserLoginLevel EditLoginLevel { get; set; }
        public float ScalingFactor { get; set; }
        [XmlIgnore]
        public bool ScalingFactorSpecified { get; set; }
        public byte NumberOfDecimalPlaces { get; set; }
        [XmlIgnore]
        public bool NumberOfDecimalPlacesSpecified { get; set; }
        public ParameterGroupCollectionParameterGroupParameterParameterSuffixString ParameterSuffixString { get; set; }
        public ParameterGroupCollectionParameterGroupParameterParamEditorType ParamEditorType { get; set; }
        public ParameterGroupCollectionParameterGroupParameterAdditionalConstraints AdditionalConstraints { get; set; }
    }

    public class ParameterGroupCollectionParameterGroupParameterParameterSuffixString
    {
        [XmlElement("MetricUnitSuffixString", typeof(MetricUnitSuffix))]
        [XmlElement("NeutralUnitSuffixString", typeof(NeutralUnitSuffix))]
        public object Item { get; set; }
    }

    public class ParameterGroupCollectionParameterGroupParameterAdditionalConstraints
    {
        [XmlElement("EnumDataType", typeof(EnumDataType))]
        [XmlElement("Range", typeof(ParameterGroupCollectionParameterGroupParameterAdditionalConstraintsRange))]
        public object Item { get; set; }
    }

    public class ParameterGroupCollectionParameterGroupParameterAdditionalConstraintsRange
    {
        public float Min { get; set; }
        public float Max { get; set; }
    }

    public class EnumDataType
    {
        [XmlElement("EnumLiteral")]
        public EnumDataTypeEnumLiteral[] EnumLiteral { get; set; }
    }

    public class EnumDataTypeEnumLiteral
    {
        public CultureNeutralString StringValue { get; set; }
        public int IntValue { get; set; }
    }

    public class ParameterGroupCollectionActionButtonGroup
    {
        public CultureNeutralString CS_GROUP_NAME_ID { get; set; }
        public UserLoginLevel Permission { get; set; }
        [XmlArrayItem("ActionButton")]
        public ParameterGroupCollectionActionButtonGroupActionButton[] ActionButtonCollection { get; set; }
    }

    public class ParameterGroupCollectionActionButtonGroupActionButton
    {
        public CultureNeutralString CS_DISPLAY_NAME_ID { get; set; }
        public CultureNeutralString CS_DISPLAY_CAPTION_ID { get; set; }
        public UserLoginLevel Permission { get; set; }
        [XmlElement("Command")]
        public ParameterGroupCollectionActionButtonGroupActionButtonCommand[] Command { get; set; }
    }

    /// <summary>
    /// One index write sent by an action button, followed by a delay in milliseconds.
    /// </summary>
    public class ParameterGroupCollectionActionButtonGroupActionButtonCommand
    {
        public ParameterGroupCollectionActionButtonGroupActionButtonCommandWriteIndex WriteIndex { get; set; }
        public ushort Delay { get; set; }
    }

    public class ParameterGroupCollectionActionButtonGroupActionButtonCommandWriteIndex
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ObjectID { get; set; }
        public byte IndexID { get; set; }
        public byte IndexFieldLength { get; set; }
        [XmlElement(DataType = "hexBinary")]
        public byte[] IndexData { get; set; }
    }

    public class ParameterGroupCollectionEditorRelation
    {
        public string PrimaryParameterReference { get; set; }
        public ParameterGroupCollectionEditorRelationTarget Target { get; set; }
        public ParameterGroupCollectionEditorRelationOnPrimaryParameterValue OnPrimaryParameterValue { get; set; }
    }

    public class ParameterGroupCollectionEditorRelationTarget
    {
        [XmlElement("TargetParameterID", typeof(string))]
        [XmlElement("TargetParameterGroupID", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }
        [XmlIgnore]
        public ItemChoiceType2 ItemElementName { get; set; }
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType2
    {
        TargetParameterID,
        TargetParameterGroupID
    }

    public class ParameterGroupCollectionEditorRelationOnPrimaryParameterValue
    {
        public ParameterGroupCollectionEditorRelationOnPrimaryParameterValueActionOnTargetSection ActionOnTargetSection { get; set; }
        public bool PrimaryParameterValue { get; set; }
    }

    #endregion Parameter groups

    #region Enumerations
    // Converted by name to the Interfaces enums (LoginLevel, MetricUnit, NeutralUnit,
    // ParamEditorType, DisplayStyle, DisplayUIType, EditorAction, FieldColor, MarkerStyle), so the
    // member names follow those enums.

    public enum UserLoginLevel
    {
        VIEWER,
        USER,
        SERVICE_ENGINEER,
        DORRERO_ENGINEER,
        ERROR
    }

    public enum MetricUnitSuffix
    {
        Mm,
        Cm,
        M,
        Degc,
        Nm,
        N,
        Kg,
        Bar,
        Lph,
        Lpm,
        Mmps,
        Mps
    }

    public enum NeutralUnitSuffix
    {
        Voltage,
        MilliVoltage,
        Ampere,
        MilliAmp,
        Deg,
        Percent,
        Sec,
        MSecs
    }

    public enum ParameterGroupCollectionParameterGroupParameterParamEditorType
    {
        STRING_EDITOR,
        HEX_STRING_EDITOR,
        COMBOBOX_EDITOR,
        CHOICE_EDITOR,
        CHECKBOX_EDITOR,
        NumericTextBox,
        SliderWithTextBox
    }

    public enum ConfigNodeContentsExtraDisplayConfigNodeDisplayStyle
    {
        Popup,
        Docked
    }

    public enum ConfigNodeContentsExtraDisplayConfigNodeDisplayUIType
    {
        Interrupter,
        ValveStrokeDiagram
    }

    public enum ParameterGroupCollectionEditorRelationOnPrimaryParameterValueActionOnTargetSection
    {
        Enable,
        Disable,
        Show,
        Hide
    }

    #endregion Enumerations
}
