/*
 * Runs the ADOMD data provider against the SalesSample catalog through an OLE DB style connection
 * string. It covers connecting and closing, loading and caching a cube schema, listing members and
 * children with counts, and executing paged, sorted and filtered cell sets. It also runs a totals
 * query that leaves the current cell set in place. The comments beside the asserts give the sample
 * amounts and quantities, and the expected cells are traced from those figures.
 */
using System.Collections;
using System.Linq;
using Dundas.Olap.Data;
using Dundas.Olap.Data.Adomd;
using Xunit;

namespace Dundas.Olap.Tests
{
    /// <summary>The ADOMD data provider on the sample catalog of the stand-in server.</summary>
    public class AdomdProviderTests
    {
        /// <summary>
        /// xUnit creates the class for each test, so each test owns this provider; the keys here
        /// are Provider and Initial Catalog.
        /// </summary>
        readonly AdomdDataProvider provider = new AdomdDataProvider { ConnectionString = "Provider=MSOLAP; Data Source=localhost; Initial Catalog=SalesSample" };

        /// <summary>
        /// Keys each member by the text after its last '[' without the closing bracket, so
        /// "[Time].[Year].&amp;[2024]" is keyed 2024, with the full unique name as value.
        /// </summary>
        static AxisDescriptor Axis(string dimension, string level, params string[] members)
        {
            var descriptor = new DimensionDescriptor(dimension, level);
            foreach (string member in members)
                descriptor.Members.Add(member.Substring(member.LastIndexOf('[') + 1).TrimEnd(']'), member);
            var axis = new AxisDescriptor();
            axis.Dimensions.Add(descriptor);
            return axis;
        }

        static string[] Captions(IEnumerable members)
        {
            // Casts every item to Member, so it fits member collections only; tuple axes are read
            // through their first member, as below.
            return members.Cast<Member>().Select(m => m.Caption).ToArray();
        }

        [Fact]
        public void ConnectsAndListsCatalogsAndCubes()
        {
            Assert.Equal(new[] { "SalesSample" }, provider.GetAvailableCatalogNames());
            Assert.True(provider.IsConnected);
            Assert.Equal("SalesSample", provider.CatalogName);
            Assert.Equal(new[] { "Sales", "Stock" }, provider.GetCubesInfo().Cast<CubeInfo>().Select(c => c.Name));

            provider.Close();
            Assert.False(provider.IsConnected);
        }

        [Fact]
        public void LoadsCubeSchema()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");

            Assert.Equal(new[] { "Measures", "Product", "Time", "Store" }, schema.Dimensions.Cast<Dimension>().Select(d => d.Name));
            Assert.Equal(DimensionType.Time, schema.Dimensions.FindByName("Time").DimensionType);
            Measure quantity = schema.Measures.Cast<Measure>().Single(m => m.Name == "Quantity");
            Assert.Equal(new object[] { "[Measures].[Quantity]", 10, "pcs", "Sales" }, new object[] { quantity.UniqueName, quantity.NumericPrecision, quantity.Units, quantity.GroupName });
            // The Product hierarchy has three levels, (All) first.
            Assert.Equal(new[] { "(All)", "Category", "Subcategory" }, schema.FindLevelByUniqueName("[Product].[Subcategory]").ParentHierarchy.Levels.Cast<Level>().Select(l => l.Name));
            Assert.Equal("[Product].[Category].&[1].CHILDREN", schema.NamedSets.Cast<NamedSet>().Single().Expression);
            // A second request for the same cube returns the cached schema; clearing SchemaMap, as
            // a later test does, forces a reload.
            Assert.Same(schema, provider.GetDataSchema("Sales"));
        }

        [Fact]
        public void ListsMembersAndChildrenWithCounts()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");
            Level category = schema.FindLevelByUniqueName("[Product].[Category]");
            Level subcategory = schema.FindLevelByUniqueName("[Product].[Subcategory]");
            Member bikes = provider.GetLevelMembers(category)[0];
            provider.Close();

            // after a reconnect: the count checks the connection, the member's stale reference is replaced
            Assert.Equal(2, provider.GetLevelMembersCount(category));
            Assert.Equal(3, provider.GetChildMembersCount(bikes));
            Assert.Equal(1, bikes.Properties.Count);

            Assert.Equal(new[] { "Bikes", "Accessories" }, Captions(provider.GetLevelMembers(category)));
            // Hierarchy order puts Accessories' Helmets and Lights ahead of any Bikes subcategory;
            // start 0 and count 2 take just those.
            Assert.Equal(new[] { "Helmets", "Lights" }, Captions(provider.GetLevelMembers(subcategory, 0, 2, MemberSortOrder.Ascending)));
            Assert.Equal(new[] { "Mountain Bikes", "Road Bikes", "Touring Bikes" }, Captions(provider.GetChildMembers(bikes)));
            // Descending children run Touring, Road, Mountain Bikes; start 1 and count 2 give Road
            // and Mountain Bikes.
            MemberCollection page = provider.GetChildMembers(bikes, 1, 2, MemberSortOrder.Descending);
            Assert.Equal(new[] { "Road Bikes", "Mountain Bikes" }, Captions(page));
            // Paged members refer to the schema's own level object.
            Assert.Same(subcategory, page[0].ParentLevel);
        }

        [Fact]
        public void ExecutesSortedTopCountPageWithSlicer()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");
            var axes = new AxisDescriptorCollection();
            axes.Add(Axis("Measures", "", "[Measures].[Amount]"));
            axes.Add(Axis("Product", "[Product].[Subcategory]"));
            // Sorting descending with a top 3 filter keeps Helmets 5070, Touring Bikes 3400 and
            // Lights 3390 from the 2024 amounts below, and a page of two takes the first pair.
            MemberSortingAndFiltering rules = axes[1].SortingAndFiltering;
            rules.SortOrder = MemberSortOrder.Descending;
            rules.SortMeasure = "[Measures].[Amount]";
            rules.FilterTopBottomType = FilterTopBottomType.Top;
            rules.FilterTopBottomValue = 3;
            rules.FilterTopBottomMeasure = "[Measures].[Amount]";
            var paging = new CellSetPaging { PageSize = 2 };

            CellSet cellSet = provider.ExecuteCellSet("Sales", schema, true, axes, Axis("Time", "", "[Time].[Year].&[2024]"), paging, new ArrayList());

            // 2024 amounts of the sample facts: Helmets 5070, Touring Bikes 3400, Lights 3390, Mountain Bikes 2170, Road Bikes 330
            Assert.Same(cellSet, provider.CurrentCellSet);
            Assert.Equal(2, cellSet.Axes.Count);
            Assert.Equal(new[] { "Helmets", "Touring Bikes" }, cellSet.Axes[1].TupleSet.Cast<Tuple>().Select(t => t.Members[0].Caption));
            // Lights, the third filtered tuple, lies off the page but is still given as LastTuple.
            Assert.Equal("Lights", cellSet.Axes[1].LastTuple.Members[0].Caption);
            Assert.Equal(new object[] { 5070.0, 3400.0 }, new[] { cellSet.GetCell(0, 0).Value, cellSet.GetCell(0, 1).Value });
            // The series count covers all three filtered tuples of axis 1, not just the page.
            Assert.Equal(3, paging.CellSetSize.SeriesCellSetCount);
            // A tuple's unique string finds that tuple again in the cell set.
            Assert.NotNull(cellSet.GetTupleByUniqueName(cellSet.Axes[1].TupleSet[1].ToUniqueString()));
            // The server lists session sets next to a cube's own sets, so a single named set after
            // the reload means no set created for the query remains.
            provider.SchemaMap.Clear();
            Assert.Single(provider.GetDataSchema("Sales").NamedSets);
        }
    
        [Fact]
        public void PagesOneFilteredAxis()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");
            var axes = new AxisDescriptorCollection();
            axes.Add(Axis("Store", "[Store].[City]"));
            MemberSortingAndFiltering rules = axes[0].SortingAndFiltering;
            rules.FilterCondition = FilterCondition.Between;
            rules.FilterMeasure = "[Measures].[Amount]";
            rules.FilterValue = 3000;
            rules.FilterValue2 = 5500;
            // Between keeps Boston 5050 and Berlin 3855 from the 2023 amounts; page size 1 at
            // index 1 is the second of them, Berlin.
            var paging = new CellSetPaging { PageSize = 1, CategoricalPageIndex = 1 };

            CellSet cellSet = provider.ExecuteCellSet("Sales", schema, true, axes, Axis("Time", "", "[Time].[Year].&[2023]"), paging, new ArrayList());

            // 2023 amounts: Seattle 5960, Boston 5050, Berlin 3855, Munich 2750; Boston and Berlin lie between
            Assert.Equal(2, paging.CellSetSize.CategoricalCellSetCount);
            Assert.Equal("Berlin", cellSet.Axes[0].TupleSet[0].Members[0].Caption);
            // No LastTuple is expected on this last page.
            Assert.Null(cellSet.Axes[0].LastTuple);
            Assert.Equal(3855.0, cellSet.GetCell(0).Value);
        }

        [Fact]
        public void PagedQueryAfterCloseReconnects()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");
            var axes = new AxisDescriptorCollection();
            axes.Add(Axis("Measures", "", "[Measures].[Quantity]"));
            axes.Add(Axis("Time", "[Time].[Year]"));
            provider.ExecuteCellSet("Sales", schema, false, axes, null, new CellSetPaging { PageSize = 2 }, new ArrayList());
            // Closing after a paged query means the same paged query must open the connection
            // again on its own.
            provider.Close();

            CellSet cellSet = provider.ExecuteCellSet("Sales", schema, false, axes, null, new CellSetPaging { PageSize = 2 }, new ArrayList());

            // Cell (0, 0) is the 2023 quantity, 103, so the paged Time axis starts at 2023 rather
            // than at an All member.
            Assert.Equal(103.0, cellSet.GetCell(0, 0).Value);
        }

        [Fact]
        public void TotalsCellSetLeavesTheCurrentOne()
        {
            CubeDataSchema schema = provider.GetDataSchema("Sales");
            var axes = new AxisDescriptorCollection();
            axes.Add(Axis("Measures", "", "[Measures].[Quantity]"));
            axes.Add(Axis("Time", "[Time].[Year]"));
            CellSet current = provider.ExecuteCellSet("Sales", schema, false, axes, null, new CellSetPaging { PageSize = 2 }, new ArrayList());
            axes[1] = Axis("Store", "[Store].[Country]");

            // The trailing false runs a second query without replacing CurrentCellSet.
            CellSet totals = provider.ExecuteCellSet("Sales", schema, false, axes, null, false);

            Assert.Same(current, provider.CurrentCellSet);
            Assert.Equal(2, totals.Axes.Count);
            // quantities: 2023 = 103, 2024 = 76; United States = 95, Germany = 84
            Assert.Equal(new object[] { 103.0, 76.0 }, new[] { current.GetCell(0, 0).Value, current.GetCell(0, 1).Value });
            // Position 0 is All Stores, so United States and Germany sit at 1 and 2, holding 95
            // and 84.
            Assert.Equal("United States", totals.Axes[1].TupleSet[1].Members[0].Caption);
            Assert.Equal(new object[] { 95.0, 84.0 }, new[] { totals.GetCell(0, 1).Value, totals.GetCell(0, 2).Value });

            // the plain query replaces the current cell set, unpaged: All Stores, United States, Germany
            CellSet replaced = provider.ExecuteCellSet("Sales", schema, false, axes, null);
            Assert.Same(replaced, provider.CurrentCellSet);
            // Unpaged, the axis keeps All Stores, giving three tuples.
            Assert.Equal(3, replaced.Axes[1].TupleSet.Count);
        }
    }
}
