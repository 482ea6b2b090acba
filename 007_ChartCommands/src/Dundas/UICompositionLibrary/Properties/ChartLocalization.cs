/*
 * Constant English texts of the chart's smart-tag panel: captions of its items and categories, and
 * the messages and dialog captions used when a series or chart area is deleted.
 */
namespace Dundas.UICompositionLibrary.Properties
{
	/// <summary>
	/// Texts of the chart's smart-tag panel: item captions, transaction names and confirmations.
	/// </summary>
	internal static class ChartLocalization
	{
		internal const string CE_SHOW_PROPERTIES = "Show Properties";
		internal const string CE_CATEGORY_DUNDAS_ICON = "Properties";
		internal const string CE_CATEGORY_DUNDAS_ICON_DESCRIPTION = "Opens the property editor of the selected chart element.";
		internal const string CE_UTILITIES_CATEGORY = "Utilities";
		internal const string CE_MENU_ADD_SERIES_TEXT = "Add Series";
		internal const string CE_MENU_ADD_CHARTAREA_TEXT = "Add Chart Area";
		/// <summary>
		/// PART_1 and PART_2 read as one question only with a name between them: for a series named
		/// Series1 they give Delete the series 'Series1'?
		/// </summary>
		internal const string CE_MESSAGE_SERIES_PART_1 = "Delete the series '";
		internal const string CE_MESSAGE_SERIES_PART_2 = "'?";
		internal const string CE_CAPTION_CONFIRM_SERIAL_REMOVING = "Confirm Delete";
		internal const string CE_MENU_DELETE_SERIES_TEXT = "Delete Series";
		/// <summary>
		/// This part is a whole sentence by itself; PART_2 and PART_3 wrap a chart area's name the
		/// same way the series parts do.
		/// </summary>
		internal const string CE_MESSAGE_REG_CHARTAREA_PART_1 = "The chart must keep at least one chart area.";
		internal const string CE_CAPTION_INVALID_OPERATION = "Invalid Operation";
		internal const string CE_MESSAGE_REG_CHARTAREA_PART_2 = "Delete the chart area '";
		internal const string CE_MESSAGE_REG_CHARTAREA_PART_3 = "'? Its series move to another chart area.";
		internal const string CE_MENU_DELETE_CHARTAREA_TEXT = "Delete Chart Area";
		internal const string CE_CAPTION_CHART = "Chart";
	}
}
