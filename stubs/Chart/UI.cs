// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo): plain object model and a System.Drawing renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web.UI;
using System.Web.UI.WebControls;
using ChartCommands;
using Dundas.Olap.WebUIControls;
using Dundas.Charting.WebControl.ChartTypes;
using Dundas.Charting.WebControl.Utilities;

using System.Globalization;
using System.Resources;
using System.Text;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>The chart's commanding part: commands, toolbar, formula registry and strings.</summary>
    public class ChartUI : ChartCommands.ChartElement
    {
        private static readonly ResourceManager resources = new ResourceManager("Dundas.Olap.WebUIControls.Resources", typeof(ChartUI).Assembly);
        private readonly ChartImageImporter importer = new ChartImageImporter();
        private readonly ChartUISettings settings = new ChartUISettings();

        public ChartUI() { }
        internal ChartUI(Chart chart)
        {
            Chart = chart;
            Commands = new CommandCollection(this);
            Commands.AddPredefinedCommands();
            Toolbar = new ToolbarAttributes(this);
            Formulas = new FormulaRegistry(this);
        }

        public Chart Chart { get; set; }
        public Chart ChartInternal { get { return Chart; } set { Chart = value; } }
        public Chart GetChart() { return Chart; }
        /// <summary>The chart this UI belongs to.</summary>
        public Chart a() { return Chart; }
        public CommandCollection Commands { get; set; }
        public ToolbarAttributes Toolbar { get; set; }
        internal FormulaRegistry Formulas { get; set; }
        internal FormulaRegistry ChartServer { get { return Formulas; } set { Formulas = value; } }
        internal FormulaRegistry crl { get { return Formulas; } set { Formulas = value; } }
        private ContextMenuAttributes contextMenu;
        /// <summary>Items of the chart's context menu: the default ones until the page changes them.</summary>
        public ContextMenuAttributes ContextMenu
        {
            get
            {
                if (contextMenu == null)
                {
                    contextMenu = new ContextMenuAttributes(this);
                    ((ChartCommands.ChartElement)contextMenu).Chart = Chart.atv;
                }
                return contextMenu;
            }
        }
        public CommandLayoutManager LayoutManager { get; set; } = new CommandLayoutManager();
        public ContextMenuClientEvents ContextMenuClientEvents { get; set; } = new ContextMenuClientEvents();
        public string PropertyDialogTitle { get; set; } = "";
        public bool AjaxEnabled { get; set; } = true;
        // set while a command runs, so commands do not re-enter
        public bool _commandingControl { get; set; }
        private static Dundas.Olap.Manager.LocalizationManager localization;
        /// <summary>Translations of the dialogs' texts; one without a localization file (texts by their keys) until one is set.</summary>
        public static Dundas.Olap.Manager.LocalizationManager localizationmanager { get { return localization ?? (localization = new Dundas.Olap.Manager.LocalizationManager()); } set { localization = value; } }

        ChartCommands.ChartElement ChartCommands.ChartElement.Parent { get; set; }
        ChartPicture ChartCommands.ChartElement.Chart { get { return Chart == null ? null : Chart.atv; } set { } }

        /// <summary>String resource by name; the name itself when the resource is not there.</summary>
        public static string GetResourceString(string name)
        {
            string text = null;
            try { text = resources.GetString(name, CultureInfo.CurrentUICulture); }
            catch (MissingManifestResourceException) { }
            return text ?? name;
        }
        public static string GetResourceString(string name, object[] args) { return string.Format(CultureInfo.CurrentCulture, GetResourceString(name), args); }
        public static string GetSRString(string name) { return GetResourceString(name); }
        public static string GetSRString(string name, object[] args) { return GetResourceString(name, args); }
        /// <summary>String resource by name (a message or a text), formatted with the arguments.</summary>
        public static string a(string text) { return GetResourceString(text); }
        public static string a(string format, object arg) { return GetResourceString(format, arg as object[] ?? new[] { arg }); }

        public Dundas.Olap.Manager.LocalizationManager GetLocalizationManager() { return localizationmanager; }
        public ChartUISettings GetSettings() { return settings; }
        public ChartImageImporter GetImageImporter() { return importer; }
        /// <summary>Text of the selected option of a font list (the option's own text when not translated).</summary>
        public string GetTranslatedValue(System.Web.UI.HtmlControls.HtmlSelect list, string name)
        {
            foreach (System.Web.UI.WebControls.ListItem item in list.Items) if (item.Value == name) return item.Text;
            return name;
        }

        /// <summary>Command about to run / finished: the chart hears of the fired command.</summary>
        public void OnCommand(CommandFiringArgs args) { }
        public void OnCommand(CommandFiredArgs args) { if (Chart != null) Chart.RaiseCommandFired(args); }
        internal void OnCommand(CommandMessage msg, object source, object parameters) { }
        public void SaveState() { }
        public void RaiseContextMenuChangedEvent() { }
        /// <summary>The picture is drawn again on the next render.</summary>
        public void Invalidate() { if (Chart != null) Chart.ResetAutoValues(); }
    }

    /// <summary>In-picture toolbar of a chart.</summary>
    [System.ComponentModel.Designer(typeof(ChartCommands.OlapChartDesigner))]
    public class ChartToolbar : WebControl
    {
        public Chart Chart { get; set; }
        public static ChartToolbar Create(Chart chart) { return new ChartToolbar { Chart = chart, ID = chart.ID + "_Toolbar" }; }
        public static ChartToolbar GetToolbar(Chart chart) { return Create(chart); }
        /// <summary>Pixels the frame of a border skin takes.</summary>
        public static int BorderBandOffset(BorderSkinStyle style) { return style == BorderSkinStyle.None ? 0 : style.ToString().StartsWith("Frame") ? 10 : 4; }
        public void CheckMenuButtons() { }
        public void RenderCommandButton(HtmlTextWriter writer, Command command, object state, string cssClass)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Title, command.Description);
            if (cssClass.Length > 0) writer.AddAttribute(HtmlTextWriterAttribute.Class, cssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.WriteEncodedText(command.Text);
            writer.RenderEndTag();
        }
        public string GetPostBackEventReference(object argument) { return Page == null ? "" : Page.ClientScript.GetPostBackEventReference(Chart, Convert.ToString(argument)); }
        public string GetDropDownCallback(object argument) { return GetPostBackEventReference(argument); }
        /// <summary>Command stub the client runs: the postback of the command with its parameters.</summary>
        public string CreateCommandStub(string name, string parameters, bool postBack, Point location) { return GetPostBackEventReference(name + (parameters.Length > 0 ? "@" + parameters : "")); }
    }

    public class CommandUI
    {
        public void OnUpdateUIPartState(UpdateUIPart part) { }
    }

    public class ChartUISettings
    {
        public bool RightToLeft { get; set; }
        /// <summary>Takes the reading direction from the current UI culture.</summary>
        public void Load() { RightToLeft = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft; }
    }

    public class CommandLayoutManager
    {
        public bool AutoAddCommandElements { get; set; } = true;
    }

    public class ContextMenuClientEvents
    {
        public bool AllowEmptyContent { get; set; }
    }

    public class ChartCallbackContext
    {
        internal string reference = "";
        public string GetCallbackReference() { return reference; }
    }

    /// <summary>Loads command images; design-time loading is off at run time.</summary>
    public class ChartImageImporter : IImageService
    {
        public bool LoadingForDesignTimeUse { get; set; }
        /// <summary>Active only while images are loaded for design-time use; commands run only when it is not.</summary>
        public bool IsActiveInstance() { return LoadingForDesignTimeUse; }
        public IImageService GetService(Type serviceType) { return serviceType == typeof(IImageService) ? this : null; }
        /// <summary>
        /// An image file, or "resources::name", an image of the assembly's resources; null when there is no such image.
        /// The chart types' resources are the registry's pictures of the types, at 16x16 (blank for a type the stand-in does not draw).
        /// </summary>
        public System.Drawing.Image LoadImage(string name)
        {
            int split = name.IndexOf("::", StringComparison.Ordinal);
            if (split < 0) return System.IO.File.Exists(name) ? System.Drawing.Image.FromFile(name) : null;
            string set = name.Substring(0, split), key = name.Substring(split + 2);
            if (set == typeof(ChartUI).Namespace + ".SourceCode.Commands.ChartTypes")
            {
                System.Drawing.Image type = chartTypes.ResourceManager.GetObject(key) as System.Drawing.Image;
                Bitmap icon = type == null ? new Bitmap(16, 16) : new Bitmap(type, 16, 16);
                if (type == null) using (Graphics g = Graphics.FromImage(icon)) g.Clear(Color.White);
                return icon;
            }
            object image = new ResourceManager(set, typeof(ChartUI).Assembly).GetObject(key);
            return image is System.IO.Stream ? new Bitmap(System.Drawing.Image.FromStream((System.IO.Stream)image)) : image as System.Drawing.Image;
        }
        private static readonly ChartTypeRegistry chartTypes = new ChartTypeRegistry();
    }

    public interface IImageService
    {
        System.Drawing.Image LoadImage(string name);
    }

    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; set; }
        public ChartArea ChartArea { get; set; }
        public Axis Axis { get; set; }
        public Series Series { get; set; }
        public int PointIndex { get; set; } = -1;
        public object Object { get; set; }
    }

    /// <summary>Web UI settings of the current request: culture and the toolbar being rendered.</summary>
    public class WebUiHelper
    {
        private static readonly WebUiHelper instance = new WebUiHelper();
        public static WebUiHelper GetInstance() { return instance; }
        private static ToolbarAttributes toolbar;
        /// <summary>The toolbar told of report changes; a detached one until a toolbar is set.</summary>
        public static ToolbarAttributes Toolbar { get { return toolbar ?? (toolbar = new ToolbarAttributes()); } set { toolbar = value; } }
        public string CultureXmlPath { get; set; } = "";
        public CultureInfo CurrentCulture { get { return CultureInfo.CurrentUICulture; } set { System.Threading.Thread.CurrentThread.CurrentUICulture = value; } }
        /// <summary>Writes the control's type and ID under the dialogs element.</summary>
        public void SaveControl(System.Xml.XmlElement dialogs, Control control)
        {
            System.Xml.XmlElement e = dialogs.OwnerDocument.CreateElement("control");
            e.SetAttribute("type", control.GetType().Name);
            e.SetAttribute("id", control.ID ?? "");
            dialogs.AppendChild(e);
        }
    }

    /// <summary>Property dialog behaviour of a chart.</summary>
    public class DialogSettings
    {
        public bool AutoShowPropDialogs { get; set; } = true;
        public bool AllowSelectingDataRegions { get; set; } = true;
        public bool ShowValidationErrors { get; set; } = true;
        public string SaveState()
        {
            return string.Format(CultureInfo.InvariantCulture, "AutoShowPropDialogs={0};AllowSelectingDataRegions={1};ShowValidationErrors={2}", AutoShowPropDialogs, AllowSelectingDataRegions, ShowValidationErrors);
        }
    }

    /// <summary>Colours of the chart's dialogs and toolbars.</summary>
    public class AppearanceSettings
    {
        public Color BackColor { get; set; } = SystemColors.Control;
        public Color ForeColor { get; set; } = SystemColors.ControlText;
        public string SaveState()
        {
            return "BackColor=" + ColorTranslator.ToHtml(BackColor) + ";ForeColor=" + ColorTranslator.ToHtml(ForeColor);
        }
    }

    /// <summary>Licence check of the chart engine: the stand-in grants no licence.</summary>
    public class ChartLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions) throw new LicenseException(type, instance, "No valid license was found for " + type.Name + ".");
            return null;
        }
    }
}
