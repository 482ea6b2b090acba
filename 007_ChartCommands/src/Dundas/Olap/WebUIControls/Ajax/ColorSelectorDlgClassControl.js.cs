/*
 * Server side of a colour picker dialog. The chosen colour is kept in view state. Render builds a
 * table of preset colours and pushes the colour into four scrollers (alpha, red, green, blue) and
 * a preview panel. GetControlColor reads the colour back from those scrollers. OnPreRender
 * registers a startup script from GetInitialzeScript, and Render sets client handler attributes
 * whose scripts all start with the same ClientID-based prefix from getObjID. The preset array is
 * static, built on first use and shared by all instances, and Items wraps it in ColorItem objects
 * once per instance.
 */
#pragma warning disable 1591

namespace Dundas.Olap.WebUIControls.Ajax
{

    /// <summary>
    /// Color selector class wrapper
    /// </summary>
    internal partial class ColorSelectorDlgClassControl : ChartCommands.ScriptControlBase
    {
        /// <summary>
        /// Caption text.
        /// </summary>
        private string caption = ClientScripts.StringDecoder.a("ᒼᓎᓕᓎᓌᓝᒉᓌᓘᓕᓘᓛ");

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        /// <value>The caption.</value>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue("Select color")]
        public string Caption
        {
            // Caption is a plain field, not view state, so unlike Color it goes back to its
            // initializer on each request unless it is set again.
            get { return this.caption; }
            set { this.caption = value; }
        }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>The color.</value>
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "")]
        [System.ComponentModel.Browsable(true)]
        public System.Drawing.Color Color
        {
            // Color is a struct, so unboxing a missing (null) view state entry would throw;
            // returning Color.Empty avoids that when nothing has been stored yet.
            get
            {
                if (this.ViewState[ClientScripts.StringDecoder.a("ᒬᓘᓕᓘᓛ")] == null)
                {
                    return System.Drawing.Color.Empty;
                }

                return (System.Drawing.Color)this.ViewState[ClientScripts.StringDecoder.a("ᒬᓘᓕᓘᓛ")];
            }

            // Keeping the colour in view state carries it across postbacks; Caption, Chart, Width
            // and RightToLeft are plain fields and do not survive postbacks.
            set { this.ViewState[ClientScripts.StringDecoder.a("ᒬᓘᓕᓘᓛ")] = value; }
        }

        /// <summary>
        /// Gets or sets the color editor ID.
        /// </summary>
        /// <value>The color editor ID.</value>
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Browsable(false)]
        public string ColorEditorID
        {
            // An unset ID reads as an empty string rather than null, so Render can concatenate it
            // into the OK button script without a null check.
            get
            {
                if (this.ViewState[ClientScripts.StringDecoder.a("ᒬᓘᓕᓘᓛᒮᓍᓒᓝᓘᓛᒲᒭ")] == null)
                {
                    return string.Empty;
                }

                return (string)this.ViewState[ClientScripts.StringDecoder.a("ᒬᓘᓕᓘᓛᒮᓍᓒᓝᓘᓛᒲᒭ")];
            }

            set { this.ViewState[ClientScripts.StringDecoder.a("ᒬᓘᓕᓘᓛᒮᓍᓒᓝᓘᓛᒲᒭ")] = value; }
        }

        /// <summary>
        /// Chart.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// Gets or sets the chart.
        /// </summary>
        /// <value>The chart.</value>
        [System.ComponentModel.Browsable(false)]
        public Chart Chart
        {
            // Held only in a field; Render hands this same reference to all four scrollers, and it
            // may be null if never set.
            get { return this.chart; }
            set { this.chart = value; }
        }

        /// <summary>
        /// Gets the initialze script.
        /// </summary>
        /// <returns></returns>
        internal string GetInitialzeScript()
        {
            // The script joins getObjID(string.Empty) (ClientID plus a fixed suffix), a fixed
            // fragment, the ClientID and a closing fragment. Every handler string set in Render
            // starts with that same getObjID prefix.
            return ClientScripts.StringDecoder.a("ᓠᓒᓗᓍᓘᓠᒗ") + this.getObjID(string.Empty) + ClientScripts.StringDecoder.a("ᒉᒦᒉᓗᓎᓠᒉᒭᓞᓗᓍᓊᓜᒬᓘᓕᓘᓛᒼᓎᓕᓎᓌᓝᒸᓋᓓᒑᒐ") + this.ClientID + ClientScripts.StringDecoder.a("ᒐᒒᒤ");
        }

        /// <summary>
        /// Called when prerendered.
        /// </summary>
        /// <param name="e">The event arg.</param>
        protected override void OnPreRender(System.EventArgs e)
        {
            // Registration only happens when the control sits on a page, because the script
            // manager comes from Page.
            if (this.Page != null)
            {
                System.Web.UI.ClientScriptManager manager = this.Page.ClientScript;
                // The key is UniqueID plus a suffix, so each instance registers its own script.
                // ClientScriptManager ignores a second registration with the same type and key,
                // and true asks it to add the script tags.
                manager.RegisterStartupScript(
                    typeof(ColorSelectorDlgClassControl),
                    this.UniqueID + ClientScripts.StringDecoder.a("ᒸᓋᓓ"),
                    this.GetInitialzeScript(),
                    true);
            }

            base.OnPreRender(e);
        }

        /// <summary>
        /// Gets the object ID.
        /// </summary>
        /// <returns></returns>
        private string getObjID(string method)
        {
            // The result is ClientID, a fixed suffix, then the method fragment. With an empty
            // method it is the bare prefix used by GetInitialzeScript.
            return this.ClientID + ClientScripts.StringDecoder.a("ᒸᓋᓓ") + method;
        }

        /// <summary>
        /// Gets the best color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <returns></returns>
        private System.Drawing.Color GetBestColor(System.Drawing.Color color)
        {
            // This maps a colour to the preset with the same ARGB value. It compares ToArgb rather
            // than ==, because Color equality also checks name and known-colour state, so
            // FromArgb(255,0,0,0) is not == Color.Black but has the same ARGB.
            System.Drawing.Color[] colors = GetColors();
            int argb = color.ToArgb();
            for (int i = 0; i < colors.Length; i++)
            {
                System.Drawing.Color c = colors[i];
                // The first match wins. Empty has ARGB 0, so an input of FromArgb(0) returns
                // Color.Empty, which sits before Transparent in the list.
                if (c.ToArgb() == argb)
                {
                    return colors[i];
                }
            }

            // A colour matching no preset comes back unchanged.
            return color;
        }

        /// <summary>
        /// The color items.
        /// </summary>
        private System.Collections.Generic.List<ColorItem> items;

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        public System.Collections.Generic.List<ColorItem> Items
        {
            get
            {
                // The list is created on first access and kept for this instance, so callers'
                // changes to it persist and show up in BuildColorTable.
                if (this.items == null)
                {
                    this.items = new System.Collections.Generic.List<ColorItem>();
                    System.Drawing.Color[] kColors = GetColors();
                    foreach (System.Drawing.Color c in kColors)
                    {
                        // One ColorItem per preset, in preset order, which is the row order of the
                        // table.
                        this.items.Add(new ColorItem(c));
                    }
                }

                return this.items;
            }
        }

        /// <summary>
        /// The right to left
        /// </summary>
        private bool rightToLeft = false;

        /// <summary>
        /// Gets or sets a value indicating whether [right to left].
        /// </summary>
        /// <value><c>true</c> if [right to left]; otherwise, <c>false</c>.</value>
        public bool RightToLeft
        {
            // Render reads this field directly to decide whether to add a style fragment to the
            // outer markup.
            get { return this.rightToLeft; }
            set { this.rightToLeft = value; }
        }

        /// <summary>
        /// The width.
        /// </summary>
        private System.Web.UI.WebControls.Unit width = System.Web.UI.WebControls.Unit.Parse(ClientScripts.StringDecoder.a("ᒜᒞᒙᓙᓡ"));

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public System.Web.UI.WebControls.Unit Width
        {
            // Width goes into the outer markup through string.Format in Render, using Unit's
            // string form.
            get { return this.width; }
            set { this.width = value; }
        }

        /// <summary>
        /// The known colors.
        /// </summary>
        private static System.Drawing.Color[] knownColors = null;

        /// <summary>
        /// Gets the colors.
        /// </summary>
        /// <returns></returns>
        private static System.Drawing.Color[] GetColors()
        {
            // The array is static, so the first call from any instance builds it and later calls
            // return the same array. Changing its contents would affect every instance.
            if (knownColors != null)
            {
                return knownColors;
            }

            // Order matters: Empty and Transparent come first, the order sets the table rows, and
            // it decides which preset GetBestColor matches first.
            knownColors = new System.Drawing.Color[] {
                System.Drawing.Color.Empty,
                System.Drawing.Color.Transparent,
                System.Drawing.Color.Black,
                System.Drawing.Color.DimGray,
                System.Drawing.Color.Gray,
                System.Drawing.Color.DarkGray,
                System.Drawing.Color.Silver,
                System.Drawing.Color.LightGray,
                System.Drawing.Color.Gainsboro,
                System.Drawing.Color.WhiteSmoke,
                System.Drawing.Color.White,
                System.Drawing.Color.RosyBrown,
                System.Drawing.Color.IndianRed,
                System.Drawing.Color.Brown,
                System.Drawing.Color.Firebrick,
                System.Drawing.Color.LightCoral,
                System.Drawing.Color.Maroon,
                System.Drawing.Color.DarkRed,
                System.Drawing.Color.Red,
                System.Drawing.Color.Snow,
                System.Drawing.Color.MistyRose,
                System.Drawing.Color.Salmon,
                System.Drawing.Color.Tomato,
                System.Drawing.Color.DarkSalmon,
                System.Drawing.Color.Coral,
                System.Drawing.Color.OrangeRed,
                System.Drawing.Color.LightSalmon,
                System.Drawing.Color.Sienna,
                System.Drawing.Color.SeaShell,
                System.Drawing.Color.Chocolate,
                System.Drawing.Color.SaddleBrown,
                System.Drawing.Color.SandyBrown,
                System.Drawing.Color.PeachPuff,
                System.Drawing.Color.Peru,
                System.Drawing.Color.Linen,
                System.Drawing.Color.Bisque,
                System.Drawing.Color.DarkOrange,
                System.Drawing.Color.BurlyWood,
                System.Drawing.Color.Tan,
                System.Drawing.Color.AntiqueWhite,
                System.Drawing.Color.NavajoWhite,
                System.Drawing.Color.BlanchedAlmond,
                System.Drawing.Color.PapayaWhip,
                System.Drawing.Color.Moccasin,
                System.Drawing.Color.Orange,
                System.Drawing.Color.Wheat,
                System.Drawing.Color.OldLace,
                System.Drawing.Color.FloralWhite,
                System.Drawing.Color.DarkGoldenrod,
                System.Drawing.Color.Goldenrod,
                System.Drawing.Color.Cornsilk,
                System.Drawing.Color.Gold,
                System.Drawing.Color.Khaki,
                System.Drawing.Color.LemonChiffon,
                System.Drawing.Color.PaleGoldenrod,
                System.Drawing.Color.DarkKhaki,
                System.Drawing.Color.Beige,
                System.Drawing.Color.LightGoldenrodYellow,
                System.Drawing.Color.Olive,
                System.Drawing.Color.Yellow,
                System.Drawing.Color.LightYellow,
                System.Drawing.Color.Ivory,
                System.Drawing.Color.OliveDrab,
                System.Drawing.Color.YellowGreen,
                System.Drawing.Color.DarkOliveGreen,
                System.Drawing.Color.GreenYellow,
                System.Drawing.Color.Chartreuse,
                System.Drawing.Color.LawnGreen,
                System.Drawing.Color.DarkSeaGreen,
                System.Drawing.Color.ForestGreen,
                System.Drawing.Color.LimeGreen,
                System.Drawing.Color.LightGreen,
                System.Drawing.Color.PaleGreen,
                System.Drawing.Color.DarkGreen,
                System.Drawing.Color.Green,
                System.Drawing.Color.Lime,
                System.Drawing.Color.Honeydew,
                System.Drawing.Color.SeaGreen,
                System.Drawing.Color.MediumSeaGreen,
                System.Drawing.Color.SpringGreen,
                System.Drawing.Color.MintCream,
                System.Drawing.Color.MediumSpringGreen,
                System.Drawing.Color.MediumAquamarine,
                System.Drawing.Color.Aquamarine,
                System.Drawing.Color.Turquoise,
                System.Drawing.Color.LightSeaGreen,
                System.Drawing.Color.MediumTurquoise,
                System.Drawing.Color.DarkSlateGray,
                System.Drawing.Color.PaleTurquoise,
                System.Drawing.Color.Teal,
                System.Drawing.Color.DarkCyan,
                System.Drawing.Color.Cyan,
                System.Drawing.Color.Aqua,
                System.Drawing.Color.LightCyan,
                System.Drawing.Color.Azure,
                System.Drawing.Color.DarkTurquoise,
                System.Drawing.Color.CadetBlue,
                System.Drawing.Color.PowderBlue,
                System.Drawing.Color.LightBlue,
                System.Drawing.Color.DeepSkyBlue,
                System.Drawing.Color.SkyBlue,
                System.Drawing.Color.LightSkyBlue,
                System.Drawing.Color.SteelBlue,
                System.Drawing.Color.AliceBlue,
                System.Drawing.Color.DodgerBlue,
                System.Drawing.Color.SlateGray,
                System.Drawing.Color.LightSlateGray,
                System.Drawing.Color.LightSteelBlue,
                System.Drawing.Color.CornflowerBlue,
                System.Drawing.Color.RoyalBlue,
                System.Drawing.Color.MidnightBlue,
                System.Drawing.Color.Lavender,
                System.Drawing.Color.Navy,
                System.Drawing.Color.DarkBlue,
                System.Drawing.Color.MediumBlue,
                System.Drawing.Color.Blue,
                System.Drawing.Color.GhostWhite,
                System.Drawing.Color.SlateBlue,
                System.Drawing.Color.DarkSlateBlue,
                System.Drawing.Color.MediumSlateBlue,
                System.Drawing.Color.MediumPurple,
                System.Drawing.Color.BlueViolet,
                System.Drawing.Color.Indigo,
                System.Drawing.Color.DarkOrchid,
                System.Drawing.Color.DarkViolet,
                System.Drawing.Color.MediumOrchid,
                System.Drawing.Color.Thistle,
                System.Drawing.Color.Plum,
                System.Drawing.Color.Violet,
                System.Drawing.Color.Purple,
                System.Drawing.Color.DarkMagenta,
                System.Drawing.Color.Magenta,
                System.Drawing.Color.Fuchsia,
                System.Drawing.Color.Orchid,
                System.Drawing.Color.MediumVioletRed,
                System.Drawing.Color.DeepPink,
                System.Drawing.Color.HotPink,
                System.Drawing.Color.LavenderBlush,
                System.Drawing.Color.PaleVioletRed,
                System.Drawing.Color.Crimson,
                System.Drawing.Color.Pink,
                System.Drawing.Color.LightPink
            };

            return ColorSelectorDlgClassControl.knownColors;
        }

        /// <summary>
        /// Builds the color table.
        /// </summary>
        private void BuildColorTable()
        {
            // Rows are cleared first so each call rebuilds the table instead of appending to rows
            // added by an earlier call.
            this.ColorTable.CellPadding = 2;
            this.ColorTable.CellSpacing = 0;
            this.ColorTable.Rows.Clear();

            // The current colour is read once as ARGB and compared against each row; an unset
            // Color is Empty, whose ARGB is 0.
            int color = this.Color.ToArgb();

            foreach (ColorItem item in this.Items)
            {
                System.Web.UI.WebControls.TableRow newRow = new System.Web.UI.WebControls.TableRow();

                // Each row gets a click handler built by getObjID from a fixed fragment, so it
                // targets the same client object as the startup script.
                newRow.Attributes[ClientScripts.StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = this.getObjID(ClientScripts.StringDecoder.a("ᒗᓌᓘᓕᓘᓛᒬᓕᓒᓌᓔᒑᓝᓑᓒᓜᒒᒤ"));
            
                if (item.Color.ToArgb() == color)
                {
                    // Only a row whose ARGB equals the current colour gets this CSS class. With
                    // Color unset, the Empty row (ARGB 0) is the one marked.
                    newRow.CssClass = ClientScripts.StringDecoder.a("ᓍᓜᓈᓌᓕᓛᓈᓜᓎᓕ");
                }

                // Alpha is passed into the swatch markup separately because ToHtmlColor emits only
                // red, green and blue.
                int alpha = item.Color.A;
                System.Web.UI.WebControls.TableCell c1 = new System.Web.UI.WebControls.TableCell();
                c1.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Middle;
                // The swatch cell is fixed markup around ToHtmlColor's output and the alpha value.
                // For Color.Empty, ToHtmlColor returns the decoder's result for an empty input
                // instead of a hex code.
                c1.Text = ClientScripts.StringDecoder.a("ᒥᓍᓒᓟᒉᓌᓕᓊᓜᓜᒦᒋᓍᓜᓈᓌᓕᓛᓈᓌᓎᓕᓕᒋᒉᓜᓝᓢᓕᓎᒦᒋᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍᒖᓌᓘᓕᓘᓛᒣ") + this.ToHtmlColor(item.Color) + ClientScripts.StringDecoder.a("ᒋᒉᓝᒦᒋ") + alpha.ToString() + ClientScripts.StringDecoder.a("ᒋᒧᒥᒘᓍᓒᓟᒧ");

                System.Web.UI.WebControls.TableCell c2 = new System.Web.UI.WebControls.TableCell();
                // The second cell shows the item's text and gets one fixed style entry.
                c2.Text = item.Text;
                c2.Style[ClientScripts.StringDecoder.a("ᓌᓞᓛᓜᓘᓛ")] = ClientScripts.StringDecoder.a("ᓍᓎᓏᓊᓞᓕᓝ");

                // The row joins the table before its cells are added; cell order is the swatch
                // first, then the text.
                this.ColorTable.Rows.Add(newRow);
                newRow.Cells.Add(c1);
                newRow.Cells.Add(c2);
            }
        }

        /// <summary>
        /// Sets the control color.
        /// </summary>
        internal void SetControlColor()
        {
            // percent turns alpha (0–255) into a rough 0–100 transparency figure, truncated toward
            // zero. A=255 gives 0, A=128 gives (int)(100-50.196)=49, and A=0 gives 100.
            int percent = (int)(100 - this.Color.A / 2.55);
            // The scrollers get the raw 0–255 channel values, which GetControlColor reads back.
            this.scroller_alpha.Value = this.Color.A;
            this.scroller_red.Value = this.Color.R;
            this.scroller_green.Value = this.Color.G;
            this.scroller_blue.Value = this.Color.B;
            // BackColor takes RGB from Color; the two style entries below carry the alpha as
            // opacity.
            this.colorPanel.BackColor = this.Color;
            // This entry is built as a string with 100 - percent inserted. For A=128 that is 51.
            this.colorPanel.Style[ClientScripts.StringDecoder.a("ᓏᓒᓕᓝᓎᓛ")] = ClientScripts.StringDecoder.a("ᓊᓕᓙᓑᓊᒑᓘᓙᓊᓌᓒᓝᓢᒦ") + (100 - percent) + ClientScripts.StringDecoder.a("ᒒ");
            // This entry is the same opacity as a fraction: 1 - percent/100, so A=128 gives 0.51
            // and A=0 gives 0.
            this.colorPanel.Style[ClientScripts.StringDecoder.a("ᓘᓙᓊᓌᓒᓝᓢ")] = (1.0f - (percent / 100.0f)).ToString();
        }

        /// <summary>
        /// Gets the control color.
        /// </summary>
        /// <returns></returns>
        internal System.Drawing.Color GetControlColor()
        {
            // Each scroller value is cast to int and passed to Color.FromArgb, which throws
            // ArgumentException if any component falls outside 0–255.
            int red = (int)this.scroller_red.Value;
            int green = (int)this.scroller_green.Value;
            int blue = (int)this.scroller_blue.Value;
            int alpha = (int)this.scroller_alpha.Value;
            // The result carries only ARGB, with no name or known-colour identity. GetBestColor
            // can map such a value back to the matching named preset.
            return System.Drawing.Color.FromArgb(alpha, red, green, blue);
        }

        /// <summary>
        /// Converts color to RGB color string.
        /// </summary>
        /// <param name="c">The color.</param>
        /// <returns></returns>
        private string ToHtmlColor(System.Drawing.Color c)
        {
            // Only the exact Color.Empty value takes this branch. FromArgb(0) is not == Empty and
            // is formatted as a hex code.
            if (c == System.Drawing.Color.Empty)
            {
                return ClientScripts.StringDecoder.a("");
            }

            // Only R, G and B go into the format string, so alpha is dropped here, and the result
            // is lowercased.
            return string.Format(
                ClientScripts.StringDecoder.a("ᒌᓤᒙᒣᓁᒛᓦᓤᒚᒣᓁᒛᓦᓤᒛᒣᓁᒛᓦ"),
                c.R,
                c.G,
                c.B)
                .ToLower();
        }

        /// <summary>
        /// Render the control.
        /// </summary>
        /// <param name="writer">The writer to which to render.</param>
        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            // The table is rebuilt on every render so the highlighted row follows the current
            // Color.
            this.BuildColorTable();

            string fRight = string.Empty;
            // When right-to-left is off, the second format argument stays empty and adds nothing
            // to the outer markup.
            if (this.rightToLeft)
            {
                fRight = ClientScripts.StringDecoder.a("ᓍᓒᓛᓎᓌᓝᓒᓘᓗᒣᓛᓝᓕᒤ");
            }

            // The opening markup carries the ClientID and a format string filled with Width and
            // the right-to-left fragment. The matching closing fragment is written after
            // base.Render.
            writer.Write(ClientScripts.StringDecoder.a("ᒥᓍᓒᓟᒉᓒᓍᒦᒋ") + this.ClientID + string.Format(
                ClientScripts.StringDecoder.a("ᒋᒉᓜᓝᓢᓕᓎᒦᒋᓠᓒᓍᓝᓑᒣᓤᒙᓦᒤᒉᓑᓎᓒᓐᓑᓝᒣᒉᒛᒛᒙᓙᓡᒤᓤᒚᓦᒋᒉᓌᓕᓊᓜᓜᒦᒋᓍᓜᓈᓙᓛᓈᓙᓊᓐᓎᓜᒋᒧ"),
                this.Width,
                fRight));

            // One change handler and one click handler are shared by all four scrollers, each
            // built on the same getObjID prefix.
            string onChanged = this.getObjID(ClientScripts.StringDecoder.a("ᒗᓟᓊᓕᓒᓍᓊᓝᓎᒑᓝᓑᓒᓜᒒᒤ"));
            string onclick = this.getObjID(ClientScripts.StringDecoder.a("ᒗᓞᓙᓍᓊᓝᓎᒬᓘᓕᓘᓛᒹᓊᓗᓎᓕᒑᓝᓑᓒᓜᒒᒤ"));
            // These attributes must be set before base.Render writes the scrollers, or they would
            // not appear in the output.
            this.scroller_alpha.Attributes[ClientScripts.StringDecoder.a("ᓘᓗᓋᓕᓞᓛ")] = onChanged;
            this.scroller_red.Attributes[ClientScripts.StringDecoder.a("ᓘᓗᓋᓕᓞᓛ")] = onChanged;
            this.scroller_green.Attributes[ClientScripts.StringDecoder.a("ᓘᓗᓋᓕᓞᓛ")] = onChanged;
            this.scroller_blue.Attributes[ClientScripts.StringDecoder.a("ᓘᓗᓋᓕᓞᓛ")] = onChanged;

            this.scroller_alpha.Attributes[ClientScripts.StringDecoder.a("ᓘᓗᓌᓑᓊᓗᓐᓎ")] = onclick;
            this.scroller_red.Attributes[ClientScripts.StringDecoder.a("ᓘᓗᓌᓑᓊᓗᓐᓎ")] = onclick;
            this.scroller_green.Attributes[ClientScripts.StringDecoder.a("ᓘᓗᓌᓑᓊᓗᓐᓎ")] = onclick;
            this.scroller_blue.Attributes[ClientScripts.StringDecoder.a("ᓘᓗᓌᓑᓊᓗᓐᓎ")] = onclick;

            // Each scroller gets the same Chart reference, null if Chart was never set.
            this.scroller_alpha.Chart = this.chart;
            this.scroller_red.Chart = this.chart;
            this.scroller_green.Chart = this.chart;
            this.scroller_blue.Chart = this.chart;

            // The OK handler places ColorEditorID between two fixed fragments, so the current ID
            // is baked into the script at render time.
            this.okButton.Attributes[ClientScripts.StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = this.getObjID(ClientScripts.StringDecoder.a("ᒗᓊᓙᓙᓕᓢᒑᒐ") + this.ColorEditorID + ClientScripts.StringDecoder.a("ᒐᒒᒤ"));
            // The cancel handler is a fixed call on the same client object prefix.
            this.cancelButton.Attributes[ClientScripts.StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = this.getObjID(ClientScripts.StringDecoder.a("ᒗᓌᓕᓘᓜᓎᒑᒒᒤ"));

            // Scroller values and panel styles are set here, just before the children are written,
            // so the output reflects the current Color.
            this.SetControlColor();
            // Default CSS classes are applied recursively after the table and attributes are in
            // place, so the newly built rows are covered too.
            ChartCommands.ChartWebHelpers.ApplyDefaultCssClassRecursive(this);

            // The base render writes the child controls inside the markup opened above.
            base.Render(writer);
            // A fixed closing fragment follows the child output and pairs with the opening markup
            // written before base.Render.
            writer.Write(ClientScripts.StringDecoder.a("ᒥᒘᓍᓒᓟᒧ"));
        }

        /// <summary>
        /// Handles the page load.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
