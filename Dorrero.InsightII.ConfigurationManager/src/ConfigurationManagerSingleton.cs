using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Dorrero.InsightII.CommunicationManager.MessageHandler;
using Dorrero.InsightII.CommunicationManager;
using System.Collections.ObjectModel;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Schema.MDFSchema;
using System.Xml.Schema;
using Dorrero.InsightII.Schema.ADFSchema;
using Dorrero.InsightII.Schema.DLFSchema;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Process-wide holder for the ADF list, the invalid-ADF reports and access to the BST handler.
    /// </summary>
    public class ConfigurationManagerSingleton
    {

        #region ConfigurationManagerSingletonMember

        /// <summary>
        /// Returns the singleton instance of the ConfigurationManager.
        /// </summary>
        public static ConfigurationManagerSingleton Instance
        {
            // The instance is built by the static initializer. The empty static constructor keeps
            // that initialization from running before first use of the type.
            get { return _instance; }
        }

        // Explicit static constructor to tell C# compiler
        // not to mark type as beforefieldinit
        static ConfigurationManagerSingleton()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationManagerSingleton"/> class.
        /// Prevents a default instance of the <see cref="ConfigurationManagerSingleton"/> class from being created.
        /// </summary>
        private ConfigurationManagerSingleton()
        {            
        }

        /// <summary>
        /// Singleton member
        /// </summary>
        readonly static ConfigurationManagerSingleton _instance = new ConfigurationManagerSingleton();

        #endregion ConfigurationManagerSingletonMember

        #region PublicMethods

        /// <summary>
        /// Populate defined missions.
        /// </summary>
        public void PopulateDefinedMissions()
        {
            LogWriter.Write(LogWriter.Level.INFO, "IN: ConfigurationManager - PopulateDefinedMissions()");

            string adfPath = GlobalConstants.ADF_STORE_PATH;

            if (Directory.Exists(adfPath) == false)
            {
                throw new ADFStoreNotFoundException(string.Format(AppResources.ADF_STORE_NOT_FOUND,
                    adfPath));
            }

            string missionFile = string.Format(@"{0}\{1}", adfPath, "Missions.emsf");

            /// If mission file not exist show error
            if (!File.Exists(missionFile))
            {
                throw new MissionDescriptionFileNotFoundException(Dorrero.Resources.CommonAppResources.DEFINED_MISSION_FILE_NOT_FOUND);
            }

            TemporaryFile temporaryMissionFile = null;
            try
            {
                // The decrypted copy lives in a temporary file that is deleted when it is disposed
                // or finalized, so the mission data must be read before that happens.
                temporaryMissionFile = CryptoGrapher.DecryptFile(missionFile);

                ///Need to do schema validation for MDF to prevent tampering of MDF file 
                MDFDataProvider.ValidateMDF(temporaryMissionFile.FilePath);

            }
            catch (Exception ex) 
            {
                // The failure is logged here and then rethrown unchanged, so callers still see the
                // original exception type.
                LogWriter.Write(ex);

                /// log schema validation Exception
                throw;
            }

            ///Call method to poulate defined missions
            DefinedMissions.Instance.PopulateMissions(temporaryMissionFile.FilePath);

            // The exit log repeats the "IN:" text, so entry and exit lines from this method look
            // alike in the log.
            LogWriter.Write(LogWriter.Level.INFO, "IN: ConfigurationManager - PopulateDefinedMissions()");
        }

        #endregion PublicMethods

        #region PrivateMethods

        /// <summary>
        /// List of ADF to be store in collection
        /// </summary>
        ///
        ReadOnlyCollection<string> _adfCollection;

        /// <summary>
        /// Public method to intialize the collection with list of ADF
        /// </summary>
        private void Initialize()
        {
            // Runs only once, from GetADFsList while _adfCollection is still null. A failure
            // leaves it null, so the next call tries again.
            try
            {
                LogWriter.Write(LogWriter.Level.INFO, "IN: ConfigurationManager - Initialize()");

                string adfPath = GlobalConstants.ADF_STORE_PATH;

                if (Directory.Exists(adfPath) == false)
                {
                    throw new ADFStoreNotFoundException(string.Format(AppResources.ADF_STORE_NOT_FOUND,
                        adfPath));
                }
                List<string> adfList = new List<string>();
                /// get files which are end with extension ".adf"
                string[] encryptedFiles = Directory.GetFiles(adfPath, ConfigurationManagerConstants.ADF_FILE_EXTENTION);
                foreach (string encryptedFile in encryptedFiles)
                {
                    /// check file ends with ".eadf"
                    if (encryptedFile.EndsWith(".eadf",
                        StringComparison.CurrentCultureIgnoreCase))
                    {
                        TemporaryFile temporaryFile = null;
                        try
                        {
                            temporaryFile = CryptoGrapher.DecryptFile(encryptedFile);

                            ADFDataProvider.ValidateADF(temporaryFile.FilePath);
                        }
                        catch (FileDecryptionFailedException fe)
                        {
                            LogWriter.Write(fe);
                            // A file that cannot be decrypted is reported and skipped, so one bad
                            // file does not stop the rest from loading.
                            InvalidAdfNotification invalidAdfNotification = new
                                InvalidAdfNotification(encryptedFile, fe.Message);
                            _listInvalidADFNotifications.Add(invalidAdfNotification);

                            /// handle decryption Exception
                            continue;
                        }
                        catch (SchemaValidationFailedException ve)
                        {
                            LogWriter.Write(LogWriter.Level.ERROR, ve.Message);
                            // Assumes schema failures always carry an InnerException. Its message
                            // becomes the text shown for the invalid file.
                            LogWriter.Write(LogWriter.Level.ERROR, ve.InnerException.Message);
                            InvalidAdfNotification invalidAdfNotification = new
                                InvalidAdfNotification(encryptedFile, ve.InnerException.Message);
                            _listInvalidADFNotifications.Add(invalidAdfNotification);

                            /// handle schema validation Exception
                            continue;
                        }
                        catch (Exception ex)
                        {
                            LogWriter.Write(ex);
                            // Any failure other than decryption or schema validation aborts the
                            // whole scan.
                            throw;
                        }
                        // The path points to the decrypted temporary file, not the encrypted
                        // source. It is only valid while that TemporaryFile object has not been
                        // finalized.
                        adfList.Add(temporaryFile.FilePath);
                        //temoprary files will be deleted by Finalizer
                    }
                }
                ///By this way nobody can update the collection 
                _adfCollection = new ReadOnlyCollection<string>(adfList);
            }
            catch (Exception)
            {
                LogWriter.Write(LogWriter.Level.ERROR, "Exception: ConfigurationManager - Initialize()");
                throw;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.INFO, "Out: ConfigurationManager - Initialize()");
            }
        }

        /// <summary>
        /// List to hold InvalidADFs
        /// </summary>
        List<InvalidAdfNotification> _listInvalidADFNotifications = new List<InvalidAdfNotification>();

        #region IConfigurationManager Members

        /// <summary>
        /// Get the list of ADF from collection
        /// </summary>
        /// <returns>
        /// Returns the collection of ADF files
        /// </returns>
        public ReadOnlyCollection<string> GetADFsList(out ReadOnlyCollection<InvalidAdfNotification> invalidADFsIfExisting) 
        {
            try
            {
                LogWriter.Write(LogWriter.Level.INFO, "IN: ConfigurationManager - GetADFsList()");

                if (_adfCollection == null)
                {
                    Initialize();
                }
                // Returns a live read-only view of the invalid list. Entries added by a later
                // Initialize show up in it.
                invalidADFsIfExisting = _listInvalidADFNotifications.AsReadOnly();

                return _adfCollection;
            }
            catch (ADFStoreNotFoundException)
            {
                //ADF store not found exception. 
                
                throw;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.INFO, "Out: ConfigurationManager - GetADFsList()");
            }
        }


        /// <summary>
        /// Create the Offline Configuration Client
        /// </summary>
        /// <param name="acfName">The Configuration file name.</param>
        /// <returns>
        ///  Returns a new instance of the Offline client to retrieve configurations
        /// </returns>
        public IConfigurationClient GetOfflineConfigurationsClient(string acfName)
        {
            if (string.IsNullOrEmpty(acfName))
            {
                // Empty names are rejected as well as null ones, both with ArgumentNullException.
                throw new ArgumentNullException("acfName");
            }

            try
            {
                LogWriter.Write(LogWriter.Level.INFO, "IN: ConfigurationManager - GetOfflineConfigurationsClient()");

                OffineConfigurationClient offineConfigurationsClient = new OffineConfigurationClient(acfName);
                return offineConfigurationsClient;
            }
            catch (Exception ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
                string errorMessage = string.Format("Offline Configurations associated with {0} can't be retrieved",acfName);
                // Every construction failure is wrapped in a general Exception, so callers lose
                // the original exception type except through InnerException.
                throw new Exception(errorMessage, ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.INFO, "Out: ConfigurationManager - GetOfflineConfigurationsClient()");
            }
        }

        /// <summary>
        /// Get Offline Configuration client for BST ACF
        /// </summary>
        /// <param name="bstFileInfo"></param>
        /// <returns></returns>
        public IConfigurationClient GetBSTFileConfigClient(BSTFileInfo bstFileInfo)
        {
            // Returns the client already held by bstFileInfo. A null bstFileInfo throws
            // NullReferenceException.
            return bstFileInfo.ConfigClient;                
        }

        /// <summary>
        /// Create the Online Configuration Client
        /// </summary>
        /// <returns>
        ///  Returns a new instance of the online client
        /// </returns>
        public IConfigurationClient GetOnlineConfigurationsClient()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.INFO, "IN: ConfigurationManager - GetOnlineConfigurationsClient()");

                OnlineConfigurationClient onlineClient = new OnlineConfigurationClient();
                return onlineClient;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.INFO, "Out: ConfigurationManager - GetOnlineConfigurationsClient()");
            }
        }


        /// <summary>
        /// Get the list of configurations from BST
        /// </summary>
        /// <returns>
        /// Returns the collection of Configurations in  BST
        /// </returns>
        public ReadOnlyCollection<BSTConfigMetaData> GetBSTConfigurationList()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.INFO, "IN: ConfigurationManager - GetBSTConfigurationList()");

                BSTConfigurationHandlerSingleton _bstConfigurationHandlerSingleton = BSTConfigurationHandlerSingleton.Instance;
                return _bstConfigurationHandlerSingleton.BSTConfigMetaDataList;
            }
            catch (CommandFailedException)
            {
                // Command failures pass through unwrapped so callers can handle communication
                // errors on their own. Everything else is wrapped.
                throw;
            }
            catch (Exception ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
                string errorMessage = "Configurations list from BST can't be retrieved";
                throw new Exception(errorMessage,ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.INFO, "OUT: ConfigurationManager - GetBSTConfigurationList()");

            }

        }

        /// <summary>
        /// Get the list of Operation list from BST
        /// </summary>
        /// <returns>
        /// Returns the collection of missions in BST
        /// </returns>
        public ReadOnlyCollection<MissionOperation> GetBSTMissionOperationList()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.INFO, "IN: ConfigurationManager - GetBSTMissionOperationList()");

                ReadOnlyCollection<MissionOperation> missionOperations = 
                    BSTConfigurationHandlerSingleton.Instance.BSTMissionOperations;                    

                return missionOperations;
            }
            catch (Exception ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
                string errorMessage = "Misiion operation list from BST can't be retrieved";
                throw new Exception(errorMessage,ex);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.INFO, "Out: ConfigurationManager - GetBSTMissionOperationList()");
            }
        }

        /// <summary>
        /// Get onlien BST details
        /// </summary>
        /// <returns></returns>
        public OnlineBSTDetails GetOnlineBTSTDetails()
        {
            try
            {
                LogWriter.Write(LogWriter.Level.INFO, "IN: ConfigurationManager - GetOnlineBTSTDetails()");

                OnlineBSTDetails bstDetails = BSTConfigurationHandlerSingleton.Instance.BTSTDetails;
                return bstDetails;
            }
            catch (Exception ex)
            {
                LogWriter.Write(LogWriter.Level.ERROR, ex.Message);
                string errorMessage = Dorrero.Resources.CommonAppResources.RETRIEVE_BST_DETAILS_FAILED;
                throw new Exception(errorMessage, ex);
            }
            finally
            {
                // The exit log names GetBSTMissionOperationList, not this method.
                LogWriter.Write(LogWriter.Level.INFO, "Out: ConfigurationManager - GetBSTMissionOperationList()");

            }
        }
        #endregion IConfigurationManager Members

        List<TemporaryFile> _listAppLevelTempFiles = new List<TemporaryFile>();
        /// <summary>
        /// Temporary files kept for the whole application run are deleted here. A failure on one
        /// file is ignored so the rest still get deleted.
        /// </summary>
        ~ConfigurationManagerSingleton()
        {
            foreach (TemporaryFile temporaryFile in _listAppLevelTempFiles)
            {
                try
                {
                    temporaryFile.Dispose();
                }
                catch (Exception) { }
            }
        }

        #endregion PrivateMethods
    }
}
