using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Schema.ADFSchema;
using Dorrero.InsightII.Utilities;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// The configuration manager (001): ADF store, missions, offline ACF, online actuator.
    /// </summary>
    [Collection("Devices")]
    public class ConfigurationManagerTests
    {
        private readonly ConfigurationManagerSingleton _manager = ConfigurationManagerSingleton.Instance;

        public ConfigurationManagerTests()
        {
            Assert.NotNull(TestRig.AdfStore);
        }

        [Fact]
        public void AdfStoreListsTheShippedAdfAndReportsTheBrokenOne()
        {
            ReadOnlyCollection<InvalidAdfNotification> invalid;
            Assert.Equal(new[] { 2, 3 }, _manager.GetADFsList(out invalid).Select(adf => (int)ADFDataProvider.GetADFData(adf).DeviceInfo.DeviceTypeDesc.DeviceTypeCode).OrderBy(code => code));
            Assert.Equal("Broken.eadf", Path.GetFileName(invalid.Single().FileName));
        }

        [Fact]
        public void MissionsLoadFromTheStore()
        {
            _manager.PopulateDefinedMissions();
            Assert.Equal(new ushort[] { 1, 2, 3, 4, 5 }, DefinedMissions.Instance.Missions.Select(m => m.OperationID));
            MissionOperation writeConfig = DefinedMissions.Instance.GetMissionOperation(3);
            Assert.Equal(MissionFatality.FATAL, writeConfig.Fatality);
            Assert.Equal(4, writeConfig.Commands.Count);
        }

        [Fact]
        public void OfflineAcfThatIsNotValidIsRefused()
        {
            string acf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".acf");
            File.WriteAllText(acf, "<ActuatorConfigurationData><File>");
            try
            {
                Assert.Throws<ConfigProviderCreationFailedException>(() => _manager.GetOfflineConfigurationsClient(acf).Configurations);
            }
            finally
            {
                File.Delete(acf);
            }
        }

        [Fact]
        public void OnlineClientReadsEditsAndLogsTheActuator()
        {
            TestRig.Connect("IQ3");
            IConfigurationClient client = _manager.GetOnlineConfigurationsClient();
            ConfigDataProvider configuration = client.Configurations;
            Assert.Equal(3, configuration.DeviceType);
            Assert.Equal(100u, configuration.SWVersion);
            Assert.Equal(new byte[] { 0x50 }, configuration[0x0101][0x0301][1].Value);
            Assert.Equal(new ushort[] { 1 }, client.GetAvaliableAssetIDs());

            client.UpdateConfiguration(Indexes(new IndexMetaData(TestRig.ID(0x0101), TestRig.ID(0x0301), 2, new byte[] { 0x46 })));
            Assert.Equal(new byte[] { 0x46 }, client.GetRawDynamicIndexData(0x0301, 2, 1));
            client.executeActionCommand(TestRig.ID(0x0303), 1, 1, new byte[] { 1 });
            Assert.Equal(new byte[] { 1 }, client.GetRawDynamicIndexData(0x0303, 1, 1));

            DataLoggerDataProvider log = client.GetDataLoggerConfig(0x00D1, 1);
            Assert.Equal(4, log.GetFieldData(1, 2).Count);
            Assert.Equal(5678u, CustomBitConverter.ToUInt32(log.GetFieldData(6, 2)[0], 0));
            Assert.Throws<DataLoggerFieldNotFoundException>(() => log.GetFieldData(1, 0));
        }

        [Fact]
        public void OnlineActuatorWithoutAnAdfIsRefused()
        {
            TestRig.Connect("IQ3");
            TestRig.Run(new WriteIndex(GlobalConstants.ACTUATOR_CONNECTION_OBJECT_ID, OnlineConfigurationClient.DEVICE_TYPE_INDEX, 1, new byte[] { 9 }));
            Assert.Throws<ConfigProviderCreationFailedException>(() => _manager.GetOnlineConfigurationsClient().Configurations);
        }

        private static ReadOnlyCollection<IndexMetaData> Indexes(params IndexMetaData[] indexes)
        {
            return new ReadOnlyCollection<IndexMetaData>(indexes);
        }
    }
}
