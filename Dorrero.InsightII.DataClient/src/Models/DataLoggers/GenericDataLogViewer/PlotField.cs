using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    /// <summary>
    /// Represents a Y field on a particular plot and details how it should be plotted i.e. color, marker style etc.
    /// </summary>
    [Serializable]
    public class PlotField
    {
        /// <summary>
        /// Defaults give a visible 1-pixel line with no point markers until the loader overrides
        /// them.
        /// </summary>
        internal PlotField()
        {
            this.PlotPointMarkerStyle = MarkerStyle.None;
            this.PlotPointMarkerSize = 1;
            this.PlotLineWidth = 1;
        }

        /// <summary>
        /// FieldReferenceID of this field.
        /// </summary>
        public UInt16 FieldReferenceID
        {
            get;
            internal set;
        }

        /// <summary>
        /// Optional FieldReferenceID of fields to be used as this field's X value.
        /// </summary>
        public UInt16 X_FieldReferenceID
        {
            // Zero is the default when no X field is assigned.
            get;
            internal set;
        }

        /// <summary>
        /// Name to be displayed.
        /// </summary>
        public string DisplayName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Color field should be drawn in.
        /// </summary>
        public FieldColor Color
        {
            get;
            internal set;
        }

        /// <summary>
        /// Thickness of field line.
        /// </summary>
        public int PlotLineWidth
        {
            get;
            internal set;
        }

        /// <summary>
        /// Size of marker on plot point.
        /// </summary>
        public int PlotPointMarkerSize
        {
            get;
            internal set;
        }

        /// <summary>
        /// Marker style for plot point.
        /// </summary>
        public MarkerStyle PlotPointMarkerStyle
        {
            get;
            internal set;
        }

        /// <summary>
        /// Scaling factor applied to this field.
        /// </summary>
        public float? ScalingFactor
        {
            // Null means no scaling factor is set for this field.
            get;
            internal set;
        }

        /// <summary>
        /// True if this field is unsigned.
        /// </summary>
        public bool IsUnsigned
        {
            get;
            internal set;
        }

        /// <summary>
        /// Scaling factor applied to the optional X_FieldReferenceID field.
        /// </summary>
        public float? X_ScalingFactor
        {
            // Null means the X field has no scaling factor.
            get;
            internal set;
        }

        /// <summary>
        /// True if the X_FieldReferenceID field is unsigned.
        /// </summary>
        public bool X_IsUnsigned
        {
            get;
            internal set;
        }
    }
}
