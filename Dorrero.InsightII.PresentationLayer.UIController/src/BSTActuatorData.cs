/*
 * Pairs an actuator type string with a read-only list of configuration hierarchies; both
 * properties store and return values without checks.
 */
using System.Collections.ObjectModel;
using Dorrero.InsightII.DataClient.Models;

namespace Dorrero.InsightII.PresentationLayer.UIController
{
    public class BSTActuatorData
    {
        /// <summary>
        /// Stays null until ConfigHierarchies is assigned, and the setter accepts null as well.
        /// </summary>
        private ReadOnlyCollection<ConfigurationHierarchy> configHierarchies;
        private string actuatorType = string.Empty;

        public string ActuatorType
        {
            get { return actuatorType; }
            set { actuatorType = value; }
        }

        public ReadOnlyCollection<ConfigurationHierarchy> ConfigHierarchies
        {
            get { return configHierarchies; }
            set { configHierarchies = value; }
        }
    }
}
