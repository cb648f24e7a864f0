namespace Dorrero.InsightII.EventLogControls
{
    /// <summary>
    /// A view of the event log (time line, trace or list) that follows the current record of its
    /// <see cref="IEventLogViewController"/>.
    /// </summary>
    internal interface IEventLogView
    {
        /// <summary>
        /// Shows the controller's current record.
        /// </summary>
        /// <param name="updateForward">True when the current record moved to a later one.</param>
        void UpdateView(bool updateForward);
    }
}
