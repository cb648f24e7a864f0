using System;
using System.Linq;
using System.Text;
using System.IO;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.Resources;

namespace Dorrero.InsightII.ConfigurationManager.MissionCommands
{
    /// <summary>
    /// Opcode 102 command that tells the device to update firmware from a stored file and checks it
    /// against fileCRC.
    /// </summary>
    [Serializable()]
    class UpdateFirmware : MissionCommand
    {
        /// <summary>
        /// Constructor for Firmware update command
        /// </summary>
        /// <param name="fileID">OM file id</param>
        /// <param name="assetID"></param>
        /// <param name="fileCRC"></param>
        /// <param name="missionFatality">The mission fatality.</param>
        public UpdateFirmware(MissionFatality missionFatality, UInt16 fileID, UInt16 assetID, UInt16 firmwareAssetID, UInt16 fileCRC, string swVersion)
        {
            _opCode = 102;
            _missionFatality = missionFatality;
            _fileID = fileID;
            _assetID = assetID;
            _firmwareAssetID = firmwareAssetID;
            _fileCRC = fileCRC;
            _swVersion = swVersion;
        }

        private MissionFatality _missionFatality;
        private UInt16 _assetID;
        private UInt16 _fileID;
        private UInt16 _firmwareAssetID;
        private UInt16 _fileCRC;
        string _swVersion = string.Empty;

        /// <summary>
        /// Gets or sets the fileID.
        /// </summary>
        /// <value>The fileID.</value>
        public UInt16 FileID
        {
            get { return _fileID; }
            set { _fileID = value; }
        }

        /// <summary>
        /// Gets or sets the file CRC.
        /// </summary>
        /// <value>The file CRC.</value>
        public UInt16 FileCRC
        {
            get { return _fileCRC; }
            set { _fileCRC = value; }
        }

        /// <summary>
        /// Software Version
        /// </summary>
        public string SoftwareVersion
        {
            get { return _swVersion; }
            set { _swVersion = value; }
        }

        /// <summary>
        /// Convert to To Bytes
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            /// Create memory stream
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            /// Write Operation code
            bw.Write(_opCode);

            /// Fatality
            if (_missionFatality.Equals(MissionFatality.FATAL))
            {
                // The fatality flag is 1 for FATAL and 0 for NON_FATAL. Any other value writes no
                // byte, which shifts every field after it.
                bw.Write((Byte)(0x01));
            }
            else if (_missionFatality.Equals(MissionFatality.NON_FATAL))
            {
                bw.Write((Byte)(0x00));
            }

            /// FileID
            bw.Write(CustomBitConverter.GetBytes(_fileID));

            /// Asset ID from OM
            /// to store output of the updating firmware
            bw.Write(CustomBitConverter.GetBytes(_assetID));

            // Firmware asset ID, written directly after the output asset ID. The order of these
            // fields is fixed by the command layout.
            bw.Write(CustomBitConverter.GetBytes(_firmwareAssetID));

            /// FileCRC
            bw.Write(CustomBitConverter.GetBytes(_fileCRC));

            // The version length is one byte, so versions over 255 characters get a truncated
            // count. The count is in characters, not bytes.
            bw.Write((Byte)_swVersion.Length);
            if (_swVersion.Length > 0)
                bw.Write(Encoding.ASCII.GetBytes(_swVersion));


            _missionCommand = ms.ToArray();
            bw.Close();
            ms.Close();

            // The payload must be stored in _missionCommand before the base call, because the base
            // adds the length and CRC.
            return base.GetBytes();
        }
    }
}
