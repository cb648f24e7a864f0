using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Dorrero.InsightII.UIBuilder.Controls
{
    /// <summary>
    /// A label which inherits from the standard .NET label but allows the hatch colors to be set
    /// when the label is used to denote a slider state.
    /// </summary>
    public class HatchedLabel : Label
    {
        /// <summary>
        /// Holds the components built by InitializeComponent, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public HatchedLabel()
        {
            InitializeComponent();
            // The hatch is red unless a caller sets HatchColor.
            HatchColor = Color.Red;     // Red is the default
        }

        /// <summary>
        /// Color of the hatch pattern.
        /// </summary>
        [ReadOnly(false)]
        public Color HatchColor
        {
            get;
            set;
        }

        /// <summary>
        /// Called to enable the hatched pattern to be painted in the background.
        /// This is done before the standard paint event to draw the label above it.
        /// </summary>
        /// <param name="pe">The paint event arguments</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // The hatch fills the whole client area first and the base paint draws the text on
            // top, so this order must stay. A new brush is made and disposed on each paint.
            using (Brush hatchBrush = new HatchBrush(
                  HatchStyle.DarkDownwardDiagonal,
                  HatchColor))
            {
                pe.Graphics.FillRectangle(hatchBrush, ClientRectangle);
            }

            // The hatch is already drawn, so the base paint adds the label text over it.
            base.OnPaint(pe);
        }
    }
}
