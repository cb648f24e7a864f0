namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Editor action edit verb type
    /// </summary>
    public enum EditorAction
    {
        /// <summary>
        /// User can enable editor
        /// </summary>
        Enable,
        
        /// <summary>
        /// User can disable editor
        /// </summary>
        Disable,

        /// <summary>
        /// Show the target
        /// </summary>
        Show,
        /// <summary>
        /// Hide the target
        /// </summary>
        Hide
    }
}
