/*
 * Handles the main form's firmware and configuration uploads, BST file deletion, unit switching,
 * dropped files and F1 help. A firmware upload starts from a firmware node in the tree. It narrows
 * the discovered devices to those the firmware file fits, lets the user pick one and connects to
 * it unless it is already connected. It then sends the file down the actuator path or the BST
 * path. Both paths require a Service or Dorrero user level, stop the subscription manager before
 * FirmwareUploadProgress runs, and disconnect afterwards. Configuration uploads share caches keyed
 * by actuator serial number and refetch the online configuration once the upload is done.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Media;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.XtraTab;
using DevExpress.Utils.Controls;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid;
using DevExpress.Skins;
using DevExpress.XtraPrinting;

using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using Dorrero.InsightII.SubscriptionManager;
using Dorrero.InsightII.FirmwareManager;
using Dorrero.Resources;
using System.Globalization;

using Dorrero.InsightII.Resources;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    public partial class MainForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// The device the form is connected to. A null value, or a name that differs from the
        /// device the user chose, makes the firmware handler connect first. The upload branches
        /// then read this field, not the device they looked up.
        /// </summary>
        private BlueToothDevice _currentlyConnectedBTDevice;
        /// <summary>
        /// Used to check if the BST has custom missions
        /// </summary>
        private bool _hasCustomMissionOnBST;
        /// <summary>
        /// Checked and stopped, if running, before every firmware transfer starts; nothing in these
        /// methods restarts it.
        /// </summary>
        private Dorrero.InsightII.SubscriptionManager.SubscriptionMngr _subscripMngr;
        /// <summary>
        /// Passed both to the online data model fetch and to the actuator FirmwareUploadProgress,
        /// so both see the same boot loader state.
        /// </summary>
        private bool _isInBootLoaderMode;
        /// <summary>
        /// Provides instant help window when user hits F1
        /// </summary>
        private System.Windows.Forms.HelpProvider appHelpProvider;
        /// <summary>
        /// The Tag of the selected node decides what a handler does: FirmwareNodeIdentifier enables
        /// the firmware upload and BSTConfigFileIdentifier enables deletion.
        /// </summary>
        private System.Windows.Forms.TreeView modeTreeView;

        /// <summary>
        /// Discovered devices, keyed by the same name string the device selection dialog returns,
        /// so that name can be looked up here directly.
        /// </summary>
        private Dictionary<string, BlueToothDevice> _availableBTDevices;
        /// <summary>
        /// Opened offline configurations, keyed by the string UploadConfigurationOnActuator
        /// receives as OfflineConfiguration; a key that is not present makes that method do
        /// nothing.
        /// </summary>
        private Dictionary<string, ConfigurationHierarchy> _currentlyOpenedOfflineConfigFiles;
        /// <summary>
        /// Cached online data models per actuator serial number; the first model stored for a
        /// serial is kept and later fetches do not replace it.
        /// </summary>
        private Dictionary<string, DataModel> _currentlyOpenedOnlineActuatorDataModels;
        /// <summary>
        /// Online actuator configurations per serial number. The upload methods read an entry right
        /// after FetchOnlineActuatorConfiguration, so a missing serial ends in
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, ConfigurationHierarchy> _currentlyOpenedOnlineActuatorConfigurations;
        /// <summary>
        /// Stores the opened file Timestamp as The Key and the Old Configuration as The Value
        /// </summary>
        private Dictionary<string, Dictionary<long, ConfigurationHierarchy>> _oldOpenedBSTConfigurations;

        /// <summary>
        /// Runs only when the selected node carries a FirmwareNodeIdentifier. It builds the list of
        /// DeviceInfo for every discovered device and lets FirmwareManager filter it by the
        /// firmware file. Once the user picks a device, the existing connection is reused when
        /// names match, or a new one is made. The upload is then dispatched by device type. Any
        /// exception is logged and rethrown.
        /// </summary>
        private void UploadFirmwareContextMenu_Click(object sender, EventArgs e)
        {
            // With no selection there is no firmware file to upload.
            if (modeTreeView.SelectedNode == null)
            {
                return;
            }
            TreeNode fwTreeNode = modeTreeView.SelectedNode;
            if (fwTreeNode.Tag is FirmwareNodeIdentifier)
            {
                if (_availableBTDevices != null && _availableBTDevices.Count > 0)
                {
                    FirmwareNodeIdentifier fwTreeNodeIdentifier = fwTreeNode.Tag as FirmwareNodeIdentifier;
                    string chosenDevice = string.Empty;
                    //get the list of compatible device from the selected firmware file
                    List<Dorrero.InsightII.CommunicationManager.Bluetooth.BluetoothDeviceInfo> comparisonDevices = new List<Dorrero.InsightII.CommunicationManager.Bluetooth.BluetoothDeviceInfo>();
                    // FirmwareManager compares these DeviceInfo values against the firmware file,
                    // so every discovered device is a candidate before filtering.
                    foreach (var d in _availableBTDevices.Values)
                    {
                        comparisonDevices.Add(d.DeviceInfo);
                    }
                    var compatibleDevices = Dorrero.InsightII.FirmwareManager.FirmwareManager.Instance.GetDeviceListToUploadFirmware(fwTreeNodeIdentifier.FWDetails.Filename, comparisonDevices);

                    // The dialog offers only the devices FirmwareManager reported as compatible
                    // with the selected file.
                    SelectBluetoothDeviceForm selectDevice = new SelectBluetoothDeviceForm(compatibleDevices);
                    if (selectDevice.ShowDialog() == DialogResult.OK)
                    {
                        chosenDevice = selectDevice.SelectedDevice;
                        // An OK result with an empty name means nothing was chosen, and the
                        // handler quietly ends.
                        if (chosenDevice != string.Empty)
                        {
                            try
                            {
                                // The comparison ignores case, so a connected "Unit1" and a chosen
                                // "UNIT1" count as the same device and no reconnect happens.
                                if (_currentlyConnectedBTDevice == null || String.Compare(_currentlyConnectedBTDevice.Name, chosenDevice, true) != 0)
                                {
                                    BlueToothDevice btDevice = null;
                                    // A chosen name that is not among the discovered devices ends
                                    // the handler without a message.
                                    if (_availableBTDevices.ContainsKey(chosenDevice))
                                    {
                                        btDevice = _availableBTDevices[chosenDevice];
                                    }
                                    else
                                    {
                                        return;
                                    }
                                    // A failed connection stops the upload. On success the code
                                    // below acts on whatever _currentlyConnectedBTDevice holds,
                                    // not on btDevice.
                                    if (!ConnectDevice(btDevice))
                                    {
                                        return;
                                    }
                                }
                                // Only Actuator and BST have an upload path; any other device type
                                // leaves this block without doing anything.
                                if (_currentlyConnectedBTDevice is Actuator)
                                {
                                    UploadActuatorFirmware(_currentlyConnectedBTDevice as Actuator, fwTreeNodeIdentifier.FWDetails.Filename);
                                }
                                else if (_currentlyConnectedBTDevice is BST)
                                {
                                    UploadBSTFirmware(_currentlyConnectedBTDevice as BST, fwTreeNodeIdentifier.FWDetails.Filename);
                                }
                            }
                            catch (Exception exc)
                            {
                                // Logged here and rethrown with "throw;" so the original stack
                                // trace reaches the caller.
                                Dorrero.InsightII.Utilities.LogWriter.Write(exc);
                                throw;
                            }
                        }
                    }
                }
                else
                {
                    // Reached only for firmware nodes when no device has been discovered; any
                    // other node tag ends the handler silently.
                    MessageBox.Show(CommonAppResources.NO_DEVICE_AVAILABLE_UPLOAD, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Fetches the online data model from UIControllerSingleton on every call, passing the boot
        /// loader flag. It stores the model under the actuator's serial number only when no entry
        /// exists yet. On a repeat call the fetched model is dropped and the cached one stays in
        /// use.
        /// </summary>
        private void GetOnlineActuatorDataModel(Actuator onlineActuator)
        {
            DataModel onlineModel = UIControllerSingleton.Instance.GetOnlineActuatorDataModel(_isInBootLoaderMode);
            if (!_currentlyOpenedOnlineActuatorDataModels.ContainsKey(onlineActuator.SerialNo))
            {
                _currentlyOpenedOnlineActuatorDataModels[onlineActuator.SerialNo] = onlineModel;
            }
        }

        /// <summary>
        /// Checks the application user level, then loops until the actuator reports Service or
        /// Dorrero. It asks for one asset and checks the file against that asset's firmware
        /// identifier. Before running FirmwareUploadProgress it stops subscriptions and derives the
        /// device type, login byte and password. It disconnects afterwards. Authentication failures
        /// are shown to the user; every other exception is logged and rethrown.
        /// </summary>
        private void UploadActuatorFirmware(Actuator actuator, string firmwareFileName)
        {
            try
            {
                
                // Check that CURRENT_USER_LOGIN_LEVEL is Service or Supervisor before continuing
                if (Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL != LoginLevel.Service && Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL != LoginLevel.Dorrero)
                {
                    // Names the application's own login level in the message; the actuator's level
                    // is checked separately below.
                    MessageBox.Show(string.Format(CommonAppResources.FIRMWARE_UPLOAD_NO_ACCESS, Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL), CommonAppResources.FIRMWARE_UPLOAD_TITLE);
                    return;
                }

                // If User (or Actuator) Login Level is NOT Service or Supervisor - Login in as Supervisor
                bool actuatorHasAccess = false;
                // Repeats the login prompt until the actuator reports Service or Dorrero level.
                // Cancelling the dialog is the only other way out, so a wrong level keeps the user
                // here.
                while (!actuatorHasAccess)
                {
                    // A login level that has never been set counts as no access, the same as a
                    // level other than Service or Dorrero.
                    if (!actuator.LastLoginLevel.HasValue || (actuator.LastLoginLevel != LoginLevel.Service && actuator.LastLoginLevel != LoginLevel.Dorrero))
                    {
                        // Warns with the actuator's current level before prompting for a new login
                        // on that serial number.
                        MessageBox.Show(string.Format(CommonAppResources.FIRMWARE_UPLOAD_NO_ACCESS, actuator.LastLoginLevel, CommonAppResources.IDEN_STR_ENGINEER), CommonAppResources.FIRMWARE_UPLOAD_TITLE);
                        ActuatorLoginFormNew actuatorLogInForm = new ActuatorLoginFormNew(actuator.SerialNo);
                        actuatorLogInForm.ShowInTaskbar = false;
                        if(actuatorLogInForm.ShowDialog() == DialogResult.Cancel)
                        {
                            return;
                        }
                        // The chosen level and password are stored on the actuator, and the loop
                        // checks the level again; a lower level prompts once more.
                        actuator.LastLoginLevel = actuatorLogInForm.ChosenLoginLevel;
                        actuator.Password = actuatorLogInForm.LastEnteredPassword;
                    }
                    else
                    {
                        actuatorHasAccess = true;
                    }
                }

                // Makes sure a data model is cached for this serial, so the check below finds
                // either the new entry or one from an earlier call.
                GetOnlineActuatorDataModel(actuator);
                if (_currentlyOpenedOnlineActuatorDataModels.ContainsKey(actuator.SerialNo))
                {
                    DataModel model = _currentlyOpenedOnlineActuatorDataModels[actuator.SerialNo];
                    var assetCollection = model.AssetCollection;
                    // The configuration client supplies the asset IDs available for the selection
                    // dialog.
                    IConfigurationClient configClient = ConfigurationManagerSingleton.Instance.GetOnlineConfigurationsClient();

                    Asset selectedAsset = null;

                    SelectAssetFormNew selectAssetForm = new SelectAssetFormNew(assetCollection, configClient.GetAvaliableAssetIDs());

                    if (selectAssetForm.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }

                    // Only the first selected asset is used; further selections are ignored, and
                    // an empty or null selection ends the upload.
                    if (selectAssetForm.SelectedAsset != null && selectAssetForm.SelectedAsset.Count > 0)
                    {
                        selectedAsset = selectAssetForm.SelectedAsset[0];
                    }
                    else
                    {
                        selectedAsset = null;
                    }

                    if (selectedAsset == null)
                    {
                        return;
                    }

                    // Confirm further uploading if firmware is compatible
                    var fwDetails = Dorrero.InsightII.FirmwareManager.FirmwareManager.Instance.GetFirmwareDetails(firmwareFileName);
                    // Compatibility is judged against the chosen asset's firmware identifier, not
                    // against the device, so each asset on one actuator can accept different
                    // files.
                    if (Dorrero.InsightII.FirmwareManager.FirmwareManager.Instance.IsFirmwareCompatible(firmwareFileName, selectedAsset.AssetFirmwareIdentifier))
                    {
                        // Subscriptions are stopped before the transfer starts and are not
                        // restarted in this method.
                        if (_subscripMngr.IsStopped() == false)
                        {
                            _subscripMngr.Stop();
                        }

                        // IQ is the default. Any ActuatorType that contains CVA in any casing, for
                        // example "xCvax" uppercased to "XCVAX", switches to CVA.
                        var firmwareDevicetype = FirmwareDeviceType.IQ;
                        if (actuator.ActuatorType.ToUpper(CultureInfo.InvariantCulture).Contains("CVA"))
                        {
                            firmwareDevicetype = FirmwareDeviceType.CVA;
                        }

                        // LastLoginLevel.Value cannot be null here, because the loop above only
                        // exits with a level of Service or Dorrero.
                        var actuatorLoginLevelAsByteIndex = UIControllerSingleton.DeviceManagement.GetByteLevelIndexFromLoginLevel(actuator.LastLoginLevel.Value);
                        // The stored password is passed through GeneratePassword, and the login
                        // level is turned into a byte index, before both go to the upload.
                        var actuatorLoginPassword = UIControllerSingleton.DeviceManagement.GeneratePassword(actuator.Password);

                        // FirmwareFileID.Value throws InvalidOperationException when the asset has
                        // no firmware file ID, so the chosen asset must carry one. The reconnect
                        // and authentication flags come from the asset too.
                        FirmwareUploadProgress firmwareUploadProgress = new FirmwareUploadProgress(firmwareFileName, actuator.DeviceInfo,
                            selectedAsset.ID, selectedAsset.FirmwareFileID.Value, firmwareDevicetype, _isInBootLoaderMode,
                            (byte)selectedAsset.AssetBootDeviceTypeCode, this, actuatorLoginLevelAsByteIndex, actuatorLoginPassword, 
                            selectedAsset.FirmwareUpgrade_IsReconnectRequired, selectedAsset.FirmwareUpgrade_IsAuthenticationRequired);
                        firmwareUploadProgress.StartOperation();

                        // The actuator is disconnected once StartOperation returns, so the next
                        // upload finds a different or missing connection and connects again.
                        DisconnectDevice(actuator);
                    }
                    else
                    {
                        // The message includes the file name and the asset name with surrounding
                        // whitespace trimmed.
                        MessageBox.Show(string.Format(CommonAppResources.INCOMATIBLE_FIRMWARE, firmwareFileName, selectedAsset.Name.Trim()), CommonAppResources.FIRMWARE_UPLOAD_TITLE);
                        return;
                    }
                }
            }
            catch (Dorrero.InsightII.Interfaces.ActuatorAuthenticationFailedException exp)
            {
                // A failed actuator login is reported to the user and not rethrown, unlike other
                // exceptions.
                MessageBox.Show(exp.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception e)
            {
                Dorrero.InsightII.Utilities.LogWriter.Write(e);
                throw;
            }
        }

        /// <summary>
        /// Only the success and failure statuses show a message; every other status raised during
        /// the upload passes without any effect here.
        /// </summary>
        void Instance_OnFirmwareUpdateProgressEventHandler(object sender, Dorrero.InsightII.Interfaces.FirmwareUpdateProgressEventArgs e)
        {
            if (e.Status == FirmwareUpdateUploadStatus.UpgradFWSuccess)
            {
                MessageBox.Show(string.Format(CommonAppResources.UPLOAD_FIRMWARE_SUCCESS), CommonAppResources.FIRMWARE_UPLOAD_TITLE);
            }
            else if (e.Status == FirmwareUpdateUploadStatus.UpdateFWFailed)
            {
                MessageBox.Show(CommonAppResources.UPLOAD_FIRMWARE_FAIL, CommonAppResources.FIRMWARE_UPLOAD_TITLE);
            }
        }


        /// <summary>
        /// Checks the user level outside the try block, then tests the file against the fixed BST
        /// identifier. A compatible file is uploaded as BST firmware and the BST is disconnected.
        /// Otherwise the file is offered as a mission update through SetUpMissionForm, as long as
        /// missions are defined. Exceptions inside the try are logged and rethrown.
        /// </summary>
        private void UploadBSTFirmware(BST bst, string firmwareFileName)
        {
            //check that CURRENT_USER_LOGIN_LEVEL is Service or Supervisor before continuing
            if (Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL != LoginLevel.Service && Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL != LoginLevel.Dorrero)
            {
                MessageBox.Show(string.Format(CommonAppResources.FIRMWARE_UPLOAD_NO_ACCESS, Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL), CommonAppResources.FIRMWARE_UPLOAD_TITLE);
                return;
            }
            try
            {
                // Confirm further uploading if firmware is compatible
                var fwDetails = Dorrero.InsightII.FirmwareManager.FirmwareManager.Instance.GetFirmwareDetails(firmwareFileName);
                if (Dorrero.InsightII.FirmwareManager.FirmwareManager.Instance.IsFirmwareCompatible(firmwareFileName, CommonAppResources.BST_FIRMWARE_IDENTIFIER))
                {
                    // The file ID is the asset ID plus a fixed offset, cast to ushort. For an
                    // asset ID of 3 and an offset of 100 it would be 103. In the default unchecked
                    // context a sum above 65535 wraps around.
                    ushort fileId = (ushort)(bst.AssetID + Dorrero.InsightII.Utilities.GlobalConstants.BST_FIRMWARE_FILE_OFFSET);

                    if (_subscripMngr.IsStopped() == false)
                    {
                        _subscripMngr.Stop();
                    }

                    // The BST overload takes no login level, password, boot or reconnect
                    // arguments, unlike the actuator call.
                    FirmwareUploadProgress firmwareUploadProgress = new FirmwareUploadProgress(firmwareFileName, bst.DeviceInfo, bst.AssetID, fileId, FirmwareDeviceType.BST, this);
                    firmwareUploadProgress.StartOperation();

                    DisconnectDevice(bst);
                }
                else
                {
                    // A file that does not match BST firmware can only be used as a mission.
                    // Without defined missions the user is warned and nothing is uploaded.
                    if (DefinedMissions.Instance.Missions == null || DefinedMissions.Instance.Missions.Count == 0)
                    {
                        MessageBox.Show(AppResources.MISSIONS_NOT_SUPPORTED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    SetUpMissionForm setUpMissionForm = new SetUpMissionForm(firmwareFileName, BSTFileType.BSTUpdateFile);

                    if (setUpMissionForm.ShowDialog() == DialogResult.OK)
                    {
                        // After the mission dialog succeeds, the BST missions are read again,
                        // which also refreshes the custom mission flag.
                        FetchOnlineBSTMissions(bst, out _hasCustomMissionOnBST);
                    }
                }
            }
            catch (Exception exp)
            {
                Dorrero.InsightII.Utilities.LogWriter.Write(exp);
                throw;
            }
        }

        /// <summary>
        /// Uploads an opened offline configuration to the connected actuator. The cache key comes
        /// from _currentlyConnectedBTDevice, not from the actuator argument, so both must be the
        /// same device. The ADF actuator type must prefix the device name. Privileged users choose
        /// between configuration only and configuration with calibration. The online configuration
        /// is refetched after the upload. Upload failures are shown; other exceptions are logged
        /// and rethrown.
        /// </summary>
        void UploadConfigurationOnActuator(Actuator actuator, string OfflineConfiguration)
        {
            try
            {
                //try to open the online config
                if (!_currentlyOpenedOnlineActuatorConfigurations.ContainsKey((_currentlyConnectedBTDevice as Actuator).SerialNo))
                {
                    FetchOnlineActuatorConfiguration(actuator);
                }
                // The option dialog is built here for every user level, but only Service and
                // Dorrero users see it.
                UploadConfigurationOptionForm uploadConfigOption = new UploadConfigurationOptionForm(Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL);
                // An offline configuration name that is not open ends the method without a
                // message.
                if (_currentlyOpenedOfflineConfigFiles.ContainsKey(OfflineConfiguration))
                {
                    ConfigurationHierarchy offlineConfiguration = _currentlyOpenedOfflineConfigFiles[OfflineConfiguration];
                    offlineConfiguration.ConfigurationModel.GetDataModel();
                    ConfigDataProvider configData = offlineConfiguration.ConfigurationModel.GetConfigDataProvider();

                    ConfigurationHierarchy onlineConfiguration = _currentlyOpenedOnlineActuatorConfigurations[(_currentlyConnectedBTDevice as Actuator).SerialNo];
                    // Read-only file and object indices are taken from the actuator's online
                    // objects and passed to every upload call below.
                    Dictionary<ushort, Dictionary<ushort, List<ushort>>> readOnlyObjectIDs = onlineConfiguration.ConfigurationModel.GetReadonly_dynamic_File_Object_Indices(
                        onlineConfiguration.ConfigurationModel.GetDataModel().ObjectCollection);

                    string activelyConnectedDeviceType = actuator.DeviceInfo.DeviceName;
                    // The first three characters of the ADF actuator type must start the connected
                    // device name, ignoring case. For example, "IQ3Pro" gives "IQ3", which matches
                    // "iq3-unit". A type shorter than three characters makes Substring throw.
                    string readFromFileActuatorType = offlineConfiguration.ConfigurationModel.ADFInfo.ActuatorType.Substring(0, 3);

                    if (activelyConnectedDeviceType.StartsWith(readFromFileActuatorType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Prompt user for assets.
                        var testAssets = onlineConfiguration.ConfigurationModel.GetDataModel().AssetCollection;
                        var avaliableAssets = onlineConfiguration.ConfigurationModel.ConfigurationClient.GetAvaliableAssetIDs();
                        // The offline client filters the asset IDs by the file's ADF info, so the
                        // dialog can tell compatible assets apart from merely available ones.
                        var compatibleAssets = offlineConfiguration.ConfigurationModel.ConfigurationClient.GetAvaliableAssetIDs(offlineConfiguration.ConfigurationModel.ADFInfo);

                        SelectAssetFormNew selectAssetForm = new SelectAssetFormNew(testAssets, avaliableAssets, compatibleAssets);
                        if (selectAssetForm.ShowDialog() == DialogResult.Cancel)
                        {
                            return;
                        }

                        List<UInt16> selectedAssetIDs = new List<ushort>();
                        // An empty selection leaves the ID list empty, and the upload still runs
                        // with no asset IDs.
                        if (selectAssetForm.SelectedAsset != null && selectAssetForm.SelectedAsset.Count > 0)
                        {
                            foreach (Asset a in selectAssetForm.SelectedAsset)
                            {
                                selectedAssetIDs.Add(a.ID);
                            }
                        }

                        // Service and Dorrero users may choose config only or config plus
                        // calibration. Every other level always gets a config-only upload, with no
                        // option dialog.
                        if (Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL == LoginLevel.Service || Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL == LoginLevel.Dorrero)
                        {
                            if (uploadConfigOption.ShowDialog() == DialogResult.Cancel)
                            {
                                return;
                            }

                            // If the dialog returns neither option, nothing is uploaded, but the
                            // refetch below still runs.
                            if (uploadConfigOption.UploadConfigDataOption == UploadConfigurationDataOption.ConfigurationOnly)
                            {
                                onlineConfiguration.ConfigurationModel.ConfigurationClient.UploadConfiguration(configData, readOnlyObjectIDs, new ReadOnlyCollection<ushort>(selectedAssetIDs), onlineConfiguration.ConfigurationModel.ADFInfo);
                                MessageBox.Show(string.Format(CommonAppResources.UPLOAD_CONFIG_SUCCESS, _currentlyConnectedBTDevice.Name.Trim()), CommonAppResources.UPLOAD_CONFIG_TITLE);
                            }
                            else if (uploadConfigOption.UploadConfigDataOption == UploadConfigurationDataOption.Both)
                            {
                                onlineConfiguration.ConfigurationModel.ConfigurationClient.UploadConfigurationAndCalibration(configData, readOnlyObjectIDs, new ReadOnlyCollection<ushort>(selectedAssetIDs), onlineConfiguration.ConfigurationModel.ADFInfo);
                                MessageBox.Show(string.Format(CommonAppResources.UPLOAD_CONFIG_CALIB_SUCCESS, _currentlyConnectedBTDevice.Name.Trim()), CommonAppResources.UPLOAD_CONFIG_TITLE);
                            }
                        }
                        else
                        {
                            onlineConfiguration.ConfigurationModel.ConfigurationClient.UploadConfiguration(configData, readOnlyObjectIDs, new ReadOnlyCollection<ushort>(selectedAssetIDs), onlineConfiguration.ConfigurationModel.ADFInfo);
                            MessageBox.Show(string.Format(CommonAppResources.UPLOAD_CONFIG_SUCCESS, _currentlyConnectedBTDevice.Name.Trim()), CommonAppResources.UPLOAD_CONFIG_TITLE);
                        }
                        // Refetching replaces the cached online configuration so it reflects what
                        // was just written.
                        FetchOnlineActuatorConfiguration(actuator);
                    }
                    else
                    {
                        // Shown when the prefix of the configuration's actuator type does not
                        // match the connected device's name.
                        MessageBox.Show(CommonAppResources.CONFIG_FILE_NOT_COMPATIBLE, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (OnlineActuatorUploadFailedException exp)
            {
                // Upload failures go to the user as a message and are not rethrown.
                MessageBox.Show(exp.Message, CommonAppResources.UPLOAD_CONFIG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                Dorrero.InsightII.Utilities.LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Same flow as UploadConfigurationOnActuator, but the source is a configuration read from
        /// a BST file. It is looked up by BST serial number and then by file ID. The online
        /// actuator configuration is always refetched before use. The upload goes through the BST
        /// configuration's own client, while the ADF info comes from the online configuration.
        /// </summary>
        void UploadConfigurationOnActuatorFromBST(Actuator actuator, BST bst, string BSTFileConfiguration, string BSTSerialNumber, long BSTFileID)
        {
            try
            {
                //try to open the online config
                if (!_oldOpenedBSTConfigurations[BSTSerialNumber].ContainsKey(BSTFileID))
                {
                    // Loads the BST files when this file ID is missing; the check just below
                    // decides whether the load produced it.
                    FetchOnlineBSTFiles(bst);
                }
                UploadConfigurationOptionForm uploadConfigOption = new UploadConfigurationOptionForm(Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL);
                // If the file ID is still missing after the fetch, the method ends without a
                // message.
                if (_oldOpenedBSTConfigurations[BSTSerialNumber].ContainsKey(BSTFileID))
                {
                    ConfigurationHierarchy offlineConfiguration = _oldOpenedBSTConfigurations[BSTSerialNumber][BSTFileID];
                    offlineConfiguration.ConfigurationModel.GetDataModel();

                    // Unlike the direct offline upload, this path always refetches the online
                    // configuration rather than trusting the cache.
                    FetchOnlineActuatorConfiguration(actuator);
                    ConfigurationHierarchy onlineConfiguration = _currentlyOpenedOnlineActuatorConfigurations[(_currentlyConnectedBTDevice as Actuator).SerialNo];
                    Dictionary<ushort, Dictionary<ushort, List<ushort>>> readOnlyObjectIDs = onlineConfiguration.ConfigurationModel.GetReadonly_dynamic_File_Object_Indices(
                        onlineConfiguration.ConfigurationModel.GetDataModel().ObjectCollection);

                    // The same entry as offlineConfiguration; its client carries out the upload
                    // below.
                    ConfigurationHierarchy configUploadRoute = _oldOpenedBSTConfigurations[BSTSerialNumber][BSTFileID];

                    string activelyConnectedDeviceType = actuator.DeviceInfo.DeviceName;
                    string readFromFileActuatorType = offlineConfiguration.ConfigurationModel.ADFInfo.ActuatorType.Substring(0, 3);

                    if (activelyConnectedDeviceType.StartsWith(readFromFileActuatorType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Prompt user for assets.
                        var testAssets = onlineConfiguration.ConfigurationModel.GetDataModel().AssetCollection;
                        var avaliableAssets = onlineConfiguration.ConfigurationModel.ConfigurationClient.GetAvaliableAssetIDs();
                        var compatibleAssets = offlineConfiguration.ConfigurationModel.ConfigurationClient.GetAvaliableAssetIDs(offlineConfiguration.ConfigurationModel.ADFInfo);

                        SelectAssetFormNew selectAssetForm = new SelectAssetFormNew(testAssets, avaliableAssets, compatibleAssets);
                        if (selectAssetForm.ShowDialog() == DialogResult.Cancel)
                        {
                            return;
                        }

                        List<UInt16> selectedAssetIDs = new List<ushort>();
                        if (selectAssetForm.SelectedAsset != null && selectAssetForm.SelectedAsset.Count > 0)
                        {
                            foreach (Asset a in selectAssetForm.SelectedAsset)
                            {
                                selectedAssetIDs.Add(a.ID);
                            }
                        }
                        if (Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL == LoginLevel.Service || Dorrero.InsightII.Utilities.GlobalConstants.CURRENT_USER_LOGIN_LEVEL == LoginLevel.Dorrero)
                        {
                            if (uploadConfigOption.ShowDialog() == DialogResult.Cancel)
                            {
                                return;
                            }
                            if (uploadConfigOption.UploadConfigDataOption == UploadConfigurationDataOption.ConfigurationOnly)
                            {
                                // The data provider comes from the BST file configuration, while
                                // the read-only indices and ADF info come from the online actuator
                                // configuration.
                                configUploadRoute.ConfigurationModel.ConfigurationClient.UploadConfiguration(offlineConfiguration.ConfigurationModel.GetConfigDataProvider(), readOnlyObjectIDs, new ReadOnlyCollection<ushort>(selectedAssetIDs), onlineConfiguration.ConfigurationModel.ADFInfo);
                                MessageBox.Show(string.Format(CommonAppResources.UPLOAD_CONFIG_SUCCESS, _currentlyConnectedBTDevice.Name.Trim()), CommonAppResources.UPLOAD_CONFIG_TITLE);
                            }
                            else if (uploadConfigOption.UploadConfigDataOption == UploadConfigurationDataOption.Both)
                            {
                                configUploadRoute.ConfigurationModel.ConfigurationClient.UploadConfigurationAndCalibration(offlineConfiguration.ConfigurationModel.GetConfigDataProvider(), readOnlyObjectIDs, new ReadOnlyCollection<ushort>(selectedAssetIDs), onlineConfiguration.ConfigurationModel.ADFInfo);
                                MessageBox.Show(string.Format(CommonAppResources.UPLOAD_CONFIG_CALIB_SUCCESS, _currentlyConnectedBTDevice.Name.Trim()), CommonAppResources.UPLOAD_CONFIG_TITLE);
                            }
                        }
                        else
                        {
                            configUploadRoute.ConfigurationModel.ConfigurationClient.UploadConfiguration(offlineConfiguration.ConfigurationModel.GetConfigDataProvider(), readOnlyObjectIDs, new ReadOnlyCollection<ushort>(selectedAssetIDs), onlineConfiguration.ConfigurationModel.ADFInfo);
                            MessageBox.Show(string.Format(CommonAppResources.UPLOAD_CONFIG_SUCCESS, _currentlyConnectedBTDevice.Name.Trim()), CommonAppResources.UPLOAD_CONFIG_TITLE);
                        }
                        // Refetched once more so the cache holds the state written by the upload.
                        FetchOnlineActuatorConfiguration(actuator);
                    }
                    else
                    {
                        MessageBox.Show(CommonAppResources.CONFIG_FILE_NOT_COMPATIBLE, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (OnlineActuatorUploadFailedException exp)
            {
                MessageBox.Show(exp.Message, CommonAppResources.UPLOAD_CONFIG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                Dorrero.InsightII.Utilities.LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// A BST configuration upload is handled as mission setup with the config file type. Unlike
        /// the actuator paths, it has no user level check. A successful dialog refreshes the BST
        /// missions and the custom mission flag.
        /// </summary>
        void UploadConfigurationOnBST(BST bst, string OfflineConfiguration)
        {
            if (DefinedMissions.Instance.Missions == null || DefinedMissions.Instance.Missions.Count == 0)
            {
                MessageBox.Show(AppResources.MISSIONS_NOT_SUPPORTED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            SetUpMissionForm setUpMissionForm = new SetUpMissionForm(OfflineConfiguration, BSTFileType.BSTConfigFile);

            if (setUpMissionForm.ShowDialog() == DialogResult.OK)
            {
                FetchOnlineBSTMissions(bst, out _hasCustomMissionOnBST);
            }
        }

        /// <summary>
        /// Deletes the BST configuration file behind the selected node after the user confirms. The
        /// node is then removed from the tree. A BSTFileRemoveException is shown to the user; other
        /// exceptions are logged and rethrown.
        /// </summary>
        private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // SelectedNode may be null when nothing is selected, and the handler then returns
                // without doing anything.
                TreeNode offlineConfigNode = modeTreeView.SelectedNode;
                if (offlineConfigNode == null || offlineConfigNode.Tag == null)
                {
                    return;
                }
                // Only BST configuration nodes can be deleted; every other tag is ignored.
                if (!(offlineConfigNode.Tag is BSTConfigFileIdentifier))
                {
                    return;
                }
                BSTConfigFileIdentifier offlineConfig = offlineConfigNode.Tag as BSTConfigFileIdentifier;
                // The comparison is exact and case sensitive, so only a device type of exactly
                // "IQ2" is blocked.
                if (offlineConfig.FileInfo.DeviceType == "IQ2")
                {
                    MessageBox.Show(CommonAppResources.DELETE_IQ2_FILE_FROM_BST_NOT_SUPPORTED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Only a Yes answer deletes anything; No leaves both the file and the node in
                // place.
                if (MessageBox.Show(CommonAppResources.DELETE_MISSION_WARNING, AppResources.INSIGHT_II, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    //remove the index file and the associated resource file
                    offlineConfig.FileInfo.Delete();
                    //remove the node from the tree view
                    //select the parent node
                    TreeNode parentNode = offlineConfigNode.Parent;
                    // The parent is selected before the node is removed, so the selection moves
                    // off the removed node; a top-level node has a null parent and leaves no
                    // selection.
                    modeTreeView.SelectedNode = parentNode;
                    offlineConfigNode.Remove();
                }

            }
            catch (BSTFileRemoveException exp)
            {
                MessageBox.Show(exp.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                Dorrero.InsightII.Utilities.LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// After the unit dialog returns OK, each open offline and online actuator configuration
        /// gets one ToggleDisplayValueForUnitSystem call. BST configurations and cached data models
        /// get none.
        /// </summary>
        private void UnitSettingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                UnitSettingFormNew unitSettingForm = new UnitSettingFormNew();
                if (unitSettingForm.ShowDialog() == DialogResult.OK)
                {
                    foreach (KeyValuePair<string, ConfigurationHierarchy> entry in _currentlyOpenedOfflineConfigFiles)
                    {
                        entry.Value.ConfigurationModel.ToggleDisplayValueForUnitSystem();
                    }
                    foreach (KeyValuePair<string, ConfigurationHierarchy> entry in _currentlyOpenedOnlineActuatorConfigurations)
                    {
                        entry.Value.ConfigurationModel.ToggleDisplayValueForUnitSystem();
                    }
                }
            }
            catch (Exception ex)
            {
                Dorrero.InsightII.Utilities.LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// A drop is accepted only while the form can take focus and the data holds a file list;
        /// everything else shows the no-drop cursor.
        /// </summary>
        private void MainForm_DragEnter(object sender, DragEventArgs e)
        {
            if (CanFocus && e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Move;

            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            // The cast relies on DragEnter accepting only file drops, which makes the data a
            // string array of paths.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

            // Each file is handled on its own, so one bad file shows its own message without
            // stopping the others.
            foreach (string file in files)
            {

                // Extensions are compared ignoring case, so "a.icf" and "a.ICF" both open as
                // offline configurations.
                if (string.Compare(System.IO.Path.GetExtension(file), ".ICF", true) == 0)
                {
                    FetchOfflineConfiguration(file);
                }
                else if (string.Compare(System.IO.Path.GetExtension(file), ".IDF", true) == 0)
                {
                    LoadIdfFile(file);
                }
                else
                {
                    // Any other extension, or none, gets a message naming the file.
                    MessageBox.Show(string.Format(CommonAppResources.INVALID_FILE, file), CommonAppResources.INVALID_FILE_TITLE);
                }
            }
        }

        private void PrintConfigContextMenu_Click(object sender, EventArgs e)
        {
            // Reuses the toolbar print handler with the same sender and arguments.
            this.TbPrint_Click(sender, e);
        }

        private void OpenFirmwareContextMenu_Click(object sender, EventArgs e)
        {
            // Forwards to the menu handler with the same sender and arguments, so both entries
            // behave alike.
            OpenFirmwareToolStripMenuItem_Click(sender, e);
        }

        private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Close goes through the form's normal closing events.
            this.Close();
        }

        /// <summary>
        /// configures help provider and enables help by topicID, F1 usage
        /// </summary>
        /// <param name="helpProviderFileName"></param>
        /// <param name="helpKey"></param>
        private void SetHelpProviderInfo(string helpProviderFileName, string helpKey)
        {
            // A missing help file turns off F1 help for the form and clears the namespace, so a
            // later call with a valid file runs the first-time setup branch.
            if (!File.Exists(helpProviderFileName))
            {
                // Stop the instant help functionality.
                appHelpProvider.ResetShowHelp(this);
                appHelpProvider.HelpNamespace = null;
            }
            else
            {
                // If HelpNamespace has already been set, just check we're pointing to the correct file.
                if (!string.IsNullOrEmpty(appHelpProvider.HelpNamespace))
                {
                    string providerHelpNameSpace = appHelpProvider.HelpNamespace;
                    // Exact, case-sensitive comparison; only a different path resets and
                    // reconfigures the provider, while the same path leaves it as it is.
                    if (providerHelpNameSpace != helpProviderFileName)
                    {
                        appHelpProvider.ResetShowHelp(this);
                        appHelpProvider.HelpNamespace = helpProviderFileName;
                        appHelpProvider.SetHelpNavigator(this, HelpNavigator.TopicId);
                        appHelpProvider.SetShowHelp(this, true);
                    }
                }
                else
                {
                    // First-time setup: the file is set and F1 is made to navigate by topic ID.
                    appHelpProvider.HelpNamespace = helpProviderFileName;
                    appHelpProvider.SetHelpNavigator(this, HelpNavigator.TopicId);
                    appHelpProvider.SetShowHelp(this, true);
                }
            }

            // Always set Help String, in case the Form has Changed for Different Contexts (current mode selected).
            appHelpProvider.SetHelpString(this, helpKey);
            // The keyword and the help string both take the same key on every call, even when help
            // was just turned off.
            appHelpProvider.SetHelpKeyword(this, helpKey);

        }
    }
}
