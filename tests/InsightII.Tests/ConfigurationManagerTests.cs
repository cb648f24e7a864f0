using System;
using System.Collections.ObjectModel;
using System.IO;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// The configuration manager: offline ACF and online actuator clients.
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
        public void OnlineClientWritesIndexesRunsActionsAndRefusesAMissingLogField()
        {
            TestRig.Connect("IQ3");
            IConfigurationClient client = _manager.GetOnlineConfigurationsClient();
            client.UpdateConfiguration(Indexes(new IndexMetaData(TestRig.ID(0x0101), TestRig.ID(0x0301), 2, new byte[] { 0x46 })));
            Assert.Equal(new byte[] { 0x46 }, client.GetRawDynamicIndexData(0x0301, 2, 1));
            client.executeActionCommand(TestRig.ID(0x0303), 1, 1, new byte[] { 1 });
            Assert.Equal(new byte[] { 1 }, client.GetRawDynamicIndexData(0x0303, 1, 1));

            DataLoggerDataProvider log = client.GetDataLoggerConfig(0x00D1, 1);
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
