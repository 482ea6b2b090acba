/*
 * Checks that MdxQueryBuilder turns a cube schema, axis descriptors, an optional slicer and paging
 * or expansion state into MDX text. xUnit builds a new instance for each test, so the
 * constructor's axes start fresh each time: columns hold the Measures member Sales, and rows hold
 * the Time dimension at its Year level. Tests may change rows freely. Each test runs the builder
 * and then checks the text with AssertWellFormed and with substring or regex matches. Paging and
 * expansion tests also read the extra set commands the same builder instance produced during
 * GetCommandText.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Dundas.Olap.Data;
using Dundas.Olap.Data.Mdx;
using Xunit;

namespace Dundas.Olap.Tests
{
    public class MdxQueryBuilderTests
    {
        /// <summary>
        /// The rows axis starts with one dimension, Time at level [Time].[Calendar].[Year], so each
        /// expected fragment below is built around that level.
        /// </summary>
        readonly CubeDataSchema schema = DataModelTests.SampleSchema();
        readonly AxisDescriptor columns = new AxisDescriptor();
        readonly AxisDescriptor rows = new AxisDescriptor();
        readonly AxisDescriptorCollection axes = new AxisDescriptorCollection();

        public MdxQueryBuilderTests()
        {
            var measures = new DimensionDescriptor("Measures");
            measures.Members.Add("Sales", "[Measures].[Sales]");
            columns.Dimensions.Add(measures);
            rows.Dimensions.Add(new DimensionDescriptor("Time", "[Time].[Calendar].[Year]"));
            axes.Add(columns);
            axes.Add(rows);
        }

        /// <summary>Brackets, parentheses and braces pair up; text inside [...] is a name.</summary>
        static void AssertWellFormed(string mdx)
        {
            // A ']' directly after a closing ']' is an escaped bracket inside the name, so
            // scanning continues. For "[a]]b]", the first ']' is at 2 and mdx[3] is ']', so i
            // moves to 3 and the next search stops at 5, giving one name. The ++i > 0 test only
            // advances i and is always true.
            var open = new Stack<char>();
            for (int i = 0; i < mdx.Length; i++)
            {
                char c = mdx[i];
                if (c == '[')
                {
                    // IndexOf returns -1 when no ']' is left, so an unterminated name fails here.
                    do { i = mdx.IndexOf(']', i + 1); Assert.True(i > 0, mdx); }
                    while (i + 1 < mdx.Length && mdx[i + 1] == ']' && ++i > 0);
                }
                else if (c == '(' || c == '{') open.Push(c);
                else if (c == ')' || c == '}')
                {
                    // A closer with nothing open, or with the wrong opener on top of the stack,
                    // fails.
                    Assert.True(open.Count > 0 && open.Pop() == (c == ')' ? '(' : '{'), mdx);
                }
            }
            Assert.True(open.Count == 0, mdx);
        }

        [Fact]
        public void WritesLevelsMembersSlicerAndNonEmpty()
        {
            var slicer = new AxisDescriptor();
            var store = new DimensionDescriptor("Store");
            store.Members.Add("USA", "[Store].[USA]");
            slicer.Dimensions.Add(store);

            // The last two arguments are the cube name and whether axes are written with NON
            // EMPTY. Each slicer member lands inside the nested parentheses of the WHERE clause.
            string mdx = new MdxQueryBuilder().GetCommandText(schema, axes, slicer, "Sales", true);

            AssertWellFormed(mdx);
            Assert.StartsWith("SELECT  NON EMPTY ", mdx);
            Assert.Contains("[Measures].[Sales]", mdx);
            Assert.Contains("[Time].[Calendar].[Year]", mdx);
            Assert.EndsWith(" FROM [Sales] WHERE ( ( [Store].[USA] ) )", mdx);
            Assert.DoesNotContain("NON EMPTY", new MdxQueryBuilder().GetCommandText(schema, axes, slicer, "Sales", false));
        }

        [Fact]
        public void TotalsAddTheAllMemberToALevel()
        {
            string withTotals = new MdxQueryBuilder().GetCommandText(schema, axes, null, "Sales", true);
            // UseTotals is on by default, so the first query prepends the level's All member in
            // braces. Turning it off drops it and leaves the level right after NON EMPTY.
            rows.UseTotals = false;
            string withoutTotals = new MdxQueryBuilder().GetCommandText(schema, axes, null, "Sales", true);

            AssertWellFormed(withTotals);
            Assert.Contains("{[Time].[Calendar].[All]}, [Time].[Calendar].[Year]", withTotals);
            Assert.Contains("NON EMPTY {[Time].[Calendar].[Year]", withoutTotals);
            Assert.DoesNotContain("[Time].[Calendar].[All]", withoutTotals);
        }

        [Fact]
        public void WritesFilterBottomAndSortWithInvariantNumbers()
        {
            // All rules go on the rows axis. The expected nesting is Order around BottomPercent
            // around Filter, and Between becomes a >= and <= pair.
            var settings = rows.SortingAndFiltering;
            settings.FilterCondition = FilterCondition.Between;
            settings.FilterMeasure = "[Measures].[Sales]";
            settings.FilterValue = 1234.5;
            settings.FilterValue2 = 5000;
            settings.FilterTopBottomType = FilterTopBottomType.Bottom;
            settings.FilterTopBottomValueType = FilterTopBottomValueType.Percent;
            settings.FilterTopBottomValue = 2.5;
            settings.FilterTopBottomMeasure = "[Measures].[Sales]";
            settings.SortOrder = MemberSortOrder.Descending;
            settings.SortBreaksHierarchy = false;
            settings.SortMeasure = "[Measures].[Sales]";

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma. The asserts still expect 1234.5 and 2.5, so the
            // builder must format numbers without the thread culture. The finally block restores
            // the culture for later tests on this thread.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            string mdx;
            try { mdx = new MdxQueryBuilder().GetCommandText(schema, axes, null, "Sales", false, new CellSetPaging(), null); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }

            AssertWellFormed(mdx);
            Assert.Contains(" Order( BottomPercent( Filter([", mdx);
            Assert.Contains(", ([Measures].[Sales]) >= 1234.5 AND ([Measures].[Sales]) <= 5000)", mdx);
            Assert.Contains(", 2.5, [Measures].[Sales])", mdx);
            Assert.Contains(", ([Measures].[Sales]) , DESC)", mdx);
        }

        [Fact]
        public void PagingCountsAndSkipsToThePage()
        {
            // Page index 2 with size 10 gives 2 × 10 = 20, and the test also expects 11 (one more
            // than the page size). The \b anchors stop them matching inside longer numbers.
            var paging = new CellSetPaging { PageSize = 10, CategoricalPageIndex = 2 };
            var builder = new MdxQueryBuilder();

            string mdx = builder.GetCommandText(schema, axes, null, "Sales", true, paging, new ArrayList());

            AssertWellFormed(mdx);
            Assert.Matches(@"\b20\b", mdx);
            Assert.Matches(@"\b11\b", mdx);
            Assert.NotEmpty(builder.GetCountExpression());
            // Each extra set the builder declares for paging must itself be well-formed MDX.
            Assert.All(builder.GetCreateSetCommand(), set => AssertWellFormed(set.Value));
        }

        [Fact]
        public void ExpandedTupleKeepsChildrenOnItsOwnPath()
        {
            // Rows become a crossjoin of Time and Product, so an expanded tuple names one member
            // of each, joined by a comma, as in the expanded list entry.
            rows.Dimensions.Add(new DimensionDescriptor("Product", "[Product].[Category]"));
            var expanded = new ArrayList { DataModelTests.Year2004 + ",[Product].[Bikes]" };
            var builder = new MdxQueryBuilder();

            builder.GetCommandText(schema, axes, null, "Sales", false, new CellSetPaging(), expanded);

            // Only the rows set subtracts with " - ". Its Filter keeps Bikes' descendants only
            // where the tuple's first member is that year, so the expansion stays on its own path.
            var sets = builder.GetCreateSetCommand().Select(set => set.Value).Where(value => value.Contains(" - ")).ToList();
            string rowSet = Assert.Single(sets);
            AssertWellFormed(rowSet);
            Assert.Contains(" - Filter([", rowSet);
            Assert.Contains("(IsAncestor([Product].[Bikes], [", rowSet);
            Assert.Contains(".Current.Item(0) IS " + DataModelTests.Year2004 + ")", rowSet);
        }
    }
}
