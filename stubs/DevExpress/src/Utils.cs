// Stand-in for DevExpress WinForms (DevExpress.Utils and its sub-namespaces, DevExpress.Skins,
// DevExpress.Data.Filtering), written on plain WinForms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>Horizontal alignment of a cell's text.</summary>
    public enum HorzAlignment { Default, Near, Center, Far }

    /// <summary>Icon shown beside a tool tip text.</summary>
    public enum ToolTipIconType { None, Hand, Asterisk }

    /// <summary>Text layout options of an appearance.</summary>
    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    /// <summary>Colours and text options of a cell, row or editor; an empty colour means "not set".</summary>
    public class AppearanceObject
    {
        private Color _backColor = Color.Empty;
        private readonly TextOptions _textOptions = new TextOptions();

        internal event EventHandler Changed;

        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                if (_backColor == value) return;
                _backColor = value;
                if (Changed != null) Changed(this, EventArgs.Empty);
            }
        }

        public TextOptions TextOptions { get { return _textOptions; } }
    }

    /// <summary>Tool tip shown for an object under the mouse.</summary>
    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object @object, string text, ToolTipIconType iconType)
        {
            Object = @object;
            Text = text;
            IconType = iconType;
        }

        public object Object { get; set; }
        public string Text { get; set; }
        public ToolTipIconType IconType { get; set; }
    }

    /// <summary>Text of a tool tip about to be shown.</summary>
    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public string ToolTip { get; set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, Point position)
        {
            SelectedControl = control;
            ControlMousePosition = position;
        }

        public Control SelectedControl { get; private set; }
        public Point ControlMousePosition { get; private set; }
        public ToolTipControlInfo Info { get; set; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>
    /// Asks its handler what lies under the mouse of each client control (children included) and
    /// shows that object's text in a WinForms ToolTip until the mouse reaches another object.
    /// </summary>
    public class ToolTipController : Component
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private Control _shownOn;
        private object _shownObject;

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        public void AddClientControl(Control control)
        {
            Hook(control, control);
        }

        private void Hook(Control client, Control control)
        {
            control.MouseMove += (s, e) => OnMouseMove(client, client.PointToClient(control.PointToScreen(e.Location)));
            control.MouseLeave += (s, e) =>
            {
                if (!client.ClientRectangle.Contains(client.PointToClient(Control.MousePosition))) HideTip();
            };
            control.ControlAdded += (s, e) => Hook(client, e.Control);
            foreach (Control child in control.Controls) Hook(client, child);
        }

        private void OnMouseMove(Control client, Point position)
        {
            ToolTipControllerGetActiveObjectInfoEventArgs args = new ToolTipControllerGetActiveObjectInfoEventArgs(client, position);
            if (GetActiveObjectInfo != null) GetActiveObjectInfo(this, args);
            ToolTipControlInfo info = args.Info;
            if (info == null || string.IsNullOrEmpty(info.Text))
            {
                HideTip();
                return;
            }
            if (_shownOn == client && Equals(_shownObject, info.Object)) return;
            HideTip();
            _toolTip.ToolTipIcon = info.IconType == ToolTipIconType.Hand ? ToolTipIcon.Error
                : info.IconType == ToolTipIconType.Asterisk ? ToolTipIcon.Info : ToolTipIcon.None;
            _toolTip.Show(info.Text, client, position.X + 12, position.Y + 18);
            _shownOn = client;
            _shownObject = info.Object;
        }

        private void HideTip()
        {
            if (_shownOn != null) _toolTip.Hide(_shownOn);
            _shownOn = null;
            _shownObject = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Drawing helper over one Graphics.</summary>
    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }

        public void FillRectangle(Brush brush, Rectangle rect)
        {
            Graphics.FillRectangle(brush, rect);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Off-screen buffer for an area of a target Graphics; Render copies it onto the target.</summary>
    public class XtraBufferedGraphics : IDisposable
    {
        private readonly Bitmap _buffer;
        private readonly Graphics _target;
        private readonly Rectangle _bounds;

        internal XtraBufferedGraphics(Graphics target, Rectangle bounds)
        {
            _target = target;
            _bounds = bounds;
            _buffer = new Bitmap(Math.Max(1, bounds.Width), Math.Max(1, bounds.Height));
            Graphics = Graphics.FromImage(_buffer);
            Graphics.TranslateTransform(-bounds.X, -bounds.Y);
        }

        public Graphics Graphics { get; private set; }

        public void Render()
        {
            _target.DrawImage(_buffer, new Rectangle(_bounds.Location, _buffer.Size));
        }

        public void Dispose()
        {
            Graphics.Dispose();
            _buffer.Dispose();
        }
    }

    public class XtraBufferedGraphicsManager
    {
        private static readonly XtraBufferedGraphicsManager _current = new XtraBufferedGraphicsManager();

        public static XtraBufferedGraphicsManager Current { get { return _current; } }

        public XtraBufferedGraphics Allocate(Graphics target, Rectangle bounds)
        {
            return new XtraBufferedGraphics(target, bounds);
        }
    }
}

namespace DevExpress.Utils.Controls
{
    /// <summary>Base of the editor controls: a double-buffered plain control.</summary>
    public class ControlBase : Control
    {
        public ControlBase()
        {
            DoubleBuffered = true;
        }
    }
}

namespace DevExpress.Utils.Serializing
{
    /// <summary>Marks a property as part of a saved layout.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XtraSerializablePropertyAttribute : Attribute
    {
    }
}

namespace DevExpress.Skins
{
    /// <summary>Look-and-feel settings of an editor; the plain controls always draw with the system look.</summary>
    public class UserLookAndFeel
    {
        public UserLookAndFeel()
        {
            UseDefaultLookAndFeel = true;
        }

        public bool UseDefaultLookAndFeel { get; set; }
    }
}

namespace DevExpress.Data.Filtering
{
    /// <summary>How a filter compares text.</summary>
    public enum FilterCondition { Contains, StartsWith, Like }
}
