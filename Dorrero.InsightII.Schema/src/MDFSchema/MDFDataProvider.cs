namespace Dorrero.InsightII.Schema.MDFSchema
{
    /// <summary>
    /// Reads the mission definition file (plain XML, already decrypted).
    /// </summary>
    public static class MDFDataProvider
    {
        /// <summary>
        /// Throws SchemaValidationFailedException when the file is not a valid MDF.
        /// </summary>
        public static void ValidateMDF(string mdfFileName)
        {
            XmlDataFile.Validate(typeof(BST), mdfFileName);
        }

        public static BST GetBSTData(string mdfFileName)
        {
            return XmlDataFile.Read<BST>(mdfFileName);
        }
    }
}
