/*
 * Holds lookup tables for event log metadata: analog field names and IDs and analog event
 * definitions keyed by int, event ID strings mapped to int field IDs, and per-field bit maps keyed
 * by a UInt16 field ID and then an int bit. The constructor fills every table with an empty
 * collection, and callers fill and read them directly through the public properties.
 */
using System;
using System.Collections.Generic;
using Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer;

namespace Dorrero.InsightII.EventLogControls
{
    public class EventLogMetaData
    {
        #region Constructors

        public EventLogMetaData()
        {
            this.IsAnalogFieldDefined = new List<bool>();
            // The list starts with six false entries, so indices 0 to 5 are valid without adding
            // more.
            for (int i = 0; i < 6; i++)
            {
                this.IsAnalogFieldDefined.Add(false);
            }

            // Every map starts empty rather than null; a setter can still replace one, including
            // with null.
            this.AnalogEventDefinitionMap = new Dictionary<int,AnalogEvent>();
            this.AnalogFieldIDMap = new Dictionary<int,string>();
            this.AnalogFieldNameMap = new Dictionary<int,string>();
            this.EventIDFieldIDMap = new Dictionary<string,int>();
            // Only the outer map exists here; each field's inner dictionary must be created before
            // bits can be added.
            this.FieldID_BitIDMap = new Dictionary<UInt16, Dictionary<int, string>>();
            this.FieldID_BitNameMap = new Dictionary<UInt16, Dictionary<int, string>>();
        }
        #endregion
        public Dictionary<int, string> AnalogFieldNameMap { get; set; }
        /// <summary>
        /// Keys use the default string comparer, so lookups are case-sensitive.
        /// </summary>
        public Dictionary<String, int> EventIDFieldIDMap { get; set; }

        public Dictionary<int, String> AnalogFieldIDMap { get; set; }
        public Dictionary<int, AnalogEvent> AnalogEventDefinitionMap { get; set; }
        /// <summary>
        /// The outer key is UInt16 while other field maps use int, so an int field ID needs a cast
        /// to look up here.
        /// </summary>
        public Dictionary<UInt16, Dictionary<int, string>> FieldID_BitIDMap { get; set; }
        public Dictionary<UInt16, Dictionary<int, string>> FieldID_BitNameMap { get; set; }
        public List<bool> IsAnalogFieldDefined { get; set; }
    }
}
