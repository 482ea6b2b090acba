/*
 * Checks each OLAP web control by rendering it in an ASP.NET application hosted in a temporary
 * folder. ControlsSite copies the test output into that folder's bin, next to a web.config that
 * maps the chart handler, and creates a ControlsRunner inside the application on first use. For
 * each call the runner builds a GET with a control query value and a session, then processes a
 * ControlsPage. That page adds a provider, a manager and the chosen control in OnInit, and fills
 * Expected from the manager during its lifecycle. Render returns the HTML first and the expected
 * strings after it, and the tests look for those strings in the HTML.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dundas.Olap.Data;
using Dundas.Olap.Data.AdomdNet;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls;
using Xunit;

namespace Dundas.Olap.Tests
{
    /// <summary>
    /// The web controls' jobs on the sample catalog: each control is put on a page with the
    /// ADOMD.NET provider and an OLAP manager, the page is requested in an ASP.NET application and
    /// the rendered HTML is checked against what the manager holds.
    /// </summary>
    public class WebControlsTests : IClassFixture<ControlsSite>
    {
        readonly ControlsSite site;
        public WebControlsTests(ControlsSite site) { this.site = site; }

        [Fact]
        public void GridRendersTheCellValuesOfTheCurrentQuery()
        {
            // result[0] is the HTML; the rest are the formatted cell values read from the manager,
            // HTML-encoded as the grid writes them.
            string[] result = site.Runner.Render("grid");
            // Without this, All would pass on an empty list; an exception reply from Render also
            // has only one element, so it fails here.
            Assert.NotEmpty(result.Skip(1));
            Assert.All(result.Skip(1), value => Assert.Contains(value, result[0]));
        }

        [Fact]
        public void GridTotalRowSumsTheMembersOfTheAxis()
        {
            string[] result = site.Runner.Render("grid");
            // Takes the first cell marked total="1" and the number at the start of its inner div,
            // made of digits, dots and commas.
            Match total = Regex.Match(result[0], "<td[^>]*total=\"1\"[^>]*><div[^>]*>\\s*([\\d.,]+)\\s*<");
            Assert.True(total.Success);
            // The expected total is the sum of every cell value, parsed with invariant culture so
            // thousands commas are accepted: cells "1,200.00" and "300.00" give 1500.
            Assert.Equal(result.Skip(1).Sum(v => double.Parse(v, NumberStyles.Any, CultureInfo.InvariantCulture)),
                double.Parse(total.Groups[1].Value, NumberStyles.Any, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void AxisBuilderListsTheDimensionsOfItsAxis()
        {
            string[] result = site.Runner.Render("axis");
            Assert.NotEmpty(result.Skip(1));
            Assert.All(result.Skip(1), name => Assert.Contains(name, result[0]));
        }

        [Fact]
        public void DimensionBrowserListsTheMeasuresAndDimensionsOfTheCube()
        {
            string[] result = site.Runner.Render("browser");
            Assert.Contains("Amount", result.Skip(1));
            Assert.All(result.Skip(1), name => Assert.Contains(name, result[0]));
        }

        [Fact]
        public void CubeSelectorListsTheCubes()
        {
            string[] result = site.Runner.Render("cubes");
            Assert.NotEmpty(result.Skip(1));
            // Each cube name needs an option tag within the 40 characters before its first
            // occurrence; if the name is absent or sits fewer than 40 characters in, Substring
            // throws and the test fails.
            Assert.All(result.Skip(1), cube => Assert.Contains("<option", result[0].Substring(result[0].IndexOf(cube) - 40, 40)));
        }

        [Fact]
        public void ReportListListsTheReports()
        {
            string[] result = site.Runner.Render("reports");
            Assert.NotEmpty(result.Skip(1));
            Assert.All(result.Skip(1), name => Assert.Contains(name, result[0]));
        }

        [Fact]
        public void ReportListLowerThanItsToolbarListsTheReports()
        {
            string[] result = site.Runner.Render("lowreports");
            Assert.NotEmpty(result.Skip(1));
            Assert.All(result.Skip(1), name => Assert.Contains(name, result[0]));
        }

        [Fact]
        public void PagerShowsThePageCount()
        {
            string[] result = site.Runner.Render("pager");
            // result[1] is the categorical cell set count that ControlsPage stores while
            // rendering; with only one page the match below would prove little.
            Assert.True(int.Parse(result[1]) > 1);
            Assert.Matches("class=\"totalpages\">\\s*<span>" + result[1] + "</span>", result[0]);
        }

        [Fact]
        public void ClientRendersAllItsPanels()
        {
            string[] result = site.Runner.Render("client");
            Assert.NotEmpty(result.Skip(1));
            // Each expected entry is the ClientID of one sub-control, so a panel counts as
            // rendered when an id attribute starts with it.
            Assert.All(result.Skip(1), id => Assert.Contains("id=\"" + id, result[0]));
        }

        [Fact]
        public void BrowserAndAxisBuilderGivenAnotherManagerIdUseThatManager()
        {
            // Builds a page in memory without requesting it, so only the lookup of managers by ID
            // is exercised.
            var page = new Page();
            var first = new OlapManager { ID = "first" };
            var second = new OlapManager { ID = "second" };
            var browser = new CubeDimensionBrowser { OlapManagerID = "first" };
            var axis = new AxisBuilder { OlapManagerID = "first" };
            page.Controls.Add(first);
            page.Controls.Add(second);
            page.Controls.Add(browser);
            page.Controls.Add(axis);
            Assert.Same(first, browser.OlapManager);
            Assert.Same(first, axis.OlapManager);
            // The test requires OlapManager to follow the current OlapManagerID rather than keep
            // the manager found by the first lookup.
            browser.OlapManagerID = "second";
            axis.OlapManagerID = "second";
            Assert.Same(second, browser.OlapManager);
            Assert.Same(second, axis.OlapManager);
        }
    }

    /// <summary>An ASP.NET application in a temporary folder holding the test output, in which <see cref="ControlsRunner"/> renders pages.</summary>
    public sealed class ControlsSite : IDisposable
    {
        /// <summary>
        /// A fresh GUID per fixture gives each test run a folder of its own.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "olap-controls-site-" + Guid.NewGuid().ToString("N"));
        ControlsRunner runner;

        public ControlsRunner Runner
        {
            // Created on first use and then reused by every test in the class.
            get { return runner ?? (runner = Start<ControlsRunner>()); }
        }

        /// <summary>Creates an object of the given type in the application (a domain of its own per call).</summary>
        public T Start<T>()
        {
            // The folder is filled only once; later Start calls reuse its contents.
            if (!Directory.Exists(folder))
            {
                string output = AppDomain.CurrentDomain.BaseDirectory;
                foreach (string file in Directory.GetFiles(output, "*", SearchOption.AllDirectories))
                {
                    // Every output file, subfolders included, goes under bin, where ASP.NET loads
                    // assemblies; the leading '/' is trimmed so Path.Combine does not treat the
                    // rest as rooted.
                    string target = Path.Combine(folder, "bin", file.Substring(output.Length).TrimStart('/'));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
                // Event validation is off, and the chart handler answers at OlapChartAxd.axd, the
                // path the controls' script and image URLs use.
                File.WriteAllText(Path.Combine(folder, "web.config"), "<configuration><system.web><pages enableEventValidation=\"false\" /><httpHandlers>"
                    + "<add path=\"OlapChartAxd.axd\" verb=\"*\" type=\"Dundas.Olap.WebUIControls.ChartHttpHandler\" validate=\"false\" /></httpHandlers></system.web></configuration>");
            }
            // CreateApplicationHost makes a new application domain rooted at the folder and
            // returns a proxy, so T must cross domains as a MarshalByRefObject.
            return (T)ApplicationHost.CreateApplicationHost(typeof(T), "/", folder);
        }

        public void Dispose()
        {
            // An IOException while deleting is ignored so that a locked file does not fail
            // disposal.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }

    /// <summary>Renders a <see cref="ControlsPage"/> with one control; returns the HTML and then what the page expects to find in it.</summary>
    public class ControlsRunner : MarshalByRefObject
    {
        /// <summary>
        /// A null lifetime service gives the proxy an unlimited lease, so it stays reachable
        /// between tests.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        public string[] Render(string control)
        {
            var output = new StringWriter();
            // The query selects the control, and the page's output is written to this writer.
            var context = new HttpContext(new BrowserRequest("control=" + control, output));
            // The page is processed directly rather than through the pipeline's modules, so a
            // session is attached by hand; it is new on each call, so nothing persists between
            // renders.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("controls-session", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // Set for code that reads HttpContext.Current instead of the passed context, and
            // cleared in finally.
            HttpContext.Current = context;
            var page = new ControlsPage();
            try
            {
                page.ProcessRequest(context);
                // Flush pushes the buffered response into output before it is read below.
                context.Response.Flush();
            }
            catch (HttpUnhandledException e)
            {
                // the exception itself does not cross back into the test's domain
                return new[] { e.InnerException.ToString() };
            }
            finally
            {
                HttpContext.Current = null;
            }
            // Cases without an expectation leave Expected empty, so only the HTML comes back.
            return new[] { output.ToString() }.Concat(page.Expected).ToArray();
        }
    }

    /// <summary>A GET of the page from a browser.</summary>
    class BrowserRequest : SimpleWorkerRequest
    {
        public BrowserRequest(string query, TextWriter output) : base("Default.aspx", query, output) { }
        public override string GetKnownRequestHeader(int index)
        {
            // Only the User-Agent header is replaced; every other header comes from the base
            // request.
            return index == HeaderUserAgent ? "Mozilla/5.0 (X11; Linux x86_64) Gecko/20100101 Firefox/115.0" : base.GetKnownRequestHeader(index);
        }
    }

    /// <summary>A page with the provider, the manager and the control the query names.</summary>
    public class ControlsPage : Page
    {
        /// <summary>
        /// Starts empty so that Render can concatenate it even when no case fills it.
        /// </summary>
        public string[] Expected = new string[0];
        OlapManager manager;
        Control control;

        public ControlsPage()
        {
            // a page compiled from markup knows its path; resolving resource URLs needs it
            AppRelativeVirtualPath = "~/Default.aspx";
        }

        protected override void OnInit(EventArgs e)
        {
            var form = new HtmlForm { ID = "form1" };
            Controls.Add(form);
            form.Controls.Add(new AdomdNetDataProvider { ID = "provider", ConnectionString = "Data Source=localhost; Catalog=SalesSample" });
            manager = new OlapManager { ID = "manager", DataProviderID = "provider" };
            form.Controls.Add(manager);
            switch (Request.QueryString["control"])
            {
                case "grid": control = new OlapGrid { ID = "grid", OlapManagerID = "manager" }; break;
                case "axis": control = new AxisBuilder { ID = "axis", OlapManagerID = "manager", AxisType = DataAxisType.Categorical }; break;
                case "browser": control = new CubeDimensionBrowser { ID = "browser", OlapManagerID = "manager" }; break;
                case "cubes": control = new CubeSelector { ID = "cubes", OlapManagerID = "manager" }; break;
                case "reports": control = new OlapReportList { ID = "reports", OlapManagerID = "manager" }; break;
                // Keeps the ID "reports" but sets a height of 20.
                case "lowreports": control = new OlapReportList { ID = "reports", OlapManagerID = "manager", Height = 20 }; break;
                case "pager":
                    manager.CellSetPaging.PageSize = 1;
                    control = new OlapPager { ID = "pager", OlapManagerID = "manager" };
                    break;
                case "client": control = new OlapClient { ID = "client" }; break;
                // bool.Parse throws when the subtotals value is missing or is not true or false.
                case "gridsurface": control = (GridSurface = new GridSurface(bool.Parse(Request.QueryString["subtotals"]))).Grid; break;
            }
            form.Controls.Add(control);
            base.OnInit(e);
        }

        /// <summary>The grid of the developer-surface case: its events counted, a member of the columns drilled down.</summary>
        public GridSurface GridSurface;

        protected override void OnPreRender(EventArgs e)
        {
            if (GridSurface != null)
            {
                // Drills down the first tuple of the column axis before controls render, so the
                // output shows the drilled state.
                manager.DrillDownMember(manager.GetCurrentData().Axes[0].TupleSet[0]);
            }
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (GridSurface != null)
            {
                // Read after base.Render so that the report covers everything the grid did while
                // rendering.
                Expected = GridSurface.Report(manager);
            }
            if (control is OlapPager)
            {
                // the pager pages the categorical axis: one page per member at a page size of 1
                Expected = new[] { manager.CellSetPaging.CellSetSize.CategoricalCellSetCount.ToString() };
            }
        }

        /// <summary>
        /// Runs after every control's PreRender, so the manager's data here is the data the
        /// controls render.
        /// </summary>
        protected override void OnPreRenderComplete(EventArgs e)
        {
            base.OnPreRenderComplete(e);
            switch (Request.QueryString["control"])
            {
                case "grid":
                    CellSet data = manager.GetCurrentData();
                    // Values are listed column by column: two columns and three rows give six
                    // values in the order (0,0), (0,1), (0,2), (1,0), (1,1), (1,2).
                    Expected = Enumerable.Range(0, data.Axes[0].TupleSet.Count).SelectMany(col => Enumerable.Range(0, data.Axes[1].TupleSet.Count)
                        .Select(row => HttpUtility.HtmlEncode(data.GetCell(col, row).FormattedValue))).ToArray();
                    break;
                case "axis":
                    Expected = manager.GetAxisDescriptor(DataAxisType.Categorical).Dimensions.Cast<DimensionDescriptor>().Select(d => d.DimensionName).ToArray();
                    break;
                case "browser":
                    CubeDataSchema schema = manager.GetDataSchema();
                    // The measures dimension is left out of the dimension captions; its measures
                    // are already listed above.
                    Expected = schema.Measures.Cast<Measure>().Select(m => m.Caption)
                        .Concat(schema.Dimensions.Cast<Dimension>().Where(d => d.Name != OlapManager.MeasuresName).Select(d => d.Caption)).ToArray();
                    break;
                case "cubes":
                    Expected = manager.GetCubesInfo().Cast<CubeInfo>().Select(c => c.Name).ToArray();
                    break;
                case "reports":
                case "lowreports":
                    Expected = manager.OlapReports.Cast<OlapReport>().Select(r => r.Name).ToArray();
                    break;
                case "client":
                    OlapClient client = (OlapClient)control;
                    // The ClientIDs of the client's seven panels, which the test expects in id
                    // attributes.
                    Expected = new Control[] { client.OlapReportList, client.CubeSelector, client.CubeDimensionBrowser, client.AxisBuilderSlicer,
                        client.AxisBuilderSeries, client.AxisBuilderCategorical, client.OlapChart }.Select(c => c.ClientID).ToArray();
                    break;
            }
        }
    }
}
