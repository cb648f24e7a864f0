/*
 * Connects the form to one Bluetooth actuator or BST at a time, loads that device's stored
 * configurations, files and missions into the mode tree view, and packs or unpacks the zip
 * archives used for ADF and IDF files. ConnectDevice is the gate for both fetch methods: each
 * takes the _syncRoot lock, calls it, and stops when it returns false. On a new connection it
 * records the device in _currentlyConnectedBTDevice and drops that device's cached configuration
 * entries, so the fetch that follows rebuilds them. The BST fetch passes the device through
 * _tempOnlineBST to FetchForm_OnAsyncResult, which builds file nodes, calls FetchOnlineBSTMissions
 * and then caches the result. The actuator fetch blocks on _configFetchEvent before reading
 * _tempConfigHierarchy. The last group of methods extracts archive entries only inside a target
 * folder, and builds an .idf archive in a temp folder before moving it into place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.Resources;
using System.Drawing;
using MissionOperation = Dorrero.InsightII.ConfigurationManager.MissionOperation;
using Dorrero.InsightII.Utilities;
using DevExpress.XtraEditors;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Dorrero.Resources;
using Dorrero.InsightII.SubscriptionManager;
using System.Security;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Xml.Schema;
using System.Collections.ObjectModel;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    public partial class MainForm : XtraForm
    {
        /// <summary>
        /// Creates new connections with given device.
        /// </summary>
        /// <param name="blueToothDevice">Object of Actuator or BST.</param>
        /// <returns>Returns true if connection is possible else false.</returns>
        private bool ConnectDevice(BlueToothDevice blueToothDevice)
        {
            // isConnected is the only result on the non-exception path; it stays false unless a
            // connection or login step below sets it.
            bool isConnected = false;
            string confirmationMessage;

            try
            {
                // An already connected device skips every prompt and all protocol work, and goes
                // straight to the status bar update below; its cached configuration entries are
                // therefore kept.
                if (blueToothDevice.IsConnected)
                {
                    isConnected = true;
                }
                else
                {
                    // Names are compared after trimming, so "Dev1 " and "Dev1" count as the same
                    // device. Answering No keeps the current connection and returns false.
                    if ((_currentlyConnectedBTDevice != null) && (string.Compare(_currentlyConnectedBTDevice.Name.Trim(), blueToothDevice.Name.Trim()) != 0))
                    {
                        if (MessageBox.Show(String.Format(CommonAppResources.WARNING_TO_DISCONNECT_CURRENTLY_CONNECTED_DEVICE, blueToothDevice.Name.Trim(), _currentlyConnectedBTDevice.Name.Trim()), CommonAppResources.CONNECT_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        {
                            return false;
                        }

                        // The old device is disconnected before the new connection is attempted,
                        // and this happens whatever the outcome of that attempt.
                        DisconnectDevice(_currentlyConnectedBTDevice);
                    }

                    // BST devices need one more OK/Cancel confirmation. Cancel returns false
                    // before any connect call, so the old device stays disconnected.
                    if (blueToothDevice is BST)
                    {
                        confirmationMessage = String.Format(CommonAppResources.WARNING_TO_SWITCH_ON_BST, blueToothDevice.Name);
                        if (MessageBox.Show(confirmationMessage, CommonAppResources.CONNECT_TITLE, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        {
                            return false;
                        }
                    }

                    // The chained assignment stores the connect result both in the local and in
                    // the device's own IsConnected flag.
                    isConnected = blueToothDevice.IsConnected = UIControllerSingleton.DeviceManagement.ConnectDevice(blueToothDevice.DeviceInfo);
                    if (isConnected && (blueToothDevice.DeviceType == BTDeviceType.Actuator))
                    {
                        // Get the AssetID
                        byte assetID = UIControllerSingleton.DeviceManagement.GetOnlineBTDeviceAssetID();
                        // An asset ID of zero counts as a failed connection. The flag is cleared,
                        // and the ConnectionFailedException thrown here is turned by its catch
                        // below into a warning and a false result.
                        if (assetID == 0)
                        {
                            isConnected = blueToothDevice.IsConnected = false;
                            throw new ConnectionFailedException();
                        }

                        // Get the Operation of the Software (Application/App or BootLoader)
                        _isInBootLoaderMode = DataClientSingleton.Instance.CheckDeviceModeWithAvailabelADFs(assetID);

                        // Set the Comms Buffer size for availbale ADFs
                        UIControllerSingleton.DeviceManagement.SetCommunicationBufferSize();

                        // Names are compared untrimmed here, unlike the check above, so only the
                        // exact dictionary key of this device keeps its flag.
                        foreach (KeyValuePair<string, BlueToothDevice> btDevice in _availableBTDevices)
                        {
                            // If current Bluetooth device name is not match with the iterated device name
                            // then set that device to disconnected
                            if (btDevice.Key != blueToothDevice.Name)
                            {
                                btDevice.Value.IsConnected = false;
                            }
                        }

                        Actuator onlineActuator = blueToothDevice as Actuator;
                        // Any dialog result other than OK disconnects the actuator and makes the
                        // method return false. OK copies the chosen level and password onto the
                        // Actuator object, where the status bar code below reads the level.
                        ActuatorLoginFormNew actLogin = new ActuatorLoginFormNew(onlineActuator.SerialNo);
                        actLogin.ShowInTaskbar = false;
                        if (actLogin.ShowDialog() != DialogResult.OK)
                        {
                            isConnected = false;
                            this.DisconnectDevice(blueToothDevice);
                        }
                        else
                        {
                            LoginLevel chosenLoginLevel = actLogin.ChosenLoginLevel;
                            string actuatorPassword = actLogin.LastEnteredPassword;

                            onlineActuator.LastLoginLevel = chosenLoginLevel;
                            onlineActuator.Password = actLogin.LastEnteredPassword;
                            isConnected = true;
                        }

                        // This runs whether or not login succeeded. Because the entry is gone,
                        // FetchOnlineActuatorConfiguration sees no cached entry after a fresh
                        // connection and skips RemoveActuatorConfiguration.
                        if (_currentlyOpenedOnlineActuatorConfigurations.ContainsKey(onlineActuator.SerialNo))
                        {
                            _currentlyOpenedOnlineActuatorConfigurations.Remove(onlineActuator.SerialNo);
                        }
                    }
                    else if (isConnected && (blueToothDevice.DeviceType == BTDeviceType.BST))
                    {
                        // Send command to get BST assetID.
                        BST onlineBST = blueToothDevice as BST;
                        // Unlike the actuator branch, the BST asset ID is stored without a zero
                        // check.
                        onlineBST.AssetID = UIControllerSingleton.DeviceManagement.GetOnlineBSTAssetID();

                        // Set the Comms Buffer size for availbale ADFs
                        UIControllerSingleton.DeviceManagement.SetCommunicationBufferSize();

                        // Both BST caches are keyed by device name. Clearing the current one is
                        // what lets FetchOnlineBSTFiles start a new fetch, because it only fetches
                        // when no entry exists.
                        if (_currentlyOpenedBSTConfigurations.ContainsKey(onlineBST.Name))
                        {
                            _currentlyOpenedBSTConfigurations.Remove(onlineBST.Name);
                        }

                        if (_oldOpenedBSTConfigurations.ContainsKey(onlineBST.Name))
                        {
                            _oldOpenedBSTConfigurations.Remove(onlineBST.Name);
                        }
                    }
                }

                // This also runs for a device that was already connected, so the status bar and
                // menus are refreshed either way.
                if (isConnected)
                {
                    _currentlyConnectedBTDevice = blueToothDevice;
                    //enable menuProperties
                    this.EnableDisableMenu(GlobalConstants.CURRENT_USER_LOGIN_LEVEL);

                    if (blueToothDevice is Actuator)
                    {
                        statusBar.Items[0].Text = string.Format(CommonAppResources.STATUS_CONNECTED, blueToothDevice.Name.Trim());
                        statusBar.Items[0].ToolTipText = string.Format(CommonAppResources.STATUS_CONNECTED, blueToothDevice.Name.Trim());
                        // Any login level other than the two tested here is shown through a
                        // resource whose key is the level's enum name trimmed and upper-cased. The
                        // two tested levels both show the engineer string.
                        if (((blueToothDevice as Actuator).LastLoginLevel != LoginLevel.Dorrero) &&
                            ((blueToothDevice as Actuator).LastLoginLevel != LoginLevel.Service))
                        {
                            statusBar.Items[1].Text = string.Format(CommonAppResources.STATUS_ACTUATOR_LOGIN_HEADER,
                                ResourceUtility.GetResource(((blueToothDevice as Actuator).LastLoginLevel.ToString().Trim().ToUpper())));
                            statusBar.Items[1].ToolTipText = string.Format(CommonAppResources.STATUS_ACTUATOR_LOGIN_HEADER,
                                ResourceUtility.GetResource(((blueToothDevice as Actuator).LastLoginLevel.ToString().Trim().ToUpper())));
                        }
                        else
                        {
                            statusBar.Items[1].Text = string.Format(CommonAppResources.STATUS_ACTUATOR_LOGIN_HEADER,
                                CommonAppResources.IDEN_STR_ENGINEER);
                            statusBar.Items[1].ToolTipText = string.Format(CommonAppResources.STATUS_ACTUATOR_LOGIN_HEADER,
                                CommonAppResources.IDEN_STR_ENGINEER);
                        }
                    }
                    else if (blueToothDevice is BST)
                    {
                        statusBar.Items[0].Text = string.Format(CommonAppResources.STATUS_CONNECTED, blueToothDevice.Name.Trim());
                        statusBar.Items[0].ToolTipText = string.Format(CommonAppResources.STATUS_CONNECTED, blueToothDevice.Name.Trim());
                    }

                    this.modeTreeView.SelectedNode.Expand();
                }

                // The subscription starts only when it is stopped, the connection succeeded and
                // the device is not in bootloader mode; otherwise its state is left unchanged.
                if (this._subscripMngr.IsStopped())
                {
                    // Start subscription for ITK data log status during connect operation
                    if (isConnected && (this._isInBootLoaderMode == false))
                    {
                        this._subscripMngr.Start();
                    }
                }

                return isConnected;
            }
            catch (ActuatorAuthenticationFailedException ae)
            {
                MessageBox.Show(ae.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (UnknownActuatorTypeException uae)
            {
                this.DisconnectDevice(blueToothDevice);
                MessageBox.Show(uae.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (PlatformNotSupportedException pe)
            {
                MessageBox.Show(pe.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            catch (ConnectionFailedException ce)
            {
                LogWriter.Write(LogWriter.Level.Critical, ce.Message);
                // The failure message names the device by DeviceInfo.DeviceName, not by the tree
                // name used elsewhere.
                string message = string.Format(CommonAppResources.CONNECT_OPERATION_FAILED, blueToothDevice.DeviceInfo.DeviceName.Trim());
                MessageBox.Show(message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Fetch BST configurations.
        /// </summary>
        private bool FetchOnlineBSTFiles(BST onlineBST)
        {
            try
            {
                // The lock serializes this method with the actuator fetch and the mission fetch.
                // The finally block releases it on every path, including the early return.
                Monitor.Enter(_syncRoot);

                BSTFetchConfigMissionWaitForm bstFetchConfigForm = null;
                if (this.ConnectDevice(onlineBST) == false)
                {
                    return false;
                }

                // A fetch starts only when no cached entry exists; FetchForm_OnAsyncResult adds
                // that entry. When an entry is already cached, bstFetchConfigForm stays null and
                // the method returns false even though the tree is refreshed.
                if (!_currentlyOpenedBSTConfigurations.ContainsKey(onlineBST.Name))
                {
                    // FetchForm_OnAsyncResult has no parameter for the device, so it is handed
                    // over through this field.
                    _tempOnlineBST = onlineBST;
                    bstFetchConfigForm = new BSTFetchConfigMissionWaitForm(onlineBST.Name, this);
                    bstFetchConfigForm.OnAsyncResult += new EventHandler<AsyncOperationEventArgs>(FetchForm_OnAsyncResult);
                    bstFetchConfigForm.StartOperation();
                }
                #region Product Information in VGridControl start
                // The header control is replaced rather than updated, so the old instance is
                // removed first and only one header stays in the panel.
                if (splitContainerProductInfo.Panel1.Controls.Contains(this.actuatorHeader))
                {
                    this.splitContainerProductInfo.Panel1.Controls.Remove(this.actuatorHeader);
                }
                this.actuatorHeader = new UCActuatorHeaderControl(onlineBST.DeviceInfo.DeviceName);
                this.splitContainerProductInfo.Panel1.Controls.Add(this.actuatorHeader);
                #endregion

                // Clearing and then restoring the selection makes the tree view treat the same
                // node as newly selected, so its selection handlers run again.
                TreeNode selectedNode = this.modeTreeView.SelectedNode;
                this.modeTreeView.SelectedNode = null;
                this.modeTreeView.SelectedNode = selectedNode;
                this.modeTreeView.SelectedNode.Expand();
                // The result is true only when a wait form was created and did not report a fetch
                // error.
                return (bstFetchConfigForm != null) && !bstFetchConfigForm.ErrorWhileFetchingFiles;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
            finally
            {
                Monitor.Exit(_syncRoot);
            }
        }

        private void FetchForm_OnAsyncResult(object sender, AsyncOperationEventArgs e)
        {
            try
            {
                // A null result or a result of another type returns early without adding a cache
                // entry, so the next call to FetchOnlineBSTFiles tries the fetch again.
                var onlineBSTConfigs = e.Result as ReadOnlyCollection<BSTConfigMetaData>;
                if (onlineBSTConfigs == null)
                {
                    return;
                }

                // The BST node must already exist under _bstRootNode, keyed by the name set in
                // _tempOnlineBST.
                TreeNode bstNode = this._bstRootNode.Nodes[this._tempOnlineBST.Name];
                Dictionary<long, ConfigurationHierarchy> bmpConfigs = new Dictionary<long, ConfigurationHierarchy>();

                foreach (BSTConfigMetaData config in onlineBSTConfigs)
                {
                    foreach (BSTFileInfo file in config.FileInfoList)
                    {
                        string creationDate = null;
                        // The node name joins the BST name and the mission ticks with a tilde; for
                        // example, BST "B1" with MissionTime 5 gives "B1~5".
                        string configHierarchyNodeName = this._tempOnlineBST.Name + "~" + file.MissionTime.ToString();
                        // Every device type other than "IQ2" gets one bold node per file under the
                        // child keyed by its DeviceType. That child must already exist, because
                        // the string indexer returns null for a missing key.
                        if (file.DeviceType != "IQ2")
                        {
                            // MissionTime is read as DateTime ticks. The serial number is trimmed
                            // of tabs, NULs and spaces for the label only; the node Name keeps it
                            // untrimmed.
                            TreeNode serialNoNode = new TreeNode(string.Format("{0} ({1})", file.DeviceSerialNumber.Trim('\t', '\0', ' '), new DateTime(file.MissionTime).ToString()));
                            serialNoNode.Name = file.DeviceSerialNumber;
                            BSTConfigFileIdentifier identifierIQ3 = new BSTConfigFileIdentifier(file, ConfigurationType.BST, configHierarchyNodeName, configHierarchyNodeName)
                            {
                                IsRootNode = true
                            };
                            serialNoNode.Tag = identifierIQ3;

                            serialNoNode.NodeFont = new Font(modeTreeView.Font.FontFamily, modeTreeView.Font.Size, FontStyle.Bold);

                            serialNoNode.Text = serialNoNode.Text;
                            serialNoNode.ContextMenuStrip = this.bstConfigMenu;

                            bstNode.Nodes[file.DeviceType].Nodes.Add(serialNoNode);
                        }
                        else
                        {
                            // For IQ2, each device type node gets one "Configuration_Files" and
                            // one "DataLog_Files" group; the ContainsKey checks stop repeated
                            // calls from adding them twice.
                            creationDate = new DateTime(file.MissionTime).ToString();

                            TreeNode configFileNode = new TreeNode("Configuration Files");
                            configFileNode.Name = "Configuration_Files";
                            if (!bstNode.Nodes[file.DeviceType].Nodes.ContainsKey("Configuration_Files"))
                            {
                                bstNode.Nodes[file.DeviceType].Nodes.Add(configFileNode);
                            }

                            TreeNode dataLogFileNode = new TreeNode("DataLog Files");
                            dataLogFileNode.Name = "DataLog_Files";
                            if (!bstNode.Nodes[file.DeviceType].Nodes.ContainsKey("DataLog_Files"))
                            {
                                bstNode.Nodes[file.DeviceType].Nodes.Add(dataLogFileNode);
                            }

                            foreach (BSTFile bstFile in file.BSTFiles)
                            {
                                TreeNode newFileNode;
                                if (bstFile._bstFileType == BSTFileType.Configuration)
                                {
                                    // Numbering follows the current child count, with no space
                                    // before the number; with two configuration nodes already
                                    // present, the next label is "Configuration File3(date)".
                                    newFileNode = new TreeNode(String.Format("{0}{1}({2})", "Configuration File",
                                                bstNode.Nodes[file.DeviceType].Nodes["Configuration_Files"].Nodes.Count + 1, creationDate));
                                    newFileNode.Name = bstFile._uniqueFileID.ToString();
                                    bstNode.Nodes[file.DeviceType].Nodes["Configuration_Files"].Nodes.Add(newFileNode);
                                }
                                else
                                {
                                    newFileNode = new TreeNode(String.Format("{0}{1}({2})", "DataLog File",
                                                bstNode.Nodes[file.DeviceType].Nodes["DataLog_Files"].Nodes.Count + 1, creationDate));
                                    newFileNode.Name = bstFile._uniqueFileID.ToString();
                                    bstNode.Nodes[file.DeviceType].Nodes["DataLog_Files"].Nodes.Add(newFileNode);
                                }

                                // The Tag is built from the file-level info, so every BSTFile from
                                // the same BSTFileInfo carries an identifier with the same
                                // content.
                                BSTConfigFileIdentifier identifier = new BSTConfigFileIdentifier(file, ConfigurationType.BST, configHierarchyNodeName, configHierarchyNodeName)
                                {
                                    IsRootNode = true
                                };

                                newFileNode.Tag = identifier;

                                newFileNode.NodeFont = new Font(modeTreeView.Font.FontFamily, modeTreeView.Font.Size, FontStyle.Bold);

                                newFileNode.Text = newFileNode.Text;
                                newFileNode.ContextMenuStrip = this.bstConfigMenu;
                            }
                        }

                        // The dictionary records one fetched mission time per file and holds no
                        // hierarchy. A duplicate MissionTime makes Add throw ArgumentException,
                        // which is logged and rethrown.
                        bmpConfigs.Add(file.MissionTime, null);
                    }
                }

                // Missions are loaded before the cache entry is added. FetchOnlineBSTMissions logs
                // its own errors and does not rethrow them, so the entry is still added.
                this.FetchOnlineBSTMissions(this._tempOnlineBST, out _hasCustomMissionOnBST);

                // Add throws when the name is already cached. FetchOnlineBSTFiles only starts this
                // operation when the name is missing.
                _currentlyOpenedBSTConfigurations.Add(this._tempOnlineBST.Name, bmpConfigs);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
            finally
            {
                // This runs even after a failure, so the main form comes back in front of the
                // closed wait form.
                if (!this.Focused)
                {
                    BringToFront();
                }
            }
        }

        private void FetchOnlineBSTMissions(BST onlineBST, out bool hasCustomMissionOperation)
        {
            // The out value is set before the try, so it is defined even when an error is logged
            // and swallowed below.
            hasCustomMissionOperation = false;

            try
            {
                // Monitor is re-entrant, so this Enter succeeds when called on a thread that
                // already holds _syncRoot.
                Monitor.Enter(_syncRoot);

                TreeNode bstNode = this._bstRootNode.Nodes[onlineBST.Name];

                //create parent node of registered missions
                TreeNode missionParentNode = new TreeNode(CommonAppResources.MISSION_TITLE);
                missionParentNode.Name = CommonAppResources.MISSION_TITLE;
                missionParentNode.ContextMenuStrip = this.contextMenuMissions;

                // Any existing missions node is removed and rebuilt, so repeated fetches do not
                // duplicate mission entries.
                if (bstNode.Nodes.ContainsKey(CommonAppResources.MISSION_TITLE))
                {
                    bstNode.Nodes[CommonAppResources.MISSION_TITLE].Remove();
                }

                bstNode.Nodes.Add(missionParentNode);

                //create node for each missions
                ReadOnlyCollection<MissionOperation> missions = UIControllerSingleton.Instance.GetBSTMissionOperations();
                foreach (ConfigurationManager.MissionOperation mission in missions)
                {
                    string missionName;
                    // hasCustomMissionOperation becomes true when at least one mission's
                    // OperationID has no match in DefinedMissions.
                    ConfigurationManager.MissionOperation missionOp = DefinedMissions.Instance.GetMissionOperation(mission.OperationID);
                    if (missionOp != null)
                    {
                        missionName = missionOp.OperationDispalyName.Trim();
                        if (mission.SerialNumber.Length > 0)
                        {
                            missionName = missionName + " " + mission.SerialNumber;
                        }
                    }
                    else
                    {
                        missionName = mission.MissionTypeName.Trim();
                        hasCustomMissionOperation = true;
                    }

                    missionName = mission.OperationDispalyName;
                    // A serial suffix is added only for the "Custom Mission" display name; for
                    // example, serial "12" gives "Custom Mission 12".
                    if (mission.SerialNumber.Length > 0 && mission.OperationDispalyName == "Custom Mission")
                    {
                        missionName = missionName + " " + mission.SerialNumber;
                    }
                    TreeNode missionNode = new TreeNode(missionName);
                    // The OperationID text becomes the node key, so missions with equal IDs share
                    // one key in the collection.
                    missionNode.Name = mission.OperationID.ToString();
                    MissionOperationIdentifier identifier = new MissionOperationIdentifier(mission);

                    missionNode.ContextMenuStrip = this.contextMenuDeleteMission;
                    missionNode.Tag = identifier;

                    missionParentNode.Nodes.Add(missionNode);
                }

                missionParentNode.ExpandAll();

                this.modeTreeView.SelectedNode.Expand();
            }
            catch (Exception ex)
            {
                // Errors are only logged here, unlike the other fetch methods, which rethrow.
                LogWriter.Write(ex);
            }
            finally
            {
                Monitor.Exit(_syncRoot);
            }
        }

        /// <summary>
        /// Fetch actuator configurations.
        /// </summary>
        private void FetchOnlineActuatorConfiguration(Actuator onlineActuator)
        {
            try
            {
                Monitor.Enter(_syncRoot);

                // ConnectDevice has already shown any failure message, so this returns quietly.
                if (this.ConnectDevice(onlineActuator) == false)
                {
                    return;
                }

                // If the new configuration fetch request for the actuator then
                // remove the pervious one and create the new one.
                if (_currentlyOpenedOnlineActuatorConfigurations.ContainsKey(onlineActuator.SerialNo))
                {
                    this.RemoveActuatorConfiguration(onlineActuator);
                    this._currActiveConfigHierarchy = null;
                }

                ConfigurationHierarchy configurationHierarchy = null;

                FetchOnlineConfigForm fetchConfigForm = new FetchOnlineConfigForm(onlineActuator.SerialNo, this._isInBootLoaderMode, this);
                fetchConfigForm.OnAsyncResult += new EventHandler<AsyncOperationEventArgs>(ConfigurationFetch_OnAsyncResult);
                fetchConfigForm.StartOperation();

                // Blocks the calling thread, while it still holds _syncRoot, until
                // _configFetchEvent is signalled.
                this._configFetchEvent.WaitOne();  // wait for config fetch

                // _tempConfigHierarchy is sent in the event ConfigurationFetch_OnAsyncResult.
                if (_tempConfigHierarchy != null)
                {
                    configurationHierarchy = _tempConfigHierarchy;

                    // update current configuration hierarchy
                    _currentlyOpenedOnlineActuatorConfigurations[onlineActuator.SerialNo] = configurationHierarchy;

                    List<TreeNode> allDeviceParamNodes = new List<TreeNode>();
                    // The empty list created above is replaced by the out argument. Each device
                    // parameter node gets the reload menu.
                    TreeNode configurationNode = TreeNodeUtil.GetOnlineConfigurationNode(onlineActuator, configurationHierarchy, onlineActuator.SerialNo, out allDeviceParamNodes);
                    foreach (TreeNode deviceNode in allDeviceParamNodes)
                    {
                        deviceNode.ContextMenuStrip = this.contextMenuStripReload;
                    }

                    // Layout is suspended while nodes move into the existing tree, so the view is
                    // redrawn once at ResumeLayout.
                    this.modeTreeView.SuspendLayout();

                    // The actuator root node must already exist, under its actuator type and then
                    // its serial number. It keeps its place in the tree and takes over the text,
                    // tag and children of the freshly built node.
                    TreeNode onlineActuatorRootNode = this._onlineActuatorHeadNode.Nodes[onlineActuator.ActuatorType].Nodes[onlineActuator.SerialNo];
                    onlineActuatorRootNode.Text = configurationNode.Text;
                    onlineActuatorRootNode.Tag = configurationNode.Tag;       // modified identifier with IQN filename
                    onlineActuatorRootNode.ContextMenuStrip = this.connectedDeviceMenu;

                    foreach (TreeNode deviceNode in configurationNode.Nodes)
                    {
                        onlineActuatorRootNode.Nodes.Add(deviceNode);
                    }

                    this.modeTreeView.ResumeLayout();

                    #region Product Information in VGridControl start
                    if (splitContainerProductInfo.Panel1.Controls.Contains(this.actuatorHeader))
                    {
                        this.splitContainerProductInfo.Panel1.Controls.Remove(this.actuatorHeader);
                    }
                    this.actuatorHeader = new UCActuatorHeaderControl(configurationHierarchy.ConfigurationModel);
                    this.splitContainerProductInfo.Panel1.Controls.Add(this.actuatorHeader);
                    #endregion

                    // The active hierarchy changes only when a fetch produced one; a null result
                    // leaves the tree as it was, apart from the expand below.
                    _currActiveConfigHierarchy = configurationHierarchy;
                }

                this.modeTreeView.SelectedNode.Expand();
            }
            catch (UnknownActuatorTypeException ex)
            {
                MessageBox.Show(ex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (ConfigProviderCreationFailedException cp)
            {
                MessageBox.Show(cp.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (ConfigHeaderCreationFailedException)
            {
                MessageBox.Show(CommonAppResources.CONFIG_CREATION_FAILED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
            finally
            {
                Monitor.Exit(_syncRoot);
            }
        }

        /// <summary>
        /// This function is used to Extract the Files from ADF zip File
        /// </summary>
        /// <param name="InputPathOfZipFile">Zip File Location from where ADF files are extracted</param>
        /// <param name="adfFilePath">Temp location to store the ADF files</param>
        /// <returns>True if extraction succeeded, else false.</returns>
        private bool UnZipFile(string InputPathOfZipFile, string adfFilePath)
        {
            // A missing zip path is not an error: nothing is extracted and the method returns
            // true.
            bool retVal = true;
            bool isFileFoundInZip = false;

            try
            {
                if (File.Exists(InputPathOfZipFile))
                {
                    // Create the ADF Store Directory
                    if (!Directory.Exists(adfFilePath))
                    {
                        Directory.CreateDirectory(adfFilePath);
                    }

                    // Set ADF Store Directory Permissions
                    try
                    {
                        DirectoryInfo directoryInfo = new DirectoryInfo(adfFilePath);
                        DirectorySecurity directorySecurity = directoryInfo.GetAccessControl();
                        // The rule gives Everyone read-and-execute through ObjectInherit with
                        // InheritOnly, so it reaches files created in the folder but not the
                        // folder itself.
                        directorySecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.ReadAndExecute, InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
                        Directory.SetAccessControl(adfFilePath, directorySecurity);
                    }
                    catch (PlatformNotSupportedException)
                    {
                        // No access control lists on this platform (Mono): the rights stay as they are.
                    }

                    using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(File.OpenRead(InputPathOfZipFile)))
                    {
                        // Create Password for Encrypt/Decrypt ADF Archive
                        zip.Password = GlobalConstants.ADF_STORE_ZIP_PASSWORD;

                        foreach (ZipEntry zipEntry in zip)
                        {
                            if (zipEntry.IsFile)
                            {
                                if (!isFileFoundInZip)
                                {
                                    isFileFoundInZip = true;
                                }

                                if (zipEntry.Name != string.Empty)
                                {
                                    //  Form complete path of file to store extracted contents.
                                    string entryFileName = adfFilePath + Path.DirectorySeparatorChar + zipEntry.Name;
                                    // The entry name is joined to the target folder and resolved
                                    // to a full path. An entry such as "../x.adf" resolves outside
                                    // the folder and is skipped without any message.
                                    if (!IsPathInsideFolder(adfFilePath, entryFileName))
                                    {
                                        continue;
                                    }

                                    // Incase same file already exist then first delete it
                                    if (File.Exists(entryFileName))
                                    {
                                        File.Delete(entryFileName);
                                    }

                                    using (FileStream fileStream = File.Create(entryFileName))
                                    {
                                        Stream inputStream = zip.GetInputStream(zipEntry);
                                        // A zero-size entry still leaves an empty file, because
                                        // File.Create has already run.
                                        if (zipEntry.Size > 0)
                                        {
                                            byte[] buffer = new byte[4096]; // 4K is optimum
                                            StreamUtils.Copy(inputStream, fileStream, buffer);
                                        }

                                        fileStream.Close();
                                    } // End of using of FileStream
                                } // End of If
                            }
                            else if (zipEntry.IsDirectory)
                            {
                                if (!isFileFoundInZip)
                                {
                                    isFileFoundInZip = true;
                                }

                                // Create Directory(May be same directory is already exist or nested directories)
                                string entryFileName = adfFilePath + Path.DirectorySeparatorChar + zipEntry.Name;
                                // Directory entries go through the same folder check as files and
                                // are created when missing; CreateDirectory also makes any missing
                                // parent folders.
                                if (!IsPathInsideFolder(adfFilePath, entryFileName))
                                {
                                    continue;
                                }

                                if (!Directory.Exists(entryFileName))
                                {
                                    Directory.CreateDirectory(entryFileName);
                                }

                                continue;
                            }
                        } // end of for each

                        zip.Close();
                    }  // End of using ZipFile
                }  // End of If
            }
            catch (UnauthorizedAccessException unAuthorizedExp)
            {
                // Any failure returns false after a message. Files extracted before the failure
                // stay on disk.
                retVal = false;
                MessageBox.Show(CommonAppResources.ADF_INSTALL_FAIL_NO_ADMIN_CREDENTIALS, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception e)
            {
                retVal = false;
                MessageBox.Show(string.Format(CommonAppResources.ADF_INSTALL_FAIL, CommonAppResources.INVALID_ADF_ZIP_FILE), String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }

        private string CreateIdfFile(string idfOutputPath, string idfFileName, string icfFilePath, string dlfFilePath)
        {
            // An empty string is the failure result, because outputFilePath is only set once the
            // zip has been written.
            string outputFilePath = string.Empty;

            try
            {
                string tempPath = CreateTempFolder();
                string tempZipFile = Path.Combine(tempPath, idfFileName + ".zip");
                if (File.Exists(tempZipFile))
                    File.Delete(tempZipFile);

                using (FileStream fileStream = File.Create(tempZipFile))
                {
                    ICSharpCode.SharpZipLib.Zip.ZipOutputStream outputStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fileStream);
                    // SharpZipLib levels run from 0 (store) to 9 (best); 3 is a light compression.
                    outputStream.SetLevel(3);
                    // The ICF file is required: if it is missing, AddFileToZip throws, the catch
                    // shows a save error, and an empty string is returned.
                    AddFileToZip(icfFilePath, outputStream);

                    // Add datalog file if it is present.
                    if (File.Exists(dlfFilePath))
                        AddFileToZip(dlfFilePath, outputStream);

                    // Making the zip stream own fileStream means Close also closes the file before
                    // the using block disposes it.
                    outputStream.IsStreamOwner = true;
                    outputStream.Close();          // close the zip output stream.
                }

                // File.Move does not overwrite, so an existing .idf of the same name is deleted
                // first.
                outputFilePath = Path.Combine(idfOutputPath, idfFileName + ".idf");
                if (File.Exists(outputFilePath))
                    File.Delete(outputFilePath);

                File.Move(tempZipFile, outputFilePath);

                // Cleanup runs only after a successful move, and its own failures are ignored.
                CleanupZipTemp(tempPath);
            }
            catch (UnauthorizedAccessException unAuthorizedExp)
            {
                MessageBox.Show("File Access denied.", "Access Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception e)
            {
                MessageBox.Show("IDF Five Save Error", "Save Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return outputFilePath;
        }

        private void AddFileToZip(string filename, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream)
        {
            FileInfo fileInfo = new FileInfo(filename);
            // Only the bare file name is stored, so the archive is flat and holds no folder path;
            // CleanName then normalizes it for zip use.
            string fileNameToZip = Path.GetFileName(filename);

            fileNameToZip = ZipEntry.CleanName(fileNameToZip);

            ZipEntry newEntry = new ZipEntry(fileNameToZip);
            // Time and size go into the entry header before PutNextEntry writes it.
            newEntry.DateTime = fileInfo.LastWriteTime;
            newEntry.Size = fileInfo.Length;

            // put the new entry
            zipStream.PutNextEntry(newEntry);

            // add file contents
            byte[] buffer = new byte[4096];
            using (FileStream inFilestream = File.OpenRead(filename))
            {
                StreamUtils.Copy(inFilestream, zipStream, buffer);
            }

            // Closing the entry ends this file's data, so the next PutNextEntry starts a new
            // entry.
            zipStream.CloseEntry();
        }

        private static bool IsPathInsideFolder(string baseFolder, string candidatePath)
        {
            // A separator is appended to the base, so "C:\adf" does not match "C:\adf2\x"; without
            // it the prefix test would accept a sibling folder.
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(candidatePath);
            // The comparison ignores case, so paths that differ only in letter case still count as
            // inside the folder.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        private void CleanupZipTemp(string tempPath)
        {
            try
            {
                // Deletes the temp folder and everything in it. Any failure is ignored, so the IDF
                // file already moved into place still counts as saved.
                Directory.Delete(tempPath, true);
            }
            catch
            {
            }
        }
    }
}
