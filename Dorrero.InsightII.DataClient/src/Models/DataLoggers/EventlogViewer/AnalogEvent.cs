/*
 * Describes one analog event by its ID, display name, field reference ID, value range and chart,
 * all set through the internal constructor. AdditionalScalingInformation is not assigned there, so
 * it stays null unless set through its internal setter.
 */
using System;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer
{
    [Serializable]
    public class AnalogEvent
    {
        internal AnalogEvent()
        {
        }

        internal AnalogEvent(ushort fieldReferenceID, string id, string displayName, float rangeMinValue, float rangeMaxValue, IChart chart)
        {
            FieldReferenceID = fieldReferenceID;
            ID = id;
            DisplayName = displayName;
            RangeMinValue = rangeMinValue;
            RangeMaxValue = rangeMaxValue;
            Chart = chart;
        }

        public string ID { get; internal set; }

        public string DisplayName { get; internal set; }

        public ushort FieldReferenceID { get; internal set; }

        public float RangeMinValue { get; internal set; }

        public float RangeMaxValue { get; internal set; }

        public ScaleInformation AdditionalScalingInformation { get; internal set; }

        public IChart Chart { get; internal set; }
    }
}
