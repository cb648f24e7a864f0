namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// UI display uses the selected unit system to provide the 
    /// values and and associated unit e.g metric (mm) or 
    /// Imperial (in). 
    /// </summary>
    public enum UnitSystem
    {
        /// <summary>
        /// Metric Unit System.
        /// </summary>
        Metric,

        /// <summary>
        /// Imperial Unit System.
        /// </summary>
        Imperial,

        // Spellings used by callers.
        SI = Metric,
        IMPERIAL = Imperial
    }
}
