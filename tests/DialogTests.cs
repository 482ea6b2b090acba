/*
 * Drives the OLAP manager's dialogs, menus and report list on Controls.aspx over HTTP, as the page
 * script would. Each test starts from a fresh copy of the page and its own cookie session, because
 * xUnit builds a new instance per test. Click finds a WebForm_DoCallback reference in some markup,
 * such as the page, a reply or a concatenation of replies. It merges the page's form fields, the
 * markup's fields and any overrides, and posts the rebuilt callback request. Tests chain these
 * calls, opening a dialog with one click and pressing its button in the returned markup, then read
 * the replies with Years, Grid, Reports and Item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Dundas.Olap.Tests
{
    /// <summary>
    /// The dialogs, menus and report list of the separate-controls page, driven as a browser drives them:
    /// the manager's callbacks are posted with the page's fields and the dialog's fields, clicking the
    /// callback references found in the page and in the replies.
    /// </summary>
    [Collection("site")]
    public class DialogTests
    {
        readonly SiteServer site;
        readonly CookieContainer cookies = new CookieContainer();
        /// <summary>
        /// Fetched once and never refreshed: every callback posts this first page's fields, while
        /// the server-side state built by earlier callbacks is carried by the cookies.
        /// </summary>
        string page;

        public DialogTests(SiteServer site)
        {
            this.site = site;
            page = site.Get("Controls.aspx", cookies);
        }

        /// <summary>Posts the callback whose context in the given text contains the marker, with the page's fields, the fields in the text and the changes.</summary>
        string Click(string text, string marker, params string[] changes)
        {
            // Entities are decoded first so that quotes written as entities in attributes match
            // the literal quotes of the pattern.
            text = HttpUtility.HtmlDecode(text);
            // Groups are 1 the manager's callback id, 2 the control id, 3 the control list after
            // "||", and 4 the action before "->->"; for
            // "'->Slicer1||AxisBuilder,OlapGrid->drop@B:[Product]!>>0->->'" they give Slicer1,
            // "AxisBuilder,OlapGrid" and "drop@B:[Product]!>>0". The marker is searched in the
            // whole match, and First throws when no reference contains it.
            Match call = Regex.Matches(text, @"WebForm_DoCallback\('([^']*)',ScriptArguments, UpdateClientData, '->(.*?)\|\|(.*?)->(.*?)->->'")
                .Cast<Match>().First(m => m.Value.Contains(marker));
            var fields = Fields(page);
            // Fields of the given markup override page fields with the same name.
            foreach (var field in Fields(text)) fields[field.Key] = field.Value;
            // Changes are name/value pairs; a null value removes the field, which is how a
            // checkbox is posted as unchecked.
            for (int i = 0; i < changes.Length; i += 2)
                if (changes[i + 1] == null) fields.Remove(changes[i]); else fields[changes[i]] = changes[i + 1];
            fields["__CALLBACKID"] = call.Groups[1].Value;
            // Rebuilds the XML request that the page script sends, from the captured parts of the
            // reference.
            fields["__CALLBACKPARAM"] = "<controlAction><controlID>" + call.Groups[2].Value + "</controlID><controlIDs>" + call.Groups[3].Value +
                "</controlIDs><action>" + call.Groups[4].Value + "</action></controlAction>";
            return site.Send("Controls.aspx", string.Join("&", fields.Select(f => f.Key + "=" + HttpUtility.UrlEncode(f.Value))), cookies);
        }

        /// <summary>The values a form posts: text and hidden inputs, checked boxes, the selected (or first) option.</summary>
        static Dictionary<string, string> Fields(string html)
        {
            // A later input with the same name overwrites an earlier one.
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
            {
                string name = Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value;
                bool box = input.Value.Contains("type=\"checkbox\"");
                // Unchecked boxes and submit buttons are left out, as a browser leaves them out of
                // a callback post; "checked" is matched anywhere in the tag.
                if (name.Length > 0 && (!box || input.Value.Contains("checked")) && !input.Value.Contains("type=\"submit\""))
                    fields[name] = HttpUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            }
            // Singleline lets option lists span lines; the lazy body stops each select at its own
            // closing tag.
            foreach (Match select in Regex.Matches(html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // Only matches the attribute order selected-then-value; otherwise the first option
                // is taken, as a browser would post it.
                Match option = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!option.Success) option = Regex.Match(select.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                // A select with no options is not posted.
                if (option.Success) fields[select.Groups[1].Value] = HttpUtility.HtmlDecode(option.Groups[1].Value);
            }
            return fields;
        }

        /// <summary>
        /// Name prefix of every field inside the manager's dialog; the '$' is a literal character
        /// of the posted names.
        /// </summary>
        const string Dlg = "OlapManager1_dialog$";

        /// <summary>The years the grid shows in a reply, in their order.</summary>
        static string[] Years(string reply)
        {
            string grid = Regex.Match(reply, "<OlapControl id=Grid1>(.*?)</OlapControl>", RegexOptions.Singleline).Groups[1].Value;
            // Only four-digit numbers starting with 20 that make up an element's whole text count
            // as years, taken in document order.
            return Regex.Matches(grid, ">\\s*(20\\d\\d)\\s*<").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>Opens the sort and filter dialog of the columns and presses OK with the given groups and fields.</summary>
        string SortAndFilter(bool filter, bool topBottom, bool sort, params string[] fields)
        {
            // The axis builder's "ax/sf" callback returns the dialog markup whose fields and OK
            // callback the second click uses.
            string dialog = Click(page, "Columns1||->ax/sf");
            // Each group's checkbox is posted as "on" or removed, so a false argument unticks it.
            var changes = new List<string> { Dlg + "checkBoxFilter", filter ? "on" : null, Dlg + "checkBoxFiltertopBottom", topBottom ? "on" : null,
                Dlg + "checkBoxSorting", sort ? "on" : null };
            // The field arguments alternate name and value, and only names (even indexes) get the
            // dialog prefix: ("numericUpDownTopBottomValue", "1") posts
            // Dlg+"numericUpDownTopBottomValue"=1.
            changes.AddRange(fields.Select((f, i) => i % 2 == 0 ? Dlg + f : f));
            return Click(dialog, "btnOK", changes.ToArray());
        }

        [Fact]
        public void SortAndFilterDialogFiltersAndSortsTheAxis()
        {
            // A non-numeric count must be refused: the reply marks the field and carries no
            // topDialog, so the dialog stays open.
            string refused = SortAndFilter(false, true, false, "numericUpDownTopBottomValue", "one");
            Assert.Contains("refuseField", refused);
            Assert.DoesNotContain("topDialog", refused);
            // Trace with the year totals the grid tests read from this page (2023 17,615.00, 2024
            // 14,360.00): the top single item is 2023, the bottom 40 percent is 2024, and only
            // 2023 lies between 15000 and 20000.
            Assert.Equal(new[] { "2023" }, Years(SortAndFilter(false, true, false, "numericUpDownTopBottomValue", "1",
                "comboBoxTopBottomFilterType", "Top", "comboBoxTopBottomValueType", "Items")));
            Assert.Equal(new[] { "2024" }, Years(SortAndFilter(false, true, false, "numericUpDownTopBottomValue", "40",
                "comboBoxTopBottomFilterType", "Bottom", "comboBoxTopBottomValueType", "Percent")));
            Assert.Equal(new[] { "2023" }, Years(SortAndFilter(true, false, false, "comboBoxFilterCondition", "Between",
                "textBoxFilterValue", "15000", "textBoxFilterValue2", "20000")));
            // Ascending by value with the hierarchy broken puts 14,360.00 (2024) before 17,615.00
            // (2023).
            Assert.Equal(new[] { "2024", "2023" }, Years(SortAndFilter(false, false, true, "comboBoxSortOrder", "Ascending",
                "checkBoxSortBreakHirarchy", "on")));
            // Reopening the dialog must show the sorting box still ticked from the session's last
            // OK.
            Assert.Matches("checkBoxSorting\"[^>]*checked", Click(page, "Columns1||->ax/sf"));
        }

        [Fact]
        public void MembersDialogKeepsTheCheckedMembersOnly()
        {
            // Opens the members dialog of the first dimension button on the columns axis.
            string dialog = Click(page, "Columns1||->onclick<dim_imgBtn_PropsButton0");
            // Collects the tree checkboxes that come ticked, with their posted names and member
            // values.
            Match[] boxes = Regex.Matches(dialog, "name=\"(OlapManager1_dialog\\$Treeview\\$\\d+)\" checked=\"checked\" value=\"([^\"]*)\"").Cast<Match>().ToArray();
            Assert.True(boxes.Length > 1);
            // Posting the second box's name as null unticks it before OK.
            string reply = Click(dialog, "OkButton", boxes[1].Groups[1].Value, null);
            Assert.Contains("topDialog", reply);
            string again = Click(page, "Columns1||->onclick<dim_imgBtn_PropsButton0");
            // Counts ticked boxes anywhere in the reopened dialog, so exactly one must remain.
            Assert.Single(Regex.Matches(again, "checked=\"checked\""));
        }

        [Fact]
        public void MembersDialogOfTheMeasuresListsTheMeasures()
        {
            string dialog = Click(page, "Rows1||->onclick<dim_imgBtn_PropsButton0");
            // The first dimension of the rows is the measures, listed in this order from the
            // tree's checkbox values.
            Assert.Equal(new[] { "[Measures].[Amount]", "[Measures].[Cost]", "[Measures].[Quantity]" },
                Regex.Matches(dialog, "name=\"OlapManager1_dialog\\$Treeview\\$\\d+\"[^>]*value=\"([^\"]*)\"").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value)));
        }

        [Fact]
        public void MembersDialogOfTheSlicerExpandsAllToSliceOnAMember()
        {
            // The markup here is a hand-written callback reference with no fields of its own, so
            // only the page's fields are posted with this drop of Product onto the slicer.
            string slicer = Click("WebForm_DoCallback('OlapManager1',ScriptArguments, UpdateClientData, '->Slicer1||AxisBuilder,OlapGrid->drop@B:[Product]!>>0->->'", "Slicer1");
            string dialog = Click(slicer, "Slicer1||->onclick<dim_imgBtn_PropsButton0");
            // Expands tree node 0 of the open dialog; the reply holds the added child nodes.
            string expanded = Click(dialog, "dialog$Treeview||->0");
            Assert.Contains(">Bikes</label>", expanded);
            // Dialog and expansion are joined so the OK callback is found in the dialog while the
            // nodes of both are posted; node 0 is unticked and node 1 ticked, and the first two
            // amounts of the grid are compared.
            Assert.Equal(new[] { "8,395.00", "5,900.00" }, Regex.Matches(Grid(Click(dialog + expanded, "OkButton", Dlg + "Treeview$0", null, Dlg + "Treeview$1", "on")),
                "\\d+,\\d{3}\\.\\d\\d").Cast<Match>().Select(m => m.Value).Take(2));
            // reopened, it shows Bikes (All Products expanded) ticked, and OK keeps it
            string again = Click(slicer, "Slicer1||->onclick<dim_imgBtn_PropsButton0");
            Assert.Equal(new[] { "[Product].[Category].&[1]" }, Regex.Matches(again, "checked=\"checked\" value=\"([^\"]*)\"").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value)));
            // Pressing OK without changes must still close the dialog.
            Assert.Contains("topDialog", Click(again, "OkButton"));
        }

        [Fact]
        public void AddDimensionDialogPutsTheChosenDimensionOnTheAxis()
        {
            // asked for while the sort and filter dialog is open, whose fields the page posts with the request
            string dialog = Click(Click(page, "Columns1||->ax/sf") + Menu("Rows1"), "ax/and;0");
            // The OK button's onclick must end with "return false;", so the click runs only the
            // callback.
            Assert.EndsWith("return false;", Regex.Match(HttpUtility.HtmlDecode(dialog), "BtnOK\"[^>]*onclick=\"([^\"]*)\"").Groups[1].Value);
            // the script that names the dialog's tree for its expanders comes with the reply
            Assert.Contains("DimensionBrowserAddDragSource('" + Dlg + "CubeDimensionBrowser_Tree'", dialog);
            // Chooses the Product dimension as the tree's selected node before OK.
            string reply = Click(dialog, "BtnOK", Dlg + "CubeDimensionBrowser_Tree_SelectedNode", "[Product]");
            Assert.Contains("topDialog", reply);
            // The reply's rows axis section must now name Product.
            Assert.Contains("Product", Regex.Match(reply, "<OlapControl id=Rows1>.*?</OlapControl>", RegexOptions.Singleline).Value);
        }

        /// <summary>The menu of the first dimension button of an axis builder, asked for as the page script does on a click.</summary>
        string Menu(string axis)
        {
            // The page runs this menu request from script, so the button's click reference is
            // rewritten to a "popup/0" action that Click can find: for "Columns1",
            // "onclick<dim_imgBtn_PropsButton0<Columns1_0" becomes "popup/0" and the marker is
            // "Columns1||->popup/0".
            return Click(HttpUtility.HtmlDecode(page).Replace("onclick<dim_imgBtn_PropsButton0<" + axis + "_0", "popup/0"), axis + "||->popup/0");
        }

        /// <summary>The menu item of a reply whose action ends as given.</summary>
        static string Item(string menu, string actionEnd)
        {
            // Actions are taken between "->" and "->->", excluding hyphens and quotes; First
            // throws if no action ends with actionEnd.
            return Regex.Matches(HttpUtility.HtmlDecode(menu), "->([^-']*)->->").Cast<Match>().Select(m => m.Groups[1].Value).First(a => a.EndsWith(actionEnd));
        }

        [Fact]
        public void AxisAndGridHeaderMenusDrillFilterAndRemove()
        {
            string menu = Menu("Columns1");
            Assert.Contains("Columns1Menu", menu);
            // Drilling down the first column dimension shows eight "Qn 20yy" labels, four quarters
            // for each of two years.
            Assert.Equal(8, Regex.Matches(Grid(Click(menu, Item(menu, "dd;0"))), "Q\\d 20\\d\\d").Count);
            // The menu is asked for again after each change so its callbacks match the new layout.
            menu = Menu("Columns1");
            Assert.Empty(Regex.Matches(Grid(Click(menu, Item(menu, "du;0"))), "Q\\d 20\\d\\d"));
            Assert.Contains("dialogText|", Click(menu, Item(menu, "sf;0")));

            // The header menu's reference is built in script from axisIndex and dimensionIndex;
            // substituting "1,0" gives a callback for axis 1, dimension 0.
            string header = Click(HttpUtility.HtmlDecode(page).Replace("' + axisIndex + ',' + dimensionIndex + '", "1,0"), "Grid1||->totals:");
            Assert.Contains("Grid1_Menu", header);
            Assert.Equal(8, Regex.Matches(Grid(Click(header, Item(header, "drilldown;0"))), "Q\\d 20\\d\\d").Count);
            Assert.Contains("dialogText|", Click(header, Item(header, "filter;")));
            string removed = Click(header, Item(header, "remove;0"));
            // Removal is checked in the columns axis builder's section of the reply.
            Assert.DoesNotContain("Time", Regex.Match(removed, "<OlapControl id=Columns1>.*?</OlapControl>", RegexOptions.Singleline).Value);
        }

        static string Grid(string reply)
        {
            string grid = Regex.Match(reply, "<OlapControl id=Grid1>(.*?)</OlapControl>", RegexOptions.Singleline).Groups[1].Value;
            // Tags become spaces and whitespace is collapsed, so header labels such as "Q1 2023"
            // can be matched as plain text.
            return Regex.Replace(Regex.Replace(grid, "<[^>]+>", " "), "\\s+", " ");
        }

        static string[] Reports(string reply)
        {
            // Captions are URL-decoded, and the selected report is marked with a trailing "*":
            // caption="Second" selected="true" gives "Second*".
            return Regex.Matches(reply, "caption=\"([^\"]*)\" selected=\"(true|false)\"").Cast<Match>()
                .Select(m => HttpUtility.UrlDecode(m.Groups[1].Value) + (m.Groups[2].Value == "true" ? "*" : "")).ToArray();
        }

        [Fact]
        public void ReportListAddsRenamesSwitchesLoadsAndRemovesReports()
        {
            // Adds a report and keeps the name of the first report in the list.
            string first = Reports(Click(page, "Toolbar_Add"))[0];
            // The Rename dialog renames the selected report, which is the one just added.
            string renamed = Click(Click(page, "Toolbar_Rename"), "btnOK", Dlg + "TextBox1", "Second");
            Assert.Equal(new[] { first, "Second*" }, Reports(renamed));
            // The list's onchange builds its callback from this.value; substituting the first
            // report's name gives a callback that selects it.
            Assert.Equal(new[] { first + "*", "Second" }, Reports(Click(HttpUtility.HtmlDecode(page).Replace("'+this.value+'", first), "->" + first + "->")));
            string loaded = Click(Click(page, "Toolbar_Load"), "btnOK", Dlg + "ReportsList", "Second");
            Assert.Equal(new[] { first, "Second*" }, Reports(loaded));
            // Removing the selected report leaves the first one, now selected.
            Assert.Equal(new[] { first + "*" }, Reports(Click(page, "Toolbar_Remove")));
            string last = Click(page, "Toolbar_Remove");
            // Removing the last report answers with an alert naming it and no report entries.
            Assert.Contains(first, Regex.Match(last, "alert\\(.*?\\)").Value);
            Assert.Empty(Reports(last));
        }

        [Fact]
        public void RenameDialogRefusesAnEmptyName()
        {
            string refused = Click(Click(page, "Toolbar_Rename"), "btnOK", Dlg + "TextBox1", "");
            Assert.Contains("refuseField", refused);
            Assert.DoesNotContain("topDialog", refused);
        }

        [Fact]
        public void RenameDialogsOkIsTheButtonEnterPresses()
        {
            // Enter in the name box clicks the dialog's submit button, whose callback returns false
            Assert.Matches("onclick=\"[^\"]*return false;\"[^>]*id=\"\\w*btnOK\" type=\"submit\"", HttpUtility.HtmlDecode(Click(page, "Toolbar_Rename")));
        }

        [Fact]
        public void RevertReturnsToTheLastSavedReport()
        {
            string menu = Menu("Columns1");
            // Drills down, then saves, so the saved report holds the quarters.
            Click(menu, Item(menu, "dd;0"));
            Click(page, "Toolbar_Save");
            menu = Menu("Columns1");
            // After the "rd;0" menu action the grid shows no year at all.
            Assert.Empty(Regex.Matches(Grid(Click(menu, Item(menu, "rd;0"))), "20\\d\\d"));
            // Revert must restore the saved drill-down: eight quarter labels again.
            Assert.Equal(8, Regex.Matches(Grid(Click(page, "Toolbar_Revert")), "Q\\d 20\\d\\d").Count);
        }
    }
}
