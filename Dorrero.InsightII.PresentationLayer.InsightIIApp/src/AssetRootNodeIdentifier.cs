/*
 * Node identifiers that report a node kind; the derived one adds an asset ID fixed at
 * construction.
 */
namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    internal class ADFEntryIdentifier : IAppNodeIdentifier
    {
    	#region IAppNodeIdentifier Members

    	public AppNodeType NodeType
    	{
			get { return AppNodeType.ADFEntry; }
    	}

    	#endregion
    }

	internal class AssetRootNodeIdentifier : ADFEntryIdentifier
	{
		public AssetRootNodeIdentifier(string assetID)
		{
			AssetID = assetID;
		}

		#region IAppNodeIdentifier Members

		public string AssetID
		{
			get;
			private set;
		}

		/// <summary>
		/// Hides rather than overrides: through IAppNodeIdentifier or the base type, ADFEntry is
		/// returned; AssetRoot only through this type.
		/// </summary>
		public new AppNodeType NodeType
		{
			get {  return AppNodeType.AssetRoot; }
		}

		#endregion
	}
}
