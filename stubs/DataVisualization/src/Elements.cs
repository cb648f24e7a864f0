// Stand-in for the framework's chart library (System.Windows.Forms.DataVisualization.Charting), on
// plain WinForms/GDI+: chart areas, axes, titles, legends and the collections that hold them.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    #region Collections

    /// <summary>An element that collections can find by name.</summary>
    public abstract class ChartNamedElement
    {
        public string Name { get; set; } = "";
    }

    /// <summary>Elements of a chart; tells the owner about every change so the chart repaints.</summary>
    public class ChartCollection<T> : Collection<T> where T : class
    {
        internal Action<T> Added;
        internal Action Changed;

        /// <summary>The element with the given name.</summary>
        public T this[string name]
        {
            get
            {
                T item = this.FirstOrDefault(x => (x as ChartNamedElement)?.Name == name);
                if (item == null) throw new ArgumentException("No chart element named '" + name + "'.");
                return item;
            }
        }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Added?.Invoke(item); Changed?.Invoke(); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); Added?.Invoke(item); Changed?.Invoke(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(); }
    }

    /// <summary>The chart's legends.</summary>
    public class LegendCollection : ChartCollection<Legend>
    {
        /// <summary>Adds a legend with the given name and returns it.</summary>
        public Legend Add(string name)
        {
            Legend legend = new Legend { Name = name };
            Add(legend);
            return legend;
        }
    }

    #endregion

    #region Chart area and axes

    /// <summary>A plotting area with its own X, Y and secondary Y axes.</summary>
    public class ChartArea : ChartNamedElement
    {
        private Axis _axisX, _axisY, _axisY2;
        internal Chart Chart;
        /// <summary>Plot rectangle and axis views of the last on-screen paint, for hit testing and zooming.</summary>
        internal Frame Frame;

        public ChartArea() { AxisX = new Axis(); AxisY = new Axis(); AxisY2 = new Axis(); }
        public ChartArea(string name) : this() { Name = name; }

        public Axis AxisX { get { return _axisX; } set { _axisX = value; value.Bind(this, 0); } }
        public Axis AxisY { get { return _axisY; } set { _axisY = value; value.Bind(this, 1); } }
        public Axis AxisY2 { get { return _axisY2; } set { _axisY2 = value; value.Bind(this, 2); } }
        public Cursor CursorX { get; } = new Cursor();
        public Cursor CursorY { get; } = new Cursor();
        /// <summary>Plot rectangle in percent of the area; Auto leaves room for the labels.</summary>
        public ElementPosition InnerPlotPosition { get; } = new ElementPosition();
        public Color BackColor { get; set; }
        public Color BackSecondaryColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public int ShadowOffset { get; set; }
        public AreaAlignmentStyles AlignmentStyle { get; set; }
        public string AlignWithChartArea { get; set; }

        /// <summary>True when a series drawn here has date or time X values.</summary>
        internal bool IsDate
        {
            get { return Chart != null && Chart.SeriesOf(this).Any(s => s.XValueType == ChartValueType.DateTime || s.XValueType == ChartValueType.Date || s.XValueType == ChartValueType.Time); }
        }
    }

    /// <summary>Position of an element in percent of its container.</summary>
    public class ElementPosition
    {
        public bool Auto { get; set; } = true;
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    /// <summary>An axis: its scale (set or taken from the data), labels, grid, strip lines and zoomed view.</summary>
    public class Axis
    {
        private static readonly double[] DateSteps = { 0.001, 0.002, 0.005, 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 15, 30, 60, 120, 300, 600, 900, 1800, 3600, 7200, 10800, 21600, 43200, 86400, 172800, 604800, 2592000, 31536000 };
        internal ChartArea Area;
        /// <summary>0 = X, 1 = Y, 2 = secondary Y.</summary>
        internal int Kind;

        public Axis() { ScaleView = new AxisScaleView(this); }

        public string Title { get; set; } = "";
        public StringAlignment TitleAlignment { get; set; } = StringAlignment.Center;
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public Grid MajorGrid { get; } = new Grid { Enabled = true };
        public Grid MinorGrid { get; } = new Grid();
        public TickMark MajorTickMark { get; } = new TickMark { Enabled = true };
        public TickMark MinorTickMark { get; } = new TickMark();
        public AxisScaleView ScaleView { get; }
        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();
        public ChartCollection<StripLine> StripLines { get; } = new ChartCollection<StripLine>();
        /// <summary>Distance between labels; 0 chooses one from the axis length.</summary>
        public double Interval { get; set; }
        public IntervalAutoMode IntervalAutoMode { get; set; }
        /// <summary>NaN takes the value from the data.</summary>
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;

        internal void Bind(ChartArea area, int kind) { Area = area; Kind = kind; }

        internal bool IsDate { get { return Kind == 0 && Area != null && Area.IsDate; } }

        /// <summary>Whole scale: Minimum/Maximum where set, else the data's range rounded to a round step
        /// (Y starting from zero, X with room for columns).</summary>
        internal void Range(out double min, out double max)
        {
            min = double.MaxValue;
            max = double.MinValue;
            double gap = double.MaxValue;
            bool columns = false;
            if (Area != null && Area.Chart != null)
            {
                foreach (Series s in Area.Chart.SeriesOf(Area))
                {
                    if (!s.Enabled || (Kind > 0 && (int)s.YAxisType != Kind - 1)) continue;
                    columns |= s.ChartType == SeriesChartType.Column;
                    double prev = double.NaN;
                    foreach (DataPoint p in s.Points)
                    {
                        double v = Kind == 0 ? p.XValue : p.YValues[0];
                        min = Math.Min(min, v);
                        max = Math.Max(max, v);
                        if (p.XValue > prev) gap = Math.Min(gap, p.XValue - prev);
                        prev = p.XValue;
                    }
                }
            }
            bool dates = IsDate;
            if (min > max) { min = 0; max = Kind == 0 ? 1 : 100; }
            if (Kind == 0 && columns) { double pad = gap == double.MaxValue ? 0.5 : gap / 2; min -= pad; max += pad; }
            if (Kind > 0) { min = Math.Min(min, 0); max = Math.Max(max, 0); }
            if (max <= min) { double d = dates ? 1.0 / 1440 : 1; min -= d; max += d; }
            if (!dates)
            {
                double step = NiceStep(max - min, 5);
                min = Math.Floor(min / step) * step;
                max = Math.Ceiling(max / step) * step;
            }
            if (!double.IsNaN(Minimum)) min = Minimum;
            if (!double.IsNaN(Maximum)) max = Maximum;
            if (max <= min) max = min + 1;
        }

        /// <summary>The part of the scale on show: the zoomed view, or the whole scale.</summary>
        internal void View(out double min, out double max)
        {
            Range(out min, out max);
            if (ScaleView.IsZoomed) { min = ScaleView.Position; max = ScaleView.Position + ScaleView.Size; }
        }

        /// <summary>Label step for a view of the given length in pixels, with labels of the given size.</summary>
        internal double Step(double min, double max, float pixels, float labelSize)
        {
            if (Interval > 0) return Interval;
            int count = IntervalAutoMode == IntervalAutoMode.FixedCount ? 5 : Math.Max(1, (int)(pixels / labelSize));
            if (!IsDate) return NiceStep(max - min, count);
            double seconds = (max - min) * 86400 / count;
            return DateSteps.Cast<double?>().FirstOrDefault(s => s >= seconds) / 86400 ?? (max - min) / count;
        }

        internal static double NiceStep(double range, int count)
        {
            double raw = range / Math.Max(1, count);
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double n = raw / magnitude;
            return (n <= 1 ? 1 : n <= 2 ? 2 : n <= 5 ? 5 : 10) * magnitude;
        }

        /// <summary>Label text of a value, by LabelStyle.Format ("{...}" braces allowed); dates are OLE dates.</summary>
        internal string Label(double value)
        {
            string format = LabelStyle.Format ?? "";
            if (format.StartsWith("{") && format.EndsWith("}")) format = format.Substring(1, format.Length - 2);
            if (IsDate) return Chart.ToDate(value).ToString(format.Length > 0 ? format : "G", CultureInfo.CurrentCulture);
            return Math.Round(value, 9).ToString(format.Length > 0 ? format : "G", CultureInfo.CurrentCulture);
        }
    }

    /// <summary>The zoomed part of an axis: Position and Size are NaN while the whole scale shows.</summary>
    public class AxisScaleView
    {
        private readonly Axis _axis;
        internal AxisScaleView(Axis axis) { _axis = axis; }

        public bool Zoomable { get; set; } = true;
        public DateTimeIntervalType SizeType { get; set; }
        public double Position { get; set; } = double.NaN;
        public double Size { get; set; } = double.NaN;
        public bool IsZoomed { get { return !double.IsNaN(Position) && !double.IsNaN(Size) && Size > 0; } }
        public double ViewMinimum { get { double min, max; _axis.View(out min, out max); return min; } }
        public double ViewMaximum { get { double min, max; _axis.View(out min, out max); return max; } }

        /// <summary>Shows viewSize axis units from viewPosition on.</summary>
        public void Zoom(double viewPosition, double viewSize, DateTimeIntervalType viewSizeType, bool saveState)
        {
            Position = viewPosition;
            Size = viewSize;
            SizeType = viewSizeType;
            _axis.Area?.Chart?.Invalidate();
        }

        /// <summary>Shows the whole scale again.</summary>
        public void ZoomReset()
        {
            Position = Size = double.NaN;
            _axis.Area?.Chart?.Invalidate();
        }
    }

    public class AxisScrollBar
    {
        public bool IsPositionedInside { get; set; }
    }

    /// <summary>Grid lines at each interval (Interval 0: at the labels).</summary>
    public class Grid
    {
        public bool Enabled { get; set; }
        public Color LineColor { get; set; } = Color.Black;
        public double Interval { get; set; }
    }

    /// <summary>Short marks beside the labels.</summary>
    public class TickMark : Grid
    {
    }

    public class LabelStyle
    {
        public bool Enabled { get; set; } = true;
        /// <summary>.NET format of the values, optionally in braces, e.g. "{dd/MM/yyyy HH:mm:ss}".</summary>
        public string Format { get; set; } = "";
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
    }

    /// <summary>A chart area's cursor: a line where the user clicked, and drag selection that zooms.</summary>
    public class Cursor
    {
        public AxisType AxisType { get; set; }
        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
        public double Interval { get; set; } = 1;
        public double Position { get; set; } = double.NaN;
    }

    /// <summary>A band across the plot from IntervalOffset, StripWidth wide, repeated every Interval (0: once).</summary>
    public class StripLine
    {
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
        public double StripWidth { get; set; }
        public DateTimeIntervalType StripWidthType { get; set; }
        public Color BackColor { get; set; }
    }

    #endregion

    #region Titles and legends

    public class Title : ChartNamedElement
    {
        public Title() { }

        public Title(string text, Docking docking, Font font, Color color)
        {
            Text = text;
            Docking = docking;
            Font = font;
            ForeColor = color;
        }

        public string Text { get; set; } = "";
        public Docking Docking { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; } = Color.Black;
    }

    /// <summary>A legend: one row per series shown in it and per custom item, drawn beside the chart areas.</summary>
    public class Legend : ChartNamedElement
    {
        public bool IsDockedInsideChartArea { get; set; }
        public string DockedToChartArea { get; set; } = "";
        public bool IsTextAutoFit { get; set; } = true;
        public ChartCollection<LegendItem> CustomItems { get; } = new ChartCollection<LegendItem>();
    }

    /// <summary>A legend row; without cells it shows the series symbol and Name.</summary>
    public class LegendItem : ChartNamedElement
    {
        public Color Color { get; set; }
        public object Tag { get; set; }
        public ChartCollection<LegendCell> Cells { get; } = new ChartCollection<LegendCell>();
    }

    public class LegendCell
    {
        public LegendCell() { }

        public LegendCell(LegendCellType cellType, string text, ContentAlignment alignment)
        {
            CellType = cellType;
            Text = text;
            Alignment = alignment;
        }

        public LegendCellType CellType { get; set; }
        public string Text { get; set; } = "";
        /// <summary>Path of the image file shown by an Image cell.</summary>
        public string Image { get; set; } = "";
        public Size ImageSize { get; set; }
        public Size SeriesSymbolSize { get; set; }
        public ContentAlignment Alignment { get; set; } = ContentAlignment.MiddleCenter;
    }

    #endregion

    /// <summary>What lies under a point of the chart.</summary>
    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; internal set; }
        /// <summary>The LegendItem, DataPoint, Axis, ChartArea or Title hit.</summary>
        public object Object { get; internal set; }
        public Series Series { get; internal set; }
        public int PointIndex { get; internal set; } = -1;
        public ChartArea ChartArea { get; internal set; }
        public Axis Axis { get; internal set; }
    }
}
