// Stand-in for DevExpress WinForms (DevExpress.XtraEditors), written on plain WinForms: each editor
// is a plain control (TextBox, CheckBox, NumericUpDown, ComboBox, RadioButtons, TrackBar) inside
// a BaseEdit that keeps the edit value and raises the events of its repository item.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Accessibility;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraEditors
{
    /// <summary>The program's form base: a plain Form.</summary>
    public class XtraForm : Form
    {
    }

    /// <summary>A cell being printed: its value and its rectangle on the page.</summary>
    public class PrintCellHelperInfo
    {
        public PrintCellHelperInfo(object editValue, Rectangle rectangle)
        {
            EditValue = editValue;
            Rectangle = rectangle;
        }

        public object EditValue { get; private set; }
        public Rectangle Rectangle { get; private set; }
    }

    public class TrackBarValueToolTipEventArgs : EventArgs
    {
        private readonly ToolTipControllerShowEventArgs _showArgs = new ToolTipControllerShowEventArgs();

        public TrackBarValueToolTipEventArgs(int value)
        {
            Value = value;
            _showArgs.ToolTip = value.ToString();
        }

        public int Value { get; private set; }
        public ToolTipControllerShowEventArgs ShowArgs { get { return _showArgs; } }
    }

    public delegate void TrackBarValueToolTipEventHandler(object sender, TrackBarValueToolTipEventArgs e);

    /// <summary>
    /// Base of the editors. A value typed or picked by the user raises EditValueChanged here and on
    /// the repository item; a value set by the grid (SetValueSilently) raises nothing.
    /// </summary>
    public class BaseEdit : ControlBase, ISupportInitialize
    {
        private RepositoryItem _properties;
        private RepositoryItem _source;
        private object _editValue;
        private bool _updating;
        internal bool IsModified;
        internal bool RowReadOnly;
        internal AppearanceObject CellStyle;
        internal RowProperties Cell;

        public event EventHandler EditValueChanged;
        internal event EventHandler InnerEnter;
        internal event EventHandler Posted;

        public virtual string EditorTypeName { get { return "BaseEdit"; } }

        public void BeginInit() { }

        public void EndInit() { }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItem Properties
        {
            get
            {
                if (_properties == null) SetProperties(CreateProperties());
                return _properties;
            }
        }

        public object EditValue
        {
            get { return _editValue; }
            set
            {
                if (Equals(_editValue, value)) return;
                _editValue = value;
                RefreshEditor();
                RaiseEditValueChanged();
            }
        }

        internal bool IsReadOnly { get { return Properties.ReadOnly || RowReadOnly; } }

        private RepositoryItem CreateProperties()
        {
            EditorClassInfo info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
            return info != null ? info.CreateRepositoryItem() : CreateDefaultProperties();
        }

        internal virtual RepositoryItem CreateDefaultProperties()
        {
            return new RepositoryItemTextEdit();
        }

        private void SetProperties(RepositoryItem item)
        {
            if (_properties != null) _properties.Changed -= Properties_Changed;
            _properties = item;
            item.Changed += Properties_Changed;
            RefreshEditor();
        }

        /// <summary>Edits through a copy of a grid row's item; changes to the item reach the copy.</summary>
        internal void SetSource(RepositoryItem source)
        {
            _source = source;
            source.Changed += Source_Changed;
            SetProperties(source.CreateCopy());
        }

        /// <summary>Ends an editing session: settings made on the copy give way to the row's item.</summary>
        internal void EndSession()
        {
            if (_source != null) _properties.Assign(_source);
        }

        private void Source_Changed(object sender, EventArgs e)
        {
            _properties.Assign(_source);
        }

        private void Properties_Changed(object sender, EventArgs e)
        {
            RefreshEditor();
        }

        internal void RefreshEditor()
        {
            bool updating = _updating;
            _updating = true;
            try
            {
                ApplyProperties();
                ShowValue();
            }
            finally
            {
                _updating = updating;
            }
        }

        /// <summary>Applies the item's settings to the inner control.</summary>
        internal virtual void ApplyProperties()
        {
            Color color = !Properties.Appearance.BackColor.IsEmpty ? Properties.Appearance.BackColor
                : CellStyle != null && !CellStyle.BackColor.IsEmpty ? CellStyle.BackColor : SystemColors.Window;
            BackColor = color;
            foreach (Control control in Controls)
            {
                if (!(control is Button)) control.BackColor = color;
                control.TabStop = Properties.AllowFocused;
            }
        }

        /// <summary>Shows EditValue in the inner control.</summary>
        internal virtual void ShowValue()
        {
        }

        internal void SetValueSilently(object value)
        {
            _editValue = value;
            IsModified = false;
            RefreshEditor();
        }

        /// <summary>Takes a value the user gave the inner control.</summary>
        internal void OnInnerValueChanged(object value)
        {
            if (_updating || Equals(_editValue, value)) return;
            _editValue = value;
            IsModified = true;
            RaiseEditValueChanged();
        }

        private void RaiseEditValueChanged()
        {
            if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this);
        }

        /// <summary>Raises the item's Validating for a modified value; false when a handler cancels.</summary>
        internal bool DoValidate()
        {
            if (!IsModified) return true;
            CancelEventArgs e = new CancelEventArgs();
            Properties.RaiseValidating(this, e);
            if (!e.Cancel) IsModified = false;
            return !e.Cancel;
        }

        /// <summary>Validates and, if accepted, hands the value to the grid.</summary>
        internal void Post()
        {
            if (DoValidate() && Posted != null) Posted(this, EventArgs.Empty);
        }

        internal void AddInner(Control inner)
        {
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            HookInner(inner);
        }

        internal void HookInner(Control inner)
        {
            inner.Click += (s, e) => Properties.RaiseClick(this);
            inner.Enter += (s, e) => { if (InnerEnter != null) InnerEnter(this, e); };
            inner.Validating += (s, e) => { if (!DoValidate()) e.Cancel = true; };
            inner.Validated += (s, e) => { if (Posted != null) Posted(this, e); };
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            EditorClassInfo info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
            return info != null && info.AccessibleType != null
                ? (AccessibleObject)Activator.CreateInstance(info.AccessibleType, this)
                : new BaseEditAccessible(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_source != null) _source.Changed -= Source_Changed;
                if (_properties != null) _properties.Changed -= Properties_Changed;
            }
            base.Dispose(disposing);
        }
    }

    public class TextEdit : BaseEdit
    {
        internal readonly TextBox Box = new TextBox();

        public TextEdit()
        {
            Box.BorderStyle = BorderStyle.None;
            Box.TextChanged += (s, e) => OnInnerValueChanged(Box.Text);
            Box.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter && Properties.ValidateOnEnterKey)
                {
                    e.SuppressKeyPress = true;
                    Post();
                }
            };
            AddInner(Box);
        }

        public override string EditorTypeName { get { return "TextEdit"; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemTextEdit Properties { get { return base.Properties as RepositoryItemTextEdit; } }

        public override string Text
        {
            get { return Box.Text; }
            set { Box.Text = value; }
        }

        internal override RepositoryItem CreateDefaultProperties()
        {
            return new RepositoryItemTextEdit();
        }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Box.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
            Box.ReadOnly = IsReadOnly;
            HorzAlignment align = Properties.Appearance.TextOptions.HAlignment;
            if (align == HorzAlignment.Default && CellStyle != null) align = CellStyle.TextOptions.HAlignment;
            Box.TextAlign = align == HorzAlignment.Center ? HorizontalAlignment.Center
                : align == HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        }

        internal override void ShowValue()
        {
            string text = EditValue == null ? string.Empty : Convert.ToString(EditValue);
            if (Box.Text != text) Box.Text = text;
        }
    }

    /// <summary>A text box with a button; clicking either raises the item's Click.</summary>
    public class ButtonEdit : TextEdit
    {
        private readonly Button _button = new Button();

        public ButtonEdit()
        {
            _button.Text = "...";
            _button.Width = 24;
            _button.Dock = DockStyle.Right;
            Controls.Add(_button);
            HookInner(_button);
        }

        public override string EditorTypeName { get { return "ButtonEdit"; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemButtonEdit Properties { get { return base.Properties as RepositoryItemButtonEdit; } }

        internal override RepositoryItem CreateDefaultProperties()
        {
            return new RepositoryItemButtonEdit();
        }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            _button.Enabled = !IsReadOnly;
        }
    }

    /// <summary>A number stepped between MinValue and MaxValue; the value is a decimal.</summary>
    public class SpinEdit : BaseEdit
    {
        private readonly NumericUpDown _spin = new NumericUpDown();

        public SpinEdit()
        {
            _spin.BorderStyle = BorderStyle.None;
            _spin.ValueChanged += (s, e) => OnInnerValueChanged(_spin.Value);
            AddInner(_spin);
        }

        public override string EditorTypeName { get { return "SpinEdit"; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemSpinEdit Properties { get { return base.Properties as RepositoryItemSpinEdit; } }

        internal override RepositoryItem CreateDefaultProperties()
        {
            return new RepositoryItemSpinEdit();
        }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            bool unlimited = Properties.MinValue == 0 && Properties.MaxValue == 0;
            _spin.Minimum = unlimited ? decimal.MinValue : Properties.MinValue;
            _spin.Maximum = unlimited ? decimal.MaxValue : Math.Max(Properties.MinValue, Properties.MaxValue);
            _spin.ReadOnly = IsReadOnly;
            _spin.Increment = IsReadOnly ? 0 : 1;
        }

        internal override void ShowValue()
        {
            if (EditValue == null)
            {
                _spin.Text = string.Empty;
                return;
            }
            decimal value = Math.Max(_spin.Minimum, Math.Min(_spin.Maximum, Convert.ToDecimal(EditValue)));
            if (_spin.Value != value) _spin.Value = value;
            _spin.Text = value.ToString();
        }
    }

    /// <summary>A choice among the item's Items; the value is the chosen item.</summary>
    public class ComboBoxEdit : BaseEdit
    {
        private readonly ComboBox _combo = new ComboBox();

        public ComboBoxEdit()
        {
            _combo.DropDownStyle = ComboBoxStyle.DropDownList;
            _combo.SelectedIndexChanged += (s, e) => OnInnerValueChanged(_combo.SelectedItem);
            AddInner(_combo);
        }

        public override string EditorTypeName { get { return "ComboBoxEdit"; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemComboBox Properties { get { return base.Properties as RepositoryItemComboBox; } }

        internal override RepositoryItem CreateDefaultProperties()
        {
            return new RepositoryItemComboBox();
        }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            _combo.Items.Clear();
            foreach (object item in Properties.Items) _combo.Items.Add(item);
            _combo.Enabled = !IsReadOnly;
        }

        internal override void ShowValue()
        {
            int index = EditValue == null ? -1 : _combo.Items.IndexOf(EditValue);
            if (_combo.SelectedIndex != index) _combo.SelectedIndex = index;
        }
    }

    /// <summary>A check box; the value is a bool.</summary>
    public class CheckEdit : BaseEdit
    {
        private readonly CheckBox _box = new CheckBox();

        public CheckEdit()
        {
            _box.CheckedChanged += (s, e) => OnInnerValueChanged(_box.Checked);
            AddInner(_box);
        }

        public override string EditorTypeName { get { return "CheckEdit"; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemCheckEdit Properties { get { return base.Properties as RepositoryItemCheckEdit; } }

        public bool Checked
        {
            get { return _box.Checked; }
            set { EditValue = value; }
        }

        internal override RepositoryItem CreateDefaultProperties()
        {
            return new RepositoryItemCheckEdit();
        }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            _box.AutoCheck = !IsReadOnly;
        }

        internal override void ShowValue()
        {
            bool value = EditValue != null && Convert.ToBoolean(EditValue);
            if (_box.Checked != value) _box.Checked = value;
        }
    }

    /// <summary>One radio button per item; the value is the Value of the checked item.</summary>
    public class RadioGroup : BaseEdit
    {
        private readonly Panel _panel = new Panel();
        private readonly List<RadioGroupItem> _shown = new List<RadioGroupItem>();

        public RadioGroup()
        {
            AddInner(_panel);
        }

        public override string EditorTypeName { get { return "RadioGroup"; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemRadioGroup Properties { get { return base.Properties as RepositoryItemRadioGroup; } }

        internal override RepositoryItem CreateDefaultProperties()
        {
            return new RepositoryItemRadioGroup();
        }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            if (!SameItems())
            {
                while (_panel.Controls.Count > 0) _panel.Controls[0].Dispose();
                _shown.Clear();
                foreach (RadioGroupItem item in Properties.Items)
                {
                    RadioGroupItem current = item;
                    RadioButton button = new RadioButton();
                    button.Text = item.Description;
                    button.Tag = item;
                    button.SetBounds(2, 2 + 20 * _shown.Count, Math.Max(20, _panel.Width - 4), 20);
                    button.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                    button.CheckedChanged += (s, e) => { if (button.Checked) OnInnerValueChanged(current.Value); };
                    _panel.Controls.Add(button);
                    HookInner(button);
                    _shown.Add(item);
                }
            }
            foreach (RadioButton button in _panel.Controls) button.AutoCheck = !IsReadOnly;
        }

        private bool SameItems()
        {
            if (_shown.Count != Properties.Items.Count) return false;
            for (int i = 0; i < _shown.Count; i++)
                if (!ReferenceEquals(_shown[i], Properties.Items[i])) return false;
            return true;
        }

        internal override void ShowValue()
        {
            foreach (RadioButton button in _panel.Controls)
            {
                bool value = IsValue(((RadioGroupItem)button.Tag).Value, EditValue);
                if (button.Checked != value) button.Checked = value;
            }
        }

        /// <summary>Whether an item value stands for the edit value (equal, or equal as text).</summary>
        internal static bool IsValue(object itemValue, object editValue)
        {
            return Equals(itemValue, editValue) || (itemValue != null && editValue != null
                && Convert.ToString(itemValue) == Convert.ToString(editValue));
        }
    }

    /// <summary>A track bar between Minimum and Maximum; the value is an int.</summary>
    public class ZoomTrackBarControl : BaseEdit
    {
        private readonly TrackBar _track = new TrackBar();
        private readonly ToolTip _toolTip = new ToolTip();

        public ZoomTrackBarControl()
        {
            _track.AutoSize = false;
            _track.ValueChanged += (s, e) => OnInnerValueChanged(_track.Value);
            _track.Scroll += (s, e) => ShowValueToolTip();
            AddInner(_track);
        }

        public override string EditorTypeName { get { return "ZoomTrackBarControl"; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemZoomTrackBar Properties { get { return base.Properties as RepositoryItemZoomTrackBar; } }

        public int Value
        {
            get { return _track.Value; }
            set { EditValue = Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, value)); }
        }

        internal override RepositoryItem CreateDefaultProperties()
        {
            return new RepositoryItemZoomTrackBar();
        }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            RepositoryItemZoomTrackBar p = Properties;
            _track.SetRange(p.Minimum, p.Maximum);
            _track.SmallChange = Math.Max(1, p.SmallChange);
            _track.LargeChange = Math.Max(1, (p.Maximum - p.Minimum) / 10);
            _track.TickFrequency = _track.LargeChange;
            _track.TickStyle = p.ScrollThumbStyle == ScrollThumbStyle.ArrowDownRight ? TickStyle.BottomRight : TickStyle.None;
            _track.Enabled = !IsReadOnly;
        }

        internal override void ShowValue()
        {
            int value = EditValue == null ? _track.Minimum : Convert.ToInt32(EditValue);
            value = Math.Max(_track.Minimum, Math.Min(_track.Maximum, value));
            if (_track.Value != value) _track.Value = value;
        }

        private void ShowValueToolTip()
        {
            RepositoryItemZoomTrackBar p = Properties;
            if (!p.ShowValueToolTip) return;
            string text = p.GetValueToolTip(this, _track.Value);
            long span = Math.Max(1, (long)p.Maximum - p.Minimum);
            int x = 10 + (int)(((long)_track.Value - p.Minimum) * Math.Max(1, _track.Width - 20) / span);
            _toolTip.Show(text, _track, x, -22, 1500);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
