namespace Dundas.Olap.Manager
{
	/// <summary>
	/// Tells when the cube dimension browser groups items in folders.
	/// </summary>
	public enum FolderUsageCondition
	{
		/// <summary>
		/// Items are never grouped in folders.
		/// </summary>
		Hide,

		/// <summary>
		/// A folder is shown only when it holds more than one element.
		/// </summary>
		WhenMoreThanOneElement,

		/// <summary>
		/// Folders that hold a single element are hidden.
		/// </summary>
		HideSingle = WhenMoreThanOneElement,

		/// <summary>
		/// Items are always grouped in their folders.
		/// </summary>
		Always
	}
}
