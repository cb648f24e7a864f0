/*
 * Pairs a name, empty by default, with a read-only list of BSTActuatorData entries; both
 * properties store and return values without checks.
 */
using System.Collections.ObjectModel;
using Dorrero.InsightII.PresentationLayer;

namespace Dorrero.InsightII.PresentationLayer.UIController
{
   public class BSTConfiguration
   {
       private string name = string.Empty;
       public string Name
       {
           get { return name; }
           set { name = value; }
       }

       /// <summary>
       /// Stays null until assigned, so callers must check before enumerating.
       /// </summary>
       ReadOnlyCollection<BSTActuatorData> bstActuatorConfigurations = null;
       public ReadOnlyCollection<BSTActuatorData> BSTActuatorConfigurations
       {
           get { return this.bstActuatorConfigurations; }
           set { this.bstActuatorConfigurations = value; }
       }
   }
}
