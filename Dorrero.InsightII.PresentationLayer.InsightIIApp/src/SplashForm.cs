#region Using Directives

using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Dorrero.InsightII.Utilities;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp.SplashScreen
{
    /// <summary>
    /// The start-up splash: a borderless window showing the background image. It runs its own
    /// message loop on its own thread, so it keeps painting (and fading) while the start-up thread
    /// is busy, and closes itself once asked to.
    /// </summary>
    public class SplashForm : Form
    {
        #region Class Variables

        private const int FADE_INTERVAL = 50;
        private const double FADE_STEP = 0.1;

        private readonly ManualResetEvent _shownEvent = new ManualResetEvent(false);
        private System.Windows.Forms.Timer _fadeTimer;
        private Thread _splashThread;
        private bool _fade;
        private double _opacityStep;

        #endregion

        #region Constructors

        public SplashForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackgroundImageLayout = ImageLayout.Center;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The colour drawn transparent: the window's background and the image's margin.
        /// </summary>
        public Color SetTransparentKey
        {
            set
            {
                BackColor = value;
                TransparencyKey = value;
            }
        }

        /// <summary>
        /// Whether the splash fades in when shown and out when closed.
        /// </summary>
        public bool SetFade
        {
            set { _fade = value; }
        }

        /// <summary>
        /// The image shown; the window takes its size.
        /// </summary>
        public Image SetBackgroundImage
        {
            set
            {
                BackgroundImage = value;
                ClientSize = value.Size;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the splash on a background thread of its own and returns at once.
        /// </summary>
        public void ShowSplashScreen()
        {
            LogWriter.Write(LogWriter.Level.WrkFlw, "IN: SplashForm -> ShowSplashScreen");
            _splashThread = new Thread(() => ShowDialog());
            _splashThread.Name = "Splash_Thread";
            _splashThread.IsBackground = true;
            _splashThread.SetApartmentState(ApartmentState.STA);
            _splashThread.Start();
        }

        /// <summary>
        /// Asks the splash to close (fading out first when fading is on) and returns once its
        /// window has closed and its thread has ended, so that only one thread drives the window
        /// system afterwards (each wait is bounded).
        /// </summary>
        public void CloseSplashScreen()
        {
            LogWriter.Write(LogWriter.Level.WrkFlw, "IN: SplashForm -> CloseSplashScreen");
            // The splash thread may still be creating the window; it gets a few seconds.
            if (_shownEvent.WaitOne(5000) && IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(StartClosing));
            }
            _splashThread.Join(5000);
        }

        #endregion

        #region Event Handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The timer is made here, on the splash thread, so that it ticks on that thread.
            _fadeTimer = new System.Windows.Forms.Timer();
            _fadeTimer.Interval = FADE_INTERVAL;
            _fadeTimer.Tick += new EventHandler(FadeTimer_Tick);
            if (_fade)
            {
                Opacity = 0;
                _opacityStep = FADE_STEP;
                _fadeTimer.Start();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _shownEvent.Set();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _fadeTimer.Dispose();
            base.OnFormClosed(e);
        }

        private void FadeTimer_Tick(object sender, EventArgs e)
        {
            double opacity = Opacity + _opacityStep;
            if (opacity >= 1)
            {
                Opacity = 1;
                _fadeTimer.Stop();
            }
            else if (opacity <= 0)
            {
                _fadeTimer.Stop();
                Close();
            }
            else
            {
                Opacity = opacity;
            }
        }

        #endregion

        #region Private Methods

        private void StartClosing()
        {
            if (_fade)
            {
                _opacityStep = -FADE_STEP;
                _fadeTimer.Start();
            }
            else
            {
                Close();
            }
        }

        #endregion
    }
}
