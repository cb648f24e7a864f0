using System;
using System.IO;
using System.Text;
using Dorrero.InsightII.Utilities;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// What the base layer (Utilities, Resources) does for its callers.
    /// </summary>
    public class BaseLayerTests
    {
        [Fact]
        public void BitConverterIsBigEndianBothWays()
        {
            Assert.Equal(new byte[] { 0x07, 0xA4 }, CustomBitConverter.GetBytes((ushort)0x07A4));
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE }, CustomBitConverter.GetBytes(-2));
            Assert.Equal(0x01020304u, CustomBitConverter.ToUInt32(new byte[] { 0, 1, 2, 3, 4 }, 1));
            Assert.Equal((short)-2, CustomBitConverter.ToInt16(new byte[] { 0xFF, 0xFE }, 0));
        }

        [Fact]
        public void ModbusCrcOfTheCheckString()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(0x4B37, new CRC_Modbus().CRC16(data, data.Length));
            Assert.Equal(0xFFFF, new CRC_Modbus().CRC16(data, 0));
        }

        [Fact]
        public void HexEncodingCountsWhatItDiscards()
        {
            int discarded;
            Assert.Equal(new byte[] { 0x0A, 0x1B }, HexEncoding.GetBytes("0A1B", out discarded));
            Assert.Equal(0, discarded);
            HexEncoding.GetBytes("0G1", out discarded);
            Assert.NotEqual(0, discarded);
        }

        [Fact]
        public void LogLineReachesTheLogFileBetweenStartAndStop()
        {
            string marker = Guid.NewGuid().ToString();
            LogWriter.Start();
            LogWriter.Write(LogWriter.Level.Verbose, "In: " + marker);
            LogWriter.Stop();
            LogWriter.Write(LogWriter.Level.Verbose, "after stop " + marker);
            string log = File.ReadAllText(Path.Combine(GlobalConstants.GetFileCreationDirectory("Logs"), "InsightII.log"));
            Assert.Contains("In: " + marker, log);
            Assert.DoesNotContain("after stop " + marker, log);
        }
    }
}
