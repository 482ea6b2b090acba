// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo):
// the chart type interface and registry, the base classes the repo's chart types derive from,
// and plain column, bar, line, point, area, stock, pie, funnel and pyramid types, all drawing through ChartGraphics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using ChartCommands;
using Dundas.Olap.WebUIControls;

namespace Dundas.Charting.WebControl.ChartTypes
{
    public interface IChartType
    {
        string Name { get; }
        Image GetImage(ChartTypeRegistry registry);
        bool Stacked { get; }
        bool SupportStackedGroups { get; }
        bool StackSign { get; }
        bool RequireAxes { get; }
        bool SecondYScale { get; }
        bool CircularChartArea { get; }
        bool SupportLogarithmicAxes { get; }
        bool SwitchValueAxes { get; }
        bool SideBySideSeries { get; }
        bool ZeroCrossing { get; }
        bool DataPointsInLegend { get; }
        bool ExtraYValuesConnectedToYAxis { get; }
        bool HundredPercent { get; }
        bool HundredPercentSupportNegative { get; }
        bool ApplyPaletteColorsToPoints { get; }
        LegendImageStyle GetLegendImageStyle(Series series);
        int YValuesPerPoint { get; }
        void Paint(ChartGraphics graph, CommonElements common, ChartArea area, Series seriesToDraw);
        double GetYValue(CommonElements common, ChartArea area, Series series, DataPoint point, int pointIndex, int yValueIndex);
        void AddSmartLabelMarkerPositions(CommonElements common, ChartArea area, Series series, ArrayList list);
    }

    /// <summary>Chart types by name (case-insensitive).</summary>
    public class ChartTypeRegistry
    {
        // chart types keep drawing state, so every chart has its own registry (a service of the chart)
        internal static ChartTypeRegistry Of(CommonElements common)
        {
            ChartTypeRegistry registry = common == null || common.container == null ? null : (ChartTypeRegistry)common.container.GetService(typeof(ChartTypeRegistry));
            return registry ?? new ChartTypeRegistry();
        }
        private readonly Hashtable types = new Hashtable(StringComparer.OrdinalIgnoreCase);

        public ChartTypeRegistry()
        {
            foreach (IChartType t in new IChartType[] {
                new PlainColumnChartType(), new PlainBarChartType(), new SeriesRendererBase(), new PlainAreaChartType("Area"), new ChartTypeBase2(),
                new SeriesRendererBase("Spline", true), new SeriesRendererBase("FastLine", true), new SeriesRendererBase("Point", false), new SeriesRendererBase("FastPoint", false),
                new PlainAreaChartType("SplineArea"), new PercentStackedColumnChartType(), new PercentStackedBarChartType(), new FunnelChartType("Funnel"), new FunnelChartType("Pyramid"),
                new StockChartType(), new PieChartType(), new PieChartType("Doughnut"), new ChartTypeBase(),
                new BarChartType(), new ColumnChartType(), new RadarChartType(), new StackedRadarChartType(),
                new RenkoChartType(), new CandleStickChartType(), new PercentStackedSeries(), new LineSeriesRenderer(), new ErrorBarChartType() })
                Register(t);
            ResourceManager = new ChartTypeImages(this);
        }

        public ResourceManager ResourceManager { get; set; }
        // registered types by name
        public Hashtable bub { get { return types; } set { } }

        public void Register(IChartType type) { types[type.Name] = type; }
        public IChartType GetChartType(string name)
        {
            IChartType t = (IChartType)types[name ?? ""];
            if (t == null)
                foreach (SeriesChartType known in Enum.GetValues(typeof(SeriesChartType)))
                    if (string.Equals(Series.GetChartType(known), name, StringComparison.OrdinalIgnoreCase)) { t = new UndrawnChartType(name); break; }
            if (t == null) throw new ArgumentException("Chart type '" + name + "' is not registered.");
            return t;
        }
        public IChartType GetChartType(SeriesChartType type) { return GetChartType(Series.GetChartType(type)); }
    }

    /// <summary>
    /// The registry's images: a resource asked for by a chart type's name (and a suffix) is a
    /// small picture of that type, drawn by a chart from a few sample points; null when the type
    /// cannot draw them.
    /// </summary>
    public class ChartTypeImages : ResourceManager
    {
        private static readonly double[] samples = { 3, 5, 2, 6, 4 };
        private readonly ChartTypeRegistry registry;
        private readonly Hashtable images = new Hashtable(StringComparer.OrdinalIgnoreCase);

        public ChartTypeImages(ChartTypeRegistry registry) { this.registry = registry; }

        public override object GetObject(string name) { return GetObject(name, null); }
        public override object GetObject(string name, System.Globalization.CultureInfo culture)
        {
            string type = null;
            foreach (object key in registry.bub.Keys)
                if (key is string && name.StartsWith((string)key, StringComparison.OrdinalIgnoreCase) && (type == null || ((string)key).Length > type.Length))
                    type = (string)key;
            if (type == null) return null;
            lock (images)
            {
                if (!images.ContainsKey(type)) images[type] = Draw(type, registry.GetChartType(type).YValuesPerPoint);
                return images[type];
            }
        }

        /// <summary>
        /// This stub draws each picture on request from the five sample values and caches the
        /// result per type. When drawing throws, the picture is null. The library's registry
        /// instead reads prebuilt chart type images from its embedded resources.
        /// </summary>
        private static Image Draw(string type, int yValues)
        {
            Chart chart = new Chart { Width = System.Web.UI.WebControls.Unit.Pixel(32), Height = System.Web.UI.WebControls.Unit.Pixel(32) };
            // the plot fills the picture, so the axis labels fall outside it
            ChartArea area = new ChartArea("Icon") { InnerPlotPosition = new Dundas.Olap.WebUIControls.ElementPosition(3, 3, 94, 94) };
            chart.ChartAreas.Add(area);
            chart.Legends[0].Enabled = false;
            Series series = new Series("Icon", Math.Max(1, yValues)) { ChartType = type, ChartArea = "Icon" };
            chart.Series.Add(series);
            for (int i = 0; i < samples.Length; i++)
            {
                // stock-like types: high, low, open, close around the sample
                double[] y = new double[series.YValuesPerPoint];
                for (int j = 0; j < y.Length; j++) y[j] = samples[i] + (j == 0 ? 2 : j == 1 ? -2 : j == 2 ? -1 : 1) * (y.Length > 1 ? 1 : 0);
                series.Points.Add(new DataPoint(i + 1, y[0]) { YValues = y });
            }
            try
            {
                chart.atv.Width = chart.atv.Height = 32;
                return chart.atv.GetImage(96f);
            }
            catch (Exception) { return null; }
        }
    }

    /// <summary>Defaults shared by the plain chart types: an axes-based, non-stacked type with one Y value.</summary>
    public abstract class PlainChartType : IChartType
    {
        public virtual string Name { get { return "Column"; } }
        public virtual Image GetImage(ChartTypeRegistry registry) { return registry.ResourceManager == null ? null : (Image)registry.ResourceManager.GetObject(Name + "ChartType"); }
        public virtual bool Stacked { get { return false; } }
        public virtual bool SupportStackedGroups { get { return false; } }
        public virtual bool StackSign { get { return false; } }
        public virtual bool RequireAxes { get { return true; } }
        public virtual bool SecondYScale { get { return false; } }
        public virtual bool CircularChartArea { get { return false; } }
        public virtual bool SupportLogarithmicAxes { get { return true; } }
        public virtual bool SwitchValueAxes { get { return false; } }
        public virtual bool SideBySideSeries { get { return false; } }
        public virtual bool ZeroCrossing { get { return true; } }
        public virtual bool DataPointsInLegend { get { return false; } }
        public virtual bool ExtraYValuesConnectedToYAxis { get { return false; } }
        public virtual bool HundredPercent { get { return false; } }
        public virtual bool HundredPercentSupportNegative { get { return false; } }
        public virtual bool ApplyPaletteColorsToPoints { get { return false; } }
        public virtual LegendImageStyle GetLegendImageStyle(Series series) { return LegendImageStyle.Rectangle; }
        public virtual int YValuesPerPoint { get { return 1; } }
        public virtual double GetYValue(CommonElements common, ChartArea area, Series series, DataPoint point, int pointIndex, int yValueIndex)
        {
            return point.Empty ? 0 : point.YValues[Math.Max(0, Math.Min(yValueIndex, point.YValues.Length - 1))];
        }
        public virtual void AddSmartLabelMarkerPositions(CommonElements common, ChartArea area, Series series, ArrayList list) { }

        /// <summary>Series of the area drawn by this type, in series order.</summary>
        internal List<Series> OwnSeries(ChartArea area)
        {
            List<Series> list = new List<Series>();
            foreach (Series s in area.AreaSeries()) if (string.Compare(s.ChartType, Name, true) == 0) list.Add(s);
            return list;
        }
        internal static double XOf(Series s, int i) { return ChartElementExtensions.IsIndexed(s) ? i + 1 : s.Points[i].XValue; }
        /// <summary>A value as the percentage of the point's total over the series of its chart type in the area (the 100% stacked types).</summary>
        internal static double Percent(ChartArea area, Series series, int pointIndex, double value)
        {
            double total = 0;
            foreach (Series s in area.AreaSeries())
                if (string.Compare(s.ChartType, series.ChartType, true) == 0 && pointIndex < s.Points.Count) total += Math.Abs(s.Points[pointIndex].YValues[0]);
            return total == 0 ? 0 : value / total * 100;
        }

        public virtual void Paint(ChartGraphics graph, CommonElements common, ChartArea area, Series seriesToDraw)
        {
            graph.djc(area.PlotArea);
            try { PaintSeries(graph, common, area, OwnSeries(area)); }
            finally { graph.ResetClip(); }
        }
        internal virtual void PaintSeries(ChartGraphics graph, CommonElements common, ChartArea area, List<Series> series) { }

        /// <summary>Value label above the point when the series shows values.</summary>
        internal static void Label(ChartGraphics graph, CommonElements common, Series s, DataPoint p, int index, PointF relPosition)
        {
            string text = p.Label.Length > 0 ? p.ReplaceKeywords(p.Label) : s.ShowLabelAsValue || p.ShowLabelAsValue ? ChartLabelFormatter.FormatLabel(common.Chart, p, p.YValues[0], s.LabelFormat, s.YValueType, ChartElementType.DataPoint) : "";
            if (text.Length == 0) return;
            using (Brush b = new SolidBrush(s.FontColor))
            using (StringFormat f = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Far })
                graph.DrawPointLabelStringRel(common, text, s.Font, b, relPosition, f, 0, RectangleF.Empty, Color.Empty, Color.Empty, 0, ChartDashStyle.NotSet, s, p, index);
        }
        internal static void HotRegion(ChartGraphics graph, CommonElements common, Series s, DataPoint p, int index, RectangleF relRect)
        {
            if (common.ProcessModeRegions) common.HotRegionsList.AddHotRegion(graph, relRect, p, s.Name, index);
        }
    }

    /// <summary>Pie (and doughnut): one slice per point, in the area's square; the funnel and pyramid draw their bands through PaintPoints.</summary>
    public class PieChartType : PlainChartType
    {
        private readonly string name;
        public PieChartType() : this("Pie") { }
        public PieChartType(string name) { this.name = name; }
        public override string Name { get { return name; } }
        public override bool RequireAxes { get { return false; } }
        public override bool CircularChartArea { get { return false; } }
        public override bool DataPointsInLegend { get { return true; } }
        public override bool ApplyPaletteColorsToPoints { get { return true; } }
        public override void Paint(ChartGraphics graph, CommonElements common, ChartArea area, Series seriesToDraw)
        {
            Series s = seriesToDraw ?? (OwnSeries(area).Count > 0 ? OwnSeries(area)[0] : null);
            if (s == null) return;
            double total = 0;
            foreach (DataPoint p in s.Points) if (!p.Empty) total += Math.Abs(p.YValues[0]);
            if (total > 0) PaintPoints(graph, common, area, s, total, graph.GetAbsoluteRectangle(area.PlotArea));
        }
        // the slices, in the plot's pixels
        internal virtual void PaintPoints(ChartGraphics graph, CommonElements common, ChartArea area, Series s, double total, RectangleF r)
        {
            // Slices always start at the top (-90 degrees) and run clockwise. This stub ignores
            // the PieStartAngle custom attribute, which the library's pie reads to rotate the
            // first slice.
            float start = -90;
            for (int i = 0; i < s.Points.Count; i++)
            {
                DataPoint p = s.Points[i];
                if (p.Empty) continue;
                float sweep = (float)(360 * Math.Abs(p.YValues[0]) / total);
                if (sweep <= 0) continue;
                using (Brush b = new SolidBrush(p.Color))
                    graph.Graphics.FillPie(b, r.X, r.Y, r.Width, r.Height, start, sweep);
                using (Pen pen = new Pen(p.BorderColor.IsEmpty ? Color.White : p.BorderColor, Math.Max(1, p.BorderWidth)))
                    graph.Graphics.DrawPie(pen, r.X, r.Y, r.Width, r.Height, start, sweep);
                if (name == "Doughnut")
                {
                    // The hole is fixed: the pie rectangle is inset by 30% on each side, so a 100
                    // pixel pie gets a 40 pixel hole. This stub ignores the DoughnutRadius custom
                    // attribute, which sets the hole's size in the library.
                    RectangleF hole = RectangleF.Inflate(r, -r.Width * 0.3f, -r.Height * 0.3f);
                    using (Brush w = new SolidBrush(area.BackColor.IsEmpty ? Color.White : area.BackColor)) graph.Graphics.FillEllipse(w, hole);
                }
                double mid = (start + sweep / 2) * Math.PI / 180;
                PointF c = new PointF(r.X + r.Width / 2 + (float)(Math.Cos(mid) * r.Width / 3), r.Y + r.Height / 2 + (float)(Math.Sin(mid) * r.Height / 3));
                Label(graph, common, s, p, i, graph.GetRelativePoint(c));
                HotRegion(graph, common, s, p, i, graph.GetRelativeRectangle(new RectangleF(c.X - 4, c.Y - 4, 8, 8)));
                start += sweep;
            }
        }
    }

    internal class PlainColumnChartType : ag
    {
        public override string Name { get { return "Column"; } }
        internal override bool Range { get { return false; } }
    }

    internal class PlainBarChartType : PlainColumnChartType
    {
        public override string Name { get { return "Bar"; } }
        public override bool SwitchValueAxes { get { return true; } }
    }

    /// <summary>A chart type known by name that the stand-in does not draw: drawing it fails, so a chart switched to it is rolled back.</summary>
    internal class UndrawnChartType : PlainChartType
    {
        private readonly string name;
        public UndrawnChartType(string name) { this.name = name; }
        public override string Name { get { return name; } }
        public override bool SwitchValueAxes { get { return name.IndexOf("Bar", StringComparison.Ordinal) >= 0; } }
        public override void Paint(ChartGraphics graph, CommonElements common, ChartArea area, Series seriesToDraw)
        {
            throw new NotSupportedException("The " + name + " chart type is not drawn.");
        }
    }

    /// <summary>
    /// Error bars of another series (custom attribute ErrorBarSeries "name[:Y]", else of its own points): at each of its points a line from
    /// the value less to the value plus the error (ErrorBarType: FixedValue, Percentage, StandardDeviation or
    /// StandardError, each with an optional "(n)"), the upper or lower half only as ErrorBarStyle says.
    /// </summary>
    internal class ErrorBarChartType : PlainChartType
    {
        public override string Name { get { return "ErrorBar"; } }
        internal override void PaintSeries(ChartGraphics graph, CommonElements common, ChartArea area, List<Series> series)
        {
            foreach (Series bars in series)
            {
                string linked = (bars["ErrorBarSeries"] ?? "").Split(':')[0];
                Series s = common.Chart.Series.GetIndex(linked) >= 0 ? common.Chart.Series[linked] : bars;
                string[] type = (bars["ErrorBarType"] ?? "").Split('(', ')');
                ErrorBarType kind = type[0].Length == 0 ? ErrorBarType.StandardError : (ErrorBarType)Enum.Parse(typeof(ErrorBarType), type[0], true);
                double n = type.Length > 1 && type[1].Length > 0 ? double.Parse(type[1], System.Globalization.CultureInfo.InvariantCulture) : kind == ErrorBarType.FixedValue ? 1 : kind == ErrorBarType.Percentage ? 10 : 1;
                ErrorBarStyle style = string.IsNullOrEmpty(bars["ErrorBarStyle"]) ? ErrorBarStyle.Both : (ErrorBarStyle)Enum.Parse(typeof(ErrorBarStyle), bars["ErrorBarStyle"], true);
                double sum = 0, squares = 0;
                foreach (DataPoint p in s.Points) { sum += p.YValues[0]; squares += p.YValues[0] * p.YValues[0]; }
                int count = Math.Max(1, s.Points.Count);
                double deviation = Math.Sqrt(Math.Max(0, squares / count - (sum / count) * (sum / count)));
                Axis hAxis = area.GetAxis(AxisName.X, s.XAxisType, s.XSubAxisName), vAxis = area.GetAxis(AxisName.Y, s.YAxisType, s.YSubAxisName);
                using (Pen pen = new Pen(bars.Color.IsEmpty ? Color.Black : bars.Color, Math.Max(1, bars.BorderWidth)))
                    for (int i = 0; i < s.Points.Count; i++)
                    {
                        double y = s.Points[i].YValues[0];
                        double error = kind == ErrorBarType.FixedValue ? n : kind == ErrorBarType.Percentage ? Math.Abs(y) * n / 100
                            : kind == ErrorBarType.StandardDeviation ? n * deviation : n * deviation / Math.Sqrt(count);
                        PointF x = graph.GetAbsolutePoint(new PointF((float)hAxis.GetPosition(XOf(s, i)), 0));
                        float top = graph.GetAbsolutePoint(new PointF(0, (float)vAxis.GetPosition(style == ErrorBarStyle.LowerError ? y : y + error))).Y;
                        float bottom = graph.GetAbsolutePoint(new PointF(0, (float)vAxis.GetPosition(style == ErrorBarStyle.UpperError ? y : y - error))).Y;
                        graph.Graphics.DrawLine(pen, x.X, top, x.X, bottom);
                        graph.Graphics.DrawLine(pen, x.X - 4, top, x.X + 4, top);
                        graph.Graphics.DrawLine(pen, x.X - 4, bottom, x.X + 4, bottom);
                    }
            }
        }
    }

    /// <summary>Areas from the crossing (the plain "Area" type, and "SplineArea" drawn the same way).</summary>
    internal class PlainAreaChartType : ChartTypeBase2
    {
        private readonly string name;
        public PlainAreaChartType(string name) { this.name = name; }
        public override string Name { get { return name; } }
        public override bool Stacked { get { return false; } }
    }

    /// <summary>100% stacked columns: the stacked columns of the percentages of each point's total.</summary>
    internal class PercentStackedColumnChartType : ColumnChartType
    {
        public override string Name { get { return "100%StackedColumn"; } }
        public override bool HundredPercent { get { return true; } }
        // the segment height (-1) is the point's own share
        public override double GetYValue(CommonElements common, ChartArea area, Series series, DataPoint point, int pointIndex, int yValueIndex)
        {
            return PlainChartType.Percent(area, series, pointIndex, base.GetYValue(common, area, series, point, pointIndex, yValueIndex == -1 ? -2 : yValueIndex));
        }
    }

    /// <summary>100% stacked bars: the stacked bars of the percentages of each point's total.</summary>
    internal class PercentStackedBarChartType : BarChartType
    {
        public override string Name { get { return "100%StackedBar"; } }
        public override bool HundredPercent { get { return true; } }
        public override double GetYValue(CommonElements common, ChartArea area, Series series, DataPoint point, int pointIndex, int yValueIndex)
        {
            return PlainChartType.Percent(area, series, pointIndex, base.GetYValue(common, area, series, point, pointIndex, yValueIndex == -1 ? -2 : yValueIndex));
        }
    }

    /// <summary>
    /// Funnel (wide at the top, narrowing to a neck) and pyramid (from its apex at the top): one band per point, top down,
    /// each as high as its share of the series' total, in the area's plot.
    /// </summary>
    internal class FunnelChartType : PieChartType
    {
        public FunnelChartType(string name) : base(name) { }
        internal override void PaintPoints(ChartGraphics graph, CommonElements common, ChartArea area, Series s, double total, RectangleF r)
        {
            float top = r.Top;
            for (int i = 0; i < s.Points.Count; i++)
            {
                DataPoint p = s.Points[i];
                if (p.Empty) continue;
                float bottom = top + (float)(r.Height * Math.Abs(p.YValues[0]) / total);
                float w1 = Width(r, top), w2 = Width(r, bottom), mid = r.X + r.Width / 2;
                PointF[] band = { new PointF(mid - w1 / 2, top), new PointF(mid + w1 / 2, top), new PointF(mid + w2 / 2, bottom), new PointF(mid - w2 / 2, bottom) };
                using (Brush b = new SolidBrush(p.Color)) graph.Graphics.FillPolygon(b, band);
                using (Pen pen = new Pen(p.BorderColor.IsEmpty ? Color.White : p.BorderColor, Math.Max(1, p.BorderWidth))) graph.Graphics.DrawPolygon(pen, band);
                RectangleF rel = graph.GetRelativeRectangle(RectangleF.FromLTRB(mid - Math.Max(w1, w2) / 2, top, mid + Math.Max(w1, w2) / 2, bottom));
                Label(graph, common, s, p, i, new PointF(rel.X + rel.Width / 2, rel.Y + rel.Height / 2));
                HotRegion(graph, common, s, p, i, rel);
                top = bottom;
            }
        }
        // the width at a height: the pyramid widens from its apex, the funnel narrows to a fifth of the plot's width
        private float Width(RectangleF r, float y)
        {
            float down = (y - r.Top) / r.Height;
            // The funnel's shape is fixed. At the bottom of the plot, down is 1, so the width is
            // r.Width * 0.2. This stub ignores the FunnelNeckWidth and FunnelNeckHeight custom
            // attributes, with which the library's funnel keeps a straight neck of set size.
            return r.Width * (Name == "Pyramid" ? down : 1 - 0.8f * down);
        }
    }
}

namespace ChartCommands
{
    using Dundas.Charting.WebControl.ChartTypes;

    /// <summary>Range columns side by side, each from its first Y value to its second (the point-and-figure type draws its
    /// bricks through DrawColumn2D); the plain Column and Bar types draw from the crossing instead.</summary>
    public class ag : PlainChartType
    {
        public override string Name { get { return "RangeColumn"; } }
        public override bool SideBySideSeries { get { return true; } }
        internal virtual bool Range { get { return true; } }

        internal override void PaintSeries(ChartGraphics graph, CommonElements common, ChartArea area, List<Series> series)
        {
            bool bars = SwitchValueAxes;
            for (int si = 0; si < series.Count; si++)
            {
                Series s = series[si];
                Axis hAxis = area.GetAxis(AxisName.X, s.XAxisType, s.XSubAxisName);
                Axis vAxis = area.GetAxis(AxisName.Y, s.YAxisType, s.YSubAxisName);
                double width = 0.8 / series.Count;
                for (int i = 0; i < s.Points.Count; i++)
                {
                    DataPoint p = s.Points[i];
                    if (p.Empty) continue;
                    double x = XOf(s, i) - 0.4 + width * si;
                    float c1 = (float)hAxis.GetPosition(x), c2 = (float)hAxis.GetPosition(x + width);
                    double crossing = double.IsNaN(vAxis.Crossing) ? Math.Max(vAxis.ViewMin, Math.Min(0, vAxis.ViewMax)) : vAxis.Crossing;
                    float v1 = (float)vAxis.GetPosition(Range ? GetYValue(common, area, s, p, i, 0) : crossing), v2 = (float)vAxis.GetPosition(GetYValue(common, area, s, p, i, Range ? 1 : 0));
                    RectangleF rect = bars
                        ? RectangleF.FromLTRB(Math.Min(v1, v2), Math.Min(c1, c2), Math.Max(v1, v2), Math.Max(c1, c2))
                        : RectangleF.FromLTRB(Math.Min(c1, c2), Math.Min(v1, v2), Math.Max(c1, c2), Math.Max(v1, v2));
                    graph.StartHotRegion(p);
                    if (area.Area3DStyle.Enable3D) DrawDepth(graph, area.Area3DStyle, rect, p.Color);
                    DrawColumn2D(graph, vAxis, rect, p, s);
                    graph.EndHotRegion();
                    HotRegion(graph, common, s, p, i, rect);
                    Label(graph, common, s, p, i, bars ? new PointF(rect.Right, rect.Y + rect.Height / 2) : new PointF(rect.X + rect.Width / 2, rect.Y));
                }
            }
        }

        /// <summary>3D look of a column: its top and side faces, set back by the point depth along the area's rotation angles
        /// (deeper by the perspective when the axes are not kept at right angles).</summary>
        internal static void DrawDepth(ChartGraphics graph, ChartArea3DStyle style, RectangleF relRect, Color color)
        {
            RectangleF r = graph.GetAbsoluteRectangle(relRect);
            float depth = style.PointDepth / 8f * (style.RightAngleAxes ? 1 : 1 + style.Perspective / 100f);
            float dx = depth * (float)Math.Sin(style.YAngle * Math.PI / 180), dy = -depth * (float)Math.Sin(style.XAngle * Math.PI / 180);
            float edge = dx >= 0 ? r.Right : r.Left, face = dy <= 0 ? r.Top : r.Bottom;
            using (Brush top = new SolidBrush(Color.FromArgb(color.A, color.R * 3 / 4, color.G * 3 / 4, color.B * 3 / 4)))
            using (Brush side = new SolidBrush(Color.FromArgb(color.A, color.R / 2, color.G / 2, color.B / 2)))
            {
                graph.Graphics.FillPolygon(top, new[] { new PointF(r.Left, face), new PointF(r.Right, face), new PointF(r.Right + dx, face + dy), new PointF(r.Left + dx, face + dy) });
                graph.Graphics.FillPolygon(side, new[] { new PointF(edge, r.Top), new PointF(edge + dx, r.Top + dy), new PointF(edge + dx, r.Bottom + dy), new PointF(edge, r.Bottom) });
            }
        }

        protected virtual void DrawColumn2D(ChartGraphics graph, Axis vAxis, RectangleF rectSize, DataPoint point, Series ser)
        {
            graph.a(rectSize, point.Color, point.BackHatchStyle, point.BackImage, point.BackImageMode, point.BackImageTranspColor, point.BackImageAlign, point.BackGradientType, point.BackGradientEndColor, point.BorderColor, point.BorderWidth, point.BorderStyle, ser.ShadowColor, ser.ShadowOffset, PenAlignment.Inset, BarDrawingStyle.Default, !SwitchValueAxes);
        }
    }

    /// <summary>Lines through the points (the plain "Line", "Spline" and "FastLine" types), or without lines each point's marker, a circle
    /// when it has none ("Point", "FastPoint"); the step line draws its segments through DrawLine.</summary>
    public class SeriesRendererBase : PlainChartType
    {
        private readonly string name;
        private readonly bool lines;
        public SeriesRendererBase() : this("Line", true) { }
        internal SeriesRendererBase(string name, bool lines) { this.name = name; this.lines = lines; }
        public override string Name { get { return name; } }
        public override bool ZeroCrossing { get { return false; } }
        public override LegendImageStyle GetLegendImageStyle(Series series) { return lines ? LegendImageStyle.Line : LegendImageStyle.Marker; }
        public int LastPointIndex3D { get; set; }
        // 3D surfaces: whether the base points are loaded and which back surfaces are drawn
        public bool base3DLoaded { get; set; }
        public bool drawBackSurfaces { get; set; }
        public bool texturedBorders { get; set; }
        public int GetLast3DPointIndex(ArrayList points) { return points.Count - 1; }

        internal override void PaintSeries(ChartGraphics graph, CommonElements common, ChartArea area, List<Series> series)
        {
            foreach (Series s in series)
            {
                Axis hAxis = area.GetAxis(AxisName.X, s.XAxisType, s.XSubAxisName);
                Axis vAxis = area.GetAxis(AxisName.Y, s.YAxisType, s.YSubAxisName);
                PointF[] pts = new PointF[s.Points.Count];
                for (int i = 0; i < pts.Length; i++)
                    pts[i] = graph.GetAbsolutePoint(new PointF((float)hAxis.GetPosition(XOf(s, i)), (float)vAxis.GetPosition(GetYValue(common, area, s, s.Points[i], i, 0))));
                for (int i = 0; i < pts.Length; i++)
                {
                    DataPoint p = s.Points[i];
                    // Every line type is drawn with tension 0, so Spline comes out as straight
                    // segments, the same as Line. The library draws Spline series as curves.
                    if (lines && i > 0 && !p.Empty && !s.Points[i - 1].Empty) DrawLine(graph, common, p, s, pts, i, 0f);
                    MarkerStyle marker = lines || p.MarkerStyle != MarkerStyle.None || p.Empty ? p.MarkerStyle : MarkerStyle.Circle;
                    if (marker != MarkerStyle.None) graph.DrawMarkerAbs(pts[i], marker, p.MarkerSize, p.MarkerColor.IsEmpty ? p.Color : p.MarkerColor, p.MarkerBorderColor, p.MarkerBorderWidth, p.MarkerImage, p.MarkerImageTranspColor, 0, Color.Empty, RectangleF.Empty, false);
                    RectangleF hot = graph.GetRelativeRectangle(new RectangleF(pts[i].X - 4, pts[i].Y - 4, 8, 8));
                    HotRegion(graph, common, s, p, i, hot);
                    if (!p.Empty) Label(graph, common, s, p, i, graph.GetRelativePoint(pts[i]));
                }
            }
        }

        protected virtual void DrawLine(ChartGraphics graph, CommonElements common, DataPoint point, Series series, PointF[] points, int pointIndex, float tension)
        {
            graph.DrawLine(point.Color, Math.Max(1, point.BorderWidth), point.BorderStyle, graph.GetRelativePoint(points[pointIndex - 1]), graph.GetRelativePoint(points[pointIndex]), series.ShadowColor, series.ShadowOffset);
        }

        /// <summary>3D segments are not drawn by the stand-in; 2D lines go through DrawLine.</summary>
        protected virtual GraphicsPath Draw3DSurface(ChartArea area, ChartGraphics graph, Matrix3D matrix, LightStyle lightStyle, DataPoint3D prevDataPointEx, float positionZ, float depth, ArrayList points, int pointIndex, int pointLoopIndex, float tension, DrawingOperationType operationType, float topDarkening, float bottomDarkening, PointF thirdPointPosition, PointF fourthPointPosition, bool clippedSegment)
        {
            return new GraphicsPath();
        }
    }

    /// <summary>Stacked areas (the plain "StackedArea" type); the 100% type supplies percentages through GetYValue.</summary>
    public class ChartTypeBase2 : PlainChartType
    {
        public override string Name { get { return "StackedArea"; } }
        public override bool Stacked { get { return true; } }
        public override bool StackSign { get { return true; } }
        // per-point sums and the value being stacked: positive sum, negative sum and X
        public bool uu { get; set; }
        public double ut { get; set; }
        public double b { get; set; }
        public double c { get; set; }
        protected virtual bool AllPointsZero(int pointIndex) { return false; }

        internal override void PaintSeries(ChartGraphics graph, CommonElements common, ChartArea area, List<Series> series)
        {
            double[] baseLine = null;
            foreach (Series s in series)
            {
                Axis hAxis = area.GetAxis(AxisName.X, s.XAxisType, s.XSubAxisName);
                Axis vAxis = area.GetAxis(AxisName.Y, s.YAxisType, s.YSubAxisName);
                int n = s.Points.Count;
                if (n == 0) continue;
                if (baseLine == null || baseLine.Length < n) Array.Resize(ref baseLine, n);
                double zero = Math.Max(vAxis.ViewMin, Math.Min(0, vAxis.ViewMax));
                PointF[] poly = new PointF[n * 2];
                for (int i = 0; i < n; i++)
                {
                    double y0 = Stacked ? baseLine[i] : zero;
                    double y1 = y0 + GetYValue(common, area, s, s.Points[i], i, 0);
                    float x = (float)hAxis.GetPosition(XOf(s, i));
                    poly[i] = graph.GetAbsolutePoint(new PointF(x, (float)vAxis.GetPosition(y1)));
                    poly[2 * n - 1 - i] = graph.GetAbsolutePoint(new PointF(x, (float)vAxis.GetPosition(Stacked ? y0 : zero)));
                    if (Stacked) baseLine[i] = y1;
                }
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddPolygon(poly);
                    using (Brush brush = graph.GetGradientBrush(path.GetBounds(), s.Color, s.BackGradientEndColor, s.BackGradientType)) graph.FillPath(brush, path);
                    if (!s.BorderColor.IsEmpty) using (Pen pen = new Pen(s.BorderColor, Math.Max(1, s.BorderWidth))) graph.DrawPath(pen, path);
                }
                for (int i = 0; i < n; i++) HotRegion(graph, common, s, s.Points[i], i, graph.GetRelativeRectangle(new RectangleF(poly[i].X - 4, poly[i].Y - 4, 8, 8)));
            }
        }
    }

    /// <summary>Circular (radar) types: the polygon of the point positions.</summary>
    internal class ChartTypeBase : PlainChartType
    {
        public override string Name { get { return "Radar"; } }
        public override bool CircularChartArea { get { return true; } }
        public CommonElements Common { get; set; }
        public ChartArea Area { get; set; }
        public bool RequireClosedFigure() { return true; }

        public override void Paint(ChartGraphics graph, CommonElements common, ChartArea area, Series seriesToDraw)
        {
            Common = common;
            Area = area;
            ProcessChartType(false, graph, common, area, seriesToDraw);
        }

        protected virtual void ProcessChartType(bool selection, ChartGraphics graph, CommonElements common, ChartArea area, Series seriesToDraw)
        {
            foreach (Series s in OwnSeries(area))
            {
                PointF[] pts = GetPointsPosition(graph, area, s);
                if (pts.Length < 2) continue;
                // Only the outline of the polygon is drawn, so GetDrawingStyle has no effect here.
                // With the default Area style, the library's radar fills the polygon.
                using (Pen pen = new Pen(s.Color, Math.Max(1, s.BorderWidth))) graph.Graphics.DrawPolygon(pen, pts);
            }
        }

        /// <summary>Pixel positions of the points on their spokes, scaled to the largest value of the area.</summary>
        protected virtual PointF[] GetPointsPosition(ChartGraphics graph, ChartArea area, Series series)
        {
            PointF center = graph.GetAbsolutePoint(area._relativePosition);
            PointF[] pts = new PointF[series.Points.Count];
            for (int i = 0; i < pts.Length; i++)
            {
                float radius = center.Y - graph.GetAbsolutePoint(new PointF(0, (float)area.AxisY.GetPosition(GetYValue(Common, area, series, series.Points[i], i, 0)))).Y;
                double angle = 2 * Math.PI * i / Math.Max(1, pts.Length) - Math.PI / 2;
                pts[i] = new PointF((float)(center.X + radius * Math.Cos(angle)), (float)(center.Y + radius * Math.Sin(angle)));
            }
            return pts;
        }

        public SizeF GetMarkerSize(ChartGraphics graph, CommonElements common, ChartArea area, DataPoint point, int markerSize, string markerImage)
        {
            if (!string.IsNullOrEmpty(markerImage))
            {
                Image img = common.a().a(markerImage);
                if (img != null) return new SizeF(img.Width, img.Height);
            }
            return new SizeF(markerSize, markerSize);
        }

        /// <summary>Value label of the point at a pixel position.</summary>
        public void DrawLabel(ChartArea area, ChartGraphics graph, CommonElements common, PointF position, int markerSize, DataPoint point, Series series, int pointIndex)
        {
            Label(graph, common, series, point, pointIndex, graph.GetRelativePoint(new PointF(position.X, position.Y - markerSize / 2f)));
        }

        /// <summary>
        /// This stub gives Area for every point without reading the RadarDrawingStyle custom
        /// attribute. The library reads that attribute per series and per point to choose between
        /// area, line and marker drawing.
        /// </summary>
        protected virtual RadarDrawingStyle GetDrawingStyle(Series ser, DataPoint point) { return RadarDrawingStyle.Area; }
    }

    /// <summary>Stock: a high-low line with open/close marks (Y values: high, low, open, close).</summary>
    internal class StockChartType : PlainChartType
    {
        private readonly StockOpenCloseMarkStyle markStyle;
        public StockChartType() : this(StockOpenCloseMarkStyle.Line) { }
        internal StockChartType(StockOpenCloseMarkStyle style) { markStyle = style; chx = style == StockOpenCloseMarkStyle.CandleStick; }
        // drawn as candles
        public bool chx { get; set; }
        public override string Name { get { return "Stock"; } }
        public override int YValuesPerPoint { get { return 4; } }
        public override bool ExtraYValuesConnectedToYAxis { get { return true; } }

        internal override void PaintSeries(ChartGraphics graph, CommonElements common, ChartArea area, List<Series> series)
        {
            foreach (Series s in series)
            {
                Axis hAxis = area.GetAxis(AxisName.X, s.XAxisType, s.XSubAxisName);
                Axis vAxis = area.GetAxis(AxisName.Y, s.YAxisType, s.YSubAxisName);
                for (int i = 0; i < s.Points.Count; i++)
                {
                    DataPoint p = s.Points[i];
                    if (p.Empty || p.YValues.Length < 4) continue;
                    float x = (float)hAxis.GetPosition(XOf(s, i));
                    float w = (float)Math.Abs(hAxis.GetPosition(XOf(s, i) + 0.3) - x);
                    graph.DrawLine(p.Color, Math.Max(1, p.BorderWidth), ChartDashStyle.Solid, new PointF(x, (float)vAxis.GetPosition(p.YValues[0])), new PointF(x, (float)vAxis.GetPosition(p.YValues[1])), Color.Empty, 0);
                    float open = (float)vAxis.GetPosition(p.YValues[2]), close = (float)vAxis.GetPosition(p.YValues[3]);
                    // Here only the constructor decides between candles and open/close ticks, and
                    // the registered Stock type uses Line marks. This stub ignores the
                    // OpenCloseStyle and ShowOpenClose custom attributes, which the library's
                    // stock type reads to pick the mark style and which marks to show.
                    if (chx)
                    {
                        Color fill = p.YValues[3] >= p.YValues[2] ? Color.White : p.Color;
                        RectangleF body = RectangleF.FromLTRB(x - w, Math.Min(open, close), x + w, Math.Max(open, close));
                        graph.FillRectangle(body, fill, ChartHatchStyle.None, "", ChartImageWrapMode.Tile, Color.Empty, ChartImageAlign.Center, GradientType.None, Color.Empty, p.Color, 1, ChartDashStyle.Solid, PenAlignment.Inset);
                    }
                    else
                    {
                        graph.DrawLine(p.Color, 1, ChartDashStyle.Solid, new PointF(x - w, open), new PointF(x, open), Color.Empty, 0);
                        graph.DrawLine(p.Color, 1, ChartDashStyle.Solid, new PointF(x, close), new PointF(x + w, close), Color.Empty, 0);
                    }
                    HotRegion(graph, common, s, p, i, RectangleF.FromLTRB(x - w, Math.Min(open, close), x + w, Math.Max(open, close)));
                }
            }
        }
    }

    /// <summary>Options of a 3D point selection (the stand-in draws flat and keeps the area only).</summary>
    public class bk
    {
        internal ChartArea area;
        public bk() { }
        internal bk(ChartArea area, bool selection, COPCoordinates coordinates) { this.area = area; }
    }
}
