/*
 * Describes one y-axis through its definition, a field limit and its plot fields, which outside
 * code sees only through a read-only view of the list.
 */
using System;
using System.Collections.Generic;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers.GenericDataLogViewer
{
    [Serializable]
    public class YAxis
    {
        List<PlotField> _plotFieldList = new List<PlotField>();
        internal YAxis()
        {
        }

        /// <summary>
        /// No check against MaxFieldsOnAxis or against duplicates is made here.
        /// </summary>
        internal void  AddPlotField(PlotField plotField)
        {
 	        _plotFieldList.Add(plotField);
        }


        public int MaxFieldsOnAxis
        {
            get;
            internal set;
        }

        public AxisDefinition Definition
        {
            get;
            internal set;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<PlotField> PlotFieldCollection
        {
            get
            {
                return _plotFieldList.AsReadOnly();
            }

        }
    }
}
