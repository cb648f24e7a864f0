using System.Text;

namespace Dorrero.InsightII.Utilities
{
    /// <summary>
    /// Helpers for encrypted and hashed data.
    /// </summary>
    public static class EncryptDecrypt
    {
        /// <summary>
        /// Returns the bytes as upper-case hexadecimal text without separators, e.g. "0A1B".
        /// </summary>
        public static string ByteArrayToString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
