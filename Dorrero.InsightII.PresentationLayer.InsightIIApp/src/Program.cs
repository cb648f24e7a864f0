#region Using System directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dorrero.InsightII.Resources;
using System.Diagnostics;
using System.Threading;
using Dorrero.InsightII.Utilities;
using System.IO;
using Dorrero.Resources;
using Dorrero.InsightII.PresentationLayer.InsightIIApp.SplashScreen;
#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            bool isAppAlreadyRunningFlag;

            // The out flag is true only when this call created the mutex and so owns it; that is
            // what marks the first instance. The using block keeps the mutex alive until Main
            // returns, so later launches keep seeing it held while the main window runs.
            using (Mutex mutex = new Mutex(true, AppResources.INSIGHT_II, out isAppAlreadyRunningFlag))
            {
                if (isAppAlreadyRunningFlag)
                {
                    Thread.CurrentThread.Name = "UI_Thread";

                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // CatchException routes exceptions on the UI thread to ThreadException instead
                    // of ending the process; this must be set before any form or control is
                    // created.
                    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                    Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                    // This handler sees exceptions from other threads and from outside the message
                    // loop, and the process may still be ending when it returns.
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                    Application.ApplicationExit += new EventHandler(Application_ApplicationExit);

                    // Logging starts before the splash screen and the login so errors raised by
                    // them can be written; it is stopped in Application_ApplicationExit.
                    LogWriter.Start();

                    // Show splash screen during startup of the application
                    SplashForm splashForm = new SplashForm();
                    splashForm.SetTransparentKey = Color.Fuchsia;
                    splashForm.SetFade = true;
                    splashForm.SetBackgroundImage = Properties.Resources.InsightII_Splash_WithBorder;
                    splashForm.ShowSplashScreen();
                    // The splash stays up for a fixed time; the UI thread is blocked for all of
                    // it.
                    Thread.Sleep(3700);
                    splashForm.CloseSplashScreen();

                    AppLoginForm loginForm = new AppLoginForm();
                    loginForm.ShowInTaskbar = true;
                    DialogResult result = loginForm.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        // Get an instance of the mainform.
                        MainForm mainForm = new MainForm();

                        // Display the main application window to the user and
                        // allow them to view/configure device
                        if (args.Length > 0)
                        {
                            //a file has been double-clicked in explorer and its path passed in as argument args[]

                            //get the file path of doubleclicked file
                            string filepath = args[0];

                            // The extension check ignores case, so ".ICF" and ".icf" both match.
                            // Only args[0] is looked at; any further arguments are ignored.
                            if (string.Compare(Path.GetExtension(filepath), ".icf", true) == 0)
                            {
                                mainForm.FetchOfflineConfiguration(filepath);
                            }
                            else if (string.Compare(Path.GetExtension(filepath), ".idf", true) == 0)
                            {
                                mainForm.LoadIdfFile(filepath);
                            }
                            else
                            {
                                MessageBox.Show(
                                    String.Format(
                                        CommonAppResources.INVALID_FILE,
                                        filepath),
                                    CommonAppResources.INVALID_FILE_TITLE);
                            }
                        }

                        // The login level is copied before the login form is closed and before the
                        // message loop starts.
                        mainForm.CurrentLoginLevel = loginForm.ChosenLoginLevel;

                        if (loginForm != null)
                        {
                            // Close the Login form
                            loginForm.Close();
                        }

                        Application.Run(mainForm);
                    }
                    else
                    {
                        if (loginForm != null)
                        {
                            // Close the Login form
                            loginForm.Close();
                        }
                    }
                }
                else
                {
                    Process current = Process.GetCurrentProcess();

                    foreach (Process process in Process.GetProcessesByName(current.ProcessName))
                    {
                        // GetProcessesByName also returns this process, so it is skipped by Id;
                        // the loop acts on the first other instance found and then stops.
                        if (process.Id != current.Id)
                        {
                            // A file passed to a second launch is never opened here; the user is
                            // only told to open it from the running instance.
                            if (args.Length > 0)
                            {
                                MessageBox.Show("Insight 2 is already running. Please open the file using File menu.", AppResources.INSIGHT_II);
                            }
                            else
                            {
                                MessageBox.Show("Insight 2 is already running.", AppResources.INSIGHT_II);
                            }
                            // Best guess if SetForegroundWindow() fails; maybe the window is 
                            //  minimized or maybe another app is on top
                            NativeMethods.SetForegroundWindow(process.MainWindowHandle);
                            // SW_SHOW is sent after SetForegroundWindow so a hidden window is
                            // still shown if bringing it forward did not take effect.
                            // MainWindowHandle is zero when that process has no main window yet.
                            NativeMethods.ShowWindow(process.MainWindowHandle, ((int)NativeMethods.ShowWindowCommands.SW_SHOW));

                            break;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Handle the UI exceptions by showing a dialog box, and asking the user whether
        /// or not they wish to abort execution.
        /// NOTE: This exception cannot be kept from terminating the application - it can only 
        /// log the event, and inform the user about it. 
        /// </summary>
        /// <param name="sender">object in which the event occurs</param>
        /// <param name="e">exception information</param>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject is not always an Exception; if the cast fails, the catch below
                // shows the fallback message and exits.
                Exception ex = (Exception)e.ExceptionObject;

                // Write the error to the log file
                LogWriter.Write(LogWriter.Level.FATAL, "Current domain Unhandled exception.");
                LogWriter.Write(ex);

                // Once IsTerminating is true the process ends whatever is done here, so only the
                // log is written and no choice is offered.
                if (!e.IsTerminating)
                {
                    if (ShowThreadExceptionDialog("Unhandled Exception", ex) == DialogResult.Abort)
                    {
                        // To make sure that all the backend resource allocation are released
                        Application.Exit();
                    }
                }
            }
            catch (Exception exc)
            {
                try
                {
                    MessageBox.Show("Fatal Non-UI Error. Could not write the error to the event log. Reason: "
                        + exc.Message,
                        "Fatal Non-UI Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                finally
                {
                    // To make sure that all the backend resource allocation are released
                    Application.Exit();
                }
            }
        }

        /// <summary>
        /// Handle the UI exceptions by showing a dialog box, and asking the user whether
        /// or not they wish to abort execution.
        /// </summary>
        /// <remarks>Use Application.SetUnhandleExceptionMode</remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Starts as Cancel so that a failure before the dialog returns is never taken as
            // Abort.
            DialogResult result = DialogResult.Cancel;
            try
            {
                // Write the error to the log file
                LogWriter.Write(LogWriter.Level.FATAL, "Application Thread exception.");
                result = ShowThreadExceptionDialog("Windows Forms Error", e.Exception);
            }
            catch
            {
                try
                {
                    // The button pressed here is not read; the finally block always exits.
                    MessageBox.Show("Fatal Windows Forms Error",
                        "Fatal Windows Forms Error",
                        MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
                }
                finally
                {
                    Application.Exit();
                }
            }

            // Exits the program when the user clicks Abort.
            if (result == DialogResult.Abort)
            {
                Application.Exit();
            }
        }

        static void Application_ApplicationExit(object sender, EventArgs e)
        {
            // Both loggers are stopped on exit so their output is ended after the last message has
            // been handled.
            CommunicationLogger.Stop();
            LogWriter.Stop();
        }

        /// <summary>
        /// Creates the error message and displays it.
        /// </summary>
        /// <param name="title">The caption of the message box.</param>
        /// <param name="e">The exception that has occured.</param>
        private static DialogResult ShowThreadExceptionDialog(string title, Exception e)
        {
            string errorMessage = "An application error occurred. " +
                "Please contact the adminstrator with the following information:\n\n";
            errorMessage = errorMessage + e.Message + Environment.NewLine;
            errorMessage = errorMessage + Environment.NewLine;
            errorMessage = errorMessage + "Stack Trace:" + Environment.NewLine;
            errorMessage = errorMessage + e.StackTrace + Environment.NewLine;

            // Only the inner exception's stack trace is added, not its message, and only one level
            // of nesting.
            if (e.InnerException != null)
            {
                errorMessage = errorMessage + "Inner Exception, Stack Trace:"
                    + Environment.NewLine
                    + e.InnerException.StackTrace;
            }

            // Retry and Ignore are treated alike by both callers: execution simply carries on.
            // Only Abort leads to exit.
            return MessageBox.Show(errorMessage, title,
                MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
        }
    }
}
