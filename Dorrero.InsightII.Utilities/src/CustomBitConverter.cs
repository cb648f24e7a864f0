using System;

namespace Dorrero.InsightII.Utilities
{
    /// <summary>
    /// Converts between integers and bytes in the devices' byte order (big-endian: most
    /// significant byte first), whatever the byte order of the host.
    /// </summary>
    public static class CustomBitConverter
    {
        #region GetBytes

        public static byte[] GetBytes(short value)
        {
            return GetBytes((ulong)(ushort)value, 2);
        }

        public static byte[] GetBytes(ushort value)
        {
            return GetBytes(value, 2);
        }

        public static byte[] GetBytes(int value)
        {
            return GetBytes((ulong)(uint)value, 4);
        }

        public static byte[] GetBytes(uint value)
        {
            return GetBytes(value, 4);
        }

        public static byte[] GetBytes(ulong value)
        {
            return GetBytes(value, 8);
        }

        #endregion

        #region To...

        public static short ToInt16(byte[] value, int startIndex)
        {
            return (short)ToUInt64(value, startIndex, 2);
        }

        public static ushort ToUInt16(byte[] value, int startIndex)
        {
            return (ushort)ToUInt64(value, startIndex, 2);
        }

        public static int ToInt32(byte[] value, int startIndex)
        {
            return (int)ToUInt64(value, startIndex, 4);
        }

        public static uint ToUInt32(byte[] value, int startIndex)
        {
            return (uint)ToUInt64(value, startIndex, 4);
        }

        public static ulong ToUInt64(byte[] value, int startIndex)
        {
            return ToUInt64(value, startIndex, 8);
        }

        /// <summary>
        /// Returns the bytes as hexadecimal pairs separated by hyphens, e.g. "07-00".
        /// </summary>
        public static string ToString(byte[] value)
        {
            return BitConverter.ToString(value);
        }

        #endregion

        #region Private Methods

        private static byte[] GetBytes(ulong value, int size)
        {
            byte[] bytes = new byte[size];
            for (int i = size - 1; i >= 0; i--)
            {
                bytes[i] = (byte)value;
                value >>= 8;
            }
            return bytes;
        }

        private static ulong ToUInt64(byte[] value, int startIndex, int size)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (startIndex < 0 || startIndex + size > value.Length)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            ulong result = 0;
            for (int i = 0; i < size; i++)
            {
                result = (result << 8) | value[startIndex + i];
            }
            return result;
        }

        #endregion
    }
}
