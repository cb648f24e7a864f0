// Stand-in for the framework's chart library (System.Windows.Forms.DataVisualization.Charting), on
// plain WinForms/GDI+: the Chart control, which paints its titles, legends, chart areas (axes, grid,
// strip lines, series) in one routine used for the screen, images and printing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Chart control. A left-button drag in a chart area selects a range (CursorX/CursorY
    /// IsUserSelectionEnabled) and zooms the zoomable axes to it; a double click shows the whole
    /// scale again; a click places the user-enabled cursors; hovering a point shows its tool tip.
    /// </summary>
    public class Chart : Control, ISupportInitialize
    {
        #region Fields

        private static readonly Color[] Palette = { Color.SteelBlue, Color.DarkOrange, Color.ForestGreen, Color.Firebrick, Color.MediumPurple, Color.Sienna };
        private static readonly StringFormat Centered = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        private static readonly StringFormat MiddleLeft = new StringFormat { LineAlignment = StringAlignment.Center };
        /// <summary>Polygon corners of the markers that are not squares or circles, in units of half the marker size.</summary>
        private static readonly Dictionary<MarkerStyle, float[]> Shapes = new Dictionary<MarkerStyle, float[]>
        {
            { MarkerStyle.Diamond, new float[] { 0, -1, 1, 0, 0, 1, -1, 0 } },
            { MarkerStyle.Triangle, new float[] { 0, -1, 1, 1, -1, 1 } },
            { MarkerStyle.Star4, new float[] { 0, -1, .3f, -.3f, 1, 0, .3f, .3f, 0, 1, -.3f, .3f, -1, 0, -.3f, -.3f } },
            { MarkerStyle.Cross, new float[] { -.3f, -1, .3f, -1, .3f, -.3f, 1, -.3f, 1, .3f, .3f, .3f, .3f, 1, -.3f, 1, -.3f, .3f, -1, .3f, -1, -.3f, -.3f, -.3f } },
        };

        /// <summary>Legend rows and titles of the last on-screen paint.</summary>
        private readonly List<KeyValuePair<RectangleF, object>> _hits = new List<KeyValuePair<RectangleF, object>>();
        private readonly Dictionary<string, Image> _images = new Dictionary<string, Image>();
        private readonly ToolTip _toolTip = new ToolTip();
        private ChartArea _dragArea;
        private Point _dragStart;
        private Rectangle _selection;

        #endregion

        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
            ChartAreas = new ChartCollection<ChartArea> { Added = a => a.Chart = this, Changed = Repaint };
            Series = new ChartCollection<Series> { Added = s => s.Chart = this, Changed = Repaint };
            Legends = new LegendCollection { Changed = Repaint };
            Titles = new ChartCollection<Title> { Changed = Repaint };
            Printing = new PrintingManager(this);
            Serializer = new ChartSerializer(this);
        }

        #region Properties

        public ChartCollection<ChartArea> ChartAreas { get; }
        public ChartCollection<Series> Series { get; }
        public LegendCollection Legends { get; }
        public ChartCollection<Title> Titles { get; }
        public PrintingManager Printing { get; }
        public ChartSerializer Serializer { get; }
        /// <summary>When set, a failure while painting leaves the chart blank instead of throwing.</summary>
        public bool SuppressExceptions { get; set; }

        protected override Size DefaultSize { get { return new Size(300, 300); } }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Public methods

        public void BeginInit() { }

        public void EndInit() { Invalidate(); }

        /// <summary>Finds the legend item, title, data point (within 6 pixels), axis or plotting area at a point.</summary>
        public HitTestResult HitTest(int x, int y)
        {
            HitTestResult result = new HitTestResult();
            foreach (KeyValuePair<RectangleF, object> hit in _hits.Where(h => h.Key.Contains(x, y)))
            {
                result.Object = hit.Value;
                result.ChartElementType = hit.Value is LegendItem ? ChartElementType.LegendItem : ChartElementType.Title;
                return result;
            }
            foreach (ChartArea area in ChartAreas.Where(a => a.Frame != null))
            {
                Frame f = area.Frame;
                float best = 36;
                foreach (Series s in SeriesOf(area).Where(s => s.Enabled))
                {
                    for (int i = 0; i < s.Points.Count; i++)
                    {
                        PointF p = f.Pixel(s, s.Points[i]);
                        float distance = (p.X - x) * (p.X - x) + (p.Y - y) * (p.Y - y);
                        if (distance > best) continue;
                        best = distance;
                        result.Object = s.Points[i];
                        result.Series = s;
                        result.PointIndex = i;
                        result.ChartArea = area;
                        result.ChartElementType = ChartElementType.DataPoint;
                    }
                }
                if (result.Object != null) return result;
                RectangleF plot = f.Plot;
                bool besideY = y >= plot.Top && y <= plot.Bottom;
                Axis axis = x >= plot.Left && x <= plot.Right && y > plot.Bottom && y < plot.Bottom + 2 * Font.Height ? area.AxisX
                    : besideY && x < plot.Left && x > plot.Left - 50 ? area.AxisY
                    : besideY && x > plot.Right && x < plot.Right + 50 ? area.AxisY2 : null;
                if (axis != null || plot.Contains(x, y))
                {
                    result.Object = (object)axis ?? area;
                    result.Axis = axis;
                    result.ChartArea = area;
                    result.ChartElementType = axis != null ? ChartElementType.Axis : ChartElementType.PlottingArea;
                    return result;
                }
            }
            return result;
        }

        public void SaveImage(string imageFileName, ChartImageFormat format)
        {
            using (FileStream stream = File.Create(imageFileName)) SaveImage(stream, format);
        }

        /// <summary>Draws the chart at its size into an image of the given format.</summary>
        public void SaveImage(Stream imageStream, ChartImageFormat format)
        {
            using (Bitmap bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (Graphics g = Graphics.FromImage(bitmap)) Draw(g, new Rectangle(Point.Empty, bitmap.Size), false);
                bitmap.Save(imageStream, new[] { ImageFormat.Jpeg, ImageFormat.Png, ImageFormat.Bmp, ImageFormat.Tiff, ImageFormat.Gif }[(int)format]);
            }
        }

        #endregion

        #region Helpers used by the elements

        internal ChartArea AreaOf(Series s)
        {
            return ChartAreas.FirstOrDefault(a => a.Name == s.ChartArea) ?? (string.IsNullOrEmpty(s.ChartArea) ? ChartAreas.FirstOrDefault() : null);
        }

        internal IEnumerable<Series> SeriesOf(ChartArea area) { return Series.Where(s => AreaOf(s) == area); }

        internal static bool IsDateType(ChartValueType type) { return type == ChartValueType.DateTime || type == ChartValueType.Date || type == ChartValueType.Time; }

        internal static DateTime ToDate(double oaDate) { return DateTime.FromOADate(Math.Max(-657434, Math.Min(2958465, oaDate))); }

        private Color ColorOf(Series s) { return s.Color.IsEmpty ? Palette[Math.Max(0, Series.IndexOf(s)) % Palette.Length] : s.Color; }

        private void Repaint() { Invalidate(); }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                Draw(e.Graphics, ClientRectangle, true);
            }
            catch (Exception) when (SuppressExceptions)
            {
            }
            if (!_selection.IsEmpty)
            {
                using (Brush b = new SolidBrush(Color.FromArgb(80, Color.SteelBlue))) e.Graphics.FillRectangle(b, _selection);
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Paints the whole chart into bounds: titles on top (or bottom), legends in a column on the
        /// right, chart areas stacked below each other. On screen it keeps the layout for hit tests.
        /// </summary>
        internal void Draw(Graphics g, Rectangle bounds, bool screen)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Brush back = new SolidBrush(BackColor)) g.FillRectangle(back, bounds);
            if (screen) _hits.Clear();
            RectangleF rest = bounds;
            foreach (Title title in Titles)
            {
                Font font = title.Font ?? Font;
                float h = g.MeasureString(title.Text, font, Math.Max(1, bounds.Width)).Height + 4;
                RectangleF r = new RectangleF(rest.X, title.Docking == Docking.Bottom ? rest.Bottom - h : rest.Y, rest.Width, h);
                using (Brush b = new SolidBrush(title.ForeColor)) g.DrawString(title.Text, font, b, r, Centered);
                rest.Height -= h;
                if (title.Docking != Docking.Bottom) rest.Y += h;
                if (screen) _hits.Add(new KeyValuePair<RectangleF, object>(r, title));
            }

            float rowHeight = Font.Height + 6, legendWidth = 0;
            List<LegendItem> items = Legends.SelectMany(ItemsOf).ToList();
            foreach (LegendItem item in items) legendWidth = Math.Max(legendWidth, CellsOf(item).Sum(c => CellWidth(g, c, rowHeight) + 4) + 8);
            for (int i = 0; i < items.Count; i++)
            {
                RectangleF r = new RectangleF(rest.Right - legendWidth, rest.Y + 4 + i * rowHeight, legendWidth, rowHeight);
                DrawLegendItem(g, items[i], r);
                if (screen) _hits.Add(new KeyValuePair<RectangleF, object>(r, items[i]));
            }
            rest.Width -= legendWidth;

            for (int i = 0; i < ChartAreas.Count; i++)
            {
                RectangleF r = new RectangleF(rest.X, rest.Y + rest.Height * i / ChartAreas.Count, rest.Width, rest.Height / ChartAreas.Count);
                Frame frame = DrawArea(g, ChartAreas[i], r);
                if (screen) ChartAreas[i].Frame = frame;
            }
        }

        /// <summary>Series shown in the first legend, then the legend's custom items.</summary>
        private IEnumerable<LegendItem> ItemsOf(Legend legend)
        {
            IEnumerable<LegendItem> items = Legends.IndexOf(legend) != 0 ? Enumerable.Empty<LegendItem>()
                : Series.Where(s => s.IsVisibleInLegend && AreaOf(s) != null).Select(s => new LegendItem { Name = s.Name, Color = ColorOf(s), Tag = s });
            return items.Concat(legend.CustomItems);
        }

        private static IEnumerable<LegendCell> CellsOf(LegendItem item)
        {
            return item.Cells.Count > 0 ? item.Cells
                : (IEnumerable<LegendCell>)new[] { new LegendCell { CellType = LegendCellType.SeriesSymbol }, new LegendCell(LegendCellType.Text, item.Name, ContentAlignment.MiddleLeft) };
        }

        private float CellWidth(Graphics g, LegendCell cell, float rowHeight)
        {
            return cell.CellType == LegendCellType.Image ? rowHeight : cell.CellType == LegendCellType.SeriesSymbol ? rowHeight * 2 : g.MeasureString(cell.Text, Font).Width + 4;
        }

        /// <summary>Draws a legend row cell by cell: check image, series symbol (line and marker, or a box), text.</summary>
        private void DrawLegendItem(Graphics g, LegendItem item, RectangleF row)
        {
            float x = row.X + 4;
            Series series = item.Tag as Series;
            Color color = item.Color.IsEmpty && series != null ? ColorOf(series) : item.Color;
            foreach (LegendCell cell in CellsOf(item))
            {
                RectangleF r = new RectangleF(x, row.Y, CellWidth(g, cell, row.Height), row.Height);
                if (cell.CellType == LegendCellType.Image)
                {
                    Image image;
                    if (!_images.TryGetValue(cell.Image ?? "", out image)) _images[cell.Image ?? ""] = image = File.Exists(cell.Image) ? Image.FromFile(cell.Image) : null;
                    if (image != null) g.DrawImage(image, r.X + 2, r.Y + 2, r.Height - 4, r.Height - 4);
                }
                else if (cell.CellType == LegendCellType.Text)
                {
                    using (Brush b = new SolidBrush(ForeColor)) g.DrawString(cell.Text, Font, b, r, MiddleLeft);
                }
                else if (series == null || series.ChartType == SeriesChartType.Column)
                {
                    using (Brush b = new SolidBrush(color)) g.FillRectangle(b, r.X + 2, r.Y + 4, r.Width - 4, r.Height - 8);
                }
                else
                {
                    float middle = r.Y + r.Height / 2;
                    if (series.ChartType != SeriesChartType.Point)
                    {
                        using (Pen pen = new Pen(color, Math.Max(1, series.BorderWidth))) g.DrawLine(pen, r.X + 2, middle, r.Right - 2, middle);
                    }
                    DrawMarker(g, MarkerOf(series), new PointF(r.X + r.Width / 2, middle), series.MarkerSize, color);
                }
                x = r.Right + 4;
            }
        }

        /// <summary>Paints one chart area into r and returns its plot rectangle and axis views.</summary>
        private Frame DrawArea(Graphics g, ChartArea area, RectangleF r)
        {
            Frame f = new Frame();
            Axis[] axes = { area.AxisX, area.AxisY, area.AxisY2 };
            for (int k = 0; k < 3; k++) axes[k].View(out f.Min[k], out f.Max[k]);
            List<Series> series = SeriesOf(area).Where(s => s.Enabled).ToList();
            bool secondary = series.Any(s => s.YAxisType == AxisType.Secondary);
            List<DataPoint> labelled = series.SelectMany(s => s.Points).Where(p => !string.IsNullOrEmpty(p.AxisLabel)).ToList();
            float fh = Font.Height, tick = 4;
            SizeF xLabel = g.MeasureString(labelled.Count > 0 ? labelled[0].AxisLabel : area.AxisX.Label(f.Min[0]), Font);
            Func<int, float> labelWidth = k => axes[k].LabelStyle.Enabled ? Math.Max(g.MeasureString(axes[k].Label(f.Min[k]), Font).Width, g.MeasureString(axes[k].Label(f.Max[k]), Font).Width) + 6 : 0;
            if (area.InnerPlotPosition.Auto)
            {
                float left = labelWidth(1) + 8 + (area.AxisY.Title.Length > 0 ? fh + 4 : 0);
                float right = secondary ? labelWidth(2) + 8 + (area.AxisY2.Title.Length > 0 ? fh + 4 : 0) : Math.Max(10, xLabel.Width / 2);
                float bottom = xLabel.Height + 8 + (area.AxisX.Title.Length > 0 ? fh + 4 : 0);
                f.Plot = RectangleF.FromLTRB(r.Left + left, r.Top + fh / 2 + 4, r.Right - right, r.Bottom - bottom);
            }
            else
            {
                ElementPosition p = area.InnerPlotPosition;
                f.Plot = new RectangleF(r.X + r.Width * p.X / 100, r.Y + r.Height * p.Y / 100, r.Width * p.Width / 100, r.Height * p.Height / 100);
            }
            RectangleF plot = f.Plot;
            if (plot.Width < 2 || plot.Height < 2) return f;

            // Plot background, strip lines, grid and series, clipped to the plot.
            if (area.ShadowOffset > 0)
            {
                using (Brush b = new SolidBrush(Color.FromArgb(64, Color.Black))) g.FillRectangle(b, plot.X + area.ShadowOffset, plot.Y + area.ShadowOffset, plot.Width, plot.Height);
            }
            Color back = area.BackColor.IsEmpty ? BackColor : area.BackColor;
            using (Brush b = area.BackGradientStyle == GradientStyle.None || area.BackSecondaryColor.IsEmpty ? (Brush)new SolidBrush(back)
                : new LinearGradientBrush(plot, back, area.BackSecondaryColor, area.BackGradientStyle == GradientStyle.TopBottom ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal))
            {
                g.FillRectangle(b, plot);
            }
            double[] steps = { axes[0].Step(f.Min[0], f.Max[0], plot.Width, xLabel.Width + 12), axes[1].Step(f.Min[1], f.Max[1], plot.Height, fh * 2.5f), axes[2].Step(f.Min[2], f.Max[2], plot.Height, fh * 2.5f) };
            GraphicsState state = g.Save();
            g.IntersectClip(plot);
            for (int k = 0; k < 3; k++)
            {
                foreach (StripLine strip in axes[k].StripLines)
                {
                    double v = strip.Interval > 0 ? strip.IntervalOffset + Math.Floor((f.Min[k] - strip.IntervalOffset) / strip.Interval) * strip.Interval : strip.IntervalOffset;
                    using (Brush b = new SolidBrush(strip.BackColor))
                    {
                        do
                        {
                            float a = f.Pixel(k, v), c = f.Pixel(k, v + strip.StripWidth);
                            g.FillRectangle(b, k == 0 ? RectangleF.FromLTRB(Math.Min(a, c), plot.Top, Math.Max(a, c), plot.Bottom) : RectangleF.FromLTRB(plot.Left, Math.Min(a, c), plot.Right, Math.Max(a, c)));
                            v += strip.Interval;
                        }
                        while (strip.Interval > 0 && v <= f.Max[k]);
                    }
                }
                if (!axes[k].MajorGrid.Enabled || (k == 2 && !secondary)) continue;
                using (Pen pen = new Pen(axes[k].MajorGrid.LineColor))
                {
                    foreach (double v in Ticks(f.Min[k], f.Max[k], axes[k].MajorGrid.Interval > 0 ? axes[k].MajorGrid.Interval : steps[k]))
                    {
                        float p = f.Pixel(k, v);
                        if (k == 0) g.DrawLine(pen, p, plot.Top, p, plot.Bottom);
                        else g.DrawLine(pen, plot.Left, p, plot.Right, p);
                    }
                }
            }
            foreach (Series s in series) DrawSeries(g, s, f, series.Where(c => c.ChartType == SeriesChartType.Column).ToList());
            g.Restore(state);

            // Axis lines, tick marks, labels and titles outside the plot.
            using (Brush text = new SolidBrush(ForeColor))
            using (Pen line = new Pen(Color.Black))
            {
                g.DrawLine(line, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                g.DrawLine(line, plot.Left, plot.Top, plot.Left, plot.Bottom);
                if (secondary) g.DrawLine(line, plot.Right, plot.Top, plot.Right, plot.Bottom);
                IEnumerable<KeyValuePair<double, string>> xLabels = labelled.Count > 0 ? labelled.Select(p => new KeyValuePair<double, string>(p.XValue, p.AxisLabel))
                    : Ticks(f.Min[0], f.Max[0], steps[0]).Select(v => new KeyValuePair<double, string>(v, area.AxisX.Label(v)));
                float lastRight = float.MinValue;
                foreach (KeyValuePair<double, string> label in xLabels)
                {
                    float x = f.Pixel(0, label.Key);
                    if (x < plot.Left - 1 || x > plot.Right + 1) continue;
                    if (area.AxisX.MajorTickMark.Enabled) g.DrawLine(line, x, plot.Bottom, x, plot.Bottom + tick);
                    SizeF size = g.MeasureString(label.Value, Font);
                    if (!area.AxisX.LabelStyle.Enabled || x - size.Width / 2 < lastRight) continue;
                    g.DrawString(label.Value, Font, text, x - size.Width / 2, plot.Bottom + tick + 1);
                    lastRight = x + size.Width / 2 + 4;
                }
                if (area.AxisX.Title.Length > 0) g.DrawString(area.AxisX.Title, Font, text, new RectangleF(plot.Left, plot.Bottom + tick + xLabel.Height + 2, plot.Width, fh + 4), Centered);
                for (int k = 1; k <= (secondary ? 2 : 1); k++)
                {
                    float edge = k == 2 ? plot.Right : plot.Left, widest = 0, side = k == 2 ? 1 : -1;
                    foreach (double v in Ticks(f.Min[k], f.Max[k], steps[k]))
                    {
                        float y = f.Pixel(k, v);
                        if (axes[k].MajorTickMark.Enabled) g.DrawLine(line, edge, y, edge + side * tick, y);
                        if (!axes[k].LabelStyle.Enabled) continue;
                        string label = axes[k].Label(v);
                        SizeF size = g.MeasureString(label, Font);
                        widest = Math.Max(widest, size.Width);
                        g.DrawString(label, Font, text, k == 2 ? edge + tick + 1 : edge - tick - 1 - size.Width, y - size.Height / 2);
                    }
                    if (axes[k].Title.Length == 0) continue;
                    GraphicsState turned = g.Save();
                    g.TranslateTransform(k == 2 ? edge + tick + widest + 4 : Math.Max(r.Left, edge - tick - widest - 6 - fh), plot.Bottom);
                    g.RotateTransform(-90);
                    g.DrawString(axes[k].Title, Font, text, new RectangleF(0, 0, plot.Height, fh + 2), Centered);
                    g.Restore(turned);
                }
            }
            using (Pen pen = new Pen(Color.Red))
            {
                int ky = area.CursorY.AxisType == AxisType.Secondary ? 2 : 1;
                float cx = f.Pixel(0, area.CursorX.Position), cy = f.Pixel(ky, area.CursorY.Position);
                if (cx >= plot.Left && cx <= plot.Right) g.DrawLine(pen, cx, plot.Top, cx, plot.Bottom);
                if (cy >= plot.Top && cy <= plot.Bottom) g.DrawLine(pen, plot.Left, cy, plot.Right, cy);
            }
            return f;
        }

        /// <summary>Multiples of step from min to max (at most 500).</summary>
        private static IEnumerable<double> Ticks(double min, double max, double step)
        {
            if (!(step > 0)) yield break;
            long first = (long)Math.Ceiling(min / step - 1e-9);
            for (long i = first; i * step <= max + step * 1e-9 && i - first <= 500; i++) yield return i * step;
        }

        /// <summary>Draws a series as columns (side by side with the area's other column series), a step
        /// line, a line (also for splines) or points, then its markers.</summary>
        private void DrawSeries(Graphics g, Series s, Frame f, List<Series> columns)
        {
            PointF[] pts = s.Points.Select(p => f.Pixel(s, p)).ToArray();
            Color color = ColorOf(s);
            float shift = 0;
            if (s.ChartType == SeriesChartType.Column)
            {
                float width = f.Plot.Width / 10;
                for (int i = 1; i < pts.Length; i++) if (pts[i].X > pts[i - 1].X) width = Math.Min(width, pts[i].X - pts[i - 1].X);
                int k = 1 + (int)s.YAxisType;
                float zero = f.Pixel(k, Math.Max(f.Min[k], Math.Min(f.Max[k], 0))), share = width * 0.8f / columns.Count, offset = columns.IndexOf(s) * share - width * 0.4f;
                shift = offset + share / 2;
                for (int i = 0; i < pts.Length; i++)
                {
                    DataPoint p = s.Points[i];
                    Color fill = p.Color.IsEmpty ? color : p.Color;
                    RectangleF bar = RectangleF.FromLTRB(pts[i].X + offset, Math.Min(pts[i].Y, zero), pts[i].X + offset + share, Math.Max(pts[i].Y, zero));
                    using (Brush b = p.BackHatchStyle == ChartHatchStyle.None ? (Brush)new SolidBrush(fill)
                        : new HatchBrush((HatchStyle)Enum.Parse(typeof(HatchStyle), p.BackHatchStyle.ToString()), p.BackSecondaryColor.IsEmpty ? Color.Black : p.BackSecondaryColor, fill))
                    {
                        g.FillRectangle(b, bar);
                    }
                    if (!p.BorderColor.IsEmpty)
                    {
                        using (Pen pen = new Pen(p.BorderColor)) g.DrawRectangle(pen, bar.X, bar.Y, bar.Width, bar.Height);
                    }
                }
            }
            else if (s.ChartType != SeriesChartType.Point && pts.Length > 1)
            {
                using (Pen pen = new Pen(color, Math.Max(1, s.BorderWidth)))
                {
                    if (s.BorderDashStyle != ChartDashStyle.NotSet) pen.DashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), s.BorderDashStyle.ToString());
                    g.DrawLines(pen, s.ChartType != SeriesChartType.StepLine ? pts
                        : pts.SelectMany((p, i) => i == 0 ? new[] { p } : new[] { new PointF(p.X, pts[i - 1].Y), p }).ToArray());
                }
            }
            foreach (PointF p in pts) DrawMarker(g, MarkerOf(s), new PointF(p.X + shift, p.Y), s.MarkerSize, color);
        }

        /// <summary>A point chart without a marker style shows circles.</summary>
        private static MarkerStyle MarkerOf(Series s)
        {
            return s.MarkerStyle == MarkerStyle.None && s.ChartType == SeriesChartType.Point ? MarkerStyle.Circle : s.MarkerStyle;
        }

        private static void DrawMarker(Graphics g, MarkerStyle style, PointF p, int size, Color color)
        {
            if (style == MarkerStyle.None || size <= 0) return;
            float r = size / 2f;
            using (Brush b = new SolidBrush(color))
            {
                if (style == MarkerStyle.Circle) g.FillEllipse(b, p.X - r, p.Y - r, size, size);
                else if (style == MarkerStyle.Square) g.FillRectangle(b, p.X - r, p.Y - r, size, size);
                else
                {
                    float[] d = Shapes[style];
                    PointF[] corners = new PointF[d.Length / 2];
                    for (int i = 0; i < corners.Length; i++) corners[i] = new PointF(p.X + d[2 * i] * r, p.Y + d[2 * i + 1] * r);
                    g.FillPolygon(b, corners);
                }
            }
        }

        #endregion

        #region Mouse: cursors, zoom and tool tips

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _dragArea = e.Button != MouseButtons.Left ? null : ChartAreas.FirstOrDefault(a => a.Frame != null && a.Frame.Plot.Contains(e.Location)
                && (a.CursorX.IsUserEnabled || a.CursorX.IsUserSelectionEnabled || a.CursorY.IsUserEnabled || a.CursorY.IsUserSelectionEnabled));
            _dragStart = e.Location;
            base.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_dragArea != null)
            {
                RectangleF plot = _dragArea.Frame.Plot;
                float x = Math.Max(plot.Left, Math.Min(plot.Right, e.X)), y = Math.Max(plot.Top, Math.Min(plot.Bottom, e.Y));
                bool selectX = _dragArea.CursorX.IsUserSelectionEnabled, selectY = _dragArea.CursorY.IsUserSelectionEnabled;
                _selection = Rectangle.Round(RectangleF.FromLTRB(selectX ? Math.Min(_dragStart.X, x) : plot.Left, selectY ? Math.Min(_dragStart.Y, y) : plot.Top,
                    selectX ? Math.Max(_dragStart.X, x) : plot.Right, selectY ? Math.Max(_dragStart.Y, y) : plot.Bottom));
                Invalidate();
            }
            else
            {
                HitTestResult hit = HitTest(e.X, e.Y);
                DataPoint point = hit.Object as DataPoint;
                string tip = point == null ? "" : Keywords(string.IsNullOrEmpty(point.ToolTip) ? hit.Series.ToolTip : point.ToolTip, hit.Series, point);
                if (tip != _toolTip.GetToolTip(this)) _toolTip.SetToolTip(this, tip);
            }
            base.OnMouseMove(e);
        }

        /// <summary>A click places the user-enabled cursors; a drag zooms the zoomable axes to the selection.
        /// Both snap to the cursor's Interval.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            ChartArea area = _dragArea;
            if (area != null)
            {
                Frame f = area.Frame;
                int k = area.CursorY.AxisType == AxisType.Secondary ? 2 : 1;
                Axis axisY = k == 2 ? area.AxisY2 : area.AxisY;
                Func<double, double, double> snap = (v, interval) => interval > 0 ? Math.Round(v / interval) * interval : v;
                if (Math.Abs(e.X - _dragStart.X) <= 4 && Math.Abs(e.Y - _dragStart.Y) <= 4)
                {
                    if (area.CursorX.IsUserEnabled) area.CursorX.Position = snap(f.Value(0, e.X), area.CursorX.Interval);
                    if (area.CursorY.IsUserEnabled) area.CursorY.Position = snap(f.Value(k, e.Y), area.CursorY.Interval);
                }
                else
                {
                    double from = snap(f.Value(0, _selection.Left), area.CursorX.Interval), to = snap(f.Value(0, _selection.Right), area.CursorX.Interval);
                    if (area.CursorX.IsUserSelectionEnabled && area.AxisX.ScaleView.Zoomable && to > from) area.AxisX.ScaleView.Zoom(from, to - from, DateTimeIntervalType.Auto, true);
                    from = snap(f.Value(k, _selection.Bottom), area.CursorY.Interval);
                    to = snap(f.Value(k, _selection.Top), area.CursorY.Interval);
                    if (area.CursorY.IsUserSelectionEnabled && axisY.ScaleView.Zoomable && to > from) axisY.ScaleView.Zoom(from, to - from, DateTimeIntervalType.Auto, true);
                }
            }
            _dragArea = null;
            _selection = Rectangle.Empty;
            base.OnMouseUp(e);
            Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            ChartArea area = HitTest(e.X, e.Y).ChartArea;
            if (area != null)
            {
                area.AxisX.ScaleView.ZoomReset();
                area.AxisY.ScaleView.ZoomReset();
                area.AxisY2.ScaleView.ZoomReset();
            }
            base.OnMouseDoubleClick(e);
        }

        /// <summary>Replaces #VALX, #VALY (each with an optional {format}) and #SERIESNAME in a tool tip.</summary>
        private static string Keywords(string text, Series s, DataPoint p)
        {
            return Regex.Replace(text ?? "", @"#(VALX|VALY|SERIESNAME)(?:\{([^}]*)\})?", m =>
            {
                string format = m.Groups[2].Value.Length > 0 ? m.Groups[2].Value : "G";
                if (m.Groups[1].Value == "SERIESNAME") return s.Name;
                if (m.Groups[1].Value == "VALY") return p.YValues[0].ToString(format);
                return IsDateType(s.XValueType) ? ToDate(p.XValue).ToString(format) : p.XValue.ToString(format);
            });
        }

        #endregion
    }

    /// <summary>Plot rectangle and the shown part of the X, Y and secondary Y scales of a chart area.</summary>
    internal sealed class Frame
    {
        public RectangleF Plot;
        public readonly double[] Min = new double[3], Max = new double[3];

        /// <summary>Pixel of a value on axis kind (0 = X, across; 1, 2 = Y, upwards), kept within GDI+ limits.</summary>
        public float Pixel(int kind, double value)
        {
            double share = (value - Min[kind]) / (Max[kind] - Min[kind]);
            double pixel = kind == 0 ? Plot.Left + share * Plot.Width : Plot.Bottom - share * Plot.Height;
            return double.IsNaN(pixel) ? float.NaN : (float)Math.Max(-1e6, Math.Min(1e6, pixel));
        }

        public PointF Pixel(Series s, DataPoint p) { return new PointF(Pixel(0, p.XValue), Pixel(1 + (int)s.YAxisType, p.YValues[0])); }

        public double Value(int kind, float pixel)
        {
            double share = kind == 0 ? (pixel - Plot.Left) / Plot.Width : (Plot.Bottom - pixel) / Plot.Height;
            return Min[kind] + share * (Max[kind] - Min[kind]);
        }
    }
}
