using System;
using System.IO;

namespace Dorrero.InsightII.Utilities
{
    /// <summary>
    /// Writes the communication trace (frames sent to and received from devices) to its own log
    /// file, opened on the first write. Thread-safe.
    /// </summary>
    public static class CommunicationLogger
    {
        private const string LOG_FILE_NAME = "Communication.log";
        private static readonly object _syncRoot = new object();
        private static StreamWriter _writer;

        /// <summary>
        /// Writes one line to the communication log.
        /// </summary>
        public static void Write(string message)
        {
            lock (_syncRoot)
            {
                if (_writer == null)
                {
                    _writer = LogWriter.OpenLog(LOG_FILE_NAME);
                }
                _writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1}", DateTime.Now, message);
            }
        }

        /// <summary>
        /// Closes the communication log.
        /// </summary>
        public static void Stop()
        {
            lock (_syncRoot)
            {
                if (_writer != null)
                {
                    _writer.Dispose();
                    _writer = null;
                }
            }
        }
    }
}
