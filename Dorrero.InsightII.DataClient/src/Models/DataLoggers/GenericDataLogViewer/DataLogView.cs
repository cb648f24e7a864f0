using System;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    [Serializable]
    public class DataLogView
    {
        internal DataLogView()
        {

        }


        /// <summary>
        /// Holds the plotted values for the first graph instance on the hardware.
        /// </summary>
        public Graph GraphInstance1 { get; internal set; }

        /// <summary>
        /// Holds the plotted values associated with Graph 2 on the hardware . In some instances the hardware will not have a second graph instance
        /// </summary>
        public Graph GraphInstance2 { get; internal set; }
    }
}
