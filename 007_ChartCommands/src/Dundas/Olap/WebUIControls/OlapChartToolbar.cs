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

		private string olapChartID = string.Empty;

		/// <summary>
		/// Gets or sets the ID of the OLAP chart whose manager the toolbar takes when none is set.
		/// </summary>
		[System.ComponentModel.Category("Olap"), System.ComponentModel.DefaultValue(""), System.ComponentModel.TypeConverter(typeof(ChartCommands.ChartNameConverter2))]
		public string OlapChartID
		{
			get { return this.olapChartID; }
			set { this.olapChartID = value == null || value == Dundas.Olap.Manager.DundasResSR.NotSet ? string.Empty : value; }
		}

		protected override void OnLoad(System.EventArgs e)
		{
			OlapChart chart = this.OlapManager == null ? ManagerSupport.ControlHelper.FindControlValue(this.NamingContainer, this.olapChartID) as OlapChart : null;
			if (chart != null)
			{
				this.OlapManager = chart.OlapManager;
			}
			base.OnLoad(e);
		}
	}
}
