using System;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    /// <summary>
    /// Description of a graph within a datalog viewer.
    /// </summary>
    [Serializable]
    public class Graph
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Graph" /> class.
        /// </summary>
        internal Graph()
        {
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the chart.
        /// </summary>
        /// <value>The chart.</value>
        public IChart Chart { get; internal set; }

        /// <summary>
        /// Gets or sets the X axis instance.
        /// </summary>
        /// <value>The X axis instance.</value>
        public XAxis XAxisInstance { get; internal set; }

        /// <summary>
        /// Gets or sets the Y axis instance1.
        /// </summary>
        /// <value>The Y axis instance1.</value>
        public YAxis YAxisInstance1 { get; internal set; }

        /// <summary>
        /// Gets or sets the Y axis instance2.
        /// </summary>
        /// <value>The Y axis instance2.</value>
        public YAxis YAxisInstance2 { get; internal set; }
    }
}
