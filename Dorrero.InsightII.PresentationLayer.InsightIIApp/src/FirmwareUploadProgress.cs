/*
 * Shows the progress of a firmware update that FirmwareManager.FirmwareManager.Instance runs on a
 * background worker, then reports the final status in a message box. The constructors store the
 * upload settings and then initialize the worker. DoWork subscribes to the manager's progress
 * event and blocks in UpdateFirmware, whose returned status becomes the worker result.
 * UpdateStatus marshals progress events to the UI thread when needed and fills in the labels and
 * progress bar. RunWorkerCompleted unsubscribes before showing the outcome, then hands over to the
 * base form.
 */
using System.Windows.Forms;
using System.ComponentModel;
using Dorrero.InsightII.FirmwareManager;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using Dorrero.Resources;
using Dorrero.InsightII.PresentationLayer.UIController;


namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    public partial class FirmwareUploadProgress : BackGroundWorkerBaseForm
    {
        private string _firmwareFileName = string.Empty;
        private BluetoothDeviceInfo _deviceInfo;
        private FirmwareDeviceType _firmwareDeviceType = FirmwareDeviceType.ACT;

        /// <summary>
        /// This value is passed to UpdateFirmware and is also formatted into the boot-code mismatch
        /// message. It stays 0 when the shorter constructor is used.
        /// </summary>
        private byte _bootLoaderDeviceTypeCode;
        private ushort usAssetID;

        private bool _isInBootLoderMode = false;
        private byte _byteLevelLoginIndex;
        private byte[] _password;

        private ushort usFirmwareID;

        /// <summary>
        /// Both flags default to true and are passed to UpdateFirmware unchanged. The short
        /// constructor clears only the authentication flag, and only for SMU devices.
        /// </summary>
        private bool _bFirmwareUpgrade_IsReconnectRequired = true;
        private bool _bFirmwareUpgrade_IsAuthenticationRequired = true;

        /// <summary>
        /// This overload leaves bootloader mode off, the boot-loader code and login index at 0 and
        /// the password null, so UpdateFirmware receives those defaults.
        /// </summary>
        public FirmwareUploadProgress(string firmwareFileName, BluetoothDeviceInfo deviceInfo, ushort selectedAssetID, ushort firmwareFileID, FirmwareDeviceType firmwareDeviceType, IWin32Window ownerWindow) : base(ownerWindow)
        {
            InitializeComponent();
            _firmwareFileName = firmwareFileName;
            _deviceInfo = deviceInfo;
            usAssetID = selectedAssetID;

            usFirmwareID = firmwareFileID;

            _firmwareDeviceType = firmwareDeviceType;

            if (firmwareDeviceType == FirmwareDeviceType.SMU) // For SMU no authentication required, directly updates firmware
            {
                _bFirmwareUpgrade_IsReconnectRequired = true;
                _bFirmwareUpgrade_IsAuthenticationRequired = false;
            }

            // This runs last, after every field the worker will read has been set.
            InitializeBackgoundWorker();
        }

        /// <summary>
        /// This overload takes every upload setting explicitly, including both flags, so the SMU
        /// rule of the other constructor does not apply here.
        /// </summary>
        public FirmwareUploadProgress(string firmwareFileName, BluetoothDeviceInfo deviceInfo, ushort selectedAssetID, ushort firmwareFileID, FirmwareDeviceType firmwareDeviceType, bool isInBootloaderMode, byte bootLoaderDeviceTypeCode, IWin32Window ownerWindow, byte byteLevelIndex, byte[] password, bool bFirmwareUpgrade_IsReconnectRequired, bool bFirmwareUpgrade_IsAuthenticationRequired) : base(ownerWindow)
        {
            InitializeComponent();
            _firmwareFileName = firmwareFileName;
            _deviceInfo = deviceInfo;
            usAssetID = selectedAssetID;

            usFirmwareID = firmwareFileID;

            _firmwareDeviceType = firmwareDeviceType;
            _isInBootLoderMode = isInBootloaderMode;

            _bootLoaderDeviceTypeCode = bootLoaderDeviceTypeCode;

            _byteLevelLoginIndex = byteLevelIndex;
            _password = password;

            _bFirmwareUpgrade_IsReconnectRequired = bFirmwareUpgrade_IsReconnectRequired;
            _bFirmwareUpgrade_IsAuthenticationRequired = bFirmwareUpgrade_IsAuthenticationRequired;

            InitializeBackgoundWorker();
        }

        void Instance_OnFirmwareUpdateProgressEventHandler(object sender, FirmwareUpdateProgressEventArgs e)
        {
            UpdateStatus(e);
        }

        /// <summary>
        /// When called off the UI thread, Invoke re-enters this method on the UI thread and blocks
        /// the caller until it returns. The upload thread therefore waits while the knob warning
        /// dialog is open.
        /// </summary>
        void UpdateStatus(FirmwareUpdateProgressEventArgs e)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker delegateUpdateStatus = () => { UpdateStatus(e); };
                this.Invoke(delegateUpdateStatus);
            }
            else
            {
                lblFirmwareStatus.Text = e.Status.ToString();

                if (e.Status == FirmwareUpdateUploadStatus.KnobPositionError)
                {
                    // OK lets the upload continue with the next event. Cancel asks the manager to
                    // abort and skips the rest of this update.
                    if (MessageBox.Show(CommonAppResources.FIRMWARE_KNOB_WARNING, CommonAppResources.FIRMWARE_UPLOAD_TITLE, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
                    {
                        // Abort Firmware Upload
                        FirmwareManager.FirmwareManager.Instance.AbortUpload();
                        return;
                    }
                }

                if (e.Status == FirmwareUpdateUploadStatus.UploadingFirmware)
                {
                    if (e.CommandEventArgs != null)
                    {
                        CmdProgressEventArgs cmdEventArg = e.CommandEventArgs as CmdProgressEventArgs;

                        lblFWUploadTitle.Visible = true;
                        lblFWSizeTitle.Visible = true;
                        progressBarFirmwareUpload.Visible = true;
                        lblFWUpload.Visible = true;
                        lblFWSize.Visible = true;
                        lblBytes1.Visible = true;
                        lblBytes2.Visible = true;
                        lblPercent.Visible = true;

                        // The percentage is truncated, not rounded: 1536 of 4096 bytes gives
                        // 0.375, then 37.5, shown as 37 on the bar and as 37%.
                        double dProgress = ((double)cmdEventArg.Bytes / (double)cmdEventArg.TotalBytes);
                        dProgress *= 100;

                        progressBarFirmwareUpload.Value = (int)dProgress;
                        lblPercent.Text = ((int)dProgress).ToString() + "%";
                        lblFWUpload.Text = cmdEventArg.Bytes.ToString();
                        lblFWSize.Text = cmdEventArg.TotalBytes.ToString();
                    }
                }
            }
        }

        protected override void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The handler is subscribed on each run, from the worker thread, so events fire while
            // UpdateFirmware is in progress. The completion handler removes it.
            FirmwareManager.FirmwareManager.Instance.OnFirmwareUpdateProgressEventHandler += new OnFirmwareUpdateProgress(Instance_OnFirmwareUpdateProgressEventHandler);
            // UpdateFirmware blocks until the upload ends. Its status is stored as the worker
            // result, which the completion handler casts back.
            e.Result = FirmwareManager.FirmwareManager.Instance.UpdateFirmware(_firmwareFileName, _deviceInfo, usAssetID, usFirmwareID, _firmwareDeviceType, _isInBootLoderMode, _bootLoaderDeviceTypeCode, _byteLevelLoginIndex, _password, _bFirmwareUpgrade_IsReconnectRequired, _bFirmwareUpgrade_IsAuthenticationRequired);
        }

        protected override void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A new delegate for the same method and target compares equal, so this removes the
            // subscription made in DoWork and stops later events from touching the form.
            FirmwareManager.FirmwareManager.Instance.OnFirmwareUpdateProgressEventHandler -= new OnFirmwareUpdateProgress(Instance_OnFirmwareUpdateProgressEventHandler);

            // RunWorkerCompletedEventArgs.Result throws when Error is set, so in that case only
            // the exception message is shown and Result is never read.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            else
            {
                FirmwareUpdateUploadStatus status = (FirmwareUpdateUploadStatus)e.Result;
                // Statuses without a case show no message. Completed is the only case shown with
                // an exclamation icon; the rest use the hand icon.
                switch (status)
                {
                    case FirmwareUpdateUploadStatus.KnobPositionError:
                        {
                            MessageBox.Show(CommonAppResources.FIRMWARE_KNOB_ERROR, CommonAppResources.FIRMWARE_UPLOAD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            break;
                        }
                    case FirmwareUpdateUploadStatus.BootCodeMismatch:
                        {
                            // The boot-loader code received by the long constructor is formatted
                            // into the mismatch text, followed on a new line by the
                            // FIRMWARE_CONFIRM_BOOTLOADER text.
                            MessageBox.Show(string.Format(CommonAppResources.BOOTCODE_MISMATCH, _bootLoaderDeviceTypeCode) + "\n" + CommonAppResources.FIRMWARE_CONFIRM_BOOTLOADER, CommonAppResources.FIRMWARE_UPLOAD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            break;
                        }

                    case FirmwareUpdateUploadStatus.DataPacketReadMismatch:
                        {
                            MessageBox.Show(CommonAppResources.FIRMWARE_READ_PACKET, CommonAppResources.FIRMWARE_UPLOAD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            break;
                        }

                    case FirmwareUpdateUploadStatus.ReconnectToDevice:
                        {
                            MessageBox.Show(CommonAppResources.FIRMWARE_RECONNECT, CommonAppResources.FIRMWARE_UPLOAD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            break;
                        }

                    case FirmwareUpdateUploadStatus.Completed:
                        {
                            MessageBox.Show(CommonAppResources.FIRMWARE_UPDATED, CommonAppResources.FIRMWARE_UPLOAD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case FirmwareUpdateUploadStatus.RequestForBootloaderWarning:
                        {
                            MessageBox.Show(CommonAppResources.FIRMWARE_ENTER_BOOTLOADER, CommonAppResources.FIRMWARE_UPLOAD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            break;
                        }

                    case FirmwareUpdateUploadStatus.UploadingFirmware:
                        {
                            MessageBox.Show(CommonAppResources.FIRMWARE_UPLOAD, CommonAppResources.FIRMWARE_UPLOAD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            break;
                        }

                    case FirmwareUpdateUploadStatus.DataPacketReadSizeMismatch:
                        {
                            MessageBox.Show(CommonAppResources.FIRMWARE_WRITE_SIZE, CommonAppResources.FIRMWARE_UPLOAD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            break;
                        }
                }
            }
            // MessageBox.Show is modal, so the base completion logic runs only after the user has
            // dismissed any outcome message.
            base.BackgroundWorker_RunWorkerCompleted(sender, e);
        }

        #region Override Methods

        protected override void InitializeBackgoundWorker()
        {
            base.InitializeBackgoundWorker();
        }

        /// <summary>
        /// Passes a progress report to UpdateStatus, expecting UserState to hold
        /// FirmwareUpdateProgressEventArgs. Any other type arrives as null because of the as cast.
        /// </summary>
        void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            UpdateStatus(e.UserState as FirmwareUpdateProgressEventArgs);
        }

        #endregion
    }
}
