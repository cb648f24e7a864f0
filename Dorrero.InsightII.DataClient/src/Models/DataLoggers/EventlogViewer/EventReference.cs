/*
 * Abstract base for event references: subclasses supply the reference ID and event type, while the
 * display header name is set on construction and stays writable.
 */
using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer
{
    [Serializable]
    public abstract class EventReference
    {
        public abstract string ReferenceID { get; }

        public abstract EventType EventType { get; }

        protected EventReference(string displayHeaderName)
        {
            this.DisplayHeaderName = displayHeaderName;
        }

        public string DisplayHeaderName { get; set; }
    }
}
