/*
 * Numeric codes 0x0 to 0x9 for the value types a parameter can hold, plus many alias names that
 * share those ten values. Because aliases share values, ToString on a value returns one of its
 * names, not necessarily the one used to assign it. Compare values rather than names.
 */
using System;

namespace Dorrero.InsightII.Interfaces
{
    public enum DataTypeDefinition
    {
        Boolean = 0x0,
        String = 0x1,
        /// <summary>
        /// Byte is the signed 8-bit code (aliases S8, SBYTE) and UnSignedByte the unsigned one (U8,
        /// BYTE), the reverse of the .NET byte and sbyte names.
        /// </summary>
        Byte = 0x2,
        UnSignedByte = 0x3,
        Short = 0x4,
        UnSignedShort = 0x5,
        Integer = 0x6,
        UnSignedInteger = 0x7,
        /// <summary>
        /// InsightTime also equals 0x8, so a stored 8 cannot tell a time value from a hex string.
        /// </summary>
        HexString = 0x8,

        /// <summary>
        /// Date value
        /// </summary>
        InsightDate = 0x9,

        /// <summary>
        /// Time value, entered and stored as hex bytes: the same type as HexString
        /// </summary>
        InsightTime = HexString,

        // Spellings used by callers.
        BOOLEAN = Boolean,
        Bool = Boolean,
        InsightBoolean = Boolean,
        STRING = String,
        InsightMultiChar = String,
        SBYTE = Byte,
        S8 = Byte,
        Signed8 = Byte,
        SignedByte = Byte,
        INTEGER = Byte,
        BYTE = UnSignedByte,
        U8 = UnSignedByte,
        Unsigned8 = UnSignedByte,
        UnsignedByte = UnSignedByte,
        UNSIGNED_INTEGER_8 = UnSignedByte,
        InsightField = UnSignedByte,
        SHORT = Short,
        S16 = Short,
        Signed16 = Short,
        SignedNativeInt16 = Short,
        INTEGER_16 = Short,
        InsightInteger16 = Short,
        USHORT = UnSignedShort,
        U16 = UnSignedShort,
        Unsigned16 = UnSignedShort,
        UnsignedNativeInt16 = UnSignedShort,
        UNSIGNED_INTEGER_16 = UnSignedShort,
        InsightUInteger16 = UnSignedShort,
        INT = Integer,
        S32 = Integer,
        Signed32 = Integer,
        SignedNativeInt32 = Integer,
        INTEGER_32 = Integer,
        InsightInteger32 = Integer,
        UINT = UnSignedInteger,
        U32 = UnSignedInteger,
        Unsigned32 = UnSignedInteger,
        UnsignedNativeInt32 = UnSignedInteger,
        UNSIGNED_INTEGER_32 = UnSignedInteger,
        InsightUInteger32 = UnSignedInteger,
        HEX_STRING = HexString,
        ByteHex = HexString,
        HexFormat = HexString,
        InsightOctet = HexString
    }
}
