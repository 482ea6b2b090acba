/*
 * Converts a series' points into stacked brick columns and draws them. CustomizeSeries moves the
 * source points into a hidden companion series and refills the visible series with bricks computed
 * by FillRenkoData. FillRenkoData gets its value range from GetValueRange, its box size from
 * GetBoxSize and its reversal multiple from GetReversalAmount. OnChartCustomize is attached once
 * through a static flag; it pads the series with empty points so that columns stay roughly as wide
 * as one brick is tall. DrawColumn2D draws each column as a stack of brick outlines, and
 * RevertSeries puts the source points back and removes the companion.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Apart from the static handler flag, all conversion state lives in series attributes and in
	/// the companion series. CustomizeSeries must therefore run before drawing, because it stores
	/// the box-size attribute that OnChartCustomize and DrawColumn2D parse back.
	/// </summary>
	internal class RenkoChartType : ag
	{

		/// <summary>
		/// This flag is static, not kept per chart. While it is true, a second chart passing
		/// through CustomizeSeries does not get the Customize handler attached. RevertSeries clears
		/// the flag when it detaches the handler.
		/// </summary>
		private static bool customizeHandlerAdded;

		/// <summary>
		/// Throws when the service container yields no Chart, or when another series in the same
		/// chart area also passes c(). Calling it again for an already converted series returns
		/// before anything is changed, because the companion series already exists.
		/// </summary>
		internal static void CustomizeSeries(Series series, IServiceContainer serviceContainer)
		{
			// Only series whose upper-cased chart type equals the decoded name and for which c()
			// holds are converted; any other series is left untouched.
			if (series.ChartType.ToUpper() != StringDecoder.a("ᒹᒸᒲᒷᒽᒪᒷᒭᒯᒲᒰᒾᒻᒮ") || ! series.c())
			{
				return;
			}
			Chart chart = (Chart)serviceContainer.GetService(typeof(Chart));
			if (chart == null)
			{
				throw new InvalidOperationException(StringDecoder.a("ᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒖᒉᒬᓊᓗᒐᓝᒉᓐᓎᓝᒉᓛᓎᓏᓎᓛᓎᓗᓌᓎᒉᓝᓘᒉᓝᓑᓎᒉᓌᓑᓊᓛᓝᒉᓘᓋᓓᓎᓌᓝᒗ"));
			}
			ChartArea chartArea = chart.ChartAreas[series.ChartArea];
			// This loop keeps each chart area to at most one converted series.
			foreach (Series otherSeries in chart.Series)
			{
				if (otherSeries.c() && otherSeries != series && chartArea == chart.ChartAreas[otherSeries.ChartArea])
				{
					throw new InvalidOperationException(StringDecoder.a("ᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒖᒉᒬᓊᓗᒉᓗᓘᓝᒉᓌᓘᓖᓋᓒᓗᓎᒉᓝᓑᓒᓜᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᓠᓒᓝᓑᒉᓊᓗᓢᒉᓘᓝᓑᓎᓛᒉᓌᓑᓊᓛᓝᓜᒗ"));
				}
			}
			if (! RenkoChartType.customizeHandlerAdded)
			{
				RenkoChartType.customizeHandlerAdded = true;
				chart.Customize += new CustomizeEventHandler(RenkoChartType.OnChartCustomize);
			}
			DateTimeIntervalType intervalType;
			{
				// The companion's name is a fixed prefix plus the series name. RevertSeries and
				// OnChartCustomize recover the series name by dropping the first 29 characters, so
				// the prefix and that count must stay in step.
				string dataSeriesName = StringDecoder.a("ᒹᒸᒲᒷᒽᒪᒷᒭᒯᒲᒰᒾᒻᒮᓈᒸᒻᒲᒰᒲᒷᒪᒵᓈᒭᒪᒽᒪᓈ") + series.Name;
				if (chart.Series.GetIndex(dataSeriesName) != -1)
				{
					return;
				}
				{
					// The source points are moved into a disabled companion that is kept out of
					// the legend, and the visible series is then cleared to receive the bricks.
					// From here on, the original data exists only in the companion.
					Series dataSeries = new Series(dataSeriesName, series.YValuesPerPoint);
					dataSeries.Enabled = false;
					dataSeries.ShowInLegend = false;
					dataSeries.YValuesPerPoint = series.YValuesPerPoint;
					chart.Series.Add(dataSeries);
					foreach (DataPoint point in series.Points)
					{
						dataSeries.Points.Add(point);
					}
					series.Points.Clear();
					// This mirrors an attribute onto the companion. When RevertSeries finds it
					// there, it does not copy the points back.
					if (series.IsAttributeSet(StringDecoder.a("ᒽᓎᓖᓙᒭᓎᓜᓒᓐᓗᒭᓊᓝᓊ")))
					{
						dataSeries[StringDecoder.a("ᒽᓎᓖᓙᒭᓎᓜᓒᓐᓗᒭᓊᓝᓊ")] = StringDecoder.a("ᓝᓛᓞᓎ");
					}
					// The original XValueIndexed and YValuesPerPoint are saved as string
					// attributes so that RevertSeries can restore them. XValueIndexed is then
					// forced on, so bricks are placed by index rather than by X value.
					series[StringDecoder.a("ᒸᓕᓍᓁᒿᓊᓕᓞᓎᒲᓗᓍᓎᓡᓎᓍ")] = series.XValueIndexed.ToString();
					series[StringDecoder.a("ᒸᓕᓍᓂᒿᓊᓕᓞᓎᓜᒹᓎᓛᒹᓘᓒᓗᓝ")] = series.YValuesPerPoint.ToString();
					series.XValueIndexed = true;
					{
						{
							{
								{
									Axis xAxis;
									bool hasXValues;
									double minX, maxX;
									// This applies only when the X axis has no fixed interval and
									// an Auto interval type. It scans the non-empty companion
									// points for the X range; if every X is 0, the axis is left
									// alone. With X values 10, 20 and 30, xAxis.a receives 10 and
									// 30, and a marker attribute records that RevertSeries must
									// reset the axis.
									if (series.ChartArea.Length > 0 && series.b())
									{
										xAxis = chartArea.a(AxisName.X, series.XAxisType, series.XSubAxisName);
										if (xAxis.Interval == 0.0 && xAxis.IntervalType == DateTimeIntervalType.Auto)
										{
											hasXValues = false;
											minX = double.MaxValue;
											maxX = double.MinValue;
											foreach (DataPoint point in dataSeries.Points)
											{
												if (! point.Empty)
												{
													if (point.XValue != 0.0)
													{
														hasXValues = true;
													}
													if (point.XValue > maxX)
													{
														maxX = point.XValue;
													}
													if (point.XValue < minX)
													{
														minX = point.XValue;
													}
												}
											}
											if (hasXValues)
											{
												series[StringDecoder.a("ᒸᓕᓍᒪᓞᓝᓘᓖᓊᓝᓒᓌᓁᒪᓡᓒᓜᒲᓗᓝᓎᓛᓟᓊᓕ")] = StringDecoder.a("ᓝᓛᓞᓎ");
												intervalType = DateTimeIntervalType.Auto;
												xAxis.to = xAxis.a(minX, maxX, true, out intervalType, series.XValueType);
												xAxis.tp = intervalType;
											}
										}
									}
									// Bricks are built only when the companion was newly created
									// in this call.
									RenkoChartType.FillRenkoData(series, dataSeries);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only on a companion series. It returns true after removing the companion and false
		/// for any other series. It also detaches the Customize handler and clears the shared flag.
		/// </summary>
		internal static bool RevertSeries(Series dataSeries, IServiceContainer serviceContainer)
		{
			if (dataSeries.Name.StartsWith(StringDecoder.a("ᒹᒸᒲᒷᒽᒪᒷᒭᒯᒲᒰᒾᒻᒮᓈᒸᒻᒲᒰᒲᒷᒪᒵᓈᒭᒪᒽᒪᓈ")))
			{
				Chart chart = (Chart)serviceContainer.GetService(typeof(Chart));
				if (chart == null)
				{
					throw new InvalidOperationException(StringDecoder.a("ᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒖᒉᒬᓊᓗᒐᓝᒉᓐᓎᓝᒉᓛᓎᓏᓎᓛᓎᓗᓌᓎᒉᓝᓘᒉᓝᓑᓎᒉᓌᓑᓊᓛᓝᒉᓘᓋᓓᓎᓌᓝᒗ"));
				}
				if (RenkoChartType.customizeHandlerAdded)
				{
					RenkoChartType.customizeHandlerAdded = false;
					chart.Customize -= new CustomizeEventHandler(RenkoChartType.OnChartCustomize);
				}
				Series originalSeries = chart.Series[dataSeries.Name.Substring(29)];
				originalSeries.Points.Clear();
				// When the mirrored attribute set in CustomizeSeries is present, the original
				// series is left empty rather than refilled.
				if (! dataSeries.IsAttributeSet(StringDecoder.a("ᒽᓎᓖᓙᒭᓎᓜᓒᓐᓗᒭᓊᓝᓊ")))
				{
					foreach (DataPoint point in dataSeries.Points)
					{
						originalSeries.Points.Add(point);
					}
				}
				// If a saved attribute is missing or malformed, the parse throws and the empty
				// catch keeps the current values. A failure on the first parse also skips
				// restoring YValuesPerPoint.
				try
				{
					originalSeries.XValueIndexed = bool.Parse(originalSeries[StringDecoder.a("ᒸᓕᓍᓁᒿᓊᓕᓞᓎᒲᓗᓍᓎᓡᓎᓍ")]);
					originalSeries.YValuesPerPoint = int.Parse(originalSeries[StringDecoder.a("ᒸᓕᓍᓂᒿᓊᓕᓞᓎᓜᒹᓎᓛᒹᓘᓒᓗᓝ")]);
				}
				catch
				{
				}
				originalSeries.DeleteAttribute(StringDecoder.a("ᒸᓕᓍᓁᒿᓊᓕᓞᓎᒲᓗᓍᓎᓡᓎᓍ"));
				originalSeries.DeleteAttribute(StringDecoder.a("ᒸᓕᓍᓂᒿᓊᓕᓞᓎᓜᒹᓎᓛᒹᓘᓒᓗᓝ"));
				// This removes the attribute that OnChartCustomize writes while padding the
				// series.
				originalSeries.DeleteAttribute(StringDecoder.a("ᒮᓖᓙᓝᓢᒹᓘᓒᓗᓝᒿᓊᓕᓞᓎ"));
				dataSeries[StringDecoder.a("ᒸᓕᓍᒪᓞᓝᓘᓖᓊᓝᓒᓌᓁᒪᓡᓒᓜᒲᓗᓝᓎᓛᓟᓊᓕ")] = StringDecoder.a("ᓝᓛᓞᓎ");
				{
					{
						ChartArea area;
						Axis xAxis;
						// Undoes the interval values that CustomizeSeries wrote to the X axis, but
						// only if it marked the series when doing so.
						if (originalSeries.IsAttributeSet(StringDecoder.a("ᒸᓕᓍᒪᓞᓝᓘᓖᓊᓝᓒᓌᓁᒪᓡᓒᓜᒲᓗᓝᓎᓛᓟᓊᓕ")))
						{
							originalSeries.DeleteAttribute(StringDecoder.a("ᒸᓕᓍᒪᓞᓝᓘᓖᓊᓝᓒᓌᓁᒪᓡᓒᓜᒲᓗᓝᓎᓛᓟᓊᓕ"));
							if (originalSeries.ChartArea.Length > 0)
							{
								area = chart.ChartAreas[originalSeries.ChartArea];
								xAxis = area.a(AxisName.X, originalSeries.XAxisType, originalSeries.XSubAxisName);
								xAxis.to = 0.0;
								xAxis.tp = DateTimeIntervalType.Auto;
							}
						}
						chart.Series.Remove(dataSeries);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the lowest and highest of the chosen high and low Y values across non-empty
		/// points, and throws on any point with fewer than two Y values. Note that the low value
		/// can raise maxValue only when the high value of the same point did not. With no non-empty
		/// points the range stays inverted (min MaxValue, max MinValue), and GetBoxSize then falls
		/// into its 1E-06 branch.
		/// </summary>
		private static void GetValueRange(Series series, int highIndex, int lowIndex, out double minValue, out double maxValue)
		{
			maxValue = double.MinValue;
			minValue = double.MaxValue;
			foreach (DataPoint point in series.Points)
			{
				if (! point.Empty)
				{
					if (point.YValues.Length < 2)
					{
						throw new InvalidOperationException(StringDecoder.a("ᒬᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎᒉᓛᓎᓚᓞᓒᓛᓎᓜᒉᒛᒉᓂᒉᓟᓊᓕᓞᓎᓜᒉᓒᓗᒉᓎᓊᓌᓑᒉᓍᓊᓝᓊᒉᓙᓘᓒᓗᓝᒗ"));
					}
					if (point.YValues[highIndex] > maxValue)
					{
						maxValue = point.YValues[highIndex];
					}
					else if (point.YValues[lowIndex] > maxValue)
					{
						maxValue = point.YValues[lowIndex];
					}
					if (point.YValues[highIndex] < minValue)
					{
						minValue = point.YValues[highIndex];
					}
					if (point.YValues[lowIndex] < minValue)
					{
						minValue = point.YValues[lowIndex];
					}
				}
			}
		}

		/// <summary>
		/// By default the box size is 4% of the value range, snapped up to a standard size. An
		/// attribute ending in the one-character suffix sets a different percentage and disables
		/// snapping. Any other attribute value is an absolute size; zeroing percentOfRange skips
		/// the range calculation. A percentage of 0 or less leaves the size at 1.0.
		/// </summary>
		private static double GetBoxSize(Series series, Series dataSeries, int highIndex, int lowIndex, double minValue, double maxValue)
		{
			double boxSize = 1.0;
			double percentOfRange = 4.0;
			bool roundBoxSize = true;
			if (series.IsAttributeSet(StringDecoder.a("ᒫᓘᓡᒼᓒᓣᓎ")))
			{
				string attributeValue = series[StringDecoder.a("ᒫᓘᓡᒼᓒᓣᓎ")].Trim();
				bool isPercent = attributeValue.EndsWith(StringDecoder.a("ᒎ"));
				if (isPercent)
				{
					attributeValue = attributeValue.Substring(0, attributeValue.Length - 1);
				}
				try
				{
					if (isPercent)
					{
						percentOfRange = double.Parse(attributeValue, CultureInfo.InvariantCulture);
						roundBoxSize = false;
					}
					else
					{
						boxSize = double.Parse(attributeValue, CultureInfo.InvariantCulture);
						percentOfRange = 0.0;
					}
				}
				catch
				{
					throw new InvalidOperationException(StringDecoder.a("ᒻᓎᓗᓔᓘᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒖᒉᒲᓗᓟᓊᓕᓒᓍᒉᓏᓘᓛᓖᓊᓝᒉᓘᓏᒉᓝᓑᓎᒉᒫᓘᓡᒼᓒᓣᓎᒉᓌᓞᓜᓝᓘᓖᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒗ"));
				}
			}
			if (percentOfRange > 0.0)
			{
				boxSize = 1.0;
				// A flat range would give a zero box, and a tiny positive range would give a box
				// below the smallest standard size, so both are clamped here.
				if (minValue == maxValue)
				{
					boxSize = 1.0;
				}
				else if (maxValue - minValue < 1E-06)
				{
					boxSize = 1E-06;
				}
				else
				{
					boxSize = (maxValue - minValue) * (percentOfRange / 100.0);
				}
				if (roundBoxSize)
				{
					// Each value lying strictly between two neighbours is raised to the upper one.
					// For example, a range of 100 to 120 at 4% gives 0.8, which becomes 1.0.
					// Values exactly equal to a table entry, or above the last entry, are kept
					// unchanged.
					double[] standardSizes = new double[] { 1E-06, 1E-05, 0.0001, 0.001, 0.01, 0.1, 0.25, 0.5, 1.0, 2.0, 2.5, 3.0, 4.0, 5.0, 7.5, 10.0, 15.0, 20.0, 25.0, 50.0, 100.0, 200.0, 500.0, 1000.0, 5000.0, 10000.0, 50000.0, 100000.0, 1E+06, 1E+06 };
					for (int i = 1; i < standardSizes.Length; i++)
					{
						if (boxSize > standardSizes[i - 1] && boxSize < standardSizes[i])
						{
							boxSize = standardSizes[i];
						}
					}
				}
			}
			// The size is stored in invariant culture because OnChartCustomize and DrawColumn2D
			// parse it back that way.
			series[StringDecoder.a("ᒬᓞᓛᓛᓎᓗᓝᒫᓘᓡᒼᓒᓣᓎ")] = boxSize.ToString(CultureInfo.InvariantCulture);
			return boxSize;
		}

		/// <summary>
		/// The reversal multiple defaults to 3. A malformed attribute raises an exception rather
		/// than falling back to the default.
		/// </summary>
		private static double GetReversalAmount(Series series, Series dataSeries, int highIndex, int lowIndex, double minValue, double maxValue)
		{
			double reversalAmount = 3.0;
			if (series.IsAttributeSet(StringDecoder.a("ᒻᓎᓟᓎᓛᓜᓊᓕᒪᓖᓘᓞᓗᓝ")))
			{
				string attributeValue = series[StringDecoder.a("ᒻᓎᓟᓎᓛᓜᓊᓕᒪᓖᓘᓞᓗᓝ")].Trim();
				try
				{
					reversalAmount = double.Parse(attributeValue, CultureInfo.InvariantCulture);
				}
				catch
				{
					throw new InvalidOperationException(StringDecoder.a("ᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒖᒉᒲᓗᓟᓊᓕᓒᓍᒉᓏᓘᓛᓖᓊᓝᒉᓘᓏᒉᓝᓑᓎᒉᒻᓎᓟᓎᓛᓜᓊᓕᒪᓖᓘᓞᓗᓝᒉᓌᓞᓜᓝᓘᓖᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒗ"));
				}
			}
			return reversalAmount;
		}

		/// <summary>
		/// High and low Y indices default to 0 and 1 and are checked against YValuesPerPoint. Up
		/// bricks default to the series colour blended halfway toward black, and an attribute may
		/// override that colour.
		/// </summary>
		private static void FillRenkoData(Series series, Series dataSeries)
		{
			int highIndex = 0;
			if (series.IsAttributeSet(StringDecoder.a("ᒾᓜᓎᓍᓂᒿᓊᓕᓞᓎᒱᓒᓐᓑ")))
			{
				try
				{
					highIndex = int.Parse(series[StringDecoder.a("ᒾᓜᓎᓍᓂᒿᓊᓕᓞᓎᒱᓒᓐᓑ")], CultureInfo.InvariantCulture);
				}
				catch
				{
					throw new InvalidOperationException(StringDecoder.a("ᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒖᒉᒲᓗᓟᓊᓕᓒᓍᒉᓏᓘᓛᓖᓊᓝᒉᓘᓏᒉᓝᓑᓎᒉᒐᒾᓜᓎᓍᓂᒿᓊᓕᓞᓎᒱᓒᓐᓑᒐᒉᓌᓞᓜᓝᓘᓖᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒗ"));
				}
				if (highIndex >= series.YValuesPerPoint)
				{
					throw new InvalidOperationException(StringDecoder.a("ᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒖᒉᒲᓗᓍᓎᓡᒉᓜᓙᓎᓌᓒᓏᓒᓎᓍᒉᓋᓢᒉᒐᒾᓜᓎᓍᓂᒿᓊᓕᓞᓎᒱᓒᓐᓑᒐᒉᓌᓞᓜᓝᓘᓖᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒉᓒᓜᒉᓘᓞᓝᒉᓘᓏᒉᓛᓊᓗᓐᓎᒗ"));
				}
			}
			int lowIndex = 1;
			if (series.IsAttributeSet(StringDecoder.a("ᒾᓜᓎᓍᓂᒿᓊᓕᓞᓎᒵᓘᓠ")))
			{
				try
				{
					lowIndex = int.Parse(series[StringDecoder.a("ᒾᓜᓎᓍᓂᒿᓊᓕᓞᓎᒵᓘᓠ")], CultureInfo.InvariantCulture);
				}
				catch
				{
					throw new InvalidOperationException(StringDecoder.a("ᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒖᒉᒲᓗᓟᓊᓕᓒᓍᒉᓏᓘᓛᓖᓊᓝᒉᓘᓏᒉᓝᓑᓎᒉᒐᒾᓜᓎᓍᓂᒿᓊᓕᓞᓎᒵᓘᓠᒐᒉᓌᓞᓜᓝᓘᓖᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒗ"));
				}
				if (lowIndex >= series.YValuesPerPoint)
				{
					throw new InvalidOperationException(StringDecoder.a("ᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒖᒉᒲᓗᓍᓎᓡᒉᓜᓙᓎᓌᓒᓏᓒᓎᓍᒉᓋᓢᒉᒐᒾᓜᓎᓍᓂᒿᓊᓕᓞᓎᒵᓘᓠᒐᒉᓌᓞᓜᓝᓘᓖᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒉᓒᓜᒉᓘᓞᓝᒉᓘᓏᒉᓛᓊᓗᓐᓎᒗ"));
				}
			}
			Color upBrickColor = ChartGraphics.GetGradientColor(series.Color, Color.Black, 0.5);
			string colorText = series[StringDecoder.a("ᒹᓛᓒᓌᓎᒾᓙᒬᓘᓕᓘᓛ")];
			if (colorText != null)
			{
				try
				{
					ColorConverter converter = new ColorConverter();
					upBrickColor = (Color)converter.ConvertFromString(null, CultureInfo.InvariantCulture, colorText);
				}
				catch
				{
					throw new InvalidOperationException(StringDecoder.a("ᒹᓘᓒᓗᓝᒉᓊᓗᓍᒉᒯᓒᓐᓞᓛᓎᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒖᒉᒲᓗᓟᓊᓕᓒᓍᒉᓏᓘᓛᓖᓊᓝᒉᓘᓏᒉᓝᓑᓎᒉᒾᓙᒉᒫᓛᓒᓌᓔᒉᓌᓘᓕᓘᓛᒉᓌᓞᓜᓝᓘᓖᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒗ"));
				}
			}
			double minValue;
			double maxValue;
			RenkoChartType.GetValueRange(dataSeries, highIndex, lowIndex, out minValue, out maxValue);
			double boxSize = RenkoChartType.GetBoxSize(series, dataSeries, highIndex, lowIndex, minValue, maxValue);
			double reversalAmount = RenkoChartType.GetReversalAmount(series, dataSeries, highIndex, lowIndex, minValue, maxValue);
			double brickTop = double.NaN;
			double brickBottom = double.NaN;
			int previousDirection = 0;
			int pointIndex = 0;
			foreach (DataPoint point in dataSeries.Points)
			{
				if (! point.Empty)
				{
					bool isAdjusted = false;
					int brickCount = 0;
					// The first non-empty point only seeds the current brick edges and produces no
					// output. The continue skips the increment at the loop's end, so the index is
					// advanced here instead.
					if (double.IsNaN(brickTop))
					{
						brickTop = point.YValues[highIndex];
						brickBottom = point.YValues[lowIndex];
						pointIndex++;
						continue;
					}
					int direction = 0;
					// While rising or at the start, a high at least one box above the top extends
					// upward. A low at least reversalAmount boxes below the top reverses downward.
					// Otherwise, a high a box or more below the bottom only lowers the bottom edge
					// without changing direction. Example: with box 1, reversal 3 and top 10, a
					// low of 6.5 reverses with floor(3.5) = 3 bricks.
					if (previousDirection == 1 || previousDirection == 0)
					{
						if (point.YValues[highIndex] >= brickTop + boxSize)
						{
							direction = 1;
							brickCount = (int)System.Math.Floor((point.YValues[highIndex] - brickTop) / boxSize);
						}
						else if (point.YValues[lowIndex] <= brickTop - boxSize * reversalAmount)
						{
							direction = -1;
							brickCount = (int)System.Math.Floor((brickTop - point.YValues[lowIndex]) / boxSize);
						}
						else if (point.YValues[highIndex] <= brickBottom - boxSize)
						{
							isAdjusted = true;
							brickCount = (int)System.Math.Floor((brickBottom - point.YValues[highIndex]) / boxSize);
							if (series.Points.Count > 0)
							{
								series.Points[series.Points.Count - 1].YValues[0] -= (double)brickCount * boxSize;
							}
							brickBottom -= (double)brickCount * boxSize;
						}
					}
					// This mirrors the rising case for a falling or starting trend. The
					// adjust-only branch raises the top edge of the last column.
					if (direction == 0)
					{
						if (previousDirection == -1 || previousDirection == 0)
						{
							if (point.YValues[lowIndex] <= brickBottom - boxSize)
							{
								direction = -1;
								brickCount = (int)System.Math.Floor((brickBottom - point.YValues[lowIndex]) / boxSize);
							}
							else if (point.YValues[highIndex] >= brickBottom + boxSize * reversalAmount)
							{
								direction = 1;
								brickCount = (int)System.Math.Floor((point.YValues[highIndex] - brickBottom) / boxSize);
							}
							else if (point.YValues[lowIndex] >= brickTop + boxSize)
							{
								isAdjusted = true;
								brickCount = (int)System.Math.Floor((point.YValues[lowIndex] - brickTop) / boxSize);
								if (series.Points.Count > 0)
								{
									series.Points[series.Points.Count - 1].YValues[1] += (double)brickCount * boxSize;
								}
								brickTop += (double)brickCount * boxSize;
							}
						}
					}
					if (direction != 0 && ! isAdjusted)
					{
						// A move in the same direction stretches the last column by brickCount
						// boxes and records the latest source point index on it. Example: with top
						// 10 and a high of 12.4, the column grows by floor(2.4) = 2 boxes to 12.
						if (direction == previousDirection)
						{
							if (direction == 1)
							{
								series.Points[series.Points.Count - 1].YValues[1] += (double)brickCount * boxSize;
								brickTop += (double)brickCount * boxSize;
								series.Points[series.Points.Count - 1][StringDecoder.a("ᒸᓛᓒᓐᓒᓗᓊᓕᒹᓘᓒᓗᓝᒲᓗᓍᓎᓡ")] = pointIndex.ToString();
							}
							else
							{
								series.Points[series.Points.Count - 1].YValues[0] -= (double)brickCount * boxSize;
								brickBottom -= (double)brickCount * boxSize;
								series.Points[series.Points.Count - 1][StringDecoder.a("ᒸᓛᓒᓐᓒᓗᓊᓕᒹᓘᓒᓗᓝᒲᓗᓍᓎᓡ")] = pointIndex.ToString();
							}
						}
						else
						{
							// A change of direction starts a new column, placed one box beyond the
							// previous column's edge. Example: after rising to top 12, a 3-brick
							// fall gives a column from 8 to 11. For the first column
							// (previousDirection 0) there is no offset, so an upward count of 2
							// from bottom 9 gives 9 to 11.
							DataPoint newPoint = point.Clone();
							newPoint[StringDecoder.a("ᒸᓛᓒᓐᓒᓗᓊᓕᒹᓘᓒᓗᓝᒲᓗᓍᓎᓡ")] = pointIndex.ToString();
							newPoint.wm = series;
							newPoint.XValue = point.XValue;
							if (direction == 1)
							{
								newPoint.Color = upBrickColor;
								// This marker makes DrawColumn2D draw each up brick as crossed
								// diagonals instead of an outlined box.
								newPoint[StringDecoder.a("ᒹᓛᓒᓌᓎᒾᓙᒹᓘᓒᓗᓝ")] = StringDecoder.a("ᓝᓛᓞᓎ");
								newPoint.YValues[0] = brickBottom + ((previousDirection != 0) ? boxSize : 0.0);
								newPoint.YValues[1] = newPoint.YValues[0] + (double)brickCount * boxSize - ((previousDirection != 0) ? boxSize : 0.0);
							}
							else
							{
								newPoint.YValues[1] = brickTop - ((previousDirection != 0) ? boxSize : 0.0);
								newPoint.YValues[0] = newPoint.YValues[1] - (double)brickCount * boxSize;
							}
							brickTop = newPoint.YValues[1];
							brickBottom = newPoint.YValues[0];
							series.Points.Add(newPoint);
						}
						previousDirection = direction;
					}
				}
				// The index counts every companion point, empty ones included, so the recorded
				// value is the point's position in the companion.
				pointIndex++;
			}
		}

		/// <summary>
		/// For each companion series whose original is enabled, placed in a chart area and not
		/// opted out by an attribute, this pads the original so columns approach the brick height
		/// in width. The chart is resized at most once per call.
		/// </summary>
		private static void OnChartCustomize(Chart chart)
		{
			bool chartResized = false;
			Series originalSeries;
			bool drawAsRenko;
			string attributeValue;
			ChartArea area;
			Axis xAxis;
			Axis yAxis;
			double boxSize;
			double boxHeight;
			double columnWidth;
			SizeF absoluteSize;
			int minPointCount;
			DataPoint emptyPoint;
			foreach (Series series in chart.Series)
			{
				if (series.Name.StartsWith(StringDecoder.a("ᒹᒸᒲᒷᒽᒪᒷᒭᒯᒲᒰᒾᒻᒮᓈᒸᒻᒲᒰᒲᒷᒪᒵᓈᒭᒪᒽᒪᓈ")))
				{
					originalSeries = chart.Series[series.Name.Substring(29)];
					drawAsRenko = true;
					attributeValue = originalSeries[StringDecoder.a("ᒹᓛᓘᓙᓘᓛᓝᓒᓘᓗᓊᓕᒼᓢᓖᓋᓘᓕᓜ")];
					if (attributeValue != null && attributeValue.ToUpper() != StringDecoder.a("ᒽᒻᒾᒮ"))
					{
						drawAsRenko = false;
					}
					if (drawAsRenko && originalSeries.Enabled && originalSeries.ChartArea.Length > 0)
					{
						if (! chartResized)
						{
							chartResized = true;
							chart.atv.Resize(chart.atv.og, false);
						}
						area = chart.ChartAreas[originalSeries.ChartArea];
						xAxis = area.a(AxisName.X, originalSeries.XAxisType, originalSeries.XSubAxisName);
						yAxis = area.a(AxisName.Y, originalSeries.YAxisType, originalSeries.YSubAxisName);
						if (! area.Area3DStyle.Enable3D)
						{
							boxSize = double.Parse(originalSeries[StringDecoder.a("ᒬᓞᓛᓛᓎᓗᓝᒫᓘᓡᒼᓒᓣᓎ")], CultureInfo.InvariantCulture);
							// Compares the on-axis height of one box with 80% of one X step, both
							// converted to absolute size. For example, with 10 points, a width of
							// 40 and a height of 10, the loop pads the series to 40 points.
							boxHeight = System.Math.Abs(yAxis.GetPosition(yAxis.Minimum) - yAxis.GetPosition(yAxis.Minimum + boxSize));
							columnWidth = System.Math.Abs(xAxis.GetPosition(1.0) - xAxis.GetPosition(0.0));
							columnWidth *= 0.8;
							absoluteSize = chart.atv.og.GetAbsoluteSize(new SizeF((float)columnWidth, (float)boxHeight));
							minPointCount = 0;
							if (absoluteSize.Width > absoluteSize.Height)
							{
								minPointCount = (int)(originalSeries.Points.Count * (absoluteSize.Width / absoluteSize.Height));
							}
							emptyPoint = new DataPoint(originalSeries);
							emptyPoint.Empty = true;
							emptyPoint.AxisLabel = StringDecoder.a("ᒉ");
							// One empty point instance with a blank label is added repeatedly
							// until the count reaches the target. Nothing is padded when columns
							// are already no wider than a brick is tall.
							while (originalSeries.Points.Count < minPointCount)
							{
								originalSeries.Points.Add(emptyPoint);
							}
							originalSeries[StringDecoder.a("ᒮᓖᓙᓝᓢᒹᓘᓒᓗᓝᒿᓊᓕᓞᓎ")] = StringDecoder.a("ᓃᓎᓛᓘ");
							area.g();
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws the column as bricks from the top of rectSize downward, each brick being the
		/// height of one box on the vertical axis.
		/// </summary>
		protected override void DrawColumn2D(ChartGraphics graph, Axis vAxis, RectangleF rectSize, DataPoint point, Series ser)
		{
			double boxSize = double.Parse(ser[StringDecoder.a("ᒬᓞᓛᓛᓎᓗᓝᒫᓘᓡᒼᓒᓣᓎ")], CultureInfo.InvariantCulture);
			double boxHeight = vAxis.a(vAxis.cwu());
			boxHeight = vAxis.cxc(boxHeight);
			boxHeight = System.Math.Abs(boxHeight - vAxis.cxc(vAxis.a(vAxis.cwu() + boxSize)));
			float y;
			// A brick starts only while more than three quarters of a box remains. For example, a
			// column 2.8 boxes tall draws 3 bricks, while one 2.7 boxes tall draws 2.
			for (y = rectSize.Y; y < rectSize.Bottom - (float)(boxHeight - boxHeight / 4.0); y += (float)boxHeight)
			{
				RectangleF brickRect = RectangleF.Empty;
				brickRect.X = rectSize.X;
				brickRect.Y = y;
				brickRect.Width = rectSize.Width;
				brickRect.Height = (float)boxHeight;
				brickRect = graph.GetAbsoluteRectangle(brickRect);
				// Each brick is inset by 1 + BorderWidth/2 (integer division) at top and bottom,
				// so neighbouring bricks show a gap. A BorderWidth of 3 insets by 2 and shortens
				// the brick by 4.
				int inset = 1 + point.BorderWidth / 2;
				brickRect.Y += (float)inset;
				brickRect.Height -= (float)(2 * inset);
				RectangleF shadowRect = new RectangleF(brickRect.Location, brickRect.Size);
				shadowRect.Offset((float)ser.ShadowOffset, (float)ser.ShadowOffset);
				if (point.IsAttributeSet(StringDecoder.a("ᒹᓛᓒᓌᓎᒾᓙᒹᓘᓒᓗᓝ")))
				{
					// The shadow is drawn first, at the series' shadow offset, so that the brick
					// itself is drawn over it.
					if (ser.ShadowOffset != 0)
					{
						graph.ahs = true;
						graph.b(ser.ShadowColor, point.BorderWidth, ChartDashStyle.Solid, new PointF(shadowRect.Left, shadowRect.Top), new PointF(shadowRect.Right, shadowRect.Bottom));
						graph.b(ser.ShadowColor, point.BorderWidth, ChartDashStyle.Solid, new PointF(shadowRect.Left, shadowRect.Bottom), new PointF(shadowRect.Right, shadowRect.Top));
						graph.ahs = false;
					}
					graph.b(point.Color, point.BorderWidth, ChartDashStyle.Solid, new PointF(brickRect.Left, brickRect.Top), new PointF(brickRect.Right, brickRect.Bottom));
					graph.b(point.Color, point.BorderWidth, ChartDashStyle.Solid, new PointF(brickRect.Left, brickRect.Bottom), new PointF(brickRect.Right, brickRect.Top));
				}
				else
				{
					if (ser.ShadowOffset != 0)
					{
						graph.ahs = true;
						// Each pen is disposed in a finally block, so it is released even if
						// drawing throws.
						Pen shadowPen = new Pen(ser.ShadowColor, (float)point.BorderWidth);
						try
						{
							graph.a(shadowPen, null, shadowRect, 1, false);
						}
						finally
						{
							if (shadowPen != null)
							{
								((IDisposable)shadowPen).Dispose();
							}
						}
						graph.ahs = false;
					}
					Pen pen = new Pen(point.Color, (float)point.BorderWidth);
					try
					{
						graph.a(pen, null, brickRect, 1, false);
					}
					finally
					{
						if (pen != null)
						{
							((IDisposable)pen).Dispose();
						}
					}
				}
			}
		}

		public override string Name
		{
			get
			{
				return StringDecoder.a("ᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎ");
			}
		}

		/// <summary>
		/// The icon is looked up in the registry's resources under the Name value plus a fixed
		/// suffix.
		/// </summary>
		public override Image GetImage(Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry registry)
		{
			return (Image)registry.ResourceManager.GetObject(this.Name + StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓢᓙᓎ"));
		}

		public RenkoChartType()
		{
		}

		static RenkoChartType()
		{
		}

	}

}
