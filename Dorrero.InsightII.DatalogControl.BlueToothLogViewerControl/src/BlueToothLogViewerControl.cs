/*
 * Shows a device's Bluetooth connection log as a read-only grid and lets it be printed. The
 * constructor builds an empty four-column DataTable and a landscape print document. ConstructView
 * must run next: it takes the field data provider and module ID from the model, then ConstructLog
 * decodes one record per bonded device into four parallel lists, fills the table and binds it to
 * the grid. Record ticks are turned into wall-clock times against the provider's current device
 * tick and machine time. Printing either previews the document, whose pages draw a scaled snapshot
 * of the control, or returns a snapshot bitmap.
 */
namespace Dorrero.InsightII.DatalogControl.BlueToothLogViewerControl
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Text;
    using System.Windows.Forms;
    using Dorrero.InsightII.BaseDataLogControls;
    using Dorrero.InsightII.DataClient.Models.DataLoggers;
    using Dorrero.InsightII.Interfaces;
    using Dorrero.InsightII.Utilities;
    using Dorrero.Resources;

    /// <summary>
    /// The Bluetooth data log viewer control.
    /// </summary>
    public class BlueToothLogViewerControl : DataLogControl
    {
        /// <summary>
        /// Field IDs used as keys into the provider's field dictionary. The first holds the
        /// bonded-device count as a single entry; the next ten hold one record each for devices 0
        /// to 9, so at most ten rows can ever be shown.
        /// </summary>
        private const ushort NO_OF_BT_CONNECTIONS = 34;
        private const ushort BT_CONNECTION_LOG_0 = 35;
        private const ushort BT_CONNECTION_LOG_1 = 36;
        private const ushort BT_CONNECTION_LOG_2 = 37;
        private const ushort BT_CONNECTION_LOG_3 = 38;
        private const ushort BT_CONNECTION_LOG_4 = 39;
        private const ushort BT_CONNECTION_LOG_5 = 40;
        private const ushort BT_CONNECTION_LOG_6 = 41;
        private const ushort BT_CONNECTION_LOG_7 = 42;
        private const ushort BT_CONNECTION_LOG_8 = 43;
        private const ushort BT_CONNECTION_LOG_9 = 44;

        /// <summary>
        /// Byte offsets of the fields of one connection-log record: tick (4 bytes), MAC address (6
        /// bytes), privilege level (1 byte, a LoginLevel), then the device name in ASCII.
        /// </summary>
        private const ushort TICK_TIME_FIELDID = 0;
        private const ushort BT_MAC_ADDRESS_FIELDID = 4;
        private const ushort CONNECTION_MODE_FIELDID = 10;
        private const ushort BT_FRIENDLY_NAME_FIELDID = 11;

        /// <summary>
        /// These names are used both to create the table columns and to fill each row, so a renamed
        /// constant keeps the two in step.
        /// </summary>
        private const string TIME_COL_NAME = "Time";
        private const string BT_FRIENDLY_NAME_COL_NAME = "Bluetooth Device Name";
        private const string BT_MAC_ADDR_COL_NAME = "MAC Address";
        private const string PRIVILEGE_LEVEL_COL_NAME = "Privilege Level";

        private System.ComponentModel.IContainer components;
        private DataGridView _bluetoothLogControl;

        /// <summary>
        /// Source of the field data provider and the log entry; it is read only in ConstructView.
        /// </summary>
        private readonly BluetoothDataLoggerBaseModel _datalogViewerModel;
        private readonly PrintDocument _printDocument;
        private readonly PrintPreviewDialog _printPreviewDialog = new PrintPreviewDialog();
        private DataTable _bluetoothDataTable;

        /// <summary>
        /// Stays null until ConstructView runs; CalculateTicks and ConstructLog dereference it, so
        /// neither may be called before then.
        /// </summary>
        private IFieldDataProvider _fieldDataProvider;
        private ushort _intModuleID;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlueToothLogViewerControl"/> class.
        /// </summary>
        /// <param name="bluetoothDataLoggerBaseModel">
        /// Data Logger model.
        /// </param>
        public BlueToothLogViewerControl(BluetoothDataLoggerBaseModel bluetoothDataLoggerBaseModel)
            : base(bluetoothDataLoggerBaseModel)
        {
            // ApplyColorScheme must follow InitializeComponent, because it overwrites the styles
            // that the designer code has just assigned to the grid.
            InitializeComponent();
            ApplyColorScheme();

            _printDocument = new PrintDocument();
            _printDocument.DefaultPageSettings.Landscape = true;
            // Each page the document renders is drawn by PrintToGraphics through this handler.
            _printDocument.PrintPage += PrintDocument_PrintPage;

            _datalogViewerModel = bluetoothDataLoggerBaseModel;
            // The table lives as long as the control; ConstructLog clears and refills it instead
            // of creating a new one.
            _bluetoothDataTable = new DataTable();
            DataColumn dc = new DataColumn(TIME_COL_NAME, typeof(System.DateTime));
            _bluetoothDataTable.Columns.Add(dc);
            dc = new DataColumn(BT_FRIENDLY_NAME_COL_NAME, typeof(string));
            _bluetoothDataTable.Columns.Add(dc);
            dc = new DataColumn(BT_MAC_ADDR_COL_NAME, typeof(string));
            _bluetoothDataTable.Columns.Add(dc);
            dc = new DataColumn(PRIVILEGE_LEVEL_COL_NAME, typeof(string));
            _bluetoothDataTable.Columns.Add(dc);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this._bluetoothLogControl = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this._bluetoothLogControl)).BeginInit();
            this.SuspendLayout();
            // 
            // _bluetoothLogControl
            // 
            this._bluetoothLogControl.AllowUserToAddRows = false;
            this._bluetoothLogControl.AllowUserToDeleteRows = false;
            this._bluetoothLogControl.AllowUserToResizeColumns = false;
            this._bluetoothLogControl.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightSkyBlue;
            this._bluetoothLogControl.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this._bluetoothLogControl.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this._bluetoothLogControl.BackgroundColor = System.Drawing.Color.White;
            this._bluetoothLogControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.LightSkyBlue;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._bluetoothLogControl.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this._bluetoothLogControl.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._bluetoothLogControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bluetoothLogControl.EnableHeadersVisualStyles = false;
            this._bluetoothLogControl.Location = new System.Drawing.Point(20, 0);
            this._bluetoothLogControl.MultiSelect = false;
            this._bluetoothLogControl.Name = "_bluetoothLogControl";
            this._bluetoothLogControl.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._bluetoothLogControl.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this._bluetoothLogControl.RowHeadersVisible = false;
            this._bluetoothLogControl.RowHeadersWidth = 15;
            this._bluetoothLogControl.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
            this._bluetoothLogControl.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this._bluetoothLogControl.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._bluetoothLogControl.Size = new System.Drawing.Size(752, 391);
            this._bluetoothLogControl.TabIndex = 8;
            this._bluetoothLogControl.VirtualMode = true;
            // 
            // BlueToothLogViewerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._bluetoothLogControl);
            this.Name = "BlueToothLogViewerControl";
            this.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.Size = new System.Drawing.Size(792, 391);
            ((System.ComponentModel.ISupportInitialize)(this._bluetoothLogControl)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Counts back from the provider's current time: the record's age in device ticks, at 250
        /// ms per tick, is subtracted from the machine time. For example, with a current device
        /// tick of 1000 and a record tick of 960, the difference is 40 ticks, or 10,000 ms, so the
        /// result is 10 seconds before MachineTime.
        /// </summary>
        private DateTime CalculateTicks(uint iTickTime)
        {
            uint difference = _fieldDataProvider.DeviceTickTime - iTickTime;
            double timeDifference = (double)difference * 250; //250ms = 1 tick
            DateTime actualDateTime = _fieldDataProvider.MachineTime.Subtract(TimeSpan.FromMilliseconds(timeDifference));
            return actualDateTime;
        }

        /// <summary>
        /// Converts each entry's first four bytes to a tick and then to a time, keeping the input
        /// order.
        /// </summary>
        private List<DateTime> GetDateTimes(List<byte[]> Ticks)
        {
            List<DateTime> actualDateTimes = new List<DateTime>(Ticks.Count);
            foreach (byte[] value in Ticks)
            {
                actualDateTimes.Add(CalculateTicks(CustomBitConverter.ToUInt32(value, 0)));
            }

            return actualDateTimes;
        }

        /// <summary>
        /// Decodes each byte array whole as ASCII. Unlike the device-name decoding in ConstructLog,
        /// it does not trim trailing nulls or spaces.
        /// </summary>
        private List<string> GetString(List<byte[]> bytes)
        {
            List<string> values = new List<string>(bytes.Count);
            foreach (byte[] value in bytes)
            {
                string str = Encoding.ASCII.GetString(value);
                values.Add(str);
            }

            return values;
        }

        /// <summary>
        /// Gets the type of the data logger.
        /// </summary>
        /// <value>The type of the data log.</value>
        public override DataLoggerType DataLogType
        {
            get
            {
                return DataLoggerType.BlueToothLog;
            }
        }

        /// <summary>
        /// Constructs the UI.
        /// </summary>
        public override void ConstructView()
        {
            // The bare catch also catches the DataLogPlotNotPossibleException that ConstructLog
            // throws and replaces it with a generic creation-failed message, so the specific
            // module or field message only reaches the verbose log.
            try
            {
                _fieldDataProvider = _datalogViewerModel.FieldDataProvider;
                _intModuleID = _datalogViewerModel.DataLogEntry.ModuleID;

                ConstructLog();

                // After binding, every generated column is set to fill, so the columns share the
                // grid's width.
                foreach (DataGridViewColumn column in _bluetoothLogControl.Columns)
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
            }
            catch
            {
                string strMessage = string.Format(
                    CommonAppResources.DATALOG_VIEW_CREATION_FAILED,
                    _datalogViewerModel.DataLogEntry.DataLoggerDisplayName);
                LogWriter.Write(LogWriter.Level.Verbose, strMessage);
                throw new DataLogPlotNotPossibleException(strMessage, DataLogType);
            }
            finally
            {
                // The trace entry is written whether construction succeeds or fails.
                LogWriter.Write(LogWriter.Level.Verbose, "BlueToothLogViewerControl --> ConstructView()");
            }
        }

        /// <summary>
        /// Reads the count field, decodes up to that many connection records and shows them as
        /// rows.
        /// </summary>
        private void ConstructLog()
        {
            Dictionary<ushort, List<byte[]>> data;
            List<byte[]> noOfBonds;
            uint noOfBondedDevices;
            List<DateTime> connectionTimes;
            List<string> friendlyNames, macAdresses, privilegeLevels;

            try
            {
                data = _fieldDataProvider.GetFieldDataDictionary(_intModuleID);

                // The dictionary indexer throws KeyNotFoundException if the count field is absent;
                // that exception reaches ConstructView's catch.
                noOfBonds = data[NO_OF_BT_CONNECTIONS];

                // The count must arrive as exactly one entry. Otherwise nothing is cleared or
                // bound, and the grid keeps whatever it showed before.
                if ((noOfBonds != null) && (noOfBonds.Count == 1))
                {
                    noOfBondedDevices = CustomBitConverter.ToUInt32(noOfBonds[0], 0);
                    connectionTimes = new List<DateTime>();
                    friendlyNames = new List<string>();
                    macAdresses = new List<string>();
                    privilegeLevels = new List<string>();

                    // For i of 10 or more no case matches and items stays null, so the else branch
                    // stops the loop. A reported count of 12 yields 10 rows.
                    for (uint i = 0; i < noOfBondedDevices; i++)
                    {
                        List<byte[]> items = null;
                        switch (i)
                        {
                            case 0:
                                items = data[BT_CONNECTION_LOG_0];
                                break;
                            case 1:
                                items = data[BT_CONNECTION_LOG_1];
                                break;
                            case 2:
                                items = data[BT_CONNECTION_LOG_2];
                                break;
                            case 3:
                                items = data[BT_CONNECTION_LOG_3];
                                break;
                            case 4:
                                items = data[BT_CONNECTION_LOG_4];
                                break;
                            case 5:
                                items = data[BT_CONNECTION_LOG_5];
                                break;
                            case 6:
                                items = data[BT_CONNECTION_LOG_6];
                                break;
                            case 7:
                                items = data[BT_CONNECTION_LOG_7];
                                break;
                            case 8:
                                items = data[BT_CONNECTION_LOG_8];
                                break;
                            case 9:
                                items = data[BT_CONNECTION_LOG_9];
                                break;
                        }

                        // To ensure that we read only 1 field.
                        if ((items != null) && (items.Count == 1))
                        {
                            // A record needs at least 11 bytes: if it is shorter, the name decode
                            // below gets a negative length and throws ArgumentOutOfRangeException.
                            byte[] value = items[0];
                            connectionTimes.Add(CalculateTicks(CustomBitConverter.ToUInt32(value, TICK_TIME_FIELDID)));
                            // The name runs from offset 11 to the end of the record, and any
                            // trailing null or space padding is removed.
                            friendlyNames.Add(Encoding.ASCII.GetString(value, BT_FRIENDLY_NAME_FIELDID,
                                value.Length - BT_FRIENDLY_NAME_FIELDID).TrimEnd('\0', ' '));
                            // BitConverter gives hyphen-separated hex pairs, and the hyphens
                            // become colons; bytes 0A 1B 2C 3D 4E 5F become "0A:1B:2C:3D:4E:5F".
                            macAdresses.Add(BitConverter.ToString(value, BT_MAC_ADDRESS_FIELDID, 6).Replace('-', ':'));
                            // The single privilege byte is cast to LoginLevel, and the enum's
                            // description text is what the grid shows.
                            privilegeLevels.Add(EnumDescConverter.GetEnumDescription((LoginLevel)value[CONNECTION_MODE_FIELDID]));
                        }
                        else
                        {
                            // A missing or multi-entry record ends decoding. The count is cut to
                            // the number actually decoded, which keeps the row loop below within
                            // the length of the four lists.
                            noOfBondedDevices = i;
                            break;
                        }
                    }

                    // Clearing first makes a repeated call replace the rows instead of appending
                    // to them.
                    _bluetoothDataTable.Clear();
                    for (int i = 0; i < noOfBondedDevices; i++)
                    {
                        DataRow logRow = _bluetoothDataTable.NewRow();
                        logRow[TIME_COL_NAME] = connectionTimes[i];
                        logRow[BT_FRIENDLY_NAME_COL_NAME] = friendlyNames[i];
                        logRow[BT_MAC_ADDR_COL_NAME] = macAdresses[i];
                        logRow[PRIVILEGE_LEVEL_COL_NAME] = privilegeLevels[i];
                        _bluetoothDataTable.Rows.Add(logRow);
                    }

                    _bluetoothLogControl.DataSource = _bluetoothDataTable;
                    // Columns are first sized to their content and then switched to fill the
                    // remaining width.
                    _bluetoothLogControl.AutoResizeColumns();
                    _bluetoothLogControl.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                }
            }
            catch (DataLogModuleNotFoundException dataLogModuleNotFoundException)
            {
                string strMessage = string.Format(
                    CommonAppResources.DATA_LOG_MODULE_NOT_FOUND,
                    dataLogModuleNotFoundException.ModuleID);
                LogWriter.Write(LogWriter.Level.Verbose, strMessage);
                throw new DataLogPlotNotPossibleException(strMessage, DataLogType);
            }
            catch (DataLoggerFieldNotFoundException dataLoggerFieldNotFoundException)
            {
                string strMessage = string.Format(
                    CommonAppResources.DATA_LOG_FIELD_NOT_FOUND,
                    dataLoggerFieldNotFoundException.FieldID,
                    dataLoggerFieldNotFoundException.ModuleID);
                LogWriter.Write(LogWriter.Level.Verbose, strMessage);
                throw new DataLogPlotNotPossibleException(strMessage, DataLogType);
            }
        }

        /// <summary>
        /// Prints this instance.
        /// </summary>
        public override void Print()
        {
            // Only a preview dialog is shown; pages are rendered through the PrintPage handler
            // when the preview or a print from it asks for them.
            _printPreviewDialog.Document = _printDocument;
            _printPreviewDialog.UseAntiAlias = true;
            _printPreviewDialog.ShowDialog();
        }

        /// <summary>
        /// Gets the print image list.
        /// </summary>
        /// <param name="pageSettings">The page settings.</param>
        /// <returns>The list of <see cref="Bitmap"/> to be printed.</returns>
        public override Bitmap GetPrintableBitmap(PageSettings pageSettings)
        {
            // The pageSettings argument is not used: the snapshot always matches the control's
            // current size, and the caller receives the new bitmap.
            Bitmap bmp = new Bitmap(Width, Height);
            DrawToBitmap(bmp, ClientRectangle);
            return bmp;
        }

        /// <summary>
        /// Handles the PrintPage event of the printDocument control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Drawing.Printing.PrintPageEventArgs"/> instance containing the event data.</param>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            PrintToGraphics(e.Graphics, e.MarginBounds);
        }

        /// <summary>
        /// Prints to graphics.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="bounds">The bounds.</param>
        private void PrintToGraphics(Graphics graphics, Rectangle bounds)
        {
            // Scales a snapshot of the control into the margin size while keeping its aspect
            // ratio. For a 792×391 bitmap and 1000×700 margins, x2 is 0.792 and y2 is about 0.559.
            // Since x2 is not less than y2, the height becomes 391 / 0.792, which truncates to
            // 493, and the width stays 1000. The image is placed at the page origin; only the
            // width and height of the margins are used.
            Bitmap bmp = new Bitmap(Width, Height);
            DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height));
            Rectangle br = new Rectangle(0, 0, bounds.Width, bounds.Height);
            double x2 = (double)bmp.Width / (double)bounds.Width;
            double y2 = (double)bmp.Height / (double)bounds.Height;
            if (x2 < y2)
            {
                br.Width = (int)((x2 * br.Width) / y2);
            }
            else
            {
                br.Height = (int)((y2 * br.Height) / x2);
            }

            // In printing, the Display unit is one hundredth of an inch, the same unit as the
            // margin bounds.
            graphics.PageUnit = GraphicsUnit.Display;
            graphics.DrawImage(bmp, br);
        }

        /// <summary>
        /// Replaces the designer's alternating-row and column-header styles with the
        /// application-wide colours and font; the grid's other designer styles are left as they
        /// are.
        /// </summary>
        private void ApplyColorScheme()
        {
            DataGridViewCellStyle alternatingCellStyle = new DataGridViewCellStyle();
            alternatingCellStyle.BackColor = GlobalConstants.ROW_HEADER_PANEL_BACKCOLOR;
            DataGridViewCellStyle columnHeaderCellStyle = new DataGridViewCellStyle();
            columnHeaderCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            columnHeaderCellStyle.BackColor = GlobalConstants.CAT_BACKCOLOR;
            columnHeaderCellStyle.Font = GlobalConstants.CAT_FONT;
            columnHeaderCellStyle.ForeColor = Color.Black;
            columnHeaderCellStyle.SelectionBackColor = GlobalConstants.FOCUSED_ROW_BACKCOLOR;
            columnHeaderCellStyle.SelectionForeColor = GlobalConstants.FOCUSED_ROW_FORECOLOR;
            columnHeaderCellStyle.WrapMode = DataGridViewTriState.True;

            _bluetoothLogControl.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
            _bluetoothLogControl.ColumnHeadersDefaultCellStyle = columnHeaderCellStyle;
        }
    }
}
