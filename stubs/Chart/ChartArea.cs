// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo):
// chart areas with their four axes, element positions in percent of the picture, and smart label settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using ChartCommands;
using Dundas.Charting.WebControl.ChartTypes;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>Axes of an area and the series drawn on them.</summary>
    public class ChartAreaAxes
    {
        internal CommonElements common;
        private readonly ArrayList axes = new ArrayList();

        public ArrayList Axes { get { return axes; } set { } }
        // set while the area is drawn with its axes swapped (bar types)
        public bool g { get; set; }
        /// <summary>Names of the series drawn in the area.</summary>
        public List<string> UsedSeries
        {
            get
            {
                List<string> names = new List<string>();
                foreach (Series s in AreaSeries()) names.Add(s.Name);
                return names;
            }
        }

        internal string AreaName { get { return ((ChartArea)this).Name; } }

        internal IEnumerable<Series> AreaSeries()
        {
            if (common == null || common.Chart == null) yield break;
            foreach (Series s in common.Chart.Series)
            {
                // a series naming no existing area ("Default") is drawn in the first area
                if (s.Enabled && (s.ChartArea == AreaName || common.ChartAreas.GetIndex(s.ChartArea) < 0 && common.ChartAreas.Count > 0 && common.ChartAreas[0] == this)) yield return s;
            }
        }

        /// <summary>Names of the series of the area drawn with the chart type.</summary>
        public ArrayList a(string chartTypeName)
        {
            ArrayList names = new ArrayList();
            foreach (Series s in AreaSeries())
                if (string.Compare(s.ChartType, chartTypeName, true) == 0) names.Add(s.Name);
            return names;
        }

        /// <summary>Smallest distance between neighbouring X values of the area's series (1 when indexed or single).</summary>
        public double a(bool logarithmic, double logBase)
        {
            List<double> xs = new List<double>();
            foreach (Series s in AreaSeries())
                foreach (DataPoint p in s.Points)
                    xs.Add(logarithmic ? Math.Log(p.XValue, logBase) : p.XValue);
            xs.Sort();
            double min = double.MaxValue;
            for (int i = 1; i < xs.Count; i++)
            {
                double d = xs[i] - xs[i - 1];
                if (d > 0 && d < min) min = d;
            }
            return min == double.MaxValue ? 1.0 : min;
        }
    }

    public class ChartArea3D : ChartAreaAxes
    {
        /// <summary>Prepares the 3D view; the stand-in draws areas flat, so there is nothing to prepare.</summary>
        public void a(ChartGraphics chartGraphics) { }
    }

    /// <summary>A plotting area: position, plot position, axes and appearance.</summary>
    public class ChartArea : ChartArea3D, ChartCommands.ChartElement
    {
        private int seriesLock;

        public ChartArea()
        {
            AxisX = new Axis(this, AxisName.X);
            AxisY = new Axis(this, AxisName.Y);
            AxisX2 = new Axis(this, AxisName.X2);
            AxisY2 = new Axis(this, AxisName.Y2);
            AxisX2.Enabled = AxisEnabled.False;
            AxisY2.Enabled = AxisEnabled.False;
            base.Axes.Add(AxisX); base.Axes.Add(AxisY); base.Axes.Add(AxisX2); base.Axes.Add(AxisY2);
            CursorX = new Cursor { axis = AxisX };
            CursorY = new Cursor { axis = AxisY };
        }
        public ChartArea(string name) : this() { Name = name; }

        public string Name { get; set; } = "";
        public bool Visible { get; set; } = true;
        public Axis AxisX { get; set; }
        public Axis AxisY { get; set; }
        public Axis AxisX2 { get; set; }
        public Axis AxisY2 { get; set; }
        [TypeConverter(typeof(AxisTypeConverter))]
        [Editor(typeof(AxisArrayEditor), typeof(UITypeEditor))]
        public new Axis[] Axes { get { return (Axis[])base.Axes.ToArray(typeof(Axis)); } set { } }
        public ChartArea3DStyle Area3DStyle { get; set; } = new ChartArea3DStyle();
        public Color BackColor { get; set; } = Color.White;
        public GradientType BackGradientType { get; set; }
        public Color BackGradientEndColor { get; set; }
        [Editor(typeof(HatchStyleEditor), typeof(UITypeEditor))]
        public ChartHatchStyle BackHatchStyle { get; set; }
        public Color BorderColor { get; set; } = Color.Black;
        public ChartDashStyle BorderStyle { get; set; } = ChartDashStyle.NotSet;
        public int BorderWidth { get; set; } = 1;
        public int ShadowOffset { get; set; }
        public int ShadowIntensity { get; set; } = 50;
        [TypeConverter(typeof(ElementPositionConverter))]
        public ElementPosition Position { get; set; } = new ElementPosition();
        [TypeConverter(typeof(ElementPositionConverter))]
        public ElementPosition InnerPlotPosition { get; set; } = new ElementPosition();
        [TypeConverter(typeof(ChartAreaNameConverter))]
        public string AlignWithChartArea { get; set; } = "NotSet";
        public List<string> AttachedSeriesNames { get; set; } = new List<string>();
        public Cursor CursorX { get; set; }
        public Cursor CursorY { get; set; }
        public SmartLabels akd { get; set; } = new SmartLabels();
        // circular (radar) areas: series drawn and the matrix used for 3D
        public ArrayList air { get; set; } = new ArrayList();
        public Matrix3D aig { get; set; } = new Matrix3D();
        public ArrayList seriesNames { get; set; } = new ArrayList();
        public PointF _relativePosition { get; set; }
        internal AreaZoomer aiv { get; set; }
        // set while the area is zoomed from the client
        public bool akt { get; set; }
        public CommonElements Common { get { return common; } }
        internal RectangleF PlotArea;
        // rectangle the axis values map onto: the plot, or for circular areas the radius from the centre up
        internal RectangleF AxisPlot;

        ChartCommands.ChartElement ChartCommands.ChartElement.Parent { get; set; }
        ChartPicture ChartCommands.ChartElement.Chart { get { return common == null || common.Chart == null ? null : common.Chart.atv; } set { } }

        public void SetChartReference(CommonElements common) { this.common = common; }

        /// <summary>Axis of the given kind (primary or secondary) the series refer to.</summary>
        public Axis a(AxisName name, AxisType type, string subAxisName) { return GetAxis(name, type, subAxisName); }
        public Axis GetAxis(AxisName name, AxisType type, string subAxisName)
        {
            bool secondary = type == AxisType.Secondary;
            switch (name)
            {
                case AxisName.X: case AxisName.X2: return secondary ? AxisX2 : AxisX;
                default: return secondary ? AxisY2 : AxisY;
            }
        }

        /// <summary>Names of the series drawn in 3D together with the named one: the area's series of its chart type.</summary>
        public new ArrayList a(string seriesName) { return base.a(common.Chart.Series[seriesName].ChartType); }

        /// <summary>Series of the area that use a polar/radar chart type.</summary>
        public bool IsPolar(string[] names) { return false; }
        public ArrayList GetSeriesNames()
        {
            ArrayList names = new ArrayList();
            foreach (Series s in AreaSeries()) names.Add(s.Name);
            return names;
        }
        public ArrayList GetXAxesSeries(AxisType type, string subAxisName)
        {
            ArrayList names = new ArrayList();
            foreach (Series s in AreaSeries()) if (s.XAxisType == type) names.Add(s.Name);
            return names;
        }

        /// <summary>Smallest X interval of the listed series; same interval when all neighbours are equally spaced.</summary>
        public void a(ArrayList seriesList, bool logarithmic, double logBase, bool checkSameInterval, out bool sameInterval)
        {
            double interval = a(logarithmic, logBase);
            sameInterval = true;
            foreach (Series s in AreaSeries())
            {
                for (int i = 1; i < s.Points.Count; i++)
                    if (Math.Abs(s.Points[i].XValue - s.Points[i - 1].XValue - interval) > 1e-9) sameInterval = false;
            }
        }

        /// <summary>The points of the listed series in drawing order, series by series, placed as the chart type (state) draws them
        /// flat: at its category's position, as wide as a plain column, from its start to its (stacked) value.</summary>
        internal ArrayList a(ArrayList seriesList, object state, bool selection, COPCoordinates coordinates, bk options, int index, bool all)
        {
            ArrayList points = new ArrayList();
            IChartType type = (IChartType)state;
            foreach (string name in seriesList)
            {
                Series s = common.Chart.Series[name];
                Axis hAxis = GetAxis(AxisName.X, s.XAxisType, s.XSubAxisName), vAxis = GetAxis(AxisName.Y, s.YAxisType, s.YSubAxisName);
                for (int i = 0; i < s.Points.Count; i++)
                {
                    double x = PlainChartType.XOf(s, i), value = type.GetYValue(common, this, s, s.Points[i], i, 0);
                    points.Add(new DataPoint3D { Point = s.Points[i], index = i + 1, isEmpty = s.Points[i].Empty, xPosition = hAxis.GetPosition(x),
                        depth = Math.Abs(hAxis.GetPosition(x + 0.4) - hAxis.GetPosition(x - 0.4)), yPosition = vAxis.GetPosition(value),
                        height = vAxis.GetPosition(value - type.GetYValue(common, this, s, s.Points[i], i, -1)) });
                }
            }
            return points;
        }

        /// <summary>Number of points on the circular (radar) category axis.</summary>
        public float GetPointsCount()
        {
            int n = 0;
            foreach (Series s in AreaSeries()) n = Math.Max(n, s.Points.Count);
            return n;
        }

        /// <summary>Pixel position of the value axis minimum on the spoke with the given index (the centre when the axis starts at zero).</summary>
        public PointF GetPointsDimensionPositionAbs(ChartGraphics graph, int index)
        {
            PointF center = graph.GetAbsolutePoint(_relativePosition);
            float radius = center.Y - graph.GetAbsolutePoint(new PointF(0, (float)AxisY.GetLinearPosition(AxisY.ViewMin))).Y;
            double angle = 2 * Math.PI * index / Math.Max(1f, GetPointsCount()) - Math.PI / 2;
            return new PointF((float)(center.X + radius * Math.Cos(angle)), (float)(center.Y + radius * Math.Sin(angle)));
        }

        /// <summary>Brackets a recalculation of the axis scales from the current data.</summary>
        public void incSeries() { seriesLock++; }
        public void decSeries() { if (seriesLock > 0) seriesLock--; }

        /// <summary>Computes the axis scales from the data, so Minimum/Maximum hold the computed values.</summary>
        public void ReCalc()
        {
            foreach (Axis axis in Axes) axis.ResetComputed();
            ChartPainter.ComputeScales(this);
        }

        // zoom helpers (client zoom is not rendered by the stand-in)
        public object adt { get; set; }
        public bool d() { return aiv != null; }
        public SizeF dal() { return Position.ToRectangleF().Size; }
        public void l() { akt = false; }
        public void m() { akt = false; }
        public void b() { foreach (Axis axis in Axes) axis.ResetComputed(); }
        /// <summary>Computes the axis scales from the data.</summary>
        public void dap() { ChartPainter.ComputeScales(this); }
        public void g() { ReCalc(); }
        /// <summary>Axis label sizes are measured while the area is laid out (daq).</summary>
        public void dag() { }
        /// <summary>Lays the area out (plot position, axes) on the chart graphics.</summary>
        public void daq()
        {
            if (common != null && common.graph != null && common.graph.Graphics != null) ChartPainter.PaintArea(common.Chart.atv, common.graph, this);
        }
        /// <summary>Chart type of the area's first series.</summary>
        public object dai()
        {
            foreach (Series s in AreaSeries()) return ChartTypeRegistry.Of(common).GetChartType(s.ChartType);
            return null;
        }
    }

    public class ChartArea3DStyle
    {
        public bool Enable3D { get; set; }
        public bool Clustered { get; set; }
        public LightStyle Light { get; set; }
        public int WallWidth { get; set; } = 7;
        public bool RightAngleAxes { get; set; } = true;
        public int Perspective { get; set; }
        public int PointDepth { get; set; } = 100;
        public int PointGapDepth { get; set; } = 100;
        public int XAngle { get; set; } = 30;
        public int YAngle { get; set; } = 30;
    }

    /// <summary>Position of an element in percent of the chart picture; Auto until set.</summary>
    public class ElementPosition
    {
        private float x, y, width, height;

        public ElementPosition() { Auto = true; }
        public ElementPosition(float x, float y, float width, float height) { SetPositionNoAuto(x, y, width, height); }

        public float X { get { return x; } set { x = value; Auto = false; } }
        public float Y { get { return y; } set { y = value; Auto = false; } }
        public float Width { get { return width; } set { width = value; Auto = false; } }
        public float Height { get { return height; } set { height = value; Auto = false; } }
        public bool Auto { get; set; }
        public float Bottom() { return y + height; }
        public float Right() { return x + width; }
        public RectangleF ToRectangleF() { return new RectangleF(x, y, width, height); }
        public void SetPositionNoAuto(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
            Auto = false;
        }
        internal void SetAuto(RectangleF r) { x = r.X; y = r.Y; width = r.Width; height = r.Height; }
        // picture the position belongs to
        public ChartPicture ChartPicture { get { return _chartPicture == null || _chartPicture.Chart == null ? null : _chartPicture.Chart.atv; } set { } }
        public CommonElements _chartPicture { get; set; }
        public ChartPicture cpr { get { return ChartPicture; } set { } }
        public bool _ignoreKeepAspectRatio { get; set; }
        /// <summary>Keeps the element inside a picture of the given width/height (in pixels).</summary>
        public void a(int pictureWidth) { if (x + width > 100) width = Math.Max(0, 100 - x); }
        public void b(int pictureHeight) { if (y + height > 100) height = Math.Max(0, 100 - y); }
    }

    /// <summary>Places point labels so they do not leave the plot area.</summary>
    public class SmartLabels
    {
        public PointF a(CommonElements common, ChartGraphics graph, ChartArea area, SmartLabelsStyle style, PointF position, SizeF size, ref StringFormat format, PointF markerPosition, SizeF markerSize, LabelAlignment alignment)
        {
            if (style == null || !style.Enabled) return position;
            RectangleF plot = area.PlotArea;
            float px = Math.Max(plot.X + size.Width / 2, Math.Min(plot.Right - size.Width / 2, position.X));
            float py = Math.Max(plot.Y + size.Height, Math.Min(plot.Bottom, position.Y));
            return new PointF(px, py);
        }
        /// <summary>Label box around the position for the string format's alignment.</summary>
        public RectangleF a(ChartGraphics graph, PointF position, SizeF size, StringFormat format, bool adjust)
        {
            float x = position.X, y = position.Y;
            if (format.Alignment == StringAlignment.Center) x -= size.Width / 2;
            else if (format.Alignment == StringAlignment.Far) x -= size.Width;
            if (format.LineAlignment == StringAlignment.Center) y -= size.Height / 2;
            else if (format.LineAlignment == StringAlignment.Far) y -= size.Height;
            return new RectangleF(x, y, size.Width, size.Height);
        }
    }

    public class SmartLabelsStyle
    {
        public Series Owner { get; set; }
        public bool Enabled { get; set; }
        public bool MarkerOverlapping { get; set; }
        public LabelAlignment MovingDirection { get; set; }
    }
}

namespace ChartCommands
{
    /// <summary>The same element position under the name the map areas use.</summary>
    public class ElementPosition : Dundas.Olap.WebUIControls.ElementPosition
    {
    }

    /// <summary>Engine members of chart elements the chart types call.</summary>
    internal static class ChartElementExtensions
    {
        /// <summary>Plot position of the area, in percent.</summary>
        public static Dundas.Olap.WebUIControls.ElementPosition a(this ChartElement element)
        {
            Dundas.Olap.WebUIControls.ChartArea area = element as Dundas.Olap.WebUIControls.ChartArea;
            if (area == null && element is Dundas.Olap.WebUIControls.Axis) area = ((Dundas.Olap.WebUIControls.Axis)element).ChartArea;
            if (area == null) return new Dundas.Olap.WebUIControls.ElementPosition();
            RectangleF r = area.PlotArea;
            return new Dundas.Olap.WebUIControls.ElementPosition(r.X, r.Y, r.Width, r.Height) { _chartPicture = area.Common };
        }

        /// <summary>True when all the named series are drawn by index rather than by X value.</summary>
        public static bool a(this ChartElement element, object names)
        {
            Dundas.Olap.WebUIControls.ChartArea area = element as Dundas.Olap.WebUIControls.ChartArea;
            if (area == null || area.Common == null) return true;
            foreach (string name in (IEnumerable)names)
            {
                int i = area.Common.Chart.Series.GetIndex(name);
                if (i >= 0 && IsIndexed(area.Common.Chart.Series[i])) return true;
            }
            return false;
        }

        public static bool IsIndexed(Dundas.Olap.WebUIControls.Series series)
        {
            if (series.XValueIndexed) return true;
            foreach (Dundas.Olap.WebUIControls.DataPoint p in series.Points) if (p.XValue != 0) return false;
            return true;
        }
    }
}
