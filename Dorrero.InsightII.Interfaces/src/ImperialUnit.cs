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
        None,

        // Spellings used by callers.
        Psi = PoundPerSqInch,
        In = CM_Inch,
        Degf = DegreeFahrenheit,
        Lbs = Pound,
        Gph = GallonPerHour,
        Gpm = GallonPerMin,
        Ft = Foot,
        Inps = MET_InchPerSec,
        Inch = MM_Inch,
        InpS = MM_InchPerSec,
        Lbf = PoundForce,
        InLbf = InchPoundForce,
        Undefined = None
    }
}
