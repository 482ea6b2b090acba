// Stand-in for an Analysis Services server (no OLAP server is available here): evaluation of MDX expressions:
// names, operators, set functions (CrossJoin, NonEmpty, VisualTotals, TopCount..., Order, Filter, Subset...) and
// member/level/set properties.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace OlapServer.Mdx
{
    internal static partial class Engine
    {
        internal static object Eval(Node n, Context c)
        {
            LiteralNode lit = n as LiteralNode;
            if (lit != null) return lit.Value;
            NameNode name = n as NameNode;
            if (name != null) return Resolve(c, name.Segments, true);
            SetNode set = n as SetNode;
            if (set != null) return new MdxSet(set.Items.SelectMany(i => ToSet(Eval(i, c), c).Tuples));
            ParenNode paren = n as ParenNode;
            if (paren != null)
            {
                if (paren.Items.Count == 1) return Eval(paren.Items[0], c);
                List<object> items = paren.Items.Select(i => Eval(i, c)).ToList();
                if (items.Any(i => i is MdxSet && ((MdxSet)i).Tuples.Count != 1)) return CrossJoin(items.Select(i => ToSet(i, c)));
                return new MdxTuple(items.SelectMany(i => ToTuple(i).Members).ToArray());
            }
            UnaryNode u = n as UnaryNode;
            if (u != null)
            {
                object v = u.Op == "NOT" ? Eval(u.Operand, c) : ToScalar(Eval(u.Operand, c), c);
                return u.Op == "NOT" ? (object)!ToBool(ToScalar(v, c)) : v == null ? null : v is int ? (object)(-(int)v) : -ToNumber(v);
            }
            BinaryNode b = n as BinaryNode;
            if (b != null) return Binary(b, c);
            DotNode dot = n as DotNode;
            if (dot != null) return Dot(dot, c);
            return Call((CallNode)n, c);
        }

        private static object Binary(BinaryNode b, Context c)
        {
            if (b.Op == "AND" || b.Op == "OR")
            {
                bool left = ToBool(ToScalar(Eval(b.Left, c), c));
                if (b.Op == "AND" ? !left : left) return left;
                return ToBool(ToScalar(Eval(b.Right, c), c));
            }
            object l = Eval(b.Left, c), r = Eval(b.Right, c);
            if (b.Op == "IS") return l is Member && r is Member && ((Member)l).UniqueName == ((Member)r).UniqueName;
            if ((l is MdxSet || r is MdxSet) && (b.Op == "*" || b.Op == "+" || b.Op == "-"))
            {
                MdxSet x = ToSet(l, c), y = ToSet(r, c);
                if (b.Op == "*") return CrossJoin(new[] { x, y });
                if (b.Op == "+") return Distinct(x.Tuples.Concat(y.Tuples));
                HashSet<string> except = new HashSet<string>(y.Tuples.Select(t => t.Key));
                return new MdxSet(x.Tuples.Where(t => !except.Contains(t.Key)));
            }
            l = ToScalar(l, c);
            r = ToScalar(r, c);
            switch (b.Op)
            {
                case "=": return Compare(l, r) == 0;
                case "<>": return Compare(l, r) != 0;
                case "<": return Compare(l, r) < 0;
                case ">": return Compare(l, r) > 0;
                case "<=": return Compare(l, r) <= 0;
                case ">=": return Compare(l, r) >= 0;
                default: return Arithmetic(b.Op, l, r);
            }
        }

        // ---------------------------------------------------------------- names

        internal static object Resolve(Context c, List<NameSegment> segs, bool mustExist)
        {
            string full = new NameNode { Segments = segs }.Text;
            Member calc;
            if (c.Calculated.TryGetValue(full, out calc) || (segs.Count == 1 && c.Calculated.TryGetValue(segs[0].Text, out calc))) return calc;
            object o = c.Cube.FindObject(full);
            if (o != null) return o;
            if (segs.Count == 1 || (segs.Count == 2 && string.Equals(segs[0].Text, c.Cube.Name, StringComparison.OrdinalIgnoreCase)))
            {
                string n = segs[segs.Count - 1].Text;
                MdxSet set;
                if (c.Sets.TryGetValue(n, out set)) return set;
                Dictionary<string, MdxSet> sessionSets;
                if (c.Session.SessionSets.TryGetValue(c.Cube.Name, out sessionSets) && sessionSets.TryGetValue(n, out set)) return set;
                NamedSet named = c.Cube.NamedSets.FirstOrDefault(s => string.Equals(s.Name, n, StringComparison.OrdinalIgnoreCase));
                if (named != null) return ToSet(Eval(Parser.ParseExpression(named.Expression), c), c);
                Dimension d = c.Cube.FindDimension(n);
                if (d != null) return d;
                Measure m = c.Cube.FindMeasure(n);
                if (m != null) return m.Member;
                if (!segs[0].Bracketed && segs.Count == 1) return null; // an unknown bare word has no value
            }
            else
            {
                // step through names: dimension, hierarchy, level, then members by name or &[key]
                object cur = c.Cube.FindDimension(segs[0].Text);
                for (int i = 1; cur != null && i < segs.Count; i++)
                    cur = Step(cur, segs[i]);
                if (cur != null) return cur;
            }
            if (!mustExist) return null;
            throw new OlapException("Query: The '" + full + "' object was not found in the cube '" + c.Cube.Name + "'.");
        }

        private static object Step(object cur, NameSegment s)
        {
            Func<IEnumerable<Member>, Member> pick = ms => ms.FirstOrDefault(m => s.Key ? m.Key == s.Text : string.Equals(m.Name, s.Text, StringComparison.OrdinalIgnoreCase));
            Dimension d = cur as Dimension;
            if (d != null)
            {
                Hierarchy h = d.Hierarchies.FirstOrDefault(x => !s.Key && string.Equals(x.Name, s.Text, StringComparison.OrdinalIgnoreCase));
                if (h != null && h != d.DefaultHierarchy) return h;
                cur = d.DefaultHierarchy;
            }
            Hierarchy hier = cur as Hierarchy;
            if (hier != null)
            {
                Level l = hier.Levels.FirstOrDefault(x => !s.Key && string.Equals(x.Name, s.Text, StringComparison.OrdinalIgnoreCase));
                if (l != null) return l;
                return (hier.AllMember != null ? pick(new[] { hier.AllMember }) : null) ?? pick(hier.Levels.Count == 0 ? new Member[0] : hier.AllMember != null ? hier.AllMember.Children : hier.Levels[0].Members);
            }
            Level level = cur as Level;
            if (level != null) return pick(level.Members);
            Member member = cur as Member;
            return member != null ? pick(member.Children) : null;
        }

        // ---------------------------------------------------------------- properties and methods: x.Word, x.Word(args)

        private static object Dot(DotNode d, Context c)
        {
            if (d.Word == "CURRENT")
            {
                if (c.Current == null) throw new OlapException("Query: The CURRENT function cannot be called outside an iteration over the set.");
                return c.Current;
            }
            object t = Eval(d.Target, c);
            switch (d.Word)
            {
                case "MEMBERS":
                case "ALLMEMBERS":
                    {
                        if (t is Dimension) t = ((Dimension)t).DefaultHierarchy;
                        List<Member> list = t is Level ? ((Level)t).Members.ToList() : t is Hierarchy ? ((Hierarchy)t).GetAllMembers().ToList() : null;
                        if (list == null) throw new OlapException("Query: " + d.Word + " needs a level, hierarchy or dimension.");
                        if (d.Word == "ALLMEMBERS") list.AddRange(CalculatedOf(c, t as Hierarchy ?? ((Level)t).Hierarchy, t as Level));
                        return new MdxSet(list.Select(m => new MdxTuple(m)));
                    }
                case "CHILDREN":
                    return new MdxSet(ToMember(t).Children.Select(m => new MdxTuple(m)));
                case "PARENT":
                    return ToMember(t).Parent;
                case "CURRENTMEMBER":
                    return c.Get(t is Dimension ? ((Dimension)t).DefaultHierarchy : t as Hierarchy ?? ToMember(t).Hierarchy);
                case "ITEM":
                    {
                        int i = (int)ToNumber(ToScalar(Eval(d.Args[0], c), c));
                        if (t is MdxSet) return i >= 0 && i < ((MdxSet)t).Tuples.Count ? ((MdxSet)t).Tuples[i] : null;
                        MdxTuple tuple = ToTuple(t);
                        return i >= 0 && i < tuple.Members.Length ? tuple.Members[i] : null;
                    }
                case "COUNT":
                    return t is MdxTuple ? ((MdxTuple)t).Members.Length : t is Hierarchy ? ((Hierarchy)t).Levels.Count : ToSet(t, c).Tuples.Count;
                case "LEVEL":
                    return ToMember(t).Level;
                case "ORDINAL":
                    return t is Level ? ((Level)t).Depth : ToMember(t).LevelDepth;
                case "HIERARCHY":
                    return t is Level ? ((Level)t).Hierarchy : t as Hierarchy ?? ToMember(t).Hierarchy;
                case "DIMENSION":
                    return t is Level ? ((Level)t).Hierarchy.Dimension : t is Hierarchy ? ((Hierarchy)t).Dimension : t as Dimension ?? ToMember(t).Hierarchy.Dimension;
            }
            if (t is Level || t is Hierarchy || t is Dimension)
            {
                string[] names = t is Level ? new[] { ((Level)t).Name, ((Level)t).UniqueName, ((Level)t).Caption }
                    : t is Hierarchy ? new[] { ((Hierarchy)t).Name, ((Hierarchy)t).UniqueName, ((Hierarchy)t).Caption }
                    : new[] { ((Dimension)t).Name, ((Dimension)t).UniqueName, ((Dimension)t).Caption };
                int i = d.Word == "NAME" ? 0 : d.Word == "UNIQUENAME" || d.Word == "LEVEL_UNIQUE_NAME" ? 1 : d.Word == "CAPTION" ? 2 : -1;
                if (i >= 0) return names[i];
            }
            else if (t != null)
            {
                Member m = ToMember(t);
                return m.GetProperty(d.Word);
            }
            if (t == null) return null;
            throw new OlapException("Query: The function " + d.Word + " cannot be used here.");
        }

        private static IEnumerable<Member> CalculatedOf(Context c, Hierarchy h, Level level)
        {
            return c.Calculated.Values.Distinct().Where(m => m.Hierarchy == h && (level == null || m.Level == level));
        }

        // ---------------------------------------------------------------- functions

        private static object Call(CallNode f, Context c)
        {
            List<Node> a = f.Args;
            Func<int, MdxSet> set = i => ToSet(Eval(a[i], c), c);
            Func<int, object> scalar = i => ToScalar(Eval(a[i], c), c);
            switch (f.Name)
            {
                case ":":
                    {
                        Member from = ToMember(Eval(a[0], c)), to = ToMember(Eval(a[1], c));
                        List<Member> ms = from.Level.Members.ToList();
                        int x = ms.IndexOf(from), y = ms.IndexOf(to);
                        return new MdxSet(ms.Skip(Math.Min(x, y)).Take(Math.Abs(y - x) + 1).Select(m => new MdxTuple(m)));
                    }
                case "CROSSJOIN":
                    return CrossJoin(a.Select((x, i) => set(i)));
                case "GENERATE":
                    // the second set for each tuple of the first as the current one, duplicates once
                    return Distinct(set(0).Tuples.SelectMany(t => ToSet(Eval(a[1], Iterate(c, t)), c).Tuples));
                case "NONEMPTY":
                    {
                        MdxSet s = set(0);
                        List<MdxTuple> against = a.Count > 1 ? set(1).Tuples : new List<MdxTuple> { new MdxTuple() };
                        return new MdxSet(s.Tuples.Where(t => against.Any(o => CellValue(c.With(t.Members.Concat(o.Members))) != null)));
                    }
                case "VISUALTOTALS":
                    // Only the set is read: a caption pattern given as a second argument, which
                    // Analysis Services uses to name the totals, is ignored here.
                    return VisualTotals(set(0));
                case "ADDCALCULATEDMEMBERS":
                    {
                        MdxSet s = set(0);
                        List<MdxTuple> list = s.Tuples.ToList();
                        foreach (Level l in s.Tuples.Where(t => t.Members.Length == 1).Select(t => t.Members[0].Level).Distinct().ToList())
                            list.AddRange(CalculatedOf(c, l.Hierarchy, l).Select(m => new MdxTuple(m)));
                        return Distinct(list);
                    }
                case "TOPCOUNT":
                case "BOTTOMCOUNT":
                    {
                        MdxSet s = set(0);
                        int n = (int)ToNumber(scalar(1));
                        if (a.Count < 3) return new MdxSet(s.Tuples.Take(n));
                        return new MdxSet(Ranked(s, a[2], c, f.Name == "TOPCOUNT").Take(n).Select(p => p.Key));
                    }
                case "TOPPERCENT":
                case "BOTTOMPERCENT":
                    {
                        bool top = f.Name.StartsWith("TOP", StringComparison.Ordinal);
                        List<KeyValuePair<MdxTuple, object>> ranked = Ranked(set(0), a[2], c, top);
                        double limit = ranked.Sum(p => ToNumber(p.Value)) * ToNumber(scalar(1)) / 100.0;
                        List<MdxTuple> result = new List<MdxTuple>();
                        double sum = 0;
                        foreach (KeyValuePair<MdxTuple, object> p in ranked)
                        {
                            if (sum >= limit && result.Count > 0) break;
                            result.Add(p.Key);
                            sum += ToNumber(p.Value);
                        }
                        return new MdxSet(result);
                    }
                case "ORDER":
                    return Order(set(0), a[1], a.Count > 2 ? ((NameNode)a[2]).Segments[0].Text.ToUpperInvariant() : "ASC", c);
                case "FILTER":
                    {
                        MdxSet s = set(0);
                        return new MdxSet(s.Tuples.Where(t => ToBool(ToScalar(Eval(a[1], Iterate(c, t)), Iterate(c, t)))));
                    }
                case "SUBSET":
                    {
                        MdxSet s = set(0);
                        int start = (int)ToNumber(scalar(1));
                        return new MdxSet(a.Count > 2 ? s.Tuples.Skip(start).Take((int)ToNumber(scalar(2))) : s.Tuples.Skip(start));
                    }
                case "DISTINCT":
                    return Distinct(set(0).Tuples);
                case "EXISTING":
                    // keep the tuples that agree with the current coordinate (the slicer) on their hierarchies
                    return new MdxSet(set(0).Tuples.Where(t => t.Members.All(m =>
                    {
                        Member cur;
                        return !c.Coordinate.TryGetValue(m.Hierarchy, out cur) || cur.IsCalculated || m.Hierarchy.Dimension.IsMeasures
                            || cur.IsAncestorOrSelfOf(m) || m.IsAncestorOrSelfOf(cur);
                    })));
                case "COUNT":
                    {
                        MdxSet s = set(0);
                        bool excludeEmpty = a.Count > 1 && a[1] is NameNode && ((NameNode)a[1]).Segments[0].Text.Equals("EXCLUDEEMPTY", StringComparison.OrdinalIgnoreCase);
                        return excludeEmpty ? s.Tuples.Count(t => CellValue(c.With(t.Members)) != null) : s.Tuples.Count;
                    }
                case "MEMBERS":
                    {
                        object v = Eval(a[0], c);
                        return v is string ? Eval(Parser.ParseExpression((string)v), c) : ToSet(v, c);
                    }
                case "IIF":
                    return ToBool(scalar(0)) ? Eval(a[1], c) : Eval(a[2], c);
                case "LEN":
                    {
                        object v = scalar(0);
                        return v == null ? 0 : Convert.ToString(v, CultureInfo.InvariantCulture).Length;
                    }
                case "ISEMPTY":
                    return scalar(0) == null;
                case "ISANCESTOR":
                    {
                        Member ancestor = ToMember(Eval(a[0], c)), m = ToMember(Eval(a[1], c));
                        return m.Parent != null && ancestor.IsAncestorOrSelfOf(m.Parent);
                    }
            }
            // Functions outside the cases above, such as Descendants, Head, Tail, Sum or
            // Aggregate, throw here even though Analysis Services provides them.
            throw new OlapException("Query: The '" + f.Name + "' function does not exist.");
        }

        private static Context Iterate(Context c, MdxTuple t)
        {
            Context i = c.With(t.Members);
            i.Current = t;
            return i;
        }

        private static MdxSet CrossJoin(IEnumerable<MdxSet> sets)
        {
            IEnumerable<MdxTuple> result = new[] { new MdxTuple() };
            foreach (MdxSet s in sets)
            {
                MdxSet x = s;
                result = result.SelectMany(p => x.Tuples.Select(t => new MdxTuple(p.Members.Concat(t.Members).ToArray())));
            }
            return new MdxSet(result);
        }

        private static MdxSet Distinct(IEnumerable<MdxTuple> tuples)
        {
            HashSet<string> seen = new HashSet<string>();
            return new MdxSet(tuples.Where(t => seen.Add(t.Key)));
        }

        /// <summary>Tuples with their values, largest first for top, smallest first for bottom (ties keep set order).</summary>
        private static List<KeyValuePair<MdxTuple, object>> Ranked(MdxSet s, Node expr, Context c, bool descending)
        {
            List<KeyValuePair<MdxTuple, object>> list = s.Tuples.Select(t => new KeyValuePair<MdxTuple, object>(t, ToScalar(Eval(expr, Iterate(c, t)), Iterate(c, t)))).ToList();
            Comparer<object> cmp = Comparer<object>.Create(Compare);
            return (descending ? list.OrderByDescending(p => p.Value, cmp) : list.OrderBy(p => p.Value, cmp)).ToList();
        }

        /// <summary>
        /// ORDER: BASC/BDESC sort all tuples by value; ASC/DESC keep the hierarchy (a parent before its children, siblings
        /// ordered by value) along the first member of each tuple.
        /// </summary>
        private static MdxSet Order(MdxSet s, Node expr, string flag, Context c)
        {
            bool desc = flag == "DESC" || flag == "BDESC";
            Comparer<object> cmp = Comparer<object>.Create((x, y) => desc ? Compare(y, x) : Compare(x, y));
            Func<MdxTuple, object> value = t => ToScalar(Eval(expr, Iterate(c, t)), Iterate(c, t));
            if (flag == "BASC" || flag == "BDESC")
                return new MdxSet(s.Tuples.Select(t => new { t, v = value(t) }).OrderBy(p => p.v, cmp).Select(p => p.t));

            Dictionary<string, object> cache = new Dictionary<string, object>();
            Func<MdxTuple, Member, object> valueAt = (t, m) =>
            {
                MdxTuple at = new MdxTuple(new[] { m }.Concat(t.Members.Skip(1)).ToArray());
                object v;
                if (!cache.TryGetValue(at.Key, out v)) cache[at.Key] = v = value(at);
                return v;
            };
            Func<Member, int> position = m => m.Parent == null ? m.Level.Members.IndexOf(m) : m.Parent.Children.IndexOf(m);
            Comparison<MdxTuple> compare = (x, y) =>
            {
                List<Member> px = Path(x.Members[0]), py = Path(y.Members[0]);
                for (int i = 0; i < Math.Min(px.Count, py.Count); i++)
                {
                    if (px[i].UniqueName == py[i].UniqueName) continue;
                    int r = cmp.Compare(valueAt(x, px[i]), valueAt(y, py[i]));
                    return r != 0 ? r : position(px[i]).CompareTo(position(py[i]));
                }
                if (px.Count != py.Count) return px.Count.CompareTo(py.Count);
                return x.Members.Length > 1 ? cmp.Compare(value(x), value(y)) : 0;
            };
            return new MdxSet(s.Tuples.OrderBy(t => t, Comparer<MdxTuple>.Create(compare)));
        }

        private static List<Member> Path(Member m)
        {
            List<Member> path = new List<Member>();
            for (; m != null; m = m.Parent) path.Insert(0, m);
            return path;
        }

        /// <summary>VISUALTOTALS: a member whose descendants are also in the set totals only those descendants.</summary>
        private static MdxSet VisualTotals(MdxSet s)
        {
            if (s.Tuples.Count == 0) return s;
            int width = s.Tuples[0].Members.Length;
            List<Dictionary<string, Member>> replaced = new List<Dictionary<string, Member>>();
            for (int i = 0; i < width; i++)
            {
                List<Member> members = s.Tuples.Select(t => t.Members[i]).GroupBy(m => m.UniqueName).Select(g => g.First()).OrderByDescending(m => m.LevelDepth).ToList();
                Dictionary<string, Member> map = new Dictionary<string, Member>();
                foreach (Member m in members)
                {
                    if (m.IsCalculated) continue;
                    // nearest descendants of m in the set (none of their ancestors below m in the set)
                    List<Member> parts = members.Where(d => d != m && d.LevelDepth > m.LevelDepth && m.IsAncestorOrSelfOf(d)
                        && !members.Any(x => x != m && x != d && x.LevelDepth > m.LevelDepth && x.LevelDepth < d.LevelDepth && m.IsAncestorOrSelfOf(x) && x.IsAncestorOrSelfOf(d))).ToList();
                    if (parts.Count > 0)
                        map[m.UniqueName] = m.CloneAs(parts.Select(p => map.ContainsKey(p.UniqueName) ? map[p.UniqueName] : p).ToList());
                }
                replaced.Add(map);
            }
            return new MdxSet(s.Tuples.Select(t => new MdxTuple(t.Members.Select((m, i) => replaced[i].ContainsKey(m.UniqueName) ? replaced[i][m.UniqueName] : m).ToArray())));
        }
    }
}
