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
        Administrator = 0x08,

        /// <summary>
        /// Dorrero (manufacturer) engineer
        /// </summary>
        [System.ComponentModel.Description("Manufacturer")]
        Manufacturer = 0x10,

        /// <summary>
        /// Second manufacturer engineer account
        /// </summary>
        [System.ComponentModel.Description("Manufactory")]
        Manufactory = 0x20,

        /// <summary>
        /// Above every user level: the default that shows a view to nobody until its own
        /// permission is applied
        /// </summary>
        LoginMaster = 0x40,

        /// <summary>
        /// No permission needed
        /// </summary>
        NONE = 0x00,

        /// <summary>
        /// Invalid permission in the ADF: the element is shown to nobody
        /// </summary>
        ERROR = 0x80,

        // Spellings used by callers. Each carries the description of the level it names, so
        // EnumDescConverter gives the same text whichever name ToString picks.
        [System.ComponentModel.Description("Viewer")]
        VIEWER = Viewer,
        [System.ComponentModel.Description("User")]
        USER = User,
        [System.ComponentModel.Description("User")]
        Operator = User,
        [System.ComponentModel.Description("Service_Engineer")]
        SERVICE_ENGINEER = ServiceEngineer,
        [System.ComponentModel.Description("Service_Engineer")]
        Service = ServiceEngineer,
        [System.ComponentModel.Description("Service_Engineer")]
        Engineer = ServiceEngineer,
        [System.ComponentModel.Description("Service_Engineer")]
        Level2 = ServiceEngineer,
        [System.ComponentModel.Description("Administrator")]
        Admin = Administrator,
        [System.ComponentModel.Description("Administrator")]
        Developer = Administrator,
        [System.ComponentModel.Description("Manufacturer")]
        DORRERO_ENGINEER = Manufacturer,
        [System.ComponentModel.Description("Manufacturer")]
        Dorrero = Manufacturer,
        [System.ComponentModel.Description("Manufacturer")]
        Level4 = Manufacturer,
        [System.ComponentModel.Description("Manufactory")]
        Support = Manufactory
    }
}
