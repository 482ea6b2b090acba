/*
 * Builds one composite OLAP analysis control. It is a table whose first row holds the toolbar. Its
 * second row holds a left pane (report list, cube selector, dimension browser) and a center pane:
 * slicer builder on top, chart or grid with a vertical series builder in the middle, categorical
 * builder at the bottom. The constructor creates all child controls once and gives them a single
 * shared OlapManager. CreateChildControls lays them out in tables and frames and registers the
 * layout pieces in a string-keyed cache, which OnPreRender and UpdatePanelVisibility use to show,
 * hide and size them with pixel arithmetic on Width, Height and the two pane widths. Display flags
 * live in ViewState, which SaveViewState and LoadViewState keep in the Session instead of the
 * page; callbacks go through PopulateCallbackContent, and the Invalidate flag decides through
 * ShouldPopulateCallbackContent whether content is sent.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using StringDecoder = Dundas.Olap.WebUIControls.ClientScripts.StringDecoder;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// OLAP client web control that combines a report list, a cube selector, a dimension browser,
    /// axis builders, a chart, a grid and a toolbar.
    /// </summary>
    [
    ToolboxData("<{0}:OlapClient runat=\"server\" width=\"900px\" height=\"540px\"></{0}:OlapClient>"),
    Designer(typeof(ChartCommands.OlapClientDesigner)),
    ToolboxBitmap(typeof(OlapClient), "OLAP-MainClient.ico")
    ]
    public class OlapClient : WebControl, IOlapCallbackHandler, IToolbarClient, IOlapConditionalCallbackHandler, IPostBackEventHandler 
    {
        #region Constructor

        /// <summary>
        /// Creates the client and all of its child controls.
        /// </summary>
        public OlapClient() : base(HtmlTextWriterTag.Table)
        {
            // Default size and font go through the overridden Width and Height setters, so these
            // parsed values must be pixel units or the constructor throws ArgumentException.
            this.Width = Unit.Parse(StringDecoder.a("ᒢᒟᒙᓙᓡ"));
            this.Height = Unit.Parse(StringDecoder.a("ᒝᒡᒙᓙᓡ"));
            this.Font.Name = StringDecoder.a("ᒽᓊᓑᓘᓖᓊ");
            this.Font.Size = FontUnit.Parse(StringDecoder.a("ᒡᓙᓝ"));

            // A single OlapManager is created here and handed to every child below, so all
            // children work on the same manager instance; CreateChildControls later adds it as the
            // first child control.
            this.olapManager = new OlapManager();
            // Registers this control through the static OlapManager.RegisterCallBackControl method
            // before any child control exists.
            OlapManager.RegisterCallBackControl((WebControl)this);

            // Child controls have their own view state switched off; their sizes and styles are
            // assigned again by the layout methods each time the hierarchy is built.
            this.cubeSelector = new CubeSelector();
            this.cubeSelector.EnableViewState = false;
            this.cubeSelector.OlapManager = this.olapManager;

            this.olapReportList = new OlapReportList();
            this.olapReportList.OlapManager = this.olapManager;
            this.olapReportList.EnableViewState = false;

            this.cubeDimensionBrowser = new CubeDimensionBrowser();
            this.cubeDimensionBrowser.OlapManager = this.olapManager;
            this.cubeDimensionBrowser.EnableViewState = false;

            // builderPanel is the categorical builder in the bottom row, builderFilter the slicer
            // builder in the top row and builderSeries the vertical builder to the right of the
            // chart; the public properties expose them as AxisBuilderCategorical,
            // AxisBuilderSlicer and AxisBuilderSeries.
            this.builderPanel = new AxisBuilder();
            this.builderPanel.AxisType = DataAxisType.Categorical;
            this.builderPanel.OlapManager = this.olapManager;
            this.builderPanel.EnableViewState = false;

            this.builderFilter = new AxisBuilder();
            this.builderFilter.AxisType = DataAxisType.Slicer;
            this.builderFilter.OlapManager = this.olapManager;
            this.builderFilter.EnableViewState = false;

            this.builderSeries = new AxisBuilder();
            this.builderSeries.AxisType = DataAxisType.Series;
            this.builderSeries.OlapManager = this.olapManager;
            this.builderSeries.IsVertical = true;
            this.builderSeries.EnableViewState = false;
            // EnsurePager must run before Pager is read, because the next line dereferences it.
            this.builderSeries.EnsurePager();
            this.builderSeries.Pager.TwoLines = true;

            this.olapChart = new OlapChart();
            this.olapChart.OlapManager = this.OlapManager;
            this.olapChart.EnableViewState = false;
            this.olapChart.ImageUrl = Path.GetDirectoryName(DundasGetResPage.GetCacheRoot()) + StringDecoder.a("ᒘᒬᓑᓊᓛᓝᒹᓒᓌᓈᒌᒼᒮᒺᒑᒜᒙᒙᒕᒜᒒ");

            this.olapToolbar = new OlapToolbar();
            this.olapToolbar.OlapManager = this.OlapManager;

            this.olapGrid = new OlapGrid();
            this.olapGrid.OlapManager = this.OlapManager;
            this.olapGrid.EnableViewState = false;
            this.olapGrid.Visible = false;

            // The grid starts hidden, and this call then reads ShowGrid (false when ViewState has
            // no entry) so that exactly one of grid and chart is visible from the start.
            this.UpdateGridChartVisibility();
            // The toolbar settings object receives this instance and is created only after all
            // child controls exist.
            this.internalToolbarSettings = new OlapClientToolbarSettings(this);

            if (this.OlapManager != null)
            {
                // The handler keeps ShowGrid in step when a report change alters the grid's
                // visibility. The cell-set page size of 50 and the pager flags below apply only to
                // the categorical and series builders; the slicer builder gets no pager here.
                this.olapManager.CurrentOlapReportChanged += new Dundas.Olap.Manager.OlapManager.CurrentOlapReportChangedEventHandler(this.OnCurrentOlapReportChanged);
                this.OlapManager.CellSetPaging.PageSize = 50;
                this.builderPanel.ShowOlapPager = true;
                this.builderSeries.ShowOlapPager = true;
                // EnsurePager is called again after ShowOlapPager is switched on, and TwoLines is
                // set again through the public property, which returns the same builderSeries
                // instance.
                this.builderSeries.EnsurePager();
                this.AxisBuilderSeries.Pager.TwoLines = true;
            }
            // Adds one chart area and one legend each time it runs, so calling it a second time
            // would add another of each.
            this.ApplyDefaultChartAppearance();
        }

        /// <summary>
        /// Synchronizes the grid/chart view when the current report changes.
        /// </summary>
        private void OnCurrentOlapReportChanged(object sender, ReportEventArgs e)
        {
            // True when the grid's actual visibility and the ShowGrid flag disagree, for example
            // grid visible while ShowGrid is false; when they already match nothing happens.
            if (!this.olapGrid.Visible && this.GridShown || this.olapGrid.Visible && !this.GridShown)
            {
                // The flag follows the grid control, not the other way round: with the grid
                // visible ShowGrid becomes true, and its setter reapplies visibility.
                // UpdatePanelVisibility dereferences cached layout cells, so this handler relies
                // on CreateChildControls having run.
                this.ShowGrid = this.olapGrid.Visible;
                this.UpdateShowGridFlag();
                this.UpdatePanelVisibility();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Applies the default chart area, legend and palette to the chart.
        /// </summary>
        private void ApplyDefaultChartAppearance()
        {
            // Primary X-axis grid lines are made transparent, while X2, Y and Y2 grid lines are
            // silver; area and legend share the same border color and shadow offset.
            ChartArea chartArea = new ChartArea();
            Legend legend = new Legend();
            this.olapChart.BackColor = System.Drawing.Color.White;
            this.olapChart.BorderSkin.FrameBackColor = System.Drawing.Color.CornflowerBlue;
            this.olapChart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.CornflowerBlue;
            chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.Transparent;
            chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.Transparent;
            chartArea.AxisX2.MajorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea.AxisX2.MinorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea.AxisY2.MajorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea.AxisY2.MinorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea.BackColor = System.Drawing.Color.White;
            chartArea.BorderColor = System.Drawing.Color.FromArgb(26, 59, 105);
            chartArea.BorderStyle = ChartDashStyle.Solid;
            // The chart area and the legend receive the same fixed name string.
            chartArea.Name = StringDecoder.a("ᒭᓎᓏᓊᓞᓕᓝ");
            chartArea.ShadowOffset = 2;
            this.olapChart.ChartAreas.Add(chartArea);
            legend.BackColor = System.Drawing.Color.White;
            legend.BorderColor = System.Drawing.Color.FromArgb(26, 59, 105);
            legend.Name = StringDecoder.a("ᒭᓎᓏᓊᓞᓕᓝ");
            legend.ShadowOffset = 2;
            this.olapChart.Legends.Add(legend);
            this.olapChart.Palette = ChartColorPalette.Dundas;
            this.olapChart.CallbackManager.GetCallbackMethodReference(StringDecoder.a("ᒩ"), StringDecoder.a(""));
            // The toolbar background is copied from the chart, which was set to White at the top
            // of this method.
            this.olapToolbar.BackColor = this.olapChart.BackColor;
        }

        #endregion

        #region Base Members

        /// <summary>
        /// Assigned once in the constructor and never replaced; there is no setter, so every child
        /// keeps pointing at this same instance.
        /// </summary>
        private OlapManager olapManager;

        /// <summary>
        /// Gets the OlapManager object that is used in the client.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false),
        Description("Gets the OlapManager object that is used in the client.")
        ]
        public OlapManager OlapManager
        {
            get { return this.olapManager; }
        }

        /// <summary>
        /// Gets or sets the DataProvider object that is used in the client.
        /// </summary>
        [
        Browsable(false),
        DefaultValue(null),
        Description("Gets or sets the DataProvider object that is used in the client.")
        ]
        public IDataProvider DataProvider
        {
            // DataProvider and DataProviderID only forward to the shared OlapManager, so setting
            // them here or on OlapManager directly has the same effect.
            get { return this.olapManager.DataProvider; }
            set { this.olapManager.DataProvider = value; }
        }

        /// <summary>
        /// Gets or sets the DataProviderID object that is used in the client.
        /// </summary>
        [
        Browsable(true),
        Description("Gets or sets the DataProviderID object that is used in the client."),
        TypeConverter(typeof(ChartCommands.DataProviderNameConverter)) 
        ]
        public string DataProviderID 
        {
            get { return this.olapManager.DataProviderID; }
            set { this.olapManager.DataProviderID = value; }
        }

        /// <summary>
        /// Designer support.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public bool ShouldSerializeDataProviderID()
        {
            // The designer skips DataProviderID in markup when the ID equals one fixed name or is
            // empty; any other value is serialized.
            string dataProviderID = this.olapManager.DataProviderID;
            if (dataProviderID.Equals(StringDecoder.a("ᒷᓘᓝᒼᓎᓝ"))) 
            {
                return false;
            }
            if (dataProviderID.Length == 0) 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tables based on child controls does not need to maintain ViewState.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override bool EnableViewState 
        {
            // Reads pass through to the base, but assignments are discarded, so neither markup nor
            // code can change whether this control saves view state.
            get 
            {
                return base.EnableViewState;
            }
            set 
            {}
        }

        /// <summary>
        /// Gets or sets the DimensionBrowser width in pixels (measured to the left of the chart).
        /// </summary> 
        [
        DefaultValue("220px"),
        Category("Layout"),
        Description("Gets or sets the DimensionBrowser width in pixels (measured to the left of the chart).")
        ]
        public Unit DimensionBrowserWidth 
        {
            get 
            {
                // Stored in this control's ViewState, which SaveViewState keeps in the Session;
                // with no stored entry the getter returns 220 pixels.
                object result = this.ViewState[StringDecoder.a("ᒭᓒᓖᒫᓛᓀᓒᓍᓝᓑ")];
                if (result != null) return (Unit)result;
                return new Unit("220px");

            }
            set 
            {
                // Layout code subtracts Value directly from other pixel counts, so only pixel
                // units are accepted; any other unit throws before ViewState is touched, leaving
                // the previous width in place.
                if (value.Type != UnitType.Pixel) 
                {
                    throw new ArgumentException(StringDecoder.a("ᒽᓑᓒᓜᒉᓍᓒᓖᓎᓗᓜᓒᓘᓗᒉᓖᓞᓜᓝᒉᓋᓎᒉᓒᓗᒉᓙᓒᓡᓎᓕᓜ"));
                }
                this.ViewState[StringDecoder.a("ᒭᓒᓖᒫᓛᓀᓒᓍᓝᓑ")] = value;
            }
        }

        /// <summary>
        /// Gets or sets the SeriesBuilder width in pixels (measured to the right of the chart).
        /// </summary>
        [
        DefaultValue("140px"),
        Category("Layout"),
        Description("Gets or sets the SeriesBuilder width in pixels (measured to the right of the chart).")
        ]
        public Unit SeriesBuilderWidth 
        {
            get 
            {
                // Defaults to 140 pixels. GetChartWidth and UpdatePanelVisibility subtract this
                // value plus 2 from the center width, and the series builder itself gets this
                // value minus 12.
                object result = this.ViewState[StringDecoder.a("ᒼᓎᓛᒫᓕᓍᓀᓒᓍᓝᓑ")];
                if (result != null) return (Unit)result;
                return new Unit("140px");

            }
            set 
            {
                // Same pixel-only rule as DimensionBrowserWidth, checked before the value is
                // stored.
                if (value.Type != UnitType.Pixel) 
                {
                    throw new ArgumentException(StringDecoder.a("ᒽᓑᓒᓜᒉᓍᓒᓖᓎᓗᓜᓒᓘᓗᒉᓖᓞᓜᓝᒉᓋᓎᒉᓒᓗᒉᓙᓒᓡᓎᓕᓜ"));
                }
                this.ViewState[StringDecoder.a("ᒼᓎᓛᒫᓕᓍᓀᓒᓍᓝᓑ")] = value;
            }
        }

        /// <summary>
        /// Gets or sets the control width in pixels.
        /// </summary>
        [
        Category("Layout"),
        DefaultValue("960px"),
        Description("Gets or sets the control width in pixels.")
        ]
        public override Unit Width 
        {
            get 
            {
                return base.Width;
            }
            set 
            {
                // Width feeds GetChartWidth, BuildPanel1 and the toolbar width as a raw pixel
                // count, so percentage or point values are rejected.
                if (value.Type != UnitType.Pixel) 
                {
                    throw new ArgumentException(StringDecoder.a("ᒽᓑᓒᓜᒉᓍᓒᓖᓎᓗᓜᓒᓘᓗᒉᓖᓞᓜᓝᒉᓋᓎᒉᓒᓗᒉᓙᓒᓡᓎᓕᓜ"));
                }
                base.Width = value;
            }
        }

        /// <summary>
        /// Gets or sets the control height in pixels.
        /// </summary>
        [
        Category("Layout"),
        DefaultValue("480px"),
        Description("Gets or sets the control height in pixels.")
        ]
        public override Unit Height 
        {
            get 
            {
                return base.Height;
            }
            set 
            {
                // Height becomes pixel arithmetic in GetControlHeights, GetAxisAvailableHeight and
                // GetControlCacheMaxHeight, hence the same pixel-only check.
                if (value.Type != UnitType.Pixel) 
                {
                    throw new ArgumentException(StringDecoder.a("ᒽᓑᓒᓜᒉᓍᓒᓖᓎᓗᓜᓒᓘᓗᒉᓖᓞᓜᓝᒉᓋᓎᒉᓒᓗᒉᓙᓒᓡᓎᓕᓜ"));
                }
                base.Height = value;
            }
        }

        /// <summary>
        /// The DimensionBrowser style.
        /// </summary>
        [
        Category("Appearance"),
        Description("The DimensionBrowser style."),
        PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
        MergableProperty(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public DimensionBrowserStyle DimensionBrowserStyle 
        {
            get 
            {
                // The style objects behind DimensionBrowserStyle, AxisBuilderStyle and FrameStyle
                // are copied into the child controls while the layout is built, so later changes
                // appear only after the child controls are created again.
                return this.DimensionBrowserStyleStorage;
            }
        }

        /// <summary>
        /// The style of all axis builders.
        /// </summary>
        [
        Category("Appearance"),
        Description("The style of all axis builders."),
        PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
        MergableProperty(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public AxisBuilderStyle AxisBuilderStyle
        {
            get 
            {
                return this.AxisBuilderStyleStorage;
            }
        }

        private OlapToolbarAppearanceStyle olapToolbarAppearanceStyle;

        /// <summary>
        /// Represents the style of the toolbar in the OLAP Client.
        /// </summary>
        [ 
        MergableProperty(false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
        PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty), 
        Category("Appearance"), 
        Description("Represents the style of the toolbar in the OLAP Client.")
        ]
        public OlapToolbarAppearanceStyle ToolbarStyle
        {
            get
            {
                // Created on first access and bound to the toolbar instance; later reads return
                // the same object.
                if (this.olapToolbarAppearanceStyle == null) 
                {
                    this.olapToolbarAppearanceStyle = new OlapToolbarAppearanceStyle(this.olapToolbar);
                }
                return this.olapToolbarAppearanceStyle;
            }
        }

        /// <summary>
        /// The style of decorative frames with labels.
        /// </summary>
        [
        MergableProperty(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
        Category("Appearance"),
        Description("The style of decorative frames with labels.")
        ]
        public FrameStyle FrameStyle
        {
            get 
            {
                return this.FrameStyleStorage;
            }
        }
        #endregion

        #region Olap UI controls

        /// <summary>
        /// The number of rows displayed in the OlapReportList control.
        /// </summary>
        [
        MergableProperty(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Category("Appearance"),
        Description("The number of rows displayed in the OlapReportList control.")
        ]
        public int ReportListRows 
        {
            // The row count lives on the report list, not in this control's ViewState;
            // GetControlCacheMaxHeight multiplies it by the computed line height.
            get { return this.olapReportList.Rows;  }
            set { this.olapReportList.Rows = value; }
        }

        private OlapReportList olapReportList;

        /// <summary>
        /// Gets the Olap Report list control.
        /// </summary>
        [
        // Designer
        Browsable(false),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        // Description
        Description("Gets the Olap Report list control.")
        ]
        public OlapReportList OlapReportList
        {
            get { return this.olapReportList; }
        }

        private CubeSelector cubeSelector;

        /// <summary>
        /// Gets the Olap Cube selector control.
        /// </summary>
        [
        // Designer
        Browsable(false),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        // Description
        Description("Gets the Olap Cube selector control.")
        ]
        public CubeSelector CubeSelector
        {
            get { return this.cubeSelector; }
        }

        private CubeDimensionBrowser cubeDimensionBrowser;
        /// <summary>
        /// Gets the Olap cube dimensions browser tree control.
        /// </summary>
        [
        // Designer
        Browsable(false),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        // Description
        Description("Gets the Olap cube dimensions browser tree control.")
        ]
        public CubeDimensionBrowser CubeDimensionBrowser
        {
            get { return this.cubeDimensionBrowser; }
        }

        /// <summary>
        /// Categorical builder, placed in the bottom row of the center table.
        /// </summary>
        private AxisBuilder builderPanel;

        /// <summary>
        /// Gets the categorical axis builder control that is used in the client.
        /// </summary>
        [
        // Designer
        Browsable(false),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        // Description
        Description("Gets the categorical axis builder control that is used in the client.")
        ]
        public AxisBuilder AxisBuilderCategorical
        {
            get { return this.builderPanel; }
        }

        /// <summary>
        /// Slicer builder, placed in the top row of the center table.
        /// </summary>
        private AxisBuilder builderFilter;

        /// <summary>
        /// Gets the slicer axis builder control that is used in the client.
        /// </summary>
        [
        // Designer
        Browsable(false),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        // Description
        Description("Gets the slicer axis builder control that is used in the client.")
        ]
        public AxisBuilder AxisBuilderSlicer
        {
            get { return this.builderFilter; }
        }

        /// <summary>
        /// Series builder, placed vertically in the cell to the right of the chart.
        /// </summary>
        private AxisBuilder builderSeries;
        /// <summary>
        /// Gets the series axis builder control that is used in the client.
        /// </summary>
        [
        // Designer
        Browsable(false),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        // Description
        Description("Gets the series axis builder control that is used in the clientt.")
        ]
        public AxisBuilder AxisBuilderSeries
        {
            get { return this.builderSeries; }
        }

        /// <summary>
        /// Chart and grid share one bordered container in the center cell, and
        /// UpdateGridChartVisibility keeps only one of them visible.
        /// </summary>
        private OlapChart olapChart;
        /// <summary>
        /// Gets the Olap Chart control that is used in the client.
        /// </summary>
        [
        Browsable(false),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets the Olap Chart control that is used in the client.")
        ]
        public OlapChart OlapChart
        {
            get { return this.olapChart; }
        }

        private OlapToolbar olapToolbar;

        /// <summary>
        /// Gets the OlapToolbar control that is used in the client.
        /// </summary>
        [
        // Designer
        Browsable(false),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        // Description
        Description("Gets the OlapToolbar control that is used in the client.")
        ]
        public OlapToolbar OlapToolbar
        {
            get { return this.olapToolbar; }
        }

        private OlapGrid olapGrid;

        /// <summary>
        /// Gets the OlapGrid control that is used in the client.
        /// </summary>
        [
        // Designer
        Browsable(false),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        // Description 
        Description("Gets the OlapGrid control that is used in the client.")
        ]
        public OlapGrid OlapGrid
        {
            get { return this.olapGrid; }
        }

        #endregion

        #region Panel & Widget Visibility Settings

        /// <summary>
        /// Gets or sets a flag that indicates if OlapToolbar control is shown in the client.
        /// </summary>
        [
        DefaultValue(true),
        Description("Gets or sets a flag that indicates if OlapToolbar control is shown in the client.")
        ]
        public bool ShowToolbar
        {
            // These panel flags read through ReadBoolFromViewState with a default of true, so a
            // panel shows until its flag is set false; the setters only store the value, and the
            // actual hiding happens in OnPreRender.
            get { return ReadBoolFromViewState(StringDecoder.a("ᓜᓑᓘᓠᒽᒫᒪᒻ"), true); }
            set { this.ViewState[StringDecoder.a("ᓜᓑᓘᓠᒽᒫᒪᒻ")] = value; }
        }

        /// <summary>
        /// Gets or sets a flag that indicates if OlapReportList control is shown in the client.
        /// </summary>
        [
        DefaultValue(true),
        Description("Gets or sets a flag that indicates if OlapReportList control is shown in the client.")
        ]
        public bool ShowReportList
        {
            get { return ReadBoolFromViewState(StringDecoder.a("ᓜᓑᓘᓠᒻᒵ"), true); }
            set { this.ViewState[StringDecoder.a("ᓜᓑᓘᓠᒻᒵ")] = value; }
        }

        /// <summary>
        /// Gets or sets a flag that indicates if OlapReportList control is shown in the toolbar.
        /// </summary>
        [
        DefaultValue(OlapReportListPlacement.None),
        Description("Gets or sets a flag that indicates if OlapReportList control is shown in the toolbar.")
        ]
        public OlapReportListPlacement ShowReportListInToolbar
        {
            get 
            {
                // Unlike the other flags, this one is pushed to the toolbar as soon as it is set;
                // the getter only reads ViewState and falls back to None.
                object result = this.ViewState[StringDecoder.a("ᓜᓑᓘᓠᒻᒵᒽ")];
                if (result != null) 
                {
                    return (OlapReportListPlacement)result;
                }
                return OlapReportListPlacement.None;
            }
            set 
            {
                this.ViewState[StringDecoder.a("ᓜᓑᓘᓠᒻᒵᒽ")] = value;
                this.olapToolbar.ReportListPlacement = value;
            }
        }

        /// <summary>
        /// Gets or sets a flag that indicates if the CubeSelector control is shown in the client.
        /// </summary>
        [
        DefaultValue(true),
        Description("Gets or sets a flag that indicates if the CubeSelector control is shown in the client.")
        ]
        public bool ShowCubeSelector
        {
            get { return ReadBoolFromViewState(StringDecoder.a("ᓜᓑᓘᓠᒬᒼ"), true); }
            set { this.ViewState[StringDecoder.a("ᓜᓑᓘᓠᒬᒼ")] = value; }
        }

        /// <summary>
        /// Gets or sets a flag that indicates if the CubeDimensionBrowser control is shown in the client.
        /// </summary>
        [
        DefaultValue(true),
        Description("Gets or sets a flag that indicates if the CubeDimensionBrowser control is shown in the client.")
        ]
        public bool ShowDimensionBrowser
        {
            get { return ReadBoolFromViewState(StringDecoder.a("ᓜᓑᓘᓠᒭᒫ"), true); }
            set {  this.ViewState[StringDecoder.a("ᓜᓑᓘᓠᒭᒫ")] = value; }
        }

        /// <summary>
        /// Gets or sets a flag that indicates if the categorical AxisBuilder control is shown in the client.
        /// </summary>
        [
        DefaultValue(true),
        Description("Gets or sets a flag that indicates if the categorical AxisBuilder control is shown in the client.")
        ]
        public bool ShowAxisBuilderCategorical
        {
            get { return ReadBoolFromViewState(StringDecoder.a("ᓜᓑᓘᓠᒪᒫᒬ"), true); }
            set { this.ViewState[StringDecoder.a("ᓜᓑᓘᓠᒪᒫᒬ")] = value; }
        }

        /// <summary>
        /// Gets or sets a flag that indicates if the OlapGrid control is shown in the client.
        /// </summary>
        [
        DefaultValue(false),
        Description("Gets or sets a flag that indicates if the OlapGrid control is shown in the client.")
        ]
        public bool ShowGrid
        {
            // ShowGrid uses a plain key and defaults to false, so the chart is shown first;
            // setting it swaps the visible control at once through UpdateGridChartVisibility.
            get { return ReadBoolFromViewState("ShowGrid", false); }
            set 
            { 
                this.ViewState["ShowGrid"] = value;
                UpdateGridChartVisibility();
            }
        }

        /// <summary>
        /// Gets or sets the flag that indicates if series AxisBuilder control is shown in the client.
        /// </summary>
        [
        DefaultValue(true),
        Description("Gets or sets the flat that indicates if series AxisBuilder control is shown in the client.")
        ]
        public bool ShowAxisBuilderSeries
        {
            get { return ReadBoolFromViewState(StringDecoder.a("ᓜᓑᓘᓠᒪᒫᒼ"), true); }
            set { this.ViewState[StringDecoder.a("ᓜᓑᓘᓠᒪᒫᒼ")] = value; }
        }

        /// <summary>
        /// Gets or sets a flag that indicates if the slicer AxisBuilder control is shown in the client.
        /// </summary>
        [
        DefaultValue(true),
        Description("Gets or sets a flag that indicates if the slicer AxisBuilder control is shown in the client.")
        ]
        public bool ShowAxisBuilderSlicer
        {
            get { return ReadBoolFromViewState(StringDecoder.a("ᓜᓑᓘᓠᒪᒫᒼᒵ"), true); }
            set { this.ViewState[StringDecoder.a("ᓜᓑᓘᓠᒪᒫᒼᒵ")] = value; }
        }
        #endregion

        #region Chart styles
        /// <summary>
        /// Gets or sets the bar drawing style.  Applies to bar and column chart types only.
        /// </summary>
        [
        Category("Chart Drawing Styles"),
        DefaultValue(BarDrawingStyle.Cylinder),
        Description("Gets or sets the bar drawing style.  Applies to bar and column chart types only.")
        ]
        public BarDrawingStyle BarDrawingStyle
        {
            get 
            { 
                // Chart drawing styles are not stored in this control; they pass straight through
                // to the chart.
                return this.OlapChart.BarDrawingStyle;
            }
            set 
            {
                this.OlapChart.BarDrawingStyle = value; 
            }
        }

        /// <summary>
        /// Gets or sets the pie and doughnut drawing style.  Applies to pie and doughnut chart types only.
        /// </summary>
        [
        Category("Chart Drawing Styles"),
        DefaultValue(PieDrawingStyle.Concave),
        Description("Gets or sets the pie and doughnut drawing style.  Applies to pie and doughnut chart types only.")
        ]
        public PieDrawingStyle PieDrawingStyle
        {
            get 
            { 
                return this.OlapChart.PieDrawingStyle;               
            }
            set 
            {
                this.OlapChart.PieDrawingStyle = value; 
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Invalidates the axis pagers and marks the client for re-rendering on the next callback.
        /// </summary>
        public void Invalidate()
        {
            // Pagers are null-checked because a builder may not have one, and the slicer builder's
            // pager is not touched. The invalidateRequest flag is what
            // ShouldPopulateCallbackContent returns, and Render clears it after output.
            if (this.builderPanel != null && this.builderPanel.Pager != null) 
            {
                this.builderPanel.Pager.Invalidate();
            }
            if (this.builderSeries != null && this.builderSeries.Pager != null)
            {
                this.builderSeries.Pager.Invalidate();
            }
            this.invalidateRequest = true;
        }
        #endregion

        #region Protected Members

        /// <summary>
        /// Gets the view state of the client.
        /// </summary>
        internal StateBag ClientViewState
        {
            // Exposes the protected, Session-backed ViewState to internal callers;
            // ToggleSimpleView stores its flag snapshot through it.
            get { return this.ViewState; }
        }

        /// <summary>
        /// Gets a flag that indicates if the grid is shown.
        /// </summary>
        internal bool GridShown
        {
            get { return this.ShowGrid; }
        }

        #endregion

        #region Private & Internal Members

        /// <summary>
        /// Adds a server control and its id to the instance collection.
        /// </summary>
        /// <param name="control">Server control.</param>
        /// <param name="id">Server control ID.</param>
        private void AddControl(Control control, string id)
        {
            // Hashtable.Add throws ArgumentException for a key that is already present, which is
            // why CreateChildControls and Render clear the cache before rebuilding.
            this.controlCache.Add(id, control);
        }

        /// <summary>
        /// Retrieves a Control from an instance collection previously populated by the AddControl method.
        /// </summary>
        /// <param name="id">Server control ID.</param>
        /// <returns>Control instance.</returns>
        private Control GetCachedControl(string id)
        {
            // A missing key yields null rather than an exception, so callers that dereference the
            // result depend on the layout having been built.
            return this.controlCache[id] as Control;
        }

        /// <summary>
        /// Updates a visibility of a cached control with "name" unique identifier.
        /// Cached controls are populated with AddControl method.
        /// </summary>
        /// <param name="name">Unique identifier of a server control.</param>
        /// <param name="visible">Visibility setting.</param>
        private void SetControlVisibility(string name, bool visible)
        {
            // Unknown names are ignored, so calling this before CreateChildControls has no effect.
            Control ctrl = this.controlCache[name] as Control;
            if (ctrl != null) 
            {
                ctrl.Visible = visible;
            }
        }

        /// <summary>
        /// Reads boolean value from view state. It returns the default value if value is missing in view state.
        /// </summary>
        /// <param name="viewStateMemberID">View state key</param>
        /// <param name="defaultValue">Value returned when the key is missing.</param>
        /// <returns>Returns stored boolean value.</returns>
        private bool ReadBoolFromViewState(string viewStateMemberID, bool defaultValue)
        {
            // A missing entry returns the default; a stored value that is not a boolean would fail
            // the cast.
            object hideChart = this.ViewState[viewStateMemberID];
            if (hideChart != null)
            {
                return (bool)hideChart;
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the height available below the toolbar in pixels.
        /// </summary>
        /// <returns>Returns the control height without the toolbar height.</returns>
        private Unit GetControlHeights()
        {
            // Toolbar visibility is set from ShowToolbar in OnPreRender, so the result depends on
            // when this runs. Example: Height 540 with a 30-pixel toolbar gives 510.
            if (this.olapToolbar.Visible) 
            {
                Unit h = this.Height;
                return new Unit((int)(h.Value - this.olapToolbar.Height.Value), UnitType.Pixel);
            } 
            else 
            {
                return this.Height;
            }
        }

        /// <summary>
        /// Assigns IDs and the site to the child controls.
        /// </summary>
        private void CreateDesignModeCache()
        {
            // Each child ID is this control's ID plus a fixed suffix. The frames built later take
            // the child ID plus another suffix, so these IDs must be in place before
            // CreateChildControls, which OnInit ensures.
            this.olapManager.ID = this.ID + StringDecoder.a("ᒶᓊᓗᓊᓐᓎᓛ");
            this.olapManager.Site = this.Site;

            this.cubeSelector.ID = this.ID + StringDecoder.a("ᒬᓞᓋᓎᒼᓎᓕᓎᓌᓝᓘᓛ");
            this.cubeSelector.Site = this.Site;

            this.olapReportList.ID = this.ID + StringDecoder.a("ᒻᓎᓙᓘᓛᓝᒵᓒᓜᓝ");
            this.olapReportList.Site = this.Site;

            this.cubeDimensionBrowser.ID = this.ID + StringDecoder.a("ᒬᓞᓋᓎᒫᓛᓘᓠᓜᓎᓛ");
            this.cubeDimensionBrowser.Site = this.Site;

            this.builderPanel.ID = this.ID + StringDecoder.a("ᒬᓊᓝᓎᓐᓘᓛᓒᓌᓊᓕ");
            this.builderPanel.Site = this.Site;

            this.builderFilter.ID = this.ID + StringDecoder.a("ᒼᓕᓒᓌᓎᓛ");
            this.builderFilter.Site = this.Site;

            this.builderSeries.ID = this.ID + StringDecoder.a("ᒼᓎᓛᓒᓎᓜ");
            this.builderSeries.Site = this.Site;

            this.olapChart.ID = this.ID + StringDecoder.a("ᒬᓑᓊᓛᓝ");
            this.olapChart.Site = this.Site;

            this.olapGrid.ID = this.ID + StringDecoder.a("ᒰᓛᓒᓍ");
            this.olapGrid.Site = this.Site;

            this.olapToolbar.ID = this.ID + StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓘᓘᓕᓋᓊᓛ");
            this.olapToolbar.Site = this.Site;
        }

        /// <summary>
        /// Gets the height left for the dimension browser below the report list and the cube selector.
        /// </summary>
        /// <returns>Returns the dimension browser frame height in pixels.</returns>
        private int GetControlCacheMaxHeight()
        {
            // Line height per row is 14 by default, the font's point size times 1.8 truncated, or
            // the pixel size itself; other units keep 14. Example: 8pt gives (int)14.4 = 14, and
            // 10pt gives 18.
            int maxHeight = 14;
            if (this.Font.Size != FontUnit.Empty) 
            {
                if (this.Font.Size.Unit.Type == UnitType.Point) 
                {
                    maxHeight = (int)(this.Font.Size.Unit.Value * 1.8d);
                }
                if (this.Font.Size.Unit.Type == UnitType.Pixel) 
                {
                    maxHeight = (int)this.Font.Size.Unit.Value;
                }
            }
            // 29 is the frame header height, the same value subtracted from frame heights
            // elsewhere. With ShowReportList and 5 rows at 14 pixels, the list needs 29+24+8+70 =
            // 131; a visible cube selector needs 29+14+8 = 51.
            int headerHeight = 29;
            int olapReportListHeight = 0;
            if (this.ShowReportList) 
            {
                olapReportListHeight = headerHeight + 24 + 8;
                // rows
                olapReportListHeight += (this.ReportListRows * maxHeight);
            }
            int cubeSelectorHeight = 0;
            if (this.ShowCubeSelector) 
            {
                cubeSelectorHeight = headerHeight + maxHeight + 8;
            }

            // The remainder is the dimension browser frame height. Example: 510 available minus
            // 131 and 51 leaves 328; the result goes below zero if the other parts need more than
            // the height available.
            Unit height = this.GetControlHeights();
            return (int)height.Value - (olapReportListHeight+cubeSelectorHeight);
        }

        /// <summary>
        /// Creates the left panel of dimension browser and OLAP cube selector controls.
        /// </summary>
        /// <param name="container">Left panel container.</param>
        private void BuildPanel0(WebControl container)
        {
            // The left pane is its own table, sized to the height below the toolbar and to
            // DimensionBrowserWidth; all three frames start in its single top cell.
            Table panelTable0 = new Table();
            panelTable0.CellPadding = 0;
            panelTable0.CellSpacing = 0;
            panelTable0.BorderWidth = 0;
            panelTable0.GridLines = GridLines.Both;
            panelTable0.Height = this.GetControlHeights();
            panelTable0.Width = this.DimensionBrowserWidth;
            panelTable0.Font.MergeWith(this.Font);
            panelTable0.EnableViewState = false;
            container.Controls.Add(panelTable0);

            // build row 0
            TableRow panelTable0Row0 = new TableRow();
            // Keys registered with AddControl are later looked up with the same literal strings in
            // other methods, so both sides must stay in step or visibility and sizing lookups
            // return null.
            AddControl(panelTable0Row0, StringDecoder.a("ᒻᒵ"));
            panelTable0.Rows.Add(panelTable0Row0);
            TableCell panelTable0Row0Col0 = new TableCell();
            panelTable0Row0.Cells.Add(panelTable0Row0Col0);
            panelTable0Row0Col0.VerticalAlign = VerticalAlign.Top;
            AddControl(panelTable0Row0Col0, StringDecoder.a("ᒻᒵᒬ"));

            OlapClientFrame panelTable0Row0Col0Frame = new OlapClientFrame();
            AddControl(panelTable0Row0Col0Frame, StringDecoder.a("ᒻᒵᒵ"));
            panelTable0Row0Col0Frame.Label = StringDecoder.a("ᒻᓎᓙᓘᓛᓝᓜ");
            panelTable0Row0Col0Frame.Width = new Unit("100%");
            // Each frame ID is the child's ID plus a common suffix; Render uses the same rule to
            // find the frames and set their localized labels.
            panelTable0Row0Col0Frame.ID = this.olapReportList.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ");
            panelTable0Row0Col0Frame.BackColor = this.BackColor;
            panelTable0Row0Col0Frame.BorderColor = this.FrameStyle.BorderColor;
            panelTable0Row0Col0Frame.BorderWidth = this.FrameStyle.BorderWidth;
            ApplyFont(panelTable0Row0Col0Frame);
            panelTable0Row0Col0.Controls.Add(panelTable0Row0Col0Frame);

            this.olapReportList.Width = new Unit("100%");
            panelTable0Row0Col0Frame.Controls.Add(this.olapReportList);
            ApplyFont(this.olapReportList);

            OlapClientFrame panelTable0Row0Col0Frame0 = new OlapClientFrame();
            AddControl(panelTable0Row0Col0Frame0, StringDecoder.a("ᒬᒼᒵ"));
            panelTable0Row0Col0Frame0.Label = StringDecoder.a("ᒼᓎᓕᓎᓌᓝᓎᓍᒉᒬᓞᓋᓎ");
            panelTable0Row0Col0Frame0.Width = new Unit("100%");
            panelTable0Row0Col0Frame0.ID = this.cubeSelector.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ");
            panelTable0Row0Col0Frame0.BackColor = this.BackColor;
            panelTable0Row0Col0Frame0.BorderColor = this.FrameStyle.BorderColor;
            panelTable0Row0Col0Frame0.BorderWidth = this.FrameStyle.BorderWidth;
            ApplyFont(panelTable0Row0Col0Frame0);
            panelTable0Row0Col0.Controls.Add(panelTable0Row0Col0Frame0);
            panelTable0Row0Col0Frame0.Controls.Add(this.cubeSelector);
            // Cube selector and dimension browser are made 14 pixels narrower than the pane width,
            // for example 220 gives 206.
            this.cubeSelector.Width = (Unit)((int)this.DimensionBrowserWidth.Value - 14);
            ApplyFont(this.cubeSelector);

            OlapClientFrame panelTable0Row1Col0Frame0 = new OlapClientFrame();
            AddControl(panelTable0Row1Col0Frame0, StringDecoder.a("ᒭᒫᒵ"));
            panelTable0Row1Col0Frame0.BackColor = this.DimensionBrowserStyle.BackColor;
            panelTable0Row1Col0Frame0.Label = StringDecoder.a("ᒶᓎᓊᓜᓞᓛᓎᓜᒉᓊᓗᓍᒉᒭᓒᓖᓎᓗᓜᓒᓘᓗᓜ");
            panelTable0Row1Col0Frame0.Width = new Unit("100%");
            panelTable0Row1Col0Frame0.ID = this.cubeDimensionBrowser.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ");
            panelTable0Row1Col0Frame0.BackColor = this.BackColor;
            panelTable0Row1Col0Frame0.BorderColor = this.FrameStyle.BorderColor;
            panelTable0Row1Col0Frame0.BorderWidth = this.FrameStyle.BorderWidth;
            ApplyFont(panelTable0Row1Col0Frame0);

            // Outside the designer the dimension browser frame stacks in the same top cell below
            // the other two frames. In design mode it moves to a second, bottom-aligned row with a
            // height from GetControlCacheMaxHeight, and the browser inside gets that height minus
            // the 29-pixel header.
            WebControl cubeBrowserContainer = panelTable0Row0Col0;

            if (Utils.IsInDesignMode(this))
            {
                panelTable0Row1Col0Frame0.Height = this.GetControlCacheMaxHeight();

                TableRow row2BrowserContainer = new TableRow();
                panelTable0.Rows.Add(row2BrowserContainer);
                TableCell row2BrowserContainerCell = new TableCell();
                row2BrowserContainerCell.VerticalAlign = VerticalAlign.Bottom;
                row2BrowserContainer.Cells.Add(row2BrowserContainerCell);
                cubeBrowserContainer = row2BrowserContainerCell;

                this.cubeDimensionBrowser.Height = (int)panelTable0Row1Col0Frame0.Height.Value - 29;
            }

            cubeBrowserContainer.Controls.Add(panelTable0Row1Col0Frame0);

            this.cubeDimensionBrowser.Width = (Unit)((int)this.DimensionBrowserWidth.Value - 14);
            // Styles are copied from DimensionBrowserStyle as it is at build time; later edits to
            // that style do not reach the browser until the next build.
            this.cubeDimensionBrowser.ControlStyle.CopyFrom(this.DimensionBrowserStyle);
            this.cubeDimensionBrowser.SelectedNodeStyle.CopyFrom(
                this.DimensionBrowserStyle.SelectedNodeStyle);
            this.cubeDimensionBrowser.NodeStyle.CopyFrom(
                this.DimensionBrowserStyle.NodeStyle);
            ApplyFont(this.cubeDimensionBrowser);
            panelTable0Row1Col0Frame0.Controls.Add(cubeDimensionBrowser);
        }

        /// <summary>
        /// Converts BorderStyle to pixels.
        /// </summary>
        /// <param name="style">Target border style.</param>
        /// <returns>Border width in pixels.</returns>
        private int GetBorderOffsetSafe(Style style)
        {
            // A border with no style set counts as zero, a pixel width counts as its value, and
            // any other unit counts as 2. Example: 3px gives 3, 0.2em gives 2.
            int yOffset = 0;

            if (style.BorderStyle != BorderStyle.NotSet)
            {
                if (style.BorderWidth.Type == UnitType.Pixel)
                {
                    yOffset = (int)style.BorderWidth.Value;
                }
                else
                {
                    yOffset = 2;
                }
            }
            return yOffset;
        }

        /// <summary>
        /// Returns zero, so it adds nothing to the height sums that use it.
        /// </summary>
        private int GetOlapToolbarSafeHeight()
        {
            return 0;
        }

        /// <summary>
        /// Gets the height available for the center panel between the axis builders.
        /// </summary>
        /// <returns>Returns height of the center panel in pixels.</returns>
        internal int GetAxisAvailableHeight()
        {
            // Each visible horizontal builder row takes 54 pixels plus its border on both sides.
            // Example: 510 available, 1-pixel border, both rows shown: 510 - 56 - 56 = 398.
            int height = (int)(GetControlHeights().Value - this.GetOlapToolbarSafeHeight());
            int bakBorderOffset = GetBorderOffsetSafe(AxisBuilderStyle);

            if (this.ShowAxisBuilderCategorical)
            {
                height -= (54 + (bakBorderOffset * 2));
            }
            if (this.ShowAxisBuilderSlicer)
            {
                height -= (54 + (bakBorderOffset * 2));
            }
            return height;
        }


        /// <summary>
        /// Gets the width of the center panel.
        /// </summary>
        /// <returns>Returns width of the center panel in pixels.</returns>
        internal int GetChartWidth()
        {
            // Starts at the control width minus 4 and removes each visible side pane plus 2
            // pixels. The left pane counts as visible if any of its three parts is shown. Example:
            // 960 wide, panes of 220 and 140, all shown: 956 - 222 - 142 = 592.
            int chartWidth = (int)this.Width.Value - 4;
            if (this.ShowCubeSelector || this.ShowDimensionBrowser || this.ShowReportList)
            {
                chartWidth -= (int)(this.DimensionBrowserWidth.Value + 2);
            }
            if (this.ShowAxisBuilderSeries) 
            {
                chartWidth -= (int)(this.SeriesBuilderWidth.Value + 2);
            }
            return chartWidth;
        }

        /// <summary>
        /// Updates the sizes of the chart, grid and series builder panels.
        /// </summary>
        private void UpdatePanelVisibility()
        {
            // Center panel width
            int chartWidth = (int)this.Width.Value - 4;
            // Same width rule as GetChartWidth. The chart gets 6 pixels less than its cell, for
            // example 586 in a 592 cell.
            if (this.ShowCubeSelector || this.ShowDimensionBrowser || this.ShowReportList)
            {
                chartWidth -= (int)(this.DimensionBrowserWidth.Value + 2);
            }
            if (this.ShowAxisBuilderSeries) 
            {
                chartWidth -= (int)(this.SeriesBuilderWidth.Value + 2);
            }

            this.olapChart.Width = (Unit)(chartWidth-6);
            (this.GetCachedControl(StringDecoder.a("ᒬᒱᒪᒻᒽᒬᒮᒵᒵ")) as WebControl).Width = (Unit)chartWidth;

            // set chart height
            int centerPanelHeight = this.GetAxisAvailableHeight();
            // 26 pixels are taken off the available center height for the chart, for example 398
            // leaves 372. The grid later receives the same size.
            centerPanelHeight -= 26;
            this.olapChart.Height = (Unit)centerPanelHeight;

            // vertical series builder
            int leftPanelHeight = this.GetAxisAvailableHeight() + this.GetOlapToolbarSafeHeight();
            // The series builder gets the full center height minus the 29-pixel frame header, for
            // example 398 gives 369; design mode removes another 8 pixels and twice the builder
            // border.
            int availableHeight = 29;
            this.AxisBuilderSeries.Height = (Unit)(leftPanelHeight - availableHeight);
            if (Utils.IsInDesignMode(this)) 
            {
                this.AxisBuilderSeries.Height = (Unit)(leftPanelHeight - availableHeight - 8 - (GetBorderOffsetSafe(this.AxisBuilderStyle) * 2));
            }
            // Width is SeriesBuilderWidth minus 12, for example 140 gives 128.
            this.AxisBuilderSeries.Width = (Unit)((int)this.SeriesBuilderWidth.Value - 12);
            // The middle row and the series frame get the same height so the side column matches
            // the chart column; the row height is set both as a property and through a formatted
            // attribute.
            WebControl panelTable0Row1Col0 = (this.GetCachedControl(StringDecoder.a("ᒬᒻᒽᒻ")) as WebControl);
            panelTable0Row1Col0.Height = (Unit)leftPanelHeight;
            panelTable0Row1Col0.Attributes[StringDecoder.a("ᓑᓎᓒᓐᓑᓝ")] = string.Format(StringDecoder.a("ᓤᒙᓦᓙᓡ"), leftPanelHeight);
            WebControl panelTable0Row1Col2 = (this.GetCachedControl(StringDecoder.a("ᒪᒫᒼᒵᒵ")) as WebControl);
            panelTable0Row1Col2.Height = (Unit)leftPanelHeight;

            // The grid takes the chart's final size, so switching between the two keeps the center
            // cell dimensions.
            this.olapGrid.Width = this.olapChart.Width;
            this.olapGrid.Height = this.olapChart.Height;
        }

        /// <summary>
        /// Updates the CSS classes of the chart and grid switch buttons.
        /// </summary>
        private void UpdateShowGridFlag()
        {
            // Does nothing until both switch buttons are in the cache. The selected button gets
            // the selected class and loses the attribute that CreateSwitchButton fills with the
            // callback reference, while the other button gets the normal class.
            HtmlGenericControl chartButton = this.GetCachedControl(StringDecoder.a("ᒽᒪᒫᓈᒫᓝᓗᓈᒬᓑᓊᓛᓝ")) as HtmlGenericControl;
            HtmlGenericControl gridButton = this.GetCachedControl(StringDecoder.a("ᒽᒪᒫᓈᒫᓝᓗᓈᒰᓛᓒᓍ")) as HtmlGenericControl;
            if (chartButton != null && gridButton != null)
            {
                if (this.ShowGrid)
                {
                    gridButton.Attributes[StringDecoder.a("ᓌᓕᓊᓜᓜ")] = StringDecoder.a("ᓍᓜᓈᓙᓙᓋᓝᓗᓈᓜᓎᓕᓎᓌᓝᓎᓍᒉᓍᓜᓈᓝᓊᓋᓋᓝᓗᓈᓜᓎᓕᓎᓌᓝᓎᓍ");
                    gridButton.Attributes.Remove(StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ"));
                    chartButton.Attributes[StringDecoder.a("ᓌᓕᓊᓜᓜ")] = StringDecoder.a("ᓍᓜᓈᓙᓙᓋᓝᓗᓈᓗᓘᓛᓖᓊᓕᒉᓍᓜᓈᓝᓊᓋᓋᓝᓗᓈᓗᓘᓛᓖᓊᓕ");
                    return;
                }
                chartButton.Attributes[StringDecoder.a("ᓌᓕᓊᓜᓜ")] = StringDecoder.a("ᓍᓜᓈᓙᓙᓋᓝᓗᓈᓜᓎᓕᓎᓌᓝᓎᓍᒉᓍᓜᓈᓝᓊᓋᓋᓝᓗᓈᓜᓎᓕᓎᓌᓝᓎᓍ");
                chartButton.Attributes.Remove(StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ"));
                gridButton.Attributes[StringDecoder.a("ᓌᓕᓊᓜᓜ")] = StringDecoder.a("ᓍᓜᓈᓙᓙᓋᓝᓗᓈᓗᓘᓛᓖᓊᓕᒉᓍᓜᓈᓝᓊᓋᓋᓝᓗᓈᓗᓘᓛᓖᓊᓕ");
            }
        }

        /// <summary>
        /// Provides HTML style to <see cref="HtmlGenericControl"/> element.
        /// </summary>
        /// <param name="control">Target control</param>
        /// <param name="reference">Reference style</param>
        private void ApplyHtmlStyleToHtmlGenericControl(HtmlGenericControl control, string reference)
        {
            // Parses name:value pairs separated by semicolons. Entries that do not split into
            // exactly two parts, such as empty ones or values containing a colon, are skipped; for
            // example "a:1;b" sets only a.
            string[] styles = reference.Split(new Char[]{';'});
            foreach (string style in styles)
            {
                string[] s = style.Split(new Char[]{':'});
                if (s.Length == 2)
                {
                    control.Style[s[0]] = s[1];
                }
            }
        }

        /// <summary>
        /// Applies the inline design-time style of the grid/chart switch button.
        /// </summary>
        /// <param name="control">Target <see cref="HtmlGenericControl"/> control.</param>
        /// <param name="selected">Flag indicating a selected button.</param>
        private void ApplySwitchImageToHtmlGenericControl(HtmlGenericControl control, bool selected)
        {
            // Only CreateSwitchButton calls this, and only in design mode.
            string normalStyle = StringDecoder.a("ᓋᓘᓛᓍᓎᓛᒣᒉᓜᓘᓕᓒᓍᒉᒚᓙᓡᒉᓐᓊᓒᓗᓜᓋᓘᓛᓘᒤᒉᓟᓎᓛᓝᓒᓌᓊᓕᒖᓊᓕᓒᓐᓗᒣᓖᓒᓍᓍᓕᓎᒤᓌᓞᓛᓜᓘᓛᒣᓍᓎᓏᓊᓞᓕᓝᒤᓑᓎᓒᓐᓑᓝᒣᒉᒛᒙᓙᓡᒤᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍᒖᓒᓖᓊᓐᓎᒣᒉᒍᒑᓋᓞᓝᓝᓘᓗᒖᓋᓐᒗᓐᓒᓏᒒᒤᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍᒖᓛᓎᓙᓎᓊᓝᒣᓛᓎᓙᓎᓊᓝᒖᓡᒤ");
            string selectedStyle = StringDecoder.a("ᓋᓘᓛᓍᓎᓛᒣᒉᓒᓗᓜᓎᓝᒉᒚᓙᓡᒉᓐᓊᓒᓗᓜᓋᓘᓛᓘᒤᓟᓎᓛᓝᓒᓌᓊᓕᒖᓊᓕᓒᓐᓗᒣᒉᓖᓒᓍᓍᓕᓎᒤᓌᓞᓛᓜᓘᓛᒣᒉᓍᓎᓏᓊᓞᓕᓝᒤᓑᓎᓒᓐᓑᓝᒣᒉᒛᒙᓙᓡᒤᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍᒣᒉᓠᓑᓒᓝᓎᒤᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍᒖᓒᓖᓊᓐᓎᒣᒉᒍᒑᓋᓞᓝᓝᓘᓗᒖᓋᓐᒗᓐᓒᓏᒒᒤᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍᒖᓛᓎᓙᓎᓊᓝᒣᓛᓎᓙᓎᓊᓝᒖᓡᒤ");
            string selectedLayoutStyle = StringDecoder.a("ᓠᓒᓍᓝᓑᒣᒉᒟᒙᓙᓡᒤᓏᓕᓘᓊᓝᒣᒉᓕᓎᓏᓝᒤᒉᓋᓘᓛᓍᓎᓛᒖᓜᓝᓢᓕᓎᒣᒉᓜᓘᓕᓒᓍᒤᒉᓋᓘᓛᓍᓎᓛᒖᓋᓘᓝᓝᓘᓖᒣᒉᓗᓘᓗᓎᒤᒉᓑᓎᓒᓐᓑᓝᒣᒉᒛᒜᓙᓡᒤᒉᓙᓘᓜᓒᓝᓒᓘᓗᒣᒉᓊᓋᓜᓘᓕᓞᓝᓎᒤᒉᓝᓘᓙᒣᒉᒖᒚᓙᓡᒤᒉᓣᒖᓒᓗᓍᓎᓡᒣᒉᒚᒤ");
            string normalLayoutStyle = StringDecoder.a("ᓠᓒᓍᓝᓑᒣᒉᒟᒙᓙᓡᒤᓏᓕᓘᓊᓝᒣᒉᓕᓎᓏᓝᒤᒉᓋᓘᓛᓍᓎᓛᒖᓜᓝᓢᓕᓎᒣᒉᓜᓘᓕᓒᓍᒤᒉᓙᓘᓜᓒᓝᓒᓘᓗᒣᒉᓊᓋᓜᓘᓕᓞᓝᓎᒤᓝᓘᓙᒣᒉᒙᓙᓡᒤ");
            // Without a page, the token in the two image styles is left as it is; with a page,
            // every occurrence is replaced by the web resource URL resolved against the Chart
            // type.
            if (this.Page != null) 
            {
                string imageUrl = this.Page.ClientScript.GetWebResourceUrl(typeof(Chart), StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒗᒬᓑᓊᓛᓝᓒᓗᓐᒗᓀᓎᓋᒬᓘᓗᓝᓛᓘᓕᒗᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᓋᓞᓝᓝᓘᓗᒖᓋᓐᒗᓐᓒᓏ"));
                normalStyle = normalStyle.Replace(StringDecoder.a("ᒍᒑᓋᓞᓝᓝᓘᓗᒖᓋᓐᒗᓐᓒᓏᒒ"), imageUrl);
                selectedStyle = selectedStyle.Replace(StringDecoder.a("ᒍᒑᓋᓞᓝᓝᓘᓗᒖᓋᓐᒗᓐᓒᓏᒒ"), imageUrl);
            }
            // The layout style is applied second, so any key it shares with the image style
            // overrides it.
            this.ApplyHtmlStyleToHtmlGenericControl(control, 
                    selected ? selectedStyle : normalStyle);
            this.ApplyHtmlStyleToHtmlGenericControl(control, 
                    selected ? selectedLayoutStyle : normalLayoutStyle);
        }

        /// <summary>
        /// Sets the caption of the grid/chart switch button label.
        /// </summary>
        /// <param name="id">Switch button identifier.</param>
        /// <param name="caption">Caption text.</param>
        private void SetSwitchButtonCaption(string id, string caption)
        {
            // Finds the label that CreateSwitchButton created for this id and rewrites its text,
            // wrapping the caption in the same fixed markup used there.
            string labelID = string.Format(StringDecoder.a("ᒽᒪᒫᓈᒫᓝᓗᓈᒵᓋᓕᓈᓤᒙᓦ"), this.ID + StringDecoder.a("ᓈ") + id);
            Label label = (Label)this.FindControl(labelID);
            label.Text = StringDecoder.a("ᒏᓗᓋᓜᓙᒤᒏᓗᓋᓜᓙᒤ") + caption + StringDecoder.a("ᒏᓗᓋᓜᓙᒤ");
        }

        /// <summary>
        /// Creates a chart/grid switch button.
        /// </summary>
        /// <param name="imagePath">Path to chart or grid image file</param>
        /// <param name="description">Button caption and image alternate text</param>
        /// <param name="id">Switch button identifier</param>
        /// <param name="selected">Flag indicating a selected button.</param>
        /// <param name="placement">Vertical position index of the button</param>
        /// <returns>HtmlContainerControl with the image and label.</returns>
        private HtmlContainerControl CreateSwitchButton(string imagePath, string description, string id, bool selected, int placement)
        {
            // Each button is a div whose class starts as selected or normal; UpdateShowGridFlag
            // later swaps these same class values.
            HtmlGenericControl container = new HtmlGenericControl(StringDecoder.a("ᓍᓒᓟ"));
            if (selected)
            {
                container.Attributes[StringDecoder.a("ᓌᓕᓊᓜᓜ")] = StringDecoder.a("ᓍᓜᓈᓙᓙᓋᓝᓗᓈᓜᓎᓕᓎᓌᓝᓎᓍᒉᓍᓜᓈᓝᓊᓋᓋᓝᓗᓈᓜᓎᓕᓎᓌᓝᓎᓍ");
            }
            else
            {
                container.Attributes[StringDecoder.a("ᓌᓕᓊᓜᓜ")] = StringDecoder.a("ᓍᓜᓈᓙᓙᓋᓝᓗᓈᓗᓘᓛᓖᓊᓕᒉᓍᓜᓈᓝᓊᓋᓋᓝᓗᓈᓗᓘᓛᓖᓊᓕ");
            }
            if (this.DesignMode)
            {
                ApplySwitchImageToHtmlGenericControl(container, selected);
            }
            container.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ")] = StringDecoder.a("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓋᓝᓗᒸᓟᓎᓛᒑᓝᓑᓒᓜᒕᓝᓛᓞᓎᒒᒤ");
            container.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ")] = StringDecoder.a("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓋᓝᓗᒸᓟᓎᓛᒑᓝᓑᓒᓜᒕᓏᓊᓕᓜᓎᒒᒤ");
            // One attribute holds OlapManager's callback event reference for this control, with a
            // fixed prefix plus the button id as argument.
            container.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = 
                OlapManager.GetCallbackEventReference(this, StringDecoder.a("ᓜᓠᒘ") + id, string.Empty);
            container.Style[StringDecoder.a("ᓠᓒᓍᓝᓑ")] = StringDecoder.a("ᒠᒙᓙᓡ");
            // The left offset is 2 + 70 × placement, followed by a unit suffix: 2 for the chart
            // button (placement 0) and 72 for the grid button (placement 1).
            container.Style[StringDecoder.a("ᓕᓎᓏᓝ")] = (2 + 70 * placement).ToString() + StringDecoder.a("ᓙᓡ");

            HtmlImage img = new HtmlImage();
            img.Alt = description;
            img.Src = imagePath;
            img.Style[StringDecoder.a("ᓖᓊᓛᓐᓒᓗᒖᓕᓎᓏᓝ")] = StringDecoder.a("ᒝᓙᓡ");
            img.Style[StringDecoder.a("ᓟᓎᓛᓝᓒᓌᓊᓕᒖᓊᓕᓒᓐᓗ")] = StringDecoder.a("ᓖᓒᓍᓍᓕᓎ");
            container.Controls.Add(img);

            // The label ID combines a fixed prefix, this control's ID and the button id;
            // SetSwitchButtonCaption finds the label through this ID to update its caption.
            Label label = new Label();
            label.ID = StringDecoder.a("ᒽᒪᒫᓈᒫᓝᓗᓈᒵᓋᓕᓈ") + this.ID + StringDecoder.a("ᓈ") + id;
            container.Controls.Add(label);
            label.Text = StringDecoder.a("ᒏᓗᓋᓜᓙᒤᒏᓗᓋᓜᓙᒤ") + description + StringDecoder.a("ᒏᓗᓋᓜᓙᒤ");

            // Stored under a fixed prefix plus id, which are the keys UpdateShowGridFlag reads.
            AddControl(container, StringDecoder.a("ᒽᒪᒫᓈᒫᓝᓗᓈ") + id);
            return container;
        }

        /// <summary>
        /// Builds the inner cell of the <see cref="OlapChart"/> control.
        /// </summary>
        /// <param name="innerCell">The container cell.</param>
        /// <returns>Returns the element that holds the chart and the grid.</returns>
        private HtmlGenericControl BuildInnerCell0(WebControl innerCell)
        {
            // panel0 wraps two parts: panel1 with the two switch buttons, and panel1a, a bordered
            // div that is returned and receives the chart and the grid.
            Panel panel0 = new Panel();
            Panel panel1 = new Panel();

            panel0.Style[StringDecoder.a("ᓖᓊᓛᓐᓒᓗᒖᓕᓎᓏᓝ")] = StringDecoder.a("ᒛᓙᓡ");
            panel0.Style[StringDecoder.a("ᓖᓊᓛᓐᓒᓗᒖᓝᓘᓙ")] = StringDecoder.a("ᒛᓙᓡ");

            // The button bar takes this control's font plus fixed inline sizing and positioning.
            panel1.Font.MergeWith(this.Font);
            panel1.Style[StringDecoder.a("ᓠᓑᓒᓝᓎᒖᓜᓙᓊᓌᓎ")] = StringDecoder.a("ᓗᓘᓠᓛᓊᓙ");
            panel1.Style[StringDecoder.a("ᓙᓘᓜᓒᓝᓒᓘᓗ")] = StringDecoder.a("ᓛᓎᓕᓊᓝᓒᓟᓎ");
            panel1.Style[StringDecoder.a("ᓑᓎᓒᓐᓑᓝ")] = StringDecoder.a("ᒛᒚᓙᓡ");
            panel1.Style[StringDecoder.a("ᓠᓒᓍᓝᓑ")] = StringDecoder.a("ᒟᒟᓙᓡ");
            // With an OlapManager the captions come from its localized strings; otherwise fixed
            // captions are used. The chart button is selected when ShowGrid is false, the grid
            // button when it is true.
            if (OlapManager != null)
            {
                panel1.Controls.Add(
                    this.CreateSwitchButton(
                        DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦᓒᓌᓘᓗᒖᒬᓑᓊᓛᓝᒸᒵᒪᒹᒗᓐᓒᓏ")),
                        this.OlapManager.LocalizableStrings.ChartCaption,
                        StringDecoder.a("ᒬᓑᓊᓛᓝ"),
                        !this.ShowGrid, 0));

                panel1.Controls.Add(
                    this.CreateSwitchButton(
                        DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦᓒᓌᓘᓗᒖᒸᒵᒪᒹᒰᓛᓒᓍᒗᓐᓒᓏ")),
                        this.OlapManager.LocalizableStrings.GridCaption,
                        StringDecoder.a("ᒰᓛᓒᓍ"),
                        this.ShowGrid, 1));
            }
            else
            {
                panel1.Controls.Add(this.CreateSwitchButton(
                    DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦᓒᓌᓘᓗᒖᒬᓑᓊᓛᓝᒸᒵᒪᒹᒗᓐᓒᓏ")),
                    StringDecoder.a("ᒬᓑᓊᓛᓝ"),
                    StringDecoder.a("ᒬᓑᓊᓛᓝ"),
                    !this.ShowGrid, 0));

                panel1.Controls.Add(this.CreateSwitchButton(
                    DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦᓒᓌᓘᓗᒖᒸᒵᒪᒹᒰᓛᓒᓍᒗᓐᓒᓏ")),
                    StringDecoder.a("ᒰᓛᓒᓍ"),
                    StringDecoder.a("ᒰᓛᓒᓍ"),
                    this.ShowGrid, 1));
            }
            HtmlGenericControl panel1a = new HtmlGenericControl(StringDecoder.a("ᓍᓒᓟ"));
            panel1a.Style[StringDecoder.a("ᓋᓘᓛᓍᓎᓛ")] = StringDecoder.a("ᓜᓘᓕᓒᓍᒉᒚᓙᓡᒉᓐᓊᓒᓗᓜᓋᓘᓛᓘ");
            panel0.Controls.Add(panel1);
            panel0.Controls.Add(panel1a);
            innerCell.Controls.Add(panel0);
            return panel1a;
        }

        private void BuildInnerCell(WebControl container)
        {
            // Chart and grid go into the same container; UpdateGridChartVisibility decides which
            // one is visible.
            HtmlGenericControl zPanel = BuildInnerCell0(container);
            zPanel.Controls.Add(this.olapChart);
            try
            {
                zPanel.Controls.Add(this.olapGrid);
            }
            catch (NullReferenceException)
            {}
            // The chart's border skin page color follows this control's BackColor, or White when
            // none is set.
            this.olapChart.BorderSkin.PageColor = this.BackColor != System.Drawing.Color.Empty ? this.BackColor : System.Drawing.Color.White;
        }

        /// <summary>
        /// Creates the center panel of filter and chart controls.
        /// </summary>
        /// <param name="panelTable0">Container.</param>
        private void BuildPanel1(WebControl panelTable0)
        {
            // The center pane is a three-row table: slicer builder on top, chart cell and series
            // cell in the middle, categorical builder at the bottom. Its width is Width minus
            // DimensionBrowserWidth, for example 960 - 220 = 740.
            Table panelTable0Row0Col1 = new Table();
            panelTable0Row0Col1.CellPadding = 0;
            panelTable0Row0Col1.CellSpacing = 0;
            panelTable0Row0Col1.BorderWidth = 0;
            panelTable0Row0Col1.Attributes[StringDecoder.a("ᓛᓞᓕᓎᓜ")] = StringDecoder.a("ᓗᓘᓗᓎ");
            panelTable0Row0Col1.Height = this.GetControlHeights();
            panelTable0Row0Col1.Width = (Unit)(int)(this.Width.Value - this.DimensionBrowserWidth.Value);
            panelTable0Row0Col1.EnableViewState = false;
            panelTable0.Controls.Add(panelTable0Row0Col1);
            TableRow panelTable0Row0Col1Row0 = new TableRow();
            AddControl(panelTable0Row0Col1Row0, StringDecoder.a("ᒪᒫᒼᒵ"));
            panelTable0Row0Col1.Rows.Add(panelTable0Row0Col1Row0);
            TableCell panelTable0Row0Col1Row0Col0 = new TableCell();
            panelTable0Row0Col1Row0.Cells.Add(panelTable0Row0Col1Row0Col0);
            panelTable0Row0Col1Row0Col0.ColumnSpan = 2;
            // The 54-pixel row and frame height is the same amount GetAxisAvailableHeight
            // subtracts for each visible builder row.
            panelTable0Row0Col1Row0.Height = (Unit)54;
            panelTable0Row0Col1Row0.Attributes[StringDecoder.a("ᓑᓎᓒᓐᓑᓝ")] = StringDecoder.a("ᒞᒝᓙᓡ");

            OlapClientFrame panelTable0Row0Col1Row0Col0Frame3 = new OlapClientFrame();
            panelTable0Row0Col1Row0Col0Frame3.BorderColor = this.FrameStyle.BorderColor;
            panelTable0Row0Col1Row0Col0Frame3.BorderWidth = this.FrameStyle.BorderWidth;
            panelTable0Row0Col1Row0Col0Frame3.Label = StringDecoder.a("ᒯᓒᓕᓝᓎᓛᒘᒼᓕᓒᓌᓎᓛ");
            panelTable0Row0Col1Row0Col0Frame3.Width = new Unit("100%");
            panelTable0Row0Col1Row0Col0Frame3.Height = (Unit)54;
            panelTable0Row0Col1Row0Col0Frame3.ID = this.builderFilter.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ");
            panelTable0Row0Col1Row0Col0.Controls.Add(panelTable0Row0Col1Row0Col0Frame3);
            // Each builder fills its frame and copies the control and button styles from
            // AxisBuilderStyle at build time.
            panelTable0Row0Col1Row0Col0Frame3.Controls.Add(this.builderFilter);
            this.builderFilter.Width = new Unit("100%");
            this.builderFilter.Height = new Unit("100%");
            this.builderFilter.ControlStyle.CopyFrom(this.AxisBuilderStyle);
            this.builderFilter.ButtonStyle.CopyFrom(this.AxisBuilderStyle.ButtonStyle);
            this.builderFilter.AxisButtonStyle = this.AxisBuilderStyle.AxisButtonStyle;
            ApplyFont(this.builderFilter);
            ApplyFont(panelTable0Row0Col1Row0Col0Frame3);

            TableRow panelTable0Row0Col1Row1 = new TableRow();
            panelTable0Row0Col1.Rows.Add(panelTable0Row0Col1Row1);

            // The middle row and its cells are cached so UpdatePanelVisibility can size them and
            // OnPreRender can hide the series cell.
            AddControl(panelTable0Row0Col1Row1, StringDecoder.a("ᒬᒻᒽᒻ"));
            // chart panel
            TableCell panelTable0Row0Col1Row1Col0 = new TableCell();
            panelTable0Row0Col1Row1.Cells.Add(panelTable0Row0Col1Row1Col0);
            panelTable0Row0Col1Row1Col0.VerticalAlign = VerticalAlign.Top;
            AddControl(panelTable0Row0Col1Row1Col0, StringDecoder.a("ᒬᒱᒪᒻᒽᒬᒮᒵᒵ"));
            this.BuildInnerCell(panelTable0Row0Col1Row1Col0);
            
            // series builder panel
            TableCell panelTable0Row0Col1Row1Col1 = new TableCell();
            AddControl(panelTable0Row0Col1Row1Col1, StringDecoder.a("ᒪᒫᒼ"));
            panelTable0Row0Col1Row1Col1.VerticalAlign = VerticalAlign.Top;
            panelTable0Row0Col1Row1.Cells.Add(panelTable0Row0Col1Row1Col1);
            panelTable0Row0Col1Row1Col1.Width = this.SeriesBuilderWidth;
            OlapClientFrame panelTable0Row0Col1Row1Col1Frame2 = new OlapClientFrame();
            panelTable0Row0Col1Row1Col1Frame2.BorderColor = this.FrameStyle.BorderColor;
            panelTable0Row0Col1Row1Col1Frame2.BorderWidth = this.FrameStyle.BorderWidth;

            panelTable0Row0Col1Row1Col1Frame2.ID = this.builderSeries.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ");
            panelTable0Row0Col1Row1Col1Frame2.Label = StringDecoder.a("ᒼᓎᓛᓒᓎᓜ");
            panelTable0Row0Col1Row1Col1Frame2.Width = new Unit("100%");
            // Initial series frame height; UpdatePanelVisibility sets this frame's height again
            // through its cache key before rendering.
            panelTable0Row0Col1Row1Col1Frame2.Height = (Unit)(GetAxisAvailableHeight() + this.GetOlapToolbarSafeHeight());
            panelTable0Row0Col1Row1Col1.Controls.Add(panelTable0Row0Col1Row1Col1Frame2);
            AddControl(panelTable0Row0Col1Row1Col1Frame2, StringDecoder.a("ᒪᒫᒼᒵᒵ"));
            panelTable0Row0Col1Row1Col1Frame2.Controls.Add(this.builderSeries);
            this.builderSeries.Width = new Unit("100%");
            this.builderSeries.Height = new Unit("100%");
            this.builderSeries.ControlStyle.CopyFrom(this.AxisBuilderStyle);
            this.builderSeries.ButtonStyle.CopyFrom(this.AxisBuilderStyle.ButtonStyle);
            this.builderSeries.AxisButtonStyle = this.AxisBuilderStyle.AxisButtonStyle;
            ApplyFont(this.builderSeries);
            ApplyFont(panelTable0Row0Col1Row1Col1Frame2);

            TableRow panelTable0Row0Col1Row2 = new TableRow();
            AddControl(panelTable0Row0Col1Row2, StringDecoder.a("ᒪᒫᒬ"));
            panelTable0Row0Col1.Rows.Add(panelTable0Row0Col1Row2);
            TableCell panelTable0Row0Col1Row2Col0 = new TableCell();
            panelTable0Row0Col1Row2.Cells.Add(panelTable0Row0Col1Row2Col0);
            panelTable0Row0Col1Row2Col0.ColumnSpan = 2;
            panelTable0Row0Col1Row2Col0.VerticalAlign = VerticalAlign.Bottom;
            panelTable0Row0Col1Row2.Height = (Unit)54;
            panelTable0Row0Col1Row2.Attributes[StringDecoder.a("ᓑᓎᓒᓐᓑᓝ")] = StringDecoder.a("ᒞᒝᓙᓡ");

            // categorical axis builder panel
            OlapClientFrame panelTable0Row0Col1Row2Col0Frame3 = new OlapClientFrame();
            panelTable0Row0Col1Row2Col0Frame3.BorderColor = this.FrameStyle.BorderColor;
            panelTable0Row0Col1Row2Col0Frame3.BorderWidth = this.FrameStyle.BorderWidth;

            panelTable0Row0Col1Row2Col0Frame3.ID = this.builderPanel.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ");
            // The categorical frame mirrors the slicer frame: same height, full width, and the
            // same style copying for its builder.
            panelTable0Row0Col1Row2Col0Frame3.Label = StringDecoder.a("ᒬᓊᓝᓎᓐᓘᓛᓒᓎᓜ");
            panelTable0Row0Col1Row2Col0Frame3.Height = (Unit)54;
            panelTable0Row0Col1Row2Col0Frame3.Width = new Unit("100%");
            panelTable0Row0Col1Row2Col0.Controls.Add(panelTable0Row0Col1Row2Col0Frame3);
            panelTable0Row0Col1Row2Col0Frame3.Controls.Add(this.builderPanel);
            this.builderPanel.Width = new Unit("100%");
            this.builderPanel.Height = new Unit("100%");
            this.builderPanel.ControlStyle.CopyFrom(this.AxisBuilderStyle);
            this.builderPanel.ButtonStyle.CopyFrom(this.AxisBuilderStyle.ButtonStyle);
            this.builderPanel.AxisButtonStyle = this.AxisBuilderStyle.AxisButtonStyle;
            ApplyFont(this.builderPanel);
            ApplyFont(panelTable0Row0Col1Row2Col0Frame3);
        }
        
        /// <summary>
        /// Applies a font.
        /// </summary>
        /// <param name="control">Control for which a font is applied.</param>
        private void ApplyFont(WebControl control)
        {
            // Merging fills only the font properties the child has not set itself, so fonts set
            // explicitly on a child are kept.
            control.Font.MergeWith(this.Font); 
        }

        /// <summary>
        /// Gets the design mode controller.
        /// </summary>
        /// <returns>Returns a design mode controller.</returns>
        private ChartCommands.OlapClientDesigner GetDesigner()
        {
            // Returns null outside design mode or when no designer host is available, and Render
            // then skips its rebuild.
            if (Utils.IsInDesignMode(this)) 
            {
                IDesignerHost host = this.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (host != null) 
                {
                    return host.GetDesigner(this) as ChartCommands.OlapClientDesigner;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates child server control hierarchy.
        /// </summary>
        protected override void CreateChildControls()
        {
            // The cache is cleared first because AddControl rejects duplicate keys when the
            // hierarchy is rebuilt. The OlapManager is added as the first child, ahead of the
            // layout rows.
            this.controlCache.Clear();
            this.Controls.Add(this.OlapManager);

            // table row 1: toolbar
            TableRow tr0 = new TableRow();
            this.Controls.Add(tr0);
            TableCell tr0td0 = new TableCell();
            tr0.Cells.Add(tr0td0);
            tr0td0.ColumnSpan = 2;
            // The toolbar spans both columns and gets the full control width; its report list is
            // 16 pixels narrower than the left pane, for example 220 gives 204.
            tr0td0.Controls.Add(this.olapToolbar);
            this.olapToolbar.Width = this.Width;
            this.olapToolbar.ReportListWidth = (Unit)(int)(this.DimensionBrowserWidth.Value - 16d);

            TableRow row = new TableRow();
            this.Controls.Add(row);
            // Table attributes go on this control itself, which renders as a table element through
            // the base constructor.
            this.Attributes[StringDecoder.a("ᓌᓎᓕᓕᓙᓊᓍᓍᓒᓗᓐ")] = StringDecoder.a("ᒙ");
            this.Attributes[StringDecoder.a("ᓌᓎᓕᓕᓜᓙᓊᓌᓒᓗᓐ")] = StringDecoder.a("ᒙ");
            this.Attributes[StringDecoder.a("ᓋᓘᓛᓍᓎᓛ")] = StringDecoder.a("ᒙ");
            this.Attributes[StringDecoder.a("ᓛᓞᓕᓎᓜ")] = StringDecoder.a("ᓗᓘᓗᓎ");
            this.Style[StringDecoder.a("ᓝᓎᓡᓝᒖᓊᓕᓒᓐᓗ")] = StringDecoder.a("ᓕᓎᓏᓝ");

            // table cell 1: left pane
            TableCell cell0 = new TableCell();
            row.Cells.Add(cell0);
            cell0.VerticalAlign = VerticalAlign.Top;
            // The left cell is cached so OnPreRender can hide the whole left pane when none of its
            // three parts is shown.
            AddControl(cell0, StringDecoder.a("ᒵᒽᒪᒫᒵᒮ"));
            this.BuildPanel0(cell0);

            // table cell 2: center pane
            TableCell cell1 = new TableCell();
            row.Cells.Add(cell1);
            cell1.Width = new Unit("100%");
            this.BuildPanel1(cell1);
            // The center cell is registered after it is built; only the key matters, not the order
            // of registration.
            AddControl(cell1, StringDecoder.a("ᒻᒽᒪᒫᒵᒮ"));

            base.CreateChildControls();
        }

        /// <summary>
        /// Restores the view state from the copy kept in the Session.
        /// </summary>
        /// <param name="savedState"></param>
        protected override void LoadViewState(object savedState) 
        {
            // The savedState argument is not used. State comes from a Session entry keyed by page
            // type name, UniqueID and a fixed suffix, so each control on each page type has its
            // own entry; nothing loads when there is no entry or no HTTP context.
            if (HttpContext.Current != null) 
            {
                object viewState = HttpContext.Current.Session[this.Page.GetType().FullName + "+" + this.UniqueID + StringDecoder.a("ᒍᒼᓝᓊᓝᓎ")];
                if (viewState != null)
                {
                    base.LoadViewState(viewState);
                }        
            }
        }

        /// <summary>
        /// Saves ViewState in a Session variable. ViewState is kept out of the document markup.
        /// </summary>
        /// <returns>Returns a placeholder value.</returns>
        protected override object SaveViewState()
        {
            // Marking the style and every ViewState entry dirty makes the base save the complete
            // state, not only the changes, so the Session copy is a full snapshot.
            this.ControlStyle.SetDirty();
            this.ViewState.SetDirty(true);
            object refresult = base.SaveViewState();
            // Nothing is stored when the base returns null or there is no HTTP context, so any
            // earlier Session entry stays unchanged.
            if (refresult != null && HttpContext.Current != null)
            {
                HttpContext.Current.Session[this.Page.GetType().FullName + "+" + this.UniqueID + StringDecoder.a("ᒍᒼᓝᓊᓝᓎ")] = refresult;
            }
            // A constant placeholder is returned, so the page markup carries no real state; the
            // state is kept only in the Session.
            return 0;
        }

        /// <summary>
        /// Expands the object bootstrap events.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // IDs must be assigned before the child hierarchy is built, because frame IDs are
            // derived from them.
            this.CreateDesignModeCache();
            this.EnsureChildControls();
            base.OnInit(e);
        }

        /// <summary>
        /// Expands the object bootstrap events.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // On callbacks the Session copy is loaded explicitly before the grid/chart flag is
            // read below.
            if (this.Page.IsCallback)
            {
                this.LoadViewState(null);
            }
            base.OnLoad(e);
            this.UpdateGridChartVisibility();
        }

        private void UpdateGridChartVisibility()
        {
            // Exactly one of grid and chart is visible, chosen by ShowGrid.
            this.olapGrid.Visible = this.GridShown;
            this.OlapChart.Visible = !this.GridShown;
        }

        /// <summary>
        /// Expands the object bootstrap events.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // Switch button labels are refreshed from the manager's localized strings on each
            // pre-render.
            if (this.OlapManager != null) 
            {
                this.SetSwitchButtonCaption(StringDecoder.a("ᒰᓛᓒᓍ"), this.OlapManager.LocalizableStrings.GridCaption);
                this.SetSwitchButtonCaption(StringDecoder.a("ᒬᓑᓊᓛᓝ"), this.OlapManager.LocalizableStrings.ChartCaption);
            }

            // The whole left pane is hidden only when all three of its parts are off; otherwise
            // each part's frame is shown or hidden on its own.
            if (!this.ShowCubeSelector && !this.ShowDimensionBrowser && !this.ShowReportList)
            {
                this.SetControlVisibility(StringDecoder.a("ᒵᒽᒪᒫᒵᒮ"), false);
            }
            else
            {
                this.SetControlVisibility(StringDecoder.a("ᒵᒽᒪᒫᒵᒮ"), true);

                this.CubeSelector.Parent.Visible = ShowCubeSelector;
                this.OlapReportList.Parent.Visible = ShowReportList;
                this.OlapReportList.Visible = ShowReportList;
                this.CubeDimensionBrowser.Parent.Visible = ShowDimensionBrowser;

                ((OlapClientFrame)this.OlapReportList.Parent).Height = Unit.Empty;
                this.OlapReportList.Height = Unit.Empty;

                if (ShowDimensionBrowser && Utils.IsInDesignMode(this))
                {
                    ((OlapClientFrame)this.CubeDimensionBrowser.Parent).Height = (Unit)this.GetControlCacheMaxHeight();
                }
                // With only the report list left, its frame takes the full height below the
                // toolbar and the list 29 pixels less for the header, for example 510 and 481.
                if (!ShowDimensionBrowser && !ShowCubeSelector) 
                {
                    ((OlapClientFrame)this.OlapReportList.Parent).Height = this.GetControlHeights();
                    this.OlapReportList.Height = (Unit)((int)this.GetControlHeights().Value - 29);
                }
            }
            // Toolbar visibility is set before UpdatePanelVisibility, whose height math depends on
            // it through GetControlHeights.
            this.olapToolbar.Visible = ShowToolbar;
            // Builder rows and the series cell are hidden through their cache keys.
            this.SetControlVisibility(StringDecoder.a("ᒪᒫᒼᒵ"), ShowAxisBuilderSlicer);
            this.SetControlVisibility(StringDecoder.a("ᒪᒫᒼ"), ShowAxisBuilderSeries);
            this.SetControlVisibility(StringDecoder.a("ᒪᒫᒬ"), ShowAxisBuilderCategorical);

            this.UpdatePanelVisibility();
            this.UpdateShowGridFlag();
            // A script line keyed by a fixed prefix and ClientID is queued; during callbacks the
            // same formatted script is also registered as a startup script.
            Utils.QueueScriptLine(
                StringDecoder.a("ᓈᓈᒙ") + this.ClientID,
                string.Format(StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒽᓛᓎᓎᒗᓊᓕᓒᓐᓗᒬᓞᓋᓎᒫᓛᓘᓠᓜᓎᓛᒑᒐᓤᒙᓦᒐᒒ"), this.ClientID)
                );

            if (this.Page != null && this.Page.IsCallback) 
            {
                ChartCommands.ScriptRegistry.RegisterAnonymousStartupScript(
                    string.Format(StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒽᓛᓎᓎᒗᓊᓕᓒᓐᓗᒬᓞᓋᓎᒫᓛᓘᓠᓜᓎᓛᒑᒐᓤᒙᓦᒐᒒ"), this.ClientID)
                );
            }

            // Visibility is applied once more at the end, after any ShowGrid change made during
            // event handling.
            UpdateGridChartVisibility();
            base.OnPreRender(e);
        }

        /// <summary>
        /// Renders a standard OLAP client control.
        /// </summary>
        /// <param name="output">HTML output.</param>
        protected override void Render(HtmlTextWriter output)
        {
            // In the designer the whole hierarchy is rebuilt before each render, so property
            // changes made in the designer are reflected.
            if (this.GetDesigner() != null) 
            {
                this.Controls.Clear();
                this.controlCache.Clear();
                this.CreateChildControls();
                // OnPreRender is called directly so that visibility and sizes are applied to the
                // freshly built hierarchy.
                this.OnPreRender(EventArgs.Empty);
            }

            // Required to set a cached view state to the Session variable
            if (this.Page != null && this.Page.IsCallback)
            {
                SaveViewState();
            }

            if (this.olapManager != null) 
            {
                // Frame labels are set at render time from localized strings and captions; each
                // lookup uses the child ID plus the frame suffix given in BuildPanel0 and
                // BuildPanel1.
                OlapClientFrame frame = this.FindControl(this.CubeDimensionBrowser.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ")) as OlapClientFrame;
                if (frame != null) 
                {
                    frame.Label = this.olapManager.LocalizableStrings.CubeDimensionBrowserTitle;
                }

                frame = this.FindControl(this.cubeSelector.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ")) as OlapClientFrame;
                frame.Label = this.CubeSelector.Caption;

                frame = this.FindControl(this.builderPanel.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ")) as OlapClientFrame;
                // Each axis title comes from one localized template with the builder's axis type
                // substituted.
                frame.Label = this.OlapManager.ReplaceLocalizationKeywords(
                    this.OlapManager.LocalizableStrings.AxisTitle, 
                    this.builderPanel.AxisType);

                frame = this.FindControl(this.builderSeries.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ")) as OlapClientFrame;
                frame.Label = this.OlapManager.ReplaceLocalizationKeywords(
                    this.OlapManager.LocalizableStrings.AxisTitle, 
                    this.builderSeries.AxisType);

                frame = this.FindControl(this.builderFilter.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ")) as OlapClientFrame;
                frame.Label = this.OlapManager.ReplaceLocalizationKeywords(
                    this.OlapManager.LocalizableStrings.AxisTitle, 
                    this.builderFilter.AxisType);

                frame = this.FindControl(this.olapReportList.ID + StringDecoder.a("ᒯᓛᓊᓖᓎ")) as OlapClientFrame;
                frame.Label = this.OlapReportList.Caption;
            }

            base.Render(output);
            // Clearing the flag after output makes ShouldPopulateCallbackContent return false
            // again until the next Invalidate.
            this.invalidateRequest = false;
        }

        /// <summary>
        /// Invokes a non-public method of a visible control by reflection.
        /// </summary>
        /// <param name="c">Target control.</param>
        private void InvokeControlMethod(Control c)
        {
            // Hidden controls are skipped. The method is looked up by a fixed name among the
            // non-public instance methods of Control, ignoring case, and called with
            // EventArgs.Empty; if the lookup finds nothing, no call is made.
            if (c.Visible)
            {
                MethodInfo method = typeof(Control).GetMethod(StringDecoder.a("ᒸᓗᒹᓛᓎᒻᓎᓗᓍᓎᓛ"),
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (method != null)
                {
                    method.Invoke(c, new object[] { EventArgs.Empty });
                }
            }
        }

        private BitArray GetShowFlags()
        {
            // Bit order: 0 categorical, 1 series, 2 slicer, 3 cube selector, 4 dimension browser,
            // 5 report list; ToggleSimpleView restores the flags by these same indexes.
            BitArray myBitArray = new BitArray(6, false);
            myBitArray.Set(0, this.ShowAxisBuilderCategorical);
            myBitArray.Set(1, this.ShowAxisBuilderSeries);
            myBitArray.Set(2, this.ShowAxisBuilderSlicer);
            myBitArray.Set(3, this.ShowCubeSelector);
            myBitArray.Set(4, this.ShowDimensionBrowser);
            myBitArray.Set(5, this.ShowReportList);
            return myBitArray;
        }

        private BitArray GetShadowShowFlags()
        {
            BitArray myBitArray = null;
            // Uses the snapshot saved by ToggleSimpleView, or the current flags when none has been
            // saved.
            myBitArray = this.ClientViewState[StringDecoder.a("ᒬᒼ")] as BitArray;
            if (myBitArray == null) myBitArray = GetShowFlags();
            return myBitArray;
        }

        internal bool AllPanelsHidden()
        {
            // True only when all six panel flags are false; the toolbar and grid flags are not
            // part of the check.
            BitArray flags = GetShowFlags();
            bool result = true;
            foreach (bool b in flags)
            {
                result = result && !b;
            }
            return result;
        }

        /// <summary>
        /// Gets a flag that indicates if the control is in design mode.
        /// </summary>
        internal bool IsDesignTime
        {
            get { return this.DesignMode; }
        }
        #endregion

        #region Instance Members

        /// <summary>
        /// Maps fixed string keys to layout rows, cells, frames and switch buttons; emptied at the
        /// start of each CreateChildControls.
        /// </summary>
        private Hashtable controlCache = new Hashtable();

        #endregion

        #region Cached settings members

        /// <summary>
        /// One instance of each style per control, persisted as inner properties and copied into
        /// the children at build time.
        /// </summary>
        private DimensionBrowserStyle DimensionBrowserStyleStorage =
            new DimensionBrowserStyle();
        private AxisBuilderStyle AxisBuilderStyleStorage =
            new AxisBuilderStyle();
        private FrameStyle FrameStyleStorage = new FrameStyle();
        #endregion

        #region IPanelToogleExtensions Members

        /// <summary>
        /// Toggles between the simple view with all side panels hidden and the advanced view.
        /// </summary>
        internal void ToggleSimpleView()
        {
            // Switching to simple view saves the current six flags to ViewState and then hides
            // every panel; switching back restores them from that snapshot. Either way, the
            // Maximize command's toggled state and tooltip are updated.
            if (!AllPanelsHidden())
            {
                BitArray myBitArray = GetShowFlags();
                this.ShowAxisBuilderCategorical = false;
                this.ShowAxisBuilderSeries = false;
                this.ShowAxisBuilderSlicer = false;
                this.ShowCubeSelector = false;
                this.ShowDimensionBrowser = false;
                this.ShowReportList = false;
                // The snapshot was taken before the flags were cleared; storing it after clearing
                // would save all-false values.
                this.ClientViewState[StringDecoder.a("ᒬᒼ")] = myBitArray;
                this.ToolbarSettings.Maximize.Toggled = true;
                this.ToolbarSettings.Maximize.Description = this.OlapManager.LocalizableStrings.SwitchToAdvancedViewCommandTooltip;
            }
            else
            {
                // If no snapshot exists, the current flags come back, all false at this point, so
                // the panels stay hidden.
                BitArray myBitArray = GetShadowShowFlags();
                this.ShowAxisBuilderCategorical = myBitArray.Get(0);
                this.ShowAxisBuilderSeries = myBitArray.Get(1);
                this.ShowAxisBuilderSlicer = myBitArray.Get(2);
                this.ShowCubeSelector = myBitArray.Get(3);
                this.ShowDimensionBrowser = myBitArray.Get(4);
                this.ShowReportList = myBitArray.Get(5);
                this.ToolbarSettings.Maximize.Toggled = false;
                this.ToolbarSettings.Maximize.Description = this.OlapManager.LocalizableStrings.SwitchToSimpleViewCommandTooltip;
            }
            // Both this control and the toolbar settings are invalidated, so each reports a change
            // on the next callback.
            this.Invalidate();
            this.ToolbarSettings.Invalidate();
        }
        #endregion

        #region Control Toolbar State Management

        private OlapClientToolbarSettings internalToolbarSettings;
        /// <summary>
        /// Exposes OLAP Toolbar settings and commands.
        /// </summary>
        [
        PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("Exposes OLAP Toolbar settings and commands."),
        NotifyParentProperty(true)]
        public OlapClientToolbarSettings ToolbarSettings
        {
            get { return this.internalToolbarSettings; }
        }

        /// <summary>
        /// Set by Invalidate and cleared at the end of Render.
        /// </summary>
        bool invalidateRequest = false;

        void IOlapCallbackHandler.PopulateCallbackContent(HtmlTextWriter output, string contentType)
        {
            // Runs this control's pre-render, then invokes the reflected method on the manager and
            // each child in a fixed order (skipping hidden ones), and finally renders the whole
            // control into the callback output.
            this.OnPreRender(EventArgs.Empty);
            this.InvokeControlMethod(this.OlapManager);
            this.InvokeControlMethod(this.cubeSelector);
            this.InvokeControlMethod(this.olapReportList);
            this.InvokeControlMethod(this.cubeDimensionBrowser);
            this.InvokeControlMethod(this.builderPanel);
            this.InvokeControlMethod(this.builderFilter);
            this.InvokeControlMethod(this.builderSeries);
            this.InvokeControlMethod(this.olapGrid);
            this.InvokeControlMethod(this.olapChart);
            this.InvokeControlMethod(this.olapToolbar);
            this.Render(output);
        }

        /// <summary>
        /// The IToolbarClient members forward to ToolbarSettings, so the toolbar works with the
        /// settings object through this control.
        /// </summary>
        string IToolbarClient.ToolbarClientID
        {
            get { return ((IToolbarClient)this.ToolbarSettings).ToolbarClientID; }
        }

        IEnumerable<ICommand> IToolbarClient.Commands
        {
            get { return ((IToolbarClient)this.ToolbarSettings).Commands; }
        }

        int IToolbarClient.GroupOrderBase
        {
            get { return ((IToolbarClient)this.ToolbarSettings).GroupOrderBase; }
        }

        bool IToolbarClient.IsChanged
        {
            get { return ((IToolbarClient)this.ToolbarSettings).IsChanged; }
            set { ((IToolbarClient)this.ToolbarSettings).IsChanged = value; }
        }

        bool IOlapConditionalCallbackHandler.ShouldPopulateCallbackContent()
        {

            // Asks the dimension browser whether it needs updating and, if so, registers a startup
            // script formatted with this control's ClientID. The return value depends only on
            // invalidateRequest, not on the browser's answer.
            IOlapConditionalCallbackHandler handler = this.CubeDimensionBrowser as IOlapConditionalCallbackHandler;
            if (handler != null)
            {
                if (handler.ShouldPopulateCallbackContent())
                {
                    ChartCommands.ScriptRegistry.RegisterAnonymousStartupScript(
                        string.Format(StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒽᓛᓎᓎᒗᓊᓕᓒᓐᓗᒬᓞᓋᓎᒫᓛᓘᓠᓜᓎᓛᒑᒐᓤᒙᓦᒐᒒ"), this.ClientID)
                    );
                }
            }
            return this.invalidateRequest;
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            // Two fixed arguments switch between chart and grid: the first clears ShowGrid, the
            // second sets it, and each is followed by Invalidate. Any other argument is ignored.
            if (eventArgument == StringDecoder.a("ᓜᓠᒘᒬᓑᓊᓛᓝ")) 
            {
                this.ShowGrid = false; 
                this.Invalidate();
                return;
            }
            if (eventArgument == StringDecoder.a("ᓜᓠᒘᒰᓛᓒᓍ")) 
            {
                this.ShowGrid = true;
                this.Invalidate();
                return;
            }
        }
        #endregion
    }
}
