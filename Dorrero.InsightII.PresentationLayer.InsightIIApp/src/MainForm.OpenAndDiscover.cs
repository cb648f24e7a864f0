/*
 * Opens offline configuration and firmware files into the mode tree view, builds the device-type
 * headers at start-up, and discovers and connects Bluetooth devices. Loading an offline
 * configuration runs in the background but looks synchronous to the caller:
 * FetchOfflineConfiguration starts FetchOfflineConfigForm, blocks on _configFetchEvent, then reads
 * what ConfigurationFetch_OnAsyncResult stored in _tempConfigHierarchy. Opened files are tracked
 * in dictionaries whose keys equal the Name of their tree nodes, which is how duplicates are
 * refused and entries later removed. Discovery drops cached online devices and configurations,
 * starts DiscoverDevicesForm, and rebuilds the BST and online actuator subtrees from the reported
 * device names. FetchOfflineConfiguration and ConnectToolStripMenuItem_Click hold _syncRoot for
 * their whole run.
 */
namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using InsightIIResources = Dorrero.InsightII.Resources;
    using Dorrero.InsightII.Interfaces;
    using Dorrero.InsightII.PresentationLayer.UIController;
    using Dorrero.InsightII.Resources;
    using Dorrero.InsightII.UserManagement;
    using Dorrero.InsightII.Utilities;
    using Dorrero.Resources;
    using CommonResources = Dorrero.Resources;
    using Dorrero.InsightII.CommunicationManager.Bluetooth;
    using Dorrero.InsightII.SubscriptionManager;
    using Dorrero.InsightII.FirmwareManager;

    public partial class MainForm : XtraForm
    {   
        #region Public Methods

        /// <summary>
        /// Loads an offline configuration file and adds it to the tree under the header node for
        /// its actuator type. It then makes it the active configuration, with a fresh actuator
        /// header control. The caller's thread waits here until the fetch form reports a result.
        /// </summary>
        public void FetchOfflineConfiguration(string acfToOpen)
        {
            try
            {
                // The lock is held until the finally block, including while waiting on
                // _configFetchEvent. Another thread entering FetchOfflineConfiguration or
                // ConnectToolStripMenuItem_Click therefore waits for this whole load to finish.
                Monitor.Enter(_syncRoot);
                if (acfToOpen != string.Empty)
                {
                    string fileToShow = Path.GetFileName(acfToOpen);
                    string fileNameWithotExt = Path.GetFileNameWithoutExtension(acfToOpen);
                    // The duplicate check uses the full path, so the same file name opened from
                    // another folder is accepted and shows a node with the same text.
                    if (_currentlyOpenedOfflineConfigFiles.ContainsKey(acfToOpen))
                    {
                        MessageBox.Show(string.Format(Dorrero.Resources.CommonAppResources.FILE_NAME_ALREADY_OPEN, fileToShow), Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        ConfigurationHierarchy currConfigHierarchy = null;
                        FetchOfflineConfigForm offlineConfigForm = new FetchOfflineConfigForm(acfToOpen, this);
                        // The handler must be attached before StartOperation. Otherwise
                        // _configFetchEvent would never be set, and the WaitOne below would block
                        // forever.
                        offlineConfigForm.OnAsyncResult += new EventHandler<AsyncOperationEventArgs>(this.ConfigurationFetch_OnAsyncResult);
                        offlineConfigForm.StartOperation();
                        // Blocks until ConfigurationFetch_OnAsyncResult signals. That handler
                        // clears and refills _tempConfigHierarchy before signalling, so the value
                        // read next belongs to this fetch.
                        _configFetchEvent.WaitOne();
                        // A null here means the fetch produced a byte array, or anything other
                        // than a ConfigurationHierarchy. In that case nothing is added and no
                        // message is shown.
                        currConfigHierarchy = _tempConfigHierarchy;
                        TreeNode offlineRootNode = null;
                        // The actuator type read from the file's ADF info must match the key of a
                        // type header under the offline head node. Otherwise the file is reported
                        // as unsupported and is not cached.
                        if ((currConfigHierarchy != null) && !_offlineActuatorHeadNode.Nodes.ContainsKey(currConfigHierarchy.ConfigurationModel.ADFInfo.ActuatorType))
                        {
                            MessageBox.Show(string.Format(CommonAppResources.UNSUPPORTED_ACTUATOR_TYPE, fileNameWithotExt), Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (currConfigHierarchy != null)
                        {
                            offlineRootNode = TreeNodeUtil.GetOfflineConfigurationNode(currConfigHierarchy, acfToOpen);
                            // The node Name is the full path, matching the key stored in
                            // _currentlyOpenedOfflineConfigFiles below. The Text shows only the
                            // file name without its extension.
                            offlineRootNode.Name = acfToOpen;
                            offlineRootNode.Text = fileNameWithotExt;
                            offlineRootNode.ContextMenuStrip = offlineConfigMenu;
                            _offlineActuatorHeadNode.Nodes[currConfigHierarchy.ConfigurationModel.ADFInfo.ActuatorType].Nodes.Add(offlineRootNode);
                            // Recording the hierarchy here makes a second open of the same path
                            // hit the duplicate message above.
                            _currentlyOpenedOfflineConfigFiles[acfToOpen] = currConfigHierarchy;
                            // Only one actuator header is shown at a time. The previous one is
                            // removed before a header for the new configuration model is added.
                            if (splitContainerProductInfo.Panel1.Controls.Contains(actuatorHeader))
                            {
                                splitContainerProductInfo.Panel1.Controls.Remove(actuatorHeader);
                            }
                            actuatorHeader = new UCActuatorHeaderControl(currConfigHierarchy.ConfigurationModel);
                            splitContainerProductInfo.Panel1.Controls.Add(actuatorHeader);
                            _currActiveConfigHierarchy = currConfigHierarchy;
                            modeTreeView.SelectedNode = _offlineActuatorHeadNode;
                            if (offlineRootNode != null)
                            {
                                // The parent is the actuator-type header the node was just added
                                // to. Expanding it as well as the new subtree makes the new node
                                // visible before it is selected.
                                if (!offlineRootNode.Parent.IsExpanded)
                                {
                                    offlineRootNode.Parent.Expand();
                                }
                                offlineRootNode.ExpandAll();
                            }
                            modeTreeView.SelectedNode = offlineRootNode;

                        }
                    }
                }
            }
            catch (UnknownActuatorTypeException ex)
            {
                // These three exception types are reported to the user and swallowed, so the open
                // simply fails. Any other exception is logged and rethrown, and the finally block
                // still releases _syncRoot.
                MessageBox.Show(ex.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (ConfigProviderCreationFailedException ex)
            {
                MessageBox.Show(ex.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (ConfigHeaderCreationFailedException)
            {
                MessageBox.Show(CommonAppResources.CONFIG_CREATION_FAILED, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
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
        #endregion

        #region EventHandler For StartAsyncOperation
        /// <summary>
        /// Event handler for ConfigurationFetch On Asynchronous execution
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void ConfigurationFetch_OnAsyncResult(object sender, AsyncOperationEventArgs e)
        {
            try
            {
                // Both temporaries are cleared first. A result of an unexpected type therefore
                // leaves them null instead of exposing a value from an earlier fetch.
                _tempConfigHierarchy = null;
                _tempRawFileConfig = null;
                if (e.Result is ConfigurationHierarchy)
                {
                    _tempConfigHierarchy = e.Result as ConfigurationHierarchy;
                }
                else if (e.Result is Byte[])
                {
                    _tempRawFileConfig = e.Result as Byte[];
                }
                // Releases the thread blocked in FetchOfflineConfiguration. It must come after the
                // fields are written, because that thread reads _tempConfigHierarchy as soon as it
                // wakes.
                _configFetchEvent.Set();
            }
            finally
            {
                // Runs even if storing the result throws, so the main form is raised after the
                // progress form finishes.
                if (!this.Focused)
                {
                    this.BringToFront();
                }
            }
        }

        /// <summary>
        /// Event handler for ConfigurationSave On Asynchronous execution
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void OnlineConfigurationSave_OnAsyncResult(object sender, AsyncOperationEventArgs e)
        {
            try
            {
                // Unlike the fetch handler, nothing is cleared first. A field whose type does not
                // match e.Result keeps its previous value; for example, a bool result leaves
                // _tempConfigHierarchy as it was and only updates _bIsConfigFileSaved.
                if (e.Result is ConfigurationHierarchy)
                {
                    _tempConfigHierarchy = e.Result as ConfigurationHierarchy;
                }
                else if (e.Result is Byte[])
                {
                    _tempRawFileConfig = e.Result as Byte[];
                }
                else if(e.Result is bool)
                {
                    _bIsConfigFileSaved = (bool)e.Result;
                }
                // Signals whichever caller is waiting on _configSaveEvent that the save result
                // fields are ready.
                _configSaveEvent.Set();
            }
            finally
            {
                if (!this.Focused)
                {
                    this.BringToFront();
                }
            }
        }

        /// <summary>
        /// Event handler for Language file upload on Asyncronous execution
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void UploadLanguageFile_OnAsyncResult(object sender, AsyncOperationEventArgs e)
        {
            try
            {
                // The result of the upload is not read here; the handler only releases the waiter
                // on _languageFileUploadEvent.
                _languageFileUploadEvent.Set();
            }
            finally
            {
                if (!this.Focused)
                {
                    this.BringToFront();
                }
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Opens a firmware.
        /// </summary>
        /// <param name="firmwareFile">Firmware file path from which to load the firmware.</param>
        private void OpenFirmware(string firmwareFile)
        {
            // Loads a firmware file through the FirmwareManager singleton and shows it as a node
            // under the offline firmware head node. The node's Name and the cache key are the file
            // name without extension.
            try
            {
                if (firmwareFile != string.Empty)
                {
                    string fileToShow = Path.GetFileName(firmwareFile);
                    string fileToShowWithoutExt = Path.GetFileNameWithoutExtension(firmwareFile);
                    // Files are keyed by base name alone. For example, C:\a\fw.hex and D:\b\fw.bin
                    // both map to "fw", so the second is refused as already open.
                    if (_currentlyOpenedFirmwareFiles.ContainsKey(fileToShowWithoutExt))
                    {
                        MessageBox.Show(string.Format(Dorrero.Resources.CommonAppResources.FIRMWARE_FILE_NAME_ALREADY_OPEN, fileToShow), Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        FirmwareDetails details = Dorrero.InsightII.FirmwareManager.FirmwareManager.Instance.OpenFirmware(firmwareFile);
                        // A null result from OpenFirmware is treated as an invalid firmware file.
                        // The message then shows the full path, not just the file name.
                        if (details != null)
                        {
                            TreeNode openedFirmwareNode = TreeNodeUtil.GetFirmwareNode(details, fileToShowWithoutExt);
                            openedFirmwareNode.Name = fileToShowWithoutExt;
                            openedFirmwareNode.ContextMenuStrip = offlineFirmwareMenu;
                            _offlineFirmwaresHeadNode.Nodes.Add(openedFirmwareNode);
                            modeTreeView.SelectedNode = openedFirmwareNode;
                            // The cache entry is added only after the node is in the tree.
                            // RemoveFirmware is later called with the same base-name key.
                            _currentlyOpenedFirmwareFiles[fileToShowWithoutExt] = details;
                        }
                        else
                        {
                            MessageBox.Show(string.Format(Dorrero.Resources.CommonAppResources.INVALID_FIRMWARE, firmwareFile), Dorrero.Resources.CommonAppResources.OPEN_FIRMWARE_TITLE );
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // An access error on the file is shown and swallowed; anything else is logged and
                // rethrown.
                MessageBox.Show(ex.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Opens a firmware in boot loader mode.
        /// </summary>
        /// <param name="firmwareFile">Firmware file path from which to load the firmware.</param>
        private void OpenFirmwareInBootLoaderMode(string firmwareFile)
        {
            // Loads firmware details for an upload to a device in boot loader mode. It does not
            // add a tree node and shows no duplicate message. The file is read even if its base
            // name is already cached, and the existing cache entry is then kept.
            try
            {
                if (firmwareFile != string.Empty)
                {
                    string fileToShow = Path.GetFileName(firmwareFile);
                    string fileToShowWithoutExt = Path.GetFileNameWithoutExtension(firmwareFile);
                    FirmwareDetails details = Dorrero.InsightII.FirmwareManager.FirmwareManager.Instance.OpenFirmware(firmwareFile);
                    if (details != null)
                    {
                        // The first details cached under a base name win; a later file with the
                        // same base name does not replace them.
                        if (!_currentlyOpenedFirmwareFiles.ContainsKey(fileToShowWithoutExt))
                        {
                            _currentlyOpenedFirmwareFiles[fileToShowWithoutExt] = details;
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                MessageBox.Show(ex.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Remove the given firmware from cache.
        /// </summary>
        /// <param name="FirmwareRootNode">FirmwareRootNode.</param>
        private void RemoveFirmware(string FirmwareRootNode)
        {
            // Removes a firmware entry by the base-name key used as the firmware node's Name. An
            // unknown key is ignored.
            try
            {
                if (_currentlyOpenedFirmwareFiles.ContainsKey(FirmwareRootNode))
                {
                    _currentlyOpenedFirmwareFiles.Remove(FirmwareRootNode);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads the available actuator types and fills the offline and online device trees
        /// </summary>
        private void StartUp()
        {
            // Runs once at start-up. It resets the communication type, loads the actuator types
            // and subtypes, builds the offline and online type header nodes, and reports invalid
            // or missing ADF files. Finally it populates the mission data.
            try
            {
                UIControllerSingleton.DeviceManagement.SetCommunicationType(Dorrero.InsightII.Interfaces.CommunicationType.NotConfigured);
                // Null collections are replaced with empty ones. Later code calls Count and
                // Contains on these fields without null checks.
                _availableActuatorTypes = UIControllerSingleton.Instance.GetUniqueActuatorTypes();
                if (_availableActuatorTypes == null)
                {
                    _availableActuatorTypes = new ReadOnlyCollection<string>(new List<string>());
                }

                _availableActuatorSubTypes = UIControllerSingleton.Instance.GetUniqueActuatorSubTypes();
                if (_availableActuatorSubTypes == null)
                {
                    _availableActuatorSubTypes = new ReadOnlyCollection<string>(new List<string>());
                }
                // The device management layer gets the same type list that the tree headers are
                // built from.
                UIControllerSingleton.DeviceManagement.SetAvailableDeviceTypes(_availableActuatorTypes);
                TreeNode[] deviceTypeHeaders = TreeNodeUtil.GetDeviceTypeNodeList(_availableActuatorTypes);

                // Headers whose text is "IQ2" are left out of the offline tree. An offline file of
                // that type then fails the header lookup in FetchOfflineConfiguration if the
                // header's Name matches its Text.
                foreach (TreeNode node in deviceTypeHeaders)
                {
                    if(node.Text != "IQ2")
                        _offlineActuatorHeadNode.Nodes.Add(node);
                }

                // A second, separate node list is built for the online tree. A WinForms TreeNode
                // can belong to only one parent, so the offline nodes cannot be reused.
                deviceTypeHeaders = TreeNodeUtil.GetDeviceTypeNodeList(_availableActuatorTypes);
                foreach (TreeNode node in deviceTypeHeaders)
                {
                    if (node.Text != "IQ2")
                        _onlineActuatorHeadNode.Nodes.Add(node);
                }
                
                #region Invalid ADF Handling

                // Get all invalid ADF files
                ReadOnlyCollection<InvalidAdfNotification> invalidADFs = UIControllerSingleton.Instance.GetInvalidADFList();

                if ((invalidADFs != null) && (invalidADFs.Count > 0))
                {
                    // Builds one numbered line per invalid file, followed by a blank line. For two
                    // files "a.adf" and "b.adf" this gives "1) a.adf." and "2) b.adf." under the
                    // warning heading.
                    string invalidFileNames = CommonAppResources.WARNING_INVALID_ADF_FILES + Environment.NewLine;
                    for (int i = 0; i < invalidADFs.Count; i++)
                    {
                        invalidFileNames += string.Format("{0}) {1}.", i + 1, Path.GetFileName(invalidADFs[i].FileName)) + Environment.NewLine + Environment.NewLine;
                    }

                    MessageBox.Show(invalidFileNames, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Shown even after the invalid-ADF message, when no actuator types were loaded at
                // all. The trees then have no type headers, and every offline file or online
                // actuator is rejected.
                if (_availableActuatorTypes.Count == 0)
                {
                    MessageBox.Show(Dorrero.InsightII.Resources.AppResources.WARNING_NO_VALID_ADF_FILES, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                #endregion

                // Called last, so a missing mission description file is reported only after the
                // type trees are already built.
                UIControllerSingleton.Instance.PopulateMission();


            }
            catch (ADFStoreNotFoundException ex)
            {
                // A missing ADF store is fatal. The message is shown and the application is asked
                // to exit.
                MessageBox.Show(ex.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
            catch (MissionDescriptionFileNotFoundException ex)
            {
                // A missing mission description file is only reported; start-up otherwise carries
                // on.
                MessageBox.Show(ex.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch(Exception ex)
            {
                // Only the exception message is logged, at Fatal level, before the exception is
                // rethrown to the caller.
                LogWriter.Write(LogWriter.Level.Fatal, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Function to clear the control panel
        /// </summary>
        private void EraseControlPanel()
        {
            // Removes every control from the right-hand panel, which holds at most the one control
            // added by AddToControlPanel.
            this.splitTitleConfig.Panel2.Controls.Clear();
        }
        
        /// <summary>
        /// Function to add control to the control panel
        /// </summary>
        /// <param name="control">Control to be added</param>
        private void AddToControlPanel(Control control)
        {
            // The panel is cleared first, so the new control replaces the old one rather than
            // sharing the space with it.
            EraseControlPanel();
            control.Dock = DockStyle.Fill;            
            this.splitTitleConfig.Panel2.Controls.Add(control);
        }

        /// <summary>
        /// Event handler when discover menu item is clicked
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e"></param>
        private void DiscoverToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Starts a fresh Bluetooth discovery. Unsaved changes in the current view are saved or
            // discarded first. Then all online devices, tree nodes and cached online and BST
            // configurations are dropped, and the connected device is disconnected.
            try
            {
                if ((UIControllerSingleton.Instance.CurrentView != null) && UIControllerSingleton.Instance.CurrentView.IsViewDirty())
                {
                    // Yes saves the view and the current IDF, No resets the view, and Cancel
                    // aborts the discovery without changing anything.
                    DialogResult result = MessageBox.Show(CommonAppResources.UNSAVED_MB_MSG, CommonAppResources.UNSAVED_MB_TITLE, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                    if (result == DialogResult.Yes)
                    {
                        UIControllerSingleton.Instance.CurrentView.Save();
                        SaveCurrentIdf();
                    }
                    else if (result == DialogResult.No)
                    {
                        UIControllerSingleton.Instance.CurrentView.Reset();
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                // Selects the third top-level node of the mode tree. The current view is then
                // reset, and the panel cleared, only if it was built from a configuration model.
                modeTreeView.SelectedNode = modeTreeView.Nodes[2];
                if ((UIControllerSingleton.Instance.CurrentView != null) && (UIControllerSingleton.Instance.CurrentView.ConfigModelCreationMode != ModelCreationMode.Unknown))
                {
                    UIControllerSingleton.Instance.ResetCurrentView();
                    EraseControlPanel();
                }

                _availableBTDevices.Clear();
                _availableActuators.Clear();
                _bstRootNode.Nodes.Clear();
                for (int i = 0; i < _onlineActuatorHeadNode.Nodes.Count; i++)
                {
                    _onlineActuatorHeadNode.Nodes[i].Nodes.Clear();
                }
                // The field is cleared only when DisconnectDevice reports success. A failed
                // disconnect keeps the reference to the connected device.
                if ((_currentlyConnectedBTDevice != null) && DisconnectDevice(_currentlyConnectedBTDevice))
                {
                    _currentlyConnectedBTDevice = null;
                }
                // Each online actuator configuration is released in the UI controller by its key
                // before the local cache is emptied.
                foreach (KeyValuePair<string, ConfigurationHierarchy> entry in _currentlyOpenedOnlineActuatorConfigurations)
                {
                    UIControllerSingleton.Instance.ClearOnlineConfigurations(entry.Key);
                }
                _currentlyOpenedOnlineActuatorConfigurations.Clear();
                // Cached BST configurations are released by their root node IDs, "name~missionTime".
                foreach (KeyValuePair<string, Dictionary<long, ConfigurationHierarchy>> bst in _currentlyOpenedBSTConfigurations)
                {
                    foreach (long missionTime in bst.Value.Keys)
                    {
                        UIControllerSingleton.Instance.ClearBSTConfigurations(bst.Key + "~" + missionTime);
                    }
                }
                _currentlyOpenedBSTConfigurations.Clear();

                // Discovery results arrive through DiscoverDeviceForm_OnAsyncResult, which
                // rebuilds the BST and online actuator nodes.
                DiscoverDevicesForm discoverForm = new DiscoverDevicesForm(this);
                discoverForm.OnAsyncResult += new EventHandler<AsyncOperationEventArgs>(DiscoverDeviceForm_OnAsyncResult);
                discoverForm.StartOperation();

                // Expands the online subtrees and the selected node after the discovery operation
                // has been started.
                _bstRootNode.ExpandAll();
                _onlineActuatorHeadNode.ExpandAll();
                if (modeTreeView.SelectedNode != null)
                {
                    modeTreeView.SelectedNode.ExpandAll();
                }
            }

            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Event handler for DiscoverDeviceForm On Asynchronous execution
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void DiscoverDeviceForm_OnAsyncResult(object sender, AsyncOperationEventArgs e)
        {
            // Handles the end of discovery. A null result is treated as a failure and its
            // ErrorString is shown.
            try
            {
                if (e.Result != null)
                {
                    BluetoothDeviceInfo[] allBTDevices = e.Result as BluetoothDeviceInfo[];
                    // An empty list is a warning only when no adapter is connected. With an
                    // adapter present, the empty list still goes on and clears the online trees.
                    if (allBTDevices.Length == 0 && !UIControllerSingleton.DeviceManagement.IsAdapterConnected)
                    {
                        MessageBox.Show(this, Dorrero.InsightII.Resources.AppResources.WARNING_DISCOVER_DEVICES, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    ProcessDiscoveredBTDevices(allBTDevices);
                }
                else
                {
                    MessageBox.Show(this, e.ErrorString, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            finally
            {
                if (!this.Focused)
                {
                    this.BringToFront();
                }
            }
        }

        /// <summary>
        /// Function to process all discoverd Bluetooth device
        /// </summary>
        /// <param name="allBTDevices">All discovered Bluetooth Devices</param>
        private void ProcessDiscoveredBTDevices(BluetoothDeviceInfo[] allBTDevices)
        {
            // Rebuilds the online state from scratch for a full discovery result. BST devices
            // become children of _bstRootNode, and actuators become serial-number nodes under the
            // header for their type.
            try
            {
                // Everything is cleared again, because this handler may run separately from the
                // menu click that also clears these collections.
                EraseControlPanel();
                _availableBTDevices.Clear();
                _availableActuators.Clear();
                _bstRootNode.Nodes.Clear();
                for (int i = 0; i < _onlineActuatorHeadNode.Nodes.Count; i++)
                {
                    _onlineActuatorHeadNode.Nodes[i].Nodes.Clear();
                }
                if ((allBTDevices != null) && (allBTDevices.Length != 0))
                {
                    foreach (BluetoothDeviceInfo device in allBTDevices)
                    {
                        // Names of three characters or fewer are skipped, since the type prefix is
                        // the first three characters and the serial starts after a fourth.
                        if (device.DeviceName.Length > 3)
                        {
                            BlueToothDevice onlineBTDevice = null;
                            string devicePrefix = device.DeviceName.Substring(0, 3);
                            // The prefix is compared with BST_NAME ignoring case. BST entries are
                            // added without a duplicate check, and a repeated name overwrites the
                            // dictionary entry.
                            if (devicePrefix.Equals(CommonAppResources.BST_NAME, StringComparison.InvariantCultureIgnoreCase))
                            {
                                onlineBTDevice = new BST();
                                onlineBTDevice.Name = device.DeviceName;
                                onlineBTDevice.DeviceInfo = device;
                                _availableBTDevices[device.DeviceName] = onlineBTDevice;
                                TreeNode bstNode = new TreeNode(device.DeviceName);
                                bstNode.Tag = new BTDeviceNodeIdentifier() { Device = onlineBTDevice };
                                bstNode.Name = device.DeviceName;
                                // Each BST node gets its own fresh set of actuator-type child
                                // nodes, built from the same type list as the online header.
                                TreeNode[] dtNodes = TreeNodeUtil.GetDeviceTypeNodeList(_availableActuatorTypes);
                                foreach (TreeNode actuatorType in dtNodes)
                                {
                                    bstNode.Nodes.Add(actuatorType);
                                    bstNode.ContextMenuStrip = connectedDeviceMenu;
                                }
                                _bstRootNode.Nodes.Add(bstNode);
                            }
                            else if (_availableActuatorTypes.Contains(devicePrefix) && _onlineActuatorHeadNode.Nodes.ContainsKey(devicePrefix))
                            {
                                // The first device with a given full name wins; later entries with
                                // the same name are skipped.
                                if (!_availableBTDevices.ContainsKey(device.DeviceName))
                                {
                                    onlineBTDevice = new Actuator();
                                    onlineBTDevice.Name = device.DeviceName;
                                    onlineBTDevice.DeviceInfo = device;
                                    (onlineBTDevice as Actuator).ActuatorType = devicePrefix;
                                    // The serial is everything after the fourth character, so the
                                    // character between prefix and serial is dropped. For example,
                                    // "XYZ-1234" gives prefix "XYZ" and serial "1234"; a
                                    // four-character name gives an empty serial.
                                    string serialNumber = device.DeviceName.Substring(4, device.DeviceName.Length - 4);
                                    (onlineBTDevice as Actuator).SerialNo = serialNumber;
                                    _availableBTDevices[device.DeviceName] = onlineBTDevice;
                                    TreeNode onlineSerialNoNode = new TreeNode(serialNumber);
                                    onlineSerialNoNode.NodeFont = new Font("Microsoft Sans Serif",8.25F,FontStyle.Bold);
                                    onlineSerialNoNode.Text = onlineSerialNoNode.Text;
                                    onlineSerialNoNode.Name = serialNumber;
                                    // The node is tagged as the root of an online actuator
                                    // configuration, using the serial as both identifiers.
                                    // ConnectToolStripMenuItem_Click reads the actuator back from
                                    // this tag.
                                    onlineSerialNoNode.Tag = new OnlineActuatorConfigNodeIdentifier(onlineBTDevice as Actuator, ConfigurationType.OnlineActuator, serialNumber, serialNumber) { IsRootNode = true };
                                    onlineSerialNoNode.ContextMenuStrip = connectedDeviceMenu;
                                    _onlineActuatorHeadNode.Nodes[devicePrefix].Nodes.Add(onlineSerialNoNode);
                                    // _availableActuators is keyed by serial alone. Two actuators
                                    // of different types with the same serial leave only the later
                                    // one here, while both stay in _availableBTDevices.
                                    _availableActuators[serialNumber] = onlineBTDevice as Actuator;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Processes the recent discovered device.
        /// </summary>
        /// <param name="BTDeviceInfo">The BT device info.</param>
        /// <returns></returns>
        private TreeNode ProcessRecentDiscoveredDevice(BluetoothDeviceInfo BTDeviceInfo)
        {
            // Adds or refreshes a single discovered device and returns its new tree node. It
            // returns null for a null device, a name of three characters or fewer, or an
            // unsupported prefix. Unlike ProcessDiscoveredBTDevices, it does not clear the other
            // online devices.
            TreeNode onlineBTDeviceNode = null;
            BlueToothDevice onlineBTDevice = null;
            try
            {
                // The control panel is cleared even when the device is then rejected.
                EraseControlPanel();

                if (BTDeviceInfo != null)
                {
                    if (BTDeviceInfo.DeviceName.Length <= 3)
                    {
                        return null;
                    }
                    
                    string devicePrefix = BTDeviceInfo.DeviceName.Substring(0, 3);
                   
                    if (devicePrefix.Equals(CommonAppResources.BST_NAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        onlineBTDevice = new BST();
                        onlineBTDevice.Name = BTDeviceInfo.DeviceName;
                        onlineBTDevice.DeviceInfo = BTDeviceInfo;
                        _availableBTDevices[BTDeviceInfo.DeviceName] = onlineBTDevice;
                        onlineBTDeviceNode = new TreeNode(BTDeviceInfo.DeviceName);
                        onlineBTDeviceNode.Tag = new BTDeviceNodeIdentifier() { Device = onlineBTDevice };
                        onlineBTDeviceNode.Name = BTDeviceInfo.DeviceName;
                        TreeNode[] dtNodes = TreeNodeUtil.GetDeviceTypeNodeList(_availableActuatorTypes);
                        foreach (TreeNode actuatorType in dtNodes)
                        {
                            onlineBTDeviceNode.Nodes.Add(actuatorType);
                            onlineBTDeviceNode.ContextMenuStrip = connectedDeviceMenu;
                        }
                        // A BST node with the same name is removed before the new one is added, so
                        // repeated reports replace rather than duplicate the entry.
                        if (_bstRootNode.Nodes.ContainsKey(onlineBTDeviceNode.Name))
                        {
                            _bstRootNode.Nodes.Remove(_bstRootNode.Nodes[onlineBTDeviceNode.Name]);
                        }
                        _bstRootNode.Nodes.Add(onlineBTDeviceNode);
                    }
                    else if (_availableActuatorTypes.Contains(devicePrefix) && _onlineActuatorHeadNode.Nodes.ContainsKey(devicePrefix))
                    {
                        // An existing entry for the same full name is dropped so the new Actuator
                        // object, and its device info, replaces it.
                        if (_availableBTDevices.ContainsKey(BTDeviceInfo.DeviceName))
                        {
                            _availableBTDevices.Remove(BTDeviceInfo.DeviceName);
                        }
                        onlineBTDevice = new Actuator();
                        onlineBTDevice.Name = BTDeviceInfo.DeviceName;
                        onlineBTDevice.DeviceInfo = BTDeviceInfo;
                        (onlineBTDevice as Actuator).ActuatorType = devicePrefix;
                        string serialNumber = BTDeviceInfo.DeviceName.Substring(4, BTDeviceInfo.DeviceName.Length - 4);
                        (onlineBTDevice as Actuator).SerialNo = serialNumber;
                        _availableBTDevices[BTDeviceInfo.DeviceName] = onlineBTDevice;
                        onlineBTDeviceNode = new TreeNode(serialNumber);
                        onlineBTDeviceNode.NodeFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
                        onlineBTDeviceNode.Text = onlineBTDeviceNode.Text;
                        onlineBTDeviceNode.Name = serialNumber;
                        onlineBTDeviceNode.Tag = new OnlineActuatorConfigNodeIdentifier(onlineBTDevice as Actuator, ConfigurationType.OnlineActuator, serialNumber, serialNumber) { IsRootNode = true };
                        onlineBTDeviceNode.ContextMenuStrip = connectedDeviceMenu;
                        // The serial-number node is replaced under its type header in the same
                        // way. This keeps one node per serial within a type.
                        if (_onlineActuatorHeadNode.Nodes[devicePrefix].Nodes.ContainsKey(onlineBTDeviceNode.Name))
                        {
                            _onlineActuatorHeadNode.Nodes[devicePrefix].Nodes.Remove(_onlineActuatorHeadNode.Nodes[devicePrefix].Nodes[onlineBTDeviceNode.Name]);
                        }
                        _onlineActuatorHeadNode.Nodes[devicePrefix].Nodes.Add(onlineBTDeviceNode);
                        _availableActuators[serialNumber] = onlineBTDevice as Actuator;
                    }
                    else
                    {
                        // Unsupported prefixes are reported to the user here, whereas the
                        // full-discovery path ignores them silently.
                        MessageBox.Show(string.Format(CommonAppResources.UNSUPPORTED_ACTUATOR_TYPE, BTDeviceInfo.DeviceName), Dorrero.InsightII.Resources.AppResources.INSIGHT_II);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
            return onlineBTDeviceNode;
        }

        /// <summary>
        /// Event handler for connect button on toolstrip
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e"></param>
        private void ConnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Connects to the device behind the selected node. In normal mode it fetches the BST
            // files or actuator configuration. In boot loader mode it runs a confirmation sequence
            // and uploads firmware to an actuator.
            try
            {
                Monitor.Enter(_syncRoot);
                // Only nodes tagged as a BST device node or an online actuator root node can be
                // connected; other selections do nothing.
                if ((modeTreeView.SelectedNode.Tag != null) && ((modeTreeView.SelectedNode.Tag is BTDeviceNodeIdentifier) || (modeTreeView.SelectedNode.Tag is OnlineActuatorConfigNodeIdentifier)))
                {
                    BlueToothDevice device = null;
                    if (modeTreeView.SelectedNode.Tag is BTDeviceNodeIdentifier)
                    {
                        device = (modeTreeView.SelectedNode.Tag as BTDeviceNodeIdentifier).Device;
                    }
                    else if (modeTreeView.SelectedNode.Tag is OnlineActuatorConfigNodeIdentifier)
                    {
                        device = (modeTreeView.SelectedNode.Tag as OnlineActuatorConfigNodeIdentifier).OnlineActuator;
                    }
                    if (ConnectDevice(device))
                    {
                        // The boot loader flag decides whether a successful connection leads to a
                        // configuration fetch or to a firmware upload.
                        if (!_isInBootLoaderMode)
                        {
                            // fetch configuration
                            switch (device.DeviceType)
                            {
                                case BTDeviceType.BST:
                                    FetchOnlineBSTFiles(device as BST);
                                    break;
                                case BTDeviceType.Actuator:
                                    FetchOnlineActuatorConfiguration(device as Actuator);
                                    break;
                            }
                        }
                        else
                        {
                            switch (device.DeviceType)
                            {
                                case BTDeviceType.BST:
                                    // In boot loader mode nothing further is done for a BST after
                                    // connecting.
                                    break;
                                case BTDeviceType.Actuator:
                                    Actuator actuatorDevice = device as Actuator;
                                    // Firmware upload needs the actuator's last login level to be
                                    // Level2 or Level4. Any other level is refused and the device
                                    // is disconnected.
                                    if ((actuatorDevice.LastLoginLevel == LoginLevel.Level2) || (actuatorDevice.LastLoginLevel == LoginLevel.Level4))
                                    {
                                        // Declining the question, cancelling the file dialog, or
                                        // declining the final warning each disconnect the
                                        // actuator. The break leaves the switch, skipping the rest
                                        // of the sequence.
                                        if (MessageBox.Show(string.Format(CommonAppResources.UPLOAD_FIRMWARE_ON_ACTUATOR_QUESTION, (device as Actuator).Name.Trim()), CommonAppResources.UPLOAD_FIRMWARE_TITLE, MessageBoxButtons.YesNo) != DialogResult.Yes)
                                        {
                                            DisconnectDevice(device as Actuator);
                                            break;
                                        }
                                        string firmwareFile = string.Empty;
                                        if (fdlgFirmware.ShowDialog() != DialogResult.OK)
                                        {
                                            DisconnectDevice(device as Actuator);
                                            break;
                                        }
                                        firmwareFile = fdlgFirmware.FileName;
                                        if (MessageBox.Show(string.Format(CommonAppResources.UPLOAD_FIRMWARE_ON_ACTUATOR_WARNING, (device as Actuator).Name.Trim()), CommonAppResources.UPLOAD_FIRMWARE_TITLE, MessageBoxButtons.YesNo) == DialogResult.Yes)
                                        {
                                            // The firmware details are cached under the file's
                                            // base name before the upload starts.
                                            OpenFirmwareInBootLoaderMode(firmwareFile);
                                            UploadActuatorFirmware(device as Actuator, firmwareFile);
                                        }
                                        else
                                        {
                                            DisconnectDevice(device as Actuator);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(CommonAppResources.BOOTLOADER_MODE_ACCESS_DENIED, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        DisconnectDevice(device as Actuator);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (CommandFailedException ex)
            {
                // A failed device command is logged and shown, then swallowed. Other exceptions
                // are logged and rethrown, and the finally block releases _syncRoot either way.
                LogWriter.Write(ex);
                MessageBox.Show(ex.Message, Dorrero.InsightII.Resources.AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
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

        #endregion
    }
}
