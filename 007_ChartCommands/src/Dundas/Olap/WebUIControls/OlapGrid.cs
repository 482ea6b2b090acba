/*
 * Server-side ASP.NET control that shows an OLAP result as a grid. It links to an OlapManager by
 * ID, rebuilds its grid state from the manager's current report, and renders that state through a
 * renderer chosen for designer or browser mode. Nearly all appearance and behaviour settings live
 * in one OlapGridBuilder, which the public properties read and write. Page events run in a fixed
 * order: OnInit prepares styles, client settings and the renderer; OnLoad attaches the manager,
 * sets fonts and registers scripts; OnPreRender binds data and the style sheet; Render writes
 * markup and the client init script. Client postbacks and callbacks come back through
 * RaisePostBackEvent, and a modified flag tells the manager whether callback content must be
 * produced again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Serialization;
using ChartCommands;
using Dundas.Charting.WebControl.Utilities;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls.OlapGrids;
using MenuItem = ChartCommands.MenuItem;
using Tuple = Dundas.Olap.Data.Tuple;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Rendered as a div. The callback interfaces let the manager ask whether the grid needs new
    /// content and then collect that markup. IPostBackEventHandler receives the drill, menu and
    /// dimension actions sent by the client scripts this control registers.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DesignerCategory("Dundas")]
    [System.Web.UI.ToolboxData("<{0}:OlapGrid runat=\"server\" />")]
    [System.Drawing.ToolboxBitmap(typeof(OlapGrid), "OLAPGrid.ico")]
    [System.ComponentModel.Designer(typeof(OlapManagerSiteDesigner))]
    public sealed class OlapGrid : WebControl, IOlapConditionalCallbackHandler, IOlapCallbackHandler, IPostBackEventHandler, ISerializable, IToolbarClient, ILocalizableControl
    {
        /// <summary>
        /// Set once PopulateData has rebuilt the grid. Later non-rebind calls in the same request,
        /// from OnPreRender and Render, then skip the rebuild. OlapDataBind forces a rebuild
        /// regardless.
        /// </summary>
        private bool m_olapDataBound;
        /// <summary>
        /// Local dirty flag. Postback actions, the toggle commands, LoadAppearance and Invalidate
        /// set it. ShouldPopulateCallbackContent reads and clears it, so the next callback
        /// re-renders the grid even when the manager reports no change.
        /// </summary>
        private bool m_viewStateModified;
        /// <summary>
        /// Created in OnInit and recreated lazily in OnPreRender and RenderContents whenever it is
        /// null. WriteToResponse clears it before and after export rendering, so each export pass
        /// gets a fresh instance.
        /// </summary>
        private GridCellRendererBase m_renderer = null;
        /// <summary>
        /// Exporting flag exposed by IsExporting. While it is set, RenderContents suppresses the
        /// renderer, and Render inlines the style sheet and skips the client init script.
        /// </summary>
        private bool m_added;
        /// <summary>
        /// Private backing delegates for the public events. The internal On... raisers invoke them
        /// only when at least one handler is attached.
        /// </summary>
        private DataCellRenderEventHandler m_dataCellRender;
        private HeaderCellRenderEventHandler m_headerRender;
        private RenderEventHandler m_cellTitleRender;
        private EventHandler m_olapDataPopulated;

        /// <summary>
        /// Default background for cells that hold an error value; ErrorBackColor reads and writes
        /// it.
        /// </summary>
        private Color m_errorBackColor = Color.Red;
        /// <summary>
        /// A single padding object. SetStyleToGridPadding assigns it by reference to several
        /// element styles, so a later change to this object shows in all of them.
        /// </summary>
        private OlapGridPadding m_padding = new OlapGridPadding();
        // Class of the empty cells; its rule is the cell rule of the style sheets.
        internal static readonly string CssEmptyTagClass = StringDecoder.a("ᓎᓖᓙᓝᓢᓌᓎᓕᓕ");
        /// <summary>
        /// Casting the integer 1 to Unit gives a one-pixel width. LoadAppearance later replaces it
        /// with the header style's border width.
        /// </summary>
        private Unit m_cellBorderWidth = (Unit)1;
        /// <summary>
        /// Holds the grid's styles, flags, axis swap state and manager reference. Most public
        /// properties are thin wrappers over its getters and setters. Dispose disposes it and sets
        /// the field to null.
        /// </summary>
        private OlapGridBuilder m_olapGridProperties = new OlapGridBuilder();
        /// <summary>
        /// Empty means no manager ID is set. The OlapManagerID getter substitutes a fixed name only
        /// in design mode.
        /// </summary>
        private string m_olapManagerID = string.Empty;
        private bool m_isWordWrappingEnabled = true;
        private OlapToolbarGridSettings m_toolbarCellSettings;
        /// <summary>
        /// Both string fields start with fixed text and are touched only through the internal
        /// script-block accessor pairs below.
        /// </summary>
        private string m_scriptFilePath = "No columns";
        private string m_styleFilePath = "No rows";
        /// <summary>
        /// Created on the first read of Parameters and kept afterwards.
        /// </summary>
        private OlapGridLocalizationParams m_parameters;

        // The header menu's items, in the order of their actions: drill down, drill up, parent members, add, remove, sort and filter.
        private List<OlapMenuItem> m_menuItems = new List<OlapMenuItem>() {
            new OlapMenuItem{ ItemText = new LocalizationInfo("DefaultToolbar_RemoveRow", "Drill down to {0}"), ItemTooltip = new LocalizationInfo("DefaultToolbar_RemoveRowTooltip", "Shows the next level down.") },
            new OlapMenuItem{ ItemText = new LocalizationInfo("DefaultToolbar_AddRow", "Drill up to {0}"), ItemTooltip = new LocalizationInfo("DefaultToolbar_AddRowTooltip", "Shows the next level up.") },
            new OlapMenuItem{ ItemText = new LocalizationInfo("DefaultToolbar_ToggleSubtotals", "Show parent members"), ItemTooltip = new LocalizationInfo("DefaultToolbar_ToggleSubtotalsTooltip", "Shows or hides the members of the levels above.") },
            new OlapMenuItem{ ItemText = new LocalizationInfo("DefaultToolbar_AddColumn", "Add dimension..."), ItemTooltip = new LocalizationInfo("DefaultToolbar_AddColumnTooltip", "Adds a dimension next to this one.") },
            new OlapMenuItem{ ItemText = new LocalizationInfo("DefaultToolbar_Remove", "Remove dimension"), ItemTooltip = new LocalizationInfo("DefaultToolbar_RemoveTooltip", "Removes this dimension from the axis.") },
            new OlapMenuItem{ ItemText = new LocalizationInfo("DefaultToolbar_ShowParentMembers", "Sort and filter..."), ItemTooltip = new LocalizationInfo("DefaultToolbar_ShowParentMembersTooltip", "Opens the sort and filter dialog of the axis.") }
            };

        /// <summary>
        /// OlapGrid Constructor.
        /// </summary>
        public OlapGrid()
            : base(HtmlTextWriterTag.Div)
        {
            // The toolbar settings receive this control; the IToolbarClient members further down
            // forward every call to them.
            m_toolbarCellSettings = new OlapToolbarGridSettings(this);
            // Turns the context menu flag on at construction, matching the DefaultValue(true) on
            // AddContextMenu, which reads this same builder setting.
            m_olapGridProperties.SetRowDimensionsEnabled(true);
        }

        /// <summary>
        /// Fires when cell in Data Area is rendering.
        /// </summary>
        [
        Description("Fires when cell in Data Area is rendering."),
        Browsable(true),
        Category("Action")
        ]
        public event DataCellRenderEventHandler DataCellRender
        {
            // Handlers are combined into the private delegate, and OnDataCellRender invokes it;
            // the other three events follow the same pattern.
            add
            {
                m_dataCellRender += value;
            }
            remove
            {
                m_dataCellRender -= value;
            }
        }
        /// <summary>
        /// Fires when header cell is rendering.
        /// </summary>
        [
        Description("Fires when header cell is rendering."),
        Browsable(true),
        Category("Action")]
        public event HeaderCellRenderEventHandler HeaderCellRender
        {
            add
            {
                m_headerRender += value;
            }
            remove
            {
                m_headerRender -= value;
            }
        }
        /// <summary>
        /// Fires when the title is rendering.
        /// </summary>
        [
        Description("Fires when header cell is rendering."),
        Browsable(true),
        Category("Action")
        ]
        public event RenderEventHandler TitleRender
        {
            add
            {
                m_cellTitleRender += value;
            }
            remove
            {
                m_cellTitleRender -= value;
            }
        }
        /// <summary>
        /// Fires when data is populated.
        /// </summary>
        [
        Description("Fires when data is populated."),
        Browsable(true),
        Category("Action")]
        public event EventHandler OlapDataPopulated
        {
            add
            {
                m_olapDataPopulated += value;
            }
            remove
            {
                m_olapDataPopulated -= value;
            }
        }

        /// <summary>
        /// Forwards both ways to the grid state's include-totals flag.
        /// </summary>
        [
        Description("Enables KPI images."),
        DefaultValue(true),
        Category("Appearance")]
        public bool ShowKpiTotals
        {
            get
            {
                return GetGridState().GetIncludeTotals();
            }
            set
            {
                GetGridState().SetIncludeTotals(value);
            }
        }
        /// <summary>
        /// Enables KPI images.
        /// </summary>
        [
        Description("Enables KPI images."),
        DefaultValue(false),
        Category("Appearance")]
        public bool ShowKpiImages
        {
            // Stored in the grid state's show-values flag.
            get
            {
                return GetGridState().GetShowValues();
            }
            set
            {
                GetGridState().SetShowValues(value);
            }
        }

        /// <summary>
        /// Sent to the client InitControl call as lowercase text, so true arrives as "true".
        /// </summary>
        [
        DefaultValue(true)
        ]
        public bool EnableWordWrapping
        {
            get { return this.m_isWordWrappingEnabled; }
            set { this.m_isWordWrappingEnabled = value; }
        }

        /// <summary>
        /// The start pair reads and writes m_scriptFilePath; the end pair below uses
        /// m_styleFilePath.
        /// </summary>
        internal string GetScriptBlockStart()
        {
            return m_scriptFilePath;
        }
        internal void SetScriptBlockStart(string value)
        {
            m_scriptFilePath = value;
        }
        internal string GetScriptBlockEnd()
        {
            return m_styleFilePath;
        }
        internal void SetScriptBlockEnd(string value)
        {
            m_styleFilePath = value;
        }
        /// <summary>
        /// Gets or sets the totals caption of the grid.
        /// </summary>
        public string TotalsCaption
        {
            // The caption is kept in the builder through its grid-id accessor pair.
            get
            {
                return m_olapGridProperties.GetGridId();
            }
            set
            {
                m_olapGridProperties.SetGridId(value);
            }
        }
        /// <summary>
        /// Gets or sets the subtotals visibility of the grid.
        /// </summary>
        [
        Description("Indicates that grid will include subtotals"),
        DefaultValue(true),
        Category("Olap")]
        public bool SubTotalsVisible
        {
            get
            {
                // Subtotal visibility is stored as the builder's headers-visible flag.
                return m_olapGridProperties.GetHeadersVisible();
            }
            set
            {
                m_olapGridProperties.SetHeadersVisible(value);
            }
        }

        /// <summary>
        /// Use this simple property to turn on or off the context menu for the grid.
        /// </summary>
        [
        Category("UI"),
        Description("Gets or sets a value of context menu is added to the grid"),
        DefaultValue(true)
        ]
        public bool AddContextMenu
        {
            // The context menu flag is the builder's row-dimensions-enabled setting, which the
            // constructor switches on.
            get
            { return m_olapGridProperties.GetRowDimensionsEnabled(); }
            set
            { m_olapGridProperties.SetRowDimensionsEnabled(value); }
        }

        /// <summary>
        /// Gives internal helpers direct access to the shared builder. Returns null after Dispose.
        /// </summary>
        internal OlapGridBuilder GetGridState()
        {
            return m_olapGridProperties;
        }
        /// <summary>
        /// m_added serves as the exporting flag. WriteToResponse sets it before rendering and
        /// clears it at the end.
        /// </summary>
        internal bool IsExporting()
        {
            return m_added;
        }
        internal void SetExporting(bool value)
        {
            m_added = value;
        }

        /// <summary>
        /// Declared without override, so it hides the inherited property and forwards both ways to
        /// base.Visible. Code holding the control as a base type reaches the base property
        /// directly.
        /// </summary>
        public bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets background color for cell with error value.
        /// </summary>
        [
        Description("Gets or sets background color for cell with error value."),
        Category("Appearance")
        ]
        public Color ErrorBackColor
        {
            get
            {
                return this.m_errorBackColor;
            }
            set
            {
                this.m_errorBackColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the tooltip text for cell with error value.
        /// </summary>
        [
        Description("Gets or sets background color for cell with error value."),
        Category("Appearance"),
        ]
        public string ErrorTooltipText
        {
            get
            {
                // The tooltip text is held in the builder's localized title.
                return m_olapGridProperties.GetLocalizedTitle();
            }
            set
            {
                m_olapGridProperties.SetLocalizedTitle(value);
            }
        }

        /// <summary>
        /// Gets or sets the background color of the grid.
        /// </summary>
        [
        Description("Gets or sets the background color of the grid.")
        ]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // One assignment sets the control's own back color and copies the value into the
                // data area style, both header element styles and the totals style. The title
                // style and the interlaced-rows style keep their own colors.
                base.BackColor = value;
                m_olapGridProperties.GetGridStyle().BackColor = value;
                m_olapGridProperties.GetRowHeaders().GetElementStyle().BackColor = value;
                m_olapGridProperties.GetColumnHeaders().GetElementStyle().BackColor = value;
                m_olapGridProperties.GetHeaderStyle().BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the border color of the grid.
        /// </summary>
        [
        Description("Gets or sets the border color of the grid.")
        ]
        public override Color BorderColor
        {
            get
            {
                return base.BorderColor;
            }
            set
            {
                base.BorderColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the border style of the grid.
        /// </summary>
        [
        Description("Gets or sets the border style of the grid.")
        ]
        public override System.Web.UI.WebControls.BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
                base.BorderStyle = value;
            }
        }
        /// <summary>
        /// Gets or sets the border width of the grid.
        /// </summary>
        [
        Description("Gets or sets the border width of the grid.")
        ]
        public override Unit BorderWidth
        {
            get
            {
                return base.BorderWidth;
            }
            set
            {
                base.BorderWidth = value;
            }
        }
        /// <summary>
        /// Gets or sets the foreground color of the grid.
        /// </summary>
        [
        Description("Gets or sets the foreground color of the grid.")
        ]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the padding of the grid.
        /// </summary>
        [
        Description("Gets or sets the padding of the grid."),
        NotifyParentProperty(true),
        Category("Appearance"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        ]
        public OlapGridPadding Padding
        {
            get
            {
                return m_padding;
            }
            set
            {
                m_padding = value;
            }
        }
        /// <summary>
        /// Gets or sets the style of the grid interlaced rows.
        /// </summary>
        [
        Description("Gets or sets the style of the grid interlaced rows."),
        NotifyParentProperty(true),
        Category("Appearance"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public OlapGridElementStyle InterlacedRowsStyle
        {
            get
            {
                return m_olapGridProperties.GetAlternateRowStyle();
            }
            set
            {
                m_olapGridProperties.SetAlternateRowStyle(value);
                // Each newly assigned style object gets a fixed ID right after assignment. The ID
                // is set on the object now held by the builder, so the replacement carries the
                // same identity as before.
                m_olapGridProperties.GetAlternateRowStyle().ID = "InterlacedRows";
            }
        }
        /// <summary>
        /// Gets or sets the style properties of the grid row headers.
        /// </summary>
        [
        Description("Gets or sets the style properties of the grid row headers."),
        Category("Appearance"),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        SoapElement("RowHeaderStyle")
        ]
        public OlapGridElementStyle RowsHeaderStyle
        {
            get
            {
                // RowsHeaderStyle reads and writes the style of the builder's column-header
                // object; ColumnsHeaderStyle below uses the row-header object.
                return m_olapGridProperties.GetColumnHeaders().GetElementStyle();
            }

            set
            {
                m_olapGridProperties.GetColumnHeaders().SetElementStyle(value);
                m_olapGridProperties.GetColumnHeaders().GetElementStyle().ID = "RowsHeader";
            }
        }
        /// <summary>
        /// Gets or sets the style of the grid totals.
        /// </summary>
        [
        Description("Gets or sets the style of grid totals."),
        Category("Appearance"),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public OlapGridElementStyle TotalsStyle
        {
            get
            {
                // Totals formatting is the builder's header style. Its Visible flag also backs
                // TotalsVisible.
                return m_olapGridProperties.GetHeaderStyle();
            }
            set
            {
                m_olapGridProperties.SetHeaderStyle(value);
                m_olapGridProperties.GetHeaderStyle().ID = "Totals";
            }
        }
        /// <summary>
        /// Gets or sets the style properties of the grid column headers.
        /// </summary>
        [
        Description("Gets or sets the style properties of the grid column headers."),
        NotifyParentProperty(true),
        Category("Appearance"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public OlapGridElementStyle ColumnsHeaderStyle
        {
            get
            {
                return m_olapGridProperties.GetRowHeaders().GetElementStyle();
            }
            set
            {
                m_olapGridProperties.GetRowHeaders().SetElementStyle(value);
                m_olapGridProperties.GetRowHeaders().GetElementStyle().ID = "ColumnsHeader";
            }
        }
        /// <summary>
        /// Gets or sets the style properties of the grid data area.
        /// </summary>
        [
        Description("Gets or sets the style properties of the grid row headers."),
        Category("Appearance"),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public OlapGridElementStyle DataAreaStyle
        {
            get
            {
                return m_olapGridProperties.GetGridStyle();
            }
            set
            {
                m_olapGridProperties.SetGridStyle(value);
                m_olapGridProperties.GetGridStyle().ID = "DataArea";
            }
        }
        /// <summary>
        /// The title style is the corner header's style, which all Title... properties share.
        /// </summary>
        internal OlapGridElementStyle GetTitleStyle()
        {
            return m_olapGridProperties.GetCornerHeader().GetStyle();
        }
        /// <summary>
        /// Gets or sets a value representing whether the grid totals are visible.
        /// </summary>
        [
        Description("Gets or sets a value representing whether the grid totals are visible."),
        Category("Appearance"),
        DefaultValue(true)
        ]
        public bool TotalsVisible
        {
            get
            {
                // Totals visibility is the Visible flag on that same header style.
                return m_olapGridProperties.GetHeaderStyle().Visible;
            }
            set
            {
                m_olapGridProperties.GetHeaderStyle().Visible = value;
            }
        }
        /// <summary>
        /// Gets or sets a value representing whether grid rows will be drawn with interlaced background color.
        /// </summary>
        [
        Description("Gets or sets a value representing whether grid rows will be drawn with interlaced background color."),
        Category("Appearance"),
        DefaultValue(true)
        ]
        public bool InterlacedRows
        {
            get
            {
                return m_olapGridProperties.GetAlternateRowShading();
            }
            set
            {
                m_olapGridProperties.SetAlternateRowShading(value);
            }
        }
        /// <summary>
        /// Gets or sets the orientation of the grid.
        /// </summary>
        [
        Description("Gets or sets the orientation of the grid."),
        Category("Appearance"),
        DefaultValue(OlapGridOrientation.Vertical)
        ]
        public OlapGridOrientation Orientation
        {
            get
            {
                // Swapped axes read as Vertical and unswapped as Horizontal. The setter writes the
                // same mapping back, so reading right after a write returns the written value.
                if (m_olapGridProperties.GetAxesSwapped())
                {
                    return OlapGridOrientation.Vertical;
                }
                else
                {
                    return OlapGridOrientation.Horizontal;
                }
            }
            set
            {
                // Any value other than Horizontal is stored as swapped.
                if (OlapGridOrientation.Horizontal == value)
                {
                    m_olapGridProperties.SetAxesSwapped(false);
                }
                else
                {
                    m_olapGridProperties.SetAxesSwapped(true);
                }
            }
        }
        /// <summary>
        /// Gets or sets a string that represents an empty cell in the grid.
        /// </summary>
        [
        Description("Gets or sets a string that represents an empty cell in the grid."),
        Category("Appearance"),
        DefaultValue("")
        ]
        public string EmptyCellValue
        {
            get
            {
                // The empty-cell text is kept in the builder's data title.
                return m_olapGridProperties.GetDataTitle();
            }
            set
            {
                m_olapGridProperties.SetDataTitle(value);
            }
        }
        /// <summary>
        /// Gets or sets the border width for cells of the grid.
        /// </summary>
        [
        Description("Gets or sets the border width for cells of the grid."),
        Category("Appearance"),
        DefaultValue("1px")]
        public Unit CellBorderWidth
        {
            get
            {
                return m_cellBorderWidth;
            }
            set
            {
                m_cellBorderWidth = value;
            }
        }
        /// <summary>
        /// Gets or sets the title text of the grid.
        /// </summary>
        [
        Description("Gets or sets the title text of the grid."),
        Category("Title")]
        public string TitleText
        {
            get
            {
                // All title properties read and write the corner header or its style.
                return m_olapGridProperties.GetCornerHeader().GetTitle();
            }
            set
            {
                m_olapGridProperties.GetCornerHeader().SetTitle(value);
            }
        }
        /// <summary>
        /// Gets or sets the title color of the grid.
        /// </summary>
        [
        Description("Gets or sets the title color of the grid."),
        DefaultValue(typeof(Color), "Grey"),
        Category("Title")
        ]
        public Color TitleColor
        {
            get
            {
                return m_olapGridProperties.GetCornerHeader().GetStyle().ForeColor;
            }
            set
            {
                m_olapGridProperties.GetCornerHeader().GetStyle().ForeColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the title back color of the grid.
        /// </summary>
        [
        Description("Gets or sets the title back color of the grid."),
        Category("Title")
        ]
        public Color TitleBackColor
        {
            get
            {
                return m_olapGridProperties.GetCornerHeader().GetStyle().BackColor;
            }
            set
            {
                m_olapGridProperties.GetCornerHeader().GetStyle().BackColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the title alignment of the grid.
        /// </summary>
        [
        Description("Gets or sets the title alignment of the grid."),
        Category("Title"),
        NotifyParentProperty(true),
        DefaultValue(OlapGridAlignment.Center)
        ]
        public OlapGridAlignment TitleAlignment
        {
            get
            {
                return m_olapGridProperties.GetCornerHeader().GetStyle().Alignment;
            }
            set
            {
                m_olapGridProperties.GetCornerHeader().GetStyle().Alignment = value;
            }
        }
        /// <summary>
        /// Gets or sets the title font of the grid.
        /// </summary>
        [
        Description("Gets or sets the title font of the grid."),
        Category("Title"),
        NotifyParentProperty(true)
        ]
        public Font TitleFont
        {
            get
            {
                Font font = null;

                // Returns null when the style has no inner font. Otherwise it builds a
                // System.Drawing font from the style's name and size value with the matching flags
                // combined; for example, Bold and Underline set give FontStyle.Bold |
                // FontStyle.Underline.
                if (m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont != null)
                {
                    FontStyle style = FontStyle.Regular;
                    if (m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Bold)
                    {
                        style = FontStyle.Bold;
                    }
                    if (m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Italic)
                    {
                        style = style | FontStyle.Italic;
                    }
                    if (m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Strikeout)
                    {
                        style = style | FontStyle.Strikeout;
                    }
                    if (m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Underline)
                    {
                        style = style | FontStyle.Underline;
                    }

                    // Only the numeric value of the font unit is passed, so the unit type of the
                    // web font size is not carried into the font.
                    font = new Font(m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Name, (float)m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Size.Unit.Value, style);
                }
                return font;
            }
            set
            {
                // The value must not be null. Bold, italic, name, size, underline and strikeout
                // are copied one by one into the existing inner font; the style object itself is
                // not replaced.
                Font font = value;
                m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Bold = font.Bold;
                m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Italic = font.Italic;
                m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Name = font.Name;
                m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Size = new FontUnit(font.Size);
                m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Underline = font.Underline;
                m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.Strikeout = font.Strikeout;
            }
        }
        /// <summary>
        /// Gets or sets the title padding of the grid.
        /// </summary>
        [
        Description("Gets or sets the title font of the grid."),
        Category("Title"),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public OlapGridPadding TitlePadding
        {
            get
            {
                return m_olapGridProperties.GetCornerHeader().GetStyle().Padding;
            }
            set
            {
                m_olapGridProperties.GetCornerHeader().GetStyle().Padding = value;
            }
        }
        /// <summary>
        /// Gets or sets a value representing whether the grid title is visible.
        /// </summary>
        [
        Description("Gets or sets a value representing whether the grid title is visible."),
        Category("Title"),
        DefaultValue(true),
        DisplayName("(TitleVisible)")
        ]
        public bool TitleVisible
        {
            get
            {
                return m_olapGridProperties.GetCornerHeader().GetStyle().Visible;
            }
            set
            {
                m_olapGridProperties.GetCornerHeader().GetStyle().Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that represents whether individual, member-based drill down is enabled.
        /// </summary>
        [
        Description("Gets or sets a value that represents whether individual, member-based drill down is enabled."),
        Category("Olap"),
        DefaultValue(true),
        ]
        public bool EnableMemberDrillDown
        {
            get
            {
                return m_olapGridProperties.GetDrillDownEnabled();
            }
            set
            {
                m_olapGridProperties.SetDrillDownEnabled(value);
            }
        }
        /// <summary>
        /// Gets or sets the ID of the OlapManager.
        /// </summary>
        [
        Description("Gets or sets the ID of the OlapManager."),
        Category("Olap"),
        TypeConverter(typeof(OlapManagerNameConverter))
        ] 
        public String OlapManagerID
        {
            get
            {
                // In design mode an empty ID reads as "OlapManager1"; at run time the stored value
                // is returned unchanged, including empty.
                if (string.IsNullOrEmpty(m_olapManagerID) && this.DesignMode)
                {
                    return "OlapManager1";
                }
                else
                {
                    return m_olapManagerID;
                }
            }
            set
            {
                // A changed ID first detaches the current manager through the OlapManager setter,
                // which unregisters this control and unsubscribes its report handlers. Setting the
                // same ID again does nothing.
                if (value != m_olapManagerID)
                {
                    OlapManager = null;
                    // Null is stored as empty, which the lookups treat as no ID.
                    m_olapManagerID = value == null ? string.Empty : value;
                    // Reading OlapManager runs its getter. The getter searches the naming
                    // container for a control or field with the new ID and attaches it through the
                    // setter.
                    bool isDesignMode = OlapManager == null;
                }
            }
        }
        /// <summary>
        /// Gets or sets the OlapManager of the grid.
        /// </summary>
        [
        Browsable(false),
        Description("Gets or sets the OlapManager of the grid."),
        Category("Olap"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        SerializationVisibility(SerializationVisibility.Hidden)
        ]
        public OlapManager OlapManager
        {
            get
            {
                // Resolves the manager by ID from the naming container on the first read while
                // none is attached. Without a naming container or an ID, the getter returns
                // whatever the builder holds.
                if (m_olapGridProperties.GetOlapManager() == null && !String.IsNullOrEmpty(OlapManagerID) && this.NamingContainer != null)
                {
                    OlapManager = (OlapManager)OlapHelpers.FindControlOrField(this.NamingContainer, OlapManagerID);
                }
                return m_olapGridProperties.GetOlapManager();
            }
            set
            {
                // Assigning the manager that is already attached returns early, so handlers are
                // never subscribed twice.
                if (value == m_olapGridProperties.GetOlapManager())
                {
                    return;
                }
                // The old manager is detached while the builder still holds it, because
                // UnSubscribeTo_OlapManager_ReportEvents reads the manager from the builder.
                if (m_olapGridProperties.GetOlapManager() != null)
                {
                    m_olapGridProperties.GetOlapManager().UnRegisterCallBackControl((WebControl)this);
                    UnSubscribeTo_OlapManager_ReportEvents();
                }

                // After storing a non-null manager, the control registers for callbacks,
                // subscribes to report changes and updates, registers for localization and adds
                // the KPI images. A null value leaves the grid detached.
                m_olapGridProperties.SetOlapManager(value);
                if (m_olapGridProperties.GetOlapManager() != null)
                {
                    m_olapGridProperties.GetOlapManager().RegisterCallBackControl((WebControl)this);
                    SubscribeTo_OlapManager_ReportEvents();

                    m_olapGridProperties.GetOlapManager().LocalizationManager.RegisterLocalizableControl(this);
                    OlapHelpers.AddKpiImages(OlapManager);
                }
            }
        }
        /// <summary>
        /// Gets the toolbar settings of the grid.
        /// </summary>
        [
        Description("Gets the toolbar settings of the grid."),
        Category("Olap"),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public OlapToolbarGridSettings ToolbarSettings
        {
            get
            {
                return m_toolbarCellSettings;
            }
        }
        #region IToolbarClient Members

        /// <summary>
        /// Each IToolbarClient member forwards to ToolbarSettings through an explicit interface
        /// cast.
        /// </summary>
        string IToolbarClient.ToolbarClientID
        {
            get { return ((IToolbarClient)ToolbarSettings).ToolbarClientID; }
        }

        IEnumerable<ICommand> IToolbarClient.Commands
        {
            get { return ((IToolbarClient)ToolbarSettings).Commands; }
        }

        int IToolbarClient.GroupOrderBase
        {
            get { return ((IToolbarClient)ToolbarSettings).GroupOrderBase; }
        }

        bool IToolbarClient.IsChanged
        {
            get { return ((IToolbarClient)ToolbarSettings).IsChanged; }
            set { ((IToolbarClient)ToolbarSettings).IsChanged = value; }
        }
        #endregion
        /// <summary>
        /// Each raiser checks its delegate for null, so nothing happens when no handler is
        /// attached. The raisers are internal, so only code inside this assembly can fire the
        /// events.
        /// </summary>
        internal void OnDataCellRender(DataCellRenderEventArgs e)
        {
            if (m_dataCellRender != null)
            {
                m_dataCellRender(this, e);
            }
        }
        internal void OnHeaderCellRender(HeaderCellRenderEventArgs e)
        {
            if (m_headerRender != null)
            {
                m_headerRender(this, e);
            }
        }
        internal void OnTitleRender(RenderEventArgs e)
        {
            if (m_cellTitleRender != null)
            {
                m_cellTitleRender(this, e);
            }
        }
        internal void OnOlapDataPopulated(EventArgs e)
        {
            if (m_olapDataPopulated != null)
            {
                m_olapDataPopulated(this, e);
            }
        }

        /// <summary>
        /// Resolves the OlapManager, names the styles, applies the parent font and registers scripts.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Resolving again here attaches the manager if the lookup at the end of OnInit found
            // nothing.
            this.ResolveOlapManager();
            // The style names are set on every load and match the public property names of the
            // styles.
            this.m_olapGridProperties.GetHeaderStyle().Name = "TotalsStyle";
            this.m_olapGridProperties.GetGridStyle().Name = "DataAreaStyle";
            this.m_olapGridProperties.GetAlternateRowStyle().Name = "InterlacedStyle";
            this.m_olapGridProperties.GetColumnHeaders().GetElementStyle().Name = "RowsHeaderStyle";
            this.m_olapGridProperties.GetRowHeaders().GetElementStyle().Name = "ColumnsHeaderStyle";

            //Set the parent font.
            FontInfo fontInfo = null;
            // Falls back to the parent's font when this control's font is null. If the parent is
            // not a WebControl the cast throws, the exception is swallowed, and the styles receive
            // null.
            if (this.Font != null)
            {
                fontInfo = this.Font;
            }
            else
            {
                try
                {
                    fontInfo = ((WebControl)Parent).Font;
                }
                catch
                {
                }
            }
            // The same FontInfo becomes the parent font of every element style, including the
            // title style.
            m_olapGridProperties.GetHeaderStyle().parentFont = fontInfo;

            m_olapGridProperties.GetGridStyle().parentFont = fontInfo;

            m_olapGridProperties.GetCornerHeader().GetStyle().parentFont = fontInfo;

            m_olapGridProperties.GetAlternateRowStyle().parentFont = fontInfo;

            m_olapGridProperties.GetColumnHeaders().GetElementStyle().parentFont = fontInfo;

            m_olapGridProperties.GetRowHeaders().GetElementStyle().parentFont = fontInfo;

            //Register Javascripts.
            if (!this.Page.IsCallback)
            {
                // The renderer's scripts are registered only on full requests. m_renderer was set
                // in OnInit, which runs before this.
                this.m_renderer.RegisterScript(this.Page);
            }

            // Chart scripts are registered on every request, callbacks included.
            ChartWebHelpers.RegisterChartScripts();

            // Registers this grid with the manager and queues or registers its client setup
            // scripts.
            this.OLAPControlLoad();

            // Call the base class OnLoad
            base.OnLoad(e);
        }

        /// <summary>
        /// Prepares styles, client settings and the renderer.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // The style appliers run first, so the font merges, the default-copy pass and the
            // client settings that follow work on the applied styles.
            m_olapGridProperties.ApplyStyleAppliers(this.DesignMode);

            // FontInfo.MergeWith copies only the values the style font leaves unset, so fonts set
            // on a style win over the control's font.
            m_olapGridProperties.GetGridStyle().InnerFont.MergeWith(Font);
            m_olapGridProperties.GetAlternateRowStyle().InnerFont.MergeWith(Font);
            m_olapGridProperties.GetColumnHeaders().GetElementStyle().InnerFont.MergeWith(Font);
            m_olapGridProperties.GetRowHeaders().GetElementStyle().InnerFont.MergeWith(Font);
            m_olapGridProperties.GetHeaderStyle().InnerFont.MergeWith(Font);
            m_olapGridProperties.GetCornerHeader().GetStyle().InnerFont.MergeWith(Font);

            // Applies the registered styles, then turns default copies back on.
            SetAllStylesToDefaultCopyAndDesignerStyles();
            // Reads the size and flags that the client posted back, before the renderer is
            // created.
            LoadClientSettings();

            // Chooses the Designer mode in design mode. At run time it uses the callback mode when
            // IsBrowserIE returns true and the non-callback mode for any other browser.
            m_renderer = GridRendererFactory.CreateRenderer(this, this.DesignMode ? Dundas.Olap.WebUIControls.RendererMode.Designer : (this.IsBrowserIE() ? Dundas.Olap.WebUIControls.RendererMode.BrowserWithCallback : Dundas.Olap.WebUIControls.RendererMode.BrowserWithoutCallback));

            Style.Add(HtmlTextWriterStyle.Position, "relative");

            if (!this.DesignMode)
            {
                // At run time the grid starts hidden. Only WriteToResponse removes this visibility
                // entry, and only for the export rendering.
                Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
            Style.Add(HtmlTextWriterStyle.Overflow, "hidden");

            // The default class is added only when no CssClass is set. An empty CssClass is also
            // what makes Render inline the style sheet during callbacks and export.
            if (String.IsNullOrEmpty(CssClass))
            {
                Attributes.Add("class", "OlapGrid");
            }

            // Requires control state, so the page saves and restores it for this control.
            this.Page.RegisterRequiresControlState(this);
            base.OnInit(e);

            // The manager lookup runs after base.OnInit, once the control sits in its naming
            // container.
            this.ResolveOlapManager();
        }

        /// <summary>
        /// When the manager updates its current report, the grid writes its appearance into that
        /// report under its UniqueID.
        /// </summary>
        private void OlapManager_CurrentOlapReportUpdate(object sender, ReportEventArgs e)
        {
            SaveAppearance(e.Report);
        }

        /// <summary>
        /// When the manager switches reports, the grid loads its appearance from the new report, if
        /// one is stored there under its UniqueID.
        /// </summary>
        private void OlapManager_CurrentOlapReportChanged(object sender, ReportEventArgs e)
        {
            LoadAppearance(e.Report);
        }

        /// <summary>
        /// Populates data and prepares the styles before rendering.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // Localized text is loaded before data population and rendering.
            if (OlapManager != null)
            {
                OlapManager.LocalizationManager.LoadControl(this);
            }

            // Rebuilds only if nothing has bound yet in this request. Without a manager, no
            // rebuild happens.
            PopulateData(false);
            // The renderer can be null here after WriteToResponse cleared it.
            if (m_renderer == null)
            {
                m_renderer = GridRendererFactory.CreateRenderer(this, this.DesignMode ? Dundas.Olap.WebUIControls.RendererMode.Designer : (this.IsBrowserIE() ? Dundas.Olap.WebUIControls.RendererMode.BrowserWithCallback : Dundas.Olap.WebUIControls.RendererMode.BrowserWithoutCallback));
            }
            if (!this.Page.IsCallback)
            {
                // On full requests, the shared padding and cell border width go into each element
                // style before the style sheet is registered. The title style is left out of this
                // step.
                SetStyleToGridPadding(m_olapGridProperties.GetHeaderStyle());
                SetStyleToGridPadding(m_olapGridProperties.GetGridStyle());
                SetStyleToGridPadding(InterlacedRowsStyle);
                SetStyleToGridPadding(m_olapGridProperties.GetColumnHeaders().GetElementStyle());
                SetStyleToGridPadding(m_olapGridProperties.GetRowHeaders().GetElementStyle());
                m_renderer.RegisterStyleSheet();
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// Overrides the Control.Dispose method to provide a custom Disposal implementation.
        /// </summary>
        public override void Dispose()
        {
            // Detaches from the manager before the builder is disposed, because unsubscribing
            // reads the manager from the builder.
            if (m_olapGridProperties.GetOlapManager() != null)
            {
                m_olapGridProperties.GetOlapManager().UnRegisterCallBackControl((WebControl)this);
                UnSubscribeTo_OlapManager_ReportEvents();
            }

            //Dispose the properties.
            if (m_olapGridProperties != null)
            {
                // After disposal the builder field is null, so property access that goes through
                // it no longer works.
                m_olapGridProperties.Dispose();
                m_olapGridProperties = null;
            }
            base.Dispose();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void RaisePostBackEvent(string eventArgument)
        {
            if (OlapManager != null)
            {
                OlapManager.LocalizationManager.LoadControl(this);
            }

            // Toolbar arguments take the form "eventName&command"; the text after the first '&' is
            // passed to the matched action.
            int separatorPosition = eventArgument.IndexOf('&');
            if (separatorPosition > -1)
            {
                // The two arrays pair by index: the add-row event runs DrillUpByKey, the
                // add-column event runs DrillDownByKey, and the toggle-member-buttons event runs
                // RaiseDimensionClick.
                string[] toolbarEventNames = new string[] { Utils.OlapToolbarAddRowEventName, Utils.OlapToolbarAddColumnEventName, Utils.OlapToolbarToggleMemberButtonsEventName };
                string cmd = eventArgument.Substring(separatorPosition + 1);
                CallbackAction[] actions = new CallbackAction[3] { new CallbackAction(m_olapGridProperties.DrillUpByKey), new CallbackAction(m_olapGridProperties.DrillDownByKey), new CallbackAction(RaiseDimensionClick) };
                string eventName = eventArgument.Substring(0, separatorPosition);
                for (int i = 0; i < toolbarEventNames.Length; i++)
                {
                    if (toolbarEventNames[i] == eventName)
                    {
                        actions[i](cmd);
                        // A matched toolbar event marks the grid modified, so the next callback
                        // re-renders it, and ends the parsing.
                        this.m_viewStateModified = true;
                        return;
                    }
                }
            }
            // Menu requests carry the toggle-totals key followed by "axis,dimension". For example,
            // key + "0,2" asks for the menu of dimension 2 on axis 0; non-numeric parts make
            // int.Parse throw.
            if (eventArgument.StartsWith(Utils.S_ToggleTotalsKey))
            {
                string key = eventArgument.Substring(Utils.S_ToggleTotalsKey.Length);
                string[] elements = key.Split(',');
                int position = int.Parse(elements[0]);
                int tupleType = int.Parse(elements[1]);
                
                // With swapped axes, the client's axis positions 0 and 1 trade places, so key +
                // "0,2" becomes axis 1, dimension 2. Any other position stays as sent.
                if (this.m_olapGridProperties.GetAxesSwapped())
                {
                    position = position == 0 ? 1 : 0;
                }
                ToggleSubtotalsClick(position, tupleType);
                return;
            }
            // Anything else is tried as an OLAP action, and text without the action prefix is
            // ignored there.
            PerformOlapAction(eventArgument);
        }

        internal List<OlapMenuItem> MenuItems
        {
            get { return m_menuItems; }
        }

        /// <summary>
        /// Returns the first item whose ItemText.Value equals text, or null. ToggleSubtotalsClick
        /// uses the result directly, so the keys it passes must match an item in m_menuItems.
        /// </summary>
        private OlapMenuItem GetMenuItemByText(string text)
        {
            foreach (OlapMenuItem value in m_menuItems)
            {
                if (value.ItemText.Value == text) { return OlapManager == null ? value : value; }
            }
            return null;
        }

        /// <summary>
        /// Builds the header context menu for one dimension and registers its markup as a script
        /// under "_Tree". If the axis or dimension lookup throws, the exception is caught and no
        /// menu is built.
        /// </summary>
        private void ToggleSubtotalsClick(int axisPosition, int dimensionIndex)
        {
            Menu2 menu = new Menu2(this.ClientID + "_Menu");
            AxisDescriptor axisDesc = null;
            DimensionDescriptor dimDesc = null;
            try
            {
                axisDesc = m_olapGridProperties.GetOlapManager().CurrentOlapReport.AxisDescriptors[axisPosition];
                dimDesc = axisDesc.Dimensions[dimensionIndex];
            }
            catch
            {
                return;
            }
            
            String nextLevelUniqueName = String.Empty;
            String prevLevelUniqueName = String.Empty;
            
            CubeDataSchema schema = this.OlapManager.GetDataSchema();
            // The level names come back empty when there is no previous or next level. Non-empty
            // names are then looked up in the schema, and the level's ToString text replaces the
            // unique name for display.
            dimDesc.GetPrevNextLevelNames(schema, true, out prevLevelUniqueName, out nextLevelUniqueName);

            Dundas.Olap.Data.Level nextLevel = (nextLevelUniqueName.Length == 0) ? null : (Dundas.Olap.Data.Level)schema.FindLevelByUniqueName(nextLevelUniqueName);
            Dundas.Olap.Data.Level prevLevel = (prevLevelUniqueName.Length == 0) ? null : (Dundas.Olap.Data.Level)schema.FindLevelByUniqueName(prevLevelUniqueName);

            if (nextLevel != null)
            {
                nextLevelUniqueName = nextLevel.ToString();
            }
            if (prevLevel != null)
            {
                prevLevelUniqueName = prevLevel.ToString();
            }

            // canClick is true when the axis holds at least one dimension other than measures. For
            // example, an axis with measures and a product dimension makes CanToggleSubTotalsClick
            // false and canClick true. It enables the parent-members item and decides whether sort
            // and filter is offered.
            bool canClick = !CanToggleSubTotalsClick(axisDesc);
            // Passed as the second argument with most item callbacks; the add and sort-and-filter
            // items pass an empty string instead.
            string callbackEventReference = "s-t&";

            // The numeric axis position parses as the DataAxisType with that underlying value.
            DataAxisType axisType = (DataAxisType)Enum.Parse(typeof(DataAxisType), axisPosition.ToString());

            OlapMenuItem item = null;
            // The drill and parent-members items are added only for non-slicer axes.
            if (axisType != DataAxisType.Slicer)
            {
                item = GetMenuItemByText("DefaultToolbar_RemoveRow");
                // Callback arguments use the form prefix + "axis,dimension,action;axis", for
                // example prefix + "1,0,drilldown;1", which PerformOlapAction splits apart again.
                // This item shows the previous level's name and is enabled only when that name is
                // not empty.
                menu.MenuItems.Add(new MenuItem(string.Format(item.ItemText.Text, prevLevelUniqueName), 
                                           item.ItemTooltip.Text, 
                                           DundasGetResPage.ResolveImageUrl("TOOLBAR_REMOVE"),
                                            this.OlapManager.GetCallbackEventReference(this, Utils.S_OlapActionPrefix + axisPosition.ToString() + "," + dimensionIndex.ToString() + ",drilldown;" + axisPosition.ToString(), callbackEventReference),
                                           prevLevelUniqueName.Length > 0,
                                           false
                                           ));

                item = GetMenuItemByText("DefaultToolbar_AddRow");
                // This item shows the next level's name, is enabled only when one exists, and
                // sends the drillup action.
                menu.MenuItems.Add(new MenuItem(string.Format(item.ItemText.Text, nextLevelUniqueName),
                                           item.ItemTooltip.Text, 
                                           DundasGetResPage.ResolveImageUrl("TOOLBAR_ADD"),
                                            this.OlapManager.GetCallbackEventReference(this, Utils.S_OlapActionPrefix + axisPosition.ToString() + "," + dimensionIndex.ToString() + ",drillup;" + axisPosition.ToString(), callbackEventReference),
                                           nextLevelUniqueName.Length > 0,
                                           false
                                           ));

                // Argument-less MenuItem entries are placed between the groups of action items.
                menu.MenuItems.Add(new MenuItem());
                item = GetMenuItemByText("DefaultToolbar_ToggleSubtotals");
                // The icon reflects ShowAllParentLevels, using SUBTOTALS_ON when it is set;
                // canClick decides whether the item is enabled.
                menu.MenuItems.Add(new MenuItem(item.ItemText.Text, 
                                            item.ItemTooltip.Text, 
                                            DundasGetResPage.ResolveImageUrl(string.Concat("TOOLBAR_", dimDesc.ShowAllParentLevels ? "SUBTOTALS_ON" : "SUBTOTALS")),
                                            this.OlapManager.GetCallbackEventReference(this, Utils.S_OlapActionPrefix + axisPosition.ToString() + "," + dimensionIndex.ToString() + ",showParentMembers;" + axisPosition.ToString(), callbackEventReference),
                                            canClick,
                                            false
                                           ));

                menu.MenuItems.Add(new MenuItem());
            }
            item = GetMenuItemByText("DefaultToolbar_AddColumn");
            // The add item is always enabled. Its action ends in "add;" with an empty info part,
            // which still splits into two pieces.
            menu.MenuItems.Add(new MenuItem(item.ItemText.Text,
                                       item.ItemTooltip.Text, 
                                       DundasGetResPage.ResolveImageUrl("TOOLBAR_ADD"),
                                        this.OlapManager.GetCallbackEventReference(this, Utils.S_OlapActionPrefix + axisPosition.ToString() + "," + dimensionIndex.ToString() + ",add;", string.Empty),
                                       true,
                                       false
                                       ));

            item = GetMenuItemByText("DefaultToolbar_Remove");

            // Removal is enabled for any dimension other than measures, and for measures only when
            // the manager's AllowRemoveMeasures is true.
            menu.MenuItems.Add(new MenuItem(item.ItemText.Text,
                                        item.ItemTooltip.Text, 
                                        DundasGetResPage.ResolveImageUrl("TOOLBAR_CLOSE"),
                                        this.OlapManager.GetCallbackEventReference(this, Utils.S_OlapActionPrefix + axisPosition.ToString() + "," + dimensionIndex.ToString() + ",remove;" + axisPosition.ToString(), callbackEventReference),
                                        this.OlapManager.AllowRemoveMeasures || dimDesc.DimensionName != OlapManager.MeasuresName,
                                        false));

            if (axisType != DataAxisType.Slicer)
            {
                // Sort and filter is added, after another argument-less entry, only when canClick
                // is true.
                if (canClick)
                {
                    menu.MenuItems.Add(new MenuItem());

                    item = GetMenuItemByText("DefaultToolbar_ShowParentMembers");
                    menu.MenuItems.Add(new MenuItem(item.ItemText.Text, 
                                                item.ItemTooltip.Text, 
                                                DundasGetResPage.ResolveImageUrl("TOOLBAR_EXPAND"),
                                                this.OlapManager.GetCallbackEventReference(this, Utils.S_OlapActionPrefix + axisPosition.ToString() + "," + dimensionIndex.ToString() + ",filter;", string.Empty),
                                                true,
                                                false
                                               ));
                }
            }
            ScriptRegistry.RegisterScript("_Tree", menu.RenderToString());
        }
        /// <summary>
        /// Returns true when every dimension on the axis is the measures dimension, and also for an
        /// axis with no dimensions.
        /// </summary>
        private static bool CanToggleSubTotalsClick(AxisDescriptor axis)
        {
            foreach (DimensionDescriptor dim in axis.Dimensions)
            {
                if (dim.DimensionName != OlapManager.MeasuresName)
                {
                    return false;
                }
            }
            return true;
        }

        private void PerformOlapAction(string argument)
        {
            // Arguments without the prefix are ignored. Replace removes every occurrence of the
            // prefix. For example, prefix + "1,0,drillup;1" yields axis 1, dimension 0 and the
            // pieces "drillup" and "1".
            if (argument.StartsWith(Utils.S_OlapActionPrefix))
            {
                argument = argument.Replace(Utils.S_OlapActionPrefix, "");
                string[] parameters = argument.Split(',');
                int axisPosition = int.Parse(parameters[0]);
                int dimensionIndex = int.Parse(parameters[1]);
                string[] actionAndInfo = parameters[2].Split(';');
                DataAxisType axisType = (DataAxisType)Enum.Parse(typeof(DataAxisType), axisPosition.ToString());

                // Acts only when the action part splits into exactly two pieces. A dimension index
                // at or beyond the axis's dimension count is ignored silently.
                if (actionAndInfo.Length == 2)
                {
                    IList dimensions = m_olapGridProperties.GetOlapManager().CurrentOlapReport.AxisDescriptors[axisPosition].Dimensions;
                    if (dimensions.Count > dimensionIndex)
                    {
                        DimensionDescriptor dim = (DimensionDescriptor)dimensions[dimensionIndex];

                        string action = actionAndInfo[0];
                        switch (action)
                        {
                            case "add":
                                OlapManager.ExecuteAddDimensionDialog(dimensionIndex, axisType);
                                break;
                            case "drilldown":
                                // The changed descriptor is written back to its axis only when the
                                // drill call reports success.
                                if (dim.DrillDownLevel(OlapManager.GetDataSchema()))
                                {
                                    OlapManager.SetAxisDimensionDescriptor(axisType, dim);
                                }
                                break;
                            case "drillup":
                                if (dim.DrillUpLevel(OlapManager.GetDataSchema()))
                                {
                                    OlapManager.SetAxisDimensionDescriptor(axisType, dim);
                                }
                                break;
                            case "filter":
                                OlapManager.ExecuteSortAndFilterDialog(axisType);
                                break;
                            case "showParentMembers":
                                // Flips the parent-levels flag in place, then notifies the manager
                                // that this axis's dimensions changed.
                                dim.ShowAllParentLevels = !dim.ShowAllParentLevels;
                                OlapManager.OnDataAxisDimensionsChanged(axisType);
                                break;
                            case "remove":
                                OlapManager.RemoveAxisDimensionDescriptor(dim);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Expects "params|" followed by two more characters and then the unique name. For
        /// "X|abName" the params are "X" and the name is "Name"; without a '|', Substring throws.
        /// </summary>
        private void RaiseDimensionClick(string info)
        {
            int separatorIndex = info.IndexOf('|');
            string actionParams = info.Substring(0, separatorIndex);
            string elementUniqueName = info.Substring(separatorIndex + 3);

            DataAxisType type = ParseCubeElementName(actionParams, elementUniqueName);
            // The last argument is true only for the column or row option-button parameters.
            m_olapGridProperties.DrillToMember(type, elementUniqueName, actionParams == Utils.S_CC_OPTIONBTN || actionParams == Utils.S_RC_OPTIONBTN);

        }
        /// <summary>
        /// Picks the data axis that a clicked element belongs to.
        /// </summary>
        private DataAxisType ParseCubeElementName(string actionParams, string elementUniqueName)
        {
            int columnAxisIndex = 0;
            int rowAxisIndex = 1;
            DataAxisType[] axisTypes = new DataAxisType[] { DataAxisType.Categorical, DataAxisType.Series };
            if (m_olapGridProperties.GetAxesSwapped())
            {
                columnAxisIndex = 1;
                rowAxisIndex = 0;
            }
            // Measures elements, other than option-button clicks, go to Categorical when that axis
            // holds the measures dimension and to Series otherwise; the swap flag plays no part
            // here.
            if (elementUniqueName.Contains(OlapManager.MeasuresName) && actionParams != Utils.S_CC_OPTIONBTN && actionParams != Utils.S_RC_OPTIONBTN)
            {
                if (m_olapGridProperties.GetOlapManager().CurrentOlapReport.AxisDescriptorCategorical.Dimensions.FindByName(OlapManager.MeasuresName) != null)
                {
                    return DataAxisType.Categorical;
                }
                return DataAxisType.Series;
            }
            // Without swapping, the column option button maps to Categorical and every other click
            // maps to Series; swapped axes reverse both.
            if (actionParams == Utils.S_CC_OPTIONBTN)
            {
                return axisTypes[columnAxisIndex];
            }
            return axisTypes[rowAxisIndex];
        }
        /// <summary>
        /// Appearance goes to and from XML through GridXmlHelper. The flag is true for the report
        /// bag and false for streams and resource defaults.
        /// </summary>
        private string GetGridAppearanceProperties(bool encode)
        {
            return GridXmlHelper.SaveGridXml(this, encode);
        }
        private void SetGridAppearanceProperties(string base64, bool decode)
        {
            GridXmlHelper.LoadGridXml(this, base64, decode);
        }
        internal void LoadClientSettings()
        {
            if (this.Page.IsPostBack)
            {
                // The client posts a hidden field named ClientID + "_ViewState" holding
                // "width;height;drilldown;interlaced". For example, "300px;200px;true;" sets width
                // and height and enables drill down, but leaves InterlacedRows unchanged because
                // its field is empty.
                string viewState = this.Page.Request[String.Format("{0}_ViewState", this.ClientID)];
                if (viewState == null)
                {
                    return;
                }

                // The value must split into at least four fields; empty fields are skipped, and
                // non-empty ones must parse as Unit or bool.
                string[] viewStates = viewState.Split(';');

                if (!String.IsNullOrEmpty(viewStates[0]))
                {
                    this.Width = Unit.Parse(viewStates[0]);
                }
                if (!String.IsNullOrEmpty(viewStates[1]))
                {
                    this.Height = Unit.Parse(viewStates[1]);
                }
                if (!String.IsNullOrEmpty(viewStates[2]))
                {
                    m_olapGridProperties.SetDrillDownEnabled(bool.Parse(viewStates[2]));
                }
                if (!String.IsNullOrEmpty(viewStates[3]))
                {
                    this.InterlacedRows = bool.Parse(viewStates[3]);
                }
            }
        }

        /// <summary>
        /// Only RowsHeaderStyle is written to the serialization info.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("RowHeaderStyle", this.RowsHeaderStyle);
        }
        private void SetAllStylesToDefaultCopyAndDesignerStyles()
        {
            //Make sure that the styles don't copy the Default properties.
            m_olapGridProperties.GetGridStyle().UseDefaultCopy = false;
            m_olapGridProperties.GetAlternateRowStyle().UseDefaultCopy = false;
            m_olapGridProperties.GetColumnHeaders().GetElementStyle().UseDefaultCopy = false;
            m_olapGridProperties.GetRowHeaders().GetElementStyle().UseDefaultCopy = false;
            m_olapGridProperties.GetHeaderStyle().UseDefaultCopy = false;
            m_olapGridProperties.GetCornerHeader().GetStyle().UseDefaultCopy = false;

            //Apply the registered styles.
            StyleRegistry.Instance.ApplyRegisteredStyle(m_olapGridProperties.GetGridStyle());
            StyleRegistry.Instance.ApplyRegisteredStyle(m_olapGridProperties.GetAlternateRowStyle());
            StyleRegistry.Instance.ApplyRegisteredStyle(m_olapGridProperties.GetColumnHeaders().GetElementStyle());
            StyleRegistry.Instance.ApplyRegisteredStyle(m_olapGridProperties.GetRowHeaders().GetElementStyle());
            StyleRegistry.Instance.ApplyRegisteredStyle(m_olapGridProperties.GetHeaderStyle());
            StyleRegistry.Instance.ApplyRegisteredStyle(m_olapGridProperties.GetCornerHeader().GetStyle());

            //Merge the DefaultCopy styles with the Designers styles.
            m_olapGridProperties.GetGridStyle().UseDefaultCopy = true;
            m_olapGridProperties.GetAlternateRowStyle().UseDefaultCopy = true;
            m_olapGridProperties.GetColumnHeaders().GetElementStyle().UseDefaultCopy = true;
            m_olapGridProperties.GetRowHeaders().GetElementStyle().UseDefaultCopy = true;
            m_olapGridProperties.GetHeaderStyle().UseDefaultCopy = true;
            m_olapGridProperties.GetCornerHeader().GetStyle().UseDefaultCopy = true;
        }
        /// <summary>
        /// The same padding object is assigned to each style passed in, along with the cell border
        /// width, and the control's font fills the style font's unset values.
        /// </summary>
        private void SetStyleToGridPadding(OlapGridElementStyle style)
        {
            style.Padding = m_padding;
            ((System.Web.UI.WebControls.Style)style).BorderWidth = m_cellBorderWidth;

            ((System.Web.UI.WebControls.Style)style).Font.MergeWith(Font);
        }
        /// <summary>
        /// Compares the request's browser name with "IE". Any exception while reading it, for
        /// example when no request is available, counts as another browser.
        /// </summary>
        private bool IsBrowserIE()
        {
            try
            {
                return "IE" == this.Page.Request.Browser.Browser;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Doubles double quotes and turns line breaks into spaces. For example, a"b followed by CR
        /// LF becomes a""b followed by two spaces.
        /// </summary>
        private string EncodeTextForExcel(string text)
        {
            text = text.Replace("\"", "\"\"");
            text = text.Replace('\n', ' ');
            text = text.Replace('\r', ' ');
            return text;
        }
        /// <summary>
        /// Renders with a new FlatGridRenderer rather than m_renderer, so the interactive
        /// renderer's state is untouched.
        /// </summary>
        private string ExportToExcelInternal()
        {         
            FlatGridRenderer tempRenderer = new FlatGridRenderer(this);
            return RenderRendererIntoString(tempRenderer);
        }
        /// <summary>
        /// Collects the given renderer's output in memory and returns it as one string.
        /// </summary>
        private string RenderRendererIntoString(GridCellRendererBase tempRenderer)
        {
            StringBuilder builder = new StringBuilder();
            TextWriter textWriter = new StringWriter(builder);
            HtmlTextWriter writer = new HtmlTextWriter(textWriter);  
            tempRenderer.Render(writer);
            return builder.ToString();
        }

        /// <summary>
        /// Renders the grid and registers it as a startup script for the client.
        /// </summary>
        internal void SendRenderedGrid(string e)
        {
            // Rebuilds the grid first, so the flat output reflects the current report. The HTML is
            // JavaScript-string encoded because it is embedded in a double-quoted literal passed
            // to exportOlapGridCallbackCompleted.
            m_olapGridProperties.RebuildGrid();
            string resultToDisplay = ExportToExcelInternal();
            resultToDisplay = HttpUtility.JavaScriptStringEncode(resultToDisplay);

            string exportResult = String.Format(@"exportOlapGridCallbackCompleted(""{0}"");", resultToDisplay);

            ScriptRegistry.AddStartupScript("olapGridExportScriptBlock", exportResult);

        }
        internal void WriteToResponse(bool print)
        {
            // The export flag and a null renderer make RenderContents create a fresh renderer and
            // suppress it, and make Render inline the style sheet without the init script.
            this.SetExporting(true);
            this.m_renderer = null;
            // Hidden visibility, hidden overflow and the fixed size are dropped, so the exported
            // markup shows the whole grid. The old size is saved here and restored after
            // rendering.
            Style.Remove(HtmlTextWriterStyle.Visibility);
            Style.Remove(HtmlTextWriterStyle.Overflow);
            Unit height = Height;
            Unit width = Width;
            Height = Unit.Empty;
            Width = Unit.Empty;
            Style.Add(HtmlTextWriterStyle.Overflow, "visible");
            // The control is rendered to a string, which is passed with the print flag to
            // PrintCommand.GetResource to produce the page text that is written out.
            string newReport = ChartCommands.PrintCommand.GetResource(ScriptRegistry.RenderControlToString(this), print);
            // Restores hidden visibility and hidden overflow, the same values OnInit sets at run
            // time.
            Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            Style.Remove(HtmlTextWriterStyle.Overflow);
            Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
            this.m_renderer = null;

            HttpContext ctx = HttpContext.Current;
            Height = height;
            Width = width;
            // With an HTTP context, the response is cleared, replaced by the report and ended.
            if (ctx != null)
            {
                ctx.Response.Clear();
                ctx.Response.Write(newReport);
                ctx.Response.End();
            }

            m_added = false;
        }

        /// <summary>
        /// Export and print both call WriteToResponse, with print false for export and true for
        /// print.
        /// </summary>
        internal void ExportCommand(string a)
        {
            this.WriteToResponse(false);
        }

        internal void PrintCommand(string a)
        {
            this.WriteToResponse(true);
        }

        /// <summary>
        /// Reapplies the style appliers for the current design-mode state.
        /// </summary>
        internal void RefreshDesignModeState(string a)
        {
            m_olapGridProperties.ApplyStyleAppliers(this.DesignMode);
        }

        internal void ToggleTotalsCommand(string a)
        {
            // Flips totals visibility, stores the appearance in the current report, marks the grid
            // modified and invalidates the toolbar settings.
            TotalsVisible = !TotalsVisible;
            SaveAppearance();
            this.m_viewStateModified = true;
            ToolbarSettings.Invalidate();
        }

        internal void ToggleOrientationCommand(string a)
        {
            // Switches between the two orientations, which toggles the builder's axes-swapped
            // flag, then saves the appearance and marks the grid modified.
            Orientation = Orientation == OlapGridOrientation.Vertical ? OlapGridOrientation.Horizontal : OlapGridOrientation.Vertical;
            SaveAppearance();
            this.m_viewStateModified = true;
        }

        /// <summary>
        /// Populates the grid data.
        /// </summary>
        public void OlapDataBind()
        {
            // Rebinds even if data was already bound in this request.
            PopulateData(true);
        }

        /// <summary>
        /// Finds the OlapManager of the grid by its ID.
        /// </summary>
        internal void ResolveOlapManager()
        {
            // Skips the lookup when the ID is empty or the control has no naming container. A
            // found object must be an OlapManager, or the cast throws.
            if (string.Empty != m_olapManagerID && this.NamingContainer != null)
            {
                object allegedOlapManager = OlapHelpers.FindControlOrField(this.NamingContainer, m_olapManagerID);

                if (allegedOlapManager != null)
                {
                    OlapManager = (OlapManager)allegedOlapManager;
                }
            }
        }
        internal void PopulateData(bool rebind)
        {
            // Runs on the first call or when rebind is true. Without a manager it returns before
            // setting the bound flag, so a later call tries again.
            if (!m_olapDataBound || rebind)
            {
                if (m_olapGridProperties.GetOlapManager() == null)
                {
                    return;
                }

                m_olapGridProperties.RebuildGrid();

                EventArgs e = new EventArgs();
                // OlapDataPopulated handlers run after the rebuild and before the bound flag is
                // set.
                OnOlapDataPopulated(e);
                m_olapDataBound = true;
            }
        }

        private void SubscribeTo_OlapManager_ReportEvents()
        {
            // Subscribe and unsubscribe both act on whichever manager the builder holds at that
            // moment, so they must run while that manager is attached.
            m_olapGridProperties.GetOlapManager().CurrentOlapReportChanged += OlapManager_CurrentOlapReportChanged;
            m_olapGridProperties.GetOlapManager().CurrentOlapReportUpdate += OlapManager_CurrentOlapReportUpdate;
        }

        private void UnSubscribeTo_OlapManager_ReportEvents()
        {
            m_olapGridProperties.GetOlapManager().CurrentOlapReportChanged -= OlapManager_CurrentOlapReportChanged;
            m_olapGridProperties.GetOlapManager().CurrentOlapReportUpdate -= OlapManager_CurrentOlapReportUpdate;
        }

        /// <summary>
        /// Loads the appearance from the manager.
        /// </summary>
        public void LoadAppearance()
        {
            // Does nothing without a manager; otherwise it loads from the manager's current report
            // under this control's UniqueID.
            if (m_olapGridProperties.GetOlapManager() != null)
            {
                LoadAppearance(m_olapGridProperties.GetOlapManager().CurrentOlapReport);
            }
        }

        /// <summary>
        /// Saves the appearance in the manager.
        /// </summary>
        public void SaveAppearance()
        {
            if (m_olapGridProperties.GetOlapManager() != null)
            {
                SaveAppearance(m_olapGridProperties.GetOlapManager().CurrentOlapReport);
            }
        }
        /// <summary>
        /// Saves the appearance to a stream.
        /// </summary>
        public void SaveAppearance(Stream stream)
        {
            // Nothing is written without a manager. Disposing the writer at the end of the using
            // block also closes the given stream. Errors are passed to the manager's
            // OnErrorDetected.
            if (m_olapGridProperties.GetOlapManager() == null)
            {
                return;
            }

            try
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    if (writer != null)
                    {
                        string appProperties = GetGridAppearanceProperties(false);
                        writer.Write(appProperties);
                        writer.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                this.OlapManager.OnErrorDetected(ex);
            }
        }
        /// <summary>
        /// Loads the appearance stored in the report for the given control.
        /// </summary>
        public void LoadAppearance(OlapReport report, string ctrlID)
        {
            if (report == null)
            {
                return;
            }

            // Looks up the entry stored under ctrlID; with no entry the grid is left unchanged.
            if (report.ControlStateBag.ContainsKey(ctrlID))
            {
                string appProperties = report.ControlStateBag[ctrlID];

                SetGridAppearanceProperties(appProperties, true);
                m_olapGridProperties.ApplyStyleAppliers(this.DesignMode);
                // Padding and border width are taken back from the header style, so the next
                // OnPreRender spreads the loaded values to all element styles.
                m_padding = m_olapGridProperties.GetHeaderStyle().Padding;
                m_cellBorderWidth = m_olapGridProperties.GetHeaderStyle().BorderWidth;
            }
        }
        /// <summary>
        /// Loads the appearance from a stream.
        /// </summary>
        public void LoadAppearance(Stream stream)
        {
            if (stream == null)
            {
                return;
            }

            try
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    // Only the first line of the stream is read, so the saved appearance must fit
                    // on a single line.
                    string appProperties = reader.ReadLine();

                    SetGridAppearanceProperties(appProperties, false);
                    m_olapGridProperties.ApplyStyleAppliers(this.DesignMode);
                    m_padding = m_olapGridProperties.GetHeaderStyle().Padding;
                    m_cellBorderWidth = m_olapGridProperties.GetHeaderStyle().BorderWidth;

                    // Marks the grid modified and stores the loaded text in the current report's
                    // bag under this control's UniqueID, which requires an attached manager.
                    this.m_viewStateModified = true;

                    m_olapGridProperties.GetOlapManager().CurrentOlapReport.ControlStateBag[this.UniqueID] = appProperties;
                }
            }
            catch (Exception ex)
            {
                this.OlapManager.OnErrorDetected(ex);
            }
        }

        /// <summary>
        /// Saves the appearance into the report for the given control.
        /// </summary>
        public void SaveAppearance(OlapReport report, string ctrlID)
        {
            if (report == null)
            {
                return;
            }

            // The encoded appearance replaces any existing entry under ctrlID.
            report.ControlStateBag[ctrlID] = GetGridAppearanceProperties(true);
        }

        /// <summary>
        /// The report-event handlers and the parameterless overloads key the bag by this control's
        /// UniqueID.
        /// </summary>
        private void LoadAppearance(OlapReport manager)
        {
            LoadAppearance(manager, this.UniqueID);
        }

        private void SaveAppearance(OlapReport manager)
        {
            SaveAppearance(manager, this.UniqueID);
        }

        internal void RestoreDefaultAppearance(string a)
        {
            // The default appearance text comes from the resource entry named by the argument plus
            // "_def", so "X" reads "X_def". TotalsVisible is saved first and restored afterwards,
            // so a reset keeps the current totals setting.
            string appearance = GridAppearance.GetResourceManager().GetString(a + "_def");
            bool combined = TotalsVisible;

            SetGridAppearanceProperties(appearance, false);

            TotalsVisible = combined;

            SaveAppearance();
            this.m_viewStateModified = true;
            this.m_olapGridProperties.ApplyStyleAppliers(this.DesignMode);
        }
        #region IOlapConditionalCallbackHandler Members
        bool IOlapConditionalCallbackHandler.ShouldPopulateCallbackContent()
        {
            // True when the manager reports a change to the grid or the current report, or when
            // the local flag is set. The flag is cleared on every call, so each local change
            // triggers one re-render.
            bool result = m_olapGridProperties.GetOlapManager().IsStateChanged(OlapManagerState.OlapGrid | OlapManagerState.CurrentOlapReport) || m_viewStateModified;
            m_viewStateModified = false;
            return result;
        }
        #endregion
        #region IOlapCallbackHandler Members
        void IOlapCallbackHandler.PopulateCallbackContent(HtmlTextWriter output, string contentType)
        {
            // Wraps the rendered control in a single div for the callback response.
            output.Write("<div>");
            RenderControl(output);
            output.Write("</div>");
        }
        #endregion
        /// <summary>
        /// Invalidates the grid.
        /// </summary>
        public void Invalidate()
        {
            // Only sets the modified flag; the grid is re-rendered on the next callback that asks
            // ShouldPopulateCallbackContent.
            this.m_viewStateModified = true;
        }

        #region OLAP_Client_Callback_Methods
        /// <summary>
        /// Registers the grid with its OlapManager and registers the client callback scripts.
        /// </summary>
        private void OLAPControlLoad()
        {
            // No scripts are registered without a manager.
            if (m_olapGridProperties.GetOlapManager() == null)
            {
                return;
            }

            m_olapGridProperties.GetOlapManager().RegisterCallBackControl((WebControl)this);

            if (Page != null)
            {
                // At application load, this script sets UniqueName, ClientID and CtrlMgrID on the
                // element whose id is the control's UniqueID. The doubled braces are format
                // escapes for literal braces.
                string gridEvents =
                    @"   Sys.Application.add_load(function(){{
                                                     if (document.getElementById('{0}')){{
                                                         document.getElementById('{0}').UniqueName = '{0}';
                                                         document.getElementById('{0}').ClientID = '{1}';
                                                         document.getElementById('{0}').CtrlMgrID = '{2}';
                                                         document.getElementById('{0}').action = null;
                                                         }}
                                                     }});";

                gridEvents = string.Format(CultureInfo.InvariantCulture, gridEvents, UniqueID, ClientID, m_olapGridProperties.GetOlapManager().UniqueID);

                // The script is queued under a key made from ClientID, so each grid instance has
                // its own entry.
                Utils.QueueScriptLine(this.ClientID + "_olapGridExportScriptBlock", gridEvents);

                if (!Page.IsCallback)
                {
                    // The callback reference is built with the placeholder "GetData", and the
                    // placeholder is then replaced by a JavaScript expression. The client function
                    // therefore sends its action argument, or GetData when none is given.
                    string dataEventReference = m_olapGridProperties.GetOlapManager().GetCallbackEventReference(this, "GetData", GetType().Name).Replace("GetData", "' + (action || 'GetData') + '");
                    // Appends "' + axisIndex + ',' + dimensionIndex + '" after the toggle-totals
                    // key, so the client sends key + "axis,dimension", the format
                    // RaisePostBackEvent parses.
                    string menuEventReference = OlapManager.GetCallbackEventReference(this, Utils.S_ToggleTotalsKey, string.Empty)
                        .Replace(Utils.S_ToggleTotalsKey, Utils.S_ToggleTotalsKey + "' + axisIndex + ',' + dimensionIndex + '");

                    // Defines a client function named by ClientID, which carries a gridId
                    // property, and a ClientID + "ShowMenu" function that requests a header menu.
                    gridEvents =
                        string.Format(CultureInfo.InvariantCulture, @"{0} = (function(action){{ {1}; }});{0}.gridId = '{0}';{2}",
                            ClientID,
                            dataEventReference,
                            Environment.NewLine)
                        + string.Format(CultureInfo.InvariantCulture, @"function {0}ShowMenu(event, axisIndex, dimensionIndex) {{ {1}; }}",
                            ClientID,
                            menuEventReference);

                    ChartWebHelpers.RegisterPageScriptBlock(this.Page, DundasGetResPage.ResolveImageUrl("olap-menu.js"));
                    // Registered once per control under the key "_script" + ClientID, with script
                    // tags added.
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "_script" + this.ClientID, gridEvents, true);
                    return;
                }
            }
            else
            {
                // Without a page, startup scripts are registered instead. documentForward calls
                // the grid's client callback, and InitControl receives the row and column cell
                // padding plus visibility and word wrapping as lowercase text.
                string script = string.Format( CultureInfo.InvariantCulture, 
                                               "documentForward = function() {{ {0}.callback(); }};", this.ClientID );

                ScriptRegistry.RegisterAnonymousStartupScript(script);

                string callbackScript = String.Format(CultureInfo.InvariantCulture,
                                            @" {0}.InitControl(""{1}"", ""{2}"", ""{3}"", ""{4}"");",
                                            new object[] { this.ClientID, m_olapGridProperties.GetRowCellPadding(), m_olapGridProperties.GetColumnCellPadding(), Visible.ToString().ToLower(), EnableWordWrapping.ToString().ToLower() });

                ScriptRegistry.RegisterAnonymousStartupScript(callbackScript);
            }

        }
        #endregion

        /// <summary>
        /// Renders the grid contents.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Creates the renderer lazily, using the same mode choice as OnInit.
            if (m_renderer == null)
            {
                m_renderer = GridRendererFactory.CreateRenderer(this, this.DesignMode ? Dundas.Olap.WebUIControls.RendererMode.Designer : (this.IsBrowserIE() ? Dundas.Olap.WebUIControls.RendererMode.BrowserWithCallback : Dundas.Olap.WebUIControls.RendererMode.BrowserWithoutCallback));
            }
            // During export the renderer is suppressed before it renders.
            if (IsExporting())
            {
                m_renderer.SetSuppressed(true);
            }

            m_renderer.Render(writer);
        }

        /// <summary>
        /// Renders the grid, its styles and its client initialization script.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // Binds data if nothing has bound it yet, so rendering works even when OnPreRender did
            // not run.
            PopulateData(false);

            base.Render(writer);

            // The header padding style block is always written; for example, Top 2 and Bottom 4
            // produce padding-top:2px and padding-bottom:4px.
            writer.Write(String.Format(CultureInfo.InvariantCulture, @"<style type=""text/css"">.OlapGridHeader {{ padding-top:{0}px; }}.OlapGridHeader {{ padding-bottom:{1}px; }}</style>", Padding.Top, Padding.Bottom));
            // Evaluates as (page present and in a callback) or exporting. In those cases, with no
            // CssClass, the renderer's full CSS and a span with its container id are written
            // inline, since OnPreRender registers the style sheet only on full requests.
            if (Page != null && Page.IsCallback || m_added)
            {
                if (String.IsNullOrEmpty(CssClass))
                {
                    writer.Write(String.Format(CultureInfo.InvariantCulture, @"<style type=""text/css"">{0}</style>{1}<span id=""{2}""></span>", m_renderer.BuildStyleCss(), Environment.NewLine, m_renderer.GetContainerId()));
                }
            }

            // The client init script is skipped during export.
            if (!IsExporting())
            {
                string gridEvents = String.Format(CultureInfo.InvariantCulture, "documentForward = function() {{ {0}.callback(); }};", ClientID)
                                + Environment.NewLine 
                                + String.Format(CultureInfo.InvariantCulture, @" {0}.InitControl(""{1}"", ""{2}"", ""{3}"", ""{4}"");",
                    new object[] { ClientID, m_olapGridProperties.GetRowCellPadding(), m_olapGridProperties.GetColumnCellPadding(), Visible.ToString().ToLower(), EnableWordWrapping.ToString().ToLower() });

                // ReportScriptHelper writes the documentForward and InitControl script for this
                // control.
                ReportScriptHelper.RenderScriptOrMessage(gridEvents, this, writer);
            }
        }

        /// <summary>
        /// Exports the grid to a file
        /// </summary>
        /// <param name="FileName"></param>
        public void Export(string FileName)
        {
            try
            {
                // FileMode.Create replaces an existing file. Exceptions are rethrown unchanged,
                // and the using block closes the file.
                using (FileStream stream = new FileStream(FileName, FileMode.Create))
                {
                    Export(stream);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Exports the grid to the stream.
        /// </summary>
        /// <param name="stream"></param>
        public void Export(Stream stream)
        {
            // Rebinds the data first. The writer is flushed but not disposed, so the caller's
            // stream stays open.
            TextWriter output = new StreamWriter(stream);
            HtmlTextWriter writer = new HtmlTextWriter(output);

            OlapDataBind();

            // Uses a new flat renderer, the same one the internal export path uses.
            FlatGridRenderer tempRenderer = new FlatGridRenderer(this);
            tempRenderer.Render(writer);
            output.Flush();
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LocalizationParams Parameters
        {
            get
            {
                // Created on first access and reused afterwards.
                return m_parameters ?? (this.m_parameters = new OlapGridLocalizationParams());
            }
        }
        /// <summary>
        /// Save's localization to xml.
        /// </summary>
        /// <param name="dialogs"></param>
        public void SaveLocalization(XmlElement dialogs)
        {
            // Needs an attached manager, which supplies the localization manager that writes the
            // XML.
            this.OlapManager.LocalizationManager.SaveControl(dialogs, this);
        }
        /// <summary>
        /// Cell's event arguments.
        /// </summary>
        public class RenderEventArgs : EventArgs
        {
            /// <summary>
            /// Each args instance starts with a fresh table cell that handlers can modify before it
            /// is rendered.
            /// </summary>
            private HtmlControl m_cell;
            internal bool handledFlag;

            public RenderEventArgs()
            {
                m_cell = new HtmlTableCell();
            }

            /// <summary>
            /// Indicates that rendering was handled by user and we should not call standard functionality.
            /// </summary>
            public bool Handled
            {
                get
                {
                    return handledFlag;
                }
                set
                {
                    handledFlag = value;
                }
            }

            /// <summary>
            /// Cell that will be rendered. User can change its attributes and CSS settings.
            /// </summary>
            public HtmlControl Cell
            {
                get
                {
                    return m_cell;
                }
            }
        }

        /// <summary>
        /// Header cell render arguments.
        /// </summary>
        public class HeaderCellRenderEventArgs : RenderEventArgs
        {
            /// <summary>
            /// These fields are internal, so only code in this assembly can fill them; handlers see
            /// them through read-only properties.
            /// </summary>
            internal Tuple cellTuple;
            internal HeaderType headerKind;
            internal bool totalsFlag;

            public HeaderCellRenderEventArgs()
            {
            }

            /// <summary>
            /// Tuple for the cell.
            /// </summary>
            [
            Description("Tuple for the cell.")
            ]
            public Tuple Tuple
            {
                get
                {
                    return cellTuple;
                }
            }
            /// <summary>
            /// Header type
            /// </summary>
            [
            Description("Header type")]
            public HeaderType HeaderType
            {
                get
                {
                    return headerKind;
                }
            }
            /// <summary>
            /// Is totals
            /// </summary>
            [
            Description("Is totals")]
            public bool IsTotals
            {
                get
                {
                    return totalsFlag;
                }
            }
        }

        /// <summary>
        /// Data cell's event arguments.
        /// </summary>
        public class DataCellRenderEventArgs : RenderEventArgs
        {
            /// <summary>
            /// The fields are internal and the public properties only read them, so handlers cannot
            /// change the indices, tuples, text or flags.
            /// </summary>
            internal int columnIndexValue;
            internal int rowIndexValue;
            internal Tuple categoricalTupleValue;
            internal Tuple seriesTupleValue;
            internal String cellText;
            internal bool totalsFlag;
            internal bool isError;
            /// <summary>
            /// Tells handlers whether the cell is a KPI image cell; IsKPIImage reads it.
            /// </summary>
            internal bool kpiImageFlag;

            public DataCellRenderEventArgs()
            {
            }
            /// <summary>
            /// Gets the columnIndex of the Cell.
            /// </summary>
            public int ColumnIndex
            {
                get
                {
                    return columnIndexValue;
                }
            }
            /// <summary>
            /// Gets the rowIndex of the Cell.
            /// </summary>
            public int RowIndex
            {
                get
                {
                    return rowIndexValue;
                }
            }
            /// <summary>
            /// Gets the tuple in the categorical axis of the Cell.
            /// </summary>
            public Tuple CategoricalTuple
            {
                get
                {
                    return categoricalTupleValue;
                }
            }
            /// <summary>
            /// Gets the tuple in the series axis of the Cell.
            /// </summary>
            public Tuple SeriesTuple
            {
                get
                {
                    return seriesTupleValue;
                }
            }
            /// <summary>
            /// Gets the value displayed in the Cell.
            /// </summary>
            public string Value
            {
                get
                {
                    return cellText;
                }
            }
            /// <summary>
            /// Gets the state of the Cell. i.e, Whether or not it is totals.
            /// </summary>
            public bool IsTotals
            {
                get
                {
                    return totalsFlag;
                }
            }
            /// <summary>
            /// Gets the state of the Cell. i.e, Whether or not it is error.
            /// </summary>
            public bool IsError
            {
                get
                {
                    return isError;
                }
            }
            /// <summary>
            /// Gets the state of the Cell. i.e, Whether or not it is KPIImage.
            /// </summary>
            public bool IsKPIImage
            {
                get
                {
                    return kpiImageFlag;
                }
            }
        }


        /// <summary>
        /// Delegate to handle the Data cell rendering.
        /// </summary>
        public delegate void DataCellRenderEventHandler(object sender, DataCellRenderEventArgs e);
        /// <summary>
        /// Delegate to handle the Header cell rendering.
        /// </summary>
        public delegate void HeaderCellRenderEventHandler(object sender, HeaderCellRenderEventArgs e);
        /// <summary>
        /// Delegate to handle the title cell rendering.
        /// </summary>
        public delegate void RenderEventHandler(object sender, RenderEventArgs e);
    }
}
