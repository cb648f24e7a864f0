using System;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// One file of a BST file package, as its header describes it.
    /// </summary>
    public class BSTFile
    {
        #region PublicMembers

        public string _serialNumber;
        public ushort _uniqueFileID;
        public BSTFileType _bstFileType;
        public ushort _actuatorFileID;
        public ConfigurationHeader _configHeader;
        public string _swVersion = string.Empty;
        public uint _uiBTSTFileWriteTimestamp;
        public uint _uiMainBoardConnectionTimestamp;

        #endregion PublicMembers

        #region Constructors

        /// <param name="serialNumber">Serial number of the actuator the file came from.</param>
        /// <param name="uniqueFileID">ID that selects the file on the BST.</param>
        /// <param name="bstFileType">Type of the file.</param>
        /// <param name="actuatorFileID">ID of the file on the actuator.</param>
        /// <param name="configHeader">Device type and software version of the actuator.</param>
        public BSTFile(string serialNumber, ushort uniqueFileID, BSTFileType bstFileType, ushort actuatorFileID, ConfigurationHeader configHeader)
        {
            _serialNumber = serialNumber;
            _uniqueFileID = uniqueFileID;
            _bstFileType = bstFileType;
            _actuatorFileID = actuatorFileID;
            _configHeader = configHeader;
        }

        /// <param name="swVersion">Software version text of the (IQ2) actuator.</param>
        public BSTFile(string serialNumber, ushort uniqueFileID, BSTFileType bstFileType, ushort actuatorFileID, ConfigurationHeader configHeader, string swVersion)
            : this(serialNumber, uniqueFileID, bstFileType, actuatorFileID, configHeader)
        {
            _swVersion = swVersion;
        }

        /// <param name="fileWriteTimestamp">BST tick at which the file was written.</param>
        /// <param name="mainBoardConnectionTimestamp">Actuator clock when the BST connected.</param>
        public BSTFile(string serialNumber, ushort uniqueFileID, BSTFileType bstFileType, ushort actuatorFileID, ConfigurationHeader configHeader, string swVersion, uint fileWriteTimestamp, uint mainBoardConnectionTimestamp)
            : this(serialNumber, uniqueFileID, bstFileType, actuatorFileID, configHeader, swVersion)
        {
            _uiBTSTFileWriteTimestamp = fileWriteTimestamp;
            _uiMainBoardConnectionTimestamp = mainBoardConnectionTimestamp;
        }

        #endregion Constructors
    }
}
