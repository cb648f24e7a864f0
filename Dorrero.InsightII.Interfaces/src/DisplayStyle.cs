namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Parameter editor display styles i.e. docked or popup on editor buttons.
    /// </summary>
    public enum DisplayStyle
    {
        /// <summary>
        /// Popup the panel when the editor button is pressed.
        /// </summary>
        Popup,

        /// <summary>
        /// Dock the panel when the editor button is pressed.
        /// </summary>
        Docked
    }
}
