using System.ComponentModel.Design;
using Dundas.Charting.WebControl.Design;

namespace Dundas.Olap.WebUIControls
{
	/// <summary>
	/// Writing of the chart's markup tag while the page designer shows the chart.
	/// </summary>
	internal class ChartDesignerTag
	{
		/// <summary>
		/// Found by name and run by the chart designer when its tag is dirty.
		/// </summary>
		internal class ChartDesignerTagPersist
		{
			/// <summary>
			/// Reports the chart being rendered as changed, so the host writes its markup into
			/// the tag again.
			/// </summary>
			public static void Persist()
			{
				DundasChartDesigner designer = DundasChartDesigner.controlDesigner;
				if (designer == null || designer.Component == null || designer.Component.Site == null)
				{
					return;
				}
				IComponentChangeService changeService = designer.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeService != null)
				{
					changeService.OnComponentChanging(designer.Component, null);
					changeService.OnComponentChanged(designer.Component, null, null, null);
				}
			}
		}
	}
}
