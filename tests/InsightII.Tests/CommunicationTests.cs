using System;
using System.Text;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// The communication layer (021) against the simulated radio and devices.
    /// </summary>
    [Collection("Devices")]
    public class CommunicationTests
    {
        [Fact]
        public void IndexWriteIsReadBackAndBadRequestsAreRefused()
        {
            TestRig.Connect("IQ3");
            ReadIndex serial = new ReadIndex(GlobalConstants.BT_CONNECTION_OBJECT_ID, 2, 12);
            Assert.Equal(CmdResult.Success, TestRig.Run(serial).Result);
            Assert.Equal("00012345", Encoding.ASCII.GetString(serial.IndexData).Trim());

            Assert.Equal(CmdResult.Success, TestRig.Run(new WriteIndex(TestRig.ID(0x0301), 1, 1, new byte[] { 90 })).Result);
            ReadIndex torque = new ReadIndex(TestRig.ID(0x0301), 1, 1);
            TestRig.Run(torque);
            Assert.Equal(new byte[] { 90 }, torque.IndexData);

            CmdEventArgs tooLong = TestRig.Run(new WriteIndex(TestRig.ID(0x0301), 1, 2, new byte[] { 0, 90 }));
            Assert.NotEqual(CmdResult.Success, tooLong.Result);
            Assert.Equal(ErrorCode.WRONG_NO_BYTES, tooLong.ErrorCode);
            Assert.Equal(ErrorCode.UNSUPPORTED_OBJECT_ERR_CODE, TestRig.Run(new ReadIndex(TestRig.ID(0x7777), 1, 1)).ErrorCode);
        }

        [Fact]
        public void MultiPacketReadAndWriteCarryWholeFiles()
        {
            TestRig.Connect("IQ3");
            ReadFile log = new ReadFile(TestRig.ID(0x00D1), GlobalConstants.REQUESTER_ID, 0);
            Assert.Equal(CmdResult.Success, TestRig.Run(log).Result);
            Assert.Equal(4 + CustomBitConverter.ToUInt32(log.FileData, 0), (uint)log.FileData.Length);
            Assert.True(log.FileData.Length > 3 * CommunicationClient.DEFAULT_BUFFER_SIZE);

            ReadFile config = new ReadFile(TestRig.ID(0x0101), GlobalConstants.REQUESTER_ID, 0);
            TestRig.Run(config);
            int closeTorque = FindIndex(config.FileData, 0x0301, 1);
            config.FileData[closeTorque] = 70;
            Assert.Equal(CmdResult.Success, TestRig.Run(new WriteFile(TestRig.ID(0x0101), GlobalConstants.REQUESTER_ID, config.FileData.Length, config.FileData)).Result);
            ReadIndex torque = new ReadIndex(TestRig.ID(0x0301), 1, 1);
            TestRig.Run(torque);
            Assert.Equal(70, torque.IndexData[0]);
        }

        [Fact]
        public void CommandOnAClosedLinkCompletesAsCommunicationFailure()
        {
            BluetoothCommunicationClient client = TestRig.Connect("IQ3");
            client.Close();
            Assert.False(client.Connected);
            Assert.Equal(CmdResult.CommunicationFailed, TestRig.Run(new ReadIndex(GlobalConstants.BT_CONNECTION_OBJECT_ID, 2, 12)).Result);
        }

        /// <summary>Offset of the value of an index in a configuration file ([length][object][index][length][value]...).</summary>
        private static int FindIndex(byte[] file, ushort objectID, byte index)
        {
            for (int offset = 4; offset < file.Length; offset += 4 + file[offset + 3])
            {
                if (CustomBitConverter.ToUInt16(file, offset) == objectID && file[offset + 2] == index)
                {
                    return offset + 4;
                }
            }
            throw new InvalidOperationException("Index not in the file.");
        }
    }
}
