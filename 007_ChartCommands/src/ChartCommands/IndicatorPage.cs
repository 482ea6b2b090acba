/*
 * Builds and applies a chart property page for adding, changing or removing one indicator formula
 * on the selected data series. InitPage caches the chart and the selected objects, and IsVisible
 * and OnPreRender rely on that cache, so InitPage must run first. FindSeries resolves the
 * selection into a data series, its indicator series and the formula binding. OnPreRender uses
 * them to list the enabled indicator commands as radio rows and to preset the period editors and
 * the legend controls. ApplyChanges removes the current indicator series, runs the chosen command
 * with parameters read from the posted fields, and then sets the legend of the new series.
 */
namespace ChartCommands
{
    using Dundas.Olap;
    using Dundas.Olap.WebUIControls;
    using Dundas.Olap.WebUIControls.Ajax;
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Web.Profile;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    internal class IndicatorPage : ChartPageControls
    {
        /// <summary>
        /// The order matters twice: it is the order of rows in the command table, and FindSeries
        /// takes the first command in this order that has a formula bound to the data series.
        /// </summary>
        internal static ChartCommandType[] IndicatorCommands = new ChartCommandType[]
        {
            ChartCommandType.MovingAverage,
            ChartCommandType.ExponentialMovingAverage,
            ChartCommandType.TriangularMovingAverage,
            ChartCommandType.WeightedMovingAverage,
            ChartCommandType.TypicalPrice,
            ChartCommandType.MedianPrice,
            ChartCommandType.WeightedClose,
            ChartCommandType.Envelopes,
            ChartCommandType.BollingerBands,
            ChartCommandType.Forecasting
        };
        /// <summary>
        /// Set by InitPage; every other member reads the chart and the selection from these two
        /// fields.
        /// </summary>
        private Chart chart;
        private IEnumerable selectedObjects;
        /// <summary>
        /// Both series fields are reset and then filled again by FindSeries before each use.
        /// </summary>
        private Series indicatorSeries;
        private Series dataSeries;
        /// <summary>
        /// Left by FindSeries as the binding of the first matching indicator command, or null when
        /// none matched; OnPreRender reads its Name to choose the editors, the radio button and the
        /// help text.
        /// </summary>
        private FormulaRegistry.FormulaBinding formulaBinding;

        /// <summary>
        /// Only the first Series in the objects is examined. If it has a parent series, it is an
        /// indicator and the parent becomes the data series. Otherwise it is the data series
        /// itself. The command scan then replaces indicatorSeries with the formula series of the
        /// first bound command.
        /// </summary>
        private void FindSeries(IEnumerable objects)
        {
            this.dataSeries = null;
            this.indicatorSeries = null;
            foreach (object item in objects)
            {
                if (item is Series)
                {
                    Series series = this.chart.UI.crl.FindParentSeries((Series) item);
                    if (series != null)
                    {
                        this.indicatorSeries = (Series) item;
                        this.dataSeries = series;
                        break;
                    }
                    this.dataSeries = (Series) item;
                    break;
                }
            }
            for (int i = 0; i < IndicatorCommands.Length; i++)
            {
                // formulaBinding is overwritten on every pass, so after a loop with no match it
                // ends null.
                this.formulaBinding = this.chart.UI.crl.FindFormulaByCommand(this.dataSeries, IndicatorCommands[i]);
                if (this.formulaBinding != null)
                {
                    this.indicatorSeries = this.formulaBinding.FormulaSeries;
                    return;
                }
            }
        }

        /// <summary>
        /// The old indicator is removed before the new command runs, so the data series carries at
        /// most the one indicator this page creates.
        /// </summary>
        internal override void ApplyChanges()
        {
            base.ApplyChanges();
            this.dataSeries = null;
            this.indicatorSeries = null;
            // Resolved again from the selection, because the cached series may have changed since
            // the page was rendered.
            this.FindSeries(this.selectedObjects);
            if (this.dataSeries != null)
            {
                if (this.indicatorSeries != null)
                {
                    int index = this.chart.Series.GetIndex(this.indicatorSeries.Name);
                    if (index >= 0)
                    {
                        this.chart.Series.RemoveAt(index);
                    }
                }
                string attribute = this.GetFieldValue(StringDecoder.a("ᒯᓘᓛᓖᓞᓕᓊ"));
                // When the chosen value equals this decoded literal, no command runs, so the
                // removal above leaves the data series without an indicator.
                if (attribute != StringDecoder.a("ᒷᓘᓗᓎ"))
                {
                    // Parsing ignores case. A posted value that names no ChartCommandType throws
                    // here.
                    ChartCommandType type = (ChartCommandType) Enum.Parse(typeof(ChartCommandType), attribute, true);
                    Command command = this.chart.UI.Commands.FindCommand(type);
                    string parameters = string.Empty;
                    // This is a substring test of the chosen name against one decoded literal.
                    // Commands whose name is not found get the period value as their first
                    // parameter.
                    if (StringDecoder.a("ᒽᓢᓙᓒᓌᓊᓕᒹᓛᓒᓌᓎᒕᒶᓎᓍᓒᓊᓗᒹᓛᓒᓌᓎᒕᓀᓎᓒᓐᓑᓝᓎᓍᒬᓕᓘᓜᓎ").IndexOf(attribute) == -1)
                    {
                        parameters = parameters + this.GetFieldObject(StringDecoder.a("ᒹᓎᓛᓒᓘᓍᒿᓊᓕᓞᓎ")) + StringDecoder.a("ᓅᒕ");
                    }
                    // For this one command a second field value is put in front of the period, so
                    // it becomes the first parameter. The two branches below append their extra
                    // value after the period instead.
                    if (attribute == StringDecoder.a("ᒯᓘᓛᓎᓌᓊᓜᓝᓒᓗᓐ"))
                    {
                        parameters = this.GetFieldObject(StringDecoder.a("ᒹᓘᓕᓢᓗᓘᓖᒿᓊᓕᓞᓎ")) + StringDecoder.a("ᓅᒕ") + parameters;
                    }
                    else if (attribute == StringDecoder.a("ᒮᓗᓟᓎᓕᓘᓙᓎᓜ"))
                    {
                        parameters = parameters + this.GetFieldObject(StringDecoder.a("ᒹᓎᓛᓌᓎᓗᓝᒶᒪᒿᓊᓕᓞᓎ")) + StringDecoder.a("ᓅᒕ");
                    }
                    else if (attribute == StringDecoder.a("ᒫᓘᓕᓕᓒᓗᓐᓎᓛᒫᓊᓗᓍᓜ"))
                    {
                        parameters = parameters + this.GetFieldObject(StringDecoder.a("ᒷᓞᓖᓋᓎᓛᒭᒼᒿᓊᓕᓞᓎ")) + StringDecoder.a("ᓅᒕ");
                    }
                    // Strips trailing commas and backslashes from the built list, so the string
                    // passed to Execute has no dangling separator.
                    parameters = parameters.TrimEnd(new char[] { ',', '\\' });
                    command.Execute(this.dataSeries, StringDecoder.a("ᒹᓊᓛᓊᓖᓜᒦ") + parameters);
                    // The binding is looked up after Execute, because the formula series exists
                    // only once the command has run.
                    FormulaRegistry.FormulaBinding binding = this.chart.UI.crl.FindFormulaByCommand(this.dataSeries, command.CommandType);
                    if (binding != null)
                    {
                        this.indicatorSeries = binding.FormulaSeries;
                    }
                    string legendText = this.GetFieldValue(StringDecoder.a("ᒵᓎᓐᓎᓗᓍᒽᓎᓡᓝ"));
                    // A non-empty legend text shows the indicator in the legend with that text. An
                    // empty one hides it from the legend.
                    if (legendText.Length > 0)
                    {
                        this.indicatorSeries.ShowInLegend = true;
                        this.indicatorSeries.LegendText = legendText;
                    }
                    else
                    {
                        this.indicatorSeries.ShowInLegend = false;
                        this.indicatorSeries.LegendText = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Must run before IsVisible, OnPreRender and ApplyChanges, because they read the chart and
        /// selection cached here. The page image is taken from the Forecasting command when the
        /// chart has it.
        /// </summary>
        internal override void InitPage(PropertyPagesClassControl control)
        {
            base.InitPage(control);
            base.PageTitle = StringDecoder.a("ᒯᓘᓛᓖᓞᓕᓊᓜ");
            Command command = base.GetChart().UI.Commands.FindCommand(ChartCommandType.Forecasting);
            if (command != null)
            {
                base.PageImageUrl = ChartHttpHandler.GetCommandImageUrl(command);
            }
            this.chart = base.GetChart();
            this.selectedObjects = base.GetSelectedObjects();
            this.dataSeries = null;
            this.indicatorSeries = null;
        }

        /// <summary>
        /// Only the first Series in the selection decides. The page is shown unless that series is
        /// the formula output of an ErrorBar command on its parent. With no Series selected it is
        /// hidden.
        /// </summary>
        internal override bool IsVisible()
        {
            foreach (object item in this.selectedObjects)
            {
                if (item is Series)
                {
                    Series series = this.chart.UI.crl.FindParentSeries((Series) item);
                    if (series != null)
                    {
                        FormulaRegistry.FormulaBinding binding = this.chart.UI.crl.FindFormulaByCommand(series, ChartCommandType.ErrorBar);
                        if ((binding != null) && object.ReferenceEquals(binding.FormulaSeries, item))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each render rebuilds the command rows and presets the controls from the indicator
        /// currently bound, or from defaults when there is none.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            this.dataSeries = null;
            this.indicatorSeries = null;
            this.PeriodEditor.Chart = this.chart;
            this.FirstPeriodEditor.Chart = this.chart;
            this.SecondPeriodEditor.Chart = this.chart;
            this.ThirdPeriodEditor.Chart = this.chart;
            // FindSeries must run after the editors get the chart and before the rows are built,
            // because IsEnabled and the presets below use dataSeries.
            this.FindSeries(this.selectedObjects);
            this.CommandTable.CellSpacing = 3;
            CommandCollection commands = base.GetChart().UI.Commands;
            foreach (ChartCommandType type in IndicatorCommands)
            {
                Command command = commands.FindCommand(type);
                // Only commands enabled for the data series get a row, in the order of
                // IndicatorCommands.
                if (command.IsEnabled(this.dataSeries))
                {
                    this.CommandTable.Rows.Add(this.CreateCommandRow(ChartHttpHandler.GetCommandImageUrl(command), command.Name, command.Text, ChartIndicatorCommand.GetHelpText(command.CommandType)));
                }
            }
            // Passes the client ids of the four period editors, each joined with a decoded suffix,
            // to the client script through an attribute of the table.
            this.CommandTable.Attributes[StringDecoder.a("ᓎᓍᓒᓝᓘᓛᓜ")] = this.PeriodEditor.ClientID + StringDecoder.a("ᒿᓊᓕᓞᓎᒕ") + this.FirstPeriodEditor.ClientID + StringDecoder.a("ᒿᓊᓕᓞᓎᒕ") + this.SecondPeriodEditor.ClientID + StringDecoder.a("ᒿᓊᓕᓞᓎᒕ") + this.ThirdPeriodEditor.ClientID + StringDecoder.a("ᒿᓊᓕᓞᓎ");
            this.CustomLegendCheck.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = StringDecoder.a("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓙᓛᓘᓌᓎᓜᓜᒯᓖᓕᓜᒬᓑᓎᓌᓔᒑᓝᓑᓒᓜᒕᒐ") + this.CommandTable.ClientID + StringDecoder.a("ᒐᒕᒐ") + this.LegendTextBox.ClientID + StringDecoder.a("ᒐᒒᒤ");
            this.CommandTable.Attributes[StringDecoder.a("ᓜᓎᓛᓒᓎᓜ")] = this.dataSeries.Name + StringDecoder.a("ᒕ") + this.CustomLegendCheck.ClientID + StringDecoder.a("ᒕ") + this.LegendTextBox.ClientID;
            this.DefaultRadio.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = StringDecoder.a("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓙᓛᓘᓌᓎᓜᓜᒯᓖᓕᓜᒑᓝᓑᓒᓜᒒᒤ");
            // All editors start disabled. Only those that receive a value from the existing
            // indicator's parameters are enabled again below.
            this.PeriodEditor.Enabled = this.FirstPeriodEditor.Enabled = this.SecondPeriodEditor.Enabled = this.ThirdPeriodEditor.Enabled = false;
            if (this.indicatorSeries != null)
            {
                string parameterText = this.chart.UI.crl.GetParameters(this.indicatorSeries);
                if (parameterText.Length > 0)
                {
                    try
                    {
                        // Any parse failure is swallowed by the empty catch below, so the editors
                        // keep whatever was set before the failure.
                        StringDictionary parameters = CommandBase.ParseParameters(parameterText);
                        if (parameters.ContainsKey(StringDecoder.a("ᓙᓊᓛᓊᓖᓜ")))
                        {
                            string values = parameters[StringDecoder.a("ᓙᓊᓛᓊᓖᓜ")];
                            char[] separator = new char[] { ',' };
                            string[] valueParts = values.Split(separator);
                            if (valueParts.Length > 0)
                            {
                                // The first comma-separated value always goes to the period
                                // editor. A second value goes to one of the other three editors,
                                // chosen by the formula name.
                                this.PeriodEditor.Value = double.Parse(valueParts[0]);
                                this.PeriodEditor.Enabled = true;
                            }
                            if (valueParts.Length > 1)
                            {
                                double secondValue = double.Parse(valueParts[1]);
                                if (this.formulaBinding.Name == StringDecoder.a("ᒯᓘᓛᓎᓌᓊᓜᓝᓒᓗᓐ"))
                                {
                                    this.FirstPeriodEditor.Value = secondValue;
                                    this.FirstPeriodEditor.Enabled = true;
                                }
                                else if (this.formulaBinding.Name == StringDecoder.a("ᒮᓗᓟᓎᓕᓘᓙᓎᓜ"))
                                {
                                    this.SecondPeriodEditor.Value = secondValue;
                                    this.SecondPeriodEditor.Enabled = true;
                                }
                                else if (this.formulaBinding.Name == StringDecoder.a("ᒫᓘᓕᓕᓒᓗᓐᓎᓛᒫᓊᓗᓍᓜ"))
                                {
                                    this.ThirdPeriodEditor.Value = secondValue;
                                    this.ThirdPeriodEditor.Enabled = true;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // This id matches the one CreateCommandRow gives each radio button: the same
                // decoded prefix followed by the command name.
                HtmlInputRadioButton button = this.CommandTable.FindControl(StringDecoder.a("ᒯᓘᓛᓖᓞᓕᓊ") + this.formulaBinding.Name) as HtmlInputRadioButton;
                if (button != null)
                {
                    button.Checked = true;
                }
                ChartCommandType commandType = (ChartCommandType) Enum.Parse(typeof(ChartCommandType), this.formulaBinding.Name, true);
                // The default legend text is the command's help text and the data series name,
                // joined by decoded literals. When the series still carries it, the default check
                // box is ticked and the text box is locked.
                string text = ChartIndicatorCommand.GetHelpText(commandType) + StringDecoder.a("ᒉᒑ") + this.dataSeries.Name + StringDecoder.a("ᒒ");
                if (this.indicatorSeries.LegendText == text)
                {
                    this.LegendTextBox.Text = text;
                    this.CustomLegendCheck.Checked = true;
                    this.LegendTextBox.Enabled = false;
                }
                else
                {
                    this.LegendTextBox.Text = this.indicatorSeries.LegendText;
                    this.LegendTextBox.Enabled = true;
                    this.CustomLegendCheck.Checked = false;
                }
            }
            else
            {
                // With no indicator, the default period is a tenth of the point count, rounded
                // down to a multiple of 5, then kept between 1 and 1000. For example, 237 points
                // give 23, then 4, then 20. Fewer than 50 points give 0, which becomes 1.
                int period = 1;
                if (this.dataSeries != null)
                {
                    period = ((this.dataSeries.Points.Count / 10) / 5) * 5;
                }
                if (period < 1)
                {
                    period = 1;
                }
                else if (period > 0x3e8)
                {
                    period = 0x3e8;
                }
                this.PeriodEditor.Value = period;
                this.DefaultRadio.Checked = true;
                this.CustomLegendCheck.Checked = true;
                this.LegendTextBox.Enabled = false;
            }
        }

        /// <summary>
        /// Builds one row with three cells: the command image, a radio button, and a label tied to
        /// the button. Every button shares the same Name, so the browser lets only one indicator be
        /// chosen. The button ID and Value carry the command name, which ApplyChanges and
        /// OnPreRender read back.
        /// </summary>
        private HtmlTableRow CreateCommandRow(string imageUrl, string commandName, string text, string helpText)
        {
            HtmlTableRow row = new HtmlTableRow();
            HtmlTableCell item = new HtmlTableCell();
            row.Cells.Add(item);
            item.VAlign = StringDecoder.a("ᓖᓒᓍᓍᓕᓎ");
            item.Style[StringDecoder.a("ᓠᓒᓍᓝᓑ")] = StringDecoder.a("ᒚᒡᓙᓡ");
            HtmlImage image = new HtmlImage();
            image.Src = imageUrl;
            image.Alt = "";
            item.Controls.Add(image);
            item = new HtmlTableCell();
            row.Cells.Add(item);
            item.VAlign = StringDecoder.a("ᓖᓒᓍᓍᓕᓎ");
            item.Style[StringDecoder.a("ᓠᓒᓍᓝᓑ")] = StringDecoder.a("ᒚᒟᓙᓡ");
            HtmlInputRadioButton button = new HtmlInputRadioButton();
            button.Name = StringDecoder.a("ᒯᓘᓛᓖᓞᓕᓊ");
            button.Value = commandName;
            button.ID = StringDecoder.a("ᒯᓘᓛᓖᓞᓕᓊ") + commandName;
            button.Style[StringDecoder.a("ᓠᓒᓍᓝᓑ")] = StringDecoder.a("ᒚᒝᓙᓡ");
            button.Style[StringDecoder.a("ᓑᓎᓒᓐᓑᓝ")] = StringDecoder.a("ᒚᒝᓙᓡ");
            button.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = StringDecoder.a("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓙᓛᓘᓌᓎᓜᓜᒯᓖᓕᓜᒑᓝᓑᓒᓜᒒᒤ");
            // The help text is stored on the button, for the client script to use as the legend
            // text.
            button.Attributes[StringDecoder.a("ᓕᓎᓐᓎᓗᓍᒽᓎᓡᓝ")] = helpText;
            item.Controls.Add(button);
            item = new HtmlTableCell();
            row.Cells.Add(item);
            item.VAlign = StringDecoder.a("ᓖᓒᓍᓍᓕᓎ");
            item.Align = StringDecoder.a("ᓕᓎᓏᓝ");
            item.Style[StringDecoder.a("ᓙᓊᓍᓍᓒᓗᓐᒖᓕᓎᓏᓝ")] = StringDecoder.a("ᒝᓙᓡ");
            Label label = new Label();
            label.Text = text;
            label.ID = StringDecoder.a("ᓕᓋᒯᓘᓛᓖᓞᓕᓊ") + commandName;
            // Ties the label to the radio button, so clicking the label selects that button.
            label.AssociatedControlID = button.ID;
            item.Controls.Add(label);
            return row;
        }
    }
}
