using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using Xunit;

namespace Dundas.Olap.Tests
{
    /// <summary>
    /// The example site's pages as a new user opens them: the OlapClient page and its first interactions, posted as the
    /// page posts them (its hidden fields plus the callback of the reference it renders), and the separate-controls page.
    /// </summary>
    [Collection("site")]
    public class PageTests
    {
        readonly SiteServer site;
        readonly CookieContainer cookies = new CookieContainer();
        readonly string page;

        public PageTests(SiteServer site)
        {
            this.site = site;
            page = site.Get("Default.aspx", cookies);
        }

        /// <summary>The sample's amounts by year, formatted as the grid shows them.</summary>
        static string[] YearAmounts()
        {
            return XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sample.xml")).Root.Element("Cube").Descendants("Row")
                .GroupBy(r => ((string)r.Attribute("Time")).Substring(0, 4)).OrderBy(g => g.Key)
                .Select(g => g.Sum(r => (double)r.Attribute("Amount")).ToString("#,0.00", CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// Posts the manager callback of the first reference in the page (or a reply) whose context holds the marker; extra fields as
        /// &amp;name=value. An action naming a document value is sent as the value of the target's field, as the client script sends it.
        /// </summary>
        string Click(string marker, string extra = "", string text = null)
        {
            text = HttpUtility.HtmlDecode(text ?? page);
            Match call = Regex.Matches(text, @"WebForm_DoCallback\('([^']*)',ScriptArguments, UpdateClientData, '->(.*?)\|\|(.*?)->(.*?)->->'")
                .Cast<Match>().First(m => m.Value.Contains(marker));
            var fields = Regex.Matches(page, "<input[^>]*type=\"hidden\"[^>]*>").Cast<Match>()
                .Select(m => new { n = Regex.Match(m.Value, "name=\"([^\"]*)\""), v = Regex.Match(m.Value, "value=\"([^\"]*)\"") })
                .Where(f => f.n.Success)
                .Select(f => f.n.Groups[1].Value + "=" + HttpUtility.UrlEncode(HttpUtility.HtmlDecode(f.v.Groups[1].Value)));
            string action = call.Groups[4].Value.StartsWith("document.")
                ? HttpUtility.UrlDecode(Regex.Match(extra, "&" + call.Groups[2].Value + "=([^&]*)").Groups[1].Value) : call.Groups[4].Value;
            string argument = "<controlAction><controlID>" + call.Groups[2].Value + "</controlID><controlIDs>" + call.Groups[3].Value +
                "</controlIDs><action>" + action + "</action></controlAction>";
            return site.Send("Default.aspx", string.Join("&", fields) + extra + "&__CALLBACKID=" + call.Groups[1].Value +
                "&__CALLBACKPARAM=" + HttpUtility.UrlEncode(argument), cookies);
        }

        static string Block(string reply, string id)
        {
            return Regex.Match(reply, "<OlapControl id=" + id + ">(.*?)</OlapControl>", RegexOptions.Singleline).Groups[1].Value;
        }

        [Fact]
        public void DefaultPageOpensWithEveryPanelAndItsScripts()
        {
            foreach (string id in new[] { "ReportList", "CubeSelector", "CubeBrowser_Tree", "Slicer", "Series", "Categorical", "Chart", "ChartToolbar" })
                Assert.Contains("id=\"OlapClient1" + id + "\"", page);
            Assert.Contains(">Product<", page);
            // the client scripts are loaded from the chart handler, and no startup script is alerted
            Assert.Matches("<script language='javascript' src='/OlapChartAxd.axd\\?rs=", page);
            Assert.DoesNotContain("alert(", page);
        }

        [Fact]
        public void ChartImageUrlAnswersWithAPng()
        {
            string src = HttpUtility.HtmlDecode(Regex.Match(page, "<img id=\"OlapClient1Chart\" src=\"/([^\"]*)\"").Groups[1].Value);
            var request = (HttpWebRequest)WebRequest.Create(site.BaseUrl + src);
            request.CookieContainer = cookies;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var data = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(data);
                Assert.Equal("image/png", response.ContentType);
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, data.ToArray().Take(4));
            }
        }

        [Fact]
        public void PickingAnotherCubeUpdatesBrowserAxesAndChart()
        {
            string reply = Click("OlapClient1CubeSelector||", "&OlapClient1CubeSelector=Stock");
            Assert.Contains("Warehouse", Block(reply, "OlapClient1CubeBrowser"));
            Assert.DoesNotContain("Product", Block(reply, "OlapClient1CubeBrowser"));
            Assert.Contains("Warehouse", Block(reply, "OlapClient1Categorical"));
            Assert.Contains("<img id=\"OlapClient1Chart\"", Block(reply, "OlapClient1Chart"));
        }

        [Fact]
        public void TabsSwitchBetweenGridAndChart()
        {
            string reply = Click("sw/Grid");
            string grid = Block(reply, "OlapClient1");
            Assert.Contains("id=\"OlapClient1Grid\"", grid);
            Assert.All(YearAmounts(), amount => Assert.Contains(amount, grid));
            Assert.DoesNotContain("<img id=\"OlapClient1Chart\"", grid);

            string chart = Block(Click("sw/Chart", "", reply), "OlapClient1");
            Assert.Contains("<img id=\"OlapClient1Chart\"", chart);
            Assert.DoesNotContain("id=\"OlapClient1Grid\"", chart);
        }

        [Fact]
        public void TabButtonsArePlacedSideBySideByTheirOffsets()
        {
            // the buttons carry their left offsets; a stylesheet the page loads takes them out of the flow to use them
            string css = string.Concat(Regex.Matches(page, "<script language='javascript' src='/([^']*)'").Cast<Match>().Select(m => site.Get(HttpUtility.HtmlDecode(m.Groups[1].Value))));
            MatchCollection tabs = Regex.Matches(page, "<div class=\"ds_ppbtn_\\w+ (ds_tabbtn_\\w+)\".*?style=\"width:\\d+px;left:\\d+px;\"");
            Assert.Equal(2, tabs.Count);
            Assert.All(tabs.Cast<Match>(), tab => Assert.Matches("\\." + tab.Groups[1].Value + "\\b[^{]*\\{[^}]*position: absolute", css));
        }

        [Fact]
        public void SimpleViewHidesThePanelsAndAdvancedViewBringsThemBack()
        {
            string simple = Click("OlapClient1/Maximize");
            Assert.DoesNotContain("OlapClient1CubeBrowser_Tree", Block(simple, "OlapClient1"));
            Assert.Contains("<img id=\"OlapClient1Chart\"", Block(simple, "OlapClient1"));

            string advanced = Click("OlapClient1/Maximize");
            Assert.Contains("OlapClient1CubeBrowser_Tree", Block(advanced, "OlapClient1"));
        }

        [Fact]
        public void ControlsPageShowsTheSameDataInEveryControl()
        {
            string controls = site.Get("Controls.aspx");
            Assert.Contains("<option selected=\"selected\" value=\"Sales\">", controls);
            Assert.Contains(">Product<", controls);
            Assert.Contains("<img id=\"Chart1\"", controls);
            // the chart's toolbar shows the commands of its chart's manager
            Assert.Matches("id=\"ChartToolbar1\">\\s*<a ", controls);
            Assert.Contains("id=\"Pager1", controls);
            // the pager's style gives its fonts as CSS reads them: style and size first, the family last; and its colours with the alpha last
            Assert.Contains("FONT:bold 8pt trebuchet ms ;", controls);
            Assert.Contains("COLOR: #0000FFFF;", controls);
            string grid = Regex.Match(controls, "id=\"Grid1\".*", RegexOptions.Singleline).Value;
            Assert.All(YearAmounts(), amount => Assert.Contains(amount, grid));
            Assert.Contains("&nbsp;Time&nbsp;", Regex.Match(controls, "id=\"Columns1\".*?id=\"Rows1\"", RegexOptions.Singleline).Value);
        }
    }
}
