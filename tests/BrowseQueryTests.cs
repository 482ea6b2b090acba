/*
 * The constructor opens Default.aspx with a fresh cookie container and fetches its chart image,
 * and xUnit builds a new instance for each test, so every test starts from the page's initial
 * query. Post replays the page's hidden fields with a callback id and parameter. Act wraps an
 * action for the manager and reloads the chart. Axis, Chart and Nodes pull captions out of replies
 * with regular expressions.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Dundas.Olap.Tests
{
    /// <summary>
    /// Browsing the cube and building the query on Default.aspx, posted as the page's script posts them: the tree's
    /// own callback, and manager callbacks for drops and axis builder and pager actions. After each action the
    /// chart image is loaded as a browser loads it; the chart's image map then names the members and values drawn.
    /// </summary>
    [Collection("site")]
    public class BrowseQueryTests
    {
        /// <summary>
        /// Sent as the controlIDs of every action Act posts; its replies are then searched for the
        /// axis builders and the chart image.
        /// </summary>
        const string Refresh = "AxisBuilder,OlapChart,OlapGrid,OlapPager,CubeDimensionBrowser";
        readonly SiteServer site;
        /// <summary>
        /// One container serves the page load, every callback and every chart image request, so all
        /// of them carry the same cookies.
        /// </summary>
        readonly CookieContainer cookies = new CookieContainer();
        /// <summary>
        /// Set once in the constructor and never replaced, so Post always replays the hidden fields
        /// of the initial page, not those of later replies.
        /// </summary>
        string page;

        public BrowseQueryTests(SiteServer site)
        {
            this.site = site;
            page = site.Get("Default.aspx", cookies);
            // The initial chart image is requested too, so the first action follows a page load
            // and an image load, as a browser would make them.
            LoadChart(page);
        }

        string Post(string id, string parameter)
        {
            // Only hidden inputs with a name are sent; each value is HTML-decoded and then
            // URL-encoded, so value="a&amp;b" goes out as a%26b, and an input without a value is
            // sent empty.
            var fields = Regex.Matches(page, "<input[^>]*type=\"hidden\"[^>]*>").Cast<Match>()
                .Select(m => new { n = Regex.Match(m.Value, "name=\"([^\"]*)\""), v = Regex.Match(m.Value, "value=\"([^\"]*)\"") })
                .Where(f => f.n.Success)
                .Select(f => f.n.Groups[1].Value + "=" + HttpUtility.UrlEncode(HttpUtility.HtmlDecode(f.v.Success ? f.v.Groups[1].Value : "")));
            // The id is appended as given, while the parameter is URL-encoded so the brackets,
            // semicolons and angle brackets of tree and action parameters survive the form.
            string form = string.Join("&", fields) + "&__CALLBACKID=" + id + "&__CALLBACKPARAM=" + HttpUtility.UrlEncode(parameter);
            return site.Send("Default.aspx", form, cookies);
        }

        string Act(string target, string action)
        {
            string reply = Post("OlapClient1Manager", "<controlAction><controlID>" + target + "</controlID><controlIDs>" + Refresh
                + "</controlIDs><action>" + action + "</action></controlAction>");
            LoadChart(reply);
            return reply;
        }

        void LoadChart(string html)
        {
            // The capture drops src's leading slash before it is joined to site.BaseUrl, and
            // HTML-decoding turns &amp; in its query back into &.
            Match src = Regex.Match(html, "<img id=\"OlapClient1Chart\" src=\"/([^\"]*)\"");
            // Replies without the chart image, such as the tree's callbacks, load nothing.
            if (!src.Success) return;
            var request = (HttpWebRequest)WebRequest.Create(site.BaseUrl + HttpUtility.HtmlDecode(src.Groups[1].Value));
            request.CookieContainer = cookies;
            // The body is read to the end and discarded; only the request itself matters here.
            using (var response = request.GetResponse())
                response.GetResponseStream().CopyTo(Stream.Null);
        }

        /// <summary>The captions of the dimension buttons of an axis builder in the reply.</summary>
        static string Axis(string reply, string axis)
        {
            // Singleline lets the lazy match span lines and stop at the first closing tag; an axis
            // with no block gives an empty group and so an empty string.
            Match block = Regex.Match(reply, "<OlapControl id=OlapClient1" + axis + ">(.*?)</OlapControl>", RegexOptions.Singleline);
            // Each caption sits between runs of &nbsp; in a cell, so >&nbsp;Time&nbsp;</td> gives
            // Time; captions are joined with commas in page order.
            return string.Join(",", Regex.Matches(block.Groups[1].Value, ">(?:&nbsp;)+([^<&]+)(?:&nbsp;)+</td>").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        /// <summary>The texts of the chart's image map: category labels and "Value: ...|member" data point texts.</summary>
        static string[] Chart(string reply)
        {
            // Line breaks become |, so a three-line tooltip compares as one string such as Value:
            // 12,025.00|Time: FY 2024|Measures: Amount.
            return Regex.Matches(reply, "ALT=\"([^\"]*)\"").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value).Replace("\n", "|")).ToArray();
        }

        [Fact]
        public void BrowserListsMeasuresAndExpandsADimensionOnDemand()
        {
            // %5b and %5d are the URL-encoded square brackets of the measure's unique name as the
            // page writes it.
            Assert.Contains("%5bMeasures%5d.%5bAmount%5d", page);
            Assert.Contains("e[Time]$Time$", page);
            string reply = Post("OlapClient1CubeBrowser_Tree", "p;[Product];[Product]$");
            Assert.StartsWith("0|outlist:$", reply);
            Assert.Contains("[Product].[Category]&nbsp;", reply);
            Assert.Contains("[Product].[Subcategory]&nbsp;", reply);
            Assert.Contains("[NamedSet].Bike&nbsp;Subcategories&nbsp;", reply);
        }

        /// <summary>The captions of the tree nodes in a reply of the tree's callback.</summary>
        static string[] Nodes(string reply)
        {
            // Only spans whose class starts with off count as nodes; their titles are HTML-decoded
            // and kept in page order.
            return Regex.Matches(reply, "<span title=\"([^\"]*)\"[^>]*class=\"off").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value)).ToArray();
        }

        [Fact]
        public void KpiNodeHoldsItsValueGoalStatusAndTrend()
        {
            // SkipWhile finds the Margin node and Take(5) keeps it and the four nodes after it,
            // which must be Value, Goal, Status and Trend in that order.
            Assert.Equal(new[] { "Margin", "Value", "Goal", "Status", "Trend" }, Nodes(page).SkipWhile(n => n != "Margin").Take(5));
        }

        [Fact]
        public void LevelExpandsToItsMembers()
        {
            // The Category level's handler in the Product reply carries the path posted next,
            // [Product]/[Product].[Category].
            Assert.Contains("_HandleClick(&#39;e[Product]/[Product].[Category]$Category$", Post("OlapClient1CubeBrowser_Tree", "p;[Product];[Product]$"));
            string reply = Post("OlapClient1CubeBrowser_Tree", "p;[Product]/[Product].[Category];[Product].[Category]$");
            Assert.Equal(new[] { "Bikes", "Accessories" }, Nodes(reply));
            Assert.Contains("[Product].[Category].&amp;[1]&nbsp;", reply);
        }

        [Fact]
        public void LongMemberListPagesForwardAndBack()
        {
            string reply = Post("OlapClient1CubeBrowser_Tree", "p;[Time]/[Time]/[Time].[Quarter];[Time].[Quarter]$");
            Assert.Equal(new[] { "Q1 2023", "Q2 2023", "Q3 2023", "Q4 2023", "..." }, Nodes(reply));
            // The first page holds four quarters and a trailing ... node; \x3E and \x3C in the
            // handlers are the script escapes of > and <.
            Assert.Contains("_HandleClick(&#39;e[Time]/[Time]/[Time].[Quarter]$$$1$\\x3E", reply);
            // The s; parameter ends with the page index, 1 here, and that page opens with a ...
            // node back to page 0.
            reply = Post("OlapClient1CubeBrowser_Tree", "s;[Time]/[Time]/[Time].[Quarter];[Time].[Quarter];1$");
            Assert.Equal(new[] { "...", "Q1 2024", "Q2 2024", "Q3 2024", "Q4 2024" }, Nodes(reply));
            Assert.Contains("_HandleClick(&#39;e[Time]/[Time]/[Time].[Quarter]$$$0$\\x3C", reply);
        }

        [Fact]
        public void SecondHierarchyExpandsToItsLevelsAndShowsItsData()
        {
            Assert.Equal(new[] { "Time", "Fiscal" }, Nodes(Post("OlapClient1CubeBrowser_Tree", "p;[Time];[Time]$")));
            Assert.Equal(new[] { "Fiscal Year", "Fiscal Quarter" }, Nodes(Post("OlapClient1CubeBrowser_Tree", "p;[Time]/[Time].[Fiscal];[Time].[Fiscal]$")));
            string[] chart = Chart(Act("OlapClient1Categorical", "drop@B:[Time].[Fiscal].[Fiscal Year]!>>0"));
            Assert.Contains("Value: 12,025.00|Time: FY 2024|Measures: Amount", chart);
        }

        [Fact]
        public void DropsMoveAndRemoveDimensions()
        {
            // The number after !>> is where the dropped button lands: Cost at 1 leaves Time first
            // and Measures second.
            string reply = Act("OlapClient1Categorical", "drop@B:%5bMeasures%5d.%5bCost%5d!>>1");
            Assert.Equal("Time,Measures", Axis(reply, "Categorical"));
            reply = Act("OlapClient1Series", "drop@B:[Store]!>>0");
            Assert.Equal("Store", Axis(reply, "Series"));
            Assert.Contains(Chart(reply), t => t.Contains("Measures: Cost|Store: Germany"));
            reply = Act("OlapClient1Slicer", "drop@B:[Product]!>>0");
            Assert.Equal("Product", Axis(reply, "Slicer"));
            // drop@X moves the button at index 0 of Series to position 0 of the categories, giving
            // Store,Time,Measures.
            reply = Act("OlapClient1Categorical", "drop@X:Series,0!>>0");
            Assert.Equal("Store,Time,Measures", Axis(reply, "Categorical"));
            // ax/rd;0 removes the categories' button at index 0, Store, leaving Time,Measures.
            reply = Act("OlapClient1Categorical", "ax/rd;0");
            Assert.Equal("Time,Measures", Axis(reply, "Categorical"));
        }

        [Fact]
        public void DimensionDrillsDownShowsParentsAndDrillsUp()
        {
            string[] chart = Chart(Act("OlapClient1Categorical", "ax/dd;0"));
            // Contains and DoesNotContain on an array compare whole elements, so Q1 2023 may
            // appear while no label equals 2023.
            Assert.Contains("Q1 2023", chart);
            Assert.DoesNotContain("2023", chart);
            chart = Chart(Act("OlapClient1Categorical", "ax/sp;0"));
            Assert.Contains("Q1 2023", chart);
            Assert.Contains("2023", chart);
            chart = Chart(Act("OlapClient1Categorical", "ax/du;0"));
            // Texts starting with Value are data points and are dropped, and Distinct folds
            // repeated labels, leaving only the two years.
            Assert.Equal(new[] { "2023", "2024" }, chart.Where(t => !t.StartsWith("Value")).Distinct());
        }

        [Fact]
        public void SortIconCyclesAscendingDescendingAndNone()
        {
            Act("OlapClient1Series", "drop@B:[Product]!>>1");
            // ToArray runs the three sort actions in order; each entry lists the distinct category
            // labels after one more click.
            string[] order = new[] { "sort", "sort", "sort" }.Select(a => string.Join(",", Chart(Act("OlapClient1Categorical", a))
                .Where(t => !t.StartsWith("Value")).Distinct())).ToArray();
            Assert.Equal(new[] { "2024,2023", "2023,2024", "2023,2024" }, order);
        }

        [Fact]
        public void NamedSetDropsOntoRows()
        {
            string reply = Act("OlapClient1Series", "drop@B:[NamedSet].Bike Subcategories!>>1");
            Assert.Equal("Measures,Bike Subcategories", Axis(reply, "Series"));
            Assert.Contains(Chart(reply), t => t.EndsWith("Product: Road Bikes"));
        }

        [Fact]
        public void KpiDropsOntoRows()
        {
            string reply = Act("OlapClient1Series", "drop@B:%5bKPIs%5d.%5bMargin%5d!>>1");
            Assert.Equal("KPIs", Axis(reply, "Series"));
            Assert.Contains("Value: 1|Time: 2023|Measures: Margin Status", Chart(reply));
        }

        [Fact]
        public void PagerGoesToTheNextAndPreviousPage()
        {
            string reply = Act("OlapClient1Categorical", "ax/dd;0");
            Assert.Contains("Dundas.olap[\"OlapClient1Categorical_pagerColumns\"].currentNumberOfPages = 2;", reply);
            // The first number is the page to show; pages count from 0, as currentPageNumber = 1
            // for the second page shows.
            reply = Act("OlapClient1Categorical_pagerColumns", "1;0");
            Assert.Contains("Dundas.olap[\"OlapClient1Categorical_pagerColumns\"].currentPageNumber = 1;", reply);
            Assert.Contains("Q1 2024", Chart(reply));
            Assert.DoesNotContain("Q1 2023", Chart(reply));
            reply = Act("OlapClient1Categorical_pagerColumns", "0;0");
            Assert.Contains("Dundas.olap[\"OlapClient1Categorical_pagerColumns\"].currentPageNumber = 0;", reply);
            Assert.Contains("Q1 2023", Chart(reply));
        }
    }
}
