// Stand-in for an Analysis Services server (no OLAP server is available here): a session on one catalog that
// runs MDX statements (queries, CREATE/DROP SET, DROP ... VISUAL TOTALS) and answers schema rowsets.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace OlapServer
{
    public class Session
    {
        // session sets per cube: cube name -> (set name -> tuples)
        internal readonly Dictionary<string, Dictionary<string, Mdx.MdxSet>> SessionSets = new Dictionary<string, Dictionary<string, Mdx.MdxSet>>(StringComparer.OrdinalIgnoreCase);

        public Session(IList<Catalog> catalogs, Catalog catalog)
        {
            Catalogs = catalogs;
            Catalog = catalog;
        }

        public IList<Catalog> Catalogs { get; private set; }
        public Catalog Catalog { get; private set; }

        /// <summary>
        /// Runs one statement: SELECT (with WITH MEMBER/SET) returns its result; CREATE [SESSION] SET, DROP SET and
        /// DROP ... VISUAL TOTALS return null. Throws <see cref="OlapException"/> on a syntax error or an unknown object.
        /// </summary>
        public QueryResult Execute(string statement)
        {
            return Mdx.Engine.Execute(this, statement);
        }

        /// <summary>Names of the session sets created on a cube.</summary>
        public IList<string> GetSessionSetNames(string cubeName)
        {
            Dictionary<string, Mdx.MdxSet> sets;
            return SessionSets.TryGetValue(cubeName, out sets) ? sets.Keys.ToList() : new List<string>();
        }

        /// <summary>The named sets of a cube followed by the session sets created on it.</summary>
        public IList<NamedSet> GetNamedSets(string cubeName)
        {
            Cube cube = Catalog.FindCube(cubeName);
            List<NamedSet> list = cube == null ? new List<NamedSet>() : cube.NamedSets.ToList();
            foreach (string s in GetSessionSetNames(cubeName))
                list.Add(new NamedSet { Name = s, Caption = s, Description = string.Empty, Expression = string.Empty, DisplayFolder = string.Empty, Dimensions = string.Empty });
            return list;
        }

        /// <summary>
        /// A schema rowset: DBSCHEMA_CATALOGS, MDSCHEMA_MEASUREGROUPS, MDSCHEMA_MEASURES or MDSCHEMA_SETS. Restrictions are matched by position against the rowset's restriction columns
        /// (CATALOG_NAME, SCHEMA_NAME, CUBE_NAME, then the object name); null means unrestricted.
        /// </summary>
        public DataTable GetSchemaRowset(string rowset, object[] restrictions)
        {
            string[] cols;
            List<object[]> rows = new List<object[]>();
            switch ((rowset ?? string.Empty).ToUpperInvariant())
            {
                case "DBSCHEMA_CATALOGS":
                    cols = new[] { "CATALOG_NAME", "DESCRIPTION", "DATE_MODIFIED" };
                    foreach (Catalog c in Catalogs)
                        rows.Add(new object[] { c.Name, c.Description, c.Cubes.Select(x => x.LastUpdated).DefaultIfEmpty().Max() });
                    break;
                case "MDSCHEMA_MEASUREGROUPS":
                    cols = new[] { "CATALOG_NAME", "SCHEMA_NAME", "CUBE_NAME", "MEASUREGROUP_NAME", "DESCRIPTION", "IS_WRITE_ENABLED", "MEASUREGROUP_CAPTION" };
                    foreach (Cube c in Catalog.Cubes)
                        foreach (MeasureGroup g in c.MeasureGroups)
                            rows.Add(new object[] { Catalog.Name, null, c.Name, g.Name, g.Description, false, g.Caption });
                    break;
                case "MDSCHEMA_MEASURES":
                    cols = new[] { "CATALOG_NAME", "SCHEMA_NAME", "CUBE_NAME", "MEASURE_NAME", "MEASURE_UNIQUE_NAME", "MEASURE_CAPTION", "NUMERIC_PRECISION",
                        "NUMERIC_SCALE", "MEASURE_UNITS", "DESCRIPTION", "MEASUREGROUP_NAME", "MEASURE_DISPLAY_FOLDER", "DEFAULT_FORMAT_STRING" };
                    foreach (Cube c in Catalog.Cubes)
                        foreach (Measure m in c.Measures)
                            rows.Add(new object[] { Catalog.Name, null, c.Name, m.Name, m.UniqueName, m.Caption, (short)m.NumericPrecision, m.NumericScale,
                                m.Units, m.Description, m.MeasureGroup == null ? null : m.MeasureGroup.Name, m.DisplayFolder, m.FormatString });
                    break;
                case "MDSCHEMA_SETS":
                    cols = new[] { "CATALOG_NAME", "SCHEMA_NAME", "CUBE_NAME", "SET_NAME", "SCOPE", "DESCRIPTION", "EXPRESSION", "DIMENSIONS", "SET_CAPTION", "SET_DISPLAY_FOLDER" };
                    foreach (Cube c in Catalog.Cubes)
                    {
                        foreach (NamedSet s in c.NamedSets)
                            rows.Add(new object[] { Catalog.Name, null, c.Name, s.Name, 1, s.Description, s.Expression, s.Dimensions, s.Caption, s.DisplayFolder });
                        foreach (string s in GetSessionSetNames(c.Name))
                            rows.Add(new object[] { Catalog.Name, null, c.Name, s, 2, string.Empty, string.Empty, string.Empty, s, string.Empty });
                    }
                    break;
                default:
                    throw new OlapException("The schema rowset '" + rowset + "' is not supported.");
            }

            DataTable table = new DataTable(rowset.ToUpperInvariant());
            for (int i = 0; i < cols.Length; i++)
            {
                Type t = rows.Select(r => r[i]).Where(v => v != null).Select(v => v.GetType()).FirstOrDefault() ?? typeof(string);
                table.Columns.Add(cols[i], t);
            }
            // restrictions: the catalog column, then (for the MDSCHEMA rowsets) schema, cube and the object name
            int[] restrictionColumns = cols.Length > 1 && cols[1] == "SCHEMA_NAME" ? new[] { 0, 1, 2, 3 } : new[] { 0 };
            foreach (object[] r in rows)
            {
                bool keep = true;
                for (int i = 0; restrictions != null && i < restrictions.Length && i < restrictionColumns.Length; i++)
                    if (restrictions[i] != null && !string.Equals(Convert.ToString(restrictions[i]), Convert.ToString(r[restrictionColumns[i]]), StringComparison.OrdinalIgnoreCase))
                        keep = false;
                if (keep) table.Rows.Add(r.Select(v => v ?? DBNull.Value).ToArray());
            }
            return table;
        }
    }

    /// <summary>The result of a query: its axes (tuples of members), the slicer axis and the cells.</summary>
    public class QueryResult
    {
        public QueryResult(Cube cube, IList<ResultAxis> axes, ResultAxis slicerAxis, IList<ResultCell> cells)
        {
            Cube = cube; Axes = axes; SlicerAxis = slicerAxis; Cells = cells;
        }

        public Cube Cube { get; private set; }
        public IList<ResultAxis> Axes { get; private set; }
        public ResultAxis SlicerAxis { get; private set; }
        /// <summary>Cells by ordinal: the position on axis 0 varies fastest.</summary>
        public IList<ResultCell> Cells { get; private set; }

        /// <summary>The cell at one position per axis.</summary>
        public ResultCell GetCell(params int[] positions)
        {
            if (positions.Length == 1 && Axes.Count != 1) return Cells[positions[0]];
            if (positions.Length != Math.Max(Axes.Count, 1) && Axes.Count > 0) throw new OlapException("The cell reference needs " + Axes.Count + " coordinates.");
            int ordinal = 0, factor = 1;
            for (int i = 0; i < Axes.Count; i++)
            {
                if (positions[i] < 0 || positions[i] >= Axes[i].Tuples.Count) throw new ArgumentOutOfRangeException("positions");
                ordinal += positions[i] * factor;
                factor *= Axes[i].Tuples.Count;
            }
            return Cells[ordinal];
        }
    }

    public class ResultAxis
    {
        public ResultAxis(string name, IList<Hierarchy> hierarchies, IList<ResultTuple> tuples, IList<string> properties)
        {
            Name = name; Hierarchies = hierarchies; Tuples = tuples; Properties = properties;
        }

        /// <summary>"Axis0", "Axis1"... or "SlicerAxis".</summary>
        public string Name { get; private set; }
        public IList<Hierarchy> Hierarchies { get; private set; }
        public IList<ResultTuple> Tuples { get; private set; }
        /// <summary>The member properties asked for with DIMENSION PROPERTIES.</summary>
        public IList<string> Properties { get; private set; }
    }

    public class ResultTuple
    {
        public ResultTuple(int ordinal, IList<Member> members) { Ordinal = ordinal; Members = members; }
        public int Ordinal { get; private set; }
        public IList<Member> Members { get; private set; }
    }

    public class ResultCell
    {
        public ResultCell(int ordinal, object value, string formattedValue) { Ordinal = ordinal; Value = value; FormattedValue = formattedValue; }
        public int Ordinal { get; private set; }
        /// <summary>Null for an empty cell; double for aggregated measures, int for counts.</summary>
        public object Value { get; private set; }
        public string FormattedValue { get; private set; }
    }
}
