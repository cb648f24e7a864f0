using Dorrero.InsightII.CommunicationManager.Commands;

namespace Dorrero.InsightII.CommunicationManager
{
    /// <summary>
    /// Base of the clients of each communication medium.
    /// </summary>
    public abstract class CommunicationClient
    {
        /// <summary>Default size of the device's receive buffer, until read from the device.</summary>
        public const int DEFAULT_BUFFER_SIZE = 64;

        /// <summary>Constructor</summary>
        protected CommunicationClient()
        {
            BufferSize = DEFAULT_BUFFER_SIZE;
        }

        /// <summary>
        /// Largest frame the device takes; outgoing data is split into packets that fit.
        /// </summary>
        public int BufferSize { get; set; }

        /// <summary>
        /// Runs a command synchronously: its completion event has been raised when this returns.
        /// </summary>
        public abstract void ExecuteCommand(CommandBase command);
    }
}
