using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Result of an operation run by a BackGroundWorkerBaseForm. Result is null when the operation
    /// failed; ErrorString then holds the error text.
    /// </summary>
    public class AsyncOperationEventArgs : EventArgs
    {
        public AsyncOperationEventArgs(object result, string errorString)
        {
            Result = result;
            ErrorString = errorString;
        }

        public object Result { get; private set; }
        public string ErrorString { get; private set; }
    }

    /// <summary>
    /// Base of the wait and progress forms. StartOperation shows the form modally over its owner
    /// while BackgroundWorker_DoWork runs on a background worker, closes it when the work ends and
    /// raises OnAsyncResult before returning, so callers may wait for the result right after it.
    /// </summary>
    public class BackGroundWorkerBaseForm : Form
    {
        #region Private Members

        private readonly IWin32Window _ownerWindow;
        private BackgroundWorker _backgroundWorker;
        private AsyncOperationEventArgs _asyncResult = new AsyncOperationEventArgs(null, string.Empty);
        private bool _showErrorMessage;

        #endregion

        #region Events

        /// <summary>
        /// Raised once the form has closed, with the operation's result or error.
        /// </summary>
        public event EventHandler<AsyncOperationEventArgs> OnAsyncResult;

        #endregion

        #region Constructor

        /// <summary>
        /// The form has no close box, so it stays up until the operation ends.
        /// </summary>
        /// <param name="ownerWindow">Window the form is shown over.</param>
        public BackGroundWorkerBaseForm(IWin32Window ownerWindow)
        {
            _ownerWindow = ownerWindow;
            ControlBox = false;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the operation and returns after OnAsyncResult has been raised.
        /// </summary>
        public void StartOperation()
        {
            LogWriter.Write(LogWriter.Level.Verbose, "In: " + GetType().Name + " -> StartOperation");
            ShowDialog(_ownerWindow);
            if (OnAsyncResult != null)
            {
                OnAsyncResult(this, _asyncResult);
            }
            Dispose();
            LogWriter.Write(LogWriter.Level.Verbose, "Out: " + GetType().Name + " -> StartOperation");
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates the worker and wires its DoWork and RunWorkerCompleted to the virtual handlers.
        /// Called once by each derived constructor.
        /// </summary>
        protected virtual void InitializeBackgoundWorker()
        {
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += (sender, e) =>
            {
                LogWriter.Write(LogWriter.Level.Verbose, "In: " + GetType().Name + " -> BackgroundWorker_DoWork");
                try
                {
                    BackgroundWorker_DoWork(sender, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Verbose, "Out: " + GetType().Name + " -> BackgroundWorker_DoWork");
                }
            };
            _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// The operation, run on the worker thread; e.Result becomes the result.
        /// </summary>
        protected virtual void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the UI thread: keeps the result (or the error text) and closes the form.
        /// </summary>
        protected virtual void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LogWriter.Write(e.Error);
                _asyncResult = new AsyncOperationEventArgs(null, e.Error.Message);
                if (_showErrorMessage)
                {
                    MessageBox.Show(this, e.Error.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                _asyncResult = new AsyncOperationEventArgs(e.Result, string.Empty);
            }
            Close();
        }

        /// <summary>
        /// Builds the plain wait layout: a caption over a running progress bar.
        /// </summary>
        /// <param name="caption">Text telling what is being done.</param>
        /// <param name="showErrorMessage">Whether a failure is shown to the user before closing.</param>
        protected void InitializeWaitLayout(string caption, bool showErrorMessage)
        {
            _showErrorMessage = showErrorMessage;
            Text = AppResources.INSIGHT_II;
            ClientSize = new System.Drawing.Size(340, 90);
            ProgressBar progressBar = new ProgressBar();
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.Dock = DockStyle.Bottom;
            Label label = new Label();
            label.Text = caption;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label.Dock = DockStyle.Fill;
            Controls.Add(label);
            Controls.Add(progressBar);
        }

        /// <summary>
        /// Starts the operation once the form is on screen.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _backgroundWorker.RunWorkerAsync();
        }

        #endregion
    }
}
