/*
 * Handles device login and menu logic for the main form. It fetches an online actuator's
 * configuration into the device tree, sets which context-menu items are enabled from the selected
 * node's device, connection and login state, changes an actuator's privilege level through a
 * password dialog, disconnects devices, switches the application login level, and opens
 * configuration files. Handlers share state held by the form: _availableBTDevices keyed by device
 * name, _currentlyOpenedOnlineActuatorConfigurations keyed by serial number, and
 * _currentlyConnectedBTDevice. The four privilege handlers resolve a device with
 * GetPrivilegeMenuDevice and pass it to ChangeLoginLevel, which on a successful login calls
 * CheckPrivilegeLevel to tick the matching menu item. Offline files reach
 * FetchOfflineConfiguration either directly or after an archive is unpacked into a temporary
 * folder, and SaveIdfMap is then given the setup path and the archive path.
 */
using System.Linq;
using global::System;
using global::System.Collections.Generic;
using global::System.IO;
using global::System.IO.Ports;
using global::System.Net.NetworkInformation;
using global::System.Reflection;
using global::System.Data;
using DevExpress.XtraEditors;
using global::System.Drawing;
using global::System.Runtime.InteropServices;
using global::System.Threading;
using global::System.Windows.Forms;
using global::ICSharpCode.SharpZipLib.Zip;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.CPChat;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

using System.Xml.Schema;
namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    public partial class MainForm : XtraForm
    {
        #region Events
        #region Online & Offline Actuator Configuration Upload/Download Related Events

        /// <summary>
        /// Fetches the bootLoader Actuator configuration.
        /// </summary>
        /// <param name="onlineActuator">The online actuator.</param>
        private void FetchOnlineActuatorBootLoaderConfiguration(Actuator onlineActuator)
        {
            // The whole fetch runs while holding the _syncRoot lock. The finally block releases it
            // on normal exit, on early return and on rethrow, so two fetches through this method
            // cannot interleave their changes to the shared configuration dictionary and tree.
            try
            {
                Monitor.Enter(_syncRoot);
                // If the device cannot be connected, the method returns before touching the tree
                // or the dictionary, and the finally block still releases the lock.
                if (!ConnectDevice(onlineActuator))
                {
                    return;
                }
                // Any configuration already open for this serial number is removed and the active
                // hierarchy is cleared first, so the new fetch replaces the old one instead of
                // sitting beside it.
                if (_currentlyOpenedOnlineActuatorConfigurations.ContainsKey(onlineActuator.SerialNo))
                {
                    this.RemoveActuatorConfiguration(onlineActuator);
                    _currActiveConfigHierarchy = null;
                }

                Dorrero.InsightII.PresentationLayer.UIController.ConfigurationHierarchy onlineActuatorConfigTree = null;
                // The fetch form gets the serial number, the current _isInBootLoaderMode flag and
                // this form. Its outcome is reported through ConfigurationFetch_OnAsyncResult,
                // which is subscribed before StartOperation so no result can be missed.
                FetchOnlineConfigForm fetchOnlineCfg = new FetchOnlineConfigForm(onlineActuator.SerialNo, _isInBootLoaderMode, this);
                fetchOnlineCfg.OnAsyncResult += new EventHandler<AsyncOperationEventArgs>(ConfigurationFetch_OnAsyncResult);
                fetchOnlineCfg.StartOperation();
                // Blocks the calling thread until _configFetchEvent is signalled. The result is
                // then read from _tempConfigHierarchy, and if that is null nothing below updates
                // the tree or the header.
                _configFetchEvent.WaitOne();

                if (this._tempConfigHierarchy != null)
                {
                    onlineActuatorConfigTree = this._tempConfigHierarchy;

                    // The indexer assignment adds a new entry or overwrites an existing one, so a
                    // repeated fetch for the same serial number does not throw on a duplicate key.
                    _currentlyOpenedOnlineActuatorConfigurations[onlineActuator.SerialNo] = onlineActuatorConfigTree;

                    List<TreeNode> list = new System.Collections.Generic.List<TreeNode>();
                    // Builds a separate node that carries the display text and the identifier tag.
                    // Only its Text and Tag are copied onto the existing tree node below.
                    TreeNode onlineConfigNode = TreeNodeUtil.GetOnlineConfigurationNode(onlineActuator, onlineActuatorConfigTree, onlineActuator.SerialNo, out list);

                    modeTreeView.SuspendLayout();
                    // The existing node is found by actuator type under the online head node, then
                    // by serial number, and is updated in place so its position and child nodes
                    // stay. If either key is absent, the string indexer returns null and the next
                    // line throws, which reaches the general catch where it is logged and
                    // rethrown.
                    TreeNode rootDeviceNode = this._onlineActuatorHeadNode.Nodes[onlineActuator.ActuatorType].Nodes[onlineActuator.SerialNo];
                    rootDeviceNode.Text = onlineConfigNode.Text;
                    rootDeviceNode.Tag = onlineConfigNode.Tag;
                    // Once connectedDeviceMenu is attached, right-clicking this node shows the
                    // connected-device menu.
                    rootDeviceNode.ContextMenuStrip = connectedDeviceMenu;
                    modeTreeView.ResumeLayout();

                    // The previous header control is removed before a new one is built from the
                    // fetched model, so Panel1 does not collect several headers.
                    if (splitContainerProductInfo.Panel1.Controls.Contains(actuatorHeader))
                    {
                        this.splitContainerProductInfo.Panel1.Controls.Remove(actuatorHeader);
                    }

                    this.actuatorHeader = new UCActuatorHeaderControl(onlineActuatorConfigTree.ConfigurationModel);
                    splitContainerProductInfo.Panel1.Controls.Add(this.actuatorHeader);

                    // The new hierarchy becomes active only after the tree and the header already
                    // show it.
                    _currActiveConfigHierarchy = onlineActuatorConfigTree;
                }
                // This runs whether or not a configuration came back, and it expands whichever
                // node is currently selected.
                modeTreeView.SelectedNode.Expand();
            }
            catch (Dorrero.InsightII.Interfaces.UnknownActuatorTypeException unKnwnActTypeEx)
            {
                // The three known fetch failure types are shown to the user and swallowed. Any
                // other exception is logged and rethrown.
                MessageBox.Show(unKnwnActTypeEx.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Dorrero.InsightII.Interfaces.ConfigProviderCreationFailedException cfgProviderCreationFailedEx)
            {
                MessageBox.Show(cfgProviderCreationFailedEx.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Dorrero.InsightII.Interfaces.ConfigHeaderCreationFailedException)
            {
                // Unlike the two catches above, this one shows a fixed resource message instead of
                // the exception's own text.
                MessageBox.Show(Dorrero.Resources.CommonAppResources.CONFIG_CREATION_FAILED, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception ex)
            {
                Dorrero.InsightII.Utilities.LogWriter.Write(ex);
                throw;
            }
            finally
            {
                Monitor.Exit(_syncRoot);
            }
        }

        /// <summary>
        /// To process context menu of online device.
        /// </summary>
        /// <param name="selectedNode"></param>
        private void ProcessOnlineDeviceContextMenu(TreeNode selectedNode)
        {
            // Only these three tag types are handled. For any other tag the method returns with
            // every menu item left as it was.
            if (!(selectedNode.Tag is BTDeviceNodeIdentifier) && !(selectedNode.Tag is OnlineActuatorConfigNodeIdentifier)
                && !(selectedNode.Tag is BSTConfigFileIdentifier))
            {
                return;
            }

            IAppNodeIdentifier onlineDeviceId = null;
            // deviceName is set only for the two device identifier types. For a BST config file
            // tag it stays at its initial value, and the lookup below decides whether anything
            // more happens.
            string deviceName = string.Empty;
            if (selectedNode.Tag is BTDeviceNodeIdentifier)
            {
                onlineDeviceId = selectedNode.Tag as BTDeviceNodeIdentifier;
                deviceName = (onlineDeviceId as BTDeviceNodeIdentifier).Device.Name;
            }
            else if (selectedNode.Tag is OnlineActuatorConfigNodeIdentifier)
            {
                onlineDeviceId = selectedNode.Tag as OnlineActuatorConfigNodeIdentifier;
                deviceName = ((OnlineActuatorConfigNodeIdentifier)onlineDeviceId).OnlineActuator.Name;
            }
            // This is a separate if, not an else-if. The retrieval state decides which items are
            // offered: a retrieved file disables Retrieve and enables export and Save As, and a
            // file not yet retrieved does the reverse.
            if (selectedNode.Tag is BSTConfigFileIdentifier)
            {
                var node = selectedNode.Tag as BSTConfigFileIdentifier;
                if (node.IsFileRetrieved)
                {
                    RetrieveFileDataStripMenuItem.Enabled = false;
                    bstExportDataStripMenuItem10.Enabled = true;
                    bstExportStripMenuItem9.Enabled = true;
                    bstSaveAsToolStripItem.Enabled = true;
                }
                else
                {
                    RetrieveFileDataStripMenuItem.Enabled = true;
                    bstExportDataStripMenuItem10.Enabled = false;
                    bstExportStripMenuItem9.Enabled = false;
                    bstSaveAsToolStripItem.Enabled = false;
                }
            }
            // A name missing from _availableBTDevices ends the method here, so the connect and
            // disconnect items keep whatever state they already had.
            if (!_availableBTDevices.ContainsKey(deviceName))
            {
                return;
            }
            if (_availableBTDevices[deviceName].IsConnected)
            {
                connectToolStripMenuItem.Enabled = false;
                disconnectToolStripMenuItem.Enabled = true;
                exportToolStripMenuItem2.Enabled = true;

                // The actuator path returns from inside this branch, so none of the BST settings
                // that follow ever apply to an actuator.
                if (_availableBTDevices[deviceName].DeviceType == BTDeviceType.Actuator)
                {
                    ReadConfigurationToolStripMenuItem.Enabled = true;
                    tbReadConfiguration.Enabled = true;
                    var actuator = (Actuator)_availableBTDevices[deviceName];
                    // A null LastLoginLevel means no login has been made on this actuator. In that
                    // case only the privilege menu is disabled, and the other items keep the
                    // values set earlier in this branch.
                    if (actuator.LastLoginLevel != null)
                    {
                        privilegeLevelToolStripMenuItem.Enabled = true;
                        ReadConfigurationToolStripMenuItem.Enabled = true;
                        tbReadConfiguration.Enabled = true;
                        // Ticks the privilege menu item that matches the actuator's current level.
                        CheckPrivilegeLevel(actuator.LastLoginLevel.Value);
                        // menu items which are not required for actuator belonging to Actuator mode.

                        exportToolStripMenuItem2.Enabled = true;
                        exportConfigContextMenu.Enabled = true;
                        exportConfigLogsContextMenu.Enabled = true;
                        saveAsContextMenu.Enabled = true;

                        formatBSTToolStripMenuItem.Enabled = false;
                        deleteAllMissionsToolStripMenuItem.Enabled = false;
                        loadMissionFileToolStripMenuItem.Enabled = false;

                        // The language upload item is decided only for the two engineer levels.
                        // For USER or VIEWER this method leaves it untouched.
                        if ((actuator.LastLoginLevel == LoginLevel.SERVICE_ENGINEER) || (actuator.LastLoginLevel == LoginLevel.DORRERO_ENGINEER))
                        {
                            try
                            {
                                // The indexer throws KeyNotFoundException if no configuration has
                                // been fetched for this serial number. The catch turns that, or
                                // any failure while reading device info, into a disabled upload
                                // item.
                                var configModel = _currentlyOpenedOnlineActuatorConfigurations[actuator.SerialNo].ConfigurationModel;

                                var devInfo = configModel.GetDeviceInfo();

                                // The item is enabled when either slot count is nonzero. For
                                // example, 0 main and 2 aux slots enables it, while 0 and 0
                                // disables it.
                                UploadLanguageFileToolStripMenuItem.Enabled = devInfo.TotalMainLanguageSlots != 0 || devInfo.TotalAuxLanguageSlots != 0;
                            }
                            catch (Exception)
                            {
                                UploadLanguageFileToolStripMenuItem.Enabled = false;
                            }
                        }
                    }
                    else
                    {
                        privilegeLevelToolStripMenuItem.Enabled = false;
                    }

                    return;
                }
                else
                {
                    // Reads the device from _availableBTDevices using the tree node's Name as the
                    // key and casts it to BST. The cast throws InvalidCastException if that entry
                    // is not a BST.
                    var bst = (BST)_availableBTDevices[selectedNode.Name];
                    ReadConfigurationToolStripMenuItem.Enabled = false;
                    tbReadConfiguration.Enabled = false;
                    // The mission commands (format, delete all, load mission) follow the BST's own
                    // connection flag, and connect and disconnect are set to the opposite states.
                    if (bst.IsConnected)
                    {
                        connectToolStripMenuItem.Enabled = false;
                        disconnectToolStripMenuItem.Enabled = true;
                        formatBSTToolStripMenuItem.Enabled = true;
                        deleteAllMissionsToolStripMenuItem.Enabled = true;
                        loadMissionFileToolStripMenuItem.Enabled = true;
                    }
                    else
                    {
                        connectToolStripMenuItem.Enabled = true;
                        disconnectToolStripMenuItem.Enabled = false;
                        formatBSTToolStripMenuItem.Enabled = false;
                        deleteAllMissionsToolStripMenuItem.Enabled = false;
                        loadMissionFileToolStripMenuItem.Enabled = false;
                    }

                    // menu items which are not required for BST belonging to BST mode.
                    exportToolStripMenuItem2.Enabled = false;
                    exportConfigContextMenu.Enabled = false;
                    exportConfigLogsContextMenu.Enabled = false;
                    saveAsContextMenu.Enabled = false;
                }
            }
            else
            {
                // The device is known but not connected. Only Connect is offered, and every item
                // that needs a live session or a login is disabled, including the language upload.
                ReadConfigurationToolStripMenuItem.Enabled = false;
                tbReadConfiguration.Enabled = false;
                connectToolStripMenuItem.Enabled = true;
                disconnectToolStripMenuItem.Enabled = false;
                disconnectBSTMenuItem.Enabled = false;
                // menu items which are not required when offline
                exportConfigContextMenu.Enabled = false;
                exportConfigLogsContextMenu.Enabled = false;
                exportToolStripMenuItem2.Enabled = false;
                saveAsContextMenu.Enabled = false;
                // menu items which are not required for BST belonging to BST mode & for actuator as well.
                formatBSTToolStripMenuItem.Enabled = false;
                deleteAllMissionsToolStripMenuItem.Enabled = false;
                loadMissionFileToolStripMenuItem.Enabled = false;
                // menu items which are not required when the actuator is offline
                privilegeLevelToolStripMenuItem.Enabled = false;
                ReadConfigurationToolStripMenuItem.Enabled = false;
                tbReadConfiguration.Enabled = false;


                UploadLanguageFileToolStripMenuItem.Enabled = false;

            }
        }

        /// <summary>
        /// To check Privilege of Actuator
        /// </summary>
        /// <param name="loginLevel"></param>
        private void CheckPrivilegeLevel(LoginLevel? loginLevel)
        {
            // All three items are unticked first, so at most one ends up ticked. A null level
            // returns with all of them unticked.
            this.userToolStripMenuItem.Checked = false;
            this.viewerToolStripMenuItem.Checked = false;
            this.serviceEngineerToolStripMenuItem.Checked = false;
            if (!loginLevel.HasValue)
            {
                return;
            }
            switch (loginLevel.GetValueOrDefault())
            {
                // Both engineer levels tick the same service engineer item. No separate item is
                // ticked for DORRERO_ENGINEER, and any level not listed leaves all three unticked.
                case LoginLevel.DORRERO_ENGINEER:
                case LoginLevel.SERVICE_ENGINEER:

                    this.serviceEngineerToolStripMenuItem.Checked = true;
                    break;
                case LoginLevel.USER:
                    this.userToolStripMenuItem.Checked = true;
                    break;
                case LoginLevel.VIEWER:
                    this.viewerToolStripMenuItem.Checked = true;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Saves the AS context menu_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void SaveAsContextMenu_Click(object sender, EventArgs e)
        {
            // Reuses the toolbar Save As handler, passing null sender and args. It runs only when
            // the selected node's tag is an app node identifier.
            if (modeTreeView.SelectedNode.Tag is IAppNodeIdentifier)
            {
                TbSaveASConfiguration_Click(null, null);
            }
        }

        /// <summary>
        /// Exports the config_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void ExportConfigContextMenu_Click(object sender, EventArgs e)
        {
            // Forwards to the configuration export handler with null sender and args.
            ConfigurationToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// Changes the login level.
        /// </summary>
        /// <param name="btDevice">Device Object</param>
        /// <param name="loginLevel">Login Level</param>
        private void ChangeLoginLevel(BlueToothDevice btDevice, LoginLevel loginLevel)
        {
            // Devices that are not actuators are ignored without any message.
            if (btDevice.DeviceType == BTDeviceType.Actuator)
            {
                try
                {
                    var actuator = (Actuator)btDevice;

                    //Check if the selected privilege level is same as that of the actuator / if it is closed.
                    if (actuator.LastLoginLevel != null)
                    {
                        // Choosing the level the actuator already has returns at once, so no
                        // password dialog appears.
                        if (actuator.LastLoginLevel == loginLevel)
                        {
                            return;
                        }
                    }
                    //Open password entry form.
                    ActuatorLoginFormNew login = new ActuatorLoginFormNew(loginLevel);
                    // Cancelling the password dialog leaves the level, the stored password and the
                    // status bar unchanged.
                    if (login.ShowDialog() == DialogResult.OK)
                    {
                        //Check the actuator password.
                        if (UIControllerSingleton.DeviceManagement.LoginToActuator(loginLevel, login.LastEnteredPassword))
                        {
                            //Validation success. Update the menu options.
                            this.CheckPrivilegeLevel(loginLevel);
                            (btDevice as Actuator).LastLoginLevel = loginLevel;
                            // The password is stored on the actuator only after LoginToActuator
                            // accepted it. A false return skips all of these updates without a
                            // message, while an ActuatorAuthenticationFailedException is shown to
                            // the user below.
                            actuator.Password = login.LastEnteredPassword;

                            // Status item 0 shows the trimmed device name in both its text and its
                            // tooltip.
                            this.statusBar.Items[0].Text = string.Format(CommonAppResources.STATUS_CONNECTED, btDevice.Name.Trim());
                            this.statusBar.Items[0].ToolTipText = string.Format(CommonAppResources.STATUS_CONNECTED, btDevice.Name.Trim());

                            // Both engineer levels show one shared engineer label, and only that
                            // tooltip is upper-cased. Other levels look up a resource keyed by the
                            // upper-cased enum name, for example USER or VIEWER.
                            if (((btDevice as Actuator).LastLoginLevel == LoginLevel.DORRERO_ENGINEER) || ((btDevice as Actuator).LastLoginLevel == LoginLevel.SERVICE_ENGINEER))
                            {
                                this.statusBar.Items[1].Text = string.Format(CommonAppResources.STATUS_ACTUATOR_LOGIN_HEADER, CommonAppResources.IDEN_STR_ENGINEER);
                                this.statusBar.Items[1].ToolTipText = string.Format(CommonAppResources.STATUS_ACTUATOR_LOGIN_HEADER, CommonAppResources.IDEN_STR_ENGINEER).ToUpper();
                            }
                            else
                            {
                                this.statusBar.Items[1].Text = string.Format(CommonAppResources.STATUS_ACTUATOR_LOGIN_HEADER, ResourceUtility.GetResource((btDevice as Actuator).LastLoginLevel.ToString().Trim().ToUpper()));
                                this.statusBar.Items[1].ToolTipText = string.Format(CommonAppResources.STATUS_ACTUATOR_LOGIN_HEADER, ResourceUtility.GetResource((btDevice as Actuator).LastLoginLevel.ToString().Trim().ToUpper()));
                            }


                            //Refresh the UI.
                            if (UIControllerSingleton.Instance.CurrentView != null)
                            {
                                // Passes the new level to the current view's SetViewLoginLevel.
                                // With no open view, only the menus and the status bar change.
                                UIControllerSingleton.Instance.CurrentView.SetViewLoginLevel(actuator.LastLoginLevel.Value);
                            }
                        }
                    }
                }
                catch (ActuatorAuthenticationFailedException actAuthException)
                {
                    // Authentication failures are shown and swallowed. Any other exception is
                    // logged and rethrown.
                    MessageBox.Show(actAuthException.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The device a privilege menu applies to: the selected online actuator, or else the
        /// selected device node's device.
        /// </summary>
        private BlueToothDevice GetPrivilegeMenuDevice(OnlineActuatorConfigNodeIdentifier onlineDeviceId)
        {
            // Both branches index _availableBTDevices by device name, so an unknown name throws
            // KeyNotFoundException. The fallback casts the selected node's tag, so it throws
            // InvalidCastException when the tag is neither identifier type.
            return onlineDeviceId != null ? _availableBTDevices[onlineDeviceId.OnlineActuator.Name] : _availableBTDevices[((BTDeviceNodeIdentifier)modeTreeView.SelectedNode.Tag).Device.Name];
        }

        /// <summary>
        /// Viewers the tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void ViewerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnlineActuatorConfigNodeIdentifier onlineDeviceId = null;
            // Prefers the online actuator config identifier when the selected node carries one.
            // Otherwise the device comes from the node's device identifier.
            if (modeTreeView.SelectedNode.Tag is OnlineActuatorConfigNodeIdentifier)
            {
                onlineDeviceId = modeTreeView.SelectedNode.Tag as OnlineActuatorConfigNodeIdentifier;
            }
            var btDevice = GetPrivilegeMenuDevice(onlineDeviceId);
            // Requests VIEWER. ChangeLoginLevel decides whether a password dialog is needed.
            ChangeLoginLevel(btDevice, LoginLevel.VIEWER);
        }

        /// <summary>
        /// Users the tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void UserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnlineActuatorConfigNodeIdentifier onlineDeviceId = null;
            if (modeTreeView.SelectedNode.Tag is OnlineActuatorConfigNodeIdentifier)
            {
                onlineDeviceId = modeTreeView.SelectedNode.Tag as OnlineActuatorConfigNodeIdentifier;
            }
            var btDevice = GetPrivilegeMenuDevice(onlineDeviceId);
            // Requests USER, resolving the device the same way as the viewer handler.
            ChangeLoginLevel(btDevice, LoginLevel.USER);
        }

        /// <summary>
        /// Services the engineer tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void ServiceEngineerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnlineActuatorConfigNodeIdentifier onlineDeviceId = null;
            if (modeTreeView.SelectedNode.Tag is OnlineActuatorConfigNodeIdentifier)
            {
                onlineDeviceId = modeTreeView.SelectedNode.Tag as OnlineActuatorConfigNodeIdentifier;
            }
            var btDevice = GetPrivilegeMenuDevice(onlineDeviceId);
            // Requests SERVICE_ENGINEER. On success, CheckPrivilegeLevel ticks the service
            // engineer item.
            ChangeLoginLevel(btDevice, LoginLevel.SERVICE_ENGINEER);
        }

        /// <summary>
        /// Rotorks the engineer tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void DorreroEngineerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnlineActuatorConfigNodeIdentifier onlineDeviceId = null;
            if (modeTreeView.SelectedNode.Tag is OnlineActuatorConfigNodeIdentifier)
            {
                onlineDeviceId = modeTreeView.SelectedNode.Tag as OnlineActuatorConfigNodeIdentifier;
            }
            var btDevice = GetPrivilegeMenuDevice(onlineDeviceId);
            // Requests DORRERO_ENGINEER. On success, CheckPrivilegeLevel also ticks the service
            // engineer item, since both engineer levels share it.
            ChangeLoginLevel(btDevice, LoginLevel.DORRERO_ENGINEER);
        }

        /// <summary>
        /// Exports the config logs context menu_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void ExportConfigLogsContextMenu_Click(object sender, EventArgs e)
        {
            // Forwards the original sender and args, unlike the Save As and export forwards above,
            // which pass null.
            ConfigurationAndDataLogToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Disconnects the Selected Device from the Connection Tree View (OR - Online Actuator Config View Mgmt.).
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event Args.</param>
        /// <remarks>
        /// Called When User Selects Disconnect Option, from the Context Menu in Connection/Online Actuator Config/Offline View.
        /// </remarks>
        private void DisconnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // A node with no tag, or with a tag of another type, is ignored.
                if (modeTreeView.SelectedNode.Tag == null)
                {
                    return;
                }
                if (!(modeTreeView.SelectedNode.Tag is BTDeviceNodeIdentifier) && !(modeTreeView.SelectedNode.Tag is OnlineActuatorConfigNodeIdentifier))
                {
                    return;
                }

                BlueToothDevice device = null;
                if (modeTreeView.SelectedNode.Tag is BTDeviceNodeIdentifier)
                {
                    device = (modeTreeView.SelectedNode.Tag as BTDeviceNodeIdentifier).Device;
                }
                else if (modeTreeView.SelectedNode.Tag is OnlineActuatorConfigNodeIdentifier)
                {
                    device = (modeTreeView.SelectedNode.Tag as OnlineActuatorConfigNodeIdentifier).OnlineActuator;
                }

                // The tree and the message are updated only when DisconnectDevice reports success.
                if (DisconnectDevice(device))
                {
                    if (device is Actuator)
                    {
                        // The disconnected actuator's node is drawn in bold. Text is then
                        // reassigned to itself so the tree re-measures the label for the wider
                        // bold font.
                        var fnt = modeTreeView.SelectedNode.NodeFont;
                        var newFnt = new Font(fnt, FontStyle.Bold);
                        modeTreeView.SelectedNode.NodeFont = newFnt;
                        modeTreeView.SelectedNode.Text = modeTreeView.SelectedNode.Text;
                    }

                    MessageBox.Show(CommonAppResources.DEVICE_DISCONNECTED, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }
        #endregion

        #region General View Actions

        /// <summary>
        /// Mains the form_ load.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Splitter distances and minimum sizes are in pixels. Panel1's minimum becomes
                // half its width at load time, for example 400 when the panel is 800 wide.
                splitContainerImageAndConfig.SplitterDistance = 115;
                splitTitleConfig.SplitterDistance = 35;

                this.splitContainerMain.Panel2MinSize = 678;
                this.splitContainerMain.Panel1MinSize = (this.splitContainerMain.Panel1.Size.Width) / 2;

                // Menus are enabled for the global application login level before the saved
                // settings are read.
                EnableDisableMenu(GlobalConstants.CURRENT_USER_LOGIN_LEVEL);

                SettingsManager.Settings appSetting = SettingsManager.GetSettings();

                // Each saved display-mode flag drives a pair of opposite ticks. True ticks the
                // first item of the pair and false ticks the second, so exactly one item in each
                // pair is checked.
                this.allSetEventsToolStripMenuItem.Checked = appSetting.ListViewDisplayMode;
                this.onlyChangedEventsToolStripMenuItem.Checked = !appSetting.ListViewDisplayMode;
                this.pointsAroundMidToolStripMenuItem.Checked = appSetting.TraceViewDisplayMode;
                this.timeAroundMidToolStripMenuItem.Checked = !appSetting.TraceViewDisplayMode;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        #endregion

        #region Menu Item Action Handlers

        #region Configuration Context Menu

        /// <summary>
        /// NewConfigToolStripMenuItem_Clicks the.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void NewConfigToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                OpenNewConfigurationForm form = new OpenNewConfigurationForm();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // An empty path, or a path that no longer exists, ends the handler with
                    // nothing opened.
                    if (form.ConfigurationPath != string.Empty)
                    {
                        if (File.Exists(form.ConfigurationPath))
                        {
                            // For an ADF source, the file is copied into a new temporary folder
                            // under its base name with an .icf extension. An IDF is built in the
                            // original file's folder from that copy, and the original file is
                            // deleted before the copy is opened. For example, folder/pump.adf
                            // becomes temp/pump.icf plus an IDF named pump in folder.
                            if (form.IsAdfFile)
                            {
                                var tempFolder = CreateTempFolder();
                                string sourceSetupFilePath = Path.Combine(tempFolder, Path.GetFileNameWithoutExtension(form.ConfigurationPath) + ".icf");
                                File.Copy(form.ConfigurationPath, sourceSetupFilePath);

                                var idfPath = CreateIdfFile(Path.GetDirectoryName(form.ConfigurationPath), Path.GetFileNameWithoutExtension(sourceSetupFilePath),
                                    sourceSetupFilePath, string.Empty);


                                // The delete runs only after CreateIdfFile returns, so if building
                                // the IDF throws, the source file is kept.
                                File.Delete(form.ConfigurationPath);
                                this.FetchOfflineConfiguration(sourceSetupFilePath);
                                // Runs after the configuration is opened and passes SaveIdfMap the
                                // temporary setup path and the new IDF path.
                                SaveIdfMap(sourceSetupFilePath, idfPath);
                            }
                            else
                            {
                                this.FetchOfflineConfiguration(form.ConfigurationPath);
                            }
                        }
                    }
                }
            }

            catch (UnauthorizedAccessException unAuthEx)
            {
                // Access denials are shown to the user. Other failures are logged and rethrown.
                MessageBox.Show(unAuthEx.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }
        #endregion

        #region Tools Context Menu

        /// <summary>
        /// Changes the privilege tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void ChangePrivilegeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (UIControllerSingleton.Instance.CurrentView != null)
                {
                    // A dirty view must be saved or discarded before the privilege change
                    // continues, and Cancel abandons the whole change before any device is
                    // disconnected. Choosing Yes saves the view and then the current IDF.
                    if (UIControllerSingleton.Instance.CurrentView.IsViewDirty())
                    {
                        DialogResult dialogResult = MessageBox.Show(CommonAppResources.UNSAVED_MB_MSG, CommonAppResources.UNSAVED_MB_TITLE, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                        if (dialogResult == DialogResult.Yes)
                        {
                            UIControllerSingleton.Instance.CurrentView.Save();
                            this.SaveCurrentIdf();
                        }
                        else if (dialogResult == DialogResult.No)
                        {
                            UIControllerSingleton.Instance.CurrentView.Reset();
                        }
                        else if (dialogResult == DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // A file access denial while saving aborts the privilege change.
                MessageBox.Show(CommonAppResources.FILE_ACCESS_DENIED, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }

            // Changing the application level disconnects any connected device, but only after the
            // user confirms; answering No stops here. The field is cleared only if the disconnect
            // succeeded.
            if (_currentlyConnectedBTDevice != null)
            {
                DialogResult result = MessageBox.Show(string.Format(AppResources.WARNING_CHANGE_PRIVILEGE, _currentlyConnectedBTDevice.Name.Trim()), AppResources.CHANGE_PRIVILEGE_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (result == DialogResult.No)
                {
                    return;
                }
                if (DisconnectDevice(_currentlyConnectedBTDevice))
                {
                    _currentlyConnectedBTDevice = null;
                }
            }

            // The login form is shown without a taskbar entry and with AutoLogin turned off for
            // this explicit re-login.
            AppLoginForm appLoginForm = new AppLoginForm();
            appLoginForm.ShowInTaskbar = false;
            appLoginForm.AutoLogin = false;

            if (appLoginForm.ShowDialog() == DialogResult.OK)
            {
                CurrentLoginLevel = appLoginForm.ChosenLoginLevel;
                this.EnableDisableMenu(GlobalConstants.CURRENT_USER_LOGIN_LEVEL);
                if (UIControllerSingleton.Instance.CurrentView != null)
                {
                    // Views created from CSV do not receive the new level. All other open views
                    // are passed the global login level.
                    if (UIControllerSingleton.Instance.CurrentView.ConfigModelCreationMode != ModelCreationMode.CREATED_FROM_CSV)
                    {
                        UIControllerSingleton.Instance.CurrentView.SetViewLoginLevel(GlobalConstants.CURRENT_USER_LOGIN_LEVEL);
                    }
                }
            }
            // Menus are refreshed again here, so they are re-evaluated even when the login dialog
            // is cancelled.
            EnableDisableMenu(GlobalConstants.CURRENT_USER_LOGIN_LEVEL);
        }

        /// <summary>
        /// Cps the chat tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void CPChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the DORRERO_ENGINEER application level may open the chat window.
                if (GlobalConstants.CURRENT_USER_LOGIN_LEVEL == LoginLevel.DORRERO_ENGINEER)
                {
                    CPInterface cpInterface = new CPInterface();
                    cpInterface.ShowDialog();
                }
                else
                {
                    // Any level other than DORRERO_ENGINEER gets a refusal message that includes
                    // CurrentLoginLevel.
                    MessageBox.Show(string.Format(CommonAppResources.CP_CHAT_NOT_ACCESSIBLE, CurrentLoginLevel), Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }
        #endregion

        #region Applications Context Menu

        /// <summary>
        /// Set from the application login dialog. It is passed to the actuator password form and
        /// included in the chat refusal message.
        /// </summary>
        public LoginLevel CurrentLoginLevel { get; set; }

        /// <summary>
        /// Change Application password
        /// </summary>
        private void ChangeApplicationPasswordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var frmAppPassword = new ChangeApplicationPasswordForm();
            var res = frmAppPassword.ShowDialog();
            // OK shows a success message, Cancel returns without a message, and any other dialog
            // result is reported as a failure.
            if (res == DialogResult.OK)
            {
                MessageBox.Show(AppResources.CHANGE_APPLICATION_PASSWORD_SUCCESS, CommonAppResources.CHANGE_APPLICATION_PASSWORD_TITLE);
            }
            else if (res == DialogResult.Cancel)
            {
                return;
            }
            else
            {
                MessageBox.Show(AppResources.CHANGE_APPLICATION_PASSWORD_FAILED, CommonAppResources.CHANGE_APPLICATION_PASSWORD_TITLE);
            }
        }

        /// <summary>
        /// Change Actuator Password
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeActuatorPasswordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Requires a connected actuator that has been logged into. The password form
                // receives the application level, the actuator level, and the password that
                // ChangeLoginLevel stored after a successful login.
                if (_currentlyConnectedBTDevice != null && _currentlyConnectedBTDevice is Actuator && ((Actuator)_currentlyConnectedBTDevice).LastLoginLevel != null)
                {
                    var actuator = (Actuator)_currentlyConnectedBTDevice;
                    var frmActuatorPassword = new ChangeActuatorPasswordForm(CurrentLoginLevel, actuator.LastLoginLevel.Value, actuator.Password, actuator.Name);
                    frmActuatorPassword.ShowDialog();
                }
                else
                {
                    MessageBox.Show(CommonAppResources.NO_ONLINE_ACUATOR, CommonAppResources.CHANGE_ACTUATOR_PASSWORD_TITLE);
                }
            }
            catch (OnlineActuatorChangePasswordFailedException ex)
            {
                // A failed actuator password change is shown to the user. Other failures are
                // logged and rethrown.
                MessageBox.Show(ex.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }
        #endregion


        #region File Menu

        /// <summary>
        /// Opens the config tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void OpenConfigToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string acfToOpen = string.Empty;
                if (fdlgOpenAcf.ShowDialog() == DialogResult.OK)
                {
                    acfToOpen = fdlgOpenAcf.FileName;
                }

                // The extension test is a substring check, so any extension containing idf goes to
                // LoadIdfFile. Every other path goes to FetchOfflineConfiguration.
                if (Path.GetExtension(acfToOpen).Contains("idf"))
                {
                    LoadIdfFile(acfToOpen);
                }
                else
                {
                    this.FetchOfflineConfiguration(acfToOpen);
                }
            }
            catch (UnauthorizedAccessException unAuthEx)
            {
                MessageBox.Show(unAuthEx.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }
        /// <summary>
        /// Unpacks an IDF archive into a new temporary folder, opens the first .icf file found
        /// there, and then passes that path and the archive path to SaveIdfMap. Unlike the menu
        /// handlers, it logs every failure and shows it in a message box instead of rethrowing.
        /// </summary>
        public void LoadIdfFile(string idfToOpen)
        {
            try
            {
                string tempFolder = CreateTempFolder();
                UnZipFile(idfToOpen, tempFolder);
                // Directory.GetFiles does not guarantee any order, so if several .icf files are
                // extracted, the one opened is whichever comes first.
                var setupFileArray = Directory.GetFiles(tempFolder, "*.icf");
                if (setupFileArray.Length > 0)
                {
                    this.FetchOfflineConfiguration(setupFileArray[0]);
                    this.SaveIdfMap(setupFileArray[0], idfToOpen);
                }

                else
                {
                    // An archive that contains no .icf file is reported as invalid, and nothing is
                    // opened.
                    MessageBox.Show("Invalid IDF file.", Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }


            }
            catch (UnauthorizedAccessException unAuthEx)
            {
                MessageBox.Show(unAuthEx.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception ex)
            {
                // Any other failure is logged and shown together with the exception's message. The
                // exception is not rethrown, so callers never see it.
                LogWriter.Write(ex);
                MessageBox.Show("Error opening IDF file. " + ex.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion
        #endregion
    }
}
