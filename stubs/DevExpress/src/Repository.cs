// Stand-in for DevExpress WinForms (DevExpress.XtraEditors.Repository, .Controls, .DXErrorProvider),
// written on plain WinForms.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// Settings and events of an editor kind. A grid row shows it through an editor control holding
    /// a copy (made by CreateRepositoryItem); events raised on the copy reach this item's handlers.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private readonly AppearanceObject _appearance = new AppearanceObject();
        private readonly UserLookAndFeel _lookAndFeel = new UserLookAndFeel();
        private bool _readOnly;
        private bool _allowFocused = true;
        private RepositoryItem _owner;

        public event EventHandler EditValueChanged;
        public event EventHandler Click;

        public void BeginInit() { }

        public void EndInit() { }
        public event CancelEventHandler Validating;
        internal event EventHandler Changed;

        public RepositoryItem()
        {
            _appearance.Changed += (s, e) => OnChanged();
        }

        public virtual string EditorTypeName { get { return "TextEdit"; } }

        public AppearanceObject Appearance { get { return _appearance; } }

        public UserLookAndFeel LookAndFeel { get { return _lookAndFeel; } }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; OnChanged(); }
        }

        public bool AllowFocused
        {
            get { return _allowFocused; }
            set { _allowFocused = value; OnChanged(); }
        }

        /// <summary>The item whose handlers the events of this copy reach.</summary>
        internal RepositoryItem Root { get { return _owner ?? this; } }

        /// <summary>Height a grid row needs to show this editor.</summary>
        internal virtual int RowHeight { get { return 22; } }

        internal void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        internal void RaiseEditValueChanged(BaseEdit editor)
        {
            if (Root.EditValueChanged != null) Root.EditValueChanged(editor, EventArgs.Empty);
        }

        internal void RaiseClick(BaseEdit editor)
        {
            if (Root.Click != null) Root.Click(editor, EventArgs.Empty);
        }

        internal void RaiseValidating(BaseEdit editor, CancelEventArgs e)
        {
            if (Root.Validating != null) Root.Validating(editor, e);
        }

        /// <summary>Copies the settings of another item into this one.</summary>
        internal virtual void Assign(RepositoryItem source)
        {
            _readOnly = source._readOnly;
            _allowFocused = source._allowFocused;
            _lookAndFeel.UseDefaultLookAndFeel = source._lookAndFeel.UseDefaultLookAndFeel;
            _appearance.TextOptions.HAlignment = source._appearance.TextOptions.HAlignment;
            _appearance.BackColor = source._appearance.BackColor;
            OnChanged();
        }

        /// <summary>A copy for an editor control; its events reach this item.</summary>
        internal RepositoryItem CreateCopy()
        {
            RepositoryItem copy = CreateRepositoryItem();
            copy._owner = this;
            copy.Assign(this);
            return copy;
        }

        /// <summary>Creates the editor control registered under EditorTypeName (or the built-in one).</summary>
        internal BaseEdit CreateEditor()
        {
            EditorClassInfo info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
            BaseEdit editor = info != null ? info.CreateEditor() : CreateDefaultEditor();
            editor.SetSource(this);
            return editor;
        }

        internal virtual BaseEdit CreateDefaultEditor()
        {
            return new TextEdit();
        }

        /// <summary>An empty item of this item's type.</summary>
        protected virtual RepositoryItem CreateRepositoryItem()
        {
            return (RepositoryItem)Activator.CreateInstance(GetType());
        }

        /// <summary>The view info registered for this editor, laid over the print cell with its value.</summary>
        protected virtual BaseEditViewInfo PreparePrintViewInfo(PrintCellHelperInfo info)
        {
            EditorClassInfo reg = EditorRegistrationInfo.Default.Editors[EditorTypeName];
            BaseEditViewInfo viewInfo = reg != null && reg.ViewInfoType != null
                ? (BaseEditViewInfo)Activator.CreateInstance(reg.ViewInfoType, this)
                : new BaseEditViewInfo(this);
            viewInfo.Bounds = info.Rectangle;
            viewInfo.EditValue = info.EditValue;
            return viewInfo;
        }

        /// <summary>The printed form of a cell: its value as text.</summary>
        public virtual IVisualBrick GetBrick(PrintCellHelperInfo info)
        {
            TextBrick brick = new TextBrick();
            brick.Text = info.EditValue == null ? string.Empty : Convert.ToString(info.EditValue);
            brick.Rect = info.Rectangle;
            return brick;
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private int _maxLength;

        public override string EditorTypeName { get { return "TextEdit"; } }

        /// <summary>Longest text accepted; 0 means no limit.</summary>
        public int MaxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; OnChanged(); }
        }

        /// <summary>Enter validates and commits the text.</summary>
        public bool ValidateOnEnterKey { get; set; }

        public bool NullValuePromptShowForEmptyValue { get; set; }

        internal override void Assign(RepositoryItem source)
        {
            RepositoryItemTextEdit text = source as RepositoryItemTextEdit;
            if (text != null)
            {
                _maxLength = text._maxLength;
                ValidateOnEnterKey = text.ValidateOnEnterKey;
                NullValuePromptShowForEmptyValue = text.NullValuePromptShowForEmptyValue;
            }
            base.Assign(source);
        }

        internal override BaseEdit CreateDefaultEditor()
        {
            return new TextEdit();
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public override string EditorTypeName { get { return "ButtonEdit"; } }

        internal override BaseEdit CreateDefaultEditor()
        {
            return new ButtonEdit();
        }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        private decimal _minValue;
        private decimal _maxValue;

        public override string EditorTypeName { get { return "SpinEdit"; } }

        /// <summary>Lowest value; with MaxValue also 0 there is no limit.</summary>
        public decimal MinValue
        {
            get { return _minValue; }
            set { _minValue = value; OnChanged(); }
        }

        public decimal MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; OnChanged(); }
        }

        internal override void Assign(RepositoryItem source)
        {
            RepositoryItemSpinEdit spin = source as RepositoryItemSpinEdit;
            if (spin != null)
            {
                _minValue = spin._minValue;
                _maxValue = spin._maxValue;
            }
            base.Assign(source);
        }

        internal override BaseEdit CreateDefaultEditor()
        {
            return new SpinEdit();
        }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        private readonly ComboBoxItemCollection _items;

        public RepositoryItemComboBox()
        {
            _items = new ComboBoxItemCollection(OnChanged);
        }

        public override string EditorTypeName { get { return "ComboBoxEdit"; } }

        public ComboBoxItemCollection Items { get { return _items; } }

        internal override void Assign(RepositoryItem source)
        {
            RepositoryItemComboBox combo = source as RepositoryItemComboBox;
            if (combo != null) _items.Reset(combo._items);
            base.Assign(source);
        }

        internal override BaseEdit CreateDefaultEditor()
        {
            return new ComboBoxEdit();
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public override string EditorTypeName { get { return "CheckEdit"; } }

        internal override BaseEdit CreateDefaultEditor()
        {
            return new CheckEdit();
        }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        private readonly RadioGroupItemCollection _items;

        public RepositoryItemRadioGroup()
        {
            _items = new RadioGroupItemCollection(OnChanged);
        }

        public override string EditorTypeName { get { return "RadioGroup"; } }

        public RadioGroupItemCollection Items { get { return _items; } }

        internal override int RowHeight { get { return Math.Max(22, 4 + 20 * _items.Count); } }

        internal override void Assign(RepositoryItem source)
        {
            RepositoryItemRadioGroup radio = source as RepositoryItemRadioGroup;
            if (radio != null) _items.Reset(radio._items);
            base.Assign(source);
        }

        internal override BaseEdit CreateDefaultEditor()
        {
            return new RadioGroup();
        }
    }

    /// <summary>Shape of a track bar's thumb.</summary>
    public enum ScrollThumbStyle { Rectangle, ArrowDownRight }

    public class RepositoryItemZoomTrackBar : RepositoryItem
    {
        private int _minimum;
        private int _maximum = 10;
        private int _smallChange = 1;
        private ScrollThumbStyle _scrollThumbStyle;

        public event TrackBarValueToolTipEventHandler BeforeShowValueToolTip;

        public override string EditorTypeName { get { return "ZoomTrackBarControl"; } }

        public int Minimum
        {
            get { return _minimum; }
            set { _minimum = value; if (_maximum < value) _maximum = value; OnChanged(); }
        }

        public int Maximum
        {
            get { return _maximum; }
            set { _maximum = value; if (_minimum > value) _minimum = value; OnChanged(); }
        }

        public int SmallChange
        {
            get { return _smallChange; }
            set { _smallChange = value; OnChanged(); }
        }

        /// <summary>Shows the value in a tool tip while the thumb moves.</summary>
        public bool ShowValueToolTip { get; set; }

        public ScrollThumbStyle ScrollThumbStyle
        {
            get { return _scrollThumbStyle; }
            set { _scrollThumbStyle = value; OnChanged(); }
        }

        internal override int RowHeight { get { return 28; } }

        /// <summary>The tool tip text for a value, as the handlers of the owning item set it.</summary>
        internal string GetValueToolTip(BaseEdit editor, int value)
        {
            TrackBarValueToolTipEventArgs e = new TrackBarValueToolTipEventArgs(value);
            RepositoryItemZoomTrackBar root = (RepositoryItemZoomTrackBar)Root;
            if (root.BeforeShowValueToolTip != null) root.BeforeShowValueToolTip(editor, e);
            return e.ShowArgs.ToolTip;
        }

        internal override void Assign(RepositoryItem source)
        {
            RepositoryItemZoomTrackBar track = source as RepositoryItemZoomTrackBar;
            if (track != null)
            {
                _minimum = track._minimum;
                _maximum = track._maximum;
                _smallChange = track._smallChange;
                _scrollThumbStyle = track._scrollThumbStyle;
                ShowValueToolTip = track.ShowValueToolTip;
            }
            base.Assign(source);
        }

        internal override BaseEdit CreateDefaultEditor()
        {
            return new ZoomTrackBarControl();
        }
    }

    /// <summary>A bitmap with a Graphics to paint an editor into, for printing.</summary>
    public class BitmapGraphicsHelper : IDisposable
    {
        public BitmapGraphicsHelper(int width, int height)
        {
            Bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height));
            Graphics = Graphics.FromImage(Bitmap);
        }

        public Bitmap Bitmap { get; private set; }
        public Graphics Graphics { get; private set; }

        /// <summary>A copy of the bitmap that stays valid after this helper is disposed.</summary>
        public Bitmap MemSafeBitmap
        {
            get
            {
                Graphics.Flush();
                return new Bitmap(Bitmap);
            }
        }

        public void Dispose()
        {
            Graphics.Dispose();
            Bitmap.Dispose();
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>A list that tells its repository item when it changes.</summary>
    public class EditorItemCollection<T> : Collection<T>
    {
        private readonly Action _changed;

        internal EditorItemCollection(Action changed)
        {
            _changed = changed;
        }

        public void AddRange(T[] items)
        {
            foreach (T item in items) Items.Add(item);
            _changed();
        }

        internal void Reset(EditorItemCollection<T> source)
        {
            Items.Clear();
            foreach (T item in source) Items.Add(item);
        }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); _changed(); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); _changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); _changed(); }
        protected override void ClearItems() { base.ClearItems(); _changed(); }
    }

    public class ComboBoxItemCollection : EditorItemCollection<object>
    {
        internal ComboBoxItemCollection(Action changed) : base(changed) { }
    }

    /// <summary>One choice of a radio group: the value it stands for and its text.</summary>
    public class RadioGroupItem
    {
        public RadioGroupItem() { }

        public RadioGroupItem(object value, string description)
        {
            Value = value;
            Description = description;
        }

        public object Value { get; set; }
        public string Description { get; set; }
    }

    public class RadioGroupItemCollection : EditorItemCollection<RadioGroupItem>
    {
        internal RadioGroupItemCollection(Action changed) : base(changed) { }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>Shows an error icon beside a control.</summary>
    public class DXErrorProvider : ErrorProvider
    {
        public DXErrorProvider() { }

        public DXErrorProvider(ContainerControl parentControl) : base(parentControl) { }
    }
}
