namespace Dundas.Olap.WebUIControls
{
    #region Using directives
    
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Xml;

    using Dundas.Olap;
    using Dundas.Olap.Manager;

    using Dundas.Olap.WebUIControls.Dialogs;
    using System.IO;
    using ChartCommands;

    #endregion

    /// <summary>
    /// This control represents a list of OLAP reports. This control works with the OlapManager
    /// to switch between OLAP reports.
    ///	Setup:
    ///     1) create OlapManager and OlapReport objects
    ///     2) initialize OlapReports property of the OlapManager
    ///     3) set OlapManager property of this control to the manager created in (1)
    /// Using:
    ///     User can select a report from the page olap cube report list and user can
    ///     easily switch between reports. Also when user changes report in the list
    ///     the list gets updated and renders a new values.
    /// </summary>
    [
    ToolboxBitmap(typeof(OlapReportList), "OLAP-ReportList.ico"),
    ToolboxData("<{0}:OlapReportList runat=\"server\"></{0}:OlapReportList>"),
    Designer(typeof(OlapManagerSiteDesigner))
    ]
    public class OlapReportList : WebControl, IPostBackEventHandler, IOlapCallbackHandler, IOlapConditionalCallbackHandler, ILocalizableControl
    {
        #region Private fields
        internal ListBox reportListBox = null;
        OlapReportListToolBar _toolbar = null;
        private string _caption = "OLAP Reports:";

        private TableCell _cellReportList = null;
        private OlapManager _olapMgr = null;
        private string _olapMgrControlID = string.Empty;
        private bool _verticalLayout = true;
        #endregion //Private fields

        #region OlapReportList

        /// <summary>
        /// Constructor. Creates controls.
        /// </summary>
        public OlapReportList()
            : base(HtmlTextWriterTag.Table)
        {
            this.reportListBox = new ListBox();
            this._toolbar = new OlapReportListToolBar();
            this._toolbar.SetReportList(this);
            this.Attributes["cellSpacing"] = "1";
            this.Attributes["cellPadding"] = "1";

            this.EnableViewState = false;
        }
        #endregion //OlapReportList

        #region ID
        /// <summary>
        /// Gets or sets the control ID.
        /// </summary>
        public override string ID
        {
            get
            {
                return base.ID;
            }
            set
            {
                base.ID = value;
            }
        }
        #endregion //ID

        #region Caption

        /// <summary>
        /// Gets or sets the caption. This is the text that is rendered above the report
        /// list box.
        /// </summary>
        public string Caption
        {
            get
            {
                return this._caption;
            }
            set
            {
                this._caption = value;
            }
        }
        #endregion //Caption

        #region OlapManager

        /// <summary>
        /// Gets or sets the olap manager.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the Olap Manager object.")]
        [Browsable(false)]
        public virtual OlapManager OlapManager
        {
            get
            {
                if (this._olapMgr == null && this.OlapManagerID != string.Empty && NamingContainer != null)
                {
                    this._olapMgr = (OlapManager)OlapHelpers.FindControlOrField(NamingContainer, this.OlapManagerID);
                }

                return this._olapMgr;
            }

            set
            {
                if (this._olapMgr != null)
                {
                    this._olapMgr.UnRegisterCallBackControl(this);
                }

                this._olapMgr = value;

                if (this._olapMgr != null)
                {
                    this._olapMgr.RegisterCallBackControl(this);
                }

                this._toolbar.OlapManager = value;
            }
        }

        #endregion //OlapManager



        #region OlapManagerID
        /// <summary>
        /// Gets or sets the ID of Olap Manager object.
        /// </summary>
        [Description("Gets or sets the ID of Olap Manager object.")]
        [TypeConverter(typeof(OlapManagerNameConverter))]
        public string OlapManagerID
        {
            get
            {
                //In design mode, fall back to the default olap manager ID
                if (this._olapMgrControlID == string.Empty && Site != null && Site.DesignMode)
                {
                    return "OlapManager1";
                }
                return this._olapMgrControlID;
            }
            set
            {
                this._toolbar.OlapManagerID = value;

                if (this._olapMgrControlID != value)
                {
                    OlapManager = null;	// also unregisters any registered client-events handlers...
                    this._olapMgrControlID = (value == null) ? string.Empty : value;
                    if (this._olapMgrControlID != string.Empty && NamingContainer != null)
                    {
                        OlapManager = (OlapManager)OlapHelpers.FindControlOrField(NamingContainer, this._olapMgrControlID);
                    }
                }
            }
        }


		/// <summary>
		/// Gets a value indicating whether the OlapManagerID should be serialized by VS designer.
		/// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeOlapManagerID()
        {
            if (this._olapMgrControlID == "OlapManager1")
            {
                return false;
            }
            else if ( this._olapMgrControlID.Length == 0 )
            {
                return false;
            }

			return true;
        }


        #endregion OlapManagerID


        #region AllowReportSaving

        /// <summary>
        /// Gets or sets a flag that indicates if a report can be saved 
        /// from the control UI.
        /// </summary>
        [Description("Gets or sets a flag that indicates if a report can be saved " +
                      "from the control UI.")]
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        public bool AllowReportSaving
        {
            get
            {
                return this._toolbar.AllowReportSaving;
            }
            set
            {
                this._toolbar.AllowReportSaving = value;
                this.ChildControlsCreated = false;
            }
        }
        #endregion //AllowReportSaving

        #region AllowReportLoading

        /// <summary>
        /// Gets or sets a flag that indicates if a report can be loaded 
        /// from the control UI.
        /// </summary>
        [Description("Gets or sets a flag that indicates if a report can be loaded " +
                      "from the control UI.")]
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        public bool AllowReportLoading
        {
            get
            {
                return this._toolbar.AllowReportLoading;
            }
            set
            {
                this._toolbar.AllowReportLoading = value;
                this.ChildControlsCreated = false;
            }
        }
        #endregion //AllowReportLoading


        #region AllowReportAdding

        /// <summary>
        /// Gets or sets a flag that indicates if a report can be added from the control UI.
        /// </summary>
        [Description("Gets or sets a flag that indicates if a report can be added from the control UI.")]
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        public bool AllowReportAdding
        {
            get
            {
                return this._toolbar.AllowReportAdding;
            }
            set
            {
                this._toolbar.AllowReportAdding = value;
                this.ChildControlsCreated = false;
            }
        }
        #endregion //AllowReportAdding


        #region AllowReportRemoving

        /// <summary>
        /// Gets or sets a flag that indicates if a report can be deleted from the control UI.
        /// </summary>
        [Description("Gets or sets a flag that indicates if a report can be deleted from the control UI.")]
        [DefaultValue(true)]
        public bool AllowReportRemoving
        {
            get
            {
                return this._toolbar.AllowReportRemoving;
            }
            set
            {
                this._toolbar.AllowReportRemoving = value;
                this.ChildControlsCreated = false;
            }
        }
        #endregion //AllowReportRemoving

        #region AllowReportRenaming

        /// <summary>
        /// Gets or sets a flag that indicates if a report can be renamed from the control UI.
        /// </summary>
        [Description("Gets or sets a flag that indicates if a report can be renamed from the control UI.")]
        [DefaultValue(true)]
        public bool AllowReportRenaming
        {
            get
            {
                return this._toolbar.AllowReportRenaming;
            }
            set
            {
                this._toolbar.AllowReportRenaming = value;
                this.ChildControlsCreated = false;
            }
        }
        #endregion //AllowReportRenaming

        #region AllowReportReverting
        /// <summary>
        /// Gets or sets a flag that indicates if a report can be reverted to original from 
        /// the control UI.
        /// </summary>
        [Description("Gets or sets a flag that indicates if a report can be reverted to original from " +
                      "the control UI.")]
        [DefaultValue(true)]
        public bool AllowReportReverting
        {
            get
            {
                return this._toolbar.AllowReportReverting;
            }
            set
            {
                this._toolbar.AllowReportReverting = value;
                this.ChildControlsCreated = false;
            }
        }
        #endregion //AllowReportReverting

        #region Rows
        /// <summary>
        /// Gets or sets the number of displayed ReportList Rows.
        /// </summary>
        [Description("Gets or sets a flag that indicates if a toolbar with report list " +
                      "manipulation buttons should be shown on top of the report list.")]
        [DefaultValue(true)]
        public int Rows
        {
            get
            {
                return this.reportListBox.Rows;
            }
            set
            {
                this.reportListBox.Rows = value;
                this.ChildControlsCreated = false;
            }
        }
        #endregion //Rows

        #region ShowToolbar

        /// <summary>
        /// Gets or sets a flag that indicates if a toolbar with report list manipulation buttons
        /// should be shown on top of the report list.
        /// </summary>
        [Description("Gets or sets a flag that indicates if a toolbar with report list " +
                      "manipulation buttons should be shown on top of the report list.")]
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        public bool ShowToolbar
        {
            get
            {
                if (ViewState["ShowToolbar"] == null)
                {
                    return true;
                }

                return (bool)ViewState["ShowToolbar"];
            }

            set
            {
                ViewState["ShowToolbar"] = value;
                this.ChildControlsCreated = false;
            }
        }
        #endregion //ShowToolbar

        #region EnableViewState
        /// <summary>
        /// Gets or sets a value that indicates whether the server control persists its 
        /// view state, and the view state of any child controls it contains, to the 
        /// requesting client.
        /// </summary>
        [DefaultValue(false)]
        public override bool EnableViewState
        {
            get
            {
                return base.EnableViewState;
            }
            set
            {
                base.EnableViewState = value;
            }
        }
        #endregion //EnableViewState

        #region Enabled
        /// <summary>
        /// Gets or sets a value indicating whether the control and its report list 
        /// and toolbar are enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;

                this.reportListBox.Enabled = value;
                this._toolbar.Enabled = value;
            }
        }
        #endregion //Enabled

        #region VerticalLayout

        /// <summary>
        /// Determines the report list and toolbar layout. 
        /// </summary>
        [Description("Determines the report list and toolbar layout.")]
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        [Browsable(true)]
        public bool VerticalLayout
        {
            get
            {
                return this._verticalLayout;
            }

            set
            {
                this._verticalLayout = value;
            }
        }
        #endregion //VerticalLayout

        #region Width
        /// <summary>
        /// Gets or sets the width of the control and its list box.
        /// </summary>
        public override Unit Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
                SetWidth();
            }
        }
        #endregion //Width

        #region Controls
        /// <summary>
        /// Needs to make sure that we ensure child control tree.
        /// </summary>
        public override System.Web.UI.ControlCollection Controls
        {
            get
            {
                this.EnsureChildControls();
                return base.Controls;
            }
        }
        #endregion //Controls



        #region DoPostback
        private void doPostback(string eventSource)
        {
            if (this.OlapManager != null &&
                this.OlapManager.DataProvider != null)
            {
                // Find specified report
                OlapReport report = GetReportByName(eventSource);

                // Set it as current report
                if (report != null)
                {
                    this.OlapManager.SetCurrentOlapReport(report);
                }
            }
        }
		#endregion DoPostback

        #region CreateChildControls
        /// <summary>
        /// Creates the child controls: the toolbar and the report list cell.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.reportListBox.ID = this.UniqueID + "_reportList";
            this._toolbar.ID = this.UniqueID + "_toolbar";

            _toolbar.Site = this.Site;
            reportListBox.Site = this.Site;

            TableRow tr = null;
        
            if (this.VerticalLayout == true)
            {
                if (this.ShowToolbar == true)
                {
                    if (this.AllowReportAdding == true||
                        this.AllowReportRemoving == true ||
                        this.AllowReportRenaming == true ||
                        this.AllowReportReverting == true ||
                        this.AllowReportSaving == true ||
                        this.AllowReportLoading == true)
                    {
                        tr = new TableRow();
                        this.Controls.Add(tr);
                        TableCell cellToolBar = new TableCell();
                        tr.Cells.Add(cellToolBar);
                        cellToolBar.Controls.Add(this._toolbar);
                        this._toolbar.BorderColor = Color.LightSteelBlue;
                        this._toolbar.BorderStyle = BorderStyle.Solid;
                        this._toolbar.BorderWidth = (Unit)1;
                        if (this.Width != Unit.Empty)
                        {
                            _toolbar.Width = new Unit("100%");
                        }
                    }
                }

                TableRow tr2 = new TableRow();
                this.Controls.Add(tr2);
                TableCell cell = new TableCell();
                cell.HorizontalAlign = HorizontalAlign.Left;
                tr2.Cells.Add(cell);
                this._cellReportList = cell;
            }
            else
            {
                tr = new TableRow();
                this.Controls.Add(tr);
                TableCell cell = new TableCell();
                cell.HorizontalAlign = HorizontalAlign.Left;
                tr.Cells.Add(cell);
                this._cellReportList = cell;

                if (this.ShowToolbar == true)
                {
                    if (this.AllowReportAdding == true ||
                       this.AllowReportRemoving == true ||
                       this.AllowReportRenaming == true ||
                       this.AllowReportReverting == true ||
                       this.AllowReportSaving == true ||
                       this.AllowReportLoading == true)
                    {
                        TableCell cellToolBar = new TableCell();
                        tr.Cells.Add(cellToolBar);
                        cellToolBar.Controls.Add(_toolbar);
                        cellToolBar.Width = new Unit(24, UnitType.Pixel);
                    }
                }
            }


            if (this.OlapManager != null)
            {
                this.reportListBox.Attributes["onkeyup"] =
                    OlapManager.GetCallbackEventReference(this, "\'+event.keyCode+\'", "onOlapReportListKeyUp");
                // Choosing a report in the list makes it the current one.
                this.reportListBox.Attributes["onchange"] =
                    OlapManager.GetCallbackEventReference(this, "'+this.value+'", OlapReportListToolBar.ReportControls);
            }

            SetWidth();

            this.reportListBox.CssClass = CssClass;
        }
        #endregion //CreateChildControls

        /// <summary>
        /// Sets the width.
        /// </summary>
        private void SetWidth()
        {
            if (Width != Unit.Empty)
            {
                if (this.VerticalLayout == true)
                {
                    this.reportListBox.Width = this.Width;
                }
                else
                {
                    this.reportListBox.Width = this.Width;
                }
            }

        }

        #region RefreshReportList
        /// <summary>
        /// Updates the current report projects list.
        /// </summary>
        private void RefreshReportList()
        {
            this.reportListBox.Items.Clear();
	
            if (this.OlapManager != null &&
                this.OlapManager.DataProvider != null)
            {
                foreach (OlapReport report in this.OlapManager.OlapReports)
                {
                    ListItem listItem = new ListItem(report.Name, report.Name);
                    listItem.Attributes.Add("name", report.Name);
                    this.reportListBox.Items.Add(listItem);
                }

                string selectedValue = this.OlapManager.CurrentOlapReport.Name;
                if (this.reportListBox.Items.FindByValue(selectedValue) != null)
                {
                    this.reportListBox.Items.FindByValue(selectedValue).Selected = true;
                }
            }
        }
        #endregion //RefreshReportList

        #region OnInit
        /// <summary>
        /// Raises the Init event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit (e);

            if (this.OlapManager != null )
            {
                this.OlapManager.LocalizationManager.RegisterLocalizableControl(this);
            }
        }
        #endregion //OnInit

        #region OnLoad
        /// <summary>
        /// Raises the Load event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            OlapHelpers.InitializePage(this.Page);

            if (this.OlapManager != null )
            {
                this.OlapManager.RegisterCallBackControl(this);
            }
            
        }
        #endregion //OnLoad

		/// <summary>
		/// Raises the pre-render event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            EnsureChildControls();
         
            if (Utils.IsInDesignMode(this) == false)
            {
                RefreshReportList();
            }
            else
            {
                reportListBox.Items.Add("* Olap Report List *");
            }

            reportListBox.Font.CopyFrom(this.Font);

            if (Height != Unit.Empty)
            {
                if (Height.Type == UnitType.Pixel)
                {
                    reportListBox.Height = (Unit)Math.Max(0, (int)Height.Value - 26);
                }
                else
                {
                    _cellReportList.Height = new Unit("100%");
                    reportListBox.Height = new Unit("100%");
                }
            }

            this._cellReportList.Controls.Clear();
            this._cellReportList.Controls.Add(Utils.RenderToLiteral(this.reportListBox));

            base.OnPreRender(e);

            if (this.OlapManager == null)
            {
                return;
            }

            if (this._toolbar.Controls.Count == 0)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (TextWriter tw = new StreamWriter(ms))
                    {
                        HtmlTextWriter hw = new HtmlTextWriter(tw);
                        this._toolbar.RenderControl(hw);
                    }
                }
            }

            this.OlapManager.LocalizationManager.LoadControl(this);
        }

        /// <summary>
        /// Renders control HTML markup content to the specified client 
        /// stream.
        /// </summary>
        /// <param name="writer">The client stream that content should be written to.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            if (Utils.IsInDesignMode(this) == true)
            {
                this.ChildControlsCreated = false;
                EnsureChildControls();
                OnPreRender(EventArgs.Empty);
            }

            Utils.FlushPendingLists();

            if (this.Page != null && this.Page.IsCallback == true)
            {
                this.OnPreRender( EventArgs.Empty );
            }

            base.Render(writer);

            if (Utils.IsInDesignMode(this) == true)
            {
                // Don't need to keep child controls after rendering them in design-mode, they
                // are regenerated and re-added at design-time anyway.
                reportListBox.Items.Clear();
            }
        }
        #region RaisePostBackEvent
        /// <summary>
        /// Raise postback event for report list item click.
        /// </summary>
        /// <param name="eventArgument">The event argument.</param>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            EnsureChildControls();

            if( eventArgument.StartsWith( "Toolbar_" ) == true )
            {
                ( ( IPostBackEventHandler )_toolbar ).RaisePostBackEvent( eventArgument.Replace( "Toolbar_", "" ) );
            }
            else
            {
                if (this.Page.IsCallback == true)
                {
                    this.doPostback(eventArgument);
                }
                else
                {
                    this.doPostback(Page.Request[this.UniqueID + "_reportList"]);
                }
            }
        }
        #endregion //RaisePostBackEvent

        #region PopulateCallbackContent
        /// <summary>
        /// Renders the callback content.
        /// </summary>
        /// <param name="output">The HtmlTextWriter output stream to write out the content to.</param>
        /// <param name="contentType">Type of the content to render (ignored for this control since this is a simple control implementation).</param>
        void IOlapCallbackHandler.PopulateCallbackContent(HtmlTextWriter output, string contentType)
        {
            OnPreRender(EventArgs.Empty);
            
            if (this.Page != null && this.Page.Server != null)
            {
                // render a simple xml string to the output, manually styled
                //  for faster browser processing...
                foreach (ListItem item in this.reportListBox.Items)
                {
                    output.Write("<olapreport value=\"{0}\" caption=\"{1}\" selected=\"{2}\" />",
                        this.Page.Server.UrlEncode(item.Value),
                        this.Page.Server.UrlEncode(item.Text),
                        item.Selected.ToString().ToLower());
                }
            }
            else
            {
                // render a simple xml string to the output, manually styled
                //  for faster browser processing...
                foreach (ListItem item in this.reportListBox.Items)
                {
                    output.Write("<olapreport value=\"{0}\" caption=\"{1}\" selected=\"{2}\" />",
                        item.Value,
                        item.Text,
                        item.Selected.ToString().ToLower());
                }
            }
        }
        #endregion //PopulateCallbackContent

        #region IOlapConditionalCallbackHandler Members
        /// <summary>
        /// Determines a value indicating whether to send the callback content or not.
        /// </summary>
        /// <returns>True to send the callback content, false to not send anything.</returns>
        bool IOlapConditionalCallbackHandler.ShouldPopulateCallbackContent()
        {
           return ( ( this.OlapManager != null ) && 
                ( this.OlapManager.IsStateChanged( OlapManagerState.OlapReportCollection ) ) );
        }
        #endregion

        #region Private
        #region GetReportByName
        /// <summary>
        /// Gets a report by name
        /// </summary>
        /// <param name="name">Name of the report</param>
        /// <returns>OlapReport with given Name</returns>
        private OlapReport GetReportByName(string name)
        {
            foreach (OlapReport report in this.OlapManager.OlapReports)
            {
                if (report.Name == name)
                    return report;
            }

            return null;
        }
        #endregion //GetReportByName
        #endregion //Private

        #region ILocalizableControl Members
        /// <summary>
        /// Gets the localization manager specific parameters.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public LocalizationParams Parameters
        {
            get
            {
                return new ReportListLocalizationParams();
            }
        }

        /// <summary>
        /// Saves the custom properties via the localization manager.
        /// </summary>
        /// <param name="dialogs">The XML element that receives the localization data.</param>
        public void SaveLocalization(XmlElement dialogs)
        {
            if (this.OlapManager == null)
            {
                return;
            }

            EnsureChildControls();

            using (MemoryStream ms = new MemoryStream())
            {
                TextWriter tw = new StreamWriter(ms);
                HtmlTextWriter hw = new HtmlTextWriter(tw);
                this._toolbar.RenderControl(hw);
            }

            this.OlapManager.LocalizationManager.SaveControl(dialogs, this);

            {
                Controls_RenameReportDlg dlg = new Controls_RenameReportDlg();
                dlg.SetOlapManager(this.OlapManager);

                using (MemoryStream ms = new MemoryStream())
                {
                    dlg.InitializeAsUserControl(null);
                    TextWriter tw = new StreamWriter(ms);
                    HtmlTextWriter hw = new HtmlTextWriter(tw);
                    dlg.RenderControl(hw);
                }

                this.OlapManager.LocalizationManager.SaveControl(dialogs, dlg);
            }

            {
                Controls_LoadReportsDlg dlg = new Controls_LoadReportsDlg();
                dlg.SetOlapManager(this.OlapManager);

                using (MemoryStream ms = new MemoryStream())
                {
                    dlg.InitializeAsUserControl(null);
                    TextWriter tw = new StreamWriter(ms);
                    HtmlTextWriter hw = new HtmlTextWriter(tw);
                    dlg.RenderControl(hw);
                }

                this.OlapManager.LocalizationManager.SaveControl(dialogs, dlg);
            }
        }
        #endregion
    }

    /// <summary>
    /// This class exists to be a serializable description of all localizable parameters for the OLAP report list control.
    /// </summary>
    public class ReportListLocalizationParams : LocalizationParams
    {
        /// <summary>
        /// This basic method call fills in all the expected parameters for the olap report list class.
        /// </summary>
        public ReportListLocalizationParams()
            : base()
        {
            //OlapReportList Caption
            base.ControlClassNames.Add(typeof(OlapReportList));
            ArrayList items = new ArrayList();
            items.Add("Caption");
            base.ClassPropertyHash.Add(typeof(OlapReportList), items);

            //System.Web.UI.WebControls.Image ToolTip
            items = new ArrayList();
            items.Add("ToolTip");
            base.ClassPropertyHash.Add(typeof(System.Web.UI.WebControls.Image), items);

            //OlapReportListToolBar properties
            items = new ArrayList();
            items.Add("cssImage");
            items.Add("cssImageHover");
            base.ClassPropertyHash.Add(typeof(OlapReportListToolBar), items);

            //add our class names to the supported serialization list
            base.DataSerializable.Add(typeof(OlapReportList).Name);

            //add our value types to the serializable values list
            base.SerializableTypes.Add(typeof(OlapReportListToolBar));
            base.SerializableTypes.Add(typeof(System.Web.UI.WebControls.Image));

            //add types that need to be rendered out here
            base.ControlClassNames.Add(typeof(OlapReportListToolBar));
 
            base.ControlClassNames.Add(typeof(Controls_RenameReportDlg));
            base.SerializableTypes.Add(typeof(Controls_RenameReportDlg));

            base.ControlClassNames.Add(typeof(Controls_LoadReportsDlg));
            base.SerializableTypes.Add(typeof(Controls_LoadReportsDlg));
        }
    }
}
