/*
 * Builds and renders a font-picking dialog on the server, driven by one font value kept in view
 * state. During Render, that font selects the matching family and size entries and sets the four
 * style checkboxes. Render also wires the color and close buttons to calls on a client-side object
 * whose name comes from getObjID. OnPreRender registers a startup script that creates that object
 * from the preview panel's trimmed client ID. The Chart reference is optional and only changes the
 * display text of the family entries.
 */
namespace Dundas.Olap.WebUIControls.Ajax
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Text;
	using System.Drawing.Design;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Resources;

	/// <summary>
	/// Font selector dialog box
	/// </summary>
	internal class FontSelectorDlgClassControl : ChartCommands.FontDialogControlBase
	{
		#region Fields

		// Caption string
		string			caption = ChartCommands.StringDecoder.Decode("ᒯᓘᓗᓝ");

		// Determines the UI should be displayed right-to-left or not
		bool rightToLeft = false;

		// Reference to current chart control
		Chart chart = null;
		#endregion // Fields

		#region Event handlers

		/// <summary>
		/// Page load event handler
		/// </summary>
		/// <param name="sender">Sender control</param>
		/// <param name="e">Event args</param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#endregion // Event handlers

		#region Properties


		/// <summary>
		/// Gets or sets the caption of the dialog
		/// </summary>
		[DefaultValue("Font")]
		[Browsable(false)]
		public string Caption
		{
			get
			{
				return this.caption;
			}
			set
			{
				this.caption = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether selector is right-to-left
		/// </summary>
		[DefaultValue(false)]
		[Browsable(false)]
		public bool RightToLeft
		{
			get
			{
				return this.rightToLeft;
			}
			set
			{
				this.rightToLeft = value;
			}
		}

		/// <summary>
		/// Gets or sets font of the dialog
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[Browsable(true)]
		public System.Drawing.Font DialogFont
		{
			get
			{
				// When view state holds nothing, every read builds a new 8-point font, so the
				// default is never written back. Only assigning through the setter stores a font
				// that survives postbacks.
				if (this.ViewState[ChartCommands.StringDecoder.Decode("ᒭᓒᓊᓕᓘᓐᒯᓘᓗᓝ")] == null)
				{
					return new System.Drawing.Font(ChartCommands.StringDecoder.Decode("ᒽᓊᓑᓘᓖᓊ"),8);
				}
				else
				{
					return (System.Drawing.Font)this.ViewState[ChartCommands.StringDecoder.Decode("ᒭᓒᓊᓕᓘᓐᒯᓘᓗᓝ")];
				}
			}
			set
			{
				this.ViewState[ChartCommands.StringDecoder.Decode("ᒭᓒᓊᓕᓘᓐᒯᓘᓗᓝ")] = value;
			}
		}

		/// <summary>
		/// Gets or sets color editor ID
		/// </summary>
		[DefaultValue("")]
		[Browsable(false)]
		public string ColorEditorID
		{
			get
			{
				// An unset ID reads as an empty string, which Render then places as-is into the
				// color button's client call.
				if (this.ViewState[ChartCommands.StringDecoder.Decode("ᒬᓘᓕᓘᓛᒮᓍᓒᓝᓘᓛᒲᒭ")] == null)
				{
					return String.Empty;
				}
				else
				{
					return (string)this.ViewState[ChartCommands.StringDecoder.Decode("ᒬᓘᓕᓘᓛᒮᓍᓒᓝᓘᓛᒲᒭ")];
				}
			}
			set
			{
				this.ViewState[ChartCommands.StringDecoder.Decode("ᒬᓘᓕᓘᓛᒮᓍᓒᓝᓘᓛᒲᒭ")] = value;
			}
		}

		/// <summary>
		/// Reference to current chart control
		/// </summary>
		[Browsable(false)]
		public Chart Chart
		{
			get
			{
				return this.chart;
			}
			set
			{
				this.chart = value;
			}
		}

		#endregion // Properties


		/// <summary>
		/// Builds the client-side initialization script
		/// </summary>
		/// <returns>Return JavaScript string</returns>
		internal string GetInitialzeScript()
		{
			// The panel's client ID has its last three characters cut off, and the script receives
			// this shortened ID. A ClientID shorter than three characters makes Substring throw
			// ArgumentOutOfRangeException.
			string dialogPanelID = this.PreviewPanel.ClientID;
			dialogPanelID = dialogPanelID.Substring(0,dialogPanelID.Length - 3 );
			// Joins the client object name, fixed script fragments and the trimmed panel ID into
			// the single statement that OnPreRender registers.
			return ChartCommands.StringDecoder.Decode("ᓠᓒᓗᓍᓘᓠᒗ") + this.getObjID(string.Empty) + ChartCommands.StringDecoder.Decode("ᒉᒦᒉᓗᓎᓠᒉᒭᓞᓗᓍᓊᓜᒼᓎᓕᓎᓌᓝᒯᓘᓗᓝᒸᓋᓓᒑᒐ") + dialogPanelID + ChartCommands.StringDecoder.Decode("ᒐᒒᒤ");
		}

		/// <summary>
		/// OnPreRender override
		/// </summary>
		/// <param name="e">Argument object</param>
		protected override void OnPreRender(EventArgs e)
		{
			// Make sure that we have reference to the Page
			if( this.Page != null )
			{
				// Get the client script object
				ClientScriptManager clientScript = this.Page.ClientScript;

				// Register client-side script
				clientScript.RegisterStartupScript(typeof(ColorSelectorDlgClassControl) , this.UniqueID + ChartCommands.StringDecoder.Decode("ᒸᓋᓓ") , this.GetInitialzeScript(), true);
			}

			// Invoke base method
			base.OnPreRender (e);
		}

		/// <summary>
		/// Retuns object ID of the javasciprt method
		/// </summary>
		/// <param name="method">Method name</param>
		/// <returns>ID of javascript method</returns>
		private string getObjID(string method)
		{
			// Appends a fixed suffix and the given text to the ClientID. With an empty argument
			// the result is the bare client object name used in the startup script. With method
			// text it becomes a call on that object.
			return this.ClientID + ChartCommands.StringDecoder.Decode("ᒸᓋᓓ") + method;
		}

		/// <summary>
		/// Render event handler
		/// </summary>
		/// <param name="writer">HtmlTextWriter object</param>
		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			// Update Font family list
			this.FontFamilyList.Items.Clear();
			// The font is read once, so the family list, checkboxes and size list all follow the
			// same value, including the built default.
			Font currentMenuFont = this.DialogFont;
			// FontFamily.Families lists the families installed on the server, not in the browser.
			foreach ( System.Drawing.FontFamily fm in System.Drawing.FontFamily.Families )
			{
				// Create list item
				string itemText = fm.Name;
				if(this.chart != null)
				{
					// Only the visible text is translated, and the item value stays the family
					// name, so posted values remain real family names.
					itemText = this.chart.UI.GetTranslatedValue(this.FontFamilyList, fm.Name);
				}
				ListItem item = new ListItem(itemText, fm.Name); 

				// Check current font
				if(fm.Name == currentMenuFont.FontFamily.Name)
				{
					// The match is an exact, case-sensitive name comparison. If no installed
					// family matches, this loop selects no item.
					item.Selected = true;
				}

				// Add item to the list
				this.FontFamilyList.Items.Add(item);
			}

			// Set Font style checkboxes
			BoldCheckBox.Checked		= currentMenuFont.Bold;
			ItalicCheckBox.Checked		= currentMenuFont.Italic;
			UnderlineCheckBox.Checked	= currentMenuFont.Underline;
			StrikeoutCheckBox.Checked	= currentMenuFont.Strikeout;

			// Set font size value
			ListItem fontSize = this.FontSizeList.Items.FindByText(((int)currentMenuFont.Size).ToString());
			// The size is truncated before the text lookup, so 8.5 becomes "8". If no item has
			// that text, the existing selection is left unchanged.
			if(fontSize != null)
			{
				fontSize.Selected = true;
			}

			// Associate color editor
			this.SelectColorButton.Attributes[ChartCommands.StringDecoder.Decode("ᓘᓗᓌᓕᓒᓌᓔ")] = this.getObjID(ChartCommands.StringDecoder.Decode("ᒗᓊᓙᓙᓕᓢᒑᒐ") + this.ColorEditorID + ChartCommands.StringDecoder.Decode("ᒐᒒᒤ"));
			// Both buttons call methods on the client object named by getObjID. The color button
			// passes ColorEditorID, so the linked editor must be set before Render runs.
			this.CloseButton.Attributes[ChartCommands.StringDecoder.Decode("ᓘᓗᓌᓕᓒᓌᓔ")] = this.getObjID(ChartCommands.StringDecoder.Decode("ᒗᓌᓕᓘᓜᓎᒑᒒᒤ"));

			// Add custom attributes
			ChartCommands.ChartWebHelpers.ApplyDefaultCssClassRecursive(this);

			// Handle right-to-left UI
			if(this.rightToLeft)
			{
				// These styles are queued on the writer before base.Render, which attaches them to
				// the next tag the writer begins.
				writer.AddStyleAttribute(System.Web.UI.HtmlTextWriterStyle.Direction, ChartCommands.StringDecoder.Decode("ᓛᓝᓕ"));
				writer.AddStyleAttribute(System.Web.UI.HtmlTextWriterStyle.TextAlign, ChartCommands.StringDecoder.Decode("ᓛᓒᓐᓑᓝ"));
			}

			// Invoke base method
			base.Render (writer);
		}
	}
}
