using System.Web.UI.WebControls;

namespace Dundas.Olap.Manager.Custom
{
	/// <summary>
	/// Status message of a custom OLAP page. When registered with the manager's callbacks, the
	/// manager marks it as a "statusMessage" in its reply.
	/// </summary>
	public class OlapStatusMessage : WebControl
	{
	}
}
