namespace Dundas.Olap.Manager
{
	/// <summary>
	/// Identifies a data axis of the current OLAP report. The value of an axis is the index of its
	/// descriptor in <see cref="OlapReport.AxisDescriptors"/>; the grid and chart names of an axis
	/// share that value. <see cref="None"/> and <see cref="Sort"/> name no report axis.
	/// </summary>
	public enum DataAxisType
	{
		/// <summary>
		/// The categorical axis: the chart categories and the grid columns.
		/// </summary>
		Categorical = 0,

		/// <summary>
		/// The series axis: the chart series and the grid rows.
		/// </summary>
		Series = 1,

		/// <summary>
		/// The slicer axis that filters the whole cell set.
		/// </summary>
		Slicer = 2,

		/// <summary>
		/// No axis.
		/// </summary>
		None = 3,

		/// <summary>
		/// The axis a sorting dialog shows the measures of.
		/// </summary>
		Sort = 4,

		/// <summary>
		/// The grid columns.
		/// </summary>
		Columns = Categorical,

		/// <summary>
		/// The grid rows.
		/// </summary>
		Rows = Series,

		/// <summary>
		/// The chart axis that holds one row of category labels per dimension.
		/// </summary>
		Row = Categorical,

		/// <summary>
		/// The page (slicer) axis.
		/// </summary>
		Page = Slicer,

		/// <summary>
		/// The slicer shown in the chart title.
		/// </summary>
		Title = Slicer
	}
}
