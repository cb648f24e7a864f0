/*
 * Carries the progress of one command as a message count, the bytes done and the total bytes. The
 * values are stored exactly as passed and are read-only afterwards.
 */
using System;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Class used to supply the Progress event arguments
    /// </summary>
    public class CmdProgressEventArgs : EventArgs
    {
        private int _bytesCount;
        private int _totalBytesCount;
        private int _msgCount;

        /// <summary>
        /// Constructor
        /// </summary>
        public CmdProgressEventArgs(int msgCount, int bytesCount, int totalBytesCount)
        {
            // The constructor takes the message count first and then bytes and total, so swapping
            // the last two arguments still compiles.
            _msgCount = msgCount;
            _bytesCount = bytesCount;
            _totalBytesCount = totalBytesCount;
        }

        public int Bytes
        {
            get { return _bytesCount; }
        }

        public int MsgCount
        {
            get { return _msgCount;}
        }

        public int TotalBytes
        {
            get { return _totalBytesCount; }
        }
        
    }
}
