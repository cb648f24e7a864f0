using System;
using System.IO;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager.MissionCommands
{
    /// <summary>
    /// Tells the BST to write a value to an index of an actuator object.
    /// </summary>
    [Serializable]
    class WriteValueToIndex : MissionCommand
    {
        #region Private Members
        MissionFatality _missionFatality;
        ushort _objectID;
        byte _indexID;
        byte[] _indexData;
        #endregion

        #region Public Members

        public WriteValueToIndex(MissionFatality missionFatality, ushort objectID, byte indexID, byte[] indexData)
        {
            _opCode = (byte)MissionCommandsOpCodes.WRITE_INDEX;
            _missionFatality = missionFatality;
            _objectID = objectID;
            _indexID = indexID;
            _indexData = indexData ?? new byte[0];
        }

        public override byte[] GetBytes()
        {
            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            writer.Write(_opCode);
            writer.Write((byte)(_missionFatality == MissionFatality.FATAL ? 1 : 0));
            writer.Write(CustomBitConverter.GetBytes(_objectID));
            writer.Write(_indexID);
            writer.Write((byte)_indexData.Length);
            writer.Write(_indexData);

            _missionCommand = memStream.ToArray();
            writer.Close();
            memStream.Close();
            return base.GetBytes();
        }

        #endregion
    }
}
