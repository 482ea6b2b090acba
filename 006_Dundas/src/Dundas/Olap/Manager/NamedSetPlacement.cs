namespace Dundas.Olap.Manager {
    using System;

	[Serializable]
    [Flags()]
	public enum NamedSetPlacement {
		Hidden = 0,
		InDimensionFolder = 1,
		InNamedSetsFolder = 2,
		// Named sets in a folder of their own, beside the dimensions.
		Dimension = InNamedSetsFolder,
		// Named sets inside the folder of the dimension they are built on.
		Hierarchy = InDimensionFolder
	}
}
