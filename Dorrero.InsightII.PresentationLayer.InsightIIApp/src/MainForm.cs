/*
 * Handles the tree-driven part of the main window: choosing a node in modeTreeView fills the
 * control panel with the matching configuration, data log, device or firmware view, and the remove
 * and disconnect methods take those views down again. Opened configurations are kept in
 * dictionaries keyed by offline root ID, by actuator serial number, and by BST name and then
 * mission ID, and the selection handler points _currActiveConfigHierarchy at one entry. The
 * actuator header in splitContainerProductInfo.Panel1 is rebuilt from that hierarchy on each
 * selection. The selection handler and the remove methods share _syncRoot, so removal cannot
 * overlap a selection. DisconnectDevice stops the subscription manager, disconnects, marks the
 * device offline and only then calls the matching remove method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;
using System.Threading;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using DevExpress.XtraEditors;
using Dorrero.InsightII.FirmwareManager;
using Dorrero.InsightII.SubscriptionManager;
using Dorrero.InsightII.UIBuilder;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Main Form for InsightII PC App
    /// </summary>
    public partial class MainForm : XtraForm
    {

        #region Events

        #region UI Events

        /// <summary>
        /// Event handler for Node Selection
        /// </summary>
        private void ModeTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The whole handler runs under _syncRoot so a tree selection cannot interleave with
            // the remove methods below, which take the same lock. The finally block calls
            // Monitor.Exit whenever the lock was taken, including on the early returns inside the switch.
            bool lockTaken = false;
            try
            {
                // Waits up to five seconds for _syncRoot. The body runs whether or not the lock
                // was obtained.
                System.Threading.Monitor.TryEnter(_syncRoot, 5000, ref lockTaken);
                TreeNode currentNode = e.Node;

                TreeNode selectedNode = (sender as TreeView).SelectedNode;
                // Clears the heading first; only AddHeading sets it again, so root and untagged
                // nodes show no heading.
                lblViewName.Text = string.Empty;

                // A null Tag also fails the IAppNodeIdentifier test below, so such a node ends up
                // in the else branch that removes the header and switches help to the application
                // help file.
                if (e.Node.Tag == null)
                {
                    EraseControlPanel();
                }

                if (e.Node.Tag is IAppNodeIdentifier)
                {
                    //Reset Flag when anything apart from Main Caption node is selected
                    _isAppHelpFileToBeLoaded = false;

                    IAppNodeIdentifier appNodeIdentifier = e.Node.Tag as IAppNodeIdentifier;

                    Control nodeControl = null;

                    // Erased before the switch so the previous view is gone even when a case
                    // produces no control, as with a disconnected actuator or an ADF entry.
                    EraseControlPanel();

                    switch (appNodeIdentifier.NodeType)
                    {
                        case AppNodeType.Configuration:
                            AddHeading(e.Node);
                            ConfigNodeIdentifier cfgNodeIdentifier = appNodeIdentifier as ConfigNodeIdentifier;
                            switch (cfgNodeIdentifier.RootConfigNodeType)
                            {
                                case ConfigurationType.Offline:

                                    // The dictionary indexer throws KeyNotFoundException if this
                                    // root ID is not opened; that reaches the general catch, which
                                    // logs and rethrows.
                                    _currActiveConfigHierarchy = _currentlyOpenedOfflineConfigFiles[cfgNodeIdentifier.RootNodeID];

                                    // The level is the node's depth below the offline head node
                                    // minus two. For example, with the head node at level 1 and
                                    // the selected node at level 4, the value is (NodeLevel)1.
                                    NodeLevel offlineNodeLevel = (NodeLevel)(e.Node.Level - _offlineActuatorHeadNode.Level - 2);
                                    nodeControl = UIControllerSingleton.Instance.GetOfflineConfigControl(cfgNodeIdentifier.RootNodeID, offlineNodeLevel, cfgNodeIdentifier.ConfigNodeID);

                                    // CurrentView is read after the controller call, so the login
                                    // level goes to whichever view the controller holds at that
                                    // point.
                                    if (UIControllerSingleton.Instance.CurrentView != null)
                                    {
                                        UIControllerSingleton.Instance.CurrentView.SetViewLoginLevel(GlobalConstants.CURRENT_USER_LOGIN_LEVEL);
                                    }

                                    // The header is removed and created again from the active
                                    // model, so it always describes the configuration just
                                    // selected.
                                    if (splitContainerProductInfo.Panel1.Controls.Contains(actuatorHeader))
                                    {
                                        splitContainerProductInfo.Panel1.Controls.Remove(actuatorHeader);
                                    }
                                    actuatorHeader = new UCActuatorHeaderControl(_currActiveConfigHierarchy.ConfigurationModel);
                                    splitContainerProductInfo.Panel1.Controls.Add(actuatorHeader);

                                    break;
                                case ConfigurationType.OnlineActuator:

                                    // For online actuators the root node ID is the serial number,
                                    // which is the key in both _availableActuators and the opened
                                    // online configurations.
                                    string currOnlnActuatorSerialNo = cfgNodeIdentifier.RootNodeID;

                                    // When this actuator's configuration is not opened, there is
                                    // nothing to show. Menus are refreshed here because the early
                                    // return skips the EnableDisableMenu call at the end, while
                                    // the finally block still releases the lock.
                                    if (!_currentlyOpenedOnlineActuatorConfigurations.ContainsKey(currOnlnActuatorSerialNo))
                                    {
                                        EnableDisableMenu(GlobalConstants.CURRENT_USER_LOGIN_LEVEL);
                                        if (splitContainerProductInfo.Panel1.Controls.Contains(actuatorHeader))
                                        {
                                            splitContainerProductInfo.Panel1.Controls.Remove(actuatorHeader);
                                        }
                                        return;
                                    }

                                    Actuator currentOnline = _availableActuators[currOnlnActuatorSerialNo];

                                    _currActiveConfigHierarchy = _currentlyOpenedOnlineActuatorConfigurations[currOnlnActuatorSerialNo];

                                    NodeLevel onlineNodeLevel = (NodeLevel)(e.Node.Level - _onlineActuatorHeadNode.Level - 2);
                                    nodeControl = UIControllerSingleton.Instance.GetOnlineConfigControl(cfgNodeIdentifier.RootNodeID, onlineNodeLevel, cfgNodeIdentifier.ConfigNodeID);

                                    if (UIControllerSingleton.Instance.CurrentView != null)
                                    {
                                        // A disconnected actuator's view is read-only and uses the
                                        // global login level. A connected one uses its last login
                                        // level, which must have a value, and is handed to the
                                        // subscription manager so live updates reach this view.
                                        UIControllerSingleton.Instance.CurrentView.IsViewReadOnly = !currentOnline.IsConnected;

                                        if (currentOnline.IsConnected)
                                        {
                                            UIControllerSingleton.Instance.CurrentView.SetViewLoginLevel(currentOnline.LastLoginLevel.Value);
                                            _subscripMngr.SetCurrentView(UIControllerSingleton.Instance.CurrentView);
                                        }
                                        else
                                        {
                                            UIControllerSingleton.Instance.CurrentView.SetViewLoginLevel(GlobalConstants.CURRENT_USER_LOGIN_LEVEL);
                                            if (splitContainerProductInfo.Panel1.Controls.Contains(actuatorHeader))
                                            {
                                                splitContainerProductInfo.Panel1.Controls.Remove(actuatorHeader);
                                            }
                                        }
                                    }

                                    // Whether or not the view was updated above, the header is
                                    // rebuilt from the actuator's configuration model.
                                    if (splitContainerProductInfo.Panel1.Controls.Contains(actuatorHeader))
                                    {
                                        splitContainerProductInfo.Panel1.Controls.Remove(actuatorHeader);
                                    }
                                    actuatorHeader = new UCActuatorHeaderControl(_currActiveConfigHierarchy.ConfigurationModel);
                                    splitContainerProductInfo.Panel1.Controls.Add(actuatorHeader);

                                    break;
                                case ConfigurationType.BST:

                                    if (cfgNodeIdentifier != null)
                                    {
                                        // Reset so that a mission with no stored hierarchy leaves
                                        // no header and no help information behind.
                                        _currActiveConfigHierarchy = null;
                                        // BST root IDs have the form "name~missionID". For
                                        // example, "Unit1~42" gives the name "Unit1" and mission
                                        // 42. Without a '~', IndexOf returns -1 and Substring
                                        // throws. A mission part that does not parse leaves 0.
                                        string currBSTName = cfgNodeIdentifier.RootNodeID.Substring(0, cfgNodeIdentifier.RootNodeID.IndexOf('~'));
                                        long currMissionID = 0;
                                        long.TryParse(cfgNodeIdentifier.RootNodeID.Substring(cfgNodeIdentifier.RootNodeID.IndexOf('~') + 1), out currMissionID);

                                        // The outer indexer requires the BST name to be opened. A
                                        // mission that is not listed ends the handler without
                                        // showing a control.
                                        if (!_currentlyOpenedBSTConfigurations[currBSTName].ContainsKey(currMissionID))
                                        {
                                            return;
                                        }

                                        // A listed mission may map to null. The node still gets a
                                        // control, but no header is added and no help path is set.
                                        if (_currentlyOpenedBSTConfigurations[currBSTName][currMissionID] != null)
                                        {
                                            _currActiveConfigHierarchy = _currentlyOpenedBSTConfigurations[currBSTName][currMissionID];
                                        }

                                        // BST nodes sit one level deeper than actuator nodes, so
                                        // three is subtracted. For example, with _bstRootNode at
                                        // level 0 and the node at level 4, the value is
                                        // (NodeLevel)1.
                                        NodeLevel bstNodeLevel = (NodeLevel)(e.Node.Level - _bstRootNode.Level - 3);
                                        nodeControl = UIControllerSingleton.Instance.GetBSTConfigControl(cfgNodeIdentifier.RootNodeID, bstNodeLevel, cfgNodeIdentifier.ConfigNodeID);
                                    }
                                    if (UIControllerSingleton.Instance.CurrentView != null)
                                    {
                                        // BST views are always read-only and use the global login
                                        // level, whatever the device state.
                                        UIControllerSingleton.Instance.CurrentView.SetViewLoginLevel(GlobalConstants.CURRENT_USER_LOGIN_LEVEL);
                                        UIControllerSingleton.Instance.CurrentView.IsViewReadOnly = true;
                                    }

                                    if (splitContainerProductInfo.Panel1.Controls.Contains(actuatorHeader))
                                    {
                                        splitContainerProductInfo.Panel1.Controls.Remove(actuatorHeader);
                                    }
                                    if (_currActiveConfigHierarchy != null)
                                    {
                                        actuatorHeader = new UCActuatorHeaderControl(_currActiveConfigHierarchy.ConfigurationModel);
                                        splitContainerProductInfo.Panel1.Controls.Add(actuatorHeader);
                                    }
                                    
                                    break;
                            }

                            // Help is switched to the device's help path and the view's HelpID
                            // only when both a view and an active hierarchy exist.
                            if (UIControllerSingleton.Instance.CurrentView != null && _currActiveConfigHierarchy != null)
                            {
                                SetHelpProviderInfo(_currActiveConfigHierarchy.ConfigurationModel.GetDeviceInfo().HelpPath, UIControllerSingleton.Instance.CurrentView.HelpID);
                            }
                        
                            break;
                        case AppNodeType.DataLoggerEntry:
                            AddHeading(e.Node);
                            DataLoggerIdentifier dataLogIdentifier = appNodeIdentifier as DataLoggerIdentifier;

                            string configFilePath = dataLogIdentifier.RootNodeID;

                            // Passed to the UI builder before the data log control is built, so
                            // the control is built for the current login level.
                            UIBuilderSingleton.Instance.CurrLoginLevel = this.CurrentLoginLevel;
                            
                            // Uses the same keys as the configuration case. None of these lookups
                            // is guarded, so a root that is not opened throws KeyNotFoundException
                            // into the general catch.
                            switch (dataLogIdentifier.RootConfigNodeType)
                            {
                                case ConfigurationType.Offline:
                                    _currActiveConfigHierarchy = _currentlyOpenedOfflineConfigFiles[dataLogIdentifier.RootNodeID];
                                    break;
                                case ConfigurationType.OnlineActuator:
                                    _currActiveConfigHierarchy = _currentlyOpenedOnlineActuatorConfigurations[dataLogIdentifier.RootNodeID];
                                    break;
                                case ConfigurationType.BST:
                                    string currBSTName = dataLogIdentifier.RootNodeID.Substring(0, dataLogIdentifier.RootNodeID.IndexOf('~'));
                                    long currMissionID = 0;
                                    long.TryParse(dataLogIdentifier.RootNodeID.Substring(dataLogIdentifier.RootNodeID.IndexOf('~') + 1), out currMissionID);

                                    _currActiveConfigHierarchy = _currentlyOpenedBSTConfigurations[currBSTName][currMissionID];

                                    break;
                            }

                            if (splitContainerProductInfo.Panel1.Controls.Contains(actuatorHeader))
                            {
                                splitContainerProductInfo.Panel1.Controls.Remove(actuatorHeader);
                            }
                            if (_currActiveConfigHierarchy != null)
                            {
                                actuatorHeader = new UCActuatorHeaderControl(_currActiveConfigHierarchy.ConfigurationModel);
                                splitContainerProductInfo.Panel1.Controls.Add(actuatorHeader);
                            }

                            // Carries the root ID, section ID, logger ID and configuration type,
                            // which identify the log for the background fetch.
                            DataLogControlFetchArgs args = new DataLogControlFetchArgs(dataLogIdentifier.RootNodeID,
                                                dataLogIdentifier.DataLoggerSectionID, dataLogIdentifier.DataLoggerID, dataLogIdentifier.RootConfigNodeType);

                            // The data log control is built in the background. nodeControl stays null for
                            // this node type, so the panel and context menu are filled in
                            // DataLoggerBackgroundWorkerForm_OnAsyncResult instead of below.
                            DataLogControlFetchForm dataLogControlForm = new DataLogControlFetchForm(args, this);
                            // The handler is attached before StartOperation so that the result is
                            // received even if the operation completes at once.
                            dataLogControlForm.OnAsyncResult += new EventHandler<AsyncOperationEventArgs>(DataLoggerBackgroundWorkerForm_OnAsyncResult);
                            dataLogControlForm.StartOperation();

                            break;

                        case AppNodeType.BTDevice:
                            AddHeading(e.Node);
                            BTDeviceNodeIdentifier btDevNodeIdentifier = appNodeIdentifier as BTDeviceNodeIdentifier;
                            // Actuator and BST devices are shown differently. Other device types
                            // produce no control.
                            if (btDevNodeIdentifier.Device is Actuator)
                            {
                                Actuator onlineActuator = btDevNodeIdentifier.Device as Actuator;
                                // A disconnected actuator shows nothing: nodeControl stays null and the
                                // panel remains erased.
                                if (onlineActuator.IsConnected)
                                {
                                    // Uses the same depth rule as the online configuration case,
                                    // relative to the online head node.
                                    NodeLevel level = (NodeLevel)(e.Node.Level - _onlineActuatorHeadNode.Level - 2);
                                    _currActiveConfigHierarchy = _currentlyOpenedOnlineActuatorConfigurations[onlineActuator.SerialNo];
                                    nodeControl = UIControllerSingleton.Instance.GetOnlineConfigControl(onlineActuator.SerialNo, level, onlineActuator.SerialNo);
                                    if (onlineActuator.IsConnected)
                                    {
                                        _subscripMngr.SetCurrentView(UIControllerSingleton.Instance.CurrentView);
                                    }
                                }
                            }
                            else if (btDevNodeIdentifier.Device is BST)
                            {
                                // The BST header shows only the device name, because no
                                // configuration model is involved. It is added back, together with
                                // the details control, only while the BST is connected.
                                if (splitContainerProductInfo.Panel1.Controls.Contains(actuatorHeader))
                                {
                                    splitContainerProductInfo.Panel1.Controls.Remove(actuatorHeader);
                                }
                                BST currentBST = btDevNodeIdentifier.Device as BST;
                                if (currentBST.IsConnected)
                                {
                                    actuatorHeader = new UCActuatorHeaderControl(currentBST.DeviceInfo.DeviceName);
                                    splitContainerProductInfo.Panel1.Controls.Add(actuatorHeader);
                                    nodeControl = new OnlineBTSTDetailsControl();
                                }
                            }
                            
                            break;
                        case AppNodeType.Firmware:
                            AddHeading(e.Node);
                            FirmwareNodeIdentifier fwIdentifier = appNodeIdentifier as FirmwareNodeIdentifier;
                            FirmwareDetailsControl form = new FirmwareDetailsControl(fwIdentifier.FWDetails);
                            nodeControl = form;
                            // Cleared because firmware details belong to no configuration, so the
                            // help step above does not apply to this node.
                            _currActiveConfigHierarchy = null;
                            break;
                        case AppNodeType.ADFEntry:
                            // ADF entries show no control. Only the header is removed.
                            if (splitContainerProductInfo.Panel1.Controls.Contains(actuatorHeader))
                            {
                                splitContainerProductInfo.Panel1.Controls.Remove(actuatorHeader);
                            }

                            break;
                        default: break;
                    }

                    if (nodeControl != null)
                    {
                        // The context menu is assigned only once, on the first selection of a
                        // node. Event log and error event log entries get the export menu, and
                        // every other node gets the print menu.
                        if (nodeControl != null && e.Node.ContextMenuStrip == null)
                        {
                            if (appNodeIdentifier.NodeType == AppNodeType.DataLoggerEntry)
                            {
                                if ((appNodeIdentifier as DataLoggerIdentifier).DataLoggerID == "EVT_LOG" ||
                                    (appNodeIdentifier as DataLoggerIdentifier).DataLoggerID == "ERR_EVT_LOG")
                                {
                                    e.Node.ContextMenuStrip = eventLogExport;
                                }
                                else
                                {
                                    e.Node.ContextMenuStrip = configPrintMenu;
                                }
                            }
                            else
                            {
                                e.Node.ContextMenuStrip = configPrintMenu;
                            }
                        }

                        AddToControlPanel(nodeControl);
                    }


                }
                else
                {
                    // Reached for nodes with no IAppNodeIdentifier tag, such as the main caption
                    // node.
                    if (splitContainerProductInfo.Panel1.Controls.Contains(actuatorHeader))
                    {
                        splitContainerProductInfo.Panel1.Controls.Remove(actuatorHeader);
                    }

                    // Set here and cleared whenever an application node is selected, so the flag
                    // tracks whether the application help file is the one shown.
                    _isAppHelpFileToBeLoaded = true;

                    SetHelpProviderInfo(GetAppHelpFileName(), string.Empty);
                }

                // Refreshes menus after every selection that does not return early.
                EnableDisableMenu(GlobalConstants.CURRENT_USER_LOGIN_LEVEL);
            }
            catch (DataLogProviderCreationFailedException ex)
            {
                // Failures to create a data log provider, plot, actuator type, configuration
                // provider or configuration header are shown to the user and swallowed, so the
                // form keeps running.
                MessageBox.Show(ex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (DataLogPlotNotPossibleException ex)
            {
                MessageBox.Show(ex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (UnknownActuatorTypeException ex)
            {
                MessageBox.Show(ex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (ConfigProviderCreationFailedException ex)
            {
                MessageBox.Show(ex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (ConfigHeaderCreationFailedException)
            {
                MessageBox.Show(CommonAppResources.CONFIG_CREATION_FAILED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // Any other exception is logged and rethrown with throw;, which keeps the original
                // stack trace.
                LogWriter.Write(ex);
                throw;
            }
            finally
            {
                // Exit is called only when TryEnter obtained the lock; calling Monitor.Exit
                // without owning it throws SynchronizationLockException.
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(_syncRoot);
                }
            }
        }

        /// <summary>
        /// Sets the heading to the node's trimmed text, but only for the five identifier types
        /// listed. For example, "  Motor A " becomes "Motor A". Other tags leave the label as it
        /// was.
        /// </summary>
        private void AddHeading(TreeNode node)
        {
            //ACF File, IDF Node
            if (node.Tag is ConfigNodeIdentifier || node.Tag is DataLoggerIdentifier || node.Tag is FirmwareNodeIdentifier || node.Tag is ADFEntryIdentifier || node.Tag is BTDeviceNodeIdentifier)
            {
                lblViewName.Text = string.Format("{0}", node.Text.Trim());
            }
        }

        /// <summary>
        /// Runs when the background data log fetch finishes and replaces the panel contents with
        /// the resulting control. It works on whatever node is selected in modeTreeView at that
        /// moment.
        /// </summary>
        void DataLoggerBackgroundWorkerForm_OnAsyncResult(object sender, AsyncOperationEventArgs e)
        {
            try
            {
                EraseControlPanel();
                // A null result leaves the panel empty after the erase above.
                if (e.Result != null)
                {
                    Control control = e.Result as Control;
                    AddToControlPanel(control);

                    string dataLoggerID = string.Empty;
                    IAppNodeIdentifier appNodeIdentifier = modeTreeView.SelectedNode.Tag as IAppNodeIdentifier;
                    if (appNodeIdentifier is DataLoggerIdentifier)
                    {
                        dataLoggerID = (appNodeIdentifier as DataLoggerIdentifier).DataLoggerID;
                    }

                    //Add export contextmenustrip for event log and error log
                    if (dataLoggerID == "EVT_LOG" || dataLoggerID == "ERR_EVT_LOG")
                    {
                        // The new control takes the filter and trace settings from the current
                        // check states of the export menu items, so it matches what the menu
                        // shows.
                        ExportCSV.SetListviewFilterMode(allSetEventsToolStripMenuItem.Checked, control);
                        ExportCSV.SetTraceviewMode(pointsAroundMidToolStripMenuItem.Checked, control, true);
                        modeTreeView.SelectedNode.ContextMenuStrip = eventLogExport;
                    }
                    else
                    {
                        modeTreeView.SelectedNode.ContextMenuStrip = configPrintMenu;
                    }
                }
            }
            finally
            {
                // refocus the form within the UI thread
                if (!this.Focused) 
                    this.BringToFront();
            }

        }

        #endregion UI Events

        #region Menu Controller Events

        /// <summary>
        /// rootNode is not used; the hierarchy is found from nodeIdentifier (for BST nodes by the
        /// BST name and mission time of its root node ID, "name~missionTime").
        /// </summary>
        private void SaveConfigurationToFile(string rootNode, IAppNodeIdentifier nodeIdentifier)
        {
            try
            {
                // Starts as null; the Offline and OnlineActuator cases always set it through an
                // indexer that throws if the key is missing.
                ConfigurationHierarchy currActiveConfigHierarchy = null;
                ConfigNodeIdentifier cfgNodeIdentifier = nodeIdentifier as ConfigNodeIdentifier;
                // nodeIdentifier must be a ConfigNodeIdentifier. Otherwise the as cast yields
                // null, and this line throws NullReferenceException, which is logged and rethrown.
                switch (cfgNodeIdentifier.RootConfigNodeType)
                {
                    case ConfigurationType.Offline:
                        currActiveConfigHierarchy = _currentlyOpenedOfflineConfigFiles[cfgNodeIdentifier.RootNodeID];
                        break;
                    case ConfigurationType.OnlineActuator:
                        currActiveConfigHierarchy = _currentlyOpenedOnlineActuatorConfigurations[cfgNodeIdentifier.RootNodeID];
                        break;
                    case ConfigurationType.BST:
                        // For example, "Unit1~42" splits into "Unit1" and "42". long.Parse throws
                        // FormatException on a mission part that is not numeric.
                        string[] bstFileKey = cfgNodeIdentifier.RootNodeID.Split('~');
                        currActiveConfigHierarchy = _currentlyOpenedBSTConfigurations[bstFileKey[0]][long.Parse(bstFileKey[1])];
                        if (currActiveConfigHierarchy == null)
                        {
                            // IQ2 files hold no configuration; retrieving one saves it.
                            MessageBox.Show(CommonAppResources.NO_CONFIG_SELECTED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        break;
                }

                // Nothing is saved if the dialog is cancelled.
                if (fldlgSaveToACF.ShowDialog() == DialogResult.OK)
                {
                    UIControllerSingleton.Instance.SaveAsConfiguration(fldlgSaveToACF.FileName, currActiveConfigHierarchy);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Access errors such as a write-protected target are shown to the user and
                // swallowed.
                MessageBox.Show(ex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        private void RemoveOfflineConfiguration(string offConfigRootNode, string actuatorType)
        {
            try
            {
                // Takes the lock shared with the selection handler, so a selection cannot read the
                // offline dictionaries while they are changing.
                System.Threading.Monitor.Enter(_syncRoot);
                // The current view is reset before its configuration is removed from the
                // dictionaries and the controller.
                UIControllerSingleton.Instance.ResetCurrentView();
                modeTreeView.SuspendLayout();
                modeTreeView.ResumeLayout();

                // Both offline dictionaries are keyed by the same root ID. Dictionary.Remove
                // returns false rather than throwing when the key is absent.
                _currentlyOpenedOfflineConfigFiles.Remove(offConfigRootNode);
                _currentlyOpenedOfflineIDFConfigFiles.Remove(offConfigRootNode);

                // Asks the controller to drop what it holds for this offline root.
                UIControllerSingleton.Instance.ClearOfflineConfigurations(offConfigRootNode);
                // Cleared together with the panel so that nothing left on screen refers to the
                // removed configuration.
                _currActiveConfigHierarchy = null;
                EraseControlPanel();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
            finally
            {
                System.Threading.Monitor.Exit(_syncRoot); 
            }
        }

        private void RemoveActuatorConfiguration(Actuator onlineActuator)
        {
            try
            {
                // Same lock as the selection handler.
                System.Threading.Monitor.Enter(_syncRoot);
                UIControllerSingleton.Instance.ResetCurrentView();
                EraseControlPanel();
                
                // The serial number node is found under the actuator type node. The string indexer
                // of TreeNodeCollection returns null for a missing key, so a missing type node
                // makes this line throw, while a missing serial node is handled by the check
                // below.
                TreeNode actSrialNoNode = _onlineActuatorHeadNode.Nodes[onlineActuator.ActuatorType].Nodes[onlineActuator.SerialNo];
                
                if (actSrialNoNode != null)
                {
                    // Only the child configuration nodes are removed; the serial number node stays
                    // in the tree and is shown in bold.
                    actSrialNoNode.Nodes.Clear();

                    Font currFont = actSrialNoNode.NodeFont;
                    Font updatedFont = new Font(currFont, FontStyle.Bold);
                    actSrialNoNode.NodeFont = updatedFont;
                    actSrialNoNode.Text = actSrialNoNode.Text;
                }
                // Drops the opened configuration and the controller's data for this serial number.
                _currentlyOpenedOnlineActuatorConfigurations.Remove(onlineActuator.SerialNo);
                
                UIControllerSingleton.Instance.ClearOnlineConfigurations(onlineActuator.SerialNo);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
            finally
            {
                System.Threading.Monitor.Exit(_syncRoot); 
            }
        }

        private void RemoveBSTConfiguration(BST onlineBST)
        {
            try
            {
                System.Threading.Monitor.Enter(_syncRoot); 
                
                //Remove only if not connected
                if (!onlineBST.IsConnected)
                {
                    EraseControlPanel();
                    modeTreeView.SuspendLayout();

                    // With no node for this BST there is nothing to clear. The early return still
                    // passes through the finally block.
                    if (_bstRootNode.Nodes[onlineBST.Name] == null)
                    {
                        return;
                    }

                    // ToList takes a snapshot, because mission title nodes are removed from this
                    // same collection inside the loop.
                    foreach (TreeNode currBSTConfigNode in _bstRootNode.Nodes[onlineBST.Name].Nodes.Cast<TreeNode>().ToList())
                    {
                        currBSTConfigNode.Nodes.Clear();
                        // Mission title nodes are removed completely. Other nodes are kept with
                        // their children cleared.
                        if (currBSTConfigNode.Name == CommonAppResources.MISSION_TITLE)
                        {
                            currBSTConfigNode.Remove();
                        }
                        // Tagged nodes identify a BST configuration file, and the controller
                        // clears its data for that root ID.
                        if (currBSTConfigNode.Tag != null)
                        {
                            BSTConfigFileIdentifier currBSTConfigIdentifier = currBSTConfigNode.Tag as BSTConfigFileIdentifier;
                            //Clear UIController local list

                            UIControllerSingleton.Instance.ClearBSTConfigurations(currBSTConfigIdentifier.RootNodeID);
                        }
                    }

                    // During drag and drop, every opened BST entry is copied to
                    // _oldOpenedBSTConfigurations before this BST is removed. Dictionary.Add
                    // throws ArgumentException if a name is already present there.
                    if (_isBSTDragDrop)
                    {
                        foreach (KeyValuePair<string, Dictionary<long, ConfigurationHierarchy>> item in _currentlyOpenedBSTConfigurations)
                        {
                            _oldOpenedBSTConfigurations.Add(item.Key, item.Value);
                        }
                    }
                    _currentlyOpenedBSTConfigurations.Remove(onlineBST.Name);

                    modeTreeView.ResumeLayout();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
            finally
            {
                System.Threading.Monitor.Exit(_syncRoot); 
            }

        }

        private void RefreshBSTConfigurations(BST onlineBST)
        {

            // Runs without taking _syncRoot. It repeats the node clearing of
            // RemoveBSTConfiguration for onlineBST and then reloads the files of the currently
            // connected device.
            EraseControlPanel();
            modeTreeView.SuspendLayout();

            if (_bstRootNode.Nodes[onlineBST.Name] == null)
            {
                return;
            }

            foreach (TreeNode currBSTConfigNode in _bstRootNode.Nodes[onlineBST.Name].Nodes.Cast<TreeNode>().ToList())
            {
                currBSTConfigNode.Nodes.Clear();
                if (currBSTConfigNode.Name == CommonAppResources.MISSION_TITLE)
                {
                    currBSTConfigNode.Remove();
                }
                if (currBSTConfigNode.Tag != null)
                {
                    BSTConfigFileIdentifier currBSTConfigIdentifier = currBSTConfigNode.Tag as BSTConfigFileIdentifier;
                    //Clear UIController local list

                    UIControllerSingleton.Instance.ClearBSTConfigurations(currBSTConfigIdentifier.RootNodeID);
                }
            }

            if (_isBSTDragDrop)
            {
                foreach (KeyValuePair<string, Dictionary<long, ConfigurationHierarchy>> item in _currentlyOpenedBSTConfigurations)
                {
                    _oldOpenedBSTConfigurations.Add(item.Key, item.Value);
                }

            }
            _currentlyOpenedBSTConfigurations.Remove(onlineBST.Name);

            modeTreeView.ResumeLayout();

            // RemoveBSTConfiguration takes the lock and acts only if the connected device reports
            // it is not connected.
            RemoveBSTConfiguration(_currentlyConnectedBTDevice as BST);


            // Any leftover entry under the connected device's name is dropped before
            // FetchOnlineBSTFiles loads the files again. _currentlyConnectedBTDevice must be
            // non-null here.
            if (_currentlyOpenedBSTConfigurations.ContainsKey(_currentlyConnectedBTDevice.Name))
            {
                _currentlyOpenedBSTConfigurations.Remove(_currentlyConnectedBTDevice.Name);
            }
            FetchOnlineBSTFiles(_currentlyConnectedBTDevice as BST);
        }

        private bool DisconnectDevice(BlueToothDevice btDevice)
        {
            try
            {
                // The subscription manager is stopped first, so it is no longer running when the
                // device is disconnected.
                if (!_subscripMngr.IsStopped())
                {
                    _subscripMngr.Stop();
                }
                // The device is disconnected by name. The result drives everything below.
                bool isDisconnected = UIControllerSingleton.DeviceManagement.DisconnectDevice(btDevice.Name);

                // IsConnected mirrors the result: a successful disconnect sets it to false, and a
                // failed one sets it to true.
                btDevice.IsConnected = !isDisconnected;
                if (isDisconnected)
                {

                    _currentlyConnectedBTDevice = null;
                    EnableDisableMenu(GlobalConstants.CURRENT_USER_LOGIN_LEVEL);
                    // Status bar item 0 shows the offline text, and item 1 is cleared.
                    statusBar.Items[0].Text = CommonAppResources.STATUS_OFFLINE;
                    statusBar.Items[0].ToolTipText = CommonAppResources.STATUS_OFFLINE;

                    statusBar.Items[1].Text = string.Empty;
                    statusBar.Items[1].ToolTipText = string.Empty;

                    _currentlyConnectedBTDevice = null;
                    // IsConnected is already false at this point, so the not-connected check in
                    // RemoveBSTConfiguration passes. _isBSTDragDrop is reset only after that call,
                    // so the call still sees the earlier value.
                    switch (btDevice.DeviceType)
                    {
                        case BTDeviceType.BST:
                            RemoveBSTConfiguration(btDevice as BST);
                            _currActiveConfigHierarchy = null;
                            
                            
                            _isBSTDragDrop = false;
                            break;
                        case BTDeviceType.Actuator:
                            RemoveActuatorConfiguration(btDevice as Actuator);
                            _currActiveConfigHierarchy = null;
                            break;
                    }

                    // After the device-specific removal, the view is reset and both panels are
                    // cleared, including the actuator header in Panel1.
                    UIControllerSingleton.Instance.ResetCurrentView();
                    EraseControlPanel();

                    splitContainerProductInfo.Panel1.Controls.Clear();

                }
                // The heading is refreshed for the selected node whether or not the disconnect
                // succeeded, and the caller gets the disconnect result.
                AddHeading(modeTreeView.SelectedNode);
                return isDisconnected;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and rethrown to the caller.
                LogWriter.Write(ex);
                throw;
            }
        }
        #endregion Menu Controller Events
        #endregion Events

    }
}
