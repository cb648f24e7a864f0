/*
 * Builds the byte form of a mission command that ties an object ID to a file ID and a file CRC.
 * The constructor fixes the operation code and stores the fatality and the three IDs. GetBytes
 * writes them in a fixed order into the inherited _missionCommand field, then returns what the
 * base MissionCommand.GetBytes produces.
 */
using System.IO;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager.MissionCommands
{
    /// <summary>
    /// Provides write file to object ID (0x0022) command.
    /// </summary>
    [System.Serializable]
    class WriteFileToObjectID : MissionCommand
    {
        #region Private Members
        /// <summary>
        /// GetBytes encodes this as a single flag byte: 1 for FATAL, 0 for NON_FATAL.
        /// </summary>
        MissionFatality _missionFatality;
        /// <summary>
        /// Set only by the constructor; unlike the file ID and CRC, there is no property to change
        /// it.
        /// </summary>
        ushort _objectID;
        ushort _fileID;
        ushort _fileCRC; 

        #endregion

        #region Public Members

        public WriteFileToObjectID(MissionFatality missionFatality, ushort objectID, ushort fileID, ushort fileCRC)
        {
            _opCode = 0x0022;
            _missionFatality = missionFatality;
            _objectID = objectID;
            _fileCRC = fileCRC;
            _fileID = fileID;
        }

        /// <summary>
        /// Gets or sets File ID
        /// Min value: 0
        /// Max Value: 65535
        /// </summary>
        public ushort FileID
        {
            get { return _fileID; }
            set { _fileID = value; }
        }

        /// <summary>
        /// Gets or sets File CRC
        /// Min value: 0
        /// Max Value: 65535
        /// </summary>
        public ushort FileCRC
        {
            get { return _fileCRC; }
            set { _fileCRC = value; }
        }

        public override byte[] GetBytes()
        {
            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            // The command's byte order is operation code, fatality flag, object ID, file ID, file
            // CRC. Changing the order of these writes changes the encoding.
            writer.Write(_opCode);
            if (_missionFatality == MissionFatality.FATAL)
            {
                writer.Write((byte)1);
            }
            else if (_missionFatality == MissionFatality.NON_FATAL)
            {
                writer.Write((byte)0);
            }
            writer.Write(CustomBitConverter.GetBytes(_objectID));
            writer.Write(CustomBitConverter.GetBytes(_fileID));
            writer.Write(CustomBitConverter.GetBytes(_fileCRC));
            // The inherited field gets the newly built bytes before control passes to the base
            // GetBytes, so changes made through FileID or FileCRC appear at the next GetBytes
            // call.
            _missionCommand = memStream.ToArray();
            writer.Close();
            memStream.Close();
            return base.GetBytes();
        }

        #endregion
    }
}
