using System;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// The valid Target Type supported 
    /// </summary>
    public enum TargetType
    {
        /// <summary>
        /// Parameter
        /// </summary>
        Parameter,
        /// <summary>
        /// Parameter Group
        /// </summary>
        ParameterGroup,

        // Spellings used by callers.
        PARAM = Parameter,
        GROUP = ParameterGroup,
        Group = ParameterGroup
    }
}
