namespace Dorrero.InsightII.Schema.ADFSchema
{
    /// <summary>
    /// Reads actuator definition files (plain XML, already decrypted).
    /// </summary>
    public static class ADFDataProvider
    {
        /// <summary>
        /// Throws SchemaValidationFailedException when the file is not a valid ADF.
        /// </summary>
        public static void ValidateADF(string adfFileName)
        {
            XmlDataFile.Validate(typeof(Actuator), adfFileName);
        }

        public static Actuator GetADFData(string adfFileName)
        {
            return XmlDataFile.Read<Actuator>(adfFileName);
        }
    }
}
