/*
 * Holds one operation of a BST file: its ID, comment, fatality, execution permission, file type
 * and an ordered list of mission commands. The constructor sets the fixed attributes, and
 * AddCommand builds up the command list. The first entry of that list is read as a StartOperation
 * to supply the serial number, password and actuator types. GetBytes joins the bytes of all
 * commands in list order. Clone makes a deep copy through binary serialization. Two operations are
 * equal when their identity names match after trimming.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Dorrero.InsightII.ConfigurationManager.MissionCommands;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Represents the BST file line
    /// </summary>
    [Serializable]
    public class MissionOperation : ICloneable, IEquatable<MissionOperation>
    {
        #region Private Members  

        /// <summary>
        /// Serves as the start of OperationName and MissionIdentityName, and MissionTypeName
        /// returns it unchanged.
        /// </summary>
        string _operationComment = string.Empty;
        string _operationDisplayName = string.Empty;

        MissionExecutionPermission _permission = MissionExecutionPermission.READONLY;
        /// <summary>
        /// Null until the first AddCommand. The serial number, password and actuator type getters
        /// read index 0 as a StartOperation.
        /// </summary>
        List<MissionCommand> _missionCommands;
        ushort _operationID;
        /// <summary>
        /// Holds the result of the most recent GetBytes call.
        /// </summary>
        byte[] _missionOperation;
        /// <summary>
        /// Set from the file type in the constructor. It can later be changed through
        /// IsFileExpected without FileType changing.
        /// </summary>
        bool _expectsFile;
        BSTFileType _fileType;
        string _serialNumber = string.Empty;
        string _password = string.Empty;
        byte[] _actuatorTypes;
        MissionFatality _fatality;
        MissionExecutionPermission _missionExecutionPermission;
        #endregion

        #region Public Members

        ///<summary>
        ///OperationID of the BST file.
        ///</summary>
        public ushort OperationID
        {
            get
            {
                return _operationID;
            }
        }

        /// <summary>
        /// Serial Number
        /// </summary>
        public string SerialNumber
        {
            get
            {
                // The cast uses "as", so the first command must be a StartOperation for this
                // getter to return a serial number.
                StartOperation startOperation = _missionCommands[0] as StartOperation;
                return startOperation.SerialNumber;
            }
        }

        /// <summary>
        /// Operation comment.
        /// </summary>
        public string MissionTypeName
        {
            get
            {
                return _operationComment;
            }
        }

        ///<summary>
        ///Operational Name of the BST file.
        ///</summary>
        public string OperationName
        {
            get
            {
                // When commands exist, the serial number follows a space: comment "Calibrate" and
                // serial "A1" give "Calibrate A1". With no commands only the comment is returned.
                if (_missionCommands != null)
                {
                    StartOperation startOperation = _missionCommands[0] as StartOperation;
                    return _operationComment + " " + startOperation.SerialNumber;
                }
                return _operationComment;
            }
        }

        ///<summary>
        /// Operational Display Name in Mission Applications.
        ///</summary>
        public string OperationDispalyName
        {
            get
            {
                return _operationDisplayName;
            }
        }

        ///<summary>
        ///Operational Name of the BST file.
        ///</summary>
        public string MissionIdentityName
        {
            get
            {
                // Actuator types also come from the first StartOperation. When present, their text
                // form is appended directly after the trimmed serial with no separator.
                if (ActuatorTypes != null)
                {
                    StartOperation startOperation = _missionCommands[0] as StartOperation;
                    return _operationComment + " " + startOperation.SerialNumber.Trim() + CustomBitConverter.ToString(ActuatorTypes);
                }
                else
                {
                    StartOperation startOperation = _missionCommands[0] as StartOperation;
                    return _operationComment + " " + startOperation.SerialNumber.Trim();
                }
            }
        }

        /// <summary>
        /// Operation Password
        /// </summary>
        public string Password
        {
            get
            {
                StartOperation startOperation = _missionCommands[0] as StartOperation;
                return startOperation.Password;
            }
        }

        /// <summary>
        /// Commands
        /// </summary>
        public List<MissionCommand> Commands
        {
            get
            {
                // Returns the live list, so items added here skip AddCommand. The value is null
                // before the first command is added.
                return _missionCommands;
            }
        }

        /// <summary>
        /// Gets or sets whether a file is expected.
        /// </summary>
        public bool IsFileExpected
        {
            get
            {
                return _expectsFile;
            }
            set
            {
                _expectsFile = value;
            }
        }

        /// <summary>
        /// Associated actuator type coresponding to the BST file
        /// </summary>
        public byte[] ActuatorTypes
        {
            get
            {
                StartOperation startOperation = _missionCommands[0] as StartOperation;
                return startOperation.ActuatorTypes;
            }
        }

        /// <summary>
        /// Gets file type.
        /// </summary>
        public BSTFileType FileType
        {
            get
            {
                return _fileType;
            }
            set
            {
                _fileType = value;
            }
        }

        /// <summary>
        /// Reports the execution permission passed to the constructor.
        /// </summary>
        public MissionExecutionPermission Permission
        {
            get { return _missionExecutionPermission; }
        }

        public MissionFatality Fatality
        {
            get { return _fatality; }
        }

        #endregion

        #region Constructor

        public MissionOperation(ushort operationID, string strOperationComment,
            MissionFatality missionOperationFatality,
            MissionExecutionPermission missionExecutionPermission,
            BSTFileType bstFileType, string operationDisplayName)
        {
            _operationID = operationID;
            _operationComment = strOperationComment;
            _fatality = missionOperationFatality;
            _missionExecutionPermission = missionExecutionPermission;
            _fileType = bstFileType;
            // A file is expected for every file type except NONE.
            if (_fileType == BSTFileType.NONE)
            {
                _expectsFile = false;
            }
            else
            {
                _expectsFile = true;
            }
            _operationDisplayName = operationDisplayName;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the list on first use. Duplicates are allowed, and the order of addition is the
        /// order GetBytes writes.
        /// </summary>
        public void AddCommand(MissionCommand missionCommand)
        {
            if (_missionCommands == null)
            {
                _missionCommands = new List<MissionCommand>();
            }
            _missionCommands.Add(missionCommand);
        }

        /// <summary>
        /// Does nothing before any command has been added. As with List.Remove, only the first
        /// matching entry is removed.
        /// </summary>
        public void RemoveCommand(MissionCommand missionCommand)
        {
            if (_missionCommands != null)
            {
                _missionCommands.Remove(missionCommand);
            }
        }

        /// <summary>
        /// Provides byte array of all mission commands.
        /// </summary>
        /// <returns>Bytes of the mission operation.</returns>
        public byte[] GetBytes()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            // Each command builds its bytes at this call, so the output reflects the commands'
            // current state. For two commands of 9 and 4 bytes, the result is 13 bytes with the
            // first command's bytes first.
            foreach (MissionCommand mCommand in _missionCommands)
            {
                writer.Write(mCommand.GetBytes());
            }
            _missionOperation = memoryStream.ToArray();
            writer.Close();
            memoryStream.Close();
            return _missionOperation;
        }

        /// <summary>
        /// Clone the mission operations.
        /// </summary>
        /// <returns>Mission operation object.</returns>
        public object Clone()
        {
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            // BinaryFormatter needs this class and every object it reaches, including each
            // command, to be marked Serializable. The returned copy shares no references with the
            // original.
            binaryFormatter.Serialize(memStream, this);

            //Set the position to the beginning of the stream.
            memStream.Position = 0;

            object returnValue = binaryFormatter.Deserialize(memStream);
            memStream.Close();

            return (returnValue);
        }
        #endregion

        #region Equatable Impl
        /// <summary>
        /// Only identity names are compared, so operations with different IDs or commands are equal
        /// when comment, trimmed serial and actuator types give the same text.
        /// </summary>
        public bool Equals(MissionOperation other)
        {
            if (other.MissionIdentityName.Trim() == this.MissionIdentityName.Trim())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
