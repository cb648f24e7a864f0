namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// The UI to display
    /// </summary>
    public enum DisplayUIType
    {
        /// <summary>
        /// Valve Stroke Diagram
        /// </summary>
        ValveStrokeDiagram,

        /// <summary>
        /// Interrupter closing/opening speed diagram
        /// </summary>
        Interrupter
    }
}
