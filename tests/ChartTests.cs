/*
 * Tests the OLAP chart end to end: page rendering, the image handler, chart types, view paging,
 * pie layout, appearance export, financial formulas and image saving. ChartRunner builds an
 * HttpContext by hand and runs ChartPage, which wires a provider, a manager and a chart by control
 * ID. It then records the cell set and the series the chart made into a ChartResult and sends the
 * image query to ChartHttpHandler. HttpContext.Current is set only while the page runs. Other
 * tests bind an OlapChart directly to a manager's current cell set and read the saved PNG pixel by
 * pixel through BarHeights.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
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
using Dundas.Olap.Data;
using Dundas.Olap.Data.AdomdNet;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls;
using Xunit;

namespace Dundas.Olap.Tests
{
    /// <summary>
    /// The OLAP chart's jobs: a chart on a page with the ADOMD.NET provider and an OLAP manager over the
    /// sample catalog draws the cell set into the image its handler serves.
    /// </summary>
    public class ChartTests : IClassFixture<ControlsSite>
    {
        readonly ControlsSite site;
        public ChartTests(ControlsSite site) { this.site = site; }

        [Fact]
        public void ChartDrawsOneSeriesPerRowTupleWithBarsAsHighAsTheCells()
        {
            // Render runs the page and the image handler inside the site fixture and returns a
            // copy of the result.
            ChartResult result = site.Start<ChartRunner>().Render();

            // Series names must equal the row tuples' member captions joined with ", ", in row
            // order.
            Assert.Equal(result.Tuples, result.SeriesNames);
            Assert.Equal(result.Categories, result.Labels);
            using (var png = new Bitmap(new MemoryStream(result.Png)))
            {
                // the bars of a series are the column runs of its colour; their heights follow the cells by one scale
                double[] heights = result.Colors.SelectMany(color => BarHeights(png, color)).ToArray();
                double[] values = result.Values.SelectMany(v => v).ToArray();
                Assert.Equal(values.Length, heights.Length);
                // One scale taken from the tallest bar and the largest cell, e.g. 200px for 50
                // gives 4px per unit, so a cell of 30 must draw a bar within 2px of 120px.
                double scale = heights.Max() / values.Max();
                Assert.All(values.Zip(heights, (v, h) => Math.Abs(v * scale - h)), error => Assert.True(error <= 2, "bar off its cell by " + error + "px"));
                // Rules out a chart where every bar came out the same height.
                Assert.True(heights.Distinct().Count() > 1);
            }
        }

        [Fact]
        public void EachRegisteredChartTypeDrawsTheSampleData()
        {
            OlapManager manager = OlapManagerTests.NewManager();
            // Drilling into Time gives the series several points to draw.
            manager.DrillDownLevel("Time");
            var registry = new Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry();
            // the product's chart types are registered beside the plain ones
            Assert.Subset(new HashSet<string>(registry.bub.Values.Cast<object>().Select(t => t.GetType().Name)), new HashSet<string> { "BarChartType", "ColumnChartType",
                "RadarChartType", "StackedRadarChartType", "RenkoChartType", "CandleStickChartType", "PercentStackedSeries", "LineSeriesRenderer" });
            var drawn = new Dictionary<string, int>();
            // Each registered type gets a fresh chart bound to the same manager, so one type's
            // settings never carry into the next.
            foreach (string name in registry.bub.Keys)
            {
                var chart = new OlapChart { Width = 400, Height = 300, OlapManager = manager };
                chart.OlapDataBind(manager.GetCurrentData());
                chart.Legend.Enabled = false;
                Series series = chart.Series[0];
                series.ChartType = name;
                // the price types read high, low, open and close: each point holds them from its quarter to the next
                series.YValuesPerPoint = 4;
                // Amounts are read from the first Y value before the loop below overwrites every
                // point with four values.
                double[] amounts = series.Points.Cast<DataPoint>().Select(p => p.YValues[0]).ToArray();
                for (int i = 0; i < amounts.Length; i++)
                {
                    // The last point has no next quarter, so the index is clamped and its open
                    // equals its close; for amounts 5 then 8 the first point becomes high 8, low
                    // 5, open 5, close 8.
                    double open = amounts[i], close = amounts[Math.Min(i + 1, amounts.Length - 1)];
                    series.Points[i].YValues = new[] { Math.Max(open, close), Math.Min(open, close), open, close };
                }
                var stream = new MemoryStream();
                chart.Save(stream);
                // pixels in (or near, where lines are smoothed) the colours of the series and its points
                Color[] colors = series.Points.Cast<DataPoint>().Select(p => p.Color).Concat(new[] { series.Color }).Where(c => !c.IsEmpty).ToArray();
                // Near means the summed R, G and B differences are under 60, which lets smoothed
                // edges count. On a 400×300 image all 120000 pixels are scanned.
                using (var png = new Bitmap(stream))
                    drawn[name] = Enumerable.Range(0, png.Width * png.Height).Select(i => png.GetPixel(i % png.Width, i / png.Width))
                        .Count(p => colors.Any(c => Math.Abs(c.R - p.R) + Math.Abs(c.G - p.G) + Math.Abs(c.B - p.B) < 60));
            }
            // A type passes with more than 50 matching pixels.
            Assert.All(drawn, type => Assert.True(type.Value > 50, type.Key + " drew " + type.Value + " pixels of its series"));
        }

        [Fact]
        public void AViewPastTheEndOfNewDataStartsOverAtTheFirstCategory()
        {
            OlapManager manager = OlapManagerTests.NewManager();
            // Products go on the series axis, and both Product and Time are drilled so there are
            // more points than the view shows.
            manager.AddAxisDimensionDescriptor(DataAxisType.Series, new DimensionDescriptor("Product"));
            manager.DrillDownLevel("Product");
            manager.DrillDownLevel("Time");
            var chart = new OlapChart { OlapManager = manager };
            chart.OlapDataBind(manager.GetCurrentData());
            AxisDataView view = chart.ChartAreas[0].AxisX.View;
            // five subcategories over eight quarters page the view by three of the sixteen points in view
            Assert.Equal(new[] { 0d, 3d }, new[] { view.Position, view.Size });

            // Moves the view well past the last point before binding again.
            view.Position = 20;
            chart.OlapDataBind(manager.GetCurrentData());

            // Rebinding puts the view back at the first category and keeps the page size of three.
            Assert.Equal(new[] { 0d, 3d }, new[] { view.Position, view.Size });
        }

        [Fact]
        public void PieChartsGetAnAreaPerSeriesAndALegendOfTheCategoriesInTheirSliceColours()
        {
            OlapManager manager = OlapManagerTests.NewManager();
            manager.AddAxisDimensionDescriptor(DataAxisType.Series, new DimensionDescriptor("Product"));
            var chart = new OlapChart { OlapManager = manager };
            chart.OlapDataBind(manager.GetCurrentData());
            // The chart type changes only after a first bind. The second bind below is what lays
            // the chart out for pies.
            foreach (Series series in chart.Series) series.ChartType = "Pie";

            chart.OlapDataBind(manager.GetCurrentData());
            chart.Save(new MemoryStream());

            // With two series each pie gets its own chart area, so the chart has two areas and two
            // distinct area names among the series.
            Assert.Equal(new[] { 2, 2 }, new[] { chart.ChartAreas.Count, chart.Series.Cast<Series>().Select(s => s.ChartArea).Distinct().Count() });
            Color[] slices = chart.Series[0].Points.Cast<DataPoint>().Select(p => p.Color).ToArray();
            // Legend items are built one per slice of the first series, in point order and with
            // the same colour.
            Assert.Equal(slices, chart.Legend.CustomItems.Cast<LegendItem>().Select(i => i.Color));
            // No two slices share a colour.
            Assert.Equal(slices.Length, slices.Distinct().Count());
        }

        [Fact]
        public void SaveAppearanceSendsTheSeriesAndAreaAppearanceAsAnXmlAttachment()
        {
            // The reply holds the response headers, the body, the series count, the series colours
            // as HTML colours and the name=legend pairs, in that order.
            string[] reply = site.Start<ChartRunner>().Command("SaveAppearance");
            Assert.Contains("attachment;filename=chart.xml", reply[0]);
            var chart = System.Xml.Linq.XElement.Parse(reply[1]);
            var series = chart.Element("Series").Elements("Series").ToArray();
            // the appearance of each series and area, no names (a template) and no data
            Assert.Equal(int.Parse(reply[2]), series.Length);
            // Colours are compared in HTML form, in series order, against what the page's chart
            // held after the command ran.
            Assert.Equal(reply[3], string.Join(";", series.Select(e => (string)e.Attribute("Color"))));
            Assert.Null(series[0].Attribute("Name"));
            Assert.Empty(chart.Descendants("DataPoint"));
            // the axes' own settings, not the range the painter computed
            var axisY = chart.Element("ChartAreas").Element("ChartArea").Element("AxisY");
            Assert.NotNull(axisY);
            // An axis maximum in the export would carry the computed range instead of the axis's
            // own setting.
            Assert.Null(axisY.Attribute("Maximum"));
        }

        [Fact]
        public void MovingAverageAddsTheFormulasSeriesOfTheFirstSeriesWithItsLegendText()
        {
            // Element four of the reply is the name=legend list after the command has run.
            string[] series = site.Start<ChartRunner>().Command("MovingAverage")[4].Split(';');
            Assert.Equal(3, series.Length);
            // The added series is third, after the two product series, and its legend text names
            // the source series.
            Assert.Equal("Amount, Bikes_MovingAverage=Moving Average (Amount, Bikes)", series[2]);
        }

        [Fact]
        public void OscillatorIsTheFastAverageLessTheSlowOneInPercentOfTheSlowOne()
        {
            var chart = new Chart();
            Series prices = new Series("Prices");
            chart.Series.Add(prices);
            // Twelve points whose values are the squares of 1 to 12.
            for (int i = 1; i <= 12; i++) prices.Points.Add(new DataPoint(i, i * i));
            chart.DataManipulator.Formula("Oscillator", "3,10,true", "Prices", "Out");
            // the last point: the fast average of the squares of 10 to 12 against the slow one of 3 to 12
            double fast = (100 + 121 + 144) / 3.0, slow = Enumerable.Range(3, 10).Sum(i => i * i) / 10.0;
            // With a slow period of 10 the output has 12 − 10 + 1 = 3 points, so index 2 is the
            // last. Here fast = 365/3 ≈ 121.67 and slow = 645/10 = 64.5, giving about 88.63%.
            Assert.Equal((fast - slow) / slow * 100, chart.Series["Out"].Points[2].YValues[0], 6);
        }

        [Fact]
        public void PercentagePriceOscillatorIsTheFastAverageLessTheSlowOneInPercentOfTheSlowOne()
        {
            var chart = new Chart();
            Series prices = new Series("Prices");
            chart.Series.Add(prices);
            // Prices on the straight line y = x.
            for (int i = 1; i <= 12; i++) prices.Points.Add(new DataPoint(i, i));
            chart.DataManipulator.Formula("PPO", "3,10", "Prices", "Out");
            // on a straight line each exponential average lags the price by half its period less one
            double fast = 12 - 1, slow = 12 - 4.5;
            // At x = 12 the fast average is 11 and the slow one 7.5, so the expected value is
            // 3.5/7.5 × 100 ≈ 46.67%.
            Assert.Equal((fast - slow) / slow * 100, chart.Series["Out"].Points[2].YValues[0], 6);
        }

        [Fact]
        public void CommodityChannelIndexIsTheTypicalPriceLessItsAverageInUnitsOfItsMeanDeviation()
        {
            var chart = new Chart();
            Series prices = new Series("Prices");
            chart.Series.Add(prices);
            // high, low and close: the typical price climbs by one a day
            for (int i = 1; i <= 6; i++) prices.Points.Add(new DataPoint(i, (i + 1) + "," + (i - 1) + "," + i));
            // The typical price is ((i+1) + (i−1) + i)/3 = i, so with a period of 3 the six days
            // give four outputs.
            chart.DataManipulator.Formula("CCI", "3", "Prices:Y,Prices:Y2,Prices:Y3", "Out");
            // over three days the price is 1 above its average, and the mean deviation is 2/3
            Assert.Equal(new[] { 100.0, 100, 100, 100 }, chart.Series["Out"].Points.Select(p => Math.Round(p.YValues[0], 6)));
        }

        [Fact]
        public void ChartImageDrawsTheChartAtTheGivenResolution()
        {
            OlapManager manager = OlapManagerTests.NewManager();
            var chart = new OlapChart { Width = 400, Height = 300, OlapManager = manager };
            chart.OlapDataBind(manager.GetCurrentData());

            // (SaveIntoMetafile cannot run here: Mono's GDI+ records no metafile and has no metafile comments)
            using (Bitmap image = chart.atv.GetImage(192f))
            {
                // Pixel size stays at the chart's 400×300, and only the stated resolution changes
                // to 192.
                Assert.Equal(new[] { 400f, 300f, 192f }, new[] { image.Width, image.Height, image.HorizontalResolution });
                // Reuses the bar finder with the first series' colour to prove the image holds at
                // least one bar.
                Assert.NotEmpty(BarHeights(image, chart.Series[0].Color.ToArgb()));
            }
        }

        [Fact]
        public void ChartImageThatCannotBeMadeFailsInsteadOfRetryingForever()
        {
            var chart = new OlapChart();
            // A zero width leaves nothing to draw.
            chart.atv.Width = 0;
            chart.atv.Height = 300;
            var drawing = System.Threading.Tasks.Task.Run(() => chart.atv.GetImage(96f));
            // If GetImage kept retrying, Wait would return false after ten seconds without
            // throwing, and Assert.Throws would fail. Only a faulted task throws
            // AggregateException here.
            Assert.Throws<AggregateException>(() => drawing.Wait(10000));
        }

        [Fact]
        public void TemplateOfAChartWithAPopupShadowIsSaved()
        {
            var chart = new OlapChart { UseInternalDialogs = true, MovablePopupShadow = true };
            // A chart using its internal dialogs with a movable popup shadow must still produce a
            // template string.
            Assert.NotEmpty(chart.SaveTemplateIntoString());
        }

        [Fact]
        public void ChartWithoutAManagerBindsACellSetWithPointTooltips()
        {
            var chart = new OlapChart();
            chart.OlapDataBind(OlapManagerTests.NewManager().GetCurrentData());
            // With no manager set the chart binds the given cell set alone, and each point's
            // tooltip starts with the value caption.
            Assert.StartsWith("Value: ", chart.Series[0].Points[0].ToolTip);
        }

        /// <summary>Heights in pixels of the runs of columns (wider than a legend mark) that hold the colour, measured at the middle column of each run.</summary>
        static IEnumerable<double> BarHeights(Bitmap png, int color)
        {
            // Counts the pixels in one column that match the colour exactly, alpha included.
            Func<int, int> count = x => Enumerable.Range(0, png.Height).Count(y => png.GetPixel(x, y).ToArgb() == color);
            for (int x = 0; x < png.Width; x++)
            {
                // Columns with fewer than three matching pixels are not part of a bar.
                if (count(x) < 3) continue;
                int start = x;
                while (x < png.Width && count(x) >= 3) x++;
                // Only runs wider than 12 columns count as bars. A run from x = 100 to 129 (x ends
                // at 130) is 30 wide and is measured at column 115.
                if (x - start > 12) yield return count((start + x) / 2);
            }
        }
    }

    /// <summary>
    /// The SiteServer comes from the "site" collection's fixture, so every class in that collection
    /// shares one running site.
    /// </summary>
    [Collection("site")]
    public class ChartSiteTests
    {
        readonly SiteServer site;
        public ChartSiteTests(SiteServer site) { this.site = site; }

        [Fact]
        public void ChartImageUrlOfTheSiteAnswersWithThePng()
        {
            // Captures the handler path with its query, and the width and height written on the
            // img tag.
            Match img = Regex.Match(site.Get("Default.aspx"), "<img [^>]*src=\"/(OlapChartAxd\\.axd\\?i=[^\"]*)\" width=\"(\\d+)\" height=\"(\\d+)\"");
            Assert.True(img.Success);
            using (var client = new System.Net.WebClient())
            {
                // The src is HTML-encoded in the page, so it is decoded before use and the leading
                // slash stays outside the capture.
                byte[] data = client.DownloadData(site.BaseUrl + HttpUtility.HtmlDecode(img.Groups[1].Value));
                Assert.Equal("image/png", client.ResponseHeaders["Content-Type"]);
                using (var png = new Bitmap(new MemoryStream(data)))
                    Assert.Equal(img.Groups[2].Value + "x" + img.Groups[3].Value, png.Width + "x" + png.Height);
            }
        }
    }

    /// <summary>
    /// Serializable so a copy can be returned from a ChartRunner call made across application
    /// domains.
    /// </summary>
    [Serializable]
    public class ChartResult
    {
        public byte[] Png;
        public string[] Tuples, SeriesNames, Legends, Labels, Categories;
        /// <summary>
        /// ARGB values of the series colours, in series order.
        /// </summary>
        public int[] Colors;
        /// <summary>
        /// Values[row][column]: rows follow axis 1 (series) and columns follow axis 0 (categories).
        /// </summary>
        public double[][] Values;
    }

    /// <summary>Renders a page with the chart and fetches its image through the chart handler, in the application.</summary>
    public class ChartRunner : MarshalByRefObject
    {
        /// <summary>
        /// A null lease means the remoting proxy never expires, however long a test runs.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        public ChartResult Render()
        {
            var html = new StringWriter();
            // The page's HTML goes to this StringWriter, which is later searched for the chart's
            // img tag.
            var context = new HttpContext(new BrowserRequest("", html));
            // Adds an in-process session with a 20-minute timeout, marked new and not read-only,
            // before the page runs.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("chart-session", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // Current is set only for the page request and cleared in the finally block, so a
            // failing page leaves no context behind for the next test.
            HttpContext.Current = context;
            var page = new ChartPage();
            try
            {
                page.ProcessRequest(context);
                context.Response.Flush();
            }
            finally
            {
                HttpContext.Current = null;
            }
            // Takes the first img src in the HTML and decodes entities such as &amp; in its query.
            string src = HttpUtility.HtmlDecode(Regex.Match(html.ToString(), "<img [^>]*src=\"([^\"]*)\"").Groups[1].Value);
            // Only the query after '?' is passed on. If there is no '?', IndexOf returns −1 and
            // the whole src is used.
            var image = new ImageRequest(src.Substring(src.IndexOf('?') + 1));
            var imageContext = new HttpContext(image);
            ((IHttpHandler)new ChartHttpHandler()).ProcessRequest(imageContext);
            // Flushing pushes the handler's bytes through SendResponseFromMemory into
            // ImageRequest.Body.
            imageContext.Response.Flush();
            // Result was filled during the page's Render, and the PNG is added only after the
            // handler has answered.
            page.Result.Png = image.Body.ToArray();
            return page.Result;
        }

        /// <summary>Runs the chart command after the page is drawn: the response's headers, body, the series count and their colours.</summary>
        public string[] Command(string command)
        {
            var html = new StringWriter();
            var request = new CommandRequest(html);
            var context = new HttpContext(request);
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("chart-session", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            var page = new ChartPage { Command = command };
            try
            {
                page.ProcessRequest(context);
                context.Response.Flush();
            }
            finally
            {
                HttpContext.Current = null;
            }
            // The fixed order here is the reply layout the command tests index into. Colours
            // become HTML strings and series names are paired with their legend texts.
            return new[] { request.Headers.ToString(), html.ToString(), page.Result.SeriesNames.Length.ToString(),
                string.Join(";", page.Result.Colors.Select(c => ColorTranslator.ToHtml(Color.FromArgb(c)))),
                string.Join(";", page.Result.SeriesNames.Zip(page.Result.Legends, (n, l) => n + "=" + l)) };
        }

        class CommandRequest : BrowserRequest
        {
            /// <summary>
            /// Headers the worker request does not know, such as the attachment's disposition,
            /// arrive through SendUnknownResponseHeader and are kept one per line.
            /// </summary>
            public readonly StringBuilder Headers = new StringBuilder();
            public CommandRequest(TextWriter output) : base("", output) { }
            public override void SendUnknownResponseHeader(string name, string value) { Headers.Append(name).Append(": ").Append(value).Append('\n'); }
        }

        class ImageRequest : SimpleWorkerRequest
        {
            public readonly MemoryStream Body = new MemoryStream();
            public ImageRequest(string query) : base("OlapChartAxd.axd", query, TextWriter.Null) { }
            /// <summary>
            /// The image body is binary, so it is captured here as bytes and not written to the
            /// TextWriter.Null output.
            /// </summary>
            public override void SendResponseFromMemory(byte[] data, int length) { Body.Write(data, 0, length); }
        }
    }

    /// <summary>A page with the provider, the manager (products on the series axis) and the chart.</summary>
    public class ChartPage : Page
    {
        /// <summary>
        /// Filled during Render, and read by ChartRunner after ProcessRequest returns.
        /// </summary>
        public ChartResult Result;
        public string Command;
        OlapManager manager;
        OlapChart chart;

        /// <summary>
        /// Gives the page a virtual path so it resolves paths as Default.aspx.
        /// </summary>
        public ChartPage() { AppRelativeVirtualPath = "~/Default.aspx"; }

        /// <summary>
        /// The controls are added before base.OnInit so they take part in the whole page life
        /// cycle. The chart finds the manager, and the manager the provider, by ID.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            var form = new HtmlForm { ID = "form1" };
            Controls.Add(form);
            form.Controls.Add(new AdomdNetDataProvider { ID = "provider", ConnectionString = "Data Source=localhost; Catalog=SalesSample" });
            manager = new OlapManager { ID = "manager", DataProviderID = "provider" };
            form.Controls.Add(manager);
            chart = new OlapChart { ID = "chart", OlapManagerID = "manager", Width = 600, Height = 400 };
            form.Controls.Add(chart);
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs after the base pre-render on every request, so each rendering has products on
            // the series axis.
            manager.AddAxisDimensionDescriptor(DataAxisType.Series, new DimensionDescriptor("Product"));
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The command and the result are read only after the base render, when the chart has
            // its series and labels.
            base.Render(writer);
            CellSet data = manager.GetCurrentData();
            // The command is looked up by name and executed with a null first argument and an
            // empty string.
            if (Command != null) chart.UI.Commands.FindCommand(Command).Execute(null, "");
            Result = new ChartResult
            {
                Tuples = data.Axes[1].TupleSet.Cast<Dundas.Olap.Data.Tuple>().Select(t => string.Join(", ", t.Members.Cast<Member>().Select(m => m.Caption))).ToArray(),
                Categories = data.Axes[0].TupleSet.Cast<Dundas.Olap.Data.Tuple>().Select(t => string.Join(", ", t.Members.Cast<Member>().Select(m => m.Caption))).ToArray(),
                SeriesNames = chart.Series.Cast<Series>().Select(s => s.Name).ToArray(),
                Legends = chart.Series.Cast<Series>().Select(s => s.LegendText).ToArray(),
                Colors = chart.Series.Cast<Series>().Select(s => s.Color.ToArgb()).ToArray(),
                Labels = chart.ChartAreas[0].AxisX.CustomLabels.Cast<CustomLabel>().Select(l => l.Text).ToArray(),
                Values = Enumerable.Range(0, data.Axes[1].TupleSet.Count).Select(row => Enumerable.Range(0, data.Axes[0].TupleSet.Count)
                    .Select(col => Convert.ToDouble(data.GetCell(col, row).Value)).ToArray()).ToArray(),
            };
        }
    }
}
