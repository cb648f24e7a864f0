using System;
using System.Collections.Generic;
using System.Linq;
using Dorrero.InsightII.Utilities;
using System.Collections.ObjectModel;

using System.Collections;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// The module class to store the data structures of all the 
    /// modules.
    /// </summary>
    public class Module : IEnumerable<DataBlock>
    {
        /// <summary>
        /// The list keeps data blocks in the order they were added for enumeration, and the map
        /// below gives lookup by ID. Both must be updated together.
        /// </summary>
        private List<DataBlock> _dataBlocksList = new List<DataBlock>();

        // Use a dictionary of data blocks to be able to access a data block by ID without searching the whole list.
        private Dictionary<ushort, DataBlock> _dataBlocksMap = new Dictionary<ushort, DataBlock>();

        /// <summary>
        /// Constructor for the module
        /// </summary>
        /// <param name="moduleID">Took ID of the module as byte array</param>
        /// <param name="moduleVersion">Took the version as byte array</param>
        public Module(byte[] moduleID, byte[] moduleVersion)
        {
            // Both IDs are read as 16-bit values from offset 0, so each array needs at least two
            // bytes.
            ID = CustomBitConverter.ToUInt16(moduleID, 0);
            ModuleVersion = CustomBitConverter.ToUInt16(moduleVersion, 0);
        }

        /// <summary>
        /// Gets the id of the module
        /// </summary>
        public UInt16 ID { get; private set; }

        /// <summary>
        /// Gets the version of the module
        /// </summary>
        public UInt16 ModuleVersion { get; private set; }

        /// <summary>
        /// Gives all the data blocks present in the module
        /// </summary>
        public ReadOnlyCollection<DataBlock> DataBlocks
        {
            get
            {
                LogWriter.Write(LogWriter.Level.Debug, "Module - DataBlocks");
                // This is a read-only view over the live list, so blocks added later show up in
                // it.
                return _dataBlocksList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the data block for the specific module specific id.
        /// </summary>
        /// <param name="dataBlockID">Passed the id of the data block</param>
        /// <returns>Returns the data block with all the data, properties and the rows</returns>
        public DataBlock this[UInt16 dataBlockID]
        {
            get
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: Module - Indexer");
                DataBlock dataBlock = null;

                // Returns null rather than throwing when no block has this ID.
                _dataBlocksMap.TryGetValue(dataBlockID, out dataBlock);
                LogWriter.Write(LogWriter.Level.Debug, "Out: Module - Indexer");
                return dataBlock;
            }
        }
        /// <summary>
        /// Internal method specific to the class to add a data block
        /// </summary>
        /// <param name="dataBlock">Data block to add</param>
        internal void AddDataBlock(DataBlock dataBlock)
        {
            LogWriter.Write(LogWriter.Level.Debug, "IN: Module - AddDataBlock");
            _dataBlocksList.Add(dataBlock);
            // If the ID is a duplicate, the list keeps both blocks but the map points to the last
            // one added.
            _dataBlocksMap[dataBlock.ID] = dataBlock;
            LogWriter.Write(LogWriter.Level.Debug, "Out: Module - AddDataBlock");
        }

        /// <summary>
        /// Internal method specific to the class to add all the dataBlocks from the collection.
        /// </summary>
        /// <param name="dataBlocksRange">Range of data blocks to add</param>
        internal void AddDataBlocksRange(ICollection<DataBlock> dataBlocksRange)
        {
            LogWriter.Write(LogWriter.Level.Debug, "IN: Module - AddDataBlocksRange");
            _dataBlocksList.AddRange(dataBlocksRange.ToArray<DataBlock>());
            // The map is rebuilt from the whole list, so a duplicate ID throws ArgumentException.
            // By then the list already holds the new blocks, which leaves the list and the map out
            // of step.
            _dataBlocksMap = _dataBlocksList.ToDictionary(pKey => pKey.ID);
            LogWriter.Write(LogWriter.Level.Debug, "Out: Module - AddDataBlocksRange");
        }

        /// <summary>
        /// Provide an interface to traverse through the list of data blocks and extracts specific data block.
        /// </summary>
        /// <returns>Returns the IEnumerator interface</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _dataBlocksList.GetEnumerator();
        }

        /// <summary>
        /// Provides an interface to traverse through the list of data blocks and extracts a specific data block
        /// </summary>
        /// <returns>Returns an IEnumerator implementation class that will represent the list of DataBlocks</returns>
        public IEnumerator<DataBlock> GetEnumerator()
        {
             return _dataBlocksList.GetEnumerator();
        }
    }
}
