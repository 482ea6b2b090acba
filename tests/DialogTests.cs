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
        string page;

        public DialogTests(SiteServer site)
        {
            this.site = site;
            page = site.Get("Controls.aspx", cookies);
        }

        /// <summary>Posts the callback whose context in the given text contains the marker, with the page's fields, the fields in the text and the changes.</summary>
        string Click(string text, string marker, params string[] changes)
        {
            text = HttpUtility.HtmlDecode(text);
            Match call = Regex.Matches(text, @"WebForm_DoCallback\('([^']*)',ScriptArguments, UpdateClientData, '->(.*?)\|\|(.*?)->(.*?)->->'")
                .Cast<Match>().First(m => m.Value.Contains(marker));
            var fields = Fields(page);
            foreach (var field in Fields(text)) fields[field.Key] = field.Value;
            for (int i = 0; i < changes.Length; i += 2)
                if (changes[i + 1] == null) fields.Remove(changes[i]); else fields[changes[i]] = changes[i + 1];
            fields["__CALLBACKID"] = call.Groups[1].Value;
            fields["__CALLBACKPARAM"] = "<controlAction><controlID>" + call.Groups[2].Value + "</controlID><controlIDs>" + call.Groups[3].Value +
                "</controlIDs><action>" + call.Groups[4].Value + "</action></controlAction>";
            return site.Send("Controls.aspx", string.Join("&", fields.Select(f => f.Key + "=" + HttpUtility.UrlEncode(f.Value))), cookies);
        }

        /// <summary>The values a form posts: text and hidden inputs, checked boxes, the selected (or first) option.</summary>
        static Dictionary<string, string> Fields(string html)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
            {
                string name = Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value;
                bool box = input.Value.Contains("type=\"checkbox\"");
                if (name.Length > 0 && (!box || input.Value.Contains("checked")) && !input.Value.Contains("type=\"submit\""))
                    fields[name] = HttpUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            }
            foreach (Match select in Regex.Matches(html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Match option = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!option.Success) option = Regex.Match(select.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                if (option.Success) fields[select.Groups[1].Value] = HttpUtility.HtmlDecode(option.Groups[1].Value);
            }
            return fields;
        }

        [Fact]
        public void SortAndFilterDialogAppliesTopCountAndRefusesANonNumber()
        {
            string dialog = Click(page, "Columns1||->ax/sf");
            Assert.Contains("comboBoxTopBottomValueType", dialog);
            string refused = Click(dialog, "btnOK", "OlapManager1_dialog$checkBoxFiltertopBottom", "on", "OlapManager1_dialog$numericUpDownTopBottomValue", "one");
            Assert.Contains("refuseField", refused);
            Assert.DoesNotContain("topDialog", refused);
            string applied = Click(dialog, "btnOK", "OlapManager1_dialog$checkBoxFiltertopBottom", "on", "OlapManager1_dialog$numericUpDownTopBottomValue", "1",
                "OlapManager1_dialog$comboBoxTopBottomFilterType", "Top", "OlapManager1_dialog$comboBoxTopBottomValueType", "Items");
            Assert.Contains("topDialog", applied);
            string reopened = Click(page, "Columns1||->ax/sf");
            Assert.Matches("checkBoxFiltertopBottom\"[^>]*checked", reopened);
        }

        [Fact]
        public void MembersDialogKeepsTheCheckedMembersOnly()
        {
            string dialog = Click(page, "Columns1||->onclick>0");
            Match[] boxes = Regex.Matches(dialog, "name=\"(OlapManager1_dialog\\$Treeview\\$\\d+)\" checked=\"checked\" value=\"([^\"]*)\"").Cast<Match>().ToArray();
            Assert.True(boxes.Length > 1);
            string reply = Click(dialog, "OkButton", boxes[1].Groups[1].Value, null);
            Assert.Contains("topDialog", reply);
            string again = Click(page, "Columns1||->onclick>0");
            Assert.Single(Regex.Matches(again, "checked=\"checked\""));
        }

        [Fact]
        public void AxisMenuReachesTheBrowserAndRemovesItsDimension()
        {
            string menu = Click(page, "Rows1||->onclick<dim_imgBtn_PropsButton0");
            Assert.Contains("Rows1Menu", menu);
            string removeAction = Regex.Matches(HttpUtility.HtmlDecode(menu), "->Rows1\\|\\|[^-]*->([^-]*)->->").Cast<Match>().Last(m => m.Groups[1].Value.EndsWith(";0")).Groups[1].Value;
            string reply = Click(menu, removeAction);
            Assert.DoesNotContain("Rows1_0\"", Regex.Match(reply, "<OlapControl id=Rows1>.*?</OlapControl>", RegexOptions.Singleline).Value);
        }

        [Fact]
        public void ReportListAddsRenamesAndSwitchesReports()
        {
            string added = Click(page, "Toolbar_Add");
            Assert.Equal(2, Regex.Matches(added, "<olapreport ").Count);
            string dialog = Click(page, "Toolbar_Rename");
            string renamed = Click(dialog, "btnOK", "OlapManager1_dialog$TextBox1", "Second");
            Assert.Contains("caption=\"Second\" selected=\"true\"", renamed);
            string first = Regex.Match(renamed, "<olapreport value=\"([^\"]*)\"").Groups[1].Value;
            string name = HttpUtility.UrlDecode(first);
            Click(HttpUtility.HtmlDecode(page).Replace("'+this.value+'", name), "->" + name + "->");
            Assert.Contains("value=\"" + HttpUtility.HtmlEncode(name) + "\"", Click(page, "Toolbar_Rename"));
        }
    }
}
