/*
 * Fetches localized strings from this assembly's embedded resources through one shared
 * ResourceManager.
 */
using System.Text;
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace Dorrero.InsightII.ActuatorResources
{
    public class CulturSpecificUtility
    {
        static ResourceManager resourceManager ;
        static CulturSpecificUtility()
        {
            // Base name is the embedded resource's root name, without culture suffix or extension.
            resourceManager = new ResourceManager("Dorrero.InsightII.ActuatorResources.ActuatorResources", Assembly.GetExecutingAssembly());
        }
        public static string GetResource(string name)
        {
            // Uses the current UI culture and returns null if the name is absent.
            return resourceManager.GetString(name);
        }
        public static string GetResource(string name, CultureInfo culture)
        {
            return resourceManager.GetString(name, culture);
        }
        
    }
}
