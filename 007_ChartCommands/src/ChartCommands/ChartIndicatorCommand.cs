/*
 * Adds financial indicator commands to a chart: each command runs a formula on a chosen series and
 * adds its output as new series, and a group command lists the indicator commands as a menu.
 * Formula definitions come from an XML document held in an embedded resource; the XML text is
 * loaded once and shared by all instances. Execute finds the target series and saves the style of
 * any earlier output into a memory stream. It then removes that output, runs ApplyFormula, and
 * restores the saved style onto the new series through the FormulaRegistry. ErrorBarCommand
 * follows the same save, remove, add and restore order, but builds its one output series directly
 * instead of calling a formula.
 */
using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Xml;
using Dundas.Olap.WebUIControls;
using System.Collections.Specialized;

namespace ChartCommands
{
    /// <summary>
    /// Handles one indicator kind, given by CommandKind, or the group kind
    /// FinancialIndicatorsGroup, which only holds the sub-commands.
    /// </summary>
    internal class ChartIndicatorCommand : CommandBase
    {
        
        /// <summary>
        /// Parsed formula definitions, filled by the first call to GetFormulasDocument and reused
        /// by every instance after that.
        /// </summary>
        private static XmlDocument formulasDocument;

        
        /// <summary>
        /// Created on first use by GetSerializer and kept for the life of this command instance.
        /// </summary>
        private SerializerConfiguration serializer;

        
        /// <summary>
        /// Kind name with a space before each inner capital; Execute passes it as the formula name
        /// for the XPath lookup.
        /// </summary>
        private string displayName = string.Empty;

        
        /// <summary>
        /// The display name is set here so that it exists before Execute or SetDefaultItems runs.
        /// </summary>
        internal ChartIndicatorCommand(ChartCommandType type) : base(type)
        {
            this.UpdateDisplayName();
        }


        
        /// <summary>
        /// Example: MovingAverage becomes "Moving Average". A capital at the start gets no space,
        /// because the builder is still empty at that point.
        /// </summary>
        internal void UpdateDisplayName()
        {
            string text = this.CommandKind.ToString();
            StringBuilder stringBuilder = new StringBuilder();
            char character;
            string source = text;
            for (int j = 0; j < source.Length; j++)
            {
                character = source[j];
                if (char.IsUpper(character) && stringBuilder.Length > 0)
                {
                    stringBuilder.Append(' ');
                }

                stringBuilder.Append(character);
            }

            this.displayName = stringBuilder.ToString();
        }


        #region ICommandExecutor Interface Methods Override

        
        /// <summary>
        /// The kind is a container only when the base class's UpdateDisplayName result equals
        /// FinancialIndicatorsGroup; every other kind keeps the base interface type.
        /// </summary>
        protected internal override CommandInterfaceType GetCommandIType()
        {
            if (((CommandBase)this).UpdateDisplayName() == ChartCommandType.FinancialIndicatorsGroup)
            {
                return CommandInterfaceType.Container;
            }
            else
            {
                return base.GetCommandIType();
            }
        }

        
        /// <summary>
        /// Uses the same group test as GetCommandIType, so the group command opens as a menu.
        /// </summary>
        protected internal override CommandPopupStyle GetCommandPopupStyle()
        {
            if (((CommandBase)this).UpdateDisplayName() == ChartCommandType.FinancialIndicatorsGroup)
            {
                return CommandPopupStyle.Menu;
            }
            else
            {
                return base.GetCommandPopupStyle();
            }
        }

        
        /// <summary>
        /// The group exposes eleven indicator kinds as sub-commands, in this fixed order; other
        /// kinds defer to the base.
        /// </summary>
        protected internal override ChartCommandType[] GetSubCommandTypes()
        {
            if (((CommandBase)this).UpdateDisplayName() == ChartCommandType.FinancialIndicatorsGroup)
            {
                return new ChartCommandType[] { 
													ChartCommandType.MovingAverage, ChartCommandType.ExponentialMovingAverage, ChartCommandType.TriangularMovingAverage, ChartCommandType.WeightedMovingAverage, ChartCommandType.Forecasting, ChartCommandType.TypicalPrice, ChartCommandType.MedianPrice, ChartCommandType.WeightedClose, 
													ChartCommandType.Envelopes, ChartCommandType.BollingerBands, ChartCommandType.ErrorBar
												};
            }
            else
            {
                return base.GetSubCommandTypes();
            }
        }


        /// <summary>
        /// The display name is refreshed before the base defaults run. Title and Description are
        /// filled only when empty, so values set earlier are kept; the group kind gets neither.
        /// </summary>
        protected override void SetDefaultItems()
        {
            this.UpdateDisplayName();
            base.SetDefaultItems();
            if (this.CommandKind != ChartCommandType.FinancialIndicatorsGroup)
            {
                if (this.Title == string.Empty)
                {
                    this.Title = ChartIndicatorCommand.GetCaption(this.CommandKind);
                }

                if (this.Description == string.Empty)
                {
                    this.Description = ChartIndicatorCommand.GetTooltip(this.CommandKind);
                }
            }
        }


        /// <summary>
        /// Builds the image resource name from ChartUI's namespace, a fixed segment and the kind
        /// name, so each kind maps to its own image.
        /// </summary>
        protected override string GetImageName()
        {
            string value = this.CommandKind.ToString();
            string text = string.Format(StringDecoder.a("ᓤᒙᓦᒗᓤᒚᓦᒣᒣᓤᒛᓦ"), typeof(ChartUI).Namespace, StringDecoder.a("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒬᓘᓖᓖᓊᓗᓍᓜᒗᒲᓖᓊᓐᓎᓜ"), value);
            return text;
        }

        
        /// <summary>
        /// Caption, tooltip and help text differ only in the fixed suffix added to the kind name
        /// before it is passed to ChartUI.a.
        /// </summary>
        internal static string GetCaption(ChartCommandType id)
        {
            string value = id.ToString();
            return ChartUI.a(value + StringDecoder.a("ᒗᒽᓎᓡᓝ"));
        }

        
        internal static string GetTooltip(ChartCommandType id)
        {
            string value = id.ToString();
            return ChartUI.a(value + StringDecoder.a("ᒗᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗ"));
        }

        
        internal static string GetHelpText(ChartCommandType id)
        {
            string value = id.ToString();
            return ChartUI.a(value + StringDecoder.a("ᒗᒼᓑᓘᓛᓝ"));
        }

        #endregion ICommandExecutor Interface Methods Override

        
        /// <summary>
        /// The resource name is built from the Chart type's namespace and two fixed segments. Load
        /// throws if the stream is missing or is not valid XML, and the field is already non-null
        /// by then, so a later call returns the empty document.
        /// </summary>
        private static XmlDocument GetFormulasDocument()
        {
            if (ChartIndicatorCommand.formulasDocument == null)
            {
                ChartIndicatorCommand.formulasDocument = new XmlDocument();

                string str = string.Format(StringDecoder.a("ᓤᒙᓦᒗᓤᒚᓦᓤᒛᓦ"), typeof(Chart).Namespace, StringDecoder.a("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒬᓘᓖᓖᓊᓗᓍᓜᒗ"), StringDecoder.a("ᓏᓘᓛᓖᓞᓕᓊᓜᒗᓡᓖᓕ"));
                Stream inStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(str);
                ChartIndicatorCommand.formulasDocument.Load(inStream);
            }

            return ChartIndicatorCommand.formulasDocument;
        }


        
        /// <summary>
        /// Splits only at commas that follow a ":Y" tag with optional digits, then keeps the text
        /// before the first colon. Example: "A:Y,B:Y2" gives "A" and "B".
        /// </summary>
        private string[] GetSeriesNames(string id)
        {
            string[] array = System.Text.RegularExpressions.Regex.Split(id, @"(?<=:Y\d*),");
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = array[i].Split(':')[0];
            }

            return array;
        }


        
        /// <summary>
        /// Virtual, so a subclass can report a different Y depth; GetEnableState compares it with
        /// the series' YValuesPerPoint.
        /// </summary>
        internal virtual int GetNeededYDepth()
        {
            int result = ChartIndicatorCommand.ReadYDepthFromDefinition(this.CommandKind);
            return result;
        }


        
        /// <summary>
        /// Uses the same spacing rule as UpdateDisplayName, so a static caller builds the same
        /// XPath key from a kind alone.
        /// </summary>
        private static string GetFormulaName(ChartCommandType id)
        {
            string value = id.ToString();
            StringBuilder stringBuilder = new StringBuilder();
            char character;
            string text = value;
            for (int j = 0; j < text.Length; j++)
            {
                character = text[j];
                if (char.IsUpper(character) && stringBuilder.Length > 0)
                {
                    stringBuilder.Append(' ');
                }

                stringBuilder.Append(character);
            }

            return stringBuilder.ToString();
        }


        
        /// <summary>
        /// Finds the formula node by its spaced name, takes the last comma-separated part of its
        /// input text, strips a fixed token and parses the rest. It returns -1 when no node matches
        /// or nothing remains; then any series passes the depth check. int.Parse throws if the
        /// remaining text is not a number.
        /// </summary>
        internal static int ReadYDepthFromDefinition(ChartCommandType id)
        {
            string str = ChartIndicatorCommand.GetFormulaName(id);
            int result = -1;
            XmlElement documentElement = ChartIndicatorCommand.GetFormulasDocument().DocumentElement;
            XmlNode xmlNode = documentElement.SelectSingleNode(StringDecoder.a("ᒘᒘᓏᓘᓛᓖᓞᓕᓊᓄᓗᓊᓖᓎᒦᒐ") + str + StringDecoder.a("ᒐᓆ"));
            if (xmlNode != null)
            {
                string innerText = xmlNode.SelectSingleNode(StringDecoder.a("ᓒᓗᓙᓞᓝ")).InnerText;
                string[] parts = innerText.Split(',');
                string text = parts[parts.Length - 1].Replace(StringDecoder.a("ᓒᓗᒣᓂ"), StringDecoder.a(""));
                if (text != string.Empty)
                {
                    result = int.Parse(text);
                }
            }

            return result;
        }


        
        /// <summary>
        /// Runs one formula on seriesName and styles and registers each output series. The
        /// expression returned through the out parameter is what goes into the registry.
        /// </summary>
        private void ApplyFormula(Chart chart, string formulaName, string seriesName, FormulaRegistry registry, string customParameters, Color itemColor, int size, out string expression)
        {
            XmlElement documentElement = ChartIndicatorCommand.GetFormulasDocument().DocumentElement;
            Series series = chart.Series[seriesName];
            XmlNode xmlNode = documentElement.SelectSingleNode(StringDecoder.a("ᒘᒘᓏᓘᓛᓖᓞᓕᓊᓄᓗᓊᓖᓎᒦᒐ") + formulaName + StringDecoder.a("ᒐᓆ"));
            string parameters = string.Empty;
            expression = string.Empty;
            int period = 1;
            double range = 1.0;
            DataPoint maxPoint = chart.Series[seriesName].Points.FindMaxValue(StringDecoder.a("ᓁ"));
            DataPoint minPoint = chart.Series[seriesName].Points.FindMinValue(StringDecoder.a("ᓁ"));
            // All X values being zero is taken to mean the points have no real X values. In that
            // case the point count is used as the span instead of the X range.
            bool zeroXValues = maxPoint != null && minPoint != null && maxPoint.XValue == 0.0 && minPoint.XValue == 0.0;
            if (zeroXValues)
            {
                // Integer division, then rounded down to a multiple of 5 below. Example: 47 points
                // give 4, then period 0, which the Math.Max below raises to 1. With X values from
                // 0 to 200, the range is 20 and the period is 20.
                range = (chart.Series[seriesName].Points.Count / 10);
            }
            else
            {
                range = (maxPoint.XValue - minPoint.XValue) / 10.0;
            }

            period = (int)(range / 5.0) * 5;
            // Each parameter node adds its default text, except the one whose name matches the
            // fixed token, which gets the computed period. Entries are joined by a fixed
            // separator.
            foreach (XmlNode parameterNode in xmlNode.SelectNodes(StringDecoder.a("ᓙᓊᓛᓊᓖᓎᓝᓎᓛ")))
            {
                if (parameters != string.Empty)
                {
                    parameters += StringDecoder.a("ᒕ");
                }

                if (parameterNode.SelectSingleNode(StringDecoder.a("ᓗᓊᓖᓎ")).InnerText == StringDecoder.a("ᓙᓎᓛᓒᓘᓍ"))
                {
                    string current = parameters;
                    int periodValue = Math.Max(1, period);
                    parameters = current + periodValue.ToString();
                }
                else
                {
                    parameters += parameterNode.SelectSingleNode(StringDecoder.a("ᓍᓎᓏᓊᓞᓕᓝ")).InnerText;
                }
            }

            // Caller parameters replace the whole built list; one fixed character in them is first
            // swapped for the separator.
            if (customParameters != string.Empty)
            {
                parameters = customParameters.Replace(StringDecoder.a("ᒤ"), StringDecoder.a("ᒕ"));
            }

            // In the stored expression the separator is escaped in the parameters and in both
            // series lists, so the four fields stay apart.
            expression = parameters.Replace(StringDecoder.a("ᒕ"), StringDecoder.a("ᓅᒕ"));
            // Output series names start with the source series name and the kind name, so each
            // indicator on each series gets its own names.
            string outputPrefix = seriesName + StringDecoder.a("ᓈ") + this.CommandKind.ToString();
            string inputSeries = xmlNode.SelectSingleNode(StringDecoder.a("ᓒᓗᓙᓞᓝ")).InnerText.Replace(StringDecoder.a("ᓒᓗ"), seriesName);
            string outputSeries = xmlNode.SelectSingleNode(StringDecoder.a("ᓘᓞᓝᓙᓞᓝ")).InnerText.Replace(StringDecoder.a("ᓘᓞᓝ"), outputPrefix);
            formulaName = xmlNode.SelectSingleNode(StringDecoder.a("ᓗᓊᓖᓎ")).InnerText.Replace(StringDecoder.a("ᒉ"), StringDecoder.a(""));
            string chartTypeName = xmlNode.SelectSingleNode(StringDecoder.a("ᓝᓢᓙᓎ")).InnerText;
            expression = string.Format(StringDecoder.a("ᓒᓗᓙᓞᓝᒦᓤᒙᓦᒕᒉᓘᓞᓝᓙᓞᓝᒦᓤᒚᓦᒕᒉᓏᓘᓛᓖᓞᓕᓊᒦᓤᒛᓦᒕᒉᓙᓊᓛᓊᓖᓜᒦᓤᒜᓦ"), new object[]
			{
				inputSeries.Replace(StringDecoder.a("ᒕ"), StringDecoder.a("ᓅᒕ")),
				outputSeries.Replace(StringDecoder.a("ᒕ"), StringDecoder.a("ᓅᒕ")),
				formulaName,
				expression
			});
            string helpText = ChartIndicatorCommand.GetHelpText(this.CommandKind);

            // Results are placed starting at the first input point.
            chart.DataManipulator.StartFromFirst = true;
            {
                // X indexing is turned off while the formula runs; the finally block restores the
                // saved value, even when the formula fails.
                bool xValueIndexed = chart.Series[seriesName].XValueIndexed;
                try
                {
                    chart.Series[seriesName].XValueIndexed = false;
                    FinancialFormula formula = (FinancialFormula)Enum.Parse(typeof(FinancialFormula), formulaName, true);
                    chart.DataManipulator.FormulaFinancial(formula, parameters, inputSeries, outputSeries);
                    string[] outputNames = this.GetSeriesNames(outputSeries);
                    // An output series with no points is treated as a failure. The SystemException
                    // thrown here is caught below like any formula error.
                    for (int i = 0; i < outputNames.Length; i++)
                    {
                        string key = outputNames[i];
                        if (chart.Series[key].Points.FindMaxValue() == null)
                        {
                            throw new SystemException(StringDecoder.a("ᒽᓑᓎᓛᓎᒉᓒᓜᒉᓗᓘᒉᓘᓞᓝᓙᓞᓝᒉᓍᓊᓝᓊᒗ"));
                        }
                    }
                }
                catch (SystemException ex)
                {
                    // The message wraps the formula name and the inner message. Because
                    // ApplicationException is not a SystemException, it goes out to Execute
                    // without being caught again.
                    throw new ApplicationException(string.Format(StringDecoder.a("ᒯᓘᓛᓖᓞᓕᓊᒉᓤᒙᓦᒉᒣᒉᓤᒚᓦ"), formulaName, ex.Message));
                }                
                finally
                {
                    chart.Series[seriesName].XValueIndexed = xValueIndexed;
                }

                // Identical adjacent names come from one series that gets several Y values.
                // Example: "Out:Y,Out:Y2" gives "Out" twice, and it is styled and registered only
                // once.
                string[] resultNames = this.GetSeriesNames(outputSeries);
                for (int j = 0; j < resultNames.Length; j++)
                {
                    if (j <= 0 || !(resultNames[j] == resultNames[j - 1]))
                    {
                        try
                        {
                            string resultName = resultNames[j];
                            Series resultSeries = chart.Series[resultName];
                            resultSeries.Type = (SeriesChartType)Enum.Parse(typeof(SeriesChartType), chartTypeName, true);
                            resultSeries.XValueIndexed = series.XValueIndexed;
                            // When the chart type name is found in a fixed list, the output is
                            // moved to the source series' index, placing it before the source in
                            // the collection.
                            if (StringDecoder.a("ᓊᓛᓎᓊᒕᓛᓊᓗᓐᓎ").IndexOf(chartTypeName.ToLower()) != -1)
                            {
                                chart.Series.Remove(resultSeries);
                                chart.Series.Insert(chart.Series.IndexOf(series), resultSeries);
                            }

                            // Outputs of a series with zero X values get zero X values as well,
                            // matching the source.
                            if (maxPoint != null && minPoint != null && maxPoint.XValue == 0.0 && minPoint.XValue == 0.0)
                            {
                                DataPointCollection points = resultSeries.Points;
                                foreach (DataPoint point in points)
                                {
                                    point.XValue = 0.0;
                                }
                            }

                            resultSeries.LegendText = string.Format(StringDecoder.a("ᓤᒙᓦᒉᒑᓤᒚᓦᒒ"), helpText, chart.Series[seriesName].a());
                            resultSeries.ShowInLegend = true;
                            resultSeries.ChartArea = series.ChartArea;
                            resultSeries.Legend = series.Legend;

                            registry.AddFormula(series, resultSeries, this.CommandKind.ToString(), expression);
                        }
                        catch
                        {
                            // If any output fails to style or register, every distinct output
                            // series is removed before the exception is rethrown. This leaves no
                            // partial results in the chart.
                            for (int k = 0; k < resultNames.Length; k++)
                            {
                                if (k <= 0 || !(resultNames[k] == resultNames[k - 1]))
                                {
                                    string removedName = resultNames[k];
                                    Series item = chart.Series[removedName];
                                    chart.Series.Remove(item);
                                }
                            }

                            throw;
                        }
                    }
                }
            }
        }


        
        internal override bool IsSupportState()
        {
            return true;
        }


        
        /// <summary>
        /// The group is always enabled. An indicator is enabled only when a supported target series
        /// has at least GetNeededYDepth Y values per point.
        /// </summary>
        internal override bool GetEnableState(Command cmd, object context, string parameters)
        {
            if (this.CommandKind == ChartCommandType.FinancialIndicatorsGroup)
            {
                return true;
            }
            ArrayList arrayList = this.CollectTargets(cmd, context, parameters, ContextElementType.Series);
            if (arrayList.Count != 0)
            {
                ChartHitContext seriesContext = null;
                // The first target with a Series hit type is checked. If the targets hold none,
                // the command is disabled without trying the fallback below.
                foreach (ChartHitContext candidate in arrayList)
                {
                    if (candidate.HitElementType == ContextElementType.Series)
                    {
                        seriesContext = candidate;
                        break;
                    }
                }

                if (seriesContext != null)
                {
                    Series hitSeries = seriesContext.HitSeries;
                    if (this.IsDataSeriesSupported(hitSeries))
                    {
                        bool result = hitSeries.YValuesPerPoint >= this.GetNeededYDepth();
                        return result;
                    }
                }
            }
            else
            {
                // When there are no targets, only the first series element the command reports is
                // checked.
                arrayList = this.GetChartElements(cmd, ContextElementType.Series, true);
                if (arrayList.Count > 0 && this.IsDataSeriesSupported(((ChartHitContext)arrayList[0]).HitSeries))
                {
                    bool result = ((ChartHitContext)arrayList[0]).HitSeries.YValuesPerPoint >= this.GetNeededYDepth();
                    return result;
                }
            }

            return false;
        }


        #region Command Styles Configuration

        
        /// <summary>
        /// The configuration is built on the first call and reused, so save and restore use the
        /// same settings.
        /// </summary>
        private StreamSerializer GetSerializer()
        {
            if (this.serializer == null)
            {
                this.serializer = new SerializerConfiguration();
                this.serializer.a(StringDecoder.a("ᒓᒗᒫᓊᓌᓔᒓᒕᒉᒓᒗᒫᓘᓛᓍᓎᓛᒓᒕᒉᒓᒗᒵᓒᓗᓎᒓᒕᒉᒓᒗᒹᓊᓕᓎᓝᓝᓎᒕᒉᒓᒗᒯᓘᓗᓝᒓᒕᒉᒓᒗᒬᓘᓕᓘᓛᒕᒉᒓᒗᒼᓑᓊᓍᓘᓠᒓᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒬᓘᓕᓘᓛᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒲᓖᓊᓐᓎᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒲᓖᓊᓐᓎᒽᓛᓊᓗᓜᓙᒬᓘᓕᓘᓛᒕᒉᒓᒗᒪᓗᓝᓒᒪᓕᓒᓊᓜᓒᓗᓐᒕᒉᒓᒗᒯᓘᓗᓝᒬᓘᓕᓘᓛ"));
                this.serializer.e(false);
            }

            return this.serializer;
        }


        
        /// <summary>
        /// Writes the style of the output series already registered for this kind; if none is
        /// registered, the stream stays empty.
        /// </summary>
        internal void SaveSeriesState(FormulaRegistry registry, Series series, Stream stream)
        {
            FormulaRegistry.FormulaBinding binding = registry.FindFormula(series, this.CommandKind.ToString());
            if (binding != null)
            {
                this.GetSerializer().Serialize(binding.FormulaSeries, stream);
            }
        }

        
        /// <summary>
        /// Rewinds the stream before reading. An empty stream means nothing was saved, so the new
        /// output keeps the style set in ApplyFormula.
        /// </summary>
        internal void RestoreSeriesState(FormulaRegistry registry, Series series, Stream stream)
        {
            FormulaRegistry.FormulaBinding binding = registry.FindFormula(series, this.CommandKind.ToString());
            if (binding != null && stream.Length > 0L)
            {
                stream.Position = 0L;
                this.GetSerializer().Deserialize(binding.FormulaSeries, stream);
            }
        }

        #endregion Command Styles Configuration

        
        /// <summary>
        /// Null and seventeen chart types are refused; every other type can be used as input.
        /// </summary>
        internal bool IsDataSeriesSupported(Series s)
        {
            if (s != null && s.Type != SeriesChartType.ErrorBar && s.Type != SeriesChartType.Bar && s.Type != SeriesChartType.Doughnut && s.Type != SeriesChartType.Funnel && s.Type != SeriesChartType.Gantt && s.Type != SeriesChartType.Kagi && s.Type != SeriesChartType.Pie && s.Type != SeriesChartType.PointAndFigure && s.Type != SeriesChartType.Polar && s.Type != SeriesChartType.Pyramid && s.Type != SeriesChartType.Radar && s.Type != SeriesChartType.Rose && s.Type != SeriesChartType.StackedRose && s.Type != SeriesChartType.Renko && s.Type != SeriesChartType.StackedBar && s.Type != SeriesChartType.StackedBar100 && s.Type != SeriesChartType.ThreeLineBreak)
            {
                return true;
            }

            return false;
        }

        
        /// <summary>
        /// Runs only after the base Execute succeeds. Any exception becomes a failed result with
        /// its message, but series already processed earlier in the loop keep their results.
        /// </summary>
        internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
        {
            CommandResult commandResult = base.Execute(cmd, selectedObject, parameters);
            if (commandResult.Success())
            {
                try
                {
                    // Explicit targets come first; when there are none, the command falls back to
                    // the chart's series elements.
                    ArrayList arrayList = this.CollectTargets(cmd, selectedObject, parameters, ContextElementType.Series);
                    StringDictionary stringDictionary = CommandBase.ParseParameters(parameters);
                    if (arrayList.Count == 0)
                    {
                        arrayList = this.GetChartElements(cmd, ContextElementType.Series, true);
                    }

                    foreach (ChartHitContext hitContext in arrayList)
                    {
                        FormulaRegistry registry = cmd.ChartUI.crl;
                        Chart chart = cmd.ChartUI.a();
                        Series series = hitContext.HitSeries;
                        string text = string.Empty;
                        if (this.IsDataSeriesSupported(series))
                        {
                            // Custom formula parameters are taken only when their fixed key is
                            // present; otherwise the defaults from the XML are used.
                            if (stringDictionary.ContainsKey(StringDecoder.a("ᓙᓊᓛᓊᓖᓜ")))
                            {
                                text = stringDictionary[StringDecoder.a("ᓙᓊᓛᓊᓖᓜ")];
                            }

                            if (series != null)
                            {
                                string expression = string.Empty;
                                // The saved style must be captured before the old output is
                                // removed, because the registry lookup needs the old binding.
                                using (MemoryStream memoryStream = new MemoryStream())
                                {
                                    this.SaveSeriesState(registry, series, memoryStream);
                                    if (registry.HasFormula(series, this.CommandKind.ToString()))
                                    {
                                        FormulaRegistry.FormulaBinding binding = registry.FindValidFormula(series, this.CommandKind.ToString());
                                        if (hitContext != null)
                                        {
                                            // Removing the previous output and its registry entry
                                            // first means that running the command again replaces
                                            // the indicator instead of stacking a second one.
                                            chart.Series.Remove(binding.FormulaSeries);
                                            registry.RemoveFormula(series, this.CommandKind.ToString());
                                        }
                                    }

                                    this.ApplyFormula(chart, this.displayName, series.Name, registry, text, Color.Empty, 3, out expression);
                                    // The new output series was registered in ApplyFormula, so the
                                    // restore now applies the old style to it.
                                    this.RestoreSeriesState(registry, series, memoryStream);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommandResult result = new CommandResult(false, ex.Message);
                    return result;
                }
            }

            return commandResult;
        }
    }
}


namespace ChartCommands
{
    /// <summary>
    /// Adds a companion series built directly from the source series instead of from a formula
    /// definition.
    /// </summary>
    internal class ErrorBarCommand : ChartIndicatorCommand
    {
        
        internal ErrorBarCommand() : base(ChartCommandType.ErrorBar)
        {
            this.UpdateDisplayName();
        }

        
        /// <summary>
        /// Does not call the base Execute, and has no try block, so exceptions reach the caller.
        /// The returned result is always a new default CommandResult.
        /// </summary>
        internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
        {
            CommandResult result = new CommandResult();
            ArrayList arrayList = this.CollectTargets(cmd, selectedObject, parameters, ContextElementType.Series);
            if (arrayList.Count == 0)
            {
                arrayList = this.GetChartElements(cmd, ContextElementType.Series, true);
            }

            foreach (ChartHitContext hitContext in arrayList)
            {
                FormulaRegistry registry = cmd.ChartUI.crl;
                Chart chart = cmd.ChartUI.a();
                Series series = hitContext.HitSeries;
                if (series != null && this.IsDataSeriesSupported(series))
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        // Same order as the base Execute: save the style, remove any earlier
                        // output, add the new one, then restore the style.
                        this.SaveSeriesState(registry, series, memoryStream);
                        if (registry.HasFormula(series, this.CommandKind.ToString()))
                        {
                            FormulaRegistry.FormulaBinding binding = registry.FindValidFormula(series, this.CommandKind.ToString());
                            if (binding != null)
                            {
                                chart.Series.Remove(binding.FormulaSeries);
                                registry.RemoveFormula(series, this.CommandKind.ToString());
                            }
                        }

                        // The name follows the same pattern as the ApplyFormula outputs: source
                        // name, fixed separator, kind name.
                        Series errorSeries = new Series(series.Name + StringDecoder.a("ᓈ") + this.CommandKind.ToString());
                        errorSeries.ChartType = StringDecoder.a("ᒮᓛᓛᓘᓛᒫᓊᓛ");
                        errorSeries.ChartArea = series.ChartArea;
                        // A non-empty parameter string replaces all custom attributes. Otherwise
                        // three fixed attributes are set, one of them naming the source series.
                        if (parameters != null && parameters != string.Empty)
                        {
                            errorSeries.CustomAttributes = parameters;
                        }
                        else
                        {
                            errorSeries[StringDecoder.a("ᒮᓛᓛᓘᓛᒫᓊᓛᒼᓎᓛᓒᓎᓜ")] = series.Name + StringDecoder.a("ᒣᓂ");
                            errorSeries[StringDecoder.a("ᒮᓛᓛᓘᓛᒫᓊᓛᒽᓢᓙᓎ")] = StringDecoder.a("ᒼᓝᓊᓗᓍᓊᓛᓍᒮᓛᓛᓘᓛ");
                            errorSeries[StringDecoder.a("ᒮᓛᓛᓘᓛᒫᓊᓛᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒫᓘᓝᓑ");
                        }

                        errorSeries.LegendText = string.Format(StringDecoder.a("ᓤᒙᓦᒉᒑᓤᒚᓦᒒ"), StringDecoder.a("ᒮᓛᓛᓘᓛᒉᒫᓊᓛ"), series.a());
                        chart.Series.Add(errorSeries);
                        // The registry expression is the series' custom attributes plus a fixed
                        // suffix, so it is kept for both the given and the default attributes.
                        registry.AddFormula(series, errorSeries, this.CommandKind.ToString(), errorSeries.CustomAttributes + StringDecoder.a("ᒕᓏᓘᓛᓖᓞᓕᓊᒦᒮᓛᓛᓘᓛᒫᓊᓛ"));
                        this.RestoreSeriesState(registry, series, memoryStream);
                    }
                }
            }

            return result;
        }
    }
}
