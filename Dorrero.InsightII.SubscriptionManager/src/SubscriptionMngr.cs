/*
 * Polls a device connection on its own background thread: each cycle sends a heartbeat read and
 * then reads every dynamic index of the current parameter view, handing the bytes to each index
 * view. The constructor creates and starts the thread, but the thread blocks on a manual-reset
 * event until Start sets it, and Stop resets it so the loop pauses before its next cycle.
 * SetCurrentView, each poll cycle and Dispose take the same lock, so a view change or disposal
 * cannot land in the middle of a cycle. Heartbeat completions track whether the link is alive and
 * report its status to subscribers of OnConnectionStatusUpdated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.SubscriptionManager
{
    public class SubscriptionMngr : IDisposable
    {
        public event EventHandler<ConnectionStatusEventArgs> OnConnectionStatusUpdated;

        /// <summary>
        /// Uses a poll interval of 1000 ms when none is given.
        /// </summary>
        public SubscriptionMngr(): this(1000) { }
        /// <summary>
        /// Starts as true, so a first successful heartbeat raises no event; only a return from the
        /// disconnected state raises Connected.
        /// </summary>
        private bool _isConnectionAlive = true;
        /// <summary>
        /// Gates the poll loop: it starts unset, so the thread started in the constructor runs no
        /// cycle until Start sets it.
        /// </summary>
        private ManualResetEvent _manualResetEvent = new ManualResetEvent(false);        
        private readonly object _syncRoot = new object();

        /// <summary>
        /// The interval is the pause in milliseconds after each cycle, not a fixed period: with
        /// 1000 ms and a cycle that takes 200 ms, cycles begin about 1200 ms apart.
        /// </summary>
        public SubscriptionMngr(int pollInterval)
        {
            if (pollInterval <= 0)
            {
                throw new InvalidOperationException("Poll interval for subscription has to be greater than zero.");
            }
            else
            {
                this._pollInterval = pollInterval;
                _pollWorkerThread = new Thread(PollData);
                _pollWorkerThread.Name = "Sub_Mngr_Thread";
                _pollWorkerThread.Priority = ThreadPriority.Normal;
                // A background thread does not keep the process alive when all foreground threads
                // end.
                _pollWorkerThread.IsBackground = true;
                _pollWorkerThread.Start();
            }
        }

        public bool IsStopped()
        {
            // Blocks the caller for up to 100 ms; it returns true only if the gate stays unset for
            // that whole wait.
            return !_manualResetEvent.WaitOne(100, false);
        }

        /// <summary>
        /// Takes the poll lock, so the new view is used from the next cycle on and never replaces
        /// the view halfway through a cycle.
        /// </summary>
        public void SetCurrentView(IParameterDataView parameterDataView)
        {
            lock (_syncRoot)
            {
                if (parameterDataView == null)
                {
                    throw new ArgumentNullException("parameterDataView");
                }
                if (_isDisposed)
                {
                    throw new ObjectDisposedException("SubscriptionMngr");
                }
                if (_currentView != null)
                {
                    _currentView = parameterDataView;
                }
                else
                {
                    _currentView = parameterDataView;
                }
            }
        }

        public void Stop()
        {
            // A cycle already past its wait runs to the end and then sleeps; the loop blocks at
            // its next wait.
            _manualResetEvent.Reset();
        }

        public void Start()
        {
            // The cache is created here, before the event lets cycles run, so none can use the
            // cache before Start has run.
            _objectID_IndexID_Data = new Dictionary<UInt16, Dictionary<Byte, Byte[]>>();
            _manualResetEvent.Set();            
        }

        private void PollData()
        {
            // The flags are read outside the lock, so a Dispose that begins mid-cycle takes effect
            // only after the current cycle and its sleep.
            while (!_isDisposing && !_isDisposed)
            {
                _manualResetEvent.WaitOne();
                lock (_syncRoot)
                {
                    if (_currentView != null)
                    {
                        // Clearing at the start of every cycle means the cache only saves reads
                        // shared by several views within one cycle, and each cycle fetches fresh
                        // values.
                        _objectID_IndexID_Data.Clear();
                        //Heart Beat Command
                        CreateAndExecuteHeartBeatCommand();

                        // Each view is handled in its own try block, so a failed read on one view
                        // is logged and the rest of the loop still runs.
                        ReadOnlyCollection<IIndexDataView> indexDataviews = _currentView.GetDynamicIndexViews();
                        if (indexDataviews.Count > 0)
                        {
                            foreach (IIndexDataView indexDataview in indexDataviews)
                            {
                                CreateAndExecuteIndexCommand(indexDataview);
                            }
                        }
                    }
                    else
                    {
                        //Heart Beat Command
                        CreateAndExecuteHeartBeatCommand();
                    }
                }
                // Sleeping outside the lock lets SetCurrentView and Dispose acquire it between
                // cycles.
                Thread.Sleep(_pollInterval);
            }
        }

        /// <summary>
        /// Sends a read of the heartbeat index of the connection object; the link state is updated
        /// only in the completion handler. Errors are logged and swallowed so the poll loop keeps
        /// running.
        /// </summary>
        private void CreateAndExecuteHeartBeatCommand()
        {
           try
           {
               ReadIndex heartBeatCommand = new ReadIndex(GlobalConstants.BT_CONNECTION_OBJECT_ID, HEARTBEAT_INDEX_ID, HEARTBEAT_INDEX_LENGTH);
               heartBeatCommand.OnCmdCompleteEventHandler += new OnCmdComplete(HeartBeatCommand_OnCmdCompleteEventHandler);
               CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(heartBeatCommand);
           }
           catch (CommandCreationFailedException cre)
           {
               LogWriter.Write(Utilities.LogWriter.Level.Urgent, cre.Message);
               LogWriter.Write(cre);
           }
           catch (CommandFailedException fe)
           {
               LogWriter.Write(Utilities.LogWriter.Level.Urgent, fe.Message);
               LogWriter.Write(fe);
           }
            catch(Exception ex)
           {
               LogWriter.Write(ex);
           }
        }

        /// <summary>
        /// Gets the bytes for one index view, either from this cycle's cache or from a new
        /// ReadIndex command, and passes them to the view. For example, if two views both have
        /// object ID 5 and index ID 3, the first sends the command and caches the bytes; the second
        /// gets a fresh copy of the cached array without another read.
        /// </summary>
        private void CreateAndExecuteIndexCommand(IIndexDataView indexDataview)
        {
            try
            {
                Byte[] data;
                if (_objectID_IndexID_Data.ContainsKey(indexDataview.ObjectID) && _objectID_IndexID_Data[indexDataview.ObjectID].ContainsKey(indexDataview.ID))
                {
                    // Copies the cached bytes so this view gets its own array, separate from the
                    // one in the cache.
                    data = new Byte[_objectID_IndexID_Data[indexDataview.ObjectID][indexDataview.ID].Length];
                    Array.Copy(_objectID_IndexID_Data[indexDataview.ObjectID][indexDataview.ID], data, _objectID_IndexID_Data[indexDataview.ObjectID][indexDataview.ID].Length);
                }
                else
                {
                    // The object ID is converted to bytes for the command, and the index ID is
                    // passed as is.
                    ReadIndex readIndex = new ReadIndex(CustomBitConverter.GetBytes(indexDataview.ObjectID), indexDataview.ID, DEFAULT_INDEX_LENGTH);
                    readIndex.OnCmdCompleteEventHandler += new OnCmdComplete(ReadIndexCommand_OnCmdCompleteEventHandler);
                    CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(readIndex);
                    // IndexData is read as soon as ExecuteCommand returns, and the copy becomes
                    // both the cached entry and the array handed to the first view.
                    data = new Byte[readIndex.IndexData.Length];
                    Array.Copy(readIndex.IndexData, data, readIndex.IndexData.Length);
                    if (_objectID_IndexID_Data.ContainsKey(indexDataview.ObjectID))
                    {
                        if (_objectID_IndexID_Data[indexDataview.ObjectID].ContainsKey(indexDataview.ID))
                        {
                            _objectID_IndexID_Data[indexDataview.ObjectID][indexDataview.ID] = data;
                        }
                        else
                        {
                            _objectID_IndexID_Data[indexDataview.ObjectID].Add(indexDataview.ID, data);
                        }
                    }
                    else
                    {
                        _objectID_IndexID_Data.Add(indexDataview.ObjectID, new Dictionary<Byte, Byte[]>());
                        _objectID_IndexID_Data[indexDataview.ObjectID].Add(indexDataview.ID, data);
                    }
                }
                try
                {
                    // A value the view rejects with InvalidOperationException is logged at Info
                    // level only; other exceptions reach the outer handlers and are logged there.
                    indexDataview.SetValue(data);
                }
                catch (InvalidOperationException ie)
                {
                    LogWriter.Write(Utilities.LogWriter.Level.Info, ie.Message);
                }
            }
            catch (CommandCreationFailedException cre)
            {
                LogWriter.Write(Utilities.LogWriter.Level.Urgent, cre.Message);
                LogWriter.Write(cre);
            }
            catch (CommandFailedException fe)
            {
                LogWriter.Write(Utilities.LogWriter.Level.Urgent, fe.Message);
                LogWriter.Write(fe);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        #region Event Handlers

        /// <summary>
        /// Detaches itself when it runs, so the command object does not keep a reference to this
        /// manager; removing a newly built delegate works because delegate equality compares the
        /// target and the method.
        /// </summary>
        private void ReadIndexCommand_OnCmdCompleteEventHandler(object sender, CmdEventArgs e)
        {
            ((CommandBase)sender).OnCmdCompleteEventHandler -= new OnCmdComplete(ReadIndexCommand_OnCmdCompleteEventHandler);
            string logInfo = string.Format("Subscription Command Completed. Result:{0}, ErrorCode:{1}", e.Result.ToString(), e.ErrorCode.ToString());
            Dorrero.InsightII.Utilities.LogWriter.Write(Dorrero.InsightII.Utilities.LogWriter.Level.Debug, logInfo);
        }

        private void HeartBeatCommand_OnCmdCompleteEventHandler(object sender, CmdEventArgs e)
        {
            ((CommandBase)sender).OnCmdCompleteEventHandler -= new OnCmdComplete(HeartBeatCommand_OnCmdCompleteEventHandler);
            string logInfo = string.Format("Heartbeat Command Completed. Result:{0}, ErrorCode:{1}", e.Result.ToString(), e.ErrorCode.ToString());
            Dorrero.InsightII.Utilities.LogWriter.Write(Dorrero.InsightII.Utilities.LogWriter.Level.Debug, logInfo);
            // Only NoCommunication marks the link as down; success and any other result count as a
            // live link, because the device answered.
            if (e.Result == CmdResult.CommandSucceeded)
            {
                if (_isConnectionAlive == false)
                {
                    _isConnectionAlive = true;
                    if (OnConnectionStatusUpdated != null)
                    {
                        RaiseConnectionStatusUpdated(ConnectionStatus.Connected);
                    }
                }
            }
            else if (e.Result == CmdResult.NoCommunication)
            {
                // Disconnected is raised on every NoCommunication result while subscribers exist,
                // not only when the state changes, whereas Connected is raised only on a change
                // from down to up.
                _isConnectionAlive = false;
                if (OnConnectionStatusUpdated != null)
                {
                    RaiseConnectionStatusUpdated(ConnectionStatus.Disconnected);
                }
            }
            else
            {
                if (_isConnectionAlive == false)
                {
                    _isConnectionAlive = true;
                    if (OnConnectionStatusUpdated != null)
                    {
                        RaiseConnectionStatusUpdated(ConnectionStatus.Connected);
                    }
                }
            }                 
        }

        /// <summary>
        /// BeginInvoke takes one target, so each subscriber is started on its own. It returns at once
        /// and runs the subscriber on a thread-pool thread, so handlers run neither on the poll thread
        /// nor on the UI thread.
        /// </summary>
        private void RaiseConnectionStatusUpdated(ConnectionStatus status)
        {
            foreach (EventHandler<ConnectionStatusEventArgs> handler in OnConnectionStatusUpdated.GetInvocationList())
            {
                // Passing EndInvoke as the callback completes each asynchronous call once the
                // handler returns.
                handler.BeginInvoke(this, new ConnectionStatusEventArgs(status), handler.EndInvoke, null);
            }
        }

        #endregion Event Handlers

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2002:DoNotLockOnObjectsWithWeakIdentity")]
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected virtual void Dispose(bool isDispose)
        {
            // Holding the poll lock makes Dispose wait until any running cycle has ended before it
            // aborts the thread and closes the event.
            lock (_syncRoot)
            {
                if (isDispose)
                {
                    // free managed resources
                    this._isDisposing = true;
                    if (_pollWorkerThread.IsAlive)
                    {
                        _pollWorkerThread.Abort();
                    }
                    _manualResetEvent.Close();
                    this._isDisposed = true;
                }
            }
        }

        /// <summary>
        /// Runs Dispose(true) from the finalizer as well, so it also sets the flags, aborts the
        /// poll thread and closes the event.
        /// </summary>
        ~SubscriptionMngr()
        {
            Dispose();
        }
        #endregion IDisposable Members

        #region Fields
        private const Byte HEARTBEAT_INDEX_ID = 0;
        private const Byte HEARTBEAT_INDEX_LENGTH = 2;
        private const Byte DEFAULT_INDEX_LENGTH = 0;
        private Int32 _pollInterval;
        private Thread _pollWorkerThread;
        private Boolean _isDisposing, _isDisposed;
        private IParameterDataView _currentView;
        /// <summary>
        /// Keys are object ID, then index ID, then the bytes read. Start creates the map and each
        /// poll cycle empties it.
        /// </summary>
        private Dictionary<UInt16, Dictionary<Byte, Byte[]>> _objectID_IndexID_Data;
        #endregion Fields
    }
}
