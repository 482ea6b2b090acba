/*
 * Renders a strip made of a text box and two link buttons, and passes the current view position to
 * client script. CreateChildControls builds the tree once. The text box goes in panelValue, and
 * panelDiv and panelContainer each hold one link button inside an inner panel. In the isIE6 case
 * each button carries its own images instead of a nested panel. RenderControl then wires the
 * client click handlers, which reach the text box through this control's ClientID, renders the
 * control, and registers a startup script carrying ViewIndex, ViewCount and ViewOffset.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap.WebUIControls;
using System;
using System.Web;

namespace ChartCommands
{
	/// <summary>
	/// View navigation control with a value box and two image buttons.
	/// </summary>
	internal class ZoomToolbar : Panel, INamingContainer
	{
		/// <summary>
		/// These are plain fields, not view state, so their values last only for the current
		/// request; the owner must set them before RenderControl reads them into the startup
		/// script.
		/// </summary>
		int m_index, m_count, m_offset;

		public ZoomToolbar()
		{
		}

		public int ViewIndex
		{
			get { return m_index; }
			set { m_index = value; }
		}
		public int ViewCount
		{
			get { return m_count; }
			set { m_count = value; }
		}
		public int ViewOffset
		{
			get { return m_offset; }
			set { m_offset = value; }
		}

		private Panel panelDiv;
		private Panel panelValue;
		private Panel panelContainer;

		/// <summary>
		/// Building the children during init keeps the text box and buttons in the control tree for
		/// the whole life cycle, including postback data loading.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			this.EnsureChildControls();
			base.OnInit(e);
		}

		// Create the child controls.
		protected override void CreateChildControls()
		{
			CssClass = StringDecoder.Decode("ᓗᓞᓖᓌᓖᓗ");

			panelValue = new Panel();
			TextBox textBoxValue = new TextBox();
			panelValue.Controls.Add(textBoxValue);
			// Because this control is an INamingContainer, the box's client id is derived from
			// this control's ClientID. RenderControl rebuilds that id by appending a decoded
			// suffix to ClientID, so the two must change together.
			textBoxValue.ID = StringDecoder.Decode("ᒷᓞᓖᓋᓎᓛᒽᓎᓡᓝ");
			panelValue.CssClass = StringDecoder.Decode("ᓗᓞᓖᓝᓎᓡᓝ");

			panelDiv = new Panel();
			LinkButton linkButton = new LinkButton();

            // The link button must stay the first child, because RenderControl reaches it as
            // panelDiv.Controls[0] and casts it to LinkButton.
            panelDiv.Controls.Add(linkButton);

            string browserType = HttpContext.Current.Request.Browser.Browser;
			string browserVersion = HttpContext.Current.Request.Browser.Version;

			// The browser name must match the decoded constant, and the major version (the text
			// before the first '.') must parse below 7. For example, "6.0" gives 6 and true, while
			// "7.0" gives false. A non-matching name short-circuits the check, so int.Parse only
			// runs for the matching browser.
			bool isIE6 = browserType == StringDecoder.Decode("ᒲᒮ") && int.Parse(browserVersion.Split('.')[0]) < 7;
			linkButton.Attributes.Add(StringDecoder.Decode("ᓜᓔᓒᓙ"), StringDecoder.Decode("ᒚ"));
            // Outside the isIE6 case the background and the two extra attributes go on a nested
            // panel; in that case they go on the link button itself.
            if (!isIE6)
			{
				Panel imagePanel = new Panel();
				imagePanel.Style.Add(HtmlTextWriterStyle.BackgroundImage, Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓞᓙᒗᓙᓗᓐ")));
				imagePanel.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓞᓙᒖᓑᓘᓟᓎᓛᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
				imagePanel.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓞᓙᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
				linkButton.Controls.Add(imagePanel);
			}
			else
			{
			    linkButton.Style.Add(HtmlTextWriterStyle.BackgroundImage, Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓞᓙᒗᓙᓗᓐ")));
				linkButton.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓞᓙᒖᓑᓘᓟᓎᓛᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
				linkButton.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓞᓙᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
			}
			panelDiv.CssClass = StringDecoder.Decode("ᓗᓞᓖᓋᓝᓗ");

			Panel panelInterior = new Panel();
			panelInterior.CssClass = StringDecoder.Decode("ᓗᓞᓖᓋᓝᓗᓘ");

			panelContainer = new Panel();
            panelContainer.CssClass = StringDecoder.Decode("ᓗᓞᓖᓋᓝᓗ");

            LinkButton container = new LinkButton();

            // As with panelDiv, RenderControl reads this button back as
            // panelContainer.Controls[0].
            panelContainer.Controls.Add(container);

            container.Attributes.Add(StringDecoder.Decode("ᓜᓔᓒᓙ"), StringDecoder.Decode("ᒚ"));

            if (!isIE6)
            {
                Panel div = new Panel();
                div.Style.Add(HtmlTextWriterStyle.BackgroundImage, Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓍᓘᓠᓗᒗᓙᓗᓐ")));

                div.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓍᓘᓠᓗᒖᓑᓘᓟᓎᓛᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
                div.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓍᓘᓠᓗᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));

                container.Controls.Add(div);
            }
            else
            {
                container.Style.Add(HtmlTextWriterStyle.BackgroundImage, Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓍᓘᓠᓗᒗᓙᓗᓐ")));
				container.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓍᓘᓠᓗᒖᓑᓘᓟᓎᓛᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
				container.Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓍᓘᓠᓗᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
            }

            // panelValue is added before panelInterior, so the text box renders ahead of both
            // buttons.
            this.Controls.Add(panelValue);
            panelInterior.Controls.Add(panelDiv);
			panelInterior.Controls.Add(panelContainer);
            this.Controls.Add(panelInterior);
		}	

		// Render this control to the output parameter specified.
		public override void RenderControl(HtmlTextWriter writer)
		{
			// String.Format fills the decoded template with ClientID, ViewIndex, ViewCount and
			// ViewOffset, in that argument order.
			string script = string.Format(StringDecoder.Decode("ᓜᓎᓝᒽᓒᓖᓎᓘᓞᓝᒑᒋᒲᓗᓒᓝᒑᒐᓤᒙᓦᒐᒕᓤᒚᓦᒕᓤᒛᓦᒕᓤᒜᓦᒒᒤᒋᒕᒜᒙᒒᒤ"), this.ClientID, ViewIndex, ViewCount, ViewOffset);
			
			// The click handlers and attributes are set on every render, after ClientID is known;
			// the Controls[0] casts need the tree to exist.
			this.EnsureChildControls();
			((LinkButton)panelDiv.Controls[0]).OnClientClick = StringDecoder.Decode("ᓞᓙᒭᓘᓠᓗᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓞᓙᒖᓌᓕᓒᓌᓔᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒕᒐ") + this.ClientID + StringDecoder.Decode("ᓈᒷᓞᓖᓋᓎᓛᒽᓎᓡᓝᒐᒕᓝᓛᓞᓎᒒᒤᓛᓎᓝᓞᓛᓗᒉᓏᓊᓕᓜᓎᒤ");
			((LinkButton)panelContainer.Controls[0]).OnClientClick =
				StringDecoder.Decode("ᓞᓙᒭᓘᓠᓗᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓍᓘᓠᓗᒖᓌᓕᓒᓌᓔᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒕᒐ") + this.ClientID + StringDecoder.Decode("ᓈᒷᓞᓖᓋᓎᓛᒽᓎᓡᓝᒐᒕᓏᓊᓕᓜᓎᒒᒤᓛᓎᓝᓞᓛᓗᒉᓏᓊᓕᓜᓎᒤ");
			((LinkButton)panelDiv.Controls[0]).Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓞᓙ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓞᓙᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));
			((LinkButton)panelContainer.Controls[0]).Attributes.Add(StringDecoder.Decode("ᓘᓗᓖᓘᓞᓜᓎᓞᓙ"), StringDecoder.Decode("ᓙᓐᓋᓝᓗᓌᓑᓒᓖᓐᒑᓎᓟᓎᓗᓝᒕᒐ") + Dundas.Olap.WebUIControls.DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓍᓜᓗᓋᓝᓗᓍᓘᓠᓗᒗᓙᓗᓐ")) + StringDecoder.Decode("ᒐᒒ"));

			base.RenderControl(writer);
			// On a normal request the script goes through the page, keyed by a decoded prefix plus
			// ClientID, so each toolbar gets its own entry. During a callback or with no page, it
			// goes to ScriptRegistry instead.
			if( Page != null && !Page.IsCallback )
			{
				Page.ClientScript.RegisterStartupScript(GetType(), StringDecoder.Decode("ᓗᓖᓍ") + this.ClientID, script, true);
			}
			else
			{
				ScriptRegistry.RegisterAnonymousStartupScript(script);
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			base.Render(writer);
		}
	}
}
