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
    public class ChartSerializer
    {
        private readonly Chart chart;
        public ChartSerializer() { }
        internal ChartSerializer(Chart chart) { this.chart = chart; }
        public string SerializableContent { get; set; }
        public void Load(object s) { }
        public string NonSerializableContent { get; set; }
        public void Reset() { }
        public void Save(object snapshotStream) { }
        public SerializationContent Content { get; set; }
        public bool TemplateMode { get; set; }
        public bool IgnoreUnknownXmlAttributes { get; set; }
        public bool ForceSerializationOfDefaults { get; set; }
        public bool SerializeName { get; set; }
    }

    public static class FontSerializer
    {
        public static Font Deserialize(string p0) {  return default; }
        public static object Serialize(Font font) {  return default; }
    }
}

namespace ChartCommands
{
    public class SerializerConfiguration : StreamSerializer
    {
        public void a(string p0) { }
        public void e(bool p0) { }
    }

    public class StreamSerializer
    {
        public void Serialize(Series formulaSeries, System.IO.Stream stream) { }
        public void Deserialize(Series formulaSeries, System.IO.Stream stream) { }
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

    public class ChartAttributeRegistry
    {
        public List<Dundas.Charting.WebControl.Utilities.CustomAttributeInfo> Attributes { get; set; }
    }

    public class KeywordsRegistry
    {
        public List<Dundas.Charting.WebControl.Utilities.KeywordInfo> Keywords { get; set; }
    }

    public class CustomAttributeInfo
    {
        public object DefaultValue { get; set; }
        public Type ValueType { get; set; }
        public double MaxValue { get; set; }
        public double MinValue { get; set; }
        public string Name { get; set; }
        public bool AppliesToDataPoint { get; set; }
        public bool AppliesToSeries { get; set; }
        public bool AppliesTo3D { get; set; }
        public bool AppliesTo2D { get; set; }
        public SeriesChartType[] AppliesToChartType { get; set; }
        public string Description { get; set; }
    }

    public class KeywordInfo
    {
        public string[] GetKeywords() {  return default; }
        public bool SupportsValueIndex { get; set; }
        public bool SupportsFormatting { get; set; }
        public string Description { get; set; }
        public string Keyword { get; set; }
        public string Name { get; set; }
        public string AppliesToTypes { get; set; }
        public string AppliesToProperties { get; set; }
    }
}
