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

using System.Globalization;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Saves and loads the chart's properties as XML: the chart's own simple properties as attributes,
    /// and its series, areas (with their axes), legends and titles as child elements matched by name, and the series' formulas.
    /// SerializableContent/NonSerializableContent ("Class.Property, ..." with * as a wildcard) choose the properties;
    /// a whole class ("ChartArea") takes its axes too. Content chooses the parts: the properties (Default, Appearance)
    /// and the series' points (Data).
    /// </summary>
    public class ChartSerializer
    {
        private readonly Chart chart;
        public ChartSerializer() { }
        internal ChartSerializer(Chart chart) { this.chart = chart; }

        public string SerializableContent { get; set; } = "";
        public string NonSerializableContent { get; set; } = "";
        public SerializationContent Content { get; set; } = SerializationContent.Default;
        public bool TemplateMode { get; set; }
        public bool IgnoreUnknownXmlAttributes { get; set; }
        public bool ForceSerializationOfDefaults { get; set; }
        public bool SerializeName { get; set; }

        public void Save(object destination)
        {
            XmlDocument doc = new XmlDocument();
            PropertyXml filter = new PropertyXml(SerializableContent, NonSerializableContent, ForceSerializationOfDefaults);
            filter.properties = (Content & (SerializationContent.Default | SerializationContent.Appearance)) != 0;
            XmlElement root = doc.CreateElement("Chart");
            doc.AppendChild(root);
            filter.Write(root, chart, "Chart");
            WriteList(filter, root, "Series", chart.Series);
            XmlElement areas = WriteList(filter, root, "ChartArea", chart.ChartAreas);
            int i = 0;
            foreach (ChartArea area in chart.ChartAreas)
            {
                XmlElement ae = (XmlElement)areas.ChildNodes[i++];
                foreach (Axis axis in area.Axes)
                {
                    XmlElement xe = doc.CreateElement(axis.axisType == AxisName.X ? "AxisX" : axis.axisType == AxisName.Y ? "AxisY" : axis.axisType == AxisName.X2 ? "AxisX2" : "AxisY2");
                    // the range the painter computed is no setting of the axis
                    double min = axis.min, max = axis.max;
                    axis.ResetComputed();
                    filter.Write(xe, axis, "Axis", "ChartArea");
                    axis.SetComputed(min, max);
                    // the axis' label style (its format, font, angle) is a part of the axis too
                    XmlElement label = doc.CreateElement("LabelStyle");
                    filter.Write(label, axis.LabelStyle, "LabelStyle", "ChartArea");
                    if (label.Attributes.Count > 0) xe.AppendChild(label);
                    if (xe.Attributes.Count > 0 || xe.HasChildNodes) ae.AppendChild(xe);
                }
                // the area's 3D settings and its axes' grids are parts of the area too
                XmlElement style = doc.CreateElement("Area3DStyle");
                filter.Write(style, area.Area3DStyle, "Area3DStyle", "ChartArea");
                if (style.Attributes.Count > 0) ae.AppendChild(style);
                foreach (Axis axis in area.Axes)
                    foreach (Grid grid in new[] { axis.MajorGrid, axis.MinorGrid })
                    {
                        XmlElement ge = doc.CreateElement((grid == axis.MajorGrid ? "Major" : "Minor") + axis.axisType);
                        filter.Write(ge, grid, "Grid", "ChartArea");
                        if (ge.Attributes.Count > 0) ae.AppendChild(ge);
                    }
            }
            WriteList(filter, root, "Legend", chart.Legends);
            WriteList(filter, root, "Title", chart.Titles);
            // the series' formulas (indicators, error bars) by the names of their series, so they are made again on later requests
            string[] entries = chart.UI.Formulas.SaveFormulas();
            if (entries.Length > 0 && filter.properties && !TemplateMode && filter.Allowed("Series", "Formulas"))
            {
                XmlElement formulas = (XmlElement)root.AppendChild(doc.CreateElement("Formulas"));
                foreach (string entry in entries) formulas.AppendChild(doc.CreateElement("Formula")).InnerText = entry;
            }
            if ((Content & SerializationContent.Data) != 0)
                for (int s = 0; s < chart.Series.Count; s++)
                {
                    XmlElement points = doc.CreateElement("Points");
                    foreach (DataPoint p in chart.Series[s].Points)
                    {
                        XmlElement pe = doc.CreateElement("DataPoint");
                        pe.SetAttribute("XValue", PropertyXml.ToText(p.XValue));
                        pe.SetAttribute("YValues", string.Join(",", Array.ConvertAll(p.YValues, v => PropertyXml.ToText(v))));
                        points.AppendChild(pe);
                    }
                    root.SelectSingleNode("Series").ChildNodes[s].AppendChild(points);
                }

            if (destination is string) doc.Save((string)destination);
            else if (destination is Stream) doc.Save((Stream)destination);
            else if (destination is TextWriter) doc.Save((TextWriter)destination);
            else if (destination is XmlWriter) doc.Save((XmlWriter)destination);
            else throw new ArgumentException("Unsupported serialization destination.");
        }

        private XmlElement WriteList(PropertyXml filter, XmlElement root, string itemName, IEnumerable items)
        {
            XmlElement list = root.OwnerDocument.CreateElement(itemName == "Series" ? "Series" : itemName + "s");
            foreach (object item in items)
            {
                XmlElement e = root.OwnerDocument.CreateElement(itemName);
                filter.Write(e, item, itemName);
                if (SerializeName || !TemplateMode) e.SetAttribute("Name", (string)item.GetType().GetProperty("Name").GetValue(item, null));
                list.AppendChild(e);
            }
            root.AppendChild(list);
            return list;
        }

        public void Load(object source)
        {
            XmlDocument doc = new XmlDocument();
            if (source is string) doc.Load((string)source);
            else if (source is Stream) doc.Load((Stream)source);
            else if (source is TextReader) doc.Load((TextReader)source);
            else if (source is XmlReader) doc.Load((XmlReader)source);
            else throw new ArgumentException("Unsupported serialization source.");
            XmlElement root = doc.DocumentElement;
            if (root == null) return;
            PropertyXml filter = new PropertyXml(SerializableContent, NonSerializableContent, false);
            filter.Read(root, chart, "Chart", IgnoreUnknownXmlAttributes);
            foreach (XmlElement list in root.ChildNodes.OfType<XmlElement>())
            {
                int index = 0;
                foreach (XmlElement e in list.ChildNodes.OfType<XmlElement>())
                {
                    object target = Find(e, index++);
                    if (target == null) continue;
                    filter.Read(e, target, e.Name, IgnoreUnknownXmlAttributes);
                    XmlElement points = e["Points"];
                    if (target is Series && points != null)
                    {
                        Series series = (Series)target;
                        series.Points.Clear();
                        foreach (XmlElement pe in points.ChildNodes.OfType<XmlElement>())
                            series.Points.Add(new DataPoint(CommonElements.a(pe.GetAttribute("XValue")), pe.GetAttribute("YValues")));
                    }
                    if (target is ChartArea)
                        foreach (XmlElement axis in e.ChildNodes.OfType<XmlElement>())
                        {
                            ChartArea area = (ChartArea)target;
                            if (axis.Name == "Area3DStyle") { filter.Read(axis, area.Area3DStyle, "Area3DStyle", IgnoreUnknownXmlAttributes, "ChartArea"); continue; }
                            foreach (Axis owner in area.Axes)
                                if (axis.Name == "Major" + owner.axisType || axis.Name == "Minor" + owner.axisType)
                                    filter.Read(axis, axis.Name.StartsWith("Major") ? owner.MajorGrid : owner.MinorGrid, "Grid", IgnoreUnknownXmlAttributes, "ChartArea");
                            if (axis.Name.StartsWith("Major") || axis.Name.StartsWith("Minor")) continue;
                            Axis a = axis.Name == "AxisX" ? area.AxisX : axis.Name == "AxisY" ? area.AxisY : axis.Name == "AxisX2" ? area.AxisX2 : area.AxisY2;
                            filter.Read(axis, a, "Axis", IgnoreUnknownXmlAttributes, "ChartArea");
                            if (axis["LabelStyle"] != null) filter.Read(axis["LabelStyle"], a.LabelStyle, "LabelStyle", IgnoreUnknownXmlAttributes, "ChartArea");
                        }
                }
            }
            if (root["Formulas"] != null && filter.Allowed("Series", "Formulas"))
                chart.UI.Formulas.LoadFormulas(root["Formulas"].ChildNodes.OfType<XmlElement>().Select(e => e.InnerText).ToArray());
        }

        /// <summary>The element's target: by name, or by position in template mode; missing items are added outside template mode.</summary>
        private object Find(XmlElement e, int index)
        {
            string name = e.GetAttribute("Name");
            switch (e.Name)
            {
                case "Series":
                    if (TemplateMode || name.Length == 0) return index < chart.Series.Count ? chart.Series[index] : null;
                    if (chart.Series.GetIndex(name) < 0) chart.Series.Add(new Series(name));
                    return chart.Series[name];
                case "ChartArea":
                    if (TemplateMode || name.Length == 0) return index < chart.ChartAreas.Count ? chart.ChartAreas[index] : null;
                    if (chart.ChartAreas.GetIndex(name) < 0) chart.ChartAreas.Add(name);
                    return chart.ChartAreas[name];
                case "Legend":
                    if (TemplateMode || name.Length == 0) return index < chart.Legends.Count ? chart.Legends[index] : null;
                    if (chart.Legends.GetIndex(name) < 0) chart.Legends.Add(name);
                    return chart.Legends[name];
                case "Title":
                    if (TemplateMode || name.Length == 0) return index < chart.Titles.Count ? chart.Titles[index] : null;
                    if (chart.Titles.GetIndex(name) < 0) chart.Titles.Add(new Title("") { Name = name });
                    return chart.Titles[name];
            }
            return null;
        }

        /// <summary>Sets the chosen properties of the chart and its elements back to their defaults.</summary>
        public void Reset()
        {
            PropertyXml filter = new PropertyXml(SerializableContent, NonSerializableContent, false);
            Chart freshChart = new Chart();
            filter.Reset(chart, freshChart, "Chart");
            filter.Reset(chart.BorderSkin, freshChart.BorderSkin, "BorderSkin");
            foreach (Series s in chart.Series) filter.Reset(s, new Series(s.Name), "Series");
            foreach (ChartArea a in chart.ChartAreas)
            {
                ChartArea fresh = new ChartArea(a.Name);
                filter.Reset(a, fresh, "ChartArea");
                Axis[] axes = a.Axes, freshAxes = fresh.Axes;
                for (int i = 0; i < axes.Length; i++)
                {
                    Axis axis = axes[i], freshAxis = freshAxes[i];
                    filter.Reset(axis, freshAxis, "Axis");
                    // the axis' parts a style colours: its labels, grids and tick marks
                    filter.Reset(axis.LabelStyle, freshAxis.LabelStyle, "LabelStyle");
                    filter.Reset(axis.MajorGrid, freshAxis.MajorGrid, "Grid");
                    filter.Reset(axis.MinorGrid, freshAxis.MinorGrid, "Grid");
                    filter.Reset(axis.MajorTickMark, freshAxis.MajorTickMark, "TickMark");
                    filter.Reset(axis.MinorTickMark, freshAxis.MinorTickMark, "TickMark");
                }
            }
            foreach (Legend l in chart.Legends) filter.Reset(l, new Legend(l.Name), "Legend");
            foreach (Title t in chart.Titles) filter.Reset(t, new Title(t.Text), "Title");
        }
    }

    /// <summary>Simple properties (text, numbers, flags, enums, colours, fonts) as XML attributes, filtered by the content patterns.</summary>
    internal class PropertyXml
    {
        private readonly List<string[]> include, exclude;
        private readonly bool defaults;
        // false when only the points are written
        internal bool properties = true;

        internal PropertyXml(string serializable, string nonSerializable, bool defaults)
        {
            include = Patterns(serializable);
            exclude = Patterns(nonSerializable);
            this.defaults = defaults;
        }
        private static List<string[]> Patterns(string content)
        {
            List<string[]> list = new List<string[]>();
            foreach (string p in (content ?? "").Split(',', ';'))
            {
                string t = p.Trim();
                if (t.Length == 0) continue;
                int dot = t.IndexOf('.');
                list.Add(dot < 0 ? new[] { t, "*" } : new[] { t.Substring(0, dot), t.Substring(dot + 1) });
            }
            return list;
        }
        private static bool Match(List<string[]> patterns, string cls, string prop)
        {
            foreach (string[] p in patterns)
                if (Like(p[0], cls) && Like(p[1], prop)) return true;
            return false;
        }
        // a name against a pattern in which * stands for any run of characters ("Back*")
        private static bool Like(string pattern, string name)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(name, "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*") + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
        /// <summary>Whether the property is written; a part of an owner (an area's axis) is also taken with its whole owner class.</summary>
        internal bool Allowed(string cls, string prop, string owner = null)
        {
            if (include.Count > 0 && !Match(include, cls, prop) && !(owner != null && Match(include, owner, cls))) return false;
            return !Match(exclude, cls, prop);
        }

        private static IEnumerable<PropertyInfo> Simple(object target)
        {
            foreach (PropertyInfo p in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // engine internals reached by their short lower-case (or _) names are no saved properties
                if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0 || !char.IsUpper(p.Name[0]) || p.DeclaringType.Assembly != typeof(Chart).Assembly && p.Name != "BackColor" && p.Name != "Width" && p.Name != "Height") continue;
                Type t = p.PropertyType;
                if (t == typeof(string) || t.IsPrimitive || t.IsEnum || t == typeof(Color) || t == typeof(Font) || t == typeof(Unit)) yield return p;
            }
        }

        internal static string ToText(object value)
        {
            if (value is Color) return ColorTranslator.ToHtml((Color)value);
            if (value is Font) return FontSerializer.Serialize((Font)value);
            if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        internal static object FromText(Type t, string text)
        {
            if (t == typeof(string)) return text;
            if (t.IsEnum) return Enum.Parse(t, text, true);
            if (t == typeof(Color)) return ColorTranslator.FromHtml(text);
            if (t == typeof(Font)) return FontSerializer.Deserialize(text);
            if (t == typeof(Unit)) return Unit.Parse(text, CultureInfo.InvariantCulture);
            return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
        }

        internal void Write(XmlElement e, object target, string cls, string owner = null)
        {
            object fresh = null;
            if (properties)
            foreach (PropertyInfo p in Simple(target))
            {
                if (p.Name == "Name" || !Allowed(cls, p.Name, owner)) continue;
                object value;
                try { value = p.GetValue(target, null); } catch (TargetInvocationException) { continue; }
                if (value == null) continue;
                if (!defaults)
                {
                    if (fresh == null) fresh = Fresh(target);
                    object dflt = fresh == null ? null : p.GetValue(fresh, null);
                    if (Equals(value, dflt) || value is Font && dflt is Font && ToText(value) == ToText(dflt)) continue;
                }
                e.SetAttribute(p.Name, ToText(value));
            }
        }
        private static object Fresh(object target)
        {
            if (target is Chart) return null;
            if (target is Axis) return new Axis(null, ((Axis)target).axisType);
            // an axis' grid against the same grid of a fresh axis (its minor grid starts disabled)
            Grid grid = target as Grid;
            if (grid != null && grid.OwnerAxis != null && grid == grid.OwnerAxis.MinorGrid) return new Axis(null, grid.OwnerAxis.axisType).MinorGrid;
            ConstructorInfo c = target.GetType().GetConstructor(Type.EmptyTypes);
            return c == null ? null : c.Invoke(null);
        }

        internal void Read(XmlElement e, object target, string cls, bool ignoreUnknown, string owner = null)
        {
            foreach (XmlAttribute a in e.Attributes)
            {
                if (a.Name == "Name") continue;
                PropertyInfo p = target.GetType().GetProperty(a.Name);
                if (p == null || !p.CanWrite)
                {
                    if (ignoreUnknown) continue;
                    throw new InvalidOperationException("Unknown property " + cls + "." + a.Name + ".");
                }
                if (!Allowed(cls, p.Name, owner)) continue;
                p.SetValue(target, FromText(p.PropertyType, a.Value), null);
            }
        }

        internal void Reset(object target, object fresh, string cls)
        {
            foreach (PropertyInfo p in Simple(target))
                if (p.Name != "Name" && Allowed(cls, p.Name)) p.SetValue(target, fresh.GetType().GetProperty(p.Name, p.PropertyType).GetValue(fresh, null), null);
        }
    }

    /// <summary>Fonts as invariant text ("Arial, 8pt, style=Bold").</summary>
    public static class FontSerializer
    {
        private static readonly FontConverter converter = new FontConverter();
        public static string Serialize(Font font) { return converter.ConvertToInvariantString(font); }
        public static Font Deserialize(string text) { return (Font)converter.ConvertFromInvariantString(text); }
    }
}

namespace ChartCommands
{
    /// <summary>Writes and reads one series' appearance (the properties the content names) to a stream.</summary>
    public class StreamSerializer
    {
        internal string content = "";
        internal bool withPoints = true;

        public void Serialize(Series series, Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement e = doc.CreateElement("Series");
            doc.AppendChild(e);
            new PropertyXml(content, "", false).Write(e, series, "Series");
            if (withPoints)
                foreach (DataPoint p in series.Points)
                {
                    XmlElement pe = doc.CreateElement("Point");
                    pe.SetAttribute("X", PropertyXml.ToText(p.XValue));
                    pe.SetAttribute("Y", string.Join(",", Array.ConvertAll(p.YValues, v => PropertyXml.ToText(v))));
                    e.AppendChild(pe);
                }
            doc.Save(stream);
        }

        public void Deserialize(Series series, Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            new PropertyXml(content, "", false).Read(doc.DocumentElement, series, "Series", true);
            if (!withPoints) return;
            foreach (XmlElement pe in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
                series.Points.Add(new DataPoint(CommonElements.a(pe.GetAttribute("X")), pe.GetAttribute("Y")));
        }
    }

    public class SerializerConfiguration : StreamSerializer
    {
        /// <summary>Sets the properties written ("Class.Property, ...").</summary>
        public void a(string serializableContent) { content = serializableContent; }
        /// <summary>Sets whether the points are written too.</summary>
        public void e(bool points) { withPoints = points; }
    }
}

namespace Dundas.Charting.WebControl.Utilities
{
    /// <summary>How a property is written by the chart serializer.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializationVisibilityAttribute : Attribute
    {
        public SerializationVisibilityAttribute(SerializationVisibility visibility) { Visibility = visibility; }
        public SerializationVisibility Visibility { get; private set; }
    }

    /// <summary>The custom attributes the chart types know; others are the user's own.</summary>
    public class ChartAttributeRegistry
    {
        // the chart types drawn as columns or bars; stacked ones from the third on
        static readonly SeriesChartType[] Columns = { SeriesChartType.Column, SeriesChartType.Bar, SeriesChartType.StackedColumn, SeriesChartType.StackedBar, SeriesChartType.StackedColumn100, SeriesChartType.StackedBar100 };
        /// <summary>
        /// Only six custom attributes are listed here. The chart library's registry holds many
        /// more, such as PixelPointWidth and PieLabelStyle, so a lookup of any of those in this
        /// stub treats it as a user-defined attribute.
        /// </summary>
        public List<CustomAttributeInfo> Attributes { get; set; } = new List<CustomAttributeInfo>
        {
            new CustomAttributeInfo { Name = "DrawingStyle", ValueType = typeof(string), AppliesToSeries = true, AppliesToDataPoint = true, AppliesTo2D = true, AppliesToChartType = Columns },
            new CustomAttributeInfo { Name = "PieDrawingStyle", ValueType = typeof(string), AppliesToSeries = true, AppliesTo2D = true, AppliesToChartType = new[] { SeriesChartType.Pie, SeriesChartType.Doughnut } },
            new CustomAttributeInfo { Name = "BarDrawingStyle", ValueType = typeof(string), AppliesToSeries = true, AppliesTo2D = true, AppliesToChartType = Columns },
            new CustomAttributeInfo { Name = "StackedGroupName", ValueType = typeof(string), AppliesToSeries = true, AppliesTo2D = true, AppliesTo3D = true, AppliesToChartType = Columns.Skip(2).ToArray() },
            new CustomAttributeInfo { Name = "PointWidth", ValueType = typeof(float), MinValue = 0f, MaxValue = 2f, DefaultValue = 0.8f, AppliesToSeries = true, AppliesTo2D = true, AppliesToChartType = Columns },
            new CustomAttributeInfo { Name = "LabelStyle", ValueType = typeof(string), AppliesToSeries = true, AppliesToDataPoint = true, AppliesTo2D = true, AppliesToChartType = (SeriesChartType[])Enum.GetValues(typeof(SeriesChartType)) },
        };
    }

    public class CustomAttributeInfo
    {
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        public Type ValueType { get; set; } = typeof(string);
        public object DefaultValue { get; set; } = "";
        // bounds of the value type, none when null
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        public bool AppliesToDataPoint { get; set; }
        public bool AppliesToSeries { get; set; }
        public bool AppliesTo2D { get; set; }
        public bool AppliesTo3D { get; set; }
        public SeriesChartType[] AppliesToChartType { get; set; } = new SeriesChartType[0];
    }

    /// <summary>The keywords labels and tooltips may hold (#VALY, #PERCENT, ...).</summary>
    public class KeywordsRegistry
    {
        // text properties of series and points that the keywords are replaced in
        const string PointTexts = "Label,LabelToolTip,ToolTip,LegendText,LegendToolTip,Href";
        /// <summary>
        /// Only eight keywords are listed here. The chart library also knows others, such as #AVG,
        /// #MIN, #MAX, #FIRST, #LAST and #LABEL, so a label that uses them finds no match in this
        /// registry.
        /// </summary>
        public List<KeywordInfo> Keywords { get; set; } = new List<KeywordInfo>
        {
            new KeywordInfo { Name = "Value Y", Keyword = "#VALY", SupportsFormatting = true, SupportsValueIndex = true, AppliesToTypes = "Series,DataPoint", AppliesToProperties = PointTexts },
            new KeywordInfo { Name = "Value X", Keyword = "#VALX", SupportsFormatting = true, AppliesToTypes = "Series,DataPoint", AppliesToProperties = PointTexts },
            new KeywordInfo { Name = "Percent", Keyword = "#PERCENT", SupportsFormatting = true, AppliesToTypes = "Series,DataPoint", AppliesToProperties = PointTexts },
            new KeywordInfo { Name = "Total", Keyword = "#TOTAL", SupportsFormatting = true, AppliesToTypes = "Series", AppliesToProperties = PointTexts },
            new KeywordInfo { Name = "Series name", Keyword = "#SERIESNAME", AppliesToTypes = "Series,DataPoint", AppliesToProperties = PointTexts },
            new KeywordInfo { Name = "Axis label", Keyword = "#AXISLABEL", AppliesToTypes = "DataPoint", AppliesToProperties = PointTexts },
            new KeywordInfo { Name = "Legend text", Keyword = "#LEGENDTEXT", AppliesToTypes = "Series,DataPoint", AppliesToProperties = PointTexts },
            new KeywordInfo { Name = "Index", Keyword = "#INDEX", AppliesToTypes = "DataPoint", AppliesToProperties = PointTexts },
        };
    }

    public class KeywordInfo
    {
        public string Name { get; set; } = "";
        public string Keyword { get; set; } = "";
        public string Description { get; set; } = "";
        public string AppliesToTypes { get; set; } = "";
        public string AppliesToProperties { get; set; } = "";
        public bool SupportsFormatting { get; set; }
        public bool SupportsValueIndex { get; set; }
        /// <summary>The keyword and its synonyms.</summary>
        public string[] GetKeywords() { return Keyword == "#SERIESNAME" ? new[] { Keyword, "#SER" } : new[] { Keyword }; }
        /// <summary>The name the keyword lists show.</summary>
        public override string ToString() { return Name; }
    }
}
