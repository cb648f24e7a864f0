using System;
using System.IO;
using System.Text;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager.MissionCommands
{
    /// <summary>
    /// First command of every mission operation: operation ID and name, the actuator types and
    /// serial number it applies to, fatality, the 8-character (ROT13) password and the permission.
    /// </summary>
    [Serializable]
    class StartOperation : MissionCommand
    {
        #region Private Members
        private const int PASSWORD_LENGTH = 8;

        MissionFatality _missionFatality;
        MissionExecutionPermission _permission;
        ushort _operationID;
        string _operationName;
        #endregion

        #region Public Members

        public StartOperation(ushort operationID, string operationName, byte[] actuatorTypes, string serialNumber, string password,
            MissionFatality missionFatality, MissionExecutionPermission permission)
        {
            _opCode = (byte)MissionCommandsOpCodes.START_OPERATION;
            _operationID = operationID;
            _operationName = operationName ?? string.Empty;
            ActuatorTypes = actuatorTypes;
            SerialNumber = serialNumber ?? string.Empty;
            Password = password ?? string.Empty;
            _missionFatality = missionFatality;
            _permission = permission;
        }

        /// <summary>
        /// Serial number of the actuator the operation is for.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Operation password as stored (ROT13).
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Actuator type codes the operation is for; null for none.
        /// </summary>
        public byte[] ActuatorTypes { get; set; }

        public override byte[] GetBytes()
        {
            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            writer.Write(_opCode);
            writer.Write(CustomBitConverter.GetBytes(_operationID));
            WriteText(writer, _operationName);
            byte[] types = ActuatorTypes ?? new byte[0];
            writer.Write((byte)types.Length);
            writer.Write(types);
            WriteText(writer, SerialNumber);
            writer.Write((byte)(_missionFatality == MissionFatality.FATAL ? 1 : 0));
            byte[] password = new byte[PASSWORD_LENGTH];
            byte[] passwordText = Encoding.ASCII.GetBytes(Password ?? string.Empty);
            Array.Copy(passwordText, password, Math.Min(PASSWORD_LENGTH, passwordText.Length));
            writer.Write(password);
            // On the wire the permissions are numbered 1 to 3, as the mission file parser reads them.
            writer.Write((byte)(_permission == MissionExecutionPermission.DORRERO ? 3 : (int)_permission));

            _missionCommand = memStream.ToArray();
            writer.Close();
            memStream.Close();
            return base.GetBytes();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Writes a 1-byte length followed by the ASCII text.
        /// </summary>
        private static void WriteText(BinaryWriter writer, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text ?? string.Empty);
            writer.Write((byte)bytes.Length);
            writer.Write(bytes);
        }
        #endregion
    }
}
