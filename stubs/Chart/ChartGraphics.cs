// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo):
// the drawing surface. Coordinates named "Rel" are in percent of the picture; the rest are pixels.
// Plain System.Drawing: rectangles, lines, paths, text; no 3D and no effects.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using ChartCommands;

namespace Dundas.Olap.WebUIControls
{
    public class ChartGraphics : IDisposable
    {
        internal CommonElements common;
        private Graphics graphics;
        private readonly System.Collections.Generic.Stack<GraphicsState> states = new System.Collections.Generic.Stack<GraphicsState>();
        internal DataPoint hotPoint;
        internal int width = 300, height = 300;

        public ChartGraphics() { }
        public ChartGraphics(CommonElements common) { this.common = common; }

        public Graphics Graphics { get { return graphics; } set { graphics = value; } }
        // soft shadows
        public bool bik { get; set; }
        public TextRenderingHint TextRenderingHint { get; set; }
        // drawing a shadow of a brick (point-and-figure)
        public bool ahs { get; set; }
        public bool IsSubsequentShadow { get; set; }
        public HotRegion activeHotRegion { get; set; }
        public Region Clip { get { return graphics.Clip; } set { graphics.Clip = value; } }

        /// <summary>Takes the picture the graphics draws for (its size).</summary>
        public void a(DataManager dataManager, ChartPicture picture)
        {
            if (picture != null) { width = picture.Width; height = picture.Height; }
        }
        /// <summary>Sets smoothing from the anti-aliasing setting.</summary>
        public void a(AntiAliasing antiAliasing)
        {
            if (graphics == null) return;
            graphics.SmoothingMode = (antiAliasing == AntiAliasing.All || antiAliasing == AntiAliasing.Graphics) ? SmoothingMode.AntiAlias : SmoothingMode.None;
            graphics.TextRenderingHint = (antiAliasing == AntiAliasing.All || antiAliasing == AntiAliasing.Text) ? TextRenderingHint.AntiAlias : TextRenderingHint.SingleBitPerPixelGridFit;
        }
        public RenderingType GetRenderingType() { return RenderingType.Gdi; }

        // coordinates: percent of the picture the graphics draws for
        private float W { get { return (common != null && common.Chart != null ? common.Chart.atv.Width : width) - 1; } }
        private float H { get { return (common != null && common.Chart != null ? common.Chart.atv.Height : height) - 1; } }
        public PointF GetAbsolutePoint(PointF p) { return new PointF(p.X * W / 100f, p.Y * H / 100f); }
        public PointF GetRelativePoint(PointF p) { return new PointF(p.X * 100f / W, p.Y * 100f / H); }
        public SizeF GetAbsoluteSize(SizeF s) { return new SizeF(s.Width * W / 100f, s.Height * H / 100f); }
        public SizeF GetRelativeSize(SizeF s) { return new SizeF(s.Width * 100f / W, s.Height * 100f / H); }
        public RectangleF GetAbsoluteRectangle(RectangleF r) { return new RectangleF(GetAbsolutePoint(r.Location), GetAbsoluteSize(r.Size)); }
        public RectangleF GetRelativeRectangle(RectangleF r) { return new RectangleF(GetRelativePoint(r.Location), GetRelativeSize(r.Size)); }

        // clip and state
        public void b(RectangleF absoluteClip) { graphics.SetClip(absoluteClip); }
        public void djc(RectangleF relativeClip) { graphics.SetClip(GetAbsoluteRectangle(relativeClip)); }
        public void ResetClip() { graphics.ResetClip(); }
        public void dje() { states.Push(graphics.Save()); }
        public void b() { if (states.Count > 0) graphics.Restore(states.Pop()); }

        // hot regions (map areas) of the point being drawn
        public void StartHotRegion(DataPoint point) { hotPoint = point; }
        public void EndHotRegion() { hotPoint = null; }
        public void StartAnimation() { }
        public void StopAnimation() { }

        // brushes and pens
        public Brush GetHatchBrush(ChartHatchStyle style, Color backColor, Color foreColor)
        {
            if (style == ChartHatchStyle.None) return new SolidBrush(backColor);
            HatchStyle hs = (HatchStyle)Math.Max(0, Math.Min((int)HatchStyle.Max, (int)style - 1));
            return new HatchBrush(hs, foreColor, backColor);
        }
        public Brush GetGradientBrush(RectangleF rect, Color color1, Color color2, GradientType type)
        {
            if (type == GradientType.None || color2.IsEmpty || rect.Width <= 0 || rect.Height <= 0) return new SolidBrush(color1);
            // Every gradient other than the two diagonal ones becomes a one-way linear blend here,
            // so Center, which the engine draws as a radial gradient, and HorizontalCenter and
            // VerticalCenter, which it draws out from the middle, come out as plain linear
            // gradients in this stub.
            float angle = type == GradientType.LeftRight || type == GradientType.VerticalCenter ? 0f
                : type == GradientType.DiagonalLeft ? 45f : type == GradientType.DiagonalRight ? 135f : 90f;
            return new LinearGradientBrush(rect, color1, color2, angle);
        }
        public Brush GetGradientBrush(RectangleF rect, Color color, ChartHatchStyle hatch, string image, ChartImageWrapMode imageMode, Color imageTranspColor, ChartImageAlign imageAlign, GradientType gradient, Color gradientEnd)
        {
            // The image, wrap mode, transparent colour and alignment arguments are ignored, so a
            // background image never appears in this stub, whereas the engine draws the named
            // image.
            if (hatch != ChartHatchStyle.None) return GetHatchBrush(hatch, color, gradientEnd.IsEmpty ? Color.Black : gradientEnd);
            return GetGradientBrush(rect, color, gradientEnd, gradient);
        }
        public DashStyle GetPenStyle(ChartDashStyle style)
        {
            switch (style)
            {
                case ChartDashStyle.Dash: return DashStyle.Dash;
                case ChartDashStyle.DashDot: return DashStyle.DashDot;
                case ChartDashStyle.DashDotDot: return DashStyle.DashDotDot;
                case ChartDashStyle.Dot: return DashStyle.Dot;
                default: return DashStyle.Solid;
            }
        }
        public static Color GetGradientColor(Color from, Color to, double position)
        {
            position = Math.Max(0, Math.Min(1, position));
            return Color.FromArgb(from.A, (int)(from.R + (to.R - from.R) * position), (int)(from.G + (to.G - from.G) * position), (int)(from.B + (to.B - from.B) * position));
        }
        public static BarDrawingStyle djb(DataPoint point)
        {
            string style = point["DrawingStyle"] ?? (point.wm == null ? null : point.wm["DrawingStyle"]);
            if (string.IsNullOrEmpty(style)) return BarDrawingStyle.Default;
            try { return (BarDrawingStyle)Enum.Parse(typeof(BarDrawingStyle), style, true); }
            catch (ArgumentException) { return BarDrawingStyle.Default; }
        }
        public static bool IsZeroLengthPath(GraphicsPath path)
        {
            PointF[] pts = path.PathPoints;
            for (int i = 1; i < pts.Length; i++) if (pts[i] != pts[0]) return false;
            return true;
        }

        // primitives
        public void FillPath(Brush brush, GraphicsPath path) { graphics.FillPath(brush, path); }
        public void DrawPath(Pen pen, GraphicsPath path) { graphics.DrawPath(pen, path); }
        public void DrawImage(Image image, RectangleF absoluteRect) { graphics.DrawImage(image, absoluteRect); }

        private void Border(RectangleF abs, Color color, int width, ChartDashStyle style)
        {
            if (color.IsEmpty || width <= 0 || style == ChartDashStyle.NotSet) return;
            using (Pen pen = new Pen(color, width) { DashStyle = GetPenStyle(style) })
                graphics.DrawRectangle(pen, abs.X, abs.Y, abs.Width, abs.Height);
        }
        private void Fill(RectangleF abs, Color color, ChartHatchStyle hatch, GradientType gradient, Color gradientEnd)
        {
            if (color.IsEmpty || color.A == 0 || abs.Width <= 0 || abs.Height <= 0) return;
            using (Brush brush = GetGradientBrush(abs, color, hatch, "", ChartImageWrapMode.Tile, Color.Empty, ChartImageAlign.TopLeft, gradient, gradientEnd))
                graphics.FillRectangle(brush, abs);
        }

        /// <summary>Line between two points in percent.</summary>
        public void DrawLine(Color color, int width, ChartDashStyle style, PointF p1, PointF p2, Color shadowColor, float shadowOffset)
        {
            PointF a1 = GetAbsolutePoint(p1), a2 = GetAbsolutePoint(p2);
            if (shadowOffset > 0 && !shadowColor.IsEmpty)
            {
                using (Pen sp = new Pen(shadowColor, width))
                    graphics.DrawLine(sp, a1.X + shadowOffset, a1.Y + shadowOffset, a2.X + shadowOffset, a2.Y + shadowOffset);
            }
            b(color, width, style, a1, a2);
        }
        /// <summary>Line between two pixel points.</summary>
        public void b(Color color, int width, ChartDashStyle style, PointF p1, PointF p2)
        {
            if (color.IsEmpty || width <= 0 || style == ChartDashStyle.NotSet) return;
            using (Pen pen = new Pen(color, width) { DashStyle = GetPenStyle(style) })
                graphics.DrawLine(pen, p1, p2);
        }
        /// <summary>Ellipse in a pixel rectangle (point-and-figure "O").</summary>
        public void a(Pen pen, Brush fill, RectangleF absoluteRect, int shadowOffset, bool circular)
        {
            if (fill != null) graphics.FillEllipse(fill, absoluteRect);
            graphics.DrawEllipse(pen, absoluteRect);
        }

        /// <summary>Bar/column rectangle in percent, filled and bordered, with an optional shadow.</summary>
        public void a(RectangleF relRect, Color color, ChartHatchStyle hatch, string image, ChartImageWrapMode imageMode, Color imageTranspColor, ChartImageAlign imageAlign, GradientType gradient, Color gradientEnd, Color borderColor, int borderWidth, ChartDashStyle borderStyle, Color shadowColor, int shadowOffset, PenAlignment alignment, BarDrawingStyle drawingStyle, bool isVertical)
        {
            RectangleF abs = GetAbsoluteRectangle(relRect);
            if (shadowOffset > 0 && !shadowColor.IsEmpty)
            {
                using (Brush sb = new SolidBrush(shadowColor))
                    graphics.FillRectangle(sb, abs.X + shadowOffset, abs.Y + shadowOffset, abs.Width, abs.Height);
            }
            Fill(abs, color, hatch, gradient, gradientEnd);
            if (color.A > 0) Border(abs, borderColor, borderWidth, borderStyle);
        }

        /// <summary>The 3D bar of the original engine is drawn flat here: its front rectangle.</summary>
        public GraphicsPath a(RectangleF relRect, float depth, float position, Matrix3D matrix, LightStyle light, Color color, float topDarkening, float bottomDarkening, ChartHatchStyle hatch, string image, ChartImageWrapMode imageMode, Color imageTranspColor, ChartImageAlign imageAlign, GradientType gradient, Color gradientEnd, Color borderColor, int borderWidth, ChartDashStyle borderStyle, PenAlignment alignment, BarDrawingStyle drawingStyle, bool isVertical, DrawingOperationType operation)
        {
            a(relRect, color, hatch, image, imageMode, imageTranspColor, imageAlign, gradient, gradientEnd, borderColor, borderWidth, borderStyle, Color.Empty, 0, alignment, drawingStyle, isVertical);
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(GetAbsoluteRectangle(relRect));
            return path;
        }

        public void FillRectangle(RectangleF relRect, Color color, ChartHatchStyle hatch, string image, ChartImageWrapMode imageMode, Color imageTranspColor, ChartImageAlign imageAlign, GradientType gradient, Color gradientEnd, Color borderColor, int borderWidth, ChartDashStyle borderStyle, PenAlignment alignment)
        {
            RectangleF abs = GetAbsoluteRectangle(relRect);
            Fill(abs, color, hatch, gradient, gradientEnd);
            Border(abs, borderColor, borderWidth, borderStyle);
        }
        public void FillRectangle(RectangleF relRect, Color color, ChartHatchStyle hatch, string image, ChartImageWrapMode imageMode, Color imageTranspColor, ChartImageAlign imageAlign, GradientType gradient, Color gradientEnd, Color borderColor, int borderWidth, ChartDashStyle borderStyle, Color shadowColor, int shadowOffset, PenAlignment alignment)
        {
            a(relRect, color, hatch, image, imageMode, imageTranspColor, imageAlign, gradient, gradientEnd, borderColor, borderWidth, borderStyle, shadowColor, shadowOffset, alignment, BarDrawingStyle.Default, true);
        }
        public void DrawBorderRel(RectangleF relRect, Color color, ChartHatchStyle hatch, string image, ChartImageWrapMode imageMode, Color imageTranspColor, ChartImageAlign imageAlign, GradientType gradient, Color gradientEnd, Color borderColor, int borderWidth, ChartDashStyle borderStyle, PenAlignment alignment)
        {
            FillRectangle(relRect, color, hatch, image, imageMode, imageTranspColor, imageAlign, gradient, gradientEnd, borderColor, borderWidth, borderStyle, alignment);
        }
        /// <summary>Frame of the picture: the stand-in draws every skin as a plain bordered page.</summary>
        public void DrawBorderSkinRel(BorderSkinAttributes skin, RectangleF relRect, Color color, ChartHatchStyle hatch, string image, ChartImageWrapMode imageMode, Color imageTranspColor, ChartImageAlign imageAlign, GradientType gradient, Color gradientEnd, Color borderColor, int borderWidth, ChartDashStyle borderStyle, bool fillPage)
        {
            if (fillPage && skin != null) Fill(GetAbsoluteRectangle(relRect), skin.PageColor, ChartHatchStyle.None, GradientType.None, Color.Empty);
            FillRectangle(relRect, color, hatch, image, imageMode, imageTranspColor, imageAlign, gradient, gradientEnd, borderColor, borderWidth, borderStyle, PenAlignment.Inset);
        }
        public void DrawUsingBorderSkinAttributes(BorderSkinAttributes skin, RectangleF relRect, Color color, ChartHatchStyle hatch, string image, ChartImageWrapMode imageMode, Color imageTranspColor, ChartImageAlign imageAlign, GradientType gradient, Color gradientEnd, Color borderColor, int borderWidth, ChartDashStyle borderStyle, bool fillPage)
        {
            DrawBorderSkinRel(skin, relRect, color, hatch, image, imageMode, imageTranspColor, imageAlign, gradient, gradientEnd, borderColor, borderWidth, borderStyle, fillPage);
        }
        public void b(BorderSkinAttributes skin, RectangleF relRect, Color color, ChartHatchStyle hatch, string image, ChartImageWrapMode imageMode, Color imageTranspColor, ChartImageAlign imageAlign, GradientType gradient, Color gradientEnd, Color borderColor, int borderWidth, ChartDashStyle borderStyle)
        {
            DrawBorderSkinRel(skin, relRect, color, hatch, image, imageMode, imageTranspColor, imageAlign, gradient, gradientEnd, borderColor, borderWidth, borderStyle, true);
        }

        /// <summary>Marker centred on a pixel point.</summary>
        public void DrawMarkerAbs(PointF center, MarkerStyle style, int size, Color color, Color borderColor, int borderWidth, string image, Color imageTranspColor, int shadowSize, Color shadowColor, RectangleF imageRect, bool forceAntiAlias)
        {
            // Only Circle is drawn as an ellipse, and every other style, such as diamond,
            // triangle, cross or star, comes out as a filled square. The image, imageRect,
            // shadowSize, shadowColor and forceAntiAlias arguments are ignored. The engine draws
            // each marker shape, marker images and marker shadows.
            if (style == MarkerStyle.None || size <= 0) return;
            RectangleF r = new RectangleF(center.X - size / 2f, center.Y - size / 2f, size, size);
            using (Brush brush = new SolidBrush(color.IsEmpty ? Color.Black : color))
            {
                if (style == MarkerStyle.Circle) graphics.FillEllipse(brush, r);
                else graphics.FillRectangle(brush, r);
            }
            if (!borderColor.IsEmpty && borderWidth > 0)
            {
                using (Pen pen = new Pen(borderColor, borderWidth))
                {
                    if (style == MarkerStyle.Circle) graphics.DrawEllipse(pen, r);
                    else graphics.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
            }
        }

        // text
        public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format)
        {
            return graphics.MeasureString(text ?? "", font, layoutArea, format);
        }
        /// <summary>Size of the text fitted into the layout area.</summary>
        public SizeF a(string text, Font font, SizeF layoutArea, StringFormat format) { return MeasureString(text, font, layoutArea, format); }

        /// <summary>Point label at a position in percent, with an optional box around it.</summary>
        public void DrawPointLabelStringRel(CommonElements common, string text, Font font, Brush brush, PointF relPosition, StringFormat format, int angle, RectangleF relBox, Color backColor, Color borderColor, int borderWidth, ChartDashStyle borderStyle, Series series, DataPoint point, int pointIndex)
        {
            PointF abs = GetAbsolutePoint(relPosition);
            if (!relBox.IsEmpty && (backColor.A > 0 || !borderColor.IsEmpty))
            {
                RectangleF box = GetAbsoluteRectangle(relBox);
                Fill(box, backColor, ChartHatchStyle.None, GradientType.None, Color.Empty);
                Border(box, borderColor, borderWidth, borderStyle);
            }
            if (angle != 0)
            {
                GraphicsState st = graphics.Save();
                graphics.TranslateTransform(abs.X, abs.Y);
                graphics.RotateTransform(angle);
                graphics.DrawString(text, font, brush, PointF.Empty, format);
                graphics.Restore(st);
            }
            else graphics.DrawString(text, font, brush, abs, format);
        }

        /// <summary>The 3D line surface of the original engine; the stand-in draws the segment flat.</summary>
        public GraphicsPath Draw3DSurface(ChartArea area, Matrix3D matrix, LightStyle light, SurfaceName surface, float positionZ, float depth, Color backColor, Color borderColor, int borderWidth, ChartDashStyle borderStyle, DataPoint3D first, DataPoint3D second, ArrayList points, int pointIndex, float tension, DrawingOperationType operation, LineSegmentType segment, bool forceThinBorder, bool forceThickBorder, int shadowIntensity, bool reversedSeriesOrder, int yValueIndex, bool clipInsideArea)
        {
            PointF p1 = new PointF((float)first.xPosition, (float)first.yPosition);
            PointF p2 = new PointF((float)second.xPosition, (float)second.yPosition);
            DrawLine(borderColor.IsEmpty ? backColor : borderColor, Math.Max(1, borderWidth), borderStyle, p1, p2, Color.Empty, 0);
            GraphicsPath path = new GraphicsPath();
            path.AddLine(GetAbsolutePoint(p1), GetAbsolutePoint(p2));
            return path;
        }

        public void Dispose() { }
    }

    public class ChartGraphics3D
    {
        /// <summary>Next point of the same series after the loop index in a 3D point list.</summary>
        /// <summary>Point of the 3D list that follows the given index in the same series (or the point itself when given).</summary>
        public static DataPoint3D GetNextDataPointEx(ArrayList points, int index, DataPoint3D current, ref int nextPointLoopIndex)
        {
            if (current != null) return current;
            for (int i = nextPointLoopIndex + 1; i < points.Count; i++)
            {
                DataPoint3D p = (DataPoint3D)points[i];
                if (p.index == index + 1) { nextPointLoopIndex = i; return p; }
            }
            return null;
        }
    }

    /// <summary>3D view matrix; the stand-in draws flat, so it holds no transformation.</summary>
    public class Matrix3D
    {
        /// <summary>Projects 3D points on the picture; flat drawing leaves them as they are.</summary>
        public void TransformPoints(Point3D[] points) { }
    }
}
