/*
 * Decrypts a file with Rijndael into a new temporary file and returns that file. The same fixed
 * key bytes serve as both key and IV. The plaintext is read whole as text and written out again as
 * text. Any failure is wrapped in FileDecryptionFailedException carrying the file name, and entry
 * and exit are logged at the same level.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.Interfaces;
using Dorrero.Resources;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// This class has functions to Decrypt files.
    /// </summary>
    internal static class CryptoGrapher
    {        
        /// <summary>
        /// Encryption is not supported; always returns null.
        /// </summary>
        /// <param name="fileName">Source file to encrypt.</param>
        /// <returns>Always null.</returns>
        public static TemporaryFile EncryptFile(string fileName)
        {
            return null;
        }

        /// <summary>
        /// Decrypts the specified file and returns a temporary file.
        /// </summary>
        /// <param name="fileName">Source file to decrypt.</param>
        /// <returns>The decrypted file.</returns>
        public static TemporaryFile DecryptFile(string fileName)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.L2_Entry, "IN : CryptoGrapher->DecryptFile(..)");

                // FileMode.Open throws if the file does not exist, and the general catch below
                // wraps that error too.
                FileStream sourceFileStream = new FileStream(fileName, FileMode.Open);

                UnicodeEncoding encoder = new UnicodeEncoding();

                // UnicodeEncoding gives two bytes per character, so these eight characters become
                // 16 bytes, a 128-bit key; the same array is passed as the IV, matching Rijndael's
                // default 16-byte block.
                byte[] keyBytes = encoder.GetBytes("CHANGEME");

                RijndaelManaged textCryptoGrapher = new RijndaelManaged();

                TemporaryFile tempFile = new TemporaryFile();

                using (FileStream destinationFileStream = File.Create(tempFile.FilePath))
                {
                    // Decryption runs lazily as the reader pulls bytes, so a wrong key or bad
                    // padding surfaces as CryptographicException during ReadToEnd.
                    CryptoStream cryptoStream = new CryptoStream(
                            sourceFileStream,
                            textCryptoGrapher.CreateDecryptor(keyBytes, keyBytes),
                            CryptoStreamMode.Read);

                    // The plaintext is decoded to a string and re-encoded by the writer, so the
                    // output is rewritten text, not a byte-for-byte copy.
                    using (StreamReader decryptingReader = new StreamReader(cryptoStream))
                    {
                        // Disposing the writer flushes it and closes destinationFileStream before
                        // the outer using ends.
                        using (StreamWriter writeStream = new StreamWriter(destinationFileStream))
                        {
                            writeStream.Write(decryptingReader.ReadToEnd());
                        }
                    }
                }

                sourceFileStream.Close();

                return tempFile;
            }
            catch (CryptographicException cryptographicException)
            {
                throw new FileDecryptionFailedException(string.Format(CommonAppResources.FILE_DECRYPTION_FAILED, fileName), cryptographicException);
            }
            catch (Exception exception)
            {
                throw new FileDecryptionFailedException(string.Format(CommonAppResources.FILE_DECRYPTION_FAILED, fileName), exception);
            }
            finally
            {
                // Runs on success and on failure alike, so each IN entry in the log is paired with
                // an OUT entry.
                LogWriter.Write(LogWriter.Level.L2_Entry, "OUT : CryptoGrapher->DecryptFile(..)");
            }
        }
    }
}
