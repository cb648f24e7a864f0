using System;
using System.IO;
using System.Text;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Header of a file held on the BST (object 0x0702). After a 4-byte size and a 1-byte version
    /// every field follows a 1-byte presence flag (0 = absent); see ParseBSTHeader in
    /// BSTConfigurationHandlerSingleton. Multi-byte values are big-endian.
    /// </summary>
    public class BSTFileHeader
    {
        #region PublicMembers

        public UInt16 usIdentifier;
        public byte byteNumActuatorTypes;
        public byte[] arrDeviceTypes;
        public byte byteDirection;
        public UInt32 uiBTSTFileWriteTimestamp;
        public UInt32 uiMainBoardConnectionTimestamp;
        public byte bytePacketType;
        public UInt32 uiDataLength;
        public byte byteSoftwareVersionLength;
        public byte byteSoftwareVersion;
        public string swVersion;
        public byte byteActuatorSerialNumLength;
        public string ActuatorSerialNum;
        public UInt32 uiBTSTConnectionTimestamp;
        public UInt32 uiBTSTMissionStartTimestamp;
        public UInt16 usActuatorFileID;

        /// <summary>
        /// Header format version written by GetBytes.
        /// </summary>
        public const byte HEADER_VERSION = 1;

        #endregion PublicMembers

        #region PublicMethods

        /// <summary>
        /// Returns the header in the layout the parser reads. The software version is written only
        /// in its "Vnnn" form (at least 4 characters), which the parser needs.
        /// </summary>
        public byte[] GetBytes()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(new byte[sizeof(UInt32)]);
                writer.Write(HEADER_VERSION);

                WriteField(writer, CustomBitConverter.GetBytes(usIdentifier));
                WriteField(writer, new byte[] { byteNumActuatorTypes });
                bool hasTypes = arrDeviceTypes != null && byteNumActuatorTypes > 0;
                WriteField(writer, hasTypes ? arrDeviceTypes : null);
                WriteField(writer, new byte[] { byteDirection });
                WriteField(writer, CustomBitConverter.GetBytes(uiBTSTFileWriteTimestamp));
                WriteField(writer, CustomBitConverter.GetBytes(uiMainBoardConnectionTimestamp));
                WriteField(writer, new byte[] { bytePacketType });
                writer.Write((byte)0); // reserved
                WriteField(writer, CustomBitConverter.GetBytes(uiDataLength));

                byte[] version = (swVersion != null && swVersion.Length >= 4) ? Encoding.ASCII.GetBytes(swVersion) : null;
                WriteField(writer, version == null ? null : new byte[] { (byte)version.Length });
                WriteField(writer, version);

                byte[] serial = string.IsNullOrEmpty(ActuatorSerialNum) ? null : Encoding.ASCII.GetBytes(ActuatorSerialNum);
                WriteField(writer, serial == null ? null : new byte[] { (byte)serial.Length });
                WriteField(writer, serial);

                WriteField(writer, CustomBitConverter.GetBytes(uiBTSTConnectionTimestamp));
                WriteField(writer, CustomBitConverter.GetBytes(uiBTSTMissionStartTimestamp));
                WriteField(writer, CustomBitConverter.GetBytes(usActuatorFileID));
                writer.Flush();

                byte[] header = stream.ToArray();
                Array.Copy(CustomBitConverter.GetBytes((UInt32)header.Length), header, sizeof(UInt32));
                return header;
            }
        }

        #endregion PublicMethods

        #region PrivateMethods

        /// <summary>
        /// Writes the presence flag, then the value when there is one.
        /// </summary>
        private static void WriteField(BinaryWriter writer, byte[] value)
        {
            writer.Write((byte)(value == null ? 0 : 1));
            if (value != null)
            {
                writer.Write(value);
            }
        }

        #endregion PrivateMethods
    }
}
