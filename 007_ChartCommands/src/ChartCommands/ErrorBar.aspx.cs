/*
 * Property page that edits error bars on a chart series. It decides whether it should appear for
 * the current selection, loads existing settings into its radio buttons and numeric editors before
 * rendering, and on apply replaces the error bar formula series through the chart's ErrorBar
 * command. IsVisible, ApplyChanges and OnPreRender each re-read the chart and selection into the
 * private fields themselves. ApplyChanges and OnPreRender both rely on GetErrorBarSeries to
 * resolve which series carries the bars and which formula series draws them. Settings are read as
 * decoded request keys and attribute names, and are joined into one parameter string for the
 * command.
 */
using System;
using System.Globalization;
using System.Web.UI;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.Ajax;

namespace ChartCommands
{
	internal class ErrorBarPage : ErrorBarPageBase
	{
		private Chart m_chart;
		private System.Collections.IEnumerable m_selectedObjects;
		/// <summary>
		/// Series the error bars are computed for. GetErrorBarSeries sets it to the parent of a
		/// selected formula series, or to the selected series itself.
		/// </summary>
		private Series m_errorBarSeries;
		/// <summary>
		/// Formula series that currently draws the error bars, or null when there is none.
		/// ApplyChanges removes it by name before creating a new one.
		/// </summary>
		private Series m_referenceSeries;

		/// <summary>
		/// Determines if Error bars can be shown for the current selection.
		/// </summary>
		/// <returns>True if Error bar option should be shown for current series.</returns>
		internal override bool IsVisible()
		{
			// Get series from collection
			m_chart = GetChart();
			m_selectedObjects = GetSelectedObjects();

			// If we selected at least one series
			foreach(object selectedObject in GetSelectedObjects())
			{
				// Only the first Series in the selection decides the result. Other object types
				// are skipped, and a selection with no Series falls through to false.
				if(selectedObject is Series)
				{
					// Get parent series for this selected series
					Series parentSeries = m_chart.UI.Formulas.FindParentSeries((Series)selectedObject);

					if(parentSeries != null)
					{
						// Check if this series is a formula series of its parent.
						for(int i = 0; i < IndicatorPage.IndicatorCommands.Length; i++)
						{
							// Each indicator command is tried against the parent. If the binding's
							// formula series is the selected object itself, the selection is an
							// indicator output and gets no error bars.
							FormulaRegistry.FormulaBinding commandRef = m_chart.UI.Formulas.FindFormulaByCommand(
								parentSeries, 
								IndicatorPage.IndicatorCommands[i]);

							// The object cast makes this a reference comparison with the selected
							// item.
							if(commandRef != null && (object)commandRef.FormulaSeries == selectedObject)
							{
								// Fail if selected Series is a formula series
								return false;
							}
						}
					}

					// One series passed, allow the Error bars
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Applies changes.
		/// </summary>
		internal override void ApplyChanges()
		{
			// Base changes are applied first. The private fields are then reloaded, so this method
			// does not depend on IsVisible or OnPreRender having run.
			base.ApplyChanges();
			
			m_chart = GetChart();
			m_selectedObjects = GetSelectedObjects();

			// Clear Error bar series
			m_errorBarSeries = null;
			m_referenceSeries = null;

			// Get series from collection
			GetErrorBarSeries(m_selectedObjects);
					
			// Execute edit command for Error bar on selected series
			if(m_errorBarSeries != null)
			{
				// Remove old Error bar series first.
				if(m_referenceSeries != null)
				{
					// The lookup is by name and the index is checked, because the reference series
					// may already be gone from the collection. Removal happens before the type is
					// read, so every apply clears the old bars even when no new ones are added.
					int index = m_chart.Series.GetIndex(m_referenceSeries.Name);
					if(index >= 0)
					{
						m_chart.Series.RemoveAt(index);
					}
				}
				
				// Get Error bar type (none = remove Error bar series)
				string errorBarType = GetRequestValue(StringDecoder.Decode("ᒮᓛᓛᓘᓛᒫᓊᓛᒽᓢᓙᓎ"));
				// Only a type other than this literal builds and runs the command. With this
				// literal, the page ends with the old series removed and nothing added.
				if(errorBarType != StringDecoder.Decode("ᒷᓘᓗᓎ"))
				{
					Command errorBarCommand  = m_chart.UI.Commands.FindCommand(ChartCommandType.ErrorBar);
					if(errorBarCommand != null)
					{	
						// Setup parameters
						string	parameters		= string.Empty;
						
						// Change type
						string type = errorBarType;
						// The decoded suffix is appended when the type appears inside the decoded
						// literal. String.IndexOf returns 0 for an empty type, so an empty value
						// also gets the suffix.
						if(StringDecoder.Decode("ᒾᓙᓙᓎᓛᒕᒵᓘᓠᓎᓛ").IndexOf(type) != -1)
						{
							type += StringDecoder.Decode("ᒮᓛᓛᓘᓛ");
						}

						// The parameters form one string: the style pair, then the value pair,
						// then the name of the series the bars belong to, with each later pair
						// joined on by a decoded separator.
						parameters += StringDecoder.Decode("ᒮᓛᓛᓘᓛᒫᓊᓛᒼᓝᓢᓕᓎᒦ");
						parameters += type;
						
						// Change value
						string value = string.Empty;
						string valueType = GetRequestValue(StringDecoder.Decode("ᒮᓛᓛᓘᓛᒬᓊᓕᓌᒽᓢᓙᓎ"));
						// Each value type wraps its number in a decoded prefix and a closing
						// suffix. Any other value type leaves value empty, so only the key of that
						// pair is sent.
						if(valueType == StringDecoder.Decode("ᒼᓝᓊᓗᓍᓊᓛᓍ"))
						{
							value = StringDecoder.Decode("ᒼᓝᓊᓗᓍᓊᓛᓍᒮᓛᓛᓘᓛᒑ");
							// The cast to int truncates toward zero, so a request value of 2.7 is
							// sent as 2. Invariant formatting keeps the decimal separator
							// independent of the server locale.
							value += ((int)GetRequestDouble(StringDecoder.Decode("ᒼᓝᓊᓗᓍᓊᓛᓍᒬᓊᓕᓌᒿᓊᓕᓞᓎ"))).ToString(CultureInfo.InvariantCulture);
							value += StringDecoder.Decode("ᒒ");
							
						}
						else if(valueType == StringDecoder.Decode("ᒭᓎᓟᓒᓊᓝᓒᓘᓗ"))
						{
							value = StringDecoder.Decode("ᒼᓝᓊᓗᓍᓊᓛᓍᒭᓎᓟᓒᓊᓝᓒᓘᓗᒑ");
							value += ((int)GetRequestDouble(StringDecoder.Decode("ᒭᓎᓟᓒᓊᓝᓒᓘᓗᒬᓊᓕᓌᒿᓊᓕᓞᓎ"))).ToString(CultureInfo.InvariantCulture);
							value += StringDecoder.Decode("ᒒ");
						}
						else if(valueType == StringDecoder.Decode("ᒹᓎᓛᓌᓎᓗᓝᓊᓐᓎ"))
						{
							value = StringDecoder.Decode("ᒹᓎᓛᓌᓎᓗᓝᓊᓐᓎᒑ");
							// Unlike the first two modes, this one keeps the fraction, so 12.5 is
							// sent as 12.5.
							value += ((double)GetRequestDouble(StringDecoder.Decode("ᒹᓎᓛᓌᓎᓗᓝᓊᓐᓎᒬᓊᓕᓌᒿᓊᓕᓞᓎ"))).ToString(CultureInfo.InvariantCulture);
							value += StringDecoder.Decode("ᒒ");
						}
						else if(valueType == StringDecoder.Decode("ᒯᓒᓡᓎᓍ"))
						{
							value = StringDecoder.Decode("ᒯᓒᓡᓎᓍᒿᓊᓕᓞᓎᒑ");
							value += ((double)GetRequestDouble(StringDecoder.Decode("ᒯᓒᓡᓎᓍᒬᓊᓕᓌᒿᓊᓕᓞᓎ"))).ToString(CultureInfo.InvariantCulture);
							value += StringDecoder.Decode("ᒒ");
						}

						parameters += StringDecoder.Decode("ᒕᒉᒮᓛᓛᓘᓛᒫᓊᓛᒽᓢᓙᓎᒦ") + value;

						// Refrence series
						parameters += StringDecoder.Decode("ᒕᒉᒮᓛᓛᓘᓛᒫᓊᓛᒼᓎᓛᓒᓎᓜᒦ") + m_errorBarSeries.Name;

						// The command receives the parent series as its target. Afterwards the
						// binding for its command type is looked up to remember the newly created
						// formula series.
						errorBarCommand.Execute(m_errorBarSeries, parameters);

						// Save reference series
						FormulaRegistry.FormulaBinding reference = m_chart.UI.Formulas.FindFormulaByCommand(m_errorBarSeries, errorBarCommand.CommandType);
						if(reference != null)
						{
							m_referenceSeries = reference.FormulaSeries;
						}
					}
				}
			}
		}

		/// <summary>
		/// Initialize property page parameters.
		/// </summary>
		/// <param name="control">Page property control reference.</param>
		internal override void InitPage(PropertyPagesClassControl control)
		{
			// The caption is always set. The image URL keeps its previous value when the chart has
			// no ErrorBar command.
			base.InitPage(control);

			// Setup page title
			CaptionText = StringDecoder.Decode("ᒮᓛᓛᓘᓛᒉᒫᓊᓛᓜ");
			
			// Find chart manager command
			Command errorBarCommand  = GetChart().UI.Commands.FindCommand(ChartCommandType.ErrorBar);
			if(errorBarCommand != null)
			{
				// Use the command image for the page
				ImageUrl = ChartHttpHandler.GetCommandImageUrl(errorBarCommand);
			}
		}

		/// <summary>
		/// Gets series from collection.
		/// </summary>
		/// <param name="selectedObjects">Selected object collection.</param>
		private void GetErrorBarSeries(System.Collections.IEnumerable selectedObjects)
		{
			// Get supported series from collection
			m_errorBarSeries = null;
			m_referenceSeries = null;
			foreach(object selectedObject in selectedObjects)
			{
				// Find series
				if(selectedObject is Series)
				{
					// Check of this series is already a formula series
					Series errorBarSeries = m_chart.UI.Formulas.FindParentSeries((Series)selectedObject);
					// A selected series with a parent is itself a formula series: it becomes the
					// reference and its parent becomes the series the bars belong to. Only the
					// first Series is used.
					if(errorBarSeries != null)
					{
						m_referenceSeries = (Series)selectedObject;
						m_errorBarSeries = errorBarSeries;
						break;
					}
					else
					{
						m_errorBarSeries = (Series)selectedObject;
						break;
					}
				}
			}

			// Get Error bar series for this selected series
			FormulaRegistry.FormulaBinding commandRef = m_chart.UI.Formulas.FindFormulaByCommand(
				m_errorBarSeries, 
				ChartCommandType.ErrorBar);

			// When found, this binding overrides a reference picked above. For example, selecting
			// an indicator series of a parent that also has error bars yields the error bar series
			// as the reference.
			if(commandRef != null)
			{
				m_referenceSeries = commandRef.FormulaSeries;
			}
		} // GetErrorBarSeries

		/// <summary>
		/// Sets up preview images and the current Error bar settings.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// Setup preview images
			SecondPreviewImage.Src = ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᒮᓛᓛᓘᓛᒫᓊᓛᒫᓘᓝᓑᒗᓐᓒᓏ"), GetChart());
			FourthPreviewImage.Src = ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᒮᓛᓛᓘᓛᒫᓊᓛᒵᓘᓠᓎᓛᒗᓐᓒᓏ"), GetChart());
			FirstPreviewImage.Src = ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᒮᓛᓛᓘᓛᒫᓊᓛᒷᓘᓗᓎᒗᓐᓒᓏ"), GetChart());
			ThirdPreviewImage.Src = ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᒮᓛᓛᓘᓛᒫᓊᓛᒾᓙᓙᓎᓛᒗᓐᓒᓏ"), GetChart());

			m_chart = GetChart();
			m_selectedObjects = GetSelectedObjects();

			// Get series from collection
			m_errorBarSeries = null;
			m_referenceSeries = null;
			// The series pair is resolved afresh here. With no reference series, the radios keep
			// their state until the defaults below.
			GetErrorBarSeries(m_selectedObjects);

			// Read current settings from the Error bar series
			if(m_referenceSeries != null)
			{
				string attributeValue = m_referenceSeries[StringDecoder.Decode("ᒮᓛᓛᓘᓛᒫᓊᓛᒼᓝᓢᓕᓎ")];
				if(attributeValue != null)
				{
					// Style matching ignores case. An attribute that matches none of the three
					// literals leaves the style radios unchecked, so None becomes selected below.
					if(string.Compare(attributeValue, StringDecoder.Decode("ᒫᓘᓝᓑ"), true) == 0)
					{
						FirstChoiceRadio.Checked = true;
					}
					else if(string.Compare(attributeValue, StringDecoder.Decode("ᒾᓙᓙᓎᓛᒮᓛᓛᓘᓛ"), true) == 0)
					{
						SecondChoiceRadio.Checked = true;
					}
					else if(string.Compare(attributeValue, StringDecoder.Decode("ᒵᓘᓠᓎᓛᒮᓛᓛᓘᓛ"), true) == 0)
					{
						ThirdChoiceRadio.Checked = true;
					}
				}

				attributeValue = m_referenceSeries[StringDecoder.Decode("ᒮᓛᓛᓘᓛᒫᓊᓛᒽᓢᓙᓎ")];
				if(attributeValue != null)
				{
					// Parsing is wrapped because SetEditorValue calls double.Parse, which throws
					// on a malformed number. A failure leaves the editor at its current value,
					// though the mode radio may already be checked.
					try
					{
						// The value is lowered before the prefix checks, so the stored attribute
						// may use any case.
						attributeValue = attributeValue.ToLower();
						if(attributeValue.StartsWith(StringDecoder.Decode("ᓜᓝᓊᓗᓍᓊᓛᓍᓎᓛᓛᓘᓛ")))
						{
							ModeOneRadio.Checked = true;
							SetEditorValue(ModeOneValueEditor, attributeValue);
						}
						else if(attributeValue.StartsWith(StringDecoder.Decode("ᓜᓝᓊᓗᓍᓊᓛᓍᓍᓎᓟᓒᓊᓝᓒᓘᓗ")))
						{
							ModeTwoRadio.Checked = true;
							SetEditorValue(ModeTwoValueEditor, attributeValue);
						}
						else if(attributeValue.StartsWith(StringDecoder.Decode("ᓙᓎᓛᓌᓎᓗᓝᓊᓐᓎ")))
						{
							ModeThreeRadio.Checked = true;
							SetEditorValue(ModeThreeValueEditor, attributeValue);
						}
						else if(attributeValue.StartsWith(StringDecoder.Decode("ᓏᓒᓡᓎᓍᓟᓊᓕᓞᓎ")))
						{
							ModeFourRadio.Checked = true;
							SetEditorValue(ModeFourValueEditor, attributeValue);
						}
					}
					catch
					{
					}
				}
			}

			// Default selections
			NoneRadio.Checked = !ThirdChoiceRadio.Checked && !SecondChoiceRadio.Checked && !FirstChoiceRadio.Checked;
			// Together with the line above, this leaves a checked button in each radio group when
			// the attributes gave nothing usable.
			ModeOneRadio.Checked = !ModeTwoRadio.Checked && !ModeThreeRadio.Checked && !ModeFourRadio.Checked;

			// Enable value editors
			ModeOneValueEditor.Enabled = ModeOneRadio.Checked;
			// Only the editor of the checked mode is enabled.
			ModeTwoValueEditor.Enabled = ModeTwoRadio.Checked;
			ModeThreeValueEditor.Enabled = ModeThreeRadio.Checked;
			ModeFourValueEditor.Enabled = ModeFourRadio.Checked;

			ModeOneValueEditor.Chart = m_chart;
			ModeTwoValueEditor.Chart = m_chart;
			ModeThreeValueEditor.Chart = m_chart;
			ModeFourValueEditor.Chart = m_chart;
		}

		/// <summary>
		/// Sets the editor value from the number in parentheses.
		/// </summary>
		/// <param name="editor">Numeric editor.</param>
		/// <param name="text">Attribute text.</param>
		private void SetEditorValue(DundasNumericEditor editor, string text)
		{
			// For example, the text "abc(2.5 )" gives index 3 and substring "2.5 )", which is
			// trimmed to "2.5" and sets the value to 2.5. A '(' at position 0, or no '(' at all,
			// leaves the editor unchanged.
			int index = text.IndexOf('(');
			if(index > 0)
			{
				string number = text.Substring(index + 1);
				number = number.TrimEnd(new char[]{' ', ')'});
				editor.Value = double.Parse(number, CultureInfo.InvariantCulture);
			}
		}
	}
}
