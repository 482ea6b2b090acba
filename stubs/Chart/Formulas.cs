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


namespace ChartCommands
{
    public class FormulaBase
    {
        public virtual string Name { get; set; }
        public string PeriodFormatError { get; set; }
        public string InvalidError { get; set; }
        public string FormulaError { get; set; }
        public string InvalidErrorLabels { get; set; }
        public string InvalidErrorPeriod { get; set; }
        public void PerformSimpleMovingAverages(double[] p0, out double[] p1, int avgPeriod, bool softStart) { p1 = default; }
        public void ValidateInputValue(double[][] inputValues, int p1) { }
        public void PerformMovingAverages(double[] trueRange, out double[] p1, int period, bool p3) { p1 = default; }
        public void PerformExponentialMovingAverages(double[] prova, out double[] y, int smoothingTimes, bool p3) { y = default; }
        public virtual void Formula(string formulaName, double[][] inputValues, out double[][] outputValues, string[] parameterList, string[] extraParameterList, out string[][] outLabels) { outputValues = default; outLabels = default; }
        public string ij { get; set; }
        public string ik { get; set; }
        public void a(double[][] inputValues, int p1) { }
        public void a(double[] p0, out double[] _miy, int iPeriod, bool p3) { _miy = default; }
        public void b(double[] p0, out double[] maY, int pPeriod2, bool pCalcUsingClosePrice) { maY = default; }
        public string io { get; set; }
    }

    public class IndicatorCalculator
    {
        public void f(double[][] inputValues, out double[][] tempResults, string[] parameterList, string[] extraParameterList) { tempResults = default; }
    }
}

namespace Dundas.Olap.WebUIControls
{
    public class FormulaData
    {
        public SeriesCollection Series { get; set; }
        public void UpdateSeriesArea(Series[] stackedSeries) { }
    }

    public class DataManipulator : FormulaData
    {
        internal readonly Chart chart;
        public DataManipulator() { }
        internal DataManipulator(Chart chart) { this.chart = chart; }
        public bool StartFromFirst { get; set; }
        public void FormulaFinancial(FinancialFormula formula, string parameters, string inputSeries, string outputSeries) { }
        public System.Data.DataSet InternalGetData(Series[] p0) {  return default; }
    }

}
