/*
 * Builds the per-actuator configuration model from ADF data. After Init supplies the
 * type-code-and-version metadata map, GetConfigurationModel loads the Actuator document through
 * ADFDataProvider and turns its data definition into a DataModel of assets, files, objects and
 * indexes. It then builds device info, data logger sections and a nested configuration node tree
 * from the UI definition, and joins them into a ConfigurationModel. Built models are kept in a
 * static two-level cache, and callers always get a Clone of the cached instance. The DataModel
 * must be built first, because every UI part resolves its index references against it. Display
 * strings go through GetCultureSpecificInfo, which prefers a resource for the current UI culture
 * over the ADF's default text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Dorrero.InsightII.ActuatorResources;
using Dorrero.InsightII.Schema.ADFSchema;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.DataClient.Exceptions;
using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.DataClient.Models.DataLoggers;

namespace Dorrero.InsightII.DataClient.Models
{
   /// <summary>
   /// Static class, so the metadata map and the model cache below are shared by every caller in the
   /// process for its whole lifetime.
   /// </summary>
   public static class ConfigurationModelParseUtil
   {
      #region Static variables to hold constant values
      /// <summary>
      /// Set by Init. GetConfigurationModel is the only method here that checks it; CreateDataModel
      /// and GetHeaderLabelsTitles index the metadata map directly.
      /// </summary>
      private static bool _isInitialized = false;
      private static string _currentActuatorType = string.Empty;
      private static int _currentActuatorVersion = 0;
      /// <summary>
      /// Two-level cache keyed first by actuator type code and then by software version. Each entry
      /// is the master ConfigurationModel for that pair and is never handed out directly, only
      /// cloned. Entries are only ever added, never removed or replaced, so a master stays for the
      /// life of the process once it is built.
      /// </summary>
      private static Dictionary<byte, Dictionary<int, ConfigurationModel>> _actuatorTypeToVersionModelCache =
                     new Dictionary<byte, Dictionary<int, ConfigurationModel>>();
      /// <summary>
      /// Supplied by Init. It maps type code, then version, to the ADFMetaData whose ADFFileName
      /// names the ADF to load. Every lookup uses the indexer, so an unknown type code or version
      /// raises KeyNotFoundException. Before Init the field is null, and any lookup raises
      /// NullReferenceException.
      /// </summary>
      private static Dictionary<byte, Dictionary<int, ADFMetaData>> _mapDeviceNameToDeviceVersionMetaData = null;
      #endregion Static variables to hold constant values

      #region Public Functions
      /// <summary>
      /// Keeps a reference to the caller's dictionary rather than a copy, so later changes the
      /// caller makes to it are seen here. Calling Init again swaps the map and sets the flag but
      /// does not clear the model cache, so models built from the earlier map stay cached under
      /// their keys.
      /// </summary>
      public static void Init( Dictionary<byte, Dictionary<int, ADFMetaData>> mapDeviceNameToDeviceVersionMetaData )
      {
         _mapDeviceNameToDeviceVersionMetaData = mapDeviceNameToDeviceVersionMetaData;
         _isInitialized = true;
      }

      /// <summary>
      /// Public entry point for a full model. It checks that Init ran, gets a clone from
      /// FillConfigurationModelCache, and calls SubscribeIndexData on that clone's device info
      /// before returning it. For example, two calls with type code 3 and version 2 parse the ADF
      /// only on the first call; the second returns a new clone of the cached master built by the
      /// first.
      /// </summary>
      public static ConfigurationModel GetConfigurationModel( byte actuatorTypeCode, int actuatorVersion )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'GetConfigurationModel' to fetch configuration model.");
         // Without this guard the metadata map would still be null and the cache fill would fail
         // with a less helpful NullReferenceException deep inside the lookup.
         if( !_isInitialized )
         {
            throw new InvalidOperationException( "Cannot fetch configuration model before initializing parser utility." );
         }

         _currentActuatorVersion = actuatorVersion;

         // Any exception raised while building a model on a cache miss leaves this method
         // unhandled, and nothing is cached for that type and version.
         ConfigurationModel configurationModel = FillConfigurationModelCache( actuatorTypeCode, actuatorVersion );

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'GetConfigurationModel'. Function executed successfully.");
         // The subscription is made on the returned clone, not on the cached master, and it runs
         // after the exit trace message has already been written.
         configurationModel.GetDeviceInfo().SubscribeIndexData();

         return configurationModel;
      }

      #region Focused
      /// <summary>
      /// Builds only the DataModel for a type code and version. It bypasses the model cache, so
      /// each call reloads the ADF through ADFDataProvider and parses its data definition again. It
      /// does not check the init flag, so before Init the map lookup raises NullReferenceException.
      /// </summary>
      public static DataModel CreateDataModel( byte actuatorTypeCode, int actuatorVersion )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'CreateDataModel'.");
         DataModel dataModel = null;
         Actuator actuatorData = ADFDataProvider.GetADFData( _mapDeviceNameToDeviceVersionMetaData[actuatorTypeCode][actuatorVersion].ADFFileName );//Fetch 'ActuatorData' object from data provider

         // Bad assets, files, objects or indexes are logged and left out inside ExtractDataModel,
         // so this call returns a model even when parts of the definition are invalid.
         ExtractDataModel( actuatorData, out dataModel );
         LogWriter.Write(LogWriter.Level.TRACE, "Leaving function 'CreateDataModel'.");

         return dataModel;
      }
      #endregion Focused
      #endregion Public Functions

      #region Private Functions

      /// <summary>
      /// On a cache hit it returns a clone of the stored master. On a miss it runs the full build
      /// in a fixed order, stores the new model as master and returns a clone of it, so callers
      /// never get the stored instance. The DataModel comes first because GetDeviceInfo,
      /// ExtractDataLoggerSections and CreateConfigurationHierarchy all look indexes up in it.
      /// </summary>
      private static ConfigurationModel FillConfigurationModelCache( byte actuatorTypeCode, int actuatorVersion )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'FillConfigurationModelCache'.");
         ConfigurationModel configModel = null;

         // Both levels must be tested. Testing only the type code would let the inner indexer
         // throw KeyNotFoundException for a version of that type that has not been cached yet.
         if( _actuatorTypeToVersionModelCache.ContainsKey( actuatorTypeCode ) && _actuatorTypeToVersionModelCache[actuatorTypeCode].ContainsKey( actuatorVersion ) )
         {
            //if yes then just fetch the same and return
            configModel = _actuatorTypeToVersionModelCache[actuatorTypeCode][actuatorVersion].Clone() as ConfigurationModel;
         }
         else
         {
            DataModel dataModel = null;

            //Fetch 'ActuatorData' object from data provider
            Actuator actuatorData = ADFDataProvider.GetADFData( _mapDeviceNameToDeviceVersionMetaData[actuatorTypeCode][actuatorVersion].ADFFileName );

            //Extract the data model from the file
            ExtractDataModel( actuatorData, out dataModel );

            //Extract device information/obhect from file and ADF meta data object
            DeviceInfo deviceInfo = null;
            // The serial number and valve tag indexes are looked up in the data model just built,
            // so they reflect which indexes survived extraction.
            GetDeviceInfo( _mapDeviceNameToDeviceVersionMetaData[actuatorTypeCode][actuatorVersion], actuatorData, dataModel, out deviceInfo );

            //Extract thedata logger section node and its children
            ICollection<DataLoggerSection> dataLoggerSections = null;
            string dataLoggerRootHeaderKey;
            // The out string gets the culture-resolved display text of the logger collection
            // header. It stays empty when the ADF defines no data logger section collection.
            ExtractDataLoggerSections( actuatorData, dataModel, out dataLoggerRootHeaderKey, out dataLoggerSections );

            //Recursively Extracts the configuration containers
            ConfigurationBlocks.ConfigurationLevel1Node configHierarchy = null;
            // Raises a plain Exception when the root node's index is absent from the data model.
            // No handler in this class catches it, so the whole build fails and nothing is cached.
            CreateConfigurationHierarchy( dataModel, actuatorData, out configHierarchy );

            //Create new configuration model
            UIModel uiModel = new UIModel( configHierarchy, dataLoggerRootHeaderKey, dataLoggerSections );
            // The model receives the same ADFMetaData instance that is held in the metadata map,
            // not a copy of it.
            configModel = new ConfigurationModel( deviceInfo, dataModel, uiModel, _mapDeviceNameToDeviceVersionMetaData[actuatorTypeCode][actuatorVersion] );

            //Fill cache
            if( !_actuatorTypeToVersionModelCache.ContainsKey( actuatorTypeCode ) )
            {
               // The inner dictionary for a type code is created lazily, when the first version of
               // that type is built.
               _actuatorTypeToVersionModelCache[actuatorTypeCode] = new Dictionary<int, ConfigurationModel>();
            }

            // Add would throw on a duplicate key. This point is reached only after the lookup
            // above missed for this pair, so in a single call the key is new.
            _actuatorTypeToVersionModelCache[actuatorTypeCode].Add( actuatorVersion, configModel );

            //Create a clone of the object before returning
            configModel = _actuatorTypeToVersionModelCache[actuatorTypeCode][actuatorVersion].Clone() as ConfigurationModel;
         }

         return configModel;
      }

      #region Focused functions
      /// <summary>
      /// Builds the DeviceInfo from the ADF device info block. It resolves the culture-specific
      /// device type name, takes the serial number and valve tag index references and resolves them
      /// against the DataModel, and reads the language slot counts. Only the device type display
      /// value is passed to the constructor; the other resolved strings stay local.
      /// </summary>
      private static void GetDeviceInfo( ADFMetaData adfMetaData, Actuator actuatorData, DataModel dataModel, out DeviceInfo deviceInfo )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'GetDeviceInfo' to fetch device information for configuration model.");

         deviceInfo = new DeviceInfo();

         ActuatorDeviceInfo deviceInfoModel = actuatorData.DeviceInfo;

         //Device type fecthing
         string deviceTypeKey, deviceTypeValue = string.Empty;
         // The device type name comes through the culture lookup, so DeviceInfo gets the
         // translated text when a resource exists for the current UI culture.
         GetCultureSpecificInfo( deviceInfoModel.DeviceTypeDesc.CS_DEVICE_TYPE_HEADER_NAME, out deviceTypeKey, out deviceTypeValue );

         //Serial numnber fecthing
         string serialNumberKey, serialNumberValue = string.Empty;
         // Only the reference string is kept here. It is resolved later through dataModel.GetIndex
         // when the DeviceInfo is constructed.
         string serialNoDataIndexRef = deviceInfoModel.SerialNo.IndexReference;
         GetCultureSpecificInfo( deviceInfoModel.SerialNo.CS_DISPLAY_ID, out serialNumberKey, out serialNumberValue );

         //Valve tag fectching
         string valveTagKey, valveTagValue = string.Empty;
         string valveTagDataIndexRef = deviceInfoModel.ValveTag.IndexReference;
         GetCultureSpecificInfo( deviceInfoModel.ValveTag.CS_DISPLAY_ID, out valveTagKey, out valveTagValue );

         //language slots
         ushort mainSlots = 0, auxSlots = 0;
         // LanguageSlots is optional in the ADF. When it is missing, both the main and auxiliary
         // slot counts stay 0.
         if( deviceInfoModel.LanguageSlots != null )
         {
            mainSlots = deviceInfoModel.LanguageSlots.MainLanguageSlots;
            auxSlots = deviceInfoModel.LanguageSlots.AuxiliaryLanguageSlots;
         }

         // The help path is the ADF store path joined to HelpPath with the platform separator. For
         // example, a store path "store" and HelpPath "h.chm" give "store\h.chm" on Windows.
         // SwVersion is cast to int for the constructor.
         deviceInfo = new DeviceInfo( adfMetaData, deviceTypeValue, GlobalConstants.ADF_STORE_PATH + Path.DirectorySeparatorChar + deviceInfoModel.HelpPath,
                         dataModel.GetIndex( serialNoDataIndexRef ), dataModel.GetIndex( valveTagDataIndexRef ),
                         deviceInfoModel.DeviceTypeDesc.DeviceTypeCode,
                         (int)deviceInfoModel.DeviceTypeDesc.SwVersion, mainSlots, auxSlots );
         // FirmwareIdentifier is not a constructor argument, so it is set on the finished object
         // afterwards.
         deviceInfo.FirmwareIdentifier = deviceInfoModel.FirmwareIdentifier;

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'GetDeviceInfo'.");
      }

      /// <summary>
      /// Public, and also used by CreateDataModel. It walks each asset in the data definition and
      /// adds each Asset that CreateAsset produces to a new DataModel. An asset that throws is
      /// logged and skipped, and the walk continues with the next asset. Known definition errors
      /// log as warnings; any other exception is logged in full.
      /// </summary>
      public static void ExtractDataModel( Actuator actuatorData, out DataModel dataModel )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'ExtractDataModel'.");
         dataModel = new DataModel();
         Asset tmpAsset;

         ActuatorDataDefinition dataDefinition = actuatorData.DataDefinition;
         foreach( ActuatorDataDefinitionAsset assetModel in dataDefinition.AssetCollection )
         {
            // This reset is needed because an out argument keeps its previous value when the
            // callee throws before assigning it. Without the reset, a failed asset could re-add
            // the asset from the previous pass.
            tmpAsset = null;
            try
            {
               CreateAsset( assetModel, dataModel, out tmpAsset );
            }
            catch( InvalidIndexLengthException exc )
            {
               LogWriter.Write( LogWriter.Level.WARNING, exc.Message );
            }
            catch( InvalidDataDefinitionException exc )
            {
               LogWriter.Write( LogWriter.Level.WARNING, exc.Message );
            }
            catch( Exception exc )
            {
               LogWriter.Write( exc );
            }

            // Only assets that were fully created reach the DataModel; a skipped asset contributes
            // no Asset entry.
            if( tmpAsset != null )
            {
               dataModel.AddAsset( tmpAsset );
            }
         }

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'ExtractDataModel'.");
      }

      /// <summary>
      /// Converts the byte-array IDs to ushort with CustomBitConverter, reading from offset 0. It
      /// then builds the Asset and adds each file that CreateFile produces. Objects inside those
      /// files are registered in the DataModel by CreateFile itself, so the data model is filled
      /// during this walk, not afterwards.
      /// </summary>
      private static void CreateAsset( ActuatorDataDefinitionAsset assetNode, DataModel dataModel, out Asset assetObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'CreateAsset'.");

         ushort assetID = CustomBitConverter.ToUInt16( assetNode.ID, 0 );
         ushort? firmwareFileID = null;
         ushort? dataLoggerFileID = null;

         // The firmware upgrade file ID and the data logger file ID are optional. Each stays null
         // when its byte array is absent.
         if( assetNode.FirmwareUpgradeFileID != null )
         {
            firmwareFileID = CustomBitConverter.ToUInt16( assetNode.FirmwareUpgradeFileID, 0 );
         }

         if( assetNode.DataLoggerFileID != null )
         {
            dataLoggerFileID = CustomBitConverter.ToUInt16( assetNode.DataLoggerFileID, 0 );
         }

         assetObject = new Asset { ID = assetID, FirmwareFileID = firmwareFileID, DataLoggerFileID = dataLoggerFileID,
                                   Name = assetNode.Name, AssetBootDeviceTypeCode = assetNode.AssetDeviceBootTypeCode, 
                                   AssetDeviceTypeCode = assetNode.AssetDeviceTypeCode, AssetSWVersion = assetNode.AssetSwVersion,
                                   AssetFirmwareIdentifier = assetNode.AssetFirmwareIdentifier };

         // When the ADF gives no upgrade flags, both flags default to true, so reconnect and
         // authentication are treated as required.
         if( assetNode.FirmwareUpgradeFlags != null )
         {
            assetObject.FirmwareUpgrade_IsReconnectRequired = assetNode.FirmwareUpgradeFlags.IsReconnectRequired;
            assetObject.FirmwareUpgrade_IsAuthenticationRequired = assetNode.FirmwareUpgradeFlags.IsAuthenticationRequired;
         }
         else
         {
            assetObject.FirmwareUpgrade_IsReconnectRequired = true;
            assetObject.FirmwareUpgrade_IsAuthenticationRequired = true;
         }

         AssetFile assetFile;
         foreach( ActuatorDataDefinitionAssetFile fileNode in assetNode.FileCollection )
         {
            // The reset is needed for the same reason as in the asset loop: a throwing CreateFile
            // leaves the out variable unassigned, and the stale file must not be added again.
            assetFile = null;
            try
            {
               CreateFile( fileNode, dataModel, assetID, out assetFile );
            }
            catch( InvalidDataDefinitionException exc )
            {
               LogWriter.Write( LogWriter.Level.WARNING, exc.Message );
            }
            catch( Exception exc )
            {
               LogWriter.Write( exc );
            }

            if( assetFile != null )
            {
               assetObject.AddFile( assetFile );
            }
         }

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'CreateAsset'.");
      }

      /// <summary>
      /// Builds an AssetFile tagged with its asset ID. Each object that CreateActuatorObject
      /// produces is added both to the shared DataModel and to this file, so the same object
      /// instance is reachable from both places.
      /// </summary>
      private static void CreateFile( ActuatorDataDefinitionAssetFile fileNode, DataModel dataModel, ushort assetId, out AssetFile assetFileObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'CreateFile'.");

         ushort fileID = CustomBitConverter.ToUInt16( fileNode.ID, 0 );
         ushort calibrationFileID = CustomBitConverter.ToUInt16( fileNode.CalibrationFileID, 0 );

         assetFileObject = new AssetFile { ID = fileID, AssetID = assetId, CalibrationFileID = calibrationFileID  };
         ActuatorObject tmpActuatorObject;
         foreach( ActuatorDataDefinitionAssetFileObject objectNode in fileNode.ObjectCollection )
         {
            // The reset stops an object that failed from reusing the previous iteration's value,
            // since the out variable keeps that value when the callee throws.
            tmpActuatorObject = null;

            try
            {
               CreateActuatorObject( objectNode, assetId, fileID, out tmpActuatorObject );
            }
            catch( InvalidDataDefinitionException exc )
            {
               LogWriter.Write( LogWriter.Level.WARNING, exc.Message );
            }
            catch( Exception exc )
            {
               LogWriter.Write( exc );
            }

            if( tmpActuatorObject != null )
            {
               // Objects are registered in the DataModel as soon as they are built. Later UI
               // parsing finds their indexes through this registration.
               dataModel.AddObject( tmpActuatorObject );
               assetFileObject.AddObject( tmpActuatorObject );
            }
         }

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'CreateFile'.");
      }

      /// <summary>
      /// Builds an ActuatorObject and adds every index from CreateActuatorIndexCollection to it.
      /// One index node can yield several ActuatorIndex entries, one per boolean bit. A node that
      /// throws is logged and skipped without affecting the other indexes of the object.
      /// </summary>
      private static void CreateActuatorObject( ActuatorDataDefinitionAssetFileObject objectNode, ushort assetID, ushort fileID, out ActuatorObject actuatorObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'CreateObject'.");
         ushort objectID = CustomBitConverter.ToUInt16( objectNode.ID, 0 );

         actuatorObject = new ActuatorObject { Id = objectID, AssetID = assetID, FileID = fileID };

         ICollection<ActuatorIndex> tmpActuatorIndexList;
         foreach( ActuatorDataDefinitionAssetFileObjectIndex indexNode in objectNode.IndexCollection )
         {
            // The reset matters because the callee assigns its out list only on success. A node
            // that fails therefore leaves null here, and nothing is added for it.
            tmpActuatorIndexList = null;

            try
            {
               CreateActuatorIndexCollection( indexNode, assetID, fileID, objectID, out tmpActuatorIndexList );
            }
            catch( InvalidIndexLengthException exc )
            {
               LogWriter.Write( LogWriter.Level.WARNING, exc.Message );
            }
            catch( InvalidDataDefinitionException exc )
            {
               LogWriter.Write( LogWriter.Level.WARNING, exc.Message );
            }
            catch( Exception exc )
            {
               LogWriter.Write( exc );
            }

            // An empty list arises when the node's data type matches none of the handled choices.
            // It is skipped the same way a failed node is.
            if( tmpActuatorIndexList != null && tmpActuatorIndexList.Count > 0 )
            {
               foreach( ActuatorIndex index in tmpActuatorIndexList )
               {
                  actuatorObject.AddIndex( index );
               }
            }
         }

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'CreateObject'.");
      }

      /// <summary>
      /// Turns one index node into ActuatorIndex entries according to its data type choice. A
      /// boolean node gives one entry per bit entry; string, hex string, integer and unsigned
      /// integer nodes give one entry each. Integer ranges are parsed into the CLR type that
      /// matches NoOfBytes (1, 2 or 4). A range that does not fit, or any other byte count, raises
      /// InvalidDataDefinitionException, and the out list is assigned only when the method finishes
      /// normally.
      /// </summary>
      private static void CreateActuatorIndexCollection( ActuatorDataDefinitionAssetFileObjectIndex indexNode,
                                          ushort assetID, ushort fileID, ushort objectID, 
                                          out ICollection<ActuatorIndex> actuatorIndexCollectionRef )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'CreateActuatorIndex'.");
         List<ActuatorIndex> actuatorIndexList = new List<ActuatorIndex>();

         bool isReadOnly = false;
         bool isDynamic = false;

         ActuatorDataDefinitionAssetFileObjectIndexIndexBehaviour indexBehavior = indexNode.IndexBehaviour;
         // The behaviour element holds a single boolean under a choice. When the choice is
         // hasDataLoggerBitIndex the value sets IsDynamic; otherwise it sets IsReadOnly. So an
         // index can get at most one of the two flags set to true.
         if( indexBehavior.ItemElementName == ItemChoiceType.hasDataLoggerBitIndex )
         {
            isDynamic = indexBehavior.Item;
         }
         else
         {
            isReadOnly = indexBehavior.Item;
         }
         
         // Every branch that adds an entry sets its own data type first, so this starting value is
         // always overwritten before any entry is built.
         DataTypeDefinition indexDataType = DataTypeDefinition.INTEGER_32;
         IIndexConstraint indexConstraint = null;
         if( indexNode.DataType.Item is DataTypeBooleanDataType )
         {
            DataTypeBooleanDataType boolDataType = (DataTypeBooleanDataType)indexNode.DataType.Item;

            indexDataType = DataTypeDefinition.BOOLEAN;
            // Each bit entry becomes its own ActuatorIndex that shares the node's ID and byte
            // length but has its own bit name and byte and bit position. For example, a 2-byte
            // node with three bit entries yields three indexes with the same ID.
            foreach( DataTypeBooleanDataTypeBooleanEntry booleanEntry in boolDataType.BooleanCollection )
            {
               // ByteIndex is zero-based, so with NoOfBytes 2 only 0 and 1 pass. A ByteIndex of 2
               // throws, and because the throw leaves the method, the whole node is lost,
               // including bits built earlier in this loop.
               if( booleanEntry.ByteIndex >= indexNode.NoOfBytes )
               {
                  throw new InvalidDataDefinitionException( string.Format( "The zero based 'booleanByteIndex' : {0}, value exceeds/equals the defined index length field : {1}.",
                                                            booleanEntry.ByteIndex, indexNode.NoOfBytes ) );
               }

               indexConstraint = new IndexBooleanConstraint { BitIndex = booleanEntry.BitIndex, ByteIndex = booleanEntry.ByteIndex };
               ActuatorIndex actuatorIndex = new ActuatorIndex
               {
                  ID = indexNode.ID,
                  ObjectID = objectID,
                  AssetID = assetID,
                  FileID = fileID,
                  Name = booleanEntry.INDEX_BIT_NAME,
                  Length = indexNode.NoOfBytes,
                  IndexDataType = indexDataType,
                  BaseDataTypeConstraint = indexConstraint,
                  IsDynamic = isDynamic,
                  IsReadOnly = isReadOnly,
               };
               actuatorIndexList.Add( actuatorIndex );
            }
         }
         else if( indexNode.DataType.Item is DataTypeStringDataType )
         {
            indexDataType = DataTypeDefinition.STRING;
            DataTypeStringDataType stringDataType = (DataTypeStringDataType)indexNode.DataType.Item;
            // Without string constraints, any characters are allowed, null is allowed, and the
            // maximum length equals the index's byte count.
            if( stringDataType.Constraints != null )
            {
               indexConstraint = new IndexStringConstraint
               {
                  InvalidCharacters = stringDataType.Constraints.Item.InvalidCharacters,
                  IsNullAllowed = stringDataType.Constraints.Item.IsNullAllowed,
                  MaxLength = indexNode.NoOfBytes
               };
            }
            else
            {
               indexConstraint = new IndexStringConstraint
               {
                  InvalidCharacters = null,
                  IsNullAllowed = true,
                  MaxLength = indexNode.NoOfBytes
               };
            }
            ActuatorIndex actuatorIndex = new ActuatorIndex
            {
               ID = indexNode.ID,
               ObjectID = objectID,
               AssetID = assetID,
               FileID = fileID,
               Name = indexNode.NAME,
               Length = indexNode.NoOfBytes,
               IndexDataType = indexDataType,
               BaseDataTypeConstraint = indexConstraint,
               IsDynamic = isDynamic,
               IsReadOnly = isReadOnly,
            };
            actuatorIndexList.Add( actuatorIndex );
         }
         else if( indexNode.DataType.Item is DataTypeHexStringDataType )
         {
            DataTypeHexStringDataType stringDataType = (DataTypeHexStringDataType)indexNode.DataType.Item;
            indexDataType = DataTypeDefinition.HEX_STRING;

            // With constraints, only IsNullAllowed is taken from the ADF. Without them, null is
            // allowed. In both cases the maximum length is the byte count.
            if( stringDataType.Constraints != null )
            {
               indexConstraint = new IndexHexStringConstraint
               {
                  IsNullAllowed = stringDataType.Constraints.Item.IsNullAllowed,
                  MaxLength = indexNode.NoOfBytes
               };
            }
            else
            {
               indexConstraint = new IndexStringConstraint
               {
                  IsNullAllowed = true,
                  MaxLength = indexNode.NoOfBytes
               };
            }
            ActuatorIndex actuatorIndex = new ActuatorIndex
            {
               ID = indexNode.ID,
               ObjectID = objectID,
               AssetID = assetID,
               FileID = fileID,
               Name = indexNode.NAME,
               Length = indexNode.NoOfBytes,
               IndexDataType = indexDataType,
               BaseDataTypeConstraint = indexConstraint,
               IsDynamic = isDynamic,
               IsReadOnly = isReadOnly,
            };
            actuatorIndexList.Add( actuatorIndex );
         }
         else if( indexNode.DataType.Item is DataTypeIntegerDataType )
         {
            DataTypeIntegerDataType integerDataType = (DataTypeIntegerDataType)indexNode.DataType.Item;
            // Min and Max are turned into strings and parsed again into the sized type, so a value
            // outside that type surfaces as an OverflowException from Parse. For example,
            // NoOfBytes 1 with Max 200 fails sbyte.Parse, because sbyte stops at 127.
            string minVal = integerDataType.Constraints.Item.Min.ToString();
            string maxVal = integerDataType.Constraints.Item.Max.ToString();

            try
            {
               // Any byte count other than 1, 2 or 4, such as 3 or 8, falls to the default case.
               // That InvalidDataDefinitionException is not caught by the OverflowException
               // handler below, so it propagates unchanged.
               switch( indexNode.NoOfBytes )
               {
                  case 1:
                     {
                        indexDataType = DataTypeDefinition.INTEGER;
                        sbyte minimum = sbyte.Parse( minVal );
                        sbyte maximum = sbyte.Parse( maxVal );

                        indexConstraint = new IndexIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                        break;
                     }
                  case 2:
                     {
                        indexDataType = DataTypeDefinition.INTEGER_16;
                        short minimum = short.Parse( minVal );
                        short maximum = short.Parse( maxVal );

                        indexConstraint = new IndexIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                        break;
                     }
                  case 4:
                     {
                        indexDataType = DataTypeDefinition.INTEGER_32;
                        int minimum = int.Parse( minVal );
                        int maximum = int.Parse( maxVal );

                        indexConstraint = new IndexIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                        break;
                     }
                  default: throw new InvalidDataDefinitionException( string.Format( "The NoOfBytes value : {0}, declared for the integer data type : {1} is invalid.", indexNode.NoOfBytes, indexNode.NAME ) );
               }

               ActuatorIndex actuatorIndex = new ActuatorIndex
               {
                  ID = indexNode.ID,
                  ObjectID = objectID,
                  AssetID = assetID,
                  FileID = fileID,
                  Name = indexNode.NAME,
                  Length = indexNode.NoOfBytes,
                  IndexDataType = indexDataType,
                  BaseDataTypeConstraint = indexConstraint,
                  IsDynamic = isDynamic,
                  IsReadOnly = isReadOnly,
               };
               actuatorIndexList.Add( actuatorIndex );
            }
            catch( OverflowException exc )
            {
               LogWriter.Write( exc );
               throw new InvalidDataDefinitionException( "Range defined for the integer is not within the defined bytes length.", exc );
            }
         }
         else if( indexNode.DataType.Item is DataTypeUnsignedIntegerDataType )
         {
            DataTypeUnsignedIntegerDataType unsignedIntergerType = (DataTypeUnsignedIntegerDataType)indexNode.DataType.Item;
            // Same string round trip as for signed integers. Here a negative bound also fails:
            // with NoOfBytes 1, a Min of -1 makes byte.Parse throw OverflowException, since byte
            // covers only 0 to 255.
            string minVal = unsignedIntergerType.Constraints.Item.Min.ToString();
            string maxVal = unsignedIntergerType.Constraints.Item.Max.ToString();

            try
            {
               switch( indexNode.NoOfBytes )
               {
                  case 1:
                     {
                        indexDataType = DataTypeDefinition.UNSIGNED_INTEGER_8;
                        byte minimum = byte.Parse( minVal );
                        byte maximum = byte.Parse( maxVal );
                        
                        indexConstraint = new IndexUIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                        break;
                     }
                  case 2:
                     {
                        indexDataType = DataTypeDefinition.UNSIGNED_INTEGER_16;
                        ushort minimum = ushort.Parse( minVal );
                        ushort maximum = ushort.Parse( maxVal );

                        indexConstraint = new IndexUIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                        break;
                     }
                  case 4:
                     {
                        indexDataType = DataTypeDefinition.UNSIGNED_INTEGER_32;
                        uint minimum = uint.Parse( minVal );
                        uint maximum = uint.Parse( maxVal );

                        indexConstraint = new IndexUIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                        break;
                     }
                  default: throw new InvalidDataDefinitionException( string.Format( "The NoOfBytes value : {0}, declared for the integer data type : {1} is invalid.", indexNode.NoOfBytes, indexNode.NAME ) );
               }
               ActuatorIndex actuatorIndex = new ActuatorIndex
               {
                  ID = indexNode.ID,
                  ObjectID = objectID,
                  AssetID = assetID,
                  FileID = fileID,
                  Name = indexNode.NAME,
                  Length = indexNode.NoOfBytes,
                  IndexDataType = indexDataType,
                  BaseDataTypeConstraint = indexConstraint,
                  IsDynamic = isDynamic,
                  IsReadOnly = isReadOnly,
               };
               actuatorIndexList.Add( actuatorIndex );
            }
            catch( OverflowException exc )
            {
               LogWriter.Write( exc );
               throw new InvalidDataDefinitionException( "Range defined for the integer is not within the defined bytes length.", exc );
            }
         }

         // Reached only on normal completion, so a caller whose call threw keeps the null it set
         // before the call.
         actuatorIndexCollectionRef = actuatorIndexList;
         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'CreateActuatorIndex'.");
      }

      /// <summary>
      /// Builds one DataLoggerSection per logger section in the UI definition. Within each section,
      /// entries are collected in a fixed order: event logs, generic data logs, settings logs, the
      /// single optional Bluetooth log, and finally miscellaneous and maintenance logs. That order
      /// becomes the order of the section's entry list. Nothing here catches exceptions, so a bad
      /// logger definition aborts the whole model build, unlike the data definition walk.
      /// </summary>
      private static void ExtractDataLoggerSections( Actuator actuatorData, DataModel dataModel,
                                                      out string rootHeaderDisplayName, out ICollection<DataLoggerSection> dataLoggerSections )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'ExtractDataLoggerSections'.");
         rootHeaderDisplayName = string.Empty;

         // Without a collection the method returns an empty section list and leaves the header
         // display text empty. UIModel receives these unchanged.
         if( actuatorData.UIDefinition.ConfigNodeLevel1.DataLoggerSectionCollection == null )
         {
            dataLoggerSections = new List<DataLoggerSection>();
            return;
         }
         ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollection dataLoggerSectionCollectionModel = actuatorData.UIDefinition.ConfigNodeLevel1.DataLoggerSectionCollection;
         string dataLoggerSectionCollectionHeaderKey;
         // Only the display value of the collection header goes back to the caller; its key stays
         // in a local variable.
         GetCultureSpecificInfo( dataLoggerSectionCollectionModel.CS_DATA_LOGGER_SECTION_COLLECTION_HEADER, out dataLoggerSectionCollectionHeaderKey, out rootHeaderDisplayName );

         dataLoggerSections = new List<DataLoggerSection>();
         // A collection with a null or empty section array yields an empty list but still returns
         // the resolved header text.
         if( dataLoggerSectionCollectionModel.DataLoggerSection != null && dataLoggerSectionCollectionModel.DataLoggerSection.Length > 0 )
         {
            string dataLoggerSectionInternalKey, dataLoggerSectionInternalID = string.Empty;
            List<DataLoggerBaseModel> dataLoggerEntries;
            DataLoggerBaseModel tmpDataLoggerEntry;

            string dataLoggerDisplayName, dataLoggerID;
            DataLoggerEntry dataLoggerTypeDescriptor;
            foreach( ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSection dataLoggerSectionModel in dataLoggerSectionCollectionModel.DataLoggerSection )
            {
               ushort currentAssetReference = CustomBitConverter.ToUInt16( dataLoggerSectionModel.AssetReference, 0 );
               // The section's culture key and its display value are both passed to the
               // DataLoggerSection constructor below.
               GetCultureSpecificInfo( dataLoggerSectionModel.CS_DATA_LOGGER_SECTION_HEADER, out dataLoggerSectionInternalKey, out dataLoggerSectionInternalID );
               
               dataLoggerEntries = new List<DataLoggerBaseModel>();

               #region Event Logs
               dataLoggerDisplayName = string.Empty;
               if( dataLoggerSectionModel.UIDefinition.EventLog != null && dataLoggerSectionModel.UIDefinition.EventLog.Length > 0 )
               {
                  foreach(ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLog eventLogSection in dataLoggerSectionModel.UIDefinition.EventLog )
                  {
                     GetCultureSpecificInfo( eventLogSection.DataLoggerDetails.CS_DISPLAY_ID, out dataLoggerID, out dataLoggerDisplayName );

                     dataLoggerTypeDescriptor = new DataLoggerEntry
                     {
                        DataLoggerDisplayName = dataLoggerDisplayName,
                        DataLoggerID = dataLoggerID,
                        ModuleID = eventLogSection.DataLoggerDetails.ModuleID,
                        LogType = DataLoggerType.EVENT_LOG
                     };

                     tmpDataLoggerEntry = null;
                     // Every event log in a section receives the same
                     // EventLogAvailableDigitalFieldRefIDs array from the section's UI definition.
                     CreateEventLogViewModel( dataLoggerTypeDescriptor, eventLogSection, 
                                              dataLoggerSectionModel.UIDefinition.EventLogAvailableDigitalFieldRefIDs, out tmpDataLoggerEntry );
                     dataLoggerEntries.Add( tmpDataLoggerEntry );
                  }
               }

               #endregion Event Logs

               #region Data Logs
               if( dataLoggerSectionModel.UIDefinition.DataLogViewer != null && dataLoggerSectionModel.UIDefinition.DataLogViewer.Length > 0 )
               {
                  foreach( ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionDataLogViewer dataLogSection in dataLoggerSectionModel.UIDefinition.DataLogViewer )
                  {
                     GetCultureSpecificInfo( dataLogSection.DataLoggerDetails.CS_DISPLAY_ID, out dataLoggerID, out dataLoggerDisplayName );

                     dataLoggerTypeDescriptor = new DataLoggerEntry
                     {
                        DataLoggerDisplayName = dataLoggerDisplayName,
                        DataLoggerID = dataLoggerID,
                        ModuleID = dataLogSection.DataLoggerDetails.ModuleID,
                        LogType = DataLoggerType.GENERIC_LOG
                     };

                     tmpDataLoggerEntry = null;

                     CreateGenericDataLogViewModel( dataLoggerTypeDescriptor, dataLogSection, out tmpDataLoggerEntry );
                     dataLoggerEntries.Add( tmpDataLoggerEntry );
                  }
               }

               #endregion Data Logs

               #region Settings Logs
               if( dataLoggerSectionModel.UIDefinition.SettingsLog != null && dataLoggerSectionModel.UIDefinition.SettingsLog.Length > 0)
               {
                  foreach( ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionSettingsLog dataLogSection in dataLoggerSectionModel.UIDefinition.SettingsLog )
                  {
                     GetCultureSpecificInfo( dataLogSection.DataLoggerDetails.CS_DISPLAY_ID, out dataLoggerID, out dataLoggerDisplayName );

                     dataLoggerTypeDescriptor = new DataLoggerEntry
                     {
                        DataLoggerDisplayName = dataLoggerDisplayName,
                        DataLoggerID = dataLoggerID,
                        ModuleID = dataLogSection.DataLoggerDetails.ModuleID,
                        LogType = DataLoggerType.SETTINGS_LOG
                     };

                     List<Dorrero.InsightII.DataClient.Models.DataLoggers.SettingsLogViewer.SettingsEntry> settingsCollection =
                        new List<Dorrero.InsightII.DataClient.Models.DataLoggers.SettingsLogViewer.SettingsEntry>();

                     // Each settings parameter pairs an index from the DataModel with its
                     // translated display name.
                     foreach( ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionSettingsLogSettingsParameter settingsEntry in dataLogSection.SettingsParameter )
                     {
                        string settingsName = string.Empty;
                        string culturedNeutralKey;
                        GetCultureSpecificInfo( settingsEntry.CS_DISPLAY_NAME, out culturedNeutralKey, out settingsName );

                        ActuatorIndex referencedIndex = null;
                        // The index is found through the DataModel by its reference string. If the
                        // lookup yields null, the Clone call below throws NullReferenceException,
                        // and with no handler here the model build fails.
                        GetIndexReference( dataModel, settingsEntry.IndexReferencing, out referencedIndex );

                        // The index is cloned, so the settings log holds its own ActuatorIndex,
                        // separate from the instance registered in the DataModel.
                        Dorrero.InsightII.DataClient.Models.DataLoggers.SettingsLogViewer.SettingsEntry tmpSettingEntry
                           = new Dorrero.InsightII.DataClient.Models.DataLoggers.SettingsLogViewer.SettingsEntry( referencedIndex.Clone() as ActuatorIndex, settingsName );
                        settingsCollection.Add( tmpSettingEntry );
                     }

                     tmpDataLoggerEntry = new Dorrero.InsightII.DataClient.Models.DataLoggers.SettingsDataLoggerBaseModel( dataLoggerTypeDescriptor, settingsCollection );
                     dataLoggerEntries.Add( tmpDataLoggerEntry );
                  }
               }
               #endregion Settings Logs

               #region BluetoothLog
               // The Bluetooth log is a single element rather than an array, so each section has
               // at most one Bluetooth entry. That entry carries no view model beyond its
               // descriptor.
               if( dataLoggerSectionModel.UIDefinition.BluetoothLog != null )
               {
                  ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionBluetoothLog bluetoothLog = dataLoggerSectionModel.UIDefinition.BluetoothLog;

                  GetCultureSpecificInfo( bluetoothLog.DataLoggerDetails.CS_DISPLAY_ID, out dataLoggerID, out dataLoggerDisplayName );
                  
                  DataLoggerEntry bluetoothEntry = new DataLoggerEntry
                  {
                     DataLoggerDisplayName = dataLoggerDisplayName,
                     DataLoggerID = dataLoggerID,
                     ModuleID = bluetoothLog.DataLoggerDetails.ModuleID,
                     LogType = DataLoggerType.BLUETOOTH_LOG
                  };

                  DataLoggerBaseModel bluetoothEntryModel = new Dorrero.InsightII.DataClient.Models.DataLoggers.BluetoothDataLoggerBaseModel( bluetoothEntry );

                  dataLoggerEntries.Add( bluetoothEntryModel );
               }
               #endregion BluetoothLog

               #region Maintenance and Miscellaneous Log
               if( dataLoggerSectionModel.UIDefinition.MiscellaneousAndMaintenanceLog != null && dataLoggerSectionModel.UIDefinition.MiscellaneousAndMaintenanceLog.Length > 0 )
               {
                  foreach( ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLog miscLogSection in dataLoggerSectionModel.UIDefinition.MiscellaneousAndMaintenanceLog )
                  {
                     // Unlike the other log types, the ID and display name of a miscellaneous log
                     // come from its UIDefinition's config node ID. Its ModuleID is fixed at 6 for
                     // every entry, instead of being read from logger details.
                     GetCultureSpecificInfo( miscLogSection.UIDefinition.CS_CONFIG_NODE_ID, out dataLoggerID, out dataLoggerDisplayName );

                     dataLoggerTypeDescriptor = new DataLoggerEntry
                     {
                        DataLoggerDisplayName = dataLoggerDisplayName,
                        DataLoggerID = dataLoggerID,
                        ModuleID = 6,
                        LogType = DataLoggerType.MISC_MAINTENANCE_LOG
                     };

                     tmpDataLoggerEntry = null;
                     CreateMiscAndMaintenanceLogViewModel( dataLoggerTypeDescriptor, miscLogSection, out tmpDataLoggerEntry );
                     dataLoggerEntries.Add( tmpDataLoggerEntry );
                  }
               }
               #endregion Maintenance and Miscellaneous Log

               // The asset reference is converted again from the section's byte array, reading
               // from offset 0 like every other ID in this class.
               DataLoggerSection tmpDataLoggerSectionEntry = new DataLoggerSection( dataLoggerSectionInternalKey,
                                                                     CustomBitConverter.ToUInt16( dataLoggerSectionModel.AssetReference, 0 ), 
                                                                     dataLoggerSectionInternalID, dataLoggerEntries );
               dataLoggerSections.Add( tmpDataLoggerSectionEntry );
            }
         }

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'ExtractDataLoggerEntries'.");
      }

      #region Maintenance and Miscellaneous Log Section
      /// <summary>
      /// Order matters here. The data log fields are built first and passed into the
      /// MiscAndMaintenanceDataLoggerBaseModel, because creating each parameter looks its field up
      /// through GetDataLogRef on that model. Only afterwards are the parameter groups built and
      /// attached with SetParamGoupsCollection.
      /// </summary>
      private static void CreateMiscAndMaintenanceLogViewModel( DataLoggerEntry dataLoggerEntry, 
                                                                ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLog miscellaneousAndMaintenanceLogSection,
                                                                out DataLoggerBaseModel dataLoggerBaseModel )
      {
         ICollection<Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.DataLogField> dataLogFieldCollection = null;
         CreateDataLogFieldCollection( miscellaneousAndMaintenanceLogSection, out dataLogFieldCollection );
         dataLoggerBaseModel = new Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceDataLoggerBaseModel( dataLoggerEntry, dataLogFieldCollection );
                  
         ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLogUIDefinition miscLogConfigNode = miscellaneousAndMaintenanceLogSection.UIDefinition;
         Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameterGroups parameterGroupsObject = null;
         MiscLogParameterGroupCollectionMiscLogParameterGroup[] existingParamterGroupCollection = miscLogConfigNode.MiscLogParameterGroupCollection;

         CreateMiscLogParameterGroupsObject( dataLoggerBaseModel, existingParamterGroupCollection, out parameterGroupsObject );
         // The as-cast always succeeds, because the object was created as
         // MiscAndMaintenanceDataLoggerBaseModel just above.
         Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceDataLoggerBaseModel miscDataLoggerBaseModel
            = dataLoggerBaseModel as Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceDataLoggerBaseModel;
         miscDataLoggerBaseModel.SetParamGoupsCollection( parameterGroupsObject );
      }

      /// <summary>
      /// Builds every parameter group from the ADF and keeps only groups with at least one
      /// parameter. The kept groups are exposed through a read-only wrapper over the list.
      /// </summary>
      private static void CreateMiscLogParameterGroupsObject( DataLoggerBaseModel dataLoggerBaseModel, MiscLogParameterGroupCollectionMiscLogParameterGroup[] paramGroupsEntry, 
                                                               out Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameterGroups paramGroups )
      {
         List<Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameterGroup> parameterGroupsCollection = new List<Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameterGroup>();
         Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameterGroup tmpParameterGroup;

         foreach( MiscLogParameterGroupCollectionMiscLogParameterGroup miscLogParameterGroup in paramGroupsEntry )
         {
            tmpParameterGroup = null;

            CreateMiscLogParameterGroupObject( dataLoggerBaseModel, miscLogParameterGroup, out tmpParameterGroup );

            // A group whose parameter list is empty is dropped, so the viewer never receives an
            // empty group header.
            if( tmpParameterGroup != null && tmpParameterGroup.ParameterCollection.Count() != 0 )
            {
               parameterGroupsCollection.Add( tmpParameterGroup );
            }
         }
         
         paramGroups = new Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameterGroups
         {
            MiscAndMaintenanceParameterGroupCollection = parameterGroupsCollection.AsReadOnly()
         };
      }

      /// <summary>
      /// Resolves the group name and builds every parameter in ADF order. There is no try/catch
      /// here, so one invalid parameter throws out through ExtractDataLoggerSections and aborts the
      /// model build.
      /// </summary>
      private static void CreateMiscLogParameterGroupObject( DataLoggerBaseModel dataLoggerBaseModel, MiscLogParameterGroupCollectionMiscLogParameterGroup paramGroupEntry, out Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameterGroup paramGroup )
      {
         string culturalReferencedKey;
         string culturedReferencedValue = string.Empty;
         GetCultureSpecificInfo( paramGroupEntry.CS_GROUP_NAME_ID, out culturalReferencedKey, out culturedReferencedValue );

         List<Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameter> paramterCollection
            = new List<Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameter>();
         Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameter tmpParameter;
         foreach( MiscLogParameterGroupCollectionMiscLogParameterGroupParameter parameterEntry in paramGroupEntry.ParameterCollection )
         {
            tmpParameter = null;

            CreateMiscLogParameterObject( dataLoggerBaseModel, parameterEntry, out tmpParameter );
            paramterCollection.Add( tmpParameter );
         }

         paramGroup = new Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameterGroup( culturalReferencedKey, culturedReferencedValue, paramterCollection );
      }

      /// <summary>
      /// Resolves the display name and view login level, finds the referenced data log field
      /// through the misc model, and then applies the optional scaling factor and decimal places.
      /// Both optional values are refused with InvalidParameterDefinitionException when the field
      /// is boolean, string or hex string, and no caller in this class catches that exception.
      /// </summary>
      private static void CreateMiscLogParameterObject( DataLoggerBaseModel dataLoggerBaseModel, MiscLogParameterGroupCollectionMiscLogParameterGroupParameter parameterEntry,
                                                         out Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameter param )
      {
         string culturalReferencedKey;
         string culturedReferencedValue = string.Empty;
         GetCultureSpecificInfo( parameterEntry.CS_DISPLAY_NAME_ID, out culturalReferencedKey, out culturedReferencedValue );

         // The schema enum is converted by member name, so LoginLevel must have a member with the
         // same name, or Enum.Parse throws ArgumentException.
         LoginLevel loginLevel = GetEnum<LoginLevel>( parameterEntry.ViewLoginLevel.ToString() );

         Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceDataLoggerBaseModel dataLoggerBaseModelMisc
            = dataLoggerBaseModel as Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceDataLoggerBaseModel;
         Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.DataLogField referencedDataLoggerField = dataLoggerBaseModelMisc.GetDataLogRef( parameterEntry.MiscLogParameterDataReference );

         // This flag is true exactly when the field type is BOOLEAN, STRING or HEX_STRING. These
         // are the types for which scaling and decimal places are refused below.
         bool isDataTypeInteger = referencedDataLoggerField.FieldDataType == DataTypeDefinition.BOOLEAN ||
                                  referencedDataLoggerField.FieldDataType == DataTypeDefinition.STRING ||
                                  referencedDataLoggerField.FieldDataType == DataTypeDefinition.HEX_STRING;
         
         float? paramScalingFactor = null;
         int? noOfPlaces = null;

         if( parameterEntry.ScalingFactorSpecified )
         {
            if( isDataTypeInteger )
            {
               throw new InvalidParameterDefinitionException( string.Format( "Parameter ID : {0}. Cannot assign scaling factor to non-integer type parameters", culturalReferencedKey ) );
            }

            // A zero factor is treated as not specified: the parameter keeps a null factor and a
            // warning is logged instead of failing.
            if( (float)parameterEntry.ScalingFactor == 0 )
            {
               paramScalingFactor = null;
               LogWriter.Write(LogWriter.Level.WARNING, "Scaling factor entry of '0' value found. The same has been skipped." );
            }
            else
            {
               paramScalingFactor = (float)parameterEntry.ScalingFactor;
            }
         }
         if( parameterEntry.NumberOfDecimalPlacesSpecified )
         {
            if( isDataTypeInteger )
            {
               throw new InvalidParameterDefinitionException( string.Format( "Parameter ID : {0}. Cannot assign No of places factor to non-integer type parameters", culturalReferencedKey ) );
            }

            // The decimal place count is cast to int and passed on as given, with no range check
            // here.
            noOfPlaces = (int)parameterEntry.NumberOfDecimalPlaces;
         }

         param = new Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.MiscAndMaintenanceParameter( referencedDataLoggerField, culturedReferencedValue, loginLevel, paramScalingFactor, noOfPlaces );
      }

      /// <summary>
      /// Types each data entry of a miscellaneous log the same way CreateActuatorIndexCollection
      /// types index nodes, but it produces DataLogField entries keyed by DataFieldID and ModuleID.
      /// A boolean entry yields one field per bit. Any InvalidDataDefinitionException here escapes
      /// every caller in this class, so one bad entry fails the whole log and the model build.
      /// </summary>
      private static void CreateDataLogFieldCollection( ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLog miscellaneousAndMaintenanceLogSection, out ICollection<Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.DataLogField> dataLogFieldCollection )
      {
         List<Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.DataLogField> dataLogFieldCollectionList
            = new List<Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.DataLogField>();

         DataTypeDefinition indexDataType = DataTypeDefinition.INTEGER_32;
         IIndexConstraint indexConstraint = null;
         Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.DataLogField tmpDataLogFieldEntry;

         foreach( ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionMiscellaneousAndMaintenanceLogDataDefinitionDataEntry dataEntriesNode in miscellaneousAndMaintenanceLogSection.DataDefinition.DataEntryCollection )
         {
            if( dataEntriesNode.DataType.Item is DataTypeBooleanDataType )
            {
               DataTypeBooleanDataType boolDataType = (DataTypeBooleanDataType)dataEntriesNode.DataType.Item;

               indexDataType = DataTypeDefinition.BOOLEAN;
               // Each bit becomes its own field that shares the entry's DataFieldID and byte
               // length, named by the bit's INDEX_BIT_NAME.
               foreach( DataTypeBooleanDataTypeBooleanEntry booleanEntry in boolDataType.BooleanCollection )
               {
                  // ByteIndex is zero-based, so it must be less than NoOfBytes. For example, for a
                  // 1-byte entry only ByteIndex 0 is accepted.
                  if( booleanEntry.ByteIndex >= dataEntriesNode.NoOfBytes )
                  {
                     throw new InvalidDataDefinitionException( string.Format( "The zero based 'booleanByteIndex' : {0}, value exceeds/equals the defined index length field : {1}.",
                                                               booleanEntry.ByteIndex, dataEntriesNode.NoOfBytes ) );
                  }

                  indexConstraint = new IndexBooleanConstraint { BitIndex = booleanEntry.BitIndex, ByteIndex = booleanEntry.ByteIndex };
                  tmpDataLogFieldEntry = new Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.DataLogField
                  {
                     ID = dataEntriesNode.DataFieldID,
                     ModuleID = dataEntriesNode.ModuleID,
                     Name = booleanEntry.INDEX_BIT_NAME,
                     Length = dataEntriesNode.NoOfBytes,
                     FieldDataType = indexDataType,
                     BaseDataTypeConstraint = indexConstraint,
                  };
                  dataLogFieldCollectionList.Add( tmpDataLogFieldEntry );
               }
            }
            else if( dataEntriesNode.DataType.Item is DataTypeStringDataType )
            {
               indexDataType = DataTypeDefinition.STRING;
               DataTypeStringDataType stringDataType = (DataTypeStringDataType)dataEntriesNode.DataType.Item;
               
               // Without string constraints, any characters and null are allowed, and the maximum
               // length is the entry's byte count.
               if( stringDataType.Constraints != null )
               {
                  indexConstraint = new IndexStringConstraint
                  {
                     InvalidCharacters = stringDataType.Constraints.Item.InvalidCharacters,
                     IsNullAllowed = stringDataType.Constraints.Item.IsNullAllowed,
                     MaxLength = dataEntriesNode.NoOfBytes
                  };
               }
               else
               {
                  indexConstraint = new IndexStringConstraint
                  {
                     InvalidCharacters = null,
                     IsNullAllowed = true,
                     MaxLength = dataEntriesNode.NoOfBytes
                  };
               }

               tmpDataLogFieldEntry = new Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.DataLogField
               {
                  ID = dataEntriesNode.DataFieldID,
                  ModuleID = dataEntriesNode.ModuleID,
                  Name = dataEntriesNode.Name,
                  Length = dataEntriesNode.NoOfBytes,
                  FieldDataType = indexDataType,
                  BaseDataTypeConstraint = indexConstraint,
               };
               dataLogFieldCollectionList.Add( tmpDataLogFieldEntry );
            }
            else if( dataEntriesNode.DataType.Item is DataTypeHexStringDataType )
            {
               indexDataType = DataTypeDefinition.HEX_STRING;
               DataTypeHexStringDataType stringDataType = (DataTypeHexStringDataType)dataEntriesNode.DataType.Item;

               // With constraints, only IsNullAllowed is read from the ADF. The maximum length
               // always equals NoOfBytes.
               if( stringDataType.Constraints != null )
               {
                  indexConstraint = new IndexHexStringConstraint
                  {
                     IsNullAllowed = stringDataType.Constraints.Item.IsNullAllowed,
                     MaxLength = dataEntriesNode.NoOfBytes
                  };
               }
               else
               {
                  indexConstraint = new IndexStringConstraint
                  {
                     IsNullAllowed = true,
                     MaxLength = dataEntriesNode.NoOfBytes
                  };
               }

               tmpDataLogFieldEntry = new Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.DataLogField
               {
                  ID = dataEntriesNode.DataFieldID,
                  ModuleID = dataEntriesNode.ModuleID,
                  Name = dataEntriesNode.Name,
                  Length = dataEntriesNode.NoOfBytes,
                  FieldDataType = indexDataType,
                  BaseDataTypeConstraint = indexConstraint,
               };
               dataLogFieldCollectionList.Add( tmpDataLogFieldEntry );
            }
            else if( dataEntriesNode.DataType.Item is DataTypeIntegerDataType )
            {
               DataTypeIntegerDataType integerDataType = (DataTypeIntegerDataType)dataEntriesNode.DataType.Item;
               // The bounds are parsed again into the sized type so that a range too wide for the
               // byte count raises OverflowException. For example, a 2-byte entry with Min -40000
               // fails short.Parse, because short stops at -32768.
               string minVal = integerDataType.Constraints.Item.Min.ToString();
               string maxVal = integerDataType.Constraints.Item.Max.ToString();

               try
               {
                  // Only lengths 1, 2 and 4 are valid. Any other length throws directly and is not
                  // caught by the overflow handler.
                  switch( dataEntriesNode.NoOfBytes )
                  {
                     case 1:
                        {
                           indexDataType = DataTypeDefinition.INTEGER;
                           sbyte minimum = sbyte.Parse( minVal );
                           sbyte maximum = sbyte.Parse( maxVal );

                           indexConstraint = new IndexIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                           break;
                        }
                     case 2:
                        {
                           indexDataType = DataTypeDefinition.INTEGER_16;
                           short minimum = short.Parse( minVal );
                           short maximum = short.Parse( maxVal );

                           indexConstraint = new IndexIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                           break;
                        }
                     case 4:
                        {
                           indexDataType = DataTypeDefinition.INTEGER_32;
                           int minimum = int.Parse( minVal );
                           int maximum = int.Parse( maxVal );

                           indexConstraint = new IndexIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                           break;
                        }
                     default: throw new InvalidDataDefinitionException( string.Format( "The NoOfBytes value : {0}, declared for the integer data type : {1} is invalid.", dataEntriesNode.NoOfBytes, dataEntriesNode.Name ) );
                  }

                  tmpDataLogFieldEntry = new Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.DataLogField
                  {
                     ID = dataEntriesNode.DataFieldID,
                     ModuleID = dataEntriesNode.ModuleID,
                     Name = dataEntriesNode.Name,
                     Length = dataEntriesNode.NoOfBytes,
                     FieldDataType = indexDataType,
                     BaseDataTypeConstraint = indexConstraint,
                  };
                  dataLogFieldCollectionList.Add( tmpDataLogFieldEntry );
               }
               catch( OverflowException exc )
               {
                  LogWriter.Write( exc );
                  throw new InvalidDataDefinitionException( "Range defined for the integer is not within the defined bytes length.", exc );
               }
            }
            else if( dataEntriesNode.DataType.Item is DataTypeUnsignedIntegerDataType )
            {
               DataTypeUnsignedIntegerDataType unsignedIntergerType = (DataTypeUnsignedIntegerDataType)dataEntriesNode.DataType.Item;
               // For unsigned entries, a negative Min or a Max above the sized type's limit fails
               // in Parse. For example, NoOfBytes 2 with Max 70000 exceeds ushort's 65535.
               string minVal = unsignedIntergerType.Constraints.Item.Min.ToString();
               string maxVal = unsignedIntergerType.Constraints.Item.Max.ToString();

               try
               {
                  switch( dataEntriesNode.NoOfBytes )
                  {
                     case 1:
                        {
                           indexDataType = DataTypeDefinition.UNSIGNED_INTEGER_8;
                           byte minimum = byte.Parse( minVal );
                           byte maximum = byte.Parse( maxVal );

                           indexConstraint = new IndexUIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                           break;
                        }
                     case 2:
                        {
                           indexDataType = DataTypeDefinition.UNSIGNED_INTEGER_16;
                           ushort minimum = ushort.Parse( minVal );
                           ushort maximum = ushort.Parse( maxVal );

                           indexConstraint = new IndexUIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                           break;
                        }
                     case 4:
                        {
                           indexDataType = DataTypeDefinition.UNSIGNED_INTEGER_32;
                           uint minimum = uint.Parse( minVal );
                           uint maximum = uint.Parse( maxVal );

                           indexConstraint = new IndexUIntegerRangeConstraint { MinValue = minimum, MaxValue = maximum };
                           break;
                        }
                     default: throw new InvalidDataDefinitionException( string.Format( "The NoOfBytes value : {0}, declared for the integer data type : {1} is invalid.", dataEntriesNode.NoOfBytes, dataEntriesNode.Name ) );
                  }

                  tmpDataLogFieldEntry = new Dorrero.InsightII.DataClient.Models.DataLoggers.MiscAndMaintenanceLogViewer.DataLogField
                  {
                     ID = dataEntriesNode.DataFieldID,
                     ModuleID = dataEntriesNode.ModuleID,
                     Name = dataEntriesNode.Name,
                     Length = dataEntriesNode.NoOfBytes,
                     FieldDataType = indexDataType,
                     BaseDataTypeConstraint = indexConstraint,
                  };
                  dataLogFieldCollectionList.Add( tmpDataLogFieldEntry );
               }
               catch( OverflowException exc )
               {
                  LogWriter.Write( exc );
                  throw new InvalidDataDefinitionException( "Range defined for the integer is not within the defined bytes length.", exc );
               }
            }
         }

         // The out collection is assigned only after every entry succeeds. Any throw leaves the
         // method before this point.
         dataLogFieldCollection = dataLogFieldCollectionList;
      }
      #endregion Maintenance and Miscellaneous Log Section

      #region Event Logs Section
      /// <summary>
      /// Builds the event log model in two passes. First, all digital and analog event definitions
      /// are stored by their culture key. Then each snapshot parameter group resolves its event
      /// references by key against those dictionaries. A reference to a key absent from the logger
      /// data throws KeyNotFoundException. Because the dictionaries are written through the
      /// indexer, a later definition with the same key replaces an earlier one instead of failing.
      /// </summary>
      private static void CreateEventLogViewModel( DataLoggerEntry dataLoggerEntry, ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLog eventLogSection, ushort[] availableDigitalFieldRefIDs, out DataLoggerBaseModel dataLoggerBaseModel )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'CreateEventLogViewModel'.");
         Dictionary<string, Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.DigitalEvent> digitalEventCollection 
            = new Dictionary<string, Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.DigitalEvent>();
         Dictionary<string, Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.AnalogEvent> analogEventCollection 
            = new Dictionary<string, Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.AnalogEvent>();

         Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.DigitalEvent digitalEvent;
         foreach( ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataEvent digitalEventEntry in eventLogSection.EventLoggerData.DigitalData )
         {
            digitalEvent = null;
            GetDigitalEvent( digitalEventEntry, out digitalEvent );
            // The digital event is stored under its ID, which GetDigitalEvent sets to the culture
            // key. Snapshot references must therefore use that same key in their Event value.
            digitalEventCollection[digitalEvent.ID] = digitalEvent;
         }

         Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.AnalogEvent analogEvent;
         foreach (ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataField analogEventEntry in eventLogSection.EventLoggerData.AnalogData)
         {
            analogEvent = null;
            GetAnalogEvent( analogEventEntry, out analogEvent );
            analogEventCollection[analogEvent.ID] = analogEvent;
         }

         List<Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.EventParameterGroup> eventParameterGroupsCollection 
            = new List<Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.EventParameterGroup>();
         
         string eventParameterGroupHeaderKey, eventParameterGroupHeaderValue;
         List<Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.EventReference> eventParametersInGroup;
         string eventReferencedDisplayName, eventRefernecedKey;

         Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.EventReference eventReference;
         foreach( ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroup paramterGroupEntry 
                        in eventLogSection.EventSnapshot.EventParameterGroupCollection)
         {
            eventParametersInGroup = new List<Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.EventReference>();
            eventParameterGroupHeaderValue = string.Empty;
            GetCultureSpecificInfo( paramterGroupEntry.CS_EVENT_GROUP_DISPLAY_ID, out eventParameterGroupHeaderKey, out eventParameterGroupHeaderValue );

            // Items mixes analog and digital references in document order, and the group keeps
            // that order. Any other item type is passed over without an entry.
            foreach( object eventRefObject in paramterGroupEntry.Items )
            {
               eventRefernecedKey = string.Empty;

               if( eventRefObject is ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroupAnalogEventReference )
               {
                  ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroupAnalogEventReference analogEventReferenceEntry = eventRefObject
                                 as ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroupAnalogEventReference;
                  GetCultureSpecificInfo( analogEventReferenceEntry.CS_DISPLAY_ID, out eventRefernecedKey, out eventReferencedDisplayName );

                  // The referenced analog event is shared, not copied, so each group that
                  // references it points to the same AnalogEvent instance.
                  Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.AnalogEvent tmpAnalogEvent = analogEventCollection[analogEventReferenceEntry.Event];

                  eventReference = new Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.AnalogEventReference( eventReferencedDisplayName, tmpAnalogEvent );
                  eventParametersInGroup.Add( eventReference );
               }
               else if( eventRefObject is ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroupDigitalEventReference )
               {
                  ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroupDigitalEventReference digitalEventReferenceEntry = eventRefObject as ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventSnapshotEventParameterGroupDigitalEventReference;
                  GetCultureSpecificInfo( digitalEventReferenceEntry.CS_DISPLAY_ID, out eventRefernecedKey, out eventReferencedDisplayName );

                  Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.DigitalEvent tmpDigitalEvent = digitalEventCollection[digitalEventReferenceEntry.Event];
                  
                  eventReference = new Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.DigitalEventReference( eventReferencedDisplayName, tmpDigitalEvent );
                  eventParametersInGroup.Add( eventReference );
               }
            }

            Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.EventParameterGroup eventParameterGroup
               = new Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.EventParameterGroup( eventParameterGroupHeaderKey, eventParameterGroupHeaderValue, eventParametersInGroup, paramterGroupEntry.ViewID );
            eventParameterGroupsCollection.Add( eventParameterGroup );
         }

         // The dictionaries' Values views are passed, whose enumeration order Dictionary does not
         // guarantee. The XmlSerializer-style Specified flags go along with their values so that
         // an unset bit position or field ID can be told apart from zero.
         dataLoggerBaseModel = new Dorrero.InsightII.DataClient.Models.DataLoggers.EventDataLoggerBaseModel( dataLoggerEntry, eventParameterGroupsCollection, 
                                 digitalEventCollection.Values, analogEventCollection.Values,
                                 eventLogSection.TimeIncorrectBitPositionSpecified, eventLogSection.TimeIncorrectBitPosition,
                                 eventLogSection.TimeIncorrectFieldIDSpecified, eventLogSection.TimeIncorrectFieldID,
                                 availableDigitalFieldRefIDs );

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'CreateEventLogViewModel'.");
      }

      /// <summary>
      /// Creates a DigitalEvent whose ID is the culture key and whose DisplayName is the resolved
      /// text. FieldID defaults to 7 and is replaced only when FieldReferenceIDSpecified is set.
      /// For example, an entry without a field reference keeps 7, and one with FieldReferenceID 12
      /// gets 12.
      /// </summary>
      private static void GetDigitalEvent( ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataEvent digitalEventEntry, out Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.DigitalEvent digitalEvent )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Enter function 'GetDigitalEvent'.");
         string referencedEventKey;
         string referencedEventDisplayName = string.Empty;
         GetCultureSpecificInfo( digitalEventEntry.CS_EVENT_DISPLAY_ID, out referencedEventKey, out referencedEventDisplayName );

         digitalEvent = new Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.DigitalEvent
         {
            BitPosition = digitalEventEntry.BitPosition,
            ID = referencedEventKey,
            DisplayName = referencedEventDisplayName,
            FieldID = 7
         };

         if( digitalEventEntry.FieldReferenceIDSpecified )
         {
            digitalEvent.FieldID = digitalEventEntry.FieldReferenceID;
         }
         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'GetDigitalEvent'.");
      }

      /// <summary>
      /// Creates an AnalogEvent whose ID is its culture key. The range min and max are copied from
      /// the required Range element. A chart object is built only for point or line plots; any
      /// other plot type leaves Chart null. Scaling information is optional and is attached only
      /// when present.
      /// </summary>
      private static void GetAnalogEvent( ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataField analogEventEntry, out Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.AnalogEvent analogEvent )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Enter function 'GetAnalogEvent'.");
         string referencedFieldKey;
         string referencedFieldDisplayName = string.Empty;
         GetCultureSpecificInfo( analogEventEntry.CS_FIELD_DISPLAY_ID, out referencedFieldKey, out referencedFieldDisplayName );

         ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataFieldRange range = analogEventEntry.Range;
         ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionEventLogEventLoggerDataFieldScalingInformation scalingInformation = analogEventEntry.ScalingInformation;

         Dorrero.InsightII.DataClient.Models.DataLoggers.IChart chart = null;
         if( analogEventEntry.PlotType.Item is PointChartPlot )
         {
            Dorrero.InsightII.DataClient.Models.DataLoggers.PointChart pointChart = new Dorrero.InsightII.DataClient.Models.DataLoggers.PointChart
            {
               MarkerSize = ( (PointChartPlot)analogEventEntry.PlotType.Item ).MarkerSize,
               MarkerStyle = GetEnum<MarkerStyle>( ( (PointChartPlot)analogEventEntry.PlotType.Item ).MarkerStyle.ToString() )
            };
            chart = pointChart;
         }
         else if( analogEventEntry.PlotType.Item is LineChartPlot )
         {
            LineChartPlot lineChartEntry = analogEventEntry.PlotType.Item as LineChartPlot;
            // For line plots, the width, marker size and marker style are all copied. The marker
            // style is read whether or not the ADF marks it as specified.
            Dorrero.InsightII.DataClient.Models.DataLoggers.LineChart lineChart = new Dorrero.InsightII.DataClient.Models.DataLoggers.LineChart
            {
               LineWidth = lineChartEntry.LineWidth,
               MarkerSize = lineChartEntry.MarkerSize,
               MarkerStyle = GetEnum<MarkerStyle>( ( (LineChartPlot)analogEventEntry.PlotType.Item ).MarkerStyle.ToString() )
            };
            chart = lineChart;
         }

         analogEvent = new Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.AnalogEvent
         {
            FieldReferenceID = analogEventEntry.FieldReferenceID,
            ID = referencedFieldKey,
            DisplayName = referencedFieldDisplayName,
            RangeMinValue = range.Min,
            RangeMaxValue = range.Max,
            Chart = chart
         };

         if( scalingInformation != null )
         {
            // The scaling factor and decimal places travel together in a single ScaleInformation
            // object.
            analogEvent.AdditionalScalingInformation
               = new Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer.ScaleInformation( scalingInformation.ScalingFactor, scalingInformation.NumberOfDecimalPlaces );
         }
         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'GetAnalogEvent'.");
      }
      #endregion Event Logs Section

      /// <summary>
      /// Supports one or two graphs. DataLogView[0] is always read, and a second graph is built
      /// only when exactly two views exist. With three or more views, only the first is used. An
      /// empty array raises IndexOutOfRangeException.
      /// </summary>
      private static void CreateGenericDataLogViewModel( DataLoggerEntry dataLoggerEntry, ActuatorUIDefinitionConfigNodeLevel1DataLoggerSectionCollectionDataLoggerSectionUIDefinitionDataLogViewer genericLogSection, out DataLoggerBaseModel dataLoggerBaseModel )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Enter function 'CreateGenericDataLogViewModel'.");

         //There should always be atleast one graph
         Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.Graph graph1;
         Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.Graph graph2 = null;
         GetGraphInstance( dataLoggerEntry, genericLogSection.DataLogView[0], out graph1 );
         if( genericLogSection.DataLogView.Length == 2 )
         {
            GetGraphInstance( dataLoggerEntry, genericLogSection.DataLogView[1], out graph2 );
         }

         Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.DataLogView dataLogViewModel = new Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.DataLogView
         {
            GraphInstance1 = graph1,
            GraphInstance2 = graph2
         };
         dataLoggerBaseModel = new Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLoggerBaseModel( dataLoggerEntry, dataLogViewModel );

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'CreateGenericDataLogViewModel'.");
      }

      /// <summary>
      /// Picks the chart type from the plot type choice: bar, line, spline or point. An unknown
      /// choice leaves the chart null. It then builds the X axis and one or two Y axes, passing the
      /// chart to the Y axes so their fields can take line width and marker settings from it when
      /// the fields do not set their own.
      /// </summary>
      private static void GetGraphInstance( DataLoggerEntry dataLoggerEntry, GenericGraph genericGraph, out Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.Graph graphObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Enter function 'GetGraphInstance'.");

         Dorrero.InsightII.DataClient.Models.DataLoggers.IChart chart = null;

         #region Bar Chart
         if( genericGraph.PlotType.Item is BarChartPlot )
         {
            Dorrero.InsightII.DataClient.Models.DataLoggers.BarChart barChartObject = new Dorrero.InsightII.DataClient.Models.DataLoggers.BarChart
            {
               BarSpacing = ( (BarChartPlot)genericGraph.PlotType.Item ).BarWidth
            };
            chart = barChartObject;
         }

         #endregion Bar Chart

         #region Line Chart
         else if( genericGraph.PlotType.Item is LineChartPlot )
         {
            LineChartPlot lineChartEntry = genericGraph.PlotType.Item as LineChartPlot;
            Dorrero.InsightII.DataClient.Models.DataLoggers.LineChart lineChart = new Dorrero.InsightII.DataClient.Models.DataLoggers.LineChart
            {
               LineWidth = lineChartEntry.LineWidth,
               MarkerSize = lineChartEntry.MarkerSize,
            };
            // Marker style is copied only when the ADF marks it as specified; otherwise the
            // LineChart keeps its own default.
            if( lineChartEntry.MarkerStyleSpecified )
            {
               lineChart.MarkerStyle = GetEnum<MarkerStyle>( lineChartEntry.MarkerStyle.ToString() );
            }
            chart = lineChart;
         }
         #endregion Line Chart

         #region SpLine Chart
         else if( genericGraph.PlotType.Item is SPLineChartPlot )
         {
            SPLineChartPlot spLineChartEntry = genericGraph.PlotType.Item as SPLineChartPlot;
            Dorrero.InsightII.DataClient.Models.DataLoggers.SpLineChart spLineChart = new Dorrero.InsightII.DataClient.Models.DataLoggers.SpLineChart
            {
               LineWidth = spLineChartEntry.LineWidth,
               MarkerSize = spLineChartEntry.MarkerSize,
            };
            // Same rule as for line charts: the spline marker style is set only when the ADF
            // specifies it.
            if( spLineChartEntry.MarkerStyleSpecified )
            {
               spLineChart.MarkerStyle = GetEnum<MarkerStyle>( spLineChartEntry.MarkerStyle.ToString() );
            }
            chart = spLineChart;
         }
         #endregion SpLine Chart

         #region Point Chart
         else if( genericGraph.PlotType.Item is PointChartPlot )
         {
            PointChartPlot pointLineChartEntry = genericGraph.PlotType.Item as PointChartPlot;
            Dorrero.InsightII.DataClient.Models.DataLoggers.PointChart pointChart = new Dorrero.InsightII.DataClient.Models.DataLoggers.PointChart
            {
               MarkerSize = pointLineChartEntry.MarkerSize,
               MarkerStyle = GetEnum<MarkerStyle>( pointLineChartEntry.MarkerStyle.ToString() )
            };
            if( pointLineChartEntry.MarkerStyleSpecified )
            {
               pointChart.MarkerStyle = GetEnum<MarkerStyle>( pointLineChartEntry.MarkerStyle.ToString() );
            }
            chart = pointChart;
         }
         #endregion Point Chart

         #region X and Y Axis
         Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.XAxis xAxis = null;
         // The logger entry is passed so that an X axis driven by a field can take its ModuleID
         // from the logger.
         GetXAxisObject( genericGraph.XAxes.XAxis, dataLoggerEntry, out xAxis );


         Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.YAxis yAxis1;
         Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.YAxis yAxis2 = null;
         // The second Y axis is built only when exactly two are defined, following the same
         // one-or-two rule as the graphs. An empty YAxes array throws.
         GetYAxisObject( genericGraph.YAxes[0], chart, out yAxis1 );
         if( genericGraph.YAxes.Length == 2 )
         {
            GetYAxisObject( genericGraph.YAxes[1], chart, out yAxis2 );
         }
         #endregion X and Y Axis

         string graphNameKey;
         string graphName = string.Empty;
         // The graph's Name receives the translated display text; the key is not stored on the
         // graph.
         GetCultureSpecificInfo( genericGraph.GraphName, out graphNameKey, out graphName );
         
         Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.Graph graphInstance 
            = new Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.Graph
            {
               XAxisInstance = xAxis,
               YAxisInstance1 = yAxis1,
               YAxisInstance2 = yAxis2,
               Chart = chart,
               Name = graphName
            };

         graphObject = graphInstance;

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'GetGraphInstance'.");
      }

      /// <summary>
      /// Builds a YAxis and one PlotField per field. Each field's line width, marker style and
      /// marker size come from the field when specified, otherwise from the graph's chart,
      /// otherwise from fixed defaults. For example, a field without PlotLineWidth on a LineChart
      /// with LineWidth 3 gets 3, while on a bar chart it gets 1.
      /// </summary>
      private static void GetYAxisObject( GenericGraphYAxis genericGraphYAxis, Dorrero.InsightII.DataClient.Models.DataLoggers.IChart plotChart, out Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.YAxis yAxisObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Enter function 'GetYAxisObject'.");
         Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.AxisDefinition axisDef = null;
         GetAxisDefinition( genericGraphYAxis.GenericAxisDefinition, out axisDef );

         int maxFieldsOnAxis = genericGraphYAxis.MaxFieldsOnAxis;

         yAxisObject
         = new Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.YAxis
         {
            Definition = axisDef,
            MaxFieldsOnAxis = maxFieldsOnAxis
         };

         FieldColor fieldColor;
         string fieldDispplayValue;
         string fieldDisplayKey;
         float? scalingFactor;
         bool isUnsigned;
         int lineWidth;
         MarkerStyle markerStyle;
         int markerSize;
         foreach( GenericGraphYAxisPlotField field in genericGraphYAxis.PlotFieldCollection )
         {
            // Colour is converted by member name, so FieldColor must contain every colour name the
            // schema allows.
            fieldColor = GetEnum<FieldColor>( field.Color.ToString() );

            fieldDispplayValue = string.Empty;
            GetCultureSpecificInfo( field.CS_FIELD_DISPLAY_NAME, out fieldDisplayKey, out fieldDispplayValue );

            scalingFactor = null;
            isUnsigned = false;
            // Unset scaling leaves null and unset signedness leaves false, so a plain field is
            // drawn unscaled and signed.
            if( field.ScalingFactorSpecified )
            {
               scalingFactor = field.ScalingFactor;
            }
            if( field.IsUnsignedSpecified )
            {
               isUnsigned = field.IsUnsigned;
            }

            // Line width falls back to 1 unless the field sets it or the chart is a LineChart with
            // its own width.
            lineWidth = 1;
            if( field.PlotLineWidthSpecified )
            {
               lineWidth = field.PlotLineWidth;
            }
            else if( plotChart != null && plotChart is Dorrero.InsightII.DataClient.Models.DataLoggers.LineChart )
            {
               lineWidth = ( plotChart as Dorrero.InsightII.DataClient.Models.DataLoggers.LineChart ).LineWidth;
            }

            // Marker style falls back to MARKER_NONE. A chart's marker style is used only when the
            // chart is a PointChart or a LineChart.
            markerStyle = MarkerStyle.MARKER_NONE;
            if( field.PlotMarkerStyleSpecified )
            {
               markerStyle = GetEnum<MarkerStyle>( field.PlotMarkerStyle.ToString() );
            }
            else if( plotChart != null )
            {
               if( plotChart is Dorrero.InsightII.DataClient.Models.DataLoggers.LineChart || plotChart is Dorrero.InsightII.DataClient.Models.DataLoggers.PointChart )
               {
                  if( plotChart is Dorrero.InsightII.DataClient.Models.DataLoggers.PointChart )
                  {
                     markerStyle = ( plotChart as Dorrero.InsightII.DataClient.Models.DataLoggers.PointChart ).MarkerStyle;
                  }
                  else
                  {
                     markerStyle = ( plotChart as Dorrero.InsightII.DataClient.Models.DataLoggers.LineChart ).MarkerStyle;
                  }
               }
            }

            // Marker size falls back to 1 and, like the style, is inherited only from a PointChart
            // or LineChart.
            markerSize = 1;
            if( field.PlotMarkerSizeSpecified )
            {
               markerSize = field.PlotMarkerSize;
            }
            else if( plotChart != null )
            {
               if( plotChart is Dorrero.InsightII.DataClient.Models.DataLoggers.LineChart || plotChart is Dorrero.InsightII.DataClient.Models.DataLoggers.PointChart )
               {
                  if( plotChart is Dorrero.InsightII.DataClient.Models.DataLoggers.PointChart )
                  {
                     markerSize = ( plotChart as Dorrero.InsightII.DataClient.Models.DataLoggers.PointChart ).MarkerSize;
                  }
                  else
                  {
                     markerSize = ( plotChart as Dorrero.InsightII.DataClient.Models.DataLoggers.LineChart ).MarkerSize;
                  }
               }
            }

            Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.PlotField plotYField = new Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.PlotField
            {
               Color = fieldColor,
               DisplayName = fieldDispplayValue,
               FieldReferenceID = field.FieldReferenceID,
               ScalingFactor = scalingFactor,
               IsUnsigned = isUnsigned,
               PlotLineWidth = lineWidth,
               PlotPointMarkerSize = markerSize,
               PlotPointMarkerStyle = markerStyle
            };

            // Only fields with an XField get X-side settings. A non-zero X reference ID is copied,
            // an X scaling factor of 0 is stored as null, and X signedness defaults to false
            // unless specified.
            if( field.XField != null )
            {
               if( field.XField.X_FieldReferenceID != 0 )
               {
                  plotYField.X_FieldReferenceID = field.XField.X_FieldReferenceID;
               }
               if( field.XField.X_ScalingFactor != 0 )
               {
                  plotYField.X_ScalingFactor = field.XField.X_ScalingFactor;
               }
               else
               {
                  plotYField.X_ScalingFactor = null;
               }
               
               if( field.IsUnsignedSpecified )
               {
                  plotYField.IsUnsigned = field.IsUnsigned;
               }
               else
               {
                  plotYField.IsUnsigned = false;
               }
               if( field.XField.X_IsUnsignedSpecified )
               {
                  plotYField.X_IsUnsigned = field.XField.X_IsUnsigned;
               }
               else
               {
                  plotYField.X_IsUnsigned = false;
               }
            }

            // Fields are added in ADF order, so the axis's field order matches the definition.
            yAxisObject.AddPlotField( plotYField );
         }
         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'GetYAxisObject'.");
      }

      /// <summary>
      /// The AxisBreakup choice decides the X data provider. A ushort item gives an
      /// XAxisDataProviderField built from the logger's ModuleID, that value and the signedness. A
      /// float item gives an XAxisDataProviderIncremental built from the axis range and that float.
      /// Any other item leaves the provider null.
      /// </summary>
      private static void GetXAxisObject( GenericGraphXAxesXAxis genericGraphXAxis, DataLoggerEntry dataLoggerEntry, out Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.XAxis xAxisObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Enter function 'GetXAxisObject'.");
         Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.AxisDefinition axisDef = null;
         GetAxisDefinition( genericGraphXAxis.GenericAxisDefinition, out axisDef );

         bool IsUnsigned = false;
         float? scalingFactor = null;
         // Scaling stays null and signedness false when the ADF leaves them unset.
         if( genericGraphXAxis.ScalingFactorSpecified )
         {
            scalingFactor = genericGraphXAxis.ScalingFactor;
         }
         if( genericGraphXAxis.IsUnsignedSpecified )
         {
            IsUnsigned = genericGraphXAxis.IsUnsigned;
         }

         Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.IXAxisDataProvider xAxisDataProvider = null;
         if( genericGraphXAxis.AxisBreakup.Item is ushort )
         {
            xAxisDataProvider = new Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.XAxisDataProviderField( dataLoggerEntry.ModuleID, (ushort)genericGraphXAxis.AxisBreakup.Item, IsUnsigned );
         }
         else if( genericGraphXAxis.AxisBreakup.Item is float )
         {
            // axisDef.Range is null when the axis definition has no Range, and that null is handed
            // to the incremental provider as is.
            xAxisDataProvider = new Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.XAxisDataProviderIncremental( axisDef.Range, (float)genericGraphXAxis.AxisBreakup.Item );
         }

         xAxisObject
            = new Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.XAxis
            {
               AxisDataProvider = xAxisDataProvider,
               Definition = axisDef,
               ScalingFactor = scalingFactor,
               IsUnSigned = IsUnsigned
            };
         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'GetXAxisObject'.");
      }

      /// <summary>
      /// Builds an AxisDefinition from the translated label, an optional range that is null when
      /// absent, and an optional interval that is null when not specified and otherwise cast to
      /// int.
      /// </summary>
      private static void GetAxisDefinition( GenericAxisDefinition genericAxisDefinition, out Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.AxisDefinition axisDefObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Enter function 'GetAxisDefinition'.");
         string axisLabelKey;      
         string axisLabelValue = string.Empty;
         GetCultureSpecificInfo( genericAxisDefinition.CS_LABEL, out axisLabelKey, out axisLabelValue );

         Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.AxisRange axisRange = null;
         if( genericAxisDefinition.Range != null )
         {
            axisRange
               = new Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.AxisRange
               {
                  Minimum = genericAxisDefinition.Range.Minimum,
                  Maximum = genericAxisDefinition.Range.Maximum
               };
         }

         int? intervalValue = null;
         if( genericAxisDefinition.IntervalSpecified )
         {
            intervalValue = (int)genericAxisDefinition.Interval;
         }

         axisDefObject
            = new Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer.AxisDefinition
            {
               Interval = intervalValue,
               Label = axisLabelValue,
               Range = axisRange
            };

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'GetAxisDefinition'.");
      }
      #endregion Data Logger

      /// <summary>
      /// Builds the configuration tree of up to four levels. The root's index reference must
      /// resolve in the DataModel, or a plain Exception is thrown. A node below the root is kept
      /// only when it has something to show: a leaf needs at least one parameter group or an extra
      /// display, and a node with children is also kept when at least one child survived. Empty
      /// branches are therefore pruned from the bottom up, while the root is always returned.
      /// </summary>
      public static void CreateConfigurationHierarchy( DataModel dataModel, Actuator actuatorData, out ConfigurationBlocks.ConfigurationLevel1Node rootConfigNodeObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'CreateConfigurationHierarchy'.");
         rootConfigNodeObject = null;
         string indexReferenceLevel1ID = actuatorData.UIDefinition.ConfigNodeLevel1.IndexReference;

         ActuatorIndex indexReference = dataModel.GetIndex( indexReferenceLevel1ID );
         if( indexReference == null )
         {
            throw new Exception( string.Format( "The index corresponding to root node : {0} was not found.", indexReferenceLevel1ID ) );
         }

         ConfigurationBlocks.ConfigurationNode configNodeObject = null;
         // The root's own contents are built before any children, so a root with no level-2 nodes
         // still carries its parameter groups and extra display.
         CreateConfigurationNodeObject( dataModel, actuatorData.UIDefinition.ConfigNodeLevel1.ConfigNodeContents, out configNodeObject );

         rootConfigNodeObject = new ConfigurationBlocks.ConfigurationLevel1Node { ConfigNode = configNodeObject, IndexReference = indexReference };
         // With no level-2 nodes, the method returns the root straight away, leaving the final
         // trace message unwritten.
         if( actuatorData.UIDefinition.ConfigNodeLevel1.ConfigNodeLevel2 == null || actuatorData.UIDefinition.ConfigNodeLevel1.ConfigNodeLevel2.Length <= 0 )
         {
            return;
         }

         // The label key and value variables are reused at every level and overwritten by each
         // culture lookup.
         string labelCulture, labelCultureValue = string.Empty;
         foreach( ActuatorUIDefinitionConfigNodeLevel1ConfigNodeLevel2 configNodeLevel2Model in actuatorData.UIDefinition.ConfigNodeLevel1.ConfigNodeLevel2 )
         {
            ConfigurationBlocks.ConfigurationNode configNodeLevel2Object = null;
            GetCultureSpecificInfo( configNodeLevel2Model.CS_CONFIG_NODE_ID, out labelCulture, out labelCultureValue );

            CreateConfigurationNodeObject( dataModel, configNodeLevel2Model.ConfigNodeContents, out configNodeLevel2Object );
            ConfigurationBlocks.ConfigurationLevel2Node configNodeLevel2 = new ConfigurationBlocks.ConfigurationLevel2Node { ConfigNode = configNodeLevel2Object, ConfigNodeID = labelCulture, DisplayName = labelCultureValue, };

            if( configNodeLevel2Model.ConfigNodeLevel3 == null || configNodeLevel2Model.ConfigNodeLevel3.Length <= 0 )
            {
               // Because && binds tighter than ||, this reads as (ParameterGroupsView set and
               // holding groups) or IsExtraDisplayPresent. A leaf with neither is not added to the
               // root.
               if( configNodeLevel2.ConfigNode.ParameterGroupsView != null && configNodeLevel2.ConfigNode.ParameterGroupsView.ParameterGroupCollection.Count > 0 || configNodeLevel2.ConfigNode.IsExtraDisplayPresent )
               {
                  rootConfigNodeObject.AddLevel2Node( configNodeLevel2 );
               }
            }
            else
            {
               foreach( ActuatorUIDefinitionConfigNodeLevel1ConfigNodeLevel2ConfigNodeLevel3 configNodeLevel3Model in configNodeLevel2Model.ConfigNodeLevel3 )
               {
                  ConfigurationBlocks.ConfigurationNode configNodeLevel3Object = null;
                  GetCultureSpecificInfo( configNodeLevel3Model.CS_CONFIG_NODE_ID, out labelCulture, out labelCultureValue );

                  CreateConfigurationNodeObject( dataModel, configNodeLevel3Model.ConfigNodeContents, out configNodeLevel3Object );

                  ConfigurationBlocks.ConfigurationLevel3Node configNodeLevel3 = new ConfigurationBlocks.ConfigurationLevel3Node { ConfigNode = configNodeLevel3Object, ConfigNodeID = labelCulture, DisplayName = labelCultureValue, };
                  
                  if( configNodeLevel3Model.ConfigNodeLevel4 == null || configNodeLevel3Model.ConfigNodeLevel4.Length <= 0 )
                  {
                     if( configNodeLevel3.ConfigNode.ParameterGroupsView != null && configNodeLevel3.ConfigNode.ParameterGroupsView.ParameterGroupCollection.Count > 0 || configNodeLevel3.ConfigNode.IsExtraDisplayPresent )
                     {
                        configNodeLevel2.AddLevel3Node( configNodeLevel3 );
                     }
                  }
                  else
                  {
                     foreach( ActuatorUIDefinitionConfigNodeLevel1ConfigNodeLevel2ConfigNodeLevel3ConfigNodeLevel4 configNodeLevel4Model in configNodeLevel3Model.ConfigNodeLevel4 )
                     {
                        ConfigurationBlocks.ConfigurationNode configNodeLevel4Object = null;

                        GetCultureSpecificInfo( configNodeLevel4Model.CS_CONFIG_NODE_ID, out labelCulture, out labelCultureValue );

                        CreateConfigurationNodeObject( dataModel, configNodeLevel4Model.ConfigNodeContents, out configNodeLevel4Object );

                        ConfigurationBlocks.ConfigurationLevel4Node configNodeLevel4 = new ConfigurationBlocks.ConfigurationLevel4Node { ConfigNode = configNodeLevel4Object, ConfigNodeID = labelCulture, DisplayName = labelCultureValue, };
                        // Level 4 is the deepest level, so each level-4 node is always a leaf and
                        // is kept only for groups or an extra display.
                        if( configNodeLevel4.ConfigNode.IsExtraDisplayPresent || ( configNodeLevel4.ConfigNode.ParameterGroupsView != null && configNodeLevel4.ConfigNode.ParameterGroupsView.ParameterGroupCollection.Count > 0 ) )
                        {
                           configNodeLevel3.AddLevel4Node( configNodeLevel4 );
                        }
                     }

                     // This check runs after every level-4 child has been processed, because
                     // HasSubNodes depends on which children were added. With no surviving
                     // children and no content, the level-3 node is dropped.
                     if( configNodeLevel3.ConfigNode.ExtraDisplay != null || ( configNodeLevel3.ConfigNode.ParameterGroupsView != null && configNodeLevel3.ConfigNode.ParameterGroupsView.ParameterGroupCollection.Count > 0 || configNodeLevel3.HasSubNodes ) )
                     {
                        configNodeLevel2.AddLevel3Node( configNodeLevel3 );
                     }
                  }
               }

               // Evaluated after all level-3 children are handled, so a level-2 node whose whole
               // subtree was pruned, and which has no content of its own, is left out.
               if( configNodeLevel2.ConfigNode.ExtraDisplay != null || ( configNodeLevel2.ConfigNode.ParameterGroupsView != null && configNodeLevel2.ConfigNode.ParameterGroupsView.ParameterGroupCollection.Count > 0 || configNodeLevel2.HasSubNodes ) )
               {
                  rootConfigNodeObject.AddLevel2Node( configNodeLevel2 );
               }
            }
         }
         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'CreateConfigurationHierarchy'.");
      }

      #region Below functions can be put in static classes

      private static bool CheckDisplayPermission()
      {
         bool isUserAuthorizedForConfigure = false;
         return isUserAuthorizedForConfigure;
      }

      private static bool CheckAssetReference( byte[] assetReference, List<ushort> availableAssetIDs )
      {
         bool isAssetPresent = false;
         if( assetReference == null )
         {
            isAssetPresent = true;
         }
         else
         {
            ushort assetID = CustomBitConverter.ToUInt16( assetReference, 0 );
            if( availableAssetIDs == null || availableAssetIDs.Contains( assetID ) || availableAssetIDs.Count == 0 )
            {
               isAssetPresent = true;
            }
         }
         return isAssetPresent;
      }

      /// <summary>
      /// Converts one ConfigNodeContents into a ConfigurationNode. It carries the permission level,
      /// the help ID, the optional parameter groups (null when absent), an optional extra display
      /// panel, and an asset reference that is 0 when no reference bytes are given.
      /// </summary>
      private static void CreateConfigurationNodeObject( DataModel dataModel, ConfigNodeContents configNodeContents, out ConfigurationBlocks.ConfigurationNode configNodeObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'CreateConfigurationNodeObject'.");
         LoginLevel loginLevel = LoginLevel.NONE;
         // ERROR maps to LoginLevel.ERROR directly. Every other value is matched by enum member
         // name, so LoginLevel must contain each name, or Enum.Parse throws ArgumentException.
         if( configNodeContents.Permission == UserLoginLevel.ERROR )
         {
            loginLevel = LoginLevel.ERROR;
         }
         else
         {
            loginLevel = GetEnum<LoginLevel>( configNodeContents.Permission.ToString() );
         }

         string helpID = configNodeContents.HelpID;

         ConfigurationBlocks.ParameterGroups parameterGroups = null;
         ParameterGroupCollection paramGroupCollectionModel = configNodeContents.ParameterGroupCollection;
         // Without a ParameterGroupCollection, ParameterGroupsView stays null, and the tree
         // pruning treats the node as having no groups.
         if( paramGroupCollectionModel != null )
         {
            //Show the display header only if there is a parameter group defined
            CreateParameterGroupsObject( dataModel, paramGroupCollectionModel, out parameterGroups );
         }

         ConfigurationBlocks.ExtraDisplayConfigNode extraDisplayConfigNode = null;
         ConfigNodeContentsExtraDisplayConfigNode extraDisplayConfigModel = configNodeContents.ExtraDisplayConfigNode;
         if( extraDisplayConfigModel != null )
         {
            // Display style and UI type are converted by member name, so each schema value needs a
            // matching member in DisplayStyle and DisplayUIType.
            DisplayStyle displayStyle = GetEnum<DisplayStyle>( extraDisplayConfigModel.DisplayStyle.ToString() );
            DisplayUIType displayUIType = GetEnum<DisplayUIType>( extraDisplayConfigModel.DisplayUIType.ToString() );

            List<ParamDefinition.Parameter> parameterIndicatorCollection = new List<ParamDefinition.Parameter>();
            string displayValue, displayKey;
            string toolTipValue, toolTipKey = string.Empty;
            ActuatorIndex referencedIndex;
            float? scalingFactor;
            ParamDefinition.ParamConstraint paramEditorConstraint;
            long minVal, maxVal;
            ParamDefinition.Parameter tmpParameter;
            foreach( ConfigNodeContentsExtraDisplayConfigNodeParameter extraDisplayParameterEntry in extraDisplayConfigModel.ExtraDisplayParameterInfo )
            {
               displayValue = string.Empty;
               referencedIndex = null;

               // An extra display parameter whose index reference does not resolve is skipped
               // without a warning. The panel is built from the parameters that did resolve.
               GetIndexReference( dataModel, extraDisplayParameterEntry.IndexReferencing, out referencedIndex );
               if( referencedIndex != null )
               {
                  GetCultureSpecificInfo( extraDisplayParameterEntry.CS_DISPLAY_NAME_ID, out displayKey, out displayValue );

                  // The tooltip is optional. Without a tooltip key, the tooltip text stays empty.
                  toolTipValue = string.Empty;
                  if( extraDisplayParameterEntry.CS_TOOL_TIP_KEY != null )
                  {
                     GetCultureSpecificInfo( extraDisplayParameterEntry.CS_TOOL_TIP_KEY, out toolTipKey, out toolTipValue );
                  }

                  scalingFactor = null;
                  if( extraDisplayParameterEntry.ScalingFactorSpecified )
                  {
                     scalingFactor = extraDisplayParameterEntry.ScalingFactor;
                  }

                  paramEditorConstraint = new ParamDefinition.EmptyParameterConstraint();
                  // Numeric indexes get an editor range equal to the index's own min and max,
                  // without the scaling factor applied. String and boolean indexes keep the empty
                  // constraint.
                  if( referencedIndex.IndexDataType != DataTypeDefinition.STRING && referencedIndex.IndexDataType != DataTypeDefinition.BOOLEAN )
                  {
                     minVal = maxVal = 0;
                     GetIndexConstraintMinMaxValues( referencedIndex, out minVal, out maxVal );
                     paramEditorConstraint = new ParamDefinition.ParameterNumericRangeConstraint( minVal, maxVal );
                  }

                  tmpParameter = new ParamDefinition.Parameter { IndexReference = referencedIndex, ScalingFactor = scalingFactor, ToolTipText = toolTipValue, ParameterID = displayKey, DisplayName = displayValue, Constraint = paramEditorConstraint };
                  parameterIndicatorCollection.Add( tmpParameter );
               }
            }

            extraDisplayConfigNode = new ConfigurationBlocks.ExtraDisplayConfigNode( parameterIndicatorCollection, displayStyle, displayUIType );
         }

         ushort assetReferenceID = 0;
         if( configNodeContents.ConfigAssetReference != null )
         {
            // The asset reference bytes are read as a ushort from offset 0, like every other
            // byte-array ID in this class.
            assetReferenceID = CustomBitConverter.ToUInt16( configNodeContents.ConfigAssetReference, 0 );
         }

         configNodeObject
            = new ConfigurationBlocks.ConfigurationNode
            {
               ExtraDisplay = extraDisplayConfigNode,
               HelpID = helpID,
               ParameterGroupsView = parameterGroups,
               Permission = loginLevel,
               AssetReference = assetReferenceID
            };

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'CreateConfigurationNodeObject'.");
      }

      /// <summary>
      /// Builds the parameter groups of a node, the optional action button group and the editor
      /// relations. Relations are checked against the groups just built. The primary parameter must
      /// be found by ParameterID among the kept groups and must point to a boolean, non-dynamic
      /// index, and a parameter target must differ from the primary. A relation failing any check
      /// is logged as a warning and skipped.
      /// </summary>
      private static void CreateParameterGroupsObject( DataModel dataModel, ParameterGroupCollection paramGroupCollectionEntry, out ConfigurationBlocks.ParameterGroups paramGroupsObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'CreateParameterGroupsObject'.");
         List<ConfigurationBlocks.ParameterGroup> parameterGroupCollection = new List<ConfigurationBlocks.ParameterGroup>();
         // Within this call, it remembers which index each primary parameter ID resolved to, so
         // several relations sharing a primary parameter scan the groups only once.
         Dictionary<string, ActuatorIndex> referencedEditorParameterCollection = new Dictionary<string, ActuatorIndex>();
         ConfigurationBlocks.ParameterGroup tmpParameterGroup;
         foreach( ParameterGroupCollectionParameterGroup paramGroupEntry in paramGroupCollectionEntry.ParameterGroup )
         {
            tmpParameterGroup = null;
            CreateParameterGroupObject( dataModel, paramGroupEntry, out tmpParameterGroup );

            //Show the parameter group only if there are any parameters to be displayed in the parameters
            if( tmpParameterGroup != null && tmpParameterGroup.ParameterCollection.Count > 0 )
            {
               parameterGroupCollection.Add( tmpParameterGroup );
            }
         }

         //Action button group fetching
         ConfigurationBlocks.ActionButtonGroup actionButtonGroupObj = null;
         if( paramGroupCollectionEntry.ActionButtonGroup != null )
         {
            CreateActionButtonGroupObject( paramGroupCollectionEntry.ActionButtonGroup, out actionButtonGroupObj );
         }

         //Parameter editor relations fetching
         List<ConfigurationBlocks.ParamEditorRelation> editorParameterRelations = new List<ConfigurationBlocks.ParamEditorRelation>();

         if( paramGroupCollectionEntry.ParamEditorRelations != null )
         {
            TargetType editorTargetType;
            string primaryParameterReference, targetReference;
            ActuatorIndex primaryIndex;
            EditorAction actionOnTargetSection;
            bool primaryParameterValue;
            ConfigurationBlocks.ParamEditorRelation tmpEditorRelation;
            foreach( ParameterGroupCollectionEditorRelation editorRelationEntry in paramGroupCollectionEntry.ParamEditorRelations )
            {
               editorTargetType = TargetType.PARAM;

               primaryParameterReference = editorRelationEntry.PrimaryParameterReference;
               primaryIndex = null;
               if( referencedEditorParameterCollection.ContainsKey( primaryParameterReference ) )
               {
                  primaryIndex = referencedEditorParameterCollection[primaryParameterReference];
               }
               else
               {
                  // The break leaves only the inner loop, so the scan continues through the
                  // remaining groups. If several groups contain the same parameter ID, the last
                  // match wins and is cached.
                  foreach( ConfigurationBlocks.ParameterGroup configurationGroup in parameterGroupCollection )
                  {
                     foreach( ParamDefinition.Parameter parameter in configurationGroup )
                     {
                        if( parameter.ParameterID == primaryParameterReference )
                        {
                           primaryIndex = parameter.IndexReference;
                           referencedEditorParameterCollection[primaryParameterReference] = primaryIndex;
                           break;
                        }
                     }
                  }
               }

               // Only parameters in kept groups can be primaries. A parameter dropped because its
               // index did not resolve, or because its definition was invalid, makes its relations
               // skip with this warning.
               if( primaryIndex == null )
               {
                  LogWriter.Write( LogWriter.Level.WARNING, string.Format( "Editor relation skipped as no primary parameter reference : {0} was found", primaryParameterReference ) );
                  continue;
               }
               else if( primaryIndex.IndexDataType != DataTypeDefinition.BOOLEAN )
               {
                  LogWriter.Write( LogWriter.Level.WARNING, "Invalid parameter editor relation encountered. Primary parameter should only refer to a boolean index." );
                  continue;
               }
               else if( primaryIndex.IsDynamic )
               {
                  LogWriter.Write( LogWriter.Level.WARNING, "Invalid parameter editor relation encountered. Primary parameter should only refer to a non dynamic index." );
                  continue;
               }

               targetReference = editorRelationEntry.Target.Item;
               // A TargetParameterID choice targets a single parameter. Any other choice targets a
               // whole group, and the self-reference check then does not apply.
               if( editorRelationEntry.Target.ItemElementName == ItemChoiceType2.TargetParameterID )
               {
                  if( primaryParameterReference == targetReference )
                  {
                     LogWriter.Write( LogWriter.Level.WARNING, "Invalid parameter editor relation encountered. Primary and target parameter cannot be the same." );
                     continue;
                  }

                  editorTargetType = TargetType.PARAM;
               }
               else
               {
                  editorTargetType = TargetType.GROUP;
               }

               // The action on the target is converted by name into EditorAction. It is paired
               // with the boolean primary value that triggers it.
               actionOnTargetSection = GetEnum<EditorAction>( editorRelationEntry.OnPrimaryParameterValue.ActionOnTargetSection.ToString() );
               primaryParameterValue = editorRelationEntry.OnPrimaryParameterValue.PrimaryParameterValue;

               tmpEditorRelation = new ConfigurationBlocks.ParamEditorRelation { ActionOnTargetSection = actionOnTargetSection, EditorTargetType = editorTargetType, PrimaryParameterReference = primaryParameterReference, TargetReference = targetReference, PrimaryParameterValue = primaryParameterValue };
               editorParameterRelations.Add( tmpEditorRelation );
            }
         }

         // All three parts are exposed through read-only wrappers over the lists built here.
         paramGroupsObject
            = new ConfigurationBlocks.ParameterGroups
            {
               ParameterEditorRelations = editorParameterRelations.AsReadOnly(),
               ParameterGroupCollection = parameterGroupCollection.AsReadOnly(),
               ActionButtonGroupObj = actionButtonGroupObj
            };

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'CreateParameterGroupsObject'.");
      }

      /// <summary>
      /// Resolves the group's name and permission, then builds each parameter.
      /// InvalidParameterDefinitionException is logged as a warning and any other exception in
      /// full, and in both cases the parameter is dropped. A null result, meaning the index was not
      /// found, is dropped silently. The group is returned even when empty; the caller then
      /// discards it.
      /// </summary>
      private static void CreateParameterGroupObject( DataModel dataModel, ParameterGroupCollectionParameterGroup parameterGroupNode, out ConfigurationBlocks.ParameterGroup parameterGroupObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'CreateParameterGroupObject'.");
         string displayValue;
         string displayKey = string.Empty;
         GetCultureSpecificInfo( parameterGroupNode.CS_GROUP_NAME_ID, out displayKey, out displayValue );

         LoginLevel loginLevel = LoginLevel.NONE;
         if( parameterGroupNode.Permission == UserLoginLevel.ERROR )
         {
            loginLevel = LoginLevel.ERROR;
         }
         else
         {
            loginLevel = GetEnum<LoginLevel>( parameterGroupNode.Permission.ToString() );
         }

         List<ParamDefinition.Parameter> parameterCollection = new List<ParamDefinition.Parameter>();
         ParamDefinition.Parameter tmpParameter;
         foreach( ParameterGroupCollectionParameterGroupParameter paramEntry in parameterGroupNode.ParameterCollection )
         {
            tmpParameter = null;

            try
            {
               CreateParameter( paramEntry, dataModel, out tmpParameter );
            }
            catch( InvalidParameterDefinitionException exc )
            {
               LogWriter.Write( LogWriter.Level.WARNING, exc.Message );
            }
            catch( Exception exc )
            {
               LogWriter.Write( exc );
            }

            if( tmpParameter != null )
            {
               parameterCollection.Add( tmpParameter );
            }
         }

         // The group keeps both the culture key and the display text, along with its permission
         // level and its parameters in ADF order.
         parameterGroupObject = new ConfigurationBlocks.ParameterGroup( displayKey, displayValue,loginLevel, parameterCollection );

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'CreateParameterGroupObject'.");
      }

      /// <summary>
      /// Resolves the group name and permission and builds one ActionButton per ADF entry in order.
      /// There is no try/catch, so a failing button fails the node and the model build.
      /// </summary>
      private static void CreateActionButtonGroupObject( ParameterGroupCollectionActionButtonGroup actionButtonGroupNode, out ConfigurationBlocks.ActionButtonGroup actionButtonGroup )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "IN: 'CreateActionButtonGroupObject'.");
         string displayValue;
         string displayKey = string.Empty;
         GetCultureSpecificInfo( actionButtonGroupNode.CS_GROUP_NAME_ID, out displayKey, out displayValue );

         LoginLevel loginLevel = LoginLevel.NONE;
         if( actionButtonGroupNode.Permission == UserLoginLevel.ERROR )
         {
            loginLevel = LoginLevel.ERROR;
         }
         else
         {
            loginLevel = GetEnum<LoginLevel>( actionButtonGroupNode.Permission.ToString() );
         }

         List<ActionButton> actionButtonCollection = new List<ActionButton>();
         ActionButton tmpActionButton;
         foreach( ParameterGroupCollectionActionButtonGroupActionButton actionButtonEntry in actionButtonGroupNode.ActionButtonCollection )
         {
            tmpActionButton = null;
            CreateActionButton( actionButtonEntry, out tmpActionButton );
            actionButtonCollection.Add( tmpActionButton );
         }

         actionButtonGroup = new ConfigurationBlocks.ActionButtonGroup( displayKey, displayValue, loginLevel, actionButtonCollection );

         LogWriter.Write(LogWriter.Level.TRACE, "OUT: 'CreateActionButtonGroupObject'.");
      }

      /// <summary>
      /// Resolves display strings and the index, then validates the editor type and constraints
      /// against the index data type. It returns null when the index reference does not resolve.
      /// Invalid definitions throw InvalidParameterDefinitionException, which
      /// CreateParameterGroupObject logs as a warning before dropping the parameter.
      /// </summary>
      private static void CreateParameter( ParameterGroupCollectionParameterGroupParameter parameterEntry, DataModel dataModel, 
                                           out ParamDefinition.Parameter paramObject )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'CreateParameter'.");
         string displayValue;
         string displayKey = string.Empty;
         GetCultureSpecificInfo( parameterEntry.CS_DISPLAY_NAME_ID, out displayKey, out displayValue );

         ActuatorIndex referencedParameter = null;
         GetIndexReference( dataModel, parameterEntry.IndexReferencing, out referencedParameter );
         // A parameter whose index is missing from the DataModel yields null instead of throwing,
         // so it disappears from its group without a warning.
         if( referencedParameter == null )
         {
            paramObject = null;
            return;
         }

         // This flag is true exactly when the index is BOOLEAN, STRING or HEX_STRING. The scaling
         // and decimal-place checks below refuse those types.
         bool isDataTypeInteger = referencedParameter.IndexDataType == DataTypeDefinition.BOOLEAN ||
                                  referencedParameter.IndexDataType == DataTypeDefinition.STRING ||
                                  referencedParameter.IndexDataType == DataTypeDefinition.HEX_STRING;

         // The view and edit levels are mapped separately, each with ERROR handled directly and
         // all other values matched by name.
         LoginLevel viewLoginLevel = LoginLevel.NONE;
         if( parameterEntry.ViewLoginLevel == UserLoginLevel.ERROR )
         {
            viewLoginLevel = LoginLevel.ERROR;
         }
         else
         {
            viewLoginLevel = GetEnum<LoginLevel>( parameterEntry.ViewLoginLevel.ToString() );
         }
         
         LoginLevel editLoginLevel = LoginLevel.NONE;
         if( parameterEntry.EditLoginLevel == UserLoginLevel.ERROR )
         {
            editLoginLevel = LoginLevel.ERROR;
         }
         else
         {
            editLoginLevel = GetEnum<LoginLevel>( parameterEntry.EditLoginLevel.ToString() );
         }

         string toolTipKey;
         string toolTipValue = string.Empty;
         if( parameterEntry.CS_TOOL_TIP_KEY != null )
         {
            GetCultureSpecificInfo( parameterEntry.CS_TOOL_TIP_KEY, out toolTipKey, out toolTipValue );
         }
         
         float? scalingFactor = null;
         int? noOfPlaces = null;
         MetricUnit metricUnitType = MetricUnit.NONE;
         NeutralUnit neutralUnitType = NeutralUnit.NONE;
         bool? isMappedToUnitSystem = null;

         // A scaling factor on a boolean, string or hex string index throws. A factor of 0 is
         // dropped with a warning, leaving the parameter unscaled.
         if( parameterEntry.ScalingFactorSpecified )
         {
            if( isDataTypeInteger )
            {
               throw new InvalidParameterDefinitionException( string.Format( "Parameter ID : {0}. Cannot assign scaling factor to non-integer type parameters", displayKey ) );
            }

            if( (float)parameterEntry.ScalingFactor == 0 )
            {
               scalingFactor = null;
               LogWriter.Write( LogWriter.Level.WARNING, "Scaling factor entry of '0' value found. The same has been skipped." );
            }
            else
            {
               scalingFactor = (float)parameterEntry.ScalingFactor;
            }
         }

         if( parameterEntry.NumberOfDecimalPlacesSpecified )
         {
            if( isDataTypeInteger )
            {
               throw new InvalidParameterDefinitionException( string.Format( "Parameter ID : {0}. Cannot assign No of places factor to non-integer type parameters", displayKey ) );
            }

            noOfPlaces = (int)parameterEntry.NumberOfDecimalPlaces;
         }

         // A metric suffix sets the unit-system flag to true and records the metric unit. A
         // neutral suffix sets it to false and records the neutral unit. No suffix leaves the flag
         // null. These three states become the two boolean flags on the final Parameter.
         if( parameterEntry.ParameterSuffixString != null )
         {
            if( parameterEntry.ParameterSuffixString.Item is MetricUnitSuffix )
            {
               //unit system
               isMappedToUnitSystem = true;
               metricUnitType = GetEnum<MetricUnit>( parameterEntry.ParameterSuffixString.Item.ToString() );
            }
            else if( parameterEntry.ParameterSuffixString.Item is NeutralUnitSuffix )
            {
               isMappedToUnitSystem = false;
               neutralUnitType = GetEnum<NeutralUnit>( parameterEntry.ParameterSuffixString.Item.ToString() );
            }
         }

         bool isEnumConstrained = false;
         bool isParamEditorCheckBoxAssociated = false;
         // The editor type is parsed by name. The two checks below then limit which editors each
         // index data type may use.
         ParamEditorType paramEditorType = GetEnum<ParamEditorType>( parameterEntry.ParamEditorType.ToString() );
         // A string index must use the string or hex string editor. For example, a string index
         // with a combobox editor throws.
         if( referencedParameter.IndexDataType == DataTypeDefinition.STRING && paramEditorType != ParamEditorType.STRING_EDITOR &&
               paramEditorType != ParamEditorType.HEX_STRING_EDITOR )
         {
            throw new InvalidParameterDefinitionException( "Cannot associate any editor other than textbox with a string data type." );
         }
         // A boolean index must use a combobox, choice or checkbox editor. Any other editor
         // throws.
         if( referencedParameter.IndexDataType == DataTypeDefinition.BOOLEAN && paramEditorType != ParamEditorType.COMBOBOX_EDITOR &&
             paramEditorType != ParamEditorType.CHOICE_EDITOR && paramEditorType != ParamEditorType.CHECKBOX_EDITOR )
         {
            throw new InvalidParameterDefinitionException( "Cannot associate any editor other than RadioGroup, CheckBox and Combobox with a boolean data type." );
         }
         // Combobox and choice editors count as enum-style editors for the final check on
         // enum-constrained integers.
         bool isAdditionalConstraintsEquivalentToEnum = paramEditorType == ParamEditorType.COMBOBOX_EDITOR || paramEditorType == ParamEditorType.CHOICE_EDITOR;

         ParamDefinition.ParamConstraint paramEditorConstraint = new ParamDefinition.EmptyParameterConstraint();
         if( parameterEntry.AdditionalConstraints != null )
         {
            // Additional constraints are refused on string indexes. Boolean, hex string and
            // integer indexes can carry them.
            if( referencedParameter.IndexDataType == DataTypeDefinition.STRING )
            {
               throw new InvalidParameterDefinitionException( string.Format( "Parameter ID : {0}. Cannot assign additional constraints of integer type to string data type.", displayKey ) );
            }

            ParameterGroupCollectionParameterGroupParameterAdditionalConstraints additionalConstraints = parameterEntry.AdditionalConstraints;
            if( additionalConstraints.Item is EnumDataType )
            {
               // Only a non-boolean index counts as enum-constrained. A boolean index uses the
               // enum solely to label its two values.
               isEnumConstrained = referencedParameter.IndexDataType != DataTypeDefinition.BOOLEAN;
               isParamEditorCheckBoxAssociated = true;

               EnumDataType enumDtaTypeModel = additionalConstraints.Item as EnumDataType;

               // An enum constraint overrides a unit suffix: the mapping is cleared and a warning
               // logged, so the parameter ends up not mapped to a unit system.
               if( isMappedToUnitSystem != null )
               {
                  LogWriter.Write( LogWriter.Level.WARNING, "Enum data type constraint cannot be clubbed with data types defined in Unit system." );
                  metricUnitType = MetricUnit.NONE;
                  isMappedToUnitSystem = null;
               }
               // Scaling and decimal places are also discarded with a warning, because enum
               // literals are shown as labels rather than scaled numbers.
               if( scalingFactor != null || noOfPlaces != null )
               {
                  scalingFactor = null;
                  noOfPlaces = null;
                  LogWriter.Write( LogWriter.Level.WARNING, "Enum data type constraint cannot be clubbed elements such as NoOfDcimalPlaces or ScalingFactor. The same have been ignored." );
               }

               List<string> enumValueCollection = new List<string>();
               List<ParamDefinition.EnumLiteral> finalEnumConstraintCollection = new List<ParamDefinition.EnumLiteral>();
               ParamDefinition.EnumLiteral enumEntry;
               string enumLocaleKey, enumValue;

               foreach( EnumDataTypeEnumLiteral enumConstraint in enumDtaTypeModel.EnumLiteral )
               {
                  enumValue = string.Empty;
                  GetCultureSpecificInfo( enumConstraint.StringValue, out enumLocaleKey, out enumValue );
                  // Duplicates are checked on the translated display text, not on the key or the
                  // integer value. For example, two literals that both resolve to the same word in
                  // the current culture throw.
                  if( enumValueCollection.Contains( enumValue ) )
                  {
                     throw new InvalidParameterDefinitionException( string.Format( "Duplicate enumeration value : {0} defined in culture info file.", enumValue ) );
                  }
                  enumValueCollection.Add( enumValue );

                  enumEntry = new ParamDefinition.EnumLiteral{ LiteralKey = enumLocaleKey, DisplayString = enumValue, LiteralValue = enumConstraint.IntValue };
                  finalEnumConstraintCollection.Add( enumEntry );
               }
               
               // A boolean index needs exactly two literals whose values are 0 and then 1, in that
               // order. For example, literals with values 1 and 0 throw even though both values
               // are present.
               if( referencedParameter.IndexDataType == DataTypeDefinition.BOOLEAN )
               {
                  //E.g. True/False, ON/OFF values can be provided through Enum. Ofcourse their value would need to be 0 or 1.
                  if( finalEnumConstraintCollection.Count != 2 )
                  {
                     throw new InvalidParameterDefinitionException( "When clubbing enum constraint with boolean values exactly 2 enum entries are expected." );
                  }
                  else if( !( finalEnumConstraintCollection[0].LiteralValue == 0 && finalEnumConstraintCollection[1].LiteralValue == 1 ) )
                  {
                     throw new InvalidParameterDefinitionException( "When clubbing enum constraint with boolean values exactly 2 enum entries are expected. The first literal value needs to be '0' and the second needs to be '1'." );
                  }
               }
               else
               {
                  // For integer indexes, every literal value must lie inside the index's min and
                  // max. For example, with an unsigned 1-byte index limited to 0 to 10, a literal
                  // of 12 throws.
                  long minVal = 0, maxVal = 0;
                  GetIndexConstraintMinMaxValues( referencedParameter, out minVal, out maxVal );

                  foreach( ParamDefinition.EnumLiteral enumLiteralValue in finalEnumConstraintCollection )
                  {
                     if( enumLiteralValue.LiteralValue < minVal || enumLiteralValue.LiteralValue > maxVal )
                     {
                        throw new InvalidParameterDefinitionException( "Any enum value defined in additional constraint has to be within defined integer range." );
                     }
                  }
               }

               paramEditorConstraint = new ParamDefinition.EnumParamConstraint( finalEnumConstraintCollection );
            }
            else if( additionalConstraints.Item is ParameterGroupCollectionParameterGroupParameterAdditionalConstraintsRange )
            {
               ParameterGroupCollectionParameterGroupParameterAdditionalConstraintsRange rangeConstraint = additionalConstraints.Item as ParameterGroupCollectionParameterGroupParameterAdditionalConstraintsRange;

               // The extra range must lie inside the index range, scaled when a factor is set. For
               // example, an index of 0 to 1000 with factor 0.1 allows 0 to 100: a range of 10 to
               // 90 passes, while 10 to 120 throws.
               long indexMinVal = 0, indexMaxVal = 0;
               GetIndexConstraintMinMaxValues( referencedParameter, out indexMinVal, out indexMaxVal );

               if( scalingFactor != null )
               {
                  float paramIndexMinVal = indexMinVal * (float)scalingFactor;
                  float paramIndexMaxVal = indexMaxVal * (float)scalingFactor;

                  if( rangeConstraint.Min < paramIndexMinVal || rangeConstraint.Max > paramIndexMaxVal )
                  {
                     string errorString = string.Format( "Additional Range in not subset of index range, Ignoring {0} paramter from UI", displayKey );
                     throw new InvalidParameterDefinitionException( errorString );
                  }
               }
               else if( rangeConstraint.Min < indexMinVal || rangeConstraint.Max > indexMaxVal )
               {
                  string errorString = string.Format( "Additional Range in not subset of index range, Ignoring {0} paramter from UI", displayKey );
                  throw new InvalidParameterDefinitionException( errorString );
               }

               // When the ADF gives no decimal places, a range-constrained parameter shows 2
               // decimal places.
               if( noOfPlaces == null )
               {
                  noOfPlaces = 2;
               }

               try
               {
                  // The raw range is also checked against the CLR type behind the index. For
                  // example, an INTEGER (sbyte) index with Max 200 fails. Index types not listed
                  // in the switch skip this check.
                  switch( referencedParameter.IndexDataType )
                  {
                     case DataTypeDefinition.INTEGER:
                        if( !( rangeConstraint.Min <= sbyte.MaxValue && rangeConstraint.Min >= sbyte.MinValue && rangeConstraint.Max <= sbyte.MaxValue && rangeConstraint.Max >= sbyte.MinValue ) )
                        {
                           throw new OverflowException();
                        }
                        break;
                     case DataTypeDefinition.INTEGER_32:
                        if( !( rangeConstraint.Min <= int.MaxValue && rangeConstraint.Min >= int.MinValue && rangeConstraint.Max <= int.MaxValue && rangeConstraint.Max >= int.MinValue ) )
                        {
                           throw new OverflowException();
                        }
                        break;
                     case DataTypeDefinition.INTEGER_16:
                        if( !( rangeConstraint.Min <= short.MaxValue && rangeConstraint.Min >= short.MinValue && rangeConstraint.Max <= short.MaxValue && rangeConstraint.Max >= short.MinValue ) )
                        {
                           throw new OverflowException();
                        }
                        break;
                     case DataTypeDefinition.UNSIGNED_INTEGER_8:
                        if( !( rangeConstraint.Min <= byte.MaxValue && rangeConstraint.Min >= byte.MinValue && rangeConstraint.Max <= byte.MaxValue && rangeConstraint.Max >= byte.MinValue ) )
                        {
                           throw new OverflowException();
                        }
                        break;
                     case DataTypeDefinition.UNSIGNED_INTEGER_32:
                        if( !( rangeConstraint.Min <= uint.MaxValue && rangeConstraint.Min >= uint.MinValue && rangeConstraint.Max <= uint.MaxValue && rangeConstraint.Max >= uint.MinValue ) )
                        {
                           throw new OverflowException();
                        }
                        break;
                     case DataTypeDefinition.UNSIGNED_INTEGER_16:
                        if( !( rangeConstraint.Min <= ushort.MaxValue && rangeConstraint.Min >= ushort.MinValue && rangeConstraint.Max <= ushort.MaxValue && rangeConstraint.Max >= ushort.MinValue ) )
                        {
                           throw new OverflowException();
                        }
                        break;
                  }
               }
               catch( OverflowException exc )
               {
                  LogWriter.Write( exc );
                  // Overflow is rethrown as InvalidParameterDefinitionException, so the parameter
                  // is dropped with a warning rather than failing the group.
                  throw new InvalidParameterDefinitionException( "Range defined for the parameter is not within the defined bytes length.", exc );
               }

               paramEditorConstraint = new ParamDefinition.ParameterNumericRangeConstraint( rangeConstraint.Min, rangeConstraint.Max );
            }
         }
         else if( isDataTypeInteger == false )
         {
            // Without additional constraints, a numeric index gets its own range, scaled when a
            // factor is set. For example, 0 to 1000 with factor 0.1 becomes 0 to 100.
            long indexMinVal = 0, indexMaxVal = 0;
            GetIndexConstraintMinMaxValues( referencedParameter, out indexMinVal, out indexMaxVal );

            if( scalingFactor != null )
            {
               float scalingFacRef = (float)scalingFactor;
               paramEditorConstraint = new ParamDefinition.ParameterNumericRangeConstraint( indexMinVal * scalingFacRef, indexMaxVal * scalingFacRef );
            }
            else
            {
               paramEditorConstraint = new ParamDefinition.ParameterNumericRangeConstraint( indexMinVal, indexMaxVal );
            }
         }
         else if( referencedParameter.IndexDataType == DataTypeDefinition.STRING )
         {
            // A string index reuses the index's IndexStringConstraint, so the editor gets the same
            // length, null and character rules as the data definition.
            paramEditorConstraint = new ParamDefinition.ParameterStringConstraint( referencedParameter.BaseDataTypeConstraint as IndexStringConstraint );
         }

         if( isEnumConstrained )
         {
            // An enum-constrained integer must use a combobox or choice editor unless the index is
            // dynamic. For example, an unsigned index with enum literals and a string editor
            // throws here.
            if( isParamEditorCheckBoxAssociated && isAdditionalConstraintsEquivalentToEnum == false && referencedParameter.IsDynamic == false )
            {
               throw new InvalidParameterDefinitionException( "Cannot associate a group type editor with an integer data type until and unless enum constraint is defined along with the parameter." );
            }
         }

         // IsMappedToUnitSystem is true for both metric and neutral suffixes, and
         // IsMappedToMetricUnit only for metric. The imperial unit is always looked up from the
         // metric unit, including when that unit is NONE.
         paramObject
            = new ParamDefinition.Parameter
            {
               IndexReference = referencedParameter,
               Constraint = paramEditorConstraint,
               DisplayName = displayValue,
               EditLoginLevel = editLoginLevel,
               ViewLoginLevel = viewLoginLevel,
               ToolTipText = toolTipValue,
               ScalingFactor = scalingFactor,
               ParameterID = displayKey,
               NumberOfDecimalPlaces = noOfPlaces,
               IsMappedToUnitSystem = isMappedToUnitSystem.HasValue,
               IsMappedToMetricUnit = isMappedToUnitSystem.HasValue && isMappedToUnitSystem.Value,
               MetricUnitType = metricUnitType,
               ImperialUnitType = UnitConversions.UnitSystemTable.GetImperialUnit(metricUnitType),
               NeutralUnitType = neutralUnitType,
               EditorType = paramEditorType,
            };

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'CreateParameter'."); 
      }

      /// <summary>
      /// Resolves the button's name and caption, maps its permission, and turns each command into
      /// an ActionCommand. Each command carries the object ID, index ID, field length, data and
      /// delay of its write, and commands keep ADF order.
      /// </summary>
      private static void CreateActionButton( ParameterGroupCollectionActionButtonGroupActionButton actionButtonEntry, out ActionButton actionButton )
      {
         string displayValue;
         string displayKey = string.Empty;
         GetCultureSpecificInfo( actionButtonEntry.CS_DISPLAY_NAME_ID, out displayKey, out displayValue );

         string captionValue;
         string captionKey = string.Empty;
         GetCultureSpecificInfo( actionButtonEntry.CS_DISPLAY_CAPTION_ID, out captionKey, out captionValue );

         List<ActionCommand> actionCommandCollection = new List<ActionCommand>();
         LoginLevel loginLevel = LoginLevel.NONE;
         if( actionButtonEntry.Permission == UserLoginLevel.ERROR )
         {
            loginLevel = LoginLevel.ERROR;
         }
         else
         {
            loginLevel = GetEnum<LoginLevel>( actionButtonEntry.Permission.ToString() );
         }

         ActionCommand commandObject;
         foreach( ParameterGroupCollectionActionButtonGroupActionButtonCommand commandEntry in actionButtonEntry.Command )
         {
            commandObject = new ActionCommand( commandEntry.WriteIndex.ObjectID, commandEntry.WriteIndex.IndexID, commandEntry.WriteIndex.IndexFieldLength, commandEntry.WriteIndex.IndexData, commandEntry.Delay );
            actionCommandCollection.Add( commandObject );
         }

         actionButton = new ActionButton( displayValue, captionValue, actionCommandCollection, loginLevel );
      }

      /// <summary>
      /// Reads the index's numeric range into long values. Signed types read an
      /// IndexIntegerRangeConstraint and unsigned types an IndexUIntegerRangeConstraint, and
      /// widening to long lets the full uint range up to 4294967295 fit. Every other data type
      /// gives 0 and 0.
      /// </summary>
      private static void GetIndexConstraintMinMaxValues( ActuatorIndex indexReference, out long minVal, out long maxVal )
      {
         switch( indexReference.IndexDataType )
         {
            case DataTypeDefinition.INTEGER:
            case DataTypeDefinition.INTEGER_16:
            case DataTypeDefinition.INTEGER_32:
               minVal = ( indexReference.BaseDataTypeConstraint as IndexIntegerRangeConstraint ).MinValue;
               maxVal = ( indexReference.BaseDataTypeConstraint as IndexIntegerRangeConstraint ).MaxValue;
               break;
            case DataTypeDefinition.UNSIGNED_INTEGER_8:
            case DataTypeDefinition.UNSIGNED_INTEGER_16:
            case DataTypeDefinition.UNSIGNED_INTEGER_32:
               minVal = ( indexReference.BaseDataTypeConstraint as IndexUIntegerRangeConstraint ).MinValue;
               maxVal = ( indexReference.BaseDataTypeConstraint as IndexUIntegerRangeConstraint ).MaxValue;
               break;
            default:
               minVal = 0;
               maxVal = 0;
               break;
         }
      }

      /// <summary>
      /// Passes the reference's Item string to DataModel.GetIndex and returns whatever that lookup
      /// yields, with no check of its own.
      /// </summary>
      private static void GetIndexReference( DataModel dataModel, IndexReferencing indexReferenceEntry, out ActuatorIndex indexReference )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Enter function 'GetIndexReference'.");
         indexReference = dataModel.GetIndex( indexReferenceEntry.Item );
         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'GetIndexReference'.");
      }

      /// <summary>
      /// Takes the key and default text from the ADF, then asks CulturSpecificUtility for a
      /// resource under that key in the current thread's UI culture. A non-empty resource replaces
      /// the default, and a null or empty one keeps it. The result therefore depends on the culture
      /// of the thread that builds the model, and cached models keep the text of the culture in
      /// effect when they were first built.
      /// </summary>
      private static void GetCultureSpecificInfo( CultureNeutralString cultNeutralStringEntry, out string key, out string defaultOrCultureSpecificValue )
      {
         LogWriter.Write(LogWriter.Level.TRACE, "Entering function 'GetCultureSpecificInfo'.");
         key = cultNeutralStringEntry.Key;
         defaultOrCultureSpecificValue = cultNeutralStringEntry.Value;
         
         string resource = CulturSpecificUtility.GetResource( key, System.Threading.Thread.CurrentThread.CurrentUICulture );
         
         if( !string.IsNullOrEmpty( resource ) )
         {
            defaultOrCultureSpecificValue = resource;
         }

         LogWriter.Write(LogWriter.Level.TRACE, "Exit function 'GetCultureSpecificInfo'.");
      }

      /// <summary>
      /// Returns the resource lookup for an explicit culture directly, with no fallback to the ADF
      /// default text.
      /// </summary>
      public static string GetCultureSpecificInfo1( CultureNeutralString cultNeutralStringEntry, CultureInfo cultureInfo )
      {
         return CulturSpecificUtility.GetResource( cultNeutralStringEntry.Key, cultureInfo );
      }

      /// <summary>
      /// Converts between schema enums and model enums by member name using Enum.Parse, which is
      /// case-sensitive here and throws ArgumentException when no member has that name.
      /// </summary>
      private static T GetEnum<T>( string enumString )
      {
         return (T)Enum.Parse( typeof(T), enumString );
      }
      #endregion Below functions can be put in static classes  
      #endregion Private Functions

      /// <summary>
      /// Resolves the culture-specific titles for the serial number, valve tag and device type of a
      /// configuration header. It finds the header's metadata through DataClientSingleton and loads
      /// its ADF through ADFDataProvider, without using the model cache. The metadata's type code
      /// and software version must exist in the map given to Init.
      /// </summary>
      public static void GetHeaderLabelsTitles( Dorrero.InsightII.ConfigurationManager.ConfigurationHeader configHeader,
                                               out string serialNumberTitle, out string valvetagTitle, out string typeTitle )
      {
         ADFMetaData adfMetaData = DataClientSingleton.Instance.GetADFMetaData( configHeader );
         Actuator actuatorData = ADFDataProvider.GetADFData( _mapDeviceNameToDeviceVersionMetaData[adfMetaData.ActuatorTypeCode][adfMetaData.SoftwareVersion].ADFFileName );

         string serialNumberKey, valveTagKey;
         string typeKey = string.Empty;
         GetCultureSpecificInfo( actuatorData.DeviceInfo.SerialNo.CS_DISPLAY_ID, out serialNumberKey, out serialNumberTitle );
         GetCultureSpecificInfo( actuatorData.DeviceInfo.ValveTag.CS_DISPLAY_ID, out valveTagKey, out valvetagTitle );
         GetCultureSpecificInfo( actuatorData.DeviceInfo.DeviceTypeDesc.CS_DEVICE_TYPE_HEADER_NAME, out typeKey, out typeTitle );
      }
   }
}
