/*
 * Pairs a scaling factor with a number of decimal places. Both are fixed by the internal
 * constructor because the setters are private.
 */
using System;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer
{
    [Serializable]
    public class ScaleInformation
    {
        internal ScaleInformation(float scalingFactor, int noOfDecimalPlaces)
        {
            ScalingFactor = scalingFactor;
            NumberOfDecimalPlaces = noOfDecimalPlaces;
        }

        public int NumberOfDecimalPlaces { get; private set; }

        public float ScalingFactor { get; private set; }
    }
}
