using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ComponentModel;
using System.Collections;
using System.Configuration.Install;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

namespace CustomActions
{
    /// <summary>
    /// Installer custom action that sets up access to the user digest and the ADF store.
    /// </summary>
    [RunInstaller(true)]
    public class UserDigestAccess : Installer
    {
        private const string ADF_STORE = @"ADF_STORE";
        /// <summary>
        /// Required designer variable.
        /// </summary>
        System.ComponentModel.IContainer components;

        private string adfZipPath = string.Empty;
        private string installDirectory = string.Empty;

        public UserDigestAccess()
        {

            InitializeComponent();
        }

        /// <summary>
        /// Sets the file permissions, unpacks the ADF store and resets the user data after install.
        /// </summary>
        /// <param name="savedState">Not used.</param>
        protected override void OnAfterInstall(IDictionary savedState)
        {
            base.OnAfterInstall(savedState);

            if (adfZipPath == string.Empty)
            {
                installDirectory = this.Context.Parameters["DIR"];
                adfZipPath = installDirectory + Path.DirectorySeparatorChar + ADF_STORE + ".zip";
            }

            // Add Permission for Everyone group to edit UserDigest.xml 
            string UserDigestXMLPath = installDirectory + Path.DirectorySeparatorChar + "Components" + Path.DirectorySeparatorChar + "UserDigest.xml";
            try
            {
                FileSecurity UserDigestFileSecurity = File.GetAccessControl(UserDigestXMLPath);
                UserDigestFileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), System.Security.AccessControl.FileSystemRights.FullControl, AccessControlType.Allow));
                File.SetAccessControl(UserDigestXMLPath, UserDigestFileSecurity);
            }
            catch (PlatformNotSupportedException)
            {
                // No access control lists on this platform (Mono): the rights stay as they are.
            }

            // Add Permission for Everyone group to open and edit the ADF_STORE Directory
            string ADFStoreDir = installDirectory + Path.DirectorySeparatorChar + ADF_STORE;
            if (UnZipFile(adfZipPath))
            {
                if (Directory.Exists(ADFStoreDir))
                {
                    try
                    {
                        DirectoryInfo di = new DirectoryInfo(ADFStoreDir);
                        DirectorySecurity ADFStoreDirSecurity = di.GetAccessControl();
                        ADFStoreDirSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), System.Security.AccessControl.FileSystemRights.FullControl, InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
                        Directory.SetAccessControl(ADFStoreDir, ADFStoreDirSecurity);
                    }
                    catch (PlatformNotSupportedException)
                    {
                        // No access control lists on this platform (Mono): the rights stay as they are.
                    }
                }
            }

            // Create an access control rule to deny the Everyone group from deleting the ADF_STORE.zip 
            if (File.Exists(adfZipPath))
            {
                try
                {
                    FileInfo fi = new FileInfo(adfZipPath);
                    FileSecurity ADFStoreFileSecurity = fi.GetAccessControl();
                    ADFStoreFileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), System.Security.AccessControl.FileSystemRights.Delete, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Deny));
                    File.SetAccessControl(adfZipPath, ADFStoreFileSecurity);
                }
                catch (PlatformNotSupportedException)
                {
                    // No access control lists on this platform (Mono): the rights stay as they are.
                }
            }
           

            // reset the user data in the Insight 2 folder so the correct Woring and User groups are loaded
            string strINSIGHT2USER_DATA_DIR = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + "Insight 2" + Path.DirectorySeparatorChar + "UserData";

            if (Directory.Exists(strINSIGHT2USER_DATA_DIR))
            {
                string[] FilesList = Directory.GetFiles(strINSIGHT2USER_DATA_DIR);
                foreach (string file in FilesList)
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception)
                    { 
                    }
                }
            }
        }

        /// <summary>
        /// This Method is used to unzip the files at the install location from the Zip Functionality.
        /// </summary>
        /// <param name="InputPathOfZipFile">Path of the zip file to extract.</param>
        /// <returns>False if the extraction failed, otherwise true.</returns>
        bool UnZipFile(string InputPathOfZipFile)
        {
            bool retVal = true;
            try
            {
                if (File.Exists(InputPathOfZipFile))
                {
                    string DirectoryPath = Path.GetDirectoryName(InputPathOfZipFile);
                    //Creates the ADF_Store directory if it does not exist, and deletes Old files if it does exist.
                    if (!Directory.Exists(DirectoryPath + Path.DirectorySeparatorChar + ADF_STORE))
                    {
                        Directory.CreateDirectory(DirectoryPath + Path.DirectorySeparatorChar + ADF_STORE);
                    }
                    else
                    {
                        string[] files = Directory.GetFiles(DirectoryPath + Path.DirectorySeparatorChar + ADF_STORE, "*.eadf");
                        foreach (string file in files)
                        {
                            File.Delete(file);
                        }
                    }
                    //zip usage

                    using (var s = new ZipFile(File.OpenRead(InputPathOfZipFile)))
                    {
                        s.Password = "ZIP_PASSWORD_PLACEHOLDER";

                        foreach (ZipEntry theEntry in s)
                        {
                            if (theEntry.IsFile)
                            {
                                if (theEntry.Name != String.Empty)
                                {
                                    string strNewFile = DirectoryPath + Path.DirectorySeparatorChar + theEntry.Name;
                                    if (File.Exists(strNewFile))
                                    {
                                        File.Delete(strNewFile);
                                    }

                                    using (FileStream streamWriter = File.Create(strNewFile))
                                    {
                                        Stream data = s.GetInputStream(theEntry);
                                        if (theEntry.Size > 0)
                                        {
                                            byte[] combuffer = new byte[4096];
                                            StreamUtils.Copy(data, streamWriter, combuffer);
                                        }
                                        streamWriter.Close();
                                    }
                                }
                            }
                            else if (theEntry.IsDirectory)
                            {
                                string strNewDirectory = DirectoryPath + Path.DirectorySeparatorChar + theEntry.Name;
                                if (!System.IO.Directory.Exists(strNewDirectory))
                                {
                                    System.IO.Directory.CreateDirectory(strNewDirectory);
                                }
                            }
                        }
                        s.Close();
                    }
                }
            }
            catch (System.Exception)
            { 
                retVal = false;
            }
            return retVal;
        }


        /// <summary>
        /// Executes on uninstall. Currently does nothing.
        /// </summary>
        /// <param name="savedState">Not used.</param>
        protected override void OnAfterUninstall(IDictionary savedState)
        {
            base.OnAfterUninstall(savedState);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // UserDigestAccess
            // 
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
