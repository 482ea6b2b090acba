using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dundas.Olap.WebUIControls;
using Dundas.Olap;
using Page = System.Web.UI.Page;



namespace Dundas.Olap.WebUIControls.Dialogs
{
	[System.ComponentModel.ToolboxItem(false)]
	public class Controls_DimensionMembersDlg_Ctrl : System.Web.UI.UserControl
	{
		#region Controls

        /// <summary>
        /// Gets an instance of the Profile class for the current request.
        /// </summary>
        /// <value>A <see cref="DefaultProfile"/> instance.</value>
        protected DefaultProfile Profile
        {
            get { return (DefaultProfile)Context.Profile; }
        }

        /// <summary>
        /// Provides access to the <see cref="HttpApplication"/> instance for the current HTTP request that invoked the page.
        /// </summary>
        /// <value>An <see cref="HttpApplication"/> object.</value>
        protected HttpApplication ApplicationInstance
        {
            get { return Context.ApplicationInstance; }
        }

		protected System.Web.UI.WebControls.ImageButton btnSelectAll;
		protected System.Web.UI.WebControls.ImageButton btnSelectNone;
		protected System.Web.UI.WebControls.ImageButton btnUnSort;
		protected System.Web.UI.WebControls.ImageButton btnSortDesc;
		protected System.Web.UI.WebControls.ImageButton btnSortAsc;
		protected System.Web.UI.WebControls.ImageButton btnDrillUp;
		protected System.Web.UI.WebControls.ImageButton btnDrillDown;

		protected System.Web.UI.HtmlControls.HtmlTableRow TopBarRow;

		protected DimensionMembersTree Treeview;
		

		protected System.Web.UI.WebControls.Button OkButton;
		protected System.Web.UI.WebControls.Button CancelButton;
		protected System.Web.UI.HtmlControls.HtmlTable MainTable;

		protected System.Web.UI.HtmlControls.HtmlGenericControl DimMembersDlg;
		#endregion
	}
}
