using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Holds the modules of one data-logger download, looked up by module ID, together with the
    /// download's timing and asset details.
    /// </summary>
    public class DataLoggerDataProvider : IEnumerable<Module>, IFieldDataProvider
    {
        private List<Module> _modulesList = new List<Module>();

        // Use a dictionary of Module to be able to access a module by ID without searching the whole list.
        private Dictionary<UInt16, Module> _modulesMap = new Dictionary<UInt16, Module>();

        public DataLoggerDataProvider(byte[] dataLoggerFileID, uint downloadDeviceTickTime, DateTime downLoadMachineTime, string adfFileName, byte[] assetID)
        {
            // Each ID is read as a 16-bit value from offset 0 of its array.
            FileID = CustomBitConverter.ToUInt16(dataLoggerFileID, 0);
            DeviceTickTime = downloadDeviceTickTime;
            MachineTime = downLoadMachineTime;
            AssetID = CustomBitConverter.ToUInt16(assetID, 0);
        }

        public DataLoggerDataProvider(byte[] dataLoggerFileID, uint downloadDeviceTickTime, DateTime downLoadMachineTime, byte[] assetID)
        {
            FileID = CustomBitConverter.ToUInt16(dataLoggerFileID, 0);
            DeviceTickTime = downloadDeviceTickTime;
            MachineTime = downLoadMachineTime;
            AssetID = CustomBitConverter.ToUInt16(assetID, 0);
        }


        /// <summary>
        /// Gets all the modules in the data logger file
        /// </summary>
        public ReadOnlyCollection<Module> DataLogModules
        {
            get
            {
                LogWriter.Write(LogWriter.Level.Debug, "DataloggerFileMetaData - DataLogModules");
                return _modulesList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the asset id of the programming key
        /// </summary>
        public UInt16 AssetID { get; private set; }

        /// <summary>
        /// Gets the file id of the data logger
        /// </summary>
        public UInt16 FileID { get; private set; }

        /// <summary>
        /// Gets the type of the device
        /// </summary>
        public byte DeviceType { get; internal set; }

        /// <summary>
        /// Gets the version of the device
        /// </summary>
        public UInt32 SWVersion { get; internal set; }

        /// <summary>
        /// Gets the module in the data logger identified by the module id.
        /// </summary>
        /// <param name="moduleID">id of the module available in the data logger file</param>
        /// <returns>Returns the module</returns>
        public Module this[UInt16 moduleID]
        {
            get
            {
                LogWriter.Write(LogWriter.Level.Debug, "IN: DataloggerFileMetaData - Indexer");
                Module module = null;
                // Returns null for an unknown module. GetFieldData throws instead.
                _modulesMap.TryGetValue(moduleID, out module);
                LogWriter.Write(LogWriter.Level.Debug, "Out: DataloggerFileMetaData - Indexer");
                return module;
            }
        }

        /// <summary>
        /// Internal method to add a module to the DataLoggerDataProvider class.
        /// </summary>
        /// <param name="module">Passed the module to add</param>
        internal void AddModule(Module module)
        {
            LogWriter.Write(LogWriter.Level.Debug, "IN: DataloggerFileMetaData - AddModule");
            _modulesList.Add(module);

            // With a duplicate module ID, the list keeps both modules and the map holds the last
            // one added.
            _modulesMap[module.ID] = module;
            LogWriter.Write(LogWriter.Level.Debug, "Out: DataloggerFileMetaData - AddModule");
        }

        /// <summary>
        /// Internal method to add all the modules from a given collection to the DataLoggerDataProvider class
        /// </summary>
        /// <param name="modulesRange">Passed a collection to add</param>
        internal void AddModulesRange(ICollection<Module> modulesRange)
        {
            LogWriter.Write(LogWriter.Level.Debug, "IN: DataloggerFileMetaData - AddModulesRange");
            _modulesList.AddRange(modulesRange.ToArray<Module>());
            // Rebuilding the map throws ArgumentException on a duplicate module ID, including one
            // added earlier through AddModule.
            _modulesMap = _modulesList.ToDictionary(pKey => pKey.ID);
            LogWriter.Write(LogWriter.Level.Debug, "Out: DataloggerFileMetaData - AddModulesRange"); ;
        }

        /// <summary>
        /// Provide an interface to traverse through the list of modules in the data logger and extracts a specific module
        /// </summary>
        /// <returns>Returns the IEnumerator interface</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _modulesList.GetEnumerator();
        }

        /// <summary>
        /// Provide an interface to traverse through the list of modules in the data logger and extracts a specific module
        /// </summary>
        /// <returns>Returns a generic IEnumerator where the underlying type is Module</returns>
        public IEnumerator<Module> GetEnumerator()
        {
            return _modulesList.GetEnumerator();
        }

        //Derived from IFieldDataProvider

        /// <summary>
        /// Gets the field specific data from the download mechanism
        /// </summary>
        /// <param name="moduleID">Passed the ID of the module, EX: Sys Configuration Page</param>
        /// <param name="blockID">Passed the data block ID within the module in which the field resides</param>
        /// <returns>Returns the list of rows with respect to field specific data</returns>
        public List<byte[]> GetFieldData(UInt16 moduleID, UInt16 blockID)
        {                       

            // A missing module and a missing block raise different exceptions, so callers can tell
            // the two cases apart.
            if (!_modulesMap.ContainsKey(moduleID))
            {
                throw new DataLogModuleNotFoundException(moduleID);
            }
            
            // The module indexer returns null for an unknown block, and that null is turned into
            // the exception below.
            DataBlock dataBlock = _modulesMap[moduleID][blockID];
            if (dataBlock == null)
            {
                throw new DataLoggerFieldNotFoundException(blockID, moduleID);
            }
            return dataBlock.RowDataList;
        }

        public Dictionary<UInt16, List<byte[]>> GetFieldDataDictionary(UInt16 moduleID)
        {
            if (!_modulesMap.ContainsKey(moduleID))
            {
                throw new DataLogModuleNotFoundException(moduleID);
            }

            Dictionary<UInt16, List<byte[]>> fieldDataDictionary = new Dictionary<ushort, List<byte[]>>();
            // Blocks are taken in list order. A repeated block ID keeps the rows of the last block
            // with that ID.
            foreach (DataBlock block in this[moduleID].DataBlocks)
            {
                fieldDataDictionary[block.ID] = block.RowDataList;
            }

            return fieldDataDictionary;
        }

        /// <summary>
        /// Device tick time and machine time are taken at download and never change after
        /// construction.
        /// </summary>
        public uint DeviceTickTime { get; private set; }
        public DateTime MachineTime { get; private set; }
    }
}
