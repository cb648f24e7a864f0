using System;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Levels of user authentication
    /// </summary>
    [Flags]
    public enum LoginLevel : int
    {
        /// <summary>
        /// Viewer
        /// </summary>
        [System.ComponentModel.Description("Viewer")]
        Viewer = 0x01,

        /// <summary>
        /// User
        /// </summary>
        [System.ComponentModel.Description("User")]
        User = 0x02,
        
        /// <summary>
        /// Service Engineer
        /// </summary>
        [System.ComponentModel.Description("Service_Engineer")]
        ServiceEngineer = 0x04,

        /// <summary>
        /// Administrator
        /// </summary>
        [System.ComponentModel.Description("Administrator")]
        Administrator = 0x08
    }
}
