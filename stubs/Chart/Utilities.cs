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


namespace Dundas.Charting.WebControl.Utilities
{
    public static class ChartPaletteColors
    {
        public static Color[] GetPaletteColors(ChartColorPalette palette) {  return default; }
        public static Color[] a(ChartColorPalette palette) {  return default; }
    }
}

namespace Dundas.Olap.WebUIControls
{
    public static class ImageTransparency
    {
        public static System.IO.MemoryStream CreateTransparentGif(Bitmap bitmap, Color imageTranspColor) {  return default; }
    }

    public static class BorderImages
    {
        public static Bitmap CreateImage(Size p0, Color color1, Color color2, Color color3, bool state, int style) {  return default; }
        public static Bitmap a(Size p0, Color backImageColor, Color defaultPageColor, Color maskColor, bool moveOut, int borderStyle) {  return default; }
    }

    public class BorderSkinAttributes
    {
        public Color FrameBackColor { get; set; }
        public Color FrameBorderColor { get; set; }
        public Color FrameBackGradientEndColor { get; set; }
        public Color PageColor { get; set; }
        public int FrameBorderWidth { get; set; }
        public BorderSkinStyle SkinStyle { get; set; }
        public ToolbarAttributes Parent { get; set; }
        public Chart ChartControl { get; set; }
    }

    public class ImageLoader
    {
        internal readonly CommonElements common;
        public ImageLoader() { }
        internal ImageLoader(CommonElements common) { this.common = common; }
        internal ChartArea2 GetSkin(string p0) {  return default; }
    }

    /// <summary>Regions of the drawn points; each point with a tooltip or link becomes a map area of the chart.</summary>
    public class HotRegionsList
    {
        internal readonly List<HotRegion> regions = new List<HotRegion>();
        public void Clear() { regions.Clear(); }
        public int FindInsertIndex() { return regions.Count; }

        private void Add(Chart chart, ChartGraphics graph, RectangleF relRect, DataPoint point, int index)
        {
            HotRegion region = new HotRegion { Bounds = relRect, Payload = point, Index = index, ElementType = ChartElementType.DataPoint };
            regions.Add(region);
            if (point != null && chart != null && (point.ToolTip.Length > 0 || point.Href.Length > 0))
                chart.MapAreas.Add(point.ReplaceKeywords(point.ToolTip), point.Href, "", relRect);
        }
        private static Chart ChartOf(ChartGraphics graph) { return graph == null || graph.common == null ? null : graph.common.Chart; }

        public void AddHotRegion(ChartGraphics graph, RectangleF relRect, DataPoint point, string seriesName, int index) { Add(ChartOf(graph), graph, relRect, point, index); }
        public void AddHotRegion(GraphicsPath path, bool relative, ChartGraphics graph, DataPoint point, string seriesName, int index)
        {
            RectangleF r = path.GetBounds();
            Add(ChartOf(graph), graph, relative ? r : graph.GetRelativeRectangle(r), point, index);
        }
        public void AddHotRegion(ChartGraphics graph, GraphicsPath path, bool relative, float[] coordinates, DataPoint point, string seriesName, int index) { AddHotRegion(path, relative, graph, point, seriesName, index); }
        public void AddHotRegion(int insertIndex, ChartGraphics graph, float x, float y, float radius, DataPoint point, string seriesName, int index)
        {
            Add(ChartOf(graph), graph, new RectangleF(x - radius, y - radius, 2 * radius, 2 * radius), point, index);
        }
        public void AddHotRegion(int insertIndex, GraphicsPath path, bool relative, ChartGraphics graph, DataPoint point, string seriesName, int index) { AddHotRegion(path, relative, graph, point, seriesName, index); }
        public void AddHotRegion(int insertIndex, ChartGraphics graph, RectangleF relRect, DataPoint point, string seriesName, int index) { AddHotRegion(graph, relRect, point, seriesName, index); }
        public void AddHotRegion(RectangleF relRect, object selectedObject, ChartElementType type, bool relative)
        {
            regions.Add(new HotRegion { Bounds = relRect, Payload = selectedObject, ElementType = type });
        }
    }

    public class ChartPaintEventArgs : EventArgs
    {
        private readonly CommonElements common;
        public ChartPaintEventArgs() { }
        public ChartPaintEventArgs(ChartGraphics graph, CommonElements common, RectangleF position)
        {
            ChartGraphics = graph;
            this.common = common;
            Position = new ElementPosition(position.X, position.Y, position.Width, position.Height);
        }
        public ChartPaintEventArgs(ChartGraphics graph, CommonElements common, ElementPosition position)
        {
            ChartGraphics = graph;
            this.common = common;
            Position = position;
        }
        public ChartGraphics ChartGraphics { get; private set; }
        public ElementPosition Position { get; private set; }
        public Chart Chart { get { return common == null ? null : common.Chart; } }
        /// <summary>The chart's common elements.</summary>
        public CommonElements a() { return common; }
    }

    public static class ChartRenderingState
    {
        public static bool MetafileRendering { get; set; }
    }
}
