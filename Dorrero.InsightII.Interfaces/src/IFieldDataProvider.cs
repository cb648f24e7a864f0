/*
 * Supplies raw field data as byte arrays, per module and block or as a ushort-keyed dictionary,
 * plus device and machine time.
 */
using System;
using System.Collections.Generic;

namespace Dorrero.InsightII.Interfaces
{
    public interface IFieldDataProvider
    {
        List<byte[]> GetFieldData(ushort moduleID,ushort blockID);
        Dictionary<ushort, List<byte[]>> GetFieldDataDictionary(ushort moduleID);
        uint DeviceTickTime { get;}
        DateTime MachineTime { get; } 
    }
}
