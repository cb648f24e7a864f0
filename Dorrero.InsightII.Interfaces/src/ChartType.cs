namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Type of chart to use for displaying variable values.
    /// </summary>
    public enum ChartType
    {
        /// <summary>
        /// Bar graph.
        /// </summary>
        Bar,
        /// <summary>
        /// Line graph.
        /// </summary>
        Line,
        /// <summary>
        /// Point graph.
        /// </summary>
        Point,
        /// <summary>
        /// Smooth line graph.
        /// </summary>
        SpLine,

        // Spellings used by callers.
        BarChart = Bar,
        LineChart = Line,
        PointChart = Point,
        SpLineChart = SpLine,
        LineSp = SpLine
    }
}
