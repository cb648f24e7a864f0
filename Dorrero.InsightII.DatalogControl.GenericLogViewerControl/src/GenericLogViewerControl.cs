/*
 * Plots the fields of one data log as up to two stacked charts and lets the user hide series,
 * zoom, save and print them. ConstructView reads the field data provider and module ID from the
 * model, then ConstructGraph builds each chart through CreateGraph. CreateGraph first builds the X
 * axis with CreateAxis(XAxis), which also fills the shared _xAxis list and the IsXTimestamp flag.
 * It then builds the Y axes and calls FillYAxisData, which reads that shared state, decodes raw
 * field bytes with GetSeriesData and adds series with custom legend items. Mouse handlers on the
 * charts toggle series from the legend, remember chart 1's last two views for overflow recovery
 * and track the chart used by printing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;

using Dorrero.InsightII.BaseDataLogControls;
using Dorrero.InsightII.DataClient.Models.DataLoggers;
using Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;
using Dorrero.InsightII.Resources;
using MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle;

namespace Dorrero.InsightII.DatalogControl.GenericLogViewerControl
{
    public class GenericLogViewerControl : DataLogControl
    {
        /// <summary>
        /// Model passed to the constructor; it supplies the field data provider, the log entry with
        /// its module ID, and the two graph definitions.
        /// </summary>
        private GenericDataLoggerBaseModel _datalogViewerModel;
        /// <summary>
        /// Supplies raw byte values for a module and field pair, plus the device tick time and
        /// machine time that CalculateTicks uses to turn tick counts into clock times.
        /// </summary>
        private IFieldDataProvider _fieldDataProvider;
        private Chart _chartControl1;
        private Chart _chartControl2;
        /// <summary>
        /// Chart that last received a mouse-up. Print, GetPrintableBitmap and the print preview use
        /// it and fall back to chart 1 while it is null.
        /// </summary>
        private Chart _currSelectedChart;
        /// <summary>
        /// X values shared by the series of the graph being built. Each run of CreateAxis(XAxis)
        /// replaces it, and FillYAxisData reads it for fields that have no X field of their own.
        /// </summary>
        private List<double> _xAxis;
        /// <summary>
        /// Count of enabled primary-axis series on chart 1; iActiveSeries2 is the same for chart 2.
        /// FillYAxisData raises them as series are added, and legend clicks lower or raise them.
        /// </summary>
        private int iActiveSeries1 = 0;
        private int iActiveSeries2 = 0;
        /// <summary>
        /// True when the X axis came from a timestamp field, so X values are DateTime tick counts
        /// rather than plain numbers.
        /// </summary>
        private bool IsXTimestamp;
        /// <summary>
        /// Module whose fields are read for every Y series.
        /// </summary>
        private ushort _intModuleID;

        private const string GRAPH1 = "Graph1";
        private const string GRAPH2 = "Graph2";
        /// <summary>
        /// Parallel lists holding at most two saved views of chart 1, as axis position and size for
        /// X and Y. Index 0 is the older view, which overflow recovery restores.
        /// </summary>
        private List<double> scaleXSize = new List<double>();
        private List<double> scaleXStartPosition = new List<double>();
        private List<double> scaleYSize = new List<double>();
        private List<double> scaleYStartPosition = new List<double>();

        private System.Windows.Forms.SplitContainer spcSplitPanels;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem saveAsImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem zoomableYAxisToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripPrimary_Y_AxisMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripSecondary_Y_AxisMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuGraph;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericLogViewerControl"/> class.
        /// </summary>
        public GenericLogViewerControl(GenericDataLoggerBaseModel genericDataloggerBaseModel)
            : base(genericDataloggerBaseModel)
        {
            // Must run before anything else, because it creates the split container and the
            // context menu that ConstructGraph uses.
            InitializeComponent();
            // This is a static, application-wide event. A new control is visible, so it subscribes
            // here; VisibleChanged removes the handler while the control is hidden and adds it back
            // once when shown again, and Dispose removes it.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            this.VisibleChanged += new EventHandler(GenericLogViewerControl_VisibleChanged);
            // Kept so that ConstructView and ConstructGraph can read the provider and graph
            // definitions later.
            _datalogViewerModel = genericDataloggerBaseModel;
        }

        void GenericLogViewerControl_VisibleChanged(object sender, EventArgs e)
        {
            // While hidden the viewer drops its subscription, so over-zoom recovery runs only for
            // a viewer that is on screen.
            if (!this.Visible)
            {
                Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            }
            else
            {
                // Removed first, because VisibleChanged also reports a still-visible control (Mono
                // raises it when the control is taken off its panel) and the handler must not stack.
                Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            }
        }

        /// <summary>
        /// Recovers from an OverflowException thrown by over-zooming. Graph 1 is rebuilt and its
        /// older saved view is restored when one was recorded (a single-series chart 1 records
        /// none). Only chart 1 is handled.
        /// </summary>
        void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Other exception types reaching this handler return without any action here.
            if (e.Exception is System.OverflowException)
            {
                try
                {
                    // ConstructGraph clears panel 1 and builds a new chart 1 from the model. It
                    // also builds a new chart 2 whenever a second graph is defined.
                    _chartControl1 = null;
                    ConstructGraph();
                    // Two lists are checked by Count alone because all four lists grow and shrink
                    // together in _chartControl_MouseDown.
                    if (scaleXStartPosition.Count > 0)
                    {
                        // Index 0 is the older of the two saved views, so this returns to the view
                        // from the mouse-down before the last one. With saveState true, the chart
                        // keeps the current view in its zoom history.
                        _chartControl1.ChartAreas[0].AxisX.ScaleView.Zoom(scaleXStartPosition[0], scaleXSize[0], DateTimeIntervalType.Auto, true);
                        _chartControl1.ChartAreas[0].AxisY.ScaleView.Zoom(scaleYStartPosition[0], scaleYSize[0], DateTimeIntervalType.Auto, true);
                    }
                    _chartControl1.Invalidate(true);
                    MessageBox.Show(CommonAppResources.ZOOM_LIMIT_REACHED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        private void GenericLogViewerControl_MouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Handles the MouseDown event of the _chartControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        void _chartControl_MouseDown(object sender, MouseEventArgs e)
        {
            Chart currChart = (Chart)sender;

            // Charts with one series or none have no checkbox cell in their legend (FillYAxisData
            // removes it), so they neither toggle series nor record views.
            if (currChart.Series.Count <= 1)
            {
                return;
            }

            // Hit testing tells whether the click landed on a legend entry. Clicks elsewhere skip
            // the toggling and only record the view.
            HitTestResult hit = currChart.HitTest(e.X, e.Y);
            int iActiveSeries = 0;

            if (null != hit && hit.Object != null && hit.Object is LegendItem)
            {
                LegendItem legend = (LegendItem)(hit.Object);
                // CreateLegendItem stores the series in the item's Tag, which links a legend click
                // back to its series.
                Series selectedSeries = (Series)(legend.Tag);

                if (null != selectedSeries)
                {
                    // The counter for the clicked chart is read here and written back after the
                    // toggle.
                    if (currChart.Equals(_chartControl1))
                    {
                        iActiveSeries = iActiveSeries1;
                    }
                    else
                    {
                        iActiveSeries = iActiveSeries2;
                    }

                    if (selectedSeries.Enabled)
                    {
                        // A secondary series can always be hidden, but a primary series can be
                        // hidden only while more than one primary series is enabled. For example,
                        // with two enabled primaries the count drops from 2 to 1, and a click on
                        // the last one fails 1 > 1 and leaves it shown.
                        if (iActiveSeries > 1 || selectedSeries.YAxisType == AxisType.Secondary)
                        {
                            selectedSeries.Enabled = false;
                            var baseDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                            // Cell 0 is the checkbox image cell. Its image file is looked up in
                            // the entry assembly's folder, and swapping it shows the new state.
                            legend.Cells[0].Image = Path.Combine(baseDirectory, "imgUnchecked.png");
                            if (selectedSeries.YAxisType == AxisType.Primary)
                                iActiveSeries--;
                        }
                    }
                    else
                    {
                        // Re-enabling has no limit. Only primary series change the count, matching
                        // how FillYAxisData counts them.
                        selectedSeries.Enabled = true;
                        var baseDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                        legend.Cells[0].Image = Path.Combine(baseDirectory, "imgChecked.png");
                        if (selectedSeries.YAxisType == AxisType.Primary)
                            iActiveSeries++;
                    }

                    if (currChart.Equals(_chartControl1))
                    {
                        iActiveSeries1 = iActiveSeries;
                    }
                    else
                    {
                        iActiveSeries2 = iActiveSeries;
                    }
                }
            }

            // Keeps at most two saved views. For example, with views A and B stored, a click drops
            // A, B moves to index 0 and the current view is added at index 1.
            if (scaleXStartPosition.Count == 2)
            {
                scaleXStartPosition.RemoveAt(0);
                scaleXSize.RemoveAt(0);
                scaleYStartPosition.RemoveAt(0);
                scaleYSize.RemoveAt(0);
            }

            // Chart 1's axes are recorded even when the mouse-down was on chart 2, because the
            // recovery in Application_ThreadException only rebuilds chart 1.
            scaleXStartPosition.Add(_chartControl1.ChartAreas[0].AxisX.ScaleView.Position);
            scaleXSize.Add(_chartControl1.ChartAreas[0].AxisX.ScaleView.Size);
            scaleYStartPosition.Add(_chartControl1.ChartAreas[0].AxisY.ScaleView.Position);
            scaleYSize.Add(_chartControl1.ChartAreas[0].AxisY.ScaleView.Size);
        }

        /// <summary>
        /// Gets the type of the data log.
        /// </summary>
        /// <value>
        /// The type of the data log.
        /// </value>
        /// <returns>
        /// The type of data log.
        /// </returns>
        public override DataLoggerType DataLogType
        {
            get
            {
                // Always the same type, used by the base class and in the exceptions this control
                // throws.
                return DataLoggerType.GenericDataLogViewer;
            }
        }

        /// <summary>
        /// Method to Print.
        /// </summary>
        /// <remarks>
        /// This method will be called from DataLogger Module. So its properly check any validations
        /// before call this method.
        /// </remarks>
        public override void Print()
        {
            // Reuses the print-preview handler, which ignores its arguments, so nulls are enough
            // here.
            printToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// Gets the printable bitmap.
        /// </summary>
        /// <param name="pageSettings">The page settings.</param>
        /// <returns></returns>
        public override Bitmap GetPrintableBitmap(PageSettings pageSettings)
        {
            // The bitmap has the size of the control's client area, and the chart is painted into
            // that whole rectangle. When neither chart exists, the bitmap is returned blank.
            Bitmap bmp = new Bitmap(ClientRectangle.Width, this.ClientRectangle.Height);
            Graphics graphics = Graphics.FromImage(bmp);

            if (_currSelectedChart != null)
            {
                // Page settings are set before painting so that PrintPaint lays out the chart for
                // the caller's page.
                _currSelectedChart.Printing.PrintDocument.DefaultPageSettings = pageSettings;
                _currSelectedChart.Printing.PrintPaint(graphics, this.ClientRectangle);
            }
            else if (_chartControl1 != null)
            {
                _chartControl1.Printing.PrintDocument.DefaultPageSettings = pageSettings;
                _chartControl1.Printing.PrintPaint(graphics, this.ClientRectangle);
            }
            return bmp;
        }

        /// <summary>
        /// Constructs the view.
        /// </summary>
        public override void ConstructView()
        {
            try
            {
                // Read before ConstructGraph because GetSeriesData, CalculateTicks and
                // FillYAxisData all depend on the provider and the module ID.
                _fieldDataProvider = _datalogViewerModel.FieldDataProvider;
                _intModuleID = _datalogViewerModel.DataLogEntry.ModuleID;

                ConstructGraph();

                // Hands the split container holding both charts to the base control for display.
                AddDataLogControl(spcSplitPanels);
            }
            catch
            {
                // Any failure while building is logged and rethrown as
                // DataLogPlotNotPossibleException, naming the data logger by its display name.
                string sMessage = string.Format(CommonAppResources.DATALOG_VIEW_CREATION_FAILED, _datalogViewerModel.DataLogEntry.DataLoggerDisplayName);

                LogWriter.Write(LogWriter.Level.Errors, sMessage);

                throw new DataLogPlotNotPossibleException(sMessage, DataLogType);
            }
            finally
            {
                // Runs on success and on failure alike, so this line is written for every
                // ConstructView call.
                LogWriter.Write(LogWriter.Level.Errors, "GenericLogViewerControl --> ConstructView()");
            }
        }

        private void ConstructGraph()
        {
            if (_datalogViewerModel.ViewModel.GraphInstance1 != null)
            {
                // Clearing panel 1 first lets a rebuild, such as the overflow recovery, replace
                // the old chart rather than stack a second one.
                spcSplitPanels.Panel1.Controls.Clear();
                _chartControl1 = new Chart();
                // Asks the Chart to suppress its internal exceptions during rendering.
                _chartControl1.SuppressExceptions = true;
                _chartControl1.MouseUp += new MouseEventHandler(_chartControl1_MouseUp);
                // Both charts share one context menu, so its handlers find the chart through the
                // menu's SourceControl.
                _chartControl1.ContextMenuStrip = contextMenuGraph;
                
                ChartArea area = new ChartArea(GRAPH1);
                area.BackSecondaryColor = GlobalConstants.ROW_HEADER_PANEL_BACKCOLOR;
                area.ShadowOffset = 3;
                area.BackGradientStyle = GradientStyle.TopBottom;
                // Fixes the plot inside the area at 10% from the left, 5% from the top and 80% of
                // the width and height, leaving room for the axis titles.
                area.InnerPlotPosition.Auto = false;
                area.InnerPlotPosition.X = 10;
                area.InnerPlotPosition.Y = 5;
                area.InnerPlotPosition.Width = 80;
                area.InnerPlotPosition.Height = 80;
                _chartControl1.ChartAreas.Add(area);
                _chartControl1.Legends.Add(GRAPH1);
                // The legend shares the area's name. FillYAxisData relies on this, finding the
                // legend through ChartAreas[0].Name to add its custom items.
                _chartControl1.Legends[GRAPH1].IsDockedInsideChartArea = false;
                _chartControl1.Legends[GRAPH1].DockedToChartArea = GRAPH1;
                _chartControl1.Legends[GRAPH1].IsTextAutoFit = false;

                // The chart is passed by ref, but CreateGraph and FillYAxisData only configure it
                // and add to it.
                CreateGraph(ref _chartControl1, _datalogViewerModel.ViewModel.GraphInstance1);

                spcSplitPanels.Panel1.Controls.Add(_chartControl1);
                _chartControl1.Dock = DockStyle.Fill;
            }

            // Chart 2 is built like chart 1 except that text auto-fit is left on its legend, and
            // panel 2 is not cleared first.
            if (_datalogViewerModel.ViewModel.GraphInstance2 != null)
            {
                _chartControl2 = new Chart();
                _chartControl2.SuppressExceptions = true;
                _chartControl2.MouseUp += new MouseEventHandler(_chartControl2_MouseUp);
                _chartControl2.ContextMenuStrip = contextMenuGraph;

                ChartArea area = new ChartArea(GRAPH2);
                area.BackSecondaryColor = GlobalConstants.ROW_HEADER_PANEL_BACKCOLOR;
                area.ShadowOffset = 3;
                area.BackGradientStyle = GradientStyle.TopBottom;
                area.InnerPlotPosition.Auto = false;
                area.InnerPlotPosition.X = 10;
                area.InnerPlotPosition.Y = 5;
                area.InnerPlotPosition.Width = 80;
                area.InnerPlotPosition.Height = 80;
                _chartControl2.ChartAreas.Add(area);
                _chartControl2.Legends.Add(GRAPH2);
                _chartControl2.Legends[GRAPH2].IsDockedInsideChartArea = false;
                _chartControl2.Legends[GRAPH2].DockedToChartArea = GRAPH2;

                CreateGraph(ref _chartControl2, _datalogViewerModel.ViewModel.GraphInstance2);

                spcSplitPanels.Panel2.Controls.Add(_chartControl2);
                _chartControl2.Dock = DockStyle.Fill;
            }
            else
            {
                // With no second graph, panel 2 is collapsed so chart 1 fills the control.
                spcSplitPanels.Panel2Collapsed = true;
            }
        }

        private void _chartControl2_MouseUp(object sender, MouseEventArgs e)
        {
            // Marks chart 2 as the one to print and sets the menu's check marks from its current
            // cursor Y axis, so the menu shows that chart's state.
            _currSelectedChart = _chartControl2;

            if (_currSelectedChart.ChartAreas[0].CursorY.AxisType == AxisType.Primary)
            {
                toolStripPrimary_Y_AxisMenuItem.Checked = true;
                toolStripSecondary_Y_AxisMenuItem.Checked = false;
            }
            else
            {
                toolStripPrimary_Y_AxisMenuItem.Checked = false;
                toolStripSecondary_Y_AxisMenuItem.Checked = true;
            }
        }

        private void _chartControl1_MouseUp(object sender, MouseEventArgs e)
        {
            // Same as the chart 2 handler but for chart 1.
            _currSelectedChart = _chartControl1;

            if (_currSelectedChart.ChartAreas[0].CursorY.AxisType == AxisType.Primary)
            {
                toolStripPrimary_Y_AxisMenuItem.Checked = true;
                toolStripSecondary_Y_AxisMenuItem.Checked = false;
            }
            else
            {
                toolStripPrimary_Y_AxisMenuItem.Checked = false;
                toolStripSecondary_Y_AxisMenuItem.Checked = true;
            }
        }

        private void CreateGraph(ref Chart chartControl, Graph dataGraph)
        {
            // Without an X axis definition, the chart gets no title and keeps its default X axis,
            // and _xAxis and IsXTimestamp keep whatever values they had before.
            if (dataGraph.XAxisInstance != null)
            {
                Title graphtitle = new Title(dataGraph.Name, Docking.Top, new Font("Times New Roman", 12, FontStyle.Bold), GlobalConstants.CAT_BACKCOLOR2);
                chartControl.Titles.Add(graphtitle);
                // CreateAxis(XAxis) also fills _xAxis and sets IsXTimestamp, so it has to run
                // before the FillYAxisData calls below.
                chartControl.ChartAreas[0].AxisX = CreateAxis(dataGraph.XAxisInstance);
                chartControl.ChartAreas[0].AxisX.ScrollBar.IsPositionedInside = true;
                // A user cursor with selection enabled lets the user drag across the plot to pick
                // an X range to zoom into.
                chartControl.ChartAreas[0].CursorX.IsUserEnabled = true;
                chartControl.ChartAreas[0].CursorX.IsUserSelectionEnabled = true;
                chartControl.ChartAreas[0].AxisX.IntervalAutoMode = IntervalAutoMode.VariableCount;
                chartControl.ChartAreas[0].AxisX.ScaleView.Zoomable = true;
                chartControl.ChartAreas[0].AxisX.ScrollBar.IsPositionedInside = true;
            }

            if (IsXTimestamp)
            {
                chartControl.ChartAreas[0].AxisX.ScaleView.SizeType = DateTimeIntervalType.Auto;
                // The cursor interval defaults to 1; this much finer step lets selections on a
                // time axis fall between whole X units.
                chartControl.ChartAreas[0].CursorX.Interval = 0.0001;
            }

            if (dataGraph.YAxisInstance1 != null)
            {
                // The axis is built from the definition's interval, label and range, then made
                // zoomable like the X axis.
                Axis axisY = CreateAxis(dataGraph.YAxisInstance1);
                chartControl.ChartAreas[0].AxisY = axisY;
                chartControl.ChartAreas[0].AxisY.ScrollBar.IsPositionedInside = true;
                chartControl.ChartAreas[0].CursorY.IsUserEnabled = true;
                chartControl.ChartAreas[0].CursorY.IsUserSelectionEnabled = true;
                chartControl.ChartAreas[0].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
                chartControl.ChartAreas[0].AxisY.ScaleView.Zoomable = true;
                chartControl.ChartAreas[0].AxisY.ScrollBar.IsPositionedInside = true;
                // Series for fields on the first Y axis are plotted against the primary axis and
                // counted as primary.
                FillYAxisData(dataGraph.YAxisInstance1, AxisType.Primary, dataGraph.Chart, ref chartControl);
            }

            if (dataGraph.YAxisInstance2 != null)
            {
                Axis axisY = CreateAxis(dataGraph.YAxisInstance2);
                // The second definition goes on AxisY2. CursorY settings are shared with the
                // primary axis, and the menu chooses which Y axis the cursor uses.
                chartControl.ChartAreas[0].AxisY2 = axisY;
                chartControl.ChartAreas[0].AxisY2.ScrollBar.IsPositionedInside = true;
                chartControl.ChartAreas[0].CursorY.IsUserEnabled = true;
                chartControl.ChartAreas[0].CursorY.IsUserSelectionEnabled = true;
                chartControl.ChartAreas[0].AxisY2.IntervalAutoMode = IntervalAutoMode.VariableCount;
                chartControl.ChartAreas[0].AxisY2.ScaleView.Zoomable = true;
                chartControl.ChartAreas[0].AxisY2.ScrollBar.IsPositionedInside = true;
                FillYAxisData(dataGraph.YAxisInstance2, AxisType.Secondary, dataGraph.Chart, ref chartControl);
            }

            // Attached once per newly built chart, so rebuilding does not stack handlers on the
            // same Chart.
            chartControl.MouseDown += new MouseEventHandler(_chartControl_MouseDown);
        }

        private void FillYAxisData(YAxis yAxis, AxisType axisType, IChart dataChart, ref Chart _chartControl)
        {
            try
            {
                var chartType = SeriesChartType.Line;
                float barSpacing = 0.5f;
                MarkerStyle markerStyle = MarkerStyle.None;
                bool isBarChart = false;
                if (dataChart.Type == ChartType.BarChart)
                {
                    chartType = SeriesChartType.Column;
                    barSpacing = ((BarChart)dataChart).BarSpacing / 100.0f;
                    isBarChart = true;
                    markerStyle = MarkerStyle.Star4;
                }
                else if (dataChart.Type == ChartType.LineChart)
                    chartType = SeriesChartType.Line;
                else if (dataChart.Type == ChartType.SpLineChart)
                    chartType = SeriesChartType.Spline;
                else if (dataChart.Type == ChartType.PointChart)
                    chartType = SeriesChartType.Point;

                // Lists the row indices where the shared X does not rise above the highest value
                // so far. For X = 1, 2, 2, 5, 3, 6, rows 2 and 4 are skipped. The same indices are
                // left out of every series in this call.
                List<int> rowsToSkip = new List<int>();
                double prevX = double.MinValue;
                for (int i = 0; i < _xAxis.Count; i++)
                {
                    if (_xAxis[i] > prevX)
                    {
                        prevX = _xAxis[i];
                    }
                    else
                    {
                        rowsToSkip.Add(i);
                    }
                }

                // Each plot field becomes one series on this axis, with its colour, name and axis
                // type set from the field.
                foreach (PlotField field in yAxis.PlotFieldCollection)
                {
                    Series series = new Series();
                    // The colour is matched by name through the text of the field's colour value.
                    series.Color = Color.FromName(field.Color.ToString());
                    series.Name = field.DisplayName;
                    series.YAxisType = axisType;
                    series.ChartType = chartType;
                    if (dataChart is LineChart || dataChart is SpLineChart)
                    {
                        series.BorderWidth = field.PlotLineWidth;
                        series.MarkerStyle = GetMarkerStyle(field.PlotPointMarkerStyle);
                        series.MarkerSize = field.PlotPointMarkerSize;
                    }
                    else if (dataChart is BarChart)
                    {
                        series.BorderWidth = (int)barSpacing;
                        series.MarkerStyle = markerStyle;
                    }
                    else if (dataChart is PointChart)
                    {
                        series.MarkerStyle = GetMarkerStyle(field.PlotPointMarkerStyle);
                        series.MarkerSize = field.PlotPointMarkerSize;
                    }

                    // Raw values are fetched for this module, then decoded and scaled into
                    // doubles.
                    List<byte[]> lstFieldData = _fieldDataProvider.GetFieldData(_intModuleID, field.FieldReferenceID);
                    List<double> lstSeriesData = GetSeriesData(field.FieldReferenceID, lstFieldData, field.ScalingFactor, field.IsUnsigned);

                    List<byte[]> lstXFieldData;
                    List<double> lstXAxisData;
                    // A field with no data gets no series, no legend item and no count.
                    if (lstSeriesData.Count > 0)
                    {
                        lstXFieldData = null;
                        lstXAxisData = null;
                        // A nonzero X_FieldReferenceID gives the field its own X values. Zero
                        // falls back to the shared axis data.
                        if (field.X_FieldReferenceID != 0)
                        {
                            lstXFieldData = _fieldDataProvider.GetFieldData(_intModuleID, field.X_FieldReferenceID);
                            lstXAxisData = GetSeriesData(field.X_FieldReferenceID, lstXFieldData, field.X_ScalingFactor, field.X_IsUnsigned);

                            // IsXTimestamp only stays true when it was already true. A per-field
                            // timestamp X never switches it on. When the X field is not a
                            // timestamp and the axis is a timestamp axis, a copy of the shared
                            // axis data is used instead.
                            if (DataLoggerConstants.TIMESTAMP_FIELDS.Contains(field.X_FieldReferenceID) && IsXTimestamp == true)
                                IsXTimestamp = true;
                            else if (IsXTimestamp)
                                lstXAxisData = new List<double>(_xAxis);
                            else
                                IsXTimestamp = false;

                            // X and Y are trimmed to the shorter length so that the index loops
                            // below stay in range. Trimming changes this field's lists only.
                            if (lstXAxisData.Count != lstSeriesData.Count)
                            {

                                if (lstXAxisData.Count > lstSeriesData.Count)
                                    lstXAxisData.RemoveRange(lstSeriesData.Count, (lstXAxisData.Count - lstSeriesData.Count));
                                else
                                    lstSeriesData.RemoveRange(lstXAxisData.Count, (lstSeriesData.Count - lstXAxisData.Count));
                            }
                        }
                        else
                        {
                            // A copy of the shared _xAxis list, so trimming here leaves it whole
                            // for every later field; the skip indices still match its first rows.
                            lstXAxisData = new List<double>(_xAxis);
                            if (lstXAxisData.Count != lstSeriesData.Count)
                            {
                                if (lstXAxisData.Count > lstSeriesData.Count)
                                    lstXAxisData.RemoveRange(lstSeriesData.Count, (lstXAxisData.Count - lstSeriesData.Count));
                                else
                                    lstSeriesData.RemoveRange(lstXAxisData.Count, (lstSeriesData.Count - lstXAxisData.Count));
                            }
                        }

                        // A timestamp Y field gets points only when the X axis is a timestamp
                        // axis; otherwise its series is added with no points.
                        if (DataLoggerConstants.TIMESTAMP_FIELDS.Contains(field.FieldReferenceID))
                        {
                            GetDateTimes(lstSeriesData);
                            if (IsXTimestamp)
                            {
                                List<DateTime> lstDateTime = GetDateTimes(lstXAxisData);
                                for (int i = 0; i < lstXAxisData.Count; i++)
                                {
                                    if (!rowsToSkip.Contains(i))
                                        series.Points.AddXY(lstDateTime[i], lstXAxisData[i]);
                                }
                                // #VALX and #VALY are chart keywords for the point's X and Y
                                // values, and the X value is shown with milliseconds.
                                series.ToolTip = "Y: #VALY \n X: #VALX{dd/MM/yyyy HH:mm:ss.fff}";
                                series.XValueType = ChartValueType.Time;
                                _chartControl.ChartAreas[0].AxisX.LabelStyle.Format = "{dd/MM/yyyy \n HH:mm:ss}";
                            }
                        }
                        else if (IsXTimestamp)
                        {
                            // X values are tick counts and become DateTime values, so the chart
                            // treats the axis as time.
                            List<DateTime> lstDateTime = GetDateTimes(lstXAxisData);
                            for (int i = 0; i < lstXAxisData.Count; i++)
                            {
                                if (!rowsToSkip.Contains(i))
                                    series.Points.AddXY(lstDateTime[i], lstSeriesData[i]);
                            }
                            series.ToolTip = "Y: #VALY \n X: #VALX{dd/MM/yyyy HH:mm:ss.fff}";
                            series.XValueType = ChartValueType.Time;
                            _chartControl.ChartAreas[0].AxisX.LabelStyle.Format = "{dd/MM/yyyy \n HH:mm:ss}";
                        }
                        else
                        {
                            // Plain numeric X and Y. The index stays in range because both lists
                            // were trimmed to the same length above.
                            series.ToolTip = "Y: #VALY \n X: #VALX";
                            for (int i = 0; i < lstXAxisData.Count; i++)
                            {
                                if (!rowsToSkip.Contains(i))
                                    series.Points.AddXY(lstXAxisData[i], lstSeriesData[i]);
                            }
                        }

                        if (isBarChart)
                        {
                            // Bar charts label each bar with its X range rather than a single X
                            // value.
                            UpdateXAxisLabel(series);
                        }

                        series.ChartArea = _chartControl.ChartAreas[0].Name;
                        series.IsVisibleInLegend = false;// Set to false to show customized label
                        LegendItem legend = CreateLegendItem(series);
                        // The legend is found by the area's name, which ConstructGraph gave to
                        // both the area and its legend.
                        _chartControl.Legends[_chartControl.ChartAreas[0].Name].CustomItems.Add(legend);
                        _chartControl.Series.Add(series);

                        // Only primary-axis series count, which backs the rule in
                        // _chartControl_MouseDown that one primary series stays visible.
                        if (series.YAxisType == AxisType.Primary)
                        {
                            if (_chartControl.Equals(_chartControl1))
                            {
                                iActiveSeries1++;
                            }
                            else
                            {
                                iActiveSeries2++;
                            }
                        }
                    }
                }

                // With one series or none, there is nothing to toggle, so the checkbox cell is
                // removed from every custom item. The check runs after each Y axis, over all
                // series added so far.
                if(_chartControl.Series.Count <=1 )
                {
                    foreach (var item in _chartControl.Legends[_chartControl.ChartAreas[0].Name].CustomItems)
	                {
                        item.Cells.RemoveAt(0);
	                }
                }
            }
            catch (DataLogModuleNotFoundException ex)
            {
                // Missing module and missing field are both reported as
                // DataLogPlotNotPossibleException with a message naming the IDs.
                string sMessage = string.Format(CommonAppResources.DATA_LOG_MODULE_NOT_FOUND, ex.ModuleID);
                LogWriter.Write(LogWriter.Level.Errors, sMessage);
                throw new DataLogPlotNotPossibleException(sMessage, DataLogType);
            }
            catch (DataLoggerFieldNotFoundException ex)
            {
                string sMessage = string.Format(CommonAppResources.DATA_LOG_FIELD_NOT_FOUND, ex.FieldID, ex.ModuleID);
                LogWriter.Write(LogWriter.Level.Errors, sMessage);
                throw new DataLogPlotNotPossibleException(sMessage, DataLogType);
            }
        }

        void UpdateXAxisLabel(Series series)
        {
            // Each point except the last is labelled "this X-next X". For X values 0, 10, 20, the
            // labels are "0-10" and "10-20", and the last point keeps its default label.
            for (int i = 0; i < series.Points.Count - 1; i++)
            {
                series.Points[i].AxisLabel = series.Points[i].XValue.ToString() + "-" + series.Points[i + 1].XValue.ToString();
                series.Points[i].ToolTip = "Y: #VALY \n X: " + series.Points[i].AxisLabel;
            }
        }

        /// <summary>
        /// Treats each value as a DateTime tick count (100-nanosecond units), as CalculateTicks
        /// produces. The cast to long drops any fraction, and the DateTime constructor throws for
        /// counts outside its range.
        /// </summary>
        private List<DateTime> GetDateTimes(List<double> lstSeriesData)
        {
            List<DateTime> lstDateTime = new List<DateTime>(lstSeriesData.Count);

            foreach (var x in lstSeriesData)
            {
                double ticks = (double)x;
                lstDateTime.Add(new DateTime((long)ticks));
            }
            return lstDateTime;
        }

        private LegendItem CreateLegendItem(Series _series)
        {
            // Builds three cells: cell 0 is the checkbox image, which _chartControl_MouseDown
            // swaps and FillYAxisData removes for a single series; then the series symbol; then
            // the series name.
            LegendItem legendItem = new LegendItem();

            LegendCell legendCell = new LegendCell();
            legendCell.CellType = LegendCellType.Image;
            var baseDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            legendCell.Image = Path.Combine(baseDirectory, "imgChecked.png");
            legendCell.ImageSize = new Size(150, 150);
            legendItem.Cells.Add(legendCell);

            legendCell = new LegendCell();
            legendCell.CellType = LegendCellType.SeriesSymbol;
            legendCell.SeriesSymbolSize = new Size(200, 70);
            legendItem.Cells.Add(legendCell);

            legendCell = new LegendCell(LegendCellType.Text, _series.Name, ContentAlignment.MiddleLeft);
            legendItem.Cells.Add(legendCell);

            // The Tag carries the series so that a legend click can enable or disable it.
            legendItem.Tag = _series;
            legendItem.Color = _series.Color;
            return legendItem;
        }

        private List<double> GetSeriesData(ushort shFieldRefID, List<byte[]> lstFieldData, float? fltScalingFactor, bool isUnsigned)
        {
            List<double> lstSeriesData = new List<double>();

            // Timestamp fields are converted to clock ticks and never scaled.
            bool bIsTimestamp = DataLoggerConstants.TIMESTAMP_FIELDS.Contains(shFieldRefID);

            double ySeriesDataValue;
            foreach (var field in lstFieldData)
            {
                // Values that are not 1, 2 or 4 bytes long stay 0, so the result always has one
                // entry per input value.
                ySeriesDataValue = 0;

                if (field.Length == 1)
                {
                    // The signedness flag decides how the byte is read: 0xFF gives 255 when
                    // unsigned and -1 through the sbyte cast.
                    if (isUnsigned)
                        ySeriesDataValue = field[0];
                    else
                        ySeriesDataValue = (sbyte)field[0];
                }
                else if (field.Length == 2)
                {
                    if (isUnsigned)
                        ySeriesDataValue = CustomBitConverter.ToUInt16(field, 0);
                    else
                        ySeriesDataValue = CustomBitConverter.ToInt16(field, 0);
                }
                else if (field.Length == 4)
                {
                    // Only 4-byte values are read as timestamps; shorter timestamp fields are
                    // decoded as plain integers.
                    if (bIsTimestamp)
                        ySeriesDataValue = CalculateTicks(CustomBitConverter.ToUInt32(field, 0));
                    else if (isUnsigned)
                        ySeriesDataValue = CustomBitConverter.ToUInt32(field, 0);
                    else
                        ySeriesDataValue = CustomBitConverter.ToInt32(field, 0);
                }

                // Scaling goes through float. For example, a raw 1234 with factor 0.1 gives about
                // 123.4 at float precision.
                if (fltScalingFactor != null && bIsTimestamp == false)
                    ySeriesDataValue = (float)(ySeriesDataValue * fltScalingFactor);

                lstSeriesData.Add(ySeriesDataValue);
            }
            return lstSeriesData;
        }

        /// <summary>
        /// Calculates the Ticks value for the Tick time.
        /// </summary>
        /// <param name="tickTime">The iTickTime.</param>
        /// <returns></returns>
        private long CalculateTicks(uint tickTime)
        {
            // Counts device ticks between the sample and the device's current tick time, at 250 ms
            // per tick. For example, device 1000 and sample 996 give 4 ticks, placing the sample
            // 1000 ms before MachineTime.
            uint differance = _fieldDataProvider.DeviceTickTime - tickTime;
            double lTicksDifference = (differance * 250.0);
            DateTime dateTimeValue = _fieldDataProvider.MachineTime.Subtract(TimeSpan.FromMilliseconds(lTicksDifference));
            return dateTimeValue.Ticks;
        }

        private Axis CreateAxis(YAxis yAxis)
        {
            // The grid starts disabled and is then turned on, so the major grid is always on. A
            // positive interval also sets the label and grid spacing.
            Axis axis = new Axis();
            axis.MajorGrid.LineColor = Color.Gray;
            axis.MajorGrid.Enabled = false;
            axis.MinorGrid.Enabled = false;
            axis.MajorTickMark.Enabled = false;
            axis.MinorTickMark.Enabled = false;
            axis.MajorGrid.Enabled = true;
            if (yAxis.Definition.Interval != null)
            {
                if (yAxis.Definition.Interval > 0 && yAxis.Definition.Interval != null)
                {
                    axis.Interval = yAxis.Definition.Interval.Value;
                    axis.MajorGrid.Interval = yAxis.Definition.Interval.Value;
                    axis.MajorGrid.Enabled = true;
                }
            }

            if (!string.IsNullOrEmpty(yAxis.Definition.Label))
            {
                axis.Title = yAxis.Definition.Label;
                axis.TitleAlignment = StringAlignment.Center;
            }

            // A configured range fixes the axis limits; without one, the chart scales the axis to
            // its data.
            if (yAxis.Definition.Range != null)
            {
                axis.Maximum = yAxis.Definition.Range.Maximum;
                axis.Minimum = yAxis.Definition.Range.Minimum;
            }

            return axis;
        }

        /// <summary>
        /// Besides building the axis, fills _xAxis and sets IsXTimestamp for the FillYAxisData
        /// calls that follow.
        /// </summary>
        private Axis CreateAxis(XAxis xAxis)
        {
            Axis axis;

            try
            {
                axis = new Axis();
                axis.MajorGrid.LineColor = Color.Gray;
                axis.MajorGrid.Enabled = false;
                axis.MinorGrid.Enabled = false;
                axis.MajorTickMark.Enabled = false;
                axis.MinorTickMark.Enabled = false;
                axis.MajorGrid.Enabled = true; 
                if (xAxis.Definition.Interval != null)
                {
                    if (xAxis.Definition.Interval > 0 && xAxis.Definition.Interval != null)
                    {
                        axis.Interval = xAxis.Definition.Interval.Value;
                        axis.MajorGrid.Interval = xAxis.Definition.Interval.Value;
                    }
                    else
                    {
                        // A zero or negative interval turns off the major grid, but the value is
                        // still assigned to the axis and grid.
                        axis.MajorGrid.Enabled = false;
                        axis.Interval = xAxis.Definition.Interval.Value;
                        axis.MajorGrid.Interval = xAxis.Definition.Interval.Value;
                    }
                }

                if (!string.IsNullOrEmpty(xAxis.Definition.Label))
                {
                    axis.Title = xAxis.Definition.Label;
                    axis.TitleAlignment = StringAlignment.Center;
                }

                if (xAxis.AxisDataProvider.DataProviderType == AxisDataProviderType.Field)
                {
                    // Field-based X reads its own module ID from the provider, which need not
                    // match the module used for Y.
                    XAxisDataProviderField xAxisData = (XAxisDataProviderField)xAxis.AxisDataProvider;
                    List<byte[]> lstFieldData = _fieldDataProvider.GetFieldData(xAxisData.ModuleID, xAxisData.FieldReferenceID);
                    List<double> lstSeriesData = GetSeriesData(xAxisData.FieldReferenceID, lstFieldData, xAxis.ScalingFactor, xAxis.IsUnSigned);
                    _xAxis = lstSeriesData;

                    // IsXTimestamp is set here for each field-based X axis. FillYAxisData only
                    // reads it or keeps it as it is.
                    if (DataLoggerConstants.TIMESTAMP_FIELDS.Contains(xAxisData.FieldReferenceID))
                    {
                        IsXTimestamp = true;
                    }
                    else
                    {
                        IsXTimestamp = false;
                    }
                }
                else
                {
                    // Incremental X is generated from the range, and IsXTimestamp is not changed
                    // here.
                    XAxisDataProviderIncremental xAxisData = (XAxisDataProviderIncremental)xAxis.AxisDataProvider;

                    axis.Maximum = xAxis.Definition.Range.Maximum;
                    axis.Minimum = xAxis.Definition.Range.Minimum;

                    // The entry count is truncated. For example, range 0 to 10 with step 2.5 gives
                    // 5 entries (0, 2.5, 5, 7.5, 10), while step 3 gives (int)3.33 + 1 = 4 entries
                    // (0, 3, 6, 9).
                    int entries = (int)((xAxis.Definition.Range.Maximum - xAxis.Definition.Range.Minimum) / xAxisData.IncrementalValue) + 1;
                    _xAxis = new List<double>();

                    double incrementValue = xAxis.Definition.Range.Minimum;
                    for (int i = 0; i < entries; i++)
                    {
                        _xAxis.Add(incrementValue);
                        incrementValue += xAxisData.IncrementalValue;
                    }
                }
            }
            catch (DataLogModuleNotFoundException ex)
            {
                string sMessage = string.Format(CommonAppResources.DATA_LOG_MODULE_NOT_FOUND, ex.ModuleID);
                LogWriter.Write(LogWriter.Level.Errors, sMessage);
                throw new DataLogPlotNotPossibleException(sMessage, DataLogType);
            }
            catch (DataLoggerFieldNotFoundException ex)
            {
                string sMessage = string.Format(CommonAppResources.DATA_LOG_FIELD_NOT_FOUND, ex.FieldID, ex.ModuleID);
                LogWriter.Write(LogWriter.Level.Errors, sMessage);
                throw new DataLogPlotNotPossibleException(sMessage, DataLogType);
            }
            return axis;
        }

        private MarkerStyle GetMarkerStyle(Interfaces.MarkerStyle markerStyle)
        {
            // Any value without a matching case falls back to Circle.
            MarkerStyle style = MarkerStyle.Circle;
            switch (markerStyle)
            {
                case Interfaces.MarkerStyle.Circle:
                    style = MarkerStyle.Circle;
                    break;
                case Interfaces.MarkerStyle.Cross:
                    style = MarkerStyle.Cross;
                    break;
                case Interfaces.MarkerStyle.Diamond:
                    style = MarkerStyle.Diamond;
                    break;
                case Interfaces.MarkerStyle.Square:
                    style = MarkerStyle.Square;
                    break;
                case Interfaces.MarkerStyle.Triangle:
                    style = MarkerStyle.Triangle;
                    break;
            }
            return style;
        }

        /// <summary>
        /// Removes the ThreadException handler, which stays subscribed when the control is disposed
        /// while visible, so the static event no longer keeps the control alive.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handler here as well, since VisibleChanged only removes it when the
                // control becomes hidden.
                Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a horizontal split container with a fixed 1-pixel splitter and the shared context
        /// menu: Save As Image, a separator, and a Zoomable Y axis submenu whose Primary item
        /// starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.spcSplitPanels = new System.Windows.Forms.SplitContainer();
            this.saveAsImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.zoomableYAxisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripPrimary_Y_AxisMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSecondary_Y_AxisMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuGraph = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.spcSplitPanels.SuspendLayout();
            this.contextMenuGraph.SuspendLayout();
            this.SuspendLayout();
            // 
            // spcSplitPanels
            // 
            this.spcSplitPanels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcSplitPanels.IsSplitterFixed = true;
            this.spcSplitPanels.Location = new System.Drawing.Point(0, 0);
            this.spcSplitPanels.Name = "spcSplitPanels";
            this.spcSplitPanels.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.spcSplitPanels.Panel2MinSize = 0;
            this.spcSplitPanels.Size = new System.Drawing.Size(273, 212);
            this.spcSplitPanels.SplitterDistance = 106;
            this.spcSplitPanels.SplitterWidth = 1;
            this.spcSplitPanels.TabIndex = 0;
            // 
            // saveAsImageToolStripMenuItem
            // 
            this.saveAsImageToolStripMenuItem.Name = "saveAsImageToolStripMenuItem";
            this.saveAsImageToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.saveAsImageToolStripMenuItem.Text = "Save As Image";
            this.saveAsImageToolStripMenuItem.Click += new System.EventHandler(this.saveAsImageToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(159, 6);
            // 
            // zoomableYAxisToolStripMenuItem
            // 
            this.zoomableYAxisToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripPrimary_Y_AxisMenuItem,
            this.toolStripSecondary_Y_AxisMenuItem});
            this.zoomableYAxisToolStripMenuItem.Name = "zoomableYAxisToolStripMenuItem";
            this.zoomableYAxisToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.zoomableYAxisToolStripMenuItem.Text = "Zoomable Y axis";
            // 
            // toolStripPrimary_Y_AxisMenuItem
            // 
            this.toolStripPrimary_Y_AxisMenuItem.Checked = true;
            this.toolStripPrimary_Y_AxisMenuItem.CheckOnClick = true;
            this.toolStripPrimary_Y_AxisMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripPrimary_Y_AxisMenuItem.Name = "toolStripPrimary_Y_AxisMenuItem";
            this.toolStripPrimary_Y_AxisMenuItem.Size = new System.Drawing.Size(167, 22);
            this.toolStripPrimary_Y_AxisMenuItem.Text = "Primary Y axis";
            this.toolStripPrimary_Y_AxisMenuItem.Click += new System.EventHandler(this.toolStripPrimary_Y_AxisMenuItem_Click);
            // 
            // toolStripSecondary_Y_AxisMenuItem
            // 
            this.toolStripSecondary_Y_AxisMenuItem.CheckOnClick = true;
            this.toolStripSecondary_Y_AxisMenuItem.Name = "toolStripSecondary_Y_AxisMenuItem";
            this.toolStripSecondary_Y_AxisMenuItem.Size = new System.Drawing.Size(167, 22);
            this.toolStripSecondary_Y_AxisMenuItem.Text = "Secondary Y axis";
            this.toolStripSecondary_Y_AxisMenuItem.Click += new System.EventHandler(this.toolStripSecondary_Y_AxisMenuItem_Click);
            // 
            // contextMenuGraph
            // 
            this.contextMenuGraph.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveAsImageToolStripMenuItem,
            this.toolStripSeparator1,
            this.zoomableYAxisToolStripMenuItem});
            this.contextMenuGraph.Name = "contextMenuGraph";
            this.contextMenuGraph.Size = new System.Drawing.Size(163, 76);
            // 
            // GenericLogViewerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.spcSplitPanels);
            this.Name = "GenericLogViewerControl";
            this.spcSplitPanels.ResumeLayout(false);
            this.contextMenuGraph.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region Implementations for print and save as image button.

        private void saveAsImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dSaveFileDialog = new SaveFileDialog();
            dSaveFileDialog.Filter = "Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|PNG (*.png)|*.png|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";
            // The filter index counts from 1, so index 2 preselects JPEG.
            dSaveFileDialog.FilterIndex = 2;
            dSaveFileDialog.RestoreDirectory = true;

            if (dSaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Bmp is used when the file name matches none of the extensions. The EndsWith
                // checks are case-sensitive, so a name ending in "PNG" is saved as a bitmap.
                System.Windows.Forms.DataVisualization.Charting.ChartImageFormat format = System.Windows.Forms.DataVisualization.Charting.ChartImageFormat.Bmp;

                if (dSaveFileDialog.FileName.EndsWith("bmp"))
                {
                    format = System.Windows.Forms.DataVisualization.Charting.ChartImageFormat.Bmp;
                }
                else if (dSaveFileDialog.FileName.EndsWith("jpg"))
                {
                    format = System.Windows.Forms.DataVisualization.Charting.ChartImageFormat.Jpeg;
                }
                else if (dSaveFileDialog.FileName.EndsWith("gif"))
                {
                    format = System.Windows.Forms.DataVisualization.Charting.ChartImageFormat.Gif;
                }
                else if (dSaveFileDialog.FileName.EndsWith("png"))
                {
                    format = System.Windows.Forms.DataVisualization.Charting.ChartImageFormat.Png;
                }
                else if (dSaveFileDialog.FileName.EndsWith("tif"))
                {
                    format = System.Windows.Forms.DataVisualization.Charting.ChartImageFormat.Tiff;
                }

                // The chart comes from the context menu's source control, so the image is of the
                // chart the menu was opened on.
                Chart senderChart = (Chart)((ContextMenuStrip)((ToolStripMenuItem)sender).Owner).SourceControl;
                senderChart.SaveImage(dSaveFileDialog.FileName, format);
            }
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same chart choice as GetPrintableBitmap, forces landscape and opens the
            // chart's print preview dialog.
            if (_currSelectedChart != null)
            {
                _currSelectedChart.Printing.PrintDocument.DefaultPageSettings.Landscape = true;
                _currSelectedChart.Printing.PrintPreview();
            }
            else if (_chartControl1 != null)
            {
                _chartControl1.Printing.PrintDocument.DefaultPageSettings.Landscape = true;
                _chartControl1.Printing.PrintPreview();
            }
        }

        // PRIVATE METHODS PRODUCES THE PRINTER FRIENDLY COPY OF THE CHART TO BE PRINTED
        private Chart CreatePrinterFriendlyChart(Chart originalChart)
        {
            // Copies the chart by saving it to a memory stream and loading the result into a new
            // Chart, so recolouring leaves the original untouched.
            MemoryStream ms = new MemoryStream();
            originalChart.Serializer.Content = SerializationContents.Default;
            originalChart.Serializer.Save(ms);

            Chart chart = new Chart();
            ms.Seek(0, SeekOrigin.Begin);
            chart.Serializer.Load(ms);
            ms.Close();

            // Starting at 1 skips ChartHatchStyle.None. Each point gets the next hatch, and the
            // index wraps back to 1 after the last one.
            int i = 1;
            Array hatchStyleArray = Enum.GetValues(typeof(ChartHatchStyle));
            foreach (Series series in chart.Series)
            {
                foreach (DataPoint p in series.Points)
                {
                    p.BorderColor = Color.Black;
                    p.Color = Color.White;
                    p.BackSecondaryColor = Color.Black;
                    p.BackHatchStyle = (ChartHatchStyle)hatchStyleArray.GetValue(i++);
                    if (i >= hatchStyleArray.Length)
                        i = 1;
                }
            }

            return chart;
        }

        private void toolStripPrimary_Y_AxisMenuItem_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped the clicked item, so the other item is set to its
            // opposite. Clicking a checked Primary therefore unchecks it and checks Secondary.
            toolStripSecondary_Y_AxisMenuItem.Checked = !(sender as ToolStripMenuItem).Checked;
            SetZoomableAxis();
        }

        private void toolStripSecondary_Y_AxisMenuItem_Click(object sender, EventArgs e)
        {
            toolStripPrimary_Y_AxisMenuItem.Checked = !(sender as ToolStripMenuItem).Checked;
            SetZoomableAxis();
        }

        /// <summary>
        /// Sets the cursor axis of the chart the context menu was opened on (its source control,
        /// as for Save As Image), which need not be the last clicked chart.
        /// </summary>
        private void SetZoomableAxis()
        {
            Chart sourceChart = contextMenuGraph.SourceControl as Chart;
            // The cursor's Y axis decides which axis a drag selection zooms: primary or secondary,
            // applied to every area of the source chart. Nothing changes when the menu was not
            // opened on a chart.
            if (toolStripPrimary_Y_AxisMenuItem.Checked)
            {
                if (sourceChart != null)
                {
                    foreach (var area in sourceChart.ChartAreas)
                    {
                        area.CursorY.AxisType = AxisType.Primary;
                    }
                }
            }
            else
            {
                if (sourceChart != null)
                {
                    foreach (var area in sourceChart.ChartAreas)
                    {
                        area.CursorY.AxisType = AxisType.Secondary;
                    }
                }
            }
        }

        #endregion
    }
}
