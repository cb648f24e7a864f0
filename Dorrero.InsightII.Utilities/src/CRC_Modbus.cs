namespace Dorrero.InsightII.Utilities
{
    /// <summary>
    /// Computes the Modbus CRC-16 (polynomial 0xA001 reflected, initial value 0xFFFF).
    /// </summary>
    public class CRC_Modbus
    {
        /// <summary>
        /// Returns the CRC of the first <paramref name="length"/> bytes of <paramref name="data"/>.
        /// </summary>
        public int CRC16(byte[] data, int length)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = ((crc & 1) != 0) ? ((crc >> 1) ^ 0xA001) : (crc >> 1);
                }
            }
            return crc;
        }
    }
}
