/*
 * Lets the user pick a password-protected zip archive and extract it into the folder two levels
 * above the running assembly. The constructor computes that base folder and disables the buttons
 * when the configured store subfolder is missing there. Browsing or typing a path turns the
 * install button on or off, and installing checks the path, then calls UnZipFile. UnZipFile
 * empties the store once, at the first entry, and maps each entry name through GetEntryPath so
 * nothing lands outside the base folder. Failures are shown in message boxes, and the form closes
 * only when extraction returns true.
 */
#region Using Directives

using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Configuration;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Displays a form that lets the user select an ADF zip file
    /// and install its contents into the ADF store.
    /// </summary>
    public partial class InstallADF_Form : Form
    {
        #region Constructors

        /// <summary>
        /// Base folder for extraction and for the store lookup, set once in the constructor and
        /// read by UnZipFile, GetEntryPath and clear.
        /// </summary>
        private string _adfFilePath = string.Empty;
        /// <summary>
        /// Caption used for every message box the form shows.
        /// </summary>
        string title = CommonAppResources.INSTALL_ADF_FORM_TITLE;

        public InstallADF_Form()
        {
            InitializeComponent();

            string ADFStore = string.Empty;

            // Name of the store subfolder, read from the application settings; clear reads the
            // same key again.
            ADFStore = System.Configuration.ConfigurationManager.AppSettings["INSIGHT2_ADF_STORE"];

            // Two levels up from the assembly: for C:\Prog\App\bin\x.dll, the parent is
            // C:\Prog\App\bin and its parent, C:\Prog\App, becomes the base folder.
            _adfFilePath = Directory.GetParent(Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).FullName).FullName;

            // Only the store subfolder's presence is checked here; extraction itself targets the
            // base folder.
            if (Directory.Exists(_adfFilePath + Path.DirectorySeparatorChar + ADFStore) == false)
            {
                MessageBox.Show(string.Format(CommonAppResources.UNABLE_TO_FIND_INSTALLED_ADFSTORE, _adfFilePath), title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                browse_btn.Enabled = false;
                install_btn.Enabled = false;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Prompts the user with the OpenFileDialog for the location of the ADF file to be installed.
        /// </summary>
        private void browse_btn_Click(object sender, EventArgs e)
        {
            // Only an OK result is acted on; a cancelled dialog leaves the text box and button
            // state unchanged.
            DialogResult res = openEadfZipDlg.ShowDialog();
            if (res == DialogResult.OK)
            {
                if (openEadfZipDlg.FileName == string.Empty)
                {
                    install_btn.Enabled = false;
                    return;
                }

                // Setting the text raises txtFilePath_TextChanged, which enables the install
                // button, so the existence check below must run afterwards to be able to disable
                // it again.
                this.txtFilePath.Text = openEadfZipDlg.FileName;

                if (File.Exists(openEadfZipDlg.FileName) == false)
                {
                    MessageBox.Show(string.Format(CommonAppResources.ADF_ZIP_NOT_FOUND, this.txtFilePath.Text), title);
                    install_btn.Enabled = false;
                    return;
                }
                install_btn.Enabled = true;
            }
        }

        /// <summary>
        /// Installs the ADF file value entered in TextBox.
        /// </summary>
        private void install_btn_Click(object sender, EventArgs e)
        {
            try
            {
                // The button can be enabled by typing, so the path is checked again here,
                // including whether the file still exists.
                if (this.txtFilePath.Text == string.Empty)
                {
                    MessageBox.Show(CommonAppResources.ADF_ZIP_NOT_SELECTED, this.title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                string _zipFilePath = this.txtFilePath.Text;

                if (_zipFilePath != string.Empty)
                {
                    if (File.Exists(_zipFilePath))
                    {
                        // UnZipFile reports its own failures and returns false, so nothing more is
                        // shown here; the form stays open on failure.
                        if (UnZipFile(_zipFilePath))
                        {
                            MessageBox.Show(Dorrero.InsightII.Resources.AppResources.ADF_INSTALL_SUCCESS, this.title, MessageBoxButtons.OK);
                            this.Close();
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(CommonAppResources.ADF_ZIP_NOT_FOUND, _zipFilePath), this.title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // The exception text is appended directly to the resource message rather than
                // formatted into it.
                MessageBox.Show(CommonAppResources.ADF_INSTALL_FAIL_NO_ADMIN_CREDENTIALS + ex.Message, this.title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            catch (Exception err)
            {
                MessageBox.Show(string.Format(CommonAppResources.ADF_INSTALL_FAIL, err.Message), title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Extracts the content from the zip file.
        /// </summary>
        private bool UnZipFile(string InputPathOfZipFile)
        {
            bool IsSuccessfull = true;
            // Makes sure clear runs at most once per archive; an archive with no entries leaves
            // the store untouched.
            bool isClear = false;
            try
            {
                if (File.Exists(InputPathOfZipFile))
                {
                    if (!Directory.Exists(_adfFilePath))
                    {
                        Directory.CreateDirectory(_adfFilePath);
                    }

                    try
                    {
                        DirectoryInfo DInfo = new DirectoryInfo(_adfFilePath);
                        DirectorySecurity DSecurity = DInfo.GetAccessControl();
                        // Grants everyone read and execute access; with ObjectInherit and
                        // InheritOnly, the rule applies to files created below the folder rather
                        // than to the folder itself.
                        DSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.ReadAndExecute, InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
                        Directory.SetAccessControl(_adfFilePath, DSecurity);
                    }
                    catch (PlatformNotSupportedException)
                    {
                        // No access control lists on this platform (Mono): the rights stay as they are.
                    }

                    using (ZipFile zipFile = new ZipFile(File.OpenRead(InputPathOfZipFile)))
                    {
                        // Set before any entry is read, so encrypted entries can be decrypted when
                        // their streams are opened.
                        zipFile.Password = GlobalConstants.ADF_STORE_ZIP_PASSWORD;

                        foreach (ZipEntry zipEntry in zipFile)
                        {
                            if (zipEntry.IsFile)
                            {

                                // Clearing happens only once the first real entry is seen, so an
                                // archive that fails to open leaves the existing store intact.
                                if (isClear == false)
                                {
                                    clear();
                                    isClear = true;
                                }
                                if (zipEntry.Name != "")
                                {
                                    // Throws InvalidDataException for an entry that would resolve
                                    // outside the base folder; the general catch below turns that
                                    // into the invalid-archive message, and files written before
                                    // it stay on disk.
                                    string FilePath = GetEntryPath(zipEntry.Name);

                                    if (File.Exists(FilePath))
                                    {
                                        File.Delete(FilePath);
                                    }

                                    // The parent folder must already exist, either beforehand or
                                    // created by an earlier directory entry; otherwise File.Create
                                    // throws and the general catch reports an invalid archive.
                                    using (FileStream FStream = File.Create(FilePath))
                                    {
                                        Stream stream = zipFile.GetInputStream(zipEntry);
                                        // Zero-size entries are skipped here, so they still
                                        // produce an empty file.
                                        if (zipEntry.Size > 0)
                                        {
                                            byte[] by = new byte[4096];
                                            StreamUtils.Copy(stream, FStream, by);
                                        }
                                        FStream.Close();
                                    }
                                }
                            }
                            else if (zipEntry.IsDirectory)
                            {
                                if (isClear == false)
                                {
                                    clear();
                                    isClear = true;
                                }

                                String DirPath = GetEntryPath(zipEntry.Name);
                                if (!Directory.Exists(DirPath))
                                {
                                    Directory.CreateDirectory(DirPath);
                                }
                            }
                        }
                        zipFile.Close();
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // The local failure messages replace the ones in install_btn_Click, which
                // therefore sees only the false result.
                IsSuccessfull = false;
                MessageBox.Show(CommonAppResources.ADF_INSTALL_FAIL_NO_ADMIN_CREDENTIALS, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return IsSuccessfull;
            }
            catch (Exception)
            {
                IsSuccessfull = false;
                MessageBox.Show(string.Format(CommonAppResources.ADF_INSTALL_FAIL, CommonAppResources.INVALID_ADF_ZIP_FILE), title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return IsSuccessfull;
            }
            return IsSuccessfull;

        }

        /// <summary>
        /// Resolves the output path of a zip entry and ensures it lies within the ADF folder.
        /// </summary>
        private string GetEntryPath(string entryName)
        {
            // Trailing separators are removed so the prefix test below always adds exactly one
            // separator.
            string basePath = Path.GetFullPath(_adfFilePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(basePath + Path.DirectorySeparatorChar + entryName);
            // With base C:\App, entry data/x.adf resolves to C:\App\data\x.adf and passes; ../x
            // resolves to C:\x and throws. The equality branch accepts an entry that resolves to
            // the base folder itself, such as a root directory entry.
            if (!fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException(entryName);
            }
            return fullPath;
        }

        /// <summary>
        /// Deletes the contents present in ADFStore folder before installing new ADF zip.
        /// </summary>        
        private void clear()
        {
            try
            {
                string ADFStore = string.Empty;

                ADFStore = System.Configuration.ConfigurationManager.AppSettings["INSIGHT2_ADF_STORE"];
                // The path is built with a literal backslash, unlike the constructor's check,
                // which uses Path.DirectorySeparatorChar.
                string dirname = _adfFilePath + "\\" + ADFStore;
                if (Directory.Exists(dirname))
                {
                    // Lists only top-level files; subfolders and their contents are left alone.
                    string[] Files = Directory.GetFiles(dirname);
                    foreach (string filename in Files)
                    {
                        // The extension test ignores case, so a.ICF and b.Dlf are kept, and every
                        // other file is deleted.
                        if ((string.Compare(Path.GetExtension(filename), ".icf", true) != 0) &&
                            (string.Compare(Path.GetExtension(filename), ".dlf", true) != 0))
                        {
                            File.Delete(filename);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // The error is shown but not rethrown, so UnZipFile continues extracting over
                // whatever was not deleted.
                MessageBox.Show(string.Format(CommonAppResources.FAIL_TO_CLEAR_ADF_STORE, err.Message), title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }        
        }

        private void cancel_btn_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void txtFilePath_TextChanged(object sender, EventArgs e)
        {
            // Any non-empty text enables installing; whether the file exists is checked only when
            // the button is clicked.
            if (this.txtFilePath.Text == string.Empty)
            {
                install_btn.Enabled = false;
                return;
            }
            install_btn.Enabled = true;            
        }
        #endregion
    }
}
