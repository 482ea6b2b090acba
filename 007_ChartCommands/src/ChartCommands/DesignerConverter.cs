/*
 * Provides the property-grid editors and converters a chart control uses at design time.
 * ChartTypeImageEditor and ChartTypeConverter both read the chart type registry from a series'
 * service container: the editor paints each type's icon and the converter lists and sorts the type
 * names. SeriesFactory.EditValue stores the editing context in the static Chart.atx field, and
 * ChartUrlEditor later passes that stored context in place of its own. The collection editors
 * build new data points and uniquely named series. The converters turn Y values, X values and
 * color arrays into text and back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Web.UI.Design;
using Dundas.Charting.WebControl.ChartTypes;
using Dundas.Olap.WebUIControls;
using System.Globalization;
using System.Reflection;
using sm = System.Globalization.CultureInfo;

namespace ChartCommands {
    /// <summary>
    /// Paints a chart type's icon next to its name. It works only after GetPaintValueSupported has
    /// stored the registry, because PaintValue reads the cached field and draws nothing while it is
    /// null.
    /// </summary>
    internal class ChartTypeImageEditor : System.Drawing.Design.UITypeEditor {
        private ChartTypeRegistry chartTypeRegistry;
        /// <summary>
        /// Always reports that painting is supported. As a side effect it caches the registry from
        /// the series' wk service provider, and the cached value stays in place when the context
        /// does not hold such a series.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
            if (context != null && context.Instance != null && context.Instance is global::Dundas.Olap.WebUIControls.Series && ((global::Dundas.Olap.WebUIControls.Series)context.Instance).wk != null) {
                this.chartTypeRegistry = (global::Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry)((global::Dundas.Olap.WebUIControls.Series)context.Instance).wk.GetService(typeof(global::Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry));
            }
            return true;
        }
        /// <summary>
        /// Accepts either a type name string or a SeriesChartType enum value; an empty or unknown
        /// name, or a type without an image, leaves the box unpainted.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e) {
            string typeName = string.Empty;
            if (this.chartTypeRegistry != null && e != null) {
                if (e.Value is string) {
                    typeName = (string)e.Value;
                }
                else if (e.Value is global::Dundas.Olap.WebUIControls.SeriesChartType) {
                    // Series.a turns the enum value into the name under which the registry stores
                    // the type.
                    typeName = global::Dundas.Olap.WebUIControls.Series.a((global::Dundas.Olap.WebUIControls.SeriesChartType)e.Value);
                }
                if (typeName != string.Empty) {
                    IChartType chartType = (IChartType)this.chartTypeRegistry.GetChartType(typeName);
                    System.Drawing.Image image = null;
                    if (chartType != null) {
                        image = (System.Drawing.Image)chartType.GetImage(this.chartTypeRegistry);
                    }
                    if (image != null) {
                        e.Graphics.DrawImage(image, e.Bounds);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Gives the grid a closed drop-down of chart type names, so values not in the registry cannot
    /// be typed in.
    /// </summary>
    internal class ChartTypeConverter : StringConverter {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
            return true;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
            return true;
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            ChartTypeRegistry registry = null;
            System.Collections.ArrayList names = new System.Collections.ArrayList();
            // Returns an empty list when there is no context instance or no series can be found.
            // It throws only when a container is found but holds no registry.
            if (context != null && context.Instance != null) {
                IServiceContainer container = null;
                if (context.Instance is global::Dundas.Olap.WebUIControls.Series && ((global::Dundas.Olap.WebUIControls.Series)context.Instance).wk != null) {
                    container = (IServiceContainer)((global::Dundas.Olap.WebUIControls.Series)context.Instance).wk;
                }
                // When several objects are selected the grid passes an array, so only the first
                // element's container is used, and only when that element is a series.
                if (container == null && context.Instance is System.Array) {
                    Array instances = (Array)context.Instance;
                    if (instances.Length > 0 && instances.GetValue(0) is global::Dundas.Olap.WebUIControls.Series) {
                        container = (IServiceContainer)((global::Dundas.Olap.WebUIControls.Series)instances.GetValue(0)).wk;
                    }
                }
                if (container != null) {
                    registry = (ChartTypeRegistry)container.GetService(typeof(ChartTypeRegistry));
                    if (registry != null) {
                        // Only string keys of the registry's bub table are taken as type names;
                        // keys of any other type are skipped.
                        foreach (object key in registry.bub.Keys) {
                            if (key is string) {
                                names.Add((string)key);
                            }
                        }
                    }
                    else {
                        throw new InvalidOperationException("Cannot find chart type registry in the design time.");
                    }
                }
            }
            // Sorted so the drop-down is alphabetical regardless of the registry's key order.
            names.Sort();
            return new StandardValuesCollection((System.Collections.ICollection)names);
        }
    }
    /// <summary>
    /// Lists the names of existing series but leaves the list open, so a name that no series has
    /// yet can still be typed.
    /// </summary>
    internal class SeriesNameConverter : StringConverter {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
            return true;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
            return false;
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            SeriesCollection seriesCollection = null;
            System.Collections.ArrayList names = new System.Collections.ArrayList();
            if (context != null && context.Instance != null) {
                // Found by reflection so that any edited object with a public GetSeriesForBinding
                // method works; the method is called with typeof(SeriesCollection) as its one
                // argument.
                MethodInfo method = context.Instance.GetType().GetMethod("GetSeriesForBinding");
                if (method != null) {
                    object[] args = new object[1];
                    args[0] = typeof(SeriesCollection);
                    seriesCollection = (SeriesCollection)method.Invoke(context.Instance, args);
                }
                // A missing method and a null return both end here, so the exception covers both
                // cases.
                if (seriesCollection != null) {
                    foreach (global::Dundas.Olap.WebUIControls.Series series in seriesCollection) {
                        names.Add((object)series.Name);
                    }
                }
                else {
                    throw new InvalidOperationException("Cannot find Series in the '" + context.Instance.GetType().ToString() + "' object.");
                }
            }
            return new StandardValuesCollection((System.Collections.ICollection)names);
        }
    }
    /// <summary>
    /// When SeriesFactory.EditValue has stored a chart context, the URL picker opens against that
    /// context instead of the one the grid supplies.
    /// </summary>
    internal class ChartUrlEditor : System.Web.UI.Design.UrlEditor {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            if (global::Dundas.Olap.WebUIControls.Chart.atx != null) {
                return base.EditValue(global::Dundas.Olap.WebUIControls.Chart.atx, provider, value);
            }
            return base.EditValue(context, provider, value);
        }
    }
    /// <summary>
    /// Shows a ValueSelector in a drop-down for int and byte properties and returns the value
    /// chosen there.
    /// </summary>
    internal class ValueDropDownEditor : System.Drawing.Design.UITypeEditor {
        /// <summary>
        /// Kept in a field so that OnValueSelected, which the selector calls back, can close the
        /// same drop-down.
        /// </summary>
        private IWindowsFormsEditorService editorService;
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            if (context != null && context.Instance != null && provider != null) {
                editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (editorService != null) {
                    ValueSelector selector = new ValueSelector();
                    selector.SetValueSelectedHandler(new System.EventHandler(this.OnValueSelected));
                    // Records whether the incoming value was an int or a byte, so the result is
                    // returned as the same type the property holds.
                    bool isInt = true;
                    if (value is int) {
                        selector.SetValue((int)value);
                    }
                    else if (value is byte) {
                        isInt = false;
                        // A byte is widened to int for the selector, and the result is cast back
                        // to byte below.
                        selector.SetValue((int)(byte)value);
                    }
                    // DropDownControl blocks until CloseDropDown is called or the user dismisses
                    // the drop-down, and only then is the selector's value read.
                    editorService.DropDownControl(selector);
                    if (isInt) {
                        value = selector.GetValue();
                    }
                    else {
                        value = (byte)selector.GetValue();
                    }
                }
            }
            return value;
        }
        /// <summary>
        /// Asks for drop-down style only when there is an instance to edit; otherwise the base
        /// style applies.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            if (context != null && context.Instance != null) {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }
        private void OnValueSelected(object sender, System.EventArgs e) {
            if (this.editorService != null) {
                editorService.CloseDropDown();
            }
        }
    }
    /// <summary>
    /// Shows an empty text cell for an expandable object whenever there is an instance, while its
    /// sub-properties can still be expanded.
    /// </summary>
    internal class NoTextConverter : System.ComponentModel.ExpandableObjectConverter {
        public override object ConvertTo(ITypeDescriptorContext context, sm culture, object value, System.Type destinationType) {
            if (context != null && context.Instance != null && destinationType == typeof(string)) {
                return "";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    /// <summary>
    /// Converts a data point's Y values between a double array and comma-separated text, using
    /// dates instead of numbers when the point's wm.cye() is true.
    /// </summary>
    internal class YValuesConverter : System.ComponentModel.ArrayConverter {
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType) {
            if (sourceType == typeof(string)) {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        /// <summary>
        /// Casts the context instance to DataPoint, so it expects to be used only on data points.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, sm culture, object value) {
            object parsed = null;
            bool isDateTime = false;
            if (context != null && context.Instance != null) {
                global::Dundas.Olap.WebUIControls.DataPoint point = (global::Dundas.Olap.WebUIControls.DataPoint)context.Instance;
                if (point.wm != null && point.wm.cye()) {
                    isDateTime = true;
                }
            }
            if (value is string) {
                // Example: the text "1.5,2" splits into two parts and becomes {1.5, 2}. Each part
                // gets its own slot, so an empty part still takes a position.
                string[] parts = ((string)value).Split(new char[] {
                    ','
                });
                double[] values = new double[parts.Length];
                for (int i = 0; i < parts.Length; i++) {
                    // In date mode the invariant culture is tried first, because ConvertTo writes
                    // dates in the invariant culture. The current culture is tried second, and the
                    // value becomes an OLE Automation date number.
                    if (isDateTime) {
                        try {
                            System.DateTime date = System.DateTime.Parse(parts[i], sm.InvariantCulture);
                            parsed = date.ToOADate();
                        }
                        catch (Exception) {
                            try {
                                parsed = System.DateTime.Parse(parts[i], sm.CurrentCulture).ToOADate();
                            }
                            catch (Exception) {
                                // When neither culture can parse the part, parsed is set to null,
                                // so the part falls through to the numeric parser below.
                                parsed = null;
                            }
                        }
                    }
                    if (parsed != null) {
                        values[i] = (double)parsed;
                    }
                    else {
                        // Outside date mode parsed stays null, so every part is read by
                        // CommonElements.a.
                        values[i] = global::Dundas.Olap.WebUIControls.CommonElements.a(parts[i]);
                    }
                }
                return values;
            }
            return base.ConvertFrom(context, culture, value);
        }
        /// <summary>
        /// Builds the text form that ConvertFrom reads back. Numbers are written in the invariant
        /// culture and dates in the invariant "g" format, so both round-trip through the
        /// invariant-first parse.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, sm culture, object value, System.Type destinationType) {
            bool isDateTime = false;
            if (context != null && context.Instance != null) {
                global::Dundas.Olap.WebUIControls.DataPoint point = (global::Dundas.Olap.WebUIControls.DataPoint)context.Instance;
                if (point.wm != null && point.wm.cye()) {
                    isDateTime = true;
                }
            }
            if (destinationType == typeof(string)) {
                double[] values = (double[])value;
                string text = "";
                double current;
                foreach (double item in values) {
                    current = (double)item;
                    if (isDateTime) {
                        text += System.DateTime.FromOADate(current).ToString("g", sm.InvariantCulture) + ",";
                    }
                    else {
                        text += current.ToString(sm.InvariantCulture) + ",";
                    }
                }
                // Each value is followed by a comma, and the last one is trimmed here. For example
                // {1.5, 2} becomes "1.5,2", and an empty array becomes an empty string.
                return text.TrimEnd(new char[] {
                    ','
                });
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    /// <summary>
    /// Shows a data point's X value as a date when the point's wm.b() is true. Unlike the Y value
    /// converter, it uses the current culture in both directions.
    /// </summary>
    internal class XValueConverter : System.ComponentModel.DoubleConverter {
        public override object ConvertTo(ITypeDescriptorContext context, sm culture, object value, System.Type destinationType) {
            if (context != null && context.Instance != null) {
                global::Dundas.Olap.WebUIControls.DataPoint point = (global::Dundas.Olap.WebUIControls.DataPoint)context.Instance;
                if (destinationType == typeof(string) && point.wm.b()) {
                    return System.DateTime.FromOADate((double)value).ToString("g", sm.CurrentCulture);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, sm culture, object value) {
            if (context != null && context.Instance != null) {
                global::Dundas.Olap.WebUIControls.DataPoint point = (global::Dundas.Olap.WebUIControls.DataPoint)context.Instance;
                if (value is string && point.wm.b()) {
                    // Stores the parsed date as its OLE Automation number, which is the reverse of
                    // the FromOADate used in ConvertTo.
                    return System.DateTime.Parse((string)value, sm.CurrentCulture).ToOADate();
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
    /// <summary>
    /// Allows the data point collection to be edited only when it belongs to a single series. New
    /// points are created bound to that series.
    /// </summary>
    internal class DataPointCollectionEditor : CollectionEditorBase {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            // A multi-selection or any owner other than a series is refused before the editor
            // dialog opens.
            if (context != null && context.Instance != null && !(context.Instance is global::Dundas.Olap.WebUIControls.Series)) {
                throw new InvalidOperationException("Please use SA.DataPoint for Order/Find/Group, SA.Points for other manipulations");
            }
            return base.EditValue(context, provider, value);
        }
        protected override object CreateInstance(System.Type itemType) {
            if (base.Context != null && base.Context.Instance != null) {
                if (base.Context.Instance is global::Dundas.Olap.WebUIControls.Series) {
                    global::Dundas.Olap.WebUIControls.Series series = (global::Dundas.Olap.WebUIControls.Series)base.Context.Instance;
                    // The new point receives the owning series in its constructor and a fixed
                    // default name.
                    global::Dundas.Olap.WebUIControls.DataPoint point = new global::Dundas.Olap.WebUIControls.DataPoint(series);
                    point.Name = "DataPoint";
                    return point;
                }
                else if (base.Context.Instance is System.Array) {
                    // Reached when several series are selected, because there is then no single
                    // series to own the new point.
                    throw new InvalidOperationException("Please use SA.DataPoint for Order/Find/Group, SA.Points for other manipulations");
                }
            }
            return base.CreateInstance(itemType);
        }
        public DataPointCollectionEditor() : base(typeof(DataPointCollection)) {
        }
    }
    internal class SeriesFactory : CollectionEditorBase {
        public SeriesFactory() : base(typeof(SeriesCollection)) {
        }
        /// <summary>
        /// Stores the context in the static Chart.atx field when a chart's series are edited;
        /// ChartUrlEditor reads it later. The value stays in place after this call returns.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            if (context != null && context.Instance != null && context.Instance is global::Dundas.Olap.WebUIControls.Chart) {
                global::Dundas.Olap.WebUIControls.Chart.atx = context;
            }
            return base.EditValue(context, provider, value);
        }
        /// Generates unique series name and sets up the chart area for the newly created series
        internal static global::Dundas.Olap.WebUIControls.Series CreateSeries(global::Dundas.Olap.WebUIControls.Chart chart, string chartAreaName) {
            // Starts at count plus one and counts upward until no series has that name. For
            // example, with series named Series1 and Series3, the count of 2 gives Series3, which
            // is taken, so Series4 is used.
            int index = chart.Series.Count + 1;
            string name = "Series" + index.ToString(System.Globalization.CultureInfo.InvariantCulture);
            bool nameExists = true;
            while (nameExists) {
                nameExists = false;
                foreach (global::Dundas.Olap.WebUIControls.Series existing in chart.Series) {
                    if (existing.Name == name) {
                        nameExists = true;
                    }
                }
                if (nameExists) {
                    index++;
                    name = "Series" + index.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            global::Dundas.Olap.WebUIControls.Series series;
            {
                series = new global::Dundas.Olap.WebUIControls.Series(name);
                {
                    bool areaFound;
                    // With no chart areas, the series keeps whatever area its constructor gave it.
                    if (chart.ChartAreas.Count > 0) {
                        areaFound = false;
                        // A requested area is used only when it exists. Otherwise the series'
                        // default area is kept if some area has that name, and failing that the
                        // first area is used.
                        if (chartAreaName != string.Empty && chart.ChartAreas.GetIndex(chartAreaName) != -1) {
                            series.ChartArea = chartAreaName;
                            areaFound = true;
                        }
                        else {
                            foreach (ChartArea area in chart.ChartAreas) {
                                if (area.Name == series.ChartArea) {
                                    areaFound = true;
                                    break;
                                }
                            }
                        }
                        if (!areaFound) {
                            series.ChartArea = ((ChartArea)chart.ChartAreas[0]).Name;
                        }
                        // When the chosen area's g value is true, the series becomes Radar, or
                        // Polygon if the area's dai() returns a chart type named Polygon.
                        if (((global::Dundas.Olap.WebUIControls.ChartAreaAxes)chart.ChartAreas[series.ChartArea]).g) {
                            series.ChartType = "Radar";
                            IChartType chartType = chart.ChartAreas[series.ChartArea].dai() as IChartType;
                            if (chartType != null && chartType.Name == "Polygon") {
                                series.ChartType = "Polygon";
                            }
                        }
                    }
                }
            }
            return series;
        }
        /// <summary>
        /// Passes an empty area name, so CreateSeries chooses the area itself.
        /// </summary>
        protected override object CreateInstance(System.Type itemType) {
            if (base.Context != null && base.Context.Instance != null) {
                global::Dundas.Olap.WebUIControls.Chart chart = CollectionEditorBase.GetChart(base.Context.Instance);
                return SeriesFactory.CreateSeries(chart, string.Empty);
            }
            return base.CreateInstance(itemType);
        }
    }
    /// <summary>
    /// Removes the enum member whose name is LabelValue from the drop-down list. The match is on
    /// the value's text, so every other member is still offered.
    /// </summary>
    internal class FilteredEnumConverter : System.ComponentModel.EnumConverter {
        public FilteredEnumConverter(System.Type type) : base(type) {
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            System.Collections.ArrayList values = new System.Collections.ArrayList();
            StandardValuesCollection standardValues = base.GetStandardValues(context);
            foreach (object value in standardValues) {
                if (value.ToString() != "LabelValue") {
                    values.Add(value);
                }
            }
            return new StandardValuesCollection((System.Collections.ICollection)values);
        }
    }
    /// <summary>
    /// Converts a color array to and from a single text line so it can be edited in one grid cell.
    /// </summary>
    internal class ColorArrayConverter : System.ComponentModel.ExpandableObjectConverter {
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType) {
            if (destinationType == typeof(string)) {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType) {
            if (sourceType == typeof(string)) {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, sm culture, object value, System.Type destinationType) {
            if (destinationType == typeof(string)) {
                return ColorArrayConverter.FormatColors(value as System.Drawing.Color[]);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, sm culture, object value) {
            if (value is string) {
                return ColorArrayConverter.ParseColors((string)value);
            }
            return base.ConvertFrom(context, culture, value);
        }
        /// <summary>
        /// Joins the colors with "; " using ColorConverter's invariant text. For example {Red,
        /// Blue} becomes "Red; Blue". A null or empty array gives an empty string.
        /// </summary>
        public static string FormatColors(System.Drawing.Color[] colors) {
            if (colors != null && colors.GetLength(0) > 0) {
                System.Drawing.ColorConverter converter = new System.Drawing.ColorConverter();
                string result = string.Empty;
                foreach (System.Drawing.Color color in colors) {
                    if (result.Length > 0) {
                        result += "; ";
                    }
                    result += converter.ConvertToInvariantString(color);
                }
                return result;
            }
            return string.Empty;
        }
        /// <summary>
        /// Splits on ';' alone, so any space after the separator is passed on to ColorConverter
        /// with the color text. Empty text gives an empty array, not null.
        /// </summary>
        public static System.Drawing.Color[] ParseColors(string text) {
            System.Drawing.ColorConverter converter = new System.Drawing.ColorConverter();
            System.Drawing.Color[] result = new System.Drawing.Color[0];
            if (text.Length > 0) {
                string[] parts = text.Split(new char[] {
                    ';'
                });
                result = new System.Drawing.Color[parts.Length];
                int index = 0;
                foreach (string part in parts) {
                    // An entry ColorConverter cannot read makes it throw, so no partial array is
                    // returned.
                    result[index++] = (System.Drawing.Color)converter.ConvertFromInvariantString(part);
                }
            }
            return result;
        }
    }
}
