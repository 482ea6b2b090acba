/*
 * Declares the dialog's child controls as protected fields, which the page framework fills by ID
 * from the dialog's markup. The derived font dialog reads and sets them during Render and uses
 * PreviewPanel's ClientID in its startup script. The class adds Profile and Application accessors
 * that read from the current HttpContext.
 */
using System.Web;
using System.Web.Security;
using System.Web.Profile;
using System.Web.Caching;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ChartCommands
{
    internal class FontDialogControlBase : System.Web.UI.UserControl
    {                        
                
        protected System.Web.UI.WebControls.Label FontLabel;
        
        protected System.Web.UI.HtmlControls.HtmlSelect FontFamilyList;
        
        protected System.Web.UI.HtmlControls.HtmlSelect FontSizeList;
        
        protected System.Web.UI.WebControls.Label SizeLabel;
        
        protected System.Web.UI.WebControls.Label BoldLabel;
        
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox BoldCheckBox;
        
        protected System.Web.UI.WebControls.Label ItalicLabel;
        
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox ItalicCheckBox;
        
        protected System.Web.UI.WebControls.Label UnderlineLabel;
        
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox UnderlineCheckBox;
        
        protected System.Web.UI.WebControls.Label StrikeoutLabel;
        
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox StrikeoutCheckBox;
        
        protected System.Web.UI.HtmlControls.HtmlInputButton SelectColorButton;
        
        protected System.Web.UI.HtmlControls.HtmlInputButton CloseButton;
        
        /// <summary>
        /// The derived dialog derives its client-side panel ID from this panel's ClientID.
        /// </summary>
        protected System.Web.UI.WebControls.Panel PreviewPanel;
        
        protected System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                // The cast throws InvalidCastException when the context profile is some other
                // type.
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// The new modifier hides the inherited Application property, which returns
        /// HttpApplicationState, and returns the HttpApplication instance instead.
        /// </summary>
        protected new System.Web.HttpApplication Application
        {
            get
            {
                return this.Context.ApplicationInstance;
            }
        }

	public FontDialogControlBase()
	{
	}
}
}
