#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Sets up a mission on the connected BST from one of the defined missions: the actuator
    /// serial number and types it is for, its password and, when the mission takes one, its file.
    /// Also reviews and edits a mission read from the BST, and loads a custom mission file with its
    /// support files. Closes with OK once the BST's mission file has been written.
    /// </summary>
    public class SetUpMissionForm : Form
    {
        #region Class Variables

        /// <summary>
        /// The mission file keeps eight characters of password.
        /// </summary>
        private const int PASSWORD_LENGTH = 8;

        private readonly List<MissionOperation> _missions = new List<MissionOperation>();
        private readonly MissionOperation _existingMission;
        private readonly bool _isFileFixed;
        private readonly bool _isCustomMission;
        private readonly Dictionary<string, byte> _actuatorTypeCodes;
        private string _originalPassword = string.Empty;
        private string[] _supportFiles = new string[0];

        private ComboBox cmbMissions;
        private TextBox txtFile;
        private Button btnBrowseFile;
        private TextBox txtSerialNumber;
        private CheckedListBox lstActuatorTypes;
        private TextBox txtPassword;
        private TextBox txtSupportFiles;
        private Button btnOk;

        #endregion

        #region Constructors

        /// <summary>
        /// A new mission for the given file, from the defined missions that take its type.
        /// </summary>
        /// <param name="filePath">The file the mission takes to the actuator.</param>
        /// <param name="fileType">Its type.</param>
        public SetUpMissionForm(string filePath, BSTFileType fileType)
        {
            _isFileFixed = true;
            _actuatorTypeCodes = UIControllerSingleton.Instance.GetUniqueActuatorSubTypes_TypeCodes();
            AddPermittedMissions(DefinedMissions.Instance.GetMissionOperations(fileType));
            InitializeComponent();
            txtFile.Text = filePath;
        }

        /// <summary>
        /// A new mission from any defined mission but the custom one.
        /// </summary>
        /// <param name="isReview">False: there is no mission to review.</param>
        public SetUpMissionForm(bool isReview) : this(null, isReview)
        {
        }

        /// <summary>
        /// Reviews and edits a mission read from the BST (<paramref name="isReview"/> true), or sets
        /// up a new one from the given defined mission; the custom mission loads a mission file.
        /// </summary>
        /// <param name="mission">The mission; null for a choice of all defined missions.</param>
        /// <param name="isReview">True when the mission is one read from the BST.</param>
        public SetUpMissionForm(MissionOperation mission, bool isReview)
        {
            _actuatorTypeCodes = UIControllerSingleton.Instance.GetUniqueActuatorSubTypes_TypeCodes();
            if (mission == null)
            {
                List<MissionOperation> definitions = new List<MissionOperation>();
                foreach (MissionOperation definition in DefinedMissions.Instance.Missions)
                {
                    if (definition.FileType != BSTFileType.CUSTOM_MISSION)
                    {
                        definitions.Add(definition);
                    }
                }
                AddPermittedMissions(definitions);
            }
            else if (isReview)
            {
                _existingMission = mission;
                _missions.Add(DefinedMissions.Instance.GetMissionOperation(mission.OperationID) ?? mission);
            }
            else
            {
                _isCustomMission = mission.FileType == BSTFileType.CUSTOM_MISSION;
                _missions.Add(mission);
            }
            InitializeComponent();

            if (_existingMission != null)
            {
                cmbMissions.Enabled = false;
                txtSerialNumber.Text = _existingMission.SerialNumber.Trim();
                byte[] types = _existingMission.ActuatorTypes;
                for (int i = 0; types != null && i < lstActuatorTypes.Items.Count; i++)
                {
                    lstActuatorTypes.SetItemChecked(i, Array.IndexOf(types, _actuatorTypeCodes[(string)lstActuatorTypes.Items[i]]) >= 0);
                }
                _originalPassword = Rot13.ReTransform(_existingMission.Password.TrimEnd('\0'));
                txtPassword.Text = _originalPassword;
                btnOk.Enabled = IsPermitted(_existingMission);
            }
        }

        #endregion

        #region Event Handlers

        private void CmbMissions_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnBrowseFile.Enabled = !_isFileFixed && (_isCustomMission || _missions[cmbMissions.SelectedIndex].IsFileExpected);
        }

        private void BtnBrowseFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = _missions[cmbMissions.SelectedIndex].FileType == BSTFileType.CONFIG && !_isCustomMission
                    ? "Insight II configuration (*.icf)|*.icf" : "All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtFile.Text = dialog.FileName;
                }
            }
        }

        private void BtnBrowseSupportFiles_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Support files (*.config.*;*.firmware.*)|*.config.*;*.firmware.*|All files (*.*)|*.*";
                dialog.Multiselect = true;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _supportFiles = dialog.FileNames;
                    txtSupportFiles.Text = string.Join("; ", Array.ConvertAll(_supportFiles, Path.GetFileName));
                }
            }
        }

        /// <summary>
        /// Writes the mission to the BST: a new mission is added; an edited one replaces the one
        /// read (in its place) when anything of it changed.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            LogWriter.Write(LogWriter.Level.WrkFlw, "IN: SetUpMissionForm -> BtnOk_Click");
            Cursor = Cursors.WaitCursor;
            try
            {
                if (cmbMissions.SelectedIndex < 0)
                {
                    return;
                }
                MissionOperation mission = _missions[cmbMissions.SelectedIndex];
                BSTConfigurationHandlerSingleton handler = BSTConfigurationHandlerSingleton.Instance;
                string filePath = txtFile.Text;

                if (_isCustomMission)
                {
                    if (filePath.Length == 0)
                    {
                        MessageBox.Show("Please select the mission file.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    handler.WriteMissionFile(filePath, _supportFiles);
                    DialogResult = DialogResult.OK;
                    return;
                }

                byte[] actuatorTypes = GetCheckedActuatorTypes();
                string serialNumber = txtSerialNumber.Text.Trim();
                string missionCombination = mission.OperationID + serialNumber + (actuatorTypes != null ? CustomBitConverter.ToString(actuatorTypes) : string.Empty);
                bool passwordChanged = txtPassword.Text != _originalPassword;

                if (_existingMission != null && filePath.Length == 0 && !passwordChanged &&
                    missionCombination == _existingMission.OperationID + _existingMission.SerialNumber.Trim() +
                    (_existingMission.ActuatorTypes != null ? CustomBitConverter.ToString(_existingMission.ActuatorTypes) : string.Empty))
                {
                    // Nothing changed: the BST is left as it is.
                    DialogResult = DialogResult.Cancel;
                    return;
                }
                if (mission.IsFileExpected && filePath.Length == 0)
                {
                    MessageBox.Show("Please select the file for the mission.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (_existingMission != null)
                {
                    // A new file counts as a change as much as a new password does, so the
                    // mission is replaced even when it keeps its serial number and types.
                    handler.RemoveOperation(_existingMission, missionCombination, passwordChanged || filePath.Length > 0);
                }
                handler.AddOperation(mission.OperationID, actuatorTypes, null, filePath, serialNumber, txtPassword.Text, _existingMission != null);
                DialogResult = DialogResult.OK;
            }
            catch (BSTOperationAlreadyDefinedException ex)
            {
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
                LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: SetUpMissionForm -> BtnOk_Click");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A mission may be set up at an application level at or above its permission.
        /// </summary>
        private static bool IsPermitted(MissionOperation mission)
        {
            return (int)GlobalConstants.CURRENT_USER_LOGIN_LEVEL >= (int)mission.Permission;
        }

        private void AddPermittedMissions(IEnumerable<MissionOperation> missions)
        {
            foreach (MissionOperation mission in missions)
            {
                if (IsPermitted(mission))
                {
                    _missions.Add(mission);
                }
            }
        }

        /// <summary>
        /// The type codes of the checked actuator sub types, each once; null when none is checked
        /// (the mission is then for any actuator type).
        /// </summary>
        private byte[] GetCheckedActuatorTypes()
        {
            List<byte> codes = new List<byte>();
            foreach (object subType in lstActuatorTypes.CheckedItems)
            {
                byte code = _actuatorTypeCodes[(string)subType];
                if (!codes.Contains(code))
                {
                    codes.Add(code);
                }
            }
            return codes.Count > 0 ? codes.ToArray() : null;
        }

        #endregion

        #region Layout

        private void InitializeComponent()
        {
            TableLayoutPanel table = DialogLayout.Create(this, _isCustomMission ? CommonAppResources.LOAD_CUSTOM_MISSION_TITLE : CommonAppResources.SETUP_MISSION_TITLE, true);
            cmbMissions = new ComboBox();
            cmbMissions.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (MissionOperation mission in _missions)
            {
                cmbMissions.Items.Add(mission.OperationDispalyName);
            }
            cmbMissions.SelectedIndexChanged += new EventHandler(CmbMissions_SelectedIndexChanged);
            txtFile = new TextBox();
            txtFile.ReadOnly = true;
            btnBrowseFile = new Button();
            btnBrowseFile.Text = "Browse...";
            btnBrowseFile.Enabled = false;
            btnBrowseFile.Click += new EventHandler(BtnBrowseFile_Click);
            DialogLayout.AddRow(table, "Mission:", cmbMissions);
            DialogLayout.AddRow(table, _isCustomMission ? "Mission file:" : "File:", txtFile);
            DialogLayout.AddRow(table, string.Empty, btnBrowseFile);

            txtSerialNumber = new TextBox();
            lstActuatorTypes = new CheckedListBox();
            lstActuatorTypes.CheckOnClick = true;
            lstActuatorTypes.Height = 80;
            foreach (string subType in _actuatorTypeCodes.Keys)
            {
                lstActuatorTypes.Items.Add(subType);
            }
            txtPassword = new TextBox();
            txtPassword.MaxLength = PASSWORD_LENGTH;
            txtSupportFiles = new TextBox();
            txtSupportFiles.ReadOnly = true;
            if (_isCustomMission)
            {
                Button btnBrowseSupportFiles = new Button();
                btnBrowseSupportFiles.Text = "Browse...";
                btnBrowseSupportFiles.Click += new EventHandler(BtnBrowseSupportFiles_Click);
                DialogLayout.AddRow(table, "Support files:", txtSupportFiles);
                DialogLayout.AddRow(table, string.Empty, btnBrowseSupportFiles);
            }
            else
            {
                DialogLayout.AddRow(table, "Actuator serial number:", txtSerialNumber);
                DialogLayout.AddRow(table, "Actuator types:", lstActuatorTypes);
                DialogLayout.AddRow(table, "Password:", txtPassword);
            }
            btnOk = DialogLayout.AddButtons(this, table, "OK", BtnOk_Click, "Cancel");

            if (cmbMissions.Items.Count > 0)
            {
                cmbMissions.SelectedIndex = 0;
            }
        }

        #endregion
    }
}
