using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.CommunicationManager.Commands;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Base for commands framed as [2-byte length][payload][2-byte Modbus CRC].
    /// </summary>
    [Serializable]
    public abstract class MissionCommand
    {
        #region PublicMembers
        /// <summary>
        /// Convert to To Bytes
        /// </summary>
        /// <returns></returns>
        public virtual byte[] GetBytes()
        {
            /// Create memory stream
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            // The length counts the payload plus the 2 CRC bytes. For example, a 12-byte payload
            // gives 14. It assumes _missionCommand was set by an override before this runs.
            bw.Write(CustomBitConverter.GetBytes((UInt16)(_missionCommand.Length + 2)));
            bw.Write(_missionCommand);

            /// Clculate Checksum and copy in output byte array
            bw.Write(GetChecksumBytes(ms.ToArray()));
            byte[] tempArr = ms.ToArray();
            bw.Close();
            ms.Close();
            return tempArr;
        }

        #endregion PublicMembers

        #region Protected members
        /// <summary>
        /// Mission Command
        /// </summary>
        protected byte[] _missionCommand;

        /// <summary>
        /// Mission Op Code
        /// </summary>
        protected byte _opCode;

        /// <summary>
        /// Mission Length
        /// </summary>
        protected UInt16 _length;

        /// <summary>
        /// Fatality
        /// </summary>
        protected MissionFatality Fatality;

        /// <summary>
        /// CRC
        /// </summary>
        protected UInt16 _crc;
        #endregion protected members

        #region Private Method Declarations
        /// <summary>
        /// Calculate Checksum.
        /// </summary>
        /// <param name="writeDataArray">The data.</param>
        /// <returns></returns>
        private byte[] GetChecksumBytes(byte[] writeDataArray)
        {
            CRC_Modbus crcModebus = new CRC_Modbus();
            // The 16-bit CRC is serialized with CustomBitConverter, the same byte order as the
            // length field.
            return Utilities.CustomBitConverter.GetBytes((UInt16)crcModebus.CRC16(writeDataArray, writeDataArray.Length));
        }
        #endregion  Private Method Declarations
    }
}
