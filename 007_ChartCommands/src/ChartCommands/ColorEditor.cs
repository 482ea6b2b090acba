using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dundas.Olap;
using Dundas.Olap.WebUIControls;
using System.Drawing;

namespace ChartCommands
{
	/// <summary>
	/// Color editor web control.
	/// </summary>
	[
	DefaultProperty("Color"), 
	ToolboxData("<{0}:DundasColorEditor runat=server width=\"100px\"></{0}:DundasColorEditor>")
	]
	internal class ColorEditor : WebControl
	{
		#region FIELDS AND PROPERTIES

		private Chart _chartToUpdate;

		#region COLOR PROPERTIES

		/// <summary>
		/// Selected color
		/// </summary>
		public Color SelectedColor
		{
			get 
			{
				// Return the color from the ViewState object, if it is set
				if (this.ViewState[StringDecoder.a("ᒬᓘᓕᓘᓛ")] != null)
				{
					return (System.Drawing.Color)this.ViewState[StringDecoder.a("ᒬᓘᓕᓘᓛ")];
				}
				else
				{
					return System.Drawing.Color.Empty;
				}

			}

			set 
			{ 
				// Set the color property
				this.ViewState[StringDecoder.a("ᒬᓘᓕᓘᓛ")]=value; 
			}
		}

		#endregion

		#region UPDATE SERVER CONTROL PROPERTY STRING

		/// <summary>
		/// Value text of the hidden field
		/// </summary>
		public string ValueText
		{
			get 
			{
				// Return the text from the ViewState object, if it is set
				if (this.ViewState[StringDecoder.a("ᒸᓗᒿᓊᓕᓞᓎᒬᓑᓊᓗᓐᓎ")] != null)
				{
					return (string)this.ViewState[StringDecoder.a("ᒸᓗᒿᓊᓕᓞᓎᒬᓑᓊᓗᓐᓎ")];
				}
				else
				{
					return StringDecoder.a("");
				}

			}

			set 
			{ 
				// Set the text property
				this.ViewState[StringDecoder.a("ᒸᓗᒿᓊᓕᓞᓎᒬᓑᓊᓗᓐᓎ")]=value;
			}
		}

		#endregion

		#region CHART TO UPDATE PROPERTY

		/// <summary>
		/// Chart to update
		/// </summary>
		public Chart LinkedChart
		{
			get { return this._chartToUpdate;  }
			set { this._chartToUpdate = value; }
		}

		#endregion

		#endregion

		#region COLOR CONVERSION

		internal static Color ParseColor(string colorString)
		{
			// values are comma separated
			string[] colorComponents=colorString.Split(new char[]{','});
 
			if(colorComponents.Length==4)
			{
				// Construct Color object
				Color color=Color.FromArgb(Int32.Parse(colorComponents[0]),
					Int32.Parse(colorComponents[1]),
					Int32.Parse(colorComponents[2]),
					Int32.Parse(colorComponents[3]));

				// if color is transparent black, set it to Empty
				if(color.ToArgb()==0)
				{
					return Color.Empty;
				}

				// return color object
				return color;
			}
			else
			{
				return Color.Empty;
			}
		}

		/// <summary>
		/// Converts a color to its string form
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		internal static string FormatColor(Color color)
		{
			return String.Format(StringDecoder.a("ᓤᒙᓦᒕᓤᒚᓦᒕᓤᒛᓦᒕᓤᒜᓦ"),color.A,color.R,color.G ,color.B);
		}

		#endregion

		#region PROTECTED OVERRIDE METHODS

		protected override void CreateChildControls()
		{
			base.CreateChildControls();

			Attributes[StringDecoder.a("ᓌᓎᓕᓕᓙᓊᓍᓍᓒᓗᓐ")]=StringDecoder.a("ᒙᓙᓡ");
			Attributes[StringDecoder.a("ᓌᓎᓕᓕᓜᓙᓊᓌᓒᓗᓐ")]=StringDecoder.a("ᒙᓙᓡ");

			// ADD child controls to page
			TableRow mainRow=new TableRow();
			Controls.Add(mainRow);

			TableCell previewCell=new TableCell();
			mainRow.Cells.Add(previewCell);

			// Hidden field for color
			HtmlInputHidden colorHidden=new HtmlInputHidden();
			previewCell.Controls.Add(colorHidden);
			colorHidden.ID=this.ID+StringDecoder.a("ᒿᓊᓕᓞᓎ");

			if(ValueText!=string.Empty)
			{
				colorHidden.Attributes[StringDecoder.a("ᓘᓗᓌᓑᓊᓗᓐᓎ")]=ValueText;
			}

			colorHidden.Value=FormatColor(this.SelectedColor);

			// Color preview
			Panel colorPreview=new Panel();
			previewCell.Controls.Add(colorPreview);
			previewCell.CssClass=StringDecoder.a("ᓍᓜᓈᓙᓙᓈᓌᓝᓛᓕᓋ");
			colorPreview.ID=this.ID+StringDecoder.a("ᒭᓒᓜᓙᓕᓊᓢ");

			int BorderSize=(int)(100 - this.SelectedColor.A / 2.55);

			colorPreview.Style[StringDecoder.a("ᓏᓒᓕᓝᓎᓛ")]=StringDecoder.a("ᓊᓕᓙᓑᓊᒑᓘᓙᓊᓌᓒᓝᓢᒦ")+(100f-BorderSize).ToString()+StringDecoder.a("ᒒ");
			colorPreview.Style[StringDecoder.a("ᓘᓙᓊᓌᓒᓝᓢ")]=(1f-(BorderSize/100f)).ToString();
			colorPreview.Style[StringDecoder.a("ᓖᓊᓛᓐᓒᓗᒖᓕᓎᓏᓝ")]=StringDecoder.a("ᒜᓙᓡ");
			colorPreview.Style[StringDecoder.a("ᓖᓊᓛᓐᓒᓗᒖᓛᓒᓐᓑᓝ")]=StringDecoder.a("ᒜᓙᓡ");
			colorPreview.BackColor=this.SelectedColor;
			colorPreview.CssClass=StringDecoder.a("ᓍᓜᓈᓙᓛᓈᓙᓊᓐᓎᓜ");
			colorPreview.Controls.Add(new LiteralControl(StringDecoder.a("ᒏᓗᓋᓜᓙᒤ")));


			// Spacer cell
			TableCell spacerCell=new TableCell();
			mainRow.Cells.Add(spacerCell);
			spacerCell.Width=new Unit(16,UnitType.Pixel);

			// Color button
			HtmlInputButton colorButton=new HtmlInputButton();
			colorButton.Style[StringDecoder.a("ᓠᓒᓍᓝᓑ")]=StringDecoder.a("ᒛᒙᓙᓡ");
			colorButton.Style[StringDecoder.a("ᓙᓊᓍᓍᓒᓗᓐᒖᓕᓎᓏᓝ")]=StringDecoder.a("ᒛᓙᓡ");
			colorButton.Style[StringDecoder.a("ᓙᓊᓍᓍᓒᓗᓐᒖᓛᓒᓐᓑᓝ")]=StringDecoder.a("ᒛᓙᓡ");
			colorButton.ID=this.ID+StringDecoder.a("ᒹᓘᓙᓞᓙᒫᓝᓗ");
			colorButton.Value=StringDecoder.a("ᒗᒗᒗ");
			colorButton.Disabled=!this.Enabled;
			colorButton.Attributes[StringDecoder.a("ᓌᓕᓊᓜᓜ")]=StringDecoder.a("ᓍᓜᓈᓙᓛᓈᓙᓊᓐᓎᓜ");

			// Call back

			if(this.LinkedChart != null)
			{
				String clientScriptFormatString=StringDecoder.a("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓌᓊᓕᓕᒬᓕᓛᒭᓕᓐᒑᓎᓟᓎᓗᓝᒕᒐᓤᒙᓦᒐᒕᒐᓤᒚᓦᒐᒕᒐᓤᒛᓦᒐᒒᒤ");

				// Build color string
				String clientScriptString=
					String.Format(clientScriptFormatString,this.LinkedChart.UniqueID, ChartCallbackManager.ChartCallbackKeyword+StringDecoder.a("ᓌᓕᓛᓍᓕᓐᒣᒣ")  ,this.ClientID);

				colorButton.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")]=clientScriptString;
			}

			spacerCell.Controls.Add(colorButton);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			
			this.EnsureChildControls();

			// force this control to be always enabled so the buttons are always enabled
			bool enabled=this.Enabled;
			this.Enabled=true;

			base.Render(writer);

			this.Enabled=enabled;

		}

		public ColorEditor():base(HtmlTextWriterTag.Table)
		{
		}

		#endregion PROTECTED METHODS
	}

}
