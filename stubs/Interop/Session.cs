// Stands in for the connection layer beneath the ADODB and ADOMD COM interop libraries: a session on
// the OLAP server stand-in, open until its connection is closed. Server errors surface as COM errors.
using System;
using System.Data;
using System.Runtime.InteropServices;
using Server = OlapServer;

namespace Interop
{
    internal class Session
    {
        /// <summary>The provider-specific schema rowsets known by their GUID.</summary>
        private static readonly string[,] s_providerRowsets = { { "{E1625EBF-FA96-42FD-BEA6-DB90ADAFD96B}", "MDSCHEMA_MEASUREGROUPS" } };

        private readonly Server.Session server;

        private Session(Server.Session server)
        {
            this.server = server;
            IsOpen = true;
        }

        internal bool IsOpen { get; private set; }

        internal Server.Catalog Catalog
        {
            get { return server.Catalog; }
        }

        internal static Session Open(string connectionString)
        {
            try
            {
                return new Session(Server.Server.Connect(connectionString));
            }
            catch (Server.OlapException e)
            {
                throw new COMException(e.Message);
            }
        }

        internal void Close()
        {
            IsOpen = false;
        }

        internal DataTable Rowset(ADODB.SchemaEnum schema, object[] restrictions, string schemaId)
        {
            string rowset = null;
            // Only catalogs, sets, measures and the one provider-specific rowset are mapped, and
            // any other schema throws below, whereas ADO over an Analysis Services provider also
            // returns cubes, dimensions, hierarchies, levels and members.
            switch (schema)
            {
                case ADODB.SchemaEnum.adSchemaCatalogs: rowset = "DBSCHEMA_CATALOGS"; break;
                case ADODB.SchemaEnum.adSchemaSets: rowset = "MDSCHEMA_SETS"; break;
                case ADODB.SchemaEnum.adSchemaMeasures: rowset = "MDSCHEMA_MEASURES"; break;
                case ADODB.SchemaEnum.adSchemaProviderSpecific:
                    for (int i = 0; i < s_providerRowsets.GetLength(0); i++)
                        if (string.Equals(s_providerRowsets[i, 0], schemaId, StringComparison.OrdinalIgnoreCase))
                            rowset = s_providerRowsets[i, 1];
                    break;
            }
            if (rowset == null)
                throw new COMException("Object or provider is not capable of performing requested operation.");
            try
            {
                return server.GetSchemaRowset(rowset, restrictions);
            }
            catch (Server.OlapException e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>Runs a statement; null for one that returns no cell set.</summary>
        internal Server.QueryResult Execute(string statement)
        {
            try
            {
                return server.Execute(statement);
            }
            catch (Server.OlapException e)
            {
                throw new COMException(e.Message);
            }
        }
    }
}
