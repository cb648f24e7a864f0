namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// Whether an editor row of the configuration view is shown.
    /// </summary>
    public enum Visibility
    {
        Visible,
        Hidden
    }
}
