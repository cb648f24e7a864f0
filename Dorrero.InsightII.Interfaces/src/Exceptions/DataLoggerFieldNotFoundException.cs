using System;
using System.Runtime.Serialization;
using Dorrero.Resources;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a data-log module has no block (field) with the requested ID.
    /// </summary>
    [Serializable]
    public class DataLoggerFieldNotFoundException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fieldID">The block (field) that was not found</param>
        /// <param name="moduleID">The module searched</param>
        public DataLoggerFieldNotFoundException(ushort fieldID, ushort moduleID)
            : base(string.Format(CommonAppResources.DATA_LOG_FIELD_NOT_FOUND, fieldID, moduleID))
        {
            FieldID = fieldID;
            ModuleID = moduleID;
        }

        protected DataLoggerFieldNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            FieldID = (ushort)info.GetValue("FieldID", typeof(ushort));
            ModuleID = (ushort)info.GetValue("ModuleID", typeof(ushort));
        }

        /// <summary>
        /// The block (field) that was not found.
        /// </summary>
        public ushort FieldID { get; private set; }

        /// <summary>
        /// The module searched.
        /// </summary>
        public ushort ModuleID { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("FieldID", FieldID);
            info.AddValue("ModuleID", ModuleID);
        }
    }
}
