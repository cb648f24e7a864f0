using System.Collections.ObjectModel;
using Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer;

namespace Dorrero.InsightII.EventLogControls
{
    /// <summary>
    /// The event log host as its views see it: the decoded records, the current record and the
    /// event definitions.
    /// </summary>
    internal interface IEventLogViewController
    {
        /// <summary>
        /// Gets the index of the current record.
        /// </summary>
        int CurrentZeroBasedIndex { get; }

        /// <summary>
        /// Gets the index of the last record, -1 when there is none.
        /// </summary>
        int MaxZeroBasedIndex { get; }

        /// <summary>
        /// Gets whether the trace view shows points (true) or a time span (false) around the
        /// current record.
        /// </summary>
        bool IsPointsAroundMid { get; }

        ReadOnlyCollection<AnalogEvent> DefinedAnalogEvents { get; }

        ReadOnlyCollection<DigitalEvent> DefinedDigitalEvents { get; }

        ReadOnlyCollection<EventParameterGroup> EventParameterGroups { get; }

        EventLogMetaData GetEventLogConstants();

        EventDataEntry GetEventEntry(int zeroBasedTickIndex);

        /// <summary>
        /// Finds the next or previous record holding <paramref name="digitalEvent"/>, starting at
        /// <paramref name="lastSearchIndex"/> (-1: at the current record); EventDataEntry.Empty when
        /// there is none.
        /// </summary>
        EventDataEntry GetEventEntry(DigitalEvent digitalEvent, bool isSearchForNextEntry, int lastSearchIndex);

        /// <summary>
        /// Makes <paramref name="newZeroBasedTickIndex"/> the current record and updates every view
        /// except <paramref name="notifyingView"/>.
        /// </summary>
        void UpdateZeroBasedIndex(int newZeroBasedTickIndex, IEventLogView notifyingView);
    }
}
