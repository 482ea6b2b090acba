// Stand-in for the ADOMD.NET client (Microsoft.AnalysisServices.AdomdClient): cubes, dimensions, hierarchies,
// levels, members, measures, KPIs and named sets over the stand-in OLAP server's catalog model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using S = OlapServer;

namespace Microsoft.AnalysisServices.AdomdClient
{
    public enum CubeType { Cube, Dimension, Unknown }
    public enum SchemaObjectType { ObjectTypeDimension = 1, ObjectTypeHierarchy = 2, ObjectTypeLevel = 3, ObjectTypeMember = 4 }
    public enum HierarchyOrigin { None = 0, UserHierarchy = 1, AttributeHierarchy = 2, ParentChildHierarchy = 3 }
    public enum MemberTypeEnum { Unknown = 0, Regular = 1, All = 2, Measure = 3, Formula = 4 }
    public enum DimensionTypeEnum
    {
        Unknown = 0, Time = 1, Measure = 2, Other = 3, Quantitative = 5, Accounts = 6, Customers = 7, Products = 8, Scenario = 9, Utility = 10,
        Currency = 11, Rates = 12, Channel = 13, Promotion = 14, Organization = 15, BillOfMaterials = 16, Geography = 17,
    }
    public enum LevelTypeEnum
    {
        Regular = 0, All = 1, Calculated = 2, Time = 4, TimeYears = 0x14, TimeHalfYears = 0x24, TimeQuarters = 0x44, TimeMonths = 0x84,
        TimeWeeks = 0x104, TimeDays = 0x204, TimeHours = 0x304, TimeMinutes = 0x404, TimeSeconds = 0x804, TimeUndefined = 0x1004,
        Product = 0x1031, ProductGroup = 0x1032, GeoCountry = 0x2003, GeoCity = 0x2006,
    }

    /// <summary>A read-only list the metadata and cellset collections share.</summary>
    public abstract class AdomdList<T> : IEnumerable<T>
    {
        internal readonly IList<T> Items;
        internal AdomdList(IEnumerable<T> items) { Items = items.ToList(); }
        public int Count { get { return Items.Count; } }
        public T this[int index] { get { return Items[index]; } }
        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class CubeCollection : AdomdList<CubeDef>
    {
        internal CubeCollection(AdomdConnection c) : base(c.Session.Catalog.Cubes.Select(x => new CubeDef(c, x))) { }
        public CubeDef this[string name]
        {
            get
            {
                CubeDef cube = Find(name);
                if (cube == null) throw new ArgumentException("The cube '" + name + "' was not found.", "name");
                return cube;
            }
        }
        public CubeDef Find(string name) { return Items.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)); }
    }

    public sealed class CubeDef
    {
        internal readonly AdomdConnection Connection;
        internal readonly S.Cube Model;
        internal CubeDef(AdomdConnection c, S.Cube cube) { Connection = c; Model = cube; }

        public string Name { get { return Model.Name; } }
        public string Caption { get { return Model.Caption; } }
        public string Description { get { return Model.Description; } }
        /// <summary>
        /// This stub always reports Cube, unlike ADOMD.NET, which reports Dimension for a dimension
        /// cube.
        /// </summary>
        public CubeType Type { get { return CubeType.Cube; } }
        /// <summary>
        /// Each read builds a new collection of new Dimension wrappers, so two reads never give the
        /// same objects. ADOMD.NET keeps the collection it loaded on the CubeDef. The same holds
        /// for Measures, Kpis, NamedSets and the Hierarchies, Levels and Properties reached from
        /// them.
        /// </summary>
        public DimensionCollection Dimensions { get { return new DimensionCollection(Model.Dimensions.Select(d => new Dimension(this, d))); } }
        public MeasureCollection Measures { get { return new MeasureCollection(Model.Measures.Select(m => new Measure(m))); } }
        public KpiCollection Kpis { get { return new KpiCollection(Model.Kpis.Select(k => new Kpi(k))); } }
        /// <summary>The cube's named sets and the session sets of this connection.</summary>
        public NamedSetCollection NamedSets { get { return new NamedSetCollection(Connection.Session.GetNamedSets(Model.Name).Select(s => new NamedSet(s))); } }

        /// <summary>Finds a member by unique name (the only object type asked for); null when there is none.</summary>
        public object GetSchemaObject(SchemaObjectType type, string uniqueName)
        {
            // This stub looks up members only and throws NotSupportedException for any other type.
            // ADOMD.NET also resolves dimensions, hierarchies, levels and its other schema object
            // types by unique name.
            if (type != SchemaObjectType.ObjectTypeMember) throw new NotSupportedException();
            S.Member m = Model.FindMember(uniqueName);
            return m == null ? null : new Member(this, m, null, false);
        }
    }

    public sealed class Property
    {
        internal Property(string name, object value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public sealed class PropertyCollection : AdomdList<Property>
    {
        internal PropertyCollection(IEnumerable<KeyValuePair<string, object>> props) : base(props.Select(p => new Property(p.Key, p.Value))) { }
        public Property Find(string name) { return Items.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); }
    }

    public sealed class DimensionCollection : AdomdList<Dimension>
    {
        internal DimensionCollection(IEnumerable<Dimension> items) : base(items) { }
        public Dimension Find(string name) { return Items.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)); }
    }

    public sealed class Dimension
    {
        internal readonly S.Dimension Model;
        internal Dimension(CubeDef cube, S.Dimension d) { ParentCube = cube; Model = d; }

        public CubeDef ParentCube { get; private set; }
        public string Name { get { return Model.Name; } }
        public string UniqueName { get { return Model.UniqueName; } }
        public string Caption { get { return Model.Caption; } }
        public string Description { get { return Model.Description; } }
        public DimensionTypeEnum DimensionType { get { return (DimensionTypeEnum)Model.DimensionType; } }
        public PropertyCollection Properties { get { return new PropertyCollection(Model.GetProperties()); } }
        public HierarchyCollection Hierarchies { get { return new HierarchyCollection(Model.Hierarchies.Select(h => new Hierarchy(this, h))); } }
    }

    public sealed class HierarchyCollection : AdomdList<Hierarchy>
    {
        /// <summary>
        /// Unlike ADOMD.NET's collections, the hierarchy, level, member, measure, KPI and named set
        /// collections of this stub have no name indexer and no Find. Only index access, Count and
        /// enumeration work.
        /// </summary>
        internal HierarchyCollection(IEnumerable<Hierarchy> items) : base(items) { }
    }

    public sealed class Hierarchy
    {
        internal readonly S.Hierarchy Model;
        internal Hierarchy(Dimension d, S.Hierarchy h) { ParentDimension = d; Model = h; }

        public Dimension ParentDimension { get; private set; }
        public string Name { get { return Model.Name; } }
        public string UniqueName { get { return Model.UniqueName; } }
        public string Caption { get { return Model.Caption; } }
        public string Description { get { return Model.Description; } }
        public string DisplayFolder { get { return Model.DisplayFolder; } }
        public string DefaultMember { get { return Model.DefaultMember == null ? string.Empty : Model.DefaultMember.UniqueName; } }
        public HierarchyOrigin HierarchyOrigin { get { return (HierarchyOrigin)Model.Origin; } }
        public LevelCollection Levels { get { return new LevelCollection(Model.Levels.Select(l => new Level(this, l))); } }
    }

    public sealed class LevelCollection : AdomdList<Level>
    {
        internal LevelCollection(IEnumerable<Level> items) : base(items) { }
    }

    public sealed class Level
    {
        internal readonly S.Level Model;
        internal Level(Hierarchy h, S.Level l) { ParentHierarchy = h; Model = l; }

        public Hierarchy ParentHierarchy { get; private set; }
        public string Name { get { return Model.Name; } }
        public string UniqueName { get { return Model.UniqueName; } }
        public string Caption { get { return Model.Caption; } }
        public string Description { get { return Model.Description; } }
        public LevelTypeEnum LevelType { get { return (LevelTypeEnum)Model.LevelType; } }

        public MemberCollection GetMembers() { return GetMembers(0, Model.Members.Count); }

        public MemberCollection GetMembers(long start, long count)
        {
            CubeDef cube = ParentHierarchy.ParentDimension.ParentCube;
            return new MemberCollection(Model.Members.Skip((int)start).Take((int)Math.Min(count, int.MaxValue)).Select(m => new Member(cube, m, null, false)));
        }
    }

    public sealed class MemberCollection : AdomdList<Member>
    {
        internal MemberCollection(IEnumerable<Member> items) : base(items) { }
    }

    public sealed class MemberProperty
    {
        internal MemberProperty(string name, object value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public sealed class MemberPropertyCollection : AdomdList<MemberProperty>
    {
        internal MemberPropertyCollection(IEnumerable<MemberProperty> items) : base(items) { }
        public MemberProperty Find(string name) { return Items.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); }
    }

    public sealed class Member
    {
        internal readonly S.Member Model;
        private readonly CubeDef _cube;
        private IList<string> _properties;

        /// <param name="properties">the member properties a query asked for (DIMENSION PROPERTIES); null for none</param>
        internal Member(CubeDef cube, S.Member m, IList<string> properties, bool drilledDown)
        {
            _cube = cube; Model = m; _properties = properties ?? new List<string>(); DrilledDown = drilledDown;
        }

        public string Name { get { return Model.Name; } }
        public string UniqueName { get { return Model.UniqueName; } }
        public string Caption { get { return Model.Caption; } }
        public string Description { get { return Model.Description; } }
        public int LevelDepth { get { return Model.LevelDepth; } }
        public string LevelName { get { return Model.LevelName; } }
        public long ChildCount { get { return Model.ChildCount; } }
        /// <summary>True when the next position of the axis holds a child of this member.</summary>
        public bool DrilledDown { get; private set; }
        public MemberTypeEnum Type { get { return (MemberTypeEnum)Model.Type; } }
        public Member Parent { get { return Model.Parent == null ? null : new Member(_cube, Model.Parent, null, false); } }

        public Level ParentLevel
        {
            get
            {
                Dimension d = new Dimension(_cube, Model.Hierarchy.Dimension);
                return new Level(new Hierarchy(d, Model.Hierarchy), Model.Level);
            }
        }

        public MemberPropertyCollection MemberProperties
        {
            get { return new MemberPropertyCollection(_properties.Select(p => new MemberProperty(p, Model.GetProperty(p)))); }
        }

        /// <summary>Loads every property of the member into MemberProperties.</summary>
        public void FetchAllProperties() { _properties = Model.GetProperties().Select(p => p.Key).ToList(); }
    }

    public sealed class MeasureCollection : AdomdList<Measure>
    {
        internal MeasureCollection(IEnumerable<Measure> items) : base(items) { }
    }

    public sealed class Measure
    {
        internal readonly S.Measure Model;
        internal Measure(S.Measure m) { Model = m; }

        public string Name { get { return Model.Name; } }
        public string UniqueName { get { return Model.UniqueName; } }
        public string Caption { get { return Model.Caption; } }
        public string Description { get { return Model.Description; } }
        public int NumericPrecision { get { return Model.NumericPrecision; } }
        public short NumericScale { get { return Model.NumericScale; } }
        public string Units { get { return Model.Units; } }
        public string DisplayFolder { get { return Model.DisplayFolder; } }
        public PropertyCollection Properties { get { return new PropertyCollection(Model.GetProperties()); } }
    }

    public sealed class KpiCollection : AdomdList<Kpi>
    {
        internal KpiCollection(IEnumerable<Kpi> items) : base(items) { }
    }

    public sealed class Kpi
    {
        internal readonly S.Kpi Model;
        internal Kpi(S.Kpi k) { Model = k; }

        public string Name { get { return Model.Name; } }
        public string Caption { get { return Model.Caption; } }
        public string Description { get { return Model.Description; } }
        public string DisplayFolder { get { return Model.DisplayFolder; } }
        public string StatusGraphic { get { return Model.StatusGraphic; } }
        public string TrendGraphic { get { return Model.TrendGraphic; } }
        public Kpi ParentKpi { get { return Model.Parent == null ? null : new Kpi(Model.Parent); } }
        public PropertyCollection Properties { get { return new PropertyCollection(Model.GetProperties()); } }
    }

    public sealed class NamedSetCollection : AdomdList<NamedSet>
    {
        internal NamedSetCollection(IEnumerable<NamedSet> items) : base(items) { }
    }

    public sealed class NamedSet
    {
        internal readonly S.NamedSet Model;
        internal NamedSet(S.NamedSet s) { Model = s; }

        public string Name { get { return Model.Name; } }
        public string Expression { get { return Model.Expression; } }
        public string Description { get { return Model.Description; } }
        public PropertyCollection Properties { get { return new PropertyCollection(Model.GetProperties()); } }
    }
}
