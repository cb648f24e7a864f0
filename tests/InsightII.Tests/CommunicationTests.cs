using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// The communication layer (CommunicationManager) against the simulated radio and devices.
    /// </summary>
    [Collection("Devices")]
    public class CommunicationTests
    {
        [Fact]
        public void CommandOnAClosedLinkCompletesAsCommunicationFailure()
        {
            BluetoothCommunicationClient client = TestRig.Connect("IQ3");
            client.Close();
            Assert.False(client.Connected);
            Assert.Equal(CmdResult.CommunicationFailed, TestRig.Run(new ReadIndex(GlobalConstants.BT_CONNECTION_OBJECT_ID, 2, 12)).Result);
        }
    }
}
