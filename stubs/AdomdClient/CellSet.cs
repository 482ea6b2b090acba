// Stand-in for the ADOMD.NET client (Microsoft.AnalysisServices.AdomdClient): the cellset of a query (axes,
// positions as tuples of members, cells), read from the stand-in OLAP server's query result.
using System.Collections.Generic;
using System.Linq;
using S = OlapServer;

namespace Microsoft.AnalysisServices.AdomdClient
{
    public sealed class CellSet
    {
        private readonly S.QueryResult _result;

        internal CellSet(AdomdConnection connection, S.QueryResult result)
        {
            _result = result;
            CubeDef cube = new CubeDef(connection, result.Cube);
            Axes = new AxisCollection(result.Axes.Select(a => new Axis(cube, a)));
            Cells = new CellCollection(result);
        }

        public AxisCollection Axes { get; private set; }
        public CellCollection Cells { get; private set; }
        public Cell this[int index] { get { return Cells[index]; } }
        public Cell this[int index1, int index2] { get { return Cells[index1, index2]; } }
    }

    public sealed class AxisCollection : AdomdList<Axis>
    {
        internal AxisCollection(IEnumerable<Axis> items) : base(items) { }
    }

    public sealed class Axis
    {
        internal Axis(CubeDef cube, S.ResultAxis axis)
        {
            Name = axis.Name;
            Set = new Set(cube, axis);
        }

        public string Name { get; private set; }
        public Set Set { get; private set; }
    }

    public sealed class Set
    {
        internal Set(CubeDef cube, S.ResultAxis axis)
        {
            Hierarchies = new HierarchyCollection(axis.Hierarchies.Select(h => new Hierarchy(new Dimension(cube, h.Dimension), h)));
            List<Tuple> tuples = new List<Tuple>();
            for (int i = 0; i < axis.Tuples.Count; i++)
            {
                S.ResultTuple t = axis.Tuples[i], next = i + 1 < axis.Tuples.Count ? axis.Tuples[i + 1] : null;
                tuples.Add(new Tuple(t.Ordinal, t.Members.Select((m, k) =>
                    new Member(cube, m, axis.Properties, next != null && next.Members[k].Parent != null && next.Members[k].Parent.UniqueName == m.UniqueName))));
            }
            Tuples = new TupleCollection(tuples);
        }

        public HierarchyCollection Hierarchies { get; private set; }
        public TupleCollection Tuples { get; private set; }
    }

    public sealed class TupleCollection : AdomdList<Tuple>
    {
        internal TupleCollection(IEnumerable<Tuple> items) : base(items) { }
    }

    public sealed class Tuple
    {
        internal Tuple(int ordinal, IEnumerable<Member> members) { TupleOrdinal = ordinal; Members = new MemberCollection(members); }
        public int TupleOrdinal { get; private set; }
        public MemberCollection Members { get; private set; }
    }

    public sealed class CellCollection
    {
        private readonly S.QueryResult _result;
        internal CellCollection(S.QueryResult result) { _result = result; }

        public int Count { get { return _result.Cells.Count; } }
        public Cell this[int index] { get { return new Cell(_result.Cells[index]); } }

        /// <summary>The cell at one position per axis (a single number is the cell ordinal when there are several axes).</summary>
        public Cell this[params int[] indexes] { get { return new Cell(_result.GetCell(indexes)); } }
    }

    /// <summary>
    /// Only Value and FormattedValue are exposed; the ADOMD.NET Cell also has a CellProperties
    /// collection, which this stub lacks.
    /// </summary>
    public sealed class Cell
    {
        private readonly S.ResultCell _cell;
        internal Cell(S.ResultCell cell) { _cell = cell; }
        public object Value { get { return _cell.Value; } }
        public string FormattedValue { get { return _cell.FormattedValue; } }
    }
}
