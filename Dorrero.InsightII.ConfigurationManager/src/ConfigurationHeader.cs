using System;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.Resources;

namespace Dorrero.InsightII.ConfigurationManager
{
    public class ConfigurationHeader
    {
        #region PublicMembers

        /// <summary>
        /// Indicates the device type of the configuration.
        /// </summary>
        public Byte DeviceType = 0;

        /// <summary>
        /// Identifies IQ2 software version
        /// </summary>
        public UInt32 SwVersion = 0;


        #endregion PublicMembers
    }
}
