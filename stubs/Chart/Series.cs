// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo):
// series, point attributes and the point collection, with plain behaviour judged from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Text;
using ChartCommands;
using Dundas.Charting.WebControl.ChartTypes;
using Dundas.Charting.WebControl.Utilities;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>Appearance and custom attributes shared by a series and its points.</summary>
    public class DataPointAttributes
    {
        // owner series (points) or the series itself
        public Series wm;
        // custom attributes by name
        public Hashtable wn = new Hashtable();
        // true for a point, false for a series
        public bool wl;
        // colour assigned from the palette, not by the user
        public bool b;
        // empty point
        public bool c;
        internal bool dirty;

        public DataPointAttributes() : this(null, false) { }
        public DataPointAttributes(Series series, bool pointAttributes)
        {
            wm = series;
            wl = pointAttributes;
        }

        // values set on this element; a point without its own value shows its series' value
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private T Get<T>(string name, T defaultValue)
        {
            object v;
            if (values.TryGetValue(name, out v)) return (T)v;
            if (wl && wm != null && !ReferenceEquals(wm, this)) return wm.Get(name, defaultValue);
            return defaultValue;
        }
        private void Set(string name, object value) { values[name] = value; }
        internal bool HasOwn(string name) { return values.ContainsKey(name); }

        public Series Series { get { return wm; } set { wm = value; } }
        public Series series { get { return wm; } set { wm = value; } }
        /// <summary>Attributes used for the marker: the series' empty point style for an empty point, else none.</summary>
        public DataPointAttributes markerAttributes { get { return c && wm != null ? wm.EmptyPointStyle : null; } }
        public Color Color { get { return Get("Color", default(Color)); } set { Set("Color", value); } }
        [Editor(typeof(HatchStyleEditor), typeof(UITypeEditor))]
        public ChartHatchStyle BackHatchStyle { get { return Get("BackHatchStyle", default(ChartHatchStyle)); } set { Set("BackHatchStyle", value); } }
        [Editor(typeof(ChartImageEditor), typeof(UITypeEditor))]
        public string BackImage { get { return Get("BackImage", ""); } set { Set("BackImage", value); } }
        public ChartImageWrapMode BackImageMode { get { return Get("BackImageMode", default(ChartImageWrapMode)); } set { Set("BackImageMode", value); } }
        public Color BackImageTranspColor { get { return Get("BackImageTranspColor", default(Color)); } set { Set("BackImageTranspColor", value); } }
        public ChartImageAlign BackImageAlign { get { return Get("BackImageAlign", default(ChartImageAlign)); } set { Set("BackImageAlign", value); } }
        public GradientType BackGradientType { get { return Get("BackGradientType", default(GradientType)); } set { Set("BackGradientType", value); } }
        public Color BackGradientEndColor { get { return Get("BackGradientEndColor", default(Color)); } set { Set("BackGradientEndColor", value); } }
        public Color BorderColor { get { return Get("BorderColor", default(Color)); } set { Set("BorderColor", value); } }
        public int BorderWidth { get { return Get("BorderWidth", 1); } set { Set("BorderWidth", value); } }
        public ChartDashStyle BorderStyle { get { return Get("BorderStyle", ChartDashStyle.Solid); } set { Set("BorderStyle", value); } }
        public bool ShowLabelAsValue { get { return Get("ShowLabelAsValue", default(bool)); } set { Set("ShowLabelAsValue", value); } }
        [Editor(typeof(KeywordValueEditor), typeof(UITypeEditor))]
        public string Label { get { return Get("Label", ""); } set { Set("Label", value); } }
        [Editor(typeof(StringEditor), typeof(UITypeEditor))]
        public string LabelFormat { get { return Get("LabelFormat", ""); } set { Set("LabelFormat", value); } }
        public int FontAngle { get { return Get("FontAngle", default(int)); } set { Set("FontAngle", value); } }
        public Font Font { get { return Get("Font", ChartPicture.DefaultFont); } set { Set("Font", value); } }
        public Color FontColor { get { return Get("FontColor", Color.Black); } set { Set("FontColor", value); } }
        public Color LabelBackColor { get { return Get("LabelBackColor", default(Color)); } set { Set("LabelBackColor", value); } }
        public Color LabelBorderColor { get { return Get("LabelBorderColor", default(Color)); } set { Set("LabelBorderColor", value); } }
        public int LabelBorderWidth { get { return Get("LabelBorderWidth", 1); } set { Set("LabelBorderWidth", value); } }
        public ChartDashStyle LabelBorderStyle { get { return Get("LabelBorderStyle", ChartDashStyle.Solid); } set { Set("LabelBorderStyle", value); } }
        public MarkerStyle MarkerStyle { get { return Get("MarkerStyle", default(MarkerStyle)); } set { Set("MarkerStyle", value); } }
        [Editor(typeof(ChartImageEditor), typeof(UITypeEditor))]
        public string MarkerImage { get { return Get("MarkerImage", ""); } set { Set("MarkerImage", value); } }
        public int MarkerSize { get { return Get("MarkerSize", 5); } set { Set("MarkerSize", value); } }
        public Color MarkerColor { get { return Get("MarkerColor", default(Color)); } set { Set("MarkerColor", value); } }
        public Color MarkerBorderColor { get { return Get("MarkerBorderColor", default(Color)); } set { Set("MarkerBorderColor", value); } }
        public int MarkerBorderWidth { get { return Get("MarkerBorderWidth", 1); } set { Set("MarkerBorderWidth", value); } }
        public Color MarkerImageTranspColor { get { return Get("MarkerImageTranspColor", default(Color)); } set { Set("MarkerImageTranspColor", value); } }
        public int ShadowOffset { get { return Get("ShadowOffset", default(int)); } set { Set("ShadowOffset", value); } }
        public Color ShadowColor { get { return Get("ShadowColor", Color.FromArgb(128, 0, 0, 0)); } set { Set("ShadowColor", value); } }
        public string AxisLabel { get; set; } = "";
        [Editor(typeof(KeywordValueEditor), typeof(UITypeEditor))]
        public string ToolTip { get { return Get("ToolTip", ""); } set { Set("ToolTip", value); } }
        [Editor(typeof(KeywordValueEditor), typeof(UITypeEditor))]
        public string Href { get { return Get("Href", ""); } set { Set("Href", value); } }
        [Editor(typeof(KeywordValueEditor), typeof(UITypeEditor))]
        public string LegendToolTip { get; set; } = "";
        [Editor(typeof(KeywordValueEditor), typeof(UITypeEditor))]
        public string LegendText { get; set; } = "";
        [Editor(typeof(KeywordValueEditor), typeof(UITypeEditor))]
        public string LabelToolTip { get; set; } = "";

        public string this[string name]
        {
            get { return (string)wn[name]; }
            set { wn[name] = value; a(false); }
        }
        public bool IsAttributeSet(string name) { return wn.ContainsKey(name); }
        public string GetAttribute(string name) { return (string)wn[name]; }
        public void DeleteAttribute(string name) { wn.Remove(name); }

        /// <summary>Custom attributes as "Name=Value, Name2=Value2".</summary>
        public string CustomAttributes
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (DictionaryEntry e in wn)
                {
                    if (sb.Length > 0) sb.Append(", ");
                    sb.Append(e.Key).Append('=').Append(Convert.ToString(e.Value).Replace(",", "\\,").Replace("=", "\\="));
                }
                return sb.ToString();
            }
            set
            {
                wn.Clear();
                if (string.IsNullOrEmpty(value)) return;
                // "\," and "\=" stand for a comma and an equals sign inside a value
                foreach (string pair in value.Replace("\\,", "\u0001").Replace("\\=", "\u0002").Split(','))
                {
                    int eq = pair.IndexOf('=');
                    if (eq <= 0) throw new FormatException("Invalid custom attributes format: " + value);
                    wn[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim().Replace('\u0001', ',').Replace('\u0002', '=');
                }
            }
        }

        /// <summary>Marks the element changed; the picture is drawn again on the next paint.</summary>
        public void a(bool invalidateLegend)
        {
            // Only a flag is set here and the argument is ignored; the library's element
            // invalidates the chart when it changes, and the legend as well when the argument is
            // true.
            dirty = true;
        }
    }

    /// <summary>One data series of the chart.</summary>
    public class Series : DataPointAttributes
    {
        // attribute name whose value holds two numbers "a:b"
        public static string xh = "PixelPointRange";
        private DataPointCollection points;
        private IServiceContainer container;
        private List<DataPoint> legendPoints;

        public Series() : this("", 1) { }
        public Series(string name) : this(name, 1) { }
        public Series(string name, int yValuesPerPoint) : base(null, false)
        {
            wm = this;
            Name = name;
            YValuesPerPoint = yValuesPerPoint;
            points = new DataPointCollection(this);
            CustomAttributesEx = new CustomAttributes(this);
        }

        public string Name { get; set; }
        [TypeConverter(typeof(ChartTypeConverter))]
        [Editor(typeof(ChartTypeImageEditor), typeof(UITypeEditor))]
        public string ChartType { get; set; } = "Column";
        [TypeConverter(typeof(ChartAreaNameConverter))]
        public string ChartArea { get; set; } = "Default";
        [TypeConverter(typeof(LegendNameConverter))]
        public string Legend { get; set; } = "Default";
        public bool Enabled { get; set; } = true;
        public bool ShowInLegend { get; set; } = true;
        public bool XValueIndexed { get; set; }
        public AxisType XAxisType { get; set; }
        public AxisType YAxisType { get; set; }
        // the sub-axes the series is drawn on, picked in the grid from the axis' sub-axes
        [TypeConverter(typeof(SubAxisNameConverter))]
        public string XAxisSubAxisName { get; set; } = "";
        [TypeConverter(typeof(SubAxisNameConverter))]
        public string YAxisSubAxisName { get; set; } = "";
        // the names the chart types read them by
        [Browsable(false)]
        public string XSubAxisName { get { return XAxisSubAxisName; } }
        [Browsable(false)]
        public string YSubAxisName { get { return YAxisSubAxisName; } }
        public ChartValueTypes XValueType { get; set; }
        public ChartValueTypes YValueType { get; set; }
        public bool autoXValueType { get; set; }
        public bool autoYValueType { get; set; }
        public int YValuesPerPoint { get; set; }
        [Editor(typeof(DataPointCollectionEditor), typeof(UITypeEditor))]
        public DataPointCollection Points { get { return points; } set { points = value; } }
        public SmartLabelsStyle SmartLabels { get; set; } = new SmartLabelsStyle();
        public DataPointAttributes EmptyPointStyle { get; set; } = new DataPointAttributes(null, true);
        public int MarkerStep { get; set; } = 1;
        [Editor(typeof(ChartPaletteEditor), typeof(UITypeEditor))]
        public ChartColorPalette Palette { get; set; } = ChartColorPalette.None;
        [TypeConverter(typeof(ColorArrayConverter))]
        public Color[] PaletteCustomColors { get; set; } = new Color[0];
        [TypeConverter(typeof(DataSourceFieldConverter))]
        public string ValueMemberX { get; set; } = "";
        [TypeConverter(typeof(DataSourceFieldConverter))]
        [Editor(typeof(ContextYValuesEditor), typeof(UITypeEditor))]
        public string ValueMembersY { get; set; } = "";
        public CustomAttributes CustomAttributesEx { get; set; }
        // set while the palette gives the colour / the marker style was assigned automatically
        public bool j { get; set; }
        public bool i { get; set; }
        public bool xr { get; set; }
        // colour given by the palette for the series and for its points
        public Color yb { get; set; }
        public Color yk { get; set; }
        public Chart chart { get; set; }
        public Chart Chart { get { return chart; } set { chart = value; } }
        public IServiceContainer ServiceContainer
        {
            get { return container; }
            set
            {
                container = value;
                if (value != null) chart = (Chart)value.GetService(typeof(Chart));
            }
        }
        public IServiceContainer wk { get { return container; } set { ServiceContainer = value; } }

        public SeriesChartType Type
        {
            get
            {
                try { return (SeriesChartType)Enum.Parse(typeof(SeriesChartType), ChartType, true); }
                catch (ArgumentException) { return SeriesChartType.Column; }
            }
            set { ChartType = GetChartType(value); }
        }

        /// <summary>Name under which the chart type registry keeps the type.</summary>
        public static string GetChartType(SeriesChartType type) { return a(type); }
        public static string a(SeriesChartType type)
        {
            switch (type)
            {
                case SeriesChartType.StackedBar100: return "100%StackedBar";
                case SeriesChartType.StackedColumn100: return "100%StackedColumn";
                case SeriesChartType.StackedArea100: return "100%StackedArea";
                default: return type.ToString();
            }
        }

        /// <summary>Drops attributes that belong only to the previous chart type.</summary>
        public void PrepareTypeChange()
        {
            foreach (string key in new[] { "DrawingStyle", "PieDrawingStyle", "BarDrawingStyle", "PieLabelStyle", "LabelStyle", "StackedGroupName" })
            {
                if (IsAttributeSet(key)) DeleteAttribute(key);
            }
        }

        public void SetAttribute(string name, string value) { this[name] = value; }

        public bool IsVisible()
        {
            // In this stub an enabled series that names no chart area still counts as visible once
            // it has a chart; in the library a series is visible only when it is enabled and names
            // a chart area.
            return Enabled && !string.IsNullOrEmpty(ChartArea) || Enabled && chart != null;
        }

        /// <summary>Legend text of the series: its legend text or its name.</summary>
        public string a() { return string.IsNullOrEmpty(LegendText) ? Name : LegendText; }

        /// <summary>A series naming no existing area moves to the first area; false (it stays in the chart).</summary>
        public bool a(ISite site)
        {
            if (chart == null || chart.ChartAreas.Count == 0 || chart.ChartAreas.GetIndex(ChartArea) >= 0) return false;
            ChartArea = chart.ChartAreas[0].Name;
            return false;
        }

        /// <summary>Applies palette colours to the points of the series.</summary>
        public void a(ISite site, bool recalculatePointColors)
        {
            if (!recalculatePointColors) return;
            Color[] colors = PaletteCustomColors.Length > 0 ? PaletteCustomColors : ChartPaletteColors.GetPaletteColors(Palette == ChartColorPalette.None ? ChartColorPalette.Default : Palette);
            int n = 0;
            foreach (DataPoint p in points)
            {
                if (!p.HasOwn("Color") || ((DataPointAttributes)p).b)
                {
                    p.Color = colors[n++ % colors.Length];
                    ((DataPointAttributes)p).b = true;
                }
            }
        }

        /// <summary>Sum of the Y values at the index over all points (for #PERCENT keywords).</summary>
        public double a(int yValueIndex)
        {
            double total = 0;
            foreach (DataPoint p in points)
            {
                if (!p.Empty && yValueIndex < p.YValues.Length) total += Math.Abs(p.YValues[yValueIndex]);
            }
            return total;
        }
        public double cyg() { return a(0); }

        /// <summary>Replaces the keyword (optionally followed by "{format}") in the text with the formatted value.</summary>
        public string a(Chart chart, DataPoint point, ChartElementType elementType, string text, string keyword, double value, ChartValueTypes valueType, string defaultFormat)
        {
            if (string.IsNullOrEmpty(text)) return text;
            int pos;
            while ((pos = text.IndexOf(keyword, StringComparison.Ordinal)) >= 0)
            {
                int end = pos + keyword.Length;
                string format = defaultFormat;
                if (end < text.Length && text[end] == '{')
                {
                    int close = text.IndexOf('}', end);
                    if (close > end)
                    {
                        format = text.Substring(end + 1, close - end - 1);
                        end = close + 1;
                    }
                }
                string formatted = ChartLabelFormatter.FormatLabel(chart, point, value, format, valueType, elementType);
                text = text.Substring(0, pos) + formatted + text.Substring(end);
            }
            return text;
        }

        public string ReplaceKeywords(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            // In this stub only the series name keywords and #TOTAL are replaced; the library also
            // replaces other keywords such as #AVG, #MAX, #MIN, #FIRST and #LAST.
            text = text.Replace("#SERIESNAME", Name).Replace("#SER", Name);
            text = a(chart, null, ChartElementType.DataPoint, text, "#TOTAL", cyg(), YValueType, "");
            return text;
        }

        /// <summary>Sets the X value type from the type of a bound X value, while it is automatic.</summary>
        public void a(Type xValueType)
        {
            if (XValueType != ChartValueTypes.Auto && !autoXValueType) return;
            XValueType = xValueType == typeof(DateTime) ? ChartValueTypes.DateTime : xValueType == typeof(string) ? ChartValueTypes.String : ChartValueTypes.Double;
            autoXValueType = true;
        }
        /// <summary>True when the series is drawn (enabled).</summary>
        public new bool c() { return Enabled; }

        /// <summary>Y values are dates (the Y values converter shows them as dates).</summary>
        public bool cye() { return YValueType == ChartValueTypes.DateTime || YValueType == ChartValueTypes.Date || YValueType == ChartValueTypes.Time; }
        /// <summary>X values are dates (the X value converter shows them as dates).</summary>
        public new bool b() { return XValueType == ChartValueTypes.DateTime || XValueType == ChartValueTypes.Date || XValueType == ChartValueTypes.Time; }
        public bool isTimeStampXAxis() { return b(); }

        /// <summary>Width of a point in percent of the picture: the interval on the axis times the width ratio ("PointWidth" attribute when set).</summary>
        public double GetPointWidth(ChartGraphics graph, Axis axis, double interval, double defaultRatio)
        {
            double ratio = defaultRatio, parsed;
            if (IsAttributeSet("PointWidth") && double.TryParse(this["PointWidth"], NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)) ratio = parsed;
            double start = axis.cwu();
            return Math.Abs(axis.GetLinearPosition(start + interval) - axis.GetLinearPosition(start)) * ratio;
        }

        /// <summary>Sorts the points by "X" or by a Y value ("Y", "Y2", ...).</summary>
        public void Sort(PointsSortOrder order, string sortBy)
        {
            points.bzc.Sort(new DataPointComparer(this, order, sortBy));
        }

        /// <summary>Gives the points the palette colours the accumulative types draw them in and keeps a copy, so the
        /// legend can list them in those colours after the points change.</summary>
        public void BackupPointsforCustomLegends()
        {
            a(null, true);
            legendPoints = new List<DataPoint>();
            foreach (DataPoint p in points) legendPoints.Add(p.Clone());
        }
        internal List<DataPoint> LegendPoints { get { return legendPoints; } }
    }

    /// <summary>The points of a series.</summary>
    public class DataPointCollection : IList, IEnumerable<DataPoint>
    {
        internal ArrayList list = new ArrayList();
        internal Series series;

        internal DataPointCollection(Series series) { this.series = series; }

        public ArrayList bzc { get { return list; } }
        public int Count { get { return list.Count; } }
        public DataPoint this[int index] { get { return (DataPoint)list[index]; } set { Own(value); list[index] = value; } }

        private void Own(DataPoint p)
        {
            p.wm = series;
            if (p.YValues.Length < series.YValuesPerPoint) p.ResizeYValues(series.YValuesPerPoint);
        }
        public int Add(DataPoint point) { Own(point); return list.Add(point); }
        public void Insert(int index, DataPoint point) { Own(point); list.Insert(index, point); }
        public int IndexOf(DataPoint point) { return list.IndexOf(point); }
        public int IndexOf(object point) { return list.IndexOf(point); }
        public void Clear() { list.Clear(); }
        public void RemoveAt(int index) { list.RemoveAt(index); }
        public void Remove(DataPoint point) { list.Remove(point); }

        /// <summary>Prepares a point for the collection without adding it; the caller adds it next.</summary>
        public void InternalAdd(ref DataPoint point)
        {
            point.wm = series;
            if (point.YValues.Length < series.YValuesPerPoint) point.ResizeYValues(series.YValuesPerPoint);
        }

        public DataPoint FindMaxValue() { return FindMaxValue("Y"); }
        public DataPoint FindMaxValue(string valueName) { return Find(valueName, 1); }
        public DataPoint FindMinValue(string valueName) { return Find(valueName, -1); }
        private DataPoint Find(string valueName, int sign)
        {
            DataPoint best = null;
            double bestValue = 0;
            foreach (DataPoint p in list)
            {
                if (p.Empty) continue;
                double v = p.GetValueByReference(valueName);
                if (best == null || sign * v > sign * bestValue) { best = p; bestValue = v; }
            }
            return best;
        }

        public IEnumerator<DataPoint> GetEnumerator() { foreach (DataPoint p in list) yield return p; }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }

        /// <summary>Enumerator over a data source (data view, table, reader or any enumerable).</summary>
        public static IEnumerator GetEnumerator(IEnumerable source)
        {
            if (source is DataSet ds && ds.Tables.Count > 0) return ((IEnumerable)ds.Tables[0].DefaultView).GetEnumerator();
            if (source is DataTable dt) return ((IEnumerable)dt.DefaultView).GetEnumerator();
            return source.GetEnumerator();
        }

        /// <summary>Value of a named field of a data row/record/object; null name means the first numeric field.</summary>
        public static object GetValueByName(object row, string name)
        {
            if (row == null) return null;
            if (row is DataRowView drv)
            {
                if (string.IsNullOrEmpty(name))
                {
                    foreach (DataColumn col in drv.Row.Table.Columns)
                        if (IsNumeric(col.DataType)) return drv[col.ColumnName];
                    return null;
                }
                return drv[name];
            }
            if (row is DataRow dr) return string.IsNullOrEmpty(name) ? dr[0] : dr[name];
            if (row is IDataRecord rec)
            {
                if (string.IsNullOrEmpty(name))
                {
                    for (int i = 0; i < rec.FieldCount; i++)
                        if (IsNumeric(rec.GetFieldType(i))) return rec[i];
                    return null;
                }
                return rec[name];
            }
            if (string.IsNullOrEmpty(name)) return row;
            PropertyDescriptor pd = TypeDescriptor.GetProperties(row).Find(name, true);
            if (pd == null) throw new ArgumentException("Data member '" + name + "' was not found.");
            return pd.GetValue(row);
        }
        private static bool IsNumeric(Type t)
        {
            return t == typeof(double) || t == typeof(float) || t == typeof(decimal) || t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte);
        }

        public static bool IsDataNull(object value) { return value == null || value is DBNull; }

        /// <summary>Sets the X/Y value types of the series from the first row of the data source.</summary>
        public static void SetDataSeriesValueTypes(Series s, IEnumerator xIter, string xMember, IEnumerator yIter, string yMember)
        {
            if (s.XValueType == ChartValueTypes.Auto && xMember.Length > 0)
            {
                s.XValueType = TypeOf(GetValueByName(xIter.Current, xMember));
                s.autoXValueType = true;
            }
            if (s.YValueType == ChartValueTypes.Auto)
            {
                s.YValueType = TypeOf(GetValueByName(yIter.Current, yMember.Length > 0 ? yMember : null));
                s.autoYValueType = true;
            }
        }
        private static ChartValueTypes TypeOf(object v)
        {
            if (v is DateTime) return ChartValueTypes.DateTime;
            if (v is string) return ChartValueTypes.String;
            if (v is int || v is short) return ChartValueTypes.Int;
            if (v is long) return ChartValueTypes.Long;
            return v == null || v is DBNull ? ChartValueTypes.Auto : ChartValueTypes.Double;
        }

        /// <summary>Splits "Attribute=Member{format}, ..." into the attribute names, member names and formats.</summary>
        public static void GetSeriesOtherValues(string otherValueMembers, ref string[] attributes, ref string[] members, ref string[] formats)
        {
            if (string.IsNullOrEmpty(otherValueMembers)) return;
            string[] parts = otherValueMembers.Split(',');
            attributes = new string[parts.Length];
            members = new string[parts.Length];
            formats = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                string[] pair = parts[i].Split('=');
                if (pair.Length != 2) throw new FormatException("Invalid format of other value members: " + otherValueMembers);
                attributes[i] = pair[0].Trim();
                string member = pair[1].Trim();
                int brace = member.IndexOf('{');
                if (brace > 0 && member.EndsWith("}"))
                {
                    formats[i] = member.Substring(brace + 1, member.Length - brace - 2);
                    member = member.Substring(0, brace);
                }
                else formats[i] = "";
                members[i] = member.Trim();
            }
        }

        /// <summary>Turns date X/Y values of a bound point into the numbers the series value types ask for.</summary>
        public static void ConvertPointValues(Series ser, ref DataPoint point)
        {
            if (ser.XValueType == ChartValueTypes.Date) point.XValue = Math.Floor(point.XValue);
            if (ser.YValueType == ChartValueTypes.Date)
            {
                for (int i = 0; i < point.YValues.Length; i++) point.YValues[i] = Math.Floor(point.YValues[i]);
            }
        }

        // IList
        int IList.Add(object value) { return Add((DataPoint)value); }
        bool IList.Contains(object value) { return list.Contains(value); }
        int IList.IndexOf(object value) { return list.IndexOf(value); }
        void IList.Insert(int index, object value) { Insert(index, (DataPoint)value); }
        void IList.Remove(object value) { list.Remove(value); }
        object IList.this[int index] { get { return list[index]; } set { this[index] = (DataPoint)value; } }
        bool IList.IsFixedSize { get { return false; } }
        bool IList.IsReadOnly { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { list.CopyTo(array, index); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return list; } }
    }

    /// <summary>The user part of a series' custom attributes (the attributes the registry does not know).</summary>
    internal static class CustomAttributesExtensions
    {
        public static string GetCustomAttributesEx(this CustomAttributes attributes) { return attributes.GetCustomAttributeText(); }
        public static void SetCustomAttributesEx(this CustomAttributes attributes, string text) { attributes.AddCustomAttributes(text); }
    }
}
