using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Dorrero.InsightII.BaseDataLogControls;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.DataClient.Models.DataLoggers;
using Dorrero.InsightII.DatalogControl.GenericLogViewerControl;
using Dorrero.InsightII.EventLogControls;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.InsightIIApp;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.Resources;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// Data-log viewers of the connected actuator as MainForm opens them from its tree (UIController,
    /// UIBuilder, EventLogControls and the three log viewer controls) and the event log commands of its
    /// menu (ExportCSV).
    /// </summary>
    [Collection("Devices")]
    public class DataLogViewerTests : IDisposable
    {
        private const string Section = "LOG_SECTION_MAIN";
        private readonly UIControllerSingleton _ui = UIControllerSingleton.Instance;
        private readonly string _root = "IQ3 " + Guid.NewGuid().ToString("N");
        private readonly string _csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
        private readonly ConfigurationHierarchy _hierarchy;

        public DataLogViewerTests()
        {
            Assert.NotNull(TestRig.AdfStore);
            RunAsProgram();
            _ui.GetUniqueActuatorTypes();
            UIControllerSingleton.DeviceManagement.SetCommunicationType(CommunicationType.Bluetooth);
            TestRig.Connect("IQ3");
            _hierarchy = _ui.OpenOnlineConfigurations(_root);
        }

        public void Dispose()
        {
            _ui.ClearOnlineConfigurations(_root);
            File.Delete(_csv);
        }

        [Fact]
        public void EachViewerOfTheAdfShowsTheActuatorsRecords()
        {
            DataLoggerSection section = _hierarchy.DataLoggerSections.Single();
            Assert.Equal(Section, section.ID);
            // The maintenance log (MiscData) has no viewer yet.
            Dictionary<string, Control> viewers = section.GetDefinedDataLoggerModels()
                .Where(m => m.DataLogEntry.LogType != DataLoggerType.MiscData).Select(m => m.DataLogEntry.DataLoggerID)
                .ToDictionary(id => id, id => _ui.GetOnlineDataLogControl(_root, Section, id));
            Assert.Equal(new[] { "EVT_LOG", "TORQUE_PROFILE_LOG", "SETTINGS_LOG", "BLUETOOTH_LOG" }, viewers.Keys);
            // Its model still finds each parameter group by the group's ADF ID.
            var misc = (MiscAndMaintenanceDataLoggerBaseModel)section.GetDefinedDataLoggerModels()
                .Single(m => m.DataLogEntry.LogType == DataLoggerType.MiscData);
            Assert.Equal("Service", misc.ParamGroups["MNT_GRP_SERVICE"].DisplayName);

            EventLogHost events = Assert.IsType<EventLogHost>(viewers["EVT_LOG"]);
            Assert.Equal(4, events.DataSourceMainLength);
            Assert.Equal("4", Find<TextBox>(events).Single(t => t.Name == "txtCurrRecord").Text);
            Assert.Equal(new[] { "1 Remote selected Set", "1 Valve moving Set", "2 Emergency shutdown Set", "2 Remote selected Set",
                "2 Valve moving Set", "3 Remote selected Set", "3 Close torque trip Set", "3 Motor thermostat trip Set",
                "4 Local selected Set", "4 Battery low Set" }, ListRows(events));
            // The trace view plots the first analog event and gives each of its eight rows a digital event
            // (the eighth row is the grid's new-row placeholder, which reads back empty here).
            Assert.True(Find<System.Windows.Forms.ListView>(events).Single(l => l.Name == "chkListAnalogTraces").Items[0].Checked);
            Assert.Equal(new[] { "Emergency shutdown", "Motor thermostat trip", "Remote selected", "Local selected", "Valve moving",
                "Close torque trip", "Open torque trip" },
                Find<DataGridView>(events).Single(g => g.Name == "dataGridView1").Rows.Cast<DataGridViewRow>().Take(7).Select(r => r.Cells[1].Value));

            Chart[] charts = Find<Chart>(viewers["TORQUE_PROFILE_LOG"]).ToArray();
            Chart torque = charts.Single(c => c.Titles[0].Text == "Torque against position");
            Assert.Equal(new[] { "Opening torque", "Closing torque" }, torque.Series.Select(s => s.Name));
            Assert.Equal(new[] { "0:20", "1:35", "2:50", "3:45", "4:30" }, torque.Series[0].Points.Select(p => p.XValue + ":" + p.YValues[0]));
            Series current = charts.Single(c => c.Titles[0].Text == "Current and temperature per start").Series["Peak current"];
            Assert.Equal(new[] { 1.2, 1.35, 1.5, 1.42, 1.28 }, current.Points.Select(p => Math.Round(p.YValues[0], 3)));

            DataTable settings = Table(viewers["SETTINGS_LOG"]);
            Assert.Equal(3, settings.Rows.Count);
            Assert.Equal(new object[] { "Close torque", "50", "60" }, settings.Rows[0].ItemArray.Skip(1));
            Assert.Equal(new object[] { "Open torque", "50", "70" }, settings.Rows[1].ItemArray.Skip(1));

            DataTable bluetooth = Table(viewers["BLUETOOTH_LOG"]);
            Assert.Equal(new[] { "Service PC", "Operator PDA" }, bluetooth.Rows.Cast<DataRow>().Select(r => r["Bluetooth Device Name"]));
            Assert.Equal("00:10:A0:11:22:33", bluetooth.Rows[0]["MAC Address"]);

            Assert.Same(events, _ui.GetOnlineDataLogControl(_root, Section, "EVT_LOG"));
            _ui.ClearOnlineConfigurations(_root);
            Assert.All(viewers.Values, v => Assert.True(v.IsDisposed));
        }

        [Fact]
        public void EachTorqueFieldKeepsItsOwnRecordsAgainstTheSharedXAxis()
        {
            GenericDataLoggerBaseModel model = (GenericDataLoggerBaseModel)((DataLogControl)_ui.GetOnlineDataLogControl(_root, Section, "TORQUE_PROFILE_LOG")).DataLoggerModel;
            // The closing torque (module 2, field 4) holds a sixth record the opening torque before it lacks.
            model.FieldDataProvider.GetFieldData(2, 4).Add(new byte[] { 30 });
            GenericLogViewerControl viewer = new GenericLogViewerControl(model);
            viewer.ConstructView();
            Chart torque = Find<Chart>(viewer).Single(c => c.Titles[0].Text == "Torque against position");
            Assert.Equal(new[] { "0:20", "1:35", "2:50", "3:45", "4:30" }, torque.Series[0].Points.Select(p => p.XValue + ":" + p.YValues[0]));
            Assert.Equal(new[] { "0:25", "1:40", "2:55", "3:50", "4:35", "5:30" }, torque.Series[1].Points.Select(p => p.XValue + ":" + p.YValues[0]));
            viewer.Dispose();
        }

        [Fact]
        public void AnOverflowBeforeAnyZoomRebuildsTheTorqueViewer()
        {
            GenericLogViewerControl viewer = (GenericLogViewerControl)_ui.GetOnlineDataLogControl(_root, Section, "TORQUE_PROFILE_LOG");
            List<string> messages = new List<string>();
            // Over-zooming throws OverflowException on the UI thread, which Application.ThreadException hands the
            // viewer; here no mouse-down has recorded a view yet.
            using (TestRig.AnswerMessageBoxes(messages))
            {
                typeof(GenericLogViewerControl).GetMethod("Application_ThreadException", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(viewer, new object[] { null, new ThreadExceptionEventArgs(new OverflowException()) });
            }
            Assert.Equal(new[] { CommonAppResources.ZOOM_LIMIT_REACHED }, messages);
            Chart torque = Find<Chart>(viewer).Single(c => c.Titles[0].Text == "Torque against position");
            Assert.Equal(new[] { "Opening torque", "Closing torque" }, torque.Series.Select(s => s.Name));
        }

        [Fact]
        public void TheTorqueViewerHandlesThreadExceptionsOnceUntilDisposed()
        {
            Control viewer = _ui.GetOnlineDataLogControl(_root, Section, "TORQUE_PROFILE_LOG");
            using (Form form = new Form())
            {
                // As MainForm's panel shows it: cleared and given the viewer again on each tree selection.
                form.Show();
                form.Controls.Add(viewer);
                form.Controls.Clear();
                form.Controls.Add(viewer);
                Assert.Equal(1, ThreadExceptionHandlers(viewer));
                viewer.Hide();
                Assert.Equal(0, ThreadExceptionHandlers(viewer));
                viewer.Show();
                Assert.Equal(1, ThreadExceptionHandlers(viewer));
            }
            Assert.True(viewer.IsDisposed);
            Assert.Equal(0, ThreadExceptionHandlers(viewer));
        }

        [Fact]
        public void TheZoomableAxisMenuSetsTheChartItWasOpenedOn()
        {
            using (Form form = new Form())
            {
                form.Controls.Add(_ui.GetOnlineDataLogControl(_root, Section, "TORQUE_PROFILE_LOG"));
                form.Show();
                Chart torque = Find<Chart>(form).Single(c => c.Titles[0].Text == "Torque against position");
                Chart starts = Find<Chart>(form).Single(c => c.Titles[0].Text == "Current and temperature per start");
                // A click on chart 1, then the menu asked for on chart 2 from the keyboard (WM_CONTEXTMENU, as Windows
                // sends it for the menu key), and "Secondary Y axis" chosen.
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(torque, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                System.Drawing.Point at = starts.PointToScreen(new System.Drawing.Point(10, 10));
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(starts, new object[] { Message.Create(starts.Handle, 0x7B, starts.Handle, (IntPtr)(at.X + (at.Y << 16))) });
                ToolStripMenuItem zoomable = (ToolStripMenuItem)starts.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Zoomable Y axis");
                zoomable.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Secondary Y axis").PerformClick();
                starts.ContextMenuStrip.Close();
                Assert.Equal(AxisType.Secondary, starts.ChartAreas[0].CursorY.AxisType);
                Assert.Equal(AxisType.Primary, torque.ChartAreas[0].CursorY.AxisType);
            }
        }

        [Fact]
        public void ChangedEventsModeListsEachSetAndClearOnce()
        {
            EventLogHost events = (EventLogHost)_ui.GetOnlineDataLogControl(_root, Section, "EVT_LOG");
            ExportCSV.SetListviewFilterMode(false, events);
            Assert.Equal(new[] { "1 Remote selected Set", "1 Valve moving Set", "2 Emergency shutdown Set",
                "3 Emergency shutdown Cleared", "3 Valve moving Cleared", "3 Close torque trip Set", "3 Motor thermostat trip Set",
                "4 Remote selected Cleared", "4 Local selected Set", "4 Close torque trip Cleared", "4 Motor thermostat trip Cleared",
                "4 Battery low Set" }, ListRows(events));
            ExportCSV.SetListviewFilterMode(true, events);
            Assert.Equal(10, ListRows(events).Length);
        }

        [Fact]
        public void ARowOfTheTraceViewGivenItsEventAgainKeepsItsLowLevelLine()
        {
            Control events = _ui.GetOnlineDataLogControl(_root, Section, "EVT_LOG");
            Control trace = FindAll(events).Single(c => c.GetType().Name == "TraceView");
            Dictionary<string, Series> lowLines = (Dictionary<string, Series>)trace.GetType()
                .GetField("_digitalLowerLevelSeriesMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(trace);
            // Eight rows two levels apart from 16 down; each low line lies one below its row's level.
            Assert.Equal(new double[] { 15, 13, 11, 9, 7, 5, 3, 1 }, lowLines.Values.Select(s => s.Points[0].YValues[0]));
            // The grid's handler as it runs when row 0 gets its own event back (after a duplicate is refused).
            DataGridView grid = Find<DataGridView>(events).Single(g => g.Name == "dataGridView1");
            trace.GetType().GetMethod("dataGridView1_CellValueChanged", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(trace, new object[] { grid, new DataGridViewCellEventArgs(1, 0) });
            Assert.Equal(new double[] { 15, 15 }, lowLines["Emergency shutdown"].Points.Select(p => p.YValues[0]));
        }

        [Fact]
        public void EachAnalogTraceKeepsTheChartTypeItsEventDefines()
        {
            Control events = _ui.GetOnlineDataLogControl(_root, Section, "EVT_LOG");
            Control trace = FindAll(events).Single(c => c.GetType().Name == "TraceView");
            Dictionary<int, Series> analog = (Dictionary<int, Series>)trace.GetType()
                .GetField("_analogDataSeriesMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(trace);
            // Torque is a line chart in the ADF and temperature a point chart; both plotted at once.
            Find<System.Windows.Forms.ListView>(events).Single(l => l.Name == "chkListAnalogTraces").Items[1].Checked = true;
            Assert.Equal(new[] { "Line Circle", "Point Diamond" }, new[] { analog[0], analog[1] }.Select(s => s.ChartType + " " + s.MarkerStyle));
        }

        [Fact]
        public void ExportWritesOneLinePerRecordWithScaledValues()
        {
            Control events = _ui.GetOnlineDataLogControl(_root, Section, "EVT_LOG");
            ExportCSV.ExportEventDataLogs(_hierarchy, _csv, events);
            string[][] lines = File.ReadAllLines(_csv).Select(l => l.Split(',')).ToArray();
            Assert.Equal("Record,Date,Time,Emergency shutdown,Motor thermostat trip,Remote selected,Local selected,Valve moving,"
                + "Close torque trip,Open torque trip,Battery low,Torque (%),Temperature", string.Join(",", lines[0]));
            Assert.Equal(new[] { "1,0,0,1,0,1,0,0,0,30,20", "2,1,0,1,0,1,0,0,0,80,50", "3,0,1,1,0,0,1,0,0,100,60", "4,0,0,0,1,0,0,0,1,40,45" },
                lines.Skip(1).Select(l => string.Join(",", l.Take(1).Concat(l.Skip(3)))));
            // Records are 10000 ticks (4 Hz) apart.
            DateTime[] times = lines.Skip(1).Select(l => DateTime.ParseExact(l[1] + " " + l[2], "dd/MM/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(TimeSpan.FromSeconds(2500), times[3] - times[2]);
        }

        [Fact]
        public void SavedConfigurationShowsItsOwnLogsOffline()
        {
            string icf = Path.ChangeExtension(_csv, ".icf");
            _ui.GetOnlineDataLogControl(_root, Section, "EVT_LOG");
            _ui.SaveAsConfiguration(icf, _hierarchy);
            // Another configuration whose name starts with this one's keeps a newer log beside it.
            File.WriteAllText(Path.ChangeExtension(_csv, null) + "B_{" + DateTime.MaxValue.Ticks + "}.dlf", "");
            try
            {
                _ui.OpenOfflineConfigurations(icf);
                Assert.Equal(4, Assert.IsType<EventLogHost>(_ui.GetOfflineDataLogControl(icf, Section, "EVT_LOG")).DataSourceMainLength);
            }
            finally
            {
                _ui.ClearOfflineConfigurations(icf);
                foreach (string file in Directory.GetFiles(Path.GetTempPath(), Path.GetFileNameWithoutExtension(_csv) + "*"))
                    File.Delete(file);
            }
        }

        /// <summary>"record event state" of each row of the event list, as the grid shows it.</summary>
        private static string[] ListRows(Control events)
        {
            DataGridView grid = Find<DataGridView>(events).Single(g => g.Name == "_eventGrid");
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[3].Value + " " + r.Cells[4].Value).ToArray();
        }

        /// <summary>Handlers of the static Application.ThreadException (Mono's field) that belong to target.</summary>
        private static int ThreadExceptionHandlers(object target)
        {
            Delegate handlers = (Delegate)typeof(Application).GetField("ThreadException", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return handlers == null ? 0 : handlers.GetInvocationList().Count(d => d.Target == target);
        }

        private static IEnumerable<Control> FindAll(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(FindAll(c)));
        }

        private static DataTable Table(Control viewer)
        {
            return (DataTable)Find<DataGridView>(viewer).Single().DataSource;
        }

        private static IEnumerable<T> Find<T>(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => c is T ? new[] { (T)(object)c } : Find<T>(c));
        }

        /// <summary>
        /// The viewers take files beside the program (Assembly.GetEntryAssembly); xunit's domain has
        /// none, so it runs an empty program from the test folder first.
        /// </summary>
        private static void RunAsProgram()
        {
            if (Assembly.GetEntryAssembly() != null)
            {
                return;
            }
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            AssemblyName name = new AssemblyName("InsightII.Tests.Program");
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, folder);
            TypeBuilder program = assembly.DefineDynamicModule(name.Name, name.Name + ".exe").DefineType("Program");
            MethodBuilder main = program.DefineMethod("Main", MethodAttributes.Static | MethodAttributes.Public, typeof(void), Type.EmptyTypes);
            main.GetILGenerator().Emit(OpCodes.Ret);
            program.CreateType();
            assembly.SetEntryPoint(main);
            assembly.Save(name.Name + ".exe");
            string path = Path.Combine(folder, name.Name + ".exe");
            AppDomain.CurrentDomain.ExecuteAssembly(path);
            File.Delete(path);
        }
    }
}
