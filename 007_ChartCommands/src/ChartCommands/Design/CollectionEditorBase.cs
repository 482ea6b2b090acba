using System;
using System.ComponentModel.Design;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Base of the chart's collection editors: the standard collection editor, plus the lookup of
	/// the chart that owns the edited object.
	/// </summary>
	internal class CollectionEditorBase : CollectionEditor
	{
		/// <summary>
		/// Initializes the editor for the given collection type.
		/// </summary>
		/// <param name="type">Collection type.</param>
		public CollectionEditorBase(Type type)
			: base(type)
		{
		}

		/// <summary>
		/// Gets the chart that owns the edited object: the chart itself, the chart of a series, of
		/// a chart area or of an annotation; for a multi-selection, the chart of its first object.
		/// </summary>
		/// <param name="instance">Context instance of the editor.</param>
		/// <returns>Owning chart, or null when none is found.</returns>
		public static Chart GetChart(object instance)
		{
			Array selection = instance as Array;
			if (selection != null)
			{
				instance = selection.Length > 0 ? selection.GetValue(0) : null;
			}
			if (instance is Chart)
			{
				return (Chart)instance;
			}
			if (instance is Series)
			{
				return ((Series)instance).Chart;
			}
			if (instance is ChartArea)
			{
				ChartArea area = (ChartArea)instance;
				return area.Common != null ? area.Common.Chart : null;
			}
			if (instance is Annotation)
			{
				return ((Annotation)instance).Chart;
			}
			return null;
		}

		/// <summary>
		/// Creates a series for the given chart area with the first free default name.
		/// </summary>
		/// <param name="chart">Chart the series is made for.</param>
		/// <param name="chartAreaName">Chart area the series is placed in.</param>
		/// <returns>New series, not yet added to the chart.</returns>
		public static Series GetTemplateSeries(Chart chart, string chartAreaName)
		{
			return SeriesFactory.CreateSeries(chart, chartAreaName);
		}
	}
}
