using System.Web.UI.WebControls;

namespace Dundas.Olap.Manager.Custom
{
	/// <summary>
	/// Merged content of a custom OLAP page. When registered with the manager's callbacks, the
	/// manager renders it before every other control in its reply.
	/// </summary>
	public class DynamicMerging : WebControl
	{
	}
}
