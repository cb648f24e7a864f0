namespace Dorrero.InsightII.Schema.DLFSchema
{
    /// <summary>
    /// Reads and writes data-log files. Reading validates first and throws
    /// SchemaValidationFailedException for an invalid file.
    /// </summary>
    public static class DLFDataProvider
    {
        public static AssetDataLoggers GetDataLoggerData(string dlfFileName)
        {
            XmlDataFile.Validate(typeof(AssetDataLoggers), dlfFileName);
            return XmlDataFile.Read<AssetDataLoggers>(dlfFileName);
        }

        public static void SaveDataLoggerData(string dlfFileName, AssetDataLoggers dataLoggers)
        {
            XmlDataFile.Write(dlfFileName, dataLoggers);
        }
    }
}
