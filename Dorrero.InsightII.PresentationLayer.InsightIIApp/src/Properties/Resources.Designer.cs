using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp.Properties
{
    /// <summary>
    /// The program's images, read from Properties/Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        /// <summary>
        /// The resource manager of this class's resources.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Dorrero.InsightII.PresentationLayer.InsightIIApp.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// The culture the resources are looked up for; null for the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// The start-up splash image, framed.
        /// </summary>
        internal static Bitmap InsightII_Splash_WithBorder
        {
            get { return (Bitmap)ResourceManager.GetObject("InsightII_Splash_WithBorder", Culture); }
        }

        /// <summary>
        /// The splash image.
        /// </summary>
        internal static Bitmap Splash
        {
            get { return (Bitmap)ResourceManager.GetObject("Splash", Culture); }
        }
    }
}
