using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.DataClient.ParamDefinition;

namespace Dorrero.InsightII.DataClient.ConfigurationBlocks
{
    /// <summary>
    /// Represents the extra display configuration node. This node type
    /// presently encapsulates calibration configuration information.
    /// </summary>
    [Serializable]
    public class ExtraDisplayConfigNode
    {
        #region Instance Fields

        /// <summary>
        /// Built on the first GetDynamicIndexes call and cached from then on. It stays null until
        /// that call.
        /// </summary>
        private List<ActuatorIndex> _dynamicIndexList;
        private List<Parameter> _parameterList = new List<Parameter>();

        #endregion Instance Fields

        #region Constructor

        /// <summary>
        /// Leaves the parameter list empty, so GetDynamicIndexes returns an empty collection.
        /// </summary>
        internal ExtraDisplayConfigNode() { }

        internal ExtraDisplayConfigNode(ICollection<Parameter> parameterColl, DisplayStyle displayStyle, DisplayUIType displayUIType)
        {
            // The caller's collection is copied, so later changes to it do not reach this node. A
            // null collection throws ArgumentNullException.
            _parameterList = new List<Parameter>(parameterColl);
            DisplayControl = displayUIType;
            EditorDisplayStyle = displayStyle;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets a collection of <see cref="Parameter"/> as defined in the configuration information.
        /// </summary>
        public ReadOnlyCollection<Parameter> ParameterCollection
        {
            get
            {
                return _parameterList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the display control as defined in ADF schema.
        /// </summary>
        public DisplayUIType DisplayControl { get; internal set; }

        /// <summary>
        /// Gets the display style as defined in the ADF schema.
        /// </summary>
        public DisplayStyle EditorDisplayStyle { get; internal set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the collection a list of <see cref="ActuatorIndex"/> which are read from the 
        /// actuator and are updated at runtime.
        /// </summary>
        public ReadOnlyCollection<ActuatorIndex> GetDynamicIndexes()
        {
            // The list is built once and cached. Parameters added to _parameterList afterwards are
            // not picked up. Every parameter must have a non-null IndexReference.
            if (_dynamicIndexList == null)
            {
                _dynamicIndexList = new List<ActuatorIndex>();
                foreach (Parameter paramaterRef in _parameterList)
                {
                    if (paramaterRef.IndexReference.IsDynamic)
                    {
                        _dynamicIndexList.Add(paramaterRef.IndexReference);
                    }
                }
            }
            return _dynamicIndexList.AsReadOnly();
        }

        #endregion Methods

    }
}
