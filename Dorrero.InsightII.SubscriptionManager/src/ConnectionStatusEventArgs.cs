/*
 * Carries the Connected or Disconnected value that SubscriptionMngr passes to subscribers of its
 * connection-status event.
 */
using System;

namespace Dorrero.InsightII.SubscriptionManager
{
    public class ConnectionStatusEventArgs : EventArgs
    {
        public ConnectionStatusEventArgs(ConnectionStatus connStatus)
        {
            Status = connStatus;
        }

        public ConnectionStatus Status { get; private set; }
    }

    public enum ConnectionStatus
    {
        Connected,
        Disconnected
    }
}
