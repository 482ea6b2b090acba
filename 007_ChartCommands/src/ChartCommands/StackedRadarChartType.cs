/*
 * Radar variant that stacks each series on the running totals of earlier series, registered under
 * its own name.
 */
namespace ChartCommands
{
	internal class StackedRadarChartType : RadarChartType
	{
		internal new static string GetChartTypeName()
		{
			return StringDecoder.Decode("ᒼᓝᓊᓌᓔᓎᓍᒻᓘᓜᓎ");
		}

		/// <summary>
		/// Get the values of stacked charts.
		/// </summary>
		public override bool Stacked
		{
			get
			{
				// Makes GetPointsPosition accumulate totals and GetCenterPoint reuse the previous
				// series' positions.
				return true;
			}
		}

		#region Chart type implementation

		/// <summary>
		/// Chart type name.
		/// </summary>
		public override string Name
		{
			get
			{
				return GetChartTypeName();
			}
		}

		#endregion

		public StackedRadarChartType()
		{
		}
	}
}
