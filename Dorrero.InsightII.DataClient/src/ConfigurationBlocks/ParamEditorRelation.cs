using System;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.ConfigurationManager;
using System.Resources;
using System.Xml.Serialization;


namespace Dorrero.InsightII.DataClient.ConfigurationBlocks
{
    /// <summary>
    /// Describes one rule: when the primary parameter takes PrimaryParameterValue,
    /// ActionOnTargetSection is applied to the target named by TargetReference.
    /// </summary>
    [Serializable]
    public class ParamEditorRelation
    {
        /// <summary>
        /// Parameterless constructor kept for serialization; every property stays null or default
        /// until set.
        /// </summary>
        internal ParamEditorRelation()
        {
        }

        /// <summary>
        /// Arguments are stored as given, with no check for null or empty references.
        /// </summary>
        internal ParamEditorRelation(string primaryParamReference,string targetReference,
                                      bool primaryParamValue,
                                      TargetType editorTargetType,
                                      EditorAction actionOnTargetSection)
	    {
            this.PrimaryParameterReference = primaryParamReference;
            this.TargetReference = targetReference;
            this.EditorTargetType = editorTargetType;
            this.ActionOnTargetSection = actionOnTargetSection;
            this.PrimaryParameterValue = primaryParamValue;
        }


        /// <summary>
        /// When the value associated with this param reference changes ,this editor relation will be evaulated
        /// </summary>
        public string PrimaryParameterReference
        {
            get;
            internal set;
        }

        /// <summary>
        /// A string key that identifies the editor or section associated with this editor relation.
        /// </summary>
        public string TargetReference
        {
            get;
            internal set;
        }

        /// <summary>
        /// Specifies the type of target reference of this relation. To be used as follows. If the relation states that a field should
        /// be displayed , then the target type would be a section ,since we only hide or show sections. However if the target type
        /// is an editor then the relation must specify the field in which the value should be enabled or disabled.
        /// </summary>
        public TargetType EditorTargetType
        {
            get;
            internal set;
        }

        /// <summary>
        /// Specifies what action should happen to the target section or field when the primary parameter value changes.
        /// </summary>
        public EditorAction ActionOnTargetSection
        {
            get;
            internal set;
        }

        /// <summary>
        /// A parameter value which, when set, will activate the editor rulle this object describes and cause the correct Action ,EditorEffect
        /// to activate on the editor belonging to the TargetRefernce Id. It is the value the primary Parameter Reference must take, 
        /// to enable this editor relation and start the action defined in the effect property.
        /// </summary>
        public bool PrimaryParameterValue
        {
            get;
            internal set;
        }


        /// <summary>
        /// Generates another ParamEditorRelation object which is a counter ParamEditorRelation to the object which is seeked.
        /// ei. if this relation say's when the param A is 1 then hide field B ,then this method will generate a relation of the type
        /// 'when Param A is 0 then show field B'
        /// </summary>
        /// <returns>Counter Param Editor Relationship of this object.</returns>
        public ParamEditorRelation GenerateCounterRelation()
        {
            // MemberwiseClone gives a shallow copy, so both references and the target type are
            // shared with this relation and only the two fields below differ.
            ParamEditorRelation counterRelation = this.MemberwiseClone() as ParamEditorRelation;

            //reverse the boolean value
            counterRelation.PrimaryParameterValue = !counterRelation.PrimaryParameterValue;

            //reverse the action , hide - > show , show - > hide
            if (counterRelation.ActionOnTargetSection == EditorAction.Hide)
                counterRelation.ActionOnTargetSection = EditorAction.Show;
            else
                counterRelation.ActionOnTargetSection = EditorAction.Hide;

            // Any action other than Hide becomes Hide, so generating the counter of a counter
            // gives back the original only when the action was Hide or Show.
            return counterRelation;

        }

    }
}
