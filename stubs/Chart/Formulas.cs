// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo): plain object model and a System.Drawing renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web.UI;
using System.Web.UI.WebControls;
using ChartCommands;
using Dundas.Olap.WebUIControls;
using Dundas.Charting.WebControl.ChartTypes;
using Dundas.Charting.WebControl.Utilities;
using System.Globalization;
using System.Linq;

namespace ChartCommands
{
    /// <summary>Base of the formula modules: moving averages, input checks and error texts.</summary>
    public class FormulaBase
    {
        public virtual string Name { get { return GetType().Name; } }
        public string PeriodFormatError { get; set; } = "Formula period is not a valid number. ";
        public string InvalidError { get; set; } = "Invalid input: ";
        public string FormulaError { get; set; } = " The formula needs X values and the Y values it works on.";
        public string InvalidErrorLabels { get; set; } = "Invalid labels.";
        public string InvalidErrorPeriod { get; set; } = "Invalid period.";
        // messages of the obfuscated module: wrong series count, its hint, and a bad parameter
        public string ij { get; set; } = "Wrong number of input series.";
        public string ik { get; set; } = "Check the input and output series of the formula.";
        public string io { get; set; } = "Invalid formula parameter. ";

        public virtual void Formula(string formulaName, double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList, out string[][] outLabels)
        {
            outputValues = null;
            outLabels = null;
        }

        /// <summary>All input arrays up to the given Y index have as many values as the X values.</summary>
        public void ValidateInputValue(double[][] inputValues, int yCount)
        {
            if (inputValues.Length <= yCount) throw new ArgumentException(InvalidError + FormulaError);
            for (int i = 1; i <= yCount; i++)
                if (inputValues[i].Length != inputValues[0].Length) throw new ArgumentException("The input series must have the same number of points.");
        }
        public void a(double[][] inputValues, int yCount) { ValidateInputValue(inputValues, yCount); }

        /// <summary>Simple moving average; with a soft start the first values average what is there.</summary>
        public void PerformSimpleMovingAverages(double[] values, out double[] result, int period, bool softStart)
        {
            if (period <= 0) throw new InvalidOperationException(InvalidErrorPeriod);
            int n = values.Length;
            int first = softStart ? 0 : period - 1;
            result = new double[Math.Max(0, n - first)];
            double sum = 0;
            for (int i = 0; i < n; i++)
            {
                sum += values[i];
                if (i >= period) sum -= values[i - period];
                if (i >= first) result[i - first] = sum / Math.Min(i + 1, period);
            }
        }
        public void PerformMovingAverages(double[] values, out double[] result, int period, bool softStart) { PerformSimpleMovingAverages(values, out result, period, softStart); }
        public void a(double[] values, out double[] result, int period, bool softStart) { PerformSimpleMovingAverages(values, out result, period, softStart); }

        /// <summary>Exponential moving average (smoothing 2/(period+1)), started from the simple average of the first period.</summary>
        public void PerformExponentialMovingAverages(double[] values, out double[] result, int period, bool startFromFirst)
        {
            if (period <= 0) throw new InvalidOperationException(InvalidErrorPeriod);
            int n = values.Length;
            double k = 2.0 / (period + 1);
            if (startFromFirst)
            {
                result = new double[n];
                for (int i = 0; i < n; i++) result[i] = i == 0 ? values[0] : values[i] * k + result[i - 1] * (1 - k);
                return;
            }
            result = new double[Math.Max(0, n - period + 1)];
            if (result.Length == 0) return;
            double ema = 0;
            for (int i = 0; i < period; i++) ema += values[i];
            ema /= period;
            result[0] = ema;
            for (int i = period; i < n; i++) { ema = values[i] * k + ema * (1 - k); result[i - period + 1] = ema; }
        }
        public void b(double[] values, out double[] result, int period, bool startFromFirst) { PerformExponentialMovingAverages(values, out result, period, startFromFirst); }
    }

    /// <summary>Typical price of the price series: X values and (high + low + close) / 3 (or the single Y values).</summary>
    public class IndicatorCalculator
    {
        public void f(double[][] inputValues, out double[][] results, string[] parameterList, string[] extraParameterList)
        {
            results = new double[2][];
            results[0] = inputValues[0];
            if (inputValues.Length >= 5)
            {
                results[1] = new double[inputValues[0].Length];
                for (int i = 0; i < results[1].Length; i++) results[1][i] = (inputValues[1][i] + inputValues[2][i] + inputValues[4][i]) / 3.0;
            }
            else results[1] = inputValues[inputValues.Length - 1];
        }
    }

    /// <summary>The financial formulas of the data manipulator that the stand-in computes itself.</summary>
    internal class StandardFormulas : FormulaBase
    {
        public override string Name { get { return "Standard"; } }

        private static int Param(string[] p, int i, int dflt)
        {
            int v;
            return p != null && p.Length > i && int.TryParse(p[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : dflt;
        }
        private static double ParamD(string[] p, int i, double dflt)
        {
            double v;
            return p != null && p.Length > i && double.TryParse(p[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : dflt;
        }
        private static double[] Tail(double[] x, int length) { return x.Skip(x.Length - length).ToArray(); }

        public override void Formula(string name, double[][] input, out double[][] output, string[] parameters, string[] extra, out string[][] outLabels)
        {
            outLabels = null;
            output = null;
            bool startFromFirst = extra != null && extra.Length > 0 && string.Compare(extra[0], "true", true) == 0;
            int period = Param(parameters, 0, 2);
            double[] r;
            switch (name.ToUpperInvariant())
            {
                case "MOVINGAVERAGE":
                    PerformSimpleMovingAverages(input[1], out r, period, startFromFirst);
                    output = new[] { Tail(input[0], r.Length), r };
                    break;
                case "EXPONENTIALMOVINGAVERAGE":
                    PerformExponentialMovingAverages(input[1], out r, period, startFromFirst);
                    output = new[] { Tail(input[0], r.Length), r };
                    break;
                case "WEIGHTEDMOVINGAVERAGE":
                    r = new double[Math.Max(0, input[1].Length - period + 1)];
                    for (int i = 0; i < r.Length; i++)
                    {
                        double s = 0, w = 0;
                        for (int j = 0; j < period; j++) { s += input[1][i + j] * (j + 1); w += j + 1; }
                        r[i] = s / w;
                    }
                    output = new[] { Tail(input[0], r.Length), r };
                    break;
                case "TRIANGULARMOVINGAVERAGE":
                    double[] first;
                    PerformSimpleMovingAverages(input[1], out first, (period + 1) / 2, false);
                    PerformSimpleMovingAverages(first, out r, (period + 1) / 2, false);
                    output = new[] { Tail(input[0], r.Length), r };
                    break;
                case "STANDARDDEVIATION":
                case "BOLLINGERBANDS":
                case "ENVELOPES":
                    double[] avg;
                    PerformSimpleMovingAverages(input[1], out avg, period, false);
                    double[] dev = new double[avg.Length];
                    for (int i = 0; i < avg.Length; i++)
                    {
                        double s = 0;
                        for (int j = 0; j < period; j++) { double d = input[1][i + j] - avg[i]; s += d * d; }
                        dev[i] = Math.Sqrt(s / period);
                    }
                    double[] x = Tail(input[0], avg.Length);
                    if (name.ToUpperInvariant() == "STANDARDDEVIATION") { output = new[] { x, dev }; break; }
                    double width = ParamD(parameters, 1, name.ToUpperInvariant() == "ENVELOPES" ? 10 : 2);
                    double[] top = new double[avg.Length], bottom = new double[avg.Length];
                    for (int i = 0; i < avg.Length; i++)
                    {
                        double d = name.ToUpperInvariant() == "ENVELOPES" ? avg[i] * width / 100 : dev[i] * width;
                        top[i] = avg[i] + d; bottom[i] = avg[i] - d;
                    }
                    output = new[] { x, top, bottom };
                    break;
                case "MEDIANPRICE":
                    output = new[] { input[0], input[1].Select((h, i) => (h + input[2][i]) / 2).ToArray() };
                    break;
                case "TYPICALPRICE":
                    output = new[] { input[0], input[1].Select((h, i) => (h + input[2][i] + input[3][i]) / 3).ToArray() };
                    break;
                case "WEIGHTEDCLOSE":
                    output = new[] { input[0], input[1].Select((h, i) => (h + input[2][i] + 2 * input[3][i]) / 4).ToArray() };
                    break;
                case "PERFORMANCE":
                    output = new[] { input[0], input[1].Select(v => input[1][0] == 0 ? 0 : (v - input[1][0]) / input[1][0] * 100).ToArray() };
                    break;
                case "FORECASTING":
                    // The chart library reads this formula's parameters as regression type,
                    // period, approximation error and forecast error (for example
                    // "Linear,40,false,false"), and it can also fill upper and lower bound values.
                    // This stub ignores parameter 0, so the fit is always a straight line, and it
                    // returns only the forecast, so output names after the first (such as
                    // "Forecast:Y2, Forecast:Y3") get no points here.
                    int n = input[1].Length, ahead = Param(parameters, 1, n / 2);
                    double mx = input[0].Average(), my = input[1].Average(), sxy = 0, sxx = 0;
                    for (int i = 0; i < n; i++) { sxy += (input[0][i] - mx) * (input[1][i] - my); sxx += (input[0][i] - mx) * (input[0][i] - mx); }
                    double slope = sxx == 0 ? 0 : sxy / sxx, step = n > 1 ? (input[0][n - 1] - input[0][0]) / (n - 1) : 1;
                    double[] fx = new double[n + ahead], fy = new double[n + ahead];
                    for (int i = 0; i < fx.Length; i++) { fx[i] = i < n ? input[0][i] : input[0][n - 1] + step * (i - n + 1); fy[i] = my + slope * (fx[i] - mx); }
                    output = new[] { fx, fy };
                    break;
            }
        }
    }
}

namespace Dundas.Olap.WebUIControls
{
    /// <summary>Formula input and output on the chart's series.</summary>
    public class FormulaData
    {
        internal Chart chart;
        public SeriesCollection Series { get { return chart == null ? null : chart.Series; } set { } }

        /// <summary>Puts stacked result series in the area of their first source series.</summary>
        public void UpdateSeriesArea(Series[] stackedSeries)
        {
            if (stackedSeries.Length == 0) return;
            foreach (Series s in stackedSeries) s.ChartArea = stackedSeries[0].ChartArea;
        }
    }

    /// <summary>Financial formulas over the chart's series ("Series:Y2" names), through the formula modules.</summary>
    public class DataManipulator : FormulaData
    {
        private readonly List<FormulaBase> modules = new List<FormulaBase> { new StandardFormulas(), new FormulaLibrary(), new IndicatorFormulas() };

        public DataManipulator() { }
        internal DataManipulator(Chart chart) { this.chart = chart; }

        public bool StartFromFirst { get; set; }

        public void FormulaFinancial(FinancialFormula formula, string parameters, string inputSeries, string outputSeries)
        {
            Formula(formula.ToString(), parameters, inputSeries, outputSeries);
        }

        /// <summary>Runs a formula of any module: reads the input values, writes the result points to the output series.</summary>
        public void Formula(string formulaName, string parameters, string inputSeries, string outputSeries)
        {
            List<KeyValuePair<Series, int>> inputs = Parse(inputSeries, false);
            if (inputs.Count == 0) throw new ArgumentException("No input series for formula " + formulaName + ".");
            Series first = inputs[0].Key;
            double[][] values = new double[inputs.Count + 1][];
            values[0] = first.Points.Select((p, i) => first.XValueIndexed || p.XValue == 0 ? i + 1.0 : p.XValue).ToArray();
            for (int i = 0; i < inputs.Count; i++)
                values[i + 1] = inputs[i].Key.Points.Select(p => p.YValues[Math.Min(inputs[i].Value, p.YValues.Length - 1)]).ToArray();
            string[] plist = string.IsNullOrEmpty(parameters) ? new string[0] : parameters.Split(',').Select(s => s.Trim()).ToArray();
            string[] extra = { StartFromFirst.ToString(CultureInfo.InvariantCulture) };

            double[][] result = null;
            string[][] labels;
            foreach (FormulaBase module in modules)
            {
                module.Formula(formulaName, values, out result, plist, extra, out labels);
                if (result != null) break;
            }
            if (result == null) throw new NotSupportedException("Formula " + formulaName + " is not available.");

            List<KeyValuePair<Series, int>> outputs = Parse(outputSeries, true);
            for (int o = 0; o < outputs.Count && o + 1 < result.Length; o++)
            {
                Series s = outputs[o].Key;
                int y = outputs[o].Value;
                if (y == 0) s.Points.Clear();
                for (int i = 0; i < result[0].Length; i++)
                {
                    DataPoint p;
                    if (y == 0) { p = new DataPoint(s); s.Points.Add(p); }
                    else if (i < s.Points.Count) p = s.Points[i];
                    else continue;
                    p.XValue = result[0][i];
                    if (p.YValues.Length <= y) p.ResizeYValues(y + 1);
                    double v = result[o + 1][i];
                    p.YValues[y] = double.IsNaN(v) ? 0 : v;
                    if (double.IsNaN(v)) p.Empty = true;
                }
            }
        }

        /// <summary>
        /// "Series1:Y2, Series2" into the series and the Y value index; output series are created when missing.
        /// A name may hold commas (the OLAP chart's "Amount, Bikes") when it ends with its ":Y" or names a series.
        /// </summary>
        private List<KeyValuePair<Series, int>> Parse(string names, bool create)
        {
            List<KeyValuePair<Series, int>> list = new List<KeyValuePair<Series, int>>();
            foreach (string chunk in System.Text.RegularExpressions.Regex.Split(names.Replace("\\,", "\u0001"), @"(?<=:[Yy]\d*)\s*,"))
            foreach (string raw in chunk.Contains(":") || chart.Series.GetIndex(chunk.Trim()) >= 0 ? new[] { chunk } : chunk.Split(','))
            {
                string item = raw.Replace("\u0001", ",").Trim();
                if (item.Length == 0) continue;
                int colon = item.LastIndexOf(':');
                string name = colon > 0 ? item.Substring(0, colon) : item;
                int y = 0;
                if (colon > 0)
                {
                    string v = item.Substring(colon + 1).Trim().ToUpperInvariant();
                    y = v == "Y" ? 0 : int.Parse(v.Substring(1), CultureInfo.InvariantCulture) - 1;
                }
                int index = chart.Series.GetIndex(name);
                if (index < 0)
                {
                    if (!create) throw new ArgumentException("Series '" + name + "' was not found.");
                    chart.Series.Add(new Series(name));
                    index = chart.Series.GetIndex(name);
                }
                list.Add(new KeyValuePair<Series, int>(chart.Series[index], y));
            }
            return list;
        }

        /// <summary>The series' points as a table (X and Y columns), one table per series.</summary>
        public System.Data.DataSet InternalGetData(Series[] series)
        {
            System.Data.DataSet set = new System.Data.DataSet();
            foreach (Series s in series)
            {
                System.Data.DataTable t = set.Tables.Add(s.Name);
                t.Columns.Add("X", typeof(double));
                for (int y = 0; y < s.YValuesPerPoint; y++) t.Columns.Add(y == 0 ? "Y" : "Y" + (y + 1), typeof(double));
                foreach (DataPoint p in s.Points)
                {
                    object[] row = new object[s.YValuesPerPoint + 1];
                    row[0] = p.XValue;
                    for (int y = 0; y < s.YValuesPerPoint && y < p.YValues.Length; y++) row[y + 1] = p.YValues[y];
                    t.Rows.Add(row);
                }
            }
            return set;
        }
    }
}
