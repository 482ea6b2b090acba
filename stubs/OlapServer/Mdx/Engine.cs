// Stand-in for an Analysis Services server (no OLAP server is available here): evaluates the parsed MDX over the
// cube's facts. Cells are summed from the fact rows matching every coordinate; counts are Int32.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace OlapServer.Mdx
{
    internal class MdxTuple
    {
        public readonly Member[] Members;
        public MdxTuple(params Member[] members) { Members = members; }
        public string Key { get { return string.Join("|", Members.Select(m => m.UniqueName)); } }
    }

    internal class MdxSet
    {
        public readonly List<MdxTuple> Tuples;
        public MdxSet(IEnumerable<MdxTuple> tuples) { Tuples = tuples.ToList(); }
    }

    /// <summary>The evaluation context: the cube, the query's calculated members and sets, and the current coordinate.</summary>
    internal class Context
    {
        public Session Session;
        public Cube Cube;
        public Dictionary<string, Member> Calculated = new Dictionary<string, Member>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, MdxSet> Sets = new Dictionary<string, MdxSet>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<Hierarchy, Member> Coordinate = new Dictionary<Hierarchy, Member>();
        /// <summary>A slicer of more than one tuple: stored cells are summed over it.</summary>
        public List<MdxTuple> Slicer;
        public MdxTuple Current;
        public int Depth;

        public Context With(IEnumerable<Member> members)
        {
            Context c = (Context)MemberwiseClone();
            c.Coordinate = new Dictionary<Hierarchy, Member>(Coordinate);
            foreach (Member m in members) c.Coordinate[m.Hierarchy] = m;
            return c;
        }

        public Member Get(Hierarchy h)
        {
            Member m;
            return Coordinate.TryGetValue(h, out m) ? m : h.DefaultMember;
        }
    }

    internal static partial class Engine
    {
        internal static QueryResult Execute(Session session, string statement)
        {
            Statement s = Parser.ParseStatement(statement ?? string.Empty);
            CreateSetStatement create = s as CreateSetStatement;
            if (create != null)
            {
                Context c = NewContext(session, create.Cube);
                MdxSet set = ToSet(Eval(create.Expression, c), c);
                Dictionary<string, MdxSet> sets;
                if (!session.SessionSets.TryGetValue(c.Cube.Name, out sets))
                    session.SessionSets[c.Cube.Name] = sets = new Dictionary<string, MdxSet>(StringComparer.OrdinalIgnoreCase);
                sets[create.Name] = set;
                return null;
            }
            DropSetStatement drop = s as DropSetStatement;
            if (drop != null)
            {
                Context c = NewContext(session, drop.Cube);
                Dictionary<string, MdxSet> sets;
                if (!session.SessionSets.TryGetValue(c.Cube.Name, out sets) || !sets.Remove(drop.Name))
                    throw new OlapException("The set '[" + drop.Name + "]' was not found in the cube '" + c.Cube.Name + "'.");
                return null;
            }
            DropVisualTotalsStatement visual = s as DropVisualTotalsStatement;
            if (visual != null)
            {
                // visual totals only live in the sets and queries that ask for them, so there is nothing kept to reset
                NewContext(session, visual.Cube);
                return null;
            }
            return Select(session, (SelectStatement)s);
        }

        private static Context NewContext(Session session, string cubeName)
        {
            Cube cube = cubeName == null ? session.Catalog.Cubes.FirstOrDefault() : session.Catalog.FindCube(cubeName);
            if (cube == null) throw new OlapException("Query: The cube '" + cubeName + "' either does not exist or has not been processed.");
            return new Context { Session = session, Cube = cube };
        }

        private static QueryResult Select(Session session, SelectStatement s)
        {
            Context c = NewContext(session, s.Cube);
            foreach (Definition d in s.With)
            {
                if (d.IsSet)
                    c.Sets[d.Name[d.Name.Count - 1].Text] = ToSet(Eval(d.Expression, c), c);
                else
                    DefineMember(c, d);
            }

            ResultAxis slicerAxis = null;
            if (s.Where != null)
            {
                MdxSet where = ToSet(Eval(s.Where, c), c);
                if (where.Tuples.Count == 1) c = c.With(where.Tuples[0].Members);
                else if (where.Tuples.Count > 1) c.Slicer = where.Tuples;
                slicerAxis = new ResultAxis("SlicerAxis", Hierarchies(where), Positions(where.Tuples), new List<string>());
            }

            List<List<MdxTuple>> axes = new List<List<MdxTuple>>();
            foreach (AxisSpec a in s.Axes)
                axes.Add(ToSet(Eval(a.Set, c), c).Tuples);
            // NON EMPTY: keep the tuples having a value against some combination of the other axes' tuples
            List<List<MdxTuple>> original = axes.Select(a => a.ToList()).ToList();
            for (int i = 0; i < s.Axes.Count; i++)
            {
                if (!s.Axes[i].NonEmpty) continue;
                int axis = i;
                List<List<MdxTuple>> others = original.Where((a, k) => k != axis).ToList();
                axes[i] = axes[i].Where(t => Combinations(others).Any(o => CellValue(c.With(t.Members.Concat(o.SelectMany(x => x.Members)))) != null)).ToList();
            }

            List<ResultAxis> resultAxes = new List<ResultAxis>();
            for (int i = 0; i < axes.Count; i++)
                resultAxes.Add(new ResultAxis("Axis" + i, Hierarchies(new MdxSet(axes[i])), Positions(axes[i]), s.Axes[i].Properties));

            // cells in ordinal order: axis 0 varies fastest
            List<ResultCell> cells = new List<ResultCell>();
            foreach (List<MdxTuple> combination in Combinations(axes.AsEnumerable().Reverse().ToList()))
            {
                Context cc = c.With(combination.AsEnumerable().Reverse().SelectMany(t => t.Members));
                object v = CellValue(cc);
                cells.Add(new ResultCell(cells.Count, v, Format(v, cc)));
            }
            return new QueryResult(c.Cube, resultAxes, slicerAxis, cells);
        }

        private static IEnumerable<List<MdxTuple>> Combinations(List<List<MdxTuple>> axes)
        {
            IEnumerable<List<MdxTuple>> result = new[] { new List<MdxTuple>() };
            foreach (List<MdxTuple> axis in axes)
            {
                List<MdxTuple> a = axis;
                result = result.SelectMany(prefix => a.Select(t => new List<MdxTuple>(prefix) { t }));
            }
            return result;
        }

        private static List<Hierarchy> Hierarchies(MdxSet set)
        {
            return set.Tuples.Count == 0 ? new List<Hierarchy>() : set.Tuples[0].Members.Select(m => m.Hierarchy).ToList();
        }

        private static List<ResultTuple> Positions(List<MdxTuple> tuples)
        {
            return tuples.Select((t, i) => new ResultTuple(i, t.Members)).ToList();
        }

        private static void DefineMember(Context c, Definition d)
        {
            // [Measures].[Name], [Dimension].[Parent member...].[Name], or a bare [Name] (a measure)
            string name = d.Name[d.Name.Count - 1].Text;
            Member parent = null;
            Hierarchy h = c.Cube.MeasuresDimension.DefaultHierarchy;
            if (d.Name.Count > 1)
            {
                object owner = Resolve(c, d.Name.Take(d.Name.Count - 1).ToList(), false);
                parent = owner as Member;
                h = parent != null ? parent.Hierarchy : owner is Dimension ? ((Dimension)owner).DefaultHierarchy : owner as Hierarchy;
                if (h == null) throw new OlapException("Query: The parent of the calculated member '" + name + "' was not found.");
            }
            Level level = parent != null && parent.Level.Depth + 1 < h.Levels.Count ? h.Levels[parent.Level.Depth + 1] : h.Levels[h.AllMember != null && h.Levels.Count > 1 ? 1 : 0];
            Member m = new Member
            {
                Name = name, Caption = name, Description = string.Empty, Level = level, Parent = parent ?? h.AllMember, Type = OlapTypes.MemberFormula,
                UniqueName = (parent != null ? parent.UniqueName : h.UniqueName) + ".[" + name.Replace("]", "]]") + "]", Formula = d.Expression,
            };
            c.Calculated[m.UniqueName] = m;
            c.Calculated[name] = m;
        }

        // ---------------------------------------------------------------- cells

        internal static object CellValue(Context c)
        {
            if (++c.Depth > 64) throw new OlapException("Query: Infinite recursion detected while calculating a cell.");
            try
            {
                foreach (KeyValuePair<Hierarchy, Member> kv in c.Coordinate)
                    if (kv.Value.VisualParts != null)
                        return Sum(kv.Value.VisualParts.Select(p => CellValue(c.With(new[] { p }))));
                // The order of calculated members is fixed here: one on a non-measure hierarchy is
                // evaluated before a calculated measure, and no SOLVE_ORDER is consulted, unlike
                // Analysis Services, which chooses by solve order.
                Member calc = c.Coordinate.Values.Where(m => m.IsCalculated).OrderBy(m => m.Hierarchy.Dimension.IsMeasures).FirstOrDefault();
                if (calc != null)
                    return ToScalar(Eval(calc.Formula, c), c);

                Member measureMember = c.Get(c.Cube.MeasuresDimension.DefaultHierarchy);
                Measure measure = c.Cube.Measures.FirstOrDefault(m => m.UniqueName == measureMember.UniqueName);
                if (measure == null) return null;
                List<Hierarchy> hierarchies = c.Cube.Dimensions.Where(d => !d.IsMeasures).SelectMany(d => d.Hierarchies).ToList();
                object total = null;
                foreach (MdxTuple slice in c.Slicer ?? new List<MdxTuple> { new MdxTuple() })
                {
                    Member[] filter = hierarchies.Select(h =>
                    {
                        Member m;
                        if (c.Coordinate.TryGetValue(h, out m)) return m;
                        return slice.Members.FirstOrDefault(x => x.Hierarchy == h) ?? h.DefaultMember;
                    }).ToArray();
                    foreach (Fact f in c.Cube.Facts)
                    {
                        bool match = true;
                        for (int i = 0; i < hierarchies.Count && match; i++)
                            match = filter[i] == null || filter[i].Type == OlapTypes.MemberAll || filter[i].IsAncestorOrSelfOf(f.Members[hierarchies[i]]);
                        if (!match) continue;
                        // Only Count is told apart: every other aggregator, Min, Max and
                        // DistinctCount included, sums the measure's column here, whereas Analysis
                        // Services applies the measure's own aggregation.
                        if (string.Equals(measure.Aggregator, "Count", StringComparison.OrdinalIgnoreCase))
                            total = (total == null ? 0 : (int)total) + 1;
                        else
                        {
                            double v;
                            if (f.Values.TryGetValue(measure.Column, out v)) total = (total == null ? 0.0 : (double)total) + v;
                        }
                    }
                }
                return total;
            }
            finally { c.Depth--; }
        }

        private static object Sum(IEnumerable<object> values)
        {
            object total = null;
            foreach (object v in values)
                if (v != null) total = total == null ? v : Arithmetic("+", total, v);
            return total;
        }

        private static string Format(object v, Context c)
        {
            if (v == null) return string.Empty;
            Member mm = c.Get(c.Cube.MeasuresDimension.DefaultHierarchy);
            Measure measure = c.Cube.Measures.FirstOrDefault(m => m.UniqueName == mm.UniqueName);
            // The format string is applied with .NET double formatting in the invariant culture
            // and only to double values, so a Count result is never formatted, and named formats
            // such as Currency or Percent are not read the way Analysis Services reads them.
            if (measure != null && !string.IsNullOrEmpty(measure.FormatString) && v is double)
                return ((double)v).ToString(measure.FormatString, CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        // ---------------------------------------------------------------- conversions

        internal static MdxSet ToSet(object v, Context c)
        {
            if (v is MdxSet) return (MdxSet)v;
            if (v is MdxTuple) return new MdxSet(new[] { (MdxTuple)v });
            if (v is Member) return new MdxSet(new[] { new MdxTuple((Member)v) });
            if (v is Level) return new MdxSet(((Level)v).Members.Select(m => new MdxTuple(m)));
            if (v is Hierarchy || v is Dimension) return new MdxSet(new[] { new MdxTuple(ToMember(v)) });
            if (v == null) return new MdxSet(new MdxTuple[0]);
            throw new OlapException("Query: A set was expected but a value of type " + v.GetType().Name + " was found.");
        }

        internal static Member ToMember(object v)
        {
            if (v is Member) return (Member)v;
            if (v is Dimension) v = ((Dimension)v).DefaultHierarchy;
            if (v is Hierarchy) return ((Hierarchy)v).DefaultMember;
            if (v is MdxTuple && ((MdxTuple)v).Members.Length == 1) return ((MdxTuple)v).Members[0];
            if (v is MdxSet && ((MdxSet)v).Tuples.Count == 1) return ToMember(((MdxSet)v).Tuples[0]);
            throw new OlapException("Query: A member was expected.");
        }

        private static MdxTuple ToTuple(object v)
        {
            if (v is MdxTuple) return (MdxTuple)v;
            if (v is MdxSet && ((MdxSet)v).Tuples.Count == 1) return ((MdxSet)v).Tuples[0];
            return new MdxTuple(ToMember(v));
        }

        internal static object ToScalar(object v, Context c)
        {
            if (v is Member || v is Dimension || v is Hierarchy) return CellValue(c.With(new[] { ToMember(v) }));
            if (v is MdxTuple) return CellValue(c.With(((MdxTuple)v).Members));
            if (v is MdxSet) return Sum(((MdxSet)v).Tuples.Select(t => CellValue(c.With(t.Members))));
            if (v is Level) return ((Level)v).UniqueName;
            return v;
        }

        private static double ToNumber(object v)
        {
            if (v == null) return 0;
            if (v is bool) return (bool)v ? 1 : 0;
            if (v is string)
            {
                double d;
                return double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
            return Convert.ToDouble(v, CultureInfo.InvariantCulture);
        }

        private static bool ToBool(object v)
        {
            return v is bool ? (bool)v : v is string ? ((string)v).Length > 0 : ToNumber(v) != 0;
        }

        /// <summary>Orders scalars: empty first, numbers by value, text without regard to case.</summary>
        internal static int Compare(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : ToNumber(b) > 0 ? -1 : ToNumber(b) < 0 ? 1 : 0) : -Compare(b, a);
            if ((a is string && !IsNumeric(a)) || (b is string && !IsNumeric(b)))
                return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            return ToNumber(a).CompareTo(ToNumber(b));
        }

        private static bool IsNumeric(object v)
        {
            double d;
            return !(v is string) || double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        private static object Arithmetic(string op, object a, object b)
        {
            if (op == "+" && (a is string || b is string)) return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
            if (a == null && b == null) return null;
            if ((op == "*" || op == "/") && (a == null || b == null)) return null;
            if (a is int && b is int && op != "/")
            {
                int x = (int)a, y = (int)b;
                return op == "+" ? x + y : op == "-" ? x - y : x * y;
            }
            if (a is int && b == null || a == null && b is int)
                return op == "+" ? (a ?? b) : a == null ? -(int)b : a;
            double p = ToNumber(a), q = ToNumber(b);
            // Dividing by zero gives an empty cell here, while Analysis Services returns infinity.
            if (op == "/") return q == 0 ? (object)null : p / q;
            return op == "+" ? p + q : op == "-" ? p - q : p * q;
        }
    }
}
