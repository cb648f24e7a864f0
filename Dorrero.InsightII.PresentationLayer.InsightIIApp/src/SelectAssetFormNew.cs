#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Dorrero.InsightII.DataClient;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Chooses the assets of a device an upload goes to: one asset for a firmware upload, any
    /// number (all preselected) for a configuration upload.
    /// </summary>
    public class SelectAssetFormNew : Form
    {
        #region Class Variables

        private readonly List<Asset> _assets = new List<Asset>();
        private ListBox lstAssets;
        private Button btnOk;

        #endregion

        #region Constructors

        /// <summary>
        /// One asset out of those the device has.
        /// </summary>
        /// <param name="assets">The assets of the device's data model.</param>
        /// <param name="availableAssetIDs">IDs of the assets the device has.</param>
        public SelectAssetFormNew(ReadOnlyCollection<Asset> assets, List<ushort> availableAssetIDs)
            : this(assets, availableAssetIDs, null)
        {
        }

        /// <summary>
        /// Any of the assets the device has that the configuration is for.
        /// </summary>
        /// <param name="assets">The assets of the device's data model.</param>
        /// <param name="availableAssetIDs">IDs of the assets the device has.</param>
        /// <param name="compatibleAssetIDs">IDs of the assets the configuration holds; null for any.</param>
        public SelectAssetFormNew(ReadOnlyCollection<Asset> assets, List<ushort> availableAssetIDs, List<ushort> compatibleAssetIDs)
        {
            InitializeComponent(compatibleAssetIDs != null);
            foreach (Asset asset in assets)
            {
                if (availableAssetIDs.Contains(asset.ID) && (compatibleAssetIDs == null || compatibleAssetIDs.Contains(asset.ID)))
                {
                    _assets.Add(asset);
                    lstAssets.Items.Add(asset.Name);
                    if (compatibleAssetIDs != null)
                    {
                        lstAssets.SetSelected(lstAssets.Items.Count - 1, true);
                    }
                }
            }
            btnOk.Enabled = lstAssets.SelectedIndices.Count > 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The chosen assets; null until the dialog closes with OK.
        /// </summary>
        public IList<Asset> SelectedAsset { get; private set; }

        #endregion

        #region Event Handlers

        private void LstAssets_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnOk.Enabled = lstAssets.SelectedIndices.Count > 0;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            List<Asset> selected = new List<Asset>();
            foreach (int index in lstAssets.SelectedIndices)
            {
                selected.Add(_assets[index]);
            }
            SelectedAsset = selected;
            DialogResult = DialogResult.OK;
        }

        #endregion

        #region Layout

        private void InitializeComponent(bool multiSelect)
        {
            TableLayoutPanel table = DialogLayout.Create(this, "Select Assets", false);
            Label lblPrompt = new Label();
            lblPrompt.AutoSize = true;
            lblPrompt.Text = "Select the assets to upload to:";
            lstAssets = new ListBox();
            lstAssets.Height = 120;
            lstAssets.SelectionMode = multiSelect ? SelectionMode.MultiSimple : SelectionMode.One;
            lstAssets.SelectedIndexChanged += new EventHandler(LstAssets_SelectedIndexChanged);
            DialogLayout.AddRow(table, null, lblPrompt);
            DialogLayout.AddRow(table, null, lstAssets);
            btnOk = DialogLayout.AddButtons(this, table, "OK", BtnOk_Click, "Cancel");
        }

        #endregion
    }
}
