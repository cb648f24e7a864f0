/*
 * Pairs the current firmware update step with the byte-level progress of the command running in
 * it.
 */
using System;

namespace Dorrero.InsightII.Interfaces
{
    public class FirmwareUpdateProgressEventArgs : EventArgs
    {
        private FirmwareUpdateUploadStatus _status;

        private CmdProgressEventArgs _cmdEvtArgs;

        public FirmwareUpdateProgressEventArgs(FirmwareUpdateUploadStatus status, CmdProgressEventArgs cmdEventArgs)
        {
            _status = status;
            // The progress object is kept by reference and may be null, since nothing checks it.
            _cmdEvtArgs = cmdEventArgs;
        }

        public FirmwareUpdateUploadStatus Status
        {
            get { return _status; }
        }

        public CmdProgressEventArgs CommandEventArgs
        {
            get { return _cmdEvtArgs; }
        }
    }
}
