/*
 * Draws stacked horizontal bars for every series of this chart type in one chart area, in flat or
 * 3D mode, and answers the fixed capability questions the charting engine asks of a chart type.
 * Paint snaps the plot rectangle to whole pixels and runs ProcessChartType three times, for
 * shadows, bars and then labels, so that labels land on top of every bar. In flat mode series are
 * grouped by stack group name; for each point index and group, positive and negative values are
 * added into separate running sums, so each bar starts where the previous bar of the same sign
 * ended. In 3D mode the stacked value comes from GetYValue, which walks the series collection and
 * leaves its partial sums in PositiveStackSum and NegativeStackSum for a follow-up call to read.
 * IsPainting and CurrentStackKey must be set before GetYValue runs, and empty points get a value
 * from GetInterpolatedYValue.
 */
namespace ChartCommands
{
    using Dundas.Charting.WebControl.ChartTypes;
    using Dundas.Olap.WebUIControls;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;

    /// <summary>
    /// Stacked bar chart type. Its instance fields carry per-paint state between ProcessChartType,
    /// GetYValue and the label methods, so one instance should not paint two areas at the same
    /// time.
    /// </summary>
    internal class BarChartType : IChartType
    {
        /// <summary>
        /// When true, and a point has no LabelFormat of its own, value labels are rounded to two
        /// decimals before formatting; for example 12.3456 is shown as 12.35.
        /// </summary>
        protected bool RoundValueLabels;
        /// <summary>
        /// Set to true by Paint. While it is true, the 3D sum in GetYValue skips every series whose
        /// stack group name differs from CurrentStackKey, so a stack only adds values from its own
        /// group.
        /// </summary>
        internal bool IsPainting;
        /// <summary>
        /// Distinct stack group names in order of first appearance, rebuilt on every
        /// ProcessChartType pass. Its count splits the bar thickness, and a group's position in the
        /// list picks its slot across the category.
        /// </summary>
        internal ArrayList StackedSeriesKeys;
        /// <summary>
        /// Series are matched to this chart type by comparing their ChartType with this name,
        /// ignoring case, and the same name forms the key of the toolbar image resource.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return "StackedBar";
            }
        }

        /// <summary>
        /// Builds the resource key from Name plus a suffix from StringDecoder and casts the
        /// resource to an Image; a missing resource gives null.
        /// </summary>
        public virtual Image GetImage(ChartTypeRegistry registry)
        {
            return (Image)registry.ResourceManager.GetObject(this.Name + StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓢᓙᓎ"));
        }

        /// <summary>
        /// Each series adds on top of the previous series at the same point index instead of being
        /// drawn beside it.
        /// </summary>
        public bool Stacked
        {
            get
            {
                return true;
            }
        }

        public virtual bool SupportStackedGroups
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Positive and negative values stack apart, which the drawing code keeps with its two
        /// separate running sums.
        /// </summary>
        public bool StackSign
        {
            get
            {
                return true;
            }
        }

        public bool RequireAxes
        {
            get
            {
                return true;
            }
        }

        public bool SecondYScale
        {
            get
            {
                return false;
            }
        }

        public bool CircularChartArea
        {
            get
            {
                return false;
            }
        }

        public bool SupportLogarithmicAxes
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The value axis lies horizontally. The drawing code follows this by taking the bar length
        /// along X from the Y axis and the bar thickness along Y from the X axis.
        /// </summary>
        public bool SwitchValueAxes
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// False because this class places stack groups side by side itself, by dividing the point
        /// width across StackedSeriesKeys.
        /// </summary>
        public bool SideBySideSeries
        {
            get
            {
                return false;
            }
        }

        public bool ZeroCrossing
        {
            get
            {
                return true;
            }
        }

        public bool DataPointsInLegend
        {
            get
            {
                return false;
            }
        }

        public virtual bool ExtraYValuesConnectedToYAxis
        {
            get
            {
                return false;
            }
        }

        public virtual bool HundredPercent
        {
            get
            {
                return false;
            }
        }

        public virtual bool HundredPercentSupportNegative
        {
            get
            {
                return false;
            }
        }

        public bool ApplyPaletteColorsToPoints
        {
            get
            {
                return false;
            }
        }

        public LegendImageStyle GetLegendImageStyle(Series series)
        {
            return LegendImageStyle.Rectangle;
        }

        /// <summary>
        /// Each point carries one value; all stacking reads YValues[0] only.
        /// </summary>
        public int YValuesPerPoint
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Rounds the plot rectangle outward to whole pixels. For example X 10.4 and Right 200.2
        /// become X 10 and width 191, so the right edge moves from 200.2 to 201.
        /// </summary>
        public virtual void Paint(ChartGraphics graph, CommonElements common, ChartArea area, Series seriesToDraw)
        {
            // Turns on the group filter in GetYValue for the rest of this object's life.
            this.IsPainting = true;
            RectangleF absoluteRectangle = graph.GetAbsoluteRectangle(((ChartElement)area).a().ToRectangleF());
            float right = (float)Math.Ceiling((double)absoluteRectangle.Right);
            float bottom = (float)Math.Ceiling((double)absoluteRectangle.Bottom);
            absoluteRectangle.X = (float)Math.Floor((double)absoluteRectangle.X);
            absoluteRectangle.Width = right - absoluteRectangle.X;
            absoluteRectangle.Y = (float)Math.Floor((double)absoluteRectangle.Y);
            absoluteRectangle.Height = bottom - absoluteRectangle.Y;
            // The snapped rectangle goes to graph.b before the three passes, and ResetClip runs
            // after the last one.
            graph.b(absoluteRectangle);
            // The passes run in this order: shadows (shadow=true), bars, then labels
            // (labels=true). Every label is drawn after all bars, so no later bar covers it. In 3D
            // the shadow pass draws nothing.
            this.ProcessChartType(false, graph, common, area, true, false, seriesToDraw);
            this.ProcessChartType(false, graph, common, area, false, false, seriesToDraw);
            this.ProcessChartType(false, graph, common, area, false, true, seriesToDraw);
            graph.ResetClip();
        }

        /// <summary>
        /// Runs one pass over all series of this chart type in the area. The shadow and labels
        /// flags choose what is drawn, and selection=true suppresses the before and after paint
        /// events.
        /// </summary>
        private void ProcessChartType(bool selection, ChartGraphics graph, CommonElements common, ChartArea area, bool shadow, bool labels, Series seriesToDraw)
        {
            int index;
            bool differentAxes = false;
            AxisType xAxisType = AxisType.Primary;
            AxisType yAxisType = AxisType.Primary;
            // The recorded axes start as primary axes with empty sub-axis names, and are replaced
            // by those of the series at position 0 when that series matches.
            string xSubAxisName = string.Empty;
            string ySubAxisName = string.Empty;
            // Looks for any matching series whose axis types or sub-axis names differ from the
            // recorded ones, and stops at the first difference.
            for (index = 0; index < common.a().a().Count; index++)
            {
                Series series = common.a().a()[index];
                if (((string.Compare(series.ChartType, this.Name, true, CultureInfo.InvariantCulture) == 0) && (series.ChartArea == area.Name)) && series.c())
                {
                    if (index == 0)
                    {
                        xAxisType = series.XAxisType;
                        yAxisType = series.YAxisType;
                        xSubAxisName = series.XSubAxisName;
                        ySubAxisName = series.YSubAxisName;
                    }
                    else if (((xAxisType != series.XAxisType) || (yAxisType != series.YAxisType)) || ((xSubAxisName != series.XSubAxisName) || (ySubAxisName != series.YSubAxisName)))
                    {
                        differentAxes = true;
                        break;
                    }
                }
            }
            // When series use different axes, each matching series gets its StackedGroupName
            // prefixed with its X and Y axis types and sub-axis names, joined by StringDecoder
            // separators. Series on different axes then never share a stack, even with equal group
            // names.
            if (differentAxes)
            {
                for (index = 0; index < common.a().a().Count; index++)
                {
                    Series groupSeries = common.a().a()[index];
                    if (((string.Compare(groupSeries.ChartType, this.Name, true, CultureInfo.InvariantCulture) == 0) && (groupSeries.ChartArea == area.Name)) && groupSeries.c())
                    {
                        string groupName = ColumnChartType.GetStackGroupName(groupSeries);
                        // The last separator comes right before the original group name, and the
                        // restore step at the end of the pass looks for it.
                        groupName = StringDecoder.a("ᓈᓁᓈ") + groupSeries.XAxisType.ToString() + groupSeries.XSubAxisName + StringDecoder.a("ᓈᓂᓈ") + groupSeries.YAxisType.ToString() + groupSeries.YSubAxisName + StringDecoder.a("ᓈᓈ") + groupName;
                        groupSeries["StackedGroupName"] = groupName;
                    }
                }
            }
            // Rebuilt each pass because group names may have just gained the axis prefix.
            // Duplicate names are added only once.
            this.StackedSeriesKeys = new ArrayList();
            foreach (Series keySeries in common.a().a())
            {
                if (((string.Compare(keySeries.ChartType, this.Name, true, CultureInfo.InvariantCulture) == 0) && (keySeries.ChartArea == area.Name)) && keySeries.c())
                {
                    string item = ColumnChartType.GetStackGroupName(keySeries);
                    if (!this.StackedSeriesKeys.Contains(item))
                    {
                        this.StackedSeriesKeys.Add(item);
                    }
                }
            }
            // In 3D the shadow pass returns without drawing; the bar and label passes go to
            // ProcessChartType3D.
            if (area.Area3DStyle.Enable3D)
            {
                if (!shadow)
                {
                    this.ProcessChartType3D(selection, graph, common, area, labels, seriesToDraw);
                }
            }
            else
            {
                // Names of this area's series of this chart type. The point loop runs up to the
                // count common.a().a returns for them, and each series is also checked for index <
                // Points.Count, so shorter series are skipped at indexes they lack.
                string[] names = (string[])((ChartAreaAxes)area).a(this.Name).ToArray(typeof(string));
                int pointCount = common.a().a(names);
                // When this is true, X positions come from the point index plus one instead of
                // XValue, and the interval stays 1.
                bool indexedSeries = ((ChartElement)area).a(names);
                // Point index is the outer loop and group the inner one. Both sums and the counter
                // reset for each group, so every stack starts fresh at every category.
                for (index = 0; index < pointCount; index++)
                {
                    for (int groupIndex = 0; groupIndex < this.StackedSeriesKeys.Count; groupIndex++)
                    {
                        // Recorded so GetYValue, if reached with IsPainting set, sums only this
                        // group.
                        this.CurrentStackKey = (string)this.StackedSeriesKeys[groupIndex];
                        int seriesCount = 0;
                        double positiveSum = 0.0;
                        double negativeSum = 0.0;
                        foreach (Series currentSeries in common.a().a())
                        {
                            // Only visible series of this type in this area that have a point at
                            // this index and belong to the current group take part.
                            if (((((string.Compare(currentSeries.ChartType, this.Name, true, CultureInfo.InvariantCulture) == 0) && (currentSeries.ChartArea == area.Name)) && currentSeries.c()) && (index < currentSeries.Points.Count)) && (ColumnChartType.GetStackGroupName(currentSeries) == this.CurrentStackKey))
                            {
                                DataPoint point = currentSeries.Points[index];
                                // Cleared first so a point that is skipped or fails keeps no label
                                // position from an earlier paint.
                                point.labelPosition = new PointF(float.NaN, float.NaN);
                                Axis hAxis = area.a(AxisName.X, currentSeries.XAxisType, currentSeries.XSubAxisName);
                                Axis vAxis = area.a(AxisName.Y, currentSeries.YAxisType, currentSeries.YSubAxisName);
                                // The interval feeds GetPointWidth. It stays 1 for indexed series.
                                // A lone date or time point takes the axis interval, at least 1
                                // for milliseconds. Any other series takes it from the area.
                                double interval = 1.0;
                                if (!indexedSeries)
                                {
                                    if ((currentSeries.Points.Count == 1) && ((((currentSeries.XValueType == ChartValueTypes.Date) || (currentSeries.XValueType == ChartValueTypes.DateTime)) || (currentSeries.XValueType == ChartValueTypes.Time))))
                                    {
                                        bool sameInterval;
                                        ArrayList seriesList = ((ChartAreaAxes)area).a(this.Name);
                                        area.a(seriesList, hAxis.Logarithmic, hAxis.qq, true, out sameInterval);
                                        if (!double.IsNaN(hAxis.qw.Interval) && (hAxis.qw.IntervalType != DateTimeIntervalType.NotSet))
                                        {
                                            interval = hAxis.b(((AxisScale)hAxis).h, hAxis.qw.Interval, hAxis.qw.IntervalType);
                                            if ((hAxis.qw.IntervalType == DateTimeIntervalType.Milliseconds) && (interval < 1.0))
                                            {
                                                interval = 1.0;
                                            }
                                        }
                                        else
                                        {
                                            interval = hAxis.b(((AxisScale)hAxis).h, hAxis.Interval, hAxis.IntervalType);
                                        }
                                    }
                                    else
                                    {
                                        interval = ((ChartAreaAxes)area).a(hAxis.Logarithmic, hAxis.qq);
                                    }
                                }
                                // The width is based on 0.8 of the interval and then shared among
                                // groups. For example, 40 pixels with two groups gives each bar 20
                                // pixels.
                                double pointWidth = currentSeries.GetPointWidth(graph, hAxis, interval, 0.8);
                                pointWidth /= this.StackedSeriesKeys.Count;
                                if (!selection)
                                {
                                    // The before-paint event fires for every drawn point, which
                                    // lets handlers change graphics state per bar.
                                    common.a().a(currentSeries, new ChartPaintEventArgs(graph, common, ((ChartElement)area).a()));
                                }
                                // In flat mode GetYValue returns the point's own value
                                // (interpolated when empty), not a stacked total, so the stacking
                                // happens here.
                                double yValue = this.GetYValue(common, area, currentSeries, point, index, 0);
                                // The first series of a stack starts from its own value. Later
                                // ones add the running sum of the same sign. For values 3, -2 and
                                // 4, the tops are 3, -2 and 7.
                                if (seriesCount != 0)
                                {
                                    if (yValue >= 0.0)
                                    {
                                        yValue += positiveSum;
                                    }
                                    else
                                    {
                                        yValue += negativeSum;
                                    }
                                }
                                // During a callback, the label pass starts the first bar at 0
                                // instead of the axis Crossing value.
                                bool isCallback = false;
                                if ((common != null) && common.Chart.CallbackManager.GetCommand().IsCallback())
                                {
                                    isCallback = true;
                                }
                                // Keeps the linear stacked total before any log conversion,
                                // because the running sums must stay linear.
                                double stackedValue = yValue;
                                if (vAxis.Logarithmic)
                                {
                                    // Math.Log uses vAxis.qq as the base, so the bar end is placed
                                    // in log space while stackedValue stays linear.
                                    yValue = Math.Log(yValue, vAxis.qq);
                                }
                                // The end pixel comes from vAxis.cxc of the possibly logarithmic
                                // value. The start pixel below comes from GetPosition of the
                                // linear start value.
                                double barEndPosition = vAxis.cxc(yValue);
                                double xValue = point.XValue;
                                if (indexedSeries)
                                {
                                    xValue = index + 1.0;
                                }
                                // With several groups, each bar moves into its own slot across the
                                // category. For a centre of 100, a width of 10 and 3 groups, the
                                // slots centre at 90, 100 and 110.
                                double position = hAxis.GetPosition(xValue);
                                if (this.StackedSeriesKeys.Count > 1)
                                {
                                    position = ((position - ((pointWidth * this.StackedSeriesKeys.Count) / 2.0)) + (pointWidth / 2.0)) + (groupIndex * pointWidth);
                                }
                                // The value after hAxis.a is what the range test below compares.
                                xValue = hAxis.a(xValue);
                                // The first bar of a stack starts at the axis Crossing, or at 0 in
                                // a callback label pass. A later bar starts at the running sum
                                // that matches the sign of its raw value. In the 3, -2, 4 example
                                // the bars span 0 to 3, 0 to -2 and 3 to 7.
                                double barStartValue = 0.0;
                                if (seriesCount == 0)
                                {
                                    if (isCallback && labels)
                                    {
                                        barStartValue = 0.0;
                                    }
                                    else
                                    {
                                        barStartValue = vAxis.Crossing;
                                    }
                                }
                                else if (this.GetYValue(common, area, currentSeries, point, index, 0) >= 0.0)
                                {
                                    barStartValue = positiveSum;
                                }
                                else
                                {
                                    barStartValue = negativeSum;
                                }
                                double barStartPosition = vAxis.GetPosition(barStartValue);
                                RectangleF barRect = RectangleF.Empty;
                                try
                                {
                                    // The bar thickness runs across the category line. X is the
                                    // smaller of the two pixel ends, so the width is never
                                    // negative whichever way the bar points.
                                    barRect.Y = (float)(position - (pointWidth / 2.0));
                                    barRect.Height = (float)pointWidth;
                                    if (barStartPosition < barEndPosition)
                                    {
                                        barRect.X = (float)barStartPosition;
                                        barRect.Width = ((float)barEndPosition) - barRect.X;
                                    }
                                    else
                                    {
                                        barRect.X = (float)barEndPosition;
                                        barRect.Width = ((float)barStartPosition) - barRect.X;
                                    }
                                }
                                catch (Exception)
                                {
                                    // A failing conversion skips the point entirely, including the
                                    // sum update, so the next bar in the stack starts from the
                                    // last good sum.
                                    continue;
                                }
                                // The label anchor is the bar's right edge on the category centre
                                // line.
                                point.labelPosition = new PointF(barRect.Right, (float)position);
                                if (vAxis.Logarithmic)
                                {
                                    barStartValue = Math.Log(barStartValue, vAxis.qq);
                                }
                                // The bar is skipped when its X value is below hAxis.cwu() or
                                // above its AxisScale b(), or when both ends fall below
                                // vAxis.cwu() or both above its b(). A bar that crosses the range
                                // is still drawn.
                                bool outsideOfAxes = false;
                                if (((xValue < hAxis.cwu()) || (xValue > ((AxisScale)hAxis).b())) || (((yValue < vAxis.cwu()) && (barStartValue < vAxis.cwu())) || ((yValue > ((AxisScale)vAxis).b()) && (barStartValue > ((AxisScale)vAxis).b()))))
                                {
                                    outsideOfAxes = true;
                                }
                                if (!outsideOfAxes)
                                {
                                    if (common.ProcessModePaint)
                                    {
                                        // Only bars that reach past the area's a() rectangle
                                        // trigger graph.djc with that rectangle, and ResetClip is
                                        // called only in that case.
                                        bool clipRegionSet = false;
                                        if (((barRect.Y < ((ChartElement)area).a().Y) || (barRect.Bottom > ((ChartElement)area).a().Bottom())) || ((barRect.X < ((ChartElement)area).a().X) || (barRect.Right > ((ChartElement)area).a().Right())))
                                        {
                                            graph.djc(((ChartElement)area).a().ToRectangleF());
                                            clipRegionSet = true;
                                        }
                                        // Only the shadow pass uses the series shadow offset. That
                                        // pass also paints the fill colours transparent, so only
                                        // the shadow shows.
                                        int shadowOffset = 0;
                                        if (shadow)
                                        {
                                            shadowOffset = currentSeries.ShadowOffset;
                                        }
                                        // The bar pass draws inside a hot region. The label pass
                                        // draws the label over the bar rectangle, cut to the plot
                                        // area when the bar was clipped and this is not a
                                        // callback.
                                        if (!labels)
                                        {
                                            graph.StartHotRegion(point);
                                            graph.dje();
                                            // The bar drawing style from ChartGraphics.djb applies
                                            // to real bars only; shadows always use the default
                                            // style.
                                            graph.a(barRect, !shadow ? point.Color : Color.Transparent, point.BackHatchStyle, point.BackImage, point.BackImageMode, point.BackImageTranspColor, point.BackImageAlign, point.BackGradientType, !shadow ? point.BackGradientEndColor : Color.Transparent, point.BorderColor, point.BorderWidth, point.BorderStyle, currentSeries.ShadowColor, shadowOffset, PenAlignment.Inset, shadow ? BarDrawingStyle.Default : ChartGraphics.djb(point), false);
                                            graph.b();
                                            graph.EndHotRegion();
                                        }
                                        else
                                        {
                                            graph.dje();
                                            RectangleF labelRect = new RectangleF(barRect.Location, barRect.Size);
                                            if (clipRegionSet && !isCallback)
                                            {
                                                labelRect.Intersect(((ChartElement)area).a().ToRectangleF());
                                            }
                                            this.PaintPointLabel(common, graph, area, point, index, currentSeries, labelRect);
                                            graph.b();
                                        }
                                        if (clipRegionSet)
                                        {
                                            graph.ResetClip();
                                        }
                                    }
                                    // Hot regions are added only in the bar pass, so each bar is
                                    // registered once per paint.
                                    if ((common.ProcessModeRegions && !shadow) && !labels)
                                    {
                                        common.HotRegionsList.AddHotRegion(graph, barRect, point, currentSeries.Name, index);
                                    }
                                    if (!selection)
                                    {
                                        common.a().b(currentSeries, new ChartPaintEventArgs(graph, common, ((ChartElement)area).a()));
                                    }
                                }
                                // Counters update even for bars skipped as outside the axes, so
                                // later bars still stack on them. The sign is taken from the raw
                                // value, so a negative bar moves only the negative sum.
                                seriesCount++;
                                if (this.GetYValue(common, area, currentSeries, point, index, 0) >= 0.0)
                                {
                                    positiveSum = stackedValue;
                                }
                                else
                                {
                                    negativeSum = stackedValue;
                                }
                            }
                        }
                    }
                }
                // Undoes the axis prefix. The group name keeps what follows two characters past
                // where the separator string starts, and an empty result deletes the
                // StackedGroupName attribute so the series goes back to having no group.
                if (differentAxes)
                {
                    for (index = 0; index < common.a().a().Count; index++)
                    {
                        Series restoreSeries = common.a().a()[index];
                        if (((string.Compare(restoreSeries.ChartType, this.Name, true, CultureInfo.InvariantCulture) == 0) && (restoreSeries.ChartArea == area.Name)) && restoreSeries.c())
                        {
                            string groupName = ColumnChartType.GetStackGroupName(restoreSeries);
                            int separatorIndex = groupName.IndexOf(StringDecoder.a("ᓈᓈ"));
                            if (separatorIndex >= 0)
                            {
                                groupName = groupName.Substring(separatorIndex + 2);
                            }
                            if (groupName.Length > 0)
                            {
                                restoreSeries["StackedGroupName"] = groupName;
                            }
                            else
                            {
                                restoreSeries.DeleteAttribute("StackedGroupName");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws one flat label inside or beside the given bar rectangle. The graphics clip is
        /// swapped for a new, unbounded Region so labels may reach past the plot, and the old clip
        /// is restored at the end.
        /// </summary>
        public void PaintPointLabel(CommonElements common, ChartGraphics graph, ChartArea area, DataPoint point, int pointIndex, Series series, RectangleF rectangle)
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            Region clip = graph.Clip;
            graph.Clip = new Region();
            // A label appears when the point shows its value or has its own label text.
            if (point.ShowLabelAsValue || (point.Label.Length > 0))
            {
                // In flat mode this is the point's own value, not the stacked total, so each
                // segment is labelled with its own amount.
                double yValue = this.GetYValue(common, area, series, point, pointIndex, 0);
                if (this.RoundValueLabels && (point.LabelFormat.Length == 0))
                {
                    yValue = Math.Round(yValue, 2);
                }
                // A custom label has its keywords replaced. Otherwise the value is formatted with
                // the point's LabelFormat and the series value type.
                string text = (point.Label.Length == 0) ? ChartLabelFormatter.FormatLabel(series.chart, point, yValue, point.LabelFormat, series.YValueType, ChartElementType.DataPoint) : point.ReplaceKeywords(point.Label);
                PointF labelPosition = PointF.Empty;
                labelPosition.X = rectangle.X + (rectangle.Width / ((float)2));
                labelPosition.Y = rectangle.Y + (rectangle.Height / ((float)2));
                int labelAngle = point.FontAngle;
                // Text that is only whitespace is not drawn at all.
                if (text.Trim().Length != 0)
                {
                    SizeF labelSize = new SizeF();
                    using (StringFormat measureFormat = new StringFormat(StringFormat.GenericTypographic))
                    {
                        // Measured with typographic format inside a 1000 by 1000 limit, then
                        // converted to relative units like the positions.
                        labelSize = graph.GetRelativeSize(graph.MeasureString(text, point.Font, new SizeF(1000f, 1000f), measureFormat));
                    }
                    // BarLabelStyle on the point overrides the series setting. Names compare
                    // without case, and any other value leaves Center.
                    BarValueLabelDrawingStyle style = BarValueLabelDrawingStyle.Center;
                    string labelStyle = "";
                    if (point.IsAttributeSet("BarLabelStyle"))
                    {
                        labelStyle = point["BarLabelStyle"];
                    }
                    else if (series.IsAttributeSet("BarLabelStyle"))
                    {
                        labelStyle = series["BarLabelStyle"];
                    }
                    if ((labelStyle != null) && (labelStyle.Length > 0))
                    {
                        if (string.Compare(labelStyle, "Left", true, CultureInfo.InvariantCulture) == 0)
                        {
                            style = BarValueLabelDrawingStyle.Left;
                        }
                        else if (string.Compare(labelStyle, "Right", true, CultureInfo.InvariantCulture) == 0)
                        {
                            style = BarValueLabelDrawingStyle.Right;
                        }
                        else if (string.Compare(labelStyle, "Center", true, CultureInfo.InvariantCulture) == 0)
                        {
                            style = BarValueLabelDrawingStyle.Center;
                        }
                        else if (string.Compare(labelStyle, "Outside", true, CultureInfo.InvariantCulture) == 0)
                        {
                            style = BarValueLabelDrawingStyle.Outside;
                        }
                    }
                    // For a rectangle at X 10 and width 50 and a label 8 wide, Left centres the
                    // label at 14, Right at 56 and Outside at 64, just past the bar end.
                    if (style == BarValueLabelDrawingStyle.Left)
                    {
                        labelPosition.X = rectangle.X + (labelSize.Width / ((float)2));
                    }
                    else if (style == BarValueLabelDrawingStyle.Right)
                    {
                        labelPosition.X = rectangle.Right - (labelSize.Width / ((float)2));
                    }
                    else if (style == BarValueLabelDrawingStyle.Outside)
                    {
                        labelPosition.X = rectangle.Right + (labelSize.Width / ((float)2));
                    }
                    // Smart labels run with MarkerOverlapping forced on. When moving is allowed in
                    // all eight directions it is narrowed to left and right only. Both settings
                    // are restored afterwards and the label angle is reset to 0.
                    if (series.SmartLabels.Enabled)
                    {
                        bool markerOverlapping = series.SmartLabels.MarkerOverlapping;
                        LabelAlignment movingDirection = series.SmartLabels.MovingDirection;
                        series.SmartLabels.MarkerOverlapping = true;
                        if (series.SmartLabels.MovingDirection == (LabelAlignment.Top | LabelAlignment.Bottom | LabelAlignment.Right | LabelAlignment.Left | LabelAlignment.TopLeft | LabelAlignment.TopRight | LabelAlignment.BottomLeft | LabelAlignment.BottomRight))
                        {
                            series.SmartLabels.MovingDirection = LabelAlignment.Right | LabelAlignment.Left;
                        }
                        labelPosition = area.akd.a(common, graph, area, series.SmartLabels, labelPosition, labelSize, ref format, labelPosition, new SizeF(0f, 0f), LabelAlignment.Center);
                        series.SmartLabels.MarkerOverlapping = markerOverlapping;
                        series.SmartLabels.MovingDirection = movingDirection;
                        labelAngle = 0;
                    }
                    // Drawing happens only when the resulting position is not (0,0).
                    if (!labelPosition.IsEmpty)
                    {
                        RectangleF borderRect = RectangleF.Empty;
                        // The box gets an eighth of the text height added, and one average
                        // character width. For example 40 wide and 5 characters becomes 48.
                        SizeF boxSize = new SizeF(labelSize.Width, labelSize.Height);
                        boxSize.Height += labelSize.Height / ((float)8);
                        boxSize.Width += boxSize.Width / ((float)text.Length);
                        borderRect = new RectangleF(labelPosition.X - (boxSize.Width / ((float)2)), (labelPosition.Y - (boxSize.Height / ((float)2))) - (labelSize.Height / ((float)10)), boxSize.Width, boxSize.Height);
                        borderRect = area.akd.a(graph, labelPosition, boxSize, format, true);
                        using (SolidBrush brush = new SolidBrush(point.FontColor))
                        {
                            graph.DrawPointLabelStringRel(common, text, point.Font, brush, labelPosition, format, labelAngle, borderRect, point.LabelBackColor, point.LabelBorderColor, point.LabelBorderWidth, point.LabelBorderStyle, series, point, pointIndex);
                        }
                    }
                }
            }
            // Disposes the temporary unbounded region before restoring the caller's clip and then
            // the local format.
            graph.Clip.Dispose();
            graph.Clip = clip;
            clip = null;
            format.Dispose();
            format = null;
        }

        /// <summary>
        /// Gives an empty point a value from its non-empty neighbours at the given value index. The
        /// EmptyPointValue attribute of EmptyPointStyle takes priority over the series one.
        /// </summary>
        internal double GetInterpolatedYValue(DataPoint point, int pointIndex, int yValueIndex)
        {
            Series series = point.wm;
            double prevValue = 0.0;
            double nextValue = 0.0;
            int prevIndex = 0;
            int nextIndex = series.Points.Count - 1;
            string emptyPointValue = "";
            if (series.EmptyPointStyle.IsAttributeSet("EmptyPointValue"))
            {
                emptyPointValue = series.EmptyPointStyle["EmptyPointValue"];
            }
            else if (series.IsAttributeSet("EmptyPointValue"))
            {
                emptyPointValue = series["EmptyPointValue"];
            }
            // The comparison is case sensitive. "Zero", or no attribute at all, makes every empty
            // point 0, so only another setting turns on interpolation.
            if ((string.Compare(emptyPointValue, "Zero", false, CultureInfo.InvariantCulture) == 0) || (string.Compare(emptyPointValue, "", false, CultureInfo.InvariantCulture) == 0))
            {
                return 0.0;
            }
            // Searches backward from the point itself for the nearest non-empty point. If none is
            // found the previous value ends as NaN and its index stays 0.
            for (int i = pointIndex; i >= 0; i--)
            {
                if (!series.Points[i].Empty)
                {
                    prevValue = series.Points[i].YValues[yValueIndex];
                    prevIndex = i;
                    break;
                }
                prevValue = double.NaN;
            }
            // Searches forward the same way. If none is found the next value is NaN and its index
            // stays at the last point.
            for (int j = pointIndex; j < series.Points.Count; j++)
            {
                if (!series.Points[j].Empty)
                {
                    nextValue = series.Points[j].YValues[yValueIndex];
                    nextIndex = j;
                    break;
                }
                nextValue = double.NaN;
            }
            // A missing side borrows the other side's value, and with no neighbours at all the
            // result is 0.
            if (double.IsNaN(prevValue))
            {
                if (double.IsNaN(nextValue))
                {
                    prevValue = 0.0;
                }
                else
                {
                    prevValue = nextValue;
                }
            }
            if (double.IsNaN(nextValue))
            {
                nextValue = prevValue;
            }
            // Neighbours sharing an X value would divide by zero, so their average is returned
            // instead.
            if (series.Points[nextIndex].XValue == series.Points[prevIndex].XValue)
            {
                return ((prevValue + nextValue) / ((double)2));
            }
            // Linear interpolation between the neighbours. With 2 at X 1 and 6 at X 3, a point at
            // X 2 gets slope (2-6)/2 = -2 and the result 2 + 2*1 = 4.
            double slope = (prevValue - nextValue) / (series.Points[nextIndex].XValue - series.Points[prevIndex].XValue);
            return ((-slope * (point.XValue - series.Points[prevIndex].XValue)) + prevValue);
        }

        /// <summary>
        /// Has three modes. In flat mode, or with index -2, it returns the point's own value or an
        /// interpolated one. In 3D, index 0 returns the stacked top, and -1 returns the part of
        /// that top owned by this series.
        /// </summary>
        public virtual double GetYValue(CommonElements common, ChartArea area, Series series, DataPoint point, int pointIndex, int yValueIndex)
        {
            double value = double.NaN;
            if (!area.Area3DStyle.Enable3D || (yValueIndex == -2))
            {
                // This always reads YValues[0] whatever yValueIndex is.
                if (!point.Empty)
                {
                    return point.YValues[0];
                }
                return this.GetInterpolatedYValue(point, pointIndex, yValueIndex);
            }
            // Mode -1 recomputes the top with index 0, which refreshes the stack sums, then
            // subtracts the sum of the same sign, or the axis Crossing if no earlier series had
            // that sign. For series 3, -2 and 4, asking for the third gives 7 - 3 = 4.
            if (yValueIndex == -1)
            {
                Axis axis = area.a(AxisName.Y, series.YAxisType, series.YSubAxisName);
                double crossing = axis.Crossing;
                value = this.GetYValue(common, area, series, point, pointIndex, 0);
                if (value >= 0.0)
                {
                    if (!double.IsNaN(this.PositiveStackSum))
                    {
                        crossing = this.PositiveStackSum;
                    }
                }
                else if (!double.IsNaN(this.NegativeStackSum))
                {
                    crossing = this.NegativeStackSum;
                }
                return (value - crossing);
            }
            // Mode 0 walks series of the same area and chart type in collection order, adding
            // same-sign values, and stops at the asked series. For 3, -2 and 4, asking for the
            // third gives 3, then -2 as a separate negative sum, then 4 + 3 = 7.
            this.PositiveStackSum = double.NaN;
            this.NegativeStackSum = double.NaN;
            foreach (Series stackSeries in common.a().a())
            {
                // The area compare uses the current culture and the type compare the invariant
                // culture, both ignoring case.
                if (((string.Compare(series.ChartArea, stackSeries.ChartArea, true, CultureInfo.CurrentCulture) == 0) && (string.Compare(series.ChartType, stackSeries.ChartType, true, CultureInfo.InvariantCulture) == 0)) && stackSeries.c())
                {
                    string groupName = ColumnChartType.GetStackGroupName(stackSeries);
                    // While painting, series outside the current stack group are left out of the
                    // sum.
                    if (this.IsPainting && (groupName != this.CurrentStackKey))
                    {
                        continue;
                    }
                    if (double.IsNaN(value))
                    {
                        value = stackSeries.Points[pointIndex].YValues[0];
                    }
                    else
                    {
                        value = stackSeries.Points[pointIndex].YValues[0];
                        if ((value >= 0.0) && !double.IsNaN(this.PositiveStackSum))
                        {
                            value += this.PositiveStackSum;
                        }
                        if ((value < 0.0) && !double.IsNaN(this.NegativeStackSum))
                        {
                            value += this.NegativeStackSum;
                        }
                    }
                    // The loop stops before the asked series' own value goes into the sums, so the
                    // sums describe only the series below it, which mode -1 relies on.
                    if (string.Compare(series.Name, stackSeries.Name, true, CultureInfo.CurrentCulture) == 0)
                    {
                        break;
                    }
                    if (value >= 0.0)
                    {
                        this.PositiveStackSum = value;
                    }
                    if (value < 0.0)
                    {
                        this.NegativeStackSum = value;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Draws the 3D bars or their labels for the series list area.a returns for seriesToDraw.
        /// The points arrive as DataPoint3D records whose index is one-based, which is why every
        /// lookup subtracts one.
        /// </summary>
        private void ProcessChartType3D(bool selection, ChartGraphics graph, CommonElements common, ChartArea area, bool labels, Series seriesToDraw)
        {
            ArrayList seriesList = null;
            seriesList = area.a(seriesToDraw.Name);
            common.a().a((string[])seriesList.ToArray(typeof(string)));
            ArrayList pointsList = area.a(seriesList, (IChartType)this, selection, COPCoordinates.X | COPCoordinates.Y, new bk(area, selection, COPCoordinates.X | COPCoordinates.Y), 0, false);
            if (!labels)
            {
                // The bar pass. Each point sets CurrentStackKey to its own series' group before
                // any call to GetYValue.
                foreach (object obj in pointsList)
                {
                    DataPoint3D pointEx = (DataPoint3D)obj;
                    DataPoint point = pointEx.Point;
                    Series series = point.wm;
                    this.CurrentStackKey = ColumnChartType.GetStackGroupName(series);
                    point.labelPosition = new PointF(float.NaN, float.NaN);
                    Axis hAxis = area.a(AxisName.X, series.XAxisType, series.XSubAxisName);
                    Axis vAxis = area.a(AxisName.Y, series.YAxisType, series.YSubAxisName);
                    BarDrawingStyle barDrawingStyle = ChartGraphics.djb(point);
                    // Both end faces start at 0.5. The top is set to 0 when this series is the
                    // first with a non-zero value at this index, and the bottom is set to 0 when
                    // no later series has a non-zero value there.
                    float topDarkening = 0.5f;
                    float bottomDarkening = 0.5f;
                    bool firstVisibleSeries = true;
                    bool lastVisibleSeries = false;
                    for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
                    {
                        Series currentSeries = common.a().a()[seriesIndex];
                        if ((firstVisibleSeries && (pointEx.index <= currentSeries.Points.Count)) && (currentSeries.Points[pointEx.index - 1].YValues[0] != 0.0))
                        {
                            firstVisibleSeries = false;
                            if (currentSeries.Name == series.Name)
                            {
                                topDarkening = 0f;
                            }
                        }
                        if (currentSeries.Name == series.Name)
                        {
                            lastVisibleSeries = true;
                        }
                        else if ((pointEx.index <= currentSeries.Points.Count) && (currentSeries.Points[pointEx.index - 1].YValues[0] != 0.0))
                        {
                            lastVisibleSeries = false;
                        }
                    }
                    if (lastVisibleSeries)
                    {
                        bottomDarkening = 0f;
                    }
                    // With several stack groups in a non-clustered area, the first and last tests
                    // are repeated within the series' own group only.
                    if ((area.air != null) && ((area.air.Count > 1) && !area.Area3DStyle.Clustered))
                    {
                        string groupName = ColumnChartType.GetStackGroupName(series);
                        bool firstInGroup = true;
                        bool lastInGroup = false;
                        foreach (string seriesName in seriesList)
                        {
                            Series groupSeries = common.a().a()[seriesName];
                            if (ColumnChartType.GetStackGroupName(groupSeries) == groupName)
                            {
                                if ((firstInGroup && (pointEx.index < groupSeries.Points.Count)) && (groupSeries.Points[pointEx.index - 1].YValues[0] != 0.0))
                                {
                                    firstInGroup = false;
                                    if (seriesName == series.Name)
                                    {
                                        topDarkening = 0f;
                                    }
                                }
                                if (seriesName == series.Name)
                                {
                                    lastInGroup = true;
                                }
                                else if ((pointEx.index < groupSeries.Points.Count) && (groupSeries.Points[pointEx.index - 1].YValues[0] != 0.0))
                                {
                                    lastInGroup = false;
                                }
                            }
                        }
                        if (lastInGroup)
                        {
                            bottomDarkening = 0f;
                        }
                    }
                    // The top is the stacked total, and the start is that total minus this series'
                    // share, which equals the sum below it. For 3, -2 and 4 the third bar spans 3
                    // to 7.
                    double yValue = this.GetYValue(common, area, series, pointEx.Point, pointEx.index - 1, 0);
                    double yValueStart = yValue - this.GetYValue(common, area, series, pointEx.Point, pointEx.index - 1, -1);
                    // After vAxis.a, both ends are held between vAxis.cwu() and its AxisScale b().
                    // The face on a cut side gets 0.5 back.
                    yValue = vAxis.a(yValue);
                    yValueStart = vAxis.a(yValueStart);
                    if (yValueStart > ((AxisScale)vAxis).b())
                    {
                        bottomDarkening = 0.5f;
                        yValueStart = ((AxisScale)vAxis).b();
                    }
                    else if (yValueStart < vAxis.cwu())
                    {
                        topDarkening = 0.5f;
                        yValueStart = vAxis.cwu();
                    }
                    if (yValue > ((AxisScale)vAxis).b())
                    {
                        bottomDarkening = 0.5f;
                        yValue = ((AxisScale)vAxis).b();
                    }
                    else if (yValue < vAxis.cwu())
                    {
                        topDarkening = 0.5f;
                        yValue = vAxis.cwu();
                    }
                    double barEnd = vAxis.cxc(yValue);
                    double barStart = vAxis.cxc(yValueStart);
                    // Empty points are placed by their index; other points use their X value.
                    double xValue = pointEx.isEmpty ? pointEx.index : point.XValue;
                    xValue = hAxis.a(xValue);
                    RectangleF barRect = RectangleF.Empty;
                    try
                    {
                        // The bar thickness comes from the point's depth around its xPosition.
                        barRect.Y = (float)(pointEx.xPosition - (pointEx.depth / ((double)2)));
                        barRect.Height = (float)pointEx.depth;
                        // When the bar grows toward larger pixel values, the two darkening values
                        // swap so they stay with the same visual end.
                        if (barStart < barEnd)
                        {
                            float darkening = bottomDarkening;
                            bottomDarkening = topDarkening;
                            topDarkening = darkening;
                            barRect.X = (float)barStart;
                            barRect.Width = ((float)barEnd) - barRect.X;
                        }
                        else
                        {
                            barRect.X = (float)barEnd;
                            barRect.Width = ((float)barStart) - barRect.X;
                        }
                    }
                    catch (Exception)
                    {
                        // A failing conversion skips just this point.
                        continue;
                    }
                    point.labelPosition = new PointF(barRect.Right, (float)pointEx.xPosition);
                    // Empty points get a label position but no bar. Points outside either axis
                    // range, or wholly above or below the plot, are skipped before drawing.
                    if (!point.Empty)
                    {
                        GraphicsPath rectPath = null;
                        if (xValue < hAxis.cwu())
                        {
                            continue;
                        }
                        if (xValue > ((AxisScale)hAxis).b())
                        {
                            continue;
                        }
                        if ((yValue < vAxis.cwu()) && (yValueStart < vAxis.cwu()))
                        {
                            continue;
                        }
                        if ((yValue > ((AxisScale)vAxis).b()) && (yValueStart > ((AxisScale)vAxis).b()))
                        {
                            continue;
                        }
                        if ((barRect.Bottom <= ((ChartElement)area).a().Y) || (barRect.Y >= ((ChartElement)area).a().Bottom()))
                        {
                            continue;
                        }
                        // The thickness is cut to the area's a() rectangle top and bottom. A bar
                        // with nothing left, or with zero length, is skipped.
                        if (barRect.Y < ((ChartElement)area).a().Y)
                        {
                            barRect.Height -= ((ChartElement)area).a().Y - barRect.Y;
                            barRect.Y = ((ChartElement)area).a().Y;
                        }
                        if (barRect.Bottom > ((ChartElement)area).a().Bottom())
                        {
                            barRect.Height -= barRect.Bottom - ((ChartElement)area).a().Bottom();
                        }
                        if (barRect.Height < 0.0)
                        {
                            barRect.Height = 0f;
                        }
                        if (barRect.Height == 0.0)
                        {
                            continue;
                        }
                        if (barRect.Width == 0.0)
                        {
                            continue;
                        }
                        // When hot regions are collected, the drawing call also returns the
                        // outline path, which then becomes the point's region.
                        DrawingOperationType drawingType = DrawingOperationType.DrawElement;
                        if (common.ProcessModeRegions)
                        {
                            drawingType |= DrawingOperationType.CalcElementPath;
                        }
                        graph.StartHotRegion(point);
                        graph.dje();
                        rectPath = graph.a(barRect, pointEx.width, pointEx.radius, area.aig, area.Area3DStyle.Light, point.Color, topDarkening, bottomDarkening, point.BackHatchStyle, point.BackImage, point.BackImageMode, point.BackImageTranspColor, point.BackImageAlign, point.BackGradientType, point.BackGradientEndColor, point.BorderColor, point.BorderWidth, point.BorderStyle, PenAlignment.Inset, barDrawingStyle, false, drawingType);
                        graph.b();
                        graph.EndHotRegion();
                        if (common.ProcessModeRegions && !labels)
                        {
                            common.HotRegionsList.AddHotRegion(rectPath, false, graph, point, series.Name, pointEx.index - 1);
                        }
                    }
                }
            }
            // The label pass uses the point's yPosition and height to bound the bar instead of
            // recomputing it from values.
            if (labels)
            {
                foreach (object obj in pointsList)
                {
                    DataPoint3D pointEx = (DataPoint3D)obj;
                    DataPoint point = pointEx.Point;
                    Series series = point.wm;
                    Axis hAxis = area.a(AxisName.X, series.XAxisType, series.XSubAxisName);
                    Axis vAxis = area.a(AxisName.Y, series.YAxisType, series.YSubAxisName);
                    // For labels the stacked top is converted with Math.Log in base vAxis.qq,
                    // unlike the bar pass, which uses vAxis.a.
                    double yValue = this.GetYValue(common, area, series, pointEx.Point, pointEx.index - 1, 0);
                    if (vAxis.Logarithmic)
                    {
                        yValue = Math.Log(yValue, vAxis.qq);
                    }
                    double yPosition = pointEx.yPosition;
                    double xValue = pointEx.isEmpty ? pointEx.index : point.XValue;
                    double yValueStart = yValue - this.GetYValue(common, area, series, pointEx.Point, pointEx.index - 1, -1);
                    double height = pointEx.height;
                    RectangleF barRect = RectangleF.Empty;
                    try
                    {
                        barRect.Y = (float)(pointEx.xPosition - (pointEx.depth / ((double)2)));
                        barRect.Height = (float)pointEx.depth;
                        if (height < yPosition)
                        {
                            barRect.X = (float)height;
                            barRect.Width = ((float)yPosition) - barRect.X;
                        }
                        else
                        {
                            barRect.X = (float)yPosition;
                            barRect.Width = ((float)height) - barRect.X;
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    // Empty points and points outside the axis ranges get no label.
                    if (!point.Empty)
                    {
                        if (vAxis.Logarithmic)
                        {
                            yValueStart = Math.Log(yValueStart, vAxis.qq);
                        }
                        if (xValue < hAxis.cwu())
                        {
                            continue;
                        }
                        if (xValue > ((AxisScale)hAxis).b())
                        {
                            continue;
                        }
                        if ((yValue < vAxis.cwu()) && (yValueStart < vAxis.cwu()))
                        {
                            continue;
                        }
                        if ((yValue > ((AxisScale)vAxis).b()) && (yValueStart > ((AxisScale)vAxis).b()))
                        {
                            continue;
                        }
                        graph.dje();
                        this.DrawLabels3D(area, vAxis, graph, common, barRect, pointEx, series, yValueStart, yPosition, pointEx.depth, pointEx.index - 1);
                        graph.b();
                    }
                }
            }
        }

        /// <summary>
        /// Places and draws one 3D bar label. It picks a rectangle for the label style, finds the
        /// centre from the measured text, projects it through the area's 3D transform, and turns
        /// the text to match the projected slope.
        /// </summary>
        private void DrawLabels3D(ChartArea area, Axis valueAxis, ChartGraphics graph, CommonElements common, RectangleF barRect, DataPoint3D pointEx, Series series, double barStartValue, double barPosition, double barDepth, int pointIndex)
        {
            DataPoint point = pointEx.Point;
            if ((series.ShowLabelAsValue || point.ShowLabelAsValue) || (point.Label.Length > 0))
            {
                RectangleF labelRect = RectangleF.Empty;
                StringFormat format = new StringFormat();
                string text;
                if (point.Label.Length == 0)
                {
                    // Mode -2 returns the point's own value, so 3D labels, like flat ones, show
                    // the segment rather than the stack total.
                    double value = this.GetYValue(common, area, series, point, pointIndex, -2);
                    if (this.RoundValueLabels && (point.LabelFormat.Length == 0))
                    {
                        value = Math.Round(value, 2);
                    }
                    text = ChartLabelFormatter.FormatLabel(series.chart, point, value, point.LabelFormat, series.YValueType, ChartElementType.DataPoint);
                }
                else
                {
                    text = point.ReplaceKeywords(point.Label);
                }
                SizeF markerSize = SizeF.Empty;
                // Space for a marker is reserved only on points whose index is a multiple of
                // MarkerStep. It uses MarkerSize, or the marker image size, in relative units.
                if ((point.MarkerStyle != MarkerStyle.None) || (point.MarkerImage.Length > 0))
                {
                    if ((pointEx.index % series.MarkerStep) == 0)
                    {
                        if (point.MarkerImage.Length == 0)
                        {
                            markerSize.Width = (float)point.MarkerSize;
                            markerSize.Height = (float)point.MarkerSize;
                        }
                        else
                        {
                            Image image = common.a().a(point.MarkerImage);
                            markerSize.Width = (float)image.Width;
                            markerSize.Height = (float)image.Height;
                        }
                        markerSize = graph.GetRelativeSize(markerSize);
                    }
                }
                // The same BarLabelStyle lookup as flat labels: the point overrides the series,
                // names compare without case, and the default is Center.
                BarValueLabelDrawingStyle style = BarValueLabelDrawingStyle.Center;
                string labelStyle = "";
                if (point.IsAttributeSet("BarLabelStyle"))
                {
                    labelStyle = point["BarLabelStyle"];
                }
                else if (series.IsAttributeSet("BarLabelStyle"))
                {
                    labelStyle = series["BarLabelStyle"];
                }
                if ((labelStyle != null) && (labelStyle.Length > 0))
                {
                    if (string.Compare(labelStyle, "Left", true, CultureInfo.InvariantCulture) == 0)
                    {
                        style = BarValueLabelDrawingStyle.Left;
                    }
                    else if (string.Compare(labelStyle, "Right", true, CultureInfo.InvariantCulture) == 0)
                    {
                        style = BarValueLabelDrawingStyle.Right;
                    }
                    else if (string.Compare(labelStyle, "Center", true, CultureInfo.InvariantCulture) == 0)
                    {
                        style = BarValueLabelDrawingStyle.Center;
                    }
                    else if (string.Compare(labelStyle, "Outside", true, CultureInfo.InvariantCulture) == 0)
                    {
                        style = BarValueLabelDrawingStyle.Outside;
                    }
                }
                // The loop body runs once; it only groups the placement steps.
                for (bool positioned = false; !positioned; positioned = true)
                {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    // Outside labels take the space from the bar end to the area edge on the side
                    // the bar points. The rectangle grows by the depth so the text can sit across
                    // the bar face.
                    if (barStartValue < barPosition)
                    {
                        labelRect.X = barRect.Right;
                        labelRect.Width = ((ChartElement)area).a().Right() - barRect.Right;
                    }
                    else
                    {
                        labelRect.X = ((ChartElement)area).a().X;
                        labelRect.Width = barRect.X - ((ChartElement)area).a().X;
                    }
                    labelRect.Y = barRect.Y - (((float)barDepth) / ((float)2));
                    labelRect.Height = barRect.Height + ((float)barDepth);
                    // Outside labels move half a marker width away from the bar, and Right labels
                    // shrink by the same amount. The shift never exceeds the space available.
                    if (style == BarValueLabelDrawingStyle.Outside)
                    {
                        if (!markerSize.IsEmpty)
                        {
                            labelRect.Width -= (float)Math.Min((double)labelRect.Width, (double)(markerSize.Width / ((float)2)));
                            if (barStartValue < barPosition)
                            {
                                labelRect.X += (float)Math.Min((double)labelRect.Width, (double)(markerSize.Width / ((float)2)));
                            }
                        }
                    }
                    else if (style == BarValueLabelDrawingStyle.Left)
                    {
                        labelRect = barRect;
                        format.Alignment = StringAlignment.Near;
                    }
                    else if (style == BarValueLabelDrawingStyle.Center)
                    {
                        labelRect = barRect;
                        format.Alignment = StringAlignment.Center;
                    }
                    else if (style == BarValueLabelDrawingStyle.Right)
                    {
                        labelRect = barRect;
                        format.Alignment = StringAlignment.Far;
                        if (!markerSize.IsEmpty)
                        {
                            labelRect.Width -= (float)Math.Min((double)labelRect.Width, (double)(markerSize.Width / ((float)2)));
                            if (barStartValue >= barPosition)
                            {
                                labelRect.X += (float)Math.Min((double)labelRect.Width, (double)(markerSize.Width / ((float)2)));
                            }
                        }
                    }
                    // For bars pointing the other way, Near and Far swap, so Left and Right stay
                    // relative to the bar's start and end.
                    if (barStartValue >= barPosition)
                    {
                        if (format.Alignment == StringAlignment.Far)
                        {
                            format.Alignment = StringAlignment.Near;
                        }
                        else if (format.Alignment == StringAlignment.Near)
                        {
                            format.Alignment = StringAlignment.Far;
                        }
                    }
                }
                // The text is measured inside the label rectangle. The centre is then half that
                // size in from the aligned edge, or the middle for Center.
                SizeF textSize = graph.a(text, point.Font, new SizeF(labelRect.Width, labelRect.Height), format);
                PointF labelPosition = PointF.Empty;
                if (format.Alignment == StringAlignment.Near)
                {
                    labelPosition.X = labelRect.X + (textSize.Width / ((float)2));
                }
                else if (format.Alignment == StringAlignment.Far)
                {
                    labelPosition.X = labelRect.Right - (textSize.Width / ((float)2));
                }
                else
                {
                    labelPosition.X = (labelRect.Left + labelRect.Right) / ((float)2);
                }
                if (format.LineAlignment == StringAlignment.Near)
                {
                    labelPosition.Y = labelRect.Top + (textSize.Height / ((float)2));
                }
                else if (format.LineAlignment == StringAlignment.Far)
                {
                    labelPosition.Y = labelRect.Bottom - (textSize.Height / ((float)2));
                }
                else
                {
                    labelPosition.Y = (labelRect.Bottom + labelRect.Top) / ((float)2);
                }
                // The format is reset to centre alignment because the position now marks the
                // label's centre.
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                int labelAngle = point.FontAngle;
                // A second point 20 units to the left, at the same depth, is projected too. The
                // line between the two gives the on-screen slope of a horizontal line on that
                // face.
                Point3D[] positionsArray = new Point3D[] { new Point3D(labelPosition.X, labelPosition.Y, pointEx.width + pointEx.radius), new Point3D(labelPosition.X - 20f, labelPosition.Y, pointEx.width + pointEx.radius) };
                area.aig.TransformPoints(positionsArray);
                labelPosition = positionsArray[0].PointF;
                // Only level labels at 0 or 180 degrees are turned. With projected points 20 apart
                // in X and 5 in Y, atan(0.25) is about 14.04 degrees, which rounds to 14.
                if ((labelAngle == 0) || (labelAngle == 180))
                {
                    positionsArray[0].PointF = graph.GetAbsolutePoint(positionsArray[0].PointF);
                    positionsArray[1].PointF = graph.GetAbsolutePoint(positionsArray[1].PointF);
                    float angle = (float)Math.Atan((double)((positionsArray[1].Y - positionsArray[0].Y) / (positionsArray[1].X - positionsArray[0].X)));
                    angle = (float)Math.Round((double)((angle * 180f) / 3.1415927f));
                    labelAngle += (int)angle;
                }
                SizeF labelSize = SizeF.Empty;
                // Smart labels get the same temporary changes as flat labels, which are undone
                // afterwards. The label angle drops to 0.
                if (series.SmartLabels.Enabled)
                {
                    labelSize = graph.GetRelativeSize(graph.MeasureString(text, point.Font, new SizeF(1000f, 1000f), new StringFormat(StringFormat.GenericTypographic)));
                    bool markerOverlapping = series.SmartLabels.MarkerOverlapping;
                    LabelAlignment movingDirection = series.SmartLabels.MovingDirection;
                    series.SmartLabels.MarkerOverlapping = true;
                    if (series.SmartLabels.MovingDirection == (LabelAlignment.Top | LabelAlignment.Bottom | LabelAlignment.Right | LabelAlignment.Left | LabelAlignment.TopLeft | LabelAlignment.TopRight | LabelAlignment.BottomLeft | LabelAlignment.BottomRight))
                    {
                        series.SmartLabels.MovingDirection = LabelAlignment.Right | LabelAlignment.Left;
                    }
                    labelPosition = area.akd.a(common, graph, area, series.SmartLabels, labelPosition, labelSize, ref format, labelPosition, new SizeF(0f, 0f), LabelAlignment.Center);
                    series.SmartLabels.MarkerOverlapping = markerOverlapping;
                    series.SmartLabels.MovingDirection = movingDirection;
                    labelAngle = 0;
                }
                if (!labelPosition.IsEmpty)
                {
                    // Measures the text when smart labels did not already measure it.
                    if (labelSize.IsEmpty)
                    {
                        using (StringFormat measureFormat = new StringFormat(StringFormat.GenericTypographic))
                        {
                            labelSize = graph.GetRelativeSize(graph.MeasureString(text, point.Font, new SizeF(1000f, 1000f), measureFormat));
                        }
                    }
                    RectangleF borderRect = RectangleF.Empty;
                    // Same box growth as flat labels: an eighth of the height is added, and the
                    // width grows by one average character.
                    SizeF boxSize = new SizeF(labelSize.Width, labelSize.Height);
                    boxSize.Height += labelSize.Height / ((float)8);
                    boxSize.Width += boxSize.Width / ((float)text.Length);
                    borderRect = new RectangleF(labelPosition.X - (boxSize.Width / ((float)2)), (labelPosition.Y - (boxSize.Height / ((float)2))) - (labelSize.Height / ((float)10)), boxSize.Width, boxSize.Height);
                    using (SolidBrush brush = new SolidBrush(point.FontColor))
                    {
                        graph.DrawPointLabelStringRel(common, text, point.Font, brush, labelPosition, format, labelAngle, borderRect, point.LabelBackColor, point.LabelBorderColor, point.LabelBorderWidth, point.LabelBorderStyle, series, point, pointIndex);
                    }
                }
                format.Dispose();
                format = null;
            }
        }

        /// <summary>
        /// Adds nothing, so these bars add no marker positions to the smart label layout.
        /// </summary>
        public void AddSmartLabelMarkerPositions(CommonElements common, ChartArea area, Series series, ArrayList list)
        {
        }

        /// <summary>
        /// Sums of the series below the asked one, as left by the index-0 mode of GetYValue, which
        /// the -1 mode reads. NaN means no earlier series of that sign was found.
        /// </summary>
        protected double PositiveStackSum = double.NaN;
        protected double NegativeStackSum = double.NaN;
        /// <summary>
        /// Stack group being drawn. The flat pass sets it per group and the 3D pass per point, and
        /// GetYValue filters by it while IsPainting is true.
        /// </summary>
        internal string CurrentStackKey = string.Empty;
    }
}
