using System.Web.UI.WebControls;

namespace Dundas.Olap.Manager.Custom
{
	/// <summary>
	/// Tab panels of a custom OLAP page. When registered with the manager's callbacks, the manager
	/// renders them before every other control and marks them as "tabPanels" in its reply.
	/// </summary>
	public class OlapTabPanels : WebControl
	{
	}
}
