using System;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Interface definitions for the handling of optional units conversion
    /// for an incoming data type or property
    /// </summary>
    public interface IUnitConverter
    {
        /// <summary>
        /// Convert from the equivalent of neutral unit i.e. V to the target user props valid unit e.g. mV 
        /// </summary>
        /// <returns>Correct value in users prefered unit of measure.</returns>
        float Convert(float inputValue);

        /// <summary>
        /// Convert from the users prefered unit e.g mV to the out going neutral e.g. V for the device.
        /// </summary>
        /// <returns> Correct value in the devices' neutral unit of measure.</returns>
        float Reverse(float convertValue);
    }
}
