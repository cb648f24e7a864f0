namespace Dorrero.InsightII.Schema.ACFSchema
{
    /// <summary>
    /// Reads and writes actuator configuration files. Reading validates first and throws
    /// SchemaValidationFailedException for an invalid file.
    /// </summary>
    public static class ACFDataProvider
    {
        public static ActuatorConfigurationData GetConfigurationData(string acfFileName)
        {
            XmlDataFile.Validate(typeof(ActuatorConfigurationData), acfFileName);
            return XmlDataFile.Read<ActuatorConfigurationData>(acfFileName);
        }

        public static Header GetHeaderData(string acfFileName)
        {
            return GetConfigurationData(acfFileName).Header;
        }

        public static void SaveConfigurationData(string acfFileName, ActuatorConfigurationData configurationData)
        {
            XmlDataFile.Write(acfFileName, configurationData);
        }
    }
}
