/*
 * Handles the main form's menu, context-menu and tree events for BST missions, offline
 * configurations, firmware, help and closing, and sets which items are enabled from the login
 * level and the connected device. The mission create, review and delete handlers first check that
 * the node's owning device node is the connected device. They then open a mission dialog or a
 * delete wait form, and on success call FetchOnlineBSTMissions, which also resets
 * _hasCustomMissionOnBST through its out parameter. Double-clicks and a context item both fetch
 * BST configuration files through FetchConfigFileFromBST, which caches each hierarchy per BST name
 * and file hash in _currentlyOpenedBSTConfigurations and shows it read-only. The help items point
 * the shared help provider at either the application help file or the active device's help file
 * before sending F1.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ICSharpCode.SharpZipLib.Zip;

using Dorrero.Resources;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.CommunicationManager.ProtocolLayer;
using Dorrero.InsightII.SubscriptionManager;
using System.Linq;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Summary description for MainForm.
    /// </summary>
    public partial class MainForm : XtraForm
    {
        #region Mode Menu Event Handlers



        /// <summary>
        /// Creation is refused while _hasCustomMissionOnBST is set. That flag is only refreshed by
        /// FetchOnlineBSTMissions calls, so it reflects the BST as of the last fetch.
        /// </summary>
        private void CreateNewMissionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_hasCustomMissionOnBST)
            {
                System.Windows.Forms.MessageBox.Show(CommonAppResources.CUSTOM_MISSION_EXIST_CREATE_NEW_MISSION_NOT_ALLOWED, 
                    CommonAppResources.SETUP_MISSION_TITLE, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            // The selected node is expected to sit under a device node, and SelectedNode and its
            // Parent must be non-null. The handler proceeds when the parent isn't a device node at
            // all, or when its device is the connected one. The is-check runs first, so the
            // as-cast in the second operand is never null.
            if (!(modeTreeView.SelectedNode.Parent.Tag is BTDeviceNodeIdentifier) ||
                (modeTreeView.SelectedNode.Parent.Tag as BTDeviceNodeIdentifier).Device == _currentlyConnectedBTDevice)
            {
                // Null and empty mission definitions are treated alike: there is nothing to offer,
                // so the dialog is never opened.
                if (DefinedMissions.Instance.Missions == null ||
                    DefinedMissions.Instance.Missions.Count == 0)
                {
                    MessageBox.Show(AppResources.MISSIONS_NOT_SUPPORTED, AppResources.INSIGHT_II, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    return;
                }
                // A new mission passes false and no operation, whereas the review paths pass the
                // existing operation with true.
                var setMissionForm = new SetUpMissionForm(false);
                if (setMissionForm.ShowDialog() == DialogResult.OK)
                {
                    // Only an OK result triggers the refresh, and the out argument overwrites
                    // _hasCustomMissionOnBST with whatever the fetch reports.
                    FetchOnlineBSTMissions(_currentlyConnectedBTDevice as BST, out _hasCustomMissionOnBST);
                }
            }
            else
            {
                
                // Reached only when the parent is a device node for a device other than the
                // connected one, so the as-cast is non-null here.
                MessageBox.Show(string.Format(CommonAppResources.MISSION_BST_DISCONNECTED, (modeTreeView.SelectedNode.Parent.Tag as BTDeviceNodeIdentifier).Device.Name.Trim()));
            }
        }

        /// <summary>
        /// The mission node sits two levels under its device node, so the connected-device guard
        /// looks at the grandparent. Permission is checked against the current login before the
        /// wait form receives the operation and payload. The tree is refreshed in
        /// DeleteMission_OnAsyncResult once that form raises its result.
        /// </summary>
        private void DeleteMissionMenuItem_Click(object sender, EventArgs e)
        {
            if (!(modeTreeView.SelectedNode.Parent.Parent.Tag is BTDeviceNodeIdentifier) ||
                (modeTreeView.SelectedNode.Parent.Parent.Tag as BTDeviceNodeIdentifier).Device == _currentlyConnectedBTDevice)
            {
                // The selected node's tag must be a MissionOperationIdentifier; any other tag
                // makes this as-cast null and the property access throw.
                MissionOperation missionOperation = (modeTreeView.SelectedNode.Tag as MissionOperationIdentifier).BSTMissionOperation;
                // Enum values compare by their underlying numbers. Any login level whose value is
                // equal to or above the one Permission maps to may delete; lower values get the
                // denial message.
                if (GlobalConstants.CURRENT_USER_LOGIN_LEVEL >= (LoginLevel)missionOperation.Permission)
                {
                    string dataToWrite = string.Empty;
                    // The payload is the operation ID followed by the trimmed serial number, with
                    // the actuator types appended as text when present. For example, an ID that
                    // prints as 3 and serial " A12 " give "3A12" before any actuator types.
                    if (missionOperation.ActuatorTypes != null)
                    {
                        dataToWrite = string.Format(missionOperation.OperationID + missionOperation.SerialNumber.Trim() + CustomBitConverter.ToString(missionOperation.ActuatorTypes));
                    }
                    else
                    {
                        dataToWrite = string.Format(missionOperation.OperationID + missionOperation.SerialNumber.Trim());
                    }


                    // The handler is attached before StartOperation so a result raised during the
                    // start is not lost.
                    var bstDeleteDialog = new BSTMissionDeleteWriteWaitForm(missionOperation, dataToWrite, true, this);
                    bstDeleteDialog.OnAsyncResult += new EventHandler<AsyncOperationEventArgs>(DeleteMission_OnAsyncResult);
                    bstDeleteDialog.StartOperation();
                }
                else
                {
                    // The denial message names the owning device when the grandparent is a device
                    // node, and otherwise falls back to that node's trimmed text.
                    BTDeviceNodeIdentifier ownerNode = modeTreeView.SelectedNode.Parent.Parent.Tag as BTDeviceNodeIdentifier;
                    string ownerName = ownerNode != null ? ownerNode.Device.Name.Trim() : modeTreeView.SelectedNode.Parent.Parent.Text.Trim();
                    MessageBox.Show(string.Format(CommonAppResources.MISSION_DELETE_DENIED, ownerName), AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
            else
            {
                
                // As in the create handler, reached only when the grandparent is a device node for
                // a device that isn't the connected one.
                MessageBox.Show(string.Format(CommonAppResources.MISSION_BST_DISCONNECTED, (modeTreeView.SelectedNode.Parent.Parent.Tag as BTDeviceNodeIdentifier).Device.Name.Trim()));
            }
        }

        /// <summary>
        /// The args are not inspected, so missions are reloaded whatever the delete's outcome. The
        /// finally block raises the form when it lacks focus, even if the reload throws.
        /// </summary>
        private void DeleteMission_OnAsyncResult(object sender, AsyncOperationEventArgs e)
        {
            try
            {
                FetchOnlineBSTMissions(_currentlyConnectedBTDevice as BST, out _hasCustomMissionOnBST);
            }
            finally
            {
                if (!Focused)
                {
                    BringToFront();
                }
            }
        }

        /// <summary>
        /// Only reports that the feature isn't supported; nothing is sent to a device.
        /// </summary>
        private void ZeroThrustToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(CommonAppResources.FEATURE_NOT_SUPPORTED, CommonAppResources.ZERO_THRUST_CALIBRATION_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #endregion

        #region Mode Tree Right click events

        /// <summary>
        /// This handler and the next three forward to the main menu handlers with the same sender
        /// and args, so context-menu and main-menu items behave alike.
        /// </summary>
        private void NewConfigContextMenu_Click(object sender, EventArgs e)
        {            
            NewConfigToolStripMenuItem_Click(sender, e);
        }

        private void OpenConfigContextMenu_Click(object sender, EventArgs e)
        {
            OpenConfigToolStripMenuItem_Click(sender, e);
        }

        private void OpenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenConfigToolStripMenuItem_Click(sender, e);
        }

        private void NewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewConfigToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Removes every cached offline configuration and firmware file under the selected node.
        /// Child 0 must hold level nodes with configuration nodes beneath them, and child 1 the
        /// firmware nodes. With fewer than two children, the indexer throws.
        /// </summary>
        private void RemoveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //Remove from local cache
            TreeNode offlineActuator = modeTreeView.SelectedNode.Nodes[0];
            foreach (TreeNode levelNode in offlineActuator.Nodes)
            {
                foreach (TreeNode configNode in levelNode.Nodes)
                {
                    // The first node without a ConfigNodeIdentifier tag ends the whole method.
                    // Configurations removed before it stay removed, its level's tree nodes are
                    // not cleared, and firmware is left untouched.
                    if (configNode.Tag == null || !(configNode.Tag is ConfigNodeIdentifier))
                    {
                        //Something wrong with Offline Node Selected
                        return;
                    }
                    // Removal is keyed by the configuration node's name together with its level
                    // node's name.
                    RemoveOfflineConfiguration(configNode.Name, configNode.Parent.Name);
                }
                // A level's tree nodes are cleared only after all of its configurations have been
                // removed from the cache.
                levelNode.Nodes.Clear();
            }

            //Remove FirmwareFiles
            TreeNode firmwareNode = modeTreeView.SelectedNode.Nodes[1];            
            {   
                // Nodes are collected first and removed in a second loop, so the first loop never
                // changes the collection it is walking.
                List<TreeNode> firmwareNodesToRemove = new List<TreeNode>();
                foreach (TreeNode node in firmwareNode.Nodes)
                {
                    // Nodes that RemoveFirmwareNode skips for lacking a FirmwareNodeIdentifier tag
                    // are still taken out of the tree by the second loop.
                    RemoveFirmwareNode(node);
                    firmwareNodesToRemove.Add(node);
                }
                foreach (TreeNode node in firmwareNodesToRemove)
                {
                    firmwareNode.Nodes.Remove(node);
                }
            }
        }

        /// <summary>
        /// Removal is keyed by the node's Name, not its Text.
        /// </summary>
        private void RemoveFirmwareNode(TreeNode firmwareNode)
        {
            if (firmwareNode.Tag == null || !(firmwareNode.Tag is FirmwareNodeIdentifier))
            {
                //Something wrong with Offline Node Selected
                return;
            }
            RemoveFirmware(firmwareNode.Name);                      
        }

        /// <summary>
        /// First sets items from the connected device and the selected tree node, then sets more
        /// items from the given login level. Items a branch doesn't touch keep their current state,
        /// and any level without a case changes nothing further.
        /// </summary>
        private void EnableDisableMenu(LoginLevel insightLogin)
        {
            // Reading a configuration needs a connected Actuator. The password item is enabled
            // here and switched off again in each case's branch for no actuator.
            if (_currentlyConnectedBTDevice != null && _currentlyConnectedBTDevice is Actuator)
            {
                tbReadConfiguration.Enabled = true;
                changeActuatorPasswordToolStripMenuItem.Enabled = true;
            }
            else
            {
                tbReadConfiguration.Enabled = false; 
            }
            if (modeTreeView.SelectedNode != null && modeTreeView.SelectedNode.Tag != null)
            {
                // Save As applies in two cases. One is an offline configuration node exactly two
                // levels under the offline actuator head node: head at level 1 and node at level 3
                // give 3 - 1 - 2 = 0. The other is an online actuator configuration node whose
                // actuator is connected. These two items are only switched on here.
                if (
                    (modeTreeView.SelectedNode.Tag is ConfigNodeIdentifier 
                        && (modeTreeView.SelectedNode.Tag as ConfigNodeIdentifier).RootConfigNodeType == ConfigurationType.Offline 
                        && modeTreeView.SelectedNode.Level - _offlineActuatorHeadNode.Level - 2 == 0) 
                    || 
                    (modeTreeView.SelectedNode.Tag is OnlineActuatorConfigNodeIdentifier 
                        && (modeTreeView.SelectedNode.Tag as OnlineActuatorConfigNodeIdentifier).OnlineActuator.IsConnected)
                    )
                {
                    saveAsToolStripMenuItem.Enabled = true;
                    tbSaveASConfiguration.Enabled = true;
                }                
            }
            // Save needs a selected configuration node and at least one control hosted in the
            // second panel of splitTitleConfig.
            if (modeTreeView.SelectedNode != null && modeTreeView.SelectedNode.Tag != null 
                && modeTreeView.SelectedNode.Tag is ConfigNodeIdentifier 
                && splitTitleConfig.Panel2.Controls.Count > 0)
            {
                saveToolStripMenuItem.Enabled = true;
                tbsave.Enabled = true;
            }
            else
            {
                saveToolStripMenuItem.Enabled = false;

            }
            // The first two cases share one branch with every item available. Admin matches it
            // except that chat stays off. User may upload configurations but not open or upload
            // firmware, and gets only the viewer and user items. Viewer gets only the viewer item
            // and no uploads.
            switch (insightLogin)
            {
                case LoginLevel.Dorrero:
                case LoginLevel.Service:
                    openFirmwareToolStripMenuItem.Enabled = true;
                    openFirmwareContextMenu.Enabled = true;
                    
                    uploadConfigurationContextMenu.Enabled = true;
                    uploadFirmwareContextMenu.Enabled = true;
                    if (_currentlyConnectedBTDevice != null && _currentlyConnectedBTDevice is Actuator)
                    {
                        cPChatToolStripMenuItem.Enabled = true;
                        viewerToolStripMenuItem.Enabled = true;
                        userToolStripMenuItem.Enabled = true;
                        serviceEngineerToolStripMenuItem.Enabled = true;
                        zeroThrustToolStripMenuItem.Enabled = true;
                        sensorCalibrationToolStripMenuItem.Enabled = true;
                        // Sending is allowed only when the current view's model was created
                        // offline; no view, or a view built another way, disables it. Admin and
                        // User repeat this rule, and Viewer never sends.
                        if (UIControllerSingleton.Instance.CurrentView != null && UIControllerSingleton.Instance.CurrentView.ConfigModelCreationMode == ModelCreationMode.Offline)
                        {
                            tbSend.Enabled = true;
                        }
                        else
                        {
                            tbSend.Enabled = false;
                        }
                    }
                    else
                    {
                        cPChatToolStripMenuItem.Enabled = false;
                        viewerToolStripMenuItem.Enabled = false;
                        userToolStripMenuItem.Enabled = false;
                        serviceEngineerToolStripMenuItem.Enabled = false;
                        zeroThrustToolStripMenuItem.Enabled = false;
                        sensorCalibrationToolStripMenuItem.Enabled = false;
                        tbSend.Enabled = false;
                        changeActuatorPasswordToolStripMenuItem.Enabled = false;
                    }
                    break;
                case LoginLevel.Admin:
                    openFirmwareToolStripMenuItem.Enabled = true;
                    openFirmwareContextMenu.Enabled = true;
                    uploadConfigurationContextMenu.Enabled = true;
                    uploadFirmwareContextMenu.Enabled = true;
                    if (_currentlyConnectedBTDevice != null && _currentlyConnectedBTDevice is Actuator)
                    {
                        cPChatToolStripMenuItem.Enabled = false;
                        viewerToolStripMenuItem.Enabled = true;
                        userToolStripMenuItem.Enabled = true;
                        serviceEngineerToolStripMenuItem.Enabled = true;
                        zeroThrustToolStripMenuItem.Enabled = true;
                        sensorCalibrationToolStripMenuItem.Enabled = true;
                        if (UIControllerSingleton.Instance.CurrentView != null && UIControllerSingleton.Instance.CurrentView.ConfigModelCreationMode == ModelCreationMode.Offline)
                        {
                            tbSend.Enabled = true;
                        }
                        else
                        {
                            tbSend.Enabled = false;
                        }
                    }
                    else
                    {
                        cPChatToolStripMenuItem.Enabled = false;
                        viewerToolStripMenuItem.Enabled = false;
                        userToolStripMenuItem.Enabled = false;
                        serviceEngineerToolStripMenuItem.Enabled = false;
                        zeroThrustToolStripMenuItem.Enabled = false;
                        sensorCalibrationToolStripMenuItem.Enabled = false;
                        tbSend.Enabled = false;
                        changeActuatorPasswordToolStripMenuItem.Enabled = false;
                    }
                    break;
                case LoginLevel.User:
                    openFirmwareToolStripMenuItem.Enabled = false;
                    openFirmwareContextMenu.Enabled = false;
                    uploadConfigurationContextMenu.Enabled = true;
                    uploadFirmwareContextMenu.Enabled = false;
                    if (_currentlyConnectedBTDevice != null && _currentlyConnectedBTDevice is Actuator)
                    {
                        cPChatToolStripMenuItem.Enabled = false;
                        viewerToolStripMenuItem.Enabled = true;
                        userToolStripMenuItem.Enabled = true;
                        serviceEngineerToolStripMenuItem.Enabled = false;
                        zeroThrustToolStripMenuItem.Enabled = false;
                        sensorCalibrationToolStripMenuItem.Enabled = false;
                        if (UIControllerSingleton.Instance.CurrentView != null && UIControllerSingleton.Instance.CurrentView.ConfigModelCreationMode == ModelCreationMode.Offline)
                        {
                            tbSend.Enabled = true;
                        }
                        else
                        {
                            tbSend.Enabled = false;
                        }
                    }
                    else
                    {
                        cPChatToolStripMenuItem.Enabled = false;
                        viewerToolStripMenuItem.Enabled = false;
                        userToolStripMenuItem.Enabled = false;
                        serviceEngineerToolStripMenuItem.Enabled = false;
                        zeroThrustToolStripMenuItem.Enabled = false;
                        sensorCalibrationToolStripMenuItem.Enabled = false;
                        tbSend.Enabled = false;
                        changeActuatorPasswordToolStripMenuItem.Enabled = false;
                    }
                    break;
                case LoginLevel.Viewer:
                    openFirmwareToolStripMenuItem.Enabled = false;
                    openFirmwareContextMenu.Enabled = false;
                    uploadConfigurationContextMenu.Enabled = false;
                    uploadFirmwareContextMenu.Enabled = false;
                    if (_currentlyConnectedBTDevice != null && _currentlyConnectedBTDevice is Actuator)
                    {
                        cPChatToolStripMenuItem.Enabled = false;
                        viewerToolStripMenuItem.Enabled = true;
                        userToolStripMenuItem.Enabled = false;
                        serviceEngineerToolStripMenuItem.Enabled = false;
                        zeroThrustToolStripMenuItem.Enabled = false;
                        sensorCalibrationToolStripMenuItem.Enabled = false;
                        tbSend.Enabled = false;
                    }
                    else
                    {
                        cPChatToolStripMenuItem.Enabled = false;
                        viewerToolStripMenuItem.Enabled = false;
                        userToolStripMenuItem.Enabled = false;
                        serviceEngineerToolStripMenuItem.Enabled = false;
                        zeroThrustToolStripMenuItem.Enabled = false;
                        sensorCalibrationToolStripMenuItem.Enabled = false;
                        tbSend.Enabled = false;
                        changeActuatorPasswordToolStripMenuItem.Enabled = false;
                    }
                    break;
                default:
                    break;
            }           
        }

        /// <summary>
        /// Passes null for both sender and args, so the privilege handler must not rely on them.
        /// </summary>
        private void ToolStripStatusPrivilegeLevel_Click(object sender, EventArgs e)
        {
            ChangePrivilegeToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// Like zero thrust, this only shows the not-supported message.
        /// </summary>
        private void SensorCalibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(CommonAppResources.FEATURE_NOT_SUPPORTED, CommonAppResources.SENSOR_CALIBRATION_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        #endregion

        
        #region Settings Menu Item Events
        /// <summary>
        /// These two forward to the export handlers with the original sender and args.
        /// </summary>
        private void ExportConfigurationContextMenu_Click_1(object sender, EventArgs e)
        {
            ConfigurationToolStripMenuItem_Click(sender, e);
        }

        private void ExportConfigurationAndDataLogsContextMenu_Click(object sender, EventArgs e)
        {
            ConfigurationAndDataLogToolStripMenuItem_Click(sender, e);
        }

        #endregion
        #region Help Menu Events
        /// <summary>
        /// Unlike the neighbouring forwarders, this one passes null for sender and args.
        /// </summary>
        private void exportConfigContextMenu_Click(object sender, EventArgs e)
        {
            ConfigurationToolStripMenuItem_Click(null, null);
        }

        private void exportConfigLogsContextMenu_Click(object sender, EventArgs e)
        {
            ConfigurationAndDataLogToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Opens the application help even while a configuration is active. The provider's
        /// namespace and keyword are saved, and the provider is pointed at the application help
        /// file before F1 is sent. SendWait waits for the key to be processed before the saved
        /// settings are put back.
        /// </summary>
        private void InsightIIToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string helpNameSpace = appHelpProvider.HelpNamespace;
            string appHelpKeyWord = string.Empty;
            // The keyword is only read when a namespace was set; with no namespace it stays empty
            // and nothing is restored afterwards.
            if (!string.IsNullOrEmpty(helpNameSpace))
            {
                appHelpKeyWord = appHelpProvider.GetHelpString(this);
            }
            SetHelpProviderInfo(GetAppHelpFileName(), string.Empty);

            SendKeys.SendWait("{F1}");
            
            // The saved namespace is restored only when a configuration is active and one existed,
            // so later F1 presses use the file chosen before this click. Otherwise the application
            // help file stays set.
            if (_currActiveConfigHierarchy != null && !string.IsNullOrEmpty(helpNameSpace))
            {
                appHelpProvider.ResetShowHelp(this);
                appHelpProvider.HelpNamespace = helpNameSpace;
                appHelpProvider.SetHelpNavigator(this, HelpNavigator.TopicId);
                appHelpProvider.SetShowHelp(this, true);
                appHelpProvider.SetHelpString(this, appHelpKeyWord);
                appHelpProvider.SetHelpKeyword(this, appHelpKeyWord);
                
            }
            
        }

        /// <summary>
        /// Send does not wait. F1 uses whichever file ViewHelpToolStripMenuItem_DropDownOpening
        /// chose; that handler also disables this item when the file is missing.
        /// </summary>
        private void ActuatorHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {            
            SendKeys.Send("{F1}");
        }

        private void AboutUsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutInsightII aboutInsight = new AboutInsightII();
            aboutInsight.ShowDialog();
        }
        #endregion

        #region Form Events

        /// <summary>
        /// A dirty view prompts before closing: Yes saves the view and then the current IDF, No
        /// closes without saving, and Cancel keeps the form open. The list and trace display modes
        /// are written to settings whenever nothing throws, including when closing was cancelled.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            bool saveRequested = false;
            try
            {
                if (UIControllerSingleton.Instance.CurrentView != null && UIControllerSingleton.Instance.CurrentView.IsViewDirty())
                {
                    DialogResult result = MessageBox.Show(CommonAppResources.UNSAVED_MB_MSG, CommonAppResources.UNSAVED_MB_TITLE, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                    if (result == DialogResult.Yes)
                    {
                        saveRequested = true;
                        UIControllerSingleton.Instance.CurrentView.Save();
                        SaveCurrentIdf();
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }

                //Saving the state of the Listview on Application close	
                SettingsManager.SetSettings(new SettingsManager.Settings
                {
                    ListViewDisplayMode = allSetEventsToolStripMenuItem.Checked,
                    TraceViewDisplayMode = pointsAroundMidToolStripMenuItem.Checked
                });
            }
            catch (UnauthorizedAccessException)
            {
                // An access-denied error cancels closing if the user asked to save, so the changes
                // that failed to save are not dropped. An earlier cancel is kept, and with no save
                // request the form still closes after the message.
                e.Cancel = e.Cancel || saveRequested;
                MessageBox.Show(CommonAppResources.FILE_ACCESS_DENIED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            catch (FileNotFoundException fex)
            {
                // A missing file is reported but does not cancel closing unless Cancel was already
                // chosen.
                MessageBox.Show(fex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            catch (Exception ex)
            {
                // Any other failure is logged and then rethrown with its original stack trace.
                LogWriter.Write(ex);
                throw;
            }

        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TbPrint_Click(sender, e);
        }
       
        #endregion
        #region Mode Tree Events

        /// <summary>
        /// On a right click, the node under the cursor is selected first, so menu handlers that
        /// read SelectedNode act on the clicked node and not the previous selection. Tagged nodes
        /// go through ProcessOnlineDeviceContextMenu before the node's own menu is shown at the
        /// click point, relative to the tree.
        /// </summary>
        private void ModeTreeView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                TreeViewHitTestInfo info = modeTreeView.HitTest(e.X, e.Y);
                if (info.Node != null)
                {
                    modeTreeView.SelectedNode = info.Node;
                    if (info.Node.Tag != null)
                    {
                        ProcessOnlineDeviceContextMenu(info.Node);
                    }

                    ContextMenuStrip menu = info.Node.ContextMenuStrip;

                    if (menu != null)
                    {
                        menu.Show(modeTreeView, new Point(e.X, e.Y));  
                    }
                }
            }
        }

        /// <summary>
        /// Builds the application help path once and caches it in _appHelpFilePath. The name comes
        /// from the INSIGHT2_HELP_FILE app setting and is joined to ADF_STORE_PATH with the
        /// platform separator. For example, a store path C:\Store and setting Help.chm give
        /// C:\Store\Help.chm.
        /// </summary>
        private string GetAppHelpFileName()
        {
            if (_appHelpFilePath == null)
            {
                string iiHelpFileName = System.Configuration.ConfigurationManager.AppSettings["INSIGHT2_HELP_FILE"];
                // A missing key reads as null and falls back to this name; an empty value is kept
                // as is.
                iiHelpFileName = iiHelpFileName ?? "UnknownFile.chm";
                _appHelpFilePath = GlobalConstants.ADF_STORE_PATH + Path.DirectorySeparatorChar + iiHelpFileName;
            }
            return _appHelpFilePath;
        }


        /// <summary>
        /// Picks the help file before the Help menu opens. With no active configuration, the
        /// actuator item is disabled, _isAppHelpFileToBeLoaded is set and the application file is
        /// used. Otherwise that flag chooses between the application file and the device's help
        /// path, and the actuator item is enabled only if the chosen file exists.
        /// </summary>
        private void ViewHelpToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            if (_currActiveConfigHierarchy == null)
            {
                actuatorHelpToolStripMenuItem.Enabled = false;
                _isAppHelpFileToBeLoaded = true;
                SetHelpProviderInfo(GetAppHelpFileName(), string.Empty);
                return;
            }
            String helpFileToBeloded = string.Empty;
            if (_isAppHelpFileToBeLoaded)
            {
                helpFileToBeloded = GetAppHelpFileName();
            }
            else
            {
                // The device help path comes from the active model's device info and may be null
                // or empty, which the existence check below treats as missing.
                helpFileToBeloded = _currActiveConfigHierarchy.ConfigurationModel.GetDeviceInfo().HelpPath;
            }
            
            SetHelpProviderInfo(helpFileToBeloded, string.Empty);

            bool helpFileExists =  !string.IsNullOrEmpty(helpFileToBeloded) && File.Exists(helpFileToBeloded);
            actuatorHelpToolStripMenuItem.Enabled = helpFileExists;
        }            


      

        /// <summary>
        /// Downloads the data logs again for the asset of the selected asset root node. It needs an
        /// active configuration and a connected device. That device must be an Actuator, because
        /// its SerialNo is read through an as-cast.
        /// </summary>
        private void ReloadDataLoggersAssetLevelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_currActiveConfigHierarchy == null || _currentlyConnectedBTDevice == null)
            {
                return;
            }
            if (modeTreeView.SelectedNode.Tag != null && modeTreeView.SelectedNode.Tag is AssetRootNodeIdentifier)
            {
                AssetRootNodeIdentifier assetNodeIdentifid = modeTreeView.SelectedNode.Tag as AssetRootNodeIdentifier;
                // The node's AssetID selects a data logger section in the UI model, and that
                // section's AssetID is matched against each logger's asset object ID. The first
                // match is used, and no match means nothing happens.
                UInt16 assetObjectID = _currActiveConfigHierarchy.ConfigurationModel.GetUIModel().GetDataLoggerSection(assetNodeIdentifid.AssetID).AssetID;
                AssetDataLoggerInfo assetDatalogger = null;
                foreach (AssetDataLoggerInfo item in _currActiveConfigHierarchy.ConfigurationModel.AssetDataLoggerCollection)
                {
                    if (item.AssetObject.ID == assetObjectID)
                    {
                        assetDatalogger = item;
                        break;
                    }
                }


                if (assetDatalogger != null)
                {
                    EraseControlPanel();
                    //clear data logs - as we are getting the data again.
                    UIControllerSingleton.Instance.ClearOnlineDataLoggers((_currentlyConnectedBTDevice as Actuator).SerialNo);
                    // The matched logger, true and this form go to the download form, which starts
                    // straight away.
                    DataLoggerDownloadForm downloadForm = new DataLoggerDownloadForm(assetDatalogger, true,this);
                    downloadForm.StartOperation();
                }
            }
        }

        /// <summary>
        /// Opens an existing mission in review mode, using the same connected-device guard and
        /// mission-definition check as mission creation.
        /// </summary>
        private void ReviewEditMissionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!(modeTreeView.SelectedNode.Parent.Tag is BTDeviceNodeIdentifier) ||
                (modeTreeView.SelectedNode.Parent.Tag as BTDeviceNodeIdentifier).Device == _currentlyConnectedBTDevice)
            {
                MissionOperationIdentifier missionNodeIdentifier = modeTreeView.SelectedNode.Tag as MissionOperationIdentifier;
                if (DefinedMissions.Instance.Missions == null ||
                DefinedMissions.Instance.Missions.Count == 0)
                {
                    MessageBox.Show(AppResources.MISSIONS_NOT_SUPPORTED, AppResources.INSIGHT_II, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    return;
                }

                var setMissionForm = new SetUpMissionForm(missionNodeIdentifier.BSTMissionOperation, true);
                // Custom missions return here before the dialog is shown, so they cannot be
                // reviewed or edited from the tree.
                if (missionNodeIdentifier.BSTMissionOperation.FileType == BSTFileType.CustomMission)
                {
                    return;
                }
                if (setMissionForm.ShowDialog() == DialogResult.OK)
                {
                    // A confirmed dialog reloads the missions and the custom-mission flag from the
                    // connected BST.
                    FetchOnlineBSTMissions(_currentlyConnectedBTDevice as BST, out _hasCustomMissionOnBST);
                }
            }
            else
            {
                
                MessageBox.Show(string.Format(CommonAppResources.MISSION_BST_DISCONNECTED, (modeTreeView.SelectedNode.Parent.Tag as BTDeviceNodeIdentifier).Device.Name.Trim()));
            }

        }
        #endregion
        

        /// <summary>
        /// Acts according to the clicked node's tag type. Device and online actuator nodes connect
        /// when disconnected, mission nodes open the review dialog, and BST configuration file
        /// nodes are fetched; other tags do nothing.
        /// </summary>
        private void modeTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Tag is BTDeviceNodeIdentifier)
            {
                BTDeviceNodeIdentifier identifier = e.Node.Tag as BTDeviceNodeIdentifier;
                // A BTDeviceNodeIdentifier here must hold a BST; any other device makes this cast
                // null and the IsConnected check throw.
                BST bst = identifier.Device as BST;
                // Auto-connect: double-clicking a disconnected BST connects it.
                if (!bst.IsConnected)
                {
                    // The connect handler receives the tree as sender and the mouse args, in place
                    // of a menu item's.
                    ConnectToolStripMenuItem_Click(sender, e);                    
                }
            }
            else if (e.Node.Tag is OnlineActuatorConfigNodeIdentifier)
            {
                OnlineActuatorConfigNodeIdentifier nodeID = e.Node.Tag as OnlineActuatorConfigNodeIdentifier;
                if (nodeID.OnlineActuator != null)
                {
                    // Auto-connect: double-clicking a disconnected actuator connects it.
                    BlueToothDevice onlineActuator = nodeID.OnlineActuator;
                    if (!onlineActuator.IsConnected)
                    {
                        ConnectToolStripMenuItem_Click(sender, e);                        
                    }
                }
            }
            else if (e.Node.Tag is MissionOperationIdentifier)
            {
                // This branch reads SelectedNode rather than e.Node, so it relies on the
                // double-clicked node already being selected. It repeats the review handler's
                // guard, definition check and custom-mission skip.
                if (!(modeTreeView.SelectedNode.Parent.Tag is BTDeviceNodeIdentifier) ||
                    (modeTreeView.SelectedNode.Parent.Tag as BTDeviceNodeIdentifier).Device == _currentlyConnectedBTDevice)
                {
                    //double clicked mission file view it.
                    MissionOperationIdentifier missionNodeIdentifier = modeTreeView.SelectedNode.Tag as MissionOperationIdentifier;
                    if (DefinedMissions.Instance.Missions == null ||
                        DefinedMissions.Instance.Missions.Count == 0)
                    {
                        MessageBox.Show(AppResources.MISSIONS_NOT_SUPPORTED, AppResources.INSIGHT_II, MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);
                        return;
                    }
                    var setMissionForm = new SetUpMissionForm(missionNodeIdentifier.BSTMissionOperation, true);

                    if (missionNodeIdentifier.BSTMissionOperation.FileType == BSTFileType.CustomMission)
                    {
                        return;
                    }

                    if (setMissionForm.ShowDialog() == DialogResult.OK)
                    {
                        FetchOnlineBSTMissions(_currentlyConnectedBTDevice as BST, out _hasCustomMissionOnBST);
                    }
                }
                else
                {
                    MessageBox.Show(string.Format(CommonAppResources.MISSION_BST_DISCONNECTED, (modeTreeView.SelectedNode.Parent.Tag as BTDeviceNodeIdentifier).Device.Name.Trim()));
                }
            }
            else if (e.Node.Tag is BSTConfigFileIdentifier)
            {
                BSTConfigFileIdentifier configFileIdentifier = e.Node.Tag as BSTConfigFileIdentifier;
                if (configFileIdentifier != null)
                {
                    FetchConfigFileFromBST(configFileIdentifier, e.Node);
                }
            }
        }

        /// <summary>
        /// Context-menu counterpart of double-clicking a file node. Nodes whose tag is not a
        /// BSTConfigFileIdentifier are ignored.
        /// </summary>
        private void RetrieveFileDataStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = modeTreeView.SelectedNode;
            BSTConfigFileIdentifier configFileIdentifier = tn.Tag as BSTConfigFileIdentifier;
            if (configFileIdentifier != null)
            {
                FetchConfigFileFromBST(configFileIdentifier, tn);
            }
        }

        /// <summary>
        /// Loads or reuses the configuration behind a BST file node and shows it.
        /// _currentlyOpenedBSTConfigurations maps a BST name to a map from file hash to hierarchy,
        /// where a null value marks a known file that hasn't been fetched. A fetched hierarchy is
        /// stored there and its nodes are moved under the file node, so later calls reuse it
        /// without contacting the device.
        /// </summary>
        private void FetchConfigFileFromBST(BSTConfigFileIdentifier configNodeIdentifer, TreeNode fileNode)
        {
            //get the actualdevice name.
            BSTConfigFileIdentifier identifier = configNodeIdentifer;
            // RootNodeID holds the BST name and the file hash separated by '~', so "BST1~12345"
            // gives name BST1 and key 12345. It must contain '~', and an unparsable hash leaves
            // the key at 0. The name must already be a key here, and also in _availableBTDevices
            // when a fetch is needed, or the indexers throw.
            string bstName = identifier.RootNodeID.Substring(0, identifier.RootNodeID.IndexOf('~'));
            long fileHashKey = 0;
            Int64.TryParse(identifier.RootNodeID.Substring(identifier.RootNodeID.IndexOf('~') + 1), out fileHashKey);
            if (!_currentlyOpenedBSTConfigurations[bstName].ContainsKey(fileHashKey))
            {
                // impossible to find the required item
                return;
            }

            // A cached hierarchy simply becomes the active one and nothing is fetched.
            if (_currentlyOpenedBSTConfigurations[bstName][fileHashKey] != null)
            {
                //config is already loaded no need to fetch it again.
                if (_currentlyOpenedBSTConfigurations[bstName][fileHashKey] != null)
                {
                    _currActiveConfigHierarchy = _currentlyOpenedBSTConfigurations[bstName][fileHashKey];
                }
            }
            else
            {
                // A disconnected device ends the call without marking the file as retrieved.
                if (!_availableBTDevices[bstName].IsConnected)
                {
                    //display configuration is not available, respective actuator device is not currently available.
                    return;
                }

                var fetchConfig = new FetchBSTConfigForm(identifier.FileInfo, identifier.RootNodeID, fileNode.Name, this);
                // After starting, the method blocks on _configFetchEvent and reads
                // _tempRawFileConfig or _tempConfigHierarchy only once the wait returns. Those
                // fields must therefore be set before the event is signalled.
                fetchConfig.OnAsyncResult += ConfigurationFetch_OnAsyncResult;
                fetchConfig.StartOperation();
                _configFetchEvent.WaitOne();
                // IQ2 files are kept as raw data and saved by SaveIQ2File instead of being turned
                // into tree nodes, so their cache entry stays null.
                if(identifier.FileInfo.DeviceType == "IQ2")
                {
                    if (_tempRawFileConfig != null)
                    {
                        SaveIQ2File(identifier, fileNode);
                    }
                }
                else
                {
                    if (_tempConfigHierarchy != null)
                    {
                        _currActiveConfigHierarchy = _tempConfigHierarchy;
                        // A fresh root node is built from the hierarchy, and its children are
                        // added under the existing file node while tree layout is suspended.
                        TreeNode rootNode = TreeNodeUtil.GetBSTConfigurationNode(identifier.FileInfo, _currActiveConfigHierarchy, identifier.RootNodeID);
                        modeTreeView.SuspendLayout();
                        foreach (TreeNode node in rootNode.Nodes)
                        {
                            fileNode.Nodes.Add(node);
                        }
                        modeTreeView.ResumeLayout();
                        // Storing by name and hash makes the next call for this file take the
                        // cached path.
                        _currentlyOpenedBSTConfigurations[bstName][fileHashKey] = _currActiveConfigHierarchy;
                    }
                }
            }

            // The control is requested whenever the file's entry exists. That includes IQ2 files
            // and fetches that produced no hierarchy, whose entries are still null.
            if (_currentlyOpenedBSTConfigurations.ContainsKey(bstName) && _currentlyOpenedBSTConfigurations[bstName].ContainsKey(fileHashKey))
            {
                
                // The level counts from the BST root: a file node three levels below it gives 0,
                // and one four levels below gives 1, cast to NodeLevel.
                NodeLevel level = (NodeLevel)fileNode.Level - _bstRootNode.Level - 3;
                //action and conditios editor was opening first time for triggers
                UIControllerSingleton.Instance.GetBSTConfigControl(identifier.RootNodeID, level, modeTreeView.SelectedNode.Text);

                // BST configurations are always opened read-only here.
                if (UIControllerSingleton.Instance.CurrentView != null) UIControllerSingleton.Instance.CurrentView.IsViewReadOnly = true;
            }
            // Reached whenever no early return occurred, so the file is marked retrieved even when
            // the fetch produced nothing.
            identifier.IsFileRetrieved = true;
            fileNode.Tag = identifier;
        }

    }
}
