/*
 * Declares the shared vocabulary of the web chart and grid controls: event delegate signatures, a
 * single data point filter contract and many option enums, with no executable logic. The
 * customize, load-state and save-state delegates receive the Chart itself as sender, while the
 * drill, paint, tree view, view and zoom reset delegates take a plain object sender. Enums marked
 * Flags give each single option its own bit, and composite members such as All are the OR of those
 * bits, so callers combine options with | and test them with &. The other enums number their
 * members from 0 in declaration order unless a member has an explicit value. The Ajax namespace
 * holds internal zoom bookkeeping, and the Commands namespace holds chart colour themes.
 */
using System;
using System.ComponentModel;

namespace Dundas.Olap.WebUIControls {
    /// <summary>
    /// Event customization handler
    /// </summary>
    /// <param name="sender">The sender.</param>
    public delegate void CustomizeEventHandler(Chart sender);

    /// <summary>
    /// Event customization legend
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Dundas.Olap.WebUIControls.CustomizeLegendEventArgs"/> instance containing the event data.</param>
    public delegate void CustomizeLegendEventHandler(Chart sender, CustomizeLegendEventArgs e);

    /// <summary>
    /// Event customization map areas
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Dundas.Olap.WebUIControls.CustomizeMapAreasEventArgs"/> instance containing the event data.</param>
    public delegate void CustomizeMapAreasEventHandler(Chart sender, CustomizeMapAreasEventArgs e);

    /// <summary>
    /// Drill up / drill down event handler
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event data.</param>
    public delegate void DrillUpDownEventHandler(object sender, DrillUpDownEventArg e);

    /// <summary>
    /// Chart paint event handler
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event data.</param>
    public delegate void PaintEventHandler(object sender, ChartPaintEventArgs e);

    /// <summary>
    /// Tree view populate event handler
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="e">The event data.</param>
    public delegate void TreeViewPopulateEventHandler(object source, TreeViewPopulateEventArgs e);

    /// <summary>
    /// View event handler
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event data.</param>
    public delegate void ViewEventHandler(object sender, ViewEventArgs e);

    /// <summary>
    /// View event data: the chart area and axis whose view changed.
    /// </summary>
    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(ChartArea chartArea, Axis axis)
        {
            this.ChartArea = chartArea;
            this.Axis = axis;
        }

        public ChartArea ChartArea { get; private set; }

        public Axis Axis { get; private set; }
    }

    /// <summary>
    /// Zoom reset event handler
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event data.</param>
    public delegate void ZoomResetEventHandler(object sender, ZoomResetEventArgs e);

    /// <summary>
    /// Filters data points.
    /// </summary>
    public interface IDataPointFilter {
        /// <summary>
        /// Checks whether the data point matches the filter.
        /// </summary>
        bool FilterDataPoint(DataPoint point, Series series, int pointIndex);
    }

    /// <summary>
    /// Values 
    /// </summary>
    public enum ChartValueTypes {
        /// <summary>
        /// Auto
        /// </summary>
        Auto,
        /// <summary>
        /// Double
        /// </summary>
        Double,
        /// <summary>
        /// Float
        /// </summary>
        Single,
        /// <summary>
        /// Integer
        /// </summary>
        Int,
        /// <summary>
        /// Long
        /// </summary>
        Long,
        /// <summary>
        /// Unsigned integer
        /// </summary>
        UInt,
        /// <summary>
        /// Unsigned long
        /// </summary>
        ULong,
        /// <summary>
        /// String
        /// </summary>
        String,
        /// <summary>
        /// Date and Time
        /// </summary>
        DateTime,
        /// <summary>
        /// Date
        /// </summary>
        Date,
        /// <summary>
        /// Time
        /// </summary>
        Time
    }

    /// <summary>
    /// This event handler is used internally by the ChartImage class only.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void LoadStateEventHandler(Chart sender, LoadStateEventArgs e);

    /// <summary>
    /// This event handler is used internally by the ChartImage class only.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void SaveStateEventHandler(Chart sender, SaveStateEventArgs e);

    /// <summary>
    /// The image format in which the ASP.NET control will pass rendered image to the
    /// external .NET Chart HttpHandler.
    /// </summary>
    public enum ChartImageFormat {
        /// <summary>
        /// Jpeg image format
        /// </summary>
        Jpeg,
        /// <summary>
        /// Png image format
        /// </summary>
        Png,
        /// <summary>
        /// Bitmap image format
        /// </summary>
        Bmp,
        /// <summary>
        /// Tiff image format
        /// </summary>
        Tiff,
        /// <summary>
        /// Gif image format
        /// </summary>
        Gif,
        /// <summary>
        /// Emf image format.
        /// </summary>
        Emf,
        /// <summary>
        /// EmfPlus image format
        /// </summary>
        EmfPlus,
        /// <summary>
        /// EmfDual image format
        /// </summary>
        EmfDual,
        /// <summary>
        /// Scalable Vector Graphics format
        /// </summary>
        Svg
    }

    /// <summary>
    /// Chart image types. Defines image types that control supports for Image.Type and BackImageType properties.
    /// </summary>
    public enum ChartImageType {
        /// <summary>
        /// Bitmap image
        /// </summary>
        Bmp,
        /// <summary>
        /// Jpeg image
        /// </summary>
        Jpeg,
        /// <summary>
        /// Png image
        /// </summary>
        Png,
        /// <summary>
        /// Windows Enhanced Metafile
        /// </summary>
        Emf,
        /// <summary>
        /// Scalable Vector Graphics
        /// </summary>
        Svg
    }

    /// <summary>
    /// Defines possible wrap modes (scaling) that can be used to fit image in the background.
    /// </summary>
    public enum ChartImageWrapMode {
        /// <summary>
        /// No tiling
        /// </summary>
        Scaled = (int)System.Drawing.Drawing2D.WrapMode.Clamp,
        /// <summary>
        /// Image is tiled
        /// </summary>
        Tile = (int)System.Drawing.Drawing2D.WrapMode.Tile,
        /// <summary>
        /// Image is tiled and flipped horizontally
        /// </summary>
        TileFlipX = (int)System.Drawing.Drawing2D.WrapMode.TileFlipX,
        /// <summary>
        /// Image is tiled and flipped horizontally and vertically
        /// </summary>
        TileFlipXY = (int)System.Drawing.Drawing2D.WrapMode.TileFlipXY,
        /// <summary>
        /// Image is tiled and flipped vertically
        /// </summary>
        TileFlipY = (int)System.Drawing.Drawing2D.WrapMode.TileFlipY,
        /// <summary>
        /// No scaling
        /// </summary>
        Unscaled = 100
    }

    /// <summary>
    /// Line anchor cap style.
    /// </summary>
    [Description("Line anchor cap style.")]
    public enum LineAnchorCap
    {
        /// <summary>
        /// No Cap
        /// </summary>
        None,
        /// <summary>
        /// Arrow
        /// </summary>
        Arrow,
        /// <summary>
        /// Diamond
        /// </summary>
        Diamond,
        /// <summary>
        /// Square
        /// </summary>
        Square,
        /// <summary>
        /// Round
        /// </summary>
        Round
    }

    /// <summary>
    /// Line segment type.
    /// </summary>
    public enum LineSegmentType
    {
        /// <summary>
        /// Single segment
        /// </summary>
        Single,
        /// <summary>
        /// First segment
        /// </summary>
        First,
        /// <summary>
        /// Middle segment
        /// </summary>
        Middle,
        /// <summary>
        /// Last segment
        /// </summary>
        Last
    }

    /// <summary>
    /// Defines point comparison methods
    /// </summary>
    public enum CompareMethod
    {
        /// <summary>
        /// Search for bigger value.
        /// </summary>
        More,
        /// <summary>
        /// Search for smaller value.
        /// </summary>
        Less,
        /// <summary>
        /// Search for equal value.
        /// </summary>
        Equal,
        /// <summary>
        /// Search for bigger or equal value
        /// </summary>
        MoreOrEqual,
        /// <summary>
        /// Search for smaller or equal value.
        /// </summary>
        LessOrEqual,
        /// <summary>
        /// Search for NOT equal value.
        /// </summary>
        NotEqual		

    }

    /// <summary>
    /// Data point label callout style.
    /// </summary>
    [Description("Data point label callout style.")]
    public enum LabelCalloutStyle 
    {
        /// <summary>
        /// Callout turned OFF.
        /// </summary>
        None,
        /// <summary>
        /// Callout has one vertical and horizontal lines.
        /// </summary>
        Underlined,
        /// <summary>
        /// Callout has box outline.
        /// </summary>
        Box,
    }

    /// <summary>
    /// Axis label mark style.
    /// </summary>
    public enum LabelMark
    {
        /// <summary>
        /// No mark
        /// </summary>
        None,
        /// <summary>
        /// Side mark
        /// </summary>
        SideMark,
        /// <summary>
        /// Line side mark
        /// </summary>
        LineSideMark,
        /// <summary>
        /// Box
        /// </summary>
        Box
    }

    /// <summary>
    /// Axis label row.
    /// </summary>
    public enum LabelRow
    {
        /// <summary>
        /// First row
        /// </summary>
        First,
        /// <summary>
        /// Second row
        /// </summary>
        Second
    }

    /// <summary>
    /// Defines how the labels that are located outside of the plotting area will be drawn.
    /// </summary>
    [Description("Data point label outside of the plotting area style.")]
    public enum LabelOutsidePlotAreaStyle 
    {
        /// <summary>
        /// No connecting lines will be drawn
        /// </summary>
        Yes,
                /// <summary>
        /// No connecting lines will be drawn
        /// </summary>
        No,
        /// <summary>
        /// Connecting lines will be drawn only if "Callout" style is specified
        /// </summary>
        Partial,
    }

    /// <summary>
    /// Chart serialized data type
    /// </summary>
    [FlagsAttribute]
    public enum GridTick {
        /// <summary>
        /// Nothing
        /// </summary>
        None = 0,
        /// <summary>
        /// tick mark
        /// </summary>
        TickMark = 1,
        /// <summary>
        /// grid line
        /// </summary>
        GridLine = 2,
        /// <summary>
        /// all
        /// </summary>
        All = 3
    };

    /// <summary>
    /// Chart serialized data type
    /// </summary>
    public enum IntervalAutoMode {
        /// <summary>
        /// fixed count
        /// </summary>
        FixedCount = 0,
        /// <summary>
        /// variable count
        /// </summary>
        VariableCount = 1
    };

    /// <summary>
    /// Chart serialized data type
    /// </summary>
    [FlagsAttribute]
    public enum SerializationContent {
        /// <summary>
        /// series and chart areas - { Series, ChartAreas }
        /// </summary>
        Default = 1,
        /// <summary>
        /// data - { Data }
        /// </summary>
        Data = 2,
        /// <summary>
        /// appearance - { Appearance }
        /// </summary>
        Appearance = 4,
        /// <summary>
        /// all - { Data, Appearance }
        /// </summary>
        All = 7
    };

    /// <summary>
    /// Chart serialized data type
    /// </summary>
    [FlagsAttribute]
    public enum ContextElementType {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// chart area
        /// </summary>
        ChartArea = 1,
        /// <summary>
        /// series
        /// </summary>
        Series = 1 << 1,
        /// <summary>
        /// axis
        /// </summary>
        Axis = 1 << 3,
        /// <summary>
        /// title
        /// </summary>
        Title = 1 << 4,
        /// <summary>
        /// annotation
        /// </summary>
        Annotation = 1 << 5,
        /// <summary>
        /// legend
        /// </summary>
        Legend = 1 << 6,
        /// <summary>
        /// AxisLabel takes 1 &lt;&lt; 7, which is 128. The bits jump from Series at 2 to Axis at 8,
        /// so the value 4 belongs to no member, and Any works out to 1 + 2 + 8 + 16 + 32 + 64 + 128
        /// = 251.
        /// </summary>
        AxisLabel = 1 << 7,
        /// <summary>
        /// all
        /// </summary>
        Any = Axis | Annotation | Legend | Series | Title | ChartArea | AxisLabel
    };

    /// <summary>
    /// Serialization format
    /// </summary>
    public enum SerializationFormat {
        /// <summary>
        /// xml
        /// </summary>
        Xml,
        /// <summary>
        /// binary
        /// </summary>
        Binary
    };

    /// <summary>
    /// Common attributes of series and data points.
    /// </summary>
    internal enum CommonAttributes {
		/// <summary>
		/// Used to replace a hash value with original point name
		/// </summary>
		PointName,
        /// <summary>
        /// Series point label
        /// </summary>
        Label,
        /// <summary>
        /// Series axis label
        /// </summary>
        AxisLabel,
        /// <summary>
        /// Series point label format
        /// </summary>
        LabelFormat,
        /// <summary>
        /// Whether Y point value should be shown in data point label.
        /// </summary>
        ShowLabelAsValue,
        /// <summary>
        /// Series color
        /// </summary>,
        Color,
        /// <summary>
        /// Series border color
        /// </summary>
        BorderColor,
        /// <summary>
        /// Series border dash style.
        /// </summary>
        BorderDashStyle,
        /// <summary>
        /// Series border width.
        /// </summary>
        BorderWidth,
        /// <summary>
        /// Back ground image
        /// </summary>
        BackImage,
        /// <summary>
        /// Back ground image mode
        /// </summary>
        BackImageMode,
        /// <summary>
        /// Align of back ground image
        /// </summary>
        BackImageAlign,
        /// <summary>
        /// Back ground image transparent color
        /// </summary>
        BackImageTranspColor,
        /// <summary>
        /// Back ground gradient style
        /// </summary>
        BackGradientType,
        /// <summary>
        /// Back ground gradient end color
        /// </summary>
        BackGradientEndColor,
        /// <summary>
        /// Back ground hatch style
        /// </summary>
        BackHatchStyle,
        /// <summary>
        /// Font of the series label
        /// </summary>
        Font,
        /// <summary>
        /// Label font color
        /// </summary>
        FontColor,
        /// <summary>
        /// Label font angle
        /// </summary>
        FontAngle,
        /// <summary>
        /// Series data point marker style
        /// </summary>
        MarkerStyle,
        /// <summary>
        /// Series data point marker size
        /// </summary>
        MarkerSize,
        /// <summary>
        /// Data point marker image
        /// </summary>
        MarkerImage,
        /// <summary>
        /// Data point marker image transparent color
        /// </summary>
        MarkerImageTranspColor,
        /// <summary>
        /// Series data point marker border color
        /// </summary>
        MarkerColor,
        /// <summary>
        /// Series data point marker border color
        /// </summary>
        MarkerBorderColor,
        /// <summary>
        /// Series data point marker border width
        /// </summary>
        MarkerBorderWidth,
        /// <summary>
        /// Map area attributes
        /// </summary>
        MapAreaAttributes,
        /// <summary>
        /// Link x
        /// </summary>
        Href,
        /// <summary>
        /// The tooltip for href element
        /// </summary>
        ToolTip,
        /// <summary>
        /// Legend href element
        /// </summary>
        LegendHref,
        /// <summary>
        /// Legend tooltip
        /// </summary>
        LegendToolTip,
        /// <summary>
        /// Legend text
        /// </summary>
        LegendText,
        /// <summary>
        /// Legend map area attributes
        /// </summary>
        LegendMapAreaAttributes,
        /// <summary>
        /// ShowInLegend has no explicit value, so, like every member of CommonAttributes, it is
        /// numbered by position from PointName at 0, which makes it 33. Inserting or moving a
        /// member above it changes its number and the numbers of every later member.
        /// </summary>
        ShowInLegend,
        /// <summary>
        /// Label Href
        /// </summary>
        LabelHref,
        /// <summary>
        /// Label ToolTip
        /// </summary>
        LabelToolTip,
        /// <summary>
        /// Label MapAreaAttributes
        /// </summary>
        LabelMapAreaAttributes,
        /// <summary>
        /// Label border color
        /// </summary>
        LabelBorderColor,
        /// <summary>
        /// Label border dash style.
        /// </summary>
        LabelBorderDashStyle,
        /// <summary>
        /// Label border width.
        /// </summary>
        LabelBorderWidth,
        /// <summary>
        /// Label background color.
        /// </summary>
        LabelBackColor,
        
    }

    /// <summary>
    /// Chart rendering type
    /// </summary>
    public enum RenderingType {
        /// <summary>
        /// drawed by control drawings engine - Windows GDI/GDI+
        /// </summary>
        Gdi,
        /// <summary>
        /// using Scalable Vector Graphics
        /// </summary>
        Svg
    }

    /// <summary>
    /// Chart serialized data type
    /// </summary>
    [FlagsAttribute]
    public enum DrawingOperationType {
        /// <summary>
        /// DrawElement and CalcElementPath are separate bits, so asking for both operations is
        /// DrawElement | CalcElementPath, which is 3.
        /// </summary>
        DrawElement = 1,
        CalcElementPath = 2
    };

    /// <summary>
    /// CommandInterfaceType is a set of bits in which Mixed is Executable | Container = 3.
    /// Decorative (4) is not part of Mixed, so a test such as (type &amp; Mixed) != 0 is false for
    /// a command that is only Decorative.
    /// </summary>
    [FlagsAttribute]
    internal enum CommandInterfaceType {
        Executable = 1,
        Container = 2,
        Decorative = 4,
        Mixed = Executable | Container
    };

    /// <summary>
    /// Only CommandElementRemoved has an explicit value, 0, and the rest follow it, so
    /// CommandElementAdded is 1 and EndInit is 9. The numbers do not follow before-and-after order
    /// for every pair: CommandExecuted is 6 and CommandExecuting is 7.
    /// </summary>
    internal enum CommandMessage {
        CommandElementRemoved = 0,
        CommandElementAdded,
        CommandIDChanging,
        CommandIDChanged,
        CommandChangingType,
        CommandChangedType,
        CommandExecuted,
        CommandExecuting,
        BeginInit,
        EndInit
    };

    /// <summary>
    /// Properties is fixed at 0, so Text is 1, LeftEdge is 2 and RightEdge is 3.
    /// </summary>
    internal enum DimensionBtnCommands {
        Properties = 0,
        Text,
        LeftEdge,
        RightEdge
    };

    /// <summary>
    /// Horisontal is 0 and Vertical is 1. The member is spelled Horisontal, and every reference
    /// must use that spelling.
    /// </summary>
    internal enum Direction {
        Horisontal = 0,
        Vertical
    };

    /// <summary>
    /// Docking and LegendDocking both list Top, Right, Bottom and Left from 0. A numeric cast
    /// between them therefore lands on the side of the same name, with Left being 3 in both.
    /// </summary>
    public enum Docking {
        Top = 0,
        Right,
        Bottom,
        Left
    }

    /// <summary>
    /// Normal is 0, High is 1 and SystemDefault is 2, so an unset field of this type holds Normal,
    /// not SystemDefault.
    /// </summary>
    public enum TextAntiAliasingQuality {
        Normal,
        High,
        SystemDefault
    }

    /// <summary>
    /// The thirty-two formulas are numbered 0 to 31 by position. The list is alphabetical except
    /// MovingAverage, which sits at 21 after RelativeStrengthIndex. Sorting the members by name
    /// would move MovingAverage to 14 and shift NegativeVolumeIndex through RelativeStrengthIndex
    /// up by one each.
    /// </summary>
    public enum FinancialFormula {
        AccumulationDistribution,
        AverageTrueRange,
        BollingerBands,
        ChaikinOscillator,
        CommodityChannelIndex,
        DetrendedPriceOscillator,
        EaseOfMovement,
        Envelopes,
        ExponentialMovingAverage,
        Forecasting,
        MACD,
        MassIndex,
        MedianPrice,
        MoneyFlow,
        NegativeVolumeIndex,
        OnBalanceVolume,
        Performance,
        PositiveVolumeIndex,
        PriceVolumeTrend,
        RateOfChange,
        RelativeStrengthIndex,
        MovingAverage,
        StandardDeviation,
        StochasticIndicator,
        TriangularMovingAverage,
        TRIX,
        TypicalPrice,
        VolatilityChaikins,
        VolumeOscillator,
        WeightedClose,
        WeightedMovingAverage,
        WilliamsR
    }

    /// <summary>
    /// The six marker kinds are numbered 0 to 5 by position, so FibonacciArcs is the zero value and
    /// QuadrantLines is 5.
    /// </summary>
    public enum FinancialMarkerType {
        FibonacciArcs,
        TrendLine,
        FibonacciFans,
        FibonacciRetracements,
        SpeedResistanceLines,
        QuadrantLines
    }

    /// <summary>
    /// Year is 0 and Minute is 5. DayOfWeek and DayOfMonth are separate members at 2 and 3, and
    /// Hour is 4.
    /// </summary>
    public enum DateRangeType {
        Year,
        Month,
        DayOfWeek,
        DayOfMonth,
        Hour,
        Minute
    }

    /// <summary>
    /// None is fixed at 0, so an unset GroupingFunction is None. The functions then run from Min at
    /// 1 to Deviation at 13, with HiLoOpCl at 8 and Count at 10.
    /// </summary>
    internal enum GroupingFunction {
        None = 0,
        Min,
        Max,
        Ave,
        Sum,
        First,
        Last,
        Center,
        HiLoOpCl,
        HiLo,
        Count,
        DistinctCount,
        Variance,
        Deviation
    }

    /// <summary>
    /// Rectangle is 0, Circle is 1 and Polygon is 2, so an unset shape is Rectangle.
    /// </summary>
    public enum MapAreaShape {
        Rectangle,
        Circle,
        Polygon
    }

    /// <summary>
    /// Each value is written out: each decrement is even and its matching increment is one above
    /// it, with First at 4 and Last at 5. ScrollBarButtonType starts with ThumbTracker at 0, so its
    /// SmallDecrement is 1, which in ScrollType is SmallIncrement. A plain cast between the two
    /// enums therefore picks a different action.
    /// </summary>
    public enum ScrollType {
        SmallDecrement = 0,
        SmallIncrement = 1,
        LargeDecrement = 2,
        LargeIncrement = 3,
        First = 4,
        Last = 5,
    }

    /// <summary>
    /// Auto is 0, UseHttpHandler is 1 and UseImageUrl is 2, so a field of this type that is never
    /// set holds Auto.
    /// </summary>
    public enum ImageStorageMode {
        Auto = 0,
        UseHttpHandler,
        UseImageUrl,
    };

    /// <summary>
    /// The values are fixed explicitly from ImageTag at 0 to ImageMap at 3, so reordering the
    /// members does not change their numbers.
    /// </summary>
    public enum RenderType
    {
        /// <summary>
        /// No Microsoft code implement the following behavior hence using custom implementation :
        /// For ImageMaps and img tag <ASP:Chart ID="MyChart"> generates :
        ///
        /// <map name="MyChart">Image Map Stuff</map> <img name ="MyChart">
        /// </summary>
        ImageTag = 0,
        /// <summary>
        /// For  <ASP:Chart ID="MyChart"> generates: <input type="image" name ="MyChart" >
        /// </summary>
        InputTag = 1,
        /// <summary>
        /// For  <ASP:Chart ID="MyChart"> generates:
        /// <img name="MyChart" src="Image/MyImage.GAE">
        /// <map name="MyChart_ImageMap">Image Map Stuff</map>
        /// </summary>
        BinaryStreaming = 2,
        /// <summary>
        /// For <ASP:Chart ID="MyChart"> generates:
        /// <img name="MyChart" src="Image/MyImage.GAE">
        /// <map name="MyChart_ImageMap">Image Map Stuff</map>
        /// </summary>
        ImageMap = 3,
    };

    /// <summary>
    /// None is 0, meaning no button bits, and All is SmallScroll | ResetZoom = 3. A test of (style
    /// &amp; ResetZoom) != 0 is true for both ResetZoom and All.
    /// </summary>
    [FlagsAttribute]
    public enum ScrollBarButtonStyle
    {
        None = 0,
        SmallScroll = 1,
        ResetZoom = 2,
        All = SmallScroll | ResetZoom
    }

    /// <summary>
    /// ThumbTracker takes 0, which pushes the four scroll buttons to 1 through 4 and ZoomReset to
    /// 5.
    /// </summary>
    public enum ScrollBarButtonType
    {
        ThumbTracker = 0,
        SmallDecrement,
        SmallIncrement,
        LargeDecrement,
        LargeIncrement,
        ZoomReset
    }

    /// <summary>
    /// Each fitting option is its own bit from 1 to 64, so any combination fits in seven bits. For
    /// example, DecreaseFont | OffsetLabels | WordWrap is 2 + 4 + 64 = 70. The three angle steps
    /// are distinct bits too, so nothing in the type stops two of them being set together.
    /// </summary>
    [FlagsAttribute]
    public enum LabelsAutoFitStyle {
        None = 0,
        IncreaseFont = 1,
        DecreaseFont = 2,
        OffsetLabels = 4,
        LabelsAngleStep30 = 8,
        LabelsAngleStep45 = 16,
        LabelsAngleStep90 = 32,
        WordWrap = 64,
    }; // LabelsAutoFit

    /// <summary>
    /// Auto is 0, Toggled is 1 and Grouped is 2, so an unset toggle style is Auto.
    /// </summary>
    public enum ToggleStyle {
        Auto,
        Toggled,
        Grouped
    }; // ToggleStyle

    /// <summary>
    /// LegendCellColumnType shares Text = 0 and SeriesSymbol = 1 with LegendCellType, so a cast
    /// from column type to cell type keeps the meaning. LegendCellType adds Image = 2, and casting
    /// that back to a column type gives an unnamed value.
    /// </summary>
    public enum LegendCellColumnType { 
        Text = 0,
        SeriesSymbol };

    public enum LegendCellType {
        Text = 0, 
        SeriesSymbol,
        Image
    };

    public enum LegendDocking {
        Top,
        Right,
        Bottom,
        Left 
    }

    /// <summary>
    /// Rectangle is 0, Line is 1 and Marker is 2.
    /// </summary>
    public enum LegendImageStyle { 
        Rectangle, 
        Line, 
        Marker 
    };

    /// <summary>
    /// Column is 0, Row is 1 and Table is 2, so an unset legend style is Column.
    /// </summary>
    public enum LegendStyle { 
        Column, 
        Row, 
        Table 
    };

    /// <summary>
    /// Auto is 0, with Wide at 1 and Tall at 2.
    /// </summary>
    public enum LegendTableStyle { 
        Auto, 
        Wide, 
        Tall 
    };

    /// <summary>
    /// An enumeration of supported chart label styles.
    /// </summary>
    public enum CircularAxisLabelsStyle
    {
        /// <summary>
        /// The Auto enumeration value.
        /// </summary>
        Auto,

        /// <summary>
        /// The Circular enumeration value.
        /// </summary>
        Circular,

        /// <summary>
        /// The Horizontal enumeration value.
        /// </summary>
        Horizontal,

        /// <summary>
        /// The Radial enumeration value.
        /// </summary>
        Radial,
    } // enum CircularAxisLabelsStyle

    /// <summary>
    /// Drilldown state
    /// </summary>
    internal enum HeaderState {
        /// <summary>
        /// Init state - Readonly
        /// </summary>
        Collapsed,
        /// <summary>
        /// Init state - Expandable
        /// </summary>
        Expanded,
        /// <summary>
        /// None has no explicit value and follows Expanded, so it is 2. Collapsed is 0, which makes
        /// Collapsed, not None, the value of an unset field.
        /// </summary>
        None
    } // HeaderState

    /// <summary>
    /// Details is 0, Total is 1 and MeasureTotal is 2.
    /// </summary>
    internal enum HeaderItemType {
        Details,
        Total,
        MeasureTotal
    }

    /// <summary>
    /// Auto, Near, Center and Far are numbered 0 to 3, with Auto explicitly 0.
    /// </summary>
    public enum OlapGridAlignment
    {
        Auto = 0,
        Near,
        Center,
        Far,
        /// <summary>
        /// None is declared as Auto, so both names stand for 0 and compare equal. A switch cannot
        /// hold separate cases for them, and Obsolete makes the compiler warn wherever None is
        /// used.
        /// </summary>
        [Obsolete]
        None = Auto
    }

    /// <summary>
    /// Paint, HotRegions and ImageMaps are bits 1, 2 and 4. A pass doing all three is 7, and Paint
    /// | ImageMaps is 5.
    /// </summary>
    [Flags]
    internal enum ProcessMode {
        Paint = 1,
        HotRegions = 2,
        ImageMaps = 4
    }

    /// <summary>
    /// Vertical is explicitly 0 and Horizontal is 1, the same order that AxisSection uses.
    /// </summary>
    public enum OlapGridOrientation
    {
        Vertical = 0,
        Horizontal
    }

    /// <summary>
    /// Columns is explicitly 0 and Rows is 1.
    /// </summary>
    public enum HeaderType {
        Columns = 0,
        Rows
    }

    /// <summary>
    /// Total is 1, and Data starts at Total &lt;&lt; 4 = 16. Each later member doubles the one
    /// before: RowHeader is 32, ColumnHeader 64, Interlaced 128 and Error 256. Default is 2; the bits 4 and 8
    /// carry no member, and a combination such as Total | RowHeader is 33.
    /// </summary>
    [Flags]
    internal enum StyleCombination
    {
        None = 0,
        Total = 1,
        Default = Total << 1,
        Data = Total << 4,
        RowHeader = Data << 1,
        ColumnHeader = RowHeader << 1,
        Interlaced = ColumnHeader << 1,
        Error = Interlaced << 1
    }

    /// <summary>
    /// Rectangle sides.
    /// </summary>
    [FlagsAttribute]
    internal enum RectangleIntegrity {
        /// <summary>
        /// The member names are lower case and must be written that way. left, top, right and
        /// bottom are bits 1, 2, 4 and 8, so all four sides together are 15 and left | right is 5.
        /// </summary>
        left = 1,
        top = 2,
        right = 4,
        bottom = 8
    }

    /// <summary>
    /// Chart annotation object selection  style
    /// </summary>
    [Description("Annotation object selection points style.")]
    internal enum SelectionPointsStyle
    {
        /// <summary>
        /// Only two points are replacing the object.
        /// </summary>
        TwoPoints,

        /// <summary>
        /// Rectangle replacing the object
        /// </summary>
        Rectangle,
    }

    /// <summary>
    /// Each surface uses one bit from 1 to 32. All six together are 63, and the front and back pair
    /// is 3.
    /// </summary>
    [FlagsAttribute]
    public enum SurfaceName {
        Front = 1,
        Back = 2,
        Left = 4,
        Right = 8,
        Top = 16,
        Bottom = 32
    }

    /// <summary>
    /// None is 0, Simplistic is 1 and Realistic is 2, so an unset light style is None.
    /// </summary>
    public enum LightStyle {
        None,
        Simplistic,
        Realistic
    }

    /// <summary>
    /// Default is 0, SoftEdge is 1 and Concave is 2.
    /// </summary>
    public enum PieDrawingStyle {
        Default,
        SoftEdge,
        Concave
    }

    /// <summary>
    /// Unchecked is 0, Checked is 1 and Multiple is 2. The enum is not marked Flags, so Multiple is
    /// its own value and not Unchecked | Checked, which would be 1.
    /// </summary>
    public enum NodeCheckState {
        Unchecked,
        Checked,
        Multiple
    }

    /// <summary>
    /// BeforeItems is 0, AfterItems is 1 and None is 2. Because None is last, an unset placement is
    /// BeforeItems.
    /// </summary>
    public enum OlapReportListPlacement
    {
        BeforeItems,
        AfterItems,
        None
    };

    /// <summary>
    /// None is 0, Outside 1, Inside 2 and Cross 3. The enum is not marked Flags, although Outside |
    /// Inside equals Cross numerically at 3.
    /// </summary>
    public enum TickMarkStyle {
        None,
        Outside,
        Inside,
        Cross
    };

    /// <summary>
    /// Customizes apprearance of toolbars, separators and chart inside the ASP.NET control.
    /// </summary>
    public enum OlapToolbarStyle : int {
        /// <summary>
        /// No special appearance is applied as defined in CSS classes.
        /// </summary>
        None,
        /// <summary>
        /// Oval or rounded rectangle specified in CSS class.
        /// </summary>
        Rounded,
        /// <summary>
        /// Flat
        /// </summary>
        Flat1,
        /// <summary>
        /// Flat
        /// </summary>
        Flat2,
        /// <summary>
        /// Embossed
        /// </summary>
        Emboss,
        /// <summary>
        /// 3D raised
        /// </summary>
        Raised,
        /// <summary>
        /// 3D sunken
        /// </summary>
        Sunken,
        /// <summary>
        /// Thin frame
        /// </summary>
        FrameThin1,
        /// <summary>
        /// Thin frame
        /// </summary>
        FrameThin2,
        /// <summary>
        /// Thin frame
        /// </summary>
        FrameThin3,
        /// <summary>
        /// Thin frame
        /// </summary>
        FrameThin4,
        /// <summary>
        /// Thin frame
        /// </summary>
        FrameThin5,
        /// <summary>
        /// Thin frame
        /// </summary>
        FrameThin6
    };

    /// <summary>
    /// Enables and places OlapReportList on OlapGrid
    /// </summary>
    public enum ToolbarPlacement {
        /// <summary>
        /// InsideChart is 0 and OutsideChart is 1.
        /// </summary>
        InsideChart,
        OutsideChart
    };

    /// <summary>
    /// ToolbarDocking has no Right or Left, so Bottom is 1 here but 2 in Docking, and casting
    /// between the two enums changes the side.
    /// </summary>
    public enum ToolbarDocking {
        Top,
        Bottom
    };

    /// <summary>
    /// Default is 0, then Shadow, Emboss and Embed, up to Frame at 4.
    /// </summary>
    public enum TextStyle {
        Default,
        Shadow,
        Emboss,
        Embed,
        Frame
    };

    /// <summary>
    /// Ascending is fixed at 0 and Descending follows at 1.
    /// </summary>
    public enum PointsSortOrder {
        Ascending = 0,
        Descending
    };

    /// <summary>
    /// Browser rendering mode
    /// </summary>
    internal enum RendererMode {
        /// <summary>
        /// InternetExplorer is 0, Gecko is 1 and Designer is 2, so an unset mode is
        /// InternetExplorer.
        /// </summary>
        InternetExplorer,
        Gecko,
        Designer,
        BrowserWithCallback = InternetExplorer,
        BrowserWithoutCallback = Gecko
    }

    /// <summary>
    /// Command Popup table style
    /// </summary>
    public enum CommandPopupStyle {
        /// <summary>
        /// Context menu with items
        /// </summary>
        Menu,
        /// <summary>
        /// HTML table with one command per row
        /// </summary>
        Table
    }

    /// <summary>
    /// Describes what portion of command UI should be updated.
    /// </summary>
    [Description("Determines what part of the command UI will be updated.")]
    public enum UpdateUIPart {
        /// <summary>
        /// Command text
        /// </summary>
        Text,
        /// <summary>
        /// Command image
        /// </summary>
        Image,
        /// <summary>
        /// Command description
        /// </summary>
        Description,
        /// <summary>
        /// Command keyboard shortcut
        /// </summary>
        Shortcut,
        /// <summary>
        /// Command state (visible and/or enabled)
        /// </summary>
        State,
        /// <summary>
        /// Everything
        /// </summary>
        Complete
    }

    /// <summary>
    /// The member is spelled Colapsed and must be referenced that way. The ten images run from
    /// Expanded at 0 to Empty at 9, with Checked 3, Unchecked 4 and Multiple 5. That order differs
    /// from NodeCheckState, where Unchecked is 0, so check states map to images by name, not by
    /// number.
    /// </summary>
    internal enum OlapTreeViewImageType {
        Expanded,
        Colapsed,
        NodeList,
        Checked,
        Unchecked,
        Multiple,
        Folder,
        Previous,
        Next,
        Empty
    }
}


namespace Dundas.Olap.WebUIControls.Ajax {
    using System;

    /// <summary>
    /// Each state is a separate bit from 1 to 32, so IsCuttingMode | FirstSliceX | FirstSliceY is 7
    /// and FirstRender alone is 32.
    /// </summary>
    [FlagsAttribute]
    internal enum ZoomEngineState {
        IsCuttingMode = 1,
        FirstSliceX = 2,
        FirstSliceY = 4,
        LastSliceX = 8,
        LastSliceY = 16,
        FirstRender = 32
    }

    /// <summary>
    /// AreaSaved is fixed at 100, and each later member adds one. AxisSaved is 101, AxisMaximum is
    /// 117, AxisLabelSize is 127 and AreaHashName is 131. Inserting a member renumbers every member
    /// after it.
    /// </summary>
    internal enum ZoomFields {
        AreaSaved = 100,
        AxisSaved,
        ViewPosition,
        ViewSize,
        ViewSizeType,
        ViewDataState,
        ViewEmpty,
        AxisLabelAutoFit,
        AxisFontSize,
        AxisFontAngle,
        AxisOffsetLabelsFlag,
        AxisLabelIntervals,
        AxisScrollBarPosition,
        AxisMajorGridIntervals,
        AxisMinorGridIntervals,
        AxisMajorTickMarkIntervals,
        AxisMinorTickMarkIntervals,
        AxisMaximum,
        AxisMinimum,
        AxisMaximumView,
        AxisMinimumView,
        AxisPixelValueRatio,
        AxisParamSuffix,
        AxisMargin,
        AxisGroupingLabelsSizes,
        AxisGroupingTotalLabelsSize,
        AxisGroupingTotalLabelsAdjustment,
        AxisLabelSize,
        AreaPosition,
        AreaInnerPosition,
        AreaPlotPosition,
        AreaHashName
    }

    /// <summary>
    /// Vertical is 0 and Horizontal is 1.
    /// </summary>
    internal enum AxisSection {
        Vertical,
        Horizontal
    }
}
namespace Dundas.Olap.WebUIControls.Commands {
    /// <summary>
    /// The themes are numbered 0 to 22 by position, with Current at 0, so an unset field holds
    /// Current. Adding a theme anywhere but the end renumbers every theme after it.
    /// </summary>
    public enum ChartAppearanceStyle {
        Current,
        EarthTones,
        LightSteelBlue,
        GrayScale,
        SemiTransparent,
        ExcelLike,
        LightBeige,
        Berry,
        Chocolate,
        Fire,
        GreenBlue,
        Dundas,
        DundasDark,
        AcidWash,
        ArtDeco,
        Kindergarten,
        MilkShake,
        MidDay,
        RainbowVapors,
        Tanzanite,
        Tan,
        Vegas,
        WaterLilies,
    };
}
