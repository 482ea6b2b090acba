/*
 * Tests the OLAP data model without a server. A cube schema is built by hand and queried by name
 * and unique name, and a member collection is checked on unique names with equal hash codes. Axis
 * descriptors are written to XML, reloaded and cloned, sort and filter settings are checked
 * against the schema's measures, and the paging events are checked. SampleSchema and SampleAxis
 * fill in many fields so that lookups, round trips and clones have something to lose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Dundas.Olap.Data;
using Xunit;

namespace Dundas.Olap.Tests
{
    public class DataModelTests
    {
        /// <summary>
        /// Unique name of the one year member. The schema, the sample axis and its expanded tuple
        /// all use it.
        /// </summary>
        internal const string Year2004 = "[Time].[Calendar].[Year].&[2004]";

        /// <summary>A cube with a Time dimension (All and Year levels), one measure and one KPI.</summary>
        internal static CubeDataSchema SampleSchema()
        {
            var schema = new CubeDataSchema { CubeInfo = new CubeInfo("Sales", "Sales", "") };
            var time = new Dimension { Name = "Time", UniqueName = "[Time]" };
            var calendar = new Hierarchy { Name = "Calendar", UniqueName = "[Time].[Calendar]" };
            time.Hierarchies.Add(calendar);
            schema.Dimensions.Add(time);
            var all = new Level { Name = "(All)", UniqueName = "[Time].[Calendar].[(All)]", LevelType = LevelType.All };
            var year = new Level { Name = "Year", UniqueName = "[Time].[Calendar].[Year]" };
            foreach (var level in new[] { all, year })
            {
                calendar.Levels.Add(level);
                // Levels must also go into the schema's unique-name table for the level lookups to
                // find them.
                schema.UniqueLevelNameTable.Add(level.UniqueName, level);
            }
            all.Members.Add(new Member { Name = "All", UniqueName = "[Time].[Calendar].[All]" });
            var y2004 = new Member { Name = "2004", UniqueName = Year2004 };
            year.Members.Add(y2004);
            // Only the 2004 member is put in the member table, and the All member is not.
            schema.UniqueMemberNameTable.Add(y2004.UniqueName, y2004);
            schema.Measures.Add(new Measure { Name = "Sales", UniqueName = "[Measures].[Sales]" });
            var kpi = new Kpi { Name = "Growth", UniqueName = "[KPIs].[Growth]" };
            // The expression is found both by its measure name and by the KPI's unique name joined
            // with its own name.
            kpi.Methods.Add(new KpiExpression(kpi) { Name = "Value", MeasureName = "[Measures].[Growth Value]" });
            schema.KPIs.Add(kpi);
            return schema;
        }

        [Fact]
        public void SchemaFindsItemsByNameAndUniqueName()
        {
            var schema = SampleSchema();
            var time = schema.Dimensions.FindByName("Time");
            Assert.Same(time, schema.Dimensions.FindByUniqueName("[Time]"));
            var calendar = schema.FindHierarchyByName("Calendar");
            Assert.Same(calendar, schema.FindHierarchyByUniqueName("[Time].[Calendar]"));
            Assert.Same(time, calendar.ParentDimension);
            var year = schema.FindLevelByName("Time", "Year");
            Assert.Same(year, schema.FindLevelByUniqueName("[Time].[Calendar].[Year]"));
            // Year is the second level of Calendar, so its depth is 1 and it is the default level.
            Assert.Equal(1, year.LevelDepth);
            Assert.Same(year, time.GetDefaultLevel());
            Assert.Same(schema.FindMemberByName("2004", false), schema.FindMemberByUniqueName(Year2004, true));
            Assert.Equal(Year2004, schema.FindMemberByName("2004", false).UniqueName);
            Assert.Same(schema.Measures.FindByName("Sales"), schema.Measures.FindByUniqueName("[Measures].[Sales]"));
            var kpi = schema.KPIs.FindByName("Growth");
            Assert.Same(kpi, schema.KPIs.FindByUniqueName("[KPIs].[Growth]"));
            Assert.Same(kpi.Methods[0], schema.KPIs.FindExpressionByMdx("[Measures].[Growth Value]"));
            Assert.Same(kpi.Methods[0], schema.KPIs.FindExpressionByName("[KPIs].[Growth].[Value]"));
        }

        [Fact]
        public void MemberCollectionTellsApartUniqueNamesWithEqualHashCodes()
        {
            var seen = new Dictionary<int, string>();
            string first = null, second = null;
            // Keeps generating names until one's hash code matches an earlier one. By the birthday
            // bound a 32-bit collision turns up after some tens of thousands of names.
            for (int i = 0; second == null; i++)
            {
                string name = "[Product].&[" + i + "]";
                // first holds the earlier name with that hash, and second the new one.
                if (seen.TryGetValue(name.GetHashCode(), out first)) second = name;
                else seen.Add(name.GetHashCode(), name);
            }
            // Both members have the same hash code, so lookup must also compare the unique names.
            var members = new MemberCollection(null);
            var a = new Member { UniqueName = first };
            var b = new Member { UniqueName = second };
            members.Add(a);
            members.Add(b);
            Assert.Same(a, members.FindByUniqueName(first));
            Assert.Same(b, members.FindByUniqueName(second));
        }

        static DimensionMembersRange Range(string left, string right)
        {
            // Each bound is a member descriptor with an empty first argument.
            return new DimensionMembersRange { Left = new DimensionMemberDescriptor("", left), Right = new DimensionMemberDescriptor("", right) };
        }

        static AxisDescriptor SampleAxis()
        {
            // Totals are turned off here; the clone and round-trip tests check that this setting
            // survives.
            var axis = new AxisDescriptor { UseTotals = false };
            var time = new DimensionDescriptor("Time", "[Time].[Calendar].[Year]");
            time.Members.Add("2004", Year2004);
            time.Members[0].Properties.Add("Role", "Drilled");
            time.ParentList.Add("[Time].[Calendar].[All]");
            // Two separate ranges, one on each side of 2004, so the order of ranges is tested too.
            time.MembersRangeCollection.Add(Range("[Time].[Calendar].[Year].&[2001]", "[Time].[Calendar].[Year].&[2002]"));
            time.MembersRangeCollection.Add(Range("[Time].[Calendar].[Year].&[2005]", "[Time].[Calendar].[Year].&[2006]"));
            time.SetMemberSort(MemberSortOrder.Descending);
            axis.Dimensions.Add(time);
            var measures = new DimensionDescriptor("Measures");
            measures.Members.Add("Sales", "[Measures].[Sales]");
            axis.Dimensions.Add(measures);
            var sf = axis.SortingAndFiltering;
            sf.SortOrder = MemberSortOrder.Ascending;
            sf.SortMeasure = "[Measures].[Sales]";
            sf.FilterTopBottomType = FilterTopBottomType.Bottom;
            sf.FilterTopBottomValue = 12.5;
            sf.FilterTopBottomMeasure = "[Measures].[Sales]";
            sf.FilterCondition = FilterCondition.Between;
            sf.FilterValue = 1.5;
            sf.FilterValue2 = 3;
            sf.FilterMeasure = "Sales";
            // The expanded tuple is stored as the member's unique name and the measure's,
            // separated by a comma.
            axis.ExpandedTuples.Add(Year2004 + ",[Measures].[Sales]");
            return axis;
        }

        [Fact]
        public void AxisDescriptorsSaveToXmlAndLoadBackEqual()
        {
            var slicer = new AxisDescriptor();
            slicer.Dimensions.Add(new DimensionDescriptor("Store", "", "USA"));
            // A full axis, an empty one and a one-dimension axis are saved side by side under one
            // root.
            var axes = new[] { SampleAxis(), new AxisDescriptor(), slicer };

            var doc = new XmlDocument();
            var root = doc.AppendChild(doc.CreateElement("Report"));
            foreach (var axis in axes)
                axis.SaveAsXmlNode(doc, root.AppendChild(doc.CreateElement(Resources_MONIKERS.Resource_AxisDescriptorXmlNodeName)));
            var reread = new XmlDocument();
            // Reparsing the outer XML checks what survives as text, not nodes still held in
            // memory.
            reread.LoadXml(doc.OuterXml);

            // Child nodes come back in save order, so loaded[i] matches axes[i].
            var loaded = reread.DocumentElement.ChildNodes.Cast<XmlNode>().Select(node =>
            {
                var axis = new AxisDescriptor();
                axis.LoadFromXmlNode(node);
                return axis;
            }).ToList();

            for (int i = 0; i < axes.Length; i++)
            {
                Assert.Equal(axes[i].Dimensions.Count, loaded[i].Dimensions.Count);
                for (int d = 0; d < axes[i].Dimensions.Count; d++)
                    Assert.True(axes[i].Dimensions[d] == loaded[i].Dimensions[d]);
                Assert.True(axes[i].SortingAndFiltering == loaded[i].SortingAndFiltering);
                Assert.Equal(axes[i].ExpandedTuples.Cast<string>(), loaded[i].ExpandedTuples.Cast<string>());
                Assert.Equal(axes[i].UseTotals, loaded[i].UseTotals);
            }
            var time = loaded[0].Dimensions[0];
            Assert.Equal(new[] { "[Time].[Calendar].[All]" }, time.ParentList);
            Assert.Equal("Drilled", time.Members[0].Properties.FindByName("Role").Value);
            // Ranges are compared through ToString, in order.
            Assert.Equal(axes[0].Dimensions[0].MembersRangeCollection.Cast<object>().Select(r => r.ToString()),
                         time.MembersRangeCollection.Cast<object>().Select(r => r.ToString()));
        }

        [Fact]
        public void AxisDescriptorLoadRefusesWrongElementName()
        {
            var doc = new XmlDocument();
            // Loading is refused unless the element has the axis descriptor's node name.
            Assert.Throws<FormatException>(() => new AxisDescriptor().LoadFromXmlNode(doc.CreateElement("Axis")));
        }

        [Fact]
        public void AxisDescriptorLoadReplacesTheExpandedTuplesItHeld()
        {
            var doc = new XmlDocument();
            var node = doc.AppendChild(doc.CreateElement(Resources_MONIKERS.Resource_AxisDescriptorXmlNodeName));
            SampleAxis().SaveAsXmlNode(doc, node);
            var axis = SampleAxis();
            // Loading into an axis that already holds the tuple leaves one tuple, not two.
            axis.LoadFromXmlNode(node);
            Assert.Single(axis.ExpandedTuples);
            // An empty element of the right name clears the expanded tuples.
            axis.LoadFromXmlNode(doc.CreateElement(Resources_MONIKERS.Resource_AxisDescriptorXmlNodeName));
            Assert.Empty(axis.ExpandedTuples);
        }

        [Fact]
        public void AxisDescriptorCloneOwnsItsExpandedTuplesAndKeepsTotals()
        {
            var axis = SampleAxis();
            var clone = axis.Clone();
            // Adding to the clone's tuples must leave the original's single tuple alone.
            clone.ExpandedTuples.Add("[Time].[Calendar].[All]");
            Assert.Single(axis.ExpandedTuples);
            Assert.False(clone.UseTotals);
            Assert.True(axis.Dimensions[0] == clone.Dimensions[0]);
        }

        [Fact]
        public void SortingAndFilteringIsValidatedAgainstSchemaMeasures()
        {
            var schema = SampleSchema();
            var settings = new MemberSortingAndFiltering
            {
                SortOrder = MemberSortOrder.Ascending, SortMeasure = "Sales",
                FilterTopBottomType = FilterTopBottomType.Top, FilterTopBottomMeasure = "[Measures].[Sales]",
                FilterCondition = FilterCondition.More, FilterMeasure = " Sales ",
            };
            // Short, unique and space-padded measure names are all accepted.
            settings.ValidateParameters(schema);

            var spoilers = new Action<MemberSortingAndFiltering>[]
            {
                s => s.SortMeasure = "Profit",
                s => s.FilterTopBottomMeasure = "[Measures].[Profit]",
                s => s.FilterMeasure = "[Measures].[Profit]",
            };
            foreach (var spoil in spoilers)
            {
                // Each spoiler changes one measure on its own clone, so each failure points to a
                // single field.
                var bad = settings.Clone();
                spoil(bad);
                Assert.Throws<InvalidOperationException>(() => bad.ValidateParameters(schema));
            }
        }

        [Fact]
        public void CellSetPagingKeepsItsPageAndReportsChanges()
        {
            var paging = new CellSetPaging();
            var changes = new List<PagingEventArgs>();
            paging.PageNumberUpdated += (sender, e) => changes.Add((PagingEventArgs)e);

            // Setting the page size raises the first event, with OldPage 0.
            paging.PageSize = 20;
            paging.SeriesPageIndex = 3;
            // Setting the same index again raises nothing, so there are two events in all.
            paging.SeriesPageIndex = 3;
            Assert.Equal(2, changes.Count);
            Assert.Equal(0, changes[0].OldPage);
            // The second event reports OldPage 20 and OldSeries 0.
            Assert.Equal(20, changes[1].OldPage);
            Assert.Equal(0, changes[1].OldSeries);

            var copy = new CellSetPaging();
            // CopyFrom carries the series page index over.
            copy.CopyFrom(paging);
            Assert.Equal(3, copy.SeriesPageIndex);

            // Reset sets the series index back to 0, keeps the page size, and raises a third event
            // with OldSeries 3.
            paging.Reset();
            Assert.Equal(0, paging.SeriesPageIndex);
            Assert.Equal(20, paging.PageSize);
            Assert.Equal(3, changes[2].OldSeries);
        }
    }
}
