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


namespace Dundas.Olap.WebUIControls
{
    public class Annotation
    {
        internal AnnotationCollection owner;
        private Chart chart;
        /// <summary>The chart whose annotations collection holds the annotation, unless set.</summary>
        public Chart Chart { get { return chart ?? (owner != null ? owner.chart : null); } set { chart = value; } }
        public string Name { get; set; } = "";
        public string ToolTip { get; set; } = "";
        [TypeConverter(typeof(Dundas.Charting.WebControl.Design.AnchorPointValueConverter))]
        public DataPoint AnchorDataPoint { get; set; }
        public float AnchorOffsetX { get; set; }
        public float AnchorOffsetY { get; set; }
        public bool Visible { get; set; } = true;
        /// <summary>
        /// This stub always returns null.
        /// </summary>
        public AnnotationGroup GetAnnotationGroup() { return null; }
        public void BringToFront() { if (owner != null) { owner.Remove(this); owner.Add(this); } }
        public void SendToBack() { if (owner != null) { owner.Remove(this); owner.Insert(0, this); } }

        /// <summary>Pixel position of the anchor point (its column top) offset by the anchor offsets in percent.</summary>
        internal bool AnchorPosition(ChartGraphics g, Chart chart, out PointF position)
        {
            position = PointF.Empty;
            DataPoint p = AnchorDataPoint;
            if (p == null || p.wm == null) return false;
            Series s = p.wm;
            int ai = chart.ChartAreas.GetIndex(s.ChartArea);
            ChartArea area = ai >= 0 ? chart.ChartAreas[ai] : chart.ChartAreas.Count > 0 ? chart.ChartAreas[0] : null;
            if (area == null) return false;
            int index = s.Points.IndexOf(p);
            double x = ChartCommands.ChartElementExtensions.IsIndexed(s) ? index + 1 : p.XValue;
            double y = p.Empty ? 0 : p.YValues[0];
            PointF rel = new PointF((float)area.AxisX.GetPosition(x) + AnchorOffsetX, (float)area.AxisY.GetPosition(y) - AnchorOffsetY);
            position = g.GetAbsolutePoint(rel);
            return true;
        }
        /// <summary>
        /// The base paint draws nothing, so text, rectangle, ellipse, callout, line, arrow,
        /// polyline and polygon annotations stay invisible in this stub, while the chart engine
        /// draws them. Only ImageAnnotation overrides it to paint.
        /// </summary>
        internal virtual void Paint(ChartGraphics g, Chart chart) { }
    }

    public class AnnotationCollection : CollectionBase, IEnumerable<Annotation>
    {
        public Annotation this[int index] { get { return (Annotation)List[index]; } set { List[index] = value; } }
        internal Chart chart;
        public int Add(Annotation annotation) { annotation.owner = this; return List.Add(annotation); }
        public void Insert(int index, Annotation annotation) { annotation.owner = this; List.Insert(index, annotation); }
        public void Remove(Annotation annotation) { List.Remove(annotation); }
        /// <summary>Adds the annotation unless it is already in the collection.</summary>
        public void a(Annotation annotation) { if (!List.Contains(annotation)) Add(annotation); }
        public new IEnumerator<Annotation> GetEnumerator() { foreach (Annotation a in List) yield return a; }
    }

    /// <summary>An image from the chart images, drawn above its anchor point.</summary>
    public class ImageAnnotation : Annotation
    {
        public string Image { get; set; } = "";
        public bool AllowAnchorMoving { get; set; }
        public bool AllowMoving { get; set; }
        public bool AllowResizing { get; set; }
        public bool AllowSelecting { get; set; }
        public bool AllowTextEditing { get; set; }

        internal override void Paint(ChartGraphics g, Chart chart)
        {
            PointF pos;
            if (!Visible || chart.Images.GetIndex(Image) < 0 || !AnchorPosition(g, chart, out pos)) return;
            System.Drawing.Image img = chart.Images[Image].Image;
            RectangleF r = new RectangleF(pos.X - img.Width / 2f, pos.Y - img.Height, img.Width, img.Height);
            g.Graphics.DrawImage(img, r);
            if (ToolTip.Length > 0) ChartPainter.AddMap(chart, g, r, ToolTip, "", "");
        }
    }

    /// <summary>
    /// The group is empty here: it holds no child annotations. In the chart engine a group owns a
    /// collection of annotations and draws them together.
    /// </summary>
    public class AnnotationGroup : Annotation { }
    public class TextAnnotation : Annotation { }
    public class RectangleAnnotation : TextAnnotation { }
    public class EllipseAnnotation : RectangleAnnotation { }
    public class Border3DAnnotation : RectangleAnnotation { }
    public class CalloutAnnotation : TextAnnotation { }
    public class LineAnnotation : Annotation { }
    public class HorizontalLineAnnotation : LineAnnotation { }
    public class VerticalLineAnnotation : LineAnnotation { }
    public class ArrowAnnotation : Annotation { }
    public class PolylineAnnotation : Annotation { }
    public class PolygonAnnotation : PolylineAnnotation { }
}
