/*
 * The user-control classes of the dialogs, which a page compiler would generate from their
 * markup: each creates the child controls its code-behind uses, inside the dialog's div, before
 * the code-behind initializes them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using ChartCommands;

namespace Dundas.Olap.WebUIControls.Dialogs.ASP
{
    /// <summary>The filter and sorting dialog of a data axis.</summary>
    public class Controls_DataAxisFilterDlg_Ascx : Controls_DataAxisFilterDlg_Ctrl
    {
        /// <summary>
        /// Every field the code-behind reads is created here and given its ID before the base call.
        /// Children go into the div in the order they should render: each check box comes just
        /// before the group it switches on, and OK comes last.
        /// </summary>
        protected override void FrameworkInitialize()
        {
            this.DivDialog = new HtmlGenericControl("div");
            this.DivDialog.ID = "DivDialog";
            // Three groups, each switched on by its check box: condition filter, top/bottom filter, sorting.
            this.checkBoxFilter = DialogParts.Add(this.DivDialog, new CheckBox { Text = "Filter by condition" }, "checkBoxFilter");
            // Group returns the new div, so the controls added next to "group" sit inside that
            // bordered block rather than directly in DivDialog.
            Control group = DialogParts.Group(this.DivDialog, "table1");
            this.comboBoxFilterMeasure = DialogParts.Add(group, new DropDownList(), "comboBoxFilterMeasure");
            this.comboBoxFilterCondition = DialogParts.Add(group, new DropDownList(), "comboBoxFilterCondition");
            this.textBoxFilterValue = DialogParts.Add(group, new TextBox { Columns = 8 }, "textBoxFilterValue");
            this.textBoxFilterValue2 = DialogParts.Add(group, new TextBox { Columns = 8 }, "textBoxFilterValue2");
            this.checkBoxFiltertopBottom = DialogParts.Add(this.DivDialog, new CheckBox { Text = "Top/bottom filter" }, "checkBoxFiltertopBottom");
            group = DialogParts.Group(this.DivDialog, "table2");
            // Only enumeration values whose integer is 1 or more are listed, so value 0 of
            // FilterTopBottomType is never offered here.
            this.comboBoxTopBottomFilterType = DialogParts.Add(group, DialogParts.List(typeof(FilterTopBottomType), 1), "comboBoxTopBottomFilterType");
            // A plain four-column text box stands in the field of this name. Nothing here limits
            // the value to a number.
            this.numericUpDownTopBottomValue = DialogParts.Add(group, new TextBox { Columns = 4 }, "numericUpDownTopBottomValue");
            // Starting from 0 lists every non-negative value of FilterTopBottomValueType.
            this.comboBoxTopBottomValueType = DialogParts.Add(group, DialogParts.List(typeof(FilterTopBottomValueType), 0), "comboBoxTopBottomValueType");
            this.comboBoxTopBottomFilterMeasure = DialogParts.Add(group, new DropDownList(), "comboBoxTopBottomFilterMeasure");
            this.checkBoxTopFilterBreakHirarchy = DialogParts.Add(group, new CheckBox { Text = "Break hierarchy" }, "checkBoxTopFilterBreakHirarchy");
            this.checkBoxSorting = DialogParts.Add(this.DivDialog, new CheckBox { Text = "Sort" }, "checkBoxSorting");
            group = DialogParts.Group(this.DivDialog, "table3");
            // Only sort orders with an integer of 1 or more are offered, so value 0 is left out.
            this.comboBoxSortOrder = DialogParts.Add(group, DialogParts.List(typeof(MemberSortOrder), 1), "comboBoxSortOrder");
            this.comboBoxSortingMeasure = DialogParts.Add(group, new DropDownList(), "comboBoxSortingMeasure");
            this.checkBoxSortBreakHirarchy = DialogParts.Add(group, new CheckBox { Text = "Break hierarchy" }, "checkBoxSortBreakHirarchy");
            this.btnOK = DialogParts.Add(this.DivDialog, new Button { Text = "OK" }, "btnOK");
            // The div joins the control tree only after all its children are in place. DivDialog
            // is therefore the single direct child this method adds.
            this.Controls.Add(this.DivDialog);
            base.FrameworkInitialize();
        }
    }

    /// <summary>The dialog that adds a dimension through a dimension browser.</summary>
    public class Controls_DimensionBrowserDlg_Ascx : UserControl
    {
        protected HtmlGenericControl DivDialog;
        protected CubeDimensionBrowser CubeDimensionBrowser;
        protected Button BtnOK;

        protected override void FrameworkInitialize()
        {
            this.DivDialog = new HtmlGenericControl("div");
            this.DivDialog.ID = "DivDialog";
            // The browser and the OK button share one div, and the browser renders before the
            // button.
            this.CubeDimensionBrowser = DialogParts.Add(this.DivDialog, new CubeDimensionBrowser(), "CubeDimensionBrowser");
            this.BtnOK = DialogParts.Add(this.DivDialog, new Button { Text = "OK" }, "BtnOK");
            this.Controls.Add(this.DivDialog);
            base.FrameworkInitialize();
        }
    }
}

namespace Dundas.Olap.WebUIControls.Dialogs
{
    internal static class DialogParts
    {
        /// <summary>
        /// The generic return hands back the same instance typed as passed in, so callers can
        /// assign it straight to a field of the concrete type without a cast. The ID is set before
        /// the control is added to the parent.
        /// </summary>
        internal static T Add<T>(Control parent, T control, string id) where T : Control
        {
            control.ID = id;
            parent.Controls.Add(control);
            return control;
        }

        /// <summary>A block of the dialog that the client script enables and disables as a whole.</summary>
        internal static Control Group(Control parent, string id)
        {
            // The group is itself added through Add, so it gets its ID and joins the parent before
            // it is styled.
            HtmlGenericControl group = Add(parent, new HtmlGenericControl("div"), id);
            // Inline border, margin and padding separate each group visually from the check box
            // above it.
            group.Style["border"] = "1px solid #c0c0c0";
            group.Style["margin"] = "16px 0 4px 0";
            group.Style["padding"] = "10px 4px 4px 4px";
            return group;
        }

        /// <summary>A list of the names of an enumeration's values from the given value on, one per value.</summary>
        internal static DropDownList List(Type values, int from)
        {
            // List items get no explicit value, so each item's text doubles as its value; both are
            // the enumeration name.
            DropDownList list = new DropDownList();
            foreach (object value in Enum.GetValues(values))
            {
                // The (int) unboxing requires an enumeration whose underlying type is int; any
                // other type fails here. FindByValue skips names that were already added. For
                // example, if two names share the value 2, GetValues yields 2 twice, ToString
                // gives the same name both times, and only one item results.
                if ((int)value >= from && list.Items.FindByValue(value.ToString()) == null)
                {
                    list.Items.Add(value.ToString());
                }
            }
            return list;
        }
    }

    /// <summary>
    /// What the manager's callback dialogs share: the manager, the parameters they were opened with and
    /// an OK button that calls the manager back with the button as target.
    /// </summary>
    public abstract class OlapPopupDialogControl : UserControl, IOlapPopupDialog
    {
        private OlapManager olapManager;
        /// <summary>
        /// Starting as the empty string means Arguments parses "" rather than null before any
        /// parameters are set.
        /// </summary>
        private string parameters = string.Empty;

        public OlapManager OlapManager { get { return this.olapManager; } set { this.olapManager = value; } }

        string IOlapPopupDialog.Parameters { get { return this.parameters; } set { this.parameters = value; } }

        /// <summary>
        /// Stored only; this class never reads it.
        /// </summary>
        bool IOlapPopupDialog.DialogPostBack { get; set; }

        public abstract string Caption { get; set; }

        /// <summary>
        /// Parsed again on every access, so it always reflects the current parameters string.
        /// </summary>
        internal QueryStringCollection Arguments
        {
            get { return QueryStringCollection.Parse(this.parameters); }
        }

        public void SetOlapManager(OlapManager manager)
        {
            this.olapManager = manager;
        }

        /// <summary>
        /// Instance shortcut that supplies the stored manager to the static version.
        /// </summary>
        protected void CallBackOnClick(IAttributeAccessor button, Control target, string controlTypes)
        {
            CallBackOnClick(this.olapManager, button, target, controlTypes);
        }

        /// <summary>
        /// Instance shortcut for Close. It passes the stored manager, which may be null.
        /// </summary>
        protected void Close()
        {
            Close(this.olapManager);
        }

        /// <summary>Makes the button call the manager back (refreshing the given control types).</summary>
        internal static void CallBackOnClick(OlapManager manager, IAttributeAccessor button, Control target, string controlTypes)
        {
            // With no manager the button gets no onclick and keeps its default behaviour.
            if (manager != null)
            {
                // The callback is made with an empty argument. The appended "return false;" stops
                // the browser from carrying out the button's own submit after the callback starts.
                button.SetAttribute("onclick", manager.GetCallbackEventReference(target, string.Empty, controlTypes) + "return false;");
            }
        }

        /// <summary>Closes the dialog when the callback's reply reaches the page.</summary>
        internal static void Close(OlapManager manager)
        {
            // No null check: a null manager throws here. Registering under the key "closeDialog"
            // ties this script to that name.
            manager.RegisterCallbackScriptExpression("closeDialog", manager.GetCallbackCloseDialogScript());
        }
    }

    /// <summary>The dialog that renames the current report.</summary>
    public class Controls_RenameReportDlg : Controls_RenameReportDlg_Ctrl, IOlapPopupDialog
    {
        /// <summary>
        /// The dialog derives from its own code-behind base rather than OlapPopupDialogControl. It
        /// therefore repeats the manager, parameters, postback flag and caption members itself.
        /// </summary>
        private OlapManager olapManager;

        public OlapManager OlapManager { get { return this.olapManager; } set { this.olapManager = value; } }

        /// <summary>
        /// Stored only; the rename dialog reads no parameters.
        /// </summary>
        string IOlapPopupDialog.Parameters { get; set; }

        bool IOlapPopupDialog.DialogPostBack { get; set; }

        public string Caption { get; set; } = "Rename Report";

        public void SetOlapManager(OlapManager manager)
        {
            this.olapManager = manager;
        }

        protected override void FrameworkInitialize()
        {
            // The box and the button are added directly to the user control, not inside a div.
            this.TextBox1 = DialogParts.Add(this, new TextBox(), "TextBox1");
            this.btnOK = DialogParts.Add(this, new HtmlInputButton("submit") { Value = "OK" }, "btnOK");
            // ServerClick runs OkClick when the posted form names this submit button.
            this.btnOK.ServerClick += this.OkClick;
            base.FrameworkInitialize();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The box is filled with the current name only when this is not a dialog postback, so
            // a name the user has typed is not overwritten. Without a manager or a current report
            // the box keeps whatever it holds.
            if (this.olapManager != null && this.olapManager.CurrentOlapReport != null && !((IOlapPopupDialog)this).DialogPostBack)
            {
                this.TextBox1.Text = this.olapManager.CurrentOlapReport.Name;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The onclick is attached at render time, using the manager as it stands then. The
            // callback refreshes the "OlapReportList" control type.
            OlapPopupDialogControl.CallBackOnClick(this.olapManager, this.btnOK, this.btnOK, "OlapReportList");
            base.Render(writer);
        }

        private void OkClick(object sender, EventArgs e)
        {
            // Surrounding spaces are trimmed before the name is checked and used. For example, "
            // Sales " becomes "Sales".
            string name = this.TextBox1.Text.Trim();
            OlapReport sameName = this.olapManager.OlapReports.FindByName(name);
            // A name is accepted when it is non-empty and either no report has it or the report
            // found is the current one. For example, with reports "Sales" (current) and "Costs":
            // "Sales" is accepted, "Costs" is refused, and an empty or all-space entry is refused.
            if (name.Length > 0 && (sameName == null || sameName == this.olapManager.CurrentOlapReport))
            {
                this.olapManager.RenameCurrentReport(name);
                // Closing is registered only after the rename; a refused name leaves the dialog
                // open.
                OlapPopupDialogControl.Close(this.olapManager);
            }
            else
            {
                // The box's ClientID is placed inside a single-quoted script string, together with
                // the message shown for a refused name.
                this.olapManager.RegisterCallbackScriptExpression("nameRefused", "DundasOlap.refuseField('" + this.TextBox1.ClientID + "', 'Please enter a name that no other report has.');");
            }
        }
    }

    /// <summary>The dialog that lists the manager's reports to load one.</summary>
    public class Controls_LoadReportsDlg : OlapPopupDialogControl
    {
        protected ListBox ReportsList;
        protected Button btnOK;

        public override string Caption { get; set; } = "Load Report";

        protected override void FrameworkInitialize()
        {
            // Six rows are visible; the items are added in OnLoad.
            this.ReportsList = DialogParts.Add(this, new ListBox { Rows = 6 }, "ReportsList");
            this.btnOK = DialogParts.Add(this, new Button { Text = "OK" }, "btnOK");
            this.btnOK.Click += this.OkClick;
            base.FrameworkInitialize();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Filled only while the list is empty, so a list already holding items is not filled a
            // second time. Reports are listed in the order the manager's collection enumerates
            // them, each by name.
            if (this.ReportsList.Items.Count == 0 && this.OlapManager != null)
            {
                foreach (OlapReport report in this.OlapManager.OlapReports)
                {
                    this.ReportsList.Items.Add(report.Name);
                }
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Loading a report refreshes the report list, the axis builder, the grid, the chart
            // and the dimension browser.
            this.CallBackOnClick(this.btnOK, this.btnOK, "OlapReportList,AxisBuilder,OlapGrid,OlapChart,CubeDimensionBrowser");
            base.Render(writer);
        }

        private void OkClick(object sender, EventArgs e)
        {
            // The list is filled once the page has loaded, after the posted choice was offered to it.
            OlapReport report = this.OlapManager.OlapReports.FindByName(this.Request.Form[this.ReportsList.UniqueID]);
            // When no report matches the posted name, nothing happens and the dialog stays open.
            if (report != null)
            {
                this.OlapManager.SetCurrentOlapReport(report);
                this.Close();
            }
        }
    }

    /// <summary>
    /// The tree of members in the dimension members dialog: one node per member, checked when it is shown; a member
    /// with children expands to them (the members of the Measures dimension are its measures).
    /// </summary>
    public class DimensionMembersTree : CheckBoxList, IPostBackEventHandler
    {
        /// <summary>
        /// members and depths run in parallel with Items, index for index. RenderItem and
        /// RaisePostBackEvent look a member up by its item index. A null entry marks a measure,
        /// which has no member to expand.
        /// </summary>
        private readonly List<Member> members = new List<Member>();
        private readonly List<int> depths = new List<int>();
        /// <summary>
        /// Unique names of the expanded members. Fill rebuilds this list from the hidden fields
        /// posted by RenderItem.
        /// </summary>
        private List<string> expanded = new List<string>();
        private OlapManager manager;
        private Level level;
        private DimensionDescriptor descriptor;

        /// <summary>The members are listed only once the page has loaded; the posted checks are read then.</summary>
        protected override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            // Returning false leaves Selected untouched at this stage and raises no change event.
            // The checks are applied later by ReadChecks, once the items exist.
            return false;
        }

        internal void ReadChecks(System.Collections.Specialized.NameValueCollection form)
        {
            // A browser posts a check box only when it is ticked, so an item counts as checked
            // exactly when its field UniqueID$i is present. The index must match the order the
            // list was rendered in.
            for (int i = 0; i < this.Items.Count; i++)
            {
                this.Items[i].Selected = form[this.UniqueID + "$" + i] != null;
            }
        }

        /// <summary>Lists the members of the level (or the measures), each expanded member followed by its children.</summary>
        internal void Fill(OlapManager manager, Level level, DimensionDescriptor descriptor)
        {
            this.manager = manager;
            this.level = level;
            this.descriptor = descriptor;
            // GetValues returns null when no hidden "$expanded" field was posted. The list then
            // starts empty.
            this.expanded = new List<string>(this.Page.Request.Form.GetValues(this.UniqueID + "$expanded") ?? new string[0]);
            // the chosen members are shown: their parents expanded
            CubeDataSchema schema = manager.GetDataSchema();
            foreach (DimensionMemberDescriptor chosen in descriptor.Members)
            {
                Member member = schema.FindMemberByUniqueName(chosen.MemberUniqueName, false);
                // Every ancestor of a chosen member is marked expanded, so a deep member is
                // listed. For example, a chosen member whose parent is P and grandparent G adds G
                // and P. A unique name that the schema does not resolve gives a null member and is
                // skipped.
                for (Member parent = member == null ? null : member.ParentMember; parent != null; parent = parent.ParentMember)
                {
                    if (!this.expanded.Contains(parent.UniqueName))
                    {
                        this.expanded.Add(parent.UniqueName);
                    }
                }
            }
            this.Refill();
        }

        private void Refill()
        {
            this.Items.Clear();
            this.members.Clear();
            this.depths.Clear();
            // With no level, measures are listed only for the dimension named
            // OlapManager.MeasuresName. For any other dimension without a level the tree stays
            // empty.
            if (this.level == null && this.descriptor.DimensionName == OlapManager.MeasuresName)
            {
                foreach (Measure measure in this.manager.GetDataSchema().Measures)
                {
                    this.Add(measure.Caption, measure.UniqueName, null, 0);
                }
            }
            else if (this.level != null)
            {
                foreach (Member member in this.level.Members)
                {
                    this.Add(member.Caption, member.UniqueName, member, 0);
                }
            }
        }

        private void Add(string caption, string uniqueName, Member member, int depth)
        {
            ListItem item = new ListItem(caption, uniqueName);
            // When the dimension lists no members, every top-level item starts ticked and children
            // start unticked. Otherwise only items whose unique name the dimension lists are
            // ticked, at any depth.
            item.Selected = (depth == 0 && this.descriptor.Members.Count == 0) || this.descriptor.Members.FindByUniqueName(uniqueName) != null;
            this.Items.Add(item);
            this.members.Add(member);
            this.depths.Add(depth);
            // The recursion is depth-first, so each expanded member is directly followed by its
            // children. The three lists keep the same order as the rendered items.
            if (member != null && this.expanded.Contains(uniqueName))
            {
                foreach (Member child in member.ChildMembers)
                {
                    this.Add(child.Caption, child.UniqueName, child, depth + 1);
                }
            }
        }

        /// <summary>Writes a member indented below its parent, after its expander or the field that keeps it expanded.</summary>
        protected override void RenderItem(ListItemType itemType, int repeatIndex, RepeatInfo repeatInfo, HtmlTextWriter writer)
        {
            Member member = this.members[repeatIndex];
            // Each level indents by 16px. For example, a depth of 2 gives a 32px margin. The 12px
            // span reserves room for the "+" or nothing.
            writer.Write("<span style=\"display:inline-block;width:12px;margin-left:" + (this.depths[repeatIndex] * 16) + "px\">");
            if (member != null && this.expanded.Contains(member.UniqueName))
            {
                // An expanded member writes a hidden field carrying its unique name. That field is
                // how the expansion survives a postback for Fill to read. No collapse link is
                // rendered, so an expansion is kept.
                writer.Write("<input type=\"hidden\" name=\"" + this.UniqueID + "$expanded\" value=\"" + HttpUtility.HtmlAttributeEncode(member.UniqueName) + "\" />");
            }
            else if (member != null && member.HasChildMembers)
            {
                // A collapsed member with children gets a "+" link that calls back with its item
                // index as the argument.
                writer.Write("<a href=\"#\" onclick=\"" + this.manager.GetCallbackEventReference(this, repeatIndex.ToString(), string.Empty) + "return false;\">+</a>");
            }
            writer.Write("</span>");
            base.RenderItem(itemType, repeatIndex, repeatInfo, writer);
        }

        /// <summary>Expands the member of the given index to its children, keeping the checks; a child is ticked when the dimension holds it.</summary>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            // The checks the user changed on the page are read before Refill, which would
            // otherwise reset Selected from the descriptor.
            this.ReadChecks(this.Page.Request.Form);
            Dictionary<string, bool> shownChecks = new Dictionary<string, bool>();
            // Checks are kept by unique name rather than index, because expanding shifts the items
            // below. For example, with A at 0 and B at 1, expanding A into A1 and A2 moves B to
            // index 3.
            foreach (ListItem item in this.Items)
            {
                shownChecks[item.Value] = item.Selected;
            }
            // The argument is the index rendered by the "+" link, so it must refer to the Items as
            // they are currently filled.
            this.expanded.Add(this.members[int.Parse(eventArgument)].UniqueName);
            this.Refill();
            foreach (ListItem item in this.Items)
            {
                bool check;
                // Only items that were already shown get their earlier check back. New children
                // keep the descriptor-based state set in Add.
                if (shownChecks.TryGetValue(item.Value, out check))
                {
                    item.Selected = check;
                }
            }
            this.manager.UpdateClientControl(this);
        }
    }

    /// <summary>The dialog that picks the members of a dimension of an axis.</summary>
    public class Controls_DimensionMembersDlg : Controls_DimensionMembersDlg_Ctrl, IOlapPopupDialog
    {
        private OlapManager olapManager;
        private string parameters = string.Empty;

        public OlapManager OlapManager { get { return this.olapManager; } set { this.olapManager = value; } }

        string IOlapPopupDialog.Parameters { get { return this.parameters; } set { this.parameters = value; } }

        bool IOlapPopupDialog.DialogPostBack { get; set; }

        /// <summary>
        /// Initial caption text, held in this property as given.
        /// </summary>
        public string Caption { get; set; } = "Members of #AXISNAME";

        /// <summary>
        /// Parsed again on every access from the stored parameters string.
        /// </summary>
        private QueryStringCollection Arguments
        {
            get { return QueryStringCollection.Parse(this.parameters); }
        }

        protected override void FrameworkInitialize()
        {
            this.DimMembersDlg = new HtmlGenericControl("div");
            this.DimMembersDlg.ID = "DimMembersDlg";
            this.Treeview = DialogParts.Add(this.DimMembersDlg, new DimensionMembersTree(), "Treeview");
            this.OkButton = DialogParts.Add(this.DimMembersDlg, new Button { Text = "OK" }, "OkButton");
            this.OkButton.Click += this.OkClick;
            // Cancel closes the dialog on the client only. "return false" stops the submit, so the
            // server sees no postback from it.
            this.CancelButton = DialogParts.Add(this.DimMembersDlg, new Button { Text = "Cancel", OnClientClick = "DundasOlap.closeDialog();return false;" }, "CancelButton");
            this.Controls.Add(this.DimMembersDlg);
            base.FrameworkInitialize();
        }

        private DataAxisType axisType;
        private int dimensionIndex;

        public void SetOlapManager(OlapManager manager)
        {
            this.olapManager = manager;
        }

        public void SetAxisType(DataAxisType type)
        {
            this.axisType = type;
        }

        public void SetDimensionIndex(int index)
        {
            this.dimensionIndex = index;
        }

        private DimensionDescriptor Descriptor
        {
            get
            {
                AxisDescriptor axis = this.OlapManager.GetAxisDescriptor(this.axisType);
                // An index outside the axis's dimensions yields null instead of throwing. For
                // example, index 3 on an axis with three dimensions gives null.
                return this.dimensionIndex >= 0 && this.dimensionIndex < axis.Dimensions.Count ? axis.Dimensions[this.dimensionIndex] : null;
            }
        }

        private Level Level
        {
            get
            {
                CubeDataSchema schema = this.OlapManager.GetDataSchema();
                DimensionDescriptor descriptor = this.Descriptor;
                // The level name is tried first as a unique name, then as a plain name within the
                // dimension. Without a descriptor the result is null.
                return descriptor == null ? null : schema.FindLevelByUniqueName(descriptor.LevelName) ?? schema.FindLevelByName(descriptor.DimensionName, descriptor.LevelName);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The opening parameters override any axis type and index set earlier. Without
            // "AxisType" the earlier values stay. Enum.Parse and int.Parse throw on values they
            // cannot read.
            if (this.Arguments["AxisType"] != null)
            {
                this.SetAxisType((DataAxisType)Enum.Parse(typeof(DataAxisType), this.Arguments["AxisType"]));
                this.SetDimensionIndex(int.Parse(this.Arguments["dimensionDescriptorIndex"]));
            }
            // The tree is filled only once it has a manager and a valid dimension, and only while
            // it is still empty.
            if (this.OlapManager != null && this.Descriptor != null && this.Treeview.Items.Count == 0)
            {
                this.Treeview.Fill(this.OlapManager, this.Level, this.Descriptor);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Confirming refreshes the axis builder, the grid and the chart.
            OlapPopupDialogControl.CallBackOnClick(this.olapManager, this.OkButton, this.OkButton, "AxisBuilder,OlapGrid,OlapChart");
            base.Render(writer);
        }

        /// <summary>Shows the checked members only; at least one must stay.</summary>
        private void OkClick(object sender, EventArgs e)
        {
            DimensionDescriptor descriptor = this.Descriptor;
            // The posted checks must be applied before Selected is read below, since the tree
            // ignores post data at load time.
            this.Treeview.ReadChecks(this.Request.Form);
            DimensionDescriptor chosen = descriptor.Clone();
            chosen.Members.Clear();
            foreach (ListItem item in this.Treeview.Items)
            {
                if (item.Selected)
                {
                    // The item text is the caption and the value is the unique name, so each
                    // member is stored under both.
                    chosen.Members.Add(item.Text, item.Value);
                }
            }
            // The dimension's member list is replaced, and the axis set, only when at least one
            // item is checked. With none checked, nothing is applied and the dialog stays open.
            if (chosen.Members.Count > 0)
            {
                descriptor.Members.Clear();
                foreach (DimensionMemberDescriptor member in chosen.Members)
                {
                    descriptor.Members.Add(member.MemberName, member.MemberUniqueName);
                }
                this.OlapManager.SetAxisDimensionDescriptor(this.axisType, descriptor);
                OlapPopupDialogControl.Close(this.olapManager);
            }
        }
    }
}
