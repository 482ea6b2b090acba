/*
 * Computes chart technical indicators from jagged arrays of series, where index 0 holds the x
 * values and the later entries hold y series, and returns two arrays: x positions and indicator
 * values. Formula upper-cases the requested name, hands the work to one private routine per
 * indicator, and turns index errors and negative-size errors into InvalidOperationException
 * messages about series counts. Each routine checks its series count, parses its period from
 * parameterList, builds helper series, and passes them through the moving-average helpers of the
 * base class. Every routine except SMA falls back to a default period when parsing fails. The
 * output arrays are shorter than the input, so each routine's index offsets decide which input x
 * value each result is plotted at, and they must agree with how many leading points the averaging
 * helpers leave out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Linq;

namespace ChartCommands
{
    /// <summary>
    /// Each indicator routine takes inputValues with x values at index 0 and checks the number of
    /// series itself. Because outputValues is an out parameter, every routine must assign it on
    /// each path that does not throw.
    /// </summary>
    internal class FormulaLibrary : FormulaBase
    {
        #region Overriden Methods
        /// <summary>
        /// This is a fixed identifier for this library. The names passed to Formula are matched by
        /// their own switch, so changing this string does not change which routine runs.
        /// </summary>
        public override string Name
        {
            get
            {
                return "TECHINDICATORS";
            }
        }
        #endregion

        #region Formula Techinical Indicators

        /// <summary>
        /// Simple Moving Average
        /// </summary>
        /// <param name="inputValues">Base Input value</param>
        /// <param name="outputValues">Output To Be Plotted</param>
        /// <param name="parameterList">Period as a array of string</param>
        /// <param name="extraParameterList">Selects only the start of interval that has data points</param>
        private void SMAFormula(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            // Expects exactly two series, x values and y values, of equal length and with at least
            // avgPeriod points. The period is parsed before any of these checks run.
            int inputLength = inputValues.Length;
            int avgPeriod;
            bool softStart;

            // read period
            try
            {
                // InvariantInfo fixes the number format regardless of the server culture. The
                // default integer style still allows a sign and surrounding white space.
                avgPeriod = int.Parse(parameterList[0], NumberFormatInfo.InvariantInfo);
            }
            catch (Exception exc)
            {
                // A parse failure that carries the standard English format message gets the bare
                // PeriodFormatError. Any other failure, such as an empty parameterList, an int
                // overflow or a translated message, gets the exception text appended.
                if (exc.Message == "Input string was not in a correct format.")
                {
                    throw new InvalidOperationException(PeriodFormatError);
                }
                else
                    throw new InvalidOperationException(PeriodFormatError + exc.Message);
            }
            // Zero and negative periods are rejected. Unlike the other routines, SMA has no
            // default period, so a bad period always throws.
            if (avgPeriod <= 0)
            {
                throw new InvalidOperationException("Period value for formula must be greater than zero");
            }
            // Boolean.Parse accepts only True or False, ignoring case. Other text throws
            // FormatException, which Formula passes through untranslated. An empty
            // extraParameterList throws IndexOutOfRangeException, which Formula reports as a
            // series-count error.
            softStart = System.Boolean.Parse(extraParameterList[0]);
            if (inputLength != 2)
            {
                throw new ArgumentException(InvalidError + "ValueFormulaError" + FormulaError);
            }

            // Equal lengths let the x and y arrays be indexed with the same position in the loop
            // below.
            if (inputValues[0].Length != inputValues[1].Length)
            {
                throw new ArgumentException(InvalidErrorLabels);
            }
            // Example: 5 points with period 10 fail here rather than producing an empty line.
            if (inputValues[0].Length < avgPeriod)
            {
                throw new ArgumentException(InvalidErrorPeriod);
            }

            outputValues = new double[2][];
            // The helper fills outputValues[1] directly, and its length decides how many x values
            // are copied below.
            PerformSimpleMovingAverages(inputValues[1], out outputValues[1], avgPeriod, softStart);
            outputValues[0] = new double[outputValues[1].Length];
            for (int i = 0; i < outputValues[1].Length; i++)
            {
                // With softStart the results line up with the input from its first point.
                if (softStart)
                {
                    outputValues[0][i] = inputValues[0][i];
                }
                else
                {
                    // Without softStart, result i is placed at x[i + avgPeriod − 1], the last
                    // point of its window. For example, period 3 puts result 0 at x[2]. This mode
                    // relies on the helper returning at most n − avgPeriod + 1 values.
                    outputValues[0][i] = inputValues[0][i + avgPeriod - 1];
                }
            }
        }
        /// <summary>
        /// Average True Range
        /// </summary>
        /// <param name="inputValues">Base Input Value</param>
        /// <param name="outputValues">Output To Be Plotted</param>
        /// <param name="parameterList">Period as a array of string</param>
        /// <param name="extraParameterList">Extra parameter list</param>
        private void ATRFormula(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            // Expects four series: x, then three y series. The true range uses series 1 and 2 at
            // the current point and series 3 at the previous point.
            int inputLength = inputValues.Length;
            if (inputLength != 4)
            {
                throw new ArgumentException(InvalidError + "ValueFormulaError" + FormulaError);
            }

            // The base-class check is given 3, the index of the last y series.
            ValidateInputValue(inputValues, 3);

            int period;
            try
            {
                period = int.Parse(parameterList[0], NumberFormatInfo.InvariantInfo);
            }
            catch (Exception)
            {
                // Any parse failure, including a missing parameter, gives period 14 instead of an
                // error.
                period = 14;
            }
            if (period <= 0)
            {
                throw new InvalidOperationException("Period value for formula must be greater than zero");
            }
            // There is one true-range value per point after the first, because each value needs
            // the previous point. With no points at all, the size is −1 and the allocation throws
            // OverflowException, which Formula reports as a series-count error.
            double[] trueRange = new double[inputValues[0].Length - 1];
            double ar, ah, bh;
            for (int i = 1; i < inputValues[0].Length; i++)
            {
                // The true range is the largest of the current gap between series 1 and 2 and the
                // distances from the previous series-3 value to each of them. For example, 12 and
                // 10 after a previous 9 give max(2, 3, 1) = 3.
                ar = Math.Abs(inputValues[1][i] - inputValues[2][i]);
                ah = Math.Abs(inputValues[3][i - 1] - inputValues[1][i]);
                bh = Math.Abs(inputValues[3][i - 1] - inputValues[2][i]);
                trueRange[i - 1] = Math.Max(Math.Max(ar, ah), bh);
            }
            outputValues = new double[2][];
            // trueRange[m] belongs to input point m + 1, so a window over the first period entries
            // ends at input period. Example: 20 points with period 14 give 19 true ranges and 6 x
            // values, x[14] through x[19]. Fewer points than period throws OverflowException here.
            outputValues[0] = new double[inputValues[0].Length - period];
            PerformMovingAverages(trueRange, out outputValues[1], period, false);
            for (int i = period; i < inputValues[0].Length; i++)
            {
                outputValues[0][i - period] = inputValues[0][i];
            }
        }
        /// <summary>
        /// Commodity Channel Indicator
        /// </summary>
        /// <param name="inputValues">Base Input Value</param>
        /// <param name="outputValues">Output To Be Plotted</param>
        /// <param name="parameterList">Period as a array of string</param>
        /// <param name="extraParameterList">Extra parameter list</param>
        private void CCIFormula(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            // Four series are required. Series 1, 2 and 3 are averaged into one typical value per
            // point.
            int inputLength = inputValues.Length;
            if (inputLength != 4)
            {
                throw new ArgumentException(InvalidError + "ValueFormulaError" + FormulaError);
            }
            ValidateInputValue(inputValues, 3);
            int period;
            try
            {
                period = int.Parse(parameterList[0], NumberFormatInfo.InvariantInfo);
            }
            catch (Exception)
            {
                // A missing or unparsable period falls back to 10.
                period = 10;
            }
            if (period <= 0)
            {
                throw new InvalidOperationException("Period value for formula must be greater than zero");
            }
            // typical price (high + low + close) / 3 against its moving average, in units of 0.015 mean deviations
            double[] typicalPrice = new double[inputValues[0].Length];
            for (int i = 0; i < typicalPrice.Length; i++)
            {
                typicalPrice[i] = (inputValues[1][i] + inputValues[2][i] + inputValues[3][i]) / 3;
            }
            double[] average;
            // Only the count of averages is used to size the output. Each average i is treated as
            // covering typical prices i through i + period − 1, and the loops below index on that
            // basis.
            PerformSimpleMovingAverages(typicalPrice, out average, period, false);
            outputValues = new double[2][];
            outputValues[0] = new double[average.Length];
            outputValues[1] = new double[average.Length];
            {
                // Mean deviation divides each absolute distance by period as it accumulates, which
                // gives the mean over the window. For a flat window it is zero, and the double
                // division then yields NaN or infinity rather than throwing.
                double meanDeviation;
                for (int i = 0; i < average.Length; i++)
                {
                    meanDeviation = 0;
                    for (int j = i; j < i + period; j++)
                    {
                        meanDeviation += Math.Abs(typicalPrice[j] - average[i]) / period;
                    }
                    // Example with period 3: result 0 covers typical prices 0 to 2 and is plotted
                    // at x[2], comparing typical price 2 with that window's average.
                    outputValues[0][i] = inputValues[0][i + period - 1];
                    outputValues[1][i] = (typicalPrice[i + period - 1] - average[i]) / (0.015 * meanDeviation);
                }
            }
        }
        /// <summary>
        /// Cumulative Average Formula
        /// </summary>
        /// <param name="inputValues">Base Input Value</param>
        /// <param name="outputValues">Output To Be Plotted</param>
        /// <param name="parameterList">Period as a array of string</param>
        /// <param name="extraParameterList">Extra parameter list</param>
        private void AccumulativeAverageFormula(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            // Expects three series: x plus two y series. Their difference is smoothed twice and
            // then summed over a window.
            int inputLength = inputValues.Length;
            if (inputLength != 3)
            {
                throw new ArgumentException(InvalidError + "ValueFormulaError" + FormulaError);
            }
            ValidateInputValue(inputValues, 2);
            int avgPeriod;
            try
            {
                avgPeriod = int.Parse(parameterList[0], NumberFormatInfo.InvariantInfo);
            }
            catch (Exception)
            {
                // The window defaults to 25 points when the first parameter is missing or
                // unparsable.
                avgPeriod = 25;
            }
            if (avgPeriod <= 0)
            {
                throw new InvalidOperationException("Period value for formula must be greater than zero");
            }
            int smoothingTimes;
            try
            {
                smoothingTimes = int.Parse(parameterList[1], NumberFormatInfo.InvariantInfo);
            }
            catch (Exception)
            {
                // The smoothing count defaults to 9 and serves as the EMA period for both passes
                // below.
                smoothingTimes = 9;
            }
            if (smoothingTimes <= 0)
            {
                throw new InvalidOperationException("Period value for formula must be greater than zero");
            }
            double[] prova = new double[inputValues[0].Length];
            for (int i = 0; i < inputValues[0].Length; i++)
            {
                // Each entry is series 1 minus series 2 at the same point.
                prova[i] = inputValues[1][i] - inputValues[2][i];
            }
            double[] y;
            double[] z;
            PerformExponentialMovingAverages(prova, out y, smoothingTimes, false);
            // The second pass smooths the first pass's output, so z lags y by another smoothing
            // window.
            PerformExponentialMovingAverages(y, out z, smoothingTimes, false);
            outputValues = new double[2][];
            // The output is sized from z's length while the loop counts from the input length.
            // Both give n − 2s − avgPeriod + 3 when each EMA pass returns s − 1 fewer values than
            // it receives.
            outputValues[0] = new double[z.Length - avgPeriod + 1];
            outputValues[1] = new double[z.Length - avgPeriod + 1];
            int j = 0;
            double temporary = 0;
            // The loop starts where the oldest point of the first window maps to z[0]. With s = 9
            // and avgPeriod 25, i begins at 40 and k at 16, reading y[8] and z[0].
            for (int i = 2 * smoothingTimes - 3 + avgPeriod; i < inputValues[0].Length; i++)
            {
                outputValues[0][j] = inputValues[0][i];
                temporary = 0;
                for (int k = i - avgPeriod + 1; k <= i; k++)
                {
                    // y[m] is treated as input point m + s − 1 and z[m] as input point m + 2s − 2,
                    // so both terms refer to point k. Each result sums the ratio of single to
                    // double smoothing over the last avgPeriod points.
                    temporary += (y[k - smoothingTimes + 1] / z[k - 2 * smoothingTimes + 2]);
                }
                outputValues[1][j] = temporary;
                j++;
            }
        }
        /// <summary>
        /// Linear Regression
        /// </summary>
        /// <param name="inputValues">Base Input value</param>
        /// <param name="outputValues">Output To Be Plotted</param>
        /// <param name="parameterList">Period as a array of string</param>
        /// <param name="extraParameterList">Extra parameter list</param>
        private void LinearRegressionFormula(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            // Expects two series and needs no period.
            int inputLength = inputValues.Length;
            if (inputLength != 2)
            {
                throw new ArgumentException(InvalidError + "ValueFormulaError" + FormulaError);
            }
            ValidateInputValue(inputValues, 1);

            outputValues = new double[2][];
            outputValues[0] = new double[inputValues[0].Length];
            outputValues[1] = new double[inputValues[0].Length];
            for (int i = 0; i < inputValues[0].Length; i++)
            {
                outputValues[0][i] = inputValues[0][i];
                // Each result is the percent change from the first y value. For example, values
                // 100, 110 and 90 give 0, 10 and −10. A zero first value makes every result
                // infinite or NaN.
                outputValues[1][i] = ((inputValues[1][i] - inputValues[1][0]) / inputValues[1][0]) * 100;
            }
        }
        /// <summary>
        /// Rate of change
        /// </summary>
        /// <param name="inputValues">Base Input Value</param>
        /// <param name="outputValues">Output To Be Plotted</param>
        /// <param name="parameterList">Period as a array of string</param>
        /// <param name="extraParameterList">Extra parameter list</param>
        private void ROCFormula(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            // Expects two series, x and y.
            int inputLength = inputValues.Length;
            if (inputLength != 2)
            {
                throw new ArgumentException(InvalidError + "ValueFormulaError" + FormulaError);
            }
            ValidateInputValue(inputValues, 1);
            int period;
            try
            {
                period = int.Parse(parameterList[0], NumberFormatInfo.InvariantInfo);
            }
            catch (Exception)
            {
                // A missing or unparsable period falls back to 10.
                period = 10;
            }
            if (period <= 0)
            {
                throw new InvalidOperationException("Period value for formula must be greater than zero");
            }
            outputValues = new double[2][];
            // Result j sits at x[j + period] and compares that y value with the one period points
            // earlier. Example: 30 points with period 10 give 20 results, the first being (v[10] −
            // v[0]) / v[0] × 100. Fewer points than period throws OverflowException, which Formula
            // reports as a series-count error.
            outputValues[0] = new double[inputValues[0].Length - period];
            outputValues[1] = new double[inputValues[0].Length - period];
            for (int i = period; i < inputValues[0].Length; i++)
            {
                outputValues[0][i - period] = inputValues[0][i];
                outputValues[1][i - period] = ((inputValues[1][i] - inputValues[1][i - period]) / inputValues[1][i - period]) * 100;
            }
        }
        /// <summary>
        /// Relative Strength Index
        /// </summary>
        /// <param name="inputValues">Base Input Value</param>
        /// <param name="outputValues">Output To Be Plotted</param>
        /// <param name="parameterList">Period as a array of string</param>
        /// <param name="extraParameterList">Extra parameter list</param>
        private void RSIFormula(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            int inputLength = inputValues.Length;
            if (inputLength != 2)
            {
                throw new ArgumentException(InvalidError + "ValueFormulaError" + FormulaError);
            }
            ValidateInputValue(inputValues, 1);
            int period;
            try
            {
                period = int.Parse(parameterList[0], NumberFormatInfo.InvariantInfo);
            }
            catch (Exception)
            {
                // A missing or unparsable period falls back to 10.
                period = 10;
            }
            if (period <= 0)
            {
                throw new InvalidOperationException("Period value for formula must be greater than zero");
            }
            // Differences are split into gains and losses. When two neighbouring values are equal,
            // neither branch runs and both entries keep the array default of zero.
            double[] upwardDifference = new double[inputValues[0].Length - 1];
            double[] downwardDifference = new double[inputValues[0].Length - 1];
            for (int i = 1; i < inputValues[0].Length; i++)
            {
                if (inputValues[1][i - 1] < inputValues[1][i])
                {
                    upwardDifference[i - 1] = inputValues[1][i] - inputValues[1][i - 1];
                    downwardDifference[i - 1] = 0;
                }
                if (inputValues[1][i - 1] > inputValues[1][i])
                {
                    upwardDifference[i - 1] = 0;
                    downwardDifference[i - 1] = inputValues[1][i - 1] - inputValues[1][i];
                }
            }
            double[] upDown = new double[inputValues[0].Length];
            double[] downUp = new double[inputValues[0].Length];
            // Both series are smoothed with the same period so their entries stay aligned, but the
            // output is sized by the loss average alone.
            PerformExponentialMovingAverages(downwardDifference, out downUp, period, false);
            PerformExponentialMovingAverages(upwardDifference, out upDown, period, false);
            outputValues = new double[2][];
            outputValues[0] = new double[downUp.Length];
            outputValues[1] = new double[downUp.Length];
            for (int i = 0; i < downUp.Length; i++)
            {
                // Difference m belongs to input point m + 1, so offsetting x by period rather than
                // period − 1 matches a first average that covers differences 0 to period − 1.
                outputValues[0][i] = inputValues[0][i + period];
                // The result is 100 − 100 / (1 + gain/loss). Gain 2 and loss 1 give 100 − 100/3 ≈
                // 66.7. A zero loss average gives 100, and zero for both gives NaN.
                outputValues[1][i] = 100 - (100 / (1 + upDown[i] / downUp[i]));
            }
        }
        /// <summary>
        /// Triple Exponential Average
        /// </summary>
        /// <param name="inputValues">Base Input Value</param>
        /// <param name="outputValues">Output To Be Plotted</param>
        /// <param name="parameterList">Period as a array of string</param>
        /// <param name="extraParameterList">Extra parameter list</param>
        private void TRIXFormula(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            int inputLength = inputValues.Length;
            if (inputLength != 2)
            {
                throw new ArgumentException(InvalidError + "ValueFormulaError" + FormulaError);
            }
            ValidateInputValue(inputValues, 1);
            int period;
            try
            {
                period = int.Parse(parameterList[0], NumberFormatInfo.InvariantInfo);
            }
            catch (Exception)
            {
                // A missing or unparsable period falls back to 12.
                period = 12;
            }
            if (period <= 0)
            {
                throw new InvalidOperationException("Period value for formula must be greater than zero");
            }
            double[] singleAverage;
            // Three chained EMA passes use the same period, each averaging the previous pass's
            // output.
            PerformExponentialMovingAverages(inputValues[1], out singleAverage, period, false);
            double[] doubleAverage;
            PerformExponentialMovingAverages(singleAverage, out doubleAverage, period, false);
            double[] tripleAverage;
            PerformExponentialMovingAverages(doubleAverage, out tripleAverage, period, false);
            outputValues = new double[2][];
            // The count n − 3·period + 2 is one less than a triple average that dropped period − 1
            // values per pass, because each result needs two neighbouring averages. With period 12
            // the loop starts at input 34. Fewer than 3·period − 2 points throws
            // OverflowException.
            outputValues[0] = new double[inputValues[0].Length - 3 * period + 2];
            outputValues[1] = new double[inputValues[0].Length - 3 * period + 2];
            int j = 0;
            for (int i = period * 3 - 2; i < inputValues[0].Length; i++)
            {
                outputValues[0][j] = inputValues[0][i];
                // The result is the relative change from one triple average to the next, not
                // scaled by 100. It is plotted at the later of the two points.
                outputValues[1][j] = (tripleAverage[j + 1] - tripleAverage[j]) / tripleAverage[j];
                j++;
            }
        }
        /// <summary>
        /// Percentage Price Oscillator
        /// </summary>
        /// <param name="inputValues">Base Input Value</param>
        /// <param name="outputValues">Output To Be Plotted</param>
        /// <param name="parameterList">Period as a array of string</param>
        /// <param name="extraParameterList">Extra parameter list</param>
        private void PPOFormula(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            int inputLength = inputValues.Length;
            if (inputLength != 2)
            {
                throw new ArgumentException(InvalidError + "ValueFormulaError" + FormulaError);
            }
            ValidateInputValue(inputValues, 1);
            int smallerAverage;
            int biggerAverage;
            try
            {
                smallerAverage = int.Parse(parameterList[0], NumberFormatInfo.InvariantInfo);
            }
            catch (Exception)
            {
                // The shorter EMA period defaults to 12 and the longer one to 26.
                smallerAverage = 12;
            }
            if (smallerAverage <= 0)
            {
                throw new InvalidOperationException("Smaller Average Period must be an integer greater than zero.");
            }
            try
            {
                biggerAverage = int.Parse(parameterList[1], NumberFormatInfo.InvariantInfo);
            }
            catch (Exception)
            {
                biggerAverage = 26;
            }
            if (biggerAverage <= 0)
            {
                throw new InvalidOperationException("Bigger Average Period must be an integer greater than zero.");
            }
            // Equal periods are rejected too, so the index offset biggerAverage − smallerAverage
            // used below is always positive.
            if (biggerAverage <= smallerAverage)
            {
                throw new InvalidOperationException("Bigger Average Period must be an integer greater than Smaller Average Period.");
            }
            double[] biggerCumulative;
            // Both EMAs run on the same y series. The longer one starts later, so the shorter one
            // is indexed ahead by the difference of the periods.
            PerformExponentialMovingAverages(inputValues[1], out biggerCumulative, biggerAverage, false);
            double[] smallerCumulative;
            PerformExponentialMovingAverages(inputValues[1], out smallerCumulative, smallerAverage, false);
            outputValues = new double[2][];
            outputValues[0] = new double[inputValues[0].Length - biggerAverage + 1];
            outputValues[1] = new double[inputValues[0].Length - biggerAverage + 1];
            int j = 0;
            // Example with 12 and 26: i starts at 25, pairing smallerCumulative[14] with
            // biggerCumulative[0], both treated as ending at input 25. The result is (short −
            // long) / long × 100.
            for (int i = biggerAverage - 1; i < inputValues[0].Length; i++)
            {
                outputValues[0][j] = inputValues[0][i];
                outputValues[1][j] = (smallerCumulative[j + biggerAverage - smallerAverage] - biggerCumulative[j]) / biggerCumulative[j] * 100;
                j++;
            }
        }
        /// <summary>
        /// Stochastic
        /// </summary>
        /// <param name="inputValues">Base Input Value</param>
        /// <param name="outputValues">Output To Be Plotted</param>
        /// <param name="parameterList">Period as a array of string</param>
        /// <param name="extraParameterList">Extra parameter list</param>
        private void StochasticFormula(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            // Expects four series, x plus three y series.
            int inputLength = inputValues.Length;
            if (inputLength != 4)
            {
                throw new ArgumentException(InvalidError + "ValueFormulaError" + FormulaError);
            }
            ValidateInputValue(inputValues, 3);
            int period;
            try
            {
                period = int.Parse(parameterList[0], NumberFormatInfo.InvariantInfo);
            }
            catch (Exception)
            {
                // A missing or unparsable period falls back to 10.
                period = 10;
            }
            if (period <= 0)
            {
                throw new InvalidOperationException("Period value for formula must be greater than zero");
            }
            // Series 1, 2 and 3 are averaged at each point into the values that are measured
            // below.
            double[] average = new double[inputValues[0].Length];
            for (int i = 0; i < inputValues[0].Length; i++)
            {
                average[i] = (inputValues[1][i] + inputValues[2][i] + inputValues[3][i]) / 3;
            }
            double[] smallerAverage;
            // This step uses PerformMovingAverages, where CCIFormula uses
            // PerformSimpleMovingAverages; the rest of the arithmetic follows the same steps as
            // CCIFormula.
            PerformMovingAverages(average, out smallerAverage, period, false);
            double[] meanDeviation = new double[smallerAverage.Length];
            double firstMean = 0;
            for (int i = 0; i < smallerAverage.Length; i++)
            {
                firstMean = 0;
                for (int j = i; j < i + period; j++)
                {
                    firstMean += Math.Abs(smallerAverage[i] - average[j]);
                }
                // The distances are summed first and divided by period once, giving the mean
                // absolute distance of the window from its average.
                meanDeviation[i] = firstMean / period;
            }
            outputValues = new double[2][];
            outputValues[0] = new double[meanDeviation.Length];
            outputValues[1] = new double[meanDeviation.Length];
            for (int i = 0; i < meanDeviation.Length; i++)
            {
                outputValues[0][i] = inputValues[0][i + period - 1];
                // The result is (latest value − window average) / (0.015 × mean deviation),
                // plotted at the window's last x. A zero deviation yields infinity or NaN instead
                // of an exception.
                outputValues[1][i] = (average[i + period - 1] - smallerAverage[i]) / (0.015 * meanDeviation[i]);
            }
        }
        #endregion

        #region Function Mapper
        /// <summary>
        /// Formula Calculation routine
        /// </summary>
        /// <param name="formulaName">Name of formula</param>
        /// <param name="inputValues">Base values for the indicator</param>
        /// <param name="outputValues">Output To Be Plotted</param>
        /// <param name="parameterList">List of parameters for the formula</param>
        /// <param name="extraParameterList">Extra paramter list</param>
        /// <param name="outLabels">output of labels for data points</param>
        public override void Formula(string formulaName, double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList, out string[][] outLabels)
        {
            // outputValues stays null for unknown names, and outLabels is never given any value
            // other than null.
            outputValues = null;
            // Upper-casing with the invariant culture lets names such as sma or Rsi match. A null
            // formulaName throws NullReferenceException before the try block.
            string formula = formulaName.ToUpper(CultureInfo.InvariantCulture);
            outLabels = null;

            try
            {
                #region Switch statement on formula name
                switch (formula)
                {
                    case "SMA":
                        SMAFormula(inputValues, out outputValues, parameterList, extraParameterList);
                        break;

                    case "ATR":
                        ATRFormula(inputValues, out outputValues, parameterList, extraParameterList);
                        break;

                    case "CCI":
                        CCIFormula(inputValues, out outputValues, parameterList, extraParameterList);
                        break;

                    case "CUMULATIVEAVERAGE":
                        AccumulativeAverageFormula(inputValues, out outputValues, parameterList, extraParameterList);
                        break;

                    case "LINEARREGRESSION":
                        LinearRegressionFormula(inputValues, out outputValues, parameterList, extraParameterList);
                        break;

                    case "ROC":
                        ROCFormula(inputValues, out outputValues, parameterList, extraParameterList);
                        break;

                    case "RSI":
                        RSIFormula(inputValues, out outputValues, parameterList, extraParameterList);
                        break;

                    case "TRIX":
                        TRIXFormula(inputValues, out outputValues, parameterList, extraParameterList);
                        break;

                    case "PPO":
                        PPOFormula(inputValues, out outputValues, parameterList, extraParameterList);
                        break;

                    case "STOCHASTIC":
                        StochasticFormula(inputValues, out outputValues, parameterList, extraParameterList);
                        break;

                    default:
                        // An unknown name returns without error, leaving the caller to cope with
                        // null outputs.
                        outputValues = null;
                        break;
                }
                #endregion
            }
            catch (IndexOutOfRangeException)
            {
                // An index error from any routine, such as a missing series or an empty
                // extra-parameter list, becomes this message, and the original exception is not
                // attached.
                throw new InvalidOperationException("Invalid number of series specified for the formula : " + formula + ". Please check the user manual for configuring formulas.");
            }
            catch (OverflowException)
            {
                // An OverflowException here comes from allocating a negative-length array when a
                // period exceeds the point count, as in ATR, ROC or TRIX. ArgumentException,
                // InvalidOperationException and FormatException from the routines pass through
                // unchanged.
                throw new InvalidOperationException("Error in number of series specified for the formula : " + formula + ". Please check the user manual for configuring formulas.");
            }
        }
        #endregion
    }
}
