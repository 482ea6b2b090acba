using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dundas.Olap.WebUIControls;

namespace Dundas.Olap.WebUIControls.Ajax
{
    [ToolboxData("<{0}:DundasFontEditor runat=server width=\"100px\"></{0}:DundasFontEditor>")]
    [DefaultProperty("DialogFont")]
    internal class DundasFontEditor : System.Web.UI.WebControls.WebControl
    {
        private Chart chart;

        /// <summary>
        /// Default COR
        /// </summary>
        public DundasFontEditor()
            : base(HtmlTextWriterTag.Table)
        { }

        /// <summary>
        /// Gets Font object selected in the 
        /// popup font editor dialog.
        /// </summary>
        [
        DefaultValue(""),
        NotifyParentProperty(true),
        Browsable(true),
        ]
        public Font DialogFont
        {
            get
            {
                if (this.ViewState["DialogFont"] != null)
                {
                    return (Font)this.ViewState["DialogFont"];
                }
                return EmptyFont;
            }

            set
            {
                this.ViewState["DialogFont"] = value;
            }
        }

        /// <summary>
        /// JavaScript code to executed before 
        /// updating the font with the selected one.
        /// </summary>
        [
        DefaultValue(""),
        Browsable(true),
        NotifyParentProperty(true),
        ]
        public string OnValueChangeScript
        {
            get
            {
                if (this.ViewState["OnValueChangeScript"] != null)
                {
                    return (string)this.ViewState["OnValueChangeScript"];
                }
                return "";
            }

            set
            {
                this.ViewState["OnValueChangeScript"] = value;
            }
        }

        [Browsable(false)]
        public Chart Chart
        {
            set
            {
                chart = value;
            }
            get
            {
                return chart;
            }
        }

        #region Render-related Methods

        /// <summary>
        /// Returns the default font or, if it can't be created, the first installed font family at 8pt.
        /// </summary>
        internal static Font EmptyFont
        {
            get
            {
                try
                {
                    return new Font("Arial", 8.0f);
                }
                catch
                { }
                return new Font(FontFamily.Families[0], 8.0f);
            }
        }

        /// <summary>
        /// Converts a given string to a Font object or 
        /// returns the default font if invalid string is passed.
        /// </summary>
		/// <param name="input">String with font description</param>
        internal static Font String2Font(string input)
        {
            try
            {
                return (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(input);
            }
            catch
            { }
            return EmptyFont;
        }

		/// <summary>
		/// Converts a given Font object to a unamiguous string.
		/// </summary>
		/// <param name="input">Font object to convert</param>
		internal static string Font2String(Font input)
		{
			return TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(input);
		}

        /// <summary>
        /// Creates the control
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            Attributes["cellpadding"] = "0";
            Attributes["cellspacing"] = "0";

            TableRow topRow = new TableRow();
            this.Controls.Add(topRow);

            TableCell fontCell = new TableCell();
            topRow.Cells.Add(fontCell);

            // The hidden field containing Font representation
            HtmlInputHidden inputHiddenFont = new HtmlInputHidden();
            fontCell.Controls.Add(inputHiddenFont);
            inputHiddenFont.ID = this.ID + "Hidden";
            inputHiddenFont.Value = Font2String(DialogFont);

            if (this.OnValueChangeScript != String.Empty)
            {
                inputHiddenFont.Attributes["onchange"] = OnValueChangeScript;
            }

            // Create the control as a panel with given text
            Panel textPanel = new Panel();
            fontCell.Controls.Add(textPanel);
            fontCell.CssClass = "EditControlValueCell";

            textPanel.ID = this.ID + "Static";
            textPanel.CssClass = "EditControlValuePanel";

            // This syle adjusts the maximal size of the panel
            textPanel.Style["OVERFLOW-Y"] = "hidden";
            textPanel.Style["OVERFLOW-X"] = "hidden";

            // Calculate the textPanel width
            string value = inputHiddenFont.Value;
            textPanel.Width = (Unit)Math.Max(0, (int)Width.Value - 12 - 16);

            // This style is vital as it makes sure the text will fit into
            // the panel
            textPanel.Style["WHITE-SPACE"] = "nowrap";
            textPanel.Style["PADDING-BOTTOM"] = "0px";
            textPanel.Controls.Add(new LiteralControl(value));

            // Create the cell for the button
            TableCell buttonCell = new TableCell();
            topRow.Cells.Add(buttonCell);
            buttonCell.Width = new Unit(16, UnitType.Pixel);

            // The button bring's up the "Show Font Dialog" page
            HtmlInputButton inputButton = new HtmlInputButton();
            inputButton.Style["WIDTH"] = "16px";
            inputButton.Style["HEIGHT"] = "16px";
            inputButton.Style["PADDING-BOTTOM"] = "0px";

            inputButton.ID = this.ID + "Button";
            inputButton.Value = "...";
            inputButton.Disabled = !this.Enabled;
            inputButton.Attributes["class"] = "EditControlValuePanel";

            if (chart != null)
            {
                string onClickScript = String.Format
                (
                @" 
				url = Dundas.Olap.WebUIControls.ChartCallbackManager.AddCallbackToUrl(
					'{0}', 
					Dundas.Olap.WebUIControls.ChartCallbackManager.afp + '_dafe',
					document.getElementById('{2}Hidden').value
				);
				res = Dundas.Olap.WebUIControls.ChartEditorLinkUtil.PopupCompareControl(url, 
					document.getElementById('{2}Hidden').value, 
					350, 
					380, 
					'Help', 
					'help.aspx',
					true, 
					false, 
					false, 
					false, 
					true, 
					true, 
					true, 
					true, 
					true, 
					'deFont', 
					Dundas.Olap.WebUIControls.ChartEditorLinkUtil.GetTheme());
				if (res != null) {{ 
					var fld = document.getElementById('{2}Hidden');
					fld.value = res.value;
					if (fld.onchange) fld.onchange();
					return false;
				}}", 
                chart.UniqueID, ChartCallbackManager.CommandPrefix + "_dafe", ClientID
                );
                inputButton.Attributes["onClick"] = onClickScript;
            }

            buttonCell.Controls.Add(inputButton);
        }

        /// <summary>
        /// Constructs a Label for displaying the font property and a button which
        /// displays a font dialog for selecting the new font.
        /// </summary>
        /// <param name="writer">Writer to populate with HTML</param>
        protected override void Render(HtmlTextWriter writer)
        {
            this.EnsureChildControls();// vital if this method is not called...
            bool wasEnabled = this.Enabled;// in case the control is disabled
            this.Enabled = true;

            base.Render(writer);

            this.Enabled = wasEnabled;
        }
        #endregion
    }
}
