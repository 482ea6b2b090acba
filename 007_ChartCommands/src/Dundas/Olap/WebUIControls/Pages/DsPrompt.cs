/*
 * Lets the user rename the OlapManager's current report. OnInit attaches the handlers. The Init
 * handler copies a session key from the request into the manager before Load runs. On the first
 * request, Load reads persisted data and fills TextBox1 with the current report's name. Button2
 * renames the report only when the name is non-empty and not held by another report, and answers
 * every outcome with a startup script. A session-expired error from the manager registers a script
 * once and then throws.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using template = Dundas.Olap.WebUIControls.Pages;

namespace Dundas.Olap.WebUIControls.Pages
{	
	/// <summary>
	///		Summary description for DsPrompt.
	/// </summary>
	public class DsPrompt : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button Button2;

        /// <summary>
        /// These decoded messages are returned unchanged by the read-only EmptyNameError and
        /// ReportExistsError properties.
        /// </summary>
        string m_emptyNameError = ClientScripts.StringDecoder.Decode("ᒽᓑᓎᒉᒻᓎᓙᓘᓛᓝᒉᒷᓊᓖᓎᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓎᓖᓙᓝᓢᒊ");
        string m_reportExistsError = ClientScripts.StringDecoder.Decode("ᒪᒉᓛᓎᓙᓘᓛᓝᒉᓠᓒᓝᓑᒉᓝᓑᓒᓜᒉᓗᓊᓖᓎᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜ");

        protected OlapManager OlapManager;

        protected TextBox TextBox1;
        /// <summary>
        /// Set only by OlapManager_ErrorDetected on session expiry. While it is true, Page_Load
        /// does not copy the report name into TextBox1.
        /// </summary>
        private bool httpSessionCreated;

        #region Event Handler
        void Page_Load(Object sender, EventArgs e)
        {
            // A no-cache policy with a zero max-age makes the browser request the page again each
            // time, so the name shown is current.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.Cache.SetMaxAge(new TimeSpan(0));

            if (OlapManager != null)
            {
                if (!IsPostBack)
                {
                    // Runs only on the first request, so a rename typed on a postback is not
                    // overwritten by reloaded data.
                    OlapManager.LoadPersistenceData();

                    if (!httpSessionCreated)
                        TextBox1.Text = OlapManager.CurrentOlapReport.Name;
                }
                
            }
        }

		/// <summary>
		/// Overrides the default render control, so that we ensure that the child controls are 
		/// created before sending of html to output for rendering.
		/// </summary>
		/// <param name="writer"></param>
		public override void RenderControl(HtmlTextWriter writer) 
		{
			EnsureChildControls();
			base.RenderControl(writer);
		}


		protected override void OnInit(EventArgs e)
		{
			// The handlers must be attached before base.OnInit raises Init, or DsPrompt_Init would
			// miss this request and the session key would not be set before Load.
			InitializeComponent();
			base.OnInit(e);
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.OlapManager.ErrorDetected += new Dundas.Olap.Manager.OlapManager.ErrorDetectedEventHandler(this.OlapManager_ErrorDetected);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.DsPrompt_Init);
		}


		/// <summary>
		/// A name matching the current report itself still counts as free. For example, renaming
		/// "Sales" to "Sales" proceeds, while choosing a name another report holds goes to the else
		/// branch.
		/// </summary>
		private void Button2_Click(object sender, System.EventArgs e)
		{
            if (TextBox1.Text.Length > 0)
            {
                Dundas.Olap.Manager.OlapReport fromList
                    = OlapManager.OlapReports.FindByName(TextBox1.Text);

                if (fromList == null || fromList == OlapManager.CurrentOlapReport)
                {
                    OlapManager.RenameCurrentReport(TextBox1.Text);

                    // Removes every character except word characters, $, :, . and - before the
                    // value is placed in the script. For example, "form1');x(" becomes "form1x". A
                    // missing parameter becomes an empty string.
                    string formName = Regex.Replace(
                        Request[ClientScripts.StringDecoder.Decode("ᓖᓗᓐ")] ?? string.Empty,
                        @"[^\w$:.\-]", string.Empty);

                    this.RegisterStartupScript(ClientScripts.StringDecoder.Decode("ᓌᓕᓘᓜᓎ"),
                        ClientScripts.StringDecoder.Decode("ᒥᓜᓌᓛᓒᓙᓝᒉᓕᓊᓗᓐᓞᓊᓐᓎᒦᒋᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒧᓌᓕᓘᓜᓎᒭᓕᓐᒑᒉᓝᓛᓞᓎᒕᒉᒐ") +
                        formName +
                        ClientScripts.StringDecoder.Decode("ᒐᒉᒒᒥᒘᓜᓌᓛᓒᓙᓝᒧ"));
                }
                else
                {
                    // The name belongs to a different report, so nothing is renamed.
                    this.RegisterStartupScript(ClientScripts.StringDecoder.Decode("ᓊᓕᓎᓛᓝ"),
                        ClientScripts.StringDecoder.Decode("ᒥᓜᓌᓛᓒᓙᓝᒉᓕᓊᓗᓐᓞᓊᓐᓎᒦᒋᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒧᓊᓕᓎᓛᓝᒑᒐᒪᒉᓛᓎᓙᓘᓛᓝᒉᓠᓒᓝᓑᒉᓝᓑᓒᓜᒉᓗᓊᓖᓎᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒊᒐᒒᒥᒘᓜᓌᓛᓒᓙᓝᒧ"));
                }
            }
            else
            {
                // An empty name renames nothing.
                this.RegisterStartupScript(ClientScripts.StringDecoder.Decode("ᓊᓕᓎᓛᓝ"),
                    ClientScripts.StringDecoder.Decode("ᒥᓜᓌᓛᓒᓙᓝᒉᓕᓊᓗᓐᓞᓊᓐᓎᒦᒋᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒧᓊᓕᓎᓛᓝᒑᒐᒽᓑᓎᒉᒻᓎᓙᓘᓛᓝᒉᒷᓊᓖᓎᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓎᓖᓙᓝᓢᒊᒐᒒᒥᒘᓜᓌᓛᓒᓙᓝᒧ"));
            }
		}


		/// <summary>
		/// Uses the same script key as a successful rename, but leaves the report untouched.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			this.RegisterStartupScript(ClientScripts.StringDecoder.Decode("ᓌᓕᓘᓜᓎ"),
				ClientScripts.StringDecoder.Decode("ᒥᓜᓌᓛᓒᓙᓝᒉᓕᓊᓗᓐᓞᓊᓐᓎᒦᒋᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒧᓌᓕᓘᓜᓎᒭᓕᓐᒑᒉᓏᓊᓕᓜᓎᒉᒒᒥᒘᓜᓌᓛᓒᓙᓝᒧ"));
		}

        private void DsPrompt_Init(Object sender, EventArgs e)
        {
            // Runs during Init, before Page_Load calls LoadPersistenceData, so the manager already
            // has the key when it loads.
            if (Request[ClientScripts.StringDecoder.Decode("ᓔᓎᓢ")] != null)
                OlapManager.SessionKey = Request[ClientScripts.StringDecoder.Decode("ᓔᓎᓢ")];
        }

        private void OlapManager_ErrorDetected(object sender,
            ErrorDetectedEventArgs e)
        {
            // Errors of any other type are ignored by this handler.
            if (e.ErrorException is OlapSessionExpiredException)
            {
                this.httpSessionCreated = true;
                Utils.RegisterStartupScriptOnce(this, 
                    ClientScripts.StringDecoder.Decode("ᓌᓕᓘᓜᓎᓈᓈ"),
                    ClientScripts.StringDecoder.Decode("ᓌᓕᓘᓜᓎᒭᓕᓐᒑᓝᓛᓞᓎᒒ"));
                // Throwing ends the current event's processing after the script has been queued.
                throw new ApplicationException(ClientScripts.StringDecoder.Decode("ᓏᓘᓛᓌᓎᓈᓛᓎᓕᓘᓊᓍᓎᓍ"));
            }
        }
        #endregion

        public string EmptyNameError
        {
            get
            {
                return m_emptyNameError;
            }            
        }

        public string ReportExistsError
        {
            get
            {
                return m_reportExistsError;
            }
        }
    }	
}
