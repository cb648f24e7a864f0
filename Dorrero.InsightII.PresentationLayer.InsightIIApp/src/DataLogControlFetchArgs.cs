/*
 * Groups the values a data log control fetch needs, all set by the constructor.
 */
namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    public class DataLogControlFetchArgs
    {
        public DataLogControlFetchArgs(string rootNodeName, string dataLogSectionID, string dataLoggerID, ConfigurationType configModelType)
        {
            // No checks are made: null or empty arguments are stored as given, and every property
            // can be reassigned later.
            RootNodeName = rootNodeName;
            DataLoggerSectionID = dataLogSectionID;
            DataLoggerID = dataLoggerID; 
            ConfigurationModelType = configModelType;
        }

        public string RootNodeName { get; set; }
        public string DataLoggerSectionID { get; set; }
        public string DataLoggerID { get; set; }
        public ConfigurationType ConfigurationModelType { get; set; }
    }
}
