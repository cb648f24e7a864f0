namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Offline comes first, so a default value means Offline.
    /// </summary>
    public enum ModelCreationMode
    {
        Offline,
        Online,
        BST
    }
}
