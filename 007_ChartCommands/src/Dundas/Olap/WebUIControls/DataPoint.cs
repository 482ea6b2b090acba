/*
 * Holds one chart data point: an X value, an array of Y values and attributes inherited from
 * DataPointAttributes. Values arrive through the constructors, through XValue and YValues, or
 * through SetValueXY and SetValueY. Those two methods turn strings, dates, numbers, booleans, null
 * and DBNull into doubles, with dates stored as OLE Automation dates. When wm is set, its X and Y
 * value types also cut dates down to the day or to the time of day. ReplaceKeywordsInText expands
 * # tokens in label text from the point's values and attributes. Clone, Serialize and Deserialize
 * copy the values and three flags, and label bounds are kept as colon-joined text in wn.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Xml.XPath;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Design;
using Dundas.Charting.WebControl.Utilities;
using ChartCommands;
namespace Dundas.Olap.WebUIControls {
    [Description("Stores values and attributes of the Data Point in the Data Series.")]
    [DefaultProperty("YValues")]
    public class DataPoint : DataPointAttributes {
        double valueX;
        /// <summary>
        /// Starts with one Y slot. The constructors and SetValueY may replace it with an array of
        /// another length.
        /// </summary>
        double[] valuesY = new double[1];
        internal PointF labelPosition = new PointF(float.NaN, float.NaN);
        internal RectangleF labelBounds = RectangleF.Empty;
        public DataPoint() : base(null, true) {
            valuesY = new double[1];
        }
        public DataPoint(Series series) : base(series, true) {
            // Sizes the Y array to the series' YValuesPerPoint, all zero, so a null series throws
            // here.
            valuesY = new double[series.YValuesPerPoint];
            valueX = 0;
        }
        /// <summary>
        /// Parses each comma-separated piece with the same helper ParseObject uses for strings, so
        /// "1,2,3" gives three Y values. The X value is stored as given.
        /// </summary>
        public DataPoint(double xValue, string yValues) : base(null, true) {
            string[] yValList = yValues.Split(',');
            valuesY = new double[yValList.Length];
            for (int i = 0; i < yValList.Length; i++) {
                valuesY[i] = CommonElements.a(yValList[i]);
            }
            valueX = xValue;
        }
        public DataPoint(double xValue, double yValue) : base(null, true) {
            valuesY = new double[1];
            valuesY[0] = yValue;
            valueX = xValue;
        }
        /// <summary>
        /// Turns a bound value into text and stores it under the named attribute. A non-string
        /// value becomes a double first (a DateTime through ToOADate, tagged as Date) and is then
        /// formatted with strStringFormat. If the number is NaN, or formatting throws, ToString is
        /// used instead. An empty result stores nothing.
        /// </summary>
        internal void ApplyAttribute(object objNewValue, string strAttribute, string strStringFormat) {
            string strNewValue = objNewValue as string;
            if ( strNewValue == null ) {
                double dval = double.NaN;
                ChartValueTypes valType = ChartValueTypes.Auto;
                if ( objNewValue is DateTime ) {
                    dval = ((DateTime)objNewValue).ToOADate();
                    valType = ChartValueTypes.Date;
                }
                else {
                    dval = ParseObject(objNewValue);
                }
                // A NaN, for example from a double.NaN input, skips formatting and falls back to
                // ToString.
                if ( ! double.IsNaN(dval)) {
                    try {
                        strNewValue = ChartLabelFormatter.FormatLabel(wm.chart, this, dval, strStringFormat, valType, ChartElementType.DataPoint );
                    }
                    catch {
                        strNewValue = objNewValue.ToString();
                    }
                }
                else {
                    strNewValue = objNewValue.ToString();
                }
            }
            if ( strNewValue.Length > 0) {
                // Seven names are each compared case-insensitively. The first match sets its own
                // property and returns, so only unmatched names reach the indexer at the end.
                if ( string.Compare(strAttribute, StringDecoder.Decode("ᒪᓡᓒᓜᒵᓊᓋᓎᓕ"), true) == 0) {
                    this.AxisLabel = strNewValue;
                    return;
                }
                if ( string.Compare(strAttribute, StringDecoder.Decode("ᒽᓘᓘᓕᓝᓒᓙ"), true) == 0) {
                    this.ToolTip = strNewValue;
                    return;
                }
                if ( string.Compare(strAttribute, StringDecoder.Decode("ᒱᓛᓎᓏ"), true) == 0) {
                    this.Href = strNewValue;
                    return;
                }
                if ( string.Compare(strAttribute, StringDecoder.Decode("ᒵᓊᓋᓎᓕ"), true) == 0) {
                    this.Label = strNewValue;
                    return;
                }
                if ( string.Compare(strAttribute, StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍᒽᓘᓘᓕᓝᓒᓙ"), true) == 0) {
                    this.LegendToolTip = strNewValue;
                    return;
                }
                if ( string.Compare(strAttribute, StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍᒽᓎᓡᓝ"), true) == 0) {
                    this.LegendText = strNewValue;
                    return;
                }
                if ( string.Compare(strAttribute, StringDecoder.Decode("ᒵᓊᓋᓎᓕᒽᓘᓘᓕᒽᓒᓙ"), true) == 0) {
                    this.LabelToolTip = strNewValue;
                    return;
                }
                this[strAttribute] = strNewValue;
            }
        }
        /// <summary>
        /// Maps null to 0, each built-in numeric type to its double value and bool to 1 or 0.
        /// Anything else goes through its ToString text and the shared string parser. For example,
        /// (byte)7 gives 7.0 and true gives 1.0, while long or ulong values beyond 2^53 are rounded
        /// to the nearest double.
        /// </summary>
        double ParseObject(object objValue) {
            if ( objValue == null ) {
                return 0;
            }
            if ( objValue is double) {
                return (double)objValue;
            }
            if ( objValue is float) {
                return (float)objValue;
            }
            if ( objValue is decimal) {
                return (double)((decimal)objValue);
            }
            if ( objValue is int) {
                return (int)objValue;
            }
            if ( objValue is uint) {
                return (uint)objValue;
            }
            if ( objValue is long) {
                return (long)objValue;
            }
            if ( objValue is ulong) {
                return (ulong)objValue;
            }
            if ( objValue is byte) {
                return (byte)objValue;
            }
            if ( objValue is sbyte) {
                return (sbyte)objValue;
            }
            if ( objValue is bool) {
                return ((bool)objValue) ? 1 : 0;
            }
            string str = objValue.ToString();
            return CommonElements.a(str);
        }
        /// <summary>
        /// Sets the Y values first, then X. A string X becomes AxisLabel and leaves the X value as
        /// it was. A DateTime is stored as an OLE date, and anything else goes through ParseObject.
        /// If wm's X type is Date the time part is dropped. If it is Time, only the time of day on
        /// OLE day zero is kept, so 06:00 on any day gives 0.25.
        /// </summary>
        public void SetValueXY(object xValue, params object[] yValue) {
            SetValueY(yValue);
            // A null xValue throws NullReferenceException here.
            Type valType = xValue.GetType();
            if ( wm!=null) {
                wm.a(valType);
            }
            if ( valType == typeof(string)) {
                this.AxisLabel = (string)xValue;
            }
            else {
                if ( valType == typeof(DateTime)) {
                    valueX = ((DateTime)xValue).ToOADate();
                }
                else {
                    valueX = this.ParseObject(xValue);
                }
            }
            if ( wm!=null && xValue is DateTime) {
                if ( wm.XValueType == ChartValueTypes.Date) {
                    DateTime date = (DateTime)xValue;
                    DateTime newDate = new DateTime(date.Year, ((DateTime)xValue).Month, ((DateTime)xValue).Day, 0, 0, 0, 0);
                    valueX = newDate.ToOADate();
                }
                else {
                    if ( wm .XValueType== ChartValueTypes.Time) {
                        DateTime newDate = new DateTime(1899, 12, 30, ((DateTime)xValue).Hour,  ((DateTime)xValue).Minute,  ((DateTime)xValue).Second, ((DateTime)xValue).Millisecond);
                        valueX = newDate.ToOADate();
                    }
                }
            }
            // Runs after all conversions. Any NaN among the Y values marks the point Empty and
            // zeroes every Y value, so {3, NaN} becomes {0, 0}.
            bool bEmpty = false;
            foreach (double ydval in valuesY) {
                double d = (double)ydval;
                if ( double.IsNaN(d)) {
                    bEmpty = true;
                    break;
                }
            }
            if ( bEmpty ) {
                this.Empty = true;
                for (int i = 0; i < valuesY.Length; i++) {
                    valuesY[i] = 0;
                }
            }
        }
        /// <summary>
        /// Needs at least one value and, when wm is set, no more than its YValuesPerPoint. Null or
        /// DBNull entries become 0, and only at index 0 do they also mark the point Empty. These
        /// replacements are written into the caller's array when an array is passed directly as the
        /// params argument.
        /// </summary>
        public void SetValueY(params object[] yValue) {
            if ( yValue.Length == 0 || (wm != null && yValue.Length > wm .YValuesPerPoint)) {
                throw new ArgumentOutOfRangeException("yValue", StringDecoder.Decode("ᓂᓘᓞᒉᓌᓊᓗᒉᓘᓗᓕᓢᒉᓜᓎᓝᒉ") + wm.YValuesPerPoint.ToString(System.Globalization.CultureInfo.InvariantCulture) + StringDecoder.Decode("ᒉᓂᒉᓟᓊᓕᓞᓎᓜᒉᓏᓘᓛᒉᓝᓑᓒᓜᒉᓍᓊᓝᓊᒉᓙᓘᓒᓗᓝᒗ") );
            }
            for (int valueIndex = 0; valueIndex < yValue.Length; valueIndex++) {
                if ( yValue[valueIndex] == null || yValue[valueIndex] is System.DBNull) {
                    yValue[valueIndex] = 0d;
                    if ( valueIndex == 0) {
                        this.Empty = true;
                    }
                }
            }
            // The runtime type of the first entry picks the branch for the whole batch. So a
            // string first followed by an int sends the int through the string cast, which throws
            // into the catch below.
            Type valtype = yValue[0].GetType();
            if ( wm != null) {
                wm.a(valtype);
            }
            // The array only ever grows here, so a shorter input leaves the trailing Y values as
            // they were.
            if ( valuesY.Length<yValue.Length) {
                valuesY = new double[yValue.Length];
            }
            // In this branch a double entry, such as a replaced null, is copied directly. A parse
            // failure either marks the point Empty or throws ArgumentException, depending on a
            // check read from the chart.
            if ( valtype == typeof(string)) {
                try {
                    for (int i = 0; i < yValue.Length; i++) {
                        if ( yValue[i] is double) {
                            valuesY[i] = (double)yValue[i];
                        }
                        else {
                            valuesY[i] = CommonElements.a((string)yValue[i]);
                        }
                    }
                }
                catch {
                    if ( wm != null && wm.chart == null && wm.wk != null ) {
                        wm.chart = (Chart)wm.wk.GetService(typeof(Chart));
                    }
                    if (wm != null && wm.chart != null && ((ChartPicture)wm.chart.atv).a()) {
                        this.Empty = true;
                        for (int i = 0; i < yValue.Length; i++) {
                            yValue[i] = (Double)0;
                        }
                    }
                    else throw new ArgumentException(StringDecoder.Decode("ᒬᓊᓗᒉᓗᓘᓝᒉᓜᓎᓝᒉᓂᒉᒿᓊᓕᓞᓎᒉᓘᓏᒉᓝᓑᓎᒉᓍᓊᓝᓊᒉᓙᓘᓒᓗᓝᒉᓝᓘᒉᓊᒉᓜᓝᓛᓒᓗᓐᒉᓒᓗᒉᓝᓑᓒᓜᒉᓏᓘᓛᓖᓊᓝᒗ"));
                }
            }
            else {
                // A zero double in a DateTime batch, which is what a null entry became above, is
                // replaced by the current date and time.
                if ( valtype == typeof(DateTime)) {
                    for (int i = 0; i < yValue.Length; i++) {
                        if ( yValue[i] == null || (yValue[i] is double && (double)yValue[i]==0)) {
                            valuesY[i] = DateTime.Now.ToOADate();
                        }
                        else valuesY[i] = ((DateTime)yValue[i]).ToOADate();
                    }
                }
                else {
                    for (int i = 0; i < yValue.Length; i++) {
                        valuesY[i] = ParseObject(yValue [i]);
                    }
                }
            }
            // When wm is set, a second pass fits each value to its Y type. Zero or null entries
            // are cut to whole days for Date, and for Time become the X value minus the whole-day
            // part of the stored Y. Other entries are read as dates again and reduced to midnight
            // for Date, or to the time of day on OLE day zero for Time. For example, with Date
            // type a DateTime at 14:30 is stored as that day's midnight.
            if ( wm!=null) {
                for (int i = 0; i < yValue.Length; i++) {
                    if ( yValue[i] == null || (yValue[i] is double && (double)yValue [i]==0)) {
                        if ( wm .YValueType== ChartValueTypes.Date) {
                            valuesY[i] = Math.Floor(valuesY[i]);
                        }
                        else {
                            if ( wm .YValueType== ChartValueTypes.Time) {
                                valuesY[i] = valueX - Math.Floor(valuesY[i]);
                            }
                        }
                    }
                    else {
                        if ( wm .YValueType==ChartValueTypes.Date) {
                            DateTime date ;
                            if ( yValue[i] is DateTime) {
                                date = (DateTime)yValue[i];
                            }
                            else {
                                if ( yValue[i] is double) {
                                    date = DateTime.FromOADate((double)yValue[i]);
                                }
                                else {
                                    // Types Convert.ToDateTime cannot handle, such as int, throw
                                    // InvalidCastException. Strings are parsed with the current
                                    // culture.
                                    date = Convert.ToDateTime(yValue[i]);
                                }
                            }
                            DateTime newDate = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, 0);
                            valuesY[i] = newDate.ToOADate();
                        }
                        else {
                            if ( wm .YValueType== ChartValueTypes.Time) {
                                DateTime date ;
                                if ( yValue[i] is DateTime) {
                                    date = (DateTime)yValue[i];
                                }
                                // A DateTime entry also reaches Convert.ToDateTime in the else,
                                // which returns it unchanged.
                                if ( yValue[i] is double) {
                                    date = DateTime.FromOADate((double)yValue[i]);
                                }
                                else {
                                    date = Convert.ToDateTime(yValue[i]);
                                }
                                DateTime newDate = new DateTime(1899, 12, 30, date.Hour, date.Minute, date.Second, date.Millisecond);
                                valuesY[i] = newDate.ToOADate();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies X, a new Y array and three flags into a fresh point with wm left null. Each wn
        /// entry is copied by key, but the values are shared references. labelPosition and
        /// labelBounds keep their defaults on the copy.
        /// </summary>
        public DataPoint Clone() {
            DataPoint p = new DataPoint();
            p.wm = null;
            p.wl = this.wl;
            p.valueX = this.XValue;
            p.valuesY = new double[valuesY.Length];
            valuesY.CopyTo(p.valuesY, 0);
            p.b = this.b;
            p.c = this.c;
            foreach (object key in this.wn.Keys) {
                p.wn.Add(key, wn[key]);
            }
            return p;
        }
        /// <summary>
        /// Reads the layout Serialize writes: X as a double, the Y count as an Int32, that many
        /// doubles, then one Int32. The masks 1, 2 and 4 in that last Int32 restore wl, b and c, so
        /// a stored 5 sets wl and c. wn entries are not part of this layout.
        /// </summary>
        internal static DataPoint Deserialize(BinaryReader reader, Stream stream) {
            DataPoint dp = new DataPoint();
            dp.wm = null;
            dp.valueX = reader.ReadDouble();
            dp.valuesY = new double[reader.ReadInt32()];
            for (int i = 0; i < dp.valuesY.Length; i++) {
                dp.valuesY[i] = reader.ReadDouble();
            }
            BitVector32 bits = new BitVector32(reader.ReadInt32());
            dp.wl = bits[1];
            dp.b = bits[2];
            dp.c = bits[4];
            return dp;
        }
        /// <summary>
        /// This layout must stay in step with Deserialize. For example, X=2 and Y={5} with only c
        /// set writes 8+4+8+4 = 24 bytes, and the final Int32 holds 4.
        /// </summary>
        internal static void Serialize(DataPoint point, BinaryWriter writer, Stream stream) {
            writer.Write(point.valueX);
            writer.Write(point.valuesY.Length);
            for (int i = 0; i < point.valuesY.Length; i++) {
                writer.Write(point.valuesY[i]);
            }
            BitVector32 bits = new BitVector32(0);
            bits[1] = point.wl;
            bits[2] = point.b;
            bits[4] = point.c;
            writer.Write(bits .Data);
        }
        /// <summary>
        /// Copies the first min(old length, count) values into a new array of length count. Growing
        /// pads with zeros and shrinking drops the tail, so {1,2,3} resized to 2 gives {1,2}. A
        /// negative count throws OverflowException.
        /// </summary>
        internal void ResizeYValues(int count) {
            double[] yval = new double[count];
            if ( valuesY != null) {
                int c = 0;
                while (c < (valuesY.Length < count ? valuesY.Length : count)) {
                    yval[c] = valuesY[c];
                    c++;
                }
            }
            valuesY = yval;
        }
        /// <summary>
        /// Only the array checks the index, so an out-of-range value throws
        /// IndexOutOfRangeException.
        /// </summary>
        public double GetValueY(int yValueIndex) {
            return this.YValues[yValueIndex];
        }
        public void SetValueY(int yValueIndex, double yValue) {
            this.YValues[yValueIndex] = yValue;
        }
        /// <summary>
        /// Resolves "X", "Y" or "Yn" case-insensitively. X returns XValue, a bare Y returns the
        /// first Y value, and Yn returns the n-th Y value counting from 1, so "y3" reads
        /// YValues[2]. A non-numeric suffix, n below 1, n past the array length or any other name
        /// throws ArgumentException.
        /// </summary>
        internal double GetValueByReference(string valueName) {
            valueName = valueName.ToUpper(CultureInfo.InvariantCulture);
            if (string.Compare(valueName, "X", true, CultureInfo.InvariantCulture) == 0)
                return this.XValue;
            else if (valueName.StartsWith("Y")) {
                if (valueName.Length == 1)
                    return YValues[0];
                int valueIndex = 0;
                try {
                    valueIndex = Int32.Parse(valueName.Substring(1), CultureInfo.InvariantCulture) - 1;
                }
                catch (Exception) {
                    throw new ArgumentException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓍᓊᓝᓊᒉᓙᓘᓒᓗᓝᒉᓟᓊᓕᓞᓎᒉᓗᓊᓖᓎᒗᒉᒾᓜᓎᒉᓊᒉᓏᓘᓛᓖᓊᓝᒉᓕᓒᓔᓎᒉᒉᒋᓁᒋᒕᒉᒋᓂᒋᒕᒉᒋᓂᒛᒋᒕᒉᒋᓂᒜᒋᒕᒉᒗᒗᒗᒉ"), StringDecoder.Decode("ᒹᓘᓒᓗᓝᒉᒿᓊᓕᓞᓎᒉᒷᓊᓖᓎ"));
                }
                if (valueIndex < 0) {
                    throw new ArgumentException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓍᓊᓝᓊᒉᓙᓘᓒᓗᓝᒉᓟᓊᓕᓞᓎᒉᓗᓊᓖᓎᒗᒉᒲᓗᓍᓎᓡᒉᓘᓏᒉᓂᒉᓟᓊᓕᓞᓎᒉᓖᓞᓜᓝᒉᓋᓎᒉᓐᓛᓎᓊᓝᓎᓛᒉᓝᓑᓊᓗᒉᓣᓎᓛᓘᒗ"), StringDecoder.Decode("ᒹᓘᓒᓗᓝᒉᒿᓊᓕᓞᓎᒉᒷᓊᓖᓎ"));
                }
                if (valueIndex >= YValues.Length) {
                    throw new ArgumentException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓍᓊᓝᓊᒉᓙᓘᓒᓗᓝᒉᓟᓊᓕᓞᓎᒉᓗᓊᓖᓎᒗᒉᒲᓗᓍᓎᓡᒉᓘᓏᒉᓂᒉᓟᓊᓕᓞᓎᒉᓒᓜᒉᓘᓞᓝᒉᓘᓏᒉᓛᓊᓗᓐᓎᒗ"), StringDecoder.Decode("ᒹᓘᓒᓗᓝᒉᒿᓊᓕᓞᓎᒉᒷᓊᓖᓎ"));
                }
                return YValues[valueIndex];
            }
            else throw new ArgumentException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓍᓊᓝᓊᒉᓙᓘᓒᓗᓝᒉᓟᓊᓕᓞᓎᒉᓗᓊᓖᓎᒗᒉᒾᓜᓎᒉᓊᒉᓏᓘᓛᓖᓊᓝᒉᓕᓒᓔᓎᒉᒉᒋᓁᒋᒕᒉᒋᓂᒋᒕᒉᒋᓂᒛᒋᒕᒉᒋᓂᒜᒋᒕᒉᒗᒗᒗᒉ"), StringDecoder.Decode("ᒹᓘᓒᓗᓝᒉᒿᓊᓕᓞᓎᒉᒷᓊᓖᓎ"));
        }
        internal string ReplaceKeywords(string strOriginal) {
            return ReplaceKeywords(strOriginal, true);
        }
        internal string ReplaceKeywords(string strOriginal, bool requiredGetDataLabelTextEvent) {
            string result = ReplaceKeywordsInText(ref strOriginal);
            return result;
        }
        /// <summary>
        /// Expands keywords in a fixed order. Null or empty text comes back as is. Label, legend
        /// text, axis label and custom attribute tokens are always replaced, while the value tokens
        /// are replaced only when wm is set. Order matters because Replace matches substrings:
        /// #VALY1 to #VALYn go before #VALY, and #VALY before #VAL. Otherwise "#VALY2" would be
        /// consumed as #VAL followed by "Y2".
        /// </summary>
        internal string ReplaceKeywordsInText(ref string strOriginal) {
            if (strOriginal == null || strOriginal.Length == 0) {
                return strOriginal;
            }
            string result = strOriginal;
            result = result.Replace(StringDecoder.Decode("ᓅᓗ"), StringDecoder.Decode("ᑳ"));
            result = result.Replace("#LABEL", this.Label);
            result = result.Replace("#LEGENDTEXT", this.LegendText);
            result = result.Replace("#AXISLABEL", this.AxisLabel);
            result = ReplaceAttributeTokens(result, this);
            if ( wm !=null) {
            result = result.Replace("#INDEX", wm.Points.IndexOf(this).ToString(System.Globalization.CultureInfo.InvariantCulture));
            result = wm.ReplaceKeywords(result);
            for (int i = 0; i < YValues.Length; i++) {
                // Each Y value is passed as YValues[i] / (wm.a(i) / 100). For example, 25 against
                // 200 gives 12.5.
                result = wm.a(wm.chart, this, ChartElementType.DataPoint, result, StringDecoder.Decode("ᒌᒹᒮᒻᒬᒮᒷᒽᓂ") + i, YValues[i] / (wm.a(i) / ((double)100.0)), wm .YValueType, StringDecoder.Decode("ᒹ"));
            }
            // #PERCENT applies the same arithmetic to the first Y value and wm.cyg(), formatted as
            // a plain double.
            result = wm.a(wm.chart, this, ChartElementType.DataPoint, result, "#PERCENT", YValues[0] / (wm.cyg() / ((double)100.0)), ChartValueTypes.Double, StringDecoder.Decode("ᒹ"));
            // SetValueXY stores string X values as AxisLabel, so that text stands in for #VALX
            // here.
            if ( wm .XValueType== ChartValueTypes.String) {
                result = result.Replace("#VALX", this.AxisLabel);
            }
            else {
                result = wm.a(wm.chart, this, ChartElementType.DataPoint, result, "#VALX", this.XValue, wm .XValueType, "");
            }
            // The token number is 1-based, so #VALY1 takes YValues[0].
            for (int i = 1; i <= YValues.Length; i++) {
                result = wm.a(wm.chart, this, ChartElementType.DataPoint, result, "#VALY" + i, YValues[i - 1], wm.YValueType, "");
            }
            result = wm.a(wm.chart, this, ChartElementType.DataPoint, result, "#VALY", YValues[0], wm.YValueType, "");
            result = wm.a(wm.chart, this, ChartElementType.DataPoint, result, "#VAL", YValues[0], wm.YValueType, "");
            }
            return result;
        }
        /// <summary>
        /// Replaces each #CUSTOMATTRIBUTE(name) with the attribute set on attribs. For a DataPoint
        /// it falls back to wm's attribute, and it uses empty text when neither is set. A token
        /// with no '(' right after it, or with no closing ')', is removed without a value. Each
        /// pass searches again from the start of the text. Example: "W=#CUSTOMATTRIBUTE(Width)"
        /// with Width=5 gives "W=5".
        /// </summary>
        internal static string ReplaceAttributeTokens(string result, DataPointAttributes attribs) {
            while (true) {
                int pos = result.IndexOf("#CUSTOMATTRIBUTE", 0);
                if (pos < 0) {
                    break;
                }
                string valStr = string.Empty;
                string valName = string.Empty;
                int newPos = pos + "#CUSTOMATTRIBUTE".Length;
                if (newPos < result.Length && result[newPos] == '(') {
                    newPos++;
                    int valPos = newPos;
                    int pos1 = result.IndexOf(')', newPos);
                    if (pos1 >= newPos) {
                        newPos = pos1 + 1;
                        valName = result.Substring(valPos, newPos - valPos - 1);
                        if (attribs.IsAttributeSet(valName)) {
                            valStr = attribs.GetAttribute(valName);
                        }
                        else if (attribs is DataPoint && ((DataPoint)attribs).wm!=null && ((DataPoint)attribs).wm.IsAttributeSet(valName)) {
                            valStr = ((DataPoint)attribs).wm.GetAttribute(valName);
                        }
                    }
                }
                // Removes the whole token, including "(name)" when it was parsed, before the value
                // is inserted at the same place.
                result = result.Remove(pos, newPos - pos);
                result = result.Insert(pos, valStr);
            }
            return result;
        }
        [DefaultValue(0d)]
        [TypeConverter(typeof(XValueConverter))]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Bindable(true)]
        [Category("Data")]
        [Description("X value of the series data point")]
        public double XValue {
            get {
                return this.valueX;
            }
            set {
                this.valueX = value;
                base.a(false);
            }
        }
        [Editor(typeof(UITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(YValuesConverter))]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Bindable(true)]
        [Category("Data")]
        [Description("Y value(s) of the series data point")]
        [RefreshProperties(RefreshProperties.All)]
        [SerializationVisibility(SerializationVisibility.Attribute)]
        public double[] YValues {
            get {
                return this.valuesY;
            }
            // A null value zeroes the existing array in place and keeps its length. A non-null
            // array is stored by reference, so later changes the caller makes to it show through.
            set {
                if ( value == null) {
                    for (int i = 0; i < valuesY.Length; i++) {
                        valuesY[i] = 0;
                    }
                }
                else valuesY = value;
                base.a(false);
            }
        }
        /// <summary>
        /// Zeroes the Y values but keeps their count, through the null case of the YValues setter.
        /// </summary>
        public void ResetYValues() {
            this.YValues = null;
        }
        [DefaultValue(false)]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Bindable(true)]
        [Category("Data")]
        [Description("Empty data point flag")]
        public bool Empty {
            get {
                return this.c;
            }
            set {
                this.c = value;
                base.a(true);
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(true)]
        [Browsable(false)]
        [Category("Data")]
        [Description("Data point name. For internal use only!")]
        [SerializationVisibility(SerializationVisibility.Hidden)]
        public string Name {
            // Always returns the same fixed text, and assignments are discarded.
            get {
                return "DataPoint";
            }
            set {
            }
        }
        internal void SetLabelPosition(RectangleF bounds) {
            StorePositionData(bounds, StringDecoder.Decode("ᓜᓖᓊᓛᓝᒵᓊᓋᓎᓕ"));
        }
        /// <summary>
        /// Stores the rectangle as "X:Y:W:H" text under the given key. Both this formatting and
        /// float.Parse in LoadPositionData use the current culture.
        /// </summary>
        internal void StorePositionData(RectangleF bounds, string boundsAttribute) {
            wn[boundsAttribute] = string.Format(
            "{0}:{1}:{2}:{3}",
            bounds.X,
            bounds.Y,
            bounds.Width,
            bounds.Height);
        }
        internal void ClearPositionData() {
            wn.Remove(StringDecoder.Decode("ᓜᓖᓊᓛᓝᒵᓊᓋᓎᓕ"));
        }
        internal RectangleF GetLabelPosition() {
            return LoadPositionData(StringDecoder.Decode("ᓜᓖᓊᓛᓝᒵᓊᓋᓎᓕ"));
        }
        /// <summary>
        /// Missing text, or text without exactly four parts, gives an all-NaN rectangle. Otherwise
        /// "1:2:3:4" gives X=1, Y=2, width 3 and height 4, and a part that is not a number throws
        /// FormatException.
        /// </summary>
        internal RectangleF LoadPositionData(string boundsAttribute) {
            string val = (string)wn[boundsAttribute];
            if ( string.IsNullOrEmpty(val)  ) {
                return new RectangleF(float.NaN, float.NaN, float.NaN, float.NaN);
            }
            string[] parts = val.Split(':');
            if ( parts.Length!=4) {
                return new RectangleF(float.NaN, float.NaN, float.NaN, float.NaN);
            }
            RectangleF rect = new RectangleF(float.Parse(parts[0]), float.Parse(parts[1]), float.Parse(parts[2]), float.Parse(parts[3]));
            return rect;
        }
    }
}
