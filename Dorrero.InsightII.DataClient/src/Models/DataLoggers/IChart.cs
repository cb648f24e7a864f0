/*
 * Common shape of the chart kinds; it lets a graph ask which ChartType it holds.
 */
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers
{
    public interface IChart
    {
        ChartType Type { get; }
    }
}
