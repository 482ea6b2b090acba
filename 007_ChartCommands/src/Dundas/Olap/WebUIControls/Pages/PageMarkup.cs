/*
 * The page classes a page compiler would generate from the markup of the framed pages (the popup menu,
 * the filter page and the rename prompt): each builds the plain page around the form and creates the
 * controls its code-behind uses before the code-behind initializes them.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls.Dialogs;
using ChartCommands;

namespace Dundas.Olap.WebUIControls.Pages.ASP
{
    internal static class PageParts
    {
        /// <summary>Adds the page's html, head and body around a form, which it returns.</summary>
        internal static HtmlForm Build(Page page)
        {
            page.Controls.Add(new LiteralControl("<!DOCTYPE html>\n<html>"));
            page.Controls.Add(new HtmlHead());
            page.Controls.Add(new LiteralControl("<body style=\"margin:0\">"));
            HtmlForm form = new HtmlForm { ID = "form1" };
            page.Controls.Add(form);
            page.Controls.Add(new LiteralControl("</body></html>"));
            // The client functions the pages call to close their frame and to reach the page they serve.
            page.PreRender += delegate { OlapHelpers.RegisterPageScripts(page); };
            return form;
        }

        /// <summary>The page's own manager, which finds the report set by the session key the page is given.</summary>
        internal static OlapManager Manager(Control form)
        {
            return DialogParts.Add(form, new OlapManager(), "OlapManager");
        }
    }

    /// <summary>The menu of an axis dimension, shown in a frame.</summary>
    public class popupMenu_Aspx : popupMenu, System.Web.SessionState.IRequiresSessionState
    {
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            HtmlForm form = PageParts.Build(this);
            this.OlapManager = PageParts.Manager(form);
            this.MenuTable = DialogParts.Add(form, new Table { CellPadding = 0, CellSpacing = 0 }, "MenuTable");
        }
    }

    /// <summary>The sort and filter page of an axis, shown in a frame.</summary>
    public class FilterDlg_Aspx : FilterDlg, System.Web.SessionState.IRequiresSessionState
    {
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            HtmlForm form = PageParts.Build(this);
            this.OlapManager = PageParts.Manager(form);
            this.checkBoxFilter = DialogParts.Add(form, new CheckBox { Text = "Filter by condition" }, "checkBoxFilter");
            Control group = DialogParts.Group(form, "table1");
            this.comboBoxFilterMeasure = DialogParts.Add(group, new DropDownList(), "comboBoxFilterMeasure");
            this.comboBoxFilterCondition = DialogParts.Add(group, new DropDownList(), "comboBoxFilterCondition");
            this.textBoxFilterValue = DialogParts.Add(group, new TextBox { Columns = 8 }, "textBoxFilterValue");
            this.textBoxFilterValue2 = DialogParts.Add(group, new TextBox { Columns = 8 }, "textBoxFilterValue2");
            this.checkBoxFiltertopBottom = DialogParts.Add(form, new CheckBox { Text = "Top/bottom filter" }, "checkBoxFiltertopBottom");
            group = DialogParts.Group(form, "table2");
            this.comboBoxTopBottomFilterType = DialogParts.Add(group, DialogParts.List(typeof(FilterTopBottomType), 1), "comboBoxTopBottomFilterType");
            this.numericUpDownTopBottomValue = DialogParts.Add(group, new TextBox { Columns = 4 }, "numericUpDownTopBottomValue");
            this.comboBoxTopBottomValueType = DialogParts.Add(group, DialogParts.List(typeof(FilterTopBottomValueType), 0), "comboBoxTopBottomValueType");
            this.comboBoxTopBottomFilterMeasure = DialogParts.Add(group, new DropDownList(), "comboBoxTopBottomFilterMeasure");
            this.checkBoxTopFilterBreakHirarchy = DialogParts.Add(group, new CheckBox { Text = "Break hierarchy" }, "checkBoxTopFilterBreakHirarchy");
            this.checkBoxSorting = DialogParts.Add(form, new CheckBox { Text = "Sort" }, "checkBoxSorting");
            group = DialogParts.Group(form, "table3");
            this.comboBoxSortOrder = DialogParts.Add(group, DialogParts.List(typeof(MemberSortOrder), 1), "comboBoxSortOrder");
            this.comboBoxSortingMeasure = DialogParts.Add(group, new DropDownList(), "comboBoxSortingMeasure");
            this.checkBoxSortBreakHirarchy = DialogParts.Add(group, new CheckBox { Text = "Break hierarchy" }, "checkBoxSortBreakHirarchy");
            this.btnOK = DialogParts.Add(form, new Button { Text = "OK" }, "btnOK");
        }
    }

    /// <summary>The prompt that renames the current report, shown in a frame.</summary>
    public class DsPrompt_Aspx : DsPrompt, System.Web.SessionState.IRequiresSessionState
    {
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            HtmlForm form = PageParts.Build(this);
            this.OlapManager = PageParts.Manager(form);
            this.TextBox1 = DialogParts.Add(form, new TextBox(), "TextBox1");
            this.Button2 = DialogParts.Add(form, new Button { Text = "OK" }, "Button2");
            this.Button1 = DialogParts.Add(form, new Button { Text = "Cancel" }, "Button1");
        }
    }
}
