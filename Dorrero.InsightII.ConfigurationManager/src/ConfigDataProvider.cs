using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// The configuration files of one actuator (file → object → index), with the device type and
    /// software version they belong to.
    /// </summary>
    public sealed class ConfigDataProvider : IEnumerable<ConfigFileMetaData>
    {
        private List<ConfigFileMetaData> _filesList = new List<ConfigFileMetaData>();

        // Use a dictionary of file meta data to be able to access a file by ID without searching the whole list.
        private Dictionary<UInt16, ConfigFileMetaData> _filesMap = new Dictionary<UInt16, ConfigFileMetaData>();

        public ConfigDataProvider()
        {
        }

        /// <summary>
        /// Device type code of the configuration.
        /// </summary>
        public byte DeviceType { get; set; }

        /// <summary>
        /// Software version of the configuration.
        /// </summary>
        public UInt32 SWVersion { get; set; }

        public ReadOnlyCollection<ConfigFileMetaData> Files
        {
            get { return _filesList.AsReadOnly(); }
        }

        /// <summary>
        /// Returns null when no file has this ID.
        /// </summary>
        public ConfigFileMetaData this[UInt16 fileID]
        {
            get
            {
                ConfigFileMetaData fileMetaData = null;
                _filesMap.TryGetValue(fileID, out fileMetaData);
                return fileMetaData;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _filesList.GetEnumerator();
        }

        public IEnumerator<ConfigFileMetaData> GetEnumerator()
        {
            return _filesList.GetEnumerator();
        }

        internal void AddFileMetaData(ConfigFileMetaData fileMetaData)
        {
            _filesList.Add(fileMetaData);
            _filesMap[fileMetaData.ID] = fileMetaData;
        }

        /// <summary>
        /// Raw data of every used file, keyed by file ID, as the device file holds it: the data
        /// length (4), then [object ID (2)][index ID (1)][length (1)][value] for each used index.
        /// </summary>
        public Dictionary<UInt16, byte[]> GetRawConfigurations()
        {
            return GetRawConfigurations(null);
        }

        /// <summary>
        /// As GetRawConfigurations(), leaving out the indexes listed per file and object
        /// (read-only and dynamic indexes, which must not be written).
        /// </summary>
        public Dictionary<UInt16, byte[]> GetRawConfigurations(Dictionary<UInt16, Dictionary<UInt16, List<UInt16>>> readOnly_Dynamic_File_Object_Index)
        {
            Dictionary<UInt16, byte[]> rawConfigurations = new Dictionary<UInt16, byte[]>();
            foreach (ConfigFileMetaData file in _filesList)
            {
                if (file.IsUnUsed)
                {
                    continue;
                }
                Dictionary<UInt16, List<UInt16>> excludedObjects = null;
                if (readOnly_Dynamic_File_Object_Index != null)
                {
                    readOnly_Dynamic_File_Object_Index.TryGetValue(file.ID, out excludedObjects);
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(new byte[sizeof(UInt32)], 0, sizeof(UInt32));
                    foreach (ObjectMetaData obj in file)
                    {
                        if (obj.IsUnUsed)
                        {
                            continue;
                        }
                        List<UInt16> excludedIndexes = null;
                        if (excludedObjects != null)
                        {
                            excludedObjects.TryGetValue(obj.ID, out excludedIndexes);
                        }
                        foreach (IndexMetaData index in obj)
                        {
                            if (index.IsUnUsed || (excludedIndexes != null && excludedIndexes.Contains(index.ID)))
                            {
                                continue;
                            }
                            stream.Write(CustomBitConverter.GetBytes(obj.ID), 0, 2);
                            stream.WriteByte(index.ID);
                            stream.WriteByte((byte)index.Value.Length);
                            stream.Write(index.Value, 0, index.Value.Length);
                        }
                    }
                    byte[] rawFile = stream.ToArray();
                    Array.Copy(CustomBitConverter.GetBytes((UInt32)(rawFile.Length - sizeof(UInt32))), rawFile, sizeof(UInt32));
                    rawConfigurations[file.ID] = rawFile;
                }
            }
            return rawConfigurations;
        }
    }
}
