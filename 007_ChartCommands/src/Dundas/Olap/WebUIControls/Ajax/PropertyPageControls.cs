/*
 * The user-control classes of the chart property dialog, its pages and its color and font
 * dialogs, which a page compiler would generate from their markup: each creates the child
 * controls its code-behind uses, inside one panel, once, before the code-behind uses them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using ChartCommands;

namespace Dundas.Olap.WebUIControls.Ajax.ASP
{
    using System.Web.UI.HtmlControls;
    using Button = System.Web.UI.WebControls.Button;
    using CheckBox = System.Web.UI.WebControls.CheckBox;
    using Label = System.Web.UI.WebControls.Label;
    using Panel = System.Web.UI.WebControls.Panel;
    using Table = System.Web.UI.WebControls.Table;
    using TableRow = System.Web.UI.WebControls.TableRow;
    /// <summary>
    /// Helpers that build the dialog pages' control trees. Each helper returns the control it made,
    /// so a page can store it in a field and keep nesting into it within one expression.
    /// </summary>
    internal static class PageParts
    {
        /// <summary>
        /// Sets the ID first, then adds the control to parent and returns the same instance typed
        /// as T. A call such as Add(row, new Label(), "X") therefore yields a Label with no cast.
        /// </summary>
        internal static T Add<T>(Control parent, T control, string id) where T : Control
        {
            control.ID = id;
            parent.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// A hidden field posted under the name the code-behind reads for an editor that posts its value under
        /// another name (the font editor's hidden field, a colour or number editor's value field); the dialog's
        /// script copies the editor's field into it before the dialog is sent, or with a flag, posts the flag
        /// when the editor's field was changed.
        /// </summary>
        /// <summary>A framed group of fields under a caption.</summary>
        internal static HtmlGenericControl Group(Control parent, string caption, string id)
        {
            // The fieldset gets the given ID. Its legend is added straight to its Controls with no
            // ID, and the caption goes in as InnerText, so it is written HTML-encoded.
            HtmlGenericControl group = Add(parent, new HtmlGenericControl("fieldset"), id);
            group.Controls.Add(new HtmlGenericControl("legend") { InnerText = caption });
            return group;
        }

        /// <summary>A line of the page beginning with a caption.</summary>
        internal static Control Row(Control parent, string caption)
        {
            // Builds the two-panel line first and puts the caption label in its inner panel.
            // Fields the caller adds afterwards follow the caption in the same holder.
            Control row = Row(parent);
            row.Controls.Add(new Label { Text = caption });
            return row;
        }

        /// <summary>A line of the page holding captions and their fields (a field's parent's parent is its line).</summary>
        internal static Control Row(Control parent)
        {
            // The outer panel carries the 3px vertical margin and joins parent; the inner one is
            // returned. A field added to the result therefore has the holder as parent and the
            // margined line as grandparent.
            System.Web.UI.WebControls.Panel row = new System.Web.UI.WebControls.Panel(), holder = new System.Web.UI.WebControls.Panel();
            row.Style["margin"] = "3px 0";
            parent.Controls.Add(row);
            row.Controls.Add(holder);
            return holder;
        }

        /// <summary>The one cell of a new row of the table, which holds fields that the page switches with the table.</summary>
        internal static HtmlTableCell Cell(HtmlTable table)
        {
            // The row is added to the table before its cell is made, and only the cell is
            // returned. Calling this again on the same table adds a second row rather than reusing
            // the first.
            HtmlTableRow row = new HtmlTableRow();
            table.Rows.Add(row);
            HtmlTableCell cell = new HtmlTableCell();
            row.Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// The placement buttons of a title or a legend, around a box standing for the chart: one radio group posted
        /// under the field its page reads, a button for each docking and alignment token. A button posts the page's
        /// prefix, its docking and its token; its ID is the prefix and what the page's lookup composes from the
        /// placement that value gives (place returns that and the alignment's order along the side), so the
        /// current placement shows checked.
        /// </summary>
        internal static HtmlTable Placement(Control parent, string caption, string[] tokens, System.Func<string, string, KeyValuePair<int, string>> place)
        {
            // This prefix comes from StringDecoder.Decode and begins both each button's posted
            // value and its ID.
            string prefix = StringDecoder.Decode("ᒽᒹᓈ");
            // The grid sits inside a fieldset from Group, so the caption frames the whole
            // placement grid. The group gets the ID "PlacementGroup" and the table "DockingTable".
            HtmlTable table = Add(Group(parent, caption, "PlacementGroup"), new HtmlTable(), "DockingTable");
            // Only the edge cells and cell [1,1] of this 5 by 5 array are ever created; the inner
            // entries stay null because [1,1] spans their space.
            HtmlTableCell[,] cells = new HtmlTableCell[5, 5];
            // Row r gets a cell at column c when r or c is 0 or 4, or at [1,1]. Rows 0 and 4 get
            // five cells, row 1 gets columns 0, 1 and 4, and rows 2 and 3 get columns 0 and 4.
            // Once [1,1] spans three, every row fills five columns.
            for (int r = 0; r < 5; r++)
            {
                table.Rows.Add(new HtmlTableRow());
                for (int c = 0; c < 5; c++)
                    if (r % 4 == 0 || c % 4 == 0 || (r == 1 && c == 1))
                        table.Rows[r].Cells.Add(cells[r, c] = new HtmlTableCell());
            }
            // Spanning three rows and three columns makes [1,1] the bordered box that stands for
            // the chart, with the buttons set around its edges.
            cells[1, 1].RowSpan = cells[1, 1].ColSpan = 3;
            cells[1, 1].Style["border"] = "1px solid gray";
            cells[1, 1].Style["width"] = "60px";
            // Every name of the Docking enum is tried. The row and column rules below single out
            // "Top", "Bottom", "Left" and "Right".
            foreach (string docking in System.Enum.GetNames(typeof(Docking)))
            {
                // Each token is paired with what place returns for this docking, and the pairs are
                // sorted by the returned Key. The order along a side therefore follows the
                // alignment's numeric value, not the order of the tokens array.
                var placed = tokens.Select(token => new { token, place = place(docking, token) }).OrderBy(p => p.place.Key).ToArray();
                for (int k = 0; k < placed.Length; k++)
                {
                    // Top and Bottom fix the row at 0 or 4 and run the column over k + 1; Left and
                    // Right fix the column and run the row. For "Top" with three tokens, k = 0, 1,
                    // 2 puts the buttons in cells [0,1], [0,2] and [0,3], above the chart box.
                    int r = docking == "Top" ? 0 : docking == "Bottom" ? 4 : k + 1, c = docking == "Left" ? 0 : docking == "Right" ? 4 : k + 1;
                    // All buttons share one Name, so the browser posts only the checked one. Its
                    // Value, prefix + "Top_" + "Center" for example, carries the docking and the
                    // token. Its ID is the prefix plus the string place returned, which matches
                    // what the page composes from the current placement.
                    Add(cells[r, c], new PlacementRadio { Name = StringDecoder.Decode("ᓈᓙᓕᓊᓌᓎᓖᓎᓗᓝᓈ"), Value = prefix + docking + "_" + placed[k].token }, prefix + placed[k].place.Value);
                }
            }
            return table;
        }

        /// <summary>
        /// Adds a MirrorField whose ID is name and which points at source's client ID plus suffix.
        /// A non-null flag is written as a data-flag attribute; a null flag leaves that attribute
        /// off.
        /// </summary>
        internal static void Mirror(Control parent, string name, Control source, string suffix, string flag = null)
        {
            MirrorField field = Add(parent, new MirrorField { Source = source, Suffix = suffix }, name);
            if (flag != null)
                field.Attributes["data-flag"] = flag;
        }
    }

    /// <summary>
    /// A hidden input whose data-from attribute names the client ID of the input on the page that
    /// it mirrors.
    /// </summary>
    internal class MirrorField : HtmlInputHidden
    {
        /// <summary>
        /// Set by PageParts.Mirror and read only during rendering, so it must be assigned by then.
        /// </summary>
        internal Control Source;
        internal string Suffix;

        /// <summary>
        /// Source.ClientID is read while rendering, once the control tree is built, so it reflects
        /// every naming container around the source. The suffix then picks an inner field, for
        /// example the font editor's ClientID + "Hidden".
        /// </summary>
        protected override void RenderAttributes(HtmlTextWriter writer)
        {
            this.Attributes["data-from"] = this.Source.ClientID + this.Suffix;
            base.RenderAttributes(writer);
        }
    }

    /// <summary>
    /// A placement button, written with its group name qualified by its page as the page reads it back (Mono writes a
    /// radio button's group name unqualified).
    /// </summary>
    internal class PlacementRadio : HtmlInputRadioButton
    {
        /// <summary>
        /// Writes the input tag itself instead of calling the base Render, so that the name
        /// attribute can be composed here.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "radio");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            // The name is UniqueID up to and including its last IdSeparator, followed by Name.
            // With a UniqueID of "Dlg$Page$X" and '$' as separator, the name becomes "Dlg$Page$" +
            // Name. A UniqueID with no separator gives LastIndexOf -1, Substring(0, 0) and Name
            // alone.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID.Substring(0, this.UniqueID.LastIndexOf(this.IdSeparator) + 1) + this.Name);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, this.Value);
            // Checked and disabled are written only when set, since in HTML the presence of either
            // attribute alone turns it on.
            if (this.Checked)
                writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
            if (this.Disabled)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            // Only the attributes added above make up the tag. Entries in the control's own
            // Attributes collection are not written by this method.
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }
    }

    internal class PropertyPagesChart : ChartCommands.ChartPropertyPage
    {
        /// <summary>Set when the chart page shows a round-corner border skin; the appearance page then leaves the chart's frame alone.</summary>
        public bool IsRoundCornerStyle { get; set; }

        /// <summary>
        /// OptionsPanel doubles as the built marker: the tree is made only while it is null, so a
        /// repeated call adds nothing. The tree is made before base.FrameworkInitialize, so the
        /// base runs with the fields already set.
        /// </summary>
        protected override void FrameworkInitialize()
        {
            if (this.OptionsPanel == null)
            {
                // Each setting is a Row line inside OptionsPanel holding a label and then its
                // field. Labels carry plain IDs; most input fields get their IDs from
                // StringDecoder.Decode.
                this.OptionsPanel = PageParts.Add(this, new System.Web.UI.WebControls.Panel(), "OptionsPanel");
                Control row = PageParts.Row(this.OptionsPanel);
                this.AppearanceLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Palette: " }, "AppearanceLabel");
                this.ChartAppearanceList = PageParts.Add(row, new ChartCommands.DundasImageListBox(), StringDecoder.Decode("ᒹᓊᓕᓎᓝᓝᓎ"));
                row = PageParts.Row(this.OptionsPanel);
                this.ChartTypeLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Chart type: " }, "ChartTypeLabel");
                this.CustomAppearanceList = PageParts.Add(row, new ChartCommands.DundasImageListBox(), StringDecoder.Decode("ᒬᓑᓊᓛᓝᒽᓢᓙᓎ"));
                row = PageParts.Row(this.OptionsPanel);
                this.TitleLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Title: " }, "TitleLabel");
                this.TitleTextBox = PageParts.Add(row, new System.Web.UI.WebControls.TextBox(), StringDecoder.Decode("ᒬᓑᓊᓛᓝᒽᓒᓝᓕᓎ"));
                row = PageParts.Row(this.OptionsPanel);
                this.FontLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Title font: " }, "FontLabel");
                // The font editor keeps a plain ID. The Mirror field added next, under a decoded
                // name, points at the editor's client ID + "Hidden".
                this.FontEditor = PageParts.Add(row, new Dundas.Olap.WebUIControls.Ajax.DundasFontEditor { Width = Unit.Pixel(160) }, "FontEditor");
                PageParts.Mirror(row, StringDecoder.Decode("ᒯᓘᓗᓝᒽᓢᓙᓎᒿᓊᓕᓞᓎ"), this.FontEditor, "Hidden");
                row = PageParts.Row(this.OptionsPanel);
                this.ColorLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Title colour: " }, "ColorLabel");
                this.ColorPicker = PageParts.Add(row, new ChartCommands.ColorEditor(), StringDecoder.Decode("ᒯᓘᓗᓝᒬᓘᓕᓘᓛ"));
                // The title buttons use the tokens "Top", "Center" and "Right", so each side gets
                // three buttons in the positions beside the chart box.
                PageParts.Placement(this.OptionsPanel, "Title placement", new[] { "Top", "Center", "Right" }, (docking, token) =>
                {
                    Docking dock;
                    System.Drawing.ContentAlignment alignment;
                    // The docking name and token are parsed together into a Docking and a
                    // ContentAlignment. The alignment's numeric value becomes the sort key, and
                    // ResolveDockingValue of the two names becomes the button's ID suffix.
                    ChartWebHelpers.ParseDockingAndAlignment(new[] { docking, token }, out dock, out alignment);
                    return new KeyValuePair<int, string>((int)alignment, ChartWebHelpers.ResolveDockingValue(dock.ToString(), alignment.ToString()));
                });
                // Added last, directly in OptionsPanel rather than inside a line, so it renders
                // after the placement group.
                this.AppearanceStateField = PageParts.Add(this.OptionsPanel, new System.Web.UI.WebControls.HiddenField(), StringDecoder.Decode("ᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ"));
            }
            // Runs on every call, whether the tree was just built or was already present.
            base.FrameworkInitialize();
        }
    }

    internal class PropertyPagesLegend : ChartCommands.LegendPropertyPage
    {
        protected override void FrameworkInitialize()
        {
            if (this.LegendPanel == null)
            {
                // LegendPanel is this page's built marker, tested above and set here first;
                // everything else is nested inside it.
                this.LegendPanel = PageParts.Add(this, new Panel(), "LegendPanel");
                // LegendLabel and LegendRow are created with no text or cells and placed straight
                // in the panel; only their fields are set here.
                this.LegendLabel = PageParts.Add(this.LegendPanel, new Label(), "LegendLabel");
                this.LegendRow = PageParts.Add(this.LegendPanel, new HtmlTableRow(), "LegendRow");
                Control row = PageParts.Row(this.LegendPanel);
                this.LegendEnabledLabel = PageParts.Add(row, new Label { Text = "Show the legend " }, "LegendEnabledLabel");
                // This page's check boxes are HtmlInputCheckBox controls, each in its own Row line
                // after its caption, with IDs from StringDecoder.Decode.
                this.LegendEnabledCheckBox = PageParts.Add(row, new HtmlInputCheckBox(), StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍᒮᓗᓊᓕᓋᓎᓕᓍ"));
                row = PageParts.Row(this.LegendPanel);
                this.DockInsideLabel = PageParts.Add(row, new Label { Text = "Inside the plot area " }, "DockInsideLabel");
                this.DockInsideCheckBox = PageParts.Add(row, new HtmlInputCheckBox(), StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍᒲᓜᓒᓍᓎ"));
                row = PageParts.Row(this.LegendPanel);
                this.StyleLabel = PageParts.Add(row, new Label { Text = "Style: " }, "StyleLabel");
                this.StyleDropDown = PageParts.Add(row, new DropDownList(), StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍᒼᓝᓢᓕᓎ"));
                // The legend buttons use the names of System.Drawing.StringAlignment: Near, Center
                // and Far. The grid Placement returns is kept in DockingTable.
                this.DockingTable = PageParts.Placement(this.LegendPanel, "Legend placement", System.Enum.GetNames(typeof(System.Drawing.StringAlignment)), (docking, token) =>
                {
                    LegendDocking dock;
                    System.Drawing.StringAlignment alignment;
                    // If the parse returns the alignment the token names, StringAlignment's values
                    // (Near 0, Center 1, Far 2) order each side's buttons Near, Center, Far.
                    ChartWebHelpers.ParseLegendDocking(new[] { docking, token }, out dock, out alignment);
                    return new KeyValuePair<int, string>((int)alignment, ChartWebHelpers.ResolveDockingValue(dock.ToString(), alignment.ToString()));
                });
            }
            base.FrameworkInitialize();
        }
    }

    internal class PropertyPages3D : ChartCommands.ChartSettingsPage
    {
        protected override void FrameworkInitialize()
        {
            if (this.SettingsPanel == null)
            {
                // SettingsPanel is set first and serves as the built marker tested above.
                this.SettingsPanel = PageParts.Add(this, new Panel(), "SettingsPanel");
                // The 3D cell, caption label, label and check box all sit directly in
                // SettingsPanel, ahead of both tables.
                this.Enable3DCell = PageParts.Add(this.SettingsPanel, new HtmlTableCell(), "Enable3DCell");
                this.Enable3DCaptionLabel = PageParts.Add(this.SettingsPanel, new Label(), "Enable3DCaptionLabel");
                this.Enable3DLabel = PageParts.Add(this.SettingsPanel, new Label { Text = "3D " }, "Enable3DLabel");
                this.Enable3DCheckBox = PageParts.Add(this.SettingsPanel, new HtmlInputCheckBox(), StringDecoder.Decode("ᒮᓗᓊᓋᓕᓎᒜᒭ"));
                // the 3D check box switches the fields of both tables on and off
                this.OuterTable = PageParts.Add(this.SettingsPanel, new HtmlTable(), "OuterTable");
                // Cell returns the one cell of a new row of OuterTable. Every outer field below
                // lands in that cell, some inside Row lines and some directly.
                Control outer = PageParts.Cell(this.OuterTable);
                Control row = PageParts.Row(outer);
                this.RightAngleAxesLabel = PageParts.Add(row, new Label { Text = "Right-angle axes " }, "RightAngleAxesLabel");
                this.RightAngleAxesCheckBox = PageParts.Add(row, new HtmlInputCheckBox(), StringDecoder.Decode("ᒻᓒᓐᓑᓝᒪᓗᓐᓕᓎ"));
                // The perspective pair, the clustered heading and the depth pairs go straight into
                // the cell rather than into Row lines; only the right-angle and clustered check
                // boxes get their own lines.
                this.PerspectiveLabel = PageParts.Add(outer, new Label { Text = "Perspective:" }, "PerspectiveLabel");
                this.PerspectiveEditor = PageParts.Add(outer, new DundasNumericEditor(), StringDecoder.Decode("ᒹᓎᓜᓙᓎᓌᓝᓒᓟᓎ"));
                this.ClusteredHeadingLabel = PageParts.Add(outer, new Label(), "ClusteredHeadingLabel");
                row = PageParts.Row(outer);
                this.ClusteredLabel = PageParts.Add(row, new Label { Text = "Clustered " }, "ClusteredLabel");
                this.ClusteredCheckBox = PageParts.Add(row, new HtmlInputCheckBox(), StringDecoder.Decode("ᒬᓕᓞᓜᓝᓎᓛᓎᓍ"));
                this.PointDepthLabel = PageParts.Add(outer, new Label { Text = "Point depth:" }, "PointDepthLabel");
                this.PointDepthEditor = PageParts.Add(outer, new DundasNumericEditor(), StringDecoder.Decode("ᒭᓎᓙᓝᓑ"));
                this.PointGapDepthLabel = PageParts.Add(outer, new Label { Text = "Gap depth:" }, "PointGapDepthLabel");
                this.PointGapDepthEditor = PageParts.Add(outer, new DundasNumericEditor(), StringDecoder.Decode("ᒰᓊᓙᒭᓎᓙᓝᓑ"));
                // InnerTable follows OuterTable in SettingsPanel and also has a single cell, which
                // holds the angle label and the two angle editors.
                this.InnerTable = PageParts.Add(this.SettingsPanel, new HtmlTable(), "InnerTable");
                Control inner = PageParts.Cell(this.InnerTable);
                this.Angle3DLabel = PageParts.Add(inner, new Label(), "Angle3DLabel");
                this.YAngleLabel = PageParts.Add(inner, new Label { Text = "Horizontal angle:" }, "YAngleLabel");
                this.YAngleEditor = PageParts.Add(inner, new DundasNumericEditor(), StringDecoder.Decode("ᒱᓘᓛᓒᓣᓘᓗᓝᓊᓕ"));
                this.XAngleLabel = PageParts.Add(inner, new Label { Text = "Vertical angle:" }, "XAngleLabel");
                this.XAngleEditor = PageParts.Add(inner, new DundasNumericEditor(), StringDecoder.Decode("ᒿᓎᓛᓝᓒᓌᓊᓕ"));
            }
            base.FrameworkInitialize();
        }
    }

    internal class PropertyPagesLabel : ChartCommands.ChartLabelSeriesPage
    {
        protected override void FrameworkInitialize()
        {
            if (this.SettingsPanel == null)
            {
                // SettingsPanel is this page's built marker, set first and parent of every control
                // below.
                this.SettingsPanel = PageParts.Add(this, new System.Web.UI.WebControls.Panel(), "SettingsPanel");
                this.TitleLabel = PageParts.Add(this.SettingsPanel, new System.Web.UI.WebControls.Label(), "TitleLabel");
                Control row = PageParts.Row(this.SettingsPanel);
                this.ShowValueLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Show values " }, "ShowValueLabel");
                // Unlike the legend and 3D pages, this page uses WebControls.CheckBox. Both check
                // boxes share one line, each after its caption.
                this.ShowValueCheckBox = PageParts.Add(row, new System.Web.UI.WebControls.CheckBox(), StringDecoder.Decode("ᒼᓑᓘᓠᒵᓊᓋᓎᓕᓜ"));
                this.SmartLabelsLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = " Smart labels " }, "SmartLabelsLabel");
                this.SmartLabelsCheckBox = PageParts.Add(row, new System.Web.UI.WebControls.CheckBox(), StringDecoder.Decode("ᒼᓖᓊᓛᓝᒵᓊᓋᓎᓕᓜ"));
                row = PageParts.Row(this.SettingsPanel);
                this.FontAngleLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Angle:" }, "FontAngleLabel");
                this.FontAngleEditor = PageParts.Add(row, new Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor(), StringDecoder.Decode("ᒪᓗᓐᓕᓎ"));
                row = PageParts.Row(this.SettingsPanel);
                this.FontColorLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Colour: " }, "FontColorLabel");
                this.FontColorEditor = PageParts.Add(row, new ColorEditor(), StringDecoder.Decode("ᒬᓘᓕᓘᓛ"));
                row = PageParts.Row(this.SettingsPanel);
                this.FontLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Font: " }, "FontLabel");
                this.FontEditor = PageParts.Add(row, new Dundas.Olap.WebUIControls.Ajax.DundasFontEditor { Width = Unit.Pixel(160) }, "FontEditor");
                PageParts.Mirror(row, StringDecoder.Decode("ᒯᓘᓗᓝᒿᓊᓕᓞᓎ"), this.FontEditor, "Hidden");
                this.LabelFormatTable = PageParts.Add(this.SettingsPanel, new System.Web.UI.HtmlControls.HtmlTable(), "LabelFormatTable");
                // row is reused for the single cell of LabelFormatTable, so the format list and
                // the decimals editor share that cell.
                row = PageParts.Cell(this.LabelFormatTable);
                this.LabelFormatLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Format: " }, "LabelFormatLabel");
                this.LabelFormatList = PageParts.Add(row, new System.Web.UI.WebControls.DropDownList(), StringDecoder.Decode("ᒯᓘᓛᓖᓊᓝ"));
                this.FormatDigitsLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Decimals:" }, "FormatDigitsLabel");
                this.LabelFormatDigitsEditor = PageParts.Add(row, new Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor(), StringDecoder.Decode("ᒹᓛᓎᓌᓒᓜᓒᓘᓗ"));
                // The "Position: " caption comes from Row, so this list has no separate label
                // field. Its ID comes from StringDecoder.Decode.
                this.TextFormatList = PageParts.Add(PageParts.Row(this.SettingsPanel, "Position: "), new System.Web.UI.WebControls.DropDownList(), StringDecoder.Decode("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎᒸᓝᓑᓎᓛᒵᓒᓜᓝ"));
                // the format kind buttons show the current format only and post under no name the page reads, so they are not shown
                Control kinds = PageParts.Add(this.SettingsPanel, new System.Web.UI.WebControls.Panel { Visible = false }, "FormatKindPanel");
                // Visible = false on the holder keeps every control below out of the output, while
                // the fields still refer to them, so code that sets them still finds them.
                this.FormatTypeTable = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlTable(), "FormatTypeTable");
                this.RadioLabel = PageParts.Add(kinds, new System.Web.UI.WebControls.Label(), "RadioLabel");
                this.FormatRadioGeneral = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "FormatRadioGeneral");
                this.FormatRadioFixed = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "FormatRadioFixed");
                this.FormatRadioCurrency = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "FormatRadioCurrency");
                this.FormatRadioScientific = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "FormatRadioScientific");
                this.FormatRadioNumber = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "FormatRadioNumber");
                this.FormatRadioPercent = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "FormatRadioPercent");
                this.FormatRadioExponent = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "FormatRadioExponent");
                this.FormatRadioLongDate = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "FormatRadioLongDate");
                this.FormatRadioShortDate = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "FormatRadioShortDate");
                this.FormatRadioOther = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "FormatRadioOther");
                this.NumericFormatRow = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlTableRow(), "NumericFormatRow");
                this.TextFormatRow = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlTableRow(), "TextFormatRow");
                this.OptionsTable = PageParts.Add(kinds, new System.Web.UI.HtmlControls.HtmlTable(), "OptionsTable");
            }
            base.FrameworkInitialize();
        }
    }

    internal class PropertyPagesAxis : ChartCommands.AxisPropertyPage
    {
        /// <summary>True for the horizontal axis page, false for the vertical one.</summary>
        public bool minMaxStyle
        {
            // Reads and writes IsHorizontal directly and keeps no state of its own.
            get { return this.IsHorizontal; }
            set { this.IsHorizontal = value; }
        }

        protected override void FrameworkInitialize()
        {
            if (this.TitlePanel == null)
            {
                // TitlePanel is this page's built marker; all lines and tables below hang from it.
                this.TitlePanel = PageParts.Add(this, new System.Web.UI.WebControls.Panel(), "TitlePanel");
                Control row = PageParts.Row(this.TitlePanel);
                this.EnabledLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Enabled " }, "EnabledLabel");
                // These check boxes, and the list, text box and mirrors below, carry one-letter
                // IDs, which end their posted names.
                this.EnabledCheckBox = PageParts.Add(row, new System.Web.UI.WebControls.CheckBox(), "b");
                this.MarginLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = " Margin " }, "MarginLabel");
                this.MarginCheckBox = PageParts.Add(row, new System.Web.UI.WebControls.CheckBox(), "c");
                this.ReverseLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = " Reverse " }, "ReverseLabel");
                this.ReverseCheckBox = PageParts.Add(row, new System.Web.UI.WebControls.CheckBox(), "d");
                this.GridTableLabel = PageParts.Add(this.TitlePanel, new System.Web.UI.WebControls.Label(), "GridTableLabel");
                this.GridTable = PageParts.Add(this.TitlePanel, new System.Web.UI.HtmlControls.HtmlTable(), "GridTable");
                // row now holds the single cell of GridTable, so the interlaced and grid check
                // boxes share it.
                row = PageParts.Cell(this.GridTable);
                this.InterlacedLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Interlaced " }, "InterlacedLabel");
                this.InterlacedCheckBox = PageParts.Add(row, new System.Web.UI.WebControls.CheckBox(), "e");
                this.MajorGridLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = " Major grid " }, "MajorGridLabel");
                this.MajorGridCheckBox = PageParts.Add(row, new System.Web.UI.WebControls.CheckBox(), "f");
                this.MinorGridLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = " Minor grid " }, "MinorGridLabel");
                this.MinorGridCheckBox = PageParts.Add(row, new System.Web.UI.WebControls.CheckBox(), "g");
                this.LabelTable = PageParts.Add(this.TitlePanel, new System.Web.UI.HtmlControls.HtmlTable(), "LabelTable");
                // The same holds for LabelTable: the format list, the decimals caption and the
                // editor share its one cell.
                row = PageParts.Cell(this.LabelTable);
                this.LabelFormatLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Label format: " }, "LabelFormatLabel");
                this.LabelFormatList = PageParts.Add(row, new System.Web.UI.WebControls.DropDownList(), "h");
                // number formats of a value axis; the page puts "Standard" first and re-fills the list for date axes
                foreach (string format in new[] { "Number|N", "Currency|C", "Percent|P", "Scientific|E", "Fixed|F", "General|G" })
                    this.LabelFormatList.Items.Add(new ListItem(format.Split('|')[0], format.Split('|')[1]));
                this.LabelStyleLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Decimals:" }, "LabelStyleLabel");
                this.LabelDigitsEditor = PageParts.Add(row, new Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor(), "LabelDigitsEditor");
                // Two mirrors of the same editor field. "i" points at LabelDigitsEditor's client
                // ID plus the decoded suffix; "j" points at the same field and also carries
                // data-flag "Y".
                PageParts.Mirror(row, "i", this.LabelDigitsEditor, StringDecoder.Decode("ᒿᓊᓕᓞᓎ"));
                PageParts.Mirror(row, "j", this.LabelDigitsEditor, StringDecoder.Decode("ᒿᓊᓕᓞᓎ"), "Y");
                row = PageParts.Row(this.TitlePanel);
                this.TitleTextLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Title: " }, "TitleTextLabel");
                this.TitleTextBox = PageParts.Add(row, new System.Web.UI.WebControls.TextBox(), "k");
                row = PageParts.Row(this.TitlePanel);
                this.TitleFontLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Title font: " }, "TitleFontLabel");
                // TitleFontCaption is created empty and sits between the caption and the editor.
                this.TitleFontCaption = PageParts.Add(row, new System.Web.UI.WebControls.Label(), "TitleFontCaption");
                this.TitleFontEditor = PageParts.Add(row, new Dundas.Olap.WebUIControls.Ajax.DundasFontEditor { Width = Unit.Pixel(160) }, "TitleFontEditor");
                // "l" points at the title font editor's client ID + "Hidden", as the font editors
                // on the chart and label pages do.
                PageParts.Mirror(row, "l", this.TitleFontEditor, "Hidden");
                row = PageParts.Row(this.TitlePanel);
                this.TitleColorLabel = PageParts.Add(row, new System.Web.UI.WebControls.Label { Text = "Title colour: " }, "TitleColorLabel");
                this.TitleColorPicker = PageParts.Add(row, new ColorEditor(), "TitleColorPicker");
                // "m" points at the colour editor's client ID plus the same decoded suffix that
                // "i" and "j" use.
                PageParts.Mirror(row, "m", this.TitleColorPicker, StringDecoder.Decode("ᒿᓊᓕᓞᓎ"));
            }
            base.FrameworkInitialize();
        }
    }

    internal class PropertyPagesErrorBar : ChartCommands.ErrorBarPage
    {
        protected override void FrameworkInitialize()
        {
            if (this.OptionsPanel == null)
            {
                // OptionsPanel is the built marker. Every control goes straight into it in one
                // flat sequence, under an ID equal to its field name, and none gets text here.
                this.OptionsPanel = PageParts.Add(this, new System.Web.UI.WebControls.Panel(), "OptionsPanel");
                this.NoneLabel = PageParts.Add(this.OptionsPanel, new System.Web.UI.WebControls.Label(), "NoneLabel");
                this.FirstPreviewImage = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlImage(), "FirstPreviewImage");
                this.SecondPreviewImage = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlImage(), "SecondPreviewImage");
                this.NoneRadio = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "NoneRadio");
                this.FirstChoiceLabel = PageParts.Add(this.OptionsPanel, new System.Web.UI.WebControls.Label(), "FirstChoiceLabel");
                this.FirstChoiceRadio = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "FirstChoiceRadio");
                this.ModeOneLabel = PageParts.Add(this.OptionsPanel, new System.Web.UI.WebControls.Label(), "ModeOneLabel");
                this.ThirdPreviewImage = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlImage(), "ThirdPreviewImage");
                this.FourthPreviewImage = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlImage(), "FourthPreviewImage");
                this.SecondChoiceRadio = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "SecondChoiceRadio");
                this.ModeTwoLabel = PageParts.Add(this.OptionsPanel, new System.Web.UI.WebControls.Label(), "ModeTwoLabel");
                this.ThirdChoiceRadio = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "ThirdChoiceRadio");
                this.ModeThreeLabel = PageParts.Add(this.OptionsPanel, new System.Web.UI.WebControls.Label(), "ModeThreeLabel");
                this.ChoiceTable = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlTable(), "ChoiceTable");
                this.ModeFourLabel = PageParts.Add(this.OptionsPanel, new System.Web.UI.WebControls.Label(), "ModeFourLabel");
                this.ConstantLabel = PageParts.Add(this.OptionsPanel, new System.Web.UI.WebControls.Label(), "ConstantLabel");
                this.ModeOneRadio = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "ModeOneRadio");
                this.ModeOneValueEditor = PageParts.Add(this.OptionsPanel, new Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor(), "ModeOneValueEditor");
                this.ModeFiveLabel = PageParts.Add(this.OptionsPanel, new System.Web.UI.WebControls.Label(), "ModeFiveLabel");
                this.ModeTwoRadio = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "ModeTwoRadio");
                this.ModeTwoValueEditor = PageParts.Add(this.OptionsPanel, new Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor(), "ModeTwoValueEditor");
                this.ModeSixLabel = PageParts.Add(this.OptionsPanel, new System.Web.UI.WebControls.Label(), "ModeSixLabel");
                this.ModeThreeRadio = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "ModeThreeRadio");
                this.ModeThreeValueEditor = PageParts.Add(this.OptionsPanel, new Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor(), "ModeThreeValueEditor");
                this.ModeSevenLabel = PageParts.Add(this.OptionsPanel, new System.Web.UI.WebControls.Label(), "ModeSevenLabel");
                this.ModeFourRadio = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlInputRadioButton(), "ModeFourRadio");
                this.ModeFourValueEditor = PageParts.Add(this.OptionsPanel, new Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor(), "ModeFourValueEditor");
                this.ModeTable = PageParts.Add(this.OptionsPanel, new System.Web.UI.HtmlControls.HtmlTable(), "ModeTable");
            }
            base.FrameworkInitialize();
        }
    }

    internal class PropertyPagesFormulas : ChartCommands.IndicatorPage
    {
        protected override void FrameworkInitialize()
        {
            if (this.OptionsPanel == null)
            {
                // As on the error bar page, each control is added flat to OptionsPanel with an ID
                // matching its field name and with no text.
                this.OptionsPanel = PageParts.Add(this, new Panel(), "OptionsPanel");
                this.TitleLabel = PageParts.Add(this.OptionsPanel, new Label(), "TitleLabel");
                this.DefaultRadio = PageParts.Add(this.OptionsPanel, new HtmlInputRadioButton(), "DefaultRadio");
                this.NoteLabel = PageParts.Add(this.OptionsPanel, new Label(), "NoteLabel");
                this.CommandTable = PageParts.Add(this.OptionsPanel, new HtmlTable(), "CommandTable");
                this.RadioTable = PageParts.Add(this.OptionsPanel, new HtmlTable(), "RadioTable");
                this.PeriodLabel = PageParts.Add(this.OptionsPanel, new Label(), "PeriodLabel");
                this.FirstLengthLabel = PageParts.Add(this.OptionsPanel, new Label(), "FirstLengthLabel");
                this.PeriodEditor = PageParts.Add(this.OptionsPanel, new DundasNumericEditor(), "PeriodEditor");
                this.SecondLengthLabel = PageParts.Add(this.OptionsPanel, new Label(), "SecondLengthLabel");
                this.FirstPeriodEditor = PageParts.Add(this.OptionsPanel, new DundasNumericEditor(), "FirstPeriodEditor");
                this.ThirdLengthLabel = PageParts.Add(this.OptionsPanel, new Label(), "ThirdLengthLabel");
                this.SecondPeriodEditor = PageParts.Add(this.OptionsPanel, new DundasNumericEditor(), "SecondPeriodEditor");
                this.FourthLengthLabel = PageParts.Add(this.OptionsPanel, new Label(), "FourthLengthLabel");
                this.ThirdPeriodEditor = PageParts.Add(this.OptionsPanel, new DundasNumericEditor(), "ThirdPeriodEditor");
                this.OptionsTable = PageParts.Add(this.OptionsPanel, new HtmlTable(), "OptionsTable");
                this.LegendLabel = PageParts.Add(this.OptionsPanel, new Label(), "LegendLabel");
                this.CustomLegendCheck = PageParts.Add(this.OptionsPanel, new CheckBox(), "CustomLegendCheck");
                this.LegendTextBox = PageParts.Add(this.OptionsPanel, new TextBox(), "LegendTextBox");
                this.LegendTable = PageParts.Add(this.OptionsPanel, new HtmlTable(), "LegendTable");
            }
            base.FrameworkInitialize();
        }
    }

    internal class PropertyPagesAppearance : ChartCommands.ChartFormatPage
    {
        protected override void FrameworkInitialize()
        {
            if (this.FormatPanel == null)
            {
                // FormatPanel is the built marker; the three groups below are its direct children.
                this.FormatPanel = PageParts.Add(this, new System.Web.UI.WebControls.Panel(), "FormatPanel");
                // each group is a fieldset, so the page's switching a group off switches its fields off
                this.backGroup = PageParts.Group(this.FormatPanel, "Background", "backGroup");
                // Each field gets its own captioned line inside its group. The colour, gradient
                // and hatching controls take their IDs from StringDecoder.Decode.
                this.backColorPopup = PageParts.Add(PageParts.Row(this.backGroup, "Colour: "), new ChartCommands.ColorEditor(), StringDecoder.Decode("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ"));
                this.backEndColorPopup = PageParts.Add(PageParts.Row(this.backGroup, "Gradient end colour: "), new ChartCommands.ColorEditor(), StringDecoder.Decode("ᒫᓊᓌᓔᒬᓘᓕᓘᓛᒛ"));
                this.backGradientPopup = PageParts.Add(PageParts.Row(this.backGroup, "Gradient: "), new ChartCommands.HatchGradientListBox(), StringDecoder.Decode("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝ"));
                this.backHatchPopup = PageParts.Add(PageParts.Row(this.backGroup, "Hatching: "), new ChartCommands.HatchGradientListBox(), StringDecoder.Decode("ᒫᓊᓌᓔᒱᓊᓝᓌᓑ"));
                this.borderGroup = PageParts.Group(this.FormatPanel, "Border", "borderGroup");
                this.borderColorPopup = PageParts.Add(PageParts.Row(this.borderGroup, "Colour: "), new ChartCommands.ColorEditor(), StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ"));
                // The style list starts empty; no items are added here.
                this.cmbLineStyle = PageParts.Add(PageParts.Row(this.borderGroup, "Style: "), new System.Web.UI.WebControls.DropDownList(), StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒼᓝᓢᓕᓎ"));
                this.borderWidthEditor = PageParts.Add(PageParts.Row(this.borderGroup, "Width:"), new Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor(), StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ"));
                this.labelGroup = PageParts.Group(this.FormatPanel, "Text", "labelGroup");
                this.labelBackColorPopup = PageParts.Add(PageParts.Row(this.labelGroup, "Colour: "), new ChartCommands.ColorEditor(), StringDecoder.Decode("ᒯᓘᓗᓝᒬᓘᓕᓘᓛ"));
                Control row = PageParts.Row(this.labelGroup, "Font: ");
                // dlgFont keeps a plain ID. The mirror beside it uses the same decoded name and
                // "Hidden" suffix as the chart page's font mirror.
                this.dlgFont = PageParts.Add(row, new Dundas.Olap.WebUIControls.Ajax.DundasFontEditor { Width = Unit.Pixel(160) }, "dlgFont");
                PageParts.Mirror(row, StringDecoder.Decode("ᒯᓘᓗᓝᒽᓢᓙᓎᒿᓊᓕᓞᓎ"), this.dlgFont, "Hidden");
                // The "Auto-fit " caption comes from Row, so the check box has no separate label
                // field.
                this.chkShowEndLabels = PageParts.Add(PageParts.Row(this.labelGroup, "Auto-fit "), new System.Web.UI.WebControls.CheckBox(), StringDecoder.Decode("ᒯᓘᓗᓝᒪᓞᓝᓘᒼᓒᓣᓎ"));
            }
            base.FrameworkInitialize();
        }
    }

    /// <summary>The chart property dialog: the page buttons, the page container and the OK, Cancel and Apply buttons.</summary>
    internal class PropertyPages : PropertyPagesClassControl
    {
        protected override void FrameworkInitialize()
        {
            if (this.Panel1 == null)
            {
                // Panel1 is the built marker. Its children come in this order: Table1, Buttons,
                // the Container panel, then OK, Cancel and Apply.
                this.Panel1 = PageParts.Add(this, new Panel(), "Panel1");
                this.Table1 = PageParts.Add(this.Panel1, new Table(), "Table1");
                this.Buttons = PageParts.Add(this.Panel1, new Table(), "Buttons");
                // Buttons gets one empty row when it is created, so Rows[0] exists from the start.
                this.Buttons.Rows.Add(new TableRow());
                this.Container = PageParts.Add(this.Panel1, new Panel(), "Container");
                this.Button_Ok = PageParts.Add(this.Panel1, new Button { Text = "OK" }, "Button_Ok");
                this.Button_Cancel = PageParts.Add(this.Panel1, new Button { Text = "Cancel" }, "Button_Cancel");
                this.Button_Apply = PageParts.Add(this.Panel1, new Button { Text = "Apply" }, "Button_Apply");
            }

            base.FrameworkInitialize();
        }
    }

    /// <summary>The color dialog: the color list, the alpha, red, green and blue editors and the preview.</summary>
    internal class ColorSelectorDlg : ColorSelectorDlgClassControl
    {
        protected override void FrameworkInitialize()
        {
            if (this.colorPanel == null)
            {
                // The root panel, with ID "Root", is kept only in a local. colorPanel, assigned
                // later in this block, is what marks the dialog as built.
                Panel root = PageParts.Add(this, new Panel(), "Root");
                this.ColorTable = PageParts.Add(root, new Table(), "ColorTable");
                // The four channel editors follow ColorTable in alpha, red, green, blue order, and
                // each ID matches its field name.
                this.scroller_alpha = PageParts.Add(root, new DundasNumericEditor(), "scroller_alpha");
                this.scroller_red = PageParts.Add(root, new DundasNumericEditor(), "scroller_red");
                this.scroller_green = PageParts.Add(root, new DundasNumericEditor(), "scroller_green");
                this.scroller_blue = PageParts.Add(root, new DundasNumericEditor(), "scroller_blue");
                this.colorPanel = PageParts.Add(root, new Panel(), "colorPanel");
                // Both buttons get no text here.
                this.okButton = PageParts.Add(root, new Button(), "okButton");
                this.cancelButton = PageParts.Add(root, new Button(), "cancelButton");
            }

            base.FrameworkInitialize();
        }
    }

    /// <summary>The font dialog: family, size, style check boxes, color button and preview.</summary>
    internal class FontSelectDlg : FontSelectorDlgClassControl
    {
        protected override void FrameworkInitialize()
        {
            if (this.PreviewPanel == null)
            {
                // As in the colour dialog, the "Root" panel is local. PreviewPanel, added last,
                // marks the dialog as built.
                Panel root = PageParts.Add(this, new Panel(), "Root");
                this.FontLabel = PageParts.Add(root, new Label(), "FontLabel");
                this.FontFamilyList = PageParts.Add(root, new System.Web.UI.HtmlControls.HtmlSelect(), "FontFamilyList");
                this.SizeLabel = PageParts.Add(root, new Label(), "SizeLabel");
                this.FontSizeList = PageParts.Add(root, new System.Web.UI.HtmlControls.HtmlSelect(), "FontSizeList");
                this.BoldLabel = PageParts.Add(root, new Label(), "BoldLabel");
                // Each style check box follows its label directly in the root panel; both are
                // created without text.
                this.BoldCheckBox = PageParts.Add(root, new System.Web.UI.HtmlControls.HtmlInputCheckBox(), "BoldCheckBox");
                this.ItalicLabel = PageParts.Add(root, new Label(), "ItalicLabel");
                this.ItalicCheckBox = PageParts.Add(root, new System.Web.UI.HtmlControls.HtmlInputCheckBox(), "ItalicCheckBox");
                this.UnderlineLabel = PageParts.Add(root, new Label(), "UnderlineLabel");
                this.UnderlineCheckBox = PageParts.Add(root, new System.Web.UI.HtmlControls.HtmlInputCheckBox(), "UnderlineCheckBox");
                this.StrikeoutLabel = PageParts.Add(root, new Label(), "StrikeoutLabel");
                this.StrikeoutCheckBox = PageParts.Add(root, new System.Web.UI.HtmlControls.HtmlInputCheckBox(), "StrikeoutCheckBox");
                // Both input buttons get no value here.
                this.SelectColorButton = PageParts.Add(root, new System.Web.UI.HtmlControls.HtmlInputButton(), "SelectColorButton");
                this.CloseButton = PageParts.Add(root, new System.Web.UI.HtmlControls.HtmlInputButton(), "CloseButton");
                this.PreviewPanel = PageParts.Add(root, new Panel(), "PreviewPanel");
            }

            base.FrameworkInitialize();
        }
    }
}
