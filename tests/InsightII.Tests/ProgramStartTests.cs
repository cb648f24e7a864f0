using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.InsightIIApp;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.UIBuilder;
using Dorrero.InsightII.UserManagement;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// The program's start and its offline job (InsightIIApp): the main window as Program.Main builds it
    /// after the login, opening a configuration file as a double-clicked .icf is opened.
    /// </summary>
    [Collection("Devices")]
    public class ProgramStartTests : IDisposable
    {
        private readonly string _icf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".icf");
        private readonly string _unknown = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".icf");
        private readonly CommunicationType _medium = CommunicationManagerSingleton.Instance.CommunicationMedium;
        private readonly List<string> _messages = new List<string>();
        private readonly Timer _answer;
        private readonly MainForm _form;

        public ProgramStartTests()
        {
            File.Copy(Path.Combine(TestRig.AdfStore, "IQ3_Default.icf"), _icf);
            _answer = TestRig.AnswerMessageBoxes(_messages);
            // What AppLoginForm has done when Program.Main builds the window.
            UserManagementService.Instance.Initialize();
            GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.ServiceEngineer;
            _form = new MainForm();
        }

        public void Dispose()
        {
            _form.Dispose();
            _answer.Dispose();
            UIBuilderConstants.OWNER_FORM = null;
            UIBuilderConstants.SYNC_INVOKER = null;
            CommunicationManagerSingleton.Instance.CommunicationMedium = _medium;
            UIControllerSingleton.Instance.ClearOfflineConfigurations(_icf);
            GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.Viewer;
            File.Delete(_icf);
            File.Delete(_unknown);
        }

        [Fact]
        public void StartWarnsOfTheBadAdfAndOpensTheIcfUnderItsActuatorType()
        {
            Assert.Contains("Broken.eadf", _messages.Single());

            _form.FetchOfflineConfiguration(_icf);
            _form.CurrentLoginLevel = LoginLevel.ServiceEngineer;
            TreeNode file = Configurations().Nodes["IQ3"].Nodes.Cast<TreeNode>().Single();
            Assert.Equal(_icf, file.Name);
            Assert.Equal(Path.GetFileNameWithoutExtension(_icf), file.Text);
            Assert.Equal("NODE_BASIC_SETTINGS", file.Nodes[0].Name);
            Assert.Same(file, file.TreeView.SelectedNode);
        }

        [Fact]
        public void FileAlreadyOpenOrForAnUnknownDeviceAddsNoNode()
        {
            _form.FetchOfflineConfiguration(_icf);
            _messages.Clear();
            _form.FetchOfflineConfiguration(_icf);
            Assert.Equal(string.Format(CommonAppResources.FILE_NAME_ALREADY_OPEN, Path.GetFileName(_icf)), _messages.Single());

            File.WriteAllText(_unknown, File.ReadAllText(_icf).Replace("<DeviceTypeCode>3</DeviceTypeCode>", "<DeviceTypeCode>9</DeviceTypeCode>"));
            _form.FetchOfflineConfiguration(_unknown);
            Assert.Equal(2, _messages.Count);
            Assert.Single(Configurations().Nodes["IQ3"].Nodes);
        }

        [Fact]
        public void IdfTheProgramWritesOpensAgain()
        {
            string idf = (string)typeof(MainForm).GetMethod("CreateIdfFile", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(_form, new object[] { Path.GetTempPath(), Path.GetFileNameWithoutExtension(_icf), _icf, string.Empty });
            _messages.Clear();
            _form.LoadIdfFile(idf);
            File.Delete(idf);
            Assert.Empty(_messages);
            TreeNode file = Configurations().Nodes["IQ3"].Nodes.Cast<TreeNode>().Single();
            UIControllerSingleton.Instance.ClearOfflineConfigurations(file.Name);
            Assert.Equal(Path.GetFileNameWithoutExtension(_icf), file.Text);
        }

        [Fact]
        public void DiscoveryListsActuatorsAfterAnUnlistedTypeAndTheBstTakesAPrivilegeChoice()
        {
            BluetoothDeviceInfo[] found = new[] { "IQ2 00000001", "IQ3 00012345", "BST 00000042" }
                .Select((name, i) => new BluetoothDeviceInfo(new BluetoothAddress((ulong)i + 1), name)).ToArray();
            Invoke("ProcessDiscoveredBTDevices", (object)found);
            Assert.Equal("00012345", Node("_onlineActuatorHeadNode").Nodes["IQ3"].Nodes.Cast<TreeNode>().Single().Name);

            TreeNode bst = Node("_bstRootNode").Nodes["BST 00000042"];
            bst.TreeView.SelectedNode = bst;
            Invoke("ViewerToolStripMenuItem_Click", null, EventArgs.Empty);
        }

        /// <summary>The "Actuator Configurations" header under the tree's offline root.</summary>
        private TreeNode Configurations()
        {
            return Find<TreeView>(_form).Single().Nodes[0].Nodes[0];
        }

        /// <summary>One of MainForm's private tree nodes (the online heads).</summary>
        private TreeNode Node(string field)
        {
            return (TreeNode)typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);
        }

        /// <summary>Runs a private MainForm method, as its event or worker would.</summary>
        private void Invoke(string method, params object[] args)
        {
            typeof(MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, args);
        }

        private static IEnumerable<T> Find<T>(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => c is T ? new[] { (T)(object)c } : Find<T>(c));
        }
    }
}
