// Stands in for the ADODB COM interop library (ActiveX Data Objects): only the members the ADOMD
// data provider calls. There is no COM here; a connection opens a session on the OLAP server
// stand-in, and schema rowsets are read from it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;

namespace ADODB
{
    public enum ConnectModeEnum
    {
        adModeUnknown = 0,
        adModeRead = 1
    }

    public enum CursorLocationEnum
    {
        adUseServer = 2,
        adUseClient = 3
    }

    public enum SchemaEnum
    {
        adSchemaProviderSpecific = -1,
        adSchemaCatalogs = 1,
        /// <summary>
        /// adSchemaMeasures and adSchemaSets are numbered 2 and 3 in this stub; in ADO those two
        /// values name other schemas, and the OLAP schemas have higher numbers.
        /// </summary>
        adSchemaMeasures,
        adSchemaSets
    }

    /// <summary>A connection: State is 0 (closed) or 1 (open).</summary>
    public class ConnectionClass
    {
        internal Interop.Session session;

        public string ConnectionString { get; set; } = string.Empty;

        public CursorLocationEnum CursorLocation { get; set; } = CursorLocationEnum.adUseServer;

        public ConnectModeEnum Mode { get; set; }

        public int State
        {
            get { return session == null ? 0 : 1; }
        }

        /// <summary>The Provider keyword of the connection string.</summary>
        public string Provider
        {
            get
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                builder.ConnectionString = ConnectionString;
                object provider;
                return builder.TryGetValue("Provider", out provider) ? provider.ToString() : "MSDASQL";
            }
        }

        /// <summary>
        /// In this stub userID, password and options are ignored, and only the connection string
        /// reaches the session; ADO passes the credentials to the provider and honours options such
        /// as opening asynchronously.
        /// </summary>
        public void Open(string connectionString, string userID, string password, int options)
        {
            if (session != null)
                throw new COMException("Operation is not allowed when the object is open.");
            if (!string.IsNullOrEmpty(connectionString))
                ConnectionString = connectionString;
            session = Interop.Session.Open(ConnectionString);
        }

        public void Close()
        {
            Interop.Session open = Live;
            session = null;
            open.Close();
        }

        public Recordset OpenSchema(SchemaEnum schema)
        {
            return OpenSchema(schema, null, null);
        }

        public Recordset OpenSchema(SchemaEnum schema, object restrictions, object schemaID)
        {
            return new RecordsetClass(Live.Rowset(schema, restrictions as object[], schemaID as string));
        }

        internal Interop.Session Live
        {
            get
            {
                if (session == null)
                    throw new COMException("Operation is not allowed when the object is closed.");
                return session;
            }
        }
    }

    public interface _Recordset
    {
        bool EOF { get; }
        Fields Fields { get; }
        void MoveNext();
        void Close();
    }

    public interface Recordset : _Recordset
    {
    }

    /// <summary>A forward-only rowset over a schema table.</summary>
    public class RecordsetClass : Recordset
    {
        private DataTable table;
        private int row;

        internal RecordsetClass(DataTable table)
        {
            this.table = table;
        }

        public bool EOF
        {
            get { return Table.Rows.Count <= row; }
        }

        public Fields Fields
        {
            get { return new Fields(this); }
        }

        public void MoveNext()
        {
            if (EOF)
                throw new COMException("Either BOF or EOF is True, or the current record has been deleted.");
            row++;
        }

        public void Close()
        {
            Table.Dispose();
            table = null;
        }

        internal DataTable Table
        {
            get
            {
                if (table == null)
                    throw new COMException("Operation is not allowed when the object is closed.");
                return table;
            }
        }

        internal object Value(DataColumn column)
        {
            if (EOF)
                throw new COMException("Either BOF or EOF is True, or the current record has been deleted.");
            object value = Table.Rows[row][column];
            // A database null comes back as null in this stub, while ADO's Field.Value through COM
            // interop gives DBNull.Value.
            return value == DBNull.Value ? null : value;
        }
    }

    public class Fields
    {
        private RecordsetClass recordset;

        internal Fields(RecordsetClass recordset)
        {
            this.recordset = recordset;
        }

        /// <summary>The field of a column named or numbered so; null when there is no such column.</summary>
        public Field this[object index]
        {
            get
            {
                DataColumnCollection columns = recordset.Table.Columns;
                // A column that does not exist gives null in this stub; ADO's Fields collection
                // throws instead ("Item cannot be found in the collection").
                DataColumn column = index is int ? (((int)index >= 0 && (int)index < columns.Count) ? columns[(int)index] : null) : columns[Convert.ToString(index)];
                return column == null ? null : new Field(recordset, column);
            }
        }
    }

    public class Field
    {
        private RecordsetClass recordset;
        private DataColumn column;

        internal Field(RecordsetClass recordset, DataColumn column)
        {
            this.recordset = recordset;
            this.column = column;
        }

        public string Name
        {
            get { return column.ColumnName; }
        }

        public object Value
        {
            get { return recordset.Value(column); }
        }
    }

    /// <summary>The dynamic properties of a schema object.</summary>
    public class Properties : IEnumerable
    {
        private List<Property> items = new List<Property>();

        internal Properties(IEnumerable<KeyValuePair<string, object>> values)
        {
            foreach (KeyValuePair<string, object> value in values)
                items.Add(new Property(value.Key, value.Value));
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class Property
    {
        internal Property(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}
