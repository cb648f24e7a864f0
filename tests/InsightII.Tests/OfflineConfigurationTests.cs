using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using Dorrero.InsightII.DataClient.ConfigurationBlocks;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.InsightIIApp;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.UIBuilder;
using Dorrero.InsightII.UserManagement;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// Offline configuration files through the UI controller as MainForm opens them: the data
    /// client's model (DataClient) and the parameter view built for it (UIBuilder).
    /// </summary>
    [Collection("Devices")]
    public class OfflineConfigurationTests : IDisposable
    {
        private readonly UIControllerSingleton _ui = UIControllerSingleton.Instance;
        private readonly string _acf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".acf");
        private readonly string _saved;
        private readonly List<string> _messages = new List<string>();
        private Timer _answer;
        private MainForm _form;

        public OfflineConfigurationTests()
        {
            _saved = _acf + ".saved.acf";
            File.Copy(Path.Combine(TestRig.AdfStore, "IQ3_Default.icf"), _acf);
            // MainForm loads the ADF store at start; configurations are matched against it.
            _ui.GetUniqueActuatorTypes();
        }

        public void Dispose()
        {
            if (_form != null)
            {
                _form.Dispose();
                _answer.Dispose();
                UIBuilderConstants.OWNER_FORM = null;
                UIBuilderConstants.SYNC_INVOKER = null;
            }
            _ui.ClearOfflineConfigurations(_acf);
            _ui.ClearOfflineConfigurations(_saved);
            GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.Viewer;
            GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM = UnitSystem.Metric;
            if (File.GetAttributes(_acf).HasFlag(FileAttributes.ReadOnly))
            {
                SetWritable(_acf, true);
            }
            File.Delete(_acf);
            File.Delete(_saved);
        }

        [Fact]
        public void OfflineModelKeepsAdfRangesAndConvertsUnits()
        {
            ConfigData viewerHead = _ui.OpenOfflineConfigurations(_acf).ConfigHeadData;
            Assert.Equal("NODE_BASIC_SETTINGS", viewerHead.SubConfigData.Single().NodeID);
            Assert.Empty(viewerHead.SubConfigData[0].SubConfigData);

            GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.ServiceEngineer;
            ConfigurationHierarchy hierarchy = _ui.OpenOfflineConfigurations(_acf);
            ConfigData advanced = hierarchy.ConfigHeadData.SubConfigData.Single().SubConfigData.Single();
            Assert.Equal("NODE_ADVANCED", advanced.NodeID);
            Assert.Equal("NODE_LIVE_VIEW", advanced.SubConfigData.Single().NodeID);

            ConfigurationModel model = hierarchy.ConfigurationModel;
            Parameter closeTorque = Basic(model).ParameterGroupsView.GetParameter("PRM_CLOSE_TORQUE");
            closeTorque.Value = 120;
            Assert.Equal(80, Convert.ToInt32(closeTorque.Value));
            Assert.False(closeTorque.IsDirty);
            closeTorque.Value = 60;
            Assert.Equal(60, Convert.ToInt32(closeTorque.Value));
            Assert.True(closeTorque.IsDirty);
            // The valve tag may be left empty.
            Assert.Equal("", model.GetUIModel().GetConfigurationNode().ConfigNode.ParameterGroupsView.GetParameter("PRM_VALVE_TAG").Constraint.Validate(null));

            Parameter temperature = Advanced(model).ParameterGroupsView.GetParameter("PRM_TEMPERATURE_LIMIT");
            Parameter stroke = Basic(model).ParameterGroupsView.GetParameter("PRM_STROKE_LENGTH");
            SetUnits(model, UnitSystem.Imperial);
            Assert.Equal(140f, Convert.ToSingle(temperature.Value));
            Assert.Equal("°F", temperature.GetPrefixString());
            Assert.Equal(3.9f, Convert.ToSingle(stroke.Value));
            SetUnits(model, UnitSystem.Metric);
            Assert.Equal(60f, Convert.ToSingle(temperature.Value));
            Assert.Equal("°C", temperature.GetPrefixString());
            // Back in metric the stored 100 mm is shown, not the rounded 3.9 in converted back.
            Assert.Equal(100f, Convert.ToSingle(stroke.Value));

            // Opened while the application is already in imperial, the file's values are shown converted.
            _ui.ClearOfflineConfigurations(_acf);
            GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM = UnitSystem.Imperial;
            model = _ui.OpenOfflineConfigurations(_acf).ConfigurationModel;
            temperature = Advanced(model).ParameterGroupsView.GetParameter("PRM_TEMPERATURE_LIMIT");
            temperature.DisplayErrorStateIfExisting = true;
            Assert.Equal(140f, Convert.ToSingle(temperature.Value));
            Assert.False(temperature.HasErrorState);
            Assert.Equal(3.9f, Convert.ToSingle(Basic(model).ParameterGroupsView.GetParameter("PRM_STROKE_LENGTH").Value));
        }

        [Fact]
        public void ImperialEntryIsCheckedAgainstConvertedLimitsAndStoredInSI()
        {
            GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.ServiceEngineer;
            ConfigurationModel model = _ui.OpenOfflineConfigurations(_acf).ConfigurationModel;
            Parameter temperature = Advanced(model).ParameterGroupsView.GetParameter("PRM_TEMPERATURE_LIMIT");
            SetUnits(model, UnitSystem.Imperial);

            // The ADF allows -40..85 degC, that is -40..185 degF.
            temperature.Value = 190;
            Assert.False(temperature.IsDirty);
            temperature.Value = 150;
            Assert.True(temperature.IsDirty);
            // The display shows what the 1-byte index stored: 66 degC, that is 150.8 degF.
            Assert.Equal(150.8, Convert.ToDouble(temperature.Value), 3);
            Assert.Equal(new byte[] { 66 }, temperature.IndexReference.GetByteArray());
            SetUnits(model, UnitSystem.Metric);
            Assert.Equal(66f, Convert.ToSingle(temperature.Value));

            // Values the index takes later, as the view's Reset or a device read, are shown in degF too.
            SetUnits(model, UnitSystem.Imperial);
            temperature.IndexReference.Reset();
            Assert.Equal(140f, Convert.ToSingle(temperature.Value));
            temperature.IndexReference.SetValue(new byte[] { 50 });
            Assert.Equal(122f, Convert.ToSingle(temperature.Value));
        }

        [Fact]
        public void ParameterViewFollowsTheLoginLevelAndTracksEdits()
        {
            ConfigurationHierarchy hierarchy = _ui.OpenOfflineConfigurations(_acf);
            Control control = _ui.GetOfflineConfigControl(_acf, NodeLevel.Level2, "NODE_BASIC_SETTINGS");
            IParameterDataView view = _ui.CurrentView;
            VGridControl grid = ViewRig.Grid(control);
            BaseRow openTorque = ViewRig.Row(grid, "PRM_OPEN_TORQUE");
            Assert.True(openTorque.Properties.ReadOnly);
            Assert.False(ViewRig.Row(grid, "GRP_INTERLOCKS").Visible);

            view.SetViewLoginLevel(LoginLevel.User);
            Assert.False(openTorque.Properties.ReadOnly);
            Assert.True(ViewRig.Row(grid, "GRP_INTERLOCKS").Visible);
            // Each row edits with the kind its ADF entry asks for.
            Assert.IsType<RepositoryItemSpinEdit>(openTorque.Properties.RowEdit);
            Assert.IsAssignableFrom<RepositoryItemCheckEdit>(ViewRig.Row(grid, "PRM_ESD_ENABLE").Properties.RowEdit);
            Assert.IsType<RepositoryItemComboBox>(ViewRig.Row(grid, "PRM_ACTION_ON_LOSS").Properties.RowEdit);
            Assert.IsAssignableFrom<RepositoryItemRadioGroup>(ViewRig.Row(grid, "PRM_REMOTE_LOCK").Properties.RowEdit);

            ViewRig.Edit(grid, openTorque, 60);
            Assert.True(view.IsViewDirty());
            view.Reset();
            Assert.False(view.IsViewDirty());
            Assert.Equal(80, openTorque.Properties.Value);

            ViewRig.Edit(grid, openTorque, 65);
            view.Save();
            Assert.False(view.IsViewDirty());
            // As MainForm's save to file: the saved configuration written to another file.
            Assert.True(_ui.SaveAsConfiguration(_saved, hierarchy));
            _ui.ClearOfflineConfigurations(_acf);
            Assert.True(control.IsDisposed);
            Assert.Equal((byte)65, Basic(_ui.OpenOfflineConfigurations(_saved).ConfigurationModel).ParameterGroupsView.GetParameter("PRM_OPEN_TORQUE").Value);
        }

        [Fact]
        public void EditorRelationLocksTheTargetWhileThePrimaryIsUnchecked()
        {
            _ui.OpenOfflineConfigurations(_acf);
            VGridControl grid = ViewRig.Grid(_ui.GetOfflineConfigControl(_acf, NodeLevel.Level2, "NODE_BASIC_SETTINGS"));
            IParameterDataView view = _ui.CurrentView;
            BaseRow esd = ViewRig.Row(grid, "PRM_ESD_ENABLE");
            BaseRow actionOnLoss = ViewRig.Row(grid, "PRM_ACTION_ON_LOSS");
            // Opened at Viewer: the login change keeps the relation's lock.
            view.SetViewLoginLevel(LoginLevel.User);
            Assert.True(actionOnLoss.Properties.ReadOnly);
            ViewRig.Edit(grid, esd, true);
            Assert.False(actionOnLoss.Properties.ReadOnly);
            // The relation does not unlock a row the login level locks.
            view.SetViewLoginLevel(LoginLevel.Viewer);
            Assert.True(actionOnLoss.Properties.ReadOnly);
            view.SetViewLoginLevel(LoginLevel.User);
            Assert.False(actionOnLoss.Properties.ReadOnly);
            view.Reset();
            Assert.Equal(false, esd.Properties.Value);
            Assert.True(actionOnLoss.Properties.ReadOnly);
            ViewRig.Edit(grid, esd, true);
            ViewRig.Edit(grid, esd, false);
            Assert.True(actionOnLoss.Properties.ReadOnly);
        }

        /// <summary>
        /// A user's File > Save in MainForm: edits left on two pages of an open file are all written to it.
        /// </summary>
        [Fact]
        public void EditsLeftOnSeveralPagesAreAllSavedByMainFormsSave()
        {
            _answer = TestRig.AnswerMessageBoxes(_messages);
            // What AppLoginForm has done when Program.Main builds the window.
            UserManagementService.Instance.Initialize();
            GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.ServiceEngineer;
            _form = new MainForm();
            _form.FetchOfflineConfiguration(_acf);
            TreeView tree = FormField<TreeView>("modeTreeView");

            // As MainForm's tree selection: each page is shown in the right panel.
            tree.SelectedNode = tree.Nodes.Find("NODE_BASIC_SETTINGS", true).Single();
            VGridControl basic = ShownGrid();
            ViewRig.Edit(basic, ViewRig.Row(basic, "PRM_OPEN_TORQUE"), 65);
            tree.SelectedNode = tree.Nodes.Find("NODE_ADVANCED", true).Single();
            VGridControl advanced = ShownGrid();
            ViewRig.Edit(advanced, ViewRig.Row(advanced, "PRM_TEMPERATURE_LIMIT"), 70);

            // As MainForm's File > Save, clicked with the second page shown.
            _messages.Clear();
            FormField<ToolStripMenuItem>("saveToolStripMenuItem").PerformClick();
            Assert.Equal(CommonAppResources.CONFIGURATION_SAVED, _messages.Single());

            _ui.ClearOfflineConfigurations(_acf);
            ConfigurationModel reopened = _ui.OpenOfflineConfigurations(_acf).ConfigurationModel;
            Assert.Equal((byte)65, Basic(reopened).ParameterGroupsView.GetParameter("PRM_OPEN_TORQUE").Value);
            Assert.Equal(70, Convert.ToInt32(Advanced(reopened).ParameterGroupsView.GetParameter("PRM_TEMPERATURE_LIMIT").Value));
        }

        /// <summary>
        /// Closing MainForm with unsaved edits, answered Yes, when the file refuses the save: the window stays open.
        /// </summary>
        [Fact]
        public void CloseIsCancelledWhenTheSaveOfUnsavedEditsIsRefused()
        {
            _answer = TestRig.AnswerMessageBoxes(_messages, DialogResult.Yes);
            UserManagementService.Instance.Initialize();
            GlobalConstants.CURRENT_USER_LOGIN_LEVEL = LoginLevel.ServiceEngineer;
            _form = new MainForm();
            _form.FetchOfflineConfiguration(_acf);
            TreeView tree = FormField<TreeView>("modeTreeView");
            tree.SelectedNode = tree.Nodes.Find("NODE_BASIC_SETTINGS", true).Single();
            VGridControl basic = ShownGrid();
            ViewRig.Edit(basic, ViewRig.Row(basic, "PRM_OPEN_TORQUE"), 65);
            SetWritable(_acf, false);

            _messages.Clear();
            FormClosingEventArgs closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
            typeof(MainForm).GetMethod("MainForm_FormClosing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, new object[] { _form, closing });
            Assert.Equal(new[] { CommonAppResources.UNSAVED_MB_MSG, CommonAppResources.FILE_ACCESS_DENIED }, _messages);
            Assert.True(closing.Cancel);
            Assert.True(_ui.CurrentView.IsViewDirty());
        }

        /// <summary>
        /// Makes a file refuse writes, or take them again: read-only, and immutable as well since root
        /// writes read-only files.
        /// </summary>
        private static void SetWritable(string path, bool writable)
        {
            if (writable)
            {
                Chattr("-i", path);
                File.SetAttributes(path, FileAttributes.Normal);
            }
            else
            {
                File.SetAttributes(path, FileAttributes.ReadOnly);
                Chattr("+i", path);
            }
        }

        private static void Chattr(string flag, string path)
        {
            using (Process chattr = Process.Start(new ProcessStartInfo("chattr", flag + " \"" + path + "\"") { UseShellExecute = false, RedirectStandardError = true }))
            {
                chattr.WaitForExit();
            }
        }

        /// <summary>A control of the main window, by its field name.</summary>
        private T FormField<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);
        }

        /// <summary>The parameter grid of the page shown in the main window's right panel.</summary>
        private VGridControl ShownGrid()
        {
            return ViewRig.Grid(FormField<SplitContainer>("splitTitleConfig").Panel2.Controls.Cast<Control>().Single());
        }

        /// <summary>As MainForm's unit setting: the application unit system, then each open model.</summary>
        private static void SetUnits(ConfigurationModel model, UnitSystem units)
        {
            GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM = units;
            model.ToggleDisplayValueForUnitSystem();
        }

        private static ConfigurationNode Basic(ConfigurationModel model)
        {
            return model.GetUIModel().GetConfigurationNode().ConfigLevel2NodeCollection[0].ConfigNode;
        }

        private static ConfigurationNode Advanced(ConfigurationModel model)
        {
            return model.GetUIModel().GetConfigurationNode().ConfigLevel2NodeCollection[0].ConfigLevel3NodeCollection[0].ConfigNode;
        }
    }

    /// <summary>
    /// The parameter grid of a view as a user meets it.
    /// </summary>
    internal static class ViewRig
    {
        public static VGridControl Grid(Control view)
        {
            return view.Controls.OfType<VGridControl>().Single();
        }

        /// <summary>A group (category) row or a parameter row, by name.</summary>
        public static BaseRow Row(VGridControl grid, string name)
        {
            return grid.Rows.Concat(grid.Rows.SelectMany(r => r.ChildRows)).Single(r => r.Name == name);
        }

        /// <summary>A user's entry: the row's cell editor takes the value.</summary>
        public static void Edit(VGridControl grid, BaseRow row, object value)
        {
            grid.FocusedRow = row;
            grid.ActiveEditor.EditValue = value;
        }
    }
}
