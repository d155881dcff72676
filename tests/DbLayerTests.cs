using System;
using System.Data;
using System.IO;
using PelriNia;
using Xunit;

namespace PelriNia.Tests
{
    /// <summary>
    /// Membership in this collection makes xUnit hand the class the one shared SqlServerStandIn and
    /// keeps it from running in parallel with other classes of the collection.
    /// </summary>
    [Collection("SqlServer")]
    public class DbLayerTests
    {
        private readonly string i_ConnectionString;

        /// <summary>
        /// xUnit injects the collection fixture, so every test connects to the same running server.
        /// </summary>
        public DbLayerTests(SqlServerStandIn p_Server)
        {
            i_ConnectionString = p_Server.ConnectionString;
        }

        /// <summary>
        /// A table p_Name of Id (key), Name and Qty, with rows (1, Item1, 10), (2, Item2, 20), ...
        /// </summary>
        private DbLayer Seed(string p_Name, int p_Rows)
        {
            DbLayer l_Db = new DbLayer(i_ConnectionString);
            // Dropping first makes Seed repeatable on the shared database file.
            l_Db.ExecuteNonQuery("DROP TABLE IF EXISTS [" + p_Name + "]; CREATE TABLE [" + p_Name + "] (Id INTEGER PRIMARY KEY, Name TEXT, Qty INT)");
            for (int i = 1; i <= p_Rows; i++)
            {
                // Id is left out so the key column numbers rows 1, 2, 3 in insertion order, which
                // later tests rely on when they expect a given Id.
                l_Db.ExecuteNonQuery("INSERT INTO [" + p_Name + "] (Name, Qty) VALUES ('Item" + i + "', " + (10 * i) + ")");
            }
            return l_Db;
        }

        [Fact]
        public void CreatesInsertsWithParametersAndReadsBack()
        {
            DbLayer l_Db = Seed("Products", 0);
            l_Db.CommandText = "INSERT INTO Products (Name, Qty) VALUES (@Name, @Qty)";
            l_Db.AddParameter("@Name", "Tea & Cake");
            l_Db.AddParameter("@Qty", 7, DbType.Int32);
            // One row inserted, with @Qty bound as Int32.
            Assert.Equal(1, l_Db.ExecuteNonQuery());
            // Clearing keeps @Name and @Qty from going along with the queries that follow.
            l_Db.Parameters.Clear();

            // COUNT(*) arrives as a long, so 1L and not 1 is expected; Qty reads back as 7L for
            // the same reason.
            Assert.Equal(1L, l_Db.ExecuteScalar("SELECT COUNT(*) FROM Products"));
            using (IDataReader l_Reader = l_Db.ExecuteReader("SELECT Name, Qty FROM Products"))
            {
                Assert.True(l_Reader.Read());
                Assert.Equal("Tea & Cake", l_Reader["Name"]);
                Assert.Equal(7L, l_Reader["Qty"]);
            }
            l_Db.CommandText = "SELECT * FROM Products";
            // GetDataTable takes no SQL argument and runs whatever CommandText holds.
            Assert.Equal("Tea & Cake", l_Db.GetDataTable().Rows[0]["Name"]);
            // The adapter runs the stored SELECT, not the last SQL handed to an Execute method.
            l_Db.ExecuteNonQuery("INSERT INTO Products (Name, Qty) VALUES ('Jam', 1)");
            // Two rows: "Tea & Cake" and the "Jam" just inserted.
            Assert.Equal(2, l_Db.GetDataTable().Rows.Count);
            l_Db.Close();
            Assert.Equal(ConnectionState.Closed, l_Db.Connection.State);
        }

        [Fact]
        public void ParametersTakeTheirTypeFromATypeOrATypeName()
        {
            DbLayer l_Db = new DbLayer(i_ConnectionString);
            // SQLite's typeof reports the storage class that each parameter value was bound with.
            l_Db.CommandText = "SELECT typeof(@A), typeof(@B), typeof(@C), typeof(@D)";
            // A Type turns the string "5" into an integer; the type name "System.Double" gives
            // real, while a null type and the unknown name "NoSuchType" both leave the value as
            // text.
            l_Db.AddParameter("@A", "5", typeof(int));
            l_Db.AddParameter("@B", "2.5", "System.Double");
            l_Db.AddParameter("@C", "5", (object)null);
            l_Db.AddParameter("@D", "5", "NoSuchType");
            DataRow l_Row = l_Db.GetDataRow();
            Assert.Equal(new object[] { "integer", "real", "text", "text" }, l_Row.ItemArray);
            // Each parameter appears in the debug text as <b>(name)(value)(type)<br>.
            Assert.Contains("<b>(@A)(5)(Int32)<br><b>(@B)(2.5)(Double)<br><b>(@C)(5)(String)<br>", l_Db.GetDebugString());
            l_Db.AddParameter("@E", "<i>");
            // The value is HTML-encoded, so "<i>" appears as "&lt;i&gt;".
            Assert.Contains("<b>(@E)(&lt;i&gt;)(String)<br>", l_Db.GetDebugString());
        }

        [Fact]
        public void GetDataRowAndGetArrayReadTheResult()
        {
            DbLayer l_Db = Seed("Stock", 2);
            l_Db.CommandText = "SELECT * FROM Stock WHERE Qty > 100";
            // A query matching no rows gives null rather than throwing.
            Assert.Null(l_Db.GetDataRow());
            l_Db.CommandText = "SELECT * FROM Stock ORDER BY Id";
            Assert.Equal("Item1", l_Db.GetDataRow()["Name"]);
            // An empty format gives each value's plain text, so Qty 10 becomes "10".
            Assert.Equal(new object[] { "10", "20" }, l_Db.GetArray("Qty", "").ToArray());
            // The value fills every {0}, so 10 with "Qty {0} ({0:0.0})" gives "Qty 10 (10.0)".
            Assert.Equal(new object[] { "Qty 10 (10.0)", "Qty 20 (20.0)" }, l_Db.GetArray("Qty", "Qty {0} ({0:0.0})").ToArray());
        }

        [Fact]
        public void GetDateSetAndFillPageByStartRecordAndMaxRecords()
        {
            DbLayer l_Db = Seed("Pages", 5);
            l_Db.CommandText = "SELECT * FROM Pages ORDER BY Id";
            // The start record is zero-based. Start 1 with at most 2 records over Ids 1 to 5 skips
            // Id 1 and returns Ids 2 and 3.
            DataTable l_Page = l_Db.GetDateSet(1, 2, "Page").Tables["Page"];
            Assert.Equal(new object[] { 2L, 3L }, new[] { l_Page.Rows[0]["Id"], l_Page.Rows[1]["Id"] });
            DataSet l_DataSet = new DataSet();
            // Start 4 with at most 10 leaves only the fifth row, so Fill reports 1.
            Assert.Equal(1, l_Db.Fill(l_DataSet, 4, 10, "Last"));
            Assert.Equal(5L, l_DataSet.Tables["Last"].Rows[0]["Id"]);
            // Without paging arguments, all five rows are loaded.
            Assert.Equal(5, l_Db.GetDateSet("All").Tables["All"].Rows.Count);
        }

        [Fact]
        public void FillSchemaGivesTheColumnsAndNoRows()
        {
            DbLayer l_Db = Seed("Layout", 3);
            l_Db.CommandText = "SELECT * FROM Layout";
            // Only the column layout is filled; no rows are read.
            DataTable l_Table = l_Db.FillSchema();
            Assert.Equal(new[] { "Id", "Name", "Qty" }, new[] { l_Table.Columns[0].ColumnName, l_Table.Columns[1].ColumnName, l_Table.Columns[2].ColumnName });
            Assert.Equal(typeof(long), l_Table.Columns["Qty"].DataType);
            Assert.Equal(0, l_Table.Rows.Count);
            // FMTONLY is off again afterwards: the same connection reads rows.
            Assert.Equal(3, l_Db.GetDataTable().Rows.Count);
        }

        [Fact]
        public void UpdateWritesARowOrTheModifiedRowsOfATable()
        {
            DbLayer l_Db = Seed("Edits", 3);
            l_Db.CommandText = "SELECT * FROM Edits ORDER BY Id";
            DataTable l_Table = l_Db.GetDataTable();
            l_Table.Rows[0]["Name"] = "Changed1";
            // Writes just this one row, matched on the Id key column.
            l_Db.Update(l_Table.Rows[0], "Edits", "Id");
            // Accepting here keeps row 0 from being written a second time by the table-wide update
            // below.
            l_Table.AcceptChanges();

            l_Table.Rows[1]["Qty"] = 99;
            l_Table.Rows[2]["Name"] = "Changed3";
            l_Table.Rows[0]["Name"] = "NotWritten";
            // After AcceptChanges the row is no longer Modified, so "NotWritten" never reaches the
            // database.
            l_Table.Rows[0].AcceptChanges();
            // Row 4 is Added, not Modified, and does not appear in the result below, which has
            // three lines only.
            l_Table.Rows.Add(4, "Added", 1);
            l_Db.Update(l_Table, "Edits", "Id");

            l_Db.CommandText = "SELECT Name || ':' || Qty AS Line FROM Edits ORDER BY Id";
            // Changed1 comes from the single-row update, Item2:99 and Changed3:30 from the table
            // update, and row 1 keeps its original Qty of 10.
            Assert.Equal(new object[] { "Changed1:10", "Item2:99", "Changed3:30" }, l_Db.GetArray("Line", "").ToArray());

            // A column name with a space, a null and binary data.
            l_Db.ExecuteNonQuery("DROP TABLE IF EXISTS Files; CREATE TABLE Files (Id INTEGER PRIMARY KEY, [File Name] TEXT, Data BLOB, Size INT); INSERT INTO Files VALUES (1, 'a.txt', x'00', 1), (2, 'b.txt', x'00', 2)");
            l_Db.CommandText = "SELECT * FROM Files ORDER BY Id";
            l_Table = l_Db.GetDataTable();
            l_Table.Rows[0]["Data"] = new byte[] { 1, 2 };
            l_Table.Rows[0]["Size"] = DBNull.Value;
            // The single-row update must carry a byte array and a DBNull value.
            l_Db.Update(l_Table.Rows[0], "Files", "Id");
            l_Table.Rows[1]["File Name"] = "c.txt";
            // Here the changed column name contains a space.
            l_Db.Update(l_Table, "Files", "Id");
            l_Db.CommandText = "SELECT [File Name] || ':' || hex(Data) || ':' || IFNULL(Size, 'null') AS Line FROM Files ORDER BY Id";
            // hex 0102 shows the bytes were stored, and 'null' shows that Size became NULL. Row 2
            // kept its original Data and Size and took only the new name.
            Assert.Equal(new object[] { "a.txt:0102:null", "c.txt:00:2" }, l_Db.GetArray("Line", "").ToArray());
        }

        [Fact]
        public void GetIdentityGivesTheLastInsertedId()
        {
            DbLayer l_Db = Seed("Invoices", 2);
            l_Db.CommandText = "INSERT INTO Invoices (Name, Qty) VALUES (@Name, 1)";
            l_Db.AddParameter("@Name", "Third");
            l_Db.ExecuteNonQuery();
            // With two seeded rows, the insert receives Id 3, which is returned as the string "3".
            Assert.Equal("3", l_Db.GetIdentity());
            // GetIdentity also leaves the parameter list empty, although @Name was added before
            // the insert.
            Assert.Equal(0, l_Db.Parameters.Count);
        }

        [Fact]
        public void GetTablesAndGetColumnsListTheDatabase()
        {
            DbLayer l_Db = Seed("Catalogue", 0);
            Assert.Contains("Catalogue", l_Db.GetTables());
            // The columns come back in their declared order.
            Assert.Equal(new[] { "Id", "Name", "Qty" }, l_Db.GetColumns("Catalogue"));
        }

        [Fact]
        public void ConnectionStringChangesOnlyWhileClosed()
        {
            DbLayer l_Db = new DbLayer(i_ConnectionString);
            l_Db.Open();
            // Changing the string on an open connection fails with a plain Exception.
            Exception l_Error = Assert.Throws<Exception>(() => l_Db.ConnectionString = "Dsn=other");
            Assert.Contains("can't be changed whilst the existing connection is still open", l_Error.Message);
            l_Db.Close();
            l_Db.ConnectionString = "Dsn=other";
            // Once the connection is closed, the new string is accepted and the provider is
            // detected again: a Dsn string gives Odbc.
            Assert.Equal(DataBaseTypes.Odbc, l_Db.DataBaseType);
        }

        [Fact]
        public void TheOdbcBranchFillsThroughTheOdbcAdapter()
        {
            // A fresh file name per run keeps runs from sharing a database.
            string l_File = Path.Combine(Path.GetTempPath(), "pelrinia-" + Guid.NewGuid().ToString("N") + ".db");
            // A Driver= string takes the Odbc branch; the SQLite ODBC driver creates the file on
            // first use.
            DbLayer l_Db = new DbLayer("Driver={SQLite3};Database=" + l_File);
            l_Db.ExecuteNonQuery("CREATE TABLE Parts (Id INTEGER PRIMARY KEY, Name TEXT)");
            l_Db.ExecuteNonQuery("INSERT INTO Parts (Name) VALUES ('Bolt'), ('Nut'), ('Washer')");
            // ODBC binds by position through ?, so the name @Id does not matter. The value 1 skips
            // Bolt, leaving Nut first.
            l_Db.CommandText = "SELECT Name FROM Parts WHERE Id > ? ORDER BY Id";
            l_Db.AddParameter("@Id", 1, DbType.Int32);
            Assert.Equal("Nut", l_Db.GetDataTable().Rows[0]["Name"]);
            DataSet l_DataSet = new DataSet();
            // The @Id parameter is still set, so Fill loads Nut and Washer and reports 2.
            Assert.Equal(2, l_Db.Fill(l_DataSet, "Parts"));
            // On this ODBC connection GetTables returns no names, even though Parts exists.
            Assert.Empty(l_Db.GetTables());
            // The connection is closed before the file is deleted, so it no longer holds the file
            // open.
            l_Db.Close();
            File.Delete(l_File);
        }
    }
}
