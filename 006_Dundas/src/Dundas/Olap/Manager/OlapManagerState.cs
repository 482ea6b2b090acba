namespace Dundas.Olap.Manager {
	using System;
	using System.Web;

	/// <summary>
	/// Flags enumeration of possible application states for Olap Manager - used to suppress unnecessary
	/// work based on what information has and has not been sent to the client.
	/// </summary>
	[Flags]
	public enum OlapManagerState {
		None = 0,
		CurrentCubeChanged = 1,
		OlapReportsChanged = 1 << 1,
		DataAxisDimensionsChanged = 1 << 2,
		DataSchemaChanged = 1 << 3,
		CurrentOlapReportsChanged = 1 << 4,
		CellSetPageChanged = 1 << 5,
		// Names the controls ask by: each is the set of changes that makes that control refresh.
		CurrentOlapReport = CurrentOlapReportsChanged,
		OlapReportCollection = OlapReportsChanged | CurrentOlapReportsChanged,
		Measures = DataSchemaChanged | CurrentCubeChanged,
		AllDimensions = DataSchemaChanged | CurrentCubeChanged,
		NamedSets = DataSchemaChanged | CurrentCubeChanged,
		NullOlapChart = CurrentCubeChanged | DataSchemaChanged,
		SelectionContext = DataAxisDimensionsChanged | CurrentOlapReportsChanged | CellSetPageChanged | CurrentCubeChanged,
		OlapGrid = DataAxisDimensionsChanged | CellSetPageChanged | CurrentCubeChanged,
		All = CurrentCubeChanged | OlapReportsChanged | DataAxisDimensionsChanged | DataSchemaChanged | CurrentOlapReportsChanged | CellSetPageChanged
	}
}
