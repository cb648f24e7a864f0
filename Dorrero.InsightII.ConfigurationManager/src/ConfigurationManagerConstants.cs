namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Constants of the configuration manager.
    /// </summary>
    public static class ConfigurationManagerConstants
    {
        /// <summary>
        /// Search pattern of the encrypted ADFs in the ADF store.
        /// </summary>
        public const string ADF_FILE_EXTENTION = "*.eadf";
    }
}
