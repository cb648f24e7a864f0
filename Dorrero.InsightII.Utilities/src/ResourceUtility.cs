using System.Resources;

namespace Dorrero.InsightII.Utilities
{
    /// <summary>
    /// Gives the display text of the resource keys kept in this assembly (login level names).
    /// </summary>
    public static class ResourceUtility
    {
        private static readonly ResourceManager _resourceManager = new ResourceManager(typeof(ResourceUtility));

        /// <summary>
        /// Returns the text for <paramref name="key"/>, or the key itself if there is none.
        /// </summary>
        public static string GetResource(string key)
        {
            return _resourceManager.GetString(key) ?? key;
        }
    }
}
