using System;
using System.Linq;
using System.Collections.Generic;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer
{
    /// <summary>
    /// A collection of event references that are 
    /// related to each other. For example an alarm
    /// event type may also include the time when 
    /// the alarm was changed.
    /// </summary>
    [Serializable()]
    public class EventParameterGroup : IEnumerable<EventReference>
    {
        /// <summary>
        /// This initial list is always replaced in the constructor.
        /// </summary>
        private List<EventReference> _eventReferences = new List<EventReference>();

        /// <summary>
        /// The caller's collection is copied, so later changes to it do not affect this group. A
        /// null collection throws.
        /// </summary>
        internal EventParameterGroup(string id, string displayName, ICollection<EventReference> eventReferences, int viewID)
        {
            this.ID = id;
            this.DisplayName = displayName;
            ViewID = viewID;
            this._eventReferences = new List<EventReference>(eventReferences);
        }

        /// <summary>
        /// An internal viewID to distinguish from similar event groups.
        /// </summary>
        public int ViewID
        {
            get;
            internal set;
        }

        /// <summary>
        /// A unique id.
        /// </summary>
        public string ID
        {
            get;
            internal set;
        }

        /// <summary>
        /// A name for this group.
        /// </summary>
        public string DisplayName
        {
            get;
            internal set;
        }

        /// <summary>
        /// The returned read-only wrapper is a view over the internal list, not a snapshot of it.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<EventReference> GetEventReferences()
        {
            return _eventReferences.AsReadOnly();
        }

        #region IEnumerable<EventReference> Members

        public IEnumerator<EventReference> GetEnumerator()
        {
            // The lock only covers creating the enumerator, not iterating it.
            lock (this)
            {
                return _eventReferences.GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (this)
            {
                return _eventReferences.GetEnumerator();
            }
        }

        #endregion
    }
}
