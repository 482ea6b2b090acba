namespace Dundas.Olap.Manager {
    using System;

	[Serializable]
    [Flags()]
	public enum NamedSetPlacement {
		Hidden = 0,
		InDimensionFolder = 1,
		InNamedSetsFolder = 2
	}
}
