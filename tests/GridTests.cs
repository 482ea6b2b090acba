/*
 * Tests the OLAP grid over HTTP on the example site and, in-process, through a ControlsSite
 * runner. The nested Browser loads a page once, keeps its hidden fields and the manager's callback
 * id, and switches to the grid tab when the page offers one. It then posts callbacks and postbacks
 * with those fixed fields in its own cookie session. Replies are read with regexes: Table cuts out
 * the grid's table, Cells counts its cells and ValuesByTime maps each data value to the Time
 * member in its tooltip. Two tests reach non-public members by reflection. GridSurface counts a
 * grid's render events and exports it and round-trips its appearance through the report, and
 * GridSurfaceTests compares the runner's results with the rendered table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Resources;
using System.Text.RegularExpressions;
using System.Web;
using Dundas.Olap.WebUIControls;
using Xunit;

namespace Dundas.Olap.Tests
{
    /// <summary>
    /// The grid's jobs on the example site's OLAP client, posted as the browser posts them: the
    /// page's form fields with the manager callback (__CALLBACKID/__CALLBACKPARAM) or a postback,
    /// in one cookie session per test.
    /// </summary>
    [Collection("site")]
    public class GridTests
    {
        /// <summary>
        /// Control ids on Default.aspx; Browser's Command and PostBack always use these.
        /// </summary>
        const string Grid = "OlapClient1Grid", Toolbar = "OlapClient1ChartToolbar";
        readonly SiteServer site;
        public GridTests(SiteServer site) { this.site = site; }

        [Fact]
        public void MembersExpandAndCollapseInTheRowAndColumnHeaders()
        {
            // Each test makes its own Browser and so its own cookie session.
            var browser = new Browser(site);
            // Both orientations run in one session, so the second starts from the state the first
            // left.
            foreach (string orientation in new[] { "GridOrientationHorz", "GridOrientationVert" })
            {
                string grid = browser.Command(orientation == "GridOrientationHorz" ? "GridOrientation/GridOrientationHorz" : "GridOrientation/GridOrientationVert");
                // the members of the rows are written in th cells, those of the columns in td cells
                string cell = orientation == "GridOrientationHorz" ? "td" : "th";
                // Captures the member id passed to the first expand handler inside a cell of the
                // chosen kind; the id is written in double quotes.
                Match expand = Regex.Match(grid, "<" + cell + "[^>]*>\\s*<div[^>]*>\\s*<img onclick=\"InitCollapseExpandRequest\\('" + Grid + "','Expand_Mem',\"([^\"]+)\"\\);\"");
                Assert.True(expand.Success, orientation);
                string id = expand.Groups[1].Value;

                string expanded = browser.GridCallback("DrillDown&" + id);
                Assert.Contains("'Collapse_Mem',\"" + id + "\"", expanded);
                // Expanding must add cells, and collapsing must bring back exactly the starting
                // count.
                Assert.True(Cells(expanded) > Cells(grid));
                string collapsed = browser.GridCallback("DrillUp&" + id);
                Assert.Contains("'Expand_Mem',\"" + id + "\"", collapsed);
                Assert.Equal(Cells(grid), Cells(collapsed));
            }
        }

        [Fact]
        public void DrillToMemberButtonPutsTheLevelBelowOnTheAxis()
        {
            var browser = new Browser(site);
            // Group 1 tells row or column header (rc or cc), and group 2 is the level as written
            // in the page, still URL-encoded.
            Match button = Regex.Match(browser.Grid, "<img onclick=\"DrillToMember\\('" + Grid + "','(rc|cc)','([^']+)'\\);\"");
            Assert.Equal("[Time].[Quarter]", HttpUtility.UrlDecode(button.Groups[2].Value));
            // The action is "MemberClick&" followed by the header kind, "|??" and the encoded
            // level, as the button's script would send it.
            string drilled = Table(browser.GridCallback("MemberClick&" + button.Groups[1].Value + "|??" + button.Groups[2].Value));
            Assert.Contains("Q1 2023", drilled);
            Assert.DoesNotContain("DrillToMember", drilled);
        }

        [Fact]
        public void ValuesStandBesideTheirHeadersAfterExpandingARowAndAColumnMember()
        {
            var browser = new Browser(site);
            foreach (string orientation in new[] { "GridOrientationVert", "GridOrientationHorz" })
            {
                string grid = browser.Command("GridOrientation/" + orientation);
                // The last expander in the grid is taken as 2024.
                string year2024 = Regex.Matches(grid, "'Expand_Mem',\"([^\"]+)\"").Cast<Match>().Last().Groups[1].Value;
                string table = Table(browser.GridCallback("DrillDown&" + year2024));
                // With 2024 expanded, 2023 keeps its total 17,615.00 and 2024's quarters show
                // their own values.
                Assert.Equal(new Dictionary<string, string> { { "2023", "17,615.00" }, { "Q1 2024", "4,000.00" }, { "Q2 2024", "1,760.00" } }, ValuesByTime(table));
                // Drills back up so the next orientation starts from the same layout.
                browser.GridCallback("DrillUp&" + year2024);
            }
        }

        [Fact]
        public void ValuesStandBesideTheirHeadersAfterExpandingAMemberOverTheAdomdProvider()
        {
            // the separate controls' page: the grid over the ADOMD provider, whose members' parents are asked for one by one
            var browser = new Browser(site, "Controls.aspx", "Grid1");
            // On this page the first expander is 2023.
            string year2023 = Regex.Match(browser.Grid, "'Expand_Mem',\"([^\"]+)\"").Groups[1].Value;
            string table = Table(browser.GridCallback("DrillDown&" + year2023), "Grid1");
            // The quarters add up to the year: 685 + 10,665 + 2,380 + 3,885 = 17,615, and with
            // 2024 the grand total in the next test is 31,975.
            Assert.Equal(new Dictionary<string, string> { { "Q1 2023", "685.00" }, { "Q2 2023", "10,665.00" }, { "Q3 2023", "2,380.00" }, { "Q4 2023", "3,885.00" }, { "2024", "14,360.00" } },
                ValuesByTime(table));
        }

        [Fact]
        public void TwoRowDimensionsKeepTheirTotalsAfterExpandingAMemberOverTheAdomdProvider()
        {
            // Time and Store on the rows of the separate controls' grid, then 2023 expanded: each value beside its own header
            var browser = new Browser(site, "Controls.aspx", "Grid1");
            // Drops Store into the grid with the "drop@B:[Store]!>>1" action and takes the first
            // expander (2023) from that reply.
            string year2023 = Regex.Match(browser.Callback("Columns1", "OlapGrid", "drop@B:[Store]!>>1"), "'Expand_Mem',\"([^\"]+)\"").Groups[1].Value;
            string table = Table(browser.GridCallback("DrillDown&" + year2023), "Grid1");
            // Each data cell is paired with the header text that closes just before it, if any; a
            // cell without one yields a leading space.
            string[] rows = Regex.Matches(table, "(?:>\\s*([^<>]*?)\\s*</div></th>)?<td[^>]*DataAreaStyle[^>]*><div[^>]*>\\s*([^<\\s]+)").Cast<Match>()
                .Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToArray();
            // Each quarter lists its countries and then their total, e.g. Q1 2023: 325.00 + 360.00
            // = 685.00; 2024 adds 7,580.00 + 6,780.00 = 14,360.00.
            Assert.Equal(new[] { "United States 325.00", "Germany 360.00", "Total 685.00", "United States 6,580.00", "Germany 4,085.00", "Total 10,665.00",
                "United States 1,860.00", "Germany 520.00", "Total 2,380.00", "United States 2,245.00", "Germany 1,640.00", "Total 3,885.00", "Total 17,615.00",
                "United States 7,580.00", "Germany 6,780.00", "Total 14,360.00", "Total 31,975.00" }, rows);
        }

        /// <summary>The values of the data cells that are not totals, by the Time member each cell's tooltip names.</summary>
        static Dictionary<string, string> ValuesByTime(string table)
        {
            // The Time member runs from "Time: " to the next comma or quote in the tooltip; cells
            // whose tooltip has no such part are skipped, and ToDictionary throws if a member
            // names two cells.
            return Regex.Matches(table, "<td title=\"[^\"]*Time: ([^,\"]+)[^>]*DataAreaStyle\"><div[^>]*>\\s*([^<\\s]+)").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        }

        [Fact]
        public void ToolbarHidesAndShowsTheTotals()
        {
            var browser = new Browser(site);
            // GridShowTotals toggles: the first command hides the totals and the second shows them
            // again.
            Assert.Contains("total=\"1\"", Table(browser.Grid));
            Assert.DoesNotContain("total=\"1\"", Table(browser.Command("GridShowTotals")));
            Assert.Contains("total=\"1\"", Table(browser.Command("GridShowTotals")));
        }

        [Fact]
        public void HeaderMenuDrillsItsDimensionDownAndShowsItsParentLevel()
        {
            var browser = new Browser(site);
            // a right click on a header member asks for the menu of its axis and dimension
            Match header = Regex.Match(browser.Grid, "title=\"Time:Year\" oncontextmenu=\"" + Grid + "ShowMenu\\(event,(\\d),(\\d)\\)");
            string menu = "totals:" + header.Groups[1].Value + "," + header.Groups[2].Value;
            // From the menu reply, picks the callback whose action is an olapaction ending in
            // drilldown;N, with group 1 as the control list.
            Match drill = Regex.Match(browser.GridCallback(menu), "'->" + Grid + "\\|\\|([^']*?)->(olapaction:[^']*?,drilldown;\\d)->->'");
            Assert.True(drill.Success);
            Assert.DoesNotContain("title=\"Time:Year\"", Table(browser.Callback(Grid, drill.Groups[1].Value, drill.Groups[2].Value)));
            // The menu is requested again for the drilled layout, and showParentMembers must bring
            // the Year headers back.
            Match parents = Regex.Match(browser.GridCallback(menu), "'->" + Grid + "\\|\\|([^']*?)->(olapaction:[^']*?,showParentMembers;\\d)->->'");
            Assert.Contains("title=\"Time:Year\"", Table(browser.Callback(Grid, parents.Groups[1].Value, parents.Groups[2].Value)));
        }

        [Fact]
        public void EachAppearancePaletteStylesTheHeaders()
        {
            var browser = new Browser(site);
            // Reads the appearance definitions embedded in the grid's assembly.
            var palettes = new ResourceManager("Dundas.Olap.WebUIControls.OlapGrids.GridAppearance", typeof(OlapGrid).Assembly);
            // Palette commands are the SelectPalette names of the enum, without the group command
            // itself.
            string[] names = Enum.GetNames(typeof(ChartCommandType)).Where(n => n.StartsWith("SelectPalette") && n != "SelectPaletteGroup").ToArray();
            Assert.Equal(23, names.Length);
            foreach (string name in names)
            {
                // The resource key is the name without the "SelectPalette" prefix plus "_def".
                string appearance = palettes.GetString(name.Substring("SelectPalette".Length) + "_def");
                string headerColor = Regex.Match(appearance, "<ColumnHeader [^>]*backColor=\"(#[0-9A-F]{6})\"").Groups[1].Value;
                string grid = browser.Command("SelectPaletteGroup/" + name);
                // Case-insensitive, as the hex colour may be written in either case; [^}] keeps
                // the match inside one CSS rule.
                Assert.Matches("(?i)ColumnsHeaderStyle[^}]*background-color:\\s*" + headerColor, grid);
                Assert.Matches("(?i)ColumnsHeaderStyle[^}]*border-width:\\s*\\d+px;", grid);
            }
        }

        [Fact]
        public void CopySendsTheGridTableAsAScriptString()
        {
            var browser = new Browser(site);
            // raw keeps the reply undecoded so the script string's escapes stay intact for the
            // pattern.
            string reply = browser.Callback(Toolbar, "OlapToolbar", Grid + "/Copy", true);
            // Captures a double-quoted script string, allowing backslash escapes inside it.
            Match copy = Regex.Match(reply, "exportOlapGridCallbackCompleted\\(\"((?:[^\"\\\\]|\\\\.)*)\"\\);");
            Assert.True(copy.Success);
            // Turns the captured escapes back into characters before inspecting the markup.
            string table = Regex.Unescape(copy.Groups[1].Value);
            Assert.Contains("<table>", table);
            Assert.Contains("31,975.00", table);
            // The copied table must carry none of the grid's images.
            Assert.DoesNotContain("<img", table);
        }

        [Fact]
        public void PrintAndPrintPreviewAnswerPagesWithTheGrid()
        {
            var browser = new Browser(site);
            string print = browser.PostBack(Toolbar, Grid + "/Print");
            string preview = browser.PostBack(Toolbar, Grid + "/PrintPreview");
            foreach (string page in new[] { print, preview })
            {
                Assert.Contains("<html", page);
                Assert.Contains(Grid + "_Table", page);
                Assert.DoesNotContain("OlapClient1ReportList", page);
            }
            // only the print page carries the script that prints it
            Assert.Contains("<script", print);
            Assert.DoesNotContain("<script", preview);
        }

        /// <summary>A header laid out again with no root items keeps no leaves of its earlier layout.</summary>
        [Fact]
        public void HeaderLaidOutWithoutRootsHasNoLeaves()
        {
            // DesignHost.Make<object> supplies the header instance whose non-public members are
            // called below.
            object header = DesignHost.Make<object>("ChartCommands.HorizontalSpanHeader");
            Type item = header.GetType().Assembly.GetType("ChartCommands.HeaderItem", true);
            // The item type is reached only through reflection here, so the list of it is built as
            // a constructed List<>.
            var roots = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
            roots.Add(Activator.CreateInstance(item));
            // Lays out the given roots through the non-public method, then counts the leaves the
            // header reports.
            Func<object, int> layOut = list =>
            {
                header.GetType().GetMethod("LayOutRootItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(header, new[] { list });
                return ((System.Collections.IList)header.GetType().GetMethod("GetLeafItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(header, null)).Count;
            };
            // Lay-out with one root gives one leaf.
            Assert.Equal(1, layOut(roots));
            // An empty list of the same type must leave no leaves, not the one from the previous
            // lay-out.
            Assert.Equal(0, layOut(Activator.CreateInstance(roots.GetType())));
        }

        /// <summary>A style that keeps the registered default font writes its CSS before a grid has given it the grid's font.</summary>
        [Fact]
        public void RegisteredStylesWriteTheirCssWithoutTheGridsFont()
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
            Type registry = typeof(OlapGrid).Assembly.GetType("ChartCommands.StyleRegistry", true);
            // Reads the non-public requiredStyles dictionary of the registry's static Instance.
            object styles = registry.GetField("requiredStyles", flags).GetValue(registry.GetProperty("Instance", flags).GetValue(null));
            foreach (OlapGridElementStyle style in ((System.Collections.IDictionary)styles).Values)
                Assert.Contains("font-family:Arial;", (string)typeof(OlapGridElementStyle).GetMethod("ToCSSString", flags).Invoke(style, null));
        }

        /// <summary>The grid's table in a reply.</summary>
        static string Table(string html, string grid = Grid)
        {
            // Lazy match up to the first closing table tag; an empty string when the grid's table
            // is absent.
            return Regex.Match(html, "<table id=\"" + grid + "_Table\".*?</table>", RegexOptions.Singleline).Value;
        }

        static int Cells(string html)
        {
            // The [ >] after td or th keeps thead and tbody tags out of the count.
            return Regex.Matches(Table(html), "<t[dh][ >]").Count;
        }

        /// <summary>A page in a browser (Default.aspx switched to its grid, unless another page is named).</summary>
        class Browser
        {
            readonly SiteServer site;
            readonly CookieContainer cookies = new CookieContainer();
            readonly string fields, manager, path, grid;
            public readonly string Grid;

            public Browser(SiteServer site, string path = "Default.aspx", string grid = GridTests.Grid)
            {
                this.site = site;
                this.path = path;
                this.grid = grid;
                string page = HttpUtility.HtmlDecode(site.Get(path, cookies));
                // Only hidden inputs in the order name, id, value are kept, and __EVENT fields are
                // dropped because callbacks and postbacks add their own; the fields are fixed here
                // and not updated from replies.
                fields = string.Join("&", Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"").Cast<Match>()
                    .Where(m => !m.Groups[1].Value.StartsWith("__EVENT")).Select(m => m.Groups[1].Value + "=" + Uri.EscapeDataString(m.Groups[2].Value)));
                // The manager's callback id is taken from the first callback reference in the
                // page.
                manager = Regex.Match(page, "WebForm_DoCallback\\('([^']+)',ScriptArguments").Groups[1].Value;
                Match tab = Regex.Match(page, "'->([^|']+)\\|\\|([^-']*)->(sw/Grid)->->'");
                // Pages with a "sw/Grid" tab are switched to it and the reply becomes Grid;
                // otherwise the loaded page itself is used.
                Grid = tab.Success ? Callback(tab.Groups[1].Value, tab.Groups[2].Value, tab.Groups[3].Value) : page;
            }

            public string Callback(string target, string types, string action, bool raw = false)
            {
                string request = "<controlAction><controlID>" + target + "</controlID><controlIDs>" + types + "</controlIDs><action>" + action + "</action></controlAction>";
                // Posts to the Browser's page with empty event fields; the reply is HTML-decoded
                // unless raw is set.
                return (raw ? (Func<string, string>)(t => t) : HttpUtility.HtmlDecode)(site.Send(path, "__EVENTTARGET=&__EVENTARGUMENT=&" + fields + "&__CALLBACKID=" + manager + "&__CALLBACKPARAM=" + Uri.EscapeDataString(request), cookies));
            }

            public string GridCallback(string action)
            {
                return Callback(grid, "OlapGrid", action);
            }

            /// <summary>A grid command of the toolbar, by its path under the grid.</summary>
            public string Command(string path)
            {
                // Always targets the Default.aspx toolbar and grid ids, whatever grid this Browser
                // was made for.
                return Callback(Toolbar, "OlapToolbar", GridTests.Grid + "/" + path);
            }

            public string PostBack(string target, string argument)
            {
                // Always posts to Default.aspx, not to the Browser's own path.
                return site.Send("Default.aspx", "__EVENTTARGET=" + target + "&__EVENTARGUMENT=" + Uri.EscapeDataString(argument) + "&" + fields, cookies);
            }
        }
    }
}

namespace Dundas.Olap.Tests
{
    /// <summary>
    /// A grid as a page developer uses it: counts the render events it raises, then exports itself (under a title
    /// with an ampersand) to a stream and a file and keeps a changed appearance in the current report.
    /// </summary>
    public class GridSurface
    {
        public readonly OlapGrid Grid;
        int headerCells, titles, dataCells, populated;

        public GridSurface(bool subtotals)
        {
            // Subtotals come from the argument, so the same surface renders with and without them.
            var grid = Grid = new OlapGrid { ID = "grid", OlapManagerID = "manager", SubTotalsVisible = subtotals };
            grid.HeaderCellRender += (s, e) => headerCells++;
            grid.TitleRender += (s, e) => titles++;
            // Each data cell is tagged with its row and column and the value handed to the
            // handler, which the test reads back from the markup.
            grid.DataCellRender += (s, e) => { dataCells++; e.Cell.Attributes["data-cell"] = e.RowIndex + "," + e.ColumnIndex; e.Cell.Attributes["data-value"] = e.Value; };
            grid.OlapDataPopulated += (s, e) => populated++;
        }

        /// <summary>The counts, the stream and file exports, and the header colour read back from the report.</summary>
        public string[] Report(Dundas.Olap.Manager.OlapManager manager)
        {
            // The counts are taken before exporting, so they hold only what happened before Report
            // was called.
            string[] counts = { headerCells.ToString(), titles.ToString(), dataCells.ToString(), populated.ToString() };
            // The ampersand in the title is what the export's entity check looks for.
            manager.CurrentOlapReport.DataTitleFormat = "Sales & Costs";
            var stream = new MemoryStream();
            Grid.Export(stream);
            string file = Path.GetTempFileName();
            // Exports to a temporary file, reads it back and deletes it.
            Grid.Export(file);
            string exported = File.ReadAllText(file);
            File.Delete(file);

            // Sets teal, saves the appearance under "saved", clears it and loads it back; the last
            // entry is "True" only if loading restored the teal.
            Grid.ColumnsHeaderStyle.BackColor = System.Drawing.Color.Teal;
            Grid.SaveAppearance(manager.CurrentOlapReport, "saved");
            Grid.ColumnsHeaderStyle.BackColor = System.Drawing.Color.Empty;
            Grid.LoadAppearance(manager.CurrentOlapReport, "saved");
            return counts.Concat(new[] { System.Text.Encoding.UTF8.GetString(stream.ToArray()), exported, (Grid.ColumnsHeaderStyle.BackColor.ToArgb() == System.Drawing.Color.Teal.ToArgb()).ToString() }).ToArray();
        }
    }

    /// <summary>
    /// The class fixture shares one ControlsSite among the tests of this class.
    /// </summary>
    public class GridSurfaceTests : IClassFixture<ControlsSite>
    {
        readonly ControlsSite site;
        public GridSurfaceTests(ControlsSite site) { this.site = site; }

        [Fact]
        public void GridRaisesItsEventsExportsAndKeepsItsAppearanceInTheReport()
        {
            // The test reads the entries in Report's order after the rendered page in result[0]:
            // the counts in 1 to 4, the stream and file exports in 5 and 6, and the colour check
            // in 7.
            string[] result = site.Runner.Render("gridsurface&subtotals=true");
            string table = Regex.Match(result[0], "<table id=\"grid_Table\".*?</table>", RegexOptions.Singleline).Value;
            // One header-cell event per cell styled as a row or column header.
            Assert.Equal(Regex.Matches(table, "class=\"(Rows|Columns)HeaderStyle\"").Count, int.Parse(result[1]));
            Assert.Equal("1", result[2]);
            Assert.NotEqual("0", result[3]);
            // The data-cell event count must be non-zero and equal the cells tagged by the
            // handler.
            Assert.Equal(Regex.Matches(table, " data-cell=").Count, int.Parse(result[3]));
            // the handler is handed the text the cell shows
            Assert.All(Regex.Matches(table, "data-value=\"([^\"]*)\"[^>]*><div[^>]*>\\s*([^<\\s]+)").Cast<Match>(), m => Assert.Equal(m.Groups[2].Value, m.Groups[1].Value));
            Assert.Equal("1", result[4]);
            foreach (string export in new[] { result[5], result[6] })
            {
                // the title before the table is text: its ampersand is written as an entity
                Assert.StartsWith("Sales &amp; Costs<table>", export);
                // Every shown data value must appear in both exports.
                Assert.All(Regex.Matches(table, "DataAreaStyle[^>]*><div[^>]*>\\s*([^<\\s]+)").Cast<Match>(), m => Assert.Contains(m.Groups[1].Value, export));
            }
            Assert.Equal("True", result[7]);
            // an export into a folder that is not there fails instead of passing as done
            Assert.Throws<DirectoryNotFoundException>(() => new OlapGrid().Export(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "grid.html")));

            // without subtotals the drilled member has no total row of its own
            string withoutSubtotals = site.Runner.Render("gridsurface&subtotals=false")[0];
            // Fewer total-marked cells than in the subtotals render.
            Assert.True(Regex.Matches(withoutSubtotals, "total=\"1\"").Count < Regex.Matches(table, "total=\"1\"").Count);
        }
    }
}
