using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// Represents information about an asset on the hardware.
    /// </summary>
    [Serializable]
    public sealed class Asset : IEnumerable<AssetFile>, IDeserializationCallback
    {
        private List<AssetFile> _fileList = new List<AssetFile>();
        /// <summary>
        /// Not serialized. It is rebuilt from _fileList in OnDeserialization, since field
        /// initializers do not run then.
        /// </summary>
        [NonSerialized]
        private Dictionary<UInt16, AssetFile> _fileMap = new Dictionary<UInt16, AssetFile>();

        private readonly Object _syncRoot = new Object();
        
        internal Asset() { }

        /// <summary>
        /// Get the ID of the asset.
        /// </summary>
        public UInt16 ID { get; internal set; }

        /// <summary>
        /// The file ID as stored in the device. Not present for all devices.
        /// </summary>
        public UInt16? FirmwareFileID { get; internal set; }

        /// <summary>
        /// The file ID of the datalogger file for the device. Not present for all devices.
        /// </summary>
        public UInt16? DataLoggerFileID { get; internal set; }

        /// <summary>
        /// Returns the name of this asset.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the asset device type code.
        /// </summary>
        /// <value>The asset device type code.</value>
        public UInt16 AssetDeviceTypeCode { get; internal set; }

        /// <summary>
        /// Gets the boot device type code.
        /// </summary>
        /// <value>The asset boot device type code.</value>
        public UInt16 AssetBootDeviceTypeCode { get; internal set; }

        /// <summary>
        /// Gets the asset version.
        /// </summary>
        /// <value>The asset version.</value>
        public UInt32 AssetSWVersion { get; internal set; }

        /// <summary>
        /// Gets the asset firmware version.
        /// </summary>
        /// <value>The asset firmware version.</value>
        public string AssetFirmwareIdentifier { get; internal set; }

        /// <summary>
        /// Get the file with the specified file ID.
        /// </summary>
        public AssetFile this[UInt16 fileID]
        {
            get
            {
                AssetFile file = null;
                // Returns null when no file has this ID.
                _fileMap.TryGetValue(fileID, out file);
                return file;
            }
        }
        
        /// <summary>
        /// Returns the file collection in this asset.
        /// </summary>
        public ReadOnlyCollection<AssetFile> FileCollection
        { get { return _fileList.AsReadOnly(); } }

        /// <summary>
        /// Get's whether current firmware update makes the device disconnect from bluetooth link
        /// </summary>
        public Boolean FirmwareUpgrade_IsReconnectRequired
        { get; internal set; }

        public Boolean FirmwareUpgrade_IsAuthenticationRequired
        { get; internal set; }
        
        internal void AddFile(AssetFile assetFile)
        {
            _fileList.Add(assetFile);
            // The list keeps every file, while the map keeps only the last file per ID. A repeated
            // ID makes the indexer and enumeration disagree.
            _fileMap[assetFile.ID] = assetFile;
        }

        #region IEnumerable members

        public IEnumerator<AssetFile> GetEnumerator()
        {
            lock (_syncRoot)
            {
                // The lock covers only fetching the enumerator. A List enumerator throws
                // InvalidOperationException if AddFile runs while it is in use.
                return _fileList.GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (_syncRoot)
            {
                return _fileList.GetEnumerator();
            }
        }

      

        #endregion

        public override string ToString()
        {
            // Null if Name was never set.
            return this.Name;
        }

        public override int GetHashCode()
        {
            // The hash depends only on ID, so ID must not change while the asset is a key in a
            // hashed collection.
            return this.ID.GetHashCode();
        }
        
        #region IDeserializationCallback members

        /// <summary>
        /// Used to rebuild the fileMap since a dictionary cannot be serialized.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(Object sender)
        {
            _fileMap = new Dictionary<ushort, AssetFile>();
            foreach (AssetFile file in _fileList)
            {
                _fileMap[file.ID] = file;
            }
        }

        #endregion
    }
}
