/*
 * Turns each point's Y value into its percentage of the category total, taken across all visible
 * series of this chart type in the same chart area, so the stacked bars fill a 0–100 range. Paint
 * clears the cached totals. The first GetYValue call of that paint then sums the values per point
 * index, over the series that have a point at that index.
 * GetYValue also records per point whether the total was zero, and AllPointsZero reads that
 * record.
 */
using System;
using System.Globalization;

namespace ChartCommands
{
	internal class PercentStackedSeries : ChartTypeBase2
	{
		/// <summary>
		/// Per point index, the sum of the absolute first Y values of all stacked series; null
		/// means it must be rebuilt on the next GetYValue call.
		/// </summary>
		private double[] pointTotals;
		private bool[] zeroTotalFlags;

		public PercentStackedSeries()
		{
			uu = true;
		}

		public override string Name
		{
			get
			{
                return StringDecoder.Decode("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ");
			}
		}

		public override bool HundredPercent
		{
			get
			{
				return true;
			}
		}

		public override void Paint(Dundas.Olap.WebUIControls.ChartGraphics graph, Dundas.Olap.WebUIControls.CommonElements common, Dundas.Olap.WebUIControls.ChartArea area, Dundas.Olap.WebUIControls.Series seriesToDraw)
		{
			// Dropping the cache makes the next GetYValue recompute the totals from the data as it
			// stands for this paint.
			this.pointTotals = null;
			base.Paint(graph, common, area, seriesToDraw);
		}

		public override double GetYValue(Dundas.Olap.WebUIControls.CommonElements common, Dundas.Olap.WebUIControls.ChartArea area, Dundas.Olap.WebUIControls.Series series, Dundas.Olap.WebUIControls.DataPoint point, int pointIndex, int yValueIndex)
		{
			if (this.pointTotals == null)
			{
				int visibleCount = 0;
				foreach (Dundas.Olap.WebUIControls.Series candidate in common.DataManipulator.Series)
				{
					if (string.Compare(candidate.ChartType, this.Name, true, CultureInfo.CurrentCulture) == 0 && candidate.ChartArea == area.Name && candidate.IsVisible())
					{
						visibleCount++;
					}
				}
				{
                    Dundas.Olap.WebUIControls.Series[] stackedSeries = new Dundas.Olap.WebUIControls.Series[visibleCount];
					int seriesIndex = 0;
					foreach (Dundas.Olap.WebUIControls.Series stackedCandidate in common.DataManipulator.Series)
					{
						if (string.Compare(stackedCandidate.ChartType, this.Name, true, CultureInfo.CurrentCulture) == 0 && stackedCandidate.ChartArea == area.Name && stackedCandidate.IsVisible())
						{
							stackedSeries[seriesIndex++] = stackedCandidate;
						}
					}
					((Dundas.Olap.WebUIControls.FormulaData)common.DataManipulator).UpdateSeriesArea(stackedSeries);
					int totalCount = series.Points.Count;
					foreach (Dundas.Olap.WebUIControls.Series sized in stackedSeries)
					{
						totalCount = Math.Max(totalCount, sized.Points.Count);
					}
					this.pointTotals = new double[totalCount];
                    zeroTotalFlags = new bool[totalCount];
					for (int pointIdx = 0; pointIdx < totalCount; pointIdx++)
					{
						this.pointTotals[pointIdx] = 0.0;
						foreach (Dundas.Olap.WebUIControls.Series stacked in stackedSeries)
						{
							// Absolute values are summed, so values 30 and -10 give a total of 40
							// and shares of 75 and -25.
							if (pointIdx < stacked.Points.Count)
							{
								this.pointTotals[pointIdx] = this.pointTotals[pointIdx] + Math.Abs(stacked.Points[pointIdx].YValues[0]);
							}
						}
					}
				}
			}
			// The float cast also treats totals too small to survive as a float as zero.
			if (pointIndex < this.pointTotals.Length && 0.0f == (float)this.pointTotals[pointIndex])
			{
                zeroTotalFlags[pointIndex] = true;
				return 0.0;
			}
            zeroTotalFlags[pointIndex] = false;
			if (!area.Area3DStyle.Enable3D)
			{
				if (this.pointTotals[pointIndex] == 0.0)
				{
					int seriesCount = 0;
					foreach (Dundas.Olap.WebUIControls.Series countedSeries in common.DataManipulator.Series)
					{
						if (string.Compare(countedSeries.ChartType, this.Name, true, CultureInfo.CurrentCulture) == 0 && countedSeries.ChartArea == area.Name && countedSeries.IsVisible())
						{
							seriesCount++;
						}
					}
					return 100.0 / (double)seriesCount;
				}
				return point.YValues[0] / this.pointTotals[pointIndex] * 100.0;
			}
			double yValue = double.NaN;
			// With index -1, the height of the bar segment is returned: the stacked top from the
			// recursive call, minus where the segment starts. That start is the prior stacked
			// value left in ut or b, else the axis crossing; for example, tops of 75 and then 100
			// give a second segment of 25.
			if (yValueIndex == -1)
			{
				Dundas.Olap.WebUIControls.Axis valueAxis = area.GetAxis(Dundas.Olap.WebUIControls.AxisName.Y, series.YAxisType, series.YSubAxisName);
				double crossing = valueAxis.Crossing;
				yValue = this.GetYValue(common, area, series, point, pointIndex, 0);
				if (area.Area3DStyle.Enable3D && yValue < 0.0)
				{
					yValue = -yValue;
				}
				if (yValue >= 0.0)
				{
                    if (!double.IsNaN(ut))
                    {
                        crossing = ut;
                    }
				}
                else if (!double.IsNaN(this.b))
                {
                    crossing = this.b;
                }
				return yValue - crossing;
			}
            ut = double.NaN;
            this.b = double.NaN;
			this.c = double.NaN;
			// Series are walked in collection order, each earlier series' share being added onto
			// the running value, and the walk stops at the series being drawn, so the result is
			// that series' stacked top.
			foreach (Dundas.Olap.WebUIControls.Series current in common.DataManipulator.Series)
			{
				if (string.Compare(series.ChartArea, current.ChartArea, true, CultureInfo.CurrentCulture) == 0 && string.Compare(series.ChartType, current.ChartType, true, CultureInfo.CurrentCulture) == 0 && current.IsVisible())
				{
					yValue = current.Points[pointIndex].YValues[0] / this.pointTotals[pointIndex] * 100.0;
					if (!double.IsNaN(yValue) && area.Area3DStyle.Enable3D && yValue < 0.0)
					{
						yValue = -yValue;
					}
                    if (yValue >= 0.0 && !double.IsNaN(ut))
                    {
                        yValue += ut;
                    }
                    if (yValue < 0.0 && !double.IsNaN(this.b))
					{
						yValue += this.b;
					}
					if (string.Compare(series.Name, current.Name, true, CultureInfo.CurrentCulture) == 0)
					{
						break;
					}
					// Before moving on, the running value is kept in ut when non-negative or in b
					// otherwise, for the next series to build on.
					if (yValue >= 0.0)
					{
                        ut = yValue;
					}
					else
					{
						this.b = yValue;
					}
					this.c = current.Points[pointIndex].XValue;
					if (this.c == 0.0 && ChartElementExtensions.IsIndexed(series))
					{
						this.c = (double)(pointIndex + 1);
					}
				}
			}
			// The stacked top is capped at 100.
			if (yValue > 100.0)
			{
				return 100.0;
			}
			return yValue;
		}

		protected override bool AllPointsZero(int pointIndex)
		{
            // Only meaningful after GetYValue has run for this point index in the current paint.
            return zeroTotalFlags[pointIndex];
		}
	}
}
