/*
 * Connects the UI to the data client, configuration manager and UI builder singletons for actuator
 * configurations. Each Open call loads a model from the connected actuator, an offline file, a BST
 * file or the boot loader. It stores that model in one of three dictionaries under a root node or
 * file name, and returns a tree filtered by available assets and the current login level. Later
 * control, datalog and clear calls find the model again by that same key, so the Open must come
 * first. Most public methods hold one lock, log entry and exit, pass a few exception types through
 * and wrap the rest.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.DataClient.Models.DataLoggers;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.UIBuilder;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.InsightII.DataClient.ConfigurationBlocks;
using System.Windows.Forms;

namespace Dorrero.InsightII.PresentationLayer.UIController
{
    /// <summary>
    /// A single shared instance is reached through Instance, and the private constructor keeps
    /// other code from making more. The three model dictionaries, the current view and the cached
    /// ADF-derived lists are instance state guarded by _syncRoot. DeviceManagement is a separate
    /// static object exposed through a static property.
    /// </summary>
    public class UIControllerSingleton
    {
        #region private_member_variables
        /// <summary>
        /// Static, and created by the type initializer before _instance, because static field
        /// initializers run in textual order. LoginToActuator reaches it through the static
        /// DeviceManagement property.
        /// </summary>
        private static readonly DeviceManagement _deviceManagement = new DeviceManagement();

        /// <summary>
        /// Eager instance built once by the type initializer, so the Instance getter needs no
        /// locking or null check.
        /// </summary>
        private static readonly UIControllerSingleton _instance = new UIControllerSingleton();
        /// <summary>
        /// Cache for GetUniqueActuatorTypes, where null means not built yet. Nothing in this class
        /// sets it back to null, so it keeps the types found on the first successful build for the
        /// rest of the process.
        /// </summary>
        private List<string> _uniqueActuatorTypes = null;
        /// <summary>
        /// Cache for GetUniqueActuatorSubTypes with the same rules: null until the first successful
        /// build, and never reset by this class afterwards.
        /// </summary>
        private List<string> _uniqueActuatorSubTypes = null;

        /// <summary>
        /// Maps each actuator subtype to the type code of the first ADF seen with that subtype. It
        /// is built lazily by GetUniqueActuatorSubTypes_TypeCodes, and callers only ever receive
        /// copies of it.
        /// </summary>
        private Dictionary<string, byte> _uniqueActuatorSubTypes_codes = null;

        /// <summary>
        /// The view behind the parameter control last returned by one of the three
        /// Get...ConfigControl methods. It is read through CurrentView and set to null by
        /// ResetCurrentView; the datalog control methods leave it unchanged.
        /// </summary>
        private IParameterDataView _currentParameterView = null;
        /// <summary>
        /// Offline models keyed by the ACF file name given to OpenOfflineConfigurations or the
        /// creation file name given to CreateConfigurations. GetOfflineConfigControl,
        /// GetOfflineDataLogControl and ClearOfflineConfigurations must be called with that same
        /// key.
        /// </summary>
        private Dictionary<string, ConfigurationModel> _offlineConfigurationModels = new Dictionary<string, ConfigurationModel>();
        /// <summary>
        /// BST models keyed by root node name. OpenBSTConfigurations stores only non-null models
        /// here, and the BST control and datalog methods read from it.
        /// </summary>
        private Dictionary<string, ConfigurationModel> _bstConfigurationModels = new Dictionary<string, ConfigurationModel>();
        /// <summary>
        /// Online models keyed by root node name, filled by both OpenOnlineConfigurations and
        /// OpenBootLoaderConfigurations with Add. Each key can therefore be opened once until
        /// ClearOnlineConfigurations removes it.
        /// </summary>
        private Dictionary<string, ConfigurationModel> _onlineConfigurationModels = new Dictionary<string, ConfigurationModel>();
        /// <summary>
        /// One lock for all instance state. Most public methods hold it for their whole body,
        /// including their calls into the data client and UI builder, so such calls from different
        /// threads run one after another.
        /// </summary>
        private readonly object _syncRoot = new object();
        #endregion

        #region ctor

        /// <summary>
        /// Private constructor to prevent the call to Default constructor.
        /// </summary>
        private UIControllerSingleton()
        {
        }
        #endregion

        /// <summary>
        /// Gets the instance
        /// </summary>
        public static UIControllerSingleton Instance
        {
            get
            {
                return UIControllerSingleton._instance;
            }
        }

        /// <summary>
        /// Gets the Currently handled parameter view.
        /// </summary>
        public IParameterDataView CurrentView
        {
            get
            {
                IParameterDataView retval = null;
                // Reading under the lock orders this read after any Get...ConfigControl or
                // ResetCurrentView still running on another thread, so the value returned is one
                // that those methods finished storing.
                lock (_syncRoot)
                {
                    retval = _currentParameterView;
                }
                return retval;
            }
        }

        /// <summary>
        /// Gets the DeviceManagement singleton
        /// </summary>
        public static DeviceManagement DeviceManagement
        {
            get
            {
                return _deviceManagement;
            }
        }

        #region public_interface
        /// <summary>
        /// Login to actuator.
        /// Desired login level checks will be done at actuator.
        /// </summary>
        /// <param name="desiredLoginLevel">The desired login level.</param>
        /// <param name="password">The password associated to the desired login level.</param>
        /// <returns>Returns true if login to actuator is done</returns>
        public bool LoginToActuator(LoginLevel desiredLoginLevel, string password)
        {
            // The whole login, including the call to the actuator, runs under the shared lock, so
            // no configuration call can interleave with it.
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> LoginToActuator");

                    // This refers to the static DeviceManagement property, so the login goes
                    // through the one static DeviceManagement object. Its boolean result is
                    // returned as is, and the finally block still writes the exit log line.
                    return DeviceManagement.LoginToActuator(desiredLoginLevel, password);
                }
                catch (ActuatorAuthenticationFailedException G_Ex)
                {
                    // Authentication failures are logged at debug level and rethrown with their
                    // own type and stack, so callers can tell a rejected login from other errors.
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw;
                }
                catch (Exception G_Ex)
                {
                    // Any other failure is logged in full and replaced by a generic Exception
                    // carrying the ACTUAOR_LOGIN_FAILED resource text, with the original kept as
                    // the inner exception.
                    LogWriter.Write(G_Ex);
                    throw new Exception(Dorrero.Resources.CommonAppResources.ACTUAOR_LOGIN_FAILED, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> LoginToActuator");
                }
            }
        }


        /// <summary>
        /// Passes straight through to the data client without taking _syncRoot, logging or wrapping
        /// exceptions. Any failure reaches the caller unchanged, and the call can overlap with a
        /// locked method running on another thread.
        /// </summary>
        public DataModel GetOnlineActuatorDataModel(bool isInBootLoaderMode)
        {
            DataModel dataModel = null;

            dataModel = DataClientSingleton.Instance.GetOnlineActuatorDataModel(isInBootLoaderMode);

            return dataModel; 
        }

        /// <summary>
        /// Opens the online programming data.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        /// <returns>Configuration data</returns>
        public ConfigurationHierarchy OpenOnlineConfigurations(string rootNode)
        {
            lock (_syncRoot)
            {
                // The lock is taken before this check. An empty string throws the same
                // ArgumentNullException as null, before anything is logged or loaded.
                if (string.IsNullOrEmpty(rootNode))
                {
                    throw new System.ArgumentNullException("rootNode");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> OpenOnlineConfigurations(...)");
                    ConfigurationModel configModel = DataClientSingleton.Instance.GetOnlineConfigModel();
                    // Uses Add rather than the indexer, so opening the same root node again before
                    // ClearOnlineConfigurations throws ArgumentException, which the last catch
                    // wraps. The model is stored before the tree is built, so if
                    // CreateConfigurationHierarchy then throws, the entry remains until it is
                    // cleared.
                    _onlineConfigurationModels.Add(rootNode, configModel);

                    // The returned tree holds only the nodes that pass the asset and login-level
                    // filters. It also carries the model itself, which SaveAsConfiguration and
                    // SendConfiguration read back later.
                    return CreateConfigurationHierarchy(configModel);
                }
                catch (UnknownActuatorTypeException G_Ex)
                {
                    // These three exception types pass through unwrapped with their stacks kept,
                    // so the UI can react to each one; only the unknown actuator type is logged
                    // here.
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw;
                }
                catch (ConfigProviderCreationFailedException)
                {
                    throw;
                }
                catch (ConfigHeaderCreationFailedException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    // Everything else, including a duplicate-key ArgumentException from Add, is
                    // logged with its details and wrapped with the OPEN_ONLINE_CONFIGS_FAILED
                    // text, keeping the original as the inner exception.
                    LogWriter.Write(G_Ex);
                    throw new Exception(Dorrero.Resources.CommonAppResources.OPEN_ONLINE_CONFIGS_FAILED, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> OpenOnlineConfigurations(...)");
                }
            }
        }

        /// <summary>
        /// Opens the offline programming data.
        /// </summary>
        /// <param name="acfFileName">Name of the acf file.</param>
        /// <returns>Configuration data</returns>
        public ConfigurationHierarchy OpenOfflineConfigurations(string acfFileName)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(acfFileName))
                {
                    throw new System.ArgumentNullException("acfFileName");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> OpenOfflineConfigurations(...)");
                    ConfigurationModel configModel = DataClientSingleton.Instance.GetOfflineConfigModel(acfFileName);
                    // Indexer assignment, so reopening the same file replaces its stored model
                    // instead of throwing as the online path does.
                    _offlineConfigurationModels[acfFileName] = configModel;

                    return CreateConfigurationHierarchy(configModel);
                }
                catch (UnknownActuatorTypeException G_Ex)
                {
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw;
                }
                catch (ConfigProviderCreationFailedException)
                {
                    throw;
                }
                catch (ConfigHeaderCreationFailedException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    // The resource text is formatted with the file name, so the message names the
                    // file that could not be opened.
                    throw new Exception(string.Format(Dorrero.Resources.CommonAppResources.OPEN_OFFLINE_CONFIGS_FAILED, acfFileName), G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> OpenOfflineConfigurations(...)");
                }
            }
        }

        /// <summary>
        /// Opens the BST programming data.
        /// </summary>
        /// <param name="bstFileInfo">The bst file info.</param>
        /// <param name="rootNodeName">Name of the root node.</param>
        /// <returns>Configuration data</returns>
        public ConfigurationHierarchy OpenBSTConfigurations(BSTFileInfo bstFileInfo, string rootNodeName)
        {
            lock (_syncRoot)
            {
                if (bstFileInfo == null)
                {
                    throw new System.ArgumentNullException("bstFileInfo");
                }

                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> OpenBSTConfigurations(...)");
                    ConfigurationModel configModel = DataClientSingleton.Instance.GetBSTConfigModel(bstFileInfo);
                    // A null model from the data client is not stored. It still goes on to
                    // CreateConfigurationHierarchy, whose first access to the model then throws,
                    // and the general catch below wraps that with OPEN_BST_CONFIGS_FAILED.
                    if(configModel != null)
                        _bstConfigurationModels[rootNodeName] = configModel;

                    return CreateConfigurationHierarchy(configModel);
                }
                catch (ConfigProviderCreationFailedException)
                {
                    // This method has no separate UnknownActuatorTypeException case, unlike the
                    // online and offline opens. That exception would therefore reach the general
                    // catch and be wrapped.
                    throw;
                }
                catch (ConfigHeaderCreationFailedException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception(Dorrero.Resources.CommonAppResources.OPEN_BST_CONFIGS_FAILED, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> OpenBSTConfigurations(...)");
                }
            }
        }

        /// <summary>
        /// Gets the raw config data from the BST file for the selected configuration.
        /// </summary>
        /// <param name="bstFileInfo">The bst file info.</param>
        /// <param name="_uniqueIQ2FileId">The unique IQ2 file id.</param>
        /// <param name="rootNodeName">Name of the root node.</param>
        /// <returns>Raw config data</returns>
        public byte[] GetBSTRawConfigurations(BSTFileInfo bstFileInfo, string _uniqueIQ2FileId, string rootNodeName)
        {
            lock (_syncRoot)
            {
                if (bstFileInfo == null)
                {
                    throw new System.ArgumentNullException("bstFileInfo");
                }

                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetBSTRawConfigurations(...)");
                    // The raw bytes come from the data client for the given BST file and IQ2 file
                    // id. No model is read from or stored in _bstConfigurationModels by this call.
                    return DataClientSingleton.Instance.GetBSTRawConfiguration(bstFileInfo, _uniqueIQ2FileId);
                }
                catch (Exception G_Ex)
                {
                    // Every failure is logged and sent on as the same exception object rather than
                    // wrapped in a resource message.
                    LogWriter.Write(G_Ex);
                    throw G_Ex;
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetBSTRawConfigurations(...)");
                }
            }
        }

        /// <summary>
        /// Creates the configurations.
        /// </summary>
        /// <param name="adfMetaData">The selected ADF metadata.</param>
        /// <param name="creationFileName">Name of the acf to be created.</param>
        /// <returns>The config tree data.</returns>
        public ConfigurationHierarchy CreateConfigurations(ADFMetaData adfMetaData, string creationFileName)
        {
            lock (_syncRoot)
            {
                if (adfMetaData == null)
                {
                    throw new System.ArgumentNullException("adfMetaData");
                }

                if (string.IsNullOrEmpty(creationFileName))
                {
                    throw new System.ArgumentNullException("creationFileName");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> CreateConfigurations(...)");

                    ConfigurationHierarchy configHierarchy = new ConfigurationHierarchy();
                    // The hierarchy is built from the ADF's default ACF and the model is stored
                    // under creationFileName, where the offline getters look for it.
                    ConfigurationModel configurationModel = DataClientSingleton.Instance.GetOfflineConfigModel(adfMetaData.DefaultACFName);
                    // Indexer assignment, so creating under a name that is already open replaces
                    // that model. GetOfflineConfigControl and GetOfflineDataLogControl then serve
                    // the new model under that name.
                    _offlineConfigurationModels[creationFileName] = configurationModel;
                    return CreateConfigurationHierarchy(configurationModel);
                }
                catch (UnknownActuatorTypeException G_Ex)
                {
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw;
                }
                catch (ConfigProviderCreationFailedException)
                {
                    throw;
                }
                catch (ConfigHeaderCreationFailedException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    // Unlike most wrapping handlers here, this logs only the message at debug
                    // level. The resource text is formatted with creationFileName.
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw new Exception(string.Format(Dorrero.Resources.CommonAppResources.CREATE_CONFIGS_FAILED, creationFileName), G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> CreateConfigurations(...)");
                }
            }
        }

        /// <summary>
        /// Gets the parameter set control for provided configuration node.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        /// <param name="currentNodeLevel">The node level to get programming data view.</param>
        /// <param name="currentNodeID">The node ID to get programming data view.</param>
        /// <returns>Programming parameter view.</returns>
        public Control GetOfflineConfigControl(string rootNodeName, NodeLevel currentNodeLevel, string currentNodeID)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }
                if (string.IsNullOrEmpty(currentNodeID))
                {
                    throw new System.ArgumentNullException("currentNodeID");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetOfflineConfigControl(...)");
                    // Indexer lookup, so a root node never opened offline, or already cleared,
                    // throws KeyNotFoundException, which the catch below wraps with
                    // GET_CONFIG_CTRL_FAILED. The online and BST variants return null in that case
                    // instead.
                    ConfigurationModel configModel = _offlineConfigurationModels[rootNodeName];
                    // The view is stored as the current view before its parameter groups control
                    // is taken. Afterwards CurrentView refers to the view behind the control being
                    // returned, even if GetParameterGroupsControl then throws.
                    _currentParameterView = UIBuilderSingleton.Instance.GetConfigControl(rootNodeName, configModel, currentNodeLevel, currentNodeID);
                    return _currentParameterView.GetParameterGroupsControl();
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    // The resource text is formatted with the node id, so the message names the
                    // node whose control could not be built.
                    throw new Exception(string.Format(Dorrero.Resources.CommonAppResources.GET_CONFIG_CTRL_FAILED, currentNodeID), G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetOfflineConfigControl(...)");
                }
            }
        }

        /// <summary>
        /// Gets the parameter set control for provided configuration node.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        /// <param name="currentNodeLevel">The node level to get programming data view.</param>
        /// <param name="currentNodeID">The node ID to get programming data view.</param>
        /// <returns>Programming parameter view.</returns>
        public Control GetOnlineConfigControl(string rootNodeName, NodeLevel currentNodeLevel, string currentNodeID)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }
                if (string.IsNullOrEmpty(currentNodeID))
                {
                    throw new System.ArgumentNullException("currentNodeID");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetOnlineConfigControl(...)");
                    // An unknown root node gives null rather than an exception, and leaves the
                    // current view as it was.
                    if (_onlineConfigurationModels.ContainsKey(rootNodeName))
                    {
                        ConfigurationModel configModel = _onlineConfigurationModels[rootNodeName];
                        // Same steps as the offline variant: the UI builder's view becomes the
                        // current view, and its parameter groups control is returned.
                        _currentParameterView = UIBuilderSingleton.Instance.GetConfigControl(rootNodeName, configModel, currentNodeLevel, currentNodeID);
                        return _currentParameterView.GetParameterGroupsControl();
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception(string.Format(Dorrero.Resources.CommonAppResources.GET_CONFIG_CTRL_FAILED, currentNodeID), G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetOnlineConfigControl(...)");
                }
            }
        }

        /// <summary>
        /// Used to retrieve usercontrol to view BST configuration file parameters.
        /// </summary>
        /// <param name="rootNodeName">Root node name</param>
        /// <param name="currentNodeLevel">Level of node selected from treeview</param>
        /// <param name="currentNodeID">Node ID selected from treeview</param>
        /// <returns>Returns control containing BST configuration parameters.</returns>
        public Control GetBSTConfigControl(string rootNodeName, NodeLevel currentNodeLevel, string currentNodeID)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }
                if (string.IsNullOrEmpty(currentNodeID))
                {
                    throw new System.ArgumentNullException("currentNodeID");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetOnlineConfigControl(...)");
                    ConfigurationModel configModel = null;
                    // A root node not opened as BST, or already cleared, returns null and leaves
                    // the current view unchanged.
                    if (_bstConfigurationModels.ContainsKey(rootNodeName))
                    {
                        configModel = _bstConfigurationModels[rootNodeName];
                    }
                    else
                    {
                        return null;
                    }
                    _currentParameterView = UIBuilderSingleton.Instance.GetConfigControl(rootNodeName, configModel, currentNodeLevel, currentNodeID);
                    return _currentParameterView.GetParameterGroupsControl();
                }
                catch (ConfigProviderCreationFailedException G_Ex)
                {
                    // Provider creation failures are logged at debug level and keep their type.
                    // Every other failure is wrapped with GET_CONFIG_CTRL_FAILED, formatted with
                    // the node id.
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception(string.Format(Dorrero.Resources.CommonAppResources.GET_CONFIG_CTRL_FAILED, currentNodeID), G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetOnlineConfigControl(...)");
                }
            }
        }

        /// <summary>
        /// Gets the datalog control for provided configuration node.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        /// <param name="dataLogSectionID">The data log section ID as defined in UI model.</param>
        /// <param name="dataLoggerID">The data logger ID.</param>
        /// <returns>Datalog control.</returns>
        public Control GetOnlineDataLogControl(string rootNodeName, string dataLogSectionID, string dataLoggerID)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }

                if (string.IsNullOrEmpty(dataLogSectionID))
                {
                    throw new System.ArgumentNullException("dataLogSectionID");
                }

                if (string.IsNullOrEmpty(dataLoggerID))
                {
                    throw new System.ArgumentNullException("dataLoggerID");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetOnlineConfigControl(...)");
                    // Datalog controls are built only for online models already opened under this
                    // name; otherwise null is returned. _currentParameterView is not changed by
                    // any datalog method.
                    if (_onlineConfigurationModels.ContainsKey(rootNodeName))
                    {
                        ConfigurationModel configModel = _onlineConfigurationModels[rootNodeName];

                        // The logger model is looked up in the configuration model by section id
                        // and logger id. The UI builder then receives that logger model together
                        // with the whole configuration model to build the view.
                        DataLoggerBaseModel dataLogBaseModel = configModel.GetDataLogBaseModel(dataLogSectionID, dataLoggerID);
                        Control dataLogControl = UIBuilderSingleton.Instance.GetDataLogView(rootNodeName, dataLogSectionID, dataLogBaseModel, configModel);
                        return dataLogControl;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (DataLogProviderCreationFailedException G_Ex)
                {
                    // Provider creation failures and plots that cannot be drawn keep their own
                    // types so the UI can report them separately; only the first is logged. Other
                    // failures are wrapped with GET_DATALOG_CTRL_FAILED, formatted with the root
                    // node name.
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw;
                }
                catch (DataLogPlotNotPossibleException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception(string.Format(Dorrero.Resources.CommonAppResources.GET_DATALOG_CTRL_FAILED, rootNodeName), G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetOnlineConfigControl(...)");
                }
            }
        }

        /// <summary>
        /// Gets the datalog control for provided configuration node.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        /// <param name="dataLogSectionID">The data log section ID as defined in UI model.</param>
        /// <param name="dataLoggerID">The data logger ID.</param>
        /// <returns>Datalog control.</returns>
        public Control GetOfflineDataLogControl(string rootNodeName, string dataLogSectionID, string dataLoggerID)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }

                if (string.IsNullOrEmpty(dataLogSectionID))
                {
                    throw new System.ArgumentNullException("dataLogSectionID");
                }

                if (string.IsNullOrEmpty(dataLoggerID))
                {
                    throw new System.ArgumentNullException("dataLoggerID");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetOfflineDataLogControl(...)");
                    // Indexer lookup, so an unknown offline root node throws KeyNotFoundException.
                    // The general catch then wraps it with GET_DATALOG_CTRL_FAILED rather than
                    // returning null as the online variant does.
                    ConfigurationModel configModel = _offlineConfigurationModels[rootNodeName];

                    DataLoggerBaseModel dataLogBaseModel = configModel.GetDataLogBaseModel(dataLogSectionID, dataLoggerID);
                    Control dataLogControl = UIBuilderSingleton.Instance.GetDataLogView(rootNodeName, dataLogSectionID, dataLogBaseModel, configModel);
                    return dataLogControl;

                }
                catch (DataLogProviderCreationFailedException G_Ex)
                {
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw;
                }
                catch (DataLogPlotNotPossibleException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception(string.Format(Dorrero.Resources.CommonAppResources.GET_DATALOG_CTRL_FAILED, rootNodeName), G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetOfflineDataLogControl(...)");
                }
            }
        }


        /// <summary>
        /// Gets the datalog control for provided configuration node.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        /// <param name="dataLogSectionID">The data log section ID as defined in UI model.</param>
        /// <param name="dataLoggerID">The data logger ID.</param>
        /// <returns>Datalog control.</returns>
        public Control GetBSTDataLogControl(string rootNodeName, string dataLogSectionID, string dataLoggerID)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }

                if (string.IsNullOrEmpty(dataLogSectionID))
                {
                    throw new System.ArgumentNullException("dataLogSectionID");
                }

                if (string.IsNullOrEmpty(dataLoggerID))
                {
                    throw new System.ArgumentNullException("dataLoggerID");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetBSTDataLogControl(...)");
                    // Indexer lookup again, so an unknown BST root node ends in the wrapped
                    // GET_DATALOG_CTRL_FAILED exception. Here that failure is logged only at debug
                    // level.
                    ConfigurationModel configModel = _bstConfigurationModels[rootNodeName];

                    DataLoggerBaseModel dataLogBaseModel = configModel.GetDataLogBaseModel(dataLogSectionID, dataLoggerID);
                    Control dataLogControl = UIBuilderSingleton.Instance.GetDataLogView(rootNodeName, dataLogSectionID, dataLogBaseModel, configModel);
                    return dataLogControl;

                }
                catch (DataLogProviderCreationFailedException G_Ex)
                {
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw;
                }
                catch (DataLogPlotNotPossibleException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    string errMessage = string.Format(Dorrero.Resources.CommonAppResources.GET_DATALOG_CTRL_FAILED, rootNodeName);
                    throw new Exception(errMessage, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetBSTDataLogControl(...)");
                }
            }
        }

        /// <summary>
        /// Saves the configuration file in BST format.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="fileInfo">The file info associated with raw configuration.</param>
        /// <param name="bstFile">The BST file.</param>
        /// <param name="formatterType">The formatter type.</param>
        /// <param name="tempRawFileConfig">The temp raw file config.</param>
        /// <param name="targetFormat">The target format.</param>
        /// <returns>Returns true if save BST configuration is done</returns>
        public bool SaveAsConfiguration(string fileName, BSTFileInfo fileInfo, BSTFile bstFile, IQ2FormatterType formatterType, byte[] tempRawFileConfig, IQ2FormatterType targetFormat)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    throw new System.ArgumentNullException("fileName");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> SaveAsConfiguration(...)");

                    // The configuration manager supplies a BST file configuration client for this
                    // file info. That client writes the raw bytes and BST file under fileName in
                    // targetFormat. True is returned only when SaveConfiguration returns normally;
                    // failures surface as exceptions, never as false.
                    var client = ConfigurationManagerSingleton.Instance.GetBSTFileConfigClient(fileInfo);
                    client.SaveConfiguration(fileName, tempRawFileConfig, bstFile, targetFormat);
                    return true;
                }
                catch (System.UnauthorizedAccessException G_Ex)
                {
                    // Access-denied errors keep their type so the UI can tell a refused write
                    // location from other save failures. Others are wrapped with
                    // SAVE_CONFIG_FAILED, formatted with the file name.
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    string errMessage = string.Format(Dorrero.Resources.CommonAppResources.SAVE_CONFIG_FAILED, fileName);
                    throw new Exception(errMessage, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> SaveAsConfiguration(...)");
                }
            }
        }

        /// <summary>
        /// Saves the updated configuration file to the specified path
        /// </summary>
        /// <param name="fileName">The complete name of the file.</param>
        /// <param name="configHierarchy">HierarchyNode</param>
        /// <returns>Returns true if save is done.</returns>
        public bool SaveAsConfiguration(string fileName, ConfigurationHierarchy configHierarchy)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    throw new System.ArgumentNullException("fileName");
                }
                if (configHierarchy == null)
                {
                    throw new System.ArgumentNullException("configHierarchy");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> SaveAsConfiguration(...)");

                    // The model comes from the hierarchy the caller holds, not from the
                    // dictionaries, so any hierarchy returned by an Open or Create method can be
                    // saved. The dictionaries are not updated, so the model stays registered under
                    // its original key.
                    ConfigurationModel configModel = configHierarchy.ConfigurationModel;
                    DataClientSingleton.Instance.SaveConfigModel(fileName, configModel);

                    return true;
                }
                catch (System.UnauthorizedAccessException G_Ex)
                {
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    string errMessage = string.Format(Dorrero.Resources.CommonAppResources.SAVE_CONFIG_FAILED, fileName);
                    throw new Exception(errMessage, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> SaveAsConfiguration(...)");
                }
            }
        }

        /// <summary>
        /// Sends the configuration to the connected actuator.
        /// </summary>
        /// <param name="configHierarchy">HierarchyNode</param>
        /// <returns>Returns true when the configuration is successfully sent to the connected actuator.</returns>
        public bool SendConfiguration(ConfigurationHierarchy configHierarchy)
        {
            lock (_syncRoot)
            {
                if (configHierarchy == null)
                {
                    throw new System.ArgumentNullException("configHierarchy");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> SendConfiguration(...)");

                    ConfigurationModel configModel = configHierarchy.ConfigurationModel;
                    // The hierarchy's model goes to the connected actuator through the data
                    // client. Every failure, whatever its type, is wrapped with
                    // SEND_CONFIG_FAILED, and true is returned only when the send returns
                    // normally.
                    DataClientSingleton.Instance.SendOnlineConfigModel(configModel);

                    return true;

                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception(Dorrero.Resources.CommonAppResources.SEND_CONFIG_FAILED, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> SendConfiguration(...)");
                }
            }
        }

        /// <summary>
        /// Gets the unique actuator types.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<string> GetUniqueActuatorTypes()
        {
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetUniqueActuatorTypes(...)");
                    if (_uniqueActuatorTypes == null)
                    {
                        // The list is built locally and stored only once GetADFList succeeds, so
                        // a failed build is retried on the next call.
                        List<string> uniqueActuatorTypes = new List<string>();
                        ReadOnlyCollection<InvalidAdfNotification> invalidAdfs = null;
                        // The invalid ADF notifications returned through the out parameter are
                        // ignored here; GetInvalidADFList is the method that returns them.
                        ReadOnlyCollection<ADFMetaData> adfMetaDataList = DataClientSingleton.Instance.GetADFList(out invalidAdfs);
                        foreach (ADFMetaData adfMetaData in adfMetaDataList)
                        {
                            // This keeps the first-seen order: ADFs of types A, B, A, C give A, B,
                            // C.
                            if (!uniqueActuatorTypes.Contains(adfMetaData.ActuatorType))
                            {
                                uniqueActuatorTypes.Add(adfMetaData.ActuatorType);
                            }
                        }
                        _uniqueActuatorTypes = uniqueActuatorTypes;
                    }

                    // AsReadOnly wraps the cached list itself, so callers cannot change it, and
                    // every later call wraps the same list.
                    ReadOnlyCollection<string> retVal = _uniqueActuatorTypes.AsReadOnly();
                    LogWriter.Write(LogWriter.Level.WrkFlw, "Exit: GetUniqueActuatorTypes");
                    return retVal;
                }
                catch (ADFStoreNotFoundException)
                {
                    // A missing ADF store keeps its own type. Every other failure is logged and
                    // wrapped with GET_DEVICES_FAILED.
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new System.Exception(Dorrero.Resources.CommonAppResources.GET_DEVICES_FAILED, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetUniqueActuatorTypes(...)");
                }
            }
        }

        /// <summary>
        /// Gets the unique actuator sub types.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<string> GetUniqueActuatorSubTypes()
        {
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetUniqueActuatorSubTypes(...)");
                    if (_uniqueActuatorSubTypes == null)
                    {
                        // The same caching applies here. The list is built once, a failed build
                        // is retried on the next call, and duplicates are dropped in first-seen
                        // order.
                        List<string> uniqueActuatorSubTypes = new List<string>();
                        ReadOnlyCollection<InvalidAdfNotification> invalidAdfs = null;
                        ReadOnlyCollection<ADFMetaData> adfMetaDataList = DataClientSingleton.Instance.GetADFList(out invalidAdfs);
                        foreach (ADFMetaData adfMetaData in adfMetaDataList)
                        {
                            if (!uniqueActuatorSubTypes.Contains(adfMetaData.ActuatorSubType))
                            {
                                // Example: subtypes X, Y, X, Y give X, Y.
                                uniqueActuatorSubTypes.Add(adfMetaData.ActuatorSubType);
                            }
                        }
                        _uniqueActuatorSubTypes = uniqueActuatorSubTypes;
                    }

                    // A read-only wrapper over the cached list, as in GetUniqueActuatorTypes.
                    ReadOnlyCollection<string> retVal = _uniqueActuatorSubTypes.AsReadOnly();
                    LogWriter.Write(LogWriter.Level.WrkFlw, "Exit: GetUniqueActuatorSubTypes");
                    return retVal;
                }
                catch (ADFStoreNotFoundException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new System.Exception(Dorrero.Resources.CommonAppResources.GET_DEVICES_FAILED, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetUniqueActuatorSubTypes(...)");
                }
            }
        }

        /// <summary>
        /// Builds, caches and returns a map from each distinct actuator subtype to an
        /// ActuatorTypeCode byte taken from the ADF list. It uses the same lock, caching and
        /// exception rules as GetUniqueActuatorSubTypes.
        /// </summary>
        public Dictionary<string, byte> GetUniqueActuatorSubTypes_TypeCodes()
        {
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetUniqueActuatorSubTypes_TypeCodes(...)");
                    if (_uniqueActuatorSubTypes_codes == null)
                    {
                        // A failed build is not cached and is retried on the next call. Callers
                        // get a copy, so changing it does not change the cache.
                        Dictionary<string, byte> uniqueActuatorSubTypesCodes = new Dictionary<string, byte>();
                        ReadOnlyCollection<InvalidAdfNotification> invalidAdfs = null;
                        ReadOnlyCollection<ADFMetaData> adfMetaDataList = DataClientSingleton.Instance.GetADFList(out invalidAdfs);
                        foreach (ADFMetaData adfMetaData in adfMetaDataList)
                        {
                            // The first ADF wins. If the list gives subtype S with code 5 and
                            // later again with code 9, S maps to 5 and the 9 is ignored; the
                            // ContainsKey check also keeps Add from throwing on the repeat.
                            if (!uniqueActuatorSubTypesCodes.ContainsKey(adfMetaData.ActuatorSubType))
                            {
                                uniqueActuatorSubTypesCodes.Add(adfMetaData.ActuatorSubType, adfMetaData.ActuatorTypeCode);
                            }
                        }
                        _uniqueActuatorSubTypes_codes = uniqueActuatorSubTypesCodes;
                    }

                    LogWriter.Write(LogWriter.Level.WrkFlw, "Exit: GetUniqueActuatorTypes");
                    return new Dictionary<string, byte>(_uniqueActuatorSubTypes_codes);
                }
                catch (ADFStoreNotFoundException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new System.Exception(Dorrero.Resources.CommonAppResources.GET_DEVICES_FAILED, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> SendConfiguration(...)");
                }
            }
        }

        /// <summary>
        /// Gets the invalid ADF list.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<InvalidAdfNotification> GetInvalidADFList()
        {
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetInvalidADFList(...)");

                    ReadOnlyCollection<InvalidAdfNotification> invalidAdfs = null;

                    // The ADF list is fetched only for its out parameter, and the metadata itself
                    // is dropped. The notifications are not cached, so each call asks the data
                    // client again.
                    ReadOnlyCollection<ADFMetaData> adfMetaDataList = DataClientSingleton.Instance.GetADFList(out invalidAdfs);

                    return invalidAdfs;
                }
                catch (ADFStoreNotFoundException)
                {
                    // Only a missing ADF store is caught here. With no general catch, any other
                    // failure leaves this method with its own type, unlike the other ADF methods
                    // in this class.
                    throw;
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetInvalidADFList(...)");
                }
            }
        }

        /// <summary>
        /// Gets the available acutator types (online)
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<ADFMetaData> GetAvailableActuatorTypes()
        {
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetAvailableActuatorTypes");

                    ReadOnlyCollection<InvalidAdfNotification> invalidAdfs = null;

                    // The full metadata list is fetched fresh on every call, unlike the cached
                    // type lists. Other failures are wrapped with a literal message rather than a
                    // resource string.
                    ReadOnlyCollection<ADFMetaData> adfMetaDataList = DataClientSingleton.Instance.GetADFList(out invalidAdfs);

                    return adfMetaDataList;
                }
                catch (ADFStoreNotFoundException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception("Error while retrieving available actuator types.", G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetAvailableActuatorTypes");
                }
            }
        }

        /// <summary>
        /// Gets the BST configuration metadata.
        /// </summary>
        /// <returns>list of available bst configurations</returns>
        public ReadOnlyCollection<BSTConfigMetaData> GetBSTConfigMetaData()
        {
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetBSTConfigMetaData");

                    // The BST configuration list is requested from the data client on each call.
                    // CommandFailedException passes through unchanged, and other failures are
                    // logged at debug level and wrapped with GET_CONFIG_META_DATA_FAILED.
                    ReadOnlyCollection<BSTConfigMetaData> bstConfigMetaDataList = DataClientSingleton.Instance.GetBSTConfigurationList();
                    return bstConfigMetaDataList;

                }
                catch (Dorrero.InsightII.Interfaces.CommandFailedException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw new Exception(Dorrero.Resources.CommonAppResources.GET_CONFIG_META_DATA_FAILED, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetBSTConfigMetaData");
                }
            }
        }

        /// <summary>
        /// Gets the BST mission operations.
        /// </summary>
        /// <returns>Mission operations.</returns>
        public ReadOnlyCollection<MissionOperation> GetBSTMissionOperations()
        {
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> GetBSTMissionOperations");

                    // Mission operations come from the configuration manager on each call. Every
                    // failure, whatever its type, is wrapped with GET_MISSION_OPERATIONS_FAILED.
                    ReadOnlyCollection<MissionOperation> missionOperations = ConfigurationManagerSingleton.Instance.GetBSTMissionOperationList();
                    return missionOperations;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception(Dorrero.Resources.CommonAppResources.GET_MISSION_OPERATIONS_FAILED, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> GetBSTMissionOperations");
                }
            }
        }

        /// <summary>
        /// Clears the online configurations.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        public void ClearOnlineConfigurations(string rootNodeName)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> ClearOnlineConfigurations");
                    // Remove returns false for a name that was never opened or was already
                    // cleared. In that case the UI builder's control cache is left alone, so a
                    // second clear does nothing beyond logging.
                    if (_onlineConfigurationModels.Remove(rootNodeName))
                    {
                        UIBuilderSingleton.Instance.ClearControlCache(rootNodeName);
                    }
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception("Error while clearing online configuration cache.", G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> ClearOnlineConfigurations");
                }
            }
        }

        /// <summary>
        /// Clears the online data loggers.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        public void ClearOnlineDataLoggers(string rootNodeName)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> ClearOnlineDataLoggers");
                    // Clears the UI builder's cache for this root node with the extra true flag
                    // and leaves _onlineConfigurationModels unchanged. The model stays registered,
                    // so ClearOnlineConfigurations is still needed before the same name can be
                    // opened again.
                    UIBuilderSingleton.Instance.ClearControlCache(rootNodeName, true);
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception("Error while clearing online configuration cache.", G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> ClearOnlineDataLoggers");
                }
            }
        }

        /// <summary>
        /// Clears the offline configurations.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        public void ClearOfflineConfigurations(string rootNodeName)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> ClearOfflineConfigurations");
                    // Same pattern for offline models: the UI builder's cache is cleared only when
                    // a model was actually removed under this name.
                    if (_offlineConfigurationModels.Remove(rootNodeName))
                    {
                        UIBuilderSingleton.Instance.ClearControlCache(rootNodeName);
                    }
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception("Error while clearing offline configuration cache.", G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> ClearOfflineConfigurations");
                }
            }
        }

        /// <summary>
        /// Clears the BST configurations.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        public void ClearBSTConfigurations(string rootNodeName)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(rootNodeName))
                {
                    throw new System.ArgumentNullException("rootNodeName");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> ClearBSTConfigurations");
                    // Same pattern for BST models. After this call, GetBSTConfigControl returns
                    // null and GetBSTDataLogControl throws for this name.
                    if (_bstConfigurationModels.Remove(rootNodeName))
                    {
                        UIBuilderSingleton.Instance.ClearControlCache(rootNodeName);
                    }
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    throw new Exception("Error while clearing BST configuration cache.", G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> ClearBSTConfigurations");
                }
            }
        }

        /// <summary>
        /// Resets the current view.
        /// </summary>
        public void ResetCurrentView()
        {
            lock (_syncRoot)
            {
                // Taken under the lock so this cannot interleave with a Get...ConfigControl
                // storing a new view. CurrentView returns null until the next such call.
                _currentParameterView = null;
            }
        }
        #endregion

        #region private_interface
        /// <summary>
        /// Create configuration hierarchy data, list containing data for treeview.
        /// </summary>
        /// <param name="configModel">The configuration model.</param>
        /// <returns>Programming node details</returns>
        private ConfigurationHierarchy CreateConfigurationHierarchy(ConfigurationModel configModel)
        {
            ConfigurationHierarchy configHierarchy = new ConfigurationHierarchy();
            List<ushort> availableAssetIDs = null;

            // Models created as BST ask the configuration client for asset ids without ADF info,
            // while every other mode passes the model's ADFInfo. A null or empty result makes
            // CheckAssetReference pass every node.
            if (configModel.CreationMode == ModelCreationMode.CreateBST)
            {
                availableAssetIDs = configModel.ConfigurationClient.GetAvaliableAssetIDs();
            }
            else
            {
                availableAssetIDs = configModel.ConfigurationClient.GetAvaliableAssetIDs(configModel.ADFInfo);
            }

            // The level-1 node is the single head of the tree. It is always included, with no
            // asset or permission check, and always gets a sub-node collection, empty when nothing
            // below it passes.
            ConfigurationLevel1Node configLevel1Node = configModel.GetUIModel().GetConfigurationNode();
            ConfigData configHead = new ConfigData();
            configHead.NodeDisplayName = configLevel1Node.DisplayName;
            configHead.NodeID = configLevel1Node.ConfigNodeID;
            List<ConfigData> nodeData = new List<ConfigData>();
            if (configLevel1Node.HasSubNodes)
            {
                foreach (ConfigurationLevel2Node configLevel2Node in configLevel1Node.ConfigLevel2NodeCollection)
                {
                    // A level-2 node is kept only when its asset is available and its Permission
                    // is not above the current login level. A rejected node drops its whole
                    // subtree, because the inner loops run only for kept nodes.
                    if (CheckAssetReference(configLevel2Node.ConfigNode.AssetReference, availableAssetIDs) &&
                        configLevel2Node.ConfigNode.Permission <= GlobalConstants.CURRENT_USER_LOGIN_LEVEL)
                    {
                        ConfigData l2Data = new ConfigData();
                        l2Data.NodeDisplayName = configLevel2Node.DisplayName;
                        l2Data.NodeID = configLevel2Node.ConfigNodeID;

                        // This stays null when the node has no sub nodes, so SubConfigData is then
                        // left unset. A node whose sub nodes all fail the filter gets an empty
                        // collection instead.
                        List<ConfigData> l3NodeData = null;
                        if (configLevel2Node.HasSubNodes)
                        {
                            l3NodeData = new List<ConfigData>();
                            foreach (ConfigurationLevel3Node configLevel3Node in configLevel2Node.ConfigLevel3NodeCollection)
                            {
                                if (CheckAssetReference(configLevel3Node.ConfigNode.AssetReference, availableAssetIDs) &&
                                    configLevel3Node.ConfigNode.Permission <= GlobalConstants.CURRENT_USER_LOGIN_LEVEL)
                                {
                                    ConfigData l3Data = new ConfigData();
                                    l3Data.NodeDisplayName = configLevel3Node.DisplayName;
                                    l3Data.NodeID = configLevel3Node.ConfigNodeID;

                                    List<ConfigData> l4NodeData = null;
                                    if (configLevel3Node.HasSubNodes)
                                    {
                                        l4NodeData = new List<ConfigData>();
                                        // Level 4 is the deepest level read, so anything below a
                                        // level-4 node does not appear in the tree.
                                        foreach (ConfigurationLevel4Node configLevel4Node in configLevel3Node.ConfigLevel4NodeCollection)
                                        {
                                            if (CheckAssetReference(configLevel4Node.ConfigNode.AssetReference, availableAssetIDs) &&
                                                configLevel4Node.ConfigNode.Permission <= GlobalConstants.CURRENT_USER_LOGIN_LEVEL)
                                            {
                                                ConfigData l4Data = new ConfigData();
                                                l4Data.NodeDisplayName = configLevel4Node.DisplayName;
                                                l4Data.NodeID = configLevel4Node.ConfigNodeID;

                                                l4NodeData.Add(l4Data);
                                            }
                                        }
                                    }

                                    if (l4NodeData != null)
                                    {
                                        l3Data.SubConfigData = new ReadOnlyCollection<ConfigData>(l4NodeData);
                                    }

                                    l3NodeData.Add(l3Data);
                                }
                            }
                        }

                        if (l3NodeData != null)
                        {
                            l2Data.SubConfigData = new ReadOnlyCollection<ConfigData>(l3NodeData);
                        }

                        nodeData.Add(l2Data);
                    }
                }
            }

            // The head always receives a collection, even an empty one, unlike the lower levels.
            configHead.SubConfigData = new ReadOnlyCollection<ConfigData>(nodeData);
            configHierarchy.ConfigHeadData = configHead;
            // Storing the model in the hierarchy lets SaveAsConfiguration and SendConfiguration
            // reach it from the tree the UI holds.
            configHierarchy.ConfigurationModel = configModel;

            // Extract the datalogger section related data
            configHierarchy.DataLoggerNodeDisplayName = configModel.GetUIModel().DataLoggersSectionHeader;
            List<DataLoggerSection> filteredDataLoggerSections = new List<DataLoggerSection>();
            // The UI model is asked for its data logger sections on each build; the header text
            // set above comes from the same UI model.
            IList<DataLoggerSection> dataLoggerSections = configModel.GetUIModel().GetDefinedDataLoggerSections();
            foreach (DataLoggerSection section in dataLoggerSections)
            {
                // Data logger sections are filtered by asset id only; no permission check applies
                // at this level.
                if (CheckAssetReference(section.AssetID, availableAssetIDs))
                {
                    filteredDataLoggerSections.Add(section);
                }
            }
            configHierarchy.DataLoggerSections = filteredDataLoggerSections.AsReadOnly();

            return configHierarchy;
        }

        /// <summary>
        /// Checks the asset reference.
        /// </summary>
        /// <param name="assetReference">The asset reference.</param>
        /// <param name="availableAssetIDs">The available asset i ds.</param>
        private bool CheckAssetReference(ushort assetReference, List<ushort> availableAssetIDs)
        {
            // Asset id 0 counts as no asset reference and always passes. Otherwise a missing or
            // empty available list passes everything, and a non-empty list passes only the ids it
            // contains: with {3, 7}, id 7 passes and id 5 does not.
            bool retVal = false;
            if ((assetReference == 0))
            {
                retVal = true;
            }
            else if (availableAssetIDs == null ||
                    (availableAssetIDs.Contains(assetReference)) ||
                    (availableAssetIDs.Count == 0))
            {
                retVal = true;
            }
            return retVal;
        }


        /// <summary>
        /// Opens the boot loader programming data.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        /// <returns>Configuration data</returns>
        public ConfigurationHierarchy OpenBootLoaderConfigurations(string rootNode)
        {
            lock (_syncRoot)
            {
                if (string.IsNullOrEmpty(rootNode))
                {
                    throw new System.ArgumentNullException("rootNode");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "IN: UIController -> OpenBootLoaderConfigurations(...)");
                    ConfigurationModel configModel = DataClientSingleton.Instance.GetBootLoaderConfigModel();
                    // Boot loader models share _onlineConfigurationModels with
                    // OpenOnlineConfigurations. The online control, datalog and clear methods
                    // therefore serve them too, and opening either kind under a name already
                    // stored there throws in Add.
                    _onlineConfigurationModels.Add(rootNode, configModel);

                    return CreateConfigurationHierarchy(configModel);
                }
                catch (UnknownActuatorTypeException G_Ex)
                {
                    LogWriter.Write(LogWriter.Level.Dbg, G_Ex.Message);
                    throw;
                }
                catch (ConfigProviderCreationFailedException)
                {
                    throw;
                }
                catch (ConfigHeaderCreationFailedException)
                {
                    throw;
                }
                catch (Exception G_Ex)
                {
                    LogWriter.Write(G_Ex);
                    // Failures are wrapped with the same OPEN_ONLINE_CONFIGS_FAILED text as the
                    // online open.
                    throw new Exception(Dorrero.Resources.CommonAppResources.OPEN_ONLINE_CONFIGS_FAILED, G_Ex);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: UIController -> OpenBootLoaderConfigurations(...)");
                }
            }
        }

        /// <summary>
        /// Gets the online Local or Remote BST details
        /// </summary>
        /// <returns>OnlineBSTDetails</returns>
        public OnlineBSTDetails GetOnlineBTSTDetails()
        {
            // Passes through to the configuration manager without the lock, logging or wrapping,
            // so exceptions reach the caller as thrown.
            OnlineBSTDetails bstDetails = ConfigurationManagerSingleton.Instance.GetOnlineBTSTDetails();
            return bstDetails;
        }

        ///<summary>
        /// Used to Populate Mission Data
        ///</summary>
        public void PopulateMission()
        {
            try
            {
                // Runs without _syncRoot. Both catch blocks send the caught exception on without
                // wrapping it, so callers see MissionDescriptionFileNotFoundException, or any
                // other failure, with its own type.
                ConfigurationManagerSingleton.Instance.PopulateDefinedMissions();
            }
            catch (MissionDescriptionFileNotFoundException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }

        }
        #endregion
    }
}
