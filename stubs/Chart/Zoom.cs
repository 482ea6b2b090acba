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

namespace ChartCommands
{
    /// <summary>
    /// Zoom handler of one chart area: its axes' zoom states, the area and plot rectangles in pixels,
    /// saving/restoring the axis states around a zoom step, and the points under a position.
    /// </summary>
    public class AreaZoomer : IDisposable
    {
        private readonly ChartArea area;
        private readonly ChartZoomController controller;
        private RectangleF areaRect, plotRect;
        private int x = -1, y = -1;
        private List<AxisState> captured;

        public AreaZoomer() { }
        internal AreaZoomer(ChartArea area, ChartZoomController controller)
        {
            this.area = area;
            this.controller = controller;
            bfi = new List<AxisZoomState>();
            foreach (Axis axis in area.Axes) bfi.Add(new AxisZoomState(axis, this));
        }

        internal List<AxisZoomState> bfi { get; set; }
        public ChartArea GetChartArea() { return area; }
        internal ChartZoomController GetController() { return controller; }
        public Chart GetChart() { return area.Common == null ? null : area.Common.Chart; }
        /// <summary>Name of the area.</summary>
        public string a() { return area.Name; }
        /// <summary>True when zooming is on for the area (a cursor allows user zoom or selection, or the category axis has its scroll bar).</summary>
        public bool b() { return area.CursorX.UserEnabled || area.CursorX.UserSelection || area.CursorY.UserEnabled || area.CursorY.UserSelection || area.AxisX.ScrollBar.Enabled; }

        private RectangleF ToPixels(RectangleF rel)
        {
            Chart chart = GetChart();
            float w = chart == null ? 100 : (float)chart.Width.Value - 1, h = chart == null ? 100 : (float)chart.Height.Value - 1;
            return new RectangleF(rel.X * w / 100, rel.Y * h / 100, rel.Width * w / 100, rel.Height * h / 100);
        }
        public RectangleF GetAreaRectangle() { return areaRect.IsEmpty ? ToPixels(area.Position.ToRectangleF()) : areaRect; }
        public RectangleF GetPlotRectangle() { return plotRect.IsEmpty ? ToPixels(area.PlotArea) : plotRect; }
        public RectangleF GetPixelRectangle() { return Rectangle.Round(GetAreaRectangle()); }
        /// <summary>Area position relative to the whole picture, in percent (the zoomed image keeps it).</summary>
        public RectangleF dfy() { return area.Position.ToRectangleF(); }
        /// <summary>Uses these pixel rectangles for the area and plot (empty: the painted ones).</summary>
        public void a(RectangleF areaRectangle, RectangleF plotRectangle) { areaRect = areaRectangle; plotRect = plotRectangle; }
        public void SetRegions(RectangleF areaRectangle, RectangleF plotRectangle) { a(areaRectangle, plotRectangle); }
        /// <summary>Client id of the chart the area belongs to.</summary>
        public string GetClientId(Chart chart) { return chart == null ? "" : chart.ClientID; }

        /// <summary>Zoom state of the axis at a side of the area.</summary>
        internal AxisZoomState a(AxisPosition position)
        {
            foreach (AxisZoomState state in bfi) if (state.GetAxisPosition() == position) return state;
            return null;
        }
        /// <summary>The area's zoom values (scroll position, selection in pixels) as the page posted them, shared with the controller.</summary>
        public Hashtable GetStateValues()
        {
            return controller == null ? new Hashtable() : controller.GetAreaValueTable(controller.GetAreaKey(area));
        }

        /// <summary>Saved settings of the area's axes.</summary>
        internal List<AxisState> dfs()
        {
            List<AxisState> list = new List<AxisState>();
            foreach (Axis axis in area.Axes) { AxisState s = new AxisState(axis); s.Save(); list.Add(s); }
            return list;
        }
        /// <summary>Puts the saved axis settings back.</summary>
        internal void a(List<AxisState> saved) { foreach (AxisState s in saved) s.Restore(); }

        // zoom steps: capture the axes, apply the zoom ranges and label fitting, paint, then restore
        public void d() { captured = dfs(); foreach (AxisZoomState s in bfi) s.CaptureAxisState(); }
        public void l() { foreach (AxisZoomState s in bfi) s.ApplyZoomRange(); }
        public void e() { foreach (AxisZoomState s in bfi) s.SaveZoomState(); }
        public void h() { foreach (AxisZoomState s in bfi) s.LoadZoomState(); }
        public void c() { foreach (AxisZoomState s in bfi) s.SaveAxisIntervals(); }
        // after a paint: capture the painted axes, keep their zoom state and values, then put their lines back
        public void n() { foreach (AxisZoomState s in bfi) { s.SaveLineColor(); s.CaptureAxisState(); } }
        public void k() { e(); c(); }
        public void i() { foreach (AxisZoomState s in bfi) s.RestoreLineColor(); }
        public void m() { if (captured != null) a(captured); }
        /// <summary>Turns the zoomed ranges on or off for all axes.</summary>
        public void a(bool enable) { foreach (AxisZoomState s in bfi) s.SetZoomedRange(enable); }

        /// <summary>Remembers the pixel position the next lookup is for.</summary>
        public void a(int px, int py) { x = px; y = py; }
        public void Init(int px, int py) { a(px, py); }

        /// <summary>Points of the area's series whose map region holds the remembered position.</summary>
        public List<DataPoint2> a(Bitmap areaImage, bool force)
        {
            List<DataPoint2> found = new List<DataPoint2>();
            Chart chart = GetChart();
            if (chart == null || x < 0) return found;
            PointF rel = chart.atv.og.GetRelativePoint(new PointF(x, y));
            foreach (HotRegion region in area.Common.HotRegionsList.regions)
            {
                DataPoint p = region.Payload as DataPoint;
                if (p == null || !region.Bounds.Contains(rel)) continue;
                if (p.wm == null || p.wm.ChartArea != area.Name && p.wm.ChartArea.Length > 0) continue;
                found.Add(new DataPoint2(p, region.Index));
            }
            if (found.Count == 0 && force)
            {
                double value = area.AxisX.PixelPositionToValue(x, true);
                foreach (Series s in area.AreaSeries())
                {
                    int i = (int)Math.Round(value) - 1;
                    if (i >= 0 && i < s.Points.Count) found.Add(new DataPoint2(s.Points[i], i));
                }
            }
            return found;
        }
        public List<DataPoint2> Execute(Bitmap areaImage, bool force) { return a(areaImage, force); }
        public void Release() { Dispose(); }
        public void Dispose() { if (area != null && area.aiv == this) area.aiv = null; }
    }
}

namespace Dundas.Olap.WebUIControls
{
    /// <summary>Visible range of an axis: Position and Size in axis units from the minimum, NaN when not zoomed.</summary>
    public class AxisDataView
    {
        private readonly Axis axis;
        private readonly Stack<double[]> saved = new Stack<double[]>();
        public AxisDataView() { }
        internal AxisDataView(Axis axis) { this.axis = axis; }
        public double Position { get; set; } = double.NaN;
        public double Size { get; set; } = double.NaN;
        public DateTimeIntervalType SizeType { get; set; }
        public bool IsZoomed { get { return !double.IsNaN(Position) && !double.IsNaN(Size); } set { if (!value) { Position = double.NaN; Size = double.NaN; } } }
        public bool suppressLabelsAutoFit { get; set; }
        // saved views (zoom history)
        public ArrayList dataState { get; set; } = new ArrayList();
        public ArrayList cqk { get { return dataState; } set { dataState = value; } }
        public double GetViewSizeValue() { return IsZoomed ? Size : (axis == null ? 0 : axis.Max - axis.Min); }
        /// <summary>Smallest size the view can be zoomed to (NaN: no limit).</summary>
        public double MinSize { get; set; } = double.NaN;
        public double GetScrollSize() { return MinSize; }
        public void SaveDataState() { saved.Push(new[] { Position, Size }); dataState.Add(new[] { Position, Size }); }
        /// <summary>Shows Size units from Position, keeping the previous view when asked.</summary>
        public void Zoom(double position, double size, DateTimeIntervalType sizeType, bool saveState, bool fireEvents)
        {
            if (saveState) SaveDataState();
            Position = position; Size = size; SizeType = sizeType;
        }
        /// <summary>Goes back the given number of saved views (0: all of them); with none left the axis is not zoomed.</summary>
        public void a(int numberOfViews, bool fireEvents)
        {
            double[] view = null;
            int steps = numberOfViews <= 0 ? saved.Count : numberOfViews;
            for (int i = 0; i < steps && saved.Count > 0; i++)
            {
                view = saved.Pop();
                dataState.RemoveAt(dataState.Count - 1);
            }
            if (view == null) { Position = double.NaN; Size = double.NaN; }
            else { Position = view[0]; Size = view[1]; }
        }
    }

    public class AxisScrollBar
    {
        internal Axis axis;
        public ScrollBarButtonStyle Buttons { get; set; }
        public Color ButtonColor { get; set; } = SystemColors.Control;
        public Color BackColor { get; set; } = SystemColors.Control;
        public bool Enabled { get; set; } = true;
        public double Size { get; set; } = 14;
        /// <summary>Scroll bar band along the axis, in percent of the picture (below/left of the plot).</summary>
        public RectangleF GetScrollBarRectangle()
        {
            if (axis == null || axis.ChartArea == null) return RectangleF.Empty;
            RectangleF plot = axis.ChartArea.PlotArea;
            return axis.vertical ? new RectangleF(plot.X - 2, plot.Y, 2, plot.Height) : new RectangleF(plot.X, plot.Bottom, plot.Width, 2);
        }
    }

    /// <summary>Selection cursor of an area axis.</summary>
    public class Cursor
    {
        internal Axis axis;
        public Axis GetAxis() { return axis; }
        public bool UserEnabled { get; set; }
        public bool UserSelection { get; set; }
    }

    /// <summary>A point found under a zoom position: its series, index, tooltip and link.</summary>
    public class DataPoint2
    {
        private readonly DataPoint point;
        private readonly int index;
        public DataPoint2() { }
        internal DataPoint2(DataPoint point, int index) { this.point = point; this.index = index; }
        /// <summary>Index of the point in its series.</summary>
        public int c() { return index; }
        /// <summary>Series name.</summary>
        public string a() { return point.wm == null ? "" : point.wm.Name; }
        /// <summary>Tooltip of the point with its keywords replaced.</summary>
        public string b() { return point.ReplaceKeywords(point.ToolTip); }
        public DataPoint GetOutput() { return point; }
    }
}
