namespace Dorrero.InsightII.Interfaces
{
    /// <summary> 
    ///  * The bootloader communicates the success or failure of the bootload procedure using 
    /// the 32bit bit map BL_ERR_CODE. The bits have the following meanings: 
    /// Bit 31 FILE_WRITE_INCOMPATIBLE File will not load as some memory locations are used by the application. 
    /// Bit 30 BAD_FILE_TYPE Not a *hex file 
    /// Bit 29 BAD_HEADER_CRC CRC in Header record does not match calculated CRC 
    /// Bit 28 FILE_TOO_BIG File size too big 
    /// Bit 27 FILE_TOO_SMALL File too small 
    /// Bit 26 BAD_DATA_CRC CRC in Data record does not match calculated CRC 
    /// Bit 25 FLASH_WRITE_ERR PIC micro “Write to Flash” error 
    /// Bit 24 FLASH_ACCESS_ERR PIC micro bootload access error 
    /// Bit 23 FLASH_PROTECTION_VIOLATION PIC micro “Write to Flash” address protection error (will only be asserted during debug of upgrade.hex). 
    /// Bit 22 COMM_ERR Communication Priming failed 
    /// Bit 21 NO_FILE_LOADED No file loaded 
    /// Bit 20 ATE_TEST_SW_LOADED ATE test S/W loaded by application 
    /// Bit 0… 19 sparea No Action 
    ///</summary> 
    public enum Bootloader_ErrorCode
    { 
        /// <summary>
        /// Each value is a single bit of the 32-bit map described above. The unchecked cast lets
        /// bit 31 fit in a signed int, so this member is negative.
        /// </summary>
        FILE_WRITE_INCOMPATIBLE = unchecked((int)0x80000000),
        BAD_FILE_TYPE           = unchecked((int)0x40000000),
        BAD_HEADER_CRC          = unchecked((int)0x20000000),
        FILE_TOO_BIG            = unchecked((int)0x10000000),
        /// <summary>
        /// 0x8000000 is bit 27, one place below FILE_TOO_BIG at bit 28.
        /// </summary>
        FILE_TO_SMALL           = unchecked((int)0x8000000),

        BAD_DATA_CRC            = unchecked((int)0x4000000),
        FLASH_WRITE_ERR         = unchecked((int)0x2000000),
        FLASH_ACCESS_ERR        = unchecked((int)0x1000000),
        FLASH_PROTECTION_VIOLATION  =unchecked((int)0x800000),
        /// <summary>
        /// Bit 22. The leading zero does not change the value.
        /// </summary>
        COMM_ERR                = unchecked((int)0x0400000)    ,

        NO_FILE_LOADED          = unchecked((int)0x0200000),
        ATE_TEST_SW_LOADED      = unchecked((int)0x0100000), 
        /// <summary>
        /// Covers bits 0 to 19, the spare bits, as one mask.
        /// </summary>
        RESERVED                = unchecked((int)0x000FFFFF), 
        /// <summary>
        /// Zero means no bit is set. A result may carry several bits at once, so test each one with
        /// a mask.
        /// </summary>
        COMPLETE                = unchecked((int)0x0000000),           
    } 
}
