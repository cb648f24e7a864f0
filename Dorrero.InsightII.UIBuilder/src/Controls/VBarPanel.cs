using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Dorrero.InsightII.UIBuilder.ExtraDisplayObjects;

namespace Dorrero.InsightII.UIBuilder.Controls
{
    /// <summary>
    /// Class to render the v-bar controls on the UI for analog and suppression up and down limits.
    /// </summary>
    class VBarPanel : Panel
    {
        /// <summary>
        /// Holds the components built by InitializeComponent, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private InterrupterObject interrupterObject = null;

        /// <summary>
        /// Clean up the component on disposal
        /// </summary>
        /// <param name="disposing">Flag whether to remove all managed resources or not</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            } 
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public VBarPanel()
        {
            InitializeComponent();

            // Set the control styles for double buffering 
            SetStyle(ControlStyles.DoubleBuffer, true);
            // ResizeRedraw repaints on every resize, because both bar heights scale with the
            // control height.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // UserPaint with AllPaintingInWmPaint leaves all drawing to OnPaint and skips the
            // separate background erase.
            SetStyle(ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Interrupter Object property.
        /// </summary>
        public InterrupterObject DrawObject
        {
            get { return interrupterObject; }
            set { interrupterObject = value; }
        }

        /// <summary>
        /// Handles the paint event for the control.
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // With nothing to draw only the standard panel painting runs.
            if (interrupterObject == null)
            {
                base.OnPaint(e);
                return;
            }
            
            // The lock on SyncRoot keeps the values from changing mid-paint; an exception before
            // the Exit at the end leaves it held.
            System.Threading.Monitor.Enter(interrupterObject.SyncRoot);

            // Init the graphics object for the paint event
            Graphics gridGraphics = e.Graphics;
            // The left half shows the closing contact and the right half the opening contact.
            RectangleF leftHalfRect = new RectangleF(0, 0, (Size.Width * 0.5f), Size.Height);
            RectangleF rightHalfRect = new RectangleF(new PointF((leftHalfRect.X + (Size.Width * 0.5f)), leftHalfRect.Y),
                new SizeF(Size.Width * 0.5f, Size.Height));

            // Init a memory bitmap to buffer the paint before the final paint to the control
            Bitmap memoryBitmap = new Bitmap(Size.Width, Size.Height);
            using (Graphics memoryGraphics = Graphics.FromImage(memoryBitmap))
            {
                memoryGraphics.SmoothingMode = SmoothingMode.HighQuality;

                // Check the closing V-Bar data
                if (interrupterObject.ClosingValue == interrupterObject.ClosingRangeMin ||
                    interrupterObject.ClosingValue == interrupterObject.ClosingRangeMax)
                {
                    // If the value is at one extreme of the range, we need to handle it differently
                    // First check to see if the closing range min is invalid
                    Brush infoBrush = null;

                    // At an end of the range the whole half is filled with one brush. IsStartOpen
                    // swaps which end is solid and which is hatched.
                    if (interrupterObject.IsStartOpen == true)
                    {
                        if (interrupterObject.ClosingValue == interrupterObject.ClosingRangeMin)
                        {
                            // Show the information as invalid range
                            infoBrush = new SolidBrush(Color.SkyBlue);
                        }
                        else
                        {
                            // Show the out of bounds range
                            infoBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal,
                                Color.Gray);
                        }
                    }
                    else
                    {
                        // B Start
                        if (interrupterObject.ClosingValue == interrupterObject.ClosingRangeMin)
                        {
                            // Show the out of bounds range
                            infoBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal,
                                Color.Gray);
                        }
                        else
                        {
                            // Show the information as invalid range
                            infoBrush = new SolidBrush(Color.SkyBlue);
                        }
                    }

                    memoryGraphics.FillRectangle(infoBrush, leftHalfRect);

                    // Remove brushes
                    infoBrush.Dispose();

                }
                else
                {
                    // Closing contact is from min to max, so handle it normally            

                    float percentRangeCompleteClosing = ((float)Math.Abs(this.interrupterObject.ClosingValue - this.interrupterObject.ClosingRangeMin) / 
                        (float)Math.Abs(this.interrupterObject.ClosingRangeMax - this.interrupterObject.ClosingRangeMin)) * 100f;
                    // The bar height is the value's share of the range, measured from the minimum,
                    // times the height. Example: value 60, range 20 to 100, height 200 gives 100
                    // pixels. Min equal to max divides by zero.
                    float calculatedLengthOfMemBarClosing = (((float)this.Height * percentRangeCompleteClosing) / 100f);

                    // Set the brush for the bar split
                    Brush barSplitBrush = null;
                    Brush barBrush = null;

                    // When IsStartOpen is false the background is hatched and the bar solid; when
                    // true the two are swapped.
                    if (interrupterObject.IsStartOpen == false)
                    {
                        // Set the bar split brush
                        barSplitBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal, Color.Gray);
                        barBrush = new SolidBrush(Color.SkyBlue);
                    }
                    else
                    {
                        barSplitBrush = new SolidBrush(Color.SkyBlue);
                        barBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal, Color.Gray);
                    }

                    // Set the ETR background with the bar split
                    memoryGraphics.FillRectangle(barSplitBrush, leftHalfRect);

                    // Calculate the direction and height of the bar
                    RectangleF memoryRectangle = new RectangleF(0, (Size.Height - calculatedLengthOfMemBarClosing), (float)(Size.Width * 0.5), calculatedLengthOfMemBarClosing);

                    // Draw the closing contact range part of the memory bitmap
                    memoryGraphics.FillRectangle(barBrush, memoryRectangle);
                    // The brushes are disposed here because they are created fresh on each paint.
                    barBrush.Dispose();
                    barSplitBrush.Dispose();
                }

                // Check the opening V-Bar data
                if (interrupterObject.OpeningValue == interrupterObject.OpeningRangeMin ||
                    interrupterObject.OpeningValue == interrupterObject.OpeningRangeMax)
                {
                    // If the value is at one extreme of the range, we need to handle it differently
                    // First check to see if the opening range min is invalid
                    Brush infoBrush = null;

                    // The opening half uses the same rules as the closing half, drawn in yellow
                    // and red.
                    if (interrupterObject.IsStartOpen == true)
                    {
                        if (interrupterObject.OpeningValue == interrupterObject.OpeningRangeMin)
                        {
                            // Show the information as invalid range
                            infoBrush = new SolidBrush(Color.Yellow);
                        }
                        else
                        {
                            // Show the out of bounds range
                            infoBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal,
                                Color.Red);
                        }
                    }
                    else
                    {
                        // B Start
                        if (interrupterObject.OpeningValue == interrupterObject.OpeningRangeMin)
                        {
                            // Show the out of bounds range
                            infoBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal,
                                Color.Red);
                        }
                        else
                        {
                            // Show the information as invalid range
                            infoBrush = new SolidBrush(Color.Yellow);
                        }
                    }

                    memoryGraphics.FillRectangle(infoBrush, rightHalfRect);

                    // Remove brushes
                    infoBrush.Dispose();
                }
                else
                {
                    // Opening contact is from min to max, so handle it normally
                    float percentRangeCompleteOpening = ((float)Math.Abs(this.interrupterObject.OpeningValue - this.interrupterObject.OpeningRangeMin) /
                        (float)Math.Abs(this.interrupterObject.OpeningRangeMax - this.interrupterObject.OpeningRangeMin)) * 100f;
                    // Same share-of-range scaling as the closing bar. Example: value 30, range 0
                    // to 60, height 100 gives 50 pixels.
                    float calculatedLengthOfMemBarOpening = (((float)this.Height * percentRangeCompleteOpening) / 100f);


                    // Set the brush for the bar split
                    Brush barSplitBrush = null;
                    Brush barBrush = null;

                    if (interrupterObject.IsStartOpen == false)
                    {
                        // Set the bar split brush
                        barSplitBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal, Color.Red);
                        barBrush = new SolidBrush(Color.Yellow);
                    }
                    else
                    {
                        barSplitBrush = new SolidBrush(Color.Yellow);
                        barBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal, Color.Red);
                    }

                    // Set the ETR background with the bar split
                    memoryGraphics.FillRectangle(barSplitBrush, rightHalfRect);

                    // The bar is anchored to the bottom of the right half and grows upward.
                    RectangleF memoryRectangle = new RectangleF(Size.Width * 0.5f, (Size.Height - calculatedLengthOfMemBarOpening), (Size.Width * 0.5f), calculatedLengthOfMemBarOpening);
                    // Draw the opening contact range part of the memory bitmap
                    memoryGraphics.FillRectangle(barBrush, memoryRectangle);
                    barBrush.Dispose();
                    barSplitBrush.Dispose();
                }
            }

            // Draw the memory bitmap on the panel
            gridGraphics.DrawImage(memoryBitmap, ClientRectangle);
            // The bitmap is disposed only after it has been drawn to the panel.
            memoryBitmap.Dispose();
            System.Threading.Monitor.Exit(interrupterObject.SyncRoot);
        }
    }
}
