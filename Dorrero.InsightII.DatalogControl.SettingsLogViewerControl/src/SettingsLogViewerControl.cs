/*
 * Builds a read-only grid of logged setting changes for one module and lets the user print it.
 * ConstructView takes the field data provider and module ID from the model, then ConstructLog
 * reads four parallel field lists (tick time, index ID, old value, new value). It matches each
 * settings entry's index ID against those lists and adds one DataTable row per match, then binds
 * the table to the grid created in the designer partial. Printing draws the whole control to a
 * bitmap and scales it into the page margins, shown through a preview dialog. Failures while
 * building the view are logged and rethrown as DataLogPlotNotPossibleException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Text;
using System.Drawing.Printing;

using Dorrero.InsightII.Interfaces;

using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.DataClient.Models.DataLoggers;
using Dorrero.InsightII.DataClient.Models.DataLoggers.SettingsLogViewer;


using Dorrero.Resources;

using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.BaseDataLogControls;

namespace Dorrero.InsightII.DatalogControl.SettingsLogViewerControl
{
    public partial class SettingsLogViewerControl : DataLogControl
    {
        #region Private Members
        // Used to convert the field id into /pre-converted duration time during data query
        private const UInt16 TICK_TIME_FIELDID = 30;
        private const UInt16 OBJECTID_FIELDID = 0;
        /// <summary>
        /// The lists returned for the tick, index, old-value and new-value field IDs are treated as
        /// parallel: position i in each describes the same logged change.
        /// </summary>
        private const UInt16 INDEXID_FIELDID = 33;
        private const UInt16 OLD_VALUE_FIELDID = 32;
        private const UInt16 NEW_VALUE_FIELDID = 31;

        /// <summary>
        /// These names serve both as the DataTable column names in the constructor and as the keys
        /// used when filling rows in ConstructLog. Once the table is bound, they are also the
        /// grid's header text.
        /// </summary>
        private const string TIME_COL_NAME = "Time";
        private const string PARAMETER_COL_NAME = "Parameter";
        private const string OLD_VALUE_COL_NAME = "Before Value";
        private const string NEW_VALUE_COL_NAME = "After Value";
        
        /// <summary>
        /// A single preview dialog is reused by every Print call.
        /// </summary>
        private PrintPreviewDialog _printPreviewDialog = new PrintPreviewDialog();
        /// <summary>
        /// Set in the constructor; it supplies the field data provider, the module ID and the list
        /// of settings entries to show.
        /// </summary>
        private SettingsDataLoggerBaseModel _datalogViewerModel;
        /// <summary>
        /// Emptied and refilled by each ConstructLog call, then bound as the grid's DataSource.
        /// </summary>
        private DataTable _SettingDataTable;
        private PrintDocument _printDocument;

        /// <summary>
        /// Both of these fields are set by ConstructView just before ConstructLog runs.
        /// ConstructLog and CalculateTicks read them, so calling either one before ConstructView
        /// hits a null provider.
        /// </summary>
        private IFieldDataProvider _fieldDataProvider;
        private UInt16 _intModuleID;

        #endregion

        #region ctors

        /// <summary>
        /// InitializeComponent must run first, because ApplyColorScheme and the table binding work
        /// on the grid it creates. The table gets four columns: Time as DateTime, and Parameter,
        /// Before Value and After Value as strings.
        /// </summary>
        public SettingsLogViewerControl( SettingsDataLoggerBaseModel SettingDataLoggerBaseModel )
            : base(SettingDataLoggerBaseModel as DataLoggerBaseModel)
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            // Replaces the alternating-row and header styles that the designer assigned.
            ApplyColorScheme();

            //Print device related initialization
            _printDocument = new PrintDocument();
            // Pages print in landscape, and each page is drawn by PrintDocument_PrintPage.
            _printDocument.DefaultPageSettings.Landscape = true;
            _printDocument.PrintPage += new PrintPageEventHandler(PrintDocument_PrintPage);

            _datalogViewerModel = SettingDataLoggerBaseModel;

            _SettingDataTable = new DataTable();

            // The order in which columns are added here is the column order the bound grid shows.
            DataColumn col = new DataColumn(TIME_COL_NAME, typeof(DateTime));
            _SettingDataTable.Columns.Add(col);
            col = new DataColumn(PARAMETER_COL_NAME, typeof(string));
            _SettingDataTable.Columns.Add(col);
            col = new DataColumn(OLD_VALUE_COL_NAME, typeof(string));
            _SettingDataTable.Columns.Add(col);
            col = new DataColumn(NEW_VALUE_COL_NAME ,typeof(string ));
            _SettingDataTable.Columns.Add(col);
        }

        #endregion

        #region Public Properties

        override public DataLoggerType DataLogType
        {
            // Also passed as the type argument of every DataLogPlotNotPossibleException thrown
            // here.
            get { return DataLoggerType.Config; }
        }

        /// <summary>
        /// Assigns new style objects rather than editing the designer's ones, so every header
        /// property is re-set here. Any setting not given again falls back to its default.
        /// </summary>
        private void ApplyColorScheme()
        {
            DataGridViewCellStyle RowStyle = new DataGridViewCellStyle();
            RowStyle.BackColor = GlobalConstants.ROW_HEADER_PANEL_BACKCOLOR;

            DataGridViewCellStyle categoryStyle = new DataGridViewCellStyle();
            categoryStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            categoryStyle.BackColor = GlobalConstants.CAT_BACKCOLOR;
            categoryStyle.Font = GlobalConstants.CAT_FONT;
            categoryStyle.ForeColor = Color.Black;
            categoryStyle.SelectionBackColor = GlobalConstants.FOCUSED_ROW_BACKCOLOR;
            categoryStyle.SelectionForeColor = GlobalConstants.FOCUSED_ROW_FORECOLOR;
            categoryStyle.WrapMode = DataGridViewTriState.True;

            _SettingLogControl.AlternatingRowsDefaultCellStyle = RowStyle;
            _SettingLogControl.ColumnHeadersDefaultCellStyle = categoryStyle;
        }

        #endregion

        #region Method Overrides

        /// <summary>
        /// The outer try exists only so the finally block's log line is written whether
        /// construction succeeds or throws.
        /// </summary>
        public override void ConstructView()
        {
            try
            {
                try
                {
                    _fieldDataProvider = _datalogViewerModel.FieldDataProvider;
                    _intModuleID = _datalogViewerModel.DataLogEntry.ModuleID;

                    // ConstructLog must bind the table first, because the grid has no columns
                    // until its DataSource is set.
                    ConstructLog();

                    // Resize the columns to fill the width
                    foreach (DataGridViewColumn col in _SettingLogControl.Columns)
                    {
                        // Fill mode splits the grid width among the columns, and the designer has
                        // turned off user column resizing.
                        col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    }
                }
                catch
                {
                    // Any failure, including a DataLogPlotNotPossibleException already raised by
                    // ConstructLog, is wrapped again with this generic creation-failed message.
                    string strError = string.Format(CommonAppResources.DATALOG_VIEW_CREATION_FAILED, this._datalogViewerModel.DataLogEntry.DataLoggerDisplayName);
                    LogWriter.Write(LogWriter.Level.Error, strError);
                    throw new DataLogPlotNotPossibleException(strError, DataLogType);
                }
            }
            finally
            {
                // This line is written at Error level on every call, whether construction succeeds
                // or fails.
                LogWriter.Write(LogWriter.Level.Error, "SettingsLogViewerControl --> ConstructView()");
            }
        }

        public override void Print()
        {
            // The dialog is modal, and rendering happens through the document's PrintPage handler
            // while the preview builds its pages.
            _printPreviewDialog.Document = _printDocument;
            _printPreviewDialog.UseAntiAlias = true;
            _printPreviewDialog.ShowDialog();
        }

        public override Bitmap GetPrintableBitmap(PageSettings pageSettings)
        {            
            // Captures the control at its current on-screen size and client area, whatever page
            // settings are passed in.
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            this.DrawToBitmap(bmp, this.ClientRectangle);

            return bmp;
        }

        #endregion

        #region Private methods

        private void ConstructLog()
        {
            try
            {
                // Each provider call fetches one field's values for the module as a list of raw
                // byte arrays.
                List<byte[]> Ticks = _fieldDataProvider.GetFieldData(_intModuleID, TICK_TIME_FIELDID); // Retrieve Log Changed time Entries
                List<UInt16> IndexIDs = GetUshort(_fieldDataProvider.GetFieldData(_intModuleID, INDEXID_FIELDID)); // IndexIDs

                List<byte[]> lstOldPreValues = _fieldDataProvider.GetFieldData(_intModuleID, OLD_VALUE_FIELDID); // Preset Values
                List<byte[]> lstNewPreValues = _fieldDataProvider.GetFieldData(_intModuleID, NEW_VALUE_FIELDID); // Preset Values
                string strPreSetOldValue = string.Empty;
                string strPreSetNewValue = string.Empty;

                // Retrieve the indexes for the indexids passed in that match the ones we want from the datalogentry
                _SettingDataTable.Clear();
                foreach (SettingsEntry entry in _datalogViewerModel.SettingsEntries)
                {
                    //Added to get Preset Values
                    UInt16 intIndexID = entry.IndexReference.ID;
                    int intIndexLocation = -1;                    

                    // Index IDs that appear in the logged data get rows; the others are skipped
                    // and only logged as a message.
                    if (IndexIDs.Contains(intIndexID))
                    {
                        // Dev Note: This stops the control from crashing if a setting is being logged but we don't
                        // have a corresponding field so don't attempt to add it.
                        // Every logged change of the index gets its own row with its own values.
                        intIndexLocation = IndexIDs.IndexOf(intIndexID);
                        // Walks every position holding this index ID. For example, with IndexIDs
                        // [5, 7, 5] and entry ID 5, locations 0 and then 2 are visited. IndexOf(5,
                        // 3) then returns -1, so the loop ends after two rows.
                        while (intIndexLocation > -1)
                        {
                            // Resetting here means a type left undecoded (Boolean, Date, unknown,
                            // or a too-short value) gives empty strings rather than the previous
                            // row's values.
                            strPreSetOldValue = string.Empty;
                            strPreSetNewValue = string.Empty;
                            byte[] preOldvalue = lstOldPreValues[intIndexLocation];
                            byte[] preNewvalue = lstNewPreValues[intIndexLocation];

                            // Decodes only when both the old and new arrays hold at least as many
                            // bytes as the index's declared length. Otherwise the row is still
                            // added, with empty Before and After values.
                            if (entry.IndexReference.Length <= preOldvalue.Length &&
                                entry.IndexReference.Length <= preNewvalue.Length)
                            {
                                switch (entry.IndexReference.IndexDataType)
                                {
                                    case DataTypeDefinition.InsightBoolean:
                                        break;
                                    case DataTypeDefinition.InsightDate:
                                        break;
                                    case DataTypeDefinition.InsightField:
                                        // SetValue changes the shared IndexReference, so the old
                                        // value must be read before the new bytes are loaded.
                                        // After the loop the reference holds the last new value.
                                        entry.IndexReference.SetValue(preOldvalue);
                                        strPreSetOldValue = ((byte)entry.IndexReference.Value).ToString();
                                        entry.IndexReference.SetValue(preNewvalue);
                                        strPreSetNewValue = ((byte)entry.IndexReference.Value).ToString();
                                        break;
                                    case DataTypeDefinition.InsightInteger32:
                                        entry.IndexReference.SetValue(preOldvalue);
                                        strPreSetOldValue = ((Int32)entry.IndexReference.Value).ToString();
                                        entry.IndexReference.SetValue(preNewvalue);
                                        strPreSetNewValue = ((Int32)entry.IndexReference.Value).ToString();
                                        break;
                                    case DataTypeDefinition.InsightInteger16:
                                        entry.IndexReference.SetValue(preOldvalue);
                                        strPreSetOldValue = ((Int16)entry.IndexReference.Value).ToString();
                                        entry.IndexReference.SetValue(preNewvalue);
                                        strPreSetNewValue = ((Int16)entry.IndexReference.Value).ToString();
                                        break;
                                    case DataTypeDefinition.InsightMultiChar:
                                        entry.IndexReference.SetValue(preOldvalue);
                                        strPreSetOldValue = (string)entry.IndexReference.Value;
                                        entry.IndexReference.SetValue(preNewvalue);
                                        strPreSetNewValue = (string)entry.IndexReference.Value;
                                        break;
                                    case DataTypeDefinition.InsightOctet:
                                        // Octet values skip IndexReference and show only the first
                                        // byte of each array.
                                        strPreSetOldValue = preOldvalue[0].ToString();
                                        strPreSetNewValue = preNewvalue[0].ToString();
                                        break;
                                    case DataTypeDefinition.InsightUInteger32:
                                        entry.IndexReference.SetValue(preOldvalue);
                                        strPreSetOldValue = ((UInt32)entry.IndexReference.Value).ToString();
                                        entry.IndexReference.SetValue(preNewvalue);
                                        strPreSetNewValue = ((UInt32)entry.IndexReference.Value).ToString();
                                        break;
                                    case DataTypeDefinition.InsightUInteger16:
                                        entry.IndexReference.SetValue(preOldvalue);
                                        strPreSetOldValue = ((UInt16)entry.IndexReference.Value).ToString();
                                        entry.IndexReference.SetValue(preNewvalue);
                                        strPreSetNewValue = ((UInt16)entry.IndexReference.Value).ToString();
                                        break;
                                    default:
                                        break;
                                }
                            }

                            DataRow row = _SettingDataTable.NewRow();
                            row[PARAMETER_COL_NAME] = entry.EntryDisplayName;
                            // The tick list is indexed at the same position as the index ID. Its
                            // first four bytes are read as the device tick count and turned into a
                            // wall-clock time.
                            row[TIME_COL_NAME] = CalculateTicks(CustomBitConverter.ToUInt32(Ticks[intIndexLocation], 0));
                            row[OLD_VALUE_COL_NAME] = strPreSetOldValue;
                            row[NEW_VALUE_COL_NAME] = strPreSetNewValue;
                            _SettingDataTable.Rows.Add(row);
                            // The search restarts just past the current match, so each logged
                            // change produces exactly one row.
                            intIndexLocation = IndexIDs.IndexOf(intIndexID, intIndexLocation + 1);
                        }
                    }
                    else
                    {
                        LogWriter.Write(LogWriter.Level.Message, "Config Change data is not available for " + intIndexID + " index.");
                    }
                }
                // Bind the datasource
                _SettingLogControl.DataSource = _SettingDataTable;
            }
            catch (DataLogModuleNotFoundException ex)
            {
                // Provider lookup failures become DataLogPlotNotPossibleException with a specific
                // message, which ConstructView's catch then wraps again.
                string strError = string.Format(CommonAppResources.DATA_LOG_MODULE_NOT_FOUND, ex.ModuleID);
                LogWriter.Write(LogWriter.Level.Error, strError);
                throw new DataLogPlotNotPossibleException(strError, DataLogType);
            }
            catch (DataLoggerFieldNotFoundException ex)
            {
                string strError =string.Format(CommonAppResources.DATA_LOG_FIELD_NOT_FOUND, ex.FieldID, ex.ModuleID);
                LogWriter.Write(LogWriter.Level.Error, strError);
                throw new DataLogPlotNotPossibleException(strError, DataLogType);
            }
        }

        //
        //  Calculate the ticks
        //
        private DateTime CalculateTicks(uint iTickTime)
        {
            // Each device tick is 250 ms, and the entry time is counted back from the machine's
            // current time. For example, DeviceTickTime 1000 and an entry tick of 960 give a
            // difference of 40, which is 10,000 ms, so the result is MachineTime minus 10 seconds.
            uint DeviceTicksDiff = _fieldDataProvider.DeviceTickTime - iTickTime;
            double dblMilliSecondsSinceEntry = (double)DeviceTicksDiff * 250;
            DateTime realLogTime = _fieldDataProvider.MachineTime.Subtract(TimeSpan.FromMilliseconds(dblMilliSecondsSinceEntry));
            return realLogTime;
        }

        // convert byte[] to DateTime
        private List<DateTime> GetDateTimes(List<byte[]> Ticks)
        {            
            // Converts each tick array the same way ConstructLog does for a single row, keeping
            // the input order.
            List<DateTime> returnList = new List<DateTime>(Ticks.Count);
            foreach (byte[] tick in Ticks)
            {
                returnList.Add(CalculateTicks(CustomBitConverter.ToUInt32(tick, 0)));
            }
            return returnList;
        }

        /// <summary>
        /// Decodes each byte array as ASCII text, one string per array, in order.
        /// </summary>
        private List<string> GetString(List<byte[]> bytes)
        {
            List<string> returnList = new List<string>(bytes.Count);
            foreach (byte[] indexByteArray in bytes)
            {
                string data = Encoding.ASCII.GetString(indexByteArray);
                returnList.Add(data);
            }
            return returnList;
        }

        /// <summary>
        /// Only the first byte of each array becomes the ID. For example, [0x05, 0x01] gives 5, and
        /// later bytes are not read.
        /// </summary>
        private List<UInt16 > GetUshort(List<byte[]> bytes)
        {
            List<UInt16> returnList = new List<UInt16>(bytes.Count);
            foreach (byte[] indexByteArray in bytes)
            {
                UInt16 data = indexByteArray[0];
                returnList.Add(data);
            }
            return returnList;
        }

        private List<string> GetParameterNames(List<byte[]> lstObjectIDs, List<byte[]> lstIndexIDs)
        {
            List<string> returnList = new List<string>(lstObjectIDs.Count);
            return returnList;
        }

        #endregion

        #region Delegates and Event Handling
        /// <summary>
        /// HasMorePages is never set, so the document always prints as a single page.
        /// </summary>
        private void PrintDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            PrintToGraphics(e.Graphics, e.MarginBounds);
        }

        /// <summary>
        /// Renders the control to a bitmap and then shrinks one side of the target rectangle to
        /// keep the bitmap's aspect ratio. For example, a 792x391 bitmap and 1000x700 bounds give
        /// xRescaler 0.792 and yRescaler about 0.559. The else branch then sets the height to
        /// 0.559*700/0.792, which is 493, giving a 1000x493 image.
        /// </summary>
        private void PrintToGraphics(Graphics graphics, Rectangle bounds)
        {
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            this.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));

            // The rectangle starts at (0, 0) and takes only its size from the margin bounds, not
            // their position.
            Rectangle realLocations = new Rectangle(0, 0, bounds.Width, bounds.Height);

            double xRescaler = (double)bmp.Width / (double)bounds.Width;
            double yRescaler = (double)bmp.Height / (double)bounds.Height;

            if (xRescaler < yRescaler)
            {
                realLocations.Width = (int)(xRescaler * realLocations.Width / yRescaler);
            }
            else
            {
                realLocations.Height = (int)(yRescaler * realLocations.Height / xRescaler);
            }

            // Display units make the rectangle's sizes be read the way the printer's margin bounds
            // are measured, which is hundredths of an inch.
            graphics.PageUnit = GraphicsUnit.Display;
            graphics.DrawImage(bmp, realLocations);
        }

        #endregion
    }
}
