// Stand-in for the framework's chart library (System.Windows.Forms.DataVisualization.Charting), on
// plain WinForms/GDI+: series and their data points.
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>A named list of points drawn in one chart area against the primary or secondary Y axis.</summary>
    public class Series : ChartNamedElement
    {
        internal Chart Chart;

        public Series() { Points = new DataPointCollection(this); }
        public Series(string name) : this() { Name = name; }

        public DataPointCollection Points { get; }
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Column;
        /// <summary>Name of the chart area; empty means the first one.</summary>
        public string ChartArea { get; set; } = "";
        /// <summary>Empty takes a colour from the chart's palette.</summary>
        public Color Color { get; set; }
        public ChartValueType XValueType { get; set; }
        public AxisType YAxisType { get; set; }
        public bool IsVisibleInLegend { get; set; } = true;
        public bool Enabled { get; set; } = true;
        /// <summary>Text shown over a point; #VALX, #VALY (each with an optional {format}) and #SERIESNAME are replaced.</summary>
        public string ToolTip { get; set; } = "";
        public MarkerStyle MarkerStyle { get; set; }
        public int MarkerSize { get; set; } = 5;
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderDashStyle { get; set; } = ChartDashStyle.Solid;
    }

    /// <summary>One X value with its Y value.</summary>
    public class DataPoint
    {
        public DataPoint() { YValues = new double[1]; }
        public DataPoint(double xValue, double yValue) { XValue = xValue; YValues = new[] { yValue }; }

        /// <summary>The X value; a date is held as its OLE automation date.</summary>
        public double XValue { get; set; }
        public double[] YValues { get; set; }
        /// <summary>Text shown on the X axis at this point instead of the value.</summary>
        public string AxisLabel { get; set; } = "";
        public string ToolTip { get; set; } = "";
        public Color Color { get; set; }
        public Color BorderColor { get; set; }
        public Color BackSecondaryColor { get; set; }
        public ChartHatchStyle BackHatchStyle { get; set; }
    }

    /// <summary>The points of a series; the chart repaints when they change.</summary>
    public class DataPointCollection : ChartCollection<DataPoint>
    {
        internal DataPointCollection(Series series) { Changed = () => series.Chart?.Invalidate(); }

        /// <summary>Adds a point; a DateTime X is stored as its OLE automation date. Returns its index.</summary>
        public int AddXY(object xValue, object yValue)
        {
            Add(new DataPoint(ToDouble(xValue), ToDouble(yValue)));
            return Count - 1;
        }

        /// <summary>Replaces the points by pairs taken from the two lists in step.</summary>
        public void DataBindXY(IEnumerable xValue, IEnumerable yValue)
        {
            Clear();
            IEnumerator x = xValue.GetEnumerator(), y = yValue.GetEnumerator();
            while (x.MoveNext() && y.MoveNext()) AddXY(x.Current, y.Current);
        }

        private static double ToDouble(object value)
        {
            return value is DateTime ? ((DateTime)value).ToOADate() : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
