// Stand-in for the ADOMD.NET client (Microsoft.AnalysisServices.AdomdClient; the served package cannot construct a
// connection under Mono): connection, command, schema rowsets and errors, answered by the stand-in OLAP server.
using System;
using System.Data;
using S = OlapServer;

namespace Microsoft.AnalysisServices.AdomdClient
{
    public sealed class AdomdConnection : IDisposable
    {
        internal S.Session Session;

        public AdomdConnection() { }
        public AdomdConnection(string connectionString) { ConnectionString = connectionString; }

        /// <summary>"Data Source" names the data folder (else the configured default), "Catalog" the catalog.</summary>
        public string ConnectionString { get; set; }

        public ConnectionState State { get { return Session == null ? ConnectionState.Closed : ConnectionState.Open; } }

        public string Database { get { return Session == null ? string.Empty : Session.Catalog.Name; } }

        public CubeCollection Cubes
        {
            get
            {
                if (Session == null) throw new InvalidOperationException("The connection is not open.");
                return new CubeCollection(this);
            }
        }

        public void Open()
        {
            if (Session != null) throw new InvalidOperationException("The connection is already open.");
            try { Session = S.Server.Connect(ConnectionString); }
            catch (S.OlapException e) { throw new AdomdConnectionException(e.Message, e); }
        }

        public void Close() { Session = null; }

        public void Dispose() { Close(); }

        /// <summary>
        /// Only the Catalogs and MeasureGroups rowsets are answered here, and any other schema GUID
        /// ends in an ArgumentException, while ADOMD.NET answers many more schema rowsets, such as
        /// cubes and dimensions.
        /// </summary>
        public DataSet GetSchemaDataSet(Guid schema, object[] restrictions)
        {
            if (Session == null) throw new InvalidOperationException("The connection is not open.");
            DataSet ds = new DataSet();
            try { ds.Tables.Add(Session.GetSchemaRowset(AdomdSchemaGuid.NameOf(schema), restrictions)); }
            catch (S.OlapException e) { throw new AdomdErrorResponseException(e); }
            return ds;
        }
    }

    public static class AdomdSchemaGuid
    {
        public static readonly Guid Catalogs = new Guid("C8B52211-5CF3-11CE-ADE5-00AA0044773D");
        public static readonly Guid MeasureGroups = new Guid("E1625EBF-FA96-42FD-BEA6-DB90ADAFD96B");

        internal static string NameOf(Guid schema)
        {
            if (schema == Catalogs) return "DBSCHEMA_CATALOGS";
            if (schema == MeasureGroups) return "MDSCHEMA_MEASUREGROUPS";
            throw new ArgumentException("Unsupported schema rowset " + schema + ".", "schema");
        }
    }

    public sealed class AdomdCommand : IDisposable
    {
        public AdomdCommand() { CommandTimeout = 0; }
        public AdomdCommand(string commandText, AdomdConnection connection) { CommandText = commandText; Connection = connection; }

        public AdomdConnection Connection { get; set; }
        public string CommandText { get; set; }
        /// <summary>
        /// The timeout is stored but never read, so no statement is stopped for running long,
        /// unlike ADOMD.NET, which applies it as a time limit in seconds on the command.
        /// </summary>
        public int CommandTimeout { get; set; }

        /// <summary>Runs the statement: a query gives its CellSet, other statements null.</summary>
        public object Execute()
        {
            if (Connection == null || Connection.Session == null) throw new InvalidOperationException("The connection is not open.");
            try
            {
                S.QueryResult r = Connection.Session.Execute(CommandText);
                return r == null ? null : new CellSet(Connection, r);
            }
            catch (S.OlapException e) { throw new AdomdErrorResponseException(e); }
        }

        public CellSet ExecuteCellSet()
        {
            CellSet cs = Execute() as CellSet;
            if (cs == null) throw new AdomdErrorResponseException(new S.OlapException("The statement returned no cellset."));
            return cs;
        }

        public void Dispose() { }
    }

    [Serializable]
    public class AdomdException : Exception
    {
        public AdomdException(string message, Exception inner) : base(message, inner) { }
    }

    [Serializable]
    public class AdomdConnectionException : AdomdException
    {
        public AdomdConnectionException(string message, Exception inner) : base(message, inner) { }
    }

    [Serializable]
    public class AdomdErrorResponseException : AdomdException
    {
        internal AdomdErrorResponseException(S.OlapException e) : base(e.Message, e) { ErrorCode = e.ErrorCode; }
        public int ErrorCode { get; private set; }
    }

    /// <summary>The metadata cache of the connection is out of date (the stand-in server's data does not change while loaded).</summary>
    [Serializable]
    public class AdomdCacheExpiredException : AdomdException
    {
        public AdomdCacheExpiredException(string message) : base(message, null) { }
    }
}
