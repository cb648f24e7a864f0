using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer
{
    /// <summary>
    /// Represents a collecion of <see cref="MiscAndMaintenanceParameterGroup"/>
    /// </summary>
    [Serializable]
    public class MiscAndMaintenanceParameterGroups : IEnumerable<MiscAndMaintenanceParameterGroup>, IDeserializationCallback
    {
        #region Instance Fields

        private readonly object _syncRoot = new object();

        /// <summary>
        /// Only this collection is serialized. The two dictionaries below are NonSerialized, and
        /// their initializers do not run on deserialization, so OnDeserialization rebuilds the ID map.
        /// </summary>
        private ReadOnlyCollection<MiscAndMaintenanceParameterGroup> _miscAndMaintenanceParameterGroups;
        [NonSerialized]
        private Dictionary<string, MiscAndMaintenanceParameterGroup> _miscAndMaintenanceParameterGroupIDMap = new Dictionary<string, MiscAndMaintenanceParameterGroup>();

        [NonSerialized]
        private Dictionary<string, MiscAndMaintenanceParameter> _miscAndMaintenanceParameterQueryCache = new Dictionary<string, MiscAndMaintenanceParameter>();

        #endregion Instance Fields

        #region Constructor

        /// <summary>
        /// Leaves MiscAndMaintenanceParameterGroupCollection null until it is assigned.
        /// </summary>
        internal MiscAndMaintenanceParameterGroups() { }

        internal MiscAndMaintenanceParameterGroups(ICollection<MiscAndMaintenanceParameterGroup> miscAndMaintenanceParameterGroups)
        {
            // Copies into a new list, so later changes to the source collection do not show in the
            // read-only view. The setter fills the ID map.
            MiscAndMaintenanceParameterGroupCollection = new ReadOnlyCollection<MiscAndMaintenanceParameterGroup>(new List<MiscAndMaintenanceParameterGroup>(miscAndMaintenanceParameterGroups));
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the <see cref="MiscAndMaintenanceParameterGroup"/> for the given
        /// parameter group id. Returns null if parameter could not be found.
        /// </summary>
        /// <param name="paramGroupID">Represents the parameter group id as defined in the ADF under 'MiscAndMaintenance' block.</param>
        /// <returns>Returns the <see cref="MiscAndMaintenanceParameterGroup"/> for the given
        /// parameter id.
        /// </returns>
        public MiscAndMaintenanceParameterGroup this[string paramGroupID]
        {
            get
            {
                LogWriter.Write(LogWriter.Level.Information, "Enter ParameterGroups[parameter id].");
                MiscAndMaintenanceParameterGroup paramGroup = null;
                // Looks up the ID map, not the groups collection, and returns null when the ID is
                // absent. A null paramGroupID throws ArgumentNullException from Dictionary.
                _miscAndMaintenanceParameterGroupIDMap.TryGetValue(paramGroupID, out paramGroup);
                LogWriter.Write(LogWriter.Level.Information, "Exit ParameterGroups[parameter id].");

                return paramGroup;
            }
        }

        /// <summary>
        /// Gets or internally sets the collection of <see cref="MiscAndMaintenanceParameterGroup"/>.
        /// </summary>
        public ReadOnlyCollection<MiscAndMaintenanceParameterGroup> MiscAndMaintenanceParameterGroupCollection
        {
            get
            {
                return _miscAndMaintenanceParameterGroups;
            }
            internal set
            {
                _miscAndMaintenanceParameterGroups = value;
                foreach (var paramGroup in _miscAndMaintenanceParameterGroups)
                {
                    _miscAndMaintenanceParameterGroupIDMap[paramGroup.ParameterGroupID] = paramGroup;
                }
            }
        }

        #endregion Properties

        #region IEnumerable<MiscAndMaintenanceParameterGroup> Members

        public IEnumerator<MiscAndMaintenanceParameterGroup> GetEnumerator()
        {
            // The lock covers only creating the enumerator. Iteration itself runs outside it.
            lock (_syncRoot)
            {
                return _miscAndMaintenanceParameterGroups.GetEnumerator();
            }
        }

        #endregion IEnumerable<MiscAndMaintenanceParameterGroup> Members

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (_syncRoot)
            {
                return _miscAndMaintenanceParameterGroups.GetEnumerator();
            }
        }

        #endregion IEnumerable Members

        #region IDeserializationCallback Members

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            _miscAndMaintenanceParameterGroupIDMap = new Dictionary<string, MiscAndMaintenanceParameterGroup>();
            MiscAndMaintenanceParameterGroupCollection = _miscAndMaintenanceParameterGroups;
        }

        #endregion
    }
}
