namespace Dundas.Olap.Manager
{
	/// <summary>
	/// Orientation of an OLAP toolbar.
	/// </summary>
	public enum OlapToolbarOrientation
	{
		/// <summary>
		/// Commands are laid out in a row.
		/// </summary>
		Horizontal,

		/// <summary>
		/// Commands are laid out in a column.
		/// </summary>
		Vertical
	}
}
