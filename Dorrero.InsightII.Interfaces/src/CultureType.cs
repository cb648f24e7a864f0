namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Enum to specify the culture types
    /// </summary>
    public enum CultureType
    {
        /// <summary>
        /// Default culture type
        /// </summary>
        DEFAULT,

        /// <summary>
        /// English (United States)
        /// </summary>
        EN_US,

        /// <summary>
        /// German
        /// </summary>
        DE,

        /// <summary>
        /// France
        /// </summary>
        FR
    }
}
