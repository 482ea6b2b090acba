/*
 * Runs the ADOMD.NET data provider against the SalesSample catalog: connecting, listing catalogs
 * and cubes, loading a cube schema, listing paged and sorted members, and executing cell sets with
 * slicers, top filters, measure filters and paging. Tests build axes with Axis and read captions
 * with Captions. Expected cells come from Amount, which sums the sample facts file itself, so the
 * asserts follow the data rather than fixed numbers. Paging totals are read from the CellSetPaging
 * object that the call fills in.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Dundas.Olap.Data;
using Dundas.Olap.Data.AdomdNet;
using Xunit;
using Tuple = Dundas.Olap.Data.Tuple;

namespace Dundas.Olap.Tests
{
    /// <summary>The ADOMD.NET data provider on the sample catalog of the stand-in server.</summary>
    public class AdomdNetProviderTests
    {
        /// <summary>
        /// xUnit creates the class anew for each test, so every test has its own provider and a
        /// Close in one test does not reach another.
        /// </summary>
        readonly AdomdNetDataProvider provider = new AdomdNetDataProvider { ConnectionString = "Data Source=localhost; Catalog=SalesSample" };

        /// <summary>
        /// Builds an axis of one dimension descriptor, using each member string as both key and
        /// value, so "[Store].[Country].&amp;[US]" is keyed by its full unique name.
        /// </summary>
        static AxisDescriptor Axis(string dimension, string level, params string[] members)
        {
            var descriptor = new DimensionDescriptor(dimension, level);
            foreach (string member in members)
                descriptor.Members.Add(member, member);
            var axis = new AxisDescriptor();
            axis.Dimensions.Add(descriptor);
            return axis;
        }

        /// <summary>
        /// A tuple gives the caption of its first member; any other item must be a Member, or the
        /// cast throws.
        /// </summary>
        static string[] Captions(IEnumerable items)
        {
            return items.Cast<object>().Select(o => o is Tuple ? ((Tuple)o).Members[0].Caption : ((Member)o).Caption).ToArray();
        }

        /// <summary>Sum of the sample facts' amounts whose Product, Time and Store keys start with the given prefixes.</summary>
        static double Amount(string product = "", string time = "", string store = "")
        {
            // Reads Data/Sample.xml on every call and sums Amount over the Row elements of its
            // first Cube. Product and Time match by prefix, and an empty prefix matches all rows;
            // store is a comma list of exact Store keys, and an empty list means every store. For
            // example, Amount("1", "2023", "SEA,BOS") sums rows whose Product starts with 1 and
            // whose Time starts with 2023, in SEA or BOS.
            return XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sample.xml")).Root.Element("Cube").Descendants("Row")
                .Where(r => ((string)r.Attribute("Product")).StartsWith(product) && ((string)r.Attribute("Time")).StartsWith(time)
                    && (store.Length == 0 || store.Split(',').Contains((string)r.Attribute("Store"))))
                .Sum(r => (double)r.Attribute("Amount"));
        }

        [Fact]
        public void ConnectsAndListsCatalogsAndCubes()
        {
            // an emptied connection string can be set again
            provider.ConnectionString = "";
            provider.ConnectionString = "Data Source=localhost; Catalog=SalesSample";

            Assert.Equal(new[] { "SalesSample" }, provider.GetAvailableCatalogNames());
            Assert.True(provider.IsConnected);
            Assert.Equal("SalesSample", provider.CatalogName);
            Assert.Equal(new[] { "Sales", "Stock" }, provider.GetCubesInfo().Cast<CubeInfo>().Select(c => c.Name));
        }

        [Fact]
        public void LoadsCubeSchemaWithMeasureGroupCaptionsAndKpis()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");

            Assert.Equal(new[] { "Measures", "Product", "Time", "Store" }, schema.Dimensions.Cast<Dimension>().Select(d => d.Name));
            Assert.Equal(DimensionType.Time, schema.Dimensions.FindByName("Time").DimensionType);
            Assert.Equal(LevelType.TimeQuarters, schema.FindLevelByUniqueName("[Time].[Quarter]").LevelType);
            // the measure group's caption from the measure-groups rowset, not its name
            Assert.Equal(new[] { "Sales", "Sales", "Sales" }, schema.Measures.Cast<Measure>().Select(m => m.GroupName));
            // Single fails unless there is exactly one KPI; its Goal method must name the Cost
            // measure.
            Kpi margin = schema.KPIs.Single();
            Assert.Equal(new[] { "Margin", "[KPIs].[Margin]" }, new[] { margin.Name, margin.UniqueName });
            Assert.Equal("[Measures].[Cost]", margin.Methods.Single(e => e.Name == "Goal").MeasureName);
            Assert.Equal("[Product].[Category].&[1].CHILDREN", schema.NamedSets.Cast<NamedSet>().Single().Expression);
        }

        [Fact]
        public void ListsPagedSortedMembersAndChildrenWithCounts()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");
            Level subcategory = schema.FindLevelByUniqueName("[Product].[Subcategory]");
            Member bikes = provider.GetLevelMembers(schema.FindLevelByUniqueName("[Product].[Category]"))[0];
            // counting opens the connection again after Close
            provider.Close();

            // Both counts run after Close, so each one must reconnect.
            Assert.Equal(5, provider.GetLevelMembersCount(subcategory));
            Assert.Equal(3, provider.GetChildMembersCount(bikes));
            // ascending keeps the hierarchy: Accessories' children first, each group by caption
            Assert.Equal(new[] { "Lights", "Mountain Bikes" }, Captions(provider.GetLevelMembers(subcategory, 1, 2, MemberSortOrder.Ascending)));
            // Descending children are Touring, Road, Mountain Bikes; skipping one gives Road and
            // Mountain Bikes.
            Assert.Equal(new[] { "Road Bikes", "Mountain Bikes" }, Captions(provider.GetChildMembers(bikes, 1, 2, MemberSortOrder.Descending)));
            // members of a time level sort by their value
            Assert.Equal(new[] { "Q3 2024", "Q2 2024" }, Captions(provider.GetLevelMembers(schema.FindLevelByUniqueName("[Time].[Quarter]"), 1, 2, MemberSortOrder.Descending)));
        }

        [Fact]
        public void FindsLevelByUniqueNameMissingFromTheSchema()
        {
            // The schema holds only cube info, so the level has to come from the server.
            var schema = new CubeDataSchema(provider) { CubeInfo = new CubeInfo("Sales", "Sales", "") };

            Level city = provider.GetLevelByUniqueName(schema, "[Store].[City]");

            Assert.Equal(LevelType.GeoCity, city.LevelType);
            Assert.Equal("Store", city.ParentHierarchy.ParentDimension.Name);
            // The fetched level is added to the schema, and a later lookup returns that same
            // instance.
            Assert.Same(city, schema.FindLevelByUniqueName("[Store].[City]"));
        }

        [Fact]
        public void ExecutesTwoAxesWithSlicer()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");
            var axes = new AxisDescriptorCollection();
            axes.Add(Axis("Time", "[Time].[Year]"));
            axes.Add(Axis("Product", "[Product].[Category]"));

            CellSet cellSet = provider.ExecuteCellSet("Sales", schema, false, axes, Axis("Store", "", "[Store].[Country].&[US]"));

            // Both axes start with their All member, so GetCell(1, 1) is 2023 by Bikes (keys
            // starting with 1), and GetCell(0, 2) is Accessories over all periods, hence the empty
            // time prefix.
            Assert.Equal(new[] { "All Periods", "2023", "2024" }, Captions(cellSet.Axes[0].TupleSet));
            Assert.Equal(new[] { "All Products", "Bikes", "Accessories" }, Captions(cellSet.Axes[1].TupleSet));
            Assert.Equal(Amount("1", "2023", "SEA,BOS"), cellSet.GetCell(1, 1).Value);
            Assert.Equal(Amount("2", "2024", "SEA,BOS"), cellSet.GetCell(2, 2).Value);
            Assert.Equal(Amount("2", "", "SEA,BOS"), cellSet.GetCell(0, 2).Value);
        }

        [Fact]
        public void ExecutesTopSortedPageWithCounts()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");
            var axes = new AxisDescriptorCollection();
            axes.Add(Axis("Measures", "", "[Measures].[Amount]"));
            axes.Add(Axis("Product", "[Product].[Subcategory]"));
            // Keeps the three subcategories with the largest Amount and sorts them ascending
            // across parents, so a page of two holds the two smallest of those three.
            MemberSortingAndFiltering rules = axes[1].SortingAndFiltering;
            rules.FilterTopBottomType = FilterTopBottomType.Top;
            rules.FilterTopBottomValue = 3;
            rules.FilterTopBottomMeasure = "[Measures].[Amount]";
            rules.SortOrder = MemberSortOrder.Ascending;
            rules.SortBreaksHierarchy = true;
            rules.SortMeasure = "[Measures].[Amount]";
            var paging = new CellSetPaging { PageSize = 2 };

            CellSet cellSet = provider.ExecuteCellSet("Sales", schema, true, axes, Axis("Time", "", "[Time].[Year].&[2023]"), paging, new ArrayList());

            // Ranks the five subcategory keys by their 2023 amount, keeps three and reorders them
            // ascending; top3[0] and top3[1] fill the page, and top3[2] is left off it.
            var top3 = new[] { "11", "12", "13", "21", "22" }.Select(k => new { k, v = Amount(k, "2023") }).OrderByDescending(x => x.v).Take(3).OrderBy(x => x.v).ToArray();
            Assert.Same(cellSet, provider.CurrentCellSet);
            // The series count is axis 1 after filtering, three tuples, while the axis itself
            // holds only the page of two.
            Assert.Equal(3, paging.CellSetSize.SeriesCellSetCount);
            Assert.Equal(2, cellSet.Axes[1].TupleSet.Count);
            Assert.Equal("[Product].[Subcategory].&[" + top3[2].k + "]", cellSet.Axes[1].LastTuple.Members[0].UniqueName);
            Assert.Equal(new object[] { top3[0].v, top3[1].v }, new[] { cellSet.GetCell(0, 0).Value, cellSet.GetCell(0, 1).Value });
        }

        [Fact]
        public void ExecutesUnpagedAfterAPagedQuery()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");
            var axes = new AxisDescriptorCollection { Axis("Time", "[Time].[Year]"), Axis("Product", "[Product].[Subcategory]") };
            var paging = new CellSetPaging { PageSize = 2 };
            provider.ExecuteCellSet("Sales", schema, false, axes, null, paging, new ArrayList());
            // a query without paging after it keeps all of its tuples, the All member and the five subcategories
            Assert.Equal(6, provider.ExecuteCellSet("Sales", schema, false, axes, null, true).Axes[1].TupleSet.Count);

            // paging off sends no count query (the paged one named sets that are dropped by now)
            paging.PageSize = 0;
            // Five tuples are expected, one fewer than the six the overload without paging
            // returned above.
            CellSet cellSet = provider.ExecuteCellSet("Sales", schema, false, axes, null, paging, new ArrayList());

            Assert.Equal(5, cellSet.Axes[1].TupleSet.Count);
        }

        [Fact]
        public void ExecutesOnePagedAxis()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");
            var paging = new CellSetPaging { PageSize = 4 };

            // the count cell set holds one cell when one axis is paged
            CellSet cellSet = provider.ExecuteCellSet("Sales", schema, false, new AxisDescriptorCollection { Axis("Time", "[Time].[Quarter]") }, null, paging, new ArrayList());

            // Page size 4 leaves four of the eight tuples on the axis; with one axis, the total is
            // reported as CategoricalCellSetCount.
            Assert.Equal(4, cellSet.Axes[0].TupleSet.Count);
            Assert.Equal(8, paging.CellSetSize.CategoricalCellSetCount);
        }

        [Fact]
        public void ExecutesOneFilteredNonEmptyAxis()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");
            var axes = new AxisDescriptorCollection();
            axes.Add(Axis("Store", "[Store].[City]"));
            MemberSortingAndFiltering rules = axes[0].SortingAndFiltering;
            rules.FilterCondition = FilterCondition.GreaterThan;
            rules.FilterMeasure = "[Measures].[Amount]";
            // The threshold is Berlin's amount over all time, and the filter is strictly greater,
            // so Berlin itself drops out.
            rules.FilterValue = Amount(store: "BER");

            // one axis with non-empty cells: three sets to create, the last one the axis itself
            CellSet cellSet = provider.ExecuteCellSet("Sales", schema, true, axes, null, new CellSetPaging(), new ArrayList());

            // With one axis, GetCell takes a single position, so position 1 is Boston.
            Assert.Equal(new[] { "Seattle", "Boston" }, Captions(cellSet.Axes[0].TupleSet));
            Assert.Equal(Amount(store: "BOS"), cellSet.GetCell(1).Value);
        }

        [Fact]
        public void WrongCubeNameGivesTheProvidersError()
        {
            // An unknown cube surfaces as InvalidOperationException whose message starts with this
            // text.
            var e = Assert.Throws<InvalidOperationException>(() => provider.GetDataSchema("Nope"));
            Assert.StartsWith("Cannot find the specified cube Nope", e.Message);
        }
    }
}
