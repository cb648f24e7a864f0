/*
 * Parses raw byte buffers into configuration and data-logger models, then writes them out as ACF
 * and DLF files. CreateConfigDataProvider walks a flat list of object/index/value records, groups
 * them by object and index, and adds the result to a ConfigDataProvider as one file entry.
 * CreateDataLoggerDataProvider uses GetModulesRawData to cut a datalog into per-module slices
 * through its header table. It then splits each module into field columns and fixed-width rows,
 * applying the optional index and wrap control fields. SaveConfiguration writes a
 * ConfigDataProvider to the ACF file, and writes every entry of _assetIDToDataLoggerMap to a
 * timestamped DLF file beside it when the map is not empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Schema.ACFSchema;
using Dorrero.InsightII.Schema.ADFSchema;
using Dorrero.Resources;
using Dorrero.InsightII.Schema.DLFSchema;
using System.IO;
using Dorrero.InsightII.Schema.MDFSchema;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.CommunicationManager;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Abstract base whose protected helpers do the byte parsing and file saving. This class never
    /// adds to _assetIDToDataLoggerMap; it only reads the map when saving.
    /// </summary>
    public abstract class ConfigClient
    {
        #region Constants

        /// <summary>
        /// Size of the length prefix at the start of a configuration buffer;
        /// CreateConfigDataProvider starts reading records at this offset.
        /// </summary>
        private const short DATA_LENGTH_BYTES = 4;
        private const int MODULE_LENGTH = 10;
        /// <summary>
        /// Fixed bytes at the start of each module slice before the field metadata: a 2-byte data
        /// length, a 2-byte module version and a 2-byte field count.
        /// </summary>
        private const int MODULEHEADER_MANFIELD_LENGTH = 6;
        /// <summary>
        /// Size of one field metadata entry: 2-byte field ID, 4-byte record count and 1-byte record
        /// width.
        /// </summary>
        private const int MODULEHEADER_FIELDMETA_LENGTH = 7;
        private const int SHORT_LENGTH = 2;
        private const int LONG_LENGTH = 4;
        /// <summary>
        /// Size of one datalog header entry: 2-byte module ID, 4-byte start pointer and 4-byte
        /// length.
        /// </summary>
        private const int HEADER_ENTRY_LENGTH = 10;

        /// <summary>
        /// Field IDs treated as control fields rather than data. The first value of the index field
        /// sets where rows are cut or rotated, and the first value of the wrap field says whether
        /// rows are rotated. Neither field becomes a DataBlock.
        /// </summary>
        private const short INDEX_FIELD_ID = 0;
        private const short INDEX_WRAP_FIELD_ID = 1;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Reads the datalog header table into entries that hold the raw ID, start pointer and
        /// length bytes, without decoding the pointer or length. Returns null and logs an error
        /// when the input is null, and returns an empty list when the first ID is zero.
        /// </summary>
        protected List<DataloggerHeaderEntry> GetDataLoggerHeader(byte[] rawDataLoggerData)
        {
            List<DataloggerHeaderEntry> dataLoggerHeaderList = null;

            if (rawDataLoggerData != null)
            {
                dataLoggerHeaderList = new List<DataloggerHeaderEntry>();
                byte[] workingArray = null;

                //data length
                for (int i = 4; i < rawDataLoggerData.Length; i += HEADER_ENTRY_LENGTH)
                {
                    // A new array is needed for every field because the entry stores the
                    // reference; reusing one buffer would leave all entries sharing the last bytes
                    // copied.
                    workingArray = new byte[SHORT_LENGTH];
                    Array.Copy(rawDataLoggerData, i, workingArray, 0, SHORT_LENGTH);

                    // A zero module ID marks the end of the table, so any bytes after it are
                    // ignored.
                    if (CustomBitConverter.ToUInt16(workingArray, 0) == 0)//zero
                    {
                        break;
                    }

                    DataloggerHeaderEntry entry = default(DataloggerHeaderEntry);
                    entry.ModuleID = workingArray;

                    workingArray = new byte[LONG_LENGTH];
                    // The start pointer sits right after the 2-byte ID, and the length follows it
                    // at i + 6.
                    Array.Copy(rawDataLoggerData, i + SHORT_LENGTH, workingArray, 0, LONG_LENGTH);
                    entry.StartPntr = workingArray;

                    workingArray = new byte[LONG_LENGTH];
                    Array.Copy(rawDataLoggerData, i + SHORT_LENGTH + LONG_LENGTH, workingArray, 0, LONG_LENGTH);
                    entry.Length = workingArray;

                    dataLoggerHeaderList.Add(entry);
                }
            }
            else
            {
                LogWriter.Write(LogWriter.Level.ERROR, "No datalog header received");
            }

            return dataLoggerHeaderList;
        }

        /// <summary>
        /// Parses one configuration file buffer into a ConfigFileMetaData and adds it to the given
        /// provider. After the DATA_LENGTH_BYTES prefix, each record is a 2-byte object ID, a
        /// 1-byte index ID, a 1-byte value length and that many value bytes, so no value can exceed
        /// 255 bytes. Records must fill the buffer exactly, because the loop reads until count
        /// reaches its end.
        /// </summary>
        protected void CreateConfigDataProvider(ref ConfigDataProvider _configDataProvider, byte[] _actuatorFileID, byte[] rawData)
        {
            ConfigFileMetaData _currentFileMetaData = new ConfigFileMetaData(_actuatorFileID);

            short count = DATA_LENGTH_BYTES;

            // objId is a fresh array for every record, so grouping records by object relies on
            // this comparer matching keys by content rather than by reference.
            Dictionary<byte[], Dictionary<byte, IndexMetaData>> indexMap = new Dictionary<byte[], Dictionary<byte, IndexMetaData>>(new ByteArrayComparer());
            // Each pass consumes 4 + value length bytes.
            while (count < rawData.Length)
            {
                byte[] objId = new byte[SHORT_LENGTH];
                byte[] data = null;
                Array.Copy(rawData, count, objId, 0, SHORT_LENGTH);
                count += SHORT_LENGTH;

                byte indexId = rawData[count];
                count++;
                byte indexDataLength = rawData[count];
                count++;

                data = new byte[indexDataLength];
                Array.Copy(rawData, count, data, 0, indexDataLength);
                count += indexDataLength;

                IndexMetaData indexData = new IndexMetaData(_actuatorFileID, objId, indexId, data);

                if (indexMap.ContainsKey(objId))
                {
                    // The object has been seen previous record so add this to list
                    if (indexMap[objId].ContainsKey(indexId))
                    {
                        // A repeated object and index pair keeps the first IndexMetaData and
                        // replaces only its Value, so the last record wins. For example, values A
                        // then B for index 1 of the same object leave one index holding B.
                        indexMap[objId][indexId].Value = data;
                    }
                    else
                    {
                        indexMap[objId].Add(indexId, indexData);
                    }
                }
                else
                {
                    // this is the first time we have seen this object_id in this device file
                    Dictionary<byte, IndexMetaData> indices = new Dictionary<byte, IndexMetaData>();
                    indices.Add(indexId, indexData);
                    indexMap.Add(objId, indices);
                }
            }

            // Each grouped object becomes an ObjectMetaData carrying all its indices. The file
            // entry is complete only after this loop, which is why it is added to the provider
            // last.
            foreach (KeyValuePair<byte[], Dictionary<byte, IndexMetaData>> pair in indexMap)
            {
                ObjectMetaData objMetaData = new ObjectMetaData(pair.Key);
                objMetaData.AddIndexMetaDataRange(pair.Value.Values);
                _currentFileMetaData.AddObjectMetaData(objMetaData);
            }

            _configDataProvider.AddFileMetaData(_currentFileMetaData);
        }

        /// <summary>
        /// Builds a DataLoggerDataProvider from a raw datalog buffer. Each module slice is split
        /// into field columns, each column into fixed-width rows, and the rows are stored as
        /// DataBlocks on a Module. Throws DataLogProviderCreationFailedException when the header
        /// lists no modules, or when field sizes or the index value do not fit the module's bytes.
        /// </summary>
        protected DataLoggerDataProvider CreateDataLoggerDataProvider(byte[] dataLoggerFileID, byte[] assetID, uint deviceTickTime, DateTime machineTime, byte[] datalogData)
        {
            DataLoggerDataProvider dataLoggerDataProvider = new DataLoggerDataProvider(dataLoggerFileID, deviceTickTime, machineTime, assetID);
            List<ModuleRawDataWrapper> moduleRawDataList = GetModulesRawData(datalogData);
            // An empty list means the first header entry already had a zero module ID.
            if (moduleRawDataList.Count == 0)
            {
                throw new DataLogProviderCreationFailedException(CommonAppResources.DATA_LOG_HEADER_NOT_FOUND);
            }
            foreach (ModuleRawDataWrapper moduleRawData in moduleRawDataList)
            {
                byte[] moduleData = moduleRawData.ModuleRawData;
                int count = 0;

                // Module slice layout: a 2-byte data length (skipped), a 2-byte version and a
                // 2-byte field count. Then comes one FIELDMETA entry per field, followed by the
                // field data back to back.
                count += 2; //data length
                byte[] dataBytes = new byte[2];
                Array.Copy(moduleData, count, dataBytes, 0, dataBytes.Length);
                count += 2;
                ushort moduleVersion = CustomBitConverter.ToUInt16(dataBytes, 0); //module version
                // The module keeps the version bytes array, so dataBytes is reallocated below
                // rather than overwritten.
                Module module = new Module(moduleRawData.ModuleIDRawLevel, dataBytes);

                dataBytes = new byte[2];
                Array.Copy(moduleData, count, dataBytes, 0, dataBytes.Length);
                count += 2;
                ushort noOfRecords = CustomBitConverter.ToUInt16(dataBytes, 0);

                // End offset of the field metadata. For example, 3 fields give 3 * 7 + 6 = 27, so
                // metadata entries are read at offsets 6, 13 and 20 and field data starts at 27.
                int noOfBytesToNextRecord = noOfRecords * MODULEHEADER_FIELDMETA_LENGTH + MODULEHEADER_MANFIELD_LENGTH;

                List<FieldRawDataWrapper> fieldRawDataWrapperList = new List<FieldRawDataWrapper>();

                // count starts at 6 after the fixed header, and each pass consumes exactly one
                // 7-byte entry, so one entry is read per field.
                while (count < noOfBytesToNextRecord)
                {
                    byte[] fieldIDRawLevel = new byte[2];
                    Array.Copy(moduleData, count, fieldIDRawLevel, 0, dataBytes.Length);
                    ushort fieldType = CustomBitConverter.ToUInt16(fieldIDRawLevel, 0);
                    count += 2;

                    byte[] dataCount = new byte[4];
                    Array.Copy(moduleData, count, dataCount, 0, dataCount.Length);
                    int noOfReadings = CustomBitConverter.ToInt32(dataCount, 0);
                    count += 4;
                    byte bytesPerRecord = moduleData[count];
                    count ++;

                    // Cache field level info so individual rows can be accessed
                    FieldRawDataWrapper fieldRawData = new FieldRawDataWrapper { FieldID = fieldType, FieldIDRawLevel = fieldIDRawLevel, NoOfRecords = noOfReadings, NoBytes = bytesPerRecord };
                    fieldRawDataWrapperList.Add(fieldRawData);
                }

                count = noOfBytesToNextRecord;

                // Now store the raw data against fields / record
                ushort indexIdValue = 0;
                bool wrapData = false;
                bool indexedData = false;
                // noBytes walks the field data region; each field's bytes follow the previous
                // field's bytes in metadata order.
                int noBytes = noOfBytesToNextRecord;

                // First pass: slice every field's bytes and pick up the index and wrap values.
                // This must finish before rows are built, because the control fields may come
                // after the data fields they govern.
                foreach (FieldRawDataWrapper fieldRawDataWrapper in fieldRawDataWrapperList)
                {
                    // Computed as long so that a large record count times width cannot overflow
                    // int before the range check. The check rejects negative counts and any field
                    // that would run past the end of the module slice.
                    long requestedByteCount = (long)fieldRawDataWrapper.NoOfRecords * fieldRawDataWrapper.NoBytes;
                    if (fieldRawDataWrapper.NoOfRecords < 0 || noBytes < 0 || noBytes > moduleData.Length || requestedByteCount > moduleData.Length - noBytes)
                    {
                        throw new DataLogProviderCreationFailedException(CommonAppResources.INCORRECT_INDEX_DETAILS);
                    }
                    int byteCount = (int)requestedByteCount;
                    byte[] data = new byte[byteCount];
                    Array.Copy(moduleData, noBytes, data, 0, data.Length);
                    fieldRawDataWrapper.FieldRawData = data;
                    if (fieldRawDataWrapper.FieldID == INDEX_WRAP_FIELD_ID)
                    {
                        // Wrapping is on when the wrap field's first value, read as a signed
                        // 16-bit number, is positive.
                        wrapData = CustomBitConverter.ToInt16(data, 0) > 0;
                    }
                    else if (fieldRawDataWrapper.FieldID == INDEX_FIELD_ID)
                    {
                        indexedData = true;
                        // Only the first value of the index field is used, read as unsigned
                        // 16-bit.
                        indexIdValue = CustomBitConverter.ToUInt16(data, 0);
                    }
                    noBytes += byteCount;
                }

                // Now having the individual records create the rows
                foreach (FieldRawDataWrapper fieldRawDataWrapper in fieldRawDataWrapperList)
                {
                    if (fieldRawDataWrapper.FieldID != INDEX_FIELD_ID && fieldRawDataWrapper.FieldID != INDEX_WRAP_FIELD_ID)
                    {
                        List<byte[]> dataList = new List<byte[]>();

                        if (wrapData)// if wrap is true read the data from 0th index till index - 1
                        {
                            // An index equal to NoOfRecords is allowed; any value above it is
                            // rejected.
                            if (indexIdValue > fieldRawDataWrapper.NoOfRecords)
                            {
                                throw new DataLogProviderCreationFailedException(CommonAppResources.INCORRECT_INDEX_DETAILS);
                            }

                            // read from index to end of record
                            int byteCounter = indexIdValue * fieldRawDataWrapper.NoBytes;

                            byte[] fullData = fieldRawDataWrapper.FieldRawData;
                            while (byteCounter < fullData.Length)
                            {
                                byte[] recordData = new byte[fieldRawDataWrapper.NoBytes];
                                Array.Copy(fullData, byteCounter, recordData, 0, fieldRawDataWrapper.NoBytes);
                                dataList.Add(recordData);
                                byteCounter += fieldRawDataWrapper.NoBytes;
                            }

                            // When the index equals NoOfRecords, the first loop adds nothing and
                            // this loop adds all records in stored order.
                            if (indexIdValue != 0)
                            {
                                // read from 0th index till index
                                byteCounter = 0;
                                int indexId = indexIdValue * fieldRawDataWrapper.NoBytes;
                                while (byteCounter < indexId)
                                {
                                    byte[] recordData = new byte[fieldRawDataWrapper.NoBytes];
                                    Array.Copy(fullData, byteCounter, recordData, 0, fieldRawDataWrapper.NoBytes);
                                    dataList.Add(recordData);
                                    byteCounter += fieldRawDataWrapper.NoBytes;
                                }
                            }
                        }
                        else if (indexedData)// if indexed true read the data from 0th index till index
                        {

                            if (indexIdValue > fieldRawDataWrapper.NoOfRecords)
                            {
                                throw new DataLogProviderCreationFailedException(CommonAppResources.INCORRECT_INDEX_DETAILS);
                            }

                            if (indexIdValue != 0) //don't do anything if indexval is 0
                            {
                                // read from 0th index till index                                
                                int indexId = (indexIdValue - 1) * fieldRawDataWrapper.NoBytes + fieldRawDataWrapper.NoBytes;
                                int byteCounter = 0;
                                byte[] fullData = fieldRawDataWrapper.FieldRawData;
                                while (byteCounter < indexId)
                                {
                                    byte[] recordData = new byte[fieldRawDataWrapper.NoBytes];
                                    Array.Copy(fullData, byteCounter, recordData, 0, fieldRawDataWrapper.NoBytes);
                                    dataList.Add(recordData);
                                    byteCounter += fieldRawDataWrapper.NoBytes;
                                }
                            }
                        }
                        else
                        {
                            // Without control fields, every record of the field is kept in stored
                            // order.
                            int byteCounter = 0;
                            byte[] fullData = fieldRawDataWrapper.FieldRawData;
                            while (byteCounter < fullData.Length)
                            {
                                byte[] recordData = new byte[fieldRawDataWrapper.NoBytes];
                                Array.Copy(fullData, byteCounter, recordData, 0, fieldRawDataWrapper.NoBytes);
                                dataList.Add(recordData);
                                byteCounter += fieldRawDataWrapper.NoBytes;
                            }
                        }

                        // Every data field gets a DataBlock keyed by its raw 2-byte ID, even one
                        // with no rows, such as indexed data with index 0.
                        module.AddDataBlock(new DataBlock(fieldRawDataWrapper.FieldIDRawLevel, dataList));
                    }
                }
                // The module is added only after all its DataBlocks are attached.
                dataLoggerDataProvider.AddModule(module);
            }
            return dataLoggerDataProvider;
        }

        /// <summary>
        /// Reads the module table that starts after the 4-byte datalog length prefix. Returns a
        /// copy of each module's bytes together with its numeric and raw ID. The table ends at the
        /// first zero ID, so it must be zero-terminated within the buffer.
        /// </summary>
        private List<ModuleRawDataWrapper> GetModulesRawData(byte[] rawDataLoggerData)
        {
            List<ModuleRawDataWrapper> moduleRawDataList = new List<ModuleRawDataWrapper>();
            int count = 0;

            //Datalog Header legth
            count += 4;
            int moduleStartingPointer = 0;
            int moduleLength = 0;

            byte[] workingArray = new byte[SHORT_LENGTH];
            Array.Copy(rawDataLoggerData, count, workingArray, 0, workingArray.Length);
            ushort moduleID = CustomBitConverter.ToUInt16(workingArray, 0);
            count += SHORT_LENGTH;

            while (moduleID != 0)
            {
                byte[] moduleStartingPointerBytes = new byte[LONG_LENGTH];
                byte[] moduleLengthBytes = new byte[LONG_LENGTH];

                //Module starting pointer - long
                Array.Copy(rawDataLoggerData, count, moduleStartingPointerBytes, 0, moduleStartingPointerBytes.Length);
                moduleStartingPointer = CustomBitConverter.ToInt32(moduleStartingPointerBytes, 0);
                count += 4;

                //Module length - long
                Array.Copy(rawDataLoggerData, count, moduleLengthBytes, 0, moduleLengthBytes.Length);
                moduleLength = CustomBitConverter.ToInt32(moduleLengthBytes, 0);
                count += 4;

                // Rejects negative values and any slice that would not fit. The copy starts
                // LONG_LENGTH bytes past the pointer, so pointer + 4 + length must stay within the
                // buffer. For example, in a 100-byte buffer a pointer of 90 allows a length of at
                // most 6.
                if (moduleStartingPointer < 0 || moduleLength < 0 ||
                    moduleStartingPointer > rawDataLoggerData.Length - LONG_LENGTH ||
                    moduleLength > rawDataLoggerData.Length - LONG_LENGTH - moduleStartingPointer)
                {
                    throw new DataLogProviderCreationFailedException(CommonAppResources.INCORRECT_INDEX_DETAILS);
                }

                byte[] moduleData = new byte[moduleLength];
                // The module's bytes begin LONG_LENGTH bytes after the pointer, skipping the 4
                // bytes stored at that position.
                Array.Copy(rawDataLoggerData, moduleStartingPointer + LONG_LENGTH, moduleData, 0, moduleLength);

                ModuleRawDataWrapper moduleRawData = new ModuleRawDataWrapper { ModuleID = moduleID, ModuleIDRawLevel = workingArray, ModuleRawData = moduleData };
                moduleRawDataList.Add(moduleRawData);

                // A new ID array is allocated because the wrapper just added keeps a reference to
                // the current one.
                workingArray = new byte[SHORT_LENGTH];
                Array.Copy(rawDataLoggerData, count, workingArray, 0, workingArray.Length);
                moduleID = CustomBitConverter.ToUInt16(workingArray, 0);
                count += 2;
            }
            return moduleRawDataList;
        }

        /// <summary>
        /// Writes the configuration model to acfFilename and, when any data loggers are stored,
        /// writes them to a separate DLF file. A null provider leaves acfSchemaData null, and
        /// SaveConfigurationData is still called with it.
        /// </summary>
        protected void SaveConfiguration(ConfigDataProvider _configDataProvider, string acfFilename)
        {
            ActuatorConfigurationData acfSchemaData = null;
            if (_configDataProvider != null)
            {
                acfSchemaData = new ActuatorConfigurationData();

                List<object> fileList = new List<object>();
                Header header = new Header();
                header.SwVersion = _configDataProvider.SWVersion;
                header.DeviceTypeCode = _configDataProvider.DeviceType;
                acfSchemaData.Header = header;

                foreach (ConfigFileMetaData configFileMetaData in _configDataProvider.Files)
                {
                    // In a file flagged unused, every object is written as an UnusedObject
                    // whatever its own flag. In a used file, each object's own IsUnUsed flag
                    // decides its form.
                    if (configFileMetaData.IsUnUsed)
                    {
                        ActuatorConfigurationDataUnusedFile unusedFile = new ActuatorConfigurationDataUnusedFile();
                        unusedFile.FileID = CustomBitConverter.GetBytes(configFileMetaData.ID);
                        unusedFile.CalibrationFileID = CustomBitConverter.GetBytes(configFileMetaData.CalID);

                        List<UnusedObject> unusedObjectCollection = new List<UnusedObject>();

                        foreach (ObjectMetaData objMetaData in configFileMetaData.ObjectsCollection)
                        {
                            UnusedObject unusedObject = new UnusedObject();
                            unusedObject.ObjectID = CustomBitConverter.GetBytes(objMetaData.ID);

                            List<Index> indices = new List<Index>();
                            foreach (IndexMetaData indexMetaData in objMetaData.IndexCollection)
                            {
                                Index index = new Index();
                                index.IndexID = indexMetaData.ID;
                                index.Value = indexMetaData.Value;
                                indices.Add(index);
                            }

                            unusedObject.Indices = indices.ToArray();
                            unusedObjectCollection.Add(unusedObject);
                        }
                        unusedFile.UnidentifiedObject = unusedObjectCollection.ToArray();

                        fileList.Add(unusedFile);
                    }
                    else
                    {
                        ActuatorConfigurationDataFile file = new ActuatorConfigurationDataFile();
                        file.FileID = CustomBitConverter.GetBytes(configFileMetaData.ID);
                        file.CalibrationFileID = CustomBitConverter.GetBytes(configFileMetaData.CalID);

                        List<object> objCollection = new List<object>();
                        foreach (ObjectMetaData objectMetaData in configFileMetaData.ObjectsCollection)
                        {
                            if (objectMetaData.IsUnUsed)
                            {
                                UnusedObject unusedObject = new UnusedObject();
                                unusedObject.ObjectID = CustomBitConverter.GetBytes(objectMetaData.ID);

                                List<Index> indices = new List<Index>();
                                foreach (IndexMetaData indexMetaData in objectMetaData.IndexCollection)
                                {
                                    Index index = new Index();
                                    index.IndexID = indexMetaData.ID;
                                    index.Value = indexMetaData.Value;
                                    indices.Add(index);
                                }

                                unusedObject.Indices = indices.ToArray();

                                objCollection.Add(unusedObject);
                            }
                            else
                            {
                                ActuatorConfigurationDataFileObject obj = new ActuatorConfigurationDataFileObject();
                                obj.ObjectID = CustomBitConverter.GetBytes(objectMetaData.ID);

                                List<Index> indices = new List<Index>();
                                // Items and ItemsElementName are parallel arrays: entry i of the
                                // second tags entry i of the first as used or unused data. Both
                                // lists are filled in the same loop so they keep the same length
                                // and order.
                                List<ItemsChoiceType> indexTypes = new List<ItemsChoiceType>();
                                foreach (IndexMetaData indexMetaData in objectMetaData.IndexCollection)
                                {
                                    Index index = new Index();
                                    index.IndexID = indexMetaData.ID;
                                    index.Value = indexMetaData.Value;
                                    indices.Add(index);

                                    if (indexMetaData.IsUnUsed)
                                    {
                                        indexTypes.Add(ItemsChoiceType.unusedData);
                                    }
                                    else
                                    {
                                        indexTypes.Add(ItemsChoiceType.usedData);
                                    }
                                }

                                obj.Indices = new ActuatorConfigurationDataFileObjectIndices();
                                obj.Indices.Items = indices.ToArray();
                                obj.Indices.ItemsElementName = indexTypes.ToArray();

                                objCollection.Add(obj);
                            }
                        }

                        file.Items = objCollection.ToArray();

                        fileList.Add(file);
                    }
                }

                acfSchemaData.Items = fileList.ToArray();
            }

            // Runs whether or not the provider was null, so the ACF file is written before any DLF
            // file.
            ACFDataProvider.SaveConfigurationData(acfFilename, acfSchemaData);

            // The DLF file is written only when at least one asset data logger is stored; the ACF
            // save above does not depend on this map.
            if (_assetIDToDataLoggerMap.Keys.Count > 0)
            {
                AssetDataLoggers assetDataLoggers = new AssetDataLoggers();

                List<AssetDataLoggersDataLogger> assetDataLoggerList = new List<AssetDataLoggersDataLogger>();

                foreach (KeyValuePair<ushort, DataLoggerDataProvider> pair in _assetIDToDataLoggerMap)
                {
                    AssetDataLoggersDataLogger assetDataLogger = new AssetDataLoggersDataLogger();
                    // The dictionary key is the asset ID, written as bytes alongside the logger's
                    // file ID.
                    assetDataLogger.AssetID = CustomBitConverter.GetBytes(pair.Key);
                    assetDataLogger.FileID = CustomBitConverter.GetBytes(pair.Value.FileID);

                    AssetDataLoggersDataLoggerHeader assetDataLoggerHeader = new AssetDataLoggersDataLoggerHeader();
                    assetDataLoggerHeader.DeviceTypeCode = pair.Value.DeviceType;
                    assetDataLoggerHeader.SwVersion = pair.Value.SWVersion;
                    assetDataLoggerHeader.TickTimeDataLogDownload = pair.Value.DeviceTickTime;
                    assetDataLoggerHeader.MachineTimeDataLogDownload = pair.Value.MachineTime;

                    assetDataLogger.Header = assetDataLoggerHeader;

                    List<AssetDataLoggersDataLoggerDataLoggerModule> assetDataLoggerModuleList = new List<AssetDataLoggersDataLoggerDataLoggerModule>();
                    foreach (Module module in pair.Value.DataLogModules)
                    {
                        AssetDataLoggersDataLoggerDataLoggerModule assetDataLoggerModule = new AssetDataLoggersDataLoggerDataLoggerModule();
                        assetDataLoggerModule.ID = CustomBitConverter.GetBytes(module.ID);
                        assetDataLoggerModule.Version = CustomBitConverter.GetBytes(module.ModuleVersion);

                        List<AssetDataLoggersDataLoggerDataLoggerModuleDataBlock> assetDataLoggerModuleDataBlockList = new List<AssetDataLoggersDataLoggerDataLoggerModuleDataBlock>();
                        foreach (DataBlock dataBlock in module.DataBlocks)
                        {
                            AssetDataLoggersDataLoggerDataLoggerModuleDataBlock assetDataLoggerModuleDataBlock = new AssetDataLoggersDataLoggerDataLoggerModuleDataBlock();
                            assetDataLoggerModuleDataBlock.ID = CustomBitConverter.GetBytes(dataBlock.ID);

                            List<AssetDataLoggersDataLoggerDataLoggerModuleDataBlockRow> dataBlockRowList = new List<AssetDataLoggersDataLoggerDataLoggerModuleDataBlockRow>();
                            // Each stored row becomes one Row element holding its raw bytes
                            // unchanged.
                            foreach (byte[] rowData in dataBlock.RowDataList)
                            {
                                AssetDataLoggersDataLoggerDataLoggerModuleDataBlockRow row = new AssetDataLoggersDataLoggerDataLoggerModuleDataBlockRow();
                                row.Data = rowData;
                                dataBlockRowList.Add(row);
                            }
                            assetDataLoggerModuleDataBlock.Row = dataBlockRowList.ToArray();

                            assetDataLoggerModuleDataBlockList.Add(assetDataLoggerModuleDataBlock);
                        }
                        assetDataLoggerModule.DataBlock = assetDataLoggerModuleDataBlockList.ToArray();

                        assetDataLoggerModuleList.Add(assetDataLoggerModule);
                    }
                    assetDataLogger.DataLoggerModule = assetDataLoggerModuleList.ToArray();

                    assetDataLoggerList.Add(assetDataLogger);
                }
                assetDataLoggers.DataLogger = assetDataLoggerList.ToArray();

                string dlfFilename = String.Format(@"{0}\{1}_{{{2}}}.dlf", Path.GetDirectoryName(acfFilename), Path.GetFileNameWithoutExtension(acfFilename), DateTime.Now.Ticks);

                DLFDataProvider.SaveDataLoggerData(dlfFilename, assetDataLoggers);
            }
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// Keyed by asset ID. SaveConfiguration writes one DataLogger element per entry, and an
        /// empty map means no DLF file is written.
        /// </summary>
        protected Dictionary<ushort, DataLoggerDataProvider> _assetIDToDataLoggerMap = new Dictionary<ushort, DataLoggerDataProvider>();

        #endregion
    }
}
