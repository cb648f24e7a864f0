/*
 * Holds an event data logger's definition: the event parameter groups it enumerates, its digital
 * and analog events, the settings for an incorrect-timestamp marker given by a bit index and a
 * field ID, and the available digital field reference IDs. Every value comes in once through the
 * internal constructor and is exposed afterwards only through getters. Enumerating the model
 * yields the parameter groups in the order they were passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers
{
    [Serializable]
    public class EventDataLoggerBaseModel : DataLoggerBaseModel, IEnumerable<EventParameterGroup>, IEnumerable
    {
        #region Member Variables

        private List<EventParameterGroup> _eventParameterGroups = new List<EventParameterGroup>();
        private List<DigitalEvent> _digitalEvents = new List<DigitalEvent>();
        private List<AnalogEvent> _analogEvents = new List<AnalogEvent>();

        readonly object _syncRoot = new object();

        private bool _isIncorrectTimestampBitIndexSpecified;
        private bool _isIncorrectTimestampFieldIDSpecified;
        private UInt16[] _availableDigitalFieldRefIDs;
        /// <summary>
        /// Both start at -1, but the constructor assigns them from its arguments, so -1 remains
        /// only when the caller passes it.
        /// </summary>
        private short _incorrectTimestampBitIndex = -1;
        private short _incorrectTimestampFieldID = -1;

        #endregion Member Variables

        #region Constructors

        internal EventDataLoggerBaseModel(
            DataLoggerEntry dataLoggerEntry,
            ICollection<EventParameterGroup> eventParameterGroups,
            ICollection<DigitalEvent> digitalEvents,
            ICollection<AnalogEvent> analogEvents,
            bool isIncorrectTimeStampBitIndexSpecified,
            short incorrectTimeStampBitIndex,
            bool isIncorrectTimeStampFieldIDSpecified,
            UInt16 incorrectTimeStampFieldID,
            UInt16[] availableDigitalFieldRefIDs)
            : base(dataLoggerEntry)
        {
            // Copying into new lists means later changes to the caller's collections do not show
            // up here, though the items themselves are shared. A null collection makes the List
            // constructor throw ArgumentNullException.
            _eventParameterGroups = new List<EventParameterGroup>(eventParameterGroups);
            _digitalEvents = new List<DigitalEvent>(digitalEvents);
            _analogEvents = new List<AnalogEvent>(analogEvents);
            _incorrectTimestampBitIndex = incorrectTimeStampBitIndex;
            _isIncorrectTimestampBitIndexSpecified = isIncorrectTimeStampBitIndexSpecified;
            _isIncorrectTimestampFieldIDSpecified = isIncorrectTimeStampFieldIDSpecified;
            // The unsigned field ID is narrowed to short, so in the default unchecked context
            // values above 32767 wrap: 40000 is stored as -25536.
            _incorrectTimestampFieldID = (short)incorrectTimeStampFieldID;
            // The array is stored as the same instance, not copied, and
            // AvailableDigitalFieldRefIDs hands out that same instance.
            _availableDigitalFieldRefIDs = availableDigitalFieldRefIDs;
        }

        #endregion Constructors
        
        #region Public

        /// <summary>
        /// Gets a collection of digital events available in this data logger.
        /// </summary>
        public ReadOnlyCollection<DigitalEvent> DefinedDigitalEvents
        {
            // AsReadOnly wraps the live list instead of copying it, so callers cannot add or
            // remove events but see the same event objects.
            get { return _digitalEvents.AsReadOnly(); }
        }

        /// <summary>
        /// Gets a collection of analog events available in this data logger.
        /// </summary>
        public ReadOnlyCollection<AnalogEvent> DefinedAnalogEvents
        {
            get { return _analogEvents.AsReadOnly(); }
        }

        public short IncorrectTimestampBitIndex
        {
            get { return _incorrectTimestampBitIndex; }
        }

        public bool IsIncorrectTimestampBitIndexSpecified
        {
            get { return _isIncorrectTimestampBitIndexSpecified; }
        }

        public bool IsIncorrectTimestampFieldIDSpecified
        {
            get { return _isIncorrectTimestampFieldIDSpecified; }
        }

        public short IncorrectTimestampFieldID
        {
            get { return _incorrectTimestampFieldID; }
        }

        public UInt16[] AvailableDigitalFieldRefIDs
        {
            get { return _availableDigitalFieldRefIDs; }
        }
        
        #region Implements IEnumerable

        /// <summary>
        /// Gets the enumerator for EventParameterGroup collection.
        /// </summary>
        /// <returns>An Enumerator object.</returns>
        public IEnumerator<EventParameterGroup> GetEnumerator()
        {
            IEnumerator<EventParameterGroup> returnValue = null;
            lock (_syncRoot)
            {
                // The lock covers only creating the enumerator; the walk itself runs after the
                // lock is released, over the live list rather than a snapshot. The list's struct
                // enumerator is boxed by the interface cast, so the result is never null.
                returnValue = this._eventParameterGroups.GetEnumerator() as IEnumerator<EventParameterGroup>;
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the enumerator for EventParameterGroup collection.
        /// </summary>
        /// <returns>An Enumerator object.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            IEnumerator returnValue = null;
            lock (_syncRoot)
            {
                returnValue = this._eventParameterGroups.GetEnumerator();
            }
            return returnValue;
        }
        #endregion Implements IEnumerable
        #endregion
    }
}
