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
    /// <summary>The colours of each chart palette.</summary>
    public static class ChartPaletteColors
    {
        private static Color[] Hex(params int[] rgb) { return Array.ConvertAll(rgb, c => Color.FromArgb(255, Color.FromArgb(c))); }

        public static Color[] GetPaletteColors(ChartColorPalette palette)
        {
            switch (palette)
            {
                case ChartColorPalette.GrayScale: return Hex(0x404040, 0x606060, 0x808080, 0xA0A0A0, 0xC0C0C0, 0x303030, 0x505050, 0x707070, 0x909090, 0xB0B0B0);
                case ChartColorPalette.Excel: return Hex(0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF, 0x000080, 0xFF00FF);
                case ChartColorPalette.Light: return Hex(0xE6E6FA, 0xFFF0F5, 0xFFDAB9, 0xFFFACD, 0xFFE4E1, 0xF0FFF0, 0xF0F8FF, 0xF5F5F5, 0xFAEBD7, 0xE0FFFF);
                case ChartColorPalette.Pastel: return Hex(0x87CEEB, 0x32CD32, 0xBA55D3, 0xF08080, 0x4682B4, 0x9ACD32, 0x40E0D0, 0xFF69B4, 0xF0E68C, 0xD2B48C);
                case ChartColorPalette.SeaGreen: return Hex(0x2E8B57, 0x66CDAA, 0x4682B4, 0x008B8B, 0x5F9EA0, 0x3CB371, 0x48D1CC, 0xB0C4DE, 0xFFFFFF, 0x87CEEB);
                case ChartColorPalette.EarthTones: return Hex(0xFF8000, 0xB8860B, 0xC04000, 0x6B8E23, 0xCD853F, 0xC0C000, 0x228B22, 0xD2691E, 0x808000, 0x20B2AA);
                case ChartColorPalette.Fire: return Hex(0xFFD700, 0xFF0000, 0xFF1493, 0xDC143C, 0xFF8C00, 0xFF00FF, 0xFFFF00, 0xFF4500, 0xC71585, 0xDDE221);
                case ChartColorPalette.Berry: return Hex(0x8A2BE2, 0xBA55D3, 0x4169E1, 0xC71585, 0x0000FF, 0x8A2BE2, 0xDA70D6, 0x7B68EE, 0xC000C0, 0x0000CD);
                case ChartColorPalette.Chocolate: return Hex(0xA0522D, 0xD2691E, 0x8B0000, 0xCD853F, 0xA52A2A, 0xF4A460, 0x8B4513, 0xC04000, 0xB22222, 0xB65C3A);
                case ChartColorPalette.SemiTransparent: return Array.ConvertAll(Hex(0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0x00FFFF, 0xFF00FF, 0xAA7814, 0xFF0000, 0x00FF00, 0x0000FF), c => Color.FromArgb(150, c));
                default: return Hex(0x4169E1, 0x41C1E1, 0x00C000, 0xFFA500, 0xDC143C, 0x9932CC, 0x808000, 0x2F4F4F, 0xCD853F, 0x708090, 0x228B22, 0xB8860B);
            }
        }
        public static Color[] a(ChartColorPalette palette) { return GetPaletteColors(palette); }
    }
}

namespace Dundas.Olap.WebUIControls
{
    public static class ImageTransparency
    {
        /// <summary>GIF of the bitmap with the given colour made transparent.</summary>
        public static System.IO.MemoryStream CreateTransparentGif(Bitmap bitmap, Color transparentColor)
        {
            using (Bitmap copy = new Bitmap(bitmap))
            {
                copy.MakeTransparent(transparentColor);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                copy.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                ms.Position = 0;
                return ms;
            }
        }
    }

    /// <summary>Strips the page frames are cut from: a band with a light and a dark edge.</summary>
    public static class BorderImages
    {
        public static Bitmap CreateImage(Size size, Color back, Color light, Color dark, bool pressed, int style)
        {
            Bitmap bmp = new Bitmap(size.Width, Math.Max(1, size.Height));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(back);
                using (Pen top = new Pen(pressed ? dark : light), bottom = new Pen(pressed ? light : dark))
                {
                    g.DrawLine(top, 0, 0, size.Width - 1, 0);
                    g.DrawLine(top, 0, 0, 0, bmp.Height - 1);
                    g.DrawLine(bottom, 0, bmp.Height - 1, size.Width - 1, bmp.Height - 1);
                    g.DrawLine(bottom, size.Width - 1, 0, size.Width - 1, bmp.Height - 1);
                }
            }
            return bmp;
        }
        /// <summary>Frame strip on the page colour, masked outside the frame.</summary>
        public static Bitmap a(Size size, Color frameColor, Color pageColor, Color maskColor, bool moveOut, int borderStyle)
        {
            Bitmap bmp = CreateImage(size, frameColor, System.Windows.Forms.ControlPaint.Light(frameColor), System.Windows.Forms.ControlPaint.Dark(frameColor), !moveOut, borderStyle);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Pen mask = new Pen(maskColor))
                g.DrawRectangle(mask, 0, 0, size.Width - 1, bmp.Height - 1);
            return bmp;
        }
    }

    public class BorderSkinAttributes
    {
        public BorderSkinStyle SkinStyle { get; set; } = BorderSkinStyle.None;
        public Color PageColor { get; set; } = Color.White;
        public Color FrameBackColor { get; set; } = Color.DarkGray;
        public Color FrameBackGradientEndColor { get; set; } = Color.DarkGray;
        public Color FrameBorderColor { get; set; } = Color.DarkGray;
        public int FrameBorderWidth { get; set; } = 1;
        public ToolbarAttributes Parent { get; set; }
        public Chart ChartControl { get; set; }
    }

    public class ImageLoader
    {
        internal readonly CommonElements common;
        public ImageLoader() { }
        internal ImageLoader(CommonElements common) { this.common = common; }
        /// <summary>Painter of a border skin by style name; null for no skin.</summary>
        internal IBorderSkin GetSkin(string styleName)
        {
            BorderSkinStyle style;
            if (!Enum.TryParse(styleName, out style) || style == BorderSkinStyle.None) return null;
            return new PlainBorderSkin(style);
        }
    }

    /// <summary>Regions of the drawn points; each point with a tooltip or link becomes a map area of the chart, naming its series (the context menu acts on it).</summary>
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
                chart.MapAreas.Add(point.ReplaceKeywords(point.ToolTip), point.Href, point.wm == null ? "" : "series=\"" + System.Web.HttpUtility.HtmlAttributeEncode(point.wm.Name) + "\"", relRect);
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

    /// <summary>Every border skin drawn as a frame band of a few pixels around the page.</summary>
    internal class PlainBorderSkin : IBorderSkin
    {
        private readonly BorderSkinStyle style;
        internal PlainBorderSkin(BorderSkinStyle style) { this.style = style; }
        public string Name { get { return style.ToString(); } }
        public bool HasShadow { get { return style == BorderSkinStyle.Raised || style == BorderSkinStyle.Emboss; } }
        private int Band { get { return ChartToolbar.BorderBandOffset(style); } }
        public void DrawBorder(ChartGraphics graph, BorderSkinAttributes skin, RectangleF rect, Color backColor, ChartHatchStyle hatch, string image, ChartImageWrapMode imageMode, Color imageTranspColor, ChartImageAlign imageAlign, GradientType gradient, Color gradientEnd, Color borderColor, int borderWidth, ChartDashStyle borderStyle)
        {
            graph.DrawBorderSkinRel(skin, rect, backColor, hatch, image, imageMode, imageTranspColor, imageAlign, gradient, gradientEnd, skin.FrameBorderColor, Math.Max(1, Band / 2), ChartDashStyle.Solid, true);
        }
        public void AdjustAreasPosition(ChartGraphics graph, ref RectangleF areasRect)
        {
            SizeF band = graph.GetRelativeSize(new SizeF(Band, Band));
            areasRect.X += band.Width; areasRect.Y += band.Height;
            areasRect.Width -= 2 * band.Width; areasRect.Height -= 2 * band.Height;
        }
        public RectangleF GetTitlePositionInBorder() { return style.ToString().StartsWith("FrameTitle") ? new RectangleF(0, 0, 100, 6) : RectangleF.Empty; }
    }
}
