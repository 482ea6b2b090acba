namespace Dundas.Olap.WebUIControls
{
	#region NameSpaces.

	using System;

	#endregion // NameSpaces.
    
	#region Custom Events.

	/// <summary>
	/// Event argument for CustomizeMapAreas Event.
	/// </summary>
	public class CustomizeMapAreasEventArgs : EventArgs
	{
		#region Members

		MapAreasCollection _mapAreaItems;

		#endregion // Members

		#region Constructors.

		private CustomizeMapAreasEventArgs()
		{
		}

		/// <summary>
		/// Constructs the event arguments.
		/// </summary>
		/// <param name="areaItems">Map area items.</param>
        public CustomizeMapAreasEventArgs(MapAreasCollection areaItems)
		{
			this._mapAreaItems = areaItems;
		}
		#endregion // Constructors.

		#region Public properties.

		/// <summary>
		/// Gets map area items.
		/// </summary>
		public MapAreasCollection MapAreaItems
		{
			get
			{
				return this._mapAreaItems;
			}
		}

		#endregion // Public properties.
	}

	#endregion // Custom Events.
}
