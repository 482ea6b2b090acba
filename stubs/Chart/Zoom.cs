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
    public class AreaZoomer : IDisposable
    {
        public RectangleF GetAreaRectangle() {  return default; }
        public RectangleF GetPlotRectangle() {  return default; }
        public ChartArea GetChartArea() {  return default; }
        internal ChartZoomController GetController() {  return default; }
        public Hashtable GetStateValues() {  return default; }
        public object GetClientId(object p0) {  return default; }
        public object GetChart() {  return default; }
        public RectangleF GetPixelRectangle() {  return default; }
        internal AreaZoomer(ChartArea area, ChartZoomController p1) { }
        public AreaZoomer() { }
        public bool b() {  return default; }
        public void Dispose() { }
        public string a() {  return default; }
        internal AxisZoomState a(object savedStates) {  return default; }
        public List<DataPoint2> a(object x, object y) {  return default; }
        public void c() { }
        internal List<AxisZoomState> bfi { get; set; }
        public void h() { }
        internal List<AxisState> dfs() {  return default; }
        public void d() { }
        public void l() { }
        public void e() { }
        public void m() { }
        public RectangleF dfy() {  return default; }
        public void n() { }
        public void k() { }
        public void i() { }
        public void SetRegions(RectangleF p0, RectangleF p1) { }
        public void Init(int x, int y) { }
        public List<DataPoint2> Execute(Bitmap t, bool hover) {  return default; }
        public void Release() { }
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
        public double GetScrollSize() { return GetViewSizeValue(); }
        public void SaveDataState() { saved.Push(new[] { Position, Size }); dataState.Add(new[] { Position, Size }); }
        /// <summary>Shows Size units from Position, keeping the previous view when asked.</summary>
        public void Zoom(double position, double size, DateTimeIntervalType sizeType, bool saveState, bool fireEvents)
        {
            if (saveState) SaveDataState();
            Position = position; Size = size; SizeType = sizeType;
        }
        /// <summary>Goes back the given number of saved views (all of them when resetting).</summary>
        public void a(int numberOfViews, bool resetAll)
        {
            double[] view = null;
            for (int i = 0; i < numberOfViews && saved.Count > 0; i++) view = saved.Pop();
            if (resetAll || view == null) { Position = double.NaN; Size = double.NaN; saved.Clear(); dataState.Clear(); }
            else { Position = view[0]; Size = view[1]; }
        }
    }

    public class AxisScrollBar
    {
        public RectangleF GetScrollBarRectangle() {  return default; }
        public ScrollBarButtonStyle Buttons { get; set; }
        public Color ButtonColor { get; set; }
        public Color BackColor { get; set; }
    }

    public class Cursor
    {
        public Axis GetAxis() {  return default; }
        public bool UserEnabled { get; set; }
        public bool UserSelection { get; set; }
    }

    public class DataPoint2
    {
        public object c() {  return default; }
        public string a() {  return default; }
        public string b() {  return default; }
        public object GetOutput() {  return default; }
    }
}
