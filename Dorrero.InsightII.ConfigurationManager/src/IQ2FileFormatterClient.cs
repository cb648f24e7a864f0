using System.Collections.Generic;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Static class that will return formatter class for each process type
    /// If new processor came up ,Responsibility of returning corresponding
    /// formatter will be with each client
    /// </summary>
    public static class IQ2FileFormatterClient
    {
        /// <summary>
        /// Caches one formatter per type, so repeated calls return the same instance. The cache is
        /// not synchronized, so concurrent first calls can race on Add.
        /// </summary>
        private static Dictionary<IQ2FormatterType, IFileFormatter> _formattersMap = new Dictionary<IQ2FormatterType, IFileFormatter>();
        /// <summary>
        /// Gets the IQ2 formatter.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static IFileFormatter GetIQ2Formatter(IQ2FormatterType type)
        {
            if (_formattersMap.ContainsKey(type))
            {
                return _formattersMap[type];
            }

            IFileFormatter fileFormatter;
            switch (type)
            {
                case IQ2FormatterType.Insight1_Formatter:
                    fileFormatter = new IQ2Insight1FileFormatter();
                    break;
                // Unknown types return null and are not cached. Callers must check for null.
                default :
                    return null;
            }

            _formattersMap.Add(type, fileFormatter);
            return fileFormatter;
        }
    }
}
