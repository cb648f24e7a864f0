/*
 * Writes a configuration client's fields out in two layouts: a text configuration file with one
 * named field per line, and a binary data log file with a fixed-width ASCII header followed by
 * data log blocks. Most fields are fetched by name through GetFieldData and written as uppercase
 * hex, and a few are written as raw ASCII. FormatAndSaveDataLogFile first calls
 * FormatAndSaveConfigFile to write a companion ".ucf" file beside the log, then builds the log
 * itself. Both methods throw on a null client but report every other failure by logging it and
 * returning false.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Holds no state, so each call works only from the path and client it is given.
    /// </summary>
    public class IQ2Insight1FileFormatter : IFileFormatter
    {
        /// <summary>
        /// This method converts a byte array to its hexadecimal string representation.
        /// </summary>
        /// <param name="rawBinaryData">The byte array to convert to hexadecimal string</param>
        /// <returns>Hexadecimal string representation of the given byte array</returns>
        private static string BinaryArrayToHexString(byte[] rawBinaryData)
        {
            // Despite their names, these bound the loop from index 0 to the last byte, so the
            // whole array is converted; an empty array gives an empty string.
            int lastValidIndex = 0;
            int firstValidIndex = rawBinaryData.Length - 1;
            StringBuilder strHexOutput = new StringBuilder(rawBinaryData.Length * 2);

            for (int i = lastValidIndex; i <= firstValidIndex; i++)
            {
                // Each byte becomes two lowercase hex digits, made uppercase at the end; for
                // example bytes 0x0A, 0xFF give "0aff" and then "0AFF".
                strHexOutput.AppendFormat("{0:x2}", rawBinaryData[i]);
            }
            return strHexOutput.ToString().ToUpper();

        }

        public bool FormatAndSaveConfigFile(String filePath, IConfigurationClient configClient)
        {
            bool status = true;

            // The null check sits outside the try, so the caller gets the exception instead of a
            // false result.
            if (configClient == null)
            {
                throw new ArgumentNullException("configClient");
            }

            try
            {
                // Lines end in CR LF whatever platform runs the code.
                string newLine = "\r\n";

                //new content
                using (StreamWriter streamWriter = new StreamWriter(filePath))
                {
                    // DATIM is decoded as ASCII text rather than converted to hex, unlike the
                    // fields that follow.
                    byte[] dattim = configClient.GetFieldData("DATIM");
                    streamWriter.Write("DATIM" + "\t" + Encoding.ASCII.GetString(dattim) + newLine);


                    // Every field from here to UNUSED2 is fetched by name and written as the name,
                    // a tab and its hex; the order of these writes is the order of lines in the
                    // file.
                    streamWriter.Write("CUR_SLEEP" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("CUR_SLEEP")) + newLine);
                    streamWriter.Write("BACKUP_SLEEP" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("BACKUP_SLEEP")) + newLine);



                    streamWriter.Write("ID_MAIN" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("ID_MAIN")) + newLine);
                    streamWriter.Write("ID_LOCAL" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("ID_LOCAL")) + newLine);
                    streamWriter.Write("ID_RESOLVE" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("ID_RESOLVE")) + newLine);
                    streamWriter.Write("ID_POWER" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("ID_POWER")) + newLine);
                    streamWriter.Write("ID_OPTION1" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("ID_OPTION1")) + newLine);
                    streamWriter.Write("ID_OPTION2" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("ID_OPTION2")) + newLine);
                    streamWriter.Write("ID_OPTION3" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("ID_OPTION3")) + newLine);
                    streamWriter.Write("ID_OPTION4" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("ID_OPTION4")) + newLine);
                    streamWriter.Write("ID_MANU" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("ID_MANU")) + newLine);
                    streamWriter.Write("NOTES" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("NOTES")) + newLine);
                    streamWriter.Write("ID_CSUM" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("ID_CSUM")) + newLine);

                    streamWriter.Write("OLD_SLEEP" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("OLD_SLEEP")) + newLine);
                    streamWriter.Write("MANU_CFIG" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("MANU_CFIG")) + newLine);
                    streamWriter.Write("MANU_CSUM" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("MANU_CSUM")) + newLine);
                    streamWriter.Write("CUST_CFIG" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("CUST_CFIG")) + newLine);
                    streamWriter.Write("CUST_CSUM" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("CUST_CSUM")) + newLine);
                    streamWriter.Write("DEF_CFIG" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("DEF_CFIG")) + newLine);
                    streamWriter.Write("DEF_CSUM" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("DEF_CSUM")) + newLine);
                    streamWriter.Write("UNUSED1" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("UNUSED1")) + newLine);
                    streamWriter.Write("UNUSED2" + "\t" + BinaryArrayToHexString(configClient.GetFieldData("UNUSED2")) + newLine);

                    // MAIN_SW, like DATIM, is decoded as ASCII text.
                    byte[] mainSW = configClient.GetFieldData("MAIN_SW");
                    streamWriter.Write("MAIN_SW" + "\t" + Encoding.ASCII.GetString(mainSW) + newLine);
                    
                }
            }
            catch (Exception exception)
            {
                // Any failure inside the try, whether from GetFieldData, opening the file or
                // writing, is logged and turned into a false return.
                LogWriter.Write(exception);
                status = false;
            }
            finally
            {
                // Runs on both success and failure, so the exit is logged either way.
                LogWriter.Write(LogWriter.Level.Debug, "IQ2Insight1FileFormatter ---> FormatAndSaveConfigFile");
            }
            return status;
        }

        public bool FormatAndSaveDataLogFile(string filePath, IConfigurationClient configClient)
        {
            bool status = true;
            if (configClient == null)
            {
                throw new ArgumentNullException("configClient");
            }

            try
            {
                string ucfPath = string.Empty;  // ucf file stands for configuration file, which is same as Insight I

                try
                {
                    // The configuration file goes beside the log with the same base name; for
                    // example "D:\logs\A1.dat" gives "D:\logs\A1.ucf".
                    ucfPath = Path.GetDirectoryName(filePath) + "\\" + Path.GetFileNameWithoutExtension(filePath) + ".ucf";
                }
                catch (Exception)
                {
                    // If building that path throws, a name in the root of C: carrying the current
                    // local time is used instead.
                    ucfPath = "C:\\Config File (" + DateTime.Now.ToString() + ").ucf";
                }

                // automatically download and save the configuration file
                FormatAndSaveConfigFile(ucfPath, configClient);

                // FileMode.Create replaces any existing file at this path; the stream is then
                // handed to the BinaryWriter, whose disposal closes it.
                FileStream fileStream = new FileStream(filePath, FileMode.Create);
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                using (BinaryWriter binaryWriter = new BinaryWriter(fileStream))
                {
                    //download sync counter, rtc counter, serial number, download time, main sw version
                    uint sync = BitConverter.ToUInt32(configClient.GetFieldData("SYNC"), 0);
                    string strSync = sync.ToString();
                    byte[] syncBytes = asciiEncoding.GetBytes(strSync);
                    // The counter's decimal text is left-padded with ASCII '0' bytes to 12
                    // characters, so 1234 becomes "000000001234"; a uint has at most 10 digits, so
                    // diff is always at least 2 here.
                    int diff = 12 - syncBytes.Length;
                    if (diff > 0)
                    {
                        byte[] zeroBytes = Enumerable.Repeat((byte)0x30, diff).ToArray<byte>();
                        binaryWriter.Write(zeroBytes);
                    }
                    binaryWriter.Write(syncBytes);
                    binaryWriter.Write((byte)0x09);//tab

                    // The RTC counter gets the same 12-character zero padding as the sync counter.
                    uint rtc = BitConverter.ToUInt32(configClient.GetFieldData("RTC"), 0);
                    byte[] rtcBytes = asciiEncoding.GetBytes(rtc.ToString());
                    diff = 12 - rtcBytes.Length;
                    if (diff > 0)
                    {
                        byte[] zeroBytes = Enumerable.Repeat((byte)0x30, diff).ToArray<byte>();
                        binaryWriter.Write(zeroBytes);
                    }
                    binaryWriter.Write(rtcBytes);
                    binaryWriter.Write((byte)0x09);//tab

                    
                    // The serial number is taken from the log file's base name, not from the
                    // client.
                    string serialnum = System.IO.Path.GetFileNameWithoutExtension(filePath);
                    byte[] serialBytes = asciiEncoding.GetBytes(serialnum);
                    diff = 12 - serialBytes.Length;
                    // The serial field is right-aligned in 12 bytes: a shorter name gets leading
                    // spaces ("AB123" gets seven), a longer one keeps only its last 12 bytes, and
                    // an exact fit is written as is.
                    if (diff > 0)
                    {
                        byte[] zeroBytes = Enumerable.Repeat((byte)0x20, diff).ToArray<byte>();
                        binaryWriter.Write(zeroBytes);

                        binaryWriter.Write(serialBytes);
                    }
                    else
                    {
                        if (serialBytes.Length > 12)
                        {
                            binaryWriter.Write(serialBytes, serialBytes.Length - 12, 12);
                        }
                        else if(diff == 0)
                        {
                            binaryWriter.Write(serialBytes);
                        }

                    }
                    
                    binaryWriter.Write((byte)0x09);//tab

                    // The download time is the local clock at save time; its day and month names
                    // follow the current culture, so this field has no fixed width.
                    String dateValue = System.DateTime.Now.ToString("ddd dd MMM yyyy HH:mm:ss");
                    byte[] dateByte = asciiEncoding.GetBytes(dateValue);

                    binaryWriter.Write(dateByte);


                    binaryWriter.Write((byte)0x09);//tab

                    byte[] swVersionBytes = configClient.GetFieldData("MAIN_SW");
                    // The software version fills exactly 4 bytes: a 2-byte value gets two leading
                    // ASCII '0' bytes, and a 6-byte value is cut to its first 4.
                    diff = 4 - swVersionBytes.Length;
                    if (diff > 0)
                    {
                        byte[] zeroBytes = Enumerable.Repeat((byte)0x30, diff).ToArray<byte>();
                        binaryWriter.Write(zeroBytes);
                    }
                    binaryWriter.Write(swVersionBytes, 0, Math.Min(4, swVersionBytes.Length));
                    binaryWriter.Write((byte)0x09);//tab

                    //download Output Relay Configuration
                    binaryWriter.Write(configClient.GetFieldData("RELAY_CONFIG"));

                    binaryWriter.Write((byte)0x09);//tab

                    //actuator Configuration
                    binaryWriter.Write(configClient.GetFieldData("ACTUATOR_CONFIG_DATA"));

                    binaryWriter.Write((byte)0x09);//tab

                    //download Stroke Constraints and RES COUNT
                    binaryWriter.Write(configClient.GetFieldData("STROKE_CONSTRANT"));

                    // No tab separates the stroke constraints from the resolver count, so the two
                    // fields sit back to back.
                    binaryWriter.Write(configClient.GetFieldData("RESOLVER_COUNT"));
                    //Token
                    binaryWriter.Write((byte)0x1A);
                    // The 0x1A byte and this carriage return end the header; the data log blocks
                    // follow.
                    binaryWriter.Write((byte)0x0D);



                    //module & datablocks
                    byte[] dataBlockIDs = configClient.GetAvailableDataBlockIDs();

                    // Blocks are written in the order the client lists their IDs, each followed by
                    // a carriage return byte.
                    foreach (byte blockID in dataBlockIDs)
                    {
                        binaryWriter.Write(configClient.GetDataLogBlock(blockID));
                        binaryWriter.Write((byte)0x0D);
                    }

                    // Closing the BinaryWriter also closes the FileStream it wraps, before the
                    // using block disposes it.
                    binaryWriter.Close();
                }
            }
            catch (Exception exception)
            {
                // A failure in the configuration save does not reach this handler, because that
                // method catches its own errors and its result is not checked, so the data log is
                // still written.
                LogWriter.Write(exception);
                status = false;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.Debug, "IQ2Insight1FileFormatter ---> FormatAndSaveDataLogFile");
            }


            return status;
        }

    }
}
