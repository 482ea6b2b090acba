using System;
using System.Collections;
using System.Drawing;
using ChartCommands;
using Dundas.Olap.WebUIControls;

namespace Dundas.Charting.WebControl.Utilities
{
	/// <summary>
	/// Design-time selection of a chart element. The chart designer sets the clicked point; the
	/// selector finds the title, legend or chart area under it and keeps the hit context that the
	/// smart-tag panel edits.
	/// </summary>
	internal class SelectorManager
	{
		#region Fields

		private Chart chart;
		private Point selectionPoint = new Point(-1, -1);
		private ChartHitContext objectInfo = new ChartHitContext();

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the selector of a chart.
		/// </summary>
		/// <param name="chart">Chart whose elements are selected.</param>
		public SelectorManager(Chart chart)
		{
			this.chart = chart;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the hit context of the selected element; its element type is None while the chart
		/// itself is selected.
		/// </summary>
		internal ChartHitContext ObjectInfo
		{
			get
			{
				return this.objectInfo;
			}
		}

		/// <summary>
		/// Gets or sets the selection point in chart pixels; setting it selects the element under
		/// the point. (-1,-1) lies outside the chart and selects the chart itself.
		/// </summary>
		public Point SelectionPoint
		{
			get
			{
				return this.selectionPoint;
			}
			set
			{
				this.selectionPoint = value;
				this.objectInfo = ChartHitContext.FromHitObject(this.HitTest(value), this.chart);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Clears the selection, so the chart itself is selected.
		/// </summary>
		public void DisableSelection()
		{
			this.selectionPoint = new Point(-1, -1);
			this.objectInfo = new ChartHitContext();
		}

		/// <summary>
		/// Drops the selection when an element it names was removed from the chart.
		/// </summary>
		public void EnsureValidSelection()
		{
			ChartHitContext info = this.objectInfo;
			bool valid = IsIn(this.chart.ChartAreas, info.HitChartArea) &&
				IsIn(this.chart.Series, info.HitSeries) &&
				IsIn(this.chart.Legends, info.HitLegend) &&
				IsIn(this.chart.Titles, info.HitTitle) &&
				IsIn(this.chart.Annotations, info.HitAnnotation);
			if (!valid)
			{
				this.DisableSelection();
			}
		}

		/// <summary>
		/// True when the element is not set or is still an item of the collection.
		/// </summary>
		private static bool IsIn(IList items, object element)
		{
			return element == null || (items != null && items.Contains(element));
		}

		/// <summary>
		/// Finds the element under a point: titles and legends first, as they are drawn over the
		/// chart areas; null when the point hits none.
		/// </summary>
		/// <param name="point">Point in chart pixels.</param>
		private object HitTest(Point point)
		{
			double width = this.chart.Width.Value;
			double height = this.chart.Height.Value;
			if (point.X < 0 || point.Y < 0 || width <= 0 || height <= 0)
			{
				return null;
			}
			// Element positions are kept in percent of the chart size.
			PointF relative = new PointF((float)(point.X * 100.0 / width), (float)(point.Y * 100.0 / height));
			foreach (Title title in this.chart.Titles)
			{
				if (title.Visible && title.Position.ToRectangleF().Contains(relative))
				{
					return title;
				}
			}
			foreach (Legend legend in this.chart.Legends)
			{
				if (legend.Enabled && legend.Position.ToRectangleF().Contains(relative))
				{
					return legend;
				}
			}
			foreach (ChartArea area in this.chart.ChartAreas)
			{
				if (area.Position.ToRectangleF().Contains(relative))
				{
					return area;
				}
			}
			return null;
		}

		#endregion
	}
}
