using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.InsightIIApp;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.UIBuilder;
using Dorrero.InsightII.UserManagement;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;
using Stubs.Bluetooth;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// The BST jobs of the main window against the simulated BST, through the classes MainForm's
    /// handlers and wait forms join (UIControllerSingleton / DeviceManagement, the BST handler);
    /// the BST's firmware upload through MainForm's own menus.
    /// </summary>
    [Collection("Devices")]
    public class BSTJobTests : IDisposable
    {
        private readonly UIControllerSingleton _ui = UIControllerSingleton.Instance;
        private readonly BSTConfigurationHandlerSingleton _handler = BSTConfigurationHandlerSingleton.Instance;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "InsightII.Tests." + Guid.NewGuid().ToString("N"));
        private string _root = "BST 00000042~";

        public BSTJobTests()
        {
            Assert.NotNull(TestRig.AdfStore);
            Directory.CreateDirectory(_dir);
            // The ADFs loaded, as at the program's start: the BST's files are named by their device types.
            _ui.GetUniqueActuatorTypes();
            TestRig.Connect("BST");
            ConfigurationManagerSingleton.Instance.PopulateDefinedMissions();
        }

        public void Dispose()
        {
            _ui.ClearBSTConfigurations(_root);
            Directory.Delete(_dir, true);
        }

        /// <summary>The BST's file packages, read again as BSTFetchConfigMissionWaitForm reads them.</summary>
        private BSTFileInfo[] Files()
        {
            return _ui.GetBSTConfigMetaData().SelectMany(m => m.FileInfoList).ToArray();
        }

        private static SimulatedBst Bst
        {
            get { return SimulatedRadio.Devices.OfType<SimulatedBst>().Single(); }
        }

        [Fact]
        public void FileRetrievedFromTheBstShowsItsConfiguration()
        {
            // As FetchBSTConfigForm, then the tree's select handler, with MainForm's root node "name~mission time".
            BSTFileInfo package = Files().Single(f => f.DeviceType == "IQ3");
            _root += package.MissionTime;
            Assert.Equal("00012345", _ui.OpenBSTConfigurations(package, _root).ConfigHeadData.NodeID);
            var grid = ViewRig.Grid(_ui.GetBSTConfigControl(_root, NodeLevel.Level2, "NODE_BASIC_SETTINGS"));
            Assert.Equal(80, ViewRig.Row(grid, "PRM_OPEN_TORQUE").Properties.Value);
        }

        [Fact]
        public void Iq2FilesAreSavedAsInsightOneFiles()
        {
            // As MainForm.SaveIQ2File: each file read raw by its node's name (its file ID), as FetchBSTConfigForm does, then saved.
            BSTFileInfo package = Files().Single(f => f.DeviceType == "IQ2");
            foreach (BSTFile file in package.BSTFiles)
            {
                byte[] raw = _ui.GetBSTRawConfigurations(package, file._uniqueFileID.ToString(), _root + package.MissionTime);
                string name = Path.Combine(_dir, file._bstFileType == BSTFileType.Config ? "Config.ucf" : "Log.dfg");
                Assert.True(_ui.SaveAsConfiguration(name, package, file, IQ2FormatterType.Unknown, raw, IQ2FormatterType.Unknown));
            }
            // The unit's notes ("VALVE 12 PUMP HOUSE") in the configuration, its software version in the log's header line.
            Assert.Contains("NOTES\t56414C56452031322050554D5020484F555345", File.ReadAllText(Path.Combine(_dir, "Config.ucf")));
            Assert.Contains("\tV120\t", File.ReadAllText(Path.Combine(_dir, "Log.dfg")));
        }

        [Fact]
        public void DeletedFileIsGoneAfterARefetch()
        {
            // As MainForm's delete menu on a file node (IQ2 files are refused there).
            Files().Single(f => f.DeviceType == "IQ3").Delete();
            Assert.Equal(new[] { "IQ2" }, Files().Select(f => f.DeviceType).ToArray());
        }

        [Fact]
        public void ConfigurationUploadedThroughAMissionStaysOnTheBstUntilTheMissionIsDeleted()
        {
            string icf = Path.Combine(_dir, "Upload.icf");
            File.Copy(Path.Combine(TestRig.AdfStore, "IQ3_Default.icf"), icf);
            Assert.Empty(_ui.GetBSTMissionOperations());
            ushort[] before = Bst.FileIDs;
            // As SetUpMissionForm for MainForm.UploadConfigurationOnBST: the Write configuration mission with the file.
            _handler.AddOperation(3, new byte[] { 3 }, null, icf, "00012345", "secret", false);

            MissionOperation mission = _ui.GetBSTMissionOperations().Single();
            Assert.Equal(3, mission.OperationID);
            Assert.Single(Bst.FileIDs.Except(before));
            Assert.Throws<BSTOperationAlreadyDefinedException>(() => _handler.AddOperation(3, new byte[] { 3 }, null, icf, "00012345", "secret", false));

            // As MainForm's delete mission menu through BSTMissionDeleteWriteWaitForm; the mission's file goes with it.
            _handler.RemoveOperation(mission, mission.OperationID + mission.SerialNumber.Trim() + CustomBitConverter.ToString(mission.ActuatorTypes), true);
            Assert.Empty(_ui.GetBSTMissionOperations());
            Assert.Equal(before, Bst.FileIDs);
        }

        [Fact]
        public void CustomMissionFileIsLoadedUntilAllMissionsAreDeleted()
        {
            // A mission file of one operation the program does not define (ID 0064): length, start operation, CRC.
            int discarded;
            string mis = Path.Combine(_dir, "Custom.mis");
            File.WriteAllBytes(mis, HexEncoding.GetBytes("00161100640454455354000000000000000000000000020000", out discarded));
            Assert.Empty(_ui.GetBSTMissionOperations());
            // As loadCustomMissionFile through SetUpMissionForm, with no support files.
            _handler.WriteMissionFile(mis, new string[0]);
            // Read back it is a custom mission: MainForm then refuses new missions and another custom file.
            Assert.Equal(BSTFileType.CustomMission, _ui.GetBSTMissionOperations().Single().FileType);

            UIControllerSingleton.DeviceManagement.DeleteAllMissions();
            Assert.Empty(_ui.GetBSTMissionOperations());
        }

        [Fact]
        public void FirmwareUploadedFromTheFirmwareMenuRunsOnTheBst()
        {
            string firmware = Path.Combine(_dir, "BST.bin");
            File.WriteAllBytes(firmware, Encoding.ASCII.GetBytes("BST   - DORR - 0001A - V2.00.00").Concat(new byte[5000]).ToArray());
            List<string> messages = new List<string>();
            CommunicationType medium = CommunicationManagerSingleton.Instance.CommunicationMedium;
            // As at the program's start: no view left open by the other jobs, the user logged in.
            _ui.ResetCurrentView();
            UserManagementService.Instance.Initialize();
            GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.ServiceEngineer;
            using (Timer answer = new Timer { Interval = 50 })
            {
                answer.Tick += delegate { AnswerDialogs(messages); };
                answer.Start();
                MainForm form = new MainForm();
                try
                {
                    // Online > Discover Devices, the file opened as Open Firmware does after its dialog, then
                    // the file node's Upload Firmware with the BST chosen; the BST (file 0700 + 0100) is connected on the way.
                    ((ToolStripMenuItem)form.MainMenuStrip.Items["onlineToolStripMenuItem"]).DropDownItems["discoverDevicesToolStripMenuItem"].PerformClick();
                    typeof(MainForm).GetMethod("OpenFirmware", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { firmware });
                    TreeView tree = (TreeView)form.Controls.Find("modeTreeView", true).Single();
                    tree.SelectedNode.ContextMenuStrip.Items["uploadFirmwareContextMenu"].PerformClick();
                }
                finally
                {
                    form.Dispose();
                    UIBuilderConstants.OWNER_FORM = null;
                    UIBuilderConstants.SYNC_INVOKER = null;
                    CommunicationManagerSingleton.Instance.CommunicationMedium = medium;
                    GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.Viewer;
                }
            }
            Assert.Equal(CommonAppResources.FIRMWARE_UPDATED, messages.Last());
            Assert.Equal("V2.00.00", Bst.FirmwareVersion);
        }

        /// <summary>
        /// Answers the window's dialogs: the BST chosen where the firmware goes, OK to each message box (Mono's MessageBoxForm), whose text is kept.
        /// </summary>
        private static void AnswerDialogs(List<string> messages)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    messages.Add((string)text.GetValue(form));
                    form.DialogResult = DialogResult.OK;
                }
                else if (form is SelectBluetoothDeviceForm)
                {
                    form.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<ListBox>().Single().SelectedItem = "BST 00000042";
                    form.AcceptButton.PerformClick();
                }
            }
        }
    }
}
