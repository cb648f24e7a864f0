using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer;
using Dorrero.InsightII.Interfaces.DataLog;
using System.Drawing.Imaging;
using Dorrero.InsightII.DataClient.Models.DataLoggers;
using Dorrero.InsightII.Utilities.MemoryMappedIO;

using Interfaces = Dorrero.InsightII.Interfaces;
using Utilities = Dorrero.InsightII.Utilities;

using System.Xml.Serialization;
using Dorrero.InsightII.BaseDataLogControls;

using System.Linq;
using Dorrero.InsightII.Interfaces;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

namespace Dorrero.InsightII.EventLogControls
{
    internal partial class EventLogHost : DataLogControl, IEventLogViewController, IDisposable
    {
        private enum ByteArrayLengthIndicator
        {
            Byte,
            Short,
            Integer
        }

        [DllImport("gdi32.dll")]
        static extern bool BitBlt(IntPtr hdcDest, int nXDest,  int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc,  int nYSrc, int dwRop);
        
        [DllImport("user32.dll")]
        static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        private readonly object _syncRoot = new object();
        private int _validTickCounter;
        private int _listViewDataSourceLength;
        /// <summary>
        /// Initialised to -1.
        /// </summary>
        private short _timeStampIncorrectBitIndex = -1;
        private int _maxZeroBasedOffset;
        private int _eventDataEntryLength;
        private bool isValidTimeStamp = true;

        private EventLogMetaData _eventLogMetaData = new EventLogMetaData();

        private Bitmap _tempBitMap;
        private PrintDocument _printDocument;

        //Views hosted by this control.
        private ListView _listViewControl;
        private TimeLineView _timeLineViewControl;
        private TraceView _traceViewControl;

        //This map contains a list of EvenLogMetaData values 
        //for all possible bit positions.
        private Dictionary<short, List<EventLogMetaData>> _fieldIDEventLogMetaDataMap
            = new Dictionary<short, List<EventLogMetaData>>();

        //Main data structure.
        private GenericMemoryMappedArray<EventDataEntry> _dataSourceEvents;

        //This is a simple list containing the required entries to be displayed on the 
        //list view. There is no need to maintain all the 64 bits for each event, so this
        //data structure simply maintains an entry for each event that is to be displayed.
        //So the number of entries may be greater than the size of the main data structure
        //for e.g. if there are 3 events of 10 being displayed in the listview for a particular
        //field ID of a tick, then 10 entries are in the main data structure while 3 entries 
        //pertaining to that same tick are in the _dataSourceForListView structure.
        private GenericMemoryMappedArray<ListViewRowEntry> _dataSourceForListView;

        //Views that are notified whenever the current event entry changes.
        private List<IEventLogView> _listEventLogViews = new List<IEventLogView>();

        //This indicates the index of the current event record in the data structure.
        //Whenever a change in index is detected, the views are notified.
        public int CurrentZeroBasedIndex { get; private set; }

        //Timestamps
        private DateTime _incorrectTimeStampStart;
        private DateTime _lastProcessedTimeStamp;
        private DateTime _firstProcessedTimeStamp;

        //Defined Events
        public ReadOnlyCollection<AnalogEvent> DefinedAnalogEvents 
        {
            get { return _eventLogModel.DefinedAnalogEvents; }
        }

        public ReadOnlyCollection<DigitalEvent> DefinedDigitalEvents 
        {
            get { return _eventLogModel.DefinedDigitalEvents; }
        }

        public IFieldDataProvider DataLoggerSource
        {
            get { return _eventLogModel.FieldDataProvider; }
        }

        private ReadOnlyCollection<EventParameterGroup> _eventParameterGroups;
        public ReadOnlyCollection<EventParameterGroup> EventParameterGroups
        {
            get { return _eventParameterGroups; }
        }


        public EventLogMetaData GetEventLogConstants()
        {
            return _eventLogMetaData;
        }

        private EventDataLoggerBaseModel _eventLogModel;

        private Interfaces.IFieldDataProvider _fieldDataProvider;

        /// <summary>
        /// Is -1 when no row was accepted.
        /// </summary>
        public int MaxZeroBasedIndex
        {
            get { return _validTickCounter - 1; }
        }

        public bool ShowActiveStatus { get; set; }
        public bool IsPointsAroundMid { get; set; }

        public override DataLoggerType DataLogType
        {
            get { return DataLoggerType.EventLog; }
        }

        public EventLogHost(EventDataLoggerBaseModel eventDataLoggerBaseModel):base(eventDataLoggerBaseModel)
        {
            InitializeComponent();

            //Keep showing active status by default.
            ShowActiveStatus = true;
            IsPointsAroundMid = true;

            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            _printDocument = new PrintDocument();
            _printDocument.PrintPage +=new PrintPageEventHandler(PrintDocument_PrintPage);

            _eventLogModel = eventDataLoggerBaseModel;
            _fieldDataProvider = _eventLogModel.FieldDataProvider;

            //Extract all digital events defined and store all the associated meta data.
            //--------------------------------------------------------------------------
            foreach (DigitalEvent digitalEvent in DefinedDigitalEvents)
            {
                //Create a mapping between event ID and field id.
                _eventLogMetaData.EventIDFieldIDMap[digitalEvent.ID] = digitalEvent.FieldID;

                if (!_eventLogMetaData.FieldID_BitIDMap.ContainsKey((ushort)digitalEvent.FieldID))
                {
                    _eventLogMetaData.FieldID_BitIDMap[(ushort)digitalEvent.FieldID]
                        = new Dictionary<int, string>();
                }

                // Dictionary.Add throws if two digital events share a field ID and bit position.
                _eventLogMetaData.FieldID_BitIDMap[(ushort)digitalEvent.FieldID]
                    .Add(digitalEvent.BitPosition, digitalEvent.ID);

                //Add the display name also against the bit position
                if (!_eventLogMetaData.FieldID_BitNameMap.ContainsKey((ushort)digitalEvent.FieldID))
                {
                    _eventLogMetaData.FieldID_BitNameMap[(ushort)digitalEvent.FieldID] =
                        new Dictionary<int, string>();
                }

                _eventLogMetaData.FieldID_BitNameMap[(ushort)digitalEvent.FieldID]
                    .Add(digitalEvent.BitPosition, digitalEvent.DisplayName);
            }

            //Extract all analog events defined and store all the associated meta data.
            //--------------------------------------------------------------------------
            for (int analog_index = 0; analog_index < DefinedAnalogEvents.Count; analog_index++)
            {
                // The range must be strictly increasing. A zero-width or reversed range aborts the
                // whole view.
                if (DefinedAnalogEvents[analog_index].RangeMaxValue <=
                    DefinedAnalogEvents[analog_index].RangeMinValue)
                {
                    throw new DataLogPlotNotPossibleException(CommonAppResources.ANALOG_FIELD_INVALID_RANGE, DataLogType);
                }

                _eventLogMetaData.AnalogEventDefinitionMap[analog_index] 
                    = DefinedAnalogEvents[analog_index]; 
                _eventLogMetaData.AnalogFieldIDMap[analog_index] 
                    = DefinedAnalogEvents[analog_index].ID;
                _eventLogMetaData.AnalogFieldNameMap[analog_index] 
                    = DefinedAnalogEvents[analog_index].DisplayName;
            }

            //Prepare for generating view from the event data.
            //------------------------------------------------

            //Group the event pair according to the assigned group.
            _eventParameterGroups = new ReadOnlyCollection<EventParameterGroup>(new List<EventParameterGroup>(_eventLogModel));

            Disposed += new EventHandler(EventLogHost_Disposed);
        }

        public override void Print()
        {
            BringToFront();

            CreateBitmap(this);
            CustomPrintPreviewDialog customPrintPreviewDialog 
                = new CustomPrintPreviewDialog(_printDocument);
            customPrintPreviewDialog.Text = CommonAppResources.PRINT_PREVIEW_TITLE;
            customPrintPreviewDialog.FormClosed+=
                new FormClosedEventHandler(PrintPreviewDialog_FormClosed);
            customPrintPreviewDialog.ShowDialog();
        }

        public override Bitmap GetPrintableBitmap(PageSettings pageSettings)
        {
            Bitmap bitmap = new Bitmap(Width, Height);
            DrawToBitmap(bitmap, this.ClientRectangle);
            Graphics g = Graphics.FromImage(bitmap);

            // Only the time-line tab adds extra drawing. The other tabs return the plain control
            // snapshot.
            switch (tabControlEventViews.SelectedIndex)
            {
                case 0: //Time Line                    
                    
                   Point pntMain = this.PointToScreen(this.Location);

                    Bitmap bmp = new Bitmap(_timeLineViewControl.VGrid1.Width, _timeLineViewControl.VGrid1.Height);
                    _timeLineViewControl.VGrid1.DrawToBitmap(bmp, _timeLineViewControl.VGrid1.ClientRectangle);
                    // Each view's bitmap is copied through an HBITMAP. The offsets are
                    // screen-position differences from this control, adjusted by fixed margins of
                    // 10 and 15 pixels.
                    Image image = Bitmap.FromHbitmap(bmp.GetHbitmap());
	                    
                    Point pnt = _timeLineViewControl.VGrid1.PointToScreen(_timeLineViewControl.VGrid1.Location);

                    int nBitmapWidth = pnt.X - pntMain.X - 10;
                    int nBitmapHeight = pnt.Y - pntMain.Y - 15;
                        
                    g.DrawImage(image, nBitmapWidth, nBitmapHeight);

                    Bitmap bmp1 = new Bitmap(_timeLineViewControl.VGrid2.Width, _timeLineViewControl.VGrid2.Height);
                    _timeLineViewControl.VGrid2.DrawToBitmap(bmp1, _timeLineViewControl.VGrid2.ClientRectangle);
                    Image image1 = Bitmap.FromHbitmap(bmp1.GetHbitmap());

                    Point pnt1 = _timeLineViewControl.VGrid2.PointToScreen(_timeLineViewControl.VGrid2.Location);

                    int nBitmapWidth1 = pnt1.X - pntMain.X - 10;
                    int nBitmapHeight1 = pnt1.Y - pntMain.Y - 15;
                    g.DrawImage(image1, nBitmapWidth1, nBitmapHeight1);
                    

                    Bitmap bmp2 = new Bitmap(_timeLineViewControl.VGrid3.Width, _timeLineViewControl.VGrid3.Height);
                    _timeLineViewControl.VGrid3.DrawToBitmap(bmp2, _timeLineViewControl.VGrid3.ClientRectangle);
                    Image image2 =Bitmap.FromHbitmap(bmp2.GetHbitmap());

                    Point pnt2 = _timeLineViewControl.VGrid3.PointToScreen(_timeLineViewControl.VGrid3.Location);

                    int nBitmapWidth2 = pnt2.X - pntMain.X - 10;
                    int nBitmapHeight2 = pnt2.Y - pntMain.Y - 15;
                    g.DrawImage(image2, nBitmapWidth2, nBitmapHeight2);

                    break;
                case 1: //Trace View
                    break;
                case 2: //List View
                    break;
            }

            return bitmap;
        }

        
        public override void ConstructView()
        {
            try
            {
                //Create the memory mapped data structure.
                //----------------------------------------
                Monitor.Enter(_syncRoot);
                CreateMemoryMappedStructure();

                //Create the event log constants
                //------------------------------
                ztrckMain.Properties.Maximum = _validTickCounter - 1;
                ztrckMain.Properties.Minimum = 0;

                //Create list view
                //----------------
                _listViewControl = new EventLogControls.ListView(
                    this, _dataSourceForListView, _listViewDataSourceLength);
                _listViewControl.Dock = DockStyle.Fill;
                panelListView.Controls.Add(_listViewControl);

                //Create time line view
                //---------------------
                _timeLineViewControl = new TimeLineView(this);
                _timeLineViewControl.Dock = DockStyle.Fill;
                panelTimeLine.Controls.Add(_timeLineViewControl);

                //Create trace view
                //-----------------
                _traceViewControl = new TraceView(this, _incorrectTimeStampStart,
                    _lastProcessedTimeStamp, _firstProcessedTimeStamp);
                _traceViewControl.Dock = DockStyle.Fill;
                panelTraceView.Controls.Add(_traceViewControl);

                //Make a list of views so that all the views can be updated whenever there 
                //is a change in the displayed data.
                _listEventLogViews.Add(_listViewControl);
                _listEventLogViews.Add(_traceViewControl);
                _listEventLogViews.Add(_timeLineViewControl);

                // Each call passes one view as the notifier. That view is skipped during that
                // call, but is updated by the other calls, so every view gets refreshed.
                foreach (IEventLogView eventLogView in _listEventLogViews)
                {
                    UpdateZeroBasedIndex(_validTickCounter - 1, eventLogView);
                }
                ztrckMain.Value = CurrentZeroBasedIndex;

                EventDataEntry eventEntry = _dataSourceEvents[CurrentZeroBasedIndex];
                txtCurrRecord.Text = (eventEntry.ZeroBasedTickValue + 1).ToString();

                DateTime timestamp = eventEntry.TimeStamp;
                txtEventDate.Text = timestamp.ToString("dd/MM/yyyy", 
                    Dorrero.InsightII.Utilities.GlobalConstants.FORMAT_PROVIDER_EN_US);

                if (!eventEntry.IsValidTimeStamp)
                {
                    txtEventTime.ForeColor = Color.Red;
                    txtEventDate.ForeColor = Color.Red;
                    invalidTimestampWarning.Text = CommonAppResources.WARNING_INVALID_POSSIBLE_TIMESTAP;
                }
                else
                {
                    txtEventTime.ForeColor = Color.Black;
                    txtEventDate.ForeColor = Color.Black;
                    invalidTimestampWarning.Text = string.Empty;
                }
                txtEventTime.Text = timestamp.ToString("HH:mm:ss.fff",
                    Dorrero.InsightII.Utilities.GlobalConstants.FORMAT_PROVIDER_EN_US);
            }
            catch
            {
                string failureMessage = string.Format(CommonAppResources.DATALOG_VIEW_CREATION_FAILED,
                    CommonAppResources.EVENT_LOG_NAME);
                Dorrero.InsightII.Utilities.LogWriter.Write(Dorrero.InsightII.Utilities.LogWriter.Level.LevelWorkflow,
                    failureMessage);
                throw new DataLogPlotNotPossibleException(failureMessage, DataLogType);
            }
            finally
            {
                Dorrero.InsightII.Utilities.LogWriter.Write(Dorrero.InsightII.Utilities.LogWriter.Level.LevelWorkflow,
                    "EventLogHost --> ConstructView()");
                Monitor.Exit(_syncRoot);
            }
        }

        private void PrintToGraphics(Graphics graphics, Rectangle bounds)
        {
            // The whole control snapshot is drawn at the page origin at control size. The margin
            // bounds are not used.
            Rectangle rectangle = new Rectangle(0, 0, this.Width, this.Height);
            graphics.DrawImage(_tempBitMap, rectangle);
        }

        private void CreateBitmap(Control control)
        {
            // Captures the visible screen pixels, so the control must be on top and unobscured.
            // Print calls BringToFront first for this reason.
            _tempBitMap = new Bitmap(control.Width, control.Height);

            using (Graphics g = Graphics.FromImage(_tempBitMap))
            {
                Point pt = control.PointToScreen(control.Location);
                g.CopyFromScreen(pt.X, pt.Y, control.Bounds.Left, control.Bounds.Top, new Size(control.Width, control.Height));
            }
        }

        private void CreateMemoryMappedStructure()
        {
            _validTickCounter = 0;
            _listViewDataSourceLength = 0;
            int invalidTimeStampEventEntryStart = 0;
            int invalidTimeStampListRowEntryStart = 0;

            //Create the memory mapped structure. Memory mapped files simulate the random
            //access array (wherein each element is an EventDataEntry) by storing only the
            //number of array(file) pages that are touched of are being used. Hence, the 
            //memory usage is reduced. These files are deleted when the control is disposed.
            try
            {
                _dataSourceEvents = new GenericMemoryMappedArray<EventDataEntry>(1024,
                    Dorrero.InsightII.Utilities.GlobalConstants.GetFileCreationDirectory("MemoryMappedFiles"));
                _dataSourceEvents.AutoGrow = true;

                _dataSourceForListView = new GenericMemoryMappedArray<ListViewRowEntry>(1024,
                    Dorrero.InsightII.Utilities.GlobalConstants.GetFileCreationDirectory("MemoryMappedFiles"));
                _dataSourceForListView.AutoGrow = true;

                //Find event data
                List<byte[]> listEventData = _fieldDataProvider.GetFieldData(_eventLogModel.DataLogEntry.ModuleID,
                    (ushort)FieldRefIDs.ActuatorTick);

                //Find the all the digital and analog fields per tick data
                List<byte[]> listFieldRefData = _fieldDataProvider.GetFieldData(_eventLogModel.DataLogEntry.ModuleID, 
                    (ushort)FieldRefIDs.Misc);

                _maxZeroBasedOffset = listEventData.Count - 1;

                //Find the all the digital fields per tick data by mapping
                //the field id to the event data
                Dictionary<ushort, List<byte[]>> fieldID_ListEventDataMap 
                    = CreateFieldIdEventDataMap(listFieldRefData);

                //Find the all analog fields per tick data. The analog fields are always
                //considered to be located in the event data logger and under the same
                //comma separated record.
                List<List<int>> listAnalogData = GetListAnalogData(listFieldRefData.Count);

                uint prevTickValue = 0;
                isValidTimeStamp = true;
                // Reads row 0 before the loop, so an empty ActuatorTick list throws here. That
                // exception is neither of the two caught below, so it reaches ConstructView's
                // catch-all.
                _firstProcessedTimeStamp = GetTimeStamp(
                    CustomBitConverter.ToUInt32(listEventData[0], 0));

                //Loop through the event data one row at a time.
                //---------------------------------------------
                for (int eventIndex = 0; eventIndex < listEventData.Count; eventIndex++)
                {
                    //The actuator tick value contained in the event data loggers is always a 4 byte byte[]
                    //and so the byte[] can always be converted to a UInt32.
                    uint tickValue = CustomBitConverter.ToUInt32(listEventData[eventIndex], 0);

                    //Eliminate duplicate rows occurring if the event data logger is not handled properly or if the 
                    //event data logger's memory capacity becomes full.
                    if (tickValue >= prevTickValue)
                    {
                        EventDataEntry eventEntry = CreateEventDataEntry(
                            listFieldRefData, fieldID_ListEventDataMap, listAnalogData, eventIndex, tickValue);

                        //Determine the digital fields to be displayed.
                        Dictionary<ushort, List<int>> fieldID_BitsToShow_Map =
                            new Dictionary<ushort, List<int>>();

                        foreach (KeyValuePair<ushort, List<byte[]>> fieldID_ListEventData_Pair
                            in fieldID_ListEventDataMap)
                        {
                            List<int> listBitsToDisplay = null;
                            //Depending on whether to either show all current active bits or only those 
                            //that transition from 0 -> 1
                            if (ShowActiveStatus || eventIndex == 0)
                            {
                                listBitsToDisplay = eventEntry.GetHighStateBits(true,
                                    _eventLogMetaData, fieldID_ListEventData_Pair.Key);
                            }
                            else
                            {
                                // Change-only mode compares against the last accepted entry, not
                                // the previous raw row, so skipped rows do not count as a previous
                                // state.
                                EventDataEntry previousEventEntry =
                                    _validTickCounter > 0 ? _dataSourceEvents[_validTickCounter - 1] : new EventDataEntry();
                                listBitsToDisplay = eventEntry.GetChangedStateBits(
                                    fieldID_ListEventData_Pair.Key, previousEventEntry, _eventLogModel);
                            }
                            fieldID_BitsToShow_Map.Add(fieldID_ListEventData_Pair.Key, listBitsToDisplay);
                        }

                        //Add the event entry to the memory mapped data structure. Also store the validity
                        //of the timestamp.
                        isValidTimeStamp = IsValidTimeStamp(fieldID_BitsToShow_Map, eventEntry);
                        eventEntry.IsValidTimeStamp = isValidTimeStamp;
                        _dataSourceEvents[_validTickCounter] = eventEntry;

                        //Create all the entries for the list view.
                        //There is no need to maintain all the 64 bits for each event, so the following code 
                        //simply maintains an entry for each event that is to be displayed.
                        //So the number of entries may be greater than the size of the main data structure
                        //for e.g. if there are 3 events of 10 being displayed in the listview for a particular
                        //field ID in a tick, then 10 entries are in the main data structure while 3 entries 
                        //pertaining to that same tick are in the _dataSourceForListView structure.
                        foreach (KeyValuePair<ushort, List<int>> fieldID_BitsToShow_Pair
                            in fieldID_BitsToShow_Map)
                        {
                            foreach (int eventBit in fieldID_BitsToShow_Pair.Value)
                            {
                                bool value = eventEntry.GetBitValue(fieldID_BitsToShow_Pair.Key, eventBit);
                                _dataSourceForListView[_listViewDataSourceLength++] =
                                    CreateListViewRowEntry(eventEntry, eventBit, eventEntry.TimeStamp,
                                    fieldID_BitsToShow_Pair.Key, value);
                            }
                        }

                        // An invalid tick marks every entry and list row from the start of the
                        // current run back to the previous invalid tick as invalid too. The
                        // current entry and its rows are already flagged by the assignment above.
                        if (!isValidTimeStamp)
                        {
                            _incorrectTimeStampStart = GetTimeStamp(tickValue);

                            UpdateInvalidTimeStampFlag(
                                _validTickCounter,
                                _listViewDataSourceLength,
                                invalidTimeStampEventEntryStart,
                                invalidTimeStampListRowEntryStart);

                            // The next run starts after this entry. The list view start is the
                            // current row count, since this tick's rows have already been
                            // appended.
                            invalidTimeStampEventEntryStart = _validTickCounter + 1;
                            invalidTimeStampListRowEntryStart = _listViewDataSourceLength;
                        }

                        _validTickCounter++;
                        prevTickValue = tickValue;
                        //All the required single information from an event row has been read and set so reset the flag to true
                        isValidTimeStamp = true;
                    }
                }
                // Uses the last accepted tick. prevTickValue is still 0 if no row was accepted.
                _lastProcessedTimeStamp = GetTimeStamp(prevTickValue);
                _eventDataEntryLength = _validTickCounter;
            }
            catch (DataLogModuleNotFoundException dataLoggerModuleNotFoundException)
            {
                string failureMessage = string.Format(CommonAppResources.DATA_LOG_MODULE_NOT_FOUND,
                    dataLoggerModuleNotFoundException.ModuleID);
                Dorrero.InsightII.Utilities.LogWriter.Write(Dorrero.InsightII.Utilities.LogWriter.Level.LevelWorkflow,
                    failureMessage);
                throw new DataLogPlotNotPossibleException(failureMessage, DataLogType);
            }
            catch (DataLoggerFieldNotFoundException dataLoggerFieldNotFoundException)
            {
                string failureMessage = string.Format(CommonAppResources.DATA_LOG_FIELD_NOT_FOUND,
                    dataLoggerFieldNotFoundException.FieldID, dataLoggerFieldNotFoundException.ModuleID);
                Dorrero.InsightII.Utilities.LogWriter.Write(Dorrero.InsightII.Utilities.LogWriter.Level.LevelWorkflow,
                    failureMessage);
                throw new DataLogPlotNotPossibleException(failureMessage, DataLogType);
            }
        }

        //Creates the event data entry from the speicified arguments.
        private EventDataEntry CreateEventDataEntry(
            List<byte[]> listEventData,
            Dictionary<ushort, List<byte[]>> fieldID_ListEventDataMap,
            List<List<int>> listAnalogData,
            int tickIndex,
            uint tickValue)
        {
            ulong actuatorWord = 0;
            // Words of exactly 4 bytes are read as UInt32. Any other length is read as UInt64, so
            // it must hold at least 8 bytes.
            if (listEventData[tickIndex].Length == 4)
            {
                actuatorWord = CustomBitConverter.ToUInt32(listEventData[tickIndex], 0);
            }
            else
            {
                actuatorWord = CustomBitConverter.ToUInt64(listEventData[tickIndex], 0);
            }

            Dictionary<ushort, ulong> eventWordsMap = new Dictionary<ushort, ulong>();
            foreach (KeyValuePair<ushort, List<byte[]>> fieldID_ListEventData_Pair in fieldID_ListEventDataMap)
            {
                if (fieldID_ListEventData_Pair.Value[tickIndex].Length == 4)
                {
                    eventWordsMap.Add(fieldID_ListEventData_Pair.Key,
                        CustomBitConverter.ToUInt32(fieldID_ListEventData_Pair.Value[tickIndex], 0));
                }
                else
                {
                    eventWordsMap.Add(fieldID_ListEventData_Pair.Key,
                        CustomBitConverter.ToUInt64(fieldID_ListEventData_Pair.Value[tickIndex], 0));
                }
            }

            List<double> listScaledAnalogEvents = new List<double>();
            // At most six analog values are kept, to match the six analog fields of
            // EventDataEntry. Missing ones become 0 through GetValueAtIndex.
            for (int analog_index = 0; analog_index < listAnalogData.Count() && analog_index < 6; 
                analog_index++)
            {
                listScaledAnalogEvents.Add(
                    ScaleAnalogField(_eventLogMetaData.AnalogEventDefinitionMap[analog_index],
                     listAnalogData[analog_index][tickIndex]));
            }

            EventDataEntry eventValues = new EventDataEntry(
                          _validTickCounter,
                          GetTimeStamp(tickValue),
                          tickValue,
                          actuatorWord,
                          eventWordsMap,
                          GetValueAtIndex(listScaledAnalogEvents, 0),
                          GetValueAtIndex(listScaledAnalogEvents, 1),
                          GetValueAtIndex(listScaledAnalogEvents, 2),
                          GetValueAtIndex(listScaledAnalogEvents, 3),
                          GetValueAtIndex(listScaledAnalogEvents, 4),
                          GetValueAtIndex(listScaledAnalogEvents, 5));
            return eventValues;
        }

        private Dictionary<ushort, List<byte[]>> CreateFieldIdEventDataMap(List<byte[]> listEventData)
        {            

            //Create a map between Field ID and per tick values of the MISC field
            //The MISC field ID is 7.
            Dictionary<ushort, List<byte[]>> fieldID_ListEventData_Map = new Dictionary<ushort, List<byte[]>>();
            
            if (_eventLogModel.AvailableDigitalFieldRefIDs != null)
            {
                foreach (ushort field_id in _eventLogModel.AvailableDigitalFieldRefIDs)
                {
                    //Find per tick values of a particular field 
                    List<byte[]> listFieldData = _fieldDataProvider.GetFieldData(_eventLogModel.DataLogEntry.ModuleID, field_id);

                    //Check if the number of rows of the specified field is not equal to 
                    //the number of rows of the event data.
                    if (listFieldData.Count != listEventData.Count)
                    {
                        string err = string.Format(CommonAppResources.DIGITAL_FIELD_COUNT_MISMATCH, field_id);
                        throw new DataLogPlotNotPossibleException(err, DataLogType);
                    }

                    //add it to the map
                    fieldID_ListEventData_Map.Add(field_id, listFieldData);
                }
            }
            
            // Field 7 is always present. If the configured digital fields do not include it, the
            // rows passed in, which are the Misc data, are used as its per-tick words.
            if (!fieldID_ListEventData_Map.ContainsKey(7))
            {
                fieldID_ListEventData_Map.Add(7, listEventData);
            }

            return fieldID_ListEventData_Map;
        }

        //Inspect the timestamp for validity logic.
        //<validity_column_verification_bit_index> is a format specifier that refers to
        //HighStateBit number as specified and a particular event logger.
        //A value of 1 in this bit indicates an invalid time stamp (due to DST shift).
        //If the <validity_column_verification_bit_index> is not specified for a particular event logger, 
        //the this method will return true always.
        private bool IsValidTimeStamp(Dictionary<ushort, List<int>> fieldID_BitsToShow_Map, EventDataEntry eventEntry)
        {
           
                  bool isValid = true;

                  ushort fieldid = (ushort)_eventLogModel.IncorrectTimestampFieldID;
                  short bitid = _eventLogModel.IncorrectTimestampBitIndex;

                // The field isValidTimeStamp is always true at this point, because the loop resets
                // it after every row. The bit counts only if it is among the bits selected for
                // display and is also set in the entry.
                if (_eventLogModel.IsIncorrectTimestampBitIndexSpecified && isValidTimeStamp)
                {
                    if (_eventLogModel.IsIncorrectTimestampFieldIDSpecified && fieldID_BitsToShow_Map.ContainsKey(fieldid))
                    {
                        if (fieldID_BitsToShow_Map[fieldid].Contains(bitid))
                        {
                            
                            bool temp=eventEntry.GetBitValue(fieldid,bitid);
                            if (temp==true)
                                isValid = false;
                        }
                    }
                    else
                    {
                        // With no field ID specified, the bit is looked up in the Misc field,
                        // which CreateFieldIdEventDataMap always adds under key 7.
                        if (fieldID_BitsToShow_Map[(ushort)FieldRefIDs.Misc].Contains(bitid))
                        {
                            
                            bool temp=eventEntry.GetBitValue((ushort)FieldRefIDs.Misc,bitid);
                            if (temp==true)
                                isValid = false;
                        }
                    }
                }
                return isValid;
            
        }

        //Once we determine that a particular timestamp is invalid, the contiguous "bad" timestamps are 
        //marked as invalid. This method is called once any contiguous invalid timestamps are detected.
        private void UpdateInvalidTimeStampFlag(int tickCounter, int listViewCounter,
            int invalidEventEntryCount, int invalidListRowEntryCount)
        {
            for (int eventEntryIndex = invalidEventEntryCount; eventEntryIndex < tickCounter; eventEntryIndex++)
            {
                if (_dataSourceEvents[eventEntryIndex].IsValidTimeStamp == true)
                {
                    EventDataEntry temp = _dataSourceEvents[eventEntryIndex];
                    temp.IsValidTimeStamp = false;
                    _dataSourceEvents[eventEntryIndex] = temp;
                }
            }

            for (int listViewEntryIndex = invalidListRowEntryCount; listViewEntryIndex < listViewCounter; listViewEntryIndex++)
            {
                if (_dataSourceForListView[listViewEntryIndex].IsValidTimeStamp == true)
                {
                    ListViewRowEntry temp = _dataSourceForListView[listViewEntryIndex];
                    temp.IsValidTimeStamp = false;
                    _dataSourceForListView[listViewEntryIndex] = temp;
                }
            }
        }

        private List<List<int>> GetListAnalogData(int eventDataEntryLength)
        {
            //Create a List of 6 Lists of raw analog data.
            List<List<int>> listAnalogData = new List<List<int>>();
            List<List<byte[]>> listAnalogDataRaw = new List<List<byte[]>>();
            for (int analog_index = 0;
                analog_index < 6 && analog_index < DefinedAnalogEvents.Count;
                analog_index++)
            {
                //It is an assumption that the analog fields will be present in the same data logger entry
                //as the digital fields (i.e FieldRefIDs.Misc).
                listAnalogDataRaw.Add(_fieldDataProvider.GetFieldData(
                    _eventLogModel.DataLogEntry.ModuleID, 
                    DefinedAnalogEvents[analog_index].FieldReferenceID));

                // A null result is checked only after it has been added to the raw list. A count
                // mismatch with the Misc row count also aborts the view.
                if (listAnalogDataRaw[analog_index] == null)
                {
                    string failureMessage = string.Format(CommonAppResources.ANALOG_FIELD_DATA_MISSING,
                        DefinedAnalogEvents[analog_index].FieldReferenceID);
                    throw new DataLogPlotNotPossibleException(failureMessage, DataLogType);
                }

                if (listAnalogDataRaw[analog_index].Count != eventDataEntryLength)
                {
                    string failureMessage = string.Format(CommonAppResources.ANALOG_FIELD_COUNT_MISMATCH,
                        DefinedAnalogEvents[analog_index].FieldReferenceID);
                    throw new DataLogPlotNotPossibleException(failureMessage, DataLogType);
                }

                listAnalogData.Add(GetIntegerData(listAnalogDataRaw[analog_index]));
                _eventLogMetaData.IsAnalogFieldDefined[analog_index] = true;
            }

            return listAnalogData;
        }

        private double GetValueAtIndex(List<double> values, int index)
        {
            if (values.Count > index)
            {
                return values[index];
            }

            return 0;
        }

        public ListViewRowEntry CreateListViewRowEntry(
           EventDataEntry event_data,
           int bit_set,
           System.DateTime datetimestamp,
           ushort field_id,
           bool value)
        {              
            ListViewRowEntry listview_entry = new ListViewRowEntry
            {
                AnalogField1 = event_data.AnalogField1,
                AnalogField2 = event_data.AnalogField2,
                AnalogField3 = event_data.AnalogField3,
                AnalogField4 = event_data.AnalogField4,
                AnalogField5 = event_data.AnalogField5,
                AnalogField6 = event_data.AnalogField6,
                EventBitID = bit_set,
                TickTimeStamp = datetimestamp,
                ZeroBasedTickIndex = _validTickCounter,
                IsValidTimeStamp = event_data.IsValidTimeStamp,
                FieldID = field_id,
                EventValue = value,
                EventTickValue = event_data.TickValue
            };

            return listview_entry;
        }

        private double ScaleAnalogField(AnalogEvent analogEventDefinition, int rawAnalogFieldValue)
        {
            double scaledAnalogFieldValue = Convert.ToDouble(rawAnalogFieldValue);

            if(analogEventDefinition.AdditionalScalingInformation != null)
            {
                // Scaling is done in float and then rounded. For example, raw 123 with factor 0.1
                // and 1 decimal place gives 12.3.
                float result = rawAnalogFieldValue * analogEventDefinition.AdditionalScalingInformation.ScalingFactor;
                scaledAnalogFieldValue = Math.Round(
                    Convert.ToDouble(result),
                    analogEventDefinition.AdditionalScalingInformation.NumberOfDecimalPlaces);
            }

            return scaledAnalogFieldValue;
        }

        //Converts the list of byte[] (each byte array representing an
        //integer quantity of lengh 1, 2 or 4) into a list of 
        //integer values.
        private List<int> GetIntegerData(List<byte[]> rawData)
        {
            List<int> integerData = new List<int>();

            ByteArrayLengthIndicator byteArrayLengthIndicator
                = ByteArrayLengthIndicator.Integer;
            
            //Check what type of byte[] that each row contains.
            if (rawData[0].Length == 1)
            {
                byteArrayLengthIndicator = ByteArrayLengthIndicator.Byte;
            }
            else if (rawData[0].Length == 2)
            {
                byteArrayLengthIndicator = ByteArrayLengthIndicator.Short;
            }
            else if (rawData[0].Length == 4)
            {
                byteArrayLengthIndicator = ByteArrayLengthIndicator.Integer;
            }
            else
            {
                throw new DataLogPlotNotPossibleException(
                    string.Format("Length : {0} for the integer type field is invalid. " +
                    "The only valid values are 1, 2 and 4."
                    , rawData[0].Length), DataLoggerType.EventLog);
            }

            //Iterate through the list and convert each element into an integer data type.
            foreach (byte[] rawAnalogData in rawData)
            {
                // One byte is read unsigned (0..255). Two and four bytes are read as signed
                // values.
                int analogValue = 0;
                switch (byteArrayLengthIndicator)
                {
                    case ByteArrayLengthIndicator.Byte:
                        analogValue = rawAnalogData[0];
                        break;
                    case ByteArrayLengthIndicator.Short:
                        analogValue = CustomBitConverter.ToInt16(rawAnalogData, 0);
                        break;
                    case ByteArrayLengthIndicator.Integer:
                        analogValue = CustomBitConverter.ToInt32(rawAnalogData, 0);
                        break;
                }

                integerData.Add(analogValue);
            }

            return integerData;
        }

        private void NotifyAllViews(bool updateForward, IEventLogView notifyingViewIfAny)
        {
            //Notify all the views of the change. The control that has raised the
            //the notification will not be notified so as to avoid stackoverflow.
            foreach (IEventLogView eventLogView in _listEventLogViews)
            {
                if (notifyingViewIfAny == null)
                {
                    eventLogView.UpdateView(updateForward);
                }
                else if (!eventLogView.Equals(notifyingViewIfAny))
                {
                    eventLogView.UpdateView(updateForward);
                }
            }
        }

        private DateTime GetTimeStamp(uint actuatorTick)
        {
            // Tick difference is unsigned, so the subtraction wraps if the tick passed in is above
            // DeviceTickTime. Each tick counts as 250 ms, so a tick 40 below DeviceTickTime gives
            // 10 000 ms, and the timestamp is MachineTime minus 10 seconds.
            uint difference = _fieldDataProvider.DeviceTickTime - actuatorTick;
            double stime = difference * 250d;
            DateTime result = _fieldDataProvider.MachineTime.Subtract(TimeSpan.FromMilliseconds(stime));
            return result;
        }

        private void ZoomTrackBar_EditValueChanged(object sender, EventArgs e)
        {
            //Lock the section so that both the trackbar as well as other controls do
            //not interfer with each other.
            bool isUpdateForward = true;
            int newZeroBasedTickValue;
            lock (_syncRoot)
            {
                isUpdateForward = true;

                //Get the newly selected value and update all views.
                newZeroBasedTickValue = ztrckMain.Value;
                // Direction is only forward when the index grows. Setting the same index counts as
                // backward.
                isUpdateForward = (newZeroBasedTickValue > CurrentZeroBasedIndex);
                CurrentZeroBasedIndex = newZeroBasedTickValue;
                UpdateTickLabels(CurrentZeroBasedIndex);

                NotifyAllViews(isUpdateForward, null);
            }
        }

        private void UpdateTickLabels(int zeroBasedIndexToUpdate)
        {
            EventDataEntry eventEntry = _dataSourceEvents[zeroBasedIndexToUpdate];
            txtCurrRecord.Text = (zeroBasedIndexToUpdate + 1).ToString();

            DateTime timestamp = eventEntry.TimeStamp;
            txtEventDate.Text = timestamp.ToString("dd/MM/yyyy", 
                Dorrero.InsightII.Utilities.GlobalConstants.FORMAT_PROVIDER_EN_US);
            txtEventTime.Text = timestamp.ToString("HH:mm:ss.fff",
                Dorrero.InsightII.Utilities.GlobalConstants.FORMAT_PROVIDER_EN_US);

        if (!eventEntry.IsValidTimeStamp)
            {
                txtEventTime.ForeColor = Color.Red;
                txtEventDate.ForeColor = Color.Red;
                invalidTimestampWarning.Text = CommonAppResources.WARNING_INVALID_POSSIBLE_TIMESTAP;
            }
            else
            {
                txtEventTime.ForeColor = Color.Black;
                txtEventDate.ForeColor = Color.Black;
                invalidTimestampWarning.Text = string.Empty;
            }
        }

        private void EventLogHost_Disposed(object sender, EventArgs e)
        {
            // The memory-mapped arrays are only created by ConstructView. If the control is
            // disposed before that, these references are still null.
            _dataSourceForListView.Dispose();
            _dataSourceEvents.Dispose();
        }

        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            PrintToGraphics(e.Graphics, e.MarginBounds);
        }

        private void PrintPreviewDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The snapshot is released only when the preview closes, so it must stay alive while
            // the preview prints.
            if (_tempBitMap != null)
            {
                _tempBitMap.Dispose();
            }
        }

        public void UpdateView()
        {
            // Reflects the field isValidTimeStamp, which the build loop leaves true, not the
            // validity of the current entry.
            if (isValidTimeStamp == true)
            {
                txtEventTime.ForeColor = Color.Black;
                txtEventDate.ForeColor = Color.Black;
                invalidTimestampWarning.Text = string.Empty;
            }
            else
            {
                txtEventTime.ForeColor = Color.Red;
                txtEventDate.ForeColor = Color.Red;
                invalidTimestampWarning.Text = CommonAppResources.WARNING_INVALID_POSSIBLE_TIMESTAP;
            }
        }

        public EventDataEntry GetEventEntry(int zeroBasedTickIndex)
        {
            //Retreive from memory mapped structure and return.
            EventDataEntry eventEntry;
            lock (_syncRoot)
            {
                eventEntry = _dataSourceEvents[zeroBasedTickIndex];
            }
            return eventEntry;
        }

        public EventDataEntry GetEventEntry(
            DigitalEvent digitalEvent,
            bool isSearchForNextEntry,
            int lastSearchIndex)
        {
            //Since the next/previous event button is only enabled when current event entry is visible, 
            //the following check will pass and we don't need to plot it first.
            
            //The following statements do whats described above and then open up the data structure and 
            //retreive the evet entry.
            EventDataEntry eventEntry = _dataSourceEvents[CurrentZeroBasedIndex];
            bool isCurrentEventActuated = eventEntry.GetBitValue((ushort)digitalEvent.FieldID,
                digitalEvent.BitPosition);

            EventDataEntry findEventEntry;
            int incrementedIndex;
            lock (_syncRoot)
            {
                findEventEntry = EventDataEntry.Empty;
                incrementedIndex = (lastSearchIndex == -1)?
                    CurrentZeroBasedIndex:lastSearchIndex;

                if (isSearchForNextEntry)
                {
                    incrementedIndex = incrementedIndex + 1;
                    // The loop stops at the last stored entry.
                    for (; incrementedIndex < _eventDataEntryLength; incrementedIndex++)
                    {
                        EventDataEntry tempEventEntry = _dataSourceEvents[incrementedIndex];

                        // In change-only mode, when the current event is set, the next match is
                        // the first entry where the bit has dropped low. When the current event is
                        // not set, this block does nothing and the high-state test below decides.
                        if (!ShowActiveStatus)
                        {
                            if (isCurrentEventActuated)
                            {
                                if (!tempEventEntry.GetLowStateBits(false, 
                                    _eventLogMetaData, (ushort)digitalEvent.FieldID).Contains(
                                    digitalEvent.BitPosition))
                                {
                                    continue;
                                }
                                else
                                {
                                    findEventEntry = tempEventEntry;
                                    break;
                                }
                            }
                        }

                        //If this is not the case, then the search entry is the one that has the same
                        //state as the event being searched for.
                        if (tempEventEntry.GetHighStateBits(false, 
                            _eventLogMetaData, (ushort)digitalEvent.FieldID).Contains(
                            digitalEvent.BitPosition))
                        {
                            findEventEntry = tempEventEntry;
                            break;
                        }
                    }
                }
                else
                {
                    incrementedIndex = incrementedIndex - 1;
                    for (; incrementedIndex >= 0; incrementedIndex--)
                    {
                        EventDataEntry tempEventEntry = _dataSourceEvents[incrementedIndex];

                        if (!ShowActiveStatus)
                        {
                            bool contains_prevEvent = false;
                            if (isCurrentEventActuated)
                            {
                                contains_prevEvent = tempEventEntry.GetLowStateBits(false, 
                                    _eventLogMetaData, (ushort)digitalEvent.FieldID).Contains(
                                    digitalEvent.BitPosition);
                            }
                            else
                            {
                                contains_prevEvent = tempEventEntry.GetHighStateBits(false, 
                                    _eventLogMetaData, (ushort)digitalEvent.FieldID).Contains(
                                    digitalEvent.BitPosition);
                            }

                            // Going backwards, the search keeps moving through consecutive matches
                            // and stops at the first non-match after one was found. So it returns
                            // the earliest entry of the nearest matching run.
                            if (contains_prevEvent)
                            {
                                findEventEntry = tempEventEntry;
                                continue;
                            }
                            else if (findEventEntry != EventDataEntry.Empty)
                            {
                                break;
                            }
                        }
                        else
                        {
                            //If this is not the case, then the search entry is the one that has the same
                            //state as the event being searched for.
                            if (tempEventEntry.GetHighStateBits(false, 
                                _eventLogMetaData, (ushort)digitalEvent.FieldID).Contains(
                                digitalEvent.BitPosition))
                            {
                                findEventEntry = tempEventEntry;
                                break;
                            }
                        }
                    }
                }
            }
            // Returns EventDataEntry.Empty when no entry matches.
            return findEventEntry;
        }

        public void UpdateZeroBasedIndex(int newZeroBasedTickIndex, IEventLogView notifyingView)
        {
            //Lock the section so that both the trackbar as well as other controls do
            //not interfer with each other.
            bool isUpdateForward = false;
            lock (_syncRoot)
            {
                isUpdateForward = false;

                //Set the zooomtrackbar to newly specified event entry.
                ztrckMain.EditValueChanged -= ZoomTrackBar_EditValueChanged;
                ztrckMain.Value = newZeroBasedTickIndex;

                //Get the newly selected value and update all views.
                isUpdateForward = (newZeroBasedTickIndex > CurrentZeroBasedIndex);
                CurrentZeroBasedIndex = newZeroBasedTickIndex;
                UpdateTickLabels(CurrentZeroBasedIndex);
                
                ztrckMain.EditValueChanged += ZoomTrackBar_EditValueChanged;

                // The view that requested the change is not notified again, which avoids recursive
                // updates.
                NotifyAllViews(isUpdateForward, notifyingView);
            }
        }

        public GenericMemoryMappedArray<ListViewRowEntry> DataSourceForListView
        {
            get { return _dataSourceForListView; }
        }

        public int ListViewDataSourceLength
        {
            get { return _listViewDataSourceLength; }
        }

        public GenericMemoryMappedArray<EventDataEntry> DataSourceMain
        {
            get { return _dataSourceEvents; }
        }

        public int DataSourceMainLength
        {
            get { return _eventDataEntryLength; }
        }

        

        private void button1_Click(object sender, EventArgs e)
        {
            this.Print();
        }

        public void OnListviewFilterChange(bool resetTraceViewTracker)
        {
            // Rebuilds both arrays from scratch, which re-reads ShowActiveStatus, and then moves
            // every view to the last record.
            GenericMemoryMappedArray<EventDataEntry> oldDataSourceEvents = _dataSourceEvents;
            GenericMemoryMappedArray<ListViewRowEntry> oldDataSourceForListView = _dataSourceForListView;
            CreateMemoryMappedStructure();

            ztrckMain.Properties.Maximum = _validTickCounter - 1;
            foreach (IEventLogView eventLogView in _listEventLogViews)
            {
                UpdateZeroBasedIndex(_validTickCounter - 1, eventLogView);
            }
            ztrckMain.Value = CurrentZeroBasedIndex;

            // Reads without the lock, unlike GetEventEntry.
            EventDataEntry eventEntry = _dataSourceEvents[CurrentZeroBasedIndex];
            txtCurrRecord.Text = (eventEntry.ZeroBasedTickValue + 1).ToString();

            _listViewControl.HandleDisplayModeChange(_dataSourceForListView, _listViewDataSourceLength);
            _traceViewControl.HandleDisplayModeChange(resetTraceViewTracker);

            // The previous arrays are no longer referenced by any view.
            if (oldDataSourceForListView != null)
            {
                oldDataSourceForListView.Dispose();
            }
            if (oldDataSourceEvents != null)
            {
                oldDataSourceEvents.Dispose();
            }
        }
    }
}
