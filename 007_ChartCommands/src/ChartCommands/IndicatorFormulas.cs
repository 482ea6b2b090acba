/*
 * Computes several momentum-style chart indicators from jagged arrays of series, with the public
 * Formula method choosing one by name. In every calculation series 0 is copied into output row 0,
 * and the computed values go in the following row or rows, aligned to those x positions. Integer
 * periods are parsed from parameterList with the invariant culture. A missing or unparsable period
 * falls back to a default, except in ROC, which throws instead. Formula turns
 * IndexOutOfRangeException and OverflowException from any calculation into
 * InvalidOperationException, and leaves outLabels null.
 */
using System;
using System.Globalization;

namespace ChartCommands
{
    internal class IndicatorFormulas : FormulaBase
    {
        /// <summary>
        /// Returns a fixed group name; it does not depend on which formula is later requested.
        /// </summary>
        public override string Name
        {
            get
            {
                return "MomentumIndicators";
            }
        } 

        /// <summary>
        /// Expects five series. Both results come from base.b applied to the second array produced
        /// by IndicatorCalculator.f, once with the fast period and once with the slow one; the
        /// output is their difference.
        /// </summary>
        private void Momentum(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            // The series count is checked before any parameter is read, so a wrong count fails
            // with ArgumentException even when the parameters are fine.
            if (inputValues.Length != 5)
            {
                throw new ArgumentException(ij + " " + ik);
            }
            a(inputValues, 4);
            int pPeriod1;
            try
            {
                // The catch takes every exception, so an empty parameterList ends up on the
                // default of 3 as well as unparsable text does.
                pPeriod1 = int.Parse(parameterList[0], CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                pPeriod1 = 3;
            }
            int pPeriod2;
            try
            {
                pPeriod2 = int.Parse(parameterList[1], CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                pPeriod2 = 10;
            }
            // The check runs after the defaults are applied. For example, a fast period of 12 with
            // the default slow period of 10 is rejected.
            if (pPeriod1 > pPeriod2 || pPeriod2 <= 0 || pPeriod1 <= 0)
            {
                throw new ArgumentException("The fast period parameter value must be smaller or equal to the slow period parameter value. Periods have to be greater than zero.");
            }
            bool pCalcUsingClosePrice;
            // This flag has no fallback. An empty extraParameterList raises
            // IndexOutOfRangeException, which Formula reports as too few series, and text that is
            // neither true nor false raises FormatException unchanged.
            pCalcUsingClosePrice = bool.Parse(extraParameterList[0]);
            IndicatorCalculator maea = new IndicatorCalculator();
            double[][] tempResults = new double[2][];
            maea.f(inputValues, out tempResults, parameterList, extraParameterList);
            double[] maY;
            base.b(tempResults[1], out maY, pPeriod2, pCalcUsingClosePrice);
            double[] mpY;
            base.b(tempResults[1], out mpY, pPeriod1, pCalcUsingClosePrice);
            outputValues = new double[2][];
            // Cutting to the shorter result keeps both mpY and maY indexable by xWp for the whole
            // loop.
            int tempSize = Math.Min(mpY.Length, maY.Length);
            outputValues[0] = new double[tempSize];
            outputValues[1] = new double[tempSize];
            int xWp = 0;
            // The loop starts tempSize from the end of series 1, so the x values come from the
            // last tempSize points. This assumes series 0 is at least as long as series 1.
            for (int ix9 = inputValues[1].Length - tempSize; ix9 < inputValues[1].Length; ix9++)
            {
                outputValues[0][xWp] = inputValues[0][ix9];
                if (pCalcUsingClosePrice)
                {
                    outputValues[1][xWp] = mpY[xWp] - maY[xWp];
                }
                else
                {
                    // The fast result is read shifted by pPeriod2 - pPeriod1, which is 7 with the
                    // defaults. Any position whose shifted index would fall past the end of mpY
                    // gets NaN instead of throwing.
                    if (xWp + pPeriod2 - pPeriod1 < mpY.Length)
                    {
                        outputValues[1][xWp] = mpY[xWp + pPeriod2 - pPeriod1] - maY[xWp];
                    }
                    else
                    {
                        outputValues[1][xWp] = double.NaN;
                    }
                }
                ++xWp;
            }
        }

        /// <summary>
        /// Expects two series. Each output value is the y value iPeriod + iPeriod/2 points later
        /// minus the value base.a produced at the same output position.
        /// </summary>
        private void ROC(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            if (inputValues.Length != 2)
            {
                throw new ArgumentException(ij + " " + ik);
            }
            a(inputValues, 1);
            int iPeriod;
            try
            {
                // Unlike the other formulas, an unusable period has no default; any parse failure
                // is rethrown as InvalidOperationException.
                iPeriod = int.Parse(parameterList[0], CultureInfo.InvariantCulture);
            }
            catch (Exception ixx)
            {
                if (ixx.Message == "Microsoft.HealthVault.HealthServiceCommError.FailureCode ")
                {
                    throw new InvalidOperationException(io);
                }
                else
                {
                    throw new InvalidOperationException(io + ixx.Message);
                }
            }
            if (iPeriod <= 0)
            {
                throw new InvalidOperationException("The parameter ’Period’ must be greater than zero.");
            }
            double[] _miy;
            base.a(inputValues[1], out _miy, iPeriod, false);
            outputValues = new double[2][];
            // In integer arithmetic iPeriod*3/2 always equals iPeriod + iPeriod/2 for positive
            // periods; for example, 5 gives 15/2 = 7 and 5 + 2 = 7. So the loop's last read is
            // exactly the final input point. A series shorter than that makes the length negative,
            // which throws OverflowException.
            outputValues[0] = new double[inputValues[0].Length - iPeriod * 3 / 2];
            outputValues[1] = new double[inputValues[1].Length - iPeriod * 3 / 2];
            for (int xiv = 0; xiv < outputValues[1].Length; xiv++)
            {
                outputValues[0][xiv] = inputValues[0][xiv + iPeriod + iPeriod / 2];
                outputValues[1][xiv] = inputValues[1][xiv + iPeriod + iPeriod / 2] - _miy[xiv];
            }
        }

        /// <summary>
        /// Reached through the name "CCI". Expects three series, takes the point-by-point
        /// difference of series 1 and series 2, and runs base.b over it with the second period. The
        /// output is the percentage change of that result across iPeriod positions.
        /// </summary>
        private void CRSI(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            if (inputValues.Length != 3)
            {
                throw new ArgumentException(ij + " " + ik);
            }
            a(inputValues, 2);
            int iPeriod;
            try
            {
                iPeriod = int.Parse(parameterList[0], CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                iPeriod = 10;
            }
            if (iPeriod <= 0)
            {
                throw new InvalidOperationException("The parameter ’Period’ must be greater than zero.");
            }
            int iPeriod1;
            try
            {
                iPeriod1 = int.Parse(parameterList[1], CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                iPeriod1 = 10;
            }
            if (iPeriod1 <= 0)
            {
                throw new InvalidOperationException("The parameter RSI Period must be greater than zero.");
            }
            double[] _miy;
            // The difference loop reads series 2 with series 1's length, so series 2 must be at
            // least as long.
            double[] xdj = new double[inputValues[1].Length];
            for (int xiv = 0; xiv < inputValues[1].Length; xiv++)
            {
                xdj[xiv] = (inputValues[1][xiv] - inputValues[2][xiv]);
            }
            base.b(xdj, out _miy, iPeriod1, false);
            outputValues = new double[2][];
            // Each output pairs entry xdk with entry xdk + iPeriod, so iPeriod entries fewer than
            // _miy remain.
            outputValues[0] = new double[_miy.Length - iPeriod];
            outputValues[1] = new double[_miy.Length - iPeriod];
            for (int xdk = 0; xdk < outputValues[1].Length; xdk++)
            {
                // The x offset is iPeriod + iPeriod1 - 1, so with both defaults of 10 the first
                // output uses x from input point 19.
                outputValues[0][xdk] = inputValues[0][xdk + iPeriod + iPeriod1 - 1];
                // A zero base value would make the ratio divide by zero, so that position is
                // written as 0 instead.
                if (_miy[xdk] != 0.0)
                    outputValues[1][xdk] = ((_miy[xdk + iPeriod] - _miy[xdk]) / _miy[xdk]) * (100.0);
                else
                    outputValues[1][xdk] = 0.0;
            }
        }

        /// <summary>
        /// Expects two series. The output is the fast-period result of base.a minus the slow-period
        /// result, optionally as a percentage of the slow one.
        /// </summary>
        private void Oscillator(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {
            if (inputValues.Length != 2)
            {
                throw new ArgumentException(ij + " " + ik);
            }
            a(inputValues, 1);
            int pPeriod1;
            try
            {
                pPeriod1 = int.Parse(parameterList[0], CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                pPeriod1 = 5;
            }
            int pPeriod2;
            try
            {
                pPeriod2 = int.Parse(parameterList[1], CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                pPeriod2 = 10;
            }
            if (pPeriod1 > pPeriod2 || pPeriod2 <= 0 || pPeriod1 <= 0)
            {
                throw new ArgumentException("The fast period parameter value must be smaller or equal to the slow period parameter value. Periods have to be greater than zero.");
            }
            bool pCalcAsPercentage;
            try
            {
                // The third parameter is parsed by bool.Parse, and anything missing or unparsable
                // means percentage mode.
                pCalcAsPercentage = bool.Parse(parameterList[2]);
            }
            catch (Exception)
            {
                pCalcAsPercentage = true;
            }
            double[] XDB;
            base.a(inputValues[1], out XDB, pPeriod1, false);
            double[] xds;
            base.a(inputValues[1], out xds, pPeriod2, false);
            outputValues = new double[2][];
            outputValues[0] = new double[xds.Length];
            outputValues[1] = new double[xds.Length];
            for (int YD = 0; YD < xds.Length; YD++)
            {
                // Slow-result entry YD is placed at input point YD + pPeriod2 - 1, which is 9 for
                // the first entry with the default of 10.
                outputValues[0][YD] = inputValues[0][YD + pPeriod2 - 1];
                // The fast result is read shifted by pPeriod2 - pPeriod1, which is 5 with the
                // defaults, so both operands are taken at the same x by this index arithmetic.
                outputValues[1][YD] = XDB[YD + pPeriod2 - pPeriod1] - xds[YD];
                if (pCalcAsPercentage)
                {
                    // A zero slow value would divide by zero, so in percentage mode that point is
                    // written as 0.
                    if (xds[YD] == 0.0)
                    {
                        outputValues[1][YD] = 0.0;
                    }
                    else
                    {
                        outputValues[1][YD] = (outputValues[1][YD] / xds[YD]) * 100.0;
                    }
                }
            }
        }

        /// <summary>
        /// Expects four series: x, then high, low and close, judging by how series 1 takes the
        /// maximum, series 2 the minimum and series 3 the current value. Row 1 holds the raw
        /// percentage of the close within each window's range. Row 2 holds base.a applied to those
        /// raw values with the second period.
        /// </summary>
        internal void CalculateStochastic(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {

            if (inputValues.Length != 4)
            {
                throw new ArgumentException(ij + " " + ik);
            }
            a(inputValues, 3);
            int iPeriod1;
            try
            {
                // The second parameter is the smoothing period and the first is the window length;
                // both default to 10.
                iPeriod1 = int.Parse(parameterList[1], CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                iPeriod1 = 10;
            }
            if (iPeriod1 <= 0)
            {
                throw new InvalidOperationException("The parameter ’Period’ must be greater than zero.");
            }
            int iPeriod;
            try
            {
                iPeriod = int.Parse(parameterList[0], CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                iPeriod = 10;
            }
            if (iPeriod <= 0)
            {
                throw new InvalidOperationException("The parameter ’Period’ must be greater than zero.");
            }
            outputValues = new double[3][];
            // All three rows drop the first iPeriod + iPeriod1 - 2 input points. For example, 20
            // points with periods 10 and 3 leave 9 outputs.
            outputValues[0] = new double[inputValues[0].Length - iPeriod - iPeriod1 + 2];
            outputValues[1] = new double[inputValues[0].Length - iPeriod - iPeriod1 + 2];
            outputValues[2] = new double[inputValues[0].Length - iPeriod - iPeriod1 + 2];
            double[] xdu = new double[inputValues[0].Length - iPeriod + 1];
            for (int k = iPeriod - 1; k < inputValues[0].Length; k++)
            {
                // Starting the minimum at double.MaxValue and the maximum at double.MinValue lets
                // the first point in the window replace both.
                double xdv = double.MaxValue;
                double xdw = double.MinValue;
                for (int j = k - iPeriod + 1; j <= k; j++)
                {
                    if (xdv > inputValues[2][j])
                    {
                        xdv = inputValues[2][j];
                    }
                    if (xdw < inputValues[1][j])
                    {
                        xdw = inputValues[1][j];
                    }
                }
                // When every high and low in the window is equal, the divisor is zero. Double
                // arithmetic then gives NaN or infinity rather than an exception.
                xdu[k - iPeriod + 1] = ((inputValues[3][k] - xdv) / (xdw - xdv)) * 100.0;
                // Rows 0 and 1 start only once iPeriod1 - 1 raw values exist, so their indices
                // match row 2. With periods 10 and 3, k = 11 fills index 0.
                if (k >= (iPeriod + iPeriod1 - 2))
                {
                    outputValues[0][k - iPeriod - iPeriod1 + 2] = inputValues[0][k];
                    outputValues[1][k - iPeriod - iPeriod1 + 2] = xdu[k - iPeriod + 1];
                }
            }
            // Row 2 comes from the out argument of base.a, which is fed the full raw array xdu,
            // including the values skipped for rows 0 and 1.
            base.a(xdu, out outputValues[2], iPeriod1, false);
        }

        /// <summary>
        /// Expects x, high, low and close series and a window that defaults to 14. Each output is
        /// the close's distance below the window's highest high, scaled to minus percent.
        /// </summary>
        internal void CalculateWilliamsR(double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList)
        {

            if (inputValues.Length != 4)
            {
                throw new ArgumentException(ij + " " + ik);
            }
            a(inputValues, 3);
            int ipperiod;
            try
            {
                ipperiod = int.Parse(parameterList[0], CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                ipperiod = 14;
            }
            if (ipperiod <= 0)
            {
                throw new InvalidOperationException("The parameter ’Period’ must be greater than zero.");
            }
            outputValues = new double[2][];
            outputValues[0] = new double[inputValues[0].Length - ipperiod + 1];
            outputValues[1] = new double[inputValues[0].Length - ipperiod + 1];

            for (int k = ipperiod - 1; k < inputValues[0].Length; k++)
            {
                double xdv = double.MaxValue;
                double xdw = double.MinValue;
                for (int j = k - ipperiod + 1; j <= k; j++)
                {
                    if (xdv > inputValues[2][j])
                    {
                        xdv = inputValues[2][j];
                    }
                    if (xdw < inputValues[1][j])
                    {
                        xdw = inputValues[1][j];
                    }
                }
                outputValues[0][k - ipperiod + 1] = inputValues[0][k];
                // For a close inside the window's range the result lies between 0 and -100. For
                // example, high 50, low 40 and close 45 give (5 / 10) * -100 = -50.
                outputValues[1][k - ipperiod + 1] = ((xdw - inputValues[3][k]) / (xdw - xdv)) * -100.0;
            }
        }

        public IndicatorFormulas()
        {
        }

        /// <summary>
        /// Upper-casing with the invariant culture makes the lookup case-insensitive, so "momentum"
        /// selects Momentum. Names that do not match leave outputValues null rather than throwing.
        /// </summary>
        public override void Formula(string formulaName, double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList, out string[][] outLabels)
        {
            outputValues = null;
            outLabels = null;
            string tempName = formulaName.ToUpper(CultureInfo.InvariantCulture);
            // Only two exception types are translated here. ArgumentException from the
            // series-count checks, and FormatException from the momentum flag, reach the caller
            // unchanged.
            try
            {
                switch (tempName)
                {
                    case ("STOCHASTICS"):
                        {
                            this.CalculateStochastic(inputValues, out outputValues, parameterList, extraParameterList);
                        }
                        break;
                    case ("WILLIAMSR"):
                        {
                            this.CalculateWilliamsR(inputValues, out outputValues, parameterList, extraParameterList);
                        }
                        break;
                    case ("MOMENTUM"):
                        {
                            this.Momentum(inputValues, out outputValues, parameterList, extraParameterList);
                        }
                        break;
                    case ("RATEOFCHANGE"):
                        {
                            this.ROC(inputValues, out outputValues, parameterList, extraParameterList);
                        }
                        break;
                    case ("CCI"):
                        {
                            this.CRSI(inputValues, out outputValues, parameterList, extraParameterList);
                        }
                        break;
                    case ("OSCILLATOR"):
                        {
                            this.Oscillator(inputValues, out outputValues, parameterList, extraParameterList);
                        }
                        break;
                    default:
                        outputValues = null;
                        break;
                }
            }
            catch (IndexOutOfRangeException)
            {
                // Index failures anywhere in a calculation land here. This includes an empty
                // extraParameterList in Momentum and series shorter than the others, not only too
                // few series.
                throw new InvalidOperationException("Not enough series passed as parameters for formula " + tempName + ".");
            }
            catch (OverflowException)
            {
                // Allocating an array with a negative length, when a series is shorter than the
                // periods need, throws OverflowException and ends up here.
                throw new InvalidOperationException("Series size too large for formula " + tempName + ".");
            }
        }
    }
}
