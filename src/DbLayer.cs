/*
 * Wraps one ADO.NET connection and one reusable command behind a single API for SQL Server, OLE DB
 * and ODBC. The provider comes either from the constructor's connection type or from scanning the
 * connection string, after an optional AppSettings lookup. DataBaseType then decides which
 * concrete connection and data adapter are built. The connection, the command it creates and the
 * stored CommandText are shared state: assigning Connection makes a fresh command, and the execute
 * and fill methods that take no SQL copy the stored text onto that command before running. The
 * execute and fill methods open the shared connection when needed and leave it open until Close is
 * called, while the legacy helpers build parameterised UPDATE statements and list tables and
 * columns for each provider.
 */
using System.Data;

namespace PelriNia
{
    public class DbLayer
    {
        #region Initialisation

        /// <summary>
        /// Starts as an empty string so the Command setter has a non-null text to copy onto the
        /// first command it receives.
        /// </summary>
        private string i_CommandText = "";
        /// <summary>
        /// Assigning through the Connection property instead of this field also creates a new
        /// command and caches its parameter collection.
        /// </summary>
        public IDbConnection i_Connection = null;
        public IDbCommand i_Command = null;
        /// <summary>
        /// Filled by the Command setter; the Parameters property reads the command's collection
        /// directly rather than this field.
        /// </summary>
        public IDataParameterCollection i_Parameters = null;
        /// <summary>
        /// Stays Unknown until a constructor or the connection string detection sets it.
        /// GetDataBaseType throws only while this is still Unknown.
        /// </summary>
        public DataBaseTypes DataBaseType = DataBaseTypes.Unknown;
        /// <summary>
        /// The argument may be a full connection string or an AppSettings key; CreateConnection
        /// resolves the key and picks the provider class.
        /// </summary>
        public DbLayer(string p_ConnectionString)
        {
            this.CreateConnection(p_ConnectionString);
        }
        /// <summary>
        /// The cast throws InvalidCastException if the argument does not implement IDbConnection.
        /// The provider is still detected from the string.
        /// </summary>
        public DbLayer(object p_Connection)
        {
            IDbConnection con = (IDbConnection)p_Connection;
            this.DataBaseType = this.GetDataBaseType(con.ConnectionString);
            this.Connection = con;
        }
        public DbLayer(IDbConnection p_Connection)
        {
            this.DataBaseType = this.GetDataBaseType(p_Connection.ConnectionString);
            this.Connection = p_Connection;
        }
        /// <summary>
        /// The provider type is fixed from the connection class here, so the string is never parsed
        /// and unusual OLE DB strings cannot throw.
        /// </summary>
        public DbLayer(System.Data.OleDb.OleDbConnection p_Connection)
        {
            this.DataBaseType = DataBaseTypes.OleDb;
            this.Connection = p_Connection;
        }
        public DbLayer(System.Data.SqlClient.SqlConnection p_Connection)
        {
            this.DataBaseType = DataBaseTypes.SqlServer;
            this.Connection = p_Connection;
        }

        /// <summary>
        /// Reads and writes the current command's CommandType, so a Command must exist. Setting
        /// false always means Text, never TableDirect.
        /// </summary>
        public bool IsStoredProcedure
        {
            get
            {
                return (this.Command.CommandType == CommandType.StoredProcedure);
            }
            set
            {
                // Replacing Connection creates a new command whose type is whatever the provider
                // defaults to, so this flag must be set again afterwards.
                if (value == true)
                {
                    this.Command.CommandType = CommandType.StoredProcedure;
                }
                else
                {
                    this.Command.CommandType = CommandType.Text;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter only acts when a connection exists, is closed and the new value differs. With
        /// no connection it silently does nothing, and with an open one it throws.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return this.Connection.ConnectionString;
            }
            set
            {
                if (this.i_Connection != null)
                {
                    if (this.i_Connection.State == ConnectionState.Closed)
                    {
                        if (!value.Equals(this.Connection.ConnectionString))
                        {
                            // This sees the raw value. An AppSettings key such as Main matches no
                            // pattern and yields Unknown because the type was already known, and
                            // then CreateConnection resolves the key and detects the provider
                            // again.
                            this.DataBaseType = this.GetDataBaseType(value);
                            this.CreateConnection(value);
                        }
                    }
                    else
                    {
                        throw new System.Exception(this.GetType() + " : The ConnectionString can't be changed whilst the existing connection is still open");
                    }
                }
            }
        }

        /// <summary>
        /// The AppSettings entry named by the string itself wins over one under the
        /// MM_CONNECTION_STRING_ prefix. When neither exists the string is used as a connection
        /// string.
        /// </summary>
        private void CreateConnection(string ConStr)
        {
            //if there is an AppSetting with this value then use it instead
            if (System.Configuration.ConfigurationSettings.AppSettings[ConStr] != null)
            {
                ConStr = System.Configuration.ConfigurationSettings.AppSettings[ConStr];
            }
            else if (System.Configuration.ConfigurationSettings.AppSettings["MM_CONNECTION_STRING_" + ConStr] != null)
            {
                ConStr = System.Configuration.ConfigurationSettings.AppSettings["MM_CONNECTION_STRING_" + ConStr];
            }
            // An Unknown result matches no case below, so Connection, and with it Command, are
            // left as they were.
            this.DataBaseType = this.GetDataBaseType(ConStr);
            switch (this.DataBaseType)
            {
                case DataBaseTypes.SqlServer : this.Connection = new System.Data.SqlClient.SqlConnection(ConStr); break;
                case DataBaseTypes.OleDb : this.Connection = new System.Data.OleDb.OleDbConnection(ConStr); break;
                case DataBaseTypes.Odbc : this.Connection = new System.Data.Odbc.OdbcConnection(ConStr); break;
            }
        }

        public IDbConnection Connection
        {
            get
            {
                return this.i_Connection;
            }
            // Every assignment discards the previous command together with its parameters and
            // CommandType. The stored CommandText is carried over by the Command setter.
            set
            {
                this.i_Connection = value;
                // Passing null throws here, because CreateCommand is called on the value.
                this.Command = value.CreateCommand();
            }
        }

        public IDbCommand Command
        {
            get
            {
                return this.i_Command;
            }
            // The new command receives the stored CommandText. Parameters added to an earlier
            // command are not copied across.
            set
            {
                this.i_Command = value;
                this.i_Command.CommandText = this.CommandText;
                this.i_Parameters = this.i_Command.Parameters;
            }
        }

        public IDataParameterCollection Parameters
        {
            get
            {
                return this.Command.Parameters;
            }
        }

        public string CommandText
        {
            get
            {
                return this.i_CommandText;
            }
            // Needs an existing Command. Execute calls that take an SQL string overwrite the
            // command's text but not this stored value, so the next call without arguments
            // restores it.
            set
            {
                this.i_CommandText = value;
                this.Command.CommandText = this.i_CommandText;
            }
        }

        /// <summary>
        /// Checks are made in order on a lower-cased copy. "Provider=SQLOLEDB;Data
        /// Source=.\SQLEXPRESS" is SqlServer because sqlexpress is tested first,
        /// "Provider=SQLOLEDB;Initial Catalog=Shop" is OleDb, "Provider=MSDASQL;DSN=x" is Odbc, and
        /// "Driver={SQL Server}" is Odbc.
        /// </summary>
        private DataBaseTypes GetDataBaseType(string ConStr)
        {
            string Lower = ConStr.ToLower();
            if (Lower.IndexOf("sqlexpress") > -1)
            {
                return DataBaseTypes.SqlServer;
            }
            if (Lower.IndexOf("initial catalog=") > -1)
            {
                // An OLE DB string can name a catalog too, so a provider keyword overrides the SQL
                // Server guess.
                if (Lower.IndexOf("provider=") > -1)
                {
                    //This is a legacy Oledb connection
                    return DataBaseTypes.OleDb;
                }
                return DataBaseTypes.SqlServer;
            }
            else if (Lower.IndexOf("provider=") > -1)
            {
                // MSDASQL is the OLE DB provider for ODBC, so these strings are treated as ODBC.
                if (Lower.IndexOf("provider=msdasql") > -1)
                {
                    return DataBaseTypes.Odbc;
                }
                return DataBaseTypes.OleDb;
            }
            else if (Lower.IndexOf("driver={") > -1 || Lower.IndexOf("dsn=") > -1)
            {
                //Sample ODBC ADO.Net connection string: "Dsn=publish_unsecured"
                return DataBaseTypes.Odbc;
            }

            // The exception depends on the current field rather than this call's result. During
            // construction the field is Unknown, so an unrecognised string throws, while a later
            // call returns Unknown instead.
            if (this.DataBaseType == DataBaseTypes.Unknown)
            {
                throw new System.Exception(this.GetType() + " : Could not automaticly resolve the DataBaseType from the connection string, please manually set the DataBaseType property to the appropriate value for your database.");
            }
            return DataBaseTypes.Unknown;
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Index and name lookups follow the provider's collection. An unknown name or an
        /// out-of-range index throws from that collection, and the cast assumes the stored item is
        /// an IDataParameter.
        /// </summary>
        public IDataParameter Parameter(int Index)
        {
            return (IDataParameter)this.Parameters[Index];
        }

        public IDataParameter Parameter(string ParameterName)
        {
            return (IDataParameter)this.Parameters[ParameterName];
        }

        /// <summary>
        /// Without a type, every value is tagged DbType.String.
        /// </summary>
        public void AddParameter(string ParameterName, object Value)
        {
            this.AddParameter(ParameterName, Value, DbType.String);
        }

        /// <summary>
        /// DataType may be a Type or a type name. It is passed as object, so the string-matching
        /// getDbType overload runs and unknown names become String. Null falls back to String.
        /// </summary>
        public void AddParameter(string ParameterName, object Value, object DataType)
        {
            if (DataType != null)
            {
                this.AddParameter(ParameterName, Value, this.getDbType(DataType));
            }
            else
            {
                this.AddParameter(ParameterName, Value);
            }
        }

        /// <summary>
        /// The parameter goes onto the current command. Replacing Connection or Command later drops
        /// it.
        /// </summary>
        public void AddParameter(string ParameterName, object Value, DbType DataType)
        {
            IDbDataParameter Param = this.Command.CreateParameter();
            Param.ParameterName = ParameterName;
            // The value is handed on as it is (DBNull, byte[] and DateTime included), and the
            // provider converts it to the given DbType.
            Param.Value = Value;
            Param.DbType = DataType;
            this.Command.Parameters.Add(Param);
        }

        #endregion

        #region Execution Commands

        /// <summary>
        /// Opening is skipped when the state is already Open. Other states, such as Broken, still
        /// reach Open.
        /// </summary>
        public void Open()
        {
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }
        }

        /// <summary>
        /// Errors while closing are swallowed, so after this call the connection may still not be
        /// closed.
        /// </summary>
        public void Close()
        {
            if (this.Connection.State != ConnectionState.Closed)
            {
                try
                {
                    this.Connection.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Each ExecuteReader returns a reader on the shared connection. Pass
        /// CommandBehavior.CloseConnection to close it when the reader closes.
        /// </summary>
        public IDataReader ExecuteReader()
        {
            this.Open();
            this.Command.CommandText = this.CommandText;
            return this.Command.ExecuteReader();
        }
        public IDataReader ExecuteReader(CommandBehavior Behavior)
        {
            this.Open();
            this.Command.CommandText = this.CommandText;
            return this.Command.ExecuteReader(Behavior);
        }
        /// <summary>
        /// This SQL replaces the command's text for this call only. The stored CommandText and any
        /// parameters already added stay in place and are sent with it.
        /// </summary>
        public IDataReader ExecuteReader(string SQL)
        {
            this.Open();
            this.Command.CommandText = SQL;
            return this.Command.ExecuteReader();
        }
        public IDataReader ExecuteReader(string SQL, CommandBehavior Behavior)
        {
            this.Open();
            this.Command.CommandText = SQL;
            return this.Command.ExecuteReader(Behavior);
        }

        /// <summary>
        /// Returns the provider's affected-row count, which for statements that change no rows is
        /// typically -1.
        /// </summary>
        public int ExecuteNonQuery()
        {
            this.Open();
            this.Command.CommandText = this.CommandText;
            return this.Command.ExecuteNonQuery();
        }
        public int ExecuteNonQuery(string SQL)
        {
            this.Open();
            this.Command.CommandText = SQL;
            return this.Command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            this.Open();
            this.Command.CommandText = this.CommandText;
            return this.Command.ExecuteScalar();
        }
        public object ExecuteScalar(string SQL)
        {
            this.Open();
            this.Command.CommandText = SQL;
            return this.Command.ExecuteScalar();
        }

        #endregion

        #region Data Retrieval from last executed SQL

        /// <summary>
        /// This overwrites the stored CommandText and clears all parameters. Callers who want to
        /// rerun the earlier statement must set both again. The result relies on the same open
        /// connection that ran the insert, which holds because the connection is kept open.
        /// </summary>
        public string GetIdentity()
        {
            this.Parameters.Clear();
            this.CommandText = "SELECT @@Identity";
            try
            {
                object i = this.ExecuteScalar();
                // A null or DBNull result, as well as any exception from the query, comes back as
                // an empty string rather than an error.
                if (i != null && !(i is System.DBNull))
                {
                    return i.ToString();
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// The adapter wraps the shared command, so it runs the stored CommandText with the
        /// current parameters. Any type other than OleDb and Odbc gets a SqlClient adapter.
        /// </summary>
        private IDbDataAdapter GetDataAdapter()
        {
            this.Command.CommandText = this.CommandText;
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb: return new System.Data.OleDb.OleDbDataAdapter((System.Data.OleDb.OleDbCommand)this.Command);
                case DataBaseTypes.Odbc: return new System.Data.Odbc.OdbcDataAdapter((System.Data.Odbc.OdbcCommand)this.Command);
                // Each cast needs the command's concrete type to match DataBaseType. The typed
                // constructors set the type and the connection together, which keeps them in step.
                default: return new System.Data.SqlClient.SqlDataAdapter((System.Data.SqlClient.SqlCommand)this.Command);
            }
        }

        /// <summary>
        /// The adapter sees an already open connection, and Fill leaves it open afterwards. Each
        /// call builds and disposes its own adapter around the shared command.
        /// </summary>
        public System.Data.DataTable GetDataTable()
        {
            this.Open();
            System.Data.DataTable Tbl = new System.Data.DataTable();
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb:
                    System.Data.OleDb.OleDbDataAdapter DA_O = (System.Data.OleDb.OleDbDataAdapter)this.GetDataAdapter();
                    DA_O.Fill(Tbl);
                    DA_O.Dispose();
                    return Tbl;
                case DataBaseTypes.Odbc:
                    System.Data.Odbc.OdbcDataAdapter DA_ODBC = (System.Data.Odbc.OdbcDataAdapter)this.GetDataAdapter();
                    DA_ODBC.Fill(Tbl);
                    DA_ODBC.Dispose();
                    return Tbl;
                default:
                    System.Data.SqlClient.SqlDataAdapter DA_S = (System.Data.SqlClient.SqlDataAdapter)this.GetDataAdapter();
                    DA_S.Fill(Tbl);
                    DA_S.Dispose();
                    return Tbl;
            }
        }

        /// <summary>
        /// Runs the full query and keeps only the first row. An empty result gives null, not an
        /// exception.
        /// </summary>
        public System.Data.DataRow GetDataRow()
        {
            System.Data.DataTable Tbl = this.GetDataTable();
            if (Tbl.Rows.Count > 0)
            {
                return Tbl.Rows[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Appends to the given table and returns the number of rows added. Rows already in Tbl are
        /// kept, and rows matching its primary key, if it has one, are updated.
        /// </summary>
        public int Fill(System.Data.DataTable Tbl)
        {
            this.Open();
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb:
                    System.Data.OleDb.OleDbDataAdapter DA_O = (System.Data.OleDb.OleDbDataAdapter)this.GetDataAdapter();
                    int OResults = DA_O.Fill(Tbl);
                    DA_O.Dispose();
                    return OResults;
                case DataBaseTypes.Odbc:
                    System.Data.Odbc.OdbcDataAdapter DA_ODBC = (System.Data.Odbc.OdbcDataAdapter)this.GetDataAdapter();
                    int ODResults = DA_ODBC.Fill(Tbl);
                    DA_ODBC.Dispose();
                    return ODResults;
                default:
                    System.Data.SqlClient.SqlDataAdapter DA_S = (System.Data.SqlClient.SqlDataAdapter)this.GetDataAdapter();
                    int SResults = DA_S.Fill(Tbl);
                    DA_S.Dispose();
                    return SResults;

            }
        }

        /// <summary>
        /// SchemaType.Source builds columns, key and constraints from the query's result shape
        /// without loading any rows.
        /// </summary>
        public System.Data.DataTable FillSchema()
        {
            this.Open();
            System.Data.DataTable Tbl = new System.Data.DataTable();
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb:
                    System.Data.OleDb.OleDbDataAdapter DA_O = (System.Data.OleDb.OleDbDataAdapter)this.GetDataAdapter();
                    DA_O.FillSchema(Tbl, SchemaType.Source);
                    DA_O.Dispose();
                    return Tbl;
                case DataBaseTypes.Odbc:
                    System.Data.Odbc.OdbcDataAdapter DA_ODBC = (System.Data.Odbc.OdbcDataAdapter)this.GetDataAdapter();
                    DA_ODBC.FillSchema(Tbl, SchemaType.Source);
                    DA_ODBC.Dispose();
                    return Tbl;
                default:
                    System.Data.SqlClient.SqlDataAdapter DA_S = (System.Data.SqlClient.SqlDataAdapter)this.GetDataAdapter();
                    DA_S.FillSchema(Tbl, SchemaType.Source);
                    DA_S.Dispose();
                    return Tbl;

            }
        }

        /// <summary>
        /// Paging is zero-based: startRecord 20 with maxRecords 10 adds records 20 to 29 to the
        /// table named srcTable. Records before the start are still read from the server and
        /// skipped.
        /// </summary>
        public int Fill(System.Data.DataSet dataSet, int startRecord, int maxRecords, string srcTable)
        {
            this.Open();
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb:
                    System.Data.OleDb.OleDbDataAdapter DA_O = (System.Data.OleDb.OleDbDataAdapter)this.GetDataAdapter();
                    int OResults = DA_O.Fill(dataSet, startRecord, maxRecords, srcTable);
                    DA_O.Dispose();
                    return OResults;
                case DataBaseTypes.Odbc:
                    System.Data.Odbc.OdbcDataAdapter DA_ODBC = (System.Data.Odbc.OdbcDataAdapter)this.GetDataAdapter();
                    int ODResults = DA_ODBC.Fill(dataSet, startRecord, maxRecords, srcTable);
                    DA_ODBC.Dispose();
                    return ODResults;
                default:
                    System.Data.SqlClient.SqlDataAdapter DA_S = (System.Data.SqlClient.SqlDataAdapter)this.GetDataAdapter();
                    int SResults = DA_S.Fill(dataSet, startRecord, maxRecords, srcTable);
                    DA_S.Dispose();
                    return SResults;

            }
        }

        /// <summary>
        /// Same paging as the Fill overload, but into a new DataSet that is returned.
        /// </summary>
        public System.Data.DataSet GetDateSet(int startRecord, int maxRecords, string srcTable)
        {
            this.Open();
            System.Data.DataSet dataSet = new System.Data.DataSet();
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb:
                    System.Data.OleDb.OleDbDataAdapter DA_O = (System.Data.OleDb.OleDbDataAdapter)this.GetDataAdapter();
                    DA_O.Fill(dataSet, startRecord, maxRecords, srcTable);
                    DA_O.Dispose();
                    return dataSet;
                case DataBaseTypes.Odbc:
                    System.Data.Odbc.OdbcDataAdapter DA_ODBC = (System.Data.Odbc.OdbcDataAdapter)this.GetDataAdapter();
                    DA_ODBC.Fill(dataSet, startRecord, maxRecords, srcTable);
                    DA_ODBC.Dispose();
                    return dataSet;
                default:
                    System.Data.SqlClient.SqlDataAdapter DA_S = (System.Data.SqlClient.SqlDataAdapter)this.GetDataAdapter();
                    DA_S.Fill(dataSet, startRecord, maxRecords, srcTable);
                    DA_S.Dispose();
                    return dataSet;

            }
        }

        /// <summary>
        /// Results land in a table called srcTable. A multi-result query makes further tables named
        /// srcTable1, srcTable2 and so on.
        /// </summary>
        public System.Data.DataSet GetDateSet(string srcTable)
        {
            this.Open();
            System.Data.DataSet dataSet = new System.Data.DataSet();
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb:
                    System.Data.OleDb.OleDbDataAdapter DA_O = (System.Data.OleDb.OleDbDataAdapter)this.GetDataAdapter();
                    DA_O.Fill(dataSet, srcTable);
                    DA_O.Dispose();
                    return dataSet;
                case DataBaseTypes.Odbc:
                    System.Data.Odbc.OdbcDataAdapter DA_ODBC = (System.Data.Odbc.OdbcDataAdapter)this.GetDataAdapter();
                    DA_ODBC.Fill(dataSet, srcTable);
                    DA_ODBC.Dispose();
                    return dataSet;
                default:
                    System.Data.SqlClient.SqlDataAdapter DA_S = (System.Data.SqlClient.SqlDataAdapter)this.GetDataAdapter();
                    DA_S.Fill(dataSet, srcTable);
                    DA_S.Dispose();
                    return dataSet;

            }
        }

        /// <summary>
        /// Without a name, the adapter names the tables Table, Table1 and so on for each result
        /// set.
        /// </summary>
        public System.Data.DataSet GetDateSet()
        {
            this.Open();
            System.Data.DataSet dataSet = new System.Data.DataSet();
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb:
                    System.Data.OleDb.OleDbDataAdapter DA_O = (System.Data.OleDb.OleDbDataAdapter)this.GetDataAdapter();
                    DA_O.Fill(dataSet);
                    DA_O.Dispose();
                    return dataSet;
                case DataBaseTypes.Odbc:
                    System.Data.Odbc.OdbcDataAdapter DA_ODBC = (System.Data.Odbc.OdbcDataAdapter)this.GetDataAdapter();
                    DA_ODBC.Fill(dataSet);
                    DA_ODBC.Dispose();
                    return dataSet;
                default:
                    System.Data.SqlClient.SqlDataAdapter DA_S = (System.Data.SqlClient.SqlDataAdapter)this.GetDataAdapter();
                    DA_S.Fill(dataSet);
                    DA_S.Dispose();
                    return dataSet;

            }
        }

        /// <summary>
        /// Returns the number of rows added to srcTable. Existing tables and rows in dataSet are
        /// kept.
        /// </summary>
        public int Fill(System.Data.DataSet dataSet, string srcTable)
        {
            this.Open();
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb:
                    System.Data.OleDb.OleDbDataAdapter DA_O = (System.Data.OleDb.OleDbDataAdapter)this.GetDataAdapter();
                    int OResults = DA_O.Fill(dataSet, srcTable);
                    DA_O.Dispose();
                    return OResults;
                case DataBaseTypes.Odbc:
                    System.Data.Odbc.OdbcDataAdapter DA_ODBC = (System.Data.Odbc.OdbcDataAdapter)this.GetDataAdapter();
                    int ODResults = DA_ODBC.Fill(dataSet, srcTable);
                    DA_ODBC.Dispose();
                    return ODResults;
                default:
                    System.Data.SqlClient.SqlDataAdapter DA_S = (System.Data.SqlClient.SqlDataAdapter)this.GetDataAdapter();
                    int SResults = DA_S.Fill(dataSet, srcTable);
                    DA_S.Dispose();
                    return SResults;

            }
        }

        public int Fill(System.Data.DataSet dataSet)
        {
            this.Open();
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb:
                    System.Data.OleDb.OleDbDataAdapter DA_O = (System.Data.OleDb.OleDbDataAdapter)this.GetDataAdapter();
                    int OResults = DA_O.Fill(dataSet);
                    DA_O.Dispose();
                    return OResults;
                case DataBaseTypes.Odbc:
                    System.Data.Odbc.OdbcDataAdapter DA_ODBC = (System.Data.Odbc.OdbcDataAdapter)this.GetDataAdapter();
                    int ODResults = DA_ODBC.Fill(dataSet);
                    DA_ODBC.Dispose();
                    return ODResults;
                default:
                    System.Data.SqlClient.SqlDataAdapter DA_S = (System.Data.SqlClient.SqlDataAdapter)this.GetDataAdapter();
                    int SResults = DA_S.Fill(dataSet);
                    DA_S.Dispose();
                    return SResults;
            }
        }
        #endregion

        #region Save last Sql : LEGACY CODE

        /// <summary>
        /// Maps a CLR type to a DbType by its full name. Any type not listed, such as Guid,
        /// becomes DbType.Object.
        /// </summary>
        public System.Data.DbType getDbType(System.Type SystemType)
        {
            switch (SystemType.ToString())
            {
                case "System.String": return DbType.String;
                case "System.Boolean": return DbType.Boolean;
                case "System.Byte": return DbType.Byte;
                case "System.Byte[]": return DbType.Binary;
                case "System.DateTime": return DbType.DateTime;
                case "System.Decimal": return DbType.Decimal;
                case "System.Double": return DbType.Double;
                case "System.Int16": return DbType.Int16;
                case "System.Int32": return DbType.Int32;
                case "System.Int64": return DbType.Int64;
                case "System.SByte": return DbType.SByte;
                case "System.Single": return DbType.Single;
                case "System.UInt16": return DbType.UInt16;
                case "System.UInt32": return DbType.UInt32;
                case "System.UInt64": return DbType.UInt64;
            }
            return DbType.Object;
        }

        /// <summary>
        /// The name is lower-cased and every "system." is removed before matching, so
        /// "System.Int32", "INT32" and typeof(int) all give Int32. "System.Byte[]" becomes
        /// "byte[]", matches nothing and falls back to String, and so does any other unknown name.
        /// </summary>
        public DbType getDbType(object StrType)
        {
            switch (StrType.ToString().ToLower().Replace("system.", ""))
            {
                case "ansistring": return DbType.AnsiString;
                case "ansistringfixedlength": return DbType.AnsiStringFixedLength;
                case "binary": return DbType.Binary;
                case "boolean": return DbType.Boolean;
                case "byte": return DbType.Byte;
                case "currency": return DbType.Currency;
                case "date": return DbType.Date;
                case "datetime": return DbType.DateTime;
                case "decimal": return DbType.Decimal;
                case "double": return DbType.Double;
                case "guid": return DbType.Guid;
                case "int16": return DbType.Int16;
                case "int32": return DbType.Int32;
                case "int64": return DbType.Int64;
                case "object": return DbType.Object;
                case "sbyte": return DbType.SByte;
                case "single": return DbType.Single;
                case "string": return DbType.String;
                case "stringfixedlength": return DbType.StringFixedLength;
                case "time": return DbType.Time;
                case "uint16": return DbType.UInt16;
                case "uint32": return DbType.UInt32;
                case "uint64": return DbType.UInt64;
                case "varnumeric": return DbType.VarNumeric;
            }
            return DbType.String;
        }

        public void Update(System.Data.DataRow Row, string TableName, string IdentifierField)
        {
            DbLayer DB = new DbLayer(this.Connection);
            // Doubling any ] inside the name keeps it inside the bracketed identifier.
            string SQL = "UPDATE [" + TableName.Replace("]", "]]") + "] SET";
            foreach (System.Data.DataColumn Col in Row.Table.Columns)
            {
                if (Col.ColumnName != IdentifierField)
                {
                    SQL = SQL + " [" + Col.ColumnName.Replace("]", "]]") + "]=@p" + Col.Ordinal + ",";
                    // Parameters are named after the column ordinal, not the column name, so any
                    // column name yields a valid placeholder. The Type overload of getDbType is
                    // chosen here.
                    DB.AddParameter("@p" + Col.Ordinal, Row[Col.ColumnName], getDbType(Col.DataType));
                }
            }
            // Removes the comma left after the last SET clause.
            SQL = SQL.Substring(0, SQL.Length - 1);
            SQL = SQL + " WHERE [" + IdentifierField.Replace("]", "]]") + "] = @p" + Row.Table.Columns[IdentifierField].Ordinal;
            DB.CommandText = SQL;
            // The identifier parameter is added after the SET parameters, matching the order of
            // the placeholders in the statement. The row's value is used to find the record.
            DB.AddParameter("@p" + Row.Table.Columns[IdentifierField].Ordinal, Row[IdentifierField], getDbType(Row.Table.Columns[IdentifierField].DataType));
            // Opens the shared connection if needed and leaves it open.
            DB.ExecuteNonQuery();
        }

        /// <summary>
        /// The statement and its parameters are built once with empty placeholder values. Each row
        /// then only reassigns values before running, one UPDATE per row.
        /// </summary>
        public void Update(System.Data.DataTable Table, string TableName, string IdentifierField)
        {
            DbLayer DB = new DbLayer(this.Connection);
            string SQL = "UPDATE [" + TableName.Replace("]", "]]") + "] SET";
            foreach (DataColumn Col in Table.Columns)
            {
                if (Col.ColumnName != IdentifierField)
                {
                    SQL = SQL + " [" + Col.ColumnName.Replace("]", "]]") + "]=@p" + Col.Ordinal + ",";
                    DB.AddParameter("@p" + Col.Ordinal, "", getDbType(Col.DataType));
                }
            }
            SQL = SQL.Substring(0, SQL.Length - 1);
            SQL = SQL + " WHERE [" + IdentifierField.Replace("]", "]]") + "] = @p" + Table.Columns[IdentifierField].Ordinal;
            DB.CommandText = SQL;
            DB.AddParameter("@p" + Table.Columns[IdentifierField].Ordinal, "", getDbType(Table.Columns[IdentifierField].DataType));
            foreach (System.Data.DataRow Row in Table.Rows)
            {
                // Only Modified rows are sent. Added, Deleted and Unchanged rows are skipped, and
                // row states are not reset afterwards.
                if (Row.RowState == DataRowState.Modified)
                {
                    foreach (System.Data.IDataParameter Param in DB.Parameters)
                    {
                        // The parameter name minus its leading @p is the column's ordinal, which
                        // ties each parameter to its column.
                        Param.Value = Row[int.Parse(Param.ParameterName.Substring(2))];
                    }
                    DB.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Builds an HTML fragment listing the stored CommandText and each parameter's name, value
        /// and DbType, HTML-encoded.
        /// </summary>
        public string GetDebugString()
        {
            System.Text.StringBuilder Text = new System.Text.StringBuilder();
            // Reads the stored CommandText, not the command's. After an Execute call that took
            // SQL, the two can differ.
            Text.Append("<p><b>CommandText:</b><br>" + System.Net.WebUtility.HtmlEncode(CommandText) + "</p>");
            Text.Append("<p><b>Paremeters:</b><br>");
            foreach (IDbDataParameter Param in this.Parameters)
            {
                // Convert.ToString turns a null value into an empty string, and DBNull also prints
                // as empty.
                Text.Append("<b>(" + System.Net.WebUtility.HtmlEncode(Param.ParameterName) + ")(" + System.Net.WebUtility.HtmlEncode(System.Convert.ToString(Param.Value)) + ")(" + Param.DbType.ToString() + ")<br>");
            }
            Text.Append("</p>");
            return Text.ToString();
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Only OleDb and SqlServer are listed. ODBC and Unknown give an empty array rather than
        /// throwing.
        /// </summary>
        public string[] GetTables()
        {
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb:
                    return GetTablesOleDb();
                case DataBaseTypes.SqlServer:
                    return GetTablesSQLServer();
                default:
                    return new string[0];
            }
        }

        public string[] GetColumns(string TableName)
        {
            switch (this.DataBaseType)
            {
                case DataBaseTypes.OleDb:
                    return GetColumnsOleDb(TableName);
                case DataBaseTypes.SqlServer:
                    return GetColumnsSQLServer(TableName);
                default:
                    return new string[0];
            }
        }

        /// <summary>
        /// Loads the whole result through GetDataTable and returns one string per row from the
        /// column Field. An empty format uses ToString, so DBNull becomes an empty string. A format
        /// such as "#{0}" turns the value 5 into "#5".
        /// </summary>
        public System.Collections.ArrayList GetArray(string Field, string DataFormatString)
        {
            System.Collections.ArrayList Results = new System.Collections.ArrayList();

            DataTable Tbl = this.GetDataTable();

            if (DataFormatString != "")
            {
                for (int i = 0; i < Tbl.Rows.Count; i++)
                {
                    Results.Add(string.Format(DataFormatString, Tbl.Rows[i][Field]));
                }
            }
            else
            {
                for (int i = 0; i < Tbl.Rows.Count; i++)
                {
                    Results.Add(Tbl.Rows[i][Field].ToString());
                }
            }

            return Results;
        }
        #endregion

        #region JET/OLEDB

        /// <summary>
        /// Needs an OleDbConnection, as the cast shows. The four restriction slots are catalog,
        /// schema, table and type, and leaving all of them null lists every table.
        /// </summary>
        public string[] GetTablesOleDb()
        {
            this.Open();
            string Results = "";
            object[] RetCols = new object[4];
            System.Data.DataTable dbSchema = ((System.Data.OleDb.OleDbConnection)this.Connection).GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, RetCols);
            foreach (System.Data.DataRow Row in dbSchema.Rows)
            {
                // Names containing the case-sensitive text MSys are dropped, which skips the
                // database's own system tables.
                if (Row["TABLE_NAME"].ToString().IndexOf("MSys") == -1)
                {
                    Results = Results + Row["TABLE_NAME"] + ",";
                }
            }
            Results = Results.TrimEnd(',');
            // Split on an empty string would return one empty entry, so no tables gives a
            // zero-length array instead.
            return (Results == "") ? new string[0] : Results.Split(',');
        }

        public string[] GetColumnsOleDb(string TableName)
        {
            this.Open();
            string Results = "";
            object[] RetCols = new object[4];
            // Slot 2 is the table-name restriction, so only that table's columns come back.
            RetCols[2] = TableName;
            System.Data.DataTable dbSchema = ((System.Data.OleDb.OleDbConnection)this.Connection).GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Columns, RetCols);
            foreach (System.Data.DataRow Row in dbSchema.Rows)
            {
                Results = Results + Row["COLUMN_NAME"] + ",";
            }
            Results = Results.TrimEnd(',');
            return (Results == "") ? new string[0] : Results.Split(',');
        }

        #endregion

        #region SqlServer

        /// <summary>
        /// Uses a separate SqlConnection built from the resolved connection string. The adapter
        /// opens and closes it itself, so the shared connection's state is not changed.
        /// </summary>
        public string[] GetTablesSQLServer()
        {
            string Results = "";
            System.Data.SqlClient.SqlConnection dbConn = new System.Data.SqlClient.SqlConnection(this.ConnectionString);
            // The BASE TABLE filter leaves views out.
            System.Data.SqlClient.SqlDataAdapter Adapt = new System.Data.SqlClient.SqlDataAdapter("SELECT * FROM Information_Schema.Tables where Table_Type = 'BASE TABLE'", dbConn);
            System.Data.DataTable Tbl = new System.Data.DataTable();
            Adapt.Fill(Tbl);
            foreach (System.Data.DataRow Row in Tbl.Rows)
            {
                Results = Results + Row["TABLE_NAME"] + ",";
            }
            Results = Results.TrimEnd(',');
            return (Results == "") ? new string[0] : Results.Split(',');
        }

        public string[] GetColumnsSQLServer(string TableName)
        {
            string Results = "";
            System.Data.SqlClient.SqlConnection dbConn = new System.Data.SqlClient.SqlConnection(this.ConnectionString);
            // TOP 1 gets the column layout while loading at most one row. The bracketed name is
            // escaped the same way as in Update.
            System.Data.SqlClient.SqlDataAdapter Adapt = new System.Data.SqlClient.SqlDataAdapter("SELECT TOP 1 * FROM [" + TableName.Replace("]", "]]") + "]", dbConn);
            System.Data.DataTable Tbl = new System.Data.DataTable();
            Adapt.Fill(Tbl);
            foreach (System.Data.DataColumn Col in Tbl.Columns)
            {
                Results = Results + Col.ColumnName + ",";
            }
            // Drops the trailing comma. Every result set has at least one column, so the string is
            // never empty here.
            Results = Results.Substring(0, Results.Length - 1);
            return Results.Split(',');
        }

        #endregion

    }
}
