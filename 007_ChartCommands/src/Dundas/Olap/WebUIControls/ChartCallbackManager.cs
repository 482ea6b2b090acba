/*
 * The chart's side of its callbacks: collects what a callback sends back (named outputs,
 * client scripts, controls rendered into the reply), the flags that say whether the image is
 * to be rendered and updated and whether the chart state is saved into or restored from the
 * session, and builds the client script references and reply fragments the dialogs use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ChartCommands;

namespace Dundas.Olap.WebUIControls
{
    public class ChartCallbackManager
    {
        /// <summary>Prefix of the chart's callback command names (zoom, scroll, dialogs).</summary>
        internal const string CommandPrefix = "ChartCmd";

        /// <summary>Prefix of the callback arguments the chart's editors send.</summary>
        internal const string ChartCallbackKeyword = "ChartCallback";

        /// <summary>Key of the color selector's client script.</summary>
        internal const string COLORSELECTOR_CLIENTSCRIPT_KEY = "ColorSelector";

        private readonly Chart chart;
        private readonly List<KeyValuePair<string, string>> outputs = new List<KeyValuePair<string, string>>();
        private readonly StringBuilder scripts = new StringBuilder();
        private readonly List<ChartToolbar> toolbarsForRemoval = new List<ChartToolbar>();
        private PlaceHolder container;
        private ChartCallbackCommand command;
        private ChartZoomController zoomController;
        private string sessionKey;
        private string callbackReference = string.Empty;
        private bool buffering = true;
        private bool updateImage;
        private bool renderImage = true;
        private bool restoreStateFromResult;
        private bool saveStateToResult;

        public ChartCallbackManager(Chart chart)
        {
            this.chart = chart;
        }

        /// <summary>Session key under which the chart's state is kept between callbacks.</summary>
        public string SessionKey
        {
            get { return this.sessionKey ?? this.chart.UniqueID; }
            set { this.sessionKey = value; }
        }

        public object CallbackId
        {
            get { return this.chart.ClientID; }
        }

        internal bool IsCallback
        {
            get
            {
                return (this.chart.Page != null && this.chart.Page.IsCallback) || (this.chart.Core != null && this.chart.Core.IsCallback);
            }
        }

        internal bool UpdateImage
        {
            get { return this.updateImage; }
        }

        internal bool RenderImage
        {
            get { return this.renderImage; }
        }

        /// <summary>Adds content for the client element (or client action) named target to the reply.</summary>
        public void AddCallbackOutput(string target, string content)
        {
            if (this.buffering)
            {
                this.outputs.Add(new KeyValuePair<string, string>(target ?? string.Empty, content ?? string.Empty));
            }
        }

        /// <summary>Adds a script the client runs when the reply arrives.</summary>
        public void ExecuteClientScript(string script)
        {
            if (!string.IsNullOrEmpty(script))
            {
                this.scripts.Append(script.TrimEnd()).Append(script.TrimEnd().EndsWith(";") ? "\n" : ";\n");
            }
        }

        /// <summary>The callback being answered: its command and argument, whether a callback runs, and the controls shown with the chart.</summary>
        public ChartCallbackCommand GetCommand()
        {
            if (this.command == null)
            {
                this.command = new ChartCallbackCommand(this, string.Empty, string.Empty);
            }

            return this.command;
        }

        /// <summary>Takes the callback argument the chart received: "command@argument".</summary>
        internal void SetCallbackCommand(string eventArgument)
        {
            string text = eventArgument ?? string.Empty;
            int at = text.IndexOf('@');
            this.command = at < 0
                ? new ChartCallbackCommand(this, text, string.Empty)
                : new ChartCallbackCommand(this, text.Substring(0, at), text.Substring(at + 1));
        }

        internal ControlCollection ContainerControls
        {
            get
            {
                if (this.container == null)
                {
                    this.container = new PlaceHolder();
                    this.chart.Controls.Add(this.container);
                }

                return this.container.Controls;
            }
        }

        /// <summary>Renders a control into the reply, under its client id.</summary>
        public void RenderControlOutput(object control)
        {
            Control c = control as Control;
            if (c == null)
            {
                return;
            }

            using (StringWriter text = new StringWriter())
            using (HtmlTextWriter writer = new HtmlTextWriter(text))
            {
                c.RenderControl(writer);
                this.AddCallbackOutput(c.ClientID, text.ToString());
            }
        }

        /// <summary>The argument of a handler request that runs the named command with its argument.</summary>
        public string GetHandlerArgument(string command, string argument)
        {
            return HttpUtility.UrlEncode(this.chart.UniqueID + ":" + command + ":" + argument);
        }

        public void SetUpdateImage(bool value)
        {
            this.updateImage = value;
        }

        public void SetRenderImage(bool value)
        {
            this.renderImage = value;
        }

        /// <summary>Restores (true) the chart state kept with the result (the report) at once.</summary>
        public void SetRestoreStateFromResult(bool value)
        {
            this.restoreStateFromResult = value;
            if (value)
            {
                this.chart.LoadState();
            }
        }

        public void SetSaveStateToResult(bool value)
        {
            this.saveStateToResult = value;
        }

        /// <summary>Starts (true) or stops (false) collecting outputs; either way the collected ones are dropped.</summary>
        public void InitOutputBuffer(bool value)
        {
            this.buffering = value;
            this.outputs.Clear();
            this.scripts.Length = 0;
        }

        /// <summary>Makes the page able to call the chart back and remembers the script that does it.</summary>
        public void GetCallbackMethodReference(string argument, string context)
        {
            if (this.chart.Page != null && this.chart is ICallbackEventHandler)
            {
                this.callbackReference = this.chart.Page.ClientScript.GetCallbackEventReference(
                    this.chart, "'" + (argument ?? string.Empty) + "'", "ChartCB.Result", "'" + (context ?? string.Empty) + "'", true);
            }
        }

        public ChartCallbackContext GetCallbackContext()
        {
            ChartCallbackContext context = new ChartCallbackContext();
            context.reference = this.callbackReference;
            return context;
        }

        /// <summary>A named value of a reply: name and value, the value encoded for a script string when asked.</summary>
        public object CreateParameter(string name, string value, bool encode, object callbackId)
        {
            string text = encode ? HttpUtility.JavaScriptStringEncode(value ?? string.Empty) : (value ?? string.Empty);
            return "<" + name + " id=\"" + callbackId + "\">" + text + "</" + name + ">";
        }

        public string GenerateReturnValue(string tag, object parameter)
        {
            return "<" + tag + ">" + parameter + "</" + tag + ">";
        }

        /// <summary>The script a dialog button runs: it sends the command and the value back to the chart.</summary>
        public string GenerateCallBackControlScript(string command, string returnValue, string clientFunction)
        {
            return string.Format(
                "ChartCB.Control('{0}','{1}','{2}','{3}');",
                this.chart.ClientID,
                HttpUtility.JavaScriptStringEncode(command ?? string.Empty),
                HttpUtility.JavaScriptStringEncode(returnValue ?? string.Empty),
                HttpUtility.JavaScriptStringEncode(clientFunction ?? string.Empty));
        }

        /// <summary>The chart's appearance, serialized.</summary>
        public object SaveViewState()
        {
            return this.Serialize(SerializationContent.Default);
        }

        /// <summary>The chart's data, serialized.</summary>
        public object SaveDataState()
        {
            return this.Serialize(SerializationContent.Data);
        }

        private string Serialize(SerializationContent content)
        {
            SerializationContent saved = this.chart.Serializer.Content;
            try
            {
                this.chart.Serializer.Content = content;
                using (StringWriter writer = new StringWriter())
                {
                    this.chart.Serializer.Save(writer);
                    return writer.ToString();
                }
            }
            finally
            {
                this.chart.Serializer.Content = saved;
            }
        }

        /// <summary>Restores the chart state kept in the session under the session key.</summary>
        public void ProcessSession()
        {
            HttpContext context = HttpContext.Current;
            string state = context == null || context.Session == null ? null : context.Session[this.SessionKey] as string;
            if (!string.IsNullOrEmpty(state))
            {
                this.chart.Serializer.Load(new StringReader(state));
            }
        }

        internal ChartZoomController GetZoomController()
        {
            if (this.zoomController == null)
            {
                ServiceContainer services = new ServiceContainer();
                services.AddService(typeof(ChartCallbackManager), this);
                services.AddService(typeof(Chart), this.chart);
                this.zoomController = new ChartZoomController(services);
            }

            return this.zoomController;
        }

        public List<ChartToolbar> GetToolbarControlsForRemoval()
        {
            return this.toolbarsForRemoval;
        }

        /// <summary>
        /// Hands what was collected to the reply of the OLAP manager's callback: script outputs and
        /// scripts run on the client, other outputs replace the element they name; then starts again.
        /// </summary>
        internal void FlushInto(Dundas.Olap.Manager.OlapManager manager)
        {
            foreach (KeyValuePair<string, string> output in this.outputs)
            {
                if (output.Key == StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝ"))
                {
                    manager.ExecuteClientScript(output.Value);
                }
                else
                {
                    manager.UpdateClientControl(output.Key, output.Value);
                }
            }

            if (this.scripts.Length > 0)
            {
                manager.ExecuteClientScript(this.scripts.ToString());
            }

            this.InitOutputBuffer(true);
        }

        /// <summary>
        /// The reply of a callback: one element per output (its target and content), then the
        /// scripts; the chart state is first saved into the session when asked for.
        /// </summary>
        internal string GetCallbackResult()
        {
            HttpContext context = HttpContext.Current;
            if (this.saveStateToResult && context != null && context.Session != null)
            {
                context.Session[this.SessionKey] = this.SaveViewState();
            }

            StringBuilder result = new StringBuilder();
            foreach (KeyValuePair<string, string> output in this.outputs)
            {
                result.Append("<CallbackOutput target=\"").Append(HttpUtility.HtmlAttributeEncode(output.Key)).Append("\"><![CDATA[")
                    .Append(output.Value.Replace("]]>", "]]]]><![CDATA[>")).Append("]]></CallbackOutput>");
            }

            if (this.scripts.Length > 0)
            {
                result.Append("<CallbackScript><![CDATA[").Append(this.scripts.ToString().Replace("]]>", "]]]]><![CDATA[>")).Append("]]></CallbackScript>");
            }

            if (this.restoreStateFromResult)
            {
                result.Append("<RestoreState/>");
            }

            return result.ToString();
        }
    }

    /// <summary>The callback the chart answers: command name and argument, and whether a callback runs.</summary>
    public class ChartCallbackCommand : CommandEventArgs
    {
        private readonly ChartCallbackManager manager;

        internal ChartCallbackCommand(ChartCallbackManager manager, string commandName, object argument)
            : base(commandName, argument)
        {
            this.manager = manager;
        }

        /// <summary>True while the chart answers a callback.</summary>
        public bool IsCallback()
        {
            return this.manager.IsCallback;
        }

        public Control FindControl(string id)
        {
            foreach (Control control in this.Controls)
            {
                if (control.ID == id)
                {
                    return control;
                }
            }

            return null;
        }

        /// <summary>The controls shown with the chart outside callbacks.</summary>
        public ControlCollection Controls
        {
            get { return this.manager.ContainerControls; }
        }
    }
}
