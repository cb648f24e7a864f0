// Stand-in for the framework's chart library (System.Windows.Forms.DataVisualization.Charting), on
// plain WinForms/GDI+: printing and saving/loading a chart's content.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>Prints the chart: its document draws the chart into the page margins.</summary>
    public class PrintingManager
    {
        private readonly Chart _chart;
        private PrintDocument _document;

        internal PrintingManager(Chart chart) { _chart = chart; }

        public PrintDocument PrintDocument
        {
            get
            {
                if (_document == null)
                {
                    _document = new PrintDocument();
                    _document.PrintPage += (sender, e) => PrintPaint(e.Graphics, e.MarginBounds);
                }
                return _document;
            }
        }

        /// <summary>Draws the chart into position on any Graphics.</summary>
        public void PrintPaint(Graphics graphics, Rectangle position) { _chart.Draw(graphics, position, false); }

        /// <summary>Shows the print preview of the chart's document.</summary>
        public void PrintPreview()
        {
            using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = PrintDocument }) dialog.ShowDialog();
        }
    }

    /// <summary>Saves the chart areas, series with their points and titles as XML, and loads them back.</summary>
    public class ChartSerializer
    {
        private readonly Chart _chart;

        internal ChartSerializer(Chart chart) { _chart = chart; }

        public SerializationContents Content { get; set; } = SerializationContents.Default;

        public void Save(Stream stream)
        {
            new XElement("Chart",
                _chart.ChartAreas.Select(a => new XElement("ChartArea", new XAttribute("Name", a.Name), ColorAttribute("BackColor", a.BackColor))),
                _chart.Series.Select(s => new XElement("Series", new XAttribute("Name", s.Name), new XAttribute("ChartArea", s.ChartArea), new XAttribute("ChartType", s.ChartType),
                    new XAttribute("XValueType", s.XValueType), new XAttribute("YAxisType", s.YAxisType), new XAttribute("Enabled", s.Enabled), new XAttribute("BorderWidth", s.BorderWidth),
                    new XAttribute("MarkerStyle", s.MarkerStyle), new XAttribute("MarkerSize", s.MarkerSize), ColorAttribute("Color", s.Color),
                    s.Points.Select(p => new XElement("Point", new XAttribute("X", p.XValue), new XAttribute("Y", p.YValues[0]), new XAttribute("AxisLabel", p.AxisLabel ?? ""))))),
                _chart.Titles.Select(t => new XElement("Title", new XAttribute("Text", t.Text), new XAttribute("Docking", t.Docking)))).Save(stream);
        }

        /// <summary>Replaces the chart's areas, series and titles by those saved in the stream.</summary>
        public void Load(Stream stream)
        {
            XElement root = XElement.Load(stream);
            _chart.ChartAreas.Clear();
            _chart.Series.Clear();
            _chart.Titles.Clear();
            foreach (XElement e in root.Elements("ChartArea")) _chart.ChartAreas.Add(new ChartArea((string)e.Attribute("Name")) { BackColor = ColorOf(e, "BackColor") });
            foreach (XElement e in root.Elements("Series"))
            {
                Series s = new Series((string)e.Attribute("Name"))
                {
                    ChartArea = (string)e.Attribute("ChartArea"),
                    ChartType = EnumOf<SeriesChartType>(e, "ChartType"),
                    XValueType = EnumOf<ChartValueType>(e, "XValueType"),
                    YAxisType = EnumOf<AxisType>(e, "YAxisType"),
                    Enabled = (bool)e.Attribute("Enabled"),
                    BorderWidth = (int)e.Attribute("BorderWidth"),
                    MarkerStyle = EnumOf<MarkerStyle>(e, "MarkerStyle"),
                    MarkerSize = (int)e.Attribute("MarkerSize"),
                    Color = ColorOf(e, "Color"),
                };
                foreach (XElement p in e.Elements("Point")) s.Points.Add(new DataPoint((double)p.Attribute("X"), (double)p.Attribute("Y")) { AxisLabel = (string)p.Attribute("AxisLabel") });
                _chart.Series.Add(s);
            }
            foreach (XElement e in root.Elements("Title")) _chart.Titles.Add(new Title { Text = (string)e.Attribute("Text"), Docking = EnumOf<Docking>(e, "Docking") });
        }

        private static XAttribute ColorAttribute(string name, Color color) { return color.IsEmpty ? null : new XAttribute(name, color.ToArgb()); }

        private static Color ColorOf(XElement e, string name) { return e.Attribute(name) == null ? Color.Empty : Color.FromArgb((int)e.Attribute(name)); }

        private static T EnumOf<T>(XElement e, string name) { return (T)Enum.Parse(typeof(T), (string)e.Attribute(name)); }
    }
}
