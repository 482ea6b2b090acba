/*
 * Drives the page editor's design-time view of a chart control. It renders the chart to a
 * temporary bitmap, shows it as an img tag, draws selection marks over it and maps mouse clicks to
 * chart elements through a selector service. Clicks, data source changes and dialog actions all
 * end in UpdateDesignTimeHtml. The skipChartRegeneration flag lets a second refresh reuse the
 * cached markup instead of saving the image again. Dialogs come from an assembly located through
 * the machine registry and are driven by reflection. Data source helpers sample rows and field
 * names for data binding, retrying with mapped physical paths when a first query fails.
 */
namespace Dundas.Charting.WebControl.Design
{
    using Dundas.Olap.WebUIControls;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Configuration;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Web;
    using System.Web.Configuration;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.Design.WebControls;
    using System.Web.UI.WebControls;
    using System.Windows.Forms;

    /// <summary>
    /// Also implements the designer data-provider interface through explicit members near the end
    /// of the class, exposing the bound data source, sample rows and field names.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class DundasChartDesigner : DataBoundControlDesigner, DundasChartDesignerDataProvider
    {
        private const string errorDesignTimeHtml = "<table cellpadding=4 cellspacing=0 style=\"font-family:Tahoma;font-size:8pt;color:buttontext;background-color:buttonface;border: solid 1px;border-top-color:buttonhighlight;border-left-color:buttonhighlight;border-bottom-color:buttonshadow;border-right-color:buttonshadow\"><tr><td><span style=\"font-weight:bold\">Dundas Chart</span> - {0}</td></tr>{1}{2}</table>";
        /// <summary>
        /// Static, so it holds whichever designer last rendered or was clicked, shared by every
        /// chart on every open page; it is set in GetDesignTimeHtmlInternal and OnClick.
        /// </summary>
        internal static DundasChartDesigner controlDesigner = null;
        /// <summary>
        /// Temporary file that receives the preview bitmap; it is created on the first render and
        /// reused by every later render of this designer.
        /// </summary>
        private string imageFileName = "";
        /// <summary>
        /// Last markup produced by GetDesignTimeHtmlInternal; returned unchanged when
        /// skipChartRegeneration is set.
        /// </summary>
        private string designTimeHtml = string.Empty;
        /// <summary>
        /// Static: the web.config handler check runs once per process, for the first chart designer
        /// initialized, not once per page or site.
        /// </summary>
        private static bool configurationChecked = false;
        /// <summary>
        /// Set during a relative-path retry so that a failure inside the nested GetSourceDataSet
        /// call falls through to the designer-based fallback instead of starting another retry.
        /// </summary>
        private bool inAccessDataSourceGetCall = false;
        /// <summary>
        /// Created lazily by ActionList; it is declared as the base type and cast back on read.
        /// </summary>
        private DesignerActionList _actionLists;

        // Used for data property lists
        private Dundas.Charting.WebControl.Utilities.SelectorManager selector;
        /// <summary>
        /// One-shot flag: when set and cached markup exists, the next GetDesignTimeHtml call
        /// returns the cache and clears the flag.
        /// </summary>
        private bool skipChartRegeneration = false;
        /// <summary>
        /// DataSourceID recorded at the previous non-loading data source change; it is null until
        /// the first such change, which only records the value.
        /// </summary>
        private string oldDataSource = null;

        #region Properties/Methods

        /// <summary>
        /// Fetched lazily from the chart's own service lookup; it stays null, and is looked up
        /// again on the next read, while the chart provides no such service.
        /// </summary>
        internal Dundas.Charting.WebControl.Utilities.SelectorManager Selector
        {
            get
            {
                if (this.selector == null && base.Component != null)
                {
                    this.selector = (((Chart)base.Component).GetService(typeof(Dundas.Charting.WebControl.Utilities.SelectorManager)) as Dundas.Charting.WebControl.Utilities.SelectorManager);
                }
                return this.selector;
            }
        }

        // The ObjectInfo we expose actually depends on whether or not a
        // selector was associated with the control.
        internal ChartCommands.ChartHitContext ObjectInfo
        {
            // Without a selector a new empty hit context is returned on every read; a null value
            // can only come from the selector itself.
            get
            {
                if (this.Selector != null)
                {
                    return this.Selector.ObjectInfo;
                }
                else
                    return new ChartCommands.ChartHitContext();
            }
        }

        /// <summary>
        /// One action list per designer, reused so that its enabled or disabled state survives
        /// between ActionLists reads.
        /// </summary>
        private ChartActionList ActionList
        {
            get
            {
                if (_actionLists == null)
                {
                    _actionLists = new ChartActionList(this);
                }
                return (ChartActionList)_actionLists;
            }
        }

        private DesignerActionUIService ActionUIService
        {
            get
            {
                return GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            }
        }


        public override DesignerActionListCollection ActionLists
        {
            get
            {
                DesignerActionListCollection designerActionLists = new DesignerActionListCollection();
                // A disabled chart list hides every smart-tag entry, including the base data-bound
                // ones; UpdateHtmlWithMessageLoop and OnClick disable it while the view refreshes.
                if (this.ActionList.IsEnabled())
                {
                    // While the last click hit a chart element, only the chart's own list is
                    // shown; the base data-source tasks appear only when nothing inside the chart
                    // is selected.
                    if (this.ObjectInfo.HitElementType == Dundas.Olap.WebUIControls.ContextElementType.None)
                    {
                        designerActionLists.AddRange(base.ActionLists);
                    }
                    designerActionLists.Add(this.ActionList);
                }
                return designerActionLists;
            }
        }




        public override void Initialize(IComponent component)
        {
            // Base initialization comes first because GetService and Component depend on the
            // designer being attached to the sited component.
            base.Initialize(component);
            // Adds the chart handler entry to the site's web.config; only the first designer in
            // the process does this work.
            this.AddChartHttpHandler();
            // CustomPaint makes the host call OnPaint, which draws the selection marks over the
            // rendered image.
            base.SetViewFlags(ViewFlags.CustomPaint, true);

            // Selection changes are watched so that a chart losing primary selection drops its
            // click point and repaints without marks.
            ISelectionService ss = GetService(typeof(ISelectionService)) as ISelectionService;
            if (ss != null)
            {
                ss.SelectionChanged += new EventHandler(this.SelectionService_SelectionChanged);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The service lookup needs a live site, so the handler is detached only while the
            // component is still sited; removing with a new delegate works because delegates
            // compare by target and method.
            if (disposing && base.Component != null && base.Component.Site != null)
            {
                ISelectionService ss = GetService(typeof(ISelectionService)) as ISelectionService;
                if (ss != null)
                {
                    ss.SelectionChanged -= new EventHandler(this.SelectionService_SelectionChanged);
                }
            }
            base.Dispose(disposing);
        }

        public override void InitializeExistingComponent(IDictionary defaultValues)
        {
            base.InitializeExistingComponent(defaultValues);
        }

        /// <summary>
        /// Override for the InitializeNewComponent
        /// </summary>
        /// <param name="defaultValues"></param>
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
        }

        /// <summary>
        /// When the user selects another component, invalidate the region.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectionService_SelectionChanged(object sender, EventArgs e)
        {
            ISelectionService selSvc = (ISelectionService)sender;
            // Selecting the chart itself keeps the current element selection; any other primary
            // selection, including none, resets it to (-1,-1), a point outside every chart pixel.
            if (selSvc.PrimarySelection != base.Component && this.Selector != null)
            {
                this.Selector.SelectionPoint = new Point(-1, -1);
                Invalidate();
            }
        }


        /// <summary>
        /// Opens the site's web.config through IWebApplication. When no handler entry names the
        /// chart handler type, it adds one for the handler path plus an appSettings entry, then
        /// saves. Without the service, the configuration or the httpHandlers section it changes
        /// nothing, but it still marks the check as done.
        /// </summary>
        private void AddChartHttpHandler()
        {
            // Once set, later designers in the same process skip configuration entirely, even for
            // a different site.
            if (configurationChecked)
            {
                return;
            }

            IWebApplication webAppSvc = base.GetService(typeof(IWebApplication)) as IWebApplication;
            if (webAppSvc != null)
            {
                Configuration config = webAppSvc.OpenWebConfiguration(false);
                if (config != null)
                {
                    HttpHandlersSection handlerSection = config.GetSection("system.web/httpHandlers") as HttpHandlersSection;
                    if (handlerSection != null)
                    {
                        bool handlerFound = false;
                        // Entries are matched as the handler matches them: a Type string that starts
                        // with the handler's type name, assembly-qualified or not.
                        foreach (HttpHandlerAction action in handlerSection.Handlers)
                        {
                            if (action.Type.StartsWith(ChartCommands.StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒗᒸᓕᓊᓙᒗᓀᓎᓋᒾᒲᒬᓘᓗᓝᓛᓘᓕᓜᒗᒬᓑᓊᓛᓝᒱᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛ")))
                            {
                                handlerFound = true;
                                break;
                            }
                        }


                        {
                            if (!handlerFound)
                            {
                                HttpHandlerAction addedAction;
                                addedAction = new HttpHandlerAction(ChartCommands.StringDecoder.Decode("ᒸᓕᓊᓙᒬᓑᓊᓛᓝᒪᓡᓍᒗᓊᓡᓍ"),
                                    ChartCommands.StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒗᒸᓕᓊᓙᒗᓀᓎᓋᒾᒲᒬᓘᓗᓝᓛᓘᓕᓜᒗᒬᓑᓊᓛᓝᒱᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛ"),
                                    ChartCommands.StringDecoder.Decode("ᒓ"), false);
                                handlerSection.Handlers.Add(addedAction);
                                // The appSettings key is added only when missing, so an existing
                                // value is kept as it is.
                                if (config.AppSettings.Settings[ChartCommands.StringDecoder.Decode("ᒬᓑᓊᓛᓝᒱᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛ")] == null)
                                    {
                                        config.AppSettings.Settings.Add(ChartCommands.StringDecoder.Decode("ᒬᓑᓊᓛᓝᒱᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛ"), ChartCommands.StringDecoder.Decode("ᒼᓝᓘᓛᓊᓐᓎᒦᓖᓎᓖᓘᓛᓢᒤᒽᓒᓖᓎᓘᓞᓝᒦᒚᒡᒙᒤᒾᓛᓕᒦᓧᒘᓝᓎᓖᓙᒘᒤ"));
                                    }

                                // Modified mode writes only the changed sections back to the file.
                                config.Save(ConfigurationSaveMode.Modified);
                            }
                        }
                    }
                }
            }
            // Set even when nothing could be opened, so no retry happens until the process
            // restarts.
            configurationChecked = true;
        }

        /// <summary>
        /// Puts the chart into saving state, with m_isSaveData true and status Saving, while the
        /// base designer builds the persisted markup. The previous values are put back afterwards
        /// so that later rendering sees the chart as before.
        /// </summary>
        public override string GetPersistenceContent()
        {
            Chart chart = (Chart)base.Component;

            // save current state of chart
            bool oldIsSaveData = chart.m_isSaveData;
            Dundas.Charting.WebControl.Utilities.SerializationStatus oldSerStatus = chart.m_serializationStatus;
            chart.m_isSaveData = true;
            chart.m_serializationStatus = Dundas.Charting.WebControl.Utilities.SerializationStatus.Saving;

            string persContent = base.GetPersistenceContent();

            // restore serialization status
            chart.m_isSaveData = oldIsSaveData;
            chart.m_serializationStatus = oldSerStatus;
            return persContent;
        }

        /// <summary>
        /// Uses the same save-state bracket as GetPersistenceContent, around the inner-html
        /// persistence path.
        /// </summary>
        public override string GetPersistInnerHtml()
        {
            Chart chart = (Chart)base.Component;

            // save current state of chart
            bool oldIsSaveData = chart.m_isSaveData;
            Dundas.Charting.WebControl.Utilities.SerializationStatus oldSerStatus = chart.m_serializationStatus;
            chart.m_isSaveData = true;
            chart.m_serializationStatus = Dundas.Charting.WebControl.Utilities.SerializationStatus.Saving;

            string innerHtml = base.GetPersistInnerHtml();

            // restore chart status
            chart.m_isSaveData = oldIsSaveData;
            chart.m_serializationStatus = oldSerStatus;

            return innerHtml;
        }

        /// <summary>
        /// The preview always comes from a bitmap file; the chart's own ImageType is switched only
        /// for the save and then put back.
        /// </summary>
        private void GenerateChartImage()
        {
            Chart chart = (Chart)base.Component;

            if (chart.ImageType == ChartImageType.Svg)
            {
                chart.ImageType = ChartImageType.Bmp;
                using (System.IO.FileStream file = System.IO.File.Create(this.imageFileName)) chart.Save(file);
                chart.ImageType = ChartImageType.Svg;
            }
            else
            {
                // The original type is captured before switching so that the finally block can
                // restore it even when Save throws.
                ChartImageType imageType = chart.ImageType;
                try
                {
                    chart.ImageType = ChartImageType.Bmp;
                    using (System.IO.FileStream file = System.IO.File.Create(this.imageFileName)) chart.Save(file);
                }
                finally
                {
                    chart.ImageType = imageType;
                }
            }
        }

        /// <summary>
        /// Builds the preview markup: it prepares the chart, saves the bitmap, persists the tag
        /// when dirty, refreshes map areas and renders an img that points at the temporary file.
        /// Any exception inside the try becomes table rows describing the error instead of the img.
        /// </summary>
        private string GetDesignTimeHtmlInternal()
        {
            Chart chart = (Chart)base.Component;
            // Records this designer on the chart and in the static field so that chart code
            // running during the render can reach it.
            chart.m_designer = this;

            controlDesigner = this;

            // Snapshot of the loaded assemblies, searched later for the control assembly when the
            // tag must be persisted.
            List<Assembly> list = new List<Assembly>();
            list.AddRange(AppDomain.CurrentDomain.GetAssemblies());

            IWebFormsDocumentService docservice = (IWebFormsDocumentService)GetService(typeof(IWebFormsDocumentService));
            if (docservice != null)
            {
                // The document URL is handed to the chart for its image-map areas.
                chart.m_mapAreaDocument = docservice.DocumentUrl;
            }

            // Path.GetTempFileName creates an empty file and returns its path; this happens once,
            // and later renders overwrite the same file.
            if (imageFileName.Length == 0)
            {
                imageFileName = Path.GetTempFileName();
            }
            try
            {
                // This placeholder name on the first series marks a chart that was never set up.
                // Renaming it to Default makes the block, and the wizard auto-run, happen only
                // once per chart.
                if (chart.Series.Count > 0 && chart.Series[0].Name == "ASeriesNameHasNotBeenDefined")
                {
                    chart.Series[0].Name = "Default";

                    if (this.Tag != null)
                    {
                        this.Tag.SetDirty(true);
                        // RaiseComponentChanged with null arguments reports a change to the whole
                        // component, so the rename gets persisted.
                        RaiseComponentChanged(null, null, null);
                    }
                    AutoRunWizard();
                }

                GenerateChartImage();


                // Serialize content to out tag
                if ((this.Tag != null) && (this.Tag.IsDirty))
                {
                    // Reflection finds the nested persist type in the loaded control assembly and
                    // invokes its Persist method on this.Tag, but only while the tag is dirty.
                    Assembly tempAssembly = null;
                    foreach (Assembly assemblyItem in list)
                    {
                        // The simple assembly name is the FullName text before the first comma;
                        // for example, "System.Web, Culture=neutral" gives "System.Web".
                        string currentAssemblyName = assemblyItem.FullName.Substring(0, assemblyItem.FullName.IndexOf(','));
                        if (currentAssemblyName == "Dundas.Olap.WebUIControls")
                        {
                            tempAssembly = assemblyItem;
                            break;
                        }
                    }
                    if (tempAssembly != null)
                    {
                        Type tempType = tempAssembly.GetType("Dundas.Olap.WebUIControls.ChartDesignerTag+ChartDesignerTagPersist");
                        MethodInfo persistMethod = tempType.GetMethod("Persist");
                        if (persistMethod != null)
                        {
                            persistMethod.Invoke(this.Tag, null);
                        }
                    }
                }

                // Image map data
                chart.MapAreas.RemoveNonCustom();


                // Create a image control
                StringWriter sw = new StringWriter();
                HtmlTextWriter tw = new HtmlTextWriter(sw);
                // The img gets the chart's width and height so that the design surface reserves
                // the same area as the control.
                System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                image.ImageUrl = "file://" + imageFileName.Replace(@"\", "/");
                image.Width = chart.Width;
                image.Height = chart.Height;
                image.AlternateText = "";

                // Copy selected style attributes of the chart to the image.
                foreach (string key in chart.Style.Keys)
                {
                    // Only background colour, width and height styles are copied, with keys
                    // compared case-insensitively; other inline styles of the chart stay off the
                    // preview.
                    if (key.ToLower() == "background-color" ||
                        key.ToLower() == "width" ||
                        key.ToLower() == "height"
                        )
                        image.Style[key] = chart.Style[key];
                }

                image.RenderControl(tw);
                image.Dispose();


                // The whole rendered markup is URL-decoded, which undoes percent escapes in the
                // src attribute and also turns any plus sign into a space.
                string tableData = HttpUtility.UrlDecode(sw.ToString());


                return tableData;
            }
            catch (Exception ex)
            {
                // On failure the result is table rows rather than an img: an error row, plus
                // target-site and stack-trace rows when those are present.
                string targetSiteString = "";
                string stackTraceString = "";

                if (ex.TargetSite != null)
                {
                    targetSiteString = string.Format("<tr><td><span style=\"font-weight:bold\">Target Site:</span> {0}</td></tr>", ex.TargetSite);
                }


                if (ex.StackTrace.Length > 0)
                {
                    stackTraceString = string.Format("<tr><td><span style=\"font-weight:bold\">Stack Trace:</span> {0}</td></tr>", ex.StackTrace);
                }

                string tableData = string.Format("<tr><td><span style=\"font-weight:bold\">Error:</span> {0}</td></tr>{1}{2}", ex.Message, targetSiteString, stackTraceString);
                return tableData;
            }

        }




        /// <summary>
        /// Returns the cached markup for the one call that follows a skipChartRegeneration request
        /// and regenerates otherwise. Exceptions raised outside GetDesignTimeHtmlInternal's own try
        /// go to the base error markup, and the cache then keeps its previous value.
        /// </summary>
        public override string GetDesignTimeHtml()
        {
            // To satisfy scenario when "GetDesignTimeHtml" is called from "UpdateHtmlWithMessageLoop" and from Designer.
            if (this.designTimeHtml != String.Empty && this.skipChartRegeneration == true)
            {
                // The flag is cleared before returning so that only one call uses the cache; the
                // next unflagged call saves a new image.
                this.skipChartRegeneration = false;
                return this.designTimeHtml;
            }

            try
            {
                this.designTimeHtml = GetDesignTimeHtmlInternal();
            }
            catch (Exception ex)
            {
                return GetErrorDesignTimeHtml(ex);
            }

            return this.designTimeHtml;
        }




        /// <summary>
        /// Tracks DataSourceID changes made in the editor. When the ID switches to another source,
        /// every series loses its X and Y member names, since those name fields of the old source,
        /// and the view is refreshed.
        /// </summary>
        protected override void OnDataSourceChanged(bool forceUpdateView)
        {
            // Changes reported while the page is loading are ignored, and oldDataSource is not
            // updated either, so loading never clears members.
            if (!RootDesigner.IsLoading)
            {
                // The first change after loading only records the ID, with no clearing and no
                // refresh.
                if (oldDataSource != null)
                {
                    Chart chart = base.Component as Chart;
                    if (chart != null)
                    {
                        // The comparison ignores case: changing "SqlDataSource1" to
                        // "sqldatasource1" keeps the members, while switching to
                        // "ObjectDataSource1" clears them.
                        if (string.Compare(chart.DataSourceID, oldDataSource, true) != 0)
                        {
                            foreach (Series series in chart.Series)
                            {
                                series.ValueMemberX = string.Empty;
                                series.ValueMembersY = string.Empty;
                            }
                        }
                    }

                    // The refresh runs whenever an earlier ID was recorded, even when the members
                    // were kept.
                    UpdateHtmlWithMessageLoop();
                }
                oldDataSource = this.DataSourceID;
            }

            base.OnDataSourceChanged(forceUpdateView);
        }





        /// <summary>
        /// Refreshes the view twice. The first pass runs with the action list disabled, so the
        /// chart is rendered again. After pending messages are pumped, the second pass runs with
        /// skipChartRegeneration set, so it reuses that markup while the list is enabled again.
        /// </summary>
        internal void UpdateHtmlWithMessageLoop()
        {
            // Update the designtime html as many times to refresh the entire chart properly.
            this.ActionList.DisableActionList();
            this.UpdateDesignTimeHtml();

            // This code will make sure that dundas designer action list reflect the data property changes before smart tag panel is enabled
            Application.DoEvents();

            // The flag is set only after the pump, so any refresh processed inside it still
            // regenerates and the flag is left for the second update.
            this.skipChartRegeneration = true;
            this.ActionList.EnableActionList();
            this.UpdateDesignTimeHtml();
        }

        /// <summary>
        /// Marks the tag dirty and repaints without reporting a component change to the host.
        /// </summary>
        internal void SetDirtyFlag()
        {
            this.SetDirtyFlag(false);
        }

        /// <summary>
        /// Invalidate always runs, so the selection overlay is repainted whether or not a component
        /// change is raised.
        /// </summary>
        internal void SetDirtyFlag(bool raiseComponentChanged)
        {
            if (this.Tag != null)
            {
                this.Tag.SetDirty(true);
            }
            if (raiseComponentChanged)
            {
                RaiseComponentChanged(null, null, null);
            }
            Invalidate();
        }


        /// <summary>
        /// Called because CustomPaint is set; it draws the current element's selection marks onto
        /// the editor's graphics, on top of the preview image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Chart chart = this.Component as Chart;
            ((ChartPicture)chart.m_chartPicture).Common.DrawSelection(e.Graphics);
        }


        /// <summary>
        /// Converts the editor's mouse position into chart coordinates by reflecting into internal
        /// Windows Forms designer types. It sums the layout offsets of the chart's element and its
        /// containers, subtracts scroll positions, and subtracts the total from the behavior
        /// service's cursor position. For example, cursor (300,220) with an accumulated offset of
        /// (100,50) gives (200,170). If any reflected member is missing or throws, the event's own
        /// location is used instead.
        /// </summary>
        private Point GetClickPoint(DesignerRegionMouseEventArgs e)
        {
            object designTimeElement = this.Behavior.DesignTimeElement;

            try
            {
                // All loaded assemblies are scanned, and the last one named
                // System.Windows.Forms.Design is used.
                Assembly[] list = AppDomain.CurrentDomain.GetAssemblies();
                Assembly wfDesignerAssembly = null;
                foreach (Assembly assemblyItem in list)
                {
                    string currentAssemblyName = assemblyItem.FullName.Substring(0, assemblyItem.FullName.IndexOf(','));
                    if (currentAssemblyName == "System.Windows.Forms.Design")
                    {
                        wfDesignerAssembly = assemblyItem;
                    }
                }

                Type designerType = wfDesignerAssembly.GetType("System.Windows.Forms.Design.ControlDesigner");
                Type controlDesignerBehaviorType = wfDesignerAssembly.GetType("System.Windows.Forms.Design.ControlDesignerBehavior");
                Type controlFormattingType = wfDesignerAssembly.GetType("System.Windows.Forms.Design.ControlFormatting");
                Type documentType = wfDesignerAssembly.GetType("System.Windows.Forms.Design.DocumentDesigner");
                Type behaviorServiceType = wfDesignerAssembly.GetType("System.Windows.Forms.Design.Behavior.BehaviorService");
                Type nativeMethodsType = wfDesignerAssembly.GetType("System.Windows.Forms.NativeMethods+POINTSTRUCT");

                int X = 0, Y = 0;
                bool hasMapArea = false;

                // A table tag marks layout with a map area: its own position starts the offset and
                // nested child tables are added later. A "relative" tag only adds its own position
                // before the parent walk.
                object formatting = designerType.GetMethod("GetControlFormatting").Invoke(designTimeElement, null);
                if (formatting != null)
                {
                    string currentTagName = (string)controlFormattingType.GetMethod("get_TagName").Invoke(formatting, null);
                    if (currentTagName != null && currentTagName.ToLower() == "table")
                    {
                        hasMapArea = true;
                        X = (int)controlFormattingType.GetMethod("get_PositionLeft").Invoke(formatting, null);
                        Y = (int)controlFormattingType.GetMethod("get_PositionTop").Invoke(formatting, null);
                    }
                    else if (currentTagName != null && currentTagName.ToLower() == "relative")
                    {
                        X += (int)controlFormattingType.GetMethod("get_PositionLeft").Invoke(formatting, null);
                        Y += (int)controlFormattingType.GetMethod("get_PositionTop").Invoke(formatting, null);
                    }
                }

                // For map-area layout, the position of each nested child table is added while
                // walking the child chain until none is returned.
                if (hasMapArea)
                {
                    object child = designerType.GetMethod("GetChildControlFormatting").Invoke(designTimeElement, null);
                    while (child != null)
                    {
                        object childFormatting = designerType.GetMethod("GetControlFormatting").Invoke(child, null);
                        if (childFormatting != null)
                        {
                            string currentTagName = (string)controlFormattingType.GetMethod("get_TagName").Invoke(childFormatting, null);
                            if (currentTagName != null && currentTagName.ToLower() == "table")
                            {
                                X += (int)controlFormattingType.GetMethod("get_PositionLeft").Invoke(childFormatting, null);
                                Y += (int)controlFormattingType.GetMethod("get_PositionTop").Invoke(childFormatting, null);
                            }
                        }
                        child = designerType.GetMethod("GetChildControlFormatting").Invoke(child, null);
                    }
                }
                else
                {
                    // Otherwise the offsets of the element and of every ancestor are summed.
                    // Ancestors of the behavior type also subtract their scroll position and,
                    // unless their tag is label, bulletedlist, hyperlink or image, add their base
                    // offset.
                    if (designerType.GetMethod("GetParentControlFormatting").Invoke(designTimeElement, null) != null)
                    {
                        X += (int)designerType.GetMethod("get_OffsetX").Invoke(designTimeElement, null);
                        Y += (int)designerType.GetMethod("get_OffsetY").Invoke(designTimeElement, null);

                        object parent = designerType.GetMethod("GetParentControlFormatting").Invoke(designTimeElement, null);
                        while (parent != null)
                        {
                            string currentTagName = (string)designerType.GetMethod("get_TagName").Invoke(parent, null);
                            currentTagName = currentTagName.ToLower();
                            X += (int)designerType.GetMethod("get_OffsetX").Invoke(parent, null);
                            Y += (int)designerType.GetMethod("get_OffsetY").Invoke(parent, null);
                            if (controlDesignerBehaviorType.IsInstanceOfType(parent))
                            {
                                X -= (int)controlDesignerBehaviorType.GetMethod("get_ScrollLocationX").Invoke(parent, null);
                                Y -= (int)controlDesignerBehaviorType.GetMethod("get_ScrollLocationY").Invoke(parent, null);
                            }
                            if (currentTagName != "label" && currentTagName != "bulletedlist" && currentTagName != "hyperlink" && currentTagName != "image" && controlDesignerBehaviorType.IsInstanceOfType(parent))
                            {
                                X += (int)controlDesignerBehaviorType.GetMethod("get_BaseOffsetX").Invoke(parent, null);
                                Y += (int)controlDesignerBehaviorType.GetMethod("get_BaseOffsetY").Invoke(parent, null);
                            }
                            parent = designerType.GetMethod("GetParentControlFormatting").Invoke(parent, null);
                        }
                    }
                }

                // For map-area layout, the document control's scroll position is subtracted once
                // at the end.
                if (hasMapArea)
                {
                    object parent = designerType.GetMethod("get_ParentDesigner").Invoke(designTimeElement, null);
                    if (documentType.IsInstanceOfType(parent))
                    {
                        object parentControl = documentType.GetMethod("get_Control").Invoke(parent, null);
                        if (parentControl != null && controlDesignerBehaviorType.IsInstanceOfType(parentControl))
                        {
                            X -= (int)controlDesignerBehaviorType.GetMethod("get_ScrollLocationX").Invoke(parentControl, null);
                            Y -= (int)controlDesignerBehaviorType.GetMethod("get_ScrollLocationY").Invoke(parentControl, null);
                        }
                    }
                }


                // Position is a non-public property of the behavior service that returns a native
                // point structure, read through its X and Y getters.
                object nativeMethodsPoint = behaviorServiceType.GetMethod("get_Position", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.Behavior, null);
                int mouseX = (int)nativeMethodsType.GetMethod("get_X").Invoke(nativeMethodsPoint, null);
                int mouseY = (int)nativeMethodsType.GetMethod("get_Y").Invoke(nativeMethodsPoint, null);

                return new Point(mouseX - X, mouseY - Y);
            }
            catch
            {
                // Any failure, including a missing designer assembly, falls back to the location
                // carried by the event.
                return e.Location;
            }
        }


        /// <summary>
        /// Hit-tests a click: setting the selector's point picks the element under the mouse. When
        /// that changes the selected object, the view is refreshed twice so that the smart tag
        /// shows the new element's list.
        /// </summary>
        protected override void OnClick(DesignerRegionMouseEventArgs e)
        {
            if (this.Component != null &&
                this.Component is Chart &&
                this.Selector != null)
            {
                Chart chart = this.Component as Chart;
                chart.m_designer = this;
                controlDesigner = this;

                // Save the current Selectable object 
                ChartCommands.ChartHitContext originalInfo = this.ObjectInfo;

                // This point is in chart coordinates; see GetClickPoint.
                Point mousePoint = GetClickPoint(e);
                this.Selector.SelectionPoint = mousePoint;

                // If the new selected item requires a new property grid,
                // we have to regenerate the design time html.
                if (originalInfo == null || (originalInfo.GetContextObject() != this.ObjectInfo.GetContextObject()))
                {
                    // Context objects are compared by reference, so clicking the same element
                    // again does nothing more. The flag is set before the first update as well, so
                    // with cached markup neither update saves a new image; only the action list
                    // and the overlay change.
                    this.skipChartRegeneration = true;

                    this.ActionList.DisableActionList();
                    this.UpdateDesignTimeHtml();


                    // This code will make sure that dundas designer action list reflect the data property changes before smart tag panel is enabled
                    Application.DoEvents();
                    this.skipChartRegeneration = true;
                    this.ActionList.EnableActionList();
                    this.UpdateDesignTimeHtml();
                }
            }
        }


        /// <summary>
        /// Resolves the DataSource data binding by taking its expression as a component name in the
        /// page's container. The component is returned only when ChartImage.IsDataSource accepts
        /// it. With no binding, site or container the result is null.
        /// </summary>
        public object GetDataSource()
        {
            object dataSource = null;
            string expression = null;
            DataBinding binding = this.DataBindings["DataSource"];
            if (binding != null)
            {
                expression = binding.Expression;
            }
            if (expression != null)
            {
                ISite site1 = this.Component.Site;
                if (site1 != null)
                {
                    IContainer container1 = (IContainer)site1.GetService(typeof(IContainer));
                    if (container1 != null)
                    {
                        dataSource = container1.Components[expression];
                        if (!ChartImage.IsDataSource(dataSource))
                        {
                            dataSource = null;
                        }
                    }
                }
            }
            return dataSource;
        }


        /// <summary>
        /// Reads the smart-tag panel state through an IsGlyphDisplayed method found on the behavior
        /// object, public or not. It returns 0 when the panel is displayed, 1 when hidden, and -1
        /// when the method is missing or the call fails.
        /// </summary>
        private int IsSmartTasksVisible()
        {
            // Try to obtain standard smart task panel info
            try
            {
                object behaviour = this.Behavior;
                Type controlDesignerBehaviorType = behaviour.GetType();
                // Check if smartTags are visible
                MethodInfo isGlyphDisplayedMethod = controlDesignerBehaviorType.GetMethod("IsGlyphDisplayed", BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (isGlyphDisplayedMethod != null)
                {
                    bool result = (bool)isGlyphDisplayedMethod.Invoke(behaviour, new object[0]);
                    return result ? 0 : 1;

                }
            }
            catch { }
            return -1;
        }

        /// <summary>
        /// ToggleGlyph flips the panel, so it is called only when the current state differs from
        /// the one requested, and an unknown state (-1) leaves the panel alone. For example, state
        /// 1 (hidden) with show true calls ToggleGlyph once.
        /// </summary>
        private void ToggleSmartTasks(bool show)
        {
            int currentState = this.IsSmartTasksVisible();
            if (currentState < 0)
            {
                return;
            }

            object behaviour = this.Behavior;
            Type controlDesignerBehaviorType = behaviour.GetType();
            MethodInfo toggleGlyphMethod = controlDesignerBehaviorType.GetMethod("ToggleGlyph", BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (toggleGlyphMethod != null)
            {
                if ((currentState == 0) && !show)
                {
                    toggleGlyphMethod.Invoke(behaviour, new object[0]);
                }
                else if ((currentState == 1) && show)
                {
                    toggleGlyphMethod.Invoke(behaviour, new object[0]);
                }
            }
        }

        /// <summary>
        /// These are the items in the Smart Tag
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // A new collection is built on every read, and each verb's handler loads the
                // dialog assembly on first use.
                DesignerVerb[] verbs = new DesignerVerb[] {
                              new DesignerVerb("Wizard", new EventHandler(OnWizard)),
                              new DesignerVerb("Load Template", new EventHandler(OnLoadTemplate)),
                              new DesignerVerb("Create Template", new EventHandler(OnCreateTemplate)),
                              new DesignerVerb("Reset", new EventHandler(OnReset))
                         };
                return new DesignerVerbCollection(verbs);
            }
        }


        /// <summary>
        ///  Start the wizard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWizard(object sender, EventArgs e)
        {
            // Opens the wizard with loadData true, unlike the auto-run path, which passes false.
            if (this.Component != null && this.Component is Chart)
            {
                Chart chart = (Chart)this.Component;
                ShowWizard(chart, true, false);
            }
        }


        /// <summary>
        /// Loads the assembly and show the wizard.
        /// </summary>
        /// <param name="chart">Chart to be passed to the wizard.</param>
        /// <param name="loadData">Whether or not the wizard lets data be loaded from the chart m_serializedData</param>
        /// <param name="autoRun">Whether the wizard is being started automatically.</param>
        private void ShowWizard(object chart, bool loadData, bool autoRun)
        {
            // With autoRun set, the failure prompt offers a choice about auto run; otherwise only
            // a notice is shown.
            this.LoadWizardAssembly(autoRun);
            // Panel visibility is captured before the panel is hidden, so that the finally block
            // restores the earlier state.
            bool restoreSmartTask = this.IsSmartTasksVisible() == 0;
            if (wizardAssembly != null)
            {
                try
                {
                    // The panel is hidden and element selection is disabled while the modal dialog
                    // runs.
                    this.ToggleSmartTasks(false);
                    Selector.DisableSelection();

                    Form wizard = (Form)wizardAssembly.CreateInstance("Dundas.Olap.WebUIControls.WizardForm");
                    // InitChart is looked up by its exact signature (object, bool, IDesignerHost).
                    MethodInfo initChartMethodInfo = wizard.GetType().GetMethod("InitChart", new Type[] { typeof(object), typeof(bool), typeof(IDesignerHost) });
                    IDesignerHost wizardDesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;

                    initChartMethodInfo.Invoke(wizard, new object[] { chart, loadData, wizardDesignerHost });
                    // BackColorChanged is subscribed only for the dialog's lifetime and removed
                    // after ShowDialog returns.
                    wizard.BackColorChanged += new EventHandler(WizardUpdateControl);
                    wizard.ShowDialog(Form.ActiveForm);

                    // After the dialog closes, the tag is marked dirty and a component change is
                    // raised, however the dialog was closed.
                    if (this.Tag != null)
                    {
                        this.Tag.SetDirty(true);
                        RaiseComponentChanged(null, null, null);
                    }

                    wizard.BackColorChanged -= new EventHandler(WizardUpdateControl);
                }
                catch { }
                finally
                {
                    // Runs even when showing the dialog failed, so the panel always returns to its
                    // earlier state.
                    this.ToggleSmartTasks(restoreSmartTask);
                }
            }
        }
        /// <summary>
        /// Redraw the control when the wizard signals a change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WizardUpdateControl(object sender, EventArgs e)
        {
            UpdateDesignTimeHtml();
        }







        /// <summary>
        /// Check for HKEY_LOCAL_MACHINE\SOFTWARE\Dundas Software Ltd. - Web\Chart_Controls_v_6\Chart_Control_Settings for ASP_Chart_Wizard_Run =1
        /// </summary>
        public void AutoRunWizard()
        {
            // Called from GetDesignTimeHtmlInternal for a chart that was never set up. It tries
            // three HKLM key paths in order, keeping the first one that opens, and only a run
            // value of 0 suppresses the wizard.
            if (this.Component != null && this.Component is Chart)
            {
                Chart chart = (Chart)this.Component;
                bool willAutoRun = true;

                try
                {
                    string path = @"SOFTWARE\Dundas Software Ltd. - Web\Chart_Controls_v_6\Chart_Control_Settings";
                    Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                    if (rkey == null)
                    {
                        path = @"SOFTWARE\Wow6432Node\Dundas Software Ltd. - Web\Chart_Controls_v_6\Chart_Control_Settings";
                        rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                    }

                    if (rkey == null)
                    {
                        path = @"SOFTWARE\Dundas Ltd. - Web\Chart_Controls_v_6\Chart_Control_Settings";
                        rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                    }

                    // The value must be an integer: a missing key or value, or a value of another
                    // type, throws here and leaves willAutoRun true.
                    int runValue = (int)rkey.GetValue("ASP_Chart_Wizard_Run");
                    if (runValue == 0)
                    {
                        willAutoRun = false;
                    }
                }
                catch (Exception)
                {
                }
                if (willAutoRun)
                {
                    // Auto run passes loadData false and autoRun true, so a missing dialog
                    // assembly leads to the auto-run prompt.
                    this.ShowWizard(chart, false, true);
                }
            }
        }

        /// <summary>
        /// Cached once loaded; a failed load leaves it null, so each later use repeats the registry
        /// lookup and load.
        /// </summary>
        private Assembly wizardAssembly = null;

        /// <summary>
        /// Builds the assembly path from the ASP_Chart_Wizard_Directory registry value plus a bin
        /// subfolder and loads it with Assembly.LoadFrom. On failure it shows a message box.
        /// </summary>
        private void LoadWizardAssembly(bool autoRun)
        {
            if (wizardAssembly == null)
            {
                string installDirectory = "";
                try
                {
                    string path = @"SOFTWARE\Dundas Software Ltd. - Web\Chart_Controls_v_6\Chart_Control_Settings";
                    Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                    if (rkey == null)
                    {
                        path = @"SOFTWARE\Wow6432Node\Dundas Software Ltd. - Web\Chart_Controls_v_6\Chart_Control_Settings";
                        rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                    }
                    if (rkey == null)
                    {
                        path = @"SOFTWARE\Dundas Ltd. - Web\Chart_Controls_v_6\Chart_Control_Settings";
                        rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                    }
                    // The file name is appended directly, so the directory value must end with a
                    // backslash: C:\Tools\ gives C:\Tools\bin\..., while C:\Tools gives
                    // C:\Toolsbin\..., which fails to load.
                    installDirectory = (string)rkey.GetValue("ASP_Chart_Wizard_Directory") + @"bin\Dundas.Olap.WebUIControls.dll";
                    wizardAssembly = Assembly.LoadFrom(installDirectory);
                }
                catch (Exception)
                {
                }
            }
            if (wizardAssembly == null)
            {
                if (autoRun)
                {
                    if (MessageBox.Show("Unable to find Dundas.Olap.WebUIControls.dll assembly.\nSetup will not run the wizard.\nDo you wish to disable wizard auto run?", "Dundas.Olap.WebUIControls.dll", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        try
                        {
                            // Only the third key path is opened for writing, and only when it
                            // already exists; any failure, such as missing write access to HKLM,
                            // is ignored.
                            string path = @"SOFTWARE\Dundas Ltd. - Web\Chart_Controls_v_6\Chart_Control_Settings";
                            Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                            if (rkey != null)
                            {
                                rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path, true);
                                rkey.SetValue("ASP_Chart_Wizard_Run", 0);
                            }
                        }
                        catch { }
                    }
                }
                else
                {
                    MessageBox.Show("Unable to find Dundas.Olap.WebUIControls.dll assembly.", "Dundas.Olap.WebUIControls.dll");
                }
            }
        }

        /// <summary>
        /// When this is clicked, the wizard is launched with a chart up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoadTemplate(object sender, EventArgs e)
        {
            if (this.Component != null && this.Component is Chart)
            {
                Chart chart = (Chart)this.Component;
                // Same dialog setup as ShowWizard, but InitChart is looked up with the
                // two-parameter (object, IDesignerHost) signature.
                this.LoadWizardAssembly(true);
                bool restoreSmartTask = this.IsSmartTasksVisible() == 0;
                if (wizardAssembly != null)
                {
                    try
                    {
                        this.ToggleSmartTasks(false);
                        Selector.DisableSelection();

                        Form wizard = (Form)wizardAssembly.CreateInstance("Dundas.Olap.WebUIControls.WizardForm");
                        MethodInfo initChartMethodInfo = wizard.GetType().GetMethod("InitChart", new Type[] { typeof(object), typeof(IDesignerHost) });
                        IDesignerHost wizardDesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;

                        initChartMethodInfo.Invoke(wizard, new object[] { chart, wizardDesignerHost });
                        wizard.BackColorChanged += new EventHandler(WizardUpdateControl);
                        wizard.ShowDialog(Form.ActiveForm);

                        // The tag is marked dirty after the dialog closes, however it was closed.
                        this.Tag.SetDirty(true);
                        RaiseComponentChanged(null, null, null);

                        wizard.BackColorChanged -= new EventHandler(WizardUpdateControl);
                    }
                    catch { }
                    finally
                    {
                        this.ToggleSmartTasks(restoreSmartTask);
                    }
                }
            }
        }

        /// <summary>
        /// When this is clicked, the wizard is launched
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCreateTemplate(object sender, EventArgs e)
        {
            if (this.Component != null && this.Component is Chart)
            {
                Chart chart = (Chart)this.Component;
                // Uses the same two-parameter InitChart, but does not subscribe to
                // BackColorChanged and does not mark the tag dirty afterwards.
                this.LoadWizardAssembly(true);
                bool restoreSmartTask = this.IsSmartTasksVisible() == 0;
                if (wizardAssembly != null)
                {
                    try
                    {
                        this.ToggleSmartTasks(false);
                        Selector.DisableSelection();

                        Form wizard = (Form)wizardAssembly.CreateInstance("Dundas.Olap.WebUIControls.WizardForm");
                        MethodInfo initChartMethodInfo = wizard.GetType().GetMethod("InitChart", new Type[] { typeof(object), typeof(IDesignerHost) });
                        IDesignerHost wizardDesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;

                        initChartMethodInfo.Invoke(wizard, new object[] { chart, wizardDesignerHost });
                        wizard.ShowDialog(Form.ActiveForm);
                    }
                    catch { }
                    finally
                    {
                        this.ToggleSmartTasks(restoreSmartTask);
                    }
                }
            }
        }

        /// <summary>
        /// When this is clicked, the reset dialog is shown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnReset(object sender, EventArgs e)
        {
            // Shows the dialog without InitChart and, on OK, reads its ResetToDefault property to
            // choose what the serializer resets: Appearance when true, All when false. The
            // serializer's content lists are saved first and restored after Reset, so the
            // temporary settings do not stay on the chart.
            if (this.Component != null && this.Component is Chart)
            {
                Chart chart = (Chart)this.Component;
                this.LoadWizardAssembly(true);
                bool restoreSmartTask = this.IsSmartTasksVisible() == 0;
                if (wizardAssembly != null)
                {
                    try
                    {
                        this.ToggleSmartTasks(false);
                        Selector.DisableSelection();

                        Form wizard = (Form)wizardAssembly.CreateInstance("Dundas.Olap.WebUIControls.WizardForm");

                        DialogResult result = wizard.ShowDialog(Form.ActiveForm);

                        if (result == DialogResult.OK)
                        {
                            bool useDefaults = true;
                            PropertyInfo resetPropertyInfo = wizard.GetType().GetProperty("ResetToDefault");
                            useDefaults = (bool)resetPropertyInfo.GetValue(wizard, new object[] { });

                            string serialized = chart.Serializer.SerializableContent;
                            string nonSerialized = chart.Serializer.NonSerializableContent;
                            chart.Serializer.Content = (useDefaults ? SerializationContent.Appearance : SerializationContent.All);
                            // A semicolon separator is added only when the list is non-empty, so
                            // "" becomes "Chart" and "Series.Name" becomes "Series.Name;Chart".
                            if (chart.Serializer.NonSerializableContent.Length > 0)
                            {
                                chart.Serializer.NonSerializableContent += ";";
                            }
                            chart.Serializer.NonSerializableContent += "Chart";
                            // An empty serializable list is replaced with ";;" before Reset is
                            // called.
                            if (chart.Serializer.SerializableContent.Length == 0)
                            {
                                chart.Serializer.SerializableContent = ";;";
                            }
                            chart.Serializer.Reset();
                            // A full reset that leaves no series adds a chart area, a series and a
                            // legend, each named Default.
                            if (!useDefaults && chart.Series.Count == 0)
                            {
                                chart.ChartAreas.Add("Default");
                                chart.Series.Add("Default");
                                chart.Legends.Add("Default");
                            }
                            // The original lists are restored, so later serialization uses the
                            // chart's own settings again.
                            chart.Serializer.SerializableContent = serialized;
                            chart.Serializer.NonSerializableContent = nonSerialized;

                            this.Tag.SetDirty(true);
                            RaiseComponentChanged(null, null, null);
                            this.UpdateDesignTimeHtml();
                        }
                    }
                    catch { }
                    finally
                    {
                        this.ToggleSmartTasks(restoreSmartTask);
                    }
                }
            }
        }
        #endregion



        // ------------------------
        // Data Binding
        // ------------------------



        /// <summary>
        /// This method initiates the create DataSource dialog box.   
        /// </summary>
        /// <returns>Returns the ID of the selected data source.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string InvokeCreateDataSourceDlg()
        {
            string dataSourceID = String.Empty;

            DialogResult result = DataBoundControlDesigner.ShowCreateDataSourceDialog(
                this,
                typeof(IDataSource),
                true,
                out dataSourceID);

            // Any result other than OK, including cancel, returns an empty string whatever the
            // dialog wrote to dataSourceID.
            if (result != DialogResult.OK)
                return String.Empty;

            return dataSourceID;
        }



        /// <summary>
        /// This method initiates the create configure DataSource dialog box.   
        /// </summary>
        /// <param name="dataSrc">Name data source component id.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void InvokeConfigureDataSource(IComponent dataSrc)
        {
            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host != null)
            {
                IDesigner designer = host.GetDesigner(dataSrc);

                // Configure runs only when the source's designer is a DataSourceDesigner reporting
                // CanConfigure; otherwise nothing happens.
                if (designer is DataSourceDesigner && ((DataSourceDesigner)designer).CanConfigure)
                {
                    ((DataSourceDesigner)designer).Configure();
                }
            }

        }


        /// <summary>
        /// This method initiates the create configure DataSource dialog box.   
        /// </summary>
        /// <param name="dataSrc">Name data source component id.</param>
        /// <returns>Indicate if configure data source flag is enabled.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool InvokeCanConfigureDataSource(IComponent dataSrc)
        {
            // Returns false when there is no designer host or when the component's designer is not
            // a DataSourceDesigner.
            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host != null)
            {
                IDesigner designer = host.GetDesigner(dataSrc);

                if (designer is DataSourceDesigner)
                {
                    return ((DataSourceDesigner)designer).CanConfigure;
                }
            }
            return false;
        }



        /// <summary>
        /// Accepts UNC paths and drive-rooted paths, with a minimum length of three characters. For
        /// example, "C:\data.mdb" and "\\srv" are absolute, while "C:data.mdb", "~/App_Data/x.mdb"
        /// and null are not.
        /// </summary>
        private bool IsAbsolutePhysicalPath(string path)
        {
            if (path != null && (path.Length >= 3))
            {
                if (path.StartsWith(@"\\", StringComparison.Ordinal))
                {
                    return true;
                }
                if ((Char.IsLetter(path[0]) && (path[1] == ':')))
                {
                    return (path[2] == '\\');
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a page-relative path to a physical file: absolute paths come back unchanged, and
        /// others are resolved through the root web-forms designer and then looked up as a project
        /// item. The result is null for an empty path or when any service, designer or project item
        /// is missing.
        /// </summary>
        private string MapPath(IServiceProvider serviceProvider, string path)
        {
            if (!(path.Length == 0))
            {
                if (IsAbsolutePhysicalPath(path))
                {
                    // If the path is already absolute, then there is no need to map it.
                    return path;
                }

                WebFormsRootDesigner wfRootDesigner = null;
                if (serviceProvider != null)
                {
                    IDesignerHost host = (IDesignerHost)serviceProvider.GetService(typeof(IDesignerHost));
                    if (host != null)
                    {
                        if (host.RootComponent != null)
                        {
                            wfRootDesigner = host.GetDesigner(host.RootComponent) as WebFormsRootDesigner;
                            if (wfRootDesigner != null)
                            {
                                // ResolveUrl turns the path into an application URL, which
                                // GetProjectItemFromUrl maps to a project item that holds the
                                // physical path.
                                string resolved = wfRootDesigner.ResolveUrl(path);
                                IWebApplication webApp = (IWebApplication)serviceProvider.GetService(typeof(IWebApplication));
                                if (webApp != null)
                                {
                                    IProjectItem projectItem = webApp.GetProjectItemFromUrl(resolved);
                                    if (projectItem != null)
                                    {
                                        return projectItem.PhysicalPath;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Retries an access source whose DataFile is relative. The file is swapped for its mapped
        /// physical path during one GetSourceDataSet call and put back in finally, so the page's
        /// value is unchanged.
        /// </summary>
        private IEnumerable GetAccessDataSource(AccessDataSource source)
        {
            string oldDataFile = source.DataFile;
            try
            {
                // Setting the flag keeps the nested call from entering this retry path again if it
                // fails.
                inAccessDataSourceGetCall = true;
                source.DataFile = this.MapPath(this.Component.Site, source.DataFile);
                return (this as DundasChartDesignerDataProvider).GetSourceDataSet(source);
            }
            finally
            {
                source.DataFile = oldDataFile;
                inAccessDataSourceGetCall = false;
            }

        }

        /// <summary>
        /// Retries a SQL source whose connection string holds the relative temporary database file.
        /// That fragment is replaced by the mapped path for one query, and the original string is
        /// restored in finally.
        /// </summary>
        private IEnumerable GetSqlDataSource(SqlDataSource source)
        {
            string oldDataFile = source.ConnectionString;
            try
            {
                inAccessDataSourceGetCall = true;
                string redirectPath = this.MapPath(this.Component.Site, "__sqltempdatabase.mdf");

                // Point the temporary database in the connection string at the mapped path.
                source.ConnectionString = source.ConnectionString.Replace(".\\__sqltempdatabase.mdf", redirectPath);
                // The cast is needed because GetSourceDataSet is implemented only as an explicit
                // interface member.
                return (this as DundasChartDesignerDataProvider).GetSourceDataSet(source);
            }
            finally
            {
                source.ConnectionString = oldDataFile;
                inAccessDataSourceGetCall = false;
            }

        }

        /// <summary>
        /// Explicit interface member that forwards to the public GetDataSource.
        /// </summary>
        object DundasChartDesignerDataProvider.GetDataSource()
        {
            return this.GetDataSource();
        }


        /// <summary>
        /// Returns the data source designer of a sited component, or null when the component is
        /// unsited, has no host, or has a designer that does not implement IDataSourceDesigner.
        /// </summary>
        private IDataSourceDesigner GetExternalDataSourceDesigner(IComponent control)
        {
            IDataSourceDesigner desiger = null;
            if (control != null && control.Site != null)
            {
                IDesignerHost dh = (IDesignerHost)control.Site.GetService(typeof(IDesignerHost));
                if (dh != null)
                {
                    desiger = dh.GetDesigner(control) as IDataSourceDesigner;
                }
            }
            return desiger;
        }


        /// <summary>
        /// Last-resort sampling through the data source's designer: it asks the first named view,
        /// or the unnamed view when none is listed, for design-time data.
        /// </summary>
        private IEnumerable GetDesignSourceDataSet(object source)
        {
            if (source is IComponent)
            {
                IDataSourceDesigner designer = this.GetExternalDataSourceDesigner(source as IComponent);
                if (designer != null)
                {
                    string[] availViews = designer.GetViewNames();
                    if (availViews.Length > 0)
                    {
                        DesignerDataSourceView view = designer.GetView(availViews[0]);
                        bool wasEmpty = false;
                        // 10 is passed as the row count, and the flag returned through the out
                        // parameter is discarded.
                        return view.GetDesignTimeData(10, out wasEmpty);
                    }
                    else
                    {
                        try
                        {
                            // Looking up the unnamed view may throw; that is caught and null is
                            // returned.
                            DesignerDataSourceView view = designer.GetView(string.Empty);
                            bool wasEmpty = false;
                            return view.GetDesignTimeData(10, out wasEmpty);
                        }
                        catch { }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Written by the select callback and polled by GetSourceDataSet; it is reset to null
        /// before each Select so that a stale result is not returned.
        /// </summary>
        IEnumerable dataSetData = null;


        private void GetSourceDataSetCallBack(IEnumerable data)
        {
            dataSetData = data;
        }
        /// <summary>
        /// Runs Select on the first view and waits for its callback. On an exception it retries
        /// access sources with relative data files, and SQL sources using the temporary database
        /// path, via mapped physical paths; otherwise it falls back to the designer's sample data.
        /// XmlDataSource inputs and inputs that are not IDataSource give null.
        /// </summary>
        IEnumerable DundasChartDesignerDataProvider.GetSourceDataSet(object source)
        {
            if (source != null && source is IDataSource)
            {
                // XML sources are never queried here; callers get null.
                if (source is XmlDataSource)
                {
                    return null;
                }

                IDataSource olapDataSource = source as IDataSource;

                ArrayList views = new ArrayList(olapDataSource.GetViewNames());
                if (views.Count > 0)
                {
                    try
                    {
                        DataSourceView view = olapDataSource.GetView(views[0].ToString());
                        dataSetData = null;
                        // Select delivers rows through GetSourceDataSetCallBack; sources that
                        // complete synchronously have already set dataSetData when the loop
                        // starts.
                        view.Select(new DataSourceSelectArguments(), GetSourceDataSetCallBack);
                        int i = 0;
                        // Polls every 50 ms and gives up after 42 sleeps, about 2.1 seconds. i is
                        // 0 at the first check, and i++ > 40 first holds when i is 41, after the
                        // 42nd sleep.
                        while (dataSetData == null)
                        {
                            System.Threading.Thread.Sleep(50);
                            if (i++ > 40)
                            {
                                break;
                            }
                        }
                    }
                    catch
                    {
                        // The flag keeps a retry that fails from starting another retry.
                        if (source is AccessDataSource && !this.inAccessDataSourceGetCall)
                        {
                            AccessDataSource accessSource = source as AccessDataSource;
                            if (!this.IsAbsolutePhysicalPath(accessSource.DataFile))
                            {
                                return this.GetAccessDataSource(accessSource);
                            }
                        }

                        // Only connection strings containing the relative temporary database
                        // fragment are retried.
                        if (source is SqlDataSource && !this.inAccessDataSourceGetCall)
                        {
                            SqlDataSource sqlSource = source as SqlDataSource;
                            if (sqlSource.ConnectionString.Contains(".\\__sqltempdatabase.mdf"))
                            {
                                return this.GetSqlDataSource(sqlSource);
                            }
                        }

                        // If we get here, it means it didn't work. 
                        return this.GetDesignSourceDataSet(source);
                    }

                    // May be null when the callback did not run within the wait.
                    return dataSetData;
                }
            }
            return null;
        }

        /// <summary>
        /// Field names come from the designer schema of the first view. For Y values, string fields
        /// are left out and every other type stays. For example, fields Region (string) and Sales
        /// (decimal) give [Sales] for Y and [Region, Sales] otherwise. The list is empty when there
        /// is no designer, view or schema.
        /// </summary>
        ArrayList DundasChartDesignerDataProvider.GetDataSourceMemberNames(object source, bool usedForYValue)
        {
            ArrayList members = new ArrayList();

            IDataSourceDesigner dataDesigner = GetExternalDataSourceDesigner((IComponent)source);
            if (dataDesigner != null)
            {
                string[] views = dataDesigner.GetViewNames();
                if (views.Length > 0)
                {
                    DesignerDataSourceView view = dataDesigner.GetView(views[0]);
                    if (view != null)
                    {
                        // Use the designer's default schema
                        // Exception can thrown if no schema
                        IDataSourceViewSchema schema = null;
                        try
                        {
                            schema = view.Schema;
                        }
                        catch { }
                        if (schema != null)
                        {
                            IDataSourceFieldSchema[] fields = schema.GetFields();
                            if (fields != null)
                            {

                                foreach (IDataSourceFieldSchema field in fields)
                                {
                                    if (usedForYValue)
                                    {
                                        if (field.DataType != typeof(string))
                                        {
                                            members.Add(field.Name);
                                        }
                                    }
                                    else
                                    {
                                        members.Add(field.Name);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return members;
        }
    }
}
