namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Offline comes first, so a default value means Offline.
    /// </summary>
    public enum ModelCreationMode
    {
        Offline,
        Online,
        BST,

        /// <summary>
        /// Built from a CSV file
        /// </summary>
        CREATED_FROM_CSV,

        /// <summary>
        /// Data-log query by asset name
        /// </summary>
        ByAssetName,

        /// <summary>
        /// No model
        /// </summary>
        Unknown,

        /// <summary>
        /// Created from a bulk setup file: asset IDs come from the client without ADF info.
        /// </summary>
        CreateBST,

        // Spellings used by callers. FactoryDefault: the actuator-backed mode in which action
        // buttons run and dynamic indexes are polled.
        ONLINE_NEW = Online,
        ONLINE_EXISTING = BST,
        FactoryDefault = Online
    }
}
