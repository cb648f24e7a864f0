/*
 * Adds a list of settings entries to the base data logger model; the entries are copied once at
 * construction and exposed read-only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dorrero.InsightII.DataClient.Models.DataLoggers.SettingsLogViewer;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers
{
    /// <summary>
    /// Represents the settings data logger data model.
    /// </summary>
    [Serializable]
    public class SettingsDataLoggerBaseModel : DataLoggerBaseModel
    {
        #region Instance Fields

        private List<SettingsEntry> _listSettingsParameter = new List<SettingsEntry>();

        #endregion Instance Fields

        #region Constructor

        internal SettingsDataLoggerBaseModel(DataLoggerEntry dataLoggerEntry, ICollection<SettingsEntry> settingsEntries)
            : base(dataLoggerEntry)
        {
            // This copies into a new list, so later changes to the caller's collection do not show
            // here. A null collection throws from the List constructor.
            _listSettingsParameter = new List<SettingsEntry>(settingsEntries);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets a collection of <see cref="SettingsEntry"/> representing the settings datalogger entry
        /// values.
        /// </summary>
        public ReadOnlyCollection<SettingsEntry>  SettingsEntries
        {
            get
            {
                // Each call returns a new read-only wrapper over the same list, without copying
                // it.
                return _listSettingsParameter.AsReadOnly();
            }
        }

        #endregion Properties
    }
}
