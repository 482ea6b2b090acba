/*
 * Builds the appearance editor page for the chart elements currently selected, covering
 * background, border, label colour, font and end-label settings. OnPreRender runs first:
 * ProcessRequest links the child editors to the chart, and the first supported selected element is
 * chosen as the target. Its properties are then read into the controls, and the sections that do
 * not apply to its type are disabled. On postback, ApplyChanges calls ApplyFormatting for every
 * supported selected element. That method reads the posted request values and writes each one to
 * the first property, found by reflection, that the element has. Background, border and label
 * read-back use the same fallback chains of decoded property names as the writes, so one control
 * can serve several element types.
 */
namespace ChartCommands
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Web.UI.WebControls;
	using Dundas.Olap.WebUIControls;
	using Dundas.Olap.WebUIControls.Ajax;
	using Dundas.Olap.WebUIControls.Ajax.ASP;

	/// <summary>
	/// Property page that edits the color settings of the selected chart objects.
	/// </summary>
	internal partial class ChartFormatPage : ChartPropertyPageBase
	{
		/// <summary>
		/// Set in OnPreRender; used there to resolve a series' chart area when deciding whether the
		/// background section applies.
		/// </summary>
		private Chart chart;
		/// <summary>
		/// The chart enumerated as its selected objects, captured in OnPreRender to pick the target
		/// element.
		/// </summary>
		private IEnumerable objectsToEdit;

		protected void OnChartEvent(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The page is shown when at least one selected object is a supported chart element or is
		/// null; a null entry stands for the chart itself.
		/// </summary>
		internal override bool IsVisible()
		{
			foreach (Object obj in GetSelectedObjects())
			{
				if (obj == null ||
					obj is Chart ||
					obj is ChartArea ||
					obj is Series ||
					obj is Title ||
					obj is Annotation ||
					obj is Axis ||
					obj is Grid ||
					obj is Legend)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Applies the posted values to the object.
		/// </summary>
		/// <param name="obj">object</param>
		///
		public void ApplyFormatting( object obj )
		{
			// A Chart is left unchanged entirely while the chart property page reports the
			// round-corner style.
			if (obj is Chart)
			{
				PropertyPagesChart chartPage = GetChart().GetPropertyPage(typeof(PropertyPagesChart)) as PropertyPagesChart;
				if(chartPage != null && chartPage.IsRoundCornerStyle)
					return;
			}

			// The background section tests whether a property exists on the type, using
			// objType.GetProperty. The later sections test ChartWebHelpers.GetPropertyValue for
			// null instead, so there a property whose current value is null is skipped.
			Type objType = obj.GetType();

			ColorConverter colorConverter = new ColorConverter();
			// One posted colour is written to both of the following decoded properties when the
			// type declares them.
			Color shadowColor = ColorEditor.ParseColor(GetRequestValue(StringDecoder.Decode("ᒫᓊᓌᓔᒬᓘᓕᓘᓛᒿᓊᓕᓞᓎ")));
			if( objType.GetProperty(StringDecoder.Decode("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ")) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ"), shadowColor );
			}
			if( objType.GetProperty(StringDecoder.Decode("ᒬᓘᓕᓘᓛ")) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒬᓘᓕᓘᓛ"), shadowColor );
			}

			// The second posted colour goes only to the gradient end-colour property.
			shadowColor = ColorEditor.ParseColor(GetRequestValue(StringDecoder.Decode("ᒫᓊᓌᓔᒬᓘᓕᓘᓛᒛᒿᓊᓕᓞᓎ")));

			if( objType.GetProperty(StringDecoder.Decode("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ")) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ"), shadowColor );
			}

			if( objType.GetProperty(StringDecoder.Decode("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ")) != null )
			{
				// Enum.Parse ignores case here; a posted value that is not a GradientType name
				// makes Enum.Parse throw.
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ"), (GradientType) Enum.Parse(typeof(GradientType), GetRequestValue(StringDecoder.Decode("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒿᓊᓕᓞᓎ")), true) );
			}

			if( objType.GetProperty(StringDecoder.Decode("ᒫᓊᓌᓔᒱᓊᓝᓌᓑᒼᓝᓢᓕᓎ")) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒫᓊᓌᓔᒱᓊᓝᓌᓑᒼᓝᓢᓕᓎ"), (ChartHatchStyle) Enum.Parse(typeof(ChartHatchStyle), GetRequestValue(StringDecoder.Decode("ᒫᓊᓌᓔᒱᓊᓝᓌᓑᒿᓊᓕᓞᓎ")), true) );
			}

			// A single posted colour is routed to one property only: the first match in the chain
			// below.
			Color color = ColorEditor.ParseColor( GetRequestValue(StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛᒿᓊᓕᓞᓎ")) );

			Series serie = obj as Series;
			// Line-like series in an existing 2D area take the colour through the property tested
			// first. For example, such a Spline series gets it there, while a series of any other type, or a non-series,
			// falls through to the three candidates below in order.
			if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒬᓘᓕᓘᓛ") ) != null &&
				serie != null &&
				(
				(serie.Type == SeriesChartType.Line) ||
				(serie.Type == SeriesChartType.FastLine) ||
				(serie.Type == SeriesChartType.PointAndFigure) ||
				(serie.Type == SeriesChartType.Polar) ||
				(serie.Type == SeriesChartType.Spline) ||
				(serie.Type == SeriesChartType.StepLine) ||
				(serie.Type == SeriesChartType.Stock)
				) &&
				GetChart().ChartAreas.GetIndex(serie.ChartArea) >= 0 &&
				!GetChart().ChartAreas[serie.ChartArea].Area3DStyle.Enable3D)
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒬᓘᓕᓘᓛ"), color );
			}
			else if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᒬᓘᓕᓘᓛ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᒬᓘᓕᓘᓛ"), color );
			}
			else if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒵᓒᓗᓎᒬᓘᓕᓘᓛ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒵᓒᓗᓎᒬᓘᓕᓘᓛ"), color );
			}
			else if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ"), color );
			}

			// The posted number is cast to int, which truncates toward zero, so 2.7 becomes 2.
			int borderWidth = (int)GetRequestDouble( StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑᒿᓊᓕᓞᓎ") );
			// The width is written to the first of the three candidate properties whose current
			// value is non-null.
			if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᓀᓒᓍᓝᓑ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᓀᓒᓍᓝᓑ"), borderWidth );
			}
			else if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ"), borderWidth );
			}
			else if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒵᓒᓗᓎᓀᓒᓍᓝᓑ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒵᓒᓗᓎᓀᓒᓍᓝᓑ"), borderWidth );
			}

			// Parsed with case ignored; an unknown dash-style name makes Enum.Parse throw.
			ChartDashStyle borderStyle = (ChartDashStyle) Enum.Parse(typeof(ChartDashStyle), GetRequestValue(StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒼᓝᓢᓕᓎ")), true);

			if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᒼᓝᓢᓕᓎ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᒼᓝᓢᓕᓎ"), borderStyle );
			}
			else if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒼᓝᓢᓕᓎ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒼᓝᓢᓕᓎ"), borderStyle );
			}
			else if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒵᓒᓗᓎᒼᓝᓢᓕᓎ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒵᓒᓗᓎᒼᓝᓢᓕᓎ"), borderStyle );
			}

			// For an axis, label colour applies to its LabelStyle object rather than to the axis.
			object finalObject = obj;
			if( obj is Axis )
			{
				finalObject = ((Axis)obj).LabelStyle;
			}

			// When a separate label page is present, a series keeps its label colour, font and
			// end-label settings. Returning here skips all of the remaining steps for it.
			if (finalObject is Series &&
				GetChart().ContainPage(typeof(PropertyPagesLabel)))
			{
				return;
			}

			// The label colour goes to the first non-null property of the three candidates.
			Color labelColor = ColorEditor.ParseColor(GetRequestValue(StringDecoder.Decode("ᒯᓘᓗᓝᒬᓘᓕᓘᓛᒿᓊᓕᓞᓎ")));
			if( ChartWebHelpers.GetPropertyValue( finalObject, StringDecoder.Decode("ᒯᓘᓗᓝᒬᓘᓕᓘᓛ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( finalObject, StringDecoder.Decode("ᒯᓘᓗᓝᒬᓘᓕᓘᓛ"), labelColor );
			}
			else if( ChartWebHelpers.GetPropertyValue( finalObject, StringDecoder.Decode("ᒽᓎᓡᓝᒬᓘᓕᓘᓛ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( finalObject, StringDecoder.Decode("ᒽᓎᓡᓝᒬᓘᓕᓘᓛ"), labelColor );
			}
			else if( ChartWebHelpers.GetPropertyValue( finalObject, StringDecoder.Decode("ᒬᓘᓕᓘᓛ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( finalObject, StringDecoder.Decode("ᒬᓘᓕᓘᓛ"), labelColor );
			}

			// The same axis-to-LabelStyle redirect, repeated for the font step.
			Object retOfgetValue = obj;
			if (obj is Axis)
			{
				retOfgetValue = ((Axis)obj).LabelStyle;
			}

			// A Chart never receives the posted font.
			if (!(retOfgetValue is Chart))
			{
				Font labelFont = DundasFontEditor.String2Font(GetRequestValue(StringDecoder.Decode("ᒯᓘᓗᓝᒽᓢᓙᓎᒿᓊᓕᓞᓎ")));
				if( ChartWebHelpers.GetPropertyValue( retOfgetValue, StringDecoder.Decode("ᒯᓘᓗᓝ") ) != null )
				{
					ChartWebHelpers.SetPropertyValue( retOfgetValue, StringDecoder.Decode("ᒯᓘᓗᓝ"), labelFont );
				}
				else if( ChartWebHelpers.GetPropertyValue( retOfgetValue, StringDecoder.Decode("ᒽᓎᓡᓝᒯᓘᓗᓝ") ) != null )
				{
					ChartWebHelpers.SetPropertyValue( retOfgetValue, StringDecoder.Decode("ᒽᓎᓡᓝᒯᓘᓗᓝ"), labelFont );
				}
			}

			// True only when the lowered request value equals the decoded token; any other value,
			// including an empty one, gives false.
			bool showEndLabels = GetRequestValue( StringDecoder.Decode("ᒯᓘᓗᓝᒪᓞᓝᓘᒼᓒᓣᓎ") ).ToLower() == StringDecoder.Decode("ᓘᓗ");
			// The flag is written to the axis object itself, not to its LabelStyle.
			if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒪᓞᓝᓘᒯᓒᓝᒽᓎᓡᓝ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒪᓞᓝᓘᒯᓒᓝᒽᓎᓡᓝ"), showEndLabels );
			}
			else if( ChartWebHelpers.GetPropertyValue( obj, StringDecoder.Decode("ᒵᓊᓋᓎᓕᓜᒪᓞᓝᓘᒯᓒᓝ") ) != null )
			{
				ChartWebHelpers.SetPropertyValue( obj, StringDecoder.Decode("ᒵᓊᓋᓎᓕᓜᒪᓞᓝᓘᒯᓒᓝ"), showEndLabels );
			}
		}

		/// <summary>
		/// ApplyChanges function, propagate plugged in objects with changes made
		/// by user.
		/// </summary>
		///
		internal override void ApplyChanges()
		{
			// The base implementation runs before the per-element formatting.
			base.ApplyChanges();

			// Every selected object is formatted, not only the first one. A null entry formats the
			// chart itself, so several null entries would format the chart several times.
			foreach (Object target in GetChart())
			{
				if (target == null)
				{
					ApplyFormatting(GetChart());
				}
				else
				{
					// The same type list as IsVisible and OnPreRender; other selected types are
					// ignored.
					if (target is Chart ||
						target is ChartArea ||
						target is Series ||
						target is Title ||
						target is Annotation ||
						target is Axis ||
						target is Grid ||
						target is Legend)
					{
						// Propagate changes
						ApplyFormatting(target);
					}
				}
			}
		}

		/// <summary>
		/// InitPage function
		/// </summary>
		/// <param name="control">Dundas.Olap.WebUIControls.Ajax.PropertyPagesClassControl control</param>
		///
		internal override void InitPage( Dundas.Olap.WebUIControls.Ajax.PropertyPagesClassControl control )
		{
			// The base initialisation runs before the caption and image are set.
			base.InitPage( control );
			CaptionText = StringDecoder.Decode("ᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ");

			// The page image is taken from the palette-group command when it exists; otherwise
			// ImageUrl stays unset.
			Command command = GetChart().UI.Commands.FindCommand(ChartCommandType.SelectPaletteGroup);
			if (command != null)
			{
				ImageUrl = ChartHttpHandler.GetCommandImageUrl(command);
			}

			// Creates the child controls now, because ProcessRequest and OnPreRender use them
			// directly.
			EnsureChildControls();
		}

		/// <summary>
		/// Links every numeric, colour and hatch/gradient editor under this page to the chart,
		/// fills the dash-style list and builds the client script for the colour popups.
		/// </summary>
		private void ProcessRequest()
		{
			// Process request parameters
			foreach(DundasNumericEditor numericEditor in FindControlsOfType(this.Controls, typeof(DundasNumericEditor)))
			{
				numericEditor.Chart = GetChart();
			}

			foreach(ColorEditor colorPicker in FindControlsOfType(this.Controls, typeof(ColorEditor)))
			{
				colorPicker.LinkedChart = GetChart();
			}

			foreach(HatchGradientListBox listBox in FindControlsOfType(this.Controls, typeof(HatchGradientListBox)))
			{
				listBox.ChartControl = GetChart();
			}

			// The font dialog is linked to the chart separately from the type scans above.
			dlgFont.Chart = GetChart();

			// Fill out the drop down line style combobox
			string[] dashStyles = Enum.GetNames(typeof(ChartDashStyle));
			// The item text and value are both the enum name. This lets OnPreRender select an item
			// with FindByValue(Enum.GetName(...)).
			cmbLineStyle.Items.Clear();
			foreach(string style in dashStyles)
			{
				cmbLineStyle.Items.Add(new ListItem(style, style));
			}

			// The decoded template receives four arguments: the chart's UniqueID, a callback key,
			// both background colour popup client IDs, and a string combining the IDs of the
			// gradient and hatch popups.
			string script = string.Format(StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓞᓙᓍᓊᓝᓎᒰᒬᒑᓎᓟᓎᓗᓝᒕᒐᓤᒙᓦᒐᒕᒐᓤᒚᓦᒐᒕᒐᓤᒛᓦᒐᒕᒐᓤᒜᓦᒐᒒᒤ"), new object[]
			{
				GetChart().UniqueID,
				string.Concat(ChartCallbackManager.COLORSELECTOR_CLIENTSCRIPT_KEY, StringDecoder.Decode("ᓌᓕᓛᓐᓑᒣᒣ")),
				string.Concat(backColorPopup.ClientID, StringDecoder.Decode("ᒕ"), backEndColorPopup.ClientID),
				string.Concat(new string[]
				{
					backGradientPopup.ClientID,
					StringDecoder.Decode("ᒊᓐᒊ"),
					backGradientPopup.UniqueID,
					StringDecoder.Decode("ᒊᒐᒔᓍᓘᓌᓞᓖᓎᓗᓝᒗᓐᓎᓝᒮᓕᓎᓖᓎᓗᓝᒫᓢᒲᓍᒑᒐ"),
					backGradientPopup.ClientID,
					StringDecoder.Decode("ᒐᒒᒗᓕᓒᓍᒔᒐᒕ"),
					backHatchPopup.ClientID,
					StringDecoder.Decode("ᒊᓑᒊ"),
					backHatchPopup.UniqueID,
					StringDecoder.Decode("ᒊᒐᒔᓍᓘᓌᓞᓖᓎᓗᓝᒗᓐᓎᓝᒮᓕᓎᓖᓎᓗᓝᒫᓢᒲᓍᒑᒐ"),
					backHatchPopup.ClientID,
					StringDecoder.Decode("ᒐᒒᒗᓕᓒᓍᒔᒐ")
				})
			});
			// Both background colour popups share one script, so a change to either one involves
			// the gradient and hatch popups as well.
			backColorPopup.ValueText = script;
			backEndColorPopup.ValueText = script;
		}

		/// <summary>
		/// SubClassed OnPreRender
		/// </summary>
		/// <param name="e">EventArgs e</param>
		///
		protected override void OnPreRender( EventArgs e )
		{
			// ProcessRequest must run before the controls are filled, because it links the editors
			// to the chart and fills the line-style list.
			base.OnPreRender( e );

			this.ProcessRequest();

			chart = GetChart();
			objectsToEdit = GetSelectedObjects();

			// If no selected object qualifies, target stays null, every type test below fails, and
			// all sections remain enabled.
			object target = null;
			foreach (object obj in objectsToEdit)
			{
				if (obj == null)
				{
					target = chart;
					break;
				}
				if (obj is Chart ||
					obj is ChartArea ||
					obj is Series ||
					obj is Title ||
					obj is Annotation ||
					obj is Axis ||
					obj is Grid ||
					obj is Legend)
				{
					target = obj;
					break;
				}
			}

			// The background is disabled for axes and grids, and for 2D line-like series.
			bool backEnabled = true;
			if (target is Axis || target is Grid)
			{
				backEnabled = false;
			}
			else if (target is Series)
			{
				Series series = (Series)target;
				if (series.Type == SeriesChartType.FastLine ||
					series.Type == SeriesChartType.Line ||
					series.Type == SeriesChartType.PointAndFigure ||
					series.Type == SeriesChartType.Polar ||
					series.Type == SeriesChartType.Spline ||
					series.Type == SeriesChartType.StepLine ||
					series.Type == SeriesChartType.Stock)
				{
					// Both conditions must hold. A Line series in an existing area with Enable3D
					// false gets a disabled background; with Enable3D true, or when GetIndex
					// returns -1 for an area name that is not found, the background stays enabled.
					if (chart.ChartAreas.GetIndex(series.ChartArea) >= 0 && !chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
					{
						backEnabled = false;
					}
				}
			}

			// borderEnabled is never changed in the shown code, so the border section is always
			// enabled.
			bool borderEnabled = true;
			bool labelEnabled = true;
			bool showEndLabelsEnabled = true;
			// For example, a Title keeps the label section enabled but disables the end-labels
			// check box, while a Grid disables the label section.
			if (target is Chart || target is Grid || target is ChartArea)
			{
				labelEnabled = false;
			}
			else if (target is Series || target is Title || target is Annotation)
			{
				showEndLabelsEnabled = false;
			}
			// Mirrors the early return in ApplyFormatting, so series labels are edited only on the
			// label page when that page exists.
			if (target is Series && GetChart().ContainPage(typeof(PropertyPagesLabel)))
			{
				labelEnabled = false;
			}

			backGroup.Disabled = !backEnabled;
			backColorPopup.Enabled = backEndColorPopup.Enabled = backGradientPopup.Enabled = backHatchPopup.Enabled = backEnabled;
			borderGroup.Disabled = !borderEnabled;
			borderColorPopup.Enabled = cmbLineStyle.Enabled = borderWidthEditor.Enabled = borderEnabled;
			labelGroup.Disabled = !labelEnabled;
			labelBackColorPopup.Enabled = dlgFont.Enabled = labelEnabled;
			chkShowEndLabels.Enabled = showEndLabelsEnabled;

			// Colours that are not found leave the fields at Color.Empty. The gradient and hatch
			// previews reuse the same two colours.
			if (backEnabled)
			{
				if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ")) != null)
				{
					backColor = (Color)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ"));
				}
				else if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒬᓘᓕᓘᓛ")) != null)
				{
					backColor = (Color)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒬᓘᓕᓘᓛ"));
				}
				if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ")) != null)
				{
					backEndColor = (Color)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ"));
				}
				backColorPopup.SelectedColor = backColor;
				backEndColorPopup.SelectedColor = backEndColor;

				if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ")) != null)
				{
					GradientType gradient = (GradientType)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ"));
					backGradientPopup.SelectedGradient = gradient;
					backGradientPopup.Color1 = backColor;
					backGradientPopup.Color2 = backEndColor;
				}
				else
				{
					// The gradient popup is hidden rather than disabled when the target has no
					// value for the property.
					backGradientPopup.Visible = false;
				}

				if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓊᓌᓔᒱᓊᓝᓌᓑᒼᓝᓢᓕᓎ")) != null)
				{
					ChartHatchStyle hatch = (ChartHatchStyle)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓊᓌᓔᒱᓊᓝᓌᓑᒼᓝᓢᓕᓎ"));
					backHatchPopup.HatchStyle = hatch;
					backHatchPopup.Color1 = backColor;
					backHatchPopup.Color2 = backEndColor;
				}
				else
				{
					backHatchPopup.Visible = false;
				}
			}

			if (borderEnabled)
			{
				// With the background disabled, the border colour is read from the same property
				// that ApplyFormatting fills for line-like series. This keeps the read and the
				// write symmetric.
				if (!backEnabled && ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒬᓘᓕᓘᓛ")) != null)
				{
					borderColor = (Color)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒬᓘᓕᓘᓛ"));
				}
				else if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᒬᓘᓕᓘᓛ")) != null)
				{
					borderColor = (Color)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᒬᓘᓕᓘᓛ"));
				}
				else if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒵᓒᓗᓎᒬᓘᓕᓘᓛ")) != null)
				{
					borderColor = (Color)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒵᓒᓗᓎᒬᓘᓕᓘᓛ"));
				}
				else if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ")) != null)
				{
					borderColor = (Color)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ"));
				}
				borderColorPopup.SelectedColor = borderColor;

				// Defaults to 1 when none of the three width properties has a value.
				int borderWidth = 1;
				if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᓀᓒᓍᓝᓑ")) != null)
				{
					borderWidth = (int)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᓀᓒᓍᓝᓑ"));
				}
				else if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ")) != null)
				{
					borderWidth = (int)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ"));
				}
				else if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒵᓒᓗᓎᓀᓒᓍᓝᓑ")) != null)
				{
					borderWidth = (int)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒵᓒᓗᓎᓀᓒᓍᓝᓑ"));
				}
				borderWidthEditor.Value = borderWidth;

				// NotSet is shown when no dash-style property has a value.
				ChartDashStyle borderStyle = ChartDashStyle.NotSet;
				if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᒼᓝᓢᓕᓎ")) != null)
				{
					borderStyle = (ChartDashStyle)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᒼᓝᓢᓕᓎ"));
				}
				else if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒼᓝᓢᓕᓎ")) != null)
				{
					borderStyle = (ChartDashStyle)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛᒼᓝᓢᓕᓎ"));
				}
				else if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒵᓒᓗᓎᒼᓝᓢᓕᓎ")) != null)
				{
					borderStyle = (ChartDashStyle)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒵᓒᓗᓎᒼᓝᓢᓕᓎ"));
				}

				// If no list item carries that enum name, no item is selected.
				ListItem styleItem = cmbLineStyle.Items.FindByValue(Enum.GetName(typeof(ChartDashStyle), borderStyle));
				if (styleItem != null)
				{
					styleItem.Selected = true;
				}
			}

			if (labelEnabled)
			{
				// The same axis-to-LabelStyle redirect that ApplyFormatting uses, so reads and
				// writes agree.
				object labelObject = target;
				if (target is Axis)
				{
					labelObject = ((Axis)target).LabelStyle;
				}

				if (ChartWebHelpers.GetPropertyValue(labelObject, StringDecoder.Decode("ᒯᓘᓗᓝᒬᓘᓕᓘᓛ")) != null)
				{
					labelBackColor = (Color)ChartWebHelpers.GetPropertyValue(labelObject, StringDecoder.Decode("ᒯᓘᓗᓝᒬᓘᓕᓘᓛ"));
				}
				else if (ChartWebHelpers.GetPropertyValue(labelObject, StringDecoder.Decode("ᒽᓎᓡᓝᒬᓘᓕᓘᓛ")) != null)
				{
					labelBackColor = (Color)ChartWebHelpers.GetPropertyValue(labelObject, StringDecoder.Decode("ᒽᓎᓡᓝᒬᓘᓕᓘᓛ"));
				}
				else if (ChartWebHelpers.GetPropertyValue(labelObject, StringDecoder.Decode("ᒬᓘᓕᓘᓛ")) != null)
				{
					labelBackColor = (Color)ChartWebHelpers.GetPropertyValue(labelObject, StringDecoder.Decode("ᒬᓘᓕᓘᓛ"));
				}
				labelBackColorPopup.SelectedColor = labelBackColor;

				if (ChartWebHelpers.GetPropertyValue(labelObject, StringDecoder.Decode("ᒯᓘᓗᓝ")) != null)
				{
					// If neither font property has a value, the dialog shows the 8-point default
					// held in the font field.
					font = (Font)ChartWebHelpers.GetPropertyValue(labelObject, StringDecoder.Decode("ᒯᓘᓗᓝ"));
				}
				else if (ChartWebHelpers.GetPropertyValue(labelObject, StringDecoder.Decode("ᒽᓎᓡᓝᒯᓘᓗᓝ")) != null)
				{
					font = (Font)ChartWebHelpers.GetPropertyValue(labelObject, StringDecoder.Decode("ᒽᓎᓡᓝᒯᓘᓗᓝ"));
				}
				dlgFont.DialogFont = font;

				// The box is left unchecked when end labels do not apply to the target.
				bool showEndLabels = false;
				if (showEndLabelsEnabled)
				{
					if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒪᓞᓝᓘᒯᓒᓝᒽᓎᓡᓝ")) != null)
					{
						showEndLabels = (bool)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒪᓞᓝᓘᒯᓒᓝᒽᓎᓡᓝ"));
					}
					else if (ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒵᓊᓋᓎᓕᓜᒪᓞᓝᓘᒯᓒᓝ")) != null)
					{
						showEndLabels = (bool)ChartWebHelpers.GetPropertyValue(target, StringDecoder.Decode("ᒵᓊᓋᓎᓕᓜᒪᓞᓝᓘᒯᓒᓝ"));
					}
				}
				chkShowEndLabels.Checked = showEndLabels;
			}
		}

		/// <summary>
		/// These fields hold the values read in OnPreRender; Color.Empty stands until a matching
		/// property is found.
		/// </summary>
		private Color backColor = Color.Empty;
		private Color backEndColor = Color.Empty;
		private Color borderColor = Color.Empty;
		private Color labelBackColor = Color.Empty;

		/// <summary>
		/// Default font for the dialog: ChartPicture.DefaultFont at 8 points.
		/// </summary>
		private Font font = new Font(ChartPicture.DefaultFont.FontFamily, 8f);

		public ChartFormatPage()
		{
		}
	}
}
