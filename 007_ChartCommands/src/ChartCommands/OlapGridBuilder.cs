/*
 * Turns the current cell set of an OLAP manager into two header trees and a DataTable of
 * serialized cell values for a grid or chart to show. RebuildGrid drives everything: it caches one
 * dimension descriptor per hierarchy, then builds axis 0 and axis 1 in turn through BuildAxis.
 * BuildAxis walks each tuple with AddTupleHeaders, AddHeaderForMember, BuildHeaderChain and
 * AddMemberHeaders to create or reuse HeaderItem nodes and subtotal headers, and hands each
 * finished tuple to a per-axis delegate that adds a table column (axis 0) or a data row (axis 1).
 * Subtotal tuples made along the way are queried once more in CalculateCrossTabTotals, whose
 * results fill their cells in a second AddRow pass before the table may be transposed. Fields such
 * as currentAxis, tupleHandler, generateTotals, lastTuples and dimensionDescriptor hold per-axis
 * state, so these helpers only work inside that sequence.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using Dundas.Olap.Data;
using System.Drawing;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls;
using System.Data;
using Tuple = Dundas.Olap.Data.Tuple;
using Axis = Dundas.Olap.Data.Axis;

namespace ChartCommands
{
    /// <summary>
    /// Custom serialization stores just the grid, alternate-row, corner, column-header-row and
    /// row-header-column styles plus the axis swap flag; headers, table and caches are rebuilt by
    /// RebuildGrid after deserialization.
    /// </summary>
    [Serializable]
    internal class OlapGridBuilder : ISerializable, IDisposable
    {
        /// <summary>
        /// When false and any axis carries a dimension named OlapManager.KpisName, RebuildGrid
        /// turns totals off for every axis it builds.
        /// </summary>
        private bool includeTotals;

        /// <summary>
        /// Keyed by the position of a dimension within the axis descriptor; each list holds members
        /// that ExpandAdditionalMembers appends at that position when it completes a parent total
        /// tuple.
        /// </summary>
        private Dictionary<int, List<Member>> additionalMembersListByAxis;

        /// <summary>
        /// Row tuples in the order AddRow loaded them, so a tuple's index here is its row index in
        /// tableData during the totals pass.
        /// </summary>
        private List<Tuple> rawDataSource;
        /// <summary>
        /// Sorting and filtering of the axis being built; RebuildGrid disables totals when it
        /// reports a broken hierarchy.
        /// </summary>
        private MemberSortingAndFiltering sorting;
        private bool showValues;
        /// <summary>
        /// Descriptor of the member currently being turned into headers; written by
        /// AddHeaderForMember and BuildHeaderChain and read by GetHeaderState,
        /// ShouldContinueHeaderBuild and AddMemberHeaders.
        /// </summary>
        private DimensionDescriptor dimensionDescriptor;

        /// <summary>
        /// One descriptor per data axis, first filled with the axis tuples and then extended with
        /// every generated total tuple; CalculateCrossTabTotals uses the opposite axis's entry as
        /// the second axis of its query.
        /// </summary>
        private AxisDescriptor[] axisDescriptors;

        /// <summary>
        /// Members of the last non-total tuple seen on the current axis; AddParentTuples compares
        /// it with the next tuple to decide which subtotals close before that tuple.
        /// </summary>
        private MemberCollection lastTuples;

        private bool headersVisible;
        private bool dimensionsPresent;
        private bool rowDimensionsEnabled;
        private string localizedTitle;

        /// <summary>
        /// Accepted range is 0 to 100 inclusive, enforced by SetRowCellPadding; the column padding
        /// below has the same rule.
        /// </summary>
        private int rowCellPadding;

        private int columnCellPadding;

        private OlapGridElementStyle alternateRowStyle;
        private OlapGridElementStyle gridStyle;

        private CornerHeader cornerHeader;

        private OlapGridElementStyle headerStyle;

        private bool alternateRowShading;
        private bool generateTotals;

        /// <summary>
        /// Set by AddTupleHeaders from the last member of the current tuple and read by
        /// ShouldContinueHeaderBuild to skip inner subtotal headers.
        /// </summary>
        private bool lastMemberIsMeasureOrKpi;

        /// <summary>
        /// Cleared at the start of every axis; AddHeaderForMember skips a level subtotal when the
        /// parent's trimmed tuple string is listed here.
        /// </summary>
        private List<string> expandedColumnMembers;
        /// <summary>
        /// Caches GetDefaultLevel results per descriptor, including null results, so failed lookups
        /// are not repeated.
        /// </summary>
        private Dictionary<DimensionDescriptor, Level> defaultDimensionLevelCache;

        /// <summary>
        /// For each member position in the current tuple, the number of hierarchy levels used by
        /// the positions before it; adding a member's level depth gives its slot in
        /// headerItemsByIndex.
        /// </summary>
        private List<int> levelOffsetsForTuples;

        /// <summary>
        /// Hierarchy unique name to dimension descriptor; seeded by RebuildGrid from the report
        /// axes and extended lazily by LookupDimensionDescriptor.
        /// </summary>
        private Dictionary<string, DimensionDescriptor> memberDimensionCacheByHierarchy;

        private bool stylesApplied;

        /// <summary>
        /// OrdinalPosition of the tuple behind each table column, in column order, so entry i
        /// addresses column i in the cell set.
        /// </summary>
        private List<int> columnOrdinals;
        private List<HeaderItem> headerItemList;

        /// <summary>
        /// Headers created without their proper parent, keyed by the parent tuple's unique string;
        /// AttachOrphans moves them under that parent once it is created.
        /// </summary>
        private Dictionary<string, List<HeaderItem>> orphanHeaderItems;

        /// <summary>
        /// Parent key of the header created last; when the next created header has exactly this
        /// key, the waiting orphans are attached to it.
        /// </summary>
        private string lastHeaderItemValue;

        private List<HeaderItem> rowParents;

        /// <summary>
        /// One slot per member position and level depth, holding the most recent header there; a
        /// header is reused only when a later tuple yields the same key at the same slot.
        /// </summary>
        private List<HeaderItem> headerItemsByIndex;

        private CellSet currentData;

        private DataTable tableData;

        /// <summary>
        /// When true, axis 0 headers go to columnHeaders and the table is transposed so axis 0
        /// tuples run down the rows.
        /// </summary>
        private bool axesSwapped;

        private HorizontalSpanHeader columnHeaders;
        private VerticalSpanHeader rowHeaders;

        private OlapManager myOlapManager;

        private string dataTitle;

        private bool drillDownEnabled;

        /// <summary>
        /// Index of the axis BuildAxis is working on; -1 until the first build, and it stays at 1
        /// after a full rebuild, which AddRow relies on during the totals pass.
        /// </summary>
        private int currentAxis;

        private string gridId;

        /// <summary>
        /// Called once for each tuple that reaches a leaf or grand total header: AddColumn while
        /// axis 0 is built, AddDataRow while axis 1 is built.
        /// </summary>
        private TupleHandler tupleHandler;

        private CountProvider countProvider;

        /// <summary>
        /// Two slots, one per axis, each holding the cell set queried for that axis's generated
        /// total tuples against the opposite axis; a slot stays null when the axis produced none.
        /// </summary>
        private CellSet[] crossDimensionTuples;

        private event EventHandler renderCompleted;

        /// <summary>
        /// Generated total tuples per axis, recreated on every rebuild and read by
        /// CalculateCrossTabTotals to build its extra queries.
        /// </summary>
        private Dictionary<int, List<Tuple>> additionalTuplesListByAxis;

        /// <summary>
        /// Set by BuildAxis when the axis has a dimension with either of the two names it treats
        /// specially; GetHeaderItem then marks totals MeasureTotal and gives them the full tuple.
        /// </summary>
        private bool measuresOnAxis;

        public string GetGridId()
        {
            return this.gridId;
        }

        public void SetGridId(string id)
        {
            this.gridId = id;
        }

        /// <summary>
        /// Collections are created here so every method can assume they exist; the deserialization
        /// constructor chains to this one for the same reason.
        /// </summary>
        public OlapGridBuilder()
        {
            includeTotals = true;
            rawDataSource = new List<Tuple>();
            showValues = true;
            rowDimensionsEnabled = true;
            localizedTitle = StringDecoder.a("ᒿᓊᓕᓞᓎᒉᓒᓜᒉᓞᓗᓊᓟᓊᓒᓕᓊᓋᓕᓎᒗ");
            rowCellPadding = 30;
            columnCellPadding = 30;
            alternateRowShading = true;
            expandedColumnMembers = new List<string>();
            defaultDimensionLevelCache = new Dictionary<DimensionDescriptor, Level>();
            columnOrdinals = new List<int>();
            orphanHeaderItems = new Dictionary<string, List<HeaderItem>>();
            lastHeaderItemValue = string.Empty;
            rowParents = new List<HeaderItem>();
            headerItemsByIndex = new List<HeaderItem>();
            tableData = new DataTable();
            // Assigned directly instead of through SetAxesSwapped, so no header swap or table
            // transposition runs during construction.
            axesSwapped = true;
            drillDownEnabled = true;
            currentAxis = -1;
            gridId = StringDecoder.a("ᒽᓘᓝᓊᓕ");
            headerStyle = new OlapGridElementStyle(StringDecoder.a("ᒽᓘᓝᓊᓕ"));
            cornerHeader = new CornerHeader();
            cornerHeader.GetStyle().Visible = true;
            headersVisible = true;
            columnHeaders = new HorizontalSpanHeader();
            alternateRowStyle = new OlapGridElementStyle(StringDecoder.a("ᒲᓗᓝᓎᓛᓕᓊᓌᓎᓍ"));
            gridStyle = new OlapGridElementStyle(StringDecoder.a("ᒻᓎᓐᓞᓕᓊᓛ"));
            rowHeaders = new VerticalSpanHeader();
        }

        /// <summary>
        /// Keys must match those written by GetObjectData; a value read under any other key makes
        /// GetValue throw.
        /// </summary>
        private OlapGridBuilder(SerializationInfo info, StreamingContext context)
            : this()
        {
            gridStyle = (OlapGridElementStyle)info.GetValue(StringDecoder.a("ᒻᓘᓠᒼᓝᓢᓕᓎ"), typeof(OlapGridElementStyle));
            alternateRowStyle = (OlapGridElementStyle)info.GetValue(StringDecoder.a("ᒲᓗᓝᓎᓛᓕᓊᓌᓎᓍᒻᓘᓠᒼᓝᓢᓕᓎ"), typeof(OlapGridElementStyle));
            this.GetCornerHeader().SetStyle((OlapGridElementStyle)info.GetValue(StringDecoder.a("ᒽᓒᓝᓕᓎᒼᓝᓢᓕᓎ"), typeof(OlapGridElementStyle)));
            // Because the field starts as true, restoring true does nothing, while restoring false
            // goes through SwapHeaderItems.
            this.SetAxesSwapped(info.GetBoolean(StringDecoder.a("ᒽᓛᓊᓗᓜᓙᓘᓜᓎᓍ")));
            this.columnHeaders.SetRowStyle((OlapGridElementStyle)info.GetValue(StringDecoder.a("ᒻᓘᓠᒱᓎᓊᓍᓎᓛᒼᓝᓢᓕᓎ"), typeof(OlapGridElementStyle)));
            this.rowHeaders.SetColumnStyle((OlapGridElementStyle)info.GetValue(StringDecoder.a("ᒬᓘᓕᓞᓖᓗᒱᓎᓊᓍᓎᓛᒼᓝᓢᓕᓎ"), typeof(OlapGridElementStyle)));
        }

        /// <summary>
        /// Passes false, which makes ReleaseResources skip all of its work, so finalization
        /// releases nothing by itself.
        /// </summary>
        ~OlapGridBuilder()
        {
            this.ReleaseResources(false);
        }

        public void AddRenderCompleted(EventHandler id)
        {
            this.renderCompleted += id;
        }

        public void RemoveRenderCompleted(EventHandler id)
        {
            this.renderCompleted -= id;
        }

        public bool GetIncludeTotals()
        {
            return this.includeTotals;
        }

        public void SetIncludeTotals(bool id)
        {
            this.includeTotals = id;
        }

        public string GetLocalizedTitle()
        {
            return this.localizedTitle;
        }

        public void SetLocalizedTitle(string id)
        {
            this.localizedTitle = id;
        }

        public bool GetShowValues()
        {
            return this.showValues;
        }

        public void SetShowValues(bool id)
        {
            this.showValues = id;
        }

        public OlapGridElementStyle GetAlternateRowStyle()
        {
            return this.alternateRowStyle;
        }

        public void SetAlternateRowStyle(OlapGridElementStyle id)
        {
            this.alternateRowStyle = id;
        }

        public OlapGridElementStyle GetGridStyle()
        {
            return this.gridStyle;
        }

        public void SetGridStyle(OlapGridElementStyle id)
        {
            this.gridStyle = id;
        }

        public CornerHeader GetCornerHeader()
        {
            return this.cornerHeader;
        }

        public OlapGridElementStyle GetHeaderStyle()
        {
            return this.headerStyle;
        }

        public void SetHeaderStyle(OlapGridElementStyle id)
        {
            this.headerStyle = id;
        }

        public bool GetAlternateRowShading()
        {
            return this.alternateRowShading;
        }

        public void SetAlternateRowShading(bool id)
        {
            this.alternateRowShading = id;
        }

        public string GetDataTitle()
        {
            if (this.dataTitle == null)
            {
                return string.Empty;
            }

            return this.dataTitle;
        }

        public void SetDataTitle(string id)
        {
            this.dataTitle = id;
        }

        public bool GetDrillDownEnabled()
        {
            return this.drillDownEnabled;
        }

        public void SetDrillDownEnabled(bool id)
        {
            this.drillDownEnabled = id;
        }

        public bool GetAxesSwapped()
        {
            return this.axesSwapped;
        }

        public void SetAxesSwapped(bool id)
        {
            // Only a real change swaps, so two calls with the same value never transpose the table
            // twice.
            if (id == this.axesSwapped)
            {
                return;
            }

            this.axesSwapped = id;
            this.SwapHeaderItems();
        }

        internal bool GetHeadersVisible()
        {
            return this.headersVisible;
        }

        internal void SetHeadersVisible(bool id)
        {
            this.headersVisible = id;
        }

        /// <summary>
        /// dimensionsPresent is recomputed by RebuildGrid from the report axis descriptors, so this
        /// stays false until a rebuild finds a dimension.
        /// </summary>
        internal bool AreDimensionsPresent()
        {
            return this.rowDimensionsEnabled && this.dimensionsPresent;
        }

        internal bool GetRowDimensionsEnabled()
        {
            return this.rowDimensionsEnabled;
        }

        internal void SetRowDimensionsEnabled(bool id)
        {
            this.rowDimensionsEnabled = id;
        }

        internal int GetRowCellPadding()
        {
            return this.rowCellPadding;
        }

        internal void SetRowCellPadding(int id)
        {
            // Inclusive bounds: 0 and 100 are accepted, while -1 or 101 throw an
            // ArgumentException.
            if (id < 0 || id > 100)
            {
                throw new ArgumentException(StringDecoder.a("ᒽᓑᓎᒉᓟᓊᓕᓞᓎᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓕᓎᓜᓜᒉᓝᓑᓊᓗᒉᒙᒉᓊᓗᓍᒉᓋᓒᓐᓐᓎᓛᒉᓝᓑᓊᓗᒉᒚᒙᒙ"));
            }

            this.rowCellPadding = id;
        }

        internal int GetColumnCellPadding()
        {
            return this.columnCellPadding;
        }

        internal void SetColumnCellPadding(int id)
        {
            if (id < 0 || id > 100)
            {
                throw new ArgumentException(StringDecoder.a("ᒽᓑᓎᒉᓟᓊᓕᓞᓎᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓕᓎᓜᓜᒉᓝᓑᓊᓗᒉᒙᒉᓊᓗᓍᒉᓋᓒᓐᓐᓎᓛᒉᓝᓑᓊᓗᒉᒚᒙᒙ"));
            }

            this.columnCellPadding = id;
        }

        internal HorizontalSpanHeader GetColumnHeaders()
        {
            return this.columnHeaders;
        }

        internal void SetColumnHeaders(HorizontalSpanHeader id)
        {
            this.columnHeaders = id;
        }

        internal VerticalSpanHeader GetRowHeaders()
        {
            return this.rowHeaders;
        }

        internal OlapManager GetOlapManager()
        {
            return this.myOlapManager;
        }

        internal void SetOlapManager(OlapManager id)
        {
            // Setting the same manager again is a no-op; ReleaseResources passes null to detach
            // it.
            if (object.ReferenceEquals(id, this.myOlapManager))
            {
                return;
            }

            this.myOlapManager = id;
        }

        /// <summary>
        /// Writes six values; the styles come from the header objects themselves, so they must
        /// exist when serialization runs.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(StringDecoder.a("ᒻᓘᓠᒼᓝᓢᓕᓎ"), this.gridStyle);
            info.AddValue(StringDecoder.a("ᒲᓗᓝᓎᓛᓕᓊᓌᓎᓍᒻᓘᓠᒼᓝᓢᓕᓎ"), this.alternateRowStyle);
            info.AddValue(StringDecoder.a("ᒽᓒᓝᓕᓎᒼᓝᓢᓕᓎ"), this.cornerHeader.GetStyle());
            info.AddValue(StringDecoder.a("ᒽᓛᓊᓗᓜᓙᓘᓜᓎᓍ"), this.axesSwapped);
            info.AddValue(StringDecoder.a("ᒻᓘᓠᒱᓎᓊᓍᓎᓛᒼᓝᓢᓕᓎ"), this.GetColumnHeaders().GetRowStyle());
            info.AddValue(StringDecoder.a("ᒬᓘᓕᓞᓖᓗᒱᓎᓊᓍᓎᓛᒼᓝᓢᓕᓎ"), this.GetRowHeaders().GetColumnStyle());
        }

        public void Dispose()
        {
            // Suppressing finalization is safe here because the finalizer's own call does no work
            // anyway.
            this.ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        internal static bool IsTotalHeader(HeaderItem item)
        {
            // Both kinds of total count, unlike IsTotalRowHeader, which only accepts
            // HeaderItemType.Total.
            return HeaderItemType.Total == item.GetItemType() || HeaderItemType.MeasureTotal == item.GetItemType();
        }

        internal static bool IsMeasureOrKpiMember(Member member)
        {
            // Each link from member to dimension is checked in turn, so a member missing any
            // level, hierarchy or dimension yields false instead of throwing.
            return member != null && member.ParentLevel != null && member.ParentLevel.ParentHierarchy != null && member.ParentLevel.ParentHierarchy.ParentDimension != null && (member.ParentLevel.ParentHierarchy.ParentDimension.Name == OlapManager.MeasuresName || member.ParentLevel.ParentHierarchy.ParentDimension.Name == OlapManager.KpisName);
        }

        internal static bool IsTotalColumn(DataColumn col)
        {
            // Columns created without the total flag, such as those made by the transposition,
            // count as non-total.
            if (!col.ExtendedProperties.ContainsKey(StringDecoder.a("ᓝᓘᓝᓊᓕ")))
            {
                return false;
            }

            return (bool)col.ExtendedProperties[StringDecoder.a("ᓝᓘᓝᓊᓕ")];
        }

        /// <summary>
        /// Builds one header and files it in headerItemsByIndex at the given slot. With a parent
        /// and sumChildren set, a member below the top level whose parent has no total yet gets a
        /// total keyed by its parent member, added to the parent's children before the new item so
        /// the subtotal appears first, and handed back through totalParent. Attaching to any parent
        /// clears generateSum, which AddMemberHeaders passes as its isNew flag, so only parentless
        /// new headers are reported as new roots.
        /// </summary>
        internal HeaderItem CreateHeaderItem(Member member, Tuple memberTuple, HeaderItem parentHeaderItem, string keyValue, long index, bool sumChildren, ref HeaderLeaf totalParent, ref bool generateSum)
        {
            // An empty caption falls back to the member name, so a header never shows a blank
            // label when the name is set.
            string caption = !string.IsNullOrEmpty(member.Caption) ? member.Caption : member.Name;
            HeaderItem rowHeaderItem = new HeaderItem(caption, this.GetHeaderState(member, memberTuple));
            rowHeaderItem.SetKey(keyValue);
            rowHeaderItem.SetParent(parentHeaderItem);
            this.SetHeaderStorage(rowHeaderItem, index);

            if (parentHeaderItem != null)
            {
                if (sumChildren)
                {
                    if (parentHeaderItem.GetTotal() == null && member.LevelDepth > 0)
                    {
                        totalParent = this.GetHeaderItem(member.ParentMember.UniqueName, parentHeaderItem, memberTuple);
                        if (totalParent != null)
                        {
                            parentHeaderItem.SetTotal(totalParent);
                            parentHeaderItem.GetChildren().Add(totalParent);
                        }
                    }
                }

                parentHeaderItem.GetChildren().Add(rowHeaderItem);
                generateSum = false;
            }

            return rowHeaderItem;
        }

        internal bool IsCellFlagged(int column, int row)
        {
            // Cells hold strings written by CellValue.Serialize; a null cell or a string that does
            // not split into three parts reads as not flagged.
            string item = this.tableData.Rows[row][column] as string;
            OlapGridBuilder.CellValue wrapper = OlapGridBuilder.CellValue.Parse(item);

            return wrapper != null && wrapper.isEmphasized;
        }

        internal DataTable GetGridTable()
        {
            return this.tableData;
        }

        internal void DrillDownByKey(string memberUniqueName)
        {
            // The key is the comma-separated hash/index text that ConvertStringToTuple parses;
            // unknown members are dropped, so the tuple may be shorter than the key.
            Tuple member = this.ConvertStringToTuple(memberUniqueName);
            this.DrillDownTuple(member);
        }

        internal void DrillDownTuple(Tuple member)
        {
            this.myOlapManager.DrillDownMember(member);
        }

        internal void DrillUpByKey(string memberUniqueName)
        {
            Tuple member = this.ConvertStringToTuple(memberUniqueName);
            this.DrillUpTuple(member);
        }

        internal void DrillUpTuple(Tuple member)
        {
            // Ancestor members of the current data are walked before the manager is asked to drill
            // up.
            this.LoadParentMembers();
            this.myOlapManager.DrillUpMember(member);
        }

        /// <summary>
        /// Rebuilds headers and table from the manager's current data; does nothing without a
        /// manager or data. Axis 0 must be built before axis 1 because AddRow sizes each row by the
        /// columns AddColumn has already created.
        /// </summary>
        internal void RebuildGrid()
        {
            if (this.myOlapManager == null)
            {
                return;
            }

            this.currentData = this.myOlapManager.GetCurrentData();

            if (this.currentData == null)
                return;

            // Per-build caches are emptied so headers and orphans from the previous result are
            // never reused or attached.
            this.orphanHeaderItems.Clear();
            this.headerItemsByIndex.Clear();
            this.additionalTuplesListByAxis = new Dictionary<int, List<Tuple>>();
            this.rawDataSource.Clear();

            // Index 0 stands for the first data axis, whose tuples become columns, and index 1 for
            // the second, whose tuples become rows.
            CountProvider[] countProviders = new CountProvider[] { new CountProvider(this.GetColumnCount), new CountProvider(this.GetRowCount) };

            GridHeader[] headers = new GridHeader[2] { this.rowHeaders, this.columnHeaders };

            List<HeaderItem>[] outList = new List<HeaderItem>[2];

            TupleHandler[] tupleHandlers = new TupleHandler[] { new TupleHandler(this.AddColumn), new TupleHandler(this.AddDataRow) };

            // Swapping only changes which header control receives which axis; the tuple handlers
            // keep their order.
            if (axesSwapped)
            {
                headers = new GridHeader[2] { columnHeaders, rowHeaders };
            }

            if (tableData != null)
            {
                tableData.Dispose();
            }

            tableData = new DataTable();

            columnOrdinals.Clear();

            memberDimensionCacheByHierarchy = new Dictionary<string, DimensionDescriptor>();
            bool containsKpiAxis = false;
            this.dimensionsPresent = false;

            // Caches, for each hierarchy, a clone of the first descriptor whose level resolves to
            // it; later descriptors of the same hierarchy are ignored.
            foreach (DataAxisType axis in Enum.GetValues(typeof(DataAxisType)))
            {
                AxisDescriptor axisDescriptor = this.myOlapManager.GetAxisDescriptor(axis);
                if (axisDescriptor == null)
                {
                    // the manager keeps descriptors for the report's axes only
                    continue;
                }

                foreach (DimensionDescriptor dimension in axisDescriptor.Dimensions)
                {
                    this.dimensionsPresent = true;
                    if (dimension.DimensionName == OlapManager.KpisName)
                    {
                        containsKpiAxis = true;
                    }

                    if (!string.IsNullOrEmpty(dimension.LevelName))
                    {
                        Level level = this.GetOlapManager().GetDataSchema().FindLevelByUniqueName(dimension.LevelName, true);
                        // The level is looked up by unique name first and then by dimension and
                        // level name.
                        if (level == null)
                            level = this.GetOlapManager().GetDataSchema().FindLevelByName(dimension.DimensionName, dimension.LevelName);

                        if (level != null && level.ParentHierarchy != null && !memberDimensionCacheByHierarchy.ContainsKey(level.ParentHierarchy.UniqueName))
                            memberDimensionCacheByHierarchy.Add(level.ParentHierarchy.UniqueName, dimension.Clone());
                    }
                }
            }

            // Must follow the assignment of currentData, because descriptors are filled from its
            // axes.
            this.InitializeAxisDescriptors();

            System.Diagnostics.Debug.IndentLevel = 1;
            System.Diagnostics.Debug.IndentSize = 4;

            // The last report axis descriptor is not built; since countProviders and tupleHandlers
            // have two entries, the report must have at most three descriptors here.
            for (int i = 0; i < this.myOlapManager.CurrentOlapReport.AxisDescriptors.Length - 1; i++)
            {
                this.sorting = this.myOlapManager.CurrentOlapReport.AxisDescriptors[i].SortingAndFiltering;

                bool generateTotals = this.GetHeaderStyle().Visible;

                this.countProvider = countProviders[i];

                // Totals are dropped when sorting or filtering breaks the hierarchy, or when KPIs
                // are present and totals are switched off.
                if ((this.sorting.IsSortedOrFiltered() && this.sorting.IsHierarchyBroken()) || (containsKpiAxis && !this.includeTotals))
                {
                    generateTotals = false;
                }

                this.tupleHandler = tupleHandlers[i];

                this.BuildAxis(i, generateTotals);
                outList[i] = this.headerItemList;
            }

            // Runs after both axes exist, since its extra queries pair one axis's totals with the
            // other axis's tuples.
            this.CalculateCrossTabTotals();

            System.Diagnostics.Debug.IndentLevel = 0;
            System.Diagnostics.Debug.IndentSize = 4;

            // If either axis produced no headers both lists end up empty: an empty first list
            // clears the second, and the next check then clears the first.
            if (outList[0].Count == 0)
            {
                outList[1].Clear();
            }

            if (outList[1].Count == 0)
            {
                outList[0].Clear();
            }

            // After the two checks an empty second list means the grid has nothing to show, so all
            // rows and columns are dropped.
            if (outList[1].Count == 0)
            {
                this.tableData.Rows.Clear();
                this.tableData.Columns.Clear();
            }

            // Transposition comes after the totals pass, because AddRow reads column properties
            // that the transposed table lacks.
            if (this.axesSwapped)
            {
                this.ConvertMemberListToDataTable();
            }

            for (int i = 0; i < this.myOlapManager.CurrentOlapReport.AxisDescriptors.Length - 1; i++)
            {
                if (headers[i].GetDataTable() != null)
                {
                    headers[i].GetDataTable().Dispose();
                    headers[i].SetDataTable(null);
                }

                // Both header controls share one table instance, so disposing through either
                // affects the other.
                headers[i].SetDataTable(tableData);
                headers[i].LayOutRootItems(outList[i]);
            }

            this.RaiseRenderCompleted(this, EventArgs.Empty);
        }

        /// <summary>
        /// For each axis with generated total tuples, queries a cell set whose first axis lists
        /// those tuples and whose second axis is the opposite axis's descriptor, using the report's
        /// slicer and non-empty setting. workAxesLevelForTotals maps axis 0 to 1 and 1 to 0. For
        /// example, column subtotals on axis 0 are queried against all row tuples. Afterwards every
        /// stored row goes through AddRow's totals pass to fill its total cells.
        /// </summary>
        private void CalculateCrossTabTotals()
        {
            AxisDescriptorCollection axisDescriptors = new AxisDescriptorCollection();

            this.crossDimensionTuples = new CellSet[2];

            int[] workAxesLevelForTotals = new int[2] { 1, 0 };

            for (int i = 0; i < 2; i++)
            {
                if (this.additionalTuplesListByAxis.ContainsKey(i))
                {
                    AxisDescriptor ad = new AxisDescriptor();
                    ad.UseTotals = false;
                    List<Tuple> list = this.additionalTuplesListByAxis[i];
                    foreach (Tuple tuple in list)
                    {
                        this.SetAxisDescriptor(tuple, ad);
                    }

                    axisDescriptors.Add(ad);
                    axisDescriptors.Add(this.axisDescriptors[workAxesLevelForTotals[i]]);

                    // Switched off on the shared descriptor itself, so the change stays in place
                    // for any later use of axisDescriptors.
                    this.axisDescriptors[workAxesLevelForTotals[i]].UseTotals = false;

                    this.crossDimensionTuples[i] = this.myOlapManager.DataProvider.ExecuteCellSet(this.myOlapManager.CurrentCubeName, this.myOlapManager.GetDataSchema(), this.myOlapManager.NonEmptyCellsOnly, axisDescriptors, this.myOlapManager.GetAxisDescriptor(DataAxisType.Slicer), false);
                    // Cleared so the next axis starts a fresh descriptor collection.
                    axisDescriptors.Clear();
                }
            }

            foreach (Tuple tuple in this.rawDataSource)
            {
                this.AddRow(tuple, true);
            }
        }

        /// <summary>
        /// With no rows it returns the manager's localized no-data title, or a fixed text without a
        /// manager; otherwise the manager formats the data title, passing this builder's own title
        /// when one is set.
        /// </summary>
        internal string GetChartTitle()
        {
            if (this.tableData == null || this.tableData.Rows.Count == 0)
            {
                if (this.GetOlapManager() != null)
                {
                    return this.myOlapManager.LocalizableStrings.NoDataChartTitle;
                }

                return StringDecoder.a("ᒷᓘᒉᒭᓊᓝᓊᒉᒪᓟᓊᓒᓕᓊᓋᓕᓎ");
            }
            else if (myOlapManager != null)
            {
                if (string.IsNullOrEmpty(this.GetDataTitle()))
                {
                    return this.myOlapManager.GetDataTitle();
                }
                else
                {
                    return this.myOlapManager.GetDataTitle(this.GetDataTitle());
                }
            }
            else
            {
                return this.GetDataTitle();
            }
        }

        /// <summary>
        /// Subscribes one applier to all six styles only once; later calls return early even if
        /// designMode changes.
        /// </summary>
        internal void ApplyStyleAppliers(bool designMode)
        {
            if (this.stylesApplied)
            {
                return;
            }

            StyleApplierDelegate handler = null;
            if (designMode)
            {
                handler = new StyleApplierDelegate(OlapGridElementStyle.DesignTimeStyleApplier);
            }
            else
            {
                handler = new StyleApplierDelegate(OlapGridElementStyle.RunTimeStyleApplier);
            }

            this.headerStyle.StyleApplier += handler;
            this.cornerHeader.GetStyle().StyleApplier += handler;
            this.rowHeaders.GetColumnStyle().StyleApplier += handler;
            this.columnHeaders.GetRowStyle().StyleApplier += handler;
            this.gridStyle.StyleApplier += handler;
            this.alternateRowStyle.StyleApplier += handler;

            this.stylesApplied = true;
        }

        internal bool IsAlternateRow(int rowIndex)
        {
            // Odd indexes are alternate: row 0 is plain and row 1 shaded, provided shading is on
            // and the alternate back color is not Color.Empty.
            return this.alternateRowShading && this.alternateRowStyle.BackColor != Color.Empty && rowIndex % 2 != 0;
        }

        internal bool IsTotalRowHeader(int row)
        {
            // Reads columnHeaders leaves by row index, matching the swapped layout where axis 0
            // runs down the rows; only HeaderItemType.Total counts, not MeasureTotal.
            if (row < this.columnHeaders.GetLeafItems().Count)
            {
                HeaderItem currentItem = this.columnHeaders.GetLeafItems()[row];
                if (currentItem != null)
                {
                    return currentItem.GetItemType() == HeaderItemType.Total;
                }
            }

            return false;
        }

        /// <summary>
        /// Joins the column leaf caption and the row leaf caption, with a newline in tooltip format
        /// or a fixed separator otherwise; any out-of-range index yields an empty string.
        /// </summary>
        internal string GetCellTooltip(int col, int row, bool convertTooltipFormat)
        {
            HeaderItem currentColumnItem = null;
            HeaderItem currentRowItem = null;

            if (col < this.columnHeaders.GetLeafItems().Count)
            {
                currentColumnItem = this.columnHeaders.GetLeafItems()[col];
            }

            if (row < this.rowHeaders.GetLeafItems().Count)
            {
                currentRowItem = this.rowHeaders.GetLeafItems()[row];
            }

            if (currentColumnItem == null || currentRowItem == null)
            {
                return string.Empty;
            }

            string newrow = string.Empty;

            newrow = this.GetXmlSafeHeaderCaption(currentColumnItem.GetTuple(), convertTooltipFormat);

            if (newrow.Length > 0)
            {
                if (convertTooltipFormat)
                {
                    newrow += Environment.NewLine;
                }
                else
                {
                    newrow += StringDecoder.a("ᒕᒉ");
                }
            }

            newrow += this.GetXmlSafeHeaderCaption(currentRowItem.GetTuple(), convertTooltipFormat);

            return newrow;
        }

        internal Tuple GetColumnTuple(int colIndex)
        {
            return this.GetTupleByIndex(colIndex, true);
        }

        internal Tuple GetRowTuple(int rowIndex)
        {
            return this.GetTupleByIndex(rowIndex, false);
        }

        internal void DrillToMember(DataAxisType axis, string tupleString, bool isColumnsTuple)
        {
            // Under a web request the tuple string is URL-decoded first, because it arrives
            // URL-encoded from the page.
            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Server != null)
            {
                tupleString = System.Web.HttpContext.Current.Server.UrlDecode(tupleString);
            }

            AxisDescriptor descriptor = this.myOlapManager.GetAxisDescriptor(axis);

            int axisIndex = 0;

            if (!isColumnsTuple)
            {
                // A rows tuple is inserted after the dimensions already on the axis, while a
                // columns tuple starts at position 0.
                axisIndex = descriptor.Dimensions.Count;
            }

            OlapHelpers.SetAxisDescriptor(tupleString, axis, this.myOlapManager, axisIndex);
        }

        /// <summary>
        /// Creates or reuses headers for a member and then its ancestors until the default level is
        /// reached. With default level depth 1 and a member at depth 3, it processes depths 3, 2
        /// and 1 when ShowAllParentLevels is false, or climbs until the parent is on the All level
        /// when it is true. Returns the new root headers of the last step, and sets lastHeaderItem
        /// to the header of the starting member so later members nest under it.
        /// </summary>
        internal List<HeaderItem> BuildHeaderChain(Level childLevel, Tuple tuple, int memberOrdinal, bool sumforLevel, HeaderItem parentHeaderItem, ref HeaderItem lastHeaderItem)
        {
            MemberCollection members = tuple.Members;
            Member member = members[memberOrdinal];
            Member orgMember = member;

            List<HeaderItem> output = new List<HeaderItem>();
            HeaderItem headerItem = null;
            bool dimensionTotaled = false;

            this.dimensionDescriptor = this.LookupDimensionDescriptor(orgMember);

            do
            {
                // Only the roots from the final iteration are returned, so intermediate lists are
                // discarded.
                output.Clear();
                Tuple memberTuple = this.TrimMemberTuple(members, memberOrdinal, orgMember);

                // When the trimmed tuple is the whole tuple, its totals flag is carried over and
                // decides whether a level total is wanted.
                if (memberTuple.ToUniqueString() == tuple.ToUniqueString())
                {
                    memberTuple.IsTotals = tuple.IsTotals;
                    sumforLevel = tuple.IsTotals;
                }

                bool totalAdded;
                dimensionTotaled = this.AddMemberHeaders(orgMember, output, sumforLevel, out totalAdded, memberTuple, parentHeaderItem, output);

                int sumHeaderIndex = output.Count - 1;
                if (sumHeaderIndex > -1)
                {
                    lastHeaderItem = output[sumHeaderIndex];
                }

                // A reused or parented header is already attached in the tree, so it must not also
                // be returned as a root.
                if (!dimensionTotaled)
                {
                    output.Clear();
                }

                if (headerItem == null)
                {
                    headerItem = lastHeaderItem;
                }
                else if (this.drillDownEnabled && this.GetOlapManager().CanDrillDownMembers() && null != this.dimensionDescriptor)
                {
                    lastHeaderItem.SetState(HeaderState.Expanded);
                }

                // Stops when there is no descriptor or default level, or when the descriptor hides
                // upper levels and the default level is at or below this member's depth.
                if (dimensionDescriptor == null
                  || childLevel == null
                  || (dimensionDescriptor != null && !dimensionDescriptor.ShowAllParentLevels && childLevel.LevelDepth >= orgMember.ParentLevel.LevelDepth))
                {
                    break;
                }

                orgMember = orgMember.ParentMember;
                sumforLevel = false;
            }
            while (orgMember != null && LevelType.All != orgMember.ParentLevel.LevelType);

            lastHeaderItem = headerItem;

            return output;
        }

        /// <summary>
        /// Adds the headers for one member position and moves outList1 and parentHeaderItem down to
        /// that member's children, so the next position nests under it. A false result tells
        /// AddTupleHeaders to stop the tuple without calling tupleHandler. Empty or invisible
        /// members stop at once, as do drilled-down members while headers are hidden.
        /// </summary>
        internal bool AddHeaderForMember(Tuple tuple, int memberOrdinal, ref List<HeaderItem> outList1, ref HeaderItem parentHeaderItem)
        {
            MemberCollection tmpMembers = tuple.Members;
            Member member = tmpMembers[memberOrdinal];
            string memberName = member.ToString();
            if (string.IsNullOrEmpty(memberName) || !member.Visible)
            {
                return false;
            }

            Level defaultLevel = null;
            this.dimensionDescriptor = this.LookupDimensionDescriptor(member);
            if (null != this.dimensionDescriptor)
            {
                defaultLevel = this.GetDefaultLevel(this.dimensionDescriptor);
            }

            if (this.IsMemberDrilledDown(tmpMembers, memberOrdinal, member))
            {
                if (!this.headerStyle.Visible || !this.headersVisible)
                {
                    return false;
                }
            }

            bool sumforLevel = false;

            if (!this.ShouldContinueHeaderBuild(tuple, parentHeaderItem, memberOrdinal, outList1))
            {
                return false;
            }

            // A level subtotal is wanted only for the last member position whose parent is drilled
            // down, totals are on and the header style is visible.
            if (memberOrdinal == tmpMembers.Count - 1
                && member.ParentMember != null
                && this.IsMemberDrilledDown(tuple.Members, memberOrdinal, member.ParentMember)
                && this.headerStyle.Visible
                && this.generateTotals
                && !this.expandedColumnMembers.Contains(this.TrimMemberTuple(tuple.Members, memberOrdinal, member.ParentMember).ToUniqueString()))
            {
                sumforLevel = true;
            }

            HeaderItem lastRowParent = null;
            List<HeaderItem> newHeaderParentList = this.BuildHeaderChain(defaultLevel, tuple, memberOrdinal, sumforLevel, parentHeaderItem, ref lastRowParent);

            outList1.AddRange(newHeaderParentList);

            if (lastRowParent == null)
            {
                return true;
            }

            // Both are ref parameters, so the caller's list and parent change for the next member
            // position.
            outList1 = lastRowParent.GetChildren();
            parentHeaderItem = lastRowParent;
            return true;
        }

        /// <summary>
        /// Decides whether header building continues at this member. A top-level member ends the
        /// tuple: totals for it are skipped when any later member is deeper and the tuple is not a
        /// totals tuple; otherwise a total header is added under the parent and the tuple is passed
        /// to tupleHandler. A deeper member following an All-level member may also add a total
        /// under the parent, and stops when that previous member is drilled down.
        /// </summary>
        internal bool ShouldContinueHeaderBuild(Tuple memberTuple, HeaderItem parentHeaderItem, int memberOrdinal, List<HeaderItem> outList1)
        {
            MemberCollection members = memberTuple.Members;
            Member member = members[memberOrdinal];

            if (member.IsTopLevelMember)
            {
                if (!this.headerStyle.Visible || !this.generateTotals)
                {
                    return false;
                }

                if (!memberTuple.IsTotals)
                {
                    for (int i = memberOrdinal + 1; i < members.Count; i++)
                    {
                        Member newMember = members[i];
                        if (!newMember.IsTopLevelMember)
                        {
                            return false;
                        }
                    }
                }

                if (this.generateTotals && parentHeaderItem != null && null != dimensionDescriptor)
                {
                    HeaderLeaf totalHeader = this.GetHeaderItem(parentHeaderItem.GetKey(), parentHeaderItem, memberTuple);
                    if (totalHeader != null)
                    {
                        // Totals of measure members are marked MeasureTotal so later totals can be
                        // grouped under them.
                        if (member.GetDimension().DimensionType == DimensionType.Measure)
                        {
                            totalHeader.SetItemType(HeaderItemType.MeasureTotal);
                        }

                        parentHeaderItem.SetTotal(totalHeader);
                        outList1.Add(totalHeader);
                    }
                }

                this.tupleHandler(memberTuple);
                return false;
            }

            if (this.generateTotals)
            {
                int previousItem = memberOrdinal - 1;

                if (previousItem > -1)
                {
                    Member prevMember = members[previousItem];

                    // Applies only between two non-measure, non-KPI members, with a descriptor,
                    // when the tuple does not end in a measure or KPI, the member is below depth 0
                    // and the previous member sits on the All level.
                    if (!OlapGridBuilder.IsMeasureOrKpiMember(prevMember)
                      && !OlapGridBuilder.IsMeasureOrKpiMember(member)
                      && null != dimensionDescriptor
                      && !lastMemberIsMeasureOrKpi
                      && member.LevelDepth != 0
                      && prevMember.ParentLevel.LevelType == LevelType.All)
                    {
                        if (parentHeaderItem != null)
                        {
                            HeaderLeaf totalHeader = this.GetHeaderItem(parentHeaderItem.GetKey(), parentHeaderItem, memberTuple);
                            if (totalHeader != null)
                            {
                                parentHeaderItem.SetTotal(totalHeader);
                                outList1.Add(totalHeader);
                            }
                        }

                        if (this.IsMemberDrilledDown(members, previousItem, prevMember))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the caption of the first measure-type member of the header's tuple, or an empty
        /// string when there is none.
        /// </summary>
        private string GetMeasureCaption(HeaderLeaf item)
        {
            if (item.GetTuple() == null)
            {
                return string.Empty;
            }

            foreach (Member member in item.GetTuple().Members)
            {
                Dimension dimension = member.GetDimension();
                if (dimension != null && dimension.DimensionType == DimensionType.Measure)
                {
                    return member.Caption;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Adds headers for one tuple of the axis. Totals mode first emits subtotals closed by this
        /// tuple through AddParentTuples and remembers the members; the last tuple of the axis
        /// stops there. Grand total tuples are placed as total headers, and all other tuples are
        /// walked member by member before tupleHandler gets them.
        /// </summary>
        internal void AddTupleHeaders(Tuple tuple, bool generateTotals, bool tupleIsLastTuple, List<HeaderItem> outList1)
        {
            MemberCollection members = tuple.Members;

            // a tuple under an expanded tuple stands as the parent of its children; its subtotal follows them
            if (!tupleIsLastTuple && !tuple.IsTotals)
            {
                // Prefixes are tested from one member upward: for a tuple (A, X) the manager is
                // asked about (A) and then (A, X).
                Tuple leadingTuple = new Tuple();
                foreach (Member member in members)
                {
                    leadingTuple.Members.Add(member);
                    if (this.myOlapManager.IsMemberDrilledDown(leadingTuple))
                    {
                        return;
                    }
                }
            }

            if (generateTotals && !tuple.IsTotals)
            {
                // No comparison is possible before the first tuple of the axis, when lastTuples is
                // still empty.
                if (this.lastTuples.Count > 0)
                {
                    MemberCollection currentMembers = new MemberCollection(this);
                    foreach (Member member in members)
                    {
                        currentMembers.Add(member);
                    }

                    this.AddParentTuples(currentMembers, generateTotals, outList1);
                }

                // The closing tuple only triggers the remaining subtotals and never gets headers
                // or a table row of its own.
                if (tupleIsLastTuple)
                {
                    return;
                }

                this.lastTuples.Clear();
                foreach (Member member in members)
                {
                    this.lastTuples.Add(member);
                }
            }

            HeaderItem parentHeaderItem = null;

            // A grand total placed after a measure header becomes that header's child; after a
            // MeasureTotal it is grouped with it, creating a group node on first use; otherwise it
            // becomes a root.
            if (OlapGridBuilder.IsTotalsTuple(tuple))
            {
                if (generateTotals)
                {
                    HeaderLeaf totalHeader = this.GetHeaderItem(tuple.ToUniqueString(), null, tuple);
                    if (totalHeader != null)
                    {
                        totalHeader.SetTuple(tuple);
                        int count = outList1.Count;
                        if (count > 0)
                        {
                            HeaderItem lastItem = outList1[count - 1];
                            if (lastItem.GetTuple() != null && OlapGridBuilder.IsMeasureOrKpiMember(lastItem.GetTuple().Members[0]))
                            {
                                lastItem.SetTotal(totalHeader);
                                totalHeader.SetParent(lastItem);
                                lastItem.GetChildren().Add(totalHeader);
                            }
                            else if (lastItem.GetItemType() == HeaderItemType.MeasureTotal)
                            {
                                // The first grouping replaces the lone MeasureTotal in the root
                                // list by a new group holding it and this total, both captioned by
                                // their measure.
                                if (lastItem.GetChildren().Count == 0)
                                {
                                    HeaderLeaf measureParent = new HeaderLeaf(this.GetGridId(), HeaderState.None, HeaderItemType.MeasureTotal);
                                    outList1.Remove(lastItem);
                                    measureParent.GetChildren().Add(lastItem);
                                    measureParent.GetChildren().Add(totalHeader);
                                    outList1.Add(measureParent);
                                    lastItem.SetCaption(this.GetMeasureCaption(lastItem as HeaderLeaf));
                                    totalHeader.SetCaption(this.GetMeasureCaption(totalHeader));
                                }
                                else
                                {
                                    lastItem.GetChildren().Add(totalHeader);
                                    totalHeader.SetCaption(this.GetMeasureCaption(totalHeader));
                                }
                            }
                            else
                            {
                                outList1.Add(totalHeader);
                            }
                        }
                        else
                        {
                            outList1.Add(totalHeader);
                        }
                    }

                    // A grand total gets its column or row only while the header style is visible.
                    if (this.headerStyle.Visible)
                    {
                        this.tupleHandler(tuple);
                    }
                }

                return;
            }

            // Hidden headers turn off totals for everything below, though the grand total case
            // above has already been handled.
            if (!this.headersVisible)
            {
                generateTotals = false;
            }

            // Slot offsets are recomputed per tuple, because tuples can mix hierarchies with
            // different level counts.
            this.ComputeDepthOffsets(tuple.Members);

            this.lastMemberIsMeasureOrKpi = false;
            if (members[members.Count - 1].ParentLevel != null)
            {
                this.lastMemberIsMeasureOrKpi = OlapGridBuilder.IsMeasureOrKpiMember(members[members.Count - 1]);
            }

            this.generateTotals = generateTotals;

            for (int memberOrdinal = 0; memberOrdinal < members.Count; memberOrdinal++)
            {
                if (!this.AddHeaderForMember(tuple, memberOrdinal, ref outList1, ref parentHeaderItem))
                {
                    return;
                }
            }

            this.tupleHandler(tuple);
        }

        protected void RaiseRenderCompleted(object sender, EventArgs e)
        {
            // Handlers run synchronously on the calling thread, at the end of RebuildGrid.
            if (this.renderCompleted != null)
            {
                this.renderCompleted(sender, e);
            }
        }

        /// <summary>
        /// Releases nothing unless disposing is true. Clearing the manager means a later
        /// RebuildGrid returns at its first check, and many fields are null afterwards, so the
        /// object should not be used again.
        /// </summary>
        protected void ReleaseResources(bool disposing)
        {
            if (disposing)
            {
                // Only the run-time applier is removed from each style.
                this.headerStyle.StyleApplier -= new StyleApplierDelegate(OlapGridElementStyle.RunTimeStyleApplier);
                this.cornerHeader.GetStyle().StyleApplier -= new StyleApplierDelegate(OlapGridElementStyle.RunTimeStyleApplier);
                this.rowHeaders.GetColumnStyle().StyleApplier -= new StyleApplierDelegate(OlapGridElementStyle.RunTimeStyleApplier);
                this.columnHeaders.GetRowStyle().StyleApplier -= new StyleApplierDelegate(OlapGridElementStyle.RunTimeStyleApplier);

                if (this.gridStyle != null)
                {
                    this.gridStyle.StyleApplier -= new StyleApplierDelegate(OlapGridElementStyle.RunTimeStyleApplier);
                    this.gridStyle.Dispose();
                    this.gridStyle = null;
                }

                if (this.alternateRowStyle != null)
                {
                    this.alternateRowStyle.StyleApplier -= new StyleApplierDelegate(OlapGridElementStyle.RunTimeStyleApplier);
                    this.alternateRowStyle.Dispose();
                    this.alternateRowStyle = null;
                }

                if (this.headerStyle != null)
                {
                    this.headerStyle.StyleApplier -= new StyleApplierDelegate(OlapGridElementStyle.RunTimeStyleApplier);
                    this.headerStyle.Dispose();
                    this.headerStyle = null;
                }

                if (this.rowHeaders != null)
                {
                    this.columnHeaders.Dispose();
                    this.rowHeaders.Dispose();
                    this.columnHeaders = null;
                    this.rowHeaders = null;
                }

                if (this.lastTuples != null)
                {
                    this.lastTuples.Dispose();
                    this.lastTuples = null;
                }

                this.currentData = null;

                if (this.columnOrdinals != null)
                {
                    this.columnOrdinals.Clear();
                    this.columnOrdinals = null;
                }

                if (this.memberDimensionCacheByHierarchy != null)
                {
                    this.memberDimensionCacheByHierarchy.Clear();
                    this.memberDimensionCacheByHierarchy = null;
                }

                if (this.headerItemsByIndex != null)
                {
                    this.headerItemsByIndex.Clear();
                }

                this.SetOlapManager(null);

                if (this.orphanHeaderItems != null)
                {
                    this.orphanHeaderItems.Clear();
                    this.orphanHeaderItems = null;
                }

                if (this.rowParents != null)
                {
                    this.rowParents.Clear();
                    this.rowParents = null;
                }

                if (this.tableData != null)
                {
                    if (this.headerItemList != null)
                    {
                        this.headerItemList.Clear();
                        this.headerItemList = null;
                    }

                    this.tableData.Dispose();
                    this.tableData = null;
                }

                this.cornerHeader.Dispose();
                this.cornerHeader = null;
                this.countProvider = null;

                if (this.levelOffsetsForTuples != null)
                {
                    this.levelOffsetsForTuples.Clear();
                    this.levelOffsetsForTuples = null;
                }

                if (this.headerItemsByIndex != null)
                {
                    this.headerItemsByIndex.Clear();
                    this.headerItemsByIndex = null;
                }

                this.lastHeaderItemValue = null;
                this.currentData = null;
            }
        }

        /// <summary>
        /// Combines the member's dimension caption with the member caption through a
        /// two-placeholder format string.
        /// </summary>
        private string GetCaptionForDimension(Member member)
        {
            return string.Format(StringDecoder.a("ᓤᒙᓦᒣᒉᓤᒚᓦ"), this.GetCaptionForDimensionbyMember(member), member.Caption);
        }

        /// <summary>
        /// The first member's text is written alone; each further member is added together with a
        /// separator, a newline in tooltip format or a fixed text otherwise. A null or empty tuple
        /// gives an empty string.
        /// </summary>
        private string GetXmlSafeHeaderCaption(Tuple tuple, bool convertTooltipFormat)
        {
            StringBuilder output = new StringBuilder();

            if (tuple != null && tuple.Members.Count > 0)
            {
                Member member = tuple.Members[0];
                output.Append(GetCaptionForDimension(member));

                for (int i = 1; i < tuple.Members.Count; i++)
                {
                    member = tuple.Members[i];
                    output.AppendFormat(StringDecoder.a("ᓤᒚᓦᓤᒙᓦ"), GetCaptionForDimension(member), convertTooltipFormat ? Environment.NewLine : StringDecoder.a("ᒕᒉ"));
                }
            }

            return output.ToString();
        }

        /// <summary>
        /// Non-measure members show their dimension's caption; measures show the localized measures
        /// caption when localization is on, or the MeasuresName constant otherwise; members without
        /// a level show nothing.
        /// </summary>
        private string GetCaptionForDimensionbyMember(Member member)
        {
            if (member.ParentLevel == null)
            {
                return string.Empty;
            }

            if (myOlapManager.LocalizationManager.Enabled)
            {
                if (member.ParentLevel.ParentHierarchy.Name != OlapManager.MeasuresName)
                {
                    return member.ParentLevel.ParentHierarchy.ParentDimension.Caption;
                }

                return myOlapManager.LocalizableStrings.MeasuresCaption;
            }

            if (member.ParentLevel.ParentHierarchy.Name != OlapManager.MeasuresName)
            {
                return member.ParentLevel.ParentHierarchy.ParentDimension.Caption;
            }

            return OlapManager.MeasuresName;
        }

        /// <summary>
        /// True only for a non-empty tuple flagged IsTotals whose members are all measures, KPIs or
        /// top-level members; for example (All Products, Sales) qualifies, while (Bikes, Sales)
        /// does not.
        /// </summary>
        private static bool IsTotalsTuple(Tuple tuple)
        {
            if (tuple.Members.Count == 0 || !tuple.IsTotals)
            {
                return false;
            }

            foreach (Member member in tuple.Members)
            {
                if (!OlapGridBuilder.IsMeasureOrKpiMember(member) && !member.IsTopLevelMember)
                {
                    return false;
                }
            }

            return true;
        }

        private int GetRowCount()
        {
            return this.tableData.Rows.Count;
        }

        private int GetColumnCount()
        {
            return this.tableData.Columns.Count;
        }

        /// <summary>
        /// Exchanges the root items of both header controls and transposes the table; the row roots
        /// are copied before rowHeaders is laid out again so the column header still receives them.
        /// </summary>
        private void SwapHeaderItems()
        {
            if (this.rowHeaders.GetRootItems() == null)
            {
                return;
            }

            List<HeaderItem> items = new List<HeaderItem>();
            items.AddRange(this.rowHeaders.GetRootItems());

            this.rowHeaders.LayOutRootItems(this.columnHeaders.GetRootItems());

            this.columnHeaders.LayOutRootItems(items);

            this.ConvertMemberListToDataTable();
        }

        /// <summary>
        /// Walks every member of the current data up its ancestor chain and reads each ancestor's
        /// ChildMembers; does nothing when disconnected or without data.
        /// </summary>
        private void LoadParentMembers()
        {
            if (myOlapManager != null && myOlapManager.IsConnected)
            {
                CellSet dataSet = myOlapManager.GetCurrentData();

                if (dataSet == null)
                {
                    return;
                }

                foreach (Axis axis in dataSet.Axes)
                {
                    foreach (Tuple t in axis.TupleSet)
                    {
                        foreach (Member m in t.Members)
                        {
                            Member currentMember = m;

                            while (currentMember.ParentMember != null)
                            {
                                currentMember = currentMember.ParentMember;
                                MemberCollection members = currentMember.ChildMembers;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses comma-separated items of the form hash/index, both hexadecimal. For "1A/3,2F/0"
        /// it looks up hash 26 at index 3 and hash 47 at index 0. Members that cannot be found are
        /// skipped; an item without a slash or with non-hex text throws.
        /// </summary>
        private Tuple ConvertStringToTuple(string input)
        {
            Tuple output = new Tuple();

            this.myOlapManager.GetDataSchema();

            string[] delimited = input.Split(new char[] { ',' });

            foreach (string item in delimited)
            {
                string[] bits = item.Split(new[] { '/' });

                int schemaMemberHash = int.Parse(bits[0], System.Globalization.NumberStyles.AllowHexSpecifier);
                int index = int.Parse(bits[1], System.Globalization.NumberStyles.AllowHexSpecifier);

                Member member = OlapHelpers.FindMemberByHash(this.myOlapManager, schemaMemberHash, index);
                if (member != null)
                {
                    output.Members.Add(member);
                }
            }

            return output;
        }

        /// <summary>
        /// Transposes tableData: every old row becomes a column and every old column a row, so 3
        /// columns by 2 rows becomes 2 columns by 3 rows. New columns carry the total flag set to
        /// false and no tuple property, so AddRow must not run on the transposed table.
        /// </summary>
        private void ConvertMemberListToDataTable()
        {
            DataTable swap = new DataTable();
            {
                for (int x = 0; x < this.tableData.Rows.Count; x++)
                {
                    DataColumn workingDataColumn = new DataColumn();
                    workingDataColumn.ExtendedProperties[StringDecoder.a("ᓝᓘᓝᓊᓕ")] = false;
                    swap.Columns.Add(workingDataColumn);
                }

                for (int i = 0; i < this.tableData.Columns.Count; i++)
                {
                    System.Collections.ArrayList row = new System.Collections.ArrayList(this.tableData.Rows.Count);
                    for (int j = 0; j < this.tableData.Rows.Count; j++)
                    {
                        row.Add(this.tableData.Rows[j][i]);
                    }

                    swap.LoadDataRow(row.ToArray(), true);
                }

                this.tableData.Dispose();
                this.tableData = swap;
            }
        }

        /// <summary>
        /// Builds the headers of one axis into a fresh headerItemList. With totals on it first
        /// gathers, for each dimension position, the members that parent total tuples need at that
        /// position: listed schema members for one named dimension, the measure members behind KPIs
        /// or calculated measures for the other, and the All member of the hierarchy in use for
        /// every other dimension. Each tuple then goes through AddTupleHeaders, and remaining
        /// subtotals are emitted at the end.
        /// </summary>
        internal void BuildAxis(int axis, bool generateTotals)
        {
            this.currentAxis = axis;
            this.measuresOnAxis = false;
            this.additionalMembersListByAxis = new Dictionary<int, List<Member>>();
            this.headerItemList = new List<HeaderItem>();
            this.lastHeaderItemValue = string.Empty;
            Axis currentTupleDimension = this.currentData.Axes[axis];

            this.expandedColumnMembers.Clear();
            this.lastTuples = new MemberCollection(this);
            List<DataAxisType> axisTypes = new List<DataAxisType>();
            List<DataAxisType> actualTypes = axisTypes;
            actualTypes.AddRange(new DataAxisType[] { DataAxisType.Columns, DataAxisType.Rows });

            // Axis index 0 maps to DataAxisType.Columns and 1 to DataAxisType.Rows.
            AxisDescriptor axDescriptor = this.GetOlapManager().GetAxisDescriptor(axisTypes[axis]);

            int tupleIndex = 0;

            if (generateTotals)
            {
                foreach (DimensionDescriptor dimension in axDescriptor.Dimensions)
                {
                    List<Member> members = new List<Member>();

                    if (dimension.DimensionName == StringDecoder.a("ᒶᓎᓊᓜᓞᓛᓎᓜ"))
                    {
                        this.measuresOnAxis = true;
                        foreach (DimensionMemberDescriptor member in dimension.Members)
                        {
                            Member metaMember = this.myOlapManager.GetDataSchema().FindMemberByUniqueName(member.MemberUniqueName, true);
                            if (metaMember != null)
                            {
                                members.Add(metaMember);
                            }
                        }
                    }
                    else if (dimension.DimensionName == StringDecoder.a("ᒴᒹᒲᓜ"))
                    {
                        this.measuresOnAxis = true;
                        foreach (DimensionMemberDescriptor member in dimension.Members)
                        {
                            Kpi metaKpi = this.myOlapManager.GetDataSchema().KPIs.FindByUniqueName(member.MemberUniqueName);
                            if (metaKpi != null)
                            {
                                // For each KPI expression the first axis tuple holding its measure
                                // supplies the member, so only measures present on the axis are
                                // used.
                                foreach (KpiExpression expression in metaKpi.Methods)
                                {
                                    foreach (Tuple tuple in currentTupleDimension.TupleSet)
                                    {
                                        Member newMember = tuple.Members.FindByUniqueName(expression.MeasureName);

                                        if (newMember != null)
                                        {
                                            members.Add(newMember);
                                            break;
                                        }
                                    }
                                }

                                continue;
                            }

                            KpiExpression calculatedMeasure = this.myOlapManager.GetDataSchema().KPIs.FindExpressionByMdx(member.MemberUniqueName);

                            if (calculatedMeasure != null)
                            {
                                foreach (Tuple tuple in currentTupleDimension.TupleSet)
                                {
                                    Member newMember = tuple.Members.FindByUniqueName(calculatedMeasure.MeasureName);

                                    if (newMember != null)
                                    {
                                        members.Add(newMember);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Member tupleTopMember = null;

                        // tupleIndex serves both as the dictionary key and as the member position
                        // in the first tuple, so position i of each tuple is assumed to belong to
                        // the i-th dimension.
                        if (currentTupleDimension.TupleSet.Count > 0
                          && currentTupleDimension.TupleSet[0].Members.Count > 0)
                        {
                            tupleTopMember = currentTupleDimension.TupleSet[0].Members[tupleIndex];
                        }

                        if (tupleTopMember != null
                          && tupleTopMember.ParentLevel != null
                          && tupleTopMember.ParentLevel.ParentHierarchy != null
                          && tupleTopMember.ParentLevel.ParentHierarchy.Levels != null
                          && tupleTopMember.ParentLevel.ParentHierarchy.Levels.Count > 0
                          && tupleTopMember.ParentLevel.ParentHierarchy.Levels[0].LevelType == LevelType.All
                          && tupleTopMember.ParentLevel.ParentHierarchy.Levels[0].Members != null
                          && tupleTopMember.ParentLevel.ParentHierarchy.Levels[0].Members.Count > 0)
                        {
                            // Only the first member of an All-type first level is kept, and only
                            // when it reports itself as top level.
                            tupleTopMember = tupleTopMember.ParentLevel.ParentHierarchy.Levels[0].Members[0];
                            if (tupleTopMember.IsTopLevelMember)
                            {
                                members.Add(tupleTopMember);
                            }
                        }
                    }

                    this.additionalMembersListByAxis[tupleIndex] = members;

                    tupleIndex++;
                }
            }

            foreach (Tuple memberTuple in currentTupleDimension.TupleSet)
            {
                this.AddTupleHeaders(memberTuple, generateTotals, false, this.headerItemList);
            }

            if (generateTotals)
            {
                // Without a closing tuple, the pending subtotals are flushed with null members,
                // which lets AddParentTuples climb all the way up.
                if (currentTupleDimension.LastTuple == null)
                {
                    if (this.lastTuples.Count > 0)
                    {
                        this.AddParentTuples(null, generateTotals, this.headerItemList);
                    }

                    this.lastTuples.Clear();
                    return;
                }

                this.AddTupleHeaders(currentTupleDimension.LastTuple, generateTotals, true, this.headerItemList);
            }
        }

        /// <summary>
        /// Emits the subtotals closed between the remembered tuple and the next one, from the last
        /// member position to the first. For remembered (Road Bikes, Sales) and next (Helmets,
        /// Sales), position 1 yields nothing because Sales is a measure, while position 0 builds
        /// (Bikes), completed to (Bikes, Sales), then climbs until both members share a parent
        /// object with equal earlier members. A null members argument climbs to the top.
        /// </summary>
        internal void AddParentTuples(MemberCollection members, bool generateTotals, List<HeaderItem> outList1)
        {
            for (int i = this.lastTuples.Count - 1; i > -1; i--)
            {
                Member member = this.lastTuples[i];
                MemberCollection parentMembers = new MemberCollection(this);
                int count = 0;
                foreach (Member lastMember in this.lastTuples)
                {
                    // Keeps only the first i + 1 remembered members as the prefix from which the
                    // parent total tuple is built.
                    if (count++ >= i + 1)
                    {
                        break;
                    }

                    parentMembers.Add(lastMember);
                }

                while (member != null && member.ParentLevel != null)
                {
                    if (members != null)
                    {
                        if (members[i].ParentLevel == null)
                        {
                            members[i].ParentLevel = this.myOlapManager.GetDataSchema().FindLevelByUniqueName(members[i].LevelUniqueName);
                        }

                        if (member.ParentMember != null && object.ReferenceEquals(member.ParentMember, members[i].ParentMember))
                        {
                            bool differs = false;
                            for (int j = i - 1; j > -1; j--)
                            {
                                if (this.lastTuples[j].UniqueName != members[j].UniqueName)
                                {
                                    differs = true;
                                    break;
                                }
                            }

                            if (!differs)
                            {
                                break;
                            }
                        }

                        // When the next tuple's member is deeper, it is raised one level and the
                        // comparison repeats without emitting a total.
                        if (member.LevelDepth < members[i].LevelDepth)
                        {
                            if (members[i].ParentMember == null)
                            {
                                break;
                            }

                            members[i] = members[i].ParentMember;
                            continue;
                        }
                    }

                    Hierarchy hierarchy = member.GetHierarchy();
                    // A non-aggregatable hierarchy at depth 0 has no meaningful total, so no
                    // further subtotals are produced for this tuple.
                    if (hierarchy != null && !hierarchy.IsAggregatable && member.LevelDepth == 0 && !OlapGridBuilder.IsMeasureOrKpiMember(member))
                    {
                        return;
                    }

                    Tuple parentTuple = this.CreateParentTotalTuple(parentMembers, i, members == null);
                    if (parentTuple != null)
                    {
                        this.ExpandAdditionalMembers(parentTuple, parentTuple.Members.Count, outList1);
                    }

                    member = member.ParentMember;
                    if (member != null)
                    {
                        parentMembers[i] = member;
                    }
                }
            }
        }

        /// <summary>
        /// Completes a parent total tuple from position tupleIndex on with the members gathered by
        /// BuildAxis. A single member is appended in place, while several branch recursively into
        /// clones, so two measures give (Bikes, Sales) and (Bikes, Cost). Each finished tuple gets
        /// headers, is recorded for the cross-tab query of the current axis, and is added to that
        /// axis's descriptor.
        /// </summary>
        private void ExpandAdditionalMembers(Tuple itemInTupleString, int tupleIndex, List<HeaderItem> outList1)
        {
            for (int x = tupleIndex; x < this.lastTuples.Count; x++)
            {
                if (this.additionalMembersListByAxis.ContainsKey(x))
                {
                    List<Member> currentList = this.additionalMembersListByAxis[x];

                    if (currentList.Count > 1)
                    {
                        foreach (Member metaMember in currentList)
                        {
                            Tuple subTuple = itemInTupleString.Clone();
                            subTuple.Members.Add(metaMember);
                            this.ExpandAdditionalMembers(subTuple, x + 1, outList1);
                        }

                        return;
                    }

                    if (currentList.Count > 0)
                    {
                        Member metaMember = currentList[0];
                        itemInTupleString.Members.Add(metaMember);
                    }
                }
            }

            this.AddTupleHeaders(itemInTupleString, true, false, outList1);

            List<Tuple> totals = null;

            if (this.additionalTuplesListByAxis.ContainsKey(this.currentAxis))
            {
                totals = this.additionalTuplesListByAxis[this.currentAxis];
            }
            else
            {
                totals = new List<Tuple>();
                this.additionalTuplesListByAxis[this.currentAxis] = totals;
            }

            totals.Add(itemInTupleString);
            this.SetAxisDescriptor(itemInTupleString, this.axisDescriptors[this.currentAxis]);
        }

        /// <summary>
        /// Adds a member to the axis descriptor, reusing a dimension entry whose name matches the
        /// member's dimension and whose hierarchy, taken from its first member, matches the
        /// member's hierarchy; otherwise a new entry is added, naming the member's level when it is
        /// known.
        /// </summary>
        private void AddDataToAxisDescriptor(Member m, AxisDescriptor workingAD)
        {
            if (m.ParentLevel == null)
            {
                m.ParentLevel = this.myOlapManager.GetDataSchema().FindLevelByUniqueName(m.LevelUniqueName, true);
            }

            Dimension dim = m.GetDimension(this.myOlapManager.GetDataSchema());
            DimensionDescriptor matchingDimension = null;
            Level level = m.ParentLevel;
            Hierarchy parentHierarchy = null;

            if (level != null)
            {
                parentHierarchy = level.ParentHierarchy;
            }

            for (int x = 0; x < workingAD.Dimensions.Count; x++)
            {
                Hierarchy tdHierarchy = null;
                if (null != workingAD.Dimensions[x] && dim.UniqueName == workingAD.Dimensions[x].DimensionName)
                {
                    if (workingAD.Dimensions[x].Members.Count > 0)
                    {
                        DimensionMemberDescriptor testMem = workingAD.Dimensions[x].Members[0];
                        Member checkMe = this.myOlapManager.GetDataSchema().FindMemberByUniqueName(testMem.MemberUniqueName, true);
                        if (checkMe != null && checkMe.ParentLevel != null)
                        {
                            tdHierarchy = checkMe.ParentLevel.ParentHierarchy;
                        }
                        else
                        {
                            tdHierarchy = this.myOlapManager.GetDimensionDescriptorHierarchy(workingAD.Dimensions[x]);
                        }
                    }

                    if (tdHierarchy != null && tdHierarchy.UniqueName == parentHierarchy.UniqueName)
                    {
                        matchingDimension = workingAD.Dimensions[x];
                        break;
                    }
                }
            }

            if (null == matchingDimension)
            {
                if (level != null)
                {
                    matchingDimension = new DimensionDescriptor(dim.UniqueName, level.Name);
                }
                else
                {
                    matchingDimension = new DimensionDescriptor(dim.UniqueName);
                }

                workingAD.Dimensions.Add(matchingDimension);
            }

            DimensionMemberDescriptor mem = new DimensionMemberDescriptor(m.Name, m.UniqueName);
            if (!matchingDimension.Members.Contains(mem))
            {
                matchingDimension.Members.Add(mem);
            }
        }

        private void SetAxisDescriptor(Tuple tuple, AxisDescriptor workingAD)
        {
            foreach (Member member in tuple.Members)
            {
                this.AddDataToAxisDescriptor(member, workingAD);
            }
        }

        /// <summary>
        /// Keeps the first memberCount members and replaces each later member with its parent;
        /// ([Road Bikes], 0) becomes [Bikes] flagged IsTotals. Returns null when a later member
        /// lacks a level or parent or is a measure or KPI, when TotalMembersSetOnTuple rejects the
        /// result (unless useTuple allows a grand-total shape), or when headers are hidden and the
        /// result is not a grand total.
        /// </summary>
        private Tuple CreateParentTotalTuple(MemberCollection tuple, int memberCount, bool useTuple)
        {
            Tuple output = new Tuple();
            output.IsTotals = true;

            for (int x = 0; x < memberCount; x++)
            {
                Member member = tuple[x];
                output.Members.Add(member);
            }

            for (int x = memberCount; x < tuple.Count; x++)
            {
                Member member = tuple[x];
                if (member.ParentLevel == null)
                {
                    return null;
                }

                if (OlapGridBuilder.IsMeasureOrKpiMember(member))
                {
                    return null;
                }

                if (member.ParentMember == null)
                {
                    return null;
                }

                output.Members.Add(member.ParentMember);
            }

            if (useTuple)
            {
                if (!OlapGridBuilder.IsTotalsTuple(output) && !this.TotalMembersSetOnTuple(output))
                {
                    return null;
                }
            }
            else if (!this.TotalMembersSetOnTuple(output))
            {
                return null;
            }

            if (!this.headersVisible && !OlapGridBuilder.IsTotalsTuple(output))
            {
                return null;
            }

            return output;
        }

        /// <summary>
        /// Measures and KPIs always pass. Other members pass only with a descriptor whose default
        /// level resolves and, when ShowAllParentLevels is off, is no deeper than the member's
        /// level: a default depth 2 rejects a member at depth 1. A top-level or parentless member
        /// after at least one accepted member ends the check with true.
        /// </summary>
        private bool TotalMembersSetOnTuple(Tuple tuple)
        {
            int memberCount = 0;

            foreach (Member member in tuple.Members)
            {
                if (member.ParentMember == null || member.IsTopLevelMember)
                {
                    if (memberCount > 0)
                    {
                        return true;
                    }
                }

                DimensionDescriptor thisDescriptor = this.LookupDimensionDescriptor(member);
                if (null != thisDescriptor)
                {
                    if (OlapManager.MeasuresName == thisDescriptor.DimensionName || OlapManager.KpisName == thisDescriptor.DimensionName)
                    {
                        memberCount++;
                        continue;
                    }
                }

                Level filteredLevel = this.GetDefaultLevel(thisDescriptor);
                if (filteredLevel == null)
                {
                    return false;
                }

                if (filteredLevel.LevelDepth > member.ParentLevel.LevelDepth && !thisDescriptor.ShowAllParentLevels)
                {
                    return false;
                }

                memberCount++;
            }

            return true;
        }

        /// <summary>
        /// Creates one empty descriptor per cell set axis and fills it with that axis's tuples; the
        /// array has two slots, so the cell set may have at most two axes.
        /// </summary>
        internal void InitializeAxisDescriptors()
        {
            this.axisDescriptors = new AxisDescriptor[2];
            int index = 0;
            foreach (Axis axis in this.currentData.Axes)
            {
                this.axisDescriptors[index++] = new AxisDescriptor();
            }

            index = 0;
            foreach (Axis axis in this.currentData.Axes)
            {
                foreach (Tuple tuple in axis.TupleSet)
                {
                    this.SetAxisDescriptor(tuple, this.axisDescriptors[index]);
                }

                index++;
            }
        }

        /// <summary>
        /// For members whose hierarchies have 3 and 4 levels the offsets are [0, 3]; a member
        /// without a level adds nothing, so the next member shares its offset.
        /// </summary>
        internal void ComputeDepthOffsets(MemberCollection member)
        {
            int tally = 0;

            this.levelOffsetsForTuples = new List<int>();

            for (int x = 0; x < member.Count; x++)
            {
                this.levelOffsetsForTuples.Add(tally);
                if (member[x].ParentLevel != null)
                {
                    tally += member[x].ParentLevel.ParentHierarchy.Levels.Count;
                }
            }
        }

        /// <summary>
        /// Prefers the matching tuple from the current cell set, which carries its ordinal position
        /// and flags, over the freshly built copy.
        /// </summary>
        private Tuple TrimMemberTuple(MemberCollection tuple, int member, Member newMember)
        {
            Tuple output = new Tuple();

            for (int x = 0; x < member; x++)
            {
                output.Members.Add(tuple[x]);
            }

            output.Members.Add(newMember);

            Tuple memberTuple = this.currentData.GetTupleByUniqueName(output.ToUniqueString());

            if (memberTuple == null)
            {
                return output;
            }

            return memberTuple;
        }

        /// <summary>
        /// Creates a total header under parentItem, keyed by uniqueName plus a fixed suffix.
        /// Returns null when headers are hidden or the parent already has a non-measure total. When
        /// the parent's total is a MeasureTotal, the new total goes into a MeasureTotal group,
        /// created around the existing total on first use, and null is returned because it is
        /// already placed. Otherwise the caller places the returned leaf.
        /// </summary>
        private HeaderLeaf GetHeaderItem(string uniqueName, HeaderItem parentItem, Tuple completeTuple)
        {
            if (!this.GetHeaderStyle().Visible)
            {
                return null;
            }

            bool addDrillUpHeader = true;
            HeaderLeaf matchingHeaderItem = null;

            if (parentItem != null && parentItem.GetTotal() != null)
            {
                if (parentItem.GetTotal().GetItemType() == HeaderItemType.MeasureTotal)
                {
                    if (parentItem.GetTotal().GetChildren().Count == 0)
                    {
                        HeaderLeaf measureParent = new HeaderLeaf(this.GetGridId(), HeaderState.None, HeaderItemType.MeasureTotal);
                        measureParent.GetChildren().Add(parentItem.GetTotal());
                        parentItem.GetChildren().Remove(parentItem.GetTotal());
                        parentItem.GetTotal().SetCaption(this.GetMeasureCaption(parentItem.GetTotal()));
                        parentItem.SetTotal(measureParent);
                        addDrillUpHeader = false;

                        parentItem.GetChildren().Add(measureParent);
                        parentItem = measureParent;
                    }
                    else
                    {
                        parentItem = parentItem.GetTotal();
                        addDrillUpHeader = false;
                    }
                }
                else
                {
                    return null;
                }
            }

            // MeasureTotal headers keep the complete tuple so GetMeasureCaption can name their
            // measure; plain totals reuse the parent's tuple.
            HeaderItemType headerType = measuresOnAxis ? HeaderItemType.MeasureTotal : HeaderItemType.Total;

            string memberCaptionKey = this.GetGridId();
            HeaderLeaf newItem = new HeaderLeaf(memberCaptionKey, HeaderState.None);
            newItem.SetParent(parentItem);
            newItem.SetItemType(headerType);

            if (parentItem != null)
            {
                if (!measuresOnAxis)
                {
                    newItem.SetTuple(parentItem.GetTuple());
                }
                else
                {
                    newItem.SetTuple(completeTuple);
                }
            }

            if (!addDrillUpHeader)
            {
                newItem.SetCaption(this.GetMeasureCaption(newItem));
            }

            if (parentItem != null && HeaderItemType.MeasureTotal != parentItem.GetItemType())
            {
                parentItem.SetTotal(newItem);
            }

            newItem.SetKey(uniqueName + StringDecoder.a("ᒗᒽᓘᓝᓊᓕ"));

            if (!addDrillUpHeader)
            {
                parentItem.GetChildren().Add(newItem);
            }

            if (matchingHeaderItem == null)
            {
                if (addDrillUpHeader)
                {
                    matchingHeaderItem = newItem;
                }
            }

            return matchingHeaderItem;
        }

        /// <summary>
        /// Replaces the last member with its parent, so (A, Road Bikes) gives (A, Bikes); a last
        /// member without a parent is dropped and the result is one member shorter.
        /// </summary>
        private Tuple GetParentTuple(Tuple tuple)
        {
            Tuple output = new Tuple();
            Member member;
            for (int i = 0; i < tuple.Members.Count - 1; i++)
            {
                member = tuple.Members[i];
                output.Members.Add(member);
            }

            member = tuple.Members[tuple.Members.Count - 1];
            if (member.ParentLevel == null)
            {
                Level level = this.myOlapManager.GetDataSchema().FindLevelByUniqueName(member.LevelUniqueName);
                member.ParentLevel = level;
            }

            if (member.ParentMember != null)
            {
                output.Members.Add(member.ParentMember);
            }

            return output;
        }

        /// <summary>
        /// A hit needs an in-range slot whose header has exactly the requested key; anything else
        /// returns null so a new header is created.
        /// </summary>
        private HeaderItem FindStoredHeader(string uniqueName, long index)
        {
            if (index < 0 || this.headerItemsByIndex.Count - 1 < index)
            {
                return null;
            }

            HeaderItem item = this.headerItemsByIndex[(int)index];
            if (item != null && item.GetKey() == uniqueName)
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// Moves every orphan waiting for key under headerItem, taking it out of its old parent and
        /// the root list. For a totals tuple it also adds the missing total header and returns
        /// false; otherwise true.
        /// </summary>
        private bool AttachOrphans(HeaderItem headerItem, Tuple memberTuple, Member member, string key, List<HeaderItem> outList1)
        {
            List<HeaderItem> orphans = null;
            if (this.orphanHeaderItems.TryGetValue(key, out orphans))
            {
                foreach (HeaderItem orphan in orphans)
                {
                    HeaderItem oldParent = orphan.GetParent();
                    if (oldParent != null)
                    {
                        oldParent.GetChildren().Remove(orphan);
                    }

                    orphan.SetParent(headerItem);
                    outList1.Remove(orphan);
                }

                headerItem.GetChildren().AddRange(orphans);
                foreach (HeaderItem orphan in orphans)
                {
                    orphan.SetParent(headerItem);
                }

                this.orphanHeaderItems.Remove(key);
            }

            if (memberTuple.IsTotals)
            {
                if (headerItem.GetTotal() == null)
                {
                    HeaderLeaf totalHeader = this.GetHeaderItem(member.UniqueName, headerItem, memberTuple);
                    if (totalHeader != null)
                    {
                        headerItem.SetTotal(totalHeader);
                        headerItem.GetChildren().Add(totalHeader);
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds or creates the header for one member. Slots come from levelOffsetsForTuples plus
        /// level depth: with offsets [0, 3], a member at position 1 and depth 2 uses slot 5 and its
        /// parent slot 4, and a stored parent there overrides parentHeaderItem. A new header with
        /// no fitting parent becomes an orphan. Returns true only for a new header without a
        /// parent.
        /// </summary>
        private bool AddMemberHeaders(Member member, List<HeaderItem> output, bool sumforLevel, out bool totalAdded, Tuple memberTuple, HeaderItem parentHeaderItem, List<HeaderItem> outList1)
        {
            string uniqueName = memberTuple.ToUniqueString();
            string parentUniqueName = this.GetParentTuple(memberTuple).ToUniqueString();
            totalAdded = false;
            bool isNew = true;
            long index = this.levelOffsetsForTuples[memberTuple.Members.Count - 1];
            long parentIndex = index;
            if (member.ParentMember != null)
            {
                parentIndex += member.ParentMember.LevelDepth;
            }

            HeaderItem storedParent = this.FindStoredHeader(parentUniqueName, parentIndex);
            if (storedParent != null)
            {
                parentHeaderItem = storedParent;
            }

            HeaderLeaf totalHeader = null;
            index += member.LevelDepth;
            HeaderItem headerItem = this.FindStoredHeader(uniqueName, index);

            if (headerItem == null)
            {
                headerItem = this.CreateHeaderItem(member, memberTuple, parentHeaderItem, uniqueName, index, sumforLevel, ref totalHeader, ref isNew);

                Dimension parentDimension = null;
                Hierarchy parentHierarchy = null;
                if (parentHeaderItem != null && parentHeaderItem.GetTuple().Members.Count > 0)
                {
                    Member parentMember = parentHeaderItem.GetTuple().Members[parentHeaderItem.GetTuple().Members.Count - 1];
                    parentDimension = parentMember.GetDimension();
                    if (parentMember.ParentLevel != null)
                    {
                        parentHierarchy = parentMember.ParentLevel.ParentHierarchy;
                    }
                }

                // A header is orphaned when it has no parent, when the parent's dimension differs
                // from the descriptor's dimension name wrapped in fixed delimiters, or when parent
                // and member belong to different hierarchies.
                if (parentHeaderItem == null
                  || (this.dimensionDescriptor != null && parentDimension != null && parentDimension.UniqueName != StringDecoder.a("ᓄ") + this.dimensionDescriptor.DimensionName + StringDecoder.a("ᓆ"))
                  || (parentHierarchy != null && member.ParentLevel != null && member.ParentLevel.ParentHierarchy != null && parentHierarchy.UniqueName != member.ParentLevel.ParentHierarchy.UniqueName))
                {
                    List<HeaderItem> orphans = null;
                    if (!this.orphanHeaderItems.TryGetValue(parentUniqueName, out orphans))
                    {
                        orphans = new List<HeaderItem>();
                        this.orphanHeaderItems[parentUniqueName] = orphans;
                    }

                    orphans.Add(headerItem);
                }

                if (headerItem != null)
                {
                    output.Add(headerItem);
                }

                // BuildHeaderChain climbs from child to parent, so the header built just before
                // named this key as its parent; its waiting orphans, including that child, are
                // attached now.
                if (this.lastHeaderItemValue == uniqueName)
                {
                    this.AttachOrphans(headerItem, memberTuple, member, uniqueName, outList1);
                }

                this.lastHeaderItemValue = parentUniqueName;
            }
            else
            {
                if (memberTuple.IsTotals)
                {
                    if (headerItem.GetTotal() == null)
                    {
                        totalHeader = this.GetHeaderItem(member.UniqueName, headerItem, memberTuple);
                        if (totalHeader != null)
                        {
                            headerItem.SetTotal(totalHeader);
                            headerItem.GetChildren().Add(totalHeader);
                        }
                    }

                    sumforLevel = false;
                }

                isNew = false;
                output.Add(headerItem);
            }

            // For a requested level subtotal the total is keyed by the tuple with its last member
            // replaced by that member's parent, and is put first in the output.
            if (sumforLevel && member.ParentMember != null && !memberTuple.IsTotals)
            {
                Tuple parentTuple = new Tuple();
                for (int i = 0; i < memberTuple.Members.Count - 1; i++)
                {
                    parentTuple.Members.Add(memberTuple.Members[i]);
                }

                parentTuple.Members.Add(member.ParentMember);
                totalHeader = this.GetHeaderItem(parentTuple.ToUniqueString(), parentHeaderItem, memberTuple);
            }

            if (totalHeader != null)
            {
                if (sumforLevel)
                {
                    output.Insert(0, totalHeader);
                    totalAdded = true;
                }
            }

            headerItem.SetTuple(memberTuple);
            return isNew;
        }

        /// <summary>
        /// Grows the list with nulls until the position exists, then stores the item there; from 0
        /// entries, position 3 adds four nulls. Negative positions are ignored.
        /// </summary>
        private void SetHeaderStorage(HeaderItem item, long index)
        {
            int position = (int)index;
            if (position < 0)
            {
                return;
            }

            for (int i = this.headerItemsByIndex.Count - 1; i < position; i++)
            {
                this.headerItemsByIndex.Add(null);
            }

            this.headerItemsByIndex[position] = item;
        }

        /// <summary>
        /// None when drilling is unavailable, there is no descriptor or the member has no children;
        /// Collapsed unless both the member flag and the manager report it drilled down; otherwise
        /// Expanded.
        /// </summary>
        private HeaderState GetHeaderState(Member member, Tuple tuple)
        {
            if (!this.drillDownEnabled || !this.GetOlapManager().CanDrillDownMembers() || null == this.dimensionDescriptor)
            {
                return HeaderState.None;
            }

            if (!member.HasChildMembers)
            {
                return HeaderState.None;
            }

            if (!member.DrilledDown || !this.myOlapManager.IsMemberDrilledDown(tuple))
            {
                return HeaderState.Collapsed;
            }

            return HeaderState.Expanded;
        }

        /// <summary>
        /// Resolves a missing level on the member itself, by unique name and then by name, and
        /// looks up the descriptor cached for its hierarchy, creating and caching a bare descriptor
        /// from the schema dimension when absent. Failures are reported to the manager and give
        /// null, as does a null cache.
        /// </summary>
        private DimensionDescriptor LookupDimensionDescriptor(Member member)
        {
            DimensionDescriptor descriptor = null;
            if (member == null)
            {
                return null;
            }

            try
            {
                if (member.ParentLevel == null)
                {
                    Level level = this.myOlapManager.GetDataSchema().FindLevelByUniqueName(member.LevelUniqueName);
                    if (level == null)
                    {
                        level = this.myOlapManager.GetDataSchema().FindLevelByName(string.Empty, member.LevelUniqueName);
                        if (level == null)
                        {
                            return null;
                        }
                    }

                    member.ParentLevel = level;
                }

                if (this.memberDimensionCacheByHierarchy != null
                  && !this.memberDimensionCacheByHierarchy.TryGetValue(member.ParentLevel.ParentHierarchy.UniqueName, out descriptor)
                  && !this.memberDimensionCacheByHierarchy.TryGetValue(member.ParentLevel.ParentHierarchy.UniqueName, out descriptor))
                {
                    Dimension dimension = this.myOlapManager.GetDataSchema().Dimensions.FindByUniqueName(member.ParentLevel.ParentHierarchy.UniqueName);
                    if (dimension != null)
                    {
                        descriptor = new DimensionDescriptor(dimension.UniqueName);
                        this.memberDimensionCacheByHierarchy.Add(member.ParentLevel.ParentHierarchy.UniqueName, descriptor);
                    }
                }
            }
            catch (Exception ex)
            {
                this.myOlapManager.OnErrorDetected(ex);
            }

            return descriptor;
        }

        /// <summary>
        /// Needs the member's own DrilledDown flag. A descriptor listing the member in ParentList
        /// answers true; otherwise the tuple of the earlier members plus this member is checked,
        /// with grand total shapes always treated as not drilled.
        /// </summary>
        private bool IsMemberDrilledDown(MemberCollection members, int memberOrdinal, Member member)
        {
            if (member == null)
            {
                return false;
            }

            if (!member.DrilledDown)
            {
                return false;
            }

            DimensionDescriptor descriptor = this.LookupDimensionDescriptor(member);
            if (null != descriptor && descriptor.ParentList.Contains(member.UniqueName))
            {
                return true;
            }

            Tuple tuple = new Tuple();
            for (int i = 0; i < members.Count; i++)
            {
                if (i != memberOrdinal)
                {
                    tuple.Members.Add(members[i]);
                }
                else
                {
                    tuple.Members.Add(member);
                    break;
                }
            }

            if (OlapGridBuilder.IsTotalsTuple(tuple))
            {
                return false;
            }

            return this.GetOlapManager().IsMemberDrilledDown(tuple);
        }

        /// <summary>
        /// The level named by the descriptor is found by unique name, then by dimension and level
        /// name; without a level name the dimension's default level is used. Null results are
        /// cached as well.
        /// </summary>
        private Level GetDefaultLevel(DimensionDescriptor descriptor)
        {
            Level level = null;
            if (null == descriptor)
            {
                return null;
            }

            if (this.defaultDimensionLevelCache.ContainsKey(descriptor))
            {
                level = this.defaultDimensionLevelCache[descriptor];
            }
            else
            {
                if (!string.IsNullOrEmpty(descriptor.LevelName))
                {
                    level = this.myOlapManager.DataProvider.GetDataSchema(this.myOlapManager.CurrentCubeName).FindLevelByUniqueName(descriptor.LevelName);
                    if (level == null)
                    {
                        level = this.myOlapManager.DataProvider.GetDataSchema(this.myOlapManager.CurrentCubeName).FindLevelByName(descriptor.DimensionName, descriptor.LevelName);
                    }
                }
                else
                {
                    Dimension dimension = descriptor.GetDimension(this.myOlapManager.DataProvider.GetDataSchema(this.myOlapManager.CurrentCubeName));
                    if (dimension != null)
                    {
                        level = dimension.GetDefaultLevel();
                    }
                }

                this.defaultDimensionLevelCache[descriptor] = level;
            }

            return level;
        }

        private Tuple GetTupleByIndex(int index, bool isColumn)
        {
            // With swapped axes the request is mirrored, so a column index reads the row header's
            // leaves; an out-of-range index returns null.
            if (this.axesSwapped)
            {
                isColumn = !isColumn;
            }

            Tuple tuple = null;
            GridHeader header;
            if (!isColumn)
            {
                header = this.columnHeaders;
            }
            else
            {
                header = this.rowHeaders;
            }

            if (index < header.GetLeafItems().Count)
            {
                HeaderItem item = header.GetLeafItems()[index];
                tuple = item.GetTuple();
            }

            return tuple;
        }

        private string GetKpiImage(Tuple tuple, int axis, object value)
        {
            // An empty or null result means the value has no KPI image, which is how AddRow
            // decides to keep the text.
            string imageUrl;
            return OlapHelpers.GetKpiImageFromSource(this, tuple, axis, value, out imageUrl);
        }

        /// <summary>
        /// Stores the total flag and the tuple as column properties and appends the tuple's
        /// ordinal, keeping column i and columnOrdinals[i] aligned; null tuples add nothing.
        /// </summary>
        private void AddColumn(Tuple tuple)
        {
            if (tuple == null)
            {
                return;
            }

            DataColumn column = new DataColumn();
            column.ExtendedProperties.Add(StringDecoder.a("ᓝᓘᓝᓊᓕ"), tuple.IsTotals);
            this.tableData.Columns.Add(column);
            column.ExtendedProperties.Add(StringDecoder.a("ᒽᓞᓙᓕᓎ"), tuple);

            this.columnOrdinals.Add(tuple.OrdinalPosition);
        }

        /// <summary>
        /// In the first pass the tuple is recorded and only non-total cells are read from
        /// currentData at (column ordinal, row ordinal) before a new row is loaded. The totals pass
        /// fills total cells from the cross-dimension cell sets and writes the row found by the
        /// tuple's position in rawDataSource; DataRow.ItemArray skips null entries, so first-pass
        /// values stay in place.
        /// </summary>
        private void AddRow(Tuple tuple, bool totalsPass)
        {
            object[] values = new object[this.columnOrdinals.Count];
            if (!totalsPass)
            {
                this.rawDataSource.Add(tuple);
            }

            for (int i = 0; i < this.columnOrdinals.Count; i++)
            {
                Cell cell = null;
                bool isTotalColumn = (bool)this.tableData.Columns[i].ExtendedProperties[StringDecoder.a("ᓝᓘᓝᓊᓕ")];
                Tuple columnTuple = (Tuple)this.tableData.Columns[i].ExtendedProperties[StringDecoder.a("ᒽᓞᓙᓕᓎ")];

                if (isTotalColumn || tuple.IsTotals)
                {
                    if (!totalsPass)
                    {
                        continue;
                    }

                    for (int axis = 0; axis < 2; axis++)
                    {
                        if (this.crossDimensionTuples[axis] != null)
                        {
                            Tuple rowTuple = this.crossDimensionTuples[axis].GetTupleByUniqueName(tuple.ToUniqueString());
                            Tuple colTuple = this.crossDimensionTuples[axis].GetTupleByUniqueName(columnTuple.ToUniqueString());
                            if (rowTuple != null && colTuple != null)
                            {
                                // The axis 0 query has column totals on its first axis, so the
                                // index is (column, row); the axis 1 query is the other way round.
                                if (axis == 0)
                                {
                                    cell = this.crossDimensionTuples[axis].GetCell(new int[] { colTuple.OrdinalPosition, rowTuple.OrdinalPosition });
                                }
                                else
                                {
                                    cell = this.crossDimensionTuples[axis].GetCell(new int[] { rowTuple.OrdinalPosition, colTuple.OrdinalPosition });
                                }

                                break;
                            }
                        }
                    }
                }
                else if (!totalsPass)
                {
                    cell = this.currentData.GetCell(new int[] { this.columnOrdinals[i], tuple.OrdinalPosition });
                }

                if (cell != null)
                {
                    string imageUrl = string.Empty;
                    OlapGridBuilder.CellValue value = new OlapGridBuilder.CellValue(cell.FormattedValue, false);
                    if (cell.Value != null)
                    {
                        if (this.showValues)
                        {
                            // AddRow only runs while currentAxis is 1, so the row tuple is checked
                            // for a KPI image on axis 1 and the column tuple on axis 0.
                            int otherAxis;
                            if (this.currentAxis != 0)
                            {
                                otherAxis = 0;
                            }
                            else
                            {
                                otherAxis = 1;
                            }

                            imageUrl = this.GetKpiImage(tuple, this.currentAxis, cell.Value);
                            if (string.IsNullOrEmpty(imageUrl))
                            {
                                imageUrl = this.GetKpiImage(columnTuple, otherAxis, cell.Value);
                            }
                        }

                        if (!string.IsNullOrEmpty(imageUrl))
                        {
                            value = new OlapGridBuilder.CellValue(imageUrl, true);
                        }
                    }

                    // A cell property with a fixed name marks the cell as emphasized, which
                    // IsCellFlagged later reads.
                    if (cell.Properties.FindByName(StringDecoder.a("ᓎᓛᓛᓘᓛᒬᓘᓍᓎ")) != null)
                    {
                        value.isEmphasized = true;
                    }

                    values[i] = value.Serialize();
                }
            }

            if (!totalsPass)
            {
                this.tableData.LoadDataRow(values, true);
                return;
            }

            int rowIndex = this.rawDataSource.IndexOf(tuple);
            if (rowIndex > this.tableData.Rows.Count - 1)
            {
                this.tableData.LoadDataRow(values, true);
            }

            this.tableData.Rows[rowIndex].ItemArray = values;
        }

        private void AddDataRow(Tuple tuple)
        {
            this.AddRow(tuple, false);
        }

        /// <summary>
        /// Cell content as stored in the table: emphasis flag, image flag and the Base64 of the
        /// UTF-8 text, joined by a separator. Text "12" with both flags false gives False, False
        /// and MTI=. Base64 output contains no commas, so Parse's split keeps the text part whole.
        /// </summary>
        [Serializable]
        internal class CellValue
        {
            internal string text;
            internal bool isImage;
            internal bool isEmphasized;

            internal CellValue()
            {
            }

            internal CellValue(string val, bool isImage)
            {
                this.text = val;
                this.isImage = isImage;
            }

            public static OlapGridBuilder.CellValue Parse(string value)
            {
                if (value == null)
                {
                    return null;
                }

                OlapGridBuilder.CellValue result = new OlapGridBuilder.CellValue();
                string[] parts = value.Split(new char[] { ',' });
                // Fewer than three parts returns null; non-boolean flags make bool.Parse throw,
                // and bad Base64 makes the conversion throw.
                if (parts.Length < 3)
                {
                    return null;
                }

                result.isEmphasized = bool.Parse(parts[0]);
                result.isImage = bool.Parse(parts[1]);
                byte[] bytes = Convert.FromBase64String(parts[2]);
                result.text = Encoding.UTF8.GetString(bytes);
                return result;
            }

            public string Serialize()
            {
                byte[] bytes = new byte[0];
                if (this.text != null)
                {
                    bytes = Encoding.UTF8.GetBytes(this.text);
                }

                return this.isEmphasized.ToString() + StringDecoder.a("ᒕ") + this.isImage.ToString() + StringDecoder.a("ᒕ") + Convert.ToBase64String(bytes);
            }

            public override string ToString()
            {
                return this.text;
            }
        }

        /// <summary>
        /// Receives each tuple that reaches the end of header building for the current axis.
        /// </summary>
        private delegate void TupleHandler(Tuple tuple);

        /// <summary>
        /// Reports the current column or row count of tableData.
        /// </summary>
        private delegate int CountProvider();
    }
}
