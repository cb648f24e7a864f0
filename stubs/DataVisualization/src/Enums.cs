// Stand-in for the framework's chart library (System.Windows.Forms.DataVisualization.Charting), on
// plain WinForms/GDI+: the enumerations Insight II uses.
using System;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>How a series is drawn (a spline is drawn as straight lines).</summary>
    public enum SeriesChartType { Point, Line, Spline, StepLine, Column }

    /// <summary>Kind of the X values; DateTime, Date and Time hold OLE automation dates.</summary>
    public enum ChartValueType { Auto, Double, DateTime, Date, Time }

    public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross, Star4 }

    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }

    public enum DateTimeIntervalType { Auto, Number, Years, Months, Weeks, Days, Hours, Minutes, Seconds, Milliseconds, NotSet }

    public enum AxisType { Primary, Secondary }

    /// <summary>FixedCount keeps about five intervals; VariableCount fits as many labels as the axis length allows.</summary>
    public enum IntervalAutoMode { FixedCount, VariableCount }

    public enum GradientStyle { None, LeftRight, TopBottom }

    [Flags]
    public enum AreaAlignmentStyles { None = 0, Position = 1, PlotPosition = 2, AxesView = 4, Cursor = 8, All = 15 }

    public enum ChartImageFormat { Jpeg, Png, Bmp, Tiff, Gif }

    [Flags]
    public enum SerializationContents { Default = 1, Data = 2, Appearance = 4, All = 7 }

    /// <summary>Hatch patterns for columns; each name is a System.Drawing.Drawing2D.HatchStyle.</summary>
    public enum ChartHatchStyle { None, BackwardDiagonal, Cross, DarkDownwardDiagonal, DiagonalCross, ForwardDiagonal, Horizontal, LargeConfetti, Percent20, Percent50, Shingle, SmallCheckerBoard, Sphere, Vertical, Wave, ZigZag }

    public enum LegendCellType { Text, SeriesSymbol, Image }

    public enum Docking { Top, Right, Bottom, Left }

    public enum ChartElementType { Nothing, Title, PlottingArea, Axis, DataPoint, LegendItem }
}
