namespace ManagerSupport
{
	/// <summary>
	/// Service the first OLAP manager designer of a page adds to the designer host, so that the
	/// host holds one instance for all managers on the page.
	/// </summary>
	internal class OlapDesignerLoaderService
	{
	}
}
