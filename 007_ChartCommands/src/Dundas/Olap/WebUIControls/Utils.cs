using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Collections;
using System.Text;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dundas.Olap.WebUIControls
{
    public class Utils
    {
        // Callback arguments the grid's client script sends back.
        internal const string OlapToolbarAddRowEventName = "DrillUp";
        internal const string OlapToolbarAddColumnEventName = "DrillDown";
        internal const string OlapToolbarToggleMemberButtonsEventName = "MemberClick";
        internal const string S_ToggleTotalsKey = "totals:";
        internal const string S_OlapActionPrefix = "olapaction:";
        internal const string S_CC_OPTIONBTN = "cc";
        internal const string S_RC_OPTIONBTN = "rc";

        #region internal methods

        internal static System.Web.UI.WebControls.Image CreateEmptyImage()
        {
            System.Web.UI.WebControls.Image img = new System.Web.UI.WebControls.Image();
            img.GenerateEmptyAlternateText = true;
            return img;
        }

        /// <summary>
        /// Creates the script source element and registers it
        /// with the clien script block
        /// </summary>
        /// <param name="page"></param>
        /// <param name="key"></param>
        /// <param name="src"></param>
        internal static void RegisterPageScript(
            Page page,
            String key,
            string src
            )
        {
            ChartCommands.ChartWebHelpers.RegisterPageScriptBlock(page, src);
            return;
        }

        /// <summary>
        /// Creates the script source element and registers it
        /// with the clien script block
        /// </summary>
        /// <param name="page"></param>
        /// <param name="key"></param>
        /// <param name="script"></param>
        internal static void RegisterClientScriptOnce(
            Page page,
            String key,
            string script
            )
        {
            if (!page.IsClientScriptBlockRegistered(key))
            {
                string scr = String.Format("<script type=\"text/javascript\" language=\"javascript\">{1}<!--{1}{0}{1}// --></script>", script, Environment.NewLine);
                page.RegisterClientScriptBlock(key, scr);
            }
        }

        /// <summary>
        /// Retrieve the plist, a logging collection
        /// and store it for potentially later processing
        /// </summary>
        /// <param name="type"></param>
        internal static SortedList GetContextList(string type)
        {
            SortedList sl = null;
            type = "_dund_log_" + type + "_";
            if (System.Web.HttpContext.Current != null)
            {
                System.Web.HttpContext ctx = System.Web.HttpContext.Current;

                if (ctx.Items[type] == null)
                {
                    ctx.Items[type] = CollectionsUtil.CreateCaseInsensitiveSortedList();
                }

                sl = (SortedList)ctx.Items[type];
            }

            return sl;
        }

        /// <summary>
        /// write out our logs right away!
        /// </summary>
        /// <param name="type"></param>
        internal static void FlushList(string type)
        {
            if (System.Web.HttpContext.Current != null)
            {
                // grab the list
                SortedList sl = GetContextList(type);
                System.Web.UI.Page p = System.Web.HttpContext.Current.Handler as System.Web.UI.Page;

                // write it
                if (sl != null && p != null && sl.Count > 0 && p.IsCallback && "error" == type)
                {
                    // drawn in a callback reply: the lines run with the reply's scripts
                    for (int i = 0; i < sl.Count; i++)
                    {
                        ManagerSupport.ClientScriptHelper.RegisterScriptBlock((string)sl.GetKey(i), sl.GetByIndex(i).ToString());
                    }
                    sl.Clear();
                }
                else if (sl != null && p != null && sl.Count > 0)
                {
                    StringBuilder b = new StringBuilder();
                    b.Append(Environment.NewLine);
                    for (int i = 0; i < sl.Count; i++)
                    {
                        b.Append(sl.GetByIndex(i).ToString() + Environment.NewLine);
                    }
                    if ("error" == type)
                    {
                        RegisterStartupScriptOnce(p, "_dund_log_error_process", b.ToString());
                    }
                    else
                    {
                        RegisterStartupScriptOnce(p, "_dund_log_error_logs", b.ToString());
                    }
                    sl.Clear();
                }
            }
        }

        internal static void FlushPendingLists()
        {
            FlushList("logs");
            FlushList("error");
        }

        /// <summary>
        /// conditionally flush/clear the sorted list returning either 
        /// and empty string (ret) or the source info
        /// </summary>
        internal static string DrainListText()
        {
            // grab the list
            StringBuilder result = new StringBuilder();
            if (System.Web.HttpContext.Current != null)
            {
                SortedList sl = GetContextList("debug");
                if (sl.Count > 0)
                {
                    result.Append(Environment.NewLine);
                    for (int i = 0; i < sl.Count; i++)
                    {
                        result.Append(sl.GetByIndex(i).ToString() + Environment.NewLine);
                    }
                    sl.Clear();
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// retrieve the debug sortedlist and log into it...
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        internal static void QueueHeaderScript(string key, string value)
        {
            SortedList sl = GetContextList("debug");
            if (sl != null)
            {
                sl[key] = value;
            }
        }

        /// <summary>
        /// retrieve the log sortedlist and log into it...
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        internal static void QueueStartupBlock(string key, string value)
        {
            SortedList sl = GetContextList("logs");
            if (sl != null)
            {
                sl[key] = value;
            }
        }

        /// <summary>
        /// this extra check is needed to ensure that the dundasgetrespage is
        /// correctly registered
        /// </summary>
        internal static void RegisterResourceUrls()
        {
            SortedList sl = GetContextList("logs");
            if (sl != null && !sl.ContainsKey("Please add DundasGetResPage to ALL aspx pages with charts."))
            {
                if (System.Web.HttpContext.Current != null)
                {
                    Page p = System.Web.HttpContext.Current.Handler as Page;
                    if (p != null && !p.IsClientScriptBlockRegistered("Please add DundasGetResPage to ALL aspx pages with charts."))
                    {
                        RegisterClientScriptOnce(p, "Please add DundasGetResPage to ALL aspx pages with charts.", "<a href=\"" + p.ResolveUrl(DundasGetResPage.ResolveImageUrl("ChartWebUIUserGuide.htm")) + "\">SetupGuide.htm</a>");
                        RegisterClientScriptOnce(p, "Please add DundasGetResPage to ALL aspx pages with charts.res", "<a href=\"" + p.ResolveUrl(DundasGetResPage.ResolveImageUrl("resources/tr.gif")) + "\">resources/tr.gif</a>");
                    }
                }
            }
        }

        /// <summary>
        /// retrieve the error sortedlist and log into it...
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        internal static void QueueScriptLine(string key, string value)
        {
            SortedList sl = GetContextList("error");
            if (sl != null)
            {
                sl[key] = value + Environment.NewLine;
            }
        }

        /// <summary>
        /// registers a startup script on the page the first time it is called
        /// </summary>
        /// <param name="page"></param>
        internal static void RegisterStartupScriptOnce(Page page, string key, string value)
        {
            if (!page.IsStartupScriptRegistered(key))
            {
                string code = String.Format
                (
"<script type=\"text/javascript\">\r\n//<!--\r\n{0}\r\n// -->\r\n</script>",
value
);
                page.RegisterStartupScript(key, code);
            }
        }

        internal static void AddHeaderLiteral(
            Page page,
            string script
            )
        {
            string sKey = "RegisterClientStartupScriptBlock_" + script;

            bool fRegistered = false;

            if (page.Header != null)
            {
                Control ctrl = page.Header.FindControl(sKey);
                if (ctrl == null)
                {
                    Literal l = new Literal();

                    l.Text = String.Format
                        (
@"<script type=""text/javascript"">{1}<!--{1}{0}{1}// --></script>
", script, Environment.NewLine
                        );

                    l.ID = sKey;
                    page.Header.Controls.Add(l);
                }

                fRegistered = true;
            }

            // for charts not in header...
            if (!fRegistered && !page.IsClientScriptBlockRegistered(sKey))
            {
                page.RegisterClientScriptBlock(
                    sKey,
                    String.Format
                    (
                    @"<script type=""text/javascript"">{1}<!--{1}{0}{1}// --></script>
",
script, Environment.NewLine
)
                    );
            }
        }

        internal static void AddHeaderScriptBlock(
    Page page,
    string src,
    string callbackvalue
    )
        {
            string sKey = "RegisterClientStartupScriptSrcBlock_" + src.GetHashCode().ToString();

            bool fRegistered = false;

            string callback = String.Empty == callbackvalue ? "" : String.Format(" callbackvalue=\"{0}\"", callbackvalue);
            string script = String.Format
                (
                @"<script type=""text/javascript"" language=""javascript""{2} src=""{0}"">{1}</script>",
src, Environment.NewLine, callback
);

            if (page.Header != null)
            {
                Control ctrl = page.Header.FindControl(sKey);
                if (ctrl == null)
                {
                    Literal l = new Literal();
                    l.Text = script;
                    l.ID = sKey;
                    page.Header.Controls.Add(l);
                }

                fRegistered = true;
            }

            // for charts not in header...
            if (!fRegistered && !page.IsClientScriptBlockRegistered(sKey))
            {
                page.RegisterClientScriptBlock(sKey, script);
            }
        }

        internal static void AddHeaderScript(
    Page page,
    String src)
        {
            AddHeaderScriptBlock(page, src, String.Empty);
        }

        internal static void RegisterChartHandler()
        {
            if (System.Web.HttpContext.Current != null)
            {
                Page page = System.Web.HttpContext.Current.Handler as Page;
                if (page != null)
                {
                    page.ClientScript.RegisterClientScriptBlock(typeof(Utils), "tr.gif", "new Image().src='" + page.ResolveUrl(
                        ChartHttpHandler.GetChartImageUrl("Dundas.Olap.WebUIControls.src.tr.gif", (Chart)null)
                        ) + "';", true);
                }
            }
        }

        internal static void EnsureChartCallbackScript(Page p)
        {
            if (System.Web.HttpContext.Current != null && p != null)
            {
                ChartCommands.ChartWebHelpers.RegisterPageScriptBlock(
                        p,
                        ChartHttpHandler.GetChartImageUrl("Dundas.Olap.WebUIControls.src.tr.gif", (Chart)null)
                        );
            }
        }
        #endregion

        internal static HtmlTextWriter WrapWriterForBrowser(Control c, HtmlTextWriter writer)
        {
            if (IsInDesignMode(c))
            {
                return writer;
            }

            // many controls are inherited from Chart, this will make sure
            // the correct output is created
            if (c.Page != null && c.Page.Request.UserAgent != null && c.Page.Request.UserAgent.IndexOf("AvantGo") != -1)
            {
                return new TagRewritingWriter(writer);
            }
            return writer;
        }

        /// <summary>
        /// Wraps the given writer in a writer with a replaced tag name.
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        internal static HtmlTextWriter CreateTagNameWriter(HtmlTextWriter writer)
        {
            return new TagRewritingWriter(writer);
        }

        #region internal methods
        /// <summary>
        /// Returns whether an HTTP context is available.
        /// </summary>
        /// <returns>True if there is a current HTTP context, false otherwise.</returns>
        internal static bool IsWebContext()
        {
            return !(HttpContext.Current == null);
        }

        /// <summary>
        /// Returns the description to use for the specified component when logging an error message.
        /// </summary>
        /// <param name="c">The 'IComponent' associated with the object to return a description for.</param>
        /// <returns>A string containing a description of the object.</returns>
        internal static string ComponentDisplayName(IComponent c)
        {
            string typeName = c.GetType().Name;
            string name = c.Site == null ? null : c.Site.Name;
            if ((name != null) && (name.Length > 0))
            {
                string[] strings = { "'", typeName, "'/'", name, "'" };
                return string.Concat(strings);
            }
            return "'" + typeName + "'";
        }

        internal static void ApplyDisabledAppearance(WebControl ctrl, bool add)
        {
            if (ctrl != null)
            {
                if (add)
                {
                    ctrl.Attributes.CssStyle["BORDER-STYLE"] = "none";
                    ctrl.Attributes.CssStyle["backgrOund"] = "url(" + ChartHttpHandler.GetChartImageUrl("Dundas.Olap.WebUIControls.src.tr.gif", (Chart)null) + ") repeat";
                    ctrl.Attributes.CssStyle[HtmlTextWriterStyle.Cursor] = "pointer";
                    ctrl.Attributes["onMouseOver"] = "this.style.cursor='pointer';";
                    ctrl.Attributes.Remove("onMouseOut");
                    if (ctrl.Parent is WebControl)
                        ((WebControl)ctrl.Parent).Attributes.Remove("onMouseOut");
                    if (ctrl.Parent is HtmlControl)
                        ((HtmlControl)ctrl.Parent).Attributes.Remove("onMouseOut");
                }
                else
                {
                    ctrl.Attributes.CssStyle["BORDER-STYLE"] = "";
                    ctrl.Attributes.CssStyle["backgrOund"] = "";
                }
            }
        }

        /// <summary>
        /// Searches the Controls collection for a Control with the specified type.
        /// </summary>
        /// <param name="cl">System.Web.UI.ControlCollection</param>
        /// <param name="type">the type of control to find</param>
        /// <returns>returns the found control</returns>
        internal static Control FindControlByType(ControlCollection cl, Type type)
        {
            foreach (Control c in (IEnumerable)cl)
            {
                if (c.GetType() == type)
                    return c;
                if (c.Controls.Count > 0)
                {
                    Control n = FindControlByType(c.Controls, type);
                    if (n != null)
                        return n;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the inner href clien script from the <seealso cref="System.Web.UI.WebControls.WebControl"/> 
        /// with the specified eventArgument.
        /// </summary>
        /// <param name="webControl">WebControl instance associated with the script</param>
        /// <param name="eventArgument">eventArgument of the script</param>
        /// <returns>The inner href client script for the instance and eventArgument passed.</returns>
        internal static string GetPostBackReference(WebControl webControl, String eventArgument)
        {
            string src = webControl.Page.GetPostBackEventReference(webControl, eventArgument);
            if (webControl.Page.IsClientScriptBlockRegistered("WebForm_DoCallback"))
            {
                // we are in callback inside tooltip or similar and thus need to use
                // the server side form object
                HtmlForm hf = FindControlByType(webControl.Page.Controls, typeof(HtmlForm)) as HtmlForm;
                if (hf != null)
                {
                    src = "theForm=document.forms[ \"" + hf.ClientID + "\"]; " + src;
                }
            }

            return src;
        }

        internal static string GetPostBackHref(WebControl webControl, String eventArgument)
        {
            return "javascript: " + GetPostBackReference(webControl, eventArgument);
        }

        /// <summary>
        /// Queues the script that locates the client utility scripts.
        /// </summary>
        /// <param name="p">Page</param>
        internal static void RegisterRequiredScripts(Page p)
        {
            if (p != null)
            {


                if (!p.IsClientScriptBlockRegistered("DundasUtils.js"))
                {

                    QueueScriptLine("DundasUtils.js", string.Format(@"var _dpath='';var src = document.getElementsByTagName('script');for(var a=0;a<src.length;a++){{if(src[a].src && src[a].src.indexOf('DundasUtils.js')!=-1){{_dpath=src[a].src.substring(0,src[a].src.indexOf('DundasUtils.js'));break;}}}}"
       )
                    );
                    ChartCommands.ChartWebHelpers.RegisterPageScriptBlock(p, DundasGetResPage.ResolveImageUrl("scripts/Dundas.WebChartControl/DundasUtils.js"));
                    ChartCommands.ChartWebHelpers.RegisterPageScriptBlock(p, DundasGetResPage.ResolveImageUrl("scripts/Dundas.WebChartControl/DundasXmlHttp.js"));
                }
            }
        }

        /// <summary>
        /// Returns whether Mozilla is in use
        /// </summary>
        internal static bool IsMatchingUserAgent()
        {
            if (HttpContext.Current != null)
            {
                string userAgent = HttpContext.Current.Request.UserAgent;
                if (userAgent == null)
                {
                    return false;
                }
                string ua = userAgent.ToLower();
                return (ua.IndexOf("gecko") != -1);
            }
            return false;
        }

        internal static bool IsMatchingUserAgentOrNoContext()
        {
            if (HttpContext.Current != null)
            {
                string userAgent = HttpContext.Current.Request.UserAgent;
                if (userAgent == null)
                {
                    return false;
                }
                string ua = userAgent.ToLower();
                return (ua.IndexOf("msie") != -1);
            }
            return HttpContext.Current == null;
        }

        /// <summary>
        /// Determines whether the runtime major version is 2 or later.
        /// </summary>
        internal static bool IsFrameworkVersion2OrLater()
        {
            return Assembly.GetAssembly(typeof(object)).GetName().Version.Major >= 2;
        }

        /// <summary>
        /// Determines whether the first control of the page renders the marker text
        /// </summary>
        /// <returns></returns>
        internal static bool PageContainsMarker()
        {
            // This is not the fastest way but works
            Page page = null;
            if (HttpContext.Current != null)
            {

                page = HttpContext.Current.Handler as Page;
            }

            if (page != null && page.Controls.Count > 0)
            {
                Control c = page.Controls[0];
                RenderBuffer buffer = new RenderBuffer();
                c.RenderControl(buffer.HtmlTextWriter);
                string content = buffer.GetText().ToLower();
                return (content.IndexOf(@"dundas.com/images/mapserver/logc.gif") != -1);
            }

            return false;
        }

        // takes the control as a param, so design mode keys off 
        // of the rendered control
        internal static bool IsInDesignMode(Control c)
        {
            if (c != null)
            {
                Page page = c.Page;
                if (page != null)
                {
                    if (page.Site == null)
                        return false;
                    return page.Site.DesignMode;
                }
                if (c.Site != null)
                {
                    return c.Site.DesignMode;
                }
                if (c.Parent != null)
                {
                    return IsInDesignMode(c.Parent);
                }
            }
            return HttpContext.Current == null;
        }

        internal static LiteralControl RenderToLiteral(WebControl webControl)
        {
            RenderBuffer tw = new RenderBuffer();
            webControl.RenderControl(tw.HtmlTextWriter);
            return new LiteralControl(tw.GetText());
        }

        #region Class RenderBuffer

        /// <summary>
        /// The purpose of this class is to encapsulate the HTML writer retrieval and initialization code.
        /// </summary>
        internal class RenderBuffer
        {
            #region Fields

            /// <summary>
            /// A text writer instance writing into the string builder.
            /// </summary>
            private TextWriter fakeTextWriter;

            /// <summary>
            /// A <see cref="StringBuilder"/> instance to hold the resulting HTML code.
            /// </summary>
            private StringBuilder sb;

            /// <summary>
            /// A <see cref="HtmlTextWriter"/> instance to hold the resulting HTML code.
            /// </summary>
            private HtmlTextWriter fakeHtmlTextWriter;
            #endregion

            #region Methods

            internal RenderBuffer()
            {
                sb = new StringBuilder();
                fakeTextWriter = new StringWriter(sb);
                fakeHtmlTextWriter = new HtmlTextWriter(fakeTextWriter);
            }


            /// <summary>
            /// Gets the HTML text writer.
            /// </summary>
            /// <returns>Returns the fakeHtmlTextWriter.</returns>
            internal HtmlTextWriter HtmlTextWriter
            {
                get
                {
                    return fakeHtmlTextWriter;
                }
            }

            /// <summary>
            /// Gets the content string from the StringBuilder</summary>
            /// <returns>Starting HTML code, represented as string instance.</returns>
            internal string GetText()
            {
                fakeHtmlTextWriter.Flush();
                return sb.ToString();
            }

            internal void CloseWriter()
            {
                fakeHtmlTextWriter.Close();
            }

            internal void ClearBuffer()
            {
                sb.Length = 0;
            }

            #endregion
        }
        #endregion

        #region Class TagRewritingWriter

        /// <summary>
        /// HTML writer that replaces the tag name used for rendering.
        /// </summary>
        /// <remarks>
        /// This class is used as a representative of HtmlTextWriter.
        /// <seealso cref="System.Web.UI.HtmlTextWriter"/>
        /// Working a representative adds capability to trick the HTML writer and temporarily
        /// change the rendering process.
        /// </remarks>
        private class TagRewritingWriter : HtmlTextWriter
        {
            public TagRewritingWriter(TextWriter writer)
                : base(writer)
            {

                // Just tricks the HTML writer into not rendering <td> after <form>
                this.TagName = "div";
            }
        }
        #endregion
        #endregion

    }
}
