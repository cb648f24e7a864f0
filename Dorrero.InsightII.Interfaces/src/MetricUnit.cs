namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Metric Units for conversion purposes
    /// </summary>
    public enum MetricUnit
    {
        /// <summary>
        /// mm
        /// </summary>
        Millimetre,

        /// <summary>
        /// cm
        /// </summary>
        Centimetre,
        
        /// <summary>
        /// m
        /// </summary>
        Meter,
        
        /// <summary>
        /// Members without a summary are named for the unit they stand for.
        /// </summary>
        DegreeCelsius,
        
        NewtonMeter,
        
        Newton,
        
        Kilogram,
        
        Bar,

        /// <summary>
        /// l/h
        /// </summary>
        LitrePerHour,

        /// <summary>
        /// l/min
        /// </summary>
        LitrePerMinute,

        /// <summary>
        /// Speed units follow the flow units.
        /// </summary>
        MillimetrePerSecond,

        MeterPerSecond,
        
        /// <summary>
        /// if the unit is none, the no conversion required
        /// </summary>
        None,

        // Spellings used by callers (ADF unit suffix names).
        Mm = Millimetre,
        Cm = Centimetre,
        M = Meter,
        Degc = DegreeCelsius,
        Nm = NewtonMeter,
        N = Newton,
        Kg = Kilogram,
        Lph = LitrePerHour,
        Lpm = LitrePerMinute,
        Mmps = MillimetrePerSecond,
        Mps = MeterPerSecond,
        NONE = None
    }
}
