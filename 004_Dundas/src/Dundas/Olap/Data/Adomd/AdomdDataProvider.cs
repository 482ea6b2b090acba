/*
 * Exposes an OLAP cube catalog through the classic COM ADO and ADOMD libraries as an
 * IDataProvider, mapping cubes, dimensions, hierarchies, levels, members, measures, named sets and
 * query results into the library's own schema and cellset types. Most public calls first go
 * through CheckConnection, which opens one ADODB connection per instance on demand and binds it to
 * an ADOMD catalog, and every later lookup walks that catalog's CubeDefs. Built schemas are cached
 * in a dictionary kept in session state, in application state or on the instance alone, and
 * GetDataSchema reads that cache before querying the server. Members keep a reference to their raw
 * ADOMD member so later parent, child and top-level lookups can skip another catalog search. Paged
 * queries run in a fixed order: build MDX, drop visual totals, create session sets, count,
 * execute, then drop the sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Threading;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web.UI.Design;

using ADODB;
using ADOMD;

using Dundas.Olap.Data ;
using Dundas.Olap.Data.Mdx;
using Dundas.Utilities.Localization;
using System.Web;

namespace Dundas.Olap.Data.Adomd
{
    /// <summary>
    /// <see cref="IDataProvider"/> implementation for ADOMD.
    /// </summary>
    [Serializable]
    [DesignerAttribute(typeof(AdomdDataProvider.AdomdDataProviderDesigner))]
    [Description("Dundas OLAP Data Provider ADOMD.")]
    [ToolboxItemFilterAttribute("System.Web.UI", ToolboxItemFilterType.Require)]
    [System.Web.UI.ToolboxData("<{0}:AdomdDataProvider runat=server>" +
        "</{0}:AdomdDataProvider>")]
    [System.Drawing.ToolboxBitmap(typeof(AdomdDataProvider), "OLAP-DataProvider.ico")]
    public partial class AdomdDataProvider : System.Web.UI.Control, IDataProvider, ISerializable
    {
        #region Fields (0)

            /// <summary>
            /// Number of tuples kept per axis by FillDASCellSetFromADOMDCellSet; zero means no
            /// paging, and only the paged ExecuteCellSet overload sets it, from
            /// CellSetPaging.PageSize.
            /// </summary>
            private int _pageSize = 0;
            private string[] _cubeNames = new string[0];
            /// <summary>
            /// Default used until ConnectionString is set; it is also the value
            /// SupportsMultipleSlicerMemberSelection sees when the constructors build the query
            /// builder.
            /// </summary>
            private string connectionString = "Data Source=localhost; Provider=msolap; Initial Catalog=Adventure Works DW;";

            /// <summary>
            /// Per-instance connection; Disconnect(false) closes it but keeps the COM object for
            /// Connect to reopen, and only Disconnect(true) releases it and sets this field back to
            /// null.
            /// </summary>
            private ConnectionClass adodbConnection = null ;
            private CatalogClass adomdCatalog = null;
            /// <summary>
            /// Result of the latest non-totals ExecuteCellSet call, exposed through CurrentCellSet;
            /// a totals query never replaces it.
            /// </summary>
            private CellSet cellSet = null;
            /// <summary>
            /// COM cellset behind cellSet; each non-totals query closes the previous one before
            /// opening a new one, and Disconnect(true) releases it.
            /// </summary>
            private ADOMD.CellsetClass adomdCellSet = null;
            /// <summary>
            /// Builds the MDX text and also keeps the count, create-set and drop-set commands of
            /// its last GetCommandText call, which the paged ExecuteCellSet reads right after
            /// building the query.
            /// </summary>
            private MdxQueryBuilder _queryBuilder;

            /// <summary>
            /// Backing field for SchemaMap; null until the getter first resolves it from the
            /// configured cache store.
            /// </summary>
            private Dictionary<string, CubeDataSchema> _SchemaMap;
            private bool _usingImpersonation = false;
            /// <summary>
            /// Chooses where SchemaMap lives: Session, Application, or, for any other value, a
            /// dictionary private to this instance.
            /// </summary>
            private SchemaCacheType _cacheType = SchemaCacheType.Session;
            /// <summary>
            /// Empty means the key is derived from the control ID on the next read of SessionKey.
            /// </summary>
            private string _sessionKey = string.Empty;
            private string _applicationKey = string.Empty;
        #endregion 

        #region private static properties
        /// <summary>
        /// Static, so it is shared by every instance in the AppDomain; keyed by the string from
        /// GetUserConnectionString and holding open ADODB connections, with no removal in this
        /// class.
        /// </summary>
        private static Hashtable _connectionMap = new Hashtable();
        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Default Constructor
        /// </summary>
        public AdomdDataProvider()
        {
            // The multiple-slicer flag is read once here, so later changes to ConnectionString do
            // not reach the builder.
            _queryBuilder = new MdxQueryBuilder(this.SupportsMultipleSlicerMemberSelection);
            // Writes to the base property because the overridden EnableViewState setter discards
            // every value; view state stays off for this control.
            base.EnableViewState = false;            
        }

        /// <summary>
        /// Serialization constructor. Create an instance of AdomdDataProvider
        /// from serialized information.
        /// </summary>
        /// <param name="info">A System.Runtime.Serialization.SerializationInfo containing
        /// serialized information about the object.</param>
        /// <param name="c">A System.Runtime.Serialization.StreamingContext containing
        /// serialization information, such as streaming context.</param>
        private AdomdDataProvider(SerializationInfo info, StreamingContext c)
        {
            // Runs before the connection string is read from info, so the builder's flag comes
            // from the field's initial value rather than the restored string.
            _queryBuilder = new MdxQueryBuilder(this.SupportsMultipleSlicerMemberSelection);
            // Only the connection string is restored; cache type, keys and impersonation take
            // their defaults, matching what GetObjectData writes.
            this.connectionString = (string) info.GetValue(Strings.ConnectionStringPropertyName, typeof(string));
        }

        #endregion
        
        #region Properties (14)
        /// <summary>
        /// Gets current cellset.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        [Description("Gets current cellset.")]
        public CellSet CurrentCellSet => this.cellSet;

        /// <summary>
        /// Gets or sets ADOMD connection string.
        /// </summary>
        [Description("Gets or sets ADOMD connection string.")]
        [DefaultValue("Data Source=localhost; Provider=msolap; Initial Catalog=Adventure Works DW;")]
        public string ConnectionString
        {
            get { return this.connectionString; }
            set { this.connectionString = value; }
        }

        /// <summary>
        /// Hidden from designers and code editors; the setter accepts a value and drops it, so
        /// reads always return the base value, which the constructor set to false.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        /// <inheritdoc />
        public override bool EnableViewState
        {
            get
            {
                return base.EnableViewState;
            }

            set
            {

            }
        }

        /// <summary>
        /// Like EnableViewState, assignments are ignored and reads return the base value; Render is
        /// empty, so the control outputs no markup either way.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        /// <inheritdoc />
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {

            }
        }

        /// <summary>
        /// Indicates that current identity information should be included in connection pool.
        /// </summary>
        [Description("Indicates that current identity information should be included in connection pool.")]
        [DefaultValue(false)]
        public bool UseImpersonation
        {
            // When true, GetUserConnectionString adds the current principal's name to the
            // connection-cache key, giving each user a separate cached connection.
            get { return _usingImpersonation; }
            set { _usingImpersonation = value; }
        }



        /// <summary>
        /// Session key used for storing cube schemas
        /// </summary>
        [Description("Session key used for storing cube schemas")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Caching")]
        [DefaultValue("AdomdDataProvider1_SchemaCache")]
        public string SessionKey
        {
            get
            {
                // Computed once from the control ID and then kept, so a later ID change does not
                // alter it; assigning an empty string brings back the derived key, while a null
                // value makes this Length check throw.
                if (_sessionKey.Length == 0)
                {
                    _sessionKey = this.ID + "_SchemaCache";
                }
                return _sessionKey;
            }
            set { _sessionKey = value; }
        }

        /// <summary>
        /// Application key used for storing cube schemas
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Caching")]
        [DefaultValue("AdomdDataProvider_SchemaCache")]
        [Description("Application key used for storing cube schemas")]
        public string ApplicationKey
        {
            get
            {
                if (_applicationKey.Length == 0)
                {
                    // The default is one fixed name for all instances, so providers left on the
                    // default share a single application-wide schema map.
                    _applicationKey = "AdomdDataProvider_SchemaCache";
                }
                return _applicationKey;
            }
            set { _applicationKey = value; }
        }

        /// <summary>
        /// Gets or sets the cached schema map.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        [Description("Gets or sets the cached schema map.")]
        public Dictionary<string, CubeDataSchema> SchemaMap 
        {
            get
            {
                // Resolved once per instance; after that the field is returned directly, so later
                // changes to CacheType or the keys do not move an already resolved map.
                if (_SchemaMap == null)
                {
                    if (CacheType == SchemaCacheType.Session)
                    {
                        // Session mode needs HttpContext.Current and an enabled session, otherwise
                        // the access throws; a missing or wrongly typed entry is replaced with a
                        // new empty dictionary stored under SessionKey.
                        if ((this._SchemaMap = HttpContext.Current.Session[SessionKey] as Dictionary<string, CubeDataSchema>) == null)
                        {
                            this._SchemaMap = new Dictionary<string, CubeDataSchema>();
                            HttpContext.Current.Session[SessionKey] = _SchemaMap;
                        }
                    }
                    else if (CacheType == SchemaCacheType.Application)
                    {
                        try
                        {
                            // Application state is shared by all requests, so the read and the
                            // possible insert happen under the application lock, ensuring
                            // concurrent first requests store only one dictionary; this path also
                            // needs Page to be set.
                            this.Page.Application.Lock();
                            if ((this._SchemaMap = HttpContext.Current.Application[ApplicationKey] as Dictionary<string, CubeDataSchema>) == null)
                            {
                                this._SchemaMap = new Dictionary<string, CubeDataSchema>();
                                HttpContext.Current.Application[ApplicationKey] = _SchemaMap;
                            }
                        }
                        finally
                        {
                            this.Page.Application.UnLock();
                        }
                    }
                    else
                    {
                        // Any other cache type keeps the map only on this instance, so schemas are
                        // rebuilt for every new provider instance.
                        this._SchemaMap = new Dictionary<string, CubeDataSchema>();
                    }
                }
                return _SchemaMap;
            }
            set
            {

                // Replaces the instance map and then writes it to the same store the getter reads,
                // so the next provider that resolves SchemaMap sees this dictionary; a null value
                // is stored as well.
                _SchemaMap = value;

                if (CacheType == SchemaCacheType.Session)
                {
                    HttpContext.Current.Session[SessionKey] = _SchemaMap;
                }
                else if (CacheType == SchemaCacheType.Application)
                {
                    try
                    {
                        this.Page.Application.Lock();
                        HttpContext.Current.Application[ApplicationKey] = _SchemaMap;
                    }
                    finally
                    {
                        this.Page.Application.UnLock();
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the location of the cube schema cache.
        /// </summary>
        [Description("Gets or sets the location of the cube schema cache.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Caching")]
        [DefaultValue(SchemaCacheType.Session)]
        [Browsable(true)]
        public SchemaCacheType CacheType
        {
            get { return this._cacheType; }
            set { this._cacheType = value; }
        }
        #endregion

        /// <summary>
        /// Checks if the given member associated with top level.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Description("Checks if the given member associated with top level.")]
        public bool IsTopLevelMember(Member member)
        {
            // Prefers the live ADOMD member, which may trigger a catalog lookup and reconnect
            // inside GetAdomdMember.
            ADOMD.Member mbr = this.GetAdomdMember(member);
            if (mbr == null)
            {
                // Fallback when no ADOMD member can be found: a depth-0 member on a level of type
                // All, outside the measures hierarchy, counts as top level; it dereferences
                // ParentLevel and its ParentHierarchy, so those must be set.
                return (member.LevelDepth == 0 && LevelType.All == member.ParentLevel.LevelType && member.ParentLevel.ParentHierarchy.Name != Strings.MeasuresHierarchy);
            }
            else
            {
                try
                {
                    // Reading Type on a member whose connection has gone can throw a COM error;
                    // any exception here is reported as not top level.
                    return (mbr.Type == MemberTypeEnum.adMemberAll);
                }
                catch
                {
                    return false;
                }
            }
        }

        #region public functions (4)
        /// <summary>
        /// Tests and if required, creates a connection to the data source.
        /// </summary>
        protected virtual void CheckConnection()
        {
            // Reconnects only when there is no connection or its state is exactly closed; any
            // other state is assumed usable.
            if (this.adodbConnection == null || this.adodbConnection.State == (int) ObjectStateEnum.adStateClosed)
            {
                this.Connect();
            }
        }

        /// <summary>
        /// Connect to data source.
        /// </summary>
        protected virtual void Connect()
        {
            // Fills the static per-user connection cache first; it opens a separate connection and
            // does not touch adodbConnection.
            CreateCachedAuthenticationConnection();

            if (this.adodbConnection == null)
            {
                this.adodbConnection = new ConnectionClass();
            }
            else
            {
                // An existing connection object is reused: Disconnect(false) closes it but keeps
                // it and the catalog, so reopening needs no new COM objects.
                this.Disconnect(false);
            }

            if (this.adomdCatalog == null)
            {
                this.adomdCatalog = new CatalogClass();
            }

            this.adodbConnection.ConnectionString = this.ConnectionString;
            // Client-side cursors and read-only mode are set before Open, which is when ADO
            // applies them.
            this.adodbConnection.CursorLocation = CursorLocationEnum.adUseClient;
            this.adodbConnection.Mode = ConnectModeEnum.adModeRead;
            this.adodbConnection.Open(this.ConnectionString, string.Empty, string.Empty, 0);

            // The catalog is bound only after Open succeeds; if Open throws, the catalog keeps its
            // previous active connection.
            this.adomdCatalog.ActiveConnection = this.adodbConnection;         
        }

        /// <summary>
        /// Disconnect.
        /// </summary>
        protected virtual void Disconnect(bool disposeConnection)
        {
            if (this.adodbConnection != null)
            {
                // ADO states are flags with closed as zero, so any value above it (open,
                // connecting, executing, fetching) means there is something to close.
                if (this.adodbConnection.State > (int) ObjectStateEnum.adStateClosed)
                {
                    this.adodbConnection.Close();
                }

                if (disposeConnection)
                {
                    // The catalog is released only while it still has an active connection; after
                    // this block adomdCatalog is null and Connect creates a new one on the next
                    // call.
                    if (this.adomdCatalog.ActiveConnection != null)
                    {
                        this.adomdCatalog.ActiveConnection = null;
                        Marshal.ReleaseComObject(this.adomdCatalog);
                        this.adomdCatalog = null;
                    }

                    if (this.adomdCellSet != null)
                    {
                        if (this.adomdCellSet.State > (int) ObjectStateEnum.adStateClosed)
                        {
                            this.adomdCellSet.Close();
                        }

                        // Each COM object is released after its close, and the fields are nulled
                        // so CheckConnection and Connect build fresh objects later.
                        Marshal.ReleaseComObject(this.adomdCellSet);
                        this.adomdCellSet = null;
                    }

                    Marshal.ReleaseComObject(this.adodbConnection);
                    this.adodbConnection = null;
                }
            }
        }

        #endregion

        #region private functions (2)

      
        /// <summary>
        /// Converts one ADOMD member into the library's Member. fromCellset true skips the
        /// top-level test and cache registration (cellset members carry no parent level) but copies
        /// DrilledDown, which only cellset members report.
        /// </summary>
        private Member CreateDasDataProviderMemberFromAdomdMember(ADOMD.Member member, Level parentLevel, Member parentMember, bool fromCellset)
        {

            Member outputMember = new Member();

            outputMember.Name = member.Name;
            outputMember.UniqueName = member.UniqueName;
            outputMember.Caption = member.Caption;
            outputMember.Description = member.Description;
            outputMember.LevelDepth = member.LevelDepth;
            outputMember.LevelUniqueName = member.LevelName;
            if (fromCellset)
            {
                outputMember.DrilledDown = member.DrilledDown;
            }
            // ChildCount drives HasChildMembers, so a count of 0 marks a leaf and any positive
            // count allows on-demand expansion.
            outputMember.HasChildMembers = member.ChildCount > 0;

            // Members with an empty name are kept in the result but hidden; an empty caption falls
            // back to the name, e.g. caption "" and name "2004" shows "2004".
            if (outputMember.Name.Length == 0)
            {
                outputMember.Visible = false;
            }

            if (outputMember.Caption.Length == 0)
            {
                outputMember.Caption = outputMember.Name;
            }

            outputMember.ParentLevel = parentLevel;
            outputMember.ParentMember = parentMember;

            // The raw COM member must be stored before the IsTopLevelMember call below, so
            // GetAdomdMember finds it here instead of querying the catalog again.
            outputMember.Properties.Add(Adomd.Strings.RawMemberPropertyName, member);

            if (!fromCellset)
            {
                outputMember.IsTopLevelMember = this.IsTopLevelMember(outputMember);
            }

            // Only members built with a full level, hierarchy, dimension and schema chain are
            // indexed by unique name; GetParentMember and GetChildMembers pass a null level, so
            // their members are not added.
            if (
                !fromCellset &&
                parentLevel != null &&
                parentLevel.ParentHierarchy != null &&
                parentLevel.ParentHierarchy.ParentDimension != null &&
                parentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema != null)
            {
                // Indexer assignment, so a later member with the same unique name replaces the
                // earlier entry.
                parentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema.UniqueMemberNameTable[outputMember.UniqueName] = outputMember;
            }
            
            return outputMember;
        }

        /// <summary>
        /// Creates a connection string containing the currently logged in user name
        /// </summary>
        private string GetUserConnectionString()
        {

            // Without impersonation, or without an identity, the key is the plain connection
            // string, so all users share one cached connection.
            if (Thread.CurrentPrincipal.Identity == null || !this._usingImpersonation)
            {
                return this.ConnectionString;
            }
            else
            {
                // Prefixes or wraps the connection string with the identity name per the format
                // string, so two users with the same connection string get distinct keys.
                return string.Format(CultureInfo.CurrentCulture, Strings.UserNameAffectedConnectionStringFormat, Thread.CurrentPrincipal.Identity.Name, this.ConnectionString);
            }
        }

        /// <summary>
        /// Create and cache a new authenticated connection. The username used as part of the connection string ensures that
        /// different connections are cached for each user
        /// </summary>
        private void CreateCachedAuthenticationConnection()
        {
            //if we're running interactively (at design time) we will never need to re-use the connection, so just bail
            if (Environment.UserInteractive)
            {
                // An interactive process, such as a designer or a desktop host, skips the shared
                // cache entirely.
                return;
            }

            Hashtable cnn = _connectionMap;

            // First check runs without the lock so the common case of an existing entry costs no
            // locking; the connection is opened outside the lock, keeping slow network work out of
            // the critical section.
            if (!cnn.Contains(GetUserConnectionString()))
            {
                ConnectionClass conn = new ConnectionClass();
                conn.ConnectionString = this.ConnectionString;
                conn.CursorLocation = CursorLocationEnum.adUseClient;
                conn.Mode = ConnectModeEnum.adModeRead;
                conn.Open(this.ConnectionString, string.Empty, string.Empty, 0);

                lock (_connectionMap)
                {
                    // Rechecked under the lock because another thread may have added the same key
                    // while this connection was opening; the loser closes and releases its copy,
                    // so each key holds exactly one connection.
                    if (!cnn.Contains(GetUserConnectionString()))
                    {
                        cnn.Add(GetUserConnectionString(), conn);
                    }
                    else //if this connection was added to the cache by another thread, release this copy
                    {
                        conn.Close();
                        Marshal.ReleaseComObject(conn);
                    }
                }
            }
        }
        #endregion    

        #region DAS compatibility

        /// <summary>
        /// Returns the ADOMD member behind a library member, using the stored raw reference when it
        /// still works and otherwise looking it up in the catalog by cube name and unique name;
        /// null when neither is possible.
        /// </summary>
        internal ADOMD.Member GetAdomdMember(Member member)
        {
            ADOMD.Member mbr = null;
            Property prop = member.Properties.FindByName(Strings.RawMemberPropertyName);
            if (prop != null && prop.Value != null)
            {
                mbr = prop.Value as ADOMD.Member;
                try
                {
                    //try to access the properties of the adomd member to see if the adomd
                    //connection is still open. If it is not, the logic will continue into the
                    //catch block where we will create a new instance of an ADOMD Member
                    string caption = mbr.Caption;
                }
                catch (Exception)
                {
                    mbr = null;
                    this.CheckConnection();
                    // A failed Caption read means the stored COM member is stale, so after
                    // CheckConnection reopens the connection the member is fetched again by unique
                    // name and stored back on the member; the cast yields null for any non-member
                    // schema object.
                    mbr = adomdCatalog.CubeDefs[member.GetDimension().ParentCubeDataSchema.CubeInfo.Name].GetSchemaObject(SchemaObjectTypeEnum.adObjectTypeMember, member.UniqueName) as ADOMD.Member;
                    member.Properties.Add(Strings.RawMemberPropertyName, mbr);
                }
            }
            else if (member.UniqueName != null && member.UniqueName.Length > 0)
            {
                // Members without a raw reference but with a unique name, such as ones rebuilt
                // from a cached schema, are looked up once and then remember the result.
                this.CheckConnection();
                mbr = adomdCatalog.CubeDefs[member.GetDimension().ParentCubeDataSchema.CubeInfo.Name].GetSchemaObject(SchemaObjectTypeEnum.adObjectTypeMember, member.UniqueName) as ADOMD.Member;
                member.Properties.Add(Strings.RawMemberPropertyName, mbr);
            }

            return mbr;
        }

        internal CubeDataSchema FindCubeSchema(string cubeName)
        {
            // Reading SchemaMap resolves the cache store on first use, so this lookup can create
            // an empty map in session or application state.
            if (SchemaMap != null && SchemaMap.ContainsKey(cubeName))
            {
                return SchemaMap[cubeName];
            }
            else
            {
                return null;
            }
        }

        internal void StoreCubeSchema(CubeDataSchema cubeDataSchema)
        {
            if (SchemaMap != null)
            {
                // Keyed by the schema's cube name, replacing any schema already stored for that
                // cube.
                this.SchemaMap[cubeDataSchema.CubeInfo.Name] = cubeDataSchema;
            }
        }
        #endregion

        #region IDataProvider Members

        /// <summary>
        /// Checks if currently selected cube data provider supports multiple slicer member selection.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SupportsMultipleSlicerMemberSelection => (this.ConnectionString.ToUpper().IndexOf(Strings.MDE) >= 0) ? false : true;

        /// <summary>
        /// Retrieves list of available catalogs.
        /// </summary>
        public virtual string[] GetAvailableCatalogNames()
        {
            this.CheckConnection();

            ArrayList CatalogList = new ArrayList();

            if (this.adodbConnection != null)
            {
                // OpenSchema is called through reflection on the connection object, passing only
                // the schema enum, then each row's catalog-name field is collected until EOF.
                Recordset rs = (Recordset) this.adodbConnection.GetType().InvokeMember(
                        Strings.OpenSchemaMethodName,
                        BindingFlags.InvokeMethod,
                        null,
                        this.adodbConnection,
                        new object[] { SchemaEnum.adSchemaCatalogs });

                while (!rs.EOF)
                {
                    CatalogList.Add(((string) rs.Fields[Strings.CatalogNameFieldName].Value));
                    rs.MoveNext();
                }
            }

            // Copies the ArrayList into a typed array; with no connection or no rows the result is
            // an empty array, not null.
            string[] catalogs = new string[CatalogList.Count];

            for (int i = 0; i < CatalogList.Count; i++)
            {
                catalogs[i] = (string) CatalogList[i];
            }

            return catalogs;
        }

        /// <summary>
        /// Checks if data provider is currently connected to the data source.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Checks if data provider is currently connected to the data source.")]
        [DefaultValue(false)]
        public virtual bool IsConnected => this.adodbConnection != null && this.adodbConnection.State == 1;

        /// <summary>
        /// Gets the flag that indicates if the data provider supports on-demand member retrieval.
        /// </summary>
        [Description("Gets the flag that indicates if the data provider supports on-demand member retrieval.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        public virtual bool SupportsMembersOnDemand => true;

        /// <summary>
        /// Gets the flag that indicates if the data provider supports supports multiple cubes.
        /// </summary>
        [Description("Gets the flag that indicates if the data provider supports supports multiple cubes.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        public virtual bool SupportsCubes => true;

        /// <summary>
        /// Gets the cube information collection.
        /// </summary>
        public virtual CubeInfoCollection GetCubesInfo()
        {
            this.CheckConnection();

            CubeInfoCollection Retval = new CubeInfoCollection();

            foreach (ADOMD.CubeDef cube in adomdCatalog.CubeDefs)
            {
                //create CubeInfo object
                CubeInfo newCube = new CubeInfo();

                //Populate the CubeInfo object
                newCube.Name = cube.Name;
                // ADOMD cube definitions are mapped with the cube name as both name and caption.
                newCube.Caption = cube.Name;
                newCube.Description = cube.Description;

                //Add the CubeInfo object to the overall collection
                Retval.Add(newCube);
            }

            return Retval;
        }

        /// <summary>
        /// Retrieves cube data schema for specific cube.
        /// </summary>
        public virtual CubeDataSchema GetDataSchema(string cubeName)
        {
            // Connects before the cache lookup, so even a cached schema requires a working
            // connection.
            this.CheckConnection();
            CubeDataSchema Retval = this.FindCubeSchema(cubeName);

            if (Retval != null)
            {
                return Retval;
            }

            Retval = new CubeDataSchema(this);

            // An empty cube name selects the catalog's first cube; with no cubes it stays empty
            // and the search below finds nothing.
            if (cubeName.Length == 0 && adomdCatalog.CubeDefs.Count > 0)
            {
                cubeName = adomdCatalog.CubeDefs[0].Name;
            }

            try
            {
                if (this.adodbConnection != null)
                {
                    // The named-set rowset is requested with no restrictions, and rows are merged
                    // by set name only, so a set name that was already added is kept once with its
                    // first row's fields.
                    Recordset rsNamedSets = (Recordset) this.adodbConnection.GetType().InvokeMember(
                                Strings.OpenSchemaMethodName,
                                BindingFlags.InvokeMethod,
                                null,
                                this.adodbConnection,
                                new object[] { SchemaEnum.adSchemaSets });

                    while (!rsNamedSets.EOF)
                    {
                        string set_name = string.Empty;
                        // Each column is read only when present and holding a string; missing or
                        // non-string values leave the NamedSet default.
                        if (
                            rsNamedSets.Fields[Strings.SetNameColumnName] != null &&
                            rsNamedSets.Fields[Strings.SetNameColumnName].Value is string)
                        {
                            set_name = (string) rsNamedSets.Fields[Strings.SetNameColumnName].Value;
                        }

                        NamedSet newNamedSet = null;

                        foreach (NamedSet existingNamedSet in Retval.NamedSets)
                        {
                            if (
                                existingNamedSet.Name == set_name)
                            {
                                newNamedSet = existingNamedSet;
                                break;
                            }
                        }

                        if (newNamedSet == null)
                        {
                            newNamedSet = new NamedSet();
                            newNamedSet.Name = set_name;

                            if (
                                rsNamedSets.Fields[Strings.SetDescriptionColumnName] != null &&
                                rsNamedSets.Fields[Strings.SetDescriptionColumnName].Value is string)
                            {
                                newNamedSet.Description = (string) rsNamedSets.Fields[Strings.SetDescriptionColumnName].Value;
                            }

                            if (
                                rsNamedSets.Fields[Strings.SetCaptionColumnName] != null &&
                                rsNamedSets.Fields[Strings.SetCaptionColumnName].Value is string)
                            {
                                newNamedSet.Caption = (string) rsNamedSets.Fields[Strings.SetCaptionColumnName].Value;
                            }

                            if (
                                rsNamedSets.Fields[Strings.ExpressionColumnName] != null &&
                                rsNamedSets.Fields[Strings.ExpressionColumnName].Value is string)
                            {
                                newNamedSet.Expression = (string) rsNamedSets.Fields[Strings.ExpressionColumnName].Value;
                            }

                            if (
                                rsNamedSets.Fields[Strings.SetDisplayFolderColumnName] != null &&
                                rsNamedSets.Fields[Strings.SetDisplayFolderColumnName].Value is string)
                            {
                                newNamedSet.DisplayFolder = (string) rsNamedSets.Fields[Strings.SetDisplayFolderColumnName].Value;
                            }

                            if (
                                rsNamedSets.Fields[Strings.DimensionsColumnName] != null &&
                                rsNamedSets.Fields[Strings.DimensionsColumnName].Value is string)
                            {
                                newNamedSet.Dimensions = (string) rsNamedSets.Fields[Strings.DimensionsColumnName].Value;
                            }

                            // Rows with an empty set name are skipped rather than added.
                            if (newNamedSet.Name.Length > 0)
                            {
                                Retval.NamedSets.Add(newNamedSet);
                            }
                        }

                        rsNamedSets.MoveNext();
                    }

                    rsNamedSets.Close();
                }
            }
            catch
            {
            }

            // Any failure while reading named sets is swallowed above, so the schema may carry
            // fewer or no named sets and building continues.
            bool foundCube = false;

            foreach (ADOMD.CubeDef cube in adomdCatalog.CubeDefs)
            {
                if (cube.Name == cubeName)
                {
                    foundCube = true;

                    // Only the first cube whose name matches exactly is built; the loop breaks
                    // after it.
                    Retval.CubeInfo = new CubeInfo(cube.Name, cube.Name, cube.Description);

                    //step 1: create ordinal column to short display folder map
                    Dictionary<string, string> displayFolderMap = new Dictionary<string, string>();
                    // The display-folder rowset is provider-specific, so it is requested only for
                    // MSOLAP providers; for others displayFolderMap stays empty and measure groups
                    // keep their raw names.
                    if (this.adodbConnection.Provider.ToUpper().StartsWith(Strings.MSOLAPProvider))
                    {
                        try
                        {
                            // Provider-specific schema call restricted to this cube, returning
                            // rows that map a column ordinal to its short display folder.
                            Recordset rs = this.adodbConnection.OpenSchema(SchemaEnum.adSchemaProviderSpecific, new object[] { null, null, cubeName, null }, Strings.MDSchemaColumnsSchemaValue);
                            if (rs != null)
                            {

                                // The column types are checked on the first row; if either value
                                // is not a string the map stays empty, and COM errors from the
                                // call are ignored.
                                if (
                                    rs.Fields[Strings.OrdinalColumnName] != null &&
                                    rs.Fields[Strings.OrdinalColumnName].Value is string &&
                                    rs.Fields[Strings.ShortDisplayFolderColumnName] != null &&
                                    rs.Fields[Strings.ShortDisplayFolderColumnName].Value is string)
                                {
                                    while (!rs.EOF)
                                    {
                                        displayFolderMap.Add((string) rs.Fields[Strings.OrdinalColumnName].Value,(string) rs.Fields[Strings.ShortDisplayFolderColumnName].Value);
                                        rs.MoveNext();
                                    }
                                }

                                rs.Close();
                            }
                        }
                        catch (COMException)
                        {
                        }
                    }

                    //create all dimensions
                    foreach (ADOMD.Dimension adomdDimension in cube.Dimensions)
                    {
                        Dimension dasDimension = new Dimension();
                        dasDimension.Name = adomdDimension.Name;
                        dasDimension.UniqueName = adomdDimension.UniqueName;
                        dasDimension.Description = adomdDimension.Description;
                        // Caption, default hierarchy and type come from the ADO property
                        // collection, falling back to the name, an empty string and
                        // DimensionType.Unknown when absent.
                        dasDimension.Caption = this.GetStringProperty(adomdDimension.Properties, Adomd.Strings.CaptionPropertyName, adomdDimension.Name);
                        dasDimension.DefaultHierarchyName = this.GetStringProperty(adomdDimension.Properties, Adomd.Strings.DefaultHierarchyPropertyName, string.Empty);
                        dasDimension.DimensionType = this.LookupDimensionTypeFromProperties(adomdDimension.Properties);
                        dasDimension.ParentCubeDataSchema = Retval;

                        //add the dimension
                        Retval.Dimensions.Add(dasDimension);

                        //iterate over all hierarchies
                        foreach (ADOMD.Hierarchy adomdHierarchy in adomdDimension.Hierarchies)
                        {
                            bool allMemberAvailable = false;
                            foreach (ADODB.Property propertiesHierarchyAP in adomdHierarchy.Properties)
                            {
                                // Scans for the members-with-data property and stops at the first
                                // match; only an int value with bit 2 set enables the All member,
                                // e.g. 3 gives 3 & 2 = 2 (true) while 1 gives 0 (false).
                                if (propertiesHierarchyAP.Name == Adomd.Strings.MdPropMembersWithDataCaptionPropertyName)
                                {
                                    if ((propertiesHierarchyAP.Value is int) && ((2 & ((int) propertiesHierarchyAP.Value)) == 2))
                                    {
                                        allMemberAvailable = true;
                                    }
                                    break;
                                }
                            }

                            Hierarchy dasHierarchy = new Hierarchy(allMemberAvailable);
                            dasHierarchy.DisplayFolder = this.GetStringProperty(adomdHierarchy.Properties, Adomd.Strings.HierarchyDisplayFolderPropertyName, string.Empty);
                            dasHierarchy.Name = adomdHierarchy.Name;
                            dasHierarchy.UniqueName = adomdHierarchy.UniqueName;
                            dasHierarchy.Description = adomdHierarchy.Description;
                            dasHierarchy.Caption = this.GetStringProperty(adomdHierarchy.Properties, Adomd.Strings.CaptionPropertyName, adomdHierarchy.Name);
                            dasHierarchy.DefaultMemberUniqueName = this.GetStringProperty(adomdHierarchy.Properties, Adomd.Strings.DefaultMemberPropertyName, string.Empty);
                            dasHierarchy.ParentDimension = dasDimension;
                            dasDimension.Hierarchies.Add(dasHierarchy);

                            // A nameless hierarchy takes its unique name with brackets trimmed
                            // from both ends, e.g. "[Date]" becomes "Date", while "[Date].[Year]"
                            // becomes "Date].[Year" since Trim only touches the ends.
                            if (dasHierarchy.Name.Length == 0)
                            {
                                dasHierarchy.Name = dasHierarchy.UniqueName.Trim(new char[] { '[', ']' });
                            }

                            //iterate over all levels
                            foreach (ADOMD.Level adomdLevel in adomdHierarchy.Levels)
                            {
                                Level dasLevel = new Level();
                                dasLevel.LevelType = this.LookupLevelTypeFromProperties(adomdLevel.Properties);
                                dasLevel.Name = adomdLevel.Name;
                                dasLevel.UniqueName = adomdLevel.UniqueName;
                                dasLevel.Description = adomdLevel.Description;
                                dasLevel.Caption = adomdLevel.Caption;
                                dasLevel.ParentHierarchy = dasHierarchy;
                                // Level members are not loaded here; GetLevelMembers fetches them
                                // on demand, and the level is indexed by unique name in the
                                // schema.
                                dasLevel.MembersOnDemandLoaded = false;
                                Retval.UniqueLevelNameTable[dasLevel.UniqueName] = dasLevel;
                                dasHierarchy.Levels.Add(dasLevel);

                                // For a measure dimension every member of each level becomes a
                                // Measure, with precision and scale defaulting to 0 and units to
                                // an empty string.
                                if (dasDimension.DimensionType == DimensionType.Measure)
                                {
                                    foreach (ADOMD.Member adomdMember in adomdLevel.Members)
                                    {
                                        Measure newMeasure = new Measure();
                                        newMeasure.Name = adomdMember.Name;
                                        newMeasure.UniqueName = adomdMember.UniqueName;
                                        newMeasure.Caption = adomdMember.Caption;
                                        newMeasure.Description = adomdMember.Description;

                                        newMeasure.NumericPrecision = this.GetIntegerProperty(adomdMember.Properties, Adomd.Strings.NumericPrecisionPropertyName, 0);
                                        newMeasure.NumericScale = this.GetIntegerProperty(adomdMember.Properties, Adomd.Strings.NumericScalePropertyName, 0);
                                        newMeasure.Units = this.GetStringProperty(adomdMember.Properties, Adomd.Strings.UnitsPropertyName, string.Empty);
                                        Retval.Measures.Add(newMeasure);
                                    }

                                    //add measure groups
                                    try
                                    {
                                        if (this.adodbConnection != null)
                                        {
                                            // The measures rowset is requested once per level of
                                            // the measure dimension; each row is matched by name
                                            // to the first Measure with that name.
                                            Recordset rsMeasureGroup = (Recordset) this.adodbConnection.GetType().InvokeMember(
                                                Strings.OpenSchemaMethodName,
                                                BindingFlags.InvokeMethod,
                                                null,
                                                this.adodbConnection,
                                                new object[] { SchemaEnum.adSchemaMeasures });

                                            while (!rsMeasureGroup.EOF)
                                            {
                                                string name = string.Empty;
                                                if (
                                                    rsMeasureGroup.Fields[Strings.Measure_NameColumnName] != null &&
                                                    rsMeasureGroup.Fields[Strings.Measure_NameColumnName].Value is string)
                                                {
                                                    name = (string) rsMeasureGroup.Fields[Strings.Measure_NameColumnName].Value;
                                                }

                                                Measure existingMeasure = null;
                                                foreach (Measure existingMeasure2 in Retval.Measures)
                                                {
                                                    if (
                                                        existingMeasure2.Name == name)
                                                    {
                                                        existingMeasure = existingMeasure2;
                                                        break;
                                                    }
                                                }

                                                if (
                                                    existingMeasure != null &&
                                                    rsMeasureGroup.Fields[Strings.SetNameColumnName] != null &&
                                                    rsMeasureGroup.Fields[Strings.SetNameColumnName].Value is string)
                                                {
                                                    // The group column value is looked up in
                                                    // displayFolderMap, so a matching ordinal is shown
                                                    // as its short display folder and any other value is
                                                    // used as the group name directly.
                                                    if (displayFolderMap.ContainsKey((string) rsMeasureGroup.Fields[Strings.SetNameColumnName].Value))
                                                    {
                                                        existingMeasure.GroupName = displayFolderMap[(string) rsMeasureGroup.Fields[Strings.SetNameColumnName].Value];
                                                    }
                                                    else
                                                    {
                                                        existingMeasure.GroupName = (string) rsMeasureGroup.Fields[Strings.SetNameColumnName].Value;
                                                    }
                                                }

                                                rsMeasureGroup.MoveNext();
                                            }

                                            rsMeasureGroup.Close();
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }

                    break;
                }
            }

            // A missing cube throws only when the catalog has cubes; an empty catalog yields an
            // empty schema, which is still cached below.
            if (!foundCube)
            {
                //not having any cubes is not an error situation
                if (adomdCatalog.CubeDefs.Count > 0)
                {
                    throw new InvalidOperationException(Strings.UnableToGetSchemaForCube + cubeName + Strings.SchemaPossibleReason);
                }
            }

            // Cached under CubeInfo.Name, so the next GetDataSchema for this cube returns this
            // object without touching the server.
            this.StoreCubeSchema(Retval);

            return Retval;
        }

        /// <summary>
        /// Gets the property that returns a string.
        /// </summary>
        private string GetStringProperty(ADODB.Properties properties, string name, string defaultValue)
        {
            // Returns the value of the first property whose name matches case-insensitively; a
            // match whose value is not a string, including null, yields the default, and no match
            // yields it as well.
            string retval = defaultValue;
            foreach (ADODB.Property current in properties)
            {
                if (string.Compare(current.Name, name, true) == 0)
                {
                    retval = current.Value as string;
                    if (retval != null)
                    {
                        //found a non-null property
                        break;
                    }
                    else
                    {
                        //found a null property, use the default
                        retval = defaultValue;
                        break;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Gets the property that returns a int.
        /// </summary>
        private int GetIntegerProperty(ADODB.Properties properties, string name, int defaultValue)
        {
            // Only the first case-insensitive match is checked; int, uint, short and ushort values
            // are converted, any other type returns the default, and a uint above int.MaxValue
            // makes Convert.ToInt32 throw OverflowException.
            int retval = defaultValue;
            foreach (ADODB.Property current in properties)
            {
                if (string.Compare(current.Name, name, true) == 0)
                {
                    if ((current.Value is int) || (current.Value is int) || (current.Value is uint) || (current.Value is short) || (current.Value is ushort))
                    {
                        retval = Convert.ToInt32(current.Value);
                        return retval;
                    }
                    else
                    {
                        //found the property, but its wrong type, bail
                        break;
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Lookup the type of the dimension from a collection of properties.
        /// </summary>
        private DimensionType LookupDimensionTypeFromProperties(ADODB.Properties properties)
        {
            // -1 marks a missing or non-integer property; any ordinal not defined in
            // DimensionType, -1 included, maps to Unknown.
            int dimTypeOrdinal = this.GetIntegerProperty(properties, Adomd.Strings.DimTypeProperyName, -1);
            if (Enum.IsDefined(typeof(DimensionType), dimTypeOrdinal))
            {
                return (DimensionType) dimTypeOrdinal;
            }
            else
            {
                return DimensionType.Unknown;
            }
        }

        /// <summary>
        /// Lookup the type of the level from a collection of properties.
        /// </summary>
        private LevelType LookupLevelTypeFromProperties(ADODB.Properties properties)
        {
            // Same scheme as dimension types, but undefined or missing ordinals fall back to
            // LevelType.Regular.
            int levelTypeOrdinal = this.GetIntegerProperty(properties, Adomd.Strings.LevelTypePropertyName, -1);
            if (Enum.IsDefined(typeof(LevelType), levelTypeOrdinal))
            {
                return (LevelType) levelTypeOrdinal;
            }
            else
            {
                return LevelType.Regular;
            }
        }

        /// <summary>
        /// Retrieves members for specific level.
        /// </summary>
        public virtual MemberCollection GetLevelMembers(Level level)
        {
            // Finds the ADOMD level by walking cube, dimension, hierarchy and level, each time
            // taking only the first match and breaking out.
            this.CheckConnection();

            //get underlying adomd level
            ADOMD.Level adomdLevel = null;

            foreach (ADOMD.CubeDef cube in adomdCatalog.CubeDefs)
            {
                if (cube.Name == level.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo.Name)
                {
                    foreach (ADOMD.Dimension dimension in cube.Dimensions)
                    {
                        if (dimension.Name == level.ParentHierarchy.ParentDimension.Name)
                        {
                            foreach (ADOMD.Hierarchy hierarchy in dimension.Hierarchies)
                            {
                                if (hierarchy.UniqueName == level.ParentHierarchy.UniqueName)
                                {
                                    foreach (ADOMD.Level lvl in hierarchy.Levels)
                                    {
                                        // A level with a unique name is matched on it; a level
                                        // without one is matched on its plain name.
                                        if (level.UniqueName.Length > 0)
                                        {
                                            //find by unique name
                                            if (lvl.UniqueName == level.UniqueName)
                                            {
                                                adomdLevel = lvl;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            //find by name
                                            if (lvl.Name == level.Name)
                                            {
                                                adomdLevel = lvl;
                                                break;
                                            }
                                        }
                                    }

                                    break;
                                }
                            }

                            break;
                        }
                    }
                    break;
                }
            }

            // If no ADOMD level is found the collection is returned empty rather than null.
            MemberCollection Retval = new MemberCollection(level);

            //if we found valid adomd level
            if (adomdLevel != null)
            {
                //get level members
                ADOMD.Members adomdLevelMembers = adomdLevel.Members;
                foreach (ADOMD.Member adomdLevelMember in adomdLevelMembers)
                {
                    // Members get this level as parent, so they are also added to the schema's
                    // unique-name table and tested for top level.
                    Retval.Add(this.CreateDasDataProviderMemberFromAdomdMember(adomdLevelMember, level, null, false));
                }
            }

            return Retval;
        }

        /// <summary>
        /// Counts the number of members in a level
        /// </summary>
        public virtual int GetLevelMembersCount(Level level)
        {
            // Same search as GetLevelMembers, returning the ADOMD member count of the first match;
            // 0 when nothing matches, which is indistinguishable from an empty level.
            this.CheckConnection();

            //get underlying adomd level
            ADOMD.Level adomdLevel = null;

            foreach (ADOMD.CubeDef cube in adomdCatalog.CubeDefs)
            {
                if (cube.Name == level.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo.Name)
                {
                    foreach (ADOMD.Dimension dimension in cube.Dimensions)
                    {
                        if (dimension.Name == level.ParentHierarchy.ParentDimension.Name)
                        {
                            foreach (ADOMD.Hierarchy hierarchy in dimension.Hierarchies)
                            {
                                if (hierarchy.UniqueName == level.ParentHierarchy.UniqueName)
                                {
                                    foreach (ADOMD.Level lvl in hierarchy.Levels)
                                    {
                                        if (level.UniqueName.Length > 0)
                                        {
                                            //find by unique name
                                            if (lvl.UniqueName == level.UniqueName)
                                            {
                                                adomdLevel = lvl;
                                                return (adomdLevel.Members.Count);
                                            }
                                        }
                                        else
                                        {
                                            //find by name
                                            if (lvl.Name == level.Name)
                                            {
                                                adomdLevel = lvl;
                                                return (adomdLevel.Members.Count);
                                            }
                                        }
                                    }

                                    break;
                                }
                            }

                            break;
                        }
                    }
                    break;
                }
            }

            return (0);
        }
        /// <summary>
        /// Retrieves parent member.
        /// </summary>
        public virtual Member GetParentMember(Member member)
        {
            // Returns null when the member cannot be resolved or has no parent, e.g. for a
            // top-level member.
            ADOMD.Member adomdMember = this.GetAdomdMember(member);
            Member Retval = null;

            if (adomdMember != null)
            {
                ADOMD.Member adomdParent = adomdMember.Parent;

                if (adomdParent != null)
                {
                    // The parent is built without level or parent member, so it is not added to
                    // the schema's unique-name table.
                    Retval = this.CreateDasDataProviderMemberFromAdomdMember(adomdParent, null, null, false);
                }
            }
            return Retval;
        }

        /// <summary>
        /// Retrieves child members.
        /// </summary>
        public virtual MemberCollection GetChildMembers(Member member)
        {
            ADOMD.Member adomdMember = this.GetAdomdMember(member);
            // Returns an empty collection when the member cannot be resolved; children keep the
            // given member as their parent member.
            MemberCollection Retval = new MemberCollection(member);

            if (adomdMember != null)
            {
                ADOMD.Members adomdChildMembers = adomdMember.Children;
                foreach (ADOMD.Member adomdMemberChild in adomdChildMembers)
                {
                    Retval.Add(this.CreateDasDataProviderMemberFromAdomdMember(adomdMemberChild, null, member, false));
                }
            }

            return Retval;
        }

        /// <summary>
        /// Executes and returns cellset based on the provided 
        /// axis descriptors.
        /// </summary>
        public virtual CellSet ExecuteCellSet(string cubeName, CubeDataSchema cubeDataSchema, bool nonEmptyCellsOnly, AxisDescriptorCollection requestedAxes, AxisDescriptor slicerAxis)
        {
            // Delegates with isTotals false, so the result becomes CurrentCellSet.
            return (this.ExecuteCellSet(cubeName, cubeDataSchema, nonEmptyCellsOnly, requestedAxes, slicerAxis, false));
        }

        /// <summary>
        /// Executes and returns cellset based on the provided mdx query.
        /// </summary>
        /// <param name="cubeName">Cube name.</param>
        /// <param name="nonEmptyCellsOnly">Indicates that only not empty cells should be returned.</param>
        /// <param name="query">MDX query.</param>
        public virtual CellSet ExecuteCellSet(string cubeName, bool nonEmptyCellsOnly, string query)
        {
            return (this.ExecuteCellSet(cubeName, nonEmptyCellsOnly, query, false));
        }

        /// <summary>
        /// Executes and returns cellset based on the provided mdx query.
        /// </summary>
        /// <param name="cubeName">Cube name.</param>
        /// <param name="nonEmptyCellsOnly">Indicates that only not empty cells should be returned.</param>
        /// <param name="query">MDX query.</param>
        /// <param name="isTotals">Indicates that cellset will be used for totals axis.</param>
        public virtual CellSet ExecuteCellSet(string cubeName, bool nonEmptyCellsOnly, string query, bool isTotals)
        {
            this.CheckConnection();

            // The main path closes and drops the previous COM cellset before opening a new one,
            // since the instance holds only one current result.
            if (!isTotals)
            {
                if (this.adomdCellSet != null)
                {
                    if (this.adomdCellSet.State > (int) ObjectStateEnum.adStateClosed)
                    {
                        this.adomdCellSet.Close();
                    }

                    this.adomdCellSet = null;
                }

                this.adomdCellSet = new CellsetClass();
                this.adomdCellSet.Open(query, this.adodbConnection);

                //convert da cellset to das cellset --------------------------------------------
                this.cellSet = new CellSet(this);

                //put Axes into das cellset
                foreach (ADOMD.Axis adomdAxis in adomdCellSet.Axes)
                {
                    Axis dasAxis = new Axis();
                    dasAxis.Name = adomdAxis.Name;
                    // Axes, positions and members are copied one for one; members are built in
                    // cellset mode, so they carry DrilledDown but are not indexed or tested for
                    // top level.
                    this.cellSet.Axes.Add(dasAxis);

                    //put Tuples in Axes
                    foreach (ADOMD.Position adomdPosition in adomdAxis.Positions)
                    {
                        Tuple dasTuple = new Tuple();
                        dasAxis.TupleSet.Add(dasTuple);

                        //put Members in Tuples in Axes
                        foreach (ADOMD.Member adomdMember in adomdPosition.Members)
                        {
                            Member dasMember = this.CreateDasDataProviderMemberFromAdomdMember(adomdMember, null, null, true);
                            dasTuple.Members.Add(dasMember);
                        }
                    }
                }

                // Parent keeps the COM cellset reachable from the returned cellset after the
                // method returns.
                this.cellSet.Parent = this.adomdCellSet;

                return this.cellSet;
            }
            else
            {
                
                // Totals use their own COM cellset and leave adomdCellSet and CurrentCellSet as
                // they were.
                ADOMD.CellsetClass visualCellset = new CellsetClass();
                visualCellset.Open(query, this.adodbConnection);
                //convert da cellset to das cellset --------------------------------------------
                CellSet visualCellSet = new CellSet(this);
                this.FillDASCellSetFromADOMDCellSet(visualCellset, visualCellSet, cubeName, isTotals);

                visualCellSet.Parent = visualCellset;
                return visualCellSet;
            }
        }

        /// <summary>
        /// Breaks down an adomd cellset into a das cellset. It uses the page size
        /// to determine how many tuples to keep
        /// </summary>
        /// <param name="adomdCellSet">The underlying adomd cellset</param>
        /// <param name="dasCellSet">The newly created das cellset</param>
        /// <param name="cubeName">The cubename that the data is based off of</param>
        /// <param name="isTotals">Indicates if the cellset is being used for totals axis.</param>
        private void FillDASCellSetFromADOMDCellSet(ADOMD.CellsetClass adomdCellSet, CellSet dasCellSet, string cubeName, bool isTotals)
        {
            // Because isTotals is passed through, the paged branch is skipped for totals and every
            // position is copied. With paging, e.g. page size 10: an axis of 10 positions passes
            // 10 < 11 and is copied whole, while 11 or more positions copy positions 0 to 9 and
            // keep position 10 as LastTuple.
            dasCellSet.Parent = adomdCellSet;

            //start paging
            foreach (ADOMD.Axis adomdAxis in adomdCellSet.Axes)
            {
                Axis dasAxis = new Axis();
                dasAxis.Name = adomdAxis.Name;

                dasCellSet.Axes.Add(dasAxis);
                //if we have totals OR our axis isn't long enough OR we aren't using paging
                if (_pageSize == 0 || adomdAxis.Positions.Count < _pageSize + 1 || isTotals)
                {
                    //copy all data over Axes. Current page equals requested page
                    //put Tuples in Axes
                    foreach (ADOMD.Position adomdPosition in adomdAxis.Positions)
                    {
                        Tuple dasTuple = new Tuple();
                        dasAxis.TupleSet.Add(dasTuple);

                        //put Members in Tuples in Axes
                        foreach (ADOMD.Member adomdMember in adomdPosition.Members)
                        {
                            Member dasMember = this.CreateDasDataProviderMemberFromAdomdMember(adomdMember, null, null, true);
                            dasTuple.Members.Add(dasMember);
                        }

                        // Unlike the main ExecuteCellSet path, tuples here are also registered
                        // with AddTupleToHash.
                        dasCellSet.AddTupleToHash(dasTuple);
                    }
                }
                else
                {
                    //copy subset of data over, current page doesn't equal requested page

                    //put Tuple 'n' tuples from adomdAxis in dasAxis
                    for (int i = 0; i < this._pageSize; i++)
                    {
                        Tuple dasTuple = this.CreateTuple(adomdAxis.Positions[i]);

                        dasAxis.TupleSet.Add(dasTuple);
                        dasCellSet.AddTupleToHash(dasTuple);
                    }
                    // The position right after the page is exposed as LastTuple; the axis has at
                    // least _pageSize + 1 positions here, so the index is valid.
                    dasAxis.LastTuple = this.CreateTuple(adomdAxis.Positions[_pageSize]);
                }
            }
        }

        /// <summary>
        /// Creates a tuple from an adomd position
        /// </summary>
        private Tuple CreateTuple(ADOMD.Position adomdPosition)
        {
            // Builds a tuple from one position in cellset mode; same member mapping as the copy
            // loops above.
            Tuple dasTuple = new Tuple();
            //put Members in Tuples in Axes
            foreach (ADOMD.Member adomdMember in adomdPosition.Members)
            {
                Member dasMember = this.CreateDasDataProviderMemberFromAdomdMember(adomdMember, null, null, true);
                dasTuple.Members.Add(dasMember);
            }
            return dasTuple;
        }

        /// <summary>
        /// Executes and returns cellset based on the provided axis descriptors.
        /// </summary>
        /// <param name="cubeName">Cube name.</param>
        /// <param name="nonEmptyCellsOnly">Indicates that only not empty cells should be returned.</param>
        /// <param name="requestedAxisCollection">Descriptors of the axis being requested.</param>
        /// <param name="slicerAxisDescriptor">Slicer axis descriptor.</param>
        /// <param name="cubeDataSchema">Cube data schema.</param>
        /// <param name="isTotals">Indicates that cellset will be used for totals axis.</param>
        public virtual CellSet ExecuteCellSet(string cubeName, CubeDataSchema cubeDataSchema, bool nonEmptyCellsOnly, AxisDescriptorCollection requestedAxisCollection, AxisDescriptor slicerAxisDescriptor, bool isTotals)
        {
            string query = string.Empty;

             // Builds the MDX from the axis descriptors and the schema, then runs it through the
             // text-query overload.
             query = this._queryBuilder.GetCommandText(cubeDataSchema, requestedAxisCollection, slicerAxisDescriptor, cubeName, nonEmptyCellsOnly);

            return (this.ExecuteCellSet(cubeName, nonEmptyCellsOnly, query, isTotals));
        }

        /// <summary>
        /// Closes data source connection.
        /// </summary>
        public virtual void Close()
        {
            // Releases every COM object, not just closing the connection, so the next call
            // reconnects from scratch.
            this.Disconnect(true);
        }

        /// <summary>
        /// Opens data source connection.
        /// </summary>
        public virtual void Open()
        {
            // Opens only if not already connected; repeated calls are harmless.
            this.CheckConnection();
        }

        /// <summary>
        /// Gets current catalog name from the data provider.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets current catalog name from the data provider.")]
        [DefaultValue("")]
        public string CatalogName
        {
            get
            {
                // Empty string before the first connect or after Close, since the catalog is null
                // then.
                if (this.adomdCatalog != null)
                {
                    return (this.adomdCatalog.Name);
                }
                else
                {
                    return (string.Empty);
                }
            }
        }

        #endregion

        #region MOLAPDataProvider implementation

        #region custom serialization

        /// <inheritdoc />
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes only the connection string, the one value the serialization constructor reads
            // back.
            info.AddValue(Strings.ConnectionStringPropertyName, this.ConnectionString);
        }

        #endregion

        /// <inheritdoc />
        public override void Dispose()
        {
            // Releases the COM objects before the base control disposes.
            this.Disconnect(true);
            base.Dispose();
        }

        /// <inheritdoc />
        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            // Intentionally left empty to prevent being rendered to screen.
        }

        /// <summary>
        /// Paged query: the MDX must be built first because the count, create-set and drop-set
        /// commands read below come from that same GetCommandText call on the builder.
        /// </summary>
        public virtual CellSet ExecuteCellSet(string cubeName, CubeDataSchema cubeDataSchema, bool nonEmptyCellsOnly, AxisDescriptorCollection requestedAxes, AxisDescriptor slicerAxis, CellSetPaging paging, System.Collections.ArrayList expandedTuples)
        {
            string mdx = string.Empty;

                mdx = this._queryBuilder.GetCommandText(cubeDataSchema, requestedAxes, slicerAxis, cubeName, nonEmptyCellsOnly, paging, expandedTuples);

            string setCommand = null;
            //sessionSetCommand is used to create any session scoped set commands that need to be executed prior to passing the set for paging
            string sessionSetCommand = this._queryBuilder.GetCountExpression();

            // Visual totals are dropped before the session sets are created and the queries run.
            this.DropVisualTotals(cubeName);

            KeyValuePair<string, string>[] createSet = this._queryBuilder.GetCreateSetCommand();
            foreach (KeyValuePair<string, string> set in createSet)
            {
                ExecuteCreateSessionSets(cubeName, set.Key, set.Value);
            }

            setCommand = mdx;

            if (!string.IsNullOrEmpty(sessionSetCommand))
            {
                // Count query result: cell 0 holds the category count and cell 1 the series count;
                // both are cast straight to int, so other value types throw InvalidCastException.
                CellSet getCountCellSet = this.ExecuteGetCount(cubeName, sessionSetCommand, this._queryBuilder.GetSlicerExpression());
                //capture the count recieved back
                if (getCountCellSet != null)
                {
                    int categoryCount = (int) getCountCellSet.GetCell(new int[] { 0 }).Value;
                    int seriesCount = (int) getCountCellSet.GetCell(new int[] { 1 }).Value;

                    //populate paging with the records that we got back
                    paging.CellSetSize.SeriesCellSetCount = seriesCount;
                    paging.CellSetSize.CategoricalCellSetCount = categoryCount;
                }
            }

            // Stored so FillDASCellSetFromADOMDCellSet can limit each axis to this many tuples.
            this._pageSize = paging.PageSize;

            // Runs after the count query, which also went through the main path, so this result
            // replaces it as CurrentCellSet.
            CellSet total = this.ExecuteCellSet(cubeName, nonEmptyCellsOnly, setCommand);

            // Session sets are dropped only after the main query returns; if anything above
            // throws, this loop is not reached.
            foreach (string setName in this._queryBuilder.GetDropSetCommand())
            {
                this.DropSessionSets(setName, cubeName);
            }

            return total;
        }

        public virtual void ExecuteCreateSessionSets(string cubeName, string setName, string setExpression)
        {
            string createSetFormat = @"CREATE SESSION SET [{0}].[{1}] AS {2}";
            // The cube and set names are bracket-escaped but the expression is inserted as is,
            // e.g. cube "Sales", set "A]B" gives "CREATE SESSION SET [Sales].[A]]B] AS expr".
            string query = string.Format(createSetFormat, EscapeIdentifier(cubeName), EscapeIdentifier(setName), setExpression);

            this.CheckConnection();

            ADOMD.CellsetClass newSet = new ADOMD.CellsetClass();

            // Opening the cellset executes the statement; the returned COM object is not read
            // afterwards.
            newSet.Open(query, this.adodbConnection);
            newSet = null;
        }

        /// <summary>
        /// Drops a session set to clean up memory
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="cubeName"></param>
        public virtual void DropSessionSets(string setName, string cubeName)
        {
            string dropSetFormat = @"DROP SET [{0}].[{1}]";
            // Does not call CheckConnection; it relies on the connection opened by the earlier
            // calls in the paged query.
            string query = string.Format(dropSetFormat, EscapeIdentifier(cubeName), EscapeIdentifier(setName));
            ADOMD.CellsetClass dropSet = new ADOMD.CellsetClass();

            dropSet.Open(query, this.adodbConnection);
            dropSet = null;
        }

        /// <summary>
        /// Gets the number of items on each axis
        /// </summary>
        /// <returns>The number of elements on each axis, the second element in the array is the series count</returns>
        public virtual CellSet ExecuteGetCount(string cubeName, string getCountCommand, string slicer)
        {
            string expression = "SELECT {1} ON COLUMNS FROM [{0}]";
            // e.g. cube "Sales" and command "{a, b}" give "SELECT {a, b} ON COLUMNS FROM [Sales]",
            // followed by " WHERE " and the slicer when one is given.
            string cmd = string.Format(expression, EscapeIdentifier(cubeName), getCountCommand);

            if (!string.IsNullOrEmpty(slicer))
            {
                cmd += " WHERE " + slicer;
            }

            // Runs through the main path, so it closes the previous current cellset and becomes
            // CurrentCellSet until the next query.
            return this.ExecuteCellSet(cubeName, false, cmd);
        }

        public virtual void DropVisualTotals(string cubeName)
        {
            string free_cmdtextTotal = @"DROP VISUAL TOTALS FROM [{0}].[{0}]";
            // The cube name fills both placeholders, e.g. "Sales" gives "DROP VISUAL TOTALS FROM
            // [Sales].[Sales]".
            string free_tempcallTotal = string.Format(free_cmdtextTotal, EscapeIdentifier(cubeName));

            this.CheckConnection();

            ADOMD.CellsetClass free_queryTotal = new ADOMD.CellsetClass();

            free_queryTotal.Open(free_tempcallTotal, this.adodbConnection);
            free_queryTotal = null;
        }

        /// <summary>
        /// Escapes a name placed between square brackets in an MDX command.
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            // Doubles each closing bracket so the name cannot end the bracketed identifier early,
            // e.g. "A]B" becomes "A]]B"; null stays null, which string.Format inserts as empty
            // text.
            return name == null ? null : name.Replace("]", "]]");
        }

        /// <summary>
        /// Indicates that a parent level of the provided level should be updated when provided level is updated.
        /// </summary>
        /// <value>The should update parent level.</value>
        public bool ShouldUpdateParentLevel { get => false; set { } }

        #endregion

        #region Designer class
        /// <summary>
        /// Custom designer.
        /// </summary>
        internal class AdomdDataProviderDesigner : System.Web.UI.Design.ControlDesigner
        {
            #region Methods (1)

            // Public Methods (1) 

            /// <summary>
            /// Renders only design-time.
            /// </summary>
            public override string GetDesignTimeHtml()
            {
                // The designer shows the standard placeholder instead of rendering the control,
                // whose Render writes nothing.
                return CreatePlaceHolderDesignTimeHtml();
            }

            #endregion Methods
        }
        #endregion
    }
}
