using System;
using System.Drawing;
using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.UIBuilder.EditorWrappers
{
    /// <summary>
    /// Base of the grid row wrappers: ties one editor row to a parameter (or an action button),
    /// follows the parameter's index, and tells the view about edits.
    /// </summary>
    internal abstract class BaseEditRowWrapper : IIndexDataObserver, IDisposable
    {
        #region Protected Fields

        protected Parameter _parameter;
        protected ActionButton _actionButton;
        /// <summary>
        /// True when the referenced index is read-only; permissions can then never open the row.
        /// </summary>
        protected bool _isPermanentReadOnly;
        protected Color _defaultRowColor;

        #endregion

        private bool _isIndexSubscribed;
        private bool _isDisposed;

        #region Events

        public event EventHandler<BooleanEditorEventArgs> OnBooleanStateChanged;
        public event EventHandler OnExtraDisplayShowNotification;
        public event EventHandler OnEditorValueDirty;

        #endregion

        #region Constructors

        protected BaseEditRowWrapper(Parameter parameter)
        {
            _parameter = parameter;
            _isPermanentReadOnly = parameter.IsReadOnly;
            _parameter.OnUnitSystemValueToggle += Parameter_OnUnitSystemValueToggle;
            SubscribeIndex();
        }

        protected BaseEditRowWrapper(ActionButton actionButton)
        {
            _actionButton = actionButton;
        }

        #endregion

        #region Properties

        public virtual bool IsReadOnly
        {
            get { return GetBaseEditorRow().Properties.ReadOnly; }
            set
            {
                if (!_isPermanentReadOnly)
                    GetBaseEditorRow().Properties.ReadOnly = value;
            }
        }

        public bool IsVisible
        {
            get { return GetBaseEditorRow().Visible; }
            set { GetBaseEditorRow().Visible = value; }
        }

        public bool IsMappedWithEditorRelation { get; set; }

        public bool IsExtraDisplayShown { get; set; }

        public Parameter ParameterReference
        {
            get { return _parameter; }
        }

        #endregion

        #region Abstract Members

        public abstract BaseRow GetBaseEditorRow();

        public abstract void OnIndexValueChanged(string indexName, byte indexID, ushort objectID, object newValue);

        protected abstract void Parameter_OnUnitSystemValueToggle(object sender, EventArgs e);

        /// <summary>
        /// Shows the editor's empty state, used when the parameter has no value.
        /// </summary>
        protected abstract void SetDefaultValues();

        protected abstract void Dispose(bool isDisposing);

        #endregion

        #region Public Methods

        /// <summary>
        /// Called for a dirty parameter when the view is saved: the row loses its dirty colour.
        /// The parameter stays dirty so the model update that follows sends it.
        /// </summary>
        public void CommitChanges()
        {
            GetBaseEditorRow().Appearance.BackColor = _defaultRowColor;
        }

        /// <summary>
        /// Returns the parameter to the value last read or saved and the row to its normal colour.
        /// </summary>
        public void Reset()
        {
            _parameter.IndexReference.Reset();
            _parameter.IsDirty = false;
            if (_parameter.Value == null)
                SetDefaultValues();
            GetBaseEditorRow().Appearance.BackColor = _defaultRowColor;
        }

        public void Dispose()
        {
            if (_isDisposed)
                return;
            _isDisposed = true;
            if (_parameter != null)
            {
                _parameter.OnUnitSystemValueToggle -= Parameter_OnUnitSystemValueToggle;
                UnSubscribeIndex();
            }
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The display name, followed by the unit in parentheses when the parameter has one.
        /// </summary>
        protected string BuildCaptionString()
        {
            string unit = _parameter.GetPrefixString();
            if (string.IsNullOrEmpty(unit))
                return _parameter.DisplayName;
            return string.Format(UIBuilderConstants.PARAM_UNIT_SYSTEM_DISPLAY_STRING, _parameter.DisplayName, unit);
        }

        protected void SetErrorAppearance()
        {
            GetBaseEditorRow().Appearance.BackColor = Color.LightCoral;
        }

        protected void SignalDirtyAppearance()
        {
            GetBaseEditorRow().Appearance.BackColor = Color.Orange;
        }

        protected void NotifyEditorValueDirty()
        {
            if (OnEditorValueDirty != null)
                OnEditorValueDirty(this, EventArgs.Empty);
        }

        protected void NotifyBooleanStateChange(BooleanEditorEventArgs e)
        {
            if (OnBooleanStateChanged != null)
                OnBooleanStateChanged(this, e);
        }

        protected void NotifyShowExtraDisplay()
        {
            if (OnExtraDisplayShowNotification != null)
                OnExtraDisplayShowNotification(this, EventArgs.Empty);
        }

        protected void SubscribeIndex()
        {
            if (_isIndexSubscribed)
                return;
            _parameter.IndexReference.AddObserver(this);
            _isIndexSubscribed = true;
        }

        protected void UnSubscribeIndex()
        {
            _parameter.IndexReference.RemoveObserver(this);
            _isIndexSubscribed = false;
        }

        #endregion
    }
}
