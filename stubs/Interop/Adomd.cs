// Stands in for the ADOMD COM interop library (ActiveX Data Objects Multidimensional): only the
// members the ADOMD data provider calls. There is no COM here; the catalog, its cube definitions
// and cell sets are read from a session on the OLAP server stand-in. An object read through a
// session fails once that session is closed, as a COM object of a dropped connection does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Interop;
using Server = OlapServer;

namespace ADOMD
{
    public enum MemberTypeEnum
    {
        adMemberUnknown = 0,
        adMemberRegular = 1,
        adMemberAll = 2,
        adMemberMeasure = 3,
        adMemberFormula = 4
    }

    public enum SchemaObjectTypeEnum
    {
        adObjectTypeDimension = 1,
        adObjectTypeHierarchy = 2,
        adObjectTypeLevel = 3,
        adObjectTypeMember = 4
    }

    /// <summary>The catalog of the active connection.</summary>
    public class CatalogClass
    {
        /// <summary>An open ADODB.ConnectionClass, or null.</summary>
        public object ActiveConnection { get; set; }

        public string Name
        {
            get { return Session.Catalog.Name; }
        }

        public CubeDefs CubeDefs
        {
            get
            {
                Session session = Session;
                List<CubeDef> cubes = new List<CubeDef>();
                foreach (Server.Cube cube in session.Catalog.Cubes)
                    cubes.Add(new CubeDef(session, cube));
                return new CubeDefs(cubes);
            }
        }

        private Session Session
        {
            get
            {
                // Only an ADODB.ConnectionClass is accepted here, so a connection string set as
                // ActiveConnection fails with a COMException; ADOMD's Catalog also takes a
                // connection string and opens its own connection.
                ADODB.ConnectionClass connection = ActiveConnection as ADODB.ConnectionClass;
                if (connection == null)
                    throw new COMException("The catalog has no active connection.");
                return connection.Live;
            }
        }
    }

    /// <summary>A read-only list whose items are found by position or, for named items, by name.</summary>
    public class Items<T> : IEnumerable
    {
        private readonly List<T> items;
        private readonly Func<T, string> name;

        internal Items(List<T> items, Func<T, string> name)
        {
            this.items = items;
            this.name = name;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public T this[object index]
        {
            get
            {
                if (index is int && (int)index >= 0 && (int)index < items.Count)
                    return items[(int)index];
                if (name != null && index is string)
                    foreach (T item in items)
                        if (string.Equals(name(item), (string)index, StringComparison.OrdinalIgnoreCase))
                            return item;
                throw new COMException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
            }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class CubeDefs : Items<CubeDef>
    {
        internal CubeDefs(List<CubeDef> items) : base(items, c => c.Name) { }
    }

    public class Dimensions : Items<Dimension>
    {
        internal Dimensions(List<Dimension> items) : base(items, d => d.Name) { }
    }

    public class Hierarchies : Items<Hierarchy>
    {
        internal Hierarchies(List<Hierarchy> items) : base(items, h => h.Name) { }
    }

    public class Levels : Items<Level>
    {
        internal Levels(List<Level> items) : base(items, l => l.Name) { }
    }

    public class Members : Items<Member>
    {
        internal Members(List<Member> items) : base(items, m => m.Name) { }

        internal static Members Of(Session session, IEnumerable<Server.Member> members)
        {
            List<Member> list = new List<Member>();
            foreach (Server.Member member in members)
                list.Add(new Member(session, member, false));
            return new Members(list);
        }
    }

    /// <summary>Base of the objects read through a session.</summary>
    public abstract class SessionObject
    {
        private readonly Session session;

        internal SessionObject(Session session)
        {
            this.session = session;
        }

        internal Session Session
        {
            get
            {
                EnsureOpen();
                return session;
            }
        }

        internal void EnsureOpen()
        {
            if (!session.IsOpen)
                throw new COMException("The connection of this object has been closed.");
        }

        internal static List<TOut> Wrap<TIn, TOut>(IEnumerable<TIn> items, Func<TIn, TOut> wrap)
        {
            List<TOut> list = new List<TOut>();
            foreach (TIn item in items)
                list.Add(wrap(item));
            return list;
        }
    }

    public class CubeDef : SessionObject
    {
        private readonly Server.Cube cube;

        internal CubeDef(Session session, Server.Cube cube) : base(session)
        {
            this.cube = cube;
        }

        public string Name { get { return cube.Name; } }

        public string Description { get { return cube.Description; } }

        public Dimensions Dimensions
        {
            get { Session session = Session; return new Dimensions(Wrap(cube.Dimensions, d => new Dimension(session, d))); }
        }

        /// <summary>The member of this cube with the given unique name, or null.</summary>
        public object GetSchemaObject(SchemaObjectTypeEnum objectType, string uniqueName)
        {
            Session session = Session;
            // Any type other than member throws in this stub; ADOMD's GetSchemaObject also looks
            // up dimensions, hierarchies and levels by unique name.
            if (objectType != SchemaObjectTypeEnum.adObjectTypeMember)
                throw new COMException("Only members are looked up by unique name here.");
            Server.Member member = cube.FindMember(uniqueName);
            return member == null ? null : new Member(session, member, false);
        }
    }

    public class Dimension : SessionObject
    {
        private readonly Server.Dimension dimension;

        internal Dimension(Session session, Server.Dimension dimension) : base(session)
        {
            this.dimension = dimension;
        }

        public string Name { get { return dimension.Name; } }

        public string UniqueName { get { return dimension.UniqueName; } }

        public string Description { get { return dimension.Description; } }

        public ADODB.Properties Properties { get { return new ADODB.Properties(dimension.GetProperties()); } }

        public Hierarchies Hierarchies
        {
            get { Session session = Session; return new Hierarchies(Wrap(dimension.Hierarchies, h => new Hierarchy(session, h))); }
        }
    }

    public class Hierarchy : SessionObject
    {
        private readonly Server.Hierarchy hierarchy;

        internal Hierarchy(Session session, Server.Hierarchy hierarchy) : base(session)
        {
            this.hierarchy = hierarchy;
        }

        public string Name { get { return hierarchy.Name; } }

        public string UniqueName { get { return hierarchy.UniqueName; } }

        public string Description { get { return hierarchy.Description; } }

        public ADODB.Properties Properties { get { return new ADODB.Properties(hierarchy.GetProperties()); } }

        public Levels Levels
        {
            get { Session session = Session; return new Levels(Wrap(hierarchy.Levels, l => new Level(session, l))); }
        }
    }

    public class Level : SessionObject
    {
        private readonly Server.Level level;

        internal Level(Session session, Server.Level level) : base(session)
        {
            this.level = level;
        }

        public string Name { get { return level.Name; } }

        public string UniqueName { get { return level.UniqueName; } }

        public string Caption { get { return level.Caption; } }

        public string Description { get { return level.Description; } }

        public ADODB.Properties Properties { get { return new ADODB.Properties(level.GetProperties()); } }

        public Members Members { get { return Members.Of(Session, level.Members); } }
    }

    public class Member : SessionObject
    {
        private readonly Server.Member member;
        private readonly bool drilledDown;

        internal Member(Session session, Server.Member member, bool drilledDown) : base(session)
        {
            this.member = member;
            this.drilledDown = drilledDown;
        }

        public string Name { get { return member.Name; } }

        public string UniqueName { get { return member.UniqueName; } }

        public string Caption { get { EnsureOpen(); return member.Caption; } }

        public string Description { get { return member.Description; } }

        public int LevelDepth { get { return member.Level == null ? 0 : member.LevelDepth; } }

        /// <summary>Unique name of the member's level.</summary>
        public string LevelName { get { return member.Level == null ? string.Empty : member.LevelName; } }

        /// <summary>True when the next position of the cell set axis holds a child of this member.</summary>
        public bool DrilledDown { get { return drilledDown; } }

        public int ChildCount { get { return member.ChildCount; } }

        public MemberTypeEnum Type { get { return (MemberTypeEnum)member.Type; } }

        public Member Parent
        {
            get { Session session = Session; return member.Parent == null ? null : new Member(session, member.Parent, false); }
        }

        public Members Children { get { return Members.Of(Session, member.Children); } }

        /// <summary>The member properties (a measure's carry its precision, scale and units).</summary>
        public ADODB.Properties Properties { get { return new ADODB.Properties(member.GetProperties()); } }

        internal Server.Member Source
        {
            get { return member; }
        }
    }

    /// <summary>A cell set: the axes and cells of a query, kept after it has run.</summary>
    public class CellsetClass
    {
        private Server.QueryResult result;
        private Axes axes;

        /// <summary>1 while a query result is held, else 0.</summary>
        public int State
        {
            get { return result == null ? 0 : 1; }
        }

        /// <summary>Runs an MDX statement on an open ADODB.ConnectionClass.</summary>
        public void Open(object source, object activeConnection)
        {
            if (result != null)
                throw new COMException("Operation is not allowed when the object is open.");
            // As with the catalog, only an ADODB.ConnectionClass is taken here; ADOMD's
            // Cellset.Open also accepts a connection string and, when both arguments are omitted,
            // falls back to its Source and ActiveConnection properties, which this stub does not
            // have.
            ADODB.ConnectionClass connection = activeConnection as ADODB.ConnectionClass;
            if (connection == null)
                throw new COMException("The cell set has no active connection.");
            Session session = connection.Live;
            result = session.Execute(Convert.ToString(source));
            if (result != null)
                axes = new Axes(SessionObject.Wrap(result.Axes, a => new Axis(session, a)));
        }

        public void Close()
        {
            EnsureOpen();
            result = null;
            axes = null;
        }

        public Axes Axes
        {
            get { EnsureOpen(); return axes; }
        }

        /// <summary>The cell at a cell ordinal, or at one position index per axis.</summary>
        public Cell this[params int[] idx]
        {
            get
            {
                try
                {
                    return new Cell(Result.GetCell(idx));
                }
                catch (Exception e) when (e is Server.OlapException || e is ArgumentOutOfRangeException)
                {
                    throw new COMException(e.Message);
                }
            }
        }

        private Server.QueryResult Result
        {
            get { EnsureOpen(); return result; }
        }

        private void EnsureOpen()
        {
            if (result == null)
                throw new COMException("Operation is not allowed when the object is closed.");
        }
    }

    public class Axes : Items<Axis>
    {
        internal Axes(List<Axis> items) : base(items, a => a.Name) { }
    }

    public class Positions : Items<Position>
    {
        internal Positions(List<Position> items) : base(items, null) { }
    }

    public class Axis
    {
        internal Axis(Session session, Server.ResultAxis axis)
        {
            Name = axis.Name;
            List<Position> positions = new List<Position>();
            for (int p = 0; p < axis.Tuples.Count; p++)
            {
                IList<Server.Member> next = p + 1 < axis.Tuples.Count ? axis.Tuples[p + 1].Members : null;
                List<Member> members = new List<Member>();
                for (int k = 0; k < axis.Tuples[p].Members.Count; k++)
                {
                    Server.Member member = axis.Tuples[p].Members[k];
                    bool drilledDown = next != null && next[k].Parent != null && next[k].Parent.UniqueName == member.UniqueName;
                    members.Add(new Member(session, member, drilledDown));
                }
                positions.Add(new Position(p, new Members(members)));
            }
            Positions = new Positions(positions);
        }

        public string Name { get; private set; }

        public Positions Positions { get; private set; }
    }

    public class Position
    {
        internal Position(int ordinal, Members members)
        {
            Ordinal = ordinal;
            Members = members;
        }

        public int Ordinal { get; private set; }

        public Members Members { get; private set; }
    }

    public class Cell
    {
        internal Cell(Server.ResultCell cell)
        {
            Ordinal = cell.Ordinal;
            Value = cell.Value;
            FormattedValue = cell.FormattedValue;
        }

        public int Ordinal { get; private set; }

        /// <summary>Null for an empty cell.</summary>
        public object Value { get; private set; }

        public string FormattedValue { get; private set; }
    }
}
