using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web.UI.WebControls;
using Dundas.Olap.Data.AdomdNet;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls;
using Xunit;

namespace Dundas.Olap.Tests
{
    /// <summary>
    /// Design-time jobs that run without a page designer: the type converters of the property
    /// grid and the UI type editors, through a stand-in grid context and editor service.
    /// </summary>
    public class DesignTimeTests
    {
        static Chart NewChart()
        {
            Chart chart = new Chart();
            chart.ChartAreas.Add(new ChartArea("Main"));
            chart.ChartAreas.Add(new ChartArea("Second"));
            chart.Legends.Add(new Legend("Side"));
            Series series = new Series("Sales", 2) { ChartArea = "Main" };
            chart.Series.Add(series);
            series.Points.Add(new DataPoint(1.0, 3.0));
            return chart;
        }

        /// <summary>Runs a step under a culture whose decimal separator is a comma.</summary>
        static T UnderCommaCulture<T>(Func<T> step)
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { return step(); }
            finally { Thread.CurrentThread.CurrentCulture = saved; }
        }

        public static IEnumerable<object[]> TextCases()
        {
            Chart chart = NewChart();
            Series dates = new Series("Dates") { XValueType = ChartValueTypes.DateTime };
            chart.Series.Add(dates);
            dates.Points.Add(new DataPoint(new DateTime(2024, 3, 5, 14, 30, 0).ToOADate(), 2.0));
            FontInfo font = new Style().Font;
            font.Name = "Arial";
            font.Size = FontUnit.Parse("10.5pt", CultureInfo.InvariantCulture);
            font.Bold = true;
            yield return new object[] { "ChartCommands.RectangleFConverter", chart, new RectangleF(1.5f, 2f, 10.25f, 20f), "1.5,2,10.25,20" };
            yield return new object[] { "ChartCommands.FloatArrayConverter", chart, new[] { 1.5f, 2f }, "1.5,2" };
            yield return new object[] { "ChartCommands.ElementPositionConverter", chart, new ElementPosition(1.5f, 2f, 10.25f, 20f), "1.5,2,10.25,20" };
            yield return new object[] { "ChartCommands.FontInfoConverter", chart, font, null };
            yield return new object[] { "ChartCommands.YValuesConverter", dates.Points[0], new[] { 1.5, 2.0 }, "1.5,2" };
            yield return new object[] { "ChartCommands.XValueConverter", dates.Points[0], dates.Points[0].XValue, null };
            yield return new object[] { "ChartCommands.ColorArrayConverter", chart, new[] { Color.Red, Color.Blue }, "Red; Blue" };
            yield return new object[] { "Dundas.Charting.WebControl.Design.AxisIntervalValueConverter", chart, 2.5, null };
            yield return new object[] { "Dundas.Charting.WebControl.Design.AxisElementIntervalValueConverter", chart, double.NaN, null };
        }

        /// <summary>
        /// Each converter writes text that it reads back to the same value, under a comma-decimal
        /// culture too; where the grid persists the text, it is the invariant form.
        /// </summary>
        [Theory]
        [MemberData(nameof(TextCases))]
        public void ConverterReadsBackTheTextItWrites(string converterName, object instance, object value, string expected)
        {
            TypeConverter converter = DesignHost.Make<TypeConverter>(converterName);
            DesignHost grid = new DesignHost { Instance = instance };
            Assert.True(converter.CanConvertFrom(grid, typeof(string)));
            Assert.True(converter.CanConvertTo(grid, typeof(string)));
            string[] texts = UnderCommaCulture(() =>
            {
                string text = converter.ConvertToString(grid, value);
                object back = converter.ConvertFromString(grid, text);
                return new[] { text, converter.ConvertToString(grid, back) };
            });
            if (expected != null)
                Assert.Equal(expected, texts[0]);
            Assert.Equal(texts[0], texts[1]);
        }
        static string[] StandardValues(string converterName, DesignHost grid)
        {
            return DesignHost.Make<TypeConverter>(converterName).GetStandardValues(grid).Cast<object>().Select(Convert.ToString).ToArray();
        }

        /// <summary>The name lists of the chart's elements and of the page's components.</summary>
        [Fact]
        public void NameConvertersListTheChartElementsAndThePageComponents()
        {
            Chart chart = NewChart();
            Series series = chart.Series[0];
            chart.ChartAreas["Main"].AxisY.SubAxes.Add(new SubAxis { Name = "Right" });
            Container page = new Container();
            page.Add(new OlapManager(), "Manager1");
            page.Add(new AdomdNetDataProvider(), "Provider1");
            page.Add(new OlapChart(), "Chart1");
            page.Add(new System.Data.DataView(), "View1");
            DesignHost grid = new DesignHost { Instance = series, Container = page };

            Assert.Equal(new[] { "Main", "Second" }, StandardValues("ChartCommands.ChartAreaNameConverter", grid));
            Assert.Equal(new[] { "Default", "Side" }, StandardValues("ChartCommands.LegendNameConverter", grid));
            Assert.Equal(new[] { "Sales" }, StandardValues("ChartCommands.SeriesNameConverter", new DesignHost { Instance = new SeriesSource(chart) }));
            string[] types = StandardValues("ChartCommands.ChartTypeConverter", grid);
            Assert.Contains("Column", types);
            Assert.Equal(types.OrderBy(t => t, StringComparer.CurrentCulture), types);
            // a multiple selection of series lists the sub-axes of the first one's axis
            DesignHost subAxis = new DesignHost { Instance = new[] { series }, PropertyDescriptor = TypeDescriptor.CreateProperty(typeof(Series), "YAxisSubAxisName", typeof(string)) };
            Assert.Equal(new[] { "Right" }, StandardValues("ChartCommands.SubAxisNameConverter", subAxis));
            // no page designer: no data source fields, only the unset entry
            Assert.Equal(new[] { "(none)" }, StandardValues("ChartCommands.DataSourceFieldConverter", grid));
            Assert.Equal(new[] { "View1", "(none)" }, StandardValues("ChartCommands.ComponentNameConverter", grid));

            string unset = StandardValues("ManagerSupport.DataProviderNameConverter", new DesignHost { Container = new Container() }).Single();
            Assert.Equal(new[] { "Provider1", unset }, StandardValues("ManagerSupport.DataProviderNameConverter", grid));
            Assert.Equal(new[] { "Provider1", unset }, StandardValues("ChartCommands.DataProviderNameConverter", grid));
            Assert.Equal(new[] { "Manager1", unset }, StandardValues("ChartCommands.OlapManagerNameConverter", grid));
            Assert.Equal(new[] { "Chart1", unset }, StandardValues("ChartCommands.ChartNameConverter", grid));
            Assert.Equal(new[] { "Chart1", unset }, StandardValues("ChartCommands.ChartNameConverter2", grid));
        }

        /// <summary>An object the series name list asks for the series it may bind to.</summary>
        public class SeriesSource
        {
            readonly Chart chart;
            public SeriesSource(Chart chart) { this.chart = chart; }
            public SeriesCollection GetSeriesForBinding(Type type) { return chart.Series; }
        }

        /// <summary>The unset value the ID lists offer is not written into the page's markup.</summary>
        [Fact]
        public void ControlsTreatTheUnsetValueOfTheirListsAsUnset()
        {
            string unset = StandardValues("ChartCommands.OlapManagerNameConverter", new DesignHost { Container = new Container() }).Single();
            Assert.False(new OlapPager { OlapManagerID = unset }.ShouldSerializeOlapManagerID());
            Assert.False(new OlapManager { DataProviderID = unset }.ShouldSerializeDataProviderID());
            OlapClient client = new OlapClient { DataProviderID = unset };
            Assert.False(client.ShouldSerializeDataProviderID());
            Assert.True(new OlapClient { DataProviderID = "Provider1" }.ShouldSerializeDataProviderID());
        }

        /// <summary>
        /// The custom attributes of a series show as one property each, typed and range checked,
        /// stored as invariant text; the whole string reads and writes the series' attributes.
        /// </summary>
        [Fact]
        public void CustomAttributesConverterEditsEachAttributeAndTheWholeString()
        {
            Series series = NewChart().Series[0];
            CustomAttributes attributes = series.CustomAttributesEx;
            TypeConverter converter = TypeDescriptor.GetConverter(attributes);
            DesignHost grid = new DesignHost { Instance = series };
            PropertyDescriptor width = converter.GetProperties(grid, attributes)["PointWidth"];
            UnderCommaCulture(() => { width.SetValue(attributes, 1.5f); return 0; });
            Assert.Equal("1.5", series["PointWidth"]);
            Assert.Equal(1.5f, width.GetValue(attributes));
            Assert.Throws<InvalidOperationException>(() => width.SetValue(attributes, 5f));
            Assert.Contains("PointWidth=1.5", converter.ConvertToString(grid, attributes));
            converter.ConvertFrom(grid, CultureInfo.InvariantCulture, "DrawingStyle=Cylinder");
            Assert.Equal("Cylinder", series["DrawingStyle"]);
        }
    }
}
