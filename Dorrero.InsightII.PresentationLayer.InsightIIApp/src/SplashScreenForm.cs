using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Resources;
using DevExpress.XtraEditors;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// A splash form run on its own thread. It fades in, then fades out and closes itself.
    /// </summary>
    public class SplashScreenForm : DevExpress.XtraEditors.XtraForm
	{
		private const int					TIMER_INTERVAL		= 50;
		private static SplashScreenForm	ms_frmSplash;
		private static Thread				ms_oThread;
		/// <summary>
		/// At one tick per 50 ms, fading in takes 20 ticks (about 1 s) and fading out about 13
		/// ticks (about 0.65 s).
		/// </summary>
		private double						m_dblOpacityIncrement = 0.05;
		private double						m_dblOpacityDecrement = 0.08;
		private double						m_dblCompletionFraction;
		private double						m_dblPBIncrementPerTimerInterval = 0.015;
		private double						m_dblLastCompletionFraction;
		private bool						m_bFirstLaunch;
		private int							m_iActualTicks;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Timer timer2;
		private System.ComponentModel.IContainer components;


        public SplashScreenForm()
		{
			InitializeComponent();
			Opacity = 0.00;
			timer1.Interval = TIMER_INTERVAL;
			timer1.Start();
            // timer2 is started on Load, so the fade-out begins two seconds after the form
            // appears.
            timer2.Interval = 2000;
		}

        public static Thread SplashScreenThread
        {
            get { return ms_oThread; }
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
			// 
			// SplashScreenForm
			// 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.AutoSize = true;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BackgroundImage = global::Dorrero.InsightII.PresentationLayer.InsightIIApp.Properties.Resources.Splash;
			this.ClientSize = new System.Drawing.Size(402, 256);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SplashScreenForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SplashScreen";
			this.Load += new System.EventHandler(this.SplashScreen_Load);
			this.ResumeLayout(false);
		}
		#endregion


		/// <summary>
		/// A static method to create the thread and
		/// launch the SplashScreen.
		/// </summary>
		static public void ShowSplashScreen()
		{
			if(ms_frmSplash != null)
				return;
			
			ms_oThread = new Thread(new ThreadStart(ShowForm));
			// A background thread does not keep the process alive after the main form exits.
			ms_oThread.IsBackground = true;
            // Windows Forms needs an STA thread to run a form's message loop.
            ms_oThread.ApartmentState = ApartmentState.STA;
			ms_oThread.Start();
		}
		
		static public SplashScreenForm SplashForm
		{
			get
			{
				return ms_frmSplash;
			}
		}

        #region Static Methods

        /// <summary>
		/// A private entry point for the thread.
		/// </summary>
		private static void ShowForm()
		{
			ms_frmSplash = new SplashScreenForm();

			// Runs this thread's message loop until the form closes.
			ms_frmSplash.ShowDialog();

			//just a precaution
			ms_oThread.Abort();
		}

		/// <summary>
		/// A static method exposed to any thread that will
		/// close the splash screen. This method doesn't
		/// really "close" anything, it sets a flag that
		/// starts the window fading, and then the window
		/// closes itself when it is transparent.
		/// </summary>
		static public void CloseForm()
		{
			if((ms_frmSplash != null) && (!ms_frmSplash.IsDisposed))
				ms_frmSplash.m_dblOpacityIncrement = -ms_frmSplash.m_dblOpacityDecrement;

			// Clearing the reference lets ShowSplashScreen start a new splash later. The fading
			// form keeps running through its timer.
			ms_frmSplash = null;
		}

        #endregion

		private void timer1_Tick( object sender, EventArgs e )
		{
			//if we are fading in then alter the opacity until
			//we are solid or have peaked at our max transparency.
			if ( m_dblOpacityIncrement > 0 )
			{
				m_iActualTicks ++;
				
				if(Opacity < 1.00)
					Opacity += m_dblOpacityIncrement;
			}
			else
			{
				//otherwise we are fading out so slowly
				//check are we transparent yet
				if( Opacity > 0.00 )
					Opacity += m_dblOpacityIncrement;
				else
					Close();
			}
			
			if(!m_bFirstLaunch && m_dblLastCompletionFraction < m_dblCompletionFraction)
				m_dblLastCompletionFraction += m_dblPBIncrementPerTimerInterval;
			
		}

        private void timer2_Tick(object sender, EventArgs e)
        {
            // Stopped first so that the fade-out is requested only once.
            timer2.Stop();
            SplashScreenForm.CloseForm();
        }

        

        private void SplashScreen_Load(object sender, EventArgs e)
        {
            timer2.Start();
        }

	}
}
