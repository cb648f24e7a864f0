using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dorrero.InsightII.PresentationLayer.InsightIIApp;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// Installing the ADF store: Tools > Install Actuator Devices (InstallADF_Form) and the
    /// installer step (CustomActions.UserDigestAccess), each given a store zip made with the program's password.
    /// </summary>
    [Collection("Devices")]
    public class InstallTests : IDisposable
    {
        private static readonly string Built = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ADF_STORE");
        private readonly string _work = Path.Combine(Path.GetTempPath(), "InsightII.Tests." + Guid.NewGuid().ToString("N"));
        private readonly List<string> _messages = new List<string>();

        public InstallTests()
        {
            Directory.CreateDirectory(_work);
        }

        public void Dispose()
        {
            Directory.Delete(_work, true);
        }

        [Fact]
        public void InstallFormInstallsAStoreZipAndRefusesAFileThatIsNoZip()
        {
            string root = Path.Combine(_work, "Insight II");
            string store = Path.Combine(root, "ADF_STORE");
            Directory.CreateDirectory(store);
            string zip = ZipStore(Path.Combine(_work, "ADF_STORE.zip"));
            string notZip = Path.Combine(_work, "Actuators.zip");
            File.WriteAllText(notZip, "not a zip");

            using (Timer answer = TestRig.AnswerMessageBoxes(_messages))
            using (InstallADF_Form form = new InstallADF_Form())
            {
                // As the form installs beside the program's folder: here a temp one.
                Field(form, "_adfFilePath").SetValue(form, root);
                form.Show();
                TextBox path = (TextBox)Field(form, "txtFilePath").GetValue(form);
                Button install = (Button)Field(form, "install_btn").GetValue(form);

                // As the user names a file that is not a zip: refused, reported, the form stays open.
                path.Text = notZip;
                install.PerformClick();
                Assert.Equal(string.Format(CommonAppResources.ADF_INSTALL_FAIL, CommonAppResources.INVALID_ADF_ZIP_FILE), _messages.Single());
                Assert.True(form.Visible);

                // As the browse button sets the store zip: installed, reported, the form closes.
                path.Text = zip;
                Assert.True(install.Enabled);
                install.PerformClick();
                Assert.Equal(AppResources.ADF_INSTALL_SUCCESS, _messages.Last());
                Assert.False(form.Visible);
            }
            AssertInstalled(store);
        }

        [Fact]
        public void InstallerStepUnzipsTheStoreAndEmptiesTheUserData()
        {
            string dir = Path.Combine(_work, "DIR");
            Directory.CreateDirectory(Path.Combine(dir, "Components"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserDigest.xml"), Path.Combine(dir, "Components", "UserDigest.xml"));
            ZipStore(Path.Combine(dir, "ADF_STORE.zip"));
            string home = Path.Combine(_work, "home");
            string userData = Path.Combine(home, "Insight 2", "UserData");
            Directory.CreateDirectory(userData);
            File.WriteAllText(Path.Combine(userData, "Groups.xml"), "<Groups />");

            // As the README runs the step under Mono, in its own process: Mono reads the Personal folder
            // (HOME) once at start, so the test's process cannot move it.
            ProcessStartInfo csharp = new ProcessStartInfo("csharp", "-r:./ICSharpCode.SharpZipLib.dll -r:CustomActions.dll -r:System.Configuration.Install")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            csharp.EnvironmentVariables["HOME"] = home;
            using (Process step = Process.Start(csharp))
            {
                step.StandardInput.WriteLine("class Step : CustomActions.UserDigestAccess { public void Run(string dir) { Context = new System.Configuration.Install.InstallContext(); Context.Parameters[\"DIR\"] = dir; OnAfterInstall(null); } }");
                step.StandardInput.WriteLine("new Step().Run(\"" + dir + "\");");
                step.StandardInput.Close();
                string output = step.StandardOutput.ReadToEnd() + step.StandardError.ReadToEnd();
                Assert.True(step.WaitForExit(60000) && step.ExitCode == 0 && output.Trim().Length == 0, output);
            }

            AssertInstalled(Path.Combine(dir, "ADF_STORE"));
            Assert.True(File.Exists(Path.Combine(dir, "Components", "UserDigest.xml")));
            Assert.Empty(Directory.GetFiles(userData));
        }

        /// <summary>The store the build writes beside the tests, zipped under ADF_STORE/ with the program's password.</summary>
        private static string ZipStore(string zip)
        {
            using (ZipOutputStream stream = new ZipOutputStream(File.Create(zip)) { Password = GlobalConstants.ADF_STORE_ZIP_PASSWORD })
            {
                foreach (string file in Directory.GetFiles(Built))
                {
                    stream.PutNextEntry(new ZipEntry("ADF_STORE/" + Path.GetFileName(file)));
                    byte[] data = File.ReadAllBytes(file);
                    stream.Write(data, 0, data.Length);
                }
            }
            return zip;
        }

        /// <summary>Each file of the built store stands in the folder as it was zipped.</summary>
        private static void AssertInstalled(string store)
        {
            string[] files = Directory.GetFiles(Built);
            Assert.Equal(files.Length, Directory.GetFiles(store).Length);
            foreach (string file in files)
            {
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(store, Path.GetFileName(file))));
            }
        }

        private static FieldInfo Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }
    }
}
