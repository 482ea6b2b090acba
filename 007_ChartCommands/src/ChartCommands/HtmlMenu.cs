using System.Collections.Generic;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dundas.Olap;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Html color helper.
	/// </summary>
	internal class ColorMath
	{
		/// <summary>
		/// Scales the brightness of a color by a factor.
		/// </summary>
		/// <param name="color">The color to change.</param>
		/// <param name="percent">The factor by which the brightness is multiplied.</param>
		/// <returns>The new color.</returns>
		internal static Color ScaleBrightness(Color color, float percent)
		{
			//Convert to HSV
			HsvColor hsv = ColorMath.ColorToHsv(color);
			hsv.Value = (int)((float)hsv.Value * percent);

			//Convert to RGB
			return ColorMath.ToColor(hsv);
		}

		/// <summary>
		/// Converts HSV to RGB.
		/// </summary>
		/// <param name="hue">Hue value in HSV color space (0 to 255).</param>
		/// <param name="saturation">Saturation value in HSV color space (0 to 255).</param>
		/// <param name="value">Value in HSV color space. (0 to 255).</param>
		/// <returns>Value in RGB color space.</returns>
		internal static RgbColor HsvComponentsToRgb(int hue, int saturation, int value)
		{
			return HsvToRgb(new HsvColor(hue, saturation, value));
		}

		/// <summary>
		/// Converts HSV to a color.
		/// </summary>
		/// <param name="color">Value in HSV color space.</param>
		/// <returns>Color converted from HSV.</returns>
		internal static Color ToColor(HsvColor color)
		{
			RgbColor rgb = HsvToRgb(color);
			return Color.FromArgb(rgb.Red, rgb.Green, rgb.Blue);
		}

		/// <summary>
		/// Converts HSV to RGB.
		/// </summary>
		/// <param name="hue">Hue value in HSV color space (0 to 255).</param>
		/// <param name="saturation">Saturation value in HSV color space (0 to 255).</param>
		/// <param name="value">Value in HSV color space. (0 to 255).</param>
		/// <returns>Value in RGB color space.</returns>
		internal static Color HsvToColor(int hue, int saturation, int value)
		{
			return ToColor(new HsvColor(hue, saturation, value));
		}

		/// <summary>
		/// Converts RGB color to HSV color.
		/// </summary>
		/// <param name="color">RGB color.</param>
		/// <returns>HSV color.</returns>
		internal static HsvColor ColorToHsv(Color color)
		{
			return RgbToHsv(new RgbColor(color.R, color.G, color.B));
		}

		/// <summary>
		/// Converts HSV to RGB.
		/// </summary>
		/// <param name="color">Value in HSV color space.</param>
		/// <returns>Value in RGB color space.</returns>
		internal static RgbColor HsvToRgb(HsvColor color)
		{
			double r = 0;
			double g = 0;
			double b = 0;

			double hue = (double)color.Hue / (double)255 * 360;
			hue = hue % 360;

			double saturation = (double)color.Saturation / (double)255;
			double value = (double)color.Value / (double)255;

			if (saturation == 0)
			{
				r = value;
				g = value;
				b = value;
			}
			else
			{
				double p, q, t, fractionalSector;
				int sectorNumber;
				double sectorPos;

				// The color wheel is divided into 60 degree sectors
				sectorPos = hue / 60;
				sectorNumber = (int)(System.Math.Floor(sectorPos));

				// get fractional part of sector
				fractionalSector = sectorPos - sectorNumber;

				// calculate values for the three axes of the color. 
				p = value * (1.0F - saturation);
				q = value * (1.0F - (saturation * fractionalSector));
				t = value * (1.0F - (saturation * (1.0F - fractionalSector)));

				// assign to the rgb array depending on the sector we're in.
				switch (sectorNumber)
				{
					case 0:
						r = value;
						g = t;
						b = p;
						break;

					case 1:
						r = q;
						g = value;
						b = p;
						break;

					case 2:
						r = p;
						g = value;
						b = t;
						break;

					case 3:
						r = p;
						g = q;
						b = value;
						break;

					case 4:
						r = t;
						g = p;
						b = value;
						break;

					case 5:
						r = value;
						g = p;
						b = q;
						break;
				}
			}

			return new RgbColor((int)(r * 255), (int)(g * 255), (int)(b * 255));
		}

		/// <summary>
		/// Converts RGB color space to HSV color space.
		/// </summary>
		/// <param name="color">RGB color to convert.</param>
		/// <returns>HSV color converted from RGB color.</returns>
		internal static HsvColor RgbToHsv(RgbColor color)
		{
			// Scale RGB colors to the range 0 to 1
			double red = (double)color.Red / 255;
			double green = (double)color.Green / 255;
			double blue = (double)color.Blue / 255;

			// Calculate max and min of RGB
			double min = (double)(System.Math.Min(System.Math.Min(red, green), blue));
			double val = (double)System.Math.Max(System.Math.Max(red, green), blue);

			// Calculate delta between max and min
			double delta = val - min;

			// Saturation becomes 0 when value is 0 or when minimal value and maximal value
			// are identical
			double sat = 0;
			double hue = 0;
			if (val == 0 || delta == 0)
			{
				sat = 0;
				hue = 0;
			}
			else
			{
				// Calculate saturation
				sat = delta / val;

				if (red == val)
				{
					// between yellow & magenta
					hue = (double)(green - blue) / delta;
				}
				else if (green == val)
				{
					// between cyan & yellow
					hue = 2 + ((double)(blue - red) / delta);
				}
				else
				{
					// between magenta & cyan
					hue = 4 + ((double)(red - green) / delta);
				}
			}

			// Convert to degrees first (360 degrees in hue ring, but it's values were divided
			// by 6, we need to multiply it by 60 first)
			hue *= 60;

			// Make sure it's positive value
			if (hue < 0)
			{
				hue += 360;
			}

			// Return hue [0-255], Saturation [0-255], Value [0-255]
			return new HsvColor((int)(hue / (double)360 * 255), (int)(sat * 255), (int)(val * 255));
		}

		internal struct RgbColor
		{
			/// <summary>
			/// Initializes a new instance of the RgbColor structure.
			/// </summary>
			/// <param name="red">Red color.</param>
			/// <param name="green">Green color.</param>
			/// <param name="blue">Blue color.</param>
			internal RgbColor(int red, int green, int blue)
			{
				// Make sure that there is no red, green or blue value
				// that is less than 0 or more than 255
				this.Red = System.Math.Max(System.Math.Min(red, 255), 0);
				this.Green = System.Math.Max(System.Math.Min(green, 255), 0);
				this.Blue = System.Math.Max(System.Math.Min(blue, 255), 0);
			}

			/// <summary>Red color.</summary>
			internal int Red;
			/// <summary>Green color.</summary>
			internal int Green;
			/// <summary>Blue color.</summary>
			internal int Blue;
		}

		internal struct HsvColor
		{
			/// <summary>
			/// HSV struct contructor
			/// </summary>
			/// <param name="h">Hue</param>
			/// <param name="s">Saturation</param>
			/// <param name="v">Value</param>
			internal HsvColor(int h, int s, int v)
			{
				this.Hue = h;
				this.Saturation = s;
				this.Value = v;
			}

			/// <summary>Hue</summary>
			internal int Hue;
			/// <summary>Saturation</summary>
			internal int Saturation;
			/// <summary>Value</summary>
			internal int Value;
		}
	}

	/// <summary>
	/// Contains the styling and script information for a drop-down menu item.
	/// </summary>
	internal class MenuItem
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		internal MenuItem()
		{
		}

		/// <summary>
		/// Constructor for MenuItem.
		/// </summary>
		/// <param name="text">Text to display to user.</param>
		/// <param name="description">Alternative text description for HTML Image.</param>
		/// <param name="imageUrl">URL of Image to display.</param>
		/// <param name="clickClientScript">Javascript code to invoke when item is clicked.</param>
		internal MenuItem(string text, string description, string imageUrl, string clickClientScript)
		{
			this.m_text = text;
			this.m_description = description;
			this.m_imageUrl = imageUrl;
			this.m_clickClientScript = clickClientScript;
		}

		/// <summary>
		/// Constructor for MenuItem.
		/// </summary>
		/// <param name="text">Text to display to user.</param>
		/// <param name="description">Alternative text description for HTML Image.</param>
		/// <param name="imageUrl">URL of Image to display.</param>
		/// <param name="clickClientStcript">Javascript code to invoke when item is clicked.</param>
		/// <param name="enabled">Item should be enabled.</param>
		/// <param name="selected">Item should be selected.</param>
		internal MenuItem(string text, string description, string imageUrl, string clickClientStcript, bool enabled, bool selected) : this (text, description, imageUrl, clickClientStcript)
		{
			this.m_enabled = enabled;
			this.m_selected = selected;
		}

		/// <summary>
		/// Text to display to user.
		/// </summary>
		internal string Text
		{
			get
			{
				return this.m_text;
			}
			set
			{
				this.m_text = value;
			}
		}

		/// <summary>
		/// Alternative text description for HTML Image.
		/// </summary>
		internal string Description
		{
			get
			{
				return this.m_description;
			}
			set
			{
				this.m_description = value;
			}
		}

		/// <summary>
		/// Item should be enabled.
		/// </summary>
		internal bool Enabled
		{
			get
			{
				return this.m_enabled;
			}
			set
			{
				this.m_enabled = value;
			}
		}

		/// <summary>
		/// Item should be selected.
		/// </summary>
		internal bool Selected
		{
			get
			{
				return this.m_selected;
			}
			set
			{
				this.m_selected = value;
			}
		}

		/// <summary>
		/// URL of Image to display.
		/// </summary>
		internal string ImageUrl
		{
			get
			{
				return this.m_imageUrl;
			}
			set
			{
				this.m_imageUrl = value;
			}
		}

		/// <summary>
		/// Javascript code to invoke when item is clicked.
		/// </summary>
		internal string ClickScript
		{
			get
			{
				return this.m_clickClientScript;
			}
			set
			{
				this.m_clickClientScript = value;
			}
		}

		/// <summary>
		/// A collection of sub-menu items.
		/// </summary>
		internal List<MenuItem> Children
		{
			get
			{
				return this.m_menuItems;
			}
		}

		/// <summary>
		/// Value indicating whether the sub-menu items are rendered as a grid of icons.
		/// </summary>
		internal bool Expanded
		{
			get
			{
				return this.m_expanded;
			}
			set
			{
				this.m_expanded = value;
			}
		}

		/// <summary>
		/// Returns whether the current item should be treated as a separator.
		/// </summary>
		internal bool IsSeparator()
		{
			return this.Text.StartsWith(StringDecoder.a("ᒖᒖᒖ"));
		}

		private bool m_enabled;
		private bool m_selected;
		private bool m_expanded;
		private string m_text = StringDecoder.a("ᒖᒖᒖ");
		private string m_description = string.Empty;
		private string m_imageUrl = string.Empty;
		private string m_clickClientScript = string.Empty;
		private List<MenuItem> m_menuItems = new List<MenuItem>();
	}

	/// <summary>
	/// Helper class for the rendering of the HTML custom drop-down menu control for chart type selection UI.
	/// </summary>
	internal class Menu2
	{
		internal Menu2()
		{
		}

		internal Menu2(string menuID)
		{
			this.m_menuID = menuID;
		}

		internal Menu2(WebControl callbackControl, string menuID)
		{
			this.m_callbackControl = callbackControl;
			this.m_menuID = menuID;
		}

		#region Properties

		/// <summary>
		/// ID of the menu element
		/// </summary>
		internal string MenuID
		{
			get {return this.m_menuID;}
			set {this.m_menuID = value;}
		}

		/// <summary>
		/// Border color of the menu
		/// </summary>
		internal Color BorderColor
		{
			get {return this.m_borderColor;}
			set {this.m_borderColor = value;}
		}

		/// <summary>
		/// Background color of the menu
		/// </summary>
		internal Color BackgroundColor
		{
			get {return this.m_backColor;}
			set {this.m_backColor = value;}
		}

		/// <summary>
		/// A collection of menu items for the drop-down menu.
		/// </summary>
		internal List<MenuItem> MenuItems
		{
			get {return this.m_menuItems;}
		}

		/// <summary>
		/// Web control used to initiate a callback.
		/// </summary>
		internal WebControl CallbackControl
		{
			get {return this.m_callbackControl;}
			set {this.m_callbackControl = value;}
		}

		/// <summary>
		/// Value indicating whether the top level menu is rendered with a plain background and its items as a grid of icons.
		/// </summary>
		internal bool UseHtmlShadowBorder
		{
			get
			{
				return this.m_useHtmlShadowBorder;
			}
			set
			{
				this.m_useHtmlShadowBorder = value;
			}
		}

		#endregion Properites

		#region Render functions

		#region Skin helper functions

		private System.Web.UI.WebControls.Image GetSubMenuImage()
		{
			System.Web.UI.WebControls.Image image = ChartWebHelpers.CreateEmptyImage();
			image.ImageUrl = ChartHttpHandler.GetChartImageUrl(StringDecoder.a("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᓊᓛᓛᓘᓠᒵᓎᓏᓝᒗᓐᓒᓏ"), (Chart)null);
			image.Width = new Unit(8, UnitType.Pixel);
			image.Height = new Unit(16, UnitType.Pixel);
			image.Style[StringDecoder.a("ᓏᓕᓘᓊᓝ")] = StringDecoder.a("ᓛᓒᓐᓑᓝ");

			return image;
		}

		internal TableCell CreateHeaderCell(bool active)
		{
			return this.BuildCell(active, true);
		}

		internal TableCell BuildCell(bool active, bool enabled)
		{
			TableCell borderTopLeft = new TableCell();
			borderTopLeft.Wrap = false;

			if (active)
			{
				if (enabled)
				{
					borderTopLeft.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ")] = StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓘᓘᓕᓋᓊᓛᒗᓝᓋᒸᓟᓎᓛᒶᓗᓞᒑᓝᓑᓒᓜᒒᒤ");
					borderTopLeft.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ")] = StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓘᓘᓕᓋᓊᓛᒗᓝᓋᒸᓞᓝᒶᓗᓞᒑᓝᓑᓒᓜᒒᒤ");
					borderTopLeft.CssClass = StringDecoder.a("ᓍᓜᓈᓖᓗ");
				}
				else
				{
					borderTopLeft.CssClass = StringDecoder.a("ᓍᓜᓈᓖᓗᓞᓈᓍᓒᓜᓋ");
				}
				borderTopLeft.Style[StringDecoder.a("ᓌᓞᓛᓜᓘᓛ")] = StringDecoder.a("ᓍᓎᓏᓊᓞᓕᓝ");
				borderTopLeft.Height = new Unit(2, UnitType.Pixel);
			}
			else
			{
				borderTopLeft.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ")] = StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓘᓘᓕᓋᓊᓛᒗᓝᓋᒸᓟᓎᓛᒑᓝᓑᓒᓜᒒᒤ");
				borderTopLeft.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ")] = StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓘᓘᓕᓋᓊᓛᒗᓝᓋᒸᓞᓝᒑᓝᓑᓒᓜᒒᒤ");
				borderTopLeft.CssClass = StringDecoder.a("ᓍᓜᓈᓝᓋᓋᓝᓗ");
			}

			return borderTopLeft;
		}

		internal void AddIcon(WebControl menuCommand, string imageUrl, string commandText, string imageDescription, bool selected)
		{
			// Menu command icon
			System.Web.UI.WebControls.Image image = ChartWebHelpers.CreateEmptyImage();
			image.ImageUrl = imageUrl;
			image.ToolTip = imageDescription;
			image.Width = new Unit(16, UnitType.Pixel);
			image.Height = new Unit(16, UnitType.Pixel);

			menuCommand.Controls.Add(image);
		}

		/// <param name="hasSubMenu">
		/// Indicate whether the command has sub-menu items.
		/// </param>
		/// <param name="enabled">Indicate whether the command is enabled.</param>
		internal void AddMenuItem(WebControl menuCommand, string imageUrl, string commandText, string imageDescription, bool selected, bool hasSubMenu, bool enabled)
		{
			// Create table
			Table tableContainer = new Table();
			tableContainer.Style[StringDecoder.a("ᓏᓕᓘᓊᓝ")] = StringDecoder.a("ᓕᓎᓏᓝ");
			menuCommand.Controls.Add(tableContainer);

			tableContainer.CellPadding = 0;
			tableContainer.CellSpacing = 0;

			// Create Row
			TableRow tableRow = new TableRow();
			tableContainer.Rows.Add(tableRow);

			// Start Cell 1.1
			TableCell tableCell = new TableCell();
			tableRow.Cells.Add(tableCell);
			tableCell.Style[HtmlTextWriterStyle.WhiteSpace] = StringDecoder.a("ᓗᓘᓠᓛᓊᓙ");

			// Menu command icon
			System.Web.UI.WebControls.Image image = ChartWebHelpers.CreateEmptyImage();
			image.ImageUrl = imageUrl;
			image.ToolTip = imageDescription;
			image.Width = new Unit(16, UnitType.Pixel);
			image.Height = new Unit(16, UnitType.Pixel);
			if (!enabled)
			{
				image.CssClass = StringDecoder.a("ᓍᓜᓈᓍᓒᓜᓋ");
			}
			tableCell.Controls.Add(image);
			// End Cell 1.1

			// Start Cell 1.2
			if (commandText != string.Empty)
			{
				// Create Second cell and text into it
				TableCell cellText = new TableCell();
				tableRow.Cells.Add(cellText);
				cellText.CssClass = StringDecoder.a("ᓍᓜᓈᓙᓛᓈᓙᓊᓐᓎᓜ");
				cellText.Text = StringDecoder.a("ᒏᓗᓋᓜᓙᒤᒏᓗᓋᓜᓙᒤᒏᓗᓋᓜᓙᒤᒥᓜᓙᓊᓗᒉᓌᓕᓊᓜᓜᒦᒋᓍᓜᓈᓙᓛᓈᓙᓊᓐᓎᓜᒋᒧ") + commandText + StringDecoder.a("ᒥᒘᓜᓙᓊᓗᒧᒏᓗᓋᓜᓙᒤᒏᓗᓋᓜᓙᒤ") + (hasSubMenu ? StringDecoder.a("") : StringDecoder.a("ᒏᓗᓋᓜᓙᒤᒏᓗᓋᓜᓙᒤ"));

				// No wrap
				cellText.Wrap = false;
			}
			// End Cell 1.2

			if (hasSubMenu)
			{
				menuCommand.Controls.Add(this.GetSubMenuImage());
			}
		}

		private void WriteEmptyRow(TableRow tableRow)
		{
			// Create an Empty Cell 3.1
			TableCell cellEmptyLeft = new TableCell(); tableRow.Cells.Add(cellEmptyLeft);
			cellEmptyLeft.Height = new Unit(1, UnitType.Pixel);
			cellEmptyLeft.BackColor = Color.LightGray;
			cellEmptyLeft.Wrap = false;
			// End Cell 3.1
		}

		/// <param name="htmlWriter">
		/// Html writer
		/// </param>
		/// <param name="menuItems">
		/// List of MenuItems to display
		/// </param>
		/// <param name="controlID">
		/// ID for menu control generated when menu is rendered
		/// </param>
		/// <param name="isTopLevel">
		/// Indicate whether in rendering process, this menu is the top level menu or not.
		/// </param>
		/// <param name="isScopedFunctionMenu">
		/// Indicate the current menu is rendered with a plain background and its items as a grid of icons
		/// </param>
		internal bool RenderItems(HtmlTextWriter htmlWriter, List<MenuItem> menuItems, string controlID, bool isTopLevel, bool isScopedFunctionMenu)
		{
			if (this.MenuItems.Count == 0)
			{
				return false;
			}

			Table dropDownMenu = new Table();
			dropDownMenu.ID = controlID;
			dropDownMenu.BorderWidth = new Unit(1, UnitType.Pixel);
			dropDownMenu.BorderColor = this.BorderColor;
			dropDownMenu.BorderStyle = BorderStyle.Solid;
			dropDownMenu.Style[HtmlTextWriterStyle.Padding] = StringDecoder.a("ᒛᓙᓡ");
			dropDownMenu.Style[HtmlTextWriterStyle.Position] = StringDecoder.a("ᓊᓋᓜᓘᓕᓞᓝᓎ");
			dropDownMenu.Style[StringDecoder.a("ᓝᓊᓋᓕᓎᒖᓕᓊᓢᓘᓞᓝ")] = StringDecoder.a("ᓊᓞᓝᓘ");

			if (!isScopedFunctionMenu)
			{
				dropDownMenu.Style[StringDecoder.a("ᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍ")] = ChartWebHelpers.ColorToString(this.BackgroundColor) + StringDecoder.a("ᒉᓞᓛᓕᒑ") + ChartHttpHandler.GetChartImageUrl(StringDecoder.a("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᓖᓎᓗᓞᓕᓒᓗᓎᒗᓙᓗᓐ"), (Chart)null) + StringDecoder.a("ᒒᒉᓛᓎᓙᓎᓊᓝᒖᓢᒉᓝᓘᓙᒉᓕᓎᓏᓝ");
			}
			else
			{
				dropDownMenu.Style[StringDecoder.a("ᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍ")] = ChartWebHelpers.ColorToString(this.BackgroundColor);
			}
			
			if (!isTopLevel)
			{
				dropDownMenu.Style[HtmlTextWriterStyle.Display] = StringDecoder.a("ᓗᓘᓗᓎ");
			}

			Size commandParameterLayoutSize = Size.Empty; // Layout size for grid menus
			if (isScopedFunctionMenu)
			{
				commandParameterLayoutSize = Command.ComputeGridSize(menuItems.Count);
			}
			bool lastMenuSpaceLabel = false;

			TableRow tableRow = null; // Current row that is being rendered
			for (int i = 0; i < menuItems.Count; i++ )
			{
				MenuItem item = menuItems[i];

				if (!item.IsSeparator())
				{
					// Ability to show render two rows of commands in function menus
					if (tableRow == null || (isScopedFunctionMenu && tableRow.Cells.Count >= commandParameterLayoutSize.Height))
					{
						tableRow = new TableRow();
						dropDownMenu.Rows.Add(tableRow);
					}
					else if (!isScopedFunctionMenu)
					{
						tableRow = new TableRow();
						dropDownMenu.Rows.Add(tableRow);
					}

					// Cell: name text + arrow
					TableCell cellName = this.BuildCell(true, item.Enabled); tableRow.Cells.Add(cellName);

					// Fill cell
					if (isScopedFunctionMenu)
					{
						this.AddIcon(cellName, item.ImageUrl, item.Text, item.Description, item.Selected);
					}
					else
					{
						this.AddMenuItem(cellName, item.ImageUrl, item.Text, item.Description, item.Selected, item.Children.Count > 0, item.Enabled);
					}

					if (item.Enabled)
					{
						if (item.Children.Count > 0)
						{
							cellName.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = StringDecoder.a("ᓊᓕᓎᓛᓝᒑᒐᓜᓞᓋᓖᓎᓗᓞᒐᒒᒤ");
						}
						else
						{
							cellName.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = item.ClickScript;
						}
					}

					// Highlite selected commands
					if (item.Selected)
					{
						cellName.CssClass = StringDecoder.a("ᓍᓜᓈᓖᓗᓝᓘᓐᓐᓕᓎᓍ");
					}
					lastMenuSpaceLabel = false;
				}
				else if (i < menuItems.Count - 1 && !lastMenuSpaceLabel)
				{
					tableRow = new TableRow();
					dropDownMenu.Rows.Add(tableRow);

					this.WriteEmptyRow(tableRow);
					// End second row

					lastMenuSpaceLabel = true;
				}
			}

			// Now render any child items
			for (int i = 0; i < menuItems.Count; i++ )
			{
				MenuItem item = menuItems[i];

				if (!item.IsSeparator() && item.Enabled && (item.Children.Count > 0))
				{
					this.RenderItems(htmlWriter, item.Children, string.Format(StringDecoder.a("ᓤᒙᓦᓈᒼᓞᓋᓤᒚᓦ"), controlID, i), false, item.Expanded);
				}
			}

			if (dropDownMenu.Rows.Count > 0)
			{
				dropDownMenu.RenderControl(htmlWriter);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Method makes the rendering of the menu.
		/// </summary>
		/// <param name="htmlWriter">Input html text writer.</param>
		/// <returns>True if menu items where written in htmlWriter.</returns>
		internal bool Render(HtmlTextWriter htmlWriter)
		{
			return this.RenderItems(htmlWriter, this.MenuItems, this.MenuID, true, this.UseHtmlShadowBorder);
		}        

		/// <summary>
		/// This method is the same as Render(HtmlTextWriter writer), but writes to a string.
		/// </summary>
		/// <returns>String representation of the control HTML.</returns>
		internal string RenderToString()
		{
			using (StringHtmlWriter writer = new StringHtmlWriter())
			{
				this.Render(writer);
				return writer.ToString();
			}
		}

		#endregion

		#region Menu rendering control repetitive initialization code

		private string m_menuID = StringDecoder.a("ᒶᓎᓗᓞᒾᒲ");
		private Color m_borderColor = Color.Gray;
		private Color m_backColor = Color.White;
		private List<MenuItem> m_menuItems = new List<MenuItem>();
		private WebControl m_callbackControl;

		private bool m_useHtmlShadowBorder = false;

		#endregion

		#endregion
	}
}
