using System;
using System.Runtime.Serialization;
using Dorrero.Resources;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a data log has no module with the requested ID.
    /// </summary>
    [Serializable]
    public class DataLogModuleNotFoundException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="moduleID">The module that was not found</param>
        public DataLogModuleNotFoundException(ushort moduleID)
            : base(string.Format(CommonAppResources.DATA_LOG_MODULE_NOT_FOUND, moduleID))
        {
            ModuleID = moduleID;
        }

        protected DataLogModuleNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ModuleID = (ushort)info.GetValue("ModuleID", typeof(ushort));
        }

        /// <summary>
        /// The module that was not found.
        /// </summary>
        public ushort ModuleID { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ModuleID", ModuleID);
        }
    }
}
