using System;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.Utilities
{
    /// <summary>
    /// Constants and application-wide state shared by all parts of Insight II.
    /// </summary>
    public static class GlobalConstants
    {
        #region Application State

        /// <summary>
        /// The application level of the logged-in user (set at application login).
        /// </summary>
        public static LoginLevel CURRENT_USER_LOGIN_LEVEL = LoginLevel.Viewer;

        /// <summary>
        /// The level the user is logged in with on the connected actuator.
        /// </summary>
        public static LoginLevel CURRENT_ACTUATOR_LOGIN_LEVEL = LoginLevel.Viewer;

        /// <summary>
        /// The unit system values are shown in.
        /// </summary>
        public static UnitSystem CURRENT_APPLICATION_UNIT_SYSTEM = UnitSystem.Metric;

        #endregion

        #region ADF Store

        /// <summary>
        /// The ADF store folder: the App.config key INSIGHT2_ADF_STORE (default "ADF_STORE"), taken
        /// from the parent of the program's folder, as InstallADF_Form installs it.
        /// </summary>
        public static readonly string ADF_STORE_PATH = Path.Combine(
            Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).FullName,
            ConfigurationManager.AppSettings["INSIGHT2_ADF_STORE"] ?? "ADF_STORE");

        /// <summary>
        /// Password of the ADF store zip and of IDF files.
        /// </summary>
        public const string ADF_STORE_ZIP_PASSWORD = "ZIP_PASSWORD_PLACEHOLDER";

        #endregion

        #region Device Constants

        /// <summary>
        /// Object ID of the Bluetooth module of a connected device.
        /// </summary>
        public static readonly byte[] BT_CONNECTION_OBJECT_ID = { 0x00, 0x00 };

        /// <summary>
        /// Object ID of the actuator main board; read as UInt16 it is the main board's asset ID.
        /// </summary>
        public static readonly byte[] ACTUATOR_CONNECTION_OBJECT_ID = { 0x00, 0x01 };

        /// <summary>
        /// Requester ID Insight II sends in object and file requests.
        /// </summary>
        public static readonly byte[] REQUESTER_ID = { 0x00, 0x00 };

        /// <summary>
        /// Added to a BST asset ID to give the file ID its firmware is uploaded to.
        /// </summary>
        public const ushort BST_FIRMWARE_FILE_OFFSET = 0x0100;

        /// <summary>
        /// Resource key of the engineer login level name.
        /// </summary>
        public const string ENGINEER = "ENGINEER";

        /// <summary>
        /// Number of devices kept in the discovered and logged-in device histories.
        /// </summary>
        public const int MaxHistoryDevice = 10;

        #endregion

        #region Formatting

        /// <summary>
        /// The en-US culture, for dates and numbers shown in a fixed format.
        /// </summary>
        public static readonly CultureInfo FORMAT_PROVIDER_EN_US = CultureInfo.GetCultureInfo("en-US");

        public static readonly Color MAINMENU_BACKCOLOR = SystemColors.MenuBar;
        public static readonly Color ROW_HEADER_PANEL_BACKCOLOR = Color.WhiteSmoke;
        public static readonly Color CAT_BACKCOLOR = Color.LightSteelBlue;
        public static readonly Color CAT_BACKCOLOR2 = Color.SteelBlue;
        public static readonly Color FOCUSED_ROW_BACKCOLOR = SystemColors.Highlight;
        public static readonly Color FOCUSED_ROW_FORECOLOR = SystemColors.HighlightText;
        public static readonly Font CAT_FONT = new Font("Tahoma", 8.25F, FontStyle.Bold);

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the folder of the given name under the user's "Insight 2" folder (where the
        /// installer resets UserData), creating it if needed.
        /// </summary>
        public static string GetFileCreationDirectory(string folderName)
        {
            string path = Path.Combine(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Insight 2"), folderName);
            Directory.CreateDirectory(path);
            return path;
        }

        #endregion
    }
}
