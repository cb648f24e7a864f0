using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Dorrero.InsightII.DataClient.Models.DataLoggers.EventlogViewer;
using Dorrero.InsightII.EventLogControls;
using Dorrero.InsightII.Utilities;

// In the program's namespace, where the main form finds it; it works on the internal event log
// host, so it is built with it.
namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// The event log commands of the main form: export of the records to a text file and the
    /// list (set/changed events) and trace (points/time around mid) modes.
    /// </summary>
    public static class ExportCSV
    {
        /// <summary>
        /// Separator written between the values of a line.
        /// </summary>
        public static string ValueSeparator = ",";

        /// <summary>
        /// Shows all set events (true) or only the changed ones (false) in an event log control.
        /// Other controls are left as they are.
        /// </summary>
        public static void SetListviewFilterMode(bool showAllSetEvents, Control dataLogControl)
        {
            EventLogHost eventLogHost = dataLogControl as EventLogHost;
            if (eventLogHost != null && eventLogHost.ShowActiveStatus != showAllSetEvents)
            {
                eventLogHost.ShowActiveStatus = showAllSetEvents;
                eventLogHost.OnListviewFilterChange(false);
            }
        }

        /// <summary>
        /// Makes the trace view of an event log control show points (true) or a time span (false)
        /// around the current record; <paramref name="resetTraceViewTracker"/> resets the span.
        /// Other controls are left as they are.
        /// </summary>
        public static void SetTraceviewMode(bool pointsAroundMid, Control dataLogControl, bool resetTraceViewTracker)
        {
            EventLogHost eventLogHost = dataLogControl as EventLogHost;
            if (eventLogHost != null && eventLogHost.IsPointsAroundMid != pointsAroundMid)
            {
                eventLogHost.IsPointsAroundMid = pointsAroundMid;
                eventLogHost.OnListviewFilterChange(resetTraceViewTracker);
            }
        }

        /// <summary>
        /// Writes the records of an event log control to <paramref name="filePath"/>: a header
        /// line, then one line per record with its number, date, time, the state (1 set, 0
        /// cleared) of each digital event and each analog value.
        /// </summary>
        /// <param name="configurationHierarchy">The configuration the log belongs to.</param>
        /// <param name="filePath">The file written.</param>
        /// <param name="dataLogControl">The event log control.</param>
        public static void ExportEventDataLogs(object configurationHierarchy, string filePath, Control dataLogControl)
        {
            LogWriter.Write(LogWriter.Level.Verbose, "In: ExportEventDataLogs");
            EventLogHost eventLogHost = (EventLogHost)dataLogControl;
            EventLogMetaData metaData = eventLogHost.GetEventLogConstants();

            List<int> analogFields = new List<int>();
            List<string> values = new List<string> { "Record", "Date", "Time" };
            foreach (DigitalEvent digitalEvent in eventLogHost.DefinedDigitalEvents)
            {
                values.Add(digitalEvent.DisplayName);
            }
            for (int fieldIndex = 0; fieldIndex < 6; fieldIndex++)
            {
                if (metaData.IsAnalogFieldDefined[fieldIndex])
                {
                    analogFields.Add(fieldIndex);
                    values.Add(metaData.AnalogFieldNameMap[fieldIndex]);
                }
            }

            using (StreamWriter writer = new StreamWriter(filePath))
            {
                WriteLine(writer, values);
                for (int index = 0; index < eventLogHost.DataSourceMainLength; index++)
                {
                    EventDataEntry entry = eventLogHost.DataSourceMain[index];
                    values.Clear();
                    values.Add((entry.ZeroBasedTickValue + 1).ToString(GlobalConstants.FORMAT_PROVIDER_EN_US));
                    values.Add(entry.TimeStamp.ToString("dd/MM/yyyy", GlobalConstants.FORMAT_PROVIDER_EN_US));
                    values.Add(entry.TimeStamp.ToString("HH:mm:ss.fff", GlobalConstants.FORMAT_PROVIDER_EN_US));
                    foreach (DigitalEvent digitalEvent in eventLogHost.DefinedDigitalEvents)
                    {
                        values.Add(entry.GetBitValue((ushort)digitalEvent.FieldID, digitalEvent.BitPosition) ? "1" : "0");
                    }
                    double[] analogValues = { entry.AnalogField1, entry.AnalogField2, entry.AnalogField3,
                        entry.AnalogField4, entry.AnalogField5, entry.AnalogField6 };
                    foreach (int fieldIndex in analogFields)
                    {
                        values.Add(analogValues[fieldIndex].ToString(GlobalConstants.FORMAT_PROVIDER_EN_US));
                    }
                    WriteLine(writer, values);
                }
            }
            LogWriter.Write(LogWriter.Level.Verbose, "Out: ExportEventDataLogs");
        }

        /// <summary>
        /// Writes the values separated by ValueSeparator; a value holding the separator or a quote
        /// is quoted.
        /// </summary>
        private static void WriteLine(StreamWriter writer, List<string> values)
        {
            for (int index = 0; index < values.Count; index++)
            {
                string value = values[index];
                if (value.Contains(ValueSeparator) || value.Contains("\""))
                {
                    value = "\"" + value.Replace("\"", "\"\"") + "\"";
                }
                writer.Write(index == 0 ? value : ValueSeparator + value);
            }
            writer.WriteLine();
        }
    }
}
