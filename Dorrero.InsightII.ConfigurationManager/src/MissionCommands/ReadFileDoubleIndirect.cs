using System;
using System.IO;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager.MissionCommands
{
    /// <summary>
    /// Tells the BST to read a file of the given type from the actuator, found through two
    /// indexes of an object.
    /// </summary>
    [Serializable]
    class ReadFileDoubleIndirect : MissionCommand
    {
        #region Private Members
        MissionFatality _missionFatality;
        ushort _objectID;
        byte _primaryIndex;
        byte _secondaryIndex;
        BSTFileType _fileType;
        #endregion

        #region Public Members

        public ReadFileDoubleIndirect(MissionFatality missionFatality, ushort objectID, byte primaryIndex, byte secondaryIndex, BSTFileType fileType)
        {
            _opCode = (byte)MissionCommandsOpCodes.READ_FILE_DOUBLE_INDIRECT;
            _missionFatality = missionFatality;
            _objectID = objectID;
            _primaryIndex = primaryIndex;
            _secondaryIndex = secondaryIndex;
            _fileType = fileType;
        }

        public override byte[] GetBytes()
        {
            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            writer.Write(_opCode);
            writer.Write((byte)(_missionFatality == MissionFatality.FATAL ? 1 : 0));
            writer.Write(CustomBitConverter.GetBytes(_objectID));
            writer.Write(_primaryIndex);
            writer.Write(_secondaryIndex);
            writer.Write((byte)_fileType);

            _missionCommand = memStream.ToArray();
            writer.Close();
            memStream.Close();
            return base.GetBytes();
        }

        #endregion
    }
}
