namespace Dundas.Olap.Manager
{
	/// <summary>
	/// Names of the web resources the OLAP manager serves.
	/// </summary>
	internal static class DundasResPathsSR
	{
		/// <summary>
		/// The image of the transpose command.
		/// </summary>
		internal const string ImagePath_OlapManagerBase = "Dundas.Olap.Manager.Transpose.gif";
	}
}
