using System;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel.Design;
using DevExpress.XtraEditors;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid.Events;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.BaseDataLogControls;
using Dorrero.InsightII.UserManagement;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.UIBuilder;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.Resources;
using Dorrero.InsightII.FirmwareManager;
using Dorrero.InsightII.PresentationLayer.InsightIIApp;
using ICSharpCode.SharpZipLib.Zip;


namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
	public partial class MainForm : XtraForm
	{
        #region utility methods
		/// <summary>
		/// Save currently oppend BST file as ACF
		/// </summary>
		private void SaveBSTConfigFileToAcf(String defaultFileName)
		{
			try
			{
				//Check if any configuration File is opened or not 
				if (_currActiveBSTFileConfigHierarchy == null)
				{
					// Show Information Message Box
					MessageBox.Show(CommonAppResources.NO_CONFIG_SELECTED, "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				// Set the filesave dialog properties
				fldlgSaveToACF.FileName = "";

				//if defualt name is given set it in filename
				if (defaultFileName != null && defaultFileName.Length > 0)
				{
					// Slashes and colons are replaced because the node text can hold them and
					// Windows does not allow them in file names, e.g. "Valve 3/4: A" becomes
					// "Valve 3-4- A".
					StringBuilder tempFileName = new StringBuilder(defaultFileName);
					tempFileName.Replace('/', '-');
					tempFileName.Replace(':', '-');

					fldlgSaveToACF.FileName = tempFileName.ToString();
				}

				// Show the user the Save File To box
				if (fldlgSaveToACF.ShowDialog() == DialogResult.OK)
				{
					//grab filename from dialog
					string savedIcfFileName = fldlgSaveToACF.FileName;

					//if file exists, check for read only attributes
					if (File.Exists(savedIcfFileName))
					{
						// An existing read-only target stops the save before any logs are
						// downloaded or the file is written.
						FileAttributes atr = File.GetAttributes(savedIcfFileName);

						if ((atr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
						{
							MessageBox.Show(String.Format(CommonAppResources.WARNING_READ_ONLY_FILE, savedIcfFileName), AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);

							return;
						}
					}

					// Show the user a warning if this configuration is fetched from Actuator. 
					if (_currActiveBSTFileConfigHierarchy.ConfigurationModel.CreationMode == ModelCreationMode.ONLINE_NEW ||
							   _currActiveBSTFileConfigHierarchy.ConfigurationModel.CreationMode == ModelCreationMode.ONLINE_EXISTING)
					{
						//bDatalogsAvailable flag is set to false after fetching data loggers
						bool bDatalogsAvailable = true;

                        List<ushort> FoundAssetIDS = new List<ushort>();

                        if (_currActiveBSTFileConfigHierarchy.ConfigurationModel.CreationMode == ModelCreationMode.ONLINE_NEW)
                        {
                             FoundAssetIDS = _currActiveBSTFileConfigHierarchy.ConfigurationModel.ConfigurationClient.GetAvaliableAssetIDs();
                        }
                        else
                        {
                             FoundAssetIDS = _currActiveBSTFileConfigHierarchy.ConfigurationModel.ConfigurationClient.GetAvaliableAssetIDs(_currActiveBSTFileConfigHierarchy.ConfigurationModel.ADFInfo);
                        }
						//check logger object has not yet been downloaded. STEP 1
						foreach (AssetDataLoggerInfo asset in _currActiveBSTFileConfigHierarchy.ConfigurationModel.AssetDataLoggerCollection)
						{
							if (asset.IsDataLoggerDefined)
							{
								if (!asset.AreDataLoggersFetched)
								{
                                    // An empty list of found asset IDs is taken to mean every
                                    // asset is present, so any unfetched defined logger counts.
                                    if (FoundAssetIDS.Count == 0 || FoundAssetIDS.Contains(asset.AssetObject.ID))
                                    {
                                        if (_currActiveBSTFileConfigHierarchy.DataLoggerSections != null && _currActiveBSTFileConfigHierarchy.DataLoggerSections.Count > 0)
                                        {
                                            // One asset with logs still on the device is enough to
                                            // prompt the user, so the scan stops here.
                                            bDatalogsAvailable = false;
                                            break;
                                        }
                                    }
								}
							}
						}
						
						//If data loggers are not fetched download them. STEP 2
						if (!bDatalogsAvailable)
						{
							// The dialog gets the full logger collection and the found IDs so the
							// user can choose which assets to download before the save.
							DataLogFetchRemainingDialog dlg = new DataLogFetchRemainingDialog(_currActiveBSTFileConfigHierarchy.ConfigurationModel.AssetDataLoggerCollection, FoundAssetIDS);

							// Cancelling, or choosing no assets, still lets the save go ahead
							// without the missing logs.
							if (dlg.ShowDialog() == DialogResult.OK && dlg.SelectedAssets.Count != 0)
							{
								//start datalogger download operation for each selected asset
								foreach (AssetDataLoggerInfo assetInfo in dlg.SelectedAssets)
								{
									DataLoggerDownloadForm form = new DataLoggerDownloadForm(assetInfo, false, this);
									form.StartOperation();
								}
							}
						}
					}

					// Save changes to configuration instance to ACF File
					UIControllerSingleton.Instance.SaveAsConfiguration(savedIcfFileName, _currActiveBSTFileConfigHierarchy);

					//Check and Refresh the tree if the file is already open
					FetchOfflineConfiguration(savedIcfFileName);
					MessageBox.Show(CommonAppResources.CONFIGURATION_SAVE_TO_ACF_SUCCESS, CommonAppResources.SAVE_CONFIGURATION_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);

				}
			}
			catch (UnauthorizedAccessException ex)
			{
				// show the user an error message
				MessageBox.Show(ex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
				// Other errors are logged here and then passed on to the caller unchanged.
				throw;
			}
		}

		

        /// <param name="defaultFileName">Name of the file to be saved.</param>
		private void SaveToAcf(String defaultFileName)
		{
			try
			{
				//Check if any configuration File is opened or not 
				if (_currActiveConfigHierarchy == null)
				{
					// Show Information Message Box
					MessageBox.Show(CommonAppResources.NO_CONFIG_SELECTED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				// Set the filesave dialog properties
				fldlgSaveToACF.FileName = "";
				//if defualt name is given set it in filename
				if (defaultFileName != null && defaultFileName.Length > 0)
				{
					StringBuilder tempFileName = new StringBuilder(defaultFileName);
					tempFileName.Replace('/', '-');
					tempFileName.Replace(':', '-');

					fldlgSaveToACF.FileName = tempFileName.ToString();
				}

				// Show the user the Save File To box
				if (fldlgSaveToACF.ShowDialog() == DialogResult.OK)
				{
					// For an IDF target, the ICF is written to a new temp folder under the same
					// base name and then packed. Any other extension is written where the user
					// chose. The check is a substring test, so any extension containing "idf"
					// takes this path.
					string savedIcfFileName = string.Empty;

					// Show the user a warning if saving in a idf configuration
					if (Path.GetExtension(fldlgSaveToACF.FileName).Contains("idf"))
					{
						// create a new temp folder
						string newTempFolderPath = this.CreateTempFolder();

						// create acf file path in temp folder using SaveFileDialog 
						savedIcfFileName = Path.Combine(newTempFolderPath, Path.GetFileNameWithoutExtension(fldlgSaveToACF.FileName) + ".icf");
					}
					else
					{
						// save as acf file
						savedIcfFileName = fldlgSaveToACF.FileName;
					}

					// if configuration is acf then check for read only attributes
					// for idf need not bother about it.
					// we are saving ICF in temp folder.
					if (File.Exists(savedIcfFileName))
					{
						FileAttributes atr = File.GetAttributes(savedIcfFileName);

						if ((atr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
						{
							MessageBox.Show(String.Format(CommonAppResources.WARNING_READ_ONLY_FILE, savedIcfFileName), AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Warning);

							return;
						}
					}

					// Show the user a warning if this configuration is fetched from Actuator. 
					if (
						   _currActiveConfigHierarchy.ConfigurationModel.CreationMode == ModelCreationMode.ONLINE_NEW ||
						   _currActiveConfigHierarchy.ConfigurationModel.CreationMode == ModelCreationMode.ONLINE_EXISTING)
					{
						//bDatalogsAvailable flag is set to false after fetching data loggers
						bool bDatalogsAvailable = true;

                        List<ushort> FoundAssetIDS = new List<ushort>();

                        if (_currActiveConfigHierarchy.ConfigurationModel.CreationMode == ModelCreationMode.ONLINE_NEW)
                        {
                             FoundAssetIDS = _currActiveConfigHierarchy.ConfigurationModel.ConfigurationClient.GetAvaliableAssetIDs();
                        }
                        else
                        {
                             FoundAssetIDS = _currActiveConfigHierarchy.ConfigurationModel.ConfigurationClient.GetAvaliableAssetIDs(_currActiveConfigHierarchy.ConfigurationModel.ADFInfo);
                        }

						//check logger object has not yet been downloaded. STEP 1
						foreach (AssetDataLoggerInfo asset in _currActiveConfigHierarchy.ConfigurationModel.AssetDataLoggerCollection)
						{
							if (asset.IsDataLoggerDefined)
							{
								if (!asset.AreDataLoggersFetched)
								{
                                    // Same rule as above: an empty found-ID list means no asset is
                                    // filtered out.
                                    if (FoundAssetIDS.Count == 0 || FoundAssetIDS.Contains(asset.AssetObject.ID))
                                    {
                                        if (_currActiveConfigHierarchy.DataLoggerSections != null && _currActiveConfigHierarchy.DataLoggerSections.Count > 0)
                                        {
                                            bDatalogsAvailable = false;
                                            break;
                                        }
                                    }
								}
							}
						}
					
						//If data loggers are not fetched download them. STEP 2
						if (!bDatalogsAvailable)
						{
                            DataLogFetchRemainingDialog dlg = new DataLogFetchRemainingDialog(_currActiveConfigHierarchy.ConfigurationModel.AssetDataLoggerCollection, FoundAssetIDS);

							if (dlg.ShowDialog() == DialogResult.OK && dlg.SelectedAssets.Count != 0)
							{
								//start datalogger download operation for each selected asset
								foreach (AssetDataLoggerInfo assetInfo in dlg.SelectedAssets)
								{
									DataLoggerDownloadForm form = new DataLoggerDownloadForm(assetInfo, false, this);
									form.StartOperation();
								}
							}
						}
					}
					LogWriter.Write(LogWriter.Level.INFO, "ICF Configuration Saving started.");	
					// Save changes to configuration instance to ACF File
					SaveOnlineConfigForm dialog = new SaveOnlineConfigForm(savedIcfFileName, _currActiveConfigHierarchy, this);
					// The handler is attached before StartOperation so the result of the
					// asynchronous save is not missed.
					dialog.OnAsyncResult += OnlineConfigurationSave_OnAsyncResult;
					dialog.StartOperation();

					// This blocks the calling thread until the save result sets the event.
					// _bIsConfigFileSaved is read only after this wait, so the wait has to come
					// before that check.
					_configSaveEvent.WaitOne();
					LogWriter.Write(LogWriter.Level.INFO, "ICF Configuration Saving completed.");
					string idfPath = string.Empty;

					// create IDF file if the configuration file is intended for one. Check the extension has idf in it or not
					if (_bIsConfigFileSaved && Path.GetExtension(fldlgSaveToACF.FileName).Contains("idf"))
					{
						// find the icf file path
						string icfFile = string.Empty;
						// if the config is created "ONLINE" then use the mod acf path to create idf
						bool bModeOnline = (_currActiveConfigHierarchy.ConfigurationModel.CreationMode == ModelCreationMode.ONLINE_NEW || _currActiveConfigHierarchy.ConfigurationModel.CreationMode == ModelCreationMode.ONLINE_EXISTING);
						// An online save builds the IDF from the ICF just written. An offline save
						// first looks for the ICF of the open tree node so its logs can be carried
						// over.
						if (bModeOnline)
						{
							// assign savedIcfFileName to icfFile
							icfFile = savedIcfFileName;
							LogWriter.Write(LogWriter.Level.INFO, "IDF Selected: Online: ICF Path:" + icfFile);
						}
						else
						{
							// get the ICF path from the tree node, cos we might have done a save earlier
							// because the config file will have the original ACF/ICF path
							icfFile = this.GetCurrentIcfFilePath();
							LogWriter.Write(LogWriter.Level.INFO, "IDF Selected: ICF Path:" + icfFile);

							// make sure we have the file, otherwise use the new ICF path
							if (File.Exists(icfFile) == false)
							{
								// If the tree node gives no existing file, for example an empty
								// path, the new ICF in the temp folder is used instead.
								icfFile = savedIcfFileName;
								LogWriter.Write(LogWriter.Level.INFO, "IDF Selected: RootNodeID does not have ICF Path. using acf:" + icfFile);
							}
						} // end else for mod acf file section

						// Copy the latest DLF file to this idf
						// first check in the icf directory for the DLF file
						string[] dlfArray = Directory.GetFiles(Path.GetDirectoryName(icfFile), "*.dlf");
						LogWriter.Write(LogWriter.Level.INFO, "DLF Search: Count:" + dlfArray.Length);
						string newDlfPath = string.Empty;

						// Only offline saves copy the log file. Online saves pass the found .dlf
						// to the IDF as it is.
						if ((bModeOnline == false) && (dlfArray.Length > 0))
						{
							// see if there is a dlf for the saveAsACF file, if not look in the icfFile path and copy to savedACFFilePath
							string dlfPath = Path.Combine(Path.GetDirectoryName(savedIcfFileName), Path.GetFileName(dlfArray[0]));
							// The log file is renamed to match the new ICF base name. For example,
							// with "Pump1.icf" saved as "Pump2.icf", "Pump1.dlf" is copied as
							// "Pump2.dlf" into the folder of the new ICF.
							newDlfPath = dlfPath.Replace(Path.GetFileNameWithoutExtension(icfFile), Path.GetFileNameWithoutExtension(savedIcfFileName));
							File.Copy(dlfArray[0], newDlfPath);
							LogWriter.Write(LogWriter.Level.INFO, "DLF Copied: " + newDlfPath);

						}

						// if we are not online then create the idf using the icf file generated from save as above
                        if (!bModeOnline)
                        {
                            // The IDF is written to the folder the user chose, named after the
                            // ICF, and bundles the ICF with the copied log file when there is one.
                            idfPath = CreateIdfFile(Path.GetDirectoryName(fldlgSaveToACF.FileName), Path.GetFileNameWithoutExtension(savedIcfFileName), savedIcfFileName, dlfArray.Length > 0 ? newDlfPath : string.Empty);
							LogWriter.Write(LogWriter.Level.INFO, "Offline: IDF Created: " + idfPath);
                        }
                        else
                        {
                            idfPath = CreateIdfFile(Path.GetDirectoryName(fldlgSaveToACF.FileName), Path.GetFileNameWithoutExtension(savedIcfFileName), savedIcfFileName, dlfArray.Length > 0 ? dlfArray[0] : string.Empty);
							LogWriter.Write(LogWriter.Level.INFO, "Online: IDF Created: " + idfPath);
						}

					}

					LogWriter.Write(LogWriter.Level.INFO, "Config Saved: " + _bIsConfigFileSaved);

					// The tree, the IDF map and the success message are updated only when the
					// asynchronous save reported success.
					if (_bIsConfigFileSaved)
					{
						// if we are saving an ICF file from an IDF then dont bother about the treeview
						if (!Path.GetExtension(fldlgSaveToACF.FileName).Contains("idf")) 
						{
							//Check and Refresh the tree if the file is already open
							FetchOfflineConfiguration(savedIcfFileName);
						}
						else
						{
							// save as a IDF, check if its already open
							if (this._currentlyOpenedOfflineIDFConfigFiles.ContainsValue(fldlgSaveToACF.FileName))
							{
								MessageBox.Show(String.Format(CommonAppResources.FILE_NAME_ALREADY_OPEN_IDF, Path.GetFileName(fldlgSaveToACF.FileName)), AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
							else
							{
								// load it from the new directory the IDF is saved in, 
								// get the filename saved, so we have to load the idf from the temp folder
								this.LoadIdfFile(fldlgSaveToACF.FileName);
							}
							
						}


						// added to the map if it is a mod acf file and a map has already been loaded
						if (Path.GetExtension(fldlgSaveToACF.FileName).Contains("idf"))
						{
							// This links the temp ICF path to the saved IDF so later saves of this
							// configuration rewrite that IDF.
							this.SaveIdfMap(savedIcfFileName, idfPath);
						}

						MessageBox.Show(CommonAppResources.CONFIGURATION_SAVE_TO_ACF_SUCCESS, CommonAppResources.SAVE_CONFIGURATION_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						MessageBox.Show(String.Format(CommonAppResources.ERROR_FILE_ACCESS_DENIED, savedIcfFileName), AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Stop);
					}
		        }
			}
			catch (UnauthorizedAccessException ex)
			{
				// show the user an error message
				MessageBox.Show(ex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			} 
			catch (Exception ex)
			{
				LogWriter.Write(ex);
				throw;
			}
		}

		/// <summary>
		/// Gets the ICF Path if one is loaded, otherwise returns string.Empty
        /// works for Datalogger and ICF
		/// </summary>
		/// <returns></returns>
		private string GetCurrentIcfFilePath()
		{
			// SelectedNode is dereferenced directly, so a node must be selected before this is
			// called.
			IAppNodeIdentifier nodeObj = this.modeTreeView.SelectedNode.Tag as IAppNodeIdentifier;
			if (nodeObj == null)
				return string.Empty;

			// Configuration
			if (nodeObj.NodeType == AppNodeType.Configuration)
				return (nodeObj as ConfigNodeIdentifier).RootNodeID;
			else if (nodeObj.NodeType == AppNodeType.DataLoggerEntry)
				return (nodeObj as DataLoggerIdentifier).RootNodeID;


			return string.Empty;
		}

		/// <summary>
		/// Checks whether the current config file is an onlineActuator config or not
		/// </summary>
		/// <returns></returns>
		private bool IsOnlineConfiguration()
		{
			IAppNodeIdentifier nodeObj = this.modeTreeView.SelectedNode.Tag as IAppNodeIdentifier;
			if (nodeObj == null)
				return false;

			// Configuration
			if (nodeObj.NodeType == AppNodeType.Configuration && nodeObj is OnlineActuatorConfigNodeIdentifier)
			{
				OnlineActuatorConfigNodeIdentifier configId = nodeObj as OnlineActuatorConfigNodeIdentifier;
				return (configId.RootConfigNodeType == ConfigurationType.OnlineActuator);
			}

			return false;
		}
        #region Event Handlers
		private void SaveAsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				TreeNode aNode = this.modeTreeView.SelectedNode;

				// Tag is Non Mul Type Identifier 
				if (aNode != null && aNode.Tag is IAppNodeIdentifier)
				{
					// find Actuator Node from selected node to get the name for the default ACF name 
					while ((aNode.Tag is ConfigNodeIdentifier && (aNode.Tag as ConfigNodeIdentifier).IsRootNode) == false)
					{
						aNode = aNode.Parent;
						if (aNode == null)
							break;
					}
					string defaultName = null;
					if (aNode != null)
						defaultName = aNode.Text.Trim();
					SaveToAcf(defaultName);
				}
				else
				{
					this.SaveToAcf(null);
				}
			}
			catch (Exception err)
			{
				LogWriter.Write(err);
				throw;
			}
		}

		private void DiscoverDevicesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (UIControllerSingleton.Instance.CurrentView != null && UIControllerSingleton.Instance.CurrentView.IsViewDirty())
				{
					DialogResult dlgResult = MessageBox.Show(CommonAppResources.UNSAVED_MB_MSG, CommonAppResources.UNSAVED_MB_TITLE, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
					if (dlgResult == DialogResult.Yes)
					{
						// On Yes, the view is saved first and the IDF is then rebuilt from the ICF
						// it just wrote.
						UIControllerSingleton.Instance.CurrentView.Save();
						this.SaveCurrentIdf();
					}
					else if (dlgResult == DialogResult.No)
					{
						// On No, the changes are discarded so discovery starts from the saved
						// state.
						UIControllerSingleton.Instance.CurrentView.Reset();
					}
					else if (dlgResult == DialogResult.Cancel)
						return;
				}
			}
			catch (UnauthorizedAccessException)
			{
				// show the user an error message
				MessageBox.Show(CommonAppResources.FILE_ACCESS_DENIED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				// A failed save returns before discovery so unsaved changes are not lost.
				return;
			}
			catch (FileNotFoundException ex)
			{
				// show the user an error message
				MessageBox.Show(ex.Message, CommonAppResources.SAVE_CONFIGURATION_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
				throw;
			}


			// Discovery runs only when the view was clean, saved or reset. Cancel and the handled
			// file errors return before reaching this call.
			this.DiscoverToolStripMenuItem_Click(sender, e);
		}

        /// <summary>
        /// Gets invoked from Open Configuration StripMenuItem 
        /// and invokes the said function accordingly.
        /// </summary>
        private void TbOpenConfig_Click(object sender, EventArgs e)
        {
            try
            {
                this.OpenConfigToolStripMenuItem_Click(sender, e);
            }
            catch (Exception err)
            {
                LogWriter.Write(err);
                throw;
            }
        }
        
        /// <summary>
        /// Build the Save As Window and sets all the parameters
        /// </summary>
		private void TbSaveASConfiguration_Click(object sender, EventArgs e)
		{
			try
			{
				TreeNode aNode = this.modeTreeView.SelectedNode;

				// Tag is Non Mul Type Identifier 
				if (aNode != null && aNode.Tag is IAppNodeIdentifier)
				{
					bool isRoot = true;
					while ((aNode.Tag is ConfigNodeIdentifier && (aNode.Tag as ConfigNodeIdentifier).IsRootNode) == false)
					{
						if (aNode.Parent != null)
							aNode = aNode.Parent;
						else
						{
							isRoot = false;
							break;
						}
					}
					// Reaching the top without finding a root node gives an empty name, which
					// SaveToAcf treats the same as null.
					String defaultName = isRoot ? aNode.Text.Trim() : string.Empty;
					SaveToAcf(defaultName);
				}
				else
				{
					this.SaveToAcf(null);
				}
			}
			catch (Exception err)
			{
				LogWriter.Write(err);
				throw;
			}
		}

		private void TbSave_Click(object sender, EventArgs e)
		{
			try
			{
				if (UIControllerSingleton.Instance.CurrentView != null)
				{
					// Every page of the configuration with unsaved edits is saved; with none, the
					// IDF is not rebuilt.
					List<IParameterDataView> dirtyViews = UIBuilderSingleton.Instance.GetDirtyConfigControls(UIControllerSingleton.Instance.CurrentView.ID);
					if (dirtyViews.Count == 0)
					{
						MessageBox.Show(CommonAppResources.NO_UNSAVED_CONFIG_PRESENT, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}

					dirtyViews.ForEach(view => view.Save());
					this.SaveCurrentIdf();

					MessageBox.Show(CommonAppResources.CONFIGURATION_SAVED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

			}
			catch (UnauthorizedAccessException)
			{
				// show the user an error message
				MessageBox.Show(CommonAppResources.FILE_ACCESS_DENIED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			catch (FileNotFoundException ex)
			{
				// show the user an error message
				MessageBox.Show(ex.Message, CommonAppResources.SAVE_CONFIGURATION_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
				throw;
			}
		}

		/// <summary>
		/// Save a the current IDF and overwrite the changes
		/// this method is called by all other save routines
		/// </summary>
		private void SaveCurrentIdf()
		{
			// get the ICF path from the tree node, cos we might have done a save earlier
			// because the config file will have the original ACF/ICF path
			string currentIcfPath = this.GetCurrentIcfFilePath();

			// if we loaded a idf file then we will have a temp path to save off of too
			bool isIdfFile = this._currentlyOpenedOfflineIDFConfigFiles.ContainsKey(currentIcfPath) && File.Exists(_currentlyOpenedOfflineIDFConfigFiles[currentIcfPath]);

			// because we are opening an IDF then look for the SaveAs path in the dictionary to 
			// get the idf file path
			if (isIdfFile) 
			{
				// Copy the latest DLF file to this idf
				// first check in the current temp directory for the DLF file
				string[] dlfArray = Directory.GetFiles(Path.GetDirectoryName(currentIcfPath), "*.dlf");

				// Create mod idf file
				// Get the new temp path of the IDF
				// this path is from the actual IDF file path, save to temp path
				string idfPath = _currentlyOpenedOfflineIDFConfigFiles[currentIcfPath];
				// This rewrites the IDF in its own folder from the current ICF, with the first log
				// file found next to that ICF, if any.
				CreateIdfFile(Path.GetDirectoryName(idfPath), Path.GetFileNameWithoutExtension(currentIcfPath), currentIcfPath, dlfArray.Length > 0 ? dlfArray[0] : string.Empty);
			}
		}

		private void TbPrint_Click(object sender, EventArgs e)
		{
			try
			{
				// set the bitmap control to null
				this._controlBitMap = null;

				// With no view shown in the right panel, there is nothing to print.
				if (this.splitTitleConfig.Panel2.Controls.Count == 0)
					return;

				// now get a PD
				PrintDialog printDlg = new PrintDialog();
				printDlg.UseEXDialog = true;
				// create a new PD
				PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog();
				printPreviewDialog.ShowIcon = false;
				printPreviewDialog.Document = this.print_doc;
				printDlg.Document = this.print_doc;

				if (printDlg.ShowDialog() == DialogResult.OK)
				{

					if (this.modeTreeView.SelectedNode.Tag is ConfigNodeIdentifier)
					{
						if (UIControllerSingleton.Instance.CurrentView != null)
							this._controlBitMap = UIControllerSingleton.Instance.CurrentView.GetPrintableBitmap(this.print_doc.DefaultPageSettings);
						else
							MessageBox.Show(CommonAppResources.NO_PRINT_INFO_AVAILABLE, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else if (this.modeTreeView.SelectedNode.Tag is DataLoggerIdentifier)
					{
						// the datalogger window
						if (this.splitTitleConfig.Panel2.Controls[0] is DataLogControl)
						{
							DataLogControl dataLogControl = this.splitTitleConfig.Panel2.Controls[0] as DataLogControl;
							this._controlBitMap = dataLogControl.GetPrintableBitmap(this.print_doc.DefaultPageSettings);
						}
						else
							MessageBox.Show(CommonAppResources.NO_PRINT_INFO_AVAILABLE, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);


					}
					else if (this.modeTreeView.SelectedNode.Tag is FirmwareNodeIdentifier)
					{
						// the Firmware window
						if (this.splitTitleConfig.Panel2.Controls[0] is FirmwareDetailsControl)
						{
							FirmwareDetailsControl firmwareControl = this.splitTitleConfig.Panel2.Controls[0] as FirmwareDetailsControl;
							this._controlBitMap = firmwareControl.GetPrintableBitmap(this.print_doc.DefaultPageSettings);
						}
						else
							MessageBox.Show(CommonAppResources.NO_PRINT_INFO_AVAILABLE, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						MessageBox.Show(CommonAppResources.NO_PRINT_INFO_AVAILABLE, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					// The preview also opens when no bitmap was taken. In that case the page shows
					// only the header, view name and timestamp.
					printPreviewDialog.ShowDialog();
				}
			}
			catch (Exception err)
			{
				LogWriter.Write(err);
				throw;
			}
		}


		/// <summary>
		/// print the content of the upper and lower panels by taking bitmaps
		/// </summary>
		private void doc_PrintPage(System.Object sender, PrintPageEventArgs e) 
		{
			Font drawFont = new Font("Microsoft Sans Serif", 9);
			Font boldDrawFont = new Font("Microsoft Sans Serif", 9, FontStyle.Bold);
			Image controlImage = null;

			// first get the control image
			if (this._controlBitMap != null)
			{
				// The page is drawn from a GDI copy of the stored bitmap.
				controlImage = Image.FromHbitmap(this._controlBitMap.GetHbitmap());
			
			}

			// get the bitmap equivalent for the print info
			Bitmap infoBar = new Bitmap(this.splitContainerProductInfo.Width, this.splitContainerProductInfo.Height);
			this.splitContainerProductInfo.DrawToBitmap(infoBar, this.splitContainerProductInfo.ClientRectangle);
			// The header is stretched to the margin width while keeping its aspect ratio. For
			// example, an 800x100 header on a 650-wide margin is drawn 81 high.
			Rectangle newRect = new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top, e.MarginBounds.Width, infoBar.Height * e.MarginBounds.Width / infoBar.Width);
			Image infoBarImage = Image.FromHbitmap(infoBar.GetHbitmap());
			e.Graphics.DrawImage(infoBarImage, newRect);

			// divider line
			e.Graphics.DrawLine(
				Pens.Black,
				new Point(e.MarginBounds.Left , e.MarginBounds.Top + newRect.Height + 10),
				new Point(e.MarginBounds.Right, e.MarginBounds.Top + newRect.Height + 10));


			// get the string size of the current view
			SizeF sizeF = e.Graphics.MeasureString(this.lblViewName.Text, boldDrawFont );
			// Half the text width is subtracted so the view name is centred between the margins.
			int strLen  = (int)(sizeF.Width/2);
			// write the view name to the left of the right half of the page (assumption)
			e.Graphics.DrawString(this.lblViewName.Text, boldDrawFont, Brushes.Black, new Point(((e.MarginBounds.Left)) + ((e.MarginBounds.Right) - (e.MarginBounds.Left))/2 - strLen , e.MarginBounds.Top +  newRect.Height + 20));
		
			// now use the control image and fit it into the rest of the page
			if (controlImage != null)
			{
				// get the width and the height for the page
				int wPx = e.MarginBounds.Right - e.MarginBounds.Left;
				// The height left for the view is the margin height minus the header and the
				// 50-unit gap above the image.
				int hPx = e.MarginBounds.Bottom - e.MarginBounds.Top - (newRect.Height + 50);

				// make a new size for the control image
				Size controlImageSize = new Size(wPx, hPx);
				Size tempSize = this.GetOptimizedControlImageSize(controlImageSize, controlImage.Size);
				
				Rectangle controlImageRect = new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top + newRect.Height + 50, tempSize.Width, tempSize.Height);
				e.Graphics.DrawImage(controlImage, controlImageRect);
			}

			// now render the control's bitmap to the page
			// we need a left to right and a top to bottom to fit the bitmap we have into
			if (controlImage != null)
			{
				// get the width and the height for the page
				int wPx = e.MarginBounds.Right - e.MarginBounds.Left;
				int hPx = e.MarginBounds.Bottom - e.MarginBounds.Top - (newRect.Height + 50);

				// make a new size for the control image
				Size controlImageSize = new Size(wPx, hPx);
				Size tempSize = GetOptimizedControlImageSize(controlImageSize, controlImage.Size);
				
				Rectangle controlImageRect = new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top + newRect.Height + 50, tempSize.Width, tempSize.Height);
				e.Graphics.DrawImage(controlImage, controlImageRect);
			}

			// The timestamp is drawn 20 below the bottom margin, outside the area used for the
			// view.
			e.Graphics.DrawString(DateTime.Now.ToString(), drawFont, Brushes.Black,  (float)e.MarginBounds.Left,(float)( e.MarginBounds.Bottom + 20));

		}

		/// <summary>
		/// set the image to the size of the 
		/// printable area in the print page. 
		/// Tested to use 150x150 , 2000x2000,3000x2000,200x2000
		/// </summary>
		private Size GetOptimizedControlImageSize(Size availableControlAreaSize, Size controlImageSize) 
		{
			// This scales the image to fit the given area while keeping its aspect ratio. Both
			// image sides must be non-zero because each is used as a divisor.
			int maxHPx = availableControlAreaSize.Height;
			int maxWPx = availableControlAreaSize.Width;

			Size actSize = new Size();
			
			int controlPrintSizeW = 0;
			int controlPrintSizeH = 0;
			int hiHeight = maxHPx;
			// This is the width when the image is scaled to the full area height. Integer division
			// rounds down.
			int hiWidth = (int)((maxHPx * controlImageSize.Width)/controlImageSize.Height);
			int wiWidth = maxWPx;
			// This is the height when the image is scaled to the full area width. For example, a
			// 2000x1000 image in a 650x800 area gives a height-limited width of 1600, which does
			// not fit, and a width-limited height of 325, which does fit, so the result is
			// 650x325.
			int wiHeight = (int)((maxWPx * controlImageSize.Height)/controlImageSize.Width);

			bool fitHi = true; 
			bool fitWi = true;

			// maxHPx is smaller than hi so the image doesnt fit when limited by height
			if (hiWidth > maxWPx)
			{
				fitHi = false;
			}

			// maxWPx is smaller than wi so the image doesnt fit when limited by width
			if (wiHeight > maxHPx)
			{
				fitWi = false;
			}

			// both fits
			if (fitHi && fitWi)
			{
				// a wider control image, window needs to be narrow
				if (controlImageSize.Height > controlImageSize.Width)
				{
					controlPrintSizeH = hiHeight;
					controlPrintSizeW = hiWidth;

				}else
				{
					// a narrow control image, window needs to be wider
					controlPrintSizeH = wiHeight;
					controlPrintSizeW = wiWidth;
				}
			}
			else
			{
				// if fit by height, medium scale
				if (fitHi)
				{
					controlPrintSizeH = hiHeight;
					controlPrintSizeW = hiWidth;
				}
				else
				{
					// fit by width small scale
					if (fitWi)
					{
						// If neither scaling fits, the size stays 0x0 and the image is drawn
						// empty.
						controlPrintSizeH = wiHeight;
						controlPrintSizeW = wiWidth;
					}
				}

			}
			actSize = new Size(controlPrintSizeW, controlPrintSizeH);

			return actSize;

		}
        #endregion Event Handlers
		#endregion utility methods
	}
}
