using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.DataClient.ConfigurationBlocks;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.Utilities;
using Stubs.Bluetooth;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// Online actuator jobs of MainForm's menus: login level (ChangeLoginLevel), configuration upload
    /// (UploadConfigurationOnActuator) and language file upload (UploadLanguageFileProgress).
    /// </summary>
    [Collection("Devices")]
    public class OnlineJobTests : IDisposable
    {
        private readonly UIControllerSingleton _ui = UIControllerSingleton.Instance;
        private readonly DeviceManagement _devices = UIControllerSingleton.DeviceManagement;
        private readonly string _root = "IQ3 " + Guid.NewGuid().ToString("N");
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string _icf;
        private readonly BluetoothCommunicationClient _link;

        public OnlineJobTests()
        {
            Assert.NotNull(TestRig.AdfStore);
            Directory.CreateDirectory(_dir);
            _icf = Path.Combine(_dir, "IQ3_Default.icf");
            _ui.GetUniqueActuatorTypes();
            _devices.SetCommunicationType(CommunicationType.Bluetooth);
            _link = TestRig.Connect("IQ3");
        }

        public void Dispose()
        {
            _ui.ClearOnlineConfigurations(_root);
            _ui.ClearOfflineConfigurations(_icf);
            GlobalConstants.CURRENT_ACTUATOR_LOGIN_LEVEL = LoginLevel.Viewer;
            Directory.Delete(_dir, true);
        }

        private static SimulatedDevice Actuator
        {
            get { return SimulatedRadio.Devices.First(d => d.Name.StartsWith("IQ3", StringComparison.Ordinal)); }
        }

        [Fact]
        public void EachLoginLevelTakesItsCurrentPasswordAndTheViewFollowsIt()
        {
            _ui.OpenOnlineConfigurations(_root);
            BaseRow stroke = ViewRig.Row(ViewRig.Grid(_ui.GetOnlineConfigControl(_root, NodeLevel.Level2, "NODE_BASIC_SETTINGS")), "PRM_STROKE_LENGTH");
            Assert.True(stroke.Properties.ReadOnly);

            // Menu level, password, login index the actuator checks it at (none for the viewer).
            foreach (Tuple<LoginLevel, string, byte> level in new[] {
                Tuple.Create(LoginLevel.VIEWER, "", (byte)0), Tuple.Create(LoginLevel.USER, "OPERATOR", (byte)6),
                Tuple.Create(LoginLevel.SERVICE_ENGINEER, "ENGINEER", (byte)7), Tuple.Create(LoginLevel.DORRERO_ENGINEER, "DORRERO", (byte)8) })
            {
                Assert.True(_devices.LoginToActuator(level.Item1, level.Item2));
                Assert.Equal(level.Item3, Actuator.LoginIndex);
                Assert.Equal(level.Item1, GlobalConstants.CURRENT_ACTUATOR_LOGIN_LEVEL);
                _ui.CurrentView.SetViewLoginLevel(level.Item1);
                // The stroke length is edited from the service engineer level up.
                Assert.Equal(level.Item1 < LoginLevel.SERVICE_ENGINEER, stroke.Properties.ReadOnly);
            }

            // As ChangeActuatorPasswordForm: the new password takes the old one's place.
            _devices.ChangeActuatorPassword("N3WPASS", LoginLevel.SERVICE_ENGINEER);
            Assert.Throws<ActuatorAuthenticationFailedException>(() => _devices.LoginToActuator(LoginLevel.SERVICE_ENGINEER, "ENGINEER"));
            Assert.True(_devices.LoginToActuator(LoginLevel.SERVICE_ENGINEER, "N3WPASS"));
        }

        [Theory]
        [InlineData(false, 70)]
        [InlineData(true, 65)]
        public void UploadedConfigurationIsWhatTheActuatorHoldsAfterwards(bool withCalibration, byte openTorque)
        {
            // The shipped default configuration with the open torque (0301/02) changed.
            File.WriteAllText(_icf, File.ReadAllText(Path.Combine(TestRig.AdfStore, "IQ3_Default.icf"))
                .Replace("<IndexID>2</IndexID><Value>50</Value>", "<IndexID>2</IndexID><Value>" + openTorque.ToString("X2") + "</Value>"));
            ConfigurationModel offline = _ui.OpenOfflineConfigurations(_icf).ConfigurationModel;
            offline.GetDataModel();
            ConfigDataProvider configData = offline.GetConfigDataProvider();

            ConfigurationModel online = _ui.OpenOnlineConfigurations(_root).ConfigurationModel;
            Dictionary<ushort, Dictionary<ushort, List<ushort>>> readOnly = online.GetReadonly_dynamic_File_Object_Indices(online.GetDataModel().ObjectCollection);
            // The assets SelectAssetFormNew offers (and the user keeps): on the actuator and in the file.
            List<ushort> available = online.ConfigurationClient.GetAvaliableAssetIDs();
            List<ushort> compatible = offline.ConfigurationClient.GetAvaliableAssetIDs(offline.ADFInfo);
            ReadOnlyCollection<ushort> assets = new ReadOnlyCollection<ushort>(online.GetDataModel().AssetCollection
                .Select(a => a.ID).Where(id => available.Contains(id) && compatible.Contains(id)).ToList());
            Assert.Equal(new ushort[] { 1 }, assets);

            if (withCalibration)
            {
                online.ConfigurationClient.UploadConfigurationAndCalibration(configData, readOnly, assets, online.ADFInfo);
            }
            else
            {
                online.ConfigurationClient.UploadConfiguration(configData, readOnly, assets, online.ADFInfo);
            }

            _ui.ClearOnlineConfigurations(_root);
            ConfigurationHierarchy refetched = _ui.OpenOnlineConfigurations(_root);
            ConfigurationNode basic = refetched.ConfigurationModel.GetUIModel().GetConfigurationNode().ConfigLevel2NodeCollection[0].ConfigNode;
            Assert.Equal(openTorque, Convert.ToInt32(basic.ParameterGroupsView.GetParameter("PRM_OPEN_TORQUE").Value));
            // The read-only serial number is kept (the file holds zeros).
            Assert.Equal("00012345", refetched.ConfigHeadData.NodeID);
            // Only the upload with calibration writes the ADF's calibration file (0181) of file 0101.
            ReadFile calibration = new ReadFile(TestRig.ID(0x0181), GlobalConstants.REQUESTER_ID, 0);
            Assert.Equal(CmdResult.Success, TestRig.Run(calibration).Result);
            Assert.Equal(withCalibration, BitConverter.ToString(calibration.FileData).Contains(BitConverter.ToString(new byte[] { 0x03, 0x01, 0x02, 1, openTorque })));
        }

        [Fact]
        public void EditsFailingToReachTheActuatorStayDirtyAndAreSentOnTheNextSave()
        {
            ConfigurationModel online = _ui.OpenOnlineConfigurations(_root).ConfigurationModel;
            ConfigurationNode basic = online.GetUIModel().GetConfigurationNode().ConfigLevel2NodeCollection[0].ConfigNode;
            Parameter openTorque = basic.ParameterGroupsView.GetParameter("PRM_OPEN_TORQUE");
            openTorque.Value = 70;
            Assert.True(openTorque.IsDirty);

            _link.Close();
            Assert.Throws<OnlineActuatorUpdateFailedException>(() => DataClientSingleton.Instance.UpdateConfigModel(online, basic));
            Assert.True(openTorque.IsDirty);

            TestRig.Connect("IQ3");
            DataClientSingleton.Instance.UpdateConfigModel(online, basic);
            Assert.False(openTorque.IsDirty);
            _ui.ClearOnlineConfigurations(_root);
            basic = _ui.OpenOnlineConfigurations(_root).ConfigurationModel.GetUIModel().GetConfigurationNode().ConfigLevel2NodeCollection[0].ConfigNode;
            Assert.Equal(70, Convert.ToInt32(basic.ParameterGroupsView.GetParameter("PRM_OPEN_TORQUE").Value));
        }

        [Fact]
        public void LanguageFileUploadedToASlotIsHeldByTheActuator()
        {
            ConfigurationModel online = _ui.OpenOnlineConfigurations(_root).ConfigurationModel;
            // UploadLanguageFile offers slots 1 to main + auxiliary.
            DeviceInfo info = online.GetDeviceInfo();
            Assert.Equal(3, info.TotalMainLanguageSlots + info.TotalAuxLanguageSlots);
            string language = Path.Combine(_dir, "German.lng");
            byte[] bytes = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Range(0, 300).Select(i => "Zeile " + i + " \u00dcbersetzung\n")));
            File.WriteAllBytes(language, bytes);

            Assert.True(online.ConfigurationClient.UploadLanguageFileToActuator(3, language));

            ReadFile read = new ReadFile(TestRig.ID(3), GlobalConstants.REQUESTER_ID, 0);
            Assert.Equal(CmdResult.Success, TestRig.Run(read).Result);
            Assert.Equal(bytes, read.FileData);
        }
    }
}
