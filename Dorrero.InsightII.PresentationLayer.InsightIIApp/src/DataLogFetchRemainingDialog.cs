#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Dorrero.InsightII.DataClient;
using Dorrero.InsightII.Resources;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Before an online configuration is saved: chooses which assets with data logs not yet
    /// downloaded get downloaded first. All are checked to begin with.
    /// </summary>
    public class DataLogFetchRemainingDialog : Form
    {
        #region Class Variables

        private readonly List<AssetDataLoggerInfo> _assets = new List<AssetDataLoggerInfo>();
        private CheckedListBox lstAssets;

        #endregion

        #region Constructors

        /// <param name="assetDataLoggers">The data loggers of the configuration's assets.</param>
        /// <param name="foundAssetIDs">IDs of the assets found on the device; empty for all.</param>
        public DataLogFetchRemainingDialog(ReadOnlyCollection<AssetDataLoggerInfo> assetDataLoggers, List<ushort> foundAssetIDs)
        {
            SelectedAssets = new List<AssetDataLoggerInfo>();
            InitializeComponent();
            foreach (AssetDataLoggerInfo info in assetDataLoggers)
            {
                if (info.IsDataLoggerDefined && !info.AreDataLoggersFetched &&
                    (foundAssetIDs.Count == 0 || foundAssetIDs.Contains(info.AssetObject.ID)))
                {
                    _assets.Add(info);
                    lstAssets.Items.Add(info.AssetObject.Name, true);
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The assets whose data logs are to be downloaded; empty until the dialog closes with OK.
        /// </summary>
        public List<AssetDataLoggerInfo> SelectedAssets { get; private set; }

        #endregion

        #region Event Handlers

        private void BtnOk_Click(object sender, EventArgs e)
        {
            foreach (int index in lstAssets.CheckedIndices)
            {
                SelectedAssets.Add(_assets[index]);
            }
            DialogResult = DialogResult.OK;
        }

        #endregion

        #region Layout

        private void InitializeComponent()
        {
            TableLayoutPanel table = DialogLayout.Create(this, AppResources.INSIGHT_II, false);
            Label lblPrompt = new Label();
            lblPrompt.AutoSize = true;
            lblPrompt.Text = "These data logs have not been downloaded yet.\nDownload the checked ones before saving?";
            lstAssets = new CheckedListBox();
            lstAssets.CheckOnClick = true;
            lstAssets.Height = 120;
            DialogLayout.AddRow(table, null, lblPrompt);
            DialogLayout.AddRow(table, null, lstAssets);
            DialogLayout.AddButtons(this, table, "Download", BtnOk_Click, "Skip");
        }

        #endregion
    }
}
