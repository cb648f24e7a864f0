namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Imperial units for conversion
    /// </summary>
    public enum ImperialUnit
    {
        PoundPerSqInch,
        
        /// <summary>
        /// Member names pair a metric source with an imperial target, as in CM_Inch.
        /// </summary>
        CM_Inch,

        DegreeFahrenheit,

        Pound,
        
        GallonPerHour,
        
        GallonPerMin,
        
        Foot,
        
        MET_InchPerSec,
        
        MM_Inch,
        
        MM_InchPerSec,
        
        PoundForce,
        
        InchPoundForce,
        
        /// <summary>
        /// if the unit is none, there is no conversion.
        /// </summary>
        None
    }
}
