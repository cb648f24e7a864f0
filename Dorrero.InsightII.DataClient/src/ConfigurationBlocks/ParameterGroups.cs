using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using Dorrero.InsightII.DataClient.ParamDefinition;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.DataClient.ConfigurationBlocks
{
    /// <summary>
    /// Holds all the parameter groups together.
    /// </summary>
    [Serializable]
    public class ParameterGroups : IEnumerable<ParameterGroup>, IDeserializationCallback
    {
        /// <summary>
        /// The group list is read-only once built; GetDynamicIndexes and GetParameter iterate it
        /// and throw if it is null, as it is after the parameterless constructor until
        /// ParameterGroupCollection is set.
        /// </summary>
        private ReadOnlyCollection<ParameterGroup> _parameterGroups;
        private ActionButtonGroup _actionButtonGroup;
        private ReadOnlyCollection<ParamEditorRelation> _paramEditorRelations;
        private List<ActuatorIndex> _dynamicIndexList;

        /// <summary>
        /// Not serialized: this map is rebuilt in OnDeserialization, and it is filled there and in
        /// the group-list constructor, so an instance from the parameterless constructor finds no
        /// group by ID.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, ParameterGroup> _parameterGroupIDMap = new Dictionary<string, ParameterGroup>();

        /// <summary>
        /// Lookup cache for GetParameter, cleared on deserialization; it keeps only hits, so a
        /// missing ID searches every group again on each call.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, Parameter> _parameterQueryCache = new Dictionary<string, Parameter>();

        private readonly object _syncRoot = new object();

        internal ParameterGroups()
        {
            
        }

        /// <summary>
        /// The incoming collections are copied, so later changes to the caller's collections are
        /// not seen here. A null relations or button argument leaves the field null.
        /// </summary>
        internal ParameterGroups(ICollection<ParameterGroup> parameterGroups, ICollection<ParamEditorRelation> paramEditorRelations,ActionButtonGroup actionButtonGroup)
        {
            _parameterGroups = new ReadOnlyCollection<ParameterGroup>(new List<ParameterGroup>(parameterGroups));

            foreach (var paramGroup in _parameterGroups)
            {
                _parameterGroupIDMap[paramGroup.ParameterGroupID] = paramGroup;
            }

            if (paramEditorRelations != null)
            {
                _paramEditorRelations = new ReadOnlyCollection<ParamEditorRelation>(new List<ParamEditorRelation>(paramEditorRelations));
            }

            if (actionButtonGroup != null)
            {
                _actionButtonGroup = actionButtonGroup;
            }
        }

       /// <summary>
       /// For a given ParameterGroupID querry ParameterGroup objects and return a match ParameterGroup object if contained otherwise returns null.
       /// </summary>
       /// <param name="paramGroupID"></param>
       /// <returns></returns>
        public ParameterGroup this[string paramGroupID]
        {
            // Returns null when the ID is not in the map; a null ID makes TryGetValue throw
            // ArgumentNullException.
            get
            {
                LogWriter.Write(LogWriter.Level.Debug, "Enter ParameterGroups[parameter id].");
                ParameterGroup paramGroup = null;
                _parameterGroupIDMap.TryGetValue(paramGroupID, out paramGroup);
                LogWriter.Write(LogWriter.Level.Debug, "Exit ParameterGroups[parameter id].");
                return paramGroup;
            }
        }

        /// <summary>
        /// Gets a flag indicating whether relations are present or not.
        /// </summary>
        public bool AreRelationsPresent
        {
            get
            {
                return _paramEditorRelations != null && _paramEditorRelations.Count != 0;
            }
        }

        /// <summary>
        /// Gets or sets the enumeration of parameter editor relations.
        /// </summary>
        public ReadOnlyCollection<ParamEditorRelation> ParameterEditorRelations
        {
            get
            {
                // Never returns null; when no relations were given, an empty read-only list is
                // created on each call.
                return _paramEditorRelations??(new List<ParamEditorRelation>().AsReadOnly());
            }
            internal set
            {
                _paramEditorRelations = value;
            }
        }

        /// <summary>
        /// Gets or sets the object associated with the actuator action buttons.
        /// </summary>
        public ActionButtonGroup ActionButtonGroupObj
        {
            get
            {
                return _actionButtonGroup;
            }
            internal set
            {
                _actionButtonGroup = value;
            }
        }

        /// <summary>
        /// Gets or sets the parameter group collection.
        /// </summary>
        public ReadOnlyCollection<ParameterGroup> ParameterGroupCollection 
        {
            get
            {
                return _parameterGroups;
            }
            internal set
            {
                _parameterGroups = value;
                
            }
        }

        /// <summary>
        /// Gets a readonly collection of actuator indexes used as parameter references that are referred to as dynamic in the actuator index database.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<ActuatorIndex> GetDynamicIndexes()
        {
            // Built once on first call and then reused, so parameters added later through
            // ParameterGroupCollection are not picked up.
            if (_dynamicIndexList == null)
            {
                _dynamicIndexList = new List<ActuatorIndex>();

                foreach (var paramGroup in _parameterGroups)
                {
                    foreach (var parameter in paramGroup)
                    {

                        // Each parameter's IndexReference must be non-null. Duplicates are kept
                        // when several parameters refer to the same index.
                        if (parameter.IndexReference.IsDynamic)
                        {
                            _dynamicIndexList.Add(parameter.IndexReference);
                        }
                    }
                }
            }

            return _dynamicIndexList.AsReadOnly();
        }

        /// <summary>
        /// Get a specific parameter object in the collection.
        /// </summary>
        /// <param name="parameterID">Unique identifier of the paramter.</param>
        /// <returns></returns>
        public Parameter GetParameter(string parameterID)
        {
            LogWriter.Write(LogWriter.Level.Debug, "Entering function 'GetParameter'.");

            Parameter param = null;

            // With duplicate parameter IDs, the first match in group order is cached and returned
            // from then on.
            if(_parameterQueryCache.ContainsKey(parameterID))
            {
                param = _parameterQueryCache[parameterID];
            }
            else
            {
                foreach (var paramGrp in _parameterGroups)
                {
                    foreach (var parameter in paramGrp)
                    {
                        if (parameter.ParameterID == parameterID)
                        {
                            // Returns straight out of both loops, so the exit log line below is
                            // written only on a cache hit or a miss.
                            return _parameterQueryCache[parameterID] = parameter;
                        }
                    }
                }
            }

            LogWriter.Write(LogWriter.Level.Debug, "Exit function 'GetParameter'.");
            return param;
        }

        #region IEnumerable<ParameterGroup> Members

        /// <summary>
        /// Get enumerator to the collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<ParameterGroup> GetEnumerator()
        {
            // The lock covers only the creation of the enumerator; iterating it later happens
            // outside the lock.
            lock (_syncRoot)
            {
                return _parameterGroups.GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (_syncRoot)
            {
                return _parameterGroups.GetEnumerator();
            }
        }

        #endregion

        #region IDeserializationCallback Members

        /// <summary>
        /// Both dictionaries are NonSerialized and arrive as null, so they must be recreated before
        /// use. A repeated group ID keeps the last group.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            _parameterGroupIDMap = new Dictionary<string, ParameterGroup>();
            _parameterQueryCache = new Dictionary<string, Parameter>();

            foreach (var paramGroup in _parameterGroups)
            {
                _parameterGroupIDMap[paramGroup.ParameterGroupID] = paramGroup;
            }
        }

        #endregion
    }
}
