/*
 * Receives an index value change: the index name, its IDs and the new value as object.
 */
using System;

namespace Dorrero.InsightII.Interfaces
{
    public interface IIndexDataObserver
    {
        void OnIndexValueChanged(string indexName, Byte indexID, UInt16 objectID, object newValue);
    }
}
