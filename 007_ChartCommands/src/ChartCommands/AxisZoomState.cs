/*
 * Keeps the zoom and scroll state of one chart axis so that a zoomed view can be rebuilt on a
 * later request. CaptureRange and CaptureAxisState read the axis range, margin, interval settings,
 * grouping label sizes and auto-fit label results into fields. SaveZoomState writes those fields
 * through the controller's per-axis fields, and LoadZoomState reads them back and sets stateLoaded
 * so ApplyAxisState can put them back on the axis. ApplyZoomRange turns selection pixel offsets
 * from the area's state values into axis values and zooms the view. Paired Begin/End and
 * Save/Restore methods override label auto-fit, the axis range and the line color for a while,
 * then restore the recorded values.
 */
namespace ChartCommands
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Globalization;

	using Dundas.Olap.WebUIControls;
	using Dundas.Olap.WebUIControls.Ajax;
	using Label = Dundas.Charting.WebControl.Label;

	internal class AxisZoomState : IDisposable
	{
		/// <summary>
		/// Axis whose view, range, labels and grids every method here reads or changes.
		/// </summary>
		private readonly Axis axis;

		/// <summary>
		/// Data range with the view margin removed, set by CaptureRange or LoadZoomState; NaN until
		/// one of them runs.
		/// </summary>
		private double maximum = double.NaN;

		private double minimum = double.NaN;

		/// <summary>
		/// Owning zoomer; supplies the area and plot rectangles, the state values, the chart area
		/// and the controller.
		/// </summary>
		private readonly AreaZoomer areaZoom;

		/// <summary>
		/// View position recorded by CaptureAxisState and ApplyZoomRange; RestoreViewPosition
		/// writes it back to the axis.
		/// </summary>
		internal double SavedViewPosition;

		/// <summary>
		/// Axis marginView at capture time; GetCurrentIndex adds it to the view position and
		/// ApplyZoomRange subtracts it from the zoom start.
		/// </summary>
		private double margin;

		/// <summary>
		/// Full axis range including the margin; used for the full range, the page arithmetic, and
		/// as fixed Minimum/Maximum in ApplyAxisState.
		/// </summary>
		private double maximumView = double.NaN;

		private double minimumView = double.NaN;

		/// <summary>
		/// Margin, Maximum and Minimum held by the axis before SetZoomedRange(true) overrode them;
		/// rangeOverridden tells SetZoomedRange(false) whether to put them back.
		/// </summary>
		private bool savedMargin;

		private double savedMaximum = double.NaN;

		private double savedMinimum = double.NaN;

		private bool rangeOverridden;

		private bool savedLabelsAutoFit;

		/// <summary>
		/// Set by ApplyFontAutoFit once auto-fit has been frozen into a fixed font; persisted so
		/// ApplyAxisState repeats the same freeze.
		/// </summary>
		private bool labelsAutoFitApplied;

		/// <summary>
		/// Scroll bar rectangle in pixels, computed by CaptureAxisState only while zoomed and
		/// persisted as a string.
		/// </summary>
		private Rectangle scrollBarPosition = Rectangle.Empty;

		/// <summary>
		/// Intervals read from the zoomed axis; RefreshIntervals and ApplyAxisState write them
		/// back.
		/// </summary>
		private IntervalSettings labelIntervals = new IntervalSettings();

		private IntervalSettings majorGridIntervals = new IntervalSettings();

		private IntervalSettings minorGridIntervals = new IntervalSettings();

		private IntervalSettings majorTickMarkIntervals = new IntervalSettings();

		private IntervalSettings minorTickMarkIntervals = new IntervalSettings();

		/// <summary>
		/// Intervals the axis had before ApplyAxisState overwrote them; RestoreAxisState writes
		/// these back.
		/// </summary>
		private IntervalSettings savedLabelIntervals = new IntervalSettings();

		private IntervalSettings savedMajorGridIntervals = new IntervalSettings();

		private IntervalSettings savedMinorGridIntervals = new IntervalSettings();

		private IntervalSettings savedMajorTickMarkIntervals = new IntervalSettings();

		private IntervalSettings savedMinorTickMarkIntervals = new IntervalSettings();

		/// <summary>
		/// Label font size, angle and offset flag that auto-fit produced, kept so they can be
		/// reapplied with auto-fit switched off.
		/// </summary>
		private float labelFontSize = 8f;

		private int labelFontAngle;

		private bool offsetLabels;

		/// <summary>
		/// Starts as a font this instance created; when BeginLabelAutoFitOverride replaces it with
		/// the axis's own font, savedLabelFontOwned becomes false so Dispose leaves that font
		/// alone.
		/// </summary>
		private Font savedLabelFont = new Font(ChartPicture.GetDefaultFontFamily(), 8.25f);

		private bool savedLabelFontOwned = true;

		private int savedLabelFontAngle;

		private bool savedOffsetLabels;

		/// <summary>
		/// True only after LoadZoomState succeeds; ApplyZoomRange then skips recapturing the range,
		/// and ApplyAxisState reapplies only when it is set.
		/// </summary>
		private bool stateLoaded;

		/// <summary>
		/// Grouping and label sizes copied into the axis's fixed* fields by CaptureAxisState and
		/// ApplyAxisState.
		/// </summary>
		private float groupingTotalLabelsSize;

		private float[] groupingLabelsSizes;

		private float groupingTotalLabelsAdjustment;

		private float labelSize;

		private LabelsAutoFitStyle savedLabelsAutoFitStyle;

		/// <summary>
		/// True while BeginLabelAutoFitOverride has changed the axis; stops a second Begin and
		/// tells End whether there is anything to restore.
		/// </summary>
		private bool labelsAutoFitOverridden;

		private Color savedLineColor = Color.Empty;

		internal AxisZoomState(Axis axis, AreaZoomer areaZoom)
		{
			this.axis = axis;
			this.areaZoom = areaZoom;
		}

		internal Axis GetAxis()
		{
			return this.axis;
		}

		internal AxisPosition GetAxisPosition()
		{
			return this.GetAxis().AxisPosition;
		}

		/// <summary>
		/// Top and Bottom axes count as horizontal; every other position counts as vertical.
		/// </summary>
		internal AxisSection GetAxisSection()
		{
			AxisPosition ID = this.GetAxis().AxisPosition;
			if (ID != AxisPosition.Bottom && ID != AxisPosition.Top)
			{
				return AxisSection.Vertical;
			}
			return AxisSection.Horizontal;
		}

		/// <summary>
		/// Suffix appended to state value keys so the horizontal and vertical axes of one area keep
		/// separate entries.
		/// </summary>
		internal string GetParamSuffix()
		{
			if (this.GetAxisSection() != AxisSection.Horizontal)
			{
				return StringDecoder.Decode("ᒖᓟ");
			}
			return StringDecoder.Decode("ᒖᓑ");
		}

		/// <summary>
		/// Pixel distance between minimumView and maximumView at the current scale; e.g. pixels 50
		/// and 450 give 400. Returns 0 when either conversion yields NaN.
		/// </summary>
		internal int GetFullPixelLength()
		{
			double data = this.axis.ValueToPixelPosition(this.minimumView);
			double data2 = this.axis.ValueToPixelPosition(this.maximumView);
			if (double.IsNaN(data) || double.IsNaN(data2))
			{
				return 0;
			}
			return (int)Math.Abs(Math.Round(data - data2));
		}

		/// <summary>
		/// While zoomed a page is 98% of the view, so stepping by whole pages leaves a small
		/// overlap; e.g. view size 10 gives page 9.8, and each page repeats 0.2 of the previous
		/// one.
		/// </summary>
		internal double GetPageSize()
		{
			if (this.IsZoomed())
			{
				return (double)this.axis.View.GetViewSizeValue() * 0.98;
			}
			return (double)this.axis.View.GetViewSizeValue();
		}

		internal int GetCurrentIndex()
		{
			return this.GetPixelOffset(this.GetAxis().View.Position + this.margin);
		}

		/// <summary>
		/// Uses the full view size, whereas GetEndIndex uses the page size, which is 2% shorter
		/// while zoomed.
		/// </summary>
		internal int GetViewEndIndex()
		{
			return this.GetPixelOffset(this.minimum + this.GetAxis().View.GetViewSizeValue());
		}

		internal int GetEndIndex()
		{
			return this.GetPixelOffset(this.minimum + this.GetPageSize());
		}

		/// <summary>
		/// Pixel gap between the area and plot rectangles on the side where the axis is drawn: X
		/// bottom, X2 top, Y left, Y2 right. E.g. area bottom 300 and plot bottom 270 give 30; any
		/// other axis name gives 0.
		/// </summary>
		internal int GetMarginPixels()
		{
			switch (this.axis.axisType)
			{
			case AxisName.X:
			{
				RectangleF rect = this.areaZoom.GetAreaRectangle();
				return (int)Math.Round((double)(rect.Bottom - this.areaZoom.GetPlotRectangle().Bottom));
			}
			case AxisName.X2:
			{
				RectangleF rect2 = this.areaZoom.GetPlotRectangle();
				return (int)Math.Round((double)(rect2.Top - this.areaZoom.GetAreaRectangle().Top));
			}
			case AxisName.Y:
			{
				RectangleF rect3 = this.areaZoom.GetAreaRectangle();
				return (int)Math.Round((double)(this.areaZoom.GetPlotRectangle().Left - rect3.Left));
			}
			case AxisName.Y2:
			{
				RectangleF rect4 = this.areaZoom.GetPlotRectangle();
				return (int)Math.Round((double)(this.areaZoom.GetAreaRectangle().Right - rect4.Right));
			}
			default:
				return 0;
			}
		}

		internal Rectangle GetScrollBarPosition()
		{
			return this.scrollBarPosition;
		}

		/// <summary>
		/// Checks whichever cursor is bound to this axis, X first; true when that cursor allows
		/// user positioning or selection, and false when neither cursor uses this axis.
		/// </summary>
		internal bool IsCursorEnabled()
		{
			if (this.GetAreaZoom().GetChartArea().CursorX.GetAxis() == this.GetAxis())
			{
				return this.GetAreaZoom().GetChartArea().CursorX.UserEnabled || this.GetAreaZoom().GetChartArea().CursorX.UserSelection;
			}
			return this.GetAreaZoom().GetChartArea().CursorY.GetAxis() == this.GetAxis() && (this.GetAreaZoom().GetChartArea().CursorY.UserEnabled || this.GetAreaZoom().GetChartArea().CursorY.UserSelection);
		}

		internal bool IsZoomed()
		{
			return this.axis.View.IsZoomed;
		}

		internal double GetFullRange()
		{
			return this.maximumView - this.minimumView;
		}

		internal double GetMinimumValue()
		{
			return this.minimum;
		}

		internal double GetMaximumValue()
		{
			return this.maximum;
		}

		/// <summary>
		/// Full range divided by page size, rounded up; e.g. full range 100 with view size 10 gives
		/// 100 / 9.8 = 10.2, so 11 pages. An unzoomed axis has one page.
		/// </summary>
		internal int GetPageCount()
		{
			if (this.IsZoomed())
			{
				return (int)Math.Ceiling(this.GetFullRange() / this.GetPageSize());
			}
			return 1;
		}

		/// <summary>
		/// Truncated page number; e.g. position 25, minimumView 0 and page 9.8 give 2.55, so page
		/// 2.
		/// </summary>
		internal int GetCurrentPageIndex()
		{
			if (this.axis.View.IsZoomed)
			{
				return (int)((this.axis.View.Position - this.minimumView) / this.GetPageSize());
			}
			return 0;
		}

		/// <summary>
		/// Inverse of GetCurrentPageIndex with no clamping: page 2 with page size 9.8 sets the
		/// position to minimumView + 19.6. Ignored unless zoomed.
		/// </summary>
		internal void SetCurrentPage(int pageIndex)
		{
			if (this.axis.View.IsZoomed)
			{
				this.axis.View.Position = (double)(this.minimumView + this.GetPageSize() * (double)pageIndex);
			}
		}

		/// <summary>
		/// Only X and Y are primary; X2, Y2 and any other name count as secondary.
		/// </summary>
		internal AxisType GetAxisType()
		{
			if (this.axis.axisType == AxisName.X || this.axis.axisType == AxisName.Y)
			{
				return AxisType.Primary;
			}
			return AxisType.Secondary;
		}

		internal AreaZoomer GetAreaZoom()
		{
			return this.areaZoom;
		}

		internal ChartZoomController GetController()
		{
			return this.areaZoom.GetController();
		}

		/// <summary>
		/// Measures from the start of the data: the view is moved to minimum so both conversions
		/// use the same scale, and the finally block puts the position back even if a conversion
		/// throws.
		/// </summary>
		internal int GetPixelOffset(double value)
		{
			double position = this.GetAxis().View.Position;
			int result;
			try
			{
				this.GetAxis().View.Position = this.minimum;
				double pixel = this.axis.ValueToPixelPosition(this.minimum);
				double pixel2 = this.axis.ValueToPixelPosition(value);
				// The sign makes offsets grow rightward on horizontal axes and upward on vertical
				// ones, where screen y shrinks; Reverse flips it. E.g. minimum at x=100 and value
				// at x=160 give 60.
				if (this.GetAxis().AxisPosition == AxisPosition.Bottom || this.GetAxis().AxisPosition == AxisPosition.Top)
				{
					if (this.GetAxis().Reverse)
					{
						result = (int)Math.Round(pixel - pixel2);
					}
					else
					{
						result = (int)Math.Round(pixel2 - pixel);
					}
				}
				else if (this.GetAxis().Reverse)
				{
					result = (int)Math.Round(pixel2 - pixel);
				}
				else
				{
					result = (int)Math.Round(pixel - pixel2);
				}
			}
			finally
			{
				this.GetAxis().View.Position = position;
			}
			return result;
		}

		/// <summary>
		/// Inverse of GetPixelOffset using the same direction rules; e.g. vertical, not reversed,
		/// minimum at y=400, offset 60 gives pixel 340, which is then converted to a value. The
		/// view position is restored in finally.
		/// </summary>
		internal double GetValueAtPixelOffset(int offset)
		{
			double position = this.GetAxis().View.Position;
			double result;
			try
			{
				this.GetAxis().View.Position = this.minimum;
				int num = (int)Math.Round(this.axis.ValueToPixelPosition(this.minimum));
				int value = offset;
				if (this.GetAxis().AxisPosition == AxisPosition.Left || this.GetAxis().AxisPosition == AxisPosition.Right)
				{
					if (this.GetAxis().Reverse)
					{
						value = num + offset;
					}
					else
					{
						value = num - offset;
					}
				}
				else if (this.GetAxis().Reverse)
				{
					value = num - offset;
				}
				else
				{
					value = num + offset;
				}
				result = this.axis.PixelPositionToValue((double)value, false);
			}
			finally
			{
				this.GetAxis().View.Position = position;
			}
			return result;
		}

		/// <summary>
		/// Turns a client selection into a zoom. Secondary axes are skipped, and nothing happens
		/// when the scroll size already covers the whole axis range.
		/// </summary>
		internal void ApplyZoomRange()
		{
			if (this.GetAxisType() == AxisType.Secondary)
			{
				return;
			}
			// Without loaded state the range fields are still NaN, so they are captured from the
			// axis first.
			if (!this.stateLoaded)
			{
				this.CaptureRange();
			}
			if (this.axis.View.GetScrollSize() >= this.axis.Maximum - this.axis.Minimum)
			{
				return;
			}
			string key = this.GetParamSuffix();
			// Selection start and end are pixel offsets taken from state values keyed with this
			// axis's suffix; a value that does not parse becomes NaN.
			double selectionStart = ChartWebHelpers.ParseDoubleOrNaN((string)this.areaZoom.GetStateValues()[StringDecoder.Decode("ᓜᓎᓕᒖᓜᓝᓊᓛᓝᒖᓙᓡ") + key]);
			double selectionEnd = ChartWebHelpers.ParseDoubleOrNaN((string)this.areaZoom.GetStateValues()[StringDecoder.Decode("ᓜᓎᓕᒖᓎᓗᓍᒖᓙᓡ") + key]);
			if (!double.IsNaN(selectionStart) && selectionStart < 0.0)
			{
				selectionStart = 0.0;
			}
			if (!double.IsNaN(selectionEnd) && selectionEnd < 0.0)
			{
				selectionEnd = 0.0;
			}
			// Comparisons with NaN are false, so no swap happens when either value is missing; the
			// next check then returns.
			if (selectionEnd < selectionStart)
			{
				double num = selectionEnd;
				selectionEnd = selectionStart;
				selectionStart = num;
			}
			// A selection ending at pixel 0 or missing either end is ignored.
			if (double.IsNaN(selectionStart) || double.IsNaN(selectionEnd) || selectionStart < 0.0 || selectionEnd <= 0.0)
			{
				return;
			}
			double num2 = this.GetValueAtPixelOffset((int)selectionStart);
			double num3 = this.GetValueAtPixelOffset((int)selectionEnd);
			if (double.IsNaN(num2) || double.IsNaN(num3))
			{
				return;
			}
			if (num2 > num3)
			{
				double num4 = num3;
				num3 = num2;
				num2 = num4;
			}
			double size = this.GetAxis().View.Size;
			num2 = this.RoundToStep(num2);
			num3 = this.RoundToStep(num3);
			// On a polar X axis the rounding can merge a nonzero selection into one value; it is
			// widened by one unit: both 3 gives 2..3, both 1 gives 1..2.
			if (this.axis.axisType == AxisName.X && this.GetAreaZoom().GetChartArea().IsPolar((string[])this.GetAreaZoom().GetChartArea().seriesNames.ToArray(typeof(string))) && num2 == num3 && selectionStart != selectionEnd)
			{
				if (num2 > 1.0)
				{
					num2 -= 1.0;
				}
				else
				{
					num3 += 1.0;
				}
			}
			if (num3 <= num2)
			{
				return;
			}
			double interval = num2;
			// The zoom start is shifted back by the margin so it matches the margin-adjusted
			// minimum used when measuring offsets.
			if (this.margin > 0.0)
			{
				interval -= this.margin;
			}
			this.GetAxis().View.Zoom(interval, num3 - num2, DateTimeIntervalType.Number, true, true);
			// A changed view size needs a full redraw, so a refresh is flagged; otherwise only a
			// client script, formatted with the chart's client id, is run.
			if (size != this.GetAxis().View.Size)
			{
				this.SavedViewPosition = this.GetAxis().View.Position;
				this.areaZoom.GetController().IsRefreshPending = true;
				return;
			}
			this.SavedViewPosition = this.GetAxis().View.Position;
			string script = string.Format(StringDecoder.Decode("ᓠᓒᓗᓍᓘᓠᒗᓤᒙᓦᒸᓋᓓᒗᓌᓊᓗᓌᓎᓕᒼᓎᓕᓎᓌᓝᓒᓘᓗᒑᒒᒤ"), this.areaZoom.GetClientId(this.areaZoom.GetChart()));
			this.GetAreaZoom().GetController().GetCallbackManager().ExecuteClientScript(script);
		}

		/// <summary>
		/// Pixels per value unit, e.g. 400 px over a full range of 100 gives 4.
		/// </summary>
		internal double GetPixelValueRatio()
		{
			return this.GetFullPixelLength() / this.GetFullRange();
		}

		/// <summary>
		/// Restores only when the AxisSaved field exists and is true, and every other field must
		/// then hold what SaveZoomState wrote, since each is cast straight to its type. Returns
		/// false and changes nothing otherwise.
		/// </summary>
		internal bool LoadZoomState()
		{
			if (this.GetController().GetAxisField(this.axis, ZoomFields.AxisSaved) != null && (bool)this.GetController().GetAxisField(this.axis, ZoomFields.AxisSaved))
			{
				this.axis.View.Position = (double)this.GetController().GetAxisField(this.axis, ZoomFields.ViewPosition);
				this.axis.View.Size = (double)this.GetController().GetAxisField(this.axis, ZoomFields.ViewSize);
				this.axis.View.SizeType = (DateTimeIntervalType)Enum.Parse(typeof(DateTimeIntervalType), (string)this.GetController().GetAxisField(this.axis, ZoomFields.ViewSizeType));
				this.axis.View.dataState = (ArrayList)this.GetController().GetAxisField(this.axis, ZoomFields.ViewDataState);
				this.scrollBarPosition = ChartWebHelpers.ParseRectangle((string)this.GetController().GetAxisField(this.axis, ZoomFields.AxisScrollBarPosition));
				this.labelFontSize = (float)this.GetController().GetAxisField(this.axis, ZoomFields.AxisFontSize);
				this.labelFontAngle = (int)this.GetController().GetAxisField(this.axis, ZoomFields.AxisFontAngle);
				this.offsetLabels = (bool)this.GetController().GetAxisField(this.axis, ZoomFields.AxisOffsetLabelsFlag);
				this.labelsAutoFitApplied = (bool)this.GetController().GetAxisField(this.axis, ZoomFields.AxisLabelAutoFit);
				this.margin = (double)this.GetController().GetAxisField(this.axis, ZoomFields.AxisMargin);
				this.minimum = (double)this.GetController().GetAxisField(this.axis, ZoomFields.AxisMinimum);
				this.maximum = (double)this.GetController().GetAxisField(this.axis, ZoomFields.AxisMaximum);
				this.minimumView = (double)this.GetController().GetAxisField(this.axis, ZoomFields.AxisMinimumView);
				this.maximumView = (double)this.GetController().GetAxisField(this.axis, ZoomFields.AxisMaximumView);
				this.labelIntervals = IntervalSettings.Parse((string)this.GetController().GetAxisField(this.axis, ZoomFields.AxisLabelIntervals));
				this.majorGridIntervals = IntervalSettings.Parse((string)this.GetController().GetAxisField(this.axis, ZoomFields.AxisMajorGridIntervals));
				this.majorTickMarkIntervals = IntervalSettings.Parse((string)this.GetController().GetAxisField(this.axis, ZoomFields.AxisMajorTickMarkIntervals));
				this.minorGridIntervals = IntervalSettings.Parse((string)this.GetController().GetAxisField(this.axis, ZoomFields.AxisMinorGridIntervals));
				this.minorTickMarkIntervals = IntervalSettings.Parse((string)this.GetController().GetAxisField(this.axis, ZoomFields.AxisMinorTickMarkIntervals));
				this.groupingLabelsSizes = (float[])this.GetController().GetAxisField(this.axis, ZoomFields.AxisGroupingLabelsSizes);
				this.groupingTotalLabelsSize = (float)this.GetController().GetAxisField(this.axis, ZoomFields.AxisGroupingTotalLabelsSize);
				this.groupingTotalLabelsAdjustment = (float)this.GetController().GetAxisField(this.axis, ZoomFields.AxisGroupingTotalLabelsAdjustment);
				this.labelSize = (float)this.GetController().GetAxisField(this.axis, ZoomFields.AxisLabelSize);
				this.stateLoaded = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes every captured field to the controller's per-axis fields; AxisSaved is set last
		/// and is what LoadZoomState checks.
		/// </summary>
		internal void SaveZoomState()
		{
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisScrollBarPosition, ChartWebHelpers.RectangleToString(this.scrollBarPosition));
			this.GetController().SetAxisField(this.axis, ZoomFields.ViewPosition, this.axis.View.Position);
			this.GetController().SetAxisField(this.axis, ZoomFields.ViewSize, this.axis.View.Size);
			this.GetController().SetAxisField(this.axis, ZoomFields.ViewSizeType, this.axis.View.SizeType.ToString());
			// A zoomed axis with no data state yet saves one first, so the stored dataState holds
			// content.
			if (this.axis.View.IsZoomed)
			{
				if (this.axis.GetDataStateList() == null || this.axis.GetDataStateList().Count == 0)
				{
					this.axis.View.SaveDataState();
				}
			}
			this.GetController().SetAxisField(this.axis, ZoomFields.ViewDataState, this.axis.View.dataState);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisLabelAutoFit, this.labelsAutoFitApplied);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisFontAngle, this.labelFontAngle);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisFontSize, this.labelFontSize);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisOffsetLabelsFlag, this.offsetLabels);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisMargin, this.margin);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisMaximum, this.maximum);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisMinimum, this.minimum);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisMaximumView, this.maximumView);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisMinimumView, this.minimumView);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisLabelIntervals, this.labelIntervals.ToString());
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisMajorGridIntervals, this.majorGridIntervals.ToString());
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisMajorTickMarkIntervals, this.majorTickMarkIntervals.ToString());
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisMinorGridIntervals, this.minorGridIntervals.ToString());
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisMinorTickMarkIntervals, this.minorTickMarkIntervals.ToString());
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisPixelValueRatio, this.GetPixelValueRatio());
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisParamSuffix, this.GetParamSuffix());
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisGroupingLabelsSizes, this.groupingLabelsSizes);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisGroupingTotalLabelsSize, this.groupingTotalLabelsSize);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisGroupingTotalLabelsAdjustment, this.groupingTotalLabelsAdjustment);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisLabelSize, this.labelSize);
			this.GetController().SetAxisField(this.axis, ZoomFields.AxisSaved, true);
		}

		/// <summary>
		/// Reapplies loaded state only while zoomed: margin off, stored intervals and fixed label
		/// sizes, and the full view range as fixed Minimum and Maximum.
		/// </summary>
		internal void ApplyAxisState()
		{
			if (this.stateLoaded && this.IsZoomed())
			{
				this.axis.Margin = false;
				this.labelIntervals.WriteToLabel(this.axis.labelStyle);
				this.majorGridIntervals.WriteToGrid(this.axis.majorGrid);
				this.majorTickMarkIntervals.WriteToGrid(this.axis.majorTickMark);
				this.minorGridIntervals.WriteToGrid(this.axis.minorGrid);
				this.minorTickMarkIntervals.WriteToGrid(this.axis.minorTickMark);
				this.axis.fixedGroupingLabelsSizes = this.groupingLabelsSizes;
				this.axis.fixedTotalGroupingLabelsAdjustment = this.groupingTotalLabelsAdjustment;
				this.axis.fixedTotalGroupingLabelsSize = this.groupingTotalLabelsSize;
				this.axis.fixedLabelSize = this.labelSize;
				this.axis.Minimum = this.minimumView;
				this.axis.Maximum = this.maximumView;
				// Runs after the stored intervals are written, so the saved copy RestoreAxisState
				// uses holds those same intervals.
				this.CaptureSavedIntervals();
				if (this.labelsAutoFitApplied)
				{
					this.axis.LabelsAutoFit = false;
					this.axis.labelStyle.Font = new Font(this.axis.labelStyle.Font.FontFamily, this.labelFontSize, this.axis.labelStyle.Font.Style);
					// Angles outside -90..90 are not applied and the axis keeps its current angle.
					if (this.labelFontAngle >= -90 && this.labelFontAngle <= 90)
					{
						this.axis.labelStyle.FontAngle = this.labelFontAngle;
					}
					this.axis.labelStyle.OffsetLabels = this.offsetLabels;
				}
			}
			// The line is hidden on every call, whether or not state was loaded.
			this.axis.LineColor = Color.Transparent;
		}

		/// <summary>
		/// While zoomed, publishes the view position, full range and pixels per unit in invariant
		/// culture, and overwrites the selection entries that ApplyZoomRange reads with a fixed
		/// string.
		/// </summary>
		internal void SaveAxisIntervals()
		{
			if (this.IsZoomed())
			{
				double value = this.GetFullPixelLength() / (double)this.GetFullRange();
				string key = this.GetParamSuffix();
				this.areaZoom.GetStateValues()[StringDecoder.Decode("ᓙᓘᓜᓒᓝᓒᓘᓗ") + key] = this.GetAxis().View.Position.ToString(CultureInfo.InvariantCulture);
				this.areaZoom.GetStateValues()[StringDecoder.Decode("ᓙᓘᓜᓒᓝᓒᓘᓗᒖᓙᓡ") + key] = this.GetFullRange().ToString(CultureInfo.InvariantCulture);
				this.areaZoom.GetStateValues()[StringDecoder.Decode("ᓙᓘᓜᓒᓝᓒᓘᓗᒖᓌᓘᓎᓏ") + key] = value.ToString(CultureInfo.InvariantCulture);
				this.areaZoom.GetStateValues()[StringDecoder.Decode("ᓜᓎᓕᒖᓜᓝᓊᓛᓝᒖᓙᓡ") + key] = StringDecoder.Decode("ᒖᒚ");
				this.areaZoom.GetStateValues()[StringDecoder.Decode("ᓜᓎᓕᒖᓎᓗᓍᒖᓙᓡ") + key] = StringDecoder.Decode("ᒖᒚ");
			}
		}

		/// <summary>
		/// X axes are rounded to whole units only on polar charts, otherwise left unchanged. Other
		/// axes use a step of one hundredth of the view size, or of the full range when unzoomed.
		/// </summary>
		internal double RoundToStep(double value)
		{
			if (this.axis.axisType == AxisName.X || this.axis.axisType == AxisName.X2)
			{
				this.GetAreaZoom().GetChartArea();
				if (this.GetAreaZoom().GetChartArea().IsPolar((string[])this.GetAreaZoom().GetChartArea().seriesNames.ToArray(typeof(string))))
				{
					return Math.Round(value);
				}
				return value;
			}
			else
			{
				double num = (double)(this.axis.View.IsZoomed ? this.axis.View.GetViewSizeValue() : (this.axis.Maximum - this.axis.Minimum)) / 100.0;
				double num2;
				// For values between -1 and 1, the step sets the decimals: step 0.05 gives -log10
				// = 1.3, so one digit, and 0.456 becomes 0.5. Digits are clamped to 0..15; a zero
				// step gives infinity, clamped to 15.
				if (value < 1.0 && value > -1.0)
				{
					num2 = -Math.Log10(num);
					int digits = (double.IsNaN(num2) || num2 < 0.0) ? 0 : (int)Math.Min(15.0, num2);
					return Math.Round(value, digits);
				}
				// Larger values snap to the step rounded to an integer; view size 250 gives step
				// 2.5, which rounds to 2 (to even), so 37 becomes 36. A step below 0.5 rounds to 0
				// and the value is returned unchanged.
				double num3 = Math.Round(num);
				if (num3 > 0.0)
				{
					return Math.Round(value / num3) * num3;
				}
				return value;
			}
		}

		/// <summary>
		/// Returns the cursor bound to this axis, checking X first, or null when neither cursor
		/// uses it.
		/// </summary>
		internal Cursor GetCursor()
		{
			if (this.axis.chartArea.CursorX.GetAxis() == this.axis)
			{
				return this.axis.chartArea.CursorX;
			}
			if (this.axis.chartArea.CursorY.GetAxis() == this.axis)
			{
				return this.axis.chartArea.CursorY;
			}
			return null;
		}

		/// <summary>
		/// Enabling records Margin, Maximum and Minimum every time, but only overrides them when
		/// zoomed, using the view bounds stored in the controller. Disabling restores them only if
		/// an override happened.
		/// </summary>
		internal void SetZoomedRange(bool enable)
		{
			if (enable)
			{
				this.savedMargin = this.axis.Margin;
				this.savedMaximum = this.axis.Maximum;
				this.savedMinimum = this.axis.Minimum;
				if (this.axis.View.IsZoomed)
				{
					this.axis.Margin = false;
					this.axis.Maximum = (double)this.GetController().GetAxisField(this.axis, ZoomFields.AxisMaximumView);
					this.axis.Minimum = (double)this.GetController().GetAxisField(this.axis, ZoomFields.AxisMinimumView);
					this.rangeOverridden = true;
					return;
				}
			}
			else if (this.rangeOverridden)
			{
				this.axis.Margin = this.savedMargin;
				this.axis.Maximum = this.savedMaximum;
				this.axis.Minimum = this.savedMinimum;
				this.rangeOverridden = false;
			}
		}

		/// <summary>
		/// Does nothing while an override is active. Records the axis's auto-fit flag, style, font,
		/// offset and angle for EndLabelAutoFitOverride.
		/// </summary>
		internal void BeginLabelAutoFitOverride()
		{
			if (this.labelsAutoFitOverridden)
			{
				return;
			}
			this.savedLabelsAutoFit = this.axis.LabelsAutoFit;
			this.savedLabelsAutoFitStyle = this.axis.LabelsAutoFitStyle;
			// The default font this instance created is disposed before it is replaced by the
			// axis's font, which this instance does not own.
			if (this.savedLabelFontOwned)
			{
				this.savedLabelFont.Dispose();
				this.savedLabelFontOwned = false;
			}
			this.savedLabelFont = this.axis.LabelStyle.Font;
			this.savedOffsetLabels = this.axis.LabelStyle.OffsetLabels;
			this.savedLabelFontAngle = this.axis.LabelStyle.FontAngle;
			// Only while zoomed with auto-fit on, the style is cut down to whichever of
			// DecreaseFont, LabelsAngleStep90 and OffsetLabels were set; every other flag is
			// cleared.
			if (this.axis.LabelsAutoFit && this.IsZoomed())
			{
				LabelsAutoFitStyle labelsAutoFitStyle = LabelsAutoFitStyle.None;
				if ((this.savedLabelsAutoFitStyle & LabelsAutoFitStyle.DecreaseFont) == LabelsAutoFitStyle.DecreaseFont)
				{
					labelsAutoFitStyle |= LabelsAutoFitStyle.DecreaseFont;
				}
				if ((this.savedLabelsAutoFitStyle & LabelsAutoFitStyle.LabelsAngleStep90) == LabelsAutoFitStyle.LabelsAngleStep90)
				{
					labelsAutoFitStyle |= LabelsAutoFitStyle.LabelsAngleStep90;
				}
				if ((this.savedLabelsAutoFitStyle & LabelsAutoFitStyle.OffsetLabels) == LabelsAutoFitStyle.OffsetLabels)
				{
					labelsAutoFitStyle |= LabelsAutoFitStyle.OffsetLabels;
				}
				this.axis.LabelsAutoFitStyle = labelsAutoFitStyle;
				this.labelsAutoFitOverridden = true;
			}
			// Auto-fit is suppressed on the view in every case, not only when the style was
			// changed.
			this.GetAxis().View.suppressLabelsAutoFit = true;
		}

		/// <summary>
		/// Restores label settings only when Begin actually changed them; the view's suppression
		/// flag is always cleared.
		/// </summary>
		internal void EndLabelAutoFitOverride()
		{
			if (this.labelsAutoFitOverridden)
			{
				this.axis.LabelStyle.Font = this.savedLabelFont;
				this.axis.LabelStyle.OffsetLabels = this.savedOffsetLabels;
				this.axis.LabelStyle.FontAngle = this.savedLabelFontAngle;
				this.axis.LabelsAutoFitStyle = this.savedLabelsAutoFitStyle;
				this.axis.LabelsAutoFit = this.savedLabelsAutoFit;
				this.labelsAutoFitOverridden = false;
			}
			this.GetAxis().View.suppressLabelsAutoFit = false;
		}

		internal void SaveLineColor()
		{
			this.savedLineColor = this.axis.LineColor;
		}

		internal void RestoreLineColor()
		{
			this.axis.LineColor = this.savedLineColor;
		}

		/// <summary>
		/// E.g. Minimum 0, Maximum 100 and marginView 2 give margin 2, minimum 2, maximum 98, and
		/// view bounds 0 and 100.
		/// </summary>
		internal void CaptureRange()
		{
			this.margin = this.axis.marginView;
			this.maximum = this.axis.Maximum - this.axis.marginView;
			this.minimum = this.axis.Minimum + this.axis.marginView;
			this.maximumView = this.axis.Maximum;
			this.minimumView = this.axis.Minimum;
		}

		/// <summary>
		/// Records range, intervals and grouping label sizes, pins those sizes on the axis and
		/// hides the axis line.
		/// </summary>
		internal void CaptureAxisState()
		{
			this.CaptureRange();
			this.labelIntervals.ReadFromLabel(this.axis.LabelStyle);
			this.majorGridIntervals.ReadFromGrid(this.axis.MajorGrid);
			this.minorGridIntervals.ReadFromGrid(this.axis.MinorGrid);
			this.majorTickMarkIntervals.ReadFromGrid(this.axis.MajorTickMark);
			this.minorTickMarkIntervals.ReadFromGrid(this.axis.MinorTickMark);
			this.groupingLabelsSizes = this.axis.groupingLabelsSizes;
			this.groupingTotalLabelsSize = this.axis.totalGroupingLabelsSize;
			this.groupingTotalLabelsAdjustment = this.axis.totalGroupingLabelsAdjustment;
			this.labelSize = this.axis.labelSize;
			this.axis.fixedGroupingLabelsSizes = this.groupingLabelsSizes;
			this.axis.fixedTotalGroupingLabelsAdjustment = this.groupingTotalLabelsAdjustment;
			this.axis.fixedTotalGroupingLabelsSize = this.groupingTotalLabelsSize;
			this.axis.fixedLabelSize = this.labelSize;
			this.axis.LineColor = Color.Transparent;
			if (this.IsZoomed())
			{
				// The axis's scroll bar rectangle is scaled by percent against the area's pixel
				// rectangle to get pixels; it is only recomputed while zoomed.
				this.scrollBarPosition = Rectangle.Round(ChartWebHelpers.ScaleRectangleByPercent(this.areaZoom.GetPixelRectangle(), this.axis.ScrollBar.GetScrollBarRectangle()));
			}
			this.SavedViewPosition = this.axis.View.Position;
			// Records what auto-fit produced: any positive offset counts as offset labels, and the
			// font size comes from the auto-fit font when there is one, otherwise from the label
			// font.
			this.offsetLabels = (this.axis.autoLabelsOffset > 0);
			this.labelFontAngle = this.axis.autoLabelsAngle;
			if (this.axis.autoLabelsFont != null)
			{
				this.labelFontSize = this.axis.autoLabelsFont.Size;
				return;
			}
			this.labelFontSize = this.axis.LabelStyle.Font.Size;
		}

		/// <summary>
		/// Freezes the recorded auto-fit results while zoomed: auto-fit is switched off and a new
		/// font of the captured size keeps the family and style. Angles outside -90..90 are
		/// skipped.
		/// </summary>
		internal void ApplyFontAutoFit()
		{
			if (this.IsZoomed() && this.axis.LabelsAutoFit)
			{
				this.labelsAutoFitApplied = true;
				this.axis.LabelsAutoFit = false;
				this.axis.labelStyle.Font = new Font(this.axis.labelStyle.Font.FontFamily, this.labelFontSize, this.axis.labelStyle.Font.Style);
				if (this.labelFontAngle >= -90 && this.labelFontAngle <= 90)
				{
					this.axis.labelStyle.FontAngle = this.labelFontAngle;
				}
				this.axis.labelStyle.OffsetLabels = this.offsetLabels;
			}
		}

		/// <summary>
		/// Writes the captured intervals back only while zoomed; an unzoomed axis keeps its own
		/// intervals.
		/// </summary>
		internal void RefreshIntervals()
		{
			if (this.IsZoomed())
			{
				this.labelIntervals.WriteToLabel(this.axis.LabelStyle);
				this.majorGridIntervals.WriteToGrid(this.axis.MajorGrid);
				this.minorGridIntervals.WriteToGrid(this.axis.MinorGrid);
				this.majorTickMarkIntervals.WriteToGrid(this.axis.MajorTickMark);
				this.minorTickMarkIntervals.WriteToGrid(this.axis.MinorTickMark);
			}
		}

		internal void CaptureSavedIntervals()
		{
			this.savedLabelIntervals.ReadFromLabel(this.axis.LabelStyle);
			this.savedMajorGridIntervals.ReadFromGrid(this.axis.MajorGrid);
			this.savedMinorGridIntervals.ReadFromGrid(this.axis.MinorGrid);
			this.savedMajorTickMarkIntervals.ReadFromGrid(this.axis.MajorTickMark);
			this.savedMinorTickMarkIntervals.ReadFromGrid(this.axis.MinorTickMark);
		}

		internal void ResetAxisState()
		{
			this.RestoreAxisState(false);
		}

		internal void RestoreAxisState(bool keepMargin)
		{
			this.savedLabelIntervals.WriteToLabel(this.axis.LabelStyle);
			this.savedMajorGridIntervals.WriteToGrid(this.axis.MajorGrid);
			this.savedMinorGridIntervals.WriteToGrid(this.axis.MinorGrid);
			this.savedMajorTickMarkIntervals.WriteToGrid(this.axis.MajorTickMark);
			this.savedMinorTickMarkIntervals.WriteToGrid(this.axis.MinorTickMark);
		}

		internal void RestoreViewPosition()
		{
			this.axis.View.Position = this.SavedViewPosition;
		}

		/// <summary>
		/// For X or X2, takes the first series on the matching primary or secondary X axis and
		/// sub-axis, and returns it only when its X values are indexed. Every other case returns
		/// null.
		/// </summary>
		internal Series GetXValueSeries()
		{
			Series result = null;
			if (this.axis.axisType == AxisName.X || this.axis.axisType == AxisName.X2)
			{
				ArrayList arrayList = this.axis.chartArea.GetXAxesSeries((this.axis.axisType == AxisName.X) ? AxisType.Primary : AxisType.Secondary, this.axis.SubAxisName);
				if (arrayList.Count > 0)
				{
					result = this.axis.GetCommon().GetChart().GetSeries()[arrayList[0]];
					if (result != null && !result.XValueIndexed)
					{
						result = null;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Disposes only the font this instance created; a font taken from the axis is left to its
		/// owner.
		/// </summary>
		public void Dispose()
		{
			if (this.savedLabelFont != null && this.savedLabelFontOwned)
			{
				this.savedLabelFont.Dispose();
				this.savedLabelFont = null;
			}
		}
	}
}
