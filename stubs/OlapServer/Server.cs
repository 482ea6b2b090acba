// Stand-in for an Analysis Services server (no OLAP server is available here): loads the catalogs of a data
// folder (one XML file per catalog) and opens sessions on them from a connection string.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace OlapServer
{
    public static class Server
    {
        /// <summary>appSettings key and environment variable that name the data folder.</summary>
        public const string DataFolderSetting = "OlapServer.DataFolder";
        public const string DataFolderVariable = "OLAPSERVER_DATA";

        private static readonly Dictionary<string, IList<Catalog>> s_loaded = new Dictionary<string, IList<Catalog>>(StringComparer.Ordinal);

        /// <summary>The data folder from the appSettings, the environment, or the Data folder beside this assembly.</summary>
        public static string DefaultDataFolder
        {
            get
            {
                string folder = null;
                try { folder = ConfigurationManager.AppSettings[DataFolderSetting]; }
                catch (ConfigurationException) { }
                if (string.IsNullOrEmpty(folder)) folder = Environment.GetEnvironmentVariable(DataFolderVariable);
                if (!string.IsNullOrEmpty(folder)) return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder));
                List<string> candidates = new List<string>();
                try { candidates.Add(Path.GetDirectoryName(new Uri(typeof(Server).Assembly.CodeBase).LocalPath)); }
                catch (UriFormatException) { }
                candidates.Add(AppDomain.CurrentDomain.BaseDirectory);
                candidates.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin"));
                foreach (string c in candidates)
                    if (Directory.Exists(Path.Combine(c, "Data"))) return Path.Combine(c, "Data");
                return Path.Combine(candidates[0], "Data");
            }
        }

        /// <summary>Loads (once per folder) every catalog file (*.xml) of a data folder.</summary>
        public static IList<Catalog> Open(string dataFolder)
        {
            string full = Path.GetFullPath(string.IsNullOrEmpty(dataFolder) ? DefaultDataFolder : dataFolder);
            lock (s_loaded)
            {
                IList<Catalog> catalogs;
                if (s_loaded.TryGetValue(full, out catalogs)) return catalogs;
                if (!Directory.Exists(full)) throw new OlapException("The data folder '" + full + "' does not exist.");
                catalogs = Directory.GetFiles(full, "*.xml").OrderBy(f => f, StringComparer.Ordinal).Select(CatalogLoader.Load).ToList();
                s_loaded[full] = catalogs;
                return catalogs;
            }
        }

        /// <summary>
        /// Opens a session from a connection string: "Data Source" names the data folder (a name that is no folder,
        /// such as a host name, means the default folder), "Catalog" or "Initial Catalog" the catalog (default: the first).
        /// </summary>
        public static Session Connect(string connectionString)
        {
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            b.ConnectionString = connectionString ?? string.Empty;
            string source = Get(b, "Data Source") ?? Get(b, "Location");
            string folder = !string.IsNullOrEmpty(source) && Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, source))
                ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, source) : null;
            IList<Catalog> catalogs = Open(folder);
            string name = Get(b, "Catalog") ?? Get(b, "Initial Catalog");
            Catalog catalog = string.IsNullOrEmpty(name) ? catalogs.FirstOrDefault()
                : catalogs.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
            if (catalog == null) throw new OlapException("The catalog '" + name + "' does not exist.");
            return new Session(catalogs, catalog);
        }

        private static string Get(DbConnectionStringBuilder b, string key)
        {
            object v;
            return b.TryGetValue(key, out v) && v != null && v.ToString().Length > 0 ? v.ToString() : null;
        }
    }

    /// <summary>
    /// Reads a catalog file: &lt;Catalog&gt; holding &lt;Cube&gt; elements with &lt;MeasureGroup&gt;/&lt;Measure&gt;,
    /// &lt;Dimension&gt; (its &lt;Level&gt; list and nested &lt;Member&gt; tree, and further &lt;Hierarchy&gt; elements holding
    /// the same over the same leaf keys), &lt;Kpi&gt;, &lt;NamedSet&gt; and &lt;Facts&gt;/&lt;Row&gt;.
    /// </summary>
    internal static class CatalogLoader
    {
        private static readonly string[] s_dimensionTypes = { "Unknown", "Time", "Measure", "Other", "", "Quantitative", "Accounts", "Customers",
            "Products", "Scenario", "Utility", "Currency", "Rates", "Channel", "Promotion", "Organization", "BillOfMaterials", "Geography" };

        private static readonly Dictionary<string, int> s_levelTypes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "Regular", 0 }, { "All", 1 }, { "TimeYears", 0x14 }, { "TimeHalfYears", 0x24 }, { "TimeQuarters", 0x44 }, { "TimeMonths", 0x84 },
            { "TimeWeeks", 0x104 }, { "TimeDays", 0x204 }, { "GeoCountry", 0x2003 }, { "GeoCity", 0x2006 }, { "Product", 0x1031 }, { "ProductGroup", 0x1032 },
        };

        internal static Catalog Load(string file)
        {
            XElement root = XDocument.Load(file).Root;
            Catalog catalog = new Catalog { Name = Attr(root, "Name") ?? Path.GetFileNameWithoutExtension(file), Description = Attr(root, "Description") ?? string.Empty };
            foreach (XElement c in root.Elements("Cube"))
                catalog.Cubes.Add(LoadCube(c, catalog, File.GetLastWriteTimeUtc(file)));
            return catalog;
        }

        private static string Attr(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            return a == null ? null : a.Value;
        }

        private static Cube LoadCube(XElement e, Catalog catalog, DateTime updated)
        {
            Cube cube = new Cube { Name = Attr(e, "Name"), Catalog = catalog, LastUpdated = updated };
            cube.Caption = Attr(e, "Caption") ?? cube.Name;
            cube.Description = Attr(e, "Description") ?? string.Empty;

            // the Measures dimension: one level holding a member per measure
            Dimension md = NewDimension(cube, "Measures", "Measures", OlapTypes.DimensionMeasure);
            Hierarchy mh = NewHierarchy(md, "Measures", null);
            Level ml = NewLevel(mh, "MeasuresLevel", "MeasuresLevel", OlapTypes.LevelRegular);
            cube.MeasuresDimension = md;
            foreach (XElement g in e.Elements("MeasureGroup"))
            {
                MeasureGroup group = new MeasureGroup { Name = Attr(g, "Name"), Caption = Attr(g, "Caption") ?? Attr(g, "Name"), Description = Attr(g, "Description") ?? string.Empty };
                cube.MeasureGroups.Add(group);
                foreach (XElement x in g.Elements("Measure"))
                {
                    Measure m = new Measure
                    {
                        Name = Attr(x, "Name"), Caption = Attr(x, "Caption") ?? Attr(x, "Name"), Description = Attr(x, "Description") ?? string.Empty,
                        DisplayFolder = Attr(x, "DisplayFolder") ?? string.Empty, Units = Attr(x, "Units") ?? string.Empty, FormatString = Attr(x, "FormatString"),
                        NumericPrecision = int.Parse(Attr(x, "Precision") ?? "0", CultureInfo.InvariantCulture),
                        NumericScale = short.Parse(Attr(x, "Scale") ?? "0", CultureInfo.InvariantCulture),
                        Aggregator = Attr(x, "Aggregator") ?? "Sum", Column = Attr(x, "Column") ?? Attr(x, "Name"), MeasureGroup = group,
                    };
                    m.UniqueName = "[Measures].[" + Esc(m.Name) + "]";
                    m.Member = NewMember(ml, null, m.Name, m.Caption, null, m.UniqueName, OlapTypes.MemberMeasure);
                    m.Member.Description = m.Description;
                    foreach (KeyValuePair<string, object> p in m.GetProperties()) m.Member.CustomProperties.Add(p);
                    cube.Measures.Add(m);
                }
            }

            foreach (XElement d in e.Elements("Dimension"))
                LoadDimension(cube, d);

            foreach (XElement k in e.Elements("Kpi"))
            {
                Kpi kpi = new Kpi
                {
                    Name = Attr(k, "Name"), Caption = Attr(k, "Caption") ?? Attr(k, "Name"), Description = Attr(k, "Description") ?? string.Empty,
                    DisplayFolder = Attr(k, "DisplayFolder") ?? string.Empty, StatusGraphic = Attr(k, "StatusGraphic") ?? string.Empty,
                    TrendGraphic = Attr(k, "TrendGraphic") ?? string.Empty, Value = KpiMeasure(cube, ml, k, "Value"), Goal = KpiMeasure(cube, ml, k, "Goal"),
                    Status = KpiMeasure(cube, ml, k, "Status"), Trend = KpiMeasure(cube, ml, k, "Trend"),
                };
                kpi.Parent = cube.Kpis.FirstOrDefault(p => p.Name == Attr(k, "Parent"));
                kpi.MeasureGroup = cube.MeasureGroups.FirstOrDefault(g => g.Name == Attr(k, "MeasureGroup"));
                cube.Kpis.Add(kpi);
            }

            foreach (XElement s in e.Elements("NamedSet"))
                cube.NamedSets.Add(new NamedSet
                {
                    Name = Attr(s, "Name"), Caption = Attr(s, "Caption") ?? Attr(s, "Name"), Description = Attr(s, "Description") ?? string.Empty,
                    Expression = Attr(s, "Expression"), DisplayFolder = Attr(s, "DisplayFolder") ?? string.Empty, Dimensions = Attr(s, "Dimensions") ?? string.Empty,
                });

            foreach (XElement r in e.Elements("Facts").Elements("Row"))
            {
                Fact f = new Fact();
                foreach (XAttribute a in r.Attributes())
                {
                    Dimension dim = cube.FindDimension(a.Name.LocalName);
                    if (dim != null && !dim.IsMeasures)
                    {
                        // the leaf member of each hierarchy with the key (the default hierarchy must have it)
                        foreach (Hierarchy h in dim.Hierarchies)
                            f.Members[h] = h.Levels[h.Levels.Count - 1].Members.FirstOrDefault(x => x.Key == a.Value);
                        if (f.Members[dim.DefaultHierarchy] == null) throw new OlapException("Fact row refers to an unknown " + dim.Name + " key '" + a.Value + "'.");
                    }
                    else
                        f.Values[a.Name.LocalName] = double.Parse(a.Value, CultureInfo.InvariantCulture);
                }
                cube.Facts.Add(f);
            }
            return cube;
        }

        /// <summary>
        /// The measure of a KPI's value, goal, status or trend: a measure named in the data, or for an expression a hidden
        /// calculated measure "[Measures].[KPI Part]" that queries can name (it is not listed among the measures).
        /// </summary>
        private static string KpiMeasure(Cube cube, Level measures, XElement kpi, string part)
        {
            string expression = Attr(kpi, part), name = Attr(kpi, "Name") + " " + part;
            if (expression == null || cube.FindMeasure(expression) != null) return expression;
            Member m = new Member { Name = name, Caption = name, UniqueName = "[Measures].[" + Esc(name) + "]", Level = measures, Type = OlapTypes.MemberFormula,
                Description = string.Empty, Formula = Mdx.Parser.ParseExpression(expression) };
            cube.Register(m.UniqueName, m);
            return m.UniqueName;
        }

        private static void LoadDimension(Cube cube, XElement d)
        {
            string typeName = Attr(d, "Type") ?? "Other";
            int type = Array.FindIndex(s_dimensionTypes, t => string.Equals(t, typeName, StringComparison.OrdinalIgnoreCase));
            Dimension dim = NewDimension(cube, Attr(d, "Name"), Attr(d, "Caption"), type < 0 ? OlapTypes.DimensionOther : type);
            dim.Description = Attr(d, "Description") ?? string.Empty;
            LoadHierarchy(dim, d, dim.Name);
            foreach (XElement x in d.Elements("Hierarchy"))
                LoadHierarchy(dim, x, Attr(x, "Name"));
        }

        /// <summary>A hierarchy: the dimension element itself (the default hierarchy) or a &lt;Hierarchy&gt; in it.</summary>
        private static void LoadHierarchy(Dimension dim, XElement d, string name)
        {
            Hierarchy h = NewHierarchy(dim, name, Attr(d, "DefaultMember"));
            h.DisplayFolder = Attr(d, "DisplayFolder") ?? string.Empty;
            int depth = 0;
            string allCaption = Attr(d, "AllMember");
            if (allCaption != null)
            {
                Level all = NewLevel(h, "(All)", "(All)", OlapTypes.LevelAll);
                h.AllMember = NewMember(all, null, allCaption, allCaption, null, h.UniqueName + ".[" + Esc(allCaption) + "]", OlapTypes.MemberAll);
                depth = 1;
            }
            foreach (XElement l in d.Elements("Level"))
            {
                int lt;
                NewLevel(h, Attr(l, "Name"), Attr(l, "Caption"), s_levelTypes.TryGetValue(Attr(l, "Type") ?? "Regular", out lt) ? lt : 0);
            }
            foreach (XElement m in d.Elements("Member"))
                LoadMember(h, depth, h.AllMember, m);
        }

        private static void LoadMember(Hierarchy h, int depth, Member parent, XElement e)
        {
            if (depth >= h.Levels.Count) throw new OlapException("Member '" + Attr(e, "Name") + "' is deeper than the levels of " + h.UniqueName + ".");
            Level level = h.Levels[depth];
            string key = Attr(e, "Key") ?? Attr(e, "Name");
            Member m = NewMember(level, parent, Attr(e, "Name"), Attr(e, "Caption"), key, level.UniqueName + ".&[" + Esc(key) + "]", OlapTypes.MemberRegular);
            m.Description = Attr(e, "Description") ?? string.Empty;
            if (Attr(e, "Value") != null) m.ValueOverride = Attr(e, "Value");
            foreach (XElement c in e.Elements("Member"))
                LoadMember(h, depth + 1, m, c);
        }

        private static Dimension NewDimension(Cube cube, string name, string caption, int type)
        {
            Dimension d = new Dimension { Name = name, UniqueName = "[" + Esc(name) + "]", Caption = caption ?? name, Description = string.Empty, DimensionType = type, Cube = cube };
            cube.Dimensions.Add(d);
            cube.Register(d.UniqueName, d);
            return d;
        }

        private static Hierarchy NewHierarchy(Dimension d, string name, string defaultMember)
        {
            // Every hierarchy built here gets origin 1 (user-defined), including the default
            // hierarchy built from the dimension element itself. Analysis Services reports
            // attribute hierarchies with origin 2, which this loader never sets.
            Hierarchy h = new Hierarchy
            {
                Name = name, UniqueName = name == d.Name ? d.UniqueName : d.UniqueName + ".[" + Esc(name) + "]", Caption = name, Description = string.Empty,
                DisplayFolder = string.Empty, Origin = OlapTypes.OriginUserDefined, Dimension = d, DefaultMemberName = defaultMember,
            };
            d.Hierarchies.Add(h);
            if (h.UniqueName != d.UniqueName) d.Cube.Register(h.UniqueName, h);
            return h;
        }

        private static Level NewLevel(Hierarchy h, string name, string caption, int type)
        {
            Level l = new Level { Name = name, UniqueName = h.UniqueName + ".[" + Esc(name) + "]", Caption = caption ?? name, Description = string.Empty, LevelType = type, Depth = h.Levels.Count, Hierarchy = h };
            h.Levels.Add(l);
            h.Dimension.Cube.Register(l.UniqueName, l);
            return l;
        }

        private static Member NewMember(Level level, Member parent, string name, string caption, string key, string uniqueName, int type)
        {
            Member m = new Member { Name = name, Caption = caption ?? name, Key = key, UniqueName = uniqueName, Level = level, Parent = parent, Type = type, Description = string.Empty };
            level.Members.Add(m);
            if (parent != null) parent.Children.Add(m);
            level.Hierarchy.Dimension.Cube.Register(uniqueName, m);
            return m;
        }

        internal static string Esc(string name) { return name.Replace("]", "]]"); }
    }
}
