/*
 * Lets an X-axis data source report which kind of provider it is.
 */
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    public interface IXAxisDataProvider
    {
        AxisDataProviderType DataProviderType { get; }
    }
}
