/*
 * Draws stacked column charts, flat and 3D, and their labels. Series are matched by chart type,
 * chart area and c(), and sorted into stack groups by a series attribute. Each group's columns sit
 * side by side within one X slot. In each group, positive values stack upward from the previous
 * positive total and negative values stack downward from the previous negative total. Paint calls
 * ProcessChartType in three passes; for 3D areas that hands off to ProcessChartType3D. GetYValue
 * shares PositiveStackSum, NegativeStackSum, CurrentStackGroup and IsPainting with the painting
 * code, so the group and a preceding index-0 call must be in place before its other modes are
 * used.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using Dundas.Olap.WebUIControls;
using Dundas.Charting.WebControl.ChartTypes;
namespace ChartCommands {
    /// <summary>
    /// Implements IChartType: the capability properties tell the chart engine how to treat this
    /// type, and the instance fields carry per-paint stacking state between ProcessChartType,
    /// ProcessChartType3D and GetYValue.
    /// </summary>
    internal class ColumnChartType : IChartType {
        /// <summary>
        /// When true and a point has no LabelFormat, label values are rounded to two decimals
        /// before formatting, so 3.14159 is shown from 3.14.
        /// </summary>
        protected bool RoundValues;
        /// <summary>
        /// Set by Paint and never cleared here; while true, the 3D summing branch of GetYValue adds
        /// up only series whose group equals CurrentStackGroup.
        /// </summary>
        internal bool IsPainting;
        /// <summary>
        /// Distinct stack group names, in the order they are first met in the series collection,
        /// rebuilt on every ProcessChartType call; its count divides the column width and sets the
        /// side-by-side offsets.
        /// </summary>
        internal ArrayList StackGroups;
        /// <summary>
        /// Compared case-insensitively with each series' ChartType to pick the series this type
        /// draws, and used as the prefix of the icon resource key.
        /// </summary>
        public virtual string Name {
            get {
                return StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒬᓘᓕᓞᓖᓗ");
            }
        }
        /// <summary>
        /// Looks up the icon resource under Name plus a fixed suffix; a resource that exists but is
        /// not an Image makes the cast throw.
        /// </summary>
        public virtual Image GetImage(ChartTypeRegistry registry) {
            return (Image)registry.ResourceManager.GetObject(this.Name + StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓢᓙᓎ"));
        }
        /// <summary>
        /// Reports stacked data, so values of series sharing an X slot are added up rather than
        /// drawn independently.
        /// </summary>
        public virtual bool Stacked {
            get
            {
                return true;
            }
        }
        public virtual bool SupportStackedGroups {
            get {
                return true;
            }
        }
        public bool StackSign {
            get {
                return true;
            }
        }
        public virtual bool RequireAxes {
            get {
                return true;
            }
        }
        public virtual bool SecondYScale {
            get {
                return false;
            }
        }
        public bool CircularChartArea {
            get {
                return false;
            }
        }
        public virtual bool SupportLogarithmicAxes {
            get {
                return true;
            }
        }
        public virtual bool SwitchValueAxes {
            get {
                return false;
            }
        }
        public bool SideBySideSeries {
            get {
                return false;
            }
        }
        public virtual bool DataPointsInLegend {
            get {
                return false;
            }
        }
        public virtual bool ExtraYValuesConnectedToYAxis {
            get {
                return false;
            }
        }
        public virtual bool HundredPercent {
            get {
                return false;
            }
        }
        public virtual bool HundredPercentSupportNegative {
            get {
                return false;
            }
        }
        public virtual bool ApplyPaletteColorsToPoints {
            get {
                return false;
            }
        }
        public virtual LegendImageStyle GetLegendImageStyle(Series series) {
            return LegendImageStyle.Rectangle;
        }
        /// <summary>
        /// Only YValues[0] of each point is read by the stacking and label code.
        /// </summary>
        public virtual int YValuesPerPoint {
            get {
                return 1;
            }
        }
        public virtual bool ZeroCrossing {
            get {
                return true;
            }
        }
        /// <summary>
        /// NaN means no series has been summed yet for the current point; the 3D branch of
        /// GetYValue resets both sums and then fills them as it walks the series.
        /// </summary>
        protected double PositiveStackSum = double.NaN;
        protected double NegativeStackSum = double.NaN;
        /// <summary>
        /// Group being drawn; the 2D loop sets it per group and the 3D loop per point, before any
        /// GetYValue call that depends on it.
        /// </summary>
        internal string CurrentStackGroup = string.Empty;
        public ColumnChartType() {
        }
        /// <summary>
        /// Runs the drawing in three passes over the same series: shadows first, then column
        /// bodies, then labels, so labels stay above every column and shadows stay below.
        /// </summary>
        public virtual void Paint(ChartGraphics graph, CommonElements common, ChartArea area, Series seriesToDraw) {
            this.IsPainting = true;
            System.Drawing.RectangleF clipRect = graph.GetAbsoluteRectangle(((ChartElement)area).a().ToRectangleF());
            // Right and Bottom are captured before X and Y change, because both are derived from X
            // and Y.
            float right = ( float )System.Math.Ceiling(( double )clipRect.Right);
            float bottom = ( float )System.Math.Ceiling(( double )clipRect.Bottom);
            // Rounds the clip outward to whole pixels: X 10.4 and Right 50.2 become X 10, Width
            // 41, so edge pixels of the plot area are not cut off.
            clipRect.X = ( float )System.Math.Floor(( double )clipRect.X);
            clipRect.Width = right - clipRect.X;
            clipRect.Y = ( float )System.Math.Floor(( double )clipRect.Y);
            clipRect.Height = bottom - clipRect.Y;
            graph.b(clipRect);
            // Arguments are (shadow, isTransparent): (true, false) draws shadow offsets only,
            // (false, false) draws bodies and registers hot regions, (false, true) draws only
            // labels.
            this.ProcessChartType(false, graph, common, area, true, false, seriesToDraw);
            this.ProcessChartType(false, graph, common, area, false, false, seriesToDraw);
            this.ProcessChartType(false, graph, common, area, false, true, seriesToDraw);
            graph.ResetClip();
        }
        /// <summary>
        /// Builds the stack groups for this area, then either hands off to the 3D path or walks
        /// every point index, group and series to build each column rectangle from stacked totals.
        /// Paint always passes false for calculateRectsOnly.
        /// </summary>
        private void ProcessChartType(bool calculateRectsOnly, ChartGraphics graph, CommonElements common, ChartArea area, bool shadow, bool isTransparent, Series seriesToDraw) {
            // Detects whether the matching series use more than one combination of X/Y axis type
            // and sub-axis name.
            bool differentAxes = false;
            AxisType xAxisType = AxisType.Primary;
            AxisType yAxisType = AxisType.Primary;
            string xSubAxisName = string.Empty;
            string ySubAxisName = string.Empty;
            int seriesIndex;
            for (seriesIndex = 0;seriesIndex < common.a().a().Count;seriesIndex++) {
                Series checkedSeries = common.a().a()[ seriesIndex ];
                if ((string.Compare(checkedSeries.ChartType, this.Name, true, CultureInfo.InvariantCulture) == 0) && (checkedSeries.ChartArea == area.Name) && checkedSeries.c()) {
                    if (seriesIndex == 0) {
                        xAxisType = checkedSeries.XAxisType;
                        yAxisType = checkedSeries.YAxisType;
                        xSubAxisName = checkedSeries.XSubAxisName;
                        ySubAxisName = checkedSeries.YSubAxisName;
                    }
                    else if (((xAxisType != checkedSeries.XAxisType) || (yAxisType != checkedSeries.YAxisType) || (xSubAxisName != checkedSeries.XSubAxisName)) || (ySubAxisName != checkedSeries.YSubAxisName)) {
                        differentAxes = true;
                        break;
                    }
                }
            }
            int axisSeriesIndex;
            // With mixed axes, each series' stack group attribute is temporarily prefixed with its
            // axis types and sub-axis names, so series on different axes never share a stack; the
            // final block of this method strips the prefix again.
            if (differentAxes) {
                for (axisSeriesIndex = 0;axisSeriesIndex < common.a().a().Count;axisSeriesIndex++) {
                    Series axisSeries = common.a().a()[ axisSeriesIndex ];
                    if ((string.Compare(axisSeries.ChartType, this.Name, true, CultureInfo.InvariantCulture) == 0) && (axisSeries.ChartArea == area.Name) && axisSeries.c()) {
                        string axisGroupName = ColumnChartType.GetStackGroupName(axisSeries);
                        axisGroupName = (StringDecoder.a("ᓈᓁᓈ") + (( object )axisSeries.XAxisType).ToString()) + axisSeries.XSubAxisName + StringDecoder.a("ᓈᓂᓈ") + (( object )axisSeries.YAxisType).ToString() + axisSeries.YSubAxisName + StringDecoder.a("ᓈᓈ") + axisGroupName;
                        axisSeries[StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒰᓛᓘᓞᓙᒷᓊᓖᓎ")] = axisGroupName;
                    }
                }
            }
            // An unset group attribute yields an empty name, which acts as a group of its own:
            // series A and B without the attribute plus C in "G" give the groups "" and "G".
            this.StackGroups = new ArrayList();
            foreach (Series groupSeries in common.a().a()) {
                if ((string.Compare(groupSeries.ChartType, this.Name, true, CultureInfo.InvariantCulture) == 0) && (groupSeries.ChartArea == area.Name) && groupSeries.c()) {
                    string groupName = ColumnChartType.GetStackGroupName(groupSeries);
                    if (!this.StackGroups.Contains(groupName)) this.StackGroups.Add(groupName);
                }
            }
            // In 3D the shadow pass does nothing. The body and label passes forward isTransparent
            // as the 3D shadow flag, so the label pass returns immediately and 3D labels are drawn
            // during the body pass.
            if (area.Area3DStyle.Enable3D) {
                if (!shadow) {
                    this.ProcessChartType3D(calculateRectsOnly, graph, common, area, isTransparent, seriesToDraw);
                }
                return;
            }
            string[] seriesNames = ( string[] )((ChartAreaAxes)area).a(this.Name).ToArray(typeof(string));
            int pointCount = common.a().a(seriesNames);
            bool indexedSeries = ((ChartElement)area).a(seriesNames);
            // Point index is the outer loop and series the inner one, so one stack is completed
            // before the next X slot starts; prevPositive and prevNegative restart at zero for
            // every group at every point.
            for (int pointIndex = 0;pointIndex < pointCount;pointIndex += 1) {
                for (int groupIndex = 0;groupIndex < this.StackGroups.Count;groupIndex += 1) {
                    this.CurrentStackGroup = ( string )this.StackGroups[ groupIndex ];
                    int stackedCount = 0;
                    double prevPositive = 0;
                    double prevNegative = 0;
                    foreach (Series series in common.a().a()) {
                        // The point-count test lets series of different lengths share the chart;
                        // shorter series just stop contributing.
                        if ((string.Compare(series.ChartType, this.Name, true, CultureInfo.InvariantCulture) == 0) && (series.ChartArea == area.Name) && series.c() && pointIndex < series.Points.Count) {
                            string seriesGroupName = ColumnChartType.GetStackGroupName(series);
                            // skip series not belonging to current stacking pool (stacking group)
                            if (seriesGroupName != this.CurrentStackGroup) continue;
                            DataPoint point = series.Points[ pointIndex ];
                            // Cleared first so a point skipped by a later continue keeps no label
                            // position from an earlier paint.
                            point.labelPosition = new PointF(float.NaN, float.NaN);
                            Axis vAxis = area.a(AxisName.Y, series.YAxisType, series.YSubAxisName);
                            Axis hAxis = area.a(AxisName.X, series.XAxisType, series.XSubAxisName);
                            bool sameInterval = false;
                            double interval = 1;
                            // Indexed series keep an interval of 1; otherwise the X interval is
                            // taken from the axis, with a separate path for a single-point date or
                            // time series.
                            if (!indexedSeries) {
                                // optimize getting x interval for special cases:
                                // - data series has one point
                                // - x axis values are dates or times
                                if ((series.Points.Count == 1) && ((series.XValueType == ChartValueTypes.Date) || (series.XValueType == ChartValueTypes.DateTime) || (series.XValueType == ChartValueTypes.Time))) {
                                    ArrayList seriesList = ((ChartAreaAxes)area).a(this.Name);
                                    area.a(seriesList, hAxis.Logarithmic, hAxis.qq, true, out sameInterval);
                                    if (!double.IsNaN(hAxis.qw.Interval) && (hAxis.qw.IntervalType != DateTimeIntervalType.NotSet)) {
                                        // length of intervals depends on logarithmic setting
                                        interval = hAxis.b(hAxis.h, hAxis.qw.Interval, hAxis.qw.IntervalType);
                                        // for milliseconds, with log scale < 1 point interval was calculated
                                        if (hAxis.qw.IntervalType == DateTimeIntervalType.Milliseconds && interval < 1) interval = 1;
                                    }
                                    else {
                                        interval = hAxis.b(hAxis.h, hAxis.Interval, hAxis.IntervalType);
                                    }
                                }
                                else interval = ((ChartAreaAxes)area).a(hAxis.Logarithmic, hAxis.qq);
                            }
                            // The width from GetPointWidth (0.8 given as the default) is shared by
                            // all groups in one slot: 30 units over 3 groups leaves 10 per column.
                            double width = series.GetPointWidth(graph, hAxis, interval, 0.8);
                            // Divide if there is another stacked chart with the same X-Axis
                            width /= this.StackGroups.Count;
                            // Paired with the call after the point is drawn; both run on every
                            // pass because Paint never asks for rectangles only.
                            if (!calculateRectsOnly) {
                                common.a().a(series, new ChartPaintEventArgs(graph, common, ((ChartElement)area).a()));
                            }
                            // The point's own value is moved onto the running total of its sign:
                            // values 5, 3 and -2 in three series reach tops of 5, 8 and -2.
                            double yValue = this.GetYValue(common, area, series, point, pointIndex, 0);
                            if (stackedCount != 0) {
                                if (yValue >= 0) {
                                    yValue += prevPositive;
                                }
                                else {
                                    yValue += prevNegative;
                                }
                            }
                            bool isCallback = false;
                            if ((common != null) && common.Chart.CallbackManager.GetCommand().IsCallback()) {
                                isCallback = true;
                            }
                            // Keeps the stacked total before vAxis.a is applied, because the next
                            // series stacks on this raw total.
                            double originalYValue = yValue;
                            yValue = vAxis.a(yValue);
                            // The value is bounded by vAxis.b() above and vAxis.cwu() below,
                            // except on the label pass during a callback.
                            if (!isCallback || !isTransparent) {
                                if (yValue > vAxis.b()) {
                                    yValue = vAxis.b();
                                }
                                if (yValue < vAxis.cwu()) {
                                    yValue = vAxis.cwu();
                                }
                            }
                            double yPosition = vAxis.cxc(yValue);
                            double crossing = 0;
                            // The first column in a stack starts at the axis Crossing, or at 0 on
                            // the callback label pass. Later columns start at the previous total
                            // of the same sign as the point's own value, so a negative value after
                            // positive ones still hangs from zero.
                            if (stackedCount == 0) {
                                if (isCallback && isTransparent != false) {
                                    crossing = 0;
                                }
                                else {
                                    crossing = vAxis.Crossing;
                                }
                            }
                            else {
                                if (this.GetYValue(common, area, series, point, pointIndex, 0) >= 0)
                                    crossing = prevPositive;
                                else
                                    crossing = prevNegative;
                            }
                            double crossingPosition = vAxis.GetPosition(crossing);
                            double xValue = point.XValue;
                            // Indexed series are placed at 1, 2, 3… by position rather than by
                            // their X values.
                            if (indexedSeries) {
                                xValue = pointIndex + 1;
                            }
                            // Get the x position relative to chart area inner part
                            // without any scrollbars or zooming.
                            double xPosition = hAxis.GetPosition(xValue);
                            // Example with width 10 and 3 groups: offsets are -10, 0 and +10
                            // around the slot centre for groups 0, 1 and 2, so the three columns
                            // touch without overlap.
                            if (this.StackGroups.Count > 1) {
                                // If there is more than one stacked chart type with the same X-Axis,
                                // the series will be drawn side by side, so each series should be moved to its position.
                                xPosition = xPosition - width * this.StackGroups.Count / 2 + width / 2 + groupIndex * width;
                            }
                            // Done after the pixel position is taken; the converted value is used
                            // only in the visibility test below.
                            xValue = hAxis.a(xValue);
                            RectangleF rectSize = RectangleF.Empty;
                            try {
                                rectSize.X = ( float )(xPosition - width / 2);
                                rectSize.Width = ( float )width;
                                // Whichever of the crossing and value positions is smaller becomes
                                // the top, so height stays positive: crossing 60 and value 40 give
                                // Y 40 and Height 20.
                                if (crossingPosition < yPosition) {
                                    rectSize.Y = ( float )crossingPosition;
                                    rectSize.Height = ( float )yPosition - rectSize.Y;
                                }
                                else {
                                    rectSize.Y = ( float )yPosition;
                                    rectSize.Height = ( float )crossingPosition - rectSize.Y;
                                }
                            }
                            catch (Exception ) {
                                // ignore NaN Y values. they are empty points in fact
                                stackedCount++;
                                continue;
                            }
                            // Labels are anchored at the column's horizontal centre and its upper
                            // edge.
                            point.labelPosition = new PointF(( float )xPosition, rectSize.Top);
                            if (common.ProcessModePaint) {
                                bool skipPoint = false;
                                // A point is skipped when its X lies outside
                                // hAxis.cwu()..hAxis.b(), or when the value and the crossing both
                                // lie beyond the same end of the value range.
                                if ((xValue < hAxis.cwu()) || (xValue > hAxis.b()) || (((yValue < vAxis.cwu()) && (crossing < vAxis.cwu())) || ((yValue > vAxis.b()) && (crossing > vAxis.b())))) {
                                    skipPoint = true;
                                }
                                if (!skipPoint) {
                                    int shadowOffset = 0;
                                    if (shadow) {
                                        shadowOffset = series.ShadowOffset;
                                    }
                                    if (!isTransparent) {
                                        bool clipRegionSet = false;
                                        // Clipping to the area rectangle is set only when the
                                        // column sticks out of it, and is reset right after
                                        // drawing.
                                        if ((rectSize.X < ((ChartElement)area).a().X) || (rectSize.Right > ((ChartElement)area).a().Right()) || (rectSize.Y < ((ChartElement)area).a().Y) || (rectSize.Bottom > ((ChartElement)area).a().Bottom())) {
                                            graph.djc(((ChartElement)area).a().ToRectangleF());
                                            clipRegionSet = true;
                                        }
                                        graph.StartHotRegion(point);
                                        graph.dje();
                                        // On the shadow pass a column is drawn only with a nonzero
                                        // offset, and with transparent fill and gradient colors so
                                        // only its shadow shows.
                                        if (!shadow || shadowOffset != 0) {
                                            graph.a(rectSize, (!shadow) ? point.Color : Color.Transparent, point.BackHatchStyle, point.BackImage, point.BackImageMode, point.BackImageTranspColor, point.BackImageAlign, point.BackGradientType, (!shadow) ? point.BackGradientEndColor : Color.Transparent, point.BorderColor, point.BorderWidth, point.BorderStyle, series.ShadowColor, shadowOffset, PenAlignment.Inset, (shadow) ? BarDrawingStyle.Default : ChartGraphics.djb(point), true);
                                        }
                                        graph.b();
                                        graph.EndHotRegion();
                                        if (clipRegionSet) {
                                            graph.ResetClip();
                                        }
                                    }
                                    else {
                                        graph.dje();
                                        this.DrawPointLabel(common, graph, area, point, pointIndex, series, rectSize);
                                        graph.b();
                                    }
                                }
                            }
                            // Hot regions are added only on the body pass, so each point is
                            // registered once per paint.
                            if (common.ProcessModeRegions && !shadow && !isTransparent) {
                                common.HotRegionsList.AddHotRegion(graph, rectSize, point, series.Name, pointIndex);
                            }
                            if (!calculateRectsOnly) {
                                common.a().b(series, new ChartPaintEventArgs(graph, common, ((ChartElement)area).a()));
                            }
                            if (vAxis.Logarithmic) {
                                yValue = Math.Pow(vAxis.qq, yValue);
                            }
                            // The running totals are updated by the sign of the point's own value,
                            // not the stacked one, matching how the crossing was chosen.
                            stackedCount++;
                            if (this.GetYValue(common, area, series, point, pointIndex, 0) >= 0)
                                prevPositive = originalYValue;
                            else
                                prevNegative = originalYValue;
                        }
                    }
                }
            }
            // Undoes the axis prefix: the text after the last marker is the original group name.
            // An empty remainder means the attribute was never set, so it is deleted rather than
            // left as an empty string.
            if (differentAxes) {
                int restoreIndex;
                for (restoreIndex = 0;restoreIndex < common.a().a().Count;restoreIndex++) {
                    Series restoreSeries = common.a().a()[ restoreIndex ];
                    if ((string.Compare(restoreSeries.ChartType, this.Name, true, CultureInfo.InvariantCulture) == 0) && (restoreSeries.ChartArea == area.Name) && restoreSeries.c()) {
                        string restoreGroupName = ColumnChartType.GetStackGroupName(restoreSeries);
                        int separatorIndex = restoreGroupName.IndexOf(StringDecoder.a("ᓈᓈ"));
                        if (separatorIndex >= 0) {
                            restoreGroupName = restoreGroupName.Substring(separatorIndex + 2);
                        }
                        if (restoreGroupName.Length > 0) {
                            restoreSeries[StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒰᓛᓘᓞᓙᒷᓊᓖᓎ")] = restoreGroupName;
                        }
                        else {
                            restoreSeries.DeleteAttribute(StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒰᓛᓘᓞᓙᒷᓊᓖᓎ"));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns series of the given type and group in collection order. Type is compared
        /// case-insensitively and area by exact string equality. An empty array is returned when
        /// nothing matches.
        /// </summary>
        internal static Series[] GetSeriesInGroup(CommonElements common, string groupName, string chartType, string area) {
            ArrayList list = new ArrayList();
            foreach (Series series in common.a().a()) {
                if ((string.Compare(series.ChartType, chartType, true, CultureInfo.InvariantCulture) == 0) && (area == series.ChartArea) && series.c() && (ColumnChartType.GetStackGroupName(series) == groupName)) {
                    list.Add(series);
                }
            }
            int index = 0;
            {
                Series[] result = new Series[list.Count];
                foreach (Series series in list) {
                    result[index++] = series;
                }
                return result;
            }
        }
        /// <summary>
        /// Series without the group attribute get an empty name, so all of them fall into one
        /// shared group.
        /// </summary>
        internal static string GetStackGroupName(Series series) {
            string groupName = string.Empty;
            if (series.IsAttributeSet(StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒰᓛᓘᓞᓙᒷᓊᓖᓎ"))) {
                groupName = series[StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒰᓛᓘᓞᓙᒷᓊᓖᓎ")];
            }
            return groupName;
        }
        /// <summary>
        /// True for the stacked and 100% stacked column and bar types, false for any other series
        /// type.
        /// </summary>
        internal static bool IsStackedColumnOrBar(Series series) {
            if (series.Type == SeriesChartType.StackedColumn || series.Type ==
            SeriesChartType.StackedColumn100 || series.Type ==
            SeriesChartType.StackedBar || series.Type ==
            SeriesChartType.StackedBar100) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Draws one label centred in the column rectangle. The clip is replaced by a fresh Region
        /// for the duration, so labels outside the plot area are not cut, and the previous clip is
        /// put back at the end. An explicit Label wins, with keywords replaced; otherwise the
        /// point's own Y value is formatted.
        /// </summary>
        public void DrawPointLabel(CommonElements common, ChartGraphics graph, ChartArea area, DataPoint point, int pointIndex, Series series, RectangleF position) {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            // Disable clipping when drawing text
            Region oldClip = graph.Clip;
            graph.Clip = new Region();

            // Nothing is drawn unless the point shows its value or has label text; the clip is
            // still swapped and restored.
            if (point.ShowLabelAsValue || point.Label.Length > 0) {
                string text;
                if (point.Label.Length == 0) {
                    double labelValue = GetYValue(common, area, series, point, pointIndex, 0);
                    if (this.RoundValues && point.LabelFormat.Length == 0) {
                        labelValue = Math.Round(labelValue, 2);
                    }
                    text = ChartLabelFormatter.FormatLabel(series.chart, ( object )point, labelValue, point.LabelFormat, series.YValueType, ChartElementType.DataPoint);
                }
                else {
                    text = point.ReplaceKeywords(point.Label);
                }
                PointF labelPoint = PointF.Empty;
                labelPoint.X = position.X + position.Width / 2.0f;
                labelPoint.Y = position.Y + position.Height / 2.0f;
                int angle = point.FontAngle;
                // Whitespace-only text draws nothing, which also means text.Length is nonzero when
                // the background size is computed.
                if (text.Trim().Length != 0) {
                    SizeF size = SizeF.Empty;
                    // Smart labels are measured first. MarkerOverlapping is forced to true and an
                    // all-directions MovingDirection is narrowed to top and bottom for this one
                    // call, then both series settings are restored. The angle becomes 0 so the
                    // position chosen is not rotated.
                    if (series.SmartLabels.Enabled) {
                        using (StringFormat typographicFormat = new StringFormat(StringFormat.GenericTypographic)) {
                            size = graph.GetRelativeSize(graph.MeasureString(text, point.Font, new SizeF(1000.0f, 1000.0f), typographicFormat));
                        }
                        bool markerOverlapping = series.SmartLabels.MarkerOverlapping;
                        LabelAlignment movingDirection = series.SmartLabels.MovingDirection;
                        series.SmartLabels.MarkerOverlapping = true;
                        if (series.SmartLabels.MovingDirection == (LabelAlignment.Top|LabelAlignment.Bottom|LabelAlignment.Right|LabelAlignment.Left|LabelAlignment.TopLeft|LabelAlignment.TopRight|LabelAlignment.BottomLeft|LabelAlignment.BottomRight)) {
                            series.SmartLabels.MovingDirection = LabelAlignment.Top|LabelAlignment.Bottom;
                        }
                        labelPoint = area.akd.a(common, graph, area, series.SmartLabels, labelPoint, size, ref format, labelPoint, new SizeF(0.0f, 0.0f), LabelAlignment.Center);
                        series.SmartLabels.MarkerOverlapping = markerOverlapping;
                        series.SmartLabels.MovingDirection = movingDirection;
                        angle = 0; // use SmartLabels angle
                    }
                    // An empty result from the smart-label call means the label has no place and
                    // is not drawn.
                    if (!labelPoint.IsEmpty) {
                        PointF absolutePoint = graph.GetAbsolutePoint(labelPoint);
                        // Without anti-aliasing, the X is snapped to the next whole pixel plus
                        // one, then converted back to relative units.
                        if (graph.TextRenderingHint != TextRenderingHint.AntiAlias) {
                            absolutePoint.X = ( float )Math.Ceiling(( double )absolutePoint.X) + 1;
                            labelPoint = graph.GetRelativePoint(absolutePoint);
                        }
                        if (size.IsEmpty) {
                            using (StringFormat typographicFormat = new StringFormat(StringFormat.GenericTypographic)) {
                                size = graph.GetRelativeSize(graph.MeasureString(text, point.Font, new SizeF(1000.0f, 1000.0f), typographicFormat));
                            }
                        }
                        // The background grows by an eighth of the text height and by one average
                        // character width, then is lifted by a tenth of the height: a 40×8 size
                        // with 4 characters gives 50×9.
                        RectangleF labelBackPosition = RectangleF.Empty;
                        SizeF sizeLabel = new SizeF(size.Width, size.Height);
                        sizeLabel.Height += size.Height / 8.0f;
                        sizeLabel.Width += sizeLabel.Width / text.Length;
                        labelBackPosition = new RectangleF(labelPoint.X - sizeLabel.Width / 2.0f, labelPoint.Y - sizeLabel.Height / 2 - size.Height / 10.0f, sizeLabel.Width, sizeLabel.Height);
                        using (SolidBrush brush = new SolidBrush(point.FontColor)) {
                            graph.DrawPointLabelStringRel(common, text, point.Font, brush, labelPoint, format, angle, labelBackPosition, point.LabelBackColor, point.LabelBorderColor, point.LabelBorderWidth, point.LabelBorderStyle, series, point, pointIndex);
                        }
                    }
                }
            }

            // Restore clipping region
            graph.Clip.Dispose();
            graph.Clip = oldClip;
            oldClip = null;
            format.Dispose();
            format = null;
        }
        /// <summary>
        /// Has three modes. In 2D, or with index -2, it returns the point's own value, interpolated
        /// for empty points. Index -1 returns the 3D segment height. Otherwise it returns the 3D
        /// stacked total up to this series. The -1 mode reads the sums left by an index-0 call for
        /// the same point, so that call must come first.
        /// </summary>
        public virtual double GetYValue(CommonElements common, ChartArea area, Series series, DataPoint point, int pointIndex, int yValueIndex) {
            double result = double.NaN;
            if (!(area.Area3DStyle.Enable3D) || (yValueIndex == -2)) {
                if (!point.Empty) {
                    return point.YValues[ 0 ];
                }
                return GetInterpolatedValue(point, pointIndex, yValueIndex);
            }
            // Segment height is the stacked total minus the previous sum of the same sign, or
            // minus the axis Crossing when no earlier series has that sign: totals 5 then 8 give a
            // height of 3 for the second series.
            if (yValueIndex == -1) {
                Axis vAxis = area.a(AxisName.Y, series.YAxisType, series.YSubAxisName);
                double crossing = vAxis.Crossing;
                result = GetYValue(common, area, series, point, pointIndex, 0);
                if (result >= 0) {
                    if (!double.IsNaN(this.PositiveStackSum))
                        crossing = this.PositiveStackSum;
                }
                else {
                    if (!double.IsNaN(this.NegativeStackSum))
                        crossing = this.NegativeStackSum;
                }
                return (result - crossing);
            }
            // Reset stacked chart values.
            this.PositiveStackSum = double.NaN;
            this.NegativeStackSum = double.NaN;
            // Walks matching series in collection order and stops at the target series, so the
            // sums hold only the series before it. Example: A=5, B=-2, target C=3 gives
            // PositiveStackSum 5, NegativeStackSum -2, and a result of 8. Every matching series
            // must have a point at pointIndex.
            foreach (Series otherSeries in common.a().a()) {
                if (string.Compare(series.ChartArea, otherSeries.ChartArea, true, CultureInfo.CurrentCulture) != 0) {
                    continue;
                }
                if (string.Compare(series.ChartType, otherSeries.ChartType, true, CultureInfo.InvariantCulture) != 0) {
                    continue;
                }
                if (!otherSeries.c()) {
                    continue;
                }
                string groupName = ColumnChartType.GetStackGroupName(otherSeries);
                // While painting, only the current group is summed, so separate stacks in one slot
                // do not add into each other.
                if (this.IsPainting && (groupName != this.CurrentStackGroup)) continue;
                if (double.IsNaN(result)) {
                    result = otherSeries.Points[ pointIndex ].YValues[ 0 ];
                }
                else {
                    result = otherSeries.Points[ pointIndex ].YValues[ 0 ];
                    if (( result >= 0 ) && (!double.IsNaN(this.PositiveStackSum)))
                        result = result + this.PositiveStackSum;
                    if (( result < 0 ) && (!double.IsNaN(this.NegativeStackSum)))
                        result = result + this.NegativeStackSum;
                }
                if (string.Compare(series.Name, otherSeries.Name, true, CultureInfo.CurrentCulture) == 0) {
                    break; // no more series
                }
                if (result >= 0)
                    this.PositiveStackSum = result;
                if (result < 0)
                    this.NegativeStackSum = result;
            }
            return result;
        }
        /// <summary>
        /// Draws 3D stacked columns from the ordered point list the area returns. For each point it
        /// computes the stacked top and start through GetYValue, chooses how the ends are darkened,
        /// bounds the values to the axis range and trims to the area. Labels are drawn afterwards
        /// in a second loop, so they stay above every column.
        /// </summary>
        private void ProcessChartType3D(bool calcRegions, ChartGraphics graph, CommonElements common, ChartArea area, bool shadow, Series seriesToDraw) {
            if (shadow && !calcRegions)
                return;
            ArrayList seriesNames = null;
            seriesNames = area.a(seriesToDraw.Name);
            common.a().a(( string[] )seriesNames.ToArray(typeof(string)));
            // Select all 3D stacked chart type series
            ArrayList dataPoints = area.a(seriesNames, this, calcRegions, COPCoordinates.X|COPCoordinates.Y, null, 0, false);
            bool drawLabels = false;
            foreach (DataPoint3D pointEx in dataPoints) {
                DataPoint point = pointEx.Point;
                Series series = point.wm;
                // Set per point so the GetYValue calls below sum only this point's stack group.
                this.CurrentStackGroup = ColumnChartType.GetStackGroupName(series);
                point.labelPosition = new PointF(float.NaN, float.NaN);
                Axis vAxis = area.a(AxisName.Y, series.YAxisType, series.YSubAxisName);
                Axis hAxis = area.a(AxisName.X, series.XAxisType, series.XSubAxisName);
                BarDrawingStyle barDrawingStyle = ChartGraphics.djb(point);
                // Both ends start at 0.5. Bottom darkening is cleared when this series is the
                // first with a nonzero value, and top darkening when no later series has one.
                float topDarkening = 0.5f, bottomDarkening = 0.5f;
                // Check if bars are on the edge.
                // If this is the top and bottom stacked series, all other series must have 0.
                bool isFirstSeries = true;
                bool isLastSeries = false;
                for (int index = 0;index < seriesNames.Count;index++) {
                    Series checkedSeries = common.a().a()[ index ];
                    if ((isFirstSeries) && (pointEx.index <= checkedSeries.Points.Count) && (checkedSeries.Points[pointEx.index - 1].YValues[0] != 0)) {
                        isFirstSeries = false;
                        // First series is not empty, top stacked bar does not need rounded edges
                        if (checkedSeries.Name == series.Name) {
                            bottomDarkening = 0;
                        }
                    }
                    // Check if current stacked bar is top not empty bar
                    if(checkedSeries.Name == series.Name) {
                        isLastSeries = true;
                    }
                    else if ((pointEx.index <= checkedSeries.Points.Count) && (checkedSeries.Points[pointEx.index - 1].YValues[0] != 0)) {
                        isLastSeries = false;
                    }
                }
                if (isLastSeries) {
                    topDarkening = 0;
                }

                // Make sure that stacked bars on the edge have rounded ends
                if (area.air != null && area.air.Count > 1 && !area.Area3DStyle.Clustered) {
                    string stackGroupName = ColumnChartType.GetStackGroupName(series);
                    bool firstSeries = true;
                    bool lastSeries = false;
                    foreach (string seriesName in seriesNames) {
                        Series groupSeries = common.a().a()[seriesName];
                        if (ColumnChartType.GetStackGroupName(groupSeries) == stackGroupName) {
                            if (firstSeries && (pointEx.index < groupSeries.Points.Count) && (groupSeries.Points[pointEx.index-1].YValues[0] != 0)) {
                                firstSeries = false;
                                // First series is not empty, top stacked bar does not need rounded edges
                                if (seriesName == series.Name) {
                                    bottomDarkening = 0;
                                }
                            }
                            // Check if current stacked bar is top not empty bar
                            if(seriesName == series.Name) {
                                lastSeries = true;
                            }
                            else if ((pointEx.index < groupSeries.Points.Count) && (groupSeries.Points[pointEx.index-1].YValues[0] != 0)) {
                                lastSeries = false;
                            }
                        }
                    }
                    if (lastSeries) {
                        topDarkening = 0;
                    }
                }

                // The index-0 call must precede the -1 call, which reads the sums it leaves
                // behind: with A=5 and B=3, B gets a top of 8 and a start of 5.
                double yValue = this.GetYValue(common, area, series, pointEx.Point, pointEx.index - 1, 0);
                double yValueStart = yValue - this.GetYValue(common, area, series, pointEx.Point, pointEx.index - 1, -1);
                yValue = vAxis.a(yValue);
                yValueStart = vAxis.a(yValueStart);
                // An end bounded to vAxis.b() or vAxis.cwu() gets its darkening set back to 0.5,
                // because the column is cut there.
                if (yValueStart > vAxis.b()) {
                    topDarkening = 0.5f;
                    yValueStart = vAxis.b();
                }
                else if (yValueStart < vAxis.cwu()) {
                    bottomDarkening = 0.5f;
                    yValueStart = vAxis.cwu();
                }
                if (yValue > vAxis.b()) {
                    topDarkening = 0.5f;
                    yValue = vAxis.b();
                }
                else if (yValue < vAxis.cwu()) {
                    bottomDarkening = 0.5f;
                    yValue = vAxis.cwu();
                }
                double top = vAxis.cxc(yValue);
                double bottom = vAxis.cxc(yValueStart);
                // Get top and bottom points
                RectangleF barRect = RectangleF.Empty;
                try {
                    barRect.X = ( float )(pointEx.xPosition - pointEx.depth / 2);
                    barRect.Width = ( float )pointEx.depth;
                    // When the start lies above the top on screen, the darkening values are
                    // swapped so each stays on the end it was chosen for.
                    if (bottom < top) {
                        // Swap start and end style
                        float temp = bottomDarkening;
                        bottomDarkening = topDarkening;
                        topDarkening = temp;

                        barRect.Y = ( float )bottom;
                        barRect.Height = ( float )top - barRect.Y;
                    }
                    else {
                        barRect.Y = ( float )top;
                        barRect.Height = ( float )bottom - barRect.Y;
                    }
                }
                catch (Exception ) {
                    // ignore NaN Y values. they are empty points in fact
                    continue;
                }
                point.labelPosition = new PointF(( float )pointEx.xPosition, barRect.Top);
                // Empty points get a position but no column. Their X falls back to the index when
                // the DataPoint3D is flagged empty.
                if (!point.Empty) {
                    double xValue = (pointEx.isEmpty) ? pointEx.index : point.XValue;
                    xValue = hAxis.a(xValue);
                    if ((xValue >= hAxis.cwu()) && (xValue <= hAxis.b())) {
                        if ((yValue >= vAxis.cwu()) || (yValueStart >= vAxis.cwu())) {
                            if ((yValue <= vAxis.b()) || (yValueStart <= vAxis.b())) {
                                bool clipRegionSet = false;
                                // Columns entirely left or right of the area rectangle are
                                // skipped; partly outside ones are trimmed to it, and zero-sized
                                // results are not drawn.
                                if (!((barRect.Right <= ((ChartElement)area).a().X) || (barRect.X >= ((ChartElement)area).a().Right()))) {
                                    if (barRect.X < ((ChartElement)area).a().X) {
                                        barRect.Width -= ((ChartElement)area).a().X - barRect.X;
                                        barRect.X = ((ChartElement)area).a().X;
                                    }
                                    if (barRect.Right > ((ChartElement)area).a().Right()) {
                                        barRect.Width -= barRect.Right - ((ChartElement)area).a().Right();
                                    }
                                    if (barRect.Width < 0) {
                                        barRect.Width = 0;
                                    }
                                    if (barRect.Height != 0 && barRect.Width != 0) {
                                        DrawingOperationType operationType = DrawingOperationType.DrawElement;
                                        // With region processing on, the drawing call is also
                                        // asked for the outline path, which becomes the point's
                                        // hot region.
                                        if (common.ProcessModeRegions) {
                                            operationType |= DrawingOperationType.CalcElementPath;
                                        }
                                        graph.StartHotRegion(point);
                                        GraphicsPath rectPath = graph.a(barRect, pointEx.width, pointEx.radius, area.aig, area.Area3DStyle.Light, point.Color, topDarkening, bottomDarkening, point.BackHatchStyle, point.BackImage, point.BackImageMode, point.BackImageTranspColor, point.BackImageAlign, point.BackGradientType, point.BackGradientEndColor, point.BorderColor, point.BorderWidth, point.BorderStyle, PenAlignment.Inset, barDrawingStyle, true, operationType);
                                        graph.b();
                                        graph.EndHotRegion();
                                        if (clipRegionSet) {
                                            graph.ResetClip();
                                        }

                                        if (common.ProcessModeRegions && !shadow) {
                                            common.HotRegionsList.AddHotRegion(rectPath, false, graph, point, series.Name, pointEx.index - 1);
                                        }
                                        // Only marks that a label is needed, so the label loop
                                        // runs only when at least one drawn point has a label.
                                        if (point.ShowLabelAsValue || point.Label.Length > 0) {
                                            drawLabels = true;
                                        }
                                    }
                                }
                                
                            }
                        }
                    }
                }
            }
            
            // Second pass over the same points, so labels are painted after and above all 3D
            // columns.
            if (drawLabels) {
                foreach (object item in dataPoints) {
                    DataPoint3D labelPointEx = ( DataPoint3D )item;
                    DataPoint labelPoint = labelPointEx.Point;
                    Series labelSeries = labelPoint.wm;
                    Axis labelVAxis = area.a(AxisName.Y, labelSeries.YAxisType, labelSeries.YSubAxisName);
                    Axis labelHAxis = area.a(AxisName.X, labelSeries.XAxisType, labelSeries.XSubAxisName);
                    // Check if there is intersection with the chart area axes
                    double labelYValue = this.GetYValue(common, area, labelSeries, labelPointEx.Point, labelPointEx.index - 1, 0);
                    if (labelYValue > labelVAxis.b()) {
                        labelYValue = labelVAxis.b();
                    }
                    if (labelYValue < labelVAxis.cwu()) {
                        labelYValue = labelVAxis.cwu();
                    }
                    labelYValue = labelVAxis.a(labelYValue);
                    // Get top and bottom points
                    double yPosition = labelPointEx.yPosition;
                    double labelYValueStart = labelYValue - labelVAxis.a(this.GetYValue(common, area, labelSeries, labelPointEx.Point, labelPointEx.index - 1, -1));
                    double height = labelPointEx.height;
                    RectangleF labelRect = RectangleF.Empty;
                    try {
                        labelRect.X = ( float )(labelPointEx.xPosition - labelPointEx.depth / 2);
                        labelRect.Width = ( float )labelPointEx.depth;
                        if (height < yPosition) {
                            labelRect.Y = ( float )height;
                            labelRect.Height = ( float )yPosition - labelRect.Y;
                        }
                        else {
                            labelRect.Y = ( float )yPosition;
                            labelRect.Height = ( float )height - labelRect.Y;
                        }
                    }
                    catch (Exception ) {
                        // ignore NaN Y values. they are empty points in fact
                        continue;
                    }

                    // Check if point is empty
                    if (!labelPoint.Empty && !calcRegions) {
                        // Check if the data point is in valid X range
                        double labelXValue = (labelPointEx.isEmpty) ? labelPointEx.index : labelPoint.XValue;
                        labelXValue = labelHAxis.a(labelXValue);
                        if ((labelXValue >= labelHAxis.cwu()) && (labelXValue <= labelHAxis.b())) {
                            // Check chart area boundaries
                            if ((labelYValue >= labelVAxis.cwu()) || (labelYValueStart >= labelVAxis.cwu())) {
                                if ((labelYValue <= labelVAxis.b()) || (labelYValueStart <= labelVAxis.b())) {
                                    graph.dje();
                                    this.DrawPointLabel3D(common, graph, area, labelPointEx, labelPointEx.index - 1, labelSeries, labelRect);
                                    graph.b();
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Works like DrawPointLabel, but formats the point's own value through index -2. The
        /// rectangle centre is passed through area.aig.TransformPoints at depth pointEx.width +
        /// pointEx.radius, so the label lands on the projected column.
        /// </summary>
        internal void DrawPointLabel3D(CommonElements common, ChartGraphics graph, ChartArea area, DataPoint3D pointEx, int pointIndex, Series series, RectangleF position) {
            DataPoint point = pointEx.Point;
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            // Disable clipping when drawing text
            Region oldClip = graph.Clip;
            graph.Clip = new Region();

            if (point.ShowLabelAsValue || point.Label.Length > 0) {
                string text;
                if (point.Label.Length == 0) {
                    double labelValue = GetYValue(common, area, series, point, pointIndex, -2);
                    if (this.RoundValues && point.LabelFormat.Length == 0) {
                        labelValue = Math.Round(labelValue, 2);
                    }
                    text = ChartLabelFormatter.FormatLabel(series.chart, ( object )point, labelValue, point.LabelFormat, series.YValueType, ChartElementType.DataPoint);
                }
                else {
                    text = point.ReplaceKeywords(point.Label);
                }
                PointF labelPoint = PointF.Empty;
                labelPoint.X = position.X + position.Width / 2.0f;
                labelPoint.Y = position.Y + position.Height / 2.0f;
                Point3D[] points = new Point3D[1];
                points[0] = new Point3D(labelPoint.X, labelPoint.Y, ( float )(pointEx.width + pointEx.radius));
                area.aig.TransformPoints(points);
                labelPoint.X = points[0].X;
                labelPoint.Y = points[0].Y;
                int angle = point.FontAngle;
                SizeF size = SizeF.Empty;
                if (series.SmartLabels.Enabled) {
                    size = graph.GetRelativeSize(graph.MeasureString(text, point.Font, new SizeF(1000.0f, 1000.0f), new StringFormat(StringFormat.GenericTypographic)));
                    bool markerOverlapping = series.SmartLabels.MarkerOverlapping;
                    LabelAlignment movingDirection = series.SmartLabels.MovingDirection;
                    series.SmartLabels.MarkerOverlapping = true;
                    if (series.SmartLabels.MovingDirection == (LabelAlignment.Top|LabelAlignment.Bottom|LabelAlignment.Right|LabelAlignment.Left|LabelAlignment.TopLeft|LabelAlignment.TopRight|LabelAlignment.BottomLeft|LabelAlignment.BottomRight)) {
                        series.SmartLabels.MovingDirection = LabelAlignment.Top|LabelAlignment.Bottom;
                    }
                    labelPoint = area.akd.a(common, graph, area, series.SmartLabels, labelPoint, size, ref format, labelPoint, new SizeF(0.0f, 0.0f), LabelAlignment.Center);
                    series.SmartLabels.MarkerOverlapping = markerOverlapping;
                    series.SmartLabels.MovingDirection = movingDirection;
                    angle = 0; // use SmartLabels angle
                }
                if (!labelPoint.IsEmpty) {
                    if (size.IsEmpty) {
                        size = graph.GetRelativeSize(graph.MeasureString(text, point.Font, new SizeF(1000.0f, 1000.0f), new StringFormat(StringFormat.GenericTypographic)));
                    }
                    RectangleF labelBackPosition = RectangleF.Empty;
                    SizeF sizeLabel = new SizeF(size.Width, size.Height);
                    sizeLabel.Height += size.Height / 8.0f;
                    sizeLabel.Width += sizeLabel.Width / text.Length;
                    labelBackPosition = new RectangleF(labelPoint.X - sizeLabel.Width / 2.0f, labelPoint.Y - sizeLabel.Height / 2 - size.Height / 10.0f, sizeLabel.Width, sizeLabel.Height);
                    using (SolidBrush brush = new SolidBrush(point.FontColor)) {
                        graph.DrawPointLabelStringRel(common, text, point.Font, brush, labelPoint, format, angle, labelBackPosition, point.LabelBackColor, point.LabelBorderColor, point.LabelBorderWidth, point.LabelBorderStyle, series, point, pointIndex);
                    }
                }
            }

            // Restore clipping region
            graph.Clip = oldClip;
        }
        public void AddSmartLabelMarkerPositions(CommonElements common, ChartArea area, Series series, ArrayList list) {
        }
        /// <summary>
        /// Estimates a value for an empty point by straight-line interpolation between the nearest
        /// non-empty neighbours on each side. When the series sets its empty-point value attribute
        /// to either of the two StringDecoder.a constants, it returns 0 instead.
        /// </summary>
        internal double GetInterpolatedValue(DataPoint point, int pointIndex, int yValueIndex) {
            Series series = point.wm;
            double prevValue = 0;
            double nextValue = 0;
            int prevIndex = 0;
            int nextIndex = series.Points.Count - 1;
            string emptyPointValue = StringDecoder.a("");
            // The empty-point style attribute takes precedence over the same attribute on the
            // series.
            if (series.EmptyPointStyle.IsAttributeSet(StringDecoder.a("ᒮᓖᓙᓝᓢᒹᓘᓒᓗᓝᒿᓊᓕᓞᓎ"))) {
                emptyPointValue = series.EmptyPointStyle[ StringDecoder.a("ᒮᓖᓙᓝᓢᒹᓘᓒᓗᓝᒿᓊᓕᓞᓎ") ];
            }
            else if (series.IsAttributeSet(StringDecoder.a("ᒮᓖᓙᓝᓢᒹᓘᓒᓗᓝᒿᓊᓕᓞᓎ"))) {
                emptyPointValue = series[ StringDecoder.a("ᒮᓖᓙᓝᓢᒹᓘᓒᓗᓝᒿᓊᓕᓞᓎ") ];
            }
            if ((string.Compare(emptyPointValue, StringDecoder.a("ᓃᓎᓛᓘ"), false, CultureInfo.InvariantCulture) == 0) || (string.Compare(emptyPointValue, StringDecoder.a(""), false, CultureInfo.InvariantCulture) == 0)) {
                return 0;
            }
            // Searches backward from pointIndex; with no non-empty point, prevValue stays NaN and
            // prevIndex stays 0.
            for (int index = pointIndex;index >= 0;index--) {
                if (!series.Points[ index ].Empty) {
                    prevValue = series.Points[ index ].YValues[ yValueIndex ];
                    prevIndex = index;
                    break;
                }
                else {
                    prevValue = double.NaN;
                }
            }
            // Searches forward; with no non-empty point, nextValue stays NaN and nextIndex stays
            // at the last point.
            for (int index = pointIndex;index < series.Points.Count;index++) {
                try {
                    if (!series.Points[ index ].Empty) {
                        nextValue = series.Points[ index ].YValues[ yValueIndex ];
                        nextIndex = index;
                        break;
                    }
                    else {
                        nextValue = double.NaN;
                    }
                }
                catch (Exception ) {
                }
            }
            // A missing side copies the other side, giving a flat value; with both sides missing
            // the result is 0.
            if (double.IsNaN(prevValue) == true) {
                if (double.IsNaN(nextValue) == true) {
                    prevValue = 0;
                }
                else {
                    prevValue = nextValue;
                }
            }
            if (double.IsNaN(nextValue) == true) {
                nextValue = prevValue;
            }
            // Equal X values would divide by zero, so the two values are averaged. Otherwise: prev
            // (x 1, y 10), next (x 3, y 20) and point x 2 give -((10-20)/2)*1+10 = 15.
            if (series.Points[ nextIndex ].XValue == series.Points[ prevIndex ].XValue) {
                return (prevValue + nextValue) / 2.0;
            }
            else {
                return -((prevValue - nextValue) / (series.Points[ nextIndex ].XValue - series.Points[ prevIndex ].XValue)) * (point.XValue - series.Points[ prevIndex ].XValue) + prevValue;
            }
        }
    }
}
