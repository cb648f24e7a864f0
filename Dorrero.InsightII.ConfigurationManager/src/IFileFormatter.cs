namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Writes the fields and data-log blocks a configuration client parsed into an output format.
    /// </summary>
    public interface IFileFormatter
    {
        bool FormatAndSaveConfigFile(string filePath, IConfigurationClient configClient);
        bool FormatAndSaveDataLogFile(string filePath, IConfigurationClient configClient);
    }
}
