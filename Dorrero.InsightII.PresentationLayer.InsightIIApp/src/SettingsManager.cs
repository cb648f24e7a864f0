using System.Security.AccessControl;
using System.Security.Principal;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Win32;
namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Keeps the list and trace display choices as XML in the common application data folder, so
    /// every user of the machine shares one file.
    /// </summary>
    public class SettingsManager
    {
        /// <summary>
        /// store selection result in this structure
        /// </summary>        
        public class Settings
        {
           public bool ListViewDisplayMode;
           public bool TraceViewDisplayMode;            
         }

        /// <summary>
        /// static method to return the settings
        /// </summary>
        public static Settings GetSettings()
        {
            System.Xml.Serialization.XmlSerializer ser = new XmlSerializer(typeof(Settings));

            //Work out where our settings file should be and check it exists
            string strAppSettingsPath = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/Dorrero Controls/AppSettings.xml";

            // A missing file is not an error. Both display modes then default to true.
            if (!File.Exists(strAppSettingsPath))
            {
                //Return the default settings
                return new Settings
                {
                    ListViewDisplayMode = true,
                    TraceViewDisplayMode = true,
                };
            }            
            // Any failure opening or deserialising the file, malformed XML included, also gives
            // the defaults, so reading never throws to the caller.
            try
            {
                //Make a reader to read the settings file and deserialise it
                using (System.IO.FileStream reader = new FileStream(strAppSettingsPath, FileMode.Open))
                using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    //Should return the users settings
                    return (Settings)ser.Deserialize(xmlReader);
                }
            }
            catch (Exception ex)
            {
                //return the default settings
                return new Settings
                {
                    ListViewDisplayMode = true,
                    TraceViewDisplayMode = true,
                };
            }
        }

        /// <summary>
        /// static method to save the settings
        /// </summary>
        public static void SetSettings(Settings setting)
        {
            System.Xml.Serialization.XmlSerializer mySerializer = new XmlSerializer(typeof(Settings));

            //Create the standard InsightII app resources folder if it doesnt already exist
            if (!System.IO.Directory.Exists(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/Dorrero Controls"))
            {
                // Permissions are added only when this call creates the folder. A folder that
                // already exists keeps its access rules.
                System.IO.Directory.CreateDirectory(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/Dorrero Controls");

                //Add full control for Security Identifiers (SID) Everyone
                try
                {
                    DirectoryInfo dInfo = new DirectoryInfo(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/Dorrero Controls");
                    DirectorySecurity dSecurity = dInfo.GetAccessControl();
                    // InheritOnly with ObjectInherit applies the rule to files created inside the
                    // folder, not to the folder itself, so any account can rewrite the settings file.
                    dSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
                    Directory.SetAccessControl(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/Dorrero Controls", dSecurity);
                }
                catch (PlatformNotSupportedException)
                {
                    // No access control lists on this platform (Mono): the rights stay as they are.
                }
            }           
            //Work out where our settings file resides            
            string strAppSettingsPath = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/Dorrero Controls" + "/AppSettings.xml";

            //Make a writer to create the file and serialise the 'settings' file to it
            using (System.IO.TextWriter writer = new StreamWriter(strAppSettingsPath))
            {
                // The StreamWriter replaces any existing file. A file left unreadable is read back
                // as the defaults.
                mySerializer.Serialize(writer, setting);
            }
        }
    }
}
