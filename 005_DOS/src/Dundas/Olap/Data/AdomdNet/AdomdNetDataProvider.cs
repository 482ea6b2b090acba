/*
 * Connects a web control to an OLAP server through ADOMD.NET, reads cube metadata into a
 * CubeDataSchema, fetches members on demand and runs MDX queries whose results are converted into
 * the library's own CellSet, Axis, Tuple, Member and Cell objects. Connections come from a static
 * pool keyed by connection string, and optionally the current principal's name, which holds weak
 * references; most public methods call CheckConnection first to obtain one lazily, and Disconnect
 * returns it. Built schemas are cached in a dictionary kept in session or application state under
 * SessionKey, so later GetDataSchema calls reuse them. MDX text comes from an MdxQueryBuilder that
 * is rebuilt whenever the connection string changes. The paged ExecuteCellSet creates session
 * sets, runs a count query, executes the main query with a per-axis page size and then drops the
 * sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.Design;
using System.Runtime.Serialization;
using System.Collections;
using System.Security.Principal;
using System.Threading;
using System.Data;
using Microsoft.AnalysisServices.AdomdClient;
using System.Web;
using Dundas.Olap;
using Dundas.Olap.Data;
using Dundas.Olap.Data.Mdx;

namespace Dundas.Olap.Data.AdomdNet
{
    /// <summary>
    /// ADOMD .NET provider class to get access to the OLAP data.
    /// </summary>
    [ToolboxItemFilter("System.Web.UI", ToolboxItemFilterType.Require), Description("Dundas OLAP Data Provider ADOMD .NET."), Designer((typeof(AdomdNetDataProvider.AdomdNetDataProviderDesigner)))]
    [ToolboxData("<{0}:AdomdNetDataProvider runat=server></{0}:AdomdNetDataProvider>"), ToolboxBitmap(typeof(AdomdNetDataProvider), "OLAP-DataProviderDOTNET.ico"), Serializable()]
    public class AdomdNetDataProvider : System.Web.UI.Control, IDataProvider, ISerializable
    {
        /// <summary>
        /// Gives the control a placeholder at design time, because Render writes nothing and the
        /// control would otherwise show no design surface.
        /// </summary>
        internal class AdomdNetDataProviderDesigner : System.Web.UI.Design.ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return this.CreatePlaceHolderDesignTimeHtml();
            }
        }
        /// <summary>
        /// ADOMD connections caching provider.
        /// </summary>
        private class ConnectionPool
        {
            /// <summary>
            /// The pool has only static members, so the private constructor keeps any instance from
            /// being created.
            /// </summary>
            private ConnectionPool()
            {
            }

            /// <summary>
            /// Maps a pool key (the connection string, prefixed with the identity name when
            /// impersonation is on) to a Queue of WeakReference objects wrapping AdomdConnection
            /// instances. Because the references are weak, a released connection that is no longer
            /// reachable elsewhere can be collected, and its dead entry is simply thrown away the
            /// next time GetConnection dequeues it. Reads and writes of the table take its
            /// SyncRoot, and each queue is guarded by its own SyncRoot.
            /// </summary>
            private static Hashtable s_connectionPool = new Hashtable();

            /// <summary>
            /// Takes a connection out of the pool or builds a new one, then always passes it
            /// through VerifyConnection, which opens and tests it. A pooled connection is dequeued,
            /// not copied, so two callers never hold the same pooled object until one of them
            /// releases it again. cacheExpired is set by VerifyConnection and tells the caller that
            /// cached schemas no longer match the server.
            /// </summary>
            internal static AdomdConnection GetConnection(string connectionString, bool useImpersonation, out bool cacheExpired)
            {
                AdomdConnection connection = null;
                Queue queue = null;
                lock (s_connectionPool.SyncRoot)
                {
                    // Only the lookup happens under the table lock; the queue found here is then
                    // locked on its own so other keys are not blocked while entries are scanned.
                    queue = s_connectionPool[GetConnectionKey(connectionString, useImpersonation)] as Queue;
                }

                if (queue != null)
                {
                    lock (queue.SyncRoot)
                    {
                        // Dead or non-connection entries are consumed by this loop and never
                        // re-queued; the loop stops at the first live connection or when the queue
                        // is empty.
                        while (queue.Count > 0)
                        {
                            WeakReference reference = queue.Dequeue() as WeakReference;
                            if (reference != null)
                            {
                                try
                                {
                                    // Target is null once the garbage collector has reclaimed the
                                    // connection, so the loop moves on to the next entry.
                                    connection = reference.Target as AdomdConnection;
                                    if (connection != null)
                                        break;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }

                // A fresh connection only gets its connection string here; it stays closed until
                // VerifyConnection opens it.
                if (connection == null)
                {
                    connection = new AdomdConnection();
                    connection.ConnectionString = connectionString;
                }

                return AdomdNetDataProvider.ConnectionPool.VerifyConnection(connection, out cacheExpired);
            }

            /// <summary>
            /// Returns a connection to the pool as a weak reference without closing it, so it is
            /// queued in whatever state it has and VerifyConnection repairs it on reuse. A null
            /// connection is ignored. The key is rebuilt from the connection's own ConnectionString
            /// and the principal of the calling thread, so UseImpersonation and the current
            /// identity must match those used when it was taken, or it lands in a different queue.
            /// </summary>
            internal static void ReleaseConnection(AdomdConnection connection, bool useImpersonation)
            {
                if (connection == null)
                    return;

                string cs = connection.ConnectionString;
                Queue queue = s_connectionPool[GetConnectionKey(cs, useImpersonation)] as Queue;
                // The first release for a key creates the queue, stores it and enqueues inside the
                // table lock, so another thread cannot see the table entry before it holds the
                // connection.
                if (queue == null)
                {
                    queue = new Queue();
                    lock (s_connectionPool.SyncRoot)
                    {
                        s_connectionPool[GetConnectionKey(cs, useImpersonation)] = queue;
                        queue.Enqueue(new WeakReference(connection));
                    }
                }
                else
                {
                    lock (queue.SyncRoot)
                    {
                        queue.Enqueue(new WeakReference(connection));
                    }
                }
            }

            /// <summary>
            /// Makes sure a connection is open and answering before it is handed out. A broken
            /// connection is closed and reopened first. Then up to two attempts each open the
            /// connection if it is closed and read its Cubes. Trace: retry 2 becomes 1, Cubes
            /// throws a cache-expired error, cacheExpired becomes true, the connection is closed;
            /// retry becomes 0, it is reopened, Cubes succeeds and the loop breaks. Any handled
            /// failure on the second attempt is rethrown to the caller.
            /// </summary>
            private static AdomdConnection VerifyConnection(AdomdConnection connection, out bool cacheExpired)
            {
                cacheExpired = false;
                if (connection.State == ConnectionState.Broken)
                {
                    connection.Close();
                    connection.Open();
                }

                // The counter is decremented at the top of each pass, so retry == 0 inside the
                // handlers marks the last allowed attempt.
                int retry = 2;
                while (retry > 0)
                {
                    retry--;
                    try
                    {
                        if (connection.State == ConnectionState.Closed)
                            connection.Open();
                    }
                    catch (AdomdException)
                    {
                        // A failure to open is retried once; the second failure propagates to
                        // GetConnection and from there to Connect.
                        if (retry == 0)
                            throw;
                        else
                            continue;
                    }

                    try
                    {
                        // Reading Cubes forces a metadata round trip, which surfaces an expired
                        // server cache, an error response or a dropped socket here rather than in
                        // the caller's first query; the value itself is discarded.
                        CubeCollection cubes = connection.Cubes;

                    }
                    catch (AdomdCacheExpiredException)
                    {
                        if (retry == 0)
                            throw;
                        // Reported to Connect, which then clears the cached schema map because the
                        // server's metadata has changed.
                        cacheExpired = true;
                        connection.Close();
                        continue;
                    }
                    catch (AdomdErrorResponseException)
                    {
                        if (retry == 0)
                            throw;
                        connection.Close();
                        continue;
                    }
                    catch (AdomdException ex)
                    {
                        // Only an AdomdException wrapping an IOException causes a close and retry;
                        // any other AdomdException falls through to the break and the connection
                        // is returned as it is.
                        if (ex.InnerException is System.IO.IOException)
                        {
                            if (retry == 0)
                                throw;
                            connection.Close();
                            continue;
                        }

                    }
                    // Reached when the check succeeded or an unhandled AdomdException kind was
                    // swallowed above.
                    break;
                }

                return connection;
            }

            /// <summary>
            /// With impersonation off, or with no identity, the key is the bare connection string;
            /// otherwise it is "[name]" followed by the connection string, which gives each
            /// identity its own queue so one user's connection is not reused for another.
            /// </summary>
            private static string GetConnectionKey(string cs, bool useImpersonation)
            {
                if (Thread.CurrentPrincipal.Identity == null || useImpersonation == false)
                {
                    return cs;
                }
                return string.Format("[{0}]{1}", Thread.CurrentPrincipal.Identity.Name, cs);
            }
        }

        #region Fields
        /// <summary>
        /// Per-axis page size read by ConvertAdomdCellSet; it is non-zero only while the paged
        /// ExecuteCellSet runs its main query, and zero means axes are not truncated.
        /// </summary>
        private int _singleAxisPageSize;
        /// <summary>
        /// Connection currently held from the pool; null when disconnected. Disconnect hands it
        /// back and clears this field.
        /// </summary>
        private AdomdConnection _conn;
        /// <summary>
        /// Native cell set of the last query run with updateCurrentCellSet true;
        /// GetNativeCurrentCellset returns it and GetCell reads it when it is kept as the converted
        /// set's Parent.
        /// </summary>
        private Microsoft.AnalysisServices.AdomdClient.CellSet _cellSet;
        /// <summary>
        /// Converted form of the last current query, exposed as CurrentCellSet; it is disposed when
        /// replaced by a newer result and in Dispose.
        /// </summary>
        private CellSet m_cellset2;
        /// <summary>
        /// Builds all generated MDX and also holds the lists of session sets to create and drop, so
        /// replacing it (as the ConnectionString setter does) discards that state.
        /// </summary>
        private MdxQueryBuilder _mdxQueryBuilder;
        private bool _useImpersonation;
        /// <summary>
        /// Cube name to schema map; loaded lazily by SchemaMap from session or application state
        /// and shared with every provider using the same SessionKey.
        /// </summary>
        private Dictionary<string, Dundas.Olap.Data.CubeDataSchema> _schemaMap;
        /// <summary>
        /// When true, converted members keep their native ADOMD member in a "NativeMember" property
        /// and converted cell sets may keep the native cell set as Parent.
        /// </summary>
        private bool _storeNativeObjects;
        private bool _sortDateDimensionByValue = true;
        /// <summary>
        /// Read by the paged ExecuteCellSet to decide whether session sets are dropped after the
        /// main query; changed through the internal Get/Set accessors.
        /// </summary>
        private bool _dropSessionSetsEnabled = true;
        private string _connectionString = "Data Source=localhost; Catalog=Adventure Works DW;";
        private int _commandTimeout = 15;
        private bool _showBlankMembers = true;
        private string _blankMemberCaption = "[blank]";
        /// <summary>
        /// Empty until SessionKey is first read, which generates a value.
        /// </summary>
        private string _sessionKey = string.Empty;
        /// <summary>
        /// Selects where SchemaMap stores the schema dictionary: session state, application state,
        /// or a private per-instance dictionary.
        /// </summary>
        private SchemaCacheType cacheType = SchemaCacheType.Session;
        private bool _shouldUpdateParentLevel = true;
        #endregion

        #region Serialization
        /// <summary>
        /// Deserialization constructor; it restores only the four values GetObjectData writes,
        /// under the same keys, and every other field keeps its initializer value.
        /// </summary>
        protected AdomdNetDataProvider(SerializationInfo info, StreamingContext context)
        {
            // Created before ConnectionString is assigned because the setter compares against the
            // default string and rebuilds the builder only when the restored value differs.
            _mdxQueryBuilder = new MdxQueryBuilder(this.SupportsMultipleSlicerMemberSelection);
            this.ConnectionString = (string)info.GetValue("cs", typeof(string));
            _commandTimeout = (int)info.GetValue("ct", typeof(int));
            this._sessionKey = (string)info.GetValue("Sn", typeof(string));
            // The schema map is not serialized; it is found again in session or application state
            // through the restored SessionKey and CacheType.
            this.CacheType = (SchemaCacheType)info.GetValue("cType", typeof(SchemaCacheType));
        }
        #endregion

        #region Security
        /// <summary>
        /// When false, ShouldOrderMembersByProperty returns false for every level, so time
        /// dimension members are no longer ordered by property in the rank-set queries.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(true), Browsable(false)]
        public bool SortDateDimensionByValue
        {
            get
            {
                return _sortDateDimensionByValue;
            }
            set
            {
                _sortDateDimensionByValue = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The EnableViewState override ignores assignments, so setting the base property directly
        /// is what turns view state off.
        /// </summary>
        public AdomdNetDataProvider()
        {
            _mdxQueryBuilder = new MdxQueryBuilder(this.SupportsMultipleSlicerMemberSelection);
            base.EnableViewState = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Applied to the commands built by ExecuteCellSet, the session set and visual totals
        /// commands, and GetLevelByUniqueName; the value is in seconds, as with
        /// AdomdCommand.CommandTimeout.
        /// </summary>
        [DefaultValue(15), Description("Gets or sets the time to wait for a command to run before terminating the attempt to run the command and generating an error. ")]
        public int CommandTimeout
        {
            get
            {
                return _commandTimeout;
            }
            set
            {
                _commandTimeout = value;
            }
        }

        /// <summary>
        /// Returns the converted result of the last query executed with updateCurrentCellSet true,
        /// or null before any such query.
        /// </summary>
        [DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Description("Gets current cellset.")]
        public CellSet CurrentCellSet
        {
            get
            {
                return m_cellset2;
            }
        }

        /// <summary>
        /// Changing the string rebuilds the query builder, which drops any pending session set
        /// names and re-evaluates SupportsMultipleSlicerMemberSelection. An already held _conn is
        /// kept; the new string is used the next time Connect takes a connection from the pool.
        /// </summary>
        [DefaultValue("Data Source=localhost; Catalog=Adventure Works DW;"), Description("Gets or sets ADOMD connection string.")]
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                if (_connectionString != value)
                {
                    _connectionString = value;
                    _mdxQueryBuilder = new MdxQueryBuilder(this.SupportsMultipleSlicerMemberSelection);
                }
            }
        }

        /// <summary>
        /// The setter discards the value, so view state stays as the constructor left it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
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
        /// The setter discards the value; the control renders nothing anyway.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
        /// Read by both Connect and Disconnect to build the pool key, so it should not change while
        /// a connection is held, or the connection is returned under a different key than it was
        /// taken from.
        /// </summary>
        [DefaultValue(false), Description("Indicates that current identity information should be included in connection pool.")]
        public bool UseImpersonation
        {
            get
            {
                return _useImpersonation;
            }
            set
            {
                _useImpersonation = value;
            }
        }

        /// <summary>
        /// Key under which the schema map is stored in session or application state; it is
        /// serialized so a restored provider finds the same cache.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SessionKey
        {
            get
            {
                if (_sessionKey.Length == 0)
                {
                    // Generated lazily as the hexadecimal form of a new Guid's 32-bit hash code,
                    // so it has at most eight hex digits; two providers given the same key share
                    // one schema dictionary.
                    _sessionKey = Guid.NewGuid().GetHashCode().ToString("x");
                }
                return _sessionKey;
            }
            set
            {
                _sessionKey = value;
            }
        }

        /// <summary>
        /// Read by AdomdMember2Member: true replaces an empty name or caption with
        /// BlankMemberCaption, false keeps it empty and sets the member's Visible to false.
        /// </summary>
        [Description("Indicates whether members with blank names will be shown in result set."), DefaultValue(true)]
        public bool ShowBlankMembers
        {
            get
            {
                return _showBlankMembers;
            }
            set
            {
                _showBlankMembers = value;
            }
        }

        /// <summary>
        /// Null or empty values are replaced with "[blank]", so the caption substituted for blank
        /// members is never empty.
        /// </summary>
        [Description("Caption to use when displaying members with blank names."), DefaultValue("[blank]")]
        public string BlankMemberCaption
        {
            get
            {
                return _blankMemberCaption;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    value = "[blank]";
                }
                _blankMemberCaption = value;
            }
        }

        /// <summary>
        /// Session and Application keep the schema map in the matching ASP.NET state under
        /// SessionKey; any other value, or a missing state object, gives each provider instance its
        /// own dictionary.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(true), Description("Gets or sets the location of the cube schema cache."), DefaultValue(SchemaCacheType.Session), Category("Caching")]
        public SchemaCacheType CacheType
        {
            get
            {
                return cacheType;
            }
            set
            {
                cacheType = value;
            }
        }

        /// <summary>
        /// Resolves the schema map once per instance and then keeps it in _schemaMap. With no
        /// current HttpContext it returns null, which turns GetCachedSchema and CacheSchema into
        /// no-ops so each GetDataSchema rebuilds the schema.
        /// </summary>
        [DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Description("Gets or sets the cached schema map.")]
        public Dictionary<string, Dundas.Olap.Data.CubeDataSchema> SchemaMap
        {
            get
            {
                if (_schemaMap == null && HttpContext.Current != null)
                {
                    // An existing dictionary in session is reused; otherwise a new one is created
                    // and stored, so later requests of the same session find it.
                    if (this.CacheType == SchemaCacheType.Session && HttpContext.Current.Session != null)
                    {
                        _schemaMap = HttpContext.Current.Session[this.SessionKey] as Dictionary<string, Dundas.Olap.Data.CubeDataSchema>;
                        if (_schemaMap == null)
                        {
                            _schemaMap = new Dictionary<string, Dundas.Olap.Data.CubeDataSchema>();
                            HttpContext.Current.Session[this.SessionKey] = _schemaMap;
                        }
                    }
                    else if (this.CacheType == SchemaCacheType.Application && HttpContext.Current.Application != null)
                    {
                        try
                        {
                            // Application state is shared across requests, so the read, create and
                            // store happen under the application lock, and the finally block
                            // always releases it.
                            this.Page.Application.Lock();
                            _schemaMap = HttpContext.Current.Application[this.SessionKey] as Dictionary<string, Dundas.Olap.Data.CubeDataSchema>;
                            if (_schemaMap == null)
                            {
                                _schemaMap = new Dictionary<string, Dundas.Olap.Data.CubeDataSchema>();
                                HttpContext.Current.Application[this.SessionKey] = _schemaMap;
                            }
                        }
                        finally 
                        {
                            this.Page.Application.UnLock();
                        }
                    }
                    else
                    {
                        // Reached when CacheType is neither Session nor Application or the chosen
                        // state object is null; this dictionary lives only as long as the provider
                        // instance.
                        _schemaMap = new Dictionary<string, Dundas.Olap.Data.CubeDataSchema>();
                    }
                }

                return _schemaMap;
            }
            // Stores the given dictionary and writes it into the state chosen by CacheType under
            // SessionKey; Session and Application modes require a current HttpContext here because
            // it is used without a null check.
            set
            {
                this._schemaMap = value;
                if (this.CacheType == SchemaCacheType.Session)
                {
                    HttpContext.Current.Session[this.SessionKey] = this._schemaMap;
                }
                else if (this.CacheType == SchemaCacheType.Application)
                {
                    try
                    {
                        this.Page.Application.Lock();
                        HttpContext.Current.Application[this.SessionKey] = this._schemaMap;
                    }
                    finally
                    {
                        this.Page.Application.UnLock();
                    }
                }
            }
        }

        /// <summary>
        /// Controls whether converted members and cell sets keep references to the native ADOMD
        /// objects; see ConvertAdomdCellSet and GetCell for the effect on cell storage.
        /// </summary>
        [DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public bool StoreNativeObjects
        {
            get
            {
                return this._storeNativeObjects;
            }
            set
            {
                this._storeNativeObjects = value;
            }
        }

        /// <summary>
        /// Reports the database of the currently held connection; it never connects, so it returns
        /// an empty string before the first connect or after Close.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Gets current catalog name from the data provider."), DefaultValue(""), Browsable(false)]
        public string CatalogName
        {
            get
            {
                if (_conn != null)
                    return _conn.Database;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns false when the connection string contains "MSOLAP" in any letter case (compared
        /// after ToUpper), for example "Provider=msolap;..." gives false; the value is passed to
        /// every MdxQueryBuilder this provider creates.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool SupportsMultipleSlicerMemberSelection
        {
            get
            {
                if (this.ConnectionString.ToUpper().IndexOf("MSOLAP") >= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Checks if data provider is currently connected to the data source.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), DefaultValue(false), Description("Checks if data provider is currently connected to the data source.")]
        public virtual bool IsConnected
        {
            // True only while a connection is held and its state is Open; a Connecting, Executing
            // or Fetching state reports false.
            get
            {
                if (_conn != null && _conn.State == ConnectionState.Open)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Gets the flag that indicates if the data provider supports on-demand member retrieval.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), DefaultValue(true), Description("Gets the flag that indicates if the data provider supports on-demand member retrieval.")]
        public virtual bool SupportsMembersOnDemand
        {
            get
            {
                return true;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), DefaultValue(true), Description("Gets the flag that indicates if data provider supports multiple cubes.")]
        public virtual bool SupportsCubes
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Internal accessors for the flag read by the paged ExecuteCellSet when it decides whether
        /// to drop session sets.
        /// </summary>
        internal bool GetDropSessionSetsEnabled()
        {
            return _dropSessionSetsEnabled;
        }

        internal void SetDropSessionSetsEnabled(bool value)
        {
            _dropSessionSetsEnabled = value;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Get a native ADOMD connection object used by the data provider internally.
        /// </summary>
        public AdomdConnection GetNativeConnection()
        {
            // Connects lazily if needed; the returned connection remains owned by this provider
            // and is handed back to the pool by Disconnect.
            CheckConnection();
            return _conn;
        }

        /// <summary>
        /// Returns the native set held from the last current query, or null before one runs or
        /// after Dispose.
        /// </summary>
        public Microsoft.AnalysisServices.AdomdClient.CellSet GetNativeCurrentCellset()
        {
            return _cellSet;
        }

        /// <summary>
        /// May connect and look the member up on the server when it carries no cached
        /// "NativeMember" property.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Description("Checks if the given member associated with top level.")]
        public bool IsTopLevelMember(Member member)
        {
            Microsoft.AnalysisServices.AdomdClient.Member nmember = FindNativeMember(member);
            return IsTopLevelMember(member, nmember);
        }

        /// <summary>
        /// Without a native member it decides from local metadata: depth 0, in a level of type All,
        /// and not in the "(Adhoc Measures)" hierarchy. With a native member it checks whether the
        /// member type is All; if reading Type throws, it fetches all properties and checks once
        /// more, and a second failure yields false.
        /// </summary>
        [Description("Checks if the given member associated with top level.")]
        private bool IsTopLevelMember(Member member, Microsoft.AnalysisServices.AdomdClient.Member nmember)
        {
            if (null == nmember)
            {
                // ParentLevel and its ParentHierarchy must be set here, since this path reads them
                // without null checks.
                return member.LevelDepth == 0 && LevelType.All == member.ParentLevel.LevelType && member.ParentLevel.ParentHierarchy.Name != "(Adhoc Measures)";
            }
            try
            {
                return nmember.Type == MemberTypeEnum.All;
            }
            catch
            {
                try
                {
                    nmember.FetchAllProperties();
                    return nmember.Type == MemberTypeEnum.All;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns names of available catalogs from the OLAP data source.
        /// </summary>
        /// <returns>Array of catalog names.</returns>
        public virtual string[] GetAvailableCatalogNames()
        {
            // Reads the catalogs schema rowset with no restrictions and collects CATALOG_NAME from
            // each row; if the rowset has no table or no such column, an empty array is returned.
            CheckConnection();
            System.Collections.ArrayList values = new System.Collections.ArrayList();
            if (_conn != null)
            {
                DataSet ds = (DataSet)_conn.GetSchemaDataSet(AdomdSchemaGuid.Catalogs, null);
                if (ds.Tables.Count > 0 && ds.Tables[0].Columns.Contains("CATALOG_NAME"))
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        values.Add((string)row["CATALOG_NAME"]);
                    }
                }
            }

            // Copies the collected names into a typed array in the order the server returned them.
            string[] ret = new string[values.Count];
            int i;
            for (i = 0; i < values.Count; i++)
            {
                ret[i] = (string)values[i];
            }
            return ret;
        }

        /// <summary>
        /// Returns information about available cubes.
        /// </summary>
        /// <returns>Collection of CubeInfo objects.</returns>
        public virtual CubeInfoCollection GetCubesInfo()
        {
            // Lists only entries whose CubeType is Cube; other entries exposed by the connection's
            // Cubes collection are skipped.
            CheckConnection();
            CubeInfoCollection ret = new CubeInfoCollection();
            foreach (CubeDef cube in _conn.Cubes)
            {
                if (cube.Type == CubeType.Cube)
                {
                    CubeInfo cubeInfo = new CubeInfo();
                    cubeInfo.Name = cube.Name;
                    cubeInfo.Caption = cube.Caption;
                    cubeInfo.Description = cube.Description;
                    ret.Add(cubeInfo);
                }
            }
            return ret;
        }

        /// <summary>
        /// Creates schema object from the OLAP schema for the cube with the specified name.
        /// If cube name is empty then the first one found in the OLAP data source will be used.
        /// </summary>
        /// <param name="cubeName">Name of the cube to retrieve OLAP schema information for.</param>
        /// <returns>Cube data schema containing all dimensions (and their hierarchies and levels), measures, etc.</returns>
        public virtual Dundas.Olap.Data.CubeDataSchema GetDataSchema(string cubeName)
        {
            // Returns the cached schema when one exists; otherwise builds it from the server in
            // this order: named sets, measure groups, measures, dimensions with their hierarchies
            // and levels, then KPIs, and caches it under the cube's real name. Because the cache
            // lookup uses the name as passed, an empty name never hits the cache (the schema is
            // stored under the resolved name) and is rebuilt on each call.
            CheckConnection();

            Dundas.Olap.Data.CubeDataSchema dataSchema = GetCachedSchema(cubeName);

            if (dataSchema != null)
            {
                return dataSchema;
            }

            dataSchema = new Dundas.Olap.Data.CubeDataSchema(this);
            // An empty name selects the first cube in the connection's collection.
            if (cubeName.Length == 0 && _conn.Cubes.Count > 0)
            {
                cubeName = _conn.Cubes[0].Name;
            }

            bool bCubeFound = false;

            // Names are matched with ordinal, case-sensitive string equality; only the first match
            // is processed.
            foreach (CubeDef cube in _conn.Cubes)
            {
                if (cube.Name == cubeName)
                {
                    bCubeFound = true;
                    dataSchema.CubeInfo = new CubeInfo(cube.Name, cube.Caption, cube.Description);

                    PopulateNamedSetCollection(dataSchema, cube);

                    // Maps measure group names to captions so PopulateMeasures can show the
                    // caption as the measure's group name.
                    Dictionary<string, string> measureGroupMap = new Dictionary<string, string>();
                    try
                    {
                        // The restriction array's third position is the cube name; a provider that
                        // rejects this restriction, or a duplicate group name, throws
                        // ArgumentException, leaving the map empty or partly filled.
                        using (DataSet ds = (DataSet)_conn.GetSchemaDataSet(AdomdSchemaGuid.MeasureGroups, new object[] { null, null, cubeName, null }))
                        {
                            if (ds.Tables.Count > 0 && ds.Tables[0].Columns.Contains("MEASUREGROUP_NAME") && ds.Tables[0].Columns.Contains("MEASUREGROUP_CAPTION"))
                            {
                                foreach (DataRow row in ds.Tables[0].Rows)
                                {
                                    measureGroupMap.Add((string)row["MEASUREGROUP_NAME"], (string)row["MEASUREGROUP_CAPTION"]);
                                }
                            }
                        }
                    }
                    catch (ArgumentException)
                    {
                        //The provider does not support getting measure group schema info by supplying restriction value for cube name. 
                    }

                    PopulateMeasures(dataSchema, cube, measureGroupMap);

                    // Dimensions are populated after measures; each dimension's hierarchies and
                    // levels are filled in and their levels registered in the schema's unique
                    // level table.
                    PopulateDimensions(dataSchema, cube);

                    try
                    {
                        // A provider that does not support KPIs throws NotSupportedException; KPIs
                        // added before the exception stay in the schema.
                        foreach (Microsoft.AnalysisServices.AdomdClient.Kpi kpi in cube.Kpis)
                        {
                            dataSchema.KPIs.Add(CreateKpiHelper(kpi, cubeName, dataSchema));
                        }
                    }
                    catch (NotSupportedException)
                    {
                    }

                    break;
                }
            }

            // When the server exposes no cubes, no exception is thrown and a schema without
            // CubeInfo is returned; CacheSchema skips it because it needs CubeInfo.
            if (!bCubeFound && _conn.Cubes.Count > 0)
            {
                throw new InvalidOperationException("Cannot find the specified cube " + cubeName + ", available cubes: ");
            }

            CacheSchema(dataSchema);

            return dataSchema;
        }

        /// <summary>
        /// Delegates to the sorted overload with start 0, count 0 and no sort order, not to the
        /// (level, start, count) overload.
        /// </summary>
        public virtual MemberCollection GetLevelMembers(Level level)
        {
            return this.GetLevelMembers(level, 0, 0, MemberSortOrder.None);
        }

        /// <summary>
        /// Finds the native level by walking cube, dimension and the first hierarchy with a
        /// matching name, then matching the level by unique name or, when the unique name is empty,
        /// by Name; the last matching level wins. Members already known to the schema are reused;
        /// others are converted and registered. If any step finds nothing, an empty collection is
        /// returned.
        /// </summary>
        public virtual MemberCollection GetLevelMembers(Level level, long startPosition, int count)
        {
            CheckConnection();
            Microsoft.AnalysisServices.AdomdClient.Level l = null;
            CubeDef cube = _conn.Cubes.Find(level.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo.Name);
            if (cube != null)
            {
                Microsoft.AnalysisServices.AdomdClient.Dimension dim = cube.Dimensions.Find(level.ParentHierarchy.ParentDimension.Name);
                if (dim != null)
                {
                    foreach (Microsoft.AnalysisServices.AdomdClient.Hierarchy hier in dim.Hierarchies)
                    {
                        if (hier.Name == level.ParentHierarchy.Name)
                        {
                            if (level.UniqueName.Length > 0)
                            {
                                foreach (Microsoft.AnalysisServices.AdomdClient.Level l1 in hier.Levels)
                                {
                                    if (l1.UniqueName == level.UniqueName)
                                        l = l1;
                                }
                            }
                            else
                            {
                                foreach (Microsoft.AnalysisServices.AdomdClient.Level l2 in hier.Levels)
                                {
                                    if (l2.Name == level.Name)
                                        l = l2;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            MemberCollection members = new MemberCollection(level);
            if (l != null)
            {
                Microsoft.AnalysisServices.AdomdClient.MemberCollection nmembers;
                // A count of zero asks for every member; otherwise members are read from
                // startPosition onward, count at most.
                if (count == 0)
                {
                    nmembers = l.GetMembers();
                }
                else
                {
                    nmembers = l.GetMembers(startPosition, count);
                }

                // Loads or reuses the schema for the same cube so members can be matched to
                // objects already in it.
                Dundas.Olap.Data.CubeDataSchema dataSchema = this.GetDataSchema(cube.Name);
                if (dataSchema != null)
                {
                    foreach (Microsoft.AnalysisServices.AdomdClient.Member mem in nmembers)
                    {
                        // Reusing existing members keeps one Member object per unique name across
                        // the schema.
                        Member existinMember = dataSchema.FindMemberByUniqueName(mem.UniqueName, true);
                        if (existinMember == null)
                        {
                            members.Add(AdomdMember2Member(mem, level, null, false));
                        }
                        else
                        {
                            members.Add(existinMember);
                        }
                    }
                }
            }
            return members;
        }

        /// <summary>
        /// Gets parent member from the OLAP data source for the member with specified unique name
        /// </summary>
        /// <param name="member">Member to get parent member of.</param>
        /// <returns>Parent member object.</returns>
        public virtual Member GetParentMember(Member member)
        {
            // Returns null when the member cannot be found natively or has no parent, as with a
            // top level member. The parent is taken from the schema when already known; otherwise
            // it is converted with the level looked up through the native member's LevelName.
            Microsoft.AnalysisServices.AdomdClient.Member nmember = null;
            nmember = FindNativeMember(member);
            Member ret = null;

            if (nmember != null)
            {
                Microsoft.AnalysisServices.AdomdClient.Member nparentMember = nmember.Parent;
                if (nparentMember != null)
                {
                    Dundas.Olap.Data.CubeDataSchema dataSchema;
                    // The schema comes from the member's dimension when it has one; otherwise from
                    // the cube the native member belongs to.
                    if (member.GetDimension() != null)
                    {
                        dataSchema = member.GetDimension().ParentCubeDataSchema;
                    }
                    else
                    {
                        try
                        {
                            CubeDef cube = nmember.ParentLevel.ParentHierarchy.ParentDimension.ParentCube;
                            dataSchema = GetDataSchema(cube.Name);
                        }
                        catch
                        {
                            // If the cube or its schema cannot be reached, a detached parent with
                            // no level and no parent member is returned.
                            ret = AdomdMember2Member(nparentMember, null, null, false);
                            return ret;
                        }
                    }
                    ret = dataSchema.FindMemberByUniqueName(nparentMember.UniqueName, true);

                    if (ret == null)
                    {
                        Level parentLevel = dataSchema.FindLevelByUniqueName(nparentMember.LevelName);
                        ret = AdomdMember2Member(nparentMember, parentLevel, null, false);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets children members of the member with the specified unique name.
        /// </summary>
        /// <param name="member">Member to get children members for.</param>
        /// <returns>Collection of child members.</returns>
        public virtual MemberCollection GetChildMembers(Member member)
        {
            // Delegates to the paged overload with start 0, count 0 and no sort order.
            return this.GetChildMembers(member, 0, 0, MemberSortOrder.None);
        }

        /// <summary>
        /// Runs the rank-set MDX built for the member and converts the first member of each tuple
        /// on the first axis. Members already in the schema are reused; others are converted with
        /// the level found by LevelName and the given member as parent, which also registers them
        /// in the schema.
        /// </summary>
        public MemberCollection GetChildMembers(Member member, long start, long count, MemberSortOrder memberSortOrder)
        {
            CheckConnection();
            MemberCollection ret = new MemberCollection(member);

            // Members of levels in a time dimension are ordered by property unless
            // SortDateDimensionByValue is false.
            bool orderByProperty = this.ShouldOrderChildMembersByProperty(member);

            string query = _mdxQueryBuilder.BuildMemberRankSet(member, start, (int)count, memberSortOrder, orderByProperty);
            // An empty query from the builder gives an empty collection without contacting the
            // server.
            if (!string.IsNullOrEmpty(query))
            {
                using (AdomdCommand cmd = new AdomdCommand())
                {
                    cmd.Connection = _conn;
                    cmd.CommandText = query;

                    Microsoft.AnalysisServices.AdomdClient.CellSet cs = cmd.ExecuteCellSet();

                    foreach (Microsoft.AnalysisServices.AdomdClient.Tuple t in cs.Axes[0].Set.Tuples)
                    {
                        // The member's ParentLevel, hierarchy, dimension and schema must all be
                        // set, since the chain is read without null checks.
                        Member m = member.ParentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema.FindMemberByUniqueName(t.Members[0].UniqueName, true);
                        if (m == null)
                        {
                            Level l = member.ParentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema.FindLevelByUniqueName(t.Members[0].LevelName);
                            m = AdomdMember2Member(t.Members[0], l, member, false);
                        }
                        ret.Add(m);
                    }
                }
            }
            return ret;
        }

        private bool ShouldOrderChildMembersByProperty(Member member)
        {
            return ShouldOrderMembersByProperty(member.ParentLevel);
        }

        /// <summary>
        /// Builds MDX from the axis and slicer descriptors and runs it; updateCurrentCellSet
        /// decides whether the result becomes CurrentCellSet.
        /// </summary>
        public virtual CellSet ExecuteCellSet(string cubeName, CubeDataSchema cubeDataSchema, bool nonEmpty, AxisDescriptorCollection requestedAxes, AxisDescriptor slicer, bool updateCurrentCellSet)
        {
            string queryText = string.Empty;
            queryText = this._mdxQueryBuilder.GetCommandText(cubeDataSchema, requestedAxes, slicer, cubeName, nonEmpty);
            return this.ExecuteCellSet(cubeName, nonEmpty, queryText, updateCurrentCellSet);
        }

        /// <summary>
        /// Runs without replacing CurrentCellSet.
        /// </summary>
        public virtual CellSet ExecuteCellSet(string cubeName, CubeDataSchema cubeDataSchema, bool nonEmpty, AxisDescriptorCollection requestedAxes, AxisDescriptor slicer)
        {
            return this.ExecuteCellSet(cubeName, cubeDataSchema, nonEmpty, requestedAxes, slicer, false);
        }

        /// <summary>
        /// Runs raw MDX and stores the result as the current cell set.
        /// </summary>
        public virtual CellSet ExecuteCellSet(string cubeName, bool nonEmpty, string query)
        {
            return this.ExecuteCellSet(cubeName, nonEmpty, query, true);
        }

        /// <summary>
        /// Executes the query with CommandTimeout and converts the result. The nonEmptyCellsOnly
        /// argument is not read; the flag given to ConvertAdomdCellSet is derived from
        /// updateCurrentCellSet instead.
        /// </summary>
        public virtual CellSet ExecuteCellSet(string cubeName, bool nonEmptyCellsOnly, string query, bool updateCurrentCellSet)
        {
            CheckConnection();
            AdomdCommand cmd = new AdomdCommand(query, _conn);
            // With updateCurrentCellSet false the converter receives true, so cells are always
            // copied into lists and no page truncation happens; with it true the converter
            // receives false.
            bool nonEmpty = !updateCurrentCellSet;

            try
            {
                cmd.CommandTimeout = _commandTimeout;
                if (updateCurrentCellSet)
                {
                    _cellSet = cmd.ExecuteCellSet();
                    // The previous converted set is disposed before being replaced, so callers
                    // must not keep using an older CurrentCellSet.
                    if (m_cellset2 != null)
                        m_cellset2.Dispose();
                    m_cellset2 = ConvertAdomdCellSet(_cellSet, nonEmpty);
                    return m_cellset2;
                }
                else
                {
                    Microsoft.AnalysisServices.AdomdClient.CellSet tempSet = cmd.ExecuteCellSet();
                    CellSet ret = ConvertAdomdCellSet(tempSet, nonEmpty);
                    return ret;
                }
            }
            finally
            {
                // The command is disposed even when execution or conversion throws.
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Creates a session-scoped set on the cube; cube and set names are escaped, while the
        /// expression is inserted as given between single quotes. After it runs, the set name is
        /// recorded in the builder's drop list so the paged ExecuteCellSet can drop it later.
        /// </summary>
        public virtual void ExecuteCreateSessionSets(string cubeName, string setName, string setExpression)
        {
            CheckConnection();

            string template = "CREATE SESSION SET [{0}].CURRENTCUBE.[{1}] AS '{2}'";
            string query = string.Format(template, EscapeMdxName(cubeName), EscapeMdxName(setName), setExpression);

            using (AdomdCommand cmd = new AdomdCommand(query, _conn))
            {
                cmd.CommandTimeout = CommandTimeout;
                cmd.Execute();
            }

            _mdxQueryBuilder.GetDropSetCommand().Add(setName);
        }

        /// <summary>
        /// Drops one session set; note the argument order is set name, then cube name. The name is
        /// not removed from the builder's drop list.
        /// </summary>
        public virtual void DropSessionSets(string setName, string cubeName)
        {
            CheckConnection();

            string template = "DROP SET [{0}].CURRENTCUBE.[{1}]";
            string query = string.Format(template, EscapeMdxName(cubeName), EscapeMdxName(setName));

            using (AdomdCommand cmd = new AdomdCommand(query, _conn))
            {
                cmd.CommandTimeout = CommandTimeout;
                cmd.Execute();
            }
        }

        /// <summary>
        /// Formats the decoded template with the escaped cube name and the given query text,
        /// appends " WHERE " and the slicer when one is given, and runs it without updating
        /// CurrentCellSet. That path converts with cells copied into lists, which is the layout
        /// GetCell reads by index.
        /// </summary>
        public virtual CellSet ExecuteGetCount(string cubeName, string queryText, string slicer)
        {
            string template = StringDecoder.DecodeString("ᓀᒲᒽᒱᒉᓤᒚᓦᒉᒯᒻᒸᒶᒉᓄᓤᒙᓦᓆ");
            string query = string.Format(template, EscapeMdxName(cubeName), queryText);
            if (!string.IsNullOrEmpty(slicer))
                query += " WHERE " + slicer;

            return this.ExecuteCellSet(cubeName, false, query, false);
        }

        /// <summary>
        /// Runs a command that removes visual totals on the cube, using the same timeout as the
        /// other commands.
        /// </summary>
        public virtual void DropVisualTotals(string cubeName)
        {
            CheckConnection();
            string template = "DROP GLOBAL CUBE VISUAL TOTALS ON [{0}]";
            string query = string.Format(template, EscapeMdxName(cubeName));

            using (AdomdCommand cmd = new AdomdCommand(query, _conn))
            {
                cmd.CommandTimeout = CommandTimeout;
                cmd.Execute();
            }
        }

        /// <summary>
        /// Runs a paged query in a fixed order: build the MDX (which also prepares the count
        /// expression and set definitions in the builder), drop visual totals, create each session
        /// set, run the count query, execute the main query with the page size in effect, then drop
        /// the recorded session sets. Sets are created before either query runs and dropped only
        /// after the main one completes.
        /// </summary>
        public virtual CellSet ExecuteCellSet(string cubeName, CubeDataSchema cubeDataSchema, bool nonEmpty, AxisDescriptorCollection requestedAxes, AxisDescriptor slicer, CellSetPaging paging, System.Collections.ArrayList expandedTuples)
        {
            string queryText = string.Empty;
            queryText = this._mdxQueryBuilder.GetCommandText(cubeDataSchema, requestedAxes, slicer, cubeName, nonEmpty, paging, expandedTuples);

            string countExp = this._mdxQueryBuilder.GetCountExpression();

            this.DropVisualTotals(cubeName);

            string priQueryText = string.Empty;
            // Each pair is a set name and its MDX expression, created in array order.
            KeyValuePair<string, string>[] expWithSet = this._mdxQueryBuilder.GetCreateSetCommand();
            string slicerClause = string.Empty;
            for (int i = 0; i < expWithSet.Length; ++i)
            {
                this.ExecuteCreateSessionSets(cubeName, expWithSet[i].Key, expWithSet[i].Value);
            }

            priQueryText = queryText;


            if (!string.IsNullOrEmpty(countExp))
            {
                CellSet countCellSet = this.ExecuteGetCount(cubeName, slicerClause + countExp, _mdxQueryBuilder.GetSlicerExpression());
                if (countCellSet != null)
                {
                    // Cell 0 holds the category count and, when more than one axis was requested,
                    // cell 1 holds the series count; a null value counts as 0. Example: cells 120
                    // and 8 with two axes give CategoricalCellSetCount 120 and SeriesCellSetCount
                    // 8.
                    int categoryCount = (int)(countCellSet.GetCell(0).Value != null ? countCellSet.GetCell(0).Value : 0);
                    int seriesCount = requestedAxes.Count > 1 ? (int)(countCellSet.GetCell(1).Value != null ? countCellSet.GetCell(1).Value : 0) : 0;
                    paging.CellSetSize.SeriesCellSetCount = seriesCount;
                    paging.CellSetSize.CategoricalCellSetCount = categoryCount;
                }
            }

            // Set only for the main query so ConvertAdomdCellSet truncates each axis to one page
            // and keeps the next tuple as LastTuple; it is put back to 0 right after the query.
            this._singleAxisPageSize = paging.PageSize;

            // Uses the three-argument overload, so this result becomes CurrentCellSet.
            CellSet cs = this.ExecuteCellSet(cubeName, nonEmpty, priQueryText);
            this._singleAxisPageSize = 0;

            // Drops every set name the builder recorded, including ones added by
            // ExecuteCreateSessionSets during this call.
            if (this._dropSessionSetsEnabled)
            {
                foreach (string dropSetName in this._mdxQueryBuilder.GetDropSetCommand())
                {
                    this.DropSessionSets(dropSetName, cubeName);
                }
            }
            return cs;
        }

        /// <summary>
        /// Reads one cell by axis positions. When the set kept the native cell set as Parent, the
        /// native cell is read; if its value raises an error response, the formatted value is
        /// tried, "X" is used when that fails too, and the error code is stored in the cell's
        /// "ErrorCode" property. Otherwise Parent is the list of rows built by ConvertAdomdCellSet.
        /// </summary>
        public virtual Cell GetCell(CellSet cellSet, params int[] indexes)
        {
            Cell cell = null;
            Microsoft.AnalysisServices.AdomdClient.Cell nativeCell = null;

            if (cellSet.Parent is Microsoft.AnalysisServices.AdomdClient.CellSet)
            {
                nativeCell = ((Microsoft.AnalysisServices.AdomdClient.CellSet)cellSet.Parent).Cells[indexes];
                try
                {
                    cell = new Cell(nativeCell.Value, nativeCell.FormattedValue);
                }
                catch (AdomdErrorResponseException ex)
                {
                    string formattedValue = string.Empty;
                    try
                    {
                        formattedValue = nativeCell.FormattedValue;
                    }
                    catch (AdomdErrorResponseException)
                    {
                        formattedValue = "X";
                    }
                    cell = new Cell(null, formattedValue);
                    cell.Properties.Add("ErrorCode", ex.ErrorCode);
                }
            }
            else if (indexes.Length == 1)
            {
                // Single-axis results keep all their cells in row 0, so one index selects the
                // column within that row.
                cell = ((List<List<Cell>>)cellSet.Parent)[0][indexes[0]];
            }
            else
            {
                // For two axes the first index is the position on axis 0 (the row) and the second
                // the position on axis 1; any further indexes are ignored.
                cell = ((List<List<Cell>>)cellSet.Parent)[indexes[0]][indexes[1]];
            }

            return cell;
        }

        /// <summary>
        /// Closes connection with the OLAP data source.
        /// </summary>
        public virtual void Close()
        {
            // Returns the connection to the pool; the current cell set is kept until Dispose.
            Disconnect(true);
        }

        /// <summary>
        /// Open connection to the OLAP data source.
        /// </summary>
        public virtual void Open()
        {
            // Connects only when no usable connection is held.
            this.CheckConnection();
        }

        /// <summary>
        /// Writes the four values the deserialization constructor reads, under matching keys;
        /// reading SessionKey here generates one if it is still empty, so the restored provider
        /// finds the same cached schemas.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("cs", this.ConnectionString);
            info.AddValue("ct", this.CommandTimeout);
            info.AddValue("Sn", this.SessionKey);
            info.AddValue("cType", this.CacheType);
        }

        /// <summary>
        /// Runs the full cleanup, which also calls the base Dispose.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Uses a cached "NativeMember" property when it holds a value; otherwise, for a member
        /// with a unique name, connects, asks the cube for the member by unique name and caches the
        /// result on the member. A member with no unique name gives null. The lookup path needs
        /// GetDimension and its schema's CubeInfo to be set.
        /// </summary>
        internal Microsoft.AnalysisServices.AdomdClient.Member FindNativeMember(Member member)
        {
            Microsoft.AnalysisServices.AdomdClient.Member nmember = null;
            Property p = member.Properties.FindByName("NativeMember");
            if (p != null && p.Value != null)
            {
                nmember = p.Value as Microsoft.AnalysisServices.AdomdClient.Member;
            }
            else if (member.UniqueName != null && member.UniqueName.Length > 0)
            {
                CheckConnection();
                nmember = _conn.Cubes[member.GetDimension().ParentCubeDataSchema.CubeInfo.Name].GetSchemaObject(SchemaObjectType.ObjectTypeMember, member.UniqueName) as Microsoft.AnalysisServices.AdomdClient.Member;
                // The result is cached even when null; a null cached value fails the check above,
                // so the next call looks it up again.
                member.Properties.Add("NativeMember", nmember);
            }
            return nmember;
        }

        /// <summary>
        /// Null when no schema map is available or the name was never cached.
        /// </summary>
        internal CubeDataSchema GetCachedSchema(string cubeName)
        {
            if (SchemaMap != null && SchemaMap.ContainsKey(cubeName))
            {
                return SchemaMap[cubeName];
            }
            return null;
        }

        /// <summary>
        /// Stored under the cube's actual name, replacing any earlier entry; schemas without
        /// CubeInfo are not cached.
        /// </summary>
        internal void CacheSchema(CubeDataSchema dataSchema)
        {
            if (SchemaMap != null && dataSchema.CubeInfo != null)
            {
                SchemaMap[dataSchema.CubeInfo.Name] = dataSchema;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Reconnects when no connection is held or it is Broken or Closed; any other state keeps
        /// the current connection.
        /// </summary>
        protected virtual void CheckConnection()
        {
            if (_conn == null || _conn.State == ConnectionState.Broken || _conn.State == ConnectionState.Closed)
            {
                Connect();
            }
        }

        /// <summary>
        /// Takes a verified connection from the pool without handing back a previously held one;
        /// callers reach it only when _conn is null or unusable, or from GetLevelByUniqueName when
        /// not connected.
        /// </summary>
        protected virtual void Connect()
        {
            bool cacheExpired;
            _conn = ConnectionPool.GetConnection(_connectionString, this.UseImpersonation, out cacheExpired);
            // Cached schemas are cleared only when the map was already loaded; because the
            // dictionary lives in session or application state, the clear also affects every
            // provider sharing the same SessionKey.
            if (cacheExpired && _schemaMap != null)
            {
                this.SchemaMap.Clear();
            }
        }

        /// <summary>
        /// Hands the connection back to the pool and forgets it; disposeConnection is not read.
        /// </summary>
        protected virtual void Disconnect(bool disposeConnection)
        {
            if (_conn != null)
            {
                ConnectionPool.ReleaseConnection(_conn, this.UseImpersonation);
                _conn = null;
            }
        }

        /// <summary>
        /// Releases the connection, disposes the converted current cell set and forgets the native
        /// one, then disposes the base control; nothing happens when disposing is false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Disconnect(true);

                if (m_cellset2 != null)
                {
                    m_cellset2.Dispose();
                    m_cellset2 = null;
                    _cellSet = null;
                }
                base.Dispose();
            }
        }

        /// <summary>
        /// Left empty so the provider writes no markup to the page.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Doubles every closing bracket so the name stays valid inside an MDX bracketed
        /// identifier, for example "Sales]X" becomes "Sales]]X"; null stays null.
        /// </summary>
        private static string EscapeMdxName(string name)
        {
            return name == null ? null : name.Replace("]", "]]");
        }

        /// <summary>
        /// Maps axis names "Axis0" and "Axis1" to 0 and 1; null or any other name gives -1.
        /// </summary>
        private static int GetAxisIndex(Axis axis)
        {
            if (axis == null)
            {
                return -1;
            }
            switch (axis.Name)
            {
                case "Axis0":
                    return 0;
                case "Axis1":
                    return 1;
            }
            return -1;
        }

        #region PopulateInternalData

        /// <summary>
        /// Copies each native measure into the schema. The group name comes from the
        /// MEASUREGROUP_NAME property, shown as its caption when the map knows it; a display folder
        /// is then used alone or appended after a '/'. Example: group "Sales" with caption "Sales
        /// Data" and folder "Ratios" gives "Sales Data/Ratios".
        /// </summary>
        private static void PopulateMeasures(Dundas.Olap.Data.CubeDataSchema dataSchema, CubeDef cube, Dictionary<string, string> measureGroupMap)
        {
            foreach (Microsoft.AnalysisServices.AdomdClient.Measure m in cube.Measures)
            {
                Dundas.Olap.Data.Measure measure = new Dundas.Olap.Data.Measure();
                measure.Name = m.Name;
                measure.UniqueName = m.UniqueName;
                measure.Caption = m.Caption;
                measure.Description = m.Description;
                measure.NumericPrecision = m.NumericPrecision;
                measure.NumericScale = m.NumericScale;
                measure.Units = m.Units;

                Microsoft.AnalysisServices.AdomdClient.Property hidden = m.Properties.Find("MEASUREGROUP_NAME");

                if (hidden != null && hidden.Value is string)
                {
                    string measureGroupName = (string)hidden.Value;
                    if (measureGroupMap.ContainsKey(measureGroupName))
                    {
                        measure.GroupName = measureGroupMap[measureGroupName];
                    }
                    else
                    {
                        measure.GroupName = measureGroupName;
                    }
                }

                try
                {
                    // Providers without display folder support throw NotSupportedException, which
                    // leaves the group name as already set.
                    if (!string.IsNullOrEmpty(m.DisplayFolder))
                    {
                        if (string.IsNullOrEmpty(measure.GroupName))
                        {
                            measure.GroupName = m.DisplayFolder;
                        }
                        else
                        {
                            measure.GroupName += '/' + m.DisplayFolder;
                        }
                    }
                }
                catch (NotSupportedException)
                {
                }
                dataSchema.Measures.Add(measure);
            }
        }

        /// <summary>
        /// Converts by enum member name, ignoring case, so a value maps only when the target enum
        /// has a member of the same name; any failure returns the target's zero value.
        /// </summary>
        private static Dundas.Olap.Data.DimensionType AdomdDimtype_to_DundasDimType(DimensionTypeEnum dimType)
        {
            try
            {
                string s = dimType.ToString();
                return (DimensionType)Enum.Parse(typeof(DimensionType), s, true);
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Same name-based conversion for level types; an unmatched name yields the zero value of
        /// LevelType.
        /// </summary>
        private static Dundas.Olap.Data.LevelType AdomdLevelType_to_DundasLevelType(LevelTypeEnum levelType)
        {
            try
            {
                string s = levelType.ToString();
                return (LevelType)Enum.Parse(typeof(LevelType), s, true);
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Converts MSAS tuple object to Dundas Tuple object.
        /// </summary>
        /// <param name="t">ADOMD tuple.</param>
        /// <returns>Returns tuple.</returns>
        private Tuple AdomdTuple2LazyTuple(Microsoft.AnalysisServices.AdomdClient.Tuple t)
        {
            // Converts every member of the tuple in lazy mode: no parent level or parent member,
            // no top level check and no registration in the schema, but DrilledDown is read.
            Tuple ret = new Tuple();
            foreach (Microsoft.AnalysisServices.AdomdClient.Member m in t.Members)
            {
                Member member = AdomdMember2Member(m, null, null, true);
                ret.Members.Add(member);
            }

            return ret;
        }

        /// <summary>
        /// Builds a library Member from a native one. Lazy conversion reads DrilledDown; non-lazy
        /// conversion computes IsTopLevelMember and, when the level chain up to the schema is set,
        /// registers the member in the schema's unique member table, replacing any earlier entry
        /// with the same unique name.
        /// </summary>
        private Member AdomdMember2Member(Microsoft.AnalysisServices.AdomdClient.Member m, Dundas.Olap.Data.Level parentLevel, Dundas.Olap.Data.Member parentMember, bool lazy)
        {
            Dundas.Olap.Data.Member member = new Dundas.Olap.Data.Member();
            // In case if short member name is defined, use it instead of member name which is filled with path from root.
            Microsoft.AnalysisServices.AdomdClient.MemberProperty shortNameProp = m.MemberProperties.Find("MEMBER_NAME");
            // When the member carries a MEMBER_NAME property its value is used as the name, and a
            // non-string value becomes an empty name; otherwise the native Name is used.
            if (null != shortNameProp)
            {
                member.Name = shortNameProp.Value as string;
                if (member.Name == null)
                {
                    member.Name = string.Empty;
                }
            }
            else
            {
                member.Name = m.Name;
            }
            
            member.UniqueName = m.UniqueName;
            member.Caption = m.Caption;
            member.Description = m.Description;
            member.LevelDepth = m.LevelDepth;
            member.LevelUniqueName = m.LevelName;
            // Providers that do not support DrilledDown throw NotSupportedException, leaving the
            // flag at its default.
            if (lazy)
            {
                try
                {
                    member.DrilledDown = m.DrilledDown;
                }
                catch (NotSupportedException)
                {
                }
            }
            member.HasChildMembers = m.ChildCount > 0;

            // Name and caption are checked separately: with ShowBlankMembers false, either one
            // being empty hides the member; with it true, each empty one is replaced, so a member
            // with empty name and caption gets the blank caption in both.
            if (member.Name.Length == 0)
            {
                if (this.ShowBlankMembers)
                {
                    member.Name = this.BlankMemberCaption;
                }
                else
                {
                    member.Visible = false;
                }
            }
            if (member.Caption.Length == 0)
            {
                if (this.ShowBlankMembers)
                {
                    member.Caption = this.BlankMemberCaption;
                }
                else
                {
                    member.Visible = false;
                }
            }

            member.ParentLevel = parentLevel;
            member.ParentMember = parentMember;
            // Kept here so FindNativeMember and IsTopLevelMember can reuse the native member
            // without another server lookup.
            if (this.StoreNativeObjects)
            {
                member.Properties.Add("NativeMember", m);
            }
            // May call FetchAllProperties on the native member when its Type cannot be read
            // directly.
            if (!lazy)
            {
                member.IsTopLevelMember = IsTopLevelMember(member, m);
            }

            if (!lazy && parentLevel != null && parentLevel.ParentHierarchy != null && parentLevel.ParentHierarchy.ParentDimension != null && parentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema != null)
            {
                parentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema.UniqueMemberNameTable[member.UniqueName] = member;
            }

            return member;
        }

        /// <summary>
        /// Copies the cube's named sets into the schema, skipping any whose name appears in the
        /// builder's member name list. Caption, hierarchy list and display folder are filled only
        /// when the matching property exists and holds a string.
        /// </summary>
        private void PopulateNamedSetCollection(CubeDataSchema dataSchema, CubeDef cube)
        {
            foreach (Microsoft.AnalysisServices.AdomdClient.NamedSet ns in cube.NamedSets)
            {
                bool isHidden = false;
                foreach (string dropSetName in this._mdxQueryBuilder.GetMemberNames())
                {
                    if (ns.Name == dropSetName)
                    {
                        isHidden = true;
                        break;
                    }
                }

                if (!isHidden)
                {
                    Dundas.Olap.Data.NamedSet set = new Dundas.Olap.Data.NamedSet();
                    set.Name = ns.Name;
                    set.Expression = ns.Expression;
                    set.Description = ns.Description;
                    Microsoft.AnalysisServices.AdomdClient.Property hidden = ns.Properties.Find("MDSCHEMA_CAPTION");

                    if (hidden != null && hidden.Value is string)
                    {
                        set.Caption = (string)hidden.Value;
                    }

                    hidden = ns.Properties.Find("MDSCHEMA_HIERARCHIES");

                    if (hidden != null && hidden.Value is string)
                    {
                        set.Dimensions = (string)hidden.Value;
                    }

                    hidden = ns.Properties.Find("MD_PROP_MEASURE_GROUP_DISPLAY_FOLDER_NAME");

                    if (hidden != null && hidden.Value is string)
                    {
                        set.DisplayFolder = (string)hidden.Value;
                    }
                    dataSchema.NamedSets.Add(set);
                }
            }

        }

        /// <summary>
        /// Adds each native dimension to the schema before its properties and hierarchies are read,
        /// sets the default hierarchy from the DEFAULT_HIERARCHY property when it is a string, and
        /// populates every hierarchy.
        /// </summary>
        private void PopulateDimensions(CubeDataSchema dataSchema, CubeDef cube)
        {
            foreach (Microsoft.AnalysisServices.AdomdClient.Dimension dim in cube.Dimensions)
            {
                Dundas.Olap.Data.Dimension dimension = new Dundas.Olap.Data.Dimension();
                dimension.DimensionType = AdomdDimtype_to_DundasDimType(dim.DimensionType);
                dimension.Name = dim.Name;
                dimension.UniqueName = dim.UniqueName;
                dimension.Caption = dim.Caption;
                dimension.Description = dim.Description;
                dimension.ParentCubeDataSchema = dataSchema;

                dataSchema.Dimensions.Add(dimension);

                foreach (Microsoft.AnalysisServices.AdomdClient.Property p in dim.Properties)
                {
                    if (p.Name == "DEFAULT_HIERARCHY" && p.Value is string)
                    {
                        dimension.DefaultHierarchyName = (string)p.Value;
                    }
                }
                foreach (Microsoft.AnalysisServices.AdomdClient.Hierarchy h in dim.Hierarchies)
                {
                    PopulateHierarchy(dataSchema, h, dimension);
                }
            }
        }

        /// <summary>
        /// Creates a hierarchy for the dimension, flagged as ad hoc when it is an attribute
        /// hierarchy, and adds its levels. Each level is registered in the schema's unique level
        /// table, replacing any earlier entry with that name, and is marked as not yet having
        /// loaded its members. A level of type All marks the hierarchy as aggregatable.
        /// </summary>
        private void PopulateHierarchy(CubeDataSchema dataSchema, Microsoft.AnalysisServices.AdomdClient.Hierarchy h, Dimension dim)
        {
            bool isAdhoc = false;
            if (h.HierarchyOrigin == HierarchyOrigin.AttributeHierarchy)
            {
                isAdhoc = true;
            }
            Dundas.Olap.Data.Hierarchy hier = new Dundas.Olap.Data.Hierarchy(isAdhoc);
            // Reading DisplayFolder can throw on providers without it; any exception leaves the
            // folder unset.
            try
            {
                hier.DisplayFolder = h.DisplayFolder;
            }
            catch 
            {
            }
            hier.Name = h.Name;
            hier.UniqueName = h.UniqueName;
            hier.Caption = h.Caption;
            hier.Description = h.Description;
            hier.DefaultMemberUniqueName = h.DefaultMember;
            hier.ParentDimension = dim;
            dim.Hierarchies.Add(hier);

            foreach (Microsoft.AnalysisServices.AdomdClient.Level l in h.Levels)
            {
                Dundas.Olap.Data.Level level = new Dundas.Olap.Data.Level();
                level.LevelType = AdomdLevelType_to_DundasLevelType(l.LevelType);
                level.Name = l.Name;
                level.UniqueName = l.UniqueName;
                level.Caption = l.Caption;
                level.Description = l.Description;
                level.ParentHierarchy = hier;
                level.MembersOnDemandLoaded = false;
                dataSchema.UniqueLevelNameTable[level.UniqueName] = level;
                hier.Levels.Add(level);
                if (level.LevelType == LevelType.All)
                {
                    hier.IsAggregatable = true;
                }
            }
        }

        /// <summary>
        /// Sets the expression's measure name from the KPI property of the given name when it
        /// exists; NotSupportedException and ArgumentException from the lookup leave it unchanged.
        /// </summary>
        private static void ConfigureKpiExpression(KpiExpression expr, Microsoft.AnalysisServices.AdomdClient.Kpi nativeKpi, string propertyName)
        {
            try
            {
                Microsoft.AnalysisServices.AdomdClient.Property prop = nativeKpi.Properties.Find(propertyName);

                if (null != prop)
                {
                    expr.MeasureName = prop.Value as string;
                }
            }
            catch (NotSupportedException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Builds a library KPI with a unique name formed from MeasureType.Kpis and the KPI name,
        /// and adds four expressions (Value, Goal, Status, Trend) whose measure names come from the
        /// native KPI's properties. A parent KPI is built recursively as a new object; failures
        /// reading the parent are ignored.
        /// </summary>
        private Kpi CreateKpiHelper(Microsoft.AnalysisServices.AdomdClient.Kpi kpi, string parentCubeName, CubeDataSchema parentSchema)
        {
            Kpi k = new Kpi();
            k.Caption = kpi.Caption;
            k.Name = kpi.Name;
            k.Description = kpi.Description;
            k.GroupName = kpi.DisplayFolder;
            k.StatusGraphic = kpi.StatusGraphic;
            k.TrendGraphic = kpi.TrendGraphic;
            k.UniqueName = string.Format("[{0}].[{1}]", MeasureType.Kpis, k.Name);
            try
            {
                if (null != kpi.ParentKpi)
                {
                    k.Parent = CreateKpiHelper(kpi.ParentKpi, parentCubeName, parentSchema);
                }
            }
            catch (ArgumentException)
            {
            }
            catch (NotSupportedException)
            {
            }
            k.ParentCubeName = parentCubeName;
            k.ParentCubeDataSchema = parentSchema;

            KpiExpression expr = new KpiExpression(k);
            expr.Name = "Value";
            expr.Expression = MeasureType.Kpis + "Value";
            expr.Caption = "Value";
            ConfigureKpiExpression(expr, kpi, KpiExpression.KPI_VALUE);
            k.Methods.Add(expr);
            expr = new KpiExpression(k);
            expr.Name = "Goal";
            expr.Expression = MeasureType.Kpis + "Goal";
            ConfigureKpiExpression(expr, kpi, KpiExpression.KPI_GOAL);
            expr.Caption = "Goal";
            k.Methods.Add(expr);
            expr = new KpiExpression(k);
            expr.Name = "Status";
            expr.Expression = (Dundas.Olap.Data.MeasureType.Kpis + "Status");
            expr.Caption = "Status";
            ConfigureKpiExpression(expr, kpi, KpiExpression.KPI_STATUS);
            k.Methods.Add(expr);
            expr = new KpiExpression(k);
            expr.Name = "Trend";
            expr.Expression = (Dundas.Olap.Data.MeasureType.Kpis + "Trend");
            expr.Caption = "Trend";
            ConfigureKpiExpression(expr, kpi, KpiExpression.KPI_TREND);
            k.Methods.Add(expr);
            return k;
        }
        #endregion

        /// <summary>
        /// Converts a native cell set into the library's CellSet. Parent keeps the native set only
        /// when nonEmpty is false and StoreNativeObjects is on; otherwise cells are copied into a
        /// list of rows. Every axis is converted, truncated to the page size when one is in effect,
        /// and each converted tuple is also added to the result's tuple hash.
        /// </summary>
        private CellSet ConvertAdomdCellSet(Microsoft.AnalysisServices.AdomdClient.CellSet adomdCellSet, bool nonEmpty)
        {
            Dundas.Olap.Data.CellSet ret = new Dundas.Olap.Data.CellSet(this);

            List<List<Cell>> cells = new System.Collections.Generic.List<System.Collections.Generic.List<Cell>>();

            if (!nonEmpty && this._storeNativeObjects)
            {
                ret.Parent = adomdCellSet;
            }
            else
            {
                ret.Parent = cells;
            }

            foreach (Microsoft.AnalysisServices.AdomdClient.Axis axis in adomdCellSet.Axes)
            {
                Axis convertedAxis = new Axis();

                convertedAxis.Name = axis.Name;

                ret.Axes.Add(convertedAxis);

                // Axes are copied whole when no page size is set, when the axis has no more than a
                // page of tuples, or when nonEmpty is true. Example with page size 50: 50 tuples
                // gives 50 < 51 and everything is copied; 51 tuples fails the test, so the first
                // 50 are copied and the 51st becomes LastTuple.
                if (this._singleAxisPageSize == 0 || axis.Set.Tuples.Count < this._singleAxisPageSize + 1 || nonEmpty)
                {
                    foreach (Microsoft.AnalysisServices.AdomdClient.Tuple tuple in axis.Set.Tuples)
                    {
                        Tuple convertedTuple = this.AdomdTuple2LazyTuple(tuple);
                        convertedAxis.TupleSet.Add(convertedTuple);
                        ret.AddTupleToHash(convertedTuple);
                    }
                }
                else
                {
                    for (int i = 0; i < this._singleAxisPageSize; i++)
                    {
                        Tuple convertedTuple = this.AdomdTuple2LazyTuple(axis.Set.Tuples[i]);
                        convertedAxis.TupleSet.Add(convertedTuple);
                        ret.AddTupleToHash(convertedTuple);
                    }
                    // The tuple just past the page is kept separately so callers can tell that
                    // more tuples follow.
                    convertedAxis.LastTuple = this.AdomdTuple2LazyTuple(axis.Set.Tuples[this._singleAxisPageSize]);
                }
            }

            // Cells are copied whenever the native set is not kept as Parent, and always for every
            // tuple on the axes, even when the axis tuples were truncated to one page.
            if (!this._storeNativeObjects || nonEmpty)
            {
                if (adomdCellSet.Axes.Count == 1)
                {
                    Microsoft.AnalysisServices.AdomdClient.Axis axis = adomdCellSet.Axes[0];
                    for (int i = 0; i < axis.Set.Tuples.Count; i++)
                    {
                        Microsoft.AnalysisServices.AdomdClient.Tuple tuple = adomdCellSet.Axes[0].Set.Tuples[i];
                        // A new row is appended for each tuple, but every cell is added to row 0,
                        // which is the row GetCell reads when given a single index.
                        cells.Add(new System.Collections.Generic.List<Dundas.Olap.Data.Cell>());

                        // With one axis the tuple ordinal is the cell ordinal.
                        Microsoft.AnalysisServices.AdomdClient.Cell theAdomdCell = adomdCellSet[tuple.TupleOrdinal];
                        Cell theOlapCell = null;
                        try
                        {
                            theOlapCell = new Cell(theAdomdCell.Value, theAdomdCell.FormattedValue);
                        }
                        catch (AdomdErrorResponseException ex)
                        {
                            string formattedValue = string.Empty;
                            try
                            {
                                formattedValue = theAdomdCell.FormattedValue;
                            }
                            catch (AdomdErrorResponseException)
                            {
                                // Unlike GetCell, a cell whose formatted value also fails gets an
                                // empty string, and the error code is kept in its properties.
                                formattedValue = string.Empty;
                            }
                            theOlapCell = new Cell(null, formattedValue);
                            theOlapCell.Properties.Add("ErrorCode", ex.ErrorCode);
                        }
                        cells[0].Add(theOlapCell);
                    }
                }
                else
                {
                    // Only the first two axes are read; any further axes contribute no cells.
                    Microsoft.AnalysisServices.AdomdClient.Axis axis0 = adomdCellSet.Axes[0];
                    Microsoft.AnalysisServices.AdomdClient.Axis axis1 = adomdCellSet.Axes[1];

                    for (int i = 0; i < axis0.Set.Tuples.Count; i++)
                    {
                        List<Cell> newRow = new List<Cell>();

                        Microsoft.AnalysisServices.AdomdClient.Tuple rowTuple = axis0.Set.Tuples[i];
                        cells.Add(newRow);

                        for (int j = 0; j < axis1.Set.Tuples.Count; j++)
                        {
                            Microsoft.AnalysisServices.AdomdClient.Tuple columnTuple = axis1.Set.Tuples[j];
                            // Rows follow axis 0 and columns follow axis 1; each row is indexed by
                            // the row tuple's ordinal, which matches the position it was appended
                            // at.
                            Microsoft.AnalysisServices.AdomdClient.Cell theAdomdCell = adomdCellSet[rowTuple.TupleOrdinal, columnTuple.TupleOrdinal];
                            Cell theOlapCell = null;
                            try
                            {
                                theOlapCell = new Cell(theAdomdCell.Value, theAdomdCell.FormattedValue);
                            }
                            catch (AdomdErrorResponseException ex)
                            {
                                string formattedValue = string.Empty;
                                try
                                {
                                    formattedValue = theAdomdCell.FormattedValue;
                                }
                                catch (AdomdErrorResponseException)
                                {
                                    formattedValue = string.Empty;
                                }
                                theOlapCell = new Cell(null, formattedValue);
                                theOlapCell.Properties.Add("ErrorCode", ex.ErrorCode);
                            }
                            cells[rowTuple.TupleOrdinal].Add(theOlapCell);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Get the number of members inside the CellSet for performance concerns.
        /// </summary>
        /// <returns>Returns the number of members.</returns>
        public virtual int GetLevelMembersCount(Level level)
        {
            // Counts a level's members on the server with the builder's count query; when there is
            // no query or the first cell is not an int, it falls back to the level's local Members
            // collection.
            string queryStr = _mdxQueryBuilder.GetLevelReference(level);
            if (!string.IsNullOrEmpty(queryStr))
            {
                int? count = this.ExecuteScalarCount(queryStr);
                if (count.HasValue)
                {
                    return count.Value;
                }
            }

            return level.Members.Count;
        }

        /// <summary>
        /// Returns the first cell's value only when it is a boxed int; an empty result or any other
        /// value type, such as a long or double, gives null so callers use their fallback.
        /// </summary>
        internal int? ExecuteScalarCount(string queryStr)
        {
            CheckConnection();
            using (AdomdCommand cmd = new AdomdCommand())
            {
                cmd.Connection = _conn;
                cmd.CommandText = queryStr;

                Microsoft.AnalysisServices.AdomdClient.CellSet cs = cmd.ExecuteCellSet();
                if (cs.Cells.Count > 0 && cs.Cells[0].Value is int)
                {
                    return (int)cs.Cells[0].Value;
                }
            }
            return null;
        }


        /// <summary>
        /// Get the number of children member inside the CellSet for performance concerns.
        /// </summary>
        /// <returns>Returns the number of members.</returns>
        public virtual int GetChildMembersCount(Member member)
        {
            // Same pattern as GetLevelMembersCount, but for a member's children, falling back to
            // the member's local ChildMembers collection.
            string queryStr = _mdxQueryBuilder.GetMemberReference(member);
            if (!string.IsNullOrEmpty(queryStr))
            {
                int? count = this.ExecuteScalarCount(queryStr);
                if (count.HasValue)
                {
                    return count.Value;
                }
            }

            return member.ChildMembers.Count;
        }



        /// <summary>
        /// Runs the rank-set MDX for the level with the given start, count and sort order and
        /// converts the first member of each tuple on the first axis. A null level gives null; an
        /// empty query gives an empty collection. Members already in the schema are reused, others
        /// are converted and registered with this level as parent.
        /// </summary>
        public virtual MemberCollection GetLevelMembers(Level level, long start, int count, MemberSortOrder memberSortOrder)
        {
            if (level == null)
            {
                return null;
            }
            CheckConnection();

            MemberCollection ret = new MemberCollection(level);

            // Time dimension levels are ordered by property unless SortDateDimensionByValue is
            // false.
            bool orderByProperty = this.ShouldOrderMembersByProperty(level);

            string query = _mdxQueryBuilder.BuildLevelRankSet(level, start, count, memberSortOrder, orderByProperty);
            if (!string.IsNullOrEmpty(query))
            {
                using (AdomdCommand cmd = new AdomdCommand())
                {
                    cmd.Connection = _conn;
                    cmd.CommandText = query;

                    Microsoft.AnalysisServices.AdomdClient.CellSet cs = cmd.ExecuteCellSet();

                    foreach (Microsoft.AnalysisServices.AdomdClient.Tuple t in cs.Axes[0].Set.Tuples)
                    {
                        Member m = level.ParentHierarchy.ParentDimension.ParentCubeDataSchema.FindMemberByUniqueName(t.Members[0].UniqueName, true);
                        if (m == null)
                        {
                            m = AdomdMember2Member(t.Members[0], level, null, false);
                        }
                        ret.Add(m);
                    }
                }
            }

            return ret;
        }

        private bool ShouldOrderMembersByProperty(Level level)
        {
            //if the property has been set false, no member property is necessary to be ordered.
            if (!this._sortDateDimensionByValue)
            {
                return false;
            }

            // True only for levels whose hierarchy and dimension are set and whose dimension type
            // is Time.
            return level != null &&
                level.ParentHierarchy != null &&
                level.ParentHierarchy.ParentDimension != null &&
                level.ParentHierarchy.ParentDimension.DimensionType == DimensionType.Time;
        }

        #endregion

        /// <summary>
        /// Indicates if the parent level is needed to be updated when one of its 
        /// children is attached to a parent, while requesting the member collection.
        /// </summary>
        public bool ShouldUpdateParentLevel
        {
            get
            {
                return this._shouldUpdateParentLevel;
            }
            set
            {
                this._shouldUpdateParentLevel = value;
            }
        }

        /// <summary>
        /// Gets the level with the given unique name.
        /// </summary>
        /// <param name="dataSchema">The cube data schema.</param>
        /// <param name="uniqueName">The unique name of the level.</param>
        /// <returns>The instance of the level object.</returns>
        public virtual Level GetLevelByUniqueName(CubeDataSchema dataSchema, string uniqueName)
        {
            // Loads the hierarchy that owns a level unique name into the schema on demand and
            // returns the level. The MDX only serves to learn which hierarchy the name belongs to;
            // the dimension is found or created, the hierarchy is populated, and the level is then
            // looked up by name. Any AdomdException returns null.
            if (string.IsNullOrEmpty(uniqueName))
            {
                return null;
            }

            // Connects only when no open connection is held, calling Connect directly rather than
            // CheckConnection.
            if (!this.IsConnected)
            {
                this.Connect();
            }
            Level level = null;
            using (AdomdCommand cmd = new AdomdCommand())
            {
                cmd.CommandTimeout = this.CommandTimeout;
                cmd.Connection = this._conn;
                // The unique name is inserted unescaped, both as an MDX expression and inside a
                // string literal, while the cube name is escaped.
                cmd.CommandText = string.Format("SELECT MEMBERS(Distinct IIF( Len( LevelUniqueName ) > Len(\"{0}\"),{0}.PARENT.PARENT, {0} )) on 0 FROM [{1}]"
                    , uniqueName, EscapeMdxName(dataSchema.CubeInfo.Name));
                try
                {
                    Microsoft.AnalysisServices.AdomdClient.CellSet cs = cmd.ExecuteCellSet();
                    if (cs != null && cs.Axes[0].Set.Hierarchies.Count > 0)
                    {
                        string dimensionUniqueName = cs.Axes[0].Set.Hierarchies[0].ParentDimension.UniqueName;
                        // A dimension the schema does not know yet is built from the native one
                        // and added before its hierarchy.
                        Dimension dimension = dataSchema.Dimensions.FindByUniqueName(dimensionUniqueName);
                        if (dimension == null)
                        {
                            Microsoft.AnalysisServices.AdomdClient.Dimension adomddimension = cs.Axes[0].Set.Hierarchies[0].ParentDimension;
                            dimension = new Dimension();
                            dimension.DimensionType = Dundas.Olap.Data.AdomdNet.AdomdNetDataProvider.AdomdDimtype_to_DundasDimType(adomddimension.DimensionType);
                            dimension.Name = adomddimension.Name;
                            dimension.UniqueName = adomddimension.UniqueName;
                            dimension.Caption = adomddimension.Caption;
                            dimension.Description = adomddimension.Description;
                            dimension.ParentCubeDataSchema = dataSchema;
                            dataSchema.Dimensions.Add(dimension);
                        }
                        // Adds the hierarchy to the dimension and registers its levels in the
                        // schema's unique level table so the lookup below can find them.
                        this.PopulateHierarchy(dataSchema, cs.Axes[0].Set.Hierarchies[0], dimension);

                        // Null when the name matches no level of the loaded hierarchy.
                        level = dataSchema.FindLevelByUniqueName(uniqueName);
                    }
                }
                catch (AdomdException)
                {
                    return null;
                }
            }
            return level;
        }
    }
}
