using System.Web;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.Dialogs;

namespace Dundas.Olap.WebUIControls.Dialogs
{
    /// <summary>Easy to use web user control that renames reports.</summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class Controls_RenameReportDlg_Ctrl : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.TextBox TextBox1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnOK;

        /// <summary>A typed representation of Profile.</summary>
        protected System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        /// <summary>The Application for the executing request.</summary>
        /// <devdoc>
        /// Added to ensure support for strong typed programming between the code behind and user controls, when used
        /// inside master pages.
        /// </devdoc>
        protected HttpApplication ApplicationInstance
        {
            get
            {
                return this.Context.ApplicationInstance;
            }
        }
    }
}
