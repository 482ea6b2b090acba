// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo):
// the chart picture and its painter. Paint lays out titles, legend and areas, computes the axis
// scales from the data, draws grids, axes, custom label rows and the series (through the chart
// type registry), and collects map areas for the points and labels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using ChartCommands;
using Dundas.Charting.WebControl.ChartTypes;
using Dundas.Charting.WebControl.Utilities;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>Shared state of one chart: the control, its areas, the graphics and the hot regions.</summary>
    public class CommonElements
    {
        internal DataManager dataManager;

        public CommonElements() { dataManager = new DataManager(this); }

        public Chart Chart { get; set; }
        public Chart GetChart() { return Chart; }
        public ChartAreaCollection ChartAreas { get; set; }
        public IServiceContainer container { get; set; }
        public IServiceContainer cps { get { return container; } set { container = value; } }
        public ChartGraphics graph { get; set; }
        public ChartGraphics cpr { get { return graph; } set { graph = value; } }
        // area being drawn
        public ChartArea cpp { get; set; }
        public bool ProcessModePaint { get; set; } = true;
        public bool ProcessModeRegions { get; set; } = true;
        public HotRegionsList HotRegionsList { get; set; } = new HotRegionsList();
        public DataManager DataManager { get { return dataManager; } set { dataManager = value; } }
        public FormulaData DataManipulator { get; set; }

        /// <summary>The data manager (series, point counts, images, paint events).</summary>
        public DataManager a() { return dataManager; }
        /// <summary>The chart picture being drawn.</summary>
        public ChartPicture b() { return Chart == null ? null : Chart.atv; }

        /// <summary>Invariant-culture number parse ("1.5" is 1.5 everywhere).</summary>
        public static double a(string text)
        {
            return double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public IChartType GetChartType(string name) { return ChartTypeRegistry.Of(this).GetChartType(name); }
        public IChartType GetChartType(SeriesChartType type) { return GetChartType(Series.GetChartType(type)); }
        public ImageLoader GetImageLoader() { return new ImageLoader(this); }
        /// <summary>Selection marks are not drawn by the stand-in (no designer).</summary>
        public void DrawSelection(Graphics graphics) { }
    }

    /// <summary>Series access for the chart types: the series list, point counts, images and per-series paint events.</summary>
    public class DataManager
    {
        private readonly CommonElements common;
        internal DataManager(CommonElements common) { this.common = common; }

        public SeriesCollection Series { get { return common.Chart.Series; } set { } }
        public SeriesCollection a() { return common.Chart.Series; }

        /// <summary>Largest point count of the named series.</summary>
        public int a(string[] names)
        {
            int n = 0;
            foreach (string name in names)
            {
                int i = common.Chart.Series.GetIndex(name);
                if (i >= 0) n = Math.Max(n, common.Chart.Series[i].Points.Count);
            }
            return n;
        }

        /// <summary>Image by name from the chart images, or from a file.</summary>
        public Image a(string imageName)
        {
            int i = common.Chart.Images.GetIndex(imageName);
            if (i >= 0) return common.Chart.Images[imageName].Image;
            return File.Exists(imageName) ? Image.FromFile(imageName) : null;
        }

        public IChartType GetChartType(string name) { return common.GetChartType(name); }

        /// <summary>Raised before a series is drawn.</summary>
        public void a(Series series, ChartPaintEventArgs e) { common.Chart.OnSeriesPaint(series, e, false); }
        /// <summary>Raised after a series is drawn.</summary>
        public void b(Series series, ChartPaintEventArgs e) { common.Chart.OnSeriesPaint(series, e, true); }
        public void FireMarker(Series series, ChartPaintEventArgs e) { a(series, e); }
        public void FirePostPaint(Series series, ChartPaintEventArgs e) { b(series, e); }
    }

    /// <summary>The picture of a chart: size, appearance and the painter.</summary>
    public class ChartPicture
    {
        internal CommonElements commonElements;
        private PaintEventHandler prePaint, postPaint;

        public ChartPicture() : this(null) { }
        public ChartPicture(IServiceContainer container)
        {
            commonElements = container == null ? new CommonElements() : (CommonElements)container.GetService(typeof(CommonElements)) ?? new CommonElements();
            commonElements.container = container;
            og = new ChartGraphics(commonElements);
            commonElements.graph = og;
        }

        private static FontFamily defaultFamily;
        public static Font DefaultFont { get; set; } = new Font(GetDefaultFontFamily(), 8f);
        /// <summary>Microsoft Sans Serif where it is installed, else the generic sans serif family.</summary>
        public static FontFamily GetDefaultFontFamily()
        {
            if (defaultFamily == null)
            {
                try { defaultFamily = new FontFamily("Microsoft Sans Serif"); }
                catch (ArgumentException) { defaultFamily = FontFamily.GenericSansSerif; }
            }
            return defaultFamily;
        }
        public static string cwp() { return GetDefaultFontFamily().Name; }
        public static bool IsDataSourceCompatible(IComponent component) { return ChartImage.IsDataSource(component) || component is System.Data.IDataReader; }

        public CommonElements op { get { return commonElements; } set { commonElements = value; } }
        public CommonElements Common { get { return commonElements; } set { commonElements = value; } }
        public ChartGraphics og { get; set; }
        public int Width { get; set; } = 300;
        public int Height { get; set; } = 300;
        public AntiAliasing AntiAliasing { get; set; } = AntiAliasing.All;
        public bool SoftShadows { get; set; } = true;
        public BorderSkinAttributes BorderSkinAttributes { get; set; } = new BorderSkinAttributes();
        public ChartAreaCollection ChartAreas { get { return commonElements.ChartAreas; } set { commonElements.ChartAreas = value; } }
        public LegendCollection Legends { get { return commonElements.Chart == null ? null : commonElements.Chart.Legends; } set { } }
        public bool IsCallback { get; set; }
        // set while the picture is drawn
        public bool h { get; set; }
        public ChartUI ChartUI { get { return commonElements.Chart == null ? null : commonElements.Chart.UI; } set { } }
        public ChartUI _properties { get { return ChartUI; } set { } }
        public ChartUI ChartPictureObject { get { return ChartUI; } set { } }

        /// <summary>Subscribes/unsubscribes pre-paint (a) and post-paint (c) handlers.</summary>
        public void a(PaintEventHandler handler) { prePaint += handler; }
        public void c(PaintEventHandler handler) { postPaint += handler; }
        /// <summary>True while a paint is running.</summary>
        public bool a() { return h; }
        public TextRenderingHint cwo() { return AntiAliasing == AntiAliasing.All || AntiAliasing == AntiAliasing.Text ? TextRenderingHint.AntiAlias : TextRenderingHint.SingleBitPerPixelGridFit; }
        /// <summary>Title shown when the chart has no data (the first invisible title).</summary>
        public Title cwr(bool visibleOnly)
        {
            foreach (Title t in commonElements.Chart.Titles) if (!visibleOnly || t.Visible) return t;
            return null;
        }

        /// <summary>Sets the picture size in pixels.</summary>
        public void a(int width, int height) { Width = width; Height = height; }
        /// <summary>Picture size in pixels.</summary>
        public Size djd() { return new Size(Width, Height); }
        /// <summary>Lines the plot position of the areas aligned with the area up (vertical) or side by side (horizontal).</summary>
        public void a(ChartArea master, AreaAlignOrientation orientation)
        {
            foreach (ChartArea other in ChartAreas)
            {
                if (other == master || other.AlignWithChartArea != master.Name) continue;
                RectangleF m = master.PlotArea, o = other.PlotArea;
                if (orientation == AreaAlignOrientation.Vertical) other.PlotArea = new RectangleF(m.X, o.Y, m.Width, o.Height);
                else other.PlotArea = new RectangleF(o.X, m.Y, o.Width, m.Height);
            }
        }
        public void Resize(ChartGraphics graph) { Resize(graph, false); }
        public void Resize(ChartGraphics graph, bool second) { graph.width = Width; graph.height = Height; }

        public void Paint(Graphics graphics, bool paintTopLevelElementOnly)
        {
            Paint(graphics, paintTopLevelElementOnly, RenderingType.Gdi, null, null, null, false, false);
        }

        public void Paint(Graphics graphics, bool paintTopLevelElementOnly, RenderingType renderingType, XmlTextWriter svgTextWriter, Stream flashStream, string documentTitle, bool resizable, bool preserveAspectRatio)
        {
            // SVG output throws NotSupportedException in this stub, and a Flash stream is ignored
            // so the picture is drawn to the Graphics as GDI instead, whereas the real chart
            // picture writes SVG to the given XmlTextWriter and Flash to the given stream.
            if (renderingType == RenderingType.Svg) throw new NotSupportedException("SVG rendering is not supported.");
            h = true;
            try
            {
                og.Graphics = graphics;
                Resize(og);
                og.a(AntiAliasing);
                commonElements.HotRegionsList.Clear();
                commonElements.Chart.MapAreas.RemoveNonCustom();
                // chart types that draw from prepared data (point and figure) prepare it now and revert it after the paint
                List<Series> prepared = commonElements.Chart.Series.Cast<Series>().ToList();
                foreach (Series s in prepared) RenkoChartType.CustomizeSeries(s, commonElements.container);
                ChartPaintEventArgs args = new ChartPaintEventArgs(og, commonElements, new RectangleF(0, 0, 100, 100));
                if (prePaint != null) prePaint(this, args);
                commonElements.Chart.OnPicturePaint(args, false);
                ChartPainter.Paint(this, og);
                if (postPaint != null) postPaint(this, args);
                commonElements.Chart.OnPicturePaint(args, true);
            }
            finally
            {
                foreach (Series s in commonElements.Chart.Series.Cast<Series>().ToList()) RenkoChartType.RevertSeries(s, commonElements.container);
                h = false;
            }
        }

        /// <summary>Draws one area alone on the given background (zoomed area image).</summary>
        public void PaintAreaOnly(Graphics graphics, string areaName, bool withAxes, Color backColor)
        {
            og.Graphics = graphics;
            Resize(og);
            graphics.Clear(backColor);
            int i = ChartAreas.GetIndex(areaName);
            if (i >= 0) ChartPainter.PaintArea(this, og, ChartAreas[i]);
        }
    }

    /// <summary>The plain painter behind ChartPicture.Paint.</summary>
    internal static class ChartPainter
    {
        private const float Gap = 1.5f;

        internal static void Paint(ChartPicture picture, ChartGraphics g)
        {
            Chart chart = picture.Common.Chart;
            Graphics gr = g.Graphics;
            gr.Clear(Color.White);
            RectangleF free = new RectangleF(1, 1, 98, 98);
            RectangleF whole = new RectangleF(0, 0, 100, 100);
            Color back = chart.BackColor.IsEmpty ? Color.White : chart.BackColor;
            IBorderSkin skin = chart.BorderSkin.SkinStyle == BorderSkinStyle.None ? null : new ImageLoader(picture.Common).GetSkin(chart.BorderSkin.SkinStyle.ToString());
            if (skin != null)
            {
                // page colour around a framed chart
                skin.DrawBorder(g, chart.BorderSkin, whole, back, chart.BackHatchStyle, chart.BackImage, ChartImageWrapMode.Tile, Color.Empty, ChartImageAlign.Center, chart.BackGradientType, chart.BackGradientEndColor, chart.BorderLineColor, chart.BorderLineWidth, chart.BorderLineStyle);
                skin.AdjustAreasPosition(g, ref free);
            }
            else g.FillRectangle(whole, back, chart.BackHatchStyle, chart.BackImage, ChartImageWrapMode.Tile, Color.Empty, ChartImageAlign.Center, chart.BackGradientType, chart.BackGradientEndColor,
                chart.BorderLineStyle == ChartDashStyle.NotSet ? Color.Empty : chart.BorderLineColor, chart.BorderLineWidth, chart.BorderLineStyle, PenAlignment.Inset);

            PrepareColors(chart);

            // titles docked to the picture
            foreach (Title t in chart.Titles)
            {
                if (!t.Visible || string.IsNullOrEmpty(t.Text) || !string.IsNullOrEmpty(t.DockToChartArea) && chart.ChartAreas.GetIndex(t.DockToChartArea) >= 0) continue;
                free = DrawDockedTitle(g, t, free);
            }

            // legend at the right
            Legend legend = chart.Legends.Count > 0 ? chart.Legends[0] : null;
            List<LegendItem> items = legend != null && legend.Enabled ? LegendItems(chart, legend) : new List<LegendItem>();
            if (items.Count > 0) free = DrawLegend(g, legend, items, free);

            // areas: one under the other or in a grid when several
            List<ChartArea> areas = new List<ChartArea>();
            foreach (ChartArea a in chart.ChartAreas) if (a.Visible) areas.Add(a);
            int cols = (int)Math.Ceiling(Math.Sqrt(areas.Count));
            int rows = cols == 0 ? 0 : (int)Math.Ceiling(areas.Count / (double)cols);
            for (int i = 0; i < areas.Count; i++)
            {
                ChartArea area = areas[i];
                if (area.Position.Auto)
                {
                    float w = free.Width / cols, h = free.Height / rows;
                    area.Position.SetAuto(new RectangleF(free.X + (i % cols) * w, free.Y + (i / cols) * h, w, h));
                }
                PaintArea(picture, g, area);
            }

            // image annotations anchored to points
            foreach (Annotation ann in chart.Annotations) ann.Paint(g, chart);
        }

        /// <summary>Series without a colour take the chart palette; pie-like types colour each point.</summary>
        internal static void PrepareColors(Chart chart)
        {
            Color[] colors = chart.PaletteCustomColors.Length > 0 ? chart.PaletteCustomColors : ChartPaletteColors.GetPaletteColors(chart.Palette);
            for (int i = 0; i < chart.Series.Count; i++)
            {
                Series s = chart.Series[i];
                s.chart = chart;
                s.a((ISite)null);
                if (s.Color.IsEmpty || ((DataPointAttributes)s).b)
                {
                    s.Color = colors[i % colors.Length];
                    ((DataPointAttributes)s).b = true;
                }
                IChartType type = chart.CommonElements.GetChartType(s.ChartType);
                if (s.Palette != ChartColorPalette.None || type.ApplyPaletteColorsToPoints) s.a(null, true);
            }
        }

        /// <summary>Legend text of a point: its legend text, axis label, the category label over it, or its number.</summary>
        private static string PointText(Chart chart, Series s, int index)
        {
            DataPoint p = s.Points[index];
            if (p.LegendText.Length > 0) return p.LegendText;
            if (p.AxisLabel.Length > 0) return p.AxisLabel;
            double x = ChartElementExtensions.IsIndexed(s) ? index + 1 : p.XValue;
            foreach (ChartArea area in chart.ChartAreas)
                foreach (CustomLabel l in area.AxisX.CustomLabels)
                    if (l.RowIndex == 0 && l.From <= x && x <= l.To) return l.Text;
            return "Point " + (index + 1);
        }

        internal static RectangleF DrawDockedTitle(ChartGraphics g, Title t, RectangleF free)
        {
            SizeF size = g.GetRelativeSize(g.Graphics.MeasureString(t.Text, t.Font, (int)g.GetAbsoluteSize(free.Size).Width));
            RectangleF r;
            switch (t.Docking)
            {
                case Docking.Bottom: r = new RectangleF(free.X, free.Bottom - size.Height, free.Width, size.Height); free.Height -= size.Height + Gap; break;
                case Docking.Left: r = new RectangleF(free.X, free.Y, size.Width, free.Height); free.X += size.Width + Gap; free.Width -= size.Width + Gap; break;
                case Docking.Right: r = new RectangleF(free.Right - size.Width, free.Y, size.Width, free.Height); free.Width -= size.Width + Gap; break;
                default: r = new RectangleF(free.X, free.Y, free.Width, size.Height); free.Y += size.Height + Gap; free.Height -= size.Height + Gap; break;
            }
            t.Position.SetAuto(r);
            // the alignment's column places the title along its side: left (or top) to right (or bottom)
            StringAlignment along = ((int)t.Alignment & 0x111) != 0 ? StringAlignment.Near : ((int)t.Alignment & 0x444) != 0 ? StringAlignment.Far : StringAlignment.Center;
            bool vertical = t.Docking == Docking.Left || t.Docking == Docking.Right;
            using (Brush b = new SolidBrush(t.Color))
            using (StringFormat f = new StringFormat { Alignment = vertical ? StringAlignment.Center : along, LineAlignment = vertical ? along : StringAlignment.Center })
                g.Graphics.DrawString(t.Text, t.Font, b, g.GetAbsoluteRectangle(r), f);
            return free;
        }

        /// <summary>Legend entries: custom items, then one per series (or per point for pie-like types).</summary>
        internal static List<LegendItem> LegendItems(Chart chart, Legend legend)
        {
            List<LegendItem> items = new List<LegendItem>();
            foreach (LegendItem item in legend.CustomItems) items.Add(item);
            foreach (Series s in chart.Series)
            {
                if (!s.Enabled || !s.ShowInLegend) continue;
                IChartType type = chart.CommonElements.GetChartType(s.ChartType);
                if (type != null && type.DataPointsInLegend)
                {
                    for (int i = 0; i < s.Points.Count; i++)
                        items.Add(new LegendItem(PointText(chart, s, i), s.Points[i].Color, "") { SeriesName = s.Name });
                }
                else items.Add(new LegendItem(s.LegendText.Length > 0 ? s.LegendText : s.Name, s.Color, "") { SeriesName = s.Name });
            }
            return items;
        }

        private static RectangleF DrawLegend(ChartGraphics g, Legend legend, List<LegendItem> items, RectangleF free)
        {
            Graphics gr = g.Graphics;
            Font font = legend.Font;
            float lineH = gr.MeasureString("Ag", font).Height;
            float maxW = 0;
            foreach (LegendItem item in items) maxW = Math.Max(maxW, gr.MeasureString(item.Name, font).Width);
            SizeF abs = new SizeF(Math.Min(maxW + lineH + 12, g.GetAbsoluteSize(free.Size).Width / 3), items.Count * lineH + 6);
            SizeF rel = g.GetRelativeSize(abs);
            bool horizontal = legend.Docking == LegendDocking.Top || legend.Docking == LegendDocking.Bottom;
            if (horizontal)
            {
                // one row of items across the picture
                float rowW = 0;
                foreach (LegendItem item in items) rowW += gr.MeasureString(item.Name, font).Width + lineH + 10;
                abs = new SizeF(Math.Min(rowW + 6, g.GetAbsoluteSize(free.Size).Width), lineH + 6);
                rel = g.GetRelativeSize(abs);
            }
            RectangleF r;
            float along = (int)legend.Alignment / 2f; // Near, Center or Far along its side
            switch (legend.Docking)
            {
                case LegendDocking.Left: r = new RectangleF(free.X, free.Y + (free.Height - rel.Height) * along, rel.Width, Math.Min(rel.Height, free.Height)); break;
                case LegendDocking.Top: r = new RectangleF(free.X + (free.Width - rel.Width) * along, free.Y, rel.Width, rel.Height); break;
                case LegendDocking.Bottom: r = new RectangleF(free.X + (free.Width - rel.Width) * along, free.Bottom - rel.Height, rel.Width, rel.Height); break;
                default: r = new RectangleF(free.Right - rel.Width, free.Y + (free.Height - rel.Height) * along, rel.Width, Math.Min(rel.Height, free.Height)); break;
            }
            if (!legend.Position.Auto) r = legend.Position.ToRectangleF();
            if (legend.Position.Auto) legend.Position.SetAuto(r);
            RectangleF ar = g.GetAbsoluteRectangle(r);
            using (Brush back = new SolidBrush(legend.BackColor.IsEmpty ? Color.White : legend.BackColor)) gr.FillRectangle(back, ar);
            if (!legend.BorderColor.IsEmpty) using (Pen p = new Pen(legend.BorderColor)) gr.DrawRectangle(p, ar.X, ar.Y, ar.Width, ar.Height);
            float x = ar.X + 4, y = ar.Y + 3;
            // a name longer than the legend is cut at its edge rather than wrapped out of its line
            using (Brush text = new SolidBrush(legend.FontColor))
            using (StringFormat cut = new StringFormat { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
            {
                foreach (LegendItem item in items)
                {
                    RectangleF marker = new RectangleF(x, y + lineH * 0.2f, lineH * 0.6f, lineH * 0.6f);
                    using (Brush mb = new SolidBrush(item.Color)) gr.FillRectangle(mb, marker);
                    gr.DrawRectangle(Pens.Gray, marker.X, marker.Y, marker.Width, marker.Height);
                    float textW = horizontal ? gr.MeasureString(item.Name, font).Width + 2 : ar.Right - marker.Right - 6;
                    gr.DrawString(item.Name, font, text, new RectangleF(marker.Right + 4, y, textW, lineH), cut);
                    if (horizontal) x = marker.Right + 4 + textW + 6; else y += lineH;
                }
            }
            if (legend.Position.Auto)
            {
                switch (legend.Docking)
                {
                    case LegendDocking.Left: free.X += rel.Width + Gap; free.Width -= rel.Width + Gap; break;
                    case LegendDocking.Top: free.Y += rel.Height + Gap; free.Height -= rel.Height + Gap; break;
                    case LegendDocking.Bottom: free.Height -= rel.Height + Gap; break;
                    default: free.Width -= rel.Width + Gap; break;
                }
            }
            return free;
        }

        /// <summary>Scales of the area's axes from its series: X from the point count (indexed) or X values, Y from the (stacked) values.</summary>
        internal static void ComputeScales(ChartArea area)
        {
            double xMin = double.MaxValue, xMax = double.MinValue, yMin = 0, yMax = double.MinValue;
            int maxCount = 0;
            bool indexed = false, any = false, switchAxes = false, hundred = false;
            // stacked sums by chart type, stack group and point index
            Dictionary<string, double> stackPos = new Dictionary<string, double>(), stackNeg = new Dictionary<string, double>();
            foreach (Series s in area.AreaSeries())
            {
                IChartType type = area.Common.GetChartType(s.ChartType);
                if (type == null || !type.RequireAxes) continue;
                any = true;
                switchAxes |= type.SwitchValueAxes;
                hundred |= type.HundredPercent;
                indexed |= ChartElementExtensions.IsIndexed(s);
                maxCount = Math.Max(maxCount, s.Points.Count);
                string key = type.Name + "|" + ColumnChartTypeKey(s);
                for (int i = 0; i < s.Points.Count; i++)
                {
                    DataPoint p = s.Points[i];
                    xMin = Math.Min(xMin, p.XValue); xMax = Math.Max(xMax, p.XValue);
                    if (p.Empty) continue;
                    foreach (double y in p.YValues)
                    {
                        if (type.Stacked)
                        {
                            Dictionary<string, double> d = y >= 0 ? stackPos : stackNeg;
                            string at = key + "|" + i;
                            double sum;
                            d.TryGetValue(at, out sum);
                            d[at] = sum + y;
                        }
                        else { yMin = Math.Min(yMin, y); yMax = Math.Max(yMax, y); }
                        if (type.Stacked) break;
                    }
                }
            }
            foreach (double v in stackPos.Values) yMax = Math.Max(yMax, v);
            foreach (double v in stackNeg.Values) yMin = Math.Min(yMin, v);
            if (!any) { yMax = 1; maxCount = 0; }
            if (hundred) { yMax = 100; yMin = Math.Min(0, yMin) < 0 ? -100 : 0; }
            if (yMax == double.MinValue || yMax <= yMin) yMax = yMin + 1;

            Axis xAxis = area.AxisX, yAxis = area.AxisY;
            xAxis.vertical = switchAxes; yAxis.vertical = !switchAxes;
            area.AxisX2.vertical = switchAxes; area.AxisY2.vertical = !switchAxes;
            ((ChartAreaAxes)area).g = switchAxes;
            if (indexed || maxCount == 0) xAxis.SetComputed(0, maxCount + 1);
            else xAxis.SetComputed(xMin - 0.5, xMax + 0.5);
            double interval = Axis.NiceInterval(yMax - yMin, yAxis.IntervalAutoMode == IntervalAutoMode.VariableCount ? 6 : 5);
            double lo = Math.Floor(yMin / interval) * interval, hi = Math.Ceiling(yMax / interval) * interval;
            if (hi <= lo) hi = lo + interval;
            // the tallest value keeps a step of room above it (for its label), except on 100% scales
            if (!hundred && yAxis.Margin && yMax > 0 && hi - yMax < interval * 0.05) hi += interval;
            yAxis.SetComputed(lo, hi);
            yAxis.to = interval;
            xAxis.to = 1;
            area.AxisX2.SetComputed(xAxis.Min, xAxis.Max);
            area.AxisY2.SetComputed(lo, hi);
            area.AxisY2.to = interval;
        }

        private static string ColumnChartTypeKey(Series s) { return s["StackedGroupName"] ?? ""; }

        internal static void PaintArea(ChartPicture picture, ChartGraphics g, ChartArea area)
        {
            Chart chart = picture.Common.Chart;
            Graphics gr = g.Graphics;
            picture.Common.cpp = area;
            RectangleF pos = area.Position.ToRectangleF();

            // titles docked to this area (outside it)
            foreach (Title t in chart.Titles)
                if (t.Visible && !string.IsNullOrEmpty(t.Text) && t.DockToChartArea == area.Name && !t.DockInsideChartArea) pos = DrawDockedTitle(g, t, pos);

            ComputeScales(area);
            bool circular = false, anyAxes = false;
            foreach (Series s in area.AreaSeries())
            {
                IChartType type = chart.CommonElements.GetChartType(s.ChartType);
                if (type == null) continue;
                if (type.CircularChartArea || !type.RequireAxes) circular = true; else anyAxes = true;
                if (type.CircularChartArea) area.AxisX.SetComputed(0, s.Points.Count);
            }

            Axis cat = area.AxisX, val = area.AxisY;
            Font labelFont = cat.LabelStyle.Font;
            float lineH = gr.MeasureString("Ag", labelFont).Height;
            int rows = 1;
            foreach (CustomLabel l in cat.CustomLabels) rows = Math.Max(rows, l.RowIndex + 1);
            float valueLabelW = 0;
            List<double> ticks = Ticks(val);
            foreach (double v in ticks) valueLabelW = Math.Max(valueLabelW, gr.MeasureString(FormatValue(val, v), val.LabelStyle.Font).Width);

            RectangleF plot = pos;
            if (anyAxes && !circular)
            {
                // axis titles take a band at the outer side of their labels
                pos = AxisTitles(g, area, pos);
                SizeF catSize = g.GetRelativeSize(new SizeF(0, rows * (lineH + 4) + 4));
                SizeF valSize = g.GetRelativeSize(new SizeF(valueLabelW + 8, 0));
                if (((ChartAreaAxes)area).g)
                {
                    // bar charts: categories at the left, values at the bottom
                    float catW = 0;
                    foreach (CustomLabel l in cat.CustomLabels) catW = Math.Max(catW, gr.MeasureString(l.Text, labelFont).Width);
                    SizeF catRel = g.GetRelativeSize(new SizeF(Math.Min(catW + 8, g.GetAbsoluteSize(pos.Size).Width / 3) * rows, lineH + 6));
                    plot = new RectangleF(pos.X + catRel.Width, pos.Y + 1, pos.Width - catRel.Width - 2, pos.Height - catRel.Height - 1);
                }
                else plot = new RectangleF(pos.X + valSize.Width, pos.Y + 2, pos.Width - valSize.Width - 2, pos.Height - catSize.Height - 2);
            }
            else if (circular)
            {
                float side = Math.Min(g.GetAbsoluteSize(pos.Size).Width, g.GetAbsoluteSize(pos.Size).Height) * 0.9f;
                SizeF rel = g.GetRelativeSize(new SizeF(side, side));
                plot = new RectangleF(pos.X + (pos.Width - rel.Width) / 2, pos.Y + (pos.Height - rel.Height) / 2, rel.Width, rel.Height);
            }
            if (!area.InnerPlotPosition.Auto) plot = area.InnerPlotPosition.ToRectangleF();
            area.PlotArea = plot;
            area._relativePosition = new PointF(plot.X + plot.Width / 2, plot.Y + plot.Height / 2);
            area.AxisPlot = circular && !anyAxes ? new RectangleF(plot.X, plot.Y, plot.Width, plot.Height / 2) : plot;
            RectangleF absPlot = g.GetAbsoluteRectangle(plot);

            if (!circular)
            {
                g.FillRectangle(plot, area.BackColor, area.BackHatchStyle, "", ChartImageWrapMode.Tile, Color.Empty, ChartImageAlign.Center, area.BackGradientType, area.BackGradientEndColor, Color.Empty, 0, ChartDashStyle.NotSet, PenAlignment.Inset);
                if (anyAxes) DrawAxes(g, area, ticks, absPlot, rows, lineH, chart);
            }

            // titles docked inside the area (e.g. the no-data title)
            foreach (Title t in chart.Titles)
                if (t.Visible && !string.IsNullOrEmpty(t.Text) && t.DockToChartArea == area.Name && t.DockInsideChartArea) DrawDockedTitle(g, t, plot);

            // series: each chart type once per area, in series order, given its first series (3D types draw the series drawn with it)
            List<string> drawn = new List<string>();
            foreach (Series s in new List<Series>(area.AreaSeries()))
            {
                string typeName = s.ChartType.ToLowerInvariant();
                IChartType type = chart.CommonElements.GetChartType(s.ChartType);
                if (type == null) continue;
                if (drawn.Contains(typeName)) continue;
                drawn.Add(typeName);
                g.dje();
                try { type.Paint(g, picture.Common, area, s); }
                finally { g.b(); }
            }
            if (!circular && anyAxes && area.BorderStyle != ChartDashStyle.NotSet)
                using (Pen pen = new Pen(area.BorderColor, area.BorderWidth)) gr.DrawRectangle(pen, absPlot.X, absPlot.Y, absPlot.Width, absPlot.Height);
        }

        /// <summary>Draws the category and value axis titles at the outer edges and returns the space left.</summary>
        private static RectangleF AxisTitles(ChartGraphics g, ChartArea area, RectangleF pos)
        {
            bool bars = ((ChartAreaAxes)area).g;
            Axis horizontal = bars ? area.AxisY : area.AxisX, vertical = bars ? area.AxisX : area.AxisY;
            using (StringFormat f = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                if (!string.IsNullOrEmpty(horizontal.Title))
                {
                    SizeF size = g.GetRelativeSize(g.Graphics.MeasureString(horizontal.Title, horizontal.TitleFont));
                    RectangleF r = new RectangleF(pos.X, pos.Bottom - size.Height, pos.Width, size.Height);
                    using (Brush b = new SolidBrush(horizontal.TitleColor)) g.Graphics.DrawString(horizontal.Title, horizontal.TitleFont, b, g.GetAbsoluteRectangle(r), f);
                    pos.Height -= size.Height;
                }
                if (!string.IsNullOrEmpty(vertical.Title))
                {
                    SizeF text = g.Graphics.MeasureString(vertical.Title, vertical.TitleFont);
                    SizeF size = g.GetRelativeSize(new SizeF(text.Height, text.Width));
                    RectangleF a = g.GetAbsoluteRectangle(new RectangleF(pos.X, pos.Y, size.Width, pos.Height));
                    GraphicsState st = g.Graphics.Save();
                    g.Graphics.TranslateTransform(a.X + a.Width / 2, a.Y + a.Height / 2);
                    g.Graphics.RotateTransform(-90);
                    using (Brush b = new SolidBrush(vertical.TitleColor)) g.Graphics.DrawString(vertical.Title, vertical.TitleFont, b, PointF.Empty, f);
                    g.Graphics.Restore(st);
                    pos.X += size.Width; pos.Width -= size.Width;
                }
            }
            return pos;
        }

        /// <summary>The label font made smaller (down to the axis minimum size) until every first-row label fits its span.</summary>
        private static Font FitLabelFont(ChartGraphics g, Axis axis, List<CustomLabel> labels, bool bars)
        {
            Font font = axis.LabelStyle.Font;
            if ((axis.LabelsAutoFitStyle & LabelsAutoFitStyle.DecreaseFont) == 0 || bars) return font;
            float size = font.Size;
            while (size > axis.LabelsAutoFitMinFontSize)
            {
                bool fits = true;
                using (Font f = new Font(font.FontFamily, size, font.Style))
                {
                    foreach (CustomLabel l in labels)
                    {
                        if (l.RowIndex != 0) continue;
                        double from = Math.Max(l.From, axis.ViewMin), to = Math.Min(l.To, axis.ViewMax);
                        if (to <= from) continue;
                        float width = Math.Abs(g.GetAbsoluteSize(new SizeF((float)(axis.GetLinearPosition(to) - axis.GetLinearPosition(from)), 0)).Width);
                        if (g.Graphics.MeasureString(l.Text, f).Width > width) { fits = false; break; }
                    }
                }
                if (fits) break;
                size -= 1;
            }
            return size == font.Size ? font : new Font(font.FontFamily, Math.Max(size, axis.LabelsAutoFitMinFontSize), font.Style);
        }

        internal static List<double> Ticks(Axis axis)
        {
            List<double> ticks = new List<double>();
            double interval = axis.EffectiveInterval;
            double lo = axis.ViewMin, hi = axis.ViewMax;
            if (interval <= 0 || hi <= lo) return ticks;
            double start = Math.Ceiling(lo / interval - 1e-9) * interval;
            for (double v = start; v <= hi + interval * 1e-9 && ticks.Count < 200; v += interval) ticks.Add(Math.Round(v, 10));
            return ticks;
        }

        internal static string FormatValue(Axis axis, double v)
        {
            string format = axis.LabelStyle.Format;
            return string.IsNullOrEmpty(format) ? v.ToString("G", CultureInfo.CurrentCulture) : v.ToString(format, CultureInfo.CurrentCulture);
        }

        /// <summary>An axis' interlaced strips (every other interval), minor grid lines (halfway between its ticks) and major grid lines; across: the axis runs across the plot.</summary>
        private static void DrawGrids(ChartGraphics g, Axis axis, List<double> ticks, RectangleF absPlot, bool across)
        {
            Graphics gr = g.Graphics;
            using (Brush strip = new SolidBrush(Color.FromArgb(48, Color.Gray)))
            using (Pen minor = new Pen(axis.MinorGrid.LineColor, axis.MinorGrid.LineWidth) { DashStyle = DashStyle.Dot })
                for (int i = 0; i + 1 < ticks.Count; i++)
                {
                    PointF a = g.GetAbsolutePoint(across ? new PointF((float)axis.GetLinearPosition(ticks[i]), 0) : new PointF(0, (float)axis.GetLinearPosition(ticks[i])));
                    PointF b = g.GetAbsolutePoint(across ? new PointF((float)axis.GetLinearPosition(ticks[i + 1]), 0) : new PointF(0, (float)axis.GetLinearPosition(ticks[i + 1])));
                    RectangleF band = across ? RectangleF.FromLTRB(Math.Min(a.X, b.X), absPlot.Y, Math.Max(a.X, b.X), absPlot.Bottom) : RectangleF.FromLTRB(absPlot.X, Math.Min(a.Y, b.Y), absPlot.Right, Math.Max(a.Y, b.Y));
                    if (axis.Interlaced && i % 2 == 0) gr.FillRectangle(strip, band);
                    if (!axis.MinorGrid.Enabled) continue;
                    if (across) gr.DrawLine(minor, (a.X + b.X) / 2, absPlot.Y, (a.X + b.X) / 2, absPlot.Bottom);
                    else gr.DrawLine(minor, absPlot.X, (a.Y + b.Y) / 2, absPlot.Right, (a.Y + b.Y) / 2);
                }
            if (!axis.MajorGrid.Enabled) return;
            using (Pen grid = new Pen(axis.MajorGrid.LineColor, axis.MajorGrid.LineWidth) { DashStyle = g.GetPenStyle(axis.MajorGrid.LineStyle) })
                foreach (double v in ticks)
                {
                    PointF p = g.GetAbsolutePoint(across ? new PointF((float)axis.GetLinearPosition(v), 0) : new PointF(0, (float)axis.GetLinearPosition(v)));
                    if (across) gr.DrawLine(grid, p.X, absPlot.Y, p.X, absPlot.Bottom);
                    else gr.DrawLine(grid, absPlot.X, p.Y, absPlot.Right, p.Y);
                }
        }

        private static void DrawAxes(ChartGraphics g, ChartArea area, List<double> ticks, RectangleF absPlot, int rows, float lineH, Chart chart)
        {
            Graphics gr = g.Graphics;
            Axis cat = area.AxisX, val = area.AxisY;
            bool bars = ((ChartAreaAxes)area).g;
            // grids and strips of the category axis, then of the value axis
            DrawGrids(g, cat, Ticks(cat), absPlot, !bars);
            DrawGrids(g, val, ticks, absPlot, bars);
            // value labels
            using (Brush text = new SolidBrush(val.LabelStyle.FontColor))
            using (StringFormat f = new StringFormat { Alignment = bars ? StringAlignment.Center : StringAlignment.Far, LineAlignment = bars ? StringAlignment.Near : StringAlignment.Center })
            {
                foreach (double v in ticks)
                {
                    if (!val.LabelStyle.Enabled) continue;
                    PointF p = g.GetAbsolutePoint(bars ? new PointF((float)val.GetLinearPosition(v), 0) : new PointF(0, (float)val.GetLinearPosition(v)));
                    if (bars) gr.DrawString(FormatValue(val, v), val.LabelStyle.Font, text, p.X, absPlot.Bottom + 2, f);
                    else gr.DrawString(FormatValue(val, v), val.LabelStyle.Font, text, absPlot.X - 3, p.Y, f);
                }
            }
            // axis lines
            using (Pen line = new Pen(val.LineColor, val.LineWidth))
            {
                if (bars) gr.DrawLine(line, absPlot.X, absPlot.Bottom, absPlot.Right, absPlot.Bottom);
                else gr.DrawLine(line, absPlot.X, absPlot.Y, absPlot.X, absPlot.Bottom);
            }
            using (Pen line = new Pen(cat.LineColor, cat.LineWidth))
            {
                if (bars) gr.DrawLine(line, absPlot.X, absPlot.Y, absPlot.X, absPlot.Bottom);
                else gr.DrawLine(line, absPlot.X, absPlot.Bottom, absPlot.Right, absPlot.Bottom);
            }

            // category labels: the custom label rows, or the point axis labels / indexes
            List<CustomLabel> labels = new List<CustomLabel>(cat.CustomLabels);
            if (labels.Count == 0)
            {
                foreach (Series s in area.AreaSeries())
                {
                    for (int i = 0; i < s.Points.Count; i++)
                    {
                        double x = ChartElementExtensions.IsIndexed(s) ? i + 1 : s.Points[i].XValue;
                        string t = s.Points[i].AxisLabel.Length > 0 ? s.Points[i].AxisLabel : x.ToString(CultureInfo.CurrentCulture);
                        labels.Add(new CustomLabel(x - 0.5, x + 0.5, t, 0, LabelMark.None));
                    }
                    break;
                }
            }
            Font labelFont = FitLabelFont(g, cat, labels, bars);
            using (Brush text = new SolidBrush(cat.LabelStyle.FontColor))
            using (Pen mark = new Pen(cat.LineColor))
            using (StringFormat f = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
            {
                foreach (CustomLabel l in labels)
                {
                    double from = Math.Max(l.From, cat.ViewMin), to = Math.Min(l.To, cat.ViewMax);
                    if (to <= from) continue;
                    float a1 = (float)cat.GetLinearPosition(from), a2 = (float)cat.GetLinearPosition(to);
                    RectangleF r;
                    if (bars)
                    {
                        PointF p1 = g.GetAbsolutePoint(new PointF(0, Math.Min(a1, a2))), p2 = g.GetAbsolutePoint(new PointF(0, Math.Max(a1, a2)));
                        float w = (absPlot.X - g.GetAbsolutePoint(area.Position.ToRectangleF().Location).X) / rows;
                        r = new RectangleF(absPlot.X - (l.RowIndex + 1) * w, p1.Y, w - 2, p2.Y - p1.Y);
                    }
                    else
                    {
                        PointF p1 = g.GetAbsolutePoint(new PointF(Math.Min(a1, a2), 0)), p2 = g.GetAbsolutePoint(new PointF(Math.Max(a1, a2), 0));
                        r = new RectangleF(p1.X, absPlot.Bottom + 3 + l.RowIndex * (lineH + 4), p2.X - p1.X, lineH + 2);
                    }
                    Color color = l.TextColor.IsEmpty ? cat.LabelStyle.FontColor : l.TextColor;
                    using (Brush lb = new SolidBrush(color))
                    {
                        RectangleF textRect = r;
                        if (!string.IsNullOrEmpty(l.Image) && chart.Images.GetIndex(l.Image) >= 0)
                        {
                            Image img = chart.Images[l.Image].Image;
                            float side = Math.Min(lineH, img.Height);
                            using (System.Drawing.Imaging.ImageAttributes transparency = new System.Drawing.Imaging.ImageAttributes())
                            {
                                if (!l.ImageTranspColor.IsEmpty) transparency.SetColorKey(l.ImageTranspColor, l.ImageTranspColor);
                                gr.DrawImage(img, new Rectangle((int)(r.X + 1), (int)(r.Y + (r.Height - side) / 2), (int)side, (int)side), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, transparency);
                            }
                            textRect = new RectangleF(r.X + side + 2, r.Y, Math.Max(1, r.Width - side - 2), r.Height);
                            AddMap(chart, g, new RectangleF(r.X + 1, r.Y, side, r.Height), l.ToolTip, l.ImageHref, l.ImageMapAreaAttributes);
                        }
                        gr.DrawString(l.Text, labelFont, lb, textRect, f);
                    }
                    if (l.LabelMark == LabelMark.Box) gr.DrawRectangle(mark, r.X, r.Y, r.Width, r.Height);
                    else if (l.LabelMark != LabelMark.None) gr.DrawLine(mark, r.X, r.Bottom, r.Right, r.Bottom);
                    if (l.ToolTip.Length > 0 || l.Href.Length > 0 || l.MapAreaAttributes.Length > 0) AddMap(chart, g, r, l.ToolTip, l.Href, l.MapAreaAttributes);
                }
            }
        }

        internal static void AddMap(Chart chart, ChartGraphics g, RectangleF absRect, string toolTip, string href, string attributes)
        {
            if (chart.MapAreas == null) return;
            chart.MapAreas.Add(toolTip ?? "", href ?? "", attributes ?? "", g.GetRelativeRectangle(absRect));
        }
    }
}
