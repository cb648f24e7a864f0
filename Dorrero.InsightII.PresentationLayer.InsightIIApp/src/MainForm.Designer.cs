using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Dorrero.InsightII.FirmwareManager;
using Dorrero.InsightII.PresentationLayer.UIController;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    partial class MainForm
    {
        #region State

        private object _syncRoot;
        private AutoResetEvent _configFetchEvent;
        private AutoResetEvent _configSaveEvent;
        private AutoResetEvent _languageFileUploadEvent;
        private ConfigurationHierarchy _currActiveConfigHierarchy;
        private ConfigurationHierarchy _tempConfigHierarchy;
        private ConfigurationHierarchy _currActiveBSTFileConfigHierarchy;
        private byte[] _tempRawFileConfig;
        private bool _bIsConfigFileSaved;
        private bool _isAppHelpFileToBeLoaded;
        private bool _isBSTDragDrop;
        private BST _tempOnlineBST;
        private Bitmap _controlBitMap;
        private string _appHelpFilePath;
        private Dictionary<string, Actuator> _availableActuators;
        private ReadOnlyCollection<string> _availableActuatorTypes;
        private ReadOnlyCollection<string> _availableActuatorSubTypes;
        private Dictionary<string, Dictionary<long, ConfigurationHierarchy>> _currentlyOpenedBSTConfigurations;
        private Dictionary<string, string> _currentlyOpenedOfflineIDFConfigFiles;
        private Dictionary<string, FirmwareDetails> _currentlyOpenedFirmwareFiles;
        private TreeNode _offlineActuatorHeadNode;
        private TreeNode _offlineFirmwaresHeadNode;
        private TreeNode _onlineActuatorHeadNode;
        private TreeNode _bstRootNode;
        private UCActuatorHeaderControl actuatorHeader;

        #endregion

        private System.ComponentModel.IContainer components = null;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripMenuItem configurationToolStripMenuItem;
        private ToolStripMenuItem configurationAndDataLogToolStripMenuItem;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem offlineToolStripMenuItem;
        private ToolStripMenuItem newConfigToolStripMenuItem;
        private ToolStripMenuItem openConfigToolStripMenuItem;
        private ToolStripMenuItem openFirmwareToolStripMenuItem;
        private ToolStripMenuItem onlineToolStripMenuItem;
        private ToolStripMenuItem discoverDevicesToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem cPChatToolStripMenuItem;
        private ToolStripMenuItem changeActuatorPasswordToolStripMenuItem;
        private ToolStripMenuItem zeroThrustToolStripMenuItem;
        private ToolStripMenuItem sensorCalibrationToolStripMenuItem;
        private ToolStripMenuItem installActuatorDevicesToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripMenuItem unitSettingToolStripMenuItem;
        private ToolStripMenuItem eventLogViewToolStripMenuItem;
        private ToolStripMenuItem allSetEventsToolStripMenuItem;
        private ToolStripMenuItem onlyChangedEventsToolStripMenuItem;
        private ToolStripMenuItem pointsAroundMidToolStripMenuItem;
        private ToolStripMenuItem timeAroundMidToolStripMenuItem;
        private ToolStripMenuItem applicationToolStripMenuItem;
        private ToolStripMenuItem changePrivilegeToolStripMenuItem;
        private ToolStripMenuItem changeApplicationPasswordToolStripMenuItem;
        private ToolStripMenuItem viewHelpToolStripMenuItem;
        private ToolStripMenuItem insightIIToolStripMenuItem;
        private ToolStripMenuItem actuatorHelpToolStripMenuItem;
        private ToolStripMenuItem aboutUsToolStripMenuItem;
        private ToolStrip toolStrip;
        private ToolStripButton tbOpenConfig;
        private ToolStripButton tbsave;
        private ToolStripButton tbSaveASConfiguration;
        private ToolStripButton tbPrint;
        private ToolStripButton tbReadConfiguration;
        private ToolStripButton tbSend;
        private StatusStrip statusBar;
        private ToolStripStatusLabel toolStripStatusConnection;
        private ToolStripStatusLabel toolStripStatusLoginLevel;
        private ToolStripStatusLabel toolStripStatusPrivilegeLevel;
        private SplitContainer splitContainerMain;
        private SplitContainer splitContainerImageAndConfig;
        private SplitContainer splitContainerProductInfo;
        private SplitContainer splitTitleConfig;
        private Label lblViewName;
        private ContextMenuStrip offlineModeMenu;
        private ToolStripMenuItem newConfigContextMenu;
        private ToolStripMenuItem openConfigContextMenu;
        private ToolStripMenuItem openFirmwareContextMenu;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ContextMenuStrip offlineActuatorsMenu;
        private ToolStripMenuItem newConfigContextMenu1;
        private ContextMenuStrip offlineConfigMenu;
        private ToolStripMenuItem newConfigContextMenu2;
        private ToolStripMenuItem uploadConfigurationContextMenu;
        private ToolStripMenuItem exportConfigurationContextMenu;
        private ToolStripMenuItem exportConfigurationAndDataLogsContextMenu;
        private ContextMenuStrip offlineFirmwareMenu;
        private ToolStripMenuItem uploadFirmwareContextMenu;
        private ToolStripMenuItem removeFromListToolStripMenuItem;
        private ContextMenuStrip onlineDevicesMenu;
        private ToolStripMenuItem discoverToolStripMenuItem;
        private ContextMenuStrip connectedDeviceMenu;
        private ToolStripMenuItem connectToolStripMenuItem;
        private ToolStripMenuItem disconnectToolStripMenuItem;
        private ToolStripMenuItem ReadConfigurationToolStripMenuItem;
        private ToolStripMenuItem privilegeLevelToolStripMenuItem;
        private ToolStripMenuItem viewerToolStripMenuItem;
        private ToolStripMenuItem userToolStripMenuItem;
        private ToolStripMenuItem serviceEngineerToolStripMenuItem;
        private ToolStripMenuItem dorreroEngineerToolStripMenuItem;
        private ToolStripMenuItem saveAsContextMenu;
        private ToolStripMenuItem exportToolStripMenuItem2;
        private ToolStripMenuItem exportConfigContextMenu;
        private ToolStripMenuItem exportConfigLogsContextMenu;
        private ToolStripMenuItem UploadLanguageFileToolStripMenuItem;
        private ToolStripMenuItem formatBSTToolStripMenuItem;
        private ToolStripMenuItem deleteAllMissionsToolStripMenuItem;
        private ToolStripMenuItem loadMissionFileToolStripMenuItem;
        /// <summary>
        /// Only ever disabled by the code, so it is shown in no menu.
        /// </summary>
        private ToolStripMenuItem disconnectBSTMenuItem;
        private ContextMenuStrip bstConfigMenu;
        private ToolStripMenuItem RetrieveFileDataStripMenuItem;
        private ToolStripMenuItem bstSaveAsToolStripItem;
        private ToolStripMenuItem bstExportStripMenuItem9;
        private ToolStripMenuItem bstExportDataStripMenuItem10;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ContextMenuStrip contextMenuMissions;
        private ToolStripMenuItem createNewMissionToolStripMenuItem;
        private ToolStripMenuItem loadCustomMissionFileToolStripMenuItem;
        private ContextMenuStrip contextMenuDeleteMission;
        private ToolStripMenuItem reviewEditMissionToolStripMenuItem;
        private ToolStripMenuItem deleteMissionMenuItem;
        private ContextMenuStrip contextMenuStripReload;
        private ToolStripMenuItem reloadDataLoggersAssetLevelToolStripMenuItem;
        private ContextMenuStrip configPrintMenu;
        private ToolStripMenuItem printConfigContextMenu;
        private ContextMenuStrip eventLogExport;
        private ToolStripMenuItem exportDataToolStripMenuItem;
        private OpenFileDialog fdlgOpenAcf;
        private OpenFileDialog fdlgFirmware;
        private SaveFileDialog fldlgSaveToACF;
        private SaveFileDialog fldgExportConfig;
        private SaveFileDialog saveIQ1FileFromBTSTDialog;
        private System.Drawing.Printing.PrintDocument print_doc;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.newToolStripMenuItem = new ToolStripMenuItem();
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new ToolStripMenuItem();
            this.exportToolStripMenuItem = new ToolStripMenuItem();
            this.configurationToolStripMenuItem = new ToolStripMenuItem();
            this.configurationAndDataLogToolStripMenuItem = new ToolStripMenuItem();
            this.printToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.offlineToolStripMenuItem = new ToolStripMenuItem();
            this.newConfigToolStripMenuItem = new ToolStripMenuItem();
            this.openConfigToolStripMenuItem = new ToolStripMenuItem();
            this.openFirmwareToolStripMenuItem = new ToolStripMenuItem();
            this.onlineToolStripMenuItem = new ToolStripMenuItem();
            this.discoverDevicesToolStripMenuItem = new ToolStripMenuItem();
            this.toolsToolStripMenuItem = new ToolStripMenuItem();
            this.cPChatToolStripMenuItem = new ToolStripMenuItem();
            this.changeActuatorPasswordToolStripMenuItem = new ToolStripMenuItem();
            this.zeroThrustToolStripMenuItem = new ToolStripMenuItem();
            this.sensorCalibrationToolStripMenuItem = new ToolStripMenuItem();
            this.installActuatorDevicesToolStripMenuItem = new ToolStripMenuItem();
            this.settingsToolStripMenuItem = new ToolStripMenuItem();
            this.unitSettingToolStripMenuItem = new ToolStripMenuItem();
            this.eventLogViewToolStripMenuItem = new ToolStripMenuItem();
            this.allSetEventsToolStripMenuItem = new ToolStripMenuItem();
            this.onlyChangedEventsToolStripMenuItem = new ToolStripMenuItem();
            this.pointsAroundMidToolStripMenuItem = new ToolStripMenuItem();
            this.timeAroundMidToolStripMenuItem = new ToolStripMenuItem();
            this.applicationToolStripMenuItem = new ToolStripMenuItem();
            this.changePrivilegeToolStripMenuItem = new ToolStripMenuItem();
            this.changeApplicationPasswordToolStripMenuItem = new ToolStripMenuItem();
            this.viewHelpToolStripMenuItem = new ToolStripMenuItem();
            this.insightIIToolStripMenuItem = new ToolStripMenuItem();
            this.actuatorHelpToolStripMenuItem = new ToolStripMenuItem();
            this.aboutUsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStrip = new ToolStrip();
            this.tbOpenConfig = new ToolStripButton();
            this.tbsave = new ToolStripButton();
            this.tbSaveASConfiguration = new ToolStripButton();
            this.tbPrint = new ToolStripButton();
            this.tbReadConfiguration = new ToolStripButton();
            this.tbSend = new ToolStripButton();
            this.statusBar = new StatusStrip();
            this.toolStripStatusConnection = new ToolStripStatusLabel();
            this.toolStripStatusLoginLevel = new ToolStripStatusLabel();
            this.toolStripStatusPrivilegeLevel = new ToolStripStatusLabel();
            this.splitContainerMain = new SplitContainer();
            this.modeTreeView = new TreeView();
            this.splitContainerImageAndConfig = new SplitContainer();
            this.splitContainerProductInfo = new SplitContainer();
            this.splitTitleConfig = new SplitContainer();
            this.lblViewName = new Label();
            this.offlineModeMenu = new ContextMenuStrip(this.components);
            this.newConfigContextMenu = new ToolStripMenuItem();
            this.openConfigContextMenu = new ToolStripMenuItem();
            this.openFirmwareContextMenu = new ToolStripMenuItem();
            this.removeToolStripMenuItem = new ToolStripMenuItem();
            this.offlineActuatorsMenu = new ContextMenuStrip(this.components);
            this.newConfigContextMenu1 = new ToolStripMenuItem();
            this.offlineConfigMenu = new ContextMenuStrip(this.components);
            this.newConfigContextMenu2 = new ToolStripMenuItem();
            this.uploadConfigurationContextMenu = new ToolStripMenuItem();
            this.exportConfigurationContextMenu = new ToolStripMenuItem();
            this.exportConfigurationAndDataLogsContextMenu = new ToolStripMenuItem();
            this.offlineFirmwareMenu = new ContextMenuStrip(this.components);
            this.uploadFirmwareContextMenu = new ToolStripMenuItem();
            this.removeFromListToolStripMenuItem = new ToolStripMenuItem();
            this.onlineDevicesMenu = new ContextMenuStrip(this.components);
            this.discoverToolStripMenuItem = new ToolStripMenuItem();
            this.connectedDeviceMenu = new ContextMenuStrip(this.components);
            this.connectToolStripMenuItem = new ToolStripMenuItem();
            this.disconnectToolStripMenuItem = new ToolStripMenuItem();
            this.ReadConfigurationToolStripMenuItem = new ToolStripMenuItem();
            this.privilegeLevelToolStripMenuItem = new ToolStripMenuItem();
            this.viewerToolStripMenuItem = new ToolStripMenuItem();
            this.userToolStripMenuItem = new ToolStripMenuItem();
            this.serviceEngineerToolStripMenuItem = new ToolStripMenuItem();
            this.dorreroEngineerToolStripMenuItem = new ToolStripMenuItem();
            this.saveAsContextMenu = new ToolStripMenuItem();
            this.exportToolStripMenuItem2 = new ToolStripMenuItem();
            this.exportConfigContextMenu = new ToolStripMenuItem();
            this.exportConfigLogsContextMenu = new ToolStripMenuItem();
            this.UploadLanguageFileToolStripMenuItem = new ToolStripMenuItem();
            this.formatBSTToolStripMenuItem = new ToolStripMenuItem();
            this.deleteAllMissionsToolStripMenuItem = new ToolStripMenuItem();
            this.loadMissionFileToolStripMenuItem = new ToolStripMenuItem();
            this.disconnectBSTMenuItem = new ToolStripMenuItem();
            this.bstConfigMenu = new ContextMenuStrip(this.components);
            this.RetrieveFileDataStripMenuItem = new ToolStripMenuItem();
            this.bstSaveAsToolStripItem = new ToolStripMenuItem();
            this.bstExportStripMenuItem9 = new ToolStripMenuItem();
            this.bstExportDataStripMenuItem10 = new ToolStripMenuItem();
            this.deleteToolStripMenuItem = new ToolStripMenuItem();
            this.contextMenuMissions = new ContextMenuStrip(this.components);
            this.createNewMissionToolStripMenuItem = new ToolStripMenuItem();
            this.loadCustomMissionFileToolStripMenuItem = new ToolStripMenuItem();
            this.contextMenuDeleteMission = new ContextMenuStrip(this.components);
            this.reviewEditMissionToolStripMenuItem = new ToolStripMenuItem();
            this.deleteMissionMenuItem = new ToolStripMenuItem();
            this.contextMenuStripReload = new ContextMenuStrip(this.components);
            this.reloadDataLoggersAssetLevelToolStripMenuItem = new ToolStripMenuItem();
            this.configPrintMenu = new ContextMenuStrip(this.components);
            this.printConfigContextMenu = new ToolStripMenuItem();
            this.eventLogExport = new ContextMenuStrip(this.components);
            this.exportDataToolStripMenuItem = new ToolStripMenuItem();
            this.fdlgOpenAcf = new OpenFileDialog();
            this.fdlgFirmware = new OpenFileDialog();
            this.fldlgSaveToACF = new SaveFileDialog();
            this.fldgExportConfig = new SaveFileDialog();
            this.saveIQ1FileFromBTSTDialog = new SaveFileDialog();
            this.print_doc = new System.Drawing.Printing.PrintDocument();
            this.appHelpProvider = new HelpProvider();
            this.menuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.statusBar.SuspendLayout();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.splitContainerImageAndConfig.Panel1.SuspendLayout();
            this.splitContainerImageAndConfig.Panel2.SuspendLayout();
            this.splitContainerImageAndConfig.SuspendLayout();
            this.splitContainerProductInfo.SuspendLayout();
            this.splitTitleConfig.Panel1.SuspendLayout();
            this.splitTitleConfig.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.offlineToolStripMenuItem,
            this.onlineToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.applicationToolStripMenuItem,
            this.viewHelpToolStripMenuItem});
            this.menuStrip.Location = new Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new Size(1024, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            new ToolStripSeparator(),
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.exportToolStripMenuItem,
            new ToolStripSeparator(),
            this.printToolStripMenuItem,
            new ToolStripSeparator(),
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.N)));
            this.newToolStripMenuItem.Text = "&New Configuration...";
            this.newToolStripMenuItem.Click += new EventHandler(this.NewToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.O)));
            this.openToolStripMenuItem.Text = "&Open Configuration...";
            this.openToolStripMenuItem.Click += new EventHandler(this.OpenToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Enabled = false;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.S)));
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new EventHandler(this.TbSave_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Text = "Save &As...";
            this.saveAsToolStripMenuItem.Click += new EventHandler(this.SaveAsToolStripMenuItem_Click);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.configurationToolStripMenuItem,
            this.configurationAndDataLogToolStripMenuItem});
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Text = "&Export";
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Text = "&Configuration...";
            this.configurationToolStripMenuItem.Click += new EventHandler(this.ConfigurationToolStripMenuItem_Click);
            // 
            // configurationAndDataLogToolStripMenuItem
            // 
            this.configurationAndDataLogToolStripMenuItem.Name = "configurationAndDataLogToolStripMenuItem";
            this.configurationAndDataLogToolStripMenuItem.Text = "Configuration and &Data Logs...";
            this.configurationAndDataLogToolStripMenuItem.Click += new EventHandler(this.ConfigurationAndDataLogToolStripMenuItem_Click);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.P)));
            this.printToolStripMenuItem.Text = "&Print...";
            this.printToolStripMenuItem.Click += new EventHandler(this.printToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.ExitToolStripMenuItem_Click);
            // 
            // offlineToolStripMenuItem
            // 
            this.offlineToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.newConfigToolStripMenuItem,
            this.openConfigToolStripMenuItem,
            this.openFirmwareToolStripMenuItem});
            this.offlineToolStripMenuItem.Name = "offlineToolStripMenuItem";
            this.offlineToolStripMenuItem.Text = "&Offline";
            // 
            // newConfigToolStripMenuItem
            // 
            this.newConfigToolStripMenuItem.Name = "newConfigToolStripMenuItem";
            this.newConfigToolStripMenuItem.Text = "&New Configuration...";
            this.newConfigToolStripMenuItem.Click += new EventHandler(this.NewConfigToolStripMenuItem_Click);
            // 
            // openConfigToolStripMenuItem
            // 
            this.openConfigToolStripMenuItem.Name = "openConfigToolStripMenuItem";
            this.openConfigToolStripMenuItem.Text = "&Open Configuration...";
            this.openConfigToolStripMenuItem.Click += new EventHandler(this.OpenConfigToolStripMenuItem_Click);
            // 
            // openFirmwareToolStripMenuItem
            // 
            this.openFirmwareToolStripMenuItem.Name = "openFirmwareToolStripMenuItem";
            this.openFirmwareToolStripMenuItem.Text = "Open &Firmware...";
            this.openFirmwareToolStripMenuItem.Click += new EventHandler(this.OpenFirmwareToolStripMenuItem_Click);
            // 
            // onlineToolStripMenuItem
            // 
            this.onlineToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.discoverDevicesToolStripMenuItem});
            this.onlineToolStripMenuItem.Name = "onlineToolStripMenuItem";
            this.onlineToolStripMenuItem.Text = "O&nline";
            // 
            // discoverDevicesToolStripMenuItem
            // 
            this.discoverDevicesToolStripMenuItem.Name = "discoverDevicesToolStripMenuItem";
            this.discoverDevicesToolStripMenuItem.Text = "&Discover Devices";
            this.discoverDevicesToolStripMenuItem.Click += new EventHandler(this.DiscoverDevicesToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.cPChatToolStripMenuItem,
            this.changeActuatorPasswordToolStripMenuItem,
            this.zeroThrustToolStripMenuItem,
            this.sensorCalibrationToolStripMenuItem,
            new ToolStripSeparator(),
            this.installActuatorDevicesToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // cPChatToolStripMenuItem
            // 
            this.cPChatToolStripMenuItem.Enabled = false;
            this.cPChatToolStripMenuItem.Name = "cPChatToolStripMenuItem";
            this.cPChatToolStripMenuItem.Text = "CP &Chat";
            this.cPChatToolStripMenuItem.Click += new EventHandler(this.CPChatToolStripMenuItem_Click);
            // 
            // changeActuatorPasswordToolStripMenuItem
            // 
            this.changeActuatorPasswordToolStripMenuItem.Name = "changeActuatorPasswordToolStripMenuItem";
            this.changeActuatorPasswordToolStripMenuItem.Text = "Change &Actuator Password...";
            this.changeActuatorPasswordToolStripMenuItem.Click += new EventHandler(this.ChangeActuatorPasswordToolStripMenuItem_Click);
            // 
            // zeroThrustToolStripMenuItem
            // 
            this.zeroThrustToolStripMenuItem.Enabled = false;
            this.zeroThrustToolStripMenuItem.Name = "zeroThrustToolStripMenuItem";
            this.zeroThrustToolStripMenuItem.Text = "&Zero Thrust Calibration";
            this.zeroThrustToolStripMenuItem.Click += new EventHandler(this.ZeroThrustToolStripMenuItem_Click);
            // 
            // sensorCalibrationToolStripMenuItem
            // 
            this.sensorCalibrationToolStripMenuItem.Enabled = false;
            this.sensorCalibrationToolStripMenuItem.Name = "sensorCalibrationToolStripMenuItem";
            this.sensorCalibrationToolStripMenuItem.Text = "&Sensor Calibration";
            this.sensorCalibrationToolStripMenuItem.Click += new EventHandler(this.SensorCalibrationToolStripMenuItem_Click);
            // 
            // installActuatorDevicesToolStripMenuItem
            // 
            this.installActuatorDevicesToolStripMenuItem.Name = "installActuatorDevicesToolStripMenuItem";
            this.installActuatorDevicesToolStripMenuItem.Text = "&Install Actuator Devices...";
            this.installActuatorDevicesToolStripMenuItem.Click += new EventHandler(this.installActuatorDevicesToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.unitSettingToolStripMenuItem,
            this.eventLogViewToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Text = "&Settings";
            // 
            // unitSettingToolStripMenuItem
            // 
            this.unitSettingToolStripMenuItem.Name = "unitSettingToolStripMenuItem";
            this.unitSettingToolStripMenuItem.Text = "&Unit Settings...";
            this.unitSettingToolStripMenuItem.Click += new EventHandler(this.UnitSettingToolStripMenuItem_Click);
            // 
            // eventLogViewToolStripMenuItem
            // 
            this.eventLogViewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.allSetEventsToolStripMenuItem,
            this.onlyChangedEventsToolStripMenuItem,
            new ToolStripSeparator(),
            this.pointsAroundMidToolStripMenuItem,
            this.timeAroundMidToolStripMenuItem});
            this.eventLogViewToolStripMenuItem.Name = "eventLogViewToolStripMenuItem";
            this.eventLogViewToolStripMenuItem.Text = "&Event Log View";
            // 
            // allSetEventsToolStripMenuItem
            // 
            this.allSetEventsToolStripMenuItem.Name = "allSetEventsToolStripMenuItem";
            this.allSetEventsToolStripMenuItem.Text = "Show &All Set Events";
            this.allSetEventsToolStripMenuItem.Click += new EventHandler(this.allSetEventsToolStripMenuItem_Click);
            // 
            // onlyChangedEventsToolStripMenuItem
            // 
            this.onlyChangedEventsToolStripMenuItem.Name = "onlyChangedEventsToolStripMenuItem";
            this.onlyChangedEventsToolStripMenuItem.Text = "Show &Only Changed Events";
            this.onlyChangedEventsToolStripMenuItem.Click += new EventHandler(this.onlyChangedEventsToolStripMenuItem_Click);
            // 
            // pointsAroundMidToolStripMenuItem
            // 
            this.pointsAroundMidToolStripMenuItem.Name = "pointsAroundMidToolStripMenuItem";
            this.pointsAroundMidToolStripMenuItem.Text = "Trace: &Points Around Mid";
            this.pointsAroundMidToolStripMenuItem.Click += new EventHandler(this.pointsAroundMidToolStripMenuItem_Click);
            // 
            // timeAroundMidToolStripMenuItem
            // 
            this.timeAroundMidToolStripMenuItem.Name = "timeAroundMidToolStripMenuItem";
            this.timeAroundMidToolStripMenuItem.Text = "Trace: &Time Around Mid";
            this.timeAroundMidToolStripMenuItem.Click += new EventHandler(this.timeAroundMidToolStripMenuItem_Click);
            // 
            // applicationToolStripMenuItem
            // 
            this.applicationToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.changePrivilegeToolStripMenuItem,
            this.changeApplicationPasswordToolStripMenuItem});
            this.applicationToolStripMenuItem.Name = "applicationToolStripMenuItem";
            this.applicationToolStripMenuItem.Text = "&Application";
            // 
            // changePrivilegeToolStripMenuItem
            // 
            this.changePrivilegeToolStripMenuItem.Name = "changePrivilegeToolStripMenuItem";
            this.changePrivilegeToolStripMenuItem.Text = "Change &Privilege...";
            this.changePrivilegeToolStripMenuItem.Click += new EventHandler(this.ChangePrivilegeToolStripMenuItem_Click);
            // 
            // changeApplicationPasswordToolStripMenuItem
            // 
            this.changeApplicationPasswordToolStripMenuItem.Name = "changeApplicationPasswordToolStripMenuItem";
            this.changeApplicationPasswordToolStripMenuItem.Text = "Change Application Pass&word...";
            this.changeApplicationPasswordToolStripMenuItem.Click += new EventHandler(this.ChangeApplicationPasswordToolStripMenuItem_Click);
            // 
            // viewHelpToolStripMenuItem
            // 
            this.viewHelpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.insightIIToolStripMenuItem,
            this.actuatorHelpToolStripMenuItem,
            new ToolStripSeparator(),
            this.aboutUsToolStripMenuItem});
            this.viewHelpToolStripMenuItem.Name = "viewHelpToolStripMenuItem";
            this.viewHelpToolStripMenuItem.Text = "&Help";
            this.viewHelpToolStripMenuItem.DropDownOpening += new EventHandler(this.ViewHelpToolStripMenuItem_DropDownOpening);
            // 
            // insightIIToolStripMenuItem
            // 
            this.insightIIToolStripMenuItem.Name = "insightIIToolStripMenuItem";
            this.insightIIToolStripMenuItem.Text = "&Insight II Help";
            this.insightIIToolStripMenuItem.Click += new EventHandler(this.InsightIIToolStripMenuItem_Click);
            // 
            // actuatorHelpToolStripMenuItem
            // 
            this.actuatorHelpToolStripMenuItem.Name = "actuatorHelpToolStripMenuItem";
            this.actuatorHelpToolStripMenuItem.Text = "&Actuator Help";
            this.actuatorHelpToolStripMenuItem.Click += new EventHandler(this.ActuatorHelpToolStripMenuItem_Click);
            // 
            // aboutUsToolStripMenuItem
            // 
            this.aboutUsToolStripMenuItem.Name = "aboutUsToolStripMenuItem";
            this.aboutUsToolStripMenuItem.Text = "A&bout Insight II";
            this.aboutUsToolStripMenuItem.Click += new EventHandler(this.AboutUsToolStripMenuItem_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
            this.tbOpenConfig,
            this.tbsave,
            this.tbSaveASConfiguration,
            this.tbPrint,
            new ToolStripSeparator(),
            this.tbReadConfiguration,
            this.tbSend});
            this.toolStrip.Location = new Point(0, 24);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(1024, 25);
            this.toolStrip.TabIndex = 1;
            // 
            // tbOpenConfig
            // 
            this.tbOpenConfig.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tbOpenConfig.Name = "tbOpenConfig";
            this.tbOpenConfig.Text = "Open";
            this.tbOpenConfig.ToolTipText = "Open Configuration";
            this.tbOpenConfig.Click += new EventHandler(this.TbOpenConfig_Click);
            // 
            // tbsave
            // 
            this.tbsave.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tbsave.Name = "tbsave";
            this.tbsave.Text = "Save";
            this.tbsave.ToolTipText = "Save Configuration";
            this.tbsave.Click += new EventHandler(this.TbSave_Click);
            // 
            // tbSaveASConfiguration
            // 
            this.tbSaveASConfiguration.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tbSaveASConfiguration.Name = "tbSaveASConfiguration";
            this.tbSaveASConfiguration.Text = "Save As";
            this.tbSaveASConfiguration.ToolTipText = "Save Configuration As";
            this.tbSaveASConfiguration.Click += new EventHandler(this.TbSaveASConfiguration_Click);
            // 
            // tbPrint
            // 
            this.tbPrint.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tbPrint.Name = "tbPrint";
            this.tbPrint.Text = "Print";
            this.tbPrint.ToolTipText = "Print View";
            this.tbPrint.Click += new EventHandler(this.TbPrint_Click);
            // 
            // tbReadConfiguration
            // 
            this.tbReadConfiguration.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tbReadConfiguration.Enabled = false;
            this.tbReadConfiguration.Name = "tbReadConfiguration";
            this.tbReadConfiguration.Text = "Read";
            this.tbReadConfiguration.ToolTipText = "Read Configuration from Actuator";
            this.tbReadConfiguration.Click += new EventHandler(this.tbReadConfiguration_Click);
            // 
            // tbSend
            // 
            this.tbSend.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tbSend.Enabled = false;
            this.tbSend.Name = "tbSend";
            this.tbSend.Text = "Send";
            this.tbSend.ToolTipText = "Upload Configuration to Device";
            this.tbSend.Click += new EventHandler(this.tbSend_Click);
            // 
            // statusBar
            // 
            this.statusBar.Items.AddRange(new ToolStripItem[] {
            this.toolStripStatusConnection,
            this.toolStripStatusLoginLevel,
            this.toolStripStatusPrivilegeLevel});
            this.statusBar.Location = new Point(0, 698);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new Size(1024, 22);
            this.statusBar.TabIndex = 3;
            // 
            // toolStripStatusConnection
            // 
            this.toolStripStatusConnection.Name = "toolStripStatusConnection";
            this.toolStripStatusConnection.Text = "Offline";
            // 
            // toolStripStatusLoginLevel
            // 
            this.toolStripStatusLoginLevel.Name = "toolStripStatusLoginLevel";
            this.toolStripStatusLoginLevel.Spring = true;
            this.toolStripStatusLoginLevel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusPrivilegeLevel
            // 
            this.toolStripStatusPrivilegeLevel.IsLink = true;
            this.toolStripStatusPrivilegeLevel.Name = "toolStripStatusPrivilegeLevel";
            this.toolStripStatusPrivilegeLevel.Text = "Change Privilege";
            this.toolStripStatusPrivilegeLevel.Click += new EventHandler(this.ToolStripStatusPrivilegeLevel_Click);
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Dock = DockStyle.Fill;
            this.splitContainerMain.Location = new Point(0, 49);
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.modeTreeView);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.splitContainerImageAndConfig);
            this.splitContainerMain.Size = new Size(1024, 649);
            this.splitContainerMain.SplitterDistance = 300;
            this.splitContainerMain.TabIndex = 2;
            // 
            // modeTreeView
            // 
            this.modeTreeView.Dock = DockStyle.Fill;
            this.modeTreeView.HideSelection = false;
            this.modeTreeView.Location = new Point(0, 0);
            this.modeTreeView.Name = "modeTreeView";
            this.modeTreeView.Size = new Size(300, 649);
            this.modeTreeView.TabIndex = 0;
            this.modeTreeView.AfterSelect += new TreeViewEventHandler(this.ModeTreeView_AfterSelect);
            this.modeTreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.modeTreeView_NodeMouseDoubleClick);
            this.modeTreeView.MouseUp += new MouseEventHandler(this.ModeTreeView_MouseUp);
            // 
            // splitContainerImageAndConfig
            // 
            this.splitContainerImageAndConfig.Dock = DockStyle.Fill;
            this.splitContainerImageAndConfig.FixedPanel = FixedPanel.Panel1;
            this.splitContainerImageAndConfig.Location = new Point(0, 0);
            this.splitContainerImageAndConfig.Name = "splitContainerImageAndConfig";
            this.splitContainerImageAndConfig.Orientation = Orientation.Horizontal;
            // 
            // splitContainerImageAndConfig.Panel1
            // 
            this.splitContainerImageAndConfig.Panel1.Controls.Add(this.splitContainerProductInfo);
            // 
            // splitContainerImageAndConfig.Panel2
            // 
            this.splitContainerImageAndConfig.Panel2.Controls.Add(this.splitTitleConfig);
            this.splitContainerImageAndConfig.Size = new Size(720, 649);
            this.splitContainerImageAndConfig.SplitterDistance = 115;
            this.splitContainerImageAndConfig.TabIndex = 0;
            // 
            // splitContainerProductInfo
            // 
            this.splitContainerProductInfo.BackColor = Color.White;
            this.splitContainerProductInfo.Dock = DockStyle.Fill;
            this.splitContainerProductInfo.IsSplitterFixed = true;
            this.splitContainerProductInfo.Location = new Point(0, 0);
            this.splitContainerProductInfo.Name = "splitContainerProductInfo";
            this.splitContainerProductInfo.Panel2Collapsed = true;
            this.splitContainerProductInfo.Size = new Size(720, 115);
            this.splitContainerProductInfo.TabIndex = 0;
            // 
            // splitTitleConfig
            // 
            this.splitTitleConfig.Dock = DockStyle.Fill;
            this.splitTitleConfig.FixedPanel = FixedPanel.Panel1;
            this.splitTitleConfig.IsSplitterFixed = true;
            this.splitTitleConfig.Location = new Point(0, 0);
            this.splitTitleConfig.Name = "splitTitleConfig";
            this.splitTitleConfig.Orientation = Orientation.Horizontal;
            // 
            // splitTitleConfig.Panel1
            // 
            this.splitTitleConfig.Panel1.Controls.Add(this.lblViewName);
            this.splitTitleConfig.Size = new Size(720, 530);
            this.splitTitleConfig.SplitterDistance = 35;
            this.splitTitleConfig.TabIndex = 0;
            // 
            // lblViewName
            // 
            this.lblViewName.Dock = DockStyle.Fill;
            this.lblViewName.Font = new Font("Tahoma", 9.75F, FontStyle.Bold);
            this.lblViewName.Location = new Point(0, 0);
            this.lblViewName.Name = "lblViewName";
            this.lblViewName.Size = new Size(720, 35);
            this.lblViewName.TabIndex = 0;
            this.lblViewName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // offlineModeMenu
            // 
            this.offlineModeMenu.Items.AddRange(new ToolStripItem[] {
            this.newConfigContextMenu,
            this.openConfigContextMenu,
            this.openFirmwareContextMenu,
            new ToolStripSeparator(),
            this.removeToolStripMenuItem});
            this.offlineModeMenu.Name = "offlineModeMenu";
            // 
            // newConfigContextMenu
            // 
            this.newConfigContextMenu.Name = "newConfigContextMenu";
            this.newConfigContextMenu.Text = "New Configuration...";
            this.newConfigContextMenu.Click += new EventHandler(this.NewConfigContextMenu_Click);
            // 
            // openConfigContextMenu
            // 
            this.openConfigContextMenu.Name = "openConfigContextMenu";
            this.openConfigContextMenu.Text = "Open Configuration...";
            this.openConfigContextMenu.Click += new EventHandler(this.OpenConfigContextMenu_Click);
            // 
            // openFirmwareContextMenu
            // 
            this.openFirmwareContextMenu.Name = "openFirmwareContextMenu";
            this.openFirmwareContextMenu.Text = "Open Firmware...";
            this.openFirmwareContextMenu.Click += new EventHandler(this.OpenFirmwareContextMenu_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Text = "Remove All";
            this.removeToolStripMenuItem.Click += new EventHandler(this.RemoveToolStripMenuItem_Click);
            // 
            // offlineActuatorsMenu
            // 
            this.offlineActuatorsMenu.Items.AddRange(new ToolStripItem[] {
            this.newConfigContextMenu1});
            this.offlineActuatorsMenu.Name = "offlineActuatorsMenu";
            // 
            // newConfigContextMenu1
            // 
            this.newConfigContextMenu1.Name = "newConfigContextMenu1";
            this.newConfigContextMenu1.Text = "New Configuration...";
            this.newConfigContextMenu1.Click += new EventHandler(this.newConfigContextMenu_Click_1);
            // 
            // offlineConfigMenu
            // 
            this.offlineConfigMenu.Items.AddRange(new ToolStripItem[] {
            this.newConfigContextMenu2,
            new ToolStripSeparator(),
            this.uploadConfigurationContextMenu,
            this.exportConfigurationContextMenu,
            this.exportConfigurationAndDataLogsContextMenu});
            this.offlineConfigMenu.Name = "offlineConfigMenu";
            // 
            // newConfigContextMenu2
            // 
            this.newConfigContextMenu2.Name = "newConfigContextMenu2";
            this.newConfigContextMenu2.Text = "New Configuration...";
            this.newConfigContextMenu2.Click += new EventHandler(this.newConfigContextMenu_Click_2);
            // 
            // uploadConfigurationContextMenu
            // 
            this.uploadConfigurationContextMenu.Name = "uploadConfigurationContextMenu";
            this.uploadConfigurationContextMenu.Text = "Upload Configuration";
            this.uploadConfigurationContextMenu.Click += new EventHandler(this.uploadConfigurationContextMenu_Click);
            // 
            // exportConfigurationContextMenu
            // 
            this.exportConfigurationContextMenu.Name = "exportConfigurationContextMenu";
            this.exportConfigurationContextMenu.Text = "Export Configuration...";
            this.exportConfigurationContextMenu.Click += new EventHandler(this.ExportConfigurationContextMenu_Click_1);
            // 
            // exportConfigurationAndDataLogsContextMenu
            // 
            this.exportConfigurationAndDataLogsContextMenu.Name = "exportConfigurationAndDataLogsContextMenu";
            this.exportConfigurationAndDataLogsContextMenu.Text = "Export Configuration and Data Logs...";
            this.exportConfigurationAndDataLogsContextMenu.Click += new EventHandler(this.ExportConfigurationAndDataLogsContextMenu_Click);
            // 
            // offlineFirmwareMenu
            // 
            this.offlineFirmwareMenu.Items.AddRange(new ToolStripItem[] {
            this.uploadFirmwareContextMenu,
            this.removeFromListToolStripMenuItem});
            this.offlineFirmwareMenu.Name = "offlineFirmwareMenu";
            // 
            // uploadFirmwareContextMenu
            // 
            this.uploadFirmwareContextMenu.Name = "uploadFirmwareContextMenu";
            this.uploadFirmwareContextMenu.Text = "Upload Firmware...";
            this.uploadFirmwareContextMenu.Click += new EventHandler(this.UploadFirmwareContextMenu_Click);
            // 
            // removeFromListToolStripMenuItem
            // 
            this.removeFromListToolStripMenuItem.Name = "removeFromListToolStripMenuItem";
            this.removeFromListToolStripMenuItem.Text = "Remove from List";
            this.removeFromListToolStripMenuItem.Click += new EventHandler(this.removeFromListToolStripMenuItem_Click);
            // 
            // onlineDevicesMenu
            // 
            this.onlineDevicesMenu.Items.AddRange(new ToolStripItem[] {
            this.discoverToolStripMenuItem});
            this.onlineDevicesMenu.Name = "onlineDevicesMenu";
            // 
            // discoverToolStripMenuItem
            // 
            this.discoverToolStripMenuItem.Name = "discoverToolStripMenuItem";
            this.discoverToolStripMenuItem.Text = "Discover Devices";
            this.discoverToolStripMenuItem.Click += new EventHandler(this.DiscoverToolStripMenuItem_Click);
            // 
            // connectedDeviceMenu
            // 
            this.connectedDeviceMenu.Items.AddRange(new ToolStripItem[] {
            this.connectToolStripMenuItem,
            this.disconnectToolStripMenuItem,
            new ToolStripSeparator(),
            this.ReadConfigurationToolStripMenuItem,
            this.privilegeLevelToolStripMenuItem,
            this.saveAsContextMenu,
            this.exportToolStripMenuItem2,
            this.UploadLanguageFileToolStripMenuItem,
            new ToolStripSeparator(),
            this.formatBSTToolStripMenuItem,
            this.deleteAllMissionsToolStripMenuItem,
            this.loadMissionFileToolStripMenuItem});
            this.connectedDeviceMenu.Name = "connectedDeviceMenu";
            // 
            // connectToolStripMenuItem
            // 
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            this.connectToolStripMenuItem.Text = "Connect";
            this.connectToolStripMenuItem.Click += new EventHandler(this.ConnectToolStripMenuItem_Click);
            // 
            // disconnectToolStripMenuItem
            // 
            this.disconnectToolStripMenuItem.Name = "disconnectToolStripMenuItem";
            this.disconnectToolStripMenuItem.Text = "Disconnect";
            this.disconnectToolStripMenuItem.Click += new EventHandler(this.DisconnectToolStripMenuItem_Click);
            // 
            // ReadConfigurationToolStripMenuItem
            // 
            this.ReadConfigurationToolStripMenuItem.Name = "ReadConfigurationToolStripMenuItem";
            this.ReadConfigurationToolStripMenuItem.Text = "Read Configuration";
            this.ReadConfigurationToolStripMenuItem.Click += new EventHandler(this.ReadConfigurationToolStripMenuItem_Click);
            // 
            // privilegeLevelToolStripMenuItem
            // 
            this.privilegeLevelToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.viewerToolStripMenuItem,
            this.userToolStripMenuItem,
            this.serviceEngineerToolStripMenuItem,
            this.dorreroEngineerToolStripMenuItem});
            this.privilegeLevelToolStripMenuItem.Name = "privilegeLevelToolStripMenuItem";
            this.privilegeLevelToolStripMenuItem.Text = "Privilege Level";
            // 
            // viewerToolStripMenuItem
            // 
            this.viewerToolStripMenuItem.Name = "viewerToolStripMenuItem";
            this.viewerToolStripMenuItem.Text = "Viewer";
            this.viewerToolStripMenuItem.Click += new EventHandler(this.ViewerToolStripMenuItem_Click);
            // 
            // userToolStripMenuItem
            // 
            this.userToolStripMenuItem.Name = "userToolStripMenuItem";
            this.userToolStripMenuItem.Text = "User";
            this.userToolStripMenuItem.Click += new EventHandler(this.UserToolStripMenuItem_Click);
            // 
            // serviceEngineerToolStripMenuItem
            // 
            this.serviceEngineerToolStripMenuItem.Name = "serviceEngineerToolStripMenuItem";
            this.serviceEngineerToolStripMenuItem.Text = "Service Engineer";
            this.serviceEngineerToolStripMenuItem.Click += new EventHandler(this.ServiceEngineerToolStripMenuItem_Click);
            // 
            // dorreroEngineerToolStripMenuItem
            // 
            this.dorreroEngineerToolStripMenuItem.Name = "dorreroEngineerToolStripMenuItem";
            this.dorreroEngineerToolStripMenuItem.Text = "Dorrero Engineer";
            this.dorreroEngineerToolStripMenuItem.Click += new EventHandler(this.DorreroEngineerToolStripMenuItem_Click);
            // 
            // saveAsContextMenu
            // 
            this.saveAsContextMenu.Name = "saveAsContextMenu";
            this.saveAsContextMenu.Text = "Save As...";
            this.saveAsContextMenu.Click += new EventHandler(this.SaveAsContextMenu_Click);
            // 
            // exportToolStripMenuItem2
            // 
            this.exportToolStripMenuItem2.DropDownItems.AddRange(new ToolStripItem[] {
            this.exportConfigContextMenu,
            this.exportConfigLogsContextMenu});
            this.exportToolStripMenuItem2.Name = "exportToolStripMenuItem2";
            this.exportToolStripMenuItem2.Text = "Export";
            // 
            // exportConfigContextMenu
            // 
            this.exportConfigContextMenu.Name = "exportConfigContextMenu";
            this.exportConfigContextMenu.Text = "Configuration...";
            this.exportConfigContextMenu.Click += new EventHandler(this.ExportConfigContextMenu_Click);
            // 
            // exportConfigLogsContextMenu
            // 
            this.exportConfigLogsContextMenu.Name = "exportConfigLogsContextMenu";
            this.exportConfigLogsContextMenu.Text = "Configuration and Data Logs...";
            this.exportConfigLogsContextMenu.Click += new EventHandler(this.ExportConfigLogsContextMenu_Click);
            // 
            // UploadLanguageFileToolStripMenuItem
            // 
            this.UploadLanguageFileToolStripMenuItem.Enabled = false;
            this.UploadLanguageFileToolStripMenuItem.Name = "UploadLanguageFileToolStripMenuItem";
            this.UploadLanguageFileToolStripMenuItem.Text = "Upload Language File...";
            this.UploadLanguageFileToolStripMenuItem.Click += new EventHandler(this.UploadLanguageFileToolStripMenuItem_Click);
            // 
            // formatBSTToolStripMenuItem
            // 
            this.formatBSTToolStripMenuItem.Name = "formatBSTToolStripMenuItem";
            this.formatBSTToolStripMenuItem.Text = "Format BST";
            this.formatBSTToolStripMenuItem.Click += new EventHandler(this.FormatBSTToolStripMenuItem_Click);
            // 
            // deleteAllMissionsToolStripMenuItem
            // 
            this.deleteAllMissionsToolStripMenuItem.Name = "deleteAllMissionsToolStripMenuItem";
            this.deleteAllMissionsToolStripMenuItem.Text = "Delete All Missions";
            this.deleteAllMissionsToolStripMenuItem.Click += new EventHandler(this.DeleteAllMissionsToolStripMenuItem_Click);
            // 
            // loadMissionFileToolStripMenuItem
            // 
            this.loadMissionFileToolStripMenuItem.Name = "loadMissionFileToolStripMenuItem";
            this.loadMissionFileToolStripMenuItem.Text = "Load Mission File...";
            this.loadMissionFileToolStripMenuItem.Click += new EventHandler(this.loadMissionFileToolStripMenuItem_Click);
            // 
            // disconnectBSTMenuItem
            // 
            this.disconnectBSTMenuItem.Name = "disconnectBSTMenuItem";
            this.disconnectBSTMenuItem.Text = "Disconnect";
            // 
            // bstConfigMenu
            // 
            this.bstConfigMenu.Items.AddRange(new ToolStripItem[] {
            this.RetrieveFileDataStripMenuItem,
            this.bstSaveAsToolStripItem,
            this.bstExportStripMenuItem9,
            this.bstExportDataStripMenuItem10,
            new ToolStripSeparator(),
            this.deleteToolStripMenuItem});
            this.bstConfigMenu.Name = "bstConfigMenu";
            // 
            // RetrieveFileDataStripMenuItem
            // 
            this.RetrieveFileDataStripMenuItem.Name = "RetrieveFileDataStripMenuItem";
            this.RetrieveFileDataStripMenuItem.Text = "Retrieve File";
            this.RetrieveFileDataStripMenuItem.Click += new EventHandler(this.RetrieveFileDataStripMenuItem_Click);
            // 
            // bstSaveAsToolStripItem
            // 
            this.bstSaveAsToolStripItem.Name = "bstSaveAsToolStripItem";
            this.bstSaveAsToolStripItem.Text = "Save As...";
            this.bstSaveAsToolStripItem.Click += new EventHandler(this.bstSaveAsToolStripItem_Click);
            // 
            // bstExportStripMenuItem9
            // 
            this.bstExportStripMenuItem9.Name = "bstExportStripMenuItem9";
            this.bstExportStripMenuItem9.Text = "Export Configuration...";
            this.bstExportStripMenuItem9.Click += new EventHandler(this.ConfigurationToolStripMenuItem_Click);
            // 
            // bstExportDataStripMenuItem10
            // 
            this.bstExportDataStripMenuItem10.Name = "bstExportDataStripMenuItem10";
            this.bstExportDataStripMenuItem10.Text = "Export Configuration and Data Logs...";
            this.bstExportDataStripMenuItem10.Click += new EventHandler(this.ConfigurationAndDataLogToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new EventHandler(this.DeleteToolStripMenuItem_Click);
            // 
            // contextMenuMissions
            // 
            this.contextMenuMissions.Items.AddRange(new ToolStripItem[] {
            this.createNewMissionToolStripMenuItem,
            this.loadCustomMissionFileToolStripMenuItem});
            this.contextMenuMissions.Name = "contextMenuMissions";
            // 
            // createNewMissionToolStripMenuItem
            // 
            this.createNewMissionToolStripMenuItem.Name = "createNewMissionToolStripMenuItem";
            this.createNewMissionToolStripMenuItem.Text = "Create New Mission...";
            this.createNewMissionToolStripMenuItem.Click += new EventHandler(this.CreateNewMissionToolStripMenuItem_Click);
            // 
            // loadCustomMissionFileToolStripMenuItem
            // 
            this.loadCustomMissionFileToolStripMenuItem.Name = "loadCustomMissionFileToolStripMenuItem";
            this.loadCustomMissionFileToolStripMenuItem.Text = "Load Custom Mission File...";
            this.loadCustomMissionFileToolStripMenuItem.Click += new EventHandler(this.loadCustomMissionFileToolStripMenuItem_Click);
            // 
            // contextMenuDeleteMission
            // 
            this.contextMenuDeleteMission.Items.AddRange(new ToolStripItem[] {
            this.reviewEditMissionToolStripMenuItem,
            this.deleteMissionMenuItem});
            this.contextMenuDeleteMission.Name = "contextMenuDeleteMission";
            // 
            // reviewEditMissionToolStripMenuItem
            // 
            this.reviewEditMissionToolStripMenuItem.Name = "reviewEditMissionToolStripMenuItem";
            this.reviewEditMissionToolStripMenuItem.Text = "Review / Edit Mission...";
            this.reviewEditMissionToolStripMenuItem.Click += new EventHandler(this.ReviewEditMissionToolStripMenuItem_Click);
            // 
            // deleteMissionMenuItem
            // 
            this.deleteMissionMenuItem.Name = "deleteMissionMenuItem";
            this.deleteMissionMenuItem.Text = "Delete Mission";
            this.deleteMissionMenuItem.Click += new EventHandler(this.DeleteMissionMenuItem_Click);
            // 
            // contextMenuStripReload
            // 
            this.contextMenuStripReload.Items.AddRange(new ToolStripItem[] {
            this.reloadDataLoggersAssetLevelToolStripMenuItem});
            this.contextMenuStripReload.Name = "contextMenuStripReload";
            // 
            // reloadDataLoggersAssetLevelToolStripMenuItem
            // 
            this.reloadDataLoggersAssetLevelToolStripMenuItem.Name = "reloadDataLoggersAssetLevelToolStripMenuItem";
            this.reloadDataLoggersAssetLevelToolStripMenuItem.Text = "Reload Data Logs";
            this.reloadDataLoggersAssetLevelToolStripMenuItem.Click += new EventHandler(this.ReloadDataLoggersAssetLevelToolStripMenuItem_Click);
            // 
            // configPrintMenu
            // 
            this.configPrintMenu.Items.AddRange(new ToolStripItem[] {
            this.printConfigContextMenu});
            this.configPrintMenu.Name = "configPrintMenu";
            // 
            // printConfigContextMenu
            // 
            this.printConfigContextMenu.Name = "printConfigContextMenu";
            this.printConfigContextMenu.Text = "Print...";
            this.printConfigContextMenu.Click += new EventHandler(this.PrintConfigContextMenu_Click);
            // 
            // eventLogExport
            // 
            this.eventLogExport.Items.AddRange(new ToolStripItem[] {
            this.exportDataToolStripMenuItem});
            this.eventLogExport.Name = "eventLogExport";
            // 
            // exportDataToolStripMenuItem
            // 
            this.exportDataToolStripMenuItem.Name = "exportDataToolStripMenuItem";
            this.exportDataToolStripMenuItem.Text = "Export Data...";
            this.exportDataToolStripMenuItem.Click += new EventHandler(this.exportDataToolStripMenuItem_Click);
            // 
            // fdlgOpenAcf
            // 
            this.fdlgOpenAcf.Filter = "Insight II Files (*.icf;*.idf)|*.icf;*.idf|Configuration Files (*.icf)|*.icf|Insight II Data Files (*.idf)|*.idf";
            this.fdlgOpenAcf.Title = "Open Configuration";
            // 
            // fdlgFirmware
            // 
            this.fdlgFirmware.Filter = "Firmware Files (*.*)|*.*";
            this.fdlgFirmware.Title = "Open Firmware";
            // 
            // fldlgSaveToACF
            // 
            this.fldlgSaveToACF.Filter = "Configuration Files (*.icf)|*.icf|Insight II Data Files (*.idf)|*.idf";
            this.fldlgSaveToACF.Title = "Save Configuration";
            // 
            // fldgExportConfig
            // 
            this.fldgExportConfig.Filter = "CSV Files (*.csv)|*.csv|Text Files (*.txt)|*.txt";
            this.fldgExportConfig.Title = "Export Data";
            // 
            // saveIQ1FileFromBTSTDialog
            // 
            this.saveIQ1FileFromBTSTDialog.Title = "Save File";
            // 
            // print_doc
            // 
            this.print_doc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.doc_PrintPage);
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1024, 720);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Insight II";
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new EventHandler(this.MainForm_Load);
            this.DragDrop += new DragEventHandler(this.MainForm_DragDrop);
            this.DragEnter += new DragEventHandler(this.MainForm_DragEnter);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.splitContainerImageAndConfig.Panel1.ResumeLayout(false);
            this.splitContainerImageAndConfig.Panel2.ResumeLayout(false);
            this.splitContainerImageAndConfig.ResumeLayout(false);
            this.splitContainerProductInfo.ResumeLayout(false);
            this.splitTitleConfig.Panel1.ResumeLayout(false);
            this.splitTitleConfig.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
