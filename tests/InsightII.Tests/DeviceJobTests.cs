using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.FirmwareManager;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.SubscriptionManager;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;
using Stubs.Bluetooth;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// Work with a connected device as MainForm does it: device management and online configuration
    /// (UIController), live values (SubscriptionManager), firmware (FirmwareManager).
    /// </summary>
    [Collection("Devices")]
    public class DeviceJobTests : IDisposable
    {
        private readonly UIControllerSingleton _ui = UIControllerSingleton.Instance;
        private readonly DeviceManagement _devices = UIControllerSingleton.DeviceManagement;
        private readonly string _root = "IQ3 " + Guid.NewGuid().ToString("N");
        private readonly string _firmware = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");

        public DeviceJobTests()
        {
            Assert.NotNull(TestRig.AdfStore);
            _ui.GetUniqueActuatorTypes();
            _devices.SetCommunicationType(CommunicationType.Bluetooth);
        }

        public void Dispose()
        {
            _ui.ClearOnlineConfigurations(_root);
            GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.Viewer;
            GlobalConstants.CURRENT_ACTUATOR_LOGIN_LEVEL = LoginLevel.Viewer;
            File.Delete(_firmware);
        }

        private static SimulatedDevice Actuator
        {
            get { return SimulatedRadio.Devices.First(d => d.Name.StartsWith("IQ3", StringComparison.Ordinal)); }
        }

        [Fact]
        public void ActuatorIsFoundConnectedAndConfiguredOnline()
        {
            SimulatedRadio.Reset();
            _devices.SetAvailableDeviceTypes(new string[0]);
            Assert.Equal(new[] { "BST 00000042" }, _devices.DiscoverDorreroDevices().Select(d => d.DeviceName));
            _devices.SetAvailableDeviceTypes(_ui.GetUniqueActuatorTypes());
            BluetoothDeviceInfo actuator = _devices.DiscoverDorreroDevices().Single(d => d.DeviceName == "IQ3 00012345");
            Assert.True(_devices.ConnectDevice(actuator));
            // The connect check reads the device's type code, which picks the ADF (and the mode).
            Assert.False(DataClientSingleton.Instance.CheckDeviceModeWithAvailabelADFs(_devices.GetOnlineBTDeviceAssetID()));
            _devices.SetCommunicationBufferSize();

            Actuator.SetIndex(0x0301, 2, new byte[] { 70 });
            GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.ServiceEngineer;
            Assert.Equal("00012345", _ui.OpenOnlineConfigurations(_root).ConfigHeadData.NodeID);
            VGridControl grid = ViewRig.Grid(_ui.GetOnlineConfigControl(_root, NodeLevel.Level2, "NODE_BASIC_SETTINGS"));
            Assert.Equal(70, ViewRig.Row(grid, "PRM_OPEN_TORQUE").Properties.Value);
        }

        [Fact]
        public void FormattingTheBstRemovesItsConfigurations()
        {
            TestRig.Connect("BST");
            Assert.NotEmpty(_ui.GetBSTConfigMetaData().SelectMany(m => m.FileInfoList));
            _devices.FormatBST();
            Assert.Empty(_ui.GetBSTConfigMetaData().SelectMany(m => m.FileInfoList));
        }

        [Fact]
        public void SubscriptionBringsLiveValuesIntoTheViewUntilStopped()
        {
            TestRig.Connect("IQ3");
            GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.ServiceEngineer;
            _ui.OpenOnlineConfigurations(_root);
            BaseRow position = ViewRig.Row(ViewRig.Grid(_ui.GetOnlineConfigControl(_root, NodeLevel.Level4, "NODE_LIVE_VIEW")), "PRM_POSITION");
            using (SubscriptionMngr subscription = new SubscriptionMngr(100))
            {
                Assert.True(subscription.IsStopped());
                subscription.SetCurrentView(_ui.CurrentView);
                subscription.Start();
                Actuator.SetIndex(0x0302, 1, new byte[] { 75 });
                DateTime limit = DateTime.Now.AddSeconds(5);
                while (!Equals(75, position.Properties.Value) && DateTime.Now < limit)
                {
                    Thread.Sleep(50);
                }
                Assert.Equal(75, position.Properties.Value);

                subscription.Stop();
                Assert.True(subscription.IsStopped());
                Thread.Sleep(300);
                Actuator.SetIndex(0x0302, 1, new byte[] { 90 });
                Thread.Sleep(500);
                Assert.Equal(75, position.Properties.Value);
            }
        }

        [Fact]
        public void FirmwareHeaderIsCheckedAndMatchedToTheDeviceType()
        {
            WriteFirmware("IQ3MN - DORR - 0001A - V2.00.00");
            FirmwareDetails details = FirmwareManager.Instance.OpenFirmware(_firmware);
            Assert.Equal("IQ3MN", details.DeviceType);
            Assert.Equal("V2.00.00", details.Version);
            // The ADF's main board takes IQ3MN firmware; MainForm checks a BST against its own identifier.
            Assert.True(FirmwareManager.Instance.IsFirmwareCompatible(_firmware, "IQ3MN"));
            Assert.False(FirmwareManager.Instance.IsFirmwareCompatible(_firmware, CommonAppResources.BST_FIRMWARE_IDENTIFIER));

            string bad = _firmware + ".bad";
            File.WriteAllText(bad, "IQ3MN + DORR - 0001A - V2.00.00");
            try
            {
                Assert.Null(FirmwareManager.Instance.OpenFirmware(bad));
                Assert.False(FirmwareManager.Instance.IsFirmwareCompatible(bad, "IQ3MN"));
            }
            finally
            {
                File.Delete(bad);
            }
            Assert.Throws<FileNotFoundException>(() => FirmwareManager.Instance.UpdateFirmware(bad, null, 1, 0x00F1,
                FirmwareDeviceType.IQ, false, 131, 0, new byte[4], true, true));
        }

        [Fact]
        public void FirmwareUploadCompletesAndTheActuatorRunsTheNewVersion()
        {
            WriteFirmware("IQ3MN - DORR - 0001A - V2.00.00");
            BluetoothCommunicationClient client = TestRig.Connect("IQ3");
            BluetoothDeviceInfo device = client.DiscoverDevices().Single(d => d.DeviceName.StartsWith("IQ3", StringComparison.Ordinal));

            // As MainForm uploads to the ADF's main board: asset 1, file 00F1, boot type 131, engineer login.
            FirmwareUpdateUploadStatus status = FirmwareManager.Instance.UpdateFirmware(_firmware, device, 1, 0x00F1,
                FirmwareDeviceType.IQ, false, 131, _devices.GetByteLevelIndexFromLoginLevel(LoginLevel.Engineer),
                _devices.GeneratePassword("ENGINEER"), true, true);
            Assert.Equal(FirmwareUpdateUploadStatus.COMPLETED, status);

            client.Connect(new BluetoothEndPoint(device.DeviceAddress, BluetoothService.SerialPort));
            ReadIndex version = new ReadIndex(GlobalConstants.ACTUATOR_CONNECTION_OBJECT_ID, 2, 8);
            Assert.Equal(CmdResult.Success, TestRig.Run(version).Result);
            Assert.Equal("V2.00.00", Encoding.ASCII.GetString(version.IndexData));
        }

        /// <summary>A firmware file: the 31-byte header, then 5000 bytes of image.</summary>
        private void WriteFirmware(string header)
        {
            File.WriteAllBytes(_firmware, Encoding.ASCII.GetBytes(header).Concat(Enumerable.Range(0, 5000).Select(i => (byte)i)).ToArray());
        }
    }
}
