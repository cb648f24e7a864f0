/*
 * A view of one index that takes its raw bytes and exposes its index and object IDs.
 */
using System;

namespace Dorrero.InsightII.Interfaces
{
    public interface IIndexDataView
    {
        void SetValue(byte[] rawData);
        bool IsDynamic { get; }
        Byte ID { get; }
        UInt16 ObjectID { get; }
    }

}
