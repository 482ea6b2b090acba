namespace ChartCommands
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using Dundas.Olap.WebUIControls;
    using Dundas.Charting.WebControl.ChartTypes;
    using Dundas.Charting.WebControl.Utilities;
    
    
    #region Chart data manager
    /// <summary>
    /// Chart data manager class.
    /// </summary>
    internal class ChartSeriesManager : IServiceProvider
    {
        #region Fields

        private System.Drawing.Color[] paletteCustomColors = new System.Drawing.Color[0];
        private Dundas.Olap.WebUIControls.SeriesCollection seriesCollection;
        internal System.ComponentModel.Design.IServiceContainer serviceContainer;
        private Dundas.Olap.WebUIControls.ChartColorPalette palette = Dundas.Olap.WebUIControls.ChartColorPalette.Default;
        #endregion

        #region Constructors

        /// <summary>
        /// Private default constructor.
        /// </summary>
        private ChartSeriesManager()
        {
        }

        /// <summary>
        /// Series manager constructor.
        /// </summary>
        /// <param name="container">Service container to provide access to other objects.</param>
        public ChartSeriesManager(System.ComponentModel.Design.IServiceContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(StringDecoder.a("ᒿᓊᓕᓒᓍᒉᒼᓎᓛᓟᓒᓌᓎᒉᒬᓘᓗᓝᓊᓒᓗᓎᓛᒉᓘᓋᓓᓎᓌᓝᒉᓖᓞᓜᓝᒉᓋᓎᒉᓙᓛᓘᓟᓒᓍᓎᓍ"));
            }

            // Store container
            this.serviceContainer = container;
            this.seriesCollection = new Dundas.Olap.WebUIControls.SeriesCollection(container);
        }
        #endregion

        #region IServiceProvider

        /// <summary>
        /// Implements IServiceProvider.GetService method.
        /// </summary>
        /// <param name="serviceType">Type of service object to return.</param>
        /// <returns>Service object of the specified type.</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ChartSeriesManager))
            {
                return this;
            }

            throw new ArgumentException(StringDecoder.a("ᒽᓑᓎᒉᓍᓊᓝᓊᒉᓖᓊᓗᓊᓐᓎᓛᒉᓍᓘᓎᓜᒉᓗᓘᓝᒉᓙᓛᓘᓟᓒᓍᓎᒉᓜᓎᓛᓟᓒᓌᓎᒉᓘᓏᒉᓝᓢᓙᓎᒣᒉ") + serviceType.ToString());
        }

        #endregion

        #region Methods

        /// <summary>
        /// Subsribes the series manager to the chart paint events.
        /// </summary>
        internal void SubscribePaintEvents()
        {
            Dundas.Olap.WebUIControls.ChartImage image = (Dundas.Olap.WebUIControls.ChartImage)this.serviceContainer.GetService(typeof(Dundas.Olap.WebUIControls.ChartImage));

            ((Dundas.Olap.WebUIControls.ChartPicture)image).a(new Dundas.Olap.WebUIControls.PaintEventHandler(OnPrepaint));
            image.c(new Dundas.Olap.WebUIControls.PaintEventHandler(OnPostpaint));
        }

        /// <summary>
        /// Chart prepaint event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Paint event arguments.</param>
        private void OnPrepaint(object sender, Dundas.Olap.WebUIControls.ChartPaintEventArgs e)
        {
            int markerStyleDefault = 1;

            // Assign colors and default marker styles to every series
            for (int index = 0; index < this.Series.Count; ++index)
            {
                Dundas.Olap.WebUIControls.Series series = this.Series[index];
                series.j = false;
                series.i = false;

                // Get Series's chart type from the ChartTypeRegistry
                IChartType seriesChartType = e.a().a().GetChartType(series.ChartType);

                // Points are colorized if the chart type or the series palette requires it
                bool colorizePoint = seriesChartType.ApplyPaletteColorsToPoints;
                if (series.Palette != Dundas.Olap.WebUIControls.ChartColorPalette.None ||
                    series.PaletteCustomColors.Length > 0)
                {
                    colorizePoint = true;
                }
                this.UpdateSeriesColors(
                    (Palette != Dundas.Olap.WebUIControls.ChartColorPalette.None || PaletteCustomColors.Length > 0) ,
                    colorizePoint,
                    new string[] { series.Name });


                // Reset marker styles assigned on the previous paint
                if (series.xr)
                {
                    series.MarkerStyle = Dundas.Olap.WebUIControls.MarkerStyle.None;
                    series.xr = false;
                }


                // Marker style detecting
                if (seriesChartType.GetLegendImageStyle(series) == Dundas.Olap.WebUIControls.LegendImageStyle.Marker &&
                    series.MarkerStyle == Dundas.Olap.WebUIControls.MarkerStyle.None)
                {
                    series.MarkerStyle = (Dundas.Olap.WebUIControls.MarkerStyle)markerStyleDefault++;

                    // Store Series marker style has been changed
                    series.xr = true;

                    if (markerStyleDefault > 9)
                    {
                        markerStyleDefault = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Chart postpaint event handler.
        /// </summary>
        /// <param name="sender">Chart sender.</param>
        /// <param name="e">Paint event arguments.</param>
        private void OnPostpaint(object sender, Dundas.Olap.WebUIControls.ChartPaintEventArgs e)
        {
            Dundas.Olap.WebUIControls.Chart chart = (Dundas.Olap.WebUIControls.Chart)this.serviceContainer.GetService(typeof(Dundas.Olap.WebUIControls.Chart));
            if (chart != null)
            {
                // A series that removes itself shifts the index back
                for (int index = 0; index < this.Series.Count; ++index)
                {
                    Dundas.Olap.WebUIControls.Series series = this.Series[index];
                    if (series.a(chart.Site))
                    {
                        --index;
                    }
                }
            }
        }

        /// <summary>
        /// Applies chart palette colors for the data series.
        /// </summary>
        internal void AssignPaletteColors()
        {
            // Ckecking palette and custom colors
            if (this.palette != Dundas.Olap.WebUIControls.ChartColorPalette.None || PaletteCustomColors.Length > 0)
            {
                int seriesColorIndex = 0;
                int pointColorIndex = 0;

                System.Drawing.Color[] pointPalettecolors = Dundas.Charting.WebControl.Utilities.ChartPaletteColors.a(this.palette);
                System.Drawing.Color[] palettecolors = PaletteCustomColors.Length > 0 ? PaletteCustomColors : Dundas.Charting.WebControl.Utilities.ChartPaletteColors.GetPaletteColors(this.palette);

                // Walk Series and assign palette colors
                foreach (Dundas.Olap.WebUIControls.Series series in this.seriesCollection)
                {
                    bool chartAreaPresent = false;

                    // Detemining if Series has assigned chart area
                    if (series.ChartArea.Length > 0)
                    {
                        Dundas.Olap.WebUIControls.ChartImage image = (Dundas.Olap.WebUIControls.ChartImage)this.serviceContainer.GetService(typeof(Dundas.Olap.WebUIControls.ChartImage));
                        if (image != null)
                        {
                            // Walk chart areas
                            foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in image.ChartAreas)
                            {
                                if (String.Compare(chartArea.Name, series.ChartArea, true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                                {
                                    chartAreaPresent = true;
                                    break;
                                }
                            }

                            // Custom support for defaul chart area
                            if (chartAreaPresent == false
                                && String.Compare(series.ChartArea, StringDecoder.a("ᒭᓎᓏᓊᓞᓕᓝ"), true, System.Globalization.CultureInfo.CurrentCulture) == 0
                                && image.ChartAreas.Count > 0)
                            {
                                chartAreaPresent = true;
                            }
                        }
                    }

                    // Mark series with palette colors
                    if (chartAreaPresent)
                    {
                        if (series.Color == System.Drawing.Color.Empty || ((Dundas.Olap.WebUIControls.DataPointAttributes)series).b)
                        {
                            series.yb = palettecolors[seriesColorIndex++];

                            if (pointPalettecolors != null)
                            {
                                series.yk = pointPalettecolors[pointColorIndex++];
                                if (pointColorIndex >= pointPalettecolors.Length)
                                {
                                    pointColorIndex = 0;
                                }
                            }

                            ((Dundas.Olap.WebUIControls.DataPointAttributes)series).b = true;

                            if (seriesColorIndex >= palettecolors.Length)
                            {
                                seriesColorIndex = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates palette colors for the data series.
        /// </summary>
        /// <param name="recalculateSeriesColors">True if series colors should be recalculated.</param>
        /// <param name="recalculatePointColors">True if points colors should be recalculated.</param>
        /// <param name="seriesName">Array of series names which must be be recalculated.</param>
        internal void UpdateSeriesColors(bool recalculateSeriesColors, bool recalculatePointColors, params string[] seriesName)
        {
            // Step 1 - recalculate internal colors
            if (recalculateSeriesColors)
            {
                this.AssignPaletteColors();
            }

            // Step 2 - recalculate internal colors for all data points
            Dundas.Olap.WebUIControls.Chart chart = (Dundas.Olap.WebUIControls.Chart)this.serviceContainer.GetService(typeof(Dundas.Olap.WebUIControls.Chart));
            if (chart != null)
            {
                foreach (string seriesname in seriesName)
                {
                    this.Series[seriesname].a(chart.Site, recalculatePointColors);
                }
            }
        }

        /// <summary>
        /// Checks if specified data point is empty.
        /// </summary>
        /// <param name="point">Data point to check.</param>
        /// <returns>True if data point is empty.</returns>
        private bool IsPointEmpty(Dundas.Olap.WebUIControls.DataPoint point)
        {
            // Check if point is empty
            if (point.Empty)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the largest number of points in the series.
        /// </summary>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Maximum number of points.</returns>
        internal int GetMaxPointCount(params string[] seriesName)
        {
            // Get the number of points
            int max = 0;

            foreach (string seriesname in seriesName)
            {
                max = System.Math.Max(max, this.seriesCollection[seriesname].Points.Count);
            }

            return max;
        }

        /// <summary>
        /// Gets maximum value from a series.
        /// </summary>
        /// <param name="index">Value index for an array of data values.</param>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Maximum point value in a data series.</returns>
        internal double GetMaxYValue(int index, params string[] seriesName)
        {
            // Get max value from data
            double maxValue = double.MinValue;

            foreach (string seriesname in seriesName)
            {
                foreach (Dundas.Olap.WebUIControls.DataPoint point in this.seriesCollection[seriesname].Points)
                {
                    // Checking points for empty values support
                    if (!this.IsPointEmpty(point) && !double.IsNaN(point.YValues[index]))
                    {
                        maxValue = System.Math.Max(maxValue, point.YValues[index]);
                    }
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Gets maximum value for all values from the series (All values).
        /// </summary>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Maximum point value in a data series.</returns>
        internal double GetMaxYValueAll(params string[] seriesName)
        {
            // Get max value from data
            double maxValue = double.MinValue;

            foreach (string seriesname in seriesName)
            {
                foreach (Dundas.Olap.WebUIControls.DataPoint point in this.seriesCollection[seriesname].Points)
                {
                    if (!this.IsPointEmpty(point))
                    {
                        foreach (double val in point.YValues)
                        {
                            if (!double.IsNaN(val))
                            {
                                maxValue = System.Math.Max(maxValue, val);
                            }
                        }
                    }
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Gets maximum value from XValues (points values).
        /// </summary>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Maximum point value in a data series.</returns>
        internal double GetMaxXValue(params string[] seriesName)
        {
            // Get max X value from data
            double maxValue = double.MinValue;

            foreach (string seriesname in seriesName)
            {
                foreach (Dundas.Olap.WebUIControls.DataPoint point in this.seriesCollection[seriesname].Points)
                {
                    maxValue = System.Math.Max(maxValue, point.XValue);
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Gets minimal and maximal value from XValues (points values).
        /// </summary>
        /// <param name="min">Minimal value from the serie (output parameter).</param>
        /// <param name="max">Maximal value from serie (output parameter).</param>
        /// <param name="seriesName">Series names.</param>
        internal void GetXRange(out double min, out double max, params string[] seriesName)
        {
            max = double.MinValue;
            min = double.MaxValue;

            foreach (string seriesname in seriesName)
            {
                foreach (Dundas.Olap.WebUIControls.DataPoint point in this.seriesCollection[seriesname].Points)
                {
                    max = System.Math.Max(max, point.XValue);
                    min = System.Math.Min(min, point.XValue);
                }
            }
        }

        /// <summary>
        /// Gets minimal and maximal value from a data point values.
        /// </summary>
        /// <param name="index">Value index for an array of data values.</param>
        /// <param name="min">Minimal value from a data series (output parameter).</param>
        /// <param name="max">Maximal value from a data series (output parameter).</param>
        /// <param name="seriesName">Series names.</param>
        internal void GetYRange(int index, out double min, out double max, params string[] seriesName)
        {
            max = double.MinValue;
            min = double.MaxValue;

            foreach (string seriesname in seriesName)
            {
                foreach (Dundas.Olap.WebUIControls.DataPoint point in this.seriesCollection[seriesname].Points)
                {
                    if (!this.IsPointEmpty(point))
                    {
                        double pointValue = point.YValues[index];

                         if (!double.IsNaN(pointValue))
                         {
                            max = System.Math.Max(max, pointValue);
                            min = System.Math.Min(min, pointValue);
                         }
                    }
                }
            }
        }

        /// <summary>
        /// Gets minimal and maximal value from all data point values.
        /// </summary>
        /// <param name="min">Minimal value from a data series (output parameter).</param>
        /// <param name="max">Maximal value from a data series (output parameter).</param>
        /// <param name="seriesName">Series names.</param>
        internal void GetYRangeAll(out double min, out double max, params string[] seriesName)
        {
            max = double.MinValue;
            min = double.MaxValue;

            foreach (string seriesname in seriesName)
            {
                foreach (Dundas.Olap.WebUIControls.DataPoint point in this.seriesCollection[seriesname].Points)
                {
                    if (!this.IsPointEmpty(point))
                    {
                        foreach (double pointValue in point.YValues)
                        {
                            if (!double.IsNaN(pointValue))
                            {
                                max = System.Math.Max(max, pointValue);
                                min = System.Math.Min(min, pointValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets minimal and maximal value from all data point values of the given series.
        /// </summary>
        /// <param name="seriesCol">Series collection with the series to get values for.</param>
        /// <param name="min">Minimal value from a data series (output parameter).</param>
        /// <param name="max">Maximal value from a data series (output parameter).</param>
        internal void GetYRangeFromSeries(System.Collections.ArrayList seriesCol, out double min, out double max)
        {
            max = double.MinValue;
            min = double.MaxValue;

            foreach (Dundas.Olap.WebUIControls.Series series in seriesCol)
            {
                foreach (Dundas.Olap.WebUIControls.DataPoint point in series.Points)
                {
                    if (!this.IsPointEmpty(point))
                    {
                        foreach (double pointValue in point.YValues)
                        {
                            if (!double.IsNaN(pointValue))
                            {
                                max = System.Math.Max(max, pointValue);
                                min = System.Math.Min(min, pointValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets maximum value from a series, for a stacked chart type.
        /// </summary>
        /// <param name="index">Value index for an array of data values.</param>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Maximum point value in a stacked data series.</returns>
        internal double GetMaxStackedPositiveSum(int index, params string[] seriesName)
        {
            double maxValue = 0;

            // Get the number of point
            int min_col = 0;
            int max_col = GetMaxPointCount(seriesName);

            for (int col = min_col; col < max_col; ++col)
            {
                double positiveStackedValue = 0;
                double localMaxValue = 0;

                foreach (string seriesname in seriesName)
                {
					// Check if series points exist for current indexer col
					if (this.seriesCollection[seriesname].Points.Count > col)
					{
                        ChartTypeRegistry ctr = (ChartTypeRegistry)serviceContainer.GetService(typeof(Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry));
						IChartType chartType = ctr.GetChartType(this.seriesCollection[seriesname].ChartType);

						if (chartType.StackSign)
						{
							// Differentiate between "normal" stacked charts and additioanlly stacked charts 
							if (chartType.Stacked)
							{
								// Handle positive additionally stacked values
								if (this.seriesCollection[seriesname].Points[col].YValues[index] > 0)
								{
									positiveStackedValue += this.seriesCollection[seriesname].Points[col].YValues[index];
								}
							}
							else
							{
								// Handle positive values which are not additionally stacked
								localMaxValue = System.Math.Max(localMaxValue, this.seriesCollection[seriesname].Points[col].YValues[index]);
							}
						}
					}
                }

                positiveStackedValue = System.Math.Max(positiveStackedValue, localMaxValue);
                maxValue = System.Math.Max(maxValue, positiveStackedValue);
            }

            return maxValue;
        }

        /// <summary>
        /// Gets maximum value from the series whose chart type has no stack sign.
        /// </summary>
        /// <param name="index">Value index for an array of data values.</param>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Maximal point value in the data series.</returns>
        internal double GetMaxUnstackedPositive(int index, params string[] seriesName)
        {
            double minValue = 0;
            double localminValue = double.MinValue;

            // Get the number of point
            int min_col = 0;
            int max_col = GetMaxPointCount(seriesName);

            for (int col = min_col; col < max_col; ++col)
            {
                double negativeStackedValue = 0;
                double localMinValue = 0;

                foreach (string seriesname in seriesName)
                {
					// Check if series points exist for current indexer col
					if (this.seriesCollection[seriesname].Points.Count > col)
					{
                        ChartTypeRegistry ctr = (ChartTypeRegistry)serviceContainer.GetService(typeof(Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry));
						IChartType chartType = ctr.GetChartType(this.seriesCollection[seriesname].ChartType);

						if (!chartType.StackSign && !double.IsNaN(this.seriesCollection[seriesname].Points[col].YValues[index]))
						{
							// Differentiate between "normal" stacked charts and additioanlly stacked charts 
							if (chartType.Stacked)
							{
                                localminValue = double.MinValue;
								// Handle additionally stacked values
								negativeStackedValue += this.seriesCollection[seriesname].Points[col].YValues[index];
                                if (negativeStackedValue > localminValue)
                                {
                                    localminValue = negativeStackedValue;
                                }
							}
							else
							{
								// Handle values which are not additionally stacked
								localMinValue = System.Math.Max(localMinValue, this.seriesCollection[seriesname].Points[col].YValues[index]);
							}
						}
                    }
                }

                localminValue = System.Math.Max(localminValue, localMinValue);
                minValue = System.Math.Max(minValue, localminValue);
            }

            return minValue;
        }

        /// <summary>
        /// Gets maximum value from the XValues, for a stacked chart type.
        /// </summary>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Maximum XValue in a stacked data series.</returns>
        internal double GetMaxCumulativeXValue(params string[] seriesName)
        {
            // Get max value from data
            double maxValue = 0;

            // Get the number of point
            int min_col = 0;
            int max_col = GetMaxPointCount(seriesName);

            for (int col = min_col; col < max_col; ++col)
            {
                double stacked = 0;
                foreach (string seriesname in seriesName)
                {
                    if (this.seriesCollection[seriesname].Points.Count > col)
                    {
                        // Value is larget than 0
                        if (this.seriesCollection[seriesname].Points[col].XValue > 0)
                        {
                            stacked += this.seriesCollection[seriesname].Points[col].XValue;
                        }
                    }
                }

                maxValue = System.Math.Max(maxValue, stacked);
            }

            return maxValue;
        }

        /// <summary>
        /// Gets minimum value from a series.
        /// </summary>
        /// <param name="index">Value index for an array of data values.</param>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Minimum point value in a data series.</returns>
        internal double GetMinYValue(int index, params string[] seriesName)
        {
            // Get min value from data
            double minValue = double.MaxValue;

            foreach (string seriesname in seriesName)
            {
                foreach (Dundas.Olap.WebUIControls.DataPoint point in this.seriesCollection[seriesname].Points)
                {
                    if (!this.IsPointEmpty(point))
                    {
                        if (!double.IsNaN(point.YValues[index]))
                        {
                            minValue = System.Math.Min(minValue, point.YValues[index]);
                        }
                    }
                }
            }

            return minValue;
        }

        /// <summary>
        /// Gets minimum value for all values from the series (All values).
        /// </summary>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Minimum point value in a data series.</returns>
        internal double GetMinYValueAll(params string[] seriesName)
        {
            // Get min value from data
            double minValue = double.MaxValue;

            foreach (string seriesname in seriesName)
            {
                foreach (Dundas.Olap.WebUIControls.DataPoint point in this.seriesCollection[seriesname].Points)
                {
                    if (!this.IsPointEmpty(point))
                    {
                        foreach (double val in point.YValues)
                        {
                            if (!double.IsNaN(val))
                            {
                                minValue = System.Math.Min(minValue, val);
                            }
                        }
                    }
                }
            }

            return minValue;
        }

        /// <summary>
        /// Gets minimum value from XValues (points values).
        /// </summary>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Minimum XValue in a data series.</returns>
        internal double GetMinXValue(params string[] seriesName)
        {
            // Get min value from data
            double minValue = double.MaxValue;
            foreach (string seriesname in seriesName)
            {
                foreach (Dundas.Olap.WebUIControls.DataPoint point in this.seriesCollection[seriesname].Points)
                {
                    minValue = System.Math.Min(minValue, point.XValue);
                }
            }
            return minValue;
        }

        /// <summary>
        /// Gets minimum value from a stacked chart, for the series whose chart type has a stack sign.
        /// </summary>
        /// <param name="index">Value index for an array of data values.</param>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Minimum point value in a stacked data series.</returns>
        internal double GetMinStackedNegativeSum(int index, params string[] seriesName)
        {
            double minValue = double.MaxValue;

            // Get the number of point
            int min_col = 0;
            int max_col = GetMaxPointCount(seriesName);

            for (int col = min_col; col < max_col; ++col)
            {
                double negativeStackedValue = 0;
                double localMinValue = 0;
                foreach (string seriesname in seriesName)
                {
                    // Check if series points exist for current indexer col
                    if (this.seriesCollection[seriesname].Points.Count > col)
                    {
                        ChartTypeRegistry ctr = (ChartTypeRegistry)serviceContainer.GetService(typeof(Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry));
                        IChartType chartType = ctr.GetChartType(this.seriesCollection[seriesname].ChartType);

                        if (chartType.StackSign && !double.IsNaN(this.seriesCollection[seriesname].Points[col].YValues[index]))
                        {
                            if (chartType.Stacked)
                            {
                                // Handle negative additionally stacked values
                                if (this.seriesCollection[seriesname].Points[col].YValues[index] < 0)
                                {
                                    negativeStackedValue += this.seriesCollection[seriesname].Points[col].YValues[index];
                                }
                            }
                            else
                            {
                                // Handle negative values which are not additionally stacked
                                localMinValue = System.Math.Min(localMinValue, this.seriesCollection[seriesname].Points[col].YValues[index]);
                            }
                        }
                    }
                }

                negativeStackedValue = System.Math.Min(negativeStackedValue, localMinValue);
                if (negativeStackedValue == 0 && this.seriesCollection[seriesName[0]].Points.Count > 0)
                {
                    // No negative values: use the last value of the first series
                    negativeStackedValue = this.seriesCollection[seriesName[0]].Points[this.seriesCollection[seriesName[0]].Points.Count - 1].YValues[index];
                }
                minValue = System.Math.Min(minValue, negativeStackedValue);
            }

            return minValue;
        }

        /// <summary>
        /// Gets minimum value from the series whose chart type has no stack sign.
        /// </summary>
        /// <param name="index">Value index for an arry of data values.</param>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Minimum point value in the data series.</returns>
        internal double GetMinUnstackedNegative(int index, params string[] seriesName)
        {
            double minValue = double.MaxValue;
            double localMinValue = double.MaxValue;

            // Get the number of point
            int min_col = 0;
            int max_col = GetMaxPointCount(seriesName);

            for (int col = min_col; col < max_col; ++col)
            {
                double negativeStackedValue = 0;
                double unstackedMinValue = 0;
                localMinValue = double.MaxValue;
                foreach (string seriesname in seriesName)
                {
					// Check if series points exist for current indexer col
					if (this.seriesCollection[seriesname].Points.Count > col)
					{
                        ChartTypeRegistry ctr = (ChartTypeRegistry)serviceContainer.GetService(typeof(Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry));
						IChartType chartType = ctr.GetChartType(this.seriesCollection[seriesname].ChartType);

						if (!chartType.StackSign && !double.IsNaN(this.seriesCollection[seriesname].Points[col].YValues[index]))
						{
							// Differentiate between "normal" stacked charts and additioanlly stacked charts 
							if (chartType.Stacked)
							{
								// Handle negative additionally stacked values
								if (this.seriesCollection[seriesname].Points[col].YValues[index] < 0)
								{
									negativeStackedValue += this.seriesCollection[seriesname].Points[col].YValues[index];
									if (negativeStackedValue < localMinValue)
									{
										localMinValue = negativeStackedValue;
									}
								}
							}
							else
							{
								// Handle negative values which are not additionally stacked
								unstackedMinValue = System.Math.Min(unstackedMinValue, this.seriesCollection[seriesname].Points[col].YValues[index]);
							}
						}
                    }
                }

                localMinValue = System.Math.Min(unstackedMinValue, localMinValue);
                minValue = System.Math.Min(minValue, localMinValue);
            }

            return minValue;
        }

        /// <summary>
        /// Gets minimum value from the XValues, for a stacked chart type.
        /// </summary>
        /// <param name="seriesName">Series names.</param>
        /// <returns>Minimum stacked XValue in the data series.</returns>
        internal double GetMinCumulativeXValue(params string[] seriesName)
        {
            double minValue = 0;

            // Get the number of point
            int min_col = 0;
            int max_col = GetMaxPointCount(seriesName);

            for (int col = min_col; col < max_col; ++col)
            {
                double stacked = 0;
                foreach (string seriesname in seriesName)
                {
                    // Value is less than 0
                    if (this.seriesCollection[seriesname].Points.Count > col && this.seriesCollection[seriesname].Points[col].XValue < 0)
                    {
                        stacked += this.seriesCollection[seriesname].Points[col].XValue;
                    }
                }

                minValue = System.Math.Min(minValue, stacked);
            }

            return minValue;
        }

        /// <summary>
        /// Gets the largest percentage of the positive values (or of all values, if onlyPositive is false)
        /// in the sum of the first Y values of each point.
        /// </summary>
        /// <param name="onlyPositive">Calculations are provided for the positive double values if true, and all values if false.</param>
        /// <param name="index">Value index; the first Y value of each point is used.</param>
        /// <param name="seriesName">Names of the series on the chart to be processed.</param>
        /// <returns>The largest percentage found.</returns>
        internal double GetMaxPositivePercent(bool onlyPositive, int index, params string[] seriesName)
        {
            double maxPositiveVal = 0;

            Dundas.Olap.WebUIControls.Series[] chartSeries = new Dundas.Olap.WebUIControls.Series[seriesName.Length];
            int index2 = 0;
            foreach(string name in seriesName)
            {
                chartSeries[index2] = this.seriesCollection[name];
                index2++;
            }

            try
            {
                for (int col = 0; col < this.seriesCollection[seriesName[0]].Points.Count; ++col)
                {
                    double sum = 0;            
                    double onlyPosSum = 0;

                    // Distribute the sum according to the input parameter onlyPositive
                    foreach (Dundas.Olap.WebUIControls.Series ser in chartSeries)
                    {
                        if (onlyPositive)
                        {
                            sum += System.Math.Abs(ser.Points[col].YValues[0]);
                        }
                        else
                        {
                            sum += ser.Points[col].YValues[0];
                        }

                        if (ser.Points[col].YValues[0] > 0 || (!onlyPositive))
                        {
                            onlyPosSum += ser.Points[col].YValues[0];
                        }
                    }

                    // Calculate the sum so far
                    sum = System.Math.Abs(sum);
                    if (sum != 0)
                    {
                        maxPositiveVal = System.Math.Max(maxPositiveVal, (onlyPosSum / sum) * 100); 
                    }
                }
            }
            catch (Exception)
            {
                throw new InvalidOperationException(StringDecoder.a("ᒱᓞᓗᓍᓛᓎᓍᒉᓙᓎᓛᓌᓎᓗᓝᒉᓜᓝᓊᓌᓔᓎᓍᒉᓜᓎᓛᓒᓎᓜᒉᓖᓞᓜᓝᒉᓑᓊᓟᓎᒉᓝᓑᓎᒉᓜᓊᓖᓎᒉᓗᓞᓖᓋᓎᓛᒉᓘᓏᒉᓙᓘᓒᓗᓝᓜᒗ"));
            }
            return maxPositiveVal;
        }

        /// <summary>
        /// Gets the smallest percentage of the negative values (or of all values, if onlyPositive is false)
        /// in the sum of the first Y values of each point.
        /// </summary>
        /// <param name="onlyPositive">Calculations are provided for the negative double values if true, and all values if false.</param>
        /// <param name="index">Value index; the first Y value of each point is used.</param>
        /// <param name="seriesName">Names of the series on the chart to be processed.</param>
        /// <returns>The smallest percentage found.</returns>
        internal double GetMinNegativePercent(bool onlyPositive, int index, params string[] seriesName)
        {
            double minNegativeVal = 0;

            Dundas.Olap.WebUIControls.Series[] chartSeries = new Dundas.Olap.WebUIControls.Series[seriesName.Length];
            int index2 = 0;
            foreach(string name in seriesName)
            {
                chartSeries[index2] = this.seriesCollection[name];
                index2++;
            }

            try
            {
                for (int col = 0; col < this.seriesCollection[seriesName[0]].Points.Count; ++col)
                {
                    double sum = 0;
                    double onlyNeg = 0;

                    // Distribute the sum according to the input parameter onlyPositive
                    foreach (Dundas.Olap.WebUIControls.Series ser in chartSeries)
                    {
                        if (onlyPositive)
                        {
                            sum += System.Math.Abs(ser.Points[col].YValues[0]);
                        }
                        else
                        {
                            sum += ser.Points[col].YValues[0];
                        }

                        if (ser.Points[col].YValues[0] < 0 || (!onlyPositive))
                        {
                            onlyNeg += ser.Points[col].YValues[0];
                        }
                    }          

                    // Calculate the sum so far
                    sum = System.Math.Abs(sum);
                    if (sum != 0)
                    {
                        minNegativeVal = System.Math.Min(minNegativeVal, (onlyNeg / sum) * 100); 
                    }
                }
            }
            catch (Exception)
            {
                throw new InvalidOperationException(StringDecoder.a("ᒱᓞᓗᓍᓛᓎᓍᒉᓙᓎᓛᓌᓎᓗᓝᒉᓜᓝᓊᓌᓔᓎᓍᒉᓜᓎᓛᓒᓎᓜᒉᓖᓞᓜᓝᒉᓑᓊᓟᓎᒉᓝᓑᓎᒉᓜᓊᓖᓎᒉᓗᓞᓖᓋᓎᓛᒉᓘᓏᒉᓙᓘᓒᓗᓝᓜᒗ"));
            }
            return minNegativeVal;
        }
        #endregion

        public Dundas.Olap.WebUIControls.SeriesCollection Series
        {
            get { return seriesCollection; }
        }

        public Dundas.Olap.WebUIControls.ChartColorPalette Palette
        {
            get { return palette; }
        }

        public void SetPalette(Dundas.Olap.WebUIControls.ChartColorPalette value)
        {
            palette = value;
        }

        public void SetCustomColors(System.Drawing.Color[] colors)
        {
            paletteCustomColors = colors;
        }

        public System.Drawing.Color[] PaletteCustomColors
        {
            get { return paletteCustomColors; }
        }
    }

    #endregion
}
