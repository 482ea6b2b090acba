/*
 * The user-control classes of the dialogs, which a page compiler would generate from their
 * markup: each creates the child controls its code-behind uses, inside the dialog's div, before
 * the code-behind initializes them.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;

namespace Dundas.Olap.WebUIControls.Dialogs.ASP
{
    /// <summary>The filter and sorting dialog of a data axis.</summary>
    public class Controls_DataAxisFilterDlg_Ascx : Controls_DataAxisFilterDlg_Ctrl
    {
        protected override void FrameworkInitialize()
        {
            this.DivDialog = new HtmlGenericControl("div");
            this.DivDialog.ID = "DivDialog";
            this.checkBoxFilter = DialogParts.Add(this.DivDialog, new CheckBox(), "checkBoxFilter");
            this.comboBoxFilterMeasure = DialogParts.Add(this.DivDialog, new DropDownList(), "comboBoxFilterMeasure");
            this.comboBoxFilterCondition = DialogParts.Add(this.DivDialog, new DropDownList(), "comboBoxFilterCondition");
            this.textBoxFilterValue = DialogParts.Add(this.DivDialog, new TextBox(), "textBoxFilterValue");
            this.textBoxFilterValue2 = DialogParts.Add(this.DivDialog, new TextBox(), "textBoxFilterValue2");
            this.checkBoxFiltertopBottom = DialogParts.Add(this.DivDialog, new CheckBox(), "checkBoxFiltertopBottom");
            this.comboBoxTopBottomFilterType = DialogParts.Add(this.DivDialog, new DropDownList(), "comboBoxTopBottomFilterType");
            this.numericUpDownTopBottomValue = DialogParts.Add(this.DivDialog, new TextBox(), "numericUpDownTopBottomValue");
            this.comboBoxTopBottomValueType = DialogParts.Add(this.DivDialog, new DropDownList(), "comboBoxTopBottomValueType");
            this.comboBoxTopBottomFilterMeasure = DialogParts.Add(this.DivDialog, new DropDownList(), "comboBoxTopBottomFilterMeasure");
            this.checkBoxTopFilterBreakHirarchy = DialogParts.Add(this.DivDialog, new CheckBox(), "checkBoxTopFilterBreakHirarchy");
            this.checkBoxSorting = DialogParts.Add(this.DivDialog, new CheckBox(), "checkBoxSorting");
            this.comboBoxSortOrder = DialogParts.Add(this.DivDialog, new DropDownList(), "comboBoxSortOrder");
            this.comboBoxSortingMeasure = DialogParts.Add(this.DivDialog, new DropDownList(), "comboBoxSortingMeasure");
            this.checkBoxSortBreakHirarchy = DialogParts.Add(this.DivDialog, new CheckBox(), "checkBoxSortBreakHirarchy");
            this.btnOK = DialogParts.Add(this.DivDialog, new Button(), "btnOK");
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
            this.CubeDimensionBrowser = DialogParts.Add(this.DivDialog, new CubeDimensionBrowser(), "CubeDimensionBrowser");
            this.BtnOK = DialogParts.Add(this.DivDialog, new Button(), "BtnOK");
            this.Controls.Add(this.DivDialog);
            base.FrameworkInitialize();
        }
    }
}

namespace Dundas.Olap.WebUIControls.Dialogs
{
    internal static class DialogParts
    {
        internal static T Add<T>(Control parent, T control, string id) where T : Control
        {
            control.ID = id;
            parent.Controls.Add(control);
            return control;
        }
    }

    /// <summary>The tree of members in the dimension members dialog.</summary>
    public class DimensionMembersTree : OlapTreeView
    {
    }

    /// <summary>The dialog that renames the current report.</summary>
    public class Controls_RenameReportDlg : Controls_RenameReportDlg_Ctrl
    {
        private OlapManager olapManager;

        public void SetOlapManager(OlapManager manager)
        {
            this.olapManager = manager;
        }

        protected override void FrameworkInitialize()
        {
            this.TextBox1 = DialogParts.Add(this, new TextBox(), "TextBox1");
            this.btnOK = DialogParts.Add(this, new HtmlInputButton(), "btnOK");
            base.FrameworkInitialize();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (this.olapManager != null && this.olapManager.CurrentOlapReport != null && this.TextBox1.Text.Length == 0)
            {
                this.TextBox1.Text = this.olapManager.CurrentOlapReport.Name;
            }
        }
    }

    /// <summary>The dialog that lists the manager's reports to load one.</summary>
    public class Controls_LoadReportsDlg : UserControl
    {
        private OlapManager olapManager;
        protected ListBox ReportsList;
        protected Button btnOK;

        public void SetOlapManager(OlapManager manager)
        {
            this.olapManager = manager;
        }

        protected override void FrameworkInitialize()
        {
            this.ReportsList = DialogParts.Add(this, new ListBox(), "ReportsList");
            this.btnOK = DialogParts.Add(this, new Button(), "btnOK");
            base.FrameworkInitialize();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            this.ReportsList.Items.Clear();
            if (this.olapManager != null)
            {
                foreach (OlapReport report in this.olapManager.OlapReports)
                {
                    this.ReportsList.Items.Add(report.Name);
                }
            }
        }
    }

    /// <summary>The dialog that picks the members of a dimension of an axis.</summary>
    public class Controls_DimensionMembersDlg : Controls_DimensionMembersDlg_Ctrl
    {
        private OlapManager olapManager;
        private DataAxisType axisType;
        private int dimensionIndex;

        public void a(OlapManager manager)
        {
            this.olapManager = manager;
        }

        public void a(DataAxisType type)
        {
            this.axisType = type;
        }

        public void a(int index)
        {
            this.dimensionIndex = index;
        }

        protected override void FrameworkInitialize()
        {
            this.DimMembersDlg = new HtmlGenericControl("div");
            this.DimMembersDlg.ID = "DimMembersDlg";
            this.btnSelectAll = DialogParts.Add(this.DimMembersDlg, new ImageButton(), "btnSelectAll");
            this.btnSelectNone = DialogParts.Add(this.DimMembersDlg, new ImageButton(), "btnSelectNone");
            this.btnUnSort = DialogParts.Add(this.DimMembersDlg, new ImageButton(), "btnUnSort");
            this.btnSortDesc = DialogParts.Add(this.DimMembersDlg, new ImageButton(), "btnSortDesc");
            this.btnSortAsc = DialogParts.Add(this.DimMembersDlg, new ImageButton(), "btnSortAsc");
            this.btnDrillUp = DialogParts.Add(this.DimMembersDlg, new ImageButton(), "btnDrillUp");
            this.btnDrillDown = DialogParts.Add(this.DimMembersDlg, new ImageButton(), "btnDrillDown");
            this.Treeview = DialogParts.Add(this.DimMembersDlg, new DimensionMembersTree(), "Treeview");
            this.OkButton = DialogParts.Add(this.DimMembersDlg, new Button(), "OkButton");
            this.CancelButton = DialogParts.Add(this.DimMembersDlg, new Button(), "CancelButton");
            this.Controls.Add(this.DimMembersDlg);
            base.FrameworkInitialize();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            this.Treeview.Nodes.Clear();
            if (this.olapManager == null || this.olapManager.CurrentOlapReport == null)
            {
                return;
            }

            AxisDescriptor axis = this.olapManager.GetAxisDescriptor(this.axisType);
            if (axis != null && this.dimensionIndex >= 0 && this.dimensionIndex < axis.Dimensions.Count)
            {
                foreach (Dundas.Olap.Data.DimensionMemberDescriptor member in axis.Dimensions[this.dimensionIndex].Members)
                {
                    this.Treeview.Nodes.Add(member.MemberUniqueName, member.MemberUniqueName);
                }
            }
        }
    }
}
