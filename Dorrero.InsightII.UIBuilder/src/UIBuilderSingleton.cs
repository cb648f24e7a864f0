/*
 * Caches UI controls per root node: parameter views under node level and configuration node ID,
 * and data log viewers under data log section and data logger ID. Each public method runs inside
 * one shared lock, so lookup, creation and clearing never overlap between threads.
 * GetConfigControl hands back a cached view only while its login level still matches the current
 * one and otherwise rebuilds it. GetDataLogView creates viewers on the UI thread when a sync
 * invoker says that is required. ClearControlCache disposes and drops a root node's controls, and
 * GetDirtyConfigControls collects the views with unsaved edits.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.Interfaces;
using System.Windows.Forms;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.DataClient.Models.DataLoggers;
using Dorrero.InsightII.BaseDataLogControls;
using Dorrero.InsightII.EventLogControls;
using Dorrero.InsightII.DatalogControl.BlueToothLogViewerControl;
using Dorrero.InsightII.DatalogControl.GenericLogViewerControl;
using Dorrero.InsightII.DatalogControl.SettingsLogViewerControl;

namespace Dorrero.InsightII.UIBuilder
{
    public sealed class UIBuilderSingleton
    {
        /// <summary>
        /// Built by the static initializer; with the private constructor below, this is the only
        /// instance there can be.
        /// </summary>
        private static readonly UIBuilderSingleton _instance = new UIBuilderSingleton();
        /// <summary>
        /// The lock is re-entrant for the same thread, which lets ClearControlCache(string) call
        /// its overload that takes the lock again.
        /// </summary>
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Nesting is root node ID, then node level, then configuration node ID, then the view.
        /// </summary>
        private Dictionary<string, Dictionary<NodeLevel, Dictionary<string, IParameterDataView>>> _parameterViewCache =
            new Dictionary<string, Dictionary<NodeLevel, Dictionary<string, IParameterDataView>>>();
        /// <summary>
        /// Nesting is root node ID, then data log section ID, then data logger ID, then the
        /// control.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, Control>>> _dataLogControlCache =
            new Dictionary<string, Dictionary<string, Dictionary<string, Control>>>();
        #region Constructors/Destructors

        private UIBuilderSingleton() { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets singleton type.
        /// </summary>
        public static UIBuilderSingleton Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Gets or sets the current login level.
        /// </summary>
        public LoginLevel CurrLoginLevel
        {
            get; set;
        }

        #endregion Properties

        #region Public Methods      

        /// <summary>
        /// Method to return a DataView user control.
        /// </summary>
        /// <param name="rootNodeID">Parent node ID.</param>
        /// <param name="configurationModel">Configuration Model object.</param>
        /// <param name="nodeLevel">Configuration node level.</param>
        /// <param name="configNodeID">Configuration node ID.</param>
        /// <returns>IDataView user control.</returns>
        public IParameterDataView GetConfigControl(string rootNodeID,
            ConfigurationModel configurationModel, NodeLevel nodeLevel, string configNodeID)
        {
            lock (_syncRoot)
            {
                LogWriter.Write(LogWriter.Level.Verbose, "Enter : UIBuilder -> GetConfigControl");

                if (configurationModel == null)
                {
                    throw new ArgumentNullException("configurationModel", "Configuration model cannot be null.");
                }

                // An empty ID is rejected with ArgumentNullException as well. Both checks run
                // before the try block, so these exceptions reach the caller unwrapped.
                if (String.IsNullOrEmpty(configNodeID))
                {
                    throw new ArgumentNullException("configNodeID", "Configuration node id cannot be empty.");
                }

                // rootNodeID is not checked; a null one makes the dictionary lookup throw, and
                // that exception is wrapped by the catch below.
                try
                {
                    // Login levels are railroaded down cached controls, so that configurations can be read after
                    // an updated login level.
                    if (
                        _parameterViewCache.ContainsKey(rootNodeID)
                        && _parameterViewCache[rootNodeID].ContainsKey(nodeLevel)
                        && _parameterViewCache[rootNodeID][nodeLevel].ContainsKey(configNodeID))
                    {
                        // A cached view built under a different login level (the actuator's for an
                        // online view, the user's otherwise) is disposed and rebuilt, so the
                        // permissions it shows match the current level.
                        if (_parameterViewCache[rootNodeID][nodeLevel][configNodeID].CurrentViewLoginLevel
                            != (configurationModel.CreationMode == ModelCreationMode.Online
                                ? GlobalConstants.CURRENT_ACTUATOR_LOGIN_LEVEL : GlobalConstants.CURRENT_USER_LOGIN_LEVEL))
                        {
                            // The stale view is disposed before removal, so it releases its
                            // resources before being replaced. Control then falls through to build
                            // a new view, and the outer dictionaries still exist for the insert.
                            _parameterViewCache[rootNodeID][nodeLevel][configNodeID].Dispose();
                            _parameterViewCache[rootNodeID][nodeLevel].Remove(configNodeID);
                        }
                        else
                        {
                            // A cache hit returns here; the finally block still logs the exit.
                            return _parameterViewCache[rootNodeID][nodeLevel][configNodeID];
                        }
                    }

                    ParameterViewController instance = new ParameterViewController(
                        configurationModel, nodeLevel, configNodeID);
                    // The cache insert below is keyed by instance.ID, which equals rootNodeID
                    // because of this assignment.
                    instance.ID = rootNodeID;

                    if (!_parameterViewCache.ContainsKey(instance.ID))
                    {
                        _parameterViewCache[instance.ID] = new Dictionary<NodeLevel, Dictionary<string, IParameterDataView>>();
                    }
                    if (!_parameterViewCache[instance.ID].ContainsKey(nodeLevel))
                    {
                        _parameterViewCache[instance.ID][nodeLevel] = new Dictionary<string, IParameterDataView>();
                    }
                    // The indexer assignment adds or overwrites, so a rebuilt view takes the slot
                    // of the disposed one.
                    _parameterViewCache[instance.ID][nodeLevel][configNodeID] = instance;

                    return instance;
                }
                catch (Exception err)
                {
                    LogWriter.Write(err);
                    // Callers get a generic Exception whose InnerException holds the original
                    // failure.
                    throw new Exception("Error while retrieving configuration control.", err);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Verbose, "Exit : UIBuilder -> GetConfigControl");
                }
            }
        }

        /// <summary>
        /// Method to return the data log view of a data logger: an event, settings, Bluetooth or
        /// generic log viewer, chosen by the logger type and built once per root node, section and
        /// data logger.
        /// </summary>
        /// <param name="rootNodeID">Parent node ID.</param>
        /// <param name="dataLogSectionID">Data log section ID as defined in the UI model.</param>
        /// <param name="dataLoggerBaseModel">Data logger model, its field data provider set.</param>
        /// <param name="configurationModel">Configuration model holding the data logger.</param>
        /// <returns>The data log control.</returns>
        public Control GetDataLogView(string rootNodeID, string dataLogSectionID,
            DataLoggerBaseModel dataLoggerBaseModel, ConfigurationModel configurationModel)
        {
            lock (_syncRoot)
            {
                LogWriter.Write(LogWriter.Level.Verbose, "Enter : UIBuilder -> GetDataLogView");

                if (dataLoggerBaseModel == null)
                {
                    throw new ArgumentNullException("dataLoggerBaseModel", "Data logger model cannot be null.");
                }

                if (configurationModel == null)
                {
                    throw new ArgumentNullException("configurationModel", "Configuration model cannot be null.");
                }

                try
                {
                    // The logger ID is the innermost cache key. A null DataLogEntry fails here and
                    // is wrapped by the last catch.
                    string dataLoggerID = dataLoggerBaseModel.DataLogEntry.DataLoggerID;
                    // Unlike configuration views, a cached data log control is returned without
                    // any login-level check.
                    if (_dataLogControlCache.ContainsKey(rootNodeID)
                        && _dataLogControlCache[rootNodeID].ContainsKey(dataLogSectionID)
                        && _dataLogControlCache[rootNodeID][dataLogSectionID].ContainsKey(dataLoggerID))
                    {
                        return _dataLogControlCache[rootNodeID][dataLogSectionID][dataLoggerID];
                    }

                    // Controls must be created on the thread that owns the UI.
                    DataLogControl dataLogControl = null;
                    // Invoke blocks until the delegate has run on the UI thread, so the captured
                    // local is assigned before caching. If there is no invoker, or no marshalling
                    // is needed, the control is built on the calling thread.
                    if (UIBuilderConstants.SYNC_INVOKER != null && UIBuilderConstants.SYNC_INVOKER.InvokeRequired)
                        UIBuilderConstants.SYNC_INVOKER.Invoke(new MethodInvoker(() => { dataLogControl = CreateDataLogControl(dataLoggerBaseModel); }), null);
                    else
                        dataLogControl = CreateDataLogControl(dataLoggerBaseModel);

                    // The missing levels of the nested cache are created on first use for a root
                    // node or section.
                    if (!_dataLogControlCache.ContainsKey(rootNodeID))
                    {
                        _dataLogControlCache[rootNodeID] = new Dictionary<string, Dictionary<string, Control>>();
                    }
                    if (!_dataLogControlCache[rootNodeID].ContainsKey(dataLogSectionID))
                    {
                        _dataLogControlCache[rootNodeID][dataLogSectionID] = new Dictionary<string, Control>();
                    }
                    _dataLogControlCache[rootNodeID][dataLogSectionID][dataLoggerID] = dataLogControl;

                    return dataLogControl;
                }
                catch (DataLogProviderCreationFailedException)
                {
                    throw;
                }
                catch (DataLogPlotNotPossibleException)
                {
                    throw;
                }
                catch (Exception err)
                {
                    LogWriter.Write(err);
                    throw new Exception("Error while retrieving data log control.", err);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Verbose, "Exit : UIBuilder -> GetDataLogView");
                }
            }
        }

        /// <summary>
        /// Method to return the cached views of a root node that hold unsaved edits, so that the
        /// edits left on several pages of one configuration are saved together.
        /// </summary>
        /// <param name="rootNodeName">Root node name.</param>
        /// <returns>The dirty views; empty when there are none.</returns>
        public List<IParameterDataView> GetDirtyConfigControls(string rootNodeName)
        {
            lock (_syncRoot)
            {
                List<IParameterDataView> dirtyViews = new List<IParameterDataView>();
                // An unknown root node yields an empty list rather than null.
                if (_parameterViewCache.ContainsKey(rootNodeName))
                {
                    foreach (Dictionary<string, IParameterDataView> levelViews in _parameterViewCache[rootNodeName].Values)
                    {
                        // Views from every node level under the root are checked, so the result
                        // spans all pages of the configuration.
                        dirtyViews.AddRange(levelViews.Values.Where(view => view.IsViewDirty()));
                    }
                }
                return dirtyViews;
            }
        }

        /// <summary>
        /// Clears both caches for the root node, because eraseDataLogsOnly is passed as false.
        /// </summary>
        public void ClearControlCache(string rootNodeName)
        {
            lock (_syncRoot)
            {
                ClearControlCache(rootNodeName, false);
            }
        }

        /// <summary>
        /// Method to clear the control cache related to the current root node.
        /// </summary>
        public void ClearControlCache(string rootNodeName, bool eraseDataLogsOnly)
        {
            lock (_syncRoot)
            {
                // Thrown outside the try block, so it is not wrapped or logged by the catch.
                if (String.IsNullOrEmpty(rootNodeName))
                {
                    throw new ArgumentNullException("rootNodeName");
                }

                try
                {
                    LogWriter.Write(LogWriter.Level.Verbose, "Enter : UIBuilder -> ClearControlCache(..)");

                    // When eraseDataLogsOnly is true, the parameter views and their unsaved edits
                    // stay cached and only the data log controls are cleared.
                    if (!eraseDataLogsOnly)
                    {
                        if (_parameterViewCache.ContainsKey(rootNodeName))
                        {
                            Dictionary<NodeLevel, Dictionary<string, IParameterDataView>> nodeLevelControls = _parameterViewCache[rootNodeName];
                            foreach (KeyValuePair<NodeLevel, Dictionary<string, IParameterDataView>> nodeLevelControl in nodeLevelControls)
                            {
                                foreach (KeyValuePair<string, IParameterDataView> paramControl in nodeLevelControl.Value)
                                {
                                    // Each view is disposed before the root entry is dropped, so
                                    // no removed view is left undisposed.
                                    paramControl.Value.Dispose();
                                }
                            }
                        }
                        // Remove on a root node that is not cached just returns false, so clearing
                        // an unknown root is harmless.
                        _parameterViewCache.Remove(rootNodeName);
                    }

                    if (_dataLogControlCache.ContainsKey(rootNodeName))
                    {
                        Dictionary<string, Dictionary<string, Control>> sectionLevelControls = _dataLogControlCache[rootNodeName];
                        foreach(KeyValuePair<string, Dictionary<string, Control>> sectionLevelControl in sectionLevelControls)
                        {
                            foreach(KeyValuePair<string, Control> dataLogControl in sectionLevelControl.Value)
                            {
                                // Disposing here matters because a later GetDataLogView for this
                                // root builds new controls instead of reusing these.
                                dataLogControl.Value.Dispose();
                            }
                        }
                    }
                    _dataLogControlCache.Remove(rootNodeName);
                }
                catch (Exception err)
                {
                    LogWriter.Write(err);
                    throw new Exception("Error while clearing control cache.", err);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Verbose, "Exit : UIBuilder -> ClearControlCache(..)");
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Creates the viewer for the logger type and builds its view.
        /// </summary>
        private static DataLogControl CreateDataLogControl(DataLoggerBaseModel dataLoggerBaseModel)
        {
            DataLogControl dataLogControl;
            // The cast in each case must match the model's runtime type; a mismatch throws
            // InvalidCastException, which GetDataLogView wraps.
            switch (dataLoggerBaseModel.DataLogEntry.LogType)
            {
                case DataLoggerType.Event:
                    dataLogControl = new EventLogHost((EventDataLoggerBaseModel)dataLoggerBaseModel);
                    break;
                case DataLoggerType.Settings:
                    dataLogControl = new SettingsLogViewerControl((SettingsDataLoggerBaseModel)dataLoggerBaseModel);
                    break;
                case DataLoggerType.Bluetooth:
                    dataLogControl = new BlueToothLogViewerControl((BluetoothDataLoggerBaseModel)dataLoggerBaseModel);
                    break;
                case DataLoggerType.Generic:
                    dataLogControl = new GenericLogViewerControl((GenericDataLoggerBaseModel)dataLoggerBaseModel);
                    break;
                default:
                    // Any log type without a case ends here, so no control is returned for it.
                    throw new NotSupportedException(string.Format("No data log view exists for data logger type {0}.",
                        dataLoggerBaseModel.DataLogEntry.LogType));
            }

            // The view is constructed before the control is returned and cached, so a cache hit
            // always yields a built view.
            dataLogControl.ConstructView();
            return dataLogControl;
        }

        #endregion Private Methods
    }
}
