using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Xml;

using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.ConfigurationManager;
using Dorrero.Resources;

using Dorrero.InsightII.DataClient.Models;
using Dorrero.InsightII.DataClient.ConfigurationBlocks;
using System.Collections.ObjectModel;

namespace Dorrero.InsightII.DataClient
{
    /// <summary>
    /// Singleton class that provides IQ2 configuration functionality.
    /// </summary>
    public sealed class DataClientSingleton
    {
        /// <summary>
        /// The instance is created by the static initializer, so it exists before any caller
        /// touches Instance; the lookup maps stay empty until GetADFList has run once.
        /// </summary>
        private static readonly DataClientSingleton _instance = new DataClientSingleton();
        private static readonly object _syncRoot = new object();

        #region Private Members
        private ReadOnlyCollection<ADFMetaData> _adfMetaDataList;
        private ReadOnlyCollection<InvalidAdfNotification> _invalidADFsIfExisting;

        private Dictionary<string, Dictionary<int, ADFMetaData>> _mapDeviceNameToDeviceVersionMetaData = new Dictionary<string, Dictionary<int, ADFMetaData>>();
        private Dictionary<byte, Dictionary<int, ADFMetaData>> _mapDeviceCodeToDeviceVersionMetaData = new Dictionary<byte, Dictionary<int, ADFMetaData>>();
        private Dictionary<byte, Dictionary<int, ADFMetaData>> _mapBootLoaderDeviceCodeToDeviceVersionMetaData = new Dictionary<byte, Dictionary<int, ADFMetaData>>();
        private Dictionary<byte, string> _mapDeviceCodeToDeviceName = new Dictionary<byte, string>();
        private Dictionary<byte, string> _mapDeviceCodeToSubDeviceType = new Dictionary<byte, string>();
        private Dictionary<byte, string> _mapBootDeviceCodeToDeviceName = new Dictionary<byte, string>();
        private Dictionary<string, List<int>> _mapDeviceTypeToSortedVersionList = new Dictionary<string, List<int>>();
        private Dictionary<string, List<int>> _mapDeviceBootTypeToSortedVersionList = new Dictionary<string, List<int>>();
        #endregion

        #region Constructor
        private DataClientSingleton() { }
        #endregion

        #region Properties
        public static DataClientSingleton Instance
        {
            get { return _instance; }
        }
        #endregion

        #region Public Methods

        #region Wizard Support APIs
        /// <summary>
        /// Returns the list (collection) of ADF's which are defined in the ADFs store.
        /// </summary>
        /// <param name="invalidADFsIfExisting">Wrapper of a read only dictionary containing ADF file name as key and exception associated as value. This dictionary will be initilaized as empty one in case all the ADFs in the folder are valid.</param>
        /// <returns>Wrapper of a read only ADF Meta Data collection</returns>
        /// <exception cref="Dorrero.InsightII.Interfaces.ADFStoreNotFoundException">If no ADFs folder found at the expected location.</exception>
        public ReadOnlyCollection<ADFMetaData> GetADFList(out ReadOnlyCollection<InvalidAdfNotification> invalidADFsIfExisting)
        {
            // Every public method that reads or fills the lookup maps takes this one lock, so the
            // maps are never filled while another call is reading them through a locked method.
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.Medium, "IN: DataClient -> GetADFList");

                    // The ADF store is read only once per process; later calls return the cached
                    // list and the invalid-file list from that first load, even if files in the
                    // store have since changed.
                    if (this._adfMetaDataList == null)
                    {
                        IList<ADFMetaData> lstADFMeta = new List<ADFMetaData>();

                        ReadOnlyCollection<string> adfFileInfoList = ConfigurationManagerSingleton.Instance.GetADFsList(out this._invalidADFsIfExisting);

                        foreach (string adfFile in adfFileInfoList)
                        {
                            lstADFMeta.Add(GetADFMetaData(adfFile));
                        }

                        this._adfMetaDataList = new ReadOnlyCollection<ADFMetaData>(lstADFMeta);

                        foreach (ADFMetaData adfModel in this._adfMetaDataList)
                        {
                            // One ADF yields entries in several maps keyed by device code, boot
                            // code and device name. A second ADF with the same code and software
                            // version replaces the earlier entry in the version maps, but its
                            // version is still appended to the sorted version list, so that list
                            // can hold duplicates.
                            if (!this._mapDeviceCodeToDeviceVersionMetaData.ContainsKey(adfModel.ActuatorTypeCode))
                            {
                                this._mapDeviceCodeToDeviceVersionMetaData[adfModel.ActuatorTypeCode] = new Dictionary<int, ADFMetaData>();
                            }

                            if (!this._mapDeviceNameToDeviceVersionMetaData.ContainsKey(adfModel.ActuatorType))
                            {
                                this._mapDeviceNameToDeviceVersionMetaData[adfModel.ActuatorType] = new Dictionary<int, ADFMetaData>();
                            }

                            if (!this._mapDeviceTypeToSortedVersionList.ContainsKey(adfModel.ActuatorType))
                            {
                                this._mapDeviceTypeToSortedVersionList[adfModel.ActuatorType] = new List<int>();
                            }

                            this._mapDeviceCodeToDeviceVersionMetaData[adfModel.ActuatorTypeCode][adfModel.SoftwareVersion] = adfModel;
                            this._mapDeviceNameToDeviceVersionMetaData[adfModel.ActuatorType][adfModel.SoftwareVersion] = adfModel;
                            this._mapDeviceTypeToSortedVersionList[adfModel.ActuatorType].Add(adfModel.SoftwareVersion);

                            // Only the first ADF seen for a device code sets its name and sub
                            // type; later ADFs with the same code but a different name or sub type
                            // do not overwrite it.
                            if (!this._mapDeviceCodeToDeviceName.ContainsKey(adfModel.ActuatorTypeCode))
                            {
                                this._mapDeviceCodeToDeviceName[adfModel.ActuatorTypeCode] = adfModel.ActuatorType;
                            }

                            if (!this._mapDeviceCodeToSubDeviceType.ContainsKey(adfModel.ActuatorTypeCode))
                            {
                                this._mapDeviceCodeToSubDeviceType[adfModel.ActuatorTypeCode] = adfModel.ActuatorSubType;
                            }

                            // Boot loader codes get their own maps because a device in boot loader
                            // mode reports its boot type code instead of its normal device code.
                            if (!this._mapBootLoaderDeviceCodeToDeviceVersionMetaData.ContainsKey(adfModel.ActuatorBootTypeCode))
                            {
                                this._mapBootLoaderDeviceCodeToDeviceVersionMetaData[adfModel.ActuatorBootTypeCode] = new Dictionary<int, ADFMetaData>();
                            }
                            if (!this._mapDeviceBootTypeToSortedVersionList.ContainsKey(adfModel.ActuatorType))
                            {
                                this._mapDeviceBootTypeToSortedVersionList[adfModel.ActuatorType] = new List<int>();
                            }
                            this._mapDeviceBootTypeToSortedVersionList[adfModel.ActuatorType].Add(adfModel.SoftwareVersion);
                            this._mapBootLoaderDeviceCodeToDeviceVersionMetaData[adfModel.ActuatorBootTypeCode][adfModel.SoftwareVersion] = adfModel;
                            if (!this._mapBootDeviceCodeToDeviceName.ContainsKey(adfModel.ActuatorBootTypeCode))
                            {
                                this._mapBootDeviceCodeToDeviceName[adfModel.ActuatorBootTypeCode] = adfModel.ActuatorType;
                            }
                        }

                        // This wraps the same list a second time; _adfMetaDataList already holds
                        // it from the assignment above the loop.
                        this._adfMetaDataList = new ReadOnlyCollection<ADFMetaData>(lstADFMeta);

                        //sorting versions in ascending order
                        foreach (KeyValuePair<string, List<int>> deviceVersions in this._mapDeviceTypeToSortedVersionList)
                        {
                            // GetHighestVersion and GetHighestVersionInBootloaderMode read the
                            // last element, so these lists must be sorted before any model is
                            // built from them. For versions added as 3, 1, 2 the sort gives 1, 2,
                            // 3 and the highest is 3.
                            deviceVersions.Value.Sort();
                        }

                        //sorting versions for bootloader modes in ascending order
                        foreach (KeyValuePair<string, List<int>> deviceVersions in this._mapDeviceBootTypeToSortedVersionList)
                        {
                            deviceVersions.Value.Sort();
                        }
                        // The parse utility receives the same code-to-version map instance, so it
                        // sees the entries loaded here.
                        DataClient.Models.ConfigurationModelParseUtil.Init(this._mapDeviceCodeToDeviceVersionMetaData);
                    }

                    // The out parameter is assigned on every successful call, including cached
                    // ones, so callers always get the invalid-file list from the first load.
                    invalidADFsIfExisting = _invalidADFsIfExisting;
                    return this._adfMetaDataList;
                }
                catch (ADFStoreNotFoundException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (Exception e)
                {
                    LogWriter.Write(e);
                    throw new Exception(CommonAppResources.DC_ERR_GET_ADF_LIST, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Medium, "OUT: DataClient -> GetADFList");
                }
            }
        }


        /// <summary>
        /// Returns the list (collection) of BST Configurations which are defined in the BST Configurations store.
        /// </summary>
        /// <returns>Wrapper of a read only BST Meta Data collection</returns>
        /// <exception cref="Dorrero.InsightII.Interfaces.CommandFailedException">Exception raised when there is no BST configuration found at the expected location.</exception>
        public ReadOnlyCollection<BSTConfigMetaData> GetBSTConfigurationList()
        {
            lock (_syncRoot)
            {
                List<BSTConfigMetaData> lstBSTConfigMetaData;
                try
                {
                    LogWriter.Write(LogWriter.Level.Medium, "IN: DataClient -> GetBSTConfigurationList");
                    lstBSTConfigMetaData = new List<BSTConfigMetaData>();
                    ReadOnlyCollection<BSTConfigMetaData> bstConfigMetaDataEnum = ConfigurationManagerSingleton.Instance.GetBSTConfigurationList();

                    foreach (BSTConfigMetaData bstConfigMetaData in bstConfigMetaDataEnum)
                    {
                        // BST configurations whose device type code has no loaded ADF are left out
                        // of the result, so this returns an empty list when GetADFList has not run
                        // yet.
                        if (this._mapDeviceCodeToDeviceName.ContainsKey(bstConfigMetaData.DeviceType) &&
                            this._mapDeviceCodeToSubDeviceType.ContainsKey(bstConfigMetaData.DeviceType))
                        {
                            // Set the device names obtained from adf file to bst config file's file info
                            foreach (BSTFileInfo bstFileInfo in bstConfigMetaData.FileInfoList)
                            {
                                // The device name and sub type written onto each BST file info
                                // come from the ADFs, not from the BST file; GetBSTConfigModel
                                // later looks the ADF up by this name.
                                bstFileInfo.DeviceType = this._mapDeviceCodeToDeviceName[bstConfigMetaData.DeviceType];
                                bstFileInfo.DeviceSubType = this._mapDeviceCodeToSubDeviceType[bstConfigMetaData.DeviceType];
                            }
                            lstBSTConfigMetaData.Add(bstConfigMetaData);
                        }
                    }
                    return lstBSTConfigMetaData.AsReadOnly();
                }
                catch (CommandFailedException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogWriter.Write(e);
                    throw new Exception(CommonAppResources.DC_ERR_GET_BST_LIST, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Medium, "OUT: DataClient -> GetBSTConfigurationList");
                }
            }
        }

        /// <summary>
        /// Returns a populated ConfigurationModel object using the binary content provided in the referenced ACF file.
        /// </summary>
        /// <param name="acfFileName">ACF file name to be loaded</param>
        /// <returns>ConfigurationModel object which encapsulates the data from the ACF binary</returns>
        /// <exception cref="Dorrero.InsightII.Interfaces.FileNotFoundException">If ACF file not found at the expected location.</exception>
        /// <exception cref="Dorrero.InsightII.Interfaces.InvalidACFFileException">If the ACF file found at the expected location is invalid (empty).</exception>
        public ConfigurationModel GetOfflineConfigModel(string acfFileName)
        {
            lock (_syncRoot)
            {
                if (String.IsNullOrEmpty(acfFileName)) { throw new ArgumentNullException("ACF FileName", "ACF file name cannot be empty."); }

                try
                {
                    LogWriter.Write(LogWriter.Level.Medium, "IN: DataClient -> GetOfflineConfigModel(...)");

                    IConfigurationClient configClient = ConfigurationManagerSingleton.Instance.GetOfflineConfigurationsClient(acfFileName);

                    ConfigurationHeader configHeader = configClient.GetConfigHeader();
                    // The device code comes from the ACF header; an ACF for a device with no
                    // loaded ADF is rejected before any model is built.
                    if (!this._mapDeviceCodeToDeviceVersionMetaData.ContainsKey(configHeader.DeviceType))
                    {
                        throw new UnknownActuatorTypeException(String.Format(CommonAppResources.UNKNOWN_ACTUATOR_TYPE_ACF, acfFileName), configHeader.DeviceType.ToString());
                    }

                    ADFMetaData adfMeta = null;
                    // An exact software version match is preferred. Otherwise the highest loaded
                    // version of that device is used. For example, header version 7 with ADFs for
                    // 3 and 5 loaded uses version 5.
                    if (this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType].ContainsKey((int)configHeader.SwVersion))
                    {
                        adfMeta = this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType][(int)configHeader.SwVersion];
                    }
                    else
                    {
                        //In case Device with a particular version is not found in the list of loaded ADFs,
                        //take ADF meta of that device with maximum value of its software version.
                        adfMeta = this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType][this.GetHighestVersion(this._mapDeviceCodeToDeviceName[configHeader.DeviceType])];
                    }

                    ConfigurationModel configModel = ConfigurationModelParseUtil.GetConfigurationModel(adfMeta.ActuatorTypeCode, adfMeta.SoftwareVersion);
                    // CreationMode is set before the data source is attached, so the model knows
                    // it is offline when the data arrives.
                    configModel.CreationMode = ModelCreationMode.Offline;

                    ConfigDataProvider configProvider = configClient.Configurations;
                    configModel.ConfigurationClient = configClient;
                    configModel.GetDataModel().DataSource = configProvider;

                    // A model is built with SI display values; in Imperial they are converted, so
                    // displayed values follow the application unit system.
                    if (GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM == UnitSystem.Imperial)
                    {
                        configModel.ToggleDisplayValueForUnitSystem();
                    }

                    return configModel;
                }
                catch (UnknownActuatorTypeException)
                {
                    throw;
                }
                // following 2 cases are always generated by API from Config Client, on Config Client's thread,
                // hence we can't just expect to catch corresponding exceptions while the Config Client call is made
                // on this (Data Client) thread.
                catch (ConfigHeaderCreationFailedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (ConfigProviderCreationFailedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (Exception e)
                {
                    LogWriter.Write(e);
                    throw new Exception(CommonAppResources.DC_ERR_GET_OFF_CONFIG, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Medium, "OUT: DataClient -> GetOfflineConfigModel(...)");
                }
            }
        }

        /// <summary>
        /// This API helps to determine whether Actuator is in Normal Mode or Boot Loader Mode.
        /// </summary>
        /// <param name="assetID"></param>
        /// <returns>False for Normal Mode and True for Boot Loader Mode.</returns>
        public bool CheckDeviceModeWithAvailabelADFs(byte assetID)
        {
            // The normal device code map is checked first, so a code present in both maps counts
            // as normal mode.
            if (this._mapDeviceCodeToDeviceVersionMetaData.ContainsKey(assetID))
            {
                return false; //Device is in normal Mode.
            }
            else if (this._mapBootLoaderDeviceCodeToDeviceVersionMetaData.ContainsKey(assetID))
            {
                return true; //Device is in bootloader Mode.
            }
            else
            {
                // A code known in neither map throws instead of returning a mode.
                throw new UnknownActuatorTypeException(String.Format(CommonAppResources.UNKNOWN_ACTUATOR_TYPE_BYTE_CODE,
                            assetID.ToString()), assetID.ToString());
            }
        }

        /// <summary>
        /// This API returns the respective sub device type according to ACF.
        /// </summary>
        /// <param name="assetID"></param>
        /// <returns></returns>
        public string GetDeviceSubDeviceType(byte assetID)
        {
            // Reads the maps without taking the lock, like CheckDeviceModeWithAvailabelADFs and
            // the public GetADFMetaData overload.
            ADFMetaData adfMeta = null;
            Dictionary<int, ADFMetaData> deviceVersionMetaDataDictionary = null;
            string SubDeviceType = string.Empty;

            if (this._mapDeviceCodeToDeviceVersionMetaData.ContainsKey(assetID))
            {
                deviceVersionMetaDataDictionary = this._mapDeviceCodeToDeviceVersionMetaData[assetID];
                // The first entry in the version map is taken; since all versions of one code are
                // expected to share a sub type, which version is picked does not matter here. An
                // unknown code returns an empty string, not null, although the ADF sub type itself
                // may be null.
                adfMeta = deviceVersionMetaDataDictionary.Values.ElementAt(0);
            }
            else if(this._mapBootLoaderDeviceCodeToDeviceVersionMetaData.ContainsKey(assetID))
            {
                deviceVersionMetaDataDictionary = this._mapBootLoaderDeviceCodeToDeviceVersionMetaData[assetID];
                adfMeta = deviceVersionMetaDataDictionary.Values.ElementAt(0);
            }

            if (adfMeta != null)
            {
                SubDeviceType = adfMeta.ActuatorSubType;
            }

            return SubDeviceType;
        }

        /// <summary>
        /// Returns a populated Data Model object wired to an Online Actuator.
        /// </summary>
        /// <param name="isInBootLoaderMode">Denote the mode in which Actuator which will be used to initialize data model</param>
        /// <returns>ConfiurationModel object which encapsulates the data from the ACF binary</returns>
        public DataModel GetOnlineActuatorDataModel(bool isInBootLoaderMode)
        {
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.Medium, "IN: DataClient -> GetOnlineActuatorDataModel");

                    IConfigurationClient configClient = ConfigurationManagerSingleton.Instance.GetOnlineConfigurationsClient();

                    ConfigurationHeader configHeader = null;
                    ADFMetaData adfMeta = null;

                    // In boot loader mode the header is read with the boot loader call and matched
                    // on boot type code, and the highest loaded version is always used because no
                    // exact version match is tried.
                    if (!isInBootLoaderMode)
                    {
                        configHeader = configClient.GetConfigHeader();
                        if (!this._mapDeviceCodeToDeviceVersionMetaData.ContainsKey(configHeader.DeviceType))
                        {
                            throw new UnknownActuatorTypeException(String.Format(CommonAppResources.UNKNOWN_ACTUATOR_TYPE_BYTE_CODE,
                                                                    configHeader.DeviceType), configHeader.DeviceType.ToString());
                        }

                        if (this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType].ContainsKey((int)configHeader.SwVersion))
                        {
                            adfMeta = this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType][(int)configHeader.SwVersion];
                        }
                        else
                        {
                            //In case Device with a particular version is not found in the list of loaded ADFs,
                            //take ADF meta of that device with maximum value of its software version.
                            adfMeta = this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType][this.GetHighestVersion(this._mapDeviceCodeToDeviceName[configHeader.DeviceType])];
                        }
                    }
                    else
                    {
                        configHeader = configClient.GetConfigHeaderinBootLoadeMode();
                        if (!this._mapBootLoaderDeviceCodeToDeviceVersionMetaData.ContainsKey(configHeader.DeviceType))
                        {
                            throw new UnknownActuatorTypeException(String.Format(CommonAppResources.UNKNOWN_ACTUATOR_TYPE_BYTE_CODE,
                                                                    configHeader.DeviceType), configHeader.DeviceType.ToString());
                        }

                        // The boot code maps to a device name, and that name selects the version
                        // list used for boot loader mode.
                        adfMeta = this._mapBootLoaderDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType][this.GetHighestVersionInBootloaderMode(this._mapBootDeviceCodeToDeviceName[configHeader.DeviceType])];
                    }

                    // Only a data model is built here; no data source or configuration client is
                    // attached to it.
                    DataModel dataModel = ConfigurationModelParseUtil.CreateDataModel(adfMeta.ActuatorTypeCode, adfMeta.SoftwareVersion);

                    return dataModel;
                }
                catch (UnknownActuatorTypeException)
                {
                    throw;
                }
                // following 2 cases are always generated by API from Config Client, on Config Client's thread,
                // hence we can't just expect to catch corresponding exceptions while the Config Client call is made
                // on this (Data Client) thread.
                catch (ConfigHeaderCreationFailedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (ConfigProviderCreationFailedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (Exception e)
                {
                    LogWriter.Write(e);
                    throw new Exception(CommonAppResources.DC_ERR_GET_ONLINE_CONFIG, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Medium, "OUT: DataClient -> GetOnlineActuatorDataModel");
                }
            }
        }

        /// <summary>
        /// Returns a populated ConfigurationModel object wired to an Online Actuator.
        /// </summary>
        /// <returns>ConfiurationModel object which encapsulates the data from the ACF binary</returns>
        public ConfigurationModel GetOnlineConfigModel()
        {
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.Medium, "IN: DataClient -> GetOnlineConfigModel");
                    IConfigurationClient configClient = ConfigurationManagerSingleton.Instance.GetOnlineConfigurationsClient();

                    ConfigurationHeader configHeader = configClient.GetConfigHeader();
                    if (!this._mapDeviceCodeToDeviceVersionMetaData.ContainsKey(configHeader.DeviceType))
                    {
                        throw new UnknownActuatorTypeException(String.Format(CommonAppResources.UNKNOWN_ACTUATOR_TYPE_BYTE_CODE,
                                            configHeader.DeviceType), configHeader.DeviceType.ToString());
                    }

                    ADFMetaData adfMeta = null;
                    if (this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType].ContainsKey((int)configHeader.SwVersion))
                    {
                        adfMeta = this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType][(int)configHeader.SwVersion];
                    }
                    else
                    {
                        //In case Device with a particular version is not found in the list of loaded ADFs,
                        //take ADF meta of that device with maximum value of its software version.
                        adfMeta = this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType][this.GetHighestVersion(this._mapDeviceCodeToDeviceName[configHeader.DeviceType])];
                    }

                    ConfigurationModel configModel = ConfigurationModelParseUtil.GetConfigurationModel(adfMeta.ActuatorTypeCode, adfMeta.SoftwareVersion);
                    configModel.CreationMode = ModelCreationMode.Online;

                    ConfigDataProvider configProvider = configClient.Configurations;
                    configModel.ConfigurationClient = configClient;
                    configModel.GetDataModel().DataSource = configProvider;

                    if (GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM == UnitSystem.Imperial)
                    {
                        configModel.ToggleDisplayValueForUnitSystem();
                    }

                    return configModel;
                }
                catch (UnknownActuatorTypeException)
                {
                    throw;
                }
                // following 2 cases are always generated by API from Config Client, on Config Client's thread,
                // hence we can't just expect to catch corresponding exceptions while the Config Client call is made
                // on this (Data Client) thread.
                catch (ConfigHeaderCreationFailedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (ConfigProviderCreationFailedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (Exception e)
                {
                    LogWriter.Write(e);
                    throw new Exception(CommonAppResources.DC_ERR_GET_ONLINE_CONFIG, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Medium, "OUT: DataClient -> GetOnlineConfigModel");
                }
            }
        }

        /// <summary>
        /// Returns a populated ConfigurationModel object wired to an Online Actuator in boot loader mode.
        /// </summary>
        /// <returns>ConfiurationModel object which encapsulates the data from the ACF binary</returns>
        public ConfigurationModel GetBootLoaderConfigModel()
        {
            lock (_syncRoot)
            {
                try
                {
                    LogWriter.Write(LogWriter.Level.Medium, "IN: DataClient -> GetBootLoaderConfigModel");
                    IConfigurationClient configClient = ConfigurationManagerSingleton.Instance.GetOnlineConfigurationsClient();

                    // Unlike the other online path, this model gets no data source or client and
                    // no unit toggle, only the ADF layout for the highest boot loader version.
                    ConfigurationHeader configHeader = configClient.GetConfigHeaderinBootLoadeMode();
                    if (!this._mapBootLoaderDeviceCodeToDeviceVersionMetaData.ContainsKey(configHeader.DeviceType))
                    {
                        throw new UnknownActuatorTypeException(String.Format(CommonAppResources.UNKNOWN_ACTUATOR_TYPE_BYTE_CODE,
                                            configHeader.DeviceType), configHeader.DeviceType.ToString());
                    }

                    ADFMetaData adfMeta = null;
                    adfMeta = this._mapBootLoaderDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType][this.GetHighestVersionInBootloaderMode(this._mapBootDeviceCodeToDeviceName[configHeader.DeviceType])];

                    ConfigurationModel configModel = ConfigurationModelParseUtil.GetConfigurationModel(adfMeta.ActuatorTypeCode, adfMeta.SoftwareVersion);
                    // Boot loader models are marked Online; there is no separate boot loader
                    // creation mode.
                    configModel.CreationMode = ModelCreationMode.Online;

                    return configModel;
                }
                catch (UnknownActuatorTypeException)
                {
                    throw;
                }
                catch (ConfigHeaderCreationFailedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (ConfigProviderCreationFailedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (Exception e)
                {
                    LogWriter.Write(e);
                    throw new Exception(CommonAppResources.DC_ERR_GET_ONLINE_CONFIG, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Medium, "OUT: DataClient -> GetBootLoaderConfigModel");
                }
            }
        }

        /// <summary>
        /// Returns a populated ConfigurationModel object wired to an IQ2 file with a BST configuration defined in it.
        /// </summary>
        /// <returns>ConfiurationModel object which encapsulates the data from the IQ2 binary</returns>
        public ConfigurationModel GetBSTConfigModel(BSTFileInfo bstFileInfo)
        {
            lock (_syncRoot)
            {
                if (bstFileInfo == null) { throw new ArgumentNullException("bstFileInfo", "BST file info cannot be empty."); }

                try
                {
                    LogWriter.Write(LogWriter.Level.Medium, "IN: DataClient -> GetBSTConfigModel(...)");

                    // A BST model always uses the highest loaded ADF version for the device name
                    // set by GetBSTConfigurationList. A name with no ADF throws
                    // KeyNotFoundException, which is wrapped by the general catch below.
                    ADFMetaData adfMeta = this._mapDeviceNameToDeviceVersionMetaData[bstFileInfo.DeviceType][this.GetHighestVersion(bstFileInfo.DeviceType)];

                    IConfigurationClient configClient = ConfigurationManagerSingleton.Instance.GetBSTFileConfigClient(bstFileInfo);

                    ConfigurationModel configModel = ConfigurationModelParseUtil.GetConfigurationModel(adfMeta.ActuatorTypeCode, adfMeta.SoftwareVersion);
                    configModel.CreationMode = ModelCreationMode.BST;

                    ConfigDataProvider configProvider = configClient.Configurations;
                    configModel.ConfigurationClient = configClient;
                    configModel.GetDataModel().DataSource = configProvider;

                    if (GlobalConstants.CURRENT_APPLICATION_UNIT_SYSTEM == UnitSystem.Imperial)
                    {
                        configModel.ToggleDisplayValueForUnitSystem();
                    }

                    return configModel;
                }
                // following 2 cases are always generated by API from Config Client, on Config Client's thread,
                // hence we can't just expect to catch corresponding exceptions while the Config Client call is made
                // on this (Data Client) thread.
                catch (ConfigProviderCreationFailedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (Exception e)
                {
                    LogWriter.Write(e);
                    throw new Exception(CommonAppResources.DC_ERR_GET_BST_CONFIG, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Medium, "OUT: DataClient -> GetBSTConfigModel(...)");
                }
            }
        }

        /// <summary>
        /// This function accepts an existing bst file and a unique id (obtained from RCP-IQ2 for all unique configurations)
        /// to return the corresponding raw IQ2 configuration byte array.
        /// </summary>
        /// <param name="bstFileInfo"></param>
        /// <param name="_uniqueIQ2FileId"></param>
        /// <returns></returns>
        public byte[] GetBSTRawConfiguration(BSTFileInfo bstFileInfo, string _uniqueIQ2FileId)
        {
            lock (_syncRoot)
            {
                if (bstFileInfo == null) { throw new ArgumentNullException("bstFileInfo", "BST file info cannot be empty."); }

                try
                {
                    LogWriter.Write(LogWriter.Level.Medium, "IN: DataClient -> GetBSTRawConfiguration(...)");

                    IConfigurationClient configClient = ConfigurationManagerSingleton.Instance.GetBSTFileConfigClient(bstFileInfo);
                    // A new BST client is made for each call; the unique id selects which
                    // configuration in the BST file is returned.
                    return configClient.GetRawIQ2Configurations(_uniqueIQ2FileId);
                }
                catch (Exception e)
                {
                    LogWriter.Write(e);
                    throw new Exception(CommonAppResources.DC_ERR_GET_BST_IQ2_CONFIG, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Medium, "OUT: DataClient -> GetBSTRawConfiguration(...)");
                }
            }
        }

        /// <summary>
        /// Saves the encapsulated data in the model to an ACF binary and generates a file at the specified location with specified file name.
        /// </summary>
        /// <param name="saveFileName">File name for the ACF file to be saved</param>
        /// <param name="configModel">Configuration Model object</param>        
        /// <exception cref="Dorrero.InsightII.Interfaces.InvalidACFFileGenerationException">If the configuration file could not be successfully generated</exception>
        public void SaveConfigModel(string saveFileName, ConfigurationModel configModel)
        {
            lock (_syncRoot)
            {
                if (String.IsNullOrEmpty(saveFileName)) { throw new ArgumentNullException("saveFileName", "Save file name cannot be empty."); }
                if (configModel == null) { throw new ArgumentNullException("configModel"); }

                try
                {
                    LogWriter.Write(LogWriter.Level.Medium, "IN: DataClient -> SaveConfigModel(...)");

                    // The dynamic index metadata and ADF info are saved with the configuration so
                    // the file can be matched to its ADF when it is loaded again.
                    configModel.ConfigurationClient.SaveConfiguration(saveFileName, configModel.GetDynamicIndexMetadata(), configModel.ADFInfo);
                }
                catch (UnauthorizedAccessException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (NotImplementedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (Exception e)
                {
                    LogWriter.Write(e);
                    throw new Exception(CommonAppResources.DC_ERR_SAVE_CONFIG, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Medium, "OUT: DataClient -> SaveConfigModel(...)");
                }
            }
        }
        #endregion
        #region Wizard Support APIs
        /// <summary>
        /// Updates the local/offline Configuration Model after making modification to a specific configuration node in it.
        /// </summary>
        /// <param name="configModel">Configuration Model to be updated</param>
        /// <param name="configNode">Configuration Node in the configModel which is to be updated</param>
        /// <exception cref="Dorrero.InsightII.Interfaces.FileNotFoundException">If ACF file not found during wizard/local config update</exception>
        public void UpdateConfigModel(ConfigurationModel configModel, ConfigurationNode configNode)
        {
            lock (_syncRoot)
            {
                if (configNode == null) { throw new ArgumentNullException("configNode"); }
                if (configModel == null) { throw new ArgumentNullException("configModel"); }

                try
                {
                    // The data provider and its file stream are read before the
                    // IsConfigurationPresent check, so a model with no provider fails even when
                    // the node would be skipped.
                    ConfigDataProvider configDataProvider = configModel.GetConfigDataProvider();
                    ReadOnlyCollection<ConfigFileMetaData> configFileStream = configDataProvider.Files;

                    LogWriter.Write(LogWriter.Level.Medium, "IN: DataClient -> UpdateConfigModel(...)");

                    // Nodes without configuration data return early, and UpdateConfiguration is
                    // not called for them.
                    if (!configNode.IsConfigurationPresent) { return; }

                    Dictionary<ushort, List<byte>> parametersUpdated = new Dictionary<ushort, List<byte>>();
                    List<IndexMetaData> lstDynamicIndexMetadata = new List<IndexMetaData>();
                    List<DataClient.ParamDefinition.Parameter> lstDirtyParams = new List<DataClient.ParamDefinition.Parameter>();

                    foreach (ParameterGroup paramGrp in configNode.ParameterGroupsView)
                    {
                        foreach (DataClient.ParamDefinition.Parameter param in paramGrp)
                        {
                            if (param.IsDirty)
                            {
                                ActuatorIndex actuatorIndex = param.IndexReference;
                                // The calibration id is 0 when the asset or file is not found in
                                // the data model.
                                ushort calibId = this.GetCalibrationFileID(configModel.GetDataModel(), actuatorIndex.AssetID, actuatorIndex.FileID);

                                if (!parametersUpdated.ContainsKey(actuatorIndex.ObjectID))
                                {
                                    parametersUpdated[actuatorIndex.ObjectID] = new List<byte>();
                                }

                                // Each object ID and index ID pair is sent only once per call,
                                // even if several dirty parameters refer to it; every one of those
                                // parameters is still synchronized and marked clean.
                                if (!parametersUpdated[actuatorIndex.ObjectID].Contains(actuatorIndex.ID))
                                {
                                    IndexMetaData indexMetaData = new IndexMetaData(CustomBitConverter.GetBytes(actuatorIndex.FileID),
                                     CustomBitConverter.GetBytes(calibId),
                                     CustomBitConverter.GetBytes(actuatorIndex.ObjectID),
                                     actuatorIndex.ID,
                                     actuatorIndex.GetByteArray());

                                    lstDynamicIndexMetadata.Add(indexMetaData);
                                    parametersUpdated[actuatorIndex.ObjectID].Add(actuatorIndex.ID);
                                }
                                // Parameters are marked clean only after UpdateConfiguration
                                // succeeds, so if the update throws, they stay flagged as dirty.
                                lstDirtyParams.Add(param);
                            }
                        }
                    }
                    // All collected index changes are sent in one call. If no parameter was dirty,
                    // an empty list is sent.
                    configModel.ConfigurationClient.UpdateConfiguration(lstDynamicIndexMetadata.AsReadOnly());
                    foreach (DataClient.ParamDefinition.Parameter dirtyParam in lstDirtyParams)
                    {
                        dirtyParam.IndexReference.Synchronize();
                        dirtyParam.IsDirty = false;
                    }
                }
                catch (OnlineActuatorUpdateFailedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (UnauthorizedAccessException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (NotImplementedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (System.IO.FileNotFoundException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogWriter.Write(e);
                    throw new Exception(CommonAppResources.DC_ERR_UPDT_CONFIG, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Medium, "OUT: DataClient -> UpdateConfigModel(...)");
                }
            }
        }
        #endregion

        private ushort GetCalibrationFileID(DataModel dataModel, ushort assetID, ushort fileID)
        {
            Asset asset = null;
            ushort calibID = 0;

            // The first asset whose ID matches is used, and then the first file in it whose ID
            // matches.
            foreach (Asset _asset in dataModel.AssetCollection)
            {
                if (_asset.ID == assetID)
                {
                    asset = _asset;
                    break;
                }
            }

            if (asset != null)
            {
                foreach (AssetFile file in asset.FileCollection)
                {
                    if (file.ID == fileID)
                    {
                        calibID = file.CalibrationFileID;
                        break;
                    }
                }
            }

            return calibID;
        }

        /// <summary>
        /// Updates the Actuator with the current configuration described in the encapsulated ConfigModel.
        /// </summary>
        /// <param name="configModel">Configuration Model object</param>
        /// <exception cref="Dorrero.InsightII.Interfaces.OnlineActuatorUploadFailedException">If online configuration doesn't succeed between the client software and controller software</exception>
        public void SendOnlineConfigModel(ConfigurationModel configModel)
        {
            lock (_syncRoot)
            {
                if (configModel == null) { throw new ArgumentNullException("configModel"); }

                try
                {
                    LogWriter.Write(LogWriter.Level.Medium, "IN: DataClient -> SendOnlineConfigModel(...)");

                    // The model's whole data source is uploaded, not only the indexes changed
                    // since the last update.
                    configModel.ConfigurationClient.UploadConfiguration(configModel.GetDataModel().DataSource);
                }
                catch (OnlineActuatorUploadFailedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (NotImplementedException e)
                {
                    LogWriter.Write(LogWriter.Level.Error, e.Message);
                    throw;
                }
                catch (Exception e)
                {
                    LogWriter.Write(e);
                    throw new Exception(CommonAppResources.DC_ERR_SEND_CONFIG, e);
                }
                finally
                {
                    LogWriter.Write(LogWriter.Level.Medium, "OUT: DataClient -> SendOnlineConfigModel(...)");
                }
            }
        }
        #endregion

        #region Private Methods
        private ADFMetaData GetADFMetaData(String adfFileName)
        {
            XmlDocument adfDoc = new XmlDocument();
            // With the resolver set to null, external DTDs and entities in an ADF are not fetched
            // while the file loads.
            adfDoc.XmlResolver = null;
            adfDoc.Load(adfFileName);

            XmlNode nodeDeviceInfo = adfDoc.SelectSingleNode("Actuator//DeviceInfo");
            // The version and hash are read by attribute position, the third and fourth attributes
            // of the root element, so reordering attributes in an ADF changes what is read here.
            String adfVersion = adfDoc.SelectSingleNode("Actuator").Attributes[2].InnerText;
            string adfHash = adfDoc.SelectSingleNode("Actuator").Attributes[3].InnerText;

            // Logo and sub category are optional and default to empty and null. The image path,
            // device type, codes and version are required; a missing node throws
            // NullReferenceException.
            XmlNode nodeLogoPath = nodeDeviceInfo.SelectSingleNode("ProductLogo");
            String productLogoPath = String.Empty;
            if (nodeLogoPath != null)
            {
                productLogoPath = nodeLogoPath.InnerText;
            }

            String productImagePath = nodeDeviceInfo.SelectSingleNode("ProductImagePath").InnerText;

            String deviceType = nodeDeviceInfo.SelectSingleNode("DeviceTypeDesc//DeviceDetails//DeviceType").InnerText;

            String deviceSubType = null;
            XmlNode nodeDeviceSubCategory = nodeDeviceInfo.SelectSingleNode("DeviceTypeDesc//DeviceDetails//DeviceSubCategory");
            if (nodeDeviceSubCategory != null)
            {
                deviceSubType = nodeDeviceSubCategory.InnerText;
            }

            // Codes must fit in a byte (0 to 255). A larger value makes Convert.ToByte throw
            // OverflowException, and GetADFList then wraps that in its general error.
            Byte deviceTypeCode = Convert.ToByte(nodeDeviceInfo.SelectSingleNode("DeviceTypeDesc//DeviceTypeCode").InnerText);
            Byte bootTypeCode = Convert.ToByte(nodeDeviceInfo.SelectSingleNode("DeviceTypeDesc//DeviceBootTypeCode").InnerText);
            Int32 swVersion = Convert.ToInt32(nodeDeviceInfo.SelectSingleNode("DeviceTypeDesc//SwVersion").InnerText);

            ADFMetaData adfMetaData = new ADFMetaData(deviceType, deviceSubType, deviceTypeCode, bootTypeCode, swVersion, productLogoPath, productImagePath, adfFileName, Path.Combine(GlobalConstants.ADF_STORE_PATH, adfHash), adfVersion);
            return adfMetaData;
        }

        private int GetHighestVersion(string actuatorType)
        {
            List<int> sortedVersions = this._mapDeviceTypeToSortedVersionList[actuatorType];
            // The list is never empty for a known type, since a type enters the map only together
            // with a version.
            return sortedVersions[sortedVersions.Count - 1]; //max version will be at end of the list as it is sorted in ascending order
        }

        private int GetHighestVersionInBootloaderMode(string actuatorType)
        {
            List<int> sortedVersions = this._mapDeviceBootTypeToSortedVersionList[actuatorType];
            return sortedVersions[sortedVersions.Count - 1]; //max version will be at end of the list as it is sorted in ascending order
        }

        /// <summary>
        /// Returns the respective ADF meta information to the respective configuration header
        /// </summary>
        /// <param name="configHeader">Offline/Online actuator config header information</param>
        /// <returns>ADFMetaData</returns>
        public ADFMetaData GetADFMetaData(ConfigurationHeader configHeader)
        {
            // Same lookup rule as the model builders: an exact version if one is loaded, otherwise
            // the highest loaded version for the device code.
            if (!this._mapDeviceCodeToDeviceVersionMetaData.ContainsKey(configHeader.DeviceType))
            {
                throw new UnknownActuatorTypeException(String.Format(CommonAppResources.UNKNOWN_ACTUATOR_TYPE_BYTE_CODE,
                    configHeader.DeviceType), configHeader.DeviceType.ToString());
            }

            ADFMetaData adfMeta = null;
            if (this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType].ContainsKey((int)configHeader.SwVersion))
            {
                adfMeta = this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType][(int)configHeader.SwVersion];
            }
            else
            {
                //In case Device with a particular version is not found in the list of loaded ADFs,
                //take ADF meta of that device with maximum value of its software version.
                adfMeta = this._mapDeviceCodeToDeviceVersionMetaData[configHeader.DeviceType][this.GetHighestVersion(this._mapDeviceCodeToDeviceName[configHeader.DeviceType])];
            }

            return adfMeta;
        }
        #endregion
    }
}
