using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Source of an actuator configuration: an ACF file (offline), the connected actuator
    /// (online) or a file package on a BST. Operations a source cannot do throw
    /// NotImplementedException.
    /// </summary>
    public interface IConfigurationClient
    {
        ConfigDataProvider Configurations { get; }

        void executeActionCommand(byte[] objectID, byte indexID, byte indexLength, byte[] indexData);
        byte[] GetRawIQ2Configurations(string uniqueIQ2FileId);
        DataLoggerDataProvider GetDataLoggerConfig(ushort dataLoggerFileID, ushort assetID);
        void UpdateConfiguration(ReadOnlyCollection<IndexMetaData> indexCollection);

        void SaveConfiguration(string saveFileName);
        void SaveConfiguration(string acfFileName, ReadOnlyCollection<IndexMetaData> dynamicIndexMetadata, ADFMetaData adfMetadata);
        void SaveConfiguration(string fileName, byte[] rawConfiguration, BSTFile bstFile, IQ2FormatterType targetFormat);

        void UploadConfiguration(ConfigDataProvider configDataProvider);
        void UploadConfiguration(ConfigDataProvider configDataProvider, Dictionary<ushort, Dictionary<ushort, List<ushort>>> readOnly_Dynamic_File_Object_Index, ReadOnlyCollection<ushort> selectedAssetIDs, ADFMetaData adfMetadata);
        void UploadConfigurationAndCalibration(ConfigDataProvider configDataProvider);
        void UploadConfigurationAndCalibration(ConfigDataProvider configDataProvider, Dictionary<ushort, Dictionary<ushort, List<ushort>>> readOnly_Dynamic_File_Object_Index, ReadOnlyCollection<ushort> selectedAssetIDs, ADFMetaData adfMetadata);
        bool UploadLanguageFileToActuator(ushort objectID, string filePath);

        ConfigurationHeader GetConfigHeader();
        ConfigurationHeader GetConfigHeaderinBootLoadeMode();
        byte[] GetRawDynamicIndexData(ushort objectID, ushort indexID, int indexLength);
        List<ushort> GetAvaliableAssetIDs();
        List<ushort> GetAvaliableAssetIDs(ADFMetaData adfMetaData);
        void Remove();

        byte[] GetAvailableDataBlockIDs();
        byte[] GetDataLogBlock(byte blockID);
        byte[] GetFieldData(string fieldID);
    }
}
