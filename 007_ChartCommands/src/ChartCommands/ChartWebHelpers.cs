/*
 * Static helpers for a web chart control. They convert between absolute and percent coordinates,
 * and round-trip series points and axis custom labels through length-prefixed binary byte arrays.
 * They also format colors and rectangles as strings, lay out chart areas against a throwaway 1x1
 * bitmap, and add scripts and stylesheets to a page. Each Serialize or Write method has a Read or
 * Deserialize partner that must consume fields in exactly the same order. The page-registration
 * methods build a key from a prefix plus the resource URL and check it first, so a resource is not
 * added twice. During a callback request they pass scripts to a layout manager found by reflection
 * in the page's Items. Many helpers read HttpContext.Current, so their results depend on the
 * request being served.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dundas.Olap.WebUIControls;

namespace ChartCommands {
internal class ChartWebHelpers
{
/// <summary>
/// Encoded script lines. BuildChartDiagnostics passes each one through StringDecoder.a and appends
/// them in array order, each on a new line.
/// </summary>
private static readonly string[] ScriptLines = new string[] {
"ᓏᓞᓗᓌᓝᓒᓘᓗᒉᓈᓈᒭᓞᓗᓍᓊᓜᒼᓌᓛᒫᓛᒲᓖᓐᒫᓊᓐᒸᓋᓓᒑᒒᒉᓤ",
"ᒉᒉᒉᓝᓑᓒᓜᒗᓊᓍᓍᒲᓖᓊᓐᓎᒉᒦᒉᓏᓞᓗᓌᓝᓒᓘᓗᒑᒉᓒᓖᓊᓐᓎᒷᓊᓖᓎᒕᒉᓒᓖᓊᓐᓎᒾᓛᓕᒉᒒᒉᓤ",
"ᒉᒉᒉᓟᓊᓛᒉᓒᓖᓐᒉᒦᒉᓗᓎᓠᒉᒲᓖᓊᓐᓎᒑᒒᒤᒉᓒᓖᓐᒗᓜᓛᓌᒉᒦᒉᓒᓖᓊᓐᓎᒾᓛᓕᒤᒉᓝᓑᓒᓜᓄᓒᓖᓊᓐᓎᒷᓊᓖᓎᓆᒉᒦᒉᓒᓖᓐᒤ",
"ᒉᒉᒉᓦᒤ",
"ᓦᒤ",
"ᓟᓊᓛᒉᓈᓈᒭᓞᓗᓍᓊᓜᒼᓌᓛᒫᓛᒲᓖᓐᒫᓊᓐᒉᒦᒉᓗᓎᓠᒉᓈᓈᒭᓞᓗᓍᓊᓜᒼᓌᓛᒫᓛᒲᓖᓐᒫᓊᓐᒸᓋᓓᒑᒒᒤ"
};

/// <summary>
/// Two-column table read row by row in BuildChartDiagnostics. Both columns are decoded through
/// StringDecoder.a, and the second column is also passed to BuildHandlerUrl.
/// </summary>
private static readonly string[,] ImageNames = new string[,] {
{"ᓋᓝᓗᓈᓛᓜᓝᓈᓍᓗ", "ᓛᓎᓜᓎᓝᓈᓣᓘᓘᓖᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓋᓝᓗᓈᓛᓜᓝ", "ᓛᓎᓜᓎᓝᓈᓣᓘᓘᓖᒗᓙᓗᓐ"},
{"ᓋᓝᓗᓈᓗᓎᓛᓈᓟᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓈᓞᓙᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓋᓝᓗᓈᓗᓎᓛᓈᓟ", "ᓜᓌᓛᓘᓕᓕᓈᓞᓙᒗᓙᓗᓐ"},
{"ᓋᓝᓗᓈᓏᓊᓛᓈᓟᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓈᓍᓘᓠᓗᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓋᓝᓗᓈᓏᓊᓛᓈᓟ", "ᓜᓌᓛᓘᓕᓕᓈᓍᓘᓠᓗᒗᓙᓗᓐ"},
{"ᓋᓝᓗᓈᓗᓎᓛᓈᓑᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓈᓕᓎᓏᓝᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓋᓝᓗᓈᓗᓎᓛᓈᓑ", "ᓜᓌᓛᓘᓕᓕᓈᓕᓎᓏᓝᒗᓙᓗᓐ"},
{"ᓋᓝᓗᓈᓏᓊᓛᓈᓑᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓈᓛᓒᓐᓑᓝᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓋᓝᓗᓈᓏᓊᓛᓈᓑ", "ᓜᓌᓛᓘᓕᓕᓈᓛᓒᓐᓑᓝᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓗᓎᓛᓈᓑᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓕᓎᓏᓝᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓗᓎᓛᓈᓑ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓕᓎᓏᓝᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓖᓒᓍᓈᓑᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓖᓒᓍᓍᓕᓎᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓖᓒᓍᓈᓑ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓖᓒᓍᓍᓕᓎᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓏᓊᓛᓈᓑᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓛᓒᓐᓑᓝᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓏᓊᓛᓈᓑ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓛᓒᓐᓑᓝᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓋᓔᓐᓈᓑᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓜᓝᓛᓎᓝᓌᓑᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓋᓔᓐᓈᓑ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓜᓝᓛᓎᓝᓌᓑᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓗᓎᓛᓈᓟᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓝᓘᓙᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓗᓎᓛᓈᓟ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓝᓘᓙᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓖᓒᓍᓈᓟᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓖᓒᓍᓍᓕᓎᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓖᓒᓍᓈᓟ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓖᓒᓍᓍᓕᓎᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓏᓊᓛᓈᓟᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓋᓘᓝᓝᓘᓖᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓏᓊᓛᓈᓟ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓋᓘᓝᓝᓘᓖᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓋᓔᓐᓈᓟᓈᓍᓗ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓜᓝᓛᓎᓝᓌᓑᓈᓘᓗᒗᓙᓗᓐ"},
{"ᓝᓖᓋᓈᓋᓔᓐᓈᓟ", "ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓜᓝᓛᓎᓝᓌᓑᒗᓙᓗᓐ"},
{"ᓎᓖᓙᓝᓢ", "ᓎᓖᓙᓝᓢᒗᓐᓒᓏ"},
{"ᓗᓘᓝᓈᓛᓎᓗᓍᓎᓛᓎᓍ", "ᒷᓘᓝᒻᓎᓗᓍᓎᓛᓎᓍᒗᓐᓒᓏ"}
};

/// <summary>
/// Acts only at design time, when the control has a Site that supplies an IDesignerHost; at run
/// time Site is null and nothing happens. An OlapChartDesigner is told through its own MarkDirty,
/// while any other ControlDesigner gets its IsDirty flag set.
/// </summary>
internal static void MarkDesignerDirty(Control control) {
if (control.Site != null) {
IDesignerHost host = control.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
if (host != null) {
ControlDesigner designer = host.GetDesigner(control) as ControlDesigner;
if (designer != null) {
if(designer is OlapChartDesigner)
{
((OlapChartDesigner)designer).MarkDirty();
}
else
{
// Only changes the flag from false to true; a designer that is already dirty is left untouched.
if( !designer.IsDirty )
{
designer.IsDirty = true;
}
}

}
}
}

}

/// <summary>
/// Percent values run from 0 to 100 of (size - 1), so 100% lands on the last pixel. The result is
/// then shifted by the bounds origin. Example: bounds (10,20,101,51) and percent (50,50,10,20) give
/// X=50, Y=25, W=10, H=10, and after the offset the result is (60,45,10,10).
/// </summary>
internal static RectangleF ScaleRectangleByPercent(RectangleF bounds,RectangleF percent) {
RectangleF result = RectangleF.Empty;
result.X = percent.X * ( bounds.Width - 1) / 100.0f;
result.Y = percent.Y * ( bounds.Height - 1) / 100.0f;
result.Width = percent.Width * ( bounds.Width - 1) / 100.0f;
result.Height = percent.Height * ( bounds.Height - 1) / 100.0f;
result.Offset(bounds.Location);
return result;
}

/// <summary>
/// Same scaling as ScaleRectangleByPercent but for a size, so no offset is applied. Example: bounds
/// 101x51 at 10%x20% gives 10x10.
/// </summary>
internal static SizeF ScaleSizeByPercent(SizeF bounds,SizeF percent) {
SizeF result = SizeF.Empty;
result.Width = percent.Width * ( bounds.Width - 1) / 100.0f;
result.Height = percent.Height * ( bounds.Height - 1) / 100.0f;
return result;
}

/// <summary>
/// Divides each absolute value by (size - 1) and multiplies by 100, then adds bounds.Location to
/// the resulting percent X and Y. A bounds width or height of 1 divides by zero in float
/// arithmetic, giving infinity or NaN rather than an exception.
/// </summary>
internal static RectangleF ToPercentRectangle(RectangleF bounds,RectangleF absolute) {
RectangleF result = RectangleF.Empty;
result.X = absolute.X * 100.0f / (float)( bounds.Width - 1);
result.Y = absolute.Y * 100.0f / (float)( bounds.Height - 1);
result.Width = absolute.Width * 100.0f / (float)( bounds.Width - 1);
result.Height = absolute.Height * 100.0f / (float)( bounds.Height - 1);
result.Offset(bounds.Location);
return result;
}

/// <summary>
/// Builds a ChartGraphics that draws onto the supplied Graphics while copying the chart image's
/// anti-aliasing, soft-shadow and text-rendering settings. LayoutChart uses it to measure against a
/// 1x1 bitmap.
/// </summary>
internal static ChartGraphics CreateChartGraphics(Graphics graphics,Chart chart) {
ChartImage chartImage = chart.atv;
ChartGraphics chartGraphics = new ChartGraphics(chartImage.op);
chartGraphics.a(chartImage.op.a(), chartImage.op.b());
chartGraphics.Graphics = graphics;
chartGraphics.a(chartImage.AntiAliasing);
chartGraphics.bik = chartImage.SoftShadows;
chartGraphics.TextRenderingHint = chartImage.cwo();
return chartGraphics;
}

/// <summary>
/// Percent form of a size, using the same (size - 1) divisor as ToPercentRectangle. A dimension of
/// 1 yields infinity or NaN.
/// </summary>
public static SizeF ToPercentSize(SizeF bounds,SizeF absolute) {
SizeF result = SizeF.Empty;
result.Width = absolute.Width * 100.0f / (float)( bounds.Width - 1);
result.Height = absolute.Height * 100.0f / (float)( bounds.Height - 1);
return result;
}

/// <summary>
/// Produces invariant-culture "X:Y:Width:Height" text, for example "1.5:2:30:40", which
/// ParseRectangleF reads back.
/// </summary>
internal static string RectangleFToString(RectangleF rectangle) {
return rectangle.X.ToString(CultureInfo.InvariantCulture) + ":" + rectangle.Y.ToString(CultureInfo.InvariantCulture) + ":" + rectangle.Width.ToString(CultureInfo.InvariantCulture) + ":" + rectangle.Height.ToString(CultureInfo.InvariantCulture);
}

/// <summary>
/// Expects at least four colon-separated invariant-culture numbers; extra fields are ignored. Fewer
/// fields throw IndexOutOfRangeException, and non-numeric text throws FormatException.
/// </summary>
internal static RectangleF ParseRectangleF(string text) {
RectangleF rectangle = RectangleF.Empty;
string[] parts = text.Split(new char[]{':'});
rectangle.X = float.Parse( parts[0] , CultureInfo.InvariantCulture);
rectangle.Y = float.Parse( parts[1] , CultureInfo.InvariantCulture);
rectangle.Width = float.Parse( parts[2] , CultureInfo.InvariantCulture);
rectangle.Height = float.Parse( parts[3] , CultureInfo.InvariantCulture);
return rectangle;
}

/// <summary>
/// Integer counterpart of RectangleFToString; pairs with ParseRectangle.
/// </summary>
internal static string RectangleToString(Rectangle rectangle) {
return rectangle.X.ToString(CultureInfo.InvariantCulture) + ":" + rectangle.Y.ToString(CultureInfo.InvariantCulture) + ":" + rectangle.Width.ToString(CultureInfo.InvariantCulture) + ":" + rectangle.Height.ToString(CultureInfo.InvariantCulture);
}

/// <summary>
/// Same rules as ParseRectangleF, but each field must be an integer, so "1.5" throws
/// FormatException.
/// </summary>
internal static Rectangle ParseRectangle(string text) {
Rectangle rectangle = Rectangle.Empty;
string[] parts = text.Split(new char[]{':'});
rectangle.X = int.Parse( parts[0] , CultureInfo.InvariantCulture);
rectangle.Y = int.Parse( parts[1] , CultureInfo.InvariantCulture);
rectangle.Width = int.Parse( parts[2] , CultureInfo.InvariantCulture);
rectangle.Height = int.Parse( parts[3] , CultureInfo.InvariantCulture);
return rectangle;
}

/// <summary>
/// Layout: an int series count, then for each series its name as a length-prefixed string followed
/// by the block written by WriteDataPoints. DeserializeSeriesPoints reads this back.
/// </summary>
internal static byte[] SerializeSeriesPoints(Chart chart) {
byte[] data;
using (MemoryStream stream = new MemoryStream())
{
BinaryWriter writer = new BinaryWriter(stream);
writer.Write(chart.Series.Count);
foreach (Series series in chart.Series)
{
writer.Write(series.Name);
WriteDataPoints(series.Points, writer);
}
data = stream.ToArray();
}
return data;
}

/// <summary>
/// Reads the SerializeSeriesPoints layout. Series found by name have their points replaced, because
/// ReadDataPoints clears them first.
/// </summary>
internal static void DeserializeSeriesPoints(Chart chart,byte[] data) {
using (MemoryStream stream = new MemoryStream(data))
{
BinaryReader reader = new BinaryReader(stream);
int seriesCount = reader.ReadInt32();
for(int index = 0;index < seriesCount;index++)
{
string seriesName = reader.ReadString();
Series series = new Series();
// When the name is not in the chart, the points are still read into a detached Series so the
// stream stays aligned for the series that follow.
if(chart.Series.GetIndex(seriesName) != -1)
{
series = chart.Series[seriesName];
}
ReadDataPoints(series.Points, reader);
}
}
}

/// <summary>
/// Clears the collection, then reads an int count and that many point records.
/// </summary>
internal static void ReadDataPoints(DataPointCollection points,BinaryReader reader) {
points.Clear();
int count = reader.ReadInt32();
for(int index = 0;index < count;index++)
{
points.Add(ReadDataPoint(reader));
}
}

/// <summary>
/// Writes the point count, then each point in index order, so ReadDataPoints can rebuild them in
/// the same order.
/// </summary>
internal static void WriteDataPoints(DataPointCollection points,BinaryWriter writer) {
int count = points.Count;
writer.Write(count);
for(int index = 0;index < count;index++)
{
WriteDataPoint((DataPoint)points.bzc[index], writer);
}
}

/// <summary>
/// Record layout: X as a double, the Y count as an int, the Y doubles, an int flags word, and
/// optionally an ObjectStateFormatter payload. BitVector32's int indexer treats 1, 2, 4 and 8 as
/// bit masks. The first three restore boolean members, and 8 signals that a Hashtable payload
/// follows.
/// </summary>
internal static DataPoint ReadDataPoint(BinaryReader reader) {
DataPoint point = new DataPoint();
point.XValue = reader.ReadDouble();
double[] yValues = new double[reader.ReadInt32()];
for(int index = 0;index < yValues.Length;index++)
{
yValues[index] = reader.ReadDouble();
}
point.YValues = yValues;
BitVector32 flags = new BitVector32(reader.ReadInt32());
point.wl = flags[1];
point.b = flags[2];
point.c = flags[4];
// The payload is read straight from BaseStream, so it must sit immediately after the flags word,
// just as WriteDataPoint writes it.
if(flags[8])
{
ObjectStateFormatter formatter = new ObjectStateFormatter();
point.wn = (Hashtable)formatter.Deserialize(reader.BaseStream);
}
return point;
}

/// <summary>
/// Mirrors ReadDataPoint field for field. Example: X=1 with Y values {5,6} and an empty table takes
/// 8 + 4 + 16 + 4 = 32 bytes.
/// </summary>
internal static void WriteDataPoint(DataPoint point,BinaryWriter writer) {
writer.Write(point.XValue);
double[] yValues = point.YValues;
writer.Write(yValues.Length);
for(int index = 0;index < yValues.Length;index++)
{
writer.Write(yValues[index]);
}
BitVector32 flags = new BitVector32(0);
flags[1] = point.wl;
flags[2] = point.b;
flags[4] = point.c;
// Bit 8 is set only for a non-empty table; for an empty one no payload is written and the reader
// leaves that member as a new point has it.
flags[8] = point.wn.Count > 0;
writer.Write(flags.Data);
if(flags[8])
{
ObjectStateFormatter formatter = new ObjectStateFormatter();
formatter.Serialize(writer.BaseStream, point.wn);
}
}

/// <summary>
/// Writes "#RRGGBB" in uppercase hex and drops alpha, so Color.Red becomes "#FF0000". An empty
/// color becomes "", which ParseHexColor turns back into Color.Empty.
/// </summary>
internal static string ColorToString(Color color) {
if(color.IsEmpty)
{
return "";
}
return "#" + color.R.ToString("X2", null) + color.G.ToString("X2", null) + color.B.ToString("X2", null);
}

/// <summary>
/// Only text that starts with '#' and is exactly 7 characters is parsed; anything else, including
/// null or "", returns Color.Empty. Non-hex digits make Convert.ToInt32 throw FormatException.
/// Parsed colors are fully opaque.
/// </summary>
internal static Color ParseHexColor(string text) {
if((text != null) && (text.Length > 0) && (text[0] == '#'))
{
if(text.Length == 7)
{
return Color.FromArgb(Convert.ToInt32(text.Substring(1, 2), 16), Convert.ToInt32(text.Substring(3, 2), 16), Convert.ToInt32(text.Substring(5, 2), 16));
}
}
return Color.Empty;
}

/// <summary>
/// Same as ColorToString but without the leading '#', for example "FF0000".
/// </summary>
internal static string ColorToRgbString(Color color) {
if(color.IsEmpty)
{
return "";
}
byte red = color.R;
return red.ToString("X2", null) + color.G.ToString("X2", null) + color.B.ToString("X2", null);
}

/// <summary>
/// Accepts exactly six hex digits with no '#'; any other length returns Color.Empty, and invalid
/// digits throw FormatException.
/// </summary>
internal static Color ParseRgbColor(string text) {
if((text != null) && (text.Length > 0))
{
if(text.Length == 6)
{
return Color.FromArgb(Convert.ToInt32(text.Substring(0, 2), 16), Convert.ToInt32(text.Substring(2, 2), 16), Convert.ToInt32(text.Substring(4, 2), 16));
}
}
return Color.Empty;
}

/// <summary>
/// Layout: an int area count, then for each area its name followed by one custom-label block per
/// axis in area.Axes. No axis count is written, so the reader depends on each named area having the
/// same axes in the same order.
/// </summary>
internal static byte[] SerializeChartAreaAxes(Chart chart) {
byte[] data;
using (MemoryStream stream = new MemoryStream())
{
BinaryWriter writer = new BinaryWriter(stream);
writer.Write(chart.ChartAreas.Count);
foreach (ChartArea area in chart.ChartAreas)
{
writer.Write(area.Name);
foreach (Axis axis in area.Axes)
{
WriteCustomLabels(axis.CustomLabels, writer);
}
}
data = stream.ToArray();
}
return data;
}

/// <summary>
/// Writes the label count, then each label in index order.
/// </summary>
internal static void WriteCustomLabels(CustomLabelsCollection labels,BinaryWriter writer) {
int count = labels.Count;
writer.Write(count);
for(int index = 0;index < count;index++)
{
WriteCustomLabel(labels[index], writer);
}
}

/// <summary>
/// The field order here must match ReadCustomLabel exactly. Enums are written by name and colors as
/// "#RRGGBB" or "". BinaryWriter.Write throws ArgumentNullException for any string property that is
/// null.
/// </summary>
internal static void WriteCustomLabel(CustomLabel label,BinaryWriter writer) {
writer.Write(label.From);
writer.Write(label.To);
writer.Write(label.Name);
writer.Write(label.Text);
writer.Write(label.RowIndex);
writer.Write(label.Row.ToString());
writer.Write(label.ToolTip);
writer.Write(label.MapAreaAttributes);
writer.Write(label.GridTick.ToString());
writer.Write(label.Href);
writer.Write(label.LabelMark.ToString());
writer.Write(ChartWebHelpers.ColorToString(label.MarkColor));
writer.Write(ChartWebHelpers.ColorToString(label.TextColor));
writer.Write(label.Image);
writer.Write(label.ImageHref);
writer.Write(ChartWebHelpers.ColorToString(label.ImageTranspColor));
writer.Write(label.ImageMapAreaAttributes);
}

/// <summary>
/// Finds each area by the stored name and reads one label block per axis, in the axis order of that
/// area.
/// </summary>
internal static void DeserializeChartAreaAxes(Chart chart,byte[] data) {
using (MemoryStream stream = new MemoryStream(data))
{
BinaryReader reader = new BinaryReader(stream);
int areaCount = reader.ReadInt32();
for(int index = 0;index < areaCount;index++)
{
string areaName = reader.ReadString();
ChartArea area = chart.ChartAreas[areaName];
foreach (Axis axis in area.Axes)
{
ReadCustomLabels(axis.CustomLabels, reader);
}
}
}
}

/// <summary>
/// Replaces the axis's existing labels with the count and records that follow.
/// </summary>
internal static void ReadCustomLabels(CustomLabelsCollection labels,BinaryReader reader) {
labels.Clear();
int count = reader.ReadInt32();
for(int index = 0;index < count;index++)
{
labels.Add(ReadCustomLabel(reader));
}
}

/// <summary>
/// Enum names are restored with Enum.Parse, so a name that no longer exists in LabelRow, GridTick
/// or LabelMark throws ArgumentException. Colors go through ParseHexColor, so "" comes back as
/// Color.Empty.
/// </summary>
internal static CustomLabel ReadCustomLabel(BinaryReader reader) {
CustomLabel label = new CustomLabel();
label.From = reader.ReadDouble();
label.To = reader.ReadDouble();
label.Name = reader.ReadString();
label.Text = reader.ReadString();
label.RowIndex = reader.ReadInt32();
label.Row = (LabelRow)Enum.Parse(typeof(LabelRow), reader.ReadString());
label.ToolTip = reader.ReadString();
label.MapAreaAttributes = reader.ReadString();
label.GridTick = (GridTick)Enum.Parse(typeof(GridTick), reader.ReadString());
label.Href = reader.ReadString();
label.LabelMark = (LabelMark)Enum.Parse(typeof(LabelMark), reader.ReadString());
label.MarkColor = ChartWebHelpers.ParseHexColor(reader.ReadString());
label.TextColor = ChartWebHelpers.ParseHexColor(reader.ReadString());
label.Image = reader.ReadString();
label.ImageHref = reader.ReadString();
label.ImageTranspColor = ChartWebHelpers.ParseHexColor(reader.ReadString());
label.ImageMapAreaAttributes = reader.ReadString();
return label;
}

/// <summary>
/// Produces LosFormatter text that can be carried in a page field; DeserializeFromLosString turns
/// it back into the object.
/// </summary>
internal static string SerializeToLosString(object value) {
LosFormatter formatter = new LosFormatter();
using (StringWriter writer = new StringWriter())
{
formatter.Serialize(writer, value);
return writer.ToString();
}
}

internal static object DeserializeFromLosString(string text) {
LosFormatter formatter = new LosFormatter();
return formatter.Deserialize(text);
}

/// <summary>
/// BinaryFormatter bytes encoded as Base64. The object graph must be serializable, otherwise
/// SerializationException is thrown.
/// </summary>
internal static string SerializeBinaryToBase64(object value) {
using (MemoryStream stream = new MemoryStream())
{
BinaryFormatter formatter = new BinaryFormatter();
formatter.Serialize(stream, value);
return System.Convert.ToBase64String(stream.ToArray());
}
}

/// <summary>
/// Reverses SerializeBinaryToBase64. Text that is not valid Base64 throws FormatException before
/// any deserializing.
/// </summary>
internal static object DeserializeBinaryFromBase64(string text) {
using (MemoryStream stream = new MemoryStream(System.Convert.FromBase64String(text)))
{
BinaryFormatter formatter = new BinaryFormatter();
return formatter.Deserialize(stream);
}
}

/// <summary>
/// Pairs X with X2 and Y with Y2 in both directions, reading the result from the object held in rj.
/// Returns null when rj is null or the axis type is not one of those four.
/// </summary>
internal static Axis GetOppositeAxis(Axis axis) {
if (axis.rj != null)
{
switch (axis.Type)
{
case AxisName.X:
return axis.rj.AxisX2;
case AxisName.Y:
return axis.rj.AxisY2;
case AxisName.X2:
return axis.rj.AxisX;
case AxisName.Y2:
return axis.rj.AxisY;
}
}
return null;
}

/// <summary>
/// Does nothing unless forceLayout is set or some area has an empty position rectangle. Measuring
/// runs against a 1x1 bitmap, in this order: per-area calls on each visible area, a chart-wide
/// Resize, extra work for 3D areas whose g flag is false, a second Resize only if such an area was
/// visible, and then two final calls on each visible area.
/// </summary>
internal static void LayoutChart(Chart chart,bool forceLayout) {
bool hasEmptyArea = false;
foreach (ChartArea area in chart.ChartAreas)
{
if (((ChartElement)area).a().ToRectangleF().IsEmpty)
{
hasEmptyArea = true;
break;
}
}
if (hasEmptyArea || forceLayout)
{
using (Bitmap bitmap = new Bitmap(1, 1))
{
using (Graphics graphics = Graphics.FromImage(bitmap))
{
ChartGraphics chartGraphics = ChartWebHelpers.CreateChartGraphics(graphics, chart);
bool needsSecondResize = false;
chart.atv.op.cpr = chartGraphics;
chart.atv.og = chartGraphics;
foreach (ChartArea area in chart.ChartAreas)
{
if (area.Visible)
{
area.b();
area.dap();
area.g();
if (area.Area3DStyle.Enable3D && !((ChartAreaAxes)area).g)
{
needsSecondResize = true;
}
}
}
chart.atv.Resize(chartGraphics, needsSecondResize);
foreach (ChartArea area in chart.ChartAreas)
{
if (area.Area3DStyle.Enable3D && !((ChartAreaAxes)area).g && area.Visible)
{
((ChartArea3D)area).a(chartGraphics);
area.g();
}
}
if (needsSecondResize)
{
chart.atv.Resize(chartGraphics);
}
foreach (ChartArea area in chart.ChartAreas)
{
if (area.Visible)
{
area.dag();
area.daq();
}
}
}
}
}
}

/// <summary>
/// Gives "ReportHtmlControl" to HtmlControls with no class attribute and to WebControls with an
/// empty CssClass; classes already set are kept. It then descends depth-first into all children,
/// including children of controls of other types.
/// </summary>
internal static void ApplyDefaultCssClassRecursive(Control control) {
if(control is HtmlControl)
{
HtmlControl htmlControl = (HtmlControl)control;
if(String.IsNullOrEmpty(htmlControl.Attributes["class"]))
{
htmlControl.Attributes["class"] = "ReportHtmlControl";
}
}
else
if(control is WebControl)
{
WebControl webControl = (WebControl)control;
if(String.IsNullOrEmpty(webControl.CssClass))
{
webControl.CssClass = "ReportHtmlControl";
}
}
if(control.Controls.Count > 0)
{
for (int index = 0; index < control.Controls.Count; index++)
{
ApplyDefaultCssClassRecursive(control.Controls[index]);
}
}
}

/// <summary>
/// Maps Bmp, Jpeg and Png directly; any other ChartImageType falls back to Png.
/// </summary>
internal static System.Drawing.Imaging.ImageFormat ToImageFormat(ChartImageType imageType) {
ImageFormat format = ImageFormat.Png;
ChartImageType type = imageType;
switch (type)
{
case ChartImageType.Bmp:
format = ImageFormat.Bmp;
break;
case ChartImageType.Jpeg:
format = ImageFormat.Jpeg;
break;
case ChartImageType.Png:
format = ImageFormat.Png;
break;
}
return format;
}

/// <summary>
/// Y is 4 by default and 3 for styles whose names start with UserDefined, TitleRegion or
/// PlotRegion. X is always 0.
/// </summary>
internal static System.Drawing.Point GetBorderSkinYOffset(BorderSkinStyle style) {
System.Drawing.Point offset = new System.Drawing.Point(0, 4);
string styleName = style.ToString();
if (styleName.StartsWith("UserDefined"))
{
offset.Y = 3;
}
else if (styleName.StartsWith("TitleRegion"))
{
offset.Y = 3;
}
else if (styleName.StartsWith("PlotRegion"))
{
offset.Y = 3;
}
return offset;
}

/// <summary>
/// X is -6 unless the style name starts with UserDefined or PlotRegion, in which case it is 0. Y is
/// always 0.
/// </summary>
internal static System.Drawing.Point GetBorderSkinXOffset(BorderSkinStyle style) {
System.Drawing.Point offset = new System.Drawing.Point(0, 0);
string styleName = style.ToString();
if (!styleName.StartsWith("UserDefined") && !styleName.StartsWith("PlotRegion"))
{
offset.X = -6;
}
return offset;
}

/// <summary>
/// With GenerateEmptyAlternateText set, the image renders an empty alt attribute instead of
/// omitting it.
/// </summary>
internal static System.Web.UI.WebControls.Image CreateEmptyImage() {
System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
image.GenerateEmptyAlternateText = true;
return image;
}

/// <summary>
/// Writes only when the file does not exist yet or ChartHttpHandler.IsOutsideRequest returns true.
/// In the second case File.Create overwrites an existing file. An IOException is rethrown
/// unchanged.
/// </summary>
internal static void SaveBytesToFile(byte[] data,string fileName) {
if(!File.Exists( fileName ) || ChartHttpHandler.IsOutsideRequest())
{
try
{
using (FileStream stream = File.Create(fileName))
{
stream.Write(data, 0, data.Length);
}
}
catch (IOException)
{
throw;
}
}
}

/// <summary>
/// Leaves "" and paths ending in '\' or '/' unchanged; otherwise appends a backslash, so "C:\temp"
/// becomes "C:\temp\".
/// </summary>
internal static string AppendTrailingSeparator(string path) {
if(path.Length == 0)
{
return path;
}
if((path.EndsWith(@"\")) || (path.EndsWith("/")))
{
return path;
}
return path + @"\";
}

/// <summary>
/// Backslashes become '/' only when a separator has to be appended, so "a\b" becomes "a/b/" while
/// "a\b\" is returned as it is.
/// </summary>
internal static string NormalizeTrailingSeparator(string path) {
if(path.Length == 0)
{
return path;
}
if((path.EndsWith(@"\")) || (path.EndsWith(@"/")))
{
return path;
}
return path.Replace(@"\", "/") + "/";
}

/// <summary>
/// The separator goes between names and never after the last one; an empty array gives "".
/// </summary>
internal static string JoinChartTypes(SeriesChartType[] chartTypes,string separator) {
StringBuilder builder = new StringBuilder();
for(int index = 0;index < chartTypes.Length;index++)
{
builder.Append(chartTypes[index].ToString());
if(index < (chartTypes.Length - 1))
{
builder.Append(separator);
}
}
return builder.ToString();
}

/// <summary>
/// Same joining rule as JoinChartTypes. A null element throws NullReferenceException from ToString.
/// </summary>
internal static string JoinObjects(object[] values,string separator) {
StringBuilder builder = new StringBuilder();
for(int index = 0;index < values.Length;index++)
{
builder.Append(values[index].ToString());
if(index < (values.Length - 1))
{
builder.Append(separator);
}
}
return builder.ToString();
}

/// <summary>
/// Returns -1 for null, empty or unparseable text, so a parsed "-1" cannot be told apart from a
/// failure.
/// </summary>
internal static int ParseIntOrMinusOne(string text) {
if(!string.IsNullOrEmpty(text))
{
try
{
return int.Parse( text , CultureInfo.InvariantCulture);
}
catch
{
}
}
return -1;
}

/// <summary>
/// Returns NaN for null, empty or unparseable text, using invariant culture so "1.5" parses
/// everywhere.
/// </summary>
internal static double ParseDoubleOrNaN(string text) {
if(!string.IsNullOrEmpty(text))
{
try
{
return double.Parse( text , CultureInfo.InvariantCulture);
}
catch
{
}
}
return double.NaN;
}

/// <summary>
/// True when there is no HttpContext, as outside a request, or when the request's browser is
/// reported as "IE".
/// </summary>
internal static bool IsNonStandardBrowser() {
if(HttpContext.Current == null)
{
return true;
}
else
if((HttpContext.Current != null) && (HttpContext.Current.Request.Browser.Browser == "IE"))
{
return true;
}
return false;
}

/// <summary>
/// False only when a request exists, the browser is "IE" and its major version is below 7;
/// everything else counts as supported.
/// </summary>
internal static bool IsBrowserVersionSupported() {
if(((IsNonStandardBrowser()) && (HttpContext.Current != null)) && (HttpContext.Current.Request.Browser.MajorVersion < 7))
{
return false;
}
return true;
}

/// <summary>
/// Doubled braces are literal braces in string.Format. The bool prints as "True" or "False". For
/// example ("t1","Left",true,(3,4)) gives
/// {"tab":"t1","vertical":"True","hotPointX":3,"hotPointY":4,"align":"Left"}.
/// </summary>
internal static string BuildMapAreaString(string tab,string align,bool vertical,System.Drawing.Point hotPoint) {
return string.Format("{{\"tab\":\"{0}\",\"vertical\":\"{1}\",\"hotPointX\":{2},\"hotPointY\":{3},\"align\":\"{4}\"}}", tab, vertical, hotPoint.X, hotPoint.Y, align);
}

/// <summary>
/// The name is the chart's UniqueID, and the checksum is CommandPrefix, an underscore and the
/// argument.
/// </summary>
internal static string BuildCallbackScript(Chart chart,string argument) {
return string.Format("{{\"name\":\"{0}\",\"checksum\":\"{1}\"}}", chart.UniqueID, ChartCallbackManager.CommandPrefix + "_" + argument.Replace("\"", "\""));
}

/// <summary>
/// An alignment ending in "Left" becomes "Right" for Left docking and "Top" otherwise. One ending
/// in "Bottom" becomes "Top" for Left docking and "Right" otherwise. The checks are case-sensitive,
/// so "Top-left" stays as it is. Example: ("Top","BottomLeft") gives "TopWithTop".
/// </summary>
internal static string ResolveDockingValue(string docking,string alignment) {
if(alignment.EndsWith("Left"))
{
alignment = "Left" == docking ? "Right" : "Top";
}
if(alignment.EndsWith("Bottom"))
{
alignment = "Left" == docking ? "Top" : "Right";
}
if(alignment.EndsWith("Top-left"))
{
alignment = "Top-left";
}
return docking + "With" + alignment;
}

/// <summary>
/// values must hold at least two entries; docking is parsed from values[0] without regard to case.
/// For Left docking, "Top" turns into "Bottom" and then into "Right", giving MiddleRight. For other
/// docking, "Top" gives MiddleLeft and "Right" gives MiddleRight. A name that is not a
/// ContentAlignment member throws ArgumentException.
/// </summary>
internal static void ParseDockingAndAlignment(string[] values,out Docking docking,out System.Drawing.ContentAlignment alignment) {
docking = (Docking)Enum.Parse(typeof(Docking), values[0], true);
string alignmentName = values[1];
if(docking == Docking.Left)
{
alignmentName = alignmentName.Replace("Right", "Left").Replace("Top", "Bottom");
}
else
{
alignmentName = alignmentName.Replace("Right", "Bottom").Replace("Top", "Left");
}
alignment = (System.Drawing.ContentAlignment)Enum.Parse(typeof(System.Drawing.ContentAlignment), "Middle" + alignmentName.Replace("Bottom", "Right"), true);
}

/// <summary>
/// Both parts are parsed without regard to case; the alignment must name a StringAlignment member
/// such as Near, Center or Far.
/// </summary>
internal static void ParseLegendDocking(string[] values,out LegendDocking docking,out System.Drawing.StringAlignment alignment) {
docking = (LegendDocking)Enum.Parse(typeof(LegendDocking), values[0], true);
string alignmentName = values[1];
alignment = (System.Drawing.StringAlignment)Enum.Parse(typeof(System.Drawing.StringAlignment), alignmentName, true);
}

/// <summary>
/// Looks up a public property by exact name on the runtime type. Null is returned both when the
/// property is missing and when its value is null.
/// </summary>
internal static object GetPropertyValue(object target,string propertyName) {
PropertyInfo property = target.GetType().GetProperty(propertyName);
if(property != null)
{
return property.GetValue(target, null);
}
return null;
}

/// <summary>
/// A missing property is silently ignored; a value of the wrong type makes SetValue throw
/// ArgumentException.
/// </summary>
internal static void SetPropertyValue(object target,string propertyName,object value) {
PropertyInfo property = target.GetType().GetProperty(propertyName);
if(property != null)
{
property.SetValue(target, value, null);
}
}

/// <summary>
/// Tries FindControl first, then a public or non-public instance field on the container's type,
/// matched without regard to case. Null or empty names return null.
/// </summary>
internal static object FindControlOrField(Control container,string name) {
if((name != null) && (name.Length > 0))
{
object found = container.FindControl(name);
if(found != null)
{
return found;
}
Type containerType = container.GetType();
FieldInfo field = containerType.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.IgnoreCase | BindingFlags.Instance);
if(field != null)
{
return field.GetValue(container);
}
}
return null;
}

/// <summary>
/// When busy, no-context or IE requests get position:relative and other browsers get 100% width and
/// height, and onmousemove gets "RenderDropShadows();" in front. Only an attribute exactly equal to
/// that call stays a single call; any other existing text gets it prepended. Clearing removes the
/// three style entries but leaves onmousemove as it is.
/// </summary>
internal static void SetBusyState(WebControl control,bool busy) {
if( control != null )
{
if(busy)
{
if(IsNonStandardBrowser())
{
control.Attributes.CssStyle["position"] = "relative";
}
else
{
control.Attributes.CssStyle["width"] = "100%";
control.Attributes.CssStyle["height"] = "100%";
}
if(control.Attributes["onmousemove"] != "RenderDropShadows();")
{
control.Attributes["onmousemove"] = "RenderDropShadows();" + control.Attributes["onmousemove"];
}
else
{
control.Attributes["onmousemove"] = "RenderDropShadows();";
}
}
else
{
control.Attributes.CssStyle.Remove("width");
control.Attributes.CssStyle.Remove("height");
control.Attributes.CssStyle.Remove("position");
}
}
}

/// <summary>
/// Keyed by "ChartScripts_" plus the URL. If the page has a server-side header, the script is
/// either passed to a layout manager during a callback or added to the header as a pass-through
/// Literal whose ID is the key. The header's FindControl check stops it being added twice.
/// </summary>
internal static void RegisterPageScriptBlock(System.Web.UI.Page page,string scriptUrl) {
string key = "ChartScripts_" + scriptUrl;
bool registeredInHeader = false;
string script = string.Format("\t\n<script language='javascript' src='{0}'>{1}</script>\t\n", page.ResolveUrl(scriptUrl), Environment.NewLine);
if(page.Header != null)
{
if(page.Header.FindControl(key) == null)
{
object layoutManager = GetCurrentChartPageItem();
if(layoutManager != null)
{
bool isCallback = IsAjaxCallbackRequest();
if(isCallback)
{
InvokeCallbackMethod(layoutManager, page, typeof(Chart), key, script, false);
}
}
else
{
System.Web.UI.WebControls.Literal literal = new System.Web.UI.WebControls.Literal();
literal.Mode = System.Web.UI.WebControls.LiteralMode.PassThrough;
literal.Text = script;
literal.ID = key;
page.Header.Controls.Add(literal);
}
}
// Set whenever a header exists, even when nothing was added, so the fallback below runs only for
// pages without a server-side header.
registeredInHeader = true;
}
if((!registeredInHeader) && (page.IsClientScriptBlockRegistered(key) == false))
{
page.RegisterClientScriptBlock(key, script);
}
}

/// <summary>
/// Uses the same key prefix as RegisterPageScriptBlock, but the startup-script registry is
/// separate, so both can hold the same URL.
/// </summary>
internal static void RegisterStartupScriptBlock(System.Web.UI.Page page,string scriptUrl) {
string key = "ChartScripts_" + scriptUrl;
string script = string.Format("\t\n<script language='javascript' src='{0}'>{1}</script>\t\n", page.ResolveUrl(scriptUrl), Environment.NewLine);
if(page.IsStartupScriptRegistered(key) == false)
{
page.RegisterStartupScript(key, script);
}
}

/// <summary>
/// Adds a stylesheet link keyed by "ChartStyles_" plus the URL. During a callback the link is
/// wrapped in a CustomRenderedControl CDATA element and handed to InvokeCallbackMethod with a null
/// manager, so that method looks the manager up itself.
/// </summary>
internal static void RegisterCallbackScriptBlock(System.Web.UI.Page page,string styleUrl) {
string key = "ChartStyles_" + styleUrl;
bool registeredInHeader = false;
string link = string.Format("\t\n<link rel='STYLESHEET' type='text/css' href='{0}'/>{1}\t\n", page.ResolveUrl(styleUrl), Environment.NewLine);
if(page.Header != null)
{
if(page.Header.FindControl(key) == null)
{
if(IsAjaxCallbackRequest())
{
link = link.Replace(Environment.NewLine, "");
string callbackScript = string.Format("<CustomRenderedControl><![CDATA[<link rel='STYLESHEET' type='text/css' href='{0}'/>]]></CustomRenderedControl>", page.ResolveUrl(styleUrl));
InvokeCallbackMethod(null, page, typeof(Chart), key, callbackScript, true);
}
else
{
System.Web.UI.WebControls.Literal literal = new System.Web.UI.WebControls.Literal();
literal.Mode = System.Web.UI.WebControls.LiteralMode.PassThrough;
literal.Text = link;
literal.ID = key;
page.Header.Controls.Add(literal);
}
}
registeredInHeader = true;
}
if((!registeredInHeader) && (page.IsClientScriptBlockRegistered(key) == false))
{
page.RegisterClientScriptBlock(key, link);
}
}

/// <summary>
/// The key comes from the style text's GetHashCode, so identical text maps to the same key within
/// one process and is added only once.
/// </summary>
internal static void RegisterHashedScriptBlock(System.Web.UI.Page page,string styles) {
string key = "ReportStyles_" + styles.GetHashCode().ToString();
bool registeredInHeader = false;
string block = string.Format("\t\n<style type='text/css'>{0}</style>\t\n", styles, Environment.NewLine);
System.Web.UI.WebControls.Literal literal;
if(page.Header != null)
{
if(page.Header.FindControl(key) == null)
{
literal = new System.Web.UI.WebControls.Literal();
literal.Text = block;
literal.ID = key;
page.Header.Controls.Add(literal);
}
registeredInHeader = true;
}
if((!registeredInHeader) && (page.IsClientScriptBlockRegistered(key) == false))
{
page.RegisterClientScriptBlock(key, block);
}
}

/// <summary>
/// Works only when the current handler is a Page. The unused GetCallbackEventReference call has the
/// side effect of making the page include client callback support. Stylesheets are registered
/// before the script files.
/// </summary>
internal static void RegisterChartScripts() {
if(HttpContext.Current != null)
{
System.Web.UI.Page page = HttpContext.Current.Handler as System.Web.UI.Page;
if(page != null)
{
page.ClientScript.GetCallbackEventReference("this","arg","ReceiveChartsResponse","context","ReceiveChartsResponseError",false);
RegisterCallbackScriptBlock(page, Dundas.Olap.WebUIControls.ChartHttpHandler.GetChartImageUrl("Charts_mschart.css", ((Chart)null)));
RegisterCallbackScriptBlock(page, Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl("mschart.css"));
RegisterCallbackScriptBlock(page, Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl("RadMenu.css"));
RegisterPageScriptBlock(page, Dundas.Olap.WebUIControls.ChartHttpHandler.GetChartImageUrl("Charts_ChartImage.js", ((Chart)null)));
RegisterPageScriptBlock(page, Dundas.Olap.WebUIControls.ChartHttpHandler.GetChartImageUrl("Charts_MapAreasController.js", ((Chart)null)));
RegisterPageScriptBlock(page, Dundas.Olap.WebUIControls.ChartHttpHandler.GetChartImageUrl("Charts_Utils.js", ((Chart)null)));
// Compares the runtime version text as strings. On runtime 4, "4.0.30319" sorts after "1.1.4322",
// so the designer script is not registered.
if(string.Compare(System.Environment.Version.ToString(3),"1.1.4322") <= 0)
{
RegisterStartupScriptBlock(page, Dundas.Olap.WebUIControls.ChartHttpHandler.GetChartImageUrl("Charts_ChartDesigner.js", ((Chart)null)));
}
System.Web.UI.ClientScriptManager scriptManager = page.ClientScript;
// The dialog pattern is emitted once, after its placeholder is replaced by the resolved URL of the
// loading image.
if (!scriptManager.IsClientScriptBlockRegistered("RadMenuAnimationImage"))
{
string dialogPattern = Dundas.Olap.WebUIControls.SourceCode.Ajax.Images.DialogPattern;
dialogPattern = dialogPattern.Replace("UseDialogPatternImg", page.ResolveUrl(Dundas.Olap.WebUIControls.ChartHttpHandler.GetChartImageUrl("Charts_RadMenu/loadingpattern.gif", ((Chart)null))));
scriptManager.RegisterClientScriptBlock(typeof(Chart), "RadMenuAnimationImage", dialogPattern);
}
RegisterPageScriptBlock(page, Dundas.Olap.WebUIControls.ChartHttpHandler.GetChartImageUrl("Charts_Common.js", ((Chart)null)));
}
}
}

/// <summary>
/// Only Color.Empty is replaced; any other color, transparent ones included, is returned unchanged.
/// </summary>
internal static System.Drawing.Color ColorOrDefault(System.Drawing.Color color,System.Drawing.Color defaultColor) {
if(color == Color.Empty)
{
return defaultColor;
}
return color;
}

/// <summary>
/// Appends the given text after "guid=" on the handler path and lets
/// ChartHttpHandler.GetChartImageUrl resolve the full URL for the chart.
/// </summary>
internal static string BuildHandlerUrl(string guid,Chart chart) {
return Dundas.Olap.WebUIControls.ChartHttpHandler.GetChartImageUrl("Charts_Charts.axd?guid=" + guid, chart);
}

/// <summary>
/// Replaces four tokens with handler URLs. "%ChartPicture%" does not occur inside
/// "%ChartPictureQS%", so the order of the replacements does not affect the result. A Page is
/// created and disposed around the calls.
/// </summary>
internal static string ReplaceChartImageTokens(string text,Chart chart) {
using (new System.Web.UI.Page())
{
text = text.Replace("%ChartPicture%", ChartWebHelpers.BuildHandlerUrl("~/ChartPicture.axd", chart));
text = text.Replace("%ChartPictureQS%", ChartWebHelpers.BuildHandlerUrl("~/ChartPicture.axd?", chart));
text = text.Replace("%ChartImg%", ChartWebHelpers.BuildHandlerUrl("~/ChartImg.axd", chart));
text = text.Replace("%ChartImgQS%", ChartWebHelpers.BuildHandlerUrl("~/ChartImg.axd?", chart));
}
return text;
}

/// <summary>
/// Builds a script from the decoded ScriptLines, then one prototype-assignment line per ImageNames
/// row, then the footer. In each row line, {0} is the row's first decoded value and {1} is the
/// handler URL built from the second.
/// </summary>
internal static string BuildChartDiagnostics(Chart chart) {
String footer = Environment.NewLine + "\tif( typeof( DundasChart ) == \'undefined\' )\t\n" + "\t{{\t\n" + "\t\talert(\'{0}\');\t\n" + "\t}}\t";
string imageFormat = Environment.NewLine + "DundasChart.{0}.prototype.{1} = function(){{ return DundasChart.{0}.ContainerDivID; }}";
StringBuilder builder = new StringBuilder();
foreach (string line in ScriptLines)
{
builder.Append(Environment.NewLine + StringDecoder.a(line));
}
for(int index = 0;index < ImageNames.GetLength(0);index++)
{
builder.AppendFormat(imageFormat, StringDecoder.a(ImageNames[index, 0]), BuildHandlerUrl(StringDecoder.a(ImageNames[index, 1]), chart));
}
builder.Append(footer);
return builder.ToString();
}

/// <summary>
/// Uses a case-insensitive SortedList, drops empty entries and skips entries without '='. Each
/// entry splits at its first '=', so "a=1;B=x=y" with ";" gives a=1 and B=x=y. A repeated key in
/// any letter case makes Add throw ArgumentException.
/// </summary>
internal static System.Collections.SortedList ParseKeyValuePairs(string text,string separator) {
SortedList pairs = CollectionsUtil.CreateCaseInsensitiveSortedList();
string[] entries = text.Split(new string[]{separator}, StringSplitOptions.RemoveEmptyEntries);
for(int index = 0;index < entries.Length;index++)
{
int equalsIndex = entries[index].IndexOf('=');
if(equalsIndex > -1)
{
pairs.Add(entries[index].Substring(0, equalsIndex), entries[index].Substring(equalsIndex + 1));
}
}
return pairs;
}

/// <summary>
/// True only inside a request that carries the Microsoft-OfficeWeb header, whatever its value.
/// </summary>
internal static bool IsAjaxCallbackRequest() {
return (HttpContext.Current != null) && (HttpContext.Current.Request.Headers["Microsoft-OfficeWeb"] != null);
}

/// <summary>
/// Collects the text of every LiteralControl below the container that begins with
/// "&lt;CustomRenderedControl", in depth-first order.
/// </summary>
internal static IList FindCallbackScriptLiterals(Control container) {
ArrayList scripts = new ArrayList();
IList literals = FindDescendantControls(container.Controls, typeof(LiteralControl));
for(int index = 0;index < literals.Count;index++)
{
LiteralControl literal = literals[index] as LiteralControl;
if((literal != null) && (literal.Text.StartsWith("<CustomRenderedControl")))
{
scripts.Add(literal.Text);
}
}
return scripts;
}

/// <summary>
/// Returns null unless this is a callback request served by a Page. The manager type is found by
/// name through BuildManager, or else in the referenced assembly named DundasOlap.Ajax. The manager
/// object is looked up in page.Items using that Type as the key.
/// </summary>
internal static object GetCurrentChartPageItem() {
if(IsAjaxCallbackRequest())
{
System.Web.UI.Page page = HttpContext.Current.CurrentHandler as System.Web.UI.Page;
if(page != null)
{
Type managerType = System.Web.Compilation.BuildManager.GetType("DundasOlap.Ajax.LayoutManager", false, true);
if(managerType == null)
{
Assembly handlerAssembly = System.Reflection.Assembly.GetAssembly(HttpContext.Current.CurrentHandler.GetType());
AssemblyName[] referencedAssemblies = handlerAssembly.GetReferencedAssemblies();
Assembly ajaxAssembly;
foreach (AssemblyName assemblyName in referencedAssemblies)
{
if(assemblyName.Name == "DundasOlap.Ajax")
{
ajaxAssembly = Assembly.Load(assemblyName);
managerType = ajaxAssembly.GetType("DundasOlap.Ajax.LayoutManager", false, true);
break;
}
}
}
if(managerType != null)
{
return page.Items[managerType];
}
}
}
return null;
}

/// <summary>
/// Calls a public static RegisterClientScriptBlock on the manager's type. The script's hash code is
/// appended to the key, so different scripts under one key are registered separately. Returns false
/// when no manager is found or the call throws.
/// </summary>
internal static bool InvokeCallbackMethod(object layoutManager,Control control,Type type,string key,string script,bool addScriptTags) {
if( layoutManager == null )
{
layoutManager = GetCurrentChartPageItem();
}
if(layoutManager != null)
{
try
{
layoutManager.GetType().InvokeMember("RegisterClientScriptBlock", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, new object[]{control , type , key + script.GetHashCode().ToString() , script , addScriptTags });
}
catch
{
return false;
}
return true;
}
return false;
}

/// <summary>
/// During a callback, forwards each CustomRenderedControl literal found under the container to the
/// layout manager, reusing one manager lookup.
/// </summary>
internal static void InvokeCallbackForControls(Control container,Control control,Type type,string key) {
if(IsAjaxCallbackRequest())
{
object layoutManager = GetCurrentChartPageItem();
if(layoutManager != null)
{
IList scripts = FindCallbackScriptLiterals(container);
foreach( string script in scripts )
{
InvokeCallbackMethod(layoutManager, control, type, key, script, false);
}
}
}
}

/// <summary>
/// Pre-order, depth-first search. IsInstanceOfType also matches subclasses, and matches at every
/// depth are included.
/// </summary>
internal static IList FindDescendantControls(ControlCollection controls,Type controlType) {
ArrayList found = new ArrayList();
foreach (Control control in controls)
{
if(controlType.IsInstanceOfType(control))
{
found.Add(control);
}
if(control.Controls.Count > 0)
{
found.AddRange(FindDescendantControls(control.Controls, controlType));
}
}
return found;
}

/// <summary>
/// Splits on the two-character sequence \', escapes each remaining ' as \', and rejoins the pieces
/// with \\\'. Double quotes and newlines then become \\\" and \\\n. Example: a'b gives a\'b, and
/// x\'y gives x\\\'y.
/// </summary>
internal static string EscapeDelimitedString(string text) {
string[] parts = text.Split(new string[]{@"\'"}, StringSplitOptions.None);
StringBuilder builder = new StringBuilder();
for(int index = 0;index < (parts.Length - 1);index++)
{
builder.Append(parts[index].Replace("'", @"\'") + (@"\\\" + "'"));
}
builder.Append(parts[parts.Length - 1].Replace("'", @"\'"));
return builder.ToString().Replace("\"", (@"\\\" + "\"")).Replace("\n", (@"\\\" + "n"));
}

public ChartWebHelpers ()
{
}
}
}
