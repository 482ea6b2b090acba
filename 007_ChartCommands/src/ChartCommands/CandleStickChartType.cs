using System.Drawing;
using Dundas.Charting.WebControl.ChartTypes;

namespace ChartCommands {
	/// <summary>
	/// Candlestick variant of the stock chart type.
	/// </summary>
	/// <remarks>
	/// Uses the candlestick style for its open/close marks. The Name property also acts as
	/// a reference to the resource holding the chart type's image.
	/// </remarks>
	internal class CandleStickChartType : StockChartType
	{
		public CandleStickChartType()
			: base(Dundas.Charting.WebControl.ChartTypes.StockOpenCloseMarkStyle.CandleStick)
		{
			chx = true;
		}

		/// <summary>
		/// Name of the chart type.
		/// </summary>
		public override string Name
		{
			get
			{
				return StringDecoder.a("ᒬᓊᓗᓍᓕᓎᒼᓝᓒᓌᓔ");
			}
		}

		/// <summary>
		/// Returns an Image object for the chart type to be displayed in the designer.
		/// </summary>
		/// <param name="registry">ChartTypeRegistry object.</param>
		/// <returns>Image object.</returns>
		public override Image GetImage(ChartTypeRegistry registry)
		{
			return (Image)registry.ResourceManager.GetObject(Name + StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓢᓙᓎ"));
		}
	}
}
