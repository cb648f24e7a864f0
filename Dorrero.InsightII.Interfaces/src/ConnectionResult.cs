namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// FAILED is zero, so default(ConnectionResult) reads as a failure.
    /// </summary>
    public enum ConnectionResult
    {
        FAILED = 0x0,
        SUCCESS = 0x1,
    }
}
