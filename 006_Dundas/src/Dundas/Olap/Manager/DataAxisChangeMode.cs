namespace Dundas.Olap.Manager
{
	/// <summary>
	/// Tells how the dimensions of a data axis are about to change.
	/// </summary>
	public enum DataAxisChangeMode
	{
		/// <summary>
		/// A dimension is added to the axis.
		/// </summary>
		Add,

		/// <summary>
		/// A dimension is removed from the axis.
		/// </summary>
		Remove,

		/// <summary>
		/// A dimension of the axis is replaced by a changed copy.
		/// </summary>
		Set
	}
}
