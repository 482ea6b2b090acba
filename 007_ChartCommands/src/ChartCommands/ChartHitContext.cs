/*
 * Turns either a chart hit-test result or a bare chart object into one record of related chart
 * elements. For a data point that record holds its series, its point index and its chart area; for
 * an axis label it holds the label and the axis that label reports. FromHitObject is the entry
 * point. It stores the raw hit object and resolves its element through the private FromElement. If
 * that yields no element type, it retries with a related object taken from the hit result's
 * details. The other methods read the filled fields back: they pick the single object for the
 * element type, test for requested element kinds, map to the charting library's element type, or
 * compare two contexts field by field.
 */
namespace ChartCommands
{
    using System;
    using Dundas.Olap.WebUIControls;
    using Label = Dundas.Charting.WebControl.Label;

    /// <summary>
    /// Describes the chart elements found at a hit point or for a chart object.
    /// </summary>
    internal class ChartHitContext
    {
        #region Fields

        /// <summary>
        /// Filled for a chart area hit, and also as the owning area of a hit axis, series, data
        /// point or legend item series, so it can be set while HitElementType names something else.
        /// </summary>
        internal ChartArea HitChartArea;
        internal Legend HitLegend;
        internal LegendItem HitLegendItem;
        internal Axis HitAxis;
        /// <summary>
        /// Holds the CustomLabel or Label that was hit; HitLabelAxis carries the axis that label
        /// reports through GetAxis.
        /// </summary>
        internal object HitLabelObject;
        internal Axis HitLabelAxis;
        internal Series HitSeries;
        internal DataPoint HitDataPoint;
        internal Title HitTitle;
        internal Annotation HitAnnotation;
        /// <summary>
        /// Stays at its default when no branch of FromElement matches, which FromHitObject treats
        /// as unresolved before retrying from the hit test details.
        /// </summary>
        internal ContextElementType HitElementType;
        /// <summary>
        /// -1 means no data point was resolved; otherwise it comes from the hit result or from the
        /// point's position in its series.
        /// </summary>
        internal int HitPointIndex = -1;
        /// <summary>
        /// Holds whatever object was passed to FromHitObject, which need not be a HitTestResult; a
        /// new context starts with an empty HitTestResult rather than null.
        /// </summary>
        internal object HitResult = new HitTestResult();

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Chart hit context constructor.
        /// </summary>
        internal ChartHitContext()
        {
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Creates a copy of this context.
        /// </summary>
        internal ChartHitContext Clone()
        {
            // Copies every field by reference, so the clone shares the same chart objects and the
            // same HitResult instance as the original.
            ChartHitContext context = new ChartHitContext();
            context.HitAnnotation = this.HitAnnotation;
            context.HitAxis = this.HitAxis;
            context.HitLabelObject = this.HitLabelObject;
            context.HitLabelAxis = this.HitLabelAxis;
            context.HitChartArea = this.HitChartArea;
            context.HitDataPoint = this.HitDataPoint;
            context.HitElementType = this.HitElementType;
            context.HitResult = this.HitResult;
            context.HitLegend = this.HitLegend;
            context.HitLegendItem = this.HitLegendItem;
            context.HitPointIndex = this.HitPointIndex;
            context.HitSeries = this.HitSeries;
            context.HitTitle = this.HitTitle;
            return context;
        }

        /// <summary>
        /// Checks if the other context refers to the same chart elements.
        /// </summary>
        internal bool IsSameAs(ChartHitContext other)
        {
            // Chart elements are compared by reference, not by content, and once one field differs
            // the remaining checks short-circuit to false.
            bool result = true;
            result = result && other.HitAnnotation == this.HitAnnotation;
            result = result && other.HitAxis == this.HitAxis;
            result = result && other.HitLabelObject == this.HitLabelObject;
            result = result && other.HitLabelAxis == this.HitLabelAxis;
            result = result && other.HitChartArea == this.HitChartArea;
            result = result && other.HitDataPoint == this.HitDataPoint;
            result = result && other.HitElementType == this.HitElementType;
            result = result && other.HitLegend == this.HitLegend;
            result = result && other.HitLegendItem == this.HitLegendItem;
            result = result && other.HitPointIndex == this.HitPointIndex;
            result = result && other.HitSeries == this.HitSeries;
            result = result && other.HitTitle == this.HitTitle;
            // Hit test details are compared only when this context holds a HitTestResult, and then
            // a non-HitTestResult in the other context makes the two differ; when this context
            // holds some other object, HitResult is not compared at all.
            if (result && this.HitResult is HitTestResult)
            {
                HitTestResult thisResult = this.HitResult as HitTestResult;
                HitTestResult otherResult = other.HitResult as HitTestResult;
                if (thisResult != null && otherResult != null)
                {
                    result = result && thisResult.Axis == otherResult.Axis;
                    result = result && thisResult.ChartArea == otherResult.ChartArea;
                    result = result && thisResult.ChartElementType == otherResult.ChartElementType;
                    result = result && thisResult.PointIndex == otherResult.PointIndex;
                    result = result && thisResult.Series == otherResult.Series;
                    result = result && thisResult.Object == otherResult.Object;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a context for the chart object.
        /// </summary>
        private static ChartHitContext FromElement(object element, Chart chart, HitTestResult hitResult)
        {
            // Starts from an empty context, so a null or unrecognized element returns a context
            // with every reference null and the element type left at its default.
            ChartHitContext context = new ChartHitContext();
            if (element != null)
            {
                if (element is ChartArea)
                {
                    context.HitChartArea = (ChartArea)element;
                    context.HitElementType = ContextElementType.ChartArea;
                }
                else if (element is CustomLabel || element is Label)
                {
                    // Both label kinds store the element itself as HitLabelObject and take
                    // HitLabelAxis from the label's GetAxis, so the context carries both the label
                    // and the axis it reports.
                    if (element is CustomLabel)
                    {
                        context.HitLabelAxis = ((CustomLabel)element).GetAxis();
                    }
                    if (element is Label)
                    {
                        context.HitLabelAxis = ((Label)element).GetAxis();
                    }
                    context.HitLabelObject = element;
                    context.HitElementType = ContextElementType.AxisLabel;
                }
                else if (element is Axis)
                {
                    context.HitAxis = (Axis)element;
                    context.HitElementType = ContextElementType.Axis;
                    // Searches every chart area's axes for this same axis instance to record the
                    // area that contains it.
                    foreach (ChartArea area in chart.ChartAreas)
                    {
                        foreach (Axis axis in area.Axes)
                        {
                            if (axis == context.HitAxis)
                            {
                                context.HitChartArea = area;
                                break;
                            }
                        }
                    }
                }
                else if (element is Series)
                {
                    context.HitSeries = (Series)element;
                    context.HitElementType = ContextElementType.Series;
                    // If looking up the area by the series' area name throws, HitChartArea is left
                    // null and the series context is still returned.
                    try
                    {
                        context.HitChartArea = chart.ChartAreas[context.HitSeries.ChartArea];
                    }
                    catch
                    {
                    }
                }
                else if (element is DataPoint)
                {
                    context.HitDataPoint = (DataPoint)element;
                    // A hit result already knows the series and point index; for a bare point each
                    // series is searched with IndexOf until one contains it, e.g. a point at
                    // position 3 of the second series gives that series and HitPointIndex 3.
                    if (hitResult != null)
                    {
                        context.HitSeries = hitResult.Series;
                        context.HitPointIndex = hitResult.PointIndex;
                    }
                    else
                    {
                        foreach (Series series in chart.Series)
                        {
                            context.HitPointIndex = series.Points.IndexOf(element);
                            if (context.HitPointIndex >= 0)
                            {
                                context.HitSeries = series;
                                break;
                            }
                        }
                    }
                    // A data point gets the Series element type only when its series is known;
                    // otherwise the type stays unset and FromHitObject may fall back to the hit
                    // result's series.
                    if (context.HitSeries != null)
                    {
                        context.HitChartArea = chart.ChartAreas[context.HitSeries.ChartArea];
                        context.HitElementType = ContextElementType.Series;
                    }
                }
                else if (element is Legend || element is LegendItem)
                {
                    // A legend item context also records its legend and, when the item names a
                    // series, that series and its chart area; a plain legend leaves both null.
                    if (element is LegendItem)
                    {
                        context.HitLegendItem = (LegendItem)element;
                        context.HitLegend = context.HitLegendItem.Legend;
                        context.HitElementType = ContextElementType.Legend;
                        string seriesName = ((LegendItem)element).SeriesName;
                        // Only a non-empty series name is looked up; a lookup that throws is
                        // swallowed and leaves HitSeries null, so no chart area is set either.
                        if (seriesName != string.Empty)
                        {
                            try
                            {
                                context.HitSeries = chart.Series[seriesName];
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        context.HitLegend = (Legend)element;
                        context.HitElementType = ContextElementType.Legend;
                    }
                    if (context.HitSeries != null)
                    {
                        context.HitChartArea = chart.ChartAreas[context.HitSeries.ChartArea];
                    }
                }
                else if (element is Title)
                {
                    context.HitTitle = (Title)element;
                    context.HitElementType = ContextElementType.Title;
                }
                else if (element is Annotation)
                {
                    context.HitAnnotation = (Annotation)element;
                    context.HitElementType = ContextElementType.Annotation;
                }
            }
            return context;
        }

        /// <summary>
        /// Creates a context for a hit test result or a chart object.
        /// </summary>
        internal static ChartHitContext FromHitObject(object hitObject, Chart chart)
        {
            // HitResult is assigned here for the early return and again at the end, because
            // FromElement builds a fresh context that does not carry it.
            ChartHitContext context = new ChartHitContext();
            context.HitResult = hitObject;
            if (hitObject != null)
            {
                HitTestResult hitResult = hitObject as HitTestResult;
                if (hitResult != null)
                {
                    // A hit on nothing returns an empty context holding just the raw result,
                    // unless the hit object is a Series, which is still resolved.
                    if (hitResult.ChartElementType == ChartElementType.Nothing && !(hitResult.Object is Series))
                    {
                        return context;
                    }
                    context = FromElement(hitResult.Object, chart, hitResult);
                }
                else
                {
                    // An object that is not a HitTestResult is treated as the chart element
                    // itself, with no hit details to fall back on.
                    context = FromElement(hitObject, chart, null);
                }

                // Resolve the element from the hit test result details
                if (hitResult != null && context.HitElementType == ContextElementType.None)
                {
                    // Each fallback maps a sub-element to the object that owns it: grid and strip
                    // lines give the axis's chart area, axis titles and tick marks give the axis,
                    // and data points and their labels give the series. Any other element type
                    // leaves the context unresolved.
                    switch (hitResult.ChartElementType)
                    {
                        case ChartElementType.StripLines:
                        case ChartElementType.GridLines:
                            context = FromElement(hitResult.Axis.chartArea, chart, hitResult);
                            break;
                        case ChartElementType.AxisTitle:
                        case ChartElementType.TickMarks:
                            context = FromElement(hitResult.Axis, chart, hitResult);
                            break;
                        case ChartElementType.AxisLabelImage:
                        case ChartElementType.AxisLabels:
                            context = FromElement(hitResult.Object, chart, hitResult);
                            break;
                        case ChartElementType.DataPointLabel:
                        case ChartElementType.DataPoint:
                            context = FromElement(hitResult.Series, chart, hitResult);
                            break;
                    }
                }
            }
            context.HitResult = hitObject;
            return context;
        }

        /// <summary>
        /// Gets the chart object of the context element type.
        /// </summary>
        internal object GetContextObject()
        {
            // Returns null for None or any unlisted type; a legend context returns the legend even
            // when a legend item was hit.
            object result = null;
            switch (this.HitElementType)
            {
                case ContextElementType.ChartArea:
                    result = this.HitChartArea;
                    break;
                case ContextElementType.Series:
                    result = this.HitSeries;
                    break;
                case ContextElementType.Axis:
                    result = this.HitAxis;
                    break;
                case ContextElementType.Title:
                    result = this.HitTitle;
                    break;
                case ContextElementType.AxisLabel:
                    result = this.HitLabelObject;
                    break;
                case ContextElementType.Annotation:
                    result = this.HitAnnotation;
                    break;
                case ContextElementType.Legend:
                    result = this.HitLegend;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Gets the hit axis or the axis of the hit label.
        /// </summary>
        internal Axis GetAxis2()
        {
            // Prefers the directly hit axis, so a context holding both an axis and a label axis
            // returns the former; null when neither is set.
            if (this.HitAxis != null)
            {
                return this.HitAxis;
            }
            if (this.HitLabelAxis != null)
            {
                return this.HitLabelAxis;
            }
            return null;
        }

        /// <summary>
        /// Gets the chart element object; for axis labels this is the axis.
        /// </summary>
        internal object GetElementObject()
        {
            // For label hits the axis is returned instead of the label object that
            // GetContextObject would give.
            if (this.HitElementType == ContextElementType.AxisLabel)
            {
                return this.HitLabelAxis;
            }
            return this.GetContextObject();
        }

        /// <summary>
        /// Checks if the context holds any of the requested element types.
        /// </summary>
        internal bool HasElementType(ContextElementType elementType)
        {
            // Checks the filled fields, not HitElementType, so a data point context also answers
            // true for ChartArea when its area was resolved.
            bool result = false;
            if (elementType == ContextElementType.None)
            {
                return false;
            }
            // The request is a bit mask: containing all bits of Any returns true without looking
            // at the fields, and otherwise each requested flag adds its own null check, e.g.
            // ChartArea | Title on a context with only HitTitle set gives true.
            if ((elementType & ContextElementType.Any) == ContextElementType.Any)
            {
                return true;
            }
            if ((elementType & ContextElementType.ChartArea) == ContextElementType.ChartArea)
            {
                result = result || this.HitChartArea != null;
            }
            if ((elementType & ContextElementType.Axis) == ContextElementType.Axis)
            {
                result = result || this.HitAxis != null;
            }
            if ((elementType & ContextElementType.AxisLabel) == ContextElementType.AxisLabel)
            {
                result = result || this.HitLabelObject != null;
            }
            if ((elementType & ContextElementType.Legend) == ContextElementType.Legend)
            {
                result = result || this.HitLegend != null;
            }
            if ((elementType & ContextElementType.Series) == ContextElementType.Series)
            {
                result = result || this.HitSeries != null;
            }
            if ((elementType & ContextElementType.Annotation) == ContextElementType.Annotation)
            {
                result = result || this.HitAnnotation != null;
            }
            if ((elementType & ContextElementType.Title) == ContextElementType.Title)
            {
                result = result || this.HitTitle != null;
            }
            return result;
        }

        /// <summary>
        /// Gets the chart element type matching the context element type.
        /// </summary>
        internal ChartElementType GetChartElementType()
        {
            // Maps the context type back to the charting library's element kinds: a series becomes
            // DataPoint, an axis label becomes Axis, a chart area becomes PlottingArea and a
            // legend becomes LegendArea, while None gives Nothing.
            ChartElementType result = ChartElementType.Nothing;
            switch (this.HitElementType)
            {
                case ContextElementType.ChartArea:
                    result = ChartElementType.PlottingArea;
                    break;
                case ContextElementType.Series:
                    result = ChartElementType.DataPoint;
                    break;
                case ContextElementType.Axis:
                    result = ChartElementType.Axis;
                    break;
                case ContextElementType.Title:
                    result = ChartElementType.Title;
                    break;
                case ContextElementType.AxisLabel:
                    result = ChartElementType.Axis;
                    break;
                case ContextElementType.Annotation:
                    result = ChartElementType.Annotation;
                    break;
                case ContextElementType.Legend:
                    result = ChartElementType.LegendArea;
                    break;
            }
            return result;
        }

        #endregion // Methods
    }
}
