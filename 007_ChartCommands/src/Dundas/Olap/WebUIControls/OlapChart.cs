#region Usings

using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Security.Permissions;
using System.Text;
using System.IO.Compression;

using Dundas.Charting.WebControl;
using Dundas.Charting.WebControl.Utilities;
using Dundas.Olap.Manager;
using ChartCommands;

using Dundas.Olap.Data;
using System.Security;
using Tuple = Dundas.Olap.Data.Tuple;
#endregion
namespace Dundas.Olap.WebUIControls {
    #region OlapChart

    #region OlapChart class
    /// <summary>
    /// Chart web control that displays OLAP data.
    /// </summary>
    [ToolboxData ("<{0}:OlapChart runat=server>"
    + "<Series><docwc:Series Name=\"Series1\"></docwc:Series></Series>"
    + "<ChartAreas><docwc:ChartArea Name=\"Default\"></docwc:ChartArea></ChartAreas>"
    + "</{0}:OlapChart>")]
    [Designer (typeof (OlapManagerLinkDesigner))]
    [ToolboxBitmap (typeof (Dundas.Olap.WebUIControls.OlapChart), "ChartOLAP.ico")]
    public class OlapChart : OlapChartCore, IPostBackEventHandler, IOlapCallbackHandler, Dundas.Olap.Manager.IToolbarClient, IOlapConditionalCallbackHandler, Dundas.Olap.Manager.ILocalizableControl {
        #region private members
        private bool invalidate = false; // Indicates that the chart content must be returned in the next callback.
        /// <summary>
        /// Indicates that the report event handlers are attached to the OlapManager.
        /// </summary>
        private bool eventsAdded = false;

        private Dundas.Olap.WebUIControls.OlapChartToolbarSettings _toolbarSettings;

        /// <summary>
        /// Current OLAP report.
        /// </summary>
        private OlapReport currentReport;

        /// <summary>
        /// Key of the Command event handler.
        /// </summary>
        private static readonly object commandEvent = new object();

        /// <summary>
        /// ID of the associated OlapManager.
        /// </summary>
        private string olapManagerIDInternal = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the OlapChart class.
        /// </summary>
        public OlapChart() {
            DundasGetResPage.ResetState();
            CallbackManager.GetCallbackMethodReference("", "");
            _toolbarSettings = new OlapChartToolbarSettings(this);
        }
        #endregion

        #region Public Properties
        #region Dirty Fix
        private bool _templateCompatible = false;
        /// <summary>
        /// Enables use of the chart template stored in the OlapReport.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool TemplateCompatible {
            get { return _templateCompatible; }
            set { _templateCompatible = value; }
        }
        #endregion
        #region Internal
        #region ContextCustomDataName
        /// <summary>
        /// Context data name during saving the latest layout; the chart's unique ID until one is set.
        /// </summary>
        private string contextCustomDataName;
        internal string ContextCustomDataName {
            get { return this.contextCustomDataName ?? this.UniqueID; }
            set { this.contextCustomDataName = value; }
        }
        #endregion
        #endregion
        #region Background Service
        /// <summary>
        /// Gets and sets the background color.
        /// </summary>
        public new System.Drawing.Color BackColor {
            set {
                if (!value.IsEmpty && value.A == 0 && value.B == 0 && value.G == 0 && value.R == 0) { // Fix for the broken black background.
                    base.BackColor = System.Drawing.Color.Empty;
                }
                else {
                    base.BackColor = value;
                }
            }
            get {
                return base.BackColor;
            }
        }
        #endregion
        /// <summary>
        /// Gets or sets the associated OlapManager object.
        /// </summary>
        /// <remarks>
        ///		<para>If you have an application that extends your own OlapManager object then you should use this
        ///		property to set it.</para>
        ///		<para>This property is provided for unique scenarios and is not meant to be available at design-time as would be useful to
        ///		the developer otherwise.</para>
        /// </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [Dundas.Charting.WebControl.Utilities.SerializationVisibility(Dundas.Charting.WebControl.Utilities.SerializationVisibility.Hidden)]
        public override OlapManager OlapManager {
            get {
                if (base.OlapManager == null && this.OlapManagerID != string.Empty && NamingContainer != null) {
                    OlapManager = (OlapManager)OlapHelpers.FindControlOrField(NamingContainer, OlapManagerID);
                }
                return base.OlapManager;
            }
            set {
                if (base.OlapManager != null) {
                    base.OlapManager.UnRegisterCallBackControl(this);
                }

                base.OlapManager = value;

                if (base.OlapManager != null) {
                    OlapHelpers.AddChartKpiImages(this);
                    base.OlapManager.RegisterCallBackControl(this);
                }
            }
        }
        /// <summary>
        /// Gets or sets the associated OlapManagerID object.
        /// </summary>
        /// <remarks>This property should be used during designtime to point at the associated data provider.</remarks>
        [Description("Gets or sets the associated OlapManagerID object.")]
        [Dundas.Charting.WebControl.Utilities.SerializationVisibility(Dundas.Charting.WebControl.Utilities.SerializationVisibility.Hidden)]
        [TypeConverter(typeof(OlapManagerNameConverter))]
        public string OlapManagerID {
            get {
                if (olapManagerIDInternal == string.Empty && DesignMode) {
                    return DefaultOlapManagerID;
                }
                return olapManagerIDInternal;
            }
            set {
                if (olapManagerIDInternal != value) {
                    // Put the current managers ref count to 0 so that it will
                    // return null.  The next call to GetOlapManager will then
                    // force OlapManager to retrieve the manager based on ID.
                    OlapManager = null;
                    olapManagerIDInternal = (value == null) ? string.Empty : value;
                    OlapManager omTest = OlapManager;
                }
            }
        }
        /// <summary>
        /// Determines if the OlapManagerID property should be serialized.
        /// </summary>
        /// <returns>False when the value is empty or equals the default ID.</returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeOlapManagerID() {
            if (this.olapManagerIDInternal.Equals(DefaultOlapManagerID)) {
                return false;
            }
            else if (this.olapManagerIDInternal.Length == 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets the control width.
        /// </summary>
        [Category("Image")]
        [Description("Chart width.")]
        [PersistenceMode(PersistenceMode.Attribute), Bindable(true), DefaultValue(typeof(System.Web.UI.WebControls.Unit), "300")]
        public override System.Web.UI.WebControls.Unit Width {
            get {
                return base.Width;
            }
            set {
                base.Width = value;
            }
        }

        /// <summary>
        /// Gets or sets the control height.
        /// </summary>
        [Category("Image")]
        [Description("Chart height.")]
        [PersistenceMode(PersistenceMode.Attribute), Bindable(true), DefaultValue(typeof(System.Web.UI.WebControls.Unit), "300")]
        public override System.Web.UI.WebControls.Unit Height {
            get {
                return base.Height;
            }
            set {
                base.Height = value;
            }
        }
        /// <summary>
        /// Toolbar settings object used to customize OlapChart behavior.
        /// </summary>
        [Description("Exposes olap toolbar settings and commands.")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        public OlapChartToolbarSettings ToolbarSettings {
            get {
                return _toolbarSettings;
            }
        }
        #endregion

        #region public events
        /// <summary>
        /// Fires when a postback or callback command is executed.
        /// </summary>
        [Category("Action")]
        [Description("Fires when postback or callback command is executed.")]
        [Browsable(true)]
        public event CommandEventHandler Command {
            add {
                Events.AddHandler(commandEvent, value);
            }
            remove {
                Events.RemoveHandler(commandEvent, value);
            }
        }

        /// <summary>
        /// Fires when a level is drilled up or down.
        /// </summary>
        [Category("Action")]
        [Description("Fires when drill up/down button is clicked on the chart.")]
        [Browsable(true)]
        public event DrillUpDownEventHandler DrillUpDown {
            add {
                Events.AddHandler("DrillUpDownEvent", value);
            }
            remove {
                Events.RemoveHandler("DrillUpDownEvent", value);
            }
        }
        #endregion
        #region Global event handling methods.

        #region PopulateChartData
        /// <summary>
        /// Populates chart data
        /// </summary>
        /// <param name="cellSet">Cell set</param>
        public override void PopulateChartData(Data.CellSet cellSet) {
            this.doNotResetZoom = true;
            base.PopulateChartData(cellSet);
        }
        #endregion
        #region GetNonSerializableContent
        /// <summary>
        /// Should save any content that is not being serialized by the chart control.
        /// </summary>
        /// <returns>State that shouldn't reside in the chart result</returns>
        internal override string GetNonSerializableContent() {
            string result = "|OlapReport=canStoreReport"
                + "|AutoShowToolbars=" + this.ToolbarSettings.AutoShowToolbars.ToString()
                + "|AutoShowPropDialogs=" + DialogSettings.AutoShowPropDialogs.ToString()
                + "|ShowProgressState=" + this.progressNotificationEnabled.ToString()
                + "|AllowSelectingDataRegions=" + DialogSettings.AllowSelectingDataRegions.ToString()
                + "|ShowValidationErrors=" + DialogSettings.ShowValidationErrors.ToString()
                + "|ToolbarSettings=" + this.ToolbarSettings.SaveState()
                + "|AppearanceSettings=" + AppearanceSettings.SaveState()
                + "|DialogSettings=" + DialogSettings.SaveState()
                + "|ToolbarVisible=" + (this.ToolbarSettings.Visible == true ? "true" : "false")
                + "|ToolbarOrientationVertical=" + (this.ToolbarSettings.Orientation == OlapToolbarOrientation.Vertical ? "true" : "false")
                + "|ToolbarLayout." + this.ToolbarSettings.Layout + ".Top=" + this.ToolbarSettings.Top.ToString()
                + "|ToolbarLayout." + this.ToolbarSettings.Layout + ".Left=" + this.ToolbarSettings.Left.ToString()
                + "|ClientFilteringDisabled=" + this.clientFilteringDisabled
                + "|UseInternalDialogs=" + UseInternalDialogs.ToString();

            if (UseInternalDialogs) {
                result += "|DialogManagerPath=" + DialogManagerPath
                         + "|MovablePopupOpacity=" + MovablePopupOpacity.ToString("0.00", CultureInfo.InvariantCulture.NumberFormat)
                         + "|MovablePopupShadow=" + (string.Format(CultureInfo.InvariantCulture, MovablePopupShadow ? "{0}" : "none", MovablePopupShadow))
                         + "|MovablePopupBehaviorOnClose=" + MovablePopupBehaviorOnClose.ToString();
            }

            return result;
        }
        #endregion
        #region ReadReport
        /// <summary>
        /// Processes the report
        /// </summary>
        /// <param name="report">Olap report</param>
        private void ReadReport(OlapReport report) {
            if (!string.IsNullOrEmpty(report.ChartTemplate) && this.TemplateCompatible) {
                // Set MajorTickMark.Enabled property to false to make sure no labels dissapear from the chart
                // after it is loaded from the template (because MajorTickMark object is not being serialized)
                this.ChartAreas[0].AxisX.MajorTickMark.Enabled = false;

                this.currentReport = report;

                CallbackManager.SetRestoreStateFromResult(true);

                EnsureImagesLoaded();

                // Load chart template
                this.LoadTemplateFromString(
                            report.ChartTemplate);
            }
            else {
                // Get report and save it locally
                this.currentReport = report;

                CallbackManager.SetRestoreStateFromResult(true);

                EnsureImagesLoaded();

                if (this.Page != null) {
                    // Get saved color table if exists
                    object objSaved = this.Page.Session[CallbackManager.SessionKey + "SeriesColorTable"];
                    if (objSaved is Hashtable) {
                        this.seriesColorTable = (Hashtable)objSaved;
                    }
                }
            }
            WebUiHelper.Toolbar.NotifyChanged();
        }
        #endregion
        #region OnLoadState
        /// <summary>
        /// Load chart state from the report object.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoadState(Dundas.Olap.WebUIControls.LoadStateEventArgs e) {
            if (this.currentReport != null) {
                string state = this.currentReport.ControlStateBag[ContextCustomDataName];
                if (!string.IsNullOrEmpty(state)) {
                    e.ChartState = ChartWebHelpers.DeserializeBinaryFromBase64(state);
                }
            }
            // Load chart state
            base.OnLoadState(e);
        }
        #endregion
        #region WriteReport
        /// <summary>
        /// Processes the report before saving it in session
        /// </summary>
        /// <param name="report">Olap report</param>
        private void WriteReport(OlapReport report) {
            EnsureInitialized();

            // Save chart template
            if (this.TemplateCompatible) {
                report.ChartTemplate = this.SaveTemplateIntoString();
            }

            // Save report
            this.currentReport = report;
            CallbackManager.SetSaveStateToResult(true);
            // Store color table in session
            this.Page.Session[CallbackManager.SessionKey + "SeriesColorTable"] = this.seriesColorTable;
        }
        #endregion
        #region OnSaveState
        /// <summary>
        /// Save chart state to the report object.
        /// </summary>
        /// <param name="e">EventArgs</param>
        /// <remarks>
        /// There are some internal chart members that need to be saved to recreate
        /// the chart structure exactly as it was. Also, some of the names for the 
        /// multiple collections used in the Chart Control need to be saved.
        /// </remarks>
        protected override void OnSaveState(Dundas.Olap.WebUIControls.SaveStateEventArgs e) {
            base.OnSaveState(e);
            if (this.currentReport != null) {
                this.currentReport.ControlStateBag[ContextCustomDataName] = ChartWebHelpers.SerializeBinaryToBase64(e.ChartState);
            }
        }
        #endregion

        #region OnCustomizeCustomLabel
        /// <summary>
        /// Override the base method
        /// </summary>
        /// <param name="customLabel">Custom label</param>
        protected override void CustomizeCustomLabel(CustomLabel customLabel) {
            Tuple tuple = customLabel.Tag as Tuple;

            if (tuple != null && this.Page != null) {
                string eventName = (customLabel.Image == OlapChartCore.ExpandableCustomLabelImage) ? "ExpandLevel" : "CollapseLevel";
                string eventReference = OlapManager.GetCallbackEventReference(this, eventName + "$" + ToHex(tuple), new Type[] { typeof(OlapChart) });
                customLabel.ImageMapAreaAttributes = "onMouseOver=OnMouseOver() onmouseout=OnMouseOut() onClick=\"" + eventReference + ";\"";
            }

            // Use the label text as its tool tip
            customLabel.ToolTip = customLabel.Text;
        }
        /// <summary>
        /// Create a string that represent a tuple.
        /// </summary>
        /// <param name="tuple"></param>
        /// <returns></returns>
        private string ToHex(Tuple tuple) {
            StringBuilder sb = new StringBuilder();
            foreach (Member m in tuple.Members) {
                if (sb.Length > 0)
                    sb.Append(",");

                sb.AppendFormat("{0:X}/{1:X}", m.LevelUniqueName.GetHashCode(), m.UniqueName.GetHashCode());
            }
            return sb.ToString();
        }
        /// <summary>
        /// Create tuple from the string that hash code, that was generated by this.ToHex method.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private Tuple Tuple(string s) {
            Tuple tuple = new Tuple();
            CubeDataSchema schema = OlapManager.GetDataSchema();

            foreach (String h in s.Split(','))
            {
                string[] p = h.Split('/');
                int lHash = int.Parse(p[0], System.Globalization.NumberStyles.AllowHexSpecifier);
                int mHash = int.Parse(p[1], System.Globalization.NumberStyles.AllowHexSpecifier);

                Member member = OlapHelpers.FindMemberByHash(OlapManager, lHash, mHash);

                if (member != null) {
                    tuple.Members.Add(member);
                }
            }
            return tuple;
        }

        #endregion
        #endregion

        #region Protected/Private Methods
        /// <summary>
        /// Raises a server event when a request is made by an OlapChart control.
        /// </summary>
        /// <param name="e">Standard ASP.NET CommandEventArgs</param>
        protected virtual void OnCommand(CommandEventArgs e) {
            CommandEventHandler commandHandler = (CommandEventHandler)Events[commandEvent];

            if (commandHandler != null) {
                commandHandler(this, e);
            }

            RaiseBubbleEvent(this, e);
        }
        #region OnCurrentReportUpdate_Handler
        /// <summary>
        /// Catches the OlapManager.CurrentOlapReportUpdate event and writes the chart state into the report.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="report">Current report.</param>
        private void OnCurrentReportUpdate_Handler(object sender, ReportEventArgs report) {
            WriteReport(report.Report);
        }
        #endregion
        #region OnCurrentReportChanged_Handler
        /// <summary>
        /// Catches the OlapManager.CurrentOlapReportChanged event and loads the chart from the report.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="report">Current report.</param>
        private void OnCurrentReportChanged_Handler(object sender, ReportEventArgs report) {
            if (report.Report != null && report.Report.ChartTemplate != null) {
                this.Page.Trace.Write("Loading from template OnCurrentReportUpdate", "Start");
                
                // Keep the size of the control constant while the current report is loading.
                System.Web.UI.WebControls.Unit originalWidth = this.Width, originalHeight = this.Height;

                try {
                    ReadReport(report.Report);
                }
                finally {
                    // Reset intervals on all axes.
                    if (this.ChartAreas.Count > 0) {
                        foreach (Dundas.Olap.WebUIControls.Axis axis in this.ChartAreas[0].Axes) {
                            axis.Interval = double.NaN;
                            axis.LabelStyle.Interval = double.NaN;
                            axis.MajorGrid.Interval = double.NaN;
                            axis.MajorTickMark.Interval = double.NaN;
                            axis.MinorGrid.Interval = double.NaN;
                            axis.MinorTickMark.Interval = double.NaN;
                        }
                    }

                    // Restore original values
                    this.Width = originalWidth;
                    this.Height = originalHeight;
                }

                this.Page.Trace.Write("Loading from template OnCurrentReportUpdate", "Finish");
            }
        }
        #endregion
        #region OnLoadViewState
        /// <summary>
        /// Processes viewstate when loading it.
        /// </summary>
        /// <param name="savedState">Object that contains the postback state.</param>
        protected override void LoadViewState(Object savedState) {
            base.LoadViewState(savedState);
        }
        #endregion
        #region OnLoad
        /// <summary>
        /// During Load calls the associated OlapManager to load any data.
        /// </summary>
        /// <param name="e">Standard ASP.NET Page OnLoad EventArgs.</param>
        override protected void OnLoad(EventArgs e) {
            OlapHelpers.InitializePage(Page);

            Utils.RegisterRequiredScripts(Page);

            // Initialize the manager, if any.
            if (OlapManager != null) {
                string localReportXmlPath = string.Format(CultureInfo.InvariantCulture, "var {1}_eventsStore = OlapChartCds({{path:\"{0}\",clientID:\"{1}\",id:\"{2}\"}});", this.UniqueID, this.ClientID, ((Control)this.OlapManager).UniqueID);
                Page.ClientScript.RegisterClientScriptBlock(typeof(OlapChart), this.ClientID + "_eventsStore", localReportXmlPath, true);

                OlapManager.RegisterCallBackControl(this);
            }

            this.Page.GetPostBackEventReference(this, string.Empty);

            base.OnLoad(e);

            RegisterResources(true);
        }
        #endregion
        #region OnInit
        /// <summary>
        /// Calls the method RegisterResources().
        /// </summary>
        /// <param name="e">Standard ASP.NET Init EventArgs.</param>
        override protected void OnInit(System.EventArgs e) {
            // NOTE: We have to find temp. image sizes as early as possible to avoid errors
            ReadImageSize();

            EnsureImagesLoaded();
            
            base.OnInit(e);

            // register control with localizable controls in case design mode was not executed.
            try {
                if (this.OlapManager != null) {

                    OlapManager.LocalizationManager.RegisterLocalizableControl(this);
                }
            }
            catch { }

            RegisterResources(true);
        }
        #endregion
        #region OnUnload
        /// <summary>
        /// During Unload detaches the associated OlapManager and any events.
        /// </summary>
        /// <param name="e">Standard ASP.NET Page OnUnload EventArgs.</param>
        override protected void OnUnload(EventArgs e) {
            RegisterResources(false);
            OlapManager = null;

            base.OnUnload(e);
        }
        #endregion
        #region RegisterResources
        /// <summary>
        /// Attaches or detaches the report event handlers.
        /// </summary>
        /// <param name="docallback"></param>
        private void RegisterResources(bool docallback) {
            if (OlapManager != null) {
                if (docallback && !this.eventsAdded) {
                    base.OlapManager.CurrentOlapReportChanged += new OlapManager.CurrentOlapReportChangedEventHandler(OnCurrentReportChanged_Handler);
                    base.OlapManager.CurrentOlapReportUpdate += new OlapManager.CurrentOlapReportUpdateEventHandler(OnCurrentReportUpdate_Handler);
                    this.eventsAdded = true;
                }
                else if (!docallback && this.eventsAdded) {
                    base.OlapManager.CurrentOlapReportChanged -= new OlapManager.CurrentOlapReportChangedEventHandler(OnCurrentReportChanged_Handler);
                    base.OlapManager.CurrentOlapReportUpdate -= new OlapManager.CurrentOlapReportUpdateEventHandler(OnCurrentReportUpdate_Handler);
                    this.eventsAdded = false;
                }
            }
        }
        #endregion
        #region CustomizeMapAreas
        /// <summary>
        /// Adds map areas for the builtin legend.
        /// </summary>
        /// <param name="areaItems">Map areas collection.</param>
        override protected void OnCustomizeMapAreas(MapAreasCollection areaItems) {
            base.OnCustomizeMapAreas(areaItems);

            // Add map areas for the builtin legend, if it exists.
            if (Legends.Count > 0) {
                Legend legend = Legends[0];
                ElementPosition pos = legend.Position;
                areaItems.Add("", "", "onmouseover=LegendOnMouseOver() onmouseout=LegendOnMouseOut()", pos.ToRectangleF());
            }

        }
        #endregion  // OnCustomizeMapAreas

        #region ReadImageSize
        /// <summary>
        /// Restores the image size that was posted back by the client.
        /// </summary>
        private void ReadImageSize() {
            if (Page.IsPostBack) {
                string sizes = Page.Request[ClientID + "_Size"];

                if (sizes != null) {
                    string[] wh = sizes.Split(new char[] { ',' });
                    if (wh.Length == 2) {
                        try {
                            Width = System.Web.UI.WebControls.Unit.Parse(wh[0]);
                            Height = System.Web.UI.WebControls.Unit.Parse(wh[1]);
                        }
                        catch {
                            // NOTE: Ignore errors, size should be valid strings
                        }
                    }
                }
            }
        }
        #endregion
        #region OnPreRender
        /// <summary>
        /// Registers any StartUp scripts to be executed during the rendering phase.
        /// </summary>
        /// <param name="e">Standard ASP.NET Page PreRender EventArgs.</param>
        override protected void OnPreRender(EventArgs e) {
            if (this.OlapManager != null)
                this.OlapManager.LocalizationManager.LoadControl(this);

            this.Page.GetPostBackEventReference(this, string.Empty);

            BindData(false);

            base.OnPreRender(e);
        }
        #endregion

        #region Rendering logic.

        #region Render
        /// <summary>
        /// Renders the control to the client side HTML.
        /// </summary>
        /// <param name="writer">Output HTML writer.</param>
        override protected void Render(System.Web.UI.HtmlTextWriter writer) {
            BindData(false);

            if (!Utils.IsInDesignMode(this)) {
                Utils.FlushPendingLists();
                base.Render(writer);
            }
            else {
                RenderDesignTime(writer);
            }

            // Write backup size info
            HtmlInputHidden sizeInput = new HtmlInputHidden();
            sizeInput.ID = this.ClientID + "_Size";
            sizeInput.Value = string.Format(CultureInfo.InvariantCulture, "{0},{1}", Width.ToString(), Height.ToString());
            sizeInput.RenderControl(writer);

            writer.Write(string.Format(CultureInfo.InvariantCulture, "<script id=\"{0}_Rendered\" type=\"text/javascript\" defer=\"true\">(function() {{ {0}_eventsStore.Rendered = true; {0}_eventsStore.Element = this; }})()</script>", ClientID));
        }
        #endregion   // Render.
        #endregion

        #region Class data members.
        /// <summary>
        /// Invalidates the chart.
        /// </summary>
        public void Invalidate() {
            this.invalidate = true;
        }
        #endregion
        #region CreateMemberHierarchy
        /// <summary>
        /// Loads the child members of all parents of the current axis members.
        /// </summary>
        private void CreateMemberHierarchy() {
            if (OlapManager != null && OlapManager.IsConnected) {
                CellSet cellSet = OlapManager.GetCurrentData();
                foreach (Dundas.Olap.Data.Axis axis in cellSet.Axes) {
                    foreach (Tuple tuple in axis.TupleSet) {
                        foreach (Member member in tuple.Members) {
                            Member TempParent = member;
                            while (TempParent.ParentMember != null) {
                                TempParent = TempParent.ParentMember;
                                int count = TempParent.ChildMembers.Count;
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region IPostBackEventHandler Members
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument) {
            if (String.Compare(eventArgument, PostBackBase.ReselectActiveUnitEventString, true) == 0) {
                RaisePostBackEvent(eventArgument);
                return;
            }

            if (eventArgument.StartsWith("ExpandLevel$") || eventArgument.StartsWith("CollapseLevel$")) {
                if (OlapManager == null || !OlapManager.IsConnected) {
                    return;
                }

                // Split the argument so we can get the information.
                String[] eventArgs = eventArgument.Split(new char[] { '$' });
                if (eventArgs.Length > 1) {
                    Tuple tuple = Tuple(eventArgs[1]);

                    if (tuple.Members.Count > 0) {
                        if (eventArgs[0].Equals("CollapseLevel")) {
                            CreateMemberHierarchy();
                            // Raise the event before the actual action.
                            RaiseDrillUpDownEvent(false, tuple);
                            OlapManager.DrillUpMember(tuple);
                        }
                        else if (eventArgs[0].Equals("ExpandLevel")) {
                            // Raise the event before the actual action.
                            RaiseDrillUpDownEvent(true, tuple);
                            OlapManager.DrillDownMember(tuple);
                        }

                        Invalidate();
                        return;
                    }
                }
            }
            else if (eventArgument.StartsWith(PostBackBase.NewDimBaseString)) {
                if (OlapManager == null || !OlapManager.IsConnected) {
                    return;
                }

                DataAxisType location = DataAxisType.Columns;

                // Chop up the first segment, we don't need it.
                eventArgument = eventArgument.Replace(PostBackBase.NewDimBaseString, "");
                string eventArgs = eventArgument;

                bool titleBased = eventArgs.EndsWith(PostBackBase.EndOfStringTitle);
                if (titleBased) {
                    eventArgs = eventArgs.Replace(PostBackBase.EndOfStringTitle, "");
                    location = DataAxisType.Title;
                }

                int index = -1;

                // Should be "Ai", where 'i' is the unique name of the added item.
                if (eventArgs.StartsWith(PostBackBase.ACharacter)) {
                    eventArgs = eventArgs.Substring(PostBackBase.ACharacter.Length);
                    if (HttpContext.Current != null && HttpContext.Current.Server != null) {
                        eventArgs = HttpContext.Current.Server.UrlDecode(eventArgs);
                    }

                    MeasureItemBase measureItem = null;
                    if (eventArgs.StartsWith("[" + OlapManager.MeasuresName + "].")) {
                        measureItem = OlapManager.GetDataSchema().Measures.FindByUniqueName(eventArgs);
                    }
                    else if (string.Compare(OlapManager.MeasuresName, eventArgs, false, CultureInfo.InvariantCulture) == 0
                             || string.Compare(OlapManager.KpisName,
                                        eventArgs,
                                        false,
                                        CultureInfo.InvariantCulture) == 0) {
                        location = DataAxisType.Title;
                    }
                    else {
                        measureItem = OlapManager.GetDataSchema().KPIs.FindByUniqueName(eventArgs);
                        if (measureItem == null) {
                            measureItem = OlapManager.GetDataSchema().KPIs.FindExpressionByName(eventArgs);
                        }
                    }

                    if (measureItem != null) {
                        location = DataAxisType.Title;
                    }

                    OlapHelpers.SetAxisDescriptor(eventArgs, location, OlapManager,
                                                index);    // Add axis rather than placing it in a specific position.
                    return;
                }
                    // Should be "Rx,y", where 'x' is the axis and 'y' is the index of the dimension in the axis.
                else if (eventArgs.StartsWith(PostBackBase.RCharacter)) {
                    string[] ids = eventArgs.Substring(PostBackBase.RCharacter.Length).Split(new char[] { ',' });

                    if (ids.Length == 2) // Check to make sure the function call provides the right amount of values.
                    {
                        DataAxisType kind = (DataAxisType)Enum.Parse(typeof(DataAxisType), ids[0], true);
                        int memberPosition = Int32.Parse(ids[1]);

                        AxisDescriptor axis = OlapManager.GetAxisDescriptor(kind);
                        DimensionDescriptor dim = axis.Dimensions[memberPosition];

                        // Ensure the default level is drilled down.
                        if (dim.LevelName == PostBackBase.DefaultTemplateLevelString) {
                            dim.DrillDownLevel(OlapManager.GetDataSchema());
                        }

                        OlapManager.AddAxisDimensionDescriptor(location, dim, index);
                        return;
                    }
                }
            }
            else {
                // Raises the postback event to each client controller.
                OnCommand(new CommandEventArgs(eventArgument, this));
                // The chart's own commands ("Name@parameters") run on the bound chart, which is then drawn again.
                BindData(false);
                RaisePostBackEvent(eventArgument);
                Invalidate();
            }
        }
        #region RaiseDrillUpDownEvent
        /// <summary>
        /// Raise a DrillUpDown event.
        /// </summary>
        /// <param name="toDrillDown"></param>
        /// <param name="tuple"></param>
        private void RaiseDrillUpDownEvent(bool toDrillDown, Tuple tuple) {
            DrillUpDownEventArg e = new DrillUpDownEventArg(toDrillDown, tuple);
            DrillUpDownEventHandler Handler = (DrillUpDownEventHandler)Events["DrillUpDownEvent"];
            if (Handler != null) {
                Handler(this, e);
            }
        }
        #endregion

        #endregion

        #endregion
        #region IOlapCallbackHandler members
        /// <summary>
        /// Populates the content of the callback response.
        /// </summary>
        /// <param name="output">A reference to the output buffer used to
        /// create the callback response.</param>
        /// <param name="contentType">The type of content to be returned.</param>
        /// <remarks>
        /// The same content is returned for any content type.
        /// </remarks>
        void IOlapCallbackHandler.PopulateCallbackContent(HtmlTextWriter output, string contentType) {
            if (OlapManager == null || !OlapManager.IsConnected || !Visible) {
                return;
            }

            this.OnPreRender(EventArgs.Empty);

            // Cause the entire HTML content for the control to be output into the
            // callback payload.
            this.Render(output);

            // Now queue JavaScript to tell the client that the content for the
            // control has been updated.
            CallbackManager.ExecuteClientScript("OlapChartCds.Handle( " + this.ClientID + " );");
            CallbackManager.FlushInto(OlapManager);
        }
        #endregion  // IOlapCallbackHandler members

        #region IToolbarClient

        #region ToolbarClientID
        string Dundas.Olap.Manager.IToolbarClient.ToolbarClientID {
            get { return this.ClientID; }
        }    // ToolbarClientID
        #endregion
        #region Commands
        System.Collections.Generic.IEnumerable<Manager.ICommand> Manager.IToolbarClient.Commands {
            get { return ((Dundas.Olap.Manager.IToolbarClient)ToolbarSettings).Commands; }
        }    // Commands
        #endregion
        #region GroupOrderBase
        int Manager.IToolbarClient.GroupOrderBase {
            get { return ToolbarSettings.GroupPriority; }
        }    // Group order base
        #endregion
        #region IsChanged
        bool Dundas.Olap.Manager.IToolbarClient.IsChanged {
            get { return ((Dundas.Olap.Manager.IToolbarClient)ToolbarSettings).IsChanged; }
            set { ((Dundas.Olap.Manager.IToolbarClient)ToolbarSettings).IsChanged = value; }
        }
        #endregion

        #endregion // IToolbarClient

        #region IOlapConditionalCallbackHandler members
        /// <summary>
        /// Determines if callback content should be populated.
        /// </summary>
        /// <returns>A value indicating if a callback should or should not be returned.</returns>
        bool IOlapConditionalCallbackHandler.ShouldPopulateCallbackContent() {
            return (OlapManager != null && (invalidate || OlapManager.IsStateChanged(OlapManagerState.SelectionContext)));
        }
        #endregion

        #region ResetColorTable
        /// <summary>
        /// Resets color table
        /// </summary>
        internal override void ResetColorTable() {
            this.seriesColorTable.Clear();
        }
        #endregion
        #region ISupportsLocalization Members

        #region SaveLocalization(..)
        /// <summary>
        /// Saves the localization information for the OlapChart Control.
        /// </summary>
        /// <param name="dialogs">XmlElement used to store dialog box information.</param>
        /// <remarks>All chart-specific localization is stored in the dialog boxes.</remarks>
        public void SaveLocalization(System.Xml.XmlElement dialogs) {
            ArrayList properties = new ArrayList();
            ChartHitContext hitContext = new ChartHitContext();
            hitContext.HitElementType = ContextElementType.Any;

            // Need to disable the chart, otherwise rendering the dialogs
            // may cause exceptions in some cases.

            bool chartEnabled = this.Enabled;
            this.Enabled = false;

            object[] serviceObjs = new object[] { this };		// create our service(s) array

#pragma warning disable 219

            // Create temporary series to ensure that specific child controls can be saved correctly.
            Dundas.Olap.WebUIControls.Series tempSeries = new Dundas.Olap.WebUIControls.Series();
            this.Series.Add(tempSeries);

            bool turnedValOff = Page.EnableEventValidation;
            using (Dundas.Olap.WebUIControls.Ajax.ASP.PropertyPages pp = new Dundas.Olap.WebUIControls.Ajax.ASP.PropertyPages()) {
                pp.ID = this.ID + "LocalizationControl";
                pp.InitializeAsUserControl(null);
                pp.SetContext(this, serviceObjs, "");

                using (StringHtmlWriter tempWriter = new StringHtmlWriter()) {
                    pp.RenderControl(tempWriter);
                }

                CallbackManager.InitOutputBuffer(false);
                string CultureCollection = string.Format(CultureInfo.InvariantCulture, WebUiHelper.GetInstance().CultureXmlPath, WebUiHelper.GetInstance().CurrentCulture.Name);

                string mapPath = HttpContext.Current.Server.MapPath(CultureCollection);

                //this will save the PP class for our chart.
                WebUiHelper.GetInstance().SaveControl(dialogs, pp);

                Ajax.ASP.ColorSelectorDlg cDlg = new Dundas.Olap.WebUIControls.Ajax.ASP.ColorSelectorDlg();
                cDlg.InitializeAsUserControl(null);
                using (StringHtmlWriter tempWriter = new StringHtmlWriter()) {
                    cDlg.RenderControl(tempWriter);
                }
                Ajax.ASP.FontSelectDlg fDlg = new Dundas.Olap.WebUIControls.Ajax.ASP.FontSelectDlg();
                fDlg.InitializeAsUserControl(null);
                using (StringHtmlWriter tempWriter = new StringHtmlWriter()) {
                    fDlg.RenderControl(tempWriter);
                }

                WebUiHelper.GetInstance().SaveControl(dialogs, cDlg);
                WebUiHelper.GetInstance().SaveControl(dialogs, fDlg);
            }

            // Need to remove it we don't need this series any more
            this.Series.Remove(tempSeries);
            this.Enabled = chartEnabled;

        }
        #endregion

        #region Parameters
        ControlLocalizationSetup _params;
        
        /// <summary>
        /// Store parameters used for explicit control initialization.
        /// </summary>
        /// <remarks>Used to store any parameters that need to be passed during designtime control initialization in Visual Studio.NET.</remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dundas.Olap.Manager.LocalizationParams Parameters {
            get {
                if (_params == null)
                    _params = new ControlLocalizationSetup();

                return _params;
            }
        }
        #endregion
        #endregion
    }
    #endregion
}// namespace
#endregion
