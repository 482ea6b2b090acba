// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo):
// axes with a linear scale computed from the data, grids, tick marks, labels and custom label rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using ChartCommands;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>Scale of an axis: the computed minimum and maximum, and the visible range.</summary>
    public class AxisScale
    {
        internal double min = double.NaN, max = double.NaN;
        internal double userMin = double.NaN, userMax = double.NaN;

        // axis minimum the interval arithmetic starts from
        public double h { get { return Min; } set { } }
        internal double Min { get { return double.IsNaN(userMin) ? (double.IsNaN(min) ? 0 : min) : userMin; } }
        internal double Max { get { return double.IsNaN(userMax) ? (double.IsNaN(max) ? 1 : max) : userMax; } }

        /// <summary>Visible maximum (the view end when zoomed).</summary>
        public double b() { return ((Axis)this).ViewMax; }
        public double GetViewMaximum() { return b(); }
        public double GetViewMinimum() { return ((Axis)this).ViewMin; }
    }

    /// <summary>One axis of a chart area.</summary>
    public class Axis : AxisScale, ChartCommands.ChartElement
    {
        ChartCommands.ChartElement ChartCommands.ChartElement.Parent { get { return area; } set { } }
        ChartPicture ChartCommands.ChartElement.Chart { get { return area == null || area.Common == null ? null : area.Common.Chart.atv; } set { } }
        private ChartArea area;
        // set by the painter: the axis runs vertically (Y axes, or X axes of bar charts)
        internal bool vertical;

        public Axis() : this(null, AxisName.X) { }
        internal Axis(ChartArea area, AxisName name)
        {
            this.area = area;
            axisType = name;
            vertical = name == AxisName.Y || name == AxisName.Y2;
            AxisPosition = name == AxisName.X ? AxisPosition.Bottom : name == AxisName.Y ? AxisPosition.Left : name == AxisName.X2 ? AxisPosition.Top : AxisPosition.Right;
            View = new AxisDataView(this);
            MajorGrid = new Grid { OwnerAxis = this, Enabled = true, LineColor = Color.Black };
            MinorGrid = new Grid { OwnerAxis = this, Enabled = false, LineColor = Color.Black };
            MajorTickMark = new TickMark { OwnerAxis = this, Enabled = true, Size = 1 };
            MinorTickMark = new TickMark { OwnerAxis = this, Enabled = false, Size = 0.5f };
            LabelStyle = new Dundas.Charting.WebControl.Label { Axis = this };
            ScrollBar = new AxisScrollBar { axis = this };
            CustomLabels = new CustomLabelsCollection(this);
            SubAxes = new SubAxisCollection(this);
        }

        public AxisName axisType { get; set; }
        public AxisName Type { get { return axisType; } set { axisType = value; } }
        public AxisName AxisType { get { return axisType; } set { axisType = value; } }
        public string Name { get { return axisType.ToString(); } set { } }
        public ChartArea chartArea { get { return area; } set { area = value; } }
        public ChartArea rj { get { return area; } set { area = value; } }
        public ChartArea ChartArea { get { return area; } set { area = value; } }
        public ChartArea ParentChartArea { get { return area; } set { area = value; } }
        public CommonElements GetCommon() { return area == null ? null : area.Common; }
        public CommonElements common { get { return GetCommon(); } set { } }

        public AxisEnabled Enabled { get; set; } = AxisEnabled.Auto;
        public AxisPosition AxisPosition { get; set; }
        public AxisDataView View { get; set; }
        [TypeConverter(typeof(NaNValueConverter))]
        public double Minimum { get { return double.IsNaN(userMin) ? min : userMin; } set { userMin = value; } }
        [TypeConverter(typeof(NaNValueConverter))]
        public double Maximum { get { return double.IsNaN(userMax) ? max : userMax; } set { userMax = value; } }
        private double crossing = double.NaN;
        /// <summary>Where the other axis crosses: the set value, or zero kept inside the visible range.</summary>
        [TypeConverter(typeof(DoubleSpecialValueConverter))]
        public double Crossing
        {
            get { return double.IsNaN(crossing) ? Math.Max(ViewMin, Math.Min(0, ViewMax)) : crossing; }
            set { crossing = value; }
        }
        [TypeConverter(typeof(Dundas.Charting.WebControl.Design.AxisIntervalValueConverter))]
        public double Interval { get; set; } = double.NaN;
        public double interval { get { return Interval; } set { Interval = value; } }
        public DateTimeIntervalType IntervalType { get; set; } = DateTimeIntervalType.Auto;
        public IntervalAutoMode IntervalAutoMode { get; set; }
        internal IntervalSettings qw { get; set; } = new IntervalSettings { Interval = double.NaN };
        public bool Logarithmic { get; set; }
        public double qq { get; set; } = 10.0;
        public bool Reverse { get; set; }
        public bool Margin { get; set; } = true;
        public double marginView { get; set; }
        public bool Interlaced { get; set; }
        public Color LineColor { get; set; } = Color.Black;
        public int LineWidth { get; set; } = 1;
        public ChartDashStyle LineStyle { get; set; } = ChartDashStyle.Solid;
        public string Title { get; set; } = "";
        public Font TitleFont { get; set; } = new Font(ChartPicture.GetDefaultFontFamily(), 8f);
        public Color TitleColor { get; set; } = Color.Black;
        public Dundas.Charting.WebControl.Label LabelStyle { get; set; }
        public Dundas.Charting.WebControl.Label labelStyle { get { return LabelStyle; } set { LabelStyle = value; } }
        public Grid MajorGrid { get; set; }
        public Grid MinorGrid { get; set; }
        public TickMark MajorTickMark { get; set; }
        public TickMark MinorTickMark { get; set; }
        public Grid majorGrid { get { return MajorGrid; } set { } }
        public Grid minorGrid { get { return MinorGrid; } set { } }
        public Grid majorTickMark { get { return MajorTickMark; } set { } }
        public Grid minorTickMark { get { return MinorTickMark; } set { } }
        public bool LabelsAutoFit { get; set; } = true;
        public LabelsAutoFitStyle LabelsAutoFitStyle { get; set; }
        public int LabelsAutoFitMinFontSize { get; set; } = 6;
        public AxisScrollBar ScrollBar { get; set; }
        public CustomLabelsCollection CustomLabels { get; set; }
        public SubAxisCollection SubAxes { get; set; }
        public string SubAxisName { get; set; } = "";
        public double Offset { get; set; }
        public DateTimeIntervalType ScaleType { get; set; }
        public ChartValueTypes ValueType { get; set; }
        // label sizes kept between paints (zoom state)
        public float[] fixedGroupingLabelsSizes { get; set; }
        public float fixedTotalGroupingLabelsAdjustment { get; set; }
        public float fixedTotalGroupingLabelsSize { get; set; }
        public float fixedLabelSize { get; set; }
        public float[] groupingLabelsSizes { get; set; }
        public float totalGroupingLabelsSize { get; set; }
        public float totalGroupingLabelsAdjustment { get; set; }
        public float labelSize { get; set; }
        public int autoLabelsOffset { get; set; }
        public int autoLabelsAngle { get; set; }
        public Font autoLabelsFont { get; set; }
        // computed interval and its type
        public double to { get; set; }
        public DateTimeIntervalType tp { get; set; }

        internal double ViewMin
        {
            get
            {
                if (!double.IsNaN(View.Position) && !double.IsNaN(View.Size)) return Math.Max(Min, View.Position);
                return Min;
            }
        }
        internal double ViewMax
        {
            get
            {
                if (!double.IsNaN(View.Position) && !double.IsNaN(View.Size)) return Math.Min(Max, Math.Max(Min, View.Position) + View.Size);
                return Max;
            }
        }

        internal void ResetComputed() { min = double.NaN; max = double.NaN; }
        internal void SetComputed(double minimum, double maximum) { min = minimum; max = maximum; }

        /// <summary>Visible minimum of the axis.</summary>
        public double cwu() { return ViewMin; }

        /// <summary>Value as the scale holds it (logarithm on a logarithmic axis).</summary>
        public double a(double value) { return Logarithmic ? Math.Log(value, qq) : value; }

        /// <summary>Position in percent of the picture of a value on the (already transformed) scale.</summary>
        public double GetLinearPosition(double value)
        {
            RectangleF plot = area == null ? new RectangleF(0, 0, 100, 100) : area.AxisPlot;
            double lo = ViewMin, hi = ViewMax;
            double ratio = hi > lo ? (value - lo) / (hi - lo) : 0;
            if (Reverse) ratio = 1 - ratio;
            return vertical ? plot.Bottom - ratio * plot.Height : plot.X + ratio * plot.Width;
        }
        public double cxc(double value) { return GetLinearPosition(value); }
        public double GetPosition(double value) { return GetLinearPosition(a(value)); }

        /// <summary>Pixel position of a value.</summary>
        public double ValueToPixelPosition(double value)
        {
            double rel = GetPosition(value);
            Chart chart = area == null || area.Common == null ? null : area.Common.Chart;
            float size = chart == null ? 100 : (vertical ? (float)chart.Height.Value : (float)chart.Width.Value);
            return rel * (size - 1) / 100.0;
        }

        /// <summary>Value at a pixel position.</summary>
        public double PixelPositionToValue(double pixel, bool validate)
        {
            Chart chart = area == null || area.Common == null ? null : area.Common.Chart;
            float size = chart == null ? 100 : (vertical ? (float)chart.Height.Value : (float)chart.Width.Value);
            double rel = pixel * 100.0 / Math.Max(1, size - 1);
            RectangleF plot = area.PlotArea;
            double ratio = vertical ? (plot.Bottom - rel) / plot.Height : (rel - plot.X) / plot.Width;
            if (Reverse) ratio = 1 - ratio;
            double v = ViewMin + ratio * (ViewMax - ViewMin);
            if (validate) v = Math.Max(ViewMin, Math.Min(ViewMax, v));
            return v;
        }

        /// <summary>Interval in scale units: dates count in days, numbers as given.</summary>
        public double b(double start, double interval, DateTimeIntervalType type)
        {
            switch (type)
            {
                // Months count as a fixed 30 days and years as 365, and start is ignored. The
                // chart engine steps calendar months and years from the start date, so its month
                // steps vary between 28 and 31 days.
                case DateTimeIntervalType.Years: return interval * 365;
                case DateTimeIntervalType.Months: return interval * 30;
                case DateTimeIntervalType.Weeks: return interval * 7;
                case DateTimeIntervalType.Hours: return interval / 24.0;
                case DateTimeIntervalType.Minutes: return interval / 1440.0;
                case DateTimeIntervalType.Seconds: return interval / 86400.0;
                case DateTimeIntervalType.Milliseconds: return interval / 86400000.0;
                default: return interval;
            }
        }

        /// <summary>A round interval that splits the range into about five steps.</summary>
        public double a(double minValue, double maxValue, bool dateRange, out DateTimeIntervalType type, ChartValueTypes valueType)
        {
            // This stub always gives a Number interval splitting the range into about five steps,
            // and dateRange and valueType are ignored. For date values the chart engine picks a
            // date interval type such as days, months or years.
            type = DateTimeIntervalType.Number;
            return NiceInterval(maxValue - minValue, 5);
        }

        internal static double NiceInterval(double range, int steps)
        {
            if (range <= 0 || double.IsNaN(range) || double.IsInfinity(range)) return 1;
            double raw = range / steps;
            double mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double n = raw / mag;
            double nice = n < 1.5 ? 1 : n < 3 ? 2 : n < 7 ? 5 : 10;
            return nice * mag;
        }

        internal double EffectiveInterval
        {
            get
            {
                if (!double.IsNaN(Interval) && Interval > 0) return Interval;
                if (to > 0) return to;
                // VariableCount only means six steps instead of five here. In the chart engine
                // that mode lets the number of intervals grow or shrink with the length of the
                // axis.
                return NiceInterval(ViewMax - ViewMin, IntervalAutoMode == IntervalAutoMode.VariableCount ? 6 : 5);
            }
        }

        /// <summary>
        /// Auto always maps to Number in this stub, even for date values, where the chart engine
        /// chooses a date interval type.
        /// </summary>
        public DateTimeIntervalType CalcAxisMinorIntervalType() { return IntervalType == DateTimeIntervalType.Auto ? DateTimeIntervalType.Number : IntervalType; }
        public ChartValueTypes GetAxisValuesType()
        {
            if (area != null && area.Common != null)
            {
                foreach (Series s in area.Common.Chart.Series)
                {
                    if (s.ChartArea != area.Name) continue;
                    return (axisType == AxisName.X || axisType == AxisName.X2) ? s.XValueType : s.YValueType;
                }
            }
            return ChartValueTypes.Double;
        }
        /// <summary>Snapshot of the scale (minimum, maximum, view) for zoom state.</summary>
        public ArrayList GetDataStateList()
        {
            return new ArrayList { Minimum, Maximum, View.Position, View.Size };
        }
    }

    public class Grid
    {
        public Axis OwnerAxis { get; set; }
        public bool Enabled { get; set; } = true;
        public Color LineColor { get; set; } = Color.Black;
        public int LineWidth { get; set; } = 1;
        public ChartDashStyle LineStyle { get; set; } = ChartDashStyle.Solid;
        [TypeConverter(typeof(Dundas.Charting.WebControl.Design.AxisElementIntervalValueConverter))]
        public double Interval { get; set; } = double.NaN;
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
        // interval, interval type and offset as last computed
        public double bhq { get { return Interval; } set { Interval = value; } }
        public DateTimeIntervalType bhs { get { return IntervalType; } set { IntervalType = value; } }
        public double bhr { get { return IntervalOffset; } set { IntervalOffset = value; } }
    }

    public class TickMark : Grid
    {
        public float Size { get; set; } = 1;
        public TickMarkStyle Style { get; set; } = TickMarkStyle.Outside;
    }


    /// <summary>A label spanning From..To on the axis, in one of the label rows.</summary>
    public class CustomLabel
    {
        internal Axis axis;
        public CustomLabel() { }
        public CustomLabel(double from, double to, string text, int rowIndex, LabelMark labelMark)
        {
            From = from; To = to; Text = text; RowIndex = rowIndex; LabelMark = labelMark;
        }
        public Axis GetAxis() { return axis; }
        public double From { get; set; }
        public double To { get; set; }
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public int RowIndex { get; set; }
        public LabelRow Row { get; set; }
        public string ToolTip { get; set; } = "";
        public string Href { get; set; } = "";
        public string MapAreaAttributes { get; set; } = "";
        public GridTick GridTick { get; set; }
        public LabelMark LabelMark { get; set; }
        public Color MarkColor { get; set; }
        public Color TextColor { get; set; }
        public string Image { get; set; } = "";
        public string ImageHref { get; set; } = "";
        public Color ImageTranspColor { get; set; }
        public string ImageMapAreaAttributes { get; set; } = "";
        public object Tag { get; set; }
    }

    public class CustomLabelsCollection : IEnumerable<CustomLabel>
    {
        private readonly List<CustomLabel> list = new List<CustomLabel>();
        private readonly Axis axis;
        internal CustomLabelsCollection(Axis axis) { this.axis = axis; }
        public int Count { get { return list.Count; } }
        public CustomLabel this[int index] { get { return list[index]; } set { value.axis = axis; list[index] = value; } }
        public void Add(CustomLabel label) { label.axis = axis; list.Add(label); }
        public void Clear() { list.Clear(); }
        public void RemoveAt(int index) { list.RemoveAt(index); }
        public IEnumerator<CustomLabel> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class SubAxis
    {
        public string Name { get; set; } = "";
        public Axis axis { get; set; }
        public CommonElements common { get; set; }
        public double interval { get; set; }
        public double Offset { get; set; }
        public AxisPosition AxisPosition { get; set; }
    }

    /// <summary>
    /// This stub class is empty. The chart engine's strip lines carry an interval, width, offset,
    /// colors and text, and they are drawn across the plot area.
    /// </summary>
    public class StripLine
    {
    }
}

namespace Dundas.Charting.WebControl
{
    using Dundas.Olap.WebUIControls;

    /// <summary>Label style of an axis.</summary>
    public class Label
    {
        internal Axis Axis;
        public Axis GetAxis() { return Axis; }
        public Font Font { get; set; } = new Font(ChartPicture.GetDefaultFontFamily(), 8f);
        public Color FontColor { get; set; } = Color.Black;
        public int FontAngle { get; set; }
        public bool OffsetLabels { get; set; }
        public bool Enabled { get; set; } = true;
        [Editor(typeof(StringEditor), typeof(UITypeEditor))]
        public string Format { get; set; } = "";
        [TypeConverter(typeof(Dundas.Charting.WebControl.Design.AxisElementIntervalValueConverter))]
        public double Interval { get; set; } = double.NaN;
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
        public double bwu { get { return Interval; } set { Interval = value; } }
        public DateTimeIntervalType bww { get { return IntervalType; } set { IntervalType = value; } }
        public double bwv { get { return IntervalOffset; } set { IntervalOffset = value; } }
    }
}
