using System;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Explicit values starting at zero. A new type should take the next free number so existing
    /// codes keep their meaning.
    /// </summary>
    public enum DataTypeDefinition
    {
        Boolean = 0x0,
        String = 0x1,
        Byte = 0x2,
        UnSignedByte = 0x3,
        Short = 0x4,
        UnSignedShort = 0x5,
        Integer = 0x6,
        UnSignedInteger = 0x7,
        HexString = 0x8
    }
}
