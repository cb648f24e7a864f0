using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections;

using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer
{
    /// <summary>
    /// Named group of misc and maintenance parameters, enumerated in the order given to the
    /// constructor. Permission is not set by either constructor and keeps its default.
    /// </summary>
    [Serializable]
    public class MiscAndMaintenanceParameterGroup : IEnumerable<MiscAndMaintenanceParameter>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MiscAndMaintenanceParameterGroup" /> class.
        /// </summary>
        internal MiscAndMaintenanceParameterGroup()
        {
        }

        internal MiscAndMaintenanceParameterGroup(string parameterGroupID, 
            string paramGroupName, 
            ICollection<MiscAndMaintenanceParameter> paramCollection)
        {
            ParameterGroupID = parameterGroupID;
            DisplayName = paramGroupName;
            // Copied into a new list before wrapping, so later changes to the caller's collection
            // do not show. A null collection throws.
            _parameterList = new ReadOnlyCollection<MiscAndMaintenanceParameter>
                                     (new List<MiscAndMaintenanceParameter>(paramCollection));
        }
        #endregion

        #region Class declarations

        /// <summary>
        /// This field holds the collection of Misc And Maintenance parameters.
        /// </summary>
        ReadOnlyCollection<MiscAndMaintenanceParameter> _parameterList;

        /// <summary>
        /// Temp map to quickly refference the 
        /// Misc And Maintenance parameter using the ID
        /// </summary>
        [NonSerialized]
        private Dictionary<string, MiscAndMaintenanceParameter> _parameterIDMap = new Dictionary<string, MiscAndMaintenanceParameter>();

        /// <summary>
        /// Lock object used when reading the parameter list.
        /// </summary>
        private readonly Object _syncRoot = new Object();
    
        #endregion

        #region Public service methods

        /// <summary>
        /// Gets the <see cref="MiscAndMaintenanceParameter" /> with the specified parameter ID.
        /// </summary>
        public MiscAndMaintenanceParameter this[string parameterID]
        {
            get
            {
                LogWriter.Write(LogWriter.Level.Tracking, "Enter ParameterGroup[parameter id].");
                MiscAndMaintenanceParameter param = null;
                // Returns null for an unknown ID. A null ID throws ArgumentNullException.
                _parameterIDMap.TryGetValue(parameterID, out param);
                LogWriter.Write(LogWriter.Level.Tracking, "Exit ParameterGroup[parameter id].");
                return param;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the Unique Identifier of the Parameter group.
        /// </summary>
        /// <value>The parameter group ID.</value>
        public string ParameterGroupID { get; internal set; }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>The name of the display.</value>
        public string DisplayName { get; internal set; }
        
        /// <summary>
        /// Gets the permission.
        /// </summary>
        /// <value>The permission.</value>
        public LoginLevel Permission { get; internal set; }
   
        /// <summary>
        /// Gets the parameter collection.
        /// </summary>
        /// <value>The parameter collection.</value>
        public ReadOnlyCollection<MiscAndMaintenanceParameter> ParameterCollection
        {
            get
            {
                lock (_syncRoot)
                {
                    return _parameterList;
                }
            }
        }
        #endregion

        #region IEnumerable members
        public IEnumerator<MiscAndMaintenanceParameter> GetEnumerator()
        {
            // The lock covers only fetching the enumerator, and iteration runs after it is
            // released. The list is read-only, so it cannot change during iteration.
            lock (_syncRoot)
            {
                return _parameterList.GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (_syncRoot)
            {
                return _parameterList.GetEnumerator();
            }
        }
        #endregion
    }
}
