// Stand-in for an Analysis Services server (no OLAP server is available here): the catalog model
// (catalogs, cubes, dimensions, hierarchies, levels, members, measures, KPIs, named sets and facts)
// that the ADOMD.NET and ADOMD COM client stand-ins expose.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace OlapServer
{
    /// <summary>A database of the server: a named group of cubes.</summary>
    public class Catalog
    {
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public IList<Cube> Cubes { get; } = new List<Cube>();

        public Cube FindCube(string name)
        {
            foreach (Cube c in Cubes)
                if (string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)) return c;
            return null;
        }
    }

    public class Cube
    {
        internal readonly Dictionary<string, object> UniqueNames = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public string Name { get; internal set; }
        public string Caption { get; internal set; }
        public string Description { get; internal set; }
        public Catalog Catalog { get; internal set; }
        public DateTime LastUpdated { get; internal set; }
        public IList<Dimension> Dimensions { get; } = new List<Dimension>();
        public IList<MeasureGroup> MeasureGroups { get; } = new List<MeasureGroup>();
        public IList<Measure> Measures { get; } = new List<Measure>();
        public IList<Kpi> Kpis { get; } = new List<Kpi>();
        public IList<NamedSet> NamedSets { get; } = new List<NamedSet>();
        /// <summary>Fact rows: the leaf member of each dimension and the measure columns.</summary>
        public IList<Fact> Facts { get; } = new List<Fact>();
        public Dimension MeasuresDimension { get; internal set; }

        public Dimension FindDimension(string name)
        {
            foreach (Dimension d in Dimensions)
                if (string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(d.UniqueName, name, StringComparison.OrdinalIgnoreCase)) return d;
            return null;
        }

        /// <summary>Finds a dimension, hierarchy, level or member by its unique name.</summary>
        public object FindObject(string uniqueName)
        {
            object o;
            return uniqueName != null && UniqueNames.TryGetValue(uniqueName, out o) ? o : null;
        }

        public Member FindMember(string uniqueName) { return FindObject(uniqueName) as Member; }

        public Measure FindMeasure(string name)
        {
            foreach (Measure m in Measures)
                if (string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(m.UniqueName, name, StringComparison.OrdinalIgnoreCase)) return m;
            return null;
        }

        internal void Register(string uniqueName, object o) { UniqueNames[uniqueName] = o; }
    }

    /// <summary>OLE DB for OLAP numbering (MD_DIMTYPE_*, MDLEVEL_TYPE_*, MDMEMBER_TYPE_*, hierarchy origin).</summary>
    public static class OlapTypes
    {
        public const int DimensionTime = 1, DimensionMeasure = 2, DimensionOther = 3;
        public const int LevelRegular = 0, LevelAll = 1, LevelCalculated = 2;
        public const int MemberRegular = 1, MemberAll = 2, MemberMeasure = 3, MemberFormula = 4;
        public const int OriginUserDefined = 1, OriginAttribute = 2;
    }

    public class Dimension
    {
        public string Name { get; internal set; }
        public string UniqueName { get; internal set; }
        public string Caption { get; internal set; }
        public string Description { get; internal set; }
        /// <summary>MD_DIMTYPE_* number (1 time, 2 measure, 3 other, 7 customers, 8 products, 17 geography...).</summary>
        public int DimensionType { get; internal set; }
        public Cube Cube { get; internal set; }
        public IList<Hierarchy> Hierarchies { get; } = new List<Hierarchy>();
        public Hierarchy DefaultHierarchy { get { return Hierarchies.Count > 0 ? Hierarchies[0] : null; } }
        public bool IsMeasures { get { return DimensionType == OlapTypes.DimensionMeasure; } }

        public IList<KeyValuePair<string, object>> GetProperties()
        {
            return Props.Of("DIMENSION_NAME", Name, "DIMENSION_UNIQUE_NAME", UniqueName, "DIMENSION_CAPTION", Caption, "DESCRIPTION", Description,
                "DIMENSION_TYPE", (short)DimensionType, "DEFAULT_HIERARCHY", DefaultHierarchy == null ? null : DefaultHierarchy.UniqueName);
        }
    }

    public class Hierarchy
    {
        public string Name { get; internal set; }
        public string UniqueName { get; internal set; }
        public string Caption { get; internal set; }
        public string Description { get; internal set; }
        public string DisplayFolder { get; internal set; }
        /// <summary>1 = user-defined hierarchy, 2 = attribute hierarchy.</summary>
        public int Origin { get; internal set; }
        public Dimension Dimension { get; internal set; }
        public IList<Level> Levels { get; } = new List<Level>();
        public Member AllMember { get; internal set; }
        internal string DefaultMemberName;

        public Member DefaultMember
        {
            get
            {
                Member m = DefaultMemberName == null ? null : Dimension.Cube.FindMember(DefaultMemberName);
                if (m != null) return m;
                if (AllMember != null) return AllMember;
                return Levels.Count > 0 && Levels[0].Members.Count > 0 ? Levels[0].Members[0] : null;
            }
        }

        /// <summary>All members of all levels, each parent before its children.</summary>
        public IList<Member> GetAllMembers()
        {
            List<Member> list = new List<Member>();
            foreach (Member m in Levels.Count > 0 ? Levels[0].Members : new List<Member>())
                m.AddSelfAndDescendants(list);
            return list;
        }

        public IList<KeyValuePair<string, object>> GetProperties()
        {
            Member d = DefaultMember;
            return Props.Of("HIERARCHY_NAME", Name, "HIERARCHY_UNIQUE_NAME", UniqueName, "HIERARCHY_CAPTION", Caption, "DESCRIPTION", Description,
                "DEFAULT_MEMBER", d == null ? null : d.UniqueName, "HIERARCHY_ORIGIN", (short)Origin, "HIERARCHY_DISPLAY_FOLDER", DisplayFolder ?? string.Empty,
                "DIMENSION_TYPE", (short)Dimension.DimensionType);
        }
    }

    public class Level
    {
        public string Name { get; internal set; }
        public string UniqueName { get; internal set; }
        public string Caption { get; internal set; }
        public string Description { get; internal set; }
        /// <summary>MDLEVEL_TYPE_* number (0 regular, 1 all, 0x14 years, 0x44 quarters, 0x84 months...).</summary>
        public int LevelType { get; internal set; }
        /// <summary>Position in the hierarchy, 0 for the top level.</summary>
        public int Depth { get; internal set; }
        public Hierarchy Hierarchy { get; internal set; }
        public IList<Member> Members { get; } = new List<Member>();

        public IList<KeyValuePair<string, object>> GetProperties()
        {
            return Props.Of("LEVEL_NAME", Name, "LEVEL_UNIQUE_NAME", UniqueName, "LEVEL_CAPTION", Caption, "DESCRIPTION", Description,
                "LEVEL_NUMBER", (uint)Depth, "LEVEL_TYPE", LevelType, "LEVEL_CARDINALITY", (uint)Members.Count);
        }
    }

    public class Member
    {
        internal readonly List<KeyValuePair<string, object>> CustomProperties = new List<KeyValuePair<string, object>>();
        internal object ValueOverride;
        /// <summary>For a visual total: the members whose values it sums instead of its own descendants.</summary>
        internal IList<Member> VisualParts;
        /// <summary>For a calculated member: its expression.</summary>
        internal Mdx.Node Formula;

        public string Name { get; internal set; }
        public string UniqueName { get; internal set; }
        public string Caption { get; internal set; }
        public string Description { get; internal set; }
        public string Key { get; internal set; }
        public Level Level { get; internal set; }
        public Member Parent { get; internal set; }
        public IList<Member> Children { get; } = new List<Member>();
        /// <summary>MDMEMBER_TYPE_* number: 1 regular, 2 all, 3 measure, 4 formula.</summary>
        public int Type { get; internal set; }
        public int LevelDepth { get { return Level.Depth; } }
        public string LevelName { get { return Level.UniqueName; } }
        public Hierarchy Hierarchy { get { return Level.Hierarchy; } }
        public int ChildCount { get { return Children.Count; } }
        public bool IsCalculated { get { return Formula != null; } }

        /// <summary>The member value (MEMBERVALUE): given in the data, else the key as a number, else the key.</summary>
        public object Value
        {
            get
            {
                if (ValueOverride != null) return ValueOverride;
                double d;
                if (Key != null && double.TryParse(Key, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
                return Key ?? Caption;
            }
        }

        public bool IsAncestorOrSelfOf(Member m)
        {
            for (; m != null; m = m.Parent)
                if (m == this || m.UniqueName == UniqueName) return true;
            return false;
        }

        internal void AddSelfAndDescendants(List<Member> list)
        {
            list.Add(this);
            foreach (Member c in Children) c.AddSelfAndDescendants(list);
        }

        /// <summary>Intrinsic and custom member properties by name (MEMBER_NAME, MEMBER_CAPTION, MEMBER_TYPE, LEVEL_UNIQUE_NAME...).</summary>
        public object GetProperty(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "NAME": case "MEMBER_NAME": return Name;
                case "CAPTION": case "MEMBER_CAPTION": return Caption;
                case "UNIQUENAME": case "UNIQUE_NAME": case "MEMBER_UNIQUE_NAME": return UniqueName;
                case "MEMBER_TYPE": return Type;
                case "MEMBER_KEY": case "KEY": return Key;
                case "MEMBERVALUE": case "MEMBER_VALUE": return Value;
                case "LEVEL_UNIQUE_NAME": return LevelName;
                case "LEVEL_NUMBER": return LevelDepth;
                case "HIERARCHY_UNIQUE_NAME": return Hierarchy.UniqueName;
                case "DIMENSION_UNIQUE_NAME": return Hierarchy.Dimension.UniqueName;
                case "PARENT_UNIQUE_NAME": return Parent == null ? null : Parent.UniqueName;
                case "CHILDREN_CARDINALITY": return ChildCount;
                case "DESCRIPTION": return Description;
            }
            foreach (KeyValuePair<string, object> p in CustomProperties)
                if (string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)) return p.Value;
            return null;
        }

        public IList<KeyValuePair<string, object>> GetProperties()
        {
            // Only part of the MDSCHEMA_MEMBERS columns is listed here, followed by the custom
            // properties. DIMENSION_UNIQUE_NAME, HIERARCHY_UNIQUE_NAME, MEMBER_KEY, PARENT_LEVEL
            // and PARENT_COUNT are left out, though GetProperty answers some of them by name.
            // Analysis Services returns all of these columns in its members rowset.
            List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>(Props.Of("MEMBER_NAME", Name, "MEMBER_UNIQUE_NAME", UniqueName,
                "MEMBER_CAPTION", Caption, "MEMBER_TYPE", Type, "LEVEL_UNIQUE_NAME", LevelName, "LEVEL_NUMBER", LevelDepth, "PARENT_UNIQUE_NAME", GetProperty("PARENT_UNIQUE_NAME"),
                "CHILDREN_CARDINALITY", ChildCount, "DESCRIPTION", Description));
            list.AddRange(CustomProperties);
            return list;
        }

        internal Member CloneAs(IList<Member> visualParts)
        {
            Member m = (Member)MemberwiseClone();
            m.VisualParts = visualParts;
            return m;
        }

        public override string ToString() { return UniqueName; }
    }

    public class MeasureGroup
    {
        public string Name { get; internal set; }
        public string Caption { get; internal set; }
        public string Description { get; internal set; }
    }

    public class Measure
    {
        public string Name { get; internal set; }
        public string UniqueName { get; internal set; }
        public string Caption { get; internal set; }
        public string Description { get; internal set; }
        public string DisplayFolder { get; internal set; }
        public string Units { get; internal set; }
        public int NumericPrecision { get; internal set; }
        public short NumericScale { get; internal set; }
        public string FormatString { get; internal set; }
        public MeasureGroup MeasureGroup { get; internal set; }
        /// <summary>"Sum" (of Column) or "Count" (of fact rows).</summary>
        public string Aggregator { get; internal set; }
        public string Column { get; internal set; }
        /// <summary>The member of the Measures dimension standing for this measure.</summary>
        public Member Member { get; internal set; }

        public IList<KeyValuePair<string, object>> GetProperties()
        {
            return Props.Of("MEASURE_NAME", Name, "MEASURE_UNIQUE_NAME", UniqueName, "MEASURE_CAPTION", Caption, "DESCRIPTION", Description,
                "MEASUREGROUP_NAME", MeasureGroup == null ? null : MeasureGroup.Name, "NUMERIC_PRECISION", (short)NumericPrecision, "NUMERIC_SCALE", NumericScale,
                "MEASURE_UNITS", Units, "MEASURE_DISPLAY_FOLDER", DisplayFolder ?? string.Empty, "DEFAULT_FORMAT_STRING", FormatString);
        }
    }

    public class Kpi
    {
        public string Name { get; internal set; }
        public string Caption { get; internal set; }
        public string Description { get; internal set; }
        public string DisplayFolder { get; internal set; }
        public string StatusGraphic { get; internal set; }
        public string TrendGraphic { get; internal set; }
        public Kpi Parent { get; internal set; }
        public MeasureGroup MeasureGroup { get; internal set; }
        /// <summary>Unique names of the measures holding the KPI's value, goal, status and trend.</summary>
        public string Value { get; internal set; }
        public string Goal { get; internal set; }
        public string Status { get; internal set; }
        public string Trend { get; internal set; }

        public IList<KeyValuePair<string, object>> GetProperties()
        {
            return Props.Of("KPI_NAME", Name, "KPI_CAPTION", Caption, "KPI_DESCRIPTION", Description, "KPI_DISPLAY_FOLDER", DisplayFolder,
                "KPI_VALUE", Value, "KPI_GOAL", Goal, "KPI_STATUS", Status, "KPI_TREND", Trend, "KPI_STATUS_GRAPHIC", StatusGraphic,
                "KPI_TREND_GRAPHIC", TrendGraphic, "KPI_PARENT_KPI_NAME", Parent == null ? null : Parent.Name,
                "MEASUREGROUP_NAME", MeasureGroup == null ? null : MeasureGroup.Name);
        }
    }

    public class NamedSet
    {
        public string Name { get; internal set; }
        public string Caption { get; internal set; }
        public string Description { get; internal set; }
        public string Expression { get; internal set; }
        public string DisplayFolder { get; internal set; }
        /// <summary>Comma-separated unique names of the hierarchies the set spans.</summary>
        public string Dimensions { get; internal set; }

        public IList<KeyValuePair<string, object>> GetProperties()
        {
            return Props.Of("SET_NAME", Name, "SET_CAPTION", Caption, "DESCRIPTION", Description, "EXPRESSION", Expression,
                "DIMENSIONS", Dimensions, "SET_DISPLAY_FOLDER", DisplayFolder ?? string.Empty, "SCOPE", 1,
                "MDSCHEMA_CAPTION", Caption, "MDSCHEMA_HIERARCHIES", Dimensions);
        }
    }

    /// <summary>One fact row: a leaf member per hierarchy (null where a hierarchy lacks the row's key) and numeric measure columns.</summary>
    public class Fact
    {
        public IDictionary<Hierarchy, Member> Members { get; } = new Dictionary<Hierarchy, Member>();
        public IDictionary<string, double> Values { get; } = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
    }

    internal static class Props
    {
        internal static IList<KeyValuePair<string, object>> Of(params object[] nameValues)
        {
            List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
                list.Add(new KeyValuePair<string, object>((string)nameValues[i], nameValues[i + 1]));
            return list;
        }
    }

    /// <summary>An error the server reports: a parse error, an unknown object or a failed statement.</summary>
    [Serializable]
    public class OlapException : Exception
    {
        public OlapException(string message) : base(message) { HResult = unchecked((int)0xC1000000); }
        public int ErrorCode { get { return HResult; } }
    }
}
