// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo): plain object model and a System.Drawing renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web.UI;
using System.Web.UI.WebControls;
using ChartCommands;
using Dundas.Olap.WebUIControls;
using Dundas.Charting.WebControl.ChartTypes;
using Dundas.Charting.WebControl.Utilities;


namespace Dundas.Olap.WebUIControls
{
    public enum BorderSkinStyle { None, Emboss, Raised, Sunken, FrameThin1, FrameThin2, FrameThin3, FrameThin4, FrameThin5, FrameThin6, FrameTitle1, FrameTitle2, FrameTitle3, FrameTitle4, FrameTitle5, FrameTitle6, FrameTitle7, FrameTitle8 }

    public enum ChartElementType { DataPoint, Nothing, StripLines, GridLines, AxisTitle, TickMarks, AxisLabelImage, AxisLabels, DataPointLabel, PlottingArea, Axis, Title, Annotation, LegendArea, Toolbar }

    public enum DateTimeIntervalType { Auto, Number, Years, Months, Weeks, Days, Hours, Minutes, Seconds, Milliseconds, NotSet }

    // the GDI+ hatch styles in their order, after None
    public enum ChartHatchStyle { None, Horizontal, Vertical, ForwardDiagonal, BackwardDiagonal, Cross, DiagonalCross, Percent05, Percent10, Percent20, Percent25, Percent30, Percent40, Percent50, Percent60, Percent70, Percent75, Percent80, Percent90, LightDownwardDiagonal, LightUpwardDiagonal, DarkDownwardDiagonal, DarkUpwardDiagonal, WideDownwardDiagonal, WideUpwardDiagonal, LightVertical, LightHorizontal, NarrowVertical, NarrowHorizontal, DarkVertical, DarkHorizontal, DashedDownwardDiagonal, DashedUpwardDiagonal, DashedHorizontal, DashedVertical, SmallConfetti, LargeConfetti, ZigZag, Wave, DiagonalBrick, HorizontalBrick, Weave, Plaid, Divot, DottedGrid, DottedDiamond, Shingle, Trellis, Sphere, SmallGrid, SmallCheckerBoard, LargeCheckerBoard, OutlinedDiamond, SolidDiamond }

    public enum GradientType { None, LeftRight, TopBottom, VerticalCenter, HorizontalCenter, DiagonalLeft, DiagonalRight }

    public enum SeriesChartType { Point, FastPoint, Bubble, Line, Spline, StepLine, FastLine, Bar, StackedBar, StackedBar100, Column, StackedColumn, StackedColumn100, Area, SplineArea, StackedArea, StackedArea100, Pie, Doughnut, Stock, CandleStick, Range, SplineRange, Gantt, RangeColumn, Radar, Rose, StackedRose, Polar, ErrorBar, BoxPlot, Renko, ThreeLineBreak, Kagi, PointAndFigure, Funnel, Pyramid }

    public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross, Star4, Star5, Star6, Star10 }

    public enum LabelAlignment { Top, Bottom, Right, Left, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public enum ChartImageAlign { TopLeft, Top, TopRight, Right, BottomRight, Bottom, BottomLeft, Left, Center }

    public enum CustomPlacement { TopCenter, RightTop }

    public enum CommandProperty { Text, Description, Image }
}

namespace Dundas.Charting.WebControl.Utilities
{
    public enum LabelAlignmentAttribute { Auto, Top, Bottom, Right, Left, TopLeft, TopRight, BottomLeft, BottomRight, Center }
}
