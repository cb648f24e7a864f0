// Stand-in for DevExpress WinForms (DevExpress.XtraEditors.Registrator, .ViewInfo, .Drawing and
// DevExpress.Accessibility), written on plain WinForms: view infos lay an editor out in a rectangle,
// painters draw it there with ControlPaint, for printing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Registrator
{
    /// <summary>Names the static method that registers a custom repository item.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UserRepositoryItemAttribute : Attribute
    {
        public UserRepositoryItemAttribute(string registerMethodName)
        {
            RegisterMethodName = registerMethodName;
        }

        public string RegisterMethodName { get; private set; }
    }

    /// <summary>The types that make up an editor kind, under its editor name.</summary>
    public class EditorClassInfo
    {
        public EditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType,
            BaseEditPainter painter, bool designTimeVisible, Image image, Type accessibleType)
        {
            Name = name;
            EditorType = editorType;
            RepositoryType = repositoryType;
            ViewInfoType = viewInfoType;
            Painter = painter;
            DesignTimeVisible = designTimeVisible;
            Image = image;
            AccessibleType = accessibleType;
        }

        public string Name { get; private set; }
        public Type EditorType { get; private set; }
        public Type RepositoryType { get; private set; }
        public Type ViewInfoType { get; private set; }
        public BaseEditPainter Painter { get; private set; }
        public bool DesignTimeVisible { get; private set; }
        public Image Image { get; private set; }
        public Type AccessibleType { get; private set; }

        internal BaseEdit CreateEditor()
        {
            return (BaseEdit)Activator.CreateInstance(EditorType);
        }

        internal RepositoryItem CreateRepositoryItem()
        {
            return (RepositoryItem)Activator.CreateInstance(RepositoryType);
        }
    }

    public class EditorClassInfoCollection : Collection<EditorClassInfo>
    {
        /// <summary>The entry registered last under a name, or null.</summary>
        public EditorClassInfo this[string name]
        {
            get
            {
                for (int i = Count - 1; i >= 0; i--)
                    if (Items[i].Name == name) return Items[i];
                return null;
            }
        }
    }

    /// <summary>The registry of editor kinds by editor name.</summary>
    public class EditorRegistrationInfo
    {
        private static readonly EditorRegistrationInfo _default = new EditorRegistrationInfo();
        private readonly EditorClassInfoCollection _editors = new EditorClassInfoCollection();

        public static EditorRegistrationInfo Default { get { return _default; } }

        public EditorClassInfoCollection Editors { get { return _editors; } }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>An editor laid out in Bounds, showing EditValue.</summary>
    public class BaseEditViewInfo
    {
        public BaseEditViewInfo(RepositoryItem item)
        {
            Item = item;
        }

        public RepositoryItem Item { get; private set; }
        public object EditValue { get; set; }
        public Rectangle Bounds { get; set; }

        public string DisplayText { get { return EditValue == null ? string.Empty : Convert.ToString(EditValue); } }

        /// <summary>Lays out the parts of the editor inside Bounds.</summary>
        public virtual void CalcViewInfo(Graphics g)
        {
        }
    }

    public class ButtonEditViewInfo : BaseEditViewInfo
    {
        public ButtonEditViewInfo(RepositoryItem item) : base(item) { }

        public Rectangle TextRect { get; private set; }
        public Rectangle ButtonRect { get; private set; }

        public override void CalcViewInfo(Graphics g)
        {
            int width = Math.Min(Bounds.Width, 24);
            ButtonRect = new Rectangle(Bounds.Right - width, Bounds.Y, width, Bounds.Height);
            TextRect = new Rectangle(Bounds.X, Bounds.Y, Bounds.Width - width, Bounds.Height);
        }
    }

    public class CheckEditViewInfo : BaseEditViewInfo
    {
        public CheckEditViewInfo(RepositoryItem item) : base(item) { }

        public Rectangle CheckRect { get; private set; }
        public bool Checked { get { return EditValue != null && Convert.ToBoolean(EditValue); } }

        public override void CalcViewInfo(Graphics g)
        {
            int size = Math.Min(13, Math.Min(Bounds.Width, Bounds.Height));
            CheckRect = new Rectangle(Bounds.X + 2, Bounds.Y + (Bounds.Height - size) / 2, size, size);
        }
    }

    public class RadioGroupViewInfo : BaseEditViewInfo
    {
        private readonly List<Rectangle> _itemRects = new List<Rectangle>();

        public RadioGroupViewInfo(RepositoryItem item) : base(item) { }

        public RadioGroupItemCollection Items { get { return ((RepositoryItemRadioGroup)Item).Items; } }

        /// <summary>One row per item, in the order of Items.</summary>
        public IList<Rectangle> ItemRects { get { return _itemRects; } }

        public override void CalcViewInfo(Graphics g)
        {
            _itemRects.Clear();
            int height = Items.Count == 0 ? 0 : Math.Max(1, Bounds.Height / Items.Count);
            for (int i = 0; i < Items.Count; i++)
                _itemRects.Add(new Rectangle(Bounds.X, Bounds.Y + i * height, Bounds.Width, height));
        }
    }

    public class ZoomTrackBarViewInfo : BaseEditViewInfo
    {
        public ZoomTrackBarViewInfo(RepositoryItem item) : base(item) { }

        public Rectangle TrackRect { get; private set; }
        public Rectangle ThumbRect { get; private set; }

        public override void CalcViewInfo(Graphics g)
        {
            RepositoryItemZoomTrackBar item = (RepositoryItemZoomTrackBar)Item;
            int value = EditValue == null ? item.Minimum : Convert.ToInt32(EditValue);
            value = Math.Max(item.Minimum, Math.Min(item.Maximum, value));
            int middle = Bounds.Y + Bounds.Height / 2;
            TrackRect = new Rectangle(Bounds.X + 6, middle - 2, Math.Max(1, Bounds.Width - 12), 4);
            long span = Math.Max(1, (long)item.Maximum - item.Minimum);
            int x = TrackRect.X + (int)(((long)value - item.Minimum) * TrackRect.Width / span);
            ThumbRect = new Rectangle(x - 4, middle - 8, 8, 16);
        }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>What a painter needs: the laid-out view info, where to draw, and the bounds.</summary>
    public class ControlGraphicsInfoArgs
    {
        public ControlGraphicsInfoArgs(BaseEditViewInfo viewInfo, GraphicsCache cache, Rectangle bounds)
        {
            ViewInfo = viewInfo;
            Cache = cache;
            Bounds = bounds;
        }

        public BaseEditViewInfo ViewInfo { get; private set; }
        public GraphicsCache Cache { get; private set; }
        public Rectangle Bounds { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
    }

    /// <summary>Draws an editor's text.</summary>
    public class BaseEditPainter
    {
        public virtual void Draw(ControlGraphicsInfoArgs info)
        {
            DrawText(info.Graphics, info.ViewInfo.DisplayText, info.ViewInfo.Bounds);
        }

        internal static void DrawText(Graphics g, string text, Rectangle rect)
        {
            using (StringFormat format = new StringFormat())
            {
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap;
                g.DrawString(text, Control.DefaultFont, Brushes.Black, rect, format);
            }
        }
    }

    public class ButtonEditPainter : BaseEditPainter
    {
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            ButtonEditViewInfo vi = (ButtonEditViewInfo)info.ViewInfo;
            DrawText(info.Graphics, vi.DisplayText, vi.TextRect);
            ControlPaint.DrawButton(info.Graphics, vi.ButtonRect, ButtonState.Normal);
            BaseEditPainter.DrawText(info.Graphics, "...", new Rectangle(vi.ButtonRect.X + 5, vi.ButtonRect.Y, vi.ButtonRect.Width - 5, vi.ButtonRect.Height));
        }
    }

    public class CheckEditPainter : BaseEditPainter
    {
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            CheckEditViewInfo vi = (CheckEditViewInfo)info.ViewInfo;
            ControlPaint.DrawCheckBox(info.Graphics, vi.CheckRect, ButtonState.Flat | (vi.Checked ? ButtonState.Checked : ButtonState.Normal));
        }
    }

    public class RadioGroupPainter : BaseEditPainter
    {
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            RadioGroupViewInfo vi = (RadioGroupViewInfo)info.ViewInfo;
            for (int i = 0; i < vi.ItemRects.Count; i++)
            {
                Rectangle rect = vi.ItemRects[i];
                int size = Math.Min(13, rect.Height);
                Rectangle glyph = new Rectangle(rect.X + 2, rect.Y + (rect.Height - size) / 2, size, size);
                bool selected = RadioGroup.IsValue(vi.Items[i].Value, vi.EditValue);
                ControlPaint.DrawRadioButton(info.Graphics, glyph, ButtonState.Flat | (selected ? ButtonState.Checked : ButtonState.Normal));
                DrawText(info.Graphics, vi.Items[i].Description, new Rectangle(glyph.Right + 4, rect.Y, Math.Max(0, rect.Right - glyph.Right - 4), rect.Height));
            }
        }
    }

    public class TrackBarPainter : BaseEditPainter
    {
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            ZoomTrackBarViewInfo vi = (ZoomTrackBarViewInfo)info.ViewInfo;
            info.Graphics.FillRectangle(Brushes.LightGray, vi.TrackRect);
            info.Graphics.DrawRectangle(Pens.Gray, vi.TrackRect);
            ControlPaint.DrawButton(info.Graphics, vi.ThumbRect, ButtonState.Normal);
        }
    }

    public class ZoomTrackBarPainter : TrackBarPainter
    {
    }
}

namespace DevExpress.Accessibility
{
    /// <summary>Accessibility of an editor: its value as text.</summary>
    public class BaseEditAccessible : Control.ControlAccessibleObject
    {
        public BaseEditAccessible(BaseEdit edit) : base(edit)
        {
            Edit = edit;
        }

        protected BaseEdit Edit { get; private set; }

        public override string Value
        {
            get { return Edit.EditValue == null ? string.Empty : Convert.ToString(Edit.EditValue); }
        }
    }

    public class ButtonEditAccessible : BaseEditAccessible
    {
        public ButtonEditAccessible(BaseEdit edit) : base(edit) { }

        public override AccessibleRole Role { get { return AccessibleRole.Text; } }
    }

    public class CheckEditAccessible : BaseEditAccessible
    {
        public CheckEditAccessible(BaseEdit edit) : base(edit) { }

        public override AccessibleRole Role { get { return AccessibleRole.CheckButton; } }

        public override AccessibleStates State
        {
            get { return base.State | (((CheckEdit)Edit).Checked ? AccessibleStates.Checked : AccessibleStates.None); }
        }
    }

    public class RadioGroupAccessible : BaseEditAccessible
    {
        public RadioGroupAccessible(BaseEdit edit) : base(edit) { }

        public override AccessibleRole Role { get { return AccessibleRole.Grouping; } }
    }

    public class ZoomTrackBarAccessible : BaseEditAccessible
    {
        public ZoomTrackBarAccessible(BaseEdit edit) : base(edit) { }

        public override AccessibleRole Role { get { return AccessibleRole.Slider; } }
    }
}
