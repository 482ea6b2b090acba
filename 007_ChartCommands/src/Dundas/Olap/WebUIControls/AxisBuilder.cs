/*
 * Renders an ASP.NET table control that shows the dimensions placed on one data axis of an OLAP
 * report, with an optional pager and sort and filter buttons, and applies the user's edits to that
 * axis. OlapManager is resolved lazily from OlapManagerID and supplies the axis descriptor, the
 * schema and the callback plumbing. OnInit prepares the pager, OnLoad links the client script and
 * subscribes to axis-change events, and OnPreRender calls BuildLayout to rebuild every child
 * control from the current descriptor. Client clicks come back as encoded string arguments to
 * RaisePostBackEvent, which edits descriptors between BeginUpdate and EndUpdate; the change event
 * then sets m_isDataChanged so that callbacks re-render this control.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Collections;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls.Dialogs;
using ChartCommands;


namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Class AxisBuilder represents a web user interface control that enables 
    /// end users to interactively update and modify this data associated with 
    /// any data axis.
    /// </summary>
    [ToolboxData("<{0}:AxisBuilder runat=server></{0}:AxisBuilder>"), Designer(typeof(OlapManagerSiteDesigner)), ToolboxBitmap(typeof(AxisBuilder), "OLAP-AxisBuilder.ico")]
    public class AxisBuilder : WebControl, IOlapCallbackHandler, IOlapConditionalCallbackHandler, IPostBackEventHandler, ILocalizableControl
    {
        #region private fields

        /// <summary>
        /// Pager switch checked both in OnInit, before the pager is configured, and in AddPager,
        /// before it is inserted into a cell; turning it off after OnInit still keeps the pager out
        /// of the layout.
        /// </summary>
        private bool m_showOlapPager = true;
        /// <summary>
        /// Gates the sort and filter cell through CreateOlapPager; when false, the layout falls
        /// back to a plain pager cell.
        /// </summary>
        private bool m_showFilteringOrSorting = true;
        
        /// <summary>
        /// Backing field of the public IsVertical property despite its name; every use of
        /// m_isHorizontal in BuildLayout and OnPreRender therefore means the vertical layout.
        /// </summary>
        private bool m_isHorizontal;
        /// <summary>
        /// Set by the manager's DataAxisDimensionsChanged event when it concerns this control's
        /// axis, and read by ShouldPopulateCallbackContent to decide whether this control is
        /// re-rendered during a callback.
        /// </summary>
        private bool m_isDataChanged;

        /// <summary>
        /// User-supplied empty text; when non-empty, GetEmptyBuilderText returns it as is and the
        /// default message below is never used.
        /// </summary>
        private string m_emptyBuilderMessage = string.Empty;
        /// <summary>
        /// Default empty text containing a placeholder token that GetEmptyBuilderText replaces with
        /// the axis name; once a manager is present the replacement is written back into this
        /// field.
        /// </summary>
        private string m_defaultEmptyBuilderMessage = StringDecoder.a("ᒭᓛᓘᓙᒉᒌᒪᓁᒲᒼᒷᒪᒶᒮᒉᓏᓒᓎᓕᓍᓜᒉᓑᓎᓛᓎ");
        /// <summary>
        /// Created on demand by EnsurePager, so the pager properties below can be read or set
        /// before OnInit runs; OnInit and OnLoad then configure and attach this same instance.
        /// </summary>
        internal OlapPager Pager;
        
        private DataAxisType m_dataAxisType;

        /// <summary>
        /// Cached manager; filled either directly through the OlapManager setter or by looking up
        /// OlapManagerID in the naming container the first time the getter runs.
        /// </summary>
        private OlapManager m_olapManager;
        /// <summary>
        /// Never null: the OlapManagerID setter maps null to string.Empty, which the getter and
        /// ShouldSerializeOlapManagerID test for.
        /// </summary>
        private string m_olapManagerId = string.Empty;

        /// <summary>
        /// Shared by the pager border color and the custom button images built in
        /// GetButtonImageUrl.
        /// </summary>
        private Style m_buttonsStyle = new Style();
        /// <summary>
        /// Selects how GetButtonImageUrl finds button images: Custom generates them from
        /// ButtonStyle colors, any other value picks one of two prebuilt resource sets.
        /// </summary>
        private AxisButtonStyle _axisButtonStyle = AxisButtonStyle.Flat1;

        /// <summary>
        /// Created lazily by the Parameters getter.
        /// </summary>
        private LocalizationParameters m_parameters;
        /// <summary>
        /// Tooltip shown on the filter icon when the manager reports neither a filtering nor a
        /// top/bottom description for this axis.
        /// </summary>
        private string m_filteringDisabledText = StringDecoder.a("ᒯᓒᓕᓝᓎᓛᓒᓗᓐᒉᓍᓒᓜᓊᓋᓕᓎᓍ");
        private string m_sortingDisabledText = StringDecoder.a("ᒼᓘᓛᓝᓒᓗᓐᒉᓍᓒᓜᓊᓋᓕᓎᓍ");

        /// <summary>
        /// Localizable menu templates looked up by GetMenuItemByName when the popup menu is built;
        /// the keys used there must match the texts given in the constructor.
        /// </summary>
        private List<OlapMenuItem> _menuItems;
        
        #endregion
        /// <summary>
        /// Initializes a new instance of the AxisBuilder class.
        /// </summary>
        public AxisBuilder()
            : base(HtmlTextWriterTag.Table)
        {
            // With view state off, values such as DialogDirection, which is kept in ViewState, are
            // not saved for the next postback and need to be set again on each request.
            EnableViewState = false;

            DundasGetResPage.ResetState();

            // Six menu templates are created in a fixed order; AxisBuilder_ShowPopupMenu finds
            // each one by the same encoded text passed to LocalizationInfo here, so changing a
            // text here means changing the matching lookup key too.
            _menuItems = new List<OlapMenuItem>();

            OlapMenuItem item = new OlapMenuItem();
            // The drill items' text is later used as a format string with a level display name, so
            // this template has to keep its format placeholder.
            item.ItemText = new LocalizationInfo(StringDecoder.a("ᒭᓛᓒᓕᓕᒉᒭᓘᓠᓗᒉᓝᓘᒉᒵᓎᓟᓎᓕᒉᒐᓤᒙᓦᒐ"));
            item.ItemTooltip = new LocalizationInfo(StringDecoder.a("ᒹᓎᓛᓏᓘᓛᓖᓜᒉᓍᓛᓒᓕᓕᓒᓗᓐᒉᓍᓘᓠᓗᒉᓘᓗᓎᒉᓕᓎᓟᓎᓕᒗ"));
            _menuItems.Add(item);

            item = new OlapMenuItem();
            item.ItemText = new LocalizationInfo(StringDecoder.a("ᒭᓛᓒᓕᓕᒉᒾᓙᒉᓝᓘᒉᒵᓎᓟᓎᓕᒉᒐᓤᒙᓦᒐ"));
            item.ItemTooltip = new LocalizationInfo(StringDecoder.a("ᒹᓎᓛᓏᓘᓛᓖᓜᒉᓍᓛᓒᓕᓕᓒᓗᓐᒉᓞᓙᒉᓘᓗᓎᒉᓕᓎᓟᓎᓕᒗ"));
            _menuItems.Add(item);

            item = new OlapMenuItem();
            item.ItemText = new LocalizationInfo(StringDecoder.a("ᒼᓑᓘᓠᒉᒪᓕᓕᒉᒹᓊᓛᓎᓗᓝᒉᒵᓎᓟᓎᓕᓜ"));
            item.ItemTooltip = new LocalizationInfo(StringDecoder.a("ᒼᓑᓘᓠᒉᓘᓛᒉᓑᓒᓍᓎᒉᓙᓊᓛᓎᓗᓝᒉᓕᓎᓟᓎᓕᓜᒗ"));
            _menuItems.Add(item);

            item = new OlapMenuItem();
            item.ItemText = new LocalizationInfo(StringDecoder.a("ᒪᓍᓍᒉᒭᓒᓖᓎᓗᓜᓒᓘᓗᒗᒗᒗ"));
            item.ItemTooltip = new LocalizationInfo(StringDecoder.a("ᒪᓍᓍᓜᒉᓗᓎᓠᒉᓍᓒᓖᓎᓗᓜᓒᓘᓗᒗ"));
            _menuItems.Add(item);

            item = new OlapMenuItem();
            item.ItemText = new LocalizationInfo(StringDecoder.a("ᒻᓎᓖᓘᓟᓎᒉᒭᓒᓖᓎᓗᓜᓒᓘᓗ"));
            item.ItemTooltip = new LocalizationInfo(StringDecoder.a("ᒻᓎᓖᓘᓟᓎᓜᒉᓝᓑᓒᓜᒉᓍᓒᓖᓎᓗᓜᓒᓘᓗᒗ"));
            _menuItems.Add(item);

            item = new OlapMenuItem();
            item.ItemText = new LocalizationInfo(StringDecoder.a("ᒼᓘᓛᓝᒉᓊᓗᓍᒉᒯᓒᓕᓝᓎᓛᒗᒗᒗ"));
            item.ItemTooltip = new LocalizationInfo(StringDecoder.a("ᒹᓘᓙᓜᒉᓞᓙᒉᓜᓘᓛᓝᒉᓊᓗᓍᒉᓏᓒᓕᓝᓎᓛᒉᓍᓒᓊᓕᓘᓐᒗ"));
            _menuItems.Add(item);
        }

        #region public properties

        /// <summary>
        /// Gets or sets value indicated that pager control should be added to the axis 
        /// when cellset paging is activated. 
        /// </summary>
        [Category("Pager"),
        Description("Gets or sets value indicated that pager control should be added to the axis when cellset paging is activated. "),
        DefaultValue(true)]
        public bool ShowOlapPager
        {
            get
            {
                return m_showOlapPager;
            }
            set
            {
                m_showOlapPager = value;
            }
        }
        /// <summary>
        /// Gets or sets the text displayed before total pages count,
        /// if OLAP pager is enabled.
        /// </summary>
        [Category("Pager"),
        Description("\"Total Pages\" caption of pager."),
        DefaultValue("Total&nbsp;Pages:")]
        public string PagerTotalPagesText
        {
            get
            {
                // EnsurePager creates the pager if needed, so reading this property never returns
                // through a null Pager, even at design time.
                EnsurePager();
                return Pager.TotalsText; 
            }
            set
            {
                EnsurePager();
                Pager.TotalsText = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of pages displayed in the pager at a time.
        /// </summary>
        [Category("Pager"),
        Description("The number of pages displayed in pager at a time."),
        DefaultValue(5)]
        public int PagerPageSize
        {
            get
            {
                // Like the other pager properties, this value lives on the pager itself rather
                // than in a field of this control.
                EnsurePager();
                return Pager.PagerPageSize; 
            }
            set
            {
                EnsurePager();
                Pager.PagerPageSize = value;
            }
        }
        /// <summary>
        /// Gets or sets a text message displayed in the empty AxisBuilder.
        /// </summary>
        [DefaultValue(""),
        Description("Gets or sets a text message displayed in the empty AxisBuilder.")]
        public string EmptyBuilderMessage
        {
            get { return m_emptyBuilderMessage; }
            set
            {
                m_emptyBuilderMessage = value;
            }
        }

        /// <summary>
        /// Lets related code replace the default empty text, for example with localized text,
        /// before GetEmptyBuilderText substitutes the axis name into it.
        /// </summary>
        internal string DefaultEmptyBuilderMessage
        {
            get { return m_defaultEmptyBuilderMessage; }
            set { m_defaultEmptyBuilderMessage = value; }
        }

        /// <summary>
        /// Gets or sets the type of data axis 
        /// represented by this AxisBuilder.
        /// </summary>
        [Description("Gets or sets the type of data axis represented by this AxisBuilder."),
        DefaultValue(typeof(DataAxisType), "Categorical")]
        public DataAxisType AxisType
        {
            get { return m_dataAxisType; }
            set
            {
                // If the empty-axis message is already shown as a leading Label, its text is
                // refreshed so it names the new axis type.
                m_dataAxisType = value;
                if (this.Controls.Count >= 1 && this.Controls[0] is Label)
                {
                    ((Label)this.Controls[0]).Text = GetEmptyBuilderText();
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag that defines AxisBuilder orientation.
        /// </summary>
        [Description("Gets or sets the flag that defines AxisBuilder orientation."),
        DefaultValue(false)]
        public bool IsVertical
        {
            // Both accessors go to m_isHorizontal; there is no separate horizontal flag, so false
            // means a horizontal layout.
            get { return m_isHorizontal; }
            set { m_isHorizontal = value; }
        }

        /// <summary>
        /// Sets whether the pager is rendered in two lines.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public void SetTwoLinePager(bool isTwoLines)
        {
            // Creates the pager early when needed, so the two-line setting survives until OnInit
            // configures the same instance.
            EnsurePager();
            Pager.TwoLines = isTwoLines;
        }

        /// <summary>
        /// Gets the style information object representing
        /// a style of the inner buttons.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty),
        Category("Appearance"),
        Description("The style of the inner buttons."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        MergableProperty(false)]
        public Style ButtonStyle
        {
            get { return m_buttonsStyle; }
        }

        /// <summary>
        /// Gets or sets the type of the style of the inner buttons.
        /// </summary>
        [DefaultValue(typeof(AxisButtonStyle), "Flat1"),
        Category("Appearance"),
        Description("The background style of the inner buttons.")]
        public AxisButtonStyle AxisButtonStyle
        {
            get { return _axisButtonStyle; }
            set { _axisButtonStyle = value; }
        }

        /// <summary>
        /// Gets or sets the OLAP Manager object.
        /// </summary>
        [Browsable(false), Description("Gets or sets the OLAP Manager object."), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual OlapManager OlapManager
        {
            get
            {
                // Resolves the manager once by ID through the naming container and caches it; a
                // null container or empty ID leaves it null, and every caller then checks for
                // null.
                if (m_olapManager == null && OlapManagerID != string.Empty && NamingContainer != null)
                {
                    m_olapManager = (OlapManager)OlapHelpers.FindControlOrField(NamingContainer, OlapManagerID);
                }
                return m_olapManager;
            }
            set
            {
                m_olapManager = value;
            }
        }

        /// <summary>
        /// Gets or sets the ID of Olap Manager object.
        /// </summary>
        [TypeConverter(typeof(OlapManagerNameConverter)), Description("Gets or sets the ID of Olap Manager object.")]
        public string OlapManagerID
        {
            get
            {
                // In the designer an unset ID reports a fixed placeholder name, which
                // ShouldSerializeOlapManagerID then refuses to persist.
                if (m_olapManagerId == string.Empty && Site != null && Site.DesignMode)
                {
                    return StringDecoder.a("ᒷᓘᓝᒼᓎᓝ");
                }
                else
                {
                    return m_olapManagerId;
                }
            }
            set
            {
                string newOlapManagerId;
                if (value == null)
                {
                    newOlapManagerId = string.Empty;
                }
                else
                {
                    newOlapManagerId = value;
                }
                // Only a real change drops the cached manager, so assigning the same ID again
                // keeps an explicitly set OlapManager instance.
                if (m_olapManagerId != newOlapManagerId)
                {
                    OlapManager = null;

                    m_olapManagerId = newOlapManagerId;
                    if (m_olapManagerId != string.Empty && NamingContainer != null)
                    {
                        // Looks the new manager up right away when a naming container exists;
                        // otherwise the getter resolves it lazily on first use.
                        OlapManager = (OlapManager)OlapHelpers.FindControlOrField(NamingContainer, m_olapManagerId);
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether the OlapManagerID property should be serialized.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeOlapManagerID()
        {
            // The design-time placeholder name and an empty ID are both kept out of the serialized
            // markup; only a real ID is written.
            if (m_olapManagerId.Equals(StringDecoder.a("ᒷᓘᓝᒼᓎᓝ")))
            {
                return false;
            }
            if (m_olapManagerId.Length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether viewstae is enabled or not.
        /// </summary>
        [DefaultValue(false)]
        public override bool EnableViewState
        {
            get { return base.EnableViewState; }
            set { base.EnableViewState = value; }
        }

        /// <summary>
        /// Gets or sets the direction of axis descriptor dialog.
        /// </summary>
        [Description("Gets or sets the direction of axis desctiptor dialog."),
        DefaultValue(typeof(AxisDialogDirection), "Auto")]
        public AxisDialogDirection DialogDirection
        {
            get
            {
                // An unset view state entry means Auto, which matches the declared default value.
                if (ViewState[StringDecoder.a("ᓎᓍᓍᓒᓛ")] == null)
                {
                    return AxisDialogDirection.Auto;
                }
                return (AxisDialogDirection)ViewState[StringDecoder.a("ᓎᓍᓍᓒᓛ")];
            }
            set
            {
                ViewState[StringDecoder.a("ᓎᓍᓍᓒᓛ")] = value;
            }
        }
        /// <summary>
        /// Gets or sets a flag that determines whether sorting and 
        /// filtering buttons are shown in the OLAP Axis Builder.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool ShowSortingFilteringButtons
        {
            get
            {
                return m_showFilteringOrSorting;
            }
            set
            {
                m_showFilteringOrSorting = value;
            }
        }
        #endregion
        #region private methods
        internal void EnsurePager()
        {
            // Creates the pager at most once; later calls reuse the existing instance and its
            // settings.
            if (Pager == null)
            {
                Pager = new OlapPager();
            }
        }
        /// <summary>
        /// Determines whether the sorting and filtering buttons are shown.
        /// </summary>
        /// <returns></returns>
        private bool CreateOlapPager()
        {
            // True only when a manager exists, the axis holds at least one dimension other than
            // measures and KPIs, the axis is not the slicer, and sort and filter buttons are
            // enabled; BuildLayout uses this to add the sort and filter cell.
            return (OlapManager != null &&
                AllTuplesUsed == false &&
                AxisType != DataAxisType.Slicer &&
                m_showFilteringOrSorting == true);
        }
        /// <summary>
        /// Gets the axis descriptor of the data axis represented by this AxisBuilder.
        /// </summary>
        /// <returns></returns>
        internal AxisDescriptor GetCurrentAxisDescriptor()
        {           
            // Requires a non-null OlapManager; every caller here reaches it only after a manager
            // check or from a path that needs one.
            return OlapManager.GetAxisDescriptor(m_dataAxisType);
        }
        /// <summary>
        /// Gets the unique name of the measure used for sorting: the first measure
        /// placed on any axis, or else the first measure of the cube.
        /// </summary>
        /// <returns></returns>
        private string GetSortMeasure()
        {
            // Walks every axis in report order and returns the first member of the first measures
            // dimension that has members; for example, a measures dimension on the column axis
            // holding two measures yields the first one.
            foreach (AxisDescriptor ad in OlapManager.CurrentOlapReport.AxisDescriptors)
            {
                foreach (DimensionDescriptor dim in ad.Dimensions)
                {
                    if (dim.DimensionName == OlapManager.MeasuresName && dim.Members.Count > 0)
                    {
                        return dim.Members[0].MemberUniqueName;
                    }
                }
            }
            // With no measure placed on any axis, falls back to the cube's first measure, and
            // returns an empty string when the cube has none.
            if (OlapManager.GetDataSchema().Measures.Count > 0)
            {
                return OlapManager.GetDataSchema().Measures[0].UniqueName;
            }
            return string.Empty;
        }
        private bool AllTuplesUsed
        {
            get
            {
                // Without a manager there is no descriptor to inspect, so the axis counts as
                // having ordinary dimensions.
                if (OlapManager == null)
                {
                    return false;
                }
                foreach (DimensionDescriptor dim in GetCurrentAxisDescriptor().Dimensions)
                {
                    // Any dimension other than measures or KPIs makes this false; an axis with no
                    // dimensions at all leaves the loop unrun and returns true.
                    if (dim.DimensionName != OlapManager.MeasuresName &&
                        dim.DimensionName != OlapManager.KpisName)
                    {
                        return false;
                    }

                };
                return true;
            }
        }
        /// <summary>
        /// Gets the text that must be rendered into the Axis
        /// when there are no dimensions on it.
        /// </summary>
        /// <returns></returns>
        private string GetEmptyBuilderText()
        {
            // A user-set message always wins over the default text.
            if (this.EmptyBuilderMessage.Length > 0)
            {
                return EmptyBuilderMessage;
            }

            if (OlapManager != null)
            {
                // With a manager, the placeholder is replaced by the manager's axis caption and
                // stored back in the field, so later calls return that text even if AxisType
                // changes afterwards.
                if (m_defaultEmptyBuilderMessage.IndexOf(StringDecoder.a("ᒌᒪᓁᒲᒼᒷᒪᒶᒮ")) > -1)
                {
                    m_defaultEmptyBuilderMessage = m_defaultEmptyBuilderMessage.Replace(StringDecoder.a("ᒌᒪᓁᒲᒼᒷᒪᒶᒮ"), OlapManager.GetAxisText(m_dataAxisType));
                }
            }
            else
            {
                if (m_defaultEmptyBuilderMessage.IndexOf(StringDecoder.a("ᒌᒪᓁᒲᒼᒷᒪᒶᒮ")) > -1)
                {
                    // Without a manager, the enum name of the axis type is used and the stored
                    // default keeps its placeholder for later use.
                    return m_defaultEmptyBuilderMessage.Replace(StringDecoder.a("ᒌᒪᓁᒲᒼᒷᒪᒶᒮ"), m_dataAxisType.ToString());
                } 
            }
            return m_defaultEmptyBuilderMessage;
        }
        /// <summary>
        /// Gets the display text of the members selected in a dimension descriptor.
        /// </summary>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        internal string GetDimensionDisplayText(DimensionDescriptor descriptor)
        {
            if (descriptor.Members.Count > 0)
            {
                // Two or more selected members collapse into one fixed label instead of a list.
                if (descriptor.Members.Count > 1)
                {
                    return StringDecoder.a("ᒶᓞᓕᓝᓒᓙᓕᓎ");
                }
                CubeDataSchema schema = null;
                if (OlapManager != null && OlapManager.IsConnected)
                {
                    schema = OlapManager.GetDataSchema();
                }
                string memberName = string.Empty;
                // A member with no plain name is resolved by unique name; otherwise by name. The
                // schema is only consulted when the manager is connected.
                if (descriptor.Members[0].MemberName.Length == 0)
                {
                    memberName = descriptor.Members[0].MemberUniqueName;
                    if (schema != null)
                    {
                        Member member = schema.FindMemberByUniqueName(memberName, true);
                        if (member != null)
                        {
                            return member.ToString();
                        }
                    }
                }
                else
                {
                    memberName = descriptor.Members[0].MemberName;
                    if (schema != null)
                    {
                        Member member = schema.FindMemberByName(memberName, true);
                        if (member != null)
                        {
                            return member.ToString();
                        }
                    }
                }
                // When the schema is unavailable or has no matching member, the raw name or unique
                // name from the descriptor is shown instead.
                return memberName;
            }
            // No explicit members but at least one member range gives a range label; with neither,
            // the descriptor shows a default label.
            if (descriptor.MembersRangeCollection.Count > 0)
            {
                return StringDecoder.a("ᒻᓊᓗᓐᓎ");
            }
            return StringDecoder.a("ᒭᓎᓏᓊᓞᓕᓝ");
        }
        /// <summary>
        /// Creates a header control for each dimension of the axis.
        /// </summary>
        /// <returns></returns>
        private ICollection CreateDimensionHeaders()
        {
            ArrayList headers = new ArrayList();
            if (OlapManager != null)
            {
                AxisDescriptor axisDescriptor = GetCurrentAxisDescriptor();
                // An empty axis yields an empty collection, which BuildLayout takes as the signal
                // to show the empty message.
                if (axisDescriptor != null && axisDescriptor.Dimensions.Count > 0)
                {
                    for (int index = 0; index < axisDescriptor.Dimensions.Count; index++)
                    {
                        // The header is given its position index, which matches the index that
                        // menu and drag callbacks later send back to RaisePostBackEvent.
                        DimensionHeaderTable header = new DimensionHeaderTable(this, index, axisDescriptor.Dimensions[index], OlapManager);
                        header.IsMeasures = OlapManager.AllowRemoveMeasures;
                        headers.Add(header);
                    }
                }
            }
            return headers;
        }
        /// <summary>
        /// Creates a table cell used as a button.
        /// </summary>
        /// <returns></returns>
        internal TableCell CreateButtonCell()
        {
            // Button cells get two client mouse handlers and a CSS class, and do not wrap.
            TableCell cell = new TableCell();
            cell.Wrap = false;
            cell.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ")] = StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓘᓘᓕᓋᓊᓛᒗᓝᓋᒸᓟᓎᓛᒑᓝᓑᓒᓜᒒᒤ");
            cell.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ")] = StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓘᓘᓕᓋᓊᓛᒗᓝᓋᒸᓞᓝᒑᓝᓑᓒᓜᒒᒤ");
            cell.CssClass = StringDecoder.a("ᓍᓜᓈᓝᓋᓋᓝᓗ");
            return cell;
        }
        /// <summary>
        /// Creates the cell holding the filtering and sorting buttons.
        /// </summary>
        /// <returns></returns>
        private TableCell CreateSortFilterCell()
        {
            TableCell cell = new TableCell();
            cell.HorizontalAlign = HorizontalAlign.Right;
            cell.Wrap = false;
            // A nested one-row table holds the filter cell first and the sort cell second.
            Table table = new Table();
            TableRow row = new TableRow();
            cell.Controls.Add(table);
            table.Rows.Add(row);
            TableCell filterCell = CreateButtonCell();
            row.Cells.Add(filterCell);
            TableCell sortCell = CreateButtonCell();
            row.Cells.Add(sortCell);
            System.Web.UI.WebControls.Image filterImage = Utils.CreateEmptyImage();
            // Only reached from BuildLayout when CreateOlapPager is true, which guarantees a
            // manager, so the icon and tooltip helpers can read OlapManager.
            filterImage.ImageUrl = Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦ") + GetFilterIconName()));
            filterImage.ToolTip = GetFilterTooltip();
            filterCell.Controls.Add(filterImage);
            System.Web.UI.WebControls.Image sortImage = Utils.CreateEmptyImage();
            sortImage.ImageUrl = Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦ") + GetSortIconName()));
            sortImage.ToolTip = GetSortTooltip();
            sortCell.Controls.Add(sortImage);
            // Clicks are wired only when a manager exists and the control is enabled; otherwise
            // both cells get the disabled look and no click handler.
            if (OlapManager != null && Enabled)
            {
                sortImage.Style[StringDecoder.a("ᓌᓞᓛᓜᓘᓛ")] = StringDecoder.a("ᓙᓘᓒᓗᓝᓎᓛ");
                filterImage.Style[StringDecoder.a("ᓌᓞᓛᓜᓘᓛ")] = StringDecoder.a("ᓙᓘᓒᓗᓝᓎᓛ");
                // The sort callback's argument is the same string RaisePostBackEvent compares for
                // the sort toggle, and it lists the chart, grid and axis builder types to be
                // refreshed.
                sortCell.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = OlapManager.GetCallbackEventReference(this, StringDecoder.a("ᓜᓘᓛᓝ"), new Type[] { typeof(OlapChart), typeof(OlapGrid), typeof(AxisBuilder) });
                // The filter callback argument matches the branch in RaisePostBackEvent that opens
                // the sort and filter dialog.
                filterCell.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = OlapManager.GetCallbackEventReference(this, StringDecoder.a("ᓊᓡᒘᓜᓏ"), string.Empty);
            }
            else
            {
                Utils.ApplyDisabledAppearance(sortCell, true);
                Utils.ApplyDisabledAppearance(filterCell, true);
            }
            return cell;
        }
        /// <summary>
        /// Creates a separator cell placed between dimension headers.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private TableCell CreateSeparatorCell(int index)
        {
            TableCell cell = new TableCell();
            // Separator IDs combine this control's ID with a running index, so every separator in
            // one layout has a distinct ID.
            cell.ID = this.ID + StringDecoder.a("ᓈᒬ") + index.ToString();
            // The separator's fixed size goes along the axis direction: height for vertical
            // layouts, width for horizontal ones.
            if (IsVertical)
            {
                cell.Height = Unit.Parse(StringDecoder.a("ᒜᓙᓡ"));
            }
            else
            {
                cell.Width = Unit.Parse(StringDecoder.a("ᒜᓙᓡ"));
            }
            cell.Attributes.CssStyle[StringDecoder.a("ᓘᓙᓊᓌᓒᓝᓢ")] = StringDecoder.a("ᒙᒗᒛᒞ");
            cell.Attributes.CssStyle[StringDecoder.a("ᓏᓒᓕᓝᓎᓛ")] = StringDecoder.a("ᓊᓕᓙᓑᓊᒑᓘᓙᓊᓌᓒᓝᓢᒦᒛᒞᒒ");
            return cell;
        }
        private string GetFilterIconName()
        {
            MemberSortingAndFiltering msf = GetCurrentAxisDescriptor().SortingAndFiltering;
            // The enabled filter icon is shown when a value filter has a measure, or when a
            // top/bottom filter has a measure; all other states show the disabled icon.
            if (msf.FilterCondition != FilterCondition.None && msf.FilterMeasure.Length > 0)
            {
                return StringDecoder.a("ᓘᓕᓊᓙᒖᓏᓒᓕᓝᓎᓛᓎᓗᓊᓋᓕᓎᓍᒗᓐᓒᓏ");
            }
            if (msf.FilterTopBottomType != FilterTopBottomType.None && msf.FilterTopBottomMeasure.Length > 0)
            {
                return StringDecoder.a("ᓘᓕᓊᓙᒖᓏᓒᓕᓝᓎᓛᓎᓗᓊᓋᓕᓎᓍᒗᓐᓒᓏ");
            }
            return StringDecoder.a("ᓘᓕᓊᓙᒖᓏᓒᓕᓝᓎᓛᓍᓒᓜᓊᓋᓕᓎᓍᒗᓐᓒᓏ");
        }
        private string GetFilterTooltip()
        {
            string filteringText = OlapManager.GetFilteringText(m_dataAxisType);
            string topBottomText = OlapManager.GetFilteringTopBottomText(m_dataAxisType);
            // Top/bottom text comes first; the value-filter text follows after a separator only
            // when both are present.
            string tooltip = topBottomText;
            if (filteringText.Length > 0)
            {
                if (tooltip.Length > 0)
                {
                    tooltip += StringDecoder.a("ᑶᑳ");
                }
                tooltip += filteringText;
            }
            if (tooltip.Length > 0)
            {
                // Only leading and trailing periods are trimmed; for example "A." joined with "B."
                // keeps the period after A and drops the one after B.
                return tooltip.Trim(new char[] { '.' });
            }
            return FilteringDisabledText;
        }
        private string GetSortIconName()
        {
            MemberSortingAndFiltering msf = GetCurrentAxisDescriptor().SortingAndFiltering;
            // Each of the three sort states, ascending, descending and none, has its own icon.
            if (msf.SortOrder == MemberSortOrder.Ascending)
            {
                return StringDecoder.a("ᓘᓕᓊᓙᒖᓜᓘᓛᓝᓊᓜᓌᓎᓗᓊᓋᓕᓎᓍᒗᓐᓒᓏ");
            }
            if (msf.SortOrder == MemberSortOrder.Descending)
            {
                return StringDecoder.a("ᓘᓕᓊᓙᒖᓜᓘᓛᓝᓍᓎᓜᓌᓎᓗᓊᓋᓕᓎᓍᒗᓐᓒᓏ");
            }
            return StringDecoder.a("ᓘᓕᓊᓙᒖᓜᓘᓛᓝᓍᓎᓜᓌᓍᓒᓜᓊᓋᓕᓎᓍᒗᓐᓒᓏ");
        }
        internal string SortingDisabledText
        {
            get { return m_sortingDisabledText; }
            set { m_sortingDisabledText = value; }
        }
        internal string FilteringDisabledText
        {
            get { return m_filteringDisabledText; }
            set { m_filteringDisabledText = value; }
        }
        private string GetSortTooltip()
        {
            string sortingText = OlapManager.GetSortingText(m_dataAxisType);
            if (sortingText.Length > 0)
            {
                // Falls back to SortingDisabledText when the manager gives no sorting description.
                return sortingText.Trim(new char[] { '.' });
            }
            return SortingDisabledText;
        }
        /// <summary>
        /// Creates the table holding the dimension headers.
        /// </summary>
        /// <param name="headers"></param>
        /// <returns></returns>
        private Table CreateDimensionsTable(ICollection headers)
        {
            Table table = new Table();
            table.CellPadding = 0;
            table.CellSpacing = 0;
            table.ID = this.ID + StringDecoder.a("ᒽ");
            TableRow row = new TableRow();
            TableCell cell;
            // Counts separators across the whole table so each one gets a distinct index.
            int separatorIndex = 0;
            if (IsVertical)
            {
                table.Width = Unit.Parse(StringDecoder.a("ᒚᒙᒙᒎ"));
            }
            foreach (Control header in headers)
            {
                cell = new TableCell();
                cell.Wrap = false;
                cell.Controls.Add(header);
                // Vertical layout puts each separator and each header in its own row, 3 and 24
                // pixels high; two headers give five rows: separator 0, header, separator 1,
                // header, separator 2.
                if (IsVertical)
                {
                    row.Cells.Add(CreateSeparatorCell(separatorIndex++));
                    row.Height = Unit.Pixel(3);
                    table.Rows.Add(row);
                    row = new TableRow();
                    row.Height = Unit.Pixel(24);
                    row.Cells.Add(cell);
                    table.Rows.Add(row);
                    row = new TableRow();
                }
                else
                {
                    // Horizontal layout keeps everything in one row; two headers give five cells:
                    // separator 0, header, separator 1, header, separator 2.
                    row.Cells.Add(CreateSeparatorCell(separatorIndex++));
                    row.Cells.Add(cell);
                }
            }
            // A closing separator follows the last header, so there is always one more separator
            // than headers.
            if (headers.Count > 0)
            {
                row.Cells.Add(CreateSeparatorCell(separatorIndex++));
            }
            table.Rows.Add(row);
            return table;
        }
        /// <summary>
        /// Builds the child controls of the AxisBuilder.
        /// </summary>
        private void BuildLayout()
        {
            TableRow row;
            TableCell cell;
            // Headers are built before Controls.Clear, but nothing is added until the clear has
            // run, so each call rebuilds the full tree from the current descriptor.
            ICollection headers = CreateDimensionHeaders();
            this.Controls.Clear();
            Attributes[StringDecoder.a("ᓌᓎᓕᓕᓙᓊᓍᓍᓒᓗᓐ")] = StringDecoder.a("ᒙᓙᓡ");
            Attributes[StringDecoder.a("ᓌᓎᓕᓕᓜᓙᓊᓌᓒᓗᓐ")] = StringDecoder.a("ᒙᓙᓡ");
            if (Width != Unit.Empty)
            {
                Attributes[StringDecoder.a("ᓠᓒᓍᓝᓑ")] = Width.ToString();
            }
            if (Height != Unit.Empty)
            {
                Attributes[StringDecoder.a("ᓑᓎᓒᓐᓑᓝ")] = Height.ToString();
            }
            // m_isHorizontal is the IsVertical flag, so vertical layouts align contents to the
            // top.
            if (m_isHorizontal)
            {
                Attributes.CssStyle[StringDecoder.a("ᓟᓎᓛᓝᓒᓌᓊᓕᒖᓊᓕᓒᓐᓗ")] = StringDecoder.a("ᓝᓘᓙ");
            }
            row = new TableRow();
            cell = new TableCell();
            this.Controls.Add(row);
            if (headers.Count > 0)
            {
                cell.Controls.Add(CreateDimensionsTable(headers));
                if (IsVertical)
                {
                    cell.VerticalAlign = VerticalAlign.Top;
                }
                else
                {
                    cell.HorizontalAlign = HorizontalAlign.Left;
                }
                row.Cells.Add(cell);
                // In vertical layout the pager and the sort and filter controls go in a second row
                // below the dimensions.
                if (IsVertical)
                {
                    this.Controls.Add(row);
                    row = new TableRow();
                    this.Controls.Add(row);
                }
                if (CreateOlapPager())
                {
                    // Vertical layout hosts the pager inside the sort and filter cell; horizontal
                    // layout gives the pager its own cell followed by the sort and filter cell.
                    if (m_isHorizontal)
                    {
                        cell = CreateSortFilterCell();
                        AddPager(cell);
                    }
                    else
                    {
                        cell = new TableCell();
                        AddPager(cell);
                        // Cell widths depend on whether a request server variable contains a given
                        // token; the empty-string prefix turns a missing variable into an empty
                        // string so Contains does not throw.
                        if (("" + Page.Request.ServerVariables[StringDecoder.a("ᒱᒽᒽᒹᓈᒾᒼᒮᒻᓈᒪᒰᒮᒷᒽ")]).Contains(StringDecoder.a("ᒶᒼᒲᒮ")))
                        {
                            cell.Width = Unit.Parse(StringDecoder.a("ᒚᒙᒙᒎ"));
                        }
                        else
                        {
                            cell.Width = Unit.Parse(StringDecoder.a("ᒠᓙᓡ"));
                        }
                        row.Cells.Add(cell);
                        cell = CreateSortFilterCell();
                        if (!("" + Page.Request.ServerVariables[StringDecoder.a("ᒱᒽᒽᒹᓈᒾᒼᒮᒻᓈᒪᒰᒮᒷᒽ")]).Contains(StringDecoder.a("ᒶᒼᒲᒮ")))
                        {
                            cell.Width = Unit.Parse(StringDecoder.a("ᒠᓙᓡ"));
                        }
                    }
                    cell.HorizontalAlign = HorizontalAlign.Right;
                    cell.VerticalAlign = VerticalAlign.Bottom;
                    row.Cells.Add(cell);
                    return;
                }
                // With headers but no sort and filter controls, a plain trailing cell still
                // receives the pager, if AddPager's conditions allow one.
                cell = new TableCell();
                row.Cells.Add(cell);
                AddPager(cell);
                return;
            }
            // An empty axis still shows the pager at run time, but not in the designer.
            if (!this.DesignMode)
            {
                AddPager(cell);
            }
            cell.ID = this.ID + StringDecoder.a("ᓈᒬᒙ");
            cell.HorizontalAlign = HorizontalAlign.Center;
            cell.VerticalAlign = VerticalAlign.Middle;
            // Inserted at index 0, the empty message comes before the pager that AddPager placed
            // in the same cell.
            cell.Controls.AddAt(0, new LiteralControl(GetEmptyBuilderText()));
            cell.CssClass = StringDecoder.a("ᓡᓡᓈᓎᓖᓙᓝᓢᓈᓖᓎᓜᓜᓊᓐᓎᓈᓡᓡ");
            if (!IsVertical)
            {
                cell.Height = Unit.Pixel(24);
            }
            row.Cells.Add(cell);
        }
        /// <summary>
        /// Adds the pager to the supplied cell when cellset paging is active.
        /// </summary>
        /// <param name="cell"></param>
        private void AddPager(TableCell cell)
        {
            // Reads the m_olapManager field rather than the property, so the pager is only added
            // once the manager has been resolved or assigned; a page size of 0 means paging is
            // off.
            if (m_showOlapPager && m_dataAxisType != DataAxisType.Slicer && m_olapManager != null && m_olapManager.CellSetPaging.PageSize != 0)
            {
                Pager.BorderColor = ButtonStyle.BorderColor;
                // The pager is inserted first in the cell and updated from the cell set after it
                // is in the control tree.
                cell.Controls.AddAt(0, Pager);
                Pager.UpdateFromCellset();
                Pager.Width = Unit.Empty;
                // Vertical layouts place the pager at the bottom left; horizontal ones align it to
                // the right.
                if (IsVertical)
                {
                    cell.VerticalAlign = VerticalAlign.Bottom;
                    cell.HorizontalAlign = HorizontalAlign.Left;
                    return;
                }
                cell.HorizontalAlign = HorizontalAlign.Right;
            }
        }
        /// <summary>
        /// Returns the URL of a button image, either generated from the
        /// button colors or taken from the image resources.
        /// </summary>
        /// <param name="inIconVirtualName"></param>
        /// <param name="inIsMouseOver"></param>
        /// <returns></returns>
        internal string GetButtonImageUrl(string inIconVirtualName, bool inIsMouseOver)
        {
            // Custom style builds the image from colors: the button back color, else the control
            // back color, else white; the border width counts as 0 when unset, and the image size
            // is 24.
            if (AxisButtonStyle == AxisButtonStyle.Custom)
            {
                string url = ChartHttpHandler.GetStyledImageUrl(
                    inIconVirtualName,
                    ChartWebHelpers.ColorOrDefault(ButtonStyle.BackColor, ChartWebHelpers.ColorOrDefault(BackColor, Color.White)),
                    ChartWebHelpers.ColorOrDefault(BackColor, Color.White),
                    ButtonStyle.BorderColor,
                    inIsMouseOver,
                    24,
                    ButtonStyle.BorderWidth.IsEmpty ? 0 : (int)ButtonStyle.BorderWidth.Value);
                // The icon name and a 0/1 hover flag are appended to the URL, so the normal and
                // hover images for one icon always have distinct URLs.
                return ResolveClientUrl(url + StringDecoder.a("ᒨᓝᒦ") + inIconVirtualName + StringDecoder.a("ᓈ") + (inIsMouseOver ? StringDecoder.a("ᒚ") : StringDecoder.a("ᒙ")));
            }
            // Non-custom styles use a prebuilt resource image chosen by icon name, hover suffix
            // and one of two style codes, Flat1 taking the first.
            return ResolveClientUrl(DundasGetResPage.ResolveImageUrl(string.Format(StringDecoder.a("ᓛᒦᓊᓡᓈᓋᓞᓝᓝᓘᓗᓤᒛᓦᓈᓤᒙᓦᓤᒚᓦᒗᓙᓗᓐ"),
                inIconVirtualName,
                inIsMouseOver ? StringDecoder.a("ᓈᓑ") : "",
                AxisButtonStyle == AxisButtonStyle.Flat1 ? StringDecoder.a("ᒚ") : StringDecoder.a("ᒛ")))
                + StringDecoder.a("ᒨᓝᒦ") + inIconVirtualName + StringDecoder.a("ᓈ") + (inIsMouseOver ? StringDecoder.a("ᒚ") : StringDecoder.a("ᒙ")));
        }
        #endregion
        #region event handling
        /// <summary>
        /// Raises OnInit event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            OlapManager manager = OlapManager;
            if (manager != null)
            {
                // Registers this control with the manager's localization before any texts are
                // loaded in OnPreRender or in postback handling.
                manager.LocalizationManager.RegisterLocalizableControl(this);
            }

            // Configures the pager only for non-slicer axes with a manager and paging shown; it
            // starts disabled and its ID includes the axis type name, so pagers of different axes
            // differ.
            if (AxisType != DataAxisType.Slicer && OlapManager != null && m_showOlapPager == true)
            {
                EnsurePager();
                Pager.ID = this.ID + StringDecoder.a("ᓈᓙᓊᓐᓎᓛ") + AxisType.ToString();
                Pager.isEnabled = false;
                Pager.AxisType = AxisType;
                Pager.OlapManager = OlapManager;
                Pager.BorderColor = ButtonStyle.BorderColor;
                Pager.BorderWidth = Unit.Point(0);
            }
        }
        /// <summary>
        /// Raises OnLoad event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The returned reference is discarded; the call makes the page register the client
            // postback script this control's handlers use.
            Page.GetPostBackEventReference(this, string.Empty);

            OlapHelpers.InitializePage(Page);

            Utils.RegisterRequiredScripts(Page);

            // if OlapManager exists link it to this control.
            if (OlapManager != null)
            {
                // Queues client script under a key made from ClientID, linking the element's
                // UniqueID and ClientID to the manager's UniqueID for the client-side handlers.
                string openScript = string.Format(StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒭᓛᓊᓐᒗᓊᓍᓍᒼᓘᓞᓛᓌᓎᒑᒐᓤᒙᓦᒐᒕᒐᓤᒚᓦᒐᒕᒐᓤᒛᓦᒐᒕᒭᓞᓗᓍᓊᓜᒭᓛᓊᓐᒗᒪᓁᒫᒼᓝᓊᓛᓝᒭᓛᓊᓐᒒᒤ"), UniqueID, ClientID, OlapManager.UniqueID);
                openScript += string.Format(StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒭᓛᓊᓐᒗᓊᓍᓍᒽᓊᓛᓐᓎᓝᒑᒐᓤᒙᓦᒐᒕᒐᓤᒚᓦᒐᒕᒐᓤᒛᓦᒐᒕᒭᓞᓗᓍᓊᓜᒭᓛᓊᓐᒗᒪᓁᒫᒬᓊᓗᒪᓌᓌᓎᓙᓝᒕᒉᒭᓞᓗᓍᓊᓜᒭᓛᓊᓐᒗᒪᓁᒫᒭᓛᓘᓙᒒᒤ"), UniqueID, ClientID, OlapManager.UniqueID);
                Utils.QueueScriptLine(ClientID + StringDecoder.a("ᒭᒰᒭᒻ"), openScript);

                OlapManager.RegisterCallBackControl(this);
                // Paired with the unsubscription in Dispose so the manager does not keep calling
                // this control after it is gone.
                OlapManager.DataAxisDimensionsChanged += new OlapManager.DataAxisDimensionsChangedEventHandler(OlapManager_DataAxisDimensionsChanged);
                Utils.RegisterChartHandler();

                // The pager joins the control tree here as well; BuildLayout later moves it into
                // its layout cell.
                if (Pager != null)
                {
                    this.Controls.Add(Pager);
                }
            }
        }

        public override void Dispose()
        {
            if (OlapManager != null)
            {
                // A new delegate with the same target and method removes the handler added in
                // OnLoad.
                OlapManager.DataAxisDimensionsChanged -= new OlapManager.DataAxisDimensionsChangedEventHandler(OlapManager_DataAxisDimensionsChanged);
            }
            base.Dispose();
        }

        private void OlapManager_DataAxisDimensionsChanged(object sender, DataAxisDimensionsChangedEventArgs e)
        {
            // Changes to other axes are ignored, so only the affected axis builders re-render
            // during a callback.
            if (e.AxisType == AxisType)
            {
                m_isDataChanged = true;
            }
        }

        private string FillLoadedScript()
        {
            // Four image names, each mapped in the client script to its normal and hover URL from
            // GetButtonImageUrl.
            string[] imageNames = new string[] { StringDecoder.a("ᓕ"), StringDecoder.a("ᓛ"), StringDecoder.a("ᓌ"), StringDecoder.a("ᓛᒛ") };
            StringBuilder res = new StringBuilder();
            res.Append(StringDecoder.a("ᓠᓒᓗᓍᓘᓠᒗ") + ClientID + StringDecoder.a("ᓈᒲᓖᓊᓐᓎᓜᒉᒦᒉᓤ"));
            foreach (string image in imageNames)
            {
                res.Append(image + StringDecoder.a("ᓈᒙᒣᒐ") + GetButtonImageUrl(image, false) + StringDecoder.a("ᒐᒕ"));
                res.Append(image + StringDecoder.a("ᓈᒚᒣᒐ") + GetButtonImageUrl(image, true) + StringDecoder.a("ᒐ"));
                // A separator follows every entry except the last name in the array, so the object
                // literal has no trailing separator; adding an image means keeping this check in
                // line with the array's last element.
                if (image != StringDecoder.a("ᓛᒛ")) {res.Append(StringDecoder.a("ᒕ"));}
            }
            res.Append(StringDecoder.a("ᓦᒤ"));
            return res.ToString();
        }
        #endregion

        #region overriden methods
        /// <summary>
        /// Raises the PreRender event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            // Localized texts are loaded before BuildLayout so tooltips and messages are built
            // from them.
            if (OlapManager != null && OlapManager.LocalizationManager.Enabled)
            {
                OlapManager.LocalizationManager.LoadControl(this);
            }
            
            // Vertical layouts give the pager a fixed width before the layout is built.
            if (Pager != null && m_showOlapPager == true && IsVertical == true)
            {
                Pager.Width = Unit.Parse(StringDecoder.a("ᒚᒙᒙᒎ"));
            }
            BuildLayout();

            // These attributes pass the axis type, the measures and KPI dimension names and the
            // orientation to the client script; orientation is written as lowercase true or false.
            Attributes[StringDecoder.a("ᓊᓡᓝᓢᓙᓎ")] = AxisType.ToString();
            if (OlapManager != null && OlapManager.DataProvider != null)
            {
                Attributes[StringDecoder.a("ᓖᓎᓜᓊᓞᓛᓎ")] = OlapManager.MeasuresName;
                Attributes[StringDecoder.a("ᓔᓙᓒ")] = OlapManager.KpisName;
            }
            Attributes[StringDecoder.a("ᓟᓎᓛᓝᓒᓌᓊᓕ")] = m_isHorizontal.ToString().ToLower(); 
            Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ")] = StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᒭᓞᓗᓍᓊᓜᒭᓛᓊᓐᒗᒪᓁᒶᓘᓞᓜᓎᒸᓞᓝᒑᓎᓟᓎᓗᓝᒕᒉᓝᓑᓒᓜᒒ");
            
            base.OnPreRender(e);

            if (Page != null)
            {
                // A full page request queues the image map as a startup line; a callback instead
                // registers it with the manager as an expression keyed by ClientID.
                if (!Page.IsCallback)
                {
                    Utils.QueueScriptLine(StringDecoder.a("ᓊᓡᓋᒖ") + this.UniqueID, FillLoadedScript().ToString());
                }
                else
                {
                    if (OlapManager != null)
                    {
                        OlapManager.RegisterCallbackScriptExpression(this.ClientID, StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒭᓛᓊᓐᒗᓖᓊᓛᓔᒯᓘᓛᒭᓛᓘᓙᒑᒐ") + this.ClientID + StringDecoder.a("ᒐᒒᒤ") + FillLoadedScript() + StringDecoder.a("ᒤ"));
                    }
                }
            }
        }
        /// <summary>
        /// Renders this object into the supplied HTML text writer.
        /// </summary>
        /// <param name="output"></param>
        protected override void Render(HtmlTextWriter output)
        {
            if (Page != null && Page.IsCallback)
            {
                // Callback responses are rendered outside the normal page lifecycle here, so
                // OnPreRender is run again to rebuild the layout and scripts from the report as it
                // now stands.
                OnPreRender(EventArgs.Empty);
            }
            Utils.FlushPendingLists();

            // In the designer the tree is cleared and rebuilt so the design surface shows the
            // current settings.
            if (Utils.IsInDesignMode(this))
            {
                this.Controls.Clear();
                BuildLayout(); 
            }
            base.Render(output);
        }
        #endregion

        #region Callback handling
        /// <summary>
        /// Handles the Raise Post Back event.
        /// </summary>
        /// <param name="eventArgument"></param>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            // Without a manager every event is ignored.
            if (OlapManager == null)
            {
                return;
            }
            try
            {
                // BeginUpdate and EndUpdate bracket all edits; the finally block makes EndUpdate
                // run even when parsing an argument throws.
                OlapManager.BeginUpdate();
                OlapManager.LocalizationManager.LoadControl(this);

                eventArgument = Page.Server.HtmlDecode(eventArgument);

                // Drag and drop: the rest of the argument is a name, a three-character delimiter
                // and the target position; for example name, delimiter, "2" yields the name and
                // position 2.
                if (eventArgument.StartsWith(StringDecoder.a("ᓍᓛᓘᓙᒩ")))
                {
                    eventArgument = eventArgument.Replace(StringDecoder.a("ᓍᓛᓘᓙᒩ"), "");
                    int newOrderPosition = eventArgument.IndexOf(StringDecoder.a("ᒊᒧᒧ"));
                    string orderPositionSubstringString = eventArgument.Substring(newOrderPosition + 3);
                    string dimname = eventArgument.Substring(0, newOrderPosition);
                    int newDimensionPosition = Int32.Parse(orderPositionSubstringString);
                    // One prefix carries a URL-encoded dimension name handed to SetAxisDescriptor;
                    // the other carries an axis type and descriptor index to move an existing
                    // descriptor.
                    if (dimname.StartsWith(StringDecoder.a("ᒫᒣ")))
                    {
                        OlapHelpers.SetAxisDescriptor(Page.Server.UrlDecode(dimname.Replace(StringDecoder.a("ᒫᒣ"), "")), AxisType, OlapManager, newDimensionPosition);
                    }
                    else if (dimname.StartsWith(StringDecoder.a("ᓁᒣ")))
                    {
                        // The dim name here is a combined name of the axis AND the dimension descriptor
                        // index, delimited by a comma.
                        string[] hierarchyParams = dimname.Replace(StringDecoder.a("ᓁᒣ"), "").Split(',');
                        if (hierarchyParams.Length > 1)
                        {
                            // The axis name is parsed case-insensitively; for example
                            // "Categorical,1" selects the descriptor at index 1 on the categorical
                            // axis.
                            DataAxisType axisType = (DataAxisType)Enum.Parse(typeof(DataAxisType), hierarchyParams[0], true);
                            int descriptorIndex = int.Parse(hierarchyParams[1]);
                            AxisDescriptor axisDescriptor = OlapManager.GetAxisDescriptor(axisType);

                            // An out-of-range index is ignored rather than raising an error.
                            if (axisDescriptor.Dimensions.Count > descriptorIndex)
                            {
                                DimensionDescriptor originalDescriptor = axisDescriptor.Dimensions[descriptorIndex];
                                // Dropping onto the slicer builds a new descriptor from the schema
                                // dimension, using the hierarchy that holds the original level,
                                // matched first by unique name and then by plain name.
                                if (AxisType == DataAxisType.Slicer)
                                {
                                    if (originalDescriptor.DimensionName.Length > 0)
                                    {
                                        CubeDataSchema schema = OlapManager.GetDataSchema();
                                        Dimension dimension = schema.Dimensions.FindByName(originalDescriptor.DimensionName);
                                        if (dimension != null)
                                        {
                                            Hierarchy foundHierarchy = null;
                                            if (originalDescriptor.LevelName.Length > 0)
                                            {
                                                foreach (Hierarchy hierarchy in dimension.Hierarchies)
                                                {
                                                    foreach (Level level in hierarchy.Levels)
                                                    {
                                                        if (level.UniqueName == originalDescriptor.LevelName)
                                                        {
                                                            foundHierarchy = hierarchy;
                                                            break;
                                                        }
                                                    }
                                                }
                                                if (foundHierarchy == null)
                                                {
                                                    foreach (Hierarchy hierarchy in dimension.Hierarchies)
                                                    {
                                                        foreach (Level level in hierarchy.Levels)
                                                        {
                                                            if (level.Name == originalDescriptor.LevelName)
                                                            {
                                                                foundHierarchy = hierarchy;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            DimensionDescriptor newDescriptor = OlapHelpers.BuildDimensionDescriptor(dimension, foundHierarchy, OlapManager);
                                            OlapManager.AddAxisDimensionDescriptor(AxisType, newDescriptor, newDimensionPosition);
                                        }
                                    }
                                    // A descriptor that uses a named set is also added to the
                                    // slicer as it is, since the rebuilt schema descriptor does
                                    // not carry the named set.
                                    if (originalDescriptor.IsNamedSetUsed)
                                    {
                                        OlapManager.AddAxisDimensionDescriptor(AxisType, originalDescriptor, newDimensionPosition);
                                    }
                                }
                                else
                                {
                                    // Moving off the slicer clears the level and member selection
                                    // only when the descriptor came from the slicer; descriptors
                                    // from other axes keep their selection.
                                    foreach (DimensionDescriptor slicerDimDescriptor in OlapManager.CurrentOlapReport.AxisDescriptorSlicer.Dimensions)
                                    {
                                        if (slicerDimDescriptor == originalDescriptor)
                                        {
                                            originalDescriptor.LevelName = string.Empty;
                                            originalDescriptor.Members.Clear();
                                            break;
                                        }
                                    }
                                    OlapManager.AddAxisDimensionDescriptor(AxisType, originalDescriptor, newDimensionPosition);
                                }
                            }
                        }
                    }
                }
                else if (eventArgument.StartsWith(StringDecoder.a("ᓊᓡᒘᓜᓏ")))
                {
                    OlapManager.ExecuteSortAndFilterDialog(AxisType);
                }
                else if (eventArgument.StartsWith(StringDecoder.a("ᓊᓡᒘ")))
                {
                    eventArgument = eventArgument.Replace(StringDecoder.a("ᓊᓡᒘ"), "");
                    // Menu arguments are a dialog code and the dimension index separated by
                    // semicolons, with an optional third part used by the member dialog; the codes
                    // match those built in AxisBuilder_ShowPopupMenu.
                    string[] array_event_args = eventArgument.Split(';');
                    if (array_event_args.Length >= 2)
                    {
                        IList dimensionDescriptorCollection = GetCurrentAxisDescriptor().Dimensions;
                        int dimIdx = Int32.Parse(array_event_args[1]);
                        // An index beyond the axis's dimension count makes the whole menu action a
                        // no-op.
                        if (dimensionDescriptorCollection.Count > dimIdx)
                        {
                            // Read parameters
                            CubeDataSchema schema = OlapManager.GetDataSchema();
                            DimensionDescriptor dimensionDescriptor = (DimensionDescriptor)dimensionDescriptorCollection[dimIdx];
                            string dialog = array_event_args[0];
                            if (dialog == StringDecoder.a("ᓍᓍ"))
                            {
                                // On a successful drill down the parent list is rebuilt from
                                // scratch before the descriptor is stored.
                                if (dimensionDescriptor.DrillDownLevel(schema))
                                {
                                    dimensionDescriptor.ParentList.Clear();
                                    OlapManager.AddParentsToMembers(dimensionDescriptor, schema);
                                    OlapManager.SetAxisDimensionDescriptor(AxisType, dimensionDescriptor);
                                }
                            }
                            else if (dialog == StringDecoder.a("ᓍᓞ"))
                            {
                                schema = OlapManager.GetDataSchema();
                                if (dimensionDescriptor.DrillUpLevel(schema))
                                {
                                    List<string> remove = new List<string>();
                                    // The level after drilling up is looked up by unique name,
                                    // then by dimension and name; parents whose own level has this
                                    // depth are removed from the parent list.
                                    Level currentLevel = schema.FindLevelByUniqueName(dimensionDescriptor.LevelName);
                                    if (currentLevel == null)
                                    {
                                        currentLevel = schema.FindLevelByName(dimensionDescriptor.DimensionName, dimensionDescriptor.LevelName);
                                    }
                                    if (currentLevel != null)
                                    {
                                        foreach (string id in dimensionDescriptor.ParentList)
                                        {
                                            Member m = schema.FindMemberByUniqueName(id, false);
                                            if (m.ParentLevel.LevelDepth == currentLevel.LevelDepth)
                                            {
                                                remove.Add(m.UniqueName);
                                            }
                                        }
                                    }
                                    foreach (string id in remove)
                                    {
                                        dimensionDescriptor.ParentList.Remove(id);
                                    }
                                    // Expanded tuples are updated only when the manager accepts
                                    // the changed descriptor.
                                    if (OlapManager.SetAxisDimensionDescriptor(AxisType, dimensionDescriptor))
                                    {
                                        AxisDescriptor axisDescriptor = OlapManager.GetAxisDescriptor(m_dataAxisType);
                                        int descriptorIndex = axisDescriptor.Dimensions.IndexOf(dimensionDescriptor);
                                        OlapManager.UpdateExpandedTuples(axisDescriptor, dimensionDescriptor, descriptorIndex);
                                    }
                                }
                            }
                            else if (dialog == StringDecoder.a("ᓊᓗᓍ"))
                            {
                                OlapManager.ExecuteAddDimensionDialog(dimIdx, AxisType);
                            }
                            else if (dialog == StringDecoder.a("ᓊᓖᓍ"))
                            {
                                // When a third argument is present and the dialog is not centred,
                                // a positioning script is stored in the request items; the client
                                // text is escaped by EncodeScriptString before going into the
                                // script.
                                if (array_event_args.Length == 3 && DialogDirection != AxisDialogDirection.CenterScreen)
                                {
                                    this.Context.Items[StringDecoder.a("ᓈᓍᓜᓈᓙᓘᓜᓝᓍᓕᓐᓈᓜᓌᓛᓒᓙᓝ")] = string.Format(StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒸᓕᓊᓙᒗᓜᓎᓝᒶᓎᓖᓋᓎᓛᓜᒭᓕᓐᒹᓘᓜᒑᒐᓤᒙᓦᒐᒕᒐᓤᒚᓦᒐᒕᒐᓤᒛᓦᒐᒒᒤ"), EncodeScriptString(array_event_args[2]), AxisType, DialogDirection);
                                }
                                OlapManager.ExecuteEditDimensionDialog(dimIdx, AxisType);
                                // The script is run after the dialog opens, as long as the request
                                // item still holds a string.
                                if (this.Context.Items[StringDecoder.a("ᓈᓍᓜᓈᓙᓘᓜᓝᓍᓕᓐᓈᓜᓌᓛᓒᓙᓝ")] is string)
                                {
                                    OlapManager.ExecuteClientScript((string)this.Context.Items[StringDecoder.a("ᓈᓍᓜᓈᓙᓘᓜᓝᓍᓕᓐᓈᓜᓌᓛᓒᓙᓝ")]);
                                }
                            }
                            else if (dialog == StringDecoder.a("ᓜᓙ"))
                            {
                                // Toggling parent levels raises the change event, then removes and
                                // re-adds this dimension's expanded tuples at its position.
                                dimensionDescriptor.ShowAllParentLevels = !dimensionDescriptor.ShowAllParentLevels;
                                OlapManager.OnDataAxisDimensionsChanged(AxisType);
                                AxisDescriptor axisDescriptor = OlapManager.GetAxisDescriptor(m_dataAxisType);
                                int descriptorIndex = axisDescriptor.Dimensions.IndexOf(dimensionDescriptor);
                                OlapManager.RemoveDimensionFromExpandedTuples(axisDescriptor, dimensionDescriptor);
                                OlapManager.UpdateExpandedTuples(axisDescriptor, dimensionDescriptor, descriptorIndex);
                            }
                            else if (dialog == StringDecoder.a("ᓛᓍ"))
                            {
                                OlapManager.RemoveAxisDimensionDescriptor(dimensionDescriptor);
                            }

                        }
                    }
                }
                // Sorting Icon Click.
                else if (eventArgument == StringDecoder.a("ᓜᓘᓛᓝ"))
                {
                    // Sort toggle cycles ascending to descending to none to ascending; a missing
                    // sort measure is filled in from GetSortMeasure first.
                    MemberSortingAndFiltering msf = GetCurrentAxisDescriptor().SortingAndFiltering;
                    // Set to true for every state, and reset to false only when the cycle reaches
                    // no sorting.
                    msf.SortBreaksHierarchy = true;
                    if (string.IsNullOrEmpty(msf.SortMeasure))
                    {
                        msf.SortMeasure = GetSortMeasure();
                    }
                    if (msf.SortOrder == MemberSortOrder.Ascending)
                    {
                        // asc to desc
                        msf.SortOrder = MemberSortOrder.Descending;
                    }
                    else if (msf.SortOrder == MemberSortOrder.Descending)
                    {
                        // desc to no sort
                        msf.SortOrder = MemberSortOrder.None;
                        msf.SortBreaksHierarchy = false;
                    }
                    else
                    {
                        // no sort to asc
                        msf.SortOrder = MemberSortOrder.Ascending;
                    }
                    OlapManager.OnDataAxisDimensionsChanged(AxisType, false);
                }
                // The properties button of a dimension button opens the dialog of the dimension's members.
                else if (eventArgument.StartsWith("onclick<dim_imgBtn_PropsButton"))
                {
                    // The prefix is 30 characters long; the text up to the next '<' is the index,
                    // so "onclick<dim_imgBtn_PropsButton2<x" opens the members dialog of dimension
                    // 2.
                    OlapManager.ExecuteEditDimensionDialog(int.Parse(eventArgument.Substring(30).Split('<')[0]), AxisType);
                }
                else if (eventArgument.StartsWith(StringDecoder.a("ᓙᓘᓙᓞᓙᒘ")))
                {
                    // The rest of the argument must be a bare integer index; anything else makes
                    // int.Parse throw, and EndUpdate still runs in the finally block.
                    AxisBuilder_ShowPopupMenu(int.Parse(eventArgument.Replace(StringDecoder.a("ᓙᓘᓙᓞᓙᒘ"), "")));
                }
            }
            finally
            {
                OlapManager.EndUpdate();
            }
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Builds the context menu of a dimension and registers it with the page.
        /// </summary>
        /// <param name="axisDimDescriptorIndex"></param>
        private void AxisBuilder_ShowPopupMenu(int axisDimDescriptorIndex)
        {
            Menu2 menu = new Menu2(ClientID + StringDecoder.a("ᒶᓎᓗᓞ"));

            AxisDescriptor ad = GetCurrentAxisDescriptor();

            // The index comes from the client and is used directly as the position in the current
            // axis's dimensions.
            DimensionDescriptor dd = ad.Dimensions[axisDimDescriptorIndex];

            string previousName = String.Empty;
            string nextName = String.Empty;

            CubeDataSchema schema = OlapManager.GetDataSchema();
            // Previous and next level names are unique names; when the schema finds them, their
            // display text replaces them for the menu captions.
            dd.GetPrevNextLevelNames(schema, true, out previousName, out nextName);
            Level prevLevel = (previousName.Length == 0) ? null : schema.FindLevelByUniqueName(previousName);
            Level nextLevel = (nextName.Length == 0) ? null : schema.FindLevelByUniqueName(nextName);
            if (prevLevel != null)
            {
                previousName = prevLevel.ToString();
            }
            if (nextLevel != null)
            {
                nextName = nextLevel.ToString();
            }

            // An axis holding only measures or KPIs disables the parent-levels item and hides the
            // sort and filter item.
            bool dimensionsRemovable = (!AllTuplesUsed);

            string callBackOptionDims = StringDecoder.a("ᒸᓕᓊᓙᒬᓑᓊᓛᓝᒕᒸᓕᓊᓙᒬᓑᓊᓛᓝᒽᓘᓘᓕᓋᓊᓛᒕᒪᓡᓒᓜᒫᓞᓒᓕᓍᓎᓛ");

            OlapMenuItem item;

            // Drill and parent-level items appear only on non-slicer axes; drilling is enabled
            // only when a previous or next level exists, and empty MenuItem instances act as
            // separators.
            if (AxisType != DataAxisType.Slicer)
            {
                item = GetMenuItemByName(StringDecoder.a("ᒭᓛᓒᓕᓕᒉᒭᓘᓠᓗᒉᓝᓘᒉᒵᓎᓟᓎᓕᒉᒐᓤᒙᓦᒐ"));
                menu.MenuItems.Add(new ChartCommands.MenuItem(string.Format(item.ItemText.Text, previousName), item.ItemTooltip.Text, DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦᓘᓕᓊᓙᒖᓍᓛᓒᓕᓕᓍᓘᓠᓗᒗᓐᓒᓏ")), OlapManager.GetCallbackEventReference(this, StringDecoder.a("ᓊᓡᒘᓍᓍᒤ") + axisDimDescriptorIndex.ToString(), callBackOptionDims), previousName.Length > 0, false));
                item = GetMenuItemByName(StringDecoder.a("ᒭᓛᓒᓕᓕᒉᒾᓙᒉᓝᓘᒉᒵᓎᓟᓎᓕᒉᒐᓤᒙᓦᒐ"));
                menu.MenuItems.Add(new ChartCommands.MenuItem(string.Format(item.ItemText.Text, nextName), item.ItemTooltip.Text, DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦᓘᓕᓊᓙᒖᓍᓛᓒᓕᓕᓞᓙᒗᓐᓒᓏ")), OlapManager.GetCallbackEventReference(this, StringDecoder.a("ᓊᓡᒘᓍᓞᒤ") + axisDimDescriptorIndex.ToString(), callBackOptionDims), nextName.Length > 0, false));
                menu.MenuItems.Add(new ChartCommands.MenuItem());

                item = GetMenuItemByName(StringDecoder.a("ᒼᓑᓘᓠᒉᒪᓕᓕᒉᒹᓊᓛᓎᓗᓝᒉᒵᓎᓟᓎᓕᓜ"));
                // The parent-levels icon reflects the current ShowAllParentLevels state.
                menu.MenuItems.Add(new ChartCommands.MenuItem(item.ItemText.Text, item.ItemTooltip.Text, DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦ") + (dd.ShowAllParentLevels ? StringDecoder.a("ᓌᓋᓌᒗᓐᓒᓏ") : StringDecoder.a("ᓌᓋᓞᒗᓐᓒᓏ"))), OlapManager.GetCallbackEventReference(this, StringDecoder.a("ᓊᓡᒘᓜᓙᒤ") + axisDimDescriptorIndex.ToString(), callBackOptionDims), dimensionsRemovable, false));

                menu.MenuItems.Add(new ChartCommands.MenuItem());
            }
            item = GetMenuItemByName(StringDecoder.a("ᒪᓍᓍᒉᒭᓒᓖᓎᓗᓜᓒᓘᓗᒗᒗᒗ"));
            // Adding a dimension is always enabled and its callback passes an empty option string,
            // unlike most other items.
            menu.MenuItems.Add(new ChartCommands.MenuItem(item.ItemText.Text, item.ItemTooltip.Text, DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦᓘᓕᓊᓙᒖᓊᓍᓍᓍᓒᓖᓎᓗᓜᓒᓘᓗᒗᓐᓒᓏ")), OlapManager.GetCallbackEventReference(this, StringDecoder.a("ᓊᓡᒘᓊᓗᓍᒤ") + axisDimDescriptorIndex.ToString(), string.Empty), true, false));
            
            item = GetMenuItemByName(StringDecoder.a("ᒻᓎᓖᓘᓟᓎᒉᒭᓒᓖᓎᓗᓜᓒᓘᓗ"));
            // Removing is enabled for any non-measures dimension, and for measures only when the
            // manager allows removing measures.
            menu.MenuItems.Add(new ChartCommands.MenuItem(item.ItemText.Text, item.ItemTooltip.Text, DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦᓘᓕᓊᓙᒖᓛᓎᓖᓘᓟᓎᓍᓒᓖᓎᓗᓜᓒᓘᓗᒗᓐᓒᓏ")), OlapManager.GetCallbackEventReference(this, StringDecoder.a("ᓊᓡᒘᓛᓍᒤ") + axisDimDescriptorIndex.ToString(), callBackOptionDims), (OlapManager.AllowRemoveMeasures || dd.DimensionName != OlapManager.MeasuresName), false));

            if (AxisType != DataAxisType.Slicer)
            {
                if (dimensionsRemovable)
                {
                    menu.MenuItems.Add(new ChartCommands.MenuItem());
                    item = GetMenuItemByName(StringDecoder.a("ᒼᓘᓛᓝᒉᓊᓗᓍᒉᒯᓒᓕᓝᓎᓛᒗᒗᒗ"));
                    menu.MenuItems.Add(new ChartCommands.MenuItem(item.ItemText.Text, item.ItemTooltip.Text, DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦᓘᓕᓊᓙᒖᓏᓒᓕᓝᓎᓛᓎᓗᓊᓋᓕᓎᓍᒗᓐᓒᓏ")), OlapManager.GetCallbackEventReference(this, StringDecoder.a("ᓊᓡᒘᓜᓏᒤ") + axisDimDescriptorIndex.ToString(), string.Empty), true, false));
                }
            }

            // The rendered menu is registered as script under a fixed key, so a later popup
            // replaces the earlier one.
            ScriptRegistry.RegisterScript(StringDecoder.a("ᓖᓎᓗᓞ"), menu.RenderToString());
        }
        void IOlapCallbackHandler.PopulateCallbackContent(HtmlTextWriter output, string contentType)
        {
            // Writes a fixed marker ahead of the markup only when the control's height prints as
            // one particular value.
            if (this.Height.ToString() == StringDecoder.a("ᒚᒙᒙᒎ"))
            {
                output.Write(StringDecoder.a("ᒥᒊᒖᒖᓙᓊᓛᓝᓒᓊᓕᒖᒖᒧ"));
            }

            Render(output);
        }

        bool IOlapConditionalCallbackHandler.ShouldPopulateCallbackContent()
        {
            // A pending data change invalidates the pager so it recalculates from the new cell set
            // when rendered.
            if (m_isDataChanged && Pager != null && m_showOlapPager == true)
            {
                Pager.Invalidate();
            }
            // The flag is returned as it stands; it is set only by changes to this control's own
            // axis.
            return m_isDataChanged;
        }

        #endregion

        /// <summary>
        /// ILocalizableControl
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public LocalizationParams Parameters
        {
            get
            {
                // Created on first access and then reused.
                if (m_parameters == null)
                {
                    m_parameters = new LocalizationParameters();
                }
                return m_parameters;
            }
        }

        public void SaveLocalization(XmlElement dialogs)
        {
            if (OlapManager == null)
            {
                return;
            }
            // The manager's session key is read before the dialogs are built and written back at
            // the end, so the value at entry is the value on return.
            string sessionKey = OlapManager.SessionKey;
            Dundas.Olap.Manager.LocalizationManager manager = this.m_olapManager.LocalizationManager;
            manager.SaveControl(dialogs, this);

            // Each dialog is rendered into an in-memory stream whose output is never read, before
            // its localization is saved.
            Controls_DataAxisFilterDlg dlg = new Controls_DataAxisFilterDlg();
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                System.IO.TextWriter writer = new System.IO.StreamWriter(stream);
                HtmlTextWriter output = new HtmlTextWriter(writer);
                dlg.OlapManager = OlapManager;
                dlg.InitializeAsUserControl(null);
                dlg.RenderControl(output);
            }
            manager.SaveControl(dialogs, dlg);

            Controls_DimensionBrowserDlg dlg2 = new Controls_DimensionBrowserDlg();
            using (System.IO.MemoryStream stream2 = new System.IO.MemoryStream())
            {
                System.IO.TextWriter writer2 = new System.IO.StreamWriter(stream2);
                HtmlTextWriter output2 = new HtmlTextWriter(writer2);
                dlg2.SetOlapManager(OlapManager);
                dlg2.InitializeAsUserControl(null);
                dlg2.RenderControl(output2);
            }
            manager.SaveControl(dialogs, dlg2);

            Controls_DimensionMembersDlg dlg3 = new Controls_DimensionMembersDlg();
            using (System.IO.MemoryStream stream3 = new System.IO.MemoryStream())
            {
                System.IO.TextWriter writer3 = new System.IO.StreamWriter(stream3);
                HtmlTextWriter output3 = new HtmlTextWriter(writer3);
                dlg3.SetOlapManager(OlapManager);
                dlg3.InitializeAsUserControl(null);
                // The members dialog is set to this control's axis and to dimension index 0 before
                // rendering.
                dlg3.SetAxisType(m_dataAxisType);
                dlg3.SetDimensionIndex(0);
                dlg3.RenderControl(output3);
            }
            manager.SaveControl(dialogs, dlg3);

            OlapManager.SessionKey = sessionKey;
        }

        internal List<OlapMenuItem> MenuItems
        {
            get { return _menuItems; }
        }

        private static string EncodeScriptString(string value)
        {
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '\\' || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&' || c < ' ' || c == '\u2028' || c == '\u2029')
                {
                    sb.AppendFormat("\\u{0:x4}", (int)c);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private OlapMenuItem GetMenuItemByName(string itemName)
        {
            // Matches on the localization value the constructor stored, not on the displayed text;
            // an unknown name returns null.
            foreach (OlapMenuItem item in _menuItems)
            {
                if (item.ItemText.Value == itemName)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
