/*
 * Loads a chart series' label settings into the inherited page controls, and writes the posted
 * page fields back into one or more series. On pre-render, GetFirstSelectedSeries picks a series
 * to display. The chart-type branches then decide which alignment attribute applies: either a
 * radio button row or an enum-filled list is shown. The same chart-type groups are sent to the
 * client through a callback array. On apply, ApplyChanges walks the selection and calls
 * ApplySeriesLabelSettings on each affected series. That method maps fields to properties and uses
 * GetCrackedAttribInfo and SplitLabelFormat to decide which attribute and format values to write.
 */
namespace ChartCommands
{
    #region Namespaces

    using System;
    using System.Text;
    using System.Web.UI;
    using System.Drawing;
    using System.Runtime;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using Dundas.Olap.WebUIControls;
    using Dundas.Olap.WebUIControls.Ajax;

    #endregion

    /// <summary>
    /// Chart labels property page.
    /// </summary>
    internal class ChartLabelSeriesPage : ChartLabelPage
    {
        #region Getting series

        /// <summary>
        /// Picks the series whose settings the page displays, so a chart with no selection still
        /// shows the first series.
        /// </summary>
        private Series GetFirstSelectedSeries()
        {
            //  Find series with selected area
            Series series = null;
            // Falls back to the first series, or null when the chart has no series at all, so
            // OnPreRender then leaves the controls untouched.
            if (this.Control.Chart.Series.Count > 0)
            {
                series = this.Control.Chart.Series[0];
            }
            // A selected Series wins at once; a selected ChartArea only sets the candidate, and
            // the outer loop keeps scanning, so a later selected item can still replace it.
            foreach (object selectedObj in this.Control)
            {
                if (selectedObj is Series)
                {
                    series = selectedObj as Series;
                    break;
                }
                else if (selectedObj is ChartArea)
                {
                    // Takes the first enabled series bound to the area by name, and if none
                    // matches, the earlier candidate stays.
                    foreach (Series s in this.Control.Chart.Series)
                    {
                        if (s.Enabled && s.ChartArea == ((ChartArea)selectedObj).Name)
                        {
                            series = s;
                            break;
                        }
                    }
                }
            }
            return series;
        }
        #endregion Getting series

        #region Visible if selected objects are not collections.

        /// <summary>
        /// Indicates if control is visible
        /// [by default it's visible for all objects].
        /// </summary>
        /// <returns></returns>
        internal override bool IsVisible()
        {
            // Returns true as soon as any selected item is null, the chart, a series or an area,
            // and an empty selection gives false.
            foreach(object selectedObj in this.Control)
            {
                if(
                    selectedObj == null || 
                    selectedObj is Chart ||
                    selectedObj is Series ||
                    selectedObj is ChartArea)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Apply to series

        /// <summary>
        /// Applies the label settings of the page to the series.
        /// </summary>
        /// <param name="series">Series to change.</param>
        public void ApplySeriesLabelSettings(Series series)
        {
            // Both flags are true only when the field's value equals one fixed decoded string
            // exactly.
            series.ShowLabelAsValue = this.GetFieldValue(StringDecoder.Decode("ᒼᓑᓘᓠᒵᓊᓋᓎᓕᓜ")) == StringDecoder.Decode("ᓘᓗ");
            series.SmartLabels.Enabled = this.GetFieldValue(StringDecoder.Decode("ᒼᓖᓊᓛᓝᒵᓊᓋᓎᓕᓜ")) == StringDecoder.Decode("ᓘᓗ");
            // The cast truncates, so a field value of 45.7 becomes an angle of 45.
            series.FontAngle = (int)this.GetNumericFieldValue(StringDecoder.Decode("ᒪᓗᓐᓕᓎᒿᓊᓕᓞᓎ"));

            string systemLabelAttributeName;
            Type valueLabelEnumType;
            // Resolves, from the series' own chart type, which custom attribute holds the label
            // style.
            this.GetCrackedAttribInfo(series, out systemLabelAttributeName, out valueLabelEnumType);

            if (systemLabelAttributeName != string.Empty)
            {
                string value = string.Empty;
                // Every attribute in this comma-separated list is removed first, so a series that
                // changed chart type keeps only the one attribute written below.
                string attributeNames = StringDecoder.Decode("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎᒕᒫᓊᓛᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎᒕᒯᓞᓗᓗᓎᓕᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎᒕᒹᓢᓛᓊᓖᓒᓍᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
                foreach (string attributeName in attributeNames.Split(new char[] { ',' }))
                {
                    series.DeleteAttribute(attributeName);
                }

                // The default alignment attribute takes its value from one field and is left unset
                // when that value matches a fixed sentinel; the other attributes take theirs from
                // the text list field and are skipped when it is empty.
                if (systemLabelAttributeName == StringDecoder.Decode("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ"))
                {
                    value = this.GetFieldValue(StringDecoder.Decode("ᒵᒹᓈᒹᓕᓊᓌᓎᓖᓎᓗᓝ"));
                    if (value != StringDecoder.Decode("ᒪᓞᓝᓘ"))
                    {
                        series.SetAttribute(systemLabelAttributeName, value);
                    }
                }
                else
                {
                    value = this.GetFieldValue(StringDecoder.Decode("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎᒸᓝᓑᓎᓛᒵᓒᓜᓝ"));
                    if (value != string.Empty)
                    {
                        series.SetAttribute(systemLabelAttributeName, value);
                    }
                }
            }

            string format = this.GetFieldValue(StringDecoder.Decode("ᒯᓘᓛᓖᓊᓝ"));
            string currentFormat = string.Empty;
            string currentDigits = string.Empty;
            // Splits the series' current format so that the posted format letter can be compared
            // with it.
            this.SplitLabelFormat(series.LabelFormat, out currentFormat, out currentDigits);

            bool digitsChanged = this.GetFieldValue(StringDecoder.Decode("ᒹᓛᓎᓌᓒᓜᓒᓘᓗᒿᓊᓕᓞᓎᒽᓊᓐ")) == StringDecoder.Decode("ᓂ");
            // The format is rewritten as the posted letter followed by the posted digits only when
            // the letter changed or the digits flag is set. For example, with the current value
            // "N2", a posted "N" and the flag unset, the value stays "N2". An empty posted format
            // clears LabelFormat.
            if (format != string.Empty)
            {
                if (format != currentFormat)
                {
                    series.LabelFormat = this.GetFieldValue(StringDecoder.Decode("ᒯᓘᓛᓖᓊᓝ")) + this.GetFieldValue(StringDecoder.Decode("ᒹᓛᓎᓌᓒᓜᓒᓘᓗᒿᓊᓕᓞᓎ"));
                }
                else if (digitsChanged)
                {
                    series.LabelFormat = this.GetFieldValue(StringDecoder.Decode("ᒯᓘᓛᓖᓊᓝ")) + this.GetFieldValue(StringDecoder.Decode("ᒹᓛᓎᓌᓒᓜᓒᓘᓗᒿᓊᓕᓞᓎ"));
                }
            }
            else
            {
                series.LabelFormat = string.Empty;
            }

            // The color and font are always written from their fields, whatever the show-value
            // state.
            series.FontColor = ColorEditor.ParseColor(this.GetFieldValue(StringDecoder.Decode("ᒬᓘᓕᓘᓛᒿᓊᓕᓞᓎ")));
            series.Font = DundasFontEditor.String2Font(this.GetFieldValue(StringDecoder.Decode("ᒯᓘᓗᓝᒿᓊᓕᓞᓎ")));
        }
        #endregion Apply to series

        #region Callback

        /// <summary>
        /// Writes LabelValueType attribute support for each series type.
        /// </summary>
        /// <param name="types">List of chart types that supports LabelValueType attribute.</param>
        private string InitLabelValueTypeSupportArray(SeriesChartType[] types, Type valueLabelEnumType)
        {
            // Builds one client array entry that pairs the chart types of one group with the
            // member names of that group's label enum, each list joined with the same separator.
            StringBuilder sb = new StringBuilder();
            sb.Append(StringDecoder.Decode("ᓤ"));
            sb.Append(StringDecoder.Decode("ᒉᓌᓑᓊᓛᓝᒽᓢᓙᓎᓜᒉᒣᒉᒐ") + ChartWebHelpers.JoinChartTypes(types, StringDecoder.Decode("ᒤ")) + StringDecoder.Decode("ᒐ"));
            sb.Append(StringDecoder.Decode("ᒕ"));
            sb.Append(StringDecoder.Decode("ᒉᓕᓊᓋᓎᓕᒼᓝᓢᓕᓎᒉᒣᒉᒐ") + ChartWebHelpers.JoinObjects((object[])Enum.GetNames(valueLabelEnumType), StringDecoder.Decode("ᒤ")) + StringDecoder.Decode("ᒐ"));
            sb.Append(StringDecoder.Decode("ᓦ"));
            return sb.ToString();
        }

        private void InitJavaScriptCallbackArrays()
        {
            StringBuilder sb = new StringBuilder();
            // Opens the script with the text list's ClientID, so client code can refill that list
            // when the chart type changes.
            sb.Append(string.Concat(StringDecoder.Decode("ᓠᓒᓗᓍᓘᓠᒗᓈᓍᓜᓈᓕᓊᓋᓎᓕᒼᓝᓢᓕᓎᓜᒉᒦᒉᓤᒉᓎᓕᓎᓖᓎᓗᓝᒣᒐ"), TextFormatList.ClientID, StringDecoder.Decode("ᒐᒕ")));
            sb.Append(StringDecoder.Decode("ᒉᓍᓊᓝᓊᒣᒉᓗᓎᓠᒉᒪᓛᓛᓊᓢᒑ"));

            // These four groups, and the enum for each, must match the branches in
            // GetCrackedAttribInfo and OnPreRender; Pyramid reuses the funnel enum there too.
            sb.Append(InitLabelValueTypeSupportArray(new SeriesChartType[]{SeriesChartType.Bar, SeriesChartType.StackedBar, SeriesChartType.StackedBar100, SeriesChartType.Gantt}, typeof(Dundas.Charting.WebControl.ChartTypes.BarValueLabelDrawingStyle)));
            sb.Append(StringDecoder.Decode("ᒕ"));
            sb.Append(InitLabelValueTypeSupportArray(new SeriesChartType[]{SeriesChartType.Pie, SeriesChartType.Doughnut}, typeof(Dundas.Charting.WebControl.ChartTypes.PieLabelStyle)));
            sb.Append(StringDecoder.Decode("ᒕ"));
            sb.Append(InitLabelValueTypeSupportArray(new SeriesChartType[]{SeriesChartType.Funnel}, typeof(Dundas.Charting.WebControl.ChartTypes.FunnelLabelStyle)));
            sb.Append(StringDecoder.Decode("ᒕ"));
            sb.Append(InitLabelValueTypeSupportArray(new SeriesChartType[]{SeriesChartType.Pyramid}, typeof(Dundas.Charting.WebControl.ChartTypes.FunnelLabelStyle)));
            sb.Append(StringDecoder.Decode("ᒒᓦᒤ"));

            // Hands the finished script to the callback manager under a fixed key, so it is sent
            // with the callback response.
            this.Control.CallbackManager.AddCallbackOutput(StringDecoder.Decode("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝ"), sb.ToString());
        }
        #endregion Callback

        #region Refresh callback

        /// <summary>
        /// Set up labels alignment attribute for the given series.
        /// </summary>
        /// <param name="series">The series whose chart type decides the attribute.</param>
        /// <param name="systemLabelAttributeName">Returns name of attribite of selected chart type.</param>
        /// <param name="valueLabelEnumType">Returns alignment enum representing attribute values.</param>
        private void GetCrackedAttribInfo(Series series, out string systemLabelAttributeName, out Type valueLabelEnumType)
        {

            // Labels are aligned depending on the chart type
            systemLabelAttributeName = StringDecoder.Decode("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
            // Every type not in the branches below keeps the default attribute and
            // LabelAlignmentAttribute; stacked and range columns get no enum at all.
            valueLabelEnumType = typeof(Dundas.Charting.WebControl.Utilities.LabelAlignmentAttribute);
            if (series.Type == SeriesChartType.Bar || series.Type == SeriesChartType.StackedBar || series.Type == SeriesChartType.StackedBar100 || series.Type == SeriesChartType.Gantt)
            {
                systemLabelAttributeName = StringDecoder.Decode("ᒫᓊᓛᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
                valueLabelEnumType = typeof(Dundas.Charting.WebControl.ChartTypes.BarValueLabelDrawingStyle);
            }
            else if (series.Type == SeriesChartType.Pie || series.Type == SeriesChartType.Doughnut)
            {
                systemLabelAttributeName = StringDecoder.Decode("ᒹᓒᓎᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
                valueLabelEnumType = typeof(Dundas.Charting.WebControl.ChartTypes.PieLabelStyle);
            }
            else if (series.Type == SeriesChartType.Funnel)
            {
                systemLabelAttributeName = StringDecoder.Decode("ᒯᓞᓗᓗᓎᓕᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
                valueLabelEnumType = typeof(Dundas.Charting.WebControl.ChartTypes.FunnelLabelStyle);
            }
            else if (series.Type == SeriesChartType.Pyramid)
            {
                systemLabelAttributeName = StringDecoder.Decode("ᒹᓢᓛᓊᓖᓒᓍᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
                valueLabelEnumType = typeof(Dundas.Charting.WebControl.ChartTypes.FunnelLabelStyle);
            }
            else if (series.Type == SeriesChartType.StackedColumn || series.Type == SeriesChartType.StackedColumn100 || series.Type == SeriesChartType.RangeColumn)
            {
                systemLabelAttributeName = StringDecoder.Decode("");
                valueLabelEnumType = null;
            }
        }
        #endregion Refresh callback

        #region OnPreRender event overriden

        /// <summary>
        /// Fills out control properties with proper values.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // The base pre-render runs first, before the controls are filled from the series.
            base.OnPreRender(e);

            Series series = this.GetFirstSelectedSeries();
            // The editors are linked to the chart even when no series is found.
            FontAngleEditor.Chart = this.Control.Chart;
            FontColorEditor.LinkedChart = this.Control.Chart;
            FontEditor.Chart = this.Control.Chart;

            LabelFormatDigitsEditor.Chart = this.Control.Chart;

            if (series != null)
            {
                // Smart-label support follows the chart-wide series type, while the attribute
                // choice below follows this series' own Type.
                SeriesChartType type = this.Control.Chart.GetChartSeriesType();

                bool enableSmartLabels = true;
                if(type == SeriesChartType.Pie ||
                    type == SeriesChartType.Doughnut ||
                    type == SeriesChartType.FastLine ||
                    type == SeriesChartType.FastPoint ||
                    type == SeriesChartType.Funnel ||
                    type == SeriesChartType.Gantt ||
                    type == SeriesChartType.Kagi ||
                    type == SeriesChartType.PointAndFigure ||
                    type == SeriesChartType.Pyramid ||
                    type == SeriesChartType.ThreeLineBreak)
                {
                    enableSmartLabels = false;
                }

                //ShowLabelAsValue
                ShowValueCheckBox.Checked = series.ShowLabelAsValue;
                //SmartLabelMethod
                string smartLabelScript = enableSmartLabels ? string.Empty : string.Concat(StringDecoder.Decode("ᒕ"), SmartLabelsCheckBox.ClientID);
                // The client click script embeds the panel's, this box's and the editors'
                // ClientIDs; the smart label box's ID is added only when the chart type cannot use
                // smart labels.
                ShowValueCheckBox.Attributes[StringDecoder.Decode("ᓘᓗᓌᓕᓒᓌᓔ")] = string.Concat(new string[]
                    {
                        StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓍᓒᓜᓊᓋᓕᓎᒮᓕᓖᒑᒐ"),
                        SettingsPanel.ClientID,
                        StringDecoder.Decode("ᒐᒕᒉᒊᓝᓑᓒᓜᒗᓌᓑᓎᓌᓔᓎᓍᒕᒉᒐ"),
                        ShowValueCheckBox.ClientID,
                        smartLabelScript,
                        StringDecoder.Decode("ᒐᒒᒤᒉᓒᓏᒉᒑᓝᓑᓒᓜᒗᓌᓑᓎᓌᓔᓎᓍᒒᒉᓤᒉᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓍᓒᓜᓊᓋᓕᓎᒬᓘᓗᓝᓛᒫᓢᒲᓍᒑᒐ"),
                        FontAngleEditor.ClientID,
                        StringDecoder.Decode("ᒿᓊᓕᓞᓎᒐᒕ"),
                        SmartLabelsCheckBox.ClientID,
                        StringDecoder.Decode("ᒗᓌᓑᓎᓌᓔᓎᓍᒒᓦᒤ")
                    });
                // A series that has smart labels on still shows them as unchecked when the chart
                // type does not support them.
                SmartLabelsCheckBox.Checked = series.SmartLabels.Enabled ? enableSmartLabels : false;
                SmartLabelsCheckBox.Attributes[StringDecoder.Decode("ᓘᓗᓌᓕᓒᓌᓔ")] = string.Concat(
                    StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓍᓒᓜᓊᓋᓕᓎᒬᓘᓗᓝᓛᒫᓢᒲᓍᒑᒐ"),
                    FontAngleEditor.ClientID,
                    StringDecoder.Decode("ᒿᓊᓕᓞᓎᒐᒕᒉᓝᓑᓒᓜᒗᓌᓑᓎᓌᓔᓎᓍᒒ"));
                SmartLabelsCheckBox.Enabled = ShowValueCheckBox.Checked ? enableSmartLabels : false;

                //FontAngle
                FontAngleEditor.Value = series.FontAngle;
                // The angle can be edited only when values are shown and smart labels are off,
                // which matches the client script attached above.
                FontAngleEditor.Enabled = (ShowValueCheckBox.Checked && !SmartLabelsCheckBox.Checked);

                //LabelStyle
                FontColorEditor.SelectedColor = series.FontColor;
                FontColorEditor.Enabled = ShowValueCheckBox.Checked;
                FontEditor.DialogFont = series.Font;
                FontEditor.Enabled = ShowValueCheckBox.Checked;

                // The same chart type to attribute mapping as GetCrackedAttribInfo, repeated here,
                // so any change must be made in both places.
                string systemLabelAttributeName = StringDecoder.Decode("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
                Type valueLabelEnumType = typeof(Dundas.Charting.WebControl.Utilities.LabelAlignmentAttribute);
                if (series.Type == SeriesChartType.Bar || series.Type == SeriesChartType.StackedBar || series.Type == SeriesChartType.StackedBar100 || series.Type == SeriesChartType.Gantt)
                {
                    systemLabelAttributeName = StringDecoder.Decode("ᒫᓊᓛᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
                    valueLabelEnumType = typeof(Dundas.Charting.WebControl.ChartTypes.BarValueLabelDrawingStyle);
                }
                else if (series.Type == SeriesChartType.Pie || series.Type == SeriesChartType.Doughnut)
                {
                    systemLabelAttributeName = StringDecoder.Decode("ᒹᓒᓎᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
                    valueLabelEnumType = typeof(Dundas.Charting.WebControl.ChartTypes.PieLabelStyle);
                }
                else if (series.Type == SeriesChartType.Funnel)
                {
                    systemLabelAttributeName = StringDecoder.Decode("ᒯᓞᓗᓗᓎᓕᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
                    valueLabelEnumType = typeof(Dundas.Charting.WebControl.ChartTypes.FunnelLabelStyle);
                }
                else if (series.Type == SeriesChartType.Pyramid)
                {
                    systemLabelAttributeName = StringDecoder.Decode("ᒹᓢᓛᓊᓖᓒᓍᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
                    valueLabelEnumType = typeof(Dundas.Charting.WebControl.ChartTypes.FunnelLabelStyle);
                }
                else if (series.Type == SeriesChartType.StackedColumn || series.Type == SeriesChartType.StackedColumn100 || series.Type == SeriesChartType.RangeColumn)
                {
                    systemLabelAttributeName = StringDecoder.Decode("");
                    valueLabelEnumType = null;
                }

                // For the default attribute, the current value is matched case-sensitively against
                // a fixed series of strings, and a missing or unmatched value checks the General
                // radio button.
                if(systemLabelAttributeName == StringDecoder.Decode("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ"))
                {
                    // position for alignment attribute is system type
                    string labelPosition = series[StringDecoder.Decode("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ")];
                    if(string.Compare(labelPosition, StringDecoder.Decode("ᒽᓘᓙ")) == 0)
                    {
                        FormatRadioCurrency.Checked = true;
                    }
                    else if (string.Compare(labelPosition, StringDecoder.Decode("ᒽᓘᓙᒵᓎᓏᓝ")) == 0)
                    {
                        FormatRadioFixed.Checked = true;
                    }
                    else if (string.Compare(labelPosition, StringDecoder.Decode("ᒽᓘᓙᒻᓒᓐᓑᓝ")) == 0)
                    {
                        FormatRadioScientific.Checked = true;
                    }
                    else if (string.Compare(labelPosition, StringDecoder.Decode("ᒫᓘᓝᓝᓘᓖ")) == 0)
                    {
                        FormatRadioShortDate.Checked = true;
                    }
                    else if (string.Compare(labelPosition, StringDecoder.Decode("ᒫᓘᓝᓝᓘᓖᒵᓎᓏᓝ")) == 0)
                    {
                        FormatRadioLongDate.Checked = true;
                    }
                    else if (string.Compare(labelPosition, StringDecoder.Decode("ᒫᓘᓝᓝᓘᓖᒻᓒᓐᓑᓝ")) == 0)
                    {
                        FormatRadioOther.Checked = true;
                    }
                    else if (string.Compare(labelPosition, StringDecoder.Decode("ᒻᓒᓐᓑᓝ")) == 0)
                    {
                        FormatRadioExponent.Checked = true;
                    }
                    else if (string.Compare(labelPosition, StringDecoder.Decode("ᒵᓎᓏᓝ")) == 0)
                    {
                        FormatRadioNumber.Checked = true;
                    }
                    else if (string.Compare(labelPosition, StringDecoder.Decode("ᒬᓎᓗᓝᓎᓛ")) == 0)
                    {
                        FormatRadioPercent.Checked = true;
                    }
                    else
                    {
                        FormatRadioGeneral.Checked = true;
                    }

                    // disable labels if check box is not checked
                    if (!ShowValueCheckBox.Checked)
                    {
                        // Every radio button found in the numeric row is disabled while values are
                        // hidden; otherwise they stay enabled.
                        foreach (HtmlInputRadioButton radioButton in GetControlList(NumericFormatRow.Controls, typeof(HtmlInputRadioButton)))
                        {
                            radioButton.Disabled = true;
                        }
                    }
                }
                else if (systemLabelAttributeName.Length > 0)
                {
                    // For the enum-based attributes, the list is rebuilt with the member names in
                    // declaration order.
                    TextFormatList.Items.Clear();
                    foreach (string name in Enum.GetNames(valueLabelEnumType))
                    {
                        TextFormatList.Items.Add(name);
                    }

                    if (series.IsAttributeSet(systemLabelAttributeName))
                    {
                        string setValue = series[systemLabelAttributeName];
                        for (int i = 0; i < TextFormatList.Items.Count; i++)
                        {
                            // The match ignores case, so a stored value in different casing still
                            // selects its item; when no item matches, the selection is not
                            // changed.
                            if (string.Compare(setValue, TextFormatList.Items[i].Text, true) == 0)
                            {
                                TextFormatList.SelectedIndex = i;
                                break;
                            }
                        }
                    }

                    TextFormatList.Enabled = ShowValueCheckBox.Checked;
                }
                else
                {
                    // list of controls with anle radioButtons (position)
                    foreach (HtmlInputRadioButton radioButton in GetControlList(NumericFormatRow.Controls, typeof(HtmlInputRadioButton)))
                    {
                        radioButton.Disabled = true;
                    }
                }

                // The client arrays are written on each pre-render where a series was found.
                InitJavaScriptCallbackArrays();

                // The numeric row shows only for the default attribute, and the text row only for
                // another non-empty name, so when the name is empty both rows are hidden.
                NumericFormatRow.Visible = systemLabelAttributeName == StringDecoder.Decode("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ");
                TextFormatRow.Visible = systemLabelAttributeName != StringDecoder.Decode("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ") && systemLabelAttributeName != string.Empty;

                //format
                LabelFormatList.Items.Clear();
                LabelFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(StringDecoder.Decode("ᒷᓘᓝᒼᓎᓝ"), StringDecoder.Decode("")));
                LabelFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(StringDecoder.Decode("ᒬᓞᓛᓛᓎᓗᓌᓢ"), StringDecoder.Decode("ᒬ")));
                LabelFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(StringDecoder.Decode("ᒼᓌᓒᓎᓗᓝᓒᓏᓒᓌ"), StringDecoder.Decode("ᒮ")));
                LabelFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(StringDecoder.Decode("ᒯᓒᓡᓎᓍᒖᓙᓘᓒᓗᓝ"), StringDecoder.Decode("ᒯ")));
                LabelFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(StringDecoder.Decode("ᒰᓎᓗᓎᓛᓊᓕ"), StringDecoder.Decode("ᒰ")));
                LabelFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(StringDecoder.Decode("ᒷᓞᓖᓋᓎᓛ"), StringDecoder.Decode("ᒷ")));
                LabelFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(StringDecoder.Decode("ᒹᓎᓛᓌᓎᓗᓝ"), StringDecoder.Decode("ᒹ")));

                // Only formats of one to three characters are recognised, as a letter plus up to
                // two digits. For example, "n2" becomes "N2", which selects index 5 and gives 2
                // digits. A longer custom format selects index 0 and resets the digits to 0.
                string labelFormat = series.LabelFormat.ToUpper();
                if (labelFormat.Length > 0 && labelFormat.Length <= 3)
                {
                    if (labelFormat[0] == 'C')
                    {
                        LabelFormatList.SelectedIndex = 1;
                    }
                    else if (labelFormat[0] == 'E')
                    {
                        LabelFormatList.SelectedIndex = 2;
                    }
                    else if (labelFormat[0] == 'F')
                    {
                        LabelFormatList.SelectedIndex = 3;
                    }
                    else if (labelFormat[0] == 'G')
                    {
                        LabelFormatList.SelectedIndex = 4;
                    }
                    else if (labelFormat[0] == 'N')
                    {
                        LabelFormatList.SelectedIndex = 5;
                    }
                    else if (labelFormat[0] == 'P')
                    {
                        LabelFormatList.SelectedIndex = 6;
                    }
                    else
                    {
                        LabelFormatList.SelectedIndex = 0;
                    }

                    // Tag keeps the raw digit text, even when it is empty.
                    LabelFormatDigitsEditor.Tag = labelFormat.Substring(1);
                    if (LabelFormatList.SelectedIndex != 0)
                    {
                        try
                        {
                            // When there are no digits (for example "C" alone), the parse throws
                            // and the editor keeps its previous value.
                            LabelFormatDigitsEditor.Value = double.Parse(labelFormat.Substring(1));
                        }
                        catch{}
                    }
                }
                else
                {
                    LabelFormatList.SelectedIndex = 0;
                    LabelFormatDigitsEditor.Value = 0d;
                }

                LabelFormatList.Enabled = ShowValueCheckBox.Checked;
                LabelFormatDigitsEditor.Enabled = ShowValueCheckBox.Checked;
            }
        }
        #endregion OnPreRender event overriden

        #region Init, apply changes

        /// <summary>
        /// Applies page changes to the selected objects.
        /// </summary>
        internal override void ApplyChanges()
        {
            // The base changes are applied first, and then each selected item is handled in turn.
            base.ApplyChanges();
            foreach (object selectedObj in this.Control)
            {
                // An area applies the settings to each enabled series bound to it, and continue
                // skips the type checks below.
                if (selectedObj is ChartArea)
                {
                    foreach (Series series in this.Control.Chart.Series)
                    {
                        if (series.Enabled && series.ChartArea == ((ChartArea)selectedObj).Name)
                        {
                            this.ApplySeriesLabelSettings(series);
                        }
                    }
                    continue;
                }
                // A series that is selected together with its area is updated twice, with the same
                // field values each time.
                if (selectedObj is Series)
                {
                    this.ApplySeriesLabelSettings((Series)selectedObj);
                }
                else if (selectedObj is Chart || selectedObj == null)
                {
                    // A Chart or null selection updates every series, including disabled ones, and
                    // the loop stops there.
                    foreach (Series series in this.Control.Chart.Series)
                    {
                        this.ApplySeriesLabelSettings(series);
                    }
                    // Stop execution because chart properties will affect all series
                    break;
                }
            }
        }

        /// <summary>
        /// Fires when control is initialized.
        /// </summary>
        internal override void InitPage(Dundas.Olap.WebUIControls.Ajax.PropertyPagesClassControl control)
        {
            base.InitPage(control);

            // The page name and icon are set after base initialisation, because the icon URL is
            // built from Control.Chart.
            this.PageName = StringDecoder.Decode("ᒵᓊᓋᓎᓕᓜ");

            this.PageImageUrl = ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᓕᓊᓋᓎᓕᓜᓈᓙᓙᒗᓐᓒᓏ"), this.Control.Chart);
        }
        #endregion Init, apply changes

        #region String <-> Double conversion

        //try to split a string into format and decimal places
        private void SplitLabelFormat(string labelFormat, out string format, out string digits)
        {
            format = string.Empty;
            digits = string.Empty;

            // For example, "n02" becomes format "N" with digits "2", because the digits pass
            // through double.Parse and ToString. If the first letter is not in the allowed set,
            // format stays empty; a value longer than three characters leaves both outputs empty.
            string upper = labelFormat.ToUpper();
            if (upper.Length>0 && upper.Length <= 3)
            {
                // Get format
                if (StringDecoder.Decode("ᒬᒕᒮᒕᒯᒕᒰᒕᒷᒕᒹ").IndexOf(upper[0]) != -1)
                {
                    format = upper[0].ToString();
                }
                // Get decimal places
                try
                {
                    // When nothing follows the letter, the parse throws, the exception is caught,
                    // and digits stays empty.
                    digits = double.Parse(upper.Substring(1)).ToString();
                }
                catch{}
            }
        }
        #endregion
    }
}
