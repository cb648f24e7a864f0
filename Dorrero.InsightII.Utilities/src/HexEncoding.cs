using System;
using System.Text;

namespace Dorrero.InsightII.Utilities
{
    /// <summary>
    /// Converts between hexadecimal text and bytes.
    /// </summary>
    public static class HexEncoding
    {
        /// <summary>
        /// Converts hexadecimal text to bytes, two digits per byte. Characters that are not hex
        /// digits are skipped, as is a last digit without a pair.
        /// </summary>
        /// <param name="hexString">The text to convert.</param>
        /// <param name="discarded">The number of characters skipped; 0 when all the text was valid.</param>
        public static byte[] GetBytes(string hexString, out int discarded)
        {
            discarded = 0;
            StringBuilder digits = new StringBuilder(hexString.Length);
            foreach (char c in hexString)
            {
                if (IsHexDigit(c))
                {
                    digits.Append(c);
                }
                else
                {
                    discarded++;
                }
            }
            if (digits.Length % 2 != 0)
            {
                discarded++;
                digits.Length--;
            }

            byte[] bytes = new byte[digits.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(digits.ToString(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Returns true if the text is not empty and holds only hexadecimal digits.
        /// </summary>
        public static bool InHexFormat(string hexString)
        {
            if (string.IsNullOrEmpty(hexString))
            {
                return false;
            }
            foreach (char c in hexString)
            {
                if (!IsHexDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the bytes as hexadecimal pairs separated by hyphens, e.g. "0A-1B"; GetBytes
        /// reads this text back once the hyphens are removed.
        /// </summary>
        public static string ToHexFormatString(byte[] bytes)
        {
            return BitConverter.ToString(bytes);
        }

        private static bool IsHexDigit(char c)
        {
            return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f');
        }
    }
}
