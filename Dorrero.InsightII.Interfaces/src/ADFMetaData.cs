/*
 * Holds the identifying data of one actuator definition: its type and subtype names, the normal
 * and boot type codes, a software version, logo and image paths, and the names of its ADF, default
 * ACF and culture info files. Only the constructor sets values, because every property has a
 * private setter and no method changes them later. The Serializable attribute lets the .NET
 * serialization formatters write instances.
 */
using System;

namespace Dorrero.InsightII.Interfaces
{
    [Serializable]
    public class ADFMetaData
    {
        #region Constructor
        /// <summary>
        /// No argument is checked, so null paths and file names are stored as null. Only the
        /// subtype has a fallback.
        /// </summary>
        public ADFMetaData(string actuatorType, string actuatorSubType, byte actuatorTypeCode, byte actuatorBootTypeCode, int softwareVersion, string actuatorLogoPath,string actuatorImagePath,
                           string adfFileName, string defaultACFName, string cultureInfoFileName)
        {
            ActuatorType = actuatorType;
            ActuatorSubType = actuatorSubType ?? actuatorType;  // if the subtype is not defined, carry across the type (which will always be defined)
            ActuatorTypeCode = actuatorTypeCode;
            ActuatorBootTypeCode = actuatorBootTypeCode;
            SoftwareVersion = softwareVersion;
            ActuatorLogoPath = actuatorLogoPath;
            ActuatorImagePath = actuatorImagePath;            
            ADFFileName = adfFileName;
            DefaultACFName = defaultACFName;
            CultureInfoFileName = cultureInfoFileName;
        }

        #endregion

        #region properties
        public int SoftwareVersion
        {
            get;
            private set;
        }

        public byte ActuatorTypeCode
        {
            get;
            private set;
        }

        public byte ActuatorBootTypeCode
        {
            get;
            private set;
        }

        public string ActuatorType
        {
            get;
            private set;
        }

        public string ActuatorSubType
        {
            get;
            private set;
        }

        public string ActuatorLogoPath
        {
            get;
            private set;
        }
        public string ActuatorImagePath
        {
            get;
            private set;
        }
       
        public string ADFFileName
        {
            get;
            private set;
        }

        public string DefaultACFName
        {
            get;
            private set;
        }

        public string CultureInfoFileName
        {
            get;
            private set;
        }
        
        #endregion

        #region
        
        /// <summary>
        /// Only the type code and the software version feed the hash, combined by XOR. For example,
        /// type code 3 with version 5 gives 3 ^ 5 = 6, and so does code 5 with version 3.
        /// </summary>
        public override int GetHashCode()
        {
            return ActuatorTypeCode.GetHashCode() ^ SoftwareVersion.GetHashCode();
        }

        #endregion
    }
}
