/*
 * Holds a fixed list of Parameter objects for one named group that carries a login level, and
 * finds them by ParameterID through a dictionary built from that list. The dictionary is not
 * serialized. It is rebuilt in OnDeserialization, which the full constructor also calls, so both
 * construction paths end with the same lookup state. Enumeration and ParameterCollection both hand
 * out the same underlying list.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using System.Runtime.Serialization;
#endregion

namespace Dorrero.InsightII.DataClient.ConfigurationBlocks
{
    [Serializable]
    public class ParameterGroup : IEnumerable<Parameter>, IDeserializationCallback
    {
        #region members

        /// <summary>
        /// Source of truth for the group; the ID map below is derived from it and has to be rebuilt
        /// whenever this list is replaced.
        /// </summary>
        private ReadOnlyCollection<Parameter> _parameterList;
        [NonSerialized]
        private Dictionary<string, Parameter> _parameterIDMap = new Dictionary<string, Parameter>();
        private readonly object _syncRoot = new object();

        #endregion

        #region constructors

        internal ParameterGroup()
        {
        }

        internal ParameterGroup(string parameterGroupID, string paramGroupName, LoginLevel loginLevel, 
            ICollection<Parameter> paramCollection)
        {
            ParameterGroupID = parameterGroupID;
            DisplayName = paramGroupName;
            Permission = loginLevel;
            // The caller's collection is copied into a new List, so later changes to it do not
            // reach this group; the lookup map is then built by calling the deserialization
            // callback directly.
            _parameterList = new ReadOnlyCollection<Parameter>(new List<Parameter>(paramCollection));
            ((IDeserializationCallback)this).OnDeserialization(null);
        }

        #endregion constructors
        #region properties

        /// <summary>
        /// Gets the parameter from this parameter group corresponding to the specified ID.
        /// Returned value is null if no parameter is found.
        /// </summary>
        public Parameter this[string parameterID]
        {
            get { 
                    LogWriter.Write(LogWriter.Level.Debug, "Enter ParameterGroup[parameter id].");
                    Parameter toRet = null;
                    // A missing ID leaves toRet null; a null parameterID makes
                    // Dictionary.TryGetValue throw ArgumentNullException.
                    _parameterIDMap.TryGetValue(parameterID, out toRet);
                    LogWriter.Write(LogWriter.Level.Debug, "Exit ParameterGroup[parameter id].");
                    return toRet;
                }
        }

        public string ParameterGroupID
        {
            get;
            internal set;
        }

        public string DisplayName
        {
            get;
            internal set;
        }

        public LoginLevel Permission
        {
            get;
            internal set;
        }

        public ReadOnlyCollection<Parameter> ParameterCollection
        {
            get
            {
                // The lock only guards reading the reference; callers go through the collection
                // after the lock is released.
                lock (_syncRoot)
                {
                    return _parameterList;
                }
            }
        }

        #endregion properties
        
        #region IEnumerable<Parameter> Members

        public IEnumerator<Parameter> GetEnumerator()
        {
            lock (_syncRoot)
            {
                // Only getting the enumerator is locked; the iteration itself runs outside the
                // lock.
                return _parameterList.GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (_syncRoot)
            {
                return _parameterList.GetEnumerator();
            }
        }

        #endregion

        #region IDeserializationCallback Members

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // Needs _parameterList to be set already; a fresh map is built, so entries from
            // earlier runs never linger.
            _parameterIDMap = new Dictionary<string, Parameter>();
            foreach (var parameter in _parameterList)
            {
                _parameterIDMap[parameter.ParameterID] = parameter;
            }
        }

        #endregion
    }
}
