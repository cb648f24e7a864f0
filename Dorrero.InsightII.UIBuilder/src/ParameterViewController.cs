/*
 * Builds and runs a DevExpress vertical-grid editor for one configuration node, plus an optional
 * floating extra display. The constructor finds the node by level and ID. It then builds the grid
 * on the UI thread: one category row per group and one editor row per parameter. Each editor row
 * is wrapped in a BaseEditRowWrapper that is stored in several ID-keyed maps. Login level, the
 * view-wide read-only flag and boolean editor relations together decide each row's visibility and
 * read-only state. Wrapper events set the dirty flag and pop up the extra display, and Save or
 * Reset then commits or reverts dirty parameters under the same lock that guards that flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.XtraVerticalGrid;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid.ViewInfo;
using DevExpress.Utils;

using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.UIBuilder.Controls;
using Dorrero.InsightII.UIBuilder.ExtraDisplayObjects;
using Dorrero.InsightII.UIBuilder.Utilities;
using Dorrero.InsightII.UIBuilder.EditorWrappers;
using Dorrero.InsightII.DataClient.ConfigurationBlocks;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.Utilities;
using DevExpress.XtraPrinting;

namespace Dorrero.InsightII.UIBuilder
{
    /// <summary>
    /// Responsible for all the logic associated with the parameter view & 
    /// extra display tab.
    /// </summary>
    internal sealed class ParameterViewController : IParameterDataView, IDisposable
    {   
        #region Represent structure of the Parameter view

        /// <summary>
        /// Hold the Login Level associated with a particular Group Id.
        /// </summary>
        private class ParameterGroupRowPermission
        {
            /// <summary>
            /// Keeps a group's category row together with its view level, so SetViewLoginLevel can
            /// show or hide the whole group later without going back to the ParameterGroup.
            /// </summary>
            public ParameterGroupRowPermission(string groupID, BaseRow categoryRow,
                                               LoginLevel viewLoginLevel)
            {
                GroupID = groupID;
                CategoryRow = categoryRow;
                ViewLoginLevel = viewLoginLevel;
            }

            public string GroupID { get; set; }
            public BaseRow CategoryRow { get; set; }
            public LoginLevel ViewLoginLevel { get; set; }
        }
    
        #endregion

        #region Private Member Fields
    
        /// <summary>
        /// View-wide lock. IsLockedByPermission ORs it into each mapped row's read-only state, so
        /// no relation can unlock a row while it is set.
        /// </summary>
        private bool _isViewReadOnly;
        /// <summary>
        /// Lowest login level that may see the view at all. It keeps this default until
        /// CreateParameterView replaces it with the node's Permission.
        /// </summary>
        private LoginLevel _configurationViewVisibilityLoginLevel = LoginLevel.LoginMaster;
        private ParameterGroupsControl _parameterView;
        /// <summary>
        /// Set by any wrapper's dirty notification and cleared by Save or Reset. It is read and
        /// written under _syncRoot.
        /// </summary>
        private bool _isViewDirty;
        /// <summary>
        /// Mirrors the parameter control's Visible property through ParameterView_VisibleChanged.
        /// The extra display is only shown while this is true.
        /// </summary>
        private bool _isViewVisible = true;
        private ConfigurationNode _configurationNode;
        private ConfigurationModel _configurationModel;
        /// <summary>
        /// Serializes the dirty flag, Save, Reset, Print, GetPrintableBitmap, SetViewLoginLevel,
        /// GetParameterGroupsControl and Dispose.
        /// </summary>
        private readonly object _syncRoot = new object();
        
        ///<summary>
        /// Contains the action list of dynamic index configuration parameters.
        /// </summary>
        private ReadOnlyCollection<IIndexDataView> _collectionDynamicIndexes;

        /// <summary>
        /// Created together with the grid, so it stays null when the node has no configuration;
        /// Dispose checks for that.
        /// </summary>
        private ToolTipController _toolTipController;

        ///<summary>
        /// Displayed extra form.
        /// </summary>
        private Form _extraDisplayForm;

        ///<summary>
        /// Object drawn by the extra display form.
        /// </summary>
        private object _extraDisplayObject;

        ///<summary>
        /// Last position of mouse.
        /// </summary>
        private Point _locationExtraDisplayControl = Point.Empty;

        ///<summary>
        /// Contains the list of actuator indexes those are shown in Extra display.
        /// </summary>
        private List<string> _listExtraDisplayIndexes = new List<string>();

        ///<summary>
        /// List of dirty rows.
        /// </summary>
        private List<BaseRow> _listDirtyRows = new List<BaseRow>();

        ///<summary>
        /// Mapping between Group and login level of that group.
        ///</summary>
        private Dictionary<string, ParameterGroupRowPermission> _mapGroupIDToParameterGroupRowPermission = new Dictionary<string, ParameterGroupRowPermission> ();

        ///<summary>
        /// Mapping between Group and BaseEditRowWrapper corresponding to parameters present in the group.
        ///</summary>
        private Dictionary<string, List<BaseEditRowWrapper>> _mapGroupIDToBaseEditors = new Dictionary<string, List<BaseEditRowWrapper>>();

        ///<summary>
        /// Helps to coordinate user input of a parameter, maps Group id to the Parameter id / BaseEditRowWrapper map of that group.
        ///</summary>
        private Dictionary<string, Dictionary<string, BaseEditRowWrapper>> _mapRowEditorWrapper = new Dictionary<string, Dictionary<string, BaseEditRowWrapper>> ();

        ///<summary>
        /// Helps to coordinate user input of a parameter, maps Parameter id to corresponding BaseEditRowWrapper.
        ///</summary>
        private Dictionary<string, BaseEditRowWrapper> _mapParameterIDToBaseEditor = new Dictionary<string, BaseEditRowWrapper> ();

        ///<summary>
        /// Maps EditorRelation using primary parameter ID.
        ///</summary>
        private Dictionary<string, ParamEditorRelation> _mapParamEditorRelations = new Dictionary<string, ParamEditorRelation>();
        #endregion


        #region  Constructors & Implementation of IParameterDataView

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="configModel">Configuration Model</param>
        /// <param name="nodeLevel">NodeLevel of the view (i.e Level1 / Level2 / Level3 / Level4)</param>
        /// <param name="configNodeID">Config-Node id corresponding to the view.</param>
        public ParameterViewController(ConfigurationModel configModel, NodeLevel nodeLevel, string configNodeID)
        {
            if (configModel == null)
                throw new ArgumentNullException("configModel");
            // An empty ID is rejected as well as null, because it is compared against child node
            // IDs and hashed into Identifier.
            if (string.IsNullOrEmpty(configNodeID))
                throw new ArgumentNullException("configNodeID");
            try
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> Constructor");

                // Must be set before CreateParameterView runs, because that method reads it for
                // every row. SetViewLoginLevel changes it later.
                CurrentViewLoginLevel = GlobalConstants.CURRENT_USER_LOGIN_LEVEL;
                _configurationModel = configModel;
                ConfigurationNode configNode = null;
                // Only the level-one node is fetched directly. Lower levels are found by walking
                // its child collections and comparing ConfigNodeID.
                ConfigurationLevel1Node level1Node = configModel.GetUIModel().GetConfigurationNode();
                switch (nodeLevel)
                {
                    // For Level1 the passed configNodeID is not matched against anything. ID is
                    // taken from the level-one node, and this is the only case that assigns ID.
                    case NodeLevel.Level1:
                        configNode = level1Node.ConfigNode;
                        ID = level1Node.ConfigNodeID;
                        break;
                    // If no child matches, configNode stays null, and neither the grid nor the
                    // extra display is built.
                    case NodeLevel.Level2:
                        foreach (ConfigurationLevel2Node node in level1Node.ConfigLevel2NodeCollection)
                        {
                            if (node.ConfigNodeID == configNodeID)
                            {
                                configNode = node.ConfigNode;
                                break;
                            }
                        }
                        break;
                    // The break leaves only the innermost loop, so scanning continues through
                    // later parents; with duplicate IDs the last match is kept.
                    case NodeLevel.Level3:
                        foreach (ConfigurationLevel2Node level2Node in level1Node.ConfigLevel2NodeCollection)
                            foreach (ConfigurationLevel3Node node in level2Node.ConfigLevel3NodeCollection)
                            {
                                if (node.ConfigNodeID == configNodeID)
                                {
                                    configNode = node.ConfigNode;
                                    break;
                                }
                            }
                        break;
                    case NodeLevel.Level4:
                        foreach (ConfigurationLevel2Node level2Node in level1Node.ConfigLevel2NodeCollection)
                            foreach (ConfigurationLevel3Node level3Node in level2Node.ConfigLevel3NodeCollection)
                                foreach (ConfigurationLevel4Node node in level3Node.ConfigLevel4NodeCollection)
                                {
                                    if (node.ConfigNodeID == configNodeID)
                                    {
                                        configNode = node.ConfigNode;
                                        break;
                                    }
                                }
                        break;
                }
                _configurationNode = configNode;

                // The grid is built only for nodes that have configuration. Otherwise
                // _parameterView stays null, and Print, GetPrintableBitmap, SetViewLoginLevel and
                // GetParameterGroupsControl return early or return null.
                if (_configurationNode != null && _configurationNode.IsConfigurationPresent)
                {
                    // WinForms controls must be created on the UI thread. When the shared invoker
                    // reports another thread, the build is marshalled through it and waits for
                    // completion; with no invoker it runs on the calling thread.
                    if (UIBuilderConstants.SYNC_INVOKER != null && UIBuilderConstants.SYNC_INVOKER.InvokeRequired)
                        UIBuilderConstants.SYNC_INVOKER.Invoke(new MethodInvoker(() => { CreateParameterView(); }), null);
                    else
                        CreateParameterView();
                }
                
                // XOR of three hash codes, so it is order-free and equal terms cancel. Example: a
                // Level1 view whose configNodeID equals the level-one ID gets the two string
                // hashes cancelled, leaving nodeLevel.GetHashCode().
                Identifier = level1Node.ConfigNodeID.GetHashCode() ^ nodeLevel.GetHashCode() ^ configNodeID.GetHashCode();

                // The extra display form is built after the grid, also on the UI thread. It stays
                // null for display types other than Interrupter.
                if (_configurationNode != null && _configurationNode.IsExtraDisplayPresent)
                {
                    if (UIBuilderConstants.SYNC_INVOKER != null && UIBuilderConstants.SYNC_INVOKER.InvokeRequired)
                        UIBuilderConstants.SYNC_INVOKER.Invoke(new MethodInvoker(() => { CreateExtraDisplayForm(out _extraDisplayForm); }), null);
                    else
                        CreateExtraDisplayForm(out _extraDisplayForm);
                }
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> Constructor");
            }
        }

        /// <summary>
        /// Reads _configurationNode and CurrentViewLoginLevel, which the constructor sets first. It
        /// fills every lookup map in one pass over the groups, then wires events and applies
        /// relations. Any failure is logged and rethrown wrapped, which aborts the constructor.
        /// </summary>
        private void CreateParameterView()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> CreateParameterView");

                _parameterView = new ParameterGroupsControl();
                VGridControl vGridControl = _parameterView.vGridParameterView;

                List<BaseRow> groupCategoryRowCollection = new List<BaseRow> ();
                // Read once here; every wrapper gets this flag, and only wrappers with it
                // subscribe to the extra-display notification.
                bool isExtraDisplayVisible = _configurationNode.IsExtraDisplayPresent;

                _configurationViewVisibilityLoginLevel = _configurationNode.Permission;

                // Relations are keyed by primary parameter ID, so a later relation with the same
                // primary replaces an earlier one; each primary drives at most one relation.
                if (_configurationNode.ParameterGroupsView.AreRelationsPresent)
                    foreach (ParamEditorRelation editorRelation in _configurationNode.ParameterGroupsView.ParameterEditorRelations)
                        _mapParamEditorRelations[editorRelation.PrimaryParameterReference] = editorRelation;

                ActionButtonGroup actionGroup = _configurationNode.ParameterGroupsView.ActionButtonGroupObj;
                // The action group appears only for factory-default models. Its own permission is
                // checked against the global actuator level, while each button below is checked
                // against the view's login level. Its category row goes first, above all parameter
                // groups.
                if (actionGroup != null && _configurationModel.CreationMode == ModelCreationMode.FactoryDefault &&
                    PermissionUtil.IsEditElement(actionGroup.Permission, GlobalConstants.CURRENT_ACTUATOR_LOGIN_LEVEL))
                {
                    BaseRow actionGroupRow = VGridUtility.GetCategoryRow(actionGroup);
                    groupCategoryRowCollection.Add(actionGroupRow);

                    List<BaseRow> baseActionEditors = new List<BaseRow>();
                    foreach (ActionButton actionButton in actionGroup.ActioButtonList)
                        if (PermissionUtil.IsEditElement(actionButton.Permission, CurrentViewLoginLevel))
                        {
                            // Action button rows are kept in no map, so later login-level and
                            // read-only changes, Save, Reset and relations leave them as built.
                            BaseEditRowWrapper actionRow = VGridUtility.GetEditorRow(actionButton);
                            baseActionEditors.Add(actionRow.GetBaseEditorRow());
                        }
                    actionGroupRow.ChildRows.AddRange(baseActionEditors.ToArray());
                }

                foreach (ParameterGroup group in _configurationNode.ParameterGroupsView)
                {
                    BaseRow categoryRow = VGridUtility.GetCategoryRow(group);
                    groupCategoryRowCollection.Add(categoryRow);


                    // All three per-group maps are keyed by ParameterGroupID. A later group with
                    // the same ID replaces the earlier entries, although both category rows remain
                    // in the grid.
                    _mapGroupIDToBaseEditors[group.ParameterGroupID] = new List<BaseEditRowWrapper>();

                    _mapGroupIDToParameterGroupRowPermission[group.ParameterGroupID] = new ParameterGroupRowPermission (group.ParameterGroupID,
                                                                                                                        categoryRow,
                                                                                                                        group.Permission);
                    _mapRowEditorWrapper[group.ParameterGroupID] = new Dictionary<string, BaseEditRowWrapper>();

                    List<BaseRow> baseParamEditors = new List<BaseRow> ();

                    foreach (Parameter parameter in group)
                    {
                        // A parameter whose index is neither resolved nor dynamic gets no row. It
                        // is logged and skipped, so it is absent from every map and cannot be a
                        // relation target.
                        if (parameter.IndexReference.Value == null &&
                            parameter.IndexReference.IsDynamic == false)
                        {
                            LogWriter.Write(LogWriter.Level.Error,
                                            string.Format("No actuator data found corresponding to parameter id : {0}, with inner index id : {1}",
                                                          parameter.ParameterID, parameter.IndexReference.Name));
                            continue;
                        }

                        BaseEditRowWrapper rowWrapper = VGridUtility.GetEditorRow(parameter);

                        // Only relation primaries send boolean-state events to the controller. The
                        // flag lets Dispose unsubscribe exactly those wrappers.
                        if (_mapParamEditorRelations.ContainsKey(parameter.ParameterID))
                        {
                            rowWrapper.OnBooleanStateChanged += EditorRowWrapper_OnBooleanStateChanged;
                            rowWrapper.IsMappedWithEditorRelation = true;
                        }

                        rowWrapper.IsExtraDisplayShown = isExtraDisplayVisible;
                        // The same wrapper goes into three places. One is the flat map by
                        // parameter ID, where the last group wins on duplicates. Another is the
                        // per-group map used by Save, Reset and Dispose. The third is the group's
                        // ordered list used by group-targeted relations and permission refreshes.
                        _mapParameterIDToBaseEditor[parameter.ParameterID] = rowWrapper;
                        _mapRowEditorWrapper[group.ParameterGroupID][parameter.ParameterID] = rowWrapper;
                        _mapGroupIDToBaseEditors[group.ParameterGroupID].Add(rowWrapper);

                        if (rowWrapper.IsExtraDisplayShown)
                            rowWrapper.OnExtraDisplayShowNotification += BaseEditorRowWrapper_OnExtraDisplayShowNotification;

                        // Every row reports edits here, so IsViewDirty turns true after any
                        // change.
                        rowWrapper.OnEditorValueDirty += BaseEditorRowWrapper_OnEditorValueDirty;

                        baseParamEditors.Add(rowWrapper.GetBaseEditorRow());
                        // The initial state comes from login levels only; _isViewReadOnly is still
                        // false at this point, and relations are applied once all groups exist.
                        rowWrapper.IsReadOnly = !PermissionUtil.IsEditElement(parameter.EditLoginLevel, CurrentViewLoginLevel);
                        rowWrapper.IsVisible = PermissionUtil.IsVisibleElement(parameter.ViewLoginLevel, CurrentViewLoginLevel);
                    }

                    categoryRow.ChildRows.AddRange(baseParamEditors.ToArray());
                    // A hidden group still has its rows built and mapped, so SetViewLoginLevel can
                    // reveal it later without rebuilding.
                    categoryRow.Visible = PermissionUtil.IsVisibleElement(group.Permission, CurrentViewLoginLevel);
                }

                // Adding itens in Vertical Grid
                vGridControl.Rows.AddRange(groupCategoryRowCollection.ToArray());
                
                // Create the control
                _parameterView.CreateControl();

                // Grid events drive the yellow dirty highlighting and record the click point used
                // to place the extra display.
                vGridControl.MouseDown += VertGridControl_MouseDown;
                vGridControl.CellValueChanged +=VertGridControl_CellValueChanged;
                vGridControl.CellValueChanging += VertGridControl_CellValueChanging;
                vGridControl.RecordCellStyle += VertGridControl_RecordCellStyle;

                _parameterView.VisibleChanged += ParameterView_VisibleChanged;

                // The tooltip controller asks ToolTipController_GetActiveObjectInfo which row is
                // under the mouse each time it needs to show a tooltip.
                _toolTipController = new ToolTipController();
                _toolTipController.AddClientControl(vGridControl);
                _toolTipController.GetActiveObjectInfo += ToolTipController_GetActiveObjectInfo;

                // Initial relation states are applied only after every group is built, because a
                // target parameter or group may come later than its primary parameter.
                ApplyEditorRelations();

                // The whole control is hidden when the node's Permission level is not visible at
                // the current login level.
                _parameterView.Visible = PermissionUtil.IsVisibleElement(_configurationViewVisibilityLoginLevel, CurrentViewLoginLevel);
            }
            catch(Exception ex)
            {
                LogWriter.Write(ex);
                // Callers see a generic exception with the original as its inner exception, after
                // it has already been logged.
                throw new Exception("Error while creating dynamic parameter view.", ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> CreateParameterView");
            }
        }

        /// <summary>
        /// Only the Interrupter display type is handled; for any other type the out form stays
        /// null, so the show-notification handler returns early. The draw object and index list are
        /// created once and reused when a disposed form is rebuilt.
        /// </summary>
        private void CreateExtraDisplayForm(out Form extraDisplayForm)
        {
            extraDisplayForm = null;
            try
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> CreateExtraDisplayForm");

                DisplayUIType displayUIType = _configurationNode.ExtraDisplay.DisplayControl;
                if (displayUIType == DisplayUIType.Interrupter)
                {
                    if (_extraDisplayObject == null)
                    {
                        // Expects at least five parameters, in the order InterrupterObject takes
                        // them. Fewer makes the indexer throw, and that error surfaces wrapped.
                        _extraDisplayObject = new InterrupterObject(_configurationNode.ExtraDisplay.ParameterCollection[0],
                                                                    _configurationNode.ExtraDisplay.ParameterCollection[1],
                                                                    _configurationNode.ExtraDisplay.ParameterCollection[2],
                                                                    _configurationNode.ExtraDisplay.ParameterCollection[3],
                                                                    _configurationNode.ExtraDisplay.ParameterCollection[4]);

                        // These index names filter which rows may pop up the display: only edits
                        // on parameters using one of these five indexes trigger it.
                        _listExtraDisplayIndexes.Add(_configurationNode.ExtraDisplay.ParameterCollection[0].IndexReference.Name);
                        _listExtraDisplayIndexes.Add(_configurationNode.ExtraDisplay.ParameterCollection[1].IndexReference.Name);
                        _listExtraDisplayIndexes.Add(_configurationNode.ExtraDisplay.ParameterCollection[2].IndexReference.Name);
                        _listExtraDisplayIndexes.Add(_configurationNode.ExtraDisplay.ParameterCollection[3].IndexReference.Name);
                        _listExtraDisplayIndexes.Add(_configurationNode.ExtraDisplay.ParameterCollection[4].IndexReference.Name);
                    }
                
                    // A new form is created on each call but shares the existing draw object.
                    InterrupterForm interrupterForm = new InterrupterForm();
                    interrupterForm.DrawObject = _extraDisplayObject as InterrupterObject;
                    extraDisplayForm = interrupterForm;
                }
            }
            catch(Exception ex)
            {
                LogWriter.Write(ex);
                throw new Exception("Error while creating extra display form.", ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> CreateExtraDisplayForm");
            }
        }
        
        /// <summary>
        /// Applies every relation from its primary parameter's current value. Convert.ToBoolean
        /// turns a null value into false, so an unset primary counts as unchecked.
        /// </summary>
        private void ApplyEditorRelations()
        {
            // Called after the grid is built, after Reset, and after read-only or login-level
            // changes, so relation locks are layered over whatever those steps set.
            foreach(ParamEditorRelation editorRelation in _mapParamEditorRelations.Values)
            {
                // The primary parameter must have a row; otherwise the indexer throws and view
                // creation fails with the wrapped exception.
                BaseEditRowWrapper primaryParamEditor = _mapParameterIDToBaseEditor[editorRelation.PrimaryParameterReference];
                ProcessEditorRelation(Convert.ToBoolean(primaryParamEditor.ParameterReference.Value), editorRelation);
            }
        }

        /// <summary>
        /// Whether the login level or a read-only view locks the row, before any relation.
        /// </summary>
        private bool IsLockedByPermission(BaseEditRowWrapper wrapper)
        {
            // True when PermissionUtil says the current level may not edit the row's
            // EditLoginLevel, or when the whole view is read-only.
            return !PermissionUtil.IsEditElement(wrapper.ParameterReference.EditLoginLevel, CurrentViewLoginLevel) || _isViewReadOnly;
        }

        /// <summary>
        /// Sets read-only on a relation's target, which is either one parameter row or every row of
        /// a group, from the primary's checked state. Targets are looked up with the indexer, so a
        /// skipped parameter or an unknown group ID throws KeyNotFoundException.
        /// </summary>
        private void ProcessEditorRelation(bool isEditorChecked, ParamEditorRelation editorRelation)
        {
            LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> ProcessEditorRelation");

            // The target's lock follows from whether the checked state matches
            // PrimaryParameterValue. With PrimaryParameterValue true and action Disable, checked
            // gives normalOutcome false, so the target becomes read-only; unchecked makes it
            // editable again. With action Enable, the same checked state makes the target
            // editable. A row the login level or a read-only view locks stays locked.
            bool normalOutcome =  editorRelation.PrimaryParameterValue == isEditorChecked ? false : true;

            switch(editorRelation.EditorTargetType)
            {
                case TargetType.Parameter:
                    BaseEditRowWrapper editRowWrapper = _mapParameterIDToBaseEditor[editorRelation.TargetReference];
                    switch(editorRelation.ActionOnTargetSection)
                    {
                        case EditorAction.Disable:
                            editRowWrapper.IsReadOnly =  !normalOutcome || IsLockedByPermission(editRowWrapper);
                            break;
                        case EditorAction.Enable:
                            editRowWrapper.IsReadOnly = normalOutcome || IsLockedByPermission(editRowWrapper);
                            break;
                    }
                    break;
                case TargetType.Group:
                    // Group targets reach only the group's parameter rows; the category row and
                    // its visibility are untouched.
                    List<BaseEditRowWrapper> editRowWrappers = _mapGroupIDToBaseEditors [editorRelation.TargetReference];

                    // Enable and Disable use the same two formulas as the single-parameter case.
                    // Any other action value falls into the Disable formula here, whereas for a
                    // single parameter it changes nothing.
                    bool internalOutcome = editorRelation.ActionOnTargetSection == EditorAction.Enable ? true : false;
                    foreach(BaseEditRowWrapper groupParamWrapper in editRowWrappers)
                    {
                        if (internalOutcome)
                            groupParamWrapper.IsReadOnly = normalOutcome || IsLockedByPermission(groupParamWrapper);
                        else
                            groupParamWrapper.IsReadOnly = !normalOutcome || IsLockedByPermission(groupParamWrapper);
                    }
                    break;
            }
            
            LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> ProcessEditorRelation");
        }

        /// <summary>
        /// Matches rows by reference with a linear scan; it runs for every styled cell through
        /// RecordCellStyle.
        /// </summary>
        private bool IsDirtyRow(BaseRow row)
        {
            return _listDirtyRows.Contains(row);
        }

        /// <summary>
        /// Each row is kept once, so the list behaves as a set.
        /// </summary>
        private void AddDirtyRow(BaseRow row)
        {
            if (IsDirtyRow(row))
                return;
            _listDirtyRows.Add(row);
        }

        private void ApplyDirtyAppearance(AppearanceObject appearance)
        {
            // Yellow marks unsaved edits, both in the active editor and, through RecordCellStyle,
            // in the cells of dirty rows.
            appearance.BackColor = Color.Yellow;
        }

        /// <summary>
        /// Paints the active editor at once and records the focused row, so later repaints keep the
        /// highlight until Save or Reset clears the list.
        /// </summary>
        private void OnActiveEditorModified()
        {
            if (this._parameterView.vGridParameterView != null)
                ApplyDirtyAppearance(this._parameterView.vGridParameterView.ActiveEditor.Properties.Appearance);
            AddDirtyRow(this._parameterView.vGridParameterView.FocusedRow);
        }

        #endregion

        #region Event Handlers
    
        /// <summary>
        /// Highlights dirty rows and aligns the cell text.
        /// </summary>
        private void VertGridControl_RecordCellStyle(object sender, DevExpress.XtraVerticalGrid.Events.GetCustomRowCellStyleEventArgs e)
        {
            // Runs for each cell as the grid paints. The Refresh after Save or Reset repaints with
            // an empty dirty list, which removes the yellow.
            if (IsDirtyRow(e.Row))
                ApplyDirtyAppearance(e.Appearance);
            // Every cell is left-aligned, dirty or not.
            e.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
        }

        /// <summary>
        /// Value of the cell changed
        /// </summary>
        private void VertGridControl_CellValueChanged(object sender, DevExpress.XtraVerticalGrid.Events.CellValueChangedEventArgs e)
        {
            OnActiveEditorModified();
        }

        /// <summary>
        /// Value of the cell changing
        /// </summary>
        private void VertGridControl_CellValueChanging(object sender, DevExpress.XtraVerticalGrid.Events.CellValueChangedEventArgs e)
        {
            // Marking the row during editing as well as on commit makes the highlight appear from
            // the first change, not only after the edit ends.
            OnActiveEditorModified();
        }

        private void VertGridControl_MouseDown(object sender, MouseEventArgs e)
        {
            VGridControl currentGrid = sender as VGridControl;
            if (currentGrid == null)
                return;

            // Only left clicks move the anchor, offset 150 right and 60 down. Example: a click at
            // (20, 40) stores (170, 100), which is applied when the form is next shown.
            if (e.Button == MouseButtons.Left)
            {
                _locationExtraDisplayControl.Y = e.Location.Y + 60;
                _locationExtraDisplayControl.X = e.Location.X + 150;
            }
        }

        private void EditorRowWrapper_OnBooleanStateChanged(object sender, BooleanEditorEventArgs e)
        {
            LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> EditorRowWrapper_OnBooleanStateChanged");

            // Only relation primaries are subscribed, so the lookup normally succeeds; the check
            // skips any event without an entry.
            if (_mapParamEditorRelations.ContainsKey(e.WrappedParameter.ParameterID))
            {
                ParamEditorRelation editorRelation = _mapParamEditorRelations[e.WrappedParameter.ParameterID];
                // Uses the checked state carried by the event rather than reading
                // ParameterReference.Value as ApplyEditorRelations does.
                ProcessEditorRelation(e.IsEditorChecked, editorRelation);
            }

            LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> EditorRowWrapper_OnBooleanStateChanged");
        }

        void ToolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> ToolTipController_GetActiveObjectInfo");
                if (_parameterView == null)
                    return;
                VGridControl vGridControl = _parameterView.vGridParameterView;
                // The mouse point is hit-tested to a grid row. A row gets a tooltip only when its
                // Name equals a mapped parameter ID.
                VGridHitInfo hitInfo = vGridControl.CalcHitInfo(e.ControlMousePosition);
                if (hitInfo.Row != null)
                {
                    // Category rows never match these types, so group headers show no tooltip.
                    if (hitInfo.Row is EditorRow || hitInfo.Row is MultiEditorRow)
                    {
                        if (_mapParameterIDToBaseEditor.ContainsKey(hitInfo.Row.Name))
                        {
                            BaseEditRowWrapper wrapper = this._mapParameterIDToBaseEditor[hitInfo.Row.Name];

                            ToolTipIconType toolTipIconType = ToolTipIconType.Hand;
                            string tooltipText = string.Empty;
                            // An error state replaces the normal tooltip text and switches the
                            // icon from Hand to Asterisk.
                            if (wrapper.ParameterReference.HasErrorState)
                            {
                                toolTipIconType = ToolTipIconType.Asterisk;
                                tooltipText = wrapper.ParameterReference.LastKnownErrorState;
                            }
                            else
                            {
                                toolTipIconType = ToolTipIconType.Hand;
                                tooltipText = wrapper.ParameterReference.ToolTipText;
                            }

                            // Leaving e.Info unset means no tooltip is shown for this row.
                            if (string.IsNullOrEmpty(tooltipText))
                                return;

                            e.Info = new ToolTipControlInfo(hitInfo.Row, tooltipText, toolTipIconType);
                        }
                    }
                }
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> ToolTipController_GetActiveObjectInfo");
            }
        }
        #endregion

        /// <summary>
        /// Only raises the view-level flag; the per-row highlighting is driven separately by the
        /// grid cell events.
        /// </summary>
        void BaseEditorRowWrapper_OnEditorValueDirty(object sender, EventArgs e)
        {
            LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> BaseEditorRowWrapper_OnEditorValueDirty");
            lock (_syncRoot)
            {
                _isViewDirty = true;
            }
            LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> BaseEditorRowWrapper_OnEditorValueDirty");
        }

        void BaseEditorRowWrapper_OnExtraDisplayShowNotification(object sender, EventArgs e)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> BaseEditorRowWrapper_OnExtraDisplayShowNotification");

                // Only wrappers subscribe to this handler, so sender is the wrapper whose value
                // changed.
                BaseEditRowWrapper triggerCaller = sender as BaseEditRowWrapper;

                // Rows whose index is not one of the extra display's indexes are ignored.
                if (!_listExtraDisplayIndexes.Contains(triggerCaller.ParameterReference.IndexReference.Name))
                    return;

                if (_extraDisplayForm == null)
                    return;

                // The form is shown owned by this main form, so without one nothing is displayed.
                if (UIBuilderConstants.OWNER_FORM == null)
                    return;

                if (_isViewVisible)
                {
                    // Hiding the view disposes the form, so it is rebuilt here on the next
                    // notification.
                    if (_extraDisplayForm.IsDisposed)
                        CreateExtraDisplayForm(out _extraDisplayForm);
                
                    // Location is applied only when the form is first shown, so an open form stays
                    // where it is as further notifications arrive.
                    if (!_extraDisplayForm.Visible)
                    {
                        _extraDisplayForm.Location = _locationExtraDisplayControl;
                        _extraDisplayForm.Show(UIBuilderConstants.OWNER_FORM);
                    }

                    // Repaints the form and its child controls so the drawing reflects the latest
                    // edit.
                    _extraDisplayForm.Invalidate(true);
                }
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> BaseEditorRowWrapper_OnExtraDisplayShowNotification");
            }
        }

        void ParameterView_VisibleChanged(object sender, EventArgs e)
        {
            LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> ParameterView_VisibleChanged");
            // Hiding the view disposes a visible extra display rather than only hiding it; the
            // show handler rebuilds it later.
            _isViewVisible = this._parameterView.Visible;
            if (!_isViewVisible && _extraDisplayForm != null && _extraDisplayForm.Visible)
                _extraDisplayForm.Dispose();
            LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> ParameterView_VisibleChanged");
        }

        #region IParameterDataView Implementation

        public int Identifier { get; internal set; }

        /// <summary>
        /// Assigned only for Level1 views; for other levels it stays null.
        /// </summary>
        public string ID { get; internal set; }

        /// <summary>
        /// Returns empty after Dispose, which clears the node.
        /// </summary>
        public string HelpID
        {
            get
            {
                if (this._configurationNode != null)
                    return this._configurationNode.HelpID;
                return string.Empty;
            }
        }

        /// <summary>
        /// Commits dirty non-dynamic parameters across all groups, then passes the whole model and
        /// node to DataClientSingleton. Dynamic indexes are never committed here. Unlike Reset, it
        /// runs even when the view is not dirty. Access-denied and missing-file exceptions pass
        /// through unchanged, and the exit is logged either way.
        /// </summary>
        public void Save()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> Save");
                lock (_syncRoot)
                {
                    // After Dispose both are null, so Save does nothing.
                    if (_configurationModel == null || _configurationNode == null)
                        return;

                    foreach (KeyValuePair<string, Dictionary<string, BaseEditRowWrapper>> groupRecord in _mapRowEditorWrapper)
                    {
                        foreach (KeyValuePair<string, BaseEditRowWrapper> parameterRecord in groupRecord.Value)
                        {
                            if (!parameterRecord.Value.ParameterReference.IndexReference.IsDynamic && parameterRecord.Value.ParameterReference.IsDirty)
                                parameterRecord.Value.CommitChanges();
                        }
                    }
                    // Called once after all commits, with the complete model.
                    DataClientSingleton.Instance.UpdateConfigModel(_configurationModel, _configurationNode);

                    // Clearing the dirty rows, dropping focus and refreshing together remove every
                    // yellow highlight.
                    _listDirtyRows.Clear();
                    if (_parameterView != null)
                    {
                        _parameterView.vGridParameterView.FocusedRow = null;
                        _parameterView.vGridParameterView.Refresh();
                    }

                    _isViewDirty = false;
                }
            }
            catch (UnauthorizedAccessException)
            {
                throw;
            }
            catch (System.IO.FileNotFoundException)
            {
                throw;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> Save");
            }
        }

        /// <summary>
        /// Reverts dirty non-dynamic parameters and clears the highlighting. Returns at once when
        /// no edit was reported since the last Save or Reset.
        /// </summary>
        public void Reset()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> Reset");
                lock (_syncRoot)
                {
                    if (!_isViewDirty)
                        return;

                    foreach (KeyValuePair<string, Dictionary<string, BaseEditRowWrapper>> groupRecord in _mapRowEditorWrapper)
                    {
                        foreach (KeyValuePair<string, BaseEditRowWrapper> parameterRecord in groupRecord.Value)
                        {
                            if (!parameterRecord.Value.ParameterReference.IndexReference.IsDynamic && parameterRecord.Value.ParameterReference.IsDirty)
                                parameterRecord.Value.Reset();
                        }
                    }
                    // Reverted primaries may flip their targets' locks, so relations are
                    // recomputed from the restored values before the grid repaints.
                    ApplyEditorRelations();
                    _listDirtyRows.Clear();
                    if (_parameterView != null)
                    {
                        _parameterView.vGridParameterView.FocusedRow = null;
                        _parameterView.vGridParameterView.Refresh();
                    }

                    _isViewDirty = false;
                }
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> Reset");
            }
        }

        /// <summary>
        /// Opens a print preview of the grid, owned by the main form; a new PrintingSystem and link
        /// are created on each call.
        /// </summary>
        public void Print()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> Print");
                lock (_syncRoot)
                {
                    if (_parameterView == null)
                        return;

                    DevExpress.XtraPrinting.PrintingSystem printSys = new DevExpress.XtraPrinting.PrintingSystem();
                    PrintableComponentLink link = new PrintableComponentLink();
                    link.PrintingSystem = printSys;
                    link.Component = _parameterView.vGridParameterView;
                    link.ShowPreviewDialog(UIBuilderConstants.OWNER_FORM);

                }
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> Print");
            }
        }

        /// <summary>
        /// Lays the grid out on the given paper and orientation, fitted to the page, exports it as
        /// JPEG into memory and loads a Bitmap from that stream. Returns null when no grid exists.
        /// </summary>
        public System.Drawing.Bitmap GetPrintableBitmap(System.Drawing.Printing.PageSettings pageSettings)
        {
            Bitmap retValue = null;
            
            try
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> Print");
                lock (_syncRoot)
                {
                    if (_parameterView == null)
                        return null;

                    DevExpress.XtraPrinting.PrintingSystem printSys = new DevExpress.XtraPrinting.PrintingSystem();
                    PrintableComponentLink link = new PrintableComponentLink();
                    link.PrintingSystem = printSys;
                    link.Component = _parameterView.vGridParameterView;
                    link.PaperName = pageSettings.PaperSize.PaperName;
                    link.Landscape = pageSettings.Landscape;
                    // FitToPage is issued before CreateDocument, so the document is laid out
                    // already scaled.
                    link.PrintingSystem.ExecCommand(PrintingSystemCommand.FitToPage);

                    link.CreateDocument();
                    // The stream stays open because a Bitmap created from a stream needs it for
                    // the Bitmap's lifetime.
                    System.IO.MemoryStream imageStream = new System.IO.MemoryStream();
                    link.PrintingSystem.ExportToImage(imageStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    
                    retValue = new Bitmap(imageStream);

                }
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> Print");
            }
            return retValue;
        }

        public bool IsViewDirty()
        {
            lock (_syncRoot)
            {
                return this._isViewDirty;
            }
        }

        /// <summary>
        /// Returns if the complete view is read only.
        /// </summary>
        public bool IsViewReadOnly
        {
            get { return this._isViewReadOnly; }
            set
            {
                // An unchanged value returns early, avoiding a full recompute and repaint.
                if (this._isViewReadOnly == value)
                    return;

                this._isViewReadOnly = value;

                // Each row's lock is first recomputed from permission alone, which drops relation
                // locks. Relations are then applied on top, so doing it the other way round would
                // lose relation-driven locks.
                foreach (KeyValuePair<string, List<BaseEditRowWrapper>> groupRecord in _mapGroupIDToBaseEditors)
                {
                    foreach (BaseEditRowWrapper wrapper in groupRecord.Value)
                        wrapper.IsReadOnly = IsLockedByPermission(wrapper);
                }
                ApplyEditorRelations();
                if (_parameterView != null)
                    _parameterView.vGridParameterView.Refresh();
            }
        }

        /// <summary>
        /// Sets the login level of the view.
        /// </summary>
        public void SetViewLoginLevel(LoginLevel loginLevel)
        {
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.DataFlow, "Enter : ParameterViewController -> SetViewLoginLevel(...)");
                    // Without a grid there is nothing to update, and CurrentViewLoginLevel is left
                    // unchanged.
                    if (this._parameterView == null)
                        return;
                    if (this.CurrentViewLoginLevel == loginLevel)
                        return;

                    this.CurrentViewLoginLevel = loginLevel;

                    // When the new level may not see the view, it is hidden and rows keep their
                    // old states; they are refreshed when a visible level is set again.
                    if (!PermissionUtil.IsVisibleElement(_configurationViewVisibilityLoginLevel, CurrentViewLoginLevel))
                    {
                        _parameterView.Visible = false;
                        return;
                    }

                    if (!_parameterView.Visible)
                        _parameterView.Visible = true;

                    // Hidden groups keep their rows' previous states; only rows in visible groups
                    // are refreshed.
                    foreach (KeyValuePair<string, ParameterGroupRowPermission> groupPermission in _mapGroupIDToParameterGroupRowPermission)
                    {
                        if (!PermissionUtil.IsVisibleElement(groupPermission.Value.ViewLoginLevel, CurrentViewLoginLevel))
                            groupPermission.Value.CategoryRow.Visible = false;
                        else
                        {
                            if (!groupPermission.Value.CategoryRow.Visible)
                                groupPermission.Value.CategoryRow.Visible = true;

                            List<BaseEditRowWrapper> editorWrappers = _mapGroupIDToBaseEditors[groupPermission.Key];
                            foreach (BaseEditRowWrapper wrapper in editorWrappers)
                            {

                                // Unlike the initial build, this lock also includes the view-wide
                                // read-only flag.
                                wrapper.IsReadOnly = IsLockedByPermission(wrapper);
                                wrapper.IsVisible = PermissionUtil.IsVisibleElement(wrapper.ParameterReference.ViewLoginLevel, CurrentViewLoginLevel);
                            }
                        }
                    }
                    ApplyEditorRelations();
                    if (_parameterView != null)
                        _parameterView.vGridParameterView.Refresh();
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.DataFlow, "Exit : ParameterViewController -> SetViewLoginLevel(...)");
                }
            }
        }

        /// <summary>
        /// Returns the control which holds the parameter group.
        /// </summary>
        public Control GetParameterGroupsControl()
        {
            // Null when the node has no configuration.
            lock (_syncRoot)
            {
                return this._parameterView;
            }
        }

        ///<summary>
        /// Returns collection of all dynamic indexes that can be edited in the current configuration model.
        /// </summary>
        public ReadOnlyCollection<IIndexDataView> GetDynamicIndexViews()
        {
            // Built once and cached. An empty collection is cached for models that are not factory
            // default, and later changes do not rebuild it.
            if (_collectionDynamicIndexes == null)
            {
                List<IIndexDataView> actuatorIndexes = new List<IIndexDataView>();
                if (_configurationModel != null && _configurationModel.CreationMode == ModelCreationMode.FactoryDefault)
                {
                    if (_configurationNode != null)
                    {
                        foreach (ActuatorIndex ai in _configurationNode.GetDynamicIndexes())
                        {
                            // Only indexes flagged dynamic are kept from what GetDynamicIndexes
                            // returns.
                            if (ai.IsDynamic)
                                actuatorIndexes.Add(ai);
                        }
                    }
                }
                _collectionDynamicIndexes = new ReadOnlyCollection<IIndexDataView>(actuatorIndexes);
            }

            return _collectionDynamicIndexes;
        }

        /// <summary>
        /// Returns the current login level of the view.
        /// </summary>
        public LoginLevel CurrentViewLoginLevel { get; internal set; }

        public ModelCreationMode ConfigModelCreationMode
        {
            // Reads the model directly, so it needs a model that Dispose has not cleared.
            get { return _configurationModel.CreationMode; }
        }

        /// <summary>
        /// Disposes the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Dispose()
        {
            // Holds both the instance monitor from the Synchronized attribute and _syncRoot. Each
            // wrapper is unsubscribed from exactly the events CreateParameterView attached, chosen
            // by the flags set there, and is then disposed.
            lock (_syncRoot)
            {
                // Clearing these makes later calls to Save and HelpID take their null paths.
                this._configurationNode = null;
                _configurationModel = null;

                foreach (KeyValuePair<string, Dictionary<string, BaseEditRowWrapper>> groupRecord in _mapRowEditorWrapper)
                {
                    foreach (KeyValuePair<string, BaseEditRowWrapper> parameterRecord in groupRecord.Value)
                    {
                        if (parameterRecord.Value.IsExtraDisplayShown)
                            parameterRecord.Value.OnExtraDisplayShowNotification -= BaseEditorRowWrapper_OnExtraDisplayShowNotification;

                        parameterRecord.Value.OnEditorValueDirty -= BaseEditorRowWrapper_OnEditorValueDirty;

                        if (parameterRecord.Value.IsMappedWithEditorRelation)
                            parameterRecord.Value.OnBooleanStateChanged -= this.EditorRowWrapper_OnBooleanStateChanged;

                        parameterRecord.Value.Dispose();
                    }
                }
                _mapRowEditorWrapper.Clear();
                // Disposing the container also disposes the grid inside it.
                if (_parameterView != null)
                {
                    this._parameterView.VisibleChanged -= ParameterView_VisibleChanged;
                    this._parameterView.vGridParameterView.MouseDown -= VertGridControl_MouseDown;
                    _parameterView.Dispose();
                }
                if (_toolTipController != null)
                    _toolTipController.GetActiveObjectInfo -= ToolTipController_GetActiveObjectInfo;
                
                // The form may already be disposed after the view was hidden, hence the IsDisposed
                // check.
                if (_extraDisplayForm != null && !_extraDisplayForm.IsDisposed)
                    _extraDisplayForm.Dispose();
            
            }
        }

        #endregion
    }
}
