namespace Dundas.Olap.WebUIControls
{
	/// <summary>
	/// The toolbar control is used to display buttons at the top of the chart, that can Perform operations
	/// such as zooming in and out, choosing sub-forms, and more.
	/// </summary>
	/// <remarks>To add additional buttons, such as ones with custom menu windows, you can use the Toolbar.Items collection.</remarks>
	[System.ComponentModel.Designer(typeof(ChartCommands.OlapChartSiteDesigner)),
	 System.ComponentModel.ToolboxItem(false)]
	public class OlapChartToolbar : OlapToolbar
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public OlapChartToolbar()
		{
		}
	}
}
