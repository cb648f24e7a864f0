namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Units returned directly from the device to start conversion operation.
    /// Note returned values must be converted from the stated neutral e.g. mV 
    /// to something more apropriate like V.
    /// </summary>
    public enum NeutralUnit
    {
        /// <summary>
        /// The Neutral Unit from the device is volts.
        /// </summary>
        Volts,

        /// <summary>
        /// The Neutral Unit from the device is millivolts.
        /// </summary>
        MilliVolt,

        /// <summary>
        /// Current units follow the same whole and milli pattern as voltage.
        /// </summary>
        Amperes,
        
        MilliAmpere,
        
        Degrees,
        
        Percent,
        
        Seconds,

        Milliseconds,

        /// <summary>
        /// if the Neutral unit is none, no conversion occurs.
        /// </summary>
        None,

        // Spellings used by callers (ADF unit suffix names).
        Voltage = Volts,
        MilliVoltage = MilliVolt,
        Ampere = Amperes,
        MilliAmp = MilliAmpere,
        Deg = Degrees,
        Sec = Seconds,
        MSecs = Milliseconds,
        NONE = None
    }
}
