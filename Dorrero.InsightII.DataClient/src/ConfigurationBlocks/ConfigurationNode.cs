/*
 * Holds the settings behind one configuration entry: its parameter groups, an optional extra
 * display, the login level that guards it, a help ID and an asset reference. The two presence
 * flags only test the matching properties for null. GetDynamicIndexes forwards to the parameter
 * groups when there are any.
 */
using System;
using System.Collections.ObjectModel;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.ConfigurationBlocks
{
    [Serializable]
    public class ConfigurationNode
    {
        #region Constructors
        internal ConfigurationNode()
        {
        }

        internal ConfigurationNode(string helpID, ParameterGroups paramGroups, LoginLevel loginLevel,
            ExtraDisplayConfigNode extraDisplay, ushort assetReference)
        {
            HelpID = helpID;
            Permission = loginLevel;
            ParameterGroupsView = paramGroups;
            ExtraDisplay = extraDisplay;
            AssetReference = assetReference;
        }
        #endregion

        #region Public service methods

        public bool IsExtraDisplayPresent
        {
            get
            {
                return ExtraDisplay != null;
            }
        }

        public bool IsConfigurationPresent
        {
            // True only when ParameterGroupsView is set; the parameterless constructor leaves it
            // null, so such a node reports no configuration.
            get { return (ParameterGroupsView != null); }
        }
        #endregion

        #region public properties
        public ExtraDisplayConfigNode ExtraDisplay
        {
            get;
            internal set;
        }
        
        public ParameterGroups ParameterGroupsView { get; internal set; }

        public string HelpID { get; internal set; }

        public LoginLevel Permission { get; internal set; }

        public ushort AssetReference { get; internal set; }
        #endregion

        #region Public Methods

        public ReadOnlyCollection<ActuatorIndex> GetDynamicIndexes()
        {
            if (ParameterGroupsView == null)
            {
                // With no parameter groups, an empty read-only collection is returned instead of
                // null, so callers can enumerate the result without checking it first.
                return new System.Collections.Generic.List<ActuatorIndex>().AsReadOnly();
            }
            return ParameterGroupsView.GetDynamicIndexes();
        }
        #endregion
    }
}
