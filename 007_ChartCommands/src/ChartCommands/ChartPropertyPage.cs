/*
 * Drives the chart property page. OnPreRender fills the appearance list, chart-type list, title
 * text, placement radios, color and font editors from the current chart, and stores the chart's
 * three appearance values in a signed hidden field. ApplyChanges reads the posted form values back
 * and writes them onto the chart. The Triplet in that hidden field is the state shared by both
 * passes, so its order (First = ChartAppearance, Second = CustomAppearance, Third =
 * CustomAppearanceContent) must match on both sides. ApplyChanges also saves a snapshot of
 * selected chart content into SnapshotStream before the chart-type command and the title edits are
 * applied.
 */
using System;

namespace ChartCommands {

internal class ChartPropertyPage : ChartPropertyControls {

    /// <summary>
    /// ApplyChanges sets this to true when the posted reset value is seen and the custom appearance
    /// is cleared. IsAppearanceReset reports it, and nothing in this class sets it back to false.
    /// </summary>
    private bool appearanceReset;

    protected void HandleControlChanged(object sender, System.EventArgs e) {
    }

    internal global::Dundas.Olap.WebUIControls.SeriesChartType ApplicationInstance() {
        return Dundas.Olap.WebUIControls.SeriesChartType.Line;
    }

    internal bool AllowsCustomAppearance() {
        return false;
    }

    /// <summary>
    /// Returns true at the first selected object that is a Title; OnPreRender uses this to hide the
    /// containers of the color and font editors.
    /// </summary>
    private bool IsTitleSelected() {
        foreach (object item in this.GetSelectedObjects()) {
            if ((item is global::Dundas.Olap.WebUIControls.Title)) {
                return true;
            }
        }
        return false;
    }

    internal override void InitPage(global::Dundas.Olap.WebUIControls.Ajax.PropertyPagesClassControl control) {
        // The base initialization runs before the page title and icon are set; the icon URL is
        // resolved against the chart of the pages control.
        base.InitPage(control);

        this.PageTitle = global::ChartCommands.StringDecoder.Decode("ᒬᓑᓊᓛᓝ");
        this.PageImageUrl = global::Dundas.Olap.WebUIControls.ChartHttpHandler.GetChartImageUrl(global::ChartCommands.StringDecoder.Decode("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᓌᓑᓊᓛᓝᓈᓙᓙᒗᓐᓒᓏ"), this.GetPagesControl().Chart);
    }

    internal bool IsAppearanceReset() {
        return this.appearanceReset;
    }

    internal override void ApplyChanges() {
        base.ApplyChanges();

        // Reads back the hidden field written in OnPreRender, restoring the appearance values the
        // page was rendered with.
        string appearanceState = this.GetFormValue(global::ChartCommands.StringDecoder.Decode("ᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ"));
        global::System.Web.UI.Triplet state = DeserializeAppearanceState(appearanceState);

        // When the posted flag equals the marker value, both custom appearance properties are
        // cleared and appearanceReset is raised. Otherwise the custom values in the Second and
        // Third slots of the state are written back unchanged.
        if ((this.GetFormValue(StringDecoder.Decode("ᒹᓊᓕᓎᓝᓝᓎᒽᓊᓐ")) == global::ChartCommands.StringDecoder.Decode("ᓂ"))) {
            this.appearanceReset = true;
            this.GetChart().CustomAppearance = string.Empty;
            this.GetChart().CustomAppearanceContent = string.Empty;
        }
        else {
            this.GetChart().CustomAppearance = ((string)(state.Second));
            this.GetChart().CustomAppearanceContent = ((string)(state.Third));
        }

        string palette = this.GetFormValue(global::ChartCommands.StringDecoder.Decode("ᒹᓊᓕᓎᓝᓝᓎᒿᓊᓕᓞᓎ"));
        // A posted palette that is non-empty and differs from the chart's current palette is
        // applied; it must name a ChartAppearanceStyle member, or Enum.Parse throws. Otherwise
        // ChartAppearance is restored from the First slot and reapplied only if it is non-empty.
        // For example, posting the current palette again takes the restore path.
        if (((!(string.IsNullOrEmpty(palette))
                    && (palette != this.GetChart().Palette.ToString()))
                    == true)) {
            global::ChartCommands.ChartAppearance2.ApplyStyle(this.GetChart(), ((global::Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle)(global::System.Enum.Parse(typeof(global::Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle), palette))));
        }
        else {
            this.GetChart().ChartAppearance = ((string)(state.First));
            if (!(string.IsNullOrEmpty(this.GetChart().ChartAppearance))) {
                global::ChartCommands.ChartAppearance2.ApplyStyle(this.GetChart(), ((global::Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle)(global::System.Enum.Parse(typeof(global::Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle), this.GetChart().ChartAppearance))));
            }
        }

        // Limits serialization to the listed content and clears the exclusion list, then saves
        // into SnapshotStream. The snapshot therefore reflects the appearance edits above but not
        // the chart-type command or the title changes below.
        this.GetChart().Serializer.SerializableContent = global::ChartCommands.StringDecoder.Decode("ᒸᓕᓊᓙᒬᓑᓊᓛᓝᒗᒫᓊᓌᓔᒬᓘᓕᓘᓛᒕᒉᒸᓕᓊᓙᒬᓑᓊᓛᓝᒗᒫᓘᓛᓍᓎᓛᒓᒕᒉᒸᓕᓊᓙᒬᓑᓊᓛᓝᒗᒫᓊᓌᓔᒓᒕᒉᒸᓕᓊᓙᒬᓑᓊᓛᓝᒗᒫᓊᓌᓔᒱᓊᓝᓌᓑᒕᒉᒽᓒᓝᓕᓎᒗᒬᓘᓕᓘᓛᒕᒉᒽᓒᓝᓕᓎᒗᒯᓘᓗᓝ");
        this.GetChart().Serializer.NonSerializableContent = string.Empty;
        this.GetChart().Serializer.Save(this.SnapshotStream);

        // The posted chart type is a command name. It is executed only when the chart has at least
        // one series and the name resolves; an unknown name changes nothing.
        string chartTypeValue = this.GetFormValue(global::ChartCommands.StringDecoder.Decode("ᒬᓑᓊᓛᓝᒽᓢᓙᓎᒿᓊᓕᓞᓎ"));
        if (((!(string.IsNullOrEmpty(chartTypeValue))
                    && (this.GetChart().Series.Count > 0))
                    == true)) {
            global::Dundas.Olap.WebUIControls.Command command = this.GetChart().UI.Commands.FindCommand(chartTypeValue);
            if ((command != null)) {
                command.Execute(this.GetChart());
            }
        }

        // For an OLAP chart with a current report, the title text feeds the report's title format,
        // and UpdateDataTitle rebuilds the title from it; OnPreRender reads the same property
        // back.
        if ((this.GetChart() is global::Dundas.Olap.WebUIControls.OlapChart)) {
            global::Dundas.Olap.WebUIControls.OlapChart olapChart = ((global::Dundas.Olap.WebUIControls.OlapChart)(this.GetChart() as global::Dundas.Olap.WebUIControls.OlapChart));
            if (((olapChart.OlapManager != null)
                        && (olapChart.OlapManager.CurrentOlapReport != null))) {
                olapChart.OlapManager.CurrentOlapReport.DataTitleFormat = this.GetFormValue(global::ChartCommands.StringDecoder.Decode("ᒬᓑᓊᓛᓝᒽᓒᓝᓕᓎ"));
                olapChart.UpdateDataTitle();
            }
        }
        // Only the first title is edited; with no titles, the posted placement, font and color are
        // ignored.
        if ((this.GetChart().Titles.Count > 0)) {
            global::Dundas.Olap.WebUIControls.Title title = this.GetChart().Titles[0];
            string placement = this.GetFormValue(global::ChartCommands.StringDecoder.Decode("ᓈᓙᓕᓊᓌᓎᓖᓎᓗᓝᓈ"));
            if (!(string.IsNullOrEmpty(placement))) {
                // The first three characters are dropped and the rest is split on '_'. For
                // example, a remainder of "Top_Center" gives parts {"Top", "Center"}. A value
                // shorter than three characters makes Substring throw.
                string[] parts = placement.Substring(3).Split(new char[] {
                            '_'});
                // Auto positioning is switched on so that docking and alignment decide placement;
                // OnPreRender checks a placement radio only when Position.Auto is true.
                title.Position.Auto = true;
                global::Dundas.Olap.WebUIControls.Docking docking;
                System.Drawing.ContentAlignment alignment;
                global::ChartCommands.ChartWebHelpers.ParseDockingAndAlignment(parts, out docking, out alignment);
                title.Docking = docking;
                title.Alignment = alignment;
            }
            // Font and color change only when their posted values are not empty strings.
            if ((this.GetFormValue(StringDecoder.Decode("ᒯᓘᓗᓝᒽᓢᓙᓎᒿᓊᓕᓞᓎ")) != string.Empty)) {
                title.Font = Dundas.Olap.WebUIControls.Ajax.DundasFontEditor.String2Font(this.GetFormValue(StringDecoder.Decode("ᒯᓘᓗᓝᒽᓢᓙᓎᒿᓊᓕᓞᓎ")));
            }
            if ((this.GetFormValue(global::ChartCommands.StringDecoder.Decode("ᒯᓘᓗᓝᒬᓘᓕᓘᓛᒿᓊᓕᓞᓎ")) != string.Empty)) {
                title.Color = global::ChartCommands.ColorEditor.ParseColor(this.GetFormValue(global::ChartCommands.StringDecoder.Decode("ᒯᓘᓗᓝᒬᓘᓕᓘᓛᒿᓊᓕᓞᓎ")));
            }
            // An empty color falls back to black. OnPreRender leaves the picker unset for black or
            // empty, so black acts as the default in both directions.
            if ((title.Color == System.Drawing.Color.Empty)) {
                title.Color = System.Drawing.Color.Black;
            }
        }
    }

    protected override void OnPreRender(System.EventArgs e) {
        base.OnPreRender(e);

        this.ChartAppearanceList.SelectedImageUrl = global::Dundas.Olap.WebUIControls.ChartHttpHandler.GetChartImageUrl(global::ChartCommands.StringDecoder.Decode("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᓝᓋᓍᓘᓠᓗᒗᓐᓒᓏ"), this.GetChart());
        this.ChartAppearanceList.Width = new System.Web.UI.WebControls.Unit(130, System.Web.UI.WebControls.UnitType.Pixel);
        this.ChartAppearanceList.ImageUrl = global::Dundas.Olap.WebUIControls.ChartHttpHandler.GetChartImageUrl(global::ChartCommands.StringDecoder.Decode("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᓎᓖᓙᓝᓢᒚᒟᓡᒚᒟᓋᒗᓐᓒᓏ"), this.GetChart());
        this.ChartAppearanceList.Text = ((global::Dundas.Olap.WebUIControls.OlapChart)(this.GetChart())).OlapManager.LocalizationManager.GetTranslatedValue(this.ChartAppearanceList, global::ChartCommands.StringDecoder.Decode("ᒬᓞᓛᓛᓎᓗᓝ"));

        // The list starts with one entry whose value is empty, shown with the current chart's
        // image and a localized label; a matching palette item below replaces the displayed image,
        // text and value.
        this.ChartAppearanceList.Value = string.Empty;
        this.ChartAppearanceList.Items.Add(new global::Dundas.Olap.WebUIControls.Ajax.DundasImageListBoxItem(this.ChartAppearanceList.Text, this.ChartAppearanceList.Value, this.ChartAppearanceList.ImageUrl));

        global::Dundas.Olap.WebUIControls.Command chartTypeCommand;

        string appearance = string.Empty;
        // appearance is filled only when no custom appearance is set; palette item texts are
        // compared against it below.
        if ((string.IsNullOrEmpty(this.GetChart().CustomAppearance) == true)) {
            appearance = this.GetChart().ChartAppearance;
        }

        // Packs the three appearance values for ApplyChanges; the slot order must match what that
        // method reads.
        global::System.Web.UI.Triplet state = new global::System.Web.UI.Triplet();
        state.First = this.GetChart().ChartAppearance;
        state.Second = this.GetChart().CustomAppearance;
        state.Third = this.GetChart().CustomAppearanceContent;
        this.AppearanceStateField.Value = SerializeAppearanceState(state);

        global::Dundas.Olap.WebUIControls.Command paletteGroup = this.GetChart().UI.Commands.FindCommand(global::Dundas.Olap.WebUIControls.ChartCommandType.SelectPaletteGroup);
        // Each palette sub-command except the default one becomes a list item, valued by its
        // command name with a fixed substring replaced, and its text is localized before use.
        foreach (global::Dundas.Olap.WebUIControls.Command paletteCommand in paletteGroup.SubCommands) {
            if ((paletteCommand.CommandType != global::Dundas.Olap.WebUIControls.ChartCommandType.SelectPaletteDefault)) {
                global::Dundas.Olap.WebUIControls.Ajax.DundasImageListBoxItem item = new global::Dundas.Olap.WebUIControls.Ajax.DundasImageListBoxItem(paletteCommand.Text, paletteCommand.Name.Replace(global::ChartCommands.StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒹᓊᓕᓎᓝᓝᓎ"), global::ChartCommands.StringDecoder.Decode("")), global::Dundas.Olap.WebUIControls.ChartHttpHandler.GetCommandImageUrl(paletteCommand));
                item.Text = this.GetChart().UI.GetLocalizationManager().GetTranslatedValue(this.ChartAppearanceList, item.Text);
                item.SetSelected(true);
                this.ChartAppearanceList.Items.Add(item);
                // An item is shown as current when its localized text, after a character
                // replacement, equals the chart's appearance, so the match depends on the
                // translation in effect.
                if (((item.Text.Replace(global::ChartCommands.StringDecoder.Decode("ᒉ"), global::ChartCommands.StringDecoder.Decode("")) == appearance)
                            == true)) {
                    this.ChartAppearanceList.ImageUrl = item.GetImageUrl();
                    this.ChartAppearanceList.Text = item.Text;
                    this.ChartAppearanceList.Value = item.GetValue();
                }

            }
        }

        string chartType = global::ChartCommands.StringDecoder.Decode("ᒬᓘᓕᓞᓖᓗ");
        // The chart type comes from the first selected Series if there is one, else from the first
        // series; with no series the fixed default is kept.
        if ((this.GetChart().Series.Count > 0)) {
            global::Dundas.Olap.WebUIControls.Series series = this.GetChart().Series[0];
            if ((this.GetSelectedObjects() != null)) {
                foreach (object selected in this.GetSelectedObjects()) {
                    if ((selected is global::Dundas.Olap.WebUIControls.Series)) {
                        series = ((global::Dundas.Olap.WebUIControls.Series)(selected));
                        break;
                    }
                }
            }
            chartType = series.ChartType;
        }

        // A type that begins with a fixed prefix loses its first four characters and gets a fixed
        // suffix appended, and the lookup below uses that form.
        if ((chartType.StartsWith(global::ChartCommands.StringDecoder.Decode("ᒚᒙᒙᒎ")) == true)) {
            chartType = (chartType.Substring(4) + global::ChartCommands.StringDecoder.Decode("ᒚᒙᒙ"));
        }

        // Lookup is by command name first. If that fails, all commands are searched by text, and a
        // match there gets its icon drawn from the chart type registry. With no match at all, the
        // list's image and text stay unset and its value is empty.
        chartTypeCommand = this.GetChart().UI.Commands.FindCommand((global::ChartCommands.StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝ") + chartType));
        if ((chartTypeCommand == null)) {
            foreach (global::Dundas.Olap.WebUIControls.Command command in this.GetChart().UI.Commands) {
                if ((command.Text == (global::ChartCommands.StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝ") + chartType))) {
                    chartTypeCommand = command;
                    this.CustomAppearanceList.ImageUrl = this.GetChartTypeImageUrl(chartType, 16, 16);
                    this.CustomAppearanceList.Text = chartType;
                    break;
                }
            }
        }
        else {
            this.CustomAppearanceList.ImageUrl = global::Dundas.Olap.WebUIControls.ChartHttpHandler.GetCommandImageUrl(chartTypeCommand);
            this.CustomAppearanceList.Text = chartTypeCommand.Text;
        }

        this.CustomAppearanceList.Text = this.GetChart().UI.GetLocalizationManager().GetTranslatedValue(this.CustomAppearanceList, this.CustomAppearanceList.Text);
        this.CustomAppearanceList.Value = ((chartTypeCommand != null) ? chartTypeCommand.Name : string.Empty);
        this.CustomAppearanceList.SelectedImageUrl = this.ChartAppearanceList.SelectedImageUrl;
        this.CustomAppearanceList.Width = new System.Web.UI.WebControls.Unit(130, System.Web.UI.WebControls.UnitType.Pixel);

        global::Dundas.Olap.WebUIControls.Command chartGroup = this.GetChart().UI.Commands.FindCommand(global::Dundas.Olap.WebUIControls.ChartCommandType.SelectChartGroup);
        // Only commands enabled for this chart are offered. User-defined commands whose text
        // starts with the same prefix used in the lookup above have it stripped, so the remainder
        // names a registered chart type for the icon; other commands use their command image.
        foreach (global::Dundas.Olap.WebUIControls.Command cmd in chartGroup.SubCommands) {
            if (cmd.IsEnabled(this.GetChart())) {
                string text = cmd.Text;
                string imageUrl = string.Empty;
                if ((text.StartsWith(global::ChartCommands.StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝ"))
                            && (cmd.CommandType == global::Dundas.Olap.WebUIControls.ChartCommandType.UserDefined))) {
                    text = text.Remove(0, global::ChartCommands.StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝ").Length);
                    imageUrl = this.GetChartTypeImageUrl(text, 16, 16);
                }
                else {
                    imageUrl = global::Dundas.Olap.WebUIControls.ChartHttpHandler.GetCommandImageUrl(cmd);
                }
                global::Dundas.Olap.WebUIControls.Ajax.DundasImageListBoxItem chartItem = new global::Dundas.Olap.WebUIControls.Ajax.DundasImageListBoxItem(text, cmd.Name, imageUrl);
                chartItem.Text = this.GetChart().UI.GetLocalizationManager().GetTranslatedValue(this.CustomAppearanceList, chartItem.Text);
                chartItem.SetSelected(true);
                this.CustomAppearanceList.Items.Add(chartItem);
            }
        }
        // Both editors are bound to the chart before the title's values are pushed into them.
        this.ColorPicker.LinkedChart = this.FontEditor.Chart = this.GetChart();

        global::Dundas.Olap.WebUIControls.Title title = null;
        // Mirrors ApplyChanges: an OLAP chart with a current report shows its title format, and
        // any other chart shows the literal title text.
        if (this.GetChart().Titles.Count > 0) {
            title = this.GetChart().Titles[0];
            if ((this.GetChart() is global::Dundas.Olap.WebUIControls.OlapChart)) {
                global::Dundas.Olap.WebUIControls.OlapChart olapChart = ((global::Dundas.Olap.WebUIControls.OlapChart)(this.GetChart() as global::Dundas.Olap.WebUIControls.OlapChart));
                if (((olapChart.OlapManager != null)
                            && (olapChart.OlapManager.CurrentOlapReport != null))) {
                    this.TitleTextBox.Text = olapChart.OlapManager.CurrentOlapReport.DataTitleFormat;
                }
                else {
                    this.TitleTextBox.Text = title.Text;
                }
            }
            else {
                this.TitleTextBox.Text = title.Text;
            }
        }

        if ((title != null)) {
            string radioId;
            // The radio ID is a fixed prefix plus the value ResolveDockingValue builds from
            // docking and alignment. A missing control is skipped, and a manually positioned title
            // checks no radio.
            if (title.Position.Auto) {
                radioId = (global::ChartCommands.StringDecoder.Decode("ᒽᒹᓈ") + global::ChartCommands.ChartWebHelpers.ResolveDockingValue(title.Docking.ToString(), title.Alignment.ToString()));
                global::System.Web.UI.HtmlControls.HtmlInputRadioButton radio = (this.FindControl(radioId) as global::System.Web.UI.HtmlControls.HtmlInputRadioButton);
                if ((radio != null)) {
                    radio.Checked = true;
                }
            }

            if (((title.Color != System.Drawing.Color.Empty) 
                        && (title.Color != System.Drawing.Color.Black))) {
                this.ColorPicker.SelectedColor = title.Color;
            }

            this.FontEditor.DialogFont = title.Font;
        }

        // When a title is among the selected objects, the grandparent containers of the color
        // picker and the font editor are hidden.
        if (this.IsTitleSelected()) {
            this.ColorPicker.Parent.Parent.Visible = false;
            this.FontEditor.Parent.Parent.Visible = false;
        }
    }

    // The state is signed with the application's key alone: Mono's LosFormatter makes a key modifier the
    // application's validation key, so the page's own view state would no longer validate.
    private static string SerializeAppearanceState(global::System.Web.UI.Triplet state) {
        // The true argument turns on MAC protection, and the output is written through an
        // invariant-culture writer; the returned string is what the hidden field carries to
        // ApplyChanges.
        global::System.Web.UI.LosFormatter formatter = new global::System.Web.UI.LosFormatter(true, (string)null);
        using (global::System.IO.StringWriter writer = new global::System.IO.StringWriter(global::System.Globalization.CultureInfo.InvariantCulture)) {
            formatter.Serialize(writer, state);
            return writer.ToString();
        }
    }

    private static global::System.Web.UI.Triplet DeserializeAppearanceState(string value) {
        // Must be built with the same arguments as the serializer for the signature to validate;
        // the result is cast to Triplet, so any other payload throws InvalidCastException.
        global::System.Web.UI.LosFormatter formatter = new global::System.Web.UI.LosFormatter(true, (string)null);
        return ((global::System.Web.UI.Triplet)(formatter.Deserialize(value)));
    }

    private string GetChartTypeImageUrl(string chartType, int width, int height) {
        // Scales the registry's image for the chart type into a width-by-height bitmap (16 by 16
        // from both callers) and writes it as BMP to a memory stream. It then hands that stream to
        // SaveChartImage, keyed by the chart type name, for the returned URL. The bitmap is
        // disposed once its bytes are in the stream, and the stream is disposed on return.
        global::Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry registry = ((global::Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry)(this.GetChart().GetService(typeof(global::Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry))));
        global::Dundas.Charting.WebControl.ChartTypes.IChartType type = registry.GetChartType(chartType);
        global::System.Drawing.Bitmap bitmap = new global::System.Drawing.Bitmap(type.GetImage(registry), width, height);
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);

            bitmap.Dispose();

            return global::Dundas.Olap.WebUIControls.ChartHttpHandler.SaveChartImage(this.GetChart(), stream, Dundas.Olap.WebUIControls.ChartImageType.Bmp, chartType);
        }
    }
}

}
