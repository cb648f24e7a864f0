/*
 * Groups fixed two-byte command codes and integer index values as static members of one class, so
 * all callers share a single definition of each value.
 */
using System;

namespace Dorrero.InsightII.ConfigurationManager
{
    internal class BSTConstants
    {
        #region BST Device Commands
        /// <summary>
        /// Each command is a two-byte array; the first four start with 0x07 and differ only in the
        /// second byte, while DEVICETICK_OBJECTID starts with 0x08.
        /// </summary>
        public static readonly byte[] BST_ID = { 0x07, 0x00 };
        public static readonly byte[] BST_HEADER_INFO = { 0x07, 0x02 };
        public static readonly byte[] BST_FILE_INFO = { 0x07, 0x04 };
        public static readonly byte[] BST_MISSION_ID = { 0x07, 0x06 };
        public static readonly byte[] DEVICETICK_OBJECTID = { 0x08, 0x7E };
        #endregion


        #region BST Stage File Object Information
        /// <summary>
        /// INDEX_NUMBER_OF_FILES and BTST_NO_OF_FILES_INDEX_ID both equal 1, so either name selects
        /// the same index.
        /// </summary>
        public const int INDEX_NUMBER_OF_FILES = 1;
        public const int INDEX_SELECT_FIRST_FILE = 2;
        public const int INDEX_SELECT_NEXT_FILE = 3;
        public const int INDEX_SELECT_SPECIFIC_FILE = 4;
        public const int INDEX_ERASE_SPECIFIC_FILE = 6;
        public const int BTST_FIRMWARE_VERSION_INDEX_ID = 0x02;
        /// <summary>
        /// Hex literals are plain ints here; 0x1E equals 30.
        /// </summary>
        public const int BTST_BATTERY_STATUS_INDEX_ID = 0x1E;
        public const int BTST_NO_OF_FILES_INDEX_ID = 0x01;
        public const int BTST_FREE_MEMORY_SPACE_INDEX_ID = 0x05;
        public const int BTST_FLASH_MEMORY_SIZE_INDEX_ID = 0x00;
        #endregion
    }
}
