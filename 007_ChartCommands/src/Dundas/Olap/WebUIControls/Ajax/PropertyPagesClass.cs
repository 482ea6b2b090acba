/*
 * Code-behind base for the chart property dialog user control. It declares protected fields for
 * the button table, the page container panel and the OK, Cancel and Apply buttons, which the
 * derived control fills and wires. It also provides Profile and ApplicationInstance shortcuts that
 * read from the current HTTP context.
 */
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dundas.Olap.WebUIControls.Ajax.ASP;

using Dundas.Olap;



namespace Dundas.Olap.WebUIControls.Ajax
{
    internal class PropertyPagesClass
        : UserControl
    {
        protected Table Buttons;
        protected Panel Container;
        protected Button Button_Ok;
        protected Button Button_Cancel;
        protected Button Button_Apply;
        protected Table Table1;
        protected Panel Panel1;
        
        protected new DefaultProfile Profile
        {
            get    {
                return (DefaultProfile)this.Context.Profile;
            }
        }
        protected new HttpApplication ApplicationInstance
        {
            get
            {
                return this.Context.ApplicationInstance;
            }
        }

    }
}
