using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// The rest of IConfigurationClient for IQ2 packages on a BST. IQ2 files are raw images
    /// (see GetRawIQ2Configurations and SaveConfiguration), not object/index configurations, so the
    /// provider carries only the header and the actuator operations are not supported.
    /// </summary>
    public partial class BSTIQ2ConfigurationClient
    {
        #region IConfigurationClient Members

        /// <summary>
        /// Device type and software version of the package, with no files.
        /// </summary>
        public ConfigDataProvider Configurations
        {
            get
            {
                if (_configDataProvider == null)
                {
                    _configDataProvider = new ConfigDataProvider();
                    _configDataProvider.DeviceType = _configHeader.DeviceType;
                    _configDataProvider.SWVersion = _configHeader.SwVersion;
                }
                return _configDataProvider;
            }
        }

        public ConfigurationHeader GetConfigHeader()
        {
            return _configHeader;
        }

        public byte[] GetRawDynamicIndexData(ushort objectID, ushort indexID, int indexLength)
        {
            return null;
        }

        public void SaveConfiguration(string acfFileName, ReadOnlyCollection<IndexMetaData> dynamicIndexMetadata, ADFMetaData adfMetadata)
        {
            SaveConfiguration(acfFileName);
        }

        public void SaveConfiguration(string saveFileName)
        {
            throw new NotImplementedException("IQ2 files are saved in the Insight I formats only.");
        }

        public void executeActionCommand(byte[] objectID, byte indexID, byte indexLength, byte[] indexData)
        {
            throw new NotImplementedException();
        }

        public DataLoggerDataProvider GetDataLoggerConfig(ushort dataLoggerFileID, ushort assetID)
        {
            throw new NotImplementedException("IQ2 data logs are saved in the Insight I formats only.");
        }

        public void UpdateConfiguration(ReadOnlyCollection<IndexMetaData> indexCollection)
        {
            throw new NotImplementedException("BST configurations are opened in read-only mode and cannot be edited.");
        }

        public void UploadConfiguration(ConfigDataProvider configDataProvider)
        {
            throw new NotImplementedException("Upload functionality is not implemented for IQ2 BST files.");
        }

        public void UploadConfiguration(ConfigDataProvider configDataProvider, Dictionary<ushort, Dictionary<ushort, List<ushort>>> readOnly_Dynamic_File_Object_Index, ReadOnlyCollection<ushort> selectedAssetIDs, ADFMetaData adfMetadata)
        {
            throw new NotImplementedException("Upload functionality is not implemented for IQ2 BST files.");
        }

        public void UploadConfigurationAndCalibration(ConfigDataProvider configDataProvider)
        {
            throw new NotImplementedException("Upload functionality is not implemented for IQ2 BST files.");
        }

        public void UploadConfigurationAndCalibration(ConfigDataProvider configDataProvider, Dictionary<ushort, Dictionary<ushort, List<ushort>>> readOnly_Dynamic_File_Object_Index, ReadOnlyCollection<ushort> selectedAssetIDs, ADFMetaData adfMetadata)
        {
            throw new NotImplementedException("Upload functionality is not implemented for IQ2 BST files.");
        }

        public bool UploadLanguageFileToActuator(ushort objectID, string filePath)
        {
            throw new NotImplementedException();
        }

        public ConfigurationHeader GetConfigHeaderinBootLoadeMode()
        {
            throw new NotImplementedException("Not implemeted in case of BST");
        }

        public List<ushort> GetAvaliableAssetIDs()
        {
            throw new NotImplementedException("GetAvaliableAssetIDs function is not implemented in BST mode.");
        }

        #endregion
    }
}
