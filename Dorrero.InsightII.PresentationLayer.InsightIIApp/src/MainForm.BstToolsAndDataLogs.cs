/*
 * Handles the menu and toolbar actions for a connected device and its files in the tree. These
 * actions save a device file to disk, format the device, delete all missions, load a custom
 * mission, read actuator configuration, install actuator definitions, upload a language file,
 * export a data log, and switch event-log views. Most handlers read shared form state, chiefly
 * `_currentlyConnectedBTDevice`, `modeTreeView.SelectedNode` and `_currActiveConfigHierarchy`.
 * They pass the work to `UIControllerSingleton` or a dialog form, then refresh the tree from the
 * device. Failures are either shown in a message box and swallowed, or logged with `LogWriter` and
 * rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Win32;
using System.IO.Compression;
using System.Xml.Schema;
using Dorrero.InsightII.PresentationLayer.InsightIIApp;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    public partial class MainForm : DevExpress.XtraEditors.XtraForm
    {
        #region Save To File Mode

        /// <summary>
        /// will save the config selected by the user in the selected BSTFileTypes format
        /// </summary>
        /// <param name="bstIdentifier">BSTConfigFileIdentifier</param>
        /// <param name="fileNode">TreeNode</param>
        private void SaveIQ2File(BSTConfigFileIdentifier bstIdentifier, TreeNode fileNode)
        {
            // Only an UnauthorizedAccessException is shown to the user and stops here; any other
            // exception is logged and rethrown with its original stack.
            try
            {
                // The trimmed node text is the suggested save name and is also the name shown in
                // the success message; the message uses the text before the character replacement
                // below.
                string bstFileName = fileNode.Text.Trim();

                StringBuilder bstFileNameBuilder = new StringBuilder(bstFileName);
                // For example, a node text "Cfg 01/02 10:30" is suggested as "Cfg 01-02 10-30".
                bstFileNameBuilder.Replace("/", "-");//SCADA 3.x does not accept this particular char in the file name
                bstFileNameBuilder.Replace(":", "-");//SCADA 3.x does not accept this particular char in the file name

                saveIQ1FileFromBTSTDialog.FileName = bstFileNameBuilder.ToString();

                //Get the required bst file from FileInfo.
                BSTFile bstFile = null;
                // The node's Name must hold the file's unique ID as a string; the first file whose
                // ID matches is used.
                foreach (BSTFile tempBstFile in bstIdentifier.FileInfo.BSTFiles)
                {
                    if (tempBstFile._uniqueFileID.ToString() == fileNode.Name)
                    {
                        bstFile = tempBstFile;
                        break;
                    }
                }

                // When no file matches, the method returns with no dialog and no message.
                if (bstFile == null)
                {
                    return;
                }

                // The filter depends on the file type; a file that is neither Config nor Log keeps
                // whatever filter the dialog last had.
                if (bstFile._bstFileType == Dorrero.InsightII.ConfigurationManager.BSTFileType.Config)
                {
                    saveIQ1FileFromBTSTDialog.Filter = "Configuration Files (*.ucf )| *.ucf";
                }
                else if (bstFile._bstFileType == Dorrero.InsightII.ConfigurationManager.BSTFileType.Log)
                {
                    saveIQ1FileFromBTSTDialog.Filter = "Datalog Files (*.dfg )| *.dfg";
                }

                // Cancelling the dialog ends the method with nothing saved and no message.
                if (saveIQ1FileFromBTSTDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string fileSaveMessage = String.Empty;

                    // The save runs only for a non-empty name, while the success message below is
                    // built and shown for every OK result.
                    if (saveIQ1FileFromBTSTDialog.FileName != String.Empty)
                    {

                        //Save that file to the path u get from the filedialog.
                        UIControllerSingleton.Instance.SaveAsConfiguration(saveIQ1FileFromBTSTDialog.FileName, bstIdentifier.FileInfo, bstFile, IQ2FormatterType.Unknown, this._tempRawFileConfig, IQ2FormatterType.Unknown);

                    }

                    // The default message quotes the chosen name with its extension, for example
                    // "'unit.ucf'".
                    fileSaveMessage = "'" + Path.GetFileName(saveIQ1FileFromBTSTDialog.FileName) + "'";
                    if (bstFile._bstFileType == Dorrero.InsightII.ConfigurationManager.BSTFileType.Log)
                    {
                        // For a log, the name without extension is passed to the format resource
                        // as both of its arguments, for example "unit" for "unit.dfg".
                        string tempFileName = Path.GetFileNameWithoutExtension(saveIQ1FileFromBTSTDialog.FileName);
                        fileSaveMessage = String.Format(CommonAppResources.IQ2_FILE_SAVED_AS, tempFileName, tempFileName);
                    }

                    //show information dialog to let user know that file has been saved successfully.
                    MessageBox.Show(String.Format(CommonAppResources.IQ2_FILE_SAVED_SUCCESSFULLY, bstFileName, fileSaveMessage), AppResources.INSIGHT_II, MessageBoxButtons.OK);
                }
            }
            #region Exceptions caught

            catch (UnauthorizedAccessException uEx)
            {
                // Access errors, such as writing to a protected folder, end in an error box and
                // the method returns normally.
                MessageBox.Show(uEx.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // Bare throw keeps the original stack trace after the error is logged.
                LogWriter.Write(ex);
                throw;
            }
            #endregion
        }
        #endregion

        #region FormatBSTToolStripMenuItem_Click
        /// <summary>
        /// Handles the Click event of the FormatBSTToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void FormatBSTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only an explicit Yes formats the device; No returns at once.
            DialogResult formatBSTDlgResult = MessageBox.Show(CommonAppResources.WARNING_FORMAT_BST_MSG, CommonAppResources.WARNING_FORMAT_BST_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (formatBSTDlgResult == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            else if (formatBSTDlgResult == System.Windows.Forms.DialogResult.Yes)
            {
                // A failed format is reported in a message box but not rethrown, so the refresh
                // below still runs.
                try
                {
                    UIControllerSingleton.DeviceManagement.FormatBST();
                }
                #region Exceptions caught
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, CommonAppResources.WARNING_FORMAT_BST_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                #endregion
                try
                {
                    // The refresh runs whether the format succeeded or failed, so the tree shows
                    // the device's present state; the as-cast passes null when the connected
                    // device is not a BST.
                    this.RefreshBSTConfigurations(this._currentlyConnectedBTDevice as BST);
                }
                finally
                {
                    // The finally brings the form forward even when the refresh throws, and that
                    // exception still propagates.
                    if (!this.Focused)
                    {
                        this.BringToFront();
                    }
                }
            }
        }
        #endregion

        #region DeleteAllMissionsToolStripMenuItem_Click

        /// <summary>
        /// Handles the Click event of the DeleteAllMissionsToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void DeleteAllMissionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only an explicit Yes deletes the missions; No returns at once.
            DialogResult deleteAllMissionsDlgResult = MessageBox.Show(CommonAppResources.WARNING_DELETE_ALL_MISSIONS_MSG, CommonAppResources.WARNING_DELETE_ALL_MISSIONS_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (deleteAllMissionsDlgResult == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            else if (deleteAllMissionsDlgResult == System.Windows.Forms.DialogResult.Yes)
            {
                // A failed delete is reported but not rethrown, so the missions are re-read below
                // either way.
                try
                {
                    UIControllerSingleton.DeviceManagement.DeleteAllMissions();

                }
                #region Exceptions caught
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, CommonAppResources.WARNING_DELETE_ALL_MISSIONS_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                #endregion
                try
                {
                    // Re-reading the missions also resets `_hasCustomMissionOnBST` through the out
                    // parameter, so the flag follows what is on the device now.
                    FetchOnlineBSTMissions(this._currentlyConnectedBTDevice as BST, out this._hasCustomMissionOnBST);
                }
                finally
                {
                    // Focus is restored in the finally even when fetching the missions throws.
                    if (!this.Focused)
                    {
                        this.BringToFront();
                    }
                }
            }
        }
        #endregion

        #region SaveAllToolStripMenuItem_Click

        /// <summary>
        /// Both context-menu handlers forward the same sender and arguments to
        /// NewConfigToolStripMenuItem_Click.
        /// </summary>
        private void newConfigContextMenu_Click_1(object sender, EventArgs e)
        {
            NewConfigToolStripMenuItem_Click(sender, e);
        }

        private void newConfigContextMenu_Click_2(object sender, EventArgs e)
        {
            NewConfigToolStripMenuItem_Click(sender, e);
        }
        #endregion

        #region LoadCustomMissionFileToolStripMenuItem_Click

        /// <summary>
        /// Handles the Click event of the LoadCustomMissionFileToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void loadCustomMissionFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu item and loadMissionFileToolStripMenuItem_Click share the same loading
            // routine.
            loadCustomMissionFile();
        }

        /// <summary>
        /// Loads the custom mission file.
        /// </summary>
        private void loadCustomMissionFile()
        {
            // When no missions are defined, the user gets a warning and nothing is loaded.
            if (DefinedMissions.Instance.Missions == null || DefinedMissions.Instance.Missions.Count == 0)
            {
                MessageBox.Show(AppResources.MISSIONS_NOT_SUPPORTED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // If the device already holds any mission operations, a warning is shown and no custom
            // mission is loaded.
            ReadOnlyCollection<MissionOperation> currentMissions = UIControllerSingleton.Instance.GetBSTMissionOperations();
            if (currentMissions.Count > 0)
            {
                MessageBox.Show(CommonAppResources.LOAD_CUSTOM_MISSION_DELETE_ALL_MISSIONS, CommonAppResources.LOAD_CUSTOM_MISSION_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Only defined operations of file type Mis count as custom missions.
            List<MissionOperation> customMissions = DefinedMissions.Instance.GetMissionOperations(BSTFileType.Mis);

            // The setup form opens only when there is exactly one custom mission; with zero or
            // with two or more, the method ends with no message.
            if (customMissions.Count == 0)
            {
                return;
            }
            else if (customMissions.Count == 1)
            {
                // The second constructor argument is false for this custom-mission setup.
                SetUpMissionForm customMissionSetupForm = new SetUpMissionForm(customMissions[0], false);
                if (customMissionSetupForm.ShowDialog() == DialogResult.OK)
                {
                    // After OK, the missions are re-read from the device so the tree and
                    // `_hasCustomMissionOnBST` include the new mission.
                    FetchOnlineBSTMissions(this._currentlyConnectedBTDevice as BST, out this._hasCustomMissionOnBST);
                }
            }
        }

        /// <summary>
        /// Loads the custom mission file.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void loadMissionFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            loadCustomMissionFile();
        }

        #endregion

        #region ReadConfigurationToolStripMenuItem_Click
        /// <summary>
        /// Handles the Click event of the ReadConfigurationToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ReadConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReadConfiguration();
        }

        /// <summary>
        /// Shared by the menu item and the toolbar button; it does nothing unless the connected
        /// device is an Actuator.
        /// </summary>
        private void ReadConfiguration()
        {
            if ((_currentlyConnectedBTDevice != null) && (_currentlyConnectedBTDevice is Actuator))
            {
                try
                {
                    // A fetch failure is logged and rethrown to the click handler.
                    FetchOnlineActuatorConfiguration(this._currentlyConnectedBTDevice as Actuator);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the tbReadConfiguration control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tbReadConfiguration_Click(object sender, EventArgs e)
        {
            ReadConfiguration();

        }
        #endregion

        #region InstallActuatorDevicesToolStripMenuItem_Click
        /// <summary>
        /// Handles the Click event of the InstallActuatorDevicesToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void installActuatorDevicesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Installing requires the administrator role; other users get an error box and no form
            // is shown.
            if (this.IsUserAdministrator())
            {
                InstallADF_Form installADFform = new InstallADF_Form();
                // The install form is shown modally, owned by this form.
                installADFform.ShowDialog(this);
            }
            else
            {
                MessageBox.Show(CommonAppResources.INSTALL_ADF_NEEDS_ADMIN_CREDENTIALS, CommonAppResources.INSTALL_ADF_FORM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Check if the current user has administrative rights.
        /// </summary>
        /// <returns>True if the current user is administrator; False otherwise.</returns>
        private bool IsUserAdministrator()
        {
            // Any exception from the identity lookup counts as "not an administrator", so the
            // caller shows the credentials error instead of failing.
            bool isAdmin;
            try
            {
                //get the currently logged in user
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(user);
                // With UAC, a process that is not elevated normally gets false here even for an
                // administrator account.
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                isAdmin = false;
            }
            catch (Exception)
            {
                isAdmin = false;
            }
            return isAdmin;
        }
        #endregion


        /// <summary>
        /// This assumes a node is selected; the tag must be a device node, an online actuator
        /// configuration node or a file node, or the click does nothing.
        /// </summary>
        private void UploadLanguageFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!((modeTreeView.SelectedNode.Tag is BTDeviceNodeIdentifier)
                || (modeTreeView.SelectedNode.Tag is OnlineActuatorConfigNodeIdentifier)
                || (modeTreeView.SelectedNode.Tag is BSTConfigFileIdentifier)))
            {
                return;
            }
            IAppNodeIdentifier tempAppIdentifier = null;
            string onlineActuatorName = string.Empty;

            // Only an online actuator configuration node supplies an actuator name; the other
            // allowed nodes fall back to the connected device.
            if (modeTreeView.SelectedNode.Tag is OnlineActuatorConfigNodeIdentifier)
            {
                tempAppIdentifier = modeTreeView.SelectedNode.Tag as OnlineActuatorConfigNodeIdentifier;
                onlineActuatorName = (tempAppIdentifier as OnlineActuatorConfigNodeIdentifier).OnlineActuator.Name;
            }

            //if the node exists in the connected BT's collection, update the connected node and return.
            // Other allowed nodes use the connected actuator, if any.
            Actuator currentActuator = (onlineActuatorName.Length > 0) ? (Actuator)this._availableBTDevices[onlineActuatorName] : this._currentlyConnectedBTDevice as Actuator;
            // currentActuator is null when no name was found and the connected device is not an
            // Actuator, and then nothing is uploaded.
            if (currentActuator == null)
            {
                return;
            }

            // The configuration is looked up by the actuator's serial number, so it must already
            // be open for this actuator.
            ConfigurationModel configurationModel = _currentlyOpenedOnlineActuatorConfigurations[currentActuator.SerialNo].ConfigurationModel;

            DeviceInfo deviceInfo = configurationModel.GetDeviceInfo();
            // The device reports its main and auxiliary language slot counts, and the dialog is
            // given them to offer the slot choices.
            UploadLanguageFile uploadLanguageFileForm = new UploadLanguageFile(deviceInfo.TotalMainLanguageSlots, deviceInfo.TotalAuxLanguageSlots);

            if (uploadLanguageFileForm.ShowDialog() == DialogResult.OK)
            {
                // The progress form performs the upload on the actuator's configuration client to
                // the chosen slot.
                UploadLanguageFileProgress form = new UploadLanguageFileProgress(configurationModel.ConfigurationClient, uploadLanguageFileForm.usLanguageSlot, uploadLanguageFileForm.FilePath, this);
                // The result handler is attached before StartOperation so that no result is raised
                // before anyone listens.
                form.OnAsyncResult += new EventHandler<AsyncOperationEventArgs>(UploadLanguageFile_OnAsyncResult);
                form.StartOperation();
                // This blocks the calling thread, with no timeout, until
                // `_languageFileUploadEvent` is signalled.
                _languageFileUploadEvent.WaitOne();
            }
        }

        /// <summary>
        /// RemoveFirmwareNode runs while the node is still in the tree, and only then is the node
        /// removed.
        /// </summary>
        private void removeFromListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode fileContainingNodeToRemove = modeTreeView.SelectedNode;
            RemoveFirmwareNode(fileContainingNodeToRemove);
            fileContainingNodeToRemove.Remove();
        }

        /// <summary>
        /// Export Log files to a specified directory in Online Mode.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void exportDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The outer catch shows access errors, and logs and rethrows any other error, for the
            // dialog and the path handling; export errors are handled by the inner catch.
            try
            {
                if (fldgExportConfig.ShowDialog() == DialogResult.OK)
                {
                    // The extension check is case-sensitive, so ".TXT" matches neither branch and
                    // ValueSeparator keeps its previous value.
                    if (String.Compare(Path.GetExtension(fldgExportConfig.FileName), ".txt", false) == 0)
                    {
                        // we are using below combination of delimiter for txt in order to make the columns of the txt more presentable
                        ExportCSV.ValueSeparator = "\t\t\t";
                    }
                    else if (String.Compare(Path.GetExtension(fldgExportConfig.FileName), ".csv", false) == 0)
                    {
                        // A comma separator gives standard comma-separated columns.
                        ExportCSV.ValueSeparator = ",";
                    }

                    // The path is rebuilt from its folder and name, for example "C:\Logs\evt.csv"
                    // gives the same "C:\Logs\evt.csv".
                    FileInfo fInfo = new FileInfo(fldgExportConfig.FileName);
                    string filePath = string.Format("{0}\\{1}", fInfo.DirectoryName, fInfo.Name);

                    try
                    {
                        // Only the first logger's fetched flag decides whether any download is
                        // tried; an empty collection throws here, and the inner catch reports it.
                        if (!_currActiveConfigHierarchy.ConfigurationModel.AssetDataLoggerCollection[0].AreDataLoggersFetched)
                        {
                            foreach (DataClient.AssetDataLoggerInfo datalogger in _currActiveConfigHierarchy.ConfigurationModel.AssetDataLoggerCollection)
                            {
                                // A logger is downloaded only when it is defined, not yet fetched,
                                // and the hierarchy has at least one data logger section.
                                if (datalogger.IsDataLoggerDefined && !datalogger.AreDataLoggersFetched)
                                {
                                    if (_currActiveConfigHierarchy.DataLoggerSections != null && _currActiveConfigHierarchy.DataLoggerSections.Count > 0)
                                    {
                                        DataLoggerDownloadForm dlgDataLogFetchDialog = new DataLoggerDownloadForm(datalogger, false, this);
                                        // The download form is started without ShowDialog, and the
                                        // export below follows the StartOperation call.
                                        dlgDataLogFetchDialog.StartOperation();
                                    }
                                }
                            }
                        }

                        // The selected node's tag must be a DataLoggerIdentifier; any other tag
                        // leaves dlAppIdentifier null, and the resulting exception is reported by
                        // the inner catch.
                        IAppNodeIdentifier nodeAppIdentifier = modeTreeView.SelectedNode.Tag as IAppNodeIdentifier;
                        DataLoggerIdentifier dlAppIdentifier = nodeAppIdentifier as DataLoggerIdentifier;

                        Control dataLogControl = GetDataLogControl(dlAppIdentifier.RootConfigNodeType, dlAppIdentifier.RootNodeID, dlAppIdentifier.DataLoggerSectionID, dlAppIdentifier.DataLoggerID);

                        // The selected log is written to filePath using the separator chosen
                        // above, and the success box follows only if no exception was thrown.
                        ExportCSV.ExportEventDataLogs(this._currActiveConfigHierarchy, filePath, dataLogControl);
                        MessageBox.Show(CommonAppResources.EXPORT_EVENTLOG_SUCCESS, CommonAppResources.EXPORT_EVENTLOG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    #region Exceptions caught

                    catch (Exception exDataLog)
                    {
                        // Export failures are shown with an Information icon and are not rethrown,
                        // so the outer handlers never see them.
                        MessageBox.Show(exDataLog.Message, CommonAppResources.EXPORT_EVENTLOG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    #endregion
                }
            }
            #region Exceptions caught
            catch (UnauthorizedAccessException uEx)
            {
                // Access errors end in an error box and the method returns normally.
                MessageBox.Show(uEx.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // Bare throw keeps the stack trace after logging.
                LogWriter.Write(ex);
                throw;
            }
            #endregion
        }

        /// <summary>
        /// To get the relevent DataLoggerControl required for exporting the respective data log .
        /// </summary>
        /// <param name="configNodeType"></param>
        /// <param name="RootNodeName"></param>
        /// <param name="DataLoggerSectionID"></param>
        /// <param name="DataLoggerID"></param>
        /// <returns></returns>
        private Control GetDataLogControl(ConfigurationType configNodeType, string RootNodeName, string DataLoggerSectionID, string DataLoggerID)
        {
            // The result stays null for any configuration type other than the three handled cases,
            // and also when the lookup throws.
            Control result = null;

            try
            {
                // The type decides which controller getter is used; all three getters take the
                // same node, section and logger IDs.
                switch (configNodeType)
                {
                    case ConfigurationType.BST:
                        result = UIControllerSingleton.Instance.GetBSTDataLogControl(RootNodeName, DataLoggerSectionID, DataLoggerID);
                        break;
                    case ConfigurationType.Offline:
                        result = UIControllerSingleton.Instance.GetOfflineDataLogControl(RootNodeName, DataLoggerSectionID, DataLoggerID);
                        break;
                    case ConfigurationType.OnlineActuator:
                        result = UIControllerSingleton.Instance.GetOnlineDataLogControl(RootNodeName, DataLoggerSectionID, DataLoggerID);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged and the error is swallowed, so callers
                // receive null.
                LogWriter.Write(LogWriter.Level.Error, ex.Message);
            }

            return result;
        }



        #region allSetEventsToolStripMenuItem_Click, onlyChangedEventsToolStripMenuItem_Click , pointsAroundMidToolStripMenuItem_Click , timeAroundMidToolStripMenuItem_Click

        /// <summary>
        /// Invoked when 'show all events' button menu item is clicked
        /// Sets the events to be displayed as all set events
        /// 
        /// </summary>
        private void allSetEventsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The two event-filter items work as a radio pair, so exactly one of them ends up
            // checked.
            onlyChangedEventsToolStripMenuItem.Checked = false;
            allSetEventsToolStripMenuItem.Checked = true;

            IAppNodeIdentifier nodeAppIdentifier = this.modeTreeView.SelectedNode.Tag as IAppNodeIdentifier;
            DataLoggerIdentifier dlAppIdentifier = nodeAppIdentifier as DataLoggerIdentifier;
            // Only the event log, whose DataLoggerID is "EVT_LOG", gets the filter; for other
            // selections only the check marks change.
            if (dlAppIdentifier != null && dlAppIdentifier.DataLoggerID == "EVT_LOG")
            {
                Control dataLogCntrl = GetDataLogControl(dlAppIdentifier.RootConfigNodeType, dlAppIdentifier.RootNodeID, dlAppIdentifier.DataLoggerSectionID, dlAppIdentifier.DataLoggerID);
                // Passes true, meaning all set events are listed.
                ExportCSV.SetListviewFilterMode(allSetEventsToolStripMenuItem.Checked, dataLogCntrl);
            }
        }

        /// <summary>
        /// Invoked when 'only changed events' button menu item is clicked
        /// Sets the events to be displayed as 'only changed events'    
        /// </summary>
        private void onlyChangedEventsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This clears the all-events item, so the pair keeps a single checked entry.
            onlyChangedEventsToolStripMenuItem.Checked = true;
            allSetEventsToolStripMenuItem.Checked = false;

            IAppNodeIdentifier nodeAppIdentifier = this.modeTreeView.SelectedNode.Tag as IAppNodeIdentifier;
            DataLoggerIdentifier dlAppIdentifier = nodeAppIdentifier as DataLoggerIdentifier;
            // Filtering applies only when the selected node is the "EVT_LOG" data logger.
            if (dlAppIdentifier != null && dlAppIdentifier.DataLoggerID == "EVT_LOG")
            {
                Control dataLogCntrl = GetDataLogControl(dlAppIdentifier.RootConfigNodeType, dlAppIdentifier.RootNodeID, dlAppIdentifier.DataLoggerSectionID, dlAppIdentifier.DataLoggerID);
                // Passes false, so only changed events are listed.
                ExportCSV.SetListviewFilterMode(allSetEventsToolStripMenuItem.Checked, dataLogCntrl);
            }
        }

        /// <summary>
        /// The two trace-view items work as a radio pair; this handler selects the
        /// points-around-middle mode.
        /// </summary>
        private void pointsAroundMidToolStripMenuItem_Click(object sender, EventArgs e)
        {
            timeAroundMidToolStripMenuItem.Checked = false;
            pointsAroundMidToolStripMenuItem.Checked = true;

            IAppNodeIdentifier nodeAppIdentifier = this.modeTreeView.SelectedNode.Tag as IAppNodeIdentifier;
            DataLoggerIdentifier dlAppIdentifier = nodeAppIdentifier as DataLoggerIdentifier;
            // The trace mode changes only for the "EVT_LOG" data logger; otherwise only the check
            // marks change.
            if (dlAppIdentifier != null && dlAppIdentifier.DataLoggerID == "EVT_LOG")
            {
                Control dataLogCntrl = GetDataLogControl(dlAppIdentifier.RootConfigNodeType, dlAppIdentifier.RootNodeID, dlAppIdentifier.DataLoggerSectionID, dlAppIdentifier.DataLoggerID);
                // Passes true for points mode, together with a fixed false third argument.
                ExportCSV.SetTraceviewMode(pointsAroundMidToolStripMenuItem.Checked, dataLogCntrl, false);
            }
        }

        /// <summary>
        /// Selects the time-around-middle mode of the same radio pair.
        /// </summary>
        private void timeAroundMidToolStripMenuItem_Click(object sender, EventArgs e)
        {
            timeAroundMidToolStripMenuItem.Checked = true;
            pointsAroundMidToolStripMenuItem.Checked = false;

            IAppNodeIdentifier nodeAppIdentifier = this.modeTreeView.SelectedNode.Tag as IAppNodeIdentifier;
            DataLoggerIdentifier dlAppIdentifier = nodeAppIdentifier as DataLoggerIdentifier;
            // As with the points handler, only the "EVT_LOG" logger is updated.
            if (dlAppIdentifier != null && dlAppIdentifier.DataLoggerID == "EVT_LOG")
            {
                Control dataLogCntrl = GetDataLogControl(dlAppIdentifier.RootConfigNodeType, dlAppIdentifier.RootNodeID, dlAppIdentifier.DataLoggerSectionID, dlAppIdentifier.DataLoggerID);
                // Passes false for time mode, with the same fixed false third argument.
                ExportCSV.SetTraceviewMode(pointsAroundMidToolStripMenuItem.Checked, dataLogCntrl, false);
            }
        }

        #endregion

        /// <summary>
        /// CreateTempFolder : creates a temp folder to extract the files from the inzip
        /// </summary>
        /// <returns></returns>
        private String CreateTempFolder()
        {
            // Specify a "temporary" directory
            string TEMPFOLDER = System.IO.Path.Combine(Path.GetTempPath(), "Dorrero Controls_" + System.DateTime.Now.ToString("ddMMyyhhmmssfff"));
            // If directory does not exist, create it. 
            if (!Directory.Exists(TEMPFOLDER))
            {
                // The folder is created only when it does not already exist; its name uses the
                // current time with 12-hour "hh", so 14:05 is written as "02" and "05".
                Directory.CreateDirectory(TEMPFOLDER);
            }
            // The path is returned whether the folder was just created or already existed.
            return TEMPFOLDER;
        }

        private void SaveIdfMap(String icfFile, String idfFile)
        {
            // Adds the mapping for a new config file, or replaces the mapped file for an existing
            // one, so each config file keeps a single entry.
            if (this._currentlyOpenedOfflineIDFConfigFiles.ContainsKey(icfFile))
            {
                this._currentlyOpenedOfflineIDFConfigFiles[icfFile] = idfFile;
            }
            else
            {
                this._currentlyOpenedOfflineIDFConfigFiles.Add(icfFile, idfFile);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose call (disposing is true); the
            // base class is called in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base XtraForm call releases the form's own window resources.
            base.Dispose(disposing);
        }

    }
}
