/*
 * Declares small enumerations for chart type drawing, designer state and utility settings, plus
 * two data provider interfaces for the designer. No member has an explicit value, so each number
 * is its position counting from zero, and reordering members changes the stored numbers. Only the
 * public types can appear in public signatures outside the assembly.
 */
using System;
using System.Collections;
using System.Data;

namespace Dundas.Charting.WebControl.ChartTypes
{
	/// <summary>
	/// Bar value label drawing style.
	/// </summary>
	internal enum BarValueLabelDrawingStyle
	{
		/// <summary>
		/// Outside is 0, so it is the value of a field of this type that has not been set.
		/// </summary>
		Outside,
		Left,
		Center,
		Right
	}

	/// <summary>
	/// Column label drawing style.
	/// </summary>
	internal enum ColumnLabelDrawingStyle
	{
		Vertical,
		Horizontal
	}

	/// <summary>
	/// Error bar style.
	/// </summary>
	internal enum ErrorBarStyle
	{
		Both,
		UpperError,
		LowerError
	}

	/// <summary>
	/// Error bar type.
	/// </summary>
	internal enum ErrorBarType
	{
		FixedValue,
		Percentage,
		StandardDeviation,
		StandardError
	}

	/// <summary>
	/// 3D funnel drawing style.
	/// </summary>
	public enum Funnel3DDrawingStyle
	{
		CircularBase,
		SquareBase
	}

	/// <summary>
	/// Funnel label placement.
	/// </summary>
	public enum FunnelLabelPlacement
	{
		Right,
		Left
	}

	/// <summary>
	/// Funnel label style.
	/// </summary>
	public enum FunnelLabelStyle
	{
		Inside,
		Outside,
		OutsideInColumn,
		Disabled
	}

	/// <summary>
	/// Funnel label vertical alignment.
	/// </summary>
	public enum FunnelLabelVerticalAlignment
	{
		Center,
		Top,
		Bottom
	}

	/// <summary>
	/// Funnel style.
	/// </summary>
	public enum FunnelStyle
	{
		YIsHeight,
		YIsWidth
	}

	/// <summary>
	/// Pie label style.
	/// </summary>
	internal enum PieLabelStyle
	{
		Inside,
		Outside,
		Disabled,
		Ellipse
	}

	/// <summary>
	/// Pyramid value type.
	/// </summary>
	public enum PyramidValueType
	{
		Linear,
		Surface
	}

	/// <summary>
	/// Radar drawing style.
	/// </summary>
	internal enum RadarDrawingStyle
	{
		Area,
		Line,
		Marker
	}

	/// <summary>
	/// Stock open/close mark style.
	/// </summary>
	internal enum StockOpenCloseMarkStyle
	{
		Line,
		Triangle,
		CandleStick
	}
}

namespace Dundas.Charting.WebControl.Design
{
	/// <summary>
	/// Smart labels state of an area.
	/// </summary>
	internal enum AreaSmartLabels
	{
		/// <summary>
		/// NotSet is 2, not 0, so default(AreaSmartLabels) is Enable rather than NotSet.
		/// </summary>
		Enable,
		Disable,
		NotSet
	}

	/// <summary>
	/// Data provider for the chart designer.
	/// </summary>
	public interface DundasChartDesignerDataProvider
	{
		object GetDataSource();

		IEnumerable GetSourceDataSet(object source);

		/// <summary>
		/// The usedForYValue flag lets a provider return a different list of member names for Y
		/// values than for other uses.
		/// </summary>
		ArrayList GetDataSourceMemberNames(object source, bool usedForYValue);
	}

	/// <summary>
	/// Provides chart data.
	/// </summary>
	public interface IChartDataSourceProvider
	{
		/// <summary>
		/// Returns the whole chart data as a single DataSet.
		/// </summary>
		DataSet GetData();
	}
}

namespace Dundas.Charting.WebControl.Utilities
{
	/// <summary>
	/// Circular area drawing style.
	/// </summary>
	public enum CircularAreaDrawingStyle
	{
		Polygon,
		Circle
	}

	/// <summary>
	/// Empty point value.
	/// </summary>
	public enum EmptyPointValueAttribute
	{
		/// <summary>
		/// Average is 0 and therefore the default value.
		/// </summary>
		Average,
		Zero
	}

	/// <summary>
	/// Polar drawing style.
	/// </summary>
	internal enum PolarDrawingStyle
	{
		Line,
		Marker
	}

	/// <summary>
	/// Serialization status.
	/// </summary>
	internal enum SerializationStatus
	{
		/// <summary>
		/// None is 0, so a status that has never been set means that no load, save or reset is in
		/// progress.
		/// </summary>
		None,
		Loading,
		Saving,
		Resetting
	}

	/// <summary>
	/// Serialization visibility.
	/// </summary>
	public enum SerializationVisibility
	{
		Hidden,
		Attribute,
		Element
	}

	/// <summary>
	/// Stock label value type.
	/// </summary>
	public enum StockLabelValueTypeAttribute
	{
		High,
		Low,
		Open,
		Close
	}

	/// <summary>
	/// Stock open/close display.
	/// </summary>
	public enum StockShowOpenCloseAttribute
	{
		Both,
		Open,
		Close
	}
}
