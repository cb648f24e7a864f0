using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Dorrero.InsightII.FirmwareManager;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.SubscriptionManager;
using Dorrero.InsightII.UIBuilder;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    public partial class MainForm : DevExpress.XtraEditors.XtraForm
    {
        #region Constructor

        /// <summary>
        /// Builds the window, its state and the tree's head nodes, then loads the ADF store
        /// (StartUp). Nodes[0] is the offline root (actuator configurations, firmware), Nodes[1]
        /// the online actuators, Nodes[2] the setting tools (BST).
        /// </summary>
        public MainForm()
        {
            LogWriter.Write(LogWriter.Level.Verbose, "In: MainForm");
            InitializeComponent();

            _syncRoot = new object();
            _configFetchEvent = new AutoResetEvent(false);
            _configSaveEvent = new AutoResetEvent(false);
            _languageFileUploadEvent = new AutoResetEvent(false);
            _availableBTDevices = new Dictionary<string, BlueToothDevice>();
            _availableActuators = new Dictionary<string, Actuator>();
            _currentlyOpenedOfflineConfigFiles = new Dictionary<string, ConfigurationHierarchy>();
            _currentlyOpenedOfflineIDFConfigFiles = new Dictionary<string, string>();
            _currentlyOpenedOnlineActuatorDataModels = new Dictionary<string, DataClient.Models.DataModel>();
            _currentlyOpenedOnlineActuatorConfigurations = new Dictionary<string, ConfigurationHierarchy>();
            _currentlyOpenedBSTConfigurations = new Dictionary<string, Dictionary<long, ConfigurationHierarchy>>();
            _oldOpenedBSTConfigurations = new Dictionary<string, Dictionary<long, ConfigurationHierarchy>>();
            _currentlyOpenedFirmwareFiles = new Dictionary<string, FirmwareDetails>();
            _subscripMngr = new SubscriptionMngr();

            // Parameter views open their dialogs over this window and marshal device callbacks
            // onto its thread.
            UIBuilderConstants.OWNER_FORM = this;
            UIBuilderConstants.SYNC_INVOKER = this;

            TreeNode offlineRootNode = new TreeNode("Offline") { ContextMenuStrip = offlineModeMenu };
            _offlineActuatorHeadNode = new TreeNode("Actuator Configurations") { ContextMenuStrip = offlineActuatorsMenu };
            _offlineFirmwaresHeadNode = new TreeNode("Firmware");
            offlineRootNode.Nodes.Add(_offlineActuatorHeadNode);
            offlineRootNode.Nodes.Add(_offlineFirmwaresHeadNode);
            _onlineActuatorHeadNode = new TreeNode("Online Actuators") { ContextMenuStrip = onlineDevicesMenu };
            _bstRootNode = new TreeNode("Setting Tools") { ContextMenuStrip = onlineDevicesMenu };
            modeTreeView.Nodes.AddRange(new TreeNode[] { offlineRootNode, _onlineActuatorHeadNode, _bstRootNode });

            statusBar.Items[0].Text = CommonAppResources.STATUS_OFFLINE;
            StartUp();
            offlineRootNode.ExpandAll();
            LogWriter.Write(LogWriter.Level.Verbose, "Out: MainForm");
        }

        #endregion

        #region Menu Item Action Handlers

        /// <summary>
        /// Exports the selected configuration to a file, without fetching its remaining data logs.
        /// </summary>
        private void ConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (modeTreeView.SelectedNode != null && modeTreeView.SelectedNode.Tag is ConfigNodeIdentifier)
            {
                SaveConfigurationToFile(modeTreeView.SelectedNode.Name, modeTreeView.SelectedNode.Tag as IAppNodeIdentifier);
            }
        }

        /// <summary>
        /// Exports the selected configuration with its data logs (fetching those still on the device).
        /// </summary>
        private void ConfigurationAndDataLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveAsToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Saves the retrieved BST configuration selected as an ACF and opens it offline.
        /// </summary>
        private void bstSaveAsToolStripItem_Click(object sender, EventArgs e)
        {
            _currActiveBSTFileConfigHierarchy = _currActiveConfigHierarchy;
            SaveBSTConfigFileToAcf(modeTreeView.SelectedNode.Text.Trim());
        }

        private void OpenFirmwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (fdlgFirmware.ShowDialog() == DialogResult.OK)
            {
                OpenFirmware(fdlgFirmware.FileName);
            }
        }

        /// <summary>
        /// Uploads the selected offline configuration to the connected actuator, or sets it up as
        /// a mission on the connected BST.
        /// </summary>
        private void tbSend_Click(object sender, EventArgs e)
        {
            ConfigNodeIdentifier configNode = (modeTreeView.SelectedNode == null) ? null : modeTreeView.SelectedNode.Tag as ConfigNodeIdentifier;
            if (configNode == null || configNode.RootConfigNodeType != ConfigurationType.Offline)
            {
                MessageBox.Show(CommonAppResources.NO_CONFIG_SELECTED, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (_currentlyConnectedBTDevice is Actuator || _currentlyConnectedBTDevice is BST)
            {
                // Unsaved edits are saved or dropped first, as before a discovery, so that the upload
                // carries what the screen shows; Cancel stops the upload.
                List<Interfaces.IParameterDataView> dirtyViews = UIBuilderSingleton.Instance.GetDirtyConfigControls(configNode.RootNodeID);
                DialogResult result = dirtyViews.Count == 0 ? DialogResult.None : MessageBox.Show(CommonAppResources.UNSAVED_MB_MSG,
                    CommonAppResources.UNSAVED_MB_TITLE, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                if (result == DialogResult.Yes)
                {
                    dirtyViews.ForEach(view => view.Save());
                    SaveCurrentIdf();
                }
                else if (result == DialogResult.No)
                {
                    dirtyViews.ForEach(view => view.Reset());
                }

                if (_currentlyConnectedBTDevice is Actuator)
                    UploadConfigurationOnActuator(_currentlyConnectedBTDevice as Actuator, configNode.RootNodeID);
                else
                    UploadConfigurationOnBST(_currentlyConnectedBTDevice as BST, configNode.RootNodeID);
            }
            else
            {
                MessageBox.Show(CommonAppResources.NO_DEVICE_AVAILABLE_UPLOAD, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void uploadConfigurationContextMenu_Click(object sender, EventArgs e)
        {
            tbSend_Click(sender, e);
        }

        #endregion
    }
}
