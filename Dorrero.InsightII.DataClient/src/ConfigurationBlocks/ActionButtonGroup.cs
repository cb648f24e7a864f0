using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Permissions;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.ConfigurationBlocks
{
    /// <summary>
    /// Represents the collection of <see cref="ActionButton"/> as defined in the Configuration
    /// block node.
    /// </summary>
    [Serializable]
    public class ActionButtonGroup
    {
        #region Instance Fields

        /// <summary>
        /// Built once in the constructor. No member adds or removes buttons later.
        /// </summary>
        private ReadOnlyCollection<ActionButton> _actionButtonList;

        #endregion Instance Fields

        #region Constructor

        internal ActionButtonGroup(string actionButtonGroupID, string actionButtonGroupName, LoginLevel loginLevel, ICollection<ActionButton> actionButtonCollection)
        {
            ID = actionButtonGroupID;
            DisplayName = actionButtonGroupName;
            Permission = loginLevel;
            // Copied before wrapping, so later changes to actionButtonCollection do not show. A
            // null collection throws ArgumentNullException.
            _actionButtonList = new ReadOnlyCollection<ActionButton>(new List<ActionButton>(actionButtonCollection));
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the ID of the <see cref="ActionButtonGroup"/>.
        /// </summary>
        public string  ID { get; internal set; }

        /// <summary>
        /// Gets the display name of the <see cref="ActionButtonGroup"/>.
        /// </summary>
        public string DisplayName { get; internal set; }

        /// <summary>
        /// Gets the <see cref="LoginLevel"/> permissions required before <see cref="ActionButton"/> 
        /// can be displayed on the UI.
        /// </summary>
        public LoginLevel Permission { get; internal set; }
 
        /// <summary>
        /// Gets a collection of <see cref="ActionButton"/> which are enclosed
        /// by the current instance of <see cref="ActionButtonGroup"/>.
        /// </summary>
        public ReadOnlyCollection<ActionButton> ActioButtonList
        {
            get
            {
                return _actionButtonList;
            }
        }        

        #endregion Properties
    }
}
