/*
 * Keeps, for one device family type fixed at construction, a list of BST file entries that
 * internal code adds and removes, and lets callers see that list only as a read-only view.
 * Removing an entry first asks the entry's configuration client to remove the file, and only then
 * drops the entry from the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;


using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// contains a properties of each BST file.
    /// </summary>
    public class BSTConfigMetaData
    {
        #region DECLARATIONS

        #region ENUMERATIONS
        #endregion //ENUMERATIONS

        #region VARIABLES
        private byte _deviceType;
        /// <summary>
        /// Entries are kept in insertion order, and duplicates are not rejected.
        /// </summary>
        private List<BSTFileInfo> _availableFileList = new List<BSTFileInfo>();
        #endregion //VARIABLES

        #region PROPERTIES

        /// <summary>
        /// Device family type
        /// </summary>
        public byte DeviceType
        {
            get { return _deviceType; }
        }




        #endregion //PROPERTIES

        #region CONSTRUCTORS / DESTRUCTORS


        #region PUBLIC
        /// <summary>
        /// constructor of BSTConfigMetaData
        /// </summary>
        /// <param name="byteDeviceType">device family type</param>
        public BSTConfigMetaData(byte byteDeviceType)
        {
            _deviceType = byteDeviceType;
        }
        #endregion

        #region INTERNAL






        #endregion

        #region PRIVATE

        #endregion

        #region PROTECTED





        #endregion

        #region PROTECTED

        #endregion

        #endregion //CONSTRUCTORS / DESTRUCTORS

        #endregion DECLARATIONS

        #region IMPLEMENTATIONS

        #region META DATA

        #region INTERFACE

        public ReadOnlyCollection<BSTFileInfo> FileInfoList
        {
            get
            {
                // AsReadOnly wraps the live list rather than copying it, so a view obtained
                // earlier still reflects later adds and removes.
                return _availableFileList.AsReadOnly();
            }
        }


        #endregion //INTERFACE

        #region INTERNAL

        internal void AddBSTFileInfo(BSTFileInfo bstFileInfo)
        {
            LogWriter.Write(LogWriter.Level.Trace, "IN: BSTConfigMetaData - AddBSTFileInfo");
            _availableFileList.Add(bstFileInfo);
            LogWriter.Write(LogWriter.Level.Trace, "Out: BSTConfigMetaData - AddBSTFileInfo");

        }
        internal void RemoveBSTFileInfo(BSTFileInfo bstFileInfo )
        {
            // This call runs before the list removal, so if the client's Remove throws, the entry
            // stays listed. List.Remove then drops only the first equal entry.
            bstFileInfo.ConfigClient.Remove();
            _availableFileList.Remove(bstFileInfo);
        }
        #endregion //INTERNAL

        #region PRIVATE


        #endregion //PRIVATE

        #region PROTECTED



        #endregion //PROTECTED

        #endregion //META DATA
        #endregion IMPLEMENTATIONS
    }
}
