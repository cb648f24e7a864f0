using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Dorrero.InsightII.Utilities
{
    /// <summary>
    /// Encrypts and decrypts text with AES; the key is the SHA-256 hash of a pass phrase and a
    /// random IV is stored in front of the cipher text. Results are Base64 text.
    /// </summary>
    public static class CryptoUtil
    {
        /// <summary>
        /// Encrypts <paramref name="plainText"/> with <paramref name="passPhrase"/>.
        /// </summary>
        public static string EncryptString(string plainText, string passPhrase)
        {
            using (Aes aes = CreateAes(passPhrase))
            {
                aes.GenerateIV();
                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(data, 0, data.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>
        /// Decrypts text made by <see cref="EncryptString"/> with the same pass phrase.
        /// </summary>
        public static string DecryptString(string cipherText, string passPhrase)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = CreateAes(passPhrase))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAes(string passPhrase)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(passPhrase));
            }
            return aes;
        }
    }
}
