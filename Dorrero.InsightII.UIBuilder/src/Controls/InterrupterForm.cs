using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Dorrero.InsightII.UIBuilder.ExtraDisplayObjects;

namespace Dorrero.InsightII.UIBuilder.Controls
{
    /// <summary>
    /// The "Interrupter" extra display: the closing and opening bars of an interrupter timer over
    /// their hatched legend, and the share of the cycle the actuator moves.
    /// </summary>
    internal class InterrupterForm : Form
    {
        private VBarPanel _vBarPanel;
        private HatchedLabel _closingLabel;
        private HatchedLabel _openingLabel;
        private Label _speedLabel;

        public InterrupterForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The interrupter drawn by the bars.
        /// </summary>
        public InterrupterObject DrawObject
        {
            get { return _vBarPanel.DrawObject; }
            set
            {
                _vBarPanel.DrawObject = value;
                UpdateSpeed();
            }
        }

        /// <summary>
        /// The view invalidates the form after each edit of a diagram parameter, so the speed is
        /// read again here.
        /// </summary>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            UpdateSpeed();
            base.OnInvalidated(e);
        }

        private void UpdateSpeed()
        {
            InterrupterObject drawObject = _vBarPanel.DrawObject;
            _speedLabel.Text = drawObject == null ? string.Empty
                : string.Format(CultureInfo.CurrentCulture, "Moving time: {0} %", drawObject.CalculateSpeed());
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._vBarPanel = new VBarPanel();
            this._closingLabel = new HatchedLabel();
            this._openingLabel = new HatchedLabel();
            this._speedLabel = new Label();
            this.SuspendLayout();
            this._vBarPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._vBarPanel.Location = new Point(10, 10);
            this._vBarPanel.Size = new Size(200, 190);
            this._closingLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this._closingLabel.HatchColor = Color.Gray;
            this._closingLabel.Location = new Point(10, 205);
            this._closingLabel.Size = new Size(100, 20);
            this._closingLabel.Text = "Closing";
            this._closingLabel.TextAlign = ContentAlignment.MiddleCenter;
            this._openingLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._openingLabel.HatchColor = Color.Red;
            this._openingLabel.Location = new Point(110, 205);
            this._openingLabel.Size = new Size(100, 20);
            this._openingLabel.Text = "Opening";
            this._openingLabel.TextAlign = ContentAlignment.MiddleCenter;
            this._speedLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._speedLabel.Location = new Point(10, 230);
            this._speedLabel.Size = new Size(200, 20);
            this.ClientSize = new Size(220, 255);
            this.Controls.Add(this._vBarPanel);
            this.Controls.Add(this._closingLabel);
            this.Controls.Add(this._openingLabel);
            this.Controls.Add(this._speedLabel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "InterrupterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Interrupter";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
