/*
 * A chart scrollbar is rendered as a div of positioned child controls: optional start/end arrow
 * buttons, an optional reset button, and a thumb track holding a sized, offset thumb. Maximum,
 * Minimum, Value and ExtraState live in ViewState, and the pixel geometry is derived from them
 * together with Width, Height and the button flags of the supplied AxisScrollBar. Render rebuilds
 * the whole child tree on every call, places each part by that geometry, emits the client state
 * script, and draws with a temporarily forced border. Controls is cleared again after rendering,
 * so no child survives between renders.
 */
namespace ChartCommands
{
	#region

	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using System.Drawing;
	using Image = System.Web.UI.WebControls.Image;
	using Dundas.Olap.WebUIControls;
	
	#endregion

	/// <summary>
	/// The toolbox default of 200px by 14px is wider than tall, so scrollbarHorisontalLayout is
	/// false and the track runs along the width.
	/// </summary>
	[
	ToolboxData("<{0}:DundasScrollbar Width=\"200px\" Height=\"14px\" runat=server></{0}:DundasScrollbar>"),
	DefaultProperty("Text")
	]
	internal class ChartScrollbar : WebControl
	{
		#region Fields

		/// <summary>
		/// ViewState keys shared by the getter and setter pairs of Maximum, Minimum, Value and
		/// ExtraState.
		/// </summary>
		private static readonly string _StateKey_Max = StringDecoder.a("ᒶᓊᓡᒼᓌᓛᓘᓕᓕ");
		private static readonly string _StateKey_Min = StringDecoder.a("ᒶᓒᓗᒼᓌᓛᓘᓕᓕ");
		private static readonly string _StateKey_Value = StringDecoder.a("ᒹᓘᓜᓒᓝᓒᓘᓗ");
		private static readonly string _StateKey_ExtraState = StringDecoder.a("ᒼᓌᓛᓘᓕᓕᒮᓕᓎᓖᓎᓗᓝᒲᒭ");
		/// <summary>
		/// Icon file names are appended to this prefix before the combined name is passed to
		/// ChartHttpHandler.GetChartImageUrl.
		/// </summary>
		private static readonly string _arrowIconUri = StringDecoder.a("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣ");
		/// <summary>
		/// Pixel floor for the thumb: tumbMovableLength never returns less than this, however large
		/// the Maximum to Minimum range is.
		/// </summary>
		private const int _tumbMinLength = 30;

		private Chart _chart;
		private AxisScrollBar _scrollbar;
		private string _resetParams = string.Empty;

		#endregion

		#region Constructor

		/// <summary>
		/// The chart is needed to build image URLs and to reach its callback manager, the
		/// AxisScrollBar supplies the Buttons flags and ButtonColor, and resetParams is embedded in
		/// the reset command sent from the client script.
		/// </summary>
		internal ChartScrollbar(Chart chart, string resetParams, AxisScrollBar scrollbar) : base(HtmlTextWriterTag.Div)
		{
			this._chart = chart;
			this._scrollbar = scrollbar;
			this._resetParams = resetParams;
		}

		#endregion

		#region Enums

		/// <summary>
		/// These are the parts createButton can build, and Render adds them in an order that
		/// depends on the layout.
		/// </summary>
		private enum ScrollbarItem
		{
			Start = 0,
			End = 1,
			Tumb = 2,
			Reset = 3
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns true only when Width is less than Height, so for a control taller than wide.
		/// With both units empty it returns false, and with equal sizes it also returns false.
		/// </summary>
		private bool scrollbarHorisontalLayout
		{
			get
			{
				bool result = false;
				if (this.Width.IsEmpty && this.Height.IsEmpty)
				{
					return result;
				}
				result = this.Width.Value < this.Height.Value;
				return result;
			}

		}
		/// <summary>
		/// If nothing is stored, this falls back to 1000, and Minimum falls back to 0. The setters
		/// do no range checks, so Minimum may be set above Maximum.
		/// </summary>
		internal int Maximum
		{
			get
			{
				if (this.ViewState[_StateKey_Max] != null)
				{
					return (int)this.ViewState[_StateKey_Max];
				}
				return 1000;
			}
			set
			{
				this.ViewState[_StateKey_Max] = value; 
			}
		}

		internal int Minimum
		{
			get
			{
				if (this.ViewState[_StateKey_Min] != null)
				{
					return (int)this.ViewState[_StateKey_Min];
				}
				return 0;
			}
			set
			{ 
				this.ViewState[_StateKey_Min] = value; 
			}
		}

		/// <summary>
		/// With nothing stored, the value reads as Minimum. The setter clamps into the range, so
		/// with Minimum 0 and Maximum 1000, setting 1200 stores 1000 and setting -5 stores 0.
		/// </summary>
		internal int Value
		{
			get
			{
				if (this.ViewState[_StateKey_Value] != null)
				{
					return (int)this.ViewState[_StateKey_Value];
				}
				return this.Minimum;
			}
			set
			{
				if (value < this.Minimum || value > this.Maximum)
				{
					value = Math.Min(this.Maximum, Math.Max(value, this.Minimum));
				}

				this.ViewState[_StateKey_Value] = value;
			}
		}

		/// <summary>
		/// Defaults to an empty string. The value is placed unchanged as an argument of the client
		/// state script.
		/// </summary>
		internal string ExtraState
		{
			get
			{
				 if (this.ViewState[_StateKey_ExtraState] != null)
				{ 
						return (string)this.ViewState[_StateKey_ExtraState];}
						return "";}
			set{ 
				this.ViewState[_StateKey_ExtraState] = value;}
		}	
	
		/// <summary>
		/// Returns 1 when a current request exists and its browser name is not "IE". It returns 0
		/// for IE, and also when no HttpContext is available.
		/// </summary>
		private int fixButtonSizeColumnOrRow
		{
			get
			{
				HttpContext context = HttpContext.Current;
				if (context != null && context.Request.Browser.Browser != "IE")
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Thickness of the bar, meaning the shorter dimension when the layout property picks
		/// correctly: Height when the layout flag is false, Width when it is true. The value is
		/// truncated to int.
		/// </summary>
		private int scrollbarSize
		{
			get
			{
				double result;
				if (!this.scrollbarHorisontalLayout)
				{
					result = this.Height.Value;
				}
				else
				{
					result = this.Width.Value;
				}
				return (int)result;
			}
		}

		/// <summary>
		/// Length of the long side of the bar, the opposite dimension to scrollbarSize. Both are
		/// read from the control's Width and Height, so those must be set for the geometry to mean
		/// anything.
		/// </summary>
		private int scrollbarTumbLength
		{
			get
			{
				double result;
				if (!this.scrollbarHorisontalLayout)
				{
					result = this.Width.Value;
				}
				else
				{
					result = this.Height.Value;
				}
				return (int)result;
			}
		}

		/// <summary>
		/// Track length left over once each button takes a square of scrollbarSize. For example, a
		/// 200 by 14 bar with reset and small-scroll buttons gives 200 - 14 * 3 = 158.
		/// </summary>
		private int tumbAreaLength
		{
			get
			{
				return this.scrollbarTumbLength - this.scrollbarSize * this.buttonCount;
			}
		}

		/// <summary>
		/// Thumb offset inside the track, which maps Value - Minimum onto the free space beside the
		/// thumb. For example, with track 158, thumb 30, range 0 to 1000 and Value 421: fixedLength
		/// is 128, maxLength is 1000 - 158 = 842, and the offset is 421 * 128 / 842 = 64.
		/// </summary>
		private int tumbLength
		{
			get
			{
				int bar = this.tumbMovableLength;
				int fixedLength = this.tumbAreaLength - bar;
				double maxLength = (double)this.Maximum - (double)this.Minimum - (double)this.tumbAreaLength;
				double tumbLengthRatio = ((double)fixedLength) / maxLength;
				return (int)(((double)this.Value - (double)this.Minimum) * tumbLengthRatio);
			}
		}

		private bool smallScrollButton
		{
			get
			{
				 return (_scrollbar.Buttons & ScrollBarButtonStyle.SmallScroll) == ScrollBarButtonStyle.SmallScroll;
			}
		}

		private bool resetScrollButton
		{
			get
			{
				return (_scrollbar.Buttons & ScrollBarButtonStyle.ResetZoom) == ScrollBarButtonStyle.ResetZoom;
			}
		}

		/// <summary>
		/// Small scroll adds two squares (start and end) and reset adds one, so the possible totals
		/// are 3, 2, 1 or 0.
		/// </summary>
		private int buttonCount
		{
			get
			{
				bool resetButton = this.resetScrollButton;
				bool smallButton = this.smallScrollButton;
				int count =
					resetButton && smallButton ?
					3 :
					smallButton ? 2 : resetButton ? 1 : 0;
				return count;
			}
		}

		/// <summary>
		/// Thumb length is the track scaled by track/range and capped at the track, then raised to
		/// _tumbMinLength. For track 158 and range 1000, 158 * 158 / 1000 gives about 25, which is
		/// raised to 30. With a zero range the ratio is 0, the division gives infinity, and the cap
		/// returns the full track.
		/// </summary>
		private int tumbMovableLength
		{
			get
			{
				
				//overall length
				int bar = this.tumbAreaLength;
				//scroll-length
				int scroll = this.Maximum - this.Minimum;
				double ratio = ((double)scroll) / ((double)bar);
				double movableBarLength = Math.Max(Math.Min(bar, bar / ratio), _tumbMinLength);
				return (int)movableBarLength;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The image gets a fixed chart icon URL and an empty alt attribute, and createIconImage
		/// uses it for non-standard browsers.
		/// </summary>
		private Image createArrowIcon()
		{
			Image arrowIcon = new Image();
			arrowIcon.ImageUrl = ChartHttpHandler.GetChartImageUrl(StringDecoder.a("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᓎᓖᓙᓝᓢᒗᓐᓒᓏ"), _chart);
			arrowIcon.GenerateEmptyAlternateText = true;
			return arrowIcon;
		}

		
		/// <summary>
		/// For unsupported browser versions, a single style entry is built from decoded strings
		/// that wrap the icon URL. Otherwise the icon is set as background-image with a decoded
		/// repeat value. In both branches the URL is resolved through the chart.
		/// </summary>
		private void SetStyleProperties(WebControl ctrl, string aUri)
		{
			if (!ChartWebHelpers.IsBrowserVersionSupported())
			{
				string arrowUri = ChartHttpHandler.GetChartImageUrl(_arrowIconUri + aUri, _chart);
				ctrl.Style[StringDecoder.a("ᓏᓒᓕᓝᓎᓛ")] = StringDecoder.a("ᓙᓛᓘᓐᓒᓍᒣᒭᓁᒲᓖᓊᓐᓎᒽᓛᓊᓗᓜᓏᓘᓛᓖᒗᒶᓒᓌᓛᓘᓜᓘᓏᓝᒗᒪᓕᓙᓑᓊᒲᓖᓊᓐᓎᒵᓘᓊᓍᓎᓛᒑᓜᓛᓌᒦᒐ") + arrowUri + StringDecoder.a("ᒐᒕᒉᓜᓒᓣᓒᓗᓐᒶᓎᓝᓑᓘᓍᒦᒐᓜᓌᓊᓕᓎᒐᒒᒤ");
				return;
			}
			ctrl.Style["background-image"] = "url(" + ChartHttpHandler.GetChartImageUrl(_arrowIconUri + aUri, _chart) + ")";
			ctrl.Style["background-repeat"] = StringDecoder.a("ᓛᓎᓙᓎᓊᓝ");
		}

		/// <summary>
		/// For non-standard browsers this swaps in createArrowIcon and adds a style entry that
		/// wraps the named icon's URL. Other browsers get the named icon directly as ImageUrl. Both
		/// branches set the same position style.
		/// </summary>
		private Image createIconImage(string iconName)
		{
			Image image = new Image();
			if (ChartWebHelpers.IsNonStandardBrowser())
			{
				image = createArrowIcon();
				string arrowUri = ChartHttpHandler.GetChartImageUrl(_arrowIconUri + iconName, _chart);
				image.Style[StringDecoder.a("ᓏᓒᓕᓝᓎᓛ")] = StringDecoder.a("ᓙᓛᓘᓐᓒᓍᒣᒭᓁᒲᓖᓊᓐᓎᒽᓛᓊᓗᓜᓏᓘᓛᓖᒗᒶᓒᓌᓛᓘᓜᓘᓏᓝᒗᒪᓕᓙᓑᓊᒲᓖᓊᓐᓎᒵᓘᓊᓍᓎᓛᒑᓜᓛᓌᒦᒐ") + arrowUri + StringDecoder.a("ᒐᒕᒉᓜᓒᓣᓒᓗᓐᒶᓎᓝᓑᓘᓍᒦᒐᓜᓌᓊᓕᓎᒐᒒᒤ");
			}
			else
			{
				image.ImageUrl = ChartHttpHandler.GetChartImageUrl(_arrowIconUri + iconName, _chart);
			}
			image.Style["position"] = StringDecoder.a("ᓊᓋᓜᓘᓕᓞᓝᓎ");
			image.GenerateEmptyAlternateText = true;
			return image;
		}

		/// <summary>
		/// The icon is made square at the bar thickness and offset along the long axis by
		/// marginSize: top in the tall layout and left in the wide one. The other axis is pinned to
		/// 0px.
		/// </summary>
		private Image createArrowButtonIcon(string arrowUri, int marginSize)
		{
			Image image = createIconImage(arrowUri);
			if (scrollbarHorisontalLayout)
			{
				image.Height = this.Width;
				image.Width = this.Width;
				image.Style["left"] = "0px";
				image.Style["top"] = string.Concat(marginSize.ToString(), "px");
			}
			else
			{
				image.Height = this.Height;
				image.Width = this.Height;
				image.Style["top"] = "0px";
				image.Style["left"] = string.Concat(marginSize.ToString(), "px");
			}
			return image;
		}


		/// <summary>
		/// This builds a div that is square at the bar thickness. Offsets are written only when
		/// marginSize is above 0, so callers pass 0 or -1 to leave the container unpositioned.
		/// </summary>
		private WebControl createArrowButtonContainer(int marginSize)
		{
			WebControl webControl = new WebControl(HtmlTextWriterTag.Div);
			if (scrollbarHorisontalLayout)
			{
				webControl.Height = this.Width;
				webControl.Width = this.Width;
				if (marginSize > 0)
				{
					webControl.Style["left"] = "0px";
					webControl.Style["top"] = string.Concat(marginSize.ToString(), "px");
				}
			}
			else
			{
				webControl.Height = this.Height;
				webControl.Width = this.Height;

				if (marginSize > 0)
				{
					webControl.Style["top"] = "0px";
					webControl.Style["left"] = string.Concat(marginSize.ToString(), "px");
				}
			}

			return webControl;
		}

		/// <summary>
		/// The thumb div is offset by tumbLength and sized to tumbMovableLength. It is filled with
		/// images that form end caps, stretched fills and a centred 9px grip. Each image gets an ID
		/// built from this control's ID, which is how the client script can find them.
		/// </summary>
		private Control createTumb()
		{ 
			WebControl tumbControl = createArrowButtonContainer(this.tumbLength);
			tumbControl.Style["position"] = StringDecoder.a("ᓛᓎᓕᓊᓝᓒᓟᓎ");
			tumbControl.ID = string.Concat(this.ID, StringDecoder.a("ᒽᓞᓖᓋ"));

			this.setBackgroundColor(tumbControl, this._scrollbar.ButtonColor, true);

			int actualTumbLength = this.tumbMovableLength;
			// This centres the 9px grip. For a 30px thumb, tumbMiddle is 11 and the grip covers 11
			// to 19.
			int tumbMiddle = actualTumbLength / 2 - 4;

			if (this.scrollbarHorisontalLayout)
			{
				tumbControl.Height = new Unit(actualTumbLength, UnitType.Pixel);

				Image tumbBackgroundStart = createArrowButtonIcon(StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓝᓘᓙᒗᓙᓗᓐ"), 0);
				tumbBackgroundStart.Height = new Unit(3, UnitType.Pixel);
				tumbBackgroundStart.ID = string.Concat(this.ID, StringDecoder.a("ᓝᓖᓋᓈᓗᓎᓛ"));
				tumbControl.Controls.Add(tumbBackgroundStart);

				Image tumbBackground = createArrowButtonIcon(StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓜᓝᓛᓎᓝᓌᓑᒗᓙᓗᓐ"), 3);
				tumbBackground.Height = new Unit(actualTumbLength - 6, UnitType.Pixel);
				tumbBackground.ID = string.Concat(this.ID, StringDecoder.a("ᓝᓖᓋᓈᓋᓔᓐ"));
				tumbControl.Controls.Add(tumbBackground);

				//position in the middle
				Image tumbBackgroundMiddle = createArrowButtonIcon(StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓖᓒᓍᓍᓕᓎᒗᓙᓗᓐ"), tumbMiddle);
				tumbBackgroundMiddle.Height = new Unit(9, UnitType.Pixel);
				tumbBackgroundMiddle.ID = string.Concat(this.ID, StringDecoder.a("ᓝᓖᓋᓈᓖᓒᓍ"));
				tumbControl.Controls.Add(tumbBackgroundMiddle);
				
				Image tumbBackgroundEnd = createArrowButtonIcon(StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓟᓎᓛᓝᓈᓋᓘᓝᓝᓘᓖᒗᓙᓗᓐ"), actualTumbLength - 3);
				tumbBackgroundEnd.Height = new Unit(3, UnitType.Pixel);
				tumbBackgroundEnd.ID = string.Concat(this.ID, StringDecoder.a("ᓝᓖᓋᓈᓏᓊᓛ"));
				tumbControl.Controls.Add(tumbBackgroundEnd);
			}
			else
			{
				tumbControl.Width = new Unit(actualTumbLength, UnitType.Pixel);

				Image tumbBackgroundStart = createArrowButtonIcon(StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓕᓎᓏᓝᒗᓙᓗᓐ"), 0);
				tumbBackgroundStart.ID = string.Concat(this.ID, StringDecoder.a("ᓝᓖᓋᓈᓗᓎᓛ"));
				tumbBackgroundStart.Width = new Unit(3, UnitType.Pixel);
				tumbControl.Controls.Add(tumbBackgroundStart);

				Image tumbBackground = createArrowButtonIcon(StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓜᓝᓛᓎᓝᓌᓑᒗᓙᓗᓐ"), 3);
				tumbBackground.Width = new Unit(tumbMiddle - 3, UnitType.Pixel);
				tumbBackground.ID = string.Concat(this.ID, StringDecoder.a("ᓝᓖᓋᓈᓋᓔᓐ"));
				tumbControl.Controls.Add(tumbBackground);

				//position in the middle
				Image tumbBackgroundMiddle = createArrowButtonIcon(StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓖᓒᓍᓍᓕᓎᒗᓙᓗᓐ"), tumbMiddle);
				tumbBackgroundMiddle.Width = new Unit(9, UnitType.Pixel);
				tumbBackgroundMiddle.ID = string.Concat(this.ID, StringDecoder.a("ᓝᓖᓋᓈᓖᓒᓍ"));
				tumbControl.Controls.Add(tumbBackgroundMiddle);
				
				// The second fill runs from just past the grip to the end cap. For a 30px thumb it
				// starts at 20 with width 30 - 20 - 3 = 7.
				Image tumbBackgroundEnd = createArrowButtonIcon(StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓜᓝᓛᓎᓝᓌᓑᒗᓙᓗᓐ"), tumbMiddle + 9);
				tumbBackgroundEnd.Width = new Unit(actualTumbLength - (tumbMiddle + 9) - 3, UnitType.Pixel);
				tumbBackgroundEnd.ID = string.Concat(this.ID, StringDecoder.a("ᓝᓖᓋᓈᓋᓔᓐ"));
				tumbControl.Controls.Add(tumbBackgroundEnd);
				
				Image tumbBackgroundEnd2 = createArrowButtonIcon(StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓋᓊᓛᓈᓑᓘᓛᓣᓈᓛᓒᓐᓑᓝᒗᓙᓗᓐ"), actualTumbLength - 3);
				tumbBackgroundEnd2.Width = new Unit(3, UnitType.Pixel);
				tumbBackgroundEnd2.ID = string.Concat(this.ID, StringDecoder.a("ᓝᓖᓋᓈᓏᓊᓛ"));
				tumbControl.Controls.Add(tumbBackgroundEnd2);
			}

			return tumbControl;
		}

		/// <summary>
		/// An explicit button colour always wins. Otherwise, when darken is set and the control has
		/// a BackColor, that colour scaled to 90% brightness is used. If neither applies, no
		/// background style is written.
		/// </summary>
		private void setBackgroundColor(WebControl webControl, Color color, bool darken)
		{
			if (color != Color.Empty)
			{
				webControl.Style[HtmlTextWriterStyle.BackgroundColor] = System.Drawing.ColorTranslator.ToHtml(color);
				return;
			}

			if (darken && this.BackColor != System.Drawing.Color.Empty)
			{
				System.Drawing.Color clr = ColorMath.ScaleBrightness(this.BackColor, 0.90F);
				webControl.Style[HtmlTextWriterStyle.BackgroundColor] = System.Drawing.ColorTranslator.ToHtml(clr);
			}
		}

		/// <summary>
		/// This builds a bordered track container. It always reserves three button lengths plus 2px
		/// for its two 1px borders, whatever the button flags are.
		/// </summary>
		private Control createScrollBar()
		{
			WebControl container = createArrowButtonContainer(0);
			container.Style["position"] = StringDecoder.a("ᓊᓋᓜᓘᓕᓞᓝᓎ");
			container.BorderColor = this.BorderColor;
			container.BorderWidth = new Unit(1.0);
			container.BorderStyle = BorderStyle.Solid;

			container.Style["top"] = "0px";
			container.Style["left"] = "0px";

			if (this.scrollbarHorisontalLayout)
			{
				container.Height = new Unit(this.scrollbarTumbLength - this.scrollbarSize * 3 - 2, UnitType.Pixel);
				container.Width = new Unit(this.Width.Value - 2, UnitType.Pixel);
			}
			else
			{
				container.Width = new Unit(this.scrollbarTumbLength - this.scrollbarSize * 3 - 2, UnitType.Pixel);
				container.Height = new Unit(this.Height.Value - 2, UnitType.Pixel);
			}
			return container;
		}

		#region Create buttons

		/// <summary>
		/// Each case builds one part and gives it an ID derived from this.ID. In the tall layout
		/// parts are offset by top, and in the wide layout by left.
		/// </summary>
		private Control createButton(ScrollbarItem item)
		{
			WebControl webControl = null;
			bool isResetButton = (this._scrollbar.Buttons & ScrollBarButtonStyle.ResetZoom) == ScrollBarButtonStyle.ResetZoom;
			bool isSmallButton = (_scrollbar.Buttons & ScrollBarButtonStyle.SmallScroll) == ScrollBarButtonStyle.SmallScroll;

			switch (item)
			{
				case ScrollbarItem.Start:
					webControl = createArrowButtonIcon(scrollbarHorisontalLayout ? StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓈᓞᓙᒗᓙᓗᓐ") : StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓈᓕᓎᓏᓝᒗᓙᓗᓐ"), 0);
					setBackgroundColor(webControl, this._scrollbar.ButtonColor, true);

					if(this._scrollbar.ButtonColor != System.Drawing.Color.Empty) {
						webControl.Style[HtmlTextWriterStyle.BackgroundColor] = System.Drawing.ColorTranslator.ToHtml(this._scrollbar.ButtonColor); 
					}

					webControl.ID = string.Concat(this.ID, StringDecoder.a("ᓋᓝᓗᓈᓗᓎᓛ"));

					// move the start button only if Visibility of the reset button
					if(!scrollbarHorisontalLayout)
						webControl.Style["left"] = Convert.ToString(isResetButton ? this.scrollbarSize : 0) + "px";
					break;

				case ScrollbarItem.End:
					webControl = createArrowButtonIcon(scrollbarHorisontalLayout ? StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓈᓍᓘᓠᓗᒗᓙᓗᓐ") : StringDecoder.a("ᓜᓌᓛᓘᓕᓕᓈᓛᓒᓐᓑᓝᒗᓙᓗᓐ"), 0);
					webControl.ID = string.Concat(this.ID, StringDecoder.a("ᓋᓝᓗᓈᓏᓊᓛ"));
					setBackgroundColor(webControl, this._scrollbar.ButtonColor, true);

					// The end button sits one thickness before the far end. In the tall layout it
					// moves up one more square when the reset button takes the bottom slot.
					if (!scrollbarHorisontalLayout)
						webControl.Style["left"] = string.Concat((this.scrollbarTumbLength - this.scrollbarSize).ToString(), "px");
					else
						webControl.Style["top"] = Convert.ToString(this.scrollbarTumbLength - this.scrollbarSize * (1 + (isResetButton ? 1 : 0))) + "px";
					break;

				case ScrollbarItem.Reset:
					webControl = createArrowButtonIcon(StringDecoder.a("ᓛᓎᓜᓎᓝᓈᓣᓘᓘᓖᒗᓙᓗᓐ"), 0);
					webControl.ID = string.Concat(this.ID, StringDecoder.a("ᓋᓝᓗᓈᓛᓜᓝ"));

					setBackgroundColor(webControl, this._scrollbar.ButtonColor, true);

					// In the tall layout reset takes the last square. In the wide layout its
					// offset of 0 puts it first, matching the order used by Render.
					if (scrollbarHorisontalLayout)
						webControl.Style["top"] = Convert.ToString(this.scrollbarTumbLength - this.scrollbarSize) + "px";
					break;

				case ScrollbarItem.Tumb:
					webControl = createArrowButtonContainer(-1);
					webControl.ID = string.Concat(this.ID, StringDecoder.a("ᒽᓞᓖᓋᒬᓘᓗᓝ"));
					webControl.Style["position"] = StringDecoder.a("ᓛᓎᓕᓊᓝᓒᓟᓎ");

					// The track container starts after the buttons placed before it: the start
					// button, plus reset in the wide layout. Its length is tumbAreaLength, so the
					// thumb offset is measured from there.
					if (scrollbarHorisontalLayout)
					{
						webControl.Style["top"] = Convert.ToString(isSmallButton ? this.scrollbarSize : 0) + "px";
						webControl.Height = new Unit(this.scrollbarTumbLength - (this.scrollbarSize * this.buttonCount), UnitType.Pixel);
					}
					else
					{
						webControl.Style["left"] = Convert.ToString(this.scrollbarSize * ((isResetButton ? 1 : 0) + (isSmallButton ? 1 : 0))) + "px";
						webControl.Width = new Unit(this.scrollbarTumbLength - (this.scrollbarSize * this.buttonCount), UnitType.Pixel);
					}

					webControl.Controls.Add(createTumb());
					break;
			}
			return webControl;
		}

		#endregion

		/// <summary>
		/// The script carries the client ID, chart unique ID, Maximum, ExtraState, a reset command
		/// built from CommandPrefix and _resetParams, and Value.
		/// </summary>
		private void RegisterStateScript()
		{
			string javascript = string.Format(StringDecoder.a("ᓠᓒᓗᓍᓘᓠᒗᓤᒙᓦᒸᓋᓓᒉᒦᒉᓗᓎᓠᒉᒭᓞᓗᓍᓊᓜᒼᓌᓛᓘᓕᓕᓋᓊᓛᒑᒉᒐᓤᒙᓦᒐᒕᒉᒐᓤᒚᓦᒐᒕᒉᓤᒛᓦᒕᒉᒐᓤᒜᓦᒐᒕᒉᒐᓤᒝᓦᒐᒕᒉᓤᒞᓦᒒᒤ"),
				this.ClientID,
				this._chart.UniqueID,
				this.Maximum,
				this.ExtraState,
				string.Concat(ChartCallbackManager.CommandPrefix, StringDecoder.a("ᓣᓘᓘᓖᓛᓜᓝᒣᒣ"), this._resetParams.Replace(StringDecoder.a("ᒐ"), StringDecoder.a("ᒐ"))),
				this.Value);

			// During a chart callback the script is returned through the callback output instead
			// of being rendered into the page.
			if (this._chart.CallbackManager.GetCommand().IsCallback())
			{
				//Create items script and add to the callback
				this._chart.CallbackManager.AddCallbackOutput(StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝ"), javascript);
			}
			else
			{
				// If InvokeCallbackMethod returns false, the script is added as an inline literal
				// child. Because this runs before base.Render, the literal is written out together
				// with the other children.
				if (false == ChartWebHelpers.InvokeCallbackMethod(null, this._chart, typeof(Chart),
															string.Concat(StringDecoder.a("ᓜᓋᒖ"), this.Maximum.ToString()),
															javascript,
															true))
				{
					LiteralControl scriptLiteral = new LiteralControl(string.Concat(StringDecoder.a("ᒥᓜᓌᓛᓒᓙᓝᒉᓝᓢᓙᓎᒦᒋᓝᓎᓡᓝᒘᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒉᒧ"), javascript, StringDecoder.a("ᒥᒘᓜᓌᓛᓒᓙᓝᒧ")));
					this.Controls.Add(scriptLiteral);
				}
			}
		}

		/// <summary>
		/// The child tree is rebuilt from current state on every render, and all parts go into one
		/// relatively positioned wrapper div.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			this.Controls.Clear();

			WebControl yellow = new WebControl(HtmlTextWriterTag.Div);
			yellow.Style["position"] = StringDecoder.a("ᓛᓎᓕᓊᓝᓒᓟᓎ");
			this.Controls.Add(yellow);

			// The order of insertion follows the offsets set in createButton: start, thumb, end,
			// reset when tall, and reset, start, thumb, end when wide.
			if (this.scrollbarHorisontalLayout)
			{
				if (this.smallScrollButton)
				{
					yellow.Controls.Add(createButton(ScrollbarItem.Start));
				}

				yellow.Controls.Add(createButton(ScrollbarItem.Tumb));

				if (this.smallScrollButton)
				{
					yellow.Controls.Add(createButton(ScrollbarItem.End));
				}
				if (this.resetScrollButton)
				{
					yellow.Controls.Add(createButton(ScrollbarItem.Reset));
				}
			}
			else
			{
				if (this.resetScrollButton)
				{
					yellow.Controls.Add(createButton(ScrollbarItem.Reset));
				}

				if (this.smallScrollButton)
				{
					yellow.Controls.Add(createButton(ScrollbarItem.Start));
				}

				yellow.Controls.Add(createButton(ScrollbarItem.Tumb));

				if (this.smallScrollButton)
				{
					yellow.Controls.Add(createButton(ScrollbarItem.End));
				}
			}

			this.RegisterStateScript();

			// The border is forced to 1px solid, and to black when no colour is set, only for this
			// render. The finally block puts the original values back even if base.Render throws.
			Color brColor = this.BorderColor;
			BorderStyle brStyle = this.BorderStyle;
			Unit brWidth = this.BorderWidth;

			//if color is not set, the style and width is set to none. The color is setting to black, but not showing in the html, if settings is not set.
			try
			{
				if (BorderColor == Color.Empty)
				{
					BorderColor = Color.Black;
					BorderWidth = new Unit(1.0);
					BorderStyle = BorderStyle.Solid;
				}
				else
				{
					BorderWidth = new Unit(1.0);
					BorderStyle = BorderStyle.Solid;
				}
				base.Render(writer);
			}
			finally
			{
				//restore to current values
				this.BorderColor = brColor;
				this.BorderWidth = brWidth;
				this.BorderStyle = brStyle;
			}
			// Clearing again leaves no generated children on the control after rendering.
			this.Controls.Clear();
		}
		#endregion
	}
}
