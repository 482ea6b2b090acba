namespace ChartCommands
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Dundas.Olap.WebUIControls;

    /// <summary>
    /// Underlying page navigator control that comprises pager for chart datagrid
    /// </summary>
    internal class PageNavigator : WebControl, INamingContainer 
    {
       
        private int m_PageNumber ;
        private int m_PageCount ;
        private string m_CallParamFormat ;
        private LinkButton m_lbFire;
        private ZoomToolbar m_webMenu;
        private Panel m_panel;

        /// <summary>
        /// A public property to get or set the number of the current page being rendered on the table
        /// </summary>
        public int PageNumber
        {
            get { return m_PageNumber; }
            set { m_PageNumber = value; }
        }

        /// <summary>
        /// A public property to get or set the total number of page the table consists of
        /// </summary>
        public int PageCount
        {
            get { return m_PageCount; }
            set { m_PageCount = value; }
        }

        /// <summary>
        /// Constructor stores the paging values and creates the child controls
        /// </summary>
        /// <param name="pageNumber">page number of currently displayed report (0 based)</param>
        /// <param name="pageCount">total number of report pages</param>
        /// <param name="callParamFormat">callback parameter format specifier</param>
        public PageNavigator( int pageNumber, int pageCount, string callParamFormat )
        {
            this.m_PageCount = pageCount ;
            this.m_PageNumber = pageNumber ;
            this.m_CallParamFormat = callParamFormat ;
            this.EnsureChildControls();            
        }

        /// <summary>
        /// Raises the Init event
        /// </summary>
        /// <param name="e">Contains the arguments for this event</param>
        protected override void OnInit( EventArgs e )
        {
            base.OnInit( e ) ;
         } 
       
        /// <summary>
        /// Overrides an event on the base class for precreating child controls whenever the table's structured changes and additonal controls have to be drawn
        /// </summary>
        protected override void CreateChildControls()
        {
            m_panel = new Panel();
            m_panel.CssClass = StringDecoder.Decode("ᓙᓊᓐᓒᓗᓐᓈᓖᓐᓛ") ;
            m_panel.ID = StringDecoder.Decode("ᒹᓊᓐᓎᒶᓐᓛ") + Guid.NewGuid().GetHashCode().ToString();

            Panel pagerpanel = new Panel();
            Literal ltControlIDLabel = new Literal();
            pagerpanel.Controls.Add( ltControlIDLabel );
            pagerpanel.Style.Add(System.Web.UI.HtmlTextWriterStyle.PaddingTop, StringDecoder.Decode("ᒛᓙᓡ"));
            ltControlIDLabel.Text = StringDecoder.Decode("ᒹᓊᓐᓎ");

            Panel pagenumberpanel = new Panel();
            pagenumberpanel.Style.Add(System.Web.UI.HtmlTextWriterStyle.PaddingTop, StringDecoder.Decode("ᒛᓙᓡ"));
            ltControlIDLabel = new Literal();
            ltControlIDLabel.Text = String.Format( StringDecoder.Decode("ᓘᓏᒉᓤᒙᓦ"), m_PageCount );
            pagenumberpanel.Controls.Add( ltControlIDLabel );

            m_webMenu = new ZoomToolbar();
            string UniqueID = StringDecoder.Decode("ᒵ") + Guid.NewGuid().GetHashCode().ToString(StringDecoder.Decode("ᓁ"));
            m_webMenu.ID = UniqueID;
            m_webMenu.ViewCount = m_PageCount;
            m_webMenu.ViewOffset = m_PageNumber;
            m_webMenu.ViewIndex = 1 ;
            string browserName =HttpContext.Current.Request.Browser.Browser;
            string browserVersion = HttpContext.Current.Request.Browser.Version;
            bool isNetscape =(!(browserName == StringDecoder.Decode("ᒲᒮ")) || (int.Parse(browserVersion.Substring(0, 1)) >= 7));

            
            Panel lteditpanel = new Panel();
            lteditpanel.CssClass = StringDecoder.Decode("ᓘᓋᓝᓗ");
            m_lbFire = new LinkButton();
            m_lbFire.ID = UniqueID + StringDecoder.Decode("ᒸᓔᒫᓝᓗ");
            lteditpanel.Controls.Add( m_lbFire );
             if (isNetscape)
             {
                Panel panelbutton = new Panel();
                panelbutton.Style.Add(System.Web.UI.HtmlTextWriterStyle.BackgroundImage, DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓋᓝᓗᓐᓘᒗᓙᓗᓐ")));
                panelbutton.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓋᓝᓗᓐᓘᒖᓑᓘᓟᓎᓛᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
                panelbutton.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓋᓝᓗᓐᓘᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
                panelbutton.Attributes.Add(StringDecoder.Decode("ᓜᓔᓒᓙ"), StringDecoder.Decode("ᒚ"));
                m_lbFire.Controls.Add( panelbutton );
            }
            else
            {
                m_lbFire.Style.Add(System.Web.UI.HtmlTextWriterStyle.BackgroundImage, DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓋᓝᓗᓐᓘᒗᓙᓗᓐ")));
                m_lbFire.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓋᓝᓗᓐᓘᒖᓑᓘᓟᓎᓛᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
                m_lbFire.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓋᓝᓗᓐᓘᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
            }

            this.Controls.Add( m_panel);
            m_panel.Controls.Add( pagerpanel );
            m_panel.Controls.Add( m_webMenu) ;
            m_panel.Controls.Add( pagenumberpanel );
            m_panel.Controls.Add( lteditpanel );
            base.CreateChildControls();
        }

        /// <summary>
        /// Renders the table pager
        /// </summary>
        /// <param name="writer">Renders the contents of the table control. </param>
        protected override void Render( HtmlTextWriter writer )
        {
  // write out script to handle pager navigation
            string script = String.Format(StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒽᓛᓎᓎᒷᓘᓍᓎᒗᓘᓗᒸᓔᒫᓞᓝᓝᓘᓗᒬᓕᓒᓌᓔᒉᒦᒉᓏᓞᓗᓌᓝᓒᓘᓗᒑᓎᒒᒉᓤᓤᒉᓟᓊᓛᒉᓕᓒᓜᓝᒉᒦᒉᓍᓘᓌᓞᓖᓎᓗᓝᒗᓐᓎᓝᒮᓕᓎᓖᓎᓗᓝᒫᓢᒲᓍᒑᒐᓤᒙᓦᓈᒷᓞᓖᓋᓎᓛᒽᓎᓡᓝᒐᒒᒤᒉᓟᓊᓛᒉᓙᓊᓐᓎᒷᓘᒉᒦᒉᓕᓒᓜᓝᒗᓟᓊᓕᓞᓎᒤᒉᓒᓏᒉᒑᓙᓊᓐᓎᒷᓘᒉᒦᒦᒉᓝᓑᓒᓜᒗᓙᓊᓐᓎᒷᓘᒒᒉᓤᓤᓛᓎᓝᓞᓛᓗᒉᓏᓊᓕᓜᓎᒤᓦᓦᒉᓤᒛᓦᒤᒉᓒᓏᒉᒑᒊᓟᓊᓕᓒᓍᓊᓝᓎᒾᓙᒭᓘᓠᓗᒑᒐᓤᒙᓦᓈᒷᓞᓖᓋᓎᓛᒽᓎᓡᓝᒐᒕᓙᓊᓐᓎᒷᓘᒒᒒᒉᓤᓤᒉᓤᒜᓦᒤᒉᓊᓕᓎᓛᓝᒑᒐᒲᓕᓕᓎᓐᓊᓕᒉᓙᓊᓐᓎᒉᓟᓊᓕᓞᓎᒐᒒᒤᒉᓛᓎᓝᓞᓛᓗᒉᓏᓊᓕᓜᓎᒤᒉᓦᓦᒉᓝᓑᓒᓜᒗᓙᓊᓐᓎᒷᓘᒉᒦᒉᓙᓊᓐᓎᒷᓘᒤᒉᒉᓤᒚᓦᒤᒉᒉᓛᓎᓝᓞᓛᓗᒉᓏᓊᓕᓜᓎᒤᒉᓦᓦᒤ"),m_webMenu.ClientID, String.Format( m_CallParamFormat, StringDecoder.Decode("ᓙᓊᓐᓎᒷᓘ") ),
                    StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᒕᒐ") + DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓋᓝᓗᓐᓘᒖᓌᓕᓒᓌᓔᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"),  StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᒕᒐ") + DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓋᓝᓗᓐᓘᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ") );
            m_lbFire.OnClientClick = StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒽᓛᓎᓎᒷᓘᓍᓎᒗᓘᓗᒸᓔᒫᓞᓝᓝᓘᓗᒬᓕᓒᓌᓔᒑᓎᓟᓎᓗᓝᒒᒤᓛᓎᓝᓞᓛᓗᒉᓏᓊᓕᓜᓎᒤ");
            ScriptRegistry.AddStartupScript( StringDecoder.Decode("ᓣ"), script);

            m_lbFire.Attributes.Add( StringDecoder.Decode("ᓜᓔᓒᓙ"), StringDecoder.Decode("ᒚ") );
            base.Render( writer );
        }
    }
}
