// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo):
// the chart web control. It owns the object model, paints the picture, stores the image through
// ChartHttpHandler and writes the img tag with its image map.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using ChartCommands;
using Dundas.Charting.WebControl.ChartTypes;
using Dundas.Charting.WebControl.Utilities;

namespace Dundas.Olap.WebUIControls
{
    [Designer(typeof(Dundas.Charting.WebControl.Design.DundasChartDesigner))]
    [ControlBuilder(typeof(ChartControlBuilder))]
    [PropertyTab(typeof(ChartPropertyTab), PropertyTabScope.Component)]
    public class Chart : DataBoundControl
    {
        private readonly ServiceContainer container = new ServiceContainer();
        private readonly CommonElements common;
        private Unit width = Unit.Pixel(300), height = Unit.Pixel(300);

        public Chart()
        {
            common = new CommonElements { Chart = this, container = container };
            container.AddService(typeof(Chart), this);
            container.AddService(typeof(CommonElements), common);
            container.AddService(typeof(ChartTypeRegistry), new ChartTypeRegistry());
            container.AddService(typeof(ChartAttributeRegistry), new ChartAttributeRegistry());
            container.AddService(typeof(KeywordsRegistry), new KeywordsRegistry());
            container.AddService(typeof(SelectorManager), new SelectorManager(this));
            atv = new ChartImage(container);
            container.AddService(typeof(ChartImage), atv);
            ChartAreas = new ChartAreaCollection(common);
            Series = new SeriesCollection(container);
            Titles = new TitleCollection();
            Legends = new LegendCollection();
            Legends.Add(new Legend("Default"));
            Annotations = new AnnotationCollection { chart = this };
            Images = new NamedImagesCollection(this);
            MapAreas = new MapAreasCollection();
            Serializer = new ChartSerializer(this);
            UI = new ChartUI(this);
            DataManipulator = new DataManipulator(this);
            common.DataManipulator = DataManipulator;
            BorderSkin = new BorderSkinAttributes { ChartControl = this };
            CallbackManager = new ChartCallbackManager(this);
        }

        // object model
        public ChartImage atv { get; set; }
        public ChartPicture Core { get { return atv; } set { } }
        public ChartPicture m_chartPicture { get { return atv; } set { } }
        public CommonElements CommonElements { get { return common; } set { } }
        public CommonElements ChartPicture { get { return common; } set { } }
        public IServiceContainer Service { get { return container; } set { } }
        public IServiceContainer serviceContainer { get { return container; } set { } }
        [Editor(typeof(CollectionEditorBase), typeof(UITypeEditor))]
        public ChartAreaCollection ChartAreas { get; set; }
        [Editor(typeof(SeriesFactory), typeof(UITypeEditor))]
        public SeriesCollection Series { get; set; }
        [Editor(typeof(CollectionEditorBase), typeof(UITypeEditor))]
        public TitleCollection Titles { get; set; }
        [Editor(typeof(LegendCollectionEditor), typeof(UITypeEditor))]
        public LegendCollection Legends { get; set; }
        public Legend Legend { get { return Legends.Count > 0 ? Legends[0] : null; } set { if (Legends.Count > 0) Legends.RemoveAt(0); Legends.Insert(0, value); } }
        [Editor(typeof(AnnotationCollectionEditor), typeof(UITypeEditor))]
        public AnnotationCollection Annotations { get; set; }
        public NamedImagesCollection Images { get; set; }
        public MapAreasCollection MapAreas { get; set; }
        public ChartSerializer Serializer { get; set; }
        public ChartUI UI { get; set; }
        public DataManipulator DataManipulator { get; set; }
        public ChartCallbackManager CallbackManager { get; set; }
        public BorderSkinAttributes BorderSkin { get; set; }
        public DialogSettings DialogSettings { get; set; } = new DialogSettings();
        public AppearanceSettings AppearanceSettings { get; set; } = new AppearanceSettings();
        // client options written into the non-serializable state
        internal bool progressNotificationEnabled = true;
        internal bool clientFilteringDisabled;
        public BorderSkinAttributes BorderSkinAttributes { get { return BorderSkin; } set { BorderSkin = value; } }
        [TypeConverter(typeof(ComponentNameConverter))]
        public override object DataSource { get { return base.DataSource; } set { base.DataSource = value; } }

        // appearance
        [Editor(typeof(ChartPaletteEditor), typeof(UITypeEditor))]
        public ChartColorPalette Palette { get; set; } = ChartColorPalette.Default;
        [TypeConverter(typeof(ColorArrayConverter))]
        public Color[] PaletteCustomColors { get; set; } = new Color[0];
        public override Color BackColor { get { return base.BackColor; } set { base.BackColor = value; } }
        public Color BackGradientEndColor { get; set; }
        public GradientType BackGradientType { get; set; }
        [Editor(typeof(HatchStyleEditor), typeof(UITypeEditor))]
        public ChartHatchStyle BackHatchStyle { get; set; }
        [Editor(typeof(ChartImageEditor), typeof(UITypeEditor))]
        public string BackImage { get; set; } = "";
        public Color BorderLineColor { get; set; }
        public int BorderLineWidth { get; set; } = 1;
        public ChartDashStyle BorderLineStyle { get; set; } = ChartDashStyle.NotSet;
        public AntiAliasing AntiAliasing { get { return atv.AntiAliasing; } set { atv.AntiAliasing = value; } }
        // the picture needs a size of at least one pixel each way (a bitmap of no size cannot be made)
        public override Unit Width { get { return width; } set { width = Positive(value); atv.Width = (int)value.Value; } }
        public override Unit Height { get { return height; } set { height = Positive(value); atv.Height = (int)value.Value; } }
        private static Unit Positive(Unit size)
        {
            if (size.Value < 1) throw new ArgumentOutOfRangeException("value", "The chart size must be at least one pixel.");
            return size;
        }
        public string ImageUrl { get; set; } = "~/ChartPic_#SEQ(300,3)";
        public ChartImageType ImageType { get { return atv.ImageType; } set { atv.ImageType = value; } }
        public string ChartAppearance { get; set; } = "";
        public string CustomAppearance { get; set; } = "";
        public string CustomAppearanceContent { get; set; } = "";
        public string Title { get; set; } = "";
        public bool SuppressExceptions { get; set; }
        public bool ScriptingEnabled { get; set; } = true;
        public bool IsDimensionDataSeriesChart { get; set; }
        public string DefaultOlapManagerID { get; set; } = "";
        public bool UseInternalDialogs { get; set; } = true;
        public string DialogManagerPath { get; set; } = "";
        public double MovablePopupOpacity { get; set; } = 1;
        public bool MovablePopupShadow { get; set; }
        public string MovablePopupBehaviorOnClose { get; set; } = "";
        public string m_mapAreaDocument { get; set; } = "";
        public bool m_isSaveData { get; set; }
        internal SerializationStatus m_serializationStatus { get; set; }
        internal SerializationStatus _serializationStatus { get { return m_serializationStatus; } set { m_serializationStatus = value; } }
        internal Dundas.Charting.WebControl.Design.DundasChartDesigner m_designer { get; set; }
        public static ITypeDescriptorContext atx { get; set; }
        public static IServiceProvider serviceProvider { get; set; }
        // the toolbar walks the control tree once per render
        public bool _walkChartingTree { get; set; }
        public bool _isWalking { get; set; }
        public ChartGraphics _graph { get { return atv.og; } set { } }
        // client zoom state
        public bool agg { get; set; }
        public bool avr { get; set; }

        // events
        public event PaintEventHandler PrePaint;
        public event PaintEventHandler PostPaint;
        public event CustomizeEventHandler Customize;
        public event ZoomResetEventHandler AxisViewReset;

        /// <summary>Tells the page an axis view is about to go back; handlers may change the number of steps (below zero: keep the view).</summary>
        public void a(ZoomResetEventArgs e)
        {
            if (AxisViewReset != null) AxisViewReset(this, e);
        }

        internal void OnPicturePaint(ChartPaintEventArgs e, bool post)
        {
            if (!post && Customize != null) Customize(this);
            PaintEventHandler h = post ? PostPaint : PrePaint;
            if (h != null) h(this, e);
        }
        internal void OnSeriesPaint(Series series, ChartPaintEventArgs e, bool post)
        {
            PaintEventHandler h = post ? PostPaint : PrePaint;
            if (h != null) h(series, e);
        }

        public SeriesCollection GetSeries() { return Series; }
        public new object GetService(Type serviceType) { return container.GetService(serviceType); }
        public string GetString(string name) { return ChartUI.GetResourceString(name); }
        public bool IsManualBindingOptimized() { return false; }
        public bool IsAjaxScriptingEnabled() { return ScriptingEnabled && Page != null; }
        public bool ddf() { return Page != null && Page.IsCallback; }
        public bool f() { return ChartAreas.Count > 0; }
        public SeriesChartType GetChartSeriesType() { return Series.Count > 0 ? Series[0].Type : SeriesChartType.Column; }

        /// <summary>Clears the values the painter computed (axis scales), so the next paint computes them again.</summary>
        public void ResetAutoValues()
        {
            foreach (ChartArea area in ChartAreas)
                foreach (Axis axis in area.Axes) axis.ResetComputed();
        }
        internal virtual void ResetColorTable() { }
        internal virtual string GetNonSerializableContent() { return Serializer.NonSerializableContent; }

        // the property dialog open on the chart (it names itself when given the chart): its pages and the objects it edits
        internal Dundas.Olap.WebUIControls.Ajax.PropertyPagesClassControl PropertyPages { get; set; }
        public IEnumerator<object> GetEnumerator() { return PropertyPages == null ? new List<object>().GetEnumerator() : PropertyPages.GetEnumerator(); }
        public object GetPropertyPage(Type pageType) { return PropertyPages == null ? null : PropertyPages.GetPropertyPage(pageType); }
        public bool ContainPage(Type pageType) { return PropertyPages != null && PropertyPages.ContainPage(pageType); }

        // state: loaded when the page loads, saved after the chart is written
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadState();
        }
        /// <summary>Puts back the state the page keeps for the chart (OnLoadState), if it keeps one.</summary>
        internal void LoadState()
        {
            LoadStateEventArgs args = new LoadStateEventArgs(this);
            OnLoadState(args);
            string state = args.ChartState as string;
            if (!string.IsNullOrEmpty(state)) Serializer.Load(new StringReader(state));
        }
        protected virtual void OnLoadState(LoadStateEventArgs e) { }
        protected virtual void OnSaveState(SaveStateEventArgs e) { }
        protected virtual void OnCustomizeMapAreas(MapAreasCollection areaItems) { }
        protected virtual void OnCommandFired(CommandFiredArgs e) { }
        internal void RaiseCommandFired(CommandFiredArgs e) { OnCommandFired(e); }
        /// <summary>Legend items of the legend were changed: the stand-in redraws on the next render.</summary>
        /// <summary>Legend items of the named legend are being built: the page may add its own through CustomItems.</summary>
        public void a(LegendItemsCollection items, string legendName) { }
        /// <summary>Raises the chart pre-paint event for the sender.</summary>
        public void a(object sender, ChartPaintEventArgs e) { OnPicturePaint(e, false); }
        /// <summary>Lets the page customize the map areas before they are written.</summary>
        public void a(MapAreasCollection mapAreaItems) { OnCustomizeMapAreas(mapAreaItems); }
        public void b(object sender, ChartPaintEventArgs e) { OnPicturePaint(e, true); }
        public void b() { ResetAutoValues(); }
        /// <summary>
        /// A command posted back by the chart's toolbar or context menu ("Name@parameters") runs; a zoom
        /// command (named with the callback manager's prefix) goes to the zoom controller; other arguments re-render the chart.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            if (string.IsNullOrEmpty(eventArgument) || UI == null || UI.Commands == null) return;
            if (eventArgument.StartsWith(ChartCallbackManager.CommandPrefix, StringComparison.OrdinalIgnoreCase))
            {
                ChartZoomController zoom = LoadZoom();
                Save(Stream.Null);
                Dictionary<Axis, double[]> ranges = new Dictionary<Axis, double[]>();
                foreach (ChartArea area in ChartAreas) foreach (Axis axis in area.Axes) ranges[axis] = new[] { axis.userMin, axis.userMax };
                CallbackManager.SetCallbackCommand(eventArgument);
                KeepingMachineKey(() => zoom.HandleCallbackCommand());
                KeepZoomViews(zoom, true);
                // the controller puts back the axis settings it read, computed ranges included: they stay computed
                foreach (KeyValuePair<Axis, double[]> range in ranges) { range.Key.userMin = range.Value[0]; range.Key.userMax = range.Value[1]; }
                return;
            }
            int at = eventArgument.IndexOf('@');
            string name = at < 0 ? eventArgument : eventArgument.Substring(0, at);
            Command command = UI.Commands.FindCommand(name);
            if (command != null) command.Execute(null, at < 0 ? "" : eventArgument.Substring(at + 1));
        }

        // zoom: the views the page posted (or a zoom command set) outlive the data binding that resets them;
        // a zoom command runs on the chart laid out once, so the pixel maths has the plot and the scales
        private Dictionary<Axis, double[]> zoomViews;
        /// <summary>The zoom controller, with the zoom state and views the page posted loaded once per request.</summary>
        private ChartZoomController LoadZoom()
        {
            ChartZoomController zoom = CallbackManager.GetZoomController();
            if (!zoom.IsLoaded && ChartAreas.Count > 0)
            {
                zoom.IsLoaded = true;
                KeepingMachineKey(zoom.LoadViewStateFromRequest);
                KeepZoomViews(zoom, false);
            }
            return zoom;
        }
        /// <summary>
        /// Runs a step of the zoom controller, whose state formatter sets, under Mono, the application's validation key
        /// (the page's view state would no longer validate): the application's key is put back after.
        /// </summary>
        private static void KeepingMachineKey(Action step)
        {
            MachineKeySection keys = (MachineKeySection)WebConfigurationManager.GetWebApplicationSection("system.web/machineKey");
            string key = keys.ValidationKey;
            try { step(); }
            finally { if (keys.ValidationKey != key) keys.ValidationKey = key; }
        }
        /// <summary>Keeps the axes' views (all, or those the posted state saved) to put back before the chart is drawn.</summary>
        private void KeepZoomViews(ChartZoomController zoom, bool all)
        {
            zoomViews = new Dictionary<Axis, double[]>();
            foreach (ChartArea area in ChartAreas)
                foreach (Axis axis in area.Axes)
                    if (all || zoom.GetAxisField(axis, Ajax.ZoomFields.AxisSaved) is bool) zoomViews[axis] = new[] { axis.View.Position, axis.View.Size };
        }

        // image output
        public void Save(Stream stream) { Save(stream, FormatOf(ImageType)); }
        public void Save(Stream stream, ChartImageFormat format)
        {
            atv.Width = (int)Width.Value;
            atv.Height = (int)Height.Value;
            using (Bitmap bmp = atv.GetImage(96f))
            {
                bmp.Save(stream, ToImageFormat(format));
            }
        }

        private static ChartImageFormat FormatOf(ChartImageType type)
        {
            switch (type)
            {
                case ChartImageType.Jpeg: return ChartImageFormat.Jpeg;
                case ChartImageType.Bmp: return ChartImageFormat.Bmp;
                default: return ChartImageFormat.Png;
            }
        }
        private static ImageFormat ToImageFormat(ChartImageFormat format)
        {
            switch (format)
            {
                case ChartImageFormat.Jpeg: return ImageFormat.Jpeg;
                case ChartImageFormat.Bmp: return ImageFormat.Bmp;
                case ChartImageFormat.Gif: return ImageFormat.Gif;
                case ChartImageFormat.Tiff: return ImageFormat.Tiff;
                case ChartImageFormat.Emf: return ImageFormat.Emf;
                default: return ImageFormat.Png;
            }
        }

        /// <summary>Paints the chart, stores the image and writes the img tag and its image map.</summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (DesignMode) { RenderDesignTime(writer); return; }
            string url;
            ChartZoomController zoom = LoadZoom();
            if (zoomViews != null)
                foreach (KeyValuePair<Axis, double[]> view in zoomViews) { view.Key.View.Position = view.Value[0]; view.Key.View.Size = view.Value[1]; }
            using (MemoryStream ms = new MemoryStream())
            {
                Save(ms);
                if (ChartAreas.Count > 0) KeepingMachineKey(zoom.RefreshAllAreas);
                url = ChartHttpHandler.SaveChartImage(this, ms, ImageType, null);
            }
            OnCustomizeMapAreas(MapAreas);
            string mapName = ClientID + "ImageMap";
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Src, url);
            writer.AddAttribute(HtmlTextWriterAttribute.Width, ((int)Width.Value).ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Height, ((int)Height.Value).ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            if (MapAreas.Count > 0) writer.AddAttribute("usemap", "#" + mapName);
            writer.AddAttribute("oncontextmenu", "return $Chart.contextMenu(event, '" + ClientID + "');");
            writer.AddAttribute(HtmlTextWriterAttribute.Alt, Title ?? "");
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            if (MapAreas.Count > 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Name, mapName);
                writer.AddAttribute(HtmlTextWriterAttribute.Id, mapName);
                writer.RenderBeginTag(HtmlTextWriterTag.Map);
                foreach (MapArea area in MapAreas) writer.Write(area.GetHtml(atv.og));
                writer.RenderEndTag();
            }
            RenderContextMenu(writer);
            if (ChartAreas.Count > 0) RenderZoom(writer, zoom, ChartAreas[0]);
            OnSaveState(new SaveStateEventArgs(this, false, true));
        }

        /// <summary>
        /// The zoom bar of the first area's category axis and its posted fields: dragging across the image zooms into the
        /// categories dragged over, the arrows scroll the zoomed view by a category, Reset shows them all (Charts_ChartImage.js).
        /// </summary>
        private void RenderZoom(HtmlTextWriter writer, ChartZoomController zoom, ChartArea area)
        {
            Axis axis = area.AxisX;
            RectangleF plot = atv.og.GetAbsoluteRectangle(area.PlotArea);
            double perUnit = plot.Width / Math.Max(1e-9, axis.ViewMax - axis.ViewMin);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_Zoom");
            writer.AddAttribute("area", zoom.GetAreaKey(area));
            writer.AddAttribute("plotleft", ((int)plot.Left).ToString());
            writer.AddAttribute("plotright", ((int)plot.Right).ToString());
            writer.AddAttribute("scroll", ((int)Math.Round((axis.ViewMin - axis.Minimum) * perUnit)).ToString());
            writer.AddAttribute("step", ((int)Math.Round(perUnit)).ToString());
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            foreach (string[] button in new[] { new[] { "&lt;", "-1" }, new[] { "&gt;", "1" }, new[] { "Reset", "0" } })
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "ChartZoom.scroll('" + ClientID + "'," + button[1] + ");", false);
                writer.RenderBeginTag(HtmlTextWriterTag.Button);
                writer.Write(button[0]);
                writer.RenderEndTag();
            }
            RenderChildren(writer);
            writer.RenderEndTag();
        }

        /// <summary>
        /// The context menu the page shows on a right click of the image (hidden until then): a row per item of
        /// UI.ContextMenu (its command's text) that runs its command through ChartCB with the item's parameters and the targets the command acts on, the first
        /// area's axis and the series; the page fills in {axis} (x below the plot, or left of it on bar charts, else y) and {series} (the clicked point's).
        /// </summary>
        private void RenderContextMenu(HtmlTextWriter writer)
        {
            if (ChartAreas.Count == 0) return;
            string area = ChartAreas[0].Name;
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_ContextMenu");
            writer.AddAttribute("series", Series.Count > 0 ? Series[Series.Count - 1].Name : "");
            RectangleF plot = atv.og.GetAbsoluteRectangle(ChartAreas[0].PlotArea);
            writer.AddAttribute("plotbottom", ((int)plot.Bottom).ToString());
            // bar charts: the category axis at the left of the plot, the value axis below it
            if (((ChartAreaAxes)ChartAreas[0]).g) writer.AddAttribute("plotleft", ((int)plot.Left).ToString());
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "#ffffff");
            writer.AddStyleAttribute("border", "1px solid #808080");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            foreach (CommandUIItem item in UI.ContextMenu.Items)
            {
                Command command = UI.Commands.FindCommand(item.CommandName);
                if (command == null) continue;
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                if (command.CommandType != ChartCommandType.Separator && command.SubCommands.Count == 0)
                {
                    ContextElementType kinds = command.GetEffectiveElements();
                    List<string> targets = new List<string>();
                    if ((kinds & ContextElementType.Any) != ContextElementType.Any)
                    {
                        if ((kinds & ContextElementType.Axis) != 0) targets.Add("axes=" + area + ":{axis}");
                        if ((kinds & ContextElementType.Series) != 0) targets.Add("series={series}");
                    }
                    if (item.Parameters.Length > 0) targets.Insert(0, item.Parameters);
                    AddItemAttributes(writer, command, string.Join(",", targets));
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                if (command.CommandType == ChartCommandType.Separator) writer.Write("<hr/>");
                else writer.WriteEncodedText(command.Text);
                if (command.SubCommands.Count > 0) RenderSubCommands(writer, command);
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
            writer.RenderEndTag();
        }

        /// <summary>
        /// A menu item's highlight and its click, which runs the command through ChartCB with its targets; a command that
        /// answers with its own response (a saved file) is posted back instead, as the toolbar posts it.
        /// </summary>
        private void AddItemAttributes(HtmlTextWriter writer, Command command, string targets)
        {
            writer.AddAttribute("onmouseover", "ChartToolbar.tbOverMnu(this)");
            writer.AddAttribute("onmouseout", "ChartToolbar.tbOutMnu(this)");
            if (command.GetCommandDefinition() is ChartCommands.PostbackCommand && Page != null)
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, Page.ClientScript.GetPostBackEventReference(this, command.Name + (targets.Length > 0 ? "@" + targets : "")) + ";");
            else
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "ChartCB.Command('" + ClientID + "', '" + command.Name + "', '" + System.Web.HttpUtility.JavaScriptStringEncode(targets) + "');");
        }

        /// <summary>A container command's enabled sub-commands (the chart types of Select Style) as nested items, as the toolbar lists them.</summary>
        private void RenderSubCommands(HtmlTextWriter writer, Command command)
        {
            writer.AddAttribute("border", "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            foreach (Command sub in command.SubCommands)
            {
                if (!sub.Visible || !sub.IsEnabled()) continue;
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                AddItemAttributes(writer, sub, "");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.WriteEncodedText(sub.Text);
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }

        /// <summary>Design surface: a grey box of the chart size.</summary>
        public void RenderDesignTime(HtmlTextWriter writer)
        {
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, Height.ToString());
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "#EEEEEE");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.Write(ID);
            writer.RenderEndTag();
        }
    }
}
