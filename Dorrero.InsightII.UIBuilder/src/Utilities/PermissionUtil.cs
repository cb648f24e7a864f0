/*
 * Compares login levels by their integer values: an element is editable or visible when the
 * current level is at or above the required one.
 */
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.UIBuilder.Utilities
{
    static class PermissionUtil
    {
        /// <summary>
        /// Equal levels pass, so a required level of 2 with a current level of 2 returns true.
        /// </summary>
        public static bool IsEditElement(LoginLevel editPermission, LoginLevel currentLoginLevelForTheView)
        {
            if ((int)currentLoginLevelForTheView >= (int)editPermission)
                return true;
            else
                return false;
        }

        public static bool IsVisibleElement(LoginLevel viewPermission, LoginLevel currentLoginLevelForTheView)
        {
            if ((int)currentLoginLevelForTheView >= (int)viewPermission)
                return true;
            else
                return false;
        }
    }
}
