/*
 * Holds static settings shared across the UI builder; the private constructor prevents creating
 * instances.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Dorrero.InsightII.UIBuilder
{
    public class UIBuilderConstants
    {
        public static IWin32Window OWNER_FORM;
        public static ISynchronizeInvoke SYNC_INVOKER;
        public const string PARAM_UNIT_SYSTEM_DISPLAY_STRING = "{0} ({1})";

        private UIBuilderConstants()
        { }
    }
}
