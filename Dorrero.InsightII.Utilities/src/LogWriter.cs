using System;
using System.IO;
using System.Threading;

namespace Dorrero.InsightII.Utilities
{
    /// <summary>
    /// Writes the application log. Logging runs between <see cref="Start"/> and <see cref="Stop"/>;
    /// calls outside that span are ignored. All members are thread-safe.
    /// </summary>
    public static class LogWriter
    {
        #region Nested Types

        /// <summary>
        /// The level (category) a log line is written with.
        /// </summary>
        public enum Level
        {
            APPLICATION,
            Critical,
            DataFlow,
            DBG,
            Dbg,
            DEBUG,
            Debug,
            ERROR,
            Error,
            Errors,
            FATAL,
            Fatal,
            INFO,
            Info,
            Information,
            L2_Entry,
            LevelWorkflow,
            Medium,
            Message,
            Normal,
            TRACE,
            Trace,
            Tracking,
            Urgent,
            Verbose,
            WARNING,
            Warning,
            WrkFlw
        }

        #endregion

        #region Private Members

        private const string LOG_FILE_NAME = "InsightII.log";
        private static readonly object _syncRoot = new object();
        private static StreamWriter _writer;

        #endregion

        #region Public Methods

        /// <summary>
        /// Opens the log file (appending) in the application's "Logs" folder.
        /// </summary>
        public static void Start()
        {
            lock (_syncRoot)
            {
                if (_writer == null)
                {
                    _writer = OpenLog(LOG_FILE_NAME);
                }
            }
        }

        /// <summary>
        /// Closes the log file.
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

        /// <summary>
        /// Writes a message with the given level.
        /// </summary>
        public static void Write(Level level, string message)
        {
            lock (_syncRoot)
            {
                if (_writer != null)
                {
                    _writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.Now,
                        Thread.CurrentThread.Name ?? Thread.CurrentThread.ManagedThreadId.ToString(), level, message);
                }
            }
        }

        /// <summary>
        /// Writes an exception, with its inner exceptions and stack trace, as an error.
        /// </summary>
        public static void Write(Exception exception)
        {
            Write(Level.Error, exception == null ? string.Empty : exception.ToString());
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Opens a log file for appending, with each line written through.
        /// </summary>
        internal static StreamWriter OpenLog(string fileName)
        {
            string path = Path.Combine(GlobalConstants.GetFileCreationDirectory("Logs"), fileName);
            return new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
        }

        #endregion
    }
}
