/*
 * Exercises OlapManager against a local SalesSample catalog through the ADOMD.NET provider. Most
 * tests build their own manager with NewManager, change its layout or reports, and read the
 * outcome through the Tuples and Dimensions helpers. Tests that need a request go through
 * ManagerSite, which hosts SiteRunner in a separate ASP.NET application domain over a temporary
 * folder. SiteRunner builds one fake request per scenario and runs ManagerPage, which stores its
 * answer in Result. SiteRunner keeps the session and the last view state in static fields, so the
 * "expired" and "callback" scenarios first send "first" to obtain a view state to post back.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using Dundas.Olap.Data;
using Dundas.Olap.Data.AdomdNet;
using Dundas.Olap.Manager;
using Xunit;
using Tuple = Dundas.Olap.Data.Tuple;

namespace Dundas.Olap.Tests
{
    /// <summary>
    /// The OLAP manager's jobs on the sample catalog through the ADOMD.NET provider. Jobs that need a
    /// request run in a page of an ASP.NET application (see <see cref="ManagerSite"/>).
    /// </summary>
    public class OlapManagerTests : IClassFixture<ManagerSite>
    {
        /// <summary>
        /// Unique names the sample catalog is expected to return. Later asserts show Bikes as the
        /// first product category on the axis.
        /// </summary>
        const string Year2023 = "[Time].[Year].&[2023]", Year2024 = "[Time].[Year].&[2024]", Bikes = "[Product].[Category].&[1]";
        readonly ManagerSite site;
        public OlapManagerTests(ManagerSite site) { this.site = site; }

        internal static OlapManager NewManager()
        {
            // Setting the cube after the provider builds the default report the tests rely on:
            // Time at its year level on the categorical axis and Measures on the series axis.
            var manager = new OlapManager { DataProvider = new AdomdNetDataProvider { ConnectionString = "Data Source=localhost; Catalog=SalesSample" } };
            manager.CurrentCubeName = "Sales";
            return manager;
        }

        internal static string[] Tuples(OlapManager manager, int axis)
        {
            // Axis 0 is the categorical axis and axis 1 the series axis. A crossjoined tuple's
            // unique string joins its members with commas, for example Bikes + "," + Year2023.
            return manager.GetCurrentData().Axes[axis].TupleSet.Cast<Tuple>().Select(t => t.ToUniqueString()).ToArray();
        }

        static string[] Dimensions(OlapManager manager, DataAxisType axis)
        {
            // Names come back in axis order, which the move and insert tests compare against.
            return manager.GetAxisDescriptor(axis).Dimensions.Cast<DimensionDescriptor>().Select(d => d.DimensionName).ToArray();
        }

        static Tuple FirstMemberOf(OlapManager manager, int axis)
        {
            // Only the first member of the first tuple is kept. On a Product × Time axis this
            // yields a one-member Product tuple, so drilling acts on that product alone.
            var tuple = new Tuple();
            tuple.Members.Add(manager.GetCurrentData().Axes[axis].TupleSet[0].Members[0]);
            return tuple;
        }

        static double Amount(string time, string store)
        {
            // Computes expected cell values from the raw sample file next to the test output,
            // independent of the cube. A Time attribute matches by prefix and Store by membership
            // in the comma list. For example, ("2024", "SEA,BOS") sums every 2024 row of either
            // store, and "2023-Q2" matches one quarter.
            return XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sample.xml")).Root.Element("Cube").Descendants("Row")
                .Where(r => ((string)r.Attribute("Time")).StartsWith(time) && store.Split(',').Contains((string)r.Attribute("Store")))
                .Sum(r => (double)r.Attribute("Amount"));
        }

        [Fact]
        public void FirstQueryIsGeneratedForTheCubeWhenThePageLoads()
        {
            // The "first" page answer is cube, categorical dims, series dims, axis 0 tuples and
            // axis 1 tuples, separated by '|'. Measures has an empty level name, hence
            // "Measures:".
            Assert.Equal("Sales|Time:[Time].[Year]|Measures:|" + Year2023 + "," + Year2024 + "|[Measures].[Amount]", site.Runner.Request("first", null));
        }

        [Fact]
        public void ChangingTheCubeResetsTheAxes()
        {
            OlapManager manager = NewManager();
            // A slicer dimension and a pivot make the layout differ from the default, so the reset
            // is visible.
            manager.AddAxisDimensionDescriptor(DataAxisType.Slicer, new DimensionDescriptor("Store"));
            manager.PivotData();
            int cubeChanges = 0;
            // The handler is attached after the setup so that only the cube change is counted.
            manager.CurrentCubeChanged += (s, e) => cubeChanges++;

            // an empty name takes the first cube of the catalog
            manager.CurrentCubeName = "";

            // Exactly one change is raised even though the empty name resolves back to Sales.
            Assert.Equal(1, cubeChanges);
            Assert.Equal("Sales", manager.CurrentCubeName);
            Assert.Equal(new[] { "Time" }, Dimensions(manager, DataAxisType.Categorical));
            Assert.Equal(new[] { "Measures" }, Dimensions(manager, DataAxisType.Series));
            Assert.Empty(Dimensions(manager, DataAxisType.Slicer));
        }

        [Fact]
        public void AddsMovesAndRemovesADimension()
        {
            OlapManager manager = NewManager();

            // Index 0 inserts Product before Time, so the axis crossjoins Product × Time.
            manager.AddAxisDimensionDescriptor(DataAxisType.Categorical, new DimensionDescriptor("Product"), 0);
            Assert.Equal(new[] { "Product", "Time" }, Dimensions(manager, DataAxisType.Categorical));
            Assert.Equal(Bikes + "," + Year2023, Tuples(manager, 0)[0]);

            // Adding a dimension that already sits on another axis moves it there.
            manager.AddAxisDimensionDescriptor(DataAxisType.Series, new DimensionDescriptor("Product"));
            Assert.Equal(new[] { "Time" }, Dimensions(manager, DataAxisType.Categorical));
            Assert.Equal("[Measures].[Amount]," + Bikes, Tuples(manager, 1)[0]);

            // A new descriptor with the same name is enough to remove it, so matching goes by
            // name.
            manager.RemoveAxisDimensionDescriptor(new DimensionDescriptor("Product"));
            Assert.Equal(new[] { "[Measures].[Amount]" }, Tuples(manager, 1));
        }

        [Fact]
        public void PivotSwapsRowsAndColumns()
        {
            OlapManager manager = NewManager();
            manager.PivotData();
            Assert.Equal(new[] { "[Measures].[Amount]" }, Tuples(manager, 0));
            Assert.Equal(new[] { Year2023, Year2024 }, Tuples(manager, 1));
        }

        [Fact]
        public void DrillsALevelDownAndUp()
        {
            OlapManager manager = NewManager();
            string drills = "";
            manager.DrillUpDown += (s, e) => drills += e.CommandName + ":" + e.CommandArgument + ";";

            // Two years × four quarters gives the 8 tuples.
            Assert.True(manager.DrillDownLevel("Time"));
            Assert.Equal(8, Tuples(manager, 0).Length);
            Assert.Equal("[Time].[Quarter].&[2023-Q1]", Tuples(manager, 0)[0]);
            Assert.True(manager.DrillUpLevel("Time"));
            Assert.Equal(new[] { Year2023, Year2024 }, Tuples(manager, 0));
            // the top level has no level above it but All
            Assert.False(manager.DrillUpLevel("Time"));
            Assert.Equal("DrillDown:Time;DrillUp:Time;", drills);
        }

        [Fact]
        public void DrillsAMemberDownAndUp()
        {
            OlapManager manager = NewManager();
            manager.AddAxisDimensionDescriptor(DataAxisType.Categorical, new DimensionDescriptor("Product"), 0);

            // The drilled category's subcategories follow it directly, before the next category.
            // Split takes the Product part of each Product × Time tuple, and Distinct folds the
            // years together.
            manager.DrillDownMember(FirstMemberOf(manager, 0));
            Assert.True(manager.IsMemberDrilledDown(FirstMemberOf(manager, 0)));
            Assert.Equal(new[] { Bikes, "[Product].[Subcategory].&[11]", "[Product].[Subcategory].&[12]", "[Product].[Subcategory].&[13]", "[Product].[Category].&[2]" },
                Tuples(manager, 0).Select(t => t.Split(',')[0]).Distinct());

            manager.DrillUpMember(FirstMemberOf(manager, 0));
            Assert.False(manager.HasDrilledDownMembers());
            Assert.Equal(new[] { Bikes, "[Product].[Category].&[2]" }, Tuples(manager, 0).Select(t => t.Split(',')[0]).Distinct());
        }

        [Fact]
        public void DrillsAllMembersUp()
        {
            OlapManager manager = NewManager();
            manager.AddAxisDimensionDescriptor(DataAxisType.Categorical, new DimensionDescriptor("Product"), 0);
            manager.DrillDownMember(FirstMemberOf(manager, 0));
            var accessories = new Tuple();
            // The second drilled member is found through the schema because it is not the first
            // tuple on the axis.
            accessories.Members.Add(manager.GetDataSchema().FindMemberByUniqueName("[Product].[Category].&[2]", false));
            manager.DrillDownMember(accessories);

            // One call undoes both member drills.
            manager.DrillUpAllMembers();

            Assert.False(manager.HasDrilledDownMembers());
            Assert.Equal(new[] { Bikes, "[Product].[Category].&[2]" }, Tuples(manager, 0).Select(t => t.Split(',')[0]).Distinct());
        }

        [Fact]
        public void ShowsParentLevels()
        {
            OlapManager manager = NewManager();
            DimensionDescriptor time = manager.GetAxisDescriptor(DataAxisType.Categorical).Dimensions.FindByName("Time");
            // The setting is made on the live descriptor of the current report, so the following
            // drill sees it.
            time.ShowAllParentLevels = true;

            manager.DrillDownLevel("Time");

            // the years stay on the axis as expanded parents of the quarters
            Assert.Equal(new[] { Year2023, Year2024 }, time.ParentList);
            var year = new Tuple();
            year.Members.Add(manager.GetDataSchema().FindMemberByUniqueName(Year2023, false));
            Assert.True(manager.IsMemberDrilledDown(year));
            // The axis holds 8 tuples, the same count as the plain level drill.
            Assert.Equal(8, Tuples(manager, 0).Length);
        }

        [Fact]
        public void CellSetFollowsEachChange()
        {
            OlapManager manager = NewManager();
            int changes = 0;
            manager.CellSetChanged += (s, e) => changes++;
            var us = new DimensionDescriptor("Store");
            // The member restricts the slicer to the US stores. Amount assumes these are SEA and
            // BOS.
            us.Members.Add("United States", "[Store].[Country].&[US]");

            // Each layout change raises CellSetChanged once.
            manager.AddAxisDimensionDescriptor(DataAxisType.Slicer, us);
            Assert.Equal(1, changes);
            // Column 1 is the second categorical tuple: 2024 here, and 2023-Q2 after drilling to
            // quarters.
            Assert.Equal(Amount("2024", "SEA,BOS"), manager.GetCurrentData().GetCell(1, 0).Value);

            manager.DrillDownLevel("Time");
            Assert.Equal(2, changes);
            Assert.Equal(Amount("2023-Q2", "SEA,BOS"), manager.GetCurrentData().GetCell(1, 0).Value);
        }

        [Fact]
        public void SavesTheReportsToXmlAndLoadsThemBack()
        {
            OlapManager manager = NewManager();
            manager.AddAxisDimensionDescriptor(DataAxisType.Series, new DimensionDescriptor("Product"));
            // With Product on the series axis, axis 0 holds only Time, so this drills the first
            // year.
            manager.DrillDownMember(FirstMemberOf(manager, 0));
            var stream = new MemoryStream();
            manager.SaveReports(stream);

            OlapManager loaded = NewManager();
            // A fresh stream over the saved bytes starts at position 0, so loading reads the whole
            // document.
            loaded.LoadReports(new MemoryStream(stream.ToArray()));

            // Layout, drill state and both tuple axes must all survive the round trip.
            Assert.Equal(new[] { "Measures", "Product" }, Dimensions(loaded, DataAxisType.Series));
            Assert.True(loaded.IsMemberDrilledDown(FirstMemberOf(loaded, 0)));
            Assert.Equal(Tuples(manager, 0), Tuples(loaded, 0));
            Assert.Equal(Tuples(manager, 1), Tuples(loaded, 1));
        }

        [Fact]
        public void AFileOfAnotherKindLeavesTheReportsAsTheyAre()
        {
            OlapManager manager = NewManager();
            // A document with another root is rejected, and the single default report is kept.
            Assert.Throws<FormatException>(() => manager.LoadReports(new MemoryStream(Encoding.UTF8.GetBytes("<reports/>"))));
            Assert.Equal(1, manager.OlapReports.Count);
        }

        [Fact]
        public void AFileWithAReportOfAnotherKindLeavesTheEventsOn()
        {
            OlapManager manager = NewManager();
            var stream = new MemoryStream();
            manager.SaveReports(stream);
            // The saved root is olap-reports. An unknown element appended inside it makes loading
            // fail after the known reports were read. The manager must still raise events
            // afterwards.
            string reports = Encoding.UTF8.GetString(stream.ToArray()).Replace("</olap-reports>", "<report-of-another-kind /></olap-reports>");
            Assert.Throws<FormatException>(() => manager.LoadReports(new MemoryStream(Encoding.UTF8.GetBytes(reports))));

            int changes = 0;
            manager.CellSetChanged += (s, e) => changes++;
            manager.AddAxisDimensionDescriptor(DataAxisType.Slicer, new DimensionDescriptor("Store"));
            Assert.Equal(1, changes);
        }

        [Fact]
        public void AddsRenamesDeletesRevertsAndSwitchesReports()
        {
            OlapManager manager = NewManager();
            OlapReport first = manager.CurrentOlapReport;
            int listChanges = 0;
            manager.OlapReportsChanged += (s, e) => listChanges++;

            // A report naming only a cube gets the default layout once made current.
            var second = new OlapReport { Name = "Second", CubeName = "Sales" };
            manager.OlapReports.Add(second);
            manager.SetCurrentOlapReport(second);
            Assert.Equal(new[] { "Time" }, Dimensions(manager, DataAxisType.Categorical));
            second.Name = "Renamed";
            // Renaming in place keeps the same instance findable under the new name.
            Assert.Same(second, manager.OlapReports.FindByName("Renamed"));

            manager.AddAxisDimensionDescriptor(DataAxisType.Categorical, new DimensionDescriptor("Store"));
            // Reverting drops the added Store dimension but keeps the report's name, its instance
            // and its position in the list.
            manager.RevertToOriginalReport();
            Assert.Equal(new[] { "Time" }, Dimensions(manager, DataAxisType.Categorical));
            Assert.Equal("Renamed", manager.CurrentOlapReport.Name);
            Assert.Same(manager.CurrentOlapReport, manager.OlapReports[1]);

            manager.OlapReports.Remove(manager.CurrentOlapReport);
            // After removing the current report, the test switches explicitly to the remaining
            // one.
            manager.SetCurrentOlapReport(manager.OlapReports[0]);
            Assert.Same(first, manager.CurrentOlapReport);
            Assert.Equal(1, manager.OlapReports.Count);
            // The test expects exactly three OlapReportsChanged events across the steps above.
            Assert.Equal(3, listChanges);
        }

        [Fact]
        public void DataTitleTellsTheSortingAndFiltering()
        {
            OlapManager manager = NewManager();
            MemberSortingAndFiltering rules = manager.GetAxisDescriptor(DataAxisType.Categorical).SortingAndFiltering;
            // One measure serves all three rules, so every title part ends with or mentions
            // Amount.
            rules.SortMeasure = rules.FilterMeasure = rules.FilterTopBottomMeasure = "[Measures].[Amount]";
            rules.SortOrder = MemberSortOrder.Descending;
            rules.FilterCondition = FilterCondition.Between;
            rules.FilterValue = 10;
            rules.FilterValue2 = 500;
            rules.FilterTopBottomType = FilterTopBottomType.Top;
            rules.FilterTopBottomValue = 3;
            rules.FilterTopBottomValueType = FilterTopBottomValueType.Percent;

            // Each brace placeholder is replaced by its own part of the title, which is why
            // splitting on '|' yields three parts.
            string[] title = manager.GetDataTitle("{Sorting}|{Filtering}|{FilteringTopBottom}").Split('|');

            Assert.Matches("^Columns .*Descending.* Amount$", title[0]);
            // Between shows both bounds, 10 and 500. Percent shows as 3% in the top/bottom part.
            Assert.Matches("^.*Amount .* 10 .* 500$", title[1]);
            Assert.Matches("^Columns .*3%.* Amount$", title[2]);
            Assert.DoesNotContain("#", string.Concat(title));
        }

        [Fact]
        public void LocalizedStringsAreSavedToTheTranslationFileAndLoadedFromIt()
        {
            // With localization on and UI culture de-DE, the page saves the translation file. It
            // answers with its physical path, built from CultureXmlPath and the current culture.
            string file = site.Runner.Request("save-localization", null);
            Assert.Equal("Translation.de-DE.xml", Path.GetFileName(file));
            XDocument translation = XDocument.Load(file);
            // The edited file stays in the site folder, so the next request loads " per " as the
            // title's joining text.
            translation.Descendants("OlapManagerStrings").Single().SetAttributeValue("DataTitleByText", " per ");
            translation.Save(file);

            Assert.Equal("Amount per Time", site.Runner.Request("localized", null));
        }

        [Fact]
        public void AddsGetsAndDeletesKpiImages()
        {
            OlapManager manager = NewManager();
            // Ranges [0, 1] and [-1, 0] share the bound 0.
            manager.AddKpiImage("Margin", "Traffic Light", 0, 1, "green.gif");
            manager.AddKpiImage("Margin", "Traffic Light", -1, 0, "red.gif");

            // The KPI and image-set names match without regard to case.
            Assert.Equal("green.gif", manager.GetKpiImage("margin", "traffic light", 0.5m));
            // values out of every range take the nearest range
            Assert.Equal("green.gif", manager.GetKpiImage("Margin", "Traffic Light", 5m));
            Assert.Equal("red.gif", manager.GetKpiImage("Margin", "Traffic Light", -5m));
            manager.DeleteKpiImage("Margin", "Traffic Light", 0, 1);
            // With the [0, 1] range gone, 0.5 falls to the remaining range, the nearest one.
            Assert.Equal("red.gif", manager.GetKpiImage("Margin", "Traffic Light", 0.5m));
            manager.DeleteKpiImages("Margin", "Traffic Light");
            // With no ranges left, the lookup yields an empty string.
            Assert.Equal("", manager.GetKpiImage("Margin", "Traffic Light", 0.5m));
        }

        [Fact]
        public void APostbackAfterTheSessionExpiredTellsSo()
        {
            // This request stores a current view state in SiteRunner, which the "expired" request
            // then posts into a brand-new session.
            site.Runner.Request("first", null);
            Assert.Equal("message shown", site.Runner.Request("expired", null));
        }

        [Fact]
        public void CallbackHubHandsTheActionToARegisteredControlAndReturnsItsContent()
        {
            site.Runner.Request("first", null);
            // The callback payload names the target control, its type and the action. The reply
            // ends with the action and the cube name written by EchoControl.
            string reply = site.Runner.Request("callback", "<controlAction><controlID>echo</controlID><controlIDs>EchoControl</controlIDs><action>hello</action></controlAction>");
            Assert.Equal("0|<OlapControl id=echo>hello:Sales</OlapControl>", reply);
        }
    }

    /// <summary>
    /// An ASP.NET application over a temporary folder whose bin holds the test output, started once for
    /// the tests that need requests, with one browser session.
    /// </summary>
    public sealed class ManagerSite : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each fixture's site folder apart from others.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "olap-manager-site-" + Guid.NewGuid().ToString("N"));
        SiteRunner runner;

        public SiteRunner Runner
        {
            get
            {
                // The site is built on first use, so tests that need no request never copy files
                // or start a host.
                if (runner == null)
                {
                    string output = AppDomain.CurrentDomain.BaseDirectory;
                    foreach (string file in Directory.GetFiles(output, "*", SearchOption.AllDirectories))
                    {
                        // Each output file keeps its relative path under bin, where ASP.NET loads
                        // assemblies for the new application.
                        string target = Path.Combine(folder, "bin", file.Substring(output.Length).TrimStart('/'));
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        File.Copy(file, target);
                    }
                    // Request validation would reject the XML callback argument with its angle
                    // brackets. Event validation is off for the posted view state and callback
                    // fields.
                    File.WriteAllText(Path.Combine(folder, "web.config"), "<configuration><system.web><httpRuntime requestValidationMode=\"2.0\" />"
                        + "<pages validateRequest=\"false\" enableEventValidation=\"false\" /></system.web></configuration>");
                    // CreateApplicationHost starts an application domain rooted at the folder and
                    // returns a proxy to SiteRunner there, which is why SiteRunner derives from
                    // MarshalByRefObject.
                    runner = (SiteRunner)ApplicationHost.CreateApplicationHost(typeof(SiteRunner), "/", folder);
                }
                return runner;
            }
        }

        public void Dispose()
        {
            // Folder cleanup is best effort; an IOException, such as from files still in use, is
            // ignored.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }

    /// <summary>Runs requests of <see cref="ManagerPage"/> in the application; a request with a callback argument posts it back to the manager.</summary>
    public class SiteRunner : MarshalByRefObject
    {
        /// <summary>
        /// One session container is shared by every request in this domain, acting as a single
        /// browser session with a 20-minute timeout.
        /// </summary>
        static readonly HttpSessionStateContainer session = new HttpSessionStateContainer("olap-session", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
        /// <summary>
        /// Holds the view state from the last response that had one. The next postback sends it.
        /// </summary>
        static string viewState = "";

        /// <summary>
        /// A null lease keeps the remoting proxy alive for the whole test run.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        public string Request(string scenario, string callbackArgument)
        {
            // "expired" posts only the view state. A null callback argument means a GET. Otherwise
            // the view state and the callback fields for the control with ID manager are posted.
            string form = scenario == "expired" ? "__VIEWSTATE=" + HttpUtility.UrlEncode(viewState)
                : callbackArgument == null ? null
                : "__VIEWSTATE=" + HttpUtility.UrlEncode(viewState) + "&__CALLBACKID=manager&__CALLBACKPARAM=" + HttpUtility.UrlEncode(callbackArgument);
            var output = new StringWriter();
            // The page reads the scenario from this query string.
            var context = new HttpContext(new FormRequest("scenario=" + scenario, form, output));
            // a postback in a new session finds no saved state
            SessionStateUtility.AddHttpSessionStateToContext(context, scenario == "expired" ? new HttpSessionStateContainer("new-session",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false) : session);
            // Code that reads HttpContext.Current during the request sees this context. It is
            // cleared in the finally block.
            HttpContext.Current = context;
            // ManagerPage.OnInit sets de-DE as the UI culture on this thread, so the original is
            // saved here and restored afterwards.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            var page = new ManagerPage();
            try
            {
                page.ProcessRequest(context);
                // Flushing pushes the rendered page or callback reply into the StringWriter before
                // it is read.
                context.Response.Flush();
            }
            finally
            {
                HttpContext.Current = null;
                System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
            }
            Match field = Regex.Match(output.ToString(), "id=\"__VIEWSTATE\" value=\"([^\"]*)\"");
            // Responses without the field, such as callback replies, keep the previous view state.
            if (field.Success)
                viewState = field.Groups[1].Value;
            if (scenario == "expired")
                return output.ToString().Contains(page.Result) ? "message shown" : "no message";
            // GET scenarios answer with the page's Result; postbacks answer with the raw response
            // text.
            return form == null ? page.Result : output.ToString();
        }

        class FormRequest : SimpleWorkerRequest
        {
            readonly byte[] body;
            public FormRequest(string query, string form, TextWriter output) : base("Default.aspx", query, output)
            {
                // A null body makes the request a GET; any form text makes it a POST.
                body = form == null ? null : Encoding.UTF8.GetBytes(form);
            }
            public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
            public override string GetKnownRequestHeader(int index)
            {
                // Form content type and length let ASP.NET parse the preloaded body into
                // Request.Form.
                if (body != null && index == HeaderContentType) return "application/x-www-form-urlencoded";
                if (body != null && index == HeaderContentLength) return body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }
            public override byte[] GetPreloadedEntityBody() { return body; }
            /// <summary>
            /// The body is always reported as fully preloaded, so ASP.NET reads it only from
            /// GetPreloadedEntityBody.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        }
    }

    /// <summary>A page with the provider, the manager and a control registered with the manager's callbacks.</summary>
    public class ManagerPage : Page
    {
        /// <summary>
        /// SiteRunner reads this after ProcessRequest returns.
        /// </summary>
        public string Result;
        OlapManager manager;
        readonly EchoControl echo = new EchoControl { ID = "echo" };

        protected override void OnInit(EventArgs e)
        {
            // Controls are built in OnInit so they exist before view state and postback data are
            // applied.
            var form = new HtmlForm { ID = "form1" };
            Controls.Add(form);
            form.Controls.Add(new AdomdNetDataProvider { ID = "provider", ConnectionString = "Data Source=localhost; Catalog=SalesSample" });
            manager = new OlapManager { ID = "manager", DataProviderID = "provider" };
            // The culture is set before the manager joins the page. "first" turns localization off
            // so names come back untranslated for its exact-match assert.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");
            manager.LocalizationManager.Enabled = Request.QueryString["scenario"] != "first";
            form.Controls.Add(manager);
            form.Controls.Add(echo);
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Registration happens on every request, including callbacks, so the manager can hand
            // a callback action to the echo control.
            manager.RegisterCallBackControl(echo);
        }

        protected override void OnPreRenderComplete(EventArgs e)
        {
            base.OnPreRenderComplete(e);
            switch (Request.QueryString["scenario"])
            {
                case "first":
                    // The answer is built from the cube name, the name and level of each dimension
                    // on the first two axis descriptors, and the tuples of axes 0 and 1, joined by
                    // '|'.
                    Result = string.Join("|", new[] { manager.CurrentCubeName }
                        .Concat(manager.CurrentOlapReport.AxisDescriptors.Take(2).Select(a => string.Join(",", a.Dimensions.Cast<DimensionDescriptor>().Select(d => d.DimensionName + ":" + d.LevelName))))
                        .Concat(new[] { 0, 1 }.Select(axis => string.Join(",", OlapManagerTests.Tuples(manager, axis)))));
                    break;
                case "save-localization":
                    manager.LocalizationManager.Save();
                    // MapPath turns the culture-specific relative path into the physical file the
                    // test then edits.
                    Result = Server.MapPath(string.Format(manager.LocalizationManager.CultureXmlPath, manager.LocalizationManager.CurrentCulture));
                    break;
                case "localized":
                    Result = manager.GetDataTitle();
                    break;
                case "expired":
                    // Session.Timeout comes from the new session container built for this
                    // scenario.
                    Result = string.Format(manager.Messages.SessionExpired, Session.Timeout);
                    break;
            }
        }
    }

    /// <summary>Takes the action of a callback and writes it back with the manager's cube.</summary>
    public class EchoControl : WebControl, IOlapCallbackHandler, IPostBackEventHandler
    {
        /// <summary>
        /// Set by RaisePostBackEvent from the manager's callback handling, then written out on the
        /// same request.
        /// </summary>
        string action = "";
        public void RaisePostBackEvent(string eventArgument) { action = eventArgument; }
        public void PopulateCallbackContent(HtmlTextWriter output, string contentType)
        {
            // The manager is found by ID through the parent form, so the reply carries its current
            // cube.
            output.Write(action + ":" + ((OlapManager)Parent.FindControl("manager")).CurrentCubeName);
        }
    }
}
