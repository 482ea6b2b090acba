namespace ManagerSupport
{
	/// <summary>
	/// Keywords that localizable texts hold in place of the values the manager puts in at run time.
	/// </summary>
	internal static class ExtendedLocalizationKeywords
	{
		/// <summary>
		/// The localized name of an axis.
		/// </summary>
		internal const string AxisText = "#AXISNAME";

		/// <summary>
		/// The sort order, or the top or bottom count of a filter.
		/// </summary>
		internal const string SortOrder = "#SORTORDER";

		/// <summary>
		/// The caption of a measure.
		/// </summary>
		internal const string MeasureName = "#MEASURENAME";

		/// <summary>
		/// The name of a report.
		/// </summary>
		internal const string ReportName = "#REPORTNAME";

		/// <summary>
		/// The first value of a filter range.
		/// </summary>
		internal const string Value1 = "#VAL1";

		/// <summary>
		/// The second value of a filter range.
		/// </summary>
		internal const string Value2 = "#VAL2";
	}
}
