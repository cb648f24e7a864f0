/*
 * Plots event log snapshots in two stacked chart areas: analog values in area 0 and digital bits
 * as stepped bands in area 1. The constructor reads the defined analog and digital events from the
 * controller and builds one series, one colour swatch and one snapshot value list per event.
 * UpdateView then picks a window of entries around the controller's current index, either by point
 * count or by time span. It refills the shared snapshot maps and the X timestamp list, and both
 * trace updaters bind series to those lists by position. The analog check list, the digital row
 * grid and the zoom trackbar each change what is plotted and redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Dorrero.InsightII.DataClient.Models.DataLoggers;
using Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer;
using Dorrero.InsightII.Interfaces;
using MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle;

namespace Dorrero.InsightII.EventLogControls
{
    /// <summary>
    /// Logical View - User interface for TraceView
    /// </summary>
    internal partial class TraceView : UserControl, IEventLogView
    {
        //Color index for each analog/digital event
        private static readonly Dictionary<int, Color> _digitalPlotColors = new Dictionary<int, Color>
                                                                                {
                                                                                    {0, Color.Gold},
                                                                                    {1, Color.DarkRed},
                                                                                    {2, Color.Aqua},
                                                                                    {3, Color.Blue},
                                                                                    {4, Color.BlueViolet},
                                                                                    {5, Color.HotPink},
                                                                                    {6, Color.GreenYellow},
                                                                                    {7, Color.Green},
                                                                                    {8, Color.Silver},
                                                                                    {9, Color.Cyan},
                                                                                    {10, Color.DarkGray},
                                                                                    {11, Color.DarkOrange},
                                                                                    {12, Color.AntiqueWhite},
                                                                                    {13, Color.DarkViolet},
                                                                                    {14, Color.DeepSkyBlue},
                                                                                    {15, Color.AliceBlue},
                                                                                    {16, Color.Brown},
                                                                                    {17, Color.Beige},
                                                                                    {18, Color.Azure},
                                                                                    {19, Color.Lavender},
                                                                                    {20,Color.LightGoldenrodYellow},
                                                                                    {21, Color.Lime},
                                                                                    {22, Color.LimeGreen},
                                                                                    {23, Color.Maroon},
                                                                                    {24, Color.Olive},
                                                                                    {25, Color.Orange},
                                                                                    {26, Color.Chocolate},
                                                                                    {27, Color.RoyalBlue},
                                                                                    {28, Color.Teal},
                                                                                    {29, Color.WhiteSmoke},
                                                                                    {30, Color.Yellow},
                                                                                    {31, Color.SeaGreen}
                                                                                };
        
        /// <summary>
        /// Supplies the defined events, the current and last entry index, the entries themselves,
        /// the event log constants and the display mode.
        /// </summary>
        private IEventLogViewController _controller;

        /// <summary>
        /// Position in this list is the analog check list item index, and also the key into
        /// _analogDataSeriesMap and _mapEventSnapShotAnalogFieldValueCollection.
        /// </summary>
        private List<AnalogEvent> _availableAnalogTraces = new List<AnalogEvent>();
        /// <summary>
        /// Keyed by DisplayName, and Dictionary.Add throws on a repeated key, so each digital event
        /// needs a unique display name.
        /// </summary>
        private Dictionary<string, DigitalEvent> _availableDigitalTraces = new Dictionary<string, DigitalEvent>();        

        //Map of available position and DigitalEvent that are plotted
        private Dictionary<Int32, DigitalEvent> _digitalPlots = new Dictionary<int, DigitalEvent>();
        /// <summary>
        /// Key is the check list index of each ticked analog trace; the check handler rebuilds it
        /// on every check change.
        /// </summary>
        private Dictionary<Int32, AnalogEvent> _analogPlots = new Dictionary<int, AnalogEvent>();

        //Map of DigitalEvent name to available series
        private Dictionary<string, Series> _digitalDataSeriesMap = new Dictionary<string, Series>();
        /// <summary>
        /// Holds one dashed two-point line per digital trace, drawn at the trace's low level. Keyed
        /// by display name like _digitalDataSeriesMap.
        /// </summary>
        private Dictionary<string, Series> _digitalLowerLevelSeriesMap = new Dictionary<string, Series>();
        /// <summary>
        /// Keyed by analog trace index, the same index used by _availableAnalogTraces and the check
        /// list items.
        /// </summary>
        private Dictionary<int, Series> _analogDataSeriesMap = new Dictionary<int, Series>();

        //Range offset for view displayed around mid point.
        private int OFFSET_AROUND_MID = 2;
    
        /// <summary>
        /// Map of Event FieldID, BitID and BitValue collection
        /// </summary>
        private Dictionary<int, Dictionary<int, List<int>>> _mapEventSnapShotBitValueCollection = new Dictionary<int, Dictionary<int, List<int>>>();
        /// <summary>
        /// SetAnalogTraces creates one list per analog trace index. UpdateView appends to the entry
        /// for each defined analog field index 0–5, so every defined field index needs a list
        /// created here.
        /// </summary>
        private Dictionary<int, List<double>> _mapEventSnapShotAnalogFieldValueCollection = new Dictionary<int, List<double>>();        

        //Time stamps of the events plotted on the X-axis
        private List<DateTime> _xAxisCoordinateList = new List<DateTime>();

        /// <summary>
        /// Start of the region that AddVerticalStripLine shades; together with the first and last
        /// timestamps, it is used only there.
        /// </summary>
        private DateTime _inCorrecttimeStamp;
        private DateTime _lastTimeStamp;
        private DateTime _firstTimeStamp;

        //Series for cursor tracing on Analog and Digital (Lower Chart) 
        private Series _cursorAnalog = new Series("CursorAnalog");
        /// <summary>
        /// Both cursor series draw a vertical line as two points with the same X. They stay on the
        /// chart because the removal loops skip names containing "Cursor".
        /// </summary>
        private Series _cursorDigital = new Series("CursorDigital");
        /// <summary>
        /// Timestamp of the current entry, or null when the current entry is the first or last one;
        /// the trace updaters draw cursor lines only when it is set.
        /// </summary>
        private DateTime? _chartAreaMedian = null;

        #region CLASS: SeriesIndexWrapper
        /// <summary>
        /// Pairs an analog plot key (its check list index) with its event while
        /// UpdateAnalogTracesPoints gathers ranges and series.
        /// </summary>
        private class SeriesIndexWrapper
        {
            /// <summary>
            /// The check list index; it also indexes AnalogEventDefinitionMap, the series map and
            /// the value map.
            /// </summary>
            public Int32 SeriesIndex { get; set; }
            public AnalogEvent Event { get; set; }
        }
        #endregion

        /// <summary>
        /// One 12x12 swatch per analog trace, at the same index as its check list item; also shared
        /// with the clone list.
        /// </summary>
        private ImageList analogImageList = new ImageList();
        /// <summary>
        /// Swatches for the first eight digital events only, one per grid row.
        /// </summary>
        private ImageList digitalImageList = new ImageList();
        private ImageList digitalImagelist_new = new ImageList();
     
        ///Constructor for TraceView
        public TraceView(IEventLogViewController controller, DateTime IncorrectTimeStamp, DateTime lastTimeStamp, DateTime firstTimeStamp)
        {           
            // Must run first: every later step uses controls that the designer code creates.
            InitializeComponent();
            // Stored before AddVerticalStripLine, which reads these three timestamps.
            _inCorrecttimeStamp = IncorrectTimeStamp;
            _lastTimeStamp = lastTimeStamp;
            _firstTimeStamp = firstTimeStamp;
            _controller = controller;
            int width = 0;
            
            //Fill Column width in CheckListView
            chkListAnalogTraces.Columns[0].Width = -1;
            // A column width of -1 auto-sizes the column to its widest item; the constructor later
            // doubles that width.
            cloneChkListAnalogTraces.Columns[0].Width = -1;

            //Fill Available analog and digital event from the controller to create series
            _cursorAnalog.Color = Color.White;
            // StepLine with two points at one X gives the vertical cursor line; see
            // UpdateAnalogTracesPoints.
            _cursorAnalog.XValueType = ChartValueType.DateTime;
            _cursorAnalog.ChartType = SeriesChartType.StepLine;
            _cursorAnalog.ChartArea = chartCntrlMain.ChartAreas[0].Name;
            _cursorAnalog.IsVisibleInLegend = false;

            _cursorDigital.Color = Color.White;
            _cursorDigital.IsVisibleInLegend = false;
            _cursorDigital.XValueType = ChartValueType.DateTime;
            _cursorDigital.ChartType = SeriesChartType.StepLine;             
            // ChartAreas[1] is the digital area, because the designer adds the analog area first.
            _cursorDigital.ChartArea = chartCntrlMain.ChartAreas[1].Name;

            // Added only once, here; later redraws only rebind their points.
            chartCntrlMain.Series.Add(_cursorAnalog);
            chartCntrlMain.Series.Add(_cursorDigital);

            //Set the DateTime Format for x-axis label
            chartCntrlMain.ChartAreas[0].AxisX.LabelStyle.Format = "{dd-MM-yyyy HH:mm:ss.fff}";
            // Both areas get the same date and time label format, so their X labels match.
            chartCntrlMain.ChartAreas[1].AxisX.LabelStyle.Format = "{dd-MM-yyyy HH:mm:ss.fff}";

            // Both setup calls must come before UpdateView, which writes into the snapshot maps
            // and series they create.
            SetAnalogTraces();
            SetDigitalTraces();     

            //Call UpdateView 
            UpdateView(true);
            // Runs once; the strip lines stay fixed while later redraws change the visible
            // entries.
            AddVerticalStripLine();
            // Ticking the first item raises chkListAnalogTraces_ItemChecked, which adds that
            // series to the chart and draws it. This needs at least one defined analog event.
            chkListAnalogTraces.Items[0].Checked = true;

            // Doubles the auto-sized width that the earlier -1 setting produced.
            width = chkListAnalogTraces.Columns[0].Width * 2;
            chkListAnalogTraces.Columns[0].Width = width;

            width = cloneChkListAnalogTraces.Columns[0].Width * 2;
            cloneChkListAnalogTraces.Columns[0].Width = width;

        }
      
        /// <summary>
        /// Set all the digital traces from the controller
        /// </summary>
        private void SetDigitalTraces()
        {
            // Copies the controller's digital events so that indexing by position is stable within
            // this method.
            List<DigitalEvent> listofDigitalEventTraces = new List<DigitalEvent>(_controller.DefinedDigitalEvents);
            // Display names in controller order. This list is the data source for every grid combo
            // box, and its first eight names fill the rows.
            List<string> listofTraceName = new List<string>();
            // Adds seven rows. Together with the grid's new-row placeholder, that makes the eight
            // rows (0–7) the later loop fills.
            dataGridView1.Rows.Add(7);
            //Add Digital Event Traces
            for (int index = 0; index < listofDigitalEventTraces.Count; index++)
            {                
				// Only eight swatches are made, one per grid row, so digitalImageList.Images has
				// entries 0–7 when there are at least eight events.
				if(index< 8)
				{
					// Each swatch is a 12x12 bitmap: an 11x11 black outline, then a 10x10 fill in
					// the palette colour for that index.
					Bitmap myBitmap = new Bitmap(12, 12);
					Rectangle myRectangle = new Rectangle(0, 0, 11, 11);
					Graphics g = Graphics.FromImage(myBitmap);
					g.DrawRectangle(new Pen(Brushes.Black, 1.0f), myRectangle);
					SolidBrush brush = new SolidBrush(_digitalPlotColors[index]);
					g.FillRectangle(brush, 1, 1, 10, 10);
					digitalImageList.Images.Add(myBitmap);
				}
                            
                // Add throws if two digital events share a display name.
                _availableDigitalTraces.Add(listofDigitalEventTraces[index].DisplayName, listofDigitalEventTraces[index]);
                listofTraceName.Add(listofDigitalEventTraces[index].DisplayName);
                //Populate a map, with the fields plotted
                if (!_mapEventSnapShotBitValueCollection.ContainsKey(listofDigitalEventTraces[index].FieldID))
                {
                    // Creates the per-field bit map the first time a field is seen. Several events
                    // may share a field and differ only by bit position.
                    _mapEventSnapShotBitValueCollection.Add(listofDigitalEventTraces[index].FieldID, new Dictionary<int, List<int>>());
                }
                //Create a list to store "BitStatus(0|1)" for that field,bit
                _mapEventSnapShotBitValueCollection[listofDigitalEventTraces[index].FieldID][listofDigitalEventTraces[index].BitPosition] = new List<int>();               
            }

            // Digital series all belong to the lower chart area.
            ChartArea dataChartArea = chartCntrlMain.ChartAreas[1];
            // Counted up in the loop but not read afterwards.
            int key = 0;

            // Makes a data series and a lower-level series per available trace; neither is added
            // to the chart here.
            foreach (KeyValuePair<string, DigitalEvent> eventTrace in _availableDigitalTraces)
            {
                DigitalEvent currentEvent = eventTrace.Value;
                // Named by event ID for now. Series shown in a grid row are renamed to their row
                // number, which the removal loops match on.
                Series dataSeries = new Series();
                dataSeries.XValueType = ChartValueType.DateTime;
                dataSeries.ToolTip = "X: #VALX{HH:mm:ss.fff}\n" + eventTrace.Value.DisplayName;
                dataSeries.ChartArea = dataChartArea.Name;
                dataSeries.IsVisibleInLegend = false;
                dataSeries.ChartType = SeriesChartType.StepLine;
                // Event IDs must be unique across the chart's series, because Chart.Series rejects
                // duplicate names.
                dataSeries.Name = currentEvent.ID;
                dataSeries.MarkerStyle = MarkerStyle.None;

                // Keyed by display name, which the grid cells hold as their value.
                _digitalDataSeriesMap[eventTrace.Value.DisplayName] = dataSeries;

                // A plain Line with a dashed border; it gets two points, the first and last X, at
                // the band's low value.
                Series lowerLevelSeries = new Series();
                lowerLevelSeries.XValueType = ChartValueType.DateTime;
                lowerLevelSeries.ToolTip = "X: #VALX{HH:mm:ss.fff}\n" + eventTrace.Value.DisplayName;
                lowerLevelSeries.ChartArea = dataChartArea.Name;
                lowerLevelSeries.IsVisibleInLegend = false;
                lowerLevelSeries.ChartType = SeriesChartType.Line;
                // The suffix keeps this name distinct from the data series' ID name.
                lowerLevelSeries.Name = currentEvent.ID + "LOWER";
                lowerLevelSeries.MarkerStyle = MarkerStyle.None;
                lowerLevelSeries.BorderDashStyle = ChartDashStyle.Dash;

                // Looked up by the same display name as the data series.
                _digitalLowerLevelSeriesMap[eventTrace.Value.DisplayName] = lowerLevelSeries;
                key++;
            }
			
			// Detached so that filling the cells below does not run dataGridView1_CellValueChanged
			// before _digitalPlots is populated.
			dataGridView1.CellValueChanged -= dataGridView1_CellValueChanged;
            // Fills exactly eight rows, so it needs at least eight digital events for
            // listofTraceName[index] and the swatch at each index.
            for (int index = 0; index < 8; index++)
            {
                ((DataGridViewImageCell)dataGridView1.Rows[index].Cells[0]).Value = digitalImageList.Images[index];                
                ((DataGridViewComboBoxCell)dataGridView1.Rows[index].Cells[1]).DataSource = listofTraceName;
				((DataGridViewComboBoxCell)dataGridView1.Rows[index].Cells[1]).Value = listofTraceName[index];
                ((DataGridViewComboBoxCell)dataGridView1.Rows[index].Cells[1]).ToolTipText = listofTraceName[index];
                
                //Set the First 'n' series pointer
                if (_digitalDataSeriesMap.Count > 0 && _digitalLowerLevelSeriesMap.Count > 0)
                {
                    //assign trace at pos -> '0', '1' ... 'n'
                    _digitalPlots[index] = _availableDigitalTraces[listofTraceName[index]];
                    // Row index selects the colour, so a row keeps its colour whichever trace it
                    // shows.
                    _digitalDataSeriesMap[listofTraceName[index]].Color = _digitalPlotColors[index];
                    Series seriesAtIndex = (Series)_digitalDataSeriesMap[listofTraceName[index]];
                    // Renamed to the row number so that UpdateDigitalTracePoints finds it again
                    // through EndsWith(row key).
                    seriesAtIndex.Name = index.ToString();
                    _digitalLowerLevelSeriesMap[listofTraceName[index]].Color = _digitalPlotColors[index];
                    Series seriesLowerLevel = (Series)_digitalLowerLevelSeriesMap[listofTraceName[index]];
                    // The "_Lower" suffix lets the second removal loop tell the dashed series
                    // apart from the data series of the same row.
                    seriesLowerLevel.Name = index.ToString() + "_Lower";
                }
            }
			// Reattached so that later user selections update the plot.
			dataGridView1.CellValueChanged += dataGridView1_CellValueChanged;
        }

        /// <summary>
        /// Set all the analog traces from the controller
        /// </summary>
        private void SetAnalogTraces()
        {
            // Copies the controller's analog events; list position becomes the trace index used
            // everywhere.
            List<AnalogEvent> listofAnalogEventTraces = new List<AnalogEvent>(_controller.DefinedAnalogEvents);
            // The palette has entries for indices 0–31 only, so a 33rd analog event would make the
            // colour lookup throw.
            for (int index = 0; index < listofAnalogEventTraces.Count; index++)
            {
                // Same swatch drawing as the digital swatches: black 11x11 outline, 10x10 fill in
                // the trace's palette colour.
                Bitmap myBitmap = new Bitmap(12, 12);
                Rectangle myRectangle = new Rectangle(0, 0, 11, 11);
                Graphics g = Graphics.FromImage(myBitmap);
                g.DrawRectangle(new Pen(Brushes.Black, 1.0f), myRectangle);
                SolidBrush brush = new SolidBrush(_digitalPlotColors[index]);
                g.FillRectangle(brush, 1, 1, 10, 10);
                analogImageList.Images.Add(myBitmap);

                _availableAnalogTraces.Add(listofAnalogEventTraces[index]);
                // Item index equals the trace index because items are added in the same order as
                // _availableAnalogTraces.
                chkListAnalogTraces.Items.Add(listofAnalogEventTraces[index].DisplayName);
                // The swatch added above sits at the same index, so the item points at its own
                // colour.
                chkListAnalogTraces.Items[index].ImageIndex = index;
                // Empty value list for this trace; UpdateView appends one value per plotted entry.
                _mapEventSnapShotAnalogFieldValueCollection[index] = new List<double>();
            }

            // Assigned after all swatches exist, so every ImageIndex resolves.
            chkListAnalogTraces.SmallImageList = analogImageList;
            ChartArea analogChartArea = chartCntrlMain.ChartAreas[0];

            // Builds one line series per trace; series join the chart only when their item is
            // ticked.
            for (int index = 0; index < _availableAnalogTraces.Count; index++)
            {               
                AnalogEvent currentEvent = _availableAnalogTraces[index];
                Series dataSeries = new Series();
                dataSeries.XValueType = ChartValueType.DateTime;
                // The tooltip shows time to milliseconds, the Y value and the trace name.
                dataSeries.ToolTip = "X: #VALX{HH:mm:ss.fff} Y: #VALY\n" + _availableAnalogTraces[index].DisplayName;
                dataSeries.Color = _digitalPlotColors[index];
                dataSeries.ChartArea = analogChartArea.Name;
                dataSeries.IsVisibleInLegend = false;
                dataSeries.ChartType = SeriesChartType.Line;
                // Series keep their event ID as name. The check handler removes analog series by
                // chart area, not by name.
                dataSeries.Name = currentEvent.ID;
                dataSeries.MarkerStyle = MarkerStyle.Circle;

                // Keyed by trace index, matching the check list index used as the _analogPlots
                // key.
                _analogDataSeriesMap[index] = dataSeries;
            }
        }

        /// <summary>
        /// Update All Analog Traces in the View.
        /// </summary>
        private void UpdateAnalogTracesPoints()
        {
            // Cleared first so no old cursor line stays when nothing is plotted or the current
            // entry is first or last.
            _cursorAnalog.Points.Clear();
            // With no ticked trace, only the Y axis titles are cleared; axis limits stay as they
            // were.
            if (_analogPlots.Count == 0)
            {
                // Analog chart area.
                ChartArea chartArea = chartCntrlMain.ChartAreas[0];
                chartArea.AxisY.Title = "";
                chartArea.AxisY2.Title = "";
                return;
            }

            // The four lists below are filled in step, one entry per ticked trace, so the same
            // position refers to the same trace in each.
            List<SeriesIndexWrapper> wrapperCollection = new List<SeriesIndexWrapper>();
            List<double> analogMinCollection = new List<double>();
            List<double> analogMaxCollection = new List<double>();
            List<Series> availableSeries = new List<Series>();
            List<List<double>> lyAxisCollection = new List<List<double>>();
            // Snapshot of the plot keys; the loop below reads only this wrapper list.
            foreach(KeyValuePair<int,AnalogEvent> plotTrace in _analogPlots)
            {
                wrapperCollection.Add(new SeriesIndexWrapper { Event = plotTrace.Value , SeriesIndex = plotTrace.Key});
            }

            //Process AnalogDataSeries only if _analogPlots has a series to plot.
            foreach(SeriesIndexWrapper plotTraceWrapper in wrapperCollection)
            {
                // The plot key doubles as the index into AnalogEventDefinitionMap, so the
                // definition order must match the defined analog events.
                analogMinCollection.Add(_controller.GetEventLogConstants().AnalogEventDefinitionMap[plotTraceWrapper.SeriesIndex].RangeMinValue);                
                // The axis later spans the smallest minimum and largest maximum of all ticked
                // traces.
                analogMaxCollection.Add(_controller.GetEventLogConstants().AnalogEventDefinitionMap[plotTraceWrapper.SeriesIndex].RangeMaxValue);                
                // Same series object each time; ProcessAnalogDataSeries rebinds its points.
                availableSeries.Add(_analogDataSeriesMap[plotTraceWrapper.SeriesIndex]);
                // Live value list filled by UpdateView for this trace index.
                lyAxisCollection.Add(_mapEventSnapShotAnalogFieldValueCollection[plotTraceWrapper.SeriesIndex]);
                                
                // The chart type from the definition decides line or point styling for the series
                // just added.
                Dorrero.InsightII.Interfaces.ChartType chartType = _controller.GetEventLogConstants().AnalogEventDefinitionMap[plotTraceWrapper.SeriesIndex].Chart.Type;
                // The series just collected gets the style of its own trace's chart definition.
                for(int index = availableSeries.Count() - 1; index < availableSeries.Count(); index++)
                {
                    // For a Line definition the Chart object is cast to LineChart; this relies on
                    // Type matching the object's real class.
                    if (chartType == Dorrero.InsightII.Interfaces.ChartType.Line)
                    {
                        // Line style: marker size and style plus line width come from the
                        // definition.
                        availableSeries[index].ChartType = SeriesChartType.Line;
                        LineChart chartDetails = (LineChart)_controller.GetEventLogConstants().AnalogEventDefinitionMap[plotTraceWrapper.SeriesIndex].Chart;
                        availableSeries[index].MarkerSize = chartDetails.MarkerSize;
                        availableSeries[index].MarkerStyle = GetMarkerStyle(chartDetails.MarkerStyle);
                        availableSeries[index].BorderWidth = chartDetails.LineWidth;
                    }
                    else if (chartType == Dorrero.InsightII.Interfaces.ChartType.Point)
                    {
                        // Point style: markers only, no line width.
                        availableSeries[index].ChartType = SeriesChartType.Point;
                        // Cast to PointChart on the same assumption as the LineChart cast above.
                        PointChart chartDetails = (PointChart)_controller.GetEventLogConstants().AnalogEventDefinitionMap[plotTraceWrapper.SeriesIndex].Chart;
                        availableSeries[index].MarkerSize = chartDetails.MarkerSize;
                        availableSeries[index].MarkerStyle = GetMarkerStyle(chartDetails.MarkerStyle);
                    }
                }
            }
            
            // Each series is bound to the values at the same position in lyAxisCollection.
            for(int index =0; index < availableSeries.Count(); index++)
            {
                // Binds values to the shared timestamps.
                ProcessAnalogDataSeries(availableSeries[index], lyAxisCollection[index]) ;
            }           
            
            //Make the control in the chartview, to see all minimum and maximum.
            chartCntrlMain.ChartAreas[0].AxisY.Minimum = analogMinCollection.Min();
            // Example: ranges 0–10 and -5–50 give an axis from -5 to 50.
            chartCntrlMain.ChartAreas[0].AxisY.Maximum = analogMaxCollection.Max();
            // Current Y view start and end, read after the new limits are set.
            double minView = chartCntrlMain.ChartAreas[0].AxisY.ScaleView.Position;
            double maxViewPoint = chartCntrlMain.ChartAreas[0].AxisY.ScaleView.ViewMaximum;
            // If the visible range runs past the new maximum, the view is moved down by the
            // overshoot. Example: Position 10, ViewMaximum 120, max 100 gives Position 10 - 20 =
            // -10.
            if (maxViewPoint > analogMaxCollection.Max())
            {
                chartCntrlMain.ChartAreas[0].AxisY.ScaleView.Position = minView - (maxViewPoint - analogMaxCollection.Max());
            }
            //Cursor Analog Series need to be drawn on the Max and Min value, so as to represent right line for selected time.
            if (_chartAreaMedian != null)
            {
                // The cursor spans the full combined range at the current entry's time, giving a
                // vertical line through all analog traces.
                _cursorAnalog.Points.DataBindXY(new DateTime[] { _chartAreaMedian.Value, _chartAreaMedian.Value }, new double[] { analogMinCollection.Min(), analogMaxCollection.Max() });
            }
   
        }

        /// <summary>
        /// Convert the defined MarkerType to GenericMarkerStyle for displaying in the series.
        /// </summary>
        /// <param name="definedMarkerStyle">Marker Style specified in the Event Log Constants</param>
        /// <returns></returns>
        private MarkerStyle GetMarkerStyle(Dorrero.InsightII.Interfaces.MarkerStyle definedMarkerStyle)
        {
            // Any value not matched below leaves None as the result.
            MarkerStyle currentMarkerStyle = MarkerStyle.None;            
            // Maps each constants marker style to the chart marker of the same name.
            switch(definedMarkerStyle)
            {
                // Circle.
                case Dorrero.InsightII.Interfaces.MarkerStyle.Circle:
                    {
                        currentMarkerStyle = MarkerStyle.Circle;                       
                    }
                    break;
                 // Cross.
                 case Dorrero.InsightII.Interfaces.MarkerStyle.Cross:
                    {
                        currentMarkerStyle = MarkerStyle.Cross;
                       
                    }
                    break;
                 // Diamond.
                 case Dorrero.InsightII.Interfaces.MarkerStyle.Diamond:
                    {
                        currentMarkerStyle = MarkerStyle.Diamond;
                    }
                    break;
                 // None stays None.
                 case Dorrero.InsightII.Interfaces.MarkerStyle.None:
                    {
                        currentMarkerStyle = MarkerStyle.None;
                    }
                    break;
                 // Square.
                 case Dorrero.InsightII.Interfaces.MarkerStyle.Square:
                    {
                        currentMarkerStyle = MarkerStyle.Square;
                    }
                    break;
                 // Triangle.
                 case Dorrero.InsightII.Interfaces.MarkerStyle.Triangle:
                    {
                        currentMarkerStyle = MarkerStyle.Triangle;
                    }
                    // Last case.
                    break;
            }
            // Returns the mapped style, or None.
            return currentMarkerStyle;
        }

        /// <summary>
        /// Update an analog Data series in the chart area
        /// </summary>
        /// <param name="dataSeries">DataSeries for the Event Field</param>
        /// <param name="yAxisDataList">YPlotValues for each X coordinate</param>
        private void ProcessAnalogDataSeries(Series dataSeries, List<double> yAxisDataList )
        {
                // Cleared before rebinding so that points from the previous window do not remain.
                dataSeries.Points.Clear();
                // X and Y pair by position. Both lists get one entry per plotted entry in
                // UpdateView, so their lengths match for a defined field.
                dataSeries.Points.DataBindXY(_xAxisCoordinateList, yAxisDataList);
                // Built from the series colour and not added to any chart legend.
                var legendItem = new LegendItem();
                legendItem.Color = dataSeries.Color;     
        }
       
        /// <summary>
       	///Add VerticalStripline on Cursor Point
        /// </summary>
        private void AddVerticalStripLine()
        {            
            // All three timestamps are converted to OLE Automation dates, that is, days as
            // doubles, to match the strip line units.
            double startDateTime = _firstTimeStamp.ToOADate();
            // The strip starts at this time.
            double stripLocation = _inCorrecttimeStamp.ToOADate();
            double endDateTime = _lastTimeStamp.ToOADate();
            // Strictly inside the range: the area background turns gray and a black strip covers
            // everything from stripLocation on.
            if (startDateTime < stripLocation && stripLocation < endDateTime)
            {
                // Strip for the digital area.
                StripLine firstStripLine = new StripLine();
                // Interval 0 draws the strip once instead of repeating it.
                firstStripLine.Interval = 0;
                firstStripLine.IntervalOffset = stripLocation;
                firstStripLine.IntervalOffsetType = DateTimeIntervalType.Days;
                // Width runs to 4 days past the last timestamp. Example: strip at 45000.5 and end
                // at 45001.0 give 4.5 days.
                firstStripLine.StripWidth = endDateTime + 4 - stripLocation;
                firstStripLine.StripWidthType = DateTimeIntervalType.Days;
                // Gray shows before the strip; black shows from the strip onward.
                chartCntrlMain.ChartAreas[1].BackColor = Color.Gray;
                firstStripLine.BackColor = Color.Black;
                // Added to the digital area's X axis.
                chartCntrlMain.ChartAreas[1].AxisX.StripLines.Add(firstStripLine);

                // Second strip with the same offset and width, for the analog area.
                StripLine secondStripLine = new StripLine();
                secondStripLine.Interval = 0;
                // Same start as the digital strip, so both areas shade from the same time.
                secondStripLine.IntervalOffset = firstStripLine.IntervalOffset;
                secondStripLine.IntervalOffsetType = DateTimeIntervalType.Days;
                // Same width, so the shaded region lines up in both areas.
                secondStripLine.StripWidth = firstStripLine.StripWidth;
                secondStripLine.StripWidthType = DateTimeIntervalType.Days;
                // Analog area gets the same gray background.
                chartCntrlMain.ChartAreas[0].BackColor = Color.Gray;
                // Black strip over the gray.
                secondStripLine.BackColor = Color.Black;

                // Added to the analog area's X axis.
                chartCntrlMain.ChartAreas[0].AxisX.StripLines.Add(secondStripLine);
            }

            else if (startDateTime == stripLocation)
            {                
                // Strip time equals the first time: both areas are fully black and no strip is
                // added. A time outside the range changes nothing.
                chartCntrlMain.ChartAreas[1].BackColor = Color.Black;                
                chartCntrlMain.ChartAreas[0].BackColor = Color.Black;
            }
            else if (endDateTime == stripLocation)
            {
                // Strip time equals the last time: both areas are fully gray and no strip is
                // added.
                chartCntrlMain.ChartAreas[1].BackColor = Color.Gray;                
                chartCntrlMain.ChartAreas[0].BackColor = Color.Gray;
            }
        }
        
        /// <summary>
        /// Update all Digital Traces to be plotted in the view.
        /// </summary>
        private void UpdateDigitalTracePoints()
        {
            // Cleared so that no stale cursor remains if the method returns early or the median is
            // null.
            _cursorDigital.Points.Clear();
            // With no rows assigned, nothing is redrawn and the axis stays as it was.
            if (_digitalPlots.Count == 0)
            {
                return;
            }
            // Sentinels replaced by the first bit value seen.
            int maxPosition = Int32.MinValue;
            // Sentinel for the minimum.
            int minPosition = Int32.MaxValue;
            // Each trace gets a band two units tall, starting from the top. With 8 traces the
            // first band is 16 (bit 1) / 15 (bit 0), the next 14/13, down to 2/1.
            int initialYAxisLocation = (_digitalPlots.Count) * 2;

            // Walks each assigned row, placing it in the next band down.
            foreach (KeyValuePair<Int32, DigitalEvent> digitalTrace in _digitalPlots)
            {
                // Looked up by the display name currently assigned to that row.
                Series digitalDataSeries = _digitalDataSeriesMap[digitalTrace.Value.DisplayName];
                // Row key picks the colour, matching the grid swatch for that row.
                digitalDataSeries.Color = _digitalPlotColors[digitalTrace.Key];
                //Scalability-Setting Points to zero
                digitalDataSeries.Points.Clear();

                // One bit value per plotted entry, filled by UpdateView in the same order as
                // _xAxisCoordinateList.
                List<int> bitValues = _mapEventSnapShotBitValueCollection[digitalTrace.Value.FieldID][digitalTrace.Value.BitPosition];
                List<int> yAxisValues = new List<int>();

                foreach (int bitValue in bitValues)
                {
                    //Set the correct Y- axis points for digital series.Also calculated maxpoint and minpoint for that series.
                    int yAxisPoint = bitValue == 1 ? initialYAxisLocation : initialYAxisLocation - 1;
                    // The range covers every value of every trace, not only the band edges. A band
                    // whose bit never changes sets only one of the two.
                    maxPosition = Math.Max(yAxisPoint, maxPosition);
                    minPosition = Math.Min(yAxisPoint, minPosition);
                    // High value for bit 1, low value for bit 0.
                    yAxisValues.Add(yAxisPoint);                    
                }

                //Display all the points for the current trace
                digitalDataSeries.Points.DataBindXY(_xAxisCoordinateList, yAxisValues);

                //Add to custom legend to display color for the series.
                var legendItem = new LegendItem();
                // Built but not added to a chart legend.
                legendItem.Name = digitalTrace.Value.DisplayName;
                legendItem.Color = digitalDataSeries.Color;     

                // Dashed reference line at the band's low value, from the first to the last X.
                var dataPoints = _digitalLowerLevelSeriesMap[digitalTrace.Value.DisplayName].Points;
                // Indexes the first and last timestamps. UpdateView always includes the current
                // entry, so the list has at least one.
                dataPoints.DataBindXY(new DateTime[] { _xAxisCoordinateList[0], _xAxisCoordinateList[_xAxisCoordinateList.Count - 1] }, new int[] { initialYAxisLocation - 1, initialYAxisLocation - 1 });
                // Moves down to the next band.
                initialYAxisLocation -= 2;

                // Remove the series from the ChartArea
				Series toBeRemovedSeries = null;
				// Located here and removed after the loops, because removing while enumerating
				// Chart.Series would throw.
				Series toBeRemovedLowerLevelSeries = null;
				// Finds the data series now shown for this row: in the digital area, not a cursor,
				// with a name ending in the row number.
				foreach (Series s in chartCntrlMain.Series)
                {
                    // Check if the series belongs to the current ChartArea
                    if (s.ChartArea == chartCntrlMain.ChartAreas[1].Name && !s.Name.Contains("Cursor"))
                    {
                        // Check if the series' name ends with the plot position
                        if (s.Name.EndsWith(digitalTrace.Key.ToString()))
                        {                   
							// If several names match, the last match wins.
							toBeRemovedSeries = s;                            
                        }
                    }
                }
				// Another iteration to avoid the modified collection exception.
				foreach (Series s in chartCntrlMain.Series)
                {
                    // Check if the series belongs to the current ChartArea
                    if (s.ChartArea == chartCntrlMain.ChartAreas[1].Name && !s.Name.Contains("Cursor"))
                    {
                        // Check if the series' name ends with the '_Lower'
						if (s.Name.EndsWith(digitalTrace.Key.ToString() + "_Lower"))
						{
							// The dashed series for this row, matched by "<row>_Lower".
							toBeRemovedLowerLevelSeries = s;                            
						}
                    }
                }
				// Removed before re-adding, because Chart.Series rejects two series with the same
				// name.
				if(toBeRemovedSeries != null) chartCntrlMain.Series.Remove(toBeRemovedSeries);
				// The removal is skipped when nothing matched, for example on first draw.
				if(toBeRemovedLowerLevelSeries != null) chartCntrlMain.Series.Remove(toBeRemovedLowerLevelSeries);
				// Add series again.
				chartCntrlMain.Series.Add(digitalDataSeries);
                // Re-adds the dashed line for this row.
                chartCntrlMain.Series.Add(_digitalLowerLevelSeriesMap[digitalTrace.Value.DisplayName]);
            }
            
            //Make the plot point in Y-axis always less than minPosition and more than maxPosition
            int minYRange = minPosition - 1;
            // One unit of margin on each side. Example: values from 1 to 16 give an axis of 0 to
            // 17.
            int maxYRange = maxPosition + 1;
            chartCntrlMain.ChartAreas[1].AxisY.Minimum = minYRange;
            // Limits set after all traces are placed.
            chartCntrlMain.ChartAreas[1].AxisY.Maximum = maxYRange;
            if (_chartAreaMedian != null)
            {
                // Vertical cursor across the full digital range at the current entry's time.
                _cursorDigital.Points.DataBindXY(new DateTime[] { _chartAreaMedian.Value, _chartAreaMedian.Value }, new int[] { minYRange, maxYRange });
            }            
        }

        /// <summary>
        /// Update digital traces of a particular row, when traces change
        /// </summary>
        private void UpdateDigitalTracePoints(int rowIndex, string digitalTraceName)
        {
            // Same band layout and redraw as the parameterless overload. It also renames each
            // series to its row key before adding, because a trace newly chosen in the grid may
            // still carry its event ID or another row's number.
            _cursorDigital.Points.Clear();           
            // Nothing assigned: return before touching the axis.
            if (_digitalPlots.Count == 0)
            {
                return;
            }
            // Sentinels for the shared value range.
            int maxPosition = Int32.MinValue;
            int minPosition = Int32.MaxValue;
            // Two units per row, starting from the top band.
            int initialYAxisLocation = (_digitalPlots.Count) * 2;

            // Redraws every row, not only the changed one, so bands and colours stay consistent.
            foreach (KeyValuePair<Int32, DigitalEvent> digitalTrace in _digitalPlots)
            {
                // Series of the trace now assigned to this row.
                Series digitalDataSeries = _digitalDataSeriesMap[digitalTrace.Value.DisplayName];
                // Colour follows the row, so a trace moved to a new row takes that row's colour.
                digitalDataSeries.Color = _digitalPlotColors[digitalTrace.Key];
                //Scalability-Setting Points to zero
                digitalDataSeries.Points.Clear();

                // Bit values recorded by UpdateView for this event's field and bit.
                List<int> bitValues = _mapEventSnapShotBitValueCollection[digitalTrace.Value.FieldID][digitalTrace.Value.BitPosition];
                List<int> yAxisValues = new List<int>();

                // Maps each bit to the band's high or low value.
                foreach (int bitValue in bitValues)
                {
                    //Set the correct Y- axis points for digital series.Also calculated maxpoint and minpoint for that series.
                    int yAxisPoint = bitValue == 1 ? initialYAxisLocation : initialYAxisLocation - 1;
                    // Tracks the overall maximum.
                    maxPosition = Math.Max(yAxisPoint, maxPosition);
                    minPosition = Math.Min(yAxisPoint, minPosition);
                    // Adds the band value for this bit.
                    yAxisValues.Add(yAxisPoint);
                }

                //Display all the points for the current trace
                digitalDataSeries.Points.DataBindXY(_xAxisCoordinateList, yAxisValues);

                //Add to custom legend to display color for the series.
                LegendItem legendItem = new LegendItem();
                // Uses the changed row's trace name for every row's item; the item is not added to
                // a legend.
                legendItem.Name = digitalTraceName;
                legendItem.Color = digitalDataSeries.Color;

                // Dashed low-level line for this row.
                var dataPoints = _digitalLowerLevelSeriesMap[digitalTrace.Value.DisplayName].Points;
                // Spans from the first to the last plotted timestamp.
                dataPoints.DataBindXY(new DateTime[] { _xAxisCoordinateList[0], _xAxisCoordinateList[_xAxisCoordinateList.Count - 1] }, new int[] { initialYAxisLocation - 1, initialYAxisLocation - 1 });
                // Next band down.
                initialYAxisLocation -= 2;

                // Remove the series from the ChartArea
				Series toBeRemovedSeries = null;
				// Collected first and removed after enumeration.
				Series toBeRemovedLowerLevelSeries = null;
				// Finds the series currently in this row by the row number ending its name. After
				// a grid change this is the previously chosen trace's series.
				foreach (Series s in chartCntrlMain.Series)
                {
                    // Check if the series belongs to the current ChartArea
                    if (s.ChartArea == chartCntrlMain.ChartAreas[1].Name && !s.Name.Contains("Cursor"))
                    {
                        // Check if the series' name ends with the plot position
                        if (s.Name.EndsWith(digitalTrace.Key.ToString()))
                        {                            
							// Keeps the last match.
							toBeRemovedSeries = s;							                         
                        }
                    }
                }

				// Another iteration to avoid the modified collection exception.
				foreach (Series s in chartCntrlMain.Series)
                {
                    // Check if the series belongs to the current ChartArea
                    if (s.ChartArea == chartCntrlMain.ChartAreas[1].Name && !s.Name.Contains("Cursor"))
                    {
                        // Check if the series' name ends with the '_Lower'
                        if (s.Name.EndsWith(digitalTrace.Key.ToString()+"_Lower"))
                        {                            
							// Dashed series of the previous trace in this row.
							toBeRemovedLowerLevelSeries = s;                            
                        }
                    }
                }

				// Frees the row's name so the new series can take it.
				if(toBeRemovedSeries != null) chartCntrlMain.Series.Remove(toBeRemovedSeries);
				// The dashed series is removed the same way.
				if(toBeRemovedLowerLevelSeries != null) chartCntrlMain.Series.Remove(toBeRemovedLowerLevelSeries);

				// Add series again.
				digitalDataSeries.Name = digitalTrace.Key.ToString();
				// Adds the series after the rename on the line above; a name still in use would
				// make the add throw.
				chartCntrlMain.Series.Add(digitalDataSeries);
                // Renamed to "<row>_Lower" so later redraws can find it by row.
                _digitalLowerLevelSeriesMap[digitalTrace.Value.DisplayName].Name = digitalTrace.Key.ToString() + "_Lower";
                // Re-adds the dashed series.
                chartCntrlMain.Series.Add(_digitalLowerLevelSeriesMap[digitalTrace.Value.DisplayName]);
            }

            //Make the plot point in Y-axis always less than minPosition and more than maxPosition
            int minYRange = minPosition-1;
            // One-unit margin above the highest value.
            int maxYRange = maxPosition + 1;
            chartCntrlMain.ChartAreas[1].AxisY.Minimum = minYRange;
            // Applies the new Y range to the digital area.
            chartCntrlMain.ChartAreas[1].AxisY.Maximum = maxYRange;
            if (_chartAreaMedian != null)
            {
                // Cursor line across the full digital range.
                _cursorDigital.Points.DataBindXY(new DateTime[] { _chartAreaMedian.Value, _chartAreaMedian.Value }, new int[] { minYRange, maxYRange });
            }  
        }

        /// <summary>
        /// Set Zoom axis
        /// </summary>
        private void SetZoomAxis(AxisType axisType)
        {
            // Selects which Y axis the analog area's cursor selection works on.
            chartCntrlMain.ChartAreas[0].CursorY.AxisType = axisType;
        }

        /// <summary>
        /// Handle tick in analog trace check list
        /// </summary>
        private void chkListAnalogTraces_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // ItemChecked fires after the change, so a count of 5 means a fifth item was just
            // ticked. Unticking it keeps at most four analog traces, and the early return leaves
            // the plot as it was.
            if (chkListAnalogTraces.CheckedItems.Count == 5 && e.Item.Checked)
            {
                // Detached so that undoing the tick does not run this handler again.
                chkListAnalogTraces.ItemChecked -= chkListAnalogTraces_ItemChecked;
                e.Item.Checked = false;
                chkListAnalogTraces.ItemChecked += chkListAnalogTraces_ItemChecked;
                return;
            }
            // The last ticked item was just cleared, so it is ticked again: at least one analog
            // trace always stays.
            if (chkListAnalogTraces.CheckedItems.Count == 0 && !e.Item.Checked)
            {
                // Detached during the re-tick.
                chkListAnalogTraces.ItemChecked -= chkListAnalogTraces_ItemChecked;
                e.Item.Checked = true;
                chkListAnalogTraces.ItemChecked += chkListAnalogTraces_ItemChecked;                
            }
            else
            {
                // Reassigns the item's current state with the handler detached, so nothing changes
                // and the handler does not re-enter.
                chkListAnalogTraces.ItemChecked -= chkListAnalogTraces_ItemChecked;
                chkListAnalogTraces.Items[e.Item.Index].Checked = e.Item.Checked ? true : false;
                chkListAnalogTraces.ItemChecked += chkListAnalogTraces_ItemChecked;
            }
            // Rebuilt from scratch from the ticked indices.
            _analogPlots.Clear();

            // Collects all non-cursor series in the analog area for removal.
            List<Series> analogTraceSeries = new List<Series>();
            // if any ChartArea on the chart belongs to the Chart, clear it
            foreach (Series s in chartCntrlMain.Series)
            {                
                // The cursor series is kept.
                if (s.ChartArea == chartCntrlMain.ChartAreas[0].Name && !s.Name.Contains("Cursor"))
                {
					analogTraceSeries.Add(s);
                }
            }
			// Remove outside the enumeration to avoid the modified collection exception.
			foreach (Series s in analogTraceSeries)
            {
                // Removed outside the enumeration above.
                chartCntrlMain.Series.Remove(s);
            }

            // Indices of every ticked item, after any undo above.
            System.Windows.Forms.ListView.CheckedIndexCollection checkedList = chkListAnalogTraces.CheckedIndices;
            foreach (int index in checkedList)
            {
                // Key is the item index, which is also the trace and series index.
                _analogPlots.Add(index, _availableAnalogTraces[index]);
                // Re-added; the removal above ensures no name clash.
                chartCntrlMain.Series.Add(_analogDataSeriesMap[index]);
            }      
            // Rebinds points and recomputes the axis range for the new selection.
            UpdateAnalogTracesPoints();
        }

        /// <summary>
        /// Handle the trackbar event for every change in the zoom level
        /// </summary>
        private void ZoomTrackBar_EditValueChanged(object sender, EventArgs e)
        {
            // The trackbar value is the point offset in points mode and the exponent input for the
            // time span in time mode.
            OFFSET_AROUND_MID = ztrackZoom.Value;
            // Redraws the window with the new size.
            UpdateView(true);
        }

        /// <summary>
        /// Update View when the middle bar displays a particular point, 
        /// by reading the number of points available in Controller
        /// Logic: 
        /// PointAround Mid - > i - n.... i+n
        /// Time Around Mid -> Tmid - n....Tmid +n
        /// </summary>

        public void UpdateView(bool updateToNextEntry)
        {
            //Initialise Cursor point each time EventLog changes
            _chartAreaMedian = null;
            // No cursor when the current entry is the first or last one.
            bool updateCursorPoint = (_controller.CurrentZeroBasedIndex != 0 && _controller.CurrentZeroBasedIndex != _controller.MaxZeroBasedIndex);
          
            DateTime midValueTime = DateTime.MinValue;
            if (updateCursorPoint)
            {               
                // Time of the current entry, kept for the cursor.
                EventDataEntry evt = _controller.GetEventEntry(_controller.CurrentZeroBasedIndex);
                midValueTime = evt.TimeStamp;
            }
            // Entries to plot, kept in ascending time order.
            List<EventDataEntry> collectionOfEventsToPlot = new List<EventDataEntry>();

            // Time mode collects entries within a time window; points mode collects a fixed count
            // of neighbours.
            if (!_controller.IsPointsAroundMid)
            {
                // Label shows the mode name; DisplayTimeAroundMid sets the value label.
                label3.Text = "Time around mid";
                DisplayTimeAroundMid();
                // Half the displayed span, rounded to 0.1 s. Example: offset 10 gives e^1.477 =
                // 4.4 s displayed, so the window is ±2.2 s.
                double seconds = Math.Round(GetDisplayTimeAroundMidSec()/ 2, 1, MidpointRounding.AwayFromZero);
                // Window centred on the current entry's time.
                DateTime middleTimeStamp = _controller.GetEventEntry(_controller.CurrentZeroBasedIndex).TimeStamp;
                // Lower bound of the window.
                DateTime fromTimeStamp = middleTimeStamp.AddSeconds(-1 * seconds); //Epoch time for default point will be used.
                // Upper bound of the window.
                DateTime toTimeStamp = middleTimeStamp.AddSeconds(seconds);
                // Walks back from the entry before the current one.
                int index = _controller.CurrentZeroBasedIndex - 1;
                // With no earlier entry, Empty is used and the loop below does not run.
                EventDataEntry lessEvent = ((index >= 0) ? _controller.GetEventEntry(index) : EventDataEntry.Empty);
                // Stops at the first earlier entry older than fromTimeStamp, so this relies on
                // entries being time-ordered by index.
                while (index >= 0 && lessEvent.TimeStamp >= fromTimeStamp)
                { 
                    // Collected newest first; sorted afterwards.
                    collectionOfEventsToPlot.Add(lessEvent);                    
                    // Step back.
                    index--;
                    if (index >= 0)
                    {
                        // Fetches the next candidate only while the index stays valid.
                        lessEvent = _controller.GetEventEntry(index);
                    }
                }
                //Sort to get in ascending order of time
                collectionOfEventsToPlot = collectionOfEventsToPlot.OrderBy(l => l.TimeStamp).ToList();
                // Current entry goes after the sorted earlier ones.
                collectionOfEventsToPlot.Add(_controller.GetEventEntry(_controller.CurrentZeroBasedIndex));
                // Walks forward from the entry after the current one.
                index = _controller.CurrentZeroBasedIndex + 1;
                // With no later entry, Empty is used and the forward loop is skipped.
                EventDataEntry higherEvent = ((index <= _controller.MaxZeroBasedIndex) ? _controller.GetEventEntry(index) : EventDataEntry.Empty);
                // Stops at the first later entry past toTimeStamp.
                while (index <= _controller.MaxZeroBasedIndex && higherEvent.TimeStamp <= toTimeStamp)
                {
                    // Later entries are already in ascending order.
                    collectionOfEventsToPlot.Add(_controller.GetEventEntry(index));
                    // Step forward.
                    index++;
                    if (index <= _controller.MaxZeroBasedIndex)
                    {
                        // Fetches the next candidate only while the index stays valid.
                        higherEvent = _controller.GetEventEntry(index);
                    }
                }
            }
            else
            {
                // Inclusive index range of entries to plot.
                int fromEventIndex = 0;
                int toEventIndex = 0;
                // Points mode shows the offset itself as the value.
                label3.Text = "Points around mid";
                //Label for displayValue
                DisplayValueLabel.Text = OFFSET_AROUND_MID.ToString();
                //Handle 'Borderline Cases'
                if (_controller.CurrentZeroBasedIndex == 0)
                {
                    // At the first entry the window extends only forward. Example: offset 2, last
                    // index 10 gives entries 0–2.
                    fromEventIndex = 0;
                    // Clamped to the last index.
                    toEventIndex = Math.Min(OFFSET_AROUND_MID, _controller.MaxZeroBasedIndex);
                }
                else if (_controller.CurrentZeroBasedIndex == _controller.MaxZeroBasedIndex)
                {
                    // At the last entry the window extends only backward. Example: offset 2, last
                    // index 10 gives entries 8–10.
                    toEventIndex = _controller.MaxZeroBasedIndex;
                    // Clamped so the start is never below 0.
                    fromEventIndex = toEventIndex - (Math.Min(OFFSET_AROUND_MID, _controller.MaxZeroBasedIndex));
                }
                else
                {
                    // Each side is clamped separately. Example: current 1, offset 5, last 10 gives
                    // from 0 to 1 + min(5, 9) = 6.
                    fromEventIndex = _controller.CurrentZeroBasedIndex - (Math.Min(OFFSET_AROUND_MID, _controller.CurrentZeroBasedIndex));
                    // Forward side limited by the entries left after the current one.
                    toEventIndex = _controller.CurrentZeroBasedIndex + Math.Min(OFFSET_AROUND_MID, Math.Abs(_controller.MaxZeroBasedIndex - _controller.CurrentZeroBasedIndex));
                }

                // Always includes the current entry, so at least one entry is plotted.
                for (int index = fromEventIndex; index <= toEventIndex; index++)
                {
                    // Fetches each entry in index order.
                    EventDataEntry evt = _controller.GetEventEntry(index);
                    // Adds it to the plot set.
                    collectionOfEventsToPlot.Add(evt);
                }
            }

            //Clear all SnapShotMaps for next set of event points
            foreach (KeyValuePair<Int32, Dictionary<int, List<int>>> fieldMap in _mapEventSnapShotBitValueCollection)
            {
                // Lists are cleared in place so the map keys created at setup stay valid.
                foreach (KeyValuePair<Int32, List<int>> bitMap in fieldMap.Value)
                {
                    // Empties this bit's values.
                    bitMap.Value.Clear();
                }
            }

            // Analog value lists are cleared the same way.
            foreach (KeyValuePair<Int32, List<double>> fieldMap in _mapEventSnapShotAnalogFieldValueCollection)
            {
                // Empties this trace's values.
                fieldMap.Value.Clear();                
            }

            //Clear the X-axis time stamps
            _xAxisCoordinateList.Clear();

            // Each entry adds one timestamp and one value to every tracked list, keeping all lists
            // the same length.
            for (int index = 0; index < collectionOfEventsToPlot.Count; index++)
            {
                // Entries are already in ascending time order.
                EventDataEntry evt = collectionOfEventsToPlot[index];
                // Shared X values for every analog and digital series.
                _xAxisCoordinateList.Add(evt.TimeStamp);

                // Counted below but not read afterwards.
                int totalDigitalEventTraces = 0;
                // Splits the entry into its individual field bits.
                foreach (DigitalEventBit bit in evt.ToBitCollection())
                {
                    // Records only bits listed in FieldID_BitIDMap. The indexer expects every
                    // field to have an entry, and SetDigitalTraces must have created a list for
                    // each listed field and bit.
                    if (_controller.GetEventLogConstants().FieldID_BitIDMap[bit.FieldID].ContainsKey(bit.ZeroBasedBitPosition))
                    {
                        // Incremented but not used afterwards.
                        totalDigitalEventTraces++;
                        // Bit status is stored as an int; the digital updaters compare it with 1.
                        _mapEventSnapShotBitValueCollection[(int)bit.FieldID][bit.ZeroBasedBitPosition].Add(Convert.ToInt32(bit.BitStatus));                       
                    }
                }

                // Six analog fields, matching GetAnalogField's cases 0–5.
                for (int fieldIndex = 0; fieldIndex < 6; fieldIndex++)
                {
                    // Undefined fields are skipped, so their lists stay empty.
                    if (_controller.GetEventLogConstants().IsAnalogFieldDefined[fieldIndex])
                    {
                        // Fills the list for this field index.
                        _mapEventSnapShotAnalogFieldValueCollection[fieldIndex].Add(GetAnalogField(evt, fieldIndex));
                    }
                }

              
            }

            // Set only after the window is built; it was reset to null at the start so the ends
            // show no cursor.
            if (updateCursorPoint)
            {
                // Stored for the trace updaters' cursor lines.
                _chartAreaMedian = midValueTime;
            }

            // Analog traces redraw from the refilled lists.
            UpdateAnalogTracesPoints();
            // Digital traces redraw from the refilled lists.
            UpdateDigitalTracePoints();
        }

        /// <summary>
        /// Computes the seconds around mid
        /// </summary>
        /// <returns>Seconds around mid</returns>
        private double GetTimeAroundMidSeconds()
        {
            // Grows the span exponentially with the slider. Example: offset 1 gives e^0.148 = 1.2
            // s, and offset 100 gives about 2.59 million s, roughly 30 days.
            double value = Math.Round(Math.Exp(0.147679403364543 * OFFSET_AROUND_MID), 1, MidpointRounding.AwayFromZero);
            return value;           
        }

        /// <summary>
        /// Displays the Time around Mid with/without seconds
        /// </summary>
        private void DisplayTimeAroundMid()
        {
            // Raw span in seconds, before the unit is chosen.
            double seconds = GetTimeAroundMidSeconds();

            // The offset picks the unit: below 33 seconds, below 56 minutes, below 78 hours,
            // otherwise days.
            if (OFFSET_AROUND_MID < 33)
            {
                // Example: offset 10 gives 4.4, shown as "4.4 Seconds".
                DisplayValueLabel.Text = RoundToSignificantFigures(seconds, 2) + " Seconds";
            }
            else if (OFFSET_AROUND_MID < 56)
            {
                // Example: offset 40 gives e^5.907 = 367.8 s, then 6.13 min rounded to 6.1, shown
                // as "6.1 Minutes".
                double minutes = Math.Round(seconds / 60, 1, MidpointRounding.ToEven);
                // Minutes label with two significant figures.
                DisplayValueLabel.Text = RoundToSignificantFigures(minutes, 2) + " Minutes";
            }
            else if (OFFSET_AROUND_MID < 78)
            {
                // Hours, rounded to one decimal before the significant-figure step.
                double hours = Math.Round(seconds / 3600, 1, MidpointRounding.ToEven);
                // Hours label with two significant figures.
                DisplayValueLabel.Text = RoundToSignificantFigures(hours, 2) + " Hours";
            }
            else
            {
                // Days, rounded the same way.
                double days = Math.Round(seconds / 86400, 1, MidpointRounding.ToEven);
                // Days label with two significant figures.
                DisplayValueLabel.Text = RoundToSignificantFigures(days, 2) + " Days";
            }            
        }

        /// <summary>
        /// Repeats the label's rounding and converts the result back to seconds, so the plotted
        /// window matches the displayed value. Example: offset 40 gives 6.1 min, so 366 s.
        /// </summary>
        private double GetDisplayTimeAroundMidSec()
        {
            // Same raw span as the label.
            double seconds = GetTimeAroundMidSeconds();            
            if (OFFSET_AROUND_MID < 33)
            {
                // Seconds branch, same rounding as the label.
                return RoundToSignificantFigures(seconds, 2);                
            }
            else if (OFFSET_AROUND_MID < 56)                 
            {
                // Minutes rounded as in the label.
                double minutes = Math.Round(seconds / 60, 1, MidpointRounding.ToEven);
                double seconddsValue = RoundToSignificantFigures(minutes, 2);
                // Converted back to seconds.
                return seconddsValue * 60;                
            }
            else if (OFFSET_AROUND_MID < 78)             
            {
                // Hours rounded as in the label.
                double hours = Math.Round(seconds / 3600, 1, MidpointRounding.ToEven);
                double seconddsValue = RoundToSignificantFigures(hours, 2);
                // Converted back to seconds.
                return seconddsValue * 3600;
            }
            // Days rounded as in the label.
            double days = Math.Round(seconds / 86400, 1, MidpointRounding.ToEven);
            double secondsOfValue = RoundToSignificantFigures(days, 2);
            // Converted back to seconds.
            return secondsOfValue * 86400;      
        }
        /// <summary>
        /// Rounds to the given count of significant figures by scaling into [0.1, 1), rounding,
        /// then scaling back. Example: 367.8 with 2 digits uses scale 1000, so 0.3678 becomes 0.37
        /// and the result is 370.
        /// </summary>
        private double RoundToSignificantFigures(double d, int digits)
        {
            // Zero returns early because Log10(0) is negative infinity.
            if (d == 0)
            {
                // Zero result.
                return 0;
            }
            // Scale is 10^(floor(log10 |d|) + 1). Decimal is used so the rounding works on exact
            // decimal digits.
            decimal scale = (decimal)Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
            // Math.Round on decimal rounds midpoints to even by default.
            return (double)(scale * Math.Round((decimal)d / scale, digits));
        }

        /// <summary>
        /// Handles the switching of display mode
        /// </summary>
        public void HandleDisplayModeChange(bool resetTraceViewTracker)
        {
            // Trackbar minimum is 2 in points mode and 1 in time mode.
            ztrackZoom.Properties.Minimum = _controller.IsPointsAroundMid ? 2 : 1;
            // Switching to time mode with a reset starts at the shortest span.
            if (!_controller.IsPointsAroundMid && resetTraceViewTracker)
            {
                // Shortest span in time mode.
                OFFSET_AROUND_MID = 1;
                // Trackbar moved to match.
                ztrackZoom.Value = 1;
            }
            else if (_controller.IsPointsAroundMid && OFFSET_AROUND_MID == 1)
            {
                // An offset of 1 is below the points-mode minimum, so it is raised to 2.
                OFFSET_AROUND_MID = 2;
                // Trackbar moved to match.
                ztrackZoom.Value = 2;
            }
            else if (!_controller.IsPointsAroundMid && ztrackZoom.Value == 1 && OFFSET_AROUND_MID == 2)
            {
                // In time mode, a trackbar at 1 with the offset at 2 is moved to 2 so both agree.
                OFFSET_AROUND_MID = 2;
                // Trackbar set to 2.
                ztrackZoom.Value = 2;
            }
            // Redraws in the new mode.
            UpdateView(true);
        }

        /// <summary>
        /// Method gets the Analogfield with appropriate scale format
        /// </summary>
        /// <param name="eventData">Event Data of the Event Snap Shot</param>
        /// <param name="index">Index to fetch the required Analog Field</param>
        /// <returns>Field value with appropriate scale</returns>
        private double GetAnalogField(EventDataEntry eventData, int index)
        {
            // Index 0–5 selects analog fields 1–6; any other index gives 0.
            switch(index)
            {
                // Field 1.
                case 0: return eventData.AnalogField1;
                // Field 2.
                case 1: return eventData.AnalogField2;
                // Field 3.
                case 2: return eventData.AnalogField3;
                // Field 4.
                case 3: return eventData.AnalogField4;
                // Field 5.
                case 4: return eventData.AnalogField5;
                // Field 6.
                case 5: return eventData.AnalogField6;
                // Out-of-range index.
                default: return 0;
            }
        }

        /// <summary>
        /// Fills the checkbox-free clone list with only the ticked analog traces and returns it,
        /// along with the main list's size and location. Each call returns the same designer-owned
        /// control.
        /// </summary>
        public System.Windows.Forms.ListView GetUpdatedAnalogTracesList(out Size size , out Point location)
        {
            // Cleared so repeated calls do not duplicate items.
            cloneChkListAnalogTraces.Items.Clear();

            // Ticked items in the main list.
            System.Windows.Forms.ListView.CheckedListViewItemCollection checkedItems = chkListAnalogTraces.CheckedItems;
            // Shares the analog swatches so clone items show the same colours.
            cloneChkListAnalogTraces.SmallImageList = analogImageList;

            // Copies each ticked item as a new item; the original stays in its own list.
            foreach (object itemColl in checkedItems)
            {
                // Item text is the trace display name.
                string itemText = (itemColl as ListViewItem).Text;
                // The item index serves as image index because SetAnalogTraces gave each item the
                // swatch at its own index.
                int imageIndex = (itemColl as ListViewItem).Index;
                // Creates the copy with the same text.
                ListViewItem updatedItem = (new ListViewItem(itemText));
                // Same swatch as the original item.
                updatedItem.ImageIndex = imageIndex;
                // Adds the copy to the clone list.
                cloneChkListAnalogTraces.Items.Add(updatedItem);
            }
            // Size and location of the original list, for placing the clone.
            size = chkListAnalogTraces.Size;
            // Location of the original list.
            location = chkListAnalogTraces.Location;
            // Returns the clone control.
            return cloneChkListAnalogTraces;
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {            
           // Reacts only to the combo column on data rows; the row index equals the row's key in
           // _digitalPlots.
           if(e.RowIndex >=0 && e.ColumnIndex == 1)
           {
               //Get the value from grid at index '0' 
               string digitalTraceName = ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
               // Skipped when no digital series exist.
               if (_digitalDataSeriesMap.Count > 0 && _digitalLowerLevelSeriesMap.Count > 0)
               {                    
                    // Validation in case same series is selected in 2 rows...
                    foreach (KeyValuePair<int, DigitalEvent> digitalTrace in _digitalPlots)
                    {
                        // A name already assigned to another row is rejected, so each trace
                        // appears in at most one row.
                        if (string.Compare(digitalTrace.Value.DisplayName, digitalTraceName) == 0 && digitalTrace.Key != e.RowIndex)
                        {
                            // After the warning, the cell is reset to the row's current trace.
                            // That assignment raises this handler again with the old name, which
                            // passes the check and redraws unchanged.
                            MessageBox.Show("'" + digitalTrace.Value.DisplayName + "' already selected.", "Event Log", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex].Value = _digitalPlots[e.RowIndex].DisplayName;
                            // Leaves this row's plot unchanged.
                            return;                            
                        }
                    }

                    // Update the selected series...
                    ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = digitalTraceName;
                   // The row now plots the chosen trace; the previous one leaves the chart during
                   // the redraw.
                   _digitalPlots[e.RowIndex] = _availableDigitalTraces[digitalTraceName];
                   // Redraws all rows and renames the chosen series to this row's number.
                   UpdateDigitalTracePoints(e.RowIndex, digitalTraceName);
               }
           }
        }

		/// <summary>
		/// Runs each time the grid shows an editing control.
		/// </summary>
		private void dataGridView1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
         {    
             // Only the combo column needs the commit handler.
             if (e.Control.GetType() == typeof(DataGridViewComboBoxEditingControl))
             {
                // The combo box editing control.
                ComboBox combo = (ComboBox)e.Control;   
                // Removed before adding, so a reused editing control keeps a single subscription.
                combo.SelectionChangeCommitted -= cmb_SelectionChangeCommitted;
                // Attached once per editing session.
                combo.SelectionChangeCommitted += cmb_SelectionChangeCommitted;                
             }
         }

		private void cmb_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// Writes the chosen text into the cell right away, so CellValueChanged runs as soon as
			// a choice is committed instead of when the edit ends.
			dataGridView1.CurrentCell.Value = ((DataGridViewComboBoxEditingControl)sender).EditingControlFormattedValue;
		}
    }
}
