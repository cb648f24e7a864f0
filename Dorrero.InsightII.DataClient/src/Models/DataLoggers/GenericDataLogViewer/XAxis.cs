/*
 * Describes an x axis by its definition, optional scaling factor, signedness and data provider.
 * Each is null or false after the parameterless constructor until set internally.
 */
using System;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    [Serializable]
    public class XAxis
    {
        internal XAxis()
        {
        }

        public AxisDefinition Definition { get; internal set; }

        public float? ScalingFactor { get; internal set; }

        public bool IsUnSigned { get; internal set; }

        public IXAxisDataProvider AxisDataProvider { get; internal set; }
    }
}
